/*
 * Scene entry point that registers itself with the scene manager and builds menu screens from
 * encoded screen numbers.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingleBattleScene : BaseScene
{
	public List<BaseMenu> m_ScreenPrefabList = new List<BaseMenu>();

	private void Start()
	{
		BaseSceneStart();
		SingletonMonoBehaviour<SceneManager>.Instance.SetCurrentScene(this);
	}

	private void Update()
	{
		BaseSceneUpdate();
	}

	public override void SetTopScreen(int screenNo)
	{
		if (screenNo == 0)
		{
			// Screen 0 falls back to screen 13000.
			screenNo = 13000;
		}
		m_CurrentMenu = SetScreen(screenNo);
		m_CurrentMenu.gameObject.SetActive(true);
		m_CurrentMenu.InitializeEnable();
	}

	protected override BaseMenu SetScreen(int screenNo)
	{
		// The last three digits pick the parts. For example, 13105 gives 105, which is hierarchy 1
		// and prefab 5. 13000 gives hierarchy 0 and prefab 0.
		int screenNum = screenNo % 1000;
		int hierarchyIndex = screenNum / 100;
		int prefabIndex = screenNum % 100;
		BaseMenu baseMenu = CreateScreen(m_HierarchyAddList[hierarchyIndex], m_ScreenPrefabList[prefabIndex]);
		m_LoadedMenuDict.Add(screenNo, baseMenu);
		return baseMenu;
	}
}
