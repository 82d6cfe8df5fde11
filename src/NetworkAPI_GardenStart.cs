/*
 * Starts a garden run for the current user and passes the whole response to
 * PlayerManager.CreateUserGarden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GardenStart : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("garden/start");
	}
	
	public void Run(System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;		// サーバーに投げるユーザーID
		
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
		SingletonMonoBehaviour<PlayerManager>.Instance.CreateUserGarden(dict);
	}
	
	/// <summary>
	/// Empty override: base.OnError is not called, so the base class error handling does not run
	/// for this request.
	/// </summary>
	protected override void OnError(ResponseData resData)
	{
	}
}
