/*
 * Holds one guild's figures for a battle room, read from a server dictionary: battle points, cheer
 * counts, cheer rate, mana and remaining points. Parse creates an instance and fills it through
 * OnParse. OnParse is public, so an existing instance can also be refilled in place, and every key
 * is read on every call.
 */
using System.Collections.Generic;

public class GuildBattleRoomList
{
	public int m_nBattlePoint { get; private set; }
	public int m_nCheerCount { get; private set; }
	public int m_nCheerComboCount { get; private set; }
	public int m_nGuilManaPoint { get; private set; }
	public int m_nRemainPoint { get; private set; }
	public float m_fCheerRate { get; private set; }
	public long m_nTrnGuildId { get; private set; }
	public long m_lCheerLastUserId { get; private set; }

	public GuildBattleRoomList(){}

	public void OnParse(Dictionary<string, object> dic)
	{
		m_nBattlePoint = DataGetter.GetDictDataIntZ(dic, "battle_point");
		// Goes through the static helper, so code that needs only the guild ID reads the same
		// "trn_guild_id" key without building an object.
		m_nTrnGuildId = OnParseGuildId( dic );
		m_nCheerCount = DataGetter.GetDictDataIntZ(dic, "cheer_count");
		m_nCheerComboCount = DataGetter.GetDictDataIntZ(dic, "cheer_combo_count");
		m_lCheerLastUserId = DataGetter.GetDictData<long>(dic, "cheer_last_user_id", false);
		m_nGuilManaPoint = DataGetter.GetDictDataIntZ(dic, "guild_mana_point");
		m_nRemainPoint = DataGetter.GetDictDataIntZ(dic, "remain_point");
		m_fCheerRate = DataGetter.GetDictData<float>(dic, "cheer_rate", false);
	}

	public static GuildBattleRoomList Parse(Dictionary<string, object> dic)
	{
		GuildBattleRoomList self = new GuildBattleRoomList();

		self.OnParse(dic);

		return self;
	}

	public static long OnParseGuildId( Dictionary<string, object> dic )
	{
		return DataGetter.GetDictData<long>( dic, "trn_guild_id", false );
	}
}
