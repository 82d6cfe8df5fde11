/*
 * One banner in a centred list. On init it downloads the banner image, shows it, and marks loading
 * done even when the download fails. Presses go to the banner's own handler, and clicks go to the
 * list's callback. The texture it owns is destroyed on re-init and on destroy.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// マイページのバナー一枚。param は UserBannerData で、画像は m_ImgPath から読み込む。
/// </summary>
public class BannerCenterItem : ICenterItem
{
	[SerializeField]
	private UITexture m_BannerTex;

	private UserBannerData m_param;
	private Texture2D m_Texture;
	private bool m_isReadCompleate = false;

	void OnDestroy()
	{
		ReleaseTexture();
	}

	/// <summary>
	/// Clears the done flag and frees the previous texture before downloading, so a reused item
	/// never keeps the old banner. If the download fails, mainTexture ends up null.
	/// </summary>
	protected override IEnumerator Init(int index, object param)
	{
		m_param = (UserBannerData)param;
		m_isReadCompleate = false;
		ReleaseTexture();

		using (WWW www = new WWW(m_param.m_ImgPath))
		{
			yield return www;
			// 失敗時は空のバナーのまま
			if (www.error == null)
			{
				m_Texture = www.textureNonReadable;
			}
		}
		m_BannerTex.mainTexture = m_Texture;
		m_isReadCompleate = true;
	}

	/// <summary>
	/// 画像の読み込みが終わったか（失敗も終わりとする）
	/// </summary>
	public bool IsReadCompleate()
	{
		return m_isReadCompleate;
	}

	private void ReleaseTexture()
	{
		if (m_Texture != null)
		{
			Object.Destroy(m_Texture);
			m_Texture = null;
		}
	}

	void OnPress(bool isPressed)
	{
		if (isPressed && m_param != null && m_param.OnPressBanner != null)
		{
			m_param.OnPressBanner();
		}
	}

	void OnClick()
	{
		// m_func is inherited from the base item and receives the whole banner data, not just the
		// index.
		if (m_func != null)
		{
			m_func(m_param);
		}
	}
}
