/*
 * Starts a quest on the server and turns the reply into the battle setup. Run sends the deck, the
 * quest and the player's current level, experience, potion and currency values. The base request
 * hands back retry data through OnSetRth, which writes it to a cache file; RestartQuest can later
 * reload that file, put the stored values back on the player data and send the same request again.
 * On success the reply's enemy details are indexed first, then enemy lines, bosses, party,
 * princess and event data are built into a QuestGameData handed to the scene manager under
 * "StartData". On failure the cache is removed, and one error code leads to recovery prompts
 * instead of the default handling.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class NetworkAPI_QuestStart : NetworkAPI_Base
{
	/// <summary>
	/// Enemy details from the reply's enemy_detail_list, keyed by appear-enemy id. CreateDetailData
	/// fills it and ParseEnemyListData reads it, so it must be filled before any enemy list is
	/// parsed. Dictionary.Add throws on a duplicate id.
	/// </summary>
	private Dictionary<int, AppearEnemyData> m_dictEnemy = new Dictionary<int, AppearEnemyData>();
	/// <summary>
	/// Created on first need in OnError and kept for later prompts.
	/// </summary>
	private NetworkAPI_UserRecoveryAction m_recoveryProc;

    /// <summary>
    /// Set false at the start of Run and true only as the last step of OnSuccess, after StartData
    /// has been stored, so it tells when the parsed quest data is ready.
    /// </summary>
    public bool isFinishParse { get; private set; }

	/// <summary>
	/// rth and showIndicator are passed through to the base Run. RestartQuest calls this with the
	/// cached rth and with showIndicator false.
	/// </summary>
	public void Run( int questId, int partyIdx, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError, string rth = null, bool showIndicator = true)
	{
        this.isFinishParse = false;

		Hashtable param = new Hashtable();
		// Deck number 0 is sent as deck 1.
		if( partyIdx == 0 )
		{
			partyIdx = 1;
		}
		param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		param["user_deck_no"] = partyIdx;
		param["mst_quest_id"] = questId;
		param["usr_user_level"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level;
		param["usr_user_exp"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Exp;
		param["usr_user_potionMaxExp"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PotionMaxExp;
		param["usr_user_potionExp"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PotionExp;
		param["usr_user_moon"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon();
		param["usr_user_orb"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb();
		// A normal start saves the player's core data. A restart skips it, because RestartQuest
		// has just put the cached values back on the player data.
		if( isRestart == false )
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SaveUserCoreData();
		}
		// Cleared here so that only the Run started from RestartQuest sees the restart flag.
		isRestart = false;
        // OnSetRth is handed to the base request as a callback. When the base request calls it, it
        // saves the base class retry data.
        Run(param, false, onSuccess, onError, showIndicator, string.Empty, rth, new System.Action<string>(OnSetRth), true, false, false);

        // This is a different file from the restart cache written by Save. It is removed after the
        // request has been issued.
        string path = Util.MakeDocumentPath(OokamiConst.QUEST_SAVE_FILE_NAME);
        if (FileManager.IsFileExists(path) == true)
        {
            FileManager.DeleteFile(path);
        }
	}

    private void OnSetRth(string rth)
    {
        // Writes the base class retry data as a JSON string to the restart cache that RestartQuest
        // reads back.
        Save(m_retryData.ToJsonStringParam());
    }

    /// <summary>
    /// Write errors and completion are not reported to the caller.
    /// </summary>
    private static void Save(string str)
    {
        string path = Util.MakeDocumentPath(OokamiConst.QUESTSTART_SAVE_FILE_NAME);
        FileManager.Write(
            path,
            (FileIO.IFileWriter writer) =>
            {
                writer.Write(str);
            },
            (FileIO.eError error) =>
            {
            },
            () =>
            {
            }, false);
    }

    /// <summary>
    /// Static and shared by all instances. RestartQuest sets it, and the next Run reads and clears
    /// it.
    /// </summary>
    private static bool isRestart = false;
    /// <summary>
    /// クエスト再挑戦を行う
    /// </summary>
    public static bool RestartQuest(System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        isRestart = true;
        string path = Util.MakeDocumentPath(OokamiConst.QUESTSTART_SAVE_FILE_NAME);
        if (FileIO.IsFileExists(path) == false) 
        {
            return false;
        }

        bool isFailed = false;
        string jsonString = string.Empty;
        // The reader callback fills jsonString, and the error callback sets isFailed.
        FileManager.Read(
            path,
            (FileIO.IFileReader reader) =>
            {
                jsonString = reader.ReadToEnd();
            },
            (FileIO.eError error) =>
            {
                isFailed = true;
            },
            () =>
            {
            }, false);
        if (isFailed)
        {
            return false;
        }

        // The cache must hold a JSON object; any other content returns false.
        Dictionary<string, object> param = Json.Deserialize(jsonString) as Dictionary<string, object>;
        if (param == null) { return false; }

        // Each key below is required. The first missing one returns false, but values restored
        // before it stay on the player data. For example, a cache without usr_user_orb returns
        // false after the deck, level, exp, potion and moon values have already been set.
        int deckNo;
        if (param.ContainsKey("user_deck_no"))
        {
            deckNo = DataGetter.GetDictData<int>(param, "user_deck_no", false);
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CurrentDeckNo = deckNo;
        }
        else
        {
            return false;
        }
        int questId;
        if (param.ContainsKey("mst_quest_id"))
        {
            questId = DataGetter.GetDictData<int>(param, "mst_quest_id", false);
        }
        else
        {
            return false;
        }
        if (param.ContainsKey("usr_user_level"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level = DataGetter.GetDictData<int>(param, "usr_user_level", false);
        }
        else
        {
            return false;
        }
        if (param.ContainsKey("usr_user_exp"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Exp = DataGetter.GetDictData<int>(param, "usr_user_exp", false);
        }
        else
        {
            return false;
        }
        if (param.ContainsKey("usr_user_potionMaxExp"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetPotionMaxExp(DataGetter.GetDictData<int>(param, "usr_user_potionMaxExp", false));
        }
        else
        {
            return false;
        }
        if (param.ContainsKey("usr_user_potionExp"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PotionExp = DataGetter.GetDictData<int>(param, "usr_user_potionExp", false);
        }
        else
        {
            return false;
        }
        if (param.ContainsKey("usr_user_moon"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetMoon(DataGetter.GetDictData<int>(param, "usr_user_moon", false));
        }
        else
        {
            return false;
        }
        if (param.ContainsKey("usr_user_orb"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetOrb(DataGetter.GetDictData<int>(param, "usr_user_orb", false));
        }
        else
        {
            return false;
        }

        string rth = null;
        if (param.ContainsKey("rth"))
        {
            rth = DataGetter.GetDictData<string>(param, "rth", false);
        }
        else
        {
            return false;
        }

        // A new instance is used, so its m_dictEnemy starts empty. Returns true once the request
        // has been started, not when it succeeds.
        NetworkAPI_QuestStart api = new NetworkAPI_QuestStart();
        api.Run(questId, deckNo, onSuccess, onError, rth, false);
        return true;
    }

    /// <summary>
    /// Removes only the restart cache; OnError calls it on every failed start.
    /// </summary>
    public static void DeleteRestartCache()
    {
        string path = Util.MakeDocumentPath(OokamiConst.QUESTSTART_SAVE_FILE_NAME);
        if (FileIO.IsFileExists(path))
        {
            FileManager.DeleteFile(path);
        }
    }

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "quest/start" );
	}

	protected override void OnSuccess(ResponseData resData)
	{
		// mst_quest_id, line_span and no_continue_flag are read without a presence check. The
		// optional keys below default to empty text or 0.
		Dictionary<string, object> resultData = resData.GetResult();
		int questId = DataGetter.GetDictData<int>( resultData, "mst_quest_id" );
		int lineSpanTime = DataGetter.GetDictData<int>( resultData, "line_span" );
		int clearFlag;
		int noContinueFlag = DataGetter.GetDictData<int>( resultData, "no_continue_flag" );

		string rareBossTitle = string.Empty;
		if( resultData.ContainsKey("rare_boss_title") == true )
		{
			rareBossTitle = DataGetter.GetDictData<string>( resultData, "rare_boss_title" );
		}
		string rareBossMessage = string.Empty;
		if( resultData.ContainsKey("rare_boss_message") == true )
		{
			rareBossMessage = DataGetter.GetDictData<string>( resultData, "rare_boss_message" );
		}
		if( resultData.ContainsKey("quest_clear_flag") == true ){
			clearFlag = DataGetter.GetDictData<int>( resultData, "quest_clear_flag" );
		} else {
			clearFlag = 0;
		}
		int maxEnemy;
		if( resultData.ContainsKey("max_display_enemy_count") == true ){
			maxEnemy = DataGetter.GetDictData<int>( resultData, "max_display_enemy_count" );
		} else {
			maxEnemy = 0;
		}

		// Must run before the enemy lists below, because those look up each enemy's details in
		// m_dictEnemy.
		CreateDetailData(DataGetter.GetDictData<List<object>>( resultData, "enemy_detail_list" ));

		// Line lists pass each line's index as appear time; the single boss and rare boss lists
		// use -1.
		List<List<DataEnemy>> enemyLineData = ParseEnemyLineData(DataGetter.GetDictData<List<object>>( resultData, "enemy_line_list" ));
		List<DataEnemy> bossData = ParseEnemyListData(DataGetter.GetDictData<List<object>>( resultData, "boss_enemy_data" ), -1);
		List<List<DataEnemy>> bossLine = ParseEnemyLineData(DataGetter.GetDictData<List<object>>( resultData, "boss_enemy_line_list" ));
		List<DataEnemy> rareBossData = ParseEnemyListData(DataGetter.GetDictData<List<object>>( resultData, "rare_boss_enemy_data" ), -1);
		List<List<DataEnemy>> rareBossLine = ParseEnemyLineData(DataGetter.GetDictData<List<object>>( resultData, "rare_boss_enemy_line_list" ));

		UserParty leaderParty = new UserParty(-999);
		Dictionary<string, object> deckData = DataGetter.GetDictData<Dictionary<string, object>>( resultData, "user_deck_data" );
		leaderParty.SetLeader(
			ParseUnit(DataGetter.GetDictData<Dictionary<string,object>>( deckData, "leader_unit_data" ))
		);
		// The leader is required. Wall units come from unit_data1 to unit_data5 into slots 0 to 4,
		// and a missing key leaves its slot unset, so gaps are allowed.
		for( int i=0; i<5; i++ )
		{
			string key = "unit_data" + (i+1);
			if( deckData.ContainsKey( key ) == true )
			{
				leaderParty.SetWallUnit(ParseUnit( DataGetter.GetDictData<Dictionary<string,object>>( deckData, key ) ), i);
			}
		}
		// Bullet units are read from shot_unit_data1 upward and stop at the first missing key. idx
		// is incremented before SetBulletUnit, so shot_unit_data1 goes to index 1. With keys 1, 2
		// and 4, units go to indexes 1 and 2 and key 4 is never read.
		int idx = 0;
		while(true)
		{
			string key = "shot_unit_data" + (idx+1);
			if( deckData.ContainsKey( key ) == true )
			{
				++idx;
				leaderParty.SetBulletUnit(ParseUnit( DataGetter.GetDictData<Dictionary<string,object>>( deckData, key ) ), idx, false);
			}else{
				break;
			}
		}

		DataPrincess princessData = GenerateDataPrincess( DataGetter.GetDictData<Dictionary<string, object>>(resultData, "princess_data") );

        // ex_event_data is optional; without it the quest data gets null.
        NuboboData nuboboData = null;
        if (resultData.ContainsKey("ex_event_data") == true)
        {
            nuboboData = new NuboboData(DataGetter.GetDictData<Dictionary<string, object>>(resultData, "ex_event_data"));
        }
        // Both times default to 0 when missing.
        int limitTime = 0;
        if (resultData.ContainsKey("limit_time") == true)
        {
            limitTime = DataGetter.GetDictData<int>(resultData, "limit_time");
        }
        int addLimitTime = 0;
        if (resultData.ContainsKey("add_continue_time") == true)
        {
            addLimitTime = DataGetter.GetDictData<int>(resultData, "add_continue_time");
        }
        QuestGameData questData = new QuestGameData(
			questId, lineSpanTime, clearFlag, noContinueFlag, maxEnemy, rareBossTitle, rareBossMessage,
			enemyLineData, bossLine, bossData, rareBossLine, rareBossData, 
			leaderParty, princessData, nuboboData, limitTime, addLimitTime);

		// The master epilogue id is copied only when it is above 0; otherwise questData keeps what
		// its constructor set.
		MasterQuest.MasterQuestData mstQuest = MasterBase<MasterQuest, MasterQuest.MasterQuestData>.Get(questId.ToString());
		if (mstQuest.epilogue_id > 0)
		{
			questData.epilogueId = mstQuest.epilogue_id;
		}

        // Passes the finished data on to the scene change under the StartData key.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("StartData", questData);
        this.isFinishParse = true;
	}

	protected override void OnError(ResponseData resData)
	{
        // The restart cache is dropped on any error, before the error code is checked.
        DeleteRestartCache();
		if( resData.m_resCode == NetworkAPI_BaseErrorConst.ERROR_112 ){ // クエスト開始時に回収した行動力がMax値以上になる場合のエラー
			List<UserItemData> items = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetPotionListData();
			// Sorted by SortNo, highest first (b minus a).
			items.Sort((UserItemData a, UserItemData b) => { return b.SortNo - a.SortNo; } );
			UserItemData useItem = null;
			// Takes the first item that is usable, shown and has a count above 0. The scan ends at
			// the first item lacking either flag, so later items are not considered even if they
			// qualify. With sort numbers 30, 20 and 10, where 30 has count 0 and 20 is hidden, no
			// item is chosen.
			for( int i=0; i<items.Count; ++i )
			{
				UserItemData data = items[i];
				if( data.m_Mastar.use_flag == true && data.m_Mastar.show_flag == true )
				{
					if( data.m_ItemCount > 0 )
					{
						useItem = data;
						break;
					}
				}else{
					break;
				}
			}
			// With no potion to offer: if IsConsumeOrbAndMoon is false, the moon shop popup opens
			// and nothing else happens; otherwise a paid recovery is offered.
			if( useItem == null )
			{
				if(SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon() == false)
				{
				    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
				    return;
				}

				string cost = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
				string message;
				// The compounding text is used when the current currency code is OrbAndMoon.
				if (SingletonMonoBehaviour<PlayerManager>.Instance.GetCurrentCd() == OokamiConst.eCurrencyCd.OrbAndMoon)
				{
					message = string.Format(TextGetter.Get("PopupMessage_ConfirmRecoveryActionPointCompounding"), cost);
				}
				else
				{
					message = string.Format(TextGetter.Get("PopupMessage_ConfirmRecoveryActionPoint"), cost);
				}
				if (m_recoveryProc == null)
				{
					m_recoveryProc = new NetworkAPI_UserRecoveryAction();
				}
				// Choosing yes runs the recovery request held in m_recoveryProc.
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupMessage_Recovery_AP_Title"), message, () =>
				{
					m_recoveryProc.Run();
					return true;
				}, BaseDialog.eTextAnchor.Center);
			}else{
				// A potion was found, so the item dialog opens for it with a quantity argument of
				// 1.
				SingletonMonoBehaviour<PlayerManager>.Instance.ShowUseItemDialog(useItem, null, 1, false);
			}
		}else{
			// Every other error code goes to the default handling.
			base.OnError(resData);
		}
	}

	/// <summary>
	/// Required unit fields are read directly. leader_skill_lv and ability_lv are optional and keep
	/// the new object's default values when missing.
	/// </summary>
	private UserUnitListData ParseUnit( Dictionary<string, object> unitData )
	{
		UserUnitListData unit = new UserUnitListData();
		unit.UserUnitId = DataGetter.GetDictData<int>(unitData, "usr_user_unit_id");
		unit.UnitId = DataGetter.GetDictData<int>(unitData, "mst_unit_id");
		unit.Level = DataGetter.GetDictData<int>(unitData, "user_unit_lv");
        unit.LimitLevel = DataGetter.GetDictData<int>(unitData, "user_unit_limit_lv");
		unit.Exp = DataGetter.GetDictData<int>(unitData, "user_unit_exp");
		unit.Hp = DataGetter.GetDictData<int>(unitData, "user_unit_hp");
		unit.Atk = DataGetter.GetDictData<int>(unitData, "user_unit_atk");
		unit.Def = DataGetter.GetDictData<int>(unitData, "user_unit_def");
		unit.Cure = DataGetter.GetDictData<int>(unitData, "user_unit_cure");
		unit.Aps = DataGetter.GetDictData<int>(unitData, "unit_aps");
		unit.DanganCharge = DataGetter.GetDictData<int>(unitData, "unit_shot_charge");
		unit.MstArcanaId = DataGetter.GetDictData<int>(unitData, "mst_arcana_id");
        unit.userCoreId1 = DataGetter.GetDictData<int>(unitData, "usr_user_core_id1");
		unit.userCoreId2 = DataGetter.GetDictData<int>(unitData, "usr_user_core_id2");

        if (unitData.ContainsKey("leader_skill_lv") == true)
        {
            unit.ActiveSkillLevel = DataGetter.GetDictData<int>(unitData, "leader_skill_lv");
        }

        if (unitData.ContainsKey("ability_lv") == true)
        {
            unit.PassiveSkillLevel = DataGetter.GetDictData<int>(unitData, "ability_lv");
        }

		return unit;
	}

	/// <summary>
	/// Each entry is expected to be an object and is stored under its mst_apear_enemy_id.
	/// </summary>
	private void CreateDetailData( List<object> detailList )
	{
		for( int i=0; i<detailList.Count; i++ )
		{
			Dictionary<string, object> detail = detailList[i] as Dictionary<string, object>;
			AppearEnemyData aed = new AppearEnemyData(detail);

			m_dictEnemy.Add(aed.mst_apear_enemy_id, aed);
		}
	}

	private List<List<DataEnemy>> ParseEnemyLineData( List<object> list )
	{
		List<List<DataEnemy>> lineData = new List<List<DataEnemy>>();
		for( int i=0; i<list.Count; i++ )
		{
			// Each line's position becomes the appear time of its enemies; with three lines,
			// enemies of the third get 2.
			List<object> line = list[i] as List<object>;
			lineData.Add(ParseEnemyListData(line, i));
		}
		return lineData;
	}

	private List<DataEnemy> ParseEnemyListData( List<object> list, int i = -1 )
	{
		List<DataEnemy> lines = new List<DataEnemy>();
		for( int j=0; j<list.Count; ++j )
		{
			Dictionary<string, object> dict = list[j] as Dictionary<string, object>;
			DataEnemy data = GenerateDataEnemy(dict);
			data.setAppearTime(i);
			// The indexer throws if this enemy's id was not in enemy_detail_list.
			data.setParam( m_dictEnemy[data.MstApearEnemyId] );
			lines.Add(data);
		}
		return lines;
	}

	/// <summary>
	/// rare_enemy_flag, treasure_box_class_id, hunt_effect, dummy_flag and apear_delay are
	/// optional; the other keys are required.
	/// </summary>
	private DataEnemy GenerateDataEnemy(Dictionary<string, object> dict)
	{
		DataEnemy data = new DataEnemy();
		data.MstApearEnemyId = DataGetter.GetDictData<int>(dict, "mst_apear_enemy_id", true);
		data.KeyenemyFlag = DataGetter.GetDictData<int>(dict, "keyenemy_flag", true);
		if( dict.ContainsKey( "rare_enemy_flag" ) == true ){
			data.RareEnemyFlag = DataGetter.GetDictData<int>(dict, "rare_enemy_flag", true);
		}else{
			data.RareEnemyFlag = 0;
		}
		data.TreasureBoxDropCd = DataGetter.GetDictData<int>(dict, "treasure_box_drop_cd", true);
        if (dict.ContainsKey("treasure_box_class_id"))
        {
            data.TreasureBoxDropId = DataGetter.GetDictData<int>(dict, "treasure_box_class_id", true);
        }
        if (dict.ContainsKey("hunt_effect")) {
            data.Hide_obj_effect = DataGetter.GetDictData<string>(dict, "hunt_effect");
        } else {
            data.Hide_obj_effect = string.Empty;
        }

		// ダミー敵判定
		if( dict.ContainsKey( "dummy_flag" ) == true ){
			// Only the value 1 marks a dummy; 0 or any other number gives false.
			data.Dummy_flag = DataGetter.GetDictData<int>(dict, "dummy_flag") == 1;
		}else{
			data.Dummy_flag = false;
		}

		// 出現開始遅延時間（マスタに設定値がない場合は強制的に0を代入する）	※例外時処理	
		if( dict.ContainsKey( "apear_delay" ) == true ){
			data.Apear_delay = DataGetter.GetDictData<int>(dict, "apear_delay");
		}else{
			data.Apear_delay = 0;
		}
		return data;
	}

	/// <summary>
	/// Reads the princess stats into Data, plus the accessory id. All five keys are read without a
	/// presence check.
	/// </summary>
	private DataPrincess GenerateDataPrincess(Dictionary<string, object> dict)
	{
		DataPrincess data = new DataPrincess();
		data.Data.Hp = DataGetter.GetDictData<int>(dict, "princess_hp", true);
		data.Data.Atk = DataGetter.GetDictData<int>(dict, "princess_atk", true);
		data.Data.Def = DataGetter.GetDictData<int>(dict, "princess_def", true);
		data.Data.Cure = DataGetter.GetDictData<int>(dict, "princess_cure", true);
		data.AccessoryId = DataGetter.GetDictData<int>(dict, "mst_accessory_id", true);
		return data;
	}
}
