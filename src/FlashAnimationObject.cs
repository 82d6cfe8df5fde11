/*
 * Sets this effect's panel depth to the nearest ancestor panel's depth plus one, so 5 gives 6;
 * with no ancestor panel nothing changes.
 */
using UnityEngine;

/// <summary>
/// 専用パネルで描く演出（new 表示）：親のパネルより手前に出す
/// </summary>
public class FlashAnimationObject : MonoBehaviour
{
	[SerializeField] private UIPanel m_Panel;

	public void UpdataPanelDepth()
	{
		UIPanel parent = NGUITools.FindInParents<UIPanel>(transform.parent);
		if (parent != null)
		{
			m_Panel.depth = parent.depth + 1;
		}
	}
}
