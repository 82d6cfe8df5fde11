/*
 * Asks user/follow to make the current user follow follow_user_id, sending both ids. OnSuccess
 * does nothing, so the result reaches the caller only through onSuccess; errors go to the base
 * handler.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_UserFollow : NetworkAPI_Base
{
	public NetworkAPI_UserFollow()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/follow");
	}

	public void Run(
		long			follow_user_id,
		System.Action<NetworkAPI_Base> onSuccess,
		System.Action<NetworkAPI_Base> onError
		)
	{
		// パラメータ作成
		Hashtable param = new Hashtable();
		param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
		// The target id is passed as a long, with no check on its value.
		param["follow_user_id"] = follow_user_id;

		// 共通通信動作
		Run(
			param,
			false,
			onSuccess,
			onError
		);
	}

	// 通信の種類毎に変わる処理
	protected override void OnSuccess(ResponseData resData)
	{
	}
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
