// Stand-in for NGUI's UIScrollView: content under a clipping panel that scrolls. Scrolling moves the panel's
// object and shifts its clip offset back, so the shown area stays in place while the content moves. Its scroll
// bars show where the shown area lies in the content.
using UnityEngine;

[RequireComponent( typeof( UIPanel ) )]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;

	/// <summary>When set, content that fits in the panel is not dragged.</summary>
	public bool disableDragIfFits = false;

	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	[System.NonSerialized] UIPanel mPanel;
	[System.NonSerialized] bool mIgnoreCallbacks;

	public UIPanel panel
	{
		get
		{
			if( mPanel == null ) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }

	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	/// <summary>Bounds of the content (the widgets under it, not those of its scroll bars) in the panel's space.</summary>
	public Bounds bounds
	{
		get
		{
			Bounds b = new Bounds( Vector3.zero, Vector3.zero );
			bool any = false;
			foreach( UIWidget w in GetComponentsInChildren<UIWidget>( false ) ) {
				if( IsOnBar( w.transform ) ) continue;
				NGUIMath.Encapsulate( ref b, ref any, transform, w );
			}
			return b;
		}
	}

	bool IsOnBar( Transform t )
	{
		for( ; t != null && t != transform; t = t.parent ) {
			if( ( horizontalScrollBar != null && t == horizontalScrollBar.transform ) || ( verticalScrollBar != null && t == verticalScrollBar.transform ) ) return true;
		}
		return false;
	}

	void Start()
	{
		UpdateScrollbars( true );
		if( horizontalScrollBar != null ) EventDelegate.Add( horizontalScrollBar.onChange, OnScrollBar );
		if( verticalScrollBar != null ) EventDelegate.Add( verticalScrollBar.onChange, OnScrollBar );
	}

	/// <summary>A scroll bar's value changed: scrolls to where the bars say.</summary>
	public void OnScrollBar()
	{
		if( mIgnoreCallbacks ) return;
		mIgnoreCallbacks = true;
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
		SetDragAmount( x, y, false );
		mIgnoreCallbacks = false;
	}

	// 表示範囲 (パネルの空間で): x = 左, y = 下, z = 右, w = 上
	Vector4 View()
	{
		UIPanel p = panel;
		Vector4 clip = p != null ? p.finalClipRegion : Vector4.zero;
		Vector2 size = p != null ? p.GetViewSize() : Vector2.zero;
		return new Vector4( clip.x - size.x * 0.5f, clip.y - size.y * 0.5f, clip.x + size.x * 0.5f, clip.y + size.y * 0.5f );
	}

	/// <summary>Sets the scroll bars from the position of the shown area in the content.</summary>
	public void UpdateScrollbars() { UpdateScrollbars( true ); }

	public void UpdateScrollbars( bool recalculateBounds )
	{
		if( mIgnoreCallbacks && recalculateBounds ) return;
		bool ignore = mIgnoreCallbacks;
		mIgnoreCallbacks = true;
		Bounds b = bounds;
		Vector4 view = View();
		if( horizontalScrollBar != null ) {
			float scrollable = b.size.x - ( view.z - view.x );
			horizontalScrollBar.value = scrollable > 0f ? Mathf.Clamp01( ( view.x - b.min.x ) / scrollable ) : 0f;
		}
		if( verticalScrollBar != null ) {
			float scrollable = b.size.y - ( view.w - view.y );
			verticalScrollBar.value = scrollable > 0f ? Mathf.Clamp01( ( b.max.y - view.w ) / scrollable ) : 0f;
		}
		mIgnoreCallbacks = ignore;
	}

	/// <summary>Scrolls so that the shown area lies at x (0 left … 1 right) and y (0 top … 1 bottom) of the content.</summary>
	public void SetDragAmount( float x, float y, bool updateScrollbars )
	{
		Bounds b = bounds;
		Vector4 view = View();
		Vector2 shift = Vector2.zero;
		float scrollX = b.size.x - ( view.z - view.x );
		if( canMoveHorizontally && scrollX > 0f ) shift.x = b.min.x + scrollX * Mathf.Clamp01( x ) - view.x;
		float scrollY = b.size.y - ( view.w - view.y );
		if( canMoveVertically && scrollY > 0f ) shift.y = b.max.y - scrollY * Mathf.Clamp01( y ) - view.w;
		MoveRelative( -shift );
		if( updateScrollbars ) UpdateScrollbars( false );
	}

	/// <summary>Moves the content by the offset, keeping the shown area in place.</summary>
	public void MoveRelative( Vector3 relative )
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if( p != null ) p.clipOffset = new Vector2( p.clipOffset.x - relative.x, p.clipOffset.y - relative.y );
	}

	/// <summary>Scrolls to where the scroll bars say.</summary>
	public void UpdatePosition()
	{
		if( mIgnoreCallbacks ) return;
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
		SetDragAmount( x, y, false );
		UpdateScrollbars( true );
	}

	/// <summary>Scrolls back to the start of the content.</summary>
	public void ResetPosition()
	{
		SetDragAmount( 0f, 0f, false );
		SetDragAmount( 0f, 0f, true );
	}
}
