/*
 * Starts a raid on the server, turns the response into a QuestGameData for the scene manager, and
 * keeps a file so an interrupted start can be sent again. Run calls the base request with
 * OnSetRth, which writes the retry data through Save. RestartRaidQuest reads that file back,
 * restores the values it needs and runs a fresh instance, while GetIsRaid only checks the file's
 * quest_type. OnSuccess fills m_dictEnemy before it parses any enemy list, because each parse
 * looks its entries up there. The static isRestart flag carries the restart state from
 * RestartRaidQuest into the next Run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAPI_RaidStart : NetworkAPI_Base{
    /// <summary>
    /// Keyed by mst_apear_enemy_id. CreateDetailData fills it, ParseEnemyListData reads from it,
    /// and nothing here clears it.
    /// </summary>
    private Dictionary<int, AppearEnemyData>	m_dictEnemy = new Dictionary<int, AppearEnemyData>();
	/// <summary> リカバリー時に使うProc. リカバリーが行われない場合nullです </summary>
	private NetworkAPI_UserRecoverySoul 		m_recoveryProc;
	/// <summary> リカバリ時に使うレイド難易度 </summary>
	public 		int 							m_nRaidLv;
	/// <summary> リカバリー時に使うレイドID </summary>
	public 		int 							m_MstRaidGroupId;
	/// <summary> リカバリー時に使うレイドボスID </summary>
	public 		long 							m_TrnRaidBossId;
	/// <summary> リカバリー終了時のコールバック </summary>
	public 		Action<NetworkAPI_Base>			m_RecoveryCallback;

	/// <summary> レイド復帰なのか、判定 </summary>
	private static bool 						isRestart = false;

	/// <summary> 取得できるユニット情報のソート用 </summary>
	private static readonly Comparison<UserItemData> RECOVERY_SOUL_SORT_FUNC = 
		( UserItemData a, UserItemData b ) => {
			// Subtracting a from b sorts by SortNo in descending order, so items with SortNo 3 and
			// 5 end up as 5 then 3.
			return b.SortNo - a.SortNo;
		};

	/// <summary>
	/// These no-op wait actions are passed to FileManager.Read and Write. The results come back
	/// only through the read and write callbacks.
	/// </summary>
	private static readonly Action WaitReading = () => {};
	private static readonly Action WaitWriting = () => {};
	
	/// <summary> クエストパース完了フラグ </summary>
	public bool isFinishParse{ get; private set; }
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "raid/start" );
	}
	
	/// <summary>
	/// Missing optional keys fall back to 0 or to empty strings. enemy_detail_list,
	/// boss_enemy_data, user_deck_data and princess_data are read without any presence check.
	/// </summary>
	protected override void OnSuccess( ResponseData resData )
	{
		Dictionary<string,object> result = resData.GetResult();
		
		//クエストデータ作成処理
		//==============================================================================
		
		//レスポンス
		int battleLogCount = 0;
		// For a raid start, log count and increment are always 0 and speed mode is always 1. Only
		// the response values below vary.
		int battleIncrement = 0;
		int clearFlag;
		int speedMode = 1;
		int max_display_enemy_count;
		// Both ids overwrite the public fields only when present. Otherwise the fields keep what
		// they already held, and either way they go into QuestGameData.
		if( result.ContainsKey( "mst_raid_group_id" ) ){
			m_MstRaidGroupId = DataGetter.GetDictDataIntZ( result, "mst_raid_group_id" );
		}
		if( result.ContainsKey( "trn_raid_boss_id" ) ){
			m_TrnRaidBossId = DataGetter.GetDictData<long>( result, "trn_raid_boss_id" );
		}
		string stageAssetName = string.Empty;
		string objectAssetName = string.Empty;
		string bgAssetName = string.Empty;
		if( result.ContainsKey( "stage_asset_name" ) ){
			stageAssetName = DataGetter.GetDictData<string>( result, "stage_asset_name" );
		}
		if( result.ContainsKey( "object_asset_name" ) ){
			objectAssetName = DataGetter.GetDictData<string>( result, "object_asset_name" );
		}
		if( result.ContainsKey( "bg_asset_name" ) ){
			bgAssetName = DataGetter.GetDictData<string>( result, "bg_asset_name" );
		}
		string rareBossTitle = string.Empty;
		if( result.ContainsKey( "rare_boss_title" ) ){
			rareBossTitle = DataGetter.GetDictData<string>( result, "rare_boss_title" );
		}
		string rareBossMessage = string.Empty;
		if( result.ContainsKey( "rare_boss_message" ) ){
			rareBossMessage = DataGetter.GetDictData<string>( result, "rare_boss_message" );
		}
		if( result.ContainsKey( "quest_clear_flag" ) ){
			clearFlag = DataGetter.GetDictData<int>( result, "quest_clear_flag" );
		}else{
			clearFlag = 0;
		}
		if( result.ContainsKey( "max_display_enemy_count" ) ){
			max_display_enemy_count = DataGetter.GetDictData<int>( result, "max_display_enemy_count" );
		}else{
			max_display_enemy_count = 0;
		}
		// Details must be loaded before any enemy list is parsed. ParseEnemyListData looks each
		// enemy up in m_dictEnemy, and an id with no detail entry throws KeyNotFoundException. A
		// repeated id in this list makes Dictionary.Add throw.
		List<object>	detailList = DataGetter.GetDictData<List<object>>( result, "enemy_detail_list" );
		CreateDetailData( detailList );
		
		//リクエストデータ
		List<List<DataEnemy>> battleLogList = new List<List<DataEnemy>>();
		// Line lists give one inner list per line, and each enemy's appear time is set to its line
		// index. The boss and rare boss single lists use -1 instead.
		if( result.ContainsKey("enemy_line_list" ) ){
			battleLogList = ParseEnemyLineData(DataGetter.GetDictData<List<object>>( result, "enemy_line_list" ));
		}
		List<DataEnemy> 			bossEnemyDataList       = ParseEnemyListData(DataGetter.GetDictData<List<object>>( result, "boss_enemy_data" ), -1);

		List<List<DataEnemy>> bossLog = new List<List<DataEnemy>>();
		if( result.ContainsKey( "boss_enemy_line_list" ) ){
			bossLog = ParseEnemyLineData( DataGetter.GetDictData<List<object>>( result, "boss_enemy_line_list" ) );
		}
		List<DataEnemy> 			rareBossEnemyDataList       = new List<DataEnemy>();
		if( result.ContainsKey( "rare_boss_enemy_data" ) ){
			rareBossEnemyDataList = ParseEnemyListData(DataGetter.GetDictData<List<object>>( result, "rare_boss_enemy_data" ), -1);
		}
		List<List<DataEnemy>> rareBossLog = new List<List<DataEnemy>>();
		if( result.ContainsKey( "rare_boss_enemy_line_list" ) ){
			rareBossLog = ParseEnemyLineData( DataGetter.GetDictData<List<object>>( result, "rare_boss_enemy_line_list" ) );
		}

		//編成データ
		UserParty	deck	= new UserParty(-999);
		// The deck is built from user_deck_data. The leader comes first, then wall units from
		// unit_data1 to unit_data5 go into slots 0 to 4, and missing keys are skipped.
		Dictionary<string,object>	userDeckData	= DataGetter.GetDictData<Dictionary<string,object>>( result, "user_deck_data" );
		deck.SetLeader( ParseUnit( DataGetter.GetDictData<Dictionary<string,object>>( userDeckData, "leader_unit_data" ) ) );
		for( int i = 0; i < 5; ++i ){
			string	key		= "unit_data" +( i + 1 );
			if( userDeckData.ContainsKey( key ) ){
				deck.SetWallUnit( ParseUnit( DataGetter.GetDictData<Dictionary<string,object>>( userDeckData, key ) ), i );
			}
		}
		{
			// Shot units are read from shot_unit_data1 upward until the first missing key. Their
			// slots start at 1 because shotMax is raised before the call. For example, keys 1, 2
			// and 4 give two bullets in slots 1 and 2, and key 4 is never read.
			int shotMax = 0;
			while( true ){
				string	key	= "shot_unit_data" +( shotMax +1 );
				if( userDeckData.ContainsKey( key ) ){
					++shotMax;
					deck.SetBulletUnit( ParseUnit( DataGetter.GetDictData<Dictionary<string,object>>( userDeckData, key ) ), shotMax );
				}else{
					break;
				}
			}
		}

		//レガリア
		var dataPrincess = GenerateDataPrincess(DataGetter.GetDictData<Dictionary<string, object>>(result, "princess_data"));

		// ドッキングボーナス
		NuboboData						exEventData = null;
		// Without ex_event_data the NuboboData stays null. Limit time and added continue time
		// default to 0.
		if( result.ContainsKey( "ex_event_data" ) ){
			exEventData = new NuboboData( DataGetter.GetDictData<Dictionary<string,object>>( result, "ex_event_data" ) );
		}
		int timeLimit = 0;
		if( result.ContainsKey( "limit_time" ) ){
			timeLimit = DataGetter.GetDictData<int>( result, "limit_time" );
		}
		int addTime = 0;
		if( result.ContainsKey( "add_continue_time" ) ){
			addTime = DataGetter.GetDictData<int>( result, "add_continue_time" );
		}
		List<int> mstAbilityIdList = new List<int>();
		// The ids arrive as one comma-separated string. An entry that does not parse becomes 0,
		// because TryParse writes 0 on failure, so "12,x,7" gives 12, 0, 7. A null or empty string
		// leaves the list empty.
		if( result.ContainsKey( "strong_mst_ability_id" ) ){
			string str = DataGetter.GetDictData<string>( result, "strong_mst_ability_id" );
			if( !string.IsNullOrEmpty( str ) ){
				string[] strList = str.Split(',');
				for( int i = 0; i < strList.Length; i++ ){
					int id = 0;
					int.TryParse( strList[i], out id );
					mstAbilityIdList.Add( id );
				}
			}
		}
		int nAppearEffectCD = 0;//	3D出現エフェクトのCD保持
		if( result.ContainsKey( "appear_effect_cd" ) ){
			nAppearEffectCD = DataGetter.GetDictData<int>( result, "appear_effect_cd" );
		}
		// m_nRaidLv comes from the preceding Run call, not from the response.
		QuestGameData	questData	= new QuestGameData( battleLogCount, battleIncrement, clearFlag, speedMode, max_display_enemy_count,
		                                            rareBossTitle, rareBossMessage,
		                                            battleLogList, bossLog, bossEnemyDataList, rareBossLog, rareBossEnemyDataList,
		                                            deck, 
													dataPrincess,
		                                            exEventData, timeLimit, addTime,
		                                            m_MstRaidGroupId, m_TrnRaidBossId,
		                                            mstAbilityIdList,
		                                            m_nRaidLv, nAppearEffectCD, stageAssetName, objectAssetName, bgAssetName );
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "StartData", questData );
		// The flag is raised only after StartData is stored, so anyone polling it finds the
		// transfer data already in place.
		isFinishParse	= true;
	}
	
	/// <summary>
	/// For ERROR_154 the saved restart file is deleted and the player is offered recovery instead
	/// of the base error handling. The order is an owned recovery item first, then a paid confirm
	/// dialog, then a move to the shop. Codes 750 to 752 delete the file before the base handling,
	/// and all other codes go straight to the base handling.
	/// </summary>
	protected override void OnError( ResponseData resData )
	{
		if( resData.m_resCode == NetworkAPI_BaseErrorConst.ERROR_154 ){
			DeleteRestartCache();
			List<UserItemData> recoverySoulList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSoulListData();
			// After the descending sort, the loop takes the first item whose count is above 0. It
			// stops at the first entry whose master is not both usable and shown, so nothing after
			// that entry is considered.
			recoverySoulList.Sort( RECOVERY_SOUL_SORT_FUNC );
			UserItemData potionItem = null;
			for(int i = 0; i < recoverySoulList.Count; i++ ){
				UserItemData item = recoverySoulList[ i ];
				if( item.m_Mastar.use_flag && item.m_Mastar.show_flag )
				{
					if( 0 < item.m_ItemCount )
					{
						potionItem = item;
						break;
					}
				}
				else
				{
					break;
				}
			}

			// With no usable item, IsConsumeOrbAndMoon decides between the shop popup and the paid
			// recovery dialog.
			if( potionItem == null )
			{
				if( !SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon() ) 
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
				}
				else
				{
					string currentCost = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
					string message;
					// The compounding text is used when the current currency cd is OrbAndMoon.
					// Both formats take the cost message as their single argument.
					if ( SingletonMonoBehaviour<PlayerManager>.Instance.GetCurrentCd() == OokamiConst.eCurrencyCd.OrbAndMoon ){
						message = string.Format( TextGetter.Get( "PopupMessage_ConfirmRecoverySoulPointCompounding" ), currentCost );
					}
					else
					{
						message = string.Format( TextGetter.Get( "PopupMessage_ConfirmRecoverySoulPoint" ), currentCost );
					}
					// The recovery proc is created once per instance and reused if this error
					// comes again.
					if ( m_recoveryProc == null ){
						m_recoveryProc = new NetworkAPI_UserRecoverySoul();
					}
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
						TextGetter.Get( "PopupMessage_Recovery_SP_Title" ),
						message,
						() => { 
							// The check runs again when Yes is pressed, so a balance change while
							// the dialog is open leads to the shop instead of the recovery
							// request.
							if ( !SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon() ) 
							{
								SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
								return true;
							}
							m_recoveryProc.Run( m_RecoveryCallback );
							return true;
						},
						BaseDialog.eTextAnchor.Center );
				}
			}
			else
			{
				// The item path passes a count of 1 and the same recovery callback that the
				// currency path uses.
				SingletonMonoBehaviour<PlayerManager>.Instance.ShowUseItemDialog( potionItem, m_RecoveryCallback, 1 );
			}
		}
		else
		{
			if( resData.m_resCode == NetworkAPI_BaseErrorConst.ERROR_750
				|| resData.m_resCode == NetworkAPI_BaseErrorConst.ERROR_751
				|| resData.m_resCode == NetworkAPI_BaseErrorConst.ERROR_752 )
			{
				DeleteRestartCache();
			}
			base.OnError( resData );
		}

	}

	/// <summary>
	/// 通常バトルのクエスト開始API
	/// </summary>
	public void Run( int raid_lv, int user_deco_no, bool normal_attack, int mst_raid_group_id,
					long trn_raid_boss_id, Action<NetworkAPI_Base> onSuccessCallback, Action<NetworkAPI_Base> onErrorCallback,
					Action<NetworkAPI_Base> recovery_callback = null,
					bool showIndicator = true, string rth = null ) 
	{
		// The raid level and recovery callback are stored first, because OnSuccess and OnError
		// read them when the response comes back.
		m_nRaidLv		= raid_lv;
		m_RecoveryCallback = recovery_callback;
		
		Hashtable query = new Hashtable();
		query["usr_user_id"]		= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		query["user_deck_no"]       = user_deco_no;
		// attack_type is 1 for a normal attack and 2 otherwise, and RestartRaidQuest maps it back
		// by testing for 1. quest_type 1 is the value GetIsRaid looks for.
		query["attack_type"]        = normal_attack ? 1 : 2;
		query["mst_raid_group_id"]  = mst_raid_group_id;
		query["trn_raid_boss_id"]   = trn_raid_boss_id;
		query["nRaidLv"]        	= m_nRaidLv;
		query["quest_type"]         = 1;// 1:レイド
		// This direct cast throws if "ReturnRaidMainIndex" is missing or not an int. It stays for the raid main, which reads it back on return.
		query["ReturnRaidMainIndex"] = ( int )SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "ReturnRaidMainIndex", false );
		
		//	礼装データを保存する
		if ( !isRestart ) {
			// A restart skips saving core data. The flag is then cleared, so the next regular
			// start saves again.
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SaveUserCoreData();
		}
		isRestart = false;
		
		//クエスト本体
		Run( query, false, onSuccessCallback, onErrorCallback, showIndicator, string.Empty, rth, OnSetRth, true, false, false );
		

		// ユーザーのクエスト障害用のバックアップファイルをクエスト開始同時に削除します
		{
			// The quest backup file is removed right after the request is issued. The restart file
			// written by OnSetRth is a separate file.
			string savePath = Util.MakeDocumentPath( OokamiConst.QUEST_SAVE_FILE_NAME );
			if( FileManager.IsFileExists( savePath ) )
			{
				FileManager.DeleteFile( savePath );
			}
		}
	}
	
	/// <summary>
	/// Called by the base request with the rth. It ignores the argument and saves m_retryData as
	/// JSON. RestartRaidQuest later needs this JSON to hold the query keys and rth, or it gives up.
	/// </summary>
	private void OnSetRth(string rth)
	{
		Save( m_retryData.ToJsonStringParam() );
	}
	
	/// <summary>
	/// Writes the string to the quest start save file. Write errors are dropped, and WaitWriting
	/// does nothing.
	/// </summary>
	private static void Save( string str )
	{
		string filePath = Util.MakeDocumentPath( OokamiConst.QUESTSTART_SAVE_FILE_NAME );
		
		FileManager.Write(
			filePath,
			( FileIO.IFileWriter writer ) => {
				writer.Write(str);
			},
			( FileIO.eError error ) => { },
			WaitWriting,
			false
			);
	}
	
	/// <summary>
	/// 前回のレイド復帰用に使われた定時送信情報を削除
	/// 復帰しなくなったタイミングで消すことで
	/// 復帰を行った時以外に消したいとみられる行為をした際に消す(クエスト開始画面から一度戻るなど)
	/// </summary>
	public static void DeleteRestartCache()
	{
		// Existence is checked first, so calling this with no saved file does nothing.
		string filePath = Util.MakeDocumentPath( OokamiConst.QUESTSTART_SAVE_FILE_NAME );
		if( FileIO.IsFileExists( filePath ) )
		{
			FileManager.DeleteFile( filePath );
		}
	}
	
	/// <summary>
	/// 障害時に行くことになるクエスト復帰処理
	/// 送信に失敗した場合falseを返します
	/// </summary>
	public static bool RestartRaidQuest( Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		// The flag is raised before any check, so even a false return leaves it set until the next
		// Run clears it.
		isRestart = true;
		string	filePath	= Util.MakeDocumentPath( OokamiConst.QUESTSTART_SAVE_FILE_NAME );
		if( !FileIO.IsFileExists( filePath ) ){
			return false;
		}

		// failed and result are filled inside the callbacks and checked straight after Read
		// returns.
		bool failed = false;
		string result = string.Empty;
		FileManager.Read(
			filePath,
			( FileIO.IFileReader reader ) => {
				result = reader.ReadToEnd();
			},
			( FileIO.eError error ) => {
				failed = true;
			},
			WaitReading,
			false
			);
		
		if( failed ){
			return false;
		}
		
		// Anything that is not a JSON object is treated as a broken save, and so is any missing
		// key below. Either case returns false without sending.
		Dictionary<string, object> resData = MiniJSON.Json.Deserialize( result ) as Dictionary<string, object>;
		if( resData == null ){
			return false;
		}
		
		//データdictのkeyを見ると、壊れたセーブデータかを判別する
		int user_deck_no;
		if( resData.ContainsKey("user_deck_no") )
		{
			user_deck_no	= DataGetter.GetDictData<int>( resData, "user_deck_no" );
			// The deck number is stored on the player data before the other keys are checked, so
			// it stays changed even if a later key is missing.
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CurrentRaidDeckNo = user_deck_no;
		}else{
			return false;
		}
		
		bool isNormal;
		if( resData.ContainsKey( "attack_type" ) ){
			isNormal = ( DataGetter.GetDictData<int>( resData, "attack_type" ) == 1 );
		}else{
			return false;
		}
		
		int mstRaidGroupId;
		if( resData.ContainsKey("mst_raid_group_id") ){
			mstRaidGroupId = DataGetter.GetDictData<int>( resData, "mst_raid_group_id" );
		}else{
			return false;
		}

		int trn_raid_boss_id;
		if( resData.ContainsKey("trn_raid_boss_id") ){
			trn_raid_boss_id = DataGetter.GetDictData<int>( resData, "trn_raid_boss_id" );
		}else{
			return false;
		}
		
		int nRaidTime;
		if( resData.ContainsKey("nRaidLv" ) ){
			nRaidTime = DataGetter.GetDictData<int>( resData, "nRaidLv" );
		}else{
			return false;
		}
		
		// ReturnRaidMainIndex is put back into transfer data before Run, because Run casts that
		// transfer value to int when it builds the query.
		if( resData.ContainsKey("ReturnRaidMainIndex" ) ){
			int ReturnRaidMainIndex = DataGetter.GetDictData<int>( resData, "ReturnRaidMainIndex" );
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "ReturnRaidMainIndex", ReturnRaidMainIndex );
		}else{
			return false;
		}
		
		string rth = null;
		if( resData.ContainsKey( "rth" ) ){
			rth = DataGetter.GetDictData<string>( resData, "rth" );
		}else{
			return false;
		}

		// A new instance resends the start with no recovery callback, no indicator and the saved
		// rth. A true result only means the request was issued.
		NetworkAPI_RaidStart networkAPI_QuestStart	= new NetworkAPI_RaidStart();
		networkAPI_QuestStart.Run( nRaidTime, user_deck_no, isNormal, mstRaidGroupId, trn_raid_boss_id, onSuccess, onError, null, false, rth );
		
		return true;
	}
	
	/// <summary>
	/// Every stat key is required. leader_skill_lv and ability_lv are set only when present and
	/// otherwise keep the defaults of UserUnitListData.
	/// </summary>
	private UserUnitListData ParseUnit( Dictionary<string, object> unitData ){
		UserUnitListData userUnitData = new UserUnitListData();
		
		userUnitData.UserUnitId	= DataGetter.GetDictData<int>( unitData, "usr_user_unit_id" );
		userUnitData.UnitId		= DataGetter.GetDictData<int>( unitData, "mst_unit_id" );
		userUnitData.Level		= DataGetter.GetDictData<int>( unitData, "user_unit_lv" );
		userUnitData.LimitLevel	= DataGetter.GetDictData<int>( unitData, "user_unit_limit_lv" );
		userUnitData.Exp		= DataGetter.GetDictData<int>( unitData, "user_unit_exp" );
		userUnitData.Hp			= DataGetter.GetDictData<int>( unitData, "user_unit_hp" );
		userUnitData.Atk		= DataGetter.GetDictData<int>( unitData, "user_unit_atk" );
		userUnitData.Def		= DataGetter.GetDictData<int>( unitData, "user_unit_def" );
		userUnitData.Cure		= DataGetter.GetDictData<int>( unitData, "user_unit_cure" );
		userUnitData.Aps		= DataGetter.GetDictData<int>( unitData, "unit_aps" );
		userUnitData.DanganCharge = DataGetter.GetDictData<int>( unitData, "unit_shot_charge" );
		userUnitData.MstArcanaId = DataGetter.GetDictData<int>( unitData, "mst_arcana_id" );
		userUnitData.userCoreId1 = DataGetter.GetDictData<int>( unitData, "usr_user_core_id1" );
		userUnitData.userCoreId2 = DataGetter.GetDictData<int>( unitData, "usr_user_core_id2" );
		if( unitData.ContainsKey("leader_skill_lv") ){
			userUnitData.ActiveSkillLevel = DataGetter.GetDictData<int>( unitData, "leader_skill_lv" );
		}
		if( unitData.ContainsKey("ability_lv") ){
			userUnitData.PassiveSkillLevel = DataGetter.GetDictData<int>( unitData, "ability_lv" );
		}
		return userUnitData;
	}
	
	private void CreateDetailData( List<object> detailList )
	{
		for( int i = 0; i < detailList.Count; i++ ){
			Dictionary<string,object>	dictData	= detailList[i] as Dictionary<string,object>;
			
			AppearEnemyData	enemyData	= new AppearEnemyData( dictData );
			m_dictEnemy.Add( enemyData.mst_apear_enemy_id, enemyData );
		}
	}
	
	/// <summary>
	/// Each outer element becomes one line, and its index i is passed as the appear time of every
	/// enemy on it.
	/// </summary>
	private List<List<DataEnemy>> ParseEnemyLineData( List<object> list  )
	{
		List<List<DataEnemy>>		dataList		= new List<List<DataEnemy>>();
		for( int i = 0; i < list.Count; i++ ){
			List<object>		enemyList	= list[ i ] as List<object>;
			dataList.Add( ParseEnemyListData( enemyList, i ) );
		}
		return dataList;
	}
	
	/// <summary>
	/// i is the appear time given to every enemy in the list. -1 is the default and is used for the
	/// boss lists.
	/// </summary>
	private List<DataEnemy> ParseEnemyListData( List<object> list, int i = -1 )
	{
		List<DataEnemy>		dataList		= new List<DataEnemy>();
		for( int j = 0; j < list.Count; j++ ){
			Dictionary<string,object>	dict	= list[ j ] as Dictionary<string,object>;
			var 						data	= GenerateDataEnemy( dict );
			data.setAppearTime( i );
			data.setParam(m_dictEnemy[data.MstApearEnemyId]);
			dataList.Add( data );
		}
		return dataList;
	}
	
	private DataEnemy GenerateDataEnemy(Dictionary<string, object> dict)
	{
		var data 					= new DataEnemy();
		// rare_enemy_flag defaults to 0 when absent, while treasure_box_class_id is left at the
		// default of DataEnemy.
		data.MstApearEnemyId		= DataGetter.GetDictData<int>( dict, "mst_apear_enemy_id", true );
		data.KeyenemyFlag			= DataGetter.GetDictData<int>( dict, "keyenemy_flag", true );
		if( dict.ContainsKey("rare_enemy_flag") ){
			data.RareEnemyFlag		= DataGetter.GetDictData<int>( dict, "rare_enemy_flag", true );
		}else{
			data.RareEnemyFlag		= 0;
		}
		data.TreasureBoxDropCd		= DataGetter.GetDictData<int>( dict, "treasure_box_drop_cd", true );
		if( dict.ContainsKey("treasure_box_class_id") ){
			data.TreasureBoxDropId	= DataGetter.GetDictData<int>( dict, "treasure_box_class_id", true );
		}
		return data;
	}
	
	private DataPrincess GenerateDataPrincess(Dictionary<string, object> dict)
	{
		// The nested Data initializer sets members on the Data object that DataPrincess already
		// holds, rather than assigning a new one.
		var ret = new DataPrincess()
		{
			Data				=
			{
				Hp				= DataGetter.GetDictData<int>( dict, "princess_hp", true ),
				Atk				= DataGetter.GetDictData<int>( dict, "princess_atk", true ),
				Def				= DataGetter.GetDictData<int>( dict, "princess_def", true ),
				Cure			= DataGetter.GetDictData<int>( dict, "princess_cure", true )
			},
			AccessoryId			= DataGetter.GetDictData<int>( dict, "mst_accessory_id", true )
		};
		return ret;
	}

	/// <summary>
	/// 保存されたクエスト開始情報がレイドのものかを判定します
	/// </summary>
	/// <returns>レイドでない場合や読み込み途中でエラーになった場合はfalseを返します</returns>
	public static bool GetIsRaid()
	{
		// Uses the same read and parse steps as RestartRaidQuest but only checks quest_type, which
		// Run writes as 1 for raids. An absent file, a read error, non-object JSON or a missing
		// key all give false.
		string	filePath	= Util.MakeDocumentPath( OokamiConst.QUESTSTART_SAVE_FILE_NAME );
		if( !FileIO.IsFileExists( filePath ) ){
			return false;
		}
		
		bool failed = false;
		string result = string.Empty;
		FileManager.Read(
			filePath,
			( FileIO.IFileReader reader ) => {
				result = reader.ReadToEnd();
			},
			( FileIO.eError error ) => {
				failed = true;
			},
			WaitReading,
			false
			);
		
		if( failed ){
			return false;
		}
		
		Dictionary<string, object> resData = MiniJSON.Json.Deserialize( result ) as Dictionary<string, object>;
		if( resData == null ){
			return false;
		}

		if( resData.ContainsKey("quest_type") ){
			return ( DataGetter.GetDictData<int>( resData, "quest_type" ) == 1 );
		}else{
			return false;
		}
	}
}
