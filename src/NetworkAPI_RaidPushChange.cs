/*
 * Changes the raid push notification setting through raid/pushChange and reads back the value the
 * server reports. Run encodes the flag as an integer, and GetPushFlag decodes the reply after the
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プッシュ通知設定変更：APIクラス
/// </summary>
public class NetworkAPI_RaidPushChange : NetworkAPI_Base
{
	//---------------------------------------------------------
	// 初期化処理
	//---------------------------------------------------------

	//---------------------------------------------------------
	// 通信処理部分はココから
	//---------------------------------------------------------
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("raid/pushChange");
	}

	protected override void OnSuccess( ResponseData resData )
	{
	}

	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	public void Run(bool push_flag, System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable p = new Hashtable();
		p["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// The flag is sent as 1 or 0; for example, true is sent as 1.
		p["push_flag"] = push_flag ? 1 : 0;

		Run(p, true, onCallback, null, true, string.Empty, null, null, false, false, false);
	}

	//---------------------------------------------------------
	// 返却値の取得.
	//---------------------------------------------------------
	public bool GetPushFlag()
	{
		if (IsError())
		{
			return true;
		}

		Dictionary<string, object> ret = base.m_baseResData.GetResult();
		// Only a push_flag of exactly 1 maps to true, so 0 or any other value reads as off.
		return (DataGetter.GetDictDataIntZ(ret, "push_flag") == 1) ? true : false;
	}
}
