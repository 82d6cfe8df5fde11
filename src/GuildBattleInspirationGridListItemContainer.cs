using UnityEngine;

/// <summary>
/// Row container of the cheer dialog; OnUpdate shows new data in its one item, also for the
/// player's own row that the dialog places outside the list.
/// </summary>
public class GuildBattleInspirationGridListItemContainer : GridListItemContainer
{
	public void OnUpdate(GuildBattleInspirationGridItem.InitData data)
	{
		BaseGridItem item = GetItems()[0];
		item.gameObject.SetActive(true);
		item.Init(0, data);
	}
}
