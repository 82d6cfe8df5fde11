/*
 * Models one unit on the guild battle map, which can be a corps, a fortress (Foothold) or a
 * gimmick, parsed from a server dictionary. Parse, or a subclass override of the virtual OnParse,
 * fills the properties. Query methods combine the object code, the m_uBitStatus flags, HP, the
 * want code and the map cell number to decide help, death and placement. The Add/Del methods edit
 * the reinforcement and interference bits after parsing. GuildBattleMyUnitData adds the player's
 * own GP.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildBattleUnitList
{
	public OokamiConst.eUnitType m_eUnitType { get; private set; }												// ユニットタイプ
	public OokamiConst.eUnitType m_eMoveUnitType { get; private set; }											// ユニット移動ショットタイプ
	public bool m_IsCureGpFlag { get; private set; }															// GPの自動回復フラグ
	public bool m_TmpPlaceFlag { get; private set; }															// 仮設置フラグ
	public short m_nWantCd { get; private set; }																// 応援要請フラグ
	public int m_nHp { get; private set; }																		// HP
	public int m_nDef { get; private set; }																		// DEF
	public int m_nObjectCd { get; private set; }																// ターゲットオブジェクトCd
	public int m_nMaxHp { get; private set; }																	// 最大HP
	public int m_nThipNo { get; private set; }																	// マップに配置しているマスNo
	public int m_nAtk { get; private set; }																		// ATK
	public int m_nCure { get; private set; }																	// CURE
	public int m_nManaPoint { get; private set; }																// Manaポイント
	public int m_nGpPoint { get; private set; }																	// Gpポイント
	public int m_nControll { get; private set; }																// コントロールコマンドフラグ
	public bool m_isActionUnit { get; private set; }															// アクションユニット
	public int m_nArcanaLimit { get; private set; }																// アルカナの制限
	public int m_nActionPatternCd { get; private set; }															// フォートレスのアクションパターンCDテーブル
	public int m_nActionPatternId { get; private set; }															// フォートレスのアクションパターンIDテーブル
	public int m_nAtkPlus { get; private set; }																	// ATK増減率
	public int m_nDefPlus { get; private set; }																	// DEF増減率
	public int[] m_nAbnormalStateCds { get; private set; }														// 状態異常リスト
	public uint m_uBitStatus { get; private set; }																// ビットステータス
	public int m_nRangeEffectCd { get; private set; }															// 範囲効果のかかる範囲Cd
	public uint m_uBitRangeEffectStatus { get; private set; }													// 範囲効果後に変更したいビットステータス
	public int[] m_nRangeEffectAbnormalStateCds { get; private set; }											// 範囲効果後にくっつける状態異常リスト
	public long m_lObjectId { get; private set; }																// ターゲットオブジェクトID
	public long m_lBattleUnitId { get; private set; }															// バトルユニットID
	public long m_lTotalParam { get; private set; }																// ステータス合計値
	public long m_lUpdateTime { get; private set; }																// 更新日時
	public long m_nTrnGuildId { get; private set; }																// ギルドID
	public int m_nTeamTypeCd { get; private set; }																// チームタイプCd
	public int m_nFriendTypeCd { get; private set; }															// フレンドタイプCd

	// 討伐報酬
	public List<GuildBattleManager.TreasureData> m_RewardList { get; private set; }

	// フォートレスならユーザー部隊IDを潰して独自の-IDを持つ
	public long m_nUsrUserId
	{
		get
		{
			// For a fortress the stored usr_user_id is ignored, and the ID is recomputed on every
			// read from the guild ID and cell number. The setter only writes the backing field, so
			// OnParse can assign it before object_cd is read.
			if( IsFoothold() )
			{
				return MakeUsrUserIdFoothold( m_nTrnGuildId, m_nThipNo );
			}
			else
			{
				return usr_user_id;
			}
		}

		private set
		{
			usr_user_id = value;
		}
	}
	private long usr_user_id = 0;											// usr_user_id　直接触れることを禁止

	// アクション終了時間
	public DateTime m_ActionEndDate { get; private set; }

	public bool IsCorps(){ return (m_nObjectCd == (int)GuildBattleConst.eObjectCd.Corps); }							// コープスならtrue 
	public bool IsFoothold(){ return (m_nObjectCd == (int)GuildBattleConst.eObjectCd.Foothold); }					// フォートレスならtrue
	public bool IsFootholdSingle(){ return IsFoothold() && m_lObjectId > 0; }								// フォートレス(拠点)で単体ならtrue
	public bool IsGimmickFort(){ return (m_nObjectCd == (int)GuildBattleConst.eObjectCd.GimmickFort); }			// 砦ギミックならtrue
	public bool IsGimmickCorps(){ return (m_nObjectCd == (int)GuildBattleConst.eObjectCd.GimmickCorps); }			// 部隊ギミックならtrue
	public bool IsGimmickEtc(){ return (m_nObjectCd == (int)GuildBattleConst.eObjectCd.GimmickEtc); }				// その他ギミックならtrue
	/// <summary>
	/// Relies on the gimmick codes forming a range from GimmickFort to GimmickEtc, both ends
	/// included. Any object code numerically between them also counts as a gimmick.
	/// </summary>
	public bool IsGimmick()
	{
		return (
			(int)GuildBattleConst.eObjectCd.GimmickFort <= m_nObjectCd &&
			m_nObjectCd <= (int)GuildBattleConst.eObjectCd.GimmickEtc
		);
	}

	public List< UserAbilityStatusListData > m_AbilityLists { get; private set; }							//! アビリティリスト

	// ステータスエフェクト系フラグ
	public bool IsRegular(){ return IsBitStatus( GuildBattleConst.eBitStatus.Regular ); }					// レギュラーならtrue
	public bool IsSupport(){ return IsBitStatus( GuildBattleConst.eBitStatus.Support ) && !IsDeath(); }		// ヘルプなら生きてる限りtrue
	public bool IsReinforcement(){ return IsBitStatus( GuildBattleConst.eBitStatus.Reinforcement ); }		// 増援ならtrue
	public bool IsInterference(){ return IsBitStatus( GuildBattleConst.eBitStatus.Interference ); }			// 妨害ならtrue

	public bool IsVisibleMarker()																			// マーカー表示ならtrue
	{
		var isVisible = true;
		// Comparing with isVisible (true) leaves IsAttackMarker unchanged, so the result is true
		// when either marker bit is set.
		return (IsInterferenceMarker() || IsAttackMarker() == isVisible);
	}
	public bool IsInterferenceMarker(){ return IsBitStatus( GuildBattleConst.eBitStatus.InterferenceMarker ); }				// 妨害行動ならtrue
	public bool IsAttackMarker(){ return IsBitStatus( GuildBattleConst.eBitStatus.AttackMarker ); }							// 攻撃行動ならtrue
	public bool IsAreReinforcement(){ return IsBitStatus( GuildBattleConst.eBitStatus.AreReinforcement ); }					// 増援範囲ならtrue
	public bool IsAreInterference(){ return IsBitStatus( GuildBattleConst.eBitStatus.AreInterference ); }					// 妨害範囲ならtrue
	public bool IsBitStatus( GuildBattleConst.eBitStatus status ){ return Util.IsBit( m_uBitStatus, (uint)status ); }			// 指定のビットステータスがあるならtrue

	/// <summary>
	/// Needs all three conditions at once: want code HELP, a unit that is Regular or a fortress,
	/// and an action end time not earlier than the server time. Once the server clock passes
	/// m_ActionEndDate, help ends even if want_cd still says HELP.
	/// </summary>
	public bool	IsHelp()																					// 屋敷や部隊が依頼中ならtrue
	{
		// 応援要請中ならtrue
		if( m_nWantCd == (int)GuildBattleConst.eWantCd.HELP )
		{
			// アクション終了時間内ならtrue
			return ( IsRegular() || IsFoothold() ) &&
				   m_ActionEndDate >= NetworkAPI.GetServerTime();
		}
		return false;
	}
	public bool IsDeath(){ return ( m_nHp <= 0 ); }																//! HPチェック
	public float GetHpRate()																					//! 現在のHPレートを取得
	{
		// Gives current HP as a fraction of max HP; for example, 250 of 1000 gives 0.25. Because
		// the division is done in float, a max HP of 0 yields infinity or NaN rather than an
		// exception.
		return ( (float)m_nHp / (float)m_nMaxHp );
	}

	//! 配置可能かね？
	public bool IsPlacementEnabled()
	{
		// フォートレス Or ギミック 以外で死んでいたら駄目
		if( !IsFoothold() && !IsGimmick() )
		{
			// Only units that are neither fortresses nor gimmicks must be alive and carry the
			// Regular bit.
			if( IsDeath() == true || IsRegular() == false )
			{
				return false;
			}
		}

		// 配置予定のデータがなければ無理
		if( 0 <= m_nThipNo && m_nThipNo < GuildBattleManager.GetMapCellNum() )
		{
			// The cell index must run from 0 up to but not including GetMapCellNum(). For example,
			// with 30 cells, 29 passes, while 30 and -1 fail.
			return true;
		}
		return false;
	}

	//! エフェクトフラグを追加 増援
	public void AddBitStatusReinforcement()
	{
		// Works on a local copy because a property cannot be passed by ref.
		// DelBitStatusInterference then clears Interference only when AreInterference is set, so
		// on other units both bits can stay set together.
		uint status = m_uBitStatus;	// 初期値入れる
		Util.SetBit( ref status, (uint)( GuildBattleConst.eBitStatus.Reinforcement ) );

		m_uBitStatus = status;	// 更新値を入れる

		DelBitStatusInterference();
	}
	//! エフェクトフラグを追加 妨害
	public void AddBitStatusInterference()
	{
		// Mirrors AddBitStatusReinforcement: it sets Interference, then clears Reinforcement only
		// if AreReinforcement is set.
		uint status = m_uBitStatus;		// 初期値入れる
		Util.SetBit( ref status, (uint)( GuildBattleConst.eBitStatus.Interference ) );

		m_uBitStatus = status;			// 更新値を入れる

		DelBitStatusReinforcement();
	}
	//! エフェクトフラグを削除 増援
	public void DelBitStatusReinforcement()
	{
		uint status = m_uBitStatus;	// 初期値入れる
		// Without the AreReinforcement bit, the status is written back unchanged.
		if( IsBitStatus( GuildBattleConst.eBitStatus.AreReinforcement ) )
		{
			Util.ResetBit( ref status, (uint)( GuildBattleConst.eBitStatus.Reinforcement ) );
		}

		m_uBitStatus = status;	// 更新値を入れる
	}
	//! エフェクトフラグを削除 妨害
	public void DelBitStatusInterference()
	{
		uint status = m_uBitStatus;	// 初期値入れる
		if( IsBitStatus( GuildBattleConst.eBitStatus.AreInterference ) )
		{
			Util.ResetBit( ref status, (uint)( GuildBattleConst.eBitStatus.Interference ) );
		}

		m_uBitStatus = status;	// 更新値を入れる
	}

	public bool IsIntervalSet()
	{
		// Unlike IsPlacementEnabled, this ignores object code, HP and the Regular bit. It only
		// requires that the unit is not temporarily placed and sits on a valid cell index.
		return !m_TmpPlaceFlag && 0 <= m_nThipNo && m_nThipNo < GuildBattleManager.GetMapCellNum();
	}
	public bool IsGimmickStatus(){ return IsBitStatus( GuildBattleConst.eBitStatus.Gimmick ); }
	
	public bool IsAbnormalState( GuildBattleConst.eAbnormalStateCd state_cd )
	{
		if( m_nAbnormalStateCds != null )
		{
			return m_nAbnormalStateCds.Contains( (int)state_cd );
		}
		return false;
	}

	/// <summary>
	/// Required keys are read unconditionally, and optional ones are guarded by ContainsKey. On a
	/// reused instance, abnormal states, range-effect values, GP, the control flag, the arcana
	/// limit and the ability list keep their old values when their keys are absent. Move type,
	/// atk/def plus, the action flag, the action patterns, team, friend type and rewards are reset
	/// to defaults instead.
	/// </summary>
	public virtual void OnParse(Dictionary<string, object> dic)
	{
		m_nTrnGuildId = DataGetter.GetDictData<long>(dic, "trn_guild_id", false);
		m_lBattleUnitId = DataGetter.GetDictData<long>(dic, "battle_unit_id", false);
		m_nHp = DataGetter.GetDictDataIntZ(dic, "hp");
		m_nUsrUserId = DataGetter.GetDictData<long>(dic, "usr_user_id", false);
		m_nDef = DataGetter.GetDictDataIntZ(dic, "def");
		m_nMaxHp = DataGetter.GetDictDataIntZ(dic, "max_hp");
		m_nObjectCd = DataGetter.GetDictDataIntZ(dic, "object_cd");
		m_lUpdateTime = DataGetter.GetDictData<long>(dic, "update_time", false);
		m_lObjectId = DataGetter.GetDictData<long>(dic, "object_id", false);
		// Any nonzero value counts as true here, whereas action_unit_flag below needs exactly 1.
		m_TmpPlaceFlag = ( DataGetter.GetDictDataIntZ( dic, "tmp_place_flag" ) == 0 ) ? false : true;
		m_nCure = DataGetter.GetDictDataIntZ(dic, "cure");
		m_nThipNo = DataGetter.GetDictDataIntZ(dic, "thip_no");
		m_nAtk = DataGetter.GetDictDataIntZ(dic, "atk");
		m_lTotalParam = DataGetter.GetDictData<long>(dic, "total_param", false);
		m_nManaPoint = DataGetter.GetDictDataIntZ(dic, "mana_point");
		m_uBitStatus = DataGetter.GetDictData<uint>(dic, "bit_status", false);
		m_nWantCd = DataGetter.GetDictData<short>(dic, "want_cd", false);
		m_IsCureGpFlag = ( DataGetter.GetDictDataIntZ( dic, "cure_gp_flag" ) == 0 ) ? false : true;
		m_ActionEndDate = OokamiUtil.ParseDateTime( dic, "action_end_date" );
		m_eUnitType = (OokamiConst.eUnitType)DataGetter.GetDictDataIntZ(dic, "unit_shot_type_cd");

		if(dic.ContainsKey("move_shot_type_cd"))
		{
			m_eMoveUnitType = (OokamiConst.eUnitType)DataGetter.GetDictDataIntZ(dic, "move_shot_type_cd");
		}
		else
		{
			m_eMoveUnitType = OokamiConst.eUnitType.None;
		}
		if( dic.ContainsKey( "atk_plus" ) )
		{
			m_nAtkPlus = DataGetter.GetDictDataIntZ( dic, "atk_plus" );
		}
		else
		{
			m_nAtkPlus = 0;
		}
		if( dic.ContainsKey( "def_plus" ) )
		{
			m_nDefPlus = DataGetter.GetDictDataIntZ( dic, "def_plus" );
		}
		else
		{
			m_nDefPlus = 0;
		}
		// 状態異常リストの生成
		if(dic.ContainsKey("abnormal_state_cds"))
		{
			// The codes are split on commas. When the key is absent the array keeps its previous
			// value, which is null on a fresh instance, and IsAbnormalState treats null as having
			// no states.
			m_nAbnormalStateCds = Util.SplitToIntArray(',',DataGetter.GetDictData<string>(dic, "abnormal_state_cds", false));
		}

		// The list is created once, so callers never see null. It is replaced as a whole when
		// ability_list is present, and entries that are not dictionaries are skipped.
		if( m_AbilityLists == null )
		{
			m_AbilityLists = new List< UserAbilityStatusListData >();
		}

		if(dic.ContainsKey("ability_list"))
		{
			var abilityLists = DataGetter.GetDictData<List<object>>(dic, "ability_list", false);
			var tmpList = new List<UserAbilityStatusListData>();
			for(int i = 0; i < abilityLists.Count; i++)
			{
				var tmpDic = abilityLists[i] as Dictionary<string, object>;
				if(tmpDic == null)
				{
					continue;
				}
				tmpList.Add(new UserAbilityStatusListData(tmpDic));
			}

			m_AbilityLists = tmpList;
		}
		// 自分部隊なら自分の増援妨害フラグをけす
		if( SingletonMonoBehaviour< GuildBattleManager >.isInstance )
		{
			// Runs after bit_status is read, so the reset applies to the parsed value. When no
			// GuildBattleManager instance exists, the AreResistanceMask bits stay as sent.
			if( m_nTrnGuildId == SingletonMonoBehaviour< GuildBattleManager >.Instance.GetMyGuildId() )
			{
				uint bit = m_uBitStatus;	// 初期値入れる
				Util.ResetBit( ref bit, (uint)GuildBattleConst.eBitStatus.AreResistanceMask );
				m_uBitStatus = bit;	// 更新値を入れる
			}
		}
		if(dic.ContainsKey("range_effect_range_cd"))
		{
			// The value arrives as a string and goes through int.Parse, which throws a
			// FormatException on non-numeric text.
			m_nRangeEffectCd = int.Parse(DataGetter.GetDictData<string>(dic, "range_effect_range_cd", false));
		}
		if(dic.ContainsKey("range_effect_target_status"))
		{
			m_uBitRangeEffectStatus = DataGetter.GetDictData<uint>(dic, "range_effect_target_status", false);
		}
		if(dic.ContainsKey("range_effect_abnormal_status_cds"))
		{
			m_nRangeEffectAbnormalStateCds = Util.SplitToIntArray(',',DataGetter.GetDictData<string>(dic, "range_effect_abnormal_status_cds", false));
		}

		if(dic.ContainsKey("user_gp"))
		{
			m_nGpPoint = DataGetter.GetDictData<int>( dic, "user_gp", false );
		}

		if( dic.ContainsKey("contoroll_flag") )
		{
			m_nControll = DataGetter.GetDictData<int>( dic, "contoroll_flag", false );
		}

		if(dic.ContainsKey("action_unit_flag"))
		{
			m_isActionUnit = ( DataGetter.GetDictDataIntZ( dic, "action_unit_flag" ) == 1) ? true : false;
		}
		else
		{
			m_isActionUnit = false;
		}

		if(dic.ContainsKey("arcana_limit_count"))
		{
			m_nArcanaLimit = DataGetter.GetDictData<int>( dic, "arcana_limit_count", false );
		}

		// -1 stands for "no pattern" when the key is absent, and the ID below uses the same
		// default. Team type defaults to 1 and friend type to 0.
		m_nActionPatternCd = -1;
		if(dic.ContainsKey("action_pattern_desc_cd"))
		{
			m_nActionPatternCd = DataGetter.GetDictDataIntZ( dic, "action_pattern_desc_cd" );
		}

		m_nActionPatternId = -1;
		if(dic.ContainsKey("action_pattern_id"))
		{
			m_nActionPatternId = DataGetter.GetDictDataIntZ( dic, "action_pattern_id" );
		}

		m_nTeamTypeCd = 1;
		if(dic.ContainsKey("team_type_cd"))
		{
			m_nTeamTypeCd = DataGetter.GetDictDataIntZ( dic, "team_type_cd" );
		}

		m_nFriendTypeCd = 0;
		if(dic.ContainsKey("friend_type_cd"))
		{
			m_nFriendTypeCd = DataGetter.GetDictDataIntZ( dic, "friend_type_cd" );
		}

		// Reset first, so a re-parse without rewards, or with an empty list, leaves null instead
		// of the earlier rewards. Callers must handle null.
		m_RewardList = null;
		if(dic.ContainsKey("defeat_reward_list"))
		{
			var rewardLists = DataGetter.GetDictData<List<object>>(dic, "defeat_reward_list", false);
			if(rewardLists.Count > 0)
			{
				m_RewardList = new List<GuildBattleManager.TreasureData>();
				for( int i = 0; i < rewardLists.Count; ++i )
				{
					var tmpDic = rewardLists[i] as Dictionary<string, object>;
					if(tmpDic == null)
					{
						continue;
					}

					bool drop = false;
					if(tmpDic.ContainsKey("drop_flag"))
					{
						// Only a drop_flag of exactly 1 marks a drop, and a missing key leaves
						// false.
						drop = DataGetter.GetDictDataIntZ( tmpDic, "drop_flag" ) == 1;
					}
					var reward = new GuildBattleManager.TreasureData( DataGetter.GetDictDataIntZ( tmpDic, "present_cd" ),
																	  DataGetter.GetDictDataIntZ( tmpDic, "present_id" ),
																	  DataGetter.GetDictDataIntZ( tmpDic, "present_count" ),
																	  0, false, false, drop );
					m_RewardList.Add(reward);
				}
			}
		}
	}

	//! フォートレスだったらユーザーIDは独自のものになる
	public static long MakeUsrUserIdFoothold( long trn_guild_id, int thip_no )
	{
		// Shifts the guild ID into the upper 32 bits, adds the cell number and negates the
		// absolute value, so the result is never positive. For example, guild 3 and cell 5 give (3
		// << 32) + 5 = 12884901893, which is returned as -12884901893.
		return -System.Math.Abs( (trn_guild_id << 32) + thip_no );
	}

	public static GuildBattleUnitList Parse(Dictionary<string, object> dic)
	{
		GuildBattleUnitList self = new GuildBattleUnitList();

		self.OnParse(dic);

		return self;
	}
}

//! ギルドマイ部隊用のデータ
public class GuildBattleMyUnitData : GuildBattleUnitList
{
	private int m_nUserGp;		// ユーザーのGP

	public GuildBattleMyUnitData(){}

	//! 現在のGp率
	public int GetUseGp(){ return m_nUserGp; }
	/// <summary>
	/// Divides the user's GP by the manager's max GP; for example, 30 of 120 gives 0.25. Instance
	/// is accessed without the isInstance check that OnParse uses.
	/// </summary>
	public float GetGpRate()
	{
		return (float)GetUseGp() / (float)SingletonMonoBehaviour< GuildBattleManager >.Instance.GetMaxGp();
	}


	/// <summary>
	/// Runs the base parse first, then reads user_gp unconditionally. The base also copies the same
	/// key into m_nGpPoint when it is present.
	/// </summary>
	public override void OnParse(Dictionary<string, object> dic)
	{
		base.OnParse( dic );
		m_nUserGp = DataGetter.GetDictDataIntZ(dic, "user_gp");
	}

	/// <summary>
	/// Declared new to hide the base Parse, so this builds the subclass and its overriding OnParse
	/// runs.
	/// </summary>
	public static new GuildBattleMyUnitData Parse(Dictionary<string, object> dic)
	{
		GuildBattleMyUnitData self = new GuildBattleMyUnitData();

		self.OnParse(dic);

		return self;
	}

	//! ギミック用
	public void ParseNonGp( Dictionary< string, object > dic )
	{
		// Calls base.OnParse directly, which skips the override's user_gp read, and copies
		// m_nGpPoint instead. Without user_gp that value is 0 on a fresh instance or the value
		// from an earlier parse.
		base.OnParse(dic);
		m_nUserGp = m_nGpPoint;
	}
}
