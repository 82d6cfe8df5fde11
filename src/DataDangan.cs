/// <summary>
/// Fills the inherited m_Data and m_Type of a player unit's shot data from one of three sources: a
/// saved quest snapshot, a user unit list entry with its master record, or random test values. Each
/// loader writes its fields independently, so fields set by a later loader replace those set by an
/// earlier one.
/// </summary>
public class DataDangan : UnitData
{
	public DataDangan ()
	{
	}

	/// <summary>
	/// Copies the saved snapshot field by field without conversion; DanganCharge takes skillMax
	/// exactly as stored, whereas setParam divides its source by 1000.
	/// </summary>
	public void SetSaveParam (QuestSave.UnitInitParam info)
	{
		m_AnimationNo = info.animationNo;
		m_Data.UnitId = info.unitId;
		m_Data.WeaponCd = info.weaponId;
		m_Data.ModelName = info.modelId;
		m_Data.TexName = info.unitId.ToString ();
		m_Data.DanganSpeed = info.speed;
		
		m_Type = info.type;
		m_Data.BulletCd = info.bulletCd;
		m_Data.Aps = info.aps;
		m_Data.SexCd = info.sexCd;
		m_Data.BreedType = info.breedCd;
		m_Data.DanganCharge = info.skillMax;
		m_Data.Atk = info.atk;
		m_Data.Def = info.def;
		m_Data.Cure = info.cure;
		m_Data.PassiveSkillId = info.skillId;
		m_Data.PassiveSkillLevel = info.skillLv;
		
		m_Data.Range = info.rangeCd;
		m_Data.DanganLong = info.danganLong;
		
		m_Data.userCoreId1 = info.core1;
		m_Data.userCoreId2 = info.core2;
		
	}
	
	public void setParam (UserUnitListData data)
	{
		
		m_AnimationNo = data.MasterData.unit_motion_id.ToString ();
		m_Data.UnitId = data.UnitId;
		m_Data.WeaponCd = data.MasterData.weapon_cd;
		
		m_Data.ModelName = data.MasterData.unit_model_id.ToString ();
		
		m_Data.TexName = data.UnitId.ToString ();
		m_Data.JobCd = data.MasterData.unit_job_cd;
		m_Data.DanganSpeed = data.MasterData.unit_shot_speed;
		
		m_Data.BulletCd = data.MasterData.unit_shot_fire_cd;
		m_Data.BulletType = data.MasterData.unit_shot_type_cd;
		m_Data.Aps = data.Aps;
		m_Data.SexCd = data.SexCd;
		
		m_Data.BreedType = data.BreedType;
		
		m_Type = data.MasterData.unit_shot_type_cd;
		// The source charge is in thousandths, so 15000 becomes 15.0f; float division keeps
		// fractions, e.g. 1500 gives 1.5f.
		m_Data.DanganCharge = data.DanganCharge / 1000.0f;
		m_Data.DanganLong = data.MasterData.unit_shot_long;
		
		m_Data.Atk = data.Atk;
		m_Data.Def = data.Def;
		m_Data.Cure = data.Cure;
		m_Data.Range = data.Range;
		
		// An empty core slot is recorded as id 0.
		m_Data.userCoreId1 = (data.Core1 != null) ? data.Core1.UserCoreId : 0;
		m_Data.userCoreId2 = (data.Core2 != null) ? data.Core2.UserCoreId : 0;
		
	}
	
	public void setTestParamHouse ()
	{
	}
	
	public void setTestParam ()
	{
		m_AnimationNo = "100101"; 
		
		// Random.Range with int arguments excludes the maximum, so uuid is 100001 to 100009.
		int uuid = UnityEngine.Random.Range (100001, 100010);
		m_Data.UnitId = uuid; 
		// Yields 10001 to 10010; 10003 is then remapped to 10002, so it never remains.
		m_Data.WeaponCd = UnityEngine.Random.Range (10001, 10011);
		if (m_Data.WeaponCd == 10003) {
			m_Data.WeaponCd = 10002;
		}
		
		int id = 101001;
		m_Data.ModelName = id.ToString (); 
		
		// The digits at index 4 and 5 of the id pick the bullet, e.g. 100007 gives "07", which is
		// parsed below to BulletCd 7 and mapped by the switch to type 2.
		m_Data.TexName = m_Data.UnitId.ToString ().Substring (4, 2); 
		m_Data.JobCd = 1; 
		m_Data.DanganSpeed = 10.0f; 
		
		m_Data.BulletCd = int.Parse (m_Data.TexName); 
		m_Data.Aps = 1500;
		
		switch (m_Data.BulletCd) {
		case 1:
		case 2:
		case 3:
			m_Type = 0;  
			m_Data.DanganCharge = 10.0f;  
			m_Data.Atk = 1;  
			m_Data.DanganAtk = 300;  
			m_Data.Def = 1;  
			m_Data.Cure = 0;  
			break;
		case 0:
		case 4:
		case 5:
			m_Type = 1;  
			m_Data.DanganCharge = 20.0f; 
			m_Data.Atk = 2;  
			m_Data.DanganAtk = 400;  
			m_Data.Def = 1;  
			m_Data.Cure = 0;  
			break;
		case 6:
		case 7:
		case 8:
			m_Type = 2;  
			m_Data.DanganCharge = 40.0f; 
			m_Data.Atk = 4;  
			m_Data.DanganAtk = 500;  
			m_Data.Def = 1;  
			m_Data.Cure = 0;  
			break;
		case 9:
		case 10:
			m_Type = 2;  
			m_Data.DanganCharge = 40.0f; 
			m_Data.Atk = 4;  
			m_Data.DanganAtk = 500;  
			m_Data.Def = 1;  
			m_Data.Cure = 2000000;  
			break;
		}
		
		// Range(1, 3) gives passive skill 1 or 2.
		m_Data.PassiveSkillId = UnityEngine.Random.Range (1, 3);
		m_Data.PassiveSkillLevel = 1;
		m_Data.Range = 1; 
		
	}
}
