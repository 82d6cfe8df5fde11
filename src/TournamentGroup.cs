/*
 * Builds one tournament group from a parsed dictionary. Its guild entries become
 * TournamentGuildData objects, ordered by their own Sort. The group is flagged IsMyGuild when any
 * entry belongs to the player. Groups order themselves by ascending GroupId.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentGroup : Sortable<TournamentGroup>
{
	public const string CONST_GROUP_ID = "group_id";

	public const string CONST_GROUP_NAME = "group_name";
	
	public const string CONST_REWARD_URL = "reward_list";

	public const string CONST_TOURNAMET_LIST = "tournament_list";

	public int GroupId { get; private set; }

	public string GroupName { get; private set; }

	public string RewardUrl { get; private set; }

	public List<TournamentGuildData> GuildList { get; private set; }

	public bool IsMyGuild { get; private set; }

	public TournamentGroup(Dictionary<string, object> data)
	{
		if (data.ContainsKey(CONST_GROUP_ID)) {
			GroupId = DataGetter.GetDictDataIntZ (data, CONST_GROUP_ID);
		}
		if (data.ContainsKey(CONST_GROUP_NAME)) {
			GroupName = DataGetter.GetDictData<string> (data, CONST_GROUP_NAME);
		}
		if (data.ContainsKey(CONST_REWARD_URL)) {
			RewardUrl = DataGetter.GetDictData<string> (data, CONST_REWARD_URL);
         }
       if (data.ContainsKey(CONST_TOURNAMET_LIST)) {
			SetTournamentList(data[CONST_TOURNAMET_LIST] as List<object>);
		}

	}

	public TournamentGuildData GetMyGuild()
	{
		TournamentGuildData target = null;
		for (int i = 0; i < GuildList.Count; ++i) {
			if (GuildList[i].IsMyGuild) {
				target = GuildList[i];
				break;
			}
		}
		return target;
	}

	/// <summary>
	/// Matches on ListNo, the entry's position value, and returns null when no entry has it.
	/// </summary>
	public TournamentGuildData GetGuild(int id)
	{
		TournamentGuildData target = null;
		for (int i = 0; i < GuildList.Count; ++i) {
			if (GuildList[i].ListNo == id) {
				target = GuildList[i];
				break;
			}
		}
		return target;
	}

	void SetTournamentList(List<object> list)
	{
		if (list == null) {
			return;
		}
		GuildList = new List<TournamentGuildData>();
		// Starts false and becomes true as soon as any parsed entry is the player's guild.
		IsMyGuild = false;
		for (int i = 0; i < list.Count; ++i) {
			TournamentGuildData data = new TournamentGuildData(list[i] as Dictionary<string, object>);
			GuildList.Add(data);
			if (!IsMyGuild && data.IsMyGuild) {
				IsMyGuild = true;
			}
		}
		GuildList.Sort((a, b) => { return a.Sort(0, b); });
	}

	/// <summary>
	/// Orders by ascending GroupId: ids 3 and 5 give -2, so group 3 comes first. Equal ids give 0.
	/// </summary>
	public override int Sort (int result, TournamentGroup bData)
	{
		int a = 0;
		int b = 0;

		a = GroupId;
		b = bData.GroupId;
		result = a - b;
		if (result != 0) {
			return result;
		}

		return 0;
	}
}
