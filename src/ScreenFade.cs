/*
 * Drives a fade overlay. Show and Close turn the object on, set closeFlg for the direction, reset
 * the range when needed and animate. ShowToClose only prepares a close, and Run starts it later.
 */
using UnityEngine;

public class ScreenFade : BaseIndicator
{
	public override void Show(int code)
	{

		base.gameObject.SetActive(true);

		closeFlg = false;

		if (this.Value != GetAnimationValue(closeFlg)){
			SetFromTo();
		}

		RunAnimation();
	}

	public override void Close()
	{
		base.gameObject.SetActive(true);
		closeFlg = true;

		if (this.Value != GetAnimationValue(closeFlg)){
			SetFromTo();
		}

		RunAnimation();
	}

	public void ShowToClose()
	{
		base.gameObject.SetActive(true);
		closeFlg = true;

		SetFromTo();
	}

	public void Run()
	{
		RunAnimation();
	}

	/// <summary>
	/// Closing runs from to toward from, and opening runs the other way. A running animation keeps
	/// its current Value, so a fade reverses from wherever it is.
	/// </summary>
	protected override void SetFromTo()
	{
		m_endValue = closeFlg ? from : to;
		this.Value = AnimationRunning ? this.Value : !closeFlg ? from : to;
	}
}
