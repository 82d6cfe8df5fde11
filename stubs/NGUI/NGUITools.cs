// Stand-in for NGUI's NGUITools: helpers for adding children, finding parents and destroying objects.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of the prefab (or a new empty object) made a child of parent, on its layer, at the origin.</summary>
	public static GameObject AddChild( GameObject parent, GameObject prefab )
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate( prefab ) : new GameObject();
		if( go != null && parent != null ) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The first component of type T on the object or above it.</summary>
	public static T FindInParents<T>( GameObject go ) where T : Component
	{
		if( go == null ) return null;
		return FindInParents<T>( go.transform );
	}

	public static T FindInParents<T>( Transform trans ) where T : Component
	{
		for( Transform t = trans; t != null; t = t.parent ) {
			T comp = t.GetComponent<T>();
			if( comp != null ) return comp;
		}
		return null;
	}

	/// <summary>Takes the object out of its parent at once and destroys it at the end of the frame.</summary>
	public static void Destroy( Object obj )
	{
		if( obj == null ) return;
		GameObject go = obj as GameObject;
		if( go != null ) go.transform.parent = null;
		Object.Destroy( obj );
	}
}
