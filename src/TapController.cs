/*
 * Tells a tap from a long press. Each frame adds to the time a press has been held; at 0.5 seconds
 * the long-press callback fires once, and the click that follows the release is swallowed instead
 * of reported as a tap.
 */
using UnityEngine;

/// <summary>
/// タップと長押しを見分けて通知する当たり判定
/// 通知の引数は自身（m_Indexで何番目かを見分ける）
/// </summary>
public class TapController : MonoBehaviour
{
	/// <summary>長押しとみなす時間（秒）</summary>
	private const float LONG_TAP_TIME = 0.5f;

	/// <summary>呼び出し側が付ける番号</summary>
	public int m_Index = 0;

	private System.Action<object> m_tapCallback = null;
	private System.Action<object> m_longTapCallback = null;

	private bool m_isPress = false;
	private bool m_isLongTapped = false;
	private float m_pressTime = 0.0f;

	public void SetCallback(System.Action<object> tapCallback, System.Action<object> longTapCallback = null)
	{
		m_tapCallback = tapCallback;
		m_longTapCallback = longTapCallback;
	}

	void Update()
	{
		// Counting stops once the long press has fired, so it fires at most once per press.
		if (!m_isPress || m_isLongTapped)
		{
			return;
		}
		m_pressTime += Time.deltaTime;
		if (m_pressTime >= LONG_TAP_TIME)
		{
			OnLongTap();
		}
	}

	/// <summary>押した・離した</summary>
	public void OnPress(bool isPressed)
	{
		m_isPress = isPressed;
		if (isPressed)
		{
			m_isLongTapped = false;
			m_pressTime = 0.0f;
		}
	}

	/// <summary>タップ（長押しの後の離しはタップにしない）</summary>
	public void OnClick()
	{
		// Clearing the flag here lets the next ordinary tap through.
		if (m_isLongTapped)
		{
			m_isLongTapped = false;
			return;
		}
		if (m_tapCallback != null)
		{
			m_tapCallback(this);
		}
	}

	/// <summary>長押し</summary>
	public void OnLongTap()
	{
		m_isLongTapped = true;
		if (m_longTapCallback != null)
		{
			m_longTapCallback(this);
		}
	}
}
