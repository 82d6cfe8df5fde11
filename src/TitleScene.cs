/*
 * Title scene. Start registers it as the scene manager's current scene, runs the shared scene
 * start, and sends a launch tracking event one frame later. SetTopScreen stores the requested
 * screen number and starts a coroutine that waits until player save data has loaded before
 * creating, enabling and initializing that menu. SetScreen maps a screen number to a hierarchy
 * parent and a prefab and stores the new menu under the full number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// タイトルシーンクラス
/// </summary>
public class TitleScene : BaseScene
{
    // =========================================================================
    // Constants
    // =========================================================================

    // =========================================================================
    // Define
    // =========================================================================
    #region Define

	#endregion

	// =========================================================================
	// Variable
	// =========================================================================
	#region Variable

	/// <summary>Scene内のScreenPrefab配列</summary>
	private int m_TempScreenNo;
	/// <summary>
	/// SetScreen indexes this by screenNo % 100, and GetMenuList returns the same list.
	/// </summary>
	public List<BaseMenu> m_ScreenTitlePrefabList = new List<BaseMenu>();

	#endregion

	// =========================================================================
	// Function
	// =========================================================================
	#region Function

	/// <summary>
	/// Start イベント
	/// </summary>
	private void Start()
	{
		SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.Instance;

		//メニューシーンを設定する
		sceneManager.SetCurrentScene( this );

		//共通のスタート
		BaseSceneStart();
		StartCoroutine(SendLaunch());
	}
	
	private IEnumerator SendLaunch()
	{
		// Yielding one frame moves the launch event past Start.
		yield return null;
		SingletonMonoBehaviour<AdjustManager>.Instance.SendToken( AdjustManager.eTrackingPoint.Launch, 0 );
	}

	/// <summary>
	/// Update イベント
	/// </summary>
	private void Update()
	{
		//共通のアップデート
		BaseSceneUpdate();
	}
	
	public override void SetTopScreen( int screenNo )
	{
		m_TempScreenNo = screenNo;

		StartCoroutine(Loadended());		
	}

	private IEnumerator Loadended()
	{
		while(true)
		{
			// The coroutine polls once per frame until the save data is loaded, then builds the
			// menu and exits.
			if ( SingletonMonoBehaviour<PlayerManager>.Instance.IsSaveLoaded )
			{
				// A screen number of 0 is replaced by 1000, which SetScreen maps to hierarchy 0
				// and prefab 0.
				if (m_TempScreenNo == 0)
				{
					m_TempScreenNo = 1000;
				}

				m_CurrentMenu = SetScreen( m_TempScreenNo );
				m_CurrentMenu.gameObject.SetActive( true );
				m_CurrentMenu.InitializeEnable();			
				
				break;
			}
			yield return null;
		}
	}
	
	// 共通クラスが生成に必要な親及び名前、生成Prefabを返す処理
	protected override BaseMenu SetScreen( int screenNo )
	{
		// Worked example: 1203 gives offset 203, hierarchy 2 and prefab 3. The thousands digit is
		// dropped, so 1203 and 2203 use the same parent and prefab.
		int offsetNo = screenNo % 1000;
		int hierarchyIndex = offsetNo / 100;
		int screenIndex = offsetNo % 100; // メニューケースこっちの計算のがあってる

		BaseMenu menu = CreateScreen( m_HierarchyAddList[hierarchyIndex], m_ScreenTitlePrefabList[screenIndex] );
		// The menu is stored under the full screen number, not the reduced offset.
		m_LoadedMenuDict.Add( screenNo, menu );
		return menu;
	}

	public override List<BaseMenu> GetMenuList()
	{
		return m_ScreenTitlePrefabList;
	}
	    
    #endregion
}
