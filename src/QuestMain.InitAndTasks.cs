/*
 * Part of QuestMain that starts a quest and runs its per-frame battle steps. Init reads the
 * StartData handed over by the scene manager, builds the quest and score data, and restores the
 * speed and auto settings. It then initialises the units and the time limit, starts resource
 * loading, and waits until the task reaches CreateObjects and the units report that their init has
 * finished. Battle advances the timers, decides win or lose and triggers enemy and boss
 * appearance, and DownBossEnemy supplies the boss and rare boss flags it checks. ChangeSpeed keeps
 * the previous speed mode.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// QuestMainクラス：クエストの初期化、各タスクの毎フレーム処理、速度、ボス撃破の集計
/// </summary>
public partial class QuestMain : SingletonMonoBehaviour<QuestMain>
{
	#region QUEST_INIT
	/**
	 * @brief 初期化：開始データからクエストを組み立て、リソースの読み込みを始める
	 * ResourceLoading and CreateObjects are then driven by Update; once the units exist the
	 * loading screen closes through CloseLoadingObj.
	 */
	IEnumerator Init()
	{
		m_Task = QuestConstants.eKindQuestTask.Init;

		// カメラのスケールを合わせる
		Transform camera = SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera2D3Dposition.parent;
		camera.localScale = SingletonMonoBehaviour<QuestEnvironment>.Instance.Root.localScale;

		m_ApiData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("StartData", true) as QuestGameData;
		// Without StartData the quest cannot be built. The task becomes Error, and InitErrorDialog
		// shows code 102 with a button that calls ToTitle.
		if (m_ApiData == null)
		{
			m_Task = QuestConstants.eKindQuestTask.Error;
			InitErrorDialog(TextGetter.Get("Quest_FaildLoadData") + "\n" + string.Format(TextGetter.Get("Quest_Error_Code"), 102));
			yield break;
		}

		// クエストデータ
		isRaidBossBattle = m_ApiData.IsRaidBossBattle();
		m_DataQuest = new DataQuest(
			m_ApiData.m_mst_quest_id,
			m_ApiData.m_line_span,
			m_ApiData.epilogueId,
			m_ApiData.m_max_display_enemy_count,
			m_ApiData.m_mst_raid_group_id,
			m_ApiData.m_strong_mst_ability_id,
			m_ApiData.m_trn_raid_boss_id,
			m_ApiData.m_stage_asset_name,
			m_ApiData.m_object_asset_name,
			m_ApiData.m_bg_asset_name,
			m_ApiData.m_raid_lv);
		MasterQuest.MasterQuestData questMaster = MasterQuest.Get(m_ApiData.m_mst_quest_id.ToString());
		// Raid battles take their quest data from the raid setup. Only non-raid quests read the
		// quest and class masters and set the big boss, point and wild hunt flags from the world
		// id.
		if (isRaidBossBattle)
		{
			m_DataQuest.SetRaidQuestData();
		}
		else
		{
			m_DataQuest.SetQuestData(questMaster, MasterQuestClass.Get(questMaster.mst_quest_class_id.ToString()));
			isBigBossQuest = (questMaster.mst_world_id == BIGBOSSQUEST_WORLDID);
			isPointQuest = (questMaster.mst_world_id == POINTQUEST_WORLDID);
			isWILIDHUNTQuest = (questMaster.mst_world_id == WILDHUNT_WORLDID);
		}
		m_DataQuestScore = new QuestScoreData(m_ApiData.m_mst_quest_id);
		raidAppearEffectCd = m_ApiData.m_appear_effect_cd;

		// バトル用の値
		m_APPEARENEMY_WAVETIME = m_ApiData.m_line_span;
		m_MaxDisplayEnemyCount = m_ApiData.m_max_display_enemy_count;
		m_FlagClearQuest = m_ApiData.m_quest_clear_flag;
		m_FlagNoContinueQuest = m_ApiData.m_no_continue_flag;
		m_RareBossTitle = m_ApiData.m_rare_boss_title;
		m_RareBossMessage = m_ApiData.m_rare_boss_message;
		m_FlagBoss = (m_ApiData.m_bossEnemyData.Count > 0);
		m_BattleTask = QuestConstants.eKindQuestBattleTask.Normal;	// 雑魚戦から始まる（CheckEnemyAppear）
		m_QuestResult = QuestConstants.eKindQuestResult.None;
		m_HandMode = SingletonMonoBehaviour<PlayerManager>.Instance.GetPlayerConfigData().HandCd;

		// 速度とオート（チュートリアルでは保存値を使わない）
		bool isTutorial = SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial;
		// Auto mode is restored only for a quest already cleared (clear flag 1), outside the
		// tutorial, and only when the saved value is 1.
		m_AutoModeFlag = (m_FlagClearQuest == 1 && !isTutorial && PlayerPrefs.HasKey(AUTO_MODE_KEY) && PlayerPrefs.GetInt(AUTO_MODE_KEY) == 1);
		// The saved speed is cast straight to eKindSpeed; with no saved value, or in the tutorial,
		// the speed is Normal.
		m_SpeedMode = (PlayerPrefs.HasKey(SPEED_MODE_KEY) && !isTutorial) ? (QuestConstants.eKindSpeed)PlayerPrefs.GetInt(SPEED_MODE_KEY) : QuestConstants.eKindSpeed.Normal;
		// Setting the previous mode equal to the current one means m_SpeedModeBefore holds a real
		// mode before the first ChangeSpeed.
		m_SpeedModeBefore = m_SpeedMode;
		UpdateAutoButtonImage();
		UpdateSpeedButtonImage();

		// ユニットと制限時間のデータ
		SingletonMonoBehaviour<UnitManager>.Instance.Initialize();
		SingletonMonoBehaviour<TimeUpManager>.Instance.SetData();
		yield return null;

		m_TotalEnemys = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.EnemyDataList.Count;
		// Every enemy counts as alive at the start. The header shows 0 defeated out of the total,
		// and a score of 0, at once without counting up.
		m_LiveEnemys = m_TotalEnemys;
		m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.TotalEnemys, m_TotalEnemys, true);
		m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.LivesEnemy, 0, true);
		m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.TotalScore, 0, true);

		// リソース読み込み
		yield return StartCoroutine(StartLoadResource());
		m_Task = QuestConstants.eKindQuestTask.ResourceLoading;

		// Waits until the task has reached CreateObjects and the unit manager reports that init
		// has finished. An Error task ends the coroutine without setting m_FlagEndInit or closing
		// the loading screen.
		while (m_Task != QuestConstants.eKindQuestTask.CreateObjects || !SingletonMonoBehaviour<UnitManager>.Instance.CheckEndInit())
		{
			if (m_Task == QuestConstants.eKindQuestTask.Error)
			{
				yield break;
			}
			yield return null;
		}
		m_FlagEndInit = true;
		StartCoroutine(CloseLoadingObj());
	}

	/**
	 * @brief ステージの生成
	 */
	private void InitStage()
	{
		m_Stage = m_ParentStage.GetComponent<Stage>();
		m_Stage.Init(m_DataQuest.StageAssetName, m_DataQuest.ObjAssetName, m_DataQuest.BgAssetName);
	}

	/**
	 * @brief 初期化エラーのダイアログ：閉じるとタイトルへ
	 */
	public void InitErrorDialog(string msg)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Quest_InitErrorDialogTitle"), msg, ToTitle, null, BaseDialog.eTextAnchor.Center, false);
		// The dialog is recentred by zeroing the local position of every child under the popup
		// parent.
		foreach (Transform child in m_ParentPopup)
		{
			child.localPosition = Vector3.zero;
		}
	}

	/**
	 * @brief 読み込み中のTIPSを出す
	 */
	private void CreateLoadingTips(QuestLoadingTips.eKind kind)
	{
		m_LoadingTips = (QuestLoadingTips)Instantiate(m_prefabLoadingTips);
		// The clone is parented first, then reset to the parent's origin at unit scale.
		m_LoadingTips.transform.parent = m_ParentPopup;
		m_LoadingTips.transform.localPosition = Vector3.zero;
		m_LoadingTips.transform.localScale = Vector3.one;
		m_LoadingTips.gameObject.SetActive(true);
		m_LoadingTips.Setup(kind);
	}

	private void DestroyLoadingTips()
	{
		if (m_LoadingTips != null)
		{
			Destroy(m_LoadingTips.gameObject);
			// Clearing the reference makes a second call do nothing.
			m_LoadingTips = null;
		}
	}
	#endregion

	#region QUEST_TASK
	/**
	 * @brief 戦闘中：時間を進め、勝敗を判定し、敵とボスを出す
	 * The princess falling or the time running out loses; all enemies down (no boss), the boss
	 * down with no rare boss to follow, or the rare boss down wins.
	 */
	private void Battle()
	{
		// Quest time is scaled by the current speed mode, so a faster mode advances all four
		// timers by more each frame.
		float deltaTime = TimeManager.deltaTime * GetSpeedParam(m_SpeedMode);
		m_QuestCnt += deltaTime;
		m_EnemyAppearCnt += deltaTime;
		m_QuestCntPrincess += deltaTime;
		m_KeyEnemyTimeCnt += deltaTime;

		// The timers advance before this check, so they keep running after a result has been
		// decided.
		if (m_QuestResult != QuestConstants.eKindQuestResult.None)
		{
			return;
		}

		// Loss is tested before the win, so if the princess goes down in the same frame as the
		// last enemy, the quest is lost. Time up counts only once the time-up display flag is also
		// set.
		if (SingletonMonoBehaviour<UnitManager>.Instance.Princess.CheckDownOrDownAnim(false) ||
			(SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUpShow && SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUp))
		{
			m_QuestResult = QuestConstants.eKindQuestResult.Lose;
			Lose();
			return;
		}

		// When there is a boss, clearing all normal enemies is not enough: the boss must fall, or
		// the rare boss must fall if one follows it.
		if ((!m_FlagBoss && m_LiveEnemys <= 0) || (m_IsBossDead && !m_FlagRareBoss) || m_IsRareBossDead)
		{
			m_QuestResult = QuestConstants.eKindQuestResult.Win;
			StartCoroutine(PlayWinEffect());
			return;
		}

		CheckEnemyAppear();

		// ボスは雑魚の後に一度だけ出る
		if (m_FlagBoss && !m_IsBossDead && !m_OnceBossEffect)
		{
			CheckAppearBossEnemy();
		}
	}

	/**
	 * @brief 開始演出
	 */
	private void StartEffect()
	{
		StartCoroutine(PlayStartEffect());
	}

	/**
	 * @brief 終了演出：勝っていれば勝利演出へ
	 */
	private void EndEffect()
	{
		if (m_QuestResult == QuestConstants.eKindQuestResult.Win)
		{
			Win();
		}
	}

	/**
	 * @brief セーブデータからの再開：ポーズ画面から始める
	 */
	private void RestartSaveData()
	{
		m_Task = QuestConstants.eKindQuestTask.RestartSaveDataEnd;
		ActivePauseWindow(true);
	}

	/**
	 * @brief チュートリアル表示中：戦闘は止めたまま
	 */
	private void TutorialBreak()
	{
		// The check avoids calling ChangeSpeed, and with it the unit ChangeSpeedAnimation, on
		// every frame the tutorial stays open.
		if (m_SpeedMode != QuestConstants.eKindSpeed.Stop)
		{
			ChangeSpeed(QuestConstants.eKindSpeed.Stop);
		}
	}
	#endregion

	#region SPEED
	/**
	 * @brief 速度の変更。The mode in effect before is kept for restoring; the button image is
	 * updated by the callers.
	 */
	public void ChangeSpeed(QuestConstants.eKindSpeed kind)
	{
		// The previous mode is overwritten only on a real change, so Normal, then Stop, then Stop
		// again still leaves Normal as the previous mode.
		if (m_SpeedMode != kind)
		{
			m_SpeedModeBefore = m_SpeedMode;
		}
		m_SpeedMode = kind;
		SingletonMonoBehaviour<UnitManager>.Instance.ChangeSpeedAnimation(m_SpeedMode);
	}
	#endregion

	#region ENEMY
	/**
	 * @brief ボスの取り巻きを全て倒れさせる（レアボスの出現前）
	 */
	private void AllDownBossChild(bool playDeadAnimation)
	{
		foreach (UnitEnemy enemy in SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossChildEnemys)
		{
			// Units that are already down, or in their down animation, are skipped so they are not
			// sent into the down task again.
			if (enemy.CheckDownOrDownAnim(false))
			{
				continue;
			}
			if (playDeadAnimation)
			{
				enemy.ChangeAnimation(enemy.ChildObj, UnitData.eKindAnimation.Dead, 0, UnitData.eKindAnimation.None, false);
			}
			enemy.ChangeTask(UnitBase.e_KindTask.DownAnim);
		}
	}

	/**
	 * @brief 敵に逃げられた：全滅ボーナスは無くなる
	 */
	public void RunawayEnemy()
	{
		SetFlagAllKillEnemy(false);
		m_DataQuestScore.SetFlag(QuestScoreData.eFlagType.EnemyAllDefeat, false);
	}

	/**
	 * @brief ボス・レアボスを倒した. A boss with a rare boss to follow leads to the rare boss
	 * instead of the win.
	 */
	public void DownBossEnemy(int mstApearEnemyId, bool flagRare)
	{
		// Setting m_IsRareBossDead makes the next Battle run report the win.
		if (flagRare)
		{
			m_DataQuestScore.DefeatRareBoss(mstApearEnemyId);
			m_DataQuestScore.SetFlag(QuestScoreData.eFlagType.RareBossDefeat, true);
			m_IsRareBossDead = true;
			return;
		}
		m_DataQuestScore.DefeatBoss(mstApearEnemyId);
		m_IsBossDead = true;
		// A rare boss follows only when the start data has one and the quest is neither a raid nor
		// a big boss quest. m_FlagRareBoss then stops Battle from winning on the boss alone.
		if (m_ApiData.IsRareBoss && !isRaidBossBattle && !isBigBossQuest)
		{
			m_FlagRareBoss = true;
			CheckAppearRareBossEnemy();
		}
	}
	#endregion

	#region ETC
	/**
	 * @brief 演出の子のアニメーターを一括で有効・無効にする
	 */
	private void ChildAnimatorAllChange(GameObject root, bool enable)
	{
		// The true argument includes inactive children, so animators on hidden objects are
		// switched as well.
		foreach (Animator animator in root.GetComponentsInChildren<Animator>(true))
		{
			animator.enabled = enable;
		}
	}

	/**
	 * @brief チュートリアルのポップアップ表示の記録（計測のイベントは無いのでログに残す）
	 */
	private void SendPopupEvent(int index)
	{
		Debug.Log("QuestTutorialPopup " + index);
	}
	#endregion
}
