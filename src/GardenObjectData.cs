/// <summary>
/// Shared name, level, experience totals, max-level flag and next-level message for garden
/// structures.
/// </summary>
public class GardenObjectData
{
	public string m_Name;
	public int m_Lv;
	public int m_TotalExp;
	public int m_NeedExp;
	public int m_MaxNeedExp;
	public bool m_MaxLvFlag;
	public string m_NextLvMessage;
}
