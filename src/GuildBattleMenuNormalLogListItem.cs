/*
 * Fills one guild battle log row with a title and a message, then lays it out. SetupHeight places
 * the message below the title background and sizes the background and the tap collider to fit.
 * SetupCollider records the collider height, which GetHeight reports after Init.
 */
using UnityEngine;

/// <summary>
/// ギルドバトルの活動ログ1件（タイトルと本文）
/// </summary>
public class GuildBattleMenuNormalLogListItem : BaseGridItem
{
	[SerializeField] protected UILabel		m_lblTitle;
	[SerializeField] protected UILabel		m_lblLog;
	[SerializeField] protected UISprite		m_sprTitleBg;
	[SerializeField] protected UISprite		m_sprBg;
	[SerializeField] protected BoxCollider	m_boxCollider;

	private int m_nHeight;

	/// <summary>
	/// param は GuildBattleActivityList
	/// </summary>
	public override void Init(int index, object param, bool reinit = false)
	{
		GuildBattleActivityList activity = (GuildBattleActivityList)param;

		m_lblTitle.text = activity.m_strTitle;
		m_lblLog.text = activity.m_strMessage;

		SetupHeight();
	}

	// 高さを再計算する（タイトルの下に本文）
	protected virtual void SetupHeight()
	{
		// The message's drawn height is w minus y of its drawing rectangle.
		int height = (int)(-m_lblLog.drawingDimensions.y + m_lblLog.drawingDimensions.w);

		// Example: a title background at y -10 with height 40 puts the message at -65; a 100-high
		// message then gives a background of 180 and a row height of 195.
		float y = m_sprTitleBg.transform.GetPosY() - m_sprTitleBg.height - 15;
		m_lblLog.transform.SetPosY(y);

		int bg_height = (int)-(y - height - 15);
		m_sprBg.height = bg_height;

		SetupCollider(bg_height + 15);
	}

	/// <summary>
	/// 行の高さ
	/// </summary>
	public int GetHeight()
	{
		return m_nHeight;
	}

	/// <summary>
	/// コライダを高さに合わせる
	/// </summary>
	protected void SetupCollider(int height)
	{
		m_nHeight = height;
		Vector3 size = m_boxCollider.size;
		size.y = height;
		m_boxCollider.size = size;
		Vector3 center = m_boxCollider.center;
		center.y = -(height / 2.0f);
		m_boxCollider.center = center;
	}
}
