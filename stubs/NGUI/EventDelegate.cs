// Stand-in for NGUI's EventDelegate: a call kept in a list (a button's onClick, a tween's onFinished…). It calls
// either a callback, or a method of a MonoBehaviour found by name, with the values of its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>A value that the call passes: the object, or the value of the object's field or property of that name (a
	/// button's click bound to its object's name).</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public Parameter() { }

		public Parameter( UnityEngine.Object obj, string field ) { this.obj = obj; this.field = field; }

		public object value
		{
			get
			{
				if( obj == null || string.IsNullOrEmpty( this.field ) ) return obj;
				PropertyInfo property = obj.GetType().GetProperty( this.field );
				return property != null ? property.GetValue( obj, null ) : obj.GetType().GetField( this.field ).GetValue( obj );
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;

	/// <summary>Removed from its list after it runs once.</summary>
	public bool oneShot = false;

	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }

	public EventDelegate( Callback call ) { Set( call ); }

	public EventDelegate( MonoBehaviour target, string methodName ) { Set( target, methodName ); }

	public MonoBehaviour target { get { return mTarget; } }

	public string methodName { get { return mMethodName; } }

	/// <summary>The values that the target's method takes, one a parameter of it.</summary>
	public Parameter[] parameters
	{
		get
		{
			if( mParameters == null && mTarget != null ) {
				MethodInfo method = Method( -1 );
				mParameters = new Parameter[method == null ? 0 : method.GetParameters().Length];
			}
			return mParameters;
		}
	}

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
		mParameters = null;
	}

	// The target's method of that name (with that many parameters; -1: any).
	MethodInfo Method( int count )
	{
		for( Type t = mTarget.GetType(); t != null; t = t.BaseType ) {
			foreach( MethodInfo m in t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
				if( m.Name == mMethodName && ( count < 0 || m.GetParameters().Length == count ) ) return m;
			}
		}
		return null;
	}

	/// <summary>Calls the callback or the target's method; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if( mCachedCallback != null ) {
			mCachedCallback();
			return true;
		}
		if( mTarget == null || string.IsNullOrEmpty( mMethodName ) ) return false;
		int count = mParameters == null ? 0 : mParameters.Length;
		MethodInfo method = Method( count );
		if( method == null ) {
			Debug.LogError( "Could not find method '" + mMethodName + "' on " + mTarget.GetType() );
			return false;
		}
		if( count > 0 ) {
			try {
				method.Invoke( mTarget, Array.ConvertAll( mParameters, p => p == null ? null : p.value ) );
			} catch( TargetInvocationException e ) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
			}
			return true;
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
