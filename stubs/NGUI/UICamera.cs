// Stand-in for NGUI's UICamera: the touch handling's state that scripts read (the touch being handled).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One touch: the object it started on, the object under it now, and the object being dragged.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject pressed;
		public GameObject current;
		public GameObject dragged;
	}

	/// <summary>The touch whose events are being sent.</summary>
	public static MouseOrTouch currentTouch = null;
}
