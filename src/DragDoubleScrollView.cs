using UnityEngine;

/// <summary>
/// Drag target inside a scroll view that itself sits in another scroll view: horizontal drags move
/// the sub scroll view; vertical drags move the sub one too while it may move in height, else the
/// main one.
/// </summary>
public class DragDoubleScrollView : MonoBehaviour
{
	[SerializeField] private UIScrollView m_mainScrollView = null;
	[SerializeField] private UIScrollView m_subScrollView = null;

	private bool m_isMoveHeightSubScroll = true;

	public void SetMoveHeightSubScroll(bool flg)
	{
		m_isMoveHeightSubScroll = flg;
	}

	void OnDrag(Vector2 delta)
	{
		if (m_isMoveHeightSubScroll)
		{
			m_subScrollView.MoveRelative(new Vector3(delta.x, delta.y, 0f));
		}
		else
		{
			m_subScrollView.MoveRelative(new Vector3(delta.x, 0f, 0f));
			m_mainScrollView.MoveRelative(new Vector3(0f, delta.y, 0f));
		}
	}
}
