/*
 * Sends a quest continue request and applies the currencies it returns. The constructor builds a
 * one-off sck value by passing the current time, the user id and a random int to Util.EncryptAES.
 * Run fills in the quest fields and a finish_cd taken from the current battle task. It then starts
 * RunProc as a coroutine on MenuManager, which adds sck, waits one frame and calls the base Run.
 * OnSuccess copies user_moon_stone and user_moon into the player data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// コンティニュー
/// </summary>
public class NetworkAPI_QuestContinue : NetworkAPI_Base {

	private string sck;
	private IEnumerator m_runProc;

	public NetworkAPI_QuestContinue() {
		sck = Util.EncryptAES(string.Format("{0}{1}{2}", System.DateTime.Now.ToString("yyyyMMddHHmmssfff"), SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId, UnityEngine.Random.Range(int.MinValue,int.MaxValue)));
	}

	protected override string GetURL() {
		return SystemManager.GetApiUrl("quest/questContinue");
	}

	/// <summary>
	/// APIを実行.
	/// </summary>
	public void Run(QuestScoreData data,System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError) {
		Hashtable hash = new Hashtable();
		hash.Add("usr_user_id",data.usr_user_id);
		hash.Add("user_deck_no",data.user_deck_no);
		hash.Add("mst_quest_id",data.mst_quest_id);

		// クリア条件のセットを追加
		int clearCondition = (int)QuestConstants.eKindFinishCd.Normal;
		// Battle tasks other than the three listed keep the Normal code.
		switch(SingletonMonoBehaviour<QuestMain>.Instance.BattleTask) {
			case QuestConstants.eKindQuestBattleTask.Normal:		clearCondition = (int)QuestConstants.eKindFinishCd.Normal;		break;
			case QuestConstants.eKindQuestBattleTask.Boss:			clearCondition = (int)QuestConstants.eKindFinishCd.Boss;		break;
			case QuestConstants.eKindQuestBattleTask.RareBoss:		clearCondition = (int)QuestConstants.eKindFinishCd.RareBoss;	break;
		}
		hash.Add("finish_cd",clearCondition);

		// m_runProc is never cleared, so only the first Run on an instance sends a request; later
		// calls on the same instance do nothing.
		if(m_runProc == null) {
			m_runProc = RunProc(hash,onSuccess,onError);
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(m_runProc);
		}
	}

	private IEnumerator RunProc(Hashtable hash,System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError) {
		hash.Add("sck",sck);
		yield return null;
		Run(hash,false, onSuccess, onError);
	}

	protected override void OnSuccess(ResponseData resData) {
		Dictionary<string,object> result = resData.GetResult();

		int user_moon_stone = DataGetter.GetDictData<int>(result,"user_moon_stone");
		int userMoon = DataGetter.GetDictData<int>(result,"user_moon");
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetOrb(user_moon_stone);
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetMoon(userMoon);
	}

	/// <summary>
	/// Unlike most of these APIs, base.OnError is not called here.
	/// </summary>
	protected override void OnError(ResponseData resData) {
	}

}
