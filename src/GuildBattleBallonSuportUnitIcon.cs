/*
 * Shows a support unit's icon and name as a balloon chip, tracking an area index and exposing its
 * panel depth and icon size.
 */
using UnityEngine;

public class GuildBattleBallonSuportUnitIcon : GuildBattleChip
{
	[SerializeField]
	private UIPanel m_uiPanel;

	private int m_nAreaIdx;

	private void Start()
	{
	}

	public void Init(GuildBattleUnitInfo info)
	{
		// -1 means no area until SetAreaIdx assigns one.
		m_nAreaIdx = -1;
		m_Sprite.atlas = info.m_uiAtlas;
		m_Sprite.spriteName = info.m_strSpriteName;
		m_lblUnitName.text = info.m_strUserName;
		m_lUsrUserId = info.m_nUsrUserId;
	}

	public override bool IsRegularUnitIcon()
	{
		return false;
	}

	public int GetAreaIdx()
	{
		return m_nAreaIdx;
	}

	public void SetAreaIdx(int idx)
	{
		m_nAreaIdx = idx;
	}

	/// <summary>
	/// Panel depth controls which overlapping balloon draws on top.
	/// </summary>
	public void SetDepth(int depth)
	{
		m_uiPanel.depth = depth;
	}

	public int GetDepth()
	{
		return m_uiPanel.depth;
	}

	public int GetIconSize()
	{
		return m_Sprite.width;
	}

	public void SetParent(Transform target)
	{
		base.transform.AttachParent(target);
	}
}
