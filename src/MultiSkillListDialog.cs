/*
 * Skill detail popup driven by a List<int> exParam holding skill type, id and level, in that
 * order. Init fills the name, description, icon and OK label for any type, then adds text that
 * depends on the type. Abilities hide the shot-count label and shift its layout, while leader
 * skills show a shot cost computed from master data. Other types get only the common values.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiSkillListDialog : SubDialog {

	[SerializeField] private GameObject m_objSkillTypeShotLayout = null;

	[SerializeField] private UISprite m_sprSkillIcon = null;
	[SerializeField] private UILabel m_lblSkillName = null;
	[SerializeField] private UILabel m_lblSkillNeedShot = null;
	[SerializeField] private UILabel m_lblSkillDesc = null;
	[SerializeField] private UILabel m_lblSkillType = null;

	public override void Init (BaseDialog.stDialogEntity param) 
	{
		// A list with fewer than three entries throws when it is indexed below.
		List<int> exParam = param.exParam as List<int>;

		int type = exParam[0];
		int id = exParam[1];
		int lv = exParam[2];

		string name = MasterCore.GetSkillName(type, id);
		string desc = MasterCore.GetSkillDesc(type, id , lv);
		SetCommonValue(name, desc , type);

		switch (type) {
		case (int)OokamiConst.eSkillTypeCd.Ability: 
			SetUpAbility(id, lv);
			break;

		case (int)OokamiConst.eSkillTypeCd.LeaderSkill: 
			SetUpLeaderSkill(id, lv);
			break;
		}

	}

	private void SetUpAbility(int id , int lv){ 
		// Passes the literal 1, not an eSkillTypeCd value, so the branch taken depends on which enum
		// member equals 1.
		SetLayout(1);	
		OokamiUtil.SetLabelS (m_lblSkillType, TextGetter.Get ("CoreDetailAbility"));
	}

	private void SetUpLeaderSkill(int id , int lv){ 
		MasterLeaderSkill.MasterLeaderSkillData leader = MasterLeaderSkill.Get(id.ToString());
		// Each level above 1 lowers the cost by subtract_shot_count: need 10, subtract 2, level 3
		// gives 10 - 2*2 = 6; level 1 gives the full need_shot_count.
		int cost = leader.need_shot_count - (leader.subtract_shot_count * (lv-1));
		OokamiUtil.SetLabelS (m_lblSkillNeedShot,string.Format (TextGetter.Get ("Format_SkillShotCnt"), cost));
		OokamiUtil.SetLabelS (m_lblSkillType, TextGetter.Get ("CoreDetailLeaderSkill"));
	}

	private void SetCommonValue (string name , string desc , int type){
		OokamiUtil.SetLabelL (m_lblSkillName, name);
		OokamiUtil.SetLabelM (m_lblSkillDesc, desc);
		OokamiUtil.SetLabelM (lbCenter, TextGetter.Get ("OK"));

		// The icon is shifted left by half the name label's width, which is read after the name
		// text has been set.
		m_sprSkillIcon.transform.SetPosX(-m_lblSkillName.width/2);
		MasterCore.ChangeSkillIcon(m_sprSkillIcon,type);
	}



	private void SetLayout(int type){
		switch (type) {
		case (int)OokamiConst.eSkillTypeCd.Ability: 
			m_objSkillTypeShotLayout.transform.SetPosX(0f);
			m_lblSkillNeedShot.enabled = false;
			break;

		case (int)OokamiConst.eSkillTypeCd.LeaderSkill: 
		
			break;

		case (int)OokamiConst.eSkillTypeCd.Arcana: 

			break;
		}
	}


	//--------------------------
	// ボタン
	//--------------------------
	public void OnClickClose()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}

}
