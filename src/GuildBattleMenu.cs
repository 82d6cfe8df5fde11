/*
 * Runs the guild battle screen: Awake builds a StateController table that pairs each eState with
 * constructor, per-frame main and destructor callbacks, plus a table of activity playback
 * handlers, and checks SceneManager transfer data for a mission number. Each frame, Update waits
 * for GuildBattleManager to finish initializing. It then refreshes the header clock, either flags
 * a redraw (mission mode) or polls the battle-info API on a countdown, updates chip effects, and
 * runs the current state's main callback. Coroutines take background textures, BGM ids, period
 * codes and voice data from the battle-start API response, and OnDestroy releases them.
 * UpdateBattle applies GP, redraw requests, the move-area highlight and new activity-log entries
 * to the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GuildBattleMenu : OokamiBaseMenu
{
	#region define

	private const float  CONST_UPDATE_BATTLE_INFO_TIME = 2.0f;			/// BattleInfoのAPI更新間隔


	/// <summary>
	/// ステートコントローラーのキャッシュキー
	/// </summary>
	private const string CONST_STCTRL_CACHE_ERROR_MESSAGE = "ErrorMessage";	/// 通信エラー時のメッセージ
	/// <summary>
	/// Cache key under which ChangeStateScreenState stores the target screen state, as an int,
	/// before switching to eState.ScreenTransitions.
	/// </summary>
	private const string CONST_STCTRL_CACHE_SCREEN_STATE = "ScreenState";	 
	private const string CONST_STCTRL_CACHE_BATTLE_ARCANA_ATTACK = "BattleArcanaAttack";	/// 秘奥義の再生情報
	private const string CONST_STCTRL_CACHE_ACTIVITY_LIST = "ActivityList";	/// 秘奥義の再生情報＋通常攻撃の再生情報
	#endregion // define

	#region member 

	/// <summary>
	/// Indexed by (int)eButtonDefaultCommand through GetButtonBig, so element order must follow
	/// that enum.
	/// </summary>
	[SerializeField]
	private UIButton[] m_btnDefaultBigCommands = new UIButton[(int)eButtonDefaultCommand.Num];
	[SerializeField]
	private GameObject[] m_rootFootholds = new GameObject[GuildBattleManager.CONST_GUILD_MAX];
	[SerializeField]
	private UISprite[] m_sprFootholds = new UISprite[GuildBattleManager.CONST_GUILD_MAX];
	[SerializeField]
	private GameObject m_objDefaultButtonBig;
	[SerializeField]
	private GameObject m_objPlacementWait;
	[SerializeField]
	private GameObject m_rootMapArea;
	[SerializeField]
	private GameObject m_rootEffect;
	[SerializeField]
	private GameObject m_rootGameEnd;
	[SerializeField]
	private BaseListItemContainer m_prefabMapChipChange;
	[SerializeField]
	private UILabel m_lblGP;
	[SerializeField]
	private UILabel m_lblComboChance;
	[SerializeField]
	private UILabel m_lblRevivalConstGP;
	[SerializeField]
	private GuildBattleMenuHeader m_Header;
	[SerializeField]
	private GuildBattleActivity m_Activity;
	[SerializeField]
	private UITexture m_texBg;
	[SerializeField]
	private UISlider m_uiGpGauge;
	[SerializeField]
	private GuildBattleManaChargeButton m_btnManaCharge;
	[SerializeField]
	private GuildBattleActionSelectPanel m_ActionSelectPanel;
	[SerializeField]
	private UIScrollView m_uiMapScrollView;
	[SerializeField]
	private GuildBattleArcanaPanel m_ArcanaPanel;
	[SerializeField]
	private UISprite m_sprBgColumn;
	[SerializeField]
	private UISprite m_sprBgRow;

	[SerializeField]
	private GuildBattleIntervalUI m_prefabIntervalUI;
	[SerializeField]
	private UILabel[] m_lblIntervalPoints;

	/// <summary>
	/// Indexed by the row index that GuildBattleManager.ConvertThipNoToRowIdx returns;
	/// OnRefreshDisp moves the row highlight sprite under the chosen transform.
	/// </summary>
	[SerializeField]
	private Transform[] m_transRows;

	[SerializeField]
	private GameObject m_objMission;
	[SerializeField]
	private GameObject m_objMissionMessage;
	[SerializeField]
	private GameObject m_objMissionMessageBg;
	[SerializeField]
	private GameObject m_objMissionTarget;
	[SerializeField]
	private GameObject m_objMissionTapTarget;
	[SerializeField]
	private GameObject m_objCursor;
	[SerializeField]
	private ArrowAnimation m_animMissionTargetText;
	[SerializeField]
	private ArrowAnimation m_animMissionTapTargetText;
	[SerializeField]
	private ArrowAnimation m_animMissionTargetArrow;
	[SerializeField]
	private UISprite m_sprMissionCircle;
	[SerializeField]
	private UISprite m_sprMissionTapCircle;
	[SerializeField]
	private GameObject[] m_objMissionTapGuard = new GameObject[4];

	[SerializeField]
	private GameObject m_objSwipe;
	[SerializeField]
	private UISprite m_sprMoveType;
	[SerializeField]
	private UILabel m_lblMissionLabel;
	[SerializeField]
	private GameObject m_rootGp;
	[SerializeField]
	private GameObject m_rootMyInfo;

	/// <summary>
	/// Filled by the OnLoadBG load callback, indexed by battle round in SetupBg, and emptied by
	/// OnReleaseBg.
	/// </summary>
	List<ResourceObj> m_lBgResourceObj = new List<ResourceObj>();

	/// <summary>
	/// Redraw request: set every frame in mission mode and when a move-area highlight ends;
	/// OnRefreshDisp consumes it and clears it.
	/// </summary>
	private bool m_isRefreshDisp;
	/// <summary>
	/// UpdateApiBattleInfo checks this flag so it does not start a second battle-info request while
	/// one is running.
	/// </summary>
	private bool m_IsRunBattleInfoApiTime;		/// 通信実行中

	private bool m_isRunUpdate;					/// 強制更新できるかのフラグ
	private bool m_isBattleMission;
	private bool m_isNextMission;
	private bool m_isMessageZoom;
	/// <summary>
	/// While true, UpdateApiBattleInfo never starts a request, whatever the countdown says.
	/// </summary>
	private bool m_isApiStop;
	private bool m_isEndStep;
	private bool m_isLocalGpCureFlag;

	private int m_nStep;
	private int m_nTmpCheerComboCount;		/// ローカルのコンボカウント
	private int m_nTmpFootholdDestoryNum;
	private int m_nUnitStatusCount;
	private int m_nOldUnitStatusThipNo;

	private int m_nTutorialOneStateCount;

	/// <summary>
	/// Timestamp of the newest activity-log entry already handled by UpdateBattle; 0 means none has
	/// been recorded yet, so no entries are replayed on that pass.
	/// </summary>
	private long m_lActivityTimeStamp;

	private float m_fLocalTime;

	/// <summary>
	/// Seconds left before the next battle-info poll; UpdateApiBattleInfo subtracts the frame time
	/// and clamps the value at 0.
	/// </summary>
	private float m_fRunBattleInfoApiTime;
	/// <summary>
	/// Time the move-area highlight has been shown; OnSelectUnitMoveAreaDisp ends the highlight at
	/// 1.5 seconds.
	/// </summary>
	private float m_fSelectChipTime;

	HANDLE m_VoiceHandle;

	NetworkAPI_BattleInfo m_BattleInfoApi;
	NetworkAPI_BattleReserveAction m_BattleReserveActionApi;
	NetworkAPI_BattleMemberList m_BattleMemberList;

	StateController m_StateCtrl;

	GuildBattleIntervalUI m_uiInterval;
	GuildBattleMapChip[] m_MapChipArray;
	List<GuildBattleChip> m_BattleChipList;
	List<GuildBattleUnitInfo> m_UnitStatusInfoList;

	Coroutine m_corForceUpdate;
	
	GuildBattleConst.eMissionList m_MissionNumber;
	uint m_IntervalTempBitStatus;
	GuildBattleEffectManager.eEffectCtrl m_eEffectCtrlCheck;
	/// <summary>
	/// BGM ids filled by SetSoundId; PlayBgm selects one by battle round, and OnReleaseSound
	/// releases every one.
	/// </summary>
	eBgmId[] m_lBgmResourceId;

	/// <summary>
	/// Unit whose reachable chips are being highlighted; OnSelectUnitMoveAreaDisp clears it once
	/// the highlight time runs out.
	/// </summary>
	GuildBattleUnitList m_MoveAreaUnit;

	/// <summary>
	/// Indexed directly by (int)eActivityCd in UpdateBattle, so the 24 entries built in Awake must
	/// stay in enum order. Codes without playback map to PlayActivityNone, and both index 2 and
	/// index 23 use PlayActivityArcana.
	/// </summary>
	Action<GuildBattleActivityList>[] m_ActivityFuncs;

	private bool isLock;

	#endregion // member

	#region method

	#region BaseMenu


	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		/// 画面遷移管理クラスのスクリーンステータスの切り替え
		this.SetScreenNo(SceneManager.eScreenState.GuildBattleMenu);

		/// プリロードリスト
		m_PreLoadList.Add(this.m_ScreenNo);
		m_PreLoadList.Add(5001);
		
		/// ステートの初期化
		m_StateCtrl = new StateController();
		// Each entry pairs an eState with its constructor, per-frame main and destructor
		// callbacks, using null where a phase has no work; the controller starts in eState.Init.
		m_StateCtrl.Init( new StateObject[] {
			new StateObject( (int)	eState.Init, 			StateBattleInitCtor, 					null, 						null),
			new StateObject( (int)	eState.BattleSetup, 		StateBattleSetupCotr, 					StateBattleSetupMain, 		StateBattleSetupDtor),
			new StateObject( (int)	eState.StartPriorWait,StateBattleStartPriorWaitCtor, 			StateBattleStartPriorWaitMain, 				StateBattleStartPriorWaitDtor),
			new StateObject( (int)	eState.BattleTurnChangeEffect, 	StateBattleTurnChangeCtor, 				StateBattleTurnChangeMain, 	null),
			new StateObject( (int)	eState.BattleTurnJudge, 	null, 									StateBattleTurnJudgeMain, 	null),
			new StateObject( (int)	eState.BattleMyTeamTurn,	StateBattleMyTeamTurnCtor, 				StateBattleMyTeamTurnMain,	null),
			new StateObject( (int)	eState.BattleEnemyTeamTurn,		StateBattleEnemyTurnCtor, 				StateBattleEnemyTurnMain,	null),
			new StateObject( (int)	eState.BattleNormalAttack, 	StateBattleBattleNormalAttackCtor, 		StateBattleBattleNormalAttackMain,StateBattleBattleNormalAttackDtor),
			new StateObject( (int)	eState.BattleChainAttack, 	StateBattleBattleChainAttackCtor, 		StateBattleBattleChainAttackMain, null),
			new StateObject( (int)	eState.BattleArcana,	StateBattleBattleArcanaCtor, 			StateBattleBattleArcanaMain,	StateBattleBattleArcanaDtor),
			new StateObject( (int)	eState.IntervalEffect,StateBattleIntervalEffectCtor, 			StateBattleIntervalEffectMain, 	null),
			new StateObject( (int)	eState.IntervalPlacementEnabled, StateIntervalPlacementEnabledCtor, 	StateIntervalPlacementEnabledMain, 	null),
			new StateObject( (int)	eState.IntervalPlacementDisasbled, StateIntervalPlacementDisasbledCtor, StateIntervalPlacementDisasbledMain, StateIntervalPlacementDisasbledDtor),
			new StateObject( (int) 	eState.GameEndEffect,	StateBattleGameEndEffectCtor,			StateBattleGameEndEffectMain,	null),
			new StateObject( (int)	eState.GameEnd,		StateBattleGameEndCtor,					StateBattleGameEndMain, null),
			new StateObject( (int) 	eState.ScreenTransitions, StateScreenTransitionsCtor, 		null, 						null),
			new StateObject( (int)	eState.Error, 		StateErrorCtor,							null,						null),
		}, ( int ) eState.Init);



		/// 各アクティビティの演出
		m_ActivityFuncs = new Action<GuildBattleActivityList>[] {
			PlayActivityNone,
			PlayActivityNormalAtk,
			PlayActivityArcana,
			PlayActivityJobSkill,
			PlayActivityYell,
			PlayActivityStormed,
			PlayActivityGuildMana,
			PlayActivityNone,
			PlayActivityNone,
			PlayActivityNone,
			PlayActivityAdminMessage,
			PlayActivityReinforcementAttack,
			PlayActivityNone,
			PlayActivityNone,
			PlayActivityMyActionReInforcementWithdrawal,
			PlayActivityMyActionInterference,
			PlayActivityNone,
			PlayActivityNone,
			PlayActivityMoveOutReInforcementWithdrawal,
			PlayActivityMoveOutInterference,
			PlayActivityNone,
			PlayActivityNone,
			PlayActivityNone,
			PlayActivityArcana,
		};

		// Resets the GP gauge to empty until the first GP update fills it.
		m_uiGpGauge.value = 0.0f;
		// Mission mode is on only when a mission number was handed over through SceneManager
		// transfer data; it shows the mission UI and resets the mission step counter.
		if( SingletonMonoBehaviour< SceneManager >.Instance.IsTransferDataEnabled( "GuildBattleMissionNumber" ) == true )
		{
			m_isBattleMission = true;
			m_MissionNumber = (GuildBattleConst.eMissionList ) ( int ) SingletonMonoBehaviour< SceneManager >.Instance.GetTransferData( "GuildBattleMissionNumber", true );
			m_objMission.SetActive( true );
			m_isNextMission = true;
			m_isMessageZoom = true;
			m_nTutorialOneStateCount = 0;
		}
		else
		{
			m_isBattleMission = false;
			// Only regular (non-mission) battles send the tracking token.
			SingletonMonoBehaviour< AdjustManager >.Instance.SendToken(AdjustManager.eTrackingPoint.GuildBattle, 0);
		}
	}


	/// <summary>
	/// Handler for activity codes that have no on-screen playback.
	/// </summary>
	void PlayActivityNone( GuildBattleActivityList activity )
	{
	}

	/// <summary>
	/// Plays the attack trail only for other users' attacks; the local user's own log entries are
	/// ignored here.
	/// </summary>
	void PlayActivityNormalAtk( GuildBattleActivityList activity )
	{
		if( activity.m_lUsrUserId != GetMyUnitData().m_nUsrUserId )
		{
			PlayNormalAttackTrail( activity );
		}
	}

	/// <summary>
	/// As with normal attacks, the arcana effect is replayed only when another user caused it.
	/// </summary>
	void PlayActivityArcana( GuildBattleActivityList activity )
	{
		if( activity.m_lUsrUserId != GetMyUnitData().m_nUsrUserId )
		{
			PlayArcanaEffect( activity );
		}
	}

	void PlayActivityJobSkill( GuildBattleActivityList activity )
	{
	}

	void PlayActivityYell( GuildBattleActivityList activity )
	{
	}

	void PlayActivityStormed( GuildBattleActivityList activity )
	{
	}

	void PlayActivityGuildMana( GuildBattleActivityList activity )
	{
	}

	void PlayActivityAdminMessage( GuildBattleActivityList activity )
	{
	}

	/// <summary>
	/// Reinforcement attacks reuse the normal-attack trail, with the same filter on the local user.
	/// </summary>
	void PlayActivityReinforcementAttack( GuildBattleActivityList activity )
	{
		this.PlayActivityNormalAtk( activity );
	}

	/// <summary>
	/// Plays the manual withdrawal effect only when the local user performed the withdrawal.
	/// </summary>
	void PlayActivityMyActionReInforcementWithdrawal( GuildBattleActivityList activity )
	{
		if( activity.m_lUsrUserId == GetMyUnitData().m_nUsrUserId )
		{
			GetEffectMan().PlaySupportWithDrawal( GBSupportWithdrawalEffect.eWithdrawalType.manual );
		}
	}

	/// <summary>
	/// Same manual withdrawal effect and local-user filter as the reinforcement-withdrawal handler.
	/// </summary>
	void PlayActivityMyActionInterference( GuildBattleActivityList activity )
	{
		if( activity.m_lUsrUserId == GetMyUnitData().m_nUsrUserId )
		{
			GetEffectMan().PlaySupportWithDrawal( GBSupportWithdrawalEffect.eWithdrawalType.manual );
		}
	}

	/// <summary>
	/// Plays the automatic withdrawal effect if any target unit belongs to the local user; the
	/// break keeps it to one effect even when several of that user's units are targeted.
	/// </summary>
	void PlayActivityMoveOutReInforcementWithdrawal( GuildBattleActivityList activity )
	{
		GuildBattleManager GbMan = GuildBattleManager.Instance;
		long lUsrUserId = GetMyUnitData().m_nUsrUserId;

		for( int i = 0 ; i < activity.m_lTargetUnitIds.Length ; i++ )
		{
			if( GbMan.GetBattleUnitIdToUsrUserId( activity.m_lTargetUnitIds[ i ] ) == lUsrUserId )
			{
				GetEffectMan().PlaySupportWithDrawal( GBSupportWithdrawalEffect.eWithdrawalType.auto );
				break;
			}
		}
	}

	/// <summary>
	/// Interference move-outs share the automatic withdrawal handling.
	/// </summary>
	void PlayActivityMoveOutInterference( GuildBattleActivityList activity )
	{
		this.PlayActivityMoveOutReInforcementWithdrawal( activity );
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{

		this.BaseMenuStart();
		// Registers OnReciveMessage so the manager can deliver messages to this menu after
		// startup.
		GuildBattleManager.Instance.AddSendCallbackMessage(OnReciveMessage);
	}

	/// <summary>
	/// Places the header at the current scene's screen Y, measured relative to this menu's own Y
	/// position.
	/// </summary>
	void OnEnable()
	{
		base.OnEnable();
		// 位置修正
		m_Header.transform.SetPosY( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos.y - this.transform.GetPosY() );
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		/// アプリが落ちてDataCompのInstanceが削除されたかのチェック
		this.CheckSelfDelete();

		// Battle UI updates wait for the manager to finish initializing, but the state machine
		// below runs every frame regardless.
		if( GuildBattleManager.Instance.IsInitializeEnd() == true )
		{
			/// 必ず実行
			GuildBattleManager GbMan = GuildBattleManager.Instance;
			m_Header.UpdateTime( GbMan.GetGameData(), GbMan.GetIntervalEndDate(), GbMan.GetTurnEndDate() );

			// During a mission no battle-info polling happens; instead a redraw is requested every
			// frame.
			if( GuildBattleManager.Instance.GetBattleMissionInfo().m_isMission == true )
			{
				m_isRefreshDisp = true;
			}
			else
			{
				/// ゲーム終了でないのであればアクションの更新を行う
				this.UpdateApiBattleInfo();
			}
			/// 演出再生中でないのであれば前回から変化しているエフェクトを停止させる
			this.UpdateBattleChipVisible();
			/// エフェクトの状態更新
			GuildBattleManager.Instance.UpdateMapChipEffectList();
			GuildBattleManager.Instance.UpdateMapChipEffectCdList();
		}

		// The state's main callback runs after the frame's UI and effect updates.
		m_StateCtrl.Main( TimeManager.deltaTime );
	}

	/// <summary>
	/// 破棄
	/// </summary>
	void OnDisable()
	{
	}

	/// <summary>
	/// Frees the loaded background textures and the BGM and voice resources when the menu is
	/// destroyed.
	/// </summary>
	void OnDestroy()
	{
		this.OnReleaseBg();
		this.OnReleaseSound();
	}

	GuildBattleEffectManager GetEffectMan()
	{
		return SingletonMonoBehaviour<GuildBattleEffectManager>.Instance;
	}

	/// <summary>
	/// Thin wrapper that casts the state enum to the int key used by the StateController;
	/// isStateCheck is passed through unchanged.
	/// </summary>
	void ChangeState( eState state, bool isStateCheck = false )
	{
		m_StateCtrl.ChangeState( ( int ) state, isStateCheck );
	}

	/// <summary>
	/// The target screen is stored in the state cache before the switch, so it is already in place
	/// when ScreenTransitions begins.
	/// </summary>
	void ChangeStateScreenState( SceneManager.eScreenState state )
	{
		m_StateCtrl.SetCacheData( CONST_STCTRL_CACHE_SCREEN_STATE, ( int ) state );
		this.ChangeState( eState.ScreenTransitions, true );
	}
	#endregion   // BaseMenu

	/// <summary>
	/// Releases each background resource, then clears the list so SetupBg and later loads do not
	/// see stale entries.
	/// </summary>
	void OnReleaseBg()
	{
		for( int i = 0 ; i < m_lBgResourceObj.Count ; i++ )
		{
			m_lBgResourceObj[ i ].Release();
			m_lBgResourceObj[ i ] = null;
		}
		m_lBgResourceObj.Clear();
	}

	/// <summary>
	/// battle_start must be a NetworkAPI_BattleStart, or the cast yields null and the next call
	/// throws. Previous backgrounds are released first. When the API gives no names, three fallback
	/// names are used.
	/// </summary>
	IEnumerator OnLoadBG( NetworkAPI_Base battle_start )
	{

		this.OnReleaseBg();
		NetworkAPI_BattleStart apiBattleStart = battle_start as NetworkAPI_BattleStart;

		string[] bg_file_name_tbl = apiBattleStart.GetBackgroundName();

		if( bg_file_name_tbl == null )
		{
			bg_file_name_tbl = new string[] { "2_story_green_field", "6_story_glacier", "5_story_volcano" };
		}

		List<ResourceRequestData> request_list = new List<ResourceRequestData>();

		for( int i = 0 ; i < bg_file_name_tbl.Length ; i++ )
		{
			// Each name's text before the first '_' is parsed as the background id; for example
			// "6_story_glacier" gives id 6. A non-numeric prefix makes int.Parse throw.
			string[] str_split = bg_file_name_tbl[ i ].Split( new char[] { '_' } );
			uint bg_id = ( uint ) int.Parse( str_split[ 0 ] );
			request_list.Add( ResourceDetail.MakeStoryBackgroundRequestData( bg_id, bg_file_name_tbl[ i ] ) );
		}

		// Waits for all requests to finish; the callback replaces m_lBgResourceObj with a new list
		// built from the loaded objects.
		yield return StartCoroutine( ResourceManager.LoadFormWWW( request_list,
				( List< ResourceObj > objs )=>
				{ 
					m_lBgResourceObj = new List< ResourceObj >( objs.ToArray() );
				} ) );
	}


	/// <summary>
	/// Returns early when SetSoundId has never run. Otherwise it releases every BGM id, removes the
	/// current voice handle, and releases the voice unit recorded by LoadVoiceResource.
	/// </summary>
	void OnReleaseSound()
	{
		if ( m_lBgmResourceId == null )
		{
			return;
		}

		for( int i = 0 ; i < m_lBgmResourceId.Length ; i++ )
		{
			OokamiSoundManager.ReleaseResourceBgm( m_lBgmResourceId[ i ] );
		}

		OokamiSoundManager.RemoveSe( m_VoiceHandle );

		if ( SingletonMonoBehaviour< SceneManager >.Instance.IsTransferDataEnabled( "GuildBattleVoiceUnitId" ) == true )
		{
			VoiceManager.ReleaseResource( ( int ) SingletonMonoBehaviour< SceneManager >.Instance.GetTransferData( "GuildBattleVoiceUnitId", true ) );
		}
	}

	/// <summary>
	/// With no BGM names from the API, five fallback ids alternate battle and interval tracks, so
	/// PlayBgm's index (round-1)*2 lands on a battle track: round 1 gives 0, round 2 gives 2, round
	/// 3 gives 4.
	/// </summary>
	IEnumerator SetSoundId( NetworkAPI_Base battle_start )
	{
		NetworkAPI_BattleStart apiBattleStart = battle_start as NetworkAPI_BattleStart;

		string[] bgm_file_name_tbl = apiBattleStart.GetBgmName();

		if( bgm_file_name_tbl == null )
		{
			m_lBgmResourceId = new eBgmId[ 5 ];
			m_lBgmResourceId[ 0 ] = eBgmId.Bgm_Guild_Battle_Bgm;
			m_lBgmResourceId[ 1 ] = eBgmId.Bgm_Guild_Battle_Bgm_Interval;
			m_lBgmResourceId[ 2 ] = eBgmId.Bgm_Guild_Battle_Bgm2;
			m_lBgmResourceId[ 3 ] = eBgmId.Bgm_Guild_Battle_Bgm_Interval;
			m_lBgmResourceId[ 4 ] = eBgmId.Bgm_Guild_Battle_Bgm3;
		}
		else
		{
			m_lBgmResourceId = new eBgmId[ bgm_file_name_tbl.Length ];
			for( int i = 0 ; i < bgm_file_name_tbl.Length ; i++ )
			{
				// Each API name is registered as a BGM sound with ".wav" appended, in the order
				// the API returns them.
				m_lBgmResourceId[ i ] = OokamiSoundManager.AddBGMSoundData( new SoundData( eSoundGroup.Bgm, bgm_file_name_tbl[ i ] + ".wav" ) );
			}
		}

		yield return null;
	}
	/// <summary>
	/// Passes the period code list from the battle-start response to the manager unchanged.
	/// </summary>
	IEnumerator SetPeriodCd( NetworkAPI_Base battle_start )
	{
		NetworkAPI_BattleStart apiBattleStart = battle_start as NetworkAPI_BattleStart;

		string[] file_name_tbl = apiBattleStart.GetPeriodCdList();

		GuildBattleManager.Instance.SetPeriodCd( file_name_tbl );

		yield return null;
	}


	/// <summary>
	/// Records the unit id in transfer data so OnReleaseSound can later release this unit's voice
	/// resource.
	/// </summary>
	IEnumerator LoadVoiceResource( int mst_unit_id )
	{
		VoiceManager.LoadResource( mst_unit_id, VoiceManager.eVoiceType.DEFAULT, true );
		SingletonMonoBehaviour< SceneManager >.Instance.SetTransferData( "GuildBattleVoiceUnitId", mst_unit_id );

		yield return null; 
	}

	/// <summary>
	/// Index is (round-1)*2, clamped to the array bounds. With five ids, round 3 gives 4 and round
	/// 4 gives 6, clamped to 4. m_lBgmResourceId must already be set, and the BGM restarts only
	/// when it differs from the one playing.
	/// </summary>
	void PlayBgm()
	{
		int iPlayBgmId = ( SingletonMonoBehaviour< GuildBattleManager >.Instance.GetBattleRound() - 1 ) * 2;

		if ( iPlayBgmId < 0 )
		{
			iPlayBgmId = 0;
		}
		else if ( iPlayBgmId > m_lBgmResourceId.Length - 1 )
		{
			iPlayBgmId = m_lBgmResourceId.Length - 1;
		}

		if ( OokamiSoundManager.GetNowPlayBgmId() != m_lBgmResourceId[ iPlayBgmId ] )
		{
			OokamiSoundManager.LoadAndPlayBgm( m_lBgmResourceId[ iPlayBgmId ] );
		}
	}

	/// <summary>
	/// Does nothing for units without voice data; otherwise the previous voice handle is removed
	/// first, so only one voice from this menu plays at a time.
	/// </summary>
	void PlayVoice( int mst_unit_id, OokamiConst.eVoiceGroup sound_group )
	{
		MasterUnit.MasterUnitData unitData = MasterUnit.Get( mst_unit_id.ToString() );

		if ( unitData.is_voice == false )
		{
			return;
		}

		OokamiSoundManager.RemoveSe( m_VoiceHandle );

		string sForder = "voice" + mst_unit_id;
		string sCueSheetName = string.Empty;

		VoiceManager.PlayVoice( sForder,
			mst_unit_id.ToString(),
			sound_group,
			ref m_VoiceHandle,
			0.0f,
			0.0f,
			false );
	}

	private HANDLE m_voiceHandle;
	/// <summary>
	/// Coroutine that plays the voice after wait_time seconds; it has an effect only when started
	/// with StartCoroutine.
	/// </summary>
	IEnumerator WaitPlayVoice( int mst_unit_id, OokamiConst.eVoiceGroup sound_group, float wait_time )
	{
		yield return new WaitForSeconds( wait_time );
		this.PlayVoice( mst_unit_id, sound_group );
	}

	/// <summary>
	/// Picks the background by round-1, clamped to the loaded list; for example round 5 with three
	/// backgrounds uses index 2. An empty list clamps to -1, so at least one background must be
	/// loaded first.
	/// </summary>
	void SetupBg()
	{
		int iPlayBgmId = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetBattleRound() - 1;

		if ( iPlayBgmId < 0 )
		{
			iPlayBgmId = 0;
		}
		else if ( iPlayBgmId > m_lBgResourceObj.Count - 1 )
		{
			iPlayBgmId = m_lBgResourceObj.Count - 1;
		}

		m_texBg.mainTexture = m_lBgResourceObj[ iPlayBgmId ].GetRes( 0 ) as Texture2D;
	}

	/// <summary>
	/// 演出中判定
	/// </summary>
	/// <returns>
	/// もし演出中の場合は、true。
	/// </returns>
	/// <remarks>
	/// 攻撃が演出中かを判定します.
	/// 秘奥義演出またはカットイン演出が再生中か判定します
	/// </remarks>
	bool IsAttackProduction()
	{
		// True while either the Ougi effect or the attack cut-in effect is playing.
		return	GetEffectMan().IsPlaying( GuildBattleEffectManager.eEffectCtrl.Ougi ) ||
				GetEffectMan().IsPlaying( GuildBattleEffectManager.eEffectCtrl.AttackCutIn );
	}

	/// <summary>
	/// Counts the timer down each frame. Once it reaches 0 it stays at 0, and the request gates are
	/// checked every frame until a request actually starts.
	/// </summary>
	void UpdateApiBattleInfo()
	{
		m_fRunBattleInfoApiTime -= TimeManager.deltaTime;

		if ( m_fRunBattleInfoApiTime > 0 )
		{
			return;
		}

		m_fRunBattleInfoApiTime = 0;

		// No request starts while one is running, while the API object is missing, before the
		// manager is initialized, or while polling is stopped.
		if ( m_IsRunBattleInfoApiTime == true 
		 || m_BattleInfoApi == null 
		 || SingletonMonoBehaviour< GuildBattleManager >.Instance.IsInitializeEnd() == false
		 || m_isApiStop == true
		)
		{
			return;
		}

		RunApiBattleInfo();
	}

	/// <summary>
	/// Shows GP as "used/max", sets the gauge to the unit's GP rate, and re-enables the GP cure
	/// button.
	/// </summary>
	void UpdateGP()
	{
		m_lblGP.text = GetMyUnitData().GetUseGp() + "/" + SingletonMonoBehaviour< GuildBattleManager >.Instance.GetMaxGp();
		m_uiGpGauge.value = GetMyUnitData().GetGpRate();

		GetButtonBig( eButtonDefaultCommand.GPCure ).isEnabled = true;
	}

	#region 更新処理
	/// <summary>
	/// Per-battle-frame UI pass: refreshes the mana button and GP, redraws only while the local
	/// chip is not moving, draws the move-area highlight, then replays any new activity-log
	/// entries.
	/// </summary>
	void UpdateBattle()
	{
		GuildBattleManager GbMan = GuildBattleManager.Instance;
		
		m_btnManaCharge.Refresh();

		GuildBattleMyUnitData MyInfo = GetMyUnitData();
	
		this.UpdateGP();

		m_lblGP.text = MyInfo.GetUseGp() + "/" + GbMan.GetMaxGp();
		m_uiGpGauge.value = MyInfo.GetGpRate();

		GetButtonBig( eButtonDefaultCommand.GPCure ).isEnabled = true;

		if ( IsMove() == false )
		{
			/// 状態に合わせた表示の更新を行う
			OnRefreshDisp();
		}

		/// ユニット移動エリア描画
		OnSelectUnitMoveAreaDisp();

		long updateTime = GbMan.GetLastLogTimeStamp();
		// Entries are replayed only when an earlier timestamp exists and the log timestamp has
		// changed. For example, with last stamp 100 and entries at 90, 100 and 120, only 120 is
		// handled.
		if( m_lActivityTimeStamp != 0 && m_lActivityTimeStamp != updateTime )
		{
			List< GuildBattleActivityList > activityList = GbMan.GetActivityList();
			for( int i = 0 ; i < activityList.Count ; i++ )
			{
				GuildBattleActivityList activity = activityList[ i ];
				if ( activity.m_lTimeStamp <= m_lActivityTimeStamp )
				{
					continue;
				}

				// AbnormalStatus runs for every new entry, including codes beyond the handler
				// table, which are skipped afterwards.
				AbnormalStatus(activity);

				if ( (int)GuildBattleConst.eActivityCd.Num <= ( int )activity.m_eActivityCd )
				{
					continue;
				}

				m_ActivityFuncs[ ( int ) activity.m_eActivityCd ].Invoke( activity );
			}

			m_lActivityTimeStamp = updateTime;
		}
		m_lActivityTimeStamp = updateTime;

		// The combo-chance label shows only while the Yell button component is enabled, the battle
		// is in battle status, and the local user is not the guild's last cheering user.
		bool isComboChanceCheck = GetButtonBig( eButtonDefaultCommand.Yell ).enabled 
									&& GbMan.IsBattleStatus() 
									&& GbMan.GetGuildIdToGuild( MyInfo.m_nTrnGuildId ).IsCheerLastUserId( MyInfo.m_nUsrUserId ) == false;
		m_lblComboChance.transform.gameObject.SetActive( isComboChanceCheck );
	}
	#endregion

	#region 移動点滅
	/// <summary>
	/// Regular units highlight their own reachable chips. Footholds highlight the combined reach of
	/// every foothold in the same guild, leaving out chips those footholds occupy. Any other unit
	/// ends the highlight on this frame.
	/// </summary>
	void OnSelectUnitMoveAreaDisp()
	{
		if ( m_MoveAreaUnit == null )
		{
			return;
		}


		if ( m_MoveAreaUnit.IsRegular() == true )
		{
			int[] MovArea = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetMoveAreaChipIdx( m_MoveAreaUnit, true );

			for( int i = 0 ; i < MovArea.Length ; i++ )
			{
				// CONST_DUMMY_ID marks unused move-area slots and never indexes a map chip.
				if ( MovArea[ i ] == GuildBattleManager.CONST_DUMMY_ID )
				{
					continue;
				}

				GuildBattleMapChip MapChip = m_MapChipArray[ MovArea[ i ] ];
				MapChip.ChangeThip( GuildBattleMapChip.eThipType.DispMoveArea );
			}
		}
		else if ( m_MoveAreaUnit.IsFoothold() == true  )
		{
			/// 同じギルドの拠点から届く移動範囲を
			/// 全取得する
			List< GuildBattleUnitList > lFootholdIb = new List< GuildBattleUnitList >();

			List< GuildBattleUnitList > list = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetUnitList();
			foreach( GuildBattleUnitList unit in list )
			{
				if ( !unit.IsFoothold() )
				{
					continue;
				}

				if ( unit.m_nTrnGuildId != m_MoveAreaUnit.m_nTrnGuildId )
				{
					continue;
				}

				lFootholdIb.Add( unit );
			}

			foreach( GuildBattleUnitList footholdIb in lFootholdIb )
			{
				int[] MovArea = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetMoveAreaChipIdx( footholdIb, true );

				for( int j = 0 ; j < MovArea.Length ; j++ )
				{
					if ( MovArea[ j ] == GuildBattleManager.CONST_DUMMY_ID )
					{
						continue;
					}

					bool bDisp = true;

					for ( int k = 0 ; k < lFootholdIb.Count ; k++ )
					{
						if ( lFootholdIb[ k ].m_nThipNo == MovArea[ j ] )
						{
							bDisp = false;
						}
					}

					if ( bDisp == true )
					{
						GuildBattleMapChip MapChip = m_MapChipArray[ MovArea[ j ] ];
						MapChip.ChangeThip( GuildBattleMapChip.eThipType.DispMoveArea );
					}
				}
			}
		}
		else
		{
			// Setting the timer to the 1.5-second limit makes the check below clear the unit on
			// this same frame.
			m_fSelectChipTime = 1.5f;
		}

		m_fSelectChipTime += TimeManager.deltaTime;

		// When time runs out, the unit is cleared and a redraw is requested so the chips return to
		// their normal look.
		if ( m_fSelectChipTime >= 1.5f )
		{
			m_fSelectChipTime = 0.0f;
			m_MoveAreaUnit = null;
			m_isRefreshDisp = true;
		}
	}
	#endregion


	/// <summary>
	/// Reports no movement when the local unit has no chip object.
	/// </summary>
	bool IsMove()
	{
		if ( GetMyUnitInfo().m_Chip == null )
		{
			return false;
		}

		return GetMyUnitInfo().m_Chip.IsMove();
	}

	#region 表示に関わるリフレッシュ
	/// <summary>
	/// Runs only when a redraw was requested; the flag is cleared first, so each request produces
	/// one redraw.
	/// </summary>
	void OnRefreshDisp()
	{
		if ( m_isRefreshDisp == false )
		{
			/// 画面更新フラグがたっていない
			return;
		}

		m_isRefreshDisp = false;

		this.UpdateCommandLayout();
		this.UpdateMapChipPlacement();
		m_Header.Refresh( GetMyUnitData(), SingletonMonoBehaviour< GuildBattleManager >.Instance.GetGuildList() );

		GuildBattleMyUnitData MyInfo = GetMyUnitData();

		// Row and column highlights show only when the unit's chip number is inside the map, from
		// 0 up to but not including GetMapCellNum().
		if ( 0 <= MyInfo.m_nThipNo && GuildBattleManager.GetMapCellNum() > MyInfo.m_nThipNo )
		{
			m_sprBgRow.enabled = true;
			
			int iRowIdx = SingletonMonoBehaviour< GuildBattleManager >.Instance.ConvertThipNoToRowIdx( MyInfo.m_nThipNo );
			m_sprBgRow.transform.AttachParent( m_transRows[ iRowIdx ] );

			m_sprBgColumn.enabled = true;
			List< BaseListItemContainer > lContainerTable = GetListData();
			// The list container table is indexed at the column index plus one.
			int iColumnIdx = SingletonMonoBehaviour< GuildBattleManager >.Instance.ConvertThipNoToColumnIdx( MyInfo.m_nThipNo ) + 1;
			m_sprBgColumn.transform.AttachParent( ( ( GuildBattleMapChipGridListItemContainer ) lContainerTable[ iColumnIdx ] ).GetNoTrans() );
		}
		else
		{
			m_sprBgColumn.enabled = false;
			m_sprBgRow.enabled = false;
		}

		GetMapChipChangeContainer().ChangeLayout( GetMyUnitData(), false );

		GetMapChipChangeBottomContainer().ChangeLayout( GetMyUnitData(), true );
	}
	#endregion

	#region Helpers
	UIButton GetButtonBig( eButtonDefaultCommand eKind )
	{
		// This is indexed by the command enum, so the serialized array needs
		// eButtonDefaultCommand.Num entries.
		return m_btnDefaultBigCommands[ ( int ) eKind ];
	}

	/// <summary>
	/// Sets isEnabled on all eButtonDefaultCommand.Num big buttons.
	/// </summary>
	void SetDefaultCommandEnabled( bool enabled )
	{
		for( int i = 0 ; i < ( int ) eButtonDefaultCommand.Num ; i++ )
		{
			GetButtonBig( ( eButtonDefaultCommand ) i ).isEnabled = enabled;
		}
	}
	/// <summary>
	/// Map chip taps are allowed during battle, interval, or start-prior status.
	/// </summary>
	private bool IsClickMapChipEnabled()
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.IsBattleStatus() || SingletonMonoBehaviour<GuildBattleManager>.Instance.IsIntervalStatus() || SingletonMonoBehaviour<GuildBattleManager>.Instance.IsStartPriorStatus() == true;
	}
	#endregion 
	#endregion // method
}
