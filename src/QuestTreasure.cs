/// <summary>宝箱.
public class QuestTreasure
{
	// == Private MemberValues ==		
	/// <summary>財宝マスタデータID.
	private int m_TreasureId = 0;
	/// <summary>クールダウン.
	private int m_TreasureCd = 0;
	// ----------------------------------------------
	// ==Public Method==
	public void CreateTreasure(int id,int cd)
	{
		// Both fields are overwritten as given, without range checks, and calling again simply
		// replaces them.
		this.m_TreasureId = id;
		// Nothing here counts the cooldown down; only the caller or the TreasureCd setter changes
		// it.
		this.m_TreasureCd = cd;
	}
	// ----------------------------------------------
	// ==GetterSetter==
	/// <summary>財宝マスタデータID
	public int TreasureId { get{return m_TreasureId;} set{m_TreasureId = value;}}
	/// <summary>クールダウン
	public int TreasureCd { get{return m_TreasureCd;} set{m_TreasureCd = value;}}
}
