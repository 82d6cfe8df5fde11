// Stand-in for NGUI's UIEventListener: a component that passes the touch events of its object to delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate( GameObject go );

	public VoidDelegate onClick;

	/// <summary>A click (sent by the touch handling): calls onClick with this object.</summary>
	public void OnClick()
	{
		if( onClick != null ) onClick( gameObject );
	}

	/// <summary>The listener of that object, added if it has none.</summary>
	public static UIEventListener Get( GameObject go )
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if( listener == null ) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
