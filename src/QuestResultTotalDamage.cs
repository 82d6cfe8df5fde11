/*
 * Counts a label up to a total damage figure and then waits for a tap. StartResultTotalDamage
 * stores the target and the callback, and starts a delayed coroutine that activates the object and
 * its tap collider. Update then increases the shown value every frame until it reaches the total.
 * A tap invokes the callback only after the count has finished, and only once.
 */
using UnityEngine;
using System.Collections;
using System;

public class QuestResultTotalDamage : MonoBehaviour 
{
    private int m_TotalDamage = 0;
    private int m_baseTotalDamage = 0;
    [SerializeField]
    private UILabel m_TotalDamageLabel;
    [SerializeField]
    private GameObject m_TapScreenCollider;

    private bool isStart = false;
    private bool isEnd = false;
    private Action m_Callback;
    private bool isTap = false;

    private HANDLE m_countUpSe;

    private int EFFECT_TIME = 36;

	void Start () 
    {

	}

    void Update () 
    {
        if (!isStart || isEnd)
            return;

        // The step is the total divided by 36, with a minimum of 1. For example, a total of 1000
        // adds 27 per frame and reaches the total in about 38 frames.
        m_baseTotalDamage += Math.Max(1, m_TotalDamage / EFFECT_TIME);

        if(m_baseTotalDamage >= m_TotalDamage)
        {
            m_baseTotalDamage = m_TotalDamage;
            isEnd = true;
        }

        m_TotalDamageLabel.text = string.Format("{0:#,##0}",m_baseTotalDamage);

	}

    //ダメージ数を引数で渡してください
    public void StartResultTotalDamage(int totalDamage,Action callback = null,float delayTime = 0.5f)
    {

        m_TotalDamage = totalDamage;
        m_TotalDamageLabel.text = m_baseTotalDamage.ToString();
        m_Callback = callback;
        // The coroutine runs on OokamiManager rather than on this behaviour, and it is what sets
        // this object active after the delay.
        SingletonMonoBehaviour<OokamiManager>.Instance.StartCoroutine(ResultDamageStart(delayTime));
    }

    private IEnumerator ResultDamageStart(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        this.gameObject.SetActive(true);
        m_TapScreenCollider.SetActive(true);

        isStart = true;
    }

    public void OnClickScreen()
    {
        // Taps are ignored while the count is still running and after the first accepted tap, so
        // the callback runs at most once.
        if(!isEnd)
        {
            return;
        }

        if(isTap)
        {
            return;
        }

        isTap = true;

        if(m_Callback != null)
        {
            m_Callback();
        }
    }
}
