/*
 * Holds the signed-in player's own account state on top of UserData: currencies, recovering points
 * and their timers, capacity limits, guild and raid status, and the owned units, food, materials,
 * accessories, cores, items, parties and quests, mostly rebuilt from server dictionaries or lists
 * parsed with MiniJSON. Server payloads enter through Init, UpdateUserData, Update and
 * OnUpDateData, which hand each section to its Set...List method; most of those build new lists
 * and lookup dictionaries and swap them in only after every entry parses. Changes to the unit list
 * flow into party refresh and m_PartyIdList, which IsParty, the membership codes and the unit sort
 * and filter code read. Per-screen sort choices, base units, mission times and stamp history
 * persist to a JSON file in the document folder, while friend and partner sort choices and a core
 * backup use PlayerPrefs. Several setters also refresh the header or footer views through the
 * MenuManager and SceneManager singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Linq;

/// <summary>
/// m_UserId and m_UserName belong to the UserData base class; UpdateUserData and UpdataUserName
/// overwrite them here.
/// </summary>
public class MyUserData : UserData {
	// 相手との関係 (friend_type の値)
	public enum FriendType
	{
		None		= 0,	// なし
		Friend		= 1,	// 友達
		Follow		= 2,	// 自分がフォロー
		Follower	= 3,	// 相手がフォロー
	}

	/// <summary>
	/// Values are the sort index passed to GetSortedUnitList and stored per screen; Max is not used
	/// as a count here but selects the plain SortNo order, and any index of -1 or below is turned
	/// into Max.
	/// </summary>
	public enum eUnitSortIndex
	{
		Favorite,
		GotTime,
		bookno,
		Rarity,
		Breed,
		Bullet,
		Level,
		Hp,
		Atk,
		Def,
		Cure,
		Cost,
		InParty,
		InCorps,
		Max
	}

	/// <summary>
	/// Each value is a slot in the bool array returned by FilterIndexArray and read by
	/// GetFilterSortUnitList, and Max gives the array length. Slots are grouped by category, and
	/// the breed and shot-fire slots map to master codes that do not follow declaration order, so
	/// check GetFilterSortUnitList before reordering.
	/// </summary>
	public enum eUnitSortFilterIndex
	{
		BulletStrike,
		BulletTechnical,
		BulletRange,
		BulletHeel,
		RarityUR,
		RaritySR,
		RarityR,
		RarityHN,
		RarityN,
		BreedPeople,
		BreedAngel,
		BreedDevil,
		BreedMechanic,
		BreedAhito,
		BreedSpirit,
		BreedGod,
		ArcanaAttack,
		ArcanaSupport,
		ArcanaBlock,
		ArcanaCure,
		ShotFireGain,
		ShotFireHoming,
		ShotFirePenetoreito,
		ShotFireBomb,
		ShotFireBurst,
		ShotFireRush,
		ShotFireTrident,
		ShotFireShotgun,
		ShotFireBarrettHeel,
		Max
	}

	/// <summary>
	/// Core sort index for GetSortedCoreList; as with units, Max selects SortNo order, and it is
	/// also what GetSortCoreIndex returns for a screen with no saved choice.
	/// </summary>
	public enum eCoreSortIndex
	{
		Favorite,
		GotTime,
		InParty,
		Rarity,
		Skill,
		Hp,
		Atk,
		Def,
		Cure,
		Max
	}

	/// <summary>
	/// IsAchievementIconBadgeDisp treats both Open and Unread as a reason to show the badge; only
	/// None hides it.
	/// </summary>
	public enum eNewAchievement
	{
		None				= 0,			// 0:NEWなし
		Open				= 1,			//     未開放の称号獲得の意
		Unread				= 2,			// 1:NEWあり
	}

	const string CONST_FRIEND_SORT_SAVE_NAME = "select_sort_friend_user";			// 選択中ソート条件保存用名前（フレンド）
	const string CONST_FOLLOW_SORT_SAVE_NAME = "select_sort_follow_user";			// 選択中ソート条件保存用名前（フォロー）
	const string CONST_FOLLOWER_SORT_SAVE_NAME = "select_sort_follower_user";		// 選択中ソート条件保存用名前（フォロワー）

	const string CONST_FRIEND_ASC_SAVE_NAME = "select_sort_friend_user_is_asc";		// 選択順昇順フラグ保存用名前（フレンド）
	const string CONST_FOLLOW_ASC_SAVE_NAME = "select_sort_follow_user_is_asc";		// 選択順昇順フラグ保存用名前（フォロー)
	const string CONST_FOLLOWER_ASC_SAVE_NAME = "select_sort_follower_user_is_asc";	// 選択順昇順フラグ保存用名前（フォロワー)

    /// <summary>
    /// Set by SetInvisibleFlag from the server's invisible_flag; only the exact value 1 makes it
    /// true.
    /// </summary>
    bool                    m_bInvisibleFlg = false;

	private string m_UniqueId;
	private int m_InvitationCode;
	private int m_Level;
	private int m_CurrentDeckNo;
	private int m_CurrentRaidDeckNo;
	private int m_Exp;
	private int m_Coin;
	private int m_PrincessCoin;
	private int m_Bp;
	private int m_Orb;
	private int m_Moon;
	private int m_ActionPt;
	private int m_ActionPtMax;
	private int m_Gbp;
	private int m_GbpMax;
	private int m_GbpHealTime;
	private int m_GbpAllRecoveryTime;
	private int m_SpPt;
	private int m_SppHealTime;
	private int m_SppAllRecoveryTime;
	private int m_UserMaxUnit;
	private int m_UserMaxEnhancement;
	private int m_UserMaxMaterial;
	private int m_UserShotMaxCost;
	private int m_UserWallMaxCost;
	private int m_UserMaxCore;
	private int m_UserLeaderUnitId;
	private int m_UserMaxCorps;
	private int m_CorpsMaxCostHp;
	private int m_CorpsMaxCostAtk;
	private int m_CorpsMaxCostDef;
	private int m_CorpsHp;
	private int m_CorpsAtk;
	private int m_CorpsDef;
	private int m_CorpsCure;
	private int m_MstArcanaId;
	private int m_CorpsMaxLeaders;
	private int m_PotionExp;
	private int m_PotionMaxExp;
	private string m_UserLastLoginDate;
	private string m_UserLastGachaDate;
	private int m_ActionPointTime;
	private int m_ActionAllRecoveryTime;
	private int m_MstAchievementId;
	private eNewAchievement	m_eNewAchievementStatus	= eNewAchievement.None;						// 成果ステータス
	private int m_GatherFlag;
	private int m_ClearMissionCount;
	private int m_UserMaxShot;
	private int m_UserShotNextLv;
	private string m_UserComment;
	private string m_UserAchievementStr;
	private string m_Token;
	private List<UserUnitListData> m_unitList;
	private List<UserFoodData> m_UserFoodList;
	private Dictionary<int, UserFoodData> m_UserFoodDic;
	private string m_strChatStampFaboriteIds;
	private UserUnitListData m_lastSelectedUnitPU;
	private UserUnitListData m_lastSelectedUnitGU;
	private long m_GuildId;
	private int m_GuildMemberCd;
	private string m_GuildRank;
	private string m_GuildName;
	private LoginBonusData m_BaseBonus;
	/// <summary>
	/// Starts as an empty list, so EventLoginBonusList returns a list even before any login bonus
	/// data arrives, unless a caller assigns null.
	/// </summary>
	private List<LoginBonusData> m_EventBonusList = new List<LoginBonusData>();
	/// <summary>
	/// Filled and ordered by id in SetRoleMenuData; it starts empty so IsBeginnerMenuDispEnabled
	/// can loop over it before any server data arrives.
	/// </summary>
	private List<RoleMenuData> m_RoleMenuDataList = new List<RoleMenuData>();

	/// <summary>
	/// The default id of -1 is passed on to UserData; UpdateUserData replaces it with usr_user_id
	/// when Init runs.
	/// </summary>
	public MyUserData (int userId = -1) : base(userId)
	{

	}

	public MyUserData (int userId, string userName) : base(userId, userName)
	{
		
	}
	
	public MyUserData (int userId, string userName, int level, int rxp) : base(userId, userName)
	{
		m_Level = level;
		m_Exp 	= this.Exp;
	}

	/// <summary>
	/// Replaced with a new list on each SetUserBannertList call and null until the first call.
	/// </summary>
	public List<UserBannerData> UserBannerList { get; private set; }

	private string m_PrincessComment = string.Empty;
	public string PrincessComment
	{
		get{ return m_PrincessComment; }
		set{ m_PrincessComment = value; }
	}

	private ApplicationLayerObject m_PrincessCommentAppLayer = null;

	public ApplicationLayerObject PrincessCommentAppLayer
	{
		get{ return m_PrincessCommentAppLayer; }
		set{ m_PrincessCommentAppLayer = value; }
	}
	
	/// <summary>
	/// Raw server lists kept by SetQuestData, SetEventQuestData, AddGerrillaData and
	/// SetFrontLineQuestData and cleared by Init; ComplementQuestData replays the first three, when
	/// non-null, once the master data has loaded and then clears them.
	/// </summary>
	public List<object>		m_QuestData			{ get; private set; }
	public List<object>		m_EventQuestData	{ get; private set; }
	public List<object>		m_GerrillaData		{ get; private set; }
	public List<object>		m_FrontLineData		{ get; private set; }

	/// <summary>
	/// Maps a currency code to the amount held. PreTicket and Item both read the item count for id
	/// through CheckUserItem, so id must name the item for those two; the default -1 matches no
	/// item entry and gives 0. Free and any code not listed also return 0.
	/// </summary>
	public int GetCurrencyNum( OokamiConst.eCurrencyCd cd, int id = -1 )
	{
		switch(cd)	{
		case OokamiConst.eCurrencyCd.Moon:		return this.GetMoon();
		case OokamiConst.eCurrencyCd.PreTicket:	return this.CheckUserItem(id);
		case OokamiConst.eCurrencyCd.Item:		return this.CheckUserItem(id);
		case OokamiConst.eCurrencyCd.Free:		return 0;
		case OokamiConst.eCurrencyCd.Orb:		return this.GetOrb();
		case OokamiConst.eCurrencyCd.Coin:		return this.GetCoin();
		case OokamiConst.eCurrencyCd.PrincessCoin:	return this.GetPrincessCoin();
		default:								break;
		}
		return 0;
	}
	
	/// <summary>
	/// Null until FilterIndexArray is first read. GetSortedUnitList passes this field directly, so
	/// if nothing has read the property yet the filter step receives null and hands the list back
	/// unfiltered.
	/// </summary>
	private bool[] m_filterIndexArray = null;
	public bool[] FilterIndexArray
	{
		get{
			// Lazy default with every slot true, which in GetFilterSortUnitList keeps every unit
			// whose codes match one of the listed values.
			if(m_filterIndexArray == null) {
				m_filterIndexArray = new bool[(int)eUnitSortFilterIndex.Max];
				for(int i=0; i < m_filterIndexArray.Length; ++i) {
					m_filterIndexArray[i] = true;
				}
			}
			return m_filterIndexArray;
		}
		set {
			m_filterIndexArray = value;
		}
	}

	/// <summary>
	/// Order matters: UpdateUserData must run first so that m_MstAchievementId is filled before
	/// SetUserAchievement looks up its display name. The method returns true in every case.
	/// </summary>
	public bool Init(Dictionary<string, object> data)
	{
		UpdateUserData(data);
		
		m_UniqueId 									= DataGetter.GetDictData<string>(data, "user_unique_id", false);
		m_GuildId 									= DataGetter.GetDictData<long>(data, "trn_guild_id", false);
		m_GuildMemberCd 							= DataGetter.GetDictData<int>(data, "guild_member_cd", false);
		// SetAchievementStatus also refreshes the footer badges through SceneManager, so
		// SceneManager must exist when Init runs.
		this.SetAchievementStatus((eNewAchievement)DataGetter.GetDictData<int>(data, "new_achievement_status", false));		// 成果ステータス
		this.SetUserAchievement(m_MstAchievementId);
		this.m_GatherFlag  							= DataGetter.GetDictData<int>(data, "gather_flag", false);
		this.m_ClearMissionCount 					= DataGetter.GetDictData<int>(data, "clear_mission_count", false);
		this.m_UserShotNextLv 						= DataGetter.GetDictData<int>(data, "user_shot_next_lv", false);
        // With isWriteSave true, a changed invitation code is written out through
        // PlayerManager.ConfigSave.
        this.SetInvitationCode(data, true);
		// Clears any pending raw quest lists so ComplementQuestData has nothing to replay until
		// new quest data arrives.
		m_QuestData									= null;
		m_EventQuestData							= null;
		m_GerrillaData								= null;
		m_FrontLineData								= null;

		// 自分のチャット用データも初期設定しとく
		if( m_strChatStampFaboriteIds == null ) {
			// Requested only while the favorite stamp string is still null, so later Init calls
			// skip it once a response has been stored. The callback writes the field only when the
			// response casts to the expected API type.
			NetworkAPI_ChatGetUserStamp	Request	= new NetworkAPI_ChatGetUserStamp();
			Request.Run( base_api=>{
				NetworkAPI_ChatGetUserStamp	Api	= base_api as NetworkAPI_ChatGetUserStamp;
				if(Api!=null) {
					m_strChatStampFaboriteIds	= Api.GetFaboriteStampList();
				}
			});
		}
		// Fixed phrases are requested again whenever the list is null or empty, so an account with
		// no saved phrases repeats this request on every Init.
		if( m_lFixedPhraseUser == null || m_lFixedPhraseUser.Count <= 0 ) {
			NetworkAPI_ChatGetUserFixedPhrase	Request	= new NetworkAPI_ChatGetUserFixedPhrase();
			Request.Run( base_api=>{
				NetworkAPI_ChatGetUserFixedPhrase	Api	= base_api as NetworkAPI_ChatGetUserFixedPhrase;
				if(Api!=null) {
					m_lFixedPhraseUser		= Api.GetList();
				}
			});
		}

		return true;
	}

	/// <summary>
	/// Overwrites each listed field from data through DataGetter.GetDictData; keys tested with
	/// ContainsKey first are the ones that may be absent, and when missing they keep their old
	/// value or, in a few cases, reset to 0. Ends by refreshing the header view, so MenuManager
	/// must already exist.
	/// </summary>
	public void UpdateUserData( Dictionary<string, object> data )
	{
		m_UserId 					= DataGetter.GetDictData<int>(data, "usr_user_id", false);
		m_UserName             		= DataGetter.GetDictData<string>(data, "user_name", false);
		m_UserComment          		= DataGetter.GetDictData<string>(data, "user_comment", false);
		m_Level                		= DataGetter.GetDictData<int>(data, "user_lv", false);
		m_CurrentDeckNo        		= DataGetter.GetDictData<int>(data, "usr_user_deck_no", false);
		// Deck numbers are 1-based (GetCurrentParty subtracts 1), so a 0 from the server is mapped
		// to deck 1.
		if (m_CurrentDeckNo == 0) { m_CurrentDeckNo = 1; }
		m_Exp                  		= DataGetter.GetDictData<int>(data, "user_exp", false);
		m_Coin                		= DataGetter.GetDictData<int>(data, "user_coin", false);
		m_PrincessCoin				= DataGetter.GetDictData<int>(data, "user_princess_coin", false);
		// The user_moon_stone key fills m_Orb; user_moon fills m_Moon on the next line.
		m_Orb                  		= DataGetter.GetDictData<int>(data, "user_moon_stone", false);
		m_Moon                 		= DataGetter.GetDictData<int>(data, "user_moon", false);
		m_Bp                   		= DataGetter.GetDictData<int>(data, "user_build", false);
		m_ActionPtMax          		= DataGetter.GetDictData<int>(data, "user_max_act", false);
		m_UserMaxUnit          		= DataGetter.GetDictData<int>(data, "user_max_unit", false);
        m_UserMaxEnhancement        = DataGetter.GetDictData<int>(data, "user_max_enhancement", false);
		m_UserMaxMaterial      		= DataGetter.GetDictData<int>(data, "user_max_material", false);
		m_UserShotMaxCost      		= DataGetter.GetDictData<int>(data, "user_shot_max_cost", false);
		m_UserWallMaxCost      		= DataGetter.GetDictData<int>(data, "user_wall_max_cost", false);
		m_UserMaxShot 			= DataGetter.GetDictData<int>(data, "user_max_shot", false);
		m_UserMaxCorps 			= DataGetter.GetDictData<int>(data, "user_max_corps", false);
		m_UserMaxCore 			= DataGetter.GetDictData<int>(data, "user_max_core", false);
		m_MstAchievementId 			= DataGetter.GetDictData<int>(data, "mst_achievement_id", false);
		m_MstArcanaId 			= DataGetter.GetDictData<int>(data, "mst_arcana_id", false);
		m_GuildId			 		= DataGetter.GetDictData<long>(data, "trn_guild_id", false);
		m_GuildMemberCd					 = DataGetter.GetDictData<int>(data, "guild_member_cd", false);


		m_CorpsMaxCostHp			= DataGetter.GetDictData<int>(data, "corps_hp_max_cost", false);
		m_CorpsMaxCostAtk			= DataGetter.GetDictData<int>(data, "corps_atk_max_cost", false);
		m_CorpsMaxCostDef			= DataGetter.GetDictData<int>(data, "corps_def_max_cost", false);
		
		m_CorpsHp					= DataGetter.GetDictData<int>(data, "corps_hp", false);
		m_CorpsAtk					= DataGetter.GetDictData<int>(data, "corps_atk", false);
		m_CorpsDef					= DataGetter.GetDictData<int>(data, "corps_def", false);
		m_CorpsCure					= DataGetter.GetDictData<int>(data, "corps_cure", false);

		m_UserLastLoginDate    		= DataGetter.GetDictData<string>(data, "user_last_login_date", false);
		m_ActionPt			   		= DataGetter.GetDictData<int>(data, "user_act", false);
		m_ActionPointTime      		= DataGetter.GetDictData<int>(data, "action_point_time", false);
		m_ActionAllRecoveryTime		= DataGetter.GetDictData<int>(data, "action_all_recovery_time", false);
		m_Gbp			   		    = DataGetter.GetDictData<int>(data, "user_gp", false);
		m_GbpMax			   		= DataGetter.GetDictData<int>(data, "user_max_gp", false);
		
		// Potion exp keeps its old value when its key is missing, but the potion max below drops
		// to 0 in that case.
		if(data.ContainsKey("user_now_potion_exp")) {
			m_PotionExp					= DataGetter.GetDictData<int>(data, "user_now_potion_exp", false);
		}
		if(data.ContainsKey("user_max_potion_exp")) {
			m_PotionMaxExp					= DataGetter.GetDictData<int>(data, "user_max_potion_exp", false);
		} else {
			m_PotionMaxExp = 0;
		}
		
		// The soul_* keys fill the same m_SpPt, m_SppHealTime and m_SppAllRecoveryTime that
		// SetSpPoint fills from the sp_* keys.
		if(data.ContainsKey("user_soul_now")) {
			m_SpPt					= DataGetter.GetDictData<int>(data, "user_soul_now", false);
		}
		if(data.ContainsKey("soul_point_time")) {
			m_SppHealTime					= DataGetter.GetDictData<int>(data, "soul_point_time", false);
		}
		if(data.ContainsKey("soul_all_recovery_time")) {
			m_SppAllRecoveryTime					= DataGetter.GetDictData<int>(data, "soul_all_recovery_time", false);
		}
		
		// The raid deck is read only when present, then set to 1 when it is still 0, whether that
		// 0 came from the server or from a field never set.
		if(data.ContainsKey("usr_user_raid_deck_no")) {
			m_CurrentRaidDeckNo = DataGetter.GetDictData<int>(data, "usr_user_raid_deck_no", false);
		}
		if (m_CurrentRaidDeckNo == 0) { m_CurrentRaidDeckNo = 1; }
		
		if(data.ContainsKey("user_max_corps_leaders")) {
			m_CorpsMaxLeaders = DataGetter.GetDictData<int>(data, "user_max_corps_leaders", false);
		}
		
		// A missing key resets the flag to 0, so IsRandomBattle turns false unless each payload
		// carries guild_battle_melee_flag.
		if(data.ContainsKey("guild_battle_melee_flag")) {
			m_RandomBattle = DataGetter.GetDictData<int>(data, "guild_battle_melee_flag", false);
		} else {
			m_RandomBattle = 0;
		}

		if(data.ContainsKey("user_leader_unit_id")) {
			m_UserLeaderUnitId = DataGetter.GetDictData<int>(data, "user_leader_unit_id", false);
		}

		// Runs on every call, including from Init and OnUpDateData, so the header shows the new
		// values straight away.
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
	}
	/// <summary>
	/// Partial refresh through DataGetter.DataSet on ref fields, covering fewer keys than
	/// UpdateUserData: no user name, action points, gauges, arcana, enhancement or material caps,
	/// or potion values. Unlike UpdateUserData it neither maps a deck number of 0 to 1 nor
	/// refreshes the header view. Returns true in every case.
	/// </summary>
	public bool Update( Dictionary<string, object> data )
	{
		DataGetter.DataSet<string>(ref m_UserComment, data, "user_comment");
		DataGetter.DataSet<int>(ref m_Level, data, "user_lv");
		DataGetter.DataSet<int>(ref m_CurrentDeckNo, data, "usr_user_deck_no");
		DataGetter.DataSet<int>(ref m_Exp, data, "user_exp");
		DataGetter.DataSet<int>(ref m_Coin, data, "user_coin");
		DataGetter.DataSet<int>(ref m_PrincessCoin, data, "user_princess_coin");
		DataGetter.DataSet<int>(ref m_Orb, data, "user_moon_stone");
		DataGetter.DataSet<int>(ref m_Moon, data, "user_moon");
		DataGetter.DataSet<int>(ref m_Bp, data, "user_build");
		DataGetter.DataSet<int>(ref m_ActionPtMax, data, "user_max_act");
		DataGetter.DataSet<int>(ref m_UserMaxUnit, data, "user_max_unit");
		DataGetter.DataSet<int>(ref m_UserShotMaxCost, data, "user_shot_max_cost");
		DataGetter.DataSet<int>(ref m_UserWallMaxCost, data, "user_wall_max_cost");
		DataGetter.DataSet<int>(ref m_UserMaxShot, data, "user_max_shot");
		DataGetter.DataSet<int>(ref m_UserMaxCorps, data, "user_max_corps");
		DataGetter.DataSet<int>(ref m_UserMaxCore, data, "user_max_core");
		DataGetter.DataSet<int>(ref m_MstAchievementId, data, "mst_achievement_id");
		DataGetter.DataSet<long>(ref m_GuildId, data, "trn_guild_id");
		DataGetter.DataSet<int>(ref m_GuildMemberCd, data, "guild_member_cd");
		DataGetter.DataSet<int>(ref m_CorpsMaxCostHp, data, "corps_hp_max_cost");
		DataGetter.DataSet<int>(ref m_CorpsMaxCostAtk, data, "corps_atk_max_cost");
		DataGetter.DataSet<int>(ref m_CorpsMaxCostDef, data, "corps_def_max_cost");
		DataGetter.DataSet<int>(ref m_CorpsHp, data, "corps_hp");
		DataGetter.DataSet<int>(ref m_CorpsAtk, data, "corps_atk");
		DataGetter.DataSet<int>(ref m_CorpsDef, data, "corps_def");
		DataGetter.DataSet<int>(ref m_CorpsCure, data, "corps_cure");
		DataGetter.DataSet<string>(ref m_UserLastLoginDate, data, "user_last_login_date");
		
		if(data.ContainsKey("usr_user_raid_deck_no")) {
			DataGetter.DataSet<int>(ref m_CurrentRaidDeckNo, data, "usr_user_raid_deck_no");
		}
		if(data.ContainsKey("user_max_corps_leaders")) {
			DataGetter.DataSet<int>(ref m_CorpsMaxLeaders, data, "user_max_corps_leaders");
		}
		
		if(data.ContainsKey("user_leader_unit_id")) {
			DataGetter.DataSet<int>(ref m_UserLeaderUnitId, data, "user_leader_unit_id");
		}

		return true;
	}
	
	/// <summary>
	/// Returns units that are neither in a party, corps or corps preset nor marked favorite. It
	/// reads the unit list and party state of PlayerManager's GetMyData() instance, not necessarily
	/// this object.
	/// </summary>
	public List<UserUnitListData> GetUnitListExclusionPartyAndFavorite()
	{
		List<UserUnitListData> wList = new List<UserUnitListData>();
		
		List<UserUnitListData> unitList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
		for (int u=0; u<unitList.Count; ++u) {
			UserUnitListData unit = unitList[u];
			
			// パーティーに組むキャラを整理する
			if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsParty(unit.UserUnitId, true, true)) {
				continue;
			}
			
			// お気に入り登録されているユニットを排除
			if(unit.Favorite == 1) {
				continue;
			}
			
			wList.Add(unit);
		}
		
		return wList;
	}
	
	/// <summary>
	/// sp_now is read whether or not it is present, the two timers only when their keys exist, so a
	/// payload without the timer keys keeps the old countdown values.
	/// </summary>
	public void SetSpPoint(  Dictionary<string, object> data ) 
	{
			m_SpPt					= DataGetter.GetDictDataIntZ(data, "sp_now");
		if(data.ContainsKey("sp_point_time")) {
			m_SppHealTime					= DataGetter.GetDictDataIntZ(data, "sp_point_time");
		}
		if(data.ContainsKey("sp_all_recovery_time")) {
			m_SppAllRecoveryTime					= DataGetter.GetDictDataIntZ(data, "sp_all_recovery_time");
		}
	}

    public void SetInvitationCode(  Dictionary<string, object> data,bool isWriteSave = false ) 
	{
        // Without the key, the stored code and the saved config are left untouched.
        if (!data.ContainsKey("invitation_code")) return;

        int InvitationCode = DataGetter.GetDictData<int>(data, "invitation_code", false);
        // Only a changed code is stored, so the config save below runs at most once per new value.
        if (this.m_InvitationCode != InvitationCode)
        {
            this.m_InvitationCode = InvitationCode;
            if (isWriteSave)
            {
                SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();
            }
        }
	}

	public int GetInvitationCode()
    {
        return this.m_InvitationCode;
    }


	/// <summary>
	/// Copies the header values into a new stPlayerData on each call, so later changes here do not
	/// alter a snapshot already handed out. maxSpPt comes from the constant
	/// OokamiConst.CONST_SP_MAX_POINT rather than from a stored field.
	/// </summary>
	public stPlayerData GetUserHeraderData()
	{
		stPlayerData retData = new stPlayerData();
		retData.userName = this.m_UserName;
		retData.userAchievementId = this.m_MstAchievementId;
		retData.userAchievement = this.m_UserAchievementStr;
		retData.guildName = this.m_GuildName;
		retData.guildRank = this.m_GuildRank;
		retData.guildMemberCd = this.m_GuildMemberCd;
		retData.level = this.m_Level;
		retData.exp = this.m_Exp;
		retData.actPt = this.m_ActionPt;
		retData.maxActPt = this.m_ActionPtMax;
		retData.coin = this.m_Coin;
		retData.moon = this.m_Moon;
		retData.princessCoin = this.m_PrincessCoin;
		retData.orb = this.m_Orb;
		retData.build = this.m_Bp;
		retData.gbp = this.m_Gbp;
		retData.maxGbp = this.m_GbpMax;
		retData.actionPointTime = this.m_ActionPointTime;
		retData.actionAllRecoveryTime = this.m_ActionAllRecoveryTime;
		retData.spPt = this.m_SpPt;
		retData.maxSpPt = OokamiConst.CONST_SP_MAX_POINT;
		retData.soulPointTime = this.m_SppHealTime;
		retData.soulAllRecoverytime = this.m_SppAllRecoveryTime;
		
		return retData;
	}
	
	/// <summary>
	/// Sets the inherited name field directly with no header refresh, so callers that need the
	/// header updated must trigger it themselves.
	/// </summary>
	public void UpdataUserName(string userName)
	{
		this.m_UserName = userName;
	}

	public void UpdateUserComment(string comment)
	{
		this.UserComment = comment;
	}

	private UserUnitListData m_UserMainUnit = null;
																// メインユニット
	public void SetUserMainUnit(UserUnitListData mainUnit) { m_UserMainUnit = mainUnit; }
	public UserUnitListData GetUserMainUnit() { return m_UserMainUnit; }
	
	/// <summary>
	/// Adds gbp to the current value, so callers pass a negative number to subtract.
	/// </summary>
	public void UpdateUerGbp(int gbp)
	{
		this.m_Gbp += gbp;
	}
	
	/// <summary>
	/// These come in Get/Set/Update groups: Set replaces the value, while Update adds a signed
	/// delta to it.
	/// </summary>
	public int GetBp() { return this.m_Bp; }
	public void SetBp(int bp) { this.m_Bp = bp; }
	public void UpdateBp(int bp) { this.m_Bp += bp; }
	public int GetCoin() { return this.m_Coin; }
	public void SetCoin(int coin) { this.m_Coin = coin; }
	/// <summary>
	/// Coins are the one currency whose delta goes through OokamiConst.AdjustMaxCoins, with the
	/// current amount and the delta, instead of plain addition.
	/// </summary>
	public void UpdateCoin (int coin) { this.m_Coin = OokamiConst.AdjustMaxCoins( this.m_Coin, coin ); }
	public int GetPrincessCoin() { return this.m_PrincessCoin; }
	public void SetPrincessCoin(int pcoin) { this.m_PrincessCoin = pcoin; }
	public void UpdatePrincessCoin (int pcoin) { this.m_PrincessCoin += pcoin; }
	public int GetOrb() { return this.m_Orb; }
	public void SetOrb(int orb) { this.m_Orb = orb; }
	public void UpdateOrb(int orb) { this.m_Orb += orb; }
	public int GetMoon() { return this.m_Moon; }
	public void SetMoon(int moon) { this.m_Moon = moon; }
	public void UpdateMoon(int moon) { this.m_Moon += moon; }
	public int GetUnitMax() { return this.m_UserMaxUnit; }
	public void SetUnitMax(int count) { this.m_UserMaxUnit = count; }
	public void UpdateUnitMax(int count) { this.m_UserMaxUnit += count; }
	public int GetEnhancementMax() { return this.m_UserMaxEnhancement; }
    public int GetMaterialMax() { return this.m_UserMaxMaterial; }
	public int GetCoreMax() { return this.m_UserMaxCore; }
    public string UniqueId
	{
		get { return m_UniqueId; }
		set { m_UniqueId = value; }
	}

	public int Level
	{
		get { return m_Level; }
		set { m_Level = value; }
	}

	public int CurrentDeckNo {
		get { return this.m_CurrentDeckNo; } 
		set { this.m_CurrentDeckNo = value; }
	}
	public int CurrentRaidDeckNo {
		get { return this.m_CurrentRaidDeckNo; }
		set { this.m_CurrentRaidDeckNo = value; }
	}

	public int Exp
	{
		get { return this.m_Exp; }
		set { this.m_Exp = value; }
	}
	
	public int ActionPt
	{
		get { return this.m_ActionPt; }
		set { this.m_ActionPt = value; }
	}
	
	public int ActionPtMax
	{
		get { return this.m_ActionPtMax; }
		set { this.m_ActionPtMax = value; }
	}

	public int Gbp
	{
		get { return this.m_Gbp; }
		set { this.m_Gbp = value; }
	}

	public int GbpMax
	{
		get { return this.m_GbpMax; }
		set { this.m_GbpMax = value; }
	}

	public int GbpHealTime
	{
		get { return this.m_GbpHealTime; }
		set { this.m_GbpHealTime = value; }
	}

	public int GbpAllRecoveryTime
	{
		get { return this.m_GbpAllRecoveryTime; }
		set { this.m_GbpAllRecoveryTime = value; }
	}

	public int SpPt
	{
		get { return this.m_SpPt; }
		set { this.m_SpPt = value; }
	}
	
	public int SppHealTime
	{
		get { return this.m_SppHealTime; }
		set { this.m_SppHealTime = value; }
	}
	
	public int SppAllRecoveryTime
	{
		get { return this.m_SppAllRecoveryTime; }
		set { this.m_SppAllRecoveryTime = value; }
	}


	public int UserShotMaxCost
	{
		get { return this.m_UserShotMaxCost; }
		set { this.m_UserShotMaxCost = value; }
	}
	
	public int UserWallMaxCost
	{
		get { return this.m_UserWallMaxCost; }
		set { this.m_UserWallMaxCost = value; }
	}
	
	public int ActionPointTime {
		get { return this.m_ActionPointTime; }
		set { this.m_ActionPointTime = value; }
	}
	
	public int ActionAllRecoveryTime {
		get { return this.m_ActionAllRecoveryTime; } 
		set { this.m_ActionAllRecoveryTime = value; } 
	}
	
	public int UnreadMessageCount
	{
		get { return this.m_UnreadMessageCount; }
		set { this.m_UnreadMessageCount = value; }
	}

	public int MstAchievementId
	{
		get { return this.m_MstAchievementId; }
		set { this.m_MstAchievementId = value; }
	}
	
	public int GatherFlag
	{
		get { return this.m_GatherFlag; }
		set { this.m_GatherFlag = value; }
	}
	
	public int ClearMissionCount
	{
		get { return this.m_ClearMissionCount; }
		set { this.m_ClearMissionCount = value; }
	}

	/// <summary>
	/// The getter caps the stored shot count at OokamiConst.DEFAULT_BULLET_COUNT, so a larger
	/// server value reads back as that constant while the field keeps the raw number.
	/// </summary>
	public int UserMaxShot {
		get { 
			if(this.m_UserMaxShot > OokamiConst.DEFAULT_BULLET_COUNT) return OokamiConst.DEFAULT_BULLET_COUNT;
			return this.m_UserMaxShot; 
		}
		set { this.m_UserMaxShot = value; } }
	public int UserShotNextLv {
		get{ return this.m_UserShotNextLv; }
		set{ this.m_UserShotNextLv = value; }
	}

	public string UserComment {
		get { return this.m_UserComment; }
		set { this.m_UserComment = value; }
	}

	public int UserMaxCorps {
		get { return this.m_UserMaxCorps; }
		set { this.m_UserMaxCorps = value; }
	}
	
	public int CorpsMaxCostHp {
		get { return this.m_CorpsMaxCostHp; }
		set { this.m_CorpsMaxCostHp = value; }
	}
	
	public int CorpsMaxCostAtk {
		get { return this.m_CorpsMaxCostAtk; }
		set { this.m_CorpsMaxCostAtk = value; }
	}
	
	public int CorpsMaxCostDef {
		get { return this.m_CorpsMaxCostDef; }
		set { this.m_CorpsMaxCostDef = value; }
	}
	public int CorpsHp {
		get { return this.m_CorpsHp; }
		set { this.m_CorpsHp = value; }
	}
	public int CorpsAtk {
		get { return this.m_CorpsAtk; }
		set { this.m_CorpsAtk = value; }
	}
	public int CorpsDef {
		get { return this.m_CorpsDef; }
		set { this.m_CorpsDef = value; }
	}
	public int CorpsCure {
		get { return this.m_CorpsCure; }
		set { this.m_CorpsCure = value; }
	}
	public int CorpsMaxLeaders {
		get { return this.m_CorpsMaxLeaders; }
		set { this.m_CorpsMaxLeaders = value; }
	}
	
	public string UserLastLoginDate {
		get { return this.m_UserLastLoginDate; }
		set { this.m_UserLastLoginDate = value; }
	}
	
	public string Token {
		get { return this.m_Token; }
		set { this.m_Token = value; }
	}
	
	public LoginBonusData NormalLoginBonus {
		get { return this.m_BaseBonus; }
		set { this.m_BaseBonus = value; }
	}

	public List<LoginBonusData> EventLoginBonusList {
		get { return m_EventBonusList; }
		set { this.m_EventBonusList = value; }
	}

	/// <summary>
	/// Read-only here; UpdateUserData is the only code in this class that sets the backing field,
	/// from mst_arcana_id.
	/// </summary>
	public int ArcanaId
	{
		get { return this.m_MstArcanaId; }
	}

	/// <summary>
	/// Both corps lists are handed out by reference, so ClearCorpsIds and outside callers change
	/// the same list IsParty reads.
	/// </summary>
	public List<int> CorpsIdList {
		get { return this.m_CorpsIdList; }
	}

	public List<int> CorpsPresetIdList {
		get { return this.m_CorpsPresetIdList; }
	}

	public int LeaderUnitId {
		get { return this.m_UserLeaderUnitId; }
		set { m_UserLeaderUnitId = value; }
	}


	string m_EventTextName = null;

	/// <summary>
	/// Setting a name swaps the event label texture: the old texture is force-released, the name is
	/// stored, and a download starts on MenuManager's coroutine runner. Setting the same non-empty
	/// name again does nothing.
	/// </summary>
	public string EventTextureName {

		get {
			return m_EventTextName;
		}
		set {
			// Entered when nothing is stored yet or the name changed, so assigning null or empty
			// while already empty still runs the release branch.
			if(string.IsNullOrEmpty(m_EventTextName) || m_EventTextName != value) {
				if(string.IsNullOrEmpty(value)) {
					if(m_eventTexture != null) {
						m_eventTexture.ReleaseForce();
						m_eventTexture = null;
					}
					m_EventTextName = null;
				}
				else {
					if(m_eventTexture != null) {
						m_eventTexture.ReleaseForce();
						m_eventTexture = null;
					}
					m_EventTextName = value;
					// The numeric event id is whatever follows the event_text_ prefix, so
					// event_text_12 gives 12; uint.Parse throws if anything non-numeric remains.
					uint event_id = uint.Parse( m_EventTextName.Replace("event_text_", string.Empty) );
					List<ResourceRequestData> json_req_data_list = new List<ResourceRequestData>();
					json_req_data_list.Add(ResourceDetail.MakePowerUpEventLabelRequestData(event_id, m_EventTextName));
					// EventTextureObj stays null until this load calls back; the first loaded
					// object becomes the texture.
					SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(
						ResourceManager.LoadFormWWW(json_req_data_list,(List<ResourceObj> obj)=>
					{
						m_eventTexture = obj[0];
					}));                                                             // テクスチャリソースのロード終了＆Requestへ適用
				}
			}
		}
	}
	
	/// <summary>
	/// Owned by this object and released through ReleaseForce each time EventTextureName changes to
	/// a different value.
	/// </summary>
	ResourceObj m_eventTexture = null;
	
	public ResourceObj EventTextureObj
	{
		get { return m_eventTexture; }
	}

	PrincessData	m_PrincessData = null;
	public PrincessData princessData
	{
		get { return this.m_PrincessData; }
		set { this.m_PrincessData = value; }
	}

	ShowUsingItemData	m_ShowUsingItemData = null;
	public ShowUsingItemData showUsingItemData
	{
		get { return this.m_ShowUsingItemData; }
		set { this.m_ShowUsingItemData = value; }
	}

	/// <summary>
	/// Set from user_now_potion_exp in UpdateUserData or directly through this property.
	/// </summary>
	public int PotionExp {
		get { return m_PotionExp; }
		set { m_PotionExp = value; }
	}
	public int PotionMaxExp {
		get { return m_PotionMaxExp; }
	}

	/// <summary>
	/// PotionMaxExp has no setter, so this method is the only way for outside code to change it.
	/// </summary>
	public void SetPotionMaxExp(int potionMax) {
		m_PotionMaxExp = potionMax;
	}

	/// <summary>
	/// m_UserUnitDic is created only by the UnitList setter or AddUnit, so one of them must have
	/// run before this lookup; an unknown id gives null.
	/// </summary>
	public UserUnitListData GetUnit( int unitId ) 
	{
		if(m_UserUnitDic.ContainsKey(unitId)) {
			return m_UserUnitDic[unitId];
		}
		return null;
	}
	
	/// <summary>
	/// The getter never returns null. The private setter upserts each unit into m_UserUnitDic by
	/// UserUnitId, so ids from an earlier list stay in the dictionary, then stores the list and
	/// rebuilds party state: parties refresh first, then m_PartyIdList is recomputed from them.
	/// </summary>
	public List<UserUnitListData> UnitList
	{
		get {
			if(m_unitList == null) {
				m_unitList = new List<UserUnitListData>();
			}
			return m_unitList;
		}
		private set { 
			if(m_UserUnitDic == null) {
				m_UserUnitDic = new Dictionary<int, UserUnitListData>();
			}
			foreach(var d in value) {
				if(!m_UserUnitDic.ContainsKey(d.UserUnitId)) {
					m_UserUnitDic.Add(d.UserUnitId, d);
				} else {
					m_UserUnitDic[d.UserUnitId] = d;
				}
			}
			m_unitList = value;
			RefreshAllParty();
            UpdatePartyList();
		}
	}
	
	/// <summary>
	/// Current ascending flag for unit sorting; SetSortAscendDescend loads it per screen and
	/// GetSortedUnitList records it per screen.
	/// </summary>
	public bool m_SelectSortUnitIsAsc = false;																// 昇順指定

	/// <summary>
	/// Keys are the screen number as a string, the same keys GetSortedUnitList writes; a screen
	/// with no entry falls back to rarity order.
	/// </summary>
	public int GetSortIndex(int screenNo) {
		int idx;
		if(m_SelectedSortCategory.TryGetValue(screenNo.ToString(), out idx)) {
			return idx;
		}
		return (int)eUnitSortIndex.Rarity;
	}
	
	public int GetSortCoreIndex(int screenNo) {
		int idx;
		if(m_SelectedSortCoreCategory.TryGetValue(screenNo.ToString(), out idx)) {
			return idx;
		}
		return (int)eCoreSortIndex.Max;
	}
	
	/// <summary>
	/// A mission with no entry returns DateTime.MinValue formatted by ToString in the current
	/// culture, so callers parsing it need the same culture.
	/// </summary>
	public string GetMissionUpdateTime(int missionCd) {
		string time;
		if(m_MissionUpdateTime.TryGetValue(missionCd.ToString(), out time)) {
			return time;
		}
		return System.DateTime.MinValue.ToString();
	}

	/// <summary>
	/// Only updates memory; the time reaches disk on the next SaveUnitConfigData call.
	/// </summary>
	public void SetMissionUpdateTime(int missionCd, string time) {
		m_MissionUpdateTime[missionCd.ToString()] = time;
	}

//	チャットスタンプの使用回数を取得する。
	public Dictionary<string, string> GetChatStampUseHistory()
	{
		// Returns the live dictionary, so edits by the caller change what SaveUnitConfigData
		// writes.
		return m_ChatStampUseHistory;
	}

//	チャットスタンプの使用回数を設定する。
	public void SetChatStampUseHistory(Dictionary<string, string> dic)
	{
		m_ChatStampUseHistory = dic;
	}

//	得意スタンプの情報を取得する。
	public string GetChatStampFaboriteIds()
	{
		// Never returns null: it is empty until the stamp request from Init or
		// UpdateChatStampFaboriteIds has filled the field.
		return m_strChatStampFaboriteIds!=null ? m_strChatStampFaboriteIds : string.Empty;
	}
//	得意スタンプを更新する。
	public string UpdateChatStampFaboriteIds( string strIds )
	{
		// Sends strIds to the server and returns the favorite stamp string held here.
		string	ret	= string.Empty;
		if( strIds!=string.Empty || strIds!=null ) {
			NetworkAPI_ChatRegistUserStamp	Request	= new NetworkAPI_ChatRegistUserStamp();
			Request.Run( strIds, base_api=>{
				NetworkAPI_ChatRegistUserStamp	Api	= base_api as NetworkAPI_ChatRegistUserStamp;
				if(Api!=null) {
					m_strChatStampFaboriteIds	= Api.GetFaboriteStampList();
				}
			});
			// ret takes the field as it stands once Run returns; the server's list lands in the
			// field only when the callback runs, so the return value is the new list only if that
			// callback has already executed.
			ret			= m_strChatStampFaboriteIds;
		}
		return ret;
	}

//	定型文の情報を取得する。
	public List<MasterBattleFixedPhraseUser.Data> GetUserFixedPhrase()
	{
		return m_lFixedPhraseUser;
	}

//	定型文を更新する。
	public List<MasterBattleFixedPhraseUser.Data> SetUserFixedPhrase( int phrase_id, string message )
	{
		// A phrase_id of -1 sends nothing and returns a new empty list.
		List<MasterBattleFixedPhraseUser.Data>	ret		= new List<MasterBattleFixedPhraseUser.Data>();
		if( phrase_id != -1 ) {
			if( message!=string.Empty || message!=null ) {
				NetworkAPI_ChatRegistUserFixedPhrase	Request	= new NetworkAPI_ChatRegistUserFixedPhrase();
				Request.Run( phrase_id, message, base_api=>{
					NetworkAPI_ChatRegistUserFixedPhrase	Api	= base_api as NetworkAPI_ChatRegistUserFixedPhrase;
					if(Api!=null) {
						m_lFixedPhraseUser	= Api.GetList();
					}
				});
				// As with the stamps, this returns the field as it is when Run returns, and the
				// callback may replace it afterwards.
				ret		= m_lFixedPhraseUser;
			}
		}
		return ret;
	}
	/// <summary>
	/// Callback runs only after the response casts to the clear API type and the phrase list has
	/// been replaced; the returned list is the field's value when Run returns.
	/// </summary>
	public List<MasterBattleFixedPhraseUser.Data> ResetUserFixedPhrase( System.Action Callback )
	{
		List<MasterBattleFixedPhraseUser.Data>	ret		= new List<MasterBattleFixedPhraseUser.Data>();
		NetworkAPI_ChatClearUserFixedPhrase	Request	= new NetworkAPI_ChatClearUserFixedPhrase();
		Request.Run( base_api=>{
			NetworkAPI_ChatClearUserFixedPhrase	Api	= base_api as NetworkAPI_ChatClearUserFixedPhrase;
			if(Api!=null) {
				m_lFixedPhraseUser	= Api.GetList();
				if(Callback!=null){Callback();}
			}
		});
		ret		= m_lFixedPhraseUser;
		return ret;
	}
	
	/// <summary>
	/// Per-screen settings keyed by the screen number as a string; all of these groups are written
	/// to the menu history file by SaveUnitConfigData and merged back by LoadSaveData.
	/// </summary>
	private Dictionary<string, int> m_SelectedSortCategory = new Dictionary<string, int>();
	private Dictionary<string, int> m_SelectedSortCoreCategory = new Dictionary<string, int>();
	private Dictionary<string, int>	m_SelectedBaseUnitId = new Dictionary<string, int>();
	/// <summary>
	/// Stores 1 for ascending and 0 otherwise.
	/// </summary>
	private Dictionary<string, int> m_SelectedAscendDescend = new Dictionary<string, int>();
	/// <summary>
	/// Stores 1 when max-level units are shown; only the power-up base screen keeps its real
	/// choice, and other screens get 0.
	/// </summary>
	private Dictionary<string, int> m_SelectedLvMaxDisp = new Dictionary<string, int>();
	/// <summary>
	/// Defaults to true; GetSortedUnitList removes max-level units on the power-up base screen only
	/// when this is false.
	/// </summary>
	public bool m_SelectSortUnitIsLvMaxDisp = true;
	private Dictionary<string, string> m_MissionUpdateTime = new Dictionary<string, string>();
	private Dictionary<string, string> m_ChatStampUseHistory = new Dictionary<string, string>(); // チャットスタンプ使用回数
	private List<MasterBattleFixedPhraseUser.Data> m_lFixedPhraseUser = new List<MasterBattleFixedPhraseUser.Data>(); // 定型文
	
	/// <summary>
	/// Falls back to the leader of the first party when no unit was saved for the screen or the
	/// saved unit is no longer owned, so m_partyList[0] must hold a party with a leader.
	/// </summary>
	public int GetBaseUnitId(int screenNo) {
		int unitId;
		if(m_SelectedBaseUnitId.TryGetValue(screenNo.ToString(), out unitId)) {
			if(GetUnit(unitId) == null)
				unitId = m_partyList[0].GetLeaderUnit().UserUnitId;
		}else {
			unitId = m_partyList[0].GetLeaderUnit().UserUnitId;
		}
		return unitId;
	}
	
	/// <summary>
	/// Writes the whole config file on each call.
	/// </summary>
	public void SetBaseUnitId(int id, int screenNo) {
		m_SelectedBaseUnitId[screenNo.ToString()] = id;
		SaveUnitConfigData();
	}
	
	/// <summary>
	/// When the screen has no entry, TryGetValue leaves ad at 0, so the last line sets the flag
	/// false both in that case and for a stored 0.
	/// </summary>
	public void SetSortAscendDescend(int screenNo) {
		int ad;
		bool b = m_SelectedAscendDescend.TryGetValue(screenNo.ToString(), out ad);
		if(!b) {
			m_SelectSortUnitIsAsc = false;
		}
		m_SelectSortUnitIsAsc = ad == 1 ? true:false;
	}
	
	/// <summary>
	/// A screen with no entry means max-level units are shown.
	/// </summary>
	public void SetSortLvMaxDisp(int screenNo) {
		int ad;
		bool b = m_SelectedLvMaxDisp.TryGetValue(screenNo.ToString(), out ad);
		if(!b) {
			m_SelectSortUnitIsLvMaxDisp = true;
		}else {
			m_SelectSortUnitIsLvMaxDisp = ad == 1 ? true:false;
		}
	}

	/// <summary>
	/// Clears the sort category, base unit and ascending choices and saves at once; core sorts,
	/// max-level display, mission times and stamp history are kept.
	/// </summary>
	public void ResetUnitConfigData() {
		if(m_SelectedSortCategory != null) m_SelectedSortCategory.Clear();
		if(m_SelectedBaseUnitId != null ) m_SelectedBaseUnitId.Clear();
		if(m_SelectedAscendDescend != null ) m_SelectedAscendDescend.Clear();
		SaveUnitConfigData();
	}
	
	/// <summary>
	/// Serializes one JSON object holding a nested object per setting group, keyed by the JSON_*
	/// names, and overwrites the history file in the document folder. Each group is copied into a
	/// new Dictionary&lt;string, object&gt; before being added.
	/// </summary>
	public void SaveUnitConfigData() {
		const string JSON_UNIT_LIST_NAME = "SortUnitList";
		const string JSON_CORE_LIST_NAME = "SortCoreList";
		const string JSON_SELECT_BASE_UNIT_LIST_NAME = "SelectBaseUnit";
		const string JSON_ASCEND_DESCEND_LIST_NAME = "SortUnitListAscendDescend";
		const string JSON_LVMAX_DISP_LIST_NAME = "SortUnitListLvMaxDisp";
		const string JSON_UPDATE_TIME_NAME = "MissionUpdateTime";
		const string JSON_CHATSTAMPHISTORY_NAME = "ChatStampUseHistory";	// スタンプそれぞれの使用回数
		
		Dictionary<string, object> idata = new Dictionary<string, object>();
		foreach(var pair in m_SelectedSortCategory)	{
			idata.Add(pair.Key, pair.Value);
		}
		
		Dictionary<string, object> tdata = new Dictionary<string, object>();
		// tdata is the root object; every group below is added to it, the core sort list included.
		tdata.Add(JSON_UNIT_LIST_NAME, idata);
		
		
		Dictionary<string, object> idata2 = new Dictionary<string, object>();
		foreach(var pair in m_SelectedSortCoreCategory)	{
			idata2.Add(pair.Key, pair.Value);
		}
		
		Dictionary<string, object> tdata2 = new Dictionary<string, object>();
		tdata.Add(JSON_CORE_LIST_NAME, idata2);
		
		Dictionary<string, object> idata3 = new Dictionary<string, object>();
		foreach(var pair in m_SelectedBaseUnitId) {
			idata3.Add(pair.Key, pair.Value);
		}
		tdata.Add(JSON_SELECT_BASE_UNIT_LIST_NAME, idata3);
		
		Dictionary<string, object> idata4 = new Dictionary<string, object>();
		foreach(var pair in m_SelectedAscendDescend) {
			idata4.Add(pair.Key, pair.Value);
		}
		tdata.Add(JSON_ASCEND_DESCEND_LIST_NAME, idata4);
		
		Dictionary<string, object> idata5 = new Dictionary<string, object>();
		foreach(var pair in m_SelectedLvMaxDisp) {
			idata5.Add(pair.Key, pair.Value);
		}
		tdata.Add(JSON_LVMAX_DISP_LIST_NAME, idata5);
		
		// （ミッション用）最終アップデート日時
		Dictionary<string, object> idata6 = new Dictionary<string, object>();
		foreach(var pair in m_MissionUpdateTime) {
			idata6.Add(pair.Key, pair.Value);
		}
		tdata.Add(JSON_UPDATE_TIME_NAME, idata6);

//		チャットスタンプ使用回数
		Dictionary<string, object> idata7 = new Dictionary<string, object>();
		foreach(var pair in m_ChatStampUseHistory) {
			idata7.Add(pair.Key, pair.Value);
		}
		tdata.Add(JSON_CHATSTAMPHISTORY_NAME, idata7);

		
		string writeData = MiniJSON.Json.Serialize(tdata);
		
		string dataDir = Util.GetDocumentPath();
		// Creates the document folder on the first save so FileManager.Write has a place to write.
		if(!System.IO.Directory.Exists(dataDir)) {
			System.IO.Directory.CreateDirectory(dataDir);
		}
		
		// The same path LoadSaveData reads from.
		string savePath = Util.MakeDocumentPath(OokamiConst.USER_MENU_HISTORY_SAVE_FILE);
		
		FileManager.Write(savePath, delegate(FileIO.IFileWriter writer) {
			writer.Write(writeData);
		});
	}
	
	/// <summary>
	/// Merges saved values over what is in memory instead of clearing first. SortUnitList and
	/// SelectBaseUnit are read without a ContainsKey check, while the other groups are optional and
	/// a file without them still loads. Numbers are parsed from their ToString form because
	/// MiniJSON returns integers as long.
	/// </summary>
	public void LoadSaveData()
	{
		const string JSON_UNIT_LIST_NAME = "SortUnitList";
		const string JSON_CORE_LIST_NAME = "SortCoreList";
		const string JSON_SELECT_BASE_UNIT_LIST_NAME = "SelectBaseUnit";
		const string JSON_ASCEND_DESCEND_LIST_NAME = "SortUnitListAscendDescend";
		const string JSON_LVMAX_DISP_LIST_NAME = "SortUnitListLvMaxDisp";
		const string JSON_UPDATE_TIME_NAME = "MissionUpdateTime";
		const string JSON_CHATSTAMPHISTORY_NAME = "ChatStampUseHistory";	// スタンプそれぞれの使用回数

		string savePath = Util.MakeDocumentPath(OokamiConst.USER_MENU_HISTORY_SAVE_FILE);
		// Nothing happens when the file is absent, so the in-memory values stay as they are.
		if(FileManager.IsFileExists(savePath)) {
			FileManager.Read(savePath, delegate(FileIO.IFileReader reader) {
				string loadData = reader.ReadToEnd();
				var jsonData = MiniJSON.Json.Deserialize(loadData) as Dictionary<string, object>;
				var unitListData = DataGetter.GetDictData<Dictionary<string, object>>(jsonData, JSON_UNIT_LIST_NAME, false );
				foreach(var pair in unitListData)
				{
					// Overwrites by key, so keys present only in memory survive the load.
					m_SelectedSortCategory[pair.Key] = int.Parse(pair.Value.ToString());
				}
				
				if(jsonData.ContainsKey(JSON_CORE_LIST_NAME)){
					var unitListData2 = DataGetter.GetDictData<Dictionary<string, object>>(jsonData, JSON_CORE_LIST_NAME, false );
					foreach(var pair in unitListData2)
					{
						m_SelectedSortCoreCategory[pair.Key] = int.Parse(pair.Value.ToString());
					}
				}
				
				var unitListData3 = DataGetter.GetDictData<Dictionary<string, object>>(jsonData, JSON_SELECT_BASE_UNIT_LIST_NAME, false );
				foreach(var pair in unitListData3)
				{
					m_SelectedBaseUnitId[pair.Key] = int.Parse(pair.Value.ToString());
				}
				
				if(jsonData.ContainsKey(JSON_ASCEND_DESCEND_LIST_NAME)) {
					var unitListData4 = DataGetter.GetDictData<Dictionary<string, object>>(jsonData, JSON_ASCEND_DESCEND_LIST_NAME, false );
					foreach(var pair in unitListData4)
					{
						m_SelectedAscendDescend[pair.Key] = int.Parse(pair.Value.ToString());
					}
				}
				
				if(jsonData.ContainsKey(JSON_LVMAX_DISP_LIST_NAME)) {
					var unitListData5 = DataGetter.GetDictData<Dictionary<string, object>>(jsonData, JSON_LVMAX_DISP_LIST_NAME, false );
					foreach(var pair in unitListData5)
					{
						m_SelectedLvMaxDisp[pair.Key] = int.Parse(pair.Value.ToString());
					}
				}
				
				if(jsonData.ContainsKey(JSON_UPDATE_TIME_NAME)) {
					var unitTimeData = DataGetter.GetDictData<Dictionary<string, object>>(jsonData, JSON_UPDATE_TIME_NAME, false );
					foreach(var pair in unitTimeData) {
						m_MissionUpdateTime[pair.Key] = pair.Value.ToString();
					}
				}

//			チャットスタンプ使用回数
				if( jsonData.ContainsKey(JSON_CHATSTAMPHISTORY_NAME) ) {
					Dictionary<string, object>	temp_dic	= DataGetter.GetDictData<Dictionary<string, object>>( jsonData, JSON_CHATSTAMPHISTORY_NAME, false );
					foreach(var pair in temp_dic) {
						m_ChatStampUseHistory[ pair.Key ]	= pair.Value.ToString();
					}
				}

			});
		}
	}

	public int m_SelectSortPartnerUserIsAsc = 0;															// 選択順昇順フラグ（助っ人選択画面向け）
	public int m_SelectSortPartnerUserTypeCd = 0;																// 選択中ソート条件（助っ人選択画面向け）

	public int[] m_SelectSortFriendUserIsSorts = new int[3];						// 選択中ソート条件（フレンド、フォロー、フォロワー）
	public int[] m_SelectSortFriendUserIsAscs = new int[3];						// 選択順昇順フラグ（フレンド、フォロー、フォロワー）

	/// <summary>
	/// Categories 0 to 2 each map to one PlayerPrefs key; anything from 3 up is ignored, which
	/// keeps the three-slot arrays in range.
	/// </summary>
	public void SaveSelectSortFriendUserIsSort(int nCd, FriendListMenu.eFriendTabCategory category)
	{
		if ((int)category >= 3) { return; }
		
		string sSaveName = string.Empty;
		switch (category) {
		case FriendListMenu.eFriendTabCategory.Friend: 		sSaveName = CONST_FRIEND_SORT_SAVE_NAME; 	break;
		case FriendListMenu.eFriendTabCategory.Follow: 		sSaveName = CONST_FOLLOW_SORT_SAVE_NAME; 	break;
		case FriendListMenu.eFriendTabCategory.Follower: 	sSaveName = CONST_FOLLOWER_SORT_SAVE_NAME; 	break;
		}
		
		PlayerPrefs.SetInt(sSaveName , nCd);
	}

	/// <summary>
	/// Also caches the value in m_SelectSortFriendUserIsSorts; PlayerPrefs.GetInt returns 0 when
	/// nothing was saved.
	/// </summary>
	public int LoadSelectSortFriendUserIsSort(FriendListMenu.eFriendTabCategory category)
	{
		if ((int)category >= 3) { return 0; }
		
		string sSaveName = string.Empty;
		switch (category) {
		case FriendListMenu.eFriendTabCategory.Friend: 		sSaveName = CONST_FRIEND_SORT_SAVE_NAME; 	break;
		case FriendListMenu.eFriendTabCategory.Follow: 		sSaveName = CONST_FOLLOW_SORT_SAVE_NAME; 	break;
		case FriendListMenu.eFriendTabCategory.Follower: 	sSaveName = CONST_FOLLOWER_SORT_SAVE_NAME; 	break;
		}
		
		m_SelectSortFriendUserIsSorts[(int)category] = PlayerPrefs.GetInt(sSaveName);
		return m_SelectSortFriendUserIsSorts[(int)category];
	}

	/// <summary>
	/// Same key scheme as the sort save, using the ascending-flag keys.
	/// </summary>
	public void SaveSelectSortFriendUserIsAsc(int nAsc, FriendListMenu.eFriendTabCategory category)
	{
		if ((int)category >= 3) { return; }
		
		string sSaveName = string.Empty;
		switch (category) {
		case FriendListMenu.eFriendTabCategory.Friend: 		sSaveName = CONST_FRIEND_ASC_SAVE_NAME; 	break;
		case FriendListMenu.eFriendTabCategory.Follow: 		sSaveName = CONST_FOLLOW_ASC_SAVE_NAME; 	break;
		case FriendListMenu.eFriendTabCategory.Follower: 	sSaveName = CONST_FOLLOWER_ASC_SAVE_NAME; 	break;
		}
		
		PlayerPrefs.SetInt(sSaveName, nAsc);
	}

	/// <summary>
	/// Caches in m_SelectSortFriendUserIsAscs and returns 0 for a category from 3 up or for a key
	/// never saved.
	/// </summary>
	public int LoadSelectSortFriendUserIsAsc(FriendListMenu.eFriendTabCategory category)
	{
		if ((int)category >= 3) { return 0; }
		
		string sSaveName = string.Empty;
		switch (category) {
		case FriendListMenu.eFriendTabCategory.Friend: 		sSaveName = CONST_FRIEND_ASC_SAVE_NAME; 	break;
		case FriendListMenu.eFriendTabCategory.Follow: 		sSaveName = CONST_FOLLOW_ASC_SAVE_NAME; 	break;
		case FriendListMenu.eFriendTabCategory.Follower: 	sSaveName = CONST_FOLLOWER_ASC_SAVE_NAME; 	break;
		}
		
		m_SelectSortFriendUserIsAscs[(int)category] = PlayerPrefs.GetInt(sSaveName);
		return m_SelectSortFriendUserIsAscs[(int)category];
	}
	
	
	/// <summary>
	/// Partner sort settings use fixed PlayerPrefs keys with no split per category.
	/// </summary>
	public void SaveSelectSortPartnerUserIsAsc( int nAsc )
	{
		const string CONST_SAVE_NAME = "select_sort_partner_user_is_asc";

		PlayerPrefs.SetInt(CONST_SAVE_NAME, nAsc);
	}
	
	/// <summary>
	/// Caches the loaded flag in m_SelectSortPartnerUserIsAsc; it is 0 when never saved.
	/// </summary>
	public int LoadSelectSortPartnerUserIsAsc()
	{
		const string CONST_SAVE_NAME = "select_sort_partner_user_is_asc";
		
		m_SelectSortPartnerUserIsAsc = PlayerPrefs.GetInt(CONST_SAVE_NAME);
		return m_SelectSortPartnerUserIsAsc;
	}
	
	public void SaveSelectSortPartnerUserTypeCd(int nCd)
	{
		const string CONST_SAVE_NAME = "select_sort_partner_user_type_cd";
		
		PlayerPrefs.SetInt(CONST_SAVE_NAME, nCd);
	}
	
	public int LoadSelectSortPartnerUserTypeCd()
	{
		const string CONST_SAVE_NAME = "select_sort_partner_user_type_cd";
		
		m_SelectSortPartnerUserTypeCd = PlayerPrefs.GetInt(CONST_SAVE_NAME);
		
		return m_SelectSortPartnerUserTypeCd;
	}
	
	/// <summary>
	/// Works on a copy of UnitList. filter holds four codes matched by equality: [0] shot type, [1]
	/// rarity, [2] breed, [3] shot fire, and 0 in a slot skips that test, so the array needs at
	/// least four entries. For example {0, 4, 0, 0} keeps only units whose rarity code is 4.
	/// </summary>
	public List<UserUnitListData> GetFilterUnitList(int [] filter) 
	{
		var list = new List<UserUnitListData>(UnitList);
		if(filter == null) return list;
		
		int value = filter[0];
		if(value != 0)
		{
			// Walking from the end keeps the indexes of unvisited items valid while removing.
			for(int i = list.Count-1; i >= 0; --i)
			{
				if(list[i].MasterData.unit_shot_type_cd != value) {
					list.Remove(list[i]);
				}
			}
		}
		
		value = filter[1];
		if(value != 0)
		{
			for(int i = list.Count-1; i >= 0; --i)
			{
				if(list[i].MasterData.rarity != value) {
					list.Remove(list[i]);
				}
			}
		}
		
		value = filter[2];
		if(value != 0)
		{
			for(int i = list.Count-1; i >= 0; --i)
			{
				if(list[i].MasterData.unit_breed_cd != value) {
					list.Remove(list[i]);
				}
			}
		}

		value = filter[3];
		if(value != 0)
		{
			for(int i = list.Count-1; i >= 0; --i)
			{
				if(list[i].MasterData.unit_shot_fire_cd != value) {
					list.Remove(list[i]);
				}
			}
		}
		
		return list;
	}


	/// <summary>
    /// チェックボックスでのフィルター対応
    /// </summary>
    /// <returns>The filter unit list.</returns>
    /// <param name="filter">Filter.</param>
    public List<UserUnitListData> GetFilterSortUnitList(bool[] filter)
    {
		// Filters a copy of UnitList, so the stored list is untouched.
		List<UserUnitListData> list = new List<UserUnitListData>( UnitList );
		return GetFilterSortUnitList( filter, ref list);
	}
	
	/// <summary>
	/// Removes, in place, each unit that fails any of five groups: shot type, rarity, breed, arcana
	/// type and shot fire. Within a group a unit stays when at least one checked flag matches its
	/// code, so a group with no checked flag removes every unit. The same list is also returned.
	/// </summary>
	public List<UserUnitListData> GetFilterSortUnitList(bool[] filter, ref List<UserUnitListData> unit_list)
	{
        if (filter == null) {
            return unit_list;
		}

        // Iterates backwards; after a removal, lp still points at a valid earlier element on the
        // next pass.
        for (int lp = unit_list.Count - 1; lp < unit_list.Count && lp >= 0; lp--) {
            MasterUnit.MasterUnitData munit_w = unit_list[lp].MasterData;
            // bcheckfilter true means no checked flag in the current group has matched yet; a
            // match clears it and the unit survives that group.
            bool bcheckfilter = true;

            //攻撃弾
            if (filter[(int)eUnitSortFilterIndex.BulletStrike]) {
                if (munit_w.unit_shot_type_cd == 1) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.BulletTechnical]) {
                if (munit_w.unit_shot_type_cd == 2) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.BulletRange]) {
                if (munit_w.unit_shot_type_cd == 3) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.BulletHeel]) {
                if (munit_w.unit_shot_type_cd == 4) {
                    bcheckfilter = false;
                }
            }
            if (bcheckfilter) {
                unit_list.Remove(unit_list[lp]);
                continue;
            }

            //ユニットレアリティ
            bcheckfilter = true;
            // Rarity flags map UR to 5 down to N at 1. With only RaritySR and RarityR checked, a
            // unit of rarity 5 keeps bcheckfilter true and is removed.
            if (filter[(int)eUnitSortFilterIndex.RarityUR]) {
                if (munit_w.rarity == 5) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.RaritySR]) {
                if (munit_w.rarity == 4) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.RarityR]) {
                if (munit_w.rarity == 3) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.RarityHN]) {
                if (munit_w.rarity == 2) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.RarityN]) {
                if (munit_w.rarity == 1) {
                    bcheckfilter = false;
                }
            }
            if (bcheckfilter) {
                unit_list.Remove(unit_list[lp]);
                continue;
            }

            //ユニット種族
            bcheckfilter = true;
            // Breed flags do not follow code order: People 1, Ahito 2, Spirit 3, Angel 4, Devil 5,
            // Mechanic 6, God 7.
            if (filter[(int)eUnitSortFilterIndex.BreedPeople]) {
                if (munit_w.unit_breed_cd == 1) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.BreedAngel]) {
                if (munit_w.unit_breed_cd == 4) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.BreedDevil]) {
                if (munit_w.unit_breed_cd == 5) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.BreedMechanic]) {
                if (munit_w.unit_breed_cd == 6) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.BreedAhito]) {
                if (munit_w.unit_breed_cd == 2) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.BreedSpirit]) {
                if (munit_w.unit_breed_cd == 3) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.BreedGod]) {
                if (munit_w.unit_breed_cd == 7) {
                    bcheckfilter = false;
                }
            }
            if (bcheckfilter) {
                unit_list.Remove(unit_list[lp]);
                continue;
            }

            // The arcana is looked up in the master by the string form of the unit's
            // mst_arcana_ids.
            MasterArcana.Data arcana_d = MasterArcana.Get(munit_w.mst_arcana_ids.ToString());

            //厄災の種類
            bcheckfilter = true;
            // A unit whose arcana is not found passes this group whatever the arcana flags are.
            if (arcana_d == null) {
                bcheckfilter = false;
            } else {
                // ArcanaSupport matches the Defence type and ArcanaBlock matches the Evil type.
                if (filter[(int)eUnitSortFilterIndex.ArcanaAttack]) {
                    if (arcana_d.arcana_type_cd == MasterArcana.eTypeCd.Attack) {
                        bcheckfilter = false;
                    }
                }
                if (filter[(int)eUnitSortFilterIndex.ArcanaSupport]) {
                    if (arcana_d.arcana_type_cd == MasterArcana.eTypeCd.Defence) {
                        bcheckfilter = false;
                    }
                }
                if (filter[(int)eUnitSortFilterIndex.ArcanaBlock]) {
                    if (arcana_d.arcana_type_cd == MasterArcana.eTypeCd.Evil) {
                        bcheckfilter = false;
                    }
                }
                if (filter[(int)eUnitSortFilterIndex.ArcanaCure]) {
                    if (arcana_d.arcana_type_cd == MasterArcana.eTypeCd.Cure) {
                        bcheckfilter = false;
                    }
                }
            }
            if (bcheckfilter) {
                unit_list.Remove(unit_list[lp]);
                continue;
            }

            //射撃手段属性
            bcheckfilter = true;
            // Shot-fire flags map Gain 1, Rush 2, Penetoreito 3, Homing 4, Trident 5, Shotgun 6,
            // Bomb 7, Burst 8, BarrettHeel 9.
            if (filter[(int)eUnitSortFilterIndex.ShotFireGain]) {
                if (munit_w.unit_shot_fire_cd == 1) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.ShotFireHoming]) {
                if (munit_w.unit_shot_fire_cd == 4) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.ShotFirePenetoreito]) {
                if (munit_w.unit_shot_fire_cd == 3) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.ShotFireBomb]) {
                if (munit_w.unit_shot_fire_cd == 7) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.ShotFireBurst]) {
                if (munit_w.unit_shot_fire_cd == 8) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.ShotFireRush]) {
                if (munit_w.unit_shot_fire_cd == 2) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.ShotFireTrident]) {
                if (munit_w.unit_shot_fire_cd == 5) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.ShotFireShotgun]) {
                if (munit_w.unit_shot_fire_cd == 6) {
                    bcheckfilter = false;
                }
            }
            if (filter[(int)eUnitSortFilterIndex.ShotFireBarrettHeel]) {
                if (munit_w.unit_shot_fire_cd == 9) {
                    bcheckfilter = false;
                }
            }

            if (bcheckfilter) {
                unit_list.Remove(unit_list[lp]);
                continue;
            }
        }

		return unit_list;
	}
	
	
	/// <summary>
	/// Copies list, or UnitList when it is null, records the sort index and ascending flag for the
	/// screen and optionally saves, sorts, then applies the checkbox filter, the master show_flag
	/// and, on the power-up base screen, the max-level rule. The ascending flag is only recorded
	/// here; none of the comparisons read it.
	/// </summary>
	public List<UserUnitListData> GetSortedUnitList(int index, SceneManager.eScreenState screenState, List<UserUnitListData> list = null, bool isSave = true, bool filterFlg = true, bool refShowFlg = true )
	{
		var unitList = new List<UserUnitListData>(list == null? UnitList : list);

		if(index <= -1)
		{
			index = (int)eUnitSortIndex.Max;
		}

		// The multi-select screen keeps separate choices for wall and non-wall mode under
		// screenState*10 plus 1 for wall, so a screen value of 12 stores under 120 or 121; callers
		// of GetSortIndex for that screen must pass the combined number.
		if( screenState != SceneManager.eScreenState.UnitSelectMultiMenu) {
			m_SelectedSortCategory[((int)screenState).ToString()] = index;
			m_SelectedAscendDescend[((int)screenState).ToString()] = m_SelectSortUnitIsAsc? 1:0;
		} else {
			m_SelectedSortCategory[((int)screenState*10+ (UnitSelectMultiMenu.IsWall?1:0)).ToString()] = index;
			m_SelectedAscendDescend[((int)screenState*10+ (UnitSelectMultiMenu.IsWall?1:0)).ToString()] = m_SelectSortUnitIsAsc? 1:0;
		}

		// Only the power-up base screen remembers its max-level display choice; every other screen
		// writes 0.
		if(screenState == SceneManager.eScreenState.UnitSelectBasePowerUpMenu) {
			m_SelectedLvMaxDisp[((int)screenState).ToString()] = m_SelectSortUnitIsLvMaxDisp? 1:0;
		} else {
			m_SelectedLvMaxDisp[((int)screenState).ToString()] = 0;
		}
		// With isSave false the choice still changes in memory but nothing is written to disk.
		if(isSave) SaveUnitConfigData();

		// Each case hands the primary difference, with b, to the item's own Sort; operand order
		// sets direction, b minus a for Favorite, GotTime, Rarity, Cost, Level, stats, membership
		// and book number, and a minus b for Bullet, Breed and SortNo. An index outside the enum
		// matches no case and keeps the copied order.
		switch((eUnitSortIndex)index)
		{
		case eUnitSortIndex.Favorite:	unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.Favorite - a.Favorite, b); }); 			break;
		case eUnitSortIndex.GotTime:	unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.GotTime.CompareTo(a.GotTime), b); });		break;
		case eUnitSortIndex.Rarity:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.Rarity - a.Rarity, b); }); 				break;
		case eUnitSortIndex.Cost:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.Cost - a.Cost, b); }); 					break;
		case eUnitSortIndex.Bullet:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(a.BulletType-b.BulletType, b); }); 		break;
		case eUnitSortIndex.Breed:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(a.BreedType-b.BreedType, b); }); 			break;
		case eUnitSortIndex.Level:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.Level-a.Level, b); }); 					break;
		case eUnitSortIndex.Hp:			unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.GetStatus(OokamiConst.eStatusType.Hp, 	UserUnitListData.eCoreSelect.both) - a.GetStatus(OokamiConst.eStatusType.Hp, 	UserUnitListData.eCoreSelect.both), b); }); break;
		case eUnitSortIndex.Atk:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.GetStatus(OokamiConst.eStatusType.Atk, 	UserUnitListData.eCoreSelect.both) - a.GetStatus(OokamiConst.eStatusType.Atk, 	UserUnitListData.eCoreSelect.both), b); }); break;
		case eUnitSortIndex.Def:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.GetStatus(OokamiConst.eStatusType.Def, 	UserUnitListData.eCoreSelect.both) - a.GetStatus(OokamiConst.eStatusType.Def, 	UserUnitListData.eCoreSelect.both), b); }); break;
		case eUnitSortIndex.Cure:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.GetStatus(OokamiConst.eStatusType.Cure, 	UserUnitListData.eCoreSelect.both) - a.GetStatus(OokamiConst.eStatusType.Cure, 	UserUnitListData.eCoreSelect.both), b); }); break;

		// These compare the units' isPartyCorpsContains and isCorpsPartyContains values, larger
		// first.
		case eUnitSortIndex.InParty:	unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.isPartyCorpsContains.CompareTo(a.isPartyCorpsContains) , b); }); 		break;
		case eUnitSortIndex.InCorps:	unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.isCorpsPartyContains.CompareTo(a.isCorpsPartyContains)  , b); }); 		break;

		case eUnitSortIndex.bookno:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(b.MasterData.book_no - a.MasterData.book_no, b); }); 					break;
		case eUnitSortIndex.Max:		unitList.Sort(delegate(UserUnitListData a, UserUnitListData b) { return a.Sort(a.SortNo - b.SortNo, b); });
									break;
		}
		// Passes the field rather than FilterIndexArray, so nothing is filtered while the field is
		// still null.
		if(filterFlg) {
			GetFilterSortUnitList(m_filterIndexArray, ref unitList);	
		}
		
		if(refShowFlg) {
			// Units whose master show_flag is false are dropped only when refShowFlg is true.
			for (int i = unitList.Count - 1; 0 <= i; i--) {
				if(!unitList[i].MasterData.show_flag) {
					unitList.Remove(unitList[i]);
				}
			}
		}

		// Max-level units are removed only on the power-up base screen and only while max-level
		// display is off.
		if(!m_SelectSortUnitIsLvMaxDisp && screenState==SceneManager.eScreenState.UnitSelectBasePowerUpMenu)
		{
			for(int i= unitList.Count-1; 0 <= i; i--){
				if(unitList[i].isMaxLevel()) {
					unitList.Remove(unitList[i]);
				}
			}
		}
		
		return unitList;
	}
	
	/// <summary>
	/// Same flow as units without any filtering: the index is stored for the screen in
	/// m_SelectedSortCoreCategory, with no ascending flag, the file is saved when isSave is true,
	/// and the copy is sorted.
	/// </summary>
	public List<UserCoreData> GetSortedCoreList(int index, SceneManager.eScreenState screenState, List<UserCoreData> list = null, bool isSave = true)
	{
		var coreList = new List<UserCoreData>(list == null? 
        UserCoreList : list);

		if(index <= -1)
		{
			index = (int)eCoreSortIndex.Max;
		}
		// Core screens are keyed by screen number alone, with no wall split.
		m_SelectedSortCoreCategory[((int)screenState).ToString()] = index;
		if(isSave) SaveUnitConfigData();

		switch((eCoreSortIndex)index)
		{
		// Bool fields are converted to 0 or 1 so that b minus a puts favorite and equipped cores
		// first.
		case eCoreSortIndex.Favorite:	coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(System.Convert.ToInt32(b.Favorite) - System.Convert.ToInt32(a.Favorite), b); }); 			break;
		case eCoreSortIndex.GotTime:	coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(b.GotTime.CompareTo(a.GotTime), b); });		break;
		case eCoreSortIndex.Rarity:		coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(b.Rarity - a.Rarity, b); }); 				break;
		case eCoreSortIndex.Skill:		coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(b.SlotCd.CompareTo(a.SlotCd), b); }); 					break;
		case eCoreSortIndex.Hp:			coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(b.GetStatus(OokamiConst.eStatusType.Hp) - a.GetStatus(OokamiConst.eStatusType.Hp), b); }); break;
		case eCoreSortIndex.Atk:		coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(b.GetStatus(OokamiConst.eStatusType.Atk) - a.GetStatus(OokamiConst.eStatusType.Atk), b); }); break;
		case eCoreSortIndex.Def:		coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(b.GetStatus(OokamiConst.eStatusType.Def) - a.GetStatus(OokamiConst.eStatusType.Def), b); }); break;
		case eCoreSortIndex.Cure:		coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(b.GetStatus(OokamiConst.eStatusType.Cure) - a.GetStatus(OokamiConst.eStatusType.Cure), b); }); break;
		case eCoreSortIndex.InParty:	coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(System.Convert.ToInt32(b.Equip) - System.Convert.ToInt32(a.Equip), b); }); 		break;
		case eCoreSortIndex.Max:		coreList.Sort(delegate(UserCoreData a, UserCoreData b) { return a.Sort(a.SortNo - b.SortNo, b); });
									break;
		}
		return coreList;
	}
	
	/// <summary>
	/// UserUnitId to unit; built by the UnitList setter and AddUnit, trimmed by RemoveUnit.
	/// </summary>
	private Dictionary<int, UserUnitListData> m_UserUnitDic = null;
	
	
	/// <summary>
	/// Mirrors UnitList, but the lookup is keyed by SortNo and only adds missing keys, so among
	/// duplicates the first food wins and entries from earlier lists stay.
	/// </summary>
	public List<UserFoodData> FoodList
	{
		get {
			if(m_UserFoodList == null) {
				m_UserFoodList = new List<UserFoodData>();
			}
			return m_UserFoodList;
		}
		private set { 
			if(m_UserFoodDic == null) {
				m_UserFoodDic = new Dictionary<int, UserFoodData>();
			}
			foreach(var d in value) {
				if(!m_UserFoodDic.ContainsKey(d.SortNo)) {
					m_UserFoodDic.Add(d.SortNo, d);
				}
			}
			m_UserFoodList = value;
		}
	}

	/// <summary>
	/// Null or empty JSON returns false with no change; otherwise the parsed array goes to
	/// SetUserUnitList, which also returns false for anything that is not a non-empty array.
	/// </summary>
	public bool SetUnitList( string json ) {
		if(string.IsNullOrEmpty(json)) {
			return false;
		}
		return SetUserUnitList(Json.Deserialize(json) as List<object>);
	}

	/// <summary>
	/// An empty list returns false and leaves the current units in place. Units are assigned
	/// through the UnitList setter only after all entries are built, which also refreshes party
	/// state.
	/// </summary>
	public bool SetUserUnitList( List<object> list ) {
		if (list == null || list.Count == 0) { 
			return false; 
		}
		
		List<UserUnitListData> unitList = new List<UserUnitListData>();
		foreach (var userUnitDataObj in list) 
		{
			Dictionary<string, object> userUnitDataDict = userUnitDataObj as Dictionary<string, object>;
			UserUnitListData unitData = new UserUnitListData(userUnitDataDict);
			if (unitData != null) {
				unitList.Add(unitData);
			} else {
				return false;
			}
		}
		UnitList = unitList;
		
		return true;
	}
	
	public bool SetFoodList( string text ) {
		return SetFoodList(Json.Deserialize(text) as List<object>);
	}
	
	public bool SetFoodList( List<object> list ) {
		if (list == null || list.Count == 0) { 
			return false; 
		}
		
		List<UserFoodData> foodList = new List<UserFoodData>();
		foreach (var foodDataObj in list) 
		{
			Dictionary<string, object> userFoodDataDict = foodDataObj as Dictionary<string, object>;
			UserFoodData foodData = new UserFoodData(userFoodDataDict);
			if (foodData != null) {
				foodList.Add(foodData);
			} else {
				return false;
			}
		}
		FoodList = foodList;
		
		return true;
	}
	
	/// <summary>
	/// Expands each stack into single entries: a food with FoodCount 3 becomes three entries with
	/// FoodCount 1. SortNo is taken from the master sort_no rather than from the stack's own
	/// SortNo.
	/// </summary>
	public List<UserFoodData> GetFoodSingleList() {
		List<UserFoodData> foodList = new List<UserFoodData>();
		List<UserFoodData> list = FoodList;
		for (int i = 0; i < list.Count; i++) {
			for(int j = 0; j < list[i].FoodCount; ++j) {
				UserFoodData data = new UserFoodData();
				data.MstFoodId = list [i].MstFoodId;
				data.UserFoodId = list [i].UserFoodId;
				data.SortNo = list [i].MasterData.sort_no;
				data.FoodCount = 1;
				foodList.Add (data);
			}
		}
		
		return foodList;
	}
	/// <summary>
	/// Copies only stacks with a positive count, keeping their counts.
	/// </summary>
	public List<UserFoodData> GetFoodLargerZeroList() {
		List<UserFoodData> foodList = new List<UserFoodData>();
		List<UserFoodData> list = FoodList;
		for (int i = 0; i < list.Count; i++) {
			if(list[i].FoodCount > 0) {
				UserFoodData data = new UserFoodData();
				data.MstFoodId = list [i].MstFoodId;
				data.UserFoodId = list [i].UserFoodId;
				data.SortNo = list [i].MasterData.sort_no;
				data.FoodCount = list[i].FoodCount;
				foodList.Add (data);
			}
		}
		
		return foodList;
	}
	/// <summary>
	/// Returns the count of the first stack with that master id, or 0 when there is none.
	/// </summary>
	public int GetMstFoodConut(int MstFoodId) {
		int foodCount = 0;
		if(FoodList == null) {
			return foodCount;
		}
		List<UserFoodData> list = FoodList;
		for(int i = 0; i < list.Count; i++) {
			if(MstFoodId == list[i].MstFoodId) {
				foodCount = list[i].FoodCount;
				break;
			}
		}
		return foodCount;
	}
	
	/// <summary>
	/// Replaces the list reference only, with no dictionary update and no party refresh, unlike
	/// assigning through UnitList.
	/// </summary>
	public void SetUserUnitList(List<UserUnitListData> list)	{ m_unitList = list; }
	
	/// <summary>
	/// Adds to the list and upserts into m_UserUnitDic, creating the dictionary if needed; party
	/// state is not recalculated.
	/// </summary>
	public void AddUnit(UserUnitListData unit) {
		UnitList.Add(unit);
		if(m_UserUnitDic == null) {
			m_UserUnitDic = new Dictionary<int, UserUnitListData>();
		}
		m_UserUnitDic[unit.UserUnitId] = unit;
	}
	
	public void AddUnitList(List<UserUnitListData> unitList) {
		for(int u = 0; u < unitList.Count; ++u) {
			var unit = unitList[u];
			if(unit == null) continue;
			
			AddUnit(unit);
		}
	}
	
	/// <summary>
	/// Both the dictionary and the list must already exist; party state is not recalculated.
	/// </summary>
	public void RemoveUnit(UserUnitListData unit) {
		m_UserUnitDic.Remove(unit.UserUnitId);
		m_unitList.Remove(unit);
	}
	
	public void RemoveUnitList(List<UserUnitListData> list) {
		foreach (UserUnitListData unit in list) {
			RemoveUnit(unit);
		}
	}
	
	/// <summary>
	/// Overload that replaces the food list reference only, leaving m_UserFoodDic as it is.
	/// </summary>
	public void SetUserUnitList(List<UserFoodData> list)	{ m_UserFoodList = list; }
	
	/// <summary>
	/// Removes by SortNo, matching the key the FoodList setter uses; m_UserFoodDic must already
	/// exist.
	/// </summary>
	public void RemoveFood(UserFoodData data) {
		m_UserFoodDic.Remove(data.SortNo);
		m_UserFoodList.Remove(data);
	}
	
	public void RemoveFoodList(List<UserFoodData> list) {
		foreach(var data in list) {
			RemoveFood(data);
		}
	}
	
	/// <summary>
	/// Counts foods whose master enhancement_cd equals the type's numeric value; returns 0 when no
	/// food list was set.
	/// </summary>
	public int GetFoodTypeCount(UserFoodData.eFoodType type) {
		List<UserFoodData> list = new List<UserFoodData>();
		float time = TimeManager.realtimeSinceStartup;
		if(m_UserFoodList == null) return 0;
		
		foreach (var foodData in m_UserFoodList)
		{
			if ((int)type != foodData.MasterData.enhancement_cd) {
				continue;
			}
			list.Add (foodData);
		}
		
		time = Time.realtimeSinceStartup - time;
		return list.Count;
	}
	
	/// <summary>
	/// Fixed at CNT_PARTY_LENGTH here, but SetUserPartyList replaces it with an array sized to the
	/// server response.
	/// </summary>
	private UserParty[] m_partyList
		= new UserParty[OokamiConst.CNT_PARTY_LENGTH];
	/// <summary>
	/// User unit ids of every unit in any party (bullet, wall and leader), rebuilt by
	/// UpdatePartyList and read by IsParty and the membership code methods.
	/// </summary>
	private List<int> m_PartyIdList = new List<int>();
	/// <summary>
	/// Corps and corps preset unit ids; AddCorpsIdList and AddCorpsPresetIdList skip duplicates.
	/// </summary>
	private List<int> m_CorpsIdList = new List<int>();
	private List<int> m_CorpsPresetIdList = new List<int>();
	
	private UserAccessoryData m_CurrentEquip = null;
	
	/// <summary>
	/// idx must lie inside the current array; m_PartyIdList is recomputed right after.
	/// </summary>
	public void SetParty(int idx, UserParty party) {
		m_partyList[idx] = party;
		
		UpdatePartyList();
	}
	
	public int ChkCurrentBulletParty(List<UserUnitListData> list) {
        return 0;
    }

	
	/// <summary>
	/// Collects parties starting at deck number no and wrapping past the last one; the loop runs
	/// CNT_PARTY_LENGTH + 1 times, so the start party appears at both ends. With a length of 3 and
	/// no of 2 the result is parties 2, 3, 1, 2.
	/// </summary>
	public List<UserParty> GetPartyList(int no = 1) {
		var list = new List<UserParty>();
		if(no < 1) no = 1;

		int faile =0;
		int idx = no;

		while(true) {
			if(faile > OokamiConst.CNT_PARTY_LENGTH) break;
			list.Add(GetPartyFormNo(idx));
			if(idx == OokamiConst.CNT_PARTY_LENGTH) idx = 0;
			faile++;
			idx++;
		}
		
		return list;
	}

	/// <summary>
	/// Creates the array and the requested UserParty lazily; index is 0-based and must lie inside
	/// the array.
	/// </summary>
	public UserParty GetParty(int index)
	{

		if(null == m_partyList || m_partyList.Length == 0) {
			m_partyList	= new UserParty[OokamiConst.CNT_PARTY_LENGTH];
		}
		if (m_partyList [index] == null) {
			m_partyList [index] = new UserParty (index);
		}
		return m_partyList [index];
	}

	/// <summary>
	/// Deck numbers are 1-based, so deck 1 maps to index 0.
	/// </summary>
	public UserParty GetCurrentParty()
	{
		int party_id  = this.GetCurrentPartyID ();
		return this.GetParty (party_id - 1);
	}
	
	public int GetCurrentPartyID()
	{
		return this.CurrentDeckNo;
	}
	
	/// <summary>
	/// Returns -1 for an index past the end or an empty slot.
	/// </summary>
	public int FindPartyCdFormIndex(int idx) {
		if(idx >= m_partyList.Length) return -1;
		var p = m_partyList[idx];
		if(p == null) return -1;
		return p.PartyId;
	}
	
	/// <summary>
	/// The setter rebuilds m_UserPartyDic by PartyId, skipping empty slots; Dictionary.Add throws
	/// if two parties share a PartyId.
	/// </summary>
	public UserParty[] UserPartyList {
		get {
			if(m_partyList == null) {
				m_partyList = new UserParty[OokamiConst.CNT_PARTY_LENGTH];
			}
			return m_partyList;
		}
		set {
			m_partyList = value;
			if(m_UserPartyDic == null) {
				m_UserPartyDic = new Dictionary<int, UserParty>();
			}else {
				m_UserPartyDic.Clear();
			}
			
			foreach(var p in value)	{
				if(p == null) continue;
				m_UserPartyDic.Add(p.PartyId, p);
			}
			
			UpdatePartyList();
		}
	}
	
	private Dictionary<int, UserParty> m_UserPartyDic = null;
	
	/// <summary>
	/// Null when the dictionary was never built; an unknown id falls back to the first party rather
	/// than null.
	/// </summary>
	public UserParty GetPartyFormId(int cd) {
		
		UserParty p = null;
		if(m_UserPartyDic == null) {
			return null;
		}
		
		if(m_UserPartyDic.TryGetValue(cd, out p))
		{
			return p;
		}
		
		return m_partyList[0];
	}
	
	/// <summary>
	/// 1-based; numbers out of range fall back to the first party.
	/// </summary>
	public UserParty GetPartyFormNo(int no) {
		if(no > OokamiConst.CNT_PARTY_LENGTH || no < 1) {
			return m_partyList[0];
		}
		return m_partyList[no -1];
	}

	/// <summary>
	/// Replaces the array with one slot per response entry; each slot starts empty and index i is
	/// used once, so each party is stored directly and the Overwrite branch does not run here.
	/// Assigning UserPartyList then rebuilds the id dictionary and party ids.
	/// </summary>
	public bool SetUserPartyList( List<object> resDataList ) {
		m_partyList = new UserParty[resDataList.Count];
		
		for (int i = 0; i < resDataList.Count; ++i) 
		{
			var userPartyDict = resDataList[i] as Dictionary<string, object>;
			var party = new UserParty( userPartyDict );
			party.index = i;
			if(m_partyList[party.index] == null) {
				m_partyList[party.index] = party;
			}else {
				m_partyList[party.index].Overwrite(party);
			}
		}

		UserPartyList = m_partyList;
		UpdatePartyList();
		
		return true;
	}
	
	/// <summary>
	/// Bullet unit ids are added without a duplicate check, wall ids only when not present yet, and
	/// the leader id in every case; duplicates do not change Contains answers.
	/// </summary>
	public void UpdatePartyList()
	{
		m_PartyIdList.Clear();
		foreach(UserParty p in m_partyList) {
			if(p == null) continue;
			
			foreach(var u in p.GetBulletUnitArray())
			{
				if(u == null) continue;
				m_PartyIdList.Add(u.UserUnitId);
			}
			
			foreach(var u in p.GetWallUnitArray())
			{
				if(u == null) continue;
				if(m_PartyIdList.Contains(u.UserUnitId)) continue;
				
				m_PartyIdList.Add(u.UserUnitId);
			}

			if(p.GetLeaderUnit() != null) {
				m_PartyIdList.Add(p.GetLeaderUnit().UserUnitId);
			}
		}
	}

	/// <summary>
	/// Goes through GetPartyList with its default start of 1, so the first party is refreshed
	/// twice.
	/// </summary>
	public void RefreshAllParty() {
		var parties = GetPartyList();
		foreach(var p in  parties) {
			if(p == null) continue;
			p.Refresh();
		}
	}

	/// <summary>
	/// CorpsのUserUnitId
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void AddCorpsIdList(int id)
	{
		// Ids already present are skipped.
		if(CorpsIdList.Contains(id)) {
			return;
		}
		m_CorpsIdList.Add(id);
	}

	public void AddCorpsPresetIdList(int id)
	{
		if(CorpsPresetIdList.Contains(id)) {
			return;
		}
		m_CorpsPresetIdList.Add(id);
	}

	public void ClearCorpsIds()
	{
		CorpsIdList.Clear();
	}

	public void ClearCorpsPresetIds()
	{
		CorpsPresetIdList.Clear();
	}

	/// <summary>
	/// パーティに組み込まれているか
	/// </summary>
	/// <returns><c>true</c> if this instance is party the specified containCorps; otherwise, <c>false</c>.</returns>
	public bool IsParty(int UserUnitId, bool containCorps = false, bool containCorpsPreset = false)
	{
		// Party membership is checked first; the corps and preset lists count only when their
		// flags are set.
		var list = m_PartyIdList;
		foreach(var p in list) {
			if(p == UserUnitId) {
				return true;
			}
		}

		if(containCorps && CorpsIdList.Contains(UserUnitId)) {
			return true;
		}
		if(containCorpsPreset) {
			return CorpsPresetIdList.Contains(UserUnitId);
		}
		return false;
	}

	/// <summary>
	/// 返り値
	/// 99	=パーティ及びコープスに所属
	/// 98	=パーティ及びコープスプリセットに所属
	/// 97	=パーティのみに所属
	/// 96	=コープスのみに所属
	/// 95	=コープスプリセットのみに所属
	///  0	=所属していない
	/// </summary>
	public int IsPartyCorpsContains(int UserUnitId)
	{
		// Priority codes where party membership outranks corps: party with corps 99, party with
		// preset 98, party only 97, corps only 96, preset only 95. A unit in a corps and a preset
		// but in no party gives 96.
		bool isCorps = CorpsIdList.Contains(UserUnitId);
		bool isCorpsPreset = CorpsPresetIdList.Contains(UserUnitId);
		bool isParty = m_PartyIdList.Contains(UserUnitId);

		if(isCorps && isParty) {			
			return 99;
		}else if(isCorpsPreset && isParty) {
			return 98;
		}else if(isParty) {
			return 97;
		}else if(isCorps) {
			return 96;
		}else if(isCorpsPreset) {
			return 95;
		}
		return 0;
	}

	/// <summary>
	/// 返り値
	/// 99	=パーティ及びコープスに所属
	/// 98	=コープスのみに所属
	/// 97	=パーティ及びコープスプリセットに所属
	/// 96	=コープスプリセットのみに所属
	/// 95	=パーティのみに所属
	///  0	=所属していない
	/// </summary>
	public int IsCorpsPartyContains(int UserUnitId)
	{
		// Same inputs in corps-first order: a unit only in a corps gets 98 here but 96 from
		// IsPartyCorpsContains, so sorting by this code puts corps units ahead of party-only ones.
		bool isCorps = CorpsIdList.Contains(UserUnitId);
		bool isCorpsPreset = CorpsPresetIdList.Contains(UserUnitId);
		bool isParty = m_PartyIdList.Contains(UserUnitId);
		
		if(isCorps && isParty) {			
			return 99;
		}else if(isCorps) {
			return 98;
		}else if(isCorpsPreset && isParty) {
			return 97;
		}else if(isCorpsPreset) {
			return 96;
		}else if(isParty) {
			return 95;
		}
		return 0;
	}

	public void SetCurrentUserEquip(UserAccessoryData equip) { m_CurrentEquip = equip; }
	public UserAccessoryData GetCurrentUserEquip() { return m_CurrentEquip; }
	
	/// <summary>
	/// Null until SetUserAccessoryList runs; meanwhile the UserEquipList getter hands out a new
	/// empty list that is not stored.
	/// </summary>
	private List<UserAccessoryData> m_UserEquipList = null;
	public List<UserAccessoryData> UserEquipList 
	{
		get { 
			if(m_UserEquipList == null) {
				return new List<UserAccessoryData>();
			}
			return m_UserEquipList; 
		}
		private set { m_UserEquipList = value; }
	}
	
	/// <summary>
	/// Master accessory id to the list of owned accessories of that master.
	/// </summary>
	private Dictionary<int, List<UserAccessoryData>> m_UserEquipIndex = null;
	public Dictionary<int, List<UserAccessoryData>> UserEquipIndex 
	{
		get { 
			if(m_UserEquipIndex == null) {
				m_UserEquipIndex = new Dictionary<int, List<UserAccessoryData>>();
			}
			return m_UserEquipIndex; 
		}
		private set { m_UserEquipIndex = value; }
	}
	
	public int GetAccessoryHaveCount(int id)
	{
		var count = 0;
		if(UserEquipIndex.ContainsKey(id))
		{
			count = UserEquipIndex[id].Count;
		}
		
		return count;
	}
	
	/// <summary>
	/// Linear search by user equip id; m_UserEquipList must already be set for the loop to run.
	/// </summary>
	public UserAccessoryData GetUserAccessory(int id) 
	{
		UserAccessoryData data = null;
		foreach(var d in m_UserEquipList) {
			if(d.m_UsrUserEquipId == id) {
				data = d;
				break;
			}
		}
		return data;
	}

	/// <summary>
	/// Resets the current equip, then builds the list and master-id index in one pass. The new
	/// collections replace the old ones only after the whole list parses.
	/// </summary>
	public bool SetUserAccessoryList(List<object> resDataList )
	{

		SetCurrentUserEquip(null);
		var userEquipList = new List<UserAccessoryData>();
		var userEquipIndex = new Dictionary<int, List<UserAccessoryData>>();
		foreach (var userEquipObj in resDataList) 
		{
			var userEquipDataDict = userEquipObj as Dictionary<string, object>;
			var equip = new UserAccessoryData(userEquipDataDict);
			if (equip != null) {
				userEquipList.Add(equip);
				
				List<UserAccessoryData> sub = null;
				if(userEquipIndex.ContainsKey(equip.m_Mastar.mst_id))
				{
					sub = userEquipIndex[equip.m_Mastar.mst_id];
				}
				else
				{
					sub = new List<UserAccessoryData>();
					userEquipIndex.Add(equip.m_Mastar.mst_id, sub);
				}
				sub.Add(equip);
				
				// When several entries are flagged as equipped, the last one becomes current.
				if(equip.m_IsEquip)	{
					SetCurrentUserEquip(equip);
				}
			} else {
				return false;
			}
		}
		UserEquipIndex = userEquipIndex;
		UserEquipList = userEquipList;
		
		return true;
	}

	
	private List< UserMaterialData > m_UserMaterialList = null;
	public List<UserMaterialData> UserMaterialList 
	{
		get { 
			if(m_UserMaterialList == null) {
				m_UserMaterialList = new List<UserMaterialData>();
			}
			return m_UserMaterialList; 
		}
		private set { m_UserMaterialList = value; }
	}
	
	private Dictionary<int, UserMaterialData> m_UserMaterialIndex = null;
	public Dictionary<int, UserMaterialData> UserMaterialIndex 
	{
		get { 
			if(m_UserMaterialIndex == null) {
				m_UserMaterialIndex = new Dictionary<int, UserMaterialData>();
			}
			return m_UserMaterialIndex; 
		}
		private set { m_UserMaterialIndex = value; }
	}

	/// <summary>
	/// Returns 0 when the master id is not owned.
	/// </summary>
	public int GetMaterialHaveCount(int id)
	{
		var count = 0;
		if(UserMaterialIndex.ContainsKey(id))
		{
			count = UserMaterialIndex[id].m_UserMaterialCount;
		}

		return count;
	}
	
	public UserMaterialData GetMaterial(int id)
	{
		UserMaterialData data = null;
		if(UserMaterialIndex.ContainsKey(id))
		{
			data = UserMaterialIndex[id];
		}
		return data;
	}

	/// <summary>
	/// Dictionary.Add throws on two entries with the same master id.
	/// </summary>
	public bool SetUserMaterialList(List<object> resDataList )
	{
		var userMaterialList = new List<UserMaterialData>();
		var userMaterialIndex = new Dictionary<int, UserMaterialData>();

		foreach (var userMaterialObj in resDataList) 
		{
			
			var userMaterialDict = userMaterialObj as Dictionary<string, object>;
			var material = new UserMaterialData(userMaterialDict);
			if (material != null) {
				userMaterialList.Add(material);
				userMaterialIndex.Add(material.m_Mastar.mst_id, material);
			} else {
				return false;
			}
		}
		UserMaterialList = userMaterialList;
		UserMaterialIndex = userMaterialIndex;

		return true;
	}
	
	private List<UserCreatePlanData>	m_UserCreatePlanList = null;
	public List<UserCreatePlanData> UserCreatePlanList 
	{
		get { 
			if(m_UserCreatePlanList == null) {
				m_UserCreatePlanList = new List<UserCreatePlanData>();
			}
			return m_UserCreatePlanList; 
		}
		private set { m_UserCreatePlanList = value; }
	}
	
	//	生成マップ
	public bool SetUserCreatePlanList(List<object> resDataList )
	{
		// Reuses the existing list instance and clears it, so references taken from
		// UserCreatePlanList see the new entries. The owned count of each plan's product is read
		// by create_type: 12 from accessories, 4 from items, 3 from materials, 0 otherwise, so
		// accessory, item and material lists must be loaded first.
		var userCreatePlanList = UserCreatePlanList;
		userCreatePlanList.Clear();
		
		foreach (var userCreatePlanObj in resDataList) 
		{
			int mst_id		= DataGetter.GetDictData<int>(userCreatePlanObj as Dictionary<string, object>, "mst_build_map", false);
			// Each mst_build_map id must exist in MasterCreatePlan, because mast is used directly.
			var mast		= MasterBase<MasterCreatePlan, MasterCreatePlan.MasterCreatePlanData>.Get(mst_id.ToString());
			
			int haveCount	= 0;
			switch(mast.create_type) {
				case 12:	if(UserEquipIndex.ContainsKey(mast.mst_accessory_data.mst_id)) {
								haveCount	= UserEquipIndex[mast.mst_accessory_data.mst_id].Count;
							}
							break;
				case 4:		haveCount	= CheckUserItem(mast.mst_item_data.mst_id);
							break;
				case 3:		if(UserMaterialIndex.ContainsKey(mast.mst_material_data.mst_id)) {
								haveCount	= UserMaterialIndex[mast.mst_material_data.mst_id].m_UserMaterialCount;
							}
							break;
				default:	break;
			}
			bool EnableFlag = CheckCreateEnable( mast );
			UserCreatePlanData wData = new UserCreatePlanData(mast, haveCount, EnableFlag);
			{
				userCreatePlanList.Add(wData);
			}
		}
		return true;
	}
	
	/// <summary>
	/// Recomputes counts and enable flags in place on the existing entries.
	/// </summary>
	public void UpdateUserCreatePlanList()
	{
		var userCreatePlanList = UserCreatePlanList;
		
		foreach (var p in userCreatePlanList)
		{
			int haveCount	= 0;
			switch(p.m_Mastar.create_type) {
			case 12:	if(UserEquipIndex.ContainsKey(p.m_Mastar.mst_accessory_data.mst_id)) {
							haveCount	= UserEquipIndex[p.m_Mastar.mst_accessory_data.mst_id].Count;
						}
						break;
			case 4:		haveCount	= CheckUserItem(p.m_Mastar.mst_item_data.mst_id);
						break;
			case 3:		if(UserMaterialIndex.ContainsKey(p.m_Mastar.mst_material_data.mst_id)) {
							haveCount	= UserMaterialIndex[p.m_Mastar.mst_material_data.mst_id].m_UserMaterialCount;
						}
						break;
			default:	break;
			}
			bool EnableFlag = CheckCreateEnable( p.m_Mastar );
			p.UpdateParam(haveCount, EnableFlag);
		}
	}

	/*********/
	/* 代用素材 */
	
	public void SetSubstituteUserMaterialData( MasterMaterial.MasterMaterialData data )
	{
		// Creates the index on first use; Dictionary.Add throws if the same master id is
		// registered twice before ClearSubstituteUserMaterialData.
		if(m_SubstituteUserMaterialIndex == null)	{
			m_SubstituteUserMaterialIndex = new Dictionary<int, UserMaterialData>();
		}
		m_SubstituteUserMaterialIndex.Add( data.mst_id, new UserMaterialData( data ) );
	}


	/// <summary>
	/// The index starts null, so SetSubstituteUserMaterialData must have run at least once before
	/// this lookup.
	/// </summary>
	public UserMaterialData GetSubstituteUserMaterialData( int id )
	{
		UserMaterialData data = null;
		if(m_SubstituteUserMaterialIndex.ContainsKey(id)) {
			data = m_SubstituteUserMaterialIndex[id];
		}
		return data;
	}

	public void ClearSubstituteUserMaterialData( )
	{
		if(m_SubstituteUserMaterialIndex != null) {
			m_SubstituteUserMaterialIndex.Clear();
		}
	}
	
	private Dictionary<int, UserMaterialData> m_SubstituteUserMaterialIndex = null;

	/// <summary>
	/// Appends each needed material the user lacks enough of, with its required count, to the two
	/// parallel lists; callers own and clear them.
	/// </summary>
	public void GetShortageMaterialList( MasterCreatePlan.MasterCreatePlanData md, ref List<MasterMaterial.MasterMaterialData> material_list, ref List<int> count_list )
	{
		for( int cnt=0; cnt<md.needMaterial.Count; ++cnt ) {
			if( !CheckNeedMaterial( md.needMaterial[cnt], md.needMaterialCount[cnt] ) ) {
				material_list.Add( md.needMaterial[cnt] );
				count_list.Add( md.needMaterialCount[cnt] );
			}
		}
	}

	public void GetShortageMaterialList( MasterCore.Data md, ref List<MasterMaterial.MasterMaterialData> material_list, ref List<int> count_list )
	{
		for( int cnt=0; cnt<md.needMaterial.Count; ++cnt ) {
			if( !CheckNeedMaterial( md.needMaterial[cnt], md.needMaterialCount[cnt] ) ) {
				material_list.Add( md.needMaterial[cnt] );
				count_list.Add( md.needMaterialCount[cnt] );
			}
		}
	}


	/// <summary>
	/// A material can be substituted when it has a non-zero build or princess-coin backup cost.
	/// </summary>
	public bool CheckSubstitute( MasterMaterial.MasterMaterialData md )
	{
		if(md.backup_build == 0 && md.backup_princess_coin == 0) {
			return(false);
		}
		return(true);
	}


	/// <summary>
	/// Adds to build and princess_coin the backup cost of the missing amount; need 5, have 2 and
	/// backup_build 10 add 30 to build. The outputs accumulate, so callers start them at 0.
	/// </summary>
	public void GetSubstituteBuildItems( MasterMaterial.MasterMaterialData md, int need_count, ref int build, ref int princess_coin )
	{
		int have_count	= 0;
		if(UserMaterialIndex.ContainsKey(md.mst_id)) {
			have_count	= UserMaterialIndex[md.mst_id].m_UserMaterialCount;
		}
		int count		= need_count - have_count;

		build		   += md.backup_build * count;
		princess_coin  += md.backup_princess_coin * count;
	}


	/// <summary>
	/// True only when every needed material is held in the required count; the loop checks all of
	/// them even after a miss.
	/// </summary>
	private bool CheckCreateEnable(MasterCreatePlan.MasterCreatePlanData md)
	{
		bool b	= true;
		for( int cnt=0; cnt<md.needMaterial.Count; ++cnt ) {
			b		&= CheckNeedMaterial( md.needMaterial[cnt], md.needMaterialCount[cnt] );
		}
		return( b );
	}
	/// <summary>
	/// A null material entry counts as satisfied.
	/// </summary>
	private bool CheckNeedMaterial( MasterMaterial.MasterMaterialData md, int count )
	{
		if(md == null) {
			return( true );
		}
		if(!UserMaterialIndex.ContainsKey(md.mst_id)) {
			return( false );
		}
		
		if(UserMaterialIndex[md.mst_id].m_UserMaterialCount < count) return false;
		return( true );
	}
	
	private enum eGatherFlg
	{
		None				= 0,			// 0:未入手
		GetGather			= 1,			// 1:入手済み
	}
	/// <summary>
	/// Any non-zero gather flag reads as obtained.
	/// </summary>
	public bool GetGatherFlg()
	{
		if(m_GatherFlag == (int)eGatherFlg.None) return false;
		return true;
	}

	private List<UserCoreData> 		m_UserCoreList 			= null;
	public List<UserCoreData> UserCoreList { 
		get { 
			if(m_UserCoreList == null) { 
				m_UserCoreList = new List<UserCoreData>(); 
			} 
			return m_UserCoreList; 
		} 
		private set { 
			m_UserCoreList = value; 
		} 
	}

	private Dictionary<int, UserCoreData> 		m_UserCoreIndex 			= null;
	public Dictionary<int, UserCoreData> UserCoreIndex { 
		get { 
			if(m_UserCoreIndex == null) { 
				m_UserCoreIndex = new Dictionary<int, UserCoreData>(); 
			} 
			return m_UserCoreIndex; 
		} 
		private set { 
			m_UserCoreIndex = value; 
		} 
	}	
	
	public UserCoreData GetCore(int id)
	{
		UserCoreData data = null;
		if(UserCoreIndex.ContainsKey(id))
		{
			data = UserCoreIndex[id];
		}
		return data;
	}
	
	/// <summary>
	/// Dictionary.Add throws on a repeated UserCoreId; the new list and index replace the old ones
	/// only after every entry parses.
	/// </summary>
	public bool SetUserCoreList(List<object> resDataList )
	{
		var userCoreList = new List<UserCoreData>();
		var userCoreIndex = new Dictionary<int, UserCoreData>();
		
		foreach (var userCoreObj in resDataList) 
		{			
			var userCoreDataDict = userCoreObj as Dictionary<string, object>;
			var core = new UserCoreData(userCoreDataDict);
			if (core != null) {
				userCoreList.Add(core);
				userCoreIndex.Add(core.UserCoreId, core);
			} else {
				return false;
			}
		}
		UserCoreList = userCoreList;
		UserCoreIndex = userCoreIndex;
		
		
		return true;
	}

	public void SetUserAP(int ap) {
		m_ActionPt = ap;
	}

	/// <summary>
	/// Reads the field, not UserCoreList, so the core list must already be set.
	/// </summary>
	public List<object> GetDictionaryUserCoreList() {
		List<object> retList = new List<object>();
		for(int i = 0; i < m_UserCoreList.Count; ++i) {
			retList.Add(m_UserCoreList[i].GetDictionaryUserCoreData());
		}
		return retList;
	}

	/// <summary>
	/// Stores the cores in PlayerPrefs under jsonCore_list, the key LoadUserCoreData reads.
	/// </summary>
	public void SaveUserCoreData() {
		
		//日敷データーリストをUserCoreListから作って保存
		var data = GetDictionaryUserCoreList();
		
		//日敷データーを保存
		var jsonWriteData = Json.Serialize(data);
		
		PlayerPrefs.SetString("jsonCore_list", jsonWriteData);
	}
	public void LoadUserCoreData() {
		//セーブデータが存在しない場合してぬける
		if(!PlayerPrefs.HasKey("jsonCore_list"))
			return;
		
		//セーブデータを取り出す
		string loadData = PlayerPrefs.GetString("jsonCore_list");
		//リストを取り出す
		var list = Json.Deserialize(loadData) as List<object>;
		
		// Runs the normal core parse, so a saved list replaces the current cores.
		SetUserCoreList(list);
	}
	
	private List<QuestWorldData> 		m_UserQuestList 			= null;
	public List<QuestWorldData> UserQuestList { 
		get { 
			if(m_UserQuestList == null) { 
				m_UserQuestList = new List<QuestWorldData>(); 
			} 
			return m_UserQuestList; 
		} 
		set { 
			m_UserQuestList = value; 
		} 
	}
	
	private List<QuestAreaData> 		m_UserEventQuestList 			= null;
	public List<QuestAreaData> UserEventQuestList { 
		get { 
			if(m_UserEventQuestList == null) { 
				m_UserEventQuestList = new List<QuestAreaData>(); 
			} 
			return m_UserEventQuestList; 
		} 
		set { 
			m_UserEventQuestList = value; 
		} 
	}

	private List<FrontLineAreaData> 		m_UserFrontLineQuestList 			= null;
	public List<FrontLineAreaData> UserFrontLineQuestList { 
		get { 
			if(m_UserFrontLineQuestList == null) { 
				m_UserFrontLineQuestList = new List<FrontLineAreaData>(); 
			} 
			return m_UserFrontLineQuestList; 
		} 
		set { 
			m_UserFrontLineQuestList = value; 
		} 
	}
	
	/// <summary>
	/// Keeps the raw list for ComplementQuestData, then parses every world; one entry without
	/// master data returns false and leaves UserQuestList unchanged.
	/// </summary>
	public bool SetQuestData(List<object> resDataList )
	{
		m_QuestData = resDataList;

		var userQuestList = new List<QuestWorldData>();
		
		foreach (var userQuestObj in resDataList) 
		{			
			var userQuestDataDict = userQuestObj as Dictionary<string, object>;
			var quest = new QuestWorldData(userQuestDataDict);
			if (quest != null && quest.MasterData != null) {
				userQuestList.Add(quest);
			} else {
				return false;
			}
		}
		UserQuestList = userQuestList;
		
		
		return true;
	}

	/// <summary>
	/// Same rules as SetQuestData, replacing the event area list.
	/// </summary>
	public bool SetEventQuestData(List<object> resDataList )
	{
		m_EventQuestData = resDataList;
		
		var userQuestList = new List<QuestAreaData>();
		
		foreach (var userQuestObj in resDataList) 
		{			
			var userQuestDataDict = userQuestObj as Dictionary<string, object>;
			var quest = new QuestAreaData(userQuestDataDict);
			if (quest != null && quest.MasterData != null) {
				userQuestList.Add(quest);
			} else {
				return false;
			}
		}
		UserEventQuestList = userQuestList;
		
		return true;
	}

	//マスター読み込みが終了している前提で、確実に呼び出してもらう。
	public bool AddGerrillaData(List<object> resDataList )
	{
		// Appends guerrilla areas to UserEventQuestList instead of replacing it; an entry without
		// master data returns false before anything is appended.
		m_GerrillaData = resDataList;
		
		var userQuestList = new List<QuestAreaData>();
		
		foreach (var userQuestObj in resDataList) 
		{
			var userQuestDataDict = userQuestObj as Dictionary<string, object>;
			var quest = new QuestAreaData(userQuestDataDict);
			if (quest != null && quest.MasterData != null) {
				userQuestList.Add(quest);
			} else {
				return false;
			}
		}
		if(userQuestList.Count != 0) {
			UserEventQuestList.AddRange(userQuestList);
		}
		
		return true;
	}

	/// <summary>
	/// Front-line areas are accepted without a master-data check.
	/// </summary>
	public bool SetFrontLineQuestData(List<object> resDataList )
	{
		this.m_FrontLineData = resDataList;
		
		List<FrontLineAreaData> frontLineQuestData = new List<FrontLineAreaData>();

		foreach (var userQuestObj in resDataList) 
		{			
			var userQuestDataDict = userQuestObj as Dictionary<string, object>;
			var quest = new FrontLineAreaData(userQuestDataDict);
			if (quest != null) {
				frontLineQuestData.Add(quest);
			} else {
				return false;
			}
		}

		this.UserFrontLineQuestList = frontLineQuestData;

		return true;
	}
	
	/// <summary>
	/// Returns 1 when the area is in the event list, else 0; m_UserEventQuestList must already
	/// exist.
	/// </summary>
	public int IsEvenAreaId(int areaId) {
		foreach(var quest in m_UserEventQuestList) {
			if(quest.MstAreaId == areaId) {
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Event areas are searched before the areas inside each quest world, so an id in both returns
	/// the event one.
	/// </summary>
	public QuestAreaData GetAreaData(int id) {
		foreach(var quest in m_UserEventQuestList) {
			if(quest.MstAreaId == id) {
				return quest;
			}
		}
		
		foreach(var quest in m_UserQuestList) {
			foreach(var data in quest.m_areaList) {
				if(data.MstAreaId == id) {
					return data;
				}
			}
		}
		return null;
	}	
	/// <summary>
	/// Replaces the banner list with one entry per response object and returns true in every case.
	/// </summary>
	public bool SetUserBannertList(List<object> resDataList)
	{
		UserBannerList = new List<UserBannerData> ();
		foreach (var userBannerObj in resDataList) {
			UserBannerList.Add(new UserBannerData(userBannerObj as Dictionary<string, object>));
		}
		return true;
	}
	//成果一覧
	private List<UserAchievementData> 		m_UserAchievement 			= null;
	public List<UserAchievementData> UserAchievementList { 
		get { 
			if(m_UserAchievement == null) { 
				m_UserAchievement = new List<UserAchievementData>(); 
			} 
			return m_UserAchievement; 
		} 
		private set { 
			m_UserAchievement = value; 
		} 
	}	
	
	public bool SetUserAchievementList(List<object> resDataList )
	{
		var userAchievementList = new List<UserAchievementData>();
		
		foreach (var userAchievementObj in resDataList) 
		{			
			var userAchievementDataDict = userAchievementObj as Dictionary<string, object>;
			var Achievement = new UserAchievementData(userAchievementDataDict);
			if (Achievement != null) {
				userAchievementList.Add(Achievement);
			} else {
				return false;
			}
		}
		UserAchievementList = userAchievementList;
		
		return true;
	}

	//表示中の称号ID
	public bool SetUserAchievement(int mst_achievement_id)
	{

		// Only a master hit changes the id and name and refreshes the header; an unknown id leaves
		// both as they were and returns false.
		var achievement = MasterBase<MasterAchievement, MasterAchievement.AchievementData>.Get(mst_achievement_id.ToString());
		if(achievement != null) {
			m_MstAchievementId = mst_achievement_id;
			this.m_UserAchievementStr = achievement.name;
			SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
			return true;
		}

		return false;
		
	}
	public void UpdateAchievement(int mst_achievement_id)
	{
		SetUserAchievement(mst_achievement_id);
	}
	
	/// <summary>
	/// Each change refreshes the footer icon badges through SceneManager.
	/// </summary>
	public void SetAchievementStatus(eNewAchievement status)
	{
		m_eNewAchievementStatus = status;
		SingletonMonoBehaviour<SceneManager>.Instance.OnUpdateFooterViewIconBatch();
	}
	public eNewAchievement GetAchievementStatus()
	{
		return m_eNewAchievementStatus;
	}
	
	public bool IsAchievementIconBadgeDisp()
	{
		return (GetAchievementStatus() != eNewAchievement.None);
	}
	
	private List<UserItemData> 		m_UserItem 			= null;										//通常
	public List<UserItemData> UserItemList { 
		get { 
			if(m_UserItem == null) { 
				m_UserItem = new List<UserItemData>(); 
			} 
			return m_UserItem; 
		} 
		private set { 
			m_UserItem = value; 
		} 
	}
	
	/// <summary>
	/// Returns one UserItemData per owned piece of each eligible medal or ticket. Medal slot i is
	/// allowed while i is at most the absolute value of rarity minus 5, so rarity 5 allows only 113
	/// and rarity 3 allows 113 to 115. Ticket slot i is allowed while cost minus 15 is at most i,
	/// so cost 17 allows 143 to 145; slot 1 holds -1 and is skipped.
	/// </summary>
	public List<UserItemData> GetMedalListData( int rarity, int cost ) {

		// SSR~R#1綺羅星禍メダル
		// Rのみ#2探索用メダル
		// SSR~R#3希少禍メダル
		// R以上#4伝説禍メダル
		int[] medalNoArr 	= { 113, 114, 115, 116, 117 };
		// H~N(設置コスト１５が上限)
		int[] ticketNoArr 	= { 142,  -1, 143, 144, 145 };

		List<UserItemData> result	= new List<UserItemData>();	
		var itemList = this.UserItemList;
		
		foreach(var item in itemList) {

			// メダル条件判定
			for(int i = 0; i < medalNoArr.Length; ++i) {
				if(Mathf.Abs((int)rarity - 5) < i) continue;
				if(medalNoArr[i] == item.m_ItemId) {
                    // Each owned piece becomes its own entry, so an item with count 3 adds three.
                    for(int j=0; j < item.m_ItemCount;++j)  {
							UserItemData Data = new UserItemData(item.m_ItemId);
							result.Add(Data);
					}
				}
			}
			
			for(int i = 0; i < ticketNoArr.Length; ++i) {
				if(ticketNoArr[i] == -1) continue;
				if(cost - 15 > i) continue;
				if(ticketNoArr[i] == item.m_ItemId) {
					for(int j=0; j < item.m_ItemCount;++j)  {
						UserItemData Data = new UserItemData(item.m_ItemId);
						result.Add(Data);
					}
				}
			}
		} 

        return result;
	}
	
	// ポーション全般所持数データ取得
	public List<UserItemData> GetPotionListData() {
		List<UserItemData> result	= new List<UserItemData>();	
		var itemList = this.UserItemList;
		
		foreach(var item in itemList) {
			// Integer division picks the id range: for 805, 805/100 is 8 and 805/10 is 80.
			if(item.m_ItemId/100 == 8 && item.m_ItemId/10 == 80)	{	//ポーションは800～809
				result.Add (item);
					  }
		}

		return result;
	}
	
	// 魂全般所持数データ取得
	public List<UserItemData> GetSoulListData() {
		List<UserItemData> result	= new List<UserItemData>();	
		var itemList = this.UserItemList;
		
		foreach(var item in itemList) {
			if(item.m_ItemId/100 == 8 && item.m_ItemId/10 == 81) {		//魂は810～819
				result.Add (item);
			}
		}
		return result;
	}
	
	// 噛み付き餌取得
	public List<UserItemData> GetBiteListData() {
		
		List<UserItemData> result	= new List<UserItemData>();	
		var itemList = this.UserItemList;
		
		foreach(var item in itemList) {
			if(item.m_ItemId == 394 ||
			   item.m_ItemId == 395 ||
			   item.m_ItemId == 396 ||
			   item.m_ItemId == 397 ||
			   item.m_ItemId == 398 ||
			   item.m_ItemId == 399 ) {										//噛み付き餌は394～399
				result.Add (item);
			}
		}
		return result;
	}

    public List<UserItemData> GetBattleTicketData()
    {
        List<UserItemData> result = new List<UserItemData>();
        var itemList = this.UserItemList;

        foreach(var item in itemList) {
            // Matches the single battle ticket id; the owned entry is returned as is, not expanded
            // per piece.
            if(item.m_ItemId == OokamiConst.CONST_MST_BATTLE_TICKET_ID) {
                result.Add (item);
            }
        }
        return result;
    }
	
	/// <summary>
	/// Replaces the list only after every entry parses; UpdateItemList calls this.
	/// </summary>
	public bool SetUserItemList(List<object> resDataList ) 
	{
		var userItemList = new List<UserItemData>();
		foreach (var userItemObj in resDataList) 
		{
			var userItemDataDict = userItemObj as Dictionary<string, object>;
			var item = new UserItemData(userItemDataDict);
			if (item != null) {
				userItemList.Add(item);
			} else {
				return false;
			}
		}
		UserItemList = userItemList;
		
		return true;
	}
	
	//ユーザーが持ってるアイテムを減らす ※アイテム毎にクラスを作っていないので毎回全部のアイテムを検索するので重たいかも、非推奨クラスとして
	public void SubUserItemCount(int mstItemId ,int useCount) {

		// Only the first entry with that id changes. For the normal gacha ticket the free gacha
		// count is then resynced from the new holding, which also refreshes the footer.
		foreach (var item in m_UserItem) {
			if(item.m_ItemId == mstItemId) {
				item.SubItemCount(useCount);
				
				if(item.m_ItemId == OokamiConst.MST_GACHA_NORMAL_TICKET_Id) {
					var ticketCount = this.CheckUserItem(OokamiConst.MST_GACHA_NORMAL_TICKET_Id);
					if(ticketCount >= 0) {
						this.SetGachaFreeCount(ticketCount);
					}
				}
				break;
			}
		}
	}

	//ユーザーが持ってるアイテムを追加
	public void AddUserItemCount(int mstItemId ,int useCount) {
		// Items not already in the list are not added.
		foreach (var item in m_UserItem) {
			if(item.m_ItemId == mstItemId) {
				item.AddItemCount(useCount);
				break;
			}
		}
	}


	//ユーザーが持ってるアイテムの個数
	public int CheckUserItem(int mstItemId) {
		// First match wins and a missing item gives 0; this reads the field, not UserItemList, so
		// the item list must already be set.
		foreach (var item in m_UserItem) {
			if(item.m_ItemId == mstItemId) {
				return item.m_ItemCount;
			}
		}
		return 0;
	}
	public UserItemData GetUserItem(int mstItemId) {
		// Returns the last matching entry, or a new default UserItemData when none matches, so
		// callers receive an object either way.
		UserItemData result = new UserItemData();
		foreach (var item in m_UserItem) {
			if(item.m_ItemId == mstItemId) {
				result = item;
			}
		}
		return result;
	}

	public void UpdateItemList( List<object> resDataList )
	{
		SetUserItemList(resDataList);
	}

	public void SetPrincessData( Dictionary<string, object> dict )
	{
		m_PrincessData = new PrincessData( dict );
	}

	/// <summary>
	/// Princess stats parsed from the server dictionary, read-only outside the constructor.
	/// </summary>
	public class PrincessData
	{
		public PrincessData( Dictionary<string, object> dic )
		{
			m_PrincessHp	= DataGetter.GetDictData<int>(dic, "princess_hp", false);
			m_PrincessAtk	= DataGetter.GetDictData<int>(dic, "princess_atk", false);
			m_PrincessDef	= DataGetter.GetDictData<int>(dic, "princess_def", false);
			m_PrincessCure	= DataGetter.GetDictData<int>(dic, "princess_cure", false);
			m_AccessoryId	= DataGetter.GetDictData<int>(dic, "mst_accessory_id", false);
		}
		public int			m_PrincessHp { get; private set; }
		public int			m_PrincessAtk { get; private set; }
		public int			m_PrincessDef { get; private set; }
		public int			m_PrincessCure { get; private set; }
		public int			m_AccessoryId { get; private set; }
	}

	/// <summary>
	/// Passing null clears the item being shown.
	/// </summary>
	public void SetShowUsingItemData( Dictionary<string, object> dict = null )
	{
		if(dict != null) {
			m_ShowUsingItemData = new ShowUsingItemData( dict );
		} else {
			m_ShowUsingItemData = null;
		}
	}

	public class ShowUsingItemData
	{
		public int			m_MstId;
		public string		m_ItemName;
		public string		m_ItemDesc;
		public System.DateTime		m_EndTime;

		/// <summary>
		/// The master item must exist for the id, since its name and description are read directly.
		/// </summary>
		public ShowUsingItemData( Dictionary<string, object> dic )
		{
			m_MstId			= DataGetter.GetDictData<int>(dic, "mst_item_id", false);
			var mi_d		= MasterBase<MasterItem, MasterItem.MasterItemData>.Get(m_MstId.ToString());
			m_ItemName		= mi_d.name;
			m_ItemDesc		= mi_d.description;
			m_EndTime		= OokamiUtil.ParseDateTime(dic, "end_time");
		}
	}

	private List<UserItemData> 		m_UserUsingItem 			= null;											//使用中
	public List<UserItemData> UserUsingItemList { 
		get { 
			if(m_UserUsingItem == null) { 
				m_UserUsingItem = new List<UserItemData>(); 
			} 
			return m_UserUsingItem; 
		} 
		private set { 
			m_UserUsingItem = value; 
		} 
	}

	public bool SetUserUsingItemData(List<object> resDataList)
	{
		var UserUsingItemDataList = new List<UserItemData>();

		foreach(var obj in resDataList)
		{
			// Exact type check: any entry that is not exactly Dictionary<string, object> makes the
			// call return false with the old list kept.
			if (obj.GetType() != typeof(Dictionary<string, object>)) 
			{
				return false;
			}
			var UserUsingItemDataDict = (Dictionary<string, object>)obj;
			var data = 	new UserItemData(UserUsingItemDataDict, true);
			if(data != null) {
				UserUsingItemDataList.Add(data);
			} else {
				return false;
			}
		}
		UserUsingItemList = UserUsingItemDataList;
		return true;
	}

	//ロールちゅーとりある
	public void SetRoleMenuData( List<object> resDataList )
	{
		// The foreach casts each entry to a dictionary, so a non-dictionary entry throws.
		m_RoleMenuDataList = new List<RoleMenuData>();
		foreach( Dictionary<string, object> dic in resDataList ) {
			m_RoleMenuDataList.Add( new RoleMenuData(dic) );
		}

		// Ids are ushort, so their difference always fits in int.
		m_RoleMenuDataList.Sort( delegate(RoleMenuData a, RoleMenuData b) { return (a.id - b.id); } );
	}

	public List< RoleMenuData > GetRoleMenuDataList()
	{
		return m_RoleMenuDataList;
	}

	/// <summary>
	/// True when any menu url contains BiginerMissionMenu as a case-sensitive substring.
	/// </summary>
	public bool IsBeginnerMenuDispEnabled() {
		for(int i=0; i < m_RoleMenuDataList.Count; ++i) {
			var item = m_RoleMenuDataList[i];
			if(item.url.Contains("BiginerMissionMenu")) {
				return true;
			}
		}
		return false;
	}

	// 使用中アイテムの最大効果コード
	public int GetUsingItemCd() {
		// Returns the highest m_EffectCd among items in use, or 0 when there are none.
		if(UserUsingItemList == null) {
			return 0;
		}
		int maxEffectCd = 0;
		for(int i = 0; i < UserUsingItemList.Count; ++i) {
			int effectCd = UserUsingItemList[i].m_EffectCd;
			if(effectCd > maxEffectCd) {
				maxEffectCd = effectCd;
			}
		}
		return maxEffectCd;
	}

	public class RoleMenuData
	{
		public RoleMenuData( Dictionary<string, object> dic )
		{
			id			= DataGetter.GetDictData<ushort>(dic, "id", false);
			url			= DataGetter.GetDictData<string>(dic, "url", false);
			atlasName	= DataGetter.GetDictData<string>(dic, "atlas_name", false);
			imgName		= DataGetter.GetDictData<string>(dic, "img_name", false);

			// batch_count is either a number shown as a badge count or text shown as a badge
			// message; an empty string or a missing key gives count 0 and no message.
			object batch_count = null;
			if( dic.TryGetValue("batch_count", out batch_count) ) {
				int n;
				if(int.TryParse(batch_count.ToString(), out n)) {
					batchCount = n;
					batchMsg = null;
				} else {
					batchCount = 0;
					if(string.IsNullOrEmpty(batch_count.ToString())) {
						batchMsg = null;
					} else {
						batchMsg = batch_count.ToString();
					}
				}
			} else {
				batchCount = 0;
				batchMsg = null;
			}
		}
		public ushort		id			{ get; private set; }					// ロールメニューID
		public int		    batchCount	{ get; private set; }					// バッジで表示されるカウント
		public string	    batchMsg	{ get; private set; }					// バッジで表示される文字
		public string		url			{ get; private set; }					// 遷移先URL
		public string		atlasName	{ get; private set; }					// アイコンatlasKey
		public string		imgName		{ get; private set; }					// アイコンimgKey
	}

	public void SetTodayLimitTime(int limitTime) {
		m_ToDayLimitTime = limitTime;
	}
	public int GetTodayLimitTime() {
		return m_ToDayLimitTime;
	}
	
	/// <summary>
	/// Plain holder; m_InviteData starts as an empty instance, so GetInviteURL returns an object
	/// until something assigns null to the field.
	/// </summary>
	public class InviteData
	{
		public string m_URL;
		public string m_ImgPath;
	}

	public void SetInviteData(string inviteURL, string inviteImgPath) {
		var wDate	= new InviteData();
		wDate.m_URL	= inviteURL;
		wDate.m_ImgPath = inviteImgPath;
		m_InviteData = wDate;
	}
	
	public InviteData GetInviteURL()
	{
		return this.m_InviteData;
	}
	
	public void SetDownloadURL(string URL) { m_DownloadURL = URL; }
	public string GetDownloadURL() { return m_DownloadURL; }
	
	private int m_ToDayLimitTime;
	private string m_DownloadURL;
	public InviteData m_InviteData = new InviteData();


    enum eLoginBonusFlag
	{
		None				= 0,			// 0:未入手
		GetLoginBonus		= 1,			// 1:入手済み
	}
	
	private int		m_LoginBonusFlag = 0;
	public void SetLoginBonusFlag(int flg) {
		m_LoginBonusFlag = flg;
	}
	
	/// <summary>
	/// Any non-zero flag counts as received.
	/// </summary>
	public bool GetLoginBonusFlag()
	{
		if(m_LoginBonusFlag == (int)eLoginBonusFlag.None) return false;
		return true;
	}

	/********/
	/* 仮実装 */
	/********/
	public void SetInvisibleFlag( Dictionary<string,System.Object> dic )
	{
		m_bInvisibleFlg     = DataGetter.GetDictDataIntZ(dic, "invisible_flag") == 1;
	}
	
	public bool IsInvisibleFlg( )
	{
		return( m_bInvisibleFlg );
	}

    public bool IsVisibleFlg()
    {
        return (!IsInvisibleFlg());
    }


	/********/
	/* 実装 */
	/********/
	public void SetInfoData(int infoFlg) {
		m_InfoFlag = infoFlg;
	}
	
	enum eInfoFlg
	{
		None				= 0,			// 0:未入手
		NewInfo	= 1,			// 1:入手済み
	}
	/// <summary>
	/// Starts at NewInfo, so GetNewInfoFlg is true until SetInfoData passes 0.
	/// </summary>
	public int m_InfoFlag = (int)eInfoFlg.NewInfo;
	
	public bool GetNewInfoFlg()
	{
		if(m_InfoFlag == (int)eInfoFlg.None) return false;
		return true;
	}

	private int m_UnreadMessageCount = 0;
	
	public void SetMessageCount(int messageCount) {
		m_UnreadMessageCount = messageCount;
	}
	public int GetMessageCount() {
		return m_UnreadMessageCount;
	}
	
	// ミッション報酬受け取り通知
	private int m_UnreadInfoCount = 0;
	public void SetInfoCount(int cnt) {
		m_UnreadInfoCount = cnt;
	}
	public int GetInfoCount() {
		return m_UnreadInfoCount;
	}

	// ミッション報酬受け取りバッテリー
	private int m_UnreadMissionCount = 0;
	public void SetMissionCount(int cnt) {
		m_UnreadMissionCount = cnt;
	}
	public int GetMissionCount() {
		return m_UnreadMissionCount;
	}
	
	//運営お知らせ
	private List<MypageMessageData> m_myPageMessageList		= new List<MypageMessageData>();
	/// <summary>
	/// Messages whose first or second application layer opens a full-screen web view are handed to
	/// PlayerManager to open and are not queued; the rest go to the queue TryGetMyPageMessage
	/// reads. Each message must have layers 0 and 1.
	/// </summary>
	public void AddMyPageMessage(List<object> list)
	{
		for(int thLp=0; thLp < list.Count; ++thLp) {
			MypageMessageData	mmd	= new MypageMessageData( list[thLp] as Dictionary<string, object> );
			if( mmd.GetApplicationLayerObject(0).ScreenState == SceneManager.eScreenState.WebFullScreen ) {
				SingletonMonoBehaviour<PlayerManager>.Instance.SetForceOpenWebViewAppLayer( mmd.GetApplicationLayerObject(0) );
			} else if(mmd.GetApplicationLayerObject(1).ScreenState == SceneManager.eScreenState.WebFullScreen) {
				SingletonMonoBehaviour<PlayerManager>.Instance.SetForceOpenWebViewAppLayer(mmd.GetApplicationLayerObject(1) );
			} else {
				m_myPageMessageList.Add(mmd);
			}

		}
	}
	public void ClearMyPageMessage()
	{
		m_myPageMessageList.Clear();
	}
	/// <summary>
	/// First in, first out: returns and removes the oldest queued message, or false with null when
	/// the queue is empty.
	/// </summary>
	public bool TryGetMyPageMessage(out MypageMessageData mmd)
	{
		if(m_myPageMessageList.Count == 0) {
			mmd = null;
			return false;
		}
		mmd = m_myPageMessageList[0];
		m_myPageMessageList.RemoveAt(0);
		return true;
	}

	private int m_UserGachaFreeCount = 0;
	public int GetGachaFreeCount()
	{
		return m_UserGachaFreeCount;
	}
	/// <summary>
	/// Footer badges refresh on every set, including the resync from SubUserItemCount.
	/// </summary>
	public void SetGachaFreeCount(int freeCount)
	{
		m_UserGachaFreeCount = freeCount;
		SingletonMonoBehaviour<SceneManager>.Instance.OnUpdateFooterViewIconBatch();
	}
	private int m_UserShopTabBadgeCount = 0;
	public int GetShopTabBadgeCount()
	{
		return m_UserShopTabBadgeCount;
	}
	public void SetShopTabBadgeCount(int freeCount)
	{
		m_UserShopTabBadgeCount = freeCount;
		SingletonMonoBehaviour<SceneManager>.Instance.OnUpdateFooterViewIconBatch();
	}
	
	/// <summary>
	/// Reads only the first element, so the list needs at least one entry.
	/// </summary>
	public void SetUserGuiildData(List<object> resDataList)
	{
		var userData 	= resDataList[0] as Dictionary<string, object>;
		m_GuildId  		= DataGetter.GetDictData<long>(userData, "trn_guild_id", false);
		m_GuildRank  	= DataGetter.GetDictData<string>(userData, "guild_rank", false);
		m_GuildName  	= DataGetter.GetDictData<string>(userData, "guild_name", false);
	}

	// ヘッダー更新前に、このメソッドを呼び出す。
	public void SetGuildName(string guild_name, bool isUpdateHeader = false)
	{
		// The header refreshes only when isUpdateHeader is true.
		m_GuildName = guild_name;
		if(isUpdateHeader) {
			SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		}
	}
	
	// 下手にこれを呼ぶと、勝手にGId情報が戻ってしまうため、追加した仮メソッド。
	public void SetGuildInfo(GuildData data)
	{
		// Null means no guild: id 0, rank and name "-", member code None. The header refreshes in
		// both branches.
		if(data != null) {
			m_GuildId  	 = data.m_nId;
			m_GuildRank  = data.m_strGuildRank;
			m_GuildName  = data.m_strName;
		} else {
			m_GuildId  	 = 0;
			m_GuildRank  = "-";
			m_GuildName  = "-";
			
			UpdateGuildMemberCd(GuildDataManager.eGuildState.None);
		}
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
	}


	private List<MatchingData> m_MatchingList;

	public void SetMatchingList(List<MatchingData> matchingList)
	{
		m_MatchingList = matchingList;
	}

	/// <summary>
	/// Each entry must be a dictionary for MatchingData.
	/// </summary>
	public void SetMatchingList(List<object> list)
	{
		m_MatchingList = new List<MatchingData>();

		for(int i=0; i < list.Count; ++i) {
			var dic = list[i] as Dictionary<string, object>;
			m_MatchingList.Add(new MatchingData(dic));
		}
	}

	public List<MatchingData> GetMatchingList()
	{
		return m_MatchingList;
	}

	public void SetUserGuiildData(Dictionary<string, object> resData) {
		m_GuildId  = DataGetter.GetDictData<long>(resData, "trn_guild_id", false);
		m_GuildRank  = DataGetter.GetDictData<string>(resData, "guild_rank", false);
		m_GuildName  = DataGetter.GetDictData<string>(resData, "guild_name", false);
	}

	/// <summary>
	/// Requires both a positive guild id and a member code other than None.
	/// </summary>
	public bool IsBelongGuild()
	{
		return( GetGuildId() > 0 && !(GetGuildMemberCd() == GuildDataManager.eGuildState.None) );
	}

	public long GetGuildId()
	{
		return m_GuildId;
	}

	private int m_RandomBattle = 0;

	public bool IsRandomBattle()
	{
		return m_RandomBattle > 0;
	}

	public GuildDataManager.eGuildState GetGuildMemberCd()
	{
        return (GuildDataManager.eGuildState)m_GuildMemberCd;
	}

	public void SetGuildMemberCd(GuildDataManager.eGuildState state)
	{
		m_GuildMemberCd = (int)state;
	}
	public void UpdateGuildMemberCd(GuildDataManager.eGuildState state)
	{
		m_GuildMemberCd = (int)state;
	}
    
    /// <summary>
    /// Only member codes 1 and 2 in a guild with a non-zero id allow scouting.
    /// </summary>
    public bool IsScoutEnable()
    {
		if(m_GuildId != 0) {
			if(m_GuildMemberCd == 1 || 
			   m_GuildMemberCd == 2) {

				return true;
			}
		}
		return false;
    }
	
	/// 
	/// クエスト関連
	/// 
	
	public int m_nMstRaidGroupId = 0;
	public int m_nRaidRequestCount = 0;

	/// <summary>
	/// Overwrites both raid values from the response on each call.
	/// </summary>
	public void SetUserRaidData(Dictionary<string, object> resData) {
		m_nMstRaidGroupId				=DataGetter.GetDictDataIntZ(resData, "mst_raid_group_id");
		m_nRaidRequestCount				=DataGetter.GetDictDataIntZ(resData, "raid_request_count");
	}

	/// <summary>
	/// Leaves the group id untouched when the key is absent.
	/// </summary>
	public void SetMstRaidGroupId(Dictionary<string, object> resData)
	{
		if(resData.ContainsKey("mst_raid_group_id")) {
			m_nMstRaidGroupId = DataGetter.GetDictDataIntZ(resData, "mst_raid_group_id");
		}
	}

	public int GetMstRaidGroupId()
	{
		return m_nMstRaidGroupId;
	}

	public int GetRaidRequestCount()
	{
		return m_nRaidRequestCount;
	}
	
	/// <summary>
	/// A group id of 0 means no raid.
	/// </summary>
	public bool IsRaidBattle(){ return (GetMstRaidGroupId() != 0) ? true : false; }
	
	RaidMainData m_RaidMainData = null;
	public void SetRaidMainData(RaidMainData raid_main_data) { m_RaidMainData = raid_main_data; }
	public RaidMainData GetRaidMainData() { return m_RaidMainData; }



	/// <summary>
	/// Applies whichever sections the payload carries, each through its normal setter; user_data
	/// goes through UpdateUserData, which refreshes the header too. Materials, items and
	/// accessories are applied before build_map_list, so plan counts see the new inventory. A
	/// top-level user_act refreshes the header only when MenuManager already exists.
	/// </summary>
	public void OnUpDateData( Dictionary<string,object> data ) {
		if( data.ContainsKey("user_data") ) {
			UpdateUserData(data["user_data"] as Dictionary<string, object>);
		}
		if( data.ContainsKey("unit_list") ) {
			SetUserUnitList(data["unit_list"] as List<object>);
		}
		if( data.ContainsKey("enhancement_list") ) {
			SetFoodList(data["enhancement_list"] as List<object>);
		}
		if( data.ContainsKey("material_list") ) {
			SetUserMaterialList(data["material_list"] as List<object>);
		}
		if( data.ContainsKey("item_list") ) {
			UpdateItemList(data["item_list"] as List<object>);
		}
		if( data.ContainsKey("princess_accessory_list") ) {
			SetUserAccessoryList(data["princess_accessory_list"] as List<object>);
		}
		if( data.ContainsKey("build_map_list") ) {
			SetUserCreatePlanList(data["build_map_list"] as List<object>);
		}
		if( data.ContainsKey("core_list") ) {
			SetUserCoreList(data["core_list"] as List<object>);
		}
		if(data.ContainsKey("user_act")) {
			SetUserAP(DataGetter.GetDictData<int>(data, "user_act", false));	
			if(SingletonMonoBehaviour<MenuManager>.isInstance) {
				SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();	
			}
		}
	}

	/// <summary>
	/// Replays raw quest lists stored before the master data was ready. It waits on
	/// MasterLoadManager.CheckLoadCompleate run on SceneManager, then parses each pending list and
	/// clears it, so a second run does nothing. Guerrilla data is appended to the event list, so it
	/// follows the event parse.
	/// </summary>
	public IEnumerator ComplementQuestData()
	{
		if(m_QuestData == null && m_EventQuestData == null && m_GerrillaData == null)
		{
			yield break;
		}

		Coroutine m_waitCoroutine = SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(
			MasterLoadManager.CheckLoadCompleate(new int[] {11})
			); 		                                                            
		
		yield return m_waitCoroutine;
		
		if(m_QuestData != null) {
			SetQuestData(m_QuestData);
			m_QuestData = null;
		}
		if(m_EventQuestData != null) {
			SetEventQuestData(m_EventQuestData);
			m_EventQuestData = null;
		}
		if(m_GerrillaData != null) {
			AddGerrillaData(m_GerrillaData);
			m_GerrillaData = null;
		}
		
		yield break;
	}

	/// <summary>
	/// mission_count is read in every case; a missing url clears PlayerManager's mission URL.
	/// </summary>
	public void SetMissionData( Dictionary<string,object> resData ) {
		SetMissionCount(DataGetter.GetDictData<int>(resData, "mission_count", false));
		
		if(resData.ContainsKey("url")) {
			SingletonMonoBehaviour<PlayerManager>.Instance.SetMissionURL(DataGetter.GetDictData<string>(resData, "url", false));
		} else {
			SingletonMonoBehaviour<PlayerManager>.Instance.SetMissionURL(string.Empty);
		}
		
	}
	
	/// <summary>ロールメニューID（MainMenuData.id）</summary>
	public enum eMainMenu { Quest = 0, Guild, Garden, Frontline }

	private List< MainMenuData > m_MainMenuDataList = new List<MainMenuData>();
	public class MainMenuData
	{
		public ushort	id;					// ロールメニューID
		public int		m_BadgeCount;
		public string	m_OneLineMsg;

		public MainMenuData(Dictionary<string, object> dic, ushort param_id)
		{
			id				= param_id;
			m_BadgeCount	= DataGetter.GetDictData<int>(dic, "badge_count", false);
			m_OneLineMsg	= DataGetter.GetDictData<string>(dic, "message", false);

		}
	}
	/// <summary>
	/// Ids 0 to 3 follow eMainMenu order; only sections present in the payload get an entry, so
	/// list index and id can differ.
	/// </summary>
	public void SetMainMenuData( Dictionary<string, object> resDataList ) {

		m_MainMenuDataList = new List<MainMenuData>();
		Dictionary<string, object> itemDictionary;
		if(resDataList.ContainsKey("quest")) {
			itemDictionary = DataGetter.GetDictData<Dictionary<string, object>>(resDataList, "quest", false );
			m_MainMenuDataList.Add(new MainMenuData(itemDictionary, 0));
		}
		if(resDataList.ContainsKey("guild")) {
			itemDictionary = DataGetter.GetDictData<Dictionary<string, object>>(resDataList, "guild", false );
			m_MainMenuDataList.Add(new MainMenuData(itemDictionary, 1));
		}
		if(resDataList.ContainsKey("garden")) {
			itemDictionary = DataGetter.GetDictData<Dictionary<string, object>>(resDataList, "garden", false );
			m_MainMenuDataList.Add(new MainMenuData(itemDictionary, 2));
		}
		if(resDataList.ContainsKey("frontline")) {
			itemDictionary = DataGetter.GetDictData<Dictionary<string, object>>(resDataList, "frontline", false );
			m_MainMenuDataList.Add(new MainMenuData(itemDictionary, 3));
		}
	}
	
	public List<MainMenuData> GetMainMenuDataList()
	{
		return m_MainMenuDataList;
	}

	public struct stUsingItem	{
		public int itemEffectCd;
		public int mstId;
		public string itemImagePath;
		public string itemDescription;
		public string endTime;
	}

	/// <summary>
	/// Snapshot filled by GetUserHeraderData for the header display.
	/// </summary>
	public class stPlayerData
	{
		public string userName;
		public int userAchievementId;
		public string userAchievement;
		public string guildName;
		public string guildRank;
		public int guildMemberCd;
		public int level;
		public int exp;
		public int actPt;
		public int maxActPt;
		public int coin;
		public int moon;
		public int princessCoin;
		public int orb;
		public int build;
		public int gbp;
		public int maxGbp;

		public int actionPointTime;				//※タイムアップする時間を設定[APは時間で回復]
		public int actionAllRecoveryTime; 		//※タイムアップする時間を設定[APは時間で回復]
		
		public int spPt;						//[SPは秒で回復]
		public int maxSpPt;						//[SPは秒で回復]
		public int soulPointTime;				//※タイムアップする時間を設定[SPは秒で回復]
		public int soulAllRecoverytime; 		//※タイムアップする時間を設定[SPは秒で回復]

	}
}
