/*
 * Tells the server through raid/giveUp that the player abandons a raid battle, and sends the quest
 * score as JSON. On success the player's raid data is refreshed from the nested raid_main block.
 * Afterwards GetRaidResultData wraps the full reply. Unlike the simpler raid calls, Run takes
 * separate success and error callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// レイド諦める：APIクラス
/// </summary>
public class NetworkAPI_RaidGiveUp : NetworkAPI_Base
{
	//---------------------------------------------------------
	// 初期化処理
	//---------------------------------------------------------

	//---------------------------------------------------------
	// 通信処理部分はココから
	//---------------------------------------------------------
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("raid/giveUp");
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
		// A response code of -1 returns early, so the base error handling does not run for that
		// code.
		if (resData.m_resCode == -1) { return; }
		base.OnError( resData );
	}

    public void Run(QuestScoreData data, int mst_raid_group_id, long trn_raid_boss_id , System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable p = new Hashtable();
		p.Add("usr_user_id", data.usr_user_id);
		p.Add("user_deck_no", data.user_deck_no);
		p.Add("mst_raid_group_id", mst_raid_group_id);
		p.Add("trn_raid_boss_id", trn_raid_boss_id);
		// The score is serialized with ToJsonString(false), whereas the raid result call passes
		// true.
		p.Add("quest_result", data.ToJsonString(false));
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
		// Wraps the whole result dictionary, not only the raid_main part that OnSuccess used.
		return new RaidReusltData(ret);
	}
}
