using UnityEngine;
using System.Collections.Generic;



// ユニットの情報を管理しているクラス
public class UnitData
{
	// 現在のスキルのデータ
	protected MasterAbility.MasterAbilityData m_Ability = null;
	
	// リーダースキルデータ
	protected MasterLeaderSkill.MasterLeaderSkillData m_LeaderSkill;
	
	// プリンセススキルデータ
	protected MasterPrincessSkill.MasterPrincessSkillData m_PrincessSkill;
	
	// MST上のユニットあたりのスペシャルパラメータ:clanとか
	protected int m_SpParam;
	
	// 出現タイミング
	protected int m_AppearTime = 0;
	
	// 開始位置
	protected Vector3 m_StartPosition;
	
	// 移動タイプ
	protected int m_MoveType;
	
	// ユニットのタイプ。敵とかそういうやつ
	protected int m_Type;
	
	// 運動させるアニメーション
	protected string m_AnimationNo;
	
	// 移動スピード
	protected float m_MoveSpeed;
	
	// 行動の成功この場合
	protected int m_AbilityRandomNum = 100;
	
	// ユニットの情報をまとめたクラス
	protected UserUnitListData m_Data = new UserUnitListData();
	
	// スキル情報
	protected List<QuestSkillEffect> m_SkillEffects = new List<QuestSkillEffect>();
	
	// サブスキル情報
	protected List<QuestSkillEffect> m_SkillSubEffects = new List<QuestSkillEffect>();
	
	// 自分のナンバー
	protected int m_MyNumber;
	
	// スキル切る時のフラグ
	protected bool m_AbilityEndFlag = false;
	
	// 出現タイミング取得
	public int AppearTime
	{
		get{ return m_AppearTime; }
		set{ m_AppearTime = value; }
	}
	
	// スペシャルパラメータセット:clanとか
	public int SpParam
	{
		get{ return m_SpParam ; }
		set{ m_SpParam = value; }
	}
	
	// 開始位置
	public Vector3 StartPosition
	{
		get{ return m_StartPosition ; }
		set{ m_StartPosition = value;}
	}
	
	// ユニットデータ取得
	public UserUnitListData Data
	{
		// Starts as a fresh instance, so it is null only if null is assigned.
		get{ return m_Data ; }
		set{ m_Data = value; }
	}

	/// <summary>
	/// 行動の種類
	/// </summary>
	public enum eKindAnimation
	{
		Idle = 0,
		Walk,
		Run,
		Damage,
		Dead,
		Appeal,
		Attack,
		Shoot,
		Skill,
		Attack2,

		/// <summary>
		/// From here the values restart at 90 and count up: cancell1 is 90, raidevent1 is 95,
		/// charge is 97.
		/// </summary>
		cancell1 = 90,
		cancell2,
		cancell3,
		cancell4,
		cancell5,
		raidevent1,
		raidevent2,
		charge,
		/// <summary>
		/// Set explicitly to 101, so 98 to 100 have no name here; backflip to wave run 101 to 112.
		/// </summary>
		backflip = 101,
		bow,
		cheers,
		collapse,
		greet,
		landing,
		shake,
		shock,
		struggle,
		throws,
		turn,
		wave,

		/// <summary>
		/// None is 113, one past wave. A member added after wave would also get 113 and share that
		/// value with None.
		/// </summary>
		None = 113,
	}

	/// <summary>
	/// 顔の種類
	/// </summary>
	public enum eKindFace
	{
		None,
		Normal ,
		Smile  ,
		Ouch   ,
	}

	/// <summary>
	/// 立ち位置の種類
	/// </summary>
	public enum eKindStanding
	{
		None = 0,
		Wall,	// 城壁
		Guard,	// 守衛
		Princess,	// お姫様
		Dangan,		// ダンジョンユニット
		Owner,		// 自分
		Enemy,		// 敵
		BossEnemy,	// ボスの敵

		/// <summary>
		/// Set to 100, so Horse to OtherUnit are 100 to 104, apart from the stage kinds 0 to 7.
		/// </summary>
		Horse = 100,		// 馬
		Spectrum,			// スペクトラム
		Treasure,			// 宝箱
		Nubobo,				// ヌボ
		OtherUnit,          // その他ユニット
	}

	/// <summary>
	/// 種族の種類
	/// </summary>
	public enum eKindTribe
	{
		None,
		Human,
		Devil,
		Angel,
		Elf,
		Demi_Human,
		Robot,
	}

	/// <summary>
	/// 壁の種類
	/// </summary>
	public enum eKindWallType
	{
		None,
		Front, // プレイヤー側
		Back,  // 敵側
	}

	// スキルエフェクト
	public List<QuestSkillEffect> SkillEffects
	{
		// The live list is returned, so a caller's changes affect this unit directly.
		get { return m_SkillEffects;}
		set	{ m_SkillEffects = value;}
	}

	/// <summary>
	/// サブスキルエフェクト
	/// </summary>
	public List<QuestSkillEffect> SkillSubEffects
	{
		get { return m_SkillSubEffects;}
		set	{ m_SkillSubEffects = value;}
	}

	/// <summary>
	/// 動き取得
	/// </summary>
	public int MoveType
	{
		get	{ return m_MoveType; }
		set	{ m_MoveType = value; }
	}

	/// <summary>
	/// ユニットタイプ
	/// </summary>
	public int Type
	{
		get{ return m_Type; }
		set{ m_Type = value; }
	}

	/// <summary>
	/// アニメーションナンバー
	/// </summary>
	public string AnimationNo
	{
		get { return m_AnimationNo; }
		set { m_AnimationNo = value; }
	}

	/// <summary>
	/// ムーブスピード
	/// </summary>
	public float MoveSpeed
	{
		get { return m_MoveSpeed; }
		set { m_MoveSpeed = value; }
	}

	/// <summary>
	/// アビリティ確率
	/// </summary>
	public int AbilityRandomNum
	{
		// Starts at 100 until set.
		get { return m_AbilityRandomNum; }
		set { m_AbilityRandomNum = value; }
	}

	/// <summary>
	/// アビリティ・スキル終了フラグ
	/// </summary>
	public bool AbilityEndFlag
	{
		get { return m_AbilityEndFlag; }
		set { m_AbilityEndFlag = value; }
	}

	/// <summary>
	/// リーダースキル
	/// </summary>
	public MasterLeaderSkill.MasterLeaderSkillData LeaderSkill
	{
		// There is no setter, so only this class or a subclass assigns it, and it stays null until
		// then.
		get { return m_LeaderSkill; }
	}

	/// <summary>
	/// プリンセススキル
	/// </summary>
	public MasterPrincessSkill.MasterPrincessSkillData PrincessSkill
	{
		get { return m_PrincessSkill; }
	}

	/// <summary>
	/// アビリティ
	/// </summary>
	public MasterAbility.MasterAbilityData Ability
	{
		// Starts as null until this class or a subclass assigns it.
		get { return m_Ability; }
	}

	/// <summary>
	/// ユニットのナンバー
	/// </summary>
	public int MyNumber
	{
		get { return m_MyNumber;}
		set	{ m_MyNumber = value;}
	}
}
