/*
 * Drives the guard unit in a quest battle. It is set up from unit data or from a save, then runs
 * each frame from Update: skill-gauge refresh, movement, target checks, touch handling and a task
 * state machine. Collision messages fill m_HitAreaTargets with units in range, LotteryAttackTarget
 * picks m_AttackTargets from that list, and Action hands them to UnitActionController when the
 * attack counter is full. Leader-skill progress is read from fire counters kept on QuestMain. Save
 * data is written and read as one value per line in a fixed order, and static helpers total the
 * Effect09 ability bonus from the walls and the guard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Guard unit built on UnitBase. Task, attack counter and target lists come from the base class and
/// are driven by the methods below.
/// </summary>
public class UnitGuard : UnitBase 
{
	[SerializeField]
	private List<UnitBase> m_TargetsEnemy = new List<UnitBase>(); 
	private List<GameObject> m_TargetsEnemyObj = new List<GameObject>(); 
	/// <summary>
	/// One entry per leader skill read in InitGuard, in the unit data's order. Index 0 pairs with
	/// DanganFireCntLeader, 1 with DanganFireCntCore1 and any other index with DanganFireCntCore2.
	/// </summary>
	public List<stSkillData> m_SkillList = new List<stSkillData>();
	/// <summary>
	/// Horizontal screen offsets for the skill counters, indexed by skill number in Update, so
	/// counters can be placed for up to three skills.
	/// </summary>
	float[] SKILL_POS_PARAM = new float[]{-30, 140, 190};
	/// <summary>
	/// True when InitGuard read at least one leader skill. It gates the gauge refresh in Update and
	/// the count in GetNeedShot.
	/// </summary>
	private bool m_FlagLeaderSkill = false;
	/// <summary>
	/// Per-skill state. skillRest is overwritten each Update with the current fire count, skillMax
	/// is the count that fills the skill, and the effect and counter objects are created in
	/// InitGuard.
	/// </summary>
	public class stSkillData
	{
		public float skillRest;
		public float skillMax;
		public GameObject skillEffect;
		public SkillCounter skillCounter; 
	};
	
	/// <summary>
	/// Time the current press on this unit has lasted, advanced by QuestUtil.CountFrame; 0.5
	/// separates a tap from a long press.
	/// </summary>
	private float m_TouchTimeCnt = 0.0f;
	/// <summary>
	/// Set when a press lands on this unit's collider during an unstopped battle, and cleared on
	/// release.
	/// </summary>
	private bool m_TouchFlag = false;
	
	/// <summary>
	/// Records that this unit opened the info window, so CloseInfo only closes a window this unit
	/// opened.
	/// </summary>
	private bool m_DrawInfoFlag = false;
	private bool m_EndDownStarted = false;	// ダウン終了処理の開始済みフラグ
	/// <summary>
	/// Must run before InitGuard, which reads m_UnitData.Data at once.
	/// </summary>
	public void SetParam( DataGuard data ){
		m_UnitData = data;
	}
	
	/// <summary>
	/// Fresh start: position zero, three zeroed skill rests, task Init, hpRest 0, attack counter 0,
	/// and isSave false so the quest fire counters are seeded.
	/// </summary>
	public void InitGuard( int num ){
		InitGuard(num, Vector3.zero, new List<float>(new float[3]));
	}
	
	private void InitGuard(int num, Vector3 pos, List<float> skillRestList, e_KindTask task=e_KindTask.Init, int hpRest = 0, float atkFrameCnt = 0, bool isSave = false)
	{
        UserUnitListData tmpData = m_UnitData.Data;
		
		m_MyNumber = num;
		m_Task = task;
		m_TaskBefore = e_KindTask.Init;
		m_MyStanding = UnitData.eKindStanding.Guard;
		m_WalkSpeed = 15f;
		m_AtkCountMax = tmpData.AtkCountMax;
		m_HpMax = tmpData.Hp;
        m_HpRest = hpRest;
		m_InitPos = new Vector3(0,-0,0);
		transform.localPosition = pos;
		m_AttackTargets = new List<UnitBase>();
		m_HitAreaTargets = new List<UnitBase>();
		
		// Weapon codes 20901 to 20903 and 10009 set m_ActionNum to 1. Such a unit stays in place,
		// collects friends rather than enemies in OnCollisionEnterMessage and picks weakened
		// allies in LotteryAttackTarget; every other weapon uses 0, the moving attacker.
		switch(m_UnitData.Data.WeaponCd){
		case 20901: //銃器　アサルトライフル
		case 20902: //銃器　スナイパーライフル
		case 20903: //銃器　ショットガン
		case 10009: //格闘	拳銃
			 m_ActionNum = 1;
			break;
		default:
			m_ActionNum = 0;	//通常攻撃
			break;
		}
		
		// Restored attack counter. CheckTargets fires an action at once only when this is 0 or
		// less.
		m_AttackFrameCnt = atkFrameCnt;
		transform.localPosition = m_InitPos;
		ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk,0,UnitData.eKindAnimation.None,false);
		ChangeFace(m_ChildObj, UnitData.eKindAnimation.Walk);
		
		m_FlagLeaderSkill = false;
		// Builds one stSkillData per leader skill and stops at the first null entry, so no skill
		// after a null one is read.
		for (int cnt = 0; cnt < tmpData.GetLeaderSkillsLength(); cnt++) {
			MasterLeaderSkill.MasterLeaderSkillData leaderData = tmpData.GetLeaderSkill(cnt);
            if (leaderData == null) break;
			
			m_FlagLeaderSkill = true;
			stSkillData skillData = new stSkillData();
            List<float> parameter = QuestAbility.CalcAbilityParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard, UnitBase.e_KindUnitStatus.SkillChargeUp, 9);
            List<float> parameter2 = QuestAbility.CalcAbilityParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard, UnitBase.e_KindUnitStatus.SkillChargeUp, 15);
            // Shots needed: need_shot_count lowered by subtract_shot_count for each level above 1,
            // scaled by ability parameter 15, then reduced by parameter 9. For example need 30,
            // subtract 2, level 3, scale 1.0 and reduction 3 give (int)(26 × 1.0) − 3 = 23.
            skillData.skillMax = (int)((leaderData.need_shot_count - (leaderData.subtract_shot_count * (m_UnitData.Data.GetLeaderSkillLevel(cnt) - 1))) * parameter2[0]) - (int)parameter[0];

            // Only a fresh start seeds the three quest fire counters from ability parameter 16; a
            // load from save leaves them as they are.
            if (!isSave)
            {
                List<float> parameter3 = QuestAbility.CalcAbilityParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard, UnitBase.e_KindUnitStatus.SkillChargeUp, 16);
                QuestMain.Instance.DanganFireCntLeader = (int)parameter3[0];
                QuestMain.Instance.DanganFireCntCore1 = (int)parameter3[0];
                QuestMain.Instance.DanganFireCntCore2 = (int)parameter3[0];
            }
			
			//スキル演出
			string modelName = leaderData.aseet_name;
			// The effect name drops the last underscore and all that follows it, so "abc_01" gives
			// "unit_abc". A name with no underscore makes Substring throw, because LastIndexOf
			// returns −1.
			string effectAnimName = "unit_" + modelName.Substring(0, modelName.LastIndexOf("_"));
			skillData.skillEffect = QuestResourceManager.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.SkillEffect, 0, effectAnimName);
			skillData.skillEffect.transform.AttachParent(transform);
			// Effects start hidden until ActiveSkillUseEffect shows them.
			skillData.skillEffect.SetActive(false);
			
			m_SkillList.Add(skillData);
		}
		
		// Point and wild-hunt quests get no gauge and no skill counters, so m_Gauge can stay null.
		// The gauge code in Update, InitSaveGuard and EndDownAnim checks for that.
		if(!QuestMain.Instance.isPointQuest && !QuestMain.Instance.isWILIDHUNTQuest) {
			m_Gauge = SingletonMonoBehaviour<UnitManager>.Instance.CreateGauge(this, m_FlagLeaderSkill);
			
			//スキル試射数
			if(m_FlagLeaderSkill) {
				for (int cnt = 0; cnt < m_SkillList.Count; cnt++) {
					m_SkillList[cnt].skillRest = 0f;
					SetSkillRest(0f);
				}
				// Counters are made only outside the tutorial. They sit under the gauge, start at
				// this unit's screen position and stay hidden at first.
				if (!TutorialManager.Instance.IsTutorial) {
					for (int cnt = 0; cnt < m_SkillList.Count; cnt++) {
						m_SkillList[cnt].skillCounter = SingletonMonoBehaviour<UnitManager>.Instance.CreateSkillCounter();
						m_SkillList[cnt].skillCounter.transform.parent = m_Gauge.transform;
						QuestEnvironment.Instance.ConvertToScreenPos(transform, m_SkillList[cnt].skillCounter.transform, false, Vector3.zero);
                        m_SkillList[cnt].skillCounter.gameObject.SetActive(false);
					}
				}
			}
			// Places the gauge on the unit and shows the current HP on it.
			MoveGauge(transform);
			UpdateHpStatus();
		}
		
		// The hit area size and centre come from QuestHitAreaFactory, and m_HitAreaSize keeps the
		// size.
		QuestHitAreaFactory.HitAreaParam param = QuestHitAreaFactory.GetHitArea(this);		
		m_HitArea.size = param.size;
		m_HitArea.center = param.center;
		m_HitAreaSize = param.size;

		//アクション
		if(SingletonMonoBehaviour<UnitManager>.Instance.IsWeaponUse(tmpData.WeaponCd)) {
			if(SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(tmpData.WeaponCd)) {
				m_ShockEffect = QuestResourceManager.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShock, (uint)(tmpData.WeaponCd), string.Empty);
				m_ShockEffect.transform.parent          = this.transform;
				m_ShockEffect.transform.localPosition   = Vector3.zero;
				m_ShockEffect.SetActive(false);
				
				m_TailEffect = QuestResourceManager.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectTail,(uint)tmpData.WeaponCd, string.Empty);
				m_TailEffect.transform.parent          = this.transform;
				m_TailEffect.transform.localPosition   = Vector3.zero;
				m_TailEffect.SetActive(false);
			}
			
			if(SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(tmpData.WeaponCd)) {
				m_ShotEffect = QuestResourceManager.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShot,(uint)tmpData.WeaponCd, string.Empty);
				m_ShotEffect.transform.parent          = this.transform;
				m_ShotEffect.transform.localPosition   = Vector3.zero;
				m_ShotEffect.SetActive(false);
			}
			
			m_HitEffect = QuestResourceManager.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectHit, (uint)tmpData.WeaponCd, string.Empty);
			m_HitEffect.transform.parent          = this.transform;
			m_HitEffect.transform.localPosition   = Vector3.zero;
			m_HitEffect.SetActive(false);
		}
	}
	
	/// <summary>
	/// Rebuilds the guard from a save with isSave true, so the quest fire counters are left alone.
	/// A unit saved while down, or in its down animation, is then hidden together with its gauge
	/// and counters.
	/// </summary>
	public void InitSaveGuard(QuestSave.UnitSaveParam info){
		InitGuard(info.myNumber, info.pos, new List<float>(new float[]{info.skillRest,info.skillRest2,info.skillRest3}), info.task, info.hpRest, info.atkFrameCnt, true);
		
		if(CheckDownOrDownAnim()) {
			gameObject.SetActive(false);
			if (m_Gauge != null) {
				Gauge.gameObject.SetActive(false);
			}
			for (int cnt = 0; cnt < m_SkillList.Count; cnt++) {
				if(m_SkillList[cnt].skillCounter != null) {
					m_SkillList[cnt].skillCounter.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// An index past the end of m_SkillList is ignored.
	/// </summary>
	public void ActiveSkillUseEffect(bool active, int index){
		if(m_SkillList.Count > index) {
			m_SkillList[index].skillEffect.SetActive(active);
		}else{
		}
	}
	
	/// <summary>
	/// Remaining shots before skill index fills, using the same formula as skillMax in InitGuard,
	/// floored at 0. With a need of 23, a fire count of 10 gives 13 and a fire count of 25 gives 0.
	/// Returns 0 when the unit has no leader skill.
	/// </summary>
	private int GetNeedShot(int index){
		if(m_FlagLeaderSkill) {
            List<float> parameter = QuestAbility.CalcAbilityParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard, UnitBase.e_KindUnitStatus.SkillChargeUp, 9);
            List<float> parameter2 = QuestAbility.CalcAbilityParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard, UnitBase.e_KindUnitStatus.SkillChargeUp, 15);
            MasterLeaderSkill.MasterLeaderSkillData leaderData = UnitData.Data.GetLeaderSkill(index);
            int skillMax = (int)((leaderData.need_shot_count - (leaderData.subtract_shot_count * (m_UnitData.Data.GetLeaderSkillLevel(index) - 1))) * parameter2[0]) - (int)parameter[0];
			
			int nowCntLeader = GetFireCntForSkill(index);
			int remainCnt = skillMax - nowCntLeader;
			return remainCnt >= 0 ? remainCnt : 0;
		}
		return 0;
	}
	/// <summary>
	/// Maps a skill index to its QuestMain fire counter: 0 is the leader, 1 is Core1, and any other
	/// value, negatives included, falls to Core2.
	/// </summary>
	private int GetFireCntForSkill(int index){
		int retCnt = 0;
		if(index == 0) {
			retCnt = QuestMain.Instance.DanganFireCntLeader;
		}else if(index == 1) {
			retCnt = QuestMain.Instance.DanganFireCntCore1;
		}else{
			retCnt = QuestMain.Instance.DanganFireCntCore2;
		}
		return retCnt;
	}
	
	/// <summary>
	/// Per-frame order: refresh skill progress; during battle, move and look for targets; then
	/// touch, the task state machine, and the regen, poison and end-status checks.
	/// </summary>
	private void Update()
	{
		if(m_FlagLeaderSkill) {
			// Keeps the princess talk to one per frame even when several skills fill in the same
			// frame.
			bool frag = false;
			
			for (int cnt = 0; cnt < UnitData.Data.GetLeaderSkillsLength(); cnt++) {
				// skillRest mirrors the fire counter, so a skill is full once its count reaches
				// skillMax.
				m_SkillList[cnt].skillRest = GetFireCntForSkill(cnt);
				SetSkillRest(0f);
				// Skill counters exist only outside the tutorial and outside point and wild-hunt
				// quests. This condition must match the one that creates them in InitGuard, or
				// skillCounter is null here.
				if (!TutorialManager.Instance.IsTutorial && !QuestMain.Instance.isPointQuest && !QuestMain.Instance.isWILIDHUNTQuest && QuestMain.Instance.Task == QuestConstants.eKindQuestTask.Battle) {
					QuestEnvironment.Instance.ConvertToScreenPos(transform, m_SkillList[cnt].skillCounter.transform, false, new Vector3(SKILL_POS_PARAM[cnt],0.0f,0.0f));
					m_SkillList[cnt].skillCounter.UpdateLabel(GetNeedShot(cnt));
				}
				if(m_SkillList[cnt].skillRest >= m_SkillList[cnt].skillMax) {
					if(m_Gauge != null) {
						// The talk plays only while this skill's gauge effect is still off, which
						// is the frame the skill first becomes full. The effect then stays on
						// until the count drops below skillMax.
						if (!frag && !((UnitGaugeGuard)m_Gauge).IsActiveEffect(SkillGauge.eKindGaugeEffect.Leader, cnt)) {
							SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.LeaderSkillMax);
	                        frag = true;
	                    }
						((UnitGaugeGuard)m_Gauge).ActiveEffect(true, cnt);
					}
				}else{
					if(m_Gauge != null) {
						((UnitGaugeGuard)m_Gauge).ActiveEffect(false, cnt);
					}
				}
			}
		}
		
		if(QuestMain.Instance.Task == QuestConstants.eKindQuestTask.Battle) {
			//ステータス状態により移動不可
			if(!CheckActiveStatus(UnitBase.e_KindUnitStatus.Freeze)
			&& !CheckActiveStatus(UnitBase.e_KindUnitStatus.KnockOut)){
				MoveToTarget();
			}
	
			if(m_Task != e_KindTask.Action) {		//アクション中は、攻撃対象確認しない。
				CheckTargets();
			}
		}
		
		CheckTouch();
		CheckTask();
		
		CheckRegen();
		CheckPoison();
		CheckEndStatus();
	}
	
	/// <summary>
	/// Handles presses on this unit. A press shorter than 0.5 pauses the battle on release, a
	/// longer hold opens the unit info window, and any release closes that window. Touch is ignored
	/// during tutorial steps below index 7.
	/// </summary>
	private void CheckTouch()
	{
		if(TutorialManager.Instance.IsTutorial && TutorialManager.Instance.m_TutorialStateIndex < 7) {
			return;
		}
		
		if(InputManager.IsTouch())
		{
			Vector3 pos = Input.mousePosition;
			Ray ray = QuestEnvironment.Instance.Camera3D.ScreenPointToRay(pos);
			RaycastHit hit = new RaycastHit();
			if(UnityEngine.Physics.Raycast(ray, out hit))
			{
				GameObject obj = hit.collider.gameObject;
				
				// The ray must hit the parent of the model object. It only counts while the game
				// speed is not Stop and the quest is in battle.
				if(obj == m_ChildObj.transform.parent.gameObject
				&& QuestMain.Instance.SpeedMode != QuestConstants.eKindSpeed.Stop
				&& QuestMain.Instance.Task == QuestConstants.eKindQuestTask.Battle)
				{
					m_TouchFlag = true;
				}
			}
		}
		
		//一定時間長押し中の場合
		if(InputManager.IsTouchDown() && m_TouchFlag)
		{
			m_TouchTimeCnt = QuestUtil.CountFrame(m_TouchTimeCnt);
			
			// Past 0.5 the info window is requested again on every held frame.
			if(m_TouchTimeCnt >= 0.5f){
				m_DrawInfoFlag = true;
				SingletonMonoBehaviour<UnitManager>.Instance.ShowUnitInfoWindow(0, this);
			}
		}
		
		if(InputManager.IsTouchUp()){
			if(m_TouchFlag && (m_TouchTimeCnt < 0.5f))	//長押し判定(一定時間未満はＰＵＳＥ出力する)
			{
				StartPause();
			}
			m_TouchTimeCnt = 0.0f;
			m_TouchFlag = false;
			CloseInfo();
		}
	}
	
	/// <summary>
	/// Stops the quest speed, plays the tap sound and opens the pause window, but only while the
	/// battle is active.
	/// </summary>
	private void StartPause()
	{
		if(QuestMain.Instance.IsActiveBattle()) {
			QuestMain.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Stop);
			OokamiSoundManager.PlaySeOneShot(eSeId.Quest_hime_tap);
			QuestMain.Instance.ActivePauseWindow(true, true, null);
		}
	}
	
	/// <summary>
	/// Does nothing while the unit is down. Otherwise it refreshes m_AttackTargets and, if there
	/// are any, switches to Action. The action fires here only when the attack counter is 0 or
	/// less; otherwise Action fires it once the counter fills.
	/// </summary>
	private void CheckTargets()
	{
		if(CheckDownOrDownAnim()){
			return;
		}
		
		if(m_Task != e_KindTask.Action) {		//アクション中は、攻撃対象確認しない。
			LotteryAttackTarget();

			if(m_AttackTargets.Count > 0) {
				ChangeTask(e_KindTask.Action);
				if(m_AttackFrameCnt <= 0) {
					SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum, this, m_AttackTargets);
				}
			}else{
			}
		}
	}
	
	/// <summary>
	/// The animation changes only on the frame the task changes, found by comparing with
	/// m_TaskBefore. CheckAps and the handler for the current task run every frame. Tasks other
	/// than Walk, EndInit, Action and DownAnim have no per-frame handler here.
	/// </summary>
	private void CheckTask()
	{
		if(m_Task != m_TaskBefore)
		{
			switch(m_Task)
			{
			case e_KindTask.Walk:
				ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk,0,UnitData.eKindAnimation.None,false);
				break;
			case e_KindTask.DownAnim:
				ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Dead,0,UnitData.eKindAnimation.None,false);
				break;
			default:
				break;
			}
		}
		m_TaskBefore = m_Task;
		
		CheckAps();
		
		switch(m_Task)
		{
		case e_KindTask.Walk:
			Walk();
			break;
		case e_KindTask.EndInit:
			EndInit();
			break;
		case e_KindTask.Action:
			Action();
			break;
		case e_KindTask.DownAnim:
			DownAnim();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// While walking, the attack counter charges, scaled by quest speed, and stops charging once it
	/// reaches m_MyAps.
	/// </summary>
	private void Walk()
	{
		if(m_AttackFrameCnt < m_MyAps) {
            m_AttackFrameCnt += TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode);
		}else{
		}
	}
	
	/// <summary>
	/// The EndInit task moves straight on to Walk.
	/// </summary>
	private void EndInit()
	{
		ChangeTask(e_KindTask.Walk);
	}
	
	/// <summary>
	/// Runs only in an active battle while the unit is neither frozen nor knocked out; otherwise
	/// the counter does not advance. Targets are drawn again every frame. When none are left, the
	/// unit faces forward again, returns to Walk and replays the walk animation.
	/// </summary>
	private void Action()
	{
		if(QuestMain.Instance.Task == QuestConstants.eKindQuestTask.Battle
		&& QuestMain.Instance.IsActiveBattle()
		&& !CheckActiveStatus(UnitBase.e_KindUnitStatus.Freeze)
		&& !CheckActiveStatus(UnitBase.e_KindUnitStatus.KnockOut))
		{
			m_AttackFrameCnt += TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode);
			LotteryAttackTarget();
			
			if(m_AttackTargets.Count > 0) {
	            if (m_AttackTargets[0].MyStanding == m_MyStanding && m_AttackTargets[0].MyNumber == m_MyNumber)
                {   // 自分自身がパスだったら、姫を見る
                    QuestUtil.LookAtTarget(m_ChildObj.transform.parent, m_MyStanding, SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position, Vector2.up);
                }
                else
                {
                    QuestUtil.LookAtTarget(m_ChildObj.transform.parent, m_MyStanding, m_AttackTargets[0].transform.position, Vector2.up);
                }

				// Fires when the counter reaches m_MyAps / 1000 and then resets it to 0. For
				// example, m_MyAps 1500 at speed factor 1 acts once every 1.5 seconds of
				// accumulated TimeManager.deltaTime.
				if(m_AttackFrameCnt >= (m_MyAps / 1000f)) {
					m_AttackFrameCnt = 0;
					SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum, this, m_AttackTargets);
				}else{
				}
			}else{
				QuestUtil.ResetLookDir(m_ChildObj.transform.parent, MyStanding);
				ChangeTask(e_KindTask.Walk);
				ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk,0,UnitData.eKindAnimation.None,false);
			}
		}
	}
	
	/// <summary>
	/// Down sequence, run only for an active unit. It hides the skill counters and blinks the model
	/// over ten toggles (off on even steps, on on odd ones). It then reports the unit down, plays
	/// the friend-down talk, hides the gauge and info window, sets task Down and deactivates the
	/// object.
	/// </summary>
	IEnumerator EndDownAnim(){
		if(transform.gameObject.activeSelf)
        {
            for (int cnt = 0; cnt < m_SkillList.Count; cnt++) {
                if (m_SkillList[cnt] != null && m_SkillList[cnt].skillCounter != null) {
                    m_SkillList[cnt].skillCounter.gameObject.SetActive(false);
                }
            }

            // Each toggle waits 0.035 seconds at Normal speed and 0.05 otherwise, so the blink
            // takes 0.35 or 0.5 seconds. WaitForSeconds counts in scaled Unity time.
            float waitTime = 0.05f;
            QuestConstants.eKindSpeed speed = QuestMain.Instance.SpeedMode;
            switch (speed)
            {
                case QuestConstants.eKindSpeed.Normal:
                    waitTime = 0.035f;
                    break;
                default:
                    break;
            }

            for (int i = 0; i < 10; i++) {
                bool active_flag = ((i % 2) == 0) ? false : true;
                m_ChildObj.SetActive(active_flag);
                yield return new WaitForSeconds(waitTime);
            }
            yield return null;
            SingletonMonoBehaviour<UnitManager>.Instance.ReportDownUnit(this);
            SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.FriendDown);
            if (m_Gauge != null) {
                Gauge.gameObject.SetActive(false);
            }
            CloseInfo();
            // The model is shown again before the object is disabled, so it is visible when the
            // unit is next enabled.
            m_ChildObj.SetActive(true);
            ChangeTask(e_KindTask.Down);
            transform.gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// Keeps the gauge 50 units above the unit while the Dead animation plays. Once it stops
	/// playing, the end sequence starts.
	/// </summary>
	private void DownAnim()
	{
		MoveGauge(this.transform, new Vector3(0.0f,50.0f,0.0f));
		
		// DownAnim runs every frame while the task stays DownAnim, so the coroutine is started
		// only once per enable.
		if(!CheckPlayAnimation(m_ChildObj, UnitData.eKindAnimation.Dead) && !m_EndDownStarted){	
			m_EndDownStarted = true;
			StartCoroutine (EndDownAnim ());
		}
	}

	void OnEnable()
	{
		m_EndDownStarted = false;
	}
	
	/// <summary>
	/// Only the moving attacker (m_ActionNum 0) moves, and only along x. With targets in the hit
	/// area it runs toward the non-down target nearest the Princess; otherwise it walks toward the
	/// Princess.
	/// </summary>
	private void MoveToTarget()
	{
		if(m_ActionNum == 0) {
			if(m_HitAreaTargets.Count > 0){
				if(m_Task != e_KindTask.Action) {
					ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Run,0,UnitData.eKindAnimation.None,false);
				}

				// Down units are left out, so the guard does not head for them.
				List<GameObject> noDownTargets = new List<GameObject>();
				foreach(UnitBase unit in m_HitAreaTargets) {
					if(unit.CheckDownOrDownAnim()){
					}else{
						noDownTargets.Add(unit.gameObject);
					}
				}
				
				if(noDownTargets.Count > 0) {
					GameObject nearTarget = UtilCalc.FindNearEnemy(SingletonMonoBehaviour<UnitManager>.Instance.Princess.gameObject, noDownTargets);
					
					if(nearTarget != null) {
						Vector3 target = new Vector3(nearTarget.transform.position.x, transform.position.y, nearTarget.transform.position.z);
						Vector3 targetPos = UtilCalc.WalkToNearEnemy(m_ChildObj.transform.position, target, 1f);
	                    // One step is the direction from WalkToNearEnemy times deltaTime and quest
	                    // speed. A step that would put x outside −2 to 2 is skipped entirely, not
	                    // clamped, and z is set to 0.
	                    float setX = transform.position.x + (targetPos.x * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode));
						if(setX >= -2f && setX <= 2) {
							transform.position = new Vector3(setX, transform.position.y, 0);
		            		MoveGauge(transform);
						}else{
						}
					}
				}
			}else{
				// The target keeps this unit's own y, so only x and z differ from the current
				// position.
				Vector3 target = new Vector3(SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.x, transform.position.y, SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.z);
				Vector3 targetPos = UtilCalc.WalkToNearEnemy(m_ChildObj.transform.position, target, 1f);
                float setX = transform.position.x + (targetPos.x * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode));
				if(setX >= -2f && setX <= 2) {
					transform.position = new Vector3(setX, transform.position.y, 0);
            		MoveGauge(transform);
				}else{
				}
			}
		}else{	//動かない
		}
	}
	
	public override void EndAction()
	{
	}
	
	/// <summary>
	/// Removes every enemy whose MyNumber matches, walking backwards so removals skip no entries.
	/// Both lists lose the same index, so m_TargetsEnemyObj must stay as long as m_TargetsEnemy.
	/// </summary>
	public void CheckDownTargetEnemy(UnitBase enemy)
	{
		for(int cnt = m_TargetsEnemy.Count-1; cnt >= 0; cnt--)
		{
			if(m_TargetsEnemy[cnt].MyNumber == enemy.MyNumber)
			{
				m_TargetsEnemy.RemoveAt(cnt);
				m_TargetsEnemyObj.RemoveAt(cnt);
			}
		}
	}
	
	/// <summary>
	/// Receives a GameObject pair: pairObj[0] must be a "model" object whose parent carries the
	/// unit, and pairObj[1] a "hitArea" or "model". Attackers (action 0) collect enemies and
	/// supports (action 1) collect friends. A unit already listed with the same standing and number
	/// is not added again, and m_AttackTargets is only filled up to m_AtkCountMax.
	/// </summary>
	protected override void OnCollisionEnterMessage(object obj)
	{
		GameObject[] pairObj = ((GameObject[])obj);
		
		if((pairObj[0].name == "model" && pairObj[1].name == "hitArea")
		|| (pairObj[0].name == "model" && pairObj[1].name == "model")) 
		{
			// 敵・味方設置タワー判定をかける
			if(pairObj[0].transform.parent.gameObject.GetComponent<UnitBase>())	// ユニットであるかチェック
			{
				UnitBase tmp = pairObj[0].transform.parent.gameObject.GetComponent<UnitBase>();		//親オブジェクトからスクリプトを取得
				
				if(SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(tmp)
				&& m_ActionNum == 0) 
				{
					bool need = true;
					for(int cnt = m_HitAreaTargets.Count-1; cnt >= 0; cnt--)
					{
						if(m_HitAreaTargets[cnt].MyStanding == tmp.MyStanding
						&& m_HitAreaTargets[cnt].MyNumber == tmp.MyNumber)
						{
							need = false;
						}
					}
					
					if(need
					&& SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, tmp)){	//敵と判断されたものをリストに追加。
						// An enemy with the BalanceBalloon or FurihuriBalloon move type that is
						// not breaking away is never added; the method returns before touching
						// either list.
						if(tmp.MyStanding == UnitData.eKindStanding.Enemy
						&& tmp.Task != e_KindTask.Breakaway
						){
							if(tmp.UnitData.MoveType == (int)QuestConstants.eKindEnemyMoveType.BalanceBalloon	//味方にぶつかった時
							|| tmp.UnitData.MoveType == (int)QuestConstants.eKindEnemyMoveType.FurihuriBalloon) {
								return;
							}
						}
						
						m_HitAreaTargets.Add(tmp);
						if(m_AttackTargets.Count < m_AtkCountMax) {
							m_AttackTargets.Add(tmp);
						}
					}
				}else if(SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingFriend(tmp)
				&& m_ActionNum == 1) 
				{
					bool need = true;
					for(int cnt = m_HitAreaTargets.Count-1; cnt >= 0; cnt--)
					{
						if(m_HitAreaTargets[cnt].MyStanding == tmp.MyStanding
						&& m_HitAreaTargets[cnt].MyNumber == tmp.MyNumber)
						{
							need = false;
						}
					}

					if(need
					&& !SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, tmp)){	//味方と判断されたものをリストに追加。
						if(tmp.MyStanding == UnitData.eKindStanding.Enemy
						&& tmp.Task != e_KindTask.Breakaway
						){
							if(tmp.UnitData.MoveType == (int)QuestConstants.eKindEnemyMoveType.BalanceBalloon	//味方にぶつかった時
							|| tmp.UnitData.MoveType == (int)QuestConstants.eKindEnemyMoveType.FurihuriBalloon) {
								return;
							}
						}

						m_HitAreaTargets.Add(tmp);
						if(m_AttackTargets.Count < m_AtkCountMax) {
							m_AttackTargets.Add(tmp);
						}
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Only a model leaving a hitArea removes a target, through RemoveTarget. A model-to-model pair
	/// has no matching exit here.
	/// </summary>
	protected override void OnCollisionExitMessage(object obj)
	{
		GameObject[] pairObj = ((GameObject[])obj);
		
		if(pairObj[0].gameObject.name == "model" && pairObj[1].name == "hitArea") 
		{
			// 敵・味方設置タワー判定をかける
			if(pairObj[0].transform.parent.gameObject.GetComponent<UnitBase>())	// ユニットであるかチェック
			{
				UnitBase tmp = pairObj[0].transform.parent.gameObject.GetComponent<UnitBase>();		//親オブジェクトからスクリプトを取得
				RemoveTarget(tmp);
			}
		}
	}
	
	//攻撃対象の抽選
	public override void LotteryAttackTarget()
	{
		// Rebuilds m_AttackTargets from a copy of m_HitAreaTargets, making up to AtkCountMax
		// picks. Each pick drops every candidate with the same MyNumber from the copy, so no unit
		// is picked twice. A null or wrong-side pick drops nothing, and that pass ends without a
		// result. Example: three candidates and AtkCountMax 2 give the two enemies nearest the
		// Princess, then the loop returns.
		List<UnitBase> tmpHitAreaTargets = new List<UnitBase>(m_HitAreaTargets);
		m_AttackTargets.Clear();
		
		for(int hitCnt = tmpHitAreaTargets.Count-1; hitCnt >= 0; hitCnt--)
		{
			if(m_AttackTargets.Count < AtkCountMax)
			{
				if(m_ActionNum == 0) {
					UnitBase nearTarget = UtilCalc.FindNearEnemyClassAtk(SingletonMonoBehaviour<UnitManager>.Instance.Princess, tmpHitAreaTargets);
					
					if(nearTarget != null
					&& SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, nearTarget)){
						m_AttackTargets.Add(nearTarget);
						
						for(int delCnt = tmpHitAreaTargets.Count-1; delCnt >= 0; delCnt--){
							if(tmpHitAreaTargets[delCnt].MyNumber == nearTarget.MyNumber){
								tmpHitAreaTargets.RemoveAt(delCnt);
							}
						}
					}else{
					}
				}else{	//サポート
					// The support picks whichever unit FindWeakenedUnit returns. A friend at 0 HP
					// or less is not added but is still dropped from the candidates.
					UnitBase nearTarget = UtilCalc.FindWeakenedUnit(tmpHitAreaTargets);
					
					if(nearTarget != null
					&& !SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, nearTarget)){
						if(nearTarget.HpRest > 0) m_AttackTargets.Add(nearTarget);
						
						for(int delCnt = tmpHitAreaTargets.Count-1; delCnt >= 0; delCnt--){
							if(tmpHitAreaTargets[delCnt].MyNumber == nearTarget.MyNumber){
								tmpHitAreaTargets.RemoveAt(delCnt);
							}
						}
					}else{
					}
				}
			}else{
				return;
			}
		}
	}
	 
    /// <summary>
    /// The setter replaces the list, so TargetsEnemyObj has to be kept aligned with it by index.
    /// </summary>
    public List<UnitBase> TargetsEnemy {
		get {
			return this.m_TargetsEnemy;
		}
		set {
			m_TargetsEnemy = value;
		}
	}
    public List<GameObject> TargetsEnemyObj {
		get {
			return this.m_TargetsEnemyObj;
		}
		set {
			m_TargetsEnemyObj = value;
		}
	}
	
	public bool FlagLeaderSkill {
		get {
			return this.m_FlagLeaderSkill;
		}
	}
	
	private void CloseInfo()
	{
		if(m_DrawInfoFlag) {
			m_DrawInfoFlag = false;
			SingletonMonoBehaviour<UnitManager>.Instance.CloseUnitInfoWindow();
		}
	}
	
	/// <summary>
	/// Writes one value per line, and the order must match LoadSaveData field for field. The object
	/// is active during the write and then set back to its previous state. A null core writes 0.
	/// Exactly three skill rest slots are written, with 0 for any absent slot. Each target list is
	/// written as a count followed by each MyNumber.
	/// </summary>
	public void WriteSaveData(ref FileIO.IFileWriter writer)
	{
		bool beforeObj = gameObject.activeSelf;
		gameObject.SetActive(true);
		writer.Write((int)MyStanding+System.Environment.NewLine);
		writer.Write(UnitData.Data.UnitId+System.Environment.NewLine);
		writer.Write(UnitData.Data.Level+System.Environment.NewLine);
		writer.Write(UnitData.Data.ModelName+System.Environment.NewLine);
		writer.Write(UnitData.Data.WeaponCd+System.Environment.NewLine);
		writer.Write(UnitData.Type+System.Environment.NewLine);
		writer.Write(UnitData.Data.SexCd+System.Environment.NewLine);
		writer.Write(UnitData.Data.BreedType+System.Environment.NewLine);
		writer.Write(UnitData.Data.ActiveSkillId+System.Environment.NewLine);
		writer.Write(UnitData.Data.ActiveSkillLevel+System.Environment.NewLine);
		writer.Write(UnitData.Data.PassiveSkillId+System.Environment.NewLine);
		writer.Write(UnitData.Data.PassiveSkillLevel+System.Environment.NewLine);
		writer.Write(UnitData.AbilityEndFlag+System.Environment.NewLine);
		writer.Write(UnitData.Data.Range+System.Environment.NewLine);
		writer.Write(UnitData.Data.AtkCountMax+System.Environment.NewLine);
		writer.Write(UnitData.Data.Aps+System.Environment.NewLine);
		writer.Write((int)Task+System.Environment.NewLine);
		writer.Write(AttackFrameCnt+System.Environment.NewLine);
		writer.Write(transform.position.x+System.Environment.NewLine);
		writer.Write(transform.position.y+System.Environment.NewLine);
		writer.Write(transform.position.z+System.Environment.NewLine);
		writer.Write(UnitData.Data.Hp+System.Environment.NewLine);
		writer.Write(HpRest+System.Environment.NewLine);
		if(UnitData.Data.Core1 != null) {
			writer.Write(UnitData.Data.Core1.UserCoreId+System.Environment.NewLine);
		}else{
			writer.Write(0+System.Environment.NewLine);
		}
		if(UnitData.Data.Core2 != null) {
			writer.Write(UnitData.Data.Core2.UserCoreId+System.Environment.NewLine);
		}else{
			writer.Write(0+System.Environment.NewLine);
		}
		writer.Write(UnitData.Data.Atk+System.Environment.NewLine);
		writer.Write(UnitData.Data.Def+System.Environment.NewLine);
		writer.Write(UnitData.Data.Cure+System.Environment.NewLine);
		writer.Write(SkillMax+System.Environment.NewLine);
		if(m_SkillList.Count >= 1) {
			writer.Write(m_SkillList[0].skillRest+System.Environment.NewLine);
		}else{
			writer.Write(0+System.Environment.NewLine);
		}
		if(m_SkillList.Count >= 2) {
			writer.Write(m_SkillList[1].skillRest+System.Environment.NewLine);
		}else{
			writer.Write(0+System.Environment.NewLine);
		}
		if(m_SkillList.Count >= 3) {
			writer.Write(m_SkillList[2].skillRest+System.Environment.NewLine);
		}else{
			writer.Write(0+System.Environment.NewLine);
		}
		writer.Write(UnitData.AnimationNo+System.Environment.NewLine);
		
		writer.Write(AttackTargets.Count+System.Environment.NewLine);
		for(int cnt = 0; cnt < AttackTargets.Count; cnt++){
			writer.Write(AttackTargets[cnt].MyNumber+System.Environment.NewLine);
		}
		writer.Write(HitAreaTargets.Count+System.Environment.NewLine);
		for(int cnt = 0; cnt < HitAreaTargets.Count; cnt++){
			writer.Write(HitAreaTargets[cnt].MyNumber+System.Environment.NewLine);
		}

		writer.Write(UnitData.AbilityRandomNum+System.Environment.NewLine);
		gameObject.SetActive(beforeObj);
	}
	
	/// <summary>
	/// Reads the fields WriteSaveData wrote, in the same order, advancing nIdx past each one, so on
	/// return nIdx points at the first line after this unit. A malformed number makes Parse throw.
	/// AbilityEndFlag uses bool.Parse, which accepts the True/False text a bool produces when
	/// written.
	/// </summary>
	public static void LoadSaveData(string[] strArray, ref int nIdx, ref QuestSave.UnitInitParam leaderInitParam, ref QuestSave.UnitSaveParam leaderSaveParam)
	{
		leaderInitParam.standing = (UnitData.eKindStanding)int.Parse(strArray[nIdx++]);
		leaderInitParam.unitId = int.Parse(strArray[nIdx++]);
		leaderInitParam.level = int.Parse(strArray[nIdx++]);
		leaderInitParam.modelId = strArray[nIdx++];
		leaderInitParam.weaponId = int.Parse(strArray[nIdx++]);
		leaderInitParam.type = int.Parse(strArray[nIdx++]);
		leaderInitParam.sexCd = int.Parse(strArray[nIdx++]);
		leaderInitParam.breedCd = int.Parse(strArray[nIdx++]);
		leaderInitParam.spSkillId = int.Parse(strArray[nIdx++]);
		leaderInitParam.spSkillLv = int.Parse(strArray[nIdx++]);
		leaderInitParam.skillId = int.Parse(strArray[nIdx++]);
		leaderInitParam.skillLv = int.Parse(strArray[nIdx++]);
		leaderInitParam.abilityEndFlag = bool.Parse(strArray[nIdx++]);
		leaderInitParam.rangeCd = int.Parse(strArray[nIdx++]);
		leaderInitParam.atkMaxCnt = int.Parse(strArray[nIdx++]);
		leaderInitParam.aps = int.Parse(strArray[nIdx++]);
		leaderSaveParam.task = (UnitBase.e_KindTask)int.Parse(strArray[nIdx++]);
		leaderSaveParam.atkFrameCnt = float.Parse(strArray[nIdx++]);
		float x = (float)float.Parse(strArray[nIdx++]);
        float y = (float)float.Parse(strArray[nIdx++]);
		float z = (float)float.Parse(strArray[nIdx++]);
        leaderSaveParam.pos = new Vector3(x,y,z);
		leaderInitParam.hpMax = int.Parse(strArray[nIdx++]);
		leaderSaveParam.hpRest = int.Parse(strArray[nIdx++]);
		leaderInitParam.core1 = int.Parse(strArray[nIdx++]);
		leaderInitParam.core2 = int.Parse(strArray[nIdx++]);
		leaderInitParam.atk = int.Parse(strArray[nIdx++]);
		leaderInitParam.def = int.Parse(strArray[nIdx++]);
		leaderInitParam.cure = int.Parse(strArray[nIdx++]);
		leaderInitParam.skillMax = System.Single.Parse(strArray[nIdx++]);
		leaderSaveParam.skillRest = System.Single.Parse(strArray[nIdx++]);
		leaderSaveParam.skillRest2 = System.Single.Parse(strArray[nIdx++]);
		leaderSaveParam.skillRest3 = System.Single.Parse(strArray[nIdx++]);
		leaderInitParam.animationNo = strArray[nIdx++];
		int atkTargetCnt = int.Parse(strArray[nIdx++]);
		leaderSaveParam.atkTargets = new List<int>();
		for(int Cnt = 0; Cnt < atkTargetCnt; Cnt++){
			leaderSaveParam.atkTargets.Add(int.Parse(strArray[nIdx++]));
		}
		int hitAreaTargetCnt = System.Int32.Parse(strArray[nIdx++]);
		leaderSaveParam.areaTargets = new List<int>();
		for(int Cnt = 0; Cnt < hitAreaTargetCnt; Cnt++){
			leaderSaveParam.areaTargets.Add(int.Parse(strArray[nIdx++]));
		}
		leaderInitParam.abilityRandomNum = int.Parse(strArray[nIdx++]);
	}
	/// <summary>
	/// Total Effect09 bonus that applies to the guard: each wall's share plus the guard's own share
	/// counted twice. With one wall giving 2 and the guard giving 3, the result is 2 + 3 × 2 = 8.
	/// </summary>
	public static int GetSubtractionAbilityCnt()
	{
		int retCnt = 0;
		UnitBase checkUnit = SingletonMonoBehaviour<UnitManager>.Instance.Guard;
		//壁
		foreach(UnitWall wall in SingletonMonoBehaviour<UnitManager>.Instance.Walls) {
			retCnt += CheckAbilityTarget(wall, checkUnit);
		}
		//親
		retCnt += CheckAbilityTarget(SingletonMonoBehaviour<UnitManager>.Instance.Guard, checkUnit)*2;
		
		return retCnt;
	}
	/// <summary>
	/// Adds up to three Effect09 sources from one unit, each only when CheckTarget accepts it. The
	/// first is the unit's own ability, scaled as init + up × (PassiveSkillLevel − 1), for example
	/// 2 + 1 × 3 = 5 at level 4. The others are the flat init_other_effect of an ability core
	/// (SlotCd 1) in Core1 and in Core2. A null unit gives 0.
	/// </summary>
	private static int CheckAbilityTarget(UnitBase unit, UnitBase checkUnit)
	{
		int retCnt = 0;
		if(unit == null){
			return retCnt;
		}
		if(unit.UnitData.Ability != null 
			&& unit.UnitData.Ability.ability_cds == (int)QuestConstants.AbilityEfCdCode.Effect09){	//装填数
			string[] targetUnit = unit.UnitData.Ability.unit_cds.Split(',');
			string[] targetBreed = unit.UnitData.Ability.unit_breed_cds.Split(',');
			string[] targetSex = unit.UnitData.Ability.unit_sex_cds.Split(',');
			string[] targetShot = unit.UnitData.Ability.unit_shot_type_cds.Split(',');
			if(CheckTarget(unit, checkUnit, targetUnit, targetBreed, targetSex, targetShot)) {
				//効果反映
				retCnt += (unit.UnitData.Ability.init_other_effect + (unit.UnitData.Ability.up_other_effect * (unit.UnitData.Data.PassiveSkillLevel - 1)));//効果量 = 初期値+(UP値×(pskillLv-1))
			}
        }
		if(unit.UnitData.Data.Core1 != null && unit.UnitData.Data.Core1.SlotCd == 1) {	//アビリティ
			// The core's SlotId is looked up as a string key in MasterAbility.
			MasterAbility.MasterAbilityData masterData = MasterAbility.Get(unit.UnitData.Data.Core1.SlotId.ToString());
			if(masterData.ability_cds == (int)QuestConstants.AbilityEfCdCode.Effect09){	//装填数
				string[] targetUnit = masterData.unit_cds.Split(',');
				string[] targetBreed = masterData.unit_breed_cds.Split(',');
				string[] targetSex = masterData.unit_sex_cds.Split(',');
				string[] targetShot = masterData.unit_shot_type_cds.Split(',');
				if(CheckTarget(unit, checkUnit, targetUnit, targetBreed, targetSex, targetShot)) {
					//効果反映
					retCnt += masterData.init_other_effect;
				}
			}
		}
		if(unit.UnitData.Data.Core2 != null && unit.UnitData.Data.Core2.SlotCd == 1) {	//アビリティ
			MasterAbility.MasterAbilityData masterData = MasterAbility.Get(unit.UnitData.Data.Core2.SlotId.ToString());
			if(masterData.ability_cds == (int)QuestConstants.AbilityEfCdCode.Effect09){	//装填数
				string[] targetUnit = masterData.unit_cds.Split(',');
				string[] targetBreed = masterData.unit_breed_cds.Split(',');
				string[] targetSex = masterData.unit_sex_cds.Split(',');
				string[] targetShot = masterData.unit_shot_type_cds.Split(',');
				if(CheckTarget(unit, checkUnit, targetUnit, targetBreed, targetSex, targetShot)) {
					//効果反映
					retCnt += masterData.init_other_effect;
				}
			}
		}
		
		return retCnt;
	}
	
	/// <summary>
	/// Runs four filters in turn: unit code, breed, sex and shot type. Each needs at least one
	/// matching code in its comma list, and each later filter runs only if the one before passed.
	/// The attributes checked are the user's; owner matters only for the Unit code, which needs
	/// user and owner to share standing and number. A user whose task is Down never matches, and
	/// empty entries are skipped, so a list split from an empty string matches nothing.
	/// </summary>
	private static bool CheckTarget(UnitBase user, UnitBase owner, string[] targetUnit, string[] targetBreed, string[] targetSex, string[] targetShot) {
		bool isAddEffect = false;
		bool targetUnitFlag = false;
		bool targetBreedFlag = false;
		bool targetSexFlag = false;
		
		if(user.Task != UnitBase.e_KindTask.Down)
		{
			for(int cnt=0; cnt<targetUnit.Length; cnt++){
                if (targetUnit[cnt].Length > 0 && targetUnit[cnt] != string.Empty && targetUnit[cnt] != null) {
					//ユニットの判定　常時「全ユニット」として対象にする　and　「プリンセスストライカー」で、プリンセスストライカー所持ユニットの場合
					if(int.Parse(targetUnit[cnt]) == (int)QuestConstants.TargetUnitCode.All || int.Parse(targetUnit[cnt]) == (int)QuestConstants.TargetUnitCode.Royal || (int.Parse(targetUnit[cnt]) == (int)QuestConstants.TargetUnitCode.Princess && user.MyStanding == UnitData.eKindStanding.BossEnemy)) {
						targetUnitFlag = true;
					}else if(int.Parse(targetUnit[cnt]) == (int)QuestConstants.TargetUnitCode.Unit && user.MyStanding == owner.MyStanding && user.MyNumber == owner.MyNumber) {	//「本人のみ」「アビリティユニット」として対象でユニット判定が取れた場合
						targetUnitFlag = true;
					}
				}
			} 
			if(targetUnitFlag) {
				//ブリードの判定
				for(int cnt=0; cnt<targetBreed.Length; cnt++){
                    if (targetBreed[cnt].Length > 0 && targetBreed[cnt] != string.Empty && targetBreed[cnt] != null) {
						// Breed code 0 matches any breed.
						if(int.Parse(targetBreed[cnt]) == 0 || user.UnitData.Data.BreedType == int.Parse(targetBreed[cnt])) {	//常時「なし」として対象にする
							targetBreedFlag = true;
						}
					}
				}
			}
			if(targetBreedFlag) {
				//性別の判定
				for(int cnt=0; cnt<targetSex.Length; cnt++){
                    if (targetSex[cnt].Length > 0 && targetSex[cnt] != string.Empty && targetSex[cnt] != null) {
						// TargetSexCode.All matches any sex.
						if(int.Parse(targetSex[cnt]) == (int)QuestConstants.TargetSexCode.All || user.UnitData.Data.SexCd == int.Parse(targetSex[cnt])) {
							targetSexFlag = true;
						}
					}
				}
			}
			if(targetSexFlag) {
				//射撃タイプの判定
				for(int cnt=0; cnt<targetShot.Length; cnt++){
                    if (targetShot[cnt].Length > 0 && targetShot[cnt] != string.Empty && targetShot[cnt] != null) {
						// None matches any shot type; otherwise user.UnitData.Type must equal the
						// code.
						if(int.Parse(targetShot[cnt]) == (int)QuestConstants.TargetShotTypeCode.None || user.UnitData.Type == int.Parse(targetShot[cnt])) {
							isAddEffect = true;
						}
					}
				}
			}
		}
		return isAddEffect;
	}
}
