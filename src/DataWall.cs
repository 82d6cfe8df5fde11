/*
 * Fills a wall unit's stat record from one of two sources: the player's owned unit combined with
 * its master definition, or a saved quest state. Both paths copy fields into m_Data and m_Type.
 * When the passive skill id is nonzero, both look up the ability through the QuestMain singleton,
 * so that instance must already exist. A fresh load clears the end flag and rolls a new random
 * number, while a restore reuses the saved values.
 */
using System;
using UnityEngine;

/// <summary>
/// 防壁の情報
/// </summary>
public class DataWall : UnitData
{
    public DataWall()
    {
    }

    /// <summary>
    /// セーブデータから
    /// </summary>
    public void setParam(UserUnitListData data, int myNum)
    {
        m_MyNumber = myNum;

        m_AnimationNo = data.MasterData.unit_motion_id.ToString();
        m_Data.UnitId = data.UnitId;
        m_Data.TexName = data.UnitId.ToString();
        m_Data.WeaponCd = data.MasterData.weapon_cd;
        m_Data.ModelName = data.MasterData.unit_model_id.ToString();
        m_Data.JobCd = data.MasterData.unit_job_cd;
        m_Data.BulletCd = data.MasterData.unit_shot_fire_cd;
        m_Type = data.MasterData.unit_shot_type_cd;
        m_Data.Range = data.MasterData.unit_range;
        m_Data.AtkCountMax = data.MasterData.unit_atk_count;
        m_Data.SexCd = data.SexCd;
        m_Data.BreedType = data.BreedType;
        m_Data.BulletType = data.BulletType;
        m_Data.Aps = data.Aps;
        m_Data.Hp = data.Hp;
        m_Data.Atk = data.Atk;
        m_Data.Def = data.Def;
        m_Data.Cure = data.Cure;
        m_Data.Level = data.Level;
        // A missing core slot is stored as id 0.
        m_Data.userCoreId1 = (data.Core1 != null) ? data.Core1.UserCoreId : 0;
        m_Data.userCoreId2 = (data.Core2 != null) ? data.Core2.UserCoreId : 0;
        m_Data.PassiveSkillId = data.MasterData.mst_ability_id;
        m_Data.PassiveSkillLevel = data.PassiveSkillLevel;

        if (m_Data.PassiveSkillId != 0)
        {
            m_Ability = SingletonMonoBehaviour<QuestMain>.Instance.GetAbility(m_Data.PassiveSkillId);
            m_AbilityEndFlag = false;
            // The int overload of Random.Range excludes its upper bound, so the roll lies in 0 to
            // 99.
            m_AbilityRandomNum = UnityEngine.Random.Range(0, 100);
        }
    }


    public void SetSaveParam( QuestSave.UnitInitParam info)
    {
        m_AnimationNo = info.animationNo;

        m_Data.UnitId = info.unitId;
        m_Data.WeaponCd = info.weaponId;
        m_Data.ModelName = info.modelId;
        // The texture name is the unit id as text, so unit 1203 gives "1203", the same as in
        // setParam.
        m_Data.TexName = m_Data.UnitId.ToString();

        m_Data.Aps = info.aps;

        m_Type = info.type;

        m_Data.SexCd = info.sexCd;
        m_Data.BreedType = info.breedCd;
        m_Data.Range = info.rangeCd;

        // The saved maximum HP becomes Hp.
        m_Data.Hp = info.hpMax;
        m_Data.AtkCountMax = info.atkMaxCnt;

        // ステータス
        m_Data.Atk = info.atk;
        m_Data.Def = info.def;
        m_Data.Cure = info.cure;

        // スキル
        m_Data.PassiveSkillId = info.skillId;
        m_Data.PassiveSkillLevel = info.skillLv;

        m_Data.Level = info.level;

        m_Data.userCoreId1 = info.core1;
        m_Data.userCoreId2 = info.core2;


        if (m_Data.PassiveSkillId != 0)
        {
            m_Ability = SingletonMonoBehaviour<QuestMain>.Instance.GetAbility(m_Data.PassiveSkillId);
            // Restoring the saved flag and roll keeps the ability's outcome the same after a
            // reload.
            m_AbilityEndFlag = info.abilityEndFlag;
            m_AbilityRandomNum = info.abilityRandomNum;
        }
    }
}
