/// <summary>
/// Sends a push-token registration request to the URL that SystemManager builds for
/// push/registPushToken; success reads nothing, and errors go to the base handler.
/// </summary>
public class NetworkAPI_RegistPushToken : NetworkAPI_Base
{
    //=================================================
    // 抽象関数実装
    //=================================================
    protected override string GetURL()
    {
		return SystemManager.GetApiUrl("push/registPushToken");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }
}
