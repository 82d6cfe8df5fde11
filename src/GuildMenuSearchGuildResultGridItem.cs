using UnityEngine;

/// <summary>
/// Guild row of the search result, recommendation, scout and invitation lists. It is the join
/// request row, except that the cancel button shows only for a guild the player has applied to.
/// </summary>
public class GuildMenuSearchGuildResultGridItem : GuildMenuGuildJoinRequestGridItem
{
	protected override bool IsCancelJoin( GuildData guild_data ){ return guild_data.m_isEntryRequest; }

	// 加入ボタンと同じ通知 (チュートリアルのタップ先から)
	public void OnClickAccede(){ OnClickAccede(null); }
}
