/*
 * Plays the boss entrance sequence of a quest. StartBossEffect readies and freezes the boss or
 * rare boss model, then a coroutine dims the light, stops game speed, hides the 2D layers, shows
 * an alert effect that is created on first use, and zooms the cameras in. EndZoomIn hands over to
 * UnitManager to reveal the boss; EndBossAppear, when called, sets up dust and music and starts
 * ZoomOut, which waits for the boss's entry motion and tweens the cameras back. EndZoomOut then
 * runs EndEffect, which restores speed, UI and light and sets the quest task to Battle. Big-boss
 * and raid quests skip the camera moves, and a rare boss waits at a popup until
 * AgreeRareBossBattle is called, while m_FlagRare, m_FlagEndZoom and m_TmpSpeedMode carry state
 * across these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>ボス出現演出クラス</summary>
public class QuestBossEffect : MonoBehaviour
{
	/// <summary>ボス出現演出プレファブ</summary>
	[SerializeField]
	private GameObject m_EffectA;

	/// <summary>レアボス出現演出プレファブ</summary>
	[SerializeField]
	private GameObject m_EffectARare;

	/// <summary>大討伐ボス出現演出プレファブ</summary>
	[SerializeField]
	private GameObject m_EffectABig;
	
	/// <summary>合同ボス出現演出プレファブ</summary>
	[SerializeField]
	private GameObject m_EffectARaid;

	/// <summary>ボス出現演出</summary>
	private GameObject m_Effect;
	
	/// <summary>レアボス出現演出</summary>
	private GameObject m_EffectRare;

	/// <summary>大討伐ボス出現演出</summary>
	private GameObject m_EffectBig;
	
	/// <summary>合同ボス出現演出</summary>
	private GameObject m_EffectRaid;
	
	/// <summary>レアボスのフラグ</summary>
	private bool m_FlagRare;

	/// <summary>カメラズームフラグ</summary>
	private bool m_FlagEndZoom;

	/// <summary>クエストの速度モード</summary>
	private QuestConstants.eKindSpeed m_TmpSpeedMode;

	/// <summary>演出を開始</summary>
	/// <param name="flagRare">レアボスフラグ</param>
	public void StartBossEffect(bool flagRare)
	{
		// For an ordinary boss the task is moved to EndInit and, outside big-boss and raid quests,
		// an entry pose is chosen; big-boss and raid bosses keep their current animation. Either
		// way the animation states are frozen below.
		if (flagRare == false)
		{
			// ボス出力準備
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChangeTask(UnitBase.e_KindTask.EndInit);
			DataEnemy data = (DataEnemy)(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.UnitData);
			if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == false && SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == false)
			{
				// Bosses whose motion name equals the value checked here play their Attack
				// animation with their weapon code; every other boss plays Appeal with code 0.
				// ZoomOut later waits on the same clip, so both places must stay in step.
				if (data.Master.enemy_motion_name != "100101")
				{
					SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChangeAnimation(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj, UnitData.eKindAnimation.Appeal, 0, UnitData.eKindAnimation.None);
				}
				else
				{
					SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChangeAnimation(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj, UnitData.eKindAnimation.Attack, data.Data.WeaponCd, UnitData.eKindAnimation.None);
				}
			}
			//アニメーションを停止させる
			foreach(AnimationState animationState in SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj.animation)
			{
				// Setting each state's speed to the Stop speed parameter holds the chosen pose
				// still until the entrance sequence lets it play.
				animationState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(QuestConstants.eKindSpeed.Stop);
			}
		}
		else
		{
			// レアボス出力準備
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ChangeTask(UnitBase.e_KindTask.EndInit);
			// The rare boss follows the same steps but always picks a pose, with no big-boss or
			// raid check.
			DataEnemy data = (DataEnemy)(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.UnitData);
			if (data.Master.enemy_motion_name != "100101")
			{
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ChangeAnimation(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ChildObj, UnitData.eKindAnimation.Appeal, 0, UnitData.eKindAnimation.None);
			}
			else
			{
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ChangeAnimation(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ChildObj, UnitData.eKindAnimation.Attack, data.Data.WeaponCd, UnitData.eKindAnimation.None);
			}
			//アニメーションを停止させる
			foreach (AnimationState animationState in SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ChildObj.animation)
			{
				animationState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(QuestConstants.eKindSpeed.Stop);
			}

		}
		// The timed sequence runs as a coroutine on this object, so deactivating this object
		// before it finishes stops it.
		StartCoroutine(PlayAnimation(flagRare));
	}

	/// <summary>ボス出現時の演出を再生する</summary>
	/// <param name="flagRare">レアボスフラグ</param>
	private IEnumerator PlayAnimation(bool flagRare)
	{
		//==================
		// 演出開始
		//==================
		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == false && !
		    (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial && 
		 	 SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.TutorialState.WAIT_COUNT_DOWN &&
		     SingletonMonoBehaviour<QuestMain>.Instance.m_TutorialIndex == (int)QuestConstants.eTutorialTaskType.SHOW_ENEMY_REFLESH))
		{
			// Outside big-boss quests and the tutorial's enemy-show step, a short pause comes
			// first: 1.0 s for an ordinary boss, 0.5 s for a rare one.
			if (flagRare == false)
			{
				yield return new WaitForSeconds(1.0f);
			}
			else
			{
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		// Stored for EndZoomIn, ZoomOut and EndEffect, which get no flag of their own;
		// m_FlagEndZoom is reset so EndZoomOut waits for a fresh ZoomOut.
		m_FlagRare = flagRare;
		m_FlagEndZoom = false;

		// ライトを消す
		SingletonMonoBehaviour<QuestEnvironment>.Instance.FadeLight(false);

		// 速度処理
		m_TmpSpeedMode = SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode;
		// The mode in use is saved just above before stopping, so EndEffect can restore it.
		SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Stop);

		// 2D親オブジェを切る
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Parent2D.gameObject.SetActive(false);
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Parent2D3D.gameObject.SetActive(false);

		// 弾を遠ざける
		SingletonMonoBehaviour<UnitManager>.Instance.RepositionDangans();

		// ボス出現アラート演出
		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Boss_Alert, 0);
		// Each alert effect is created from its prefab only the first time, parented here at unit
		// scale, and reused on later calls; the same branch order (big boss, then raid, then
		// ordinary) is used after the wait to hide it.
		if (flagRare == false)
		{
			if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true)
			{
				if (m_EffectBig == null)
				{
					m_EffectBig = (GameObject)Instantiate(m_EffectABig);
					m_EffectBig.transform.parent = transform;
					m_EffectBig.transform.localScale = Vector3.one;
					m_EffectBig.SetActive(true);
					// Convert3DCameraに表示する
					m_EffectBig.layer = LayerMask.NameToLayer("Convert3DCamera");
					QuestUtil.ChangeLayer(m_EffectBig.transform, "Convert3DCamera");
				}
				m_EffectBig.SetActive(true);
			}
			else if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
			{
				if (m_EffectRaid == null)
				{
					m_EffectRaid = (GameObject)Instantiate(m_EffectARaid);
					m_EffectRaid.transform.parent = transform;
					m_EffectRaid.transform.localScale = Vector3.one;
					// Only the raid effect is also reset to the local origin.
					m_EffectRaid.transform.localPosition = Vector3.zero;
					m_EffectRaid.SetActive(true);
					// Convert3DCameraに表示する
					m_EffectRaid.layer = LayerMask.NameToLayer("Convert3DCamera");
					QuestUtil.ChangeLayer(m_EffectRaid.transform, "Convert3DCamera");
				}
				m_EffectRaid.SetActive(true);
			}
			else
			{
				if (m_Effect == null)
				{
					m_Effect = (GameObject)Instantiate(m_EffectA);
					m_Effect.transform.parent = transform;
					m_Effect.transform.localScale = Vector3.one;
					m_Effect.SetActive(true);
				}
				m_Effect.SetActive(true);
			}
		}
		else
		{
			if (m_EffectRare == null)
			{
				m_EffectRare = (GameObject)Instantiate(m_EffectARare);
				m_EffectRare.transform.parent = transform;
				m_EffectRare.transform.localScale = Vector3.one;
				m_EffectRare.SetActive(true);
			}
			m_EffectRare.SetActive(true);
		}
		
		// The alert is held 2.5 s normally and 1.5 s in the tutorial step. For an ordinary boss
		// outside that step the zoom starts 1.0 + 2.5 = 3.5 s after StartBossEffect; for a rare
		// boss 0.5 + 2.5 + 0.75 = 3.75 s pass before the popup.
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial && 
		    SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.TutorialState.WAIT_COUNT_DOWN &&
			SingletonMonoBehaviour<QuestMain>.Instance.m_TutorialIndex == (int)QuestConstants.eTutorialTaskType.SHOW_ENEMY_REFLESH)
		{
			// チュートリアルの場合、待ち時間を少なくする
			yield return new WaitForSeconds(1.5f);
		}
		else
		{
			yield return new WaitForSeconds(2.5f);
		}
		//==================
		// ズーム開始
		//==================
		if (m_FlagRare)
		{
			// 0.75秒後にレアボス出現演出開始
			yield return new WaitForSeconds(0.75f);
			// For a rare boss the zoom is not started here; it waits until AgreeRareBossBattle is
			// called, which also hides the rare effect.
			SingletonMonoBehaviour<QuestMain>.Instance.DrawRareBossPopup();
		}
		else
		{
			// The effect hidden below is picked by the same checks used when it was shown earlier
			// in this coroutine, so the field has been set by then.
			StartZoom();
			// ボス出現演出を消す
			if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true)
			{
				m_EffectBig.SetActive(false);
			}
			else if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
			{
				m_EffectRaid.SetActive(false);
			}
			else
			{
				m_Effect.SetActive(false);
			}
		}
		
		// Invoke finds BattleStart by its name, so renaming the method breaks it. It fires 0.7 s
		// after this point for rare and ordinary bosses alike, whether or not the rare popup has
		// been agreed to yet.
		Invoke("BattleStart", 0.7f);
	}

	/// <summary>BOSS戦開始フラグを立てる</summary>
	private void BattleStart()
	{
		SingletonMonoBehaviour<QuestMain>.Instance.isBossBattleStart = true;
	}

	/// <summary>レアボス演出後の了承ボタン</summary>
	public void AgreeRareBossBattle()
	{
		// Starts the same zoom the ordinary path runs directly, then hides the rare alert created
		// in PlayAnimation.
		StartZoom();
		// レアボス出現演出を消す
		m_EffectRare.SetActive(false);
	}

	/// <summary>ズーム開始</summary>
	private void StartZoom()
	{
		// Big-boss and raid quests skip the camera move and reveal the boss at once.
		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
		{
			EndZoomIn();
			return;
		}
		
		// ヌボ専用時
		if (SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo)
		{
			// Both cameras tween to the same point over 1.5 s. Only the Camera3D tween carries the
			// oncomplete, so EndZoomIn runs once, and iTween calls it by name on this gameObject,
			// so it must keep that name. This case goes to y -12, z -7 instead of -8.5, -7.5.
			iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, 
			              iTween.Hash("x"	, 0.0f, 
			            				"y"	, -12.0f,
			            				"z"	, -7.0f,
			            				"delay"			, 0,
			            				"time"			, 1.5f,
			            				"oncomplete"	, "EndZoomIn",
			            				"oncompletetarget"	, gameObject,
			            				"easeType"		, "easeInOutQuad"));
			
			iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, 
			              iTween.Hash("x"	, 0.0f, 
			            				"y"	, -12.0f,
			            				"z"	, -7.0f,
			            				"delay"			, 0,
			            				"time"			, 1.5f,
			            				"easeType"		, "easeInOutQuad"));
		}
		else
		{
			iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, 
			              iTween.Hash("x"	, 0.0f, 
			            				"y"	, -8.5f,
			            				"z"	, -7.5f,
			            				"delay"			, 0,
			            				"time"			, 1.5f,
			            				"oncomplete"	, "EndZoomIn",
			            				"oncompletetarget"	, gameObject,
			            				"easeType"		, "easeInOutQuad"));
			
			iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, 
			              iTween.Hash("x"	, 0.0f, 
			            				"y"	, -8.5f,
			            				"z"	, -7.5f,
			            				"delay"			, 0,
			            				"time"			, 1.5f,
			            				"easeType"		, "easeInOutQuad"));
		}
	}
	
	/// <summary>ズーム終了時の処理</summary>
	private void EndZoomIn()
	{
		// m_FlagRare tells UnitManager which boss to reveal.
		SingletonMonoBehaviour<UnitManager>.Instance.AppearBossEnemy(m_FlagRare);
	}
	
	/// <summary>
	/// ボス登場後、なんかカメラが動く
	/// </summary>
	private void PinponAppealCamera()
	{
		// A 0.1 s jolt to (0, -9, -8). CheckEndAppealCamera, reached by name when the Camera3D
		// tween ends, brings both cameras back to the zoom point (0, -8.5, -7.5) in another 0.1 s.
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, 
		              iTween.Hash("x"	, 0.0f, 
		            				"y"	, -9.0f,
		            				"z"	, -8.0f,
		            				"delay"			, 0,
		            				"time"			, 0.1f,
		            				"oncomplete"	, "CheckEndAppealCamera",
		            				"oncompletetarget"	, gameObject,
		            				"easeType"		, "easeInOutQuad"));
		
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, 
		              iTween.Hash("x"	, 0.0f, 
		            				"y"	, -9.0f,
		            				"z"	, -8.0f,
		            				"delay"			, 0,
		            				"time"			, 0.1f,
		            				"easeType"		, "easeInOutQuad"));
	}
	
	/// <summary>
	/// Second half of the jolt started by PinponAppealCamera; its tweens end with no callback.
	/// </summary>
	private void CheckEndAppealCamera()
	{
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, 
		              iTween.Hash("x"	, 0.0f, 
		            				"y"	, -8.5f,
		            				"z"	, -7.5f,
		            				"delay"			, 0,
		            				"time"			, 0.1f,
		            				"easeType"		, "easeInOutQuad"));
		
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, 
		              iTween.Hash("x"	, 0.0f,
		            				"y"	, -8.5f,
		            				"z"	, -7.5f,
		            				"delay"			, 0,
		            				"time"			, 0.1f,
		            				"easeType"		, "easeInOutQuad"));
	}

	/// <summary>敵の出現が終わったら演出を終了する</summary>
	/// <param name="time">時間</param>
	private IEnumerator ZoomOut(float time)
	{
		// EndZoomOut only goes on to EndEffect once this is true.
		m_FlagEndZoom = true;
		// ボスの演出が終わるまで待つ
		bool endFlag = false;
		// timeCnt caps the wait at 2.0 s of TimeManager.deltaTime; at 0.02 per frame that is 100
		// frames. The loop also ends as soon as the entry clip is no longer playing.
		float timeCnt = 0.0f;

		//演出の速度を治す
		if (m_FlagRare == false)
		{
			while (endFlag == false)
			{
				timeCnt += TimeManager.deltaTime;
				if (timeCnt >= 2.0f)
				{
					endFlag = true;
				}
				else
				{
					DataEnemy data = (DataEnemy)(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.UnitData);
					// The clip checked must match the one StartBossEffect started: Attack for the
					// checked motion name, Appeal otherwise.
					if (data.Master.enemy_motion_name != "100101")
					{
						if (AnimationData.CheckPlaying(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj, UnitData.eKindAnimation.Appeal, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.UnitData.Data.WeaponCd, UnitData.eKindAnimation.None) == true)
						{
							// Yields one frame while the clip is still playing.
							yield return null;
						}
						else
						{
							endFlag = true;
						}
					}
					else
					{
						if (AnimationData.CheckPlaying(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj, UnitData.eKindAnimation.Attack, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.UnitData.Data.WeaponCd, UnitData.eKindAnimation.None) == true)
						{
							yield return null;
						}
						else
						{
							endFlag = true;
						}
					}
				}
			}
		}
		else
		{
			while (endFlag == false)
			{
				timeCnt += TimeManager.deltaTime;
				if (timeCnt >= 2.0f)
				{
					endFlag = true;
				}
				else
				{
					// Same wait as above, reading the rare boss instead.
					DataEnemy data = (DataEnemy)(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.UnitData);
					if (data.Master.enemy_motion_name != "100101")
					{
						if (AnimationData.CheckPlaying(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ChildObj, UnitData.eKindAnimation.Appeal, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.UnitData.Data.WeaponCd, UnitData.eKindAnimation.None) == true)
						{
							yield return null;
						}
						else
						{
							endFlag = true;
						}
					}
					else
					{
						if (AnimationData.CheckPlaying(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ChildObj, UnitData.eKindAnimation.Attack, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.UnitData.Data.WeaponCd, UnitData.eKindAnimation.None) == true)
						{
							yield return null;
						}
						else
						{
							endFlag = true;
						}
					}
				}
			}
		}
		// With no zoom-in there is no camera tween to finish, so big-boss and raid quests call
		// EndZoomOut here; the return tween below still ends in EndZoomOut too.
		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
		{
			EndZoomOut();
		}
		// After the given pause (0.1 s from EndBossAppear) both cameras ease back to InitCameraPos
		// over 2 s; the Camera3D tween calls EndZoomOut by name.
		yield return new WaitForSeconds(time);
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, 
		              iTween.Hash("x"	, SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.x, 
		            				"y"	, SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.y,
		            				"z"	, SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.z,
		            				"delay"			, 0,
		            				"time"			, 2.0f,
		            				"oncomplete"	, "EndZoomOut",
		            				"oncompletetarget"	, gameObject,
		            				"easeType"		, "easeInOutQuad"));
		
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, 
		              iTween.Hash("x"	, SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.x, 
		            				"y"	, SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.y,
		            				"z"	, SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos.z,
		            				"delay"			, 0,
		            				"time"			, 2.0f,
		            				"easeType"		, "easeInOutQuad"));
	}
	
	/// <summary>
	/// ズーム時の演出後にボス出現を有効にする
	/// </summary>
	public void EndBossAppear(bool flagRare)
	{
		//BGM
		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == false && SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == false)
		{
			// Only ordinary quests stop the BGM over 0.5 s and play an entrance sound; the sound
			// is chosen from m_FlagRare, stored by PlayAnimation, not from the parameter.
			OokamiSoundManager.StopBGM(0.5f);
			if (m_FlagRare == false)
			{
				OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Normal_boss);
			}
			else
			{
				OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Rare_Boss);
			}
		}
		//砂ぼこり開始
		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
		{
			// The dust effect is shown only outside big-boss and raid quests.
			SingletonMonoBehaviour<QuestMain>.Instance.DustEffect.SetActive(false);
		}
		else
		{
			SingletonMonoBehaviour<QuestMain>.Instance.DustEffect.SetActive(true);
		}
		//まずは出現準備
		float appealWaitTime = 0.1f;
		// flagRare is passed on here, while ZoomOut and EndEffect read m_FlagRare.
		SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.EndBossAppear(flagRare);

		//パーティクルの再生時間を取得
		float longTime = 0.0f;
		// longTime ends as the longest duration among direct children that have a ParticleSystem,
		// or 0 if none has one.
		foreach (Transform child in SingletonMonoBehaviour<QuestMain>.Instance.DustEffect.transform)
		{
			ParticleSystem pc = child.GetComponent<ParticleSystem>();
			if (pc != null)
			{
				if (longTime < pc.duration)
				{
					longTime = pc.duration;
				}
			}
		}

		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true)
		{
			// For big-boss quests the coroutine runs on the other singleton's MonoBehaviour, so it
			// keeps running even if this object is deactivated; EndZoomOut splits EndEffect the
			// same way.
			SingletonMonoBehaviour<OokamiManager>.Instance.StartCoroutine(ZoomOut(appealWaitTime));
		}
		else
		{
			StartCoroutine(ZoomOut(appealWaitTime));
		}

		// PlayBgmBoss gets 0.0 for big-boss quests and 2.0 for ordinary ones; raids start no boss
		// BGM here.
		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true)
		{
			SingletonMonoBehaviour<QuestMain>.Instance.PlayBgmBoss(0.0f);
		}
		else if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
		{
			
		}
		else
		{
			SingletonMonoBehaviour<QuestMain>.Instance.PlayBgmBoss(2.0f);
		}
	}
	
	/// <summary>ズーム終了時の処理</summary>
	private void EndZoomOut()
	{
		// m_FlagEndZoom is set when ZoomOut begins, so EndEffect is started only from that point
		// on.
		if (m_FlagEndZoom)
		{
			if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true)
			{
				SingletonMonoBehaviour<OokamiManager>.Instance.StartCoroutine(EndEffect());
			}
			else
			{
				StartCoroutine(EndEffect());
			}
		}
		else
		{
			EndZoomOut();
		}
	}
	
	/// <summary>
	/// エフェクトを終了させる
	/// </summary>
	private IEnumerator EndEffect()
	{
		// The enemy manager's closing steps are split around a 0.5 s wait.
		SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.EndEffectBeforeWait(m_FlagRare);
		
		yield return new WaitForSeconds(0.5f);
		
		SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.EndEffectAfterWait(m_FlagRare);
		
		//速度処理
		if (m_TmpSpeedMode == QuestConstants.eKindSpeed.Stop)
		{
			// Reached when the saved mode was Stop, so the game was already stopped when the
			// effect began and that mode is not put back; the player's speed from PlayerPrefs is
			// used instead outside the tutorial, or else Normal.
			SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Normal);
			if (PlayerPrefs.HasKey("SPEED_MODE_KEY") && SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == false)
			{
				// The stored int is cast straight to the speed enum.
				SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed((QuestConstants.eKindSpeed)PlayerPrefs.GetInt("SPEED_MODE_KEY"));
			}
			else
			{
				SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Normal);
			}
		}
		else
		{
			// Otherwise the mode saved in PlayAnimation is put back.
			SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(m_TmpSpeedMode);
		}

		SingletonMonoBehaviour<QuestMain>.Instance.UpdateSpeedButtonImage();

		//ゲージを正しい位置に
		SingletonMonoBehaviour<UnitManager>.Instance.WallManagerClass.UpdateHpGauge();

		// 2D親オブジェを戻す
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Parent2D.gameObject.SetActive(true);
		// Shown again after being hidden in PlayAnimation.
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Parent2D3D.gameObject.SetActive(true);
		//フッター出力
		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
		{
			// Footer and header are shown again only for big-boss and raid quests.
			SingletonMonoBehaviour<QuestMain>.Instance.m_QuestFooter.gameObject.SetActive(true);
		}
		
		//ライトを元に戻す
		SingletonMonoBehaviour<QuestEnvironment>.Instance.FadeLight(true);
		
		// Hands control back to the battle task and restarts the enemy appearance counter at 0.
		SingletonMonoBehaviour<QuestMain>.Instance.Task = QuestConstants.eKindQuestTask.Battle;
		SingletonMonoBehaviour<QuestMain>.Instance.EnemyAppearCnt = 0.0f;
		
		//ヌボボ出力流してたら止める
		SingletonMonoBehaviour<NuboboManager>.Instance.EndNuboboAppear();

		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
		{
			SingletonMonoBehaviour<QuestMain>.Instance.GetHeader.gameObject.SetActive(true);
		}
		// This object hides itself; with no yield left, the tutorial step below still runs in this
		// same pass.
		gameObject.SetActive(false);
		
		//チュートリアル用にステップアップ
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == true)
		{
			SingletonMonoBehaviour<QuestMain>.Instance.StepTutorial();
		}
	}
}
