/*
 * Asks the server to restore the player's action points. Run starts RunProc as a coroutine on
 * MenuManager, which skips the request when points are already full and otherwise posts the user
 * id with a key built once in the constructor. OnSuccess shows a popup and writes the returned
 * action points and currency spend into the local user data, then refreshes the header.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UserRecoveryAction : NetworkAPI_Base
{
	IEnumerator m_runnableProc;
	/// <summary>
	/// Built from the current time to the millisecond, the user id and a random int, passed through
	/// Util.EncryptAES; every request from this instance sends this same value.
	/// </summary>
	string sck;
	bool m_run;

	public NetworkAPI_UserRecoveryAction()
	{
		sck = Util.EncryptAES (DateTime.Now.ToString ("yyyyMMddHHmmssfff") + SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId + UnityEngine.Random.Range(int.MinValue,int.MaxValue));
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/recoveryAction");
	}

	public void Run()
	{
		// m_runnableProc is never reset, so each instance starts its coroutine at most once and
		// later calls do nothing.
		if (m_runnableProc == null)
		{
			m_runnableProc = RunProc();
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(m_runnableProc);
		}
	}

	IEnumerator RunProc()
	{
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// Ends without sending anything when ActionPt is already at or above ActionPtMax, so no
		// callback runs.
		if (myData.ActionPt >= myData.ActionPtMax) yield break;

		Hashtable hash = new Hashtable();

		hash["sck"] = sck;
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData ().UserId;

		//サーバクロックと重複回避
		yield return null;

		Run(hash, false, null, null, true, string.Empty, null, null, true, false, false);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_RecoveryActionPoint"),
			null, null, BaseDialog.eTextAnchor.Center, false);

		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData ();
		// The recovery timer is zeroed before any returned values are applied.
		myData.ActionAllRecoveryTime = 0;

		Dictionary<string, object> nResult = resData.GetResult();
		if (nResult.ContainsKey("user_data")) {
			Dictionary<string, object> nDict = nResult["user_data"] as Dictionary<string, object>;

			if (nDict.ContainsKey("user_act"))
			{
				myData.ActionPt =  DataGetter.GetDictData<int>(nDict, "user_act");
			}

		}

		// Currency is deducted only when all three keys are present: code 5 subtracts from orbs,
		// code 1 from moons, any other code changes nothing; code 1 with count 10 calls
		// UpdateMoon(-10).
		if(resData.GetResult().ContainsKey("currency_cd")
			&& resData.GetResult().ContainsKey("currency_id")
			&& resData.GetResult().ContainsKey("currency_count"))
		{
			int currencyCd = DataGetter.GetDictData<int>(resData.GetResult(), "currency_cd", false);
			int currencyId = DataGetter.GetDictData<int>(resData.GetResult(), "currency_id", false);
			int currencyCount = DataGetter.GetDictData<int>(resData.GetResult(), "currency_count", false);

			//オーブ or ムーンが使用出来る
			switch(currencyCd)
			{
				case 5:	myData.UpdateOrb(-currencyCount);	break;
				case 1:	myData.UpdateMoon(-currencyCount);	break;
			}
		}

		if (resData.GetResult().ContainsKey("user_data"))
		{
			// The whole result, not the nested user_data, is passed, after ActionPt and the
			// currency have already been set above.
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().OnUpDateData(nResult);
		}

		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
