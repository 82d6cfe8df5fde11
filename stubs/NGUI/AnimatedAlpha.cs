// Stand-in for NGUI's AnimatedAlpha: an animation writes its alpha field, and it is applied to the
// widget or panel on the same object every frame.
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
	[Range( 0f, 1f )]
	public float alpha = 1f;

	UIWidget mWidget;
	UIPanel mPanel;

	void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		LateUpdate();
	}

	void LateUpdate()
	{
		if( mWidget != null ) mWidget.alpha = alpha;
		if( mPanel != null ) mPanel.alpha = alpha;
	}
}
