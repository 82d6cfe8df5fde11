/*
 * Shows the outcome of a raid defeat attempt with the boss's level, name, HP and attribute icon,
 * then either a reward button on success or an OK button on failure. Init reads the index, boss
 * info, a button callback and a reward-taken flag from a Hashtable. It chooses the title sprite,
 * info text and visible button from the boss status, and always finishes with the base Init, which
 * builds the damage list. Once the reward is taken the button stays visible but greyed, and the
 * flag sends further taps to a notice popup instead of the callback.
 */
using UnityEngine;
using System;
using System.Collections;

// レイド失敗成功確認ダイアログ
public class RaidDefeatSuccessFailureDialog : RaidDefeatBaseDialog
{
	[SerializeField]
	private	UISprite		m_sprSccessFailureTitle		= null;
	
	[SerializeField]
	private	 UILabel[]		m_Labels					= new UILabel[(int)eLabel.Num];
	
	[SerializeField]
	private	UISprite		m_sprTypeIcon				= null;
	
	[SerializeField]
	private	UIButton		m_btnReward					= null;
	[SerializeField]
	private	UIButton		m_btnOk						= null;
	
	[SerializeField]
	private	DecorationUI	m_decWindow					= null;
	
	// ボタン押下したら呼んで欲しいコールバック
	private Action<object>	m_BtnCallback;
	
	// ラベル用列挙
	private enum eLabel
	{
		Lv,					// Level
		Name,				// Raid name
		HpText,				// Hp Text
		Hp,					// Hp
		HpBar,				// /
		HpMax,				// Hp Max
		RewardInfo,			// Reward Info
		RewardBtn,			// Reward Btn
		OkBtn,				// Ok Btn
		
		Num,				// 列挙数
	}
	
	// 初期化
	public override void Init( BaseDialog.stDialogEntity param ) {
		System.Collections.Hashtable ht	= param.exParam as System.Collections.Hashtable;
		m_nIndex			= (int)ht[ "Index" ];
		m_BossInfo			= ht[ "RaidBossInfo" ] as RaidBossInfo;
		m_BtnCallback		= ht[ "BtnCallback" ] as Action<object>;
		// Must be a boxed bool; it also decides below whether the reward button starts enabled.
		m_isGetRewardAfter	= (bool)ht[ "GetRewardAfter" ];
		
		// テキスト反映
		SetText( eLabel.Lv,			string.Format( TextGetter.Get( "Quest_RaidMain_StatusDialog_Lv" ),
													m_BossInfo.m_nRaidLv ) );
		SetText( eLabel.Name,		m_BossInfo.m_strRaidName );
		SetText( eLabel.HpText,		TextGetter.Get( "Quest_RaidMain_StatusDialog_HpText" ) );
		SetText( eLabel.Hp,			QuestRaidDataManager.GetHpText( m_BossInfo.m_nRaidHp,
									m_BossInfo.m_nRaidHpMax ) );
		SetText( eLabel.HpBar,		TextGetter.Get( "Quest_RaidMain_StatusDialog_HpBar" ) );
		SetText( eLabel.HpMax,		m_BossInfo.m_nRaidHpMax.ToString() );
		SetText( eLabel.RewardBtn,	TextGetter.Get( "Quest_RaidMain_SuccessFailureDialog_RewardBtn" ) );
		SetText( eLabel.OkBtn,		TextGetter.Get( "Quest_RaidMain_SuccessFailureDialog_OkBtn" ) );
		
		m_sprTypeIcon.spriteName = GuildDataManager.GetAttributeSpriteName( m_BossInfo.m_RaidShotTypeCd );
		
		// On success, shows the reward message and the reward button, enabled only if the reward
		// has not been taken. On failure, shows a fixed failure text in the info label and only
		// the OK button.
		if( QuestRaidDataManager.IsSuccessDefeat( m_BossInfo.m_nRaidStatus ) )
		{
			m_sprSccessFailureTitle.spriteName = "raidbattle_other_success03";
			// Resizes the sprite to the native pixel size of the newly set image.
			m_sprSccessFailureTitle.MakePixelPerfect();
			
			SetRewardMessage( m_BossInfo.m_strRewardMessage );
			
			m_btnReward.gameObject.SetActive( true );
			SetRewardBtnEnable( !m_isGetRewardAfter ? true : false );
			
			m_btnOk.gameObject.SetActive( false );
		}
		else
		{
			m_sprSccessFailureTitle.spriteName = "raidbattle_other_failure03";
			m_sprSccessFailureTitle.MakePixelPerfect();
			
			OokamiUtil.SetLabelSForDialog( GetText( eLabel.RewardInfo ),TextGetter.Get( "Quest_RaidMain_SuccessFailureDialog_Failure_Info" ),UtilColor.SkyBlueFont);
			
			m_btnReward.gameObject.SetActive( false );
			
			m_btnOk.gameObject.SetActive( true );
		}
		
		// Called last, after m_nIndex and m_BossInfo are set, because the base builds the list
		// from m_BossInfo.
		base.Init( param );
	}
	
	// 報酬メッセージをセット
	public void SetRewardMessage( string reward_message )
	{
		// Public, so the reward text can be replaced after the dialog is open.
		SetText( eLabel.RewardInfo, reward_message );
	}
	
	// テキスト反映
	private void SetText( eLabel ekind, string text )
	{
		m_Labels[(int)ekind].text = text;
	}
	
	// テキスト取得
	private UILabel GetText( eLabel ekind )
	{
		return m_Labels[(int)ekind];
	}
	
	// 債務レイドボスID取得
	public long GetTrnRaidBossId()
	{
		return m_BossInfo.m_lRaidBossId;
	}
	
	// 成功時のみ 報酬受取ボタン有効無効
	public void SetRewardBtnEnable( bool enable )
	{
		// Enabled uses full white. Disabled dims the default and hover colors to half and marks
		// the reward as taken. Passing true later does not clear that mark, so a button disabled
		// once keeps sending taps to the notice popup.
		if( enable )
		{
			m_btnReward.defaultColor	= new Color( 1.0f, 1.0f, 1.0f );
			m_btnReward.hover			= new Color( 1.0f, 1.0f, 1.0f );
		}
		else
		{
			m_btnReward.defaultColor	= new Color( 0.5f, 0.5f, 0.5f );
			m_btnReward.hover			= new Color( 0.5f, 0.5f, 0.5f );
			
			m_isGetRewardAfter			= true;
		}
	}
	
	// 報酬受け取る選択
	public void OnClickmReward()
	{
		OokamiSoundManager.PlaySeOk();
		
		// 既に取ってる時
		if( m_isGetRewardAfter )
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get( "Quest_RaidMain_SuccessFailureDialog_GetReward_After" ),
																				null, null, BaseDialog.eTextAnchor.Center, false );
			return;
		}
		
		if( m_BtnCallback != null ) {
			m_BtnCallback( this );
		}
	}
	
	// 確認も兼ねる
	public void OnClickOk()
	{
		OokamiSoundManager.PlaySeOk();
		
		// OK doubles as confirmation: it runs the same callback as the reward button, then closes.
		if( m_BtnCallback != null ) {
			m_BtnCallback( this );
		}
		
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
	}
}
