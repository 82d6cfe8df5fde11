/*
 * Runs the guild battle menu's states, one step per frame: attack playback, the break between
 * rounds, the end of the game, the screen change and the error popup. Each Main method moves
 * through m_nStep, waiting on effect handles, timers, alpha fades or server values before it calls
 * ChangeState, and most Ctors set m_nStep back to 0. Attack and arcana data pass through
 * m_StateCtrl's cache. Reading with false leaves the entry in place, reading with true removes it,
 * and the Dtors remove whatever is left. The interval states hide the first and last list items,
 * build the interval UI and move unit chips between the placement areas and the waiting object.
 * They show those list items again when the disabled-placement state ends.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GuildBattleMenu :  OokamiBaseMenu
{
	private void StateBattleBattleNormalAttackMain( float deltaTime )
	{
		// Called every frame in each battle action state, before any step runs.
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnUpdateOperationTime();
		switch(m_nStep)
		{
		case 0:
			// ボイス
			PlayVoice( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId(),
					   OokamiConst.eVoiceGroup.VoiceAttack );
			
			// Read with false so the entry stays cached for step 1. The list needs at least one
			// activity, and that activity needs at least one target id, because both index 0 reads
			// below depend on it.
			List<GuildBattleActivityList> _CacheAttackList = m_StateCtrl.GetCacheData( CONST_STCTRL_CACHE_ACTIVITY_LIST, false ) as List<GuildBattleActivityList>;
			// The cut-in is keyed on the user that owns the first target unit of the first
			// activity, even when the list holds several activities.
			long lTeamMasterId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleUnitIdToUsrUserId( _CacheAttackList[0].m_lTargetUnitIds[0] );

			//カットイン
			m_eEffectCtrlCheck = GetEffectMan().PlayAttackCutIn( lTeamMasterId, _CacheAttackList[0].m_uActivityBitStatus, -1 );
			// Step 0 runs once, starting the voice and cut-in. Step 1 waits for them.
			++m_nStep;
		break;
		case 1:
			//カットインが終わるまで待機
			if( GetEffectMan().IsPlaying( m_eEffectCtrlCheck ))return;
			
			//通常攻撃
			List<GuildBattleActivityList> _Attack = m_StateCtrl.GetCacheData( CONST_STCTRL_CACHE_ACTIVITY_LIST, true ) as List<GuildBattleActivityList>;
			// Each cached activity gets its own trail, after the single cut-in has finished.
			for (int i = 0; i < _Attack.Count; i++)
			{
				PlayNormalAttackTrail(_Attack[i]);
			}
			// Resets the timer that step 2 uses to hold the state for one second after the trails
			// start.
			m_fLocalTime = 0.0f;
			++m_nStep;
			break;
		case 2://待ち
			// Waits until deltaTime adds up to at least 1.0 seconds. At 60 fps that is about 60
			// frames.
			m_fLocalTime += deltaTime;
			if( m_fLocalTime >= 1.0f )
			{
				++m_nStep;
			}
			break;
		default:
			// Every attack state returns to BattleTurnJudge once its steps are done.
			ChangeState( eState.BattleTurnJudge, false );
			break;
		}

	}

	private void StateBattleBattleNormalAttackDtor()
	{
		// Clears the handle so the next state does not wait on this cut-in.
		m_eEffectCtrlCheck = GuildBattleEffectManager.eEffectCtrl.None;
		// Removes the activity list even if the state is left before step 1 took it.
		m_StateCtrl.GetCacheData(CONST_STCTRL_CACHE_ACTIVITY_LIST, true);//キャッシュデータを破棄する
	}

	private void StateBattleBattleChainAttackCtor()
	{
		m_nStep = 0 ;
		// The map chips are reset before the chain attack plays.
		OnResetMapChip();
	}


	private void StateBattleBattleChainAttackMain( float deltaTime )
	{
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnUpdateOperationTime();
		switch(m_nStep) {
			
		case 0 :
			// ボイス
			PlayVoice(
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId(),
			OokamiConst.eVoiceGroup.VoiceAttack
			);
			
			// 連携攻撃
			PlayChainAttackEffect(m_StateCtrl.GetCacheData( CONST_STCTRL_CACHE_ACTIVITY_LIST, true ) as List<GuildBattleActivityList>);
			m_nStep ++ ;
			break ;
			
		case 1 :
			// Stays on step 1 for as long as any chain attack effect is still playing.
			if(GetEffectMan().IsPlayingChainAttackEffect()) return ;
			m_nStep ++ ;			
			break ;
		default :
			ChangeState( eState.BattleTurnJudge, false ) ;
			break;
		}
	}
		
	private void StateBattleBattleArcanaCtor()
	{
		m_nStep = 0 ;
		OnResetMapChip();
	}


	private void StateBattleBattleArcanaMain( float deltaTime )
	{
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnUpdateOperationTime();

		switch(m_nStep) {
		case 0 :
			// Read without removing. Step 1 reads the same entry again and removes it.
			GuildBattleActivityList _ArcanaAttack = m_StateCtrl.GetCacheData( CONST_STCTRL_CACHE_BATTLE_ARCANA_ATTACK, false  ) as GuildBattleActivityList;
			
			//演出時間
			StartCoroutine( WaitPlayVoice( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId(),
			                               OokamiConst.eVoiceGroup.VoiceArcana, 0.3f ));
			
			// The master id is looked up as a string. When no record matches, no cut-in is
			// started.
			MasterArcana.Data _ArcanaData = MasterArcana.Get(_ArcanaAttack.m_nMstArcanaId.ToString());
			if (_ArcanaData != null)
			{
				GetEffectMan().PlayArcanaCutInEffect( _ArcanaData );//カットイン演出
			}
			++m_nStep;
			break;
		case 1 :
			//カットインが終わるまで待機
			if( GetEffectMan().IsPlaying( GuildBattleEffectManager.eEffectCtrl.Ougi )) return ;

			//アルカナ演出
			PlayArcanaEffect(m_StateCtrl.GetCacheData( CONST_STCTRL_CACHE_BATTLE_ARCANA_ATTACK, true ) as GuildBattleActivityList);
			++m_nStep;
			break;
		default:
			ChangeState(eState.BattleTurnJudge , false);
			break;
		}
	}
	
	private void StateBattleBattleArcanaDtor()
	{
		// Clears the arcana entry if the state ends before step 1 removed it.
		m_StateCtrl.GetCacheData(CONST_STCTRL_CACHE_BATTLE_ARCANA_ATTACK, true);//キャッシュデータを破棄する
	}
	
	private void StateBattleIntervalEffectCtor()
	{
		m_Header.ChangeTurn( false, true );
		SetMapSideButtonCallback( OnClickMapSideButtonInterval );

		m_eEffectCtrlCheck = GuildBattleEffectManager.eEffectCtrl.None;
		long lMyGuildId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId();
		List<Guild> _GuildList = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildList();
		// Works out, for each guild, how many destructions have been added since the last saved
		// count. Only the first guild with a nonzero difference plays an effect, because of the
		// break below.
		for( int i = 0; i < _GuildList.Count; ++i )
		{
			Guild _Guild = _GuildList[i];
			int nOldTimeDestroyNum = _Guild.GetTemporarilyDestroyNum();
			// Returns the newly saved count. The old count is subtracted from it. For example, old
			// 1 and saved 2 give 1, which means partial destruction.
			int nNewTimeDestroyNum = _Guild.OnTemporarilySavedDestroyNum() - nOldTimeDestroyNum;

			// A guild with no new destruction plays nothing, and the loop moves on to the next
			// guild.
			if( nNewTimeDestroyNum == 0 )
			{
				continue;
			}

			//中間地点特別演出
			if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
			{
				if ( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 144 )
				{
					// Under this mission state, any difference is forced to 2. That always selects
					// complete destruction.
					nNewTimeDestroyNum = 2; //自軍は一気に陥落
				}
			}
			// 実際使う奴はこっちのｋやつ。
			GuildBattleEffectManager.eIntervalDestructionKind eDestructionKind = GuildBattleEffectManager.eIntervalDestructionKind.MyTeam_PartialDestruction;

			// Exactly 1 means partial destruction. Any other nonzero value means complete
			// destruction. Whether it counts as the player's side or the enemy's depends on the
			// guild id.
			if( nNewTimeDestroyNum == 1 ){
				eDestructionKind = _Guild.m_nGuildId == lMyGuildId ? GuildBattleEffectManager.eIntervalDestructionKind.MyTeam_PartialDestruction
				                                                   : GuildBattleEffectManager.eIntervalDestructionKind.EnemyTeam_PartialDestruction;
			}else{
				eDestructionKind = _Guild.m_nGuildId == lMyGuildId ? GuildBattleEffectManager.eIntervalDestructionKind.MyTeam_CompleteDestruction
																   : GuildBattleEffectManager.eIntervalDestructionKind.EnemyTeam_CompleteDestruction;
			}
			// If no guild qualifies, the handle stays None, and step 0 of the Main method does not
			// wait on it.
			m_eEffectCtrlCheck = GetEffectMan().PlayIntervalDestructionEffect(eDestructionKind);
			//ターンの終わりはきそ１つしか壊れない仕様のはずだが、一応すべてのギルドを走査している。
			break;
		}
		m_nStep = 0;
	}

	private void StateBattleIntervalEffectMain( float deltaTime )
	{
		// While this mission condition holds, the whole method returns early. The button updates
		// at its end are also skipped.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission &&
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState >= 143 &&
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_MissionNumber == GuildBattleConst.eMissionList.IntermediateThirdPart2 )
		{
			return;
		}
		switch( m_nStep )
		{
		case 0:
			UpdateBattle();

			//演出中は処理を抜ける
			//リソース管理生成待ち
			if( IsAttackProduction() == true )
			{
				break;
			}
			if( GetEffectMan().IsPlaying( m_eEffectCtrlCheck ) == true )
			{
				break;
			}
			//BGMをフェードアウトさせたり、フェードインさせて再生
			//演出演出終了後に再生、FadeInの再生はラウンド数から決める。
			if ( m_StateCtrl.GetPrevState() == 1 )
			{	//前回の状態が戦闘なら今が前半
				// Uses the previous state to pick a BGM slot from the round number. For round 2
				// this gives (2-1)*2-1 = 1. For round 1 it gives -1, which is clamped to 0.
				int nWork = ((SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleRound()-1)*2)-1;
				if(nWork < 0)
				{
					nWork = 0;
				}
				else if(m_lBgmResourceId.Length-1 < nWork )
				{
					nWork = (m_lBgmResourceId.Length-1);
				}
				OokamiSoundManager.LoadAndPlayBgm( m_lBgmResourceId[nWork] );
			}
			else
			{
				// In the other branch, round 2 gives 2*2-1 = 3. Both results are clamped to the
				// last index of m_lBgmResourceId.
				int nWork = ((SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleRound()*2)-1);
				if(nWork < 0)
				{
					nWork = 0;
				}
				else if(m_lBgmResourceId.Length-1 < nWork )
				{
					nWork = (m_lBgmResourceId.Length-1);
				}
				OokamiSoundManager.LoadAndPlayBgm( m_lBgmResourceId[nWork] );
			}

			//崩壊演出終わりは中間開始前にきれ
			if( m_eEffectCtrlCheck == GuildBattleEffectManager.eEffectCtrl.EndCollapseCastleWin  ||
				m_eEffectCtrlCheck == GuildBattleEffectManager.eEffectCtrl.EndCollapseCastleLose  )
			{			
				// The castle-collapse end effects are destroyed before the interval-start effect
				// takes over the handle.
				GetEffectMan().DestroyEffect(m_eEffectCtrlCheck);
			}
			m_eEffectCtrlCheck = GetEffectMan().PlayIntervalStart();

			//unit名を消す
			RemoveUnitName();

			++m_nStep;
			break;
		case 1:
			UpdateBattle();
			float fAlpha = m_creator.GetAlpha();

			//徐々にフェードさせる
			fAlpha-=deltaTime;
			if( fAlpha < 0.0 )
			{
				//腕を切り離す
				for( int i = 0; i < m_BattleChipList.Count; ++i )
				{
					// Once the map is invisible, every battle chip is moved under the waiting
					// object, and its chain and abnormal-state visuals are cleared. This happens
					// before step 2.
					m_BattleChipList[i].transform.AttachParent(m_objPlacementWait);
					m_BattleChipList[i].UpdateChainTileObject( false );
					m_BattleChipList[i].UpdateAbNormalStateObjectAllNone();
				}

				fAlpha = 0.0f;
				++m_nStep;
			}
			
			m_creator.SetAlpha(fAlpha);
			break;
		case 2:
			//崩壊演出終わりは中間開始前にきれ
			if( GetEffectMan().IsPlaying( m_eEffectCtrlCheck ) == true )
			{
				break;
			}
			
			//破棄
			GetEffectMan().DestroyEffect(m_eEffectCtrlCheck);
			//中間演出
			m_eEffectCtrlCheck = GetEffectMan().PlayIntervalLoading();
			
			++m_nStep;
			break;
		default:

			// カウントダウン、位置設定
			// 中間前半、中間後半2

			// カウントダウン
			if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission && SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_MissionNumber == GuildBattleConst.eMissionList.IntermediateSecond)
			{
			}
			else
			{
				// Otherwise, the state waits while the battle status code equals 14. Any other
				// code destroys the loading effect and moves on to interval placement.
				if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleStatusCd() != 14 )
				{	// ↑中間地点特別演出が始まったらこのif文を抜けてしまう
					GetEffectMan().DestroyEffect(m_eEffectCtrlCheck);
					m_eEffectCtrlCheck = GuildBattleEffectManager.eEffectCtrl.None;
					ChangeState( eState.IntervalPlacementEnabled, false );
				}
				break;

			}

			break;
		}

		// These UI updates run every frame after the switch, whatever the step. Mana charge is
		// enabled only when the guild's mana is above zero.
		m_lblComboChance.gameObject.SetActive(false);

		SetDefaultCommandEnabled( false );
		GetButtonBig(eButtonDefaultCommand.Arcana).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.ArcanaSupport).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.GPCure).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.ManaCharge).isEnabled = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuilManaPoint() > 0;
	}

	private void StateIntervalPlacementEnabledCtor()
	{
		List<BaseListItemContainer> _List = GetListData();
		
		// Hides the first and last list items. The list must hold at least one item.
		// StateIntervalPlacementDisasbledDtor shows them again.
		_List[0].gameObject.SetActive( false );
		_List[_List.Count-1].gameObject.SetActive( false );

		// jsonから取ったデータ構造から向こうのデータを削除
		SingletonMonoBehaviour<GuildBattleManager>.Instance.m_dicChipViewCd.Clear();
		
		m_creator.resetEnabled = true;
		m_creator.ResetPos();

		UIPanel _Panel = m_creator.GetScrollView().panel;
		// Moves the panel's top edge to 35 and makes it 74 taller.
		_Panel.SetRect( 0.0f, 35, _Panel.width, _Panel.height + 74.0f );//スクロールバーは表示されない

		// Creates the interval UI under the creator. It is destroyed in the default step of the
		// Main method.
		m_uiInterval = Instantiate( m_prefabIntervalUI ) as GuildBattleIntervalUI;
		ClassExtension.AttachParent(m_uiInterval.transform , m_creator.gameObject );
		
		m_uiInterval.Init();

		m_nStep = 0;
		UpdateBattle();

		GuildBattleMyUnitData _MyUnitData = GetMyUnitData();
		// Saves the unit's bit status. The Main method compares against it and calls UpdateBattle
		// only when the status changes.
		m_IntervalTempBitStatus = _MyUnitData.m_uBitStatus;
	}
	
	private void StateIntervalPlacementEnabledMain( float delatTime )
	{
		GuildBattleMyUnitData _MyUnitData = GetMyUnitData();
		if( m_IntervalTempBitStatus != _MyUnitData.m_uBitStatus )
		{
			UpdateBattle();
			m_IntervalTempBitStatus = _MyUnitData.m_uBitStatus;
		}

		UpdateGP();		

		m_btnManaCharge.Refresh();
		
		m_Header.Refresh( GetMyUnitData(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildList() );

		GuildBattleManager _GuildBattleMan = SingletonMonoBehaviour<GuildBattleManager>.Instance;

		//インターバルのモード保持
		GetButtonBig(eButtonDefaultCommand.Arcana).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.ArcanaSupport).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.Yell).isEnabled = false;
		GetButtonBig(eButtonDefaultCommand.GPCure).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.ManaCharge).isEnabled = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuilManaPoint() > 0;

		switch( m_nStep )
		{
		case 0:
			//ロードが終わったら待機状態のアニメーションを再生
			if( m_uiInterval.IsInitEnd() )
			{
				//スライドインアニメーション
				m_uiInterval.SlideIn();
				++m_nStep;
			}
			break;
		case 1:
			List<GuildBattleUnitList> _UnitList = _GuildBattleMan.GetUnitList();

			m_uiInterval.SetEntryBtnLabel();//召喚するボタンのラベルをいじる

			//自分が編成をしていなければ、ボタンの状態を遷移する
			if( GetMyUnitData().IsIntervalSet() == false )
			{
				//最大編成数をこえていなければ、編成ボタンを有効化
				int nVanguardCounter = 0;//自分以外のギルドメンバーの編成数をカウントする。
				for( int i = 0; i < _UnitList.Count; ++i )
				{
					GuildBattleUnitList _Unit = _UnitList[i];
					// Counts only placed corps units of the player's guild. For example, with a
					// maximum of 3 and two placed members, the button can still be enabled.
					if( _Unit.m_nTrnGuildId != GetMyGuildId() || !_Unit.IsCorps() || !_Unit.IsIntervalSet() )
					{
						continue;
					}
									
					++nVanguardCounter;
				}

				m_uiInterval.SetEntryButtonEnabled( ( nVanguardCounter < GuildBattleManager.CONST_VANGUARD_PLACEMENT_MAX )
				                                    && GetMyUnitData().m_TmpPlaceFlag==true
				                                    // ギルドバトルの開始30秒前～15秒前はインターバルでも置けない
													&& !(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd()==11));
			}

			//編成情報をもとに味方を戦場に配置
			long lMyGuildId = GetMyGuildId();
			for( int i = 0; i < _UnitList.Count; ++i )
			{
				GuildBattleUnitList _Unit = _UnitList[i];
				// Foothold units are skipped here. The flag loop below places them.
				if( _Unit.IsFoothold() == true )
				{
					continue;
				}
				
				GuildBattleUnitInfo _UnitInfo = GetUnitInfo(_Unit.m_nUsrUserId);
				if( _Unit.IsIntervalSet() == true )
				{
					// A placed unit moves only while its chip is still under the waiting object.
					// After it is moved, the parent changes, so the spawn effect plays once.
					if( _UnitInfo.m_Chip.transform.parent == m_objPlacementWait.transform )
					{
						bool isEnemy = (lMyGuildId == _UnitInfo.m_nTrnGuildId) ? false : true;
						// Own-guild units go to one side's placement area. The row comes from the
						// unit's chip number.
						GuildBattleMapChip[] _MapChip = m_uiInterval.GetPlacementArea(!isEnemy);
						int nRow = _GuildBattleMan.ConvertThipNoToRowIdx( _UnitInfo.m_nThipNo );
						GetEffectMan().PlaySpawnEffect(_UnitInfo, _MapChip[nRow]);
						_UnitInfo.m_Chip.transform.AttachParent( _MapChip[nRow].gameObject );
					}
				}
				else
				{
					// An unplaced unit whose chip sits anywhere other than the waiting object is
					// sent back there.
					if( _UnitInfo.m_Chip.transform.parent != m_objPlacementWait.transform )
					{
						//自分のやつが退陣したら以下の演出を行う
						if( _UnitInfo.m_nUsrUserId == GetMyUnitInfo().m_nUsrUserId )
						{
							GetEffectMan().PlaySupportWithDrawal(GBSupportWithdrawalEffect.eWithdrawalType.manual);
						}
						_UnitInfo.m_Chip.transform.AttachParent( m_objPlacementWait.gameObject );
					}
				}
				
				_UnitInfo.m_Chip.SetParameter( 0, false, GuildBattleManager.CONST_CHAR_SIZE, _UnitInfo,false );
			}
			
			//自陣地の旗を差す
			List<Guild> _GuildList = _GuildBattleMan.GetGuildList();
			for( int i = 0; i < _GuildList.Count; ++i )
			{
				Guild _Guild = _GuildList[i];
				List<Guild.FootholdParam> _FootholdParamList = _Guild.GetFootholdParamList();
				// Foothold chips are placed again every frame into the area for their guild, using
				// the row from the chip number.
				GuildBattleMapChip[] _Foothold = m_uiInterval.GetFootholdArea(lMyGuildId == _Guild.m_nGuildId);
				for( int j = 0; j < _FootholdParamList.Count; ++j )
				{
					GuildBattleUnitInfo _UnitInfo = _GuildBattleMan.GetUnitInfo(_FootholdParamList[j].m_lUsrUserId);
					int nRow = _GuildBattleMan.ConvertThipNoToRowIdx( _FootholdParamList[j].m_nThipNo );
                                        _UnitInfo.m_Chip.transform.AttachParent( _Foothold[nRow].gameObject );
					_UnitInfo.m_Chip.SetParameter( 0, false, GuildBattleManager.CONST_CHAR_SIZE, _UnitInfo,false );
				}
			}

			// カウントダウン	
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleStatusCd() != 15)
			{
				//スライドアウトアニメーション
				m_uiInterval.SlideOut();
				++m_nStep;
			}
			break;
		default:
			// The interval UI is not destroyed until its slide animation has finished.
			if( m_uiInterval.IsSlideAnim() )
			{
				return;
			}
			//破棄
			for( int i = 0; i < m_BattleChipList.Count; ++i )
			{
				// Battle chips go back under the waiting object before the interval UI holding the
				// placement areas is destroyed.
				m_BattleChipList[i].transform.AttachParent(m_objPlacementWait);
			}
			Destroy(m_uiInterval.gameObject);
			m_uiInterval = null;

			ChangeState( eState.IntervalPlacementDisasbled, false );
			break;
		}
	}
	
	private void StateIntervalPlacementDisasbledCtor()
	{
		m_nStep=0;
	}
	
	private void StateIntervalPlacementDisasbledMain( float deltaTime )
	{
		UpdateBattle();

		SetDefaultCommandEnabled( false );
		GetButtonBig(eButtonDefaultCommand.Arcana).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.ArcanaSupport).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.GPCure).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.ManaCharge).isEnabled = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuilManaPoint() > 0;

		switch( m_nStep )
		{
		case 0:
			float alpha = m_creator.GetAlpha();
			// Mirrors the interval fade-out: alpha rises by deltaTime, back to 1 in about one
			// second.
			alpha+=deltaTime;
			if ( alpha >= 1.0 )
			{
				alpha = 1.0f;
				++m_nStep;
			}
			m_creator.SetAlpha(alpha);
			break;
		default:
			GuildBattleManager _GuildBattleMan = SingletonMonoBehaviour<GuildBattleManager>.Instance;
			// Moves on only once the interval end time has passed and the manager reports battle
			// status. Until the manager's status catches up, the state waits.
			if( _GuildBattleMan.GetIntervalEndDate() <= _GuildBattleMan.GetGameData() )
			{
				if( _GuildBattleMan.IsBattleStatus() == true )//ギルドマネージャのステータス変更に時間がかかる場合
				{
					GetEffectMan().PlayIntervalEnd(_GuildBattleMan.GetBattleRound());
					ChangeState( eState.BattleSetup, false );
				}
			}
			break;
		}
	}
	
	private void StateIntervalPlacementDisasbledDtor()
	{
		List<BaseListItemContainer> _List = GetListData();
		_List[0].gameObject.SetActive( true );
		_List[_List.Count-1].gameObject.SetActive( true );
	}

	
	
	private void StateBattleGameEndEffectCtor()
	{
		m_nStep = 0;
		OnHalt();
		m_isEndStep = false;
		
		// 中間地点演出
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
		{
			// In a mission, step 0 is skipped. The game-end effect, the activity and m_rootGameEnd
			// are then not started by this state.
			m_nStep++;	//リザルトフェードをスキップ
		}
		else
		{
			m_Activity.OnStart();
			m_rootGameEnd.SetActive( true );
		}
	}
	
	private void StateBattleGameEndEffectMain( float deltaTime )
	{
		UpdateBattle();

		//演出中は処理を抜ける
		if( IsAttackProduction() == true )
		{
			return;
		}
	
		switch( m_nStep )
		{
		case 0:
			// The game-end effect starts only when no other effect handle is held.
			if( m_eEffectCtrlCheck == GuildBattleEffectManager.eEffectCtrl.None )
			{
				m_eEffectCtrlCheck = GetEffectMan().PlayGameEndEffect( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsTimeUp(),
				                                                       SingletonMonoBehaviour<GuildBattleManager>.Instance.GetResultCd() );

				//声が鳴る時間もここ
				{
					MasterUnit.MasterUnitData _MasterUnit = MasterUnit.Get(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId().ToString());
					if( _MasterUnit != null && _MasterUnit.is_other_voice == true)
					{
						// A result code of 0 plays the win voice, and Lose plays the lose voice.
						// Both happen only when the leader's master record has is_other_voice set.
						if( (int)SingletonMonoBehaviour<GuildBattleManager>.Instance.GetResultCd() == 0 )
						{
							VoiceManager.PlayVoice( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId(), OokamiConst.eVoiceGroup.VoiceBattleWin, ref m_voiceHandle );
						}
						else if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetResultCd() == GBResultEffect.eResultCd.Lose )
						{
							VoiceManager.PlayVoice( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId(), OokamiConst.eVoiceGroup.VoiceGuildBattleLose, ref m_voiceHandle );
						}
					}
				}

				++m_nStep;
				// Set together with the step change, once the end effect has started.
				m_isApiStop = true;
			}
			break;
		case 1:
			//ここで終了待機しているのはゲーム終了フラグが正しく動作しない不具合対応
			if( NetworkAPI.GetServerTime().CompareTo( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGameEndDate() ) > 0 ||
			    m_isEndStep )
			{
				++m_nStep;
			}
			break;
		default:
			//演出終了処理
			if( GetEffectMan().IsPlaying( m_eEffectCtrlCheck ) == false )
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator( false );
				m_eEffectCtrlCheck = GuildBattleEffectManager.eEffectCtrl.None;
				ChangeState( eState.GameEnd, false );
			}
			break;
		}
	}
	
	private void StateBattleGameEndCtor()
	{
		m_nStep = 0;
		// Starts a one-second countdown before the result screen change.
		m_fLocalTime = 1.0f;
	}
	
	private void StateBattleGameEndMain( float deltaTime )
	{
		UpdateBattle();
		switch( m_nStep )
		{
		case 0:
			m_fLocalTime-=deltaTime;
			if( m_fLocalTime <= 0.0f )
			{
				m_StateCtrl.OnRetryMain();
				ChangeStateScreenState(SceneManager.eScreenState.GuildMenuGuildBattleResultAggregate);//メインにいった後の遷移
				// The step moves past 0, so the retry and the screen change are requested only
				// once.
				++m_nStep;
			}
			break;
		default:
			break;
		}
	}
	
	private void StateScreenTransitionsCtor()
	{
		m_Header.SetBtnUpdateActive( false );
		OnHalt();
		// The transition runs in the callback, after the screen has faded.
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView( true, true, delegate(){
			OokamiSoundManager.ReleaseResource(eSoundGroup.GuildBattle);//接続先はここから
			
			// The cache entry is removed as it is read. It must hold a boxed int for the unboxing
			// cast to succeed.
			SceneManager.eScreenState eScreen = (SceneManager.eScreenState)((int)m_StateCtrl.GetCacheData( CONST_STCTRL_CACHE_SCREEN_STATE, true ));
			switch(eScreen)
			{
				//リザルトの際は、ロードをかける
				case SceneManager.eScreenState.GuildMenuGuildBattleResultAggregate:
							// Result screens load through the guild battle room id. Every other
							// screen goes through ScreenTransitions.
							SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitionsForGuildBattleResult(GuildDataManager.GetGuildBattleRoomId());
					break;
				default:
					ScreenTransitions((SceneManager.eScreenState)eScreen, true);
					break;												
			}
			SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
		}, 1.0f);
	}

	private void StateErrorCtor()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView( false, true, null, 1.0f );
		
		// The message is removed from the cache as it is read.
		string strMessage = m_StateCtrl.GetCacheData( CONST_STCTRL_CACHE_ERROR_MESSAGE, true ) as string;
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( "ギルドバトル", strMessage, delegate() 
		{
			// Confirming the popup returns through OnClickReturn. The delegate returns true.
			OnClickReturn();
				return true;
		},
		null,
		BaseDialog.eTextAnchor.Center,
		false );
	}
}
