/*
 * Polls the guild battle status endpoint and mirrors the result into GuildDataManager, whose state
 * the three IsBattleStatus checks then read. OnSuccess also records whether a setting_url was
 * sent, and GetSettingUrl returns it only in that case. Run stores the callback so that OnError
 * can invoke it directly. When the current screen is number 2205, that call is delayed by one
 * second through a coroutine started on MenuManager.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NetworkAPI_BattleStatus : NetworkAPI_Base
{
	private System.Action<NetworkAPI_Base> m_Callback;
	private bool m_isSetting;
	private string m_SettingUrl;

	public NetworkAPI_BattleStatus()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrlBattle("battle/status");
	}

	protected override void OnSuccess(ResponseData resData)
	{
		GuildDataManager.UpdateBattleStatus(resData.GetResult());

		// m_isSetting and m_SettingUrl are reset on every success, so a response without the key
		// clears a URL left by an earlier poll.
		Dictionary<string, object> result = m_baseResData.GetResult();
		if (result.ContainsKey("setting_url"))
		{
			m_isSetting = true;
			m_SettingUrl = result["setting_url"].ToString();
		}
		else
		{
			m_isSetting = false;
			m_SettingUrl = null;
		}
	}

	protected override void OnError(ResponseData resData)
	{
		//画面番号2205の場合は1秒後にコールバックを呼ぶように補正する
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == 2205)
		{
			// Returning here defers both the callback and base.OnError to ColError, so neither
			// runs right away.
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(this.ColError(resData));
			return;
		}

		if (m_Callback != null)
		{
			m_Callback(this);
		}
		base.OnError(resData);
	}

	private IEnumerator ColError(ResponseData resData)
	{
		yield return new WaitForSeconds(1.0f);
		if (m_Callback != null)
		{
			m_Callback(this);
		}
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		m_Callback = onCallback;
		Hashtable param = new Hashtable();
		param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// The callback goes only in the first callback argument, with null in the second. On
		// failure, the caller is reached through m_Callback in OnError.
		Run(param, true, onCallback, null, false, "battle_start" , null, null, true, false, false);
	}

	/// <summary>
	/// バトル準備中かをチェックする.
	/// </summary>
	/// <returns></returns>
	public bool IsBattleStatusSchedule()
	{
		return GuildDataManager.IsBattleStatusSchedule();
	}

	/// <summary>
	/// バトル中かをチェックする.
	/// </summary>
	/// <returns></returns>
	public bool IsBattleStatusBattle()
	{
		return GuildDataManager.IsBattleStatusBattle();
	}

	/// <summary>
	/// バトル終了チェック.
	/// </summary>
	/// <returns></returns>
	public bool IsBattleStatusFinish()
	{
		return GuildDataManager.IsBattleStatusFinish();
	}

	/// <summary>
	/// モバゲー・グリー用URL取得.
	/// </summary>
	/// <returns></returns>
	public string GetSettingUrl()
	{
		return m_isSetting ? m_SettingUrl : null;
	}
}
