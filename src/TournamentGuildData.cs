using System.Collections.Generic;

/// <summary>
/// One guild of a tournament group, parsed from a dictionary of the tournament list reply. Keys
/// the reply leaves out keep their defaults.
/// </summary>
public class TournamentGuildData : Sortable<TournamentGuildData>
{
	public const string CONST_GUILD_ID = "trn_guild_id";

	public const string CONST_GUILD_NAME = "guild_name";

	public const string CONST_LIST_NO = "list_no";

	public const string CONST_WIN_COUNT = "win_count";

	public const string CONST_ENABLE = "enable";

	public long GuildId { get; private set; }

	public string GuildName { get; private set; }

	/// <summary>トーナメント表の枠番号 (1から)</summary>
	public int ListNo { get; private set; }

	/// <summary>勝ち上がった数</summary>
	public int WinCount { get; private set; }

	/// <summary>敗退していない</summary>
	public bool IsEnable { get; private set; }

	public bool IsMyGuild { get; private set; }

	public TournamentGuildData(Dictionary<string, object> data)
	{
		if (data.ContainsKey(CONST_GUILD_ID)) {
			GuildId = DataGetter.GetDictData<long> (data, CONST_GUILD_ID);
		}
		if (data.ContainsKey(CONST_GUILD_NAME)) {
			GuildName = DataGetter.GetDictData<string> (data, CONST_GUILD_NAME);
		}
		if (data.ContainsKey(CONST_LIST_NO)) {
			ListNo = DataGetter.GetDictDataIntZ (data, CONST_LIST_NO);
		}
		if (data.ContainsKey(CONST_WIN_COUNT)) {
			WinCount = DataGetter.GetDictDataIntZ (data, CONST_WIN_COUNT);
		}
		if (data.ContainsKey(CONST_ENABLE)) {
			IsEnable = (DataGetter.GetDictDataIntZ (data, CONST_ENABLE) == 1);
		}
		IsMyGuild = (GuildId != 0 && GuildId == GuildDataManager.GetGuildId());
	}

	/// <summary>
	/// Orders by ListNo ascending.
	/// </summary>
	public override int Sort (int result, TournamentGuildData bData)
	{
		return ListNo - bData.ListNo;
	}
}
