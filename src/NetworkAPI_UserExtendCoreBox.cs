/*
 * Extends the core box through user/extendCoreBox. Run stores an optional plain callback and sends
 * the user id. OnSuccess applies the returned user_data, refreshes the header and stores
 * before_user_max_core in m_BeforeCnt. Only then does it call the stored callback, so the callback
 * can already read m_BeforeCnt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 仙器BOX拡張の通信
/// </summary>
public class NetworkAPI_UserExtendCoreBox : NetworkAPI_Base
{
    #region Public variable

	/// <summary>
	/// Holds before_user_max_core from the last success; it stays 0 until a request succeeds.
	/// </summary>
	public int m_BeforeCnt = 0;

    #endregion

    #region private variable
	/// <summary>
	/// Every Run call replaces this value, so if one instance has overlapping requests, the most
	/// recently stored callback is the one that fires.
	/// </summary>
	private System.Action m_Callback = null;
    #endregion

    #region Initialize
		public NetworkAPI_UserExtendCoreBox()
		{
		}
    #endregion

    #region Event

	/// <summary>
	/// URL取得
	/// </summary>
	/// <returns>URL.</returns>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/extendCoreBox");
	}

	/// <summary>
	/// 通信開始
	/// </summary>
	public void Run(System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError, System.Action callback = null)
	{
		// Stored before the request so that OnSuccess can reach it.
		m_Callback = callback;

    // パラメーター設定
    Hashtable hash = new Hashtable();
    hash["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;

    // 通信実行
    Run(
      hash,
      false,
      onSuccess,
      onError
      );
  }

	/// <summary>
	/// 通信成功処理
	/// </summary>
	/// <param name="resData">Res data.</param>
	protected override void OnSuccess(ResponseData resData)
	{
		// ユーザー拡張情報
		Dictionary<string, object> resDic = resData.GetResult();

		// データ反映
		MyUserData myData = PlayerManager.Instance.GetMyData();
		// user_data is applied without a ContainsKey check, unlike the experience potion recovery.
		myData.UpdateUserData(DataGetter.GetDictData<Dictionary<string, object>>(resDic,"user_data", false));

		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();

		m_BeforeCnt = DataGetter.GetDictData<int>(resDic,"before_user_max_core", false);


		// Called only on success; OnError never invokes it.
		if(m_Callback != null)
		{
			m_Callback();
		}

  }

	/// <summary>
	/// 通信失敗処理
	/// </summary>
	/// <param name="resData">Res data.</param>
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

  #endregion
}
