	/// <summary>
	/// QuestGameScene用定数クラス
	/// JumpingKnightでもチーバスでも共通の定義を行う
	/// </summary>
public static class QuestConstants
{

	#region Constants

	public const int	NUM_GROUND					= 2;		// 地面の数

	public const int	HIT_AREA_CODE_DIGIT2_INIT	= 10;		// 当たりエリアコード2桁目の初期値

	public const int 	CNT_ONOFF_DOWN_ANIMATION	= 10;		// 表示非表示アニメーションにかかるフレーム数

	public const int	DIVISION_TIME				= 1000;		// プレイ時間の小数点処理に使用する定数
	public const int	DIVISION_PERCENT			= 100;		// プレイ時間の小数点処理に使用する定数

	/// <summary>
	/// The leader skill number 100 sits well apart from the weapon effect numbers 1 to 4, so the
	/// two kinds of resource number do not overlap.
	/// </summary>
	public const int	LeaderSkillResourceNo		= 100;		// リーダースキルセットに使用 表示専用のエフェクトであるため
	public const int	WeaponHitResourceNo			= 1;		// 武器ヒットエフェクトセットに使用
	public const int	WeaponShotResourceNo		= 2;		// 武器ショットエフェクトセットに使用
	public const int	WeaponShockResourceNo		= 3;		// 武器ウェーブエフェクトセットに使用
	public const int	WeaponTailResourceNo		= 4;		// 武器テールエフェクトセットに使用

	public const int	DANGAN_BURST_RANGE_S		= 421;		// ダンガン爆破のサイズ(S)
	public const int	DANGAN_BURST_RANGE_L		= 441;		// ダンガン爆破のサイズ(L)

	public const int	BOSS_CUTIN_NUM				= 5;

	public const float	DAMAGE_IMAGE_SIZE			= 36f;		// 通常サイズ

	public const float	HIT_AREA_OFFSET				= 0.5f;

	public const float	RESTART_COUNT_DOWN_SPEED	= 0.5f;

    public const float JUDGE_POS = -4.8f;                      // 判定

	/// <summary>
	/// The small-size threshold of 100 pixels is one eighth of the 800-pixel one.
	/// </summary>
	public const int	JUDGE_POS_HIDE_SMALL		= 100;		// 判定演出を非表示にするPIX(少サイズ)
	public const int	JUDGE_POS_HIDE_MAX			= 800;		// 判定演出を非表示にするPIX
	/// <summary>
	/// Lies further into the negative than JUDGE_POS (-6.5 against -4.8), while the three end
	/// positions below are all positive.
	/// </summary>
	public const float	JUDGE_TARGET_PRINCESS_POS	= -6.5f;	// プリンセスの攻撃判定
	public const float	JUDGE_END_POS				= 5f;		// 判定終了の位置
	public const float	JUDGE_END_POS_X				= 5f;		// 判定終了の位置
	public const float	JUDGE_END_POS_DANGAN		= 8f;		// 判定終了の位置

	public const float DANGAN_LONG_RATE = 0.1f;
    public const float DANGAN_DEFAULT_Y_POS = -11.3f;    
	/// <summary>
	/// Both are fractions between 0 and 1, with the danger line below the so-so line; a value of
	/// 0.45, for example, is under 0.6 but not under 0.3.
	/// </summary>
	public const float	JUDGE_HP_SOSO				= 0.6f;		// 判定の「そこそこ」になるライン
	public const float	JUDGE_HP_DANGER				= 0.3f;		// 判定の「あぶない」になるライン

	public const float	ANIM_TIME_ADDSCORE			= 1.7f;		// スコア加算に使用
	public const float	ANIM_TIME_ACTION			= 1f;		// アクション影に使用
	public const float	ANIM_TIME_PAUSE				= 0.5f;		// ポーズで使用
	public const float	ANIM_TIME_TREASURE			= 1f;		// 宝箱で使用

	public const float	ROTATE_STAGE_X				= -0.75f;
	public const float	ROTATE_MAGMA_X				= -0.15f;
	public const float	ROTATE_MAGMA_Y				= 0.2f;
	/// <summary>
	/// Written as the integer literal -45, which C# converts implicitly to the float -45f.
	/// </summary>
	public const float	ROTATE_RESET_CONST			= -45;
	public const float	ROTATE_DANGAN_SHOOT			= 150f;

	public const float	UPDATE_PRINCESS_MSG			= 10f;

	public const float	DRAW_SIZE_S					= 24f;
	public const float	DRAW_SIZE_S2				= 28f;
	public const float	DRAW_SIZE_M					= 32f;
	public const float	DRAW_SIZE_L					= 48f;

	public const float	CALC_DAMAGE_DANGAN			= 1f;

	public const float	POISON_RESET_TIME			= 3f;	// 毒ダメージ発生後の硬直時間
	public const float	REGEN_RESET_TIME			= 3f;	// リジェネ回復発生後の硬直時間

	public const string	CARGO_MODEL_NAME			= "cargo";
	public const string	SPECTRUM_MODEL_NAME			= "spectrum";
	public const string	EFFECT_PATH					= "Debug/Effect/Prefab";

	/// <summary>
	/// The big and small names both start with "hit_", so a plain prefix test against
	/// SKILL_EFFECT_PARTICLE_NAME also matches them.
	/// </summary>
	public const string	SKILL_EFFECT_PARTICLE_NAME			= "hit_";
	public const string	SKILL_EFFECT_PARTICLE_BIG_NAME		= "hit_big_";
	public const string	SKILL_EFFECT_PARTICLE_SMALL_NAME	= "hit_small_";

	public const string	SKILL_SHIELD_NAME			= "shield";

	public const string UNIT_MODEL_OBJ_NAME 		= "model";
	/// <summary>
	/// Holds the same string "model" as UNIT_MODEL_OBJ_NAME, so the name alone does not tell the
	/// parent object from the child.
	/// </summary>
	public const string	UNIT_MODEL_OBJ_CHILD_NAME	= "model";	// 武器装備座標のオブジェクト名

	public const string BOSS_SKILL_USER_EFFECT_NAME	= "boss_skill_eff";

	// ゲージオフセットY
	public const float  ENEMY_GAUGE_OFFSET_Y   = 50f;
	/// <summary>
	/// The boss gauge sits 10 units higher than the enemy gauge (60 against 50) and is shifted left
	/// by 200.
	/// </summary>
	public const float  BOSS_GAUGE_OFFSET_Y    = 60f;
	public const float  BOSS_GAUGE_OFFSET_X    = -200f;

	public const float	PERCENTAGE_MAX_BOSS_DAMAGE	= 1000000f;

	#endregion // Constants

	#region PlayInfoTaskEnum
	/// <summary>
	/// ゲーム情報のタスク
	/// </summary>
	public enum eKindQuestTask
	{
		/// <summary>
		/// Members take implicit values counting from 0, so Init is 0 and Error is 14; inserting a
		/// member shifts every value after it.
		/// </summary>
		Init,
		ResourceLoading,
		CreateObjects,
		CreateObjectsEndWait,
		StartEffectStart,
		StartEffect,
		RestartSaveData,
		RestartSaveDataEnd,
		Battle,
		EndEffect,
		CheckContinue,
		Pause,
		Tutorial,
		AllEnd,
		Error,
		// 別名
		SceneFadeEnd = StartEffectStart,	// 読み込み後のフェードが終わった
		BossBattle = Battle,				// ここまでは戦闘中
	}
	/// <summary>
	/// 戦闘のタスク
	/// </summary>
	public enum eKindQuestBattleTask
	{
		None,
		Normal,
		Boss,
		RareBoss,
		// 別名
		Start = None,		// 戦闘開始前
		Resume = Normal,	// 再開した通常戦闘
	}

	/// <summary>
	/// 戦闘結果
	/// </summary>
	public enum eKindQuestResult{
		None,
		Win,
		Lose,
		Error,
	}
	#endregion // PlayInfoTaskEnum
	
	#region EtcEnum
	/// <summary>
	/// ウェポンコード
	/// </summary>
	public enum eKindWeaponCd
	{
		/// <summary>
		/// None and NoneAnim are small numbers, while weapon codes are five-digit values; each
		/// arena group below counts 01 to 03 under a shared three-digit prefix, such as 20101 to
		/// 20103.
		/// </summary>
		None 	 = 0,
		NoneAnim = 6,
		Sword  	 = 10001,
		Shield   = 10002,
		Bow  	 = 10004,
		Gun  	 = 10005,
		Magic 	 = 10006,
		Spear 	 = 10007,
		Axe 	 = 10008,
		Heal 	 = 10009,
		Fist 	 = 10010,
		Sickle 	 = 50003,
		RareFist = 50010,
		RareSword= 60101,
		
		// 闘技場武器
		Slash1 	= 20101,
		Slash2 	= 20102,
		Slash3 	= 20103,
		
		Slash4 	= 20201,
		Slash5 	= 20202,
		Slash6 	= 20203,

		Slash7 	= 20801,
		Slash8 	= 20802,
		Slash9 	= 20803,

		Slash10 = 21201,
		Slash11 = 21202,
		Slash12 = 21203,

		Long1 = 20401,
		Long2 = 20402,
		Long3 = 20403,

		Long4 = 20501,
		Long5 = 20502,
		Long6 = 20503,

		Magic1 = 20601,
		Magic2 = 20602,
		Magic3 = 20603,

		Spear1 	= 20701,
		Spear2 	= 20702,
		Spear3 	= 20703,
		
		Recovery1 = 20901,
		Recovery2 = 20902,
		Recovery3 = 20903,

		Knuckle1 = 21001,
		Knuckle2 = 21002,
		Knuckle3 = 21003,

		// キック
		Kick 	= 50012,
		/// <summary>
		/// Kick2 and Kick3 fall in the 100xx range beside Sword and Fist, while Kick uses 50012.
		/// </summary>
		Kick2 	= 10012,
		Kick3 	= 10013,

		// プリンセス魔法騎士
		Magic4 = 50014,
	};
	
	/// <summary>
	/// 初期化片可コード
	/// </summary>
	public enum eInitErrorCode {
		/// <summary>
		/// Numbered 101 to 107; the resource load error enum further down reuses 101 to 106, so a
		/// bare number does not say which enum it came from.
		/// </summary>
		ERROR101 = 101,
		ERROR102 = 102,
		ERROR103 = 103,
		ERROR104 = 104,
		ERROR105 = 105,
		ERROR106 = 106,
		ERROR107 = 107,
	}
	/// <summary>
	/// リソースロード種類
	/// </summary>
	public enum eReseLoadType{
		/// <summary>
		/// Starts at 1, so default(eReseLoadType), which is 0, has no named member.
		/// </summary>
		UNIT_MODEL 				= 1,
		R_WEAPON 				= 2,
		L_WEAPON 				= 3,
		SKILLEFFECT 			= 4,
		DEBUG_STAGE				= 5,
		DEBUGSTAGE_OBJ			= 6,
		WEAPON_SHOT_EFFECT 		= 7,
		WEAPON_EFFECT_TALL 		= 8,
		WEAPON_EFFECT_SHOCK 	= 9,
		WEAPON_EFFECT_HIT 		= 10,
		UNIT_MODEL_TEXTURE 		= 11,
		CARGO_BODY_TEXURE 		= 12,
		CARGO_ICON_TEXTURE 		= 13,
		DEBUG_STAGE_TEXTURE		= 14,
	};
	/// <summary>
	/// キャラ種類
	/// </summary>
	public enum eKindEnemyCd
	{
		Normal		= 0,
		Crazy		= 1,
		Big			= 2,
		Rare 		= 3,
		Target		= 4,
		BigPoint	= 5,
		NotPoint	= 6
	};
	/// <summary>
	/// リソースロード失敗コード
	/// </summary>
	public enum eResourseLoadErrorCode {
		ERROR101 = 101,
		ERROR102 = 102,
		ERROR103 = 103,
		ERROR104 = 104,
		ERROR105 = 105,
		ERROR106 = 106,
	};
	/// <summary>
	/// 敵の移動タイプ（EnemyData.MoveType）のうち名前で参照するもの
	/// </summary>
	public enum eKindEnemyMoveType
	{
		/// <summary>
		/// Only these three move types are named; a C# enum holds any int, so other move type
		/// numbers can still be cast to it.
		/// </summary>
		BalanceBalloon	= 15,	// 気球（上下）
		FurihuriBalloon	= 16,	// 気球（左右）
		LineSpUfo		= 17,	// UFO（ふわふわ動く）
	};
	/// <summary>
	/// クエスト終了時の戦闘状況（サーバーに送る）。GiveUp=0 then the same order as eKindQuestBattleTask.
	/// </summary>
	public enum eKindFinishCd
	{
		/// <summary>
		/// Normal, Boss and RareBoss keep the values 1 to 3 they have in eKindQuestBattleTask, so
		/// casting through int maps Boss (2) to Boss (2), while eKindQuestBattleTask.None (0) lands
		/// on GiveUp.
		/// </summary>
		GiveUp		= 0,
		Normal		= 1,
		Boss		= 2,
		RareBoss	= 3,
	};
	/// <summary>
	/// ワールド種類（world_cd）
	/// </summary>
	public enum eKindType
	{
		/// <summary>
		/// Starts at 1, so 0 is not a named world type.
		/// </summary>
		Normal		= 1,	// メインワールド
		Event		= 2,	// イベント
		Guerrilla	= 3,	// ゲリラ
	};
	/// <summary>
	/// バトルチュートリアルの段階（QuestMain.m_TutorialIndex）と、敵出現時のお姫様のセリフ
	/// </summary>
	public enum eKindTutorial
	{
		EnemyAppearTutorial		= 14,	// ボス出現の段階
		/// <summary>
		/// These three take their numbers from UnitPrincess.eKind_PrincessMsg at compile time, so
		/// renumbering that enum changes them as well.
		/// </summary>
		DialogEnemyRare			= (int)UnitPrincess.eKind_PrincessMsg.EnemyRare,
		DialogEnemyLunaticism	= (int)UnitPrincess.eKind_PrincessMsg.EnemyLunaticism,
		DialogEnemyBigBody		= (int)UnitPrincess.eKind_PrincessMsg.EnemyBigBody,
	};
	/// <summary>
	/// バトルチュートリアルの段階（QuestMain.m_TutorialIndex）
	/// </summary>
	public enum eTutorialTaskType
	{
		SHOW_ENEMY_REFLESH		= 16,	// ボスのダイアログ表示の段階
	};
	/// <summary>
	/// リーダースキルの番号（リーダー・コア１・コア２）
	/// </summary>
	public enum eKindCoreSkill
	{
		Ldr		= 0,	// リーダー
		Core1	= 1,	// コア１
		Core2	= 2,	// コア２
	};
	/// <summary>
	/// アビリティの効果コード（ability_cds）のうち名前で参照するもの
	/// </summary>
	public enum AbilityEfCdCode
	{
		Effect09	= 9,	// 装填数
	};
	/// <summary>
	/// アビリティの対象ユニットコード（unit_cds）。0 is every unit, 5 the owner itself.
	/// </summary>
	public enum TargetUnitCode
	{
		/// <summary>
		/// Values 1, 2 and 4 have no name here, though casting them still compiles.
		/// </summary>
		All			= 0,	// 全ユニット
		Royal		= 3,	// お姫様
		Unit		= 5,	// 本人のみ
		Princess	= 6,	// プリンセスストライカー（ボスにも効く）
	};
	/// <summary>
	/// アビリティの対象性別コード（unit_sex_cds）
	/// </summary>
	public enum TargetSexCode
	{
		All			= 0,	// 全て
	};
	/// <summary>
	/// アビリティの対象射撃タイプコード（unit_shot_type_cds）
	/// </summary>
	public enum TargetShotTypeCode
	{
		None		= 0,	// 指定なし（全て）
	};
	/// <summary>
	/// 速度
	/// </summary>
	public enum eKindSpeed
	{
		/// <summary>
		/// Stop to Auto take 0 to 4; None is set to -1 explicitly, and a member added after it
		/// would get 0 and share Stop's value.
		/// </summary>
		Stop,
		Slow,
		Normal,
		Fast,
		Auto,
		None = -1,	// 未設定
	};
	#endregion // EtcEnum
}
