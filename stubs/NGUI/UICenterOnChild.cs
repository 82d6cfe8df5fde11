// Stand-in for NGUI's UICenterOnChild: scrolls the scroll view above it so that one of its children sits at the
// center of the panel's shown area, and tells onCenter which one.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback( GameObject centeredObject );

	public float springStrength = 8f;

	public OnCenterCallback onCenter;

	[System.NonSerialized] GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	/// <summary>Centers on the active child nearest to the center of the shown area.</summary>
	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>( gameObject );
		if( sv == null || sv.panel == null ) return;
		Vector3 center = PanelCenter( sv.panel );
		Transform closest = null;
		float min = float.MaxValue;
		for( int i = 0; i < transform.childCount; ++i ) {
			Transform t = transform.GetChild( i );
			if( !t.gameObject.activeInHierarchy ) continue;
			float d = ( sv.panel.transform.InverseTransformPoint( t.position ) - center ).sqrMagnitude;
			if( d < min ) {
				min = d;
				closest = t;
			}
		}
		if( closest != null ) CenterOn( closest );
	}

	static Vector3 PanelCenter( UIPanel panel )
	{
		Vector4 clip = panel.finalClipRegion;
		return new Vector3( clip.x, clip.y, 0f );
	}

	/// <summary>Scrolls so that the target sits at the center of the shown area.</summary>
	public void CenterOn( Transform target )
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>( gameObject );
		if( sv == null || sv.panel == null || target == null ) return;
		mCenteredObject = target.gameObject;
		Vector3 offset = sv.panel.transform.InverseTransformPoint( target.position ) - PanelCenter( sv.panel );
		if( !sv.canMoveHorizontally ) offset.x = 0f;
		if( !sv.canMoveVertically ) offset.y = 0f;
		offset.z = 0f;
		sv.MoveRelative( -offset );
		if( onCenter != null ) onCenter( mCenteredObject );
	}
}
