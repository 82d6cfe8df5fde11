/*
 * Keeps the state of one guild battle and hands it to the screens. The state is built from server
 * responses, or in missions from locally generated dictionaries. Initialize fetches the battle
 * status and parses it first, then the start data (users, guilds, arcana, tuning values). It then
 * clears the per-battle collections and applies the first battle info through UpdateData. Later
 * polls pass partial dictionaries that merge into existing room, unit and arcana objects by id.
 * Screens register through AddSendCallbackMessage, and map helpers turn cell numbers into rows and
 * columns using the static map size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドバトル管理
/// バトル情報（マップ・ユニット・ギルド・アルカナ・活動ログ）を保持し、各画面へ渡す
/// </summary>
public class GuildBattleManager : SingletonMonoBehaviour<GuildBattleManager>
{
	#region define

	/// <summary>
	/// The guild list, foothold sprites and eGuildKind all assume two sides, with index 0 being the
	/// player's guild.
	/// </summary>
	public const int CONST_GUILD_MAX				= 2;		// 対戦ギルド数
	public const int CONST_FOOTHOLD_NUM				= 2;		// 拠点数（ギルド毎に1つ）
	public const int CONST_MAP_CELL_SIZE			= 80;		// マスのサイズ
	public const int CONST_CHAR_SIZE				= 64;		// キャラアイコンのサイズ
	/// <summary>
	/// Marks cells off the map in the arrays from GetAroundChipIdx and GetMoveAreaChipIdx, so
	/// callers skip these entries.
	/// </summary>
	public const int CONST_DUMMY_ID					= -1;		// 範囲外のマス
	/// <summary>
	/// Passed to the member status info as the limit shown beside the count of living regular
	/// units.
	/// </summary>
	public const int CONST_VANGUARD_PLACEMENT_MAX	= 5;		// 前線配置の上限

	/// <summary>
	/// A 9 by 6 map has 54 cells. These values apply only until status data provides width_size or
	/// height_size.
	/// </summary>
	private const int CONST_DEFAULT_MAP_CELL_X		= 9;
	private const int CONST_DEFAULT_MAP_CELL_Y		= 6;
	/// <summary>
	/// Polling interval in seconds, used when start data has no conect_interval_time.
	/// </summary>
	private const float CONST_DEFAULT_CONECT_INTERVAL_TIME	= 2.0f;
	/// <summary>
	/// Eight comma-separated values of 2, parsed like the server CSV when burst_use_mana_csv is
	/// absent.
	/// </summary>
	private const string CONST_DEFAULT_BURST_USE_MANA_CSV	= "2,2,2,2,2,2,2,2";

	/// <summary>
	/// These are static and ParseStatus overwrites them only when the key is present. A battle
	/// whose status lacks width_size therefore keeps the width of the previous battle.
	/// </summary>
	public static int s_MapCellX2		= CONST_DEFAULT_MAP_CELL_X;		// マップの横マス数
	public static int s_MapCellY2		= CONST_DEFAULT_MAP_CELL_Y;		// マップの縦マス数
	public static int s_MapCellSzie		= CONST_MAP_CELL_SIZE;

	/// <summary>
	/// 画面間メッセージ
	/// </summary>
	public enum eMessage
	{
		RunReserveAction,
		RunReserveActionForArcana,
		Damage,
		GPRecovery,
		Revival,
		OnClickGuilManaGet,
		SendChatMessage,
		ActivityList,
		ActivityChatList,
		IndicationEndSendAttack,
		IndicationEndSendInterference,
		Attack_Instructions,
		Jam_Instructions,
		OpenMyMemberList,
		OpenEnemyMemberList,
		OpenWatchingMenberList,
	}

	/// <summary>
	/// ギルドの並び（0:自ギルド）
	/// </summary>
	public enum eGuildKind
	{
		MyGuild,
		EnemyGuild,
	}

	/// <summary>
	/// battle_cd
	/// </summary>
	public static class eBattleCd
	{
		public const int Battle			= 11;		// 観戦（作戦中の表示）
	}

	public static class BattleCd
	{
		public const int POST_PROC_BATCH	= eBattleCd.Battle;
	}

	/// <summary>
	/// 宝箱（撃破報酬）
	/// </summary>
	public class TreasureData
	{
		/// <summary>
		/// All values are fixed by the constructor; new_flag and first_get default to false.
		/// </summary>
		public TreasureData(int present_cd, int present_id, int present_count, int slot_cd, bool is_get, bool is_open, bool drop_flag, bool new_flag = false, bool first_get = false)
		{
			presentCd		= present_cd;
			presentId		= present_id;
			presentCount	= present_count;
			slotCd			= slot_cd;
			isGet			= is_get;
			isOpen			= is_open;
			dropFlag		= drop_flag;
			newFlag			= new_flag;
			firstGet		= first_get;
		}

		public int	presentCd		{ get; private set; }
		public int	presentId		{ get; private set; }
		public int	presentCount	{ get; private set; }
		public int	slotCd			{ get; private set; }
		public bool	isGet			{ get; private set; }
		public bool	isOpen			{ get; private set; }
		public bool	dropFlag		{ get; private set; }
		public bool	newFlag			{ get; private set; }
		public bool	firstGet		{ get; private set; }
	}

	/// <summary>
	/// 行動要望メッセージ
	/// </summary>
	public struct stMessageRunReserveAction
	{
		/// <summary>
		/// A null info gives target_unit -1 and usr_user_id 0.
		/// </summary>
		public stMessageRunReserveAction(GuildBattleConst.eActCd act, GuildBattleUnitInfo info)
		{
			act_cd		= act;
			target_unit	= (info != null) ? info.m_nThipNo : -1;
			usr_user_id	= (info != null) ? info.m_nUsrUserId : 0;
		}

		public GuildBattleConst.eActCd	act_cd;
		public int						target_unit;	// 対象のマス
		public long						usr_user_id;
	}

	/// <summary>
	/// ダメージメッセージ（活動の対象1件分）
	/// </summary>
	public struct stMessageDamage
	{
		/// <summary>
		/// Builds the values for the target at position index from the activity's parallel arrays.
		/// A null array or a short one gives a fallback: the target cell becomes the attacker's
		/// cell, and damage, bit status and unit id become 0.
		/// </summary>
		public stMessageDamage(GuildBattleConst.eDamageKind kind, int index, GuildBattleActivityList activity, int num = 0)
		{
			damage_kind			= kind;
			chain_num			= num;
			thip_no				= activity.m_nThipNo;
			activity_bit_status	= activity.m_uActivityBitStatus;
			target_thip_no		= GetAt(activity.m_nTargetThipNos, index, thip_no);
			damage				= GetAt(activity.m_nBattlePointCsv, index, 0);
			target_bit_status	= (activity.m_nTargetBitStatuses != null && index < activity.m_nTargetBitStatuses.Length) ? activity.m_nTargetBitStatuses[index] : 0;
			long unit_id		= (activity.m_lTargetUnitIds != null && index < activity.m_lTargetUnitIds.Length) ? activity.m_lTargetUnitIds[index] : 0;
			// The target's battle unit id is turned into a user id through the manager's unit
			// list. The result is 0 while no manager instance exists or when no unit matches.
			target_usr_user_id	= isInstance ? Instance.GetBattleUnitIdToUsrUserId(unit_id) : 0;
			// 最後の対象でダメージ表示をまとめて流す
			last_damage			= (activity.m_lTargetUnitIds == null) || (index >= activity.m_lTargetUnitIds.Length - 1);
		}

		public GuildBattleConst.eDamageKind	damage_kind;
		public int							damage;
		public int							thip_no;				// 攻撃したマス
		public int							target_thip_no;			// 攻撃されたマス
		public int							chain_num;
		public long							target_usr_user_id;
		public uint							target_bit_status;
		public uint							activity_bit_status;
		public bool							last_damage;

		/// <summary>
		/// ダメージが無ければミスの演出にする
		/// </summary>
		public void DamageMissChange()
		{
			// Only zero damage is turned into a miss. A non-zero hit keeps its kind.
			if (damage != 0)
			{
				return;
			}
			// ArcanaAttack and ArcanaCannon become ArcanaMiss. Every other kind, including None,
			// becomes AttackMiss.
			damage_kind = (damage_kind == GuildBattleConst.eDamageKind.ArcanaAttack || damage_kind == GuildBattleConst.eDamageKind.ArcanaCannon)
				? GuildBattleConst.eDamageKind.ArcanaMiss : GuildBattleConst.eDamageKind.AttackMiss;
		}

		public bool IsInterference()
		{
			// Reads the attacker's activity bits, not the target's.
			return Util.IsBit(activity_bit_status, (uint)GuildBattleConst.eActivityBitStatus.Interference);
		}

		public eSeId GetHitSe()
		{
			// ミスと無しは音を鳴らさない
			switch (damage_kind)
			{
			// A zero-damage hit passed through DamageMissChange first ends up here and stays
			// silent.
			case GuildBattleConst.eDamageKind.None:
			case GuildBattleConst.eDamageKind.AttackMiss:
			case GuildBattleConst.eDamageKind.ArcanaMiss:
				return eSeId.None;
			}
			return eSeId.GuildBattle_GB_Battle_Damage;
		}

		private static int GetAt(int[] array, int index, int def)
		{
			// Returns def when the array is null or the index is past its end.
			return (array != null && index < array.Length) ? array[index] : def;
		}
	}
	#endregion

	#region member

	[SerializeField] private UIAtlas						m_atlasCommon;
	[SerializeField] private UIAtlas						m_atlasGuildBattle;
	[SerializeField] private UIAtlas						m_atlasGuildBattleDownload;

	// eObjectCd 毎のチッププレハブ
	[SerializeField] private GuildBattleChipFoothold		m_prefabChipFoothold;
	[SerializeField] private GuildBattleChipFootholdSingle	m_prefabChipFootholdSingle;
	[SerializeField] private GuildBattleChipUnit			m_prefabChipUnit;
	[SerializeField] private GuildBattleChipObject			m_prefabChipObject;
	[SerializeField] private GuildBattleChipFort			m_prefabChipFort;
	[SerializeField] private GuildBattleChipGimmick			m_prefabChipGimmick;
	[SerializeField] private GameObject						m_objSingleBattleTreasureBox;

	/// <summary>
	/// A cell with no entry counts as 0, meaning visible; see GetMapchipViewCd.
	/// </summary>
	public Dictionary<int, int>						m_dicChipViewCd				= new Dictionary<int, int>();		// マス毎の表示位置（0:表示中 1:左外 2:右外）
	public List<string>								m_gimmickEffectRequestList	= new List<string>();
	/// <summary>
	/// Indexed directly by effect_period_cd in GetPeriodCdText.
	/// </summary>
	public string[]									m_lPeriodCdTexts			= new string[0];
	public bool										isGimmickEffectLoad			{ get; set; }
	public bool										isStatusDetailVisible		{ get; set; }

	private bool									m_isInitializeEnd;
	private bool									m_isReverseMap;
	/// <summary>
	/// Treated as a non-mission battle until Initialize replaces it.
	/// </summary>
	private BattleMissionInfo						m_BattleMissionInfo			= new BattleMissionInfo(false, GuildBattleConst.eMissionList.ElementaryFirst);

	private long									m_lMyGuildId;
	private long									m_lMyUsrUserId;
	private int										m_nMyLeaderUnitId;
	/// <summary>
	/// Guild whose turn it currently is, or 0 before the server sends action_guild_id.
	/// </summary>
	private long									m_lActionGuildId;

	private int										m_nBattleCd;
	private int										m_nBattleRound;
	private int										m_nBattleStatusCd;
	private int										m_nBattleTurn;
	private int										m_nMaxBattleTurn;
	private int										m_nOnlineCount;
	private int										m_nMaxGp;
	private int										m_nMaxMana;
	/// <summary>
	/// In seconds; ParseStart converts the server's milliseconds.
	/// </summary>
	private float									m_fConectIntervalTime;
	/// <summary>
	/// Overwritten by last_update_time from battle info. Initialize and ResetLastUpdateTime set it
	/// back to 0.
	/// </summary>
	private ulong									m_ulLastUpdateTime;
	/// <summary>
	/// UpdateActivity keeps this at the largest log time stamp seen so far.
	/// </summary>
	private long									m_lLastLogTimeStamp;
	/// <summary>
	/// UpdateActivity keeps this at the largest chat id seen so far.
	/// </summary>
	private long									m_lLastChatId;
	private string									m_strBattleCastleSingleImg	= string.Empty;

	private DateTime								m_EndDate;
	private DateTime								m_IntervalEndDate;
	private DateTime								m_TurnEndDate;
	/// <summary>
	/// Set by Initialize, by OnUpdateOperationTime and by every OnSendMessage.
	/// </summary>
	private float									m_fOperationTime;				// 最終操作時刻
	/// <summary>
	/// Counts down in Update. SingleBattleWaitGame only ever raises it.
	/// </summary>
	private float									m_fSingleBattleWaitTime;		// シングルバトルの演出待ち

	private GuildBattleMyUnitData					m_MyUnitData;
	/// <summary>
	/// Holds the same units as m_dicUnitInfo, in the order they first arrived. That order gives
	/// each unit its number.
	/// </summary>
	private List<GuildBattleUnitList>				m_UnitList					= new List<GuildBattleUnitList>();
	private Dictionary<long, GuildBattleUnitInfo>	m_dicUnitInfo				= new Dictionary<long, GuildBattleUnitInfo>();
	private Dictionary<long, GuildBattleUserList>	m_dicUser					= new Dictionary<long, GuildBattleUserList>();
	private Dictionary<long, GuildBattleGuildList>	m_dicGuildData				= new Dictionary<long, GuildBattleGuildList>();
	/// <summary>
	/// The player's own guild is kept at index 0 when its id is known as its room arrives.
	/// </summary>
	private List<Guild>								m_GuildList					= new List<Guild>();
	/// <summary>
	/// Keyed by guild id. Later room data is parsed into the same object, which the matching Guild
	/// was built from.
	/// </summary>
	private Dictionary<long, GuildBattleRoomList>	m_dicRoomList				= new Dictionary<long, GuildBattleRoomList>();
	private List<GuildBattleArcanaList>				m_ArcanaList				= new List<GuildBattleArcanaList>();
	/// <summary>
	/// The player's entry is the m_ArcanaList object itself, so appends from UpdateArcanaList show
	/// there. This holds until a unit entry for the player with its own arcana_list replaces it.
	/// </summary>
	private Dictionary<long, List<GuildBattleArcanaList>>	m_dicArcanaList		= new Dictionary<long, List<GuildBattleArcanaList>>();
	private List<GuildBattleActivityList>			m_ActivityList				= new List<GuildBattleActivityList>();
	private List<GuildActivityChatList>				m_ChatList					= new List<GuildActivityChatList>();
	private List<GuildActivityUserList>				m_ChatUserList				= new List<GuildActivityUserList>();
	private Dictionary<string, UnityEngine.Object>	m_dicGimmickEffect			= new Dictionary<string, UnityEngine.Object>();

	/// <summary>
	/// Indexed by cell number, as CreateMapNew numbers them.
	/// </summary>
	private GuildBattleMapChip[]					m_MapChipArray;
	private UIScrollView							m_MapScrollView;
	private Transform								m_transTargetYellPower;
	private UISprite[]								m_sprFootholds;
	private Action<bool>							m_SingleBattleFullScreenBtnCallback;

	/// <summary>
	/// Multicast delegate holding every registered screen.
	/// </summary>
	private Action<eMessage, object>				m_SendCallbackMessage;
	#endregion

	#region Unity
	void Update()
	{
		if (m_fSingleBattleWaitTime > 0.0f)
		{
			// Clamped so the countdown stops at exactly 0 and GetIsPlayingEffect turns false.
			m_fSingleBattleWaitTime = Mathf.Max(0.0f, m_fSingleBattleWaitTime - TimeManager.deltaTime);
		}
	}
	#endregion

	#region initialize
	/// <summary>
	/// バトル開始情報と最初のバトル情報で初期化する（ミッション中はローカルのデータを使う）
	/// </summary>
	public IEnumerator Initialize(NetworkAPI_Base info_api, NetworkAPI_Base start_api, bool is_mission, GuildBattleConst.eMissionList mission_number)
	{
		// Stays false for the whole coroutine, including while it waits for the status request.
		m_isInitializeEnd	= false;
		m_BattleMissionInfo	= new BattleMissionInfo(is_mission, mission_number);
		// Needed by ParseStart to find the player's leader unit and own arcana entry.
		m_lMyUsrUserId		= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;

		Dictionary<string, object> start_dic;
		Dictionary<string, object> info_dic;
		Dictionary<string, object> status_dic;
		// Missions build all three dictionaries locally, so no request is made and the coroutine
		// finishes without yielding.
		if (is_mission)
		{
			start_dic	= GuildBattleMissionDataCreator.GetDataBattleStart(m_BattleMissionInfo);
			info_dic	= GuildBattleMissionDataCreator.GetDataBattleInfo(m_BattleMissionInfo);
			status_dic	= GuildBattleMissionDataCreator.GetDataBattleStatus();
		}
		else
		{
			// The start and info APIs have already run, so their results are read as they are.
			// Only the status request is made here.
			start_dic	= start_api.responce.GetResult();
			info_dic	= info_api.responce.GetResult();

			bool is_wait = true;
			NetworkAPI_BattleStatus status_api = new NetworkAPI_BattleStatus();
			status_api.Run((api_base) => { is_wait = false; });
			// Yields one frame at a time until the request's callback clears is_wait, so the
			// caller must keep running this coroutine.
			while (is_wait) { yield return null; }
			// A failed status request gives an empty dictionary, so the map size keeps its current
			// values.
			status_dic = status_api.IsError() ? new Dictionary<string, object>() : status_api.responce.GetResult();
		}

		// The order matters. Start data sets m_lMyGuildId, m_dicUser and m_dicGuildData, and
		// UpdateData needs them to order guilds and to name units and footholds.
		ParseStatus(status_dic);
		ParseStart(start_dic);

		// UpdateData merges into existing entries by id, so old entries would otherwise be updated
		// instead of rebuilt.
		m_UnitList.Clear();
		m_dicUnitInfo.Clear();
		m_GuildList.Clear();
		m_dicRoomList.Clear();
		m_ActivityList.Clear();
		m_ChatList.Clear();
		m_ChatUserList.Clear();
		// Cleared before UpdateData so that only the first info's last_update_time, if sent, sets
		// it.
		m_ulLastUpdateTime = 0;
		UpdateData(info_dic);

		m_fOperationTime = TimeManager.realtimeSinceStartup;
		m_isInitializeEnd = true;
	}

	private void ParseStatus(Dictionary<string, object> dic)
	{
		m_nMaxGp	= DataGetter.GetDictDataIntZ(dic, "max_gp");
		m_nMaxMana	= DataGetter.GetDictDataIntZ(dic, "max_mana");
		// Only a present key changes the static map size; see s_MapCellX2.
		if (dic.ContainsKey("width_size"))	s_MapCellX2 = DataGetter.GetDictDataIntZ(dic, "width_size");
		if (dic.ContainsKey("height_size"))	s_MapCellY2 = DataGetter.GetDictDataIntZ(dic, "height_size");
	}

	private void ParseStart(Dictionary<string, object> dic)
	{
		m_dicUser.Clear();
		// ReadList gives an empty list for a missing key, so a start result without user_list just
		// leaves the user table empty.
		foreach (Dictionary<string, object> user in ReadList(dic, "user_list"))
		{
			GuildBattleUserList data = GuildBattleUserList.Parse(user);
			// A repeated user id keeps the later entry.
			m_dicUser[data.m_nUsrUserId] = data;
		}
		GuildBattleUserList my_user;
		// 0 when the player is not in user_list.
		m_nMyLeaderUnitId = m_dicUser.TryGetValue(m_lMyUsrUserId, out my_user) ? my_user.m_nLeaderUnitId : 0;

		m_dicGuildData.Clear();
		foreach (Dictionary<string, object> guild in ReadList(dic, "guild_list"))
		{
			GuildBattleGuildList data = GuildBattleGuildList.Parse(guild);
			m_dicGuildData[data.m_nTrnGuildId] = data;
		}

		m_ArcanaList.Clear();
		foreach (Dictionary<string, object> arcana in ReadList(dic, "arcana_list"))
		{
			m_ArcanaList.Add(new GuildBattleArcanaList(arcana));
		}
		// The player's entry shares the m_ArcanaList object, so changes to one show in the other.
		m_dicArcanaList[m_lMyUsrUserId] = m_ArcanaList;

		// When this is 0, UpdateData later takes the guild id from my_unit_data.
		m_lMyGuildId			= DataGetter.GetDictData<long>(dic, "battle_trn_guild_id", true);
		m_nMaxBattleTurn		= DataGetter.GetDictDataIntZ(dic, "battle_max_turn");
		m_nBattleCd				= DataGetter.GetDictDataIntZ(dic, "battle_cd");
		// 通信間隔はミリ秒で届く（無ければ2秒）
		m_fConectIntervalTime	= dic.ContainsKey("conect_interval_time") ? DataGetter.GetDictDataIntZ(dic, "conect_interval_time") / 1000f : CONST_DEFAULT_CONECT_INTERVAL_TIME;
		m_strBattleCastleSingleImg = dic.ContainsKey("guild_castle_single_img") ? DataGetter.GetDictData<string>(dic, "guild_castle_single_img", false) : string.Empty;

		// 連携のダメージ倍率・バーストの消費マナ（無ければ全て2）・範囲の定義
		GuildDataManager.UpdateChainDamageRate(Util.SplitToFlotArray(',', DataGetter.GetDictData<string>(dic, "chain_damage_csv", false)));
		// The burst mana values fall back to eight 2s. chain_damage_csv, on the line before, is
		// read without a presence check.
		GuildDataManager.UpdateBurstUseMana(Util.SplitToIntArray(',', dic.ContainsKey("burst_use_mana_csv") ? DataGetter.GetDictData<string>(dic, "burst_use_mana_csv", false) : CONST_DEFAULT_BURST_USE_MANA_CSV));
		// Stays null when mst_effect_range_cd is absent, and that null is passed on. Otherwise
		// each value is stored as its string form.
		Dictionary<string, string> range_cd = null;
		if (dic.ContainsKey("mst_effect_range_cd"))
		{
			range_cd = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> pair in DataGetter.GetDictData<Dictionary<string, object>>(dic, "mst_effect_range_cd", false))
			{
				range_cd.Add(pair.Key, pair.Value.ToString());
			}
		}
		GuildDataManager.UpdateRangeCdMasterArray(range_cd);
	}
	#endregion

	#region update
	/// <summary>
	/// バトル情報APIの結果で更新
	/// </summary>
	public void UpdateData(NetworkAPI_Base api_base)
	{
		// A null or failed API leaves all state unchanged.
		if (api_base == null || api_base.IsError())
		{
			return;
		}
		UpdateData(api_base.responce.GetResult());
	}

	/// <summary>
	/// バトル情報（battle/info の result）で更新。差分のみのデータも受け付ける
	/// </summary>
	public void UpdateData(Dictionary<string, object> dic)
	{
		if (dic == null)
		{
			return;
		}

		// Each field changes only when its key is present, so a partial response keeps the other
		// values.
		if (dic.ContainsKey("battle_round"))		m_nBattleRound		= DataGetter.GetDictDataIntZ(dic, "battle_round");
		if (dic.ContainsKey("battle_status_cd"))	m_nBattleStatusCd	= DataGetter.GetDictDataIntZ(dic, "battle_status_cd");
		if (dic.ContainsKey("action_guild_id"))		m_lActionGuildId	= DataGetter.GetDictData<long>(dic, "action_guild_id", true);
		if (dic.ContainsKey("battle_turn"))			m_nBattleTurn		= DataGetter.GetDictDataIntZ(dic, "battle_turn");
		if (dic.ContainsKey("online_count"))		m_nOnlineCount		= DataGetter.GetDictDataIntZ(dic, "online_count");
		if (dic.ContainsKey("last_update_time"))	m_ulLastUpdateTime	= DataGetter.GetDictData<ulong>(dic, "last_update_time", true);
		if (dic.ContainsKey("end_date"))			m_EndDate			= ReadDate(dic, "end_date");
		if (dic.ContainsKey("interval_end_date"))	m_IntervalEndDate	= ReadDate(dic, "interval_end_date");
		if (dic.ContainsKey("turn_end_date"))		m_TurnEndDate		= ReadDate(dic, "turn_end_date");

		// 自分のユニット
		if (dic.ContainsKey("my_unit_data"))
		{
			Dictionary<string, object> my_dic = dic["my_unit_data"] as Dictionary<string, object>;
			// The first my_unit_data creates the object. Later ones parse into the same object, so
			// references to it stay valid.
			if (m_MyUnitData == null)
			{
				m_MyUnitData = GuildBattleMyUnitData.Parse(my_dic);
			}
			else
			{
				m_MyUnitData.OnParse(my_dic);
			}
			// reverse_flag 1 means the map is shown reversed for this player; any other value
			// means not reversed.
			m_isReverseMap = DataGetter.GetDictDataIntZ(my_dic, "reverse_flag") == 1;
			// The guild id from start data wins. my_unit_data supplies it only while it is still
			// 0, and it does so before rooms are handled in this same call.
			if (m_lMyGuildId == 0)
			{
				m_lMyGuildId = m_MyUnitData.m_nTrnGuildId;
			}
		}

		// ギルド
		foreach (Dictionary<string, object> room in ReadList(dic, "battle_room_list"))
		{
			// The guild id is read first to decide between merging into an existing room and
			// creating a new one.
			long guild_id = GuildBattleRoomList.OnParseGuildId(room);
			GuildBattleRoomList room_list;
			if (m_dicRoomList.TryGetValue(guild_id, out room_list))
			{
				// Guild は同じ部屋情報を見ている
				room_list.OnParse(room);
			}
			else
			{
				// A guild id seen for the first time creates a room and a Guild. Name and foothold
				// sprite are empty when start data had no such guild.
				room_list = GuildBattleRoomList.Parse(room);
				m_dicRoomList.Add(guild_id, room_list);
				GuildBattleGuildList guild_data;
				m_dicGuildData.TryGetValue(guild_id, out guild_data);
				Guild guild = new Guild(room_list,
								  (guild_data != null) ? guild_data.m_strGuildName : string.Empty,
								  (guild_data != null) ? guild_data.m_strSprFootholdName : string.Empty,
								  m_atlasGuildBattle,
								  (guild_data != null) && guild_data.m_isSprFootholdHpPos);
				// 自ギルドを先頭に置く
				if (guild_id == m_lMyGuildId)	m_GuildList.Insert(0, guild);
				else							m_GuildList.Add(guild);
			}
		}

		// ユニット
		foreach (Dictionary<string, object> unit_dic in ReadList(dic, "unit_list"))
		{
			// The entry is parsed once just to get its user id. New units parse it again below.
			long usr_user_id = GuildBattleUnitList.Parse(unit_dic).m_nUsrUserId;
			GuildBattleUnitInfo info;
			if (m_dicUnitInfo.TryGetValue(usr_user_id, out info))
			{
				// Known units are updated in place and not added to m_UnitList again.
				info.OnParse(unit_dic);
			}
			else
			{
				GuildBattleUnitList unit = GuildBattleUnitList.Parse(unit_dic);
				// CreateUnitInfo is called before the Add, so it reads the count before this unit.
				// The first unit gets number 0, the second 1.
				info = CreateUnitInfo(unit);
				m_UnitList.Add(unit);
				m_dicUnitInfo.Add(usr_user_id, info);
				// 拠点はギルドに持たせる
				Guild guild = GetGuildIdToGuild(unit.m_nTrnGuildId);
				// A foothold is attached only when its guild already exists. That is why rooms are
				// handled before units in this method.
				if (unit.IsFoothold() && guild != null)
				{
					guild.AddUnit(unit);
					guild.OnThipNoSort();
				}
			}
			// When a unit entry carries arcana_list, that user's arcana list is replaced as a
			// whole.
			if (unit_dic.ContainsKey("arcana_list"))
			{
				List<GuildBattleArcanaList> list = new List<GuildBattleArcanaList>();
				foreach (Dictionary<string, object> arcana in ReadList(unit_dic, "arcana_list"))
				{
					list.Add(new GuildBattleArcanaList(arcana));
				}
				m_dicArcanaList[usr_user_id] = list;
			}
		}
		// A top-level arcana_list is merged into the player's list by battle arcana id.
		if (dic.ContainsKey("arcana_list"))
		{
			UpdateArcanaList(dic);
		}

		// Runs after rooms and units are merged, so each Guild works from this response's data.
		for (int i = 0; i < m_GuildList.Count; ++i)
		{
			m_GuildList[i].OnUpdate();
		}
	}

	/// <summary>
	/// 活動ログ・チャットの追加
	/// </summary>
	public void UpdateActivity(Dictionary<string, object> dic)
	{
		// Every entry is appended without a duplicate check. The time stamp keeps the maximum; for
		// example, entries 100 then 90 leave it at 100.
		foreach (Dictionary<string, object> activity in ReadList(dic, "activity_list"))
		{
			GuildBattleActivityList data = GuildBattleActivityList.Parse(activity);
			m_ActivityList.Add(data);
			m_lLastLogTimeStamp = Math.Max(m_lLastLogTimeStamp, data.m_lTimeStamp);
		}

		foreach (Dictionary<string, object> chat in ReadList(dic, "chat_lsit"))
		{
			GuildActivityChatList data = GuildActivityChatList.Parse(chat);
			m_ChatList.Add(data);
			// Chat ids also keep the maximum, which GetLastChatId reports.
			m_lLastChatId = Math.Max(m_lLastChatId, data.m_TrnGuildChatId);
		}

		foreach (Dictionary<string, object> user in ReadList(dic, "user_list"))
		{
			GuildActivityUserList data = GuildActivityUserList.Parse(user);
			// Removes any entry with the same user id first, so each user appears once and an
			// updated user moves to the end.
			m_ChatUserList.RemoveAll((u) => u.m_UsrUserId == data.m_UsrUserId);
			m_ChatUserList.Add(data);
		}
	}

	/// <summary>
	/// アルカナの残り回数の更新
	/// </summary>
	public void UpdateArcanaList(Dictionary<string, object> dic)
	{
		foreach (Dictionary<string, object> arcana in ReadList(dic, "arcana_list"))
		{
			// Looks up the arcana by its battle arcana id. Known ones are parsed in place and
			// unknown ones are appended.
			long battle_arcana_id = GuildBattleArcanaList.OnParseBattleArcanaId(arcana);
			GuildBattleArcanaList data = GetBattleArcanaIdToArcanaList(battle_arcana_id);
			if (data != null)
			{
				data.OnParse(arcana);
			}
			else
			{
				m_ArcanaList.Add(new GuildBattleArcanaList(arcana));
			}
		}
	}

	/// <summary>
	/// 各チップの状態異常エフェクトを、ユニットの状態異常に合わせて再生/停止
	/// </summary>
	public void UpdateMapChipEffectList()
	{
		// Units without a chip are skipped.
		foreach (GuildBattleUnitInfo info in m_dicUnitInfo.Values)
		{
			GuildBattleChip chip = info.m_Chip;
			if (chip == null)
			{
				continue;
			}
			// Covers every state code strictly between None and Num.
			for (int cd = (int)GuildBattleConst.eAbnormalStateCd.None + 1; cd < (int)GuildBattleConst.eAbnormalStateCd.Num; ++cd)
			{
				GuildBattleConst.eAbnormalStateCd state_cd = (GuildBattleConst.eAbnormalStateCd)cd;
				bool is_play = IsAbnormalStatePlay(info, state_cd);
				// The effect object is fetched from the effect manager only the first time a state
				// must play on a chip.
				if (is_play && !chip.HaveAbnormalStateObject(state_cd))
				{
					chip.SetAbnormalStateObject(SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.GetAbnormalStateObject(state_cd), state_cd);
				}
				// Called for every state, so states that have ended are passed false.
				chip.UpdateAbnormalStateObject(is_play, state_cd);
			}
		}
	}

	/// <summary>
	/// マップチップ側の状態異常番号を、そこにいるユニットに合わせる
	/// </summary>
	public void UpdateMapChipEffectCdList()
	{
		foreach (GuildBattleUnitInfo info in m_dicUnitInfo.Values)
		{
			// Skips units whose chip has no map chip, for example an id out of range or a map not
			// yet set.
			if (info.m_Chip == null || GetMapChip(info.m_Chip.GetMapChipId()) == null)
			{
				continue;
			}
			for (int cd = (int)GuildBattleConst.eAbnormalStateCd.None + 1; cd < (int)GuildBattleConst.eAbnormalStateCd.Num; ++cd)
			{
				GuildBattleConst.eAbnormalStateCd state_cd = (GuildBattleConst.eAbnormalStateCd)cd;
				info.m_Chip.AddChipAbnormalEffectCd(IsAbnormalStatePlay(info, state_cd), state_cd);
			}
		}
	}

	// 盤上で生きているユニットの状態異常だけ出す
	private bool IsAbnormalStatePlay(GuildBattleUnitInfo info, GuildBattleConst.eAbnormalStateCd state_cd)
	{
		// A state counts only when the unit is placed on the board, alive and actually has that
		// state.
		return info.m_BattleUnit.IsPlacementEnabled() && !info.IsDeath() && info.m_BattleUnit.IsAbnormalState(state_cd);
	}

	/// <summary>
	/// Name and sprite come from the user list, where the sprite is the leader unit id as text. For
	/// a foothold not in the user list they come from its guild data. Otherwise both stay empty.
	/// </summary>
	private GuildBattleUnitInfo CreateUnitInfo(GuildBattleUnitList unit)
	{
		string name = string.Empty;
		string sprite = string.Empty;
		GuildBattleUserList user;
		if (m_dicUser.TryGetValue(unit.m_nUsrUserId, out user))
		{
			name = user.m_strUserName;
			sprite = user.m_nLeaderUnitId.ToString();
		}
		else if (unit.IsFoothold())
		{
			GuildBattleGuildList guild_data;
			if (m_dicGuildData.TryGetValue(unit.m_nTrnGuildId, out guild_data))
			{
				name = guild_data.m_strGuildName;
				sprite = guild_data.m_strSprFootholdName;
			}
		}
		GuildBattleUnitInfo info = new GuildBattleUnitInfo(m_atlasCommon, m_atlasGuildBattle, sprite, name);
		info.Init(unit);
		// Takes the current list count as the number; see the call site in UpdateData.
		info.SetNo(m_UnitList.Count);
		// TryGetValue sets user to null when the unit is not in the user list, so only listed
		// users get a leader unit id.
		if (user != null)
		{
			info.SetLeaderUnitId(user.m_nLeaderUnitId);
		}
		return info;
	}
	#endregion

	#region message
	public void AddSendCallbackMessage(Action<eMessage, object> callback)
	{
		// Removing before adding means registering the same callback twice still calls it once per
		// message.
		m_SendCallbackMessage -= callback;
		m_SendCallbackMessage += callback;
	}

	/// <summary>
	/// 登録された画面へメッセージを送る
	/// </summary>
	public void OnSendMessage(eMessage message, object param = null)
	{
		// Every message sent counts as a user operation for the last operation time.
		OnUpdateOperationTime();
		if (m_SendCallbackMessage != null)
		{
			m_SendCallbackMessage(message, param);
		}
	}

	public void OnUpdateOperationTime()
	{
		m_fOperationTime = TimeManager.realtimeSinceStartup;
	}
	#endregion

	#region state
	public bool IsInitializeEnd()			{ return m_isInitializeEnd; }
	public bool IsSingleBattle()			{ return SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene is SingleBattleScene; }
	/// <summary>
	/// Integer division by 1000 turns the screen number into its scene group; for example 12005
	/// gives 12.
	/// </summary>
	public bool IsRaidBattle()				{ return SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() / 1000 == (int)SceneManager.eSceneState.RaidBattle; }
	public bool IsReverseMap()				{ return m_isReverseMap; }
	public BattleMissionInfo GetBattleMissionInfo()	{ return m_BattleMissionInfo; }

	public int GetBattleCd()				{ return m_nBattleCd; }
	public int GetBattleRound()				{ return m_nBattleRound; }
	public int GetBattleStatusCd()			{ return m_nBattleStatusCd; }
	public int GetNowBattleTurn()			{ return m_nBattleTurn; }
	public int GetMaxBattleTurn()			{ return m_nMaxBattleTurn; }
	public float GetConectIntervalTime()	{ return m_fConectIntervalTime; }
	public ulong GetLastUpdateTime()		{ return m_ulLastUpdateTime; }
	/// <summary>
	/// Clearing it to 0 resets the value that UpdateData next sets from last_update_time.
	/// </summary>
	public void ResetLastUpdateTime()		{ m_ulLastUpdateTime = 0; }
	public long GetLastLogTimeStamp()		{ return m_lLastLogTimeStamp; }
	public long GetLastChatId()				{ return m_lLastChatId; }

	/// <summary>
	/// Returns the server time, not a battle date.
	/// </summary>
	public DateTime GetGameData()			{ return NetworkAPI.GetServerTime(); }
	public DateTime GetGameEndDate()		{ return m_EndDate; }
	public DateTime GetIntervalEndDate()	{ return m_IntervalEndDate; }
	public DateTime GetTurnEndDate()		{ return m_TurnEndDate; }

	private bool IsStatusBetween(GuildBattleConst.eBattleStatusCd start, GuildBattleConst.eBattleStatusCd end)
	{
		// Both ends of the range are inclusive.
		return (int)start <= m_nBattleStatusCd && m_nBattleStatusCd <= (int)end;
	}
	public bool IsStartPriorStatus()	{ return IsStatusBetween(GuildBattleConst.eBattleStatusCd.IsStartPriorCheckStart, GuildBattleConst.eBattleStatusCd.IsStartPriorCheckEnd); }
	public bool IsBattleStatus()		{ return IsStatusBetween(GuildBattleConst.eBattleStatusCd.IsBattleCheckStart, GuildBattleConst.eBattleStatusCd.IsBattleCheckEnd); }
	public bool IsIntervalStatus()		{ return IsStatusBetween(GuildBattleConst.eBattleStatusCd.IsIntervalCheckStart, GuildBattleConst.eBattleStatusCd.IsIntervalCheckEnd); }
	/// <summary>
	/// Every status code from BattleCheckEnd upward counts as ended.
	/// </summary>
	public bool IsGameEnd()				{ return m_nBattleStatusCd >= (int)GuildBattleConst.eBattleStatusCd.BattleCheckEnd; }

	/// <summary>
	/// 終了が時間切れか（どちらの拠点も残っている）
	/// </summary>
	public bool IsTimeUp()
	{
		// Returns true when no guild is wiped out, which includes an empty guild list.
		for (int i = 0; i < m_GuildList.Count; ++i)
		{
			if (m_GuildList[i].IsAllDeath())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 勝敗（残りポイントの多い方の勝ち、拠点を落とされたら負け）
	/// </summary>
	public GBResultEffect.eResultCd GetResultCd()
	{
		Guild my_guild = GetGuildIdToGuild(m_lMyGuildId);
		Guild enemy_guild = GetGuildIdToGuild(GetEnemyGuildId());
		// Missing guild data gives a draw.
		if (my_guild == null || enemy_guild == null)
		{
			return GBResultEffect.eResultCd.Draw;
		}
		bool my_dead = my_guild.IsAllDeath();
		bool enemy_dead = enemy_guild.IsAllDeath();
		// When exactly one side is wiped out, that side loses whatever the points.
		if (my_dead != enemy_dead)
		{
			return my_dead ? GBResultEffect.eResultCd.Lose : GBResultEffect.eResultCd.WIN;
		}
		// When both or neither side is wiped out, points decide; for example 120 against 80 is a
		// win, and equal points are a draw.
		if (my_guild.m_nBattlePoint == enemy_guild.m_nBattlePoint)
		{
			return GBResultEffect.eResultCd.Draw;
		}
		return (my_guild.m_nBattlePoint > enemy_guild.m_nBattlePoint) ? GBResultEffect.eResultCd.WIN : GBResultEffect.eResultCd.Lose;
	}

	/// <summary>
	/// Compares ids only. Before either id is received both are 0, and this returns true.
	/// </summary>
	public bool IsMyTeamTurn()		{ return m_lActionGuildId == m_lMyGuildId; }
	/// <summary>
	/// Requires a non-zero action guild, so the 0 before the first turn data never counts as the
	/// enemy's turn.
	/// </summary>
	public bool IsEnemyTeamTurn()	{ return m_lActionGuildId != 0 && m_lActionGuildId == GetEnemyGuildId(); }
	public bool IsUserTeamTurn()	{ return IsMyTeamTurn(); }

	/// <summary>
	/// 自分の周りに味方がいて連撃できるか
	/// </summary>
	public bool IsMyUnitChaineState()
	{
		GuildBattleMyUnitData my = GetMyUnitData();
		// A player with no unit data or an unplaced unit cannot chain.
		if (my == null || !my.IsPlacementEnabled())
		{
			return false;
		}
		// Checks all eight neighbours of the player's cell and skips cells off the map.
		int[] around = GetAroundChipIdx(my.m_nThipNo);
		for (int i = 0; i < around.Length; ++i)
		{
			if (around[i] == CONST_DUMMY_ID) continue;
			GuildBattleUnitList unit = SearchPlacementUnit(around[i], m_lMyGuildId);
			// Needs a placed, living corps unit of the player's guild that is not the player.
			if (unit != null && unit.IsCorps() && unit.m_nUsrUserId != my.m_nUsrUserId && !unit.IsDeath())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 演出待ちの時間を延ばす
	/// </summary>
	public void SingleBattleWaitGame(float time)
	{
		// Never shortens the wait. With 1.5 remaining, a call with 1.0 keeps 1.5, while a call
		// with 3.0 sets 3.0.
		m_fSingleBattleWaitTime = Mathf.Max(m_fSingleBattleWaitTime, time);
	}

	public bool GetIsPlayingEffect()	{ return m_fSingleBattleWaitTime > 0.0f; }
	public Action<bool> GetSingleBattleFullScreenBtnCallback()	{ return m_SingleBattleFullScreenBtnCallback; }
	public void SetSingleBattleFullScreenBtnCallback(Action<bool> callback)	{ m_SingleBattleFullScreenBtnCallback = callback; }
	public GameObject GetSingleBattleTreasureBoxObject()		{ return m_objSingleBattleTreasureBox; }
	public string GetBattleCastleSingleImgName()				{ return m_strBattleCastleSingleImg; }
	#endregion

	#region guild
	public long GetMyGuildId()			{ return m_lMyGuildId; }
	public List<Guild> GetGuildList()	{ return m_GuildList; }

	/// <summary>
	/// Returns the first guild whose id is not the player's, or 0 when there is none.
	/// </summary>
	public long GetEnemyGuildId()
	{
		for (int i = 0; i < m_GuildList.Count; ++i)
		{
			if (m_GuildList[i].m_nGuildId != m_lMyGuildId)
			{
				return m_GuildList[i].m_nGuildId;
			}
		}
		return 0;
	}

	public Guild GetGuildIdToGuild(long guild_id)
	{
		return m_GuildList.Find((g) => g.m_nGuildId == guild_id);
	}

	public int GetGuildIdToIdx(long guild_id)
	{
		return m_GuildList.FindIndex((g) => g.m_nGuildId == guild_id);
	}

	public Guild GetGuildIdxToGuild(int idx)
	{
		return (0 <= idx && idx < m_GuildList.Count) ? m_GuildList[idx] : null;
	}

	public int GetGuilManaPoint()
	{
		GuildBattleRoomList room;
		// Mana comes from the player's guild room, or 0 before that room arrives.
		return m_dicRoomList.TryGetValue(m_lMyGuildId, out room) ? room.m_nGuilManaPoint : 0;
	}

	public Color GetMyTeamColor()		{ return UtilColor.DeepSkyBlue; }
	public Color GetEnemyTeamColor()	{ return UtilColor.Red; }

	public string GetLoginNumText()
	{
		return m_nOnlineCount.ToString();
	}
	#endregion

	#region unit
	public List<GuildBattleUnitList> GetUnitList()	{ return m_UnitList; }
	public GuildBattleMyUnitData GetMyUnitData()		{ return m_MyUnitData; }
	public long GetMyUsrUserId()						{ return m_lMyUsrUserId; }
	public int GetMyLeaderUnitId()						{ return m_nMyLeaderUnitId; }
	public GuildBattleUnitInfo GetMyUnitInfo()			{ return GetUnitInfo(m_lMyUsrUserId); }

	public GuildBattleUnitInfo GetUnitInfo(long usr_user_id)
	{
		GuildBattleUnitInfo info;
		return m_dicUnitInfo.TryGetValue(usr_user_id, out info) ? info : null;
	}

	public long GetBattleUnitIdToUsrUserId(long battle_unit_id)
	{
		// Returns 0 when no unit has this battle unit id.
		GuildBattleUnitList unit = m_UnitList.Find((u) => u.m_lBattleUnitId == battle_unit_id);
		return (unit != null) ? unit.m_nUsrUserId : 0;
	}

	/// <summary>
	/// マスに置かれたユニット（ギルド指定時はそのギルドのユニットのみ）
	/// </summary>
	public GuildBattleUnitList SearchPlacementUnit(int thip_no, long guild_id = 0)
	{
		// Returns the first placed unit in list order on that cell.
		for (int i = 0; i < m_UnitList.Count; ++i)
		{
			GuildBattleUnitList unit = m_UnitList[i];
			if (unit.m_nThipNo != thip_no || !unit.IsPlacementEnabled())
			{
				continue;
			}
			// A guild_id of 0 matches units of any guild.
			if (guild_id != 0 && unit.m_nTrnGuildId != guild_id)
			{
				continue;
			}
			return unit;
		}
		return null;
	}

	private int CountUnit(Predicate<GuildBattleUnitList> match)
	{
		int num = 0;
		for (int i = 0; i < m_UnitList.Count; ++i)
		{
			GuildBattleUnitList unit = m_UnitList[i];
			// Counts only corps units of the player's guild that satisfy the predicate.
			if (unit.m_nTrnGuildId == m_lMyGuildId && unit.IsCorps() && match(unit))
			{
				++num;
			}
		}
		return num;
	}
	/// <summary>
	/// Regular units count only while alive; the support count includes dead units.
	/// </summary>
	public int GetRegularNum()	{ return CountUnit((u) => u.IsRegular() && !u.IsDeath()); }
	public int GetSupportNum()	{ return CountUnit((u) => u.IsSupport()); }
	public int GetDeathNum()	{ return CountUnit((u) => u.IsDeath()); }

	public int GetMaxGp()			{ return m_nMaxGp; }
	public int GetNowGp()			{ return (m_MyUnitData != null) ? m_MyUnitData.GetUseGp() : 0; }
	public int GetMaxMana()			{ return m_nMaxMana; }
	public int GetNowManaPoint()	{ return (m_MyUnitData != null) ? m_MyUnitData.m_nManaPoint : 0; }

	/// <summary>
	/// コマンドに必要なマナとGPが足りているか
	/// </summary>
	public bool CheckUseConst(GuildBattleConst.eActCd act_cd, long mst_arcana_id = 0, GuildBattleConst.eObjectCd object_cd = GuildBattleConst.eObjectCd.None)
	{
		// Both mana and GP must be at least the cost; an equal amount is enough.
		return GuildBattleConst.GetUseManaCost(act_cd, mst_arcana_id, object_cd) <= GetNowManaPoint()
			&& GuildBattleConst.GetUseGpCost(act_cd, mst_arcana_id) <= GetNowGp();
	}

	public bool IsFootholdHpBarPos(GuildBattleUnitInfo unit)
	{
		Guild guild = GetGuildIdToGuild(unit.m_nTrnGuildId);
		return (guild != null) && guild.m_isSprFootholdHpPos;
	}

	/// <summary>
	/// 応援ダイアログのメンバー一覧（member_list を盤上のユニットと合わせる）
	/// </summary>
	public List<GuildBattleInspirationGridItem.InitData> CreateInspirationInitList(Dictionary<string, object> dic, bool is_display_hp_gp = false)
	{
		List<GuildBattleInspirationGridItem.InitData> list = new List<GuildBattleInspirationGridItem.InitData>();
		// Rows follow member_list order. Members with no unit in this battle get no row.
		foreach (Dictionary<string, object> member_dic in ReadList(dic, "member_list"))
		{
			GuildMemberData member = new GuildMemberData(member_dic);
			GuildBattleUnitInfo unit = GetUnitInfo(member.m_nUsrUserId);
			if (unit == null)
			{
				continue;
			}
			// 自ギルドの生きている他の部隊には応援できる
			bool is_inspiration = unit.m_nTrnGuildId == m_lMyGuildId && unit.m_nUsrUserId != m_lMyUsrUserId && !unit.IsDeath();
			list.Add(new GuildBattleInspirationGridItem.InitData(is_inspiration, is_display_hp_gp, unit.m_nNo, unit.m_nHp, unit.m_nMaxHp,
				unit.m_nAtkPlus, unit.m_nDefPlus, unit.m_uBitStatus, unit.m_eUnitType, member));
		}
		return list;
	}

	public GuildInspirationDialog.MemberStatusInfo CreateMemberStatusInfo()
	{
		// The predicate that always returns true counts every corps unit of the player's guild.
		// The cheer count is 0 when the guild is not loaded.
		Guild guild = GetGuildIdToGuild(m_lMyGuildId);
		return new GuildInspirationDialog.MemberStatusInfo(
			GetRegularNum(), CONST_VANGUARD_PLACEMENT_MAX, GetSupportNum(),
			CountUnit((u) => u.IsInterference()), CountUnit((u) => u.IsReinforcement()),
			(guild != null) ? guild.GetCheerNum() : 0, CountUnit((u) => true),
			GetLoginNumText());
	}

	/// <summary>
	/// ATK/DEFの増減表示
	/// </summary>
	public void SetPlusLabel(UILabel label, int plus)
	{
		// Hidden at 0. For example 15 shows "+15%" in blue and -10 shows "-10%" in red, because
		// the minus sign comes from the number itself.
		label.gameObject.SetActive(plus != 0);
		label.text = (plus > 0) ? ("+" + plus + "%") : (plus + "%");
		label.color = (plus > 0) ? (Color)UtilColor.DeepSkyBlue : (Color)UtilColor.Red;
	}

	/// <summary>
	/// フォートレスの行動パターンの表示名
	/// </summary>
	public string GetActionPatternCdText(int action_pattern_cd, int action_pattern_id)
	{
		// Code 0 has no text. Otherwise the key joins both numbers; for example code 2 and id 3
		// give "Guild_Battle_Action_Pattern_2_3".
		if (action_pattern_cd == 0)
		{
			return string.Empty;
		}
		return TextGetter.Get("Guild_Battle_Action_Pattern_" + action_pattern_cd + "_" + action_pattern_id);
	}

	public void SetPeriodCd(string[] period_cds)
	{
		m_lPeriodCdTexts = period_cds;
	}

	public string GetPeriodCdText(int effect_period_cd)
	{
		// Gives an empty string for an index outside the array, including before SetPeriodCd is
		// called.
		return (0 <= effect_period_cd && effect_period_cd < m_lPeriodCdTexts.Length) ? m_lPeriodCdTexts[effect_period_cd] : string.Empty;
	}

	public List<long> GetSingleBattleMyUnitList()
	{
		List<long> list = new List<long>();
		for (int i = 0; i < m_UnitList.Count; ++i)
		{
			// Returns the user ids of the player's guild corps units in list order, dead ones
			// included.
			if (m_UnitList[i].m_nTrnGuildId == m_lMyGuildId && m_UnitList[i].IsCorps())
			{
				list.Add(m_UnitList[i].m_nUsrUserId);
			}
		}
		return list;
	}
	#endregion

	#region arcana
	public List<GuildBattleArcanaList> GetArcanaList()	{ return m_ArcanaList; }

	/// <summary>
	/// 指定の種別（通常/支援）で使えるアルカナ
	/// </summary>
	public List<GuildBattleArcanaList> GetArcanaList(GuildBattleConst.eBitStatus bit)
	{
		return FilterArcana(m_ArcanaList, bit);
	}

	public List<GuildBattleArcanaList> GetArcanaDicList(long usr_user_id, GuildBattleConst.eBitStatus bit)
	{
		List<GuildBattleArcanaList> list;
		// An unknown user gives an empty list.
		return FilterArcana(m_dicArcanaList.TryGetValue(usr_user_id, out list) ? list : new List<GuildBattleArcanaList>(), bit);
	}

	private List<GuildBattleArcanaList> FilterArcana(List<GuildBattleArcanaList> source, GuildBattleConst.eBitStatus bit)
	{
		return source.FindAll((a) =>
		{
			// Arcana whose master id is missing from MasterArcana are dropped.
			MasterArcana.Data data = MasterArcana.Get(a.mst_arcana_id.ToString());
			return data != null && data.IsUse(bit);
		});
	}

	public GuildBattleArcanaList GetBattleArcanaIdToArcanaList(long battle_arcana_id)
	{
		// Returns the first entry with this battle arcana id, or null.
		return m_ArcanaList.Find((a) => a.battlearcana_id == battle_arcana_id);
	}

	public bool IsArcanaTarget(MasterArcana.Data data)
	{
		GuildBattleMyUnitData my = GetMyUnitData();
		// A regular unit may use regular arcana, and any other unit support arcana. Without unit
		// data nothing is allowed.
		return (my != null) && (my.IsRegular() ? data.IsRegularArcana() : data.IsSupportArcana());
	}

	public bool IsArcanaTurn(MasterArcana.Data data)		{ return IsMyTeamTurn(); }
	/// <summary>
	/// Needs at least one use left.
	/// </summary>
	public bool IsArcanaCount(GuildBattleArcanaList list)	{ return list.limit_use_count > 0; }
	public bool IsUseGp(int cost)							{ return GetNowGp() >= cost; }
	public bool IsUseMana(MasterArcana.Data data)			{ return GetNowManaPoint() >= data.use_mana; }

	public bool IsUseArcanaList(GuildBattleArcanaList list)
	{
		MasterArcana.Data data = MasterArcana.Get(list.mst_arcana_id.ToString());
		if (data == null)
		{
			return false;
		}
		// The cost starts at the master's use_gp. GetUseGpCost may change it through ref according
		// to the player's unit type.
		int cost = data.use_gp;
		GuildBattleMyUnitData my = GetMyUnitData();
		if (my != null)
		{
			data.GetUseGpCost(my.m_eUnitType, ref cost);
		}
		// Allowed only when the unit type, turn, remaining count, GP and mana checks all pass.
		return IsArcanaTarget(data) && IsArcanaTurn(data) && IsArcanaCount(list) && IsUseGp(cost) && IsUseMana(data);
	}
	#endregion

	#region map
	public static int GetMapCellX()		{ return s_MapCellX2; }
	public static int GetMapCellY()		{ return s_MapCellY2; }
	/// <summary>
	/// For example 9 by 6 gives 54 cells.
	/// </summary>
	public static int GetMapCellNum()	{ return s_MapCellX2 * s_MapCellY2; }
	public static float GetCharSize()	{ return CONST_CHAR_SIZE; }

	/// <summary>
	/// マップのマスを並べて作る（左上から横へ、マス番号 = x + y * 横マス数）
	/// </summary>
	public static T[] CreateMapNew<T>(T prefab, Transform parent) where T : Component
	{
		T[] chips = new T[GetMapCellNum()];
		for (int i = 0; i < chips.Length; ++i)
		{
			T chip = UnityEngine.Object.Instantiate(prefab) as T;
			chip.gameObject.SetActive(true);
			chip.transform.AttachParent(parent);
			// Columns go right by 80 and rows go down by 80. With 9 columns, cell 10 is column 1,
			// row 1, at (80, -80).
			chip.transform.SetPos((i % s_MapCellX2) * CONST_MAP_CELL_SIZE, -(i / s_MapCellX2) * CONST_MAP_CELL_SIZE);
			GuildBattleMapChip map_chip = chip as GuildBattleMapChip;
			if (map_chip != null)
			{
				// Only map chip prefabs get a cell number, and it equals the array index.
				map_chip.SetNo(i);
			}
			chips[i] = chip;
		}
		return chips;
	}

	public int ConvertThipNoToRowIdx(int thip_no)		{ return thip_no / s_MapCellX2; }
	public int ConvertThipNoToColumnIdx(int thip_no)	{ return thip_no % s_MapCellX2; }

	/// <summary>
	/// マスの位置の表示（行:A～ 列:1～）
	/// </summary>
	public string GetMapThipAreaText(int thip_no)
	{
		if (thip_no < 0 || GetMapCellNum() <= thip_no)
		{
			return string.Empty;
		}
		// The row becomes a letter from A and the column counts from 1; for example cell 10 on a
		// 9-wide map gives "B2".
		return ((char)('A' + ConvertThipNoToRowIdx(thip_no))).ToString() + (ConvertThipNoToColumnIdx(thip_no) + 1);
	}

	/// <summary>
	/// 周囲8マス（マップ外は CONST_DUMMY_ID）
	/// </summary>
	public int[] GetAroundChipIdx(int thip_no)
	{
		// Order is top-left, top, top-right, left, right, bottom-left, bottom, bottom-right. Cell
		// 0 on a 9-wide map gives -1,-1,-1,-1,1,-1,9,10.
		int[] result = new int[8];
		int row = ConvertThipNoToRowIdx(thip_no);
		int column = ConvertThipNoToColumnIdx(thip_no);
		int n = 0;
		for (int dy = -1; dy <= 1; ++dy)
		{
			for (int dx = -1; dx <= 1; ++dx)
			{
				if (dx == 0 && dy == 0) continue;
				int y = row + dy;
				int x = column + dx;
				result[n++] = (0 <= x && x < s_MapCellX2 && 0 <= y && y < s_MapCellY2) ? (x + y * s_MapCellX2) : CONST_DUMMY_ID;
			}
		}
		return result;
	}

	/// <summary>
	/// 移動できるマス：ユニットの種類の移動範囲（GuildDataManager.GetMoveArea、5x5）をユニットのマスを中心に置いたもの（マップ外は CONST_DUMMY_ID）。
	/// 敵のいるマスも含む（攻撃範囲として読まれる）。
	/// </summary>
	public int[] GetMoveAreaChipIdx(GuildBattleUnitList unit, bool is_exclude_enemy = false)
	{
		bool[] area = GuildDataManager.GetMoveArea(unit.m_eUnitType);
		// The area is square, so a 25-entry area gives a width of 5. Subtracting wide/2 = 2
		// centres it on the unit's cell.
		int wide = (int)Mathf.Sqrt(area.Length);
		int row = ConvertThipNoToRowIdx(unit.m_nThipNo);
		int column = ConvertThipNoToColumnIdx(unit.m_nThipNo);
		List<int> result = new List<int>();
		for (int i = 0; i < area.Length; ++i)
		{
			// Only enabled area entries are added, so the result length equals their count.
			// Entries off the map become CONST_DUMMY_ID.
			if (!area[i]) continue;
			int y = row + i / wide - wide / 2;
			int x = column + i % wide - wide / 2;
			result.Add((0 <= x && x < s_MapCellX2 && 0 <= y && y < s_MapCellY2) ? (x + y * s_MapCellX2) : CONST_DUMMY_ID);
		}
		return result.ToArray();
	}

	public void SetMapChipList(GuildBattleMapChip[] chips)	{ m_MapChipArray = chips; }
	public void SetMapScrollView(UIScrollView scroll_view)	{ m_MapScrollView = scroll_view; }

	public GuildBattleMapChip GetMapChip(int thip_no)
	{
		// Null before SetMapChipList or for a cell outside the array.
		return (m_MapChipArray != null && 0 <= thip_no && thip_no < m_MapChipArray.Length) ? m_MapChipArray[thip_no] : null;
	}

	public Transform GetMapViewTrans()
	{
		// SetMapScrollView must have been called first.
		return m_MapScrollView.transform;
	}

	public int GetMapchipViewCd(int thip_no)
	{
		int cd;
		return m_dicChipViewCd.TryGetValue(thip_no, out cd) ? cd : 0;
	}
	public bool IsMapchipView(GuildBattleUnitInfo info)				{ return GetMapchipViewCd(info.m_nThipNo) == 0; }
	public bool IsMapchipViewLeftUnVisible(int thip_no)				{ return GetMapchipViewCd(thip_no) == 1; }
	public bool IsMapchipViewRightUnVisible(int thip_no)			{ return GetMapchipViewCd(thip_no) == 2; }

	/// <summary>
	/// オブジェクト種別のチップを作る
	/// </summary>
	public GuildBattleChip CreateChip(GuildBattleConst.eObjectCd object_cd)
	{
		GuildBattleChip prefab;
		switch (object_cd)
		{
		case GuildBattleConst.eObjectCd.Foothold:		prefab = m_prefabChipFoothold;			break;
		case GuildBattleConst.eObjectCd.FootholdSingle:	prefab = m_prefabChipFootholdSingle;	break;
		case GuildBattleConst.eObjectCd.Treasure:		prefab = m_prefabChipObject;			break;
		case GuildBattleConst.eObjectCd.GimmickFort:	prefab = m_prefabChipFort;				break;
		case GuildBattleConst.eObjectCd.GimmickCorps:
		case GuildBattleConst.eObjectCd.GimmickEtc:		prefab = m_prefabChipGimmick;			break;
		default:										prefab = m_prefabChipUnit;				break;
		}
		// The chip is returned active and without a parent; the caller places it.
		GuildBattleChip chip = UnityEngine.Object.Instantiate(prefab) as GuildBattleChip;
		chip.gameObject.SetActive(true);
		return chip;
	}

	public void SetSprFoothold(UISprite[] sprites)	{ m_sprFootholds = sprites; }

	/// <summary>
	/// 拠点のスプライト（0:自ギルド 1:敵ギルド）
	/// </summary>
	public UISprite GetSprFoothold(bool is_my_guild)
	{
		// Index 0 is the player's guild and index 1 the enemy's. SetSprFoothold must have supplied
		// both.
		return m_sprFootholds[is_my_guild ? (int)eGuildKind.MyGuild : (int)eGuildKind.EnemyGuild];
	}

	public void SetTargetYellPowerTransform(Transform trans)	{ m_transTargetYellPower = trans; }
	public Transform GetTargetYellPowerTransform()				{ return m_transTargetYellPower; }

	public UIAtlas GetGuildBattleAtlas()			{ return m_atlasGuildBattle; }
	public UIAtlas GetCommonAtlas()					{ return m_atlasCommon; }
	public UIAtlas GetGuildBattleDownloadAtlas()	{ return m_atlasGuildBattleDownload; }
	public Dictionary<string, UnityEngine.Object> GetGimmickEffectDictionary()	{ return m_dicGimmickEffect; }

	public List<GuildBattleActivityList> GetActivityList()	{ return m_ActivityList; }
	public List<GuildActivityChatList> GetChatList()		{ return m_ChatList; }
	public List<GuildActivityUserList> GetChatUserList()	{ return m_ChatUserList; }
	#endregion

	#region util
	private static List<object> ReadList(Dictionary<string, object> dic, string key)
	{
		// A null dictionary, a missing key or a value that is not a list all give a new empty
		// list.
		List<object> list = (dic != null && dic.ContainsKey(key)) ? dic[key] as List<object> : null;
		return list ?? new List<object>();
	}

	/// <summary>
	/// 日時（サーバーは文字列、ミッションは DateTime）
	/// </summary>
	private static DateTime ReadDate(Dictionary<string, object> dic, string key)
	{
		object value = dic[key];
		// Mission dictionaries hold DateTime values directly; server data holds strings, which are
		// parsed.
		if (value is DateTime)
		{
			return (DateTime)value;
		}
		return OokamiUtil.ParseDateTime(dic, key);
	}
	#endregion
}
