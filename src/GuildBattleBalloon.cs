/*
 * Shows a chat line above a unit icon for three seconds of real time, following the icon every
 * frame. Start and end are reported to the owner through the callback given in Init. Init must run
 * before Play, because Play calls that callback. The owner can read the state, start time and user
 * id, change the followed icon and set the panel depth.
 */
using System;
using UnityEngine;

/// <summary>
/// ユニットの吹き出し（チャット・活動の一言）：アイコンの上に一定時間出す
/// </summary>
public class GuildBattleBalloon : MonoBehaviour
{
	public enum eAnimTrigger
	{
		PlayStart,		// 再生開始
		PlayEnd,		// 再生し終わり
	}

	public struct stInitData
	{
		public stInitData(GuildActivityChatList chat, GuildBattleChip target_icon, bool is_disp, bool is_regular, int map_chip_id, int view_cd)
		{
			this.chat = chat;
			targetIcon = target_icon;
			isDisp = is_disp;
			isRegular = is_regular;
			mapChipId = map_chip_id;
			viewCd = view_cd;
		}

		public GuildActivityChatList	chat;
		public GuildBattleChip			targetIcon;
		public bool						isDisp;			// マップチップに表示しているか
		public bool						isRegular;
		public int						mapChipId;
		public int						viewCd;			// マスの表示位置（0:表示中 1:左外 2:右外）
	}

	private const float CONST_DISP_TIME = 3.0f;			// 表示時間

	[SerializeField] private UIPanel	m_uiPanel;
	[SerializeField] private UILabel	m_lblMessage;

	private long										m_lUsrUserId;
	private Action<eAnimTrigger, GuildBattleBalloon>	m_Callback;
	private GuildBattleChip								m_TargetUnitIcon;
	private bool										m_isAttachRegularIcon;
	private bool										m_isPlaying;
	private float										m_fStartTime;

	public void Init(long usr_user_id, Action<eAnimTrigger, GuildBattleBalloon> callback)
	{
		m_lUsrUserId = usr_user_id;
		m_Callback = callback;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 再生（再生中なら最初から出し直す）
	/// </summary>
	public void Play(stInitData data)
	{
		m_lblMessage.text = data.chat.m_strMessage;
		m_TargetUnitIcon = data.targetIcon;
		// Attached to the regular icon only when the message is regular and is also shown on a map
		// chip.
		m_isAttachRegularIcon = data.isRegular && data.isDisp;
		// Playing again while visible resets this time, giving a full three seconds from the
		// latest call.
		m_fStartTime = TimeManager.realtimeSinceStartup;
		m_isPlaying = true;
		gameObject.SetActive(true);
		m_Callback(eAnimTrigger.PlayStart, this);
		FollowTarget();
	}

	void Update()
	{
		if (!m_isPlaying)
		{
			return;
		}
		FollowTarget();
		if (TimeManager.realtimeSinceStartup - m_fStartTime >= CONST_DISP_TIME)
		{
			// The flag is cleared before PlayEnd is reported, so the callback already sees
			// IsPlaying as false.
			m_isPlaying = false;
			m_Callback(eAnimTrigger.PlayEnd, this);
			gameObject.SetActive(false);
		}
	}

	// アイコンの位置に付いていく
	private void FollowTarget()
	{
		// A null icon leaves the balloon where it last was.
		if (m_TargetUnitIcon != null)
		{
			transform.SetWorldPos(m_TargetUnitIcon.transform.GetWorldPos());
		}
	}

	public bool IsPlaying()								{ return m_isPlaying; }
	public float GetStartTime()							{ return m_fStartTime; }
	public bool IsAttachRegularIcon()					{ return m_isAttachRegularIcon; }
	public long GetUsrUserId()							{ return m_lUsrUserId; }
	public void SetDepth(int depth)						{ m_uiPanel.depth = depth; }
	public GuildBattleChip GetTargetUnitIcon()			{ return m_TargetUnitIcon; }
	public void SetTargetUnitIcon(GuildBattleChip icon)	{ m_TargetUnitIcon = icon; FollowTarget(); }
}
