/*
 * Fetches the current player's mission list and, once the response is in, turns it into four lists
 * of UserMissionData in a fixed order: daily, weekly, monthly, then event. Run builds the request
 * from the player's user id. GetUserMissionData reads m_baseResData, so it is only useful after
 * that request has answered. OnSuccess stores nothing, so the parsed lists are rebuilt on each
 * GetUserMissionData call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_MissionList : NetworkAPI_Base
{
	public NetworkAPI_MissionList() : base()
	{

	}

	protected override string GetURL() { return SystemManager.GetApiUrl("mission/missionList"); }

	protected override void OnSuccess(ResponseData resData)
	{

	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable postData = new Hashtable();
		// The user id is sent as a string here, while NetworkAPI_MissionReceiveReward sends it as
		// an int.
		postData["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		// The same callback is passed for both callback parameters of the base Run.
		Run(postData, true, onCallback, onCallback);
	}

	/// <summary>
	/// On error this returns an empty outer list. Otherwise the outer index matches the missionCd
	/// values 0 to 3 used by NetworkAPI_MissionReceiveReward.GetUserMissionData.
	/// </summary>
	public List<List<UserMissionData>> GetUserMissionData()
	{
		List<List<UserMissionData>> result = new List<List<UserMissionData>>();
		if (!IsError())
		{
			Dictionary<string, object> missionResult = m_baseResData.GetResult();
			List<UserMissionData> listdata = new List<UserMissionData>();
			// A missing section key makes the Dictionary indexer throw KeyNotFoundException. A
			// value that is not a dictionary becomes null through "as", and the next line then
			// throws NullReferenceException.
			Dictionary<string, object> dict = missionResult["daily_mission"] as Dictionary<string, object>;
			List<object> list = dict["mission_list"] as List<object>;
			for (int i = 0; i < list.Count; i++)
			{
				listdata.Add(new UserMissionData(list[i] as Dictionary<string, object>));
			}
			result.Add(listdata);

			listdata = new List<UserMissionData>();
			dict = missionResult["weekly_mission"] as Dictionary<string, object>;
			list = dict["mission_list"] as List<object>;
			for (int i = 0; i < list.Count; i++)
			{
				listdata.Add(new UserMissionData(list[i] as Dictionary<string, object>));
			}
			result.Add(listdata);

			listdata = new List<UserMissionData>();
			dict = missionResult["monthly_mission"] as Dictionary<string, object>;
			list = dict["mission_list"] as List<object>;
			for (int i = 0; i < list.Count; i++)
			{
				listdata.Add(new UserMissionData(list[i] as Dictionary<string, object>));
			}
			result.Add(listdata);

			listdata = new List<UserMissionData>();
			dict = missionResult["event_mission"] as Dictionary<string, object>;
			list = dict["mission_list"] as List<object>;
			for (int i = 0; i < list.Count; i++)
			{
				listdata.Add(new UserMissionData(list[i] as Dictionary<string, object>));
			}
			result.Add(listdata);
			listdata = new List<UserMissionData>();
		}
		return result;
	}
}
