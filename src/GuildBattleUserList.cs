/*
 * Parses a user's leader unit ID, user ID and name from a server dictionary. The private
 * constructor leaves the static Parse as the only factory.
 */
using System.Collections.Generic;

public class GuildBattleUserList
{
	public int m_nLeaderUnitId 		{ get; private set; }
	public long m_nUsrUserId		{ get; private set; }
	public string m_strUserName	{ get; private set; }


	private GuildBattleUserList() { }

	public static GuildBattleUserList Parse(Dictionary<string, object> dic)
	{
		GuildBattleUserList self = new GuildBattleUserList();
		self.m_nLeaderUnitId 	= DataGetter.GetDictDataIntZ(dic, "leader_unit_id");
		self.m_nUsrUserId	= DataGetter.GetDictData< long >(dic, "usr_user_id", false);
		self.m_strUserName	= DataGetter.GetDictData< string >(dic, "user_name", false);

		return self;
	}

}
