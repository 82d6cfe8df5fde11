/*
 * Sends a rename request for one guild corps preset, identified by the player's user id, the
 * preset number and the new name. On success it closes the menu indicator and parses the preset
 * list from the response. On error it runs the base error handling and then closes the indicator.
 */
#define CO_DEBUG_LOG_ENABLE
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// プリセット名の変更
/// </summary>
public class NetworkAPI_ChangePresetName : NetworkAPI_Base
{
	public NetworkAPI_ChangePresetName() : base()
	{
	}
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/changePresetName");
	}
	private int m_nPresetNum;
	private string m_strNewName;
	
	public void Run(int presetNum, string newName, Action<NetworkAPI_Base> onSuccess)
	{
		m_nPresetNum = presetNum;
		m_strNewName = newName;
		Hashtable paramTable = new Hashtable();
		paramTable["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		paramTable["preset_no"] = presetNum;
		paramTable["preset_name"] = newName;
		Run(paramTable, false, onSuccess, null, true, string.Empty, null, null, false, true, false);

	}

	protected override void OnSuccess(ResponseData resData)
	{
		// The indicator is closed on both the success and the error path, so the wait ends
		// whichever response arrives.
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
		GuildDataManager.ParseCorpsPresetList(resData.GetResult());
	}


	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}
}
