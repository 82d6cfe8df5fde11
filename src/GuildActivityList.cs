/*
 * Turns dictionary records into guild chat and guild activity entries; each static Parse reads
 * named keys and stores the registration time as a formatted string, so the original timestamp is
 * not kept.
 */
using System.Collections.Generic;

public class GuildActivityChatList
{
    /// <summary>
    /// Setters are protected, so only Parse or a subclass sets these values.
    /// </summary>
    public bool			m_ShoutFlag			{ get; protected set; }
    public long			m_UsrUserId			{ get; protected set; }
    public long			m_TrnGuildChatId	{ get; protected set; }
    public string		m_strMessage		{ get; protected set; }
    public string		m_strRegistDate		{ get; protected set; }

    public static GuildActivityChatList Parse(Dictionary<string, object> dic)
    {
        return new GuildActivityChatList
        {
            m_ShoutFlag = (DataGetter.GetDictDataIntZ(dic, "shout_flag") == 1) ? true : false,
            m_TrnGuildChatId = DataGetter.GetDictData<long>(dic, "trn_guild_chat_id", false),
            m_UsrUserId = DataGetter.GetDictData<long>(dic, "usr_user_id", false),
            m_strMessage = DataGetter.GetDictData<string>(dic, "message", false),
            m_strRegistDate = (OokamiUtil.ParseDateTime(dic, "regist_date")).ToString(OokamiConst.FORMAT_DATETIME_HH_MM)
        };
    }

    /// <summary>
    /// Base entries report None; subclasses can override this to report another activity code.
    /// </summary>
    public virtual GuildBattleConst.eActivityCd GetActivityCd() { return GuildBattleConst.eActivityCd.None; }
}

public class GuildActivityData 
{
    public string		m_strActivityContent;
    public string		m_strRegistDate;

    /// <summary>
    /// Private, so Parse is the only way to create an instance.
    /// </summary>
    GuildActivityData() { }

    public static GuildActivityData Parse(Dictionary<string, object> dic)
    {
        return new GuildActivityData
        {
            m_strActivityContent = DataGetter.GetDictData<string>(dic, "activity_content", false),
            m_strRegistDate = (OokamiUtil.ParseDateTime(dic, "regist_date")).ToString(OokamiConst.FORMAT_DATETIME_HH_MM)
        };
    }
}
