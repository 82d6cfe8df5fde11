/*
 * Reports that the player agreed to the terms with the given version id. Unlike most of these
 * requests it passes false as the second Run argument and keeps separate success and error
 * callbacks. The response is not parsed.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_TosAgree : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("user/agreeConfirm");
    }

    public NetworkAPI_TosAgree()
    {
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(int versionId, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
        param["version_id"] = versionId;
        Run(param, false, onSuccess, onError);
    }
}
