/*
 * Crossfades between two stacked sprites: ChangeTexture puts the new sprite behind at alpha 0 and
 * starts the fade, and Update moves alpha from front to back each frame. When the fade ends, the
 * back sprite name is copied to the front and the pair is reset. SetTexture skips the fade and
 * cancels one in progress.
 */
using UnityEngine;

/// <summary>
/// 2枚の画像を重ねて、画像の切り替えをクロスフェードで行う
/// </summary>
public class CrossChangeTextures : MonoBehaviour
{
	/// <summary>クロスフェードにかかる時間、秒</summary>
	private const float CROSS_FADE_TIME = 0.5f;

	/// <summary>手前に表示している画像</summary>
	[SerializeField]
	private UISprite m_FrontSprite;
	/// <summary>切り替え先の画像（奥）</summary>
	[SerializeField]
	private UISprite m_BackSprite;

	/// <summary>クロスフェード中か</summary>
	public bool m_IsCrossFade { get; private set; }

	/// <summary>
	/// フェードなしで画像を設定する
	/// </summary>
	public void SetTexture( string name )
	{
		m_IsCrossFade = false;
		m_FrontSprite.spriteName = name;
		m_FrontSprite.alpha = 1f;
		m_BackSprite.alpha = 0f;
	}

	/// <summary>
	/// 今の画像から指定の画像へクロスフェードする。同じ画像なら何もしない
	/// </summary>
	public void ChangeTexture( string name )
	{
		// Only the front name is checked, so a change during a fade retargets the back sprite and
		// restarts its alpha from 0 while the front keeps fading.
		if( m_FrontSprite.spriteName == name ) return;

		m_BackSprite.spriteName = name;
		m_BackSprite.alpha = 0f;
		m_IsCrossFade = true;
	}

	void Update()
	{
		if( !m_IsCrossFade ) return;

		// Alpha step per frame. At 60 fps it is about 0.033, so a fade takes about 15 frames.
		float add = Time.deltaTime / CROSS_FADE_TIME;
		m_FrontSprite.alpha = Mathf.Max( 0f, m_FrontSprite.alpha - add );
		m_BackSprite.alpha = Mathf.Min( 1f, m_BackSprite.alpha + add );

		// 切り替え終了：奥の画像を手前に入れ替える
		if( m_BackSprite.alpha >= 1f )
		{
			m_FrontSprite.spriteName = m_BackSprite.spriteName;
			m_FrontSprite.alpha = 1f;
			m_BackSprite.alpha = 0f;
			m_IsCrossFade = false;
		}
	}
}
