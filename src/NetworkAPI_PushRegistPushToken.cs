/*
 * Registers a device push token for the current user. Run sends usr_user_id and push_token to
 * push/registPushToken and passes both callbacks through. A successful response changes no local
 * state.
 */
using System.Collections;

/// <summary>
/// プッシュ通知トークン登録
/// </summary>
public class NetworkAPI_PushRegistPushToken : NetworkAPI_Base {

	public NetworkAPI_PushRegistPushToken() {

	}

	protected override string GetURL() {
		return SystemManager.GetApiUrl("push/registPushToken");
	}

	/// <summary>
	/// APIを実行.
	/// </summary>
	public void Run(string token, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError) {
		Hashtable hash = new Hashtable();
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		hash["push_token"] = token;
		Run(hash,false,onSuccess,onError);
	}

	protected override void OnSuccess(ResponseData resData) {
	}

	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}
}
