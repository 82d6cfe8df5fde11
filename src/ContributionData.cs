/// <summary>
/// Holds one user's id, name, total contribution and a self flag.
/// </summary>
public class ContributionData
{
	public int m_UsrUserId;
	public string m_UserName;
	public int m_TotalContribution;
	public bool m_IsSelf;
}
