/*
 * Holds the game client's shared constants: numeric codes for items, presents, enemies, bullets,
 * units and currencies; save file names and preference keys; text limits, grid sizes, date formats
 * and server base addresses; plus small static helpers built on them. The helpers map codes to
 * display text, sprite names, currency kinds, file names and lists of master-data states. Scene
 * and screen numbers are turned into read-only collections of eMasterState values, and any
 * unlisted number returns null. Localized error texts are fetched from TextGetter once, when the
 * type initializes, and the getter methods hand back those cached strings.
 */
using System;
using UnityEngine;
using System.Collections.ObjectModel;

/// <summary>
/// OKAMI 定数クラス.
/// </summary>
// 新たに定数を作る時は以下を参考に
// /** 定数の内容をここに書く */
// public static readonly 型名 定数名 = 設定値;
public static class OokamiConst
{
	/// <summary>
	/// Codes 101 to 111 form one run and 135 to 136 another. Codes 101 to 104 share their numbers
	/// with eUseItemCd's four gacha tickets.
	/// </summary>
	public enum eItemCd					//大項目
	{
		NormalGachaTicket			= 101,	//ノーマルガチャチケット
		GoldGachaTicket				= 102,	//ゴールドガチャチケット
		PlatinumGachaTicket			= 103,	//プラチナガチャチケット
		EventGachaTicket			= 104,	//イベントガチャチケット
		GardenCafeSP				= 105,	//シルバーこんぺいとう
		GardenFactrySP				= 106,	//ゴールドこんぺいとう
		GardenFarmSP				= 107,	//ダイヤこんぺいとう
		GardenCafeNormal			= 108,	//しろがね水晶
		GardenFactryNormal			= 109,	//こがね水晶
		GardenFarmNormal			= 110,	//ほしたま水晶
		GachaTicket					= 111,	//ガチャチケット
		
		RunStarXeold				= 135,	//リザルト获得星幣
		RunStar						= 136,	//星幣

	}

	/// <summary>
	/// Literals such as 08 and 09 are ordinary decimal numbers in C#. The leading zero does not
	/// make them octal, so Coin is 8 and PrincessCoin is 9.
	/// </summary>
	public enum ePresentCd					//大項目
	{
		Unit						= 01,		//ユニット
		Food						= 02,		//キューブ
		Material					= 03,		//素材
		Item						= 04,		//アイテム
		Bp							= 05,		//BP
		Moon						= 06,		//月
		Orb							= 07,		//✨
		Coin						= 08,		//コイン
		PrincessCoin				= 09,		//プリンセスメダル
		GP							= 10,		//ギルド経験値
		Exp							= 11,		//プレイヤー经验值
		Accessory					= 12,		//アクセサリー
		Plan						= 13,		//マップ計画図
		GardenSupport				= 14,		//オトモ
		ActionPoint					= 15,		//プレイヤー行动力
		Core						= 16,		//オトモコア
		Gimmick						= 17,		//ギミック
		CoreMaster					= 999999,	//マスター付属価値観
		Announcement				= 990,		//アナウスメント
	}

	/// <summary>
	/// By its own comment, the type is the item ID divided by 100 in integer math. For example, ID
	/// 85 / 100 gives 0, which is ItemGacha.
	/// </summary>
	public enum eItemType					//アイテムID/100
	{
		ItemGacha					= 0,	//回復アイテム（ID 80～99）
	}

	/// <summary>
	/// Each named category reuses the numeric value of the matching ePresentCd, so casting in
	/// either direction keeps the meaning. For example, (int)ePresentCd.Core is 16, which is CORE.
	/// The two recovery entries instead follow the item ID / 10 rule: ID 93 / 10 gives 9.
	/// </summary>
	public enum eItemCategory				//リソース読み込み用の分類（大項目と同じ値）、回復アイテムはアイテムID/10
	{
		UNIT						= (int)ePresentCd.Unit,
		ENHANCEMENT					= (int)ePresentCd.Food,
		MATERIAL					= (int)ePresentCd.Material,
		ACCESSORY					= (int)ePresentCd.Accessory,
		CORE						= (int)ePresentCd.Core,
		GIMMICK						= (int)ePresentCd.Gimmick,
		eItemCategory_8_Recover		= 8,		//回復アイテム（ID 80～89）
		eItemCategory_9_Recover		= 9,		//回復アイテム（ID 90～99）
	}


	//ENEMY_CD
	public enum eEnemyCd
	{
		/// <summary>
		/// None is 0, so a default-initialized eEnemyCd field reads as None.
		/// </summary>
		None				= 0,
		Normal				= 1,
		Dangan				= 2,
		Stalker				= 3,
		DanganStalker		= 4,
		Crank				= 5,
		Lightning			= 6,
		RunAway				= 7,
		Shooting			= 8,
		UFO					= 9,
		RandStalker			= 10,
		Sinobi				= 11,
		DanganRandom		= 12,
		Line				= 13,              
		LineOPposite		= 14,              
		Hide				= 15,              
		HideAndRand			= 16,              
	}

	//DANGAN_CD
	public enum eDanganCd
	{
		None				= 0,
		Straight			= 1,
		RapidFire			= 2,
		Pierce				= 3,
		Homing				= 4,
		Trident				= 5,
		Shotgun				= 6,
		BurstS				= 7,
		BurstL				= 8,
		Recovery			= 9,
		HomingRecovery		= 10,
	};

	//Quest項目
	public enum eQuestDifficulyCd
	{
		/// <summary>
		/// No member is 0, so default(eQuestDifficulyCd) holds an unnamed value.
		/// </summary>
		Easy		= 1 ,
		Normal		= 2 ,
		Hard		= 3 ,
		Special		= 4 ,
		Special2	= 5 ,
	};

	//TIPS Code
	public enum eTipsCd {
		None		= 0,
		Biginner	= 1,
		Quest		= 2,
		Extra		= 9,	//ロビー
	};

	//SKILL TYPE
	public enum eSkillTypeCd
	{
		None			= 0,
		Ability			= 1,
		LeaderSkill		= 2,
		Arcana			= 3,
	};


	public enum eStatusType
	{
		Hp				= 0,
		Atk				= 1,
		Def				= 2,
		Cure			= 3,
	}

	public enum eSystemMode
	{
		Product			= 0,
		Develop			= 1,
		Staging			= 2,
	}


	public enum eUnitBreed
	{
		HUMAN			= 1,		//人間
		DEMIHUMAN		= 2,		//亜人
		SPIRIT			= 3,		//精霊
		ANGEL			= 4,		//天使
		DEVIL			= 5,		//悪魔
		MACHINE			= 6,		//機械
		GOD				= 7,		//神
	}

	public enum eUnitType
	{
		None			= 0,		//無し
		Strike			= 1,		//ストライク
		Technical		= 2,		//テクニック
		Range			= 3,		//レンジ
		Heal			= 4,		//ヒール
		Num				= 5,		//属性数？
		Secret			= 9,		//シークレット属性
		/// <summary>
		/// Each foothold value is 90 plus the base type's value. For example, Strike 1 becomes
		/// FootholdStrike 91. NotShow at 99 sits outside that pattern.
		/// </summary>
		FootholdNone	= 90,		//足場：無し
		FootholdStrike	= 91,		//足場：ストライク
		FootholdTechnical	= 92,		//足場：テクニック
		FootholdRange		= 93,		//足場：レンジ
		FootholdHeal		= 94,		//足場：ヒール
		NotShow			= 99,		//足場：強制表示が必要ない
	};

	//アルカナ枠の種類 (ギルド軍団)
	public enum eArcanaType
	{
		Common			= 0,		//汎用
		Regular			= 1,		//布陣
		Support			= 2,		//援護
	};
 
	//使用アイテム
	public enum eUseItemCd
	{
		None		= 0 ,
		GachaTicket			= 101 ,	//ガチャチケット				
		GoldGachaTicket		= 102 ,	//ゴールドガチャチケット		
		PremiumGachaTicket	= 103 ,	//プレミアムガチャチケット		
		EventGachaTicket	= 104 ,	//イベントガチャチケット		
		SecretRecipe		= 105 ,	//王女のお菓子の本				 
		GodsTrick			= 106 ,	//神の技						
		MiracleLipoD		= 107 ,	//奇跡のリポビタン			
		WonderRecipe		= 108 ,	//本物のお菓子の本				 
		WonderTrick			= 109 ,	//本物の技						
		WonderLipoD			= 110 ,	//本物のリポビタン				
		TutorialGachaTicket	= 111,	//チュートリアルガチャチケット
		BlackRainbowDecoration	= 113,	//黒虹の飾り
		GoldDecoration			= 114,	//装飾品（金）
		SilverDecoration		= 115,	//装飾品（銀）
		BronzeDecoration		= 116,	//装飾品（銅）
		IronDecoration			= 117,	//装飾品（鉄）
		GuildPresentMiniRecipe	= 118,	//庶民が楽しみようのクッキー
		GuildPresentMiniTrick	= 119,	//庶民が楽しみようの技
		GuildPresentMiniLipoD	= 120,	//庶民が楽しみようのレッドブル
		GuildPresentCoin		= 121,	//バースデーケーキ
		SlayerCrystal			= 124,	//殲滅の結晶
		CorpsLifeCrystal		= 125,	//生命の結晶
		CorpsAtkCrystal			= 126,	//攻撃の結晶
		CorpsSieldCrystal		= 127,	//盾の心得
		CorpsKnightsCrystal		= 128,	//騎士の心得
		
		GodStoneStrike		= 501 ,	//神化石（ストライク）			
		GodStoneTechnique	= 502 ,	//神化石（テクニック）			
		GodStoneRange		= 503 ,	//神化石（レンジ）				
		GodStoneHeal		= 504 ,	//神化石（ヒール）				
		Coin				= 901 ,	//コイン			
		PrincessMedal		= 902 ,	//プリンセスメダル
		Orb					= 903 ,	//✨
		Moon				= 904 ,	//月
		Build				= 905 ,	//日曜大工道具
		BronzeTreasure		= 906 ,	//銅の宝箱
		SilverTreasure		= 907 ,	//銀の宝箱
		GoldTreasure		= 908 ,	//金の宝箱	
		WideUseBluePrint	= 909 ,	//ひろがる設計図
		UserExp				= 910 ,	//ユーザ経験値
		UnitExp				= 911 ,	//ユニット経験値
		GuildPoint			= 912 ,	//ギルドポイント
		Moon100			= 913 ,	//月100
		Moon520			= 914 ,	//月520
		Moon1100		= 915 ,	//月1100
		Moon2250		= 916 ,	//月2250
		Moon5100		= 917 ,	//月5100
		Moon10500		= 918 ,	//月10500


	};

	public enum eTreasureBoxCd
	{
		None		= 0,
		Bronze		= 1,
		Silver		= 2,
		Gold		= 3,
	};


	/// <summary>
	/// Only the first member has an explicit value, so the following members are numbered 1 and 2
	/// by declaration order.
	/// </summary>
	public enum eGifAnimationType
	{
		YellowRight		= 0,	//黄右
		BlueOvercast,			//青曇
		RainbowRight,			//虹右
	}

	/// <summary>
	/// Members after Voice take implicit values 1 to 14 in declaration order. Inserting or
	/// reordering a member shifts the number of every later member.
	/// </summary>
	public enum eVoiceGroup{
		Voice = 0,
		VoiceArcana,
		VoiceAttack,
		VoiceDeath,
		VoiceSkill,
		VoiceSupport,
		VoiceTitle,			//title set(user & guild only)
		VoiceBattleStart,	//battle start
		VoiceBattleWin,		//battle win
		VoiceGuildBattleLose,
		VoiceGacha,		//gacha perform
		VoiceMyPage,		//minitouch in mypage
		VoiceLevelUp,
		VoiceSoulUp,
		VoiceAwakening,
	}

	/* Backup Config File */
	public static readonly string BACKUP_CONFIG_FILENAME = "ookami_backup_{0}.sav"; 
	
	/* Config File */
	public static readonly string CONFIG_FILENAME = "ookami_{0}.sav";
	
	/* Quest Saveki File */
	public static readonly string QUEST_SAVE_FILE_NAME = "quest_save.sav";
	
	/* Quest Saveki File */
	public static readonly string QUESTSTART_SAVE_FILE_NAME = "queststart_save.sav";
	
	/* Billing Temp File */
	public static readonly string BILLING_TEMP_FILE_NAME = "billing.sav";
	
	/* ついてる经度　DEBUG用 */
	public static readonly string USER_MENU_HISTORY_SAVE_FILE = "user_history.sav";
	
	/* ついてる经度　DEBUG用 */
	public static readonly string DEBGU_UNIT_POASITION = "debug_unit_pos.sav";
	
	/* ついてる经度　DEBUG用 */
	public static readonly string GACHA_EXEC_REQUEST = "gacha_redo_request.sav";

	/* ついてる经度　DEBUG用 */
	public static readonly string GACHA_EXEC_RESPONSE = "gacha_redo_responce.sav";
	
	/* SaveキーmstProductId */
	public static readonly string SAVE_PRODUCTCODE_KEY = "save_productCode_key";	

	/** SaveキーmstProductId(一時保存) */
	public static readonly string MST_PRODUCT_ID_TEMP_KEY = "mst_product_temp_key";
	
	/** productCode(一時保存) */
	public static readonly string PRODUCTCODE_TEMP_KEY = "productCode_temp_key";

	/* 単独戦闘用fieldID保存キー */
	public static readonly string SINGLE_BATTLE_ROOM_ID = "single_battle_room_id";

	/* 単独戦闘の自動戦闘設定保存キー */
	public static readonly string SINGLE_BATTLE_AUTO_FLAG = "single_battle_auto_flag";

	/** メンテナンス時のリダイレクト */
	public static readonly string URL_MAINTENANCE_INDEX = "/Maintenance/index";
	
	/** ガチャ出現率リンク */
	public static readonly string URL_GACHA_POSSIBILITY = "http://www.publisher.example";

	/** ガチャ制作過程のページへのリンク[Rendan] */
	public static readonly string URL_GACHA_INFOMATION = "http://www.publisher.example";

	/** 空ページ */
	public static readonly string URL_BLANK = "about:blank";

	/* PARTYTRACK 解析APPID */
	public static readonly int PARTYTRUCK_APP_ID = 0;
	/* PARTYTRACK アプリケーションキー */
	public static readonly string PARTYTRACK_APP_KEY = "YOUR_PARTYTRACK_APP_KEY";
	
	/** 長タップ 秒 */
	public static readonly float SEC_LONGTAP = 0.3f;
	
	/* BGM フェード時間 */
	public static readonly float SEC_BGM_FADE = 0.5f;
	
	/* BGM phase をまたぐ時のフェード時間 */
	public static readonly float SEC_BGM_CLOSSFADE = 0.8f;
	
	/** 倉庫拡張ダイヤ数 */
	public static readonly int COST_EXPAND_BOX = 1;

	/** 倉庫拡張時增量 */
	public static readonly int RANGE_EXPAND_BOX = 5;
	
	/** 好きな食べ物ボーナス　係数 */
	public static readonly float RATE_FAVORITE_FOOD = 1.3f;

	/** 好き食べ物ボーナス　係数 */
	public static readonly float RATE_LIKE_FOOD = 1.0f;

	/** 普通な食べ物ボーナス　係数 */
	public static readonly float RATE_NORMAL_FOOD = 1.0f;

	/** 嫌い食べ物ボーナス係数 */
	public static readonly float RATE_HATE_FOOD = 0.7f;
	
	/** 初始小炮数量 */
	public static readonly int DEFAULT_BULLET_COUNT = 21;

	/** ユニット初期所持数 */
	public static readonly int DEFAULT_UNIT_COUNT = 100;

	/** 食べ物ボーナス定義 */
	public static readonly int DEFAULT_FOOD_COUNT = 100;
	
	/** 食べ物マテリアル素材数 */
	public static readonly int DEFAULT_MATERIAL_COUNT = 100;
	
	public static readonly int DEFAULT_BULLET_NEXT_LEVEL = 5;
	public static readonly int DEFAULT_WALL_COST = 25;
	public static readonly int DEFAULT_BULLET_COST = 20;
	public static readonly int DEFAULT_CORPS_COST = 30;
	public static readonly int DEFAULT_ACTION_POINT = 20;

	/// <summary>
	/// Unlike the readonly fields around it, this field is mutable static state that any code can
	/// write.
	/// </summary>
	public static float debugtime;
	
	public static readonly ushort DEFAULT_UNIT_LIST_HORIZONTAL_NUM = 5;
	
	/// <summary>
	/// These const strings are copied into each calling site when that site compiles. A change here
	/// only reaches callers after they are rebuilt.
	/// </summary>
	public const string SUBMENU_DEFAULT_ATLAS_NAME = "circlemenu_001";		//in BattleUI
	public const string SUBMENU_SPR_BADGE_NAME = "common_icon_badge11";		//in BattleUI
	public const string SUBMENU_SPR_FREEBADGE_NAME = "common_icon_badge13";	//in BattleUI
	public const string SUBMENU_SPR_WARNING_NAME = "common_icon_badge14";	//in BattleUI
	public const string SUBMENU_SPR_SWORD_NAME = "gb_sword";				//in BattleUI
	public const string SUBMENU_SPR_FEIDBG_NAME = "footer_frame_base11"; 	//in BattleUI
	
	public static readonly string CONST_MYPAGE_COMMON_VOICE_BUNDLENAME = "mypageCommonVoice";
	public static readonly string CONST_MYPAGE_COMMON_GACHA_VOICE = "GachaVoice";
	public static readonly string CONST_MYPAGE_COMMON_RANKUP_VOICE = "RankUpVoice";

	/** cutinのOffsetYは常に2.5 common_main_imagemessege1を想定UIの座標で-30 */
	/** 本来であればatlas location をoffsetとして管理すべき*/
	public static readonly short CONST_QUEST_SKILL_CUTIN_OFFSET_Y = -30;

	/// <summary>
	/// CONST_BASE_UPDATE_TIME is derived from this value at compile time as 1.0f / 60.0f, about
	/// 0.016667 seconds per frame. Changing this rate changes that frame time too.
	/// </summary>
	public const float CONST_BASE_FPS = 60.0f;
	/** １フレーム時間（使用しているフレームレートに依存） */
	public const float CONST_BASE_UPDATE_TIME = 1.0f / CONST_BASE_FPS;
	
	/** BGM再生時に背景BGMを小さくしておく 値は減算 30f = -3[db］ */
	public const float CONST_BGM_DUCKING_VALUE = 0.8f;
	public const int CONST_BGM_DUCKING_FADEOUT = 30;
	public const int CONST_BGM_DUCKING_FADEIN = 20;

	public static readonly int CONST_MST_WORLD_ID_FRONTLINE = 2610;

	public static readonly int CONST_MST_BATTLE_TICKET_ID = 157;
	
	/// <summary>
	/// These strings name groups of battle API calls.
	/// </summary>
	public const string CONST_BATTLE_API_GROUP_ACTIVE = "battle_active";
	public const string CONST_BATTLE_API_GROUP_START = "battle_start";
	public const string CONST_BATTLE_API_GROUP_CHAT = "guild_sendChat";
	public const int CONST_GUILDBATTLE_PUSH_COUNT = 32;
	public const int CONST_GUILDBATTLE_REPEAT_NUM = 3;
	public const int CONST_GUILDBATTLE_REPEAT_MAXNUM = 20;
	public const int CONST_COMBACK_PUSH_COUNT = 3;

	public const string MYPAGE_MOTION_NAME = "22";

	public const string HP_PARAMETER_NAME = "[hp_effect]";
	public const string ATK_PARAMETER_NAME = "[atk_effect]";
	public const string DEF_PARAMETER_NAME = "[def_effect]";
	public const string ARCANA_PERIOD_TURN = "[turn]";

	public const string Guild_Battle_Arcana_Period_Cd_None = "-";
	/// <summary>
	/// This text contains the same "[turn]" token as ARCANA_PERIOD_TURN. Substituting a turn count
	/// for the token, for example 3, yields "3ターン".
	/// </summary>
	public const string Guild_Battle_Arcana_Period_Cd_Turn = "[turn]ターン";
	public const string Guild_Battle_Arcana_Period_Cd_NextDamage = "次のダメージ";
	public const string Guild_Battle_Arcana_Period_Cd_NextAttack = "次の攻撃";
	public const string Guild_Battle_Arcana_Period_Cd_Interval = "インターバル";
	public const string Guild_Battle_Arcana_Period_Cd_Dead = "気絶";
	public const string Guild_Battle_Arcana_Period_Cd_DeadOrReturn = "気絶・撤退";

	public const int MESSAGE_OPERATOR = 0;

	public const int CONST_PRISET_CORPS_VIEW_NO = 0;
	public const int CONST_PRISET_FRONTLINE_RENTAL_NO = 99;

	public static readonly string CONST_RAID_DEFAULT_ATLAS_NAME = "raidbattle_001";

	public static readonly string CONST_RAID_MAIN_DEFAULT_BACKGROUND_NAME =  "raidbattle_tex_bg01";

	public static readonly int CONST_SP_MAX_POINT = 5; 

	public static readonly int CONST_SP_CURE_MAX_POINT = 9;

	public static readonly int CONST_LIMIT_MIN = 10; 

	/** ユーザ名max文字数 */
	public static readonly ushort USER_NAME_MAX_LENGTH = 10;

	/** ユーザプロフィールmax文字数 */
	public static readonly ushort USER_PROFILE_MAX_LENGTH = 140;

	/** ユーザプロフィールmax文字数 */
	public static readonly ushort USER_SCOUTCOMMENT_MAX_LENGTH = 300;
	
	/** ギルド名max文字数 */
	public static readonly ushort GUILD_NAME_MAX_LENGTH = 8;

	/** ギルドプロフィールmax文字数 */
	public static readonly ushort GUILD_PROFILE_MAX_LENGTH = 140;

	/** ギルドチャットmax文字数 */
	public static readonly ushort GUILD_CHAT_MAX_LENGTH = 140;

	/** メッセージengeki文字数 */
	public static readonly ushort MESSAGE_MAX_LENGTH = 140;

	/** コード入力努力 */
	public static readonly ushort CODE_INPUT_MAX_LENGTH = 10;
	
	/** データ引き継ぎパスワード入力文字数 */
	public static readonly ushort DATA_TAKE_OVER_PASSWORD_MAX_LENGTH = 10;
	
	/** タップしてくだされテキスト */
	private static readonly string TAG_TEXT_TO_INPUT_TAP_HERE = TextGetter.Get(TextGetter.eTag.Common_InputTapHere);
	/** ユーザ名編集エラー*/
	private static readonly string TAG_TEXT_TO_USER_NAME_EDIT_NONE_ERROR = TextGetter.Get(TextGetter.eTag.Common_UserNameEditNoneError);
	/// <summary>
	/// Like the two text fields above, these strings are resolved through TextGetter once, during
	/// type initialization. The getters below return these cached values, so a later change in the
	/// text source is not reflected.
	/// </summary>
	private static readonly string TAG_TEXT_TO_USER_NAME_TOO_LONG_ERROR = TextGetter.Get(TextGetter.eTag.Common_UserNameTooLongError);
	private static readonly string TAG_TEXT_TO_USER_NAME_TOO_SHORT_ERROR = TextGetter.Get(TextGetter.eTag.Common_UserNameTooShortError);

	/** rarity上限数 */
	public static readonly int CNT_RARITY_LENGTH = 5 ;

	/** アイコン選択個数 */
	public static readonly int CNT_SELECTED_ICONS = 100;

    /** イベントステージで選択表示するアイコン数 */
    public static readonly int CNT_SELECTED_ICONS2 = 5;

	/** GRID表示数Party */
	public static readonly int CNT_PARTY_LENGTH = 6 ;
	/** GRID表示数Wall */
	public static readonly int CNT_PARTY_WALL_LENGTH = 5 ;
	/** GRID表示数Bullet */
	public static readonly int CNT_PARTY_BULLET_LENGTH = 21;
	/** GRID内部表示数Normal */
	public static readonly int CNT_GRID_LENGTH_NORMAL = 5;
	/** GRID内部表示数Bullet */
	public static readonly int CNT_GRID_LENGTH_BULLET = 2;
	/** GRID内部表示数Wall */
	public static readonly int CNT_GRID_LENGTH_WALL = 1;

	/** PartyString数*/
	public static readonly int CNT_STRING_LENGTH_PARTY = 12;

	public static readonly int PRINCESS_ID = 100;
	public static readonly int PRINCESS_MOTION_ID = 100101;
	public static readonly int HORSE_MOTION_ID = 0;

	/// <summary>
	/// The single M and d give no leading zeros, so the first of a month in a year shows with month
	/// and day as 1/1. HH in the other formats is the 24-hour clock.
	/// </summary>
	public static readonly string FORMAT_DATETIME = "yyyy/M/d";
	public static readonly string FORMAT_DATEPARAM = "yyyy-MM-dd HH:mm:ss";
	public static readonly string FORMAT_DATETIME_HH_MM = "MM/dd HH:mm";
	public static readonly string FORMAT_HH_MM = "HH:mm";

	/// <summary>
	/// Each number is padded to at least two digits, so 5 and 7 give "05:07". A value of 125 is
	/// printed in full as "125", and is not cut to two digits.
	/// </summary>
	public static readonly string TIMESPAN_FORMAT_HH_MM = "{0:00}:{1:00}";

	public static readonly int MST_GACHA_NORMAL_TICKET_Id = 101;

	/// <summary>
	/// This field and the two below are mutable statics, not readonly. For example, AdjustMaxCoins
	/// reads CONST_MAX_OWN_COIN on every call, so assigning it moves the coin cap.
	/// </summary>
	public static int CONST_ORB_COST = 100;	

	public static int CONST_MAX_OWN_COIN = 99999999;

	public static int CONST_UNIT_MST_ID_IS_HEAD = 109701;
	
	/* *********************** URL start********************************* */
	
	/** 開発用APIBASEアドレス */
	public static readonly string URL_DEVELOP_BASE = "http://dev-app.example/";
	public static readonly string BATTL_URL_DEVELOP_BASE = "http://dev-app.example/";
	public static readonly string WEB_URL_DEVELOP_BASE = "http://dev-app.example/";
	
	/** 開発用APIBASEアドレス バトルサーバ */
	public static readonly string URL_DEVELOP_BATTLE_BASE = "http://203.0.113.10:9090/";
	public static readonly string BATTL_URL_DEVELOP_BATTLE_BASE = "http://203.0.113.10:9191/";
	public static readonly string WEB_URL_DEVELOP_BATTLE_BASE = "http://203.0.113.10:9090/";
	
	/** STG本番用APIBASEアドレス */
	public static readonly string URL_STG_BASE = "https://stg-app.example/";
	public static readonly string BATTLE_URL_STG_BASE = "https://stg-battle.example/";
	public static readonly string WEB_URL_STG_BASE = "https://stg-app.example/";

	public static readonly string URL_DEV_DOWNLOAD = "http://dev-app.example/";
	public static readonly string URL_STG_DOWNLOAD = "http://dl.example/stg/";
	
	/** 本番用APIBASEアドレス */
	public static readonly string URL_DOWNLOAD = "http://dl.example/pro/";
	public static readonly string URL_BASE = "https://api.example/";
	
	/** 本番用バトルBASEアドレス */
	public static readonly string BATTLE_URL_BASE = "https://battle.example/";
	public static readonly string WEB_URL_BASE = "https://api.example/";

	/* *********************** URL end********************************* */
	public static readonly string userRankSpriteName = "guild_other_rankicon";

	/// <summary>
	/// The two hand values are 1 and 2. Neither is 0, so an unset int does not match either hand.
	/// </summary>
	public static readonly int HAND_RIGHT = 1;
	public static readonly int HAND_LEFT = 2;

	/// <summary>
	/// 除外マスター（クエスト用以外のマスター）
	/// </summary>
	public static readonly ReadOnlyCollection<int> ExceptQuestMaster = Array.AsReadOnly(new int[]{
				(int)MasterLoadManager.eMasterState.MasterUnit,
				(int)MasterLoadManager.eMasterState.MasterFood,
				(int)MasterLoadManager.eMasterState.MasterAccessory,
				(int)MasterLoadManager.eMasterState.MasterMaterial,
				(int)MasterLoadManager.eMasterState.MasterPrincessSkill,
				(int)MasterLoadManager.eMasterState.MasterPrincessComment,
				(int)MasterLoadManager.eMasterState.MasterItem,
				(int)MasterLoadManager.eMasterState.MasterAchievement,
				(int)MasterLoadManager.eMasterState.MasterAbility,
				(int)MasterLoadManager.eMasterState.MasterUserLevel,
				(int)MasterLoadManager.eMasterState.MasterUnitExpTable,
				(int)MasterLoadManager.eMasterState.MasterLeaderSkill,
				(int)MasterLoadManager.eMasterState.MasterCreatePlan,
				(int)MasterLoadManager.eMasterState.MasterUnitPersonarity,
				(int)MasterLoadManager.eMasterState.MasterStamp,
				(int)MasterLoadManager.eMasterState.MasterArcana,
				(int)MasterLoadManager.eMasterState.MasterCore,
				(int)MasterLoadManager.eMasterState.MasterRateRank,
				(int)MasterLoadManager.eMasterState.MasterBattleFixedPhrase,
				(int)MasterLoadManager.eMasterState.MasterGrade,
				});

	/// <summary>
	/// マイページマスター
	/// </summary>
	public static readonly ReadOnlyCollection<int> MyPageMaster = Array.AsReadOnly(new int[]{
				(int)MasterLoadManager.eMasterState.MasterUnit,				//ユニット表示
				(int)MasterLoadManager.eMasterState.MasterItem,				//プレセント
				(int)MasterLoadManager.eMasterState.MasterPrincessComment,	//お姫様からのお知らせ
				(int)MasterLoadManager.eMasterState.MasterAchievement,		//課題
				(int)MasterLoadManager.eMasterState.MasterUserLevel,		//ランク
				(int)MasterLoadManager.eMasterState.MasterUnitExpTable,		//ユニットのレベル
				});

	/// <summary>
	///  すべてのマスター
	/// </summary>
	public static readonly ReadOnlyCollection<int> AllMaster = Array.AsReadOnly(((int[])Enum.GetValues(typeof(MasterLoadManager.eMasterState))));
	                                                                            

	/// <summary>
	/// シーンごとのリスト（SceneManager.eSceneState）
	/// </summary>
	public static ReadOnlyCollection<int> GetSceneMasterList(int sceneNo){

		// A null return means the scene has no master list, so callers must check for it before
		// iterating.
		switch((SceneManager.eSceneState)sceneNo){
		// The int is cast to eSceneState without a range check. Any number that matches no case,
		// including one with no named member, reaches default.
		case SceneManager.eSceneState.MainMenu:
			// MainMenu is the only scene that gets every master state.
			return AllMaster;
		// Because every other scene returns null here, callers must null-check the result before
		// they iterate it.
		default:
			return null;
		}
	}

	/// <summary>
	/// 画面ごとのリスト（画面番号の上3桁、例: 2200 → 22）
	/// </summary>
	public static ReadOnlyCollection<int> GetScreenMasterList(int screenNo){

		// Any screen group outside these cases returns null, just as an unlisted scene does.
		switch((SceneManager.eScreenState)(screenNo * 100)){
		// The argument is scaled by 100 before matching. For example, a caller passing 22 is
		// compared as 2200. All six states in MyPageMaster also appear in ExceptQuestMaster, so
		// the MyPage group loads a subset of what the other menus load.
		case SceneManager.eScreenState.MyPageMenu:
			return MyPageMaster;
		// The Other, Unit and Shop groups all share the same 20-entry ExceptQuestMaster
		// collection. That collection is a read-only wrapper over an inline array that has no
		// other reference, so callers cannot change it.
		case SceneManager.eScreenState.OtherMenu:
			return ExceptQuestMaster;
		case SceneManager.eScreenState.UnitMenu:
			return ExceptQuestMaster;
		case SceneManager.eScreenState.ShopMainMenu:
			return ExceptQuestMaster;
		// AllMaster is built from Enum.GetValues, which returns values sorted by magnitude. Its
		// cast to int[] relies on eMasterState having int as its underlying type.
		case SceneManager.eScreenState.QuestWorldMenu:
			// The quest screens are the only group that gets AllMaster. MyPage gets its own smaller
			// set.
			return AllMaster;
		default:
			return null;
		}
	}

	/// <summary>
	/// ユーザ名編集エラー内容取得：入力タップして下さいテキスト
	/// </summary>
	/// <returns>赤色テキスト情報</returns>
	public static string GetInputTapHereText()
	{
		// Returns the string cached at type initialization, with no new TextGetter lookup.
		return TAG_TEXT_TO_INPUT_TAP_HERE;
	}

	/// <summary>
	/// ユーザ名編集エラー内容取得：記入無し
	/// </summary>
	/// <returns>エラー内容テキスト情報</returns>
	public static string GetUserNameEditNoneError()
	{
		return TAG_TEXT_TO_USER_NAME_EDIT_NONE_ERROR;
	}
	
	/// <summary>
	/// ユーザ名入力文字数超え
	/// </summary>
	/// <returns>エラー内容テキスト情報</returns>
	public static string GetUserNameEditTooLongError()
	{
		return TAG_TEXT_TO_USER_NAME_TOO_LONG_ERROR;
	}
	
	/// <summary>
	/// ユーザ名入力文字数未満ない
	/// </summary>
	/// <returns>エラー内容テキスト情報</returns>
	public static string GetUserNameEditTooShortError()
	{
		return TAG_TEXT_TO_USER_NAME_TOO_SHORT_ERROR;
	}

	/// <summary>
	/// 注意文字取得
	/// </summary>
	public static string GetGuildChatDesct()
	{
		// With GUILD_CHAT_MAX_LENGTH at 140, this builds "※最大140文字までです。".
		return "※最大" + OokamiConst.GUILD_CHAT_MAX_LENGTH + "文字までです。";
	}

	/// <summary>
	/// 環境別の CONFIG_FILE_NAME を返す
	/// </summary>
	public static string CONFIG_FILE_NAME
	{
		get
		{
			// With the environment fixed to "pro", this yields "ookami_pro.sav".
			return string.Format(CONFIG_FILENAME, "pro");
		}
	}

	/// <summary>
	/// 環境別の BACKUP_CONFIG_FILE_NAME を返す
	/// </summary>
	public static string BACKUP_CONFIG_FILE_NAME
	{
		get
		{
			string env = string.Empty;
			env = "pro";
			// The result here is "ookami_backup_pro.sav". It differs from CONFIG_FILE_NAME only by
			// the backup part of the template.
			return string.Format(BACKUP_CONFIG_FILENAME, env);
		}
	}

	/// <summary>
	/// 弾xmlの標準名
	/// </summary>
	public static string GetShotTypeName(int shotCd)
	{
		// The code is passed as a string key, for example 3 becomes "3", and looked up twice. "-"
		// is returned when the first lookup is null, otherwise the name from the second lookup.
		return MasterBulletType.Get(shotCd.ToString()) == null ? "-" : MasterBulletType.Get(shotCd.ToString()).name ;
	}

	/// <summary>
	/// 発射方式
	/// </summary>
	public static string GetShotFireTypeName(int shotCd)
	{
		// Works the same way as GetShotTypeName, but against the fire-type master. A null lookup
		// gives "-".
		return MasterBulletFireType.Get(shotCd.ToString()) == null ? "-" : MasterBulletFireType.Get(shotCd.ToString()).name ;
	}
	
	/// <summary>
	/// Flow項目
	/// </summary>
	public static string GetQuestDifficulty(int difficultyCd)
	{
		// The difficulty code itself is used as the text key, for example 2 becomes "2". A null
		// lookup is turned into an empty string.
		return TextGetter.Get(difficultyCd.ToString()) ?? string.Empty;
	}

	public static string GetQuestDifficultySprite(int difficultyCd)
	{
		// Inserts difficultyCd into a format string fetched under a fixed key. string.Format
		// throws if that lookup returns null.
		return string.Format(TextGetter.Get("FormatDifficultySpriteName"), difficultyCd);
	}
	
	/// <summary>
	/// Clamps only from above. For example, 99999990 + 20 = 100000010, which is returned as
	/// 99999999. A sum at or below the cap, including a negative one, is returned unchanged. With
	/// addCoin left at 0, the method just caps the current amount.
	/// </summary>
	public static int AdjustMaxCoins(int nowCoin, int addCoin = 0)
	{
		int totalCoin = nowCoin + addCoin;
					
		return (totalCoin > OokamiConst.CONST_MAX_OWN_COIN) ? OokamiConst.CONST_MAX_OWN_COIN : totalCoin;
	}
	
	public enum eCurrencyCd
	{
		None		= 0,
		Moon		= 1,
		PreTicket	= 2,
		Item		= 3,
		Free		= 4,
		Orb			= 5,
		Coin		= 6,
		PrincessCoin= 7,
		OrbAndMoon	= 8,		
	}
	
	/// <summary>
	/// eUseItemCdをeCurrencyCdに転换
	/// </summary>
	/// <returns>eCurrencyCd</returns>
	public static eCurrencyCd GetCdByItemId(int id)
	{
		// The int is cast without validation. An ID with no named member simply falls through to
		// None.
		eUseItemCd itemCd = (eUseItemCd)id;
		
		switch(itemCd)
		{
		// Only the four tickets 101 to 104 map to PreTicket. TutorialGachaTicket 111 is not
		// listed, so it gets None. For example, 102 gives PreTicket.
		case eUseItemCd.GachaTicket:
		case eUseItemCd.GoldGachaTicket:
		case eUseItemCd.PremiumGachaTicket:
		case eUseItemCd.EventGachaTicket:
			return eCurrencyCd.PreTicket;
		// Only the base currency codes 901 to 904 are mapped here. For example, 901 gives Coin.
		case eUseItemCd.Coin:
			return eCurrencyCd.Coin;
		case eUseItemCd.PrincessMedal:
			return eCurrencyCd.PrincessCoin;
		case eUseItemCd.Orb:
			return eCurrencyCd.Orb;
		case eUseItemCd.Moon:
			return eCurrencyCd.Moon;
		// This case covers every other code, including the fixed-amount moon items 913 to 918, so
		// only 904 maps to Moon.
		default:
			return eCurrencyCd.None;
		}
	}
	
	/// <summary>
	/// Only the four base types get their own icon. None, Num, Secret, all foothold values and
	/// NotShow fall through to the unattributed icon.
	/// </summary>
	public static string GetUnitAttributeIconSpriteName ( eUnitType type )
	{
		switch(type)
		{
		case eUnitType.Strike:		return "unit_icon_strike01";	/* ストライカー */
		case eUnitType.Technical:	return "unit_icon_technical01";	/* テクニカル */
		case eUnitType.Range:		return "unit_icon_range01";		/* レンジャー */
		case eUnitType.Heal:		return "unit_icon_heal01";		/* ヒーラー */
		}
		
		return "unit_icon_unattributed01";	/* 無属性 */
	}
	
	/// <summary>
	/// Uses the same mapping as GetUnitAttributeIconSpriteName, but for the move-area images. Every
	/// non-base type, foothold values included, gets the unattributed image.
	/// </summary>
	public static string GetAttributeMoveAreaSpriteName( eUnitType type )
	{
		switch(type)
		{
		case eUnitType.Strike:		return "tutorial_other_imagestrike01";
		case eUnitType.Technical:	return "tutorial_other_imagetechnical01";
		case eUnitType.Range:		return "tutorial_other_imagerange01";
		case eUnitType.Heal:		return "tutorial_other_imageheal01";
		}
		return "tutorial_other_imageunattributed01";
	}
	
};
