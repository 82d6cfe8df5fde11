/*
 * Sells a batch of accessories in one request and applies the returned accessory list and coin
 * total to the player's data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GardenSellAccessory : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("garden/sellAccessory");
	}
	
	public void Run(string accessoryIds, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;		// サーバーに投げるユーザーID
		// All ids travel as one string, in whatever joined form the caller built.
		data["usr_user_accessory_ids"] = accessoryIds;		// アクセサリのIDのまとめ

		Run(data
		    , false
		    , onSuccess
		    , onError
		    , true					// withConsumerCode
		    , string.Empty			// consumerCode
		    , null					// RTH計算
		    , null					// rthSaveCallBack
		    , true					// withResDataConvert
		    , false
		    , false
		    );
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
		// レスポンスから、データを再生成
		Dictionary<string, object> dict = resData.GetResult();
		
		// マイデータに更新
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserAccessory(DataGetter.GetDictData<List<object>>(dict, "accessory_list", false));

		MyUserData mydata = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// total_sell_coin is passed to UpdateCoin unchanged; UpdateCoin decides how it is applied
		// to the player's coins.
		mydata.UpdateCoin(DataGetter.GetDictData<int>(dict, "total_sell_coin", false));
	}
	
	/// <summary>
	/// Empty override: base.OnError is not called, so the base class error handling does not run
	/// for this request.
	/// </summary>
	protected override void OnError(ResponseData resData)
	{
	}
}
