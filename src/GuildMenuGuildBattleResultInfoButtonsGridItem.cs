/*
 * Battle-result grid item that shows both guilds' panels for a match and opens the chat screen for
 * it. Init unboxes the InitData and hands the own-team and enemy-team params to the two UIGuild
 * panels. It also calls the long-tap handler with itself, re-centres the collider and keeps both
 * match guild ids. OnClickChat later publishes those ids as transfer data before it switches
 * screens.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;


public class GuildMenuGuildBattleResultInfoButtonsGridItem : GuildMenuGuildBattleResultListGridItem
{
	/// <summary>
	/// Pair unboxed by Init. The viewer's guild id is passed to GetMyTeamParam and
	/// GetEnemyTeamParam to pick each side of the given match.
	/// </summary>
	[StructLayout( LayoutKind.Sequential, Size = 1 )]
	public struct InitData
	{
		public InitData(
			long					inMyGuildId,
			MatchingData			inMatchingData
		)
		{
			my_guild_id		= inMyGuildId;
			matching_data	= inMatchingData;
		}
		public long				my_guild_id		{ get; private set; }
		public MatchingData		matching_data	{ get; private set; }
	}

	[System.Serializable]
	private class UIGuild
	{
		[SerializeField] private UISprite	m_sprGauge		= null;
		[SerializeField] private UILabel	m_lblGuildName	= null;
		[SerializeField] private UILabel	m_lblPoint		= null;
		[SerializeField] private UISprite[]	m_sprBatsus		= null;

		private const int CONST_GAUGE_MAX_WIDTH = 549;

		public void Init( MatchingData.Param param )
		{
		}
	}

	[SerializeField]
	private UIGuild[]						m_uiGuilds		= null;

	private EffectController				m_animation		= null;
	private GuildMenuResultEffect.eBattleResultCd	m_battleResult;
	private NetworkAPI_BattleMemberList		m_BattleMemberList = null;

	private long							trn_guild_id	= 0;
	private long							trn_guild_id2	= 0;

	private MatchingData					m_maching		= null;
	private List<GuildMemberData>			m_menber_list	= null;

	//----------------------------------------------------------------
	public override void Init( int index, System.Object param, bool reinit = false )
	{
		InitData	init_data = (InitData)param;
		MatchingData maching  = init_data.matching_data;  
		
		m_maching				= maching;
		m_uiGuilds[0].Init( maching.GetMyTeamParam( init_data.my_guild_id, true ) );
		m_uiGuilds[1].Init( maching.GetEnemyTeamParam( init_data.my_guild_id, true ) );

		// Calls the owner's long-tap handler once during Init, passing this item.
		if( longTapFunc != null )
		{
			longTapFunc( this );
		}

		Vector3 sizeChild			= m_boxCollider.size;
		m_boxCollider.size			= sizeChild;
		Vector3 centerChild			= m_boxCollider.center;
		// Places the collider's centre half its height below the pivot so the collider spans
		// downward. For example, a height of 200 gives a centre y of -100.
		centerChild.y				= -( sizeChild.y / 2 );
		m_boxCollider.center		= centerChild;


		trn_guild_id = maching.trn_guild_id1;
		trn_guild_id2 = maching.trn_guild_id2;

	}

	//----------------------------------------------------------------
    /// <summary>
    /// 参加メンバータップ時.
    /// </summary>
    /// <param name="obj"></param>
    //----------------------------------------------------------------
    private void CallbackTapIcon(object obj)
	{
	}

	public override void InitDefault()
	{
	}

	//---------------------------------------------------------------------
	public override void OnTapItem(){}
	public override void OnLongTapItem(){}

	//---------------------------------------------------------------------
	/// <summary>
	/// 呼び出し方で、型合ってるか保証しない
	/// </summary>
	/// <returns></returns>
    //---------------------------------------------------------------------
	public override System.Object GetParameter()
	{
		return	null;
	}


	//--------------------------------------------------------
	/// <summary>
	/// チャット
	/// ロビー経由.
	/// </summary>
    //--------------------------------------------------------
	public void OnClickChat()
	{
		OokamiSoundManager.PlaySeOk( 0f );
		// The current screen number is passed as the origin of the transition to screen 2806.
		int	screen = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();
		// Both ids are stored before ScreenTransitions runs, so the destination screen can read
		// them under these keys.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("trn_guild_id", trn_guild_id);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("trn_guild_id2", trn_guild_id2);
		SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(screen, 2806, true, false);
	}
} // class.
