/*
 * Runs the battle as a state machine that Update ticks every frame. Init loads the battle through
 * two chained requests and builds the map, chips and info panels; BattleSetup, TurnChange, the two
 * turn states and the end states follow. Map taps, info panels and manager messages all lead to
 * RunApiTeamReserveAction, while the enemy turn calls RunApiEnemyReserveAction on a timer; both
 * responses pass through one callback that updates GuildBattleManager and sets m_isRefreshDisp.
 * m_isApiRun blocks new requests and turn changes while a request is in flight, and
 * CheckApiResponseError clears it on each response it checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シングルバトル画面（13000）
/// The player's team (the player's corps and the partners) against the stage's enemies on the guild battle's map parts.
/// GuildBattleManager holds the battle from singleBattle/frontLineStart and frontLineInfo; the team acts through
/// teamReserveAction, the enemy through enemyReserveAction. A won battle ends in frontLineResults and its result
/// dialog, a lost one offers frontLineContinue, and giving up sends frontLineRetire. The log screen (13001) lies over
/// the map.
/// </summary>
public class SingleBattleMenu : OokamiBaseMenu
{
	#region define
	/// <summary>
	/// States are listed in the order a battle normally runs; Wait has no handlers and simply idles
	/// while a dialog or transition is pending.
	/// </summary>
	private enum eState
	{
		Init,
		BattleSetup,		// 開始演出
		TurnChange,			// ターン切り替え演出
		MyTeamTurn,			// 味方の行動選択
		EnemyTeamTurn,		// 敵の行動
		GameEndEffect,		// 終了演出
		GameEnd,			// 結果・継続
		Wait,				// ダイアログ・画面遷移待ち
	}
	#endregion

	#region member
	[SerializeField] private GameObject m_objPlacementWait;
	[SerializeField] private GameObject m_rootMapArea;
	[SerializeField] private UIScrollView m_uiMapScrollView;
	[SerializeField] private UILabel m_lblTurn;
	[SerializeField] private CenterRoot m_MyInfoRoot;
	[SerializeField] private SingleBattleMyInfoPanelCenterItem m_prefabMyInfoItem;
	[SerializeField] private SingleBattleInterfaceUnitIcon[] m_UnitIcons = new SingleBattleInterfaceUnitIcon[SingleBattleMyInfoPanelCenterItem.CONST_ITEM_MAX];
	[SerializeField] private SingleBattleActionPanel m_ActionPanel;
	[SerializeField] private SingleBattleActionManaCost m_ActionManaCost;
	[SerializeField] private GuildBattleStatusListPanel m_StatusListPanel;
	[SerializeField] private GuildBattleArcanaPanel m_ArcanaPanel;
	[SerializeField] private SingleBattleContinue m_Continue;

	/// <summary>
	/// Drives the eState handlers; Update calls its Main every frame with that frame's delta time.
	/// </summary>
	private StateController m_StateCtrl;
	private int m_nRoomId;
	private bool m_isSaveStart;			// 中断したバトルの再開
	/// <summary>
	/// Set whenever battle data or the selection changes; UpdateBattle clears it, so each change
	/// causes one redraw.
	/// </summary>
	private bool m_isRefreshDisp;
	/// <summary>
	/// True while a team or enemy action request is in flight; it blocks input, further requests
	/// and the state changes in TurnProc.
	/// </summary>
	private bool m_isApiRun;
	/// <summary>
	/// Index into m_TeamUsrUserIds of the unit the player controls; it starts at 0.
	/// </summary>
	private int m_nSelectIndex;
	/// <summary>
	/// Countdown in seconds, shared by BattleSetup's one-second hold and the enemy turn's interval
	/// between requests.
	/// </summary>
	private float m_fLocalTime;
	/// <summary>
	/// Handle of the end effect being played; StateGameEndEffectMain polls it until it stops.
	/// </summary>
	private GuildBattleEffectManager.eEffectCtrl m_eEffectCtrlCheck;
	private bool m_isWin;

	/// <summary>
	/// Map cells indexed by cell number; it stays null until CreateMap finishes, which also keeps
	/// Update from touching chip effects early.
	/// </summary>
	private GuildBattleMapChip[] m_MapChipArray;
	/// <summary>
	/// One chip per unit, in the order of GuildBattleManager's unit list, so index i matches unit i
	/// in UpdateMapChipPlacement.
	/// </summary>
	private List<GuildBattleChip> m_BattleChipList = new List<GuildBattleChip>();
	/// <summary>
	/// User IDs of the player's own units; their order sets the selection index and the order of
	/// the info panels.
	/// </summary>
	private List<long> m_TeamUsrUserIds = new List<long>();
	/// <summary>
	/// Treasure picked up during the battle, added from each action response and shown in the
	/// continue and menu dialogs.
	/// </summary>
	private List<SingleBattleGetItemGridItem.InitData> m_RewardList = new List<SingleBattleGetItemGridItem.InitData>();
	private MasterFrontLineArea.MasterFrontLineAreaData m_AreaData;
	#endregion

	#region BaseMenu
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.SingleBattleMenu);
		m_PreLoadList.Add(m_ScreenNo);
		// The log screen is preloaded with this one because OnInit opens it over the map.
		m_PreLoadList.Add((int)SceneManager.eScreenState.SingleBattleLogMenu);

		m_StateCtrl = new StateController();
		// Each StateObject takes a handler run on entry and one run each frame; null means that
		// phase does nothing.
		m_StateCtrl.Init(new StateObject[] {
			new StateObject((int)eState.Init,			StateInitCtor,			null,					null),
			new StateObject((int)eState.BattleSetup,	StateBattleSetupCtor,	StateBattleSetupMain,	null),
			new StateObject((int)eState.TurnChange,		StateTurnChangeCtor,	StateTurnChangeMain,	null),
			new StateObject((int)eState.MyTeamTurn,		null,					StateMyTeamTurnMain,	null),
			new StateObject((int)eState.EnemyTeamTurn,	StateEnemyTurnCtor,		StateEnemyTurnMain,		null),
			new StateObject((int)eState.GameEndEffect,	StateGameEndEffectCtor,	StateGameEndEffectMain,	null),
			new StateObject((int)eState.GameEnd,		StateGameEndCtor,		null,					null),
			new StateObject((int)eState.Wait,			null,					null,					null),
		}, (int)eState.Init);

		// 開始時のルームID（出撃設定から、または中断したバトルの再開でタイトルから）
		if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("SingleBattleRoomId"))
		{
			// Without this key the room ID stays 0.
			m_nRoomId = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("SingleBattleRoomId", true);
		}
		if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("SingleBattleSaveStart"))
		{
			m_isSaveStart = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("SingleBattleSaveStart", true);
		}
	}

	void Start()
	{
		BaseMenuStart();
		// Panels report action requests and damage through this callback, and OnReciveMessage
		// handles them.
		GuildBattleManager.Instance.AddSendCallbackMessage(OnReciveMessage);
		GuildBattleManager.Instance.SetSingleBattleFullScreenBtnCallback(OnChangeFullScreen);
	}

	void Update()
	{
		CheckSelfDelete();
		// Chip effects update only after the manager is initialized and the map exists, so the
		// first frames skip them.
		if (GuildBattleManager.Instance.IsInitializeEnd() && m_MapChipArray != null)
		{
			GuildBattleManager.Instance.UpdateMapChipEffectList();
		}
		m_StateCtrl.Main(TimeManager.deltaTime);
	}

	void OnDestroy()
	{
		OokamiSoundManager.ReleaseResource(eSoundGroup.GuildBattle);
	}

	void ChangeState(eState state)
	{
		m_StateCtrl.ChangeState((int)state);
	}

	GuildBattleEffectManager GetEffectMan()
	{
		return SingletonMonoBehaviour<GuildBattleEffectManager>.Instance;
	}
	#endregion

	#region init
	private void StateInitCtor()
	{
		// Map taps stay disabled until OnInit has built everything and installs OnClickMapChip.
		GuildBattleMapChip.SetClickCallback(null);
		GuildBattleMapChip.SetLongTapCallback(null);
		StartCoroutine(OnInit());
	}

	private IEnumerator OnInit()
	{
		OokamiSoundManager.LoadResource(eSoundGroup.GuildBattle);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator();
		GuildDataManager.SetGuildBattleRoomId(m_nRoomId);

		bool isWait = true;
		NetworkAPI_SingleBattleStart startApi = new NetworkAPI_SingleBattleStart();
		// The callback only clears the flag; the coroutine waits one frame at a time until the
		// response arrives, then checks it for errors.
		startApi.Run(m_nRoomId, (api_base) => { isWait = false; });
		while (isWait) { yield return null; }
		// On an error the coroutine ends and no later step runs, so the state remains Init.
		if (CheckApiResponseError(startApi))
		{
			yield break;
		}

		isWait = true;
		NetworkAPI_SingleBattleInfo infoApi = new NetworkAPI_SingleBattleInfo();
		// The info request uses the battle ID returned by the start request, so it must run
		// second.
		infoApi.Run(startApi.GetBattleTrnGuildId(), 0, (api_base) => { isWait = false; });
		while (isWait) { yield return null; }
		if (CheckApiResponseError(infoApi))
		{
			yield break;
		}

		// Initialize receives both responses; from here on the battle is read from
		// GuildBattleManager.
		yield return StartCoroutine(GuildBattleManager.Instance.Initialize(infoApi, startApi, false, GuildBattleConst.eMissionList.ElementaryFirst));
		// battle/status (read in Initialize) answers the guild battle's room: the single battle keeps its own
		GuildDataManager.SetGuildBattleRoomId(m_nRoomId);
		// The area master supplies the tutorial class, the win condition text and the continue
		// count; it may be null, and each later use checks for that.
		m_AreaData = MasterFrontLineArea.Get(GuildDataManager.GetMstSingleBattleId().ToString());
		m_TeamUsrUserIds = GuildBattleManager.Instance.GetSingleBattleMyUnitList();

		// CreateMap runs alongside the opening of the log screen, and the loop below waits until
		// both the list creator and the chip array are ready.
		StartCoroutine(CreateMap());
		ScreenTransitions(SceneManager.eScreenState.SingleBattleLogMenu, false);
		while (m_creator.initFinish == false || m_MapChipArray == null)
		{
			yield return null;
		}

		// チップ作成（ユニットと同じ順）
		List<GuildBattleUnitList> unit_list = GuildBattleManager.Instance.GetUnitList();
		for (int i = 0; i < unit_list.Count; ++i)
		{
			GuildBattleUnitList unit = unit_list[i];
			// A foothold with a nonzero object ID gets the single-battle foothold chip; every
			// other unit uses its own object code.
			bool isFootholdSingle = unit.m_nObjectCd == (int)GuildBattleConst.eObjectCd.Foothold && unit.m_lObjectId != 0;
			GuildBattleChip chip = GuildBattleManager.Instance.CreateChip(isFootholdSingle ? GuildBattleConst.eObjectCd.FootholdSingle : (GuildBattleConst.eObjectCd)unit.m_nObjectCd);
			chip.ResetParameter();
			// New chips start parked under the waiting holder, and UpdateMapChipPlacement moves
			// them onto the map.
			chip.transform.AttachParent(m_objPlacementWait);
			m_BattleChipList.Add(chip);
			// Linking the chip to its unit info lets effects and status panels find the chip
			// through the unit.
			GuildBattleManager.Instance.GetUnitInfo(unit.m_nUsrUserId).SetChip(chip);
		}
		GuildBattleManager.Instance.SetMapChipList(m_MapChipArray);
		GuildBattleManager.Instance.SetMapScrollView(m_uiMapScrollView);
		GetEffectMan().Init();

		m_ActionPanel.OnInit(null);
		// The arcana panel starts with the unit at selection index 0.
		m_ArcanaPanel.OnInit(GetSelectUnit());
		yield return StartCoroutine(CreateMyInfo());

		GuildBattleMapChip.SetClickCallback(OnClickMapChip);
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();

		// チュートリアルのステージ
		if (m_AreaData != null && m_AreaData.fl_tutorial_class > 0)
		{
			SingleBattleTutorialManager tutorial = SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance;
			tutorial.SetupCallbackEndTutorial(ReturnToArea);
			tutorial.SetupCallbackUnitChange(SelectUnit);
			tutorial.SetupCallbackAutoAction((action_id) => RunApiEnemyReserveAction(action_id));
			tutorial.TutorialStart(m_AreaData.fl_tutorial_class, m_AreaData.win_condition_text);
		}
		// Forces the first redraw in BattleSetup.
		m_isRefreshDisp = true;
		ChangeState(eState.BattleSetup);
	}

	// マップ作成（列ごとの行）
	private IEnumerator CreateMap()
	{
		List<int> init_list = new List<int>();
		// One list row per map column; each row's item holds that column's cells.
		for (int i = 0; i < GuildBattleManager.GetMapCellX(); ++i)
		{
			init_list.Add(i);
		}
		CreateList<int>(init_list, 1);
		while (m_creator.initFinish == false)
		{
			yield return null;
		}

		// Each cell is stored at its own number rather than in list order, so the array index
		// equals GetNo().
		GuildBattleMapChip[] chips = new GuildBattleMapChip[GuildBattleManager.GetMapCellNum()];
		foreach (BaseListItemContainer container in GetListData())
		{
			GuildBattleMapChipGridItem item = ((SingleBattleMapChipGridListItemContainer)container).GetItems()[0] as GuildBattleMapChipGridItem;
			foreach (GuildBattleMapChip chip in (GuildBattleMapChip[])item.GetParameter())
			{
				chips[chip.GetNo()] = chip;
			}
		}
		m_MapChipArray = chips;
	}

	// 味方ユニットの情報パネル
	private IEnumerator CreateMyInfo()
	{
		List<ICenterItem.stCenterItem> list = new List<ICenterItem.stCenterItem>();
		// At most CONST_ITEM_MAX panels and icons are created; team members beyond that get none.
		for (int i = 0; i < m_TeamUsrUserIds.Count && i < SingleBattleMyInfoPanelCenterItem.CONST_ITEM_MAX; ++i)
		{
			GuildBattleUnitInfo info = GuildBattleManager.Instance.GetUnitInfo(m_TeamUsrUserIds[i]);
			list.Add(new ICenterItem.stCenterItem(m_prefabMyInfoItem, new SingleBattleMyInfoPanelCenterItem.InitData(info, OnClickMyInfoFunction), i));
			m_UnitIcons[i].SetUnit(info, i);
		}
		// The root reports a chosen index to SelectUnit.
		m_MyInfoRoot.callback = SelectUnit;
		m_MyInfoRoot.Init(list, false, false);
		while (!m_MyInfoRoot.m_isInitFinish)
		{
			yield return null;
		}
	}
	#endregion

	#region state
	private void StateBattleSetupCtor()
	{
		// 再開・継続では開始演出を出さない
		if (!m_isSaveStart && m_StateCtrl.GetPrevState() == (int)eState.Init)
		{
			GetEffectMan().PlaySingleBattleStart();
			if (m_AreaData != null)
			{
				GetEffectMan().PlayWinCondition(m_AreaData.win_condition_text);
			}
		}
		// A fixed one-second hold comes before the first turn decision, whichever effects played.
		m_fLocalTime = 1.0f;
	}

	private void StateBattleSetupMain(float deltaTime)
	{
		UpdateBattle();
		m_fLocalTime -= deltaTime;
		if (m_fLocalTime > 0f)
		{
			return;
		}
		// If the loaded battle is already over, the turn phases are skipped.
		ChangeState(GuildBattleManager.Instance.IsGameEnd() ? eState.GameEndEffect : eState.TurnChange);
	}

	private void StateTurnChangeCtor()
	{
		GuildBattleManager GbMan = GuildBattleManager.Instance;
		// On entry, the turn banner plays for whichever side now acts, and the action panel
		// closes.
		GetEffectMan().PlayChangeTurn(GbMan.IsMyTeamTurn(), GbMan.GetNowBattleTurn(), GbMan.GetMaxBattleTurn(), GbMan.GetBattleCd(), true);
		m_ActionPanel.OnSlideOut();
		m_isRefreshDisp = true;
	}

	private void StateTurnChangeMain(float deltaTime)
	{
		// Leaves after one frame, and the side to act picks the next state.
		ChangeState(GuildBattleManager.Instance.IsMyTeamTurn() ? eState.MyTeamTurn : eState.EnemyTeamTurn);
	}

	private void StateMyTeamTurnMain(float deltaTime)
	{
		// The team's turn ends once the manager no longer reports it as the team's turn, which
		// happens after an action response updates the data.
		TurnProc(!GuildBattleManager.Instance.IsMyTeamTurn());
	}

	private void StateEnemyTurnCtor()
	{
		RunApiEnemyReserveAction();
	}

	private void StateEnemyTurnMain(float deltaTime)
	{
		// 敵の手番が続く間は間隔をあけて次の行動を要求する
		if (!m_isApiRun && GuildBattleManager.Instance.IsEnemyTeamTurn() && !GuildBattleManager.Instance.IsGameEnd())
		{
			m_fLocalTime -= deltaTime;
			if (m_fLocalTime <= 0f)
			{
				RunApiEnemyReserveAction();
			}
		}
		TurnProc(!GuildBattleManager.Instance.IsEnemyTeamTurn());
	}

	private void TurnProc(bool isChangeTurn)
	{
		// Game end is checked before turn change, and both wait for any in-flight request, so a
		// response that ends the game is handled only after its data is applied.
		if (m_isApiRun == false && GuildBattleManager.Instance.IsGameEnd())
		{
			ChangeState(eState.GameEndEffect);
			return;
		}
		if (m_isApiRun == false && isChangeTurn)
		{
			ChangeState(eState.TurnChange);
			return;
		}
		UpdateBattle();
	}

	private void StateGameEndEffectCtor()
	{
		UpdateBattle();
		// Only a WIN result counts as victory; every other result code takes the loss path.
		m_isWin = GuildBattleManager.Instance.GetResultCd() == GBResultEffect.eResultCd.WIN;
		if (m_isWin)
		{
			m_eEffectCtrlCheck = GetEffectMan().PlayBattleClear();
		}
		else
		{
			// A loss shows the all-dead effect when every team unit is dead, and the game-over
			// effect otherwise.
			m_eEffectCtrlCheck = IsTeamAllDeath() ? GetEffectMan().PlayAllDead() : GetEffectMan().PlayGameOver();
		}
	}

	private void StateGameEndEffectMain(float deltaTime)
	{
		if (!GetEffectMan().IsPlaying(m_eEffectCtrlCheck))
		{
			ChangeState(eState.GameEnd);
		}
	}

	private void StateGameEndCtor()
	{
		// A win fetches the result; a loss opens the continue question without forcing it.
		if (m_isWin)
		{
			RunApiResult();
		}
		else
		{
			RunApiContinueInfo(false);
		}
	}
	#endregion

	#region display
	private void UpdateBattle()
	{
		// Nothing is redrawn unless something changed, and the flag is cleared first.
		if (!m_isRefreshDisp)
		{
			return;
		}
		m_isRefreshDisp = false;
		// The turn label reads current over max, for example 3/10.
		m_lblTurn.text = GuildBattleManager.Instance.GetNowBattleTurn() + "/" + GuildBattleManager.Instance.GetMaxBattleTurn();
		UpdateMapChipPlacement();
		for (int i = 0; i < m_MyInfoRoot.GetChildrenLength(); ++i)
		{
			m_MyInfoRoot.GetChild<SingleBattleMyInfoPanelCenterItem>(i).UpdateUnit();
			// The turn end button is enabled only during the team's turn.
			m_MyInfoRoot.GetChild<SingleBattleMyInfoPanelCenterItem>(i).TurnEndBtnEnable(GuildBattleManager.Instance.IsMyTeamTurn());
			m_UnitIcons[i].UpdateDisp();
		}
		OnRefreshMapChip();
	}

	// チップをユニットのマスに置く
	private void UpdateMapChipPlacement()
	{
		List<GuildBattleUnitList> unit_list = GuildBattleManager.Instance.GetUnitList();
		for (int i = 0; i < unit_list.Count; ++i)
		{
			GuildBattleUnitList unit = unit_list[i];
			GuildBattleUnitInfo info = GuildBattleManager.Instance.GetUnitInfo(unit.m_nUsrUserId);
			GuildBattleChip chip = m_BattleChipList[i];
			// Units that are not placed are parked under the waiting holder. A dead unit whose
			// chip was still on the map plays the death effect, and only once, because on later
			// passes its chip already sits under the holder.
			if (!unit.IsPlacementEnabled())
			{
				if (info.IsDeath() && chip.transform.parent != m_objPlacementWait.transform)
				{
					GetEffectMan().PlayDeadEffect2(info, m_MapChipArray[chip.GetMapChipId()]);
				}
				chip.transform.AttachParent(m_objPlacementWait);
				continue;
			}
			chip.transform.AttachParent(m_MapChipArray[unit.m_nThipNo].gameObject);
			chip.SetParameter(0, false, GuildBattleManager.CONST_CHAR_SIZE, info, true);
			info.OnRefreshEnd();
		}
	}

	// 選択中の味方の移動・攻撃範囲を色付け
	private void OnRefreshMapChip()
	{
		// Every cell is cleared first, so no highlight from a previous selection remains.
		for (int i = 0; i < m_MapChipArray.Length; ++i)
		{
			m_MapChipArray[i].Reset();
		}
		GuildBattleUnitInfo unit = GetSelectUnit();
		// Highlights appear only on the team's turn, and only for a selected unit that is alive
		// and regular.
		if (!GuildBattleManager.Instance.IsMyTeamTurn() || unit == null || unit.IsDeath() || !unit.IsRegular())
		{
			return;
		}
		// One check of the move cost against current mana decides whether highlights are usable or
		// shown disabled; for example, with a move cost of 2 and 1 mana every free neighbour
		// becomes MoveDisabled.
		bool isMana = SingleBattleConst.GetUseManaCost(GuildBattleConst.eActCd.Move) <= unit.m_BattleUnit.m_nManaPoint;
		foreach (int no in GuildBattleManager.Instance.GetAroundChipIdx(unit.m_nThipNo))
		{
			// Dummy entries in the neighbour list are skipped.
			if (no == GuildBattleManager.CONST_DUMMY_ID)
			{
				continue;
			}
			GuildBattleUnitList placed = GuildBattleManager.Instance.SearchPlacementUnit(no);
			if (placed == null)
			{
				// Empty neighbours become move targets and living units of another guild become
				// attack targets; allies and dead units stay plain.
				m_MapChipArray[no].ChangeThip(isMana ? GuildBattleMapChip.eThipType.Move : GuildBattleMapChip.eThipType.MoveDisabled);
			}
			else if (placed.m_nTrnGuildId != unit.m_nTrnGuildId && !placed.IsDeath())
			{
				m_MapChipArray[no].ChangeThip(isMana ? GuildBattleMapChip.eThipType.Attack : GuildBattleMapChip.eThipType.AttackDisabled);
			}
		}
	}

	// ログの全画面表示中はマップを隠す
	private void OnChangeFullScreen(bool isFullScreen)
	{
		m_rootMapArea.SetActive(!isFullScreen);
	}
	#endregion

	#region team
	private GuildBattleUnitInfo GetSelectUnit()
	{
		// Returns null when the index is past the end of the team list, as with an empty team.
		return (m_nSelectIndex < m_TeamUsrUserIds.Count) ? GuildBattleManager.Instance.GetUnitInfo(m_TeamUsrUserIds[m_nSelectIndex]) : null;
	}

	private void SelectUnit(int index)
	{
		// An out-of-range index or the one already selected does nothing, so the panel does not
		// scroll again and no redraw is set.
		if (index < 0 || m_TeamUsrUserIds.Count <= index || index == m_nSelectIndex)
		{
			return;
		}
		m_nSelectIndex = index;
		m_MyInfoRoot.GoToIndex(index);
		m_ArcanaPanel.OnInit(GetSelectUnit());
		m_isRefreshDisp = true;
	}

	private bool IsTeamAllDeath()
	{
		// TrueForAll returns true for an empty list, so an empty team counts as all dead.
		return m_TeamUsrUserIds.TrueForAll((id) => GuildBattleManager.Instance.GetUnitInfo(id).IsDeath());
	}

	// マップのマスをタップ
	private void OnClickMapChip(GuildBattleMapChip chip)
	{
		// The operation time is updated on every tap, including taps ignored below.
		GuildBattleManager.Instance.OnUpdateOperationTime();
		if (m_StateCtrl.GetState() != (int)eState.MyTeamTurn || m_isApiRun)
		{
			return;
		}
		// Checks go from most to least specific: a move cell sends a move, a disabled move cell
		// shows the cost error, an empty cell closes the panel, and an occupied cell opens a panel
		// for that unit.
		if (chip.IsMoveArea())
		{
			RunApiTeamReserveAction(chip.GetNo(), GuildBattleConst.eActCd.Move);
			return;
		}
		if (chip.GetThipType() == GuildBattleMapChip.eThipType.MoveDisabled)
		{
			ShowErrorMessageUseCostNone();
			return;
		}
		GuildBattleUnitList placed = GuildBattleManager.Instance.SearchPlacementUnit(chip.GetNo());
		if (placed == null)
		{
			m_ActionPanel.OnSlideOut();
			return;
		}
		// A tapped ally becomes the selection, an enemy on an attack cell opens the attack panel
		// with its mana cost, and any other unit only shows its info.
		int team_index = m_TeamUsrUserIds.IndexOf(placed.m_nUsrUserId);
		GuildBattleUnitInfo info = GuildBattleManager.Instance.GetUnitInfo(placed.m_nUsrUserId);
		if (team_index >= 0)
		{
			SelectUnit(team_index);
			m_ActionPanel.Show(SingleBattleActionPanel.eActionType.None, OnOpenStatus, info);
		}
		else if (chip.IsAttackArea())
		{
			m_ActionManaCost.SetManaCost(GuildBattleConst.eActCd.NormalAtk, (GuildBattleConst.eObjectCd)info.m_nObjectCd);
			m_ActionPanel.Show(SingleBattleActionPanel.eActionType.Attack, OnOpenStatus, GetSelectUnit(), info);
		}
		else
		{
			m_ActionPanel.Show(SingleBattleActionPanel.eActionType.None, OnOpenStatus, info);
		}
	}

	private void OnOpenStatus(GuildBattleUnitInfo info)
	{
		if (info != null)
		{
			m_StatusListPanel.OnSlideIn(info, GuildBattleManager.Instance.GetMapChip(info.m_nThipNo));
		}
	}

	// 情報パネルのボタン
	private void OnClickMyInfoFunction(SingleBattleConst.eFunctionType type, int index)
	{
		// The panel's index is selected first, so the action applies to that unit.
		SelectUnit(index);
		GuildBattleUnitInfo unit = GetSelectUnit();
		switch (type)
		{
		case SingleBattleConst.eFunctionType.Arcana:
			m_ArcanaPanel.OnSlideIn();
			break;
		case SingleBattleConst.eFunctionType.Yell:
			RunApiTeamReserveAction(unit.m_nThipNo, GuildBattleConst.eActCd.Yell);
			break;
		case SingleBattleConst.eFunctionType.Status:
			OnOpenStatus(unit);
			break;
		case SingleBattleConst.eFunctionType.TurnEnd:
			RunApiTeamReserveAction(unit.m_nThipNo, GuildBattleConst.eActCd.TurnEnd);
			break;
		case SingleBattleConst.eFunctionType.RegularWithdrawal:
		case SingleBattleConst.eFunctionType.ReinforcementsWithdrawal:
		case SingleBattleConst.eFunctionType.InterferenceWithdrawal:
			// A regular unit withdraws; reinforcement and interference units cancel their support
			// instead.
			GuildBattleConst.eActCd act_cd = (type == SingleBattleConst.eFunctionType.RegularWithdrawal) ? GuildBattleConst.eActCd.Withdrawal : GuildBattleConst.eActCd.SupportCancel;
			SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleActConfirmationDialog(act_cd, (result) =>
			{
				RunApiTeamReserveAction(unit.m_nThipNo, act_cd);
				return true;
			});
			break;
		case SingleBattleConst.eFunctionType.Continue:
			RunApiContinueInfo(true);
			break;
		}
	}

	// 各パネルからの行動要求
	private void OnReciveMessage(GuildBattleManager.eMessage message, object param)
	{
		switch (message)
		{
		case GuildBattleManager.eMessage.RunReserveAction:
			GuildBattleManager.stMessageRunReserveAction data = (GuildBattleManager.stMessageRunReserveAction)param;
			RunApiTeamReserveAction(data.target_unit, data.act_cd);
			break;
		case GuildBattleManager.eMessage.RunReserveActionForArcana:
			// An arcana request has no target cell, so -1 is sent along with the arcana ID from
			// the message.
			RunApiTeamReserveAction(-1, GuildBattleConst.eActCd.Arcana, (long)param);
			break;
		case GuildBattleManager.eMessage.OnClickGuilManaGet:
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(string.Empty, TextGetter.Get("Guild_Battle_GuildMana_Get"), () =>
			{
				// Mana charge targets the selected unit's own cell.
				RunApiTeamReserveAction(GetSelectUnit().m_nThipNo, GuildBattleConst.eActCd.ManaCharge);
				return true;
			});
			break;
		case GuildBattleManager.eMessage.Damage:
			GetEffectMan().PlayHitEffect((GuildBattleManager.stMessageDamage)param);
			break;
		}
	}
	#endregion

	#region api
	private bool CheckApiResponseError(NetworkAPI_Base api_base)
	{
		// Clears the in-flight flag on success and failure alike, then reports whether the
		// response was an error.
		m_isApiRun = false;
		return api_base.IsError();
	}

	private void ShowErrorMessageUseCostNone()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_Battle_Error_Message_Title_Use_Cost_None"), TextGetter.Get("Guild_Battle_Error_Message_Use_Cost_None"), null, null);
	}

	// 味方の行動要望
	private void RunApiTeamReserveAction(int thip_no, GuildBattleConst.eActCd act_cd, long battle_arcana_id = 0)
	{
		GuildBattleUnitInfo unit = GetSelectUnit();
		// The request is dropped while another is in flight, when no unit is selected, or outside
		// the team's turn.
		if (m_isApiRun || unit == null || m_StateCtrl.GetState() != (int)eState.MyTeamTurn)
		{
			return;
		}
		GuildBattleUnitList target = GuildBattleManager.Instance.SearchPlacementUnit(thip_no);
		GuildBattleConst.eObjectCd object_cd = (target != null) ? (GuildBattleConst.eObjectCd)target.m_nObjectCd : GuildBattleConst.eObjectCd.None;
		// The cost depends on the action and the target's object type, and arcana is exempt; for
		// example, a cost of 3 against 2 mana shows the error instead of sending.
		if (SingleBattleConst.GetUseManaCost(act_cd, 0, object_cd) > unit.m_BattleUnit.m_nManaPoint && act_cd != GuildBattleConst.eActCd.Arcana)
		{
			ShowErrorMessageUseCostNone();
			return;
		}
		// Set before sending, so repeated taps during the round trip are ignored.
		m_isApiRun = true;
		NetworkAPI_SingleBattleTeamReserveAction api = new NetworkAPI_SingleBattleTeamReserveAction();
		api.Run(unit.m_nUsrUserId, GuildBattleManager.Instance.GetMyGuildId(), -1, thip_no, act_cd, battle_arcana_id, GuildBattleManager.Instance.GetLastUpdateTime(), OnApiCallbackToReserveAction);
	}

	// 敵の行動要望（チュートリアルは行動を指定する）
	private void RunApiEnemyReserveAction(int action_cd = -1)
	{
		m_isApiRun = true;
		// Resets the interval timer that StateEnemyTurnMain counts down; the tutorial passes an
		// explicit action, otherwise -1 is sent.
		m_fLocalTime = SingleBattleConst.ENEMY_ACTION_LOOP_INTERVAL;
		new NetworkAPI_SingleBattleEnemyReserveAction().Run(GuildBattleManager.Instance.GetMyGuildId(), OnApiCallbackToReserveAction, action_cd);
	}

	private void OnApiCallbackToReserveAction(NetworkAPI_Base api_base)
	{
		if (CheckApiResponseError(api_base))
		{
			return;
		}
		// Team and enemy actions share this handler: the manager takes in the new data, activity
		// and arcana, and any treasure is added to the reward list.
		Dictionary<string, object> dic = api_base.responce.GetResult();
		GuildBattleManager.Instance.UpdateData(dic);
		GuildBattleManager.Instance.UpdateActivity(dic);
		GuildBattleManager.Instance.UpdateArcanaList(dic);
		if (dic.ContainsKey("get_treasure_data"))
		{
			foreach (Dictionary<string, object> treasure in (List<object>)dic["get_treasure_data"])
			{
				m_RewardList.Add(new SingleBattleGetItemGridItem.InitData(treasure));
			}
		}
		m_ActionPanel.OnSlideOut();
		m_ArcanaPanel.OnSlideOut();
		m_isRefreshDisp = true;

		// 攻撃を受けたマスに当たり演出
		foreach (Dictionary<string, object> activity_dic in (dic.ContainsKey("activity_list") ? (List<object>)dic["activity_list"] : new List<object>()))
		{
			// Each activity raises one damage message per target ID with that target's index, and
			// OnReciveMessage turns it into a hit effect; a missing activity_list means no
			// effects.
			GuildBattleActivityList activity = GuildBattleActivityList.Parse(activity_dic);
			for (int i = 0; activity.m_lTargetUnitIds != null && i < activity.m_lTargetUnitIds.Length; ++i)
			{
				GuildBattleManager.Instance.OnSendMessage(GuildBattleManager.eMessage.Damage, new GuildBattleManager.stMessageDamage(GuildBattleConst.eDamageKind.FromOwnOtherAttack, i, activity));
			}
		}
	}

	// 勝利：結果
	private void RunApiResult()
	{
		NetworkAPI_SingleBattleResult api = new NetworkAPI_SingleBattleResult();
		api.Run(m_nRoomId, GuildDataManager.GetMstSingleBattleId(), (api_base) =>
		{
			if (CheckApiResponseError(api_base))
			{
				// A failed result request still leaves the screen.
				ReturnToArea();
				return;
			}
			// The saved room ID is cleared only after a successful result.
			PlayerPrefs.DeleteKey(OokamiConst.SINGLE_BATTLE_ROOM_ID);
			// フォローできるパートナー（パートナー枠の数だけ、空きはnull）
			List<UserSearchData> partners = api.GetFollowList();
			// The follow list is padded with nulls to one less than the member position count; if
			// Num were 4, two partners would become a, b, null.
			while (partners.Count < (int)SingleGuildBattleUnitSettingDialog.eSingleBattleMenberPosition.Num - 1)
			{
				partners.Add(null);
			}
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ResultPartnerData", partners);
			Hashtable exParam = new Hashtable();
			exParam["RewardList"] = api.GetRewardList();
			exParam["callback"] = (DialogCallback)((index) => { ReturnToArea(); return true; });
			exParam["areaData"] = null;
			exParam["followNum"] = api.GetFollowCount();
			exParam["followNumMax"] = api.GetFollowMaxCount();
			exParam["rankUpMessage"] = api.GetRankUpText();
			exParam["exp"] = api.GetGetExp();
			exParam["expNow"] = api.GetNowExp();
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.SingleBattleResult, exParam);
		});
	}

	// 敗北・撃破：継続の確認
	private void RunApiContinueInfo(bool isForceContinue)
	{
		NetworkAPI_SingleBattleContinueInfo api = new NetworkAPI_SingleBattleContinueInfo();
		api.Run(m_nRoomId, (api_base) =>
		{
			if (CheckApiResponseError(api_base))
			{
				return;
			}
			// Only the loss path shows the continue overlay with the collected rewards; a continue
			// from the info panel goes straight to the dialog.
			if (!isForceContinue)
			{
				m_Continue.gameObject.SetActive(true);
				m_Continue.ActiveMoonBackground(true);
				m_Continue.ListInit(m_RewardList);
			}
			Hashtable exParam = new Hashtable();
			exParam["RewardList"] = m_RewardList;
			exParam["continueCount"] = api.GetContinueCount();
			exParam["forceContinue"] = isForceContinue;
			exParam["callback"] = (DialogCallback)((index) =>
			{
				m_Continue.gameObject.SetActive(false);
				// Index 1 continues and index 2 opens the moon shop prompt; any other choice gives
				// up unless the dialog was forced, in which case it only closes.
				if (index == 1)
				{
					RunApiContinue();
				}
				else if (index == 2)
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
				}
				else if (!isForceContinue)
				{
					RunApiRetire();
				}
				return true;
			});
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.SingleBattleContinue, exParam);
		});
	}

	// 継続：バトル情報を取り直して再開
	private void RunApiContinue()
	{
		// After the continue request, battle info is fetched again so the manager holds the
		// restored state before BattleSetup runs.
		new NetworkAPI_SingleBattleContinue().Run((api_base) =>
		{
			if (CheckApiResponseError(api_base))
			{
				return;
			}
			// Unlike the first load, this info request uses the player's guild ID.
			new NetworkAPI_SingleBattleInfo().Run(GuildBattleManager.Instance.GetMyGuildId(), 0, (info_api) =>
			{
				if (CheckApiResponseError(info_api))
				{
					return;
				}
				GuildBattleManager.Instance.UpdateData(info_api);
				m_isRefreshDisp = true;
				ChangeState(eState.BattleSetup);
			});
		});
	}

	// ギブアップ
	private void RunApiRetire()
	{
		new NetworkAPI_SingleBattleRetire().Run(m_nRoomId, (api_base) =>
		{
			if (!CheckApiResponseError(api_base))
			{
				PlayerPrefs.DeleteKey(OokamiConst.SINGLE_BATTLE_ROOM_ID);
			}
			ReturnToArea();
		});
	}

	// フロントラインのエリア画面へ戻る（チュートリアルの終わりは指定の画面へ）
	private void ReturnToArea(int screen = (int)SceneManager.eScreenState.QuestFrontLineAreaMenu)
	{
		// Wait stops every state handler, and clearing the tap callback stops input during the
		// transition.
		ChangeState(eState.Wait);
		GuildBattleMapChip.SetClickCallback(null);
		// A screen value of zero or less falls back to the area screen.
		ScreenTransitions((screen > 0) ? (SceneManager.eScreenState)screen : SceneManager.eScreenState.QuestFrontLineAreaMenu, true);
	}
	#endregion

	#region button
	/// <summary>メニュー（勝利条件・残り継続回数・獲得報酬、ギブアップ）</summary>
	public void OnClickMenu()
	{
		OokamiSoundManager.PlaySeOk();
		Hashtable exParam = new Hashtable();
		exParam["WinCondition"] = (m_AreaData != null) ? m_AreaData.win_condition_text : string.Empty;
		exParam["ContinueCount"] = (m_AreaData != null) ? m_AreaData.continue_count : 0;
		exParam["RewardList"] = m_RewardList;
		exParam["callback"] = (DialogCallback)((index) =>
		{
			if (index == 1)
			{
				// Entering Wait before retiring stops turn processing while the request runs.
				ChangeState(eState.Wait);
				RunApiRetire();
			}
			return true;
		});
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.SingleBattleMenu, exParam);
	}
	#endregion
}
