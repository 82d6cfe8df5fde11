/*
 * Shows one user search result in a grid row. Init copies a UserSearchData's name, level, corps
 * HP/ATK/DEF, leader icon, achievement, rank, relation badge and attribute icon into the widgets
 * and keeps the data in m_Param. The tap, icon and button handlers all read m_Param, so Init must
 * run before any of them. Row taps pass m_Param to tapFunc, icon taps pass the leader unit id to
 * longTapFunc, and the message and comment buttons open MenuManager dialogs.
 */
using UnityEngine;

public class FriendUserSearch : BaseGridItem
{
	public UserSearchData m_Param;
	private const int CONST_FIND_MAX_COMMENT = 46;
	private const int CONST_FIND_ONELINE_COMMENT = 24;
	private const int CONST_COMMENT_LINE_MAX_NUM = 2;
	private const string CONST_TEX_NAME_NONE = "guild_icon_batsu01";
	private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
	private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
	private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";
	private const string CONST_TEX_NAME_TYPE_NONE = "unit_icon_unattributed02";
	private const string CONST_TEX_NAME_TYPE_STRIKE = "unit_icon_strike02";
	private const string CONST_TEX_NAME_TYPE_TECHNICAL = "unit_icon_technical02";
	private const string CONST_TEX_NAME_TYPE_RANGE = "unit_icon_range02";
	private const string CONST_TEX_NAME_TYPE_HEAL = "unit_icon_heal02";
	/// <summary>
	/// These values index m_lblStatus, so the serialized array needs at least three labels in HP,
	/// ATK, DEF order.
	/// </summary>
	enum eLabelStatus
	{
		HP,
		ATK,
		DEF,
		NUM
	}
	[SerializeField]
	private LoadIcon m_LoadIcon;
	[SerializeField]
	protected UILabel m_ValUserName;
	[SerializeField]
	protected UILabel m_LblLv;
	[SerializeField]
	private TapController m_TapCtrl;
	[SerializeField]
	protected UILabel m_lblAchievement;
	[SerializeField]
	protected UISprite m_sprCorpsRank;
	[SerializeField]
	private UIButton m_btnMessage;
	[SerializeField]
	private UISprite m_sprAttribute;
	[SerializeField]
	public UISprite m_sprFriendType;
	[SerializeField]
	private UILabel[] m_lblStatus;

	public override void Init(int index, object param, bool reinit = false)
	{
		m_Param = (UserSearchData)param;
		m_ValUserName.text = m_Param.m_UserName;
		m_LblLv.text = m_Param.m_UserLv.ToString();
		m_lblStatus[(int)eLabelStatus.HP].text = m_Param.m_CorpsHp.ToString();
		m_lblStatus[(int)eLabelStatus.ATK].text = m_Param.m_CorpsAtk.ToString();
		m_lblStatus[(int)eLabelStatus.DEF].text = m_Param.m_CorpsDef.ToString();
		m_LoadIcon.SetIconSprite(1, m_Param.m_LeaderUnitId);
		m_TapCtrl.SetCallback(CllbackIconTap);
		// The master lookup is keyed by the id as a string; a null result shows a fixed
		// placeholder title instead.
		MasterAchievement.AchievementData achievementDataById = MasterBase<MasterAchievement, MasterAchievement.AchievementData>.Get(m_Param.m_MstAchievementId.ToString());
		OokamiUtil.SetLabelS(m_lblAchievement, (achievementDataById == null) ? "未設定" : achievementDataById.name);
		// The "00" format pads the grade to two digits, so grade 3 gives "guild_other_rankicon03"
		// and grade 12 gives "guild_other_rankicon12".
		m_sprCorpsRank.spriteName = "guild_other_rankicon" + m_Param.m_GradeCd.ToString("00");
		// The badge starts hidden with the none sprite; friendType 1, 2 or 3 picks the friend,
		// follow or follower sprite and shows it, and any other value leaves it hidden.
		string text = CONST_TEX_NAME_NONE;
		m_sprFriendType.gameObject.SetActive(false);
		switch (m_Param.m_friendType)
		{
		case 1:
			text = CONST_TEX_NAME_FRIEND;
			m_sprFriendType.gameObject.SetActive(true);
			break;
		case 2:
			text = CONST_TEX_NAME_FOLLOW;
			m_sprFriendType.gameObject.SetActive(true);
			break;
		case 3:
			text = CONST_TEX_NAME_FOLLOWER;
			m_sprFriendType.gameObject.SetActive(true);
			break;
		}
		m_sprFriendType.spriteName = text;
		m_sprAttribute.spriteName = OokamiConst.GetUnitAttributeIconSpriteName((OokamiConst.eUnitType)m_Param.m_unitAttribute);
		// Hides the message button when the result is the player's own account.
		m_btnMessage.gameObject.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId != m_Param.m_UsrUserId);
	}

	public override void InitDefault()
	{
	}

	public override void OnTapItem()
	{
		OokamiSoundManager.PlaySeOk();
		// tapFunc may be unset, so it is checked before the call.
		if (tapFunc != null)
		{
			tapFunc(m_Param);
		}
	}

	public override void OnLongTapItem()
	{
	}

	/// <summary>
	/// Icon taps send the leader unit id, not the row data, through longTapFunc.
	/// </summary>
	private void CllbackIconTap(object obj)
	{
		OokamiSoundManager.PlaySeTap();
		if (longTapFunc != null)
		{
			longTapFunc(m_Param.m_LeaderUnitId);
		}
	}

	public void OnClickMessage()
	{
		OokamiSoundManager.PlaySeOk();
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId != m_Param.m_UsrUserId)
		{
			// The editor callback sends the typed message to this user's id and returns true
			// without waiting for the send.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowSendMessageEdit(m_Param.m_UserName, (string message) => {
                NetworkAPI_MessageSend nm = new NetworkAPI_MessageSend();
				nm.Run(m_Param.m_UsrUserId, message, null);	return true;
			});
		}
	}

	public override object GetParameter()
	{
		return m_Param;
	}

	public void OnClickComment()
	{
		OokamiSoundManager.PlaySeOk();
		// A null or empty comment is replaced by localized blank-appeal text.
		string text = (!string.IsNullOrEmpty(m_Param.m_UserComment)) ? m_Param.m_UserComment : TextGetter.Get("Label_AppealBlank");
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnScroll(TextGetter.Get("DialogTitle_ShotComment"), text, null, null, BaseDialog.eTextAnchor.Left);
	}
}
