/*
 * Fetches the results of a finished front-line battle and unpacks them into fields that callers
 * read through getters. OnSuccess only sets a field when its key is present, so a missing count or
 * exp stays 0 and a missing rank-up text stays empty. Followed users and rewards are appended to
 * lists created with the instance and never cleared, so a second Run on the same object adds its
 * entries after the first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_SingleBattleResult : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("singleBattle/frontLineResults");
    }

    /// <summary>
    /// One entry per element of get_treasure_data, in the order the response lists them.
    /// </summary>
    private List<SingleBattleGetItemGridItem.InitData> m_RewardList = new List<SingleBattleGetItemGridItem.InitData>();

    private int m_nFollowCount;
    private int m_nFollowMaxCount;
    /// <summary>
    /// Raw friend_list dictionary; only its values are parsed, and its keys are not used.
    /// </summary>
    private Dictionary<string, object> m_friendList = null;
    private List<object> m_resDataList = null;
    private int m_nGetExp = 0;
    private int m_nNowExp = 0;
    private List<UserSearchData> m_followList = new List<UserSearchData>();
    private string m_sRankupText = string.Empty;

    protected override void OnSuccess(ResponseData resData)
    {
        Dictionary<string, object> dic = resData.GetResult();

        // ユーザーデータ
        if (dic.ContainsKey("friend_list"))
        {
            m_friendList = DataGetter.GetDictData<Dictionary<string, object>>(dic, "friend_list");

            // Follow list order is the enumeration order of the parsed dictionary, not any order
            // given by the keys.
            foreach (KeyValuePair<string, object> kvp in m_friendList)
            {
                m_followList.Add(UserSearchData.Parse(kvp.Value as Dictionary<string, object>));
            }
        }

        // 報酬データ
        if (dic.ContainsKey("get_treasure_data"))
        {
            m_resDataList = DataGetter.GetDictData<List<object>>(dic, "get_treasure_data");
            // The foreach casts each element to Dictionary<string, object>, so an element of any
            // other type throws InvalidCastException and stops parsing the rest.
            foreach (Dictionary<string, object> treasureData in m_resDataList)
            {
                m_RewardList.Add(new SingleBattleGetItemGridItem.InitData(treasureData));
            }
        }

        if (dic.ContainsKey("follow_count"))
        {
            m_nFollowCount = DataGetter.GetDictDataIntZ(dic, "follow_count");
        }

        if (dic.ContainsKey("follow_count_max"))
        {
            m_nFollowMaxCount = DataGetter.GetDictDataIntZ(dic, "follow_count_max");
        }

        if (dic.ContainsKey("get_user_exp"))
        {
            m_nGetExp = DataGetter.GetDictDataIntZ(dic, "get_user_exp");
        }

        if (dic.ContainsKey("user_exp_now"))
        {
            m_nNowExp = DataGetter.GetDictDataIntZ(dic, "user_exp_now");
        }

        if (dic.ContainsKey("rank_up_message"))
        {
            m_sRankupText = DataGetter.GetDictData<string>(dic, "rank_up_message", true);
        }
    }

    protected override void OnError(ResponseData resData)
    {
    }

    /// <summary>
    /// Both ids are sent as strings, and success and error share onCallback, so the caller must
    /// check IsError before using the getters.
    /// </summary>
    public void Run(int battleRoomId, int mstFrontLineId, System.Action<NetworkAPI_Base> onCallback)
    {
        Hashtable param = new Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
        param["battle_room_id"] = battleRoomId.ToString();
        param["mst_front_line_id"] = mstFrontLineId.ToString();
        Run(param, true, onCallback, onCallback);
    }

    public List<UserSearchData> GetFollowList()
    {
        return m_followList;
    }

    public int GetFollowCount()
    {
        return m_nFollowCount;
    }

    public int GetFollowMaxCount()
    {
        return m_nFollowMaxCount;
    }

    public int GetGetExp()
    {
        return m_nGetExp;
    }

    public int GetNowExp()
    {
        return m_nNowExp;
    }

    public string GetRankUpText()
    {
        return m_sRankupText;
    }

    public List<SingleBattleGetItemGridItem.InitData> GetRewardList()
    {
        return m_RewardList;
    }
}
