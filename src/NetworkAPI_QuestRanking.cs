/*
 * Requests quest ranking data. Run sends the user id and the given questId as mst_quest_class_id
 * to quest/ranking and passes the callbacks through. OnSuccess reads the weekly_list, guild_list
 * and total_list entries from the result into locals.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クエスト
/// </summary>
public class NetworkAPI_QuestRanking : NetworkAPI_Base {

	public NetworkAPI_QuestRanking() {
	}

	protected override string GetURL() {
		return SystemManager.GetApiUrl("quest/ranking");
	}

	protected override void OnSuccess(ResponseData resData) {
		Dictionary<string,object> results = resData.GetResult();
		//週間ランキング
		List<object> weekly = DataGetter.GetDictData<List<object>>(results, "weekly_list");

		//ギルドランキング
		List<object> battleGuild = DataGetter.GetDictData<List<object>>(results, "guild_list");

		List<object> ranking = DataGetter.GetDictData<List<object>>(results, "total_list");

	}

	/// <summary>
	/// base.OnError is not called here.
	/// </summary>
	protected override void OnError(ResponseData resData) {
	}

	//questID
	public void Run(int questId, System.Action<NetworkAPI_Base> onSuccess,System.Action<NetworkAPI_Base> onError) {
		Hashtable hash = new Hashtable();
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		// The value sent is a quest class id, whatever the parameter name says.
		hash["mst_quest_class_id"] = questId;

		Run(hash,false,onSuccess,onError,true);
	}

}
