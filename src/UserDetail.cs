using System;
using UnityEngine;

/// <summary>
/// Player profile panel shown by the profile screens and dialogs. Follow changes are only toggled
/// here; OnApiFollow sends them when the screen is left.
/// </summary>
public class UserDetail : MonoBehaviour
{
	[SerializeField] private UILabel m_lblUserName = null;			// ユーザー名
	[SerializeField] private UILabel m_lblLv = null;				// レベル
	[SerializeField] private UILabel m_lblComment = null;			// コメント
	[SerializeField] private UILabel m_lblLastLogin = null;			// 最終ログイン
	[SerializeField] private UILabel m_lblGuildName = null;			// ギルド名
	[SerializeField] private UILabel m_lblAchievement = null;		// 称号
	[SerializeField] private UILabel m_lblHp = null;				// 軍団HP
	[SerializeField] private UILabel m_lblAtk = null;				// 軍団ATK
	[SerializeField] private UILabel m_lblDef = null;				// 軍団DEF
	[SerializeField] private UISprite m_sprGrade = null;			// 軍団グレード
	[SerializeField] private LoadIcon m_LoadIcon = null;			// リーダーユニット
	[SerializeField] private UIButton m_btnFollow = null;			// フォローボタン
	[SerializeField] private GameObject m_objFollowOn = null;		// フォロー中の表示
	[SerializeField] private UITexture m_texBackground = null;		// 背景

	private UserDetailData m_UserData = null;
	private Action<object> m_IconTapCallback = null;
	private bool m_IsFollowOld = false;
	private bool m_IsFollowNow = false;

	public void SetIconTapCallback(Action<object> callback)
	{
		m_IconTapCallback = callback;
	}

	/// <summary>
	/// isTimeSlash: the last login is already display text (from the guild member list), not the
	/// reply's raw date.
	/// </summary>
	public void Initialize(UserDetailData data, bool isTimeSlash = false)
	{
		m_UserData = data;
		m_IsFollowOld = m_IsFollowNow = data.m_IsFollow;

		OokamiUtil.SetLabelM(m_lblUserName, data.m_UserName);
		OokamiUtil.SetLabelS(m_lblLv, data.m_UserLv.ToString());
		OokamiUtil.SetLabelS(m_lblComment, data.m_UserComment);
		OokamiUtil.SetLabelS(m_lblLastLogin, isTimeSlash ? data.m_UserLastLoginDate
			: OokamiUtil.DispLastTime(DateTime.ParseExact(data.m_UserLastLoginDate, OokamiConst.FORMAT_DATEPARAM, null)));
		OokamiUtil.SetLabelS(m_lblGuildName, data.m_GuildName);
		OokamiUtil.SetLabelS(m_lblAchievement, data.m_StrAchievement);
		OokamiUtil.SetLabelS(m_lblHp, data.m_CorpsHp.ToString());
		OokamiUtil.SetLabelS(m_lblAtk, data.m_CorpsAtk.ToString());
		OokamiUtil.SetLabelS(m_lblDef, data.m_CorpsDef.ToString());
		m_sprGrade.spriteName = GuildDataManager.GetGradeRankIconSpriteName(data.m_GradeCd);
		m_LoadIcon.SetIconSprite(1, data.m_LeaderUnitId, 0);

		// 自分自身はフォローできない
		m_btnFollow.gameObject.SetActive(data.m_UsrUserId != SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId);
		UpdateFollowMark();
	}

	public bool IsFollow()
	{
		return m_IsFollowNow;
	}

	public void BackgroundTextureNoActive()
	{
		m_texBackground.gameObject.SetActive(false);
	}

	// フォローボタン
	public void OnClickFollow()
	{
		OokamiSoundManager.PlaySeOk();
		m_IsFollowNow = !m_IsFollowNow;
		UpdateFollowMark();
	}

	// リーダーアイコン長押し
	public void OnLongTapIcon()
	{
		if (m_IconTapCallback != null)
		{
			m_IconTapCallback(m_UserData);
		}
	}

	/// <summary>
	/// Sends the follow change made on this panel, if any, then reports true; a failed request
	/// reports false.
	/// </summary>
	public void OnApiFollow(Action<bool> callback)
	{
		if (m_UserData == null || m_IsFollowOld == m_IsFollowNow)
		{
			callback(true);
			return;
		}

		Action<NetworkAPI_Base> onSuccess = (NetworkAPI_Base api) =>
		{
			m_IsFollowOld = m_IsFollowNow;
			m_UserData.m_IsFollow = m_IsFollowNow;
			callback(true);
		};
		Action<NetworkAPI_Base> onError = (NetworkAPI_Base api) =>
		{
			callback(false);
		};

		if (m_IsFollowNow)
		{
			new NetworkAPI_UserFollow().Run(m_UserData.m_UsrUserId, onSuccess, onError);
		}
		else
		{
			new NetworkAPI_UserUnfollow().Run(m_UserData.m_UsrUserId, onSuccess, onError);
		}
	}

	private void UpdateFollowMark()
	{
		m_objFollowOn.SetActive(m_IsFollowNow);
	}
}
