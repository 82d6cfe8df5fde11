/*
 * Runs the lane-based cancel mechanic of a boss skill. SetCancelLane must run first: it resets
 * five per-lane hit and damage counters, picks lanes from enemy_cancel_lane, spawns one shaking
 * effect per lane and sets the boss's motion. CheckHitCancelRane is called for each bullet hit; it
 * records the hit in the lane counters and then has CheckCancelLane test the selected lanes
 * against the skill's threshold. When the threshold is reached, SkillCancel clears the lanes and
 * effects, fires the skill at once and ends it. Lanes are numbered 1 to 5 and map to world x
 * positions -2 to 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestEnemyCancelSkill {

	/// <summary>
	/// キャンセルスキルに関するレーン設定を行う
	/// </summary>
	public static void SetCancelLane(UnitEnemy enemy)
	{
		// ボスじゃなかったら処理を飛ばす
		if (enemy.MyStanding != UnitData.eKindStanding.BossEnemy) {
			return;
		}

		//スキルキャンセルに関するスキルを保有しているかを判定する
		if (enemy.ActiveEnemySkill.m_EnemySkill.IsCancelSkill ())
		{
			// There are five zeroed slots, one per lane, and lane n uses index n-1 in both lists.
			// Hit recording and the threshold checks depend on this setup having run first.
			enemy.ActiveEnemySkill.m_CancelEffectCnt.Clear();
			enemy.ActiveEnemySkill.m_CancelEffectDamage.Clear();
			for (int i = 0; i < 5; i++)
			{
				enemy.ActiveEnemySkill.m_CancelEffectCnt.Add (0);
				enemy.ActiveEnemySkill.m_CancelEffectDamage.Add (0);
			}

			// enemy_cancel_lane is a comma list of lane numbers, such as "1,3,5".
			string[] raneLanes = enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_lane.Split(',');
			enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Clear();

			// Odd codes 1, 3 and 5 keep every listed lane; even codes 2, 4 and 6 keep one lane at
			// random. With "1,3,5", code 1 selects [1,3,5] and code 2 selects one of them. Codes
			// outside 1..6 select no lane.
			switch( enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_cd )
			{
			case 1:
				SetCancelLane1( enemy , raneLanes );
				break;
			case 2:
				SetCancelLane2( enemy , raneLanes );
				break;
			case 3:
				SetCancelLane3( enemy , raneLanes );
				break;
			case 4:
				SetCancelLane4( enemy , raneLanes );
				break;
			case 5:
				SetCancelLane5( enemy , raneLanes );
				break;
			case 6:
				SetCancelLane6( enemy , raneLanes );
				break;
			}

			//ランエフェクトを表示する
			ShowRaneEffect(enemy);
			// The motion is chosen after selection because it depends on how many lanes were
			// picked.
			ChangeChancelMotion (enemy);
		}
	}

	/// <summary>
	/// 5種類ランエフェクト生成し、該当するレーンのみアクティブにする
	/// </summary>
	private static void SetCancelLane1( UnitEnemy enemy , string[] cancelLaneList )
	{
		// Empty entries and values of 0 or below are skipped, so "0" or a trailing comma adds no
		// lane. A non-numeric entry makes int.Parse throw.
		for( int i = 0; i < cancelLaneList.Length; i++ )
		{
			if (cancelLaneList [i] == null || cancelLaneList [i] == string.Empty)
			{
				continue;
			}

			int lane = int.Parse( cancelLaneList[ i ] );
			if( lane <= 0 )
			{
				continue;
			}

			enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Add( lane );
		}
	}

	/// <summary>
	/// 5種類ランエフェクト生成し、該当するレーンのみアクティブにする
	/// </summary>
	private static void SetCancelLane2( UnitEnemy enemy , string[] cancelLaneList )
	{
		if (cancelLaneList == null)
		{
			return;
		}
		
		//配列の中から1つ選出する
		int laneIndex = Random.Range( 0 , cancelLaneList.Length );
		// Random.Range with ints excludes its upper bound, so every index can be picked. If the
		// picked entry is empty or not positive, the skill gets no lane at all; there is no
		// re-roll.
		if (cancelLaneList [laneIndex] == null || cancelLaneList [laneIndex] == string.Empty)
		{
			return;
		}
		
		//int クラスへ変換する
		int lane = int.Parse( cancelLaneList[ laneIndex ] );
		if( lane <= 0 )
		{
			return;
		}

		enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Add( lane );
	}

	/// <summary>
	/// 5種類ランエフェクト生成し、該当するレーンのみアクティブにする
	/// </summary>
	private static void SetCancelLane3( UnitEnemy enemy ,string[] cancelLaneList )
	{
		// Same all-lanes rule as SetCancelLane1.
		for( int i = 0; i < cancelLaneList.Length; i++ )
		{
			if (cancelLaneList [i] == null || cancelLaneList [i] == string.Empty)
			{
				continue;
			}
			
			int lane = int.Parse( cancelLaneList[ i ] );
			if( lane <= 0 )
			{
				continue;
			}
			
			enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Add( lane );
		}
	}

	/// <summary>
	/// 5種類ランエフェクト生成し、該当するレーンのみアクティブにする
	/// </summary>
	private static void SetCancelLane4( UnitEnemy enemy , string[] cancelLaneList )
	{
		if (cancelLaneList == null)
		{
			return;
		}
		
		//配列の中から1つ選出する
		int laneIndex = Random.Range( 0 , cancelLaneList.Length );
		// Same single random pick as SetCancelLane2.
		if (cancelLaneList [laneIndex] == null || cancelLaneList [laneIndex] == string.Empty)
		{
			return;
		}

		//int クラスへ変換する
		int lane = int.Parse( cancelLaneList[ laneIndex ] );
		if( lane <= 0 )
		{
			return;
		}

		enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Add( lane );
	}

	/// <summary>
	/// 5種類ランエフェクト生成し、該当するレーンのみアクティブにする
	/// </summary>
	private static void SetCancelLane5( UnitEnemy enemy , string[] cancelLaneList )
	{
		// Same all-lanes rule as SetCancelLane1.
		for( int i = 0; i < cancelLaneList.Length; i++ )
		{
			if (cancelLaneList [i] == null || cancelLaneList [i] == string.Empty)
			{
				continue;
			}
			
			int lane = int.Parse( cancelLaneList[ i ] );
			if( lane <= 0 )
			{
				continue;
			}
			
			enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Add( lane );
		}
	}

	/// <summary>
	/// 5種類ランエフェクト生成し、該当するレーンのみアクティブにする
	/// </summary>
	private static void SetCancelLane6( UnitEnemy enemy , string[] cancelLaneList )
	{
		if (cancelLaneList == null)
		{
			return;
		}
		
		//配列の中から1つ選出する
		int laneIndex = Random.Range( 0 , cancelLaneList.Length );
		// Same single random pick as SetCancelLane2.
		if (cancelLaneList [laneIndex] == null || cancelLaneList [laneIndex] == string.Empty)
		{
			return;
		}
		
		//int クラスへ変換する
		int lane = int.Parse( cancelLaneList[ laneIndex ] );
		if( lane <= 0 )
		{
			return;
		}

		enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Add( lane );
	}

	/// <summary>
	/// ランエフェクトを生成する
	/// </summary>
	private static void ShowRaneEffect(UnitEnemy enemy)
	{
		// すでに作成されていたら、全部削除する
		for (int i = 0; i < enemy.CancelSkillEffectList.Count; i++)
		{
			// Effects left from an earlier setup are destroyed first, so the list holds only this
			// setup's lane effects.
			Object.Destroy(enemy.CancelSkillEffectList[i]);
		}
		enemy.CancelSkillEffectList.Clear();

		// The effect asset name comes from the master row for the active skill id.
		MasterEnemySkill.MasterEnemySkillData SkillData = MasterBase<MasterEnemySkill, MasterEnemySkill.MasterEnemySkillData>.Get (enemy.ActiveEnemySkill.m_SkillId.ToString ());

		List<int> raneLists = enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes;
		// One effect is created per selected lane, added in the same order. So
		// CancelSkillEffectList[i] belongs to m_enemy_cancel_select_lanes[i], and both
		// CheckHitCancelRane and SkillCancel rely on that pairing.
		for (int i = 0; i < raneLists.Count; i++)
		{
			GameObject anim = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj (QuestResourceManager.eKindQuestResource.SkillEffect, 0u, SkillData.enemy_cancel_skill_effect);
			anim.transform.parent = enemy.transform;
			anim.transform.position = GetEffectPos (enemy, raneLists [i]);
			anim.transform.localScale = Vector3.one;
			// CheckHitCancelRane later triggers this Shake component when the lane is hit.
			anim.AddComponent<Shake>();
			anim.SetActive (true);

			enemy.CancelSkillEffectList.Add(anim);
		}
	}

	/// <summary>
	/// エフェクトの表示位置を返す 
	/// </summary>
	private static Vector3 GetEffectPos(UnitEnemy enemy , int lane)
	{
		// x is an absolute world position centred on 0, with lanes one unit apart. A lane outside
		// 1..5 stays at 0, which is the lane 3 position.
		float posX = 0f;
		switch( lane )
		{
		case 1:
			posX = -2;
			break;
		case 2:
			posX = -1;
			break;
		case 3:
			posX = 0;
			break;
		case 4:
			posX = 1;
			break;
		case 5:
			posX = 2;
			break;
		}
			
		// y and z follow the enemy, and enemy_cancel_effect_pos shifts the whole result. Lane 1
		// with an offset of (0,1,0) lands at (-2, enemyY+1, enemyZ).
		Vector3 pos = new Vector3( posX ,enemy.transform.GetPosY() ,enemy.transform.GetPosZ() );
		pos += enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_effect_pos; //オプションかけた量の分位置修正する
		return pos;
	}
	
	
	/// <summary>
	/// 撃ち込まれたかの判定を行う
	/// </summary>
	public static bool CheckHitCancelRane(UnitBase dangan, UnitBase owner, UnitBase target,float damage)
	{
		//対象が違う勢力なら処理を飛ばす
		if (target.MyStanding != UnitData.eKindStanding.BossEnemy) {
			return false;
		}

		//射手が撃ったものじゃなかったら処理を飛ばす
		if( owner.MyStanding != UnitData.eKindStanding.Spectrum )
		{
			return false;
		}

		// Only hits on a boss fired by a Spectrum unit get this far.
		UnitEnemy enemy = (UnitEnemy)target;

		//ボスじゃないか、キャンセルスキルを持っていなかったら処理を飛ばす
		if (enemy == null || enemy.ActiveEnemySkill == null || !enemy.ActiveEnemySkill.m_EnemySkill.IsCancelSkill ()) {
			// A boss with no active skill, or whose skill is not a cancel skill, ignores hits.
			return false;
		}

		// A return of 0 means the bullet is outside every lane; any other value is a lane number
		// used as index retLane-1.
		int retLane = QuestHitAreaFactory.CheckHitLaneArea (dangan, owner, enemy);

		//レーンの判定を行い、条件に接しているかを調べる
		if (retLane != 0) {

			// Codes 5 and 6 count only bullets whose BulletCd appears in the enemy's
			// Weak_shot_fire_cds. With "2,4", a bullet of code 4 counts, while code 3 is rejected
			// before any counter changes.
			if (enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_cd == 5 || enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_cd == 6) {
				//特定属性に一致しているか判定を行う
				DataEnemy attackEnemy = (DataEnemy)enemy.UnitData;

				if (attackEnemy.Weak_shot_fire_cds == null || attackEnemy.Weak_shot_fire_cds == string.Empty) {
					return false; //対象のバレットタイプが設定されていない
				}

				bool flag = false;
				string[] targetTypes = attackEnemy.Weak_shot_fire_cds.Split (',');
				for (int i = 0; i < targetTypes.Length; i++) {
					//バレットタイプが等しいかを比較
					if (dangan.UnitData.Data.BulletCd == int.Parse (targetTypes [i])) {
						flag = true;
						break;
					}
				}

				if (!flag) {
					return false; //対象ではないバレットタイプが当たった
				}
			}

			// Every lane hit is recorded, even for a lane that was not selected. Only selected
			// lanes are summed later, so such hits never count toward the cancel.
			enemy.ActiveEnemySkill.m_CancelEffectDamage [retLane - 1] += damage;
			enemy.ActiveEnemySkill.m_CancelEffectCnt [retLane - 1]++;

			//レーン判定を行った際にエフェクトにシェイクをかける
			for (int i = 0; i < enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Count; i++) {

				// Only the effects paired with the hit lane are shaken.
				if (enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes [i] != retLane) {
					continue;
				}

				// Keeps the index pairing in range if fewer effects than lanes exist.
				if (enemy.CancelSkillEffectList.Count <= i) {
					continue;
				}

				Shake shake = enemy.CancelSkillEffectList [i].GetComponent<Shake> ();
				if (shake != null) {
					shake.StartShake (0.5f);
				}
			}

			//SE
			OokamiSoundManager.PlaySeOneShot (eSeId.Quest_cancelRaneHit);

			//レーンにかかった判定を行う
			CheckCancelLane( enemy , dangan );
			// True means the hit landed in a lane and was recorded, whether or not the skill was
			// cancelled.
			return true;
		}

		return false;
	}

	/// <summary>
	/// キャンセルスキルの判定及びキャンセルへ移行できるかを判定する
	/// </summary>
	private static bool CheckCancelLane( UnitEnemy enemy,UnitBase dangan )
	{
		// Codes 1 and 2 compare summed damage against the threshold, and codes 3 to 6 compare
		// summed hit counts.
		switch( enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_cd )
		{
		case 1://GetType1
			CheckCancellSkill1( enemy );
			break;
		case 2://GetType2
			CheckCancellSkill2( enemy );
			break;
		case 3://GetType3
			CheckCancellSkill3( enemy );
			break;
		case 4://GetType4
			CheckCancellSkill4( enemy );
			break;
		case 5://GetType5
			return CheckCancellSkill5( enemy,dangan );
		case 6://GetType6
			return CheckCancellSkill6( enemy,dangan );
		}

		return true;
	}

	/// <summary>
	/// CancelTypeが1の時の判定処理
	/// 
	/// <summary>
	private static void CheckCancellSkill1( UnitEnemy enemy )
	{
		// Sums the damage stored for each selected lane. With lanes [2,4] and damage
		// [0,800,0,400,0], the total is 1200.
		float totalCancelDamage = 0;

		//selectLanesの判定を行う
		for( int i = 0; i < enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Count; i++ )
		{
			int lane = enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes[ i ];
			totalCancelDamage += enemy.ActiveEnemySkill.m_CancelEffectDamage[ lane - 1 ];
		}

		//最大HPの%でキャンセルへ移行できるかを判定を行い、できるならキャンセルをさせる
		float maxCancelDamage = enemy.GetHp() * ((enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_effect / 100.0f) / 100.0f);

		// The threshold is GetHp times enemy_cancel_effect/10000, so effect is in hundredths of a
		// percent: GetHp 200000 with effect 500 gives 10000. Both sides are truncated to int
		// before the comparison.
		if ((int)totalCancelDamage >= (int)maxCancelDamage) {
			SkillCancel (enemy);
		}
	}

	/// <summary>
	/// CancelTypeが2の時の判定処理
	/// 
	/// <summary>
	private static void CheckCancellSkill2( UnitEnemy enemy )
	{
		float totalCancelDamage = 0;
		
		//selectLanesの判定を行う
		for( int i = 0; i < enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Count; i++ )
		{
			int lane = enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes[ i ];
			totalCancelDamage += enemy.ActiveEnemySkill.m_CancelEffectDamage[ lane - 1 ];
		}
		
		//最大HPの%でキャンセルへ移行できるかを判定を行い、できるならキャンセルをさせる
		float maxCancelDamage = enemy.GetHp() * ((enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_effect / 100.0f) / 100.0f);
		// Same damage threshold as CheckCancellSkill1.
		if ((int)totalCancelDamage >= (int)maxCancelDamage) {
			SkillCancel (enemy);
		}
	}
	
	/// <summary>
	/// CancelTypeが3の時の判定処理
	/// 
	/// <summary>
	private static void CheckCancellSkill3( UnitEnemy enemy )
	{
		int totalCancelDamage = 0;

		//selectLanesの判定を行う
		for( int i = 0; i < enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Count; i++ )
		{
			int lane = enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes[ i ];
			// Sums the hit counts of the selected lanes. Lanes [2,4] with counts [0,3,0,2,0] give
			// 5, which cancels once enemy_cancel_effect is 5 or less.
			totalCancelDamage += enemy.ActiveEnemySkill.m_CancelEffectCnt[ lane - 1 ];
		}

		//最大Hitでキャンセルへ移行できるかを判定を行い、できるならキャンセルをさせる
		if (totalCancelDamage >= enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_effect) {
			SkillCancel (enemy);
		}
	}
	
	/// <summary>
	/// CancelTypeが4の時の判定処理
	/// 
	/// <summary>
	private static void CheckCancellSkill4( UnitEnemy enemy )
	{
		int totalCancelDamage = 0;
		
		//selectLanesの判定を行う
		for( int i = 0; i < enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Count; i++ )
		{
			int lane = enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes[ i ];
			// Same hit-count rule as CheckCancellSkill3.
			totalCancelDamage += enemy.ActiveEnemySkill.m_CancelEffectCnt[ lane - 1 ];
		}

		//最大Hitでキャンセルへ移行できるかを判定を行い、できるならキャンセルをさせる
		if (totalCancelDamage >= enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_effect) {
			SkillCancel (enemy);
		}
	}
	
	/// <summary>
	/// CancelTypeが5の時の判定処理
	/// 
	/// <summary>
	private static bool CheckCancellSkill5( UnitEnemy enemy ,UnitBase dangan)
	{
		int totalCancelDamage = 0;
		
		//selectLanesの判定を行う
		for( int i = 0; i < enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Count; i++ )
		{
			int lane = enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes[ i ];
			// Same hit-count rule. The bullet-type filter for this code already ran in
			// CheckHitCancelRane.
			totalCancelDamage += enemy.ActiveEnemySkill.m_CancelEffectCnt[ lane - 1 ];
		}
		
		//最大Hitでキャンセルへ移行できるかを判定を行い、できるならキャンセルをさせる
		if (totalCancelDamage >= enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_effect) {
			SkillCancel (enemy);
		}

		return true;
	}
	
	/// <summary>
	/// CancelTypeが6の時の判定処理
	/// 
	/// <summary>
	private static bool CheckCancellSkill6( UnitEnemy enemy,UnitBase dangan )
	{
		int totalCancelDamage = 0;
		
		//selectLanesの判定を行う
		for( int i = 0; i < enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Count; i++ )
		{
			int lane = enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes[ i ];
			// Same hit-count rule. The bullet-type filter for this code already ran in
			// CheckHitCancelRane.
			totalCancelDamage += enemy.ActiveEnemySkill.m_CancelEffectCnt[ lane - 1 ];
		}
		
		//最大Hitでキャンセルへ移行できるかを判定を行い、できるならキャンセルをさせる
		if (totalCancelDamage >= enemy.ActiveEnemySkill.m_EnemySkill.enemy_cancel_effect) {
			SkillCancel (enemy);
		}

		return true;
	}

	/// <summary>
	/// 条件を満たし、キャンセルさせるのに強制でスキルを発動させる
	/// </summary>
	private static void SkillCancel(UnitEnemy enemy)
	{
		// Clearing the lanes first makes any later sum over them zero.
		enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Clear ();

		//キャンセルアニメーションを流す
		enemy.skillCancel ();

		//スキルを強制発動させる
		enemy.SetPreExecSkill (enemy.ActiveEnemySkill.m_SkillId);

		// Success effects are spawned at each lane effect's position before those lane effects are
		// destroyed below; reversing the order would lose the positions.
		MasterEnemySkill.MasterEnemySkillData SkillData = MasterBase<MasterEnemySkill, MasterEnemySkill.MasterEnemySkillData>.Get (enemy.ActiveEnemySkill.m_SkillId.ToString ());

		for (int i = 0; i < enemy.CancelSkillEffectList.Count; i++)
		{
			//キャンセルエフェクトを発動させる
			GameObject anim = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj (QuestResourceManager.eKindQuestResource.SkillEffect, 0u, SkillData.enemy_cance_success_effect);
			if (enemy.CancelSkillEffectList [i] != null)
			{
				anim.transform.position = enemy.CancelSkillEffectList [i].transform.position;
			}
			anim.transform.localScale = Vector3.one;
			anim.SetActive (true);
			// Each success effect is not parented to the enemy and removes itself after 3 seconds.
			Object.Destroy (anim, 3.0f);
		}

		for (int i = 0; i < enemy.CancelSkillEffectList.Count; i++)
		{
			Object.Destroy(enemy.CancelSkillEffectList[i]);
		}
		enemy.CancelSkillEffectList.Clear();

		// レアボスかどうかで処理を分ける
		if (enemy.IsRareBoss() == false)
		{
			// The skill is fired from the boss held by UnitManager, BossEnemy or RareBossEnemy as
			// IsRareBoss selects, rather than from the enemy argument. That boss's active-skill
			// fields are copied into the parameters.
			DataEnemy.EnemySkillParams skillActiveParams = new DataEnemy.EnemySkillParams(
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_MyNumber, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_SkillId, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_EnemySkillEffect, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_EnemySkillCharge, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_EnemySkillRate, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_EnemySkillSpentFlag,
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_RandomNum);

			// DoEnemySkill runs the skill immediately, with the final argument true.
			QuestEnemySkill.DoEnemySkill(skillActiveParams, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy ,true);

			// ActiveSkillUseEffect reads m_SkillId, so it must run before ActiveEnemySkill is
			// nulled. Once it is null, CheckHitCancelRane ignores further hits on this boss.
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveSkillUseEffect( false , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_SkillId );
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill = null;
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.FlagUseSkill = false;
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.EndSkillMotion();
		}
		else
		{
			DataEnemy.EnemySkillParams skillActiveParams = new DataEnemy.EnemySkillParams(
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill.m_MyNumber, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill.m_SkillId, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill.m_EnemySkillEffect, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill.m_EnemySkillCharge, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill.m_EnemySkillRate, 
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill.m_EnemySkillSpentFlag,
				SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill.m_RandomNum);

			QuestEnemySkill.DoEnemySkill(skillActiveParams, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy ,true);

			// Same ordering as the BossEnemy branch: read m_SkillId before nulling
			// ActiveEnemySkill.
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveSkillUseEffect( false , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill.m_SkillId );
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill = null;
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.FlagUseSkill = false;
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.EndSkillMotion();
		}
	}

	/// <summary>
	/// レーンの番号を取得する
	/// </summary>
	public static int GetRaneNumber( float posX )
	{
		// This is the inverse of GetEffectPos: lanes are centred at x -2..2, each spanning ±0.5
		// inclusive. posX 0.3 gives 3, and a boundary such as -0.5 matches the lower lane first,
		// giving 2. Anything beyond ±2.5 gives 0.
		float raneDistance = 1.0f;
		float raneDistanceHalf = raneDistance / 2.0f;
		
		float lanePosX = -2.0f;

		for (int i = 1; i <= 5; i++)
		{
			if (posX >= lanePosX - raneDistanceHalf && posX <= lanePosX + raneDistanceHalf)
			{
				return i;
			}
			lanePosX += 1.0f;
		}

		return 0;
	}

	/// <summary>
	/// ラインに合わせてアニメーションを変化させる
	/// </summary>
	public static void ChangeChancelMotion( UnitEnemy enemy )
	{
		// Lane-specific motion applies only when exactly one lane is selected. With zero lanes or
		// several, the boss uses Idle, or Walk if CheckAnimation reports that Idle did not take.
		if (enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes.Count != 1)
		{
			enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Idle);
			if (!enemy.CheckAnimation (enemy.ChildObj, UnitData.eKindAnimation.Idle)) 
			{
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Walk);
			}
			return;
		}

		int raneNo = enemy.ActiveEnemySkill.m_enemy_cancel_select_lanes [0];
		int no = 9;
		// The lane motion needs more than 9 + lane clips, so lane 2 on a model with 11 clips falls
		// back to a plain motion. Nubobo, big-boss and raid-boss battles fall back to Idle, and
		// all others to Walk.
		if ((no + raneNo) >= enemy.ChildObj.animation.GetClipCount () ) 
		{
			//普通に歩行をさせる
			if (SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo || SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle) {
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Idle);
			} else {
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Walk);
			}

		}else
		{
			// Each cancel motion falls back to DefaultMotion if CheckAnimation reports that it did
			// not start.
			switch (raneNo)
			{
			case 1:
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.cancell1);
				if( !enemy.CheckAnimation( enemy.ChildObj,UnitData.eKindAnimation.cancell1 ))
				{
					DefaultMotion(enemy);
				}
				break;
			case 2:
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.cancell2);
				if( !enemy.CheckAnimation( enemy.ChildObj,UnitData.eKindAnimation.cancell2 ))
				{
					DefaultMotion(enemy);
				}
				break;
			case 3:
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.cancell3);
				if( !enemy.CheckAnimation( enemy.ChildObj,UnitData.eKindAnimation.cancell3 ))
				{
					DefaultMotion(enemy);
				}
				break;
			case 4:
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.cancell4);
				if( !enemy.CheckAnimation( enemy.ChildObj,UnitData.eKindAnimation.cancell4 ))
				{
					DefaultMotion(enemy);
				}
				break;
			case 5:
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.cancell5);
				if( !enemy.CheckAnimation( enemy.ChildObj,UnitData.eKindAnimation.cancell5 ))
				{
					DefaultMotion(enemy);
				}
				break;
			// Lane numbers outside 1..5 go straight to DefaultMotion.
			default:
				DefaultMotion(enemy);
				break;
			}
		}
	}

	/// <summary>
	/// どうレーンも該当しなかった場合のモーション
	/// </summary>
	private static void DefaultMotion( UnitEnemy enemy )
	{
		//普通に歩行をさせる
		if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle ||
			SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest) {
			// Raid and big-boss battles, and bosses with attack targets, prefer Idle with Walk as
			// the fallback. All other cases prefer Walk with Idle as the fallback.
			enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Idle);
			if (!enemy.CheckAnimation (enemy.ChildObj, UnitData.eKindAnimation.Idle)) {
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Walk);
			}
		} else if (enemy.AttackTargets.Count > 0) {
			enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Idle);
			if (!enemy.CheckAnimation (enemy.ChildObj, UnitData.eKindAnimation.Idle)) 
			{
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Walk);
			}
		} else {
			enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Walk);
			if (!enemy.CheckAnimation (enemy.ChildObj, UnitData.eKindAnimation.Walk)) 
			{
				enemy.ChangeAnimation (enemy.ChildObj, UnitData.eKindAnimation.Idle);
			}
		}
	}
}
