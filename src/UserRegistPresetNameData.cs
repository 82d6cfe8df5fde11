/*
 * Fetches candidate user names before registration. GetRandomPresetName runs the request. On
 * success, GetRandomName picks one name from the reply; on failure, the callback gets null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ユーザー登録時の名前入力ダイアログに出す候補名。候補名の一覧をサーバから取得して、その中から1つをランダムで返す
/// </summary>
public class UserRegistPresetNameData : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/presetName");
	}

	/// <summary>
	/// Nothing is parsed here. GetRandomName reads the stored reply afterwards.
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
	}

	/// <summary>
	/// 候補名を1つ取得してcallbackに渡す。取得できなかった場合はnullを渡す
	/// </summary>
	public static void GetRandomPresetName(Action<string> callback)
	{
		UserRegistPresetNameData api = new UserRegistPresetNameData();
		// 登録前なのでログインハッシュなしで送る
		api.m_useLoginHash = false;
		api.Run(new Hashtable(), false,
			(NetworkAPI_Base result) => { callback(((UserRegistPresetNameData)result).GetRandomName()); },
			(NetworkAPI_Base result) => { callback(null); });
	}

	/// <summary>
	/// 結果の候補名一覧（preset_name_list）からランダムで1つ。一覧が空ならnull
	/// </summary>
	private string GetRandomName()
	{
		List<object> list = m_baseResData.GetResult()["preset_name_list"] as List<object>;
		if (list == null || list.Count <= 0)
		{
			return null;
		}
		// The int overload of Range excludes its upper bound, so the index lies from 0 to Count-1.
		// An entry that is not a string yields null.
		return list[UnityEngine.Random.Range(0, list.Count)] as string;
	}
}
