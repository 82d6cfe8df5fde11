// Stand-in for NGUI's UIButton: a button that, when clicked while enabled, runs its onClick list
// (EventDelegate.Execute), and shows the sprite that belongs to its state.
using System.Collections.Generic;
using UnityEngine;

// ボタンは当たり判定 (BoxCollider) で触れられる: シーンのボタンが持つそれを、ここでは追加時に付ける
[RequireComponent( typeof( BoxCollider ) )]
public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick list is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	[SerializeField] string mHoverSprite;
	[SerializeField] string mPressedSprite;
	[SerializeField] string mDisabledSprite;

	[System.NonSerialized] UISprite mSprite;

	public string normalSprite
	{
		get { Init(); return mNormalSprite; }
		set { Init(); mNormalSprite = value; if( mState == State.Normal ) SetSprite( value ); }
	}

	public string hoverSprite { get { return mHoverSprite; } set { mHoverSprite = value; if( mState == State.Hover ) SetSprite( value ); } }

	public string pressedSprite { get { return mPressedSprite; } set { mPressedSprite = value; if( mState == State.Pressed ) SetSprite( value ); } }

	public string disabledSprite { get { return mDisabledSprite; } set { mDisabledSprite = value; if( mState == State.Disabled ) SetSprite( value ); } }

	/// <summary>
	/// Whether the button takes clicks: it is enabled and its collider too. Setting it turns the collider (or, without
	/// one, the button) on or off and shows the normal or the disabled state.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if( !enabled ) return false;
			Collider col = collider;
			return col == null || col.enabled;
		}
		set
		{
			if( isEnabled == value ) return;
			Collider col = collider;
			if( col != null ) {
				col.enabled = value;
			} else {
				enabled = value;
			}
			SetState( value ? State.Normal : State.Disabled, false );
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if( mSprite != null && string.IsNullOrEmpty( mNormalSprite ) ) mNormalSprite = mSprite.spriteName;
	}

	public override void SetState( State state, bool instant )
	{
		base.SetState( state, instant );
		switch( state ) {
		case State.Hover: SetSprite( mHoverSprite ); break;
		case State.Pressed: SetSprite( mPressedSprite ); break;
		case State.Disabled: SetSprite( mDisabledSprite ); break;
		default: SetSprite( mNormalSprite ); break;
		}
	}

	void SetSprite( string sp )
	{
		if( mSprite != null && !string.IsNullOrEmpty( sp ) ) mSprite.spriteName = sp;
	}

	/// <summary>A click (sent by the touch handling): runs onClick when the button is enabled.</summary>
	public virtual void OnClick()
	{
		if( current != null || !isEnabled ) return;
		current = this;
		try {
			EventDelegate.Execute( onClick );
		} finally {
			current = null;
		}
	}
}
