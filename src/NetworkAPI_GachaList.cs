/*
 * Fetches the player's gacha lineup; GetList turns the stored response into UserGachaData entries
 * and drops those that need a currency the player lacks. OnSuccess stores nothing, so GetList
 * parses the base class response again on each call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GachaList : NetworkAPI_Base
{
	// ガチャ表示区分
	public enum eGachaDisplayCd
	{
		Always = 1,	// 常に表示
		Check = 2,	// 更新チケットを持っている場合表示
	}
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("gacha/gachaList");
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
	}
	
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
	
	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString(); // サーバーに投げるユーザーID
		
		// The same callback receives both success and error, so it has to check IsError, which
		// GetList also does.
		Run(data
		    , false
		    , onCallback
		    , onCallback
		    , true					// withConsumerCode
		    , string.Empty			// consumerCode
		    , null					// RTH計算
		    , null					// rthSaveCallBack
		    , true					// withResDataConvert
		    , false
		    , false
		    );
	}
	
	public List<UserGachaData> GetList()
	{
		List<UserGachaData> UserGachaDataList = new List<UserGachaData>();
		
		// On an error response the list comes back empty rather than null.
		if(IsError() == false)
		{
			// レスポンスから、データを再生成
			Dictionary<string, object> dict = m_baseResData.GetResult();
			List<object> lists = DataGetter.GetDictData<List<object>>( dict, "gacha_list", false);
			foreach(Dictionary<string, object> list in lists)
			{
				UserGachaData user_gacha = new UserGachaData(list);
				
				// Entries with display code 2 are kept only for players who hold the matching
				// currency; code 1 and any other code are always kept.
				if(user_gacha.m_DidplayCd == (int)eGachaDisplayCd.Check
				   && !PlayerManager.IsUserHaveCurrency(user_gacha.m_CurrencyCd, user_gacha.m_CurrencyId))
				{
					continue;
				}
				UserGachaDataList.Add(user_gacha);
			}
		}
		
		return UserGachaDataList;
	}
}
