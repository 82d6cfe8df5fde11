/*
 * Holds the client's guild state in static fields and answers guild menu and guild battle queries
 * from it. Server responses come in through ParseResponceData, UpdateBattleStatus,
 * ParseMemberList, ParseGuildMessageList and the corps parsers, which fill caches that the getters
 * read later; most getters assume the matching parser has already run. ParseOnCorps builds the
 * three formation rows in s_CorpsUserUnitIds from comma-separated id strings, and after that they
 * are edited slot by slot. The cost, status, search and count helpers all walk those rows. The
 * rest maps codes and enum values to sprite names, colors and localized texts, and drives the
 * guild join confirmation and the chat stamp and fixed-phrase dialogs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public static class GuildDataManager
{
	/// <summary>
	/// Indexes the rows of s_CorpsUserUnitIds: Hp is row 0, Atk row 1 and Def row 2. Num is the row
	/// count, and the loops below hard-code 3 for it.
	/// </summary>
	public enum eCorpsType : int
	{
		Hp,
		Atk,
		Def,

		Num
	}

	/// <summary>
	/// GetGuildState fills this by casting the player's member code, so code 1 reads as Master, 2
	/// as SubMaster and 3 as Member. These are the same codes that GetGuildMaster and
	/// GetSubMasterNum test for.
	/// </summary>
	public enum eGuildState : int
	{
		None,

		Master,
		SubMaster,
		Member,

		Num
	}

	public enum eBattleTiming : int
	{
		None,

		Before,		// 開始前表示用
		Matching,	// ギルドバトルマッチング中開始前
		Now,		// ギルドバトル開催中
		After,		// ギルバトル結果集計中・集計終了
	}

	/// <summary>
	/// The values are server codes, not list positions. GetGuildLvLimitCd and GetGuildLvLimitTextCd
	/// map between these codes and the order of the GetGuildLvLimit texts, in which code 9 comes
	/// first.
	/// </summary>
	public enum eGuildLvLimitCd
    {
		EVERYBODY_WELCOME = 9,   //誰でも歓迎!
		BEGINNER_OK		  = 0,   //初心者OK
		INTERMEDIATE_WELCOME = 1,  //中級者歓迎
		ADVANCED_MOTOMENU = 2,    //上級者求む
		CROCK_LIMITED     = 3,     //カンストのみ
	}

	#region---------- define
	/// <summary>
	/// GetCorpsReleaseMax reports this slot count per row until ParseOnCorps has built the rows.
	/// </summary>
	public static readonly int CORPS_NUM = 20;

	/// <summary>
	/// Join-process codes as stored in GuildData. The text and list-index helpers near the end show
	/// the leader code and the manual code the same way.
	/// </summary>
	public static readonly int LEADER_JOIN_CD = 1;		//リーダ加入基準
	public static readonly int MAUNUAL_JOIN_CD = 2;		//手動加入
	public static readonly int AUTO_JOIN_CD = 3;		//自動加入
	public static readonly int DENIAL_JOIN_CD = 4;		//加入不可
	#endregion

	#region---------- public
	/// <summary>
	/// 募集人数
	/// </summary>
	private static int s_nWantCd = 0;
	public static void SetWantCd(int want_cd)	{ s_nWantCd = want_cd; }
	public static int GetWantCd()				{ return s_nWantCd; }

	/// <summary>
	/// 送信可能回数
	/// </summary>
	private static int s_nSendableCount = 0;
	public static void SetSendableCnt(int sendCnt) { s_nSendableCount = sendCnt; }
	public static int GetSendableCnt() { return s_nSendableCount; }
	#endregion
	/// <summary>
	/// These forward to the current corps data, so ParseCorpsData must have run before any of them.
	/// </summary>
	public static void UpdateSettingArcanaUnitIds(int[] set_arcana_unit_ids) { s_GuildCorpsData.UpdateSettingArcanaUnitIds(set_arcana_unit_ids); }
	public static void UpdateSettingRegularArcanaUnitIds(int[] set_arcana_unit_ids) { s_GuildCorpsData.UpdateSettingRegularArcanaUnitIds(set_arcana_unit_ids); }
	public static void UpdateSettingSupportArcanaUnitIds(int[] set_arcana_unit_ids) { s_GuildCorpsData.UpdateSettingSupportArcanaUnitIds(set_arcana_unit_ids); }
	public static void UpdateRegularFlag(string regular_flag_csv) { s_GuildCorpsData.UpdateRegularFlag(regular_flag_csv); }

	/// <summary>
	/// リーダー
	/// </summary>
	public static void UpdateSettingArceUnitIds(eCorpsType type, int[] set_arcana_unit_ids) { s_GuildCorpsData.UpdateSettingArceUnitIds(type, set_arcana_unit_ids); }
	public static bool AddSettingArceUnitIds(eCorpsType type, int set_arce_unit_id) { return s_GuildCorpsData.AddSettingArceUnitIds(type, set_arce_unit_id); }
	/// <summary>
	/// All three removals run, with no short-circuit, so the id leaves the leader list of every
	/// row. The result is true when any of them removed something.
	/// </summary>
	public static bool RemoveSettingArceUnitIds(int remove_arce_unit_id) 
	{ 
		bool a = s_GuildCorpsData.RemoveSettingArceUnitIds(eCorpsType.Hp, remove_arce_unit_id); 
		bool b = s_GuildCorpsData.RemoveSettingArceUnitIds(eCorpsType.Atk, remove_arce_unit_id); 
		bool c = s_GuildCorpsData.RemoveSettingArceUnitIds(eCorpsType.Def, remove_arce_unit_id); 
		return (a || b || c);
	}
	public static bool RemoveSettingArceUnitIds(eCorpsType type, int remove_arce_unit_id) { return s_GuildCorpsData.RemoveSettingArceUnitIds(type, remove_arce_unit_id); }

	/// <summary>
	/// Chainによるダメージ倍率
	/// </summary>
	private static float[] s_ChainDamageRateArray = null;
	public static void UpdateChainDamageRate(float[] rate_array) { s_ChainDamageRateArray = rate_array; }
	public static float[] GetChainDamageRateArray() { return s_ChainDamageRateArray; }
	/// <summary>
	/// UpdateChainDamageRate must have stored an array first. Out-of-range chain counts are clamped
	/// to the ends: with four rates, chain 9 reads index 3 and chain -2 reads index 0.
	/// </summary>
	public static float GetChainDamageRate(int chain_num)
	{
		if (chain_num < 0)
		{
			chain_num = 0;
		}
		else if(chain_num >= s_ChainDamageRateArray.Length)
		{
			chain_num = s_ChainDamageRateArray.Length - 1;
		}

		return s_ChainDamageRateArray[chain_num];
	}

	/// <summary>
	/// Chainによるバーストゲージ消費量
	/// </summary>
	private static int[] s_BurstUseManaArray = null;
	public static void UpdateBurstUseMana(int[] rate_array) { s_BurstUseManaArray = rate_array; }

	/// <summary>
	/// レンジパラメータ
	/// </summary>
	private static Dictionary<string, string> s_RangeCdMasterArray = null;
	/// <summary>
	/// A null table is replaced by an empty dictionary, so later lookups find nothing instead of
	/// failing on null.
	/// </summary>
	public static void UpdateRangeCdMasterArray(Dictionary<string, string> rate_array) 
	{
		if (rate_array == null)
		{
			s_RangeCdMasterArray = new Dictionary<string, string>();
		} 
		else
		{
			s_RangeCdMasterArray = rate_array;
		}
	}

	public static int[] GetBurstUseManaArray() { return s_BurstUseManaArray; }

	//テキストからrange用の配列に変換して返す
	public static int[] GetRangeCdUseMaster(int cd)
	{
		// Keys are the decimal text of the code, and each value is handed to Util.SplitToIntArray
		// with a comma separator. This path has no null check, so UpdateRangeCdMasterArray must
		// have run. Unknown codes give null.
		if (s_RangeCdMasterArray.ContainsKey(cd.ToString()))
		{
			return Util.SplitToIntArray(',', s_RangeCdMasterArray[cd.ToString()]);
		}
		return null;
	}

	//指定したコードがRangeコードに存在するかをチェック
	public static bool IsCheckRangeCdExist(int cd)
	{
		// Unlike GetRangeCdUseMaster, this tolerates a table that was never set and then reports
		// false.
		if (s_RangeCdMasterArray == null)
		{
			return false;
		}

		if (s_RangeCdMasterArray.ContainsKey(cd.ToString()))
		{
			return true;
		}
		return false;
	}

	//チェイン数でバーストゲージ消費量を変える
	public static int GetBurstUseMana(int chain_num)
	{
		// Clamps the same way as GetChainDamageRate: with three entries, chain 5 uses the last
		// one. UpdateBurstUseMana must have run first.
		if (chain_num < 0)
		{
			chain_num = 0;
		}
		else if (chain_num >= s_BurstUseManaArray.Length)
		{
			chain_num = s_BurstUseManaArray.Length - 1;
		}

		return s_BurstUseManaArray[chain_num];
	}

	/// <summary>
	/// スタンプ＆定型文Dialog
	/// </summary>
	public static readonly string CONST_STAMP_TAG = "[STAMP_CD]";
	public static readonly int CONST_STAMP_SPACE_NUM = 8;
	public static readonly int CONST_STAMPHISTORY_SPACE_NUM = 15;

	/// <summary>
	/// These init-data objects live for the whole session and are passed to every open of their
	/// dialog, so the last selection carries over to the next open.
	/// </summary>
	private static GuildChatStampDialog.InitData s_ChatStampDialogInitData = new GuildChatStampDialog.InitData();
	private static GuildChatFixedPhraseDialog.InitData s_ChatFixedPhraseDialogInitData = new GuildChatFixedPhraseDialog.InitData();
	private static GuildChatStampDialog.eCategory s_OpenStampDialogCategoryPrev = GuildChatStampDialog.eCategory.StampHistory;
	private static GuildChatStampDialog.eCategory s_OpenFixedPhraseDialogCategoryPrev = GuildChatStampDialog.eCategory.FixedPhrase;

	/// <summary>
	/// FixedPhrase is ignored here, so the remembered category never becomes FixedPhrase.
	/// </summary>
	public static void SetOpenStampDialogCategoryPrev(GuildChatStampDialog.eCategory category) { if (category == GuildChatStampDialog.eCategory.FixedPhrase) { return; } s_OpenStampDialogCategoryPrev = category; }
	public static void SetOpenFixedPhraseDialogCategoryPrev(GuildChatStampDialog.eCategory category) { if (category == GuildChatStampDialog.eCategory.FixedPhrase) { return; } s_OpenFixedPhraseDialogCategoryPrev = category; }

	public static GuildChatStampDialog.eCategory GetOpenStampDialogCategoryPrev() { return s_OpenStampDialogCategoryPrev; }
	public static GuildChatStampDialog.eCategory GetOpenFixedPhraseDialogCategoryPrev() { return GuildChatStampDialog.eCategory.FixedPhrase; }

	/// 先攻隊フラグ
	private static int s_CorpsSortNo = 0;
	public static void SetCorpsSortNo(int sort_no) { s_CorpsSortNo = sort_no; }
	public static int GetCorpsSortNo() { return s_CorpsSortNo; }

	/// <summary>
	/// ギルドメンバーリストAPI
	/// </summary>
	private static bool s_IsUpdateGuildMemberListAPI = false;
	public static void SetUpdateGuildMemberListAPI(bool isUpdate) { s_IsUpdateGuildMemberListAPI = isUpdate; }
	public static bool IsUpdateGuildMemberListAPI() { return s_IsUpdateGuildMemberListAPI; }


	/// <summary>
	/// ギルド作成可能ランク
	/// </summary>
	public static bool IsValidGuildCreateRank() { return (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level >= GetCreateValidRank()); }
	/// <summary>
	/// The text entry for this key must be a plain integer, because int.Parse throws on anything
	/// else.
	/// </summary>
	public static int GetCreateValidRank() { return int.Parse(TextGetter.Get("Guild_Create_Valid_Rank")); }

	#region-----ギルドメニューBG
	public static string GetBanner() { return s_GuildMenuBanner; }

	private static string s_GuildMenuBanner = string.Empty;
	#endregion
	#region-----ギルドメニューランキングURL
	/// <summary>
	/// Each one builds a layer object from a URL stored by ParseResponceData or by the setters
	/// below. The URL may still be empty, and the Is*Url checks report that case.
	/// </summary>
	public static ApplicationLayerObject GetRankingApplicationLayerObject(int screenNo) { return ApplicationLayerManager.CreateApplicationLayerObject(s_GuildRankingUrl, screenNo); }
	public static ApplicationLayerObject GetSeasonApplicationLayerObject(int screenNo) { return ApplicationLayerManager.CreateApplicationLayerObject(s_GuildSeasonUrl, screenNo); }
	public static ApplicationLayerObject GetTournamentApplicationLayerObject(int screenNo) { return ApplicationLayerManager.CreateApplicationLayerObject(s_GuildTournamentUrl, screenNo); }	

	private static string s_GuildRankingUrl = string.Empty;
	private static string s_GuildSeasonUrl = string.Empty;
	private static string s_GuildTournamentUrl = string.Empty;

	public static void SetRankingUrl(string url) { s_GuildRankingUrl = url; }
	/// <summary>
	/// Only a non-empty string counts. ParseResponceData resets the ranking URL to empty when a
	/// response lacks it.
	/// </summary>
	public static bool IsRankingUrl() { return (s_GuildRankingUrl != string.Empty) ? true : false; }

	public static void SetSeasonUrl(string url) { s_GuildSeasonUrl = url; }
	public static bool IsSeasonUrl() { return (s_GuildSeasonUrl != string.Empty) ? true : false; }

	public static void SetTournamentUrl(string url) { s_GuildTournamentUrl = url; }
	public static bool IsTournamentUrl() { return (s_GuildTournamentUrl != string.Empty) ? true : false; }

	#endregion

	#region-----ギルドランクアイコンスプライト解決
	/// <summary>
	/// The "00" format pads to two digits: grade 3 gives guild_other_rankicon03, and grade 12 gives
	/// guild_other_rankicon12.
	/// </summary>
	public static string GetGradeRankIconSpriteName( int grade )
	{
		return ( "guild_other_rankicon" + grade.ToString( "00" ) );
	}
	#endregion

	#region-----ギルドステータススプライト解決
	/// <summary>
	/// Tests the status bits in a fixed priority order and returns the sprite for the first bit
	/// that is set. So SurrenderOk wins over Surrender when both are set. With none of the four
	/// bits set, the result is an empty string.
	/// </summary>
	public static string GetGuildBattleStatusSpriteName(uint uBit)
	{
		if (Util.IsBit(uBit, (1u << (int)GuildBattleConst.eTeamStatus.SurrenderOk)))
		{
			return "guildbattle_other_rentext01";
		}
		else if (Util.IsBit(uBit, (1u << (int)GuildBattleConst.eTeamStatus.Surrender)))
		{
			return "guildbattle_other_rentext02";
		}
		else if (Util.IsBit(uBit, (1u << (int)GuildBattleConst.eTeamStatus.ManeuverCheck)))
		{
			return "guildbattle_other_rentext07";
		}
		else if (Util.IsBit(uBit, (1u << (int)GuildBattleConst.eTeamStatus.Stealth)))
		{
			return "guildbattle_other_rentext11";
		}
		return string.Empty;
	}
	#endregion

	#region-----ユニットアイコンスプライト解決
	/// <summary>
	/// Each foothold type shares its base type's small icon; any other type falls back to the
	/// unattributed icon.
	/// </summary>
	public static string GetAttributeSpriteName(OokamiConst.eUnitType type)
	{
		switch (type)
		{
			case OokamiConst.eUnitType.Strike:
			case OokamiConst.eUnitType.FootholdStrike:
				return "unit_icon_strike01";
			case OokamiConst.eUnitType.Technical:
			case OokamiConst.eUnitType.FootholdTechnical:
				return "unit_icon_technical01";
			case OokamiConst.eUnitType.Range:
			case OokamiConst.eUnitType.FootholdRange:
				return "unit_icon_range01";
			case OokamiConst.eUnitType.Heal:
			case OokamiConst.eUnitType.FootholdHeal:
				return "unit_icon_heal01";
			default:
				break;
		}
		return "unit_icon_unattributed01";
	}
	#endregion
	#region-----ユニットアイコンスプライト解決(大)
	/// <summary>
	/// Uses the same grouping as GetAttributeSpriteName, with the 02 icon set.
	/// </summary>
	public static string GetAttributeBigSpriteName(OokamiConst.eUnitType type)
	{
		switch (type)
		{
			case OokamiConst.eUnitType.Strike:
			case OokamiConst.eUnitType.FootholdStrike:
				return "unit_icon_strike02";
			case OokamiConst.eUnitType.Technical:
			case OokamiConst.eUnitType.FootholdTechnical:
				return "unit_icon_technical02";
			case OokamiConst.eUnitType.Range:
			case OokamiConst.eUnitType.FootholdRange:
				return "unit_icon_range02";
			case OokamiConst.eUnitType.Heal:
			case OokamiConst.eUnitType.FootholdHeal:
				return "unit_icon_heal02";
			default:
				break;
		}
		return "unit_icon_unattributed02";
	}
	#endregion
	#region-----ユニットアイコンテキスト解決
	/// <summary>
	/// Only the four base types have a label. Unlike the sprite helpers above, the foothold types
	/// fall through to the default label here.
	/// </summary>
	public static string GetAttributeString(OokamiConst.eUnitType type)
	{
		switch (type)
		{
			case OokamiConst.eUnitType.Strike:
				return "ストライク";
			case OokamiConst.eUnitType.Technical:
				return "テクニカル";
			case OokamiConst.eUnitType.Range:
				return "レンジ";
			case OokamiConst.eUnitType.Heal:
				return "ヒール";
			default:
				break;
		}
		return "無";
	}
	#endregion

	#region-----ギルドバトル表/裏スプライト解決(大)
	/// <summary>
	/// Only Attack picks the 01 sprite; every other arcana type code uses 02.
	/// </summary>
	public static string GetGuildBigFrontTextSpriteName(MasterArcana.eTypeCd type)
	{
		switch (type)
		{
			case MasterArcana.eTypeCd.Attack:
				return "guild_other_bigbigrentext01";
		}
		return "guild_other_bigbigrentext02";
	}
	#endregion

	#region-----ギルドバトル表/裏スプライト解決(大)
	public static string GetGuildBigFrontTextSpriteName(bool front)
	{
		if (front)
		{
			return "guildbattle_other_menutext01";
		}
		return "guildbattle_other_menutext02";
	}
	#endregion

	#region-----色取得
	/// <summary>
	/// In single-battle mode the id is replaced by -1, so it no longer equals the player's id and
	/// every unit gets its team color. Outside that mode, the player's own units are drawn white.
	/// </summary>
	public static Color32 GetNumberColor(long trn_guild_id, long usr_user_id, long battle_trn_guild_id = 0)
	{
		// 個人戦モードの判定
		if (SingletonMonoBehaviour<GuildBattleManager>.isInstance && SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle())
		{
			usr_user_id = -1;	// 個人戦モードは一人することで判定をクリアにしている
		}

		// 自身だったらば色を変える
		if(GetUsrUserId() == usr_user_id)
		{
			return new Color32(255, 255, 255, 255);
		}

		// ギルドによって分ける
		return GetTeamColor(trn_guild_id, battle_trn_guild_id);
	}
	/// <summary>
	/// Follows the same rules as GetNumberColor, including the single-battle override.
	/// </summary>
	public static Color32 GetUnitLineColor(long trn_guild_id, long usr_user_id, long battle_trn_guild_id = 0)
	{
		// 個人戦モードの判定
		if (SingletonMonoBehaviour<GuildBattleManager>.isInstance && SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle())
		{
			usr_user_id = -1;	// 個人戦モードは一人することで判定をクリアにしている
		}

		// 自身だったらば色を変える
		if(GetUsrUserId() == usr_user_id)
		{
			return new Color32(255, 255, 255, 255);
		}

		// ギルドによって分ける
		return GetTeamColor(trn_guild_id, battle_trn_guild_id);
	}
	/// <summary>
	/// Team type code 3 (commented as the boss) and foothold units get fixed yellow tones. All
	/// other units go on to the team-color rule.
	/// </summary>
	public static Color32 GetGaugeColor(GuildBattleUnitInfo unit, long battle_trn_guild_id = 0)
	{
		if(unit.m_BattleUnit.m_nTeamTypeCd == 3)	//ボス
		{
			return new Color32(231, 241,  98, 255); 
		}
		else if(unit.IsFoothold())
		{
			return new Color32(255, 240,  94, 255);
		}

		return GetUnitGaugeColor(unit.m_nTrnGuildId, battle_trn_guild_id);
	}
	public static Color32 GetUnitGaugeColor(long trn_guild_id, long battle_trn_guild_id = 0)
	{
		// ギルドによって分ける
		return GetTeamColor(trn_guild_id, battle_trn_guild_id);
	}
	/// <summary>
	/// A battle guild id of 0 means no side was given, so the player's own guild is the reference.
	/// Units of the reference guild are cyan and all others are red.
	/// </summary>
	public static Color32 GetTeamColor(long trn_guild_id, long battle_trn_guild_id = 0)
	{
		if (battle_trn_guild_id == 0)
		{
			// ギルドによって分ける
			return (GetGuildId() == trn_guild_id) ? new Color32(0, 255, 255, 255) : new Color32(255, 0, 74, 255);
		}
		return (battle_trn_guild_id == trn_guild_id) ? new Color32(0, 255, 255, 255) : new Color32(255, 0, 74, 255);
	}
	#endregion

	#region-----ナンバースプライト解決
	/// <summary>
	/// Uses the same single-battle override as GetNumberColor. number02 marks the player's own
	/// units and number01 everyone else.
	/// </summary>
	public static string GetNumberSpriteName( long usr_user_id )
	{
		// 個人戦モードの判定
		if (SingletonMonoBehaviour<GuildBattleManager>.isInstance && SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle())
		{
			usr_user_id = -1;	// 個人戦モードは一人することで判定をクリアにしている
		}

		// 自身だったらば色を変える
		return ( usr_user_id == GetUsrUserId()) ? "guildbattle_other_number02" : "guildbattle_other_number01";
	}
	#endregion

	#region-----ギルドメニュー解放ランクチェック
	/// <summary>
	/// The text entry for this key has the same int.Parse requirement as GetCreateValidRank.
	/// </summary>
	public static bool IsValidGuildMenuTransition() { return (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level >= GetGuildMenuTransitionValidRank()); }
	public static int GetGuildMenuTransitionValidRank() { return int.Parse(TextGetter.Get("Guild_Menu_Valid_Transition_Rank")); }
	public static string GetGuildCreateValidRankErrorText() { return string.Format(TextGetter.Get("Guild_Menu_Independent_Create_ValidRank_Error"), GetCreateValidRank()); }
	#endregion

	#region-----GMP参照
	private static int s_nMaxGp		= 0;
	public static int	GetMaxGp()	{ return s_nMaxGp; }
	#endregion

	#region-----バーストゲージ貯蓄量参照
	/// <summary>
	/// Stays at 5 until UpdateBattleStatus supplies max_mana.
	/// </summary>
	private static int s_nMaxMana = 5;
	public static int GetMaxMana() { return s_nMaxMana; }
	#endregion

	#region-----前衛リミッター
	/// <summary>
	/// Starts at -1 and changes only when a battle status response carries arcana_use_limit.
	/// </summary>
	private static int s_nMaxArcanaRimit = -1;	
	public static int GetMaxArcanaRimit() { return s_nMaxArcanaRimit; }
	#endregion
	
	#region-----個人戦ID参照
	private static int s_mstSingleBattleId = 0;
	public static int GetMstSingleBattleId() { return s_mstSingleBattleId; }
	#endregion
	
	#region-----エールカウント
	private static int s_nMaxYellCount = 0;
	private static int s_nYellCount = 0;
	public static int GetMaxYellCount() { return s_nMaxYellCount; }
	public static int GetYellCount() { return s_nYellCount; }
	#endregion

	#region-----エントリーしたか
	/// <summary>
	/// Counts as entered until a battle status response says otherwise. A response without the key
	/// sets it back to true.
	/// </summary>
	private static bool s_IsAlreadyEntryFlag = true;
	public static bool IsAlreadyBattleEntry() { return s_IsAlreadyEntryFlag; }
	#endregion

	#region-----ギルバト戦中のステータス(ギルド内で誰かが何かを行ったステータス。誰も行っていなければ0)
	private static int s_GuildBattleMissionProg = 0;
	#endregion

	#region -----ギルバト演習時のランチャーユニット
	private static int s_nMstUnitId = 0;
	public static int GetMissionProgress() { return s_GuildBattleMissionProg; }
	/// <summary>
	/// Falls back to a fixed unit id while no leader_unit_id above zero has been received.
	/// </summary>
	public static int GetMissionUnitId() {
		if (s_nMstUnitId <= 0)
		{
			return 109701;
		}
		return s_nMstUnitId; 
	}
	#endregion

	#region -----ギルドマップサイズ
	/// <summary>
	/// The map size starts at 1 by 1 and is replaced by width_size and height_size in
	/// UpdateBattleStatus.
	/// </summary>
	private static ushort s_GuildBattleMapCellX = 1;
	private static ushort s_GuildBattleMapCellY = 1;

	public static ushort GetGuildBattleMapCellX()
	{
		return s_GuildBattleMapCellX;
	}

	public static ushort GetGuildBattleMapCellY()
	{
		return s_GuildBattleMapCellY;
	}
	#endregion

	#region-----アルセ加算パラメータ
	/// <summary>
	/// Cached rates for the leader bonus. A value of 0 or below makes GetArcePlusParam read the
	/// text entry again.
	/// </summary>
	private static float s_fArcePlusParamRate = 0.0f;
	private static float s_fArcePlusParamRateDown = 0.0f;
	#endregion

	public static bool IsCallApiForGuildInfo()	{ return s_IsCallApiForGuildInfo; }
	public static void SetCallApiForGuildInfo( bool isCall )	{ s_IsCallApiForGuildInfo = isCall; }
	public static GuildData GetGuildData()		{ return s_GuildData; }
	/// <summary>
	/// The first call creates the GuildData, and later calls update that same instance, so
	/// references already handed out stay current. Every call then pushes the data into the
	/// player's own record.
	/// </summary>
	public static void SetGuildData(Dictionary<string, object> dic)
	{ 
		if( s_GuildData == null )	s_GuildData = GuildData.Parse(dic);
		else						s_GuildData.Update(dic);

		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetGuildInfo(s_GuildData);
	}
	public static List<GuildMemberData> GetGuildMemberDataList()	{ return s_GuildMemberDataList; }
	public static List<GuildActivityData> GetGuildActivityDataList() { return s_GuildActivityDataList; }
	public static GuildCorpsData GetGuildCorpsData()				{ return s_GuildCorpsData; }
	public static List<GuildMessageList> GetGuildMessageList()		{ return s_GuildMessageList; }
	public static GuildCorpsPresetList GetGuildCorpsPresetList()	{ return s_GuildCorpsPresetList; }

	private static GuildData				s_GuildData = null;
	private static List<GuildMemberData>	s_GuildMemberDataList = null;
	private static List<GuildActivityData>	s_GuildActivityDataList = null;
	private static GuildCorpsData			s_GuildCorpsData = null;
	private static List<GuildMessageList>	s_GuildMessageList = null;
	private static GuildCorpsPresetList		s_GuildCorpsPresetList = null;

	/// <summary>
	/// Drops the guild, member, activity, corps and preset caches and detaches guild info from the
	/// player. The message list, the formation rows and the battle values are kept.
	/// </summary>
	public static void AllClear()
	{
		s_GuildData = null;
		s_GuildMemberDataList = null;
		s_GuildActivityDataList = null;
		s_GuildCorpsData = null;
		s_GuildCorpsPresetList = null;
		
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetGuildInfo(null);
	}

	/// <summary>
	/// Max GP, max mana, map size and status code are overwritten on every call. When their keys
	/// are missing, the room id resets to 0 and the entry flag to true. The arcana limit and
	/// single-battle id keep their old values.
	/// </summary>
	public static void UpdateBattleStatus(Dictionary<string, object> dic)
	{
        s_nMaxGp = DataGetter.GetDictDataIntZ( dic, "max_gp" );
        s_nMaxMana = DataGetter.GetDictDataIntZ( dic, "max_mana" );
		s_GuildBattleMapCellX = DataGetter.GetDictData<ushort>( dic, "width_size");
		s_GuildBattleMapCellY = DataGetter.GetDictData<ushort>( dic, "height_size");
        s_GuildBattleStatusCd = DataGetter.GetDictDataIntZ( dic, "battle_status_cd" );

		if(dic.ContainsKey("battle_room_id"))
		{
			s_GuildBattleRoomId = DataGetter.GetDictDataIntZ(dic, "battle_room_id");
		}
		else
		{
			s_GuildBattleRoomId = 0;
		}

		if (dic.ContainsKey("already_entry_flag"))
		{
			s_IsAlreadyEntryFlag = DataGetter.GetDictDataIntZ(dic, "already_entry_flag") == 0 ? false : true;
		}
		else
		{
			s_IsAlreadyEntryFlag = true;
		}

		if (dic.ContainsKey("arcana_use_limit"))
		{
			s_nMaxArcanaRimit = DataGetter.GetDictDataIntZ(dic, "arcana_use_limit");
		}

		if (dic.ContainsKey("mst_front_line_id"))
		{
			s_mstSingleBattleId = DataGetter.GetDictDataIntZ(dic, "mst_front_line_id");
		}
	}

	/// <summary>
	/// Copies at most the first five entries into a new list: eight activities become the first
	/// five, and three stay three.
	/// </summary>
	public static void UpdateActivity(List<GuildActivityData> activity_list)
	{
		s_GuildActivityDataList = new List<GuildActivityData>();

		int max_show_num = (activity_list.Count >= 5) ? 5 : activity_list.Count;
		for( int cnt = 0; cnt < max_show_num; cnt++ )
		{
			s_GuildActivityDataList.Add( activity_list[ cnt ] );
		}
	}

	public static void UpdateRequestCount( ushort nValue )
	{
		GuildData pGuildData = GuildDataManager.GetGuildData();
		if( pGuildData != null )
		{
			pGuildData.UpdateRequestCount( nValue );
		}
	}
	public static void UpdatePresentCount( ushort nValue ) 
	{
		GuildData pGuildData = GuildDataManager.GetGuildData();
		if( pGuildData != null )
		{
			pGuildData.UpdatePresentCount( nValue );
		}
	}

	/// <summary>
	/// Reuses the cached message objects. Surplus entries are removed from the end, the remaining
	/// ones re-parse the entry at the same index, and missing ones are appended. With five cached
	/// and three received, indices 4 and 3 are removed and 0–2 are re-parsed. With two cached and
	/// four received, 0–1 are re-parsed and 2–3 are added.
	/// </summary>
	public static void ParseGuildMessageList(Dictionary<string, object> dic)
	{
		if( s_GuildMessageList == null )	s_GuildMessageList = new List<GuildMessageList>();

		// message_list must be present, because the dictionary indexer throws on a missing key.
		List<object> message_list = dic["message_list"] as List<object>;

        for (int cnt = (s_GuildMessageList.Count - 1); cnt >= message_list.Count; cnt--)
        {
            s_GuildMessageList.RemoveAt(cnt);
        }

        // 要素数修正
		int cnt_list = 0;
		for( cnt_list = 0; cnt_list < s_GuildMessageList.Count; cnt_list++ )
		{
			s_GuildMessageList[ cnt_list ].OnParse( message_list[ cnt_list ] as Dictionary<string, object> );
		}

		// 追加検査
		for( ; cnt_list < message_list.Count; cnt_list++ )
		{
			s_GuildMessageList.Add( GuildMessageList.Parse( message_list[cnt_list] as Dictionary<string, object> ) );
		}

		// The count of unaccepted messages becomes the present count on the guild data.
		// UpdatePresentCount does nothing when no guild data is loaded.
		UInt16 unReceiptNum = 0;
		for( cnt_list = 0; cnt_list < s_GuildMessageList.Count; cnt_list++ )
		{
			if( !s_GuildMessageList[ cnt_list ].m_bAcceptFlag )
			{
				unReceiptNum++;
			}
		}
		UpdatePresentCount( unReceiptNum );
	}

	/// <summary>
	/// Uses the same reuse-in-place scheme as ParseGuildMessageList, so existing GuildMemberData
	/// objects stay the same objects across refreshes. The yell counts change only when their keys
	/// are present.
	/// </summary>
	public static void ParseMemberList(Dictionary<string, object> dic)
	{
		if (s_GuildMemberDataList == null) { s_GuildMemberDataList = new List<GuildMemberData>(); }

		if (dic.ContainsKey("max_yell_count"))
		{
			s_nMaxYellCount = DataGetter.GetDictDataIntZ(dic, "max_yell_count");
		}

		if (dic.ContainsKey("yell_count"))
		{
			s_nYellCount = DataGetter.GetDictDataIntZ(dic, "yell_count");
		}

		int cnt = 0;
		List<object> member_list = dic["member_list"] as List<object>;

        for (cnt = (s_GuildMemberDataList.Count - 1); cnt >= member_list.Count; cnt--)
        {
            s_GuildMemberDataList.Remove(s_GuildMemberDataList[cnt]);
        }

        // 要素数修正
		for( cnt = 0; cnt < s_GuildMemberDataList.Count; cnt++ )
		{
			s_GuildMemberDataList[cnt].OnParse( member_list[cnt] as Dictionary<string, object> );
		}

		// 追加検査
		for( ; cnt < member_list.Count; cnt++ )
		{
			s_GuildMemberDataList.Add( new GuildMemberData( member_list[ cnt ] as Dictionary<string, object> ) );
		}
	}

	/// <summary>
	/// Replaces the corps data with a freshly parsed object, then rebuilds the three formation rows
	/// from its Hp, Atk and Def id strings.
	/// </summary>
	public static void ParseCorpsData(Dictionary<string, object> dic)
	{
		s_GuildCorpsData = GuildCorpsData.Parse( dic["corps_data"] as Dictionary<string, object> );
		ParseOnCorps(new string[]{s_GuildCorpsData.m_strHpUserUnitIds, s_GuildCorpsData.m_strAtkUserUnitIds, s_GuildCorpsData.m_strDefUserUnitIds});
	}

	/// <summary>
	/// Makes a preset's corps data the current one and rebuilds the rows from it.
	/// ParseCorpsPresetList must have run first.
	/// </summary>
	public static void ParseCorpsData(int preset_no)
	{           
		s_GuildCorpsData = s_GuildCorpsPresetList.GetGuildCorpsDataPresetNo(preset_no);
		ParseOnCorps(new string[]{s_GuildCorpsData.m_strHpUserUnitIds, s_GuildCorpsData.m_strAtkUserUnitIds, s_GuildCorpsData.m_strDefUserUnitIds});
	}

	public static void ParseCorpsPresetList(Dictionary<string, object> dic)
	{
		s_GuildCorpsPresetList = GuildCorpsPresetList.Parse(dic);
	}

	/// <summary>
	/// Only moves progress forward: with 3 stored, progress 2 is ignored and progress 5 is kept.
	/// </summary>
	public static void ParseGuildBattleStep(int progress)
	{
		if(s_GuildBattleMissionProg < progress)
		{
			s_GuildBattleMissionProg = progress;
		}
	}

	/// <summary>
	/// Unlike the int overload, this overwrites the value, so a server value can lower the
	/// progress.
	/// </summary>
	public static void ParseGuildBattleStep(Dictionary<string, object> dic)
	{
		s_GuildBattleMissionProg = DataGetter.GetDictDataIntZ( dic, "guild_battle_step" );
	}

	/// <summary>
	/// Guild data is refreshed first, with null passed on when guild_data is missing. The activity
	/// list comes from inside guild_data and is not capped at five as in UpdateActivity. Of the
	/// optional keys, only a missing ranking_url clears its value; the others keep what an earlier
	/// response stored.
	/// </summary>
	public static void ParseResponceData(Dictionary<string, object> dic)
	{
		Dictionary<string, object> d0 = null;
		if( dic.ContainsKey( "guild_data" ) )
		{
			d0 = dic["guild_data"] as Dictionary<string, object>;
		}

		SetGuildData( d0 );

		if( d0 != null && d0.ContainsKey( "activity_list" ) )
		{
			s_GuildActivityDataList = new List<GuildActivityData>();

			List<object> activity_list = d0["activity_list"] as List<object>;
			foreach( Dictionary<string, object> d1 in activity_list )
			{
				s_GuildActivityDataList.Add( GuildActivityData.Parse( d1 ) );
			}
		}

		if( dic.ContainsKey( "corps_data" ) )
		{
			ParseCorpsData( dic );
		}
		if(dic.ContainsKey("corps_preset_list"))
		{
			ParseCorpsPresetList( dic );
		}
		if( dic.ContainsKey( "banner_img" ) )
		{
			s_GuildMenuBanner = DataGetter.GetDictData<string>(dic, "banner_img");
		}
		if( dic.ContainsKey( "ranking_url" ) )
		{
			SetRankingUrl( DataGetter.GetDictData<string>(dic, "ranking_url") );
		}
		else
		{
			SetRankingUrl( string.Empty );
		}
		if(dic.ContainsKey("guild_battle_step"))
		{
			ParseGuildBattleStep(dic);
		}
		if(dic.ContainsKey("leader_unit_id"))
		{
			s_nMstUnitId = DataGetter.GetDictDataIntZ(dic, "leader_unit_id");
		}
		
		if ( dic.ContainsKey( "corps_view_name" ) )
		{
		    s_corpsViewName = DataGetter.GetDictData<string>(dic, "corps_view_name");
		}
		
		if ( dic.ContainsKey( "rental_view_name" ) )
		{
		    s_rentalViewName = DataGetter.GetDictData<string>(dic, "rental_view_name");
		}		
	}

	public static long GetUsrUserId()
	{
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
	}

	public static GuildMemberData GetMyData()
	{
		return GetMemberData( GetUsrUserId() );
	}

	/// <summary>
	/// Searches the member cache in order. Returns null when the list was never loaded or the user
	/// is not in it.
	/// </summary>
	public static GuildMemberData GetMemberData(long usr_user_id)
	{
		if( s_GuildMemberDataList != null )
		{
			for( int cnt = 0; cnt < s_GuildMemberDataList.Count; cnt++ )
			{
				GuildMemberData data = s_GuildMemberDataList[cnt];
				if( data.m_nUsrUserId == usr_user_id )
				{
					return data;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first member with member code 1, which GetGuildState reads as Master.
	/// </summary>
	public static GuildMemberData GetGuildMaster()
	{
		if( s_GuildMemberDataList != null )
		{
			for( int cnt = 0; cnt < s_GuildMemberDataList.Count; cnt++ )
			{
				GuildMemberData data = s_GuildMemberDataList[cnt];
				if( data.m_nGuildMemberCd == 1 )
				{
					return data;
				}
			}
		}
		return null;
	}

	public static eGuildState GetGuildState()
	{
		return (eGuildState)SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildMemberCd();
	}

	/// <summary>
	/// This and GetPolicyCd read the cached GuildData, so SetGuildData must have run.
	/// </summary>
	public static int GetJoinProcessCd()
	{
		return s_GuildData.m_nJoinProcessCd;
	}

	public static int GetPolicyCd()
	{
		return s_GuildData.m_nPolicyCd;
	}

	/// <summary>
	/// Searches the current corps data's three arcana lists in order (set, regular, support) and
	/// stops at the first match.
	/// </summary>
	public static bool IsArcanaSetting(int user_unit_id)
	{
		GuildCorpsData guild_corps_data = GetGuildCorpsData();
		// 前衛
		List<UserUnitListData> arcana_list = guild_corps_data.GetSettingArcanaUnitList();
		for (int cnt = 0; cnt < arcana_list.Count; cnt++)
		{
			if (arcana_list[cnt].UserUnitId == user_unit_id)
			{
				return true;
			}
		}

		// 前衛細則
		arcana_list = guild_corps_data.GetSettingRegularArcanaUnitList();
		for (int cnt = 0; cnt < arcana_list.Count; cnt++)
		{
			if (arcana_list[cnt].UserUnitId == user_unit_id)
			{
				return true;
			}
		}

		// 支援前衛
		arcana_list = guild_corps_data.GetSettingSupportArcanaUnitList();
		for (int cnt = 0; cnt < arcana_list.Count; cnt++)
		{
			if (arcana_list[cnt].UserUnitId == user_unit_id)
			{
				return true;
			}
		}

		return false;
	}

	public static bool IsArceSetting(int user_unit_id)
	{
		GuildCorpsData guild_corps_data = GetGuildCorpsData();
		List<UserUnitListData> arce_list = guild_corps_data.GetSettingArceUnitList();
		for (int cnt = 0; cnt < arce_list.Count; cnt++)
		{
			if (arce_list[cnt].UserUnitId == user_unit_id)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Treats the Hp, Atk and Def leader arrays as one sequence and returns the unit's position in
	/// it. If Hp holds two set leaders and the unit is at index 1 of the Atk array, the result is 2
	/// + 1 = 3. The offset added for each list is its set count from GetSettingArceCount, not the
	/// array length. Returns -1 when no array holds the unit.
	/// </summary>
	public static int GetArceSettingIndex(int user_unit_id)
	{
		// 現在のセットアルセインデックスを取得
		int tmp_index = 0;
		int num = -1;
		num = Array.IndexOf(GetGuildCorpsData().m_lSetHpArceUnitIds, user_unit_id);
		if(0 <= num)
		{
			tmp_index += num;
			return tmp_index;
		}
		else
		{
			tmp_index += GuildDataManager.GetGuildCorpsData().GetSettingArceCount(GuildDataManager.eCorpsType.Hp);
		}

		num = Array.IndexOf(GetGuildCorpsData().m_lSetAtkArceUnitIds, user_unit_id);
		if(0 <= num)
		{
			tmp_index += num;
			return tmp_index;
		}else
		{
			tmp_index += GuildDataManager.GetGuildCorpsData().GetSettingArceCount(GuildDataManager.eCorpsType.Atk);
		}

		num = Array.IndexOf(GetGuildCorpsData().m_lSetDefArceUnitIds, user_unit_id);
		if(0 <= num)
		{
			tmp_index += num;
			return tmp_index;
		}
		return -1;
	}

	/// <summary>
	/// Runs the same three-list search as IsArcanaSetting, but against a preset. A missing preset
	/// answers false.
	/// </summary>
	public static bool IsArcanaPresetSetting(int preset_no, int user_unit_id)
	{
		GuildCorpsPresetList list = GetGuildCorpsPresetList();
		GuildCorpsData guild_corps_data = list.GetGuildCorpsData(preset_no);

		if(guild_corps_data == null)
		{
			return false;
		}

		// 前衛
		List<UserUnitListData> arcana_list = guild_corps_data.GetSettingArcanaUnitList();
		for (int cnt = 0; cnt < arcana_list.Count; cnt++)
		{
			if (arcana_list[cnt].UserUnitId == user_unit_id)
			{
				return true;
			}
		}

		// 前衛細則
		arcana_list = guild_corps_data.GetSettingRegularArcanaUnitList();
		for (int cnt = 0; cnt < arcana_list.Count; cnt++)
		{
			if (arcana_list[cnt].UserUnitId == user_unit_id)
			{
				return true;
			}
		}

		// 支援前衛
		arcana_list = guild_corps_data.GetSettingSupportArcanaUnitList();
		for (int cnt = 0; cnt < arcana_list.Count; cnt++)
		{
			if (arcana_list[cnt].UserUnitId == user_unit_id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Negative preset numbers and missing presets answer false before the leader list is searched.
	/// </summary>
	public static bool IsArcePresetSetting(int preset_no, int user_unit_id)
	{
		if(0 > preset_no)
		{
			return false;
		}

		GuildCorpsPresetList guild_corps_preset_list = GetGuildCorpsPresetList();
		GuildCorpsData guild_corps_data = guild_corps_preset_list.GetGuildCorpsData(preset_no);

		if(guild_corps_data == null)
		{
			return false;
		}

		List<UserUnitListData> arce_list = guild_corps_data.GetSettingArceUnitList();
		for (int cnt = 0; cnt < arce_list.Count; cnt++)
		{
			if (arce_list[cnt].UserUnitId == user_unit_id)
			{
				return true;
			}
		}
		return false;
	}

	public static int ChangePresetNoToIndex(int preset_no)
	{
		//プリセットNoからインデックス番号に変換
		GuildCorpsPresetList guild_corps_preset_list = GetGuildCorpsPresetList();
		int index = guild_corps_preset_list.GetGuildCorpsIndex(preset_no);
		return index;
	}

	//アルセ個数変化で陣形から消える配列の消去
	public static void RemoveArceArray(eCorpsType type)
	{
		// Checks each leader id of the given type. It removes the id when the unit is in no
		// formation row, or when it sits in a row other than the type's own. For example, an Hp
		// leader that is now placed in the Atk row is dropped from the Hp list.
		int[] in_arce_unit_ids = null;
		switch (type)
		{
			case eCorpsType.Hp:
				in_arce_unit_ids = GetGuildCorpsData().m_lSetHpArceUnitIds;
				break;
			case eCorpsType.Atk:
				in_arce_unit_ids = GetGuildCorpsData().m_lSetAtkArceUnitIds;
				break;
			case eCorpsType.Def:
				in_arce_unit_ids = GetGuildCorpsData().m_lSetDefArceUnitIds;
				break;
			default:
				break;
		}

		if (in_arce_unit_ids != null)
		{
			for (int cnt = 0; cnt < in_arce_unit_ids.Length; cnt++)
			{
				//陣形に入っていないならば配列の削除
				int index = 0;
				int unit_index = 0;
				if(false == SearchUserUnitCorps(ref index, ref unit_index, in_arce_unit_ids[cnt]) ||
					index != (int)type)
				{
					RemoveSettingArceUnitIds(type, in_arce_unit_ids[cnt]);
				}
			}
		}
	}

	/// <summary>
	/// Runs only while the player's unlocked slot count is below the row length. It then scans the
	/// levels above the current one and returns the first whose level data has max_corps above
	/// zero. Returns 0 when no later level qualifies or that condition does not hold.
	/// </summary>
	public static int GetCorpsUnlockRank()
	{
		MyUserData my_data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		//最大数に到達している
		if(null != my_data && GetCorpsMax() < GetCorpsReleaseMax())
		{
			for (int i = my_data.Level + 1; i <= MasterBase<MasterUserLevel, MasterUserLevel.MasterUserLevelData>.GetCount(); i++)
			{
				// Level data is looked up by the level number as text.
				MasterUserLevel.MasterUserLevelData masterUserLevel = MasterBase<MasterUserLevel, MasterUserLevel.MasterUserLevelData>.Get("" + i);
				if(0 < masterUserLevel.max_corps)
				{
					return i;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Scans rows Hp, Atk, Def and their slots in order, and reports the first match through the
	/// ref parameters. Those stay unchanged when nothing matches. Id 0 marks an empty slot, so it
	/// is rejected up front. ParseOnCorps must already have built all three rows.
	/// </summary>
	public static bool SearchUserUnitCorps(ref int nType, ref int nIndex, int user_unit_id)
	{
		if( user_unit_id == 0 ) return false;
		for( int type = 0; type < 3; ++type )
		{
			for( int index = 0; index < GuildDataManager.GetCorpsReleaseMax(); ++index )
			{
				if( s_CorpsUserUnitIds[ type ][ index ] == user_unit_id )
				{
					nType = type;
					nIndex = index;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks one row only. Unlike SearchUserUnitCorps it does not reject id 0, so it answers true
	/// for 0 whenever that row has an empty slot.
	/// </summary>
	public static bool IsArceUnitInCorps(eCorpsType type, int user_unit_id)
	{
		for (int cnt = 0; cnt < GetCorpsReleaseMax(); cnt++)
		{
			if (s_CorpsUserUnitIds[(int)type][cnt] == user_unit_id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rejects the unit when any placed unit shares its unit id or its unit class. So a second copy
	/// of the same unit answers false, and so does the unit itself if it is already placed. Unknown
	/// ids also answer false.
	/// </summary>
	public static bool CanBeUsedCorps(int user_unit_id)
	{
		UserUnitListData add_user_unit_data = GetUserUnitData(user_unit_id);
		if (add_user_unit_data == null)
		{
			return false;
		}

		for (int i = 0; i < 3; ++i)
		{
			for (int j = 0; j < GetCorpsReleaseMax(); ++j)
			{
				UserUnitListData search_user_unit_data = GetUserUnitData(s_CorpsUserUnitIds[i][j]);
				if (search_user_unit_data == null)
				{
					continue;
				}
				if (search_user_unit_data.UnitId == add_user_unit_data.UnitId)
				{
					return false;
				}
				if (search_user_unit_data.MasterData.unit_class_id == add_user_unit_data.MasterData.unit_class_id)
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Compares the master unit ids behind two owned units, so two copies of one unit match. An
	/// unknown id on either side answers false.
	/// </summary>
	public static bool CheckTheSameUnitId(int user_unit_id1, int user_unit_id2)
	{
		UserUnitListData check_data1 = GetUserUnitData(user_unit_id1);
		if(check_data1 == null)
		{
			return false;
		}

		UserUnitListData check_data2 = GetUserUnitData(user_unit_id2);
		if(check_data2 == null)
		{
			return false;
		}

		return (check_data1.UnitId == check_data2.UnitId);
	}

	/// <summary>
	/// Fills a slot array sized by GetCorpsReleaseMax from a comma-separated string. Empty pieces
	/// leave 0, so "5,,7" gives 5, 0, 7 followed by zeros.
	/// </summary>
	public static int[] ParseOnCorp(string ids)
	{
		string[] cids = ids.Split( new char[]{ ',' } );
		int[] work_cids = new int[ GetCorpsReleaseMax() ];
		for( int cnt = 0; cnt < cids.Length; cnt++ )
		{
			if( String.IsNullOrEmpty( cids[cnt] ) ) continue;
			work_cids[cnt] = int.Parse( cids[cnt] );
		}
		return work_cids;
	}
	/// <summary>
	/// Rebuilds the player's corps id list and all three rows. The last piece of each split string
	/// is never parsed, so every row gets one slot fewer than its piece count. For example,
	/// "12,0,34," splits into four pieces and yields the row 12, 0, 34. Row 0's length then becomes
	/// GetCorpsReleaseMax.
	/// </summary>
	public static void ParseOnCorps(string[] ids)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().ClearCorpsIds();

		for( int cnt_type = 0; cnt_type < 3; cnt_type++ )
		{
			string[] cids = ids[ cnt_type ].Split( new char[]{ ',' } );
			s_CorpsUserUnitIds[ cnt_type ] = new int[ cids.Length - 1 ];
			for( int cnt_corps = 0; cnt_corps < cids.Length - 1; cnt_corps++ )
			{
				s_CorpsUserUnitIds[ cnt_type ][ cnt_corps ] = int.Parse( cids[cnt_corps] );
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().AddCorpsIdList( s_CorpsUserUnitIds[ cnt_type ][ cnt_corps ] );
			}
		}
	}

	public static UserUnitListData GetUserUnitData( int user_unit_id )
	{
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit( user_unit_id );
	}

	public static List<UserUnitListData> GetUnitList()
	{
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
	}

	/// <summary>
	/// Resolves the row to owned units and sums their costs. Empty or unknown slots resolve to null
	/// and add nothing.
	/// </summary>
	public static int CalcCorpsCost(eCorpsType eType)
	{
		int nSum = 0;
		UserUnitListData[] unit_list = GetUserUnitDataCorps( eType );
		nSum = GetCorpsCost( unit_list );
		return nSum;
	}

	public static int GetCorpsCost( UserUnitListData[] unit_list )
	{
		int nSum = 0;
		for( int cnt = 0; cnt < unit_list.Length; cnt++ )
		{
			if (unit_list[cnt] != null)
			{
				nSum += unit_list[cnt].Cost;
			}
		}
		return nSum;
	}

	/// <summary>
	/// Returns a new array with one entry per slot. An entry is null where the slot is empty or the
	/// id is not an owned unit.
	/// </summary>
	public static UserUnitListData[] GetUserUnitDataCorps(eCorpsType eType)
	{
		UserUnitListData[] unit_list = new UserUnitListData[ GetCorpsReleaseMax() ];
		for( int cnt = 0; cnt < GetCorpsReleaseMax(); cnt++ )
		{
			unit_list[ cnt ] = GetUserUnitData( s_CorpsUserUnitIds[ (int)eType ][ cnt ] );
		}
		return unit_list;
	}
	/// <summary>
	/// Does the same for an id string read by ParseOnCorp; the string is parsed again for every
	/// slot.
	/// </summary>
	public static UserUnitListData[] GetUserUnitDataCorps(string unit_ids)
	{
		UserUnitListData[] unit_list = new UserUnitListData[GetCorpsReleaseMax()];
		for( int cnt = 0; cnt < GetCorpsReleaseMax(); cnt++ )
		{
			unit_list[ cnt ] = GetUserUnitData( ParseOnCorp( unit_ids )[ cnt ] );
		}
		return unit_list;
	}

	/// <summary>
	/// Returns the live row array, so writes by the caller change the formation itself.
	/// </summary>
	public static int[] GetUserUnitIdToCorps(eCorpsType eType)
	{
		return s_CorpsUserUnitIds[(int)eType];
	}

	/// <summary>
	/// Zeroes every slot in place and keeps the row lengths.
	/// </summary>
	public static void AllClearUnitId()
	{
		for (int cnt_arr = 0; cnt_arr < 3; cnt_arr++)
		{
			for (int cnt_corps = 0; cnt_corps < GetCorpsReleaseMax(); cnt_corps++)
			{
				s_CorpsUserUnitIds[cnt_arr][cnt_corps] = 0;
			}
		}
	}

	/// <summary>
	/// Negative ids are stored as 0, the empty-slot marker.
	/// </summary>
	public static void SetUserUnitId(eCorpsType eType, int index, int user_unit_id)
	{
		s_CorpsUserUnitIds[(int)eType][index] = (user_unit_id < 0) ? 0 : user_unit_id;
	}

	/// <summary>
	/// Searches only the slots the player has unlocked (GetCorpsMax), which may be fewer than the
	/// row length. Returns -1 when every unlocked slot is filled.
	/// </summary>
	public static int GetUserUnitEmptyIndex(eCorpsType eType)
	{
		for (int i = 0; i < GetCorpsMax(); ++i)
		{
			if (s_CorpsUserUnitIds[(int)eType][i] == 0)
			{
				return i;
			}
		}

		return -1;
	}
	public static void SetUserUnitIdToCorpsHp(int index, int user_unit_id){ SetUserUnitId(eCorpsType.Hp, index, user_unit_id); }
	/// <summary>
	/// The hard-coded row indexes 0, 1 and 2 in these accessors are the Hp, Atk and Def values of
	/// eCorpsType.
	/// </summary>
	public static int GetUserUnitIdToCorpsHp(int index)			{ return s_CorpsUserUnitIds[0][index]; }
	
	//HPの総和
	public static int GetTotalCorpsHp()
	{
		// Adds each placed unit's HP, with both core options counted; null slots are skipped. The
		// Atk and Def totals below work the same way.
		int hp_sum = 0;

		UserUnitListData[] unit_list = GetUserUnitDataCorps(eCorpsType.Hp);
		for (int cnt = 0; cnt < unit_list.Length; cnt++)
		{
			if (unit_list[cnt] != null)
			{
				hp_sum += unit_list[cnt].GetStatus(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both);
			}
		}
		return hp_sum;
	}

	/// <summary>
	/// The allowed cost is the guild's base corps cost plus the player's bonus for that row. Guild
	/// data must be loaded.
	/// </summary>
	public static int GetCorpsMaxUseCost(eCorpsType type)
	{
		int max_cost = s_GuildData.m_nCorpsCost;
		switch (type)
		{
			case eCorpsType.Hp:
				max_cost += SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CorpsMaxCostHp;
				break;
			case eCorpsType.Atk:
				max_cost += SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CorpsMaxCostAtk;
				break;
			case eCorpsType.Def:
				max_cost += SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CorpsMaxCostDef;
				break;
		}
		return max_cost;
	}

	/// <summary>
	/// This is the remaining budget, negative when the row is over. A base of 100 plus a bonus of
	/// 20, with 90 used, leaves 30.
	/// </summary>
	public static int GetCorpsUseCost(eCorpsType type)
	{
		return (GetCorpsMaxUseCost(type) - CalcCorpsCost(type));
	}

	/// <summary>
	/// Counts the unlocked slots that hold 0 or less.
	/// </summary>
	public static int GetCorpsEmptySlotNum(eCorpsType type)
	{
		int num = 0;
		// コストが付いているのでコスト化するとややこしくなるため、枠数を数ます。

		for (int corpsCount = 0; corpsCount < GetCorpsMax(); ++corpsCount)
		{
			// 設定されていない状態の場合は、空として数ます
			if (s_CorpsUserUnitIds[(int)type][corpsCount] <= 0)
			{
				++num;
			}
		}

		return num;
	}
	
	public static void SetUserUnitIdToCorpsAtk(int index, int user_unit_id){ SetUserUnitId(eCorpsType.Atk, index, user_unit_id); }
	public static int GetUserUnitIdToCorpsAtk(int index)		{ return s_CorpsUserUnitIds[1][index]; }
	//ATKの総和
	public static int GetTotalCorpsAtk()
	{
		int atk_sum = 0;

		UserUnitListData[] unit_list = GetUserUnitDataCorps(eCorpsType.Atk);
		for (int cnt = 0; cnt < unit_list.Length; cnt++)
		{
			if (unit_list[cnt] != null)
			{
				atk_sum += unit_list[cnt].GetStatus(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both);
			}
		}
		return atk_sum;
	}

	public static void SetUserUnitIdToCorpsDef(int index, int user_unit_id){ SetUserUnitId(eCorpsType.Def, index, user_unit_id); }
	public static int GetUserUnitIdToCorpsDef(int index)		{ return s_CorpsUserUnitIds[2][index]; }
	//DEFの総和
	public static int GetTotalCorpsDef()
	{
		int def_sum = 0;

		UserUnitListData[] unit_list = GetUserUnitDataCorps(eCorpsType.Def);
		for (int cnt = 0; cnt < unit_list.Length; cnt++)
		{
			if (unit_list[cnt] != null)
			{
				def_sum += unit_list[cnt].GetStatus(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both);
			}
		}
		return def_sum;
	}

	//回復の総和
	public static int GetTotalCorpsCure()
	{
		// Unlike the per-row totals, recovery is summed across all three rows.
		int cure_sum = 0;

		for (int i = 0; i < 3; i++)
		{
			UserUnitListData[] unit_list = GetUserUnitDataCorps((eCorpsType)i);
			for (int cnt = 0; cnt < unit_list.Length; cnt++)
			{
				if (unit_list[cnt] != null)
				{
					cure_sum += unit_list[cnt].GetStatus(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both);
				}
			}
		}
		return cure_sum;
	}


	//Hp陣形コストの総和
	public static int GetHpCorpsCost()
	{
		return CalcCorpsCost(eCorpsType.Hp);
	}
	//Atk陣形コストの総和
	public static int GetAtkCorpsCost()
	{
		return CalcCorpsCost(eCorpsType.Atk);
	}
	//Def陣形コストの総和
	public static int GetDefCorpsCost()
	{
		return CalcCorpsCost(eCorpsType.Def);
	}
	//A,H,D陣形コストの総和
	public static int GetTotalCorpsCost()
	{
		return (GetHpCorpsCost() + GetAtkCorpsCost() + GetDefCorpsCost());
	}
	
	/// <summary>
	/// Counts the filled slots across the whole row length, including slots past the player's
	/// unlocked count.
	/// </summary>
	public static int GetSetCorpsCount(eCorpsType eType)
	{
		int setCorpsCount = 0;
		for (int index = 0; index < GetCorpsReleaseMax(); ++index)
		{
			if (s_CorpsUserUnitIds[(int)eType][index] > 0)
			{
				setCorpsCount++;
			}
		}

		return setCorpsCount;
	}
	//陣形した数
	public static int GetUseCorpsNum()
	{
		int use_num = 0;
		for (int i = 0; i < 3; ++i)
		{
			for (int j = 0; j < GetCorpsReleaseMax(); ++j)
			{
				if (s_CorpsUserUnitIds[i][j] > 0)
				{
					use_num++;
				}
			}
		}

		return use_num;
	}

    //設定上限数
    public static int GetCorpsMax()
    {
        return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserMaxCorps;
    }
    //設定解放最大数
    public static int GetCorpsReleaseMax()
    {
        // Until ParseOnCorps builds the rows, this falls back to CORPS_NUM. After that, the loops
        // use row 0's length for all three rows.
        if (s_CorpsUserUnitIds[0] == null) { return CORPS_NUM; }
        return s_CorpsUserUnitIds[0].Length;
    }
    //アルセ設定上限数
    public static int GetSetArceMax()
    {
        return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CorpsMaxLeaders;
    }

    //アルセ設定数
    public static int GetSetArceNum()
    {
        return s_GuildCorpsData.GetSettingArceUnitList().Count;
    }
	
	//アルセ加算パラメータ
	public static int GetArcePlusTotalParam(GuildDataManager.eCorpsType type)
	{
		// For each slot in the row, adds the bonus of the leader whose user unit id matches. At
		// most one leader is counted per slot.
		List<UserUnitListData> arce_list = s_GuildCorpsData.GetSettingArceUnitList();
		int param = 0;
		foreach (int corps_data in s_CorpsUserUnitIds[(int)type])
		{
			foreach (UserUnitListData target_arce_list in arce_list)
			{
				if (corps_data == target_arce_list.UserUnitId)
				{
					param += GetArcePlusParam(target_arce_list, type);
					break;
				}
			}
		}
		return param;
	}

	/// <summary>
	/// Reads the base rate and the decay rate from text. A value is read again whenever it is
	/// stored as 0 or below, which is also what a failed parse leaves. The factor is rate ×
	/// decay^n, with the power cut to six decimals and the product rounded up to three decimals; n
	/// comes from GetSettingArceUnitNum. The status is multiplied by the factor and rounded up.
	/// With rate 0.5, decay 0.5 and n = 2, the power is 0.25 and the factor 0.125, so HP 1000 gives
	/// 125.
	/// </summary>
	public static int GetArcePlusParam(UserUnitListData unit_data, eCorpsType type)
	{
		//通常のアルセ加算処理
		if (s_fArcePlusParamRate <= 0.0f)
		{
			string plus_rate = TextGetter.Get("Guild_CorpsOrganization_ArcePlusParamRate");
			if(float.TryParse(plus_rate, out s_fArcePlusParamRate))
			{;}
		}
		if (s_fArcePlusParamRateDown <= 0.0f)
		{
			string plus_rate_down = TextGetter.Get("Guild_CorpsOrganization_ArcePlusParamRateDown");
			if(float.TryParse(plus_rate_down, out s_fArcePlusParamRateDown))
			{;}
		}
		switch (type)
		{
			case eCorpsType.Hp:
				float r0 = (float)(Math.Ceiling((s_fArcePlusParamRate * (Math.Floor( Math.Pow(s_fArcePlusParamRateDown, s_GuildCorpsData.GetSettingArceUnitNum(eCorpsType.Hp, unit_data.UserUnitId)) * 1000000)/1000000)) * 1000)/1000);
				return (int)Math.Ceiling(unit_data.GetStatus(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both) * r0);
			case eCorpsType.Atk:
				float r1 = (float)(Math.Ceiling((s_fArcePlusParamRate * (Math.Floor( Math.Pow(s_fArcePlusParamRateDown, s_GuildCorpsData.GetSettingArceUnitNum(eCorpsType.Atk, unit_data.UserUnitId)) * 1000000)/1000000)) * 1000)/1000);
				return (int)Math.Ceiling(unit_data.GetStatus(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both) * r1);
			case eCorpsType.Def:
				float r2 = (float)(Math.Ceiling((s_fArcePlusParamRate * (Math.Floor( Math.Pow(s_fArcePlusParamRateDown, s_GuildCorpsData.GetSettingArceUnitNum(eCorpsType.Def, unit_data.UserUnitId)) * 1000000)/1000000)) * 1000)/1000);
				return (int)Math.Ceiling(unit_data.GetStatus(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both) * r2);
		}
		return 0;
	}

	//使用している前衛を取得
	public static List<UserUnitListData> GetUseArcanaUnitList()
	{
		// Collects, row by row, the placed units that have an arcana master entry, then sorts them
		// by master sort_no in ascending order.
		List<UserUnitListData> arcanaList = new List<UserUnitListData>();

		for (int i = 0; i < 3; ++i)
		{
			foreach (UserUnitListData unitData in GetUserUnitDataCorps((eCorpsType)i))
			{
				if (unitData == null || !MasterBase<MasterArcana, MasterArcana.Data>.ContainsKey(unitData.MstArcanaId.ToString())) continue;

				arcanaList.Add(unitData);
			}
		}

		// sort_no順に並び変え
		arcanaList.Sort((a, b) =>
			{
				MasterArcana.Data masterData1 = MasterBase<MasterArcana, MasterArcana.Data>.Get(a.MstArcanaId.ToString());
				MasterArcana.Data masterData2 = MasterBase<MasterArcana, MasterArcana.Data>.Get(b.MstArcanaId.ToString());
				return (int)masterData1.sort_no - (int)masterData2.sort_no;
			});

		return arcanaList;
	}

	/// <summary>
	/// Counts placed units per shot type code, then overwrites slot 0 of the counts with the
	/// highest count. It returns the single code after 0 that reaches that count, or 0 when two
	/// codes tie. With two code-1 units and five code-2 units, slot 0 becomes 5 and code 2 is
	/// returned; three each of codes 1 and 3 give 0. Every placed id must resolve to an owned unit.
	/// </summary>
	public static OokamiConst.eUnitType GetCorpsSettingInfo(ref int[] attribute_counts)
	{
		attribute_counts = new int[(int)OokamiConst.eUnitType.Num];

		for (int type = 0; type < 3; type++)
		{
			int[] unit_ids = GetUserUnitIdToCorps((eCorpsType)type);
			for (int idx = 0; idx < unit_ids.Length; idx++)
			{
				if (0 >= unit_ids[idx])
				{
					continue;
				}

				UserUnitListData data = GetUserUnitData(unit_ids[idx]);
				MasterUnit.MasterUnitData unit_data = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get("" + data.UnitId);
				attribute_counts[unit_data.unit_shot_type_cd]++;

			}
		}

		for (int idx = 0; idx < (int)OokamiConst.eUnitType.Num; idx++)
		{
			if (attribute_counts[idx] > attribute_counts[0])
			{
				attribute_counts[0] = attribute_counts[idx];
			}
		}

		int max_type = 0;
		for (int after_index = (max_type + 1); after_index < (int)OokamiConst.eUnitType.Num; after_index++)//１っから判定開始
		{
			int max_ = attribute_counts[0];
			if (max_type != 0 && max_ == attribute_counts[after_index])
			{
				max_type = 0;
				break;
			}
			else if (max_ == attribute_counts[after_index])
			{
				max_type = after_index;
			}
		}
		return (OokamiConst.eUnitType)max_type;
	}

	/// <summary>
	/// Totals over budget are wrapped in NGUI color tags: 130 against 120 gives
	/// [ff0000]130[-]/[ffffff]120, while 90 gives 90/120.
	/// </summary>
	public static string GetCorpsCostText(eCorpsType type)
	{
		int sum_corps_cost = CalcCorpsCost(type);
		int max_corps_cost = GetCorpsMaxUseCost(type);

		return (sum_corps_cost > max_corps_cost) ? "[ff0000]" + sum_corps_cost + "[-]/[ffffff]" + max_corps_cost : sum_corps_cost + "/" + max_corps_cost;
	}

	public static string GetCorpsCostText(int now_cost, eCorpsType type)
	{
		int max_corps_cost = GetCorpsMaxUseCost(type);

		return (now_cost > max_corps_cost) ? "[ff0000]" + now_cost + "[-]/[ffffff]" + max_corps_cost : now_cost + "/" + max_corps_cost;
	}

	//コストが不足していないか確認
	public static bool IsCorpsCostOver(eCorpsType type, int user_unit_id, bool isShowErrorPopup = true)
	{
		// An unknown id is never over budget. Otherwise the unit is rejected when its cost exceeds
		// the row's remaining budget, with an error popup unless isShowErrorPopup is false.
		UserUnitListData unitData = GetUserUnitData(user_unit_id);

		if( unitData == null ) return false;
		if (GetCorpsUseCost(type) < unitData.Cost)
		{
			if (isShowErrorPopup)
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_CorpsCost_Max"), TextGetter.Get("Guild_CorpsCost_Over"));
			}
			return true;
		}
		return false;
	}

	//陣形テキストAtk、Hp、Def
	public static string GetCorpNameText( eCorpsType type )
	{
		switch( type )
		{
			case eCorpsType.Hp:	return TextGetter.Get( "Guild_CorpName_Hp" );
			case eCorpsType.Atk:	return TextGetter.Get( "Guild_CorpName_Atk" );
			case eCorpsType.Def:	return TextGetter.Get( "Guild_CorpName_Def" );
		}
		return TextGetter.Get( "Guild_CorpName_Hp" );
	}

	/// <summary>
	/// Counts pages of five units. 7 units give page 2. 10 units give 2, or 3 when next_set is
	/// true, because the last page is exactly full. 0 units give 1, since -1/5 truncates to 0.
	/// </summary>
	public static int GetUnitSetNum(int unit_num, bool next_set = true)
	{
		int unlock_rank_page = ((unit_num - 1) / 5) + 1;
		//次のページ分を含むかのフラグ
		if(next_set == true)
		{
			//次のページ分を含める
			if((unit_num % 5) == 0 && unit_num != 0)
			{
				unlock_rank_page++;
			}
		}
		return unlock_rank_page;
	}

	//前衛配置の有無確認コードも使用できるように別々に記述。
	public static bool IsDispArcanaUnsetBalloon()
	{
		// Counts placed units that have an arcana master entry, and collects the placed ids in
		// dict_corps. It then counts how many ids in each of the three set lists are placed. The
		// result is true when fewer are assigned than there are placed arcana units, and at least
		// one list is below its allowed count.
		int user_arcana_num = 0;
		
		Dictionary<int, int> dict_corps = new Dictionary<int, int>();
		for (int type_num = 0; type_num < 3; type_num++)
		{
			int[] unit_id_list = GetUserUnitIdToCorps((eCorpsType)type_num);
			foreach (int user_unit_id in unit_id_list)
			{
				if (user_unit_id <= 0)
				{
					continue;
				}
				dict_corps[user_unit_id] = user_unit_id;
				UserUnitListData user_unit_data = GetUserUnitData(user_unit_id);

				if (MasterBase<MasterArcana, MasterArcana.Data>.ContainsKey(user_unit_data.MstArcanaId.ToString()))
				{
					user_arcana_num++;
				}
			}
		}

		int arcana_num = 0;
		int regular_num = 0;
		int support_num = 0;

		if (s_GuildCorpsData.m_lSetArcanaUnitIds != null)
		{
			for (int index = 0; index < s_GuildCorpsData.m_lSetArcanaUnitIds.Length; index++)
			{
				if(true == dict_corps.ContainsKey(s_GuildCorpsData.m_lSetArcanaUnitIds[index]))
				{
					arcana_num++;
				}
			}
		}

		if (s_GuildCorpsData.m_lRegularSetArcanaUnitIds != null)
		{
			for (int index = 0; index < s_GuildCorpsData.m_lRegularSetArcanaUnitIds.Length; index++)
			{
				if (true == dict_corps.ContainsKey(s_GuildCorpsData.m_lRegularSetArcanaUnitIds[index]))
				{
					regular_num++;
				}
			}
		}

		if (s_GuildCorpsData.m_lSupportSetArcanaUnitIds != null)
		{
			for (int index = 0; index < s_GuildCorpsData.m_lSupportSetArcanaUnitIds.Length; index++)
			{
				if (true == dict_corps.ContainsKey(s_GuildCorpsData.m_lSupportSetArcanaUnitIds[index]))
				{
					support_num++;
				}
			}
		}

		return (((arcana_num + regular_num + support_num) < user_arcana_num) && 
				((arcana_num < s_GuildCorpsData.m_nArcanaCount) ||
				(regular_num < s_GuildCorpsData.m_nRegularArcanaCount) ||
				(support_num < s_GuildCorpsData.m_nSupportArcanaCount))) ? true : false;
	}

	/// <summary>
	/// Maps the stored shot type codes 1–4 to the matching unit type; any other code gives None.
	/// </summary>
	public static OokamiConst.eUnitType GetUnitType()
	{

		switch (s_GuildCorpsData.m_nUnitShotType)
		{
			case 0:
				return OokamiConst.eUnitType.None;
			case 1:
				return OokamiConst.eUnitType.Strike;
			case 2:
				return OokamiConst.eUnitType.Technical;
			case 3:
				return OokamiConst.eUnitType.Range;
			case 4:
				return OokamiConst.eUnitType.Heal;
		}
		return OokamiConst.eUnitType.None;
	}

	/// <summary>
	/// Uses the same mapping for a preset; a missing preset gives None.
	/// </summary>
	public static OokamiConst.eUnitType GetPresetUnitType(int preset_num)
	{
		if(GetGuildCorpsPresetList().GetGuildCorpsData(preset_num) != null)
		{
			switch (GetGuildCorpsPresetList().GetGuildCorpsData(preset_num).m_nUnitShotType)
			{
				case 0:
					return OokamiConst.eUnitType.None;
				case 1:
					return OokamiConst.eUnitType.Strike;
				case 2:
					return OokamiConst.eUnitType.Technical;
				case 3:
					return OokamiConst.eUnitType.Range;
				case 4:
					return OokamiConst.eUnitType.Heal;
			}
		}else
		{
			return OokamiConst.eUnitType.None;
			switch (GetGuildCorpsPresetList().GetGuildCorpsData(preset_num).m_nUnitShotType)
			{
				case 0:
					return OokamiConst.eUnitType.None;
				case 1:
					return OokamiConst.eUnitType.Strike;
				case 2:
					return OokamiConst.eUnitType.Technical;
				case 3:
					return OokamiConst.eUnitType.Range;
				case 4:
					return OokamiConst.eUnitType.Heal;
			}
		}
		return OokamiConst.eUnitType.None;
	}

	/// <summary>
	/// Each call returns a new 25-entry array, laid out in the source as five rows of five. The
	/// middle entry, index 12, is false in every pattern. Types without a case get the last
	/// pattern.
	/// </summary>
	public static bool[] GetMoveArea(OokamiConst.eUnitType type)
	{
		switch (type)
		{
			case OokamiConst.eUnitType.Strike:
				return new[]
				{
					false, false, false, false, false, 
					false, false, true, false, false, 
					false, true, false, true, true, 
					false, false, true, false, false, 
					false, false, false, false, false
				};
			case OokamiConst.eUnitType.Heal:
				return new[]
				{
					false, false, true, false, false, 
					false, false, true, false, false, 
					false, true, false, true, false, 
					false, false, true, false, false, 
					false, false, true, false, false
				};
			case OokamiConst.eUnitType.Technical:
				return new[]
				{
					false, false, false, false, false, 
					false, true, false, false, true, 
					false, false, false, true, false, 
					false, true, false, false, true, 
					false, false, false, false, false
				};
			case OokamiConst.eUnitType.Range:
				return new[]
				{
					false, false, false, false, false, 
					false, true, false, true, false, 
					false, false, false, true, false, 
					false, true, false, true, false, 
					false, false, false, false, false
				};
		}

		return new[]
		{
			false, false, false, false, false, 
			false, false, true, false, false, 
			false, true, false, true, false, 
			false, false, true, false, false, 
			false, false, false, false, false
		};
	}

	private static int s_GuildBattleStatusCd;
	public static int GetGuildBattleStatusCd() { return s_GuildBattleStatusCd; }
	public static void SetGuildBattleStatusCd(int cd) { s_GuildBattleStatusCd = cd; }

	/// <summary>
	/// Each check is an inclusive range on the raw status code; the schedule check matches only
	/// None.
	/// </summary>
	public static bool IsBattleStatusSchedule()
	{
		return CheckBattleStatus(GuildBattleConst.eBattleStatusCd.None, GuildBattleConst.eBattleStatusCd.None);
	}

	public static bool IsBattleStatusBattle()
	{
		return CheckBattleStatus(GuildBattleConst.eBattleStatusCd.StartPrior, GuildBattleConst.eBattleStatusCd.BattleCheckEnd);
	}

	public static bool IsBattleStatusFinish()
	{
		return CheckBattleStatus(GuildBattleConst.eBattleStatusCd.BattleEndCalc, GuildBattleConst.eBattleStatusCd.BattleEndCalcEnd);
	}

	/// <summary>
	/// True from BattleEndCalcEnd onward, including any later codes.
	/// </summary>
	public static bool IsBattleStatusFinishCalcEnd()
	{
		if ((int)GuildBattleConst.eBattleStatusCd.BattleEndCalcEnd <= GetGuildBattleStatusCd())
		{
			return true;
		}
		return false;
	}

	private static bool CheckBattleStatus(GuildBattleConst.eBattleStatusCd start, GuildBattleConst.eBattleStatusCd end)
	{
		if (((int)start <= s_GuildBattleStatusCd) && ((int)end >= s_GuildBattleStatusCd))
		{
			return true;
		}
		return false;
	}

	private static int s_GuildBattleRoomId;
	/// <summary>
	/// ギルドバトルのルームId
	/// </summary>
	public static int GetGuildBattleRoomId()
	{
		return s_GuildBattleRoomId;
	}

	public static void SetGuildBattleRoomId(int nId)
	{
		s_GuildBattleRoomId = nId;
	}

	/// <summary>
	/// ギルドID
	/// </summary>
	public static long GetGuildId()
	{
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildId();
	}

	/// <summary>
	/// バトルタイミング取得
	/// </summary>
	public static eBattleTiming GetBattleTiming(MatchingData match)
	{
		// Regular, BattleEnd and BattleEndCalc still count as matching until the server time
		// reaches start_date. A status with no case gives After when its value is at or past
		// BattleEndCalcEnd, and Before otherwise.
		switch (match.status)
		{
			case GuildBattleConst.eMatchingStatus.None:
				return eBattleTiming.Before;
			case GuildBattleConst.eMatchingStatus.Position:
				return eBattleTiming.Matching;
			case GuildBattleConst.eMatchingStatus.Regular:
			case GuildBattleConst.eMatchingStatus.BattleEnd:
			case GuildBattleConst.eMatchingStatus.BattleEndCalc:
				DateTime time = NetworkAPI.GetServerTime();
				if (time.CompareTo(match.start_date) < 0)
				{
					return eBattleTiming.Matching;
				}
				return eBattleTiming.Now;
			case GuildBattleConst.eMatchingStatus.BattleEndCalcEnd:
			case GuildBattleConst.eMatchingStatus.RemunerateStart:
			case GuildBattleConst.eMatchingStatus.RemunerateEnd:
				return eBattleTiming.After;
		}

		if((int)match.status >= (int)GuildBattleConst.eMatchingStatus.BattleEndCalcEnd)
		{
			//集計が終わっていたら「開催後」
			return eBattleTiming.After;
		}

		return GuildDataManager.eBattleTiming.Before;
	}

	/// <summary>
	/// 交戦名表記用スプライト名
	/// </summary>
	public static string GetBattleKindSpriteName(MatchingData match)
	{
		// Normal battles and tournament qualification share the first sprite, which is also the
		// fallback for unlisted kinds.
		switch (match.battle_kind)
		{
			case GuildBattleConst.eBattleKind.Normal:
			case GuildBattleConst.eBattleKind.TournamentQualFication:
				return "guildbattleresult_other_battle01";
			case GuildBattleConst.eBattleKind.Ranking:
				return "guildbattleresult_other_battle02";
			case GuildBattleConst.eBattleKind.ExBattle:
				return "guildbattleresult_other_battle04";
			case GuildBattleConst.eBattleKind.Rate:
				return "guildbattleresult_other_battle03";
			case GuildBattleConst.eBattleKind.Battlefield:
				return "guildbattleresult_other_battle05";
			case GuildBattleConst.eBattleKind.TournamentMain:
				return "guildbattleresult_other_battle06";
			case GuildBattleConst.eBattleKind.Watching:
				return "guildbattleresult_other_battle07";
		}
		return "guildbattleresult_other_battle01";
	}

	/// <summary>
	/// True for the master or a sub master.
	/// </summary>
	public static bool IsJoinProcessAuthoritative()
	{
		bool master_auth = true;
		return (IsMaster() || (IsSubMaster() == master_auth));
	}

	public static bool IsMaster(){ return (GetGuildState() == eGuildState.Master); }
	public static bool IsSubMaster(){ return (GetGuildState() == eGuildState.SubMaster); }
	public static bool IsMember(){ return (GetGuildState() == eGuildState.Member); }
	public static bool IsNonMember() { return (GetGuildState() == eGuildState.None); }

	public static int GetSubMasterNum()
	{
		List<GuildMemberData> member = GetGuildMemberDataList();
		int submaster_num = 0;

		if( member != null )
		{
			for( int cnt = 0; cnt < member.Count; cnt++ )
			{
				GuildMemberData data = member[cnt];
				if( data.m_nGuildMemberCd == 2 )
				{
					submaster_num++;
				}
			}
		}

		return submaster_num;
	}

	/// <summary>
	/// Allows at most four sub masters; members with code 2 are counted as sub masters.
	/// </summary>
	public static bool IsAssignSubMasterEnabled()
	{
		int submaster_max = 4;
		int submaster_count = GetSubMasterNum();
		return submaster_count < submaster_max;
	}

	public static string[] GetGuildPolicyTexts()
	{
		return new string[]
		{
			TextGetter.Get("Guild_Policy_Text_Happily"),
			TextGetter.Get("Guild_Policy_Text_Every_Day_Diligently"),
			TextGetter.Get("Guild_Policy_Text_Mypace"),
			TextGetter.Get("Guild_Policy_Text_Event_Participation"),
			TextGetter.Get("Guild_Policy_Text_GuildBattle_Participation"),
			TextGetter.Get("Guild_Policy_Text_Strongest")
		};
	}

	/// <summary>
	/// Swaps codes 5 and 6, then turns the 1-based code into an array index. Code 5 reads the sixth
	/// text, code 6 the fifth, and code 1 the first.
	/// </summary>
	public static string GetGuildPolicyText(int nIdx)
	{
		nIdx = ChangePolicyCd(nIdx);
		nIdx -= 1;
		string[] texts = GetGuildPolicyTexts();
		return texts[nIdx];
	}

	//ギルドの方針とユーザが希望する方針のコードが異なるので、使い分けが必要になった時用
	public static int ChangePolicyCd(int nIdx)
	{
		//方針コードが逆になっていたので、ここで対応。
		switch(nIdx)
		{
		case 6: nIdx = 5;
			break;
		case 5: nIdx = 6;
			break;
		}
		return nIdx;
	}

	public static string[] GetUserHopePolicyTexts()
	{
		return new string[] 
		{
			TextGetter.Get("User_HopePolicy_Text_Happily"),
			TextGetter.Get("User_HopePolicy_Text_Every_Day_Diligently"),
			TextGetter.Get("User_HopePolicy_Text_Mypace"),
			TextGetter.Get("User_HopePolicy_Text_Event_Participation"),
			TextGetter.Get("User_HopePolicy_Text_GuildBattle_Participation"),
			TextGetter.Get("User_HopePolicy_Text_Strongest")
		};
	}

	/// <summary>
	/// Code 9 returns the no-policy text at once. Other codes go through the same swap and 1-based
	/// indexing as in GetGuildPolicyText.
	/// </summary>
	public static string GetUserHopePolicyText(int nIdx)
	{
		//希望者の方針コード９は方針なしを意味するので、特別対応
		if(9 == nIdx)
		{
			return TextGetter.Get("User_HopePolicy_Text_None");
		}

		//ギルドの方針とユーザが希望する方針のコードが異なるので、使い分けが必要になった時用
		nIdx = ChangePolicyCd(nIdx);
		nIdx -= 1;
		string[] texts = GetUserHopePolicyTexts();
		return texts[nIdx];
	}

	public static string[] GetGuildJoinProcessTexts()
	{
		return new string[]
		{
			TextGetter.Get("Guild_Join_Process_Text_Manual"),
			TextGetter.Get("Guild_Join_Process_Text_Auto")
		};
	}

	/// <summary>
	/// Codes 1 and 2 both show the manual text, code 3 the automatic text, and any other code an
	/// empty string.
	/// </summary>
	public static string GetGuildJoinProcessText(int nIdx)
	{
		//手動加入がサーバ上に存在しない可能性があるので、加入基準での表示になっている。
		string[] texts = GetGuildJoinProcessTexts();
		if(nIdx == LEADER_JOIN_CD || nIdx == MAUNUAL_JOIN_CD){ return texts[0]; }
		else if(nIdx == AUTO_JOIN_CD){ return texts[1]; }
		return string.Empty;
	}

	/// <summary>
	/// List index 0 maps to the manual code and index 1 to the automatic code; other values pass
	/// through unchanged.
	/// </summary>
	public static int ConvertToJoinProcessIdxToCd(int nIdx)
	{
		//スクロールリストのidxを加入基準の数値に変換する。
		if(0 == nIdx){ return MAUNUAL_JOIN_CD; }
		else if(1 == nIdx){ return AUTO_JOIN_CD; }
		return nIdx;
	}

	/// <summary>
	/// Reverses ConvertToJoinProcessIdxToCd, with the leader code also landing on index 0. Unknown
	/// codes give -1.
	/// </summary>
	public static int ConvertToJoinProcessCdToIdx(int join_process_cd)
	{
		//加入基準コードをスクロールリストのidxとして使いたい場合に使用する関数。
		if(AUTO_JOIN_CD == join_process_cd){ return 1; }
		if(LEADER_JOIN_CD == join_process_cd || MAUNUAL_JOIN_CD == join_process_cd)
		{
			return 0;
		}
		return -1;
	}

	public static bool IsJoinProcessAuto(int nJoinProcessCd)
	{
		if(nJoinProcessCd == AUTO_JOIN_CD){ return true; }
		return false;
	}

	public static string[] GetGuildLvLimit()
	{
		return new string[]
		{
			TextGetter.Get("Guild_LvLimit_Text_everybody_welcome"),   //誰でも歓迎!
			TextGetter.Get("Guild_LvLimit_Text_Beginner_OK"),		  //初心者OK
			TextGetter.Get("Guild_LvLimit_Text_Intermediate_Welcome"),//中級者歓迎
			TextGetter.Get("Guild_LvLimit_Text_Advanced_Motomemu"),    //上級者求む
			TextGetter.Get("Guild_LvLimit_Text_Crock_Limited")     //カンストのみ
		};
	}

	/// <summary>
	/// Maps a list index to its level-limit code in GetGuildLvLimit order: index 0 gives 9 and
	/// index 3 gives 2. Indexes outside 0–4 throw.
	/// </summary>
	public static int GetGuildLvLimitCd(int idx)
	{
		int[] levellimit =
		{
			9, 0, 1, 2, 3
		};
		return levellimit[idx];
	}

	/// <summary>
	/// Looks up the list index for a code: code 2 gives 3 and code 9 gives 0. Unknown codes also
	/// give 0, the first text.
	/// </summary>
	public static int GetGuildLvLimitTextCd(int idx)
	{
		int[] levellimit =
		{
			9, 0, 1, 2, 3
		};
		for (int i = 0; i < levellimit.Length; i++)
		{
			if (levellimit[i] == idx)
			{
				return i;
			}
		}
		return 0;
	}

	public static string GetGuildLvLimitText(int nIdx)
	{
		string[] texts = GetGuildLvLimit();
		int textIdx = GetGuildLvLimitTextCd(nIdx);
		return texts[textIdx];
	}

	/// <summary>
	/// Codes 1 to 3 pick their own text key; any other code uses the Cd0 key.
	/// </summary>
	public static string GetGuildMemberText(int nCode)
	{
		return TextGetter.Get("Guild_Member_Text_Cd" + ((1 <= nCode && nCode <= 3) ? nCode : 0));
	}

	/// <summary>
	/// A coroutine that uses nResult as a wait flag: -1 while a popup or an API call is pending,
	/// then 0 or 1. Declining the confirmation ends it without calling callback. A failed join
	/// calls callback at once with the API object. A successful join shows a result popup and calls
	/// callback when that popup's button is pressed.
	/// </summary>
	public static IEnumerator CallApiGuildJoinMemberCoroutine(long trn_guild_id, string strGuildName, int nJoinProcessCd, Action<NetworkAPI_Base> callback)
	{

		string message = (IsJoinProcessAuto(nJoinProcessCd)) ? TextGetter.Get("Guild_MembershipOk") : TextGetter.Get("Guild_MembershipRequestOk");
		string leaveMessage = string.Empty;

		//自動加入でギルド所属中の場合は離脱メッセージを表示
		if(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsBelongGuild() && nJoinProcessCd == AUTO_JOIN_CD)
		{
			leaveMessage = TextGetter.Get("Guild_MemberJoin_Desc_FromLeave");
		}

		int nResult = -1;
		// The Yes and No delegates set nResult to 1 or 0, and the loop below yields once per frame
		// until one of them has run.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_MembershipRequest"), leaveMessage + string.Format(TextGetter.Get("Guild_MembershipRequestCheck"), strGuildName, message)
			, delegate()
			{
				nResult = 1;
				return true;
			}
			, delegate()
			{
				nResult = 0;
				return true;
			});
		while (nResult == -1)
		{
			yield return null;
		}

		if (nResult == 0)
		{
			yield break;
		}

		//加入申請回答
		nResult = -1;
		// nResult was reset to -1 just before this, so the loop below waits for this call's own
		// callback.
		NetworkAPI_GuildJoinMember api_join = new NetworkAPI_GuildJoinMember();
		api_join.Run(trn_guild_id, delegate(NetworkAPI_Base api_base)
		{
			if (api_base.IsError())
			{
				nResult = 0;
				return;
			}
			nResult = 1;
		});
		while (nResult == -1)
		{
			yield return null;
		}
		if (nResult == 0)
		{
			if (callback != null)
			{
				callback( api_join );
			}
			yield break;
		}

		// 自己情報が変更する可能性があるので情報を取得して、マイページに合わせる
		if( api_join.IsEnlistmentCompleted() )
		{
			// When the server enlisted the player at once, the guild info is fetched again before
			// the result popup, and the coroutine waits for that call to finish.
			nResult = -1;
			// メニュー画面と整合性を高めるためにAPIをもう一つ投げる
			NetworkAPI_GuildInfo guild_info = new NetworkAPI_GuildInfo();
			guild_info.Run( delegate( NetworkAPI_Base api_base )
			{
				if( api_base.IsError() )
				{
					nResult = 0;
				}
				nResult = 1;
			} );
			while( nResult == -1 )
			{
				yield return null;
			}
			if( nResult == 0 )
			{
				yield break;
			}
		}

		string guild_name = "「" + strGuildName + "」";
		// The wording depends on whether the player was enlisted at once or only a join request
		// was recorded.
		string str_result_info = api_join.IsEnlistmentCompleted() ? TextGetter.Get( "Guild_MemberJoined" ) : TextGetter.Get( "Guild_MemberJoinRequested" );
		//成功ポップアップ
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_MembershipRequest"), guild_name + str_result_info, 
			delegate()
			{

				if (callback != null)
				{
					callback( api_join );
				}
				return true;
			}, null);
	}

	//チャット欄からスタンプコードを解釈する
	public static int OnParseChatStampId(string chat_message)
	{
		//タグが存在しているかを判定
		if (chat_message.IndexOf(CONST_STAMP_TAG) >= 0)
		{
			//スタンプIDを取り出す
			int sub_body = CONST_STAMP_TAG.Length;
			// Takes everything after the tag's length as the id, so the tag is treated as the
			// message prefix: "[STAMP_CD]1203" gives 1203. A message without the tag, or with text
			// that is not a whole integer, gives -1.
			string chat_id_str = chat_message.Substring(sub_body, chat_message.Length - sub_body);

			int chat_id = 0;
			if (Int32.TryParse(chat_id_str, out chat_id))
			{
				return chat_id;
			}
		}
		return -1;
	}

	//スタンプのスプライト名を取得
	public static string MakeChatStampSpriteName(int stamp_id)
	{
		return MasterStamp.CHAT_STAMP_TAG + stamp_id;
	}

	//スタンプのアトラスを取得
	public static UIAtlas GetChatStampAtlas(int stamp_id)
	{
		// Stamps are grouped into atlases by thousands: stamp 1203 loads the atlas whose key is
		// built from 1.
		return ResourceAtlas.GetAtlas(ResourceAtlas.MakeGuildStampUKey((uint)(stamp_id / 1000)));
	}

	//チャットスタンプダイアログの前回カテゴリ取得
	public static GuildChatStampDialog.eCategory GetChatStampPrevSelectCategory()
	{
		return s_ChatStampDialogInitData.m_eSelectCategory;
	}

	//定型文ダイアログの前回カテゴリ取得
	public static GuildChatStampDialog.eCategory GetChatFixedPhrasePrevSelectCategory()
	{
		return s_ChatFixedPhraseDialogInitData.m_eSelectCategory;
	}

	//チャットスタンプダイアログオープン
	public static void OpenChatStampDialog(GuildChatStampDialog.eCategory category, System.Action<GuildChatStampDialog.ResultData> callback = null)
	{
		//開く直前にカテゴリを設定
		s_ChatStampDialogInitData.m_eSelectCategory = category;

		// The shared init data stores the dialog's result for the next open. callback runs only
		// when the result reports a selection.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildChatStampDialog(
			new DialogCallbackEx((result) =>
				{
					GuildChatStampDialog.ResultData rData = result as GuildChatStampDialog.ResultData;
					s_ChatStampDialogInitData.SetData(rData);

					if (callback != null && rData.IsSelected())
					{
						callback(rData);
					}
					return true;
				}
			), s_ChatStampDialogInitData);
	}

	//定型文ダイアログオープン
	public static void OpenChatFixedPhraseDialog(GuildChatStampDialog.eCategory category, System.Action<GuildChatFixedPhraseDialog.ResultData> callback = null)
	{
		//開く直前にカテゴリを設定
		s_ChatFixedPhraseDialogInitData.m_eSelectCategory = category;

		// Follows the same flow for the fixed-phrase dialog, using its own init data.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildChatFixedPhraseDialog(
			new DialogCallbackEx((result) =>
				{
					GuildChatFixedPhraseDialog.ResultData rData = result as GuildChatFixedPhraseDialog.ResultData;
					s_ChatFixedPhraseDialogInitData.SetData(rData);

					if (callback != null && rData.IsSelected())
					{
						callback(rData);
					}
					return true;
				}
			), s_ChatFixedPhraseDialogInitData);
	}

	//ギルド方針テキストを編集できるか(マスターのみ)
	public static bool IsEditGuildPolicyText()
	{
		// Guild data must be loaded; compares the player's id with the guild's master user id.
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId == GetGuildData().m_nMasterUserId;
	}

	//コメントを行数・文字数で切り詰めて省略記号を付ける
	public static string GuildTextOmit(string comment, int max_size, int max_one_line_size, int max_line_height, int max_last_line_size = 0)
	{
		// Cuts the text to max_size, with the length measured after color codes are removed. It
		// then builds up to max_line_height lines of max_one_line_size characters, ending a line
		// early at a line break. The final line uses max_last_line_size, which defaults to five
		// less than a full line. An ellipsis is added when text was cut or remains. Example: 25
		// plain characters, lines of 10, two lines. Line one takes 10 characters and line two 5;
		// 15 remain from index 10, so the result is 15 characters plus the ellipsis.
		bool is_omit = false;
		string plain_comment = OokamiUtil.GetRemoveString(OokamiUtil.eInputOption.RemoveColorCode, comment);
		if (max_last_line_size == 0)
		{
			max_last_line_size = max_one_line_size - 5;
		}
		if (plain_comment.Length > max_size)
		{
			comment = comment.Substring(0, max_size);
			is_omit = true;
		}

		string result = string.Empty;
		int read_index = 0;
		int line_start_index = 0;
		int line_size = max_one_line_size;
		for (int line = 0; line < max_line_height; line++)
		{
			string line_text;
			// Near the end of the text a line takes whatever remains, and the loop stops once the
			// read position has passed the end.
			if (comment.Length < line_size + read_index)
			{
				if (comment.Length < read_index)
				{
					break;
				}
				line_text = comment.Substring(read_index);
			}
			else
			{
				line_text = comment.Substring(read_index, line_size);
			}
			line_start_index = read_index;

			int new_line_index = line_text.IndexOf(Environment.NewLine);
			if (new_line_index > -1)
			{
				line_text = comment.Substring(read_index, new_line_index);
				// The last line does not get its line break back, so the ellipsis follows it
				// directly.
				if (line != max_line_height - 1)
				{
					line_text += Environment.NewLine;
				}
				read_index += new_line_index + 1;
			}
			else
			{
				read_index += line_size;
			}

			//最終行は省略記号の分だけ短くする
			if (line == max_line_height - 2)
			{
				// Set one pass early so the shorter size applies to the final line.
				line_size = max_last_line_size;
			}
			if (line == max_line_height - 1)
			{
				// The last line counts as cut when it ended at a line break, or when the text from
				// its start is longer than the shortened line size.
				if (new_line_index != -1 || comment.Substring(line_start_index).Length > line_size)
				{
					is_omit = true;
				}
			}
			result += line_text;
		}

		if (is_omit)
		{
			result += "[FFFFFF]……[-]";
		}
		return result;
	}

	public static string GetRateGrade(float guild_rate, Color32 color)
	{
		return NGUIColorFormatUtil.ChangeColorToString(MasterRateRank.GetRateToGradeCd(guild_rate), color);
	}

	public static void SetTrnGuildId(long inTrnGuildID)
	{
		s_trn_guild_id = inTrnGuildID;
	}

	public static long GetTrnGuildId()
	{
		return s_trn_guild_id;
	}

	public static string GetFrontlineCorpsName()
	{
		return s_corpsViewName;
	}

	public static string GetFrontlinesRentalName()
	{
		return s_rentalViewName;
	}

	/// <summary>
	/// Rows of user unit ids for Hp, Atk and Def, indexed by eCorpsType; 0 marks an empty slot. The
	/// rows stay null until ParseOnCorps builds them.
	/// </summary>
	private static int[][] s_CorpsUserUnitIds = new int[3][];

	private static long s_trn_guild_id;

    private static bool s_IsCallApiForGuildInfo = false;

	private static string s_corpsViewName = string.Empty;
	private static string s_rentalViewName = string.Empty;
}
