using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアルシーン
/// </summary>

public class TutorialScene : BaseScene {
		//!< 全てのメニューリスト
		public List<BaseMenu> m_ScreenTitlePrefabList = new List<BaseMenu>();

		/// <summary>
		/// 初期化
		/// </summary>
		private void Start() {
				BaseSceneStart();

				// シーンクラスをセット
				SceneManager.Instance.SetCurrentScene(this);
		}

		/// <summary>
		/// 更新
		/// </summary>
		private void Update() {
				BaseSceneUpdate();
		}

		/// <summary>
		/// トップにあるスクリーンのセット
		/// <param name="screenNo">生成するメニューの番号</param>
		/// </summary>
		public override void SetTopScreen(int screenNo) {
				// Zero means no screen was given; 6000 is used as the default tutorial screen.
				if(screenNo == 0) {
						screenNo = 6000;
				}

				// SetScreen adds to m_LoadedMenuDict, so calling this twice with the same number
				// throws on the duplicate key.
				m_CurrentMenu = SetScreen(screenNo);
				m_CurrentMenu.gameObject.SetActive(true);

				// メニューの初期化を呼び出す
				m_CurrentMenu.InitializeEnable();
		}

		/// <summary>
		/// スクリーンをセットする
		/// </summary>
		/// <param name="screenNo">生成するメニュー番号</param>
		protected override BaseMenu SetScreen(int screenNo) {
				//!< screenNoの下3桁で判定
				int no = screenNo % 1000;
				
				//!< 100の位が階層(ex.8100 → 1、8200 → 2)
				int hierarchyAddNo = no / 100;

				//!< 10と1の位でメニューを判定(ex.8010 → 010 → メニュー:10枚目 or 8005 → 005 → メニュー:5枚目)
				int prefabList = no % 100;
		
				// スクリーンを生成をする
				BaseMenu prefab = CreateScreen(m_HierarchyAddList[hierarchyAddNo], m_ScreenTitlePrefabList[prefabList]);

				//!< 読み込んだ画面をリストに詰める
				m_LoadedMenuDict.Add(screenNo, prefab);

				return prefab;
		}

		/// <summary>
		/// 画面一覧を返す
		/// </summary>
		/// <returns>画面リスト</returns>
		public override List<BaseMenu> GetMenuList() {
				// A fresh copy, so callers can change it without touching the prefab list.
				List<BaseMenu> list = new List<BaseMenu>();
				list.AddRange(m_ScreenTitlePrefabList);

				return list;
		}
}
