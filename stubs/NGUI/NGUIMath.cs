// Stand-in for NGUI's NGUIMath: the layout math that the scripts call.
using UnityEngine;

public static class NGUIMath
{
	public static Vector2 GetPivotOffset( UIWidget.Pivot pv )
	{
		Vector2 v = Vector2.zero;
		if( pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom ) v.x = 0.5f;
		else if( pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight ) v.x = 1f;
		if( pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right ) v.y = 0.5f;
		else if( pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight ) v.y = 1f;
		return v;
	}

	/// <summary>Bounds of the active widgets under <paramref name="trans"/>, in its local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds( Transform trans )
	{
		return CalculateRelativeWidgetBounds( trans, trans );
	}

	public static Bounds CalculateRelativeWidgetBounds( Transform relativeTo, Transform content )
	{
		Bounds b = new Bounds( Vector3.zero, Vector3.zero );
		bool any = false;
		foreach( UIWidget w in content.GetComponentsInChildren<UIWidget>( false ) ) Encapsulate( ref b, ref any, relativeTo, w );
		return b;
	}

	/// <summary>Grows the bounds (empty while any is false) by the corners of an enabled widget, in relativeTo's space.</summary>
	public static void Encapsulate( ref Bounds b, ref bool any, Transform relativeTo, UIWidget w )
	{
		if( !w.enabled ) return;
		Vector4 d = w.drawingDimensions;
		Vector3[] corners = { new Vector3( d.x, d.y ), new Vector3( d.x, d.w ), new Vector3( d.z, d.w ), new Vector3( d.z, d.y ) };
		foreach( Vector3 c in corners ) {
			Vector3 v = relativeTo.InverseTransformPoint( w.transform.TransformPoint( c ) );
			if( any ) {
				b.Encapsulate( v );
			} else {
				b = new Bounds( v, Vector3.zero );
				any = true;
			}
		}
	}
}
