/// <summary>
/// Holds one reward's code, id and count.
/// </summary>
public class RewardItemData
{
	public int m_RewardCd;
	public int m_RewardId;
	public int m_RewardCount;
}
