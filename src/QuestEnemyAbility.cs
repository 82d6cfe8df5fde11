/*
 * Applies enemy abilities from master data to a unit and works out kill-time multipliers.
 * DoEnemyAbility dispatches on enemy_ability_cd: codes 1 and 2 lower attack or defence, and codes
 * 3 and 4 try to apply poison or freeze behind a resist roll. Codes 5 to 7 do nothing at that
 * point; GetTypeValue and GetBalletTypeValue read them when a kill is scored. Every path that
 * changes a status first passes CheckTarget, which matches the target's type against the
 * comma-separated unit_shot_cds list.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestEnemyAbility {

	public static void DoEnemyAbility(MasterEnemyAbility.MasterEnemyAbilityData ability, UnitEnemy enemy, UnitBase target)
	{
		DataEnemy enemyData = (DataEnemy)enemy.UnitData;
		// Codes outside 1..7 fall through and apply nothing.
		switch (ability.enemy_ability_cd)
		{
			case 1:
				Ability1(ability, enemy, enemyData, target);
				break;
			case 2:
				Ability2(ability, enemy, enemyData, target);
				break;
			case 3:
				Ability3(ability, enemy, enemyData, target);
				break;
			case 4:
				Ability4(ability, enemy, enemyData, target);
				break;
			case 5:
				Ability5(ability, enemy, enemyData, target);
				break;
			case 6:
				Ability6(ability, enemy, enemyData, target);
				break;
			case 7:
				Ability7(ability, enemy, enemyData, target);
				break;
		}
	}

	private static void Ability1(MasterEnemyAbility.MasterEnemyAbilityData ability, UnitEnemy enemy, DataEnemy data, UnitBase target)
	{
		int managementNumber = enemy.GetUserManagementNumber();
		if (CheckTarget(ability, target))
		{
			// This runs only for a target that passes CheckTarget. ability_base_time and effect go
			// straight to ChangeStatus, tagged with the caster's management number.
			target.ChangeStatus(UnitBase.e_KindUnitStatus.AtkDown, UnitBase.e_KindUnitStatusSub.MulESkill, false, ability.ability_base_time, managementNumber, ability.effect);
		}
	}

	private static void Ability2(MasterEnemyAbility.MasterEnemyAbilityData ability, UnitEnemy enemy, DataEnemy data, UnitBase target)
	{
		int managementNumber = enemy.GetUserManagementNumber();
		if (CheckTarget(ability, target))
		{
			target.ChangeStatus(UnitBase.e_KindUnitStatus.DefDown, UnitBase.e_KindUnitStatusSub.MulESkill, false, ability.ability_base_time, managementNumber, ability.effect);
		}
	}

	private static void Ability3(MasterEnemyAbility.MasterEnemyAbilityData ability, UnitEnemy enemy, DataEnemy data, UnitBase target)
	{
		int managementNumber = enemy.GetUserManagementNumber();
		if (CheckTarget(ability, target))
		{
			// Reads the target's poison resist value through CalcAbilityParam and rounds it up to
			// a whole number. Only the first entry of the returned list is used.
			List<float> prob = QuestAbility.CalcAbilityParam(target, UnitBase.e_KindUnitStatus.PoisonDownProb, 13);
			int target_prob = UnitActionController.ToRoundUp(prob[0]);
			// A rounded value of 0 skips the roll entirely, so the poison always applies.
			if(target_prob != 0)
			{
				// Random.Range with ints excludes the upper bound, so roll is 0..99.
				int roll = Random.Range(0, 100);
				// Poison lands only when roll is above target_prob, so target_prob acts as a resist
				// chance. At 30, rolls 31..99 apply it (69%). At 100 or more it never applies.
				if (target_prob < roll)
				{
					// The poison value scales with target.GetHp(): effect 10 on a reading of 5000
					// gives 500.
					target.ChangeStatus(UnitBase.e_KindUnitStatus.Poison, UnitBase.e_KindUnitStatusSub.None, false, ability.ability_base_time, managementNumber, target.GetHp() * (ability.effect / 100f));
				}
			}else
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.Poison, UnitBase.e_KindUnitStatusSub.None, false, ability.ability_base_time, managementNumber, target.GetHp() * (ability.effect / 100f));
			}

		}
	}

	private static void Ability4(MasterEnemyAbility.MasterEnemyAbilityData ability, UnitEnemy enemy, DataEnemy data, UnitBase target)
	{
		int managementNumber = enemy.GetUserManagementNumber();
		if (CheckTarget(ability, target))
		{
			// This uses the same resist roll as Ability3, with the freeze value. Unlike poison,
			// freeze is given the raw effect rather than a share of HP.
			List<float> prob = QuestAbility.CalcAbilityParam(target, UnitBase.e_KindUnitStatus.FreezeDownProb, 14);
			int target_prob = UnitActionController.ToRoundUp(prob[0]);
			if (target_prob != 0)
			{
				int roll = Random.Range(0, 100);
				if (target_prob < roll)
				{
					target.ChangeStatus(UnitBase.e_KindUnitStatus.Freeze, UnitBase.e_KindUnitStatusSub.None, false, ability.ability_base_time, managementNumber, ability.effect);
				}
			}else
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.Freeze, UnitBase.e_KindUnitStatusSub.None, false, ability.ability_base_time, managementNumber, ability.effect);
			}
		}
	}

	private static void Ability5(MasterEnemyAbility.MasterEnemyAbilityData ability, UnitEnemy enemy, DataEnemy data, UnitBase target)
	{
		//※キル時に行う処理のため、ここでは何もコードを記述しない
	}

	private static void Ability6(MasterEnemyAbility.MasterEnemyAbilityData ability, UnitEnemy enemy, DataEnemy data, UnitBase target)
	{
		//※キル時に行う処理のため、ここでは何もコードを記述しない
	}

	private static void Ability7(MasterEnemyAbility.MasterEnemyAbilityData ability, UnitEnemy enemy, DataEnemy data, UnitBase target)
	{
		//※キル時に行う処理のため、ここでは何もコードを記述しない
	}

	/// <summary>
	/// 対象となるユニットの属性に一致しているか判定する
	/// </summary>
	/// <param name="master"></param>
	/// <param name="target"></param>
	/// <returns></returns>
	private static bool CheckTarget(MasterEnemyAbility.MasterEnemyAbilityData master, UnitBase target)
	{
		// Each entry is parsed as an int. An entry of 0 matches any target; any other value must
		// equal target.UnitData.Type. So "0" lets every type pass and "2,3" passes only types 2
		// and 3. A target that is down, or playing its down animation, always fails. A non-numeric
		// entry makes int.Parse throw.
		string[] castTypes = master.unit_shot_cds.Split(',');

		bool flag = false;
		if (!target.CheckDownOrDownAnim()) //対象かつダウンモーションは無し
		{
			for (int i = 0; i < castTypes.Length; i++) {
				if (castTypes [i].Length > 0 && castTypes [i] != string.Empty && castTypes [i] != null) {
					if ((int.Parse (castTypes [i]) == 0) || (target.UnitData.Type == int.Parse (castTypes [i])))
					{
						flag = true;
					}
				}
			}
		}

		return flag;
	}

	/// <summary>
	/// 係数を返す 引数が不正の場合はCl係数を返す
	/// </summary>
	/// <param name="ability"></param>
	/// <param name="meType"></param>
	/// <param name="targetType"></param>
	/// <param name="isScore"></param>
	/// <param name="killUnitMyStandking"></param>
	/// <returns></returns>
	public static int GetTypeValue(MasterEnemyAbility.MasterEnemyAbilityData ability, int meType, int targetType, bool isScore, int killUnitMyStandking)
	{
		// Only codes 5, 6 and 7, the kill-time abilities, can yield anything other than the
		// neutral 1.
		if (ability == null || (ability.enemy_ability_cd != 5 && ability.enemy_ability_cd != 6 && ability.enemy_ability_cd != 7))
		{
			//スコア加算、ポイント加算、ゲージ加算アビリティではないので、Clの1.0固定
			return 1;
		}

		// The bonus applies only when the kill came from a unit whose standing is Dangan.
		if (killUnitMyStandking != (int)UnitData.eKindStanding.Dangan)
		{
			return 1;
		}

		//※ポイントアビリティはスコアで処理
		if (isScore && ability.enemy_ability_cd == 6)
		{
			return 1;
		}

		// This stays 1 when parsing fails or the list is too short, because the empty catch
		// swallows the exception before any assignment.
		int percentage = 1;

		try {

			string[] raises;
			// unit_shot_cds is read as six ints. Indices 0..2 are the non-score values and 3..5
			// the score values, picked per matchup branch below. For example, with
			// "110,100,120,105,100,115", Strike against Technical gives 120 when isScore is false
			// and 115 when it is true.
			raises = ability.unit_shot_cds.Split (',');

			//	弱属性		20% 相性良い 10% 通常時	Cl係数	無、相性悪い ※この順で乗数を入力する
			if ((meType == (int)OokamiConst.eUnitType.Strike && targetType == (int)OokamiConst.eUnitType.Technical) ||
				(meType == (int)OokamiConst.eUnitType.Range && targetType == (int)OokamiConst.eUnitType.Strike) ||
				(meType == (int)OokamiConst.eUnitType.Technical && targetType == (int)OokamiConst.eUnitType.Range) ||
				(meType == (int)OokamiConst.eUnitType.Heal && targetType == (int)OokamiConst.eUnitType.Heal)) {
				if (isScore) {
					percentage = int.Parse (raises [5]);
				} else {
					percentage = int.Parse (raises [2]);
				}
			//	相性良い	10% 相性悪い 5% 通常時	Cl係数	20% 弱属性 ※この順で乗数を入力する
			} else if ((meType == (int)OokamiConst.eUnitType.Range && targetType == (int)OokamiConst.eUnitType.Technical) ||
				(meType == (int)OokamiConst.eUnitType.Strike && targetType == (int)OokamiConst.eUnitType.Range) ||
				(meType == (int)OokamiConst.eUnitType.Technical && targetType == (int)OokamiConst.eUnitType.Strike)) {
				if (isScore) {
					percentage = int.Parse (raises [3]);
				} else {
					percentage = int.Parse (raises [0]);
				}
			//	相性悪い	5% 通常時	Cl係数	無、20% 弱属性 ※この順で乗数を入力する
			} else {
				if (isScore) {
					percentage = int.Parse (raises [4]);
				} else {
					percentage = int.Parse (raises [1]);
				}
			}

		}catch{
		}

		return percentage;
	}

	/// <summary>
	/// キルした際のバレットタイプが対象であるか判定する（ボーナス値を返す）
	/// </summary>
	/// <param name="ability"></param>
	/// <param name="killBulletType"></param>
	/// <param name="killUnitMyStandking"></param>
	/// <returns></returns>
	public static float GetBalletTypeValue(MasterEnemyAbility.MasterEnemyAbilityData ability, int killBulletType, int killUnitMyStandking)
	{
		// Only code 7 grants a bullet bonus, and only for Dangan kills.
		if (ability == null || ability.enemy_ability_cd != 7)
		{
			return 1.0f;
		}

		if (killUnitMyStandking != (int)UnitData.eKindStanding.Dangan)
		{
			return 1.0f;
		}

		float value = 1.0f;
		try {

			// unit_shot_fire_cds lists bullet codes. The first match sets value to effect/100, so
			// effect 150 gives 1.5. With no match, or a parse failure before any match, the value
			// stays 1.0.
			string[] targetBullet = ability.unit_shot_fire_cds.Split (',');
			for (int i = 0; i < targetBullet.Length; i++) {
				
				if (killBulletType == int.Parse (targetBullet [i])) {
					value = ability.effect / 100.0f;
					break;
				}
			}

		}catch{
		}

		return value;
	}
}
