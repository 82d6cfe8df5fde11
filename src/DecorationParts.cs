/*
 * Places a decoration at a pivot on its parent UIWidget's drawn rectangle, shifted by an offset.
 * Each setter stores its value and then calls Rebuilding. Rebuilding leaves the position alone
 * when the parent has no UIWidget.
 */
using UnityEngine;

/// <summary>
/// DecorationUIの飾りパーツ
/// 親の端（左右・上下）からのずらし量で置かれる
/// </summary>
public class DecorationParts : MonoBehaviour
{
	public enum ePivotLeftRight
	{
		Left,
		Center,
		Right,
	}

	public enum ePivotTopBottom
	{
		Top,
		Center,
		Bottom,
	}

	[SerializeField]
	private ePivotLeftRight m_pivotLeftRight = ePivotLeftRight.Center;
	[SerializeField]
	private ePivotTopBottom m_pivotTopBottom = ePivotTopBottom.Center;
	[SerializeField]
	private Vector2 m_offset = Vector2.zero;

	public void SetPivotLeftRight(ePivotLeftRight pivot)
	{
		m_pivotLeftRight = pivot;
		Rebuilding();
	}

	public void SetOffsetX(float x)
	{
		m_offset.x = x;
		Rebuilding();
	}

	public void SetOffsetY(float y)
	{
		m_offset.y = y;
		Rebuilding();
	}

	public float GetOffsetX()
	{
		return m_offset.x;
	}

	public float GetOffsetY()
	{
		return m_offset.y;
	}

	/// <summary>
	/// 親ウィジェットの大きさに合わせて置き直す
	/// </summary>
	public void Rebuilding()
	{
		UIWidget parent = (transform.parent != null) ? transform.parent.GetComponent<UIWidget>() : null;
		if (parent == null)
		{
			return;
		}
		Vector4 rect = parent.drawingDimensions;	// 左・下・右・上
		// Example: parent rect (-100,-50,100,50) with Right, Top and offset (-10,-5) gives local
		// position (90,45); Center takes the midpoint. z is kept as it was.
		float x = (m_pivotLeftRight == ePivotLeftRight.Left) ? rect.x : (m_pivotLeftRight == ePivotLeftRight.Right) ? rect.z : (rect.x + rect.z) * 0.5f;
		float y = (m_pivotTopBottom == ePivotTopBottom.Bottom) ? rect.y : (m_pivotTopBottom == ePivotTopBottom.Top) ? rect.w : (rect.y + rect.w) * 0.5f;
		transform.localPosition = new Vector3(x + m_offset.x, y + m_offset.y, transform.localPosition.z);
	}
}
