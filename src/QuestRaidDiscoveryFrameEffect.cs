/*
 * Fills the raid boss discovery frame's labels on Start and lets callers toggle the frame and its
 * tap prompt. The boss level and name come from EffectManager's mainMatData, which must be a
 * QuestResultData or the cast throws.
 */
using UnityEngine;

public class QuestRaidDiscoveryFrameEffect : MonoBehaviour
{
    [SerializeField]
    private UILabel m_lblLvNameForward;
    [SerializeField]
    private UILabel m_lblLvNameBack;
    [SerializeField]
    private UILabel m_lblTouchToScreen;
    [SerializeField]
    private GameObject m_objTap;

    void Start()
    {
        SetLabels();
    }

    private void SetLabels()
    {
        object obj = SingletonMonoBehaviour<EffectManager>.Instance.mainMatData;
        QuestResultData data = (QuestResultData)obj;

        OokamiUtil.SetLabelLM(m_lblLvNameForward, string.Format(TextGetter.Get("Quest_RaidMain_Discovery_Find_Boss_Name"), data.m_raidLv, data.m_raidName));
        // The back label receives the same formatted text as the front label.
        OokamiUtil.SetLabelLM(m_lblLvNameBack, string.Format(TextGetter.Get("Quest_RaidMain_Discovery_Find_Boss_Name"), data.m_raidLv, data.m_raidName));
        OokamiUtil.SetLabelLM(m_lblTouchToScreen, TextGetter.Get("Quest_RaidMain_Discovery_TouchToScreen"));
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetTapActive(bool active)
    {
        m_objTap.SetActive(active);
    }
}
