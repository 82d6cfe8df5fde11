/*
 * Levels up the castle on the server, spending the given build points, and copies the returned
 * castle state into the player manager.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_GardenCastleLevelup : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("garden/castleLevelUp");
	}
	
	public void Run(int userGardenId, int buildPoint, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;		// サーバーに投げるユーザーID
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
	
	/// <summary>
	/// The whole result dictionary is passed as is, and UpdateUserCastle decides which fields to
	/// read from it.
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		// 最新の城のデータに
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserCastle(resData.GetResult());
	}
}
