using UnityEngine;

/// <summary>
/// Shows a renderer that lives inside a scroll view only while it stands within the clip area of
/// the scroll panel. SetMinAdd and SetMaxAdd widen (or narrow) that area at its lower and upper edge.
/// </summary>
public class ScrollSpriteRenderer : MonoBehaviour
{
	private float m_fMinAdd = 0f;
	private float m_fMaxAdd = 0f;
	private UIPanel m_panel = null;
	private Renderer[] m_renderers = null;

	public void SetMinAdd(float add) { m_fMinAdd = add; }
	public void SetMaxAdd(float add) { m_fMaxAdd = add; }

	void LateUpdate()
	{
		if (m_panel == null)
		{
			m_panel = GetComponentInParent<UIPanel>();
			m_renderers = GetComponentsInChildren<Renderer>(true);
		}
		if (m_panel == null)
		{
			return;
		}

		// クリップ範囲 (パネル座標) : x,y = 中心, z,w = 大きさ
		Vector4 clip = m_panel.finalClipRegion;
		float y = m_panel.transform.InverseTransformPoint(transform.position).y;
		bool isVisible = (y >= clip.y - clip.w * 0.5f - m_fMinAdd) && (y <= clip.y + clip.w * 0.5f + m_fMaxAdd);
		for (int i = 0; i < m_renderers.Length; i++)
		{
			m_renderers[i].enabled = isVisible;
		}
	}
}
