/*
 * One row of the leader skill list: Init fills the title and description labels from the skill
 * data, and Height reports the background widget's height, which the list uses to stack rows.
 */
using UnityEngine;

public class LeaderSkillListItem : MonoBehaviour {

	[SerializeField] private UILabel m_lblTitle=null;
	[SerializeField] private UILabel m_lblDesc=null;
	[SerializeField] private UIWidget m_wgBackground=null;

	public int	Height	{ get { return m_wgBackground.height; } }

	public void Init(MasterLeaderSkill.MasterLeaderSkillData leader)
	{
 		OokamiUtil.SetLabelL ( m_lblTitle, leader.leader_skill_name, UtilColor.YellowFont);
		OokamiUtil.SetLabelS (m_lblDesc, leader.leader_skill_desc, UtilColor.White);
	}
}
