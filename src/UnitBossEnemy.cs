/*
 * Runs a boss enemy in a quest battle: it builds shields for its skills, picks attack targets,
 * drives its walk and skill animations, and plays its defeat sequence. CheckShieldSkill turns
 * shield effect children into shields, and for skill codes 47 and 48 it clones one shield per
 * listed slot into ShieldList. Defeat runs as two coroutines. DownEffect (from PlayEffect) handles
 * the visuals and the drop effect, and WaitEffect (from DownReport) handles scoring and reporting
 * to QuestMain. Both wait longer when IsDrop holds or the tutorial check matches. SetGauge places
 * the gauge once and MoveGauge leaves it there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitBossEnemy : UnitEnemy
{
	/// <summary>
	/// Subtracted from the damage number's y in GetDamagePos during a raid boss battle when this
	/// unit stands as BossEnemy.
	/// </summary>
	private const float					s_RaidPosY = 200f;
	/// <summary>
	/// Passed to the skill cut-in and to DownBossEnemy, and returned by IsRareBoss.
	/// </summary>
	private bool						m_RareBossFlag;

	/// <summary>
	/// Holds only the clones made for skill codes 47 and 48; the shields attached to template
	/// children are not listed here.
	/// </summary>
	List<GameObject>ShieldList = new List<GameObject> ();

	public void SetRareBossFlag(bool flag)
	{
		m_RareBossFlag = flag;
	}

	public void CheckShieldSkill()
	{
		// Only skills for which QuestEnemySkill.IsNeedShield returns true get shields; each child
		// of the skill's effect whose name starts with "shield" serves as a template.
		for (int i = 0; i < m_EnemyData.EnemySkillList.Count; ++i)
		{
			if (QuestEnemySkill.IsNeedShield (m_EnemyData.EnemySkillList [i]) == true) 
			{
				// The effect is found by the skill's m_MyNumber, so that number must be a valid
				// index into m_UnitData.SkillEffects.
				foreach (Transform child in m_UnitData.SkillEffects[m_EnemyData.EnemySkillList[i].m_MyNumber].Effect.transform)
				{
					if (child.name.StartsWith("shield"))
					{
						//複数盾セット　2014/8/28
						if(m_EnemyData.EnemySkillList[i].m_EnemySkill.enemy_skill_cd == 47 ||
						   m_EnemyData.EnemySkillList[i].m_EnemySkill.enemy_skill_cd == 48)
						{
							// 元のシールドを見えないように
							child.gameObject.SetActive(false);

							// unit_breed_cds lists slot numbers separated by commas. For example,
							// "1,3,5" yields three clones at x = -2, 0 and 2. Empty parts are
							// skipped, and numbers outside 1 to 5 create nothing.
							string []cdIndex = m_EnemyData.EnemySkillList[i].m_EnemySkill.unit_breed_cds.Split(','); 

							for(int j = 0; j < cdIndex.Length; j++)
							{
								if( cdIndex[j] == null || cdIndex[j] == string.Empty)
									continue;
								
								int index = int.Parse(cdIndex[j]);

								// 1～5のいずれか
								if(index >= 1 && index <= 5)
								{
									// The template was just deactivated, so the clone starts
									// inactive until SetActive(true) below. It is reparented to
									// the template's parent so it follows the same effect object.
									GameObject shieldObject = Instantiate (child.gameObject) as GameObject;
									shieldObject.transform.parent = child.parent;

									ShieldMain	shieldMain = shieldObject.AddComponent<ShieldMain>();
									// Passes true here and false for the single-shield branch
									// below, telling CreateShield which of the two setups is in
									// use.
									shieldMain.CreateShield (m_EnemyData.EnemySkillList[i], this.gameObject, true);
									shieldMain.GetChildShield(shieldMain.gameObject);

									shieldObject.transform.position = Vector3.zero;

									// Get名
									shieldObject.name = index + "_shield";
									// The clone is named after its slot (for example "3_shield").
									// Its x is then set one unit per slot, from -2 for slot 1 to 2
									// for slot 5.
									switch(index)
									{
									case 1:
										shieldObject.transform.SetPosX(-2);
										break;
									case 2:
										shieldObject.transform.SetPosX(-1);
										break;
									case 3:
										shieldObject.transform.SetPosX(0);
										break;
									case 4:
										shieldObject.transform.SetPosX(1);
										break;
									case 5:
										shieldObject.transform.SetPosX(2);
										break;
									}

									shieldObject.SetActive(true);

									//生成したシールドをリストに
									ShieldList.Add(shieldObject);
								}							
							}
						}
						else
						{
							// The template child itself becomes the shield. It stays active and is
							// not added to ShieldList, so ActiveShieldList does not reach it.
							ShieldMain	shieldMain = child.gameObject.AddComponent<ShieldMain>();
							shieldMain.CreateShield (m_EnemyData.EnemySkillList[i], this.gameObject, false);
							
							shieldMain.GetChildShield(shieldMain.gameObject);
						}
					}
				}
			}
		}
	}
	//シールドの表示/非表示
	public void ActiveShieldList(bool active)
	{
		// Entries that compare equal to null are skipped.
		for(int i = 0; i < ShieldList.Count; i++)
		{
			if(ShieldList[i] != null)
			{
				ShieldList[i].SetActive(active);
			}
		}
	}

	/*-------------------------------------------------------couroutine-------------------------------------------*/
	protected override void PlayEffect() 
	{
		// Runs as a coroutine so its waits do not block the caller.
		StartCoroutine (DownEffect());
	}
	IEnumerator DownEffect()
	{
		//シールドを解除
		for(int i=0; i < m_EnemyData.SkillEffects.Count; i++)
		{
			// Shields from both the skill effects and ShieldList are hidden before the half-second
			// pause and the death sound.
			m_EnemyData.SkillEffects[i].ActiveShield(false);
		}
		ActiveShieldList(false);

		yield return new WaitForSeconds(0.5f);

		// ボス死亡音
		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Boss_Dead, 0, 0);

		SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.CreateBossDownEffect (transform.position);
		// The drop or tutorial case waits 2 s, otherwise 0.5 s. With the first pause, the drop
		// effect therefore starts 2.5 s or 1 s after defeat.
		if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.IsDrop(this, false) == true ||
		    (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == true && 
		 	 SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < 7 && //白夜の半透明体以外の時, TutorialAppearEnemys.WhiteNight = 7(2 + 5) 
		 	 SingletonMonoBehaviour<QuestMain>.Instance.m_TutorialIndex == 19
		 	 )
		) 
		{
			yield return new WaitForSeconds (2f);
		}
		else
		{
			yield return new WaitForSeconds (0.5f);
		}

		// The same tutorial check chooses the tutorial variant of the drop effect.
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == true &&
		    SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < 7 && //白夜の半透明体以外の時, TutorialAppearEnemys.WhiteNight = 7(2 + 5) 
		    SingletonMonoBehaviour<QuestMain>.Instance.m_TutorialIndex == 19)
		{
			StartCoroutine (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.CreateDropDownEffectTutorial(this, true));
		}
		else
		{
			StartCoroutine (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.CreateDropDownEffect (this, true));
		}
	}
	protected override void PlaySkillEffect() 
	{
		if(SingletonMonoBehaviour<QuestMain>.Instance.IsActiveBattle())
		{
			// m_PreExecSkill is recorded only while the battle is active; otherwise neither it nor
			// the cut-in happens.
			m_PreExecSkill = m_ActiveEnemySkill.m_SkillId;
			StartCoroutine(SingletonMonoBehaviour<UnitManager>.Instance.SkillCutIn(
				m_ActiveEnemySkill.m_EnemySkill.enemy_skill_name, m_ActiveEnemySkill.m_EnemySkill.enemy_skill_desc,
				UnitData.eKindStanding.BossEnemy, m_RareBossFlag, 0));
		}
	}
	public IEnumerator PlaySkillMotion()
	{
		// Every animation state is reset to speed 1 before the skill motion starts.
		foreach (AnimationState state in m_ChildObj.animation) 
		{
			state.speed = 1;
		}
		ChangeAnimation (m_ChildObj, UnitData.eKindAnimation.Skill, 0, UnitData.eKindAnimation.None, false);
		yield return null;
	}

	public void EndSkillMotion()
	{
		// Does nothing while paused. With no targets the boss walks; otherwise targets are
		// re-drawn by EnemyLotteryAttackTarget, and the task becomes Walk while the animation is
		// Idle.
		if (!SingletonMonoBehaviour<QuestMain>.Instance.GetIsPouse ()) 
		{
			if (m_AttackTargets.Count <= 0) 
			{
				ChangeTask (e_KindTask.Walk, false);
				ChangeAnimation (m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
			}
			else 
			{	
				m_AttackTargets.Clear ();
				EnemyLotteryAttackTarget();
				ChangeTask (e_KindTask.Walk, false);
				ChangeAnimation (m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);
			}
		}
	}
	protected override void EndSkillEffect() {}
	/*--------------------------------------------------------元いたファイル--------------------------------*/

	protected override void RefrectionOffset()
	{
		// ベースのポジションに、オフセットを足す
		m_ChildObj.transform.localPosition = new Vector3(m_ChildObj.transform.localPosition.x, m_EnemyData.EnemyOffset * m_EnemyData.EnemyScale - 2.5f, m_ChildObj.transform.localPosition.z);
	}
	public override void SetGauge()
	{
		m_Gauge = SingletonMonoBehaviour<UnitManager>.Instance.CreateGauge(this, m_FlagEnemySkill);
		m_Gauge.transform.AttachParent(SingletonMonoBehaviour<QuestEnvironment>.Instance.Parent2D3D.transform);

		//画面左上に表示
		float gaugePosition = Configuration.DisplayToGame(Screen.height) / 2;
		// gaugePosition is half the screen height in game units; for example, 960 gives y = 480 -
		// 45 = 435. The gauge is refreshed by UpdateHpStatus and then hidden.
		m_Gauge.transform.SetPos (0,gaugePosition - 45,0);
		UpdateHpStatus();
		m_Gauge.gameObject.SetActive(false);
	}
	/// <summary>
	/// Left empty, so the call from Walk leaves the gauge where SetGauge put it.
	/// </summary>
	public override void MoveGauge(Transform ownerTransform, Vector3 offset = new Vector3())
	{

	}

	public override void DownReport()
	{
		StartCoroutine (WaitEffect());
	}

	/*-------------------------------------------------------couroutine-------------------------------------------*/
	IEnumerator WaitEffect()
	{
		// Runs in order: notify the guard, hide the gauge, then either add scores or report a
		// runaway when m_NotKill is set.
		SingletonMonoBehaviour<UnitManager>.Instance.Guard.CheckDownTargetEnemy (this);
		
		Gauge.gameObject.SetActive(false);
		
		if (!m_NotKill) {
			AddScores (m_EnemyData);
		} else {
			// ボス逃げたら
			SingletonMonoBehaviour<QuestMain>.Instance.RunawayEnemy();
		}
		// The model is hidden here except in big boss or raid battles. The same check at the end
		// hides the whole object.
		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == false && SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == false) {
			m_ChildObj.SetActive (false);
		}
		
		// Waits 3 s or 0.75 s, then another 1.25 s if IsDrop(this, true) holds. When both hold,
		// the Down task starts 4.25 s after this point.
		if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.IsDrop(this, false) == true ||
		    (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == true && 
		     SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < 7 && //白夜の半透明体以外の時, TutorialAppearEnemys.WhiteNight = 7(2 + 5) 
		     SingletonMonoBehaviour<QuestMain>.Instance.m_TutorialIndex == 19
		     )
		   )
		{
			yield return new WaitForSeconds(3f);
		}
		else
		{
			yield return new WaitForSeconds(0.75f);
		}
		
		if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.IsDrop(this, true) == true) 
		{
			yield return new WaitForSeconds(1.25f);
		}
		
		// The task becomes Down before QuestMain hears about the key enemy (flag 1) and the boss
		// defeat.
		ChangeTask(UnitBase.e_KindTask.Down, false);
		if(m_EnemyData.KeyenemyFlag == 1)
		{
			SingletonMonoBehaviour<QuestMain>.Instance.DownKeyEnemy();
		}
		SingletonMonoBehaviour<QuestMain>.Instance.DownBossEnemy(m_EnemyData.MstApearEnemyId, m_RareBossFlag);
		// ここでちゃんと消す
		if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == false && SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == false) {
			transform.gameObject.SetActive (false);
		}
	}
	/*--------------------------------------------------------元いたファイル--------------------------------*/
	
	/*-----------------------------------------------スタンドアロン------------------------------------------*/
	protected override void Walk()
	{
		// Acts only when the walk animation is not playing. An active cancel skill switches to a
		// cancel motion unless one of cancell1 to cancell5 is already playing. Nubobo, big boss
		// and raid battles keep Idle; otherwise Walk is played.
		if(!CheckPlayAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0))
		{
			// まだ止めてない時にスキルを打っている
			if (ActiveEnemySkill != null && ActiveEnemySkill.m_EnemySkill != null && ActiveEnemySkill.m_EnemySkill.IsCancelSkill())
			{
				// 全部チェックしてすでに止めてるときはいい
				// DE-Sから止めてるときはいいけど途中からなときやどちらも止めてないときはダメ
				if (!CheckPlayAnimation(m_ChildObj, UnitData.eKindAnimation.cancell1, 0) && 
				    !CheckPlayAnimation(m_ChildObj, UnitData.eKindAnimation.cancell2, 0) && 
				    !CheckPlayAnimation(m_ChildObj, UnitData.eKindAnimation.cancell3, 0) && 
				    !CheckPlayAnimation(m_ChildObj, UnitData.eKindAnimation.cancell4, 0) && 
				    !CheckPlayAnimation(m_ChildObj, UnitData.eKindAnimation.cancell5, 0))
				{
					QuestEnemyCancelSkill.ChangeChancelMotion(this);
				}
			}
			else if (SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo == true || SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
			{
				if(!CheckPlayAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0))
				{
					ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);
				}
			}
			else
			{
				ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
			}
		}
		// Movement and the gauge call run every time, whatever animation branch was taken.
		WalkTypeNormal();
		// Gaugeの中身を移動する
		MoveGauge(transform, new Vector3(-200, 50, 0));
	}

	void WalkTypeNormal()
	{
		// The same three modes that keep Idle in Walk also keep the boss still.
		if (SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo == true || SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest == true || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true)
		{
			return;
		}
		// Moves down while more than 1 unit above the Princess. With the Princess at y 0, a boss
		// at 1.5 moves, and at 1.0 it stops.
		if (SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.y + 1f < transform.position.y)
		{
			UnitMoveController.Move (UnitMoveController.e_KindMove.Down, transform, m_WalkSpeed);
		}
	}

	protected override void Breakaway()
	{
	}
	void CheckAnim()
	{
		// Acts only on the call where m_Task first differs from m_TaskBefore, and only for
		// DownAnim.
		if(m_Task != m_TaskBefore)
		{
			switch(m_Task)
			{
			case e_KindTask.DownAnim:
				ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Dead, 0, UnitData.eKindAnimation.None, false);
				ChangeFace(m_ChildObj, UnitData.eKindAnimation.Dead);
				break;
			}
		}
	}
	void ResetAnimation()
	{
		ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);
	}
	/// <summary>
	/// Plays Idle, the same as ResetAnimation.
	/// </summary>
	void ChangeWalkAnim()
	{
		ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);
	}
	protected override void LookAt()
	{
	}
	protected override void OtherAction()
	{
		
	}
	protected override void EnemyLotteryAttackTarget()
	{
		// Candidates are walls that are not down. If there are none, the guard is used, and if it
		// is down too, the Princess.
		List<UnitBase> tTargets = new List<UnitBase>();
		foreach(UnitBase unit in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
		{
			if(unit.CheckDownOrDownAnim(false) == false)
			{
				tTargets.Add(unit);
			}
		}
		// ありえないかもしれないけど、ガードも壁もを倒されたときはガードを、それもだめだったら吉乃を攻撃するように
		if(tTargets.Count <= 0 && SingletonMonoBehaviour<UnitManager>.Instance.Guard.CheckDownOrDownAnim(false) == false)
		{
			tTargets.Add(SingletonMonoBehaviour<UnitManager>.Instance.Guard);
		}
		if(tTargets.Count <= 0 && SingletonMonoBehaviour<UnitManager>.Instance.Princess.CheckDownOrDownAnim(false) == false)
		{
			tTargets.Add(SingletonMonoBehaviour<UnitManager>.Instance.Princess);
		}
		// まずシャッフル
		tTargets = QuestUtil.GetRandomTargets(tTargets);
		m_AttackTargets.Clear();
				
		// These counts decide which standing action 0 restricts itself to.
		int wallCnt = 0;
		int guardCnt = 0;
		foreach(UnitBase unit in tTargets)
		{
			switch(unit.MyStanding)
			{
			case UnitData.eKindStanding.Wall:
				wallCnt++;
				break;
			case UnitData.eKindStanding.Guard:
				guardCnt++;
				break;
			}
		}
		
		// Scans the shuffled list from its end and stops adding once AtkCountMax targets are held.
		// For example, action 0 with three walls and a maximum of 2 takes the last two walls.
		for (int i = tTargets.Count - 1; i >= 0; i--)
		{
			if(m_AttackTargets.Count < AtkCountMax)
			{			
				switch (m_ActionNum)
				{
				case 0:
					if(wallCnt > 0)
					{
						if(tTargets[i].MyStanding == UnitData.eKindStanding.Wall)
						{
							m_AttackTargets.Add(tTargets[i]);
						}
					}
					else if(guardCnt > 0)
					{
						if(tTargets[i].MyStanding == UnitData.eKindStanding.Guard)
						{
							m_AttackTargets.Add(tTargets[i]);
						}
					}
					else
					{
						m_AttackTargets.Add(tTargets[i]);
					}
					break;
					
				default:
					// Each pass picks from what is still in tTargets. The chosen unit is added
					// only if HpRest > 0, and every entry with its MyNumber is then removed so
					// later passes pick another.
					UnitBase wbossClue = UtilCalc.FindWeakenedUnit(tTargets);
					if (wbossClue != null)
					{
						if (wbossClue.HpRest > 0)
						{	
							m_AttackTargets.Add(wbossClue);
						}
						for (int j = tTargets.Count - 1; j >= 0; j--)
						{
							if (tTargets[j].MyNumber == wbossClue.MyNumber)
							{
								tTargets.RemoveAt(j);
							}
						}
					}
					break;
				}
			}
		}
	}
	protected override void AddHitAreaTarget(GameObject[] array)
	{
		// The unit is read from the parent of the first hit object. Reflection runs before the
		// duplicate check, so it applies on every hit.
		UnitBase unit = array[0].gameObject.transform.parent.GetComponent<UnitBase>();
		// オウンユー跳ね返し
		ReflectionEnemyAbility(unit);

		bool isAdd = true;
		// A duplicate means the same MyStanding and MyNumber.
		for(int i = m_HitAreaTargets.Count - 1; i >= 0; i--)
		{
			if(m_HitAreaTargets[i].MyStanding == unit.MyStanding &&
			   m_HitAreaTargets[i].MyNumber == unit.MyNumber)
			{
				isAdd = false;
				break;
			}
		}
		
		// Only units that IsEnemy reports as opponents are recorded; they also become attack
		// targets while there is room under m_AtkCountMax.
		if(isAdd && SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, unit))
		{
			m_HitAreaTargets.Add(unit);
			//自分の攻撃対象にもセットする
			if(m_AttackTargets.Count < m_AtkCountMax)
			{
				m_AttackTargets.Add(unit);
			}
		}
	}
	/*-----------------------------------------------スタンドアロン------------------------------------------*/

	public override bool IsBoss()
	{
		return true;
	}
	
	public override bool IsRareBoss()
	{
		return m_RareBossFlag;
	}

	public override Vector3 GetDamagePos()
	{
		Transform trans = Gauge.transform.parent;
		Vector3 pos = Gauge.transform.GetPos ();

		// x is 0 to 45 in steps of 5, with a random sign; y is 80 to 170 in steps of 10. For
		// example, draws of 3 and 4 give x = ±15 and y = 120.
		Vector3 v = new Vector3();
		v.x = (int)UnityEngine.Random.Range(0,10) * 5;
		if (UnityEngine.Random.Range(0, 10) % 2 ==0)
		{
			v.x = -v.x;
		}
		v.y = (int)UnityEngine.Random.Range(0,10) * 10 + 80;
		v.z = 0f;
		if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle && MyStanding == UnitData.eKindStanding.BossEnemy) {
			v.y -= s_RaidPosY;
		}

		// The gauge is moved temporarily to read the converted screen position, then put back on
		// its old parent and position.
		SingletonMonoBehaviour<QuestEnvironment>.Instance.ConvertToScreenPos (transform, Gauge.transform, false, v);
		v = Gauge.transform.GetPos ();
		Gauge.transform.AttachParent (trans, pos);
		return v;
	}

	void OnEnable()
	{
		// Hit state is reset each time the object is enabled.
		HitDanganReset ();
	}
}
