/*
 * Shows a raid boss's level, name, HP and attribute icon before it is defeated, with buttons that
 * hand this dialog to a defeat or a help callback. Init reads its inputs from a Hashtable and
 * picks a layout from the boss state. A boss that is helped and on the other list gets the large
 * window with the damage list; one with no participation gets the small window without the bottom
 * layout. Only the large-window case calls the base Init, which builds the list and so also needs
 * ScrollBarPoint and UserCallback in the same Hashtable.
 */
using UnityEngine;
using System;
using System.Collections;

// レイドボス倒す前ステータスダイアログ
public class RaidDefeatStatusDialog : RaidDefeatBaseDialog
{
	[SerializeField]
	private	GameObject		m_objRootHelp		= null;
	
	/// <summary>
	/// Indexed by eLabel, so the array must hold one label per enum entry before Num, in enum
	/// order.
	/// </summary>
	[SerializeField]
	private	UILabel[]		m_Labels			= new UILabel[(int)eLabel.Num];
	
	[SerializeField]
	private	UISprite		m_sprTypeIcon		= null;
	[SerializeField]
	private	DecorationUI	m_decWindow			= null;
	
	// 参照したいコールバック
	private Action<object>	m_DefeatCallback;
	private Action<object>	m_HelpCallback;
	
	// 表示できるサイズ
	private const int		CONST_WINDOW_SIZE_SMALL = 406;
	/// <summary>
	/// Window heights for the large list layout and for the small layout.
	/// </summary>
	private const int		CONST_WINDOW_SIZE_BIG = 895;

	// ラベル用列挙
	private enum eLabel
	{
		Lv,					// Level
		Name,				// Raid name
		HpText,				// Hp Text
		Hp,					// Hp
		HpBar,				// /
		HpMax,				// Hp Max
		DefeatBtn,			// Defeat Btn
		HelpInfo,			// Help Info
		HelpBtn,			// Help Btn
		
		Num,				// 列挙数
	}
	
	// 初期化
	public override void Init( BaseDialog.stDialogEntity param ) {
		System.Collections.Hashtable ht	= param.exParam as System.Collections.Hashtable;
		// Sets the fields the base class reads before base.Init is called.
		m_nIndex			= (int)ht[ "Index" ];
		m_BossInfo			= ht[ "RaidBossInfo" ] as RaidBossInfo;
		m_DefeatCallback	= ht[ "DefeatCallback" ] as Action<object>;
		m_HelpCallback		= ht[ "HelpCallback" ] as Action<object>;
		
		// テキスト反映
		SetText( eLabel.Lv,			string.Format( TextGetter.Get( "Quest_RaidMain_StatusDialog_Lv" ),
													m_BossInfo.m_nRaidLv ) );
		SetText( eLabel.Name,		m_BossInfo.m_strRaidName );
		SetText( eLabel.HpText,		TextGetter.Get( "Quest_RaidMain_StatusDialog_HpText" ) );
		SetText( eLabel.Hp,			QuestRaidDataManager.GetHpText( m_BossInfo.m_nRaidHp,
									m_BossInfo.m_nRaidHpMax ) );
		SetText( eLabel.HpBar,		TextGetter.Get( "Quest_RaidMain_StatusDialog_HpBar" ) );
		SetText( eLabel.HpMax,		m_BossInfo.m_nRaidHpMax.ToString() );
		SetText( eLabel.DefeatBtn,	TextGetter.Get( "Quest_RaidMain_StatusDialog_DefeatBtn" ) );
		SetText( eLabel.HelpInfo,	TextGetter.Get( "Quest_RaidMain_StatusDialog_HelpInfo" ) );
		SetText( eLabel.HelpBtn,	TextGetter.Get( "Quest_RaidMain_StatusDialog_HelpBtn" ) );
		
		m_sprTypeIcon.spriteName = GuildDataManager.GetAttributeSpriteName( m_BossInfo.m_RaidShotTypeCd );
		// A helped boss that is not on the other list returns here, keeping the prefab's layout
		// and building no list.
		if( m_BossInfo.IsHelped() ){
			if( !m_BossInfo.IsOtherList() ){
				return;
			}
			
			window.height		= CONST_WINDOW_SIZE_BIG;
			m_objRootHelp.SetActive( false );
			m_creator.gameObject.SetActive( true );
			m_decWindow.Rebuilding();
			
			base.Init( param );
		}else{
			// When not helped, only the no-participation state shrinks the window; other states
			// keep the prefab's layout.
			if( QuestRaidDataManager.IsNoneParticipation( m_BossInfo.m_nRaidStatus ) ){
				window.height			= CONST_WINDOW_SIZE_SMALL;
				
				// 下段のレイヤー無し
				bottomLayout.SetActive( false    );
				m_decWindow.Rebuilding();
			}
		}
	}
	
	// テキスト反映
	private void SetText( eLabel ekind, string text )
	{
		m_Labels[(int)ekind].text = text;
	}
	
	// 債務レイドボスID取得
	public long GetTrnRaidBossId()
	{
		return m_BossInfo.m_lRaidBossId;
	}
	
	// 倒すを選択
	public void OnClickmDefeat(){
		OokamiSoundManager.PlaySeOk();
		
		if( m_DefeatCallback != null ) {
			m_DefeatCallback( this );
		}
		
		// Defeat runs the callback and then closes; help below leaves the dialog open.
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
	}
	
	// 応援を選択
	public void OnClickmHelp()
	{
		OokamiSoundManager.PlaySeOk();
		
		if( m_HelpCallback != null ) {
			m_HelpCallback( this );
		}
	}
}
