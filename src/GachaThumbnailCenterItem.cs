/*
 * Keeps the thumbnail texture in step with the gacha data's main texture by checking every frame.
 * A tap moves both the main and the thumbnail carousel to this item's index.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ガチャ画面下のサムネイル一つ。画像は本体（GachaCenterItem2）が読み込んだメイン画像を使い、
/// タップで本体とサムネイルの両方をこの項目へ移動させる。
/// </summary>
public class GachaThumbnailCenterItem : ICenterItem
{
	[SerializeField]
	private UITexture m_ThumbnailImg;

	private UserGachaData m_param;
	private int m_index;
	private CenterRoot m_MainRoot;
	private CenterRoot m_ThumbnailRoot;

	protected override IEnumerator Init(int index, object param)
	{
		m_index = index;
		m_param = (UserGachaData)param;
		yield return null;
	}

	/// <summary>
	/// The texture is assigned only when it differs, so a texture loaded later is picked up without
	/// reassigning every frame.
	/// </summary>
	void Update()
	{
		// 本体側の読み込みが終わったら同じ画像を表示
		if (m_param != null && m_ThumbnailImg.mainTexture != m_param.m_mainTexure)
		{
			m_ThumbnailImg.mainTexture = m_param.m_mainTexure;
		}
	}

	public void SetCenterRoot(CenterRoot mainRoot, CenterRoot thumbnailRoot)
	{
		m_MainRoot = mainRoot;
		m_ThumbnailRoot = thumbnailRoot;
	}

	void OnClick()
	{
		// Taps do nothing until SetCenterRoot has run, or when this item is already centred in the
		// main carousel.
		if (m_MainRoot == null || m_MainRoot.GetCenterIndex() == m_index)
		{
			return;
		}
		OokamiSoundManager.PlaySeTap();
		m_MainRoot.GoToIndex(m_index);
		m_ThumbnailRoot.GoToIndex(m_index);
	}
}
