/*
 * Posts a cleared quest to quest/result, sending the score data as JSON from ToJsonString(true).
 * It stores the raid group id from the response in the player data. GetResultData wraps the saved
 * response in a QuestResultData and returns null when the call failed.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リザルト(クエストクリア時)
/// </summary>
public class NetworkAPI_QuestResult : NetworkAPI_Base {

	public NetworkAPI_QuestResult() {
	}

	public void Run(
		QuestScoreData data,
		System.Action<NetworkAPI_Base> onSuccess,
		System.Action<NetworkAPI_Base> onError
		) {
		Hashtable hash = new Hashtable();
		hash.Add("usr_user_id",data.usr_user_id);
		hash.Add("user_deck_no",data.user_deck_no);
		hash.Add("mst_quest_id",data.mst_quest_id);
		hash.Add("quest_result",data.ToJsonString(true));

		Run(hash,false,onSuccess,onError,true);
	}

	public QuestResultData GetResultData() {
		if(IsError()) {
			return null;
		}
		return new QuestResultData(m_baseResData.GetResult());
	}


	protected override string GetURL() {
		return SystemManager.GetApiUrl("quest/result");
	}

	protected override void OnSuccess(ResponseData resData) {
		Dictionary<string, object> results = resData.GetResult();
		// The whole result dictionary is handed over, and SetMstRaidGroupId picks its own fields
		// from it.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetMstRaidGroupId(results);
	}

	protected override void OnError(ResponseData resData) {
		// A response code of -1 skips the base error handling.
		if(resData.m_resCode != -1)
			base.OnError(resData);
	}

}
