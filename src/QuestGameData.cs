/*
 * Holds everything one quest battle needs: quest ids and flags, grouped enemy lists for normal,
 * boss and rare boss enemies, the party and princess, timers, raid settings and asset names. The
 * constructor copies each argument straight into a field and derives IsRareBoss once, at
 * construction, from the rare boss data list. IsEpilogue changes only through the epilogueId
 * setter and never returns to false. IsRaidBossBattle reads only the raid group id, so every other
 * raid field is ignored when deciding whether a battle is a raid.
 */
using System.Collections.Generic;

public class QuestGameData
{
	public int m_mst_quest_id;
	public int m_line_span;
	public int m_quest_clear_flag;
	public int m_no_continue_flag;
	public int m_max_display_enemy_count;
	public List<List<DataEnemy>> m_enemyList { get; private set; }
	public List<List<DataEnemy>> m_bossEnemyList { get; private set; }
	public List<DataEnemy> m_bossEnemyData { get; private set; }
	public List<List<DataEnemy>> m_rareBossEnemyList { get; private set; }
	public List<DataEnemy> m_rareBossEnemyData { get; private set; }
	public int m_mst_raid_group_id;
	public List<int> m_strong_mst_ability_id;
	public int m_raid_lv;
	public int m_appear_effect_cd;
	public long m_trn_raid_boss_id;
	public string m_rare_boss_title;
	public string m_rare_boss_message;
	public bool IsEpilogue { get; private set; }
	public string m_stage_asset_name;
	public string m_object_asset_name;
	public string m_bg_asset_name;
	public UserParty m_party;
	public DataPrincess m_princess;
	public NuboboData m_NuboboData;
	public int m_limit_time;
	public int m_add_continue_time;
	private int m_epilogueId;
	/// <summary>
	/// Any assignment, even zero, sets IsEpilogue to true; nothing in this class clears it again.
	/// </summary>
	public int epilogueId
	{
		get
		{
			return m_epilogueId;
		}
		set
		{
			m_epilogueId = value;
			IsEpilogue = true;
		}
	}
	public bool IsRareBoss { get; private set; }

	/// <summary>
	/// The constructor defaults mst_raid_group_id to 0, so callers that omit it get false here.
	/// </summary>
	public bool IsRaidBossBattle()
	{
		return (m_mst_raid_group_id != 0);
	}

	/// <summary>
	/// Parameters from nuboboData onward default to 0 or null, so a quest that is not a raid can
	/// pass only the leading arguments.
	/// </summary>
	public QuestGameData(
		int mst_quest_id, int line_span, int quest_clear_flag, int no_continue_flag, int max_display_enemy_count,
		string rare_boss_title, string rare_boss_message,
		List<List<DataEnemy>> enemyList, List<List<DataEnemy>> bossEnemyList, List<DataEnemy> bossEnemyData,
		List<List<DataEnemy>> rareBossEnemyList, List<DataEnemy> rareBossEnemyData,
		UserParty party, DataPrincess princess, NuboboData nuboboData = null, int limit_time = 0, int add_continue_time = 0,
		int mst_raid_group_id = 0,long trn_raid_boss_id = 0, List<int> strong_mst_ability_id = null,
		int raid_lv = 0, int appear_effect_cd = 0,
		string stage_asset_name = null, string object_asset_name = null, string bg_asset_name = null
	) {
		m_mst_quest_id = mst_quest_id;
		m_line_span = line_span;
		m_quest_clear_flag = quest_clear_flag;
		m_no_continue_flag = no_continue_flag;
		m_max_display_enemy_count = max_display_enemy_count;
		m_rare_boss_title = rare_boss_title;
		m_rare_boss_message = rare_boss_message;

		m_enemyList = enemyList;
		m_bossEnemyList = bossEnemyList;
		m_bossEnemyData = bossEnemyData;
		m_rareBossEnemyList = rareBossEnemyList;
		m_rareBossEnemyData = rareBossEnemyData;

		m_party = party;
		m_princess = princess;
		m_NuboboData = nuboboData;
		m_limit_time = limit_time;
		m_add_continue_time = add_continue_time;
		m_mst_raid_group_id = mst_raid_group_id;
		m_trn_raid_boss_id = trn_raid_boss_id;
		m_strong_mst_ability_id = strong_mst_ability_id;
		m_raid_lv = raid_lv;
		m_appear_effect_cd = appear_effect_cd;

		m_stage_asset_name = stage_asset_name;
		m_object_asset_name = object_asset_name;
		m_bg_asset_name = bg_asset_name;

		// rareBossEnemyData must be non-null or Count throws; an empty list gives false. Later
		// changes to the list's contents do not update this value.
		IsRareBoss = (m_rareBossEnemyData.Count > 0);
	}
}
