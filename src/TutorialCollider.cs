/*
 * Positions four box colliders on the corners of a rectangle given by two points, keeps their
 * sprites hidden from Awake onward, shows or hides them together, and runs one stored callback
 * when TapCollider is called.
 */
using UnityEngine;
using System;

/// <summary>
/// チュートリアル 押すとダメだよ
/// </summary>

public class TutorialCollider : MonoBehaviour {
		
		//!< 4つのコライダ
		[SerializeField] private BoxCollider	m_colliderUp;
		[SerializeField] private BoxCollider	m_colliderDown;
		[SerializeField] private BoxCollider	m_colliderLeft;
		[SerializeField] private BoxCollider	m_colliderRight;

		//!< コライダを押したときのコールバック
		private System.Action m_TapCallBack;

		/// <summary>
		/// Only the sprites are disabled, so the collider objects stay active; each collider needs
		/// a UISprite component on the same object.
		/// </summary>
		private void Awake() {
				UISprite	sprite = m_colliderUp.GetComponent<UISprite>();
				sprite.enabled = false;

				sprite = m_colliderDown.GetComponent<UISprite>();
				sprite.enabled = false;

				sprite = m_colliderLeft.GetComponent<UISprite>();
				sprite.enabled = false;
		
				sprite = m_colliderRight.GetComponent<UISprite>();
				sprite.enabled = false;
		}

		/// <summary>
		/// 四角いコライダを成型する
		/// </summary>
		/// <param name="start">左上座標</param>
		/// <param name="end">右下座標</param>
		public void SetCollider(Vector2 start, Vector2 end) {
				// Casts truncate toward zero, so 10.9 becomes 10.
				int x1 = (int)start.x;
				int y1 = (int)start.y;
				int x2 = (int)end.x;
				int y2 = (int)end.y;

				//!< xとyのそれぞれの大きい座標を取得
				int x = 0;
				int y = 0;
				int greatX = 0;
				int greatY = 0;

				// 条件分岐する
				if ((x1 < x2) && (y1 < y2)) {
						x = x1;
						y = y2;
						greatX = x2;
						greatY = y1;
				} else if ((x1 < x2) && (y1 > y2)) {
						x = x1;
						y = y1;
						greatX = x2;
						greatY = y2;
				} else if ((x1 > x2) && (y1 < y2)) {
						x = x2;
						y = y2;
						greatX = x1;
						greatY = y1;
				} else {
						x = x2;
						y = y1;
						greatX = x1;
						greatY = y2;
				}

				//!< 4つのコライダをセットする
				m_colliderUp.transform.SetPos(new Vector3(x, y, 0f));
				m_colliderDown.transform.SetPos(new Vector3(greatX, greatY, 0f));

				// 左座標の場合分け
				m_colliderLeft.transform.SetPos(new Vector3(x, greatY, 0f));
				// 右座標の場合分け
				m_colliderRight.transform.SetPos(new Vector3(greatX, y, 0f));
		}

		/// <summary>
		/// コライダのアクティブを切り替える
		/// </summary>
		/// <param name="isActive">アクティブにするか</param>
		public void SetColliderActive(bool isActive) {
				m_colliderUp.gameObject.SetActive(isActive);
				m_colliderDown.gameObject.SetActive(isActive);
				m_colliderLeft.gameObject.SetActive(isActive);
				m_colliderRight.gameObject.SetActive(isActive);

		}

		/// <summary>
		/// コライダを押したときのコールバックをセットする
		/// </summary>
		/// <param name="callback">処理</param>
		public void SetTapCallBack(System.Action callback) {
				// Replaces any earlier callback; null leaves TapCollider doing nothing.
				m_TapCallBack = callback;
		}

		/// <summary>
		/// コライダを押していたら処理を実行
		/// </summary>
		public void TapCollider() {
				if (m_TapCallBack != null) {
						m_TapCallBack();
				}
		}
}
