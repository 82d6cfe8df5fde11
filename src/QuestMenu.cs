/*
 * Quest menu screen that registers itself for preloading, runs the base menu lifecycle, and sends
 * each exit button through QuestMain.CreateEndQuest with the screen to show next.
 */
using UnityEngine;

public class QuestMenu : OokamiBaseMenu
{
	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.QuestMenu);
		// Must follow SetScreenNo, because it adds the screen number that call has just set.
		m_PreLoadList.Add(m_ScreenNo);
	}

	private void Start()
	{
		BaseMenuStart();
	}

	private void Update()
	{
		CheckSelfDelete();
	}

	private void OnDisable()
	{
	}

	public void OnClickReturn()
	{
		SingletonMonoBehaviour<QuestMain>.Instance.CreateEndQuest(SceneManager.eScreenState.MyPageMenu);
	}

	public void GotoTitle()
	{
		SingletonMonoBehaviour<QuestMain>.Instance.CreateEndQuest(SceneManager.eScreenState.TitleMainMenu);
	}

	public void GotoResult()
	{
		// The story screen is chosen only when the quest has an epilogue and Prepare succeeds;
		// otherwise the score result screen follows.
		if (SingletonMonoBehaviour<QuestMain>.Instance.DataQuest.IsEpilogue && StoryScenarioMenu.Prepare(2706, SingletonMonoBehaviour<QuestMain>.Instance.DataQuest.EpilogueId, QuestStoryMenu.eStoryType.Epilogue))
		{
			SingletonMonoBehaviour<QuestMain>.Instance.CreateEndQuest(SceneManager.eScreenState.StoryMenu);
		}
		else
		{
			SingletonMonoBehaviour<QuestMain>.Instance.CreateEndQuest(SceneManager.eScreenState.QuestResultScoreMenu);
		}
	}

	public void GotoRaidMain()
	{
		SingletonMonoBehaviour<QuestMain>.Instance.CreateEndQuest(SceneManager.eScreenState.QuestRaidMainMenu);
	}

	public void MoveScene(SceneManager.eScreenState screen)
	{
		ScreenTransitions(screen, true, false);
	}
}
