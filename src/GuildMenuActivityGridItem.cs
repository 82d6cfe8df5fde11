/*
 * Shows one guild activity log entry by copying its registration date and content into two labels.
 * Taps do nothing, and GetParameter returns null.
 */
using UnityEngine;

public class GuildMenuActivityGridItem : BaseGridItem {
	[SerializeField]
	private UILabel m_lblTimeStamp;
	[SerializeField]
	private UILabel m_lblMessage;
	public override void Init(int index, object param, bool reinit = false)
	{
		// The cast throws if param is another type, and a null param fails on the next line.
		GuildActivityData guildActivityData = (GuildActivityData)param;
		m_lblTimeStamp.text = guildActivityData.m_strRegistDate;
		m_lblMessage.text = guildActivityData.m_strActivityContent;
	}
	public override void OnLongTapItem()
	{
	}
	public override void OnTapItem()
	{
	}
	public override void InitDefault()
	{
	}
	public override object GetParameter()
	{
		return null;
	}
}
