/*
 * Shows a unit balloon chip with its number, colour and sprite taken from GuildDataManager. It
 * also shows the unit's icon and user name, tracking an area index and panel depth for placement
 * and draw order.
 */
using UnityEngine;

public class GuildBattleBallonUnitIcon : GuildBattleChip
{
	/// <summary>
	/// Icon placement kind; only the public m_iconTypeCd field holds it.
	/// </summary>
	public enum eICON_TYPE
	{
		None,
		Support,
		Left,
		Right,
		Num
	}

	[SerializeField]
	private UIPanel m_uiPanel;

	[SerializeField]
	private UILabel m_lblNo;

	[SerializeField]
	private UILabel m_lblName;

	[SerializeField]
	private UISprite m_sprNo;

	public eICON_TYPE m_iconTypeCd;

	private bool m_isPlayinCheck;

	private int m_nAreaIdx;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Init(GuildBattleUnitInfo info)
	{
		// -1 means the icon is not yet assigned to an area.
		m_nAreaIdx = -1;
		m_lblNo.text = info.m_nNo.ToString();
		// The number colour depends on the unit's guild and user relative to the player's guild.
		m_lblNo.color = GuildDataManager.GetNumberColor(info.m_nTrnGuildId, info.m_nUsrUserId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
		m_sprNo.spriteName = GuildDataManager.GetNumberSpriteName(info.m_nUsrUserId);
		m_Sprite.atlas = info.m_uiAtlas;
		m_Sprite.spriteName = info.m_strSpriteName;
		m_lblName.text = info.m_strUserName;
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

	public void SetDepth(int depth)
	{
		m_uiPanel.depth = depth;
	}

	public int GetDepth()
	{
		return m_uiPanel.depth;
	}
}
