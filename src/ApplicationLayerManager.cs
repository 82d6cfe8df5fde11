/*
 * Classifies link strings by their prefix and opens them. In-app links become a screen transition,
 * with the link object stored as transfer data. Web links open the in-app web view screen, and
 * other non-empty links go to the operating system. The link object decides the target screen and
 * the return screen; this class only reads them. Web view openings take the return screen and the
 * preload list from the current scene before transitioning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リンク（アプリ内の画面・Webページ）を開く
/// アプリ内の画面は CONST_APPLICATION_LAYER_TAG + 画面名（?key=…&amp;message=…）で表す
/// </summary>
public static class ApplicationLayerManager
{
	/// <summary>アプリ内の画面を指すリンクの頭</summary>
	public const string CONST_APPLICATION_LAYER_TAG = "app://";

	/// <summary>開いた画面が読む、開いたリンクの転送データのキー</summary>
	public const string TRANSFER_DATA_KEY = "ApplicationLayerObject";

	/// <summary>リンクの種類</summary>
	public enum eProtocol
	{
		None = 0,			// その他（外部アプリなど）
		ApplicationLayer,	// アプリ内の画面
		HttpOrHttps,		// Webページ
	}

	public static eProtocol GetProtocol(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return eProtocol.None;
		}
		if (url.StartsWith(CONST_APPLICATION_LAYER_TAG))
		{
			return eProtocol.ApplicationLayer;
		}
		if (url.StartsWith("http://") || url.StartsWith("https://"))
		{
			return eProtocol.HttpOrHttps;
		}
		return eProtocol.None;
	}

	/// <summary>画面名からアプリ内リンクを作る</summary>
	public static string CreateApplicationLayerUrl(string layerName)
	{
		return CONST_APPLICATION_LAYER_TAG + layerName;
	}

	/// <param name="oldScreenNo">戻り先の画面番号（0は指定なし）</param>
	public static ApplicationLayerObject CreateApplicationLayerObject(string url, int oldScreenNo = 0)
	{
		// Parsing the url into a screen, key and back screen is left to the link object; this only
		// forwards the url and the return screen.
		return new ApplicationLayerObject(url, oldScreenNo);
	}

	/// <summary>
	/// リンクを開く。アプリ内の画面へは遷移、Webページはアプリ内のWeb画面、その他は外部で開く
	/// </summary>
	public static void Open(ApplicationLayerObject layer)
	{
		if (layer == null)
		{
			return;
		}
		// URL-type layers are checked first, so a web link in a link object opens in the in-app
		// web view. The url also serves as the top page, and the view returns to the layer's back
		// screen.
		if (layer.IsUrlLayer())
		{
			OpenUrlMenu(layer.Url, layer.Url, null, null, null, layer.GetBackScreen());
			return;
		}
		// an empty link opens its screen (My Page), as ApplicationLayerObject resolves it
		if (!layer.IsApplicationLayer() && !string.IsNullOrEmpty(layer.Url))
		{
			Application.OpenURL(layer.Url);
			return;
		}
		// A link that resolves to no screen is dropped without any transition.
		if (layer.ScreenState == SceneManager.eScreenState.None)
		{
			return;
		}
		SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.Instance;
		// The link object is stored before the transition, so the target screen can read it under
		// the transfer key when it starts.
		sceneManager.SetTransferData(TRANSFER_DATA_KEY, layer);
		// 合戦結果集計はリンクのキー（バトルルームID）を自分の転送データとして読む
		if (layer.ScreenState == SceneManager.eScreenState.GuildMenuGuildBattleResultAggregate)
		{
			// The key must be a decimal integer here. long.Parse throws on anything else, before
			// any transition happens.
			GuildMenuGuildBattleResultAggregate.SetTransferData(long.Parse(layer.Key));
		}
		sceneManager.ScreenTransitions(sceneManager.m_CurrentScene.GetCurrentScreenNo(), (int)layer.ScreenState, true);
	}

	/// <summary>
	/// アプリ内のWeb画面（WebViewMenu）でurlを開く
	/// </summary>
	/// <param name="returnBack">戻り先の画面番号（0なら今の画面）</param>
	public static void OpenUrlMenu(string url, string topUrl, string rightBtn = null, List<int> preload = null, string spriteName = null, int returnBack = 0)
	{
		SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.Instance;
		int currentScreenNo = sceneManager.m_CurrentScene.GetCurrentScreenNo();
		// With no preload list given, a copy of the current menu's preload list is used, so
		// changes made by the web view do not touch the menu's own list.
		if (preload == null)
		{
			preload = new List<int>(sceneManager.m_CurrentScene.GetCurrentMenu().GetPreLoadScreenList());
		}
		// 一度開いたWeb画面は残っていて Awake が走らないので、有効になるときに読み直させる
		bool isReParse = sceneManager.m_CurrentScene.GetComponentInChildren<WebViewMenu>(true) != null;
		// The two Prepare calls differ only in passing the sprite name. A returnBack of 0 means
		// returning to the current screen: on screen 5, returnBack 0 comes back to 5, while
		// returnBack 8 goes to 8.
		if (string.IsNullOrEmpty(spriteName))
		{
			WebViewMenu.Prepare(rightBtn, url, topUrl, (returnBack == 0) ? currentScreenNo : returnBack, preload, IsReParse: isReParse);
		}
		else
		{
			WebViewMenu.Prepare(rightBtn, url, topUrl, (returnBack == 0) ? currentScreenNo : returnBack, preload, true, spriteName, isReParse);
		}
		sceneManager.ScreenTransitions(currentScreenNo, (int)SceneManager.eScreenState.WebViewMenu, true);
	}

	/// <summary>
	/// 閉じるバー付きの全画面Webビューでurlを開く
	/// </summary>
	/// <param name="callback">ページから届いたメッセージ</param>
	/// <param name="onClose">閉じたとき</param>
	public static void OpenUrlFullWithCloseBar(string url, System.Action<WebMediatorMessage> callback = null, System.Action onClose = null)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.OpenWeb(url, callback, onClose);
	}

	/// <summary>
	/// ギルドの画面群へ遷移する（所属ギルドの情報を取り直してから）
	/// </summary>
	public static IEnumerator TransitionGuildMenuGroupScreen(SceneManager.eScreenState screen)
	{
		// Must run as a coroutine. It polls every frame until the guild info callback clears the
		// flag. The callback calls SetCallApiForGuildInfo(false) whether or not the request
		// failed, and the transition happens only when there was no error.
		bool isWait = true;
		NetworkAPI_GuildInfo info = new NetworkAPI_GuildInfo();
		info.Run((api) =>
		{
			GuildDataManager.SetCallApiForGuildInfo(false);
			isWait = false;
		});
		while (isWait)
		{
			yield return null;
		}
		if (info.IsError())
		{
			yield break;
		}
		SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.Instance;
		sceneManager.ScreenTransitions(sceneManager.m_CurrentScene.GetCurrentScreenNo(), (int)screen, true);
	}
}
