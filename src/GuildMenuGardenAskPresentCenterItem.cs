/*
 * Fills a present panel with the name and description of the item PlayerManager looks up for a
 * present code and id. The icon is set only when both texts are non-empty.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ギルドメニュー  プレゼント中央アイテムスクリプト
/// </summary>
public class GuildMenuGardenAskPresentCenterItem : MonoBehaviour
{
	[SerializeField]	UILabel m_lblItemName	= null;	// アイテム名
	[SerializeField]	UILabel m_lblItemDetail	= null;	// アイテム詳細
	[SerializeField]	LoadIcon m_sprIcon		= null;	// アイテム画像.

	public IEnumerator Init(int present_cd, long present_id)
	{
        BaseItem item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(present_cd, present_id);

		m_lblItemName.text		= item.name;
		m_lblItemDetail.text	= item.description;

		// Empty text still leaves both labels assigned.
		if (string.IsNullOrEmpty(item.name) || string.IsNullOrEmpty(item.description))	{ yield break; }
		m_sprIcon.SetIconSprite( present_cd, ((uint)item.resource_id), item.atlas_name, item.sprite_name );
		yield return null;
	}
}
