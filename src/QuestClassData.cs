/*
 * Builds one quest class of an area from a server dictionary. It looks up the class master, copies
 * the new flag, the star mission flags and the star completion reward, and wraps each entry of
 * quest_list in a QuestListData that points back to this class. IsClear asks those quests, while
 * IsNew and IsComplete check whether a stored flag is exactly 1.
 */
using System.Collections.Generic;

/// <summary>
/// Quest class data built from one entry of an area's quest_class_list: the class master, its
/// new flag, the star mission flags and reward, and its quests by difficulty.
/// </summary>
public class QuestClassData
{
	/// <summary>
	/// These flags are public fields as well as read-only properties, so other code can change them
	/// directly.
	/// </summary>
	public int m_UserQuestClassNewFlag;
	public int m_StarClearFlag1;
	public int m_StarClearFlag2;
	public int m_StarClearFlag3;
	// スターミッション完了フラグ
	private int m_StarCompFlag;
	// クエスト一覧（難易度順）
	public List<QuestListData> m_QuestListData;
	// このクラスのあるエリア
	public QuestAreaData m_parentArea;

	public QuestClassData(Dictionary<string, object> data)
	{
		MstQuestClassId = DataGetter.GetDictData<int>(data, "mst_quest_class_id", false);
		MasterData = MasterQuestClass.Get(MstQuestClassId.ToString());
		m_UserQuestClassNewFlag = DataGetter.GetDictDataIntZ(data, "quest_class_new_flag");
		m_StarClearFlag1 = DataGetter.GetDictDataIntZ(data, "star_clear_flag1");
		m_StarClearFlag2 = DataGetter.GetDictDataIntZ(data, "star_clear_flag2");
		m_StarClearFlag3 = DataGetter.GetDictDataIntZ(data, "star_clear_flag3");
		m_StarCompFlag = DataGetter.GetDictDataIntZ(data, "star_comp_flag");
		PresentCd = DataGetter.GetDictDataIntZ(data, "star_comp_present_cd");
		PresentId = DataGetter.GetDictDataIntZ(data, "star_comp_present_id");
		PresentCnt = DataGetter.GetDictDataIntZ(data, "star_comp_present_count");
		// The slot code is optional and defaults to 0, while the other integer fields are read
		// without a presence check.
		SlotCd = data.ContainsKey("star_comp_present_slot_cd") ? DataGetter.GetDictDataIntZ(data, "star_comp_present_slot_cd") : 0;

		m_QuestListData = new List<QuestListData>();
		// quest_list must be present and must be a list of dictionaries: a missing key throws, and
		// a non-list value becomes null through the as cast and fails in the foreach.
		foreach (Dictionary<string, object> eachQuest in data["quest_list"] as List<object>)
		{
			m_QuestListData.Add(new QuestListData(eachQuest, this));
		}
	}

	public int MstQuestClassId { get; private set; }
	public int UserQuestClassNewFlag { get { return m_UserQuestClassNewFlag; } }
	public MasterQuestClass.MasterQuestClassData MasterData { get; private set; }
	public List<QuestListData> QuestListData { get { return m_QuestListData; } }
	public int StarClearFlag1 { get { return m_StarClearFlag1; } }
	public int StarClearFlag2 { get { return m_StarClearFlag2; } }
	public int StarClearFlag3 { get { return m_StarClearFlag3; } }
	// スターミッション完了報酬
	public int PresentCd { get; private set; }
	public int PresentId { get; private set; }
	public int PresentCnt { get; private set; }
	public int SlotCd { get; private set; }

	public bool IsNew()
	{
		return m_UserQuestClassNewFlag == 1;
	}

	/// <summary>いずれかの難易度をクリア済み</summary>
	public bool IsClear()
	{
		// Returns true as soon as one difficulty is cleared; an empty quest list gives false.
		foreach (QuestListData quest in m_QuestListData)
		{
			if (quest.IsClear())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>スターミッションを全て達成済み</summary>
	public bool IsComplete()
	{
		return m_StarCompFlag == 1;
	}
}
