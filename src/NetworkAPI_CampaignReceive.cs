/*
 * Sends a campaign code for the current user and, on success, shows a one-button popup with a
 * localized success title and the server's message text as its body.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_CampaignReceive : NetworkAPI_Base
{
	public NetworkAPI_CampaignReceive()
	{
	}

	/// <summary>
	/// URL取得
	/// </summary>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("campaign/receive");
	}

	/// <summary>
	/// 通信成功
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		System.Collections.Generic.Dictionary<string, object> json = resData.GetResult();
		string message = DataGetter.GetDictData<string>(json, "message", false);

		// ダイアログ表示
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("CodeInputMenu_Success"), message, null, null, BaseDialog.eTextAnchor.Center, false);
	}

	/// <summary>
	/// 通信失敗
	/// </summary>
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// 実行
	/// </summary>
	public void Run(string campaign_code, System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		param["campaign_code"] = campaign_code;

		// The user id and the code go into the Hashtable unconverted, and the one callback fills
		// both callback arguments of the base Run.
		Run(param, false, onCallback, onCallback, true, string.Empty, null, null, true, false, false);
	}
}
