/*
 * Forwards clicks on a serialized UI trigger to a callback supplied at runtime.
 */
using System;
using UnityEngine;

public class TutorialTapTargetCustom : MonoBehaviour {
		
	[SerializeField] UIEventTrigger m_uiTarget;

	Action m_callback;
	
	public void SetTapCallback(Action callback)
	{
		m_callback = callback;
		EventDelegate.Add(m_uiTarget.onClick,OnClickCallback);
	}
	
		

	public void OnClickCallback() {
		// Clicks before any callback is set do nothing.
		if(m_callback != null) m_callback();
	}
	
	
	
}
