/*
 * Tells a press apart from a hold: OnPress starts or ends a press, and Update adds
 * TimeManager.deltaTime to the held time until it reaches 0.5 s, then fires the long tap once. A
 * release after that fires no tap.
 */
using UnityEngine;

/// <summary>
/// 押して離すとタップ、押し続けると長押しを通知するボタン（引数は自身）。
/// 押している間は GetIsTap が true を返す。
/// </summary>
public class LongTapButton : MonoBehaviour
{
	private const float LONG_TAP_TIME = 0.5f;	// 長押しと判定するまでの秒数

	private System.Action<object> m_tapFunc = null;
	private System.Action<object> m_longTapFunc = null;

	private bool m_isTap = false;
	private bool m_isLongTap = false;
	private float m_pressTime = 0.0f;

	public void SetTapAction(System.Action<object> tapFunc, System.Action<object> longTapFunc)
	{
		m_tapFunc = tapFunc;
		m_longTapFunc = longTapFunc;
	}

	/// <summary>押している最中か</summary>
	public bool GetIsTap()
	{
		return m_isTap;
	}

	public void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			m_isTap = true;
			m_isLongTap = false;
			m_pressTime = 0.0f;
			return;
		}
		// 長押しにならずに離した時だけタップ
		bool wasTap = m_isTap && !m_isLongTap;
		m_isTap = false;
		if (wasTap && m_tapFunc != null)
		{
			m_tapFunc(this);
		}
	}

	void Update()
	{
		if (!m_isTap || m_isLongTap)
		{
			return;
		}
		m_pressTime += TimeManager.deltaTime;
		if (m_pressTime >= LONG_TAP_TIME)
		{
			m_isLongTap = true;
			if (m_longTapFunc != null)
			{
				m_longTapFunc(this);
			}
		}
	}
}
