/*
 * Sizes a log-list container. It applies the shared static scale, starts the base Init on the
 * MenuManager, and sets the collider and background height from the first item's scaled height.
 */
using System.Collections;
using UnityEngine;

public class GuildBattleMenuActivityGridItemContainer : GridListItemContainer {
	public static Vector3 g_ContainerScale = Vector3.one;
	public override IEnumerator Init(int index, object param, bool reinit = false)
	{
		transform.SetScale(g_ContainerScale);
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(base.Init(index, param, reinit));
		BaseGridItem[] items = GetItems();
		// For example, an item height of 100 with a scale y of 0.5 gives 50.
		collSize.y = ((GuildBattleMenuNormalLogListItem)(object)items[0]).GetHeight() * g_ContainerScale.y;
		bg.SetDimensions((int)collSize.x, (int)collSize.y);
		yield return null;
	}
}
