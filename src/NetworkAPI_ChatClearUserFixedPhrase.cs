/*
 * Asks the server to clear the player's registered fixed chat phrases, sending only the user id as
 * a string. The success and error overrides do nothing, so all handling happens in the single
 * callback passed for both outcomes. That callback can then call GetList, which reads the phrase
 * list from the stored response.
 */
#undef CO_DEBUG_LOG_ENABLE
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// ありがちメッセージクリア
/// </summary>
public class NetworkAPI_ChatClearUserFixedPhrase : NetworkAPI_Base
{
	public NetworkAPI_ChatClearUserFixedPhrase()
		:
		base()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/clearUserFixPhrase");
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
		// On error the list stays empty, so a failed response is never read.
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
