/// <summary>
/// Inherits UICenterOnClick unchanged apart from an OnCenter method that does nothing.
/// </summary>
public class GuildBattleCenterOnClick : UICenterOnClick
{
	public void OnCenter(){}
}
