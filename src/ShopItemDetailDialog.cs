/*
 * Popup showing a shop item's detail image. Init takes the texture and an optional close action
 * from a Hashtable, draws the image at native pixel size and sizes the decorated window to it.
 * Closing plays a cancel sound, runs the action and asks MenuManager to close this popup.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShopItemDetailDialog : SubDialog {
	[SerializeField]
	private UITexture m_BannerTex;

	[SerializeField]
	private DecorationUI m_decWindow;

	[SerializeField]
	private GameObject CloseButton;

	Texture2D m_DetailTexture = null;
	Action m_closeFunc;

	public override void Init(BaseDialog.stDialogEntity param) {
		// exParam must be a Hashtable, since data is indexed without a check. A value of the wrong
		// type becomes null through as.
		var data = param.exParam as Hashtable;
		m_DetailTexture = data["DetailTexture"] as Texture2D;
		m_closeFunc = data["CloseFunc"] as Action;

		this.m_BannerTex.mainTexture = (Texture)m_DetailTexture;
		this.m_BannerTex.MakePixelPerfect ();
		this.m_BannerTex.transform.SetScale (1f);

		SetWindowSize ();
	}

	void OnDestroy() {
		if (m_DetailTexture != null) {
			// The incoming texture is destroyed together with the dialog, so callers must not
			// reuse it afterward.
			Destroy(m_DetailTexture);
		}
	}

	public void SetWindowSize() {
		// This runs after MakePixelPerfect, so the window takes the banner's native size.
		this.m_decWindow.height = m_BannerTex.height;
		this.m_decWindow.width = m_BannerTex.width;

		this.m_decWindow.Rebuilding ();
	}

	public void OnClickClose() {
		OokamiSoundManager.PlaySeCancel ();
		if (m_closeFunc != null) {
			m_closeFunc.Invoke ();
		}
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}
}
