/*
 * Requests an experience potion recovery from user/expPotionRecovery and, on success, refills the
 * player's action points. The constructor builds an sck value by passing a timestamp, the user id
 * and a random integer through Util.EncryptAES. Run then starts RunProc as a coroutine on
 * MenuManager, and RunProc waits one frame before calling the base Run with that sck. Because
 * m_runnableProc is set once and never cleared, each instance sends at most one request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 経験値回復の通信
/// </summary>
public class NetworkAPI_UserExpPotionRecovery : NetworkAPI_Base
{
	/// <summary>
	/// Guards Run: once it is set, later Run calls on this instance are ignored.
	/// </summary>
	private IEnumerator m_runnableProc = null;
	private string sck = "";
	private bool m_run;

	public NetworkAPI_UserExpPotionRecovery()
	{
		// The three parts are joined with no separators: the time as yyyyMMddHHmmssfff, then the
		// user id, then a random value that may be negative. The value is fixed when the object is
		// built.
		sck = Util.EncryptAES(System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString() + UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString());
	}

	/// <summary>
	/// URL取得
	/// </summary>
	/// <returns>URL.</returns>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/expPotionRecovery");
	}

	/// <summary>
	/// 通信開始
	/// </summary>
	public void Run(
	  System.Action<NetworkAPI_Base> onSuccess = null, 
		System.Action<NetworkAPI_Base> onError = null)
	{
		// Only the first call starts the coroutine; the callbacks from any later call are dropped.
		if(m_runnableProc == null)
		{
			m_runnableProc = RunProc(onSuccess, onError);
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(m_runnableProc);
		}
	}

	/// <summary>
	/// 通信処理
	/// </summary>
	/// <returns>The proc.</returns>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onError">On error.</param>
	private IEnumerator RunProc(
	  System.Action<NetworkAPI_Base> onSuccess = null,
		System.Action<NetworkAPI_Base> onError = null)
	{
		MyUserData myData = PlayerManager.Instance.GetMyData();

		// パラメーター設定
		Hashtable hash = new Hashtable();
		hash["sck"] = sck;
		hash["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;

		// 処理遅延
		yield return null;

		// 通信実行
		Run(
			hash,
			false,
			onSuccess,
			onError,
			true,
			"",
			null,
			null,
			true,
			false,
			false
			);
	}

	/// <summary>
	/// 通信成功処理
	/// </summary>
	/// <param name="resData">Res data.</param>
	protected override void OnSuccess(ResponseData resData)
	{
		// The popup is shown before the local data changes are made.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("PopupMessage_RecoveryActionPoint"));

		// データ反映
		MyUserData myData = PlayerManager.Instance.GetMyData();
		// Recovery time and action points are set locally first. When the response contains
		// user_data, it is then applied on top of them.
		myData.ActionAllRecoveryTime = 0;
		myData.ActionPt = myData.ActionPtMax;

		Dictionary<string, object> resDic = resData.GetResult();
		if(resDic.ContainsKey("user_data"))
		{
			myData.UpdateUserData(DataGetter.GetDictData<Dictionary<string, object>>(resDic, "user_data", false));
		}

		// The header is refreshed after both updates so that it shows the final values.
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
	}

	/// <summary>
	/// 通信失敗処理
	/// </summary>
	/// <param name="resData">Res data.</param>
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
