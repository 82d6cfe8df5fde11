/*
 * Scene for the garden screens: the Unity lifecycle hooks hand off to the base scene, and Start
 * registers this scene with the scene manager. Each screen number is split into a hierarchy slot
 * and a prefab from m_ScreenGardenPrefabList.
 */
using System.Collections.Generic;
using UnityEngine;

public class GardenScene : BaseScene
{
	public List<BaseMenu> m_ScreenGardenPrefabList = new List<BaseMenu>();

	private void Awake()
	{
		BaseSceneAwake();
	}

	private void Start()
	{
		BaseSceneStart();
		SingletonMonoBehaviour<SceneManager>.Instance.SetCurrentScene(this);
	}

	private void Update()
	{
		BaseSceneUpdate();
	}

	private void OnDestroy()
	{
	}

	public override void SetTopScreen(int screenNo = 0)
	{
		if (screenNo == 0) { screenNo = 4200; }

		m_CurrentMenu = SetScreen(screenNo);
		m_CurrentMenu.gameObject.SetActive(true);
		m_CurrentMenu.InitializeEnable();
	}
	protected override BaseMenu SetScreen(int screenNo)
	{
		if (screenNo == 2305) { screenNo = 4218; }

		// Example: 4218 gives screenNum 218, hierarchy index 2 and prefab index 18. The thousands
		// digit is dropped.
		int screenNum = screenNo % 1000;
		int hierarchyIndex = screenNum / 100;
		int prefabIndex = screenNum % 100;
		BaseMenu baseMenu = CreateScreen(m_HierarchyAddList[hierarchyIndex], m_ScreenGardenPrefabList[prefabIndex]);
		// Add throws ArgumentException if this screen number is already in m_LoadedMenuDict.
		m_LoadedMenuDict.Add(screenNo, baseMenu);
		return baseMenu;
	}

	public override List<BaseMenu> GetMenuList()
	{
		List<BaseMenu> list = new List<BaseMenu>();
		// A new list is returned, so a caller can change it without altering the prefab list.
		list.AddRange(m_ScreenGardenPrefabList);
		return list;
	}
}
