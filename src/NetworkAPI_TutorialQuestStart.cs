/*
 * Starts the tutorial quest and turns the server's reply into a QuestGameData that is passed to
 * the scene manager under the key "StartData". OnSuccess first fills m_dictEnemy from
 * enemy_detail_list, because ParseEnemyListData looks up each enemy's parameters there by
 * appear-enemy id, so that step must come before any enemy list is parsed. Line lists keep their
 * outer index as each enemy's appear time, while flat boss lists get -1. The party is rebuilt from
 * user_deck_data's leader, up to five wall slots and up to ten shot slots, and isFinishParse is
 * set as the last step.
 */
using UnityEngine;
using System.Collections.Generic;

//===================================================================
// 通信(チュートリアルクエスト開始)
//===================================================================

public class NetworkAPI_TutorialQuestStart : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("tutorial/questStart");
	}

	public void Run(System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		// Cleared before the base Run is called, so this request is sent without the login hash,
		// as in the user check request.
		m_useLoginHash = false;

		// The table stays empty, so the request carries no parameters.
		System.Collections.Hashtable hash = new System.Collections.Hashtable();

		Run(hash, false, onSuccess, onError);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();

		int id = DataGetter.GetDictData<int>(result, "mst_quest_id");
		int span = DataGetter.GetDictData<int>(result, "line_span");

		int finish;
		// The clear flag is optional in the reply; when the key is absent, finish falls back to 0.
		if(result.ContainsKey("quest_clear_flag") == true)
			finish = DataGetter.GetDictData<int>(result, "quest_clear_flag");
		else
			finish = 0;	// 0:答え合わせの必要ない

		// The value read from no_continue_flag is what QuestGameData receives as its fourth
		// argument, clear_flag.
		int clear_flag	= DataGetter.GetDictData<int>(result, "no_continue_flag");
		// Nothing in the reply fills start or end, so both reach QuestGameData as empty strings.
		string start	= string.Empty;
		string end		= string.Empty;

		int max_display_enemy_count;
		// Optional key; when it is missing, max_display_enemy_count is 0.
		if (result.ContainsKey("max_display_enemy_count") == true)
			max_display_enemy_count = DataGetter.GetDictData<int>(result, "max_display_enemy_count");
		else
			max_display_enemy_count = 0;


		// 出現敵データ群
		CreateDetailData(DataGetter.GetDictData<List<object> >(result, "enemy_detail_list"));


		// データ化
		List<List<DataEnemy> > line_data_list				= ParseEnemyLineData(DataGetter.GetDictData<List<object> >(result, "enemy_line_list"));


		// Boss lists are parsed flat, so every boss gets appear time -1 (the default i). The boss
		// line lists below get their line index instead.
		List<DataEnemy> boss_enemy_list						= ParseEnemyListData(DataGetter.GetDictData<List<object> >(result, "boss_enemy_data"));
		List<List<DataEnemy> > boss_enemy_line_data_list	= ParseEnemyLineData(DataGetter.GetDictData<List<object> >(result, "boss_enemy_line_list"));



		List<DataEnemy> rare_boss_enemy_list				= ParseEnemyListData(DataGetter.GetDictData<List<object> >(result, "rare_boss_enemy_data"));
		// ビンゴ関連はここにはいってこない（チュートリアル用のレアボス敵が見つからないとき）
		List<List<DataEnemy> > rare_boss_enemy_line_data_list = ParseEnemyLineData(DataGetter.GetDictData<List<object> >(result, "rare_boss_enemy_line_list"));

		// user_deck_data
		UserParty party = new UserParty();
		// This one deck dictionary is read once and serves the leader lookup and every slot lookup
		// below.
		Dictionary<string, object> user_deck_data = DataGetter.GetDictData<Dictionary<string, object> >(result, "user_deck_data");

		// リーダー
		party.SetLeader(ParseUnit(DataGetter.GetDictData<Dictionary<string, object> >(user_deck_data, "leader_unit_data")));

		// 防衛
		for(int i = 0; i < 5; ++i)
		{
			// Keys unit_data1 to unit_data5 map to wall slots 0 to 4. A missing key leaves its
			// slot unset, so a deck with only unit_data2 calls SetWallUnit once, with index 1.
			string key = "unit_data" + (i + 1);

			if(user_deck_data.ContainsKey(key) == true)
				party.SetWallUnit(ParseUnit(DataGetter.GetDictData<Dictionary<string, object> >(user_deck_data, key)), i);
		}

		// 攻撃
		int bullet_count = 0;
		// Shot slots are packed, not taken from the key number. If only shot_unit_data3 and
		// shot_unit_data7 exist, they go to bullet slots 1 and 2.
		for(int i = 0; i < 10; ++i)
		{
			string key = "shot_unit_data" + (i + 1);

			if(user_deck_data.ContainsKey(key) == true)
			{
				// Incremented before use, so the first bullet slot is 1, unlike the 0-based wall
				// slots.
				++bullet_count;

				party.SetBulletUnit(
					ParseUnit(DataGetter.GetDictData<Dictionary<string, object> >(user_deck_data, key)),
					bullet_count
				);
			}
		}

		
		// プリセット
		DataPrincess princess = GenerateDataPrincess(DataGetter.GetDictData<Dictionary<string, object> >(result, "princess_data"));

		// データ整理
		QuestGameData questGameData = new QuestGameData(id, span, finish, clear_flag, max_display_enemy_count, start, end, line_data_list, boss_enemy_line_data_list, boss_enemy_list, rare_boss_enemy_line_data_list, rare_boss_enemy_list, party, princess);
		// The parsed quest is not kept on this object. It is handed on only through the scene
		// manager's transfer data.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("StartData", questGameData);

		// Reached only after every step above succeeds, so a failed request leaves this false.
		isFinishParse = true;
	}

	/// <summary>
	/// Unlike the other handlers here, base.OnError is not called, and isFinishParse stays false.
	/// </summary>
	protected override void OnError(ResponseData resData)
	{
		// エラー
	}

	/// <summary>
	/// ユニットデータ生成
	/// </summary>
	/// <param name="unitData"></param>
	/// <returns></returns>
	UserUnitListData ParseUnit(Dictionary<string, object> unitData)
	{
		UserUnitListData data = new UserUnitListData();

		data.UserUnitId		= DataGetter.GetDictData<int>(unitData, "usr_user_unit_id");
		data.UnitId			= DataGetter.GetDictData<int>(unitData, "mst_unit_id");
		data.Level			= DataGetter.GetDictData<int>(unitData, "user_unit_lv");
		data.LimitLevel		= DataGetter.GetDictData<int>(unitData, "user_unit_limit_lv");
		data.Exp			= DataGetter.GetDictData<int>(unitData, "user_unit_exp");
		data.Hp				= DataGetter.GetDictData<int>(unitData, "user_unit_hp");
		data.Atk			= DataGetter.GetDictData<int>(unitData, "user_unit_atk");
		data.Def			= DataGetter.GetDictData<int>(unitData, "user_unit_def");
		data.Cure			= DataGetter.GetDictData<int>(unitData, "user_unit_cure");

		data.Aps			= DataGetter.GetDictData<int>(unitData, "unit_aps");
		data.DanganCharge	= DataGetter.GetDictData<int>(unitData, "unit_shot_charge");

		// Both skill levels are optional. When a key is absent, the matching field keeps whatever
		// UserUnitListData was created with.
		if(unitData.ContainsKey("leader_skill_lv") == true)
			data.ActiveSkillLevel	= DataGetter.GetDictData<int>(unitData, "leader_skill_lv");

		if(unitData.ContainsKey("ability_lv") == true)
			data.PassiveSkillLevel	= DataGetter.GetDictData<int>(unitData, "ability_lv");

		return data;
	}

	/// <summary>
	/// False until OnSuccess has built and passed on the quest data.
	/// </summary>
	bool		m_isFinishParse = false;
	public bool isFinishParse { get { return m_isFinishParse; } private set { m_isFinishParse = value; } }

	
	/// <summary>
	/// Keyed by mst_apear_enemy_id and filled by CreateDetailData. Every parsed DataEnemy takes its
	/// parameters from here.
	/// </summary>
	Dictionary<int, AppearEnemyData>	m_dictEnemy = new Dictionary<int, AppearEnemyData>();
	/// <summary>
	/// Recreates the dictionary if the field has been set to null, so callers always get an
	/// instance.
	/// </summary>
	public Dictionary<int, AppearEnemyData> enemyDict { get { if(m_dictEnemy == null) m_dictEnemy = new Dictionary<int, AppearEnemyData>(); return m_dictEnemy; } }

	/// <summary>
	/// 敵概要データ生成
	/// </summary>
	/// <param name="detailList"></param>
	void CreateDetailData(List<object> detailList)
	{
		// Dictionary.Add throws on a duplicate key, so each appear-enemy id must occur only once
		// in the detail list.
		for(int i = 0; i < detailList.Count; ++i)
		{
			Dictionary<string, object> dict = detailList[i] as Dictionary<string, object>;

			AppearEnemyData data = new AppearEnemyData(dict);

			m_dictEnemy.Add(data.mst_apear_enemy_id, data);
		}
	}

	/// <summary>
	/// 敵ライン生成
	/// </summary>
	/// <param name="list"></param>
	/// <returns></returns>
	List<List<DataEnemy> > ParseEnemyLineData(List<object> list)
	{
		List<List<DataEnemy> > enemy_data_list = new List<List<DataEnemy> >();

		for(int i = 0; i < list.Count; ++i)
		{
			List<object> data = list[i] as List<object>;
			enemy_data_list.Add(ParseEnemyListData(data, i));
		}

		return enemy_data_list;
	}

	/// <summary>
	/// 敵データ生成
	/// </summary>
	/// <param name="list"></param>
	/// <returns></returns>
	List<DataEnemy> ParseEnemyListData(List<object> list, int i = -1)
	{
		List<DataEnemy> enemy_data_list = new List<DataEnemy>();
		// Named i2 so it does not shadow the parameter i, which is the line index stamped on every
		// enemy.
		for(int i2 = 0; i2 < list.Count; ++i2)
		{
			Dictionary<string, object> dict = list[i2] as Dictionary<string, object>;

			DataEnemy enemy = GenerateDataEnemy(dict);
			enemy.setAppearTime(i);	// 出現した時間を保持しておく

			// The indexer throws KeyNotFoundException when the enemy's id was not in
			// enemy_detail_list.
			enemy.setParam(m_dictEnemy[enemy.MstApearEnemyId]);

			enemy_data_list.Add(enemy);
		}

		return enemy_data_list;
	}

	/// <summary>
	/// DataEnemy生成
	/// </summary>
	/// <param name="dict"></param>
	/// <returns></returns>
	DataEnemy GenerateDataEnemy(Dictionary<string, object> dict)
	{
		DataEnemy data = new DataEnemy();

		data.MstApearEnemyId = DataGetter.GetDictData<int>(dict, "mst_apear_enemy_id", true);
		data.KeyenemyFlag = DataGetter.GetDictData<int>(dict, "keyenemy_flag", true);

		// The rare flag is optional per enemy; when it is missing, the enemy is treated as not
		// rare (0).
		if (dict.ContainsKey("rare_enemy_flag") == true)
			data.RareEnemyFlag = DataGetter.GetDictData<int>(dict, "rare_enemy_flag", true);
		else
			data.RareEnemyFlag = 0;

		data.TreasureBoxDropCd = DataGetter.GetDictData<int>(dict, "treasure_box_drop_cd", true);

		return data;
	}

	/// <summary>
	/// DataPrincess生成
	/// </summary>
	/// <param name="dict"></param>
	/// <returns></returns>
	DataPrincess GenerateDataPrincess(Dictionary<string, object> dict)
	{
		// The princess's stats go into the nested Data object, and the accessory id goes on the
		// princess itself.
		DataPrincess data = new DataPrincess();

		data.Data.Hp	= DataGetter.GetDictData<int>(dict, "princess_hp", true);
		data.Data.Atk	= DataGetter.GetDictData<int>(dict, "princess_atk", true);
		data.Data.Def	= DataGetter.GetDictData<int>(dict, "princess_def", true);
		data.Data.Cure	= DataGetter.GetDictData<int>(dict, "princess_cure", true);

		data.AccessoryId = DataGetter.GetDictData<int>(dict, "mst_accessory_id", true);

		return data;
	}
}
