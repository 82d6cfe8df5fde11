/*
 * Copies one quest's fields out of a key/value dictionary into read-only properties; integer
 * fields go through DataGetter.GetDictDataIntZ, text through GetDictData<string>, and the use-act
 * value and event name are read only when their keys exist.
 */
using System.Collections.Generic;

public class HuntingQuestListItem {
    public HuntingQuestListItem(Dictionary<string, object> dic)
    {
        m_nMapId = DataGetter.GetDictDataIntZ(dic, "map_id");
        m_nQuestClassId = DataGetter.GetDictDataIntZ(dic, "mst_quest_class_id");
        m_nQuestId = DataGetter.GetDictDataIntZ(dic, "mst_quest_id");
        m_strQuestName = DataGetter.GetDictData<string>(dic, "quest_name");
        m_strIconImg = DataGetter.GetDictData<string>(dic, "icon_img");
        m_bAppearanceFlag = DataGetter.GetDictDataIntZ(dic, "appearance_flag");
        m_bFoodFlag = DataGetter.GetDictDataIntZ(dic, "food_flag");
        m_ReceiveCount = DataGetter.GetDictDataIntZ(dic, "receive_count");
        // When absent, m_nQuestUseAct stays null; otherwise it holds the value's ToString() text,
        // so a numeric 5 becomes "5".
        if (dic.ContainsKey("quest_use_act"))
        {
            m_nQuestUseAct = dic["quest_use_act"].ToString();
        }
        // Likewise m_EventName keeps its default null without this key.
        if (dic.ContainsKey("area_event_name"))
            this.m_EventName = DataGetter.GetDictData<string>(dic, "area_event_name");
    }

    public int m_nMapId { get; private set; }
    public int m_nQuestClassId { get; private set; }
    public int m_nQuestId { get; private set; }
    public string m_strQuestName { get; private set; }
    public string m_strIconImg { get; private set; }
    public int m_bAppearanceFlag { get; private set; }
    public int m_bFoodFlag { get; private set; }
    public int m_ReceiveCount { get; private set; }
    public string m_nQuestUseAct { get; private set; }
    public string m_EventName { get; private set; }
}
