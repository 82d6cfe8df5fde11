/*
 * Holds one entry of an area's quest_list: its front line id, its clear flag and its use_sp cost.
 * A missing quest_clear_flag or use_sp key defaults to 0, while mst_front_line_id is read
 * unconditionally.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フロントライン・クエストクラスクラス
/// </summary>
public class FrontLineQuestClassData
{
    /// <summary>
    /// Public fields, read directly by FrontLineAreaData when it picks the area's quest id.
    /// </summary>
    public int m_MstFrontLineId;
    public int m_UserQuestClassClearFlag;
	public int m_QuestUseAct;

    public FrontLineQuestClassData(Dictionary<string, object> data)
    {
		//マスタID
		m_MstFrontLineId = DataGetter.GetDictData<int>( data, "mst_front_line_id" );
        
		//クリアフラグ
		if(data.ContainsKey("quest_clear_flag") == true)
		{ 
			m_UserQuestClassClearFlag = DataGetter.GetDictData<int>( data, "quest_clear_flag" );
		}
		else
		{ 
			m_UserQuestClassClearFlag = 0;
		}

		if( data.ContainsKey("use_sp") == true )
		{
			m_QuestUseAct = DataGetter.GetDictData<int>( data, "use_sp" );
		}
		else
		{
			m_QuestUseAct = 0;
		}
	}

	public int MstFrontLineId { get { return m_MstFrontLineId; } 
		private set{ m_MstFrontLineId = value; }}

	public int MstQuestUseAct { get { return m_QuestUseAct; }
		private set { m_QuestUseAct = value; } }

}
