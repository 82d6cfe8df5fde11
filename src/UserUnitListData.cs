/*
 * Holds one player-owned unit as a list entry. Per-user values such as level, exp, stats, limit
 * level and core ids come from a server dictionary, and display and combat fields are copied from
 * the master unit record that setting UnitId loads. The two equipped cores are fetched lazily from
 * the player's own data through PlayerManager and cached until their id is set again. Status,
 * power and display helpers add core bonuses to the base stats. Sort chains tie-breakers for unit
 * lists, CalcAddExpResult builds a preview unit through CalcStatus, and the leader-skill helpers
 * all walk one index sequence: the unit's own skill first, then each core's skill.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserUnitListData : Sortable<UserUnitListData>
{
	public enum eBreed
	{
		People = 1,
		Demon = 2,
		Angel = 3,
		Fairy = 4,
		Beast = 5,
		Robot = 6,
		God = 7
	}

	public enum eCoreSelect
	{
		core1 = 0,
		core2 = 1,
		both = 2
	}

	public enum eLike
	{
		Great = 1,
		Good = 2,
		SoSo = 3,
		Bad = 4
	}

	public static Dictionary<string, string> dic = new Dictionary<string, string>();

	private int m_BulletType;

	private int m_BreedType;

	private int m_Level;

	private int m_LimitLevel;

	private int m_Hp;

	private int m_NowHp;

	private int m_Exp;

	private int m_SoulUpCnt;

	private int m_UserUnitId;

	private int m_UnitId;

	private string m_ModelName;

	private string m_TexName;

	private string m_UnitName;

	private int m_WeaponCd;

	private int m_JobCd;

	private int m_WallCd;

	private int m_BulletCd;

	private int m_SexCd;

	private int m_PersonalityCd;

	private int m_Atk;

	private int m_Def;

	private int m_Cure;

	private int m_Aps;

	private int m_Range;

	private int m_AtkCountMax;

	private int m_DanganAtk;

	private int m_DanganLong;

	private float m_DanganCharge;

	private float m_DanganSpeed;

	private int m_ActiveSkillId;

	private int m_ActiveSkillLevel;

	private int m_PassiveSkillId;

	private int m_PassiveSkillLevel;

	private int m_MstArcanaId;

	private int m_NewFlg;

	private int m_userCoreId1;

	private int m_userCoreId2;

	private UserCoreData m_core1;

	private UserCoreData m_core2;

	private MasterUnit.MasterUnitData m_MasterData;

	/// <summary>
	/// Write-only. Clearing m_core1 makes the next Core1 read look up the core for the new id
	/// instead of returning the old cached one.
	/// </summary>
	public int userCoreId1
	{
		set
		{
			m_userCoreId1 = value;
			m_core1 = null;
		}
	}

	public int userCoreId2
	{
		set
		{
			m_userCoreId2 = value;
			m_core2 = null;
		}
	}

	public UserCoreData Core1
	{
		get
		{
			// A null lookup is not cached, so the query repeats on each access until a core is
			// found. After that, the cached core is kept until userCoreId1 is set again.
			if (m_core1 == null)
			{
				m_core1 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCore(m_userCoreId1);
			}
			return m_core1;
		}
	}

	/// <summary>
	/// Same lazy lookup and caching as Core1, keyed by m_userCoreId2 and cleared by the userCoreId2
	/// setter.
	/// </summary>
	public UserCoreData Core2
	{
		get
		{
			if (m_core2 == null)
			{
				m_core2 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCore(m_userCoreId2);
			}
			return m_core2;
		}
	}

	public bool isParty
	{
		get
		{
			return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsParty(UserUnitId);
		}
	}

	public int isPartyCorpsContains
	{
		get
		{
			return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsPartyCorpsContains(UserUnitId);
		}
	}

	public int isCorpsPartyContains
	{
		get
		{
			return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsCorpsPartyContains(UserUnitId);
		}
	}

	public int UserUnitId
	{
		get
		{
			return m_UserUnitId;
		}
		set
		{
			m_UserUnitId = value;
		}
	}

	public int PersonalityCd
	{
		get
		{
			return m_PersonalityCd;
		}
		set
		{
			m_PersonalityCd = value;
		}
	}

	public int LimitLevel
	{
		get
		{
			return m_LimitLevel;
		}
		set
		{
			m_LimitLevel = value;
		}
	}

	public int SoulUpCnt
	{
		get
		{
			return m_SoulUpCnt;
		}
		set
		{
			m_SoulUpCnt = value;
		}
	}

	public int BulletType
	{
		get
		{
			return m_BulletType;
		}
		set
		{
			m_BulletType = value;
		}
	}

	public int BreedType
	{
		get
		{
			return m_BreedType;
		}
		set
		{
			m_BreedType = value;
		}
	}

	public int Level
	{
		get
		{
			return m_Level;
		}
		set
		{
			m_Level = value;
		}
	}

	public int Hp
	{
		get
		{
			return m_Hp;
		}
		set
		{
			m_Hp = value;
		}
	}

	public int NowHp
	{
		get
		{
			return m_NowHp;
		}
		set
		{
			m_NowHp = value;
		}
	}

	public int Exp
	{
		get
		{
			return m_Exp;
		}
		set
		{
			m_Exp = value;
		}
	}

	public int UnitId
	{
		get
		{
			return m_UnitId;
		}
		// Setting the id also replaces MasterData, and the MasterData setter overwrites the
		// master-derived fields such as name, rarity, shot data and skill ids.
		set
		{
			MasterData = MasterUnit.Get(value.ToString());
			m_UnitId = value;
		}
	}

	public int MstArcanaId
	{
		get
		{
			return m_MstArcanaId;
		}
		set
		{
			m_MstArcanaId = value;
		}
	}

	public int NewFlg
	{
		get
		{
			return m_NewFlg;
		}
		set
		{
			m_NewFlg = value;
		}
	}

	public string ModelName
	{
		get
		{
			return m_ModelName;
		}
		set
		{
			m_ModelName = value;
		}
	}

	public string TexName
	{
		get
		{
			return m_TexName;
		}
		set
		{
			m_TexName = value;
		}
	}

	public string UnitName
	{
		get
		{
			return m_UnitName;
		}
		set
		{
			m_UnitName = value;
		}
	}

	public int WeaponCd
	{
		get
		{
			return m_WeaponCd;
		}
		set
		{
			m_WeaponCd = value;
		}
	}

	public int JobCd
	{
		get
		{
			return m_JobCd;
		}
		set
		{
			m_JobCd = value;
		}
	}

	public int BulletCd
	{
		get
		{
			return m_BulletCd;
		}
		set
		{
			m_BulletCd = value;
		}
	}

	public int SexCd
	{
		get
		{
			return m_SexCd;
		}
		set
		{
			m_SexCd = value;
		}
	}

	public int Atk
	{
		get
		{
			return m_Atk;
		}
		set
		{
			m_Atk = value;
		}
	}

	public int Def
	{
		get
		{
			return m_Def;
		}
		set
		{
			m_Def = value;
		}
	}

	public int Cure
	{
		get
		{
			return m_Cure;
		}
		set
		{
			m_Cure = value;
		}
	}

	public int Aps
	{
		get
		{
			return m_Aps;
		}
		set
		{
			m_Aps = value;
		}
	}

	public int Range
	{
		get
		{
			return m_Range;
		}
		set
		{
			m_Range = value;
		}
	}

	public int AtkCountMax
	{
		get
		{
			return m_AtkCountMax;
		}
		set
		{
			m_AtkCountMax = value;
		}
	}

	public int DanganAtk
	{
		get
		{
			return m_DanganAtk;
		}
		set
		{
			m_DanganAtk = value;
		}
	}

	public int DanganLong
	{
		get
		{
			return m_DanganLong;
		}
		set
		{
			m_DanganLong = value;
		}
	}

	public float DanganCharge
	{
		get
		{
			return m_DanganCharge;
		}
		set
		{
			m_DanganCharge = value;
		}
	}

	public float DanganSpeed
	{
		get
		{
			return m_DanganSpeed;
		}
		set
		{
			m_DanganSpeed = value;
		}
	}

	public int ActiveSkillId
	{
		get
		{
			return m_ActiveSkillId;
		}
		set
		{
			m_ActiveSkillId = value;
		}
	}

	public int ActiveSkillLevel
	{
		get
		{
			return m_ActiveSkillLevel;
		}
		set
		{
			m_ActiveSkillLevel = value;
		}
	}

	public int PassiveSkillId
	{
		get
		{
			return m_PassiveSkillId;
		}
		set
		{
			m_PassiveSkillId = value;
		}
	}

	public int PassiveSkillLevel
	{
		get
		{
			return m_PassiveSkillLevel;
		}
		set
		{
			m_PassiveSkillLevel = value;
		}
	}

	public MasterUnit.MasterUnitData MasterData
	{
		get
		{
			return m_MasterData;
		}
		// A null record is stored but copies nothing, so the earlier derived fields stay as they
		// were. DanganAtk is not set here; only the dictionary constructor fills it from Atk.
		set
		{
			m_MasterData = value;
			if (value != null)
			{
				Rarity = m_MasterData.rarity;
				Cost = m_MasterData.unit_cost;
				SortNo = m_MasterData.sort_no;
				BulletType = m_MasterData.unit_shot_type_cd;
				BreedType = m_MasterData.unit_breed_cd;
				ModelName = m_MasterData.unit_model_id.ToString();
				TexName = m_MasterData.mst_id.ToString();
				UnitName = m_MasterData.name;
				WeaponCd = m_MasterData.weapon_cd;
				JobCd = m_MasterData.unit_job_cd;
				BulletCd = m_MasterData.unit_shot_fire_cd;
				SexCd = m_MasterData.unit_sex_cd;
				Aps = m_MasterData.unit_aps;
				Range = m_MasterData.unit_range;
				AtkCountMax = m_MasterData.unit_atk_count;
				DanganLong = m_MasterData.unit_shot_long;
				DanganCharge = m_MasterData.unit_shot_charge;
				DanganSpeed = m_MasterData.unit_shot_speed;
				ActiveSkillId = m_MasterData.mst_leader_skill_id;
				PassiveSkillId = m_MasterData.mst_ability_id;
			}
		}
	}

	public int SoulUpCntMax => MasterData.GetSoulUpCntMax();

	public UserUnitListData()
	{
	}

	/// <summary>
	/// The UnitId assignment already loads MasterData and copies its fields. The block after the
	/// core ids repeats those copies and also sets DanganAtk from the server Atk. The master copies
	/// read MasterData directly, so they need a master record for mst_unit_id.
	/// </summary>
	public UserUnitListData(Dictionary<string, object> data)
	{
		UserUnitId = DataGetter.GetDictData<int>(data, "usr_user_unit_id");
		UnitId = DataGetter.GetDictData<int>(data, "mst_unit_id");
		Level = DataGetter.GetDictData<int>(data, "user_unit_lv");
		Exp = DataGetter.GetDictData<int>(data, "user_unit_exp");
		Hp = DataGetter.GetDictData<int>(data, "user_unit_hp");
		Atk = DataGetter.GetDictData<int>(data, "user_unit_atk");
		Def = DataGetter.GetDictData<int>(data, "user_unit_def");
		Cure = DataGetter.GetDictData<int>(data, "user_unit_cure");
		PersonalityCd = DataGetter.GetDictData<int>(data, "user_unit_personality_cd");
		LimitLevel = DataGetter.GetDictData<int>(data, "user_unit_limit_lv");
		Favorite = DataGetter.GetDictData<int>(data, "user_unit_favorite_flag");
		PassiveSkillLevel = DataGetter.GetDictData<int>(data, "ability_lv");
		ActiveSkillLevel = DataGetter.GetDictData<int>(data, "leader_skill_lv");
		SoulUpCnt = DataGetter.GetDictData<int>(data, "user_unit_soulup_cnt");
		MstArcanaId = DataGetter.GetDictData<int>(data, "mst_arcana_id");
		GotTime = DataGetter.GetDictData<string>(data, "get_date");
		// new_flag is optional in the payload. When it is absent, NewFlg keeps its default of 0.
		if (data.ContainsKey("new_flag"))
		{
			NewFlg = DataGetter.GetDictData<int>(data, "new_flag");
		}
		// The core ids go into the fields directly rather than through the setters. The caches are
		// still null in a new object, so Core1 and Core2 resolve these ids on first use.
		m_userCoreId1 = DataGetter.GetDictData<int>(data, "usr_user_core_id1");
		m_userCoreId2 = DataGetter.GetDictData<int>(data, "usr_user_core_id2");
		Rarity = MasterData.rarity;
		Cost = MasterData.unit_cost;
		SortNo = MasterData.sort_no;
		BulletType = MasterData.unit_shot_type_cd;
		BreedType = MasterData.unit_breed_cd;
		ModelName = MasterData.unit_model_id.ToString();
		TexName = MasterData.mst_id.ToString();
		UnitName = MasterData.name;
		WeaponCd = MasterData.weapon_cd;
		JobCd = MasterData.unit_job_cd;
		BulletCd = MasterData.unit_shot_fire_cd;
		SexCd = MasterData.unit_sex_cd;
		Aps = MasterData.unit_aps;
		Range = MasterData.unit_range;
		AtkCountMax = MasterData.unit_atk_count;
		DanganAtk = Atk;
		DanganLong = MasterData.unit_shot_long;
		DanganCharge = MasterData.unit_shot_charge;
		DanganSpeed = MasterData.unit_shot_speed;
		ActiveSkillId = MasterData.mst_leader_skill_id;
		PassiveSkillId = MasterData.mst_ability_id;
	}

	/// <summary>
	/// UnitId is assigned early, so its setter reloads master data. The later assignments then
	/// overwrite the derived fields with the source unit's values. Skill levels, NowHp, MstArcanaId
	/// and NewFlg are not copied.
	/// </summary>
	public void Copy(UserUnitListData unit)
	{
		UserUnitId = unit.UserUnitId;
		UnitId = unit.UnitId;
		Level = unit.Level;
		Exp = unit.Exp;
		Hp = unit.Hp;
		Atk = unit.Atk;
		Def = unit.Def;
		Cure = unit.Cure;
		PersonalityCd = unit.PersonalityCd;
		LimitLevel = unit.LimitLevel;
		Favorite = unit.Favorite;
		SoulUpCnt = unit.SoulUpCnt;
		GotTime = unit.GotTime;
		Rarity = unit.Rarity;
		Cost = unit.Cost;
		SortNo = unit.SortNo;
		BulletType = unit.BulletType;
		BreedType = unit.BreedType;
		ModelName = unit.ModelName;
		TexName = unit.TexName;
		UnitName = unit.UnitName;
		WeaponCd = unit.WeaponCd;
		JobCd = unit.JobCd;
		BulletCd = unit.BulletCd;
		SexCd = unit.SexCd;
		Aps = unit.Aps;
		Range = unit.Range;
		AtkCountMax = unit.AtkCountMax;
		DanganAtk = unit.DanganAtk;
		DanganLong = unit.DanganLong;
		DanganCharge = unit.DanganCharge;
		DanganSpeed = unit.DanganSpeed;
		ActiveSkillId = unit.ActiveSkillId;
		PassiveSkillId = unit.PassiveSkillId;
		m_userCoreId1 = unit.m_userCoreId1;
		m_userCoreId2 = unit.m_userCoreId2;
	}

	/// <summary>
	/// The incoming result is the base comparison and wins when it is non-zero. Otherwise the
	/// tie-breakers run in order: rarity high first, bullet type low first, sort number high first,
	/// level high first, soul-up count high first, then get date. isAsc negates whichever step
	/// decides.
	/// </summary>
	public override int Sort(int result, UserUnitListData bData)
	{
		bool isAsc = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortUnitIsAsc;
		if (result != 0)
		{
			return isAsc ? (-result) : result;
		}
		// With isAsc false, this unit at rarity 5 against one at rarity 3 gives 3 - 5 = -2. With
		// isAsc true it gives 2.
		result = bData.Rarity - Rarity;
		if (result != 0)
		{
			return isAsc ? (-result) : result;
		}
		result = BulletType - bData.BulletType;
		if (result != 0)
		{
			return isAsc ? (-result) : result;
		}
		result = bData.SortNo - SortNo;
		if (result != 0)
		{
			return isAsc ? (-result) : result;
		}
		result = bData.Level - Level;
		if (result != 0)
		{
			return isAsc ? (-result) : result;
		}
		result = bData.SoulUpCnt - SoulUpCnt;
		if (result != 0)
		{
			return isAsc ? (-result) : result;
		}
		// Get dates are compared as strings, so this order follows the text format of get_date.
		result = bData.GotTime.CompareTo(GotTime);
		if (result != 0)
		{
			return isAsc ? (-result) : result;
		}
		// Every step before this one differed and returned, so result is 0 here and negating it
		// changes nothing.
		return isAsc ? (-result) : result;
	}

	/// <summary>
	/// Returns a new preview unit and leaves this one unchanged. The level is looked up from the
	/// passed exp total alone, not from Exp plus exp, and is capped at this unit's LimitLevel.
	/// </summary>
	public UserUnitListData CalcAddExpResult(int exp)
	{
		UserUnitListData userUnitListData = new UserUnitListData();
		userUnitListData.Exp += exp;
		int num = MasterUnitExpTable.GetLevel(MasterData.unit_exp_table_cd, exp);
		if (num > LimitLevel)
		{
			num = LimitLevel;
		}
		// Setting UnitId on the preview loads the master record that the stat formulas below rely
		// on.
		userUnitListData.UnitId = UnitId;
		MasterSoulUpRate.MasterSoulUpRateData masterSoulUpRateData = MasterSoulUpRate.Get(MasterData.soulup_cd.ToString());
		MasterSoulUpRate.MasterSoulUpRateDataParam soulupRateParam = masterSoulUpRateData.GetSoulupRateParam(Rarity);
		// A formRate of 100 leaves the master values unscaled. The soul-up bonus is this unit's
		// SoulUpCnt times the rate for its rarity, for example hp_rate 10 with 3 soul-ups adds 30
		// HP.
		userUnitListData.Hp = CalcStatus(num, MasterData.max_hp, MasterData.init_hp, 100f) + soulupRateParam.hp_rate * SoulUpCnt;
		userUnitListData.Atk = CalcStatus(num, MasterData.max_atk, MasterData.init_atk, 100f) + soulupRateParam.atk_rate * SoulUpCnt;
		userUnitListData.Def = CalcStatus(num, MasterData.max_def, MasterData.init_def, 100f) + soulupRateParam.def_rate * SoulUpCnt;
		userUnitListData.Cure = CalcStatus(num, MasterData.max_cure, MasterData.init_cure, 100f) + soulupRateParam.cure_rate * SoulUpCnt;
		userUnitListData.Level = num;
		return userUnitListData;
	}

	/// <summary>
	/// Interpolates a stat between minVal at level 1 and maxVal at unit_max_lv. The curve depends
	/// on unit_growth_cd, and both ends are first scaled by formRate/100. A growth code other than
	/// 1 to 3 yields 0.
	/// </summary>
	public int CalcStatus(float lv, float maxVal, float minVal, float formRate)
	{
		bool flag = false;
		// The unclamped level is kept here so the extra levels past the master maximum can be
		// counted after clamping.
		int num = (int)lv;
		if (lv > (float)MasterData.unit_max_lv)
		{
			lv = MasterData.unit_max_lv;
			flag = true;
		}
		int unit_growth_cd = MasterData.unit_growth_cd;
		minVal *= formRate / 100f;
		maxVal *= formRate / 100f;
		int result = 0;
		switch (unit_growth_cd)
		{
		case 1:
			// Raising to the power of 0.769 makes gains larger at low levels and smaller near the
			// cap.
			result = (int)minVal + (int)((maxVal - minVal) / Mathf.Pow((float)(MasterData.unit_max_lv - 1), 0.7692308f) * Mathf.Pow(lv - 1f, 0.7692308f));
			break;
		case 2:
			// Linear case. With min 100, max 1000 and max level 10, level 5 gives 100 + 900/9*4 =
			// 500.
			result = (int)(minVal + (maxVal - minVal) / (float)(MasterData.unit_max_lv - 1) * (lv - 1f));
			break;
		case 3:
			// Raising to the power of 1.3 backloads the gains toward the cap, and the growth part
			// is rounded up rather than truncated.
			result = (int)minVal + Mathf.CeilToInt((maxVal - minVal) / Mathf.Pow((float)(MasterData.unit_max_lv - 1), 1.3f) * Mathf.Pow(lv - 1f, 1.3f));
			break;
		}
		if (flag)
		{
			// Past the master maximum, each extra level adds the step between the cap and one
			// level below it. Continuing the linear example, level 12 gives 1000 + (1000 - 900) *
			// 2 = 1200.
			result += ((int)maxVal - CalcStatus(MasterData.unit_max_lv - 1, maxVal, minVal, formRate)) * (num - MasterData.unit_max_lv);
		}
		return result;
	}

	/// <summary>
	/// Returns the exp still needed to reach the next level, or 0 when the unit is at or above its
	/// limit level.
	/// </summary>
	public int GetNextExp()
	{
		int result;
		if (LimitLevel <= Level)
		{
			result = 0;
		}
		else
		{
			MasterUnitExpTable.MasterUnitExpTableData data = MasterUnitExpTable.GetData(MasterData.unit_exp_table_cd, Level);
			// Subtracts the progress within the current level from that level's span. A level
			// starting at 1000 exp with a span of 500 and Exp 1200 leaves 500 - 200 = 300. A
			// negative result is clamped to 0.
			result = data.unit_level_next_exp - (Exp - data.unit_level_exp);
			if (result < 0)
			{
				result = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// True only on exact equality with LimitLevel, so a level above the limit reports false.
	/// </summary>
	public bool isMaxLevel()
	{
		return Level == LimitLevel;
	}

	public string GetLevelString()
	{
		string text = Level.ToString();
		if (isMaxLevel())
		{
			text = NGUIColorFormatUtil.ChangeColorToString(text, UtilColor.Green);
		}
		return text;
	}

	/// <summary>
	/// Both branches include core bonuses. In the wall branch, HP 1000, Atk 100, Def 50 and Cure 20
	/// give 1000 + 300 + 300 + 140 = 1740. The other branch is just Atk + Cure.
	/// </summary>
	public float GetTotalPower(bool isWall)
	{
		float result;
		if (isWall)
		{
			float hp = GetStatus(OokamiConst.eStatusType.Hp, eCoreSelect.both);
			float atk = GetStatus(OokamiConst.eStatusType.Atk, eCoreSelect.both);
			float def = GetStatus(OokamiConst.eStatusType.Def, eCoreSelect.both);
			float cure = GetStatus(OokamiConst.eStatusType.Cure, eCoreSelect.both);
			result = hp + atk * 3f + def * 6f + cure * 7f;
		}
		else
		{
			float atk = GetStatus(OokamiConst.eStatusType.Atk, eCoreSelect.both);
			float cure = GetStatus(OokamiConst.eStatusType.Cure, eCoreSelect.both);
			result = atk + cure * 1f;
		}
		return result;
	}

	/// <summary>
	/// Rarity 1, 2 and any value outside 1 to 5 get no rarity effect.
	/// </summary>
	public EffectManager.e2DEffectCode GetRarityEffect()
	{
		switch (Rarity)
		{
		case 1:
		case 2:
			return EffectManager.e2DEffectCode.NoRareEffect;
		case 3:
			return EffectManager.e2DEffectCode.RareEffect;
		case 4:
			return EffectManager.e2DEffectCode.HRareEffect;
		case 5:
			return EffectManager.e2DEffectCode.SRareEffect;
		default:
			return EffectManager.e2DEffectCode.NoRareEffect;
		}
	}

	/// <summary>
	/// Code 1 is Great when shotType matches the unit's master shot type and Good otherwise. Code 4
	/// is Bad, and every other code is SoSo.
	/// </summary>
	public eLike GetLikeFood(int code, int shotType)
	{
		eLike result = eLike.SoSo;
		if (code == 1)
		{
			result = ((MasterData.unit_shot_type_cd != shotType) ? eLike.Good : eLike.Great);
		}
		else if (code == 4)
		{
			result = eLike.Bad;
		}
		return result;
	}

	/// <summary>
	/// Units of the same breed like each other: Great when their shot types also match, Good when
	/// they do not. A different breed is always SoSo. Both units need master data.
	/// </summary>
	public eLike GetLikeUnit(UserUnitListData unit)
	{
		if (MasterData.unit_breed_cd == unit.MasterData.unit_breed_cd)
		{
			return (MasterData.unit_shot_type_cd != unit.MasterData.unit_shot_type_cd) ? eLike.Good : eLike.Great;
		}
		return eLike.SoSo;
	}

	/// <summary>
	/// Codes 1 and 2 share the favourite rate, 4 uses the hate rate, and 3 or any unknown code uses
	/// the normal rate.
	/// </summary>
	public float GetLikeRate(int code)
	{
		float result = OokamiConst.RATE_NORMAL_FOOD;
		switch (code)
		{
		case 1:
		case 2:
			result = OokamiConst.RATE_FAVORITE_FOOD;
			break;
		case 3:
			result = OokamiConst.RATE_NORMAL_FOOD;
			break;
		case 4:
			result = OokamiConst.RATE_HATE_FOOD;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns false and level 0 only when LimitLevel equals the master maximum exactly. Otherwise
	/// level is the current limit plus one up-step, and that sum is not capped at the maximum.
	/// </summary>
	public bool GetNextLimitLevel(out int level)
	{
		level = 0;
		if (LimitLevel == MasterData.unit_max_limit_lv)
		{
			return false;
		}
		level = LimitLevel + MasterData.unit_max_limit_uplv;
		return true;
	}

	/// <summary>
	/// The number shown includes the selected cores. Its colour follows the sign of the core bonus
	/// alone: a positive bonus gets the core colour, while zero and negative bonuses are both
	/// white.
	/// </summary>
	public string DisplayStatusString(OokamiConst.eStatusType status, eCoreSelect core = eCoreSelect.both)
	{
		string val = GetStatus(status, core).ToString();
		int ex = GetExtensionStatus(status, core);
		return WithColorTagString(val, ex);
	}

	/// <summary>
	/// Only the four base stats are stored on the unit. Any other status type has a base of 0.
	/// </summary>
	private int GetDefaultStatus(OokamiConst.eStatusType status)
	{
		switch (status)
		{
		case OokamiConst.eStatusType.Hp:
			return Hp;
		case OokamiConst.eStatusType.Atk:
			return Atk;
		case OokamiConst.eStatusType.Def:
			return Def;
		case OokamiConst.eStatusType.Cure:
			return Cure;
		default:
			return 0;
		}
	}

	public int GetStatus(OokamiConst.eStatusType status, eCoreSelect core = eCoreSelect.both)
	{
		int defaultStatus = GetDefaultStatus(status);
		int extensionStatus = GetExtensionStatus(status, core);
		return defaultStatus + extensionStatus;
	}

	/// <summary>
	/// core1 skips the second core, core2 skips the first, and both adds each. An empty slot adds
	/// 0. Reading Core1 or Core2 here may trigger their lazy lookup.
	/// </summary>
	public int GetExtensionStatus(OokamiConst.eStatusType status, eCoreSelect core = eCoreSelect.both)
	{
		int num = 0;
		if (Core1 != null && core != eCoreSelect.core2)
		{
			num += Core1.GetStatus(status);
		}
		if (Core2 != null && core != eCoreSelect.core1)
		{
			num += Core2.GetStatus(status);
		}
		return num;
	}

	public static string WithColorTagString(string val, int ex)
	{
		if (ex > 0)
		{
			return NGUIColorFormatUtil.ChangeColorToString(val, UtilColor.CoreStatusParam);
		}
		if (ex < 0)
		{
			return NGUIColorFormatUtil.ChangeColorToString(val, UtilColor.White);
		}
		return NGUIColorFormatUtil.ChangeColorToString(val, UtilColor.White);
	}

	/// <summary>
	/// Index order matches GetLeaderSkillsLength and IsCoreSkill: the unit's own skill, then core
	/// 1, then core 2. Cores count only when their SlotCd is 2 and their SlotId names an existing
	/// skill. Entries that do not resolve take no index, so with no unit skill, index 0 is core 1's
	/// skill.
	/// </summary>
	public MasterLeaderSkill.MasterLeaderSkillData GetLeaderSkill(int index)
	{
		int num = 0;
		MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData = MasterLeaderSkill.Get(MasterData.mst_leader_skill_id.ToString());
		if (masterLeaderSkillData != null)
		{
			if (index == num)
			{
				return masterLeaderSkillData;
			}
			num++;
		}
		if (Core1 != null && Core1.SlotCd == 2)
		{
			MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData2 = MasterLeaderSkill.Get(Core1.SlotId.ToString());
			if (masterLeaderSkillData2 != null)
			{
				if (index == num)
				{
					return masterLeaderSkillData2;
				}
				num++;
			}
		}
		if (Core2 != null && Core2.SlotCd == 2)
		{
			MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData3 = MasterLeaderSkill.Get(Core2.SlotId.ToString());
			if (masterLeaderSkillData3 != null && index == num)
			{
				return masterLeaderSkillData3;
			}
		}
		return null;
	}

	/// <summary>
	/// Counts the entries GetLeaderSkill can return, so valid indices run from 0 to this value
	/// minus 1.
	/// </summary>
	public int GetLeaderSkillsLength()
	{
		int num = 0;
		MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData = MasterLeaderSkill.Get(MasterData.mst_leader_skill_id.ToString());
		if (masterLeaderSkillData != null)
		{
			num++;
		}
		if (Core1 != null && Core1.SlotCd == 2)
		{
			MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData2 = MasterLeaderSkill.Get(Core1.SlotId.ToString());
			if (masterLeaderSkillData2 != null)
			{
				num++;
			}
		}
		if (Core2 != null && Core2.SlotCd == 2)
		{
			MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData3 = MasterLeaderSkill.Get(Core2.SlotId.ToString());
			if (masterLeaderSkillData3 != null)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Only the unit's own skill at index 0 has a stored level. Core skills, and index 0 when the
	/// unit has no own skill, report level 1.
	/// </summary>
	public int GetLeaderSkillLevel(int index)
	{
		MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData = MasterLeaderSkill.Get(MasterData.mst_leader_skill_id.ToString());
		if (index == 0 && masterLeaderSkillData != null)
		{
			return ActiveSkillLevel;
		}
		return 1;
	}

	/// <summary>
	/// Walks the same sequence as GetLeaderSkill. The unit's own skill is false, a core entry is
	/// true, and an index past the end is false.
	/// </summary>
	public bool IsCoreSkill(int index)
	{
		int num = 0;
		MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData = MasterLeaderSkill.Get(MasterData.mst_leader_skill_id.ToString());
		if (masterLeaderSkillData != null)
		{
			if (index == num)
			{
				return false;
			}
			num++;
		}
		if (Core1 != null && Core1.SlotCd == 2)
		{
			MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData2 = MasterLeaderSkill.Get(Core1.SlotId.ToString());
			if (masterLeaderSkillData2 != null)
			{
				if (index == num)
				{
					return true;
				}
				num++;
			}
		}
		if (Core2 != null && Core2.SlotCd == 2)
		{
			return MasterLeaderSkill.Get(Core2.SlotId.ToString()) != null && index == num;
		}
		return false;
	}
}
