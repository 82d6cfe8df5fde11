/*
 * Fills one user search result row from a UserSearchData: name, level, shortened comment, leader
 * unit icon, shown achievement, squad rank sprite and a friend-relation mark. The mark and the
 * message button are hidden on the player's own entry. A row tap reports the user id, and an icon
 * tap reports the leader unit id through the long-tap callback. The buttons open a message editor
 * or the full comment.
 */
using UnityEngine;

/// <summary>
/// ユーザー検索のデータ
/// </summary>
public class UserSearchGridItem : BaseGridItem
{
	/// <summary>
	/// Total, per-line and line-count limits passed to GuildTextOmit for the list comment;
	/// OnClickComment still shows the full text.
	/// </summary>
	private const int CONST_FIND_MAX_COMMENT   = 46;
	private const int CONST_FIND_ONELINE_COMMENT   = 24;
	private const int CONST_COMMENT_LINE_MAX_NUM   = 2;

	private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
	private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
	private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";

#region SerializeField
	[SerializeField]
	private LoadIcon m_LoadIcon;

	[SerializeField]
	protected UILabel m_ValUserName;

	[SerializeField]
	protected UILabel m_LblLv;

	[SerializeField]
	public UISprite m_sprFriendStatus;

	[SerializeField]
	protected UILabel m_LblComment;

	[SerializeField]
	private TapController m_TapCtrl;

	/** 勲章 */
	[SerializeField]
	protected UILabel m_lblAchievement;

	/** 分隊階級 */
	[SerializeField]
	protected UISprite m_sprCorpsRank;

	/** メッセージ送信ボタン */
	[SerializeField]
	private UIButton m_btnMessage;
#endregion

	public UserSearchData m_Param;

	/// <summary>
	/// 配置された時にデータ設定
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="param">Parameter.</param>
	public override void Init(int index, object param, bool reinit=false)
	{
		m_Param = (UserSearchData)param;

		// 名前
		OokamiUtil.SetLabelShadowM(m_ValUserName, m_Param.m_UserName, UtilColor.CoconutsBrown, UtilColor.Shadow);
		// レベル
		OokamiUtil.SetLabelShadowS(m_LblLv, m_Param.m_UserLv.ToString(), UtilColor.White, UtilColor.Shadow);
		// コメント
		OokamiUtil.SetLabelS(m_LblComment, GuildDataManager.GuildTextOmit( m_Param.m_UserComment, CONST_FIND_MAX_COMMENT, CONST_FIND_ONELINE_COMMENT, CONST_COMMENT_LINE_MAX_NUM ));
		
		// 初期アイコンは先頭のアイコン
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Unit, m_Param.m_LeaderUnitId);

		m_TapCtrl.SetCallback(CllbackIconTap);
		
		// 表示アチーブメント
		MasterAchievement.AchievementData mst = MasterAchievement.Get( m_Param.m_MstAchievementId.ToString() );
		OokamiUtil.SetLabelS(m_lblAchievement, (mst != null )?mst.name : "未設定");

		// 分隊階級
		m_sprCorpsRank.spriteName = "guild_other_rankicon" + m_Param.m_GradeCd.ToString("00");

		// ボタン表示切り替え
		m_btnMessage.gameObject.SetActive(!(PlayerManager.Instance.GetMyData().UserId == m_Param.m_UsrUserId));

		string texName = string.Empty;
		m_sprFriendStatus.gameObject.SetActive(false);

		// Types 1, 2 and 3 pick the friend, follow and follower marks. Any other value leaves the
		// mark hidden with an empty sprite name.
		switch(m_Param.m_friendType)
		{
		case 1:
			texName = CONST_TEX_NAME_FRIEND;
			m_sprFriendStatus.gameObject.SetActive(true);
			break;

		case 2:
			texName = CONST_TEX_NAME_FOLLOW;
			m_sprFriendStatus.gameObject.SetActive(true);
			break;

		case 3:
			texName = CONST_TEX_NAME_FOLLOWER;
			m_sprFriendStatus.gameObject.SetActive(true);
			break;
		}

		m_sprFriendStatus.spriteName = texName;

		// 自分の場合を非表示に
		if( PlayerManager.Instance.GetMyData().UserId == m_Param.m_UsrUserId) {
			m_sprFriendStatus.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 何の値も受け取らないときにダミーを設定する
	/// </summary>
	public override void InitDefault()
	{
	}

	/// <summary>
	/// タップしたイベントを通知する
	/// </summary>
	public override void OnTapItem()
	{
		OokamiSoundManager.PlaySeOk();
		if(tapFunc != null) {
			tapFunc(m_Param.m_UsrUserId);
		}
	}
	/// <summary>
	/// ロングタップのイベントを通知する
	/// </summary>
	public override void OnLongTapItem()
	{
	}

	/// <summary>
	/// Icon taps come through the separate TapController. They are reported on longTapFunc with the
	/// leader unit id rather than the user id, and they play the tap sound instead of the OK sound.
	/// </summary>
	private void CllbackIconTap(object obj) {
		OokamiSoundManager.PlaySeTap();
		if(longTapFunc != null) {
			longTapFunc(m_Param.m_LeaderUnitId);
		}
	}

	/// <summary>
	/// メッセージを送るわ
	/// </summary>
	public void OnClickMessage(){
		OokamiSoundManager.PlaySeOk();
		// Repeats the own-user test from Init, so nothing opens for the player's own row.
		if( PlayerManager.Instance.GetMyData().UserId != m_Param.m_UsrUserId) {
			// The editor callback starts the send request with no completion handler and returns
			// true at once, without waiting for the reply.
			MenuManager.Instance.ShowSendMessageEdit(m_Param.m_UserName, delegate(string message){
					NetworkAPI_MessageSend api = new NetworkAPI_MessageSend();
					api.Run(m_Param.m_UsrUserId, message, null);
					return true;
				});
		}
	}

	public override object GetParameter(){
		return this.m_Param;
	}

	public void OnClickComment(){
		OokamiSoundManager.PlaySeOk();
		// An empty or null comment is replaced by the localized blank text, so the popup never
		// opens empty.
		string str = ( string.IsNullOrEmpty(m_Param.m_UserComment) )? TextGetter.Get("Label_AppealBlank") : m_Param.m_UserComment; 
		MenuManager.Instance.ShowPopupOneBtnScroll( TextGetter.Get("DialogTitle_ShotComment"), str, null, null, BaseDialog.eTextAnchor.Left);
	}
}
