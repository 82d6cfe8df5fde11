// Stand-in for NGUI's UICenterOnClick: a click on the object centers the scroll view on it.
using UnityEngine;

public class UICenterOnClick : MonoBehaviour
{
	/// <summary>A click (sent by the touch handling).</summary>
	public void OnClick()
	{
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>( gameObject );
		if( center != null && center.enabled ) center.CenterOn( transform );
	}
}
