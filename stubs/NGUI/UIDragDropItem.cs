// Stand-in for NGUI's UIDragDropItem: an item that can be dragged and dropped. On the touch events (press, drag
// start once the press was held pressAndHoldDelay seconds, drag, drag end) it follows the touch and calls
// OnDragDropStart / OnDragDropRelease with the surface under it.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	/// <summary>Seconds the press must be held before a drag may start.</summary>
	public float pressAndHoldDelay = 0f;

	[System.NonSerialized] protected float mDragStartTime = 0f;
	[System.NonSerialized] protected bool mPressed = false;
	[System.NonSerialized] protected bool mDragging = false;
	[System.NonSerialized] protected UICamera.MouseOrTouch mTouch;

	protected virtual void OnPress( bool isPressed )
	{
		mPressed = isPressed;
		if( isPressed ) {
			mTouch = UICamera.currentTouch;
			mDragStartTime = RealTime.time + pressAndHoldDelay;
		}
	}

	protected virtual void OnDragStart()
	{
		if( !enabled || mTouch == null || mTouch != UICamera.currentTouch || RealTime.time < mDragStartTime ) return;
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
