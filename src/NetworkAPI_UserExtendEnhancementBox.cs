/*
 * Extends the current user's enhancement box. OnSuccess refreshes the stored user data and the
 * header, keeps the previous maximum from the reply, then runs the optional callback given to Run.
 * Because the callback runs last, it can read m_BeforeCnt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UserExtendEnhancementBox : NetworkAPI_Base
{
	/// <summary>
	/// The enhancement-box maximum before the extension, taken from the last successful reply; 0
	/// until then.
	/// </summary>
	public int m_BeforeCnt;

	private System.Action	m_Callback;

	public NetworkAPI_UserExtendEnhancementBox(){}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/extendEnhancementBox");
	}
	
	public void Run(
		System.Action<NetworkAPI_Base> onSuccess, 
		System.Action<NetworkAPI_Base> onError,
		System.Action	callback = null)
	{
		// Stored before the request starts, since it is only used later in OnSuccess. Null means
		// no callback.
		m_Callback = callback;

		Hashtable hash = new Hashtable();

		//----------------------------
		// パラメータセット
		//----------------------------
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;

		// 通信開始
		Run(hash, false, onSuccess, onError);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();

		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData()
			.UpdateUserData(DataGetter.GetDictData<Dictionary<string, object> >(result, "user_data"));

		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();

		// Set before m_Callback is called, so the callback sees the new value.
		m_BeforeCnt = DataGetter.GetDictData<int>(result, "before_user_max_enhancement");

		if (m_Callback != null)
		{
			m_Callback();
		}

	}
	
    protected override void OnError(ResponseData resData)
    {
        base.OnError( resData );
    }
}
