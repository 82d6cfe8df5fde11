/*
 * Scene that registers itself with the SceneManager on Start and builds menu screens from prefabs.
 * Each screen number is decoded into a hierarchy parent and a prefab index.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildBattleScene : BaseScene
{
    public List<BaseMenu> m_ScreenPrefabList = new List<BaseMenu>();
    public GuildBattleScene() : base()
    {
    }


    // Use this for initialization
    void Start()
    {
        BaseSceneStart();

        //シーン内スクリーンの設定
        SingletonMonoBehaviour<SceneManager>.Instance.SetCurrentScene(this);
    }
    // Update is called once per frame
    void Update()
    {
        BaseSceneUpdate();
    }
    public override void SetTopScreen(int screenNo)
	{
		// Screen 0 falls back to 5000, which SetScreen decodes to hierarchy 0 and prefab 0.
		if( screenNo == 0 )
		{
			screenNo = 5000;
		}
		m_CurrentMenu = SetScreen( screenNo );
		m_CurrentMenu.gameObject.SetActive( true );
		m_CurrentMenu.InitializeEnable();
	}
    protected override BaseMenu SetScreen(int screenNo)
	{
		// Example: 5123 keeps 123, giving parent m_HierarchyAddList[1] and prefab 23.
		// Dictionary.Add throws if the same screen number is loaded twice.
		int screenNum = screenNo % 1000;
		int heirarchyNum = screenNum / 100;
		int prefabIndex = screenNum % 100;
		Transform parent = m_HierarchyAddList[heirarchyNum];
		BaseMenu result = CreateScreen( parent, m_ScreenPrefabList[ prefabIndex ] );
		m_LoadedMenuDict.Add( screenNo, result );
		return result;
	}
}
