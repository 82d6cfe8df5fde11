/*
 * Builds tournament state from a parsed dictionary, reading each key only when it is present. The
 * group list becomes TournamentGroup objects sorted by ascending group id, and the lookups scan
 * that list in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentData
{
	public const string CONST_PROGRESS = "progress";

	public const string CONST_EVENT_INFO_URL = "event_info";

	public const string CONST_HEADER_IMAGE_PATH = "header_image_path";

	public const string CONST_REWARD_BUNDLE_NAME = "";

	public const string CONST_ANIM_BUNDLE_NAME = "";

	public const string CONST_GROUP_LIST = "group_list";

	public int Progress { get; private set; }

	public string EventInfoUrl { get; private set; }

	public string HeaderImagePath { get; private set; }

	public string RewardBundleName { get; private set; }

	public string AnimBundleName { get; private set; }

	public List<TournamentGroup> GroupList { get; private set; }

	public TournamentData(Dictionary<string, object> data)
	{
		if (data.ContainsKey(CONST_PROGRESS)) {
			Progress = DataGetter.GetDictDataIntZ (data, CONST_PROGRESS);
		}
		if (data.ContainsKey(CONST_EVENT_INFO_URL)) {
			EventInfoUrl = DataGetter.GetDictData<string> (data, CONST_EVENT_INFO_URL);
         }
		if (data.ContainsKey(CONST_HEADER_IMAGE_PATH)) {
			HeaderImagePath = DataGetter.GetDictData<string> (data, CONST_HEADER_IMAGE_PATH);
         }
 		if (data.ContainsKey(CONST_REWARD_BUNDLE_NAME)) {
			RewardBundleName = DataGetter.GetDictData<string> (data, CONST_REWARD_BUNDLE_NAME);
         }
 		if (data.ContainsKey(CONST_ANIM_BUNDLE_NAME)) {
			AnimBundleName = DataGetter.GetDictData<string> (data, CONST_ANIM_BUNDLE_NAME);
         }

		// Both bundle names are set to these fixed values after parsing, whatever the data held.
		RewardBundleName = "tournament_trophy";
		AnimBundleName = "tournament_line_par";

		if (data.ContainsKey(CONST_GROUP_LIST)) {
			SetGroupList(data[CONST_GROUP_LIST] as List<object>);
		}
	}

	void SetGroupList(List<object> list)
	{
		if (list == null) {
			return;
		}

		GroupList = new List<TournamentGroup>();
		for (int i = 0; i < list.Count; ++i) {
			GroupList.Add(new TournamentGroup(list[i] as Dictionary<string, object>));
		}
		// Uses TournamentGroup.Sort, so groups end up in ascending GroupId order.
		GroupList.Sort((a, b) => { return a.Sort(0, b); });
	}

	/// <summary>
	/// Returns the first group with a matching id, or null if none matches.
	/// </summary>
	public TournamentGroup GetTournamentGroup(int groupId)
	{
		TournamentGroup group = null;

		for (int i = 0; i < GroupList.Count; ++i) {
			if (GroupList[i].GroupId == groupId) {
				group = GroupList[i];
				break;
			}
		}
		return group;
	}

	/// <summary>
	/// Returns the id of the first group holding the player's guild, or 0 if no group does.
	/// </summary>
	public int GetMyGuildGroupId()
	{
		for (int i = 0; i < GroupList.Count; ++i) {
			if (GroupList[i].IsMyGuild) {
				return GroupList[i].GroupId;
			}
		}
		return 0;
	}
}
