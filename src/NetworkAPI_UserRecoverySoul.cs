/*
 * Sends a request to refill soul points, then updates local points, currency and user data from
 * the reply. Run starts RunProc as a coroutine on the menu manager, which waits one frame and then
 * posts the user ID together with the value built in the constructor. On success a popup is shown,
 * the points are set to their maximum locally, the spent currency is deducted and the header is
 * refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NetworkAPI_UserRecoverySoul : NetworkAPI_Base
{
	private IEnumerator m_runnableProc = null;
	private string sck;
	private bool m_run;


	public NetworkAPI_UserRecoverySoul() : base()
	{
		// Built once per instance from the current time down to milliseconds, the user ID and a
		// random int, then encrypted with Util.EncryptAES; this same value is sent with the
		// instance's request.
		sck = Util.EncryptAES(System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId + UnityEngine.Random.Range(int.MinValue, int.MaxValue));
	}
	protected override string GetURL()
	{
		return	SystemManager.GetApiUrl("raid/recoverySoul");
	}
	public void Run(Action<NetworkAPI_Base> onSuccess = null, Action<NetworkAPI_Base> onError = null, bool isExpPotion = false)
	{
		// Once the coroutine is stored, later Run calls on the same instance start nothing, so
		// each instance sends at most one request.
		if (m_runnableProc == null)
		{
			m_runnableProc = RunProc(onSuccess, onError, isExpPotion);
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(m_runnableProc);
		}
	}
	
	private IEnumerator RunProc( Action<NetworkAPI_Base> onSuccess = null, Action<NetworkAPI_Base> onError = null, bool isExpPotion = false)
	{
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		Hashtable	hash			= new Hashtable();
		hash[NetworkConfig.CMN_PARAM_SCK] = sck;
		hash[NetworkConfig.CMN_PARAM_USR_USER_ID] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		// The request goes out on the frame after Run is called, not on the same frame.
		yield return null;
		Run(	hash,
				false,
				onSuccess,
				onError,
				true,
				string.Empty,
				null,
				null,
				true,
				false,
				false
				);
	}

	protected override void OnSuccess(ResponseData resData)					//OKの時に特殊処理を書く場合は実装
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			string.Empty,
			TextGetter.Get("PopupMessage_RecoverySoulPoint"),
			null,
			null,
			BaseDialog.eTextAnchor.Center,
			false);
		MyUserData	myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		myData.SppAllRecoveryTime = 0;
		myData.SpPt = OokamiConst.CONST_SP_MAX_POINT; 
		Dictionary<string, object>	dic			= resData.GetResult();
		// All three currency keys must be present; the count is subtracted, so a count of 5 with
		// the Orb code calls UpdateOrb(-5), and any other code changes neither balance.
		if (dic.ContainsKey(TagName.PLA_CURRENCY_CD) && dic.ContainsKey(TagName.PLA_CURRENCY_ID) && dic.ContainsKey(TagName.PLA_CURRENCY_COUNT))
		{
			int currencyCd = DataGetter.GetDictData<int>(dic, TagName.PLA_CURRENCY_CD);
			switch (currencyCd)
			{
				case (int)OokamiConst.eCurrencyCd.Orb:
					myData.UpdateOrb(-DataGetter.GetDictData<int>(dic, TagName.PLA_CURRENCY_COUNT));
					break;
				case (int)OokamiConst.eCurrencyCd.Moon:
					myData.UpdateMoon(-DataGetter.GetDictData<int>(dic, TagName.PLA_CURRENCY_COUNT));
					break;
			}
		}
		// Applied only when present, and after the local resets above.
		if (dic.ContainsKey(TagName.RESULT_USER_DATA))
		{
			myData.UpdateUserData(DataGetter.GetDictData<Dictionary<string, object>>(dic, TagName.RESULT_USER_DATA));
		}
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
	}
	protected override void OnError(ResponseData resData)					//OKの時に特殊処理を書く場合は実装
	{
		base.OnError(resData);
	}
}
