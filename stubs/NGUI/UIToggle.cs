// Stand-in for NGUI's UIToggle: an on/off switch that keeps its state and runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>The toggle whose onChange list is running.</summary>
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mValue = false;

	public bool value
	{
		get { return mValue; }
		set
		{
			if( mValue == value ) return;
			mValue = value;
			if( current != null ) return;
			current = this;
			try {
				EventDelegate.Execute( onChange );
			} finally {
				current = null;
			}
		}
	}

	/// <summary>A click (sent by the touch handling): flips the state.</summary>
	public void OnClick()
	{
		if( enabled ) value = !value;
	}
}
