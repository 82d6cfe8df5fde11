/*
 * Maps a tutorial index to one of four steps, fills the title and quest-count labels, then marks
 * each step icon as current, passed or upcoming.
 */
using UnityEngine;

public class TutorialStepManager : MonoBehaviour {
	[SerializeField] TutorialStep[] m_TutorialSteps;
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_QuestCountLabel;
	
	public void UpdateStep(int tutorialIndex){
		
		m_TitleLabel.text = TextGetter.Get("Format_TutorialStep_Title");
		int stepNum = GetStep(tutorialIndex);
		
		m_QuestCountLabel.text = string.Format(TextGetter.Get("Format_TutorialStep_Message"),GetQuestCnt(stepNum));
		
		foreach(var item in m_TutorialSteps){
			
			if(stepNum == item.MyNumber){
				item.UpdateIcons(true,false);
			}
			else if(stepNum > item.MyNumber){
				item.UpdateIcons(false,true);
			}
			else{
				item.UpdateIcons(false,false);
			}
		}
		
	}
	
	int GetStep(int index)
	{
		// Index 6 or less is step 1, 7-8 step 2, 9-13 step 3 and 14 up step 4; index 10 gives step
		// 3.
		if(index <= 6) return 1;
		else if(index < 9) return 2;
		else if(index < 14) return 3;
		return 4;
	}
	
	int GetQuestCnt(int step)
	{
		switch(step){
		case 1 : return 3;
		case 2 : return 3;
		case 3 : return 2;
		case 4 : return 1;
		}
		// Steps outside 1-4 fall back to 3 quests.
		return 3;
	}
}
