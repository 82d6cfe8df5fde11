/*
 * Scene for the tutorial battle. Start runs the base setup and registers the scene with
 * SceneManager, Update forwards to the base update, and screens are built from the prefab list by
 * splitting the screen number.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアルクエストシーン（チュートリアルバトル）
/// </summary>
public class TutorialQuestScene : BaseScene
{
	public List<BaseMenu> m_ScreenTutorialQuestPrefabList = new List<BaseMenu>();

	void Start()
	{
		BaseSceneStart();

		// シーンの状態を伝える
		SingletonMonoBehaviour<SceneManager>.Instance.SetCurrentScene(this);
	}

	void Update()
	{
		BaseSceneUpdate();
	}

	public override void SetTopScreen(int screenNo)
	{
		// 0 selects the default screen 10000 (TutorialQuestMenu).
		if (screenNo == 0)
		{
			screenNo = (int)SceneManager.eScreenState.TutorialQuestMenu;
		}
		m_CurrentMenu = SetScreen(screenNo);
		m_CurrentMenu.gameObject.SetActive(true);
		m_CurrentMenu.InitializeEnable();
	}

	protected override BaseMenu SetScreen(int screenNo)
	{
		// 10000 gives hierarchy index 0 and prefab index 0. The thousands digit is dropped.
		int sn = screenNo % 1000;
		// Example: 10105 gives sn 105, which takes hierarchy entry 1 and prefab 5.
		BaseMenu menu = CreateScreen(m_HierarchyAddList[sn / 100], m_ScreenTutorialQuestPrefabList[sn % 100]);
		// Dictionary.Add throws if the same screen number is built twice.
		m_LoadedMenuDict.Add(screenNo, menu);
		return menu;
	}

	public override List<BaseMenu> GetMenuList()
	{
		var list = new List<BaseMenu>();
		list.AddRange(m_ScreenTutorialQuestPrefabList);
		return list;
	}
}
