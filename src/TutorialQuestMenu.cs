/*
 * The tutorial battle screen, preloaded under its own screen number.
 */
using UnityEngine;

/// <summary>
/// チュートリアルクエスト画面（チュートリアルバトル）。クエスト画面の一つ（終了時の QuestEnd が QuestMenu として次の画面へ移る）
/// </summary>
public class TutorialQuestMenu : QuestMenu
{
	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.TutorialQuestMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	/// <summary>
	/// チュートリアルバトル勝利後、続きのシナリオ1011（名前登録、終わるとマイページ）へ
	/// </summary>
	public void GotoNextScenario()
	{
		// Prepare runs before CreateEndQuest, so scenario 1011 and the My Page follow-up are set
		// before the quest ends into the scenario screen.
		TutorialScenarioMenu.Prepare((int)SceneManager.eScreenState.MyPageMenu, TutorialScenarioMenu.TUTORIAL_1011, QuestStoryMenu.eStoryType.Tutorial);
		SingletonMonoBehaviour<QuestMain>.Instance.CreateEndQuest(SceneManager.eScreenState.TutorialScenarioMenu);
	}
}
