// Stand-in for NGUI's UIPanel: the container that clips and orders the widgets under it. It keeps its alpha,
// depth, sorting order and clip region, and answers whether a widget lies inside the region.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] Clipping mClipping = Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4( 0f, 0f, 300f, 200f );
	[SerializeField] Vector2 mClipSoftness = new Vector2( 4f, 4f );
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01( value ); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }

	public Clipping clipping { get { return mClipping; } set { mClipping = value; } }

	/// <summary>The clip rectangle as (center x, center y, width, height), before the clip offset.</summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	/// <summary>The clip rectangle with the clip offset applied.</summary>
	public Vector4 finalClipRegion { get { return new Vector4( mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w ); } }

	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	public float width { get { return GetViewSize().x; } }

	public float height { get { return GetViewSize().y; } }

	/// <summary>Size of the shown area: the clip region, or the screen when the panel doesn't clip.</summary>
	public Vector2 GetViewSize()
	{
		if( mClipping != Clipping.None ) return new Vector2( mClipRange.z, mClipRange.w );
		return new Vector2( Screen.width, Screen.height );
	}

	/// <summary>Sets the clip rectangle (center x, center y, width, height).</summary>
	public void SetRect( float x, float y, float width, float height )
	{
		mClipRange = new Vector4( x, y, width, height );
	}

	/// <summary>Whether some part of the widget lies inside the clip region (always, when the panel doesn't clip).</summary>
	public bool IsVisible( UIWidget w )
	{
		if( w == null || !w.enabled || !w.gameObject.activeInHierarchy ) return false;
		if( mClipping == Clipping.None || mClipping == Clipping.ConstrainButDontClip ) return true;
		Vector4 d = w.drawingDimensions;
		Vector3 a = transform.InverseTransformPoint( w.transform.TransformPoint( new Vector3( d.x, d.y ) ) );
		Vector3 b = transform.InverseTransformPoint( w.transform.TransformPoint( new Vector3( d.z, d.w ) ) );
		Vector4 clip = finalClipRegion;
		float left = clip.x - clip.z * 0.5f, right = clip.x + clip.z * 0.5f;
		float bottom = clip.y - clip.w * 0.5f, top = clip.y + clip.w * 0.5f;
		return Mathf.Max( a.x, b.x ) >= left && Mathf.Min( a.x, b.x ) <= right
			&& Mathf.Max( a.y, b.y ) >= bottom && Mathf.Min( a.y, b.y ) <= top;
	}

	/// <summary>
	/// Anchors tie a panel's edges to other objects; they are set in scene data, which this stand-in does not hold,
	/// so a panel here has no anchor to re-read or follow.
	/// </summary>
	public void ResetAnchors() { }

	public void UpdateAnchors() { }
}
