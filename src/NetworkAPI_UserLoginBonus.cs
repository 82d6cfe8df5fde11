/*
 * Requests the current user's login bonus state and copies the reply into the player's own data.
 * Run sends only the user ID, and when the base class reports success, OnSuccess rebuilds the
 * normal bonus, replaces the event bonus list and sets the unread message count, each only if its
 * key is in the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NetworkAPI_UserLoginBonus : NetworkAPI_Base
{
	public NetworkAPI_UserLoginBonus() : base()
	{
	}
	protected override string GetURL()
	{
		return	SystemManager.GetApiUrl("user/loginBonus");
	}
	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash[NetworkConfig.CMN_PARAM_USR_USER_ID] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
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
		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		Dictionary<string, object> resultDic = resData.GetResult();
		// If normal_login is missing or is not a dictionary, the previous NormalLoginBonus is kept
		// unchanged.
		if(resultDic.ContainsKey("normal_login"))
		{
			object normalLogin = DataGetter.GetDictData<object>(resultDic, "normal_login", false);
			if(normalLogin != null && normalLogin is Dictionary<string, object>)
			{
				object normalList = DataGetter.GetDictData<object>((Dictionary<string, object>)normalLogin, "login_bonus_list", false);
				if(normalList != null)
				{
					object today = DataGetter.GetDictData<object>((Dictionary<string, object>)normalList, "today", false);
					object special = DataGetter.GetDictData<object>((Dictionary<string, object>)normalList, "special", false);
					// login_bonus_list is cast to a dictionary, so any other type throws
					// InvalidCastException; a null today or special value is passed through to
					// LoginBonusData as null.
					userData.NormalLoginBonus = new LoginBonusData((Dictionary<string, object>)today, (Dictionary<string, object>)special);
				}
			}
		}
		// Cleared before the key check, so a reply without event_login leaves the event list empty
		// rather than holding the previous entries.
		userData.EventLoginBonusList.Clear();
		if(resultDic.ContainsKey("event_login"))
		{
			object eventLogin = DataGetter.GetDictData<object>(resultDic, "event_login", false);
			if(eventLogin != null && eventLogin is Dictionary<string, object>)
			{
				object eventList = DataGetter.GetDictData<object>((Dictionary<string, object>)eventLogin, "login_bonus_list", false);
				if(eventList != null)
				{
					// The list must be a List<object> of dictionaries; each entry becomes one
					// LoginBonusData with no special part, so three entries give three items.
					foreach(object item in (List<object>)eventList)
					{
						userData.EventLoginBonusList.Add(new LoginBonusData((Dictionary<string, object>)item, null));
					}
				}
			}
		}
		if(resultDic.ContainsKey("message_count"))
		{
			userData.SetMessageCount( DataGetter.GetDictDataIntZ(resultDic, "message_count") );
		}
	}
	protected override void OnError(ResponseData resData)					//OKの時に特殊処理を書く場合は実装
	{
		base.OnError(resData);
	}
}
