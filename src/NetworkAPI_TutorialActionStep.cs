/*
 * Reports a tutorial action code and whether it was skipped. Only a success callback is passed
 * (null for errors), and both response handlers are empty.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_TutorialActionStep : NetworkAPI_Base
{
    public NetworkAPI_TutorialActionStep()
    {

    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("tutorial/actionStep");
    }

    public void Run(int cd, bool skipFlag, System.Action<NetworkAPI_Base> success_callback = null)
    {
        Hashtable param = new Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
        param["action_cd"] = cd.ToString();
        // The skip flag is sent as 1 or 0, not as a boolean.
        param["skip_flag"] = skipFlag ? 1 : 0;
        Run(param, false, success_callback, null, false);
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
    }
}
