/*
 * Parses one user listed for guild scouting from a server dictionary; the private constructor
 * leaves the static Parse as the only factory. User fields are read unconditionally. Scout type,
 * scout comment and friend type are set only when their keys exist, and otherwise stay 0 or null
 * on the new instance. The last-login date is stored as the raw string with no date parsing.
 */
using System.Collections.Generic;

public class GuildScoutUserList
{
    private GuildScoutUserList() { }

	public int m_nUserLv						{ get; private set; }
    public int m_nLeaderUnitId 					{ get; private set; }
	public int m_nMstAchievementId				{ get; private set; }
	public int m_nGradeCd						{ get; private set; }
	public long m_nUsrUserId					{ get; private set; }
	public string m_strUserName					{ get; private set; }
	public string m_strUserComment				{ get; private set; }
	public string m_strUserLastLoginDate		{ get; private set; }
	public int m_GuildScoutTypeCd		{ get; private set; }
	public string m_GuildScoutComment		{ get; private set; }
	public int m_friendType						{ get; private set; }

    // Data to List.
    public static GuildScoutUserList Parse(Dictionary<string, object> dic)
    {
        GuildScoutUserList self = new GuildScoutUserList();

        
		self.m_nUsrUserId					= DataGetter.GetDictData< long >( dic, "usr_user_id", false );
		self.m_strUserName					= DataGetter.GetDictData< string >( dic, "user_name", false );
		self.m_nUserLv						= DataGetter.GetDictDataIntZ( dic, "user_lv" );
		self.m_strUserComment				= DataGetter.GetDictData< string >( dic, "user_comment", false );
		self.m_strUserLastLoginDate			= DataGetter.GetDictData< string >( dic, "user_last_login_date", false );
		self.m_nLeaderUnitId				= DataGetter.GetDictDataIntZ( dic, "leader_unit_id" );
		// Achievement ID and grade are read with GetDictData<int>, unlike the level and leader
		// unit above, which use GetDictDataIntZ.
		self.m_nMstAchievementId			= DataGetter.GetDictData< int >( dic, "mst_achievement_id", false );
		self.m_nGradeCd						= DataGetter.GetDictData< int >( dic, "grade_cd", false );
		if(dic.ContainsKey("guild_scout_type_cd"))
		{
			self.m_GuildScoutTypeCd			= DataGetter.GetDictData< int >( dic, "guild_scout_type_cd", false );
		}
		if(dic.ContainsKey("guild_scout_comment"))
		{
			self.m_GuildScoutComment		= DataGetter.GetDictData< string >( dic, "guild_scout_comment", false );
		}

		if(dic.ContainsKey("friend_type"))
		{
			self.m_friendType = DataGetter.GetDictData<int>(dic, "friend_type", false);
		}

        return self;
    }


}
