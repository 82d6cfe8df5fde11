/*
 * Removes one of the caller's followers by posting the caller's ID and the follower's ID to
 * user/delFollower; nothing is updated locally on success.
 */
using UnityEngine;
using System.Collections;
using System;

public class NetworkAPI_UserUnfollower : NetworkAPI_Base
{
	public NetworkAPI_UserUnfollower() : base()
	{
	}
	protected override string GetURL()
	{
		return	SystemManager.GetApiUrl("user/delFollower");
	}
	public void Run(long follower_user_id, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash[NetworkConfig.CMN_PARAM_USR_USER_ID] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		// The follower ID goes under the same parameter key that the unfollow request uses for the
		// followed user.
		hash[NetworkConfig.USR_FOLLOW_USER_ID] = follower_user_id;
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
