/*
 * Fetches the hunt map data with one callback for success and error. Each getter then reads the
 * stored response: it returns null when the request failed, and an empty list or empty string when
 * its key is missing. Only the wanted list is sorted; the event and quest lists keep the server's
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_WildHuntMapMenu : NetworkAPI_Base
{
	public NetworkAPI_WildHuntMapMenu()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("hunt/map");
	}

	protected override void OnSuccess( ResponseData resData )
	{
	}

	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	public void Run( Action<NetworkAPI_Base> onCallback )
	{
		Hashtable postData = new Hashtable();
		postData[ "usr_user_id" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		Run( postData, true, onCallback, onCallback );
	}

	//通信エラー時にはnull
	public List<WantedListItem> GetWildHuntMapWantedData()
	{
		// Callers can tell a failed request (null) from an absent wanted_list (empty list).
		if(IsError()) { return null; }

		Dictionary<string, object> nResult = m_baseResData.GetResult();

		List<WantedListItem> list = new List<WantedListItem>();
		if(nResult.ContainsKey("wanted_list"))
		{
			List<object> userWantedList = nResult[ "wanted_list" ] as List<object>;

			foreach( Dictionary<string, object> dic in userWantedList )
			{
				list.Add(new WantedListItem(dic));
			}
		}

		// Higher rarity first; within equal rarity, lower m_nUserWantedId first, with the
		// difference taken in long. Rarity 3 sorts before 2, and ids 5 and 9 at equal rarity give
		// 5 first.
		list.Sort(delegate(WantedListItem a, WantedListItem b)
		{
			int rarityDiff = b.m_nRarity - a.m_nRarity;
			if(rarityDiff != 0) return rarityDiff;

			return (int)((long)a.m_nUserWantedId - (long)b.m_nUserWantedId);
		});

		return list;
	}

	//通信エラー時にはnull
	public List<HuntingQuestEventListItem> GetWildHuntMapEventListData()
	{
		if(IsError()) { return null; }

		Dictionary<string, object> nResult = m_baseResData.GetResult();

		List<HuntingQuestEventListItem> list = new List<HuntingQuestEventListItem>();
		if(nResult.ContainsKey("wanted_event_list"))
		{
			List<object> wantedEventList = nResult[ "wanted_event_list" ] as List<object>;

			// Every entry must be a dictionary, or the cast in foreach throws.
			foreach( Dictionary<string, object> dic in wantedEventList )
			{
				list.Add(new HuntingQuestEventListItem(dic));
			}
		}

		return list;
	}

	//通信エラー時にはnull
	public List<HuntingQuestListItem> GetWildHuntMapQuestData()
	{
		if(IsError()) { return null; }

		Dictionary<string, object> nResult = m_baseResData.GetResult();

		List<HuntingQuestListItem> list = new List<HuntingQuestListItem>();
		if(nResult.ContainsKey("quest_list"))
		{
			List<object> questList = nResult[ "quest_list" ] as List<object>;

			foreach( Dictionary<string, object> dic in questList )
			{
				list.Add(new HuntingQuestListItem(dic));
			}
		}

		return list;
	}

	///<summary> wildhunt開催イベント詳細のWebviewURL </summary>
	public string GetWildHuntEventUrl()
	{
		// Null means the request failed; an empty string means the response had no event_info_url.
		if(IsError()) { return null; }

		Dictionary<string, object> nResult = m_baseResData.GetResult();

		string url = string.Empty;

		if(nResult.ContainsKey("event_info_url"))
		{
			url = DataGetter.GetDictData<string>(nResult, "event_info_url");
		}

		return url;
	}

	///<summary> wildhunt開催ランキングのWebviewURL </summary>
	public string GetWildHuntRankingUrl()
	{
		// Null means the request failed; an empty string means the response had no
		// ranking_info_url.
		if(IsError()) { return null; }

		Dictionary<string, object> nResult = m_baseResData.GetResult();

		string url = string.Empty;

		if(nResult.ContainsKey("ranking_info_url"))
		{
			url = DataGetter.GetDictData<string>(nResult, "ranking_info_url");
		}

		return url;
	}
}
