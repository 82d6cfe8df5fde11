/*
 * Crafts an accessory from a build map entry on the server, then applies the returned inventory
 * changes to the player's data. The accessory, item, material, build map and user data sections
 * are each applied only when their key is in the response. After that, the craft plan list is
 * always rebuilt. The crafted accessory and the server message are left in public fields for the
 * caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GardenCreateAccessory : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("garden/createAccessory");
	}

	public string m_ResultMessage;
	public UserAccessoryData m_CreateAccessoryData;
	
	public void Run(int mstBuildMapId, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;		// サーバーに投げるユーザーID
		data["mst_build_map_id"] = mstBuildMapId;
		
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

		// Read first, but wrapped in UserAccessoryData only at the end, after all player data
		// updates.
		Dictionary<string, object> create = DataGetter.GetDictData<Dictionary<string, object>>(dict, "create_accessory", false);
		
		m_ResultMessage = DataGetter.GetDictData<string>(dict, "message", false);
		
		// マイデータに更新
		if(dict.ContainsKey("accessory_list"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.CreateUserAccessory(DataGetter.GetDictData<List<object>>(dict, "accessory_list", false));
		}

		// マイデータに更新
		if(dict.ContainsKey("item_list"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.CreateUserItem(DataGetter.GetDictData<List<object>>(dict, "item_list", false));
		}
		
		// マイデータに更新
		if(dict.ContainsKey("material_list"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.CreateUserMaterial(DataGetter.GetDictData<List<object>>(dict, "material_list", false));
		}
		
		// マイデータに更新
		if(dict.ContainsKey("build_map_list"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.CreateUserCreatePlan(DataGetter.GetDictData<List<object>>(dict, "build_map_list", false));
		}
		
		if(dict.ContainsKey("user_data"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdateUserData(dict["user_data"] as Dictionary<string, object>);
		}

		// Runs even when none of the optional sections above was present.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdateUserCreatePlanList();
		
		m_CreateAccessoryData = new UserAccessoryData(create);
	}
}
