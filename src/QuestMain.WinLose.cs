/*
 * Runs the end of a quest and restores a quest that was saved part way. It checks whether the
 * battle has ended, plays the win, lose or time-up effect, and reports the outcome through the
 * network APIs. On success it moves on to the result, my page or raid main screen. A win reaches
 * EndQuestWin, directly or after the raid slide and total-damage count. A loss goes through
 * EndQuestLose to EndLoseEffect, which offers the continue dialog or gives up. The fields m_Task,
 * m_FlagDialog, m_EnableContinue and m_continueProc are shared across these callbacks and keep
 * each step from running twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class QuestMain : SingletonMonoBehaviour<QuestMain>
{
	/**
	 * @brief クエスト結果表示中
	 */
	public bool IsEndBattle()
	{
		// Returns true as soon as any end condition holds: the princess is down, every enemy is
		// gone in a quest without a boss, the relevant boss is down, or time-up has been reached
		// and shown.
		if(SingletonMonoBehaviour<UnitManager>.Instance.Princess.CheckDownOrDownAnim(false) == true)
		{
			return true;
		}

		// With m_FlagBoss set, the live enemy count alone never ends the battle; without it, a
		// count of zero or below does.
		if(m_FlagBoss == false && m_LiveEnemys <= 0)
		{
			return true;
		}

		// Only one boss is checked, the rare boss when m_FlagRareBoss is set and otherwise the
		// normal boss; a null boss counts as not down.
		if(m_FlagRareBoss == true)
		{
			if(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy != null)
			{
				if(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.CheckDownOrDownAnim(false) == true)
				{
					return true;
				}
			}
		}
		else
		{
			if(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy != null)
			{
				if(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.CheckDownOrDownAnim(false) == true)
				{
					return true;
				}
			}
		}

		// Both flags are needed, so a time-up that has not yet been displayed does not end the
		// battle.
		if(SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUpShow == true && SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUp == true)
		{
			return true;
		}

		return false;
	}

	/**
	 * @brief クエストクリア
	 */
	private void EndQuestWin()
	{
		// Before tutorial state 7 no result is sent; the scenario advances instead, and only when
		// the current menu is a TutorialQuestMenu.
		if( SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial &&
			SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < 7)
		{
			BaseMenu menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
			if(menu is TutorialQuestMenu)
				((TutorialQuestMenu)menu).GotoNextScenario();
		}
		else
		{
			if (isRaidBossBattle)
			{
				NetworkAPI_RaidResult api = new NetworkAPI_RaidResult();
				// The fourth argument is the slot that StartGiveUpApi fills with a finishCd cast
				// to int; here it is a fixed literal.
				api.Run(this.m_DataQuestScore, m_DataQuest.mst_raid_group_id, m_DataQuest.trn_raid_boss_id, 4, OnSuccessEndRaidQuest, OnErrorEndQuest);
			}
			else
			{
				NetworkAPI_QuestResult api = new NetworkAPI_QuestResult();
				api.Run(this.m_DataQuestScore, OnSuccessEndQuest, OnErrorEndQuest);
			}
		}
	}
	/**
	 * @brief クエスト結果成功
	 */
	private void OnSuccessEndQuest(NetworkAPI_Base api)
	{
		// The save file and restart cache are cleared once the server has accepted the result, so
		// this quest cannot be resumed afterwards.
		m_Task = QuestConstants.eKindQuestTask.AllEnd;
		DeleteSaveData();
		NetworkAPI_QuestStart.DeleteRestartCache();

		// The three tutorial quest ids are read as text and parsed with int.Parse, which throws on
		// a non-numeric entry; only the first matching id updates the tutorial state and sends its
		// tracking token.
		if( SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < 99 )
		{
			int mstQuestId1 = int.Parse(TextGetter.Get("TutorialBattleKnights"));
			int mstQuestId2 = int.Parse(TextGetter.Get("TutorialBattleSlayer"));
			int mstQuestId3 = int.Parse(TextGetter.Get("TutorialBattleAttribute"));
			if(m_DataQuest.MstQuestId == mstQuestId1)
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.
					TutorialIndexUpdate(TutorialManager.eTutorialState.FirstQuestEnd, null, null);
				SingletonMonoBehaviour<AdjustManager>.Instance.
					SendToken(AdjustManager.eTrackingPoint.Z0110_Quest01End, 0);
			}
			else if(m_DataQuest.MstQuestId == mstQuestId2)
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.
					TutorialIndexUpdate(TutorialManager.eTutorialState.SecondQuestEnd, null, null);
				SingletonMonoBehaviour<AdjustManager>.Instance.
					SendToken(AdjustManager.eTrackingPoint.Z0160_Quest02End, 0);
			}
			else if(m_DataQuest.MstQuestId == mstQuestId3)
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.
					TutorialIndexUpdate(TutorialManager.eTutorialState.ThirdQuestEnd, null, null);
				SingletonMonoBehaviour<AdjustManager>.Instance.
					SendToken(AdjustManager.eTrackingPoint.Z0220_Quest03End, 0);
			}
		}

		// The cast relies on this callback being registered only with NetworkAPI_QuestResult, as
		// in EndQuestWin and RetryEndApi; the data is stored under "ResultData" before the result
		// screen opens.
		NetworkAPI_QuestResult resultApi = (NetworkAPI_QuestResult)api;
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ResultData", resultApi.GetResultData());
		StartCoroutine(ToResult());
	}

	/**
	 * @brief 終了時に必要な演出要素をおいて、最低限の演出で次の画面へ
	 */
	public void CreateEndQuest(SceneManager.eScreenState screen)
	{
		// The new object is not kept here; its QuestEnd component is told which screen comes next.
		GameObject obj = new GameObject();
		QuestEnd end = obj.AddComponent<QuestEnd>();
		end.SetNextScene(screen);
	}

	/**
	 * @brief クエスト結果失敗
	 */
	private void OnErrorEndQuest(NetworkAPI_Base api)
	{
		// Only -1 is handled, as a connection failure: the popup's button re-runs the same api
		// object through Retry. Any other result code gets no action in this method.
		int resultCode = api.GetResultCode();
		if(resultCode == -1)
		// status code が得られなかった場合は通信エラー
		{
			// 通信失敗した場合の処理：ダイアログ表示
			SingletonMonoBehaviour<MenuManager>.Instance.
				ShowPopupOneBtnPlane(
					""
					,TextGetter.Get("PopupMessage_ErrorConnectRetry")
					,()=>{
						api.Retry();
						return true;
					}
				,TextGetter.Get("PopupBtn_ErrorRetry")
				,BaseDialog.eTextAnchor.Center
				,false);
		}
	}
		
	/**
	 * @brief ネットワーク接続再挑戦
	 */
	private bool RetryEndApi()
	{
		// Always sends a non-raid result, then clears m_FlagDialog; it returns true to fit the
		// bool popup-callback shape.
		NetworkAPI_QuestResult api = new NetworkAPI_QuestResult();
		api.Run(this.m_DataQuestScore, OnSuccessEndQuest, OnErrorEndQuest);

		m_FlagDialog = false;

		return true;
	}
		
	/**
	 * @brief レイドクエスト結果成功
	 */
	private void OnSuccessEndRaidQuest(NetworkAPI_Base api)
	{
		// Unlike the non-raid path, DeleteSaveData is not called here; only the raid restart cache
		// is cleared.
		m_Task = QuestConstants.eKindQuestTask.AllEnd;
		NetworkAPI_RaidStart.DeleteRestartCache();

		NetworkAPI_RaidResult resultApi = (NetworkAPI_RaidResult)api;
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("RaidResultData", resultApi.GetRaidResultData());
		StartCoroutine(ToRaidMain());
	}

	/**
	 * @brief クエスト終了時のパターンを敗北にした時に呼ぶ
	 *	タイムアップに反応できるのはレイドのみに調整してある
	 */
	private void EndQuestLose()
	{
		// Time-up takes precedence over the ordinary lose effect, and raid and non-raid use
		// separate time-up objects. Each effect starts only while its object is inactive, so a
		// repeated call does not restart it.
		if(SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUp == true)
		{
			if(isRaidBossBattle == true)
			{
				if(this.m_RaidTimeUpObj.gameObject.activeSelf == false)
				{
					this.m_RaidTimeUpObj.gameObject.SetActive(true);
					this.m_RaidTimeUpObj.StartTimeUpEffect();
				}
			}
			else
			{
				if(this.m_TimeUpObj.gameObject.activeSelf == false)
				{
					this.m_TimeUpObj.gameObject.SetActive(true);
					this.m_TimeUpObj.StartTimeUpEffect();
				}
			}
		}
		else
		{
			if(this.m_LoseObj.gameObject.activeSelf == false)
			{
				this.m_LoseObj.gameObject.SetActive(true);
				this.m_LoseObj.StartLoseEffect();
			}
		}

		// The damage UI is removed on every call, whichever effect was chosen.
		SingletonMonoBehaviour<UnitManager>.Instance.DestroyDamageUI();
	}

	/// <summary>
	/// In a raid, Dead or TimeUp sends a raid result carrying that code and any other code sends a
	/// raid give-up. Outside a raid a quest give-up is always sent and finishCd is ignored.
	/// </summary>
	public void StartGiveUpApi(NetworkAPI_RaidResult.finishCd finishCd)
	{
		if (isRaidBossBattle)
		{
			if (finishCd == NetworkAPI_RaidResult.finishCd.Dead || finishCd == NetworkAPI_RaidResult.finishCd.TimeUp)
			{
				NetworkAPI_RaidResult api2 = new NetworkAPI_RaidResult();
				api2.Run(this.m_DataQuestScore, m_DataQuest.mst_raid_group_id, m_DataQuest.trn_raid_boss_id,(int)finishCd, OnSuccessEndRaidQuest, OnErrorEndQuest);
			}
			else
			{
				NetworkAPI_RaidGiveUp api = new NetworkAPI_RaidGiveUp();
				api.Run (this.m_DataQuestScore, m_DataQuest.mst_raid_group_id, m_DataQuest.trn_raid_boss_id, OnSuccessEndRaidQuestGiveUp, OnErrorEndQuest);
			}
		}
		else
		{
			NetworkAPI_QuestGiveUp api = new NetworkAPI_QuestGiveUp();
			api.Run(this.m_DataQuestScore, OnSuccessEndQuestLose, OnErrorEndQuestLose);
		}
	}

	/**
	 * @brief クエスト結果成功
	 */
	private void OnSuccessEndQuestLose(NetworkAPI_Base api)
	{
		// Same cleanup as OnSuccessEndQuest, but it heads to my page and stores no result data.
		m_Task = QuestConstants.eKindQuestTask.AllEnd;
		DeleteSaveData();
		NetworkAPI_QuestStart.DeleteRestartCache();

		StartCoroutine(ToMypage());
	}

	/**
	 * @brief レイドクエスト結果成功
	 */
	private void OnSuccessEndRaidQuestGiveUp(NetworkAPI_Base api)
	{
		m_Task = QuestConstants.eKindQuestTask.AllEnd;
		// Stores under the same "RaidResultData" key as OnSuccessEndRaidQuest, so ToRaidMain sees
		// either result the same way.
		NetworkAPI_RaidGiveUp resultApi = (NetworkAPI_RaidGiveUp)api;
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("RaidResultData", resultApi.GetRaidResultData());
		StartCoroutine(ToRaidMain());
	}

	/**
	 * @brief クエスト結果失敗
	 */
	private void OnErrorEndQuestLose(NetworkAPI_Base api)
	{
		// Give-up failures share the connection-retry handling of OnErrorEndQuest.
		OnErrorEndQuest(api);
	}

	/**
	 * @brief クエスト勝利
	 */
	private void Win()
	{
		// Nothing happens while paused.
		if (this.m_Task != QuestConstants.eKindQuestTask.Pause) {
			
			if (isRaidBossBattle) {
				SoundManager.PitchChange (1.0f);
				// The flag makes the raid win sequence start once, even if Win is called again
				// while it runs.
				if (isOnceStartRaidWinEffect == false) {
					isOnceStartRaidWinEffect = true;
					StartCoroutine (StartRaidWinEffect ());
				}
				// 勝利の演出等はスライド後に実施する
			} else {
				if (this.m_WinObj.gameObject.activeSelf == false && m_Task != QuestConstants.eKindQuestTask.Pause) {
					// Unit status is reset before the win object is shown; the inactive check
					// keeps this to one run.
					SingletonMonoBehaviour<UnitManager>.Instance.ResestStatus ();

					this.m_WinObj.gameObject.SetActive (true);
					this.m_WinObj.StartWinEffect ();
				}
			}
		}
	}

	private IEnumerator StartRaidWinEffect()
	{
		yield return new WaitForSeconds (0.1f);

		OokamiSoundManager.StopBGM (0.5f);

		SoundManager.PitchChange (1.0f);

		// 倍速状態をスロー状態にする
		SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Slow);

		// エネミーとユニットのスペクトルを削除
		SingletonMonoBehaviour<UnitManager>.Instance.DisableSpectrums();

		// レイドスライド開始前に２Ｄカメラとエネミー弾と２Ｄ３Ｄカメラは無効化しておく
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Disable2DCamera();
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Disable2D3DCamera();
		SingletonMonoBehaviour<UnitManager>.Instance.DanganManagerClass.ParentDangan.gameObject.SetActive(false);

		// 演出開始まで１秒かかる
		yield return new WaitForSeconds (1.0f);

		// The raid win effect appears 1.1 seconds after the coroutine starts (0.1 + 1.0).
		m_WinObj.ShowRaidBattleWinEffect ();

		// The total attack damage is counted up, and EndWinEffect is given as the callback that
		// runs when the count finishes.
		SingletonMonoBehaviour<QuestMain>.Instance.m_QuestResultTotalDamage.StartResultTotalDamage(
			SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.attack_damage,
			this.EndWinEffect,
			0.5f
		);
	}

	public void EndWinEffect()
	{
		// Used as the callback that sends the win result once the effect is done.
		EndQuestWin();
	}

	/**
	 * @brief クエスト敗北
	 */
	private void Lose()
	{
		EndQuestLose();
		// The task moves to CheckContinue only after the lose or time-up effect has been started.
		this.m_Task = QuestConstants.eKindQuestTask.CheckContinue;
	}

	/**
	 * @brief タイムアップ演出の終了
	 */
	public void EndTimeUpEffect()
	{
		// The time-up effect is closed before the lose effect opens, giving the chain time-up,
		// then lose, then EndLoseEffect.
		this.m_TimeUpObj.CloseEffect();

		if(this.m_LoseObj.gameObject.activeSelf == false)
		{
			this.m_LoseObj.gameObject.SetActive(true);
			this.m_LoseObj.StartLoseEffect();
		}
	}

	/**
	 * @brief クエスト敗北演出の終了
	 */
	public void EndLoseEffect()
	{
		// m_FlagDialog stops a second continue dialog from opening. It is set here and cleared by
		// the button handlers, so a handler can call EndLoseEffect again to reopen the dialog.
		if(this.m_FlagDialog == false)
		{
 			// When m_FlagNoContinueQuest is 1 no dialog is shown, and the game-over sequence runs
 			// instead.
 			if(this.m_FlagNoContinueQuest != 1)
			{
				ActiveContinueWindow(true);
				// Game speed is stopped while the dialog is up; continuing or giving up resumes
				// from there.
				ChangeSpeed(QuestConstants.eKindSpeed.Stop);
				m_FlagDialog = true;


				BaseDialog.stDialogEntity dialogData = new BaseDialog.stDialogEntity();
				dialogData.btnType = BaseDialog.eBtnType.OkNg;

				Hashtable exParam = new Hashtable();
				exParam["hideBg"] = 1;
				dialogData.exParam = (object)exParam;

				// Button index 0 opens the give-up confirmation, 1 requests a continue and 2 opens
				// the moon-shortage popup; other indexes do nothing, and every index returns true.
				dialogData.btnFunc = (int i)=>{
					switch(i)
					{
						case 0:
							OnClickContinuePopupNO();
							break;
						case 1:
							OnClickContinuePopupYES();
							break;
						case 2:
							OnClickContinuePopupShortMoon();
							break;
						default:
							break;
					}	
					return true;
				};
					
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.ContinuePopUp,dialogData);
				// Each element of m_ParentPopup is cast to Transform and moved to its local origin
				// after the popup is shown.
				foreach(var t in m_ParentPopup)
				{
					var tf = (Transform)t;
					tf.localPosition =Vector3.zero;
				}
			}
			else
			{
				StartCoroutine(CanNotContinueQuest());
			}
		}
	}

	private IEnumerator CanNotContinueQuest()
	{
		// Outside a raid there is an extra 1.5 second pause, so the game-over sound comes at 1.5
		// seconds and the give-up request at 4.0; in a raid they come at 0 and 2.5.
		if(!SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
		{
			yield return new WaitForSeconds(1.5f);
		}
		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Gameover);
		yield return new WaitForSeconds(2.5f);
		ActiveContinueWindow(false);
		m_Task = QuestConstants.eKindQuestTask.AllEnd;
		// The finishCd value only matters in a raid, where StartGiveUpApi turns TimeUp or Dead
		// into a raid result.
		if(SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUp == true)
		{
			StartGiveUpApi(NetworkAPI_RaidResult.finishCd.TimeUp);
		}
		else
		{
			StartGiveUpApi(NetworkAPI_RaidResult.finishCd.Dead);
		}
	}

	private IEnumerator PlayTips(QuestLoadingTips.eKind kind, bool isCloseLoadingObjCheck = false)
	{
		// isWait is captured by both fade callbacks and reset between them; each loop spins one
		// frame at a time until its fade reports completion.
		bool isWait = true;
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(true, true, () => { isWait = false; },1.0f,false);
		while(isWait == true)
		{
			yield return null;
		}
		CreateLoadingTips( kind );
		// When asked, the tips stay up until the task is CreateObjects, units have finished init
		// and every quest resource has loaded.
		if(isCloseLoadingObjCheck == true)
		{
			while(true)
			{
				if(	m_Task == QuestConstants.eKindQuestTask.CreateObjects &&
					SingletonMonoBehaviour<UnitManager>.Instance.CheckEndInit() == true &&
					SingletonMonoBehaviour<QuestResourceManager>.Instance.CheckEndLoad(QuestResourceManager.eKindQuestResource.All) == true)
				{
					break;
				}
				yield return null;
			}
		}
		// Keeps the tips on screen for at least 2.5 seconds, even if loading ended sooner.
		while (this.m_LoadingTips.GetShowTime () < 2.5f) {
			yield return null;
		}
		isWait = true;
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(true, true, () => { isWait = false; },1.0f,false);
		while(isWait == true)
		{
			yield return null;
		}
		DestroyLoadingTips();
		yield return null;
	}

	/**
	 * @brief マイページへ
	 */
	private IEnumerator ToMypage()
	{
		m_AutoIconEffect.SetActive(false);

		// The my page return happens only after the game-over tips have played and faded out.
		yield return StartCoroutine(PlayTips(QuestLoadingTips.eKind.GameOver));

		BaseMenu menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
		if(menu is QuestMenu)
			((QuestMenu)menu).OnClickReturn();
		else if(menu is TutorialQuestMenu)
			((TutorialQuestMenu)menu).OnClickReturn();

		// Cleared after the menu change, together with resetting the sound pitch.
		m_FlagDialog = false;

		// ピッチを戻すのを忘れないこと
		SoundManager.PitchChange (1.0f);
	}

	/**
	 * @brief タイトルへ
	 */
	private bool ToTitle()
	{
		// The task is marked finished and the save deleted before the coroutine starts; the true
		// return fits a popup callback.
		m_Task = QuestConstants.eKindQuestTask.AllEnd;
		DeleteSaveData();

		StartCoroutine(ToTitleProc());

		return true;
	}
	private IEnumerator ToTitleProc()
	{
		yield return StartCoroutine(PlayTips(QuestLoadingTips.eKind.GameOver));
		BaseMenu menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
		if(menu is QuestMenu)
			((QuestMenu)menu).GotoTitle();
		else if(menu is TutorialQuestMenu)
			((TutorialQuestMenu)menu).GotoTitle();


		m_FlagDialog = false;
	}

	/**
	 * @brief リザルト画面へ
	 */
	private IEnumerator ToResult()
	{
		m_AutoIconEffect.SetActive(false);

		BaseMenu menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
		// Only a QuestMenu is sent to the result screen; any other menu type gets no transition
		// here.
		if(menu is QuestMenu)
			((QuestMenu)menu).GotoResult();

		yield return null;
	}

	/**
	 * @brief メインへ
	 */
	private IEnumerator ToRaidMain()
	{
		// ピッチを戻すのを忘れないこと
		SoundManager.PitchChange (1.0f);

		BaseMenu menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
		if(menu is QuestMenu)
			((QuestMenu)menu).GotoRaidMain();

		yield return null;
	}


	public void OnClickContinuePopupShortMoon()
	{
		// Moon-shortage confirmation, shown with the same hidden background as the continue
		// dialog; its buttons are handled by ShortMoon.
		BaseDialog.stDialogEntity dialogData = new BaseDialog.stDialogEntity();

		Hashtable exParam = new Hashtable();
		exParam["hideBg"] = 1;
		dialogData.exParam = (object)exParam;

		dialogData.btnType = BaseDialog.eBtnType.OkNg;
		dialogData.title = TextGetter.Get("PopupTitle_ErrorMoon_Title");
		dialogData.message = TextGetter.Get("PopupTitle_ErrorMoon_Message");
		dialogData.leftBtn = TextGetter.Get(TextGetter.eTag.Common_No);
		dialogData.rightBtn = TextGetter.Get(TextGetter.eTag.Common_Yes);

		dialogData.btnFunc = ShortMoon;

		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.Plane,dialogData);

		foreach(var t in m_ParentPopup)
		{
			var tf = (Transform)t;
			tf.localPosition =Vector3.zero;
		}
	}

	public bool ShortMoon(int index)
	{
		// Cleared first, so that the EndLoseEffect calls below can show the continue dialog again.
		m_FlagDialog = false;
		// Index 2 opens the moon shop at local position (0, 300, 0) under the continue object's
		// parent. Cancel and a purchase both end in EndLoseEffect, bringing the continue dialog
		// back.
		if(index == 2)
		{
			m_ContinueObj.ActiveMoonBackground(true);
			GameObject obj	= (GameObject)Instantiate(m_MoonShop);
			ShopMenuMoon shop = obj.GetComponent<ShopMenuMoon>();
			obj.SetActive(true);
			obj.transform.parent = m_ContinueObj.transform.parent;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0.0f, 300.0f, 0.0f);
			shop.InitFromOtherScene(TapShopCansel, SuccessBuyMoon);
		}
		else if(index == 0)
		{
			// Index 0 declines, and the player returns to the continue dialog.
			EndLoseEffect();
		}
		return true;
	}

	public void TapShopCansel()
	{
		m_ContinueObj.ActiveMoonBackground(false);
		EndLoseEffect();
	}

	public void SuccessBuyMoon()
	{
		EndLoseEffect();
	}

	// YES
	public void OnClickContinuePopupYES()
	{
		ContinueApiStart();		// <- OnSuccessContinue() と OnErrorContinue()
	}

	private void ContinueApiStart()
	{
		// m_EnableContinue blocks a second request until OnSuccessContinue runs or the player
		// abandons after an error; an existing m_continueProc is reused rather than recreated.
		if(m_EnableContinue == true)
		{
			SoundManager.PitchChange (1.0f);

			SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
			m_EnableContinue = false;

			if(this.m_continueProc == null)
			{
				this.m_continueProc = new NetworkAPI_QuestContinue();
			}
			this.m_continueProc.Run(this.m_DataQuestScore, OnSuccessContinue, OnErrorContinue);
		}
	}

	public void OnSuccessContinue(NetworkAPI_Base api)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
		m_EnableContinue = true;

		// 延長していることを告げるサウンド
		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Continue);

		// The battle BGM is restored after a continue. A m_BattleTask of 0 or Normal picks the
		// nubobo track, or a track by WorldCd (1–3, anything else like 1). In that branch a
		// big-boss quest gets no new BGM here. Any other battle task plays the boss BGM.
		if( this.m_BattleTask == 0 || this.m_BattleTask == QuestConstants.eKindQuestBattleTask.Normal)
		{
			if(SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo == true)
			{
				OokamiSoundManager.PlayBGM(eBgmId.Bgm_bgm_018_q_battle_weakenemy_nubobo, 0.3f, 0f);
			}
			else
			{
				if (isBigBossQuest == false)	// しっかり討伐クエスト
				{
					switch(this.m_DataQuest.WorldCd)
					{
						case 1: OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_01_Bgm, 0.3f, 0f);break;
						case 2: OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_Event_01_Bgm, 0.3f, 0f);break;
						case 3: OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_Guerrilla_01_Bgm, 0.3f, 0f);break;
						default: OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_01_Bgm, 0.3f, 0f);break;
					}
				}
			}
		}
		else
		{
			PlayBgmBoss();
		}

		// The continue window closes and Continue runs before m_FlagDialog is cleared.
		ActiveContinueWindow(false);
		StartCoroutine(Continue());
		m_FlagDialog = false;
	}

	public void OnErrorContinue(NetworkAPI_Base api)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
		// While retries go on m_EnableContinue stays false, and each retry builds a fresh
		// NetworkAPI_QuestContinue. Choosing no drops the object, re-enables continue and moves to
		// the give-up confirmation.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			""
			,TextGetter.Get("DialogMessage_DownloadRetry")
			,()=>{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
				this.m_continueProc = new NetworkAPI_QuestContinue();
				this.m_continueProc.Run(this.m_DataQuestScore, OnSuccessContinue, OnErrorContinue);
				return true;
			}
			, ()=>{
				this.m_continueProc = null;
				m_EnableContinue = true;
				OnClickContinuePopupNO();
				return true;
			}
			, BaseDialog.eTextAnchor.Center);
	}

	// NO
	public void OnClickContinuePopupNO()
	{
		BaseDialog.stDialogEntity dialogData = new BaseDialog.stDialogEntity();

		Hashtable exParam = new Hashtable();
		exParam["hideBg"] = 1;
		dialogData.exParam = (object)exParam;

		dialogData.btnType = BaseDialog.eBtnType.OkNg;
		dialogData.title = TextGetter.Get("Quest_ReCheckContinueTitle");
		dialogData.message = TextGetter.Get("Quest_ReCheckContinueMessage");
		dialogData.leftBtn = TextGetter.Get("Quest_ReCheckContinueNo");
		dialogData.rightBtn = TextGetter.Get("Quest_ReCheckContinueYes");

		// GiveUpQuest handles these buttons: 2 confirms giving up, and 0 goes back to the continue
		// dialog.
		dialogData.btnFunc = GiveUpQuest;

		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.Plane,dialogData);

		foreach(var t in m_ParentPopup)
		{
			var tf = (Transform)t;
			tf.localPosition =Vector3.zero;
		}
	}
	public bool GiveUpQuest(int index)
	{
		m_FlagDialog = false;
		// The GiveUp code sends a raid give-up in a raid and a quest give-up otherwise.
		if(index == 2)
        {
			OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Gameover);
			ActiveContinueWindow(false);
			StartGiveUpApi(NetworkAPI_RaidResult.finishCd.GiveUp);
		}
		else if(index == 0)
		{
			// Index 0 cancels giving up, and EndLoseEffect reopens the continue dialog.
			EndLoseEffect();
		}
		return true;
	}
		
	/**
	 * @brief ロスクエスト--フェイドイン開始
	 */
	public void LoseEffectFadeStart()
	{
		this.m_LoseObj.StartFadeIn();
	}

	/**
	 * @brief セーブデータの読み込み
	 */ 
	private IEnumerator ReadSaveData()
	{
		// Polls once a frame until the save file has finished loading; QuestParam is read only
		// after that.
		while(!this.m_Save.FlagLoadEnd)
		{
			yield return null;
		}

		// The quest data is rebuilt from the saved parameters, with three empty strings and 1 as
		// the trailing arguments, and then filled further by SetSaveData.
		this.m_DataQuest = new DataQuest(
			this.m_Save.QuestParam.id,
			this.m_Save.QuestParam.lineSpan,
			this.m_Save.QuestParam.epilogueId,
			this.m_Save.QuestParam.displayCnt,
			this.m_Save.QuestParam.mst_raid_group_id,
			this.m_Save.QuestParam.strong_mst_ability_id,
			this.m_Save.QuestParam.trn_raid_boss_id,
			string.Empty,
			string.Empty,
			string.Empty,
			1 ) ;

		this.m_DataQuest.SetSaveData(this.m_Save.QuestParam);

		this.m_BattleTask = this.m_Save.QuestParam.battleTask;

		this.m_HandMode = this.m_Save.QuestParam.handCd;
		this.m_QuestCnt = this.m_Save.QuestParam.frame;
		this.m_APPEARENEMY_WAVETIME = this.m_Save.QuestParam.lineSpan;
		this.m_MaxDisplayEnemyCount = this.m_Save.QuestParam.displayCnt;
		this.m_FlagClearQuest = this.m_Save.QuestParam.clearFlag;
		this.m_FlagNoContinueQuest = this.m_Save.QuestParam.noContinueFlag;
		this.m_FlagAllKillEnemy = this.m_Save.QuestParam.allKillFlag;
		this.m_IsRareBossConfirm = this.m_Save.QuestParam.isRareBossConfirm;

		this.m_QuestCntPrincess = this.m_Save.QuestParam.princessFrame;
		this.m_EnemyAppearCnt = this.m_Save.QuestParam.enemyFrame;
		this.m_TotalScore = this.m_Save.QuestParam.score;
		this.m_ComboCnt = this.m_Save.QuestParam.combo;
		this.m_ComboCntMax = this.m_Save.QuestParam.comboMax;
		// A combo count of zero or below hides the combo display, but the bonus value is still
		// set.
		if(this.m_ComboCnt <= 0)
		{
			this.m_QuestHeader.ParentCombo.gameObject.SetActive(false);
		}
		this.m_QuestHeader.SetComboValue(GetComboBonusScore(true));

		// Live and total enemies are both restored from totalEnemy; with totalEnemy 20 the
		// LivesEnemy header below shows 20 − 20 = 0.
		this.m_LiveEnemys = this.m_Save.QuestParam.totalEnemy;
		this.m_TotalCoin = this.m_Save.QuestParam.coin;
		this.m_TotalEnemys = this.m_Save.QuestParam.totalEnemy;
		this.m_TotalMaterials = this.m_Save.QuestParam.materials;


		this.m_DanganTotalFireCnt = this.m_Save.QuestParam.totalDanganFireCnt;
		this.m_DanganFireCntLeader = this.m_Save.QuestParam.totalDangaFireCntLeader;
		this.m_DanganFireCntCore1 = this.m_Save.QuestParam.totalDangaFireCntCore1;
		this.m_DanganFireCntCore2 = this.m_Save.QuestParam.totalDangaFireCntCore2;

		this.m_FlagBoss = this.m_Save.QuestParam.bossFlag;
		this.m_FlagRareBoss = this.m_Save.QuestParam.rarebossFlag;
		this.m_RareBossTitle = this.m_Save.QuestParam.rareBossTitle;
		this.m_RareBossMessage = this.m_Save.QuestParam.rareBossMessage;

		// Auto mode comes back only for a quest with clearFlag 1, outside the tutorial and with a
		// stored key; a stored value of 1 means on and anything else off.
		if(this.m_FlagClearQuest == 1)
		{
			if(PlayerPrefs.HasKey(QuestMain.AUTO_MODE_KEY) && !SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
			{
				this.m_AutoModeFlag = (PlayerPrefs.GetInt(QuestMain.AUTO_MODE_KEY) == 1 ? true : false);
			}
			else
			{
				this.m_AutoModeFlag = false;
			}
		}
		else
		{
			m_AutoModeFlag = false;
		}

		// The stored speed is cast straight to eKindSpeed; with no key, or in the tutorial, it
		// falls back to Normal.
		if(PlayerPrefs.HasKey(QuestMain.SPEED_MODE_KEY) && !SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
		{
			this.m_SpeedMode = (QuestConstants.eKindSpeed)PlayerPrefs.GetInt(QuestMain.SPEED_MODE_KEY);
		}
		else
		{
			this.m_SpeedMode = QuestConstants.eKindSpeed.Normal;
		}

		this.m_SpeedModeBefore = this.m_SpeedMode;

		this.UpdateAutoButtonImage();
		this.UpdateSpeedButtonImage();

		this.m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.ComboCnt, m_ComboCnt, true);
		this.m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.LivesEnemy, this.m_TotalEnemys - this.m_LiveEnemys, true);
		this.m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.TotalCoin, this.m_TotalCoin, true);
		this.m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.TotalEnemys, this.m_TotalEnemys, true);
		this.m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.TotalMaterials, this.m_TotalMaterials, true);
		this.m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.TotalScore, (int)this.m_TotalScore, true);
		// The treasure count comes from m_GetTreasures, which this method does not fill from the
		// save.
		this.m_QuestHeader.UpdateParams(QuestHeader.eKindQuestIcon.TotalTreasure, this.m_GetTreasures.Count, true);

		yield return null;
	}

	/**
	 * @brief クエスト途中のロード情報削除する
	 * パス取得Util.MakeDocumentPath()
	 */

	public void DeleteSaveData()
	{
		string path = Util.MakeDocumentPath(OokamiConst.QUEST_SAVE_FILE_NAME);

		// A missing save file is a no-op.
		if(FileManager.IsFileExists(path) == true)
		{
			bool result = FileManager.DeleteFile(path);
		}
	}
}
