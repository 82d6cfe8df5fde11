/*
 * Fills the inherited unit fields so the princess can be handled like any other unit, from one of
 * three sources: the API data held by QuestMain, a quest save record, or fixed test values. When
 * an accessory id is nonzero, the accessory master table is loaded, the accessory's skill id
 * becomes the active skill, and QuestMain resolves it into m_PrincessSkill. With a zero id the
 * skill fields are left as they were.
 */
using System;

//姫進行管理クラス
public class DataPrincess : UnitData {

	//装備アイテムの関連
	int m_AccessoryId = 0;
	MasterAccessory.MasterAccessoryData m_AccessoryMaster;
	public int AccessoryId{
		set{ m_AccessoryId = value;}
		get{ return m_AccessoryId;}
	}
	public MasterAccessory.MasterAccessoryData AccessoryMaster{get{ return m_AccessoryMaster;}}

	public DataPrincess(){}

	//姫パラメーターセット
	public void setParam()
	{
		// Stats are read from the princess object held in QuestMain's API data, not from this
		// instance, so calling this on that same object copies its own values back.
		DataPrincess dataPrincess = SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_princess;

		m_AnimationNo = OokamiConst.PRINCESS_MOTION_ID.ToString();	//進行用。仮にキャラクターを共有
		m_Data.UnitId = OokamiConst.PRINCESS_ID;

		//キャラを共有させているので武器都チャラつける
		m_Data.WeaponCd = 6;

		// テーブルに乗らない値を設定しておく
		m_Type = 99999;		//レアリティ
		m_Data.SexCd = 2;
		m_Data.BreedType = 0;
		m_Data.ModelName = ""+OokamiConst.PRINCESS_ID;
		m_Data.TexName = ""+OokamiConst.PRINCESS_ID;

		m_Data.Hp = dataPrincess.Data.Hp;
		m_Data.Atk = dataPrincess.Data.Atk;
		m_Data.Def = dataPrincess.Data.Def;

		if(dataPrincess.AccessoryId != 0)
		{
			// Create must run before Get so the accessory table is loaded, and Get looks the
			// accessory up by its id as a string key.
			MasterBase<MasterAccessory,MasterAccessory.MasterAccessoryData>.Create("accessory", false);
			m_AccessoryMaster = MasterBase<MasterAccessory,MasterAccessory.MasterAccessoryData>.Get(""+dataPrincess.AccessoryId);
			m_Data.ActiveSkillId = m_AccessoryMaster.mst_princess_skill_id;
			m_AccessoryId = dataPrincess.AccessoryId;
			
			m_PrincessSkill = SingletonMonoBehaviour<QuestMain>.Instance.GetPrincessSkill(m_Data.ActiveSkillId);
		}
	}
	
	//保存データでの設定
	public void SetSaveParam(QuestSave.UnitInitParam info)
	{
		m_AnimationNo = info.animationNo;
		m_Data.UnitId = info.unitId;
		m_Data.WeaponCd = info.weaponId;
		m_Data.ModelName = info.modelId;
		// The texture name is always the princess id, whatever model id was saved.
		m_Data.TexName = "" + OokamiConst.PRINCESS_ID;
		m_Data.Aps = info.aps;

		m_Data.SexCd = info.sexCd;
		m_Data.BreedType = info.breedCd;
		m_Type = info.type;					//レアリティ
		
		m_Data.Hp = info.hpMax;
		m_Data.Atk = info.atk;
		m_Data.Def = info.def;

		if(info.accesaryId != 0)
		{
			MasterBase<MasterAccessory,MasterAccessory.MasterAccessoryData>.Create("accessory", false);
			m_AccessoryMaster = MasterBase<MasterAccessory,MasterAccessory.MasterAccessoryData>.Get(""+info.accesaryId);
			m_Data.ActiveSkillId = m_AccessoryMaster.mst_princess_skill_id;
			m_AccessoryId = info.accesaryId;
			
			m_PrincessSkill = SingletonMonoBehaviour<QuestMain>.Instance.GetPrincessSkill(m_Data.ActiveSkillId);
		}
	}

	//テストモードのパラメーター
	public void setTestParam()
	{
		m_AnimationNo = ""+100101;
		m_Data.UnitId = OokamiConst.PRINCESS_ID;
		m_Data.WeaponCd = 6;
		m_Data.ModelName = ""+OokamiConst.PRINCESS_ID;
		m_Data.TexName = ""+OokamiConst.PRINCESS_ID;
		m_Data.JobCd = 0;
		m_Data.Aps = 0;
		m_Data.Hp = 100;
		m_Data.Atk = 0;
		m_Data.Def = 0;
		m_Type = 99999;		//レアリティ
		m_Data.SexCd = 2;
		m_Data.BreedType = 0;
		// With integer arguments Range excludes the upper bound, so the skill id is 1, 2 or 3.
		m_Data.ActiveSkillId = UnityEngine.Random.Range(1,4);

		m_PrincessSkill = SingletonMonoBehaviour<QuestMain>.Instance.GetPrincessSkill(m_Data.ActiveSkillId);
	}

}
