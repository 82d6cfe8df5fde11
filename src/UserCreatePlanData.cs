/// <summary>
/// Pairs a create-plan master record with an owned count and an enable flag. UpdateParam refreshes
/// those two values and keeps the record, and Sort returns 0 for every pair.
/// </summary>
public class UserCreatePlanData : Sortable<UserCreatePlanData>
{
	public MasterCreatePlan.MasterCreatePlanData m_Mastar { get; private set; }
	public int m_HaveCount { get; private set; }
	public bool m_IsCreateEnable { get; private set; }


	public UserCreatePlanData()
	{
	}

	public UserCreatePlanData(MasterCreatePlan.MasterCreatePlanData data, int haveCount, bool isEnable)
	{
		m_Mastar = data;
		m_HaveCount = haveCount;
		m_IsCreateEnable = isEnable;
	}

	public void UpdateParam(int haveCount, bool isEnable)
	{
		m_HaveCount = haveCount;
		m_IsCreateEnable = isEnable;
	}
    public override int Sort(int result, UserCreatePlanData data)
    {
	    return 0;
    }
}
