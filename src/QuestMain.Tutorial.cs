using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
///クエストメイン
/// </summary>
public partial class QuestMain : SingletonMonoBehaviour<QuestMain>
{
	/// <summary>
	/// boss出現後の処理.
	/// </summary>
	/// <param name="flagRare">If set to <c>true</c> flag rare.</param>
	public void EndBossAppear(bool flagRare)
	{
		isBossAppearEnd = true;
		//ボス演出終了
		m_BossEffectObj.EndBossAppear(flagRare);
		//制限時間を動かす
		SingletonMonoBehaviour<TimeUpManager>.Instance.StartCountDwon();
		
		if(!isRaidBossBattle)
		{ 
			//ボス出現ボイス
			StartCoroutine(BossApperVoice(1.5f));
		}
	}

	/// <summary>
	/// プリンセス出現ボイス.
	/// </summary>
	/// <returns>The apper voice.</returns>
	/// <param name="delay">Delay.</param>
	private IEnumerator BossApperVoice(float delay = 0.0f)
	{
		yield return new WaitForSeconds(delay);

		if(SingletonMonoBehaviour<QuestMain>.Instance.DataQuest.WorldId >= 30)
		{
			VoiceManager.PlayVoiceOneShot(QUEST_COMMON_VOICE_BUNDLENAME,QUEST_BOSS_APPEAR_VOICE_FILENAME,0.0f,0.0f);
		}
		else
		{
			VoiceManager.PlayVoiceOneShot(QUEST_COMMON_VOICE_BUNDLENAME,QUEST_BOSS_APPEAR_VOICE_HEAD_FILENAME,0.0f,0.0f);
		}
	}

	/// <summary>
	/// クエストスコア用フラグセット.
	/// </summary>
	/// <param name="flag">Flag.</param>
	/// <param name="ON">If set to <c>true</c> on.</param>
	public void SetFlagQuestScore(QuestScoreData.eFlagType flag,bool ON)
	{
		m_DataQuestScore.SetFlag(flag,ON);
	}

	/// <summary>
	/// 鍵を持つ敵が倒されたら、加算時間を敵出現カウンタに加える
	/// </summary>
	public void DownKeyEnemy()
	{
		m_KeyEnemyCnt--;
		if(m_KeyEnemyCnt <= 0)
		{
			if(m_KeyEnemyTimeCnt > m_APPEARENEMY_WAVETIME / 1000)
			{
				m_KeyEnemyTimeCnt = m_APPEARENEMY_WAVETIME / 1000;  
			}

			m_EnemyAppearCnt += m_KeyEnemyTimeCnt;

			m_KeyEnemyTimeCnt = 0;
		}
	}

	public float GetSpeedParam(QuestConstants.eKindSpeed speed)
	{
		return m_SpeedTable[(int)speed];
	}

	/// <summary>
	/// ポーズボタンが押された
	/// </summary>
	public void OnClickPause()
	{
		if( ! TutorialManager.Instance.IsTutorial ||
			( TutorialManager.Instance.m_TutorialStateIndex >= 7) )
		{
			if (m_Task == QuestConstants.eKindQuestTask.Battle && m_SpeedMode != QuestConstants.eKindSpeed.Stop && IsActiveBattle())
			{
				SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Stop);
				OokamiSoundManager.PlaySeOneShot( eSeId.Quest_hime_tap );
				SingletonMonoBehaviour<QuestMain>.Instance.ActivePauseWindow(true);
			}
		}
	}

	/// <summary>
	/// バトルが操作可能な状態かチェック
	/// </summary>
	public bool IsActiveBattle()
	{
		var enemyManager = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass;
		switch (m_BattleTask)
		{
		case QuestConstants.eKindQuestBattleTask.Boss:
			{
				var boss = enemyManager.BossEnemy;
				if (boss.HpRest >= boss.GetHp())
					return false;
				if (boss.Task == UnitBase.e_KindTask.EndInit || boss.Task == UnitBase.e_KindTask.Init || ! boss.gameObject.activeSelf)
					return false;
			}
			break;
		case QuestConstants.eKindQuestBattleTask.RareBoss:
			{
				var rareBoss = enemyManager.RareBossEnemy;
				if (rareBoss.HpRest >= rareBoss.GetHp())
					return false;
				if (rareBoss.Task == UnitBase.e_KindTask.EndInit || rareBoss.Task == UnitBase.e_KindTask.Init || ! rareBoss.gameObject.activeSelf)
					return false;
			}
			break;
		default:
			break;
		}

		if (m_QuestResult == QuestConstants.eKindQuestResult.Win || m_QuestResult == QuestConstants.eKindQuestResult.Lose)
			return false;

		return true;
	}

	/// <summary>
	/// ポーズ中かチェック
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if( ! TutorialManager.Instance.IsTutorial ||
			( TutorialManager.Instance.m_TutorialStateIndex >= 7) )
		{
			StartCoroutine(CheckApplicationPause(pauseStatus));
		}
	}

	IEnumerator CheckApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false)
		{
			if(m_IsFromBackGround == false)
			{
				m_IsFromBackGround = true;
			}
			else
			{
				yield break;
			}
		
			if(m_QuestResult == QuestConstants.eKindQuestResult.Win || m_QuestResult == QuestConstants.eKindQuestResult.Lose)
			{
				yield break;
			}
		}
			
		while (m_Task < QuestConstants.eKindQuestTask.SceneFadeEnd)
		{
			yield return null;
		}
		#if UNITY_IOS
		yield return new WaitForSeconds(0.5f);
		#endif
		m_IsFromBackGround = false;

		if (pauseStatus == true)
		{
			if (!TutorialManager.Instance.IsTutorial && m_Task != QuestConstants.eKindQuestTask.AllEnd) 
			{
				if(m_BattleTask == QuestConstants.eKindQuestBattleTask.Start || m_BattleTask == QuestConstants.eKindQuestBattleTask.Normal)
				{
					CreateSaveData();
				}
			}
		}
		else
		{
			if(m_FlagDrawTutorialPop == false 
				&& m_Task != QuestConstants.eKindQuestTask.EndEffect 
				&& m_Task != QuestConstants.eKindQuestTask.AllEnd
				&& m_Task != QuestConstants.eKindQuestTask.Pause)
			{
				if (isRaidBossBattle && m_QuestResult != QuestConstants.eKindQuestResult.Win && m_QuestResult != QuestConstants.eKindQuestResult.Lose) 
				{
					if (m_PauseEffect.activeSelf == false)
					{
						SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Stop);
						StartCoroutine(CountDown());
					}
				}
				else if (!isRaidBossBattle && m_PauseEffect.activeSelf == false) 
				{
					SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Stop);
					StartCoroutine(CountDown());
				}	
			}
		}
	}

#region 演出用BGM決定
	/// <summary>
	/// 敵が倒されたら、プリンセスからコメントを取る
	/// </summary>
	public void PlayEnemyBasterVoice()
	{
		int _randomValue = Random.Range(0,100);
		if(_randomValue <= 25 && OokamiSoundManager.IsPlayingSe(m_seEnemyHandle) == false)
		{
			OokamiSoundManager.RemoveSe(m_seEnemyHandle);
			int _randomValue2 = Random.Range(0,100);
			if(_randomValue2 < 33)
			{
				VoiceManager.PlayVoiceOneShot(QUEST_COMMON_VOICE_BUNDLENAME,QUEST_PRINCESS_BATTLE_VOICE1_FILENAME,0.0f,0.0f);
			}
			else if(_randomValue2 > 33 && _randomValue2 < 66)
			{
				VoiceManager.PlayVoiceOneShot(QUEST_COMMON_VOICE_BUNDLENAME,QUEST_PRINCESS_BATTLE_VOICE2_FILENAME,0.0f,0.0f);
			}
			else
			{
				VoiceManager.PlayVoiceOneShot(QUEST_COMMON_VOICE_BUNDLENAME,QUEST_PRINCESS_BATTLE_VOICE3_FILENAME,0.0f,0.0f);
			}
		}
	}
#endregion

	public int ComboCnt { get { return m_ComboCnt; } set { m_ComboCnt = value; } }
	public int ComboCntMax { get { return m_ComboCntMax; } set { m_ComboCntMax = value; } }
	public QuestConstants.eKindSpeed SpeedMode { get { return m_SpeedMode; } set { m_SpeedMode = value; } }
	public QuestConstants.eKindSpeed SpeedModeBefore { get { return m_SpeedModeBefore; } set { m_SpeedModeBefore = value; } }
	public float[] SpeedTable { get { return m_SpeedTable; } }
	// オートモードフラグ
	public bool AutoModeFlag { get { return m_AutoModeFlag; } set { m_AutoModeFlag = value; } }

	// クエストカウンタ
	public float QuestCnt { get { return m_QuestCnt; } }
	// クエストカウンタ(プリンセス)
	public float QuestCntPrincess { get { return m_QuestCntPrincess; } set { m_QuestCntPrincess = value; } }
	public float EnemyAppearCnt { get { return m_EnemyAppearCnt; } set { m_EnemyAppearCnt = value; } }

	public float TotalScore { get { return m_TotalScore; } set { m_TotalScore = value; } }	
	public int   TotalCoin { get { return m_TotalCoin; } }
	public int   TotalMaterials { get { return m_TotalMaterials; } }

	public DataQuest DataQuest { get { return m_DataQuest; } set { m_DataQuest = value; } }
	public QuestConstants.eKindQuestTask Task { get { return m_Task; } set { m_Task = value; } }
	public QuestConstants.eKindQuestBattleTask BattleTask { get { return m_BattleTask; } set { m_BattleTask = value; } }

	public bool SlayerShotEnable(int index)
	{
		if(! TutorialManager.Instance.IsTutorial || TutorialManager.Instance.m_TutorialStateIndex >= 7)	return true;
		if (m_TutorialIndex > 12)	return true;
		if (m_TutorialIndex == 5 && index == 6)	return true;
		return false;
	}
	
	// ２１個目以降のダンガンを打った数
	public int DanganTotalFireCnt { get { return m_DanganTotalFireCnt; } set { m_DanganTotalFireCnt = value; } }
	public int DanganFireCntLeader { get { return m_DanganFireCntLeader; } set { m_DanganFireCntLeader = value; } }
	public int DanganFireCntCore1 { get { return m_DanganFireCntCore1; } set { m_DanganFireCntCore1 = value; } }
	public int DanganFireCntCore2 { get { return m_DanganFireCntCore2; } set { m_DanganFireCntCore2 = value; } }


	public Stage StageClass { get { return m_Stage; } set { m_Stage = value; } }

	public int KeyEnemyCnt { get { return m_KeyEnemyCnt; } set { m_KeyEnemyCnt = value; } }
	public float KeyEnemyTimeCnt { get { return m_KeyEnemyTimeCnt; } set { m_KeyEnemyTimeCnt = value; } }


	public GameObject PrincessTalk { get { return m_PrincessTalk; } }
	public int TotalEnemys { get { return m_TotalEnemys; } }
	public int LiveEnemys { get { return m_LiveEnemys; } }

	public QuestConstants.eKindQuestResult QuestResult { get { return m_QuestResult; } }


	public QuestSave Save { get { return m_Save; } }
	public bool	FlagSave { get{ return m_FlagSave; } }

	public QuestGameData ApiData { get { return m_ApiData; } }
	public MasterPrincessSkill.MasterPrincessSkillData GetPrincessSkill(int mst_id)
	{
		return MasterPrincessSkill.Get(mst_id.ToString());
	}

	public MasterLeaderSkill.MasterLeaderSkillData GetLeaderSkill(int mst_id)
	{
		return MasterLeaderSkill.Get(mst_id.ToString());
	}

	public MasterAbility.MasterAbilityData GetAbility(int mst_id)
	{
		return MasterAbility.Get(mst_id.ToString());
	}

	public Transform ParentStage
	{
		get { return m_ParentStage; }
	}

	public int HandMode { get { return m_HandMode; } }

	public GameObject DustEffect { get { return m_DustEffect; } }

	public QuestScoreData QuestScoreDataClass { get { return m_DataQuestScore; } }

	public bool FlagRareBoss { get { return m_FlagRareBoss; } }

	public string StrRareBossTitle { get { return m_RareBossTitle; } }

	public string StrRareBossMessage { get { return m_RareBossMessage; } }

	public bool FlagBoss
	{
		get { return m_FlagBoss; }
		set { m_FlagBoss = value; }
	}

	public bool FlagAllKillEnemy
	{
		get { return m_FlagAllKillEnemy; }
	}

	public void SetFlagAllKillEnemy(bool flag)
	{
		m_FlagAllKillEnemy = flag;
	}

	public bool IsRareBossConfirm { get { return m_IsRareBossConfirm; } }

	//クリアフラグ
	public int FlagClearQuest { get { return m_FlagClearQuest; } }

	//コンティニューなしクリアフラグ
	public int FlagNoContinueQuest { get { return m_FlagNoContinueQuest; } }

	// チュートリアルボスメッセージの工程
	public int TutorialBossMsgIndex { get { return m_TutorialBossMsgIndex; } set { m_TutorialBossMsgIndex = value; } }

	/// <summary>
	/// チュートリアルを開始する。
	/// </summary>
	public void StepTutorial()
	{
		m_Task = QuestConstants.eKindQuestTask.Tutorial;
		ChangeSpeed(QuestConstants.eKindSpeed.Stop);
		StartCoroutine(LoadTutorial(m_TutorialIndex));
	}

	/// <summary>
	/// 次のチュートリアルを開始する。
	/// </summary>
	public void StepNextTutorial()
	{
		if (!isTap)
		{
			return;
		}

		m_Task = QuestConstants.eKindQuestTask.Tutorial;
		ChangeSpeed(QuestConstants.eKindSpeed.Stop);
		m_IsTutorialWait = true;
		m_TutorialIndex++;
		StartCoroutine(LoadTutorial(m_TutorialIndex));
	}

	/// <summary>
	/// チュートリアルを表示する。
	/// </summary>
	/// <returns>遅延用IEnumerator</returns>
	public IEnumerator LoadTutorial(int index)
	{
		m_IsTutorialStepOk = true;

		if (index == 16)
			TrackingManager.Instance.PartyTrackEventTutorialStart3 ();

		bool isTutorialSet = false;
		for (int i = 0; i < m_TutorialObject.Length; i++) 
		{
			if (m_TutorialObject [i] == null) 
			{
				continue;
			}

			if (i == index) 
			{
				isTutorialSet = true;
				if (i != 19) 
				{
					Vector3 pos = m_TutorialObject [i].transform.localPosition;
					pos.y = SingletonMonoBehaviour<SceneManager>.Instance.GetClippingSize().w;
					m_TutorialObject [i].transform.localPosition = pos;
				}

				//遅延が必要なものは遅延を入れる。
				switch (index)
				{
				case 20 :
					yield return new WaitForSeconds(1f);
					break;

				case 13 :
					yield return new WaitForSeconds(0.3f);	// アームドモード時の座布団アイコンの座標取得用
					break;

				default :
					yield return null;
					break;
				}

				m_TutorialObject [i].SetActive (true);
				isTap = false;
				if (i == 0)
				{
					// ダイアログサイズセット
					Util.ZoomIn(m_TutorialRootMessageDialog, gameObject);
				}
				else
				{
					Util.HeightZoomIn(m_MessageDialog[i], gameObject);
				}
				
				// アニメーションは行わないので、すぐにタップ可能をTrueにしておく
				if (m_MessageDialog[i] == null || ! m_MessageDialog[i].activeSelf || m_MessageDialog[i].GetComponent<UISprite>() == null)
					isTap = true;



				#region 警告/アドバイスデジデジ

				if ( i == 5 || i == 18 || i == 19 ) 
					OokamiSoundManager.PlaySeOneShot( eSeId.MyPage_Common_advice_point );
				else
					OokamiSoundManager.PlaySeOneShot( eSeId.MyPage_Common_advice_window );
				
				#endregion



				// チュートリアルメッセージの設定
				if (m_TutorialMessage [i] == null) 
				{
					continue;
				}
				string messageParam = string.Empty;
				string message = string.Empty;
				messageParam = TextGetter.Get("Format_TutorialQuest_Message");
				message = TextGetter.Get(string.Format(messageParam, index.ToString("00")));

				OokamiUtil.SetLabelTutorial(m_TutorialMessage [i], message, UtilColor.BrownFont);

			} 
			else 
			{
				m_TutorialObject [i].SetActive (false);
			}
		}
		
		if (! isTutorialSet) 
			EndRestartCountDown();
	}

	
	/// <summary>
	/// チュートリアルを非表示にする
	/// </summary>
	public void HideTutorial()
	{
		for (int i = 0; i < m_TutorialObject.Length; i++) 
		{
			if (m_TutorialObject [i] == null) 
			{
				continue;
			}

			m_TutorialObject [i].SetActive (false);
		}

		// タップ後にカウントダウン終了させるとポーズ内容の真下でカウントが始まるので表示除外
		if (m_TutorialIndex == 19)	return;
		EndRestartCountDown();
	}
	
	/// <summary>
	/// チュートリアルデータ「サシャ」用表示を非表示にする
	/// </summary>
	public void HideTutorialBattle06()
	{
		m_TutorialIndex++;

		//サシャ発射準備
		SingletonMonoBehaviour<UnitManager>.Instance.DanganManagerClass.Dangans[6].ShootInit();
		//チュートリアルウインドウを消す、次のフェーズへ
		HideTutorial();
		StartCoroutine(TutorialFirstEnemyKill(1));

		m_IsTutorialWait = true;
	}
	/// <summary>
	/// チュートリアルボスメッセージの処理
	/// </summary>
	public void ActivePopupBossSkill()
	{
		if(TutorialManager.Instance.IsTutorial)
		{
			if(m_FlagBossSkillPopup[m_TutorialBossMsgIndex] && TutorialManager.Instance.m_TutorialStateIndex == 16)
			{
				m_TutorialBossSkillMsgTxt[m_TutorialBossMsgIndex].text = TextGetter.Get("TutorialQuest_MessageOther"+m_TutorialBossMsgIndex.ToString("00"));

				m_FlagBossSkillPopup[m_TutorialBossMsgIndex] = false;  
				m_IsTutorialWait = true;
				m_FlagDrawTutorialPop = true;

				m_TutorialBossSkillMsg[m_TutorialBossMsgIndex].SetActive(true);
				isTap = false;
				if (m_TutorialBossMsgIndex == 0)
				{
					// ダイアログサイズセット
					Util.ZoomIn(m_BossTutorialRootMessageDialog, gameObject);
				}
				else
				{
					Util.HeightZoomIn(m_MessageDialog[m_TutorialBossMsgIndex], gameObject);
				}
				
				// アニメーションは行わないので、すぐにタップ可能をTrueにしておく
				if (m_MessageDialog[m_TutorialBossMsgIndex] == null || ! m_MessageDialog[m_TutorialBossMsgIndex].activeSelf || m_MessageDialog[m_TutorialBossMsgIndex].GetComponent<UISprite>() == null)
					isTap = true;

				if(m_SpeedMode != QuestConstants.eKindSpeed.Stop)	ChangeSpeed(QuestConstants.eKindSpeed.Stop);
			}
		}
	}

	/// <summary>
	/// ボススキル発動時のチュートリアル表示チェック
	/// </summary>
	public void OnClickTutorialBossSkill()
	{
		if (!isTap)
		{
			return;
		}

		m_IsTutorialWait = false;
		m_FlagDrawTutorialPop = false;    
		m_TutorialBossSkillMsg[m_TutorialBossMsgIndex].SetActive(false);

		if( m_TutorialBossMsgIndex > 0)
		{
			m_TutorialBossMsgIndex++;
			//チュートリアルが終わりそうだったらStateを元に戻す
			if( m_TutorialBossMsgIndex >= m_TutorialBossSkillMsg.Length)
			{
				if(m_SpeedModeBefore != QuestConstants.eKindSpeed.Stop)
				{
					ChangeSpeed(m_SpeedModeBefore);
				}
				else
				{
					ChangeSpeed(QuestConstants.eKindSpeed.Normal);
				}
			}
			else
			{
				ActivePopupBossSkill();
			}
		}
		else
		{
			if(m_SpeedModeBefore != QuestConstants.eKindSpeed.Stop)
			{
				ChangeSpeed(m_SpeedModeBefore);
			}
			else
			{
				ChangeSpeed(QuestConstants.eKindSpeed.Normal);
			}
		}
	}

	/// <summary>
	///Tutorialでチュートリアルコメントボタンを押したときに呼ばれる
	///次の状態に移行する
	/// </summary>
	public void CallbackNextTutorial()
	{
		if (!m_IsTutorialStepOk)
		{
			return;
		}
		
		m_IsTutorialStepOk = false;

		switch (m_TutorialIndex)
		{
		// チュートリアル３
		case 2:
			m_TutorialIndex++;
			HideTutorial();
			StartCoroutine(SlayerCenterCheck());
			break;
		case 4:
			m_TutorialIndex++;

			Vector3 pos2D = QuestEnvironment.Instance.Camera3D.WorldToViewportPoint(SingletonMonoBehaviour<UnitManager>.Instance.DanganManagerClass.Dangans[6].gameObject.transform.position);
			Vector3 to2Dpos = QuestEnvironment.Instance.Camera2D.ViewportToWorldPoint(pos2D);
			to2Dpos.z=0;

			m_TutorialBattle06Circle.gameObject.transform.position = new Vector3(to2Dpos.x, m_TutorialBattle06Circle.gameObject.transform.position.y, 0);
			m_TutorialBattle06Arrow.gameObject.transform.position = new Vector3(to2Dpos.x, m_TutorialBattle06Arrow.gameObject.transform.position.y,0);
			m_TutorialBattle06Name.gameObject.transform.position = new Vector3(to2Dpos.x, m_TutorialBattle06Name.gameObject.transform.position.y, 0);
			
			//矢印のズレを調整
			Vector3 posA=m_TutorialBattle06Arrow.gameObject.transform.position;
			posA=m_TutorialBattle06Arrow.gameObject.transform.InverseTransformPoint( posA );
			posA.x += -2;
			posA=m_TutorialBattle06Arrow.gameObject.transform.TransformPoint( posA );
			m_TutorialBattle06Arrow.gameObject.transform.position=posA;
			
			//名前のズレを調整
			Vector3 posN=m_TutorialBattle06Name.gameObject.transform.position;
			posN=m_TutorialBattle06Name.gameObject.transform.InverseTransformPoint( posN );
			posN.x += 44;
			posN=m_TutorialBattle06Name.gameObject.transform.TransformPoint( posN );
			m_TutorialBattle06Name.gameObject.transform.position=posN;
			
			StartCoroutine(LoadTutorial(m_TutorialIndex));
			break;
		case 5:
			break;
		case 7:
			m_TutorialIndex++;
			HideTutorial();
			// 3匹目の敵が現れるまで2秒待つ
			StartCoroutine(DelayedStepTutorial(2.0f));
			m_IsTutorialWait = false;
			break;
		case 9:
			m_TutorialIndex++;
			HideTutorial();
			// 3秒後に次のチュートリアル開始
			StartCoroutine(DelayedStepTutorial(3.0f));
			break;
		case 11:
			m_TutorialIndex++;
			HideTutorial();
			StepTutorial();
			m_IsTutorialWait = true;
			StartCoroutine(TutorialFirstEnemyKill(m_TotalEnemys));
			break;
		case 12:
			m_TutorialIndex++;
			HideTutorial();
			m_IsTutorialWait = false;
			break;
		case 13:
			m_TutorialIndex++;
			HideTutorial();
			m_IsTutorialWait = false;
			break;
		case 15:
			m_TutorialIndex++;
			HideTutorial();
			// ボモンベルクの展開アニメーションが再生されるまで9秒待つ
			StartCoroutine(DelayedStepTutorial(9.0f));
			break;
		case 16:
			// ボスのチュートリアルのダイアログが表示と同時にボスのポップアップ処理が始まるので
			// メニューの表示されない一瞬でボスのコマンドを押さないと目もあてられないことになりそうので、
			// 手動で押されない限り、ダイアログをスキップさせる
			m_TutorialIndex++;
			UserUnitListData	listData = SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data;
			m_DanganFireCntLeader = listData.GetLeaderSkill(0).need_shot_count;
			StartCoroutine(LoadTutorial(m_TutorialIndex));
			break;
		case 18:
			m_TutorialIndex++;
			HideTutorial();
			ActivePauseWindow(true);
			break;
		case 22:
			m_IsTutorialWait = false;
			HideTutorial();
			break;
		default:
			m_TutorialIndex++;
			if (m_TutorialIndex == 2 || m_TutorialIndex == 7 || m_TutorialIndex == 11 || m_TutorialIndex == 22)
			{
				ShowTutorialPopup(m_TutorialIndex);
			}
			else
			{
				StartCoroutine(LoadTutorial(m_TutorialIndex));
			}
			break;
		}

	}

	/// <summary>
	/// 遅延
	/// </summary>
	/// <returns>遅延用IEnumerator</returns>
	private IEnumerator DelayedStepTutorial(float delay)
	{
		yield return new WaitForSeconds(delay);
		StepTutorial();
	}
	/// <summary>
	/// チュートリアルのダイアログを表示する
	/// </summary>
	/// <param name="index">チュートリアルのframe番号.</param>
	public void ShowTutorialPopup(int index)
	{
		m_IsTutorialStepOk = true;

		
		string titleParam = string.Empty;
		string messageParam = string.Empty;
		
		string title = string.Empty;
		string message = string.Empty;

		switch (index)
		{
		// チュートリアル3
		case 2:
		case 7:
		case 11:
		case 22:
			titleParam = TextGetter.Get("Format_TutorialQuestDialog_Title");
			messageParam = TextGetter.Get("Format_TutorialQuestDialog_Message");

			title = TextGetter.Get(string.Format(titleParam, index.ToString("00")));
			message = TextGetter.Get(string.Format(messageParam, index.ToString("00")));

			break;

		default:
			break;
		}


		m_FlagDialog = true;
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(title, message, () => { PopupCallback(); return true; }, null, BaseDialog.eTextAnchor.Center);

		foreach (Transform child in m_ParentPopup)
		{
			child.localPosition = Vector3.zero;
		}
		SendPopupEvent(index);
	}

	public void PopupCallback()
	{
		CallbackNextTutorial();
	}

	public void TutorialEnd()
	{
	}
	

	void ZoomInComplete()
	{
		isTap = true;
	}
	void HeightZoomInComplete()
	{
		isTap = true;
	}


	IEnumerator SlayerCenterCheck()
	{
		while (!SingletonMonoBehaviour<UnitManager>.Instance.IsDanganCenterPos(6))
		{
			yield return null;
		}
		StepTutorial();
	}

	IEnumerator TutorialFirstEnemyKill(int killCount)
	{
		while ((m_TotalEnemys - m_LiveEnemys) < killCount)
		{
			yield return null;
		}
		StepTutorial();
	}

	/// <summary>
	/// 戻り値がpublicのものを返しています
	/// </summary>
	/// <returns>戻り値がpublicのものを返しています</returns>
	public Vector3 GetTreasurePos()
	{
		return m_QuestHeader.TreasuresPos;
	}

	/// <summary>
	/// 戻り値がpublicのものを返しています
	/// </summary>
	/// <returns>戻り値がpublicのものを返しています</returns>
	public Vector3 GetTreasureWorldPos()
	{
		return m_QuestHeader.TreasuresWorldPos();
	}

	/// <summary>
	/// Change the GUI layout.
	/// </summary>
	/// <param name="layout">Layout.</param>
	public void ChangeGUILayout(QuestHeader.eLayout layout)
	{
		m_QuestHeader.ChangeLayout(layout);
	}

	/// <summary>
	/// Changes the cmbo text.
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void ChangeComboActive(bool active)
	{
		m_QuestHeader.ParentCombo.gameObject.SetActive(active);
		m_QuestHeader.SetComboValue(GetComboBonusScore());
	}

	/// <summary>
	/// 現在のコンボによるスコア倍率を取得
	/// </summary>
	public float GetComboBonusScore(bool isNext = true)
	{
		int comboCnt = 0;
		if(isNext)
		{
			//次のボーナスを取得する場合は現在のコンボ
			comboCnt = QuestMain.Instance.ComboCnt;
		}
		else
		{
			//今獲得しているボーナスを取得する場合は現在のコンボ-1
			comboCnt = QuestMain.Instance.ComboCnt - 1;
			if( comboCnt < 0 )
				comboCnt = 0;
		}

		float comboBonus = 1.0f + comboCnt * 0.1f;
		if(comboBonus > 2.0f) comboBonus = 2.0f;

		return comboBonus;
	}
}
