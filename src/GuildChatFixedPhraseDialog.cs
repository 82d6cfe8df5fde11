/*
 * Shows a panel that slides up from below the screen and holds chat categories (stamps, fixed
 * phrases, stamp history, favourites) as pages of items. Setup runs as a coroutine: it waits for
 * the stamp atlases and for each category's pages to be built, restores saved page positions, then
 * selects a category. Tapping an item builds a message, records stamp use, passes a ResultData to
 * the caller's callback and closes the popup. SelectCategory and the page-change callback set bits
 * in m_uStatus, and OnUpdate reads them to rebuild the page-mark dots later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildChatFixedPhraseDialog : SubDialog
{
	/// <summary>
	/// Holds the category to show and each category's page, so a reopened dialog can restore them;
	/// by default the category is FixedPhrase and every page is 0.
	/// </summary>
	public class InitData
	{
		public InitData()
		{
			this.m_eSelectCategory = GuildChatStampDialog.eCategory.FixedPhrase;
		}

		public GuildChatStampDialog.eCategory m_eSelectCategory { get; set; }
		public int m_nSelectStampPageNo { get; set; }
		public int m_nSelectFixedPhrasePageNo { get; set; }
		public int m_nSelectStampHistoryPageNo { get; set; }
		public int m_nSelectStampFaboritePageNo { get; set; }
		
		/// <summary>
		/// Copies all five fields from another instance; a null argument throws.
		/// </summary>
		public void SetData(InitData data)
		{
			m_eSelectCategory = data.m_eSelectCategory;
			m_nSelectStampPageNo = data.m_nSelectStampPageNo;
			m_nSelectFixedPhrasePageNo = data.m_nSelectFixedPhrasePageNo;
			m_nSelectStampHistoryPageNo = data.m_nSelectStampHistoryPageNo;
			m_nSelectStampFaboritePageNo = data.m_nSelectStampFaboritePageNo;
		}
	}

    /// <summary>
    /// Extends InitData, so the caller can keep the category and page it carries and pass them back
    /// in as the next InitData.
    /// </summary>
    public class ResultData : InitData
    {
        /// <summary>
        /// Marks a cancel: SendResult uses it by default when the close button is pressed, and
        /// IsSelected returns false for it.
        /// </summary>
        public const uint CONST_NO_SELECTED_ID = uint.MaxValue;

        public ResultData()
        {
        }
        
        public uint m_uSelectId { get; set; }
		public string m_strMessage { get; set; }

        public bool IsSelected()
        {
            return m_uSelectId != CONST_NO_SELECTED_ID;
        }
    };

	/// <summary>
	/// Bit flags kept in m_uStatus; PageMarkUpdate is 1 + 2 + 4 = 7, all three flags together.
	/// </summary>
	private enum eStatus
	{
		None				= 0,
		PageMarkCreateUpdate= 1,
		PageMarkPosUpdate	= 2,
		PageMarkDispUpdate	= 4,
		PageMarkUpdate 		= PageMarkCreateUpdate + PageMarkPosUpdate + PageMarkDispUpdate,		
	};
	
	[SerializeField] private GameObject m_root;
	[SerializeField] private GameObject m_rootPageMark;
	[SerializeField] private UISprite m_prefabPageMark;
	[SerializeField] private UIPanel m_panelRoot;
	[SerializeField] private Category[] m_Categorys;
	[SerializeField] private UISprite m_sprUnderLine;

	[SerializeField]
	private IconBadge m_badgeNoStampHistory;
	[SerializeField]
	private IconBadge m_badgeNoFaboriteStampHistory;

	/// <summary>
	/// False while the slide tween runs, so OnClickClose ignores taps until a tween completion
	/// handler sets it.
	/// </summary>
	private bool m_isCloseEnabled;
	/// <summary>
	/// Pool of page-mark sprites that grows to the largest page count seen and never shrinks;
	/// surplus marks are hidden.
	/// </summary>
	private List<UISprite> m_lStampPageMark = new List<UISprite>();

	private bool m_isSelectπCategoryStamp;
	private int m_nSelectPageNo;
	private uint m_uStatus;
	private Category m_SelectCategory;
	private DialogCallbackEx m_CallbackEx;

	/// <summary>
	/// exParam must be a Hashtable; a missing "InitData" entry gives null, and OnSetup then uses
	/// FixedPhrase and page 0. The coroutine runs on MenuManager's instance, not on this component.
	/// </summary>
	public override void Init(stDialogEntity param)
	{
		m_isCloseEnabled = false;
		m_CallbackEx = param.exFunc;

		Hashtable ht = param.exParam as Hashtable;
		InitData initData = ht["InitData"] as InitData;
		
		MenuManager.Instance.StartCoroutine(OnSetup(initData));
	}
	
	protected override void OnUpdate()
	{
		// Each frame, resets the window scale whenever its X scale is not 1.
		if(window.transform.GetScaleX() != 1.0f)
		{
			window.transform.SetScale(1.0f);
		}
	
		UpdatePageMark();
	}
	
	public override void Show(int code)
	{
		base.Show(code);
	}
	
	public override void Close()
	{
		// After the base close, slides the panel back down; the close button stays disabled until
		// that tween ends.
		base.Close();
	
		PlayStampWindow(false);
	}

	public override int SetDepth(int index, ePopupKind kind = ePopupKind.Normal)
	{
		// Draws the root panel one above the dialog and every category scroll panel one above
		// that, e.g. dialog depth 10 gives root 11 and categories 12.
		int depth = base.SetDepth(index, kind);
		m_panelRoot.depth = depth + 1;
		
		for(int i = 0;i < m_Categorys.Length;i++)
		{
			m_Categorys[i].SetDepth(m_panelRoot.depth+1);
		}
		
		return depth;
	}

	public override void SetSize(Vector2 size)
	{
	}
	
	private IEnumerator OnSetup(InitData initData)
	{
		m_root.SetActive(true);
		// Parks the panel below the screen and waits one frame before loading.
		m_root.transform.SetPosY(GetStartPosY());
		yield return null;
		
		List<ResourceRequestData> request_list = MasterStamp.GetRquestData();
		// Requests all stamp atlases, then polls each key once per frame; setup continues only
		// after every atlas reports loaded.
		ResourceAtlas.Request(request_list);
		for(int i = 0;i < request_list.Count;i++)
		{
			ResourceRequestData data = request_list[i];
			while(ResourceAtlas.IsLoadCompleate(data.m_uKey) == false)
			{
				yield return null;
			}
		}

		for(int i = 0;i < m_Categorys.Length;i++)
		{
			Category category = m_Categorys[i];
			// The array index is cast to the category enum, so m_Categorys must be ordered to
			// match eCategory.
			category.Init((GuildChatStampDialog.eCategory)i, OnChangeSelectPage, OnClickCallback);
		}

		// Saved page per category, indexed by enum value; every entry stays 0 when there is no
		// InitData.
		int[] select_page_nos = new int[4];
		for(int i = 0; i< select_page_nos.Length; i++)
		{
			select_page_nos[i] = 0;
		}
		if(initData != null)
		{
			select_page_nos[(int)GuildChatStampDialog.eCategory.Stamp] = initData.m_nSelectStampPageNo;
			select_page_nos[(int)GuildChatStampDialog.eCategory.FixedPhrase] = initData.m_nSelectFixedPhrasePageNo;
			select_page_nos[(int)GuildChatStampDialog.eCategory.StampHistory] = initData.m_nSelectStampHistoryPageNo;
			select_page_nos[(int)GuildChatStampDialog.eCategory.StampFaborite] = initData.m_nSelectStampFaboritePageNo;
		}

		for(int i = 0;i < m_Categorys.Length;i++)
		{
			Category category = m_Categorys[i];
			// A category is moved to its saved page only after its CenterRoot reports it has
			// finished initialising.
			while(category.IsCreateFinished() == false)
			{
				yield return null;
			}

			category.GoToIndex(select_page_nos[i]);
		}

		// Slides the panel up, then waits 0.1 seconds before selecting a category, which schedules
		// the page marks.
		PlayStampWindow(true);

		yield return new WaitForSeconds(0.1f);

		SelectCategory(initData != null ? initData.m_eSelectCategory : GuildChatStampDialog.eCategory.FixedPhrase);
	}
	
	private void SelectCategory(GuildChatStampDialog.eCategory category)
	{
		// Selecting the current category again returns early, so the page marks are not rebuilt.
		if(m_SelectCategory != null && m_SelectCategory.GetCategory() == category)
		{
			return;
		}

		// This loop shows or hides only the FixedPhrase panel; the other panels keep their current
		// active state.
		for(int i = 0; i < m_Categorys.Length; i++)
		{
			if(i != (int)GuildChatStampDialog.eCategory.FixedPhrase)
			{
				continue;
			}

			bool is_active = ((int)category == i);
			m_Categorys[i].SetActive(is_active);
		}
		
		// The underline is hidden only for StampHistory.
		m_sprUnderLine.gameObject.SetActive(category != GuildChatStampDialog.eCategory.StampHistory);
		m_SelectCategory = m_Categorys[(int)category];
		
		// Sets all three page-mark bits, so the next OnUpdate creates, positions and redraws the
		// marks.
		Util.SetBit(ref m_uStatus, (uint)eStatus.PageMarkUpdate);
	}
	
	private void UpdatePageMark()
	{
		// Returns while no category is selected, the bits are unset or the category's pages are
		// not built yet; the bits stay set, so the work runs on a later frame.
		if(m_SelectCategory == null || Util.IsBit(m_uStatus, (uint)eStatus.PageMarkUpdate) == false || m_SelectCategory.IsCreateFinished() == false)
		{
			return;
		}
	
		int disp_num = m_SelectCategory.GetPageNum();

		if(Util.IsBit(m_uStatus, (uint)eStatus.PageMarkCreateUpdate) != false)
		{
			// Creates only the marks the pool still lacks.
			if(m_lStampPageMark.Count < disp_num)
			{
				int create_num = disp_num - m_lStampPageMark.Count;
				
				for(int i = 0;i < create_num;i++)
				{
					UISprite sprPageMark = UnityEngine.Object.Instantiate(m_prefabPageMark) as UISprite;
					sprPageMark.transform.AttachParent(m_rootPageMark);
					m_lStampPageMark.Add(sprPageMark);
				}
			}
		}
		
		if(Util.IsBit(m_uStatus, (uint)eStatus.PageMarkPosUpdate) != false)
		{
			// Spaces the marks 80 units apart, centred on zero: with 3 pages, start is 80 and the
			// marks sit at -80, 0 and 80.
			float start_pos_x = (80 * (disp_num - 1)) / 2.0f;
			for(int i = 0;i < disp_num;i++)
			{
				float pos_x = (80 * i) - start_pos_x;
				GameObject obj = m_lStampPageMark[i].gameObject;
				obj.transform.SetPosX(pos_x);
				obj.SetActive(true);
			}
			
			for(int i = disp_num;i < m_lStampPageMark.Count;i++)
			{
				m_lStampPageMark[i].gameObject.SetActive(false);
			}
		}
		
		// The current page's mark uses badge01 and the rest use badge02; marks past the page count
		// are disabled.
		int select_page = m_SelectCategory.GetSelectPageNo();
		for(int i = 0;i < m_lStampPageMark.Count;i++)
		{
			m_lStampPageMark[i].enabled = (disp_num > i);
			m_lStampPageMark[i].spriteName = (select_page == i) ? "guild_other_panelbadge01" : "guild_other_panelbadge02";
			m_lStampPageMark[i].MakePixelPerfect();
		}
		
		// Clears all three bits, so nothing more happens until a selection or page change sets one
		// again.
		Util.ResetBit(ref m_uStatus, (uint)eStatus.PageMarkUpdate);
	}

	/// <summary>
	/// Category calls this when the centred page changes; only the display bit is set, so the marks
	/// are redrawn but not recreated or moved.
	/// </summary>
	private void OnChangeSelectPage(Category category)
	{
		Util.SetBit(ref m_uStatus, (uint)eStatus.PageMarkDispUpdate);
	}

	//選択結果送信
	private void SendResult(uint select_id = ResultData.CONST_NO_SELECTED_ID, string message = null)
	{
		// Without a callback nothing is sent. Only the FixedPhrase page number is filled in, so
		// the other page numbers in the result stay 0.
		if(m_CallbackEx == null)
		{
			return;
		}

        ResultData data = new ResultData();
		data.m_eSelectCategory = m_SelectCategory.GetCategory();
        data.m_nSelectFixedPhrasePageNo = m_Categorys[(int)GuildChatStampDialog.eCategory.FixedPhrase].GetSelectPageNo();
        data.m_uSelectId = select_id;
        data.m_strMessage = message;

        m_CallbackEx(data);
	}

	private void OnClickCallback(uint id)
	{
		if(m_CallbackEx != null)
		{
			string message = string.Empty;
			// The three stamp categories send the stamp tag followed by the id and record the use;
			// FixedPhrase sends the phrase text looked up by the id as a string key.
			switch (m_SelectCategory.GetCategory())
			{
				case GuildChatStampDialog.eCategory.Stamp:
					message = GuildDataManager.CONST_STAMP_TAG + id;
					StampUseHistorySave(id);
					break;
				case GuildChatStampDialog.eCategory.FixedPhrase:
					MasterBattleFixedPhrase.Data data = MasterBattleFixedPhrase.Get(id.ToString());
					message = data.message;
					break;
				case GuildChatStampDialog.eCategory.StampHistory: 
					message = GuildDataManager.CONST_STAMP_TAG + id;
					StampUseHistorySave(id);
					break;
				case GuildChatStampDialog.eCategory.StampFaborite: 
					message = GuildDataManager.CONST_STAMP_TAG + id;
					StampUseHistorySave(id);
					break;
			}

			// 決定結果送信.
			SendResult(id, message);
		}

		// とじる.
		MenuManager.Instance.ClosePopup(this.code);

		// The popup closes even when there is no callback, and GuildDataManager keeps the category
		// for the next opening.
		GuildDataManager.SetOpenFixedPhraseDialogCategoryPrev(m_SelectCategory.GetCategory());
	}

	void StampUseHistorySave(uint id)
	{
		// Moves the id to the front with its count raised by one. Example: history
		// {"5":"2","9":"1"} and id 9 give use_num 2, keys [9,5] and values [2,2].
		Dictionary<string, string> history = PlayerManager.Instance.GetMyData().GetChatStampUseHistory();		//最新順
		List<string> keys = history.Keys.ToList();
		List<string> values = history.Values.ToList();

		int use_num = 1;

		// int.Parse throws if the stored count is not numeric.
		if( history.ContainsKey(id.ToString()) )
		{
			//今選択したIDが履歴の中にあったら
			use_num = int.Parse(history[id.ToString()]);
			use_num++;

			for( int i=0; i<keys.Count; i++ )
			{
				if( keys[i] == id.ToString() )
				{
					//古い履歴情報を削除
					keys.RemoveAt(i);
					values.RemoveAt(i);
					break;
				}
			}
		}
		
		keys.Insert(0, id.ToString());
		values.Insert(0, use_num.ToString());			//履歴保存時点での使用回数にしておこう。いつか使えるかもしれない。

		// Builds a new dictionary, adding entries in list order so the selected id is added first.
		history = new Dictionary<string, string>();		//最新順

		for( int i=0; i<keys.Count; i++ )
		{
			history.Add(keys[i], values[i]);
		}


		PlayerManager.Instance.GetMyData().SetChatStampUseHistory( history );
		// Stores the new history on the player data and then saves the unit config data.
		PlayerManager.Instance.GetMyData().SaveUnitConfigData();
	}

	private float GetStartPosY()
	{
		// Goes half the screen height (in game units) below the centre, then 600 more, which is
		// the off-screen parking point.
		return -Configuration.DisplayToGame(Screen.height >> 1) - 600.0f;
	}

	private void PlayStampWindow(bool isOpen)
	{
		// Opening jumps to the off-screen point and tweens up to the bottom edge in 0.25 seconds;
		// closing does the reverse. Either completion handler re-enables the close button.
		m_isCloseEnabled = false;
	
		float open_pos = GetStartPosY();
		float close_pos = -Configuration.DisplayToGame(Screen.height >> 1);
	
		m_root.transform.SetPosY(isOpen ? open_pos : close_pos);
		
		Hashtable ht = new Hashtable();
		ht.Add("y", isOpen ? close_pos : open_pos);
		ht.Add("time", (0.25f));
		ht.Add("isLocal", true);
		
		if(isOpen)
		{
			ht.Add("oncomplete", "OpenStampWindowAnimEnd");	
		}
		else
		{
			ht.Add("oncomplete", "CloseStampWindowAnimEnd");
		}
		
		// iTween calls the oncomplete method by name on this gameObject.
		ht.Add("oncompletetarget", gameObject);
		ht.Add("easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(m_root, ht);
	}

	private void OpenStampWindowAnimEnd()
	{
		m_isCloseEnabled = true;
	}

	private void CloseStampWindowAnimEnd()
	{
		m_isCloseEnabled = true;
	}

	// X（閉じる）ボタンクリック.
	public void OnClickClose()
	{
		// Ignored while a tween runs; otherwise it sends a cancel result using SendResult's
		// default arguments.
		if (m_isCloseEnabled)
		{
			OokamiSoundManager.PlaySeCancel();
			SendResult();
	
			MenuManager.Instance.ClosePopup(code);

			GuildDataManager.SetOpenFixedPhraseDialogCategoryPrev(m_SelectCategory.GetCategory());
		}
	}
	
	// スタンプカテゴリボタンクリック.
	public void OnClickSelectCategoryStamp()
	{
		OokamiSoundManager.PlaySeOk();
		SelectCategory(GuildChatStampDialog.eCategory.Stamp);
	}

	// 定型文カテゴリボタンクリック.
	public void OnClickSelectCategoryFixedPhrase()
	{
		OokamiSoundManager.PlaySeOk();
		SelectCategory(GuildChatStampDialog.eCategory.FixedPhrase);
	}

	// 履歴　　　カテゴリボタンクリック.
	public void OnClickSelectCategoryStampHistory()
	{
		OokamiSoundManager.PlaySeOk();
		SelectCategory(GuildChatStampDialog.eCategory.StampHistory);
	}

	// お気に入り カテゴリボタンクリック.
	public void OnClickSelectCategoryStampFaborite()
	{
		OokamiSoundManager.PlaySeOk();
		SelectCategory(GuildChatStampDialog.eCategory.StampFaborite);
	}

	[System.Serializable]
	private class Category
	{
		[SerializeField] private UIPanel m_panelScrollView;
		[SerializeField] private CenterRoot m_CenterRoot;
		[SerializeField] private ICenterItem m_prefabItem;
		
		private GuildChatStampDialog.eCategory m_eCategory;
		private int m_SelectPageNo;
	
		private System.Action<Category> m_ChangeSelectCallback;

		public void Init(GuildChatStampDialog.eCategory category,
						System.Action<Category> callback,
						System.Action<uint> onClickCallback)
		{
			m_eCategory = category;
			m_SelectPageNo = 0;
			
			GuildChatSetupBaseComponent component = m_CenterRoot.GetComponent<GuildChatSetupBaseComponent>();
			Create(component.GetCenterItems(m_panelScrollView.depth+1, m_prefabItem, onClickCallback));
			m_ChangeSelectCallback = callback;

			m_CenterRoot.callback = OnChangeSelect;
		}

		public void Create(List<ICenterItem.stCenterItem> itemList)
		{
			m_CenterRoot.Init(itemList, itemList.Count > 2, false, 5.0f);
		}
		
		public void GoToIndex(int index)
		{
			m_CenterRoot.GoToIndex(index);
		}
	
		public GuildChatStampDialog.eCategory GetCategory()
		{
			return m_eCategory;
		}
	
		public int GetSelectPageNo()
		{
			return m_SelectPageNo;
		}
	
		public int GetPageNum()
		{
			return m_CenterRoot.GetChildrenLength();
		}
		
		public void SetDepth(int depth)
		{
			m_panelScrollView.depth = depth;
		}
	
		public void SetActive(bool isActive)
		{
			m_panelScrollView.gameObject.SetActive(isActive);
		}

		public bool IsCreateFinished()
		{
			return m_CenterRoot.m_isInitFinish;
		}

		private void OnChangeSelect(int index)
		{
			m_SelectPageNo = index;
			m_ChangeSelectCallback(this);
		}
	}
}
