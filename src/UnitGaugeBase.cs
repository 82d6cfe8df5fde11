/*
 * Draws a unit's overhead HP bar, optional skill bar and ailment icon by scaling sprite widths
 * from the full widths that Initialize records. Initialize must run before anything else. The
 * owner then calls UpdateHpGauge, UpdateSkillGauge and UpdateStatus as values change. Update
 * rotates the icon once per STATUS_ICON_INTERVAL while more than one ailment is listed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニットの頭上ゲージ：HP、スキル、状態異常アイコン
/// </summary>
public class UnitGaugeBase : MonoBehaviour
{
	// 状態異常アイコンの切り替え間隔（秒）
	private const float STATUS_ICON_INTERVAL = 1.0f;

	[SerializeField]
	protected UISprite m_sprHpGauge;
	[SerializeField]
	protected UISprite m_sprUnitSkillGauge;		// スキルゲージ（スキルを持つユニットのみ）
	[SerializeField]
	protected UISprite m_StatusIcon;

	protected UnitBase m_UnitData;

	/// <summary>
	/// Full widths recorded by Initialize. Every later width is this times a 0–1 rate, so calling
	/// Initialize again after a bar has shrunk would record the shrunk width as full.
	/// </summary>
	private int m_nTmpHpGaugeWidth;
	private int m_nTmpUnitSkillGaugeWidth;
	private bool m_FlagSkillGauge;
	private List<UnitBase.e_KindUnitStatus> m_StatusList = new List<UnitBase.e_KindUnitStatus>();
	private int m_StatusIndex;
	private float m_StatusTime;

	public virtual void Initialize(UnitBase data, bool skillGaugeFlag = false)
	{
		m_UnitData = data;
		m_FlagSkillGauge = skillGaugeFlag;
		// The prefab widths are the full-bar widths.
		m_nTmpHpGaugeWidth = m_sprHpGauge.width;
		m_nTmpUnitSkillGaugeWidth = m_sprUnitSkillGauge.width;
		m_sprUnitSkillGauge.gameObject.SetActive(skillGaugeFlag);
		UpdateHpGauge();
		UpdateSkillGauge();
		ResetStatus();
	}

	public virtual void UpdateSkillGauge()
	{
		// Skips when the bar is hidden or SkillMax is not positive, which also avoids a divide by
		// zero. The bar keeps its last width.
		if (!m_FlagSkillGauge || m_UnitData.SkillMax <= 0f)
		{
			return;
		}
		float rate = Mathf.Clamp01(m_UnitData.SkillRest / m_UnitData.SkillMax);
		m_sprUnitSkillGauge.width = (int)(m_nTmpUnitSkillGaugeWidth * rate);
	}

	/// <summary>HPゲージの更新。HPが0になったら（ボス以外）ゲージを消す</summary>
	public void UpdateHpGauge()
	{
		// Example: a full width of 120 at rate 0.5 gives 60. The cast truncates, so a rate of
		// 0.999 gives 119.
		m_sprHpGauge.width = (int)(m_nTmpHpGaugeWidth * GetHpRate());
		if (IsCheckHpZeroGaugeDispOff() && GetHpRate() <= 0f)
		{
			// Deactivating the whole object also stops Update, so icon rotation halts until the
			// gauge is reactivated, as UnitPrincess.Continue does.
			gameObject.SetActive(false);
		}
	}

	/// <summary>HPの割合からのHP状態（30%以下で危険）</summary>
	public UnitBase.e_KindHpStatus GetKindHpStatus()
	{
		float rate = GetHpRate();
		// Zero HP is tested first so that a dead unit reports None rather than Danger.
		if (rate <= 0f)
		{
			return UnitBase.e_KindHpStatus.None;
		}
		if (rate <= QuestConstants.JUDGE_HP_DANGER)
		{
			return UnitBase.e_KindHpStatus.Danger;
		}
		if (rate <= QuestConstants.JUDGE_HP_SOSO)
		{
			return UnitBase.e_KindHpStatus.Soso;
		}
		return UnitBase.e_KindHpStatus.Good;
	}

	/// <summary>HPが0の時ゲージを消すか</summary>
	protected virtual bool IsCheckHpZeroGaugeDispOff()
	{
		return true;
	}

	/// <summary>かかっている状態異常を表示する（複数なら順に切り替え）</summary>
	public void UpdateStatus(List<UnitBase.StatusAilment> statusList)
	{
		m_StatusList.Clear();
		foreach (UnitBase.StatusAilment status in statusList)
		{
			// None and repeated mainStatus values are dropped, so two ailments with the same
			// mainStatus show one icon.
			if (status.mainStatus != UnitBase.e_KindUnitStatus.None && !m_StatusList.Contains(status.mainStatus))
			{
				m_StatusList.Add(status.mainStatus);
			}
		}
		// The index is kept while it is still in range, so a refresh does not restart the
		// rotation. The timer is not reset either.
		if (m_StatusIndex >= m_StatusList.Count)
		{
			m_StatusIndex = 0;
		}
		ShowStatusIcon();
	}

	/// <summary>状態異常アイコンの切り替えを最初からにする</summary>
	public void ResetStatus()
	{
		m_StatusIndex = 0;
		m_StatusTime = 0f;
		ShowStatusIcon();
	}

	void Update()
	{
		if (m_StatusList.Count <= 1)
		{
			return;
		}
		m_StatusTime += Time.deltaTime;
		if (m_StatusTime >= STATUS_ICON_INTERVAL)
		{
			m_StatusTime = 0f;
			m_StatusIndex = (m_StatusIndex + 1) % m_StatusList.Count;
			ShowStatusIcon();
		}
	}

	private void ShowStatusIcon()
	{
		bool active = m_StatusList.Count > 0;
		m_StatusIcon.gameObject.SetActive(active);
		if (active)
		{
			// The enum value is padded to two digits, so a value of 7 selects
			// "quest_icon_status07".
			m_StatusIcon.spriteName = string.Format("quest_icon_status{0:00}", (int)m_StatusList[m_StatusIndex]);
		}
	}

	/// <summary>残りHPの割合。HpRest is the damage taken, out of GetHp().</summary>
	private float GetHpRate()
	{
		float hp = m_UnitData.GetHp();
		if (hp <= 0f)
		{
			return 0f;
		}
		// Example: GetHp 200 and HpRest 50 give 0.75. An HpRest above 200 clamps to 0.
		return Mathf.Clamp01((hp - m_UnitData.HpRest) / hp);
	}
}
