/*
 * Logs in with a transfer code and password, sending the app version and device details along with
 * them. On success it installs the returned user identity into PlayerManager. OnSuccess sets the
 * login player id, login hash, invitation code and tutorial step, marks the download status and
 * saves the config, then resets the unit config. Finally it keeps the download list and any gacha
 * redo data in fields that the caller reads after the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using CDict = System.Collections.Generic.Dictionary<string, object>;

/// <summary>
/// 引き継ぎコードでログイン
/// </summary>
public class NetworkAPI_LoginPw : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/loginPw");
	}

	const string m_AesKey = "AES_KEY_PLACEHOLDER";
	const int m_BlockSize = 128;
	const int m_KeySize = 128;

	//各種検品用リスト
	public List<System.Object> m_DownloadList = null;    	// ダウンロードダイアログ用
	/// <summary>
	/// Gacha redo state read from the response. GetReDoFlag and GetReDoId expose it, and
	/// SetReDoFlag lets the caller overwrite the flag.
	/// </summary>
	private int m_reDoGachaFlag;
	private int m_reDoGachaId;

	/// <summary>
	/// 引き継ぎログインAPI
	/// </summary>
	/// <param name="code"></param>
	/// <param name="pass"></param>
	/// <param name="successCallback"></param>
	/// <param name="failedCallback"></param>
	public void Run(string code, string pass, Action<NetworkAPI_Base> successCallback, Action<NetworkAPI_Base> failedCallback)
	{
		// m_useLoginHash is turned off before sending. The hash used afterwards is only set in
		// OnSuccess, from user_login_hash.
		m_useLoginHash = false;
		string param_pass = pass;

		Hashtable param = new Hashtable {
			{"transfer_code", code},
			{"user_password", param_pass},	//暗号化済み前提
			{"app_version", OokamiUtil.GetAppVersion()},
			{"device_cd", Util.GetOSType()},
			{"device_name", SysInfo.deviceModel},
			{"device_version", SysInfo.operatingSystem},
			{"device_unique_code", OokamiUtil.GetOokamiUUID()},
		};
		Run(param, true, successCallback, failedCallback);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		var userData = DataGetter.GetDictData<CDict>(resData.GetResult(), "transfer_user_data");

		// ユーザーID抜き差し
		PlayerManager.Instance.SetLoginPlayerId(DataGetter.GetDictData<string>(userData, "usr_user_id"));

		// ログインハッシュ値
		PlayerManager.Instance.SetLoginHash(DataGetter.GetDictData<string>(userData, "user_login_hash"));

		// 招待コードセット
		PlayerManager.Instance.GetMyData().SetInvitationCode(userData, false);

		// チュートリアル進行度
		TutorialManager.Instance.SetTutorialIndex(DataGetter.GetDictData<int>(userData, "step_cd"));

		//ダウンロードの必要は無し
		PlayerManager.Instance.GetPlayerConfigData().DownloadStatus = 2;
		PlayerManager.Instance.ConfigSave();

		//アンロックユニットとかは入れ直し。
		PlayerManager.Instance.GetMyData().ResetUnitConfigData();

		// ダウンロード用
		m_DownloadList = DataGetter.GetDictData<System.Collections.Generic.List<System.Object>>(resData.GetResult(), "download_list");

		// ガチャ履歴復元
		if( resData.GetResult().ContainsKey("redo_gacha_flag") )
		{
			// The flag is only read when its key exists. Without the key, m_reDoGachaFlag keeps
			// its previous value, which is 0 on a fresh instance.
			m_reDoGachaFlag = DataGetter.GetDictDataIntZ( resData.GetResult(), "redo_gacha_flag");
			if( m_reDoGachaFlag == 1 )
			{
				// The gacha id is read only when the flag equals 1. For any other flag,
				// m_reDoGachaId is left as it was.
				m_reDoGachaId = DataGetter.GetDictDataIntZ( resData.GetResult(), "mst_gacha_id");
			}										
		}
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public int GetReDoFlag()
	{
		return m_reDoGachaFlag;
	}

	public void SetReDoFlag(int val)
	{
		m_reDoGachaFlag = val;
	}

	public int GetReDoId()
	{
		return m_reDoGachaId;
	}
}
