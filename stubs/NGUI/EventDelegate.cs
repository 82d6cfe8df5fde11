// Stand-in for NGUI's EventDelegate: a call kept in a list (a button's onClick, a tween's onFinished…). It calls
// either a callback, or a method (no parameters) of a MonoBehaviour found by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	/// <summary>Removed from its list after it runs once.</summary>
	public bool oneShot = false;

	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }

	public EventDelegate( Callback call ) { Set( call ); }

	public EventDelegate( MonoBehaviour target, string methodName ) { Set( target, methodName ); }

	public MonoBehaviour target { get { return mTarget; } }

	public string methodName { get { return mMethodName; } }

	public bool isValid { get { return mCachedCallback != null || ( mTarget != null && !string.IsNullOrEmpty( mMethodName ) ); } }

	public void Set( Callback call )
	{
		mCachedCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	public void Set( MonoBehaviour target, string methodName )
	{
		mCachedCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>Calls the callback or the target's method; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if( mCachedCallback != null ) {
			mCachedCallback();
			return true;
		}
		if( mTarget == null || string.IsNullOrEmpty( mMethodName ) ) return false;
		MethodInfo method = null;
		for( Type t = mTarget.GetType(); t != null && method == null; t = t.BaseType ) {
			method = t.GetMethod( mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null );
		}
		if( method == null ) {
			Debug.LogError( "Could not find method '" + mMethodName + "' on " + mTarget.GetType() );
			return false;
		}
		mCachedCallback = (Callback)Delegate.CreateDelegate( typeof( Callback ), mTarget, method );
		mCachedCallback();
		return true;
	}

	bool Matches( Callback call )
	{
		if( call == null ) return false;
		if( mCachedCallback != null ) return mCachedCallback.Equals( call );
		return mTarget != null && ReferenceEquals( mTarget, call.Target ) && mMethodName == call.Method.Name;
	}

	/// <summary>Runs every valid delegate of the list, in order; one-shot ones are removed.</summary>
	public static void Execute( List<EventDelegate> list )
	{
		if( list == null ) return;
		for( int i = 0; i < list.Count; ) {
			EventDelegate del = list[i];
			if( del != null && del.isValid ) {
				del.Execute();
				if( i >= list.Count ) break;
				if( list[i] != del ) continue;
				if( del.oneShot ) {
					list.RemoveAt( i );
					continue;
				}
			}
			++i;
		}
	}

	/// <summary>Makes the callback the only one in the list.</summary>
	public static EventDelegate Set( List<EventDelegate> list, Callback callback )
	{
		if( list == null ) return null;
		EventDelegate del = new EventDelegate( callback );
		list.Clear();
		list.Add( del );
		return del;
	}

	public static EventDelegate Add( List<EventDelegate> list, Callback callback ) { return Add( list, callback, false ); }

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add( List<EventDelegate> list, Callback callback, bool oneShot )
	{
		if( list == null ) return null;
		foreach( EventDelegate d in list ) {
			if( d != null && d.Matches( callback ) ) return d;
		}
		EventDelegate del = new EventDelegate( callback );
		del.oneShot = oneShot;
		list.Add( del );
		return del;
	}

	public static bool Remove( List<EventDelegate> list, Callback callback )
	{
		if( list == null ) return false;
		for( int i = 0; i < list.Count; ++i ) {
			if( list[i] != null && list[i].Matches( callback ) ) {
				list.RemoveAt( i );
				return true;
			}
		}
		return false;
	}
}
