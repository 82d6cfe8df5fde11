using UnityEngine;

/// <summary>
/// チュートリアルクエスト画面（チュートリアルバトル）
/// </summary>
public class TutorialQuestMenu : OokamiBaseMenu
{
	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.TutorialQuestMenu);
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

	/// <summary>
	/// チュートリアルバトル勝利後、続きのシナリオ1011（名前登録、終わるとマイページ）へ
	/// </summary>
	public void GotoNextScenario()
	{
		TutorialScenarioMenu.Prepare((int)SceneManager.eScreenState.MyPageMenu, TutorialScenarioMenu.TUTORIAL_1011, QuestStoryMenu.eStoryType.Tutorial);
		SingletonMonoBehaviour<QuestMain>.Instance.CreateEndQuest(SceneManager.eScreenState.TutorialScenarioMenu);
	}

	public void OnClickReturn()
	{
		SingletonMonoBehaviour<QuestMain>.Instance.CreateEndQuest(SceneManager.eScreenState.MyPageMenu);
	}

	public void GotoTitle()
	{
		SingletonMonoBehaviour<QuestMain>.Instance.CreateEndQuest(SceneManager.eScreenState.TitleMainMenu);
	}
}
