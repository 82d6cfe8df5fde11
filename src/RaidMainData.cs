/*
 * Parses raid screen data from a server dictionary: group, points, ranking text, push flag, image
 * names and URLs, and a list of raid bosses. Bosses under "own" are added before those under
 * "other", each tagged by a flag, so index lookups see own entries first. RaidBossList reads one
 * boss entry and forwards its status code to QuestRaidDataManager for participation and defeat
 * checks.
 */
using System.Collections.Generic;

public class RaidMainData
{
	public bool m_isPushFlag { get; set; }
	// マスタID
	public int m_nMstRaidGroup { get; private set; }
	public int m_nRaidPoint { get; private set; }
	public string m_strRaidRanking { get; private set; }

	// イメージtex
	public string m_strRaidTopImg { get; private set; }
	public string m_strRaidTextImg { get; private set; }
	public string m_strRaidInductionImgText { get; private set; }
	public string m_strRaidInductionImgBack { get; private set; }

	// 各URL
	public string m_strRaidRankingURL { get; private set; }
	public string m_strRaidInfoURL { get; private set; }
	public string m_strRaidRewardURL { get; private set; }

	// ボス
	public List<RaidBossList> m_RaidBossList { get; private set; }

	public RaidMainData( Dictionary<string, object> dic )
	{
		// URL
		m_nMstRaidGroup			= DataGetter.GetDictDataIntZ( dic, "raid_group" );
		m_strRaidRanking		= DataGetter.GetDictData<string>( dic, "raid_ranking" );
		m_nRaidPoint			= DataGetter.GetDictDataIntZ( dic, "raid_point" );
		// Only exactly 1 sets the flag; 0, 2 or any other value gives false.
		m_isPushFlag			= DataGetter.GetDictDataIntZ( dic, "push_flag" ) == 1 ? true : false ;
		m_strRaidRankingURL		= DataGetter.GetDictData<string>( dic, "url_raid_ranking" );
		m_strRaidInfoURL		= DataGetter.GetDictData<string>( dic, "url_raid_info" );
		m_strRaidRewardURL		= DataGetter.GetDictData<string>( dic, "url_raid_reward" );

		// tex
		m_strRaidTopImg			= DataGetter.GetDictData<string>( dic, "image_banner" );
		m_strRaidTextImg		= DataGetter.GetDictData<string>( dic, "image_text" );
		m_strRaidInductionImgText= DataGetter.GetDictData<string>( dic, "image_induction_text" );
		m_strRaidInductionImgBack= DataGetter.GetDictData<string>( dic, "image_induction_back" );

		// ボス
		m_RaidBossList = new List<RaidBossList>();
		// raid_boss_list must exist and be a dictionary: the indexer throws when the key is
		// missing, and a non-dictionary value becomes null and fails at ContainsKey.
		var boss_list_dic = dic[ "raid_boss_list" ] as Dictionary<string, object>;
		if ( boss_list_dic.ContainsKey( "own" ) )
		{
			var own_boss_list = boss_list_dic[ "own" ] as List<object>;
			// Each element of the list must be a dictionary, otherwise the foreach cast throws
			// InvalidCastException.
			foreach ( Dictionary<string, object> own_list_dic in own_boss_list )
			{
				m_RaidBossList.Add( new RaidBossList( own_list_dic, true ) );
			}
		}

		if ( boss_list_dic.ContainsKey( "other" ) )
		{
			var other_boss_list = boss_list_dic[ "other" ] as List<object>;
			foreach ( Dictionary<string, object> other_list_dic in other_boss_list )
			{
				m_RaidBossList.Add( new RaidBossList( other_list_dic, false ) );
			}
		}
	}

	public RaidBossList GetRaidBossList( int index )
	{
		// Index into the combined list, own bosses first; out of range throws
		// ArgumentOutOfRangeException. An int argument picks this overload, so a boss id must be
		// passed as long to reach the search below.
		return m_RaidBossList[ index ];
	}

	public RaidBossList GetRaidBossList( long trn_raid_boss_id )
	{
		// Linear search returning the first boss whose id matches, or null when none does,
		// including when the list is empty.
		foreach ( var boss in m_RaidBossList )
		{
			if ( trn_raid_boss_id == boss.m_lRaidBossId )
			{
				return boss;
			}
		}
		return null;
	}
	/// <summary>
	/// 自分が挑んでいるレイドリストが存在するか
	/// </summary>
	public bool IsHaveOwnList()
	{
		// True as soon as one entry came from the "own" list; false for an empty list.
		foreach ( var boss in m_RaidBossList )
		{
			if ( boss.m_isOwnRaid)
			{
				return true;
			}
		}
		return false;
	}	
}

/// <summary>
/// One raid boss entry, read once in the constructor; is_own records which list it came from, not
/// anything in the dictionary.
/// </summary>
public class RaidBossList
{
	public bool m_isOwnRaid { get; private set; }
	public int m_nRaidStatus { get; private set; }
	public int m_nRaidLv { get; private set; }
	public int m_nRaidHpMax { get; private set; }
	public int m_nRaidHp { get; private set; }
	public int m_nAttackSpNormal { get; private set; }
	public int m_nAttackSpStrong { get; private set; }
	public long m_lRaidBossId { get; private set; }

	public string m_strUserName { get; private set; }
	public string m_strRaidName { get; private set; }
	public string m_strImageDeco { get; private set; }
	public string m_strImageAttackNormalBtn { get; private set; }
	public string m_strImageAttackNormalTitle { get; private set; }
	public string m_strImageAttackStrongBtn { get; private set; }
	public string m_strImageAttackStrongTitle { get; private set; }

	public int m_timeRaidEnd { get; private set; }
	public OokamiConst.eUnitType m_RaidShotTypeCd { get; private set; }

	public RaidBossList( Dictionary<string, object> dic, bool is_own )
	{
		m_isOwnRaid = is_own;
		// The id is stored as long and is the key that GetRaidBossList(long) matches.
		m_lRaidBossId			= DataGetter.GetDictDataIntZ( dic, "trn_raid_boss_id" );
		m_nRaidStatus			= DataGetter.GetDictDataIntZ( dic, "raid_status" );
		m_strUserName			= DataGetter.GetDictData<string>( dic, "usr_name" );
		// The code is cast to OokamiConst.eUnitType without a range check.
		m_RaidShotTypeCd		= ( OokamiConst.eUnitType )DataGetter.GetDictDataIntZ( dic, "raid_shot_type_cd" );
		m_strRaidName			= DataGetter.GetDictData<string>( dic, "raid_name" );
		m_nRaidLv				= DataGetter.GetDictDataIntZ( dic, "raid_lv" );
		m_nRaidHpMax			= DataGetter.GetDictDataIntZ( dic, "raid_hp_max" );
		m_nRaidHp				= DataGetter.GetDictDataIntZ( dic, "raid_hp_now" );
		m_timeRaidEnd			= DataGetter.GetDictDataIntZ( dic, "raid_time" );
		m_nAttackSpNormal		= DataGetter.GetDictDataIntZ( dic, "attack_sp_normal" );
		m_nAttackSpStrong		= DataGetter.GetDictDataIntZ( dic, "attack_sp_strong" );

		m_strImageDeco				= DataGetter.GetDictData<string>( dic, "image_deco" );
		m_strImageAttackNormalBtn	= DataGetter.GetDictData<string>( dic, "image_attack_normal_button" );
		m_strImageAttackNormalTitle	= DataGetter.GetDictData<string>( dic, "image_attack_normal_title" );
		m_strImageAttackStrongBtn	= DataGetter.GetDictData<string>( dic, "image_attack_strong_button" );
		m_strImageAttackStrongTitle	= DataGetter.GetDictData<string>( dic, "image_sortie_strong_title" );
	}

	// ヘルパー関数
	public bool IsNoneParticipation()
	{
		// Each helper passes only m_nRaidStatus to QuestRaidDataManager, so these answers change
		// only if the status code does; the rule for each status lives there.
		return QuestRaidDataManager.IsNoneParticipation( m_nRaidStatus );
	}

	public bool IsParticipation()
	{
		return QuestRaidDataManager.IsParticipation( m_nRaidStatus );
	}
	
	public bool IsSuccessDefeat()
	{
		return QuestRaidDataManager.IsSuccessDefeat( m_nRaidStatus );
	}
	
	public bool IsFailureDefeat()
	{
		return QuestRaidDataManager.IsFailureDefeat( m_nRaidStatus );
	}
}
