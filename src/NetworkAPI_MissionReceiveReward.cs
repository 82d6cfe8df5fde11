/*
 * Claims mission rewards for the current player, either for one mission or for a whole mission
 * category at once. On success, the result is passed to the player's data through OnUpDateData.
 * The same response also carries a message and refreshed mission lists, which GetMessage and
 * GetUserMissionData read from m_baseResData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_MissionReceiveReward : NetworkAPI_Base
{
	public NetworkAPI_MissionReceiveReward() : base()
	{

	}

	protected override string GetURL() { return SystemManager.GetApiUrl("mission/receiveMission"); }

	protected override void OnSuccess(ResponseData resData)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().OnUpDateData(resData.GetResult());
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(int mission_id,int allGetMissionCd,bool allGetFlg, System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable postData = new Hashtable();
		postData["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		// Only one of the two keys is posted, and allGetFlg decides which one.
		if (!allGetFlg)
		{
			postData["usr_user_reg_mission_id"] = mission_id;
		}
		else 
		{
			// The category code is sent one higher than the caller's value, so 0 is sent as 1.
			postData["all_receive_misson_cd"] = allGetMissionCd + 1;
		}

		Run(postData, true, onCallback, onCallback);
	}

	public string GetMessage()
	{
		// On error this returns an empty string instead of reading the result.
		if (IsError()) { return string.Empty; }
		return DataGetter.GetDictData<string>(m_baseResData.GetResult(), "message");
	}

	public List<UserMissionData> GetUserMissionData(int missionCd)
	{
		List<UserMissionData> result = new List<UserMissionData>();
		if (!IsError())
		{
			Dictionary<string, object> missionResult = m_baseResData.GetResult();
			string orderKey = string.Empty;
			// missionCd 0 to 3 picks the same sections, in the same order, as
			// NetworkAPI_MissionList. Any other value leaves orderKey empty.
			if (missionCd == 0) {orderKey = "daily_mission";}
			if (missionCd == 1) {orderKey = "weekly_mission";}
			if (missionCd == 2) {orderKey = "monthly_mission";}
			if (missionCd == 3) {orderKey = "event_mission";}
			Dictionary<string, object> dict = missionResult[orderKey] as Dictionary<string, object>;
			List<object> list = dict["mission_list"] as List<object>;
			for (int i = 0; i < list.Count; i++)
			{
				result.Add(new UserMissionData(list[i] as Dictionary<string, object>));
			}
		}
		return result;
	}
}
