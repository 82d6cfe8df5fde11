/*
 * Story scene that registers itself with the scene manager and builds each screen from a screen
 * number split into hierarchy and prefab indices. A static story BGM id is set by PrepareBgm or
 * PlayBgm and played whenever a screen is created.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryScene : BaseScene
{
	private static eBgmId m_playingBgnId = eBgmId.Bgm_Story_Bgm;
	public static eBgmId PlayingBgm
	{
		get { return m_playingBgnId; }
		private set { m_playingBgnId = value; }
	}

	public List<BaseMenu> m_ScreenStoryPrefabList = new List<BaseMenu>();

	void Start ()
	{
		BaseSceneStart();

		// シーンの状態を伝える
		SingletonMonoBehaviour<SceneManager>.Instance.SetCurrentScene(this);
	}
	
	void Update ()
	{
		BaseSceneUpdate();
	}

	public override void SetTopScreen (int screenNo)
	{
		if (screenNo == 0)
		{
			// Zero falls back to 8000, which maps to hierarchy index 0 and prefab index 0.
			screenNo = 8000;
		}
		m_CurrentMenu = SetScreen (screenNo);
		m_CurrentMenu.gameObject.SetActive (true);

		// 初期化
		m_CurrentMenu.InitializeEnable ();
	}

	protected override BaseMenu SetScreen (int screenNo)
	{
		// Only the last three digits matter: for 8105, sn is 105, so the hierarchy index is 1 and
		// the prefab index is 5.
		int sn = screenNo % 1000;
		int hierarchyIndex = sn/100;
		int prefabIndex = sn % 100;
		BaseMenu menu = CreateScreen (m_HierarchyAddList [hierarchyIndex],  m_ScreenStoryPrefabList [prefabIndex]);
		m_LoadedMenuDict.Add (screenNo, menu);

		OokamiSoundManager.LoadAndPlayBgm(PlayingBgm);

		return menu;
	}
	
	public static void PrepareBgm(int id)
	{
		// Ids outside 0 to 29 fall back to the default story BGM.
		if (id >= 30 || id <= -1)
		{
			PlayingBgm = eBgmId.Bgm_Story_Bgm;
		}
		else
		{
			PlayingBgm = ScenarioEditor.GetStoryBgmId(id);
		}
	}

	public static void PlayBgm(eBgmId id)
	{
		// The BGM only switches and reloads when the id differs from the current one.
		if (PlayingBgm != id)
		{
			PlayingBgm = id;
			OokamiSoundManager.LoadAndPlayBgm(id);
		}
	}
	
	public override List<BaseMenu> GetMenuList()
	{
		var list = new List<BaseMenu>();
		list.AddRange(m_ScreenStoryPrefabList);

		return list;
	}
}
