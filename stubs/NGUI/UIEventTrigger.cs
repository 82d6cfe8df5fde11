// Stand-in for NGUI's UIEventTrigger: lists of calls run on the touch events of its object.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	/// <summary>The trigger whose list is running.</summary>
	public static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A click (sent by the touch handling): runs onClick.</summary>
	public void OnClick()
	{
		if( current != null || !isActiveAndEnabled ) return;
		current = this;
		try {
			EventDelegate.Execute( onClick );
		} finally {
			current = null;
		}
	}
}
