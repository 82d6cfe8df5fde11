/// <summary>
/// Static helpers on UnitBase: change a task only when it differs, and report down once HpRest
/// reaches GetHp().
/// </summary>
public static class UnitController
{

    public static void ChangeTask(UnitBase target, UnitBase.e_KindTask task)
    {
        if (target.Task != task)
        {
            target.ChangeTask(task, false);
        }
    }

    public static bool CheckDown(UnitBase target)
    {
        return (target.HpRest >= target.GetHp()) ? true : false;
    }
}
