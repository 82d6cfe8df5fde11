/*
 * Sums the passive ability effects that apply to one unit for a single stat kind and ability code.
 * CalcParam seeds a result list. Unless isWILIDHUNTQuest or isPointQuest is set, it then passes
 * each unit in Walls, and after them the Guard, to CalcAbilityAll. That method gathers a unit's
 * master ability, its qualifying core slots and, in raid boss battles, the quest's extra abilities
 * for the Guard. Each ability must pass CheckCondition and then CheckTarget before CalcAbility
 * adds its scaled value into the shared list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Holds no state of its own: every member is static and reads current QuestMain and UnitManager
/// state, so results change as units fall or counters grow.
/// </summary>
public class QuestAbility
{
    /// <summary>
    /// The owner passed here becomes the user whose targeting and HP conditions are checked. The
    /// first element of the returned list is the total for code, and code 7 also yields a second
    /// element.
    /// </summary>
    public static List<float> CalcAbilityParam(UnitBase owner, UnitBase.e_KindUnitStatus kind, int code)
    {
        return CalcParam(owner, kind, code);
    }
    private static List<float> CalcParam(UnitBase user, UnitBase.e_KindUnitStatus kind, int code)
    {
        List<float> result = new List<float>();
        bool isHostile = true;
        // Index 0 holds the running total. Codes 2, 4, 6 and 15 start it at 1 so that percentage
        // abilities add to or subtract from a neutral factor, while every other code starts from 0
        // and sums flat bonuses.
        result.Add(0);

        if (code == 2 || code == 4 || code == 6 || code == 15) {
            result[0] = 1;
        }

        // Ability 7 writes an HP part to index 0 and an ATK part to index 1. CheckCondition admits
        // ability 7 only when code is 7, so this second slot always exists when CalcAbility writes
        // it.
        if (code == 7)
        {
            result.Add(0);
        }

        // In the two quest modes flagged here no unit contributes, so the result keeps its seeded
        // value of 0, or 1 for the factor codes.
        if (SingletonMonoBehaviour<QuestMain>.Instance.isWILIDHUNTQuest == false &&
            SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest == false)
        {
            // Wall units count as non-leaders. Only the Guard, handled after the loop, gets
            // isLeader true and so doubles the effects of its own master and core abilities.
            for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.Walls.Count; i++)
            {
                CalcAbilityAll(user, SingletonMonoBehaviour<UnitManager>.Instance.Walls[i], kind, code, false, ref result);
            }

            CalcAbilityAll(user, SingletonMonoBehaviour<UnitManager>.Instance.Guard, kind, code, true, ref result);
        }

        if (code == 4 || code == 6 || code == 15) {
            if (isHostile == false) {
                result[0] = 1.0f - result[0];
            }
        }

        return result;
    }

    /// <summary>
    /// Applies every ability source of one unit to the same result list. A master id of 0 means no
    /// master ability. A core is used only when it is non-null and its SlotCd is 1, and then its
    /// SlotId is read as an ability id.
    /// </summary>
    private static void CalcAbilityAll(UnitBase user, UnitBase owner, UnitBase.e_KindUnitStatus kind, int code, bool isLeader, ref List<float> result)
    {
        UserUnitListData data = owner.UnitData.Data;
        if (data.MasterData.mst_ability_id != 0)
        {
            // The master ability scales with PassiveSkillLevel, while cores and raid extras are
            // evaluated at level 1, which yields their init values alone.
            CalcAbilityOnce(user, owner, kind, code, data.MasterData.mst_ability_id, isLeader, data.PassiveSkillLevel, ref result);
        }

        if(data.Core1 != null && data.Core1.SlotCd == 1) {
            CalcAbilityOnce(user, owner, kind, code, data.Core1.SlotId, isLeader, 1, ref result);
        }
        if(data.Core2 != null && data.Core2.SlotCd == 1) {
            CalcAbilityOnce(user, owner, kind, code, data.Core2.SlotId, isLeader, 1, ref result);
        }

        // In raid boss battles the quest's strong_mst_ability_id entries are applied through the
        // Guard only, with isLeader false so they are not doubled. Zero entries are skipped.
        if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle == true &&
            isLeader == true)
        {
            for (int i = 0; i < SingletonMonoBehaviour<QuestMain>.Instance.DataQuest.strong_mst_ability_id.Count; i++)
            {
                int ability_id = SingletonMonoBehaviour<QuestMain>.Instance.DataQuest.strong_mst_ability_id[i];
                if (ability_id != 0)
                {
                    CalcAbilityOnce(user, owner, kind, code, ability_id, false, 1, ref result);
                }
            }
        }
    }

    /// <summary>
    /// Looks up the master by the id's decimal string, and an unknown id contributes nothing. The
    /// condition is checked first, so the five-field target parse runs only for abilities whose
    /// code and execution condition pass.
    /// </summary>
    private static void CalcAbilityOnce(UnitBase user, UnitBase owner, UnitBase.e_KindUnitStatus kind, int code, int abilityId, bool isLeader, int skillLevel, ref List<float> result)
    {
        MasterAbility.MasterAbilityData master = MasterAbility.Get(abilityId.ToString());
        if (master != null)
        {
            bool isCondition = CheckCondition(owner, user, master, code);

            if (isCondition == true) {
                bool isTarget = CheckTarget(user, owner, master);
                if (isTarget == true)
                {
                    CalcAbility(master, kind, isLeader, skillLevel, ref result);
                }
            }
        }
    }

    /// <summary>
    /// Splits the five comma-separated master fields. In the overload below, unit_shot_type_cds is
    /// matched against UnitData.Type and unit_shot_fire_cds against BulletCd.
    /// </summary>
    private static bool CheckTarget(UnitBase user, UnitBase owner, MasterAbility.MasterAbilityData master)
    {
        string[] unitCd = master.unit_cds.Split(new char[] { ',' });
        string[] breedCd = master.unit_breed_cds.Split(new char[] { ',' });
        string[] sexCd = master.unit_sex_cds.Split(new char[] { ',' });
        string[] shotCd = master.unit_shot_type_cds.Split(new char[] { ',' });
        string[] fireCd = master.unit_shot_fire_cds.Split(new char[] { ',' });
        return CheckTarget(user, owner, unitCd, breedCd, sexCd, shotCd, fireCd);
    }

    /// <summary>
    /// Checks the lists in a cascade (unit, breed, sex, type, bullet), evaluating each stage only
    /// if the previous one matched. Within a stage, any entry that is 0 or equals the user's value
    /// passes it, so 0 acts as a wildcard. Zero-length entries are skipped, so a field with no
    /// non-empty entry fails. A non-numeric entry makes int.Parse throw. Example: unit "1,2", breed
    /// "0", sex "2", for a user with standing 2 and sex 1, passes the unit and breed stages, fails
    /// sex, and returns false.
    /// </summary>
    private static bool CheckTarget(UnitBase user, UnitBase owner, string[] targetUnit, string[] targetBreed, string[] targetSex, string[] targetShot, string[] targetShotType)
    {
        bool isTarget = false;
        bool unitCheck = false;
        bool breedCheck = false;
        bool sexCheck = false;
        bool shotCheck = false;

        for (int i = 0; i < targetUnit.Length; i++) {
            if (targetUnit[i].Length > 0 && targetUnit[i] != string.Empty && targetUnit[i] != null) {
                // Unit entry 6 also matches a BossEnemy user. Entry 5 matches only when user and
                // owner share standing and number, that is, when the ability's owner is the unit
                // being evaluated.
                if (int.Parse(targetUnit[i]) == 0 || (int)user.MyStanding == int.Parse(targetUnit[i]) ||
                    (int.Parse(targetUnit[i]) == 6 && user.MyStanding == UnitData.eKindStanding.BossEnemy))
                {
                    unitCheck = true;
                }
                else if (int.Parse(targetUnit[i]) == 5 && user.MyStanding == owner.MyStanding && user.MyNumber == owner.MyNumber) {
                    unitCheck = true;
                }
            }
        }

        if(unitCheck == true) {
            for (int i = 0; i < targetBreed.Length; i++) {
                if (targetBreed[i].Length > 0 && targetBreed[i] != string.Empty && targetBreed[i] != null) {
                    if (int.Parse(targetBreed[i]) == 0 || user.UnitData.Data.BreedType == int.Parse(targetBreed[i])) {
                        breedCheck = true;
                    }
                }
            }
        }

        if(breedCheck == true) {
            for (int i = 0; i < targetSex.Length; i++) {
                if (targetSex[i].Length > 0 && targetSex[i] != string.Empty && targetSex[i] != null) {
                    if (int.Parse(targetSex[i]) == 0 || user.UnitData.Data.SexCd == int.Parse(targetSex[i])) {
                        sexCheck = true;
                    }
                }
            }
        }

        if(sexCheck == true) {
            for(int i = 0; i < targetShot.Length; i++) {
                if(targetShot[i].Length > 0 && targetShot[i] != string.Empty && targetShot[i] != null) {
                    if(int.Parse(targetShot[i]) == 0 || user.UnitData.Type == int.Parse(targetShot[i])) {
                        shotCheck = true;
                    }
                }
            }
        }

        if(shotCheck == true) {
            for(int i = 0; i < targetShotType.Length; i++) {
                if(targetShotType[i].Length > 0 && targetShotType[i] != string.Empty && targetShotType[i] != null) {
                    if(int.Parse(targetShotType[i]) == 0 || user.UnitData.Data.BulletCd == int.Parse(targetShotType[i])) {
                        isTarget = true;
                    }
                }
            }
        }

        return isTarget;
    }

    /// <summary>
    /// Returns false unless the master's code equals the requested code or IsStatusUpDownAbility
    /// admits it. Otherwise exec_condition_cd picks a test against exec_condition. From case 2 on,
    /// even cases pass when the measured value is at least the threshold and odd cases when it is
    /// at most the threshold. Cases 2 and 3 measure the owner, cases 4 and 5 the user, and any code
    /// not listed passes.
    /// </summary>
    private static bool CheckCondition(UnitBase owner, UnitBase user, MasterAbility.MasterAbilityData master, int code)
    {
        bool isCondition = true;

        if (code == master.ability_cds || IsStatusUpDownAbility(master, code))
        {
            switch (master.exec_condition_cd)
            {
                case 0: isCondition = true; break;
                case 1: if (owner.UnitData.AbilityRandomNum <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 2:
                    // Both sides are truncated to int before comparing. Example: GetHp() 1000,
                    // HpRest 300 and exec_condition 50 give nowHp 700 and condHp 500, so case 2
                    // passes and case 3 fails. With HpRest 600, nowHp is 400 and case 3 passes.
                    float nowHp = owner.GetHp() - owner.HpRest;
                    float condHp = owner.GetHp() * (master.exec_condition / 100f);

                    if((int)nowHp >= (int)condHp) {
                        isCondition = true;
                    } else {
                        isCondition = false;
                    }
                    break;
                case 3:
                    float nowHp2 = owner.GetHp() - owner.HpRest;
                    float condHp2 = owner.GetHp() * (master.exec_condition / 100f);

                    if((int)nowHp2 <= (int)condHp2) {
                        isCondition = true;
                    } else {
                        isCondition = false;
                    }
                    break;
                case 4:
                    float nowHp3 = user.GetHp() - user.HpRest;
                    float condHp3 = user.GetHp() * (master.exec_condition / 100f);

                    if ((int)nowHp3 >= (int)condHp3) {
                        isCondition = true;
                    } else {
                        isCondition = false;
                    }
                    break;
                case 5:
                    float nowHp4 = user.GetHp() - user.HpRest;
                    float condHp4 = user.GetHp() * (master.exec_condition / 100f);

                    if ((int)nowHp4 <= (int)condHp4) {
                        isCondition = true;
                    } else {
                        isCondition = false;
                    }
                    break;
                case 6: if (SingletonMonoBehaviour<QuestMain>.Instance.DanganTotalFireCnt >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 7: if (SingletonMonoBehaviour<QuestMain>.Instance.DanganTotalFireCnt <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                // TotalEnemys minus LiveEnemys counts enemies no longer live. For example, 20
                // total and 12 live gives 8, so case 8 with a threshold of 5 passes.
                case 8: if ((SingletonMonoBehaviour<QuestMain>.Instance.TotalEnemys - SingletonMonoBehaviour<QuestMain>.Instance.LiveEnemys) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 9: if ((SingletonMonoBehaviour<QuestMain>.Instance.TotalEnemys - SingletonMonoBehaviour<QuestMain>.Instance.LiveEnemys) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                // Cases 10 to 39 count Walls units and the Guard through the helpers below:
                // attribute counts cover types 1 to 4, breed counts 1 to 7, and sex counts 1 and
                // 2.
                case 10: if (GetAliveUnit() >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 11: if (GetAliveUnit() <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 12: if (SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.leader_skill_count >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 13: if (SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.leader_skill_count <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 14: if (GetUnitAttributeCount(1) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 15: if (GetUnitAttributeCount(1) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 16: if (GetUnitAttributeCount(2) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 17: if (GetUnitAttributeCount(2) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 18: if (GetUnitAttributeCount(3) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 19: if (GetUnitAttributeCount(3) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 20: if (GetUnitAttributeCount(4) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 21: if (GetUnitAttributeCount(4) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 22: if (GetUnitBreedTypeCount(1) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 23: if (GetUnitBreedTypeCount(1) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 24: if (GetUnitBreedTypeCount(2) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 25: if (GetUnitBreedTypeCount(2) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 26: if (GetUnitBreedTypeCount(3) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 27: if (GetUnitBreedTypeCount(3) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 28: if (GetUnitBreedTypeCount(4) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 29: if (GetUnitBreedTypeCount(4) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 30: if (GetUnitBreedTypeCount(5) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 31: if (GetUnitBreedTypeCount(5) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 32: if (GetUnitBreedTypeCount(6) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 33: if (GetUnitBreedTypeCount(6) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 34: if (GetUnitBreedTypeCount(7) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 35: if (GetUnitBreedTypeCount(7) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 36: if (GetUnitSexCount(1) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 37: if (GetUnitSexCount(1) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 38: if (GetUnitSexCount(2) >= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
                case 39: if (GetUnitSexCount(2) <= master.exec_condition) { isCondition = true; } else { isCondition = false; } break;
            }
        }
        else {
            isCondition = false;
        }

        return isCondition;
    }

    /// <summary>
    /// Counts non-null Walls units that are neither down nor playing a down animation, plus the
    /// Guard under the same test, so the result runs from 0 to Walls.Count + 1.
    /// </summary>
    private static int GetAliveUnit()
    {
        int result = 0;

        foreach (var unit in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
        {
            if (unit != null)
            {
                if (unit.CheckDownOrDownAnim() == false)
                {
                    result++;
                }
            }
        }

        if (SingletonMonoBehaviour<UnitManager>.Instance.Guard.CheckDownOrDownAnim() == false)
        {
            result++;
        }

        return result;
    }

    /// <summary>
    /// Counts Walls units and the Guard whose UnitData.Type equals type, whether or not they are
    /// down. GetSpecficUnitNum calls it with eUnitType values cast to int.
    /// </summary>
    private static int GetUnitAttributeCount(int type)
    {
        int result = 0;

        foreach (var unit in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
        {
            if (unit != null)
            {
                if (unit.UnitData.Type == type)
                {
                    result++;
                }
            }
        }

        if (SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Type == type) {
            result++;
        }

        return result;
    }

    /// <summary>
    /// Works like GetUnitAttributeCount but compares Data.BreedType, and down units still count.
    /// </summary>
    private static int GetUnitBreedTypeCount(int breedType)
    {
        int result = 0;

        foreach (var unit in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
        {
            if (unit != null)
            {
                if (unit.UnitData.Data.BreedType == breedType)
                {
                    result++;
                }
            }
        }

        if (SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data.BreedType == breedType) {
            result++;
        }

        return result;
    }

    /// <summary>
    /// Works like GetUnitAttributeCount but compares Data.SexCd, and down units still count.
    /// </summary>
    private static int GetUnitSexCount(int sex)
    {
        int result = 0;

        foreach (var unit in SingletonMonoBehaviour<UnitManager>.Instance.Walls)
        {
            if (unit != null)
            {
                if (unit.UnitData.Data.SexCd == sex)
                {
                    result++;
                }
            }
        }

        if (SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data.SexCd == sex) {
            result++;
        }

        return result;
    }

    /// <summary>
    /// A request for code 1 also admits abilities 17, 19, 21, 23 and 80 to 89, and code 2 admits
    /// 18, 20, 22, 24 and 90 to 99. CalcAbility handles 80 to 89 like 1 and 90 to 99 like 2, and
    /// turns 17 to 24 into repeated applications of a clone. Any other requested code admits only
    /// exact matches.
    /// </summary>
    private static bool IsStatusUpDownAbility(MasterAbility.MasterAbilityData master, int cds)
    {
        if (cds == 1)
        {
            if (master.ability_cds == 17 ||
                master.ability_cds == 19 ||
                master.ability_cds == 21 ||
                master.ability_cds == 23 ||
                (master.ability_cds >= 80 && master.ability_cds <= 89))
            {
                return true;
            }
        }

        if (cds == 2)
        {
            if (master.ability_cds == 18 ||
                master.ability_cds == 20 ||
                master.ability_cds == 22 ||
                master.ability_cds == 24 ||
                (master.ability_cds >= 90 && master.ability_cds <= 99))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds one ability's contribution into result according to ability_cds, doubled for leaders.
    /// Flat codes add the level-scaled value, while percent codes add or subtract it divided by
    /// 100. Unknown codes, and kinds outside the four HP, ATK, cure and DEF pairs, add nothing.
    /// </summary>
    private static void CalcAbility(MasterAbility.MasterAbilityData master, UnitBase.e_KindUnitStatus kind, bool isLeader, int skillLevel, ref List<float> result)
    {
        bool bIsEndCalc = true;
        int recValue = 0;

        switch (master.ability_cds)
        {
            case 1:
            case 80:
            case 81:
            case 82:
            case 83:
            case 84:
            case 85:
            case 86:
            case 87:
            case 88:
            case 89:
                switch (kind)
                {
                    case UnitBase.e_KindUnitStatus.HpUp:
                    case UnitBase.e_KindUnitStatus.HpDown:
                        // Example: init_hp_effect 50, up_hp_effect 5 and skill level 3 give 60, or
                        // 120 for the Guard's own abilities.
                        result[0] += CalcAbilityBaseCalc(master.init_hp_effect, master.up_hp_effect, skillLevel) * (isLeader ? 2 : 1);
                        bIsEndCalc = false;
                        break;
                    case UnitBase.e_KindUnitStatus.AtkUp:
                    case UnitBase.e_KindUnitStatus.AtkDown:
                        result[0] += CalcAbilityBaseCalc(master.init_atk_effect, master.up_atk_effect, skillLevel) * (isLeader ? 2 : 1);
                        bIsEndCalc = false;
                        break;
                    case UnitBase.e_KindUnitStatus.CareUp:
                    case UnitBase.e_KindUnitStatus.CareDown:
                        result[0] += CalcAbilityBaseCalc(master.init_cure_effect, master.up_cure_effect, skillLevel) * (isLeader ? 2 : 1);
                        bIsEndCalc = false;
                        break;
                    case UnitBase.e_KindUnitStatus.DefUp:
                    case UnitBase.e_KindUnitStatus.DefDown:
                        result[0] += CalcAbilityBaseCalc(master.init_def_effect, master.up_def_effect, skillLevel) * (isLeader ? 2 : 1);
                        bIsEndCalc = false;
                        break;
                }
                break;
            case 2:
            case 90:
            case 91:
            case 92:
            case 93:
            case 94:
            case 95:
            case 96:
            case 97:
            case 98:
            case 99:
                switch (kind)
                {
                    case UnitBase.e_KindUnitStatus.HpUp:
                    case UnitBase.e_KindUnitStatus.HpDown:
                        {
                            // Example: a rate of 10 adds 0.1, so a result seeded at 1 becomes 1.1,
                            // or 1.2 when isLeader is set.
                            float rate = CalcAbilityBaseCalc(master.init_hp_effect, master.up_hp_effect, skillLevel);
                            result[0] += (rate / 100) * (isLeader ? 2 : 1);
                            bIsEndCalc = false;
                        }
                        break;
                    case UnitBase.e_KindUnitStatus.AtkUp:
                    case UnitBase.e_KindUnitStatus.AtkDown:
                        {
                            float rate = CalcAbilityBaseCalc(master.init_atk_effect, master.up_atk_effect, skillLevel);
                            result[0] += (rate / 100) * (isLeader ? 2 : 1);
                            bIsEndCalc = false;
                        }
                        break;
                    case UnitBase.e_KindUnitStatus.CareUp:
                    case UnitBase.e_KindUnitStatus.CareDown:
                        {
                            float rate = CalcAbilityBaseCalc(master.init_cure_effect, master.up_cure_effect, skillLevel);
                            result[0] += (rate / 100) * (isLeader ? 2 : 1);
                            bIsEndCalc = false;
                        }
                        break;
                    case UnitBase.e_KindUnitStatus.DefUp:
                    case UnitBase.e_KindUnitStatus.DefDown:
                        {
                            float rate = CalcAbilityBaseCalc(master.init_def_effect, master.up_def_effect, skillLevel);
                            result[0] += (rate / 100) * (isLeader ? 2 : 1);
                            bIsEndCalc = false;
                        }
                        break;
                }
                break;
            case 3:
            case 5:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 16:
                result[0] += CalcAbilityBaseCalc(master.init_other_effect, master.up_other_effect, skillLevel) * (isLeader ? 2 : 1);
                bIsEndCalc = false;
                break;
            case 4:
            case 6:
            case 15:
                {
                    // Subtracts a percentage from the value seeded at 1 and clamps at 0 after
                    // every step. Example: an effect of 30 leaves 0.7. As leader it removes 0.6
                    // and leaves 0.4, and a second leader application would reach -0.2, which is
                    // clamped to 0.
                    float down = CalcAbilityBaseCalc(master.init_other_effect, master.up_other_effect, skillLevel);
                    result[0] -= (down / 100) * (isLeader ? 2 : 1);
                    bIsEndCalc = false;
                    if(result[0] < 0) {
                        result[0] = 0;
                    }
                }
                break;
            case 7:
                result[0] += CalcAbilityBaseCalc(master.init_hp_effect, master.up_hp_effect, skillLevel) * (isLeader ? 2 : 1);
                result[1] += CalcAbilityBaseCalc(master.init_atk_effect, master.up_atk_effect, skillLevel) * (isLeader ? 2 : 1);
                bIsEndCalc = false;
                break;
            case 17:
            case 19:
            case 21:
            case 23:
                // Multiplies the effect by headcount. With three Strike units among Walls and
                // Guard, ability 17 applies the master from GetCloneChangeCode(1) three times, and
                // not at all when the count is 0. The execution condition was checked once on the
                // original, not once per repeat.
                recValue = GetSpecficUnitNum(master.ability_cds);
                MasterAbility.MasterAbilityData fighterMaster = master.GetCloneChangeCode(1);
                for (int i = 0; i < recValue; i++)
                {
                    CalcAbility(fighterMaster, kind, isLeader, skillLevel, ref result);
                }
                break;
            case 18:
            case 20:
            case 22:
            case 24:
                recValue = GetSpecficUnitNum(master.ability_cds);
                // Same repetition as above, using the master from GetCloneChangeCode(2) for the
                // abilities admitted under code 2.
                MasterAbility.MasterAbilityData gkhpMaster = master.GetCloneChangeCode(2);
                for (int i = 0; i < recValue; i++)
                {
                    CalcAbility(gkhpMaster, kind, isLeader, skillLevel, ref result);
                }
                break;
            case 0:
                break;
        }
    }

    /// <summary>
    /// Scales linearly with level: level 1 yields init, and each further level adds up. Example:
    /// init 5, up 0.5 and level 11 give 10, while level 0 would yield init minus up.
    /// </summary>
    private static float CalcAbilityBaseCalc(float init, float up, int level)
    {
        return init + (up * (level - 1));
    }

    /// <summary>
    /// Multiplies the base by both multipliers before adding the flat bonuses, so flat bonuses are
    /// never scaled. Example: base 100, multipliers 1.2 and 1.1, and pluses 10 and 5 give 132 + 15
    /// = 147.
    /// </summary>
    public static float CalcSkillParam(float baseParam, float abilityPlus, float abilityMulti, float skillPlus, float skillMulti)
    {
        return (baseParam * abilityMulti * skillMulti) + abilityPlus + skillPlus;
    }

    /// <summary>
    /// Maps each unit-type ability pair to an eUnitType (17/18 Strike, 19/20 Technical, 21/22
    /// Range, 23/24 Heal) and counts that type among Walls and Guard. Any other code yields 0, so
    /// no repeats happen.
    /// </summary>
    private static int GetSpecficUnitNum(int abilityCode)
    {
        OokamiConst.eUnitType type;

        switch (abilityCode)
        {
            case 17:
            case 18:
                type = OokamiConst.eUnitType.Strike;
                break;
            case 19:
            case 20:
                type = OokamiConst.eUnitType.Technical;
                break;
            case 21:
            case 22:
                type = OokamiConst.eUnitType.Range;
                break;
            case 23:
            case 24:
                type = OokamiConst.eUnitType.Heal;
                break;
            default:
                return 0;
        }

        return GetUnitAttributeCount((int)type);
    }
}
