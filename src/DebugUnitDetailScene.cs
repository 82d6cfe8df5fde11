/*
 * Debug scene that opens a unit detail menu built from a prefab list and a hierarchy parent, both
 * chosen by digits of the screen number. The created menu is stored under its screen number.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugUnitDetailScene : BaseScene 
{
    public List<BaseMenu> m_ScreenUnitDetailPrefabList = new List<BaseMenu>();

    // Use this for initialization
    void Start()
    {
        BaseSceneStart();
        SingletonMonoBehaviour<SceneManager>.Instance.SetCurrentScene(this);
    }

    // Update is called once per frame
    void Update()
    {
        BaseSceneUpdate();
    }

    public override void SetTopScreen(int screenNo)
    {
        if (0 == screenNo)
        {
            // A screen number of 0 falls back to 2326.
            screenNo = 2326;
        }
        m_CurrentMenu = SetScreen(screenNo);

        m_CurrentMenu.gameObject.SetActive(true);
        m_CurrentMenu.InitializeEnable();
    }

    protected override BaseMenu SetScreen(int screenNo)
    {
        // Worked example for 2326: 2326 % 1000 = 326, so kind = 3 selects hierarchy parent 3 and
        // menu = 26 selects prefab 26. The thousands digit is dropped.
        int tempScreenNo = screenNo % 1000;
        int kind = tempScreenNo / 100;
        int menu = tempScreenNo % 100;
        BaseMenu currentMenu;

        currentMenu = CreateScreen(m_HierarchyAddList[kind], m_ScreenUnitDetailPrefabList[menu]);

        m_LoadedMenuDict.Add(screenNo, currentMenu);
        return currentMenu;

    }

    public override List<BaseMenu> GetMenuList()
    {
        return m_ScreenUnitDetailPrefabList;
    }

}
