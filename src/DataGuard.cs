/// <summary>
/// Loads the guard unit's data either from the current party leader through QuestMain or from a
/// QuestSave snapshot. Both paths fill the inherited m_Data and resolve the leader skill and
/// passive ability objects through QuestMain. The live path rolls a new ability random number,
/// while the save path restores the roll and the end flag so the ability resumes its saved state.
/// </summary>
public class DataGuard : UnitData
{
	public DataGuard ()
	{
	}
	
	public void setParam ()
	{
		// The guard mirrors the party leader, so ApiData and its party must be loaded before this
		// is called.
		UserUnitListData userUnitListData = SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_party.GetLeaderUnit ();
		m_Data.BulletCd = userUnitListData.MasterData.unit_shot_fire_cd;
		m_Type = userUnitListData.MasterData.unit_shot_type_cd;
		
		m_AnimationNo = userUnitListData.MasterData.unit_motion_id.ToString ();
		m_Data.Level = userUnitListData.Level;
		m_Data.UnitId = userUnitListData.UnitId;
		m_Data.WeaponCd = userUnitListData.MasterData.weapon_cd;
		
		m_Data.ModelName = userUnitListData.MasterData.unit_model_id; 
		
		m_Data.TexName = userUnitListData.UnitId.ToString ();
		m_Data.JobCd = userUnitListData.MasterData.unit_job_cd;
		m_Data.SexCd = userUnitListData.SexCd;
		m_Data.BreedType = userUnitListData.BreedType;
		
		m_Data.Aps = userUnitListData.Aps; 
		m_Data.AtkCountMax = userUnitListData.MasterData.unit_atk_count; 
		m_Data.Hp = userUnitListData.Hp; 
		m_Data.Atk = userUnitListData.Atk; 
		m_Data.Def = userUnitListData.Def; 
		m_Data.Cure = userUnitListData.Cure; 
		m_Data.Level = userUnitListData.Level;
		
		//コア
		m_Data.userCoreId1 = (userUnitListData.Core1 != null) ? userUnitListData.Core1.UserCoreId : 0;
		m_Data.userCoreId2 = (userUnitListData.Core2 != null) ? userUnitListData.Core2.UserCoreId : 0;
		
		// Preset from the master leader skill id, then overwritten below with the user's skill id
		// when the master unit has a leader skill.
		m_Data.ActiveSkillId = userUnitListData.MasterData.mst_leader_skill_id;
		m_Data.ActiveSkillLevel = userUnitListData.ActiveSkillLevel;
		MasterUnit.MasterUnitData data = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get (userUnitListData.UnitId.ToString ());
		if (data.mst_leader_skill_id != 0) {
			m_LeaderSkill = SingletonMonoBehaviour<QuestMain>.Instance.GetLeaderSkill (data.mst_leader_skill_id);
			m_Data.ActiveSkillId = userUnitListData.ActiveSkillId;
			m_Data.ActiveSkillLevel = userUnitListData.ActiveSkillLevel;
		} 
		
		m_Data.PassiveSkillId = userUnitListData.MasterData.mst_ability_id;
		m_Data.PassiveSkillLevel = userUnitListData.PassiveSkillLevel;
		// The ability is looked up from the MasterUnit row's mst_ability_id; the roll is 0 to 99
		// and the end flag starts cleared.
		if (m_Data.PassiveSkillId != 0) {
			m_Ability = SingletonMonoBehaviour<QuestMain>.Instance.GetAbility (data.mst_ability_id);
			m_AbilityEndFlag = false;
			m_AbilityRandomNum = UnityEngine.Random.Range (0, 100);
		} 
		
		m_Data.Range = userUnitListData.MasterData.unit_range;
		
	}
	
	/// <summary>
	/// Restores the guard from a save; unlike setParam, it takes the passive ability id from the
	/// save rather than from the master.
	/// </summary>
	public void SetSaveData (QuestSave.UnitInitParam info)
	{
		#region m_UserUnitData
		m_AnimationNo = info.animationNo;
		m_Data.UnitId = info.unitId; 
		m_Data.WeaponCd = info.weaponId; 
		
		m_Data.SexCd = info.sexCd;
		m_Data.BreedType = info.breedCd;
		
		m_Data.ModelName = info.modelId; 
		m_Data.TexName = info.unitId.ToString ();
		m_Type = info.type;
		
		m_Data.Aps = info.aps; 
		m_Data.AtkCountMax = info.atkMaxCnt; 
		m_Data.Hp = info.hpMax; 
		m_Data.Atk = info.atk;
		m_Data.Def = info.def; 
		m_Data.Cure = info.cure;
		m_Data.Level = info.level;
		
		//コア
		m_Data.userCoreId1 = info.core1;
		m_Data.userCoreId2 = info.core2;
		
		//ActiveSkill
		MasterUnit.MasterUnitData masterUnit = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get (info.unitId.ToString ());
		// Without a master row or a leader skill, the active skill fields keep whatever values
		// they held before.
		if (masterUnit != null && masterUnit.mst_leader_skill_id != 0) {
			m_LeaderSkill = SingletonMonoBehaviour<QuestMain>.Instance.GetLeaderSkill (masterUnit.mst_leader_skill_id);
			m_Data.ActiveSkillId = info.spSkillId; 
			m_Data.ActiveSkillLevel = info.spSkillLv;
		} 
		
		//PassiveSkill
		m_Data.PassiveSkillId = info.skillId;
		m_Data.PassiveSkillLevel = info.skillLv;
		if (m_Data.PassiveSkillId != 0) {
			m_Ability = SingletonMonoBehaviour<QuestMain>.Instance.GetAbility (m_Data.PassiveSkillId);
			m_AbilityEndFlag = info.abilityEndFlag;
			m_AbilityRandomNum = info.abilityRandomNum;
		} 
				
		m_Data.Range = info.rangeCd; 
		#endregion m_UserUnitData
	}
}
