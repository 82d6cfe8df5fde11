using UnityEngine;

/// <summary>
/// スキル発動時のカットイン（リーダー・姫・ボス）：スキル名と説明を表示する
/// </summary>
public class QuestSkillCutIn : MonoBehaviour
{
	[SerializeField]
	private UILabel m_SkillName;
	[SerializeField]
	private UILabel m_SkillDesc;

	/// <summary>
	/// 表示内容の更新. Enemy skills show the name only; the leader's and the princess's also
	/// show the description.
	/// </summary>
	public void UpdateInfo(string name, string desc, UnitData.eKindStanding kind)
	{
		m_SkillName.text = name;
		bool showDesc = (kind == UnitData.eKindStanding.Guard || kind == UnitData.eKindStanding.Princess);
		m_SkillDesc.text = showDesc ? desc : string.Empty;
		m_SkillDesc.gameObject.SetActive(showDesc);
	}
}
