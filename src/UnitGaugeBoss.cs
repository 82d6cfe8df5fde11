/*
 * Scales a skill gauge sprite's width by the unit's remaining-to-maximum skill ratio, tinting it
 * orange when the unit has a skill and gray otherwise; Initialize must run first so the full width
 * is recorded.
 */
using UnityEngine;

public class UnitGaugeBoss : UnitGaugeBase
{
    [SerializeField]
    private UISprite m_sprSkillGauge;

    private int m_nTmpSkillGaugeWidth;

    public override void Initialize(UnitBase data, bool skillGaugeFlag = false)
    {
        base.Initialize(data, false);

        m_nTmpSkillGaugeWidth = m_sprSkillGauge.width;
        UpdateSkillGauge();

        m_sprSkillGauge.color = m_UnitData.IsHaveSkill() ? new Color(1f, 0.28235295f, 0f) : Color.gray;
    }

    public override void UpdateSkillGauge()
    {
        if (m_UnitData.IsHaveSkill())
        {
            float fRateSkillGauge = m_UnitData.SkillRest / m_UnitData.SkillMax;
            if (fRateSkillGauge > 1.0f)
            {
                fRateSkillGauge = 1.0f;
            }
            else if (fRateSkillGauge < 0f)
            {
                fRateSkillGauge = 0f;
            }
            // For example, rest 30 of max 60 gives 0.5, so a recorded width of 200 becomes 100.
            m_sprSkillGauge.width = (int)((float)m_nTmpSkillGaugeWidth * fRateSkillGauge);
        }
    }

	protected override bool IsCheckHpZeroGaugeDispOff(){
		return false;
	}
}
