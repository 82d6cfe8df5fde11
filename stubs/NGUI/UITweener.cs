// Stand-in for NGUI's UITweener: the base of the Tween* components. Each Update moves its factor from 0 to 1 over
// duration (after delay, on scaled time or on real time), shapes it by method and applies it (OnUpdate). A tween of
// style Once then disables itself and runs onFinished, and sends callWhenFinished to eventReceiver.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>The tween whose onFinished list is running.</summary>
	public static UITweener current;

	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[System.NonSerialized] public GameObject eventReceiver;
	public string callWhenFinished;

	bool mStarted = false;
	float mStartTime = 0f;
	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;

	public float amountPerDelta
	{
		get
		{
			if( mDuration != duration ) {
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs( duration > 0f ? 1f / duration : 1000f ) * ( mAmountPerDelta < 0f ? -1f : 1f );
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01( value ); } }

	protected virtual void Start() { Update(); }

	protected void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? RealTime.time : Time.time;

		if( !mStarted ) {
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if( time < mStartTime ) return;

		mFactor += duration == 0f ? 1f : amountPerDelta * delta;

		if( style == Style.Loop ) {
			if( mFactor > 1f ) mFactor -= Mathf.Floor( mFactor );
		} else if( style == Style.PingPong ) {
			if( mFactor > 1f ) {
				mFactor = 1f - ( mFactor - Mathf.Floor( mFactor ) );
				mAmountPerDelta = -mAmountPerDelta;
			} else if( mFactor < 0f ) {
				mFactor = -mFactor;
				mFactor -= Mathf.Floor( mFactor );
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if( style == Style.Once && ( duration == 0f || mFactor > 1f || mFactor < 0f ) ) {
			mFactor = Mathf.Clamp01( mFactor );
			Sample( mFactor, true );
			enabled = false;
			if( current == null ) {
				current = this;
				try {
					// 実行中に足されたものは次回に回す
					List<EventDelegate> list = onFinished;
					onFinished = new List<EventDelegate>();
					EventDelegate.Execute( list );
					foreach( EventDelegate d in list ) {
						if( d != null && !d.oneShot && !onFinished.Contains( d ) ) onFinished.Insert( 0, d );
					}
					if( eventReceiver != null && !string.IsNullOrEmpty( callWhenFinished ) ) {
						eventReceiver.SendMessage( callWhenFinished, this, SendMessageOptions.DontRequireReceiver );
					}
				} finally {
					current = null;
				}
			}
		} else {
			Sample( mFactor, false );
		}
	}

	protected virtual void OnDisable() { mStarted = false; }

	public void SetOnFinished( EventDelegate.Callback del ) { EventDelegate.Set( onFinished, del ); }

	public void AddOnFinished( EventDelegate.Callback del ) { EventDelegate.Add( onFinished, del ); }

	/// <summary>Applies the tween at that factor, shaped by method.</summary>
	public void Sample( float factor, bool isFinished )
	{
		float val = Mathf.Clamp01( factor );
		const float pi2 = Mathf.PI * 2f;
		switch( method ) {
		case Method.EaseIn: val = 1f - Mathf.Sin( 0.5f * Mathf.PI * ( 1f - val ) ); break;
		case Method.EaseOut: val = Mathf.Sin( 0.5f * Mathf.PI * val ); break;
		case Method.EaseInOut: val = val - Mathf.Sin( val * pi2 ) / pi2; break;
		case Method.BounceIn: val = BounceLogic( val ); break;
		case Method.BounceOut: val = 1f - BounceLogic( 1f - val ); break;
		}
		OnUpdate( val, isFinished );
	}

	static float BounceLogic( float val )
	{
		if( val < 0.363636f ) return 7.5685f * val * val;
		if( val < 0.727272f ) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
		if( val < 0.909090f ) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
	}

	/// <summary>Plays towards 1 (forward) or towards 0.</summary>
	public void Play( bool forward )
	{
		mAmountPerDelta = Mathf.Abs( amountPerDelta );
		if( !forward ) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	public void PlayForward() { Play( true ); }

	public void PlayReverse() { Play( false ); }

	/// <summary>Goes back to the start of the direction it plays in.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample( mFactor, false );
	}

	protected abstract void OnUpdate( float factor, bool isFinished );

	/// <summary>The tween of type T on the object (added if missing), set to play once over duration from now.</summary>
	public static T Begin<T>( GameObject go, float duration ) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if( comp == null ) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs( comp.amountPerDelta );
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}
