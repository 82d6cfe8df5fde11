// Stand-in for NGUI's UIButtonColor: the button part that tints its target widget by state (normal, hover,
// pressed, disabled).
using UnityEngine;

/// <summary>
/// Tints the target's widget for each button state and takes the normal color from the widget on
/// first use; the color changes at once and instant is ignored, unlike NGUI, which tweens it over a
/// duration.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	// 対象は指定がなければ自分自身 (シーンの空の子にはしない)
	[System.NonSerialized] GameObject mTweenTarget;

	public Color hover = new Color( 225f / 255f, 200f / 255f, 150f / 255f, 1f );
	public Color pressed = new Color( 183f / 255f, 163f / 255f, 123f / 255f, 1f );
	public Color disabledColor = Color.gray;

	[System.NonSerialized] protected State mState = State.Normal;
	[System.NonSerialized] protected UIWidget mWidget;
	[System.NonSerialized] Color mDefaultColor;
	[System.NonSerialized] bool mInitDone;

	public GameObject tweenTarget
	{
		get { return mTweenTarget != null ? mTweenTarget : gameObject; }
		set { mTweenTarget = value; mInitDone = false; }
	}

	public State state { get { return mState; } set { SetState( value, false ); } }

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set
		{
			Init();
			mDefaultColor = value;
			if( mState == State.Normal && mWidget != null ) mWidget.color = value;
		}
	}

	protected virtual void OnInit()
	{
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	protected void Init()
	{
		if( mInitDone ) return;
		mInitDone = true;
		OnInit();
	}

	/// <summary>Takes the target widget's present color as the normal color.</summary>
	public void ResetDefaultColor()
	{
		Init();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	public virtual void SetState( State state, bool instant )
	{
		Init();
		mState = state;
		if( mWidget == null ) return;
		switch( state ) {
		case State.Hover: mWidget.color = hover; break;
		case State.Pressed: mWidget.color = pressed; break;
		case State.Disabled: mWidget.color = disabledColor; break;
		default: mWidget.color = mDefaultColor; break;
		}
	}
}
