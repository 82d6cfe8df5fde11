/*
 * Builds a read-only guild entry from one server dictionary through the static Parse, which is the
 * only way to create one because the constructor is private. The guild ID and name are always
 * read. The castle image and HP-position flag are read only when their keys exist.
 */
using System.Collections.Generic;

public class GuildBattleGuildList
{
	public bool m_isSprFootholdHpPos 	{ get; private set; }
	public long m_nTrnGuildId			{ get; private set; }
	public string m_strGuildName 		{ get; private set; }
	public string m_strSprFootholdName	{ get; private set; }

	private GuildBattleGuildList() { }

	public static GuildBattleGuildList Parse( Dictionary< string, object > dic )
	{
		var self = new GuildBattleGuildList();
		self.m_nTrnGuildId = DataGetter.GetDictData< long >( dic, "trn_guild_id", false );
		self.m_strGuildName = DataGetter.GetDictData< string >( dic, "guild_name", false );
		if( dic.ContainsKey( "guild_castle_img" ) )
		{
			self.m_strSprFootholdName = DataGetter.GetDictData< string >( dic, "guild_castle_img", false );
		}
		if( dic.ContainsKey( "guild_castle_hp_pos" ) )
		{
			// Only a value of exactly 1 sets the flag, so 0, 2 or any other number gives false. A
			// missing key also gives false, while a missing image key leaves the name null.
			self.m_isSprFootholdHpPos = ( DataGetter.GetDictDataIntZ( dic, "guild_castle_hp_pos" ) == 1 ) ? true : false;
		}
		else
		{
			self.m_isSprFootholdHpPos = false;
		}

		return self;
	}
}
