/*
 * Resolves and applies enemy skills in a quest battle. DoEnemySkill routes a skill's
 * enemy_skill_cd to one handler. Each handler either applies its effect (removeFlag false) or
 * undoes the parts that persist (removeFlag true). Effects are status changes, damage lists handed
 * to the skill's effect object, or shields, and targets come from GetTarget or
 * GetTargetWithMaxCheck. Both of those filter units through CheckTarget against the
 * comma-separated code lists on the skill master. The public helpers answer questions other code
 * asks about a skill: whether it can fire now, whether it needs a shield and of what shape, and
 * whether it must later be removed.
 */
using System.Collections.Generic;

/// <summary>
/// クエスト：敵スキル処理クラス
/// </summary>
public class QuestEnemySkill
{
	/// <summary>敵スキル発動処理</summary>
	public static void DoEnemySkill(DataEnemy.EnemySkillParams skill, UnitBase owner, bool removeFlag = false)
	{
		// The cast requires owner to be a UnitEnemy whose UnitData is a DataEnemy, because every
		// handler reads data.SkillEffects at the skill's m_MyNumber slot.
		UnitEnemy enemy = owner as UnitEnemy;
		DataEnemy data = enemy.UnitData as DataEnemy;

		// Several codes share one handler and differ only in their arguments. Codes 27–42 reuse
		// the shield handlers for 18–25, and shield count, speed, movement and reaction come from
		// GetShieldCnt, GetShieldSpeed, GetMoveType and GetReaction, which read the code itself.
		// Codes 43–46 reuse Skill1, 2, 16 and 17 with validDef set to true. Any code not listed
		// here does nothing.
		switch (skill.m_EnemySkill.enemy_skill_cd)
		{
			// 通常弾率アップスキル
			case 1: Skill1(skill, enemy, data, removeFlag, false); break;
			// 通常弾攻撃力アップスキル
			case 2: Skill2(skill, enemy, data, removeFlag, false); break;
			// 被ダメージアップスキル
			case 3: Skill3(skill, enemy, data, removeFlag); break;
			// 回復率ダウンスキル
			case 4: Skill4(skill, enemy, data, removeFlag); break;
			// 回復スキル
			case 5: Skill5(skill, enemy, data, removeFlag); break;
			// 毒沼
			case 6: Skill6(skill, enemy, data, removeFlag); break;
			// 攻撃力アップスキル
			case 7: Skill7(skill, enemy, data, removeFlag); break;
			// 防御力アップスキル
			case 8: Skill8(skill, enemy, data, removeFlag); break;
			// 攻撃速度アップスキル
			case 9: Skill9(skill, enemy, data, removeFlag); break;
			// 攻撃力ダウンスキル
			case 10: Skill10(skill, enemy, data, removeFlag); break;
			// 防御力ダウンスキル
			case 11: Skill11(skill, enemy, data, removeFlag); break;
			// 攻撃速度変化スキル
			case 12: Skill12(skill, enemy, data, removeFlag); break;
			// チャージ変化スキル
			case 13: Skill13(skill, enemy, data, removeFlag); break;
			// アジリティスキル
			case 14: Skill14(skill, enemy, data, removeFlag); break;
			// 凍結（行動遅延）
			case 15: Skill15(skill, enemy, data, removeFlag); break;
			// 範囲攻撃スキル
			case 16: Skill16(skill, enemy, data, removeFlag, false); break;
			// 範囲攻撃スキル（攻撃力依存）
			case 17: Skill17(skill, enemy, data, removeFlag, false); break;
			// リアクションシールド
			case 18: Skill18(skill, enemy, data, removeFlag); break;
			// ドアシールド
			case 19: Skill19(skill, enemy, data, removeFlag); break;
			// 回避シールド
			case 20: Skill20(skill, enemy, data, removeFlag); break;
			// 物理防御シールド
			case 21: Skill21(skill, enemy, data, removeFlag); break;
			// 魔法防御シールド
			case 22: Skill22(skill, enemy, data, removeFlag); break;
			// 全弾防御シールド
			case 23: Skill23(skill, enemy, data, removeFlag); break;
			// 近距離防御シールド
			case 24: Skill24(skill, enemy, data, removeFlag); break;
			// 遠距離防御シールド
			case 25: Skill25(skill, enemy, data, removeFlag); break;
			// ケアダウンスキル
			case 26: Skill26(skill, enemy, data, removeFlag); break;
			// リアクションシールド（２枚）
			case 27: Skill18(skill, enemy, data, removeFlag); break;
			// ドアシールド（２枚）
			case 28: Skill19(skill, enemy, data, removeFlag); break;
			// 回避シールド（２枚）
			case 29: Skill20(skill, enemy, data, removeFlag); break;
			// 物理防御シールド（２枚）
			case 30: Skill21(skill, enemy, data, removeFlag); break;
			// 魔法防御シールド（２枚）
			case 31: Skill22(skill, enemy, data, removeFlag); break;
			// 全弾防御シールド（２枚）
			case 32: Skill23(skill, enemy, data, removeFlag); break;
			// 近距離防御シールド（２枚）
			case 33: Skill24(skill, enemy, data, removeFlag); break;
			// 遠距離防御シールド（２枚）
			case 34: Skill25(skill, enemy, data, removeFlag); break;
			// リアクションシールド1枚（高速）
			case 35: Skill18(skill, enemy, data, removeFlag); break;
			// ドアシールド1枚（高速）
			case 36: Skill19(skill, enemy, data, removeFlag); break;
			// 回避シールド1枚（高速）
			case 37: Skill20(skill, enemy, data, removeFlag); break;
			// 物理防御シールド1枚（高速）
			case 38: Skill21(skill, enemy, data, removeFlag); break;
			// 魔法防御シールド1枚（高速）
			case 39: Skill22(skill, enemy, data, removeFlag); break;
			// 全弾防御シールド1枚（高速）
			case 40: Skill23(skill, enemy, data, removeFlag); break;
			// 近距離防御シールド1枚（高速）
			case 41: Skill24(skill, enemy, data, removeFlag); break;
			// 遠距離防御シールド1枚（高速）
			case 42: Skill25(skill, enemy, data, removeFlag); break;
			// 通常弾率アップスキル(範囲攻撃スキル)
			case 43: Skill1(skill, enemy, data, removeFlag, true); break;
			// 通常弾攻撃力アップスキル(範囲攻撃スキル)
			case 44: Skill2(skill, enemy, data, removeFlag, true); break;
			// 範囲攻撃スキル（纏めダメージ）
			case 45: Skill16(skill, enemy, data, removeFlag, true); break;
			// 範囲攻撃スキル（攻撃力依存・纏め）
			case 46: Skill17(skill, enemy, data, removeFlag, true); break;
			// リアクションシールド（ボスHPU）
			case 47: Skill47(skill, enemy, data, removeFlag); break;
			// ドアシールド（ボスHPD）
			case 48: Skill48(skill, enemy, data, removeFlag); break;
		}

	}

	/// <summary>
	/// 敵スキルパラメータ計算.
	/// </summary>
	public static float CalcEnemySkillParam( UnitBase owner, UnitBase.e_KindUnitStatus kind, int code)
	{
		// Only delegates to CalcParam, so callers outside the class get the same sum or product
		// without reaching the private method.
		float result = CalcParam( owner, kind, code);
		
		return result;
	}

	/// <summary>パラメータ計算</summary>
	private static float CalcParam(UnitBase user, UnitBase.e_KindUnitStatus kind, int code)
	{
		float ret = 0;
		
		// Code 1 returns the additive total of enemy-skill entries, code 2 returns the
		// multiplicative factor, and any other code returns the neutral factor 1.
		switch( code)
		{
		// 加算
		case 1:
			// If the unit has no active status of this kind, the sum stays 0 and the list is not
			// walked.
			if( user.CheckActiveStatus( kind))
			{
				foreach( UnitBase.StatusAilment status in user.MyStatusAilment)
				{
						if( status.mainStatus == kind)
						{
						if( status.subStatus == UnitBase.e_KindUnitStatusSub.AddESkill ||
							status.subStatus == UnitBase.e_KindUnitStatusSub.SubESkill)
						{
							// Only Add/Sub enemy-skill entries of the requested kind count. For
							// example, two ApsUp entries of 10 and 5 give 15. Entries are added as
							// stored, so a subtracting entry lowers the total only if its
							// otherEffect is negative.
							ret += status.otherEffect;
						}
						}
				}
			}
			else
			{
				ret = 0;
			}
			break;
		case 2:	// 乗算
			// Starts at 1 so that with no active status, or no matching entry, the factor leaves
			// the base value unchanged.
			ret = 1;
			if( user.CheckActiveStatus( kind))
			{
				foreach( UnitBase.StatusAilment status in user.MyStatusAilment)
				{
						if( status.mainStatus == kind)
						{
						if( status.subStatus == UnitBase.e_KindUnitStatusSub.MulESkill  ||
							 status.subStatus == UnitBase.e_KindUnitStatusSub.DivESkill)
						{
							// Each Mul/Div entry stores a percentage and is turned into a ratio
							// before multiplying. For example, entries of 120 and 150 give 1.2 ×
							// 1.5 = 1.8.
							ret *= status.otherEffect / 100f;
						}
						}
				}
			}
			break;
		default:
			// An unknown calculation code yields 1, which is neutral when used as a multiplier.
			ret = 1;
			break;

		}
		
		return ret;
	}
	
	/// <summary>敵スキル発動処理（スキル１）</summary>
	static void Skill1( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag, bool validDef = false)
	{
		// This skill only deals one-shot damage, so there is nothing to undo when removeFlag is
		// true.
		if( !removeFlag)
		{
			// 対象取得
			List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0);

			List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
			foreach( UnitBase target in targets)
			{
				// The raw effect value is passed as the damage amount for each filtered target.
				// validDef is true only when the skill arrives as code 43.
				damageTarget.Add( new QuestSkillEffect.DamageInfo( target, skill.m_EnemySkillEffect, validDef));
			}
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, false, true);
		}
	}

	/// <summary>敵スキル発動処理（スキル２）</summary>
	static void Skill2( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag, bool validDef = false)
	{
		if( !removeFlag)
		{
			// 対象取得
			List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0);

			List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
			foreach( UnitBase target in targets)
			{
				// The damage is scaled from the owner's base attack, so it is the same for every
				// target. For example, base attack 400 with effect 150 gives 400 × 1.5 = 600
				// before ToRoundUp.
				float atk = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam( owner) * (skill.m_EnemySkillEffect / 100f);
				int damage = UnitActionController.ToRoundUp( atk);
				damageTarget.Add( new QuestSkillEffect.DamageInfo( target, damage, validDef));
			}

			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, false, true);
		}
	}

	/// <summary>敵スキル発動処理（スキル３）</summary>
	static void Skill3( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
		// The damage entry targets the owner itself, and the second argument to
		// PlayEffectWithDamage is true here and in Skill4, unlike the skills that hit filtered
		// targets.
		if( !removeFlag)
		{
			// ダメージ情報
			damageTarget.Add( new QuestSkillEffect.DamageInfo( owner, skill.m_EnemySkillEffect, false));
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, true, true);
		}
	}

	/// <summary>敵スキル発動処理（スキル４）</summary>
	static void Skill4( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
		// The effect is divided by 100 twice, so it is read in hundredths of a percent of the
		// owner's HP. For example, HP 5000 with effect 250 gives 5000 × 0.025 = 125, passed
		// through ToRoundUp.
		if( !removeFlag)
		{
			// ダメージ情報
			int damage = UnitActionController.ToRoundUp( owner.GetHp() * ( skill.m_EnemySkillEffect / 100f/100f));
			damageTarget.Add( new QuestSkillEffect.DamageInfo( owner, damage, false));
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, true, true);
		}
	}

	/// <summary>敵スキル発動処理（スキル５）</summary>
	static void Skill5( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		int userManagementNumber = owner.GetUserManagementNumber();
		List<UnitBase> targets = new List<UnitBase>();
		// Regen is applied to the owner for skill_base_time, with a per-status value of HP ×
		// effect / 100. For example, HP 2000 with effect 5 gives 100. Removal does nothing, so the
		// status is left to expire on its own.
		if( !removeFlag)
		{
			// 対象者設定
			targets.Add( owner);
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
			// 状態異常付与
			owner.ChangeStatus( UnitBase.e_KindUnitStatus.Regen, UnitBase.e_KindUnitStatusSub.None,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)owner.GetHp() * ((float)skill.m_EnemySkillEffect / 100f), 0);
		}
	}

	/// <summary>敵スキル発動処理（スキル６）</summary>
	static void Skill6( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		int userManagementNumber = owner.GetUserManagementNumber();
		if( !removeFlag)
		{

			// 対象取得
			List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0);

			// One roll from 0 to 99 is drawn per activation and shared by every target, so all
			// targets face the same roll against their own resistance.
			int rate = UnityEngine.Random.Range( 0, 100);
			foreach( UnitBase target in targets)
			{
				// Targets with InvalidPoison active are skipped entirely, but they still receive
				// the visual effect because PlayEffect gets the full target list.
				if( !target.CheckActiveStatus( UnitBase.e_KindUnitStatus.InvalidPoison))
				{
					// 毒沼確率低下スキル確認
					List<float> downProb = QuestAbility.CalcAbilityParam( target, UnitBase.e_KindUnitStatus.PoisonDownProb, 13);
					// downProb[0] is read directly, so CalcAbilityParam is expected to return at
					// least one value.
					int prob = UnitActionController.ToRoundUp( downProb[0]);
					if( prob != 0)
					{
						// With a non-zero resistance, poison lands only when the shared roll
						// exceeds it. For example, resistance 30 lets rolls 31–99 through, which
						// is 69 of 100. With resistance 0 the else branch always applies poison,
						// so a resistance of 0 means the status is guaranteed.
						if( prob < rate)
						{
							// 状態異常付与
							target.ChangeStatus( UnitBase.e_KindUnitStatus.Poison, UnitBase.e_KindUnitStatusSub.None,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)target.GetHp() * ((float)skill.m_EnemySkillEffect / 100f), 0);
						}
					}
					else
					{
						// 状態異常付与
						target.ChangeStatus( UnitBase.e_KindUnitStatus.Poison, UnitBase.e_KindUnitStatusSub.None,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)target.GetHp() * ((float)skill.m_EnemySkillEffect / 100f), 0);
					}
				}

			}
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
	}

	/// <summary>敵スキル発動処理（スキル７）</summary>
	static void Skill7( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// The self attack buff is stored as MulESkill with the raw percentage, which CalcParam
		// code 2 later turns into a ratio (for example 150 becomes ×1.5). Removal does nothing
		// here.
		int userManagementNumber = owner.GetUserManagementNumber();
		List<UnitBase> targets = new List<UnitBase>();
		if( !removeFlag)
		{
			// 対象者設定
			targets.Add( owner);
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
			// 状態異常付与
			owner.ChangeStatus( UnitBase.e_KindUnitStatus.AtkUp, UnitBase.e_KindUnitStatusSub.MulESkill,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
		}
	}

	/// <summary>敵スキル発動処理（スキル８）</summary>
	static void Skill8( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// This matches Skill7 but for DefUp: the raw percentage is stored under MulESkill and left
		// to expire after skill_base_time.
		int userManagementNumber = owner.GetUserManagementNumber();
		List<UnitBase> targets = new List<UnitBase>();
		if( !removeFlag)
		{
			// 対象者設定
			targets.Add( owner);
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
			// 状態異常付与
			owner.ChangeStatus( UnitBase.e_KindUnitStatus.DefUp, UnitBase.e_KindUnitStatusSub.MulESkill,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
		}
	}

	/// <summary>敵スキル発動処理（スキル９）</summary>
	static void Skill9( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// The speed buff is stored as AddESkill, so CalcParam code 1 adds the raw effect value to
		// the other additive entries instead of multiplying.
		int userManagementNumber = owner.GetUserManagementNumber();
		List<UnitBase> targets = new List<UnitBase>();
		if( !removeFlag)
		{
			// 対象者設定
			targets.Add( owner);
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
			// 状態異常付与
			owner.ChangeStatus( UnitBase.e_KindUnitStatus.ApsUp, UnitBase.e_KindUnitStatusSub.AddESkill,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
		}
	}

	/// <summary>敵スキル発動処理（スキル１０）</summary>
	static void Skill10( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// 対象取得
		List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0);

		// Targets are looked up even on removal, but nothing is reverted, so the debuff lasts
		// until its skill_base_time runs out.
		int userManagementNumber = owner.GetUserManagementNumber();
		if( !removeFlag)
		{

			// As in Skill6, a single 0–99 roll is shared across targets and compared with each
			// target's own resistance to attack-down.
			int rate = UnityEngine.Random.Range( 0, 100);
			foreach( UnitBase target in targets)
			{
				// 攻撃低下確率低下スキル確認
				List<float> downProb = QuestAbility.CalcAbilityParam( target, UnitBase.e_KindUnitStatus.AtkDownProb, 11);
				// The rule is the same as for poison: resistance 0 means guaranteed, otherwise the
				// debuff applies only when the roll is greater than the resistance.
				int prob = UnitActionController.ToRoundUp( downProb[0]);
				if( prob != 0)
				{
					if( prob < rate)
					{
						// 状態異常付与
						target.ChangeStatus( UnitBase.e_KindUnitStatus.AtkDown, UnitBase.e_KindUnitStatusSub.MulESkill,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
					}
				}
				else
				{
					// 状態異常付与
					target.ChangeStatus( UnitBase.e_KindUnitStatus.AtkDown, UnitBase.e_KindUnitStatusSub.MulESkill,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
				}
			}
		}
		// The effect plays for every target that was found, including those that resisted.
		if( !removeFlag)
		{
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
	}
	
	/// <summary>敵スキル発動処理（スキル１１）</summary>
	static void Skill11( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// 対象取得
		List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0);

		int userManagementNumber = owner.GetUserManagementNumber();

		// The roll is drawn even on removal, but it is only used inside the !removeFlag branch
		// below.
		int rate = UnityEngine.Random.Range( 0, 100);
		foreach( UnitBase target in targets)
		{
			if( !removeFlag)
			{
				// 防御低下確率低下スキル確認
				List<float> downProb = QuestAbility.CalcAbilityParam( target, UnitBase.e_KindUnitStatus.DefDownProb, 12);
				int prob = UnitActionController.ToRoundUp( downProb[0]);
				if( prob != 0)
				{
					if( prob < rate)
					{
						// 状態異常付与
						target.ChangeStatus( UnitBase.e_KindUnitStatus.DefDown, UnitBase.e_KindUnitStatusSub.MulESkill,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
					}
				}
				else
				{
					// 状態異常付与
					target.ChangeStatus( UnitBase.e_KindUnitStatus.DefDown, UnitBase.e_KindUnitStatusSub.MulESkill,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
				}
			}
		}
		if( !removeFlag)
		{
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
	}
	
	/// <summary>敵スキル発動処理（スキル１２）</summary>
	static void Skill12( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// 対象取得
		List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0);

		int userManagementNumber = owner.GetUserManagementNumber();
		foreach( UnitBase target in targets)
		{
			if( !removeFlag)
			{
				// An effect of exactly 100 applies nothing, but the effect still plays.
				if( skill.m_EnemySkillEffect < 100)
				{
					// The value is already converted to a ratio here (for example 80 becomes 0.8),
					// unlike Skill7–11, which pass the raw percentage.
					target.ChangeStatus( UnitBase.e_KindUnitStatus.ApsUp,UnitBase.e_KindUnitStatusSub.MulESkill, false, skill.m_EnemySkill.skill_base_time, userManagementNumber, skill.m_EnemySkillEffect / 100f, 0);
				}
				else if( skill.m_EnemySkillEffect > 100)
				{
					// Values above 100 go to ApsDown, still as a ratio (for example 130 becomes
					// 1.3), under the same MulESkill sub kind.
					target.ChangeStatus( UnitBase.e_KindUnitStatus.ApsDown,UnitBase.e_KindUnitStatusSub.MulESkill, false, skill.m_EnemySkill.skill_base_time, userManagementNumber, skill.m_EnemySkillEffect / 100f, 0);
				}
			}
		}
		if( !removeFlag)
		{
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
	}

	/// <summary>敵スキル発動処理（スキル１３）</summary>
	static void Skill13( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// This skill acts on every unit in Dangans rather than on filtered targets, and it adds a
		// team-wide ChargeAdd status on top.
		int userManagementNumber = owner.GetUserManagementNumber();

		// エフェクト再生
		if( !removeFlag)
		{
			List<UnitBase> effectTargets = new List<UnitBase>();
			// Every Dangan is collected for the effect regardless of whether the effect value
			// causes a status change.
			foreach( UnitBase target in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
			{
				effectTargets.Add( target);
				// 状態異常付与
				if( skill.m_EnemySkillEffect < 100)
				{
					// Effects below 100 give ChargeUp and effects above 100 give ChargeDown, both
					// storing the raw percentage. At exactly 100 only the team status below is
					// applied.
					target.ChangeStatus( UnitBase.e_KindUnitStatus.ChargeUp,UnitBase.e_KindUnitStatusSub.MulESkill, removeFlag, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
				}
				else if( skill.m_EnemySkillEffect > 100)
				{
					target.ChangeStatus( UnitBase.e_KindUnitStatus.ChargeDown,UnitBase.e_KindUnitStatusSub.MulESkill, removeFlag, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
				}
			}

			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( effectTargets);

			// チーム状態異常付与
			SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam( UnitManager.eKindStatusMyTeam.ChargeAdd, skill.m_EnemySkill.skill_base_time, skill.m_EnemySkillEffect, false);
		}
		else
		{
			// チーム状態解除
			SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam( UnitManager.eKindStatusMyTeam.ChargeAdd, skill.m_EnemySkill.skill_base_time, skill.m_EnemySkillEffect, true);
		}
	}

	/// <summary>敵スキル発動処理（スキル１４）</summary>
	static void Skill14( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// On removal only the team SpeedDown status is lifted. The per-Dangan list exists only to
		// show the effect.
		if( !removeFlag)
		{
			List<UnitBase> effectTargets = new List<UnitBase>();
			foreach( UnitBase target in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
			{
				effectTargets.Add( target);
			}

			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( effectTargets);

			// チーム状態異常付与
			SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam( UnitManager.eKindStatusMyTeam.SpeedDown, skill.m_EnemySkill.skill_base_time, skill.m_EnemySkillEffect, false);
		}
		else
		{
			// チーム状態解除
			SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam( UnitManager.eKindStatusMyTeam.SpeedDown, skill.m_EnemySkill.skill_base_time, skill.m_EnemySkillEffect, true);
		}
	}

	/// <summary>敵スキル発動処理（スキル１５：凍結）</summary>
	static void Skill15( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// 対象取得
		List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, true, skill.m_EnemySkillEffect);

		// Targets were capped at the effect value by GetTarget's random trim, so
		// m_EnemySkillEffect sets how many units are hit as well as the value passed to Freeze.
		int userManagementNumber = owner.GetUserManagementNumber();
		// One roll per activation is shared across targets. The gate below checks InvalidPoison,
		// and the resistance read is FreezeDownProb.
		int rate = UnityEngine.Random.Range( 0, 100);
		foreach( UnitBase target in targets)
		{
			if( !removeFlag)
			{
			if( !target.CheckActiveStatus( UnitBase.e_KindUnitStatus.InvalidPoison))
			{
				// 凍結確率低下スキル確認
				List<float> downProb = QuestAbility.CalcAbilityParam( target, UnitBase.e_KindUnitStatus.FreezeDownProb, 14);
				int prob = UnitActionController.ToRoundUp( downProb[0]);
				if( prob != 0)
				{
					if( prob < rate)
					{
						// 状態異常付与
						target.ChangeStatus( UnitBase.e_KindUnitStatus.Freeze, UnitBase.e_KindUnitStatusSub.None,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
					}
				}
				else
				{
					// 状態異常付与
					target.ChangeStatus( UnitBase.e_KindUnitStatus.Freeze, UnitBase.e_KindUnitStatusSub.None,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
				}
			}
			}
		}
		if( !removeFlag)
		{
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
	}

	/// <summary>敵スキル発動処理（スキル１６）</summary>
	static void Skill16( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag, bool validDef = false)
	{
		// Targets are picked by GetTargetWithMaxCheck with skill_base_time as the maximum target
		// count. Walls, Guard and Princess fill the slots before Dangans and enemies.
		if( !removeFlag)
		{
			// 対象取得
			List<UnitBase> targets = GetTargetWithMaxCheck( skill.m_EnemySkill, owner, false, 0, true, (int)skill.m_EnemySkill.skill_base_time);
			
			List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
			foreach( UnitBase target in targets)
			{
				damageTarget.Add( new QuestSkillEffect.DamageInfo( target, skill.m_EnemySkillEffect, validDef));
			}
			
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, false, true);
		}
	}

	/// <summary>敵スキル発動処理（スキル１７）</summary>
	static void Skill17( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag, bool validDef = false)
	{
		// This matches Skill16 in target choice, but the damage is the owner's base attack ×
		// effect / 100, the same for every target.
		if( !removeFlag)
		{
			// 対象取得
			List<UnitBase> targets = GetTargetWithMaxCheck( skill.m_EnemySkill, owner, false, 0, true, (int)skill.m_EnemySkill.skill_base_time);
			
			List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
			foreach( UnitBase target in targets)
			{
				// This is recomputed each iteration but always gives the same value. For example,
				// base attack 300 with effect 200 gives 600.
				float atk = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam( owner) * (skill.m_EnemySkillEffect / 100f);
				int damage = UnitActionController.ToRoundUp( atk);
				damageTarget.Add( new QuestSkillEffect.DamageInfo( target, damage, validDef));
			}
			
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, false, true);
		}
	}

	/// <summary>敵スキル発動処理（スキル１８）</summary>
	static void Skill18( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// The shield is switched on before the effect plays. The empty list means the effect has
		// no unit targets.
		if( !removeFlag)
		{
			List<UnitBase> targets = new List<UnitBase>();
			// The same SkillEffects slot used for activation is switched off on removal, so
			// m_MyNumber must stay the same between the two calls.
			data.SkillEffects[skill.m_MyNumber].ActiveShield( true);
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
		else
		{
			data.SkillEffects[skill.m_MyNumber].ActiveShield( false);
		}
	}

	/// <summary>敵スキル発動処理（スキル１９）</summary>
	static void Skill19( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// Handles codes 19, 28 and 36 the same way as Skill18. Any difference in shield behaviour
		// comes from the shape lookups keyed on the code.
		if( !removeFlag)
		{
			List<UnitBase> targets = new List<UnitBase>();
			data.SkillEffects[skill.m_MyNumber].ActiveShield( true);
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
		else
		{
			data.SkillEffects[skill.m_MyNumber].ActiveShield( false);
		}
	}

	/// <summary>敵スキル発動処理（スキル２０）</summary>
	static void Skill20( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// Handles codes 20, 29 and 37. Turning the shield on and off is the same as in Skill18.
		if( !removeFlag)
		{
			List<UnitBase> targets = new List<UnitBase>();
			data.SkillEffects[skill.m_MyNumber].ActiveShield( true);
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
		else
		{
			data.SkillEffects[skill.m_MyNumber].ActiveShield( false);
		}
	}

	/// <summary>敵スキル発動処理（スキル２１）</summary>
	static void Skill21( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// Handles codes 21, 30 and 38. Turning the shield on and off is the same as in Skill18.
		if( !removeFlag)
		{
			List<UnitBase> targets = new List<UnitBase>();
			data.SkillEffects[skill.m_MyNumber].ActiveShield( true);
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
		else
		{
			data.SkillEffects[skill.m_MyNumber].ActiveShield( false);
		}
	}

	/// <summary>敵スキル発動処理（スキル２２）</summary>
	static void Skill22( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// allFlag true skips the code filters and takes only Walls, Guard and Princess that are
		// not down. Dangans and enemies are never hit here.
		if( !removeFlag)
		{
			// 対象取得
			List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0, true);

			List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
			foreach( UnitBase target in targets)
			{
				// The damage is the owner's base attack × effect / 100. The defence flag is always
				// false for this family, whatever the code.
				float atk = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam( owner) * (skill.m_EnemySkillEffect / 100f);
				int damage = UnitActionController.ToRoundUp( atk);
				damageTarget.Add( new QuestSkillEffect.DamageInfo( target, damage, false));
			}

			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, false, true);
			// The shield is raised after the damage effect has been started.
			data.SkillEffects[skill.m_MyNumber].ActiveShield( true);
		}
		else
		{
			data.SkillEffects[skill.m_MyNumber].ActiveShield( false);
		}
	}

	/// <summary>敵スキル発動処理（スキル２３）</summary>
	static void Skill23( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// This matches Skill22: damage to non-down Walls, Guard and Princess, then the shield,
		// which is lowered on removal.
		if( !removeFlag)
		{
			// 対象取得
			List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0, true);
			
			List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
			foreach( UnitBase target in targets)
			{
				float atk = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam( owner) * (skill.m_EnemySkillEffect / 100f);
				int damage = UnitActionController.ToRoundUp( atk);
				damageTarget.Add( new QuestSkillEffect.DamageInfo( target, damage, false));
			}
			
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, false, true);
			data.SkillEffects[skill.m_MyNumber].ActiveShield( true);
		}
		else
		{
			data.SkillEffects[skill.m_MyNumber].ActiveShield( false);
		}
	}

	/// <summary>敵スキル発動処理（スキル２４）</summary>
	static void Skill24( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// This matches Skill22 for codes 24, 33 and 41.
		if( !removeFlag)
		{
			// 対象取得
			List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0, true);
			
			List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
			foreach( UnitBase target in targets)
			{
				float atk = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam( owner) * (skill.m_EnemySkillEffect / 100f);
				int damage = UnitActionController.ToRoundUp( atk);
				damageTarget.Add( new QuestSkillEffect.DamageInfo( target, damage, false));
			}
			
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, false, true);
			data.SkillEffects[skill.m_MyNumber].ActiveShield( true);
		}
		else
		{
			data.SkillEffects[skill.m_MyNumber].ActiveShield( false);
		}
	}

	/// <summary>敵スキル発動処理（スキル２５）</summary>
	static void Skill25( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// This matches Skill22 for codes 25, 34 and 42.
		if( !removeFlag)
		{
			// 対象取得
			List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0, true);
			
			List<QuestSkillEffect.DamageInfo> damageTarget = new List<QuestSkillEffect.DamageInfo>();
			foreach( UnitBase target in targets)
			{
				float atk = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam( owner) * (skill.m_EnemySkillEffect / 100f);
				int damage = UnitActionController.ToRoundUp( atk);
				damageTarget.Add( new QuestSkillEffect.DamageInfo( target, damage, false));
			}
			
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffectWithDamage( damageTarget, false, true);
			data.SkillEffects[skill.m_MyNumber].ActiveShield( true);
		}
		else
		{
			data.SkillEffects[skill.m_MyNumber].ActiveShield( false);
		}
	}

	/// <summary>敵スキル発動処理（スキル２６）</summary>
	static void Skill26( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// 対象取得
		List<UnitBase> targets = GetTarget( skill.m_EnemySkill, owner, false, 0, false, 0);

		// CareDown is applied to each filtered target with no resistance roll. Removal only looks
		// targets up and reverts nothing.
		int userManagementNumber = owner.GetUserManagementNumber();
		foreach( UnitBase target in targets)
		{
			if( !removeFlag)
			{
				// 状態異常付与
				target.ChangeStatus( UnitBase.e_KindUnitStatus.CareDown, UnitBase.e_KindUnitStatusSub.MulESkill,  false, skill.m_EnemySkill.skill_base_time, userManagementNumber, (float)skill.m_EnemySkillEffect, 0);
			}
		}

		if( !removeFlag)
		{
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
		}
	}
	
	/// <summary>敵スキル発動処理（スキル４７）リアクションシールド</summary>
	static void Skill47( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// This toggles the boss's own shield list instead of a SkillEffects shield, so data.MyObj
		// must be a UnitBossEnemy when this code is used.
		if( !removeFlag)
		{
			List<UnitBase> targets = new List<UnitBase>();
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
			( data.MyObj as UnitBossEnemy).ActiveShieldList( true);
		}
		else
		{
			// シールド解除
			( data.MyObj as UnitBossEnemy).ActiveShieldList( false);
		}
	}
	
	/// <summary>敵スキル発動処理（スキル４８）ドアシールド</summary>
	static void Skill48( DataEnemy.EnemySkillParams skill, UnitEnemy owner, DataEnemy data, bool removeFlag)
	{
		// This is the same as Skill47. The two codes differ only in GetReaction, where 47 gives
		// Reflect and 48 gives Lapse.
		if( !removeFlag)
		{
			List<UnitBase> targets = new List<UnitBase>();
			// エフェクト再生
			data.SkillEffects[skill.m_MyNumber].PlayEffect( targets);
			( data.MyObj as UnitBossEnemy).ActiveShieldList( true);
		}
		else
		{
			// シールド解除
			( data.MyObj as UnitBossEnemy).ActiveShieldList( false);
		}
	}
	
	/// <summary>
	/// シールドが必要なスキルか確認
	/// </summary>
	public static bool IsNeedShield( DataEnemy.EnemySkillParams skill)
	{
		// This is true for every code that reaches a shield handler (18–25, 27–42, 47, 48) and
		// false for all others.
		switch( skill.m_EnemySkill.enemy_skill_cd)
		{
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 27:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
		case 35:
		case 36:
		case 37:
		case 38:
		case 39:
		case 40:
		case 41:
		case 42:
		case 47:
		case 48:
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 移動方法取得
	/// </summary>
	public static ShieldMain.eKindMoveType GetMoveType( DataEnemy.EnemySkillParams skill)
	{
		// Within each group the first, third, fifth and seventh codes give Simple and the others
		// give Door, as do 47 and 48. Unknown codes also fall back to Simple.
		switch( skill.m_EnemySkill.enemy_skill_cd)
		{
		case 18:
		case 20:
		case 22:
		case 24:
			return ShieldMain.eKindMoveType.Simple;
		case 19:
		case 21:
		case 23:
		case 25:
			return ShieldMain.eKindMoveType.Door;
		case 27:
		case 29:
		case 31:
		case 33:
			return ShieldMain.eKindMoveType.Simple;
		case 28:
		case 30:
		case 32:
		case 34:
			return ShieldMain.eKindMoveType.Door;
		case 35:
		case 37:
		case 39:
		case 41:
			return ShieldMain.eKindMoveType.Simple;
		case 36:
		case 38:
		case 40:
		case 42:
			return ShieldMain.eKindMoveType.Door;
		case 47:
		case 48:
			return ShieldMain.eKindMoveType.Simple;
			default:
				return ShieldMain.eKindMoveType.Simple;
		}
	}

	/// <summary>
	/// リアクション判定取得
	/// </summary>
	public static ShieldMain.eKindReaction GetReaction( DataEnemy.EnemySkillParams skill)
	{
		// Reflect or Lapse alternates in pairs within each group of eight codes. 47 gives Reflect,
		// 48 gives Lapse, and unknown codes default to Reflect.
		switch( skill.m_EnemySkill.enemy_skill_cd)
		{
		case 18:
		case 19:
		case 22:
		case 23:
			return ShieldMain.eKindReaction.Reflect;
		case 20:
		case 21:
		case 24:
		case 25:
			return ShieldMain.eKindReaction.Lapse;
		case 27:
		case 28:
		case 31:
		case 32:
			return ShieldMain.eKindReaction.Reflect;
		case 29:
		case 30:
		case 33:
		case 34:
			return ShieldMain.eKindReaction.Lapse;
		case 35:
		case 36:
		case 39:
		case 40:
			return ShieldMain.eKindReaction.Reflect;
		case 37:
		case 38:
		case 41:
		case 42:
			return ShieldMain.eKindReaction.Lapse;
		case 47:
			return ShieldMain.eKindReaction.Reflect;
		case 48:
			return ShieldMain.eKindReaction.Lapse;
		}
		return ShieldMain.eKindReaction.Reflect;
	}
	
	/// <summary>
	/// シールド枚数取得
	/// </summary>
	public static int GetShieldCnt( DataEnemy.EnemySkillParams skill)
	{
		// Codes that map to Door return 2 and those that map to Simple return 1, including 47, 48
		// and unknown codes.
		switch( skill.m_EnemySkill.enemy_skill_cd)
		{
		case 18:
		case 20:
		case 22:
		case 24:
			return 1;
		case 19:
		case 21:
		case 23:
		case 25:
			return 2;
		case 27:
		case 29:
		case 31:
		case 33:
			return 1;
		case 28:
		case 30:
		case 32:
		case 34:
			return 2;
		case 35:
		case 37:
		case 39:
		case 41:
			return 1;
		case 36:
		case 38:
		case 40:
		case 42:
			return 2;
		case 47:
		case 48:
			return 1;
		}
		return 1;
	}
	
	/// <summary>
	/// シールドスピード取得
	/// </summary>
	public static float GetShieldSpeed( DataEnemy.EnemySkillParams skill)
	{
		// Speed depends only on the group: 18–25 give 1, 27–34 give 1.5 and 35–42 give 2. The boss
		// codes 47 and 48 give 0, and unknown codes fall back to 2.
		switch( skill.m_EnemySkill.enemy_skill_cd)
		{
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
			return 1f;
		case 27:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
			return 1.5f;
		case 35:
		case 36:
		case 37:
		case 38:
		case 39:
		case 40:
		case 41:
		case 42:
			return 2f;
		case 47:
		case 48:
			return 0;
		}
		return 2f;
	}
	
	/// <summary>対象ユニット設定</summary>
	static List<UnitBase> GetTarget( MasterEnemySkill.MasterEnemySkillData master, UnitEnemy owner, bool areaCheck, int range, bool maxCheck, int max, bool allFlag = false)
	{
		// Candidates are appended in a fixed order: Walls, Guard, Princess, Dangans, then the boss
		// and its children or the normal enemies. The later random trim removes from this combined
		// list.
		List<UnitBase> targets = new List<UnitBase>();
		// Each filter field is a comma-separated list of integer codes, which CheckTarget parses
		// entry by entry.
		string[] cds_unit = master.unit_cds.Split( ',');
		string[] cds_unitbreed = master.unit_breed_cds.Split( ',');
		string[] cds_unitsex = master.unit_sex_cds.Split( ',');
		string[] cds_shottype = master.unit_shot_cds.Split( ',');
		// When areaCheck is false, the area test still runs but its result is ignored, because of
		// the || !areaCheck condition.
		foreach( UnitBase target in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
		{
			// 敵スキルターゲット確認
			if( !allFlag)
			{
				bool targetable = CheckTarget( target, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
				if( targetable)
				{
					bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, target);
					if( areaTargetable || !areaCheck )
					{
						targets.Add( target);
					}
				}
			}
			else
			{
				// In allFlag mode the code filters are skipped and only the down check decides,
				// for Walls, Guard and Princess alone.
				if( !target.CheckDownOrDownAnim( false))
				{
					targets.Add( target);
				}
			}
		}

		// Guard and Princess are single units, so each is checked once rather than looped over.
		if( !allFlag)
		{
			// 敵スキルターゲット確認
			bool targetable = CheckTarget( SingletonMonoBehaviour<UnitManager>.Instance.Guard, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
			if( targetable)
			{
				bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, SingletonMonoBehaviour<UnitManager>.Instance.Guard);
				if( areaTargetable || !areaCheck )
				{
					targets.Add( SingletonMonoBehaviour<UnitManager>.Instance.Guard);
				}
			}
		}
		else
		{
			if( !SingletonMonoBehaviour<UnitManager>.Instance.Guard.CheckDownOrDownAnim( false))
			{
				targets.Add( SingletonMonoBehaviour<UnitManager>.Instance.Guard);
			}
		}

		if( !allFlag)
		{
			// 敵スキルターゲット確認
			bool targetable = CheckTarget( SingletonMonoBehaviour<UnitManager>.Instance.Princess, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
			if( targetable)
			{
				bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, SingletonMonoBehaviour<UnitManager>.Instance.Princess);
				if( areaTargetable || !areaCheck )
				{
					targets.Add( SingletonMonoBehaviour<UnitManager>.Instance.Princess);
				}
			}
		}
		else
		{
			if( !SingletonMonoBehaviour<UnitManager>.Instance.Princess.CheckDownOrDownAnim( false))
			{
				targets.Add( SingletonMonoBehaviour<UnitManager>.Instance.Princess);
			}
		}

		// Dangans are only considered when allFlag is false.
		if( !allFlag)
		{
			foreach( UnitBase target in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
			{
				// 敵スキルターゲット確認
				bool targetable = CheckTarget( target, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
				if( targetable)
				{
					bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, target);
					if( areaTargetable || !areaCheck )
					{
						targets.Add( target);
					}
				}
			}
		}

		// Enemies are only considered when allFlag is false, and the pool depends on the current
		// battle phase.
		if( !allFlag)
		{
			List<UnitEnemy> enemys = new List<UnitEnemy>();
			// Any other BattleTask leaves the list empty, so no enemies are added.
			switch( SingletonMonoBehaviour<QuestMain>.Instance.BattleTask)
			{
			case QuestConstants.eKindQuestBattleTask.Normal:
				enemys = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys;
				break;
			// In a boss phase the boss itself is checked before its children, so it comes ahead of
			// them in the list.
			case QuestConstants.eKindQuestBattleTask.Boss:
				// 敵スキルターゲット確認
				enemys = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossChildEnemys;
				bool bossTargetable = CheckTarget( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
				if( bossTargetable)
				{
					bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
					if( areaTargetable || !areaCheck )
					{
						targets.Add( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
					}
				}
				break;
			case QuestConstants.eKindQuestBattleTask.RareBoss:
				// 敵スキルターゲット確認
				enemys = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossChildEnemys;
				bool bossTargetable1 = CheckTarget( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
				if( bossTargetable1)
				{
					bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
					if( areaTargetable || !areaCheck )
					{
						targets.Add( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
					}
				}
				break;
			}
			foreach( UnitBase target in enemys)
			{
				bool targetable = CheckTarget( target, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
				if( targetable)
				{
					bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, target);
					if( areaTargetable || !areaCheck )
					{
						targets.Add( target);
					}
				}
			}
		}

		// With maxCheck, extra entries are removed at random until max remain. With fewer
		// candidates the list is returned unchanged.
		if( maxCheck)
		{
			return GetRandomTargets( targets, max);
		}
		return targets;
	}

	/// <summary>対象ユニット設定</summary>
	static List<UnitBase> GetTargetWithMaxCheck( MasterEnemySkill.MasterEnemySkillData master, UnitEnemy owner, bool areaCheck, int range, bool maxCheck, int max)
	{
		// Builds targets up to max, giving priority first to Walls, Guard and Princess and then
		// filling any remaining slots with Dangans and enemies in list order.
		List<UnitBase> targets = new List<UnitBase>();
		List<UnitBase> maxTargets = new List<UnitBase>();
		string[] cds_unit = master.unit_cds.Split( ',');
		string[] cds_unitbreed = master.unit_breed_cds.Split( ',');
		string[] cds_unitsex = master.unit_sex_cds.Split( ',');
		string[] cds_shottype = master.unit_shot_cds.Split( ',');
		foreach( UnitBase target in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
		{
			// 敵スキルターゲット確認
			bool targetable = CheckTarget( target, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
			if( targetable)
			{
				bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, target);
				if( areaTargetable || !areaCheck )
				{
					targets.Add( target);
				}
			}
		}

		// Guard and Princess are only added while the count is below max. For example, with max 3
		// and 2 walls, Guard makes 3 and Princess is skipped.
		if( targets.Count < max)
		{
			if( CheckTarget( SingletonMonoBehaviour<UnitManager>.Instance.Guard, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype))
			{
				if( QuestHitAreaFactory.CheckTargetArea( range, owner, SingletonMonoBehaviour<UnitManager>.Instance.Guard) || !areaCheck )
				{
					targets.Add( SingletonMonoBehaviour<UnitManager>.Instance.Guard);
				}
			}
		}

		if( targets.Count < max)
		{
			// 敵スキルターゲット確認
			bool targetable = CheckTarget( SingletonMonoBehaviour<UnitManager>.Instance.Princess, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
			if( targetable)
			{
				bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, SingletonMonoBehaviour<UnitManager>.Instance.Princess);
				if( areaTargetable || !areaCheck )
				{
					targets.Add( SingletonMonoBehaviour<UnitManager>.Instance.Princess);
				}
			}
		}

		//最大数を超えた場合
		targets = QuestUtil.GetRandomTargets( targets);
		// The priority group is shuffled before the first max entries are taken. For example, with
		// max 3 and 4 walls, 3 walls are chosen at random and Guard and Princess are never
		// considered.
		for(int i = 0; i < targets.Count; i++)
		{
			if( maxTargets.Count < max)maxTargets.Add( targets[i]);
		}

		// Dangans fill leftover slots in list order, without shuffling.
		foreach( UnitBase target in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
		{
			// 敵スキルターゲット確認
			bool targetable = CheckTarget( target, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
			if( targetable)
			{
				bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, target);
				if( areaTargetable || !areaCheck )
				{
					if( maxTargets.Count < max)maxTargets.Add( target);
				}
			}
		}

		// As in GetTarget, enemies come from the pool for the battle phase, and the boss is
		// offered before its children.
		List<UnitEnemy> enemys = new List<UnitEnemy>();
		switch( SingletonMonoBehaviour<QuestMain>.Instance.BattleTask)
		{
		case QuestConstants.eKindQuestBattleTask.Normal:
			enemys = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys;
			break;
		case QuestConstants.eKindQuestBattleTask.Boss:
			// 敵スキルターゲット確認
			enemys = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossChildEnemys;
			bool bossTargetable = CheckTarget( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
			if( bossTargetable)
			{
				bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
				if( areaTargetable || !areaCheck )
				{
					if( maxTargets.Count < max)maxTargets.Add( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
				}
			}
			break;
		case QuestConstants.eKindQuestBattleTask.RareBoss:
			// 敵スキルターゲット確認
			enemys = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossChildEnemys;
			bool bossTargetable1 = CheckTarget( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
			if( bossTargetable1)
			{
				bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
				if( areaTargetable || !areaCheck )
				{
					if( maxTargets.Count < max)maxTargets.Add( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
				}
			}
			break;
		}
		foreach( UnitBase target in enemys)
		{
			// 敵スキルターゲット確認
			bool targetable = CheckTarget( target, owner, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype);
			if( targetable)
			{
				bool areaTargetable = QuestHitAreaFactory.CheckTargetArea( range, owner, target);
				if( areaTargetable || !areaCheck )
				{
					if( maxTargets.Count < max)maxTargets.Add( target);
				}
			}
		}

		// maxTargets never exceeds max by this point, so the random trim leaves it unchanged.
		if( maxCheck)
		{
			return GetRandomTargets( maxTargets, max);
		}
		return maxTargets;
	}

	/// <summary>ランダム設定</summary>
	static List<UnitBase> GetRandomTargets( List<UnitBase> targets, int targetCnt)
	{
		// This trims the given list in place and returns the same list. The surviving entries keep
		// their relative order.
		int removeCnt = targets.Count - targetCnt;
		if( removeCnt > 0)
		{
			// Each pass removes one random index until exactly targetCnt remain. For example, 5
			// candidates with targetCnt 3 take two removals.
			while( targetCnt < targets.Count)
			{
				// UnityEngine.Random.Range with int arguments excludes the upper bound, so every
				// index from 0 to Count−1 can be picked.
				int random = UnityEngine.Random.Range( 0, targets.Count);
				targets.RemoveAt( random);
			}
		}
		
		return targets;
	}

	/// <summary>敵スキル対象確認</summary>
	static bool CheckTarget( UnitBase user, UnitBase owner, string[] targetUnit, string[] targetBreed, string[] targetSex, string[] targetShot)
	{
		// The four categories are checked in sequence, and each stage runs only if the previous
		// one matched. Within a category any one code is enough, but all four categories must
		// match.
		bool isTrue = false;
		bool unitTrue = false;
		bool breedTrue = false;
		bool sexTrue = false;
		// Units whose task is Down never match, whatever the codes.
		if( user.Task != UnitBase.e_KindTask.Down)
		{
			// UnitType(種族）を確認
			for( int i = 0; i < targetUnit.Length; i++)
			{
				// Empty entries, as left by a field with no codes or a trailing comma, are
				// skipped. A category with no codes therefore never matches and rejects every
				// unit. int.Parse is called on each remaining entry, so each must be numeric.
				if( targetUnit[i].Length > 0 && targetUnit[i] != string.Empty && targetUnit[i] != null)
				{
					// Code 0 is a wildcard, a code equal to the unit's MyStanding matches that
					// standing, and code 6 also matches any BossEnemy.
					if( int.Parse( targetUnit[i]) == 0 || (int)user.MyStanding == int.Parse( targetUnit[i]) ||
					    ( int.Parse( targetUnit[i]) == 6 && user.MyStanding == UnitData.eKindStanding.BossEnemy))
					{
						unitTrue = true;
					}
					else if( int.Parse( targetUnit[i]) == 5 && user.MyStanding == owner.MyStanding && user.MyNumber == owner.MyNumber)
					{
						// Code 5 matches only the owner itself, meaning the same standing and the
						// same number.
						unitTrue = true;
					}
				}
			}
			
			// Breed uses the same rules, with 0 as a wildcard or an exact match on BreedType.
			if( unitTrue)
			{
				// AttrType（属性）を確認
				for( int i = 0; i < targetBreed.Length; i++)
				{
					if( targetBreed[i].Length > 0 && targetBreed[i] != string.Empty && targetBreed[i] != null)
					{
						if( int.Parse( targetBreed[i]) == 0 || (int)user.UnitData.Data.BreedType == int.Parse( targetBreed[i]))
						{
							breedTrue = true;
						}
					}
				}
			}

			if( breedTrue)
			{
				// Gender（性別）を確認
				for( int i = 0; i < targetSex.Length; i++)
				{
					if( targetSex[i].Length > 0 && targetSex[i] != string.Empty && targetSex[i] != null)
					{
						if( int.Parse( targetSex[i]) == 0 || user.UnitData.Data.SexCd == int.Parse( targetSex[i]))
						{
							sexTrue = true;
						}
					}
				}
			}

			if( sexTrue)
			{
				// ShotType（射撃タイプ）を確認
				for( int i = 0; i < targetShot.Length; i++)
				{
					if( targetShot[i].Length > 0 && targetShot[i] != string.Empty && targetShot[i] != null)
					{
						// The shot type is compared with UnitData.Type, and 0 is again a wildcard.
						// Only this last stage sets the result.
						if( int.Parse( targetShot[i]) == 0 || user.UnitData.Type == int.Parse( targetShot[i]))
						{
							isTrue = true;
						}
					}
				}
			}
		}

		return isTrue;
	}

	/// <summary>
	/// 敵スキル削除対象確認
	/// </summary>
	/// <returns>戻り値 FALSE : 削除無し、TRUE : 削除有り。</returns>
	public static bool CheckNeedRemoveSkill( DataEnemy.EnemySkillParams skill)
	{
		// These codes return false and all others return true. That includes 43–46, even though
		// they reuse the Skill1, 2, 16 and 17 handlers.
		if( skill.m_EnemySkill.enemy_skill_cd == 1 || skill.m_EnemySkill.enemy_skill_cd == 2 ||	// 通常弾率/攻撃力アップ
			skill.m_EnemySkill.enemy_skill_cd == 3 || skill.m_EnemySkill.enemy_skill_cd == 4 || // 被ダメUP/回復DOWN
		    skill.m_EnemySkill.enemy_skill_cd == 16 || skill.m_EnemySkill.enemy_skill_cd == 17)	// 範囲攻撃
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 敵スキル実行条件確認
	/// </summary>
	/// <returns>戻り値 FALSE : 条件見命、TRUE : 条件良し。</returns>
	public static bool CheckCondition( UnitEnemy owner, DataEnemy.EnemySkillParams skill, UnitBase user = null)
	{
		// A skill that is null, fails the rate roll or has an unknown condition code yields false.
		bool result = false;
		if( skill != null)
		{
			// 発動確率判定
			int rnd = UnityEngine.Random.Range(0,10000);
			// The roll runs from 0 to 9999, so m_EnemySkillRate is in hundredths of a percent. For
			// example, 2500 fires on 2500 of 10000 rolls.
			if( rnd < skill.m_EnemySkillRate)
			{
				// 発動条件判定
				switch( skill.m_EnemySkill.exec_condition_cd)
				{
				case 0:
					result = true;
					break;
				case 1:
					if( skill != null)
					{
							// Condition 1 draws a second roll from 0 to 99 and compares it with
							// the same m_EnemySkillRate, so it passes only if both rolls come in
							// under the rate.
							int conditionRnd = UnityEngine.Random.Range( 0, 100);
							if( conditionRnd < skill.m_EnemySkillRate)
							{
								result = true;
							}
							else
							{
								result = false;
							}
					}
					else
					{
						result = false;
					}
					break;
				case 2:
					// This is HP minus HpRest, compared with exec_condition percent of HP after
					// both values are truncated to int. For example, HP 1000, HpRest 300 and
					// condition 50 give 700 ≥ 500, so it passes.
					float nowHp = owner.GetHp() - owner.HpRest;
					float needHp = owner.GetHp() * (skill.m_EnemySkill.exec_condition/100f);
					if( (int)nowHp >= (int)needHp)
					{
						result = true;
					}
					else
					{
						result = false;
					}
					break;
				case 3:
					// This is the same arithmetic as case 2 with the comparison reversed. For
					// example, 700 ≤ 500 fails.
					float nowHp1 = owner.GetHp() - owner.HpRest;
					float needHp1 = owner.GetHp() * (skill.m_EnemySkill.exec_condition/100f);
					if( (int)nowHp1 <= (int)needHp1)
					{
						result = true;
					}
					else
					{
						result = false;
					}
					break;
				case 4:
					// Cases 4 and 5 compare the quest-wide DanganTotalFireCnt with the threshold,
					// using ≥ and ≤ respectively.
					if( SingletonMonoBehaviour<QuestMain>.Instance.DanganTotalFireCnt >= skill.m_EnemySkill.exec_condition)
					{
						result = true;
					}
					else
					{
						result = false;
					}
					break;
				case 5:
					if( SingletonMonoBehaviour<QuestMain>.Instance.DanganTotalFireCnt <= skill.m_EnemySkill.exec_condition)
					{
						result = true;
					}
					else
					{
						result = false;
					}
					break;
				// Cases 6–12 apply only to Enemy or BossEnemy standings, and any other standing
				// yields false.
				case 6:
					if( owner.MyStanding == UnitData.eKindStanding.BossEnemy || owner.MyStanding == UnitData.eKindStanding.Enemy)
					{
						DataEnemy enemy = owner.UnitData as DataEnemy;
						if( enemy.EnemyShockCnt >= skill.m_EnemySkill.exec_condition)
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
					break;
				// Cases 7 and 8 need the 5 s or 10 s hit count to reach the threshold. Cases 10–12
				// need the 5 s, 10 s or 15 s count to stay below it.
				case 7:
					if( owner.MyStanding == UnitData.eKindStanding.BossEnemy || owner.MyStanding == UnitData.eKindStanding.Enemy)
					{
						if( owner.HitDangan5sCnt >= skill.m_EnemySkill.exec_condition)
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
					break;
				case 8:
					if( owner.MyStanding == UnitData.eKindStanding.BossEnemy || owner.MyStanding == UnitData.eKindStanding.Enemy)
					{
						if( owner.HitDangan10sCnt >= skill.m_EnemySkill.exec_condition)
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
					break;
				// This passes only if the owner's previously executed skill equals exec_condition.
				case 9:
					if( owner.MyStanding == UnitData.eKindStanding.BossEnemy || owner.MyStanding == UnitData.eKindStanding.Enemy)
					{
						if( owner.PreExecSkill == skill.m_EnemySkill.exec_condition)
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
					break;
				case 10:
					if( owner.MyStanding == UnitData.eKindStanding.BossEnemy || owner.MyStanding == UnitData.eKindStanding.Enemy)
					{
						if( owner.HitDangan5sCnt < skill.m_EnemySkill.exec_condition)
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
					break;
				case 11:
					if( owner.MyStanding == UnitData.eKindStanding.BossEnemy || owner.MyStanding == UnitData.eKindStanding.Enemy)
					{
						if( owner.HitDangan10sCnt < skill.m_EnemySkill.exec_condition)
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
					break;
				case 12:
					if( owner.MyStanding == UnitData.eKindStanding.BossEnemy || owner.MyStanding == UnitData.eKindStanding.Enemy)
					{
						if( owner.HitDangan15sCnt < skill.m_EnemySkill.exec_condition)
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
					break;
				// This is a rising percentage gate kept in DataEnemy.HpPecent. It passes once the
				// measured percentage reaches the gate, then moves the gate up.
				case 13:
					if( owner.MyStanding == UnitData.eKindStanding.BossEnemy || owner.MyStanding == UnitData.eKindStanding.Enemy)
					{
						DataEnemy enemy = owner.UnitData as DataEnemy;
						// A gate of 0 is treated as unset and is seeded with exec_condition on
						// first use.
						if( enemy.HpPecent == 0)
						{
							enemy.HpPecent = skill.m_EnemySkill.exec_condition;
						}
						// The percentage is HpRest relative to HP. Cases 2 and 3 use HP minus
						// HpRest instead.
						float nowHp3 = owner.HpRest / owner.GetHp() * 100f;
						float rate = 0;
						// レイド時だけ回復する
						if( SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
						{
							// In a raid boss battle, the share given by (HP − NowHp) / HP × 100 is
							// subtracted from the percentage before it is compared with the gate.
							rate = ( owner.GetHp() - owner.NowHp) / owner.GetHp() * 100;
							nowHp3 -= rate;
						}
						if( nowHp3 >= enemy.HpPecent)
						{
							// The new gate is the next step of exec_condition above the truncated
							// percentage. For example, with an integer condition of 20 and a
							// percentage of 47, it becomes 20 × 2 + 20 = 60, so the gate fires
							// once per step.
							enemy.HpPecent = skill.m_EnemySkill.exec_condition * ((int)nowHp3 / skill.m_EnemySkill.exec_condition) + skill.m_EnemySkill.exec_condition;
							result = true;
						}
						else
						{
							result = false;
						}
					}
					break;
				case 14:
					if( owner.MyStanding == UnitData.eKindStanding.BossEnemy || owner.MyStanding == UnitData.eKindStanding.Enemy)
					{
						DataEnemy enemy = owner.UnitData as DataEnemy;
						if( enemy.EnemyShockCnt2 >= skill.m_EnemySkill.exec_condition)
						{
							// The counter is reset when the condition passes, so each firing uses
							// up the accumulated count.
							enemy.EnemyShockCnt2 = 0;
							result = true;
						}
						else
						{
							result = false;
						}
					}
					break;
				}
			}
			else
			{
				// A failed rate roll returns immediately, without checking the condition code.
				return false;
			}
		}
		else
		{
			return false;
		}
		return result;
	}

	/// <summary>
	/// スキル対象確認
	/// </summary>
	private static int CheckSkillTarget( UnitBase checkUnit, int cds)
	{
		// Sums the matching ability values of every Wall, then adds the Guard's value doubled. For
		// example, walls giving 10 and a guard giving 5 return 10 + 5 × 2 = 20.
		int result = 0;
		foreach( UnitBase unit in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
		{
			result += CheckAbilityTarget( unit, checkUnit, cds);
		}
		// The Guard's contribution is weighted by 2 in this sum.
		result += CheckAbilityTarget( SingletonMonoBehaviour<UnitManager>.Instance.Guard, checkUnit, cds) * 2;
		return result;
	}
	
	/// <summary>
	/// アビリティ対象確認
	/// </summary>
	private static int CheckAbilityTarget( UnitBase unit, UnitBase checkUnit, int cds)
	{
		// Adds up the values of the unit's own ability and of its two core abilities whose
		// ability_cds equals cds. A null unit returns 0.
		int result = 0;
		if( unit == null)return result;
		// ユニットアビリティ、コアアビリティを確認
		// ユニットアビリティ
		if( unit.UnitData.Ability != null && unit.UnitData.Ability.ability_cds == cds)
		{
			string[] cds_unit = unit.UnitData.Ability.unit_cds.Split( ',');
			string[] cds_unitbreed = unit.UnitData.Ability.unit_breed_cds.Split( ',');
			string[] cds_unitsex = unit.UnitData.Ability.unit_sex_cds.Split( ',');
			string[] cds_shottype= unit.UnitData.Ability.unit_shot_type_cds.Split( ',');
			if( CheckTarget( unit, checkUnit, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype))
			{
				// The value grows linearly with passive level. For example, init 10, up 2 and
				// level 4 give 10 + 2 × 3 = 16. CheckTarget is called with the unit as the user
				// and checkUnit as the owner.
				result += unit.UnitData.Ability.init_other_effect + unit.UnitData.Ability.up_other_effect * (unit.UnitData.Data.PassiveSkillLevel - 1);
			}
		}
		// コアアビリティ１
		if( unit.UnitData.Data.Core1 != null && unit.UnitData.Data.Core1.SlotCd == 1)
		{
			// Only cores with SlotCd 1 are looked up, using the master entry keyed by SlotId as a
			// string.
			MasterAbility.MasterAbilityData master = MasterAbility.Get( unit.UnitData.Data.Core1.SlotId.ToString());
			if( master.ability_cds == cds)
			{
				string[] cds_unit = master.unit_cds.Split( ',');
				string[] cds_unitbreed = master.unit_breed_cds.Split( ',');
				string[] cds_unitsex = master.unit_sex_cds.Split( ',');
				string[] cds_shottype= master.unit_shot_type_cds.Split( ',');
				if( CheckTarget( unit, checkUnit, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype))
				{
					// Core abilities add their initial value only, with no level scaling.
					result += master.init_other_effect;
				}
			}
		}
		// コアアビリティ２
		if (unit.UnitData.Data.Core2 != null && unit.UnitData.Data.Core2.SlotCd == 1)
		{
			MasterAbility.MasterAbilityData master = MasterAbility.Get( unit.UnitData.Data.Core2.SlotId.ToString());
			if( master.ability_cds == cds)
			{
				string[] cds_unit = master.unit_cds.Split( ',');
				string[] cds_unitbreed = master.unit_breed_cds.Split( ',');
				string[] cds_unitsex = master.unit_sex_cds.Split( ',');
				string[] cds_shottype= master.unit_shot_type_cds.Split( ',');
				if( CheckTarget( unit, checkUnit, cds_unit, cds_unitbreed, cds_unitsex, cds_shottype))
				{
					result += master.init_other_effect;
				}
			}
		}
		
		return result;
	}
}
