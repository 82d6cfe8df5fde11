/*
 * Runs one shared timer that produces a pulsing 0-to-1 value and a step counter, read through
 * ResultValue. Update advances the timer only after Reset(true): the value rises for half of
 * m_changeSec, holds during a m_sleepTime pause, falls, and starts again when the step index
 * changes. Reset restarts the timer and sets whether it runs.
 */
using UnityEngine;

public class UpdateIconLabelManager : SingletonMonoBehaviour<UpdateIconLabelManager>
{
    private float m_frate; //フレーム管理
    [SerializeField]
    private float m_tmpSleepTime; //ウエイトを入れる時間
    [SerializeField]
    private float m_currentAnimetion;
    private int m_index = 0;
    private int m_previous = 0;

    private float m_changeSec = 0.6f; //形を変更する時間
    private float m_sleepTime = 1.5f;
    private bool m_runnable = false;
    private bool m_sleep = false;
    private bool m_fadeOut = false;
    // Update is called once per frame
    void Update()
    {
       if (m_runnable == true)  {
            float pTime = TimeManager.deltaTime;
            // During the pause m_frate stops too, so the pause adds m_sleepTime to each cycle.
            if (m_sleep == true)
            {
                m_tmpSleepTime += pTime;
                if (m_tmpSleepTime > m_sleepTime)
                {
                    m_tmpSleepTime = 0;
                    m_sleep = false;
                }
                else
                {
                    return;
                }
            }

            if (!m_fadeOut)
            {
                m_currentAnimetion += pTime;
            }
            else
            {
                m_currentAnimetion -= pTime;
            }

            m_frate += pTime;
            // With m_changeSec 0.6, the index goes up each time m_frate passes a multiple of 0.6.
            // The value rises over 0 to 0.3, pauses for 1.5 s, falls over 0.3 to 0.6, and then
            // restarts, which makes about 2.1 s of real time per cycle.
            m_index = (int)(m_frate / (m_changeSec));
            if (m_index != m_previous)
            {
                m_previous = m_index;
                m_currentAnimetion = 0;
                m_fadeOut = false;

            }
            else if (m_currentAnimetion >= (m_changeSec / 2))
            {
                m_sleep = true;
                m_fadeOut = true;
            }
        }
    }

    /// <summary>
    /// Leaves m_sleep and m_tmpSleepTime as they are, so a pause already in progress carries on.
    /// </summary>
    public void Reset(bool runnable=true)
    {
        m_frate = 0;
        m_currentAnimetion = 0;
        m_fadeOut = false;
        m_runnable = runnable;
    }
    public float ResultValue(out int index)
    {
        index = m_index;
        // Dividing by half of m_changeSec maps the timer onto 0 to 1; for example, 0.15 s into the
        // rise gives 0.5.
        return m_currentAnimetion / (m_changeSec/2);
    }
    void OnDestroy()
    {
        // Only clears the shared instance when it is this object, so destroying a duplicate leaves
        // the live instance in place.
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }
}
