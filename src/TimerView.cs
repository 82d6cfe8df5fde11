using System;
using UnityEngine;

/// <summary>
/// Count-down timer: StartTimer reports the time left every updateInterval seconds (and once at the
/// start) through onUpdate, and calls onFinish once when it reaches zero. Pause stops it.
/// </summary>
public class TimerView : MonoBehaviour
{
	private bool m_isRunning = false;
	private bool m_isPause = false;				// true: ゲームの一時停止(timeScale)に合わせて止まる
	private float m_fRemain = 0f;				// 残り秒数
	private float m_fInterval = 1f;				// 更新間隔
	private float m_fIntervalCount = 0f;
	private Action<TimeSpan> m_onUpdate = null;
	private Action m_onFinish = null;

	public void StartTimer(float seconds, float updateInterval, Action<TimeSpan> onUpdate, Action onFinish, bool isPause = false)
	{
		m_fRemain = Mathf.Max(seconds, 0f);
		m_fInterval = updateInterval;
		m_fIntervalCount = 0f;
		m_onUpdate = onUpdate;
		m_onFinish = onFinish;
		m_isPause = isPause;
		m_isRunning = true;

		if (m_onUpdate != null)
		{
			m_onUpdate(TimeSpan.FromSeconds(m_fRemain));
		}
	}

	public void Pause()
	{
		m_isRunning = false;
	}

	void Update()
	{
		if (!m_isRunning)
		{
			return;
		}

		float delta = m_isPause ? Time.deltaTime : Time.unscaledDeltaTime;
		m_fRemain -= delta;
		if (m_fRemain <= 0f)
		{
			m_fRemain = 0f;
			m_isRunning = false;
			if (m_onFinish != null)
			{
				m_onFinish();
			}
			return;
		}

		m_fIntervalCount += delta;
		if (m_fIntervalCount >= m_fInterval)
		{
			m_fIntervalCount -= m_fInterval;
			if (m_onUpdate != null)
			{
				m_onUpdate(TimeSpan.FromSeconds(m_fRemain));
			}
		}
	}
}
