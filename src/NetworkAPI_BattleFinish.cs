/*
 * Calls the battle finish endpoint for one battle room and reads back what the server returned for
 * it. Run builds the request from the local player's id and the room id. After a successful
 * response, OnSuccess pushes the battle status code into GuildDataManager. The getters read the
 * stored response in m_baseResData, so they only have data once Run has completed. The present and
 * MVP getters return an empty list on error, and GetMatchingData returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//=============================================================================
// バトル結果取得API
//=============================================================================
public class NetworkAPI_BattleFinish : NetworkAPI_Base
{
    public NetworkAPI_BattleFinish()
    {
    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrlBattle("battle/finish");
    }

    protected override void OnSuccess(ResponseData resData)
    {
        Dictionary<string, object> result = resData.GetResult();

        // s3034: バトル状態メンバー情報更新 timestamp
        GuildDataManager.SetGuildBattleStatusCd(
            DataGetter.GetDictDataIntZ(result, "battle_status_cd"));
    }

    protected override void OnError(ResponseData resData)
    {
    }

    /// <summary>
    /// The user id is sent as a string and the room id as a long, and onCallback is passed to the
    /// base Run in both of its callback positions.
    /// </summary>
    public void Run(long battle_room_id, Action<NetworkAPI_Base> onCallback, bool isShowIndicator = true)
    {
        Hashtable request = new Hashtable();
        request["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
        request["battle_room_id"] = battle_room_id;

        Run(request, true, onCallback, onCallback, isShowIndicator, string.Empty, null, null, true, false, false);
    }

    /// <summary>
    /// Returns an empty list, not null, both on error and when the response has no present_list
    /// key, so callers can iterate the result without a check.
    /// </summary>
    public List<PresentList> GetPresentList()
    {
        List<PresentList> list = new List<PresentList>();
        Dictionary<string, object> result = m_baseResData.GetResult();
        if (!IsError())
        {
            if (result.ContainsKey("present_list"))
            {
                List<object> present_list = result["present_list"] as List<object>;
                foreach (Dictionary<string, object> present_data in present_list)
                {
                    list.Add(new PresentList(present_data));
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Unlike the list getters, this returns null when there is an error or no matching_data entry.
    /// </summary>
    public MatchingData GetMatchingData()
    {
        Dictionary<string, object> result = m_baseResData.GetResult();
        if (!IsError() && result.ContainsKey("matching_data"))
        {
            return new MatchingData(result["matching_data"] as Dictionary<string, object>);
        }
        return null;
    }

    /// <summary>
    /// Only entries whose IsUserMvpListEnabled check passes are kept. For example, three MVP
    /// entries with one failing the check give a list of two.
    /// </summary>
    public List<GuildMvp> GetMvpList()
    {
        List<GuildMvp> list = new List<GuildMvp>();
        if (!IsError())
        {
            Dictionary<string, object> result = m_baseResData.GetResult();
            List<object> custis_list = result["mvp_list"] as List<object>;
            foreach (Dictionary<string, object> custis_data in custis_list)
            {
                GuildMvp mvp = new GuildMvp(custis_data);
                if (mvp.IsUserMvpListEnabled())
                {
                    list.Add(mvp);
                }
            }
        }
        return list;
    }
}
