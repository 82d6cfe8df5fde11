/*
 * Records the given master version for the current user on the server. Both response handlers are
 * empty, so callers react only through the onSuccess and onError callbacks they pass to Run.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_DownloadSetUserMasterVersion : NetworkAPI_Base
{

    public int m_MasterVersion;
    public List<object> m_DownloadList;

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("download/setUserMasterVersion");
    }
    public void Run(int masterVer, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        Hashtable h = new Hashtable();

        h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        h["master_version"] = masterVer;

        Run(h, false, onSuccess, onError); //インジゲータ:false
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }
    protected override void OnError(ResponseData resData)
    {
    }
}
