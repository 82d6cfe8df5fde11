/*
 * Overlay fade. Show and Close pick a start and an end value, and the per-frame update moves Value
 * toward the end at a rate that covers the whole from-to span in duration seconds. Value drives
 * the widget's alpha. Finishing hides the object when closing and runs the finish callback once.
 */
using UnityEngine;

/// <summary>
/// 画面全体に重ねる表示（インジケーター・画面フェード）の基底クラス
/// Value（0〜最大値）を時間で動かし、表示するウィジェットの濃さにする
/// </summary>
public class BaseIndicator : BasePopup
{
	/// <summary>濃さを変えるウィジェット</summary>
	[SerializeField]
	protected UIWidget m_widget = null;

	/// <summary>閉じた値・開いた値</summary>
	protected float from = 0.0f;
	protected float to = 1.0f;
	/// <summary>今のアニメーションの行き先</summary>
	protected float m_endValue = 1.0f;

	private float m_value = 0.0f;
	private System.Action m_finishCallback = null;

	/// <summary>今の値（ウィジェットの濃さ）</summary>
	public float Value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			if (m_widget != null)
			{
				m_widget.alpha = value;
			}
		}
	}

	/// <summary>開く（closeFlg=false）・閉じる（true）ときの行き先の値</summary>
	protected float GetAnimationValue(bool isClose)
	{
		// Called with the close flag for the target and with its negation for the start, so
		// opening runs from→to and closing runs to→from.
		return isClose ? from : to;
	}

	public override void Show(int code)
	{
		this.code = code;
		gameObject.SetActive(true);
		closeFlg = false;
		SetFromTo();
		RunAnimation();
	}

	public override void Close()
	{
		closeFlg = true;
		SetFromTo();
		RunAnimation();
	}

	/// <summary>アニメーションの始まりと行き先を決める</summary>
	protected virtual void SetFromTo()
	{
		m_endValue = GetAnimationValue(closeFlg);
		// Setting through the property sets the widget alpha to the start value at once, before
		// the first Update.
		Value = GetAnimationValue(!closeFlg);
	}

	protected void RunAnimation()
	{
		time = 0.0f;
		AnimationFinish = false;
		AnimationRunning = true;
	}

	/// <summary>開いたときの値</summary>
	public void SetMaxValue(float value)
	{
		to = value;
	}

	/// <summary>アニメーションが終わったときに1回呼ぶ</summary>
	public void SetFinishCallback(System.Action callback)
	{
		m_finishCallback = callback;
	}

	/// <summary>パネルの深さ</summary>
	public void SetPanelDepth(int depth)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = depth;
		}
	}

	/// <summary>アニメーションを行き先まで進めて終える</summary>
	public void FinishAnimation()
	{
		if (!AnimationRunning)
		{
			return;
		}
		Value = m_endValue;
		EndAnimation();
	}

	void Update()
	{
		if (!AnimationRunning)
		{
			return;
		}
		// Example: from 0, to 1, duration 0.5 at 60 fps moves about 0.033 per frame and reaches
		// the end in about 30 frames. A duration of 0 or below jumps straight to the end in one
		// frame.
		float step = (duration <= 0.0f) ? 1.0f : Mathf.Abs(to - from) * Time.deltaTime / duration;
		Value = Mathf.MoveTowards(Value, m_endValue, step);
		if (Value == m_endValue)
		{
			EndAnimation();
		}
	}

	private void EndAnimation()
	{
		AnimationRunning = false;
		AnimationFinish = true;
		if (closeFlg)
		{
			gameObject.SetActive(false);
		}
		// The callback is cleared before it runs, so it fires once. A callback set from inside it
		// is kept for the next animation.
		System.Action callback = m_finishCallback;
		m_finishCallback = null;
		if (callback != null)
		{
			callback();
		}
	}
}
