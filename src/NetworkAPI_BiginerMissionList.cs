/*
 * Fetches the beginner mission page for the current user. OnSuccess caches its texts, image paths,
 * completion flag and mission code in properties. GetMissionList later re-reads mission_list from
 * the stored response, wraps each entry in BiginerMissionRewardData and numbers the newly
 * completed entries so their animations can be staggered.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NetworkAPI_BiginerMissionList : NetworkAPI_Base
{
	public NetworkAPI_BiginerMissionList()
	{
	}

	/// <summary>全ての初心ミッションが完了しているか</summary>
	public bool m_IsAllCompleate { get; private set; }
	/// <summary>バナー画像のパス</summary>
	public string m_BannerImgPass { get; private set; }
	/// <summary>メイン画像のパス</summary>
	public string m_MainImgPass { get; private set; }
	/// <summary>初心ミッションの説明文</summary>
	public string m_MissionNotes { get; private set; }
	/// <summary>完了説明</summary>
	public string m_CompleteDesc { get; private set; }
	/// <summary>アプリ渡し画面を行うか</summary>
	public string m_ApplicationLayer { get; private set; }
	/// <summary>ミッションタイプ</summary>
	public int m_mission_cd { get; private set; }

	/// <summary>
	/// URL取得
	/// </summary>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("mission/beginner");
	}

	/// <summary>
	/// 通信成功
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> json = resData.GetResult();

		m_BannerImgPass = DataGetter.GetDictData<string>(json, "mission_banner_url", false);
		m_MainImgPass = DataGetter.GetDictData<string>(json, "mission_main_url", false);
		m_MissionNotes = DataGetter.GetDictData<string>(json, "mission_notes", false);
		m_CompleteDesc = DataGetter.GetDictData<string>(json, "mission_complete_msg", false);
		// m_ApplicationLayer is assigned only when the key exists, so a missing key leaves any
		// value from an earlier success on this instance. m_mission_cd differs: it falls back to
		// 0.
		if (json.ContainsKey("mission_action_url"))
		{
			m_ApplicationLayer = DataGetter.GetDictData<string>(json, "mission_action_url", false);
		}

		// Only an integer 1 counts as all complete; 0 or any other value gives false.
		m_IsAllCompleate = (DataGetter.GetDictDataIntZ(json, "complete_flag") == 1);

		if (json.ContainsKey("mission_cd"))
		{
			m_mission_cd = DataGetter.GetDictData<int>(json, "mission_cd", false);
		}
		else
		{
			m_mission_cd = 0;
		}
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// 実行
	/// </summary>
	public void Run(Action<NetworkAPI_Base> callback)
	{
		Hashtable param = new Hashtable();
		param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;

		Run(param, false, callback, callback, true, string.Empty, null, null, true, false, false);
	}

	/// <summary>ミッションリストを取得</summary>
	public List<BiginerMissionRewardData> GetMissionList()
	{
		// On error an empty list is returned, not null.
		List<BiginerMissionRewardData> list = new List<BiginerMissionRewardData>();

		if(!IsError())
		{
			List<object> mission_list = DataGetter.GetDictData<List<object>>(m_baseResData.GetResult(), "mission_list", false);
			// count advances only for newly completed entries, so their delays run 1, 2, 3 in list
			// order. For example, with entries [done, new, old, new], the two new ones get delays
			// 1 and 2 and the others keep their default.
			int count = 0;
			foreach(Dictionary<string, object> data in mission_list)
			{
				BiginerMissionRewardData bkmdata = new BiginerMissionRewardData(data);

				// リストに入れます
				list.Add(bkmdata);

				// 新しく完了してるものには演出の再生用の変数を設定する
				if (bkmdata.IsNewComplete())
				{
					count++;
					bkmdata.m_AnimationDelay = count;
				}
			}
		}

		return list;
	}
}
