/*
 * Fetches the player's current raid state from raid/main for the raid group already stored in the
 * player data, and writes that state back into the player data on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// レイドメイン：APIクラス
/// </summary>
public class NetworkAPI_RaidMain : NetworkAPI_Base
{
	//---------------------------------------------------------
	// 初期化処理
	//---------------------------------------------------------
	
	//---------------------------------------------------------
	// 通信処理部分はココから
	//---------------------------------------------------------
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("raid/main");
	}
	
	protected override void OnSuccess( ResponseData resData )
	{
		Dictionary<string, object> ret = resData.GetResult();
		// Here the whole result is the raid main block, so it is passed in directly instead of
		// being read from a nested raid_main key.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSpPoint(ret);
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetRaidMainData(new RaidMainData( ret ));
	}

	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable p = new Hashtable();
		p["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// The group id comes from the player data, so it has to be set before this call is made.
		p["mst_raid_group_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMstRaidGroupId().ToString();

		Run(p, true, onCallback, onCallback);
	}
}
