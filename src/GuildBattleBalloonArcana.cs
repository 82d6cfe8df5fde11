/*
 * Shows an arcana name in a balloon near the unit that used it, then runs a timed sequence:
 * appear, stay, disappear. Init stores a state callback and hides the object. Play chooses the
 * chip and position, shows the balloon and enters PlayIn. Update adds frame time and moves to the
 * next state when each phase's time is used up. ChangeState resets the timer and reports PlayIn,
 * Wait and PlayOut to the callback. The final switch back to None is not reported, and
 * IsUseEnabled lets an owner reuse an idle balloon.
 */
using System;
using UnityEngine;

/// <summary>
/// アルカナ使用の吹き出し：アルカナ名を出して、表示→待ち→消える
/// </summary>
public class GuildBattleBalloonArcana : MonoBehaviour
{
	public enum eState
	{
		None,		// 未使用
		PlayIn,		// 出る
		Wait,		// 表示中
		PlayOut,	// 消える
	}

	/// <summary>
	/// The three phases take 0.3 + 2.0 + 0.3 = 2.6 seconds from Play until the object is hidden.
	/// </summary>
	private const float CONST_IN_TIME	= 0.3f;
	private const float CONST_WAIT_TIME	= 2.0f;
	private const float CONST_OUT_TIME	= 0.3f;

	[SerializeField] private UIPanel	m_uiPanel;
	[SerializeField] private UILabel	m_lblArcanaName;

	private Action<eState, GuildBattleBalloonArcana>	m_Callback;
	private eState										m_eState = eState.None;
	private float										m_fTime;
	private long										m_lUsrUserId;
	private GuildBattleChip								m_AttackChip;

	public void Init(Action<eState, GuildBattleBalloonArcana> callback)
	{
		m_Callback = callback;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// thip_no のマスで使われたアルカナを、使ったユニットのアイコンに出す
	/// </summary>
	public void Play(MasterArcana.Data arcana_data, int thip_no, long usr_user_id, GuildBattleChip target_icon)
	{
		m_lUsrUserId = usr_user_id;
		GuildBattleUnitInfo info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(usr_user_id);
		// GetAttackChip returns the user's own chip when the manager knows it, otherwise the
		// target icon passed in.
		m_AttackChip = (info != null && info.m_Chip != null) ? info.m_Chip : target_icon;
		m_lblArcanaName.text = (arcana_data != null) ? arcana_data.arcana_name : string.Empty;

		GuildBattleMapChip map_chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(thip_no);
		// The target icon wins over the map chip of thip_no; when both are null the balloon keeps
		// its previous world position.
		Transform target = (target_icon != null) ? target_icon.transform : ((map_chip != null) ? map_chip.transform : null);
		if (target != null)
		{
			transform.SetWorldPos(target.GetWorldPos());
		}

		gameObject.SetActive(true);
		ChangeState(eState.PlayIn);
	}

	void Update()
	{
		if (m_eState == eState.None)
		{
			return;
		}
		// Time advances by TimeManager.deltaTime and is measured from the last ChangeState, so
		// each phase's limit counts only its own time.
		m_fTime += TimeManager.deltaTime;
		switch (m_eState)
		{
		case eState.PlayIn:
			if (m_fTime >= CONST_IN_TIME) ChangeState(eState.Wait);
			break;
		case eState.Wait:
			if (m_fTime >= CONST_WAIT_TIME) ChangeState(eState.PlayOut);
			break;
		case eState.PlayOut:
			if (m_fTime >= CONST_OUT_TIME)
			{
				// Sets the state directly instead of through ChangeState, so the callback never
				// receives None.
				m_eState = eState.None;
				gameObject.SetActive(false);
			}
			break;
		}
	}

	private void ChangeState(eState state)
	{
		m_eState = state;
		m_fTime = 0.0f;
		// Init must have run before Play, because the callback is invoked without a null check.
		m_Callback(state, this);
	}

	/// <summary>
	/// 空いていて使い回せるか
	/// </summary>
	public bool IsUseEnabled()					{ return m_eState == eState.None; }
	public long GetUsrUserId()					{ return m_lUsrUserId; }
	public GuildBattleChip GetAttackChip()		{ return m_AttackChip; }
	public void SetDepth(int depth)				{ m_uiPanel.depth = depth; }
}
