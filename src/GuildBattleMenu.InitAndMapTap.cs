/*
 * Loads a guild battle map screen and routes taps on its map cells. The OnInit coroutine runs the
 * battle-start and battle-info APIs outside mission mode, waits for the manager, the list creator
 * and the map-cell array, then builds one battle chip per unit-list entry and binds each to its
 * unit info by matching index. CreateMap fills m_MapChipArray by cell number. Click and long-tap
 * callbacks are registered before the state changes to BattleSetup. A tap either reserves a move
 * or cycles an action panel through the units on a cell, and in mission mode the mission state
 * value limits which cells respond.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// バトルメニュー
/// </summary>
public partial class GuildBattleMenu : OokamiBaseMenu
{
	//==================================================
	// マップチップ
	//==================================================

	// マップチップクリック
	private void SendClickMapChip(GuildBattleMapChip chip)
	{
		// The operation time is refreshed before the enabled check, so even a tap that is then
		// ignored counts as activity.
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnUpdateOperationTime();

		if( IsClickMapChipEnabled() == false )
		{
			return;
		}
		// In mission mode only the state values listed here let a tap through; any other state
		// returns at once.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission == true )
		{
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 48 &&
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 61 &&
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 81 &&
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 93 &&					// ストーリー戦選択前
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 96 &&					// ストーリー戦選択中
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 101 &&					// 移動選択前
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 103 &&					// 移動選択中　移動時
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 112 &&					// 移動選択中　交戦時
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 129 &&
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 131 &&
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 133 &&
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 136 &&
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 138 &&
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 143)
			{
				return;
			}
		}

		// Both disabled chip types show the cost error, but the switch only breaks, so the rest of
		// the method still runs for these cells.
		switch( chip.GetThipType() )
		{
			case GuildBattleMapChip.eThipType.MoveDisabled:
			case GuildBattleMapChip.eThipType.MovePlusDisabled:
				ShowErrorMessageUseCostNone();
				break;
		}

		m_ArcanaPanel.OnSlideOut();

		GuildBattleMyUnitData unit = GetMyUnitData();
		// A regular unit tapping a move-area cell reserves a move; every other tap goes to the
		// action panel branch.
		if( unit.IsRegular() && chip.IsMoveArea() )
		{
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission == true )
			{
				// Because && binds tighter than ||, each state with a cell number blocks the move
				// unless the tapped cell is that number; for example, state 93 with cell 24 passes
				// and with cell 25 returns. States 96, 103, 112 and 143 block every move.
				if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 93 && chip.GetNo() != 24 ||
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 96 || 				// ストーリー戦選択中
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 101 && chip.GetNo() != 25 ||					// 移動選択前
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 103 || 				// 移動選択中　移動時
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 112 ||					// 移動選択中　交戦時
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 129 && chip.GetNo() != 29 ||
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 131 && chip.GetNo() != 30 ||
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 133 && chip.GetNo() != 31 ||
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 136 && chip.GetNo() != 32 ||
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 138 && chip.GetNo() != 33 ||
						SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 143 )
				{
					return;
				}
			}
			m_ActionSelectPanel.Close();
			// The reserve call gets only the cell number and Move; every other argument is zero or
			// None.
			RunApiBattleReserveAction(chip.GetNo(), GuildBattleConst.eActCd.Move, 0, GuildBattleConst.eObjectCd.None, 0, 0);
		}
		else
		{
			GuildBattleChip[] BattleChips = chip.GetBattleChips();
			// A cell with no battle chips closes any open panel and shows nothing.
			if( BattleChips == null || BattleChips.Length <= 0 )
			{
				m_ActionSelectPanel.Close();
				return;
			}

			// The status list is rebuilt only when a different cell is tapped; repeated taps on
			// the same cell keep the list and advance m_nUnitStatusCount instead.
			if( m_nOldUnitStatusThipNo != chip.GetNo() )
			{
				m_UnitStatusInfoList.Clear();
				m_nOldUnitStatusThipNo = chip.GetNo();
				m_nUnitStatusCount = 0;
				// Only the first chip whose unit info resolves goes in, because the loop breaks
				// after one add.
				for( int i = 0; i < BattleChips.Length; ++i )
				{
					GuildBattleUnitInfo battleUnitInfo = GetUnitInfo( BattleChips[i].GetUsrUserId() );
					if( battleUnitInfo != null )
					{
						m_UnitStatusInfoList.Add( battleUnitInfo );
						break;
					}
				}

				// Units whose cell number matches the tapped cell are then appended if they carry
				// Interference, or carry Reinforcement and belong to the player's own guild.
				List<GuildBattleUnitList> UnitList = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
				foreach( GuildBattleUnitList unit2 in UnitList )
				{
					bool IsMyGuild = (unit2.m_nTrnGuildId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
					if( chip.GetNo() == unit2.m_nThipNo )
					{
						if( (unit2.IsBitStatus( GuildBattleConst.eBitStatus.Reinforcement ) == true && IsMyGuild == true) || unit2.IsBitStatus( GuildBattleConst.eBitStatus.Interference ) == true )
						{
							m_UnitStatusInfoList.Add( GetUnitInfo( unit2.m_nUsrUserId ) );
						}
					}
				}
			}
			// With an empty list nothing is shown and the panel is left as it was.
			if( m_UnitStatusInfoList.Count > 0 )
			{
				if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission == true )
				{
					// Mission gating for the panel works like the move check: each listed state
					// allows only its paired cell number, and state 81 blocks every cell.
					if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 48 && chip.GetNo() != 11 ||
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 61 && chip.GetNo() != 19 ||
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 81 ||					// 戦闘結果前
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 93 && chip.GetNo() != 24 ||					// ストーリー戦選択前
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 96 && chip.GetNo() != 25 ||					// ストーリー戦選択中
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 101 && chip.GetNo() != 25 ||					// 移動選択前
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 103 && chip.GetNo() != 26 ||					// 移動選択中　移動時
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 112 && chip.GetNo() != 26 ||					// 移動選択中　交戦時
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 129 && chip.GetNo() != 29 ||
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 131 && chip.GetNo() != 30 ||
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 133 && chip.GetNo() != 31 ||
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 136 && chip.GetNo() != 32 ||
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 138 && chip.GetNo() != 33 ||
							SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 143 && chip.GetNo() != 35 )
					{
							return;
					}

					// Tap targets are switched off while the panel is open in mission mode;
					// CloseActionPanelCallback switches them back on.
					TapTargetActive(false, false);
				}
				m_ActionSelectPanel.Show(chip, m_UnitStatusInfoList[m_nUnitStatusCount],() => CloseActionPanelCallback());

				// The index wraps to give a round robin: with three entries, successive taps show
				// entries 0, 1, 2, 0 and so on.
				++m_nUnitStatusCount;
				if( m_nUnitStatusCount >= m_UnitStatusInfoList.Count )
				{
					m_nUnitStatusCount = 0;
				}
			}
		}
	}

	private void CloseActionPanelCallback()
	{
		// Clearing the cached cell to -1 makes the next tap, even on the same cell, rebuild the
		// list and start again from the first entry.
		m_nOldUnitStatusThipNo = -1;
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission == true )
		{
			TapTargetActive(true, true);
		}
	}

	// マップチップを長押し
	private void SendLongTapMapChip(GuildBattleMapChip select_chip)
	{
		// Like the click handler, the long tap refreshes the operation time before checking
		// whether taps are enabled.
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnUpdateOperationTime();

		if( IsClickMapChipEnabled() == false )
		{
			return;
		}

		GuildBattleChip[] BattleChips = select_chip.GetBattleChips();
		List<GuildBattleUnitList> UnitList = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
		GuildBattleUnitList longUnitList = null;
		// Scans the cell's chips in order and stops at the first whose unit info is a corps or
		// foothold and has a unit-list entry with the same user id.
		for( int i = 0; i < BattleChips.Length; ++i )
		{
			GuildBattleChip Chip = BattleChips[i];
			GuildBattleUnitInfo UnitInfo = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( Chip.GetUsrUserId() );
			// Precedence reads this as null, or neither corps nor foothold; such chips are
			// skipped.
			if( UnitInfo == null || UnitInfo.IsCorps() == false && UnitInfo.IsFoothold() == false )
			{
				continue;
			}

			for( int j = 0; j < UnitList.Count; ++j )
			{
				if( UnitList[j].m_nUsrUserId == Chip.GetUsrUserId() )
				{
					longUnitList = UnitList[j];
					break;
				}
			}
			if( longUnitList != null )
			{
				break;
			}
		}
		// If no chip qualifies, the previous move-area unit stays as it was.
		if( longUnitList == null )
		{
			return;
		}
		// Stores the chosen unit, zeroes the selection timer and sets the refresh flag; nothing
		// else is changed here.
		m_MoveAreaUnit = longUnitList;
		m_fSelectChipTime = 0.0f;
		m_isRefreshDisp = true;
	}

	//==================================================
	// 内部データ系
	//==================================================

	private GuildBattleUnitInfo GetUnitInfo(long usr_user_id)
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(usr_user_id);
	}

	//==================================================
	// API完了待ち
	//==================================================

	// APIエラーならバトル終了
	private bool CheckApiResponseError(NetworkAPI_Base api_base)
	{
		// Returns true on any API error, but only the two listed codes force the battle to end;
		// other errors just let the caller stop, as OnInit does with yield break.
		if( api_base.IsError() == true )
		{
			int res_code = api_base.GetResCode();
			if( res_code == NetworkAPI_BaseErrorConst.ERROR_300 ||
					res_code == NetworkAPI_BaseErrorConst.ERROR_99999 )
			{
				OnErrorBattleEnd(api_base.GetResCodeMsg());
			}
			return true;
		}
		return false;
	}

	//==================================================
	// 終了待ち
	//==================================================

	// バトル強制終了
	private void OnErrorBattleEnd(string message)
	{
		// The message is cached under the error key before the state change, so it is already set
		// when the Error state is entered.
		m_StateCtrl.SetCacheData(CONST_STCTRL_CACHE_ERROR_MESSAGE, message);
		ChangeState(eState.Error);
	}

	//==================================================
	// コルーチン系
	//==================================================
	
	// 有効にしたときが来た
	private IEnumerator OnForce()
	{
		// Pairs unit_list[i] with m_BattleChipList[i], as OnInit does, so the chip list must have
		// been built from this same unit list and be at least as long.
		List<GuildBattleUnitList> unit_list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
		for( int i = 0; i < unit_list.Count; ++i )
		{
			GuildBattleUnitList unit = unit_list[i];
			GuildBattleUnitInfo info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( unit.m_nUsrUserId );
			info.SetChip( m_BattleChipList[i] );
		}
		m_btnManaCharge.Init();
		m_ArcanaPanel.OnInit(null);

		m_lblRevivalConstGP.text = GuildBattleConst.GetUseGpCost(GuildBattleConst.eActCd.Revival, 0).ToString();

		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetMapChipList(m_MapChipArray);
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetMapScrollView(m_uiMapScrollView);

		GuildBattleMapChip.SetClickCallback(SendClickMapChip);
		GuildBattleMapChip.SetLongTapCallback(SendLongTapMapChip);

		// The update flag and coroutine handle are cleared only after ForceUpdate has finished.
		yield return StartCoroutine(ForceUpdate());

		m_isRunUpdate = false;
		m_corForceUpdate = null;
	}

	// リソース情報取得
	private IEnumerator OnInit()
	{
		OokamiSoundManager.LoadResource(eSoundGroup.GuildBattle);

		// Resets activity, move-area and API flags, since the menu may be initialised again after
		// an earlier battle.
		m_lActivityTimeStamp = 0;
		m_MoveAreaUnit = null;
		m_isApiStop = false;
		m_isLocalGpCureFlag = true;

		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(false, false);

		// インジケータを出す
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator();

		m_eEffectCtrlCheck = GuildBattleEffectManager.eEffectCtrl.None;

		// Each guild's foothold root is parented under m_objPlacementWait before its sprites are
		// handed to the manager.
		for( int i = 0; i < GuildBattleManager.CONST_GUILD_MAX; ++i )
		{
			m_rootFootholds[i].transform.AttachParent(m_objPlacementWait);
		}
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetSprFoothold(m_sprFootholds);

		// The start API object is always created, but it is only run outside mission mode; in
		// mission mode the unrun object is still passed to the coroutines and to Initialize below.
		NetworkAPI_BattleStart BattleStartApi = new NetworkAPI_BattleStart();
		if( m_isBattleMission == false )
		{	// ミッションモードでない
			// IsWait is captured by the callback and polled once per frame, which turns the
			// callback-style API into a coroutine wait.
			bool IsWait = true;
			BattleStartApi.Run(GuildDataManager.GetGuildBattleRoomId(), (api_base) =>
			{
				IsWait = false;
			});
			while( IsWait == true ) { yield return null; }

			if( CheckApiResponseError(BattleStartApi) == true )
			{
				yield break;
			}

			IsWait = true;
			m_BattleInfoApi = new NetworkAPI_BattleInfo();
			// The info request is keyed by the guild id returned from the start response, so it
			// must follow the start call.
			m_BattleInfoApi.Run(BattleStartApi.GetBattleTrnGuildId(), 0, (api_base) =>
			{
				IsWait = false;
			});

			while( IsWait == true ) { yield return null; }

			if( CheckApiResponseError(m_BattleInfoApi) == true )
			{
				yield break;
			}
		}

		// Background, sound and period setup run alongside and are not awaited; only the manager's
		// Initialize is awaited.
		StartCoroutine(OnLoadBG(BattleStartApi));

		StartCoroutine(SetSoundId(BattleStartApi));

		StartCoroutine(SetPeriodCd(BattleStartApi));

		yield return StartCoroutine(SingletonMonoBehaviour<GuildBattleManager>.Instance.Initialize(m_BattleInfoApi, BattleStartApi, m_isBattleMission, m_MissionNumber));

		StartCoroutine(LoadVoiceResource(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId()));

		// CreateMap is not awaited; the loading loop below keeps yielding until the manager and
		// creator report finished and CreateMap has assigned m_MapChipArray, which it does last.
		StartCoroutine(CreateMap());

		if( m_isBattleMission == false )
		{
			m_Activity.OnStart();
		}

		// スクリーン遷移（ログ画面はマップに重ねて出す：マップは隠さずに動かし続ける）
		ScreenTransitions(SceneManager.eScreenState.GuildBattleLogMenu, false);

		// ロード処理
		while( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsInitializeEnd() == false || m_creator.initFinish == false || m_MapChipArray == null )
		{
			yield return null;
		}

		// チップ作成
		List<GuildBattleUnitList> unit_list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
		m_BattleChipList = new List<GuildBattleChip>();
		for( int i = 0; i < unit_list.Count; ++i )
		{
			GuildBattleUnitList unit = unit_list[i];
			GuildBattleChip chip;
			// A foothold unit with a nonzero object id gets a FootholdSingle chip; every other
			// unit gets a chip of its own object code.
			if( unit.m_nObjectCd == (int)GuildBattleConst.eObjectCd.Foothold && unit.m_lObjectId != 0 )
			{
				chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.CreateChip(GuildBattleConst.eObjectCd.FootholdSingle);
			}
			else
			{
				chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.CreateChip((GuildBattleConst.eObjectCd)unit.m_nObjectCd);
			}
			chip.ResetParameter();
			// New chips are reset and parked under m_objPlacementWait, and are added in unit-list
			// order so index i matches unit_list[i].
			chip.transform.AttachParent(m_objPlacementWait);
			m_BattleChipList.Add(chip);
		}

		// バトル情報再取得用のタイマー初期化
		m_IsRunBattleInfoApiTime = false;
		m_fRunBattleInfoApiTime = 0.0f;

		m_UnitStatusInfoList = new List<GuildBattleUnitInfo>();
		// -1 marks that no cell's status list is cached, so the first tap always builds one.
		m_nOldUnitStatusThipNo = -1;

		// ヘッダ初期化
		m_Header.Init(GetMyUnitData(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildList());

		// エフェクト初期化
		GetEffectMan().Init();

		// インジケータを消す
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(false, true);
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();

		// ユニットにチップ情報をセット
		for( int i = 0; i < unit_list.Count; ++i )
		{
			GuildBattleUnitList unit = unit_list[i];
			GuildBattleUnitInfo info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( unit.m_nUsrUserId );
			// Binds each unit's info to the chip at the same index, relying on the order set up in
			// the chip loop above.
			info.SetChip( m_BattleChipList[i] );
		}
		m_btnManaCharge.Init();
		m_ArcanaPanel.OnInit(null);

		m_lblRevivalConstGP.text = GuildBattleConst.GetUseGpCost(GuildBattleConst.eActCd.Revival, 0).ToString();

		// マップチップマネージャーにマップチップ情報をセット
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetMapChipList(m_MapChipArray);
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetMapScrollView(m_uiMapScrollView);

		GuildBattleMapChip.SetClickCallback(SendClickMapChip);
		GuildBattleMapChip.SetLongTapCallback(SendLongTapMapChip);
		// Both side-button containers get a null tap action at setup.
		SetMapSideButtonCallback(null);

		m_Header.SetBtnUpdateActive(true);

		// Mission mode moves on to the next mission step; otherwise the guild id from the start
		// response is stored in the guild data.
		if( m_isBattleMission == true )
		{
			CallbackNextMission();
		}
		else
		{
			GuildDataManager.SetTrnGuildId( BattleStartApi.GetBattleTrnGuildId() );
		}

		ChangeState(eState.BattleSetup);
	}

	//-----------------------------------------------
	// マップ作成
	//-----------------------------------------------
	private IEnumerator CreateMap()
	{
		// One entry per map column, plus a change-item container added at both the top and the
		// bottom of the list.
		List<int> init_list = new List<int>();
		for( int i = 0; i < (int)GuildBattleManager.GetMapCellX(); ++i )
		{
			init_list.Add(i);
		}
		CreateListAddObjTopAndBottom<int>(init_list, m_prefabMapChipChange, m_prefabMapChipChange, 1);

		while( m_creator.initFinish == false )
		{
			yield return null;
		}

		UIPanel uiPanel = m_creator.GetScrollView().panel;
		uiPanel.SetRect(0, 35, uiPanel.width, uiPanel.height + 74);

		//マップチップを詰め込んだ配列を作り検索速度を向上させる
		m_MapChipArray = new GuildBattleMapChip[GuildBattleManager.GetMapCellNum()];
		List<BaseListItemContainer> itemContainer = GetListData();
		// Skips the first and last containers, which are the change containers read by the two
		// getters below, and reads the chip array of each grid item in between.
		for( int i = 1; i < itemContainer.Count-1; ++i )
		{
			GuildBattleMapChipGridItem item = ((GridListItemContainer)itemContainer[i]).GetItems()[0] as GuildBattleMapChipGridItem;
			
			GuildBattleMapChip[] chipArray = item.GetParameter() as GuildBattleMapChip[];
			foreach( var e in chipArray )
			{
				// Chips are indexed by their own cell number, so every GetNo must fall from 0 to
				// GetMapCellNum() minus 1.
				m_MapChipArray[e.GetNo()] = e;
			}
		}
	}
	//マップチップ切り替え用全体コンテナの取得(隅のみ)
	private GuildBattleMapChipChangeGridListItemContainer GetMapChipChangeContainer()
	{
		// The first list entry is the top change container built by CreateMap.
		return GetListData()[0] as GuildBattleMapChipChangeGridListItemContainer;
	}
	//マップチップ切り替え用全体コンテナの取得(下のみ)
	private GuildBattleMapChipChangeGridListItemContainer GetMapChipChangeBottomContainer()
	{
		List<BaseListItemContainer> itemContainer = GetListData();
		// The last list entry is the bottom change container.
		return itemContainer[itemContainer.Count - 1] as GuildBattleMapChipChangeGridListItemContainer;
	}

	private void SetMapSideButtonCallback(System.Action<object> callback)
	{
		GuildBattleMapChipChangeGridListItemContainer	container = GetMapChipChangeContainer();
		// The same callback, or null, is set on the top and bottom containers so the two always
		// behave alike.
		container.SetTapAction( callback, null );
		container = GetMapChipChangeBottomContainer();
		container.SetTapAction( callback, null );
	}

	private void OnClickMapSideButtonStartPriorWait(object obj)
	{
		// This button shows its message only outside mission mode.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission == true )
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnUpdateOperationTime();
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Battle_Side_Btn_Message_StartPriorWait"), null);
	}
	private void OnClickMapSideButtonInterval(object obj)
	{
		// In mission mode the message shows only in state 118.
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission == true && SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 118 )
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnUpdateOperationTime();
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Battle_Side_Btn_Message_Interval"), null);
	}
	private void OnClickMapSideButtonBattle(object obj)
	{
		// In mission mode only state 75 passes; outside it, a battle code of 11 also returns with
		// no sound or popup.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission == true && SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 75 )
		{
			return;
		}

		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == 11)
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnUpdateOperationTime();
		GuildBattleMyUnitData myUnit = GetMyUnitData();
		//貴様はもう死んでいる
		if(myUnit.IsDeath() == true)
		{
			// A dead unit closes the action panel and gets the incapacitation message instead of a
			// confirmation.
			m_ActionSelectPanel.Close();
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get("Guild_Battle_Error_Message_Behavioral_Incapacitation"), null);
			return;
		}
		//自分のターンじゃない時は撤退も地上支援も行えない
		if(myUnit.IsRegular() == true || myUnit.IsSupport() == true)
		{
			// Regular and support units are refused during the enemy's turn, and the title and
			// text are chosen by whether the unit is regular.
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyTeamTurn() == false )
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( (myUnit.IsRegular() == true ? TextGetter.Get("Guild_Battle_Withdrawal"):TextGetter.Get("Guild_Battle_Stormed")), (myUnit.IsRegular() == true ? TextGetter.Get("Guild_Battle_Error_Message_EnemyTurn_Withdrawal"):TextGetter.Get("Guild_Battle_Error_Message_EnemyTurn_Stormed")), null);
				return;
			}
		}
		// A unit on the map (chip number 0 or more) withdraws: Withdrawal for a regular unit, SupportCancel
		// otherwise. A support unit off the map is offered Stormed. Any other unit off the map
		// gets no dialog.
		if(myUnit.m_nThipNo >= 0)
		{
			GuildBattleConst.eActCd act_cd = (myUnit.IsRegular() == true ? GuildBattleConst.eActCd.Withdrawal : GuildBattleConst.eActCd.SupportCancel);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleActConfirmationDialog(act_cd, 
				(result) =>
				{
					// The reservation is sent only after the player confirms the dialog, using the
					// act code chosen above.
					RunApiBattleReserveAction(GetMyUnitInfo(), act_cd, 0, 0);
					return true;
				});
		}
		else if(myUnit.IsSupport() == true)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleActConfirmationDialog(GuildBattleConst.eActCd.Stormed, 
				(result) => 
				{
					RunApiBattleReserveAction(GetMyUnitInfo(), GuildBattleConst.eActCd.Stormed, 0, 0);
					return true;
				});
		}
	}


	/// <summary>
	/// These wrappers forward to the GuildBattleManager singleton and add no logic of their own.
	/// </summary>
	public long GetMyGuildId()
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId();
	}
	private GuildBattleMyUnitData GetMyUnitData()
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData();
	}

	private GuildBattleUnitInfo GetMyUnitInfo()
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitInfo();
	}

	// Idから配列番号を取得する
	public int GetGuildIdToIdx(int nId)
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildIdToIdx(nId);
	}

	// 配列番号からGuildを取得する
	public Guild GetGuildIdxToGuild(int idx)
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildIdxToGuild(idx);
	}

	// idからGuildを取得する
	public Guild GetGuildIdToGuild(int id)
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildIdToGuild(id);
	}

	void UpdateCommandLayout()
	{
		GuildBattleMyUnitData myUnit = GetMyUnitData();

		// Starts with SetDefaultCommandEnabled(false), then enables GPCure in mission mode only;
		// ManaCharge needs guild mana above zero and a living unit.
		SetDefaultCommandEnabled(false);
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission == true )
		{
			GetButtonBig(eButtonDefaultCommand.GPCure).isEnabled = true;
		}

		GetButtonBig(eButtonDefaultCommand.ManaCharge).isEnabled = ( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuilManaPoint() > 0 && !myUnit.IsDeath());

		// A dead unit sees Revival and ArcanaSupport and loses Yell and Arcana.
		if( myUnit.IsDeath() == true )
		{
			GetButtonBig(eButtonDefaultCommand.Yell).gameObject.SetActive(false);
			GetButtonBig(eButtonDefaultCommand.Arcana).gameObject.SetActive(false);
			GetButtonBig(eButtonDefaultCommand.Revival).gameObject.SetActive(true);
			GetButtonBig(eButtonDefaultCommand.Revival).isEnabled		= true;
			GetButtonBig(eButtonDefaultCommand.ArcanaSupport).gameObject.SetActive(true);
			GetButtonBig(eButtonDefaultCommand.ArcanaSupport).isEnabled = true;
		}
		else
		{
			GetButtonBig(eButtonDefaultCommand.Revival).gameObject.SetActive(false);
			// Arcana is enabled for every living unit, even the support case that then hides it.
			GetButtonBig(eButtonDefaultCommand.Arcana).isEnabled = true;
			if( myUnit.IsRegular() == true )
			{
				GetButtonBig(eButtonDefaultCommand.Yell).gameObject.SetActive(false);
				GetButtonBig(eButtonDefaultCommand.Arcana).gameObject.SetActive(true);
				GetButtonBig(eButtonDefaultCommand.ArcanaSupport).gameObject.SetActive(false);
			}
			else if( myUnit.IsSupport() == true )
			{
				// A support unit gets Yell and ArcanaSupport in place of Arcana; units that are
				// neither regular nor support get the same buttons as regular ones.
				GetButtonBig(eButtonDefaultCommand.Yell).gameObject.SetActive(true);
				GetButtonBig(eButtonDefaultCommand.Yell).isEnabled			= true;
				GetButtonBig(eButtonDefaultCommand.ArcanaSupport).gameObject.SetActive(true);
				GetButtonBig(eButtonDefaultCommand.ArcanaSupport).isEnabled = true;

				GetButtonBig(eButtonDefaultCommand.Arcana).gameObject.SetActive(false);
			}
			else
			{
				GetButtonBig(eButtonDefaultCommand.Yell).gameObject.SetActive(false);
				GetButtonBig(eButtonDefaultCommand.ArcanaSupport).gameObject.SetActive(false);
				GetButtonBig(eButtonDefaultCommand.Arcana).gameObject.SetActive(true);
			}
		}
	}
}
