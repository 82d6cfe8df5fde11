/*
 * Submits the outcome of a raid battle to raid/result, along with the quest score and a finish
 * code. On success the player's raid data is refreshed from the nested raid_main block, and
 * GetRaidResultData later wraps the full reply. The flow is the same as the give-up call apart
 * from the finish code and the JSON option.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// レイド結果：APIクラス
/// </summary>
public class NetworkAPI_RaidResult : NetworkAPI_Base
{
	//---------------------------------------------------------
	// 初期化処理
	//---------------------------------------------------------
	public enum finishCd
	{
		/// <summary>
		/// These values are sent as finish_cd. Run takes a plain int, so callers cast a member; for
		/// example, Win becomes 4.
		/// </summary>
		TimeUp              = 1,
		GiveUp              = 2,
		Dead                = 3,
		Win                	= 4,
	};

	//---------------------------------------------------------
	// 通信処理部分はココから
	//---------------------------------------------------------
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("raid/result");
	}

	protected override void OnSuccess( ResponseData resData )
	{
		Dictionary<string, object> ret = resData.GetResult();
		if (ret.ContainsKey("raid_main"))
		{
			Dictionary<string, object> d = ret["raid_main"] as Dictionary<string, object>;
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSpPoint(d);
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetRaidMainData(new RaidMainData( d ));
		}
	}
	   
	protected override void OnError( ResponseData resData )
	{
		// A response code of -1 skips the base error handling entirely.
		if (resData.m_resCode == -1) { return; }
		base.OnError( resData );
	}

	public void Run(QuestScoreData data, int mst_raid_group_id, long trn_raid_boss_id, int finish_cd , System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable p = new Hashtable();
		p.Add("usr_user_id", data.usr_user_id);							
		p.Add("user_deck_no", data.user_deck_no);		
		p.Add("mst_raid_group_id", mst_raid_group_id);		
		p.Add("trn_raid_boss_id", trn_raid_boss_id);		
		p.Add("quest_result", data.ToJsonString(true));		
		// Sent as given, so any int is accepted, not only the four enum values.
		p.Add("finish_cd", finish_cd);		
		Run(p, false, onSuccess, onError);
	}

	//---------------------------------------------------------
	// 返却値の取得.
	//---------------------------------------------------------
	public RaidReusltData GetRaidResultData()
	{
	   if (IsError())
	    {
	        return null;
	    }
		Dictionary<string, object> ret = base.m_baseResData.GetResult();
		return new RaidReusltData(ret);
	}
}
