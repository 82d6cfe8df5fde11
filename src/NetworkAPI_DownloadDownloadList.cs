/*
 * Asks the server for the download list and the master version, and it works before login as well.
 * Run sends the real user id only when a user id and a login hash are both present; otherwise it
 * sends 0 and clears the inherited login-hash flag. Once the request ends, GetMasterVersion and
 * GetDownloadList read the stored response, and each returns an empty value (0 or an empty list)
 * after an error.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_DownloadDownloadList : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("download/downloadList");
    }
    public void Run(int masterVer, int status, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        Hashtable h = new Hashtable();

        MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        string loginHash = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();

        // The user counts as logged in only when the data is present, the id is not 0 and the hash
        // is not null or empty.
        if (userData != null && userData.UserId != 0 && loginHash != null && loginHash != string.Empty)
        {
            h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
            m_useLoginHash = true;
        }
        else
        {
            h["usr_user_id"] = 0;
            m_useLoginHash = false;
        }

        h["os_type"] = Util.GetOSType();

        h["status"] = status;
        h["master_version"] = masterVer;

        h["lite_flag"] = 0;

        Run(h, false, onSuccess, onError, false); //インジゲータ:false
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }
    /// <summary>
    /// Left empty, so errors are handled only through the caller's onError callback.
    /// </summary>
    protected override void OnError(ResponseData resData)
    {
    }
    public int GetMasterVersion()
    {
        if (IsError()) return 0;

        return m_baseResData.m_mstVersion;
    }
    /// <summary>
    /// Copies the entries into a new list, so callers can change the result without touching the
    /// stored response.
    /// </summary>
    public List<object> GetDownloadList()
    {
        List<object> param = new List<object>();
        if (!IsError())
        {
            Dictionary<string, object> result = m_baseResData.GetResult();

            List<object> list = result["download_list"] as List<object>;

            for (int i = 0; i < list.Count; i++)
            {
                param.Add(list[i]);
            }
        }

        return param;
    }
}
