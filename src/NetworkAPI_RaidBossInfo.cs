/*
 * Requests raid boss information from the raid/bossInfo endpoint for one raid group and boss. Run
 * builds the request and hands the same callback to the base Run for both outcomes. After the
 * callback fires, GetRaidBossInfo wraps the stored result; OnSuccess writes nothing into player
 * state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// レイド情報取得：APIクラス
/// </summary>
public class NetworkAPI_RaidBossInfo : NetworkAPI_Base
{
	//---------------------------------------------------------
	// 初期化処理
	//---------------------------------------------------------
	
	//---------------------------------------------------------
	// 通信処理部分はココから
	//---------------------------------------------------------
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("raid/bossInfo");
	}
	
	/// <summary>
	/// Leaves player data untouched, because the result is only read later through GetRaidBossInfo.
	/// </summary>
	protected override void OnSuccess( ResponseData resData )
	{
	}

	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	public void Run(int mst_raid_group_id, long trn_raid_boss_id, System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable p = new Hashtable();
		p["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		p["mst_raid_group_id"] = mst_raid_group_id;
		p["trn_raid_boss_id"] = trn_raid_boss_id;

		Run(p, true, onCallback, onCallback);
	}

	//---------------------------------------------------------
	// 返却値の取得.
	//---------------------------------------------------------
	public RaidBossInfo GetRaidBossInfo()
	{
		if (IsError())
		{
			return null;
		}

		RaidBossInfo info = new RaidBossInfo( base.m_baseResData.GetResult() );
		return info;
	}
}
