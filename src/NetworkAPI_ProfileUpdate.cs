/*
 * Sends profile changes to user/profileUpdate, either a name and comment or an achievement id, and
 * merges the returned user_data block into MyUserData. Both public Run overloads go through one
 * private Run, which fills the fields the caller leaves out with empty strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プロフィールの更新を行う.
/// </summary>
public class NetworkAPI_ProfileUpdate : NetworkAPI_Base
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public NetworkAPI_ProfileUpdate() : base()
	{
	}

	/// <summary>
	/// URLを取得する.
	/// </summary>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/profileUpdate");
	}

	/// <summary>
	/// 受信成功時の処理を行う.
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> resultDic = resData.GetResult();
        // Only user_data is read, and it goes to UpdateUserData rather than to Init as in the
        // my-page calls.
        Dictionary<string, object> userDataDic = DataGetter.GetDictData<Dictionary<string, object>>(resultDic, "user_data", false);
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdateUserData(userDataDic);
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// 実行.
	/// </summary>
	/// <param name="user_name">ユーザー名.</param>
	/// <param name="user_comment">コメント.</param>
	private void Run(string user_name, string user_comment, int usr_user_achievement_id, Action<NetworkAPI_Base> onCallback)
	{
		Hashtable h = new Hashtable();
		// Every value is sent as a string, including the user id.
		h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		h["user_name"] = user_name;
		h["user_comment"] = user_comment;
		// A negative id becomes an empty string, and the name overload passes -1 for this. For
		// example, Run(12, cb) sends an empty name and comment with achievement id "12".
		h["usr_user_achievement_id"] = (usr_user_achievement_id < 0 ? string.Empty : usr_user_achievement_id.ToString());
		// The same callback is passed for both success and error, so it runs on either outcome.
		base.Run(h, true, onCallback, onCallback, true, string.Empty, null, null, true, false, false);
	}

	public void Run(string user_name, string user_comment, Action<NetworkAPI_Base> onCallback)
	{
		this.Run(user_name, user_comment, -1, onCallback);
	}

	public void Run(int usr_user_achievement_id, Action<NetworkAPI_Base> onCallback)
	{
		this.Run(string.Empty, string.Empty, usr_user_achievement_id, onCallback);
	}
}
