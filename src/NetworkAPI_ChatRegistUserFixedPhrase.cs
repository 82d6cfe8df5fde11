/*
 * Registers one fixed chat phrase for the player, sending the user id, the phrase id and the
 * message text. Both overrides are empty, and the same callback serves success and error. After
 * that callback fires, GetList builds MasterBattleFixedPhraseUser.Data objects from the response's
 * phrase list, or returns an empty list on error.
 */
#undef CO_DEBUG_LOG_ENABLE
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// ありがちメッセージ登録
/// </summary>
public class NetworkAPI_ChatRegistUserFixedPhrase : NetworkAPI_Base
{
	public NetworkAPI_ChatRegistUserFixedPhrase()
		:
		base()
	{
	}
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/registUserFixPhrase");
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
	/// <param name="id"></param>
	/// <param name="message"></param>
	/// <param name="onCallback"></param>
	public void Run(int id, string message, Action<NetworkAPI_Base> onCallback)
	{
		Hashtable paramTable = new Hashtable();
		paramTable["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// The phrase id is sent as an int and the message as given, while the user id goes as a
		// string.
		paramTable["phrase_id"] = id;
		paramTable["message"] = message;
		Run(paramTable, true, onCallback, onCallback, false, string.Empty, null, null, true, false, false);
	}
	public List<MasterBattleFixedPhraseUser.Data> GetList()
	{
		List<MasterBattleFixedPhraseUser.Data> rList = new List<MasterBattleFixedPhraseUser.Data>();
		if (!IsError())
		{
			Dictionary<string, object> response = m_baseResData.GetResult();
			List<object> userList = DataGetter.GetDictData< List<object>>(response, "user_fix_phrase_list", false); 
			foreach(Dictionary<string, object> userPhrase in userList)
			{
				MasterBattleFixedPhraseUser.Data id = new MasterBattleFixedPhraseUser.Data(userPhrase);
				rList.Add(id);
			}
		}
		return rList;
	}
}
