// Stand-in for NGUI's UIDragDropItem: an item that can be dragged and dropped. On the touch events (press, drag
// start, drag, drag end) it follows the touch and calls OnDragDropStart / OnDragDropRelease with the surface under it.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	[System.NonSerialized] protected bool mPressed = false;
	[System.NonSerialized] protected bool mDragging = false;
	[System.NonSerialized] protected UICamera.MouseOrTouch mTouch;

	protected virtual void OnPress( bool isPressed )
	{
		mPressed = isPressed;
		if( isPressed ) mTouch = UICamera.currentTouch;
	}

	protected virtual void OnDragStart()
	{
		if( !enabled || mTouch == null || mTouch != UICamera.currentTouch ) return;
		mTouch.dragged = gameObject;
		OnDragDropStart();
	}

	protected virtual void OnDrag( Vector2 delta )
	{
		if( mDragging && enabled ) transform.localPosition += (Vector3)delta;
	}

	protected virtual void OnDragEnd()
	{
		if( !mDragging ) return;
		OnDragDropRelease( mTouch != null ? mTouch.current : null );
	}

	/// <summary>The drag begins.</summary>
	protected virtual void OnDragDropStart()
	{
		mDragging = true;
	}

	/// <summary>The item is let go over the surface (null: over nothing).</summary>
	protected virtual void OnDragDropRelease( GameObject surface )
	{
		mDragging = false;
		mPressed = false;
		mTouch = null;
	}
}
