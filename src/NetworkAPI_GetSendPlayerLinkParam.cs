/*
 * Requests link parameters for one event and partner flag. On success it caches the token, cpn,
 * pid and url values, which callers read through the read-only properties once the success
 * callback fires. Run builds the form from the player's user ID and the two arguments, then starts
 * an exclusive request through the base class. OnSuccess is the only place the fields change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GetSendPlayerLinkParam : NetworkAPI_Base
{

	private string m_token = string.Empty;		// トークンID
	private string m_cpn = string.Empty;		// click_pt_no（媒体情報）
	private string m_pid= string.Empty;			// partnerID（パートナーID）
	private string m_url = string.Empty;		// 飛び先URL

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NetworkAPI_GetSendPlayerLinkParam()
	{
	}

	/// <summary>
	/// URL取得
	/// </summary>
	/// <returns></returns>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("croProCollabo/getSendPlayerLinkParam");
	}

	/// <summary>
	/// 実行
	/// </summary>
	/// <param name="event_id">イベントID</param>
	/// <param name="is_partner">プロコラ＆提携からのリクエスト</param>
	public void Run(string event_id,string is_partner, System.Action<NetworkAPI_Base> successCallback, System.Action<NetworkAPI_Base> failedCallback)
	{
		//クエリー情報の設定
		Hashtable form = new Hashtable();
		form["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;	// ユーザーID
		form["event_id"] = event_id;												// イベントID
		form["is_partner"] = is_partner;											// プロコラ＆提携請求フラグ

		// リクエストで排他を行うようにする
		Run(form, true, successCallback, failedCallback, true, string.Empty, null, null, true, false, false);
	}

	/// <summary>
	/// 成功時処理
	/// </summary>
	override protected void OnSuccess(ResponseData resData)
	{
		 Dictionary<string, object> dataDict =  resData.GetResult();

		// Token, cpn and pid are only overwritten when their key is present. A response missing
		// one keeps the value from an earlier success on the same instance, or the initial empty
		// string.
		if(dataDict.ContainsKey("token"))
		{
			m_token = DataGetter.GetDictData<string>( resData.GetResult(), "token", false);
		}

		if(dataDict.ContainsKey("cpn"))
		{
			m_cpn = DataGetter.GetDictData<string>( resData.GetResult(), "cpn", false );
		}
		if(dataDict.ContainsKey("pid"))
		{
			m_pid = DataGetter.GetDictData<string>( resData.GetResult(), "pid", false );
		}

		// Unlike the other three, url is cleared first, so it is empty whenever the latest
		// successful response has no url key.
		m_url = string.Empty;
		if(dataDict.ContainsKey("url"))
		{
			m_url = DataGetter.GetDictData<string>( resData.GetResult(), "url", false );
		}
	}
	override protected void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	#region Get
	///<summary>トークンID取得</summary>
	public string token
	{
		get
		{
			return m_token;
		}
	}
	///<summary>媒体情報取得</summary>
	public string cpn
	{
		get
		{
			return m_cpn;
		}
	}
	///<summary>パートナーID取得</summary>
	public string pid
	{
		get
		{
			return m_pid;
		}
	}
	///<summary>飛び先URL取得</summary>
	public string url
	{
		get
		{
			return m_url;
		}
	}
	#endregion
}
