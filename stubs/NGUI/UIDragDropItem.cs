// Stand-in for NGUI's UIDragDropItem: an item that can be dragged and dropped. On the touch events (press, drag
// start once the press was held pressAndHoldDelay seconds, drag, drag end) it follows the touch and calls
// OnDragDropStart / OnDragDropRelease with the surface under it. With cloneOnDrag a copy made at drag start is dragged
// and the item stays; the copy is gone once let go.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	/// <summary>Seconds the press must be held before a drag may start.</summary>
	public float pressAndHoldDelay = 0f;
	/// <summary>Drags a copy of the item, leaving the item in its place.</summary>
	public bool cloneOnDrag = false;

	[System.NonSerialized] protected float mDragStartTime = 0f;
	[System.NonSerialized] protected bool mPressed = false;
	[System.NonSerialized] protected bool mDragging = false;
	[System.NonSerialized] protected UICamera.MouseOrTouch mTouch;
	[System.NonSerialized] bool mIsCopy = false;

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
		UIDragDropItem item = this;
		if( cloneOnDrag ) {
			item = ((GameObject)Instantiate( gameObject )).GetComponent<UIDragDropItem>();
			item.transform.parent = transform.parent;
			item.cloneOnDrag = false;
			item.mIsCopy = true;
			item.mTouch = mTouch;
			item.mPressed = true;
		}
		mTouch.dragged = item.gameObject;
		item.OnDragDropStart();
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
		if( mIsCopy ) Destroy( gameObject );
	}
}
