/*
 * Sets this object's layer from the layer name, then passes the same name to QuestUtil.ChangeLayer
 * with this transform.
 */
using UnityEngine;

/// <summary>
/// プレハブごと描画レイヤーを切り替える（自分と子孫すべて）
/// </summary>
public class LayerChanger : MonoBehaviour
{
	public void ChangeLayer(string layerName)
	{
		gameObject.layer = LayerMask.NameToLayer(layerName);
		QuestUtil.ChangeLayer(transform, layerName);
	}
}
