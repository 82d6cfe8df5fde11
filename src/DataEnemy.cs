/*
 * Holds one enemy's battle data on top of UnitData: a master enemy row, rewards, shock counters,
 * weak and strong shot settings, special skills and an optional ability. Two loaders fill it.
 * setParam builds a fresh enemy from AppearEnemyData and the enemy, enemySkill and enemyAbility
 * masters, while SetSaveParam restores one from a QuestSave snapshot, reusing the saved skill
 * objects and random rolls. Both loaders roll a new Max_posY and derive offset, head height and
 * hit time by dividing master values by 100. Everything else is exposed through plain get and set
 * properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataEnemy : UnitData
{
	/// <summary>
	/// Timing slot for the enemy ability; neither loader sets m_AbilityTiming, so it stays at the
	/// default None until assigned through AbilityTiming.
	/// </summary>
	public enum KindAbilityTiming
	{
		None,
		Attack,
		Damage,
		End
	}
	
	private Vector3 m_InitPos;
	/// <summary>
	/// Master enemy row; setParam finds it by mst_enemy_id, and SetSaveParam looks it up by the
	/// unit id as a string.
	/// </summary>
	private MasterEnemy.MasterEnemyData m_Master;
	private int m_MstApearEnemyId;
	private int m_KeyenemyFlag;
	private int m_RareEnemyFlag;  // レアエネミー出現フラグ
	private int m_TreasureBoxDropCd;  // 宝箱ドロップ区分
	private int m_TreasureBoxDropId;  // 宝箱ID
	private int m_AddScore;
	private int m_AddExp;
	private int m_AddUnitExp;
	private int m_AddCoin;
	private int m_AddMaterial;
	private int m_EnemySpecialCd;
	private float m_EnemyScale;
	
	private float m_EnemyOffset;
	private float m_EnemyHeadPosY;
	private float m_EnemyMotionHitTime;
	private float m_RandTargetX;
	private EnemyManager.eKindWeakEnemy m_KindWeakEnemy;
	private int m_HpPecent;
	private bool m_FlagDown;
	private bool m_FlagActive;
	private int m_EnemyShockCnt;
	private int m_EnemyShockCnt2;
	
	/// <summary>
	/// Starts at -5.0f, but both loaders replace it with a random value between -1.00 and -7.99.
	/// </summary>
	private float m_max_posY = -5.0f; //暫定での設定_autoをoff
	
	private UnitEnemy m_MyObj;
	private MasterEnemyAbility.MasterEnemyAbilityData m_MasterAbility;
	private int m_AbilityId;
	private bool m_FlagUsedAbility;
	private KindAbilityTiming m_AbilityTiming;

	private string m_shock_resist_effect; //ノックバック吸収/光壁0 or 1
	private string m_weak_shot_fire_cds; //弱点とするタイプ1,2,3をセット
	private string m_weak_effect; //0 or 1 or 2 タイプ毎に表示する影モデル
	private string m_strong_shot_fire_cds;//特攻を持つタイプ1,2,3をセット
	private string m_strong_effect;//0 or 1 or 2 タイプ毎に表示する影モデル
	private string m_hide_obj_effect;//0 or 1 or 2 タイプ毎に表示する影モデル
	private bool m_unknown_flag;
	private bool m_dummy_flag;
	/// <summary>
	/// One special skill slot of an enemy: its master row, its tuning values, and state such as
	/// whether it has been spent. setParam builds these from master data, and SetSaveParam carries
	/// them over from a save.
	/// </summary>
	public class EnemySkillParams
    {
        public int m_MyNumber;                      // 固有番号
        public int m_SkillId;                       // 敵特殊スキルID
        public MasterEnemySkill.MasterEnemySkillData m_EnemySkill;
        public int m_EnemySkillEffect;              // 特殊アーマー効果値
        public int m_EnemySkillCharge = 0;                // アーマー範囲
        public int m_EnemySkillRate = 0;                    // 実行確率
        public bool m_EnemySkillSpentFlag = false;          // 使用歴
		public bool m_EnemySkillOneTimeFlag = true;         // ラウンドワンタイム
		public int m_RandomNum = 100;
		// 〜キャンセル防止用の情報〜
		public List<int> m_enemy_cancel_select_lanes = new List<int> ();
		
		public List<int> m_CancelEffectCnt = new List<int> ();
		public List<float> m_CancelEffectDamage = new List<float> ();
		
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnemySkillParams (int num, int id,int effect,int charge,int rate,bool spentFlag,int rand)
        {
            m_MyNumber = num;
            m_SkillId = id;          
            // Create loads the enemySkill master before ToArray reads it; the whole table is
            // copied into a list for every skill built and then searched linearly.
            MasterBase<MasterEnemySkill, MasterEnemySkill.MasterEnemySkillData>.Create ("enemySkill");
            List<MasterEnemySkill.MasterEnemySkillData> masterEnemySkill = new List<MasterEnemySkill.MasterEnemySkillData> (MasterBase<MasterEnemySkill, MasterEnemySkill.MasterEnemySkillData>.ToArray ());
            m_EnemySkill = masterEnemySkill.Find (
                d => d.mst_enemy_skill_id == id);
			
			// The id must exist in the master, because onetime_flag is read straight from the
			// found row; any nonzero value makes the skill one-time.
			m_EnemySkillOneTimeFlag = m_EnemySkill.onetime_flag == 0 ? false : true;
			
			
			m_EnemySkillEffect = effect;
			m_EnemySkillCharge = charge;
			m_EnemySkillRate = rate;
			m_EnemySkillSpentFlag = spentFlag;
			m_RandomNum = rand;
        }
    };
    /// <summary>
    /// Starts empty; setParam appends to it, and SetSaveParam replaces it with a copy of the saved
    /// list when that list is non-empty.
    /// </summary>
    private List<EnemySkillParams> m_EnemySkillList = new List<EnemySkillParams>();

	private int m_apear_delay; //敵の発生待機時間
	
	public DataEnemy ()
	{
	}

	/// <summary>
	/// Restores an enemy from a QuestSave snapshot. Unlike setParam, it keeps the saved activity
	/// flag, HP percent, shock counters, target offset and ability-used flag. It clears FlagDown
	/// and does not set NowHp.
	/// </summary>
	public void SetSaveParam (QuestSave.UnitInitParam info)
	{
			//MasterEnemy
		MasterBase<MasterEnemy, MasterEnemy.MasterEnemyData>.Create ("enemy");
		// Get is keyed by the unit id as a string, so the saved unitId must be a master enemy id.
		m_Master = MasterBase<MasterEnemy, MasterEnemy.MasterEnemyData>.Get (info.unitId.ToString ());
			//SaveParameters
		m_AnimationNo = info.animationNo;
		m_Data.UnitId = info.unitId; 
		m_Data.WeaponCd = info.weaponId; 
		
		m_Data.ModelName = info.modelId; 
		m_Data.TexName = m_Data.UnitId.ToString ();
		m_Data.Aps = info.aps; 
		
		m_Data.Rarity = info.rare;
		m_MoveSpeed = info.speed;
		m_MoveType = info.moveType;
		m_FlagActive = info.flagActive;
		m_MyNumber = info.myNumber;
		m_HpPecent = info.hpPecent;
		m_EnemyShockCnt = info.shockCnt;
		m_EnemyShockCnt2 = info.shockCnt2;
		
		m_hide_obj_effect = info.hideObjEffect;
		m_unknown_flag = info.unknownFlag;
		m_dummy_flag = info.dummy_flag;
		m_apear_delay = info.apear_delay;
		
		m_RandTargetX = info.randomTargetX;
		m_FlagDown = false;
		m_SpParam = info.spParam;
		m_AddScore = info.addScore;
		m_AddExp = info.exp;
		m_TreasureBoxDropCd = info.treasureCd;
		m_TreasureBoxDropId = info.treasureId;
		m_AddUnitExp = info.unitExp;
		m_AddCoin = info.coin;
		m_AddMaterial = info.material;
		m_EnemySpecialCd = info.spCd;
		m_EnemyScale = info.scale;
		
		m_Type = info.type;
		m_Data.BreedType = info.breedCd;
		m_Data.SexCd = info.sexCd;
		m_Data.Hp = info.hpMax;
		m_Data.Range = info.rangeCd;
		m_Data.AtkCountMax = info.atkMaxCnt;

		m_Data.Atk = info.atk;
		m_Data.Def = info.def;
		m_SpParam = info.spParam;
		m_AddScore = info.addScore;
		
		// モデルに依存の無いMaster情報
		if (m_Data.ModelName != null) {
			// Master values are stored in hundredths, e.g. enemy_offset 150 gives 1.5f; this block
			// runs only when the saved model id is non-null.
			m_EnemyOffset = (float)m_Master.enemy_offset / 100.0f;
			m_EnemyHeadPosY = (float)m_Master.enemy_head_position_y / 100.0f;
			m_EnemyMotionHitTime = (float)m_Master.enemy_motion_hit_time / 100.0f;
		}
		
		m_AppearTime = info.appearTime;
		m_shock_resist_effect = info.shock_resist_effect;
		m_weak_shot_fire_cds = info.weak_shot_fire_cds;
		
		m_weak_effect  = info.weak_effect;
		m_strong_shot_fire_cds = info.strong_shot_fire_cds;
		m_strong_effect = info.strong_effect;

		// A null or empty saved list keeps the current list, and in that case the saved ability
		// random number is not restored either. A non-empty list is copied into a new List holding
		// the same EnemySkillParams objects, so spent flags and rolls carry over.
		if (info.enemySkills != null && info.enemySkills.Count > 0) {
            m_EnemySkillList = new List<EnemySkillParams>(info.enemySkills);
            m_AbilityRandomNum = info.abilityRandomNum;
		}
		
		m_AbilityId = info.enemyAbility;
		if (m_AbilityId != 0) {
			// The Get result is replaced by the Find over the whole table just below, so
			// m_MasterAbility ends up as the row whose mst_enemy_ability_id matches, or null when
			// none does.
			MasterBase<MasterEnemyAbility, MasterEnemyAbility.MasterEnemyAbilityData>.Create ("enemyAbility");
			m_MasterAbility = MasterBase<MasterEnemyAbility, MasterEnemyAbility.MasterEnemyAbilityData>.Get (m_AbilityId.ToString ());
			List<MasterEnemyAbility.MasterEnemyAbilityData> MasterEnemyAbility = new List<MasterEnemyAbility.MasterEnemyAbilityData> (MasterBase<MasterEnemyAbility, MasterEnemyAbility.MasterEnemyAbilityData>.ToArray ());
			
			m_MasterAbility = MasterEnemyAbility.Find (
			d => d.mst_enemy_ability_id == m_AbilityId);
		}
		// This is restored outside the id check, so the saved flag applies even when the ability
		// id is 0.
		m_FlagUsedAbility = info.flagUsedAbility;

		//SubScreenの出現判定
		int randIndex = UnityEngine.Random.Range(100, 800);
		// Range(100, 800) with ints gives 100 to 799, so e.g. 350 becomes -3.5f; the value is
		// rolled fresh on every load and not taken from the save.
		m_max_posY = (float)randIndex / 100.0f * -1.0f;
		
	}
	
	/// <summary>
	/// Overwrites the appear time that SetSaveParam restores.
	/// </summary>
	public void setAppearTime (int index)
	{
		m_AppearTime = index;
	}

	/// <summary>
	/// Reads key from dict as an int through DataGetter.GetDictData, passing false as its third
	/// argument.
	/// </summary>
	public int GetValue(Dictionary<string, object> dict, string key)
	{
		return DataGetter.GetDictData<int>(dict, key, false);
	}

	/// <summary>
	/// Builds a fresh enemy from appearance data plus the enemy master: combat stats and rewards
	/// come from data, while motion, model, weapon, rarity, type and movement pattern come from the
	/// master row.
	/// </summary>
	public void setParam (AppearEnemyData data)
	{ 
		// MasterEnemy
		MasterBase<MasterEnemy, MasterEnemy.MasterEnemyData>.Create ("enemy");
		List<MasterEnemy.MasterEnemyData> MasterEnemys = new List<MasterEnemy.MasterEnemyData> (MasterBase<MasterEnemy, MasterEnemy.MasterEnemyData>.ToArray ());
		
		// Find returns null when no row has this id, and m_Master is dereferenced right after, so
		// the id must exist in the enemy master.
		m_Master = MasterEnemys.Find (
            d => d.mst_enemy_id == data.mst_enemy_id);
		
		m_AnimationNo = m_Master.enemy_motion_name;
		//Weapon無ければ一番小さい物を設定
		if (m_Master.weapon_cd != 0) {
			m_Data.WeaponCd = m_Master.weapon_cd; 
		} else {
			m_Data.WeaponCd = 6;
		}
		
		m_Data.ModelName = m_Master.enemy_model_name; 
		m_Data.UnitId = data.mst_enemy_id; 
		m_Data.TexName = m_Data.UnitId.ToString ();
		m_Data.Aps = data.enemy_aps; 
		m_MoveType = m_Master.action_pattern_cd;
		
		m_FlagActive = false; // AddのHpPecentがあったので、防御無効への対策
		m_HpPecent = 0;
		m_EnemyShockCnt = 0;
		m_EnemyShockCnt2 = 0;
		m_SpParam = data.enemy_special;
		m_AddScore = data.enemy_score;
		m_AddExp = data.get_exp;
		m_AddUnitExp = data.get_unit_exp;
		m_AddCoin = data.get_coin;
		m_AddMaterial = data.get_build;
		m_Data.Rarity = m_Master.enemy_rarerity;
		m_EnemySpecialCd = data.enemy_cd;
		m_EnemyScale = data.enemy_scale;
		// Special code 2 enlarges the enemy by 0.5, e.g. scale 1.0 becomes 1.5.
		if (m_EnemySpecialCd == 2) {
			m_EnemyScale += 0.5f;
		}

		m_Type = m_Master.enemy_cd;
		m_Data.SexCd = 0; 
		
		m_Data.BreedType = 0; 
		m_MoveSpeed = data.enemy_spd;
		
		m_Data.Hp = data.enemy_hp; 
		m_Data.NowHp = data.enemy_hp_now; 
		m_Data.Range = data.enemy_range; 
		m_Data.AtkCountMax = data.enemy_atk_count; 
		m_Data.Atk = data.enemy_atk; 
		m_Data.Def = data.enemy_def;
		m_SpParam = data.enemy_special;
		m_unknown_flag = data.unknown_flag;
		
		// Range(0, 5) gives 0 to 4, and subtracting 2 centres the value, so the target offset is
		// one of -2, -1, 0, 1 or 2.
		m_RandTargetX = UnityEngine.Random.Range (0, 5);
		m_RandTargetX = m_RandTargetX - 2.0f;
		// モデルに依存の無いMaster情報
		m_EnemyOffset = (float)m_Master.enemy_offset / 100.0f;
		m_EnemyHeadPosY = (float)m_Master.enemy_head_position_y / 100.0f;
		m_EnemyMotionHitTime = (float)m_Master.enemy_motion_hit_time / 100.0f;
		
		m_shock_resist_effect = data.shock_resist_effect;
		m_weak_shot_fire_cds = data.weak_shot_fire_cds;
		
		m_weak_effect  = data.weak_effect;
		m_strong_shot_fire_cds = data.strong_shot_fire_cds;
		m_strong_effect = data.strong_effect;
		//〜クラスの格納化〜
		//無条件で行動させるスキル
		if (data.enemy_skill_id > 0) {
			
			// Each of the eight skill slots with an id above 0 is appended in slot order.
			// m_MyNumber takes the current list count, so numbers run on from the list's length,
			// e.g. on an empty list ids in only slots 1 and 3 get numbers 0 and 1. Each skill gets
			// its own roll of 0 to 99 and starts unspent.
			m_EnemySkillList.Add (new EnemySkillParams (m_EnemySkillList.Count, data.enemy_skill_id, data.skill_effect, data.skill_charge, data.skill_rate, false, UnityEngine.Random.Range (0, 100)));
		}
		if (data.enemy_skill_id2 > 0) {
			m_EnemySkillList.Add (new EnemySkillParams (m_EnemySkillList.Count, data.enemy_skill_id2, data.skill_effect2, data.skill_charge2, data.skill_rate2, false, UnityEngine.Random.Range (0, 100)));
		}
		if (data.enemy_skill_id3 > 0) {
			
			m_EnemySkillList.Add (new EnemySkillParams (m_EnemySkillList.Count, data.enemy_skill_id3, data.skill_effect3, data.skill_charge3, data.skill_rate3, false, UnityEngine.Random.Range (0, 100)));
		}
		if (data.enemy_skill_id4 > 0) {
			m_EnemySkillList.Add (new EnemySkillParams (m_EnemySkillList.Count, data.enemy_skill_id4, data.skill_effect4, data.skill_charge4, data.skill_rate4, false, UnityEngine.Random.Range (0, 100)));
		}
		if (data.enemy_skill_id5 > 0) {
			m_EnemySkillList.Add (new EnemySkillParams (m_EnemySkillList.Count, data.enemy_skill_id5, data.skill_effect5, data.skill_charge5, data.skill_rate5, false, UnityEngine.Random.Range (0, 100)));
		}
		if (data.enemy_skill_id6 > 0) {
			m_EnemySkillList.Add (new EnemySkillParams (m_EnemySkillList.Count, data.enemy_skill_id6, data.skill_effect6, data.skill_charge6, data.skill_rate6, false, UnityEngine.Random.Range (0, 100)));
		}
		if (data.enemy_skill_id7 > 0) {
			m_EnemySkillList.Add (new EnemySkillParams (m_EnemySkillList.Count, data.enemy_skill_id7, data.skill_effect7, data.skill_charge7, data.skill_rate7, false, UnityEngine.Random.Range (0, 100)));
		}
		if (data.enemy_skill_id8 > 0) {
			m_EnemySkillList.Add (new EnemySkillParams (m_EnemySkillList.Count, data.enemy_skill_id8, data.skill_effect8, data.skill_charge8, data.skill_rate8, false, UnityEngine.Random.Range (0, 100)));
		}
		
		
		
		// An ability id of 0 means no ability, and m_MasterAbility then keeps its previous value.
		m_AbilityId = data.enemy_ability_id;
		if (m_AbilityId != 0) {
			
			MasterBase<MasterEnemyAbility, MasterEnemyAbility.MasterEnemyAbilityData>.Create ("enemyAbility");
			m_MasterAbility = MasterBase<MasterEnemyAbility, MasterEnemyAbility.MasterEnemyAbilityData>.Get (m_AbilityId.ToString ());
			List<MasterEnemyAbility.MasterEnemyAbilityData> MasterEnemyAbility = new List<MasterEnemyAbility.MasterEnemyAbilityData> (MasterBase<MasterEnemyAbility, MasterEnemyAbility.MasterEnemyAbilityData>.ToArray ());
			
			m_MasterAbility = MasterEnemyAbility.Find (
                d => d.mst_enemy_ability_id == m_AbilityId);
		}
		// A fresh enemy has not used its ability yet.
		m_FlagUsedAbility = false;
		
		//SubScreenの出現判定
		int randIndex = UnityEngine.Random.Range(100, 800);
		m_max_posY = (float)randIndex / 100.0f * -1.0f;
		
	}
	
	/// <summary>
	/// Neither loader sets this; only this setter assigns it.
	/// </summary>
	public int MstApearEnemyId {
		get {
			return m_MstApearEnemyId;
		}
		set {
			m_MstApearEnemyId = value;
		}
	} 
	public MasterEnemy.MasterEnemyData Master {
		get {
			return m_Master;
		}
		set {
			m_Master = value;
		}
	} 
	public int KeyenemyFlag {
		get {
			return m_KeyenemyFlag;
		}
		set {
			m_KeyenemyFlag = value;
		}
	} 
	public int RareEnemyFlag {  // レアエネミー出現フラグ
		get {
			return m_RareEnemyFlag;
		}
		set {
			m_RareEnemyFlag = value;
		}
	}
	/// <summary>
	/// Restored by SetSaveParam; setParam leaves it unchanged.
	/// </summary>
	public int TreasureBoxDropCd {  // 宝箱ドロップ区分
		get {
			return m_TreasureBoxDropCd;
		}
		set {
			m_TreasureBoxDropCd = value;
		}
	}
	public int TreasureBoxDropId {  // 宝箱ID
		get {
			return m_TreasureBoxDropId;
		}
		set {
			m_TreasureBoxDropId = value;
		}
	}
	public int AddExp { 
		get {
			return m_AddExp;
		}
		set {
			m_AddExp = value;
		}
	} 
	public int AddUnitExp { 
		get {
			return m_AddUnitExp;
		}
		set {
			m_AddUnitExp = value;
		}
	} 
	public int AddCoin { 
		get {
			return m_AddCoin;
		}
		set {
			m_AddCoin = value;
		}
	} 
	public int AddMaterial { 
		get {
			return m_AddMaterial;
		}
		set {
			m_AddMaterial = value;
		}
	} 
	public int AddScore { 
		get {
			return m_AddScore;
		}
		set {
			m_AddScore = value;
		}
	} 
	public bool FlagDown {
		get {
			return m_FlagDown;
		}
		set {
			m_FlagDown = value;
		}
	} 
	public bool FlagActive {
		get {
			return m_FlagActive;
		}
		set {
			m_FlagActive = value;
		}
	} 
	/// <summary>
	/// Reset to 0 by setParam; SetSaveParam restores the saved value.
	/// </summary>
	public int HpPecent {
		get {
			return m_HpPecent;
		}
		set {
			m_HpPecent = value;
		}
	} 
	/// <summary>
	/// Both shock counters start at 0 in setParam and are restored from the save in SetSaveParam.
	/// </summary>
	public int EnemyShockCnt {
		get {
			return m_EnemyShockCnt;
		}
		set {
			m_EnemyShockCnt = value;
		}
	} 
	public int EnemyShockCnt2 {
		get {
			return m_EnemyShockCnt2;
		}
		set {
			m_EnemyShockCnt2 = value;
		}
	}
	public EnemyManager.eKindWeakEnemy KindWeakEnemy {
		get {
			return m_KindWeakEnemy;
		}
		set {
			m_KindWeakEnemy = value;
		}
	}
	
	public int EnemySpecialCd { 
		get {
			return m_EnemySpecialCd;
		}
		set {
			m_EnemySpecialCd = value;
		}
	} 
	public float EnemyScale { 
		get {
			return m_EnemyScale;
		}
		set {
			m_EnemyScale = value;
		}
	} 
	/// <summary>
	/// Read-only; only the loaders set it, from master values divided by 100.
	/// </summary>
	public float EnemyOffset { 
		get {
			return m_EnemyOffset;
		}
	} 
	public float EnemyHeadPosY { 
		get {
			return m_EnemyHeadPosY;
		}
	} 
	public float EnemyMotionHitTime { 
		get {
			return m_EnemyMotionHitTime;
		}
	} 
	/// <summary>
	/// Returns the live list, not a copy, so callers that change the list or its entries change
	/// this enemy directly.
	/// </summary>
	public List<EnemySkillParams> EnemySkillList {
		get {
            return m_EnemySkillList;
        }
	}

	public float RandTargetX {
		get {
			return m_RandTargetX;
		}
		set {
			m_RandTargetX = value;
		}
	}
	public UnitEnemy MyObj {
		get {
			return m_MyObj;
		}
		set {
			m_MyObj = value;
		}
	} 
	public MasterEnemyAbility.MasterEnemyAbilityData MasterAbility {
		get {
			return m_MasterAbility;
		}
		set {
			m_MasterAbility = value;
		}
	}
	public int AbilityId {
		get {
			return m_AbilityId;
		}
		set {
			m_AbilityId = value;
		}
	} 
	public bool FlagUsedAbility {
		get {
			return m_FlagUsedAbility;
		}
		set {
			m_FlagUsedAbility = value;
		}
	} 
	public KindAbilityTiming AbilityTiming {
		get {
			return m_AbilityTiming;
		}
		set {
			m_AbilityTiming = value;
		}
	} 

	public Vector3 InitPos {
		get {
			return m_InitPos;
		}
		set {
			m_InitPos = value;
		}
	} 
	public string Shock_resist_effect {
		get {
			return m_shock_resist_effect;
		}
		set {
			m_shock_resist_effect = value;
		}
	} 
	public string Weak_shot_fire_cds {
		get {
			return m_weak_shot_fire_cds;
		}
		set {
			m_weak_shot_fire_cds = value;
		}
	} 
	public string Weak_effect {
		get {
			return m_weak_effect;
		}
		set {
			m_weak_effect = value;
		}
	} 
	public string Strong_shot_fire_cds {
		get {
			return m_strong_shot_fire_cds;
		}
		set {
			m_strong_shot_fire_cds = value;
		}
	} 
	public string Strong_effect {
		get {
			return m_strong_effect;
		}
		set {
			m_strong_effect = value;
		}
	} 
	public string Hide_obj_effect {
		get {
			return m_hide_obj_effect;
		}
		set {
			m_hide_obj_effect = value;
		}
	} 
	public bool Unknown_flag {
		get {
			return m_unknown_flag;
		}
		set {
			m_unknown_flag = value;
		}
	} 
	public bool Dummy_flag {
		get {
			return m_dummy_flag;
		}
		set {
			m_dummy_flag = value;
		}
	} 
	public int Apear_delay {
		get {
			return m_apear_delay;
		}
		set {
			m_apear_delay = value;
		}
	} 
	/// <summary>
	/// A negative height set by the loaders between -1.00 and -7.99, unless it is assigned here.
	/// </summary>
	public float Max_posY {
		get {
			return m_max_posY;
		}
		set {
			m_max_posY = value;
		}
	}
}
