/*
 * Sends the start request for a single-battle room and offers getters that read the stored
 * response on demand; OnSuccess keeps nothing. Most getters return null or a default when the call
 * failed. Background, BGM and the two description lists check only that a response exists, not
 * whether it was an error. Defaults cover missing keys: a 2.0 connect interval, max turn 0, battle
 * code 0, an empty castle image, the player's own guild id and eight burst-mana values of 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAPI_SingleBattleStart : NetworkAPI_Base
{
    public NetworkAPI_SingleBattleStart()
    {

    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("singleBattle/frontLineStart");
    }

    protected override void OnSuccess(ResponseData resData)
    {

    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(int battle_room_id, System.Action<NetworkAPI_Base> onCallback)
    {
        Hashtable param = new Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId.ToString();
        param["battle_room_id"] = battle_room_id.ToString();
        Run(param, true, onCallback, onCallback, false, "battle_start");
    }

    public List<GuildBattleUserList> GetUserList()
    {
        if (IsError())
        {
            return null;
        }
        Dictionary<string, object> dic = m_baseResData.GetResult();

        List<GuildBattleUserList> list = new List<GuildBattleUserList>();
        // user_list is read without a key check: a missing key throws KeyNotFoundException, and a
        // non-list value gives null, which makes the foreach throw.
        List<object> resList = dic["user_list"] as List<object>;
        foreach (Dictionary<string, object> result in resList)
        {
            list.Add(GuildBattleUserList.Parse(result));
        }

        return list;
    }

    public List<GuildBattleGuildList> GetGuildList()
    {
        if (IsError())
        {
            return null;
        }
        Dictionary<string, object> dic = m_baseResData.GetResult();

        List<GuildBattleGuildList> list = new List<GuildBattleGuildList>();
        // guild_list is optional; without it an empty list, not null, is returned.
        if (dic.ContainsKey("guild_list"))
        {
            List<object> resList = dic["guild_list"] as List<object>;
            foreach (Dictionary<string, object> result in resList)
            {
                list.Add(GuildBattleGuildList.Parse(result));
            }
        }

        return list;
    }

    public float[] GetChainDamageRateArray()
    {
        if (IsError())
        {
            return null;
        }
        Dictionary<string, object> dic = m_baseResData.GetResult();

        string csv = DataGetter.GetDictData<string>(dic, "chain_damage_csv");
        // Util splits the comma-separated chain_damage_csv string into floats.
        return Util.SplitToFlotArray(',', csv);
    }

    public int[] GetBurstUseManaArray()
    {
        if (IsError())
        {
            return null;
        }
        Dictionary<string, object> dic = m_baseResData.GetResult();

        string csv = string.Empty;

        if (dic.ContainsKey("burst_use_mana_csv"))
        {
            csv = DataGetter.GetDictData<string>(dic, "burst_use_mana_csv");
        }
        else
        {
            // Fallback when the key is absent: eight entries, each 2.
            csv = "2,2,2,2,2,2,2,2";
        }

        return Util.SplitToIntArray(',', csv);
    }

    public Dictionary<string, string> GetRangeCdMaster()
    {
        if (IsError())
        {
            return null;
        }
        Dictionary<string, object> dic = m_baseResData.GetResult();

        if (dic.ContainsKey("mst_effect_range_cd"))
        {
            Dictionary<string, object> tmpDic = DataGetter.GetDictData<Dictionary<string, object>>(dic, "mst_effect_range_cd");
            Dictionary<string, string> retDic = new Dictionary<string, string>();

            // Every value is turned into a string with ToString, so a null value throws
            // NullReferenceException.
            foreach (KeyValuePair<string, object> pair in tmpDic)
            {
                retDic.Add(pair.Key, pair.Value.ToString());
            }
            return retDic;
        }
        else
        {
            // Unlike the list getters, a missing key gives null rather than an empty dictionary.
            return null;
        }
    }

    public float GetConectIntervalTime()
    {
        float retInterval = 2.0f;

        if (!IsError())
        {
            Dictionary<string, object> dic = m_baseResData.GetResult();

            if (dic.ContainsKey("conect_interval_time"))
            {
                // The server value is divided by 1000, so 1500 gives 1.5. Without the key, or
                // after an error, 2.0 is returned.
                retInterval = DataGetter.GetDictDataIntZ(dic, "conect_interval_time") / 1000.0f;
            }
        }

        return retInterval;
    }

    public int GetBattleMaxTurn()
    {
        int turn = 0;

        if (!IsError())
        {
            Dictionary<string, object> dic = m_baseResData.GetResult();

            turn = DataGetter.GetDictDataIntZ(dic, "battle_max_turn");
        }

        return turn;
    }

    public Int64 GetBattleTrnGuildId()
    {
        // Starts as the player's own guild id. A battle_trn_guild_id from the response replaces
        // it, and a value of 0 falls back to the guild id again.
        Int64 id = GuildDataManager.GetGuildId();

        if (!IsError())
        {
            Dictionary<string, object> dic = m_baseResData.GetResult();

            if (dic.ContainsKey("battle_trn_guild_id"))
            {
                id = DataGetter.GetDictData<Int64>(dic, "battle_trn_guild_id");
            }

            if (id == 0)
            {
                id = GuildDataManager.GetGuildId();
            }
        }

        return id;
    }

    public string GetBackgroundName()
    {
        // Only a missing response is checked here, so an error response is still searched for the
        // key.
        if (m_baseResData == null)
        {
            return null;
        }
        Dictionary<string, object> dic = m_baseResData.GetResult();

        if (dic.ContainsKey("background_img"))
        {
            return DataGetter.GetDictData<string>(dic, "background_img");
        }
        return null;
    }

    public string GetBgmName()
    {
        if (m_baseResData == null)
        {
            return null;
        }
        Dictionary<string, object> dic = m_baseResData.GetResult();

        if (dic.ContainsKey("bgm_name"))
        {
            return DataGetter.GetDictData<string>(dic, "bgm_name");
        }
        return null;
    }

    public string[] GetPeriodCdList()
    {
        if (m_baseResData == null)
        {
            return null;
        }
        Dictionary<string, object> dic = m_baseResData.GetResult();

        if (dic.ContainsKey("effect_desc_list"))
        {
            List<object> list = dic["effect_desc_list"] as List<object>;
            // A null or empty list gives null, not an empty array. Elements that are not strings
            // become null entries through the as cast.
            if (list == null || list.Count <= 0)
            {
                return null;
            }

            string[] descList = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                descList[i] = list[i] as string;
            }
            return descList;
        }

        return null;
    }

    public string[] GetActionPatternCd()
    {
        if (m_baseResData == null)
        {
            return null;
        }
        Dictionary<string, object> dic = m_baseResData.GetResult();

        if (dic.ContainsKey("action_pattern_desc_list"))
        {
            List<object> list = dic["action_pattern_desc_list"] as List<object>;
            if (list == null || list.Count <= 0)
            {
                return null;
            }

            string[] cdList = new string[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                cdList[i] = list[i] as string;
            }
            return cdList;
        }

        return null;
    }

    public int GetBattleCd()
    {
        int cd = 0;

        if (!IsError())
        {
            Dictionary<string, object> dic = m_baseResData.GetResult();

            // 0 both for a missing key and after an error.
            cd = dic.ContainsKey("battle_cd") ? DataGetter.GetDictDataIntZ(dic, "battle_cd") : 0;
        }

        return cd;
    }

    public string GetBattleCastleSingleImg()
    {
        string img = string.Empty;

        if (!IsError())
        {
            Dictionary<string, object> dic = m_baseResData.GetResult();

            img = dic.ContainsKey("guild_castle_single_img") ? DataGetter.GetDictData<string>(dic, "guild_castle_single_img") : string.Empty;
        }

        return img;
    }
}
