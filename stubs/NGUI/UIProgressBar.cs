// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 shown by its foreground widget (the part of its sprite that is drawn),
// with onChange run when the value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	/// <summary>The bar whose onChange list is running.</summary>
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>Steps the value snaps to (0 or 1: none).</summary>
	public int numberOfSteps = 0;

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get
		{
			if( numberOfSteps > 1 ) return Mathf.Round( mValue * ( numberOfSteps - 1 ) ) / ( numberOfSteps - 1 );
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01( value );
			if( before != this.value ) {
				ForceUpdate();
				if( current == null ) {
					current = this;
					try {
						EventDelegate.Execute( onChange );
					} finally {
						current = null;
					}
				}
			}
		}
	}

	/// <summary>Alpha of the bar's widgets.</summary>
	public float alpha
	{
		get
		{
			UIWidget w = foregroundWidget != null ? foregroundWidget : GetComponent<UIWidget>();
			return w != null ? w.alpha : 1f;
		}
		set
		{
			foreach( UIWidget w in GetComponentsInChildren<UIWidget>( true ) ) w.alpha = value;
		}
	}

	/// <summary>Shows the value on the foreground sprite: the part of it that is drawn.</summary>
	public virtual void ForceUpdate()
	{
		UISprite sprite = foregroundWidget as UISprite;
		if( sprite != null ) sprite.fillAmount = value;
	}
}
