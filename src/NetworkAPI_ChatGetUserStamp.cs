/*
 * Fetches the player's favourite stamp list, sending only the user id as a string. The overrides
 * are empty, so the callback passed for both outcomes reads the result through
 * GetFaboriteStampList.
 */
#undef CO_DEBUG_LOG_ENABLE
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// スタンプの取得
/// </summary>
public class NetworkAPI_ChatGetUserStamp : NetworkAPI_Base
{
	public NetworkAPI_ChatGetUserStamp()
		:
		base()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/getUserStamp");
	}
	protected override void OnSuccess(ResponseData resData)
	{
	}
	protected override void OnError(ResponseData resData)
	{
	}
	/// <summary>
	/// 実行関数
	/// </summary>
	/// <param name="onCallback"></param>
	public void Run(Action<NetworkAPI_Base> onCallback)
	{
		Hashtable paramTable = new Hashtable();
		paramTable["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		Run(paramTable, true, onCallback, onCallback, false, string.Empty, null, null, true, false, false);
	}
	public string GetFaboriteStampList()
	{
		string rList = string.Empty;
		if (!IsError())
		{
			Dictionary<string, object> response = m_baseResData.GetResult();
			// The list comes back as one string. An error and a response without the key both give
			// string.Empty.
			if (response.ContainsKey("user_stamp_list"))
			{
				rList = DataGetter.GetDictData<string>(response, "user_stamp_list", false);
			}
		}
		return rList;
	}
}
