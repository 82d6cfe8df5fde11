/*
 * Fetches the user's push-notification settings from push/getSetting and turns them into the local
 * push bit flag. Run sends only the user id. OnSuccess walks push_list and maps each server
 * push_id to a local bit mask through LocalPushParam. It ORs the masks of enabled pushes into the
 * flag and asks LocalPushManager to delete the disabled ones. The rebuilt flag is then stored and
 * PlayerManager.ConfigSave is called.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プッシュ設定取得
/// </summary>
public class NetworkAPI_PushGetSetting : NetworkAPI_Base {

	public NetworkAPI_PushGetSetting() {

	}

	protected override string GetURL() {
		return SystemManager.GetApiUrl("push/getSetting");
	}

	/// <summary>
	/// APIを実行.
	/// </summary>
	public void Run(System.Action<NetworkAPI_Base> onSuccess) {
		Hashtable hash = new Hashtable();
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		Run(hash,false,onSuccess,null);
	}

	protected override void OnSuccess(ResponseData resData) {
		Dictionary<string, object> result = resData.GetResult();
		List<object> pushList = DataGetter.GetDictData<List<object>>(result, "push_list");
		// Only bit 0 of the old flag is kept; every other bit is rebuilt from this response.
		uint flg = SingletonMonoBehaviour<LocalPushManager>.Instance.LocalPushFlag & 1;
		foreach(Dictionary<string,object> push in pushList) {
			int onFlag = DataGetter.GetDictData<int>(push, "push_flag");
			uint string_id = DataGetter.GetDictData<uint>(push, "push_id");
			uint locPush = LocalPushParam(string_id);
			// Example: old flag 3, push_id 1 on and push_id 2 off gives 1 | 2 | 256 = 259, and
			// LocalPushDelete(28) is called.
			if(onFlag == 1) {
				flg = flg | locPush;
			} else {
				SingletonMonoBehaviour<LocalPushManager>.Instance.LocalPushDelete(locPush);
			}
		}
		// Bit 256 is set whatever the server sent.
		flg = flg | 256u;
		SingletonMonoBehaviour<LocalPushManager>.Instance.LocalPushFlag = flg;

		SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();
	}

	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	/// <summary>
	/// アプリ入力値
	/// </summary>
	private uint LocalPushParam(uint serverParam) {
		uint localParam = 0;
		// IDs without a case (MessageGet, Announce, EventPush or unknown ones) map to 0, which
		// changes nothing when ORed in.
		switch(serverParam) {
			case (uint)ePushServerParam.ApFull:
				localParam = 2u;
				break;
			case (uint)ePushServerParam.GardenCollet:
				localParam = 28u;
				break;
			case (uint)ePushServerParam.GuildBattleStart:
				localParam = 544u;
				break;
			case (uint)ePushServerParam.LimitQuestStart:
				localParam = 64u;
				break;
			case (uint)ePushServerParam.GardenSupport:
				localParam = 128u;
				break;
		}
		return localParam;
	}

	private enum ePushServerParam {
		ApFull = 1,
		GardenCollet,
		GuildBattleStart,
		LimitQuestStart,
		GardenSupport,
		MessageGet,
		Announce,
		EventPush,
	}

}
