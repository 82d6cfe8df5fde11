/*
 * Fetches the player's achievement list, passing one callback as both success and error handler,
 * so callers check IsError. OnSuccess only clears the new-achievement status; GetData turns each
 * entry of the stored response into a ResultData.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UserUserAchievement : NetworkAPI_Base
{
	public NetworkAPI_UserUserAchievement()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/userAchievement");
	}

	protected override void OnSuccess( ResponseData resData )
	{
		// 表示時に更新するようにしたので、実績取得時に更新されないように。
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetAchievementStatus(MyUserData.eNewAchievement.None);
	}

	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	public void Run( Action<NetworkAPI_Base> onCallback )
	{
		Hashtable postData = new Hashtable();
		postData[ "usr_user_id" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		// The same callback is passed for success and error.
		Run(postData, true, onCallback, onCallback );
	}

	public List<ResultData> GetData()
	{
		List<ResultData> list = new List<ResultData>();
		// On error this returns an empty list rather than null.
		if(!IsError())
		{
			Dictionary<string, object> nResult = m_baseResData.GetResult();

			// The indexer throws KeyNotFoundException when achievement_list is absent, unlike the
			// optional keys read in ResultData.
			List<object> nAchievementList = nResult[ "achievement_list" ] as List<object>;
			foreach( Dictionary<string, object> dic in nAchievementList )
			{
				list.Add(new ResultData( dic ));
			}
		}

		return list;
	}

	/// <summary>
	/// One achievement entry; the properties can be set only by the constructor.
	/// </summary>
	public class ResultData
	{
		public bool m_bReadFlag { get; private set; }
		public int m_nUsrUserAchievementId { get; private set; }
		public int m_nMstAchievementId { get; private set; }

        public bool m_ReleaseFlg { get; private set; }
        public int m_ConditionCount { get; private set; }
        public int m_ProgressCount { get; private set; }
        public int m_DisplayGroup { get; private set; }
        public int m_PresentId { get; private set; }
        public int m_PresentCd { get; private set; }
        public int m_PresentSlotCd { get; private set; }
        public int m_PresentCount { get; private set; }

		public ResultData(Dictionary<string,object> dic)
		{
			// Any nonzero read_flag counts as read.
			m_bReadFlag = DataGetter.GetDictDataIntZ( dic, "read_flag" ) == 0 ? false : true;
			// Fields behind a ContainsKey check keep their defaults, 0 or false, when the key is
			// absent.
			if (dic.ContainsKey("usr_user_achievement_id"))
			{
				m_nUsrUserAchievementId = DataGetter.GetDictDataIntZ(dic, "usr_user_achievement_id");
			}
			m_nMstAchievementId = DataGetter.GetDictDataIntZ( dic, "mst_achievement_id" );

            if (dic.ContainsKey("release_flag"))
                m_ReleaseFlg = DataGetter.GetDictDataIntZ(dic, "release_flag") == 0 ? false : true;
            if (dic.ContainsKey("condition_count"))
                m_ConditionCount = DataGetter.GetDictDataIntZ(dic, "condition_count");
            if (dic.ContainsKey("progress_count"))
                m_ProgressCount = DataGetter.GetDictDataIntZ(dic, "progress_count");
            if (dic.ContainsKey("display_group"))
       		    m_DisplayGroup = DataGetter.GetDictDataIntZ(dic, "display_group");
            if(dic.ContainsKey("present_id"))
                m_PresentId = DataGetter.GetDictDataIntZ(dic, "present_id");
            if (dic.ContainsKey("present_cd"))
                m_PresentCd = DataGetter.GetDictDataIntZ(dic, "present_cd");
            if (dic.ContainsKey("slot_cd"))
                m_PresentSlotCd = DataGetter.GetDictDataIntZ(dic, "slot_cd");
            if (dic.ContainsKey("present_count"))
                m_PresentCount = DataGetter.GetDictDataIntZ(dic, "present_count");
        }
	}
}
