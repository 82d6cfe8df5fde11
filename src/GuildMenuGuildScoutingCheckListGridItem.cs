/*
 * Fills one player row from the GuildJoinRequestData passed to Init: name, level, comment, last
 * login, achievement name, corps rank sprite, leader icon and friend mark. The leader icon's
 * TapController is pointed at CallbackIconTap, which plays the tap sound and then hands the row to
 * longTapFunc, so the handler can read m_Data or call GetUserId. SetFriendStatus is static and is
 * shared with the scout candidate row, which passes its own sprite and friend type.
 */
using UnityEngine;

/// <summary>
/// Player row of the join request and scout lists (GuildJoinRequestData). A tap reports the row
/// through tapFunc and a tap on the leader icon through longTapFunc; both pass the row itself.
/// </summary>
public class GuildMenuGuildScoutingCheckListGridItem : BaseGridItem
{
	private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
	private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
	private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";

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

	public GuildJoinRequestData m_Data;

	public override void Init(int index, object param, bool reinit = false)
	{
		base.Init(index, param, reinit);
		// param must be a GuildJoinRequestData; any other type makes this cast throw.
		m_Data = (GuildJoinRequestData)param;

		OokamiUtil.SetLabelM(m_ValUserName, m_Data.m_strUserName, UtilColor.CoconutsBrown);
		OokamiUtil.SetLabelS(m_LblLv, m_Data.m_nUserLv.ToString(), UtilColor.White);
		// スカウトはスカウトコメント、申請はユーザーコメント
		OokamiUtil.SetLabelS(m_LblComment, (m_Data.m_nGuildJoinRequestCd == (int)GuildJoinRequestData.eJoinRequestCd.SCOUT) ? m_Data.m_GuildScoutComment : m_Data.m_strUserComment);
		OokamiUtil.SetLabelS(m_lblLastLogin, m_Data.m_strLastLogin);

		MasterAchievement.AchievementData mst = MasterAchievement.Get(m_Data.m_nMstAchievementId.ToString());
		// An achievement id with no master entry shows "-" instead of a name.
		OokamiUtil.SetLabelS(m_lblAchievement, (mst != null) ? mst.name : "-");
		m_sprCorpsRank.spriteName = GuildDataManager.GetGradeRankIconSpriteName(m_Data.m_nGradeCd);

		m_LoadIcon.SetIconSprite(1, m_Data.m_nLeaderUnitId, 0);
		m_TapCtrl.SetCallback(CallbackIconTap);

		SetFriendStatus(m_sprFriendStatus, m_Data.m_friendType);
	}

	/// <summary>
	/// フレンド・フォロー・フォロワーのマーク (関係がなければ非表示)
	/// </summary>
	public static void SetFriendStatus(UISprite sprite, int friendType)
	{
		// Stays empty for any friendType other than the three cases below, and an empty name hides
		// the sprite.
		string texName = string.Empty;
		switch (friendType)
		{
		case (int)MyUserData.FriendType.Friend:		texName = CONST_TEX_NAME_FRIEND;	break;
		case (int)MyUserData.FriendType.Follow:		texName = CONST_TEX_NAME_FOLLOW;	break;
		case (int)MyUserData.FriendType.Follower:	texName = CONST_TEX_NAME_FOLLOWER;	break;
		}
		sprite.spriteName = texName;
		// Toggling the object as well as the sprite name means an unrelated player shows no mark
		// at all, not a blank sprite.
		sprite.gameObject.SetActive(texName != string.Empty);
	}

	public long GetUserId()
	{
		// Reads from m_Data, so it only holds a value after Init has run.
		return m_Data.m_nUsrUserId;
	}

	private void CallbackIconTap(object obj)
	{
		OokamiSoundManager.PlaySeTap();
		if (longTapFunc != null)
		{
			longTapFunc(this);
		}
	}
}
