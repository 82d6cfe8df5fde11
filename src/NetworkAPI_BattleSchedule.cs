/*
 * Loads the guild battle schedule. On success it stores three web page URLs in GuildDataManager.
 * GetMatchingData later converts matching_list from the stored response into MatchingData objects.
 * Run sends only the player's id, as a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//=============================================================================
// バトルスケジュール取得API
//=============================================================================
public class NetworkAPI_BattleSchedule : NetworkAPI_Base
{
	public NetworkAPI_BattleSchedule()
	{
	}
	
	protected override string GetURL()
	{
        return SystemManager.GetApiUrlBattle("battle/schedule");
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
        // データ解析
        Dictionary<string, object> result = resData.GetResult();

        // Each URL is written on every successful call, with an empty string when its key is
        // missing, so a value from an earlier response never survives a later response that omits
        // it.
        if (result.ContainsKey("ranking_url"))
        {
            GuildDataManager.SetRankingUrl(DataGetter.GetDictData<string>(result, "ranking_url"));
        }
        else
        {
            GuildDataManager.SetRankingUrl(string.Empty);   
        }

        if (result.ContainsKey("season_info_url"))
        {
            GuildDataManager.SetSeasonUrl(DataGetter.GetDictData<string>(result, "season_info_url"));
        }
        else
        {
            GuildDataManager.SetSeasonUrl(string.Empty);  
        }

        if (result.ContainsKey("tournament_url"))
        {
            GuildDataManager.SetTournamentUrl(DataGetter.GetDictData<string>(result, "tournament_url"));
        }
        else
        {
            GuildDataManager.SetTournamentUrl(string.Empty);  
        }
	}
	
	protected override void OnError(ResponseData resData)
	{
        base.OnError(resData);
	}

    public void Run(System.Action<NetworkAPI_Base> onCallback)
    {
        Hashtable request = new Hashtable();
        request["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
        Run(request, true, onCallback, onCallback, false, string.Empty, null, null, true, false, false);
    }

    private void ScheduleLog(MatchingData matchingData)
    {
    }

    /// <summary>
    /// Returns null on error and an empty list when matching_list is absent. Two entries in
    /// matching_list give two MatchingData objects in the same order.
    /// </summary>
    public List<MatchingData> GetMatchingData()
    {
        if (IsError()) return null;
        Dictionary<string, object> result = m_baseResData.GetResult();
        List<MatchingData> list = new List<MatchingData>();
        if (result.ContainsKey("matching_list"))
        {
            List<object> matching_list = result["matching_list"] as List<object>;
            foreach (Dictionary<string, object> matching_data in matching_list)
            {
                list.Add(new MatchingData(matching_data));
            }
        }
        return list;
    }
}
