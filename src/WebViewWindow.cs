/*
 * A window that shows a web page. ShowWeb records the URL and margin and then activates the
 * object, and Close deactivates it. Page messages and title changes go to the callbacks set before
 * them, and an event is dropped while its callback is unset.
 */
using UnityEngine;

/// <summary>
/// Webページを表示するウィンドウ。表示するURLと余白を持ち、ページからのメッセージとタイトル変更を
/// 呼び出し元へ返す。
/// </summary>
public class WebViewWindow : MonoBehaviour
{
	public UISprite windowSprite;		// ウィンドウ枠

	private string m_lastLoadUrl = string.Empty;
	private Vector4 m_margin = Vector4.zero;
	private System.Action<WebMediatorMessage> m_onWebViewCallback = null;
	private System.Action<string> m_onTitleChangeCallback = null;

	/// <summary>
	/// Webページのアドレス。args はページのパスの後ろに順に付く（例: gacha/info/ + "12" → gacha/info/12/）
	/// </summary>
	public static string GetUrlWithParameter(OokamiPathMaker.eWebViewType type, params string[] args)
	{
		string url = OokamiPathMaker.GetWebViewPath(type);
		if (args == null || args.Length == 0)
		{
			return url;
		}
		// The args go just before the query. A path ending "info/?a=1" with args "12" and "3"
		// becomes "info/12/3/?a=1".
		int q = url.IndexOf('?');
		return url.Substring(0, q) + string.Join("/", args) + "/" + url.Substring(q);
	}

	public void SetOnWebViewCallback(System.Action<WebMediatorMessage> callback)
	{
		m_onWebViewCallback = callback;
	}

	public void SetOnTitleChangeCallback(System.Action<string> callback)
	{
		m_onTitleChangeCallback = callback;
	}

	/// <summary>
	/// url を余白 margin（左,上,右,下）で表示する
	/// </summary>
	public void ShowWeb(string url, Vector4 margin)
	{
		// GetLastLoadUrl returns this value until the next ShowWeb, and Close leaves it unchanged.
		m_lastLoadUrl = url;
		m_margin = margin;
		gameObject.SetActive(true);
	}

	public string GetLastLoadUrl()
	{
		return m_lastLoadUrl;
	}

	/// <summary>
	/// ページから届いたメッセージ（URL形式）
	/// </summary>
	public void OnWebViewMessage(string message)
	{
		if (m_onWebViewCallback != null)
		{
			// Each raw message is wrapped in a new WebMediatorMessage before it reaches the
			// callback.
			m_onWebViewCallback(new WebMediatorMessage(message));
		}
	}

	/// <summary>
	/// ページのタイトルが変わった
	/// </summary>
	public void OnTitleChange(string title)
	{
		if (m_onTitleChangeCallback != null)
		{
			m_onTitleChangeCallback(title);
		}
	}

	/// <summary>
	/// 閉じる（ShowWebで再表示できる）
	/// </summary>
	public void Close()
	{
		gameObject.SetActive(false);
	}
}
