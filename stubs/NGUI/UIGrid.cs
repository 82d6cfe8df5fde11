// Stand-in for NGUI's UIGrid: lays its children out in cells, in order (by name when sorted alphabetically),
// on Start, on Reposition, and in the next Update after repositionNow is set.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public bool repositionNow = false;

	/// <summary>The children that the grid lays out, in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for( int i = 0; i < transform.childCount; ++i ) {
			Transform t = transform.GetChild( i );
			if( !hideInactive || t.gameObject.activeSelf ) list.Add( t );
		}
		if( sorting == Sorting.Alphabetic ) {
			list.Sort( ( a, b ) => string.CompareOrdinal( a.name, b.name ) );
		} else if( sorting == Sorting.Horizontal ) {
			list.Sort( ( a, b ) => a.localPosition.x.CompareTo( b.localPosition.x ) );
		} else if( sorting == Sorting.Vertical ) {
			list.Sort( ( a, b ) => b.localPosition.y.CompareTo( a.localPosition.y ) );
		}
		return list;
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if( repositionNow ) Reposition();
	}

	/// <summary>Puts each child in its cell: along the arrangement, a new line after maxPerLine cells.</summary>
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0;
		foreach( Transform t in list ) {
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3( cellWidth * x, -cellHeight * y, z )
				: new Vector3( cellWidth * y, -cellHeight * x, z );
			if( ++x >= maxPerLine && maxPerLine > 0 ) {
				x = 0;
				++y;
			}
		}
	}
}
