/*
 * Fetches the player's registered fixed chat phrases from the server, sending only the user id as
 * a string. The empty overrides leave all handling to the one callback given for both success and
 * error. From that callback, GetList turns each entry of the response's phrase list into a
 * MasterBattleFixedPhraseUser.Data object.
 */
#undef CO_DEBUG_LOG_ENABLE
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// ありがちメッセージの取得
/// </summary>
public class NetworkAPI_ChatGetUserFixedPhrase : NetworkAPI_Base
{
	public NetworkAPI_ChatGetUserFixedPhrase()
		:
		base()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/getUserFixPhrase");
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
	public List<MasterBattleFixedPhraseUser.Data> GetList()
	{
		List<MasterBattleFixedPhraseUser.Data> rList = new List<MasterBattleFixedPhraseUser.Data>();
		// An error response yields an empty list, so callers must check IsError to tell a failure
		// apart from a player with no phrases.
		if (!IsError())
		{
			Dictionary<string, object> response = m_baseResData.GetResult();
			List<object> userList = DataGetter.GetDictData< List<object>>(response, "user_fix_phrase_list", false);
			foreach (Dictionary<string, object> userPhrase in userList)
			{
				MasterBattleFixedPhraseUser.Data id = new MasterBattleFixedPhraseUser.Data(userPhrase);
				rList.Add(id);
			}
		}
		return rList;
	}
}
