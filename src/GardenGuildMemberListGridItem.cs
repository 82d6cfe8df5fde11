using UnityEngine;

/// <summary>
/// Member row of the castle contribution list (GuildMemberData). A tap reports the row through
/// tapFunc and a tap on the leader icon through longTapFunc; both pass the row itself. The friend
/// mark stays hidden until the profile screen reports the relation.
/// </summary>
public class GardenGuildMemberListGridItem : BaseGridItem
{
	[SerializeField]	private UILabel		m_ValUserName;
	[SerializeField]	private UILabel		m_ValLv;
	[SerializeField]	private UILabel		m_ValGuildTitle;
	[SerializeField]	private LoadIcon	m_LoadIcon;
	[SerializeField]	private UISprite	m_sprGrade;
	[SerializeField]	private UISprite	m_sprText;
	[SerializeField]	private TapController	m_TapCtrl;
	[SerializeField]	public	UISprite	m_sprFriendStatus;

	public	GuildMemberData	m_Param	= null;

	public override void Init( int index, object param, bool reinit = false )
	{
		base.Init(index, param, reinit);
		m_Param = (GuildMemberData)param;

		OokamiUtil.SetLabelM( m_ValUserName, m_Param.m_strUserName,			UtilColor.CoconutsBrown );
		OokamiUtil.SetLabelS( m_ValLv,		 m_Param.m_nUserLv.ToString(),	UtilColor.White );
		m_sprGrade.spriteName	= GuildDataManager.GetGradeRankIconSpriteName( m_Param.m_nGradeCd );

		MasterAchievement.AchievementData	achieveMaster = MasterAchievement.Get( m_Param.m_nMstAchievementId.ToString() );
		OokamiUtil.SetLabelS( m_ValGuildTitle, ((achieveMaster != null) ? achieveMaster.name : "-") );

		m_LoadIcon.SetIconSprite( 1, m_Param.m_nLeaderUnitId, 0 );

		m_sprText.enabled = true;
		switch( (GuildDataManager.eGuildState)m_Param.m_nGuildMemberCd )
		{
			case GuildDataManager.eGuildState.Master:		m_sprText.spriteName="guild_other_guildmaster01";		break;
			case GuildDataManager.eGuildState.SubMaster:	m_sprText.spriteName="guild_other_submaster01";			break;
			default:										m_sprText.enabled=false;								break;
		}

		m_sprFriendStatus.gameObject.SetActive( false );
		m_TapCtrl.SetCallback( CallbackTapIcon );
	}

	private void CallbackTapIcon( object obj )
	{
		OokamiSoundManager.PlaySeTap( 0f );
		if( longTapFunc != null ){	longTapFunc( this );	}
	}
}
