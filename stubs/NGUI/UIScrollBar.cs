// Stand-in for NGUI's UIScrollBar: a slider that shows a scroll position; barSize is the shown part of the content.
using UnityEngine;

public class UIScrollBar : UISlider
{
	[SerializeField] float mSize = 1f;

	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01( value ); } }
}
