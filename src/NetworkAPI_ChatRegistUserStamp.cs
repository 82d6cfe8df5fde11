/*
 * Saves the player's favourite stamps, sending the user id and the stamp ids as a single string.
 * The empty overrides leave handling to the callback used for both outcomes. That callback can
 * read the returned stamp list as a string through GetFaboriteStampList.
 */
#undef CO_DEBUG_LOG_ENABLE
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// スタンプ登録
/// </summary>
public class NetworkAPI_ChatRegistUserStamp : NetworkAPI_Base
{
	public NetworkAPI_ChatRegistUserStamp()
		:
		base()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/registUserStamp");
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
	/// <param name="ids"></param>
	/// <param name="onCallback"></param>
	public void Run(string ids, Action<NetworkAPI_Base> onCallback)
	{
		Hashtable paramTable = new Hashtable();
		paramTable["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		paramTable["mst_stamp_ids"] = ids;
		Run(paramTable, true, onCallback, onCallback, false, string.Empty, null, null, true, false, false);
	}
	public string GetFaboriteStampList()
	{
		string rList = string.Empty;
		if (!IsError())
		{
			Dictionary<string, object> response = m_baseResData.GetResult();
			// The key check means a response without the stamp list returns string.Empty instead
			// of reading a missing entry.
			if(response.ContainsKey("user_stamp_list"))
			{
				rList = DataGetter.GetDictData<string>(response, "user_stamp_list", false);
			}
		}
		return rList;
	}
}
