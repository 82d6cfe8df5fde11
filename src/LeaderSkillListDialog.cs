/*
 * Builds a popup listing leader skills from a List passed as exParam, creating one row per entry
 * and growing the window to fit the rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderSkillListDialog : SubDialog {
	
	[SerializeField] private LeaderSkillListItem m_prefab = null;
	[SerializeField] private Transform parent = null;
	[SerializeField] private DecorationUI duiRoot = null;
	[SerializeField] private UILabel lblBtn=null;

	public override void Init (BaseDialog.stDialogEntity param) 
	{
		OokamiUtil.SetLabelOutlineM(lblBtn, TextGetter.Get("OK"), UtilColor.White, UtilColor.GreenOutLine);
		int winSize = 180;
		List<MasterLeaderSkill.MasterLeaderSkillData> leaderList = (List<MasterLeaderSkill.MasterLeaderSkillData>)param.exParam;
		// Walks the list backwards: with three entries, index 2 sits at Y 0, index 1 at one row
		// height and index 0 at two; the window starts at 180 and grows by each row's height.
		for(int i = leaderList.Count ; i > 0 ; i--)
		{
			LeaderSkillListItem item = Instantiate(m_prefab) as LeaderSkillListItem;
			item.Init(leaderList[i-1]);
			item.transform.AttachParent(parent);
			item.transform.SetPosY(item.Height*(leaderList.Count-i));
			winSize+= item.Height;
		}
		window.height = winSize;
		duiRoot.Rebuilding();
	}
	
	//--------------------------
	// ボタン
	//--------------------------
	public void OnClickClose()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}

}
