/*
 * Counts an int from one value to another over a duration and reports each frame's value through
 * either a plain or an indexed callback pair. It then reports the final value and calls the end
 * callback. Begin clears both pairs, so each InitAndUpdate call uses only the pair it passes.
 */
using System;
using UnityEngine;

/// <summary>
/// 数値のカウントアップ：開始値から終了値まで時間をかけて数え、毎フレーム値を通知する。
/// Runs while enabled; Pause disables it and Play resumes it.
/// </summary>
public class UpdateLabel : MonoBehaviour
{
	private int m_From;
	private int m_To;
	private float m_Duration;
	private float m_Time;
	private Action<int> m_OnUpdate;
	private Action m_OnEnd;
	private Action<int, int> m_OnUpdateIndex;
	private Action<int> m_OnEndIndex;
	private int m_Index;

	/// <summary>値と時間だけ設定する（止まったまま）</summary>
	public void Init(int val, float duration)
	{
		m_From = val;
		m_To = val;
		m_Duration = duration;
		m_Time = 0f;
		// Callbacks from earlier runs are not cleared here.
		enabled = false;
	}

	public void InitAndUpdate(int from, int to, float duration, Action<int> onUpdate, Action onEnd)
	{
		Begin(from, to, duration);
		m_OnUpdate = onUpdate;
		m_OnEnd = onEnd;
	}

	/// <summary>index is handed back to both callbacks</summary>
	public void InitAndUpdate(int from, int to, float duration, Action<int, int> onUpdate, Action<int> onEnd, int index)
	{
		Begin(from, to, duration);
		m_OnUpdateIndex = onUpdate;
		m_OnEndIndex = onEnd;
		m_Index = index;
	}

	private void Begin(int from, int to, float duration)
	{
		m_From = from;
		m_To = to;
		m_Duration = duration;
		m_Time = 0f;
		m_OnUpdate = null;
		m_OnEnd = null;
		m_OnUpdateIndex = null;
		m_OnEndIndex = null;
		enabled = true;
	}

	public void Pause()
	{
		enabled = false;
	}

	public void Play()
	{
		enabled = true;
	}

	/// <summary>終了値を通知して終わる</summary>
	public void ForceEnd()
	{
		CallUpdate(m_To);
		End();
	}

	/// <summary>値を通知せずに終わる</summary>
	public void ForceEndNoCallUpdate()
	{
		End();
	}

	private void Update()
	{
		m_Time += Time.deltaTime;
		// A zero or negative duration finishes on the first frame and reports only the target
		// value.
		if (m_Duration <= 0f || m_Time >= m_Duration)
		{
			ForceEnd();
			return;
		}
		// The count is linear and truncated. Example: 0 to 100 over 2s reports 25 at 0.5s. A
		// falling count truncates toward the start: 10 to 0 at a quarter of the time gives 10 +
		// (int)(-2.5) = 8.
		CallUpdate(m_From + (int)((m_To - m_From) * (m_Time / m_Duration)));
	}

	private void CallUpdate(int val)
	{
		if (m_OnUpdate != null)
		{
			m_OnUpdate(val);
		}
		if (m_OnUpdateIndex != null)
		{
			m_OnUpdateIndex(val, m_Index);
		}
	}

	private void End()
	{
		enabled = false;
		// The end callbacks are cleared before they run, so each fires once. An end callback can
		// also start a new count with InitAndUpdate without having its callbacks wiped.
		Action onEnd = m_OnEnd;
		Action<int> onEndIndex = m_OnEndIndex;
		m_OnEnd = null;
		m_OnEndIndex = null;
		if (onEnd != null)
		{
			onEnd();
		}
		if (onEndIndex != null)
		{
			onEndIndex(m_Index);
		}
	}
}
