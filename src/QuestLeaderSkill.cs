/*
 * Applies and removes leader skills during a quest battle. DoLeaderSkill looks up one skill record
 * on the owner's data, stores its index in shared static state, and dispatches on leader_skill_cds
 * to one handler per skill code. Each handler picks units with GetTarget (comma-separated
 * attribute filters, an optional area check around the Guard, an optional random cap) or
 * GetTargetEnemy (active, standing enemies only). It then either queues damage and heals through
 * the Guard's skill effect objects or adds status ailments through ChangeStatus.
 * CalcLeaderSkillParam lets other code fold the active leader-skill ailments on a unit into one
 * additive total or one multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public static class QuestLeaderSkill
{
	/// <summary>
	/// Index of the leader skill being resolved. DoLeaderSkill writes it before dispatch, and every
	/// handler reads it to choose which of the Guard's SkillEffects or SkillSubEffects entries
	/// plays. It keeps its last value between calls, and the public setter can overwrite it.
	/// </summary>
	private static int s_PlayingSkillIndex;

	public static int PlayingSkillIndex
	{
		get
		{
			return s_PlayingSkillIndex;
		}
		set
		{
			s_PlayingSkillIndex = value;
		}
	}

	/// <summary>
	/// Runs or reverts one leader skill of owner. index selects both the skill record and, through
	/// s_PlayingSkillIndex, the effect slot on the Guard, so it must be valid for both. Codes 26,
	/// 34, 37, 38 and any code outside 1 to 40 match no case: the index is still stored, but
	/// nothing else happens. removeFlag is passed on unchanged, and each handler decides what
	/// removal means; pure damage and heal handlers do nothing on removal.
	/// </summary>
	public static void DoLeaderSkill(UnitBase owner, int index, bool removeFlag = false)
	{
		MasterLeaderSkill.MasterLeaderSkillData leaderSkill = owner.UnitData.Data.GetLeaderSkill(index);
		// Stored before the switch because the handlers read the static field instead of taking
		// the index as a parameter.
		s_PlayingSkillIndex = index;
		switch (leaderSkill.leader_skill_cds)
		{
		case 1:
			Skill1(leaderSkill, removeFlag);
			break;
		case 2:
			Skill2(leaderSkill, removeFlag);
			break;
		case 3:
			Skill3(leaderSkill, removeFlag);
			break;
		case 4:
			// Skill4 is the only handler that is also given the owner.
			Skill4(leaderSkill, removeFlag, owner);
			break;
		case 5:
			Skill5(leaderSkill, removeFlag);
			break;
		case 6:
			Skill6(leaderSkill, removeFlag);
			break;
		case 7:
			Skill7(leaderSkill, removeFlag);
			break;
		case 8:
			Skill8(leaderSkill, removeFlag);
			break;
		case 9:
			Skill9(leaderSkill, removeFlag);
			break;
		case 10:
			Skill10(leaderSkill, removeFlag);
			break;
		case 11:
			Skill11(leaderSkill, removeFlag);
			break;
		case 12:
			Skill12(leaderSkill, removeFlag);
			break;
		case 13:
			Skill13(leaderSkill, removeFlag);
			break;
		case 14:
			Skill14(leaderSkill, removeFlag);
			break;
		case 15:
			Skill15(leaderSkill, removeFlag);
			break;
		case 16:
			Skill16(leaderSkill, removeFlag);
			break;
		case 17:
			Skill17(leaderSkill, removeFlag);
			break;
		case 18:
			Skill18(leaderSkill, removeFlag);
			break;
		case 19:
			Skill19(leaderSkill, removeFlag);
			break;
		case 20:
			Skill20(leaderSkill, removeFlag);
			break;
		case 21:
			Skill21(leaderSkill, removeFlag);
			break;
		case 22:
			Skill22(leaderSkill, removeFlag);
			break;
		case 23:
			Skill23(leaderSkill, removeFlag);
			break;
		case 24:
			Skill24(leaderSkill, removeFlag);
			break;
		case 25:
			Skill25(leaderSkill, removeFlag);
			break;
		case 27:
			Skill27(leaderSkill, removeFlag);
			break;
		case 28:
			Skill28(leaderSkill, removeFlag);
			break;
		case 29:
			Skill29(leaderSkill, removeFlag);
			break;
		case 30:
			Skill30(leaderSkill, removeFlag);
			break;
		case 31:
			Skill31(leaderSkill, removeFlag);
			break;
		case 32:
			Skill32(leaderSkill, removeFlag);
			break;
		case 33:
			Skill33(leaderSkill, removeFlag);
			break;
		case 35:
			Skill35(leaderSkill, removeFlag);
			break;
		case 36:
			Skill36(leaderSkill, removeFlag);
			break;
		case 39:
			Skill39(leaderSkill, removeFlag);
			break;
		case 40:
			Skill40(leaderSkill, removeFlag);
			break;
		}
	}

	/// <summary>
	/// True for multiplicative skill codes, whose effect values are percentages around 100. Codes
	/// 1, 16 and 17 return false and are additive, with signed deltas around 0. GetSubStatus tests
	/// the same three codes, so the two lists must change together.
	/// </summary>
	private static bool GetFlagMul(int cd)
	{
		if (cd == 1 || cd == 16 || cd == 17)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Chooses how the value is combined on the target. Additive codes: effect 20 gives AddLSkill
	/// and -20 gives SubLSkill. Multiplicative codes: 150 gives MulLSkill, exactly 100 also gives
	/// MulLSkill, and 80 gives DivLSkill. CalcParam later sums the Add/Sub entries and multiplies
	/// the Mul/Div entries.
	/// </summary>
	private static UnitBase.e_KindUnitStatusSub GetSubStatus(int cd, float effect)
	{
		if (cd == 1 || cd == 16 || cd == 17)
		{
			if (effect > 0f)
			{
				return UnitBase.e_KindUnitStatusSub.AddLSkill;
			}
			return UnitBase.e_KindUnitStatusSub.SubLSkill;
		}
		if (effect >= 100f)
		{
			return UnitBase.e_KindUnitStatusSub.MulLSkill;
		}
		return UnitBase.e_KindUnitStatusSub.DivLSkill;
	}

	/// <summary>
	/// Applies or reverts the four base stat changes of master on one target, plus one optional
	/// extra stat selected by otherStatus. Each stat is handled on its own, and a field of 0 is
	/// skipped. Every ChangeStatus call passes removeFlag straight through, so the same call
	/// applies and reverts. Each call also passes the duration init_act_time / 1000; for example,
	/// 5000 becomes 5f.
	/// </summary>
	private static void UpdateParamStatus(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag, UnitBase target, UnitBase.e_KindUnitStatus otherStatus = UnitBase.e_KindUnitStatus.None)
	{
		// Taken from the Guard rather than from the skill owner, so every ailment added here
		// carries the Guard's number.
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		if (master.init_hp_effect != 0)
		{
			// Direction rule: additive codes go Up for any positive value, and multiplicative
			// codes go Up above 100. Code 2 with init_hp_effect 120 picks HpUp with MulLSkill and
			// value 120. Code 1 with 120 picks HpUp with AddLSkill. A multiplicative value of
			// exactly 100 matches neither branch, so no ailment is added.
			if (master.init_hp_effect > 0 && !GetFlagMul(master.leader_skill_cds) || master.init_hp_effect > 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.HpUp, GetSubStatus(master.leader_skill_cds, master.init_hp_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_hp_effect);
			}
			else if (master.init_hp_effect < 0 && !GetFlagMul(master.leader_skill_cds) || master.init_hp_effect < 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.HpDown, GetSubStatus(master.leader_skill_cds, master.init_hp_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_hp_effect);
			}
		}
		// Attack follows the same Up/Down rule as HP, with its own field.
		if (master.init_atk_effect != 0)
		{
			if (master.init_atk_effect > 0 && !GetFlagMul(master.leader_skill_cds) || master.init_atk_effect > 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.AtkUp, GetSubStatus(master.leader_skill_cds, master.init_atk_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_atk_effect);
			}
			else if (master.init_atk_effect < 0 && !GetFlagMul(master.leader_skill_cds) || master.init_atk_effect < 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.AtkDown, GetSubStatus(master.leader_skill_cds, master.init_atk_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_atk_effect);
			}
		}
		// Defence follows the same rule; a record can change all four stats in one call.
		if (master.init_def_effect != 0)
		{
			if (master.init_def_effect > 0 && !GetFlagMul(master.leader_skill_cds) || master.init_def_effect > 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.DefUp, GetSubStatus(master.leader_skill_cds, master.init_def_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_def_effect);
			}
			else if (master.init_def_effect < 0 && !GetFlagMul(master.leader_skill_cds) || master.init_def_effect < 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.DefDown, GetSubStatus(master.leader_skill_cds, master.init_def_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_def_effect);
			}
		}
		// The cure field maps to the CareUp and CareDown statuses under the same rule.
		if (master.init_cure_effect != 0)
		{
			if (master.init_cure_effect > 0 && !GetFlagMul(master.leader_skill_cds) || master.init_cure_effect > 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.CareUp, GetSubStatus(master.leader_skill_cds, master.init_cure_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_cure_effect);
			}
			else if (master.init_cure_effect < 0 && !GetFlagMul(master.leader_skill_cds) || master.init_cure_effect < 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.CareDown, GetSubStatus(master.leader_skill_cds, master.init_cure_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_cure_effect);
			}
		}
		// Ends here when there is no extra effect, whatever otherStatus was passed, so callers
		// that pass an otherStatus still get the four base stats above.
		if (master.init_other_effect == 0)
		{
			return;
		}
		// Attack-speed values are passed divided by 100, so 150 becomes 1.5f, while the four base
		// stats above pass the raw value.
		if (otherStatus == UnitBase.e_KindUnitStatus.ApsUp || otherStatus == UnitBase.e_KindUnitStatus.ApsDown)
		{
			if (master.init_other_effect > 0 && !GetFlagMul(master.leader_skill_cds) || master.init_other_effect < 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.ApsUp, GetSubStatus(master.leader_skill_cds, master.init_other_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, (float)master.init_other_effect / 100f);
			}
			else if (master.init_other_effect < 0 && !GetFlagMul(master.leader_skill_cds) || master.init_other_effect > 100 && GetFlagMul(master.leader_skill_cds))
			{
				target.ChangeStatus(UnitBase.e_KindUnitStatus.ApsDown, GetSubStatus(master.leader_skill_cds, master.init_other_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, (float)master.init_other_effect / 100f);
			}
		}
		// Only a positive count is applied as AtkMaxCntUp; Skill11 is the caller that passes this
		// kind.
		if (otherStatus == UnitBase.e_KindUnitStatus.AtkMaxCntUp && master.init_other_effect > 0)
		{
			target.ChangeStatus(UnitBase.e_KindUnitStatus.AtkMaxCntUp, GetSubStatus(master.leader_skill_cds, master.init_other_effect), removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_other_effect);
		}
	}

	/// <summary>
	/// Additive buff handler. It targets every unit that passes the attribute filters; range is
	/// passed, but GetTarget ignores it because areaCheck is false. The effect plays only when
	/// applying, and each target then gets UpdateParamStatus with the same removeFlag.
	/// </summary>
	private static void Skill1(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false, master.init_other_effect);
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
		}
		foreach (UnitBase item in target)
		{
			UpdateParamStatus(master, removeFlag, item);
		}
	}

	/// <summary>
	/// Same flow as Skill1. GetFlagMul treats code 2 as multiplicative, so the same fields are read
	/// as percentages around 100.
	/// </summary>
	private static void Skill2(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false, master.init_other_effect);
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
		}
		foreach (UnitBase item in target)
		{
			UpdateParamStatus(master, removeFlag, item);
		}
	}

	/// <summary>
	/// One-shot flat damage: init_damage_effect for every matching unit within init_other_effect of
	/// the Guard. Nothing persists, so removal does nothing.
	/// </summary>
	private static void Skill3(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> targets = new List<UnitBase>();
		if (!removeFlag)
		{
			targets = GetTarget(master, true, master.init_other_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in targets)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, master.init_damage_effect));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		}
	}

	/// <summary>
	/// Damage scaled by the Guard's base attack. GetBaseAtkParam 1000 with init_damage_effect 150
	/// gives 1500. It is computed once, so every target takes the same value.
	/// </summary>
	private static void Skill4(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag, UnitBase owner)
	{
		List<UnitBase> targets = new List<UnitBase>();
		if (!removeFlag)
		{
			float f = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard) * (master.init_damage_effect / 100f);
			targets = GetTarget(master, true, master.init_other_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in targets)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, f));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		}
	}

	/// <summary>
	/// Flat heal of init_damage_effect on every matching unit, with no area check and no cap.
	/// careFlg is true here, as on every heal path in this class, and false on every damage path.
	/// </summary>
	private static void Skill5(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> targets = new List<UnitBase>();
		if (!removeFlag)
		{
			targets = GetTarget(master, false);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in targets)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, master.init_damage_effect));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, true);
		}
	}

	/// <summary>
	/// Heal as a percentage of each target's own GetHp(): 8000 with init_damage_effect 25 gives
	/// 2000, computed per target.
	/// </summary>
	private static void Skill6(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> targets = new List<UnitBase>();
		if (!removeFlag)
		{
			targets = GetTarget(master, false);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in targets)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, item.GetHp() * (master.init_damage_effect / 100f)));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, true);
		}
	}

	/// <summary>
	/// Additive charge change that scans only Dangans; walls, Guard, Princess and enemies are not
	/// considered. On apply, each matching Dangan gets ChargeUp for a positive init_other_effect or
	/// ChargeDown for a negative one. A ChargeAdd team status is also registered once per matching
	/// Dangan. On removal, only ChangeStatusMyTeam is called, with its last argument true, once per
	/// matching Dangan.
	/// </summary>
	private static void Skill7(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		// Split here instead of going through GetTarget, because only the Dangans list is scanned.
		string[] units = master.unit_cds.Split(',');
		string[] breeds = master.unit_breed_cds.Split(',');
		string[] sexs = master.unit_sex_cds.Split(',');
		string[] shots = master.unit_shot_type_cds.Split(',');
		string[] bullets = master.unit_shot_fire_cds.Split(',');
		List<UnitBase> targets = new List<UnitBase>();
		foreach (UnitDangan dangan in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
		{
			bool isTarget = CheckTarget(dangan, units, breeds, sexs, shots, bullets);
			int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
			if (!isTarget)
			{
				continue;
			}
			if (!removeFlag)
			{
				targets.Add(dangan);
				// A value of 0 adds no ailment but still registers the team status below.
				if (master.init_other_effect > 0)
				{
					dangan.ChangeStatus(UnitBase.e_KindUnitStatus.ChargeUp, UnitBase.e_KindUnitStatusSub.AddLSkill, removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_other_effect);
				}
				else if (master.init_other_effect < 0)
				{
					dangan.ChangeStatus(UnitBase.e_KindUnitStatus.ChargeDown, UnitBase.e_KindUnitStatusSub.AddLSkill, removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_other_effect);
				}
				SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.ChargeAdd, (float)master.init_act_time / 1000f, userManagementNumber);
			}
			else
			{
				SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.ChargeAdd, (float)master.init_act_time / 1000f, userManagementNumber, true);
			}
		}
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, targets);
		}
	}

	/// <summary>
	/// Multiplicative charge change for matching Dangans. A value below 100 maps to ChargeUp and
	/// above 100 to ChargeDown, both with MulLSkill; exactly 100 adds nothing. Unlike Skill7, the
	/// per-Dangan ChangeStatus receives removeFlag, so one path both applies and reverts. The team
	/// ChargeAdd status is handled as in Skill7.
	/// </summary>
	private static void Skill8(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		string[] units = master.unit_cds.Split(',');
		string[] breeds = master.unit_breed_cds.Split(',');
		string[] sexs = master.unit_sex_cds.Split(',');
		string[] shots = master.unit_shot_type_cds.Split(',');
		string[] bullets = master.unit_shot_fire_cds.Split(',');
		List<UnitBase> targets = new List<UnitBase>();
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		foreach (UnitDangan dangan in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
		{
			bool isTarget = CheckTarget(dangan, units, breeds, sexs, shots, bullets);
			if (!isTarget)
			{
				continue;
			}
			if ((float)master.init_other_effect < 100f)
			{
				dangan.ChangeStatus(UnitBase.e_KindUnitStatus.ChargeUp, UnitBase.e_KindUnitStatusSub.MulLSkill, removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_other_effect);
			}
			else if ((float)master.init_other_effect > 100f)
			{
				dangan.ChangeStatus(UnitBase.e_KindUnitStatus.ChargeDown, UnitBase.e_KindUnitStatusSub.MulLSkill, removeFlag, (float)master.init_act_time / 1000f, userManagementNumber, master.init_other_effect);
			}
			if (!removeFlag)
			{
				targets.Add(dangan);
				SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.ChargeAdd, (float)master.init_act_time / 1000f, userManagementNumber);
			}
			else
			{
				SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.ChargeAdd, (float)master.init_act_time / 1000f, userManagementNumber, true);
			}
		}
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, targets);
		}
	}

	/// <summary>
	/// Attack-speed handler for every matching unit. Above 100 passes ApsUp and below 100 passes
	/// ApsDown. Exactly 100 skips UpdateParamStatus entirely, which also skips any HP, attack,
	/// defence or cure fields in the record.
	/// </summary>
	private static void Skill9(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false);
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
		}
		foreach (UnitBase item in target)
		{
			if ((float)master.init_other_effect > 100f)
			{
				UpdateParamStatus(master, removeFlag, item, UnitBase.e_KindUnitStatus.ApsUp);
			}
			else if ((float)master.init_other_effect < 100f)
			{
				UpdateParamStatus(master, removeFlag, item, UnitBase.e_KindUnitStatus.ApsDown);
			}
		}
	}

	/// <summary>
	/// Same as Skill9 with the mapping reversed: above 100 passes ApsDown and below 100 passes
	/// ApsUp. UpdateParamStatus only checks whether otherStatus is one of the two, so this choice
	/// matters only for the exact-100 skip.
	/// </summary>
	private static void Skill10(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false);
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
		}
		foreach (UnitBase item in target)
		{
			if ((float)master.init_other_effect > 100f)
			{
				UpdateParamStatus(master, removeFlag, item, UnitBase.e_KindUnitStatus.ApsDown);
			}
			else if ((float)master.init_other_effect < 100f)
			{
				UpdateParamStatus(master, removeFlag, item, UnitBase.e_KindUnitStatus.ApsUp);
			}
		}
	}

	/// <summary>
	/// Changes AtkCountMax directly by init_other_effect on each matching unit and also records an
	/// AtkMaxCntUp ailment when applying. Removal subtracts the same amount without calling
	/// UpdateParamStatus. Targets are recomputed on each call, so the subtraction reaches whichever
	/// units match at that moment.
	/// </summary>
	private static void Skill11(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false);
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
		}
		foreach (UnitBase item in target)
		{
			if (!removeFlag)
			{
				item.AtkCountMax += master.init_other_effect;
				UpdateParamStatus(master, removeFlag, item, UnitBase.e_KindUnitStatus.AtkMaxCntUp);
			}
			else
			{
				item.AtkCountMax -= master.init_other_effect;
			}
		}
	}

	/// <summary>
	/// Poison is only applied, so removal returns before any target search. Units within
	/// init_other_effect of the Guard that already hold InvalidPoison (granted by Skill23) are
	/// skipped. The poison value is the Guard's base attack times init_damage_effect percent; for
	/// example, 1200 and 50 give 600.
	/// </summary>
	private static void Skill12(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		if (removeFlag)
		{
			return;
		}
		List<UnitBase> target = GetTarget(master, true, master.init_other_effect);
		PlayEffect(s_PlayingSkillIndex, target);
		foreach (UnitBase item in target)
		{
			if (!item.CheckActiveStatus(UnitBase.e_KindUnitStatus.InvalidPoison))
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.Poison, UnitBase.e_KindUnitStatusSub.None, false, (float)master.init_act_time / 1000f, userManagementNumber, SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard) * (master.init_damage_effect / 100f));
			}
		}
	}

	/// <summary>
	/// Freeze for init_act_time / 1000 on every matching unit in range. No value argument is
	/// passed, and removal does nothing.
	/// </summary>
	private static void Skill13(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, true, master.init_other_effect);
			PlayEffect(s_PlayingSkillIndex, target);
			foreach (UnitBase item in target)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.Freeze, UnitBase.e_KindUnitStatusSub.None, false, (float)master.init_act_time / 1000f, userManagementNumber);
			}
		}
	}

	/// <summary>
	/// Flat damage on at most init_hp_effect units, picked at random from the matching units in
	/// range; here init_hp_effect is a target count, not an HP change.
	/// </summary>
	private static void Skill14(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, true, master.init_other_effect, true, master.init_hp_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in target)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, master.init_damage_effect));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		}
	}

	/// <summary>
	/// As Skill14, but each damage value is the Guard's base attack times init_damage_effect
	/// percent, with GetBaseAtkParam called once per target.
	/// </summary>
	private static void Skill15(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, true, master.init_other_effect, true, master.init_hp_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in target)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard) * (master.init_damage_effect / 100f)));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		}
	}

	/// <summary>
	/// Uses two target sets. Enemies within init_other_effect of the Guard take flat
	/// init_damage_effect. Every unit matching the filters, with no area check, gets the additive
	/// stat changes. Both lists are built even on removal, but only the stat changes are reverted.
	/// </summary>
	private static void Skill16(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false, master.init_other_effect);
		List<UnitBase> targetEnemy = GetTargetEnemy(true, master.init_other_effect);
		if (!removeFlag)
		{
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in targetEnemy)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, master.init_damage_effect));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		}
		foreach (UnitBase unit in target)
		{
			UpdateParamStatus(master, removeFlag, unit);
		}
	}

	/// <summary>
	/// Same as Skill16, but enemy damage scales with the Guard's base attack. Code 17 is one of
	/// GetFlagMul's additive codes, so the stat fields are signed deltas.
	/// </summary>
	private static void Skill17(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false, master.init_other_effect);
		List<UnitBase> targetEnemy = GetTargetEnemy(true, master.init_other_effect);
		if (!removeFlag)
		{
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in targetEnemy)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard) * (master.init_damage_effect / 100f)));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		}
		foreach (UnitBase unit in target)
		{
			UpdateParamStatus(master, removeFlag, unit);
		}
	}

	/// <summary>
	/// Regen on up to init_other_effect random matching units; the 0 range is unused because
	/// areaCheck is false. Each regen value is that unit's own UnitData.Data.Hp times
	/// init_damage_effect percent; for example, 5000 and 4 give 200.
	/// </summary>
	private static void Skill18(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, false, 0, true, master.init_other_effect);
			PlayEffect(s_PlayingSkillIndex, target);
			foreach (UnitBase item in target)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.Regen, UnitBase.e_KindUnitStatusSub.None, false, (float)master.init_act_time / 1000f, userManagementNumber, item.UnitData.Data.Hp * (master.init_damage_effect / 100f));
			}
		}
	}

	/// <summary>
	/// Flat heal on up to init_other_effect matching units, picked at random over the whole field.
	/// </summary>
	private static void Skill19(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, false, 0, true, master.init_other_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in target)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, master.init_damage_effect));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, true);
		}
	}

	/// <summary>
	/// Heal of init_damage_effect percent of each unit's GetHp() on up to init_other_effect random
	/// matching units; 6000 and 10 give 600.
	/// </summary>
	private static void Skill20(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, false, 0, true, master.init_other_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in target)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, item.GetHp() * (master.init_damage_effect / 100f)));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, true);
		}
	}

	/// <summary>
	/// Damage from the gap between GetHp() and HpRest, for matching units in range. With 10000 and
	/// 4000 and init_damage_effect 50, the damage is 3000.
	/// </summary>
	private static void Skill21(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, true, master.init_other_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in target)
			{
				float damage = (item.GetHp() - item.HpRest) * (master.init_damage_effect / 100f);
				// Any value above 1000000 is clamped to 1000000 before it is queued.
				if (damage > 1000000f)
				{
					damage = 1000000f;
				}
				damages.Add(new QuestSkillEffect.DamageInfo(item, damage));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		}
	}

	/// <summary>
	/// Regen plus stat changes on every matching unit. Regen is added only when applying.
	/// UpdateParamStatus runs in both cases, so removal touches only the stat part.
	/// </summary>
	private static void Skill22(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false, master.init_other_effect);
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
		}
		foreach (UnitBase item in target)
		{
			if (!removeFlag)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.Regen, UnitBase.e_KindUnitStatusSub.None, false, (float)master.init_act_time / 1000f, userManagementNumber, item.UnitData.Data.Hp * (master.init_damage_effect / 100f));
			}
			UpdateParamStatus(master, removeFlag, item);
		}
	}

	/// <summary>
	/// Grants InvalidPoison, which Skill12 checks before poisoning, to up to init_other_effect
	/// random matching units.
	/// </summary>
	private static void Skill23(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, false, 0, true, master.init_other_effect);
			PlayEffect(s_PlayingSkillIndex, target);
			foreach (UnitBase item in target)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.InvalidPoison, UnitBase.e_KindUnitStatusSub.None, false, (float)master.init_act_time / 1000f, userManagementNumber);
			}
		}
	}

	/// <summary>
	/// DamageCut for init_act_time / 1000 on all matching units, with no area or count limit. The
	/// ratio is init_damage_effect / 100, so 30 gives 0.3f.
	/// </summary>
	private static void Skill24(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, false);
			PlayEffect(s_PlayingSkillIndex, target);
			foreach (UnitBase item in target)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.DamageCut, UnitBase.e_KindUnitStatusSub.MulLSkill, false, (float)master.init_act_time / 1000f, userManagementNumber, master.init_damage_effect / 100f);
			}
		}
	}

	/// <summary>
	/// DamageCutCnt ailment with a duration argument of 0f, the ratio init_damage_effect / 100, and
	/// init_other_effect as a further argument. The target list is computed before the removeFlag
	/// check but is used only when applying.
	/// </summary>
	private static void Skill25(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		List<UnitBase> target = GetTarget(master, false);
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
			foreach (UnitBase item in target)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.DamageCutCnt, UnitBase.e_KindUnitStatusSub.MulLSkill, false, 0f, userManagementNumber, master.init_damage_effect / 100f, master.init_other_effect);
			}
		}
	}

	/// <summary>
	/// Same flow and values as Skill16. Code 27 is multiplicative in GetFlagMul, so the same stat
	/// fields are read as percentages around 100.
	/// </summary>
	private static void Skill27(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false, master.init_other_effect);
		List<UnitBase> targetEnemy = GetTargetEnemy(true, master.init_other_effect);
		if (!removeFlag)
		{
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in targetEnemy)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, master.init_damage_effect));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		}
		foreach (UnitBase unit in target)
		{
			UpdateParamStatus(master, removeFlag, unit);
		}
	}

	/// <summary>
	/// Same flow as Skill17, with multiplicative stat rules because code 28 is not one of
	/// GetFlagMul's additive codes.
	/// </summary>
	private static void Skill28(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		List<UnitBase> target = GetTarget(master, false, master.init_other_effect);
		List<UnitBase> targetEnemy = GetTargetEnemy(true, master.init_other_effect);
		if (!removeFlag)
		{
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase item in targetEnemy)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard) * (master.init_damage_effect / 100f)));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		}
		foreach (UnitBase unit in target)
		{
			UpdateParamStatus(master, removeFlag, unit);
		}
	}

	/// <summary>
	/// Enemies in range, randomly capped at init_hp_effect, each take the Guard's base attack times
	/// init_damage_effect. Every matching unit is then healed by that per-hit value times
	/// init_cure_effect percent, through the sub effect; init_cure_effect is passed as range but
	/// unused. With base 1000, damage effect 2 and cure 10, each enemy takes 2000 and each ally
	/// heals 200. The heal does not depend on how many enemies were hit.
	/// </summary>
	private static void Skill29(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (removeFlag)
		{
			return;
		}
		List<UnitBase> targetEnemy = GetTargetEnemy(true, master.init_other_effect, true, master.init_hp_effect);
		List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
		float damage = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard) * master.init_damage_effect;
		foreach (UnitBase item in targetEnemy)
		{
			damages.Add(new QuestSkillEffect.DamageInfo(item, damage));
		}
		PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
		List<UnitBase> target = GetTarget(master, false, master.init_cure_effect);
		List<QuestSkillEffect.DamageInfo> heals = new List<QuestSkillEffect.DamageInfo>();
		foreach (UnitBase unit in target)
		{
			heals.Add(new QuestSkillEffect.DamageInfo(unit, damage * (master.init_cure_effect / 100f)));
		}
		// Uses SkillSubEffects at the same index, so the skill needs both a main and a sub effect
		// entry.
		PlayDamage(s_PlayingSkillIndex, heals, true);
	}

	/// <summary>
	/// As Skill29, but the damage is the flat init_damage_effect; 500 with cure 20 heals 100 per
	/// unit.
	/// </summary>
	private static void Skill30(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (!removeFlag)
		{
			List<UnitBase> targetEnemy = GetTargetEnemy(true, master.init_other_effect, true, master.init_hp_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			float damage = master.init_damage_effect;
			foreach (UnitBase item in targetEnemy)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, damage));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
			List<UnitBase> target = GetTarget(master, false, master.init_cure_effect);
			List<QuestSkillEffect.DamageInfo> heals = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase unit in target)
			{
				heals.Add(new QuestSkillEffect.DamageInfo(unit, damage * (master.init_cure_effect / 100f)));
			}
			PlayDamage(s_PlayingSkillIndex, heals, true);
		}
	}

	/// <summary>
	/// Damage as in Skill29 and a flat heal of init_cure_effect per unit; heal targets come from
	/// GetTarget with no area check.
	/// </summary>
	private static void Skill31(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (!removeFlag)
		{
			List<UnitBase> targetEnemy = GetTargetEnemy(true, master.init_other_effect, true, master.init_hp_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			float damage = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard) * master.init_damage_effect;
			foreach (UnitBase item in targetEnemy)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, damage));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
			List<UnitBase> target = GetTarget(master, false, master.init_cure_effect);
			List<QuestSkillEffect.DamageInfo> heals = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase unit in target)
			{
				heals.Add(new QuestSkillEffect.DamageInfo(unit, master.init_cure_effect));
			}
			PlayDamage(s_PlayingSkillIndex, heals, true);
		}
	}

	/// <summary>
	/// Flat damage on capped enemies in range and a flat heal of init_cure_effect on every matching
	/// unit.
	/// </summary>
	private static void Skill32(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (!removeFlag)
		{
			List<UnitBase> targetEnemy = GetTargetEnemy(true, master.init_other_effect, true, master.init_hp_effect);
			List<QuestSkillEffect.DamageInfo> damages = new List<QuestSkillEffect.DamageInfo>();
			float damage = master.init_damage_effect;
			foreach (UnitBase item in targetEnemy)
			{
				damages.Add(new QuestSkillEffect.DamageInfo(item, damage));
			}
			PlayEffectWithDamage(s_PlayingSkillIndex, damages, false);
			List<UnitBase> target = GetTarget(master, false, master.init_cure_effect);
			List<QuestSkillEffect.DamageInfo> heals = new List<QuestSkillEffect.DamageInfo>();
			foreach (UnitBase unit in target)
			{
				heals.Add(new QuestSkillEffect.DamageInfo(unit, master.init_cure_effect));
			}
			PlayDamage(s_PlayingSkillIndex, heals, true);
		}
	}

	/// <summary>
	/// Plays on every Dangan without filters, so CheckTarget's active and down checks are not
	/// applied. It then sets a team-wide SpeedDown, and removal calls the same ChangeStatusMyTeam
	/// with true.
	/// </summary>
	private static void Skill33(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		if (!removeFlag)
		{
			List<UnitBase> targets = new List<UnitBase>();
			foreach (UnitBase dangan in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
			{
				targets.Add(dangan);
			}
			PlayEffect(s_PlayingSkillIndex, targets);
			SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.SpeedDown, (float)master.init_act_time / 1000f, master.init_other_effect);
		}
		else
		{
			SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.SpeedDown, (float)master.init_act_time / 1000f, master.init_other_effect, true);
		}
	}

	/// <summary>
	/// Adds ReflectShieldThrough on apply and clears it with removeFlag true on removal. Targets
	/// are recomputed on each call, so removal reaches the units that match at that time.
	/// </summary>
	private static void Skill35(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		List<UnitBase> target = GetTarget(master, false);
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
			foreach (UnitBase item in target)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.ReflectShieldThrough, UnitBase.e_KindUnitStatusSub.None, false, (float)master.init_act_time / 1000f, userManagementNumber);
			}
			return;
		}
		foreach (UnitBase unit in target)
		{
			unit.ChangeStatus(UnitBase.e_KindUnitStatus.ReflectShieldThrough, UnitBase.e_KindUnitStatusSub.None, true, (float)master.init_act_time / 1000f, userManagementNumber);
		}
	}

	/// <summary>
	/// Same pattern as Skill35 for LapseShieldThrough.
	/// </summary>
	private static void Skill36(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		List<UnitBase> target = GetTarget(master, false);
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
			foreach (UnitBase item in target)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.LapseShieldThrough, UnitBase.e_KindUnitStatusSub.None, false, (float)master.init_act_time / 1000f, userManagementNumber);
			}
			return;
		}
		foreach (UnitBase unit in target)
		{
			unit.ChangeStatus(UnitBase.e_KindUnitStatus.LapseShieldThrough, UnitBase.e_KindUnitStatusSub.None, true, (float)master.init_act_time / 1000f, userManagementNumber);
		}
	}

	/// <summary>
	/// Guts ailment with a duration argument of 0f, the ratio init_damage_effect / 100, and the raw
	/// init_act_time as a further argument (not divided by 1000). Removal passes only the kind and
	/// the management number.
	/// </summary>
	private static void Skill39(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		List<UnitBase> target = GetTarget(master, false);
		if (!removeFlag)
		{
			PlayEffect(s_PlayingSkillIndex, target);
			foreach (UnitBase item in target)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.Guts, UnitBase.e_KindUnitStatusSub.None, false, 0f, userManagementNumber, master.init_damage_effect / 100f, master.init_act_time);
			}
			return;
		}
		foreach (UnitBase unit in target)
		{
			unit.ChangeStatus(UnitBase.e_KindUnitStatus.Guts, UnitBase.e_KindUnitStatusSub.None, true, 0f, userManagementNumber);
		}
	}

	/// <summary>
	/// DamageUp with MulLSkill and the ratio init_damage_effect / 100 (120 gives 1.2f) for
	/// init_act_time / 1000; nothing happens on removal.
	/// </summary>
	private static void Skill40(MasterLeaderSkill.MasterLeaderSkillData master, bool removeFlag)
	{
		int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetUserManagementNumber();
		if (!removeFlag)
		{
			List<UnitBase> target = GetTarget(master, false);
			PlayEffect(s_PlayingSkillIndex, target);
			foreach (UnitBase item in target)
			{
				item.ChangeStatus(UnitBase.e_KindUnitStatus.DamageUp, UnitBase.e_KindUnitStatusSub.MulLSkill, false, (float)master.init_act_time / 1000f, userManagementNumber, master.init_damage_effect / 100f);
			}
		}
	}

	/// <summary>
	/// Removes random entries in place until Count equals targetCnt, and returns the same list.
	/// With 5 targets and targetCnt 2, three Random.Range picks over the shrinking list remove
	/// three units. With targetCnt at or above Count, nothing changes. The integer overload of
	/// Random.Range excludes its maximum, so each index is valid.
	/// </summary>
	private static List<UnitBase> GetRandomTargets(List<UnitBase> targets, int targetCnt)
	{
		int excess = targets.Count - targetCnt;
		if (excess > 0)
		{
			while (targetCnt < targets.Count)
			{
				int index = Random.Range(0, targets.Count);
				targets.RemoveAt(index);
			}
		}
		return targets;
	}

	/// <summary>
	/// Lets other code read the combined leader-skill effect of kind on owner. Code 1 gives an
	/// additive total, code 2 a multiplier, and any other code 1.
	/// </summary>
	public static float CalcLeaderSkillParam(UnitBase owner, UnitBase.e_KindUnitStatus kind, int code)
	{
		return CalcParam(owner, kind, code);
	}

	/// <summary>
	/// Code 1 sums otherEffect over the AddLSkill and SubLSkill ailments of kind: +20 and -5 give
	/// 15. Code 2 starts at 1 and multiplies by otherEffect / 100 for each MulLSkill or DivLSkill
	/// ailment: 150 and 80 give 1.2. An inactive kind gives 0 or 1, the value that leaves a stat
	/// unchanged when added or multiplied.
	/// </summary>
	private static float CalcParam(UnitBase user, UnitBase.e_KindUnitStatus kind, int code)
	{
		float param = 0f;
		switch (code)
		{
		case 1:
			// CheckActiveStatus gates the scan, so an inactive kind returns the neutral value
			// without walking MyStatusAilment.
			if (user.CheckActiveStatus(kind))
			{
				foreach (UnitBase.StatusAilment ailment in user.MyStatusAilment)
				{
					if (ailment.mainStatus == kind && (ailment.subStatus == UnitBase.e_KindUnitStatusSub.AddLSkill || ailment.subStatus == UnitBase.e_KindUnitStatusSub.SubLSkill))
					{
						param += ailment.otherEffect;
					}
				}
			}
			else
			{
				param = 0f;
			}
			break;
		case 2:
			param = 1f;
			if (!user.CheckActiveStatus(kind))
			{
				break;
			}
			foreach (UnitBase.StatusAilment ailment in user.MyStatusAilment)
			{
				if (ailment.mainStatus == kind && (ailment.subStatus == UnitBase.e_KindUnitStatusSub.MulLSkill || ailment.subStatus == UnitBase.e_KindUnitStatusSub.DivLSkill))
				{
					param *= ailment.otherEffect / 100f;
				}
			}
			break;
		default:
			param = 1f;
			break;
		}
		return param;
	}

	/// <summary>
	/// Builds candidates in a fixed order: walls, Guard, Princess, Dangans, then either the normal
	/// enemies or the boss or rare boss followed by its children, depending on BattleTask. A unit
	/// is kept when it passes CheckTarget and, if areaCheck is true, CheckTargetArea with the Guard
	/// as origin and range as its first argument. With areaCheck false, range has no effect.
	/// maxCheck then trims the list at random to max.
	/// </summary>
	private static List<UnitBase> GetTarget(MasterLeaderSkill.MasterLeaderSkillData master, bool areaCheck, int range = 0, bool maxCheck = false, int max = 1)
	{
		List<UnitBase> targets = new List<UnitBase>();
		// Each filter field is a comma-separated list of integer codes. An empty field splits into
		// one empty entry, which CheckTarget skips, so that filter then matches no unit.
		string[] units = master.unit_cds.Split(',');
		string[] breeds = master.unit_breed_cds.Split(',');
		string[] sexs = master.unit_sex_cds.Split(',');
		string[] shots = master.unit_shot_type_cds.Split(',');
		string[] bullets = master.unit_shot_fire_cds.Split(',');
		foreach (UnitBase wall in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
		{
			if (CheckTarget(wall, units, breeds, sexs, shots, bullets) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, wall) || !areaCheck))
			{
				targets.Add(wall);
			}
		}
		if (CheckTarget(SingletonMonoBehaviour<UnitManager>.Instance.Guard, units, breeds, sexs, shots, bullets) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, SingletonMonoBehaviour<UnitManager>.Instance.Guard) || !areaCheck))
		{
			targets.Add(SingletonMonoBehaviour<UnitManager>.Instance.Guard);
		}
		if (CheckTarget(SingletonMonoBehaviour<UnitManager>.Instance.Princess, units, breeds, sexs, shots, bullets) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, SingletonMonoBehaviour<UnitManager>.Instance.Princess) || !areaCheck))
		{
			targets.Add(SingletonMonoBehaviour<UnitManager>.Instance.Princess);
		}
		foreach (UnitBase dangan in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
		{
			if (CheckTarget(dangan, units, breeds, sexs, shots, bullets) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, dangan) || !areaCheck))
			{
				targets.Add(dangan);
			}
		}
		List<UnitEnemy> enemies = new List<UnitEnemy>();
		// A BattleTask outside these three cases leaves enemies empty, so only allies can be
		// picked.
		switch (SingletonMonoBehaviour<QuestMain>.Instance.BattleTask)
		{
		case QuestConstants.eKindQuestBattleTask.Normal:
			enemies = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys;
			break;
		case QuestConstants.eKindQuestBattleTask.Boss:
			enemies = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossChildEnemys;
			if (CheckTarget(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy, units, breeds, sexs, shots, bullets) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy) || !areaCheck))
			{
				targets.Add(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
			}
			break;
		case QuestConstants.eKindQuestBattleTask.RareBoss:
			enemies = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossChildEnemys;
			if (CheckTarget(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy, units, breeds, sexs, shots, bullets) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy) || !areaCheck))
			{
				targets.Add(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
			}
			break;
		}
		foreach (UnitEnemy item in enemies)
		{
			if (CheckTarget(item, units, breeds, sexs, shots, bullets) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, item) || !areaCheck))
			{
				targets.Add(item);
			}
		}
		// Without maxCheck, the full list is returned and max is ignored.
		if (!maxCheck)
		{
			return targets;
		}
		return GetRandomTargets(targets, max);
	}

	/// <summary>
	/// Enemy-only counterpart of GetTarget, with no attribute filters. A unit qualifies when its
	/// GameObject is active, CheckDownOrDownAnim(false) is false and, if areaCheck is true,
	/// CheckTargetArea accepts it for range around the Guard. The boss or rare boss is added before
	/// its children, and maxCheck trims the result the same way GetTarget does.
	/// </summary>
	private static List<UnitBase> GetTargetEnemy(bool areaCheck, int range, bool maxCheck = false, int max = 1)
	{
		List<UnitBase> targets = new List<UnitBase>();
		List<UnitEnemy> enemies = new List<UnitEnemy>();
		switch (SingletonMonoBehaviour<QuestMain>.Instance.BattleTask)
		{
		case QuestConstants.eKindQuestBattleTask.Normal:
			enemies = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys;
			break;
		case QuestConstants.eKindQuestBattleTask.Boss:
			enemies = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossChildEnemys;
			if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.gameObject.activeSelf && !SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.CheckDownOrDownAnim(false) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy) || !areaCheck))
			{
				targets.Add(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
			}
			break;
		case QuestConstants.eKindQuestBattleTask.RareBoss:
			enemies = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossChildEnemys;
			if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.gameObject.activeSelf && !SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.CheckDownOrDownAnim(false) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy) || !areaCheck))
			{
				targets.Add(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
			}
			break;
		}
		foreach (UnitEnemy item in enemies)
		{
			if (item.gameObject.activeSelf && !item.CheckDownOrDownAnim(false) && (QuestHitAreaFactory.CheckTargetArea(range, SingletonMonoBehaviour<UnitManager>.Instance.Guard, item) || !areaCheck))
			{
				targets.Add(item);
			}
		}
		if (!maxCheck)
		{
			return targets;
		}
		return GetRandomTargets(targets, max);
	}

	/// <summary>
	/// Filters one unit through five code lists in sequence: standing, breed, sex, shot type
	/// (UnitData.Type) and bullet. A stage is tested only if the previous one matched, and within a
	/// stage any matching entry is enough. The lists therefore combine as OR inside each list and
	/// AND across lists. Code 0 matches any value, and inactive or downed units are rejected first.
	/// </summary>
	private static bool CheckTarget(UnitBase user, string[] targetUnit, string[] targetBreed, string[] targetSex, string[] targetShot, string[] targetbullet)
	{
		bool result = false;
		bool unitMatch = false;
		bool breedMatch = false;
		bool sexMatch = false;
		bool shotMatch = false;
		if (!user.gameObject.activeSelf || user.CheckDownOrDownAnim(false))
		{
			return result;
		}
		for (int i = 0; i < targetUnit.Length; i++)
		{
			// Empty entries, such as those from a trailing comma or an empty field, are skipped.
			// Other entries must be integers, since int.Parse throws FormatException otherwise.
			if (targetUnit[i].Length <= 0 || targetUnit[i] == string.Empty || targetUnit[i] == null)
			{
				continue;
			}
			// Unit code 6 also matches the BossEnemy standing. Code 5, tested below, matches only
			// the Guard itself by comparing standing and MyNumber. For example, unit_cds "5"
			// selects just the Guard, while "0" accepts every standing.
			if (int.Parse(targetUnit[i]) == 0 || (int)user.MyStanding == int.Parse(targetUnit[i]) || (int.Parse(targetUnit[i]) == 6 && user.MyStanding == UnitData.eKindStanding.BossEnemy))
			{
				unitMatch = true;
			}
			else if (int.Parse(targetUnit[i]) == 5 && user.MyStanding == SingletonMonoBehaviour<UnitManager>.Instance.Guard.MyStanding && user.MyNumber == SingletonMonoBehaviour<UnitManager>.Instance.Guard.MyNumber)
			{
				unitMatch = true;
			}
		}
		if (unitMatch)
		{
			for (int j = 0; j < targetBreed.Length; j++)
			{
				if (targetBreed[j].Length <= 0 || targetBreed[j] == string.Empty || targetBreed[j] == null)
				{
					continue;
				}
				// Breed is checked only after a standing match; "0" accepts any BreedType.
				if (int.Parse(targetBreed[j]) == 0 || user.UnitData.Data.BreedType == int.Parse(targetBreed[j]))
				{
					breedMatch = true;
				}
			}
		}
		if (breedMatch)
		{
			for (int k = 0; k < targetSex.Length; k++)
			{
				if (targetSex[k].Length <= 0 || targetSex[k] == string.Empty || targetSex[k] == null)
				{
					continue;
				}
				if (int.Parse(targetSex[k]) == 0 || user.UnitData.Data.SexCd == int.Parse(targetSex[k]))
				{
					sexMatch = true;
				}
			}
		}
		if (sexMatch)
		{
			for (int l = 0; l < targetShot.Length; l++)
			{
				if (targetShot[l].Length <= 0 || targetShot[l] == string.Empty || targetShot[l] == null)
				{
					continue;
				}
				if (int.Parse(targetShot[l]) == 0 || user.UnitData.Type == int.Parse(targetShot[l]))
				{
					shotMatch = true;
				}
			}
		}
		if (shotMatch)
		{
			for (int m = 0; m < targetbullet.Length; m++)
			{
				// The last stage checks for empty entries inline instead of with continue, and
				// result becomes true only here.
				if (targetbullet[m].Length > 0 && targetbullet[m] != string.Empty && targetbullet[m] != null && (int.Parse(targetbullet[m]) == 0 || user.UnitData.Data.BulletCd == int.Parse(targetbullet[m])))
				{
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Effects always come from the Guard's SkillEffects, whichever unit owns the skill, so index
	/// must be within that array.
	/// </summary>
	private static void PlayEffect(int index, List<UnitBase> targets)
	{
		SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.SkillEffects[index].PlayEffect(targets);
	}

	/// <summary>
	/// Passes careFlg through unchanged; in this class, true accompanies heals and false
	/// accompanies damage.
	/// </summary>
	private static void PlayEffectWithDamage(int index, List<QuestSkillEffect.DamageInfo> infos, bool careFlg)
	{
		SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.SkillEffects[index].PlayEffectWithDamage(infos, careFlg);
	}

	/// <summary>
	/// Uses the SkillSubEffects array at the same index as the main effect; only the
	/// damage-and-heal handlers call it.
	/// </summary>
	private static void PlayDamage(int index, List<QuestSkillEffect.DamageInfo> infos, bool careFlg)
	{
		SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.SkillSubEffects[index].PlayDamage(infos, careFlg);
	}
}
