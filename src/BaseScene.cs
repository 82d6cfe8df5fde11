/*
 * Holds a scene's screens: it creates screen prefabs under parents chosen from the screen number
 * and keeps them in a dictionary keyed by that number. Each transition runs as a coroutine that
 * waits, in order, for the new screen's pre-actions, the old screen's ScreenOut and the new
 * screen's ScreenIn. The scene tracks the visible area in native pixels and in game units, and
 * refreshes both when the window size changes. It also caches sub-menu atlases by name. BaseMenu
 * reads IsTransitionAnimation and GetCurrentMenu to decide whether to delete itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// シーンの基底クラス
/// 画面（BaseMenu）の生成・保持・切り替えと、画面サイズの情報を持つ
/// </summary>
public class BaseScene : MonoBehaviour
{
	#region Variable
	/// <summary>画面を生成する親（画面番号の百の位で選ぶ）</summary>
	public List<Transform> m_HierarchyAddList = new List<Transform>();

	public Camera m_MainCamera;
	public Camera m_EffectCamera;
	public Camera m_BackgroundCamera;
	public Camera m_EffectCamera2D;

	/// <summary>エフェクトの基準場所</summary>
	public GameObject m_EffectAdd;
	public GameObject m_UIEffectAdd;

	/// <summary>ヘッダー・フッター（無いシーンではnull。設定しなければ読み込んだ画面から探す）</summary>
	[System.NonSerialized]
	public HeaderView m_Header;
	[System.NonSerialized]
	public FooterView m_Footer;

	/// <summary>サブメニューの標準アトラス</summary>
	public UIAtlas m_DefaultSubMenuAtlas;

	/// <summary>画面の表示範囲（ゲーム座標） x:左 y:上 z:右 w:下</summary>
	public Vector4 m_ScreenPos;
	/// <summary>画面の表示範囲（ネイティブ解像度）</summary>
	public Vector4 m_NativeScreenPos;

	/// <summary>表示中の画面</summary>
	protected BaseMenu m_CurrentMenu = null;
	/// <summary>読み込み済みの画面（画面番号→画面）</summary>
	protected Dictionary<int, BaseMenu> m_LoadedMenuDict = new Dictionary<int, BaseMenu>();

	private bool m_isTransitionAnimation = false;
	private Dictionary<string, UIAtlas> m_SubMenuAtlasDict = new Dictionary<string, UIAtlas>();
	#endregion

	#region Scene common
	protected void BaseSceneAwake()
	{
		SetScreenPos();
	}

	protected void BaseSceneStart()
	{
		SetScreenPos();
	}

	protected void BaseSceneUpdate()
	{
		// 画面サイズが変わった場合に追従する
		if (m_NativeScreenPos.y != Screen.height / 2.0f || m_NativeScreenPos.z != Screen.width / 2.0f)
		{
			SetScreenPos();
		}
	}

	private void SetScreenPos()
	{
		float width = Screen.width / 2.0f;
		float height = Screen.height / 2.0f;
		m_NativeScreenPos = new Vector4(-width, height, width, -height);

		float gameWidth = Configuration.WIDTH / 2.0f;
		// The game width is fixed by Configuration.WIDTH, while the height comes from the screen
		// through DisplayToGame, so only the vertical range follows the device.
		float gameHeight = Configuration.DisplayToGame(Screen.height) / 2.0f;
		m_ScreenPos = new Vector4(-gameWidth, gameHeight, gameWidth, -gameHeight);
	}

	/// <summary>
	/// シーンの初期化。最初の画面が出来たら finish を呼ぶ
	/// </summary>
	public void SceneInitialize(System.Action finish)
	{
		StartCoroutine(SceneInitializeCoroutine(finish));
	}

	private IEnumerator SceneInitializeCoroutine(System.Action finish)
	{
		// Waits until SetTopScreen or a finished ChangePage sets m_CurrentMenu. finish is never
		// called if neither happens.
		while (m_CurrentMenu == null)
		{
			yield return null;
		}
		if (finish != null)
		{
			finish();
		}
	}
	#endregion

	#region Screen
	/// <summary>最初の画面を設定する</summary>
	public virtual void SetTopScreen(int screenNo)
	{
		m_CurrentMenu = SetScreen(screenNo);
		// The top screen is activated and enabled straight away, without pre-actions or ScreenIn.
		m_CurrentMenu.gameObject.SetActive(true);
		m_CurrentMenu.InitializeEnable();
	}

	/// <summary>画面番号の画面を生成して登録する</summary>
	protected virtual BaseMenu SetScreen(int screenNo)
	{
		// Screen numbers decode as follows: the thousands and above are dropped, the hundreds
		// digit picks the parent, and the last two digits pick the prefab. For example, 1203
		// becomes offset 203, parent index 2 and prefab index 3.
		int offsetNo = screenNo % 1000;
		BaseMenu menu = CreateScreen(m_HierarchyAddList[offsetNo / 100], GetMenuList()[offsetNo % 100]);
		// Dictionary.Add throws if the number is already registered, which is why
		// ChangePageCoroutine removes any stale entry first.
		m_LoadedMenuDict.Add(screenNo, menu);
		return menu;
	}

	/// <summary>シーン内の画面プレハブ一覧</summary>
	public virtual List<BaseMenu> GetMenuList()
	{
		// The base returns an empty list, so SetScreen needs a subclass override that supplies the
		// prefabs.
		return new List<BaseMenu>();
	}

	private bool m_isCreateInactive;	// ChangePageCoroutine が生成する間だけ立つ

	/// <summary>
	/// 画面プレハブを親の下に生成する
	/// </summary>
	protected BaseMenu CreateScreen(Transform parent, BaseMenu prefab)
	{
		// 遷移で生成する画面は遷移前処理が済んでから有効にするので、有効にならないまま生成する（OnEnableが二度走らない）
		bool active = prefab.gameObject.activeSelf;
		// Deactivating the prefab makes the copy inactive, so its Awake and OnEnable wait until
		// ChangePageCoroutine activates it. The prefab's own state is restored right after
		// Instantiate.
		if (m_isCreateInactive) prefab.gameObject.SetActive(false);
		BaseMenu menu = Instantiate(prefab) as BaseMenu;
		prefab.gameObject.SetActive(active);
		menu.name = prefab.name;
		// Assigning parent keeps the world position, so the prefab's local position is reapplied
		// afterwards and stored as the default used by ScreenIn.
		menu.transform.parent = parent;
		menu.transform.localPosition = prefab.transform.localPosition;
		menu.transform.localScale = Vector3.one;
		menu.SetDefaultPos(menu.transform.localPosition);
		return menu;
	}

	/// <summary>
	/// 同じシーン内で画面を切り替える
	/// </summary>
	/// <param name="newScreen">遷移先の画面番号</param>
	/// <param name="isHidden">遷移元の画面を非表示にするか</param>
	public void ChangePage(int newScreen, bool isHidden)
	{
		StartCoroutine(ChangePageCoroutine(newScreen, isHidden));
	}

	private IEnumerator ChangePageCoroutine(int newScreen, bool isHidden)
	{
		// Raised here and lowered on each exit path below, so BaseMenu.CheckSelfDelete leaves
		// screens alone during a transition.
		m_isTransitionAnimation = true;
		// 遷移が終わるまで（新しい画面のInitializeEnableまで）タップを止める
		MenuManager.Instance.ShowTapGuard();
		// 次の画面は次のフレームから（遷移を頼んだ後に渡すデータ（DepotCoreResultMenu.Prepare など）も Awake・遷移前処理に届く）
		yield return null;

		BaseMenu oldMenu = m_CurrentMenu;
		BaseMenu newMenu = null;
		bool isCreated = false;
		// A missing entry and an entry whose object was destroyed, which compares equal to null in
		// Unity, both lead to creating a fresh screen.
		if (!m_LoadedMenuDict.TryGetValue(newScreen, out newMenu) || newMenu == null)
		{
			m_LoadedMenuDict.Remove(newScreen);
			// Set only around SetScreen, so only screens created for a transition start inactive.
			m_isCreateInactive = true;
			newMenu = SetScreen(newScreen);
			m_isCreateInactive = false;
			isCreated = true;
		}
		// 遷移前処理（通信など）を待つ。生成した画面・隠れていた画面は、済んでから有効にする（Awake・OnEnableは遷移前処理で受け取ったデータを使う）
		newMenu.StartPreActions();
		while (!newMenu.IsPreActionEnd())
		{
			yield return null;
		}

		// On failure the current screen stays. A screen created for this transition is
		// unregistered and destroyed, a previously loaded one is set inactive, and the tap guard
		// is lifted.
		if (!newMenu.IsPreActionSuccess())
		{
			// 遷移しない
			if (newMenu != oldMenu)
			{
				if (isCreated)
				{
					RemoveLoadedMenu(newMenu);
					Destroy(newMenu.gameObject);
				}
				else
				{
					newMenu.gameObject.SetActive(false);
				}
			}
			MenuManager.Instance.CloseTapGuard();
			m_isTransitionAnimation = false;
			yield break;
		}
		newMenu.gameObject.SetActive(true);

		// 遷移元の画面を退場させる
		if (oldMenu != null && oldMenu != newMenu)
		{
			bool isOut = false;
			// The lambda flips a local flag that the loop polls, so ScreenOut may take several
			// frames.
			oldMenu.ScreenOut(() => { isOut = true; });
			while (!isOut)
			{
				yield return null;
			}
			oldMenu.DetachTitlebar();
			// With isHidden false, the old screen stays active under the new one.
			if (isHidden)
			{
				oldMenu.gameObject.SetActive(false);
			}
		}

		// The current screen switches before ScreenIn, so GetCurrentMenu already returns the new
		// screen during its entry.
		m_CurrentMenu = newMenu;
		bool isIn = false;
		newMenu.ScreenIn(() => { isIn = true; });
		while (!isIn)
		{
			yield return null;
		}
		newMenu.InitializeEnable();

		m_isTransitionAnimation = false;
	}

	/// <summary>読み込み済みの一覧から外す（画面の自己破棄時）</summary>
	public void RemoveLoadedMenu(BaseMenu menu)
	{
		// Removes the first key mapped to this menu and returns straight away, so enumeration does
		// not continue over the changed dictionary.
		foreach (KeyValuePair<int, BaseMenu> pair in m_LoadedMenuDict)
		{
			if (pair.Value == menu)
			{
				m_LoadedMenuDict.Remove(pair.Key);
				return;
			}
		}
	}

	public bool IsTransitionAnimation()
	{
		return m_isTransitionAnimation;
	}

	public BaseMenu GetCurrentMenu()
	{
		return m_CurrentMenu;
	}

	public int GetCurrentScreenNo()
	{
		// Returns 0 when no screen is current.
		return (m_CurrentMenu == null) ? 0 : m_CurrentMenu.m_ScreenNo;
	}

	/// <summary>ヘッダー（設定が無ければ読み込み済みの画面から探す）</summary>
	public HeaderView GetHeader()
	{
		if (m_Header == null)
		{
			// The result is cached in m_Header. If no header is found it stays null, and the
			// search repeats on the next call.
			m_Header = FindLoadedMenu<HeaderView>();
		}
		return m_Header;
	}

	/// <summary>フッター（設定が無ければ読み込み済みの画面から探す）</summary>
	public FooterView GetFooter()
	{
		if (m_Footer == null)
		{
			m_Footer = FindLoadedMenu<FooterView>();
		}
		return m_Footer;
	}

	private T FindLoadedMenu<T>() where T : BaseMenu
	{
		foreach (BaseMenu menu in m_LoadedMenuDict.Values)
		{
			// Returns the first match in dictionary enumeration order, which does not follow
			// screen number.
			if (menu is T)
			{
				return (T)menu;
			}
		}
		return null;
	}
	#endregion

	#region Screen size
	/// <summary>表示範囲（ゲーム座標）</summary>
	public Vector4 GetClippingSize()
	{
		return m_ScreenPos;
	}

	/// <summary>
	/// 基準サイズ（Configuration）に対して、アンカーの辺が実際の画面でずれる量
	/// </summary>
	public Vector2 AnchorAdditional(BaseMenu.eAnchorPoint anchor)
	{
		Vector2 add = Vector2.zero;
		int flg = (int)anchor;
		// The offset is measured against the reference size. With m_ScreenPos.y at 600 and a
		// reference height of 1136, UP_CENTER adds 600 − 568 = 32 to y. UI_CENTER sets no bit and
		// gives zero.
		if ((flg & (int)BaseMenu.eAnchorPoint.UP_CENTER) > 0)
		{
			add.y += m_ScreenPos.y - Configuration.HEIGHT / 2.0f;
		}
		if ((flg & (int)BaseMenu.eAnchorPoint.DOWN_CENTER) > 0)
		{
			add.y += m_ScreenPos.w + Configuration.HEIGHT / 2.0f;
		}
		if ((flg & (int)BaseMenu.eAnchorPoint.UI_LEFT_MIDDLE) > 0)
		{
			add.x += m_ScreenPos.x + Configuration.WIDTH / 2.0f;
		}
		if ((flg & (int)BaseMenu.eAnchorPoint.UI_RIGHT_MIDDLE) > 0)
		{
			add.x += m_ScreenPos.z - Configuration.WIDTH / 2.0f;
		}
		return add;
	}
	#endregion

	#region Atlas
	/// <summary>サブメニューの標準アトラスを返す</summary>
	public IEnumerator GetDefaultSubMenuAtlas(System.Action<UIAtlas> callback)
	{
		// Completes synchronously, but in coroutine form, so callers can treat it the same way as
		// LoadSubMenuAtlas.
		callback(m_DefaultSubMenuAtlas);
		yield break;
	}

	/// <summary>
	/// サブメニューのアトラスを読み込んで返す（シーン内では読み込み済みのものを使う）
	/// </summary>
	public IEnumerator LoadSubMenuAtlas(string atlasName, System.Action<UIAtlas> callback)
	{
		UIAtlas atlas = null;
		if (!m_SubMenuAtlasDict.TryGetValue(atlasName, out atlas))
		{
			List<ResourceObj> result = null;
			List<ResourceRequestData> request = new List<ResourceRequestData>();
			// The request id comes from the string hash of the atlas name.
			request.Add(ResourceAtlas.MakeCircleMenuRequestData((uint)atlasName.GetHashCode(), atlasName));
			yield return StartCoroutine(ResourceAtlas.LoadCoroutine(request, (res) => { result = res; }));

			if (result != null && result.Count > 0 && result[0] != null)
			{
				atlas = result[0].GetAtlas(0);
			}
			// A failed load also stores null, so later calls for the same name return null without
			// loading again.
			m_SubMenuAtlasDict[atlasName] = atlas;
		}
		callback(atlas);
	}
	#endregion
}
