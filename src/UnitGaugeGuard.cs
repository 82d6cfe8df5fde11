/*
 * Sets up a guard unit's HP gauge background by enemy or friend standing and drives one SkillGauge
 * per array slot, feeding each slot the matching skill's maximum and remaining values; effect
 * state is read and toggled per slot index.
 */
using UnityEngine;

public class UnitGaugeGuard : UnitGaugeBase
{
	[SerializeField]
	private UISprite m_sprBackground;

	[SerializeField]
	private SkillGauge[] m_skillGaugeArray;

	//----------------------------------------------------
	// virtual functions
	//----------------------------------------------------
	public override void Initialize(UnitBase data, bool skillGaugeFlag = false)
	{
        base.Initialize(data, skillGaugeFlag);

		m_sprBackground.spriteName = SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(m_UnitData) ? "enemyHPgauge01" : "unitHPgauge01";

		if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingFriend(data))
		{
			m_StatusIcon.transform.parent.localPosition = new Vector3(67f, 12f, 0f);
		}
		else
		{
			m_StatusIcon.transform.parent.localPosition = new Vector3(67f, 12f, 0f);
		}

		for (int ii = 0; ii < m_skillGaugeArray.Length; ++ii)
		{
			// A slot is flagged when its index is below the leader skill count, so with two leader
			// skills slots 0 and 1 get true.
			m_skillGaugeArray[ii].Initialize(m_UnitData, ii < data.UnitData.Data.GetLeaderSkillsLength());
		}
    }

	public override void UpdateSkillGauge()
	{
		var guard = m_UnitData as UnitGuard;
		if (guard == null)
		{
			return;
		}

		var skills = guard.m_SkillList;
		for (int ii = 0; ii < skills.Count; ++ii)
		{
			var skill = skills[ii];
			// Slots match skills by their position in m_SkillList.
			m_skillGaugeArray[ii].UpdateScale(skill.skillMax, skill.skillRest);
		}

	}

	public bool IsActiveEffect(SkillGauge.eKindGaugeEffect kind, int index)
	{
		return m_skillGaugeArray[index].IsActiveEffect(kind);
	}

	// 指定したインデックスのエンブレムのエフェクトを発動、または消すさせる
	public void ActiveEffect(bool active, int index)
	{
		// Always targets the Leader effect kind.
		m_skillGaugeArray[index].ActiveEffect(SkillGauge.eKindGaugeEffect.Leader, active);
	}
}
