/*
 * The header owns this title bar and lends it to the current screen. Setup stores the screen's
 * button callbacks and fills the labels; Refresh rereads the title, right-button text, overlay and
 * badge from the screen; Detach clears the callbacks, hides the bar and moves it back under the
 * parent it had at Awake.
 */
using UnityEngine;

/// <summary>
/// 画面上部のタイトルバー（戻るボタン・タイトル・右ボタン）
/// ヘッダーが持っていて、表示中の画面（OokamiBaseMenu）に貸し出す
/// </summary>
public class TitleBarPrefab : MonoBehaviour
{
	public delegate void OnClickCallback();

	[SerializeField]
	private UILabel m_lblTitle = null;
	[SerializeField]
	private GameObject m_objRightButton = null;
	[SerializeField]
	private UILabel m_lblRightButton = null;
	[SerializeField]
	private UISprite m_sprRightButtonOverlay = null;
	[SerializeField]
	private GameObject m_objBadge = null;
	[SerializeField]
	private UILabel m_lblBadge = null;

	private OnClickCallback m_onClickReturn = null;
	private OnClickCallback m_onClickRightButton = null;
	private Transform m_defaultParent = null;

	void Awake()
	{
		// Stored at Awake so that Detach can return the bar to its original parent.
		m_defaultParent = transform.parent;
	}

	/// <summary>
	/// 画面用に設定する
	/// </summary>
	public void Setup(OokamiBaseMenu menu, OnClickCallback onClickReturn, OnClickCallback onClickRightButton)
	{
		// The callbacks are stored before Refresh because Refresh shows the right button only when
		// a callback was given.
		m_onClickReturn = onClickReturn;
		m_onClickRightButton = onClickRightButton;
		Refresh(menu);
	}

	/// <summary>
	/// 画面から文字列・バッジを取り直す
	/// </summary>
	public void Refresh(OokamiBaseMenu menu)
	{
		OokamiUtil.SetLabelL(m_lblTitle, menu.GetTitleBarText());

		m_objRightButton.SetActive(m_onClickRightButton != null);
		OokamiUtil.SetLabelS(m_lblRightButton, menu.GetTitleBarRightButtonText());

		string overlay = menu.GetTitleBarRightButtonOverlaySpriteName();
		// A null or empty overlay name hides the overlay sprite.
		m_sprRightButtonOverlay.gameObject.SetActive(!string.IsNullOrEmpty(overlay));
		m_sprRightButtonOverlay.spriteName = overlay;

		m_objBadge.SetActive(menu.IsTitleBarRightButtonBadge());
		m_lblBadge.text = menu.GetTitleBarRightButtonBadgeLabel();
	}

	/// <summary>
	/// 画面から外してヘッダーに戻す
	/// </summary>
	public void Detach()
	{
		// With the callbacks cleared, clicks that arrive after Detach do nothing.
		m_onClickReturn = null;
		m_onClickRightButton = null;
		gameObject.SetActive(false);
		transform.parent = m_defaultParent;
	}

	public void OnClickReturn()
	{
		if (m_onClickReturn != null)
		{
			m_onClickReturn();
		}
	}

	public void OnClickRightButton()
	{
		if (m_onClickRightButton != null)
		{
			m_onClickRightButton();
		}
	}
}
