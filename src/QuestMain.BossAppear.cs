/*
 * Drives the boss stage of a quest. It detects when the boss should appear, saves progress, plays
 * one of several entrance sequences and then hands off to the shared boss effect object. It also
 * spawns regular or boss-child enemies over time. Entrance sequences are chained either through
 * coroutines with fixed waits or through iTween completion callbacks named by string, and each
 * chain that reaches its end calls PlayBossEffect or PlayRareBossEffect. m_EnemyAppearCnt and
 * m_BattleTask are set by the entrance and dialog code and read by EnemyAppear to decide what may
 * spawn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class QuestMain : SingletonMonoBehaviour<QuestMain>
{
	/// <summary>
	/// Runs the boss entrance once the enemy manager reports the boss is due or the quest is a big
	/// boss quest. If the boss has just finished init (EndInit), a fresh entrance starts.
	/// Otherwise, if the boss object is still inactive or this is a big boss quest, the effect is
	/// skipped and the boss is put straight into battle state.
	/// </summary>
	private void CheckAppearBossEnemy()
	{
		if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.CheckAppearBossEnemy() || isBigBossQuest == true)
		{
			SingletonMonoBehaviour<QuestMain>.Instance.ChangeGUILayout(QuestHeader.eLayout.Boss);

			// During the tutorial, for a nonzero index up to and including EnemyAppearTutorial,
			// boss handling is withheld entirely. Only the exact EnemyAppearTutorial index
			// advances the tutorial; earlier indices just return, so the entrance waits for a
			// later call.
			if (m_TutorialIndex != 0 && SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == true)
			{
				if (m_TutorialIndex <= (int)QuestConstants.eKindTutorial.EnemyAppearTutorial)
				{
					if (m_TutorialIndex == (int)QuestConstants.eKindTutorial.EnemyAppearTutorial)
					{
						StepTutorial();
					}
					return;
				}
			}

			if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy != null)
			{
				if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.Task == UnitBase.e_KindTask.EndInit)
				{
					// A large negative count keeps EnemyAppear from spawning any entry whose
					// scaled appear time is above it, so no new enemies come in while the entrance
					// plays.
					m_EnemyAppearCnt = -999999.9f;
					m_BattleTask = QuestConstants.eKindQuestBattleTask.Boss;
					m_OnceBossEffect = true;
					// Progress is saved before any entrance effect starts; CreateSaveData itself
					// skips tutorials and raid battles.
					CreateSaveData();

					if (isBigBossQuest == true)
					{
						StartCoroutine(PlayBigBossEffect());
					}
					else if (isRaidBossBattle == true)
					{
						if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.HpRest == 0)
						{
							// 飛んで登場時の演出
							if (SingletonMonoBehaviour<QuestMain>.Instance.raidAppearEffectCd == 0)
							{
								StartCoroutine(RaidBossCameraWork1());
							}
							else if (SingletonMonoBehaviour<QuestMain>.Instance.raidAppearEffectCd == 1)
							{
								StartCoroutine(WyvernApperEffect());
							}
						}
						else
						{
							//残りHPから飛んできた場合
							SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject.transform.position = new Vector3(0f, -21.4456f, -10.3715f);
							SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject.transform.rotation = Quaternion.Euler(-59f, 0f, 0f);

							// The stage camera gets the same fixed pose as the 3D camera, and the
							// boss effect then follows after only 0.5 seconds instead of the usual
							// 2.
							SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject.transform.position = new Vector3(0f, -21.4456f, -10.3715f);
							SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject.transform.rotation = Quaternion.Euler(-59f, 0f, 0f);

							StartCoroutine(PlayBossEffect(0.5f));
						}
					}
					else
					{
						// Plain boss quests wait the default 2 seconds before the boss effect.
						StartCoroutine(PlayBossEffect(2f));
					}
				}
				else if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.gameObject.activeSelf == false || isBigBossQuest)
				{
					// Restores a boss that is past init but hidden, or a big boss, directly into
					// play. It shows the boss and its gauge, marks the entrance as finished and
					// starts the time-up countdown without any entrance effect.
					SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.gameObject.SetActive(true);
					SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.Gauge.gameObject.SetActive(true);
					m_OnceBossEffect = true;
					isBossAppearEnd = true;

					SingletonMonoBehaviour<TimeUpManager>.Instance.StartCountDwon();

					// ぬーぼなら出現位置調整して戻す
					if (SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo == true)
					{
						SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.transform.position = m_UnitManager.EnemyManagerClass.m_InitPosBossEnemyNubobo;
						SingletonMonoBehaviour<NuboboManager>.Instance.EndNuboboAppear();
					}
					if (isBigBossQuest == true)
					{
						// For a big boss the cameras snap back to InitCameraPos instead of
						// tweening as PlayBigBossEffect does. The boss idles, and isContinueStart
						// is set before the CountDown coroutine starts.
						SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.transform.position = SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos;
						SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.transform.position = SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos;

						m_UnitManager.EnemyManagerClass.BossEnemy.ChangeAnimation(m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj
							, UnitData.eKindAnimation.Idle
							, 0
							, UnitData.eKindAnimation.None
							, false);
						isContinueStart = true;
						StartCoroutine(CountDown());
					}
				}
			}
		}
	}

	/// <summary>
	/// セーブ処理の切り出し（ボスが飛んでくる・エフェクト演出後・レアボスを選ぶ場合に呼ばれる
	/// </summary>
	private void CreateSaveData()
	{
		// Raid battles and tutorials never write save data or clear the restart cache from here.
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == false && this.isRaidBossBattle == false)
		{
			m_Save.Save();
			// クエスト途中離脱からの再開要求をクリア
			NetworkAPI_QuestStart.DeleteRestartCache();
		}
	}

	/// <summary>
	/// Starts the rare boss entrance when the regular boss is in its Down task. The two checks
	/// below run the same steps, and their battle-task conditions are complementary, so for a
	/// downed boss exactly one of them runs. AllDownBossChild(true) is called before the 0.5 second
	/// wait in AppearRareBoss begins.
	/// </summary>
	private void CheckAppearRareBossEnemy()
	{
		bool isBossDown = true;
		if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.Task != UnitBase.e_KindTask.Down)
		{
			isBossDown = false;
		}
		if (isBossDown == true && m_BattleTask != QuestConstants.eKindQuestBattleTask.RareBoss)
		{
			m_OnceRareBossEffect = true;
			AllDownBossChild(true);
			StartCoroutine(AppearRareBoss());
		}
		if (isBossDown == true && m_BattleTask == QuestConstants.eKindQuestBattleTask.RareBoss)
		{
			m_OnceRareBossEffect = true;
			AllDownBossChild(true);
			StartCoroutine(AppearRareBoss());
		}
	}

	/// <summary>
	/// Shows the rare boss OK/NG dialog once. If the player has already confirmed, it acts as an
	/// immediate OK press instead, so a later call re-enters the rare boss battle without asking
	/// again.
	/// </summary>
	public void DrawRareBossPopup()
	{
		if (m_IsRareBossConfirm == true)
		{
			OnClickRareBossBattle((int)BaseDialog.BTN.OK);
			return;
		}
		// m_FlagDialog blocks the popup while another dialog is open.
		if (m_FlagDialog == false && m_OnceRareBossPopUp == false)
		{
			// ポップアップを表示した後、選ばれていない場合は再表示しない
			m_OnceRareBossPopUp = true;

			// レアボス選択中はスピードストップ
			ChangeSpeed(QuestConstants.eKindSpeed.Stop);

			m_FlagDialog = true;
			m_FlagRareBossDialog = true;

			BaseDialog.stDialogEntity DialogEntity = new BaseDialog.stDialogEntity();
			DialogEntity.btnType = BaseDialog.eBtnType.OkNg;

			// The custom title and message come from m_RareBossTitle and m_RareBossMessage when
			// non-empty; otherwise localized text keys are used.
			if (m_RareBossTitle != string.Empty)
			{
				DialogEntity.title = m_RareBossTitle;
			}
			else
			{
				DialogEntity.title = TextGetter.Get("Quest_RarebossDialogTitle");
			}

			if (m_RareBossMessage != string.Empty)
			{
				DialogEntity.message = m_RareBossMessage;
				// A custom message may carry the two characters backslash and n, which are turned
				// into real line breaks, e.g. "Line1\nLine2" typed literally becomes two lines.
				if (DialogEntity.message.Contains("\\n"))
				{
					DialogEntity.message = DialogEntity.message.Replace("\\n", "\n");
				}
			}
			else
			{
				DialogEntity.message = TextGetter.Get("Quest_RarebossDialogMessage");
			}

			DialogEntity.leftBtn = TextGetter.Get("Dialog_DefaultBtn_Left");
			DialogEntity.rightBtn = TextGetter.Get("Dialog_DefaultBtn_Right");

			// The dialog result goes to OnClickRareBossBattle, which clears m_FlagDialog and
			// m_FlagRareBossDialog for any button.
			DialogEntity.btnFunc = OnClickRareBossBattle;

			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.Plane, DialogEntity);

			// After ShowPopup, every child under m_ParentPopup is reset to local position zero.
			foreach (Transform child in m_ParentPopup)
			{
				child.localPosition = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Handles the rare boss dialog result. OK switches the battle task to RareBoss, freezes
	/// spawning with the large negative appear count and tells the boss effect object the battle
	/// was accepted. LEFT fades the light and ends the quest as a win. Any other index only clears
	/// the dialog flags, and the method always returns true.
	/// </summary>
	public bool OnClickRareBossBattle(int index)
	{
		if (index == (int)BaseDialog.BTN.OK)
		{
			// Saving happens only on the first OK, so a repeated confirm via DrawRareBossPopup
			// does not save again.
			if (!m_IsRareBossConfirm)
			{
				// ここで初めてOk押した場合
				m_IsRareBossConfirm = true;
				CreateSaveData();
			}
			m_EnemyAppearCnt = -999999.9f;
			m_BattleTask = QuestConstants.eKindQuestBattleTask.RareBoss;

			m_BossEffectObj.AgreeRareBossBattle();
		}
		else if (index == (int)BaseDialog.BTN.LEFT)
		{
			SingletonMonoBehaviour<QuestEnvironment>.Instance.FadeLight(true);
			m_Task = QuestConstants.eKindQuestTask.EndEffect;
			m_QuestResult = QuestConstants.eKindQuestResult.Win;
		}
		m_FlagDialog = false;
		m_FlagRareBossDialog = false;

		return true;
	}

	/// <summary>
	/// After a 0.5 second pause, mirrors the regular boss logic for the rare boss. A freshly
	/// initialized rare boss gets save data and the rare boss effect. One that is past init but
	/// inactive is shown with its gauge, and the time-up countdown starts without an effect.
	/// </summary>
	private IEnumerator AppearRareBoss()
	{
		yield return new WaitForSeconds(0.5f);

		if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.Task == UnitBase.e_KindTask.EndInit)
		{
			m_EnemyAppearCnt = -999999.9f;
			m_BattleTask = QuestConstants.eKindQuestBattleTask.RareBoss;
			CreateSaveData();
			StartCoroutine(PlayRareBossEffect());
		}
		else if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.gameObject.activeSelf == false)
		{
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.gameObject.SetActive(true);
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.Gauge.gameObject.SetActive(true);
			SingletonMonoBehaviour<TimeUpManager>.Instance.StartCountDwon();
		}
	}

	/// <summary>
	/// Waits one frame, then tweens both cameras back to InitCameraPos over 2 seconds. Only the 3D
	/// camera tween carries the EndZoomOut callback, so the follow-up sequence starts once rather
	/// than twice.
	/// </summary>
	private IEnumerator PlayBigBossEffect()
	{
		yield return null;

		// 3Dカメラを元に戻す
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, iTween.Hash("x", SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.x, "y", SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.y, "z", SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.z, "delay", 0, "time", 2f, "oncomplete", "EndZoomOut", "oncompletetarget", this.gameObject, "easeType", "easeInOutQuad"));
		// ステージカメラを元に戻す
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, iTween.Hash("x", SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.x, "y", SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.y, "z", SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.z, "delay", 0, "time", 2f, "easeType", "easeInOutQuad"));

	}

	private void EndZoomOut()
	{
		StartCoroutine(EndZoomOutCoroutine());
	}

	/// <summary>
	/// Big boss roar sequence after the zoom out: shout sound at 0.9 s, camera shake and appeal
	/// animation at 1.0 s, idle at 2.5 s. At 3.0 s the boss effect coroutine starts, which adds its
	/// own frame and 2 second delay.
	/// </summary>
	private IEnumerator EndZoomOutCoroutine()
	{
		yield return new WaitForSeconds(0.9f);
		m_shoutSe = OokamiSoundManager.PlaySe(eSeId.Quest_reddragon_shout);
		yield return new WaitForSeconds(0.1f);

		// カメラを揺らす
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.GetComponent<Shake>().StartShake(1.5f);
		// ステージカメラを揺らす
		SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.GetComponent<Shake>().StartShake(1.5f);

		// 鳴き声
		SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChangeAnimation(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj
							, UnitData.eKindAnimation.Appeal
							, 0
							, UnitData.eKindAnimation.None
							, false);

		//通常演出に戻す
		if (m_UnitManager.EnemyManagerClass.BossEnemy != null)
		{
			// Every animation state of the boss model is set back to the Normal speed parameter.
			foreach (AnimationState state in m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj.animation)
			{
				state.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(QuestConstants.eKindSpeed.Normal);
			}
		}

		m_groundRumblSe = OokamiSoundManager.PlaySe(eSeId.Quest_groundRumbl);
		OokamiSoundManager.StopSe(m_groundRumblSe, 1.8f, true);

		yield return new WaitForSeconds(1.5f);

		SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChangeAnimation(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj
					, UnitData.eKindAnimation.Idle
					, 0
					, UnitData.eKindAnimation.None
					, false);

		yield return new WaitForSeconds(0.5f);

		StartCoroutine(PlayBossEffect(2f));
	}

	/// <summary>
	/// Wyvern raid entrance. It shows the boss at x = 0, tilts its model's parent 15 degrees on X
	/// and slows its animations. It plays raidevent1 for 16 seconds, then raidevent2 for 1 second,
	/// before the boss effect starts after its 2 second delay.
	/// </summary>
	private IEnumerator WyvernApperEffect()
	{
		ChildAnimatorAllChange(ApperEffectHandler, true);
		m_UnitManager.EnemyManagerClass.BossEnemy.gameObject.SetActive(true);
		m_UnitManager.EnemyManagerClass.BossEnemy.transform.SetPosX(0.0f);

		m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj.transform.parent.rotation = Quaternion.Euler(15, 0, 0);
		foreach (AnimationState state in m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj.animation)
		{
			state.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(QuestConstants.eKindSpeed.Slow);
		}

		m_UnitManager.EnemyManagerClass.BossEnemy.ChangeAnimation(m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj
							, UnitData.eKindAnimation.raidevent1
							, 0
							, UnitData.eKindAnimation.None
							, false);

		yield return new WaitForSeconds(16.0f);

		m_UnitManager.EnemyManagerClass.BossEnemy.ChangeAnimation(m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj
							, UnitData.eKindAnimation.raidevent2
							, 0
							, UnitData.eKindAnimation.None
							, false);

		yield return new WaitForSeconds(1.0f);

		StartCoroutine(PlayBossEffect(2.0f));
	}

	/// <summary>
	/// Starts the raid flying-entrance camera chain. Each step builds move1 for the 3D camera and
	/// clones it as move2 for the stage camera before adding the oncomplete entries. Only the 3D
	/// camera's tween therefore calls the next step, which it names as a string on this object;
	/// renaming a step method means changing that string too.
	/// </summary>
	private IEnumerator RaidBossCameraWork1()
	{
		yield return null;

		Hashtable move1 = new Hashtable();
		move1.Add("x", 0f);
		move1.Add("y", -8f);
		move1.Add("z", -1.3f);
		move1.Add("delay", 0);
		move1.Add("time", 0.4f);
		move1.Add("easeType", "linear");

		Hashtable move2 = (Hashtable)move1.Clone();
		move1.Add("oncomplete", "RaidBossCameraWork2");
		move1.Add("oncompletetarget", this.gameObject);

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, move1);
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, move2);
	}

	/// <summary>
	/// Second step: another 0.4 second move to a new point while both cameras rotate to -45 degrees
	/// on X; it hands off to RaidBossCameraWork3.
	/// </summary>
	private void RaidBossCameraWork2()
	{
		Hashtable move1 = new Hashtable();
		move1.Add("x", 2.3f);
		move1.Add("y", -7f);
		move1.Add("z", -3f);
		move1.Add("delay", 0);
		move1.Add("time", 0.4f);
		move1.Add("easeType", "linear");

		Hashtable move2 = (Hashtable)move1.Clone();
		move1.Add("oncomplete", "RaidBossCameraWork3");
		move1.Add("oncompletetarget", this.gameObject);

		Hashtable cra1 = new Hashtable();
		cra1.Add("x", -45f);
		cra1.Add("y", 0f);
		cra1.Add("z", 0f);
		cra1.Add("time", 0.4f);
		cra1.Add("easeType", "linear");

		Hashtable cra2 = (Hashtable)cra1.Clone();

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, move1);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, cra1);

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, move2);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, cra2);
	}

	/// <summary>
	/// Third step keeps the position from step two and spends 2 seconds only rotating, to (-80,
	/// -25, 25).
	/// </summary>
	private void RaidBossCameraWork3()
	{
		Hashtable move1 = new Hashtable();
		move1.Add("x", 2.3f);
		move1.Add("y", -7f);
		move1.Add("z", -3f);
		move1.Add("delay", 0);
		move1.Add("time", 2f);
		move1.Add("easeType", "linear");

		Hashtable move2 = (Hashtable)move1.Clone();
		move1.Add("oncomplete", "RaidBossCameraWork4");
		move1.Add("oncompletetarget", this.gameObject);

		Hashtable cra1 = new Hashtable();
		cra1.Add("x", -80);
		cra1.Add("y", -25);
		cra1.Add("z", 25);
		cra1.Add("time", 2f);
		cra1.Add("easeType", "linear");

		Hashtable cra2 = (Hashtable)cra1.Clone();

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, move1);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, cra1);

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, move2);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, cra2);
	}

	/// <summary>
	/// Fourth step holds the position again and rotates to (-45, -40, 40) over 1 second.
	/// </summary>
	private void RaidBossCameraWork4()
	{
		Hashtable move1 = new Hashtable();
		move1.Add("x", 2.3f);
		move1.Add("y", -7f);
		move1.Add("z", -3f);
		move1.Add("delay", 0);
		move1.Add("time", 1f);
		move1.Add("easeType", "linear");

		Hashtable move2 = (Hashtable)move1.Clone();
		move1.Add("oncomplete", "RaidBossCameraWork5");
		move1.Add("oncompletetarget", this.gameObject);

		Hashtable cra1 = new Hashtable();
		cra1.Add("x", -45);
		cra1.Add("y", -40);
		cra1.Add("z", 40);
		cra1.Add("time", 1f);
		cra1.Add("easeType", "linear");

		Hashtable cra2 = (Hashtable)cra1.Clone();

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, move1);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, cra1);

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, move2);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, cra2);
	}

	/// <summary>
	/// Last step of the chain lowers the cameras to y = -8.8 while rotating over 0.7 seconds, then
	/// calls RaidBossEffect. From the first step that adds up to 0.4 + 0.4 + 2 + 1 + 0.7 = 4.5
	/// seconds of camera work.
	/// </summary>
	private void RaidBossCameraWork5()
	{
		Hashtable move1 = new Hashtable();
		move1.Add("x", 2.3f);
		move1.Add("y", -8.8f);
		move1.Add("z", -3f);
		move1.Add("delay", 0);
		move1.Add("time", 0.7f);
		move1.Add("easeType", "linear");

		Hashtable move2 = (Hashtable)move1.Clone();
		move1.Add("oncomplete", "RaidBossEffect");
		move1.Add("oncompletetarget", this.gameObject);

		Hashtable cra1 = new Hashtable();
		cra1.Add("x", -52);
		cra1.Add("y", -53);
		cra1.Add("z", 47);
		cra1.Add("time", 0.7f);
		cra1.Add("easeType", "linear");

		Hashtable cra2 = (Hashtable)cra1.Clone();

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, move1);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, cra1);

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, move2);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, cra2);
	}

	// エフェクト演出
	private void RaidBossCameraWork6()
	{
		// Both the move and the rotation wait 1 second before a 2 second tween, so the 3D camera's
		// callback reaches RaidBossEffect after 3 seconds.
		Hashtable move1 = new Hashtable();
		move1.Add("x", 0f);
		move1.Add("y", -8.5f);
		move1.Add("z", -3.3f);
		move1.Add("delay", 1f);
		move1.Add("time", 2f);
		move1.Add("easeType", "linear");

		Hashtable move2 = (Hashtable)move1.Clone();
		move1.Add("oncomplete", "RaidBossEffect");
		move1.Add("oncompletetarget", this.gameObject);

		Hashtable cra1 = new Hashtable();
		cra1.Add("x", -60f);
		cra1.Add("y", 0f);
		cra1.Add("z", 0f);
		cra1.Add("delay", 1f);
		cra1.Add("time", 2f);
		cra1.Add("easeType", "linear");

		Hashtable cra2 = (Hashtable)cra1.Clone();

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, move1);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, cra1);

		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, move2);
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, cra2);
	}

	private void RaidBossEffect()
	{
		StartCoroutine(RaidBossEffectCoroutine());
	}

	/// <summary>
	/// Raid boss reveal: boss sound at 0.1 s, then the appeal animation at normal speed, idle at
	/// 1.6 s, and at 2.1 s the cameras are tweened back to their default raid pose.
	/// </summary>
	private IEnumerator RaidBossEffectCoroutine()
	{
		yield return new WaitForSeconds(0.1f);

		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Normal_boss);
		SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChangeAnimation(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj
							, UnitData.eKindAnimation.Appeal
							, 0
							, UnitData.eKindAnimation.None
							, false);

		//通常演出に戻す
		if (m_UnitManager.EnemyManagerClass.BossEnemy != null)
		{
			foreach (AnimationState state in m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj.animation)
			{
				state.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(QuestConstants.eKindSpeed.Normal);
			}
		}

		yield return new WaitForSeconds(1.5f);

		SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChangeAnimation(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj
					, UnitData.eKindAnimation.Idle
					, 0
					, UnitData.eKindAnimation.None
					, false);

		yield return new WaitForSeconds(0.5f);

		RaidBossCameraWorkDefault();
	}

	/// <summary>
	/// Returns both cameras to a fixed raid pose with a -59 degree pitch over 0.7 seconds. The 3D
	/// camera's completion calls EndRaidZoomOut, which starts the boss effect one frame later.
	/// </summary>
	private void RaidBossCameraWorkDefault()
	{
		// 3Dカメラを元に戻す
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, iTween.Hash("x", 0.0f, "y", -20.82141f, "z", -9.702137f, "delay", 0, "time", 0.7f, "oncomplete", "EndRaidZoomOut", "oncompletetarget", this.gameObject, "easeType", "easeInOutQuad"));
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, iTween.Hash("x", -59, "y", 0, "z", 0, "time", 0.7f));
		// ステージカメラを元に戻す
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, iTween.Hash("x", 0.0f, "y", -20.82141f, "z", -9.702137f, "delay", 0, "time", 0.7f, "easeType", "easeInOutQuad"));
		iTween.RotateTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, iTween.Hash("x", -59, "y", 0, "z", 0, "time", 0.7f));
	}

	private void EndRaidZoomOut()
	{
		StartCoroutine(EndRaidZoomOutCoroutine());
	}

	private IEnumerator EndRaidZoomOutCoroutine()
	{
		yield return null;
		StartCoroutine(PlayBossEffect(2f));
	}

	/// <summary>
	/// Starts the shared boss effect after delay seconds. If the effect object is already active it
	/// does nothing, so overlapping calls cannot restart it. It also waits out any pause or
	/// tutorial and aborts if the quest task has reached AllEnd in the meantime.
	/// </summary>
	private IEnumerator PlayBossEffect(float delay = 2f)
	{
		yield return null;
		if (m_BossEffectObj.gameObject.activeSelf == false)
		{
			yield return new WaitForSeconds(delay);
			yield return StartCoroutine(CheckBossEffectProcTask(2f));
			if (m_Task == QuestConstants.eKindQuestTask.AllEnd)
			{
				yield break;
			}
			m_BossEffectObj.gameObject.SetActive(true);
			m_BossEffectObj.StartBossEffect(false);
		}
	}

	/// <summary>
	/// Rare boss counterpart of PlayBossEffect: it uses a fixed 1 second delay and grace period and
	/// starts the effect in rare mode.
	/// </summary>
	private IEnumerator PlayRareBossEffect()
	{
		yield return null;
		if (m_BossEffectObj.gameObject.activeSelf == false)
		{
			yield return new WaitForSeconds(1f);
			yield return StartCoroutine(CheckBossEffectProcTask(1f));
			if (m_Task == QuestConstants.eKindQuestTask.AllEnd)
			{
				yield break;
			}
			m_BossEffectObj.gameObject.SetActive(true);
			m_BossEffectObj.StartBossEffect(true);
		}
	}

	/// <summary>
	/// Yields one frame at a time while the quest task is Pause or Tutorial. If it had to wait at
	/// all, it adds sec more seconds, so the effect does not start the moment the pause ends; with
	/// no pause the extra wait is skipped.
	/// </summary>
	private IEnumerator CheckBossEffectProcTask(float sec = 2f)
	{
		bool flg = false;

		// ポーズの場合は終わるのを待つ
		while (m_Task == QuestConstants.eKindQuestTask.Pause || m_Task == QuestConstants.eKindQuestTask.Tutorial)
		{
			flg = true;
			yield return null;
		}

		if (flg)
		{
			yield return new WaitForSeconds(sec);
		}
	}

	/// <summary>
	/// Chooses the spawn table from the battle task: normal enemies, boss children or rare boss
	/// children. Any other battle task spawns nothing.
	/// </summary>
	private void CheckEnemyAppear()
	{
		switch (m_BattleTask)
		{
			case QuestConstants.eKindQuestBattleTask.Normal:
				{
					EnemyAppear(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.EnemyDataList);
					break;
				}
			case QuestConstants.eKindQuestBattleTask.Boss:
				{
					EnemyAppear(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossChildEnemyDataList);
					break;
				}
			case QuestConstants.eKindQuestBattleTask.RareBoss:
				{
					EnemyAppear(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossChildEnemyDataList);
					break;
				}
		}
	}

	/// <summary>
	/// Spawns at most one enemy from enemys per call. It returns early for a downed boss (rare or
	/// regular, chosen by m_FlagRareBoss), a Win or Lose result, a downed boss during the boss
	/// task, an active countdown, less than 0.1 real seconds since the last completed check, or a
	/// null list. Those early returns leave m_fCreateCheckTime untouched.
	/// </summary>
	private void EnemyAppear(List<DataEnemy> enemys)
	{
		if (m_FlagRareBoss)
		{
			if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy != null)
			{
				if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.CheckDownOrDownAnim() == true)
				{
					return;
				}
			}
		}
		else
		{
			if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy != null)
			{
				if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.CheckDownOrDownAnim() == true)
				{
					return;
				}
			}
		}

		if (m_QuestResult == QuestConstants.eKindQuestResult.Win || m_QuestResult == QuestConstants.eKindQuestResult.Lose)
		{
			return;
		}

		// 討伐完了演出中にエネミーが出ないように
		if (m_BattleTask == QuestConstants.eKindQuestBattleTask.Boss)
		{
			if (UnitController.CheckDown(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy) == true)
			{
				// 体力が0のので生成を待つ
				return;
			}
		}

		if (GetIsCountDown() == true)
		{
			// カウントダウン中なのでエネミー生成を止める
			return;
		}

		// 0.1秒に一回しか走らないようにする
		if (Time.realtimeSinceStartup - m_fCreateCheckTime < 0.1f)
		{
			return;
		}

		if (enemys == null)
		{
			return;
		}

		int cdNo = -1;

		// Appear times are scaled by the wave length divided by 1000. For example, with
		// m_APPEARENEMY_WAVETIME of 5000, time is 5, and an entry with AppearTime 3 becomes due
		// once m_EnemyAppearCnt reaches 15.
		float time = m_APPEARENEMY_WAVETIME / 1000;//1ウェーブの時間

		//エネミー
		List<UnitEnemy>[] enemyList = new List<UnitEnemy>[]
		{
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys
			, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossChildEnemys
			, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossChildEnemys
			, null
		};

		// Each entry's KindWeakEnemy selects a live list by index: 0 regular enemies, 1 boss
		// children, 2 rare boss children, 3 null, which makes that entry skip. The value must stay
		// within those four slots.
		for (int i = 0; i < enemys.Count; i++)
		{
			DataEnemy enemyData = enemys[i];
			// Entries already defeated or not yet due are passed over. Since the loop stops after
			// one spawn, earlier list entries take priority.
			if (enemyData.FlagDown || m_EnemyAppearCnt < enemyData.AppearTime * time)
			{
				continue;
			}

			List<UnitEnemy> enemys2 = enemyList[(int)enemyData.KindWeakEnemy];

			if (enemys2 == null)
			{
				continue;
			}

			// An entry whose MyNumber already exists in the live list counts as spawned. enemys2
			// is nulled as a marker so the outer loop moves on.
			for (int e = 0; e < enemys2.Count; e++)
			{
				if (enemys2[e].MyNumber == enemyData.MyNumber)
				{
					// 既にインスタンスが生成済みの場合
					enemys2 = null;
					break;
				}
			}
			if (enemys2 == null)
			{
				continue;
			}

			// 生成に失敗した場合は skip
			UnitEnemy enemyInstance = SingletonMonoBehaviour<UnitManager>.Instance.CreateEnemy(enemyData, enemyData.KindWeakEnemy);
			// When creation yields no model (ChildObj is null), the loop tries the next entry in
			// the same call.
			if (enemyInstance.ChildObj == null)
			{
				continue;
			}

			enemyInstance.gameObject.SetActive(true);
			enemyInstance.ChangeTask(UnitBase.e_KindTask.Walk); //歩行へ移行する
			enemyInstance.ChangeAnimation(enemyInstance.ChildObj, UnitData.eKindAnimation.Run, 0, UnitData.eKindAnimation.None, false);// 走らせる
			enemyInstance.transform.position = enemyData.InitPos;

			if (enemyData.MoveType == (int)QuestConstants.eKindEnemyMoveType.LineSpUfo)
			{
				// The cast assumes LineSpUfo entries create a UnitWeakEnemy; any other type throws
				// InvalidCastException here.
				UnitWeakEnemy weakEnemy = (UnitWeakEnemy)enemyInstance;
				weakEnemy.StartAnimationUFO();
			}

			if (enemyData.KeyenemyFlag == 1)
			{
				// Entries already present in the live list are skipped above, so each key enemy
				// instance is counted once when it spawns.
				m_KeyEnemyCnt++;
			}

			if (enemyInstance.SpEffect != null)
			{
				if (enemyInstance.EnemyData.MoveType == (int)QuestConstants.eKindEnemyMoveType.BalanceBalloon
					|| enemyInstance.EnemyData.MoveType == (int)QuestConstants.eKindEnemyMoveType.FurihuriBalloon
					)
				{ // 気球の場合は最初から表示しない
					enemyInstance.SpEffect.SetActive(false);
				}
				else
				{
					enemyInstance.SpEffect.SetActive(true);
				}
			}

			// A rare enemy's talk takes precedence over special codes. Among special codes only
			// Crazy and Big pick a talk; others leave cdNo at -1.
			if (enemyData.RareEnemyFlag == 1)
			{
				cdNo = (int)QuestConstants.eKindTutorial.DialogEnemyRare;
			}
			else if (enemyData.EnemySpecialCd != 0)
			{
				switch ((QuestConstants.eKindEnemyCd)enemyData.EnemySpecialCd)
				{
					case QuestConstants.eKindEnemyCd.Crazy:
						cdNo = (int)QuestConstants.eKindTutorial.DialogEnemyLunaticism;
						break;
					case QuestConstants.eKindEnemyCd.Big:
						cdNo = (int)QuestConstants.eKindTutorial.DialogEnemyBigBody;
						break;
				}
			}

			//通常演出に戻す
			if (enemyInstance.ChildObj != null)
			{
				foreach (AnimationState state in enemyInstance.ChildObj.animation)
				{
					state.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(m_SpeedMode);
				}
			}

			// Stopping after the first successful spawn, together with the 0.1 second throttle,
			// limits spawning to about ten enemies per real second at most.
			break;
		}

		// The princess talk is triggered only for the enemy spawned in this call.
		if (cdNo != -1)
		{
			SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk((UnitPrincess.eKind_PrincessMsg)cdNo);
		}

		// The throttle timestamp is refreshed whenever the guards pass, even if no entry was due.
		m_fCreateCheckTime = Time.realtimeSinceStartup;
	}
}
