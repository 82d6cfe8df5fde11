/*
 * Builds one row of user search results, either from a server response dictionary in Parse or from
 * the local player's own data in ConvertData. Parse reads profile fields, optional stats, coin
 * usage and three pairs of comma-separated arcana id lists. It then derives a recommendation score
 * from the player's own coin count and a sort code from friend type and guild membership. Both
 * methods dereference PlayerManager.Instance, so it must be available when they run. Friend type
 * can be changed later, but the sort code is not recomputed when it is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserSearchData
{
    /// <summary>
    /// Private so that instances come only from Parse or ConvertData.
    /// </summary>
    private UserSearchData()
    {
    }

    // Properties
    public int m_UserLv { get; private set; }
    public int m_MstAchievementId { get; private set; }
    public int m_CorpsHp { get; private set; }
    public int m_CorpsAtk { get; private set; }
    public int m_CorpsDef { get; private set; }
    public int m_LeaderUnitId { get; private set; }
    public int m_GradeCd { get; private set; }
    public long m_trnGuildId { get; private set; }
    public long m_UsrUserId { get; private set; }
    public string m_UserName { get; private set; }
    public string m_UserComment { get; private set; }
    public string m_UserLastLoginDate { get; private set; }
    public string m_StrAchievement { get; private set; }
    public string m_UserPrisetComment { get; private set; }
    public int m_friendType { get; set; }            // フレンドタイプ
    public int m_unitAttribute { get; private set; } // ユニット属性
    public string m_lastLoginDate { get; private set; } // 最終ログイン時間
    public string m_registDate { get; private set; } // 登録日時

    public int m_CorpsTotalParam { get; private set; } // 戦力スコア

    public int m_nUseCoin { get; private set; }     // 使用しているコイン
    public string m_sUseCoin { get; private set; }  // 使用しているコイン
    public string m_sArcanaUnitIds { get; private set; } // 編成中のアーケナスロット装備ユニットID
    public List<long> m_lArcanaUnitIds { get; private set; } // 編成中のアーケナスロット装備ユニットID
    public string m_sArcanaIds { get; private set; } // 編成中のアーケナスロット装備アーケナスID
    public List<int> m_lArcanaIds { get; private set; } // 編成中のアーケナスロット装備アーケナスID

    public string m_sFrontArcanaUnitIds { get; private set; } // 編成中のアーケナスロット装備ユニットID
    public List<long> m_lFrontArcanaUnitIds { get; private set; } // 編成中のアーケナスロット装備ユニットID
    public string m_sFrontArcanaIds { get; private set; } // 編成中のアーケナスロット装備アーケナスID
    public List<int> m_lFrontArcanaIds { get; private set; } // 編成中のアーケナスロット装備アーケナスID

    public string m_sSupportArcanaUnitIds { get; private set; } // 編成中のアーケナスロット装備ユニットID
    public List<long> m_lSupportArcanaUnitIds { get; private set; } // 編成中のアーケナスロット装備ユニットID
    public string m_sSupportArcanaIds { get; private set; } // 編成中のアーケナスロット装備アーケナスID
    public List<int> m_lSupportArcanaIds { get; private set; } // 編成中のアーケナスロット装備アーケナスID

    public int m_nRecommendPoint { get; private set; } // おすすめ度

    public int m_nBonusCd { get; private set; }

    public int m_nFriendSortCd { get; private set; }        // ソート用 1:フレンド,2:ギルドメンバー,3:フォロー,4:フォロワー,5:ソート対象外

    public enum eFriendSortCd
    {
        FRIEND = 1,
        GUILD,
        FOLLOW,
        FOLLOWER,
        NONE,
    }

    // Methods
    public static UserSearchData Parse(Dictionary<string, object> dic)
    {
        UserSearchData result = new UserSearchData();
        // usr_user_id is read as int and widened to long.
        result.m_UsrUserId = DataGetter.GetDictData<int>(dic, "usr_user_id");
        result.m_UserName = DataGetter.GetDictData<string>(dic, "user_name");
        result.m_UserComment = DataGetter.GetDictData<string>(dic, "user_comment");
        if (string.IsNullOrEmpty(result.m_UserComment))
        {
            result.m_UserComment = TextGetter.Get("Guild_Default_Comment");
        }
        result.m_UserLv = DataGetter.GetDictData<int>(dic, "user_lv");
        result.m_MstAchievementId = DataGetter.GetDictData<int>(dic, "mst_achievement_id");
        result.m_UserLastLoginDate = DataGetter.GetDictData<string>(dic, "user_last_login_date");
        result.m_CorpsHp = DataGetter.GetDictData<int>(dic, "corps_hp");
        result.m_CorpsAtk = DataGetter.GetDictData<int>(dic, "corps_atk");
        result.m_CorpsDef = DataGetter.GetDictData<int>(dic, "corps_def");
        result.m_LeaderUnitId = DataGetter.GetDictData<int>(dic, "leader_unit_id");
        MasterAchievement.AchievementData achievementData = MasterAchievement.Get(result.m_MstAchievementId.ToString());
        result.m_StrAchievement = achievementData == null ? "-" : achievementData.name;
        result.m_GradeCd = DataGetter.GetDictData<int>(dic, "grade_cd");
        // trn_guild_id is optional; when absent the guild id stays 0, which matters for the guild
        // comparison at the end of Parse.
        if (dic.ContainsKey("trn_guild_id"))
        {
            result.m_trnGuildId = DataGetter.GetDictData<long>(dic, "trn_guild_id");
        }
        result.m_friendType = 0;
        if (dic.ContainsKey("friend_type"))
        {
            // タイプ指定されていれば設定する
            result.m_friendType = DataGetter.GetDictData<int>(dic, "friend_type");
        }
        result.m_unitAttribute = 0;
        if (dic.ContainsKey("unit_shot_type_cd"))
        {
            result.m_unitAttribute = DataGetter.GetDictDataIntZ(dic, "unit_shot_type_cd");
        }
        if (dic.ContainsKey("user_last_login_date"))
        {
            result.m_lastLoginDate = DataGetter.GetDictData<string>(dic, "user_last_login_date");
        }
        // 戦力スコア
        if (dic.ContainsKey("corps_total_param"))
        {
            result.m_CorpsTotalParam = DataGetter.GetDictDataIntZ(dic, "corps_total_param");
        }
        if (dic.ContainsKey("regist_date"))
        {
            result.m_registDate = DataGetter.GetDictData<string>(dic, "regist_date");
        }
        // The bonus code must be set before use_coin is read, because it decides how use_coin is
        // parsed.
        result.m_nBonusCd = 0;
        if (dic.ContainsKey("bonus_flag"))
        {
            result.m_nBonusCd = DataGetter.GetDictDataIntZ(dic, "bonus_flag");
        }
        if (dic.ContainsKey("use_coin"))
        {
            // With bonus code 2, use_coin arrives as text that may carry color codes. The codes
            // are stripped and the rest is parsed with int.Parse, which throws if anything other
            // than a number remains. The raw text is kept in m_sUseCoin.
            if (result.m_nBonusCd == 2)
            {
                result.m_sUseCoin = DataGetter.GetDictData<string>(dic, "use_coin");
                result.m_nUseCoin = int.Parse(OokamiUtil.GetRemoveColorCode(result.m_sUseCoin));
            }
            else
            {
                result.m_sUseCoin = string.Empty;
                result.m_nUseCoin = DataGetter.GetDictDataIntZ(dic, "use_coin");
            }
            // Divides by the player's own coin count, or by 1 when that count is 0 or less, so the
            // division never hits zero.
            int winCoin = 1;
            if (PlayerManager.Instance.GetMyData().GetCoin() > 0)
                winCoin = PlayerManager.Instance.GetMyData().GetCoin();
            // The score is total power times (0.5 minus used coin over own coin), truncated toward
            // zero. For example, power 10000, used 200 and own 1000 gives 10000 × 0.3 = 3000. Used
            // coin above half of own coin gives a negative score. corps_total_param is already
            // parsed at this point, and without use_coin the score stays 0.
            result.m_nRecommendPoint = (int)((float)result.m_CorpsTotalParam * (0.5f - (float)result.m_nUseCoin / winCoin));
        }
        // ユニットのアーケナス装備状況
        result.m_lArcanaUnitIds = new List<long>();
        if (dic.ContainsKey("set_arcana_unit_ids"))
        {
            result.m_sArcanaUnitIds = DataGetter.GetDictData<string>(dic, "set_arcana_unit_ids");
            if (result.m_sArcanaUnitIds != string.Empty)
            {
                // Splits on commas and parses each piece, so "101,205" gives [101, 205]. An empty
                // string is skipped, but any empty or non-numeric piece, such as one left by a
                // trailing comma, makes int.Parse throw. Unit ids are parsed as int and widened to
                // long.
                string[] slArcanaUnitIds = result.m_sArcanaUnitIds.Split(',');
                for (int i = 0; i < slArcanaUnitIds.Length; i++)
                {
                    result.m_lArcanaUnitIds.Add(int.Parse(slArcanaUnitIds[i]));
                }
            }
        }
        // Like m_lArcanaUnitIds, each id list is created empty before its key is checked, so every
        // list property set by Parse is non-null. The matching raw strings stay null when their
        // keys are absent.
        result.m_lArcanaIds = new List<int>();
        if (dic.ContainsKey("set_arcana_ids"))
        {
            result.m_sArcanaIds = DataGetter.GetDictData<string>(dic, "set_arcana_ids");
            if (result.m_sArcanaIds != string.Empty)
            {
                string[] slArcanaIds = result.m_sArcanaIds.Split(',');
                for (int i = 0; i < slArcanaIds.Length; i++)
                {
                    result.m_lArcanaIds.Add(int.Parse(slArcanaIds[i]));
                }
            }
        }
        // フロントユニットのアーケナス装備状況
        result.m_lFrontArcanaUnitIds = new List<long>();
        // The front and support lists follow the same split-and-parse rules as the lists above.
        if (dic.ContainsKey("set_front_arcana_unit_ids"))
        {
            result.m_sFrontArcanaUnitIds = DataGetter.GetDictData<string>(dic, "set_front_arcana_unit_ids");
            if (result.m_sFrontArcanaUnitIds != string.Empty)
            {
                string[] slArcanaUnitIds = result.m_sFrontArcanaUnitIds.Split(',');
                for (int i = 0; i < slArcanaUnitIds.Length; i++)
                {
                    result.m_lFrontArcanaUnitIds.Add(int.Parse(slArcanaUnitIds[i]));
                }
            }
        }
        result.m_lFrontArcanaIds = new List<int>();
        if (dic.ContainsKey("set_front_arcana_ids"))
        {
            result.m_sFrontArcanaIds = DataGetter.GetDictData<string>(dic, "set_front_arcana_ids");
            if (result.m_sFrontArcanaIds != string.Empty)
            {
                string[] slArcanaIds = result.m_sFrontArcanaIds.Split(',');
                for (int i = 0; i < slArcanaIds.Length; i++)
                {
                    result.m_lFrontArcanaIds.Add(int.Parse(slArcanaIds[i]));
                }
            }
        }
        // サポートユニットのアーケナス装備状況
        result.m_lSupportArcanaUnitIds = new List<long>();
        if (dic.ContainsKey("set_support_arcana_unit_ids"))
        {
            result.m_sSupportArcanaUnitIds = DataGetter.GetDictData<string>(dic, "set_support_arcana_unit_ids");
            if (result.m_sSupportArcanaUnitIds != string.Empty)
            {
                string[] slArcanaUnitIds = result.m_sSupportArcanaUnitIds.Split(',');
                for (int i = 0; i < slArcanaUnitIds.Length; i++)
                {
                    result.m_lSupportArcanaUnitIds.Add(int.Parse(slArcanaUnitIds[i]));
                }
            }
        }
        result.m_lSupportArcanaIds = new List<int>();
        if (dic.ContainsKey("set_support_arcana_ids"))
        {
            result.m_sSupportArcanaIds = DataGetter.GetDictData<string>(dic, "set_support_arcana_ids");
            if (result.m_sSupportArcanaIds != string.Empty)
            {
                string[] slArcanaIds = result.m_sSupportArcanaIds.Split(',');
                for (int i = 0; i < slArcanaIds.Length; i++)
                {
                    result.m_lSupportArcanaIds.Add(int.Parse(slArcanaIds[i]));
                }
            }
        }
        // Defaults to empty rather than null when preset_name is missing.
        result.m_UserPrisetComment = string.Empty;
        if (dic.ContainsKey("preset_name"))
        {
            result.m_UserPrisetComment = DataGetter.GetDictData<string>(dic, "preset_name");
        }

        // Starts at NONE. Friend types 1, 2 and 3 map to FRIEND, FOLLOW and FOLLOWER, and every
        // other value, including the default 0, leaves NONE.
        result.m_nFriendSortCd = (int)eFriendSortCd.NONE;

        switch (result.m_friendType)
        {
            case 1:
                result.m_nFriendSortCd = (int)eFriendSortCd.FRIEND;
                break;
            case 2:
                result.m_nFriendSortCd = (int)eFriendSortCd.FOLLOW;
                break;
            case 3:
                result.m_nFriendSortCd = (int)eFriendSortCd.FOLLOWER;
                break;
            default:
                break;
        }

        // A user in the player's guild becomes GUILD unless already FRIEND. Friendship therefore
        // outranks guild membership, while guild membership replaces FOLLOW and FOLLOWER. A user
        // without trn_guild_id has guild id 0 and matches whenever GetGuildId returns 0.
        if (result.m_trnGuildId == PlayerManager.Instance.GetMyData().GetGuildId())
        {
            if (result.m_nFriendSortCd != (int)eFriendSortCd.FRIEND)
                result.m_nFriendSortCd = (int)eFriendSortCd.GUILD;
        }
        return result;
    }

    /// <summary>
    /// Builds a search row for the local player from MyUserData plus the guild corps figures. The
    /// grade is derived from the corps total through MasterGrade rather than read. The main arcana
    /// lists are created empty, but the front and support lists stay null. The coin, recommendation
    /// and bonus fields and m_nFriendSortCd stay 0, and 0 matches no eFriendSortCd value.
    /// </summary>
    public static UserSearchData ConvertData(GuildCorpsData corpsData)
    {
        UserSearchData result = new UserSearchData();
        MyUserData myData = PlayerManager.Instance.GetMyData();
        result.m_UsrUserId = myData.UserId;
        result.m_UserName = myData.UserName;
        result.m_UserComment = myData.UserComment;
        if (string.IsNullOrEmpty(result.m_UserComment))
        {
            result.m_UserComment = TextGetter.Get("Guild_Default_Comment");
        }
        result.m_UserLv = myData.Level;
        result.m_MstAchievementId = myData.MstAchievementId;
        result.m_UserLastLoginDate = myData.UserLastLoginDate;
        result.m_CorpsHp = corpsData.m_nCorpsHp;
        result.m_CorpsAtk = corpsData.m_nCorpsAtk;
        result.m_CorpsDef = corpsData.m_nCorpsDef;
        result.m_LeaderUnitId = myData.LeaderUnitId;
        MasterAchievement.AchievementData achievementData = MasterAchievement.Get(result.m_MstAchievementId.ToString());
        result.m_StrAchievement = achievementData == null ? "-" : achievementData.name;
        result.m_GradeCd = MasterGrade.GetTotalParamToGradeCd((uint)corpsData.m_nCorpsTotalParam);
        result.m_friendType = 0;
        result.m_unitAttribute = 0;
        result.m_unitAttribute = corpsData.m_nUnitShotType;
        // 戦力スコア
        result.m_CorpsTotalParam = (int)corpsData.m_nCorpsTotalParam;
        result.m_lArcanaUnitIds = new List<long>();
        result.m_lArcanaIds = new List<int>();
        return result;
    }

    /// <summary>
    /// Has the same effect as assigning m_friendType directly; m_nFriendSortCd keeps the value
    /// Parse derived.
    /// </summary>
    public void SetFriendType(int in_friendType)
    {
        m_friendType = in_friendType;
    }
}
