/*
 * Tracks one guild's side of a guild battle by wrapping a GuildBattleRoomList for its points,
 * cheer values and guild id, plus a list of its foothold units. OnUpdate compares the room's cheer
 * combo count and cheer rate with the values seen on the previous call, and ORs flag bits into a
 * status mask that stays set until ResetStatus clears it. Unit HP, DEF, damage and death are not
 * stored here. They are looked up by user id through the GuildBattleManager singleton on every
 * call, so results follow the manager's current data. m_nThipNo is only set once OnThipNoSort runs
 * after units are added.
 */
using UnityEngine;
using System.Collections.Generic;

public class Guild
{
	/// <summary>
	/// Each flag has its own bit, so several can be held in m_uStatus together.
	/// </summary>
	private enum eStatus
	{
		None			= 0,
		Update			= 1 << 0,
		CheerRateUp		= 1 << 1,
		CheerComboUp	= 1 << 2,
	}

	public class FootholdParam
	{
		public FootholdParam( int thip_no, long usr_user_id, long object_id )
		{
			m_nThipNo		= thip_no;
			m_lUsrUserId	= usr_user_id;
			m_lObjectId		= object_id;
		}

		public int		m_nThipNo			{ get; private set; }
		public long		m_lUsrUserId		{ get; private set; }
		public long		m_lObjectId			{ get; private set; }
	}

	public bool		isUpdate		{ get { return Util.IsBit( m_uStatus, (uint)eStatus.Update ); } }
	public bool		isCheerRateUp	{ get { return Util.IsBit( m_uStatus, (uint)eStatus.CheerRateUp ); } }
	public bool		isCheerComboUp	{ get { return Util.IsBit( m_uStatus, (uint)eStatus.CheerComboUp ); } }


	public bool		m_isSprFootholdHpPos	{ get; private set; }

	public int		m_nThipNo				{ get; private set; }
	public int		m_nBattlePoint			{ get { return m_RoomList.m_nBattlePoint; } }
	public int		m_nCheerComboCount		{ get { return m_RoomList.m_nCheerComboCount; } }
	public int		m_nRemainPoint			{ get { return m_RoomList.m_nRemainPoint; } }
	public float	m_fCheerRate			{ get { return m_RoomList.m_fCheerRate; } }

	public long		m_nGuildId				{ get { return m_RoomList.m_nTrnGuildId; } }
	/// <summary>
	/// Foothold units whose info lookup returns null add nothing to the sum.
	/// </summary>
	public int		m_nHp					{ get { return SumFoothold( (u) => u.m_nHp ); } }		// 拠点HPの合計
	public int		m_nDef					{ get { return SumFoothold( (u) => u.m_nDef ); } }		// 拠点DEFの合計
	public string	m_strGuildName			{ get; private set; }
	public string	m_strSpriteName			{ get; private set; }
	public UIAtlas	m_uiAtlas				{ get; private set; }

	/// <summary>
	/// Bits gather across OnUpdate calls and are cleared only by ResetStatus.
	/// </summary>
	private uint						m_uStatus;
	/// <summary>
	/// Filled by OnTemporarilySavedDestroyNum and read back by GetTemporarilyDestroyNum; it stays 0
	/// until the first count.
	/// </summary>
	private int							m_nTemporarilyDestroyNum;

	private List< FootholdParam >		m_lFootholdParam = new List< FootholdParam >();

	private int							m_nPrevCheerComboCount;
	private float						m_fPrevCheerRate;
	private GuildBattleRoomList			m_RoomList;


	public Guild( GuildBattleRoomList room, string strGuildName, string strSpriteName, UIAtlas atlas, bool hp_pos )
	{
		m_RoomList				= room;
		m_strGuildName			= strGuildName;
		m_strSpriteName			= strSpriteName;
		m_uiAtlas				= atlas;
		m_isSprFootholdHpPos	= hp_pos;

		ResetStatus();

		// The baselines are seeded from the room first, so the constructor's OnUpdate sets only
		// the Update bit and never an up flag.
		m_nPrevCheerComboCount	= m_RoomList.m_nCheerComboCount;
		m_fPrevCheerRate		= m_RoomList.m_fCheerRate;

		OnUpdate();
	}

	public void OnUpdate()
	{
		eStatus status = eStatus.Update;

		// The comparison is strict. If the previous combo was 3, a current 3 raises nothing and a
		// 4 raises CheerComboUp. A drop raises nothing but still lowers the baseline.
		if( m_RoomList.m_nCheerComboCount > m_nPrevCheerComboCount )
		{
			status |= eStatus.CheerComboUp;
		}
		m_nPrevCheerComboCount	= m_RoomList.m_nCheerComboCount;

		if( m_RoomList.m_fCheerRate > m_fPrevCheerRate )
		{
			status |= eStatus.CheerRateUp;
		}
		m_fPrevCheerRate	= m_RoomList.m_fCheerRate;

		// OR keeps a flag raised by an earlier call even when a later call sees no rise.
		m_uStatus |= (uint)status;
	}

	public void ResetStatus()
	{
		m_uStatus	= (uint)eStatus.None;
	}

	public void AddUnit( GuildBattleUnitList unit )
	{
		m_lFootholdParam.Add( new FootholdParam( unit.m_nThipNo, unit.m_nUsrUserId, unit.m_lObjectId ) );
	}

	public bool IsDamage()
	{
		for( int i = 0; i < m_lFootholdParam.Count; ++i )
		{
			GuildBattleUnitInfo uinfo = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetUnitInfo( m_lFootholdParam[i].m_lUsrUserId );

			// Returns true at the first foothold with negative damage; an empty list gives false.
			if( uinfo.m_nDamage < 0 )
			{
				return true;
			}
		}
		return false;
	}

	public bool IsAllDeath()
	{
		// Starts true, so a guild with no footholds and no matching single foothold unit counts as
		// all dead.
		bool flag = true;

		for( int i = 0; i < m_lFootholdParam.Count; ++i )
		{
			GuildBattleUnitInfo uinfo = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetUnitInfo( m_lFootholdParam[i].m_lUsrUserId );

			if( uinfo.IsDeath() == false )
			{
				flag = false;
				break;
			}
		}

		// This second pass runs even after the first loop breaks. It scans every unit in the
		// manager's list, and a living single foothold unit of this guild also makes the result
		// false.
		List<GuildBattleUnitList> list = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetUnitList();
		if( list != null )
		{
			for( int i = 0; i < list.Count; ++i )
			{
				if( list[i].m_nTrnGuildId == this.m_nGuildId )
				{
					if( list[i].IsFootholdSingle() && list[i].IsDeath() == false )
					{
						flag = false;
						break;
					}
				}
			}
		}

		return flag;
	}

	public void OnThipNoSort()
	{
		// With no footholds, m_nThipNo keeps its previous value.
		if( m_lFootholdParam.Count <= 0 ) {
			return;
		}

		m_lFootholdParam.Sort
		(
		 	(FootholdParam a, FootholdParam b)	=> { return a.m_nThipNo - b.m_nThipNo; }
		);

		m_nThipNo = m_lFootholdParam[0].m_nThipNo;
	}

	public int GetCheerNum()
	{
		return m_RoomList.m_nCheerCount;
	}

	public List< FootholdParam > GetFootholdParamList()
	{
		// The internal list itself is returned, so changes made by the caller reach this guild.
		return m_lFootholdParam;
	}

	// テンポラリに保存した
	public int OnTemporarilySavedDestroyNum()
	{
		// Counts dead footholds here, plus dead single foothold units of this guild in the
		// manager's list.
		m_nTemporarilyDestroyNum	= 0;

		for( int i = 0; i < m_lFootholdParam.Count; ++i )
		{
			GuildBattleUnitInfo uinfo = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetUnitInfo( m_lFootholdParam[i].m_lUsrUserId );

			if( uinfo.IsDeath() )
			{
				++m_nTemporarilyDestroyNum;
			}
		}

		List<GuildBattleUnitList> list = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetUnitList();
		if( list != null )
		{
			for( int i = 0; i < list.Count; ++i )
			{
				if( list[i].m_nTrnGuildId == this.m_nGuildId )
				{
					if( list[i].IsFootholdSingle() && list[i].IsDeath() )
					{
						++m_nTemporarilyDestroyNum;
					}
				}
			}
		}

		return m_nTemporarilyDestroyNum;
	}

	public int GetTemporarilyDestroyNum()
	{
		return m_nTemporarilyDestroyNum;
	}

	public bool IsCheerLastUserId( long usr_user_id )
	{
		return m_RoomList.m_lCheerLastUserId == usr_user_id;
	}

	public bool IsSingleFoothold()
	{
		bool flag = true;
	
		for( int j = 0; j < m_lFootholdParam.Count; ++j )
		{
			// Any foothold with object id 0 makes the result false; an empty list gives true.
			if( m_lFootholdParam[j].m_lObjectId == 0 )
			{
				flag	= false;
				break;
			}
		}

		return flag;
	}

	// 拠点ユニットの値の合計
	private int SumFoothold( System.Func< GuildBattleUnitInfo, int > value )
	{
		int sum = 0;
		for( int i = 0; i < m_lFootholdParam.Count; ++i )
		{
			GuildBattleUnitInfo uinfo = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetUnitInfo( m_lFootholdParam[i].m_lUsrUserId );
			if( uinfo != null )
			{
				sum += value( uinfo );
			}
		}
		return sum;
	}
}
