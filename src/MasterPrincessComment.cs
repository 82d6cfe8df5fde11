/*
 * Loads princess comment rows, each with text, an event flag, and start and end date strings, and
 * stores them by ID. GetCommentList reads the loaded singleton's table and keeps the rows whose
 * period the helper accepts for the current local time. If any kept row is an event comment, it
 * returns only the event comments.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// プリンセスコメントマスタクラス
/// </summary>
public class MasterPrincessComment : MasterBase<MasterPrincessComment,MasterPrincessComment.Data>
{
	#region マスターデータクラス
	/// <summary>
	/// プリンセスコメントマスターデータ
	/// </summary>
	public class Data
	{
        public Data(Dictionary<string, object> dict)
		{
			m_MstId = DataGetter.GetDictDataIntZ(dict, "mst_princess_comment_id");
            
			m_PrincessComment = DataGetter.GetDictData<string>(dict, "princess_comment");
			m_EventFlag = DataGetter.GetDictDataIntZ(dict, "event_flag");

			m_StartDataTime = DataGetter.GetDictData<string>(dict, "start_date");
			m_EndDataTime = DataGetter.GetDictData<string>(dict, "end_date");
		}

		public int m_MstId		{ get; private set; }
		public int m_EventFlag	{ get; private set; }

		public string m_PrincessComment { get; private set; }
		public string m_StartDataTime { get; private set; }
		public string m_EndDataTime { get; private set; }
	}
	#endregion

	#region 静的関数

	/// <summary>
	/// 設定されているデータリストを返す
	/// </summary>
	/// <returns></returns>
	public static List<Data> GetCommentList()
	{
		List<Data> comments = new List<Data>();
		bool EventFlag = false;

       var masterPirncessComment = s_Instance as MasterPrincessComment;
        
        foreach (var pair in masterPirncessComment.m_Dic)
		{
            var data = pair.Value;
            // DateTime.Parse uses the current culture and throws on a date string it cannot read,
            // which ends the whole call.
            var startDateTime = DateTime.Parse(data.m_StartDataTime);
            var endDateTime   = DateTime.Parse(data.m_EndDataTime);

            if (OokamiUtil.EnableTime(DateTime.Now, startDateTime, endDateTime))
            {
                if( data.m_EventFlag == 1 )
                {
                    EventFlag = true;
                }
                comments.Add( data );
            }
		}

		// Active rows with flags 0, 1 and 0 return only the flag-1 row, and rows with flags 0 and
		// 0 are both returned. Only flag 0 is removed, so a row with flag 2 survives filtering but
		// never triggers it.
		if (EventFlag)
		{
			// Walking backwards keeps the indexes of entries not yet visited valid while items are
			// removed.
			for (int i = comments.Count - 1; i >= 0; i--)
			{
				if (comments[i].m_EventFlag == 0)
				{
					comments.Remove(comments[i]);
				}
			}
		}

		return comments;
	}

	#endregion

	#region MasterBase実装
	protected override string makeFullPath( string fileName )
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		var dataList = Json.Deserialize( json ) as List<object>;
		for( int j = 0; j < dataList.Count; ++j )
		{
			var dic = dataList[ j ] as Dictionary<string,object>;
			var data = new Data(dic);
			m_Dic.Add( data.m_MstId.ToString(), data );
		}
		return true;
	}
	#endregion
}
