/*
 * Fills one unit's panel labels with its level, stats, cost and passive skill, each written as
 * plain number text.
 */
using UnityEngine;

public class UnitPartyWallList : MonoBehaviour {
	[SerializeField]
	private UISprite			m_icon;
	[SerializeField]
	private UILabel				m_level;

	[SerializeField]
	private UILabel			m_hp;
	[SerializeField]
	private UILabel			m_atk;
	[SerializeField]
	private UILabel			m_def;
	[SerializeField]
	private UILabel			m_int;
	[SerializeField]
	private UILabel			m_cost;

	[SerializeField]
	private UILabel				m_skill;		// スキル
	
	public void Init( UserUnitListData data ){
		m_level.text = data.Level.ToString();

		m_hp.text = data.Hp.ToString();
		m_atk.text = data.Atk.ToString();
		m_def.text = data.Def.ToString();
		// The label field named for intelligence displays the unit's Cure value.
		m_int.text = data.Cure.ToString();
		m_cost.text = data.Cost.ToString();
		// The raw passive skill id is shown, not a skill name.
		m_skill.text = data.PassiveSkillId.ToString();
	}
}
