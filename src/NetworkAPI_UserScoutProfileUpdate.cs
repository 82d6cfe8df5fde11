/*
 * Saves the user's scout profile settings: Run sends the user ID as a string together with the
 * comment, type code and status, and hands one callback for both success and failure.
 */
using UnityEngine;
using System.Collections;
using System;

public class NetworkAPI_UserScoutProfileUpdate : NetworkAPI_Base
{
	public NetworkAPI_UserScoutProfileUpdate() : base()
	{
	}
	protected override string GetURL()
	{
		return	SystemManager.GetApiUrl("user/scoutProfileUpdate");
	}
	protected override void OnSuccess(ResponseData resData)					//OKの時に特殊処理を書く場合は実装
	{
	}
	protected override void OnError(ResponseData resData)					//OKの時に特殊処理を書く場合は実装
	{
		base.OnError(resData);
	}

	//API実行
	public void Run(	string		scout_comment,
						int			scout_type_cd,
						int			scout_profile_status,
						Action<NetworkAPI_Base>	onCallback	)
	{
		Hashtable	hash			= new Hashtable();
		hash[NetworkConfig.CMN_PARAM_USR_USER_ID] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		hash[NetworkConfig.USR_USER_SCOUT_COMMENT] = scout_comment;
		hash[NetworkConfig.USR_USER_SCOUT_TYPE_CD] = scout_type_cd;
		hash[NetworkConfig.USR_SCOUT_PROFILE_STATUS] = scout_profile_status;
		
		// Passes true as the second argument where the other requests here pass false; since
		// onCallback serves both outcomes, it has to check IsError itself.
		Run(	hash,
				true,						//リトライあり通信
				onCallback,
				onCallback,
				true,
				string.Empty,
				null,
				null,
				true,
				false,
				false
				);
	}
}
