/*
 * Scene that registers itself with SceneManager on start and builds a top screen from a screen
 * number, pairing a hierarchy parent with a title prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class DownloadScene : BaseScene
{
	public List<BaseMenu> m_ScreenTitlePrefabList = new List<BaseMenu>();


	void Start()
	{
		BaseSceneStart ();

		SceneManager.Instance.SetCurrentScene (this);
	}


	void Update()
	{
		BaseSceneUpdate ();
	}

	public override void SetTopScreen( int screenNo )
	{
		m_CurrentMenu = SetScreen(screenNo);
		m_CurrentMenu.gameObject.SetActive(true);
		m_CurrentMenu.InitializeEnable();
	}

	protected override BaseMenu SetScreen( int screenNo )
	{
		// Only the last three digits count: for example, 1205 gives 205, so topNo is 2 and childNo
		// is 5.
		int hierarchy = screenNo % 1000;
		int topNo = hierarchy / 100;
		int childNo = hierarchy % 100;
		
		var menu = CreateScreen(m_HierarchyAddList[topNo], m_ScreenTitlePrefabList[childNo]);
		
		// The menu is stored under the full screenNo, not the reduced value.
		m_LoadedMenuDict.Add(screenNo, menu);
		
		return menu;
	}

	public override List<BaseMenu> GetMenuList()
	{
		List<BaseMenu> list = new List<BaseMenu>();

		list.AddRange(m_ScreenTitlePrefabList);

		return list;
	}
}
