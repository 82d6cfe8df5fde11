/*
 * Sends a help request for one raid boss to raid/helpRequest. Run passes only a success callback
 * and a longer list of options to the base Run. OnSuccess stores nothing, and IsHelpRequestSuccess
 * reads request_result from the stored reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// レイド救援要請：APIクラス
/// </summary>
public class NetworkAPI_RaidHelpRequest : NetworkAPI_Base
{
	//---------------------------------------------------------
	// 初期化処理
	//---------------------------------------------------------
	
	//---------------------------------------------------------
	// 通信処理部分はココから
	//---------------------------------------------------------
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("raid/helpRequest");
	}

	protected override void OnSuccess( ResponseData resData )
	{
	}

	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	public void Run(long trn_raid_boss_id, System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable p = new Hashtable();
		p["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		p["trn_raid_boss_id"] = trn_raid_boss_id;

		// These trailing arguments match the push-setting call except the second-to-last one,
		// which is true here and false there.
		Run(p, true, onCallback, null, true, string.Empty, null, null, false, true, false);
	}

	//---------------------------------------------------------
	// 返却値の取得.
	//---------------------------------------------------------
	public bool IsHelpRequestSuccess()
	{
		if (IsError())
		{
			return true;
		}

		Dictionary<string, object> ret = base.m_baseResData.GetResult();
		// A request_result of 0 counts as success; any other value returns false.
		return (DataGetter.GetDictDataIntZ(ret, "request_result") == 0) ? true : false;
	}
}
