/*
 * Top slot of the battle result list, showing the round text, both guilds' point gauges and
 * remaining marks, and the win, lose or draw state with its animation. Init sorts the match into
 * an eBattleState, which selects the widget and effect prefab, and an eBattleResultCd that is
 * passed to the effect. It then places the info block under that widget and sizes the collider.
 * BattleIconAnimation relies on that state, so it must run after Init. The member-list button
 * fetches participants through a reused API object and opens the inspiration dialog.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;


//------------------------------------------------------------------------
/// <summary>
///  結果の表示スロット最上位.
/// </summary>
//------------------------------------------------------------------------
public class GuildMenuGuildBattleResultTopInfoListGridItem : GuildMenuGuildBattleResultListGridItem
{
	/// <summary>
	/// Holds the viewer's guild id and the match; the id decides which side goes to panel 0 and
	/// which to panel 1.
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

	/// <summary>
	/// Indexes into m_widgetBattleState and m_effectController; Num sizes both arrays.
	/// </summary>
	private enum eBattleState
	{
		Win = 0,
		Lose,
		Draw,
		Num
	};

	[SerializeField] private UnityEngine.GameObject		m_rootInfo;

	[SerializeField] private UILabel						m_lblRound;
	[SerializeField] private UISprite						m_sprResultText;
	[SerializeField] private UIWidget[]						m_widgetBattleState		= new UIWidget[(int)eBattleState.Num];
	[SerializeField] private EffectController[]				m_effectController		= new EffectController[(int)eBattleState.Num];
	[SerializeField] private UIGuild[]						m_uiGuilds				= null;


	[System.Serializable]
	private class UIGuild
	{
		[SerializeField] private UISprite	m_sprGauge		= null;
		[SerializeField] private UILabel	m_lblGuildName	= null;
		[SerializeField] private UILabel	m_lblPoint		= null;
		[SerializeField] private UISprite[]	m_sprBatsus		= null;

		private const int CONST_GAUGE_MAX_WIDTH			= 549;

		/// <summary>
		/// Gauge width is ceil(549 * own share) + 1. For example, 30 to 10 points gives a share of
		/// 0.75, then 411.75, so 413. When the total is zero or less, the share falls back to 0.5,
		/// giving 276.
		/// </summary>
		public void Init( MatchingData.Param param )
		{
			int point_total	= param.my_battle_point + param.enemy_battle_point;
			float point_rate= ( point_total <= 0 ) ? 0.5f : ( (float)param.my_battle_point / (float)point_total );
			m_sprGauge.width= (int)Math.Ceiling( (double)( CONST_GAUGE_MAX_WIDTH * point_rate ) ) + 1;
			// The gauge is hidden only when the total is non-zero and this side has no points.
			m_sprGauge.enabled	= ( point_total == 0 || param.my_battle_point > 0 ) ? true : false;
			m_lblPoint.text		= param.my_battle_point.ToString();
			m_lblGuildName.text	= param.guild_name;

			for( int i = 0; i < m_sprBatsus.Length; ++i )
			{
				// Sprite i is shown once i reaches remain_point. For example, with three sprites
				// and remain_point 1, sprites 1 and 2 are shown.
				m_sprBatsus[i].enabled = ( i >= param.remain_point );
			}
		}
	}

	private EffectController						m_animation			= null;
	/// <summary>
	/// Defaults to Win until Init sorts the match.
	/// </summary>
	private eBattleState							m_battleState		= eBattleState.Win;
	private GuildMenuResultEffect.eBattleResultCd	m_battleResult;
	private NetworkAPI_BattleMemberList				m_BattleMemberList	= null;

	private long									trn_guild_id		= 0;

	//----------------------------------------------------------------
	public override void Init( int index, System.Object param, bool reinit = false )
	{
		InitData	init_data = (InitData)param;
		MatchingData maching  = init_data.matching_data;  
		
		m_lblRound.text = maching.battle_text;
		m_lblRound.color = maching.GetColorTint();
		m_lblRound.gradientBottom = maching.GetColorButtom();
		m_uiGuilds[0].Init( maching.GetMyTeamParam( init_data.my_guild_id, true ) );
		m_uiGuilds[1].Init( maching.GetEnemyTeamParam( init_data.my_guild_id, true ) );

		// Win is checked first, then lose, and anything else is a draw. Within a win, an unearned
		// win takes precedence over a foothold break, and a loss always maps to LosePoint.
		if( maching.IsWin() )
		{
			m_battleState		= eBattleState.Win;
			if( maching.IsUnearnedWin() ){
				m_battleResult	= GuildMenuResultEffect.eBattleResultCd.WinBye; }
			else if( maching.IsFootholdBreak() ){
				m_battleResult	= GuildMenuResultEffect.eBattleResultCd.WinCrushing; }
			else{
				m_battleResult	= GuildMenuResultEffect.eBattleResultCd.WinPoint; }
		}
		else if( maching.IsLose() )
		{
			m_battleState		= eBattleState.Lose;
			m_battleResult		= GuildMenuResultEffect.eBattleResultCd.LosePoint;
		}
		else
		{
			m_battleState		= eBattleState.Draw;
			m_battleResult		= GuildMenuResultEffect.eBattleResultCd.Draw;
		}

		if( longTapFunc != null )
		{
			longTapFunc( this );
		}

		// Puts the info block 30 units below the bottom of the selected state widget.
		float addPosY			= m_widgetBattleState[(int)m_battleState].transform.GetPosY() - m_widgetBattleState[(int)m_battleState].height - 30 ;
		m_rootInfo.transform.SetPosY(addPosY);

		Vector3 sizeChild			= m_boxCollider.size;
		// For example, a widget at y -40 with height 120 puts the root at -190, giving a collider
		// height of 300 and a centre y of -150.
		sizeChild.y					= (int)(-m_rootInfo.transform.GetPosY() + 110);
		m_boxCollider.size			= sizeChild;
		Vector3 centerChild			= m_boxCollider.center;
		centerChild.y				= -( sizeChild.y / 2);
		m_boxCollider.center		= centerChild;

		trn_guild_id = maching.trn_guild_id1;
	}

	/// <summary>
	/// 勝敗アニメーション生成.
	/// </summary>
	public void BattleIconAnimation()
	{
		// The guard turns repeat calls into no-ops, so the effect is created and initialised once
		// per item.
		if( m_animation == null ){
			m_animation	= UnityEngine.Object.Instantiate( m_effectController[(int)m_battleState] ) as EffectController;
			// Parented under the widget for the current state, with scale and position reset so
			// the effect sits on that widget.
			m_animation.transform.AttachParent( m_widgetBattleState[(int)m_battleState].gameObject );
			m_animation.transform.localScale	= Vector3.one;
			m_animation.transform.localPosition	= Vector3.zero;
			m_animation.gameObject.SetActive(true);

			m_animation.Init( m_battleResult );
		}
	}

	/// <summary>
	/// アイコンタップ時コールバック.
	/// </summary>
	/// <param name="obj"></param>
	private	void CallbackTapIcon( System.Object obj )
	{
	}


	public override void InitDefault(){}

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

	//---------------------------------------------------------------------
	/// <summary>
	/// 参加メンバータップ時.
	/// </summary>
    //---------------------------------------------------------------------
	public void OnClickMyMemberList()
	{
		// メンバー取得するAPI叩く.
		RunApiBattleMember( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(), ( NetworkAPI_Base api_base ) => {
			// The request uses GuildBattleManager's own guild id, not the match ids stored by
			// Init. An error ends here without a dialog. On success the result becomes inspiration
			// rows, shown together with the current member status.
			if( api_base.IsError() )
				return;

			// コールバック.
			List<GuildBattleInspirationGridItem.InitData> init_data = SingletonMonoBehaviour<GuildBattleManager>.Instance.CreateInspirationInitList( api_base.responce.GetResult(), true );
			SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildInspirationDialog( SingletonMonoBehaviour<GuildBattleManager>.Instance.CreateMemberStatusInfo(), init_data );
		} );
	}

	//--------------------------------------------------------
	/// <summary>
	/// バトルクラン参加メンバー取得API実行.
	/// </summary>
	/// <param name="trn_guild_id"></param>
	/// <param name="callback"></param>
    //--------------------------------------------------------
	private void RunApiBattleMember( long trn_guild_id, Action<NetworkAPI_Base> callback )
	{
		if( m_BattleMemberList == null )
		{
			// Created on first use and reused for later taps.
			m_BattleMemberList = new NetworkAPI_BattleMemberList();
		}
		m_BattleMemberList.Run( trn_guild_id, callback );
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
		int	screen = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();
		// Unlike the info-buttons item, this places no guild ids in transfer data before switching
		// to screen 2806.
		SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(screen, 2806, true, false);
	}
}
