/*
 * Turns the quest/result dictionary into read-only properties in one pass of the constructor. Most
 * integers go through GetInt, so an absent key reads as 0. Reward lists go through GetRewardList,
 * so an absent or non-list entry reads as an empty list. The bounty, raid discovery and operator
 * message sections are read only when present with the expected type. The operator messages are
 * the one part that changes later: TryGetMyPageMessage hands them out and removes them.
 */
using System.Collections.Generic;

/// <summary>
/// Result of quest/result, read from the reply's result dictionary: scores and bonuses, gains,
/// the player's level and EXP before the quest, star missions before and after, the rewards by
/// kind, the bounty and raid discovery, messages and the screen to open afterwards.
/// </summary>
public class QuestResultData
{
	// スター数
	private const int STAR_NUM = 3;

	// 運営お知らせ
	private List<MypageMessageData> m_myPageMessageList = new List<MypageMessageData>();

	public QuestResultData(Dictionary<string, object> dic)
	{
		// クエスト
		m_mstQuestId = DataGetter.GetDictDataIntZ(dic, "mst_quest_id");
		MasterQuest.MasterQuestData quest = MasterQuest.Get(m_mstQuestId.ToString());
		// When the quest master is missing, the name is empty and the difficulty stays 0. A
		// missing class master also leaves the name empty.
		if (quest != null)
		{
			MasterQuestClass.MasterQuestClassData questClass = MasterQuestClass.Get(quest.mst_quest_class_id.ToString());
			m_questName = (questClass != null) ? questClass.quest_name : string.Empty;
			m_difficultLevel = quest.difficulty_cd;
		}
		else
		{
			m_questName = string.Empty;
		}

		// スコア
		m_score = GetInt(dic, "score");
		m_clearBonus = GetInt(dic, "clear_bonus_score");
		m_comboBonus = GetInt(dic, "combo_bonus_score");
		m_noDeathBonus = GetInt(dic, "no_death_bonus_score");
		m_totalScore = GetInt(dic, "total_score");
		// The best score flag counts only when it is exactly 1.
		m_isBestScore = GetInt(dic, "best_score_flag") == 1;

		// 獲得
		m_coin = GetInt(dic, "get_coin");
		m_build = GetInt(dic, "get_build");
		m_gp = GetInt(dic, "get_gp");
		m_userExp = GetInt(dic, "get_user_exp");
		m_unitExp = GetInt(dic, "get_unit_exp");
		m_clearOrbFlg = GetInt(dic, "clear_orb_flag");

		// クエスト前のプレイヤー
		m_beforeLv = GetInt(dic, "before_user_lv");
		m_beforeExp = GetInt(dic, "before_user_exp");
		m_beforePotionExp = GetInt(dic, "before_potion_exp");
		// Unlike most fields, the rank-up message is null rather than empty when the key is
		// absent.
		m_rankupMsg = dic.ContainsKey("rank_up_message") ? DataGetter.GetDictData<string>(dic, "rank_up_message", true) : null;

		// スターミッション
		m_mstStarId = new int[STAR_NUM];
		m_beforeStarFlag = new int[STAR_NUM];
		m_afterStarFlag = new int[STAR_NUM];
		// Keys are numbered from 1, so index 0 reads mst_star_id1, before_star_clear_flag1 and
		// star_clear_flag1.
		for (int i = 0; i < STAR_NUM; i++)
		{
			m_mstStarId[i] = GetInt(dic, "mst_star_id" + (i + 1));
			m_beforeStarFlag[i] = GetInt(dic, "before_star_clear_flag" + (i + 1));
			m_afterStarFlag[i] = GetInt(dic, "star_clear_flag" + (i + 1));
		}
		m_presentCd = GetInt(dic, "star_comp_present_cd");
		m_presentId = GetInt(dic, "star_comp_present_id");
		m_presentCount = GetInt(dic, "star_comp_present_count");
		m_SlotCd = GetInt(dic, "star_comp_present_slot_cd");

		// 報酬
		m_getRewardData = GetRewardList(dic, "get_reward_list");
		m_getUnitData = GetRewardList(dic, "get_unit_list");
		m_getItemData = GetRewardList(dic, "get_item_list");
		m_getFoodData = GetRewardList(dic, "get_food_list");
		m_getMaterialData = GetRewardList(dic, "get_material_list");
		// An absent key gives an empty list, but a present value that is not a list gives null
		// through the as cast.
		m_levelUpUnitList = dic.ContainsKey("level_up_unit_list") ? (dic["level_up_unit_list"] as List<object>) : new List<object>();

		// 賞金首
		if (dic.ContainsKey("user_wanted") && dic["user_wanted"] is Dictionary<string, object>)
		{
			// m_UserWantedData stays null unless user_wanted is a dictionary.
			m_UserWantedData = new UserWantedData(dic["user_wanted"] as Dictionary<string, object>);
		}

		// レイドボス発見
		if (dic.ContainsKey("raid_discovery") && dic["raid_discovery"] is Dictionary<string, object>)
		{
			// Without a raid_discovery dictionary the boss id stays 0, which IsRaidDiscovery
			// treats as no discovery.
			Dictionary<string, object> raid = dic["raid_discovery"] as Dictionary<string, object>;
			m_raidBossId = DataGetter.GetDictDataIntZ(raid, "mst_raid_boss_id");
			m_raidLv = DataGetter.GetDictDataIntZ(raid, "raid_lv");
			m_raidName = DataGetter.GetDictData<string>(raid, "raid_name", true);
		}

		// 運営お知らせ
		if (dic.ContainsKey("mypage_message") && dic["mypage_message"] is List<object>)
		{
			foreach (object message in dic["mypage_message"] as List<object>)
			{
				// Each element is cast to a dictionary; an element that is not a dictionary passes
				// null to MypageMessageData.
				m_myPageMessageList.Add(new MypageMessageData(message as Dictionary<string, object>));
			}
		}

		// 終了後に開く画面
		m_applicationLayerObject = new ApplicationLayerObject(dic.ContainsKey("url") ? DataGetter.GetDictData<string>(dic, "url", true) : string.Empty);
	}

	private static int GetInt(Dictionary<string, object> dic, string key)
	{
		// The key check lets an optional value read as 0 instead of being passed to DataGetter
		// with a missing key.
		return dic.ContainsKey(key) ? DataGetter.GetDictDataIntZ(dic, key) : 0;
	}

	private static List<stResultReward> GetRewardList(Dictionary<string, object> dic, string key)
	{
		List<stResultReward> result = new List<stResultReward>();
		// A missing key and a value of another type both give an empty list, never null.
		if (!dic.ContainsKey(key) || !(dic[key] is List<object>))
		{
			return result;
		}
		foreach (object obj in dic[key] as List<object>)
		{
			// Each entry is expected to be a dictionary. Every field inside it goes through
			// GetInt, so absent fields become 0.
			Dictionary<string, object> reward = obj as Dictionary<string, object>;
			result.Add(new stResultReward(
				GetInt(reward, "id"),
				GetInt(reward, "cd"),
				GetInt(reward, "rarity"),
				GetInt(reward, "count"),
				GetInt(reward, "new_flag"),
				null,
				GetInt(reward, "slot_cd")));
		}
		return result;
	}

	public int m_mstQuestId { get; private set; }
	public string m_questName { get; private set; }
	public int m_difficultLevel { get; private set; }
	public int m_score { get; private set; }
	public int m_clearBonus { get; private set; }
	public int m_comboBonus { get; private set; }
	public int m_noDeathBonus { get; private set; }
	public int m_totalScore { get; private set; }
	public bool m_isBestScore { get; private set; }
	public int m_coin { get; private set; }
	public int m_build { get; private set; }
	public int m_gp { get; private set; }
	public int m_userExp { get; private set; }
	public int m_unitExp { get; private set; }
	public int m_clearOrbFlg { get; private set; }		// 1:クリアでオーブ獲得
	public int m_beforeLv { get; private set; }
	public int m_beforeExp { get; private set; }
	public int m_beforePotionExp { get; private set; }
	public string m_rankupMsg { get; private set; }
	public int[] m_mstStarId { get; private set; }
	public int[] m_beforeStarFlag { get; private set; }
	public int[] m_afterStarFlag { get; private set; }
	public int m_presentCd { get; private set; }
	public int m_presentId { get; private set; }
	public int m_presentCount { get; private set; }
	public int m_SlotCd { get; private set; }
	public List<stResultReward> m_getRewardData { get; private set; }
	public List<stResultReward> m_getUnitData { get; private set; }
	public List<stResultReward> m_getItemData { get; private set; }
	public List<stResultReward> m_getFoodData { get; private set; }
	public List<stResultReward> m_getMaterialData { get; private set; }
	public List<object> m_levelUpUnitList { get; private set; }
	public UserWantedData m_UserWantedData { get; private set; }
	public int m_raidBossId { get; private set; }
	public int m_raidLv { get; private set; }
	public string m_raidName { get; private set; }
	public ApplicationLayerObject m_applicationLayerObject { get; private set; }

	/// <summary>レイドボスを発見した</summary>
	public bool IsRaidDiscovery()
	{
		return m_raidBossId != 0;
	}

	/// <summary>運営お知らせを先頭から一件ずつ渡す</summary>
	public bool TryGetMyPageMessage(out MypageMessageData mmd)
	{
		// An empty queue gives false and a null message.
		if (m_myPageMessageList.Count == 0)
		{
			mmd = null;
			return false;
		}
		mmd = m_myPageMessageList[0];
		// Taking from the front keeps the server's order. Because the message is removed, each one
		// is handed out only once, and a later pass gets nothing.
		m_myPageMessageList.RemoveAt(0);
		return true;
	}
}
