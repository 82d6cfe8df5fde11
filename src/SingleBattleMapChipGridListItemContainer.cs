/*
 * Adds one to the list index and runs the base Init as a coroutine on SceneManager.
 */
using System.Collections;

public class SingleBattleMapChipGridListItemContainer : GuildBattleMapChipGridListItemContainer
{
	public override IEnumerator Init(int in_index, object param, bool reinit = false)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(base.Init(in_index + 1, param, reinit));
		yield return null;
	}
}
