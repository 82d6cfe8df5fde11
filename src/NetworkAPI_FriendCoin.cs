/*
 * Requests a user's friend medal data. The success and error handlers do nothing, so the caller
 * reads the stored response through GetPoint and GetCount after the callback.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_FriendCoin : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("singleBattle/getFriendMedal");
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}
	protected override void OnError(ResponseData resData)
	{
	}

	public void Run(int userId,System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable prm = new System.Collections.Hashtable();
		prm["usr_user_id"] = userId;

		Run(prm,
				true,
				onCallback,
				onCallback,
				false);
	}

	public int GetPoint()
	{
		// Returns 0 when the request failed or the response has no point key, so a real zero
		// cannot be told apart from a missing value.
		int viewpoint = 0;
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if(apires.ContainsKey("point"))
			{
				viewpoint = DataGetter.GetDictData<int>(apires,"point",false);
			}
		}
		return viewpoint;
	}
	public int GetCount()
	{
		int count = 0;
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if(apires.ContainsKey("count"))
			{
				count = DataGetter.GetDictData<int>(apires,"count",false);
			}
		}
		return count;
	}

}
