/*
 * Registers a new user. Run shows a tap guard and posts the name, app version, device details,
 * UUID and push token without a login hash. On success the new user id and login hash are stored
 * and the first config save runs. On error the guard is closed either at once or, in skip mode,
 * 0.1 seconds later before the base error handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UserRegist : NetworkAPI_Base
{
    /// <summary>
    /// Set from Run's skip argument and read only by OnError to pick the delayed path.
    /// </summary>
    private bool m_IsSkip;

    public NetworkAPI_UserRegist()
    {

    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("user/regist");
    }

    protected override void OnSuccess(ResponseData resData)
    {
		// Closes the guard opened in Run; OnError closes it on both of its paths.
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();

        Dictionary<string, object> resDic = resData.GetResult();
        MyUserData myUserData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        myUserData.UserId = DataGetter.GetDictDataIntZ(resDic, "usr_user_id");
        SingletonMonoBehaviour<PlayerManager>.Instance.SetLoginHash(
            DataGetter.GetDictData<string>(resDic, "user_login_hash"));
        // Runs after UserId and the login hash have been written.
        SingletonMonoBehaviour<PlayerManager>.Instance.ConfigFirstSave();
    }

    protected override void OnError(ResponseData resData)
    {
		if(m_IsSkip)
		{
			// Runs the delayed error path as a coroutine on OokamiManager, so the guard closes and
			// base.OnError runs about 0.1 seconds later.
			SingletonMonoBehaviour<OokamiManager>.Instance.StartCoroutine(OnErrorSkip(resData));
		}
		else
		{
			SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
			base.OnError(resData);
		}
    }

    private IEnumerator OnErrorSkip(ResponseData resData)
    {
        yield return new UnityEngine.WaitForSeconds(0.1f);
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
        base.OnError(resData);
    }

    public void Run(string user_name, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError = null, bool skip = false)
    {
		m_IsSkip = skip;

		// The request goes out without a login hash; OnSuccess is where the hash is first stored.
		m_useLoginHash = false;

        SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard(null);

        Hashtable postData = new Hashtable();
        postData["user_name"] = user_name;

        postData["app_version"] = OokamiUtil.GetAppVersion();
        postData["device_cd"] = Util.GetOSType();
        postData["device_name"] = SysInfo.deviceModel;
        postData["device_version"] = SysInfo.operatingSystem;
        // UUID 追加
        postData["device_unique_code"] = OokamiUtil.GetOokamiUUID();

        string push_token = SingletonMonoBehaviour<PlayerManager>.Instance.DeviceToken;
        // A null or empty token is sent as an empty string.
        postData["user_push_token"] = !string.IsNullOrEmpty(push_token) ? push_token : string.Empty;

        Run(postData, false, onSuccess, onError);
    }
}
