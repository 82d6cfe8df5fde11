/*
 * Removes a user from the caller's follow list by posting the caller's ID and the followed user's
 * ID to user/unfollow; success needs no local handling and errors go through the base class.
 */
using UnityEngine;
using System.Collections;
using System;

public class NetworkAPI_UserUnfollow : NetworkAPI_Base
{
	public NetworkAPI_UserUnfollow() : base()
	{
	}
	protected override string GetURL()
	{
		return	SystemManager.GetApiUrl("user/unfollow");
	}
	public void Run(long follow_user_id, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash[NetworkConfig.CMN_PARAM_USR_USER_ID] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		hash[NetworkConfig.USR_FOLLOW_USER_ID] = follow_user_id;
		Run(	hash,
				false,
				onSuccess,
				onError,
				true,
				string.Empty,
				null,
				null,
				true,
				false,
				false
				);
	}
	protected override void OnSuccess(ResponseData resData)					//OKの時に特殊処理を書く場合は実装
	{
	}
	protected override void OnError(ResponseData resData)					//OKの時に特殊処理を書く場合は実装
	{
		base.OnError(resData);
	}
}
