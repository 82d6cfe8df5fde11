/*
 * Fetches the current user's follow list from user/followList and turns it into UserSearchData
 * entries when asked. Run sends only the user id. GetUserSearchData reads the inherited
 * m_baseResData, so it reflects whatever response this instance last stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UserFollowList : NetworkAPI_Base
{
	public NetworkAPI_UserFollowList()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/followList");
	}

	public void Run(
		System.Action<NetworkAPI_Base> onSuccess,
		System.Action<NetworkAPI_Base> onError
		)
	{
		// パラメータ作成
		Hashtable param = new Hashtable();
		param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;

		// 共通通信動作
		Run(
			param,
			false,
			onSuccess,
			onError
		);
	}

	// 通信の種類毎に変わる処理
	protected override void OnSuccess(ResponseData resData)
	{
	}
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public List<UserSearchData> GetUserSearchData()
	{
		// If IsError reports a failure, an empty list is returned rather than null.
		List<UserSearchData> dataList = new List<UserSearchData>();

		if(!IsError())
		{
			Dictionary<string, object> resDictionary = m_baseResData.GetResult();
			List<object> userDataList = DataGetter.GetDictData<List<object>>(resDictionary, "user_list", false);

			// Each user_list element is cast to a dictionary and parsed in order; for example, two
			// entries give two UserSearchData items in the same order.
			foreach(Dictionary<string,object> data in userDataList)
			{
				dataList.Add(UserSearchData.Parse(data));
			}
		}

		return dataList;
	}
}
