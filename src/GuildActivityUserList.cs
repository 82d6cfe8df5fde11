using System.Collections.Generic;

/// <summary>
/// Sender row of the guild chat and activity replies ("user_list"); chat entries find their sender
/// by m_UsrUserId.
/// </summary>
public class GuildActivityUserList
{
    public int			m_LeaderUnitId		{ get; protected set; }
    public long			m_UsrUserId			{ get; protected set; }
    public string		m_strUserName		{ get; protected set; }

    public static GuildActivityUserList Parse(Dictionary<string, object> dic)
    {
        return new GuildActivityUserList
        {
            m_UsrUserId = DataGetter.GetDictData<long>(dic, "usr_user_id", false),
            m_strUserName = DataGetter.GetDictData<string>(dic, "user_name", false),
            m_LeaderUnitId = DataGetter.GetDictDataIntZ(dic, "leader_unit_id")
        };
    }
}
