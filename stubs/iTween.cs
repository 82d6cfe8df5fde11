// Stand-in for the iTween animation library: the calls that the scripts make. Each call adds an iTween component to
// the target; after "delay" it moves position, scale, rotation or a value from where it is to the target over
// "time" seconds of the engine's scaled time, eased by "easetype", looping by "looptype". It sends "onstart",
// "onupdate" (a value tween's current value) and "oncomplete" by SendMessage to their targets (the tweened object
// unless "…target" names another), with "…params" as the message's value. A call of the same kind replaces the running
// one, but the same call again (same arguments) while its twin runs is dropped, as iTween's conflict check does.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeOutCubic, easeOutQuart, easeInOutQuint,
		easeOutExpo, easeOutCirc, linear, spring, easeOutElastic, easeInOutBack,
	}

	public enum LoopType { none, loop, pingPong }

	string mType;    // move, scale, rotate, value, shake
	bool mDisposed;
	string mMethod;  // to, by, add, position, rotation
	Hashtable mArgs;
	float mTime, mDelay, mRunningTime, mPercentage;
	EaseType mEaseType;
	LoopType mLoopType;
	bool mIsLocal, mStarted, mRunning, mReverse;
	Vector3 mFrom, mTo, mApplied;
	object mValueFrom, mValueTo;

	/// <summary>The arguments, given as name, value, name, value…</summary>
	public static Hashtable Hash( params object[] args )
	{
		Hashtable table = new Hashtable( args.Length / 2 );
		if( args.Length % 2 != 0 ) {
			Debug.LogError( "Tween Error: Hash requires an even number of arguments!" );
			return null;
		}
		for( int i = 0; i < args.Length - 1; i += 2 ) table.Add( args[i], args[i + 1] );
		return table;
	}

	public static void MoveTo( GameObject target, Hashtable args ) { Launch( target, args, "move", "to" ); }

	public static void MoveBy( GameObject target, Hashtable args ) { Launch( target, args, "move", "by" ); }

	public static void MoveAdd( GameObject target, Hashtable args ) { Launch( target, args, "move", "add" ); }

	public static void ScaleTo( GameObject target, Hashtable args ) { Launch( target, args, "scale", "to" ); }

	public static void RotateTo( GameObject target, Hashtable args ) { Launch( target, args, "rotate", "to" ); }

	public static void ValueTo( GameObject target, Hashtable args ) { Launch( target, args, "value", "to" ); }

	public static void ShakePosition( GameObject target, Hashtable args ) { Launch( target, args, "shake", "position" ); }

	public static void ShakeRotation( GameObject target, Hashtable args ) { Launch( target, args, "shake", "rotation" ); }

	/// <summary>Readies the object for tweening with a move of nothing.</summary>
	public static void Init( GameObject target ) { MoveBy( target, Hash( "amount", Vector3.zero, "time", 0f ) ); }

	/// <summary>Stops and removes every tween on the object.</summary>
	public static void Stop( GameObject target )
	{
		foreach( iTween item in target.GetComponents<iTween>() ) item.Dispose();
	}

	/// <summary>Stops the tweens on the object whose type (and method) starts with the given name.</summary>
	public static void Stop( GameObject target, string type )
	{
		type = type.ToLower();
		foreach( iTween item in target.GetComponents<iTween>() ) {
			string targetType = ( item.mType + item.mMethod ).ToLower();
			if( targetType.StartsWith( type ) ) item.Dispose();
		}
	}

	static void Launch( GameObject target, Hashtable args, string type, string method )
	{
		// 引数名は大文字小文字を問わず、整数・倍精度の数値は float として扱う (メッセージに渡す …params はそのまま)
		Hashtable clean = new Hashtable( args.Count );
		foreach( DictionaryEntry e in args ) {
			string key = e.Key.ToString().ToLower();
			object v = e.Value;
			// Unlike iTween, which turns every int or double value into a float, including
			// "…params" values, this stub leaves "…params" as given. A SendMessage receiver that
			// takes a float gets an int here when an int was passed.
			if( !key.EndsWith( "params" ) && ( v is int || v is double || v is long || v is short ) ) v = Convert.ToSingle( v );
			clean[key] = v;
		}
		// 同じ種類の動きは新しいものに置き換わる (iTween's conflict check: the same call again, while its twin runs, is dropped)
		foreach( iTween old in target.GetComponents<iTween>() ) {
			if( old.mType != type || old.mDisposed ) continue;
			if( type != "value" && old.mMethod == method && SameArgs( old.mArgs, clean ) ) return;
			old.Dispose();
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Setup( type, method, clean );
	}

	static bool SameArgs( Hashtable a, Hashtable b )
	{
		if( a.Count != b.Count ) return false;
		foreach( DictionaryEntry e in b ) {
			if( (string)e.Key != "id" && ( !a.Contains( e.Key ) || !Equals( a[e.Key], e.Value ) ) ) return false;
		}
		return true;
	}

	void Setup( string type, string method, Hashtable args )
	{
		mType = type;
		mMethod = method;
		mArgs = args;
		// The "speed" argument is ignored in this stub: a tween given only "speed" runs for the
		// default 1 second, whereas iTween derives the duration from the distance and the speed.
		mTime = args.Contains( "time" ) ? (float)args["time"] : 1f;
		mDelay = args.Contains( "delay" ) ? (float)args["delay"] : 0f;
		mEaseType = ParseEnum( args["easetype"], EaseType.easeOutExpo );
		mLoopType = ParseEnum( args["looptype"], LoopType.none );
		mIsLocal = args.Contains( "islocal" ) && (bool)args["islocal"];
		if( type == "shake" ) mEaseType = EaseType.linear;
		mRunning = true;
	}

	static T ParseEnum<T>( object v, T fallback ) where T : struct
	{
		if( v is T ) return (T)v;
		T parsed;
		if( v is string && Enum.TryParse( (string)v, true, out parsed ) ) return parsed;
		return fallback;
	}

	void Update()
	{
		if( !mRunning || mDisposed ) return;
		if( !mStarted ) {
			if( mDelay > 0f ) {
				// Always scaled engine time. The "ignoretimescale" argument that iTween honours is
				// ignored here, so a tween stalls while the time scale is 0.
				mDelay -= Time.deltaTime;
				if( mDelay > 0f ) return;
			}
			TweenStart();
			if( mDisposed ) return;
		}
		if( !mReverse ? mPercentage < 1f : mPercentage > 0f ) {
			Apply( mPercentage );
			mRunningTime += Time.deltaTime;
			mPercentage = mTime > 0f ? mRunningTime / mTime : 1f;
			if( mReverse ) mPercentage = 1f - mPercentage;
		} else {
			TweenComplete();
		}
	}

	void TweenStart()
	{
		mStarted = true;
		GenerateTargets();
		CallBack( "onstart" );
		if( mTime <= 0f ) TweenComplete();
	}

	void TweenComplete()
	{
		mPercentage = mReverse ? 0f : 1f;
		Apply( mPercentage );
		if( mLoopType == LoopType.none ) {
			Dispose();
		} else if( mLoopType == LoopType.loop ) {
			mPercentage = 0f;
			mRunningTime = 0f;
			Apply( 0f );
		} else {
			mReverse = !mReverse;
			mRunningTime = 0f;
		}
		CallBack( "oncomplete" );
	}

	void Dispose()
	{
		mRunning = false;
		mDisposed = true;
		Destroy( this );
	}

	void CallBack( string name )
	{
		string message = mArgs[name] as string;
		if( string.IsNullOrEmpty( message ) ) return;
		GameObject target = mArgs[name + "target"] as GameObject;
		if( target == null ) target = gameObject;
		target.SendMessage( message, mArgs[name + "params"], SendMessageOptions.DontRequireReceiver );
	}

	Vector3 Axes( Vector3 current )
	{
		if( mArgs["x"] is float ) current.x = (float)mArgs["x"];
		if( mArgs["y"] is float ) current.y = (float)mArgs["y"];
		if( mArgs["z"] is float ) current.z = (float)mArgs["z"];
		return current;
	}

	Vector3 Position
	{
		get { return mIsLocal ? transform.localPosition : transform.position; }
		set { if( mIsLocal ) transform.localPosition = value; else transform.position = value; }
	}

	void GenerateTargets()
	{
		switch( mType ) {
		case "move":
			if( mMethod == "to" ) {
				mFrom = Position;
				object pos = mArgs["position"];
				if( pos is Transform ) mTo = mIsLocal ? ( (Transform)pos ).localPosition : ( (Transform)pos ).position;
				else if( pos is Vector3 ) mTo = (Vector3)pos;
				else mTo = Axes( mFrom );
			} else {
				// by / add: 自分の向きに沿って量だけ動かす
				mFrom = Vector3.zero;
				mTo = mArgs["amount"] is Vector3 ? (Vector3)mArgs["amount"] : Axes( Vector3.zero );
				mApplied = Vector3.zero;
			}
			break;
		case "scale":
			mFrom = transform.localScale;
			if( mArgs["scale"] is Transform ) mTo = ( (Transform)mArgs["scale"] ).localScale;
			else if( mArgs["scale"] is Vector3 ) mTo = (Vector3)mArgs["scale"];
			else mTo = Axes( mFrom );
			break;
		case "rotate":
			mFrom = mIsLocal ? transform.localEulerAngles : transform.eulerAngles;
			if( mArgs["rotation"] is Transform ) mTo = ( (Transform)mArgs["rotation"] ).eulerAngles;
			else if( mArgs["rotation"] is Vector3 ) mTo = (Vector3)mArgs["rotation"];
			else mTo = Axes( mFrom );
			// 近い向きに回る
			mTo = new Vector3( mFrom.x + ShortAngle( mFrom.x, mTo.x ), mFrom.y + ShortAngle( mFrom.y, mTo.y ), mFrom.z + ShortAngle( mFrom.z, mTo.z ) );
			break;
		case "shake":
			mFrom = mMethod == "position" ? Position : ( mIsLocal ? transform.localEulerAngles : transform.eulerAngles );
			mTo = mArgs["amount"] is Vector3 ? (Vector3)mArgs["amount"] : Axes( Vector3.zero );
			break;
		case "value":
			mValueFrom = mArgs["from"];
			mValueTo = mArgs["to"];
			break;
		}
	}

	static float ShortAngle( float from, float to )
	{
		float d = ( to - from ) % 360f;
		if( d > 180f ) d -= 360f;
		if( d < -180f ) d += 360f;
		return d;
	}

	void Apply( float percentage )
	{
		// 終わりでは目標の値ちょうどに合わせる
		float f = percentage >= 1f ? 1f : Ease( mEaseType, percentage );
		// Only value tweens send "onupdate" in this stub. Move, scale, rotate and shake tweens
		// never call it, whereas iTween calls "onupdate" with "onupdateparams" on every update of
		// any tween type.
		switch( mType ) {
		case "move":
			if( mMethod == "to" ) {
				Position = LerpUnclamped( mFrom, mTo, f );
			} else {
				Vector3 now = LerpUnclamped( mFrom, mTo, f );
				transform.position += transform.rotation * ( now - mApplied );
				mApplied = now;
			}
			break;
		case "scale":
			transform.localScale = LerpUnclamped( mFrom, mTo, f );
			break;
		case "rotate":
			if( mIsLocal ) transform.localRotation = Quaternion.Euler( LerpUnclamped( mFrom, mTo, f ) );
			else transform.rotation = Quaternion.Euler( LerpUnclamped( mFrom, mTo, f ) );
			break;
		case "shake":
			Vector3 v = mFrom;
			if( percentage < 1f ) {
				// 揺れ幅は終わりに向けて小さくなり、終わると元の位置に戻る
				float diminish = 1f - percentage;
				v += new Vector3( UnityEngine.Random.Range( -mTo.x, mTo.x ), UnityEngine.Random.Range( -mTo.y, mTo.y ), UnityEngine.Random.Range( -mTo.z, mTo.z ) ) * diminish;
			}
			if( mMethod == "position" ) Position = v;
			else if( mIsLocal ) transform.localRotation = Quaternion.Euler( v );
			else transform.rotation = Quaternion.Euler( v );
			break;
		case "value":
			object value = ValueAt( f );
			string message = mArgs["onupdate"] as string;
			if( !string.IsNullOrEmpty( message ) ) {
				GameObject target = mArgs["onupdatetarget"] as GameObject;
				if( target == null ) target = gameObject;
				target.SendMessage( message, value, SendMessageOptions.DontRequireReceiver );
			}
			break;
		}
	}

	object ValueAt( float f )
	{
		if( mValueFrom is float && mValueTo is float ) {
			float a = (float)mValueFrom;
			return a + ( (float)mValueTo - a ) * f;
		}
		if( mValueFrom is Vector3 && mValueTo is Vector3 ) return LerpUnclamped( (Vector3)mValueFrom, (Vector3)mValueTo, f );
		if( mValueFrom is Vector2 && mValueTo is Vector2 ) return (Vector2)LerpUnclamped( (Vector2)mValueFrom, (Vector2)mValueTo, f );
		if( mValueFrom is Color && mValueTo is Color ) {
			Color a = (Color)mValueFrom, b = (Color)mValueTo;
			return new Color( a.r + ( b.r - a.r ) * f, a.g + ( b.g - a.g ) * f, a.b + ( b.b - a.b ) * f, a.a + ( b.a - a.a ) * f );
		}
		// A Rect pair lands here too: this stub logs the error and returns "from" unchanged each
		// frame, while iTween's ValueTo interpolates Rect values.
		Debug.LogError( "iTween Error: ValueTo() only works with float, Vector3, Vector2 or Color values" );
		return mValueFrom;
	}

	static Vector3 LerpUnclamped( Vector3 a, Vector3 b, float t ) { return a + ( b - a ) * t; }

	/// <summary>The eased share (0 at the start, 1 at the end) of the way at time share t.</summary>
	static float Ease( EaseType type, float t )
	{
		switch( type ) {
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutQuad: return -t * ( t - 2f );
		case EaseType.easeInOutQuad:
			t *= 2f;
			if( t < 1f ) return 0.5f * t * t;
			t -= 1f;
			return -0.5f * ( t * ( t - 2f ) - 1f );
		case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
		case EaseType.easeOutQuart: t -= 1f; return -( t * t * t * t - 1f );
		case EaseType.easeInOutQuint:
			t *= 2f;
			if( t < 1f ) return 0.5f * t * t * t * t * t;
			t -= 2f;
			return 0.5f * ( t * t * t * t * t + 2f );
		case EaseType.easeOutExpo: return -Mathf.Pow( 2f, -10f * t ) + 1f;
		case EaseType.easeOutCirc: t -= 1f; return Mathf.Sqrt( 1f - t * t );
		case EaseType.spring:
			t = Mathf.Clamp01( t );
			return ( Mathf.Sin( t * Mathf.PI * ( 0.2f + 2.5f * t * t * t ) ) * Mathf.Pow( 1f - t, 2.2f ) + t ) * ( 1f + ( 1.2f * ( 1f - t ) ) );
		case EaseType.easeOutElastic:
			if( t <= 0f ) return 0f;
			if( t >= 1f ) return 1f;
			const float p = 0.3f;
			return Mathf.Pow( 2f, -10f * t ) * Mathf.Sin( ( t - p / 4f ) * ( 2f * Mathf.PI ) / p ) + 1f;
		case EaseType.easeInOutBack:
			float s = 1.70158f * 1.525f;
			t *= 2f;
			if( t < 1f ) return 0.5f * ( t * t * ( ( s + 1f ) * t - s ) );
			t -= 2f;
			return 0.5f * ( t * t * ( ( s + 1f ) * t + s ) + 2f );
		default: return t;
		}
	}
}
