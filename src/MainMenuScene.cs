/*
 * Runs the main menu scene: it creates screen prefabs by screen number, creates the header and
 * footer beside the first screen, and loads the my page stage and its effect. A screen number
 * picks a prefab list by its hundreds digit and an index by its last two digits, and each loaded
 * screen is recorded in m_LoadedMenuDict under its number. Stage and effect loads run as
 * coroutines that release the previous resource first, and OnDestroy releases both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メインメニューシーン（2000番台の画面）
/// 画面プレハブは画面番号の百の位ごとのリストに、下2桁の順で並ぶ。
/// マイページの3D表示（カメラ・ライト・ステージ・ステージエフェクト）も持つ。
/// </summary>
public class MainMenuScene : BaseScene
{
	#region 画面プレハブ
	public List<BaseMenu> m_ScreenHeaderPrefabList = new List<BaseMenu>();	// 20xx ヘッダー
	public List<BaseMenu> m_ScreenFooterPrefabList = new List<BaseMenu>();	// 21xx フッター
	public List<BaseMenu> m_ScreenMyPagePrefabList = new List<BaseMenu>();	// 22xx マイページ
	public List<BaseMenu> m_ScreenUnitPrefabList = new List<BaseMenu>();	// 23xx ユニット
	public List<BaseMenu> m_ScreenGachaPrefabList = new List<BaseMenu>();	// 24xx ガチャ
	public List<BaseMenu> m_ScreenShopPrefabList = new List<BaseMenu>();	// 25xx ショップ
	public List<BaseMenu> m_ScreenOtherPrefabList = new List<BaseMenu>();	// 26xx その他
	public List<BaseMenu> m_ScreenQuestPrefabList = new List<BaseMenu>();	// 27xx クエスト
	public List<BaseMenu> m_ScreenGuildPrefabList = new List<BaseMenu>();	// 28xx ギルド
	public List<BaseMenu> m_ScreenDepotPrefabList = new List<BaseMenu>();	// 29xx 倉庫
	#endregion

	#region マイページの3D表示
	public Camera m_3DObjectCamera;		// ユニット用
	public Camera m_3DStageCamera;		// ステージ用
	/// <summary>カメラの基準Z座標（ズームはこの値からの倍率）</summary>
	public float m_objectCameraPosZ;
	public float m_stageCameraPosZ;

	[SerializeField]
	private Light m_MainLight = null;
	[SerializeField]
	private Light m_StageLight = null;
	[SerializeField]
	private Transform m_StageObjectRoot = null;

	private ResourceObj m_StageResource = null;			// 読み込んだステージ
	private ResourceObj m_StageEffectResource = null;	// 読み込んだステージエフェクト
	private GameObject m_StageEffect = null;			// 生成したステージエフェクト
	#endregion

	private void Awake()
	{
		BaseSceneAwake();
		// Read in Awake, before any screen can move the cameras, so these hold the scene's
		// starting positions.
		m_objectCameraPosZ = m_3DObjectCamera.transform.position.z;
		m_stageCameraPosZ = m_3DStageCamera.transform.position.z;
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
		ReleaseMyPageEffect();
		ReleaseMyPageStage();
	}

	/// <summary>
	/// 0 はマイページ（2200）
	/// </summary>
	public override void SetTopScreen(int screenNo)
	{
		if (screenNo == 0) { screenNo = (int)SceneManager.eScreenState.MyPageMenu; }

		// ヘッダー（2000）・フッター（2100）はどの画面にも出るので最初の画面と一緒に生成する
		m_Header = SetScreen((int)SceneManager.eScreenState.MainMenuHeaderMenu) as HeaderView;
		m_Footer = SetScreen((int)SceneManager.eScreenState.MainMenuFooterMenu) as FooterView;
		// The requested screen is created after the header and footer; only it is activated and
		// initialized here.
		m_CurrentMenu = SetScreen(screenNo);
		m_CurrentMenu.gameObject.SetActive(true);
		m_CurrentMenu.InitializeEnable();
	}

	/// <summary>
	/// 百の位で階層とプレハブのリスト、下2桁でリスト内の番号を選ぶ（例: 2305 → ユニットの5番）
	/// </summary>
	protected override BaseMenu SetScreen(int screenNo)
	{
		// 2000 gives num 0, hierarchy 0 and index 0, the first header prefab; 2812 gives hierarchy
		// 8, the guild list, at index 12. The parent comes from m_HierarchyAddList at the same
		// hierarchy.
		int num = screenNo % 1000;
		BaseMenu menu = CreateScreen(m_HierarchyAddList[num / 100], GetPrefabList(num / 100)[num % 100]);
		m_LoadedMenuDict.Add(screenNo, menu);
		return menu;
	}

	public override List<BaseMenu> GetMenuList()
	{
		List<BaseMenu> list = new List<BaseMenu>();
		// Walks hierarchies 0 to 9; 9 falls to the default case, so the depot list is included
		// once.
		for (int i = 0; i < 10; i++)
		{
			list.AddRange(GetPrefabList(i));
		}
		return list;
	}

	private List<BaseMenu> GetPrefabList(int hierarchy)
	{
		switch (hierarchy)
		{
		case 0: return m_ScreenHeaderPrefabList;
		case 1: return m_ScreenFooterPrefabList;
		case 2: return m_ScreenMyPagePrefabList;
		case 3: return m_ScreenUnitPrefabList;
		case 4: return m_ScreenGachaPrefabList;
		case 5: return m_ScreenShopPrefabList;
		case 6: return m_ScreenOtherPrefabList;
		case 7: return m_ScreenQuestPrefabList;
		case 8: return m_ScreenGuildPrefabList;
		// Any hierarchy above 8, not only 9, returns the depot list.
		default: return m_ScreenDepotPrefabList;
		}
	}

	public Light GetMainLight()
	{
		return m_MainLight;
	}

	public Light GetStageLight()
	{
		return m_StageLight;
	}

	public Transform GetStageObjectRoot()
	{
		return m_StageObjectRoot;
	}

	/// <summary>
	/// ダウンロード済みのステージを読み込んで生成する。失敗時は null を渡す
	/// </summary>
	public IEnumerator LoadMypageStage(string stageName, Action<GameObject> callback)
	{
		// The previous stage resource is released before the new request, so only one stage
		// resource is held at a time.
		ReleaseMyPageStage();
		List<ResourceObj> result = null;
		List<ResourceRequestData> request = new List<ResourceRequestData>();
		request.Add(ResourceModel.MakeMypageStageRequestData(0, stageName));
		// Waits for ResourceManager.LoadFormWWW; its callback stores the result list for the
		// checks below.
		yield return StartCoroutine(ResourceManager.LoadFormWWW(request, (list) => { result = list; }));

		GameObject obj = null;
		// An empty or failed result, or a first asset that is not a GameObject, leaves obj null,
		// and the callback still runs with that null.
		if (result != null && result.Count > 0 && !result[0].IsError())
		{
			m_StageResource = result[0];
			GameObject prefab = m_StageResource.GetRes(0) as GameObject;
			if (prefab != null)
			{
				obj = Instantiate(prefab) as GameObject;
				obj.transform.SetParent(m_StageObjectRoot);
			}
		}
		if (callback != null)
		{
			callback(obj);
		}
	}

	public void ReleaseMyPageStage()
	{
		if (m_StageResource != null)
		{
			m_StageResource.Release();
			m_StageResource = null;
		}
	}

	/// <summary>
	/// ステージエフェクトを読み込んでステージの下に生成する（前のエフェクトは破棄）
	/// </summary>
	public IEnumerator LoadMypageStageEffect(string effectName)
	{
		// Destroys the previous effect object and releases its resource before loading, so a new
		// call replaces the old effect; unlike the stage load, no callback reports the result.
		ReleaseMyPageEffect();
		List<ResourceObj> result = null;
		List<ResourceRequestData> request = new List<ResourceRequestData>();
		request.Add(ResourceModel.MakeMypageStageEffectRequestData(0, effectName));
		yield return StartCoroutine(ResourceManager.LoadFormWWW(request, (list) => { result = list; }));

		if (result != null && result.Count > 0 && !result[0].IsError())
		{
			m_StageEffectResource = result[0];
			GameObject prefab = m_StageEffectResource.GetRes(0) as GameObject;
			if (prefab != null)
			{
				m_StageEffect = Instantiate(prefab) as GameObject;
				m_StageEffect.transform.SetParent(m_StageObjectRoot);
			}
		}
	}

	public void ReleaseMyPageEffect()
	{
		if (m_StageEffect != null)
		{
			// The object made from the resource is destroyed before the resource itself is
			// released.
			Destroy(m_StageEffect);
			m_StageEffect = null;
		}
		if (m_StageEffectResource != null)
		{
			m_StageEffectResource.Release();
			m_StageEffectResource = null;
		}
	}
}
