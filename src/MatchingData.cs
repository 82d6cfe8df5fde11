/*
 * Holds one guild-versus-guild matching read from a server dictionary: schedule dates, battle kind
 * and status, the opponent's display fields, and a finish bit field tested by the Is* checks. The
 * constructor sets every value once. Most missing keys fall back to an empty string, 0 or the
 * given default date. The names, battle points and remaining points of the two sides are kept in
 * two-element arrays. Index 0 belongs to trn_guild_id1 and index 1 to trn_guild_id2.
 * GetMyTeamParam and GetEnemyTeamParam pick a side through GetMyIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 軍団戦のマッチング情報（スケジュール・結果）
/// trn_guild_id1 / trn_guild_id2 の二つの軍団の対戦を表す。
/// </summary>
public class MatchingData
{
	#region Class

	/// <summary>
	/// 片方の軍団から見た対戦ポイント
	/// </summary>
	public class Param
	{
		/// <summary>
		/// Values are fixed at construction. In both Get*Param methods, my_battle_point holds the
		/// points of the guild named here and enemy_battle_point holds those of the other side.
		/// </summary>
		public Param(string guild_name, int my_battle_point, int enemy_battle_point, int remain_point)
		{
			this.guild_name			= guild_name;
			this.my_battle_point	= my_battle_point;
			this.enemy_battle_point	= enemy_battle_point;
			this.remain_point		= remain_point;
		}

		public string guild_name { get; private set; }			/// 軍団名
		public int my_battle_point { get; private set; }		/// 自軍のポイント
		public int enemy_battle_point { get; private set; }		/// 相手のポイント
		public int remain_point { get; private set; }			/// 残り拠点数
	}

	/// <summary>
	/// スケジュール一覧の行に出す状態
	/// </summary>
	public class ScheduleState
	{
		// 状態スプライトの表示倍率
		private const float BATTLE_STATE_SPRITE_MAGNIFICATION = 1.0f;
		// 勝ち方スプライトの表示倍率
		private const float WIN_STATE_SPRITE_MAGNIFICATION = 0.8f;

		/// <summary>
		/// Only stores its arguments. The Is* checks below derive what to show from battle_timing
		/// and from whether each sprite name is empty.
		/// </summary>
		public ScheduleState(bool bg, string sprite_name_battle_state, string sprite_name_win_state, string battle_state_btn_label, GuildDataManager.eBattleTiming battle_timing, bool win)
		{
			this.bg							= bg;
			this.sprite_name_battle_state	= sprite_name_battle_state;
			this.sprite_name_win_state		= sprite_name_win_state;
			this.battle_state_btn_label		= battle_state_btn_label;
			this.battle_timing				= battle_timing;
			this.win						= win;
		}

		public bool bg { get; private set; }								/// 赤枠（次の軍団戦）
		public string sprite_name_battle_state { get; private set; }		/// 対戦状態のスプライト
		public string sprite_name_win_state { get; private set; }			/// 勝ち方のスプライト
		public string battle_state_btn_label { get; private set; }			/// ボタンのラベル
		public GuildDataManager.eBattleTiming battle_timing { get; private set; }	/// 開催状態
		public bool win { get; private set; }								/// 勝利

		/// <summary>バトル後か</summary>
		public bool IsBattleAfter()
		{
			return battle_timing == GuildDataManager.eBattleTiming.After;
		}

		/// <summary>勝ち方のスプライトを出すか</summary>
		public bool IsWinState()
		{
			// A win sprite needs both a finished battle and a non-empty name. Before or during the
			// battle it stays hidden even when a name is set.
			return IsBattleAfter() && !string.IsNullOrEmpty(sprite_name_win_state);
		}

		/// <summary>対戦状態のスプライトを出すか（バトル後）</summary>
		public bool IsBattleState()
		{
			return IsBattleAfter() && !string.IsNullOrEmpty(sprite_name_battle_state);
		}

		/// <summary>結果/配置ボタンを押せるか（開催前は押せない）</summary>
		public bool IsResPos()
		{
			// True for every timing except Before, so the button works during the battle as well
			// as after it.
			return battle_timing != GuildDataManager.eBattleTiming.Before;
		}

		public float SpriteMagnification()
		{
			return BATTLE_STATE_SPRITE_MAGNIFICATION;
		}

		public float WinStateSpriteMagnification()
		{
			return WIN_STATE_SPRITE_MAGNIFICATION;
		}
	}

	#endregion

	#region Variable

	public long battle_room_id { get; private set; }						/// バトルルームID
	public GuildBattleConst.eBattleKind battle_kind { get; private set; }	/// バトル種別
	public GuildBattleConst.eMatchingStatus status { get; private set; }	/// マッチング状態
	public DateTime preparation_date { get; private set; }				/// 準備開始日時（無い場合 DateTime.MaxValue）
	public DateTime start_date { get; private set; }					/// 開始日時
	public DateTime end_date { get; private set; }						/// 終了日時
	public long trn_guild_id1 { get; private set; }						/// 軍団ID1
	public long trn_guild_id2 { get; private set; }						/// 軍団ID2
	public long enemy_guild_id { get; private set; }					/// 相手軍団ID
	public string enemy_guild_name { get; private set; }				/// 相手軍団名
	public string guild_rank { get; private set; }						/// 相手軍団ランク
	public float guild_rate { get; private set; }						/// 相手軍団レート
	public string guild_ranking_label { get; private set; }				/// 順位変動（ランキング戦のみ）
	public string guild_ranking_text { get; private set; }				/// 順位（ランキング戦のみ）
	public string battle_text { get; private set; }						/// 戦数表記
	public string plus_message { get; private set; }					/// 連勝などの付与メッセージ
	public uint finish_bit_cd { get; private set; }						/// 終了ビット（GuildBattleConst.eFinishBitCd）

	private bool m_StrongEnemy;											// 強敵
	private string[] m_GuildName = new string[2];
	private int[] m_BattlePoint = new int[2];
	private int[] m_RemainPoint = new int[2];

	/// <summary>相手軍団レート（数値）</summary>
	public string guild_rate_text { get { return guild_rate.ToString(); } }

	#endregion

	#region Functions

	public MatchingData(Dictionary<string, object> data)
	{
		// battle_room_id and the two guild ids are read directly, without the presence check that
		// GetLong adds.
		battle_room_id		= DataGetter.GetDictData<long>(data, "battle_room_id", true);
		battle_kind			= (GuildBattleConst.eBattleKind)DataGetter.GetDictDataIntZ(data, "battle_kind");
		status				= (GuildBattleConst.eMatchingStatus)DataGetter.GetDictDataIntZ(data, "status");
		// A missing or empty preparation_date becomes DateTime.MaxValue. Missing start and end
		// dates become default(DateTime), which is DateTime.MinValue.
		preparation_date	= ParseDate(data, "preparation_date", DateTime.MaxValue);
		start_date			= ParseDate(data, "start_date", new DateTime());
		end_date			= ParseDate(data, "end_date", new DateTime());
		trn_guild_id1		= DataGetter.GetDictData<long>(data, "trn_guild_id1", true);
		trn_guild_id2		= DataGetter.GetDictData<long>(data, "trn_guild_id2", true);
		enemy_guild_id		= GetLong(data, "enemy_guild_id");
		enemy_guild_name	= GetString(data, "enemy_guild_name");
		guild_rank			= GetString(data, "guild_rank");
		// A missing guild_rate gives 0f, which guild_rate_text shows as "0".
		guild_rate			= data.ContainsKey("guild_rate") ? DataGetter.GetDictData<float>(data, "guild_rate", true) : 0f;
		guild_ranking_label	= GetString(data, "guild_ranking_label");
		guild_ranking_text	= GetString(data, "guild_ranking_text");
		battle_text			= GetString(data, "battle_text");
		plus_message		= GetString(data, "plus_message");
		// The long is cast to uint, so only its low 32 bits survive for the bit tests.
		finish_bit_cd		= (uint)GetLong(data, "finish_bit_cd");
		// Only the exact value 1 marks a strong enemy; 0, 2 or a missing key all read as false.
		m_StrongEnemy		= GetLong(data, "strong_enemy_flag") == 1;
		// Key suffixes run 1 and 2 while array indexes run 0 and 1. So guild_name1, battle_point1
		// and remain_point1 land at index 0, the side of trn_guild_id1.
		for (int i = 0; i < 2; i++)
		{
			m_GuildName[i]		= GetString(data, "guild_name" + (i + 1));
			m_BattlePoint[i]	= (int)GetLong(data, "battle_point" + (i + 1));
			m_RemainPoint[i]	= (int)GetLong(data, "remain_point" + (i + 1));
		}
	}

	/// <summary>
	/// Each check tests one eFinishBitCd flag in finish_bit_cd, so more than one can be true at
	/// once.
	/// </summary>
	public bool IsWin()				{ return Util.IsBit(finish_bit_cd, (uint)GuildBattleConst.eFinishBitCd.Win); }
	public bool IsLose()			{ return Util.IsBit(finish_bit_cd, (uint)GuildBattleConst.eFinishBitCd.Lose); }
	public bool IsUnearnedWin()		{ return Util.IsBit(finish_bit_cd, (uint)GuildBattleConst.eFinishBitCd.UnearnedWin); }
	public bool IsGetPoint()		{ return Util.IsBit(finish_bit_cd, (uint)GuildBattleConst.eFinishBitCd.GetPoint); }
	public bool IsFootholdBreak()	{ return Util.IsBit(finish_bit_cd, (uint)GuildBattleConst.eFinishBitCd.FootholdBreak); }

	/// <summary>付与メッセージがあるか</summary>
	public bool IsPlusMessage()
	{
		return !string.IsNullOrEmpty(plus_message);
	}

	/// <summary>【強敵】を出すか</summary>
	public bool IsSpriteStrongEnemy()
	{
		return m_StrongEnemy;
	}

	/// <summary>付与メッセージの背面を出すか</summary>
	public bool IsSpriteWins()
	{
		return IsPlusMessage();
	}

	/// <summary>戦数表記の色（強敵はSランクの金色）</summary>
	public Color GetColorTint()
	{
		return m_StrongEnemy ? UtilColor.Yellow : UtilColor.White;
	}

	/// <summary>戦数表記のグラデーション下側の色</summary>
	public Color GetColorButtom()
	{
		return m_StrongEnemy ? UtilColor.Orange : UtilColor.White;
	}

	/// <summary>
	/// スプライトを元の大きさに倍率をかけた大きさにする
	/// </summary>
	public void SpriteResize(UISprite sprite, float magnification)
	{
		// MakePixelPerfect first resets the sprite to its source pixel size, so repeated calls
		// scale from that size instead of compounding. The int casts truncate: a 47-pixel width at
		// 0.8 becomes 37.
		sprite.MakePixelPerfect();
		sprite.width	= (int)(sprite.width * magnification);
		sprite.height	= (int)(sprite.height * magnification);
	}

	/// <summary>
	/// 自軍のポイント（is_check_guild_id が false の場合は軍団1を自軍とする）
	/// </summary>
	public Param GetMyTeamParam(long my_guild_id, bool is_check_guild_id)
	{
		// Take guild ids 10 and 20, my_guild_id 20 and checking on. My index is 1, so the Param
		// takes its name, own points and remaining points from index 1 and its enemy points from
		// index 0.
		int my = GetMyIndex(my_guild_id, is_check_guild_id);
		return new Param(m_GuildName[my], m_BattlePoint[my], m_BattlePoint[1 - my], m_RemainPoint[my]);
	}

	/// <summary>
	/// 相手軍団のポイント
	/// </summary>
	public Param GetEnemyTeamParam(long my_guild_id, bool is_check_guild_id)
	{
		// Builds the Param from the other side, so its my_battle_point holds the enemy's points
		// and its enemy_battle_point holds ours.
		int enemy = 1 - GetMyIndex(my_guild_id, is_check_guild_id);
		return new Param(m_GuildName[enemy], m_BattlePoint[enemy], m_BattlePoint[1 - enemy], m_RemainPoint[enemy]);
	}

	private int GetMyIndex(long my_guild_id, bool is_check_guild_id)
	{
		// Returns index 1 only when checking is on and my_guild_id equals trn_guild_id2. An id
		// matching neither guild, or checking off, falls back to index 0.
		return (is_check_guild_id && trn_guild_id2 == my_guild_id) ? 1 : 0;
	}

	private static string GetString(Dictionary<string, object> data, string key)
	{
		// A key holding null counts as missing, so both cases give an empty string rather than
		// null.
		return (data.ContainsKey(key) && data[key] != null) ? data[key].ToString() : string.Empty;
	}

	private static long GetLong(Dictionary<string, object> data, string key)
	{
		return data.ContainsKey(key) ? DataGetter.GetDictData<long>(data, key, true) : 0;
	}

	private static DateTime ParseDate(Dictionary<string, object> data, string key, DateTime def)
	{
		string str = GetString(data, key);
		// An empty string gives the default. A non-empty one goes to DateTime.Parse, which uses
		// the current culture and throws FormatException if it cannot read the text.
		return string.IsNullOrEmpty(str) ? def : DateTime.Parse(str);
	}

	#endregion
}
