using System.Collections.Generic;

/// <summary>
/// One quest (one difficulty of a quest class) from a class's quest_list: the quest master, the
/// clear and new flags, the best score and the action cost.
/// </summary>
public class QuestListData
{
	private int m_QuestUseAct;

	public QuestListData(Dictionary<string, object> data, QuestClassData questClass)
	{
		QuestClass = questClass;
		MstQuestId = DataGetter.GetDictData<int>(data, "mst_quest_id", false);
		MasterData = MasterQuest.Get(MstQuestId.ToString());
		QuestClearFlag = DataGetter.GetDictDataIntZ(data, "quest_clear_flag");
		QuestMaxScore = DataGetter.GetDictDataIntZ(data, "quest_max_score");
		m_QuestUseAct = DataGetter.GetDictDataIntZ(data, "quest_use_act");
	}

	public QuestClassData QuestClass { get; private set; }
	public int MstQuestId { get; private set; }
	public MasterQuest.MasterQuestData MasterData { get; private set; }
	public int QuestClearFlag { get; private set; }
	public int QuestMaxScore { get; private set; }
	// 消費気力の表示文字列
	public string QuestUseAct { get { return m_QuestUseAct.ToString(); } }

	public int GetAct()
	{
		return m_QuestUseAct;
	}

	public bool IsClear()
	{
		return QuestClearFlag == 1;
	}
}
