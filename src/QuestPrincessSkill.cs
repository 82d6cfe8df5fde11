/*
 * Applies a rare-change princess skill in a quest battle and, when called again with removeFlag
 * true, withdraws it. All of its behaviour comes from one master-data record read from the skill
 * owner. DoPrincessSkill switches on that record's skill code to one of 23 handlers. Most handlers
 * pick units through GetTarget or GetTargetEnemy, which filter by CheckTarget or by alive checks,
 * can limit by range around the princess and can apply a random cap; they then play the princess's
 * first skill effect and deal damage or change statuses through UnitBase.ChangeStatus.
 * CalcPrincessSkillParam lets other code fold the stored additive or multiplicative entries back
 * into one value, and the only state kept between calls is the list of units skill 11 changed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class QuestPrincessSkill
{
    /// <summary>
    /// バリーちゃんスキル
    /// </summary>
    public static void DoPrincessSkill(UnitBase owner, bool removeFlag = false)
    {
        // The skill data comes from the owner's UnitData, but the handlers take their visual
        // effect, range origin, management number and base attack from the princess held by
        // UnitManager.
        MasterPrincessSkill.MasterPrincessSkillData master = owner.UnitData.PrincessSkill;

        // removeFlag false applies the skill; true passes the flag on so handlers that change
        // statuses (1, 2, 7 to 11, 16, 17, 22) withdraw them, while every other handler does
        // nothing on removal. Codes outside 1 to 23 fall to default and do nothing.
        switch (master.princess_skill_cds)
        {
            case 1:
                Skill1(master, removeFlag);
                break;
            case 2:
                Skill2(master, removeFlag);
                break;
            case 3:
                Skill3(master, removeFlag);
                break;
            case 4:
                // Only this case passes owner along, yet Skill4 still scales its damage from the
                // princess's base attack.
                Skill4(master, removeFlag,owner);
                break;
            case 5:
                Skill5(master, removeFlag);
                break;
            case 6:
                Skill6(master, removeFlag);
                break;
            case 7:
                Skill7(master, removeFlag);
                break;
            case 8:
                Skill8(master, removeFlag);
                break;
            case 9:
                Skill9(master, removeFlag);
                break;
            case 10:
                Skill10(master, removeFlag);
                break;
            case 11:
                Skill11(master, removeFlag);
                break;
            case 12:
                Skill12(master, removeFlag);
                break;
            case 13:
                Skill13(master, removeFlag);
                break;
            case 14:
                Skill14(master, removeFlag);
                break;
            case 15:
                Skill15(master, removeFlag);
                break;
            case 16:
                Skill16(master, removeFlag);
                break;
            case 17:
                Skill17(master, removeFlag);
                break;
            case 18:
                Skill18(master, removeFlag);
                break;
            case 19:
                Skill19(master, removeFlag);
                break;
            case 20:
                Skill20(master, removeFlag);
                break;
            case 21:
                Skill21(master, removeFlag);
                break;
            case 22:
                Skill22(master, removeFlag);
                break;
            case 23:
                Skill23(master, removeFlag);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 掛け算フラグ
    /// </summary>
    private static bool GetFlagMul(int cd)
    {
        // Codes 1, 16 and 17 store stat effects as signed additive amounts with 0 as neutral;
        // every other code stores a percentage with 100 as neutral, so 120 reads as ×1.2 and 80 as
        // ×0.8 once CalcParam folds it.
        if (cd == 1 || cd == 16 || cd == 17)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 状態異常効果を返すよ
    /// </summary>
    private static UnitBase.e_KindUnitStatusSub GetSubStatus(int cd, float effect)
    {
        // Picks the sub-status tag that CalcParam later groups by. Additive codes get AddPSkill
        // for a positive amount and SubPSkill otherwise, including 0; multiplicative codes get
        // MulPSkill at 100 or above and DivPSkill below. For example, code 2 with 80 yields
        // DivPSkill, and code 16 with -15 yields SubPSkill.
        if (cd == 1 || cd == 16 || cd == 17)
        {
            if (effect > 0)
            {
                return UnitBase.e_KindUnitStatusSub.AddPSkill;
            }
            return UnitBase.e_KindUnitStatusSub.SubPSkill;
        }
        else
        {
            if (effect >= 100)
            {
                return UnitBase.e_KindUnitStatusSub.MulPSkill;
            }
            return UnitBase.e_KindUnitStatusSub.DivPSkill;
        }
    }

    /// <summary>
    /// ユニットの各バフ・デバフ状態を書き換える。
    /// </summary>
    /// <param name="master">ちゃの効果データ</param>
    /// <param name="removeFlag">消すか消さないか</param>
    /// <param name="target">対象のユニット</param>
    /// <param name="otherStatus">攻速or移速を上げるか下げるか</param>
    private static void UpdateParamStatus( MasterPrincessSkill.MasterPrincessSkillData master , bool removeFlag, UnitBase target, UnitBase.e_KindUnitStatus otherStatus = UnitBase.e_KindUnitStatus.None)
    {

        // Every change made in this method carries the princess's management number, whichever
        // unit is the target.
        int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Princess.GetUserManagementNumber();

        //HPの増減
        if (master.init_hp_effect != 0)
        {
            // A stat is skipped when its value is 0. Additive codes pick Up for positive values
            // and Down for negative ones; multiplicative codes compare against 100, so exactly 100
            // matches neither branch and changes nothing. Example: code 2 with init_hp_effect 130
            // gives HpUp tagged MulPSkill with amount 130, while 70 gives HpDown tagged DivPSkill.
            if ((master.init_hp_effect > 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_hp_effect > 100 && GetFlagMul(master.princess_skill_cds)))
            {
                target.ChangeStatus(UnitBase.e_KindUnitStatus.HpUp,
                    GetSubStatus(master.princess_skill_cds, master.init_hp_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_hp_effect);
            }
            else if ((master.init_hp_effect < 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_hp_effect < 100 && GetFlagMul(master.princess_skill_cds)))
            {
                target.ChangeStatus(UnitBase.e_KindUnitStatus.HpDown,
                    GetSubStatus(master.princess_skill_cds, master.init_hp_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_hp_effect);
            }
        }

        //攻撃力の増減
        if (master.init_atk_effect != 0)
        {
            // Attack, defence and heal follow the same thresholds as HP, and the raw percentage or
            // signed amount is passed through undivided as the status amount, with init_act_time
            // as the duration.
            if ((master.init_atk_effect > 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_atk_effect > 100 && GetFlagMul(master.princess_skill_cds)))
            {
                target.ChangeStatus(UnitBase.e_KindUnitStatus.AtkUp,
                    GetSubStatus(master.princess_skill_cds, master.init_atk_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_atk_effect);
            }
            else if ((master.init_atk_effect < 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_atk_effect < 100 && GetFlagMul(master.princess_skill_cds)))
            {
                target.ChangeStatus(UnitBase.e_KindUnitStatus.AtkDown,
                    GetSubStatus(master.princess_skill_cds, master.init_atk_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_atk_effect);
            }
        }

        //防御の増減
        if (master.init_def_effect != 0)
        {
            if ((master.init_def_effect > 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_def_effect > 100 && GetFlagMul(master.princess_skill_cds)))
            {
                target.ChangeStatus(UnitBase.e_KindUnitStatus.DefUp,
                    GetSubStatus(master.princess_skill_cds, master.init_def_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_def_effect);
            }
            else if ((master.init_def_effect < 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_def_effect < 100 && GetFlagMul(master.princess_skill_cds)))
            {
                target.ChangeStatus(UnitBase.e_KindUnitStatus.DefDown,
                    GetSubStatus(master.princess_skill_cds, master.init_def_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_def_effect);
            }
        }

        //回復力増
        if (master.init_heal_effect != 0)
        {
            if ((master.init_heal_effect > 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_heal_effect > 100 && GetFlagMul(master.princess_skill_cds)))
            {
                target.ChangeStatus(UnitBase.e_KindUnitStatus.CareUp,
                    GetSubStatus(master.princess_skill_cds, master.init_heal_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_heal_effect);
            }
            else if ((master.init_heal_effect < 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_heal_effect < 100 && GetFlagMul(master.princess_skill_cds)))
            {
                target.ChangeStatus(UnitBase.e_KindUnitStatus.CareDown,
                    GetSubStatus(master.princess_skill_cds, master.init_heal_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_heal_effect);
            }
        }

        // Skills 1, 2, 16, 17 and 22 call without otherStatus, so for them this block is skipped
        // and init_other_effect never becomes a stat change.
        if (master.init_other_effect != 0)
        {
            // Whether ApsUp or ApsDown was passed only opens this block; the status actually
            // applied is chosen from the value below. So Skill9, which passes ApsUp for a value of
            // 150, still ends in ApsDown.
            if (otherStatus == UnitBase.e_KindUnitStatus.ApsUp || otherStatus == UnitBase.e_KindUnitStatus.ApsDown)
            {
                // Here the direction is inverted compared with the other stats. In multiplicative
                // mode, a value below 100 maps to ApsUp and a value above 100 maps to ApsDown. The
                // value is passed divided by 100 as a float (80 becomes 0.8), since GetAps uses it
                // as a raw factor.
                if ((master.init_other_effect > 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_other_effect < 100 && GetFlagMul(master.princess_skill_cds)))
                {
                    // GetSubStatus still receives the undivided value, so 80 is tagged DivPSkill
                    // and 150 MulPSkill even though the stored amount is the divided one.
                    target.ChangeStatus(UnitBase.e_KindUnitStatus.ApsUp,
                    GetSubStatus(master.princess_skill_cds, master.init_other_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_other_effect / 100f);
                }
                else if ((master.init_other_effect < 0 && !GetFlagMul(master.princess_skill_cds)) || (master.init_other_effect > 100 && GetFlagMul(master.princess_skill_cds)))
                {
                    target.ChangeStatus(UnitBase.e_KindUnitStatus.ApsDown,
                    GetSubStatus(master.princess_skill_cds, master.init_other_effect), removeFlag, master.init_act_time, userManagementNumber,
                    master.init_other_effect / 100f);
                }
            }
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-1
    /// 自軍のデバフを掛け算で軽減する
    /// </summary>
    private static void Skill1(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        // areaCheck is false, so every unit that passes CheckTarget is chosen wherever it stands.
        // init_other_effect is handed over as the range but does not change the result.
        List<UnitBase> targets = GetTarget(master, false, master.init_other_effect, false, 0);
        if (!removeFlag)
        {
            // The effect plays only on the apply call and starts before the statuses change. On
            // removal the targets are chosen again from the current field, so the units that lose
            // the status are whichever match at that moment.
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
        }
        foreach (UnitBase user in targets)
        {
            // Code 1 is additive, so each stat amount is stored as AddPSkill or SubPSkill rather
            // than as a percentage.
            UpdateParamStatus(master, removeFlag, user);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-2
    /// 自軍のバフを掛け算で強化する
    /// </summary>
    private static void Skill2(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        // Same selection as skill 1, but code 2 is multiplicative, so the stat values are read as
        // percentages against 100.
        List<UnitBase> targets = GetTarget(master, false, master.init_other_effect, false, 0);
        if (!removeFlag)
        {
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
        }
        foreach (UnitBase user in targets)
        {
            // On removal this repeats each ChangeStatus with removeFlag true and the same amounts
            // taken from the master record.
            UpdateParamStatus(master, removeFlag, user);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-3
    /// 敵にものすごい魔法爆撃をぶつける
    /// </summary>
    private static void Skill3(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        List<UnitBase> targets = new List<UnitBase>();
        if (!removeFlag)
        {
            // Targets are limited to the range init_other_effect around the princess, and each one
            // gets the same flat init_damage_effect.
            targets = GetTarget(master, true, master.init_other_effect, false, 0);
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targets)
            {
                damageData.Add(new QuestSkillEffect.DamageInfo(user, master.init_damage_effect, false));
            }
            //ここで演出
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            // This method changes nothing itself; it only hands the damage list to
            // PlayEffectWithDamage, and a removal call does nothing.
            skillEffect.PlayEffectWithDamage(damageData,false,false);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-4
    /// 敵に100%の魔法LA
    /// </summary>
    private static void Skill4(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag,UnitBase owner)
    {
        List<UnitBase> targets = new List<UnitBase>();
        if (!removeFlag)
        {
            // Damage is the princess's base attack scaled by init_damage_effect as a percentage:
            // base attack 200 with 150 gives 300 for every target in range.
            float damage = SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Princess) * (master.init_damage_effect / 100f);
            targets = GetTarget(master, true, master.init_other_effect, false, 0);
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targets)
            {
                damageData.Add(new QuestSkillEffect.DamageInfo(user, damage, false));
            }
            //ここで演出
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData,false,false);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-5
    /// 策敵レンジ内にいる敵を一人につき招雷1本
    /// </summary>
    private static void Skill5(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        List<UnitBase> targets = new List<UnitBase>();
        if (!removeFlag)
        {
            // With range 0 and areaCheck false, every matching unit on the field is hit regardless
            // of distance with the flat init_damage_effect. The second PlayEffectWithDamage
            // argument is true here, unlike in skills 3 and 4.
            targets = GetTarget(master, false, 0, false, 0);
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targets)
            {
                damageData.Add(new QuestSkillEffect.DamageInfo(user, master.init_damage_effect, false));
            }
            //ここで演出
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData, true, false);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-6
    /// 策敵レンジ内にいる敵を一人につきラストワード
    /// </summary>
    private static void Skill6(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        List<UnitBase> targets = new List<UnitBase>();
        if (!removeFlag)
        {
            targets = GetTarget(master, false, 0, false, 0);
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targets)
            {
                // Damage scales with each target's current HP from GetHp, so units with more HP
                // left are dealt more.
                damageData.Add(new QuestSkillEffect.DamageInfo(user, user.GetHp() * (master.init_damage_effect / 100), false));
            }
            //ここで演出
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData, true, false);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-7
    /// 指定したユニットのチャージ上昇（レスト回転以外）
    /// </summary>
    private static void Skill7(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        // This skill walks only UnitManager's Dangans instead of using GetTarget, so walls, the
        // guard, the princess and enemies are never affected. The filter lists are split here for
        // CheckTarget.
        string[] unit_cds = master.unit_cds.Split(',');
        string[] unit_breed_cds = master.unit_breed_cds.Split(',');
        string[] unit_sex_cds = master.unit_sex_cds.Split(',');
        string[] unit_shot_cds = master.unit_shot_cds.Split(',');

        List<UnitBase> targets = new List<UnitBase>();

        foreach (UnitDangan dangan in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
        {
            // CheckTarget still rejects inactive or downed units, so a dangan that is down at
            // removal time is skipped even if it was charged earlier.
            bool isTarget = CheckTarget(dangan, unit_cds, unit_breed_cds, unit_sex_cds, unit_shot_cds);
            int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Princess.GetUserManagementNumber();
            if (isTarget)
            {
                if (!removeFlag)
                {
                    targets.Add(dangan);
                    // Only a positive init_other_effect is added as an AddPSkill charge amount.
                    // With 0 or a negative value the unit's own status is left alone, but the team
                    // change below still happens.
                    if (master.init_other_effect > 0)
                    {
                        dangan.ChangeStatus(UnitBase.e_KindUnitStatus.ChargeUp, UnitBase.e_KindUnitStatusSub.AddPSkill, removeFlag, master.init_act_time, userManagementNumber,
                            master.init_other_effect);
                    }
                    // The team-wide ChargeAdd change is made once per matching dangan, so three
                    // matches register it three times; removal mirrors this by calling it with
                    // true once for each match.
                    SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.ChargeAdd, master.init_act_time, userManagementNumber, false);
                }
                else
                {
                    if (master.init_other_effect > 0)
                    {
                        dangan.ChangeStatus(UnitBase.e_KindUnitStatus.ChargeUp, UnitBase.e_KindUnitStatusSub.AddPSkill, removeFlag, master.init_act_time, userManagementNumber,
                            master.init_other_effect);
                    }
                    SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.ChargeAdd, master.init_act_time, userManagementNumber, true);
                }
            }
        }
        // targets is filled only on the apply path, so the effect plays on the dangans that
        // matched.
        if (!removeFlag)
        {
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-8
    /// 指定したユニットのチャージ低下（レスト回転以外）
    /// </summary>
    private static void Skill8(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        string[] unit_cds = master.unit_cds.Split(',');
        string[] unit_breed_cds = master.unit_breed_cds.Split(',');
        string[] unit_sex_cds = master.unit_sex_cds.Split(',');
        string[] unit_shot_cds = master.unit_shot_cds.Split(',');

        List<UnitBase> targets = new List<UnitBase>();
        int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Princess.GetUserManagementNumber();

        foreach (UnitDangan dangan in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
        {
            bool isTarget = CheckTarget(dangan, unit_cds, unit_breed_cds, unit_sex_cds, unit_shot_cds);
            if (isTarget)
            {
                //上昇
                if (master.init_other_effect < 100)
                {
                    // Multiplicative charge: a value below 100 is stored under ChargeUp and one
                    // above 100 under ChargeDown, both tagged MulPSkill. With 80, CalcParam code 2
                    // folds ChargeUp to a factor of 0.8. Exactly 100 adds no unit status but still
                    // triggers the team change below.
                    dangan.ChangeStatus(UnitBase.e_KindUnitStatus.ChargeUp, UnitBase.e_KindUnitStatusSub.MulPSkill, removeFlag, master.init_act_time, userManagementNumber,
                        master.init_other_effect);
                }
                else if (master.init_other_effect > 100)
                {
                    // removeFlag is passed straight through, so removal takes the same branch as
                    // long as the master value has not changed.
                    dangan.ChangeStatus(UnitBase.e_KindUnitStatus.ChargeDown, UnitBase.e_KindUnitStatusSub.MulPSkill, removeFlag, master.init_act_time, userManagementNumber,
                        master.init_other_effect);
                }

                // As in skill 7, the team ChargeAdd change is made once per matching dangan, with
                // false on apply and true on removal.
                if (!removeFlag)
                {
                    targets.Add(dangan);
                    SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.ChargeAdd, master.init_act_time, userManagementNumber, false);
                }
                else
                {
                    SingletonMonoBehaviour<UnitManager>.Instance.ChangeStatusMyTeam(UnitManager.eKindStatusMyTeam.ChargeAdd, master.init_act_time, userManagementNumber, true);
                }
            }
        }
        if (!removeFlag)
        {
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-9
    /// 施敵レンジ内の上昇を無効化（バリちゃん除く）
    /// </summary>
    private static void Skill9(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        // Every matching unit is affected, with no range or cap. Skills 9 and 10 share this body,
        // and both codes are multiplicative.
        List<UnitBase> targets = GetTarget(master, false, 0, false, 0);
        if (!removeFlag)
        {
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
        }
        foreach (UnitBase user in targets)
        {
            //移動速度を上昇させる(効果の数字はpskillの値で計算してある)
            if (master.init_other_effect > 100)
            {
                // A value of exactly 100 takes neither branch, so UpdateParamStatus is not called
                // and none of the HP, attack, defence or heal values are applied either.
                UpdateParamStatus(master, removeFlag, user, UnitBase.e_KindUnitStatus.ApsUp);
            }
            //移動速度を低下させる(効果の数字はpskillの値で計算してある)
			else if(master.init_other_effect < 100)
            {
                UpdateParamStatus(master, removeFlag, user, UnitBase.e_KindUnitStatus.ApsDown);
            }
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-10
    /// 施敵レンジ内の上昇効果を30％にする（バリちゃん除く）
    /// </summary>
    private static void Skill10(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        // Same body as skill 9, including the skip at exactly 100 and the attack-speed direction
        // being chosen inside UpdateParamStatus.
        List<UnitBase> targets = GetTarget(master, false, 0, false, 0);
        if (!removeFlag)
        {
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
        }
        foreach (UnitBase user in targets)
        {
			//移動速度を上昇させる(効果の数字はpskillの値で計算してある)
            if (master.init_other_effect > 100)
            {
                UpdateParamStatus(master, removeFlag, user, UnitBase.e_KindUnitStatus.ApsUp);
            }
			//移動速度を低下させる(効果の数字はpskillの値で計算してある)
            else if (master.init_other_effect < 100)
            {
                UpdateParamStatus(master, removeFlag, user, UnitBase.e_KindUnitStatus.ApsDown);
            }
        }
    }

    /// <summary>
    /// The units that skill 11 gave its count to, so that its removal takes it back from them.
    /// </summary>
    private static List<UnitBase> s_Skill11Targets = new List<UnitBase>();

    /// <summary>
    /// レアチェンジプリンセススキル効果-11
    /// 施敵レンジ内の攻撃回数を＋１
    /// </summary>
    private static void Skill11(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        // Apply selects fresh targets; removal reuses the stored list so the same units lose the
        // count even if they no longer match. This line has to read s_Skill11Targets before the
        // next line replaces it.
        List<UnitBase> targets = removeFlag ? s_Skill11Targets : GetTarget(master, false, 0, false, 0);
        // After removal the stored list is replaced with an empty one, so a second removal without
        // an apply changes nothing. Because the field is static it is shared by every owner using
        // skill 11, and a second apply replaces the list kept by the first.
        s_Skill11Targets = removeFlag ? new List<UnitBase>() : targets;
        if (!removeFlag)
        {
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
        }
        foreach (UnitBase user in targets)
        {
            if (!removeFlag)
            {
                // The count is added directly and taken back directly on removal from the same
                // units, so applying twice without removing stacks.
                user.AtkCountMax += master.init_other_effect;
            }
            else
            {
                // The subtraction uses the current master value, so the count returns to its
                // earlier value only if init_other_effect is the same as when it was added.
                user.AtkCountMax -= master.init_other_effect;
            }
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-12
    /// 敵毒の強化版
    /// </summary>
    private static void Skill12(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Princess.GetUserManagementNumber();
        if (!removeFlag)
        {
            // Apply only: removal does nothing here, and the poison is given a duration instead.
            List<UnitBase> targets = GetTarget(master, true, master.init_other_effect, false, 0);
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
            foreach (UnitBase target in targets)
            {
                // Units under InvalidPoison, which skill 23 grants, are skipped entirely.
                if (!target.CheckActiveStatus(UnitBase.e_KindUnitStatus.InvalidPoison))
                {
                    // The duration is init_act_time divided by 1000, and the amount is the
                    // princess's base attack times init_damage_effect percent. For example, 6000
                    // and 25 with base attack 200 give a duration value of 6 and an amount of 50.
                    target.ChangeStatus(UnitBase.e_KindUnitStatus.Poison, UnitBase.e_KindUnitStatusSub.None, false, master.init_act_time / 1000f, userManagementNumber, SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Princess) * (master.init_damage_effect / 100f));
                }
            }
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-13
    /// 敵凍結LV2
    /// </summary>
    private static void Skill13(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Princess.GetUserManagementNumber();
        if (!removeFlag)
        {
            // Targets within init_other_effect of the princess are frozen for init_act_time /
            // 1000, so 3000 gives 3. No amount is passed to ChangeStatus.
            List<UnitBase> targets = GetTarget(master, true, master.init_other_effect, false, 0);
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
            foreach (UnitBase target in targets)
            {
                target.ChangeStatus(UnitBase.e_KindUnitStatus.Freeze, UnitBase.e_KindUnitStatusSub.None, false, master.init_act_time / 1000f, userManagementNumber);
            }
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-14
    /// 敵に確定HP値割合LA
    /// </summary>
    private static void Skill14(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        if (!removeFlag)
        {
            // Here init_hp_effect is not an HP change but the most targets kept: units in range
            // are cut down to that count at random by GetRandomTargets.
            List<UnitBase> targets = GetTarget(master, true, master.init_other_effect, true, master.init_hp_effect);
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targets)
            {
                // Every kept target takes the same flat init_damage_effect.
                damageData.Add(new QuestSkillEffect.DamageInfo(user, master.init_damage_effect, false));
            }
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData, false, false);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-15
    /// 敵に攻撃倍率値LA
    /// </summary>
    private static void Skill15(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        if (!removeFlag)
        {
            // Same range and random cap as skill 14, but the damage is the princess's base attack
            // times init_damage_effect percent.
            List<UnitBase> targets = GetTarget(master, true, master.init_other_effect, true, master.init_hp_effect);
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targets)
            {
                damageData.Add(new QuestSkillEffect.DamageInfo(user, SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Princess) * (master.init_damage_effect / 100f), false));
            }
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData, false, false);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-16
    /// 敵をデバフ付きで攻撃（補正値適応）
    /// </summary>
    private static void Skill16(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        // Both lists are built on apply and on removal. targets receives the stat change through
        // UpdateParamStatus; the enemy list, limited to init_other_effect around the princess,
        // receives the damage. The enemy list ignores the master filter lists and only checks that
        // an enemy is active and not down.
        List<UnitBase> targets = GetTarget(master, false, 0, false, 0);//バフ
        List<UnitBase> targetsEnemy = GetTargetEnemy(true, master.init_other_effect, false, 0);//対象の敵
        if (!removeFlag)
        {
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targetsEnemy)
            {
                damageData.Add(new QuestSkillEffect.DamageInfo(user, master.init_damage_effect, false));
            }
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData, false, false);
        }
        // Code 16 is additive, so the stat values are signed amounts. This loop runs on both apply
        // and removal, while damage is dealt only on apply.
        foreach (UnitBase user in targets)
        {
            UpdateParamStatus(master, removeFlag, user);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-17
    /// 敵をデバフ付きで攻撃（補正値無視）
    /// </summary>
    private static void Skill17(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        // Same as skill 16, except that damage scales with the princess's base attack: base 200
        // with init_damage_effect 120 gives 240 per enemy.
        List<UnitBase> targets = GetTarget(master, false, 0, false, 0);//バフ
        List<UnitBase> targetsEnemy = GetTargetEnemy(true, master.init_other_effect, false, 0);//対象の敵
        if (!removeFlag)
        {
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targetsEnemy)
            {
                damageData.Add(new QuestSkillEffect.DamageInfo(user, SingletonMonoBehaviour<UnitActionController>.Instance.GetBaseAtkParam(SingletonMonoBehaviour<UnitManager>.Instance.Princess) * (master.init_damage_effect / 100f), false));
            }
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData, false, false);
        }
        foreach (UnitBase user in targets)
        {
            UpdateParamStatus(master, removeFlag, user);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-18
    /// 施敵レンジ内　のHP回復HP値倍率
    /// </summary>
    private static void Skill18(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Princess.GetUserManagementNumber();
        if (!removeFlag)
        {
            // No range check; init_other_effect is the most units kept, chosen at random when more
            // match.
            List<UnitBase> targets = GetTarget(master, false, 0, true, master.init_other_effect);
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
            foreach (UnitBase target in targets)
            {
                // The regen amount comes from each target's own data HP, not its current HP: data
                // HP 1000 with init_damage_effect 10 passes 100.
                target.ChangeStatus(UnitBase.e_KindUnitStatus.Regen, UnitBase.e_KindUnitStatusSub.None, false, master.init_act_time / 1000f, userManagementNumber, target.UnitData.Data.Hp * (master.init_damage_effect / 100f));
            }
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-19
    /// 施敵レンジ内のユニット　導える。演出のみ
    /// </summary>
    private static void Skill19(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        if (!removeFlag)
        {
            // Builds flat init_damage_effect entries for up to init_other_effect random matching
            // units. The method changes no status, and removal does nothing.
            List<UnitBase> targets = GetTarget(master, false, 0, true, master.init_other_effect);
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targets)
            {
                damageData.Add(new QuestSkillEffect.DamageInfo(user, master.init_damage_effect, false));
            }
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData, true, false);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-20
    /// 施敵レンジ内のユニットの現在HP量の〇〇％を回復
    /// </summary>
    private static void Skill20(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        if (!removeFlag)
        {
            // Uses the same random cap as skill 19, but each target's amount is built from its
            // current HP via GetHp.
            List<UnitBase> targets = GetTarget(master, false, 0, true, master.init_other_effect);
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targets)
            {
                damageData.Add(new QuestSkillEffect.DamageInfo(user, user.GetHp() * (master.init_damage_effect / 100), false));
            }
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData, true, false);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-21
    /// ユニットの現在HP量の〇〇％のダメSE有り
    /// </summary>
    private static void Skill21(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        if (!removeFlag)
        {
            // Targets are limited by range around the princess, with no cap.
            List<UnitBase> targets = GetTarget(master, true, master.init_other_effect, false, 0);
            List<QuestSkillEffect.DamageInfo> damageData = new List<QuestSkillEffect.DamageInfo>();
            foreach (UnitBase user in targets)
            {
                // The amount is a share of current HP: 800 HP with init_damage_effect 25 gives
                // 200.
                float damege = user.GetHp() * (master.init_damage_effect / 100f);
                damageData.Add(new QuestSkillEffect.DamageInfo(user, damege, false));
            }
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffectWithDamage(damageData, false, false);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-22
    /// 施敵レンジ内のHP回復・攻撃力・防御力上昇・MAXHP上昇を無効化
    /// </summary>
    private static void Skill22(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        //掛け算で軽減
        List<UnitBase> targets = GetTarget(master, false, master.init_other_effect, false, 0);
        // Targets are all matching units, with no range. Regen is added only on apply, while the
        // multiplicative stat changes run on both apply and removal.
        int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Princess.GetUserManagementNumber();
        if (!removeFlag)
        {
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
        }
        foreach (UnitBase user in targets)
        {
            if (!removeFlag)
            {
                // The regen amount here is the flat init_damage_effect, not a share of HP as in
                // skill 18, and its duration is init_act_time / 1000.
                user.ChangeStatus(UnitBase.e_KindUnitStatus.Regen, UnitBase.e_KindUnitStatusSub.None, false, master.init_act_time / 1000f, userManagementNumber, master.init_damage_effect);
            }
            UpdateParamStatus(master, removeFlag, user);
        }
    }

    /// <summary>
    /// レアチェンジプリンセススキル効果-23
    /// 施敵レンジ内の状態異常を無効化
    /// </summary>
    private static void Skill23(MasterPrincessSkill.MasterPrincessSkillData master, bool removeFlag)
    {
        int userManagementNumber = SingletonMonoBehaviour<UnitManager>.Instance.Princess.GetUserManagementNumber();
        if (!removeFlag)
        {
            // Up to init_other_effect random matching units, with no range check.
            List<UnitBase> targets = GetTarget(master, false, 0, true, master.init_other_effect);//状態異常
            var skillEffect = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.SkillEffects[0];
            skillEffect.PlayEffect(targets);
            foreach (UnitBase target in targets)
            {
                // Skill 12 checks for this InvalidPoison status and skips poisoning such units.
                // Removal does nothing here.
                target.ChangeStatus(UnitBase.e_KindUnitStatus.InvalidPoison, UnitBase.e_KindUnitStatusSub.None, false, master.init_act_time / 1000f, userManagementNumber);
            }
        }
    }

    /// <summary>
    /// ターゲットをランダムに抽出する
    /// </summary>
    private static List<UnitBase> GetRandomTargets(List<UnitBase> targets, int targetCnt)
    {
        // The list is trimmed in place and the same instance is returned, so the caller's list
        // shrinks too. Nothing is removed when targetCnt is at least the count.
        int maxZatabu = targets.Count - targetCnt;

        if (maxZatabu > 0)
        {
            // Each pass removes one entry at a random index, and the int form of
            // UnityEngine.Random.Range excludes its upper bound. With 5 units and targetCnt 2,
            // three random entries are removed and the two survivors keep their original order.
            while (targetCnt < targets.Count)
            {
                int removeID = UnityEngine.Random.Range(0, targets.Count);
                targets.RemoveAt(removeID);
            }
        }

        return targets;
    }

    /// <summary>
    /// プリンセススキル効果量取得
    /// </summary>
    public static float CalcPrincessSkillParam(UnitBase owner, UnitBase.e_KindUnitStatus kind, int code)
    {
        // Public entry point for other code to read back the combined effect of princess-skill
        // entries of one status kind on a unit. code selects additive (1) or multiplicative (2)
        // folding; this is not the skill code.
        float param = CalcParam(owner, kind, code);
        return param;
    }

    /// <summary>
    /// ちゃ効果の時のパラメータを計算
    /// </summary>
    private static float CalcParam(UnitBase user, UnitBase.e_KindUnitStatus kind, int code)
    {
        float param = 0;
        switch (code)
        {
            //加減
            case 1:
                // Code 1 sums otherEffect over every entry of this kind tagged AddPSkill or
                // SubPSkill, ignoring entries with other tags. A +30 entry and a -10 entry give
                // 20; with the status inactive the result is 0.
                if (user.CheckActiveStatus(kind)) 
                {
                    foreach (UnitBase.StatusAilment ailment in user.MyStatusAilment)
                    {
                        if (ailment.mainStatus == kind)
                        {
                            if ( ailment.subStatus==UnitBase.e_KindUnitStatusSub.AddPSkill || ailment.subStatus==UnitBase.e_KindUnitStatusSub.SubPSkill )
                            {
                                param += ailment.otherEffect;
                            }
                        }
                    }
                }
                else 
                {
                    param = 0;
                }
                break;

            //乗除
            case 2:
                // Code 2 starts from 1, so an inactive status or a set with no matching entries
                // leaves the factor neutral.
                param = 1;
                if (user.CheckActiveStatus(kind))
                {
                    foreach (UnitBase.StatusAilment ailment in user.MyStatusAilment)
                    {
                        if (ailment.mainStatus == kind)
                        {
                            if (ailment.subStatus == UnitBase.e_KindUnitStatusSub.MulPSkill || ailment.subStatus == UnitBase.e_KindUnitStatusSub.DivPSkill)
                            {
                                // Each percentage becomes a factor and the factors multiply:
                                // MulPSkill 150 and DivPSkill 80 give 1.5 × 0.8 = 1.2.
                                param *= (ailment.otherEffect / 100f);
                            }
                        }
                    }
                }
                break;
            default:
                // Any other code returns the neutral factor 1 without looking at the unit.
                param = 1;
                break;
        }
        return param;
    }

    /// <summary>
    /// 対象を選ぶ
    /// </summary>
    private static List<UnitBase> GetTarget(MasterPrincessSkill.MasterPrincessSkillData master, bool areaCheck, int range, bool maxCheck, int max)
    {
        List<UnitBase> ret = new List<UnitBase>();

        // The master fields are comma-separated code lists. An empty field splits into one empty
        // entry, which CheckTarget skips, so that filter then matches nothing.
        string[] unit_cds = master.unit_cds.Split(',');
        string[] unit_breed_cds = master.unit_breed_cds.Split(',');
        string[] unit_sex_cds = master.unit_sex_cds.Split(',');
        string[] unit_shot_cds = master.unit_shot_cds.Split(',');

        // Candidates are collected in a fixed order: walls, the guard, the princess, dangans, then
        // the boss and enemies of the current battle task. The cap removes entries at random
        // indices, so position in this order favours no unit.
        foreach (UnitBase user in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
        {
            bool isTarget = CheckTarget(user, unit_cds, unit_breed_cds, unit_sex_cds, unit_shot_cds);

            if (isTarget)
            {
                // The area test, measured from the princess with the given range, runs for every
                // matching unit, but its result only counts when areaCheck is true.
                bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                    range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, user);
                if (areaFlag || !areaCheck)
                {
                    ret.Add(user);
                }
            }
        }


        {

            // The guard and the princess are single units, tested in their own blocks under the
            // same rules. The princess can select itself, and CheckTarget's code 5 matches it
            // alone.
            bool isTarget = CheckTarget(SingletonMonoBehaviour<UnitManager>.Instance.Guard, unit_cds, unit_breed_cds, unit_sex_cds, unit_shot_cds);

            if (isTarget)
            {
                bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                    range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, SingletonMonoBehaviour<UnitManager>.Instance.Guard);
                if (areaFlag || !areaCheck)
                {
                    ret.Add(SingletonMonoBehaviour<UnitManager>.Instance.Guard);
                }
            }
        }

        {

            bool isTarget = CheckTarget(SingletonMonoBehaviour<UnitManager>.Instance.Princess, unit_cds, unit_breed_cds, unit_sex_cds, unit_shot_cds);

            if (isTarget)
            {
                bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                    range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, SingletonMonoBehaviour<UnitManager>.Instance.Princess);
                if (areaFlag || !areaCheck)
                {
                    ret.Add(SingletonMonoBehaviour<UnitManager>.Instance.Princess);
                }
            }
        }

        foreach (UnitDangan user in SingletonMonoBehaviour<UnitManager>.Instance.Dangans)
        {
            bool isTarget = CheckTarget(user, unit_cds, unit_breed_cds, unit_sex_cds, unit_shot_cds);

            if (isTarget)
            {
                bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                    range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, user);
                if (areaFlag || !areaCheck)
                {
                    ret.Add(user);
                }
            }
        }

        List<UnitEnemy> targetEnemy = new List<UnitEnemy>();
        // Which enemies are candidates depends on the battle task. Normal fights use the regular
        // enemy list; boss and rare-boss fights test the boss itself and then its child list. Any
        // other task adds no enemies.
        switch (SingletonMonoBehaviour<QuestMain>.Instance.BattleTask)
        {
            case QuestConstants.eKindQuestBattleTask.Normal:
                targetEnemy = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys;
                break;
            case QuestConstants.eKindQuestBattleTask.Boss:
                targetEnemy = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossChildEnemys;

                {
                    bool isTarget = CheckTarget(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy, unit_cds, unit_breed_cds, unit_sex_cds, unit_shot_cds);

                    if (isTarget)
                    {
                        bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                            range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
                        if (areaFlag || !areaCheck)
                        {
                            ret.Add(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
                        }
                    }
                }

                break;
            case QuestConstants.eKindQuestBattleTask.RareBoss:
                targetEnemy = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossChildEnemys;
                {
                    bool isTarget = CheckTarget(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy, unit_cds, unit_breed_cds, unit_sex_cds, unit_shot_cds);

                    if (isTarget)
                    {
                        bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                            range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
                        if (areaFlag || !areaCheck)
                        {
                            ret.Add(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
                        }
                    }
                }

                break;
            default:
                break;
        }

        // Regular or child enemies go through the same filter and area rules as friendly units.
        foreach (UnitEnemy user in targetEnemy)
        {
            bool isTarget = CheckTarget(user, unit_cds, unit_breed_cds, unit_sex_cds, unit_shot_cds);

            if (isTarget)
            {
                bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                    range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, user);
                if (areaFlag || !areaCheck)
                {
                    ret.Add(user);
                }
            }
        }

        //最大数による絞込み
        if (maxCheck)
        {
            // With maxCheck the list is trimmed to max entries at random, with friendly and enemy
            // units pooled together.
            return GetRandomTargets(ret, max);
        }
        return ret;
    }

    /// <summary>
    /// 対象を選ぶ(敵限定)
    /// </summary>
    private static List<UnitBase> GetTargetEnemy(bool areaCheck, int range, bool maxCheck, int max)
    {
        // Enemy-only selection that bypasses CheckTarget: an enemy counts when its GameObject is
        // active and it is not down or in its down animation, whatever its standing, breed, sex or
        // type.
        List<UnitBase> ret = new List<UnitBase>();
        List<UnitEnemy> targets = new List<UnitEnemy>();
        switch (SingletonMonoBehaviour<QuestMain>.Instance.BattleTask)
        {
            case QuestConstants.eKindQuestBattleTask.Normal:
                targets = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys;
                break;
            case QuestConstants.eKindQuestBattleTask.Boss:
                targets = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossChildEnemys;
                // The boss is tested first, so it comes before its children in the result.
                if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.gameObject.activeSelf &&
                !SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.CheckDownOrDownAnim())
                {
                    bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                        range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
                    if (areaFlag || !areaCheck)
                    {
                        ret.Add(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
                    }
                }
                break;
            case QuestConstants.eKindQuestBattleTask.RareBoss:
                targets = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossChildEnemys;
                if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.gameObject.activeSelf &&
                !SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.CheckDownOrDownAnim())
                {
                    bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                        range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
                    if (areaFlag || !areaCheck)
                    {
                        ret.Add(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy);
                    }
                }
                break;
            default:
                break;
        }
        foreach (UnitEnemy user in targets)
        {
            if (user.gameObject.activeSelf && !user.CheckDownOrDownAnim())
            {
                bool areaFlag = QuestHitAreaFactory.CheckTargetArea(
                    range, SingletonMonoBehaviour<UnitManager>.Instance.Princess, user);
                if (areaFlag || !areaCheck)
                {
                    ret.Add(user);
                }
            }
        }
        // Same random cap as GetTarget.
        if (maxCheck)
        {
            return GetRandomTargets(ret, max);
        }
        return ret;
    }

    /// <summary>
    /// ターゲットとして有効かどうか
    /// </summary>
    private static bool CheckTarget(UnitBase user, string[] targetUnit, string[] targetBreed, string[] targetSex, string[] targetShot)
    {
        // Each stage sets its flag only if the previous stage passed, so the returned shotFlag is
        // true only when all four filters match.
        bool shotFlag = false;
        bool unitFlag = false;
        bool sexFlag = false;
        bool shotyunFlag = false;

        //ダウンしていればnoflag
        if (!user.gameObject.activeSelf || user.CheckDownOrDownAnim())
        {
            // Inactive or downed units are rejected before any filter is read.
            return shotFlag;
        }

        //ユニットの大分類
        for (int count = 0; count < targetUnit.Length; count++)
        {
            // Empty entries, such as those from an empty field or a trailing comma, are skipped.
            // Any other entry is parsed with int.Parse, which throws on text that is not a number.
            if (targetUnit[count].Length > 0 && targetUnit[count] != string.Empty && targetUnit[count] != null)
            {
                // Standing filter: 0 matches any unit; otherwise the entry must equal the unit's
                // standing as an int, and an entry of 6 also accepts the BossEnemy standing. An
                // entry of 5 accepts the princess itself, identified by equal standing and
                // MyNumber. One matching entry is enough.
                if (int.Parse(targetUnit[count]) == 0 || ((int)user.MyStanding == int.Parse(targetUnit[count])) || (int.Parse(targetUnit[count]) == 6 && (user.MyStanding == UnitData.eKindStanding.BossEnemy)))
                {
                    unitFlag = true;
                }
                else if (int.Parse(targetUnit[count]) == 5 && user.MyStanding == SingletonMonoBehaviour<UnitManager>.Instance.Princess.MyStanding && user.MyNumber == SingletonMonoBehaviour<UnitManager>.Instance.Princess.MyNumber)
                {
                    //プリンセスのみ
                    unitFlag = true;
                }
            }
        }
        if (unitFlag)
        {
            //ユニットの種族
            for (int count = 0; count < targetBreed.Length; count++)
            {
                // Breed filter: 0 accepts any unit; otherwise the entry must equal the unit data's
                // BreedType.
                if (targetBreed[count].Length > 0 && targetBreed[count] != string.Empty && targetBreed[count] != null)
                {
                    if (int.Parse(targetBreed[count]) == 0 || user.UnitData.Data.BreedType == int.Parse(targetBreed[count]))
                    {
                        shotyunFlag = true;
                    }
                }
            }
        }
        if (shotyunFlag)
        {
            //ユニットの性別
            for (int count = 0; count < targetSex.Length; count++)
            {
                // Sex filter: 0 accepts any unit; otherwise the entry must equal SexCd.
                if (targetSex[count].Length > 0 && targetSex[count] != string.Empty && targetSex[count] != null)
                {
                    if (int.Parse(targetSex[count]) == 0 || user.UnitData.Data.SexCd == int.Parse(targetSex[count]))
                    {
                        sexFlag = true;
                    }
                }
            }
        }
        if (sexFlag)
        {
            //ユニットの攻撃距離
            for (int count = 0; count < targetShot.Length; count++)
            {
                // The last filter compares against UnitData.Type, with 0 accepting any unit. With
                // "0" in all four fields, every active unit that is not down passes.
                if (targetShot[count].Length > 0 && targetShot[count] != string.Empty && targetShot[count] != null)
                {
                    if (int.Parse(targetShot[count]) == 0 || (user.UnitData.Type == int.Parse(targetShot[count])))
                    {
                        shotFlag = true;
                    }
                }
            }
        }

        return shotFlag;
    }
}
