/*
 * Fetches enhancement cost rows for the player and, on success, also updates the player manager's
 * unit power-up banner data. Run sends the user id. OnSuccess stores the banner dictionary or
 * null, and OnError closes the tap guard. Afterwards, GetData turns each enhancement cost entry
 * into a ResultData holding a rarity and a base rate.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// NetworkAPI_CompositeGetEnhancementCost：強化コスト取得用APIコール
/// </summary>
public class NetworkAPI_CompositeGetEnhancementCost : NetworkAPI_Base
{
	/// <summary>
	/// Holds one cost row read from a response dictionary. Its properties are set only by the
	/// constructor.
	/// </summary>
	public class ResultData
	{
		public ResultData(Dictionary<string, object> dic)
		{
			m_rarity = DataGetter.GetDictDataIntZ(dic, "rarity");
			m_base_rate = DataGetter.GetDictDataIntZ(dic, "base_rate");
		}
		public int m_rarity
		{
			get ;
			private set ;
		}
		public int m_base_rate
		{
			get ;
			private set ;
		}
	}
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("composite/getEnhancementCost");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess = null, Action<NetworkAPI_Base> onError = null )
	{
		Hashtable paramTable = new Hashtable();
		paramTable["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		Run(paramTable, false, onSuccess, onError, true, string.Empty, null, null, true, false, false);
	}
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> response = resData.GetResult();
		if(response.ContainsKey("composite_banner_data"))
		{
			// The as-cast gives null when the value is not a dictionary, so that case also reaches
			// the setter as null.
			SingletonMonoBehaviour<PlayerManager>.Instance.SetUnitPowerUpBannerData(response["composite_banner_data"] as Dictionary<string, object>);
		}
		else
		{
			// Null is passed when the key is missing, so the banner setter is called on every
			// successful response.
			SingletonMonoBehaviour<PlayerManager>.Instance.SetUnitPowerUpBannerData(null);
		}
	}

	protected override void OnError(ResponseData resData)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
	}

	public List<ResultData> GetData()
	{
		List<ResultData> rList = new List<ResultData>();
		if (!IsError())
		{
			Dictionary<string, object> resRoot = m_baseResData.GetResult();

			List<object> costList = resRoot["enhancement_cost"] as List<object>;
			foreach (Dictionary<string, object> costData in costList)
			{
				rList.Add(new ResultData(costData));
			}
		}
		return rList;
	}
}
