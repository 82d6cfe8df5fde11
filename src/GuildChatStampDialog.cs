/*
 * Runs the guild chat stamp picker: a slide-up window with four tabs (stamps, fixed phrases, stamp
 * history, favorites), each a paged CenterRoot scroll, plus page-dot markers under the page. Init
 * starts the OnSetup coroutine, which loads the stamp atlases, builds every tab, restores saved
 * page positions, slides the window up and then selects a tab. Tab switches and page changes set
 * bits in m_uStatus, and OnUpdate applies them to the page dots through UpdatePageMark. A click on
 * an item, or the close button, reports a ResultData through the dialog callback, closes the popup
 * and stores the last tab.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildChatStampDialog : SubDialog
{
	/*接続パラメータ*/
	public class InitData
	{
		/// <summary>
		/// Carries the chosen tab and each tab's page index into and out of the dialog; the
		/// constructor defaults the tab to StampHistory and leaves every page index at 0.
		/// </summary>
		public eCategory m_eSelectCategory { get; set; }
		public int m_nSelectStampPageNo { get; set; }
		public int m_nSelectFixedPhrasePageNo { get; set; }
		public int m_nSelectStampHistoryPageNo { get; set; }
		public int m_nSelectStampFaboritePageNo { get; set; }

		//コンストラクタ
		public InitData()
		{
			m_eSelectCategory = eCategory.StampHistory;
		}

		/*他Dataからデータセット*/
		public void SetData(InitData data)
		{
			// Copies the fields one by one, so a ResultData returned earlier can seed the next
			// opening.
			m_eSelectCategory = data.m_eSelectCategory;
			m_nSelectStampPageNo = data.m_nSelectStampPageNo;
			m_nSelectFixedPhrasePageNo = data.m_nSelectFixedPhrasePageNo;
			m_nSelectStampHistoryPageNo = data.m_nSelectStampHistoryPageNo;
			m_nSelectStampFaboritePageNo = data.m_nSelectStampFaboritePageNo;
		}
	}
	/*選択結果データ*/
	public class ResultData : InitData
	{
		/// <summary>
		/// All bits set means that nothing was chosen; SendResult uses it as its default, so a
		/// close without a pick reports IsSelected() as false.
		/// </summary>
		public const uint CONST_NO_SELECTED_ID = 0xFFFFFFFF;

		public uint m_uSelectId { get; set; }
		public string m_strMessage { get; set; }

		//コンストラクタ
		public ResultData()
		{
		}

		/*選択済み判定*/
		public bool IsSelected()
		{
			return (m_uSelectId != CONST_NO_SELECTED_ID);
		}
	}
	//カテゴリ
	public enum eCategory
	{
		/// <summary>
		/// These values double as indexes into m_Categorys, m_tglButtons, m_colTglButtons and
		/// select_page_nos, so the serialized arrays must follow this order; Num sizes the page
		/// array.
		/// </summary>
		Stamp = 0,
		FixedPhrase,
		StampHistory,
		StampFaborite,

		Num
	}
	//内包クラス
	[System.Serializable]
	private class Category
	{
		[SerializeField]private UIPanel m_panelScrollView;
		[SerializeField]private CenterRoot m_CenterRoot;
		[SerializeField]private ICenterItem m_prefabItem;

		//プライベート変数
		private eCategory m_eCategory;
		/// <summary>
		/// Page index last reported by the CenterRoot callback; Init resets it to 0.
		/// </summary>
		private int m_SelectPageNo;
		System.Action<Category> m_ChangeSelectCallback;

		//初期化
		public void Init(eCategory category, System.Action<Category> callback, System.Action<uint> onClickCallback)
		  {
			m_eCategory = category;
			m_SelectPageNo = 0;

			// Items come from the setup component on the same object as the CenterRoot and are
			// drawn one depth above the scroll panel.
			GuildChatSetupBaseComponent setupComponent = m_CenterRoot.GetComponent<GuildChatSetupBaseComponent>();
			Create(
				setupComponent.GetCenterItems(
					m_panelScrollView.depth + 1,
					m_prefabItem,
					onClickCallback
				)
			);

			m_ChangeSelectCallback = callback;
			// Page changes go through OnChangeSelect, which stores the index and then calls the
			// dialog's callback with this category.
			m_CenterRoot.callback 
				= new OnCenterItemChangeCallback(this.OnChangeSelect);
		}

		//センターアイテム生成
		public void Create(List<ICenterItem.stCenterItem> itemList)
		{
			// The second argument is true only when there are more than two pages.
			m_CenterRoot.Init(
				itemList,
				(itemList.Count > 2),
				false,
				5.0f,
				0
			);
		}

		//選択したインデックスのページに移動
		public void GoToIndex(int index)
		{
			m_CenterRoot.GoToIndex(index, 10000.0f, null);
		}

		//カテゴリ取得
		public eCategory GetCategory()
		{
			return m_eCategory;
		}

		//選択ページ番号取得
		public int GetSelectPageNo()
		{
			return m_SelectPageNo;
		}

		//ページ数取得
		public int GetPageNum()
		{
			// Counts the children under the CenterRoot, so the value only makes sense once
			// IsCreateFinished is true.
			return m_CenterRoot.GetChildrenLength();
		}

		//Depthセット
		public void SetDepth(int depth)
		{
			m_panelScrollView.depth = depth;
		}

		//アクティブセット
		public void SetActive(bool isActive)
		{
			m_panelScrollView.gameObject.SetActive(isActive);
		}

		//生成完了済みか
		public bool IsCreateFinished()
		{
			return m_CenterRoot.m_isInitFinish;
		}

		//選択ページ処理
		private void OnChangeSelect(int index)
		{
			m_SelectPageNo = index;
			m_ChangeSelectCallback(this);
		}
	};
	//ステータス
	private enum eStatus : uint
	{
		None					= 0,
		/// <summary>
		/// Bit flags held in m_uStatus; SelectCategory sets the combined PageMarkUpdate mask and
		/// UpdatePageMark clears it once the dots are drawn.
		/// </summary>
		PageMarkCreateUpdate = (1 << 0),
		PageMarkPosUpdate    = (1 << 1),
		PageMarkDispUpdate   = (1 << 2),

		PageMarkUpdate = (PageMarkCreateUpdate | PageMarkPosUpdate | PageMarkDispUpdate),
	};
	//メンバ変数
	[SerializeField]private GameObject m_root;
	[SerializeField]private GameObject m_rootPageMark;
	[SerializeField]private UISprite m_prefabPageMark;
	[SerializeField]private UIPanel m_panelRoot;
	[SerializeField]private UIToggle[] m_tglButtons;
	[SerializeField]private BoxCollider[] m_colTglButtons;
	[SerializeField]private Category[] m_Categorys;
	[SerializeField]private UISprite m_sprUnderLine;

	[SerializeField]private IconBadge m_badgeNoStampHistory;
	[SerializeField]private IconBadge m_badgeNoFaboriteStampHistory;

	/// <summary>
	/// Becomes true only when an iTween open or close move finishes; until then OnClickClose
	/// ignores clicks.
	/// </summary>
	private bool m_isCloseEnabled;

	List<UISprite> m_lStampPageMark = new List<UISprite>();
	private bool m_isSelectπCategoryStamp;
	private int m_nSelectPageNo;
	private uint m_uStatus;
	private Category m_SelectCategory;
	private DialogCallbackEx m_CallbackEx;
	private string m_strFaboriteIds;

	//初期化
	public override void Init(stDialogEntity param)
	{
		m_isCloseEnabled = false;
		m_CallbackEx = param.exFunc;

		//初期化データ取得
		Hashtable hashtable = param.exParam as Hashtable;
		// A missing or mistyped "InitData" entry gives null, which OnSetup treats as StampHistory
		// with every page at 0; the coroutine runs on MenuManager, not on this dialog.
		InitData initData = hashtable["InitData"] as InitData;

		MenuManager.Instance.StartCoroutine(OnSetup(initData));
	}

	protected override void OnUpdate()
	{
		// Puts the window's X scale back to 1 every frame, then applies any pending page-dot
		// flags.
		if (window.transform.GetScaleX() != 1.0f) { window.transform.SetScale(1.0f); }

		UpdatePageMark();
	}

	//表示
	public override void Show(int code)
	{
		base.Show(code);
	}

	//閉じる
	public override void Close()
	{
		base.Close();
		PlayStampWindow(false);
	}

	//Depth設定
	public override int SetDepth(int index, ePopupKind kind = ePopupKind.Normal)
	{
		var no = base.SetDepth(index, kind);

		// The root panel sits one above the dialog depth and every category panel one above that;
		// a base of 10 gives 11 and 12.
		m_panelRoot.depth = no + 1;
		for (int i = 0; i < m_Categorys.Length; i++)
		{
			m_Categorys[i].SetDepth(m_panelRoot.depth + 1);
		}
			

		return no;
	}

	//サイズセット
	public override void SetSize(Vector2 size)
	{
		//サイズを入れるとおかしくなるので
	}

	/** 初期化 */
	private IEnumerator OnSetup(InitData initData)
	{
		m_root.SetActive(true);
		// Starts off screen below, where PlayStampWindow(true) will slide it up from.
		m_root.transform.SetPosY(GetStartPosY());

		yield return null;	// Depthが設定されてから位置を算出し直す

		//アセットリクエスト
		List<ResourceRequestData> request_list = MasterStamp.GetRquestData();
		// Requests every stamp atlas, then polls each key once per frame until all are loaded,
		// before any tab builds its items.
		ResourceAtlas.Request(request_list);
		for( int i = 0; i < request_list.Count; i++ )
		{
			ResourceRequestData data = request_list[i];
			while (!ResourceAtlas.IsLoadCompleate(data.m_uKey))
			{
				yield return null;
			}
		}

		//カテゴリー初期化
		for (int i = 0; i < m_Categorys.Length; i++)
		{
			Category category = m_Categorys[i];
			// The array index becomes the category, so m_Categorys must be serialized in eCategory
			// order.
			category.Init((eCategory)i, OnChangeSelectPage, OnClickCallback);
		}
	
		//ユーザーデータから文字列をコピー
		MyUserData user_data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// Copied once here; the favorites badge in SelectCategory tests this copy, not the live
		// user data.
		m_strFaboriteIds = user_data.GetChatStampFaboriteIds();

		//各カテゴリの選択ページ番号
		int[] select_page_nos = new int[(int)eCategory.Num];
		for (int i = 0; i < select_page_nos.Length; i++)
		{
			select_page_nos[i] = 0;
		}

		//各カテゴリの選択ページ番号を保持しているとき
		//InitData からとってきてセットする
		if (initData != null)
		{
			select_page_nos[(int)eCategory.Stamp]             = initData.m_nSelectStampPageNo;             
			select_page_nos[(int)eCategory.FixedPhrase]       = initData.m_nSelectFixedPhrasePageNo;        
			select_page_nos[(int)eCategory.StampHistory]      = initData.m_nSelectStampHistoryPageNo;       
			select_page_nos[(int)eCategory.StampFaborite]     = initData.m_nSelectStampFaboritePageNo;      
		}

		//生成完了待ち
		for (int i = 0; i < m_Categorys.Length; i++)
		{
			Category category = m_Categorys[i];
			while (!category.IsCreateFinished())
			{
				yield return null;
			}

			// Each tab must finish building before it can jump to its saved page.
			category.GoToIndex(select_page_nos[i]);
		}

		//ウィンドウ開く挙動
		PlayStampWindow(true);
		// The 0.25 s slide is still running when the tab is chosen after 0.1 s, so close stays
		// disabled a little longer.
		yield return new WaitForSeconds(0.1f);

		//カテゴリ選択
		SelectCategory((initData != null) ? initData.m_eSelectCategory : eCategory.StampHistory);


	}

	//カテゴリ選択
	private void SelectCategory(eCategory category)
	{
		//選択カテゴリと同じだったら終了
		if (m_SelectCategory != null && m_SelectCategory.GetCategory() == category) { return; }

		// The shown tab's toggle is turned off and its collider disabled, so it can't be pressed
		// again while shown; all other tabs become pressable.
		for (int i = 0; i < m_Categorys.Length; i++)
		{
			if (i == (int)eCategory.FixedPhrase) { continue; }	// 定型文は無効化する

			bool isActive = ((int)category == i);
			m_Categorys[i].SetActive(isActive);
			m_tglButtons[i].value       = !isActive;
			m_colTglButtons[i].enabled = !isActive;
		}

		//スタンプ履歴カテゴリの履歴が一つもなければバッジを表示
		m_badgeNoStampHistory.gameObject.SetActive
		(
			//スタンプ履歴カテゴリのとき
			category == eCategory.StampHistory &&
			//カウントが０のとき
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetChatStampUseHistory().Count <= 0
		);

		//バッジ文言
		m_badgeNoStampHistory.GetLabel().text = TextGetter.Get("GuildChatStampDialog_NoStampHistory");

		//バッジ表示
		bool isBadge = ((category == eCategory.StampFaborite) &&
						((m_strFaboriteIds == null) || (m_strFaboriteIds == string.Empty)));
		// The favorites badge shows only on the favorites tab, when the copied id string is null
		// or empty.
		m_badgeNoFaboriteStampHistory.gameObject.SetActive(isBadge);
		
		//バッジ文言
		m_badgeNoFaboriteStampHistory.GetLabel().text = TextGetter.Get("GuildChatStampDialog_NoFavoriteStamp");

		// The underline is hidden only on the history tab.
		m_sprUnderLine.gameObject.SetActive(category != eCategory.StampHistory);
		// Set before the flags so the next UpdatePageMark reads the new tab.
		m_SelectCategory = m_Categorys[(int)category];

		//ページマーク更新リクエスト
		Util.SetBit(ref m_uStatus, (uint)eStatus.PageMarkUpdate);
	}

	//ページマーク更新
	private void UpdatePageMark()
	{
		//ページマーク更新要求が来ていないとき
		if( m_SelectCategory == null || !Util.IsBit(m_uStatus, (uint)eStatus.PageMarkUpdate) ) { return; }
		// While the tab is still building, the flags stay set, so the update is tried again next
		// frame.
		if (!m_SelectCategory.IsCreateFinished()) { return; }

		//ページ枚数格納
		int nPageNum = m_SelectCategory.GetPageNum();

		//履歴画面は一ページしかない
		if (m_SelectCategory.GetCategory() == eCategory.StampHistory)
		{
			// A count of zero hides every dot in the loops below.
			nPageNum = 0;
		}

		//作成が必要
		if( Util.IsBit(m_uStatus, (uint)eStatus.PageMarkCreateUpdate) && m_lStampPageMark.Count < nPageNum )
		{
			// The dot pool only grows: with 2 dots held and 5 pages needed it creates 3, and a
			// later tab with fewer pages hides the extra dots.
			int nNum = nPageNum - m_lStampPageMark.Count;
			for( int i = 0; i < nNum; ++i )
			{
                //生成 & 追加
                UISprite sprMark = Instantiate(m_prefabPageMark) as UISprite;
				sprMark.transform.AttachParent(m_rootPageMark);
				m_lStampPageMark.Add(sprMark);
			}
		}

		//位置変更が必要
		if( Util.IsBit(m_uStatus, (uint)eStatus.PageMarkPosUpdate) )
		{
			//先頭から作成
			float fTop = 80 * (nPageNum - 1) / 2.0f;
			// Dots are 80 units apart and centred on 0; for 3 pages fTop is 80, giving x = -80, 0
			// and 80.
			for ( int i = 0; i < nPageNum; ++i ) {
				float x = (80 * i) - fTop;
				GameObject gm = m_lStampPageMark[ i ].gameObject;
				gm.transform.SetPosX( x );
				gm.SetActive(true);
            }

			//足りない分は非表示
			for( int i = nPageNum; i < m_lStampPageMark.Count; ++i ) { m_lStampPageMark[i].gameObject.SetActive(false); }
		}

		//ページ枚数
		int num = m_SelectCategory.GetSelectPageNo();
		for ( int i = 0; i < m_lStampPageMark.Count; ++i) {
			// Dots beyond the page count keep their sprite disabled; the selected page gets the
			// first sprite name and every other dot the second.
			m_lStampPageMark[i].enabled = (nPageNum > i);
			m_lStampPageMark[i].spriteName = (num == i) ? "guild_other_panelbadge01" : "guild_other_panelbadge02";
			// Resizes each dot to match its new sprite.
			m_lStampPageMark[i].MakePixelPerfect();
		}

		//ページマーク処理完了
		Util.ResetBit(ref m_uStatus, (uint)eStatus.PageMarkUpdate);
	}

	//ページ移動時処理
	private void OnChangeSelectPage(Category category)
	{
		//ページマークの表示更新リクエスト
		Util.SetBit(ref m_uStatus, (uint)eStatus.PageMarkDispUpdate);
	}

	//選択結果をコールバックで送信
	private void SendResult(uint select_id = ResultData.CONST_NO_SELECTED_ID, string message = null)
	{
		//コールバックが登録されていないとき終了
		if (m_CallbackEx == null) { return; }

		// Snapshots the current tab and every tab's page so the caller can reopen where the user
		// left off; m_SelectCategory must already be set.
		ResultData data = new ResultData();

		//情報読み込み
		data.m_eSelectCategory = m_SelectCategory.GetCategory();
		data.m_nSelectStampPageNo = m_Categorys[(int)eCategory.Stamp].GetSelectPageNo();
		data.m_nSelectFixedPhrasePageNo = m_Categorys[(int)eCategory.FixedPhrase].GetSelectPageNo();
		data.m_nSelectStampHistoryPageNo = m_Categorys[(int)eCategory.StampHistory].GetSelectPageNo();
		data.m_nSelectStampFaboritePageNo = m_Categorys[(int)eCategory.StampFaborite].GetSelectPageNo();

		data.m_uSelectId = select_id;
		data.m_strMessage = message;
		m_CallbackEx(data);
	}

	private void OnClickCallback(uint id)
	{
		//コールバックが登録されているとき
		if (m_CallbackEx != null)
		{
			// Stamp ids become the stamp tag followed by the id, so id 12 gives the tag then "12",
			// and each one moves to the front of the use history; fixed phrases send their master
			// text instead.
			string strMessage = string.Empty;
			eCategory category = m_SelectCategory.GetCategory();
			switch(category)
			{
				case eCategory.Stamp:
					{
						strMessage = GuildDataManager.CONST_STAMP_TAG + id;
						StampUseHistorySave(id);
					}
				break;
				case eCategory.FixedPhrase:
					{
						MasterBattleFixedPhrase.Data data = MasterBase<MasterBattleFixedPhrase, MasterBattleFixedPhrase.Data>.Get(id.ToString());
						strMessage = data.message;
					}
				break;
				case eCategory.StampHistory:
					{
						strMessage = GuildDataManager.CONST_STAMP_TAG + id;
						StampUseHistorySave(id);
					}
				break;
				case eCategory.StampFaborite:
					{
						strMessage = GuildDataManager.CONST_STAMP_TAG + id;
						StampUseHistorySave(id);
					}
				break;
				default:
				break;
			}
			SendResult(id, strMessage);
		}

		// Closes even when no callback is set, then stores the tab for the next opening.
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);

		//最後に開いていたカテゴリを設定
		GuildDataManager.SetOpenStampDialogCategoryPrev(m_SelectCategory.GetCategory());
	}

	/// <summary>
	/// Moves the chosen id to the front of the use history and raises its count: with 5→2 and 9→1,
	/// picking 9 gives 9→2 then 5→2; picking a new id 7 puts 7→1 first.
	/// </summary>
	private void StampUseHistorySave(uint id)
	{
		//ディクショナリからキーリストの取得
		Dictionary<string, string> historyDict = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetChatStampUseHistory();
		List<string> keyList = Enumerable.ToList(historyDict.Keys);
		List<string> valueList = Enumerable.ToList(historyDict.Values);

		int value = 1;
		//履歴に選択したスタンプがあるとき
		if (historyDict.ContainsKey(id.ToString()))
		{
			//選択したスタンプのValueを一つ増やす
			value = int.Parse(historyDict[id.ToString()]);
			value++;

			//リストから選択したスタンプのキーを削除する
			for(int i=0; i<keyList.Count; i++)
			{
				if (keyList[i] == id.ToString())
				{
					keyList.RemoveAt(i);
					valueList.RemoveAt(i);
					break;
				}
			}
		}

		//リストに選択したスタンプのキーを先頭に追加する
		keyList.Insert(0, id.ToString());
		valueList.Insert(0, value.ToString());

		//取得したキーリストでディクショナリを作成
		historyDict = new Dictionary<string, string>();
		// A new dictionary is filled in list order, so the chosen id is added first.
		for(int i=0; i<keyList.Count; i++)
		{
			historyDict.Add(keyList[i],valueList[i]);
		}

		//ユーザーデータにキーリストをセット
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetChatStampUseHistory(historyDict);

		//ユーザーデータのセーブ
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SaveUnitConfigData();
	}

	//画面を開くY位置取得
	private float GetStartPosY()
	{
		// Half the screen height in game units plus 600, negated, which puts the position 600
		// units past the bottom edge.
		return -(Configuration.DisplayToGame(UnityEngine.Screen.height / 2) + 600);
	}

	/// <summary>画面の開閉挙動</summary>
	private void PlayStampWindow(bool isOpen)
	{
		m_isCloseEnabled = false;

		float yTop = GetStartPosY();

		float yDown = -Configuration.DisplayToGame(UnityEngine.Screen.height / 2);

		// Opening snaps to that low point and moves up to the bottom edge; closing runs the other
		// way.
		m_root.transform.SetPosY(isOpen ? yTop : yDown);

		Hashtable hashtable = new Hashtable();
		hashtable.Add("y", isOpen ? yDown : yTop);
		hashtable.Add("time", 0.25f);
		hashtable.Add("isLocal", true);
		// iTween calls these completion methods by name on this object, so renaming them stops
		// m_isCloseEnabled from being turned back on.
		if (isOpen){ hashtable.Add("oncomplete", "OpenStampWindowAnimEnd"); }
		else{ hashtable.Add("oncomplete", "CloseStampWindowAnimEnd"); }
		hashtable.Add("oncompletetarget", this.gameObject);
		hashtable.Add("easetype", iTween.EaseType.linear);

		iTween.MoveTo(m_root, hashtable);
	}

	//--------------------------------------------
	//コールバック
	//--------------------------------------------

	//開く処理終了時コールバック
	private void OpenStampWindowAnimEnd()
	{
		m_isCloseEnabled = true;
	}

	//閉じる処理終了時コールバック
	private void CloseStampWindowAnimEnd()
	{
		m_isCloseEnabled = true;
	}

	//閉じるボタン
	public void OnClickClose()
	{
		if (m_isCloseEnabled)
		{
			OokamiSoundManager.PlaySeCancel();
			// Sends a result with no selection, so the caller still receives the current tab and
			// pages.
			SendResult();
			SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);

			//最後に開いていたカテゴリを設定
			GuildDataManager.SetOpenStampDialogCategoryPrev(m_SelectCategory.GetCategory());
		}
	}

	//スタンプカテゴリ選択時
	public void OnClickSelectCategoryStamp()
	{
		OokamiSoundManager.PlaySeOk();
		SelectCategory(eCategory.Stamp);

	}

	//定型文カテゴリ選択時
	public void OnClickSelectCategoryFixedPhrase()
	{
		OokamiSoundManager.PlaySeOk();
		// SelectCategory leaves the FixedPhrase panel, toggle and collider untouched, though the
		// category itself is still recorded.
		SelectCategory(eCategory.FixedPhrase);
	}

	//スタンプ履歴カテゴリ選択時
	public void OnClickSelectCategoryStampHistory()
	{
		OokamiSoundManager.PlaySeOk();
		SelectCategory(eCategory.StampHistory);
	}

	//お気に入りスタンプせんた時
	public void OnClickSelectCategoryStampFaborite()
	{
		OokamiSoundManager.PlaySeOk();
		SelectCategory(eCategory.StampFaborite);
	}
}
