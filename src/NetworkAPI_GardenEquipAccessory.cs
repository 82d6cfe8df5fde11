/*
 * Equips one owned accessory on the server, then replaces the player's accessory list and princess
 * data with the values the server returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GardenEquipAccessory : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("garden/equipAccessory");
	}
	
	public void Run(int usrUserAccessoryId, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;		// サーバーに投げるユーザーID
		data["usr_user_accessory_id"] = usrUserAccessoryId;
		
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

		// Neither accessory_list nor princess_data is checked for presence; both values go
		// straight to PlayerManager and MyUserData without the ContainsKey guards that the craft
		// request uses.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetPrincessData(DataGetter.GetDictData<Dictionary<string, object>>(dict, "princess_data", false));
	}
}
