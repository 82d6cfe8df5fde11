/*
 * Checks the user by sending only the app version, without the login hash or a user id. OnSuccess
 * ignores the reply, so callers act only through the callbacks.
 */
using UnityEngine;
using System.Collections;

//===================================================================
// 通信(ユーザ情報チェック)
//===================================================================

public class NetworkAPI_UserCheck : NetworkAPI_Base
{
	public NetworkAPI_UserCheck(){}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/check");
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
	}
	
    protected override void OnError(ResponseData resData)
    {
        base.OnError( resData );
    }

	public void Run(System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		// Cleared before the base Run is called, so the check is sent without the login hash.
		m_useLoginHash = false;

		Hashtable hash = new Hashtable();
		
		//----------------------------
		// パラメータセット
		//----------------------------
		hash["app_version"] = OokamiUtil.GetAppVersion();
		
		// 通信開始
		Run(hash, false, onSuccess, onError);
	}
}
