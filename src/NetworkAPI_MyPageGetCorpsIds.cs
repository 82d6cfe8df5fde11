/*
 * Fetches the unit ids the server has set for the corps and for its presets, and replaces the two
 * id lists in MyUserData with them. Run sends only the user id and passes no callbacks. OnSuccess
 * fills the lists, and OnError hands the call to m_retryData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 編成専用ユニット取得.
/// </summary>
public class NetworkAPI_MyPageGetCorpsIds : NetworkAPI_Base
{
	public NetworkAPI_MyPageGetCorpsIds() : base()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("mypage/getCorpsIds");
	}

	protected override void OnSuccess(ResponseData resData)
	{
		MyUserData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// Both lists are cleared before parsing, so a key missing from the response leaves that
		// list empty rather than stale.
		data.ClearCorpsIds();
		data.ClearCorpsPresetIds();
		Dictionary<string, object> dic = resData.GetResult();
		object corpsSetUnitIds;
		if (dic.TryGetValue("corps_set_unit_ids", out corpsSetUnitIds))
		{
			// Empty entries are dropped, so "3,,7," yields 3 and 7. A non-numeric entry makes
			// int.Parse throw, and a value that is not a string becomes null and fails at Split.
			string[] ids = (corpsSetUnitIds as string).Split(new char[]
			{
				','
			}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string x in ids)
			{
				data.AddCorpsIdList(int.Parse(x));
			}
		}
		if (dic.TryGetValue("corps_preset_set_unit_ids", out corpsSetUnitIds))
		{
			string corpsPresetIds = corpsSetUnitIds as string;
			int[] corpsPresetIdsArray = Util.SplitToIntArray(',', corpsPresetIds);
			// SplitToIntArray can return null, and in that case the preset list stays empty after
			// the clear above.
			if (corpsPresetIdsArray != null)
			{
				foreach (int x2 in corpsPresetIdsArray)
				{
					data.AddCorpsPresetIdList(x2);
				}
			}
		}
	}

	public void Run()
	{
		Hashtable h = new Hashtable();
		h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		base.Run(h, true, null, null, false, string.Empty, null, null, true, false, false);
	}

	protected override void OnError(ResponseData resData)
	{
		// Errors do not go to the base OnError; this object is passed to m_retryData.Run instead.
		this.m_retryData.Run(this);
	}
}
