/*
 * Displays one guild member as a row in a grid and routes taps on that row. Init casts its
 * parameter to GuildMemberData, keeps it in m_Param, fills the labels and sprites, and registers
 * CallbackTapIcon with the tap controller. Every later handler reads m_Param, so Init must run
 * before them. A tap on the row passes the whole member record to tapFunc, a tap on the icon
 * passes the leader unit id to longTapFunc, and the message button opens a message editor aimed at
 * that member.
 */
using UnityEngine;


public class GuildMenuMemberListGridItem : BaseGridItem
{
	private const string CONST_TEX_NAME_FRIEND     = "common_other_usermark13";
	private const string CONST_TEX_NAME_FOLLOW     = "common_other_usermark11";
	private const string CONST_TEX_NAME_FOLLOWER   = "common_other_usermark12";

	[SerializeField]	private UILabel		m_ValUserName;
	[SerializeField]	private UILabel		m_ValLv;
	[SerializeField]	private UILabel		m_ValGuildTitle;
	[SerializeField]	private UILabel		m_ValHp;
	[SerializeField]	private UILabel		m_ValAtk;
	[SerializeField]	private UILabel		m_ValDef;
	[SerializeField]	private UILabel		m_ValAttribute;
	[SerializeField]	private UILabel		m_ValCorpsAttribute;
	[SerializeField]	private LoadIcon	m_LoadIcon;
	[SerializeField]	private UISprite	m_sprText;
	[SerializeField]	private UISprite	m_sprGrade;
	[SerializeField]	private UISprite	m_sprAttribute;
	[SerializeField]	private UIButton	m_btnMessage;
	[SerializeField]	private TapController	m_TapCtrl;

	public	GuildMemberData	m_Param	= null;


	/*---------------------------------------------------------------------------*/
	public override void Init( int index, object param, bool reinit = false )
	{
		// A param that is not a GuildMemberData throws here. A null param passes the cast but
		// fails on the m_Param access in the next line.
		m_Param = (GuildMemberData)param;

		// Hides the message button on the row that belongs to the local player.
		m_btnMessage.gameObject.SetActive( (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId != m_Param.m_nUsrUserId) );

		OokamiUtil.SetLabelM( m_ValUserName, m_Param.m_strUserName,			UtilColor.CoconutsBrown );
		OokamiUtil.SetLabelS( m_ValLv,		 m_Param.m_nUserLv.ToString(),	UtilColor.White );

		m_sprGrade.spriteName	= GuildDataManager.GetGradeRankIconSpriteName( m_Param.m_nGradeCd );

		MasterAchievement.AchievementData	achieveMaster = MasterBase<MasterAchievement, MasterAchievement.AchievementData>.Get( m_Param.m_nMstAchievementId.ToString() );
		// Shows "-" when no achievement master entry exists for the member's achievement id.
		OokamiUtil.SetLabelS( m_ValGuildTitle, ((achieveMaster != null) ? achieveMaster.name : "-") );

		OokamiUtil.SetLabelS( m_ValHp,		m_Param.m_nCorpsHp.ToString(),	UtilColor.White );
		OokamiUtil.SetLabelS( m_ValAtk,		m_Param.m_nCorpsAtk.ToString(),	UtilColor.White );
		OokamiUtil.SetLabelS( m_ValDef,		m_Param.m_nCorpsDef.ToString(),	UtilColor.White );

		// NotShow hides the whole attribute group. Any other unit type shows it and fills both the
		// sprite and the text.
		if( m_Param.m_eUnitType == OokamiConst.eUnitType.NotShow )
		{
			m_ValCorpsAttribute.gameObject.SetActive( false );
		}
		else
		{
			m_ValCorpsAttribute.gameObject.SetActive( true );
			m_sprAttribute.spriteName	= GuildDataManager.GetAttributeSpriteName( m_Param.m_eUnitType );
			m_ValAttribute.text			= GuildDataManager.GetAttributeString( m_Param.m_eUnitType );
		}

		m_LoadIcon.SetIconSprite( 1, m_Param.m_nLeaderUnitId, 0 );

		m_sprText.enabled = true;
		// The numeric member code is read as a guild state. Only Master and SubMaster get a badge;
		// every other value disables the sprite.
		switch( (GuildDataManager.eGuildState)m_Param.m_nGuildMemberCd )
		{
			case GuildDataManager.eGuildState.Master:		m_sprText.spriteName="guild_other_guildmaster01";		break;
			case GuildDataManager.eGuildState.SubMaster:	m_sprText.spriteName="guild_other_submaster01";			break;
			default:										m_sprText.enabled=false;								break;
		}
		// Resizes the widget to match the chosen sprite, and only when a badge is shown.
		if( m_sprText.enabled == true ){	m_sprText.MakePixelPerfect();	}

		m_TapCtrl.SetCallback( CallbackTapIcon );
	}

	/*---------------------------------------------------------------------------*/
	private void CallbackTapIcon( object obj )
	{
		OokamiSoundManager.PlaySeTap( 0f );
		// The icon tap forwards only the leader unit id, not the member record.
		if( longTapFunc != null ){	longTapFunc(m_Param.m_nLeaderUnitId);	}
	}

	/*---------------------------------------------------------------------------*/
	public override void InitDefault()
	{
	}

	/*---------------------------------------------------------------------------*/
	public override void OnTapItem()
	{
		OokamiSoundManager.PlaySeOk( 0f );

		// タップ機能
		if( tapFunc != null )
		{
			tapFunc( m_Param );
		}
	}

	/*---------------------------------------------------------------------------*/
	public override void OnLongTapItem()
	{
	}

	/*---------------------------------------------------------------------------*/
	public void OnClickMessage()
	{
		OokamiSoundManager.PlaySeOk( 0f );

		// Repeats the own-row check from Init, so the player cannot message themself even if the
		// button is shown.
		if( SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId != m_Param.m_nUsrUserId )
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowSendMessageEdit( m_Param.m_strUserName, delegate(string message) {
				// The editor callback starts the send and returns true at once, passing null as
				// the third argument to Run.
				NetworkAPI_MessageSend messageSendApi = new NetworkAPI_MessageSend();
				messageSendApi.Run(m_Param.m_nUsrUserId, message, null);
				return true;
			});
		}
	}

	/*---------------------------------------------------------------------------*/
	public override object GetParameter()
	{	return m_Param;		}
}
