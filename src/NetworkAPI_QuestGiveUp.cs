/*
 * Reports a given-up quest to quest/giveUp, sending the score data as JSON from
 * ToJsonString(false). finish_cd is GiveUp unless QuestMain is in the CheckContinue task. In that
 * case it takes the code matching the current battle task, as the continue request does.
 */
using System;
using System.Collections;

/// <summary>
/// リザルト(クエスト失敗時) (ギブアップ)
/// </summary>
public class NetworkAPI_QuestGiveUp : NetworkAPI_Base {

	public NetworkAPI_QuestGiveUp() {
	}

	protected override string GetURL() {
		return SystemManager.GetApiUrl("quest/giveUp");
	}

	/// <summary>
	/// APIを実行.
	/// </summary>
	public void Run(
		QuestScoreData data,
		System.Action<NetworkAPI_Base> onSuccess,
		System.Action<NetworkAPI_Base> onError
		) {
		Hashtable hash = new Hashtable();
		hash.Add("usr_user_id",data.usr_user_id);
		hash.Add("user_deck_no",data.user_deck_no);
		hash.Add("mst_quest_id",data.mst_quest_id);

		int finishCd = (int)QuestConstants.eKindFinishCd.GiveUp;

		// Continue中の場合はゲームオーバーにする
		if(SingletonMonoBehaviour<QuestMain>.Instance.Task == QuestConstants.eKindQuestTask.CheckContinue) {
			// Giving up at the continue prompt reports the battle's own finish code, so a Boss
			// battle sends Boss rather than GiveUp; unlisted battle tasks keep GiveUp.
			switch(SingletonMonoBehaviour<QuestMain>.Instance.BattleTask) {
				case QuestConstants.eKindQuestBattleTask.Normal:		finishCd = (int)QuestConstants.eKindFinishCd.Normal;	break;
				case QuestConstants.eKindQuestBattleTask.Boss:			finishCd = (int)QuestConstants.eKindFinishCd.Boss;		break;
				case QuestConstants.eKindQuestBattleTask.RareBoss:		finishCd = (int)QuestConstants.eKindFinishCd.RareBoss;	break;
			}
		}

		hash.Add("finish_cd",finishCd);
		hash.Add("quest_result",data.ToJsonString(false));

		Run(hash,false, onSuccess, onError,true);
	}

	protected override void OnSuccess(ResponseData resData) {
	}

	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

}
