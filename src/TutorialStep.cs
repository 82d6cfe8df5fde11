/*
 * Switches one tutorial step marker between its current, finished and pending looks by toggling
 * its sprites, and exposes the step number set in the Inspector through MyNumber.
 */
using UnityEngine;

/// <summary>
/// チュートリアル小テロップ
/// </summary>

public class TutorialStep : MonoBehaviour {
		
		//!< 自分のステップ
		[SerializeField] private int		m_MyNumber;
		public int	MyNumber { get { return m_MyNumber; } }
		//!< 小さいステップ
		[SerializeField] private UISprite	m_StepMini;
		//!< 大きいステップ
		[SerializeField] private UISprite	m_StepBig;
		//!< 進行中のステップ
		[SerializeField] private UISprite	m_IconActive;
		//!< 終わったステップ
		[SerializeField] private UISprite	m_IconEnd;
		//!< "ここ"のテキスト
		[SerializeField] private UISprite	m_NowHere;

		/// <summary>
		/// 状態を更新する
		/// </summary>
		public void UpdateIcons(bool active, bool end) {
				// もし今アクティブなアイコンだったら
				if (active) {
						// The current step shows the big marker, the white active icon and the
						// "here" label, and hides the end icon; the end argument is ignored on
						// this path.
						m_StepMini.gameObject.SetActive(false);
						m_StepBig.gameObject.SetActive(true);
						m_IconEnd.gameObject.SetActive(false);
						m_IconActive.gameObject.SetActive(true);
						m_NowHere.gameObject.SetActive(true);
						m_IconActive.color = UtilColor.White;
				}
				// もし今アクティブじゃないなら
				else {
						// 「ここ」を非表示にする
						m_NowHere.gameObject.SetActive(false);

						// 小さく表示
						m_StepMini.gameObject.SetActive(true);
						m_StepBig.gameObject.SetActive(false);

						// 半透明色にする
						m_IconActive.color = UtilColor.HalfClear;

						// 終わった表示かどうか
						if (end) {
								// A finished step swaps the dimmed active icon for the end icon,
								// while a pending one keeps the dimmed active icon and hides the
								// end icon.
								m_IconEnd.gameObject.SetActive(true);
								m_IconActive.gameObject.SetActive(false);
						} else {
								m_IconEnd.gameObject.SetActive(false);
								m_IconActive.gameObject.SetActive(true);
						}
				}
		}
}
