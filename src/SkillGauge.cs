/*
 * Shows one leader-skill gauge as a sprite whose width is a fraction of the width recorded at
 * initialization, plus effect objects indexed by eKindGaugeEffect. Initialize must run first: it
 * records the full width, hides every effect and empties the gauge.
 */
using UnityEngine;

/// <summary>
/// リーダーのスキル一つ分のゲージ（エンブレム）：溜まり具合と、溜まった時のエフェクト
/// </summary>
public class SkillGauge : MonoBehaviour
{
	public enum eKindGaugeEffect
	{
		Leader,		// リーダースキル発動可能
		Max,
	}

	[SerializeField]
	private UISprite m_sprGauge;
	[SerializeField]
	private GameObject[] m_Effects = new GameObject[(int)eKindGaugeEffect.Max];	// eKindGaugeEffect順

	private int m_nTmpGaugeWidth;

	/// <summary>hasSkill: the unit has a leader skill for this gauge; otherwise it stays hidden</summary>
	public void Initialize(UnitBase unit, bool hasSkill)
	{
		m_nTmpGaugeWidth = m_sprGauge.width;
		gameObject.SetActive(hasSkill);
		for (int i = 0; i < m_Effects.Length; i++)
		{
			m_Effects[i].SetActive(false);
		}
		UpdateScale(1f, 0f);
	}

	public void UpdateScale(float max, float rest)
	{
		// A max of zero or less shows an empty gauge; for example, rest 30 of max 120 gives a rate
		// of 0.25, so a 200-pixel gauge becomes 50.
		float rate = (max > 0f) ? Mathf.Clamp01(rest / max) : 0f;
		m_sprGauge.width = (int)(m_nTmpGaugeWidth * rate);
	}

	public bool IsActiveEffect(eKindGaugeEffect kind)
	{
		return m_Effects[(int)kind].activeSelf;
	}

	public void ActiveEffect(eKindGaugeEffect kind, bool active)
	{
		m_Effects[(int)kind].SetActive(active);
	}
}
