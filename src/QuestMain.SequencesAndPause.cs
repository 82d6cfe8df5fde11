/*
 * Runs the quest's timed sequences as coroutines (start banner and music, win effect and clear
 * voice, continue after a loss) and handles pause, continue window, speed and auto buttons, and
 * the score, reward and combo updates sent in during battle. The sequences and pause handlers
 * share m_Task, m_SpeedMode, m_SpeedModeBefore, m_AutoModeFlag and several skill counters. Pausing
 * stops the skill dialog and time-up countdown first, then scales the pause window in. Unpausing
 * scales it out and, by default, runs CountDown, whose EndRestartCountDown restores speed, timer
 * and the Battle task.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class QuestMain : SingletonMonoBehaviour<QuestMain>
{
	#region QUEST_CONTINUE_SEQUENCE
	/// <summary> クエスト コンティニューエフェクト </summary>
	IEnumerator Continue()
	{
		// The continue effect is moved onto the BaseUI layer under the 2D parent and shown for two
		// seconds before any battle state is restored.
		m_ContinueEffect.SetActive(true);
		m_ContinueEffect.layer = LayerMask.NameToLayer("BaseUI");
		QuestUtil.ChangeLayer(m_ContinueEffect.transform, "BaseUI");
		m_ContinueEffect.transform.parent = QuestEnvironment.Instance.Parent2D;
		m_ContinueEffect.transform.localScale = Vector3.one;
		float EffectTime = 2f;
		yield return new WaitForSeconds(EffectTime);
		m_ContinueEffect.SetActive(false);
		UnitManager.Instance.DestroyDamageUI();
		//敵数の再計算 
		int LiveCnt = 0;
		// The live enemy count is rebuilt from enemies not flagged down: five enemies with two
		// down gives 3. The header is not refreshed here, unlike UpdateLiveEnemy.
		foreach(DataEnemy enemyData in UnitManager.Instance.EnemyManagerClass.EnemyDataList)
		{
			if(!enemyData.FlagDown){
				++LiveCnt;
			}
		}
		this.m_LiveEnemys = LiveCnt;

		// Score data, quest result and lose screen are reset, so the quest is no longer judged as
		// lost.
		this.m_DataQuestScore.Continue();
		this.m_QuestResult = QuestConstants.eKindQuestResult.None;
		this.m_LoseObj.CloseEffect();
		this.m_LoseObj.gameObject.SetActive(false);
		// Damage and both cameras are re-enabled, the stage is put back at z 50, and the 3D and
		// stage cameras are returned to their initial position and angle.
		QuestEnvironment.Instance.EnableDamage();
		QuestEnvironment.Instance.Enable2DCamera();
		QuestEnvironment.Instance.Enable2D3DCamera();
		QuestEnvironment.Instance.Parent2D3D.gameObject.SetActive(true);
		QuestMain.Instance.ParentStage.localPosition = new Vector3(0, 0, 50f);
		QuestEnvironment.Instance.Camera3D.transform.position = QuestEnvironment.Instance.InitCameraPos;
		QuestEnvironment.Instance.Camera3D.transform.eulerAngles = QuestEnvironment.Instance.InitCameraAngle;
		QuestEnvironment.Instance.CameraStage.transform.position = QuestEnvironment.Instance.InitCameraPos;
		QuestEnvironment.Instance.CameraStage.transform.eulerAngles = QuestEnvironment.Instance.InitCameraAngle;
		// Boss and rare boss battles go through ChangeGUILayout, while every other battle task
		// sets the header to the default layout directly.
		if (m_BattleTask == QuestConstants.eKindQuestBattleTask.Boss || m_BattleTask == QuestConstants.eKindQuestBattleTask.RareBoss)
		{
			ChangeGUILayout(QuestHeader.eLayout.Boss);
		}
		else
		{
			m_QuestHeader.ChangeLayout(QuestHeader.eLayout.Default);
		}
		#region Convert Skill
		// Combo, appearance and shot counters restart from zero, and the zero shot total is also
		// pushed into the score data.
		m_ComboCnt = 0;
		m_EnemyAppearCnt = 0.0f;
		m_KeyEnemyCnt = 0;
		m_DanganTotalFireCnt = 0;
		m_DataQuestScore.SetTotalShotCnt(m_DanganTotalFireCnt);
		{//リーダースキル弾丸発射回数（キーパーが５の倍数で発射した回数）
			// When the guard has no leader skill flag, the three shot thresholds keep their
			// earlier values.
			if(UnitManager.Instance.Guard.FlagLeaderSkill){
				var CoreData = UnitManager.Instance.Guard.UnitData.Data;
				for(int i=0; i < CoreData.GetLeaderSkillsLength(); ++i){
					if(i == (int)QuestConstants.eKindCoreSkill.Ldr){//リーダー
						// Each threshold is need_shot_count plus 5, so a need of 20 becomes 25.
						// Only the indices equal to Ldr, Core1 and Core2 are read; any other index
						// is skipped.
						m_DanganFireCntLeader = CoreData.GetLeaderSkill(i).need_shot_count + 5;
					}
					else if(i == (int)QuestConstants.eKindCoreSkill.Core1){//コア１
						m_DanganFireCntCore1 = CoreData.GetLeaderSkill(i).need_shot_count + 5;
					}
					else if(i == (int)QuestConstants.eKindCoreSkill.Core2){//コア２
						m_DanganFireCntCore2 = CoreData.GetLeaderSkill(i).need_shot_count + 5;
					}
				}
			}
		}
		{//プリンセススキルライフ（姫のHPが表示時間を更新させる回数）
			if(UnitManager.Instance.FlagPrincessSkill){
				// The princess threshold is need_time plus 5, so a need_time of 30 becomes 35.
				m_QuestCntPrincess = UnitManager.Instance.Princess.UnitData.PrincessSkill.need_time + 5f;
			}
		}
		// Stage rotation is switched back on only outside raid boss battles.
		if(!QuestMain.Instance.isRaidBossBattle){
			m_Stage.ChangeRotateFlag(true);
		}
		#endregion

		UnitManager.Instance.Continue();

		#region CHANGE SPEED COROUTINE END
		// Speed is restored one frame after UnitManager.Continue has run.
		yield return null;
		// The speed from before the stop is reused. When none was recorded, Normal is used.
		if (m_SpeedModeBefore != QuestConstants.eKindSpeed.None)
		{
			ChangeSpeed(m_SpeedModeBefore);
		}
		else
		{
			ChangeSpeed(QuestConstants.eKindSpeed.Normal);
		}
		UpdateSpeedButtonImage();
		#endregion

		// The time-up state is re-initialised for every quest, but its countdown restarts only in
		// boss and rare boss battles.
		TimeUpManager.Instance.ContinueInit();
		if (m_BattleTask == QuestConstants.eKindQuestBattleTask.Boss || m_BattleTask == QuestConstants.eKindQuestBattleTask.RareBoss)
		{
			TimeUpManager.Instance.StartCountDwon();
		}
		QuestMain.Instance.m_SkillDialogManager.ReStart();
		// Save data is written after all state is restored. Clearing m_continueProc last marks
		// this continue sequence as finished.
		this.CreateSaveData();
		this.m_Task = QuestConstants.eKindQuestTask.Battle;
		m_continueProc = null;
	}
	#endregion

	#region QUEST_START_SEQUENCE
	/// <summary> クエスト 開始エフェクト </summary>
	IEnumerator PlayStartEffect()
	{
		// The StartEffect task holds while the banner and waits run, and it changes to Battle only
		// once the music is chosen.
		m_Task = QuestConstants.eKindQuestTask.StartEffect;
		//プレイ中のクエストのレイドIDを削除する
		if(this.isRaidBossBattle){
			NetworkAPI_RaidStart.DeleteRestartCache();
		}

		// The start sound and banner play only outside big boss and raid quests. With the next
		// wait, a normal quest waits 3 seconds in total, a big boss quest 1.5 seconds, and a raid
		// none.
		if(!this.isBigBossQuest && !this.isRaidBossBattle){
			OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Start_01_Se,
				0f,
				0f
				);
			m_StartEffect.SetActive(true);
			m_StartEffect.layer = LayerMask.NameToLayer("BaseUI");
			QuestUtil.ChangeLayer(m_StartEffect.transform, "BaseUI");
			m_StartEffect.transform.parent = QuestEnvironment.Instance.Parent2D;
			m_StartEffect.transform.localScale = Vector3.one;
			yield return new WaitForSeconds(1.5f);
			m_StartEffect.SetActive(false);
		}
		if (!isRaidBossBattle) {
			yield return(new WaitForSeconds (1.5f));
		}
		// For None or Normal battle tasks the music depends on the quest type: nubobo has its own
		// track, big boss plays nothing here, and raid uses the boss track. Other quests pick by
		// WorldCd 1, 2 or 3, and any other code falls back to track 01. Every other battle task
		// gets the boss track.
		if((m_BattleTask == QuestConstants.eKindQuestBattleTask.None) || m_BattleTask == QuestConstants.eKindQuestBattleTask.Normal)
		{
			if(NuboboManager.Instance.m_IsNubobo){
				OokamiSoundManager.PlayBGM(eBgmId.Bgm_bgm_018_q_battle_weakenemy_nubobo,
				                           0.3f,
				                           0f);
			}
			//イベントBGM
			else if (isBigBossQuest){
				//イベントBGM
			}
			//レイドボスのBGM
			else if (isRaidBossBattle) {
				PlayBgmBoss (0f);
			}
			//グリッドクエスト、ガチャクエストのBGM
			else {
				switch (m_DataQuest.WorldCd) {
				case 1:
					OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_01_Bgm,
					                           0.3f,
					                           0f);
					break;
				case 2: //イベント
					OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_Event_01_Bgm,
					                           0.3f,
					                           0f);
					break;
				case 3: //レア
					OokamiSoundManager.PlayBGM (eBgmId.Bgm_Quest_Battle_Guerrilla_01_Bgm,
					                            0.3f,
					                            0f);
					break;
				default:
					OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_01_Bgm,
					                           0.3f,
					                           0f);
					break;
				}
			}
		}
		else
		{
			PlayBgmBoss(0f);
		}
		// The listed quest battle tracks are passed to the release call after the new track has
		// been started.
		OokamiSoundManager.ReleaseResourceBgmNonGroup(new eBgmId[]{
			eBgmId.Bgm_Quest_Battle_01_Bgm,
			eBgmId.Bgm_Quest_Battle_Event_01_Bgm,
			eBgmId.Bgm_Quest_Battle_Guerrilla_01_Bgm,
			eBgmId.Bgm_Quest_Boss_Battle_Bgm,
			eBgmId.Bgm_Quest_Fever_Bgm,
			eBgmId.Bgm_bgm_015_q_battle_nubobo,
			eBgmId.Bgm_bgm_016_q_battle_reddragon,
			eBgmId.Bgm_bgm_018_q_battle_weakenemy_nubobo});

		this.m_Task = QuestConstants.eKindQuestTask.Battle;
		// 弾ユニットの列を動かし始める
		SingletonMonoBehaviour<UnitManager>.Instance.StartDanganMove();
		if (TutorialManager.Instance.IsTutorial)
		{
			// The tutorial quest ids come from the text table. int.Parse throws if an entry is not
			// a number.
			int Key       = int.Parse(TextGetter.Get("TutorialBattleKnights"));
			int Slayer    = int.Parse(TextGetter.Get("TutorialBattleSlayer"));
			int Attribute = int.Parse(TextGetter.Get("TutorialBattleAttribute"));
			// Below tutorial state 7 the scripted battle start runs after 1.5 seconds. Later, a
			// quest matching one of the three ids stops the game and shows picture tips, and
			// CallbackPictureTipsClose resumes it.
			if(TutorialManager.Instance.m_TutorialStateIndex < 7){
				TutorialManager.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.TutorialBattleStart, null, null);
				yield return new WaitForSeconds(1.5f);
				AdjustManager.Instance.SendToken(AdjustManager.eTrackingPoint.Z0050_Quest00Start, 0);
				StepTutorial();
			}else if (m_DataQuest.MstQuestId == Key)
			{
				ChangeSpeed(QuestConstants.eKindSpeed.Stop);
				m_FlagDrawTutorialPop = true;
				TutorialManager.Instance.PictureTipsBattleKnight(CallbackPictureTipsClose);
			}
			else if (m_DataQuest.MstQuestId == Slayer)
			{
				ChangeSpeed(QuestConstants.eKindSpeed.Stop);
				m_FlagDrawTutorialPop = true;
				TutorialManager.Instance.PictureTipsBattleSlayer(CallbackPictureTipsClose);
			}
			else if (m_DataQuest.MstQuestId == Attribute)
			{
				ChangeSpeed(QuestConstants.eKindSpeed.Stop);
				m_FlagDrawTutorialPop = true;
				TutorialManager.Instance.PictureTipsBattleAttribute(CallbackPictureTipsClose);
			}
		}
		// The auto icon shows only when auto mode is on and m_FlagClearQuest equals 1.
		if (m_AutoModeFlag && m_FlagClearQuest == 1)
		{
			m_AutoIconEffect.SetActive (true);
		}
		// Outside the tutorial the saved speed mode is applied. In the tutorial the speed is left
		// as the branch above set it.
		if (!TutorialManager.Instance.IsTutorial)
		{
			ChangeSpeed (m_SpeedMode);
		}

		//レアボスの出現演出
		if (isRaidBossBattle && UnitManager.Instance.EnemyManagerClass.BossEnemy.HpRest == 0) {
			if(raidAppearEffectCd == (int)raidAppearEffect.Fang){
				yield return new WaitForSeconds(26f);
			}else{
				yield return new WaitForSeconds(8f);
			}
		}
		//レアボス戦時ボイス（※ボス専用ムービー発生時に固定で再生）
		if (isRaidBossBattle) {
			VoiceManager.PlayVoiceOneShot (QUEST_COMMON_VOICE_BUNDLENAME, 
			                               QUEST_BOSS_APPEAR_VOICE_FILENAME,
			                               0.0f,
			                               0.0f);
		}
		//通常クエスト戦開始時ボイス
		else {
			// Worlds with WorldId 30 and above use the princess start voice.
			if(m_DataQuest.WorldId >= 30)
			{
				//姫関係の開始音声を使用
				VoiceManager.PlayVoiceOneShot (QUEST_COMMON_VOICE_BUNDLENAME, 
				                               QUEST_START_VOICE_PRINCESS_FILENAME,
				                               0.0f,
				                               0.0f);
			}
			else
			{
				//通常使用する開始音声を使用
				VoiceManager.PlayVoiceOneShot (QUEST_COMMON_VOICE_BUNDLENAME, 
				                               QUEST_START_VOICE_HEAD_FILENAME,
				                               0.0f,
				                               0.0f);
			}
		}
	}
	/// <summary> ピクチャーTIPSの閉じるボタンのコールバック </summary>
	private void CallbackPictureTipsClose()
	{
		// The pop-up flag is cleared and the speed from before the stop is restored.
		m_FlagDrawTutorialPop = false;
		ChangeSpeed(m_SpeedModeBefore);
	}
	#endregion

	#region QUEST_CLEAR_SEQUENCE
	/// <summary> クエスト 勝利時のエフェクト </summary>
	IEnumerator PlayWinEffect()
	{
		// Damage UI and gauges are removed. Point and WILDHUNT quests get the finish effect, and
		// all others get the win effect, placed on the Convert3DCamera layer under the 2D3D effect
		// parent.
		UnitManager.Instance.DestroyDamageUI();
		UnitManager.Instance.DestroyGauge();

		GameObject obj;
		if ( isPointQuest || isWILIDHUNTQuest )
		{
			obj = (GameObject) Instantiate( m_FinishEffect );
		}
		else
		{
			obj = (GameObject) Instantiate( m_WinEffect );
		}
		obj.SetActive( true );
		obj.gameObject.layer = LayerMask.NameToLayer("Convert3DCamera");
		QuestUtil.ChangeLayer(obj.transform, "Convert3DCamera");
		obj.transform.parent = QuestEnvironment.Instance.Parent2D3DEffect;
		// Both world and local position are zeroed. After reparenting, the local zero is the one
		// that holds.
		obj.transform.position = new Vector3(0f, 0f, 0f);
		obj.transform.localPosition = new Vector3(0f, 0f, 0f);
		obj.transform.localScale = Vector3.one;

		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Quest_Win,
			0f,
			0f
			);

		//WILDHUNTクエストの場合のみアニメーションを停止
		if ( isWILIDHUNTQuest )
		{
			// Only in WILDHUNT quests does the stage stop and the princess switch to Idle.
			this.m_StageSpeed = 0f;
			UnitManager.Instance.Princess.ChangeAnimation(UnitManager.Instance.Princess.ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);
		}

		//クリアボイス（ボスクエストでない場合にクリアボイスを再生）
		yield return StartCoroutine (this.NoBossClearVoice());
		yield return new WaitForSeconds(1.5f);

		//ポイントクエスト
		if ( !isPointQuest && !isWILIDHUNTQuest )
		{
			Destroy( obj );
		}

		if (isPointQuest || isWILIDHUNTQuest)
		{
			// oneTimeWinFlag lets EndQuestWin run only once. A second run of this coroutine exits
			// without it, and m_Task is not changed on this path.
			if ( oneTimeWinFlag == true )
			{
				oneTimeWinFlag = false;
				yield return new WaitForSeconds(0.5f);
				//ポイントクエストのリザルトへ
				EndQuestWin();
			}

			yield break;
		}
		else
		{
			// Other quests hand over through the EndEffect task instead of calling EndQuestWin.
			m_Task = QuestConstants.eKindQuestTask.EndEffect;
		}
	}

	/// <summary> ボスクエストでない場合にクリアボイスを再生 </summary>
	IEnumerator NoBossClearVoice()
	{
		// The zero-second wait still yields, so the voice starts no earlier than the next frame.
		yield return new WaitForSeconds(0f);

		// Worlds with WorldId 30 and above use the princess clear voice.
		if(QuestMain.Instance.DataQuest.WorldId >= 30)
		{
			//姫関係のクリア音声を使用
			VoiceManager.PlayVoiceOneShot (QUEST_COMMON_VOICE_BUNDLENAME, 
			                               QUEST_CLEAR_VOICE_FILENAME,
			                               0f,
			                               0f);
		}
		else
		{
			//通常使用するクリア音声を使用
			VoiceManager.PlayVoiceOneShot (QUEST_COMMON_VOICE_BUNDLENAME, 
			                               QUEST_CLEAR_VOICE_HEAD_FILENAME,
			                               0f,
			                               0f);
		}
	}
	#endregion

	#region QUEST_DATA_FROM_UI
	public void AddScore( float value )
	{
		this.m_DataQuestScore.AddBattleScore( value );
		// The score is stored as a float, but the header shows it truncated, so 12.7 shows as 12.
		m_QuestHeader.UpdateParams( QuestHeader.eKindQuestIcon.AddScore, (int)value, true );
	}
	public void AddBattleEnemyScore( float value, int rare )
	{
		this.m_DataQuestScore.AddBattleEnemyScore( value, rare );
	}
	public void AddExp( int value )
	{
		this.m_DataQuestScore.AddUserExp( value );
	}
	public void AddUnitExp( int value )
	{
		this.m_DataQuestScore.AddUnitExp( value );
	}
	public void UpdateLiveEnemy( int value )
	{
		this.m_LiveEnemys = value;
		// The header shows defeated enemies as total minus live: a total of 10 with 4 live shows
		// 6.
		m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.LivesEnemy, ( m_TotalEnemys - m_LiveEnemys ), true );
	}
	public void UpdateMaxEnemy( int value )
	{
		m_TotalEnemys = value;
		m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.TotalEnemys, m_TotalEnemys, true );
	}
	public void AddCoin( int value )
	{
		this.m_DataQuestScore.AddCoin( value );
		// Coins go both to the score data and to the local total, which feeds the header and the
		// pause and continue windows.
		m_TotalCoin += value;
		m_QuestHeader.UpdateParams( QuestHeader.eKindQuestIcon.TotalCoin, m_TotalCoin, false );
	}
	public void AddTreasure( TreasureBoxInfo boxInfo )
	{
		this.m_DataQuestScore.GotTreasure( boxInfo.id, boxInfo.cd, 1 );
		// Each box is kept in m_GetTreasures, and the header shows the list count.
		m_GetTreasures.Add( boxInfo );
		m_QuestHeader.UpdateParams( QuestHeader.eKindQuestIcon.TotalTreasure, m_GetTreasures.Count, false );
	}
	public void AddMaterial( int value )
	{
		this.m_DataQuestScore.AddBuild( value );
		m_TotalMaterials += value;
		m_QuestHeader.UpdateParams( QuestHeader.eKindQuestIcon.TotalMaterials, m_TotalMaterials, false );
	}
	public void AddGp( int value )
	{
		this.m_DataQuestScore.AddGp( value );
	}
	public void UpdateCombo( int value )
	{
		// The value argument is ignored; m_ComboCnt is displayed.
		m_QuestHeader.UpdateParams( QuestHeader.eKindQuestIcon.ComboCnt, m_ComboCnt, true );
	}
	public void UpdateAttackDamage( int value )
	{
		m_QuestHeader.UpdateAttackDamage( value );
	}
	public void UpdateComboCnt( bool flag )
	{
		// Combo changes are ignored unless IsActiveBattle returns true.
		if (IsActiveBattle())
		{
			
			if (flag)
			{
				// On a hit the combo display is hidden while the time-up display is shown in boss
				// or rare boss battles. Otherwise it is shown, with the score combo part visible
				// only in point quests.
				if ((TimeUpManager.Instance.m_isTimeUpShow && m_BattleTask == QuestConstants.eKindQuestBattleTask.Boss) ||
				    (TimeUpManager.Instance.m_isTimeUpShow && m_BattleTask == QuestConstants.eKindQuestBattleTask.RareBoss))
				{
					m_QuestHeader.ParentCombo.gameObject.SetActive( false );
				}
				else
				{
					if (null != m_QuestHeader.ScoreCombo)
					{
						m_QuestHeader.ScoreCombo.SetActive(isPointQuest);
					}
					m_QuestHeader.ParentCombo.gameObject.SetActive( true );
				}
				m_DataQuestScore.Combo();
				// The count rises by one per hit, and the running maximum follows it, so hits of
				// 1, 2, 3 then a miss leave a maximum of 3.
				m_ComboCnt++;
				if( m_ComboCnt > m_ComboCntMax ){
					m_ComboCntMax = m_ComboCnt;
				}
			}
			else
			{
				// On a miss in a point quest with a combo running, the break effect gets the bonus
				// score computed before the count drops to zero.
				bool IsFrys = (m_ComboCnt > 0 ) ? true : false;
				if (QuestMain.Instance.isPointQuest && IsFrys == true)
				{
					m_QuestHeader.m_ScoreBreak.StartEffect(GetComboBonusScore(true));
				}
				m_ComboCnt = 0;
				m_DataQuestScore.ResetCombo();
				m_QuestHeader.ParentCombo.gameObject.SetActive( false );
			}


			// Point quests refresh the shown combo bonus after both hits and misses.
			if (QuestMain.Instance.isPointQuest)
			{
				m_QuestHeader.SetComboValue(GetComboBonusScore(true));
			}

			UpdateCombo( m_ComboCnt );
		}
	}
	#endregion
	
	public void CloseOption()
	{
		m_OptionObj.gameObject.SetActive( false );
		m_PauseMainObj.gameObject.SetActive( true );
	}
	
	public void OnClickAutoMode()
	{
		// The auto toggle does nothing while the game is stopped. The new state is saved to
		// PlayerPrefs as 1 or 0.
		if( m_SpeedMode != QuestConstants.eKindSpeed.Stop )
		{
			OokamiSoundManager.PlaySeOneShot(
				eSeId.Common2_Positive,
				0f,
				0f);

			if (m_AutoModeFlag)
			{
				m_AutoModeFlag = false;
			}
			else
			{
				m_AutoModeFlag = true;
			}
			UpdateAutoButtonImage();
			if (m_AutoModeFlag)
			{
				PlayerPrefs.SetInt(AUTO_MODE_KEY, 1);
			}
			else
			{
				PlayerPrefs.SetInt(AUTO_MODE_KEY, 0);
			}
		}
	}
	void UpdateAutoButtonImage()
	{
		if (m_AutoModeFlag)
		{
			m_AutoIconEffect.SetActive (true);
			m_AutoModeButton.normalSprite = "autoOn";
		}
		else
		{
			m_AutoIconEffect.SetActive (false);
			m_AutoModeButton.normalSprite = "autoOff";
		}
	}
	public void OnClickChangeSpeed()
	{
		if( m_SpeedMode != QuestConstants.eKindSpeed.Stop )
		{
			OokamiSoundManager.PlaySeOneShot(
				eSeId.Common2_Positive,
				0f,
				0f);

			// The button moves Slow to Normal, Normal to Fast, and anything else to Normal, so
			// Slow is never reached from here. The result is saved as an int.
			if( m_SpeedMode == QuestConstants.eKindSpeed.Slow )
			{
				ChangeSpeed( QuestConstants.eKindSpeed.Normal );
			}
			else if( m_SpeedMode == QuestConstants.eKindSpeed.Normal )
			{
				ChangeSpeed( QuestConstants.eKindSpeed.Fast );
			}
			else
			{
				ChangeSpeed( QuestConstants.eKindSpeed.Normal );
			}
			UpdateSpeedButtonImage();
			PlayerPrefs.SetInt( SPEED_MODE_KEY, (int)m_SpeedMode );
		}
	}
	public void UpdateSpeedButtonImage()
	{
		// Slow and Normal share one layout of marks 0 to 5: mark 0 at x -5 and marks 3 to 5 at 26,
		// 32 and 38. Fast shows marks 0 to 3 at -16, -5, 6 and 32. Other modes leave the marks as
		// they are.
		switch( m_SpeedMode )
		{
		case QuestConstants.eKindSpeed.Slow:
		case QuestConstants.eKindSpeed.Normal:
			ChangeSpeedImageActive( 0, 5
				, new bool[]{true,false,false
				,true,true,true} );
			ChangeSpeedImagePos( 0, 5
				, new float[]{-5f,0f,0f
				,26f,32f,38f} );
			ChangeSpeedArrowImage(false);
			m_SpeedButton.GetComponent<UIButton>().normalSprite = "speed";
			break;
			
		case QuestConstants.eKindSpeed.Fast:
			ChangeSpeedImageActive( 0, 5
				, new bool[]{true,true,true
				,true,false,false} );
			ChangeSpeedImagePos( 0, 5
				, new float[]{-16f,-5f,6f
				,32f,0f,0f} );
			m_SpeedButton.GetComponent<UIButton>().normalSprite = "speedOn";
			ChangeSpeedArrowImage(true);
			break;
			
		default:
			break;
		}
	}
	void ChangeSpeedImageActive(int min,int max,bool[] param)
	{
		int i = 0;
		// max is inclusive, so param needs max minus min plus 1 entries. The range 0 to 5 needs 6.
		for( int cnt=min; cnt <= max; cnt++ )
		{
			m_SpeedModeMarks[cnt].gameObject.SetActive( param[i] );
			++i;
		}
	}
	void ChangeSpeedImagePos(int min,int max,float[] param)
	{
		int i = 0;
		for( int cnt=min; cnt <= max; cnt++ )
		{
			m_SpeedModeMarks[cnt].transform.localPosition = new Vector3( param[i],m_SpeedModeMarks[cnt].transform.localPosition.y,
			                                                            m_SpeedModeMarks[cnt].transform.localPosition.z );
			++i;
		}
	}
	void ChangeSpeedArrowImage(bool value)
	{
		// Only the first three marks change sprite between on and off.
		for(int cnt = 0; cnt < 3; ++cnt)
		{
			if(value)
			{
				m_SpeedModeMarks[cnt].spriteName = "speedMainOn";
			}
			else
			{
				m_SpeedModeMarks[cnt].spriteName = "speedMain";
			}
		}
	}

	public void ActivePauseWindow(bool active ,bool cntDown = true,System.Action _callback = null)
	{
		// The auto icon is hidden on both opening and closing. EndRestartCountDown shows it again
		// after a countdown.
		m_AutoIconEffect.SetActive (false);
		if (active)
		{
			//スキル演出の中断
			m_SkillDialogManager.Stop(false);
			//制限時間の演算を止める
			TimeUpManager.Instance.StopCountDown();
			
			// The skill dialog and timer are stopped even when the window cannot open, which
			// happens during the boss effect or the CheckContinue task. In those cases m_Task is
			// left as it is.
			if (!m_BossEffectObj.gameObject.activeSelf &&
			    m_Task != QuestConstants.eKindQuestTask.CheckContinue)
			{
				m_Task = QuestConstants.eKindQuestTask.Pause;
				// The window starts at scale zero and grows to full size over 0.5 seconds, then
				// OpenMenu runs.
				m_PauseObj.transform.localScale = Vector3.zero;
				m_PauseObj.SetActive( active );

				QuestPause.PauseInfo pauseInfo = new QuestPause.PauseInfo();
				pauseInfo.score = m_TotalScore;
				pauseInfo.build = m_TotalMaterials;
				pauseInfo.coin  = m_TotalCoin;
				pauseInfo.treasures = new int[3];
				// Boxes are tallied by cd into bronze, silver and gold, and other cds are skipped:
				// Bronze, Gold, Gold gives 1, 0, 2.
				int[] treasureArray = new int[3];
				foreach( TreasureBoxInfo getBoxInfo in m_GetTreasures )
				{
					switch( (OokamiConst.eTreasureBoxCd)getBoxInfo.cd )
					{
					case OokamiConst.eTreasureBoxCd.Bronze: ++treasureArray[0]; break;
					case OokamiConst.eTreasureBoxCd.Silver: ++treasureArray[1]; break;
					case OokamiConst.eTreasureBoxCd.Gold:   ++treasureArray[2]; break;
					default: break;
					}
				}
				pauseInfo.treasures[0] = treasureArray[0];
				pauseInfo.treasures[1] = treasureArray[1];
				pauseInfo.treasures[2] = treasureArray[2];
				
				pauseInfo.questName = m_DataQuest.QuestName;
				pauseInfo.questId = m_DataQuest.MstQuestId;
				pauseInfo.leaderMaster = UnitManager.Instance.Guard.UnitData.LeaderSkill;
				pauseInfo.princessMaster = UnitManager.Instance.Princess.UnitData.PrincessSkill;

				// Before tutorial state 7 the raw leader need_shot_count is shown, and the two
				// core counts are left unset. Otherwise the continue-adjusted thresholds are used.
				if (TutorialManager.Instance.IsTutorial && TutorialManager.Instance.m_TutorialStateIndex < 7)
				{
					pauseInfo.fireDanganCnt = pauseInfo.leaderMaster.need_shot_count;
				}else{
					pauseInfo.fireDanganCnt = m_DanganFireCntLeader;
					pauseInfo.fireDanganCnt2 = m_DanganFireCntCore1;
					pauseInfo.fireDanganCnt3 = m_DanganFireCntCore2;
				}
				pauseInfo.leaderSkillLv = UnitManager.Instance.Guard.UnitData.Data.ActiveSkillLevel;
				pauseInfo.questTime = m_QuestCntPrincess;
				pauseInfo.leaderDownFlag = (UnitManager.Instance.Guard.Task == UnitBase.e_KindTask.Down) ? true : false;
				pauseInfo.leaderId = UnitManager.Instance.Guard.UnitData.Data.UnitId;
				pauseInfo.princessId = OokamiConst.PRINCESS_ID;
				pauseInfo.core1 = UnitManager.Instance.Guard.UnitData.Data.Core1;
				pauseInfo.core2 = UnitManager.Instance.Guard.UnitData.Data.Core2;
				QuestPause.Instance.UpdatePauseWindow( pauseInfo );

				iTween.ScaleTo(m_PauseObj,
				               iTween.Hash("x",1f,"y",1f,
				            "z", 1f,"time",0.5f,
				            "oncomplete","OpenMenu","oncompletetarget",this.gameObject));
			}
		}
		else
		{
			// The window shrinks from full size to zero over 0.5 seconds, and CloseMenu then
			// deactivates it.
			m_PauseObj.transform.localScale = Vector3.one;
			iTween.ScaleTo(m_PauseObj,
			               iTween.Hash("x",0f,"y",0f,
			            "z", 0f,"time",0.5f,
			            "oncomplete","CloseMenu","oncompletetarget",this.gameObject,"oncompleteparams",m_PauseObj));
			// With cntDown the battle resumes through CountDown. Without it only the skill dialog
			// restarts, and m_Task keeps its Pause value here.
			if (cntDown)
			{
				StartCoroutine (CountDown());
			}
			else
			{
				QuestMain.Instance.m_SkillDialogManager.ReStart();
			}
		}

	}

	public void ActiveContinueWindow(bool active)
	{
		if (active)
		{
			m_ContinueObj.transform.localScale = Vector3.one;
			m_ContinueObj.gameObject.SetActive( active );
			QuestContinue.ContinueInfo continueInfo = new QuestContinue.ContinueInfo();
			// The float score is truncated to int for the continue window.
			continueInfo.score = (int)m_TotalScore;
			continueInfo.build = m_TotalMaterials;
			continueInfo.coin  = m_TotalCoin;
			continueInfo.treasures = new int[3];
			int[] treasureArray = new int[3];
			foreach( TreasureBoxInfo getBoxInfo in m_GetTreasures )
			{
				switch( (OokamiConst.eTreasureBoxCd)getBoxInfo.cd )
				{
				case OokamiConst.eTreasureBoxCd.Bronze: ++treasureArray[0]; break;
				case OokamiConst.eTreasureBoxCd.Silver: ++treasureArray[1]; break;
				case OokamiConst.eTreasureBoxCd.Gold:   ++treasureArray[2]; break;
				default: break;
				}
			}
			continueInfo.treasures[0] = treasureArray[0];
			continueInfo.treasures[1] = treasureArray[1];
			continueInfo.treasures[2] = treasureArray[2];
		
			m_ContinueObj.UpdateContinueWindow( continueInfo );
		}
		else
		{
			m_ContinueObj.gameObject.SetActive( false );
		}
	}
	
	/// <summary> ポーズメニューを開いた時の処理 </summary>
	void OpenMenu()
	{
		// Only the early tutorial, below state 7, advances a step when the pause menu opens.
		if (TutorialManager.Instance.IsTutorial && TutorialManager.Instance.m_TutorialStateIndex < 7)
		{
			StepTutorial();
		}
	}
	
	void CloseMenu( GameObject go )
	{
		go.SetActive( false );
	}
	
	IEnumerator CountDown()
	{
		// The restart effect is shown on BaseUI for two seconds before battle resumes.
		m_PauseEffect.SetActive( true );
		m_PauseEffect.layer = LayerMask.NameToLayer("BaseUI");
		QuestUtil.ChangeLayer(m_PauseEffect.transform, "BaseUI");
		m_PauseEffect.transform.parent = QuestEnvironment.Instance.Parent2D;
		m_PauseEffect.transform.localScale = Vector3.one;
		float time = 2f;
		yield return new WaitForSeconds( time );
		m_PauseEffect.SetActive( false );
		EndRestartCountDown();
	}
	
	void EndRestartCountDown()
	{
		// While the rare boss dialog flag is set, nothing is restored: speed, timer, task and
		// skill dialog stay paused.
		if( m_FlagRareBossDialog )
		{
			return;
		}

		if (m_SpeedModeBefore != QuestConstants.eKindSpeed.None)
		{
			ChangeSpeed(m_SpeedModeBefore);
		}
		else
		{
			// When no earlier speed is recorded, a normal boss quest with the boss battle started
			// gets Normal speed. A big boss quest flagged as continue-start clears the flag and
			// makes the boss appear once.
			if (!QuestMain.Instance.isBigBossQuest && isBossBattleStart)//通常BOSSクエスト時
			{
				ChangeSpeed(QuestConstants.eKindSpeed.Normal);
			}
			if(QuestMain.Instance.isBigBossQuest && isContinueStart)
			{
				isContinueStart = false;
				UnitManager.Instance.AppearBossEnemy( false );
			}
		}
		// The time-up countdown resumes only after the boss or rare boss effect has played once.
		if((m_BattleTask == QuestConstants.eKindQuestBattleTask.Boss && m_OnceBossEffect) ||
		   (m_BattleTask == QuestConstants.eKindQuestBattleTask.RareBoss && m_OnceRareBossEffect) )
		{
			TimeUpManager.Instance.StartCountDwon();
		}
		m_Task = QuestConstants.eKindQuestTask.Battle;

		if (m_AutoModeFlag && m_FlagClearQuest == 1)
		{
			m_AutoIconEffect.SetActive (true);
		}
		m_SkillDialogManager.ReStart();
	}
	
	public void OnClickEndQuest()
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.btnType = BaseDialog.eBtnType.OkNg;
		
		if (QuestMain.Instance.isRaidBossBattle)
		{
			entity.title = TextGetter.Get("DialogTitle_RaidQuestEnd");
			entity.message = TextGetter.Get("DialogMessage_RaidQuestEnd");
		}
		else
		{
			entity.title = TextGetter.Get("DialogTitle_QuestEnd");
			entity.message = TextGetter.Get("DialogMessage_QuestEnd");
		}
		
		entity.leftBtn = TextGetter.Get("Dialog_DefaultBtn_Left");
		entity.rightBtn = TextGetter.Get("Dialog_DefaultBtn_Right");
		entity.btnFunc = OnClickInvestPopup;
		m_FlagDialog = true;
		// The popup is shown first, then every child of m_ParentPopup is re-centred.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup( MenuManager.eDialogType.Plane, entity, 0f, 0f,
		                           BaseDialog.eTextAnchor.Center, 0);
		foreach( Transform child in m_ParentPopup )
		{
			child.localPosition = Vector3.zero;
		}
	}
	public bool OnClickInvestPopup(int index)
	{
		// Button index 2 sends the give-up request with the GiveUp finish code. Any index clears
		// the dialog flag and returns true.
		if (index == 2)
		{			
			StartGiveUpApi(NetworkAPI_RaidResult.finishCd.GiveUp);
		}		
		m_FlagDialog = false;
		return true;
	}
	public void OnClickEndPause()
	{
		// Closing this way uses the default countdown before battle resumes.
		ActivePauseWindow(false);
	}
	
	public void OnClickOption()
	{
		// The option screen replaces the pause main panel, and CloseOption swaps them back.
		m_SettingObj.FlagQuestScene = true;
		m_OptionObj.gameObject.SetActive(true);
		m_PauseMainObj.gameObject.SetActive(false);
	}
}
