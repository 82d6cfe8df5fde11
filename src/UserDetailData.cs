/*
 * Holds one user's profile for a detail view. Parse creates it from a server response dictionary,
 * and OnUpdate later overwrites the shared fields in place from a guild member record. Both paths
 * turn the achievement id into a title the same way, falling back to "-".
 */
using System.Collections.Generic;
using UnityEngine;

public class UserDetailData
{
    /// <summary>
    /// Private so that instances come only from Parse; OnUpdate can refresh an existing one but
    /// cannot create it.
    /// </summary>
    private UserDetailData()
    {
    }

    /// <summary>
    /// Kept as a plain int in m_ScoutProfileStatus; values run 0 to 3 in declaration order.
    /// </summary>
    public enum eScoutProfileStatus
    {
        UNREGISTERED = 0,
        REGISTERED,
        BLOCK,
        EXPIRED
    }

    // Properties
    public bool m_IsFollow { get; set; }
    public bool m_IsScout { get; set; }
    public int m_UserLv { get; private set; }
    public int m_MstAchievementId { get; private set; }
    public int m_CorpsHp { get; private set; }
    public int m_CorpsAtk { get; private set; }
    public int m_CorpsDef { get; private set; }
    public int m_CorpsTotalParam { get; private set; }
    public int m_GradeCd { get; private set; }
    public int m_GuildMemberCd { get; private set; }
    public int m_LeaderUnitId { get; private set; }
    public int m_ScoutProfileStatus { get; private set; }
    public int m_FriendType { get; private set; } // 0: なし 1:友達 2:自分がフォロー 3:相手がフォロー
    public long m_GuildId { get; private set; }
    public long m_UsrUserId { get; private set; }
    public string m_UserName { get; private set; }
    public string m_UserComment { get; private set; }
    public string m_UserLastLoginDate { get; private set; }
    public string m_GuildName { get; private set; }
    public string m_GuildScoutComment { get; private set; }
    public string m_StrAchievement { get; private set; }

    /// <summary>
    /// Copies the member's stats and profile text over this object. Fields the member record does
    /// not carry keep what Parse set: scout status, scout comment, follow and scout flags, and
    /// friend type. The guild name is replaced only when the guild id is 0. Unlike Parse, an empty
    /// comment is not swapped for the default message.
    /// </summary>
    public void OnUpdate(GuildMemberData member)
    {
        m_GuildId = member.m_nGuildId;
        m_UsrUserId = member.m_nUsrUserId;
        m_GuildMemberCd = member.m_nGuildMemberCd;
        m_CorpsHp = member.m_nCorpsHp;
        m_CorpsAtk = member.m_nCorpsAtk;
        m_CorpsDef = member.m_nCorpsDef;
        m_CorpsTotalParam = member.m_nCorpsTotalParam;
        m_GradeCd = member.m_nGradeCd;
        m_UserLv = member.m_nUserLv;
        m_MstAchievementId = member.m_nMstAchievementId;
        m_LeaderUnitId = member.m_nLeaderUnitId;
        m_UserName = member.m_strUserName;
        m_UserComment = member.m_strUserComment;
        m_UserLastLoginDate = member.m_strLastLogin;
        if (m_GuildId == 0L)
        {
            m_GuildName = TextGetter.Get("Label_Unregistered");
        }
        MasterAchievement.AchievementData achievementData = MasterAchievement.Get(m_MstAchievementId.ToString());
        m_StrAchievement = achievementData == null ? "-" : achievementData.name;
    }

    // Methods
    public static UserDetailData Parse(Dictionary<string, object> dic)
    {
        UserDetailData result = new UserDetailData();
        // User and guild ids are read as int and widened to long.
        result.m_UsrUserId = DataGetter.GetDictData<int>(dic, "usr_user_id");
        result.m_UserName = DataGetter.GetDictData<string>(dic, "user_name");
        result.m_UserComment = DataGetter.GetDictData<string>(dic, "user_comment");
        if (string.IsNullOrEmpty(result.m_UserComment))
        {
            result.m_UserComment = TextGetter.Get("PopupMessage_ProfileCommentEditDefaultMessage");
        }
        result.m_UserLv = DataGetter.GetDictData<int>(dic, "user_lv");
        result.m_MstAchievementId = DataGetter.GetDictData<int>(dic, "mst_achievement_id");
        result.m_UserLastLoginDate = DataGetter.GetDictData<string>(dic, "user_last_login_date");
        result.m_CorpsHp = DataGetter.GetDictData<int>(dic, "corps_hp");
        result.m_CorpsAtk = DataGetter.GetDictData<int>(dic, "corps_atk");
        result.m_CorpsDef = DataGetter.GetDictData<int>(dic, "corps_def");
        result.m_CorpsTotalParam = DataGetter.GetDictData<int>(dic, "corps_total_param");
        result.m_GradeCd = DataGetter.GetDictData<int>(dic, "grade_cd");
        result.m_GuildId = DataGetter.GetDictData<int>(dic, "trn_guild_id");
        result.m_GuildMemberCd = DataGetter.GetDictData<int>(dic, "guild_member_cd");
        result.m_LeaderUnitId = DataGetter.GetDictData<int>(dic, "leader_unit_id");
        // Guild id 0 means no guild here, so the localized unregistered label is shown instead of
        // reading guild_name.
        if (result.m_GuildId != 0L)
        {
            result.m_GuildName = DataGetter.GetDictData<string>(dic, "guild_name");
        }
        else
        {
            result.m_GuildName = TextGetter.Get("Label_Unregistered");
        }
        // Scout status and scout comment are optional keys; when missing they fall back to
        // UNREGISTERED and a fixed greeting.
        if (dic.ContainsKey("scout_profile_status"))
        {
            result.m_ScoutProfileStatus = DataGetter.GetDictData<int>(dic, "scout_profile_status");
        }
        else
        {
            result.m_ScoutProfileStatus = (int)eScoutProfileStatus.UNREGISTERED;
        }
        if (dic.ContainsKey("scout_profile_comment"))
        {
            result.m_GuildScoutComment = DataGetter.GetDictData<string>(dic, "scout_profile_comment");
        }
        else
        {
            result.m_GuildScoutComment = "よろしくお願いします！";
        }
        // Only the value 1 counts as following; any other value gives false.
        result.m_IsFollow = (DataGetter.GetDictData<int>(dic, "is_follow") == 1) ? true : false; ;
        // Without friend_type the field stays at its default of 0, and without is_scout m_IsScout
        // stays false.
        if (dic.ContainsKey("friend_type"))
        {
            result.m_FriendType = DataGetter.GetDictData<int>(dic, "friend_type");
        }
        // ギルドへ参加希望の旨(0:送っていない 1:送った)
        if (dic.ContainsKey("is_scout"))
        {
            result.m_IsScout = (DataGetter.GetDictData<int>(dic, "is_scout") == 1) ? true : false;
        }
        // The master lookup uses the id in string form, so id 15 becomes key "15"; an unknown id
        // yields "-".
        MasterAchievement.AchievementData achievementData = MasterAchievement.Get(result.m_MstAchievementId.ToString());
        result.m_StrAchievement = achievementData == null ? "-" : achievementData.name;
        return result;
    }
}
