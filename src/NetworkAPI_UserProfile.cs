/*
 * Fetches another user's profile: Run posts the caller's own ID plus the target ID, and once the
 * request has finished the caller reads the parsed profile through GetUserData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NetworkAPI_UserProfile : NetworkAPI_Base
{
	public NetworkAPI_UserProfile() : base()
	{
	}
	protected override string GetURL()
	{
		return	SystemManager.GetApiUrl("user/profile");
	}
	public void Run(long targetId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash[NetworkConfig.CMN_PARAM_USR_USER_ID] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;	//自分のユーザーID
		hash[NetworkConfig.USR_TARGET_USER_ID] = targetId;																//対象ユーザーID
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
	/// <summary>
	/// Nothing is stored on success; the result stays in the base response data until GetUserData
	/// reads it.
	/// </summary>
	protected override void OnSuccess(ResponseData resData)					//OKの時に特殊処理を書く場合は実装
	{
	}
	protected override void OnError(ResponseData resData)					//OKの時に特殊処理を書く場合は実装
	{
		base.OnError(resData);
	}

	/// <summary>
	/// Returns null when the request ended in error; otherwise it parses the profile entry of the
	/// last result each time it is called.
	/// </summary>
	public UserDetailData GetUserData()
	{
		if( IsError() )
		{
			return null;
		}
		Dictionary<string,object>  dic = m_baseResData.GetResult();
		Dictionary<string, object> profile_dicList = DataGetter.GetDictData<Dictionary<string, object>>(dic, NetworkConfig.RESULT_PROFILE_DATA);
		return UserDetailData.Parse( profile_dicList );

	}
}
