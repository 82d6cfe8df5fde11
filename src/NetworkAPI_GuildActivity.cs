/*
 * Requests one page of the guild activity history with retry enabled. GetActivityData turns the
 * stored response into GuildActivityData entries when the caller asks for them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GuildActivity : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/activity");
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
	}
	
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(int page, System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString(); // サーバーに投げるユーザーID
		// The page number is sent as text, like the user id.
		data["page"] = page.ToString();

		Run(data
		    , true
		    , onCallback
		    , onCallback
		    , true					// withConsumerCode
		    , string.Empty			// consumerCode
		    , null	// RTH計算
		    , null	// rthSaveCallBack
		    , true	// withResDataConvert
		    , false
		    , false
		    );
	}

	//-------------------------------------------------------
	// 活動履歴の取得
	//-------------------------------------------------------
	public List<GuildActivityData> GetActivityData(){
		if(IsError() == true)
		{
			// Returns null rather than an empty list on error, so callers must check before
			// iterating.
			return null;
		}

		List<GuildActivityData> data= new List<GuildActivityData>();

		Dictionary<string, object> result = m_baseResData.GetResult();

		// Read with a plain indexer, so a missing activity_list throws KeyNotFoundException. The
		// foreach casts each element to a dictionary and throws InvalidCastException on any other
		// type.
		List<object> activity_list = result["activity_list"] as List<object>;

		foreach( Dictionary<string, object> dict in activity_list) {
			data.Add( GuildActivityData.Parse( dict ) );
		}
		return data;
	}
}
