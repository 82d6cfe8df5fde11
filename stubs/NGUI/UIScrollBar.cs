// Stand-in for NGUI's UIScrollBar: a slider that shows a scroll position; barSize is the shown part of the content.
using UnityEngine;

public class UIScrollBar : UISlider
{
	[SerializeField] float mSize = 1f;

	/// <summary>A list's scroll bar shows the top of its list (value 0) until the list is scrolled.</summary>
	public UIScrollBar() { mValue = 0f; }

	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01( value ); } }
}
