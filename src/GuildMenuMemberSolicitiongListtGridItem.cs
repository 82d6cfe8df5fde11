/*
 * Fills one scout candidate row from the GuildScoutUserList passed to Init, with the same layout
 * as the join request row and that row's static SetFriendStatus for the friend mark. A tap on the
 * leader icon goes through TapController to CallbackIconTap, which hands the row itself to
 * longTapFunc.
 */
using UnityEngine;

/// <summary>
/// Player row of the scout candidate list (GuildScoutUserList). A tap reports the row through
/// tapFunc and a tap on the leader icon through longTapFunc; both pass the row itself.
/// </summary>
public class GuildMenuMemberSolicitiongListtGridItem : BaseGridItem
{
#region SerializeField
	[SerializeField]
	private LoadIcon m_LoadIcon;

	[SerializeField]
	private TapController m_TapCtrl;

	[SerializeField]
	private UILabel m_ValUserName;

	[SerializeField]
	private UILabel m_LblLv;

	[SerializeField]
	private UILabel m_LblComment;

	[SerializeField]
	private UILabel m_lblLastLogin;

	/** 勲章 */
	[SerializeField]
	private UILabel m_lblAchievement;

	/** 分隊階級 */
	[SerializeField]
	private UISprite m_sprCorpsRank;

	[SerializeField]
	public UISprite m_sprFriendStatus;
#endregion

	public GuildScoutUserList m_Data;

	public override void Init(int index, object param, bool reinit = false)
	{
		base.Init(index, param, reinit);
		m_Data = (GuildScoutUserList)param;

		OokamiUtil.SetLabelM(m_ValUserName, m_Data.m_strUserName, UtilColor.CoconutsBrown);
		OokamiUtil.SetLabelS(m_LblLv, m_Data.m_nUserLv.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS(m_LblComment, m_Data.m_strUserComment);
		// The raw login date is parsed with ParseExact against FORMAT_DATEPARAM and turned into
		// display text by DispLastTime; a string not in that format throws a FormatException and
		// stops Init at this line.
		OokamiUtil.SetLabelS(m_lblLastLogin, OokamiUtil.DispLastTime(System.DateTime.ParseExact(m_Data.m_strUserLastLoginDate, OokamiConst.FORMAT_DATEPARAM, null)));

		MasterAchievement.AchievementData mst = MasterAchievement.Get(m_Data.m_nMstAchievementId.ToString());
		// Falls back to "-" when the achievement id has no master entry.
		OokamiUtil.SetLabelS(m_lblAchievement, (mst != null) ? mst.name : "-");
		m_sprCorpsRank.spriteName = GuildDataManager.GetGradeRankIconSpriteName(m_Data.m_nGradeCd);

		m_LoadIcon.SetIconSprite(1, m_Data.m_nLeaderUnitId, 0);
		m_TapCtrl.SetCallback(CallbackIconTap);

		GuildMenuGuildScoutingCheckListGridItem.SetFriendStatus(m_sprFriendStatus, m_Data.m_friendType);
	}

	private void CallbackIconTap(object obj)
	{
		if (longTapFunc != null)
		{
			longTapFunc(this);
		}
	}
}
