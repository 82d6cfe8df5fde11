/*
 * Levels up one garden with the given build points and hands the whole response to
 * PlayerManager.UpdateUserGarden.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_GardenLevelup : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("garden/levelUp");
	}
	
	public void Run(int userGardenId, int buildPoint, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;		// サーバーに投げるユーザーID
		// Unlike the castle request, this one names the target garden with usr_user_garden_id
		// alongside use_build.
		data["usr_user_garden_id"] = userGardenId;
		data["use_build"] = buildPoint;
		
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
		// マイデータに更新
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserGarden(resData.GetResult());
	}
}
