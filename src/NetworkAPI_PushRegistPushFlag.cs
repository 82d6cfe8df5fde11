/// <summary>
/// プッシュ通知フラグ保存
/// </summary>
public class NetworkAPI_PushRegistPushFlag : NetworkAPI_Base {

	public NetworkAPI_PushRegistPushFlag() {

	}

	/// <summary>
	/// There is no Run overload here, so callers build the parameter table themselves.
	/// </summary>
	protected override string GetURL() {
		return SystemManager.GetApiUrl("push/registPushFlag");
	}

	/// <summary>
	/// Success changes no local state.
	/// </summary>
	protected override void OnSuccess(ResponseData resData) {
	}

	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

}
