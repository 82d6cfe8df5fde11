/*
 * Registers a media_code and code pair for the current user with the UrlScheme/regist API. The
 * request is sent with retry set to true.
 */
using UnityEngine;
using System.Collections;


public class NetworkAPI_UrlSchemeRegist : NetworkAPI_Base
{
	public NetworkAPI_UrlSchemeRegist()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("UrlScheme/regist");
	}

	public void Run(
		string			media_code,
		string			code,
		System.Action<NetworkAPI_Base> onCallback = null
		)
	{
		long userId = PlayerManager.Instance.GetMyData().UserId;

		// ユーザーIDが取得できなかった場合は動かない
		if(userId <= 0) return;

		// onCallback is passed as both the success and the error callback, so it runs on either
		// outcome.
		Hashtable param = new Hashtable();
		// Unlike the other requests, the user id is sent as a string here.
		param["usr_user_id"] = userId.ToString();
		param["media_code"] = media_code;
		param["code"] = code;

		// 共通通信動作
		Run(
			param,
			true,
			onCallback,
			onCallback);
	}

	// 通信の種類毎に変わる処理
	protected override void OnSuccess(ResponseData resData)
	{
	}
	protected override void OnError(ResponseData resData)
	{
	}
}
