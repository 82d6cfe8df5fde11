/*
 * Lets the player pick enhancement items from a grid and sell them in one request. Tapping a cell
 * goes through SelectSellEnhancement, which attaches or destroys a marker icon and keeps a running
 * count and coin total. UpdateSelectLabels then redraws the owned, cap, selected and price labels.
 * OnClickSell sends the MstFoodId of every selected item. On success the selection is cleared, the
 * grid is rebuilt from the player's current food list and the labels are refreshed. Returning from
 * the detail screen skips the reset in OnEnable, so the selection survives that round trip.
 */
using UnityEngine;
using System.Collections.Generic;

public class GardenEnhancementSellListMenu : OokamiBaseMenu
{
	[SerializeField] UIButton m_BtnClear = null;
	[SerializeField] UIButton m_BtnSell  = null;

	[SerializeField] GameObject m_MenuFooter = null;
	[SerializeField] GameObject m_prefabSelectedIcon = null;
	[SerializeField] IconBadge  m_NoItemMessage = null;
	
	/// <summary>
	/// Maps each selected grid item to the marker icon parented under it. SelectSellEnhancement and
	/// SellParamClear change this dictionary, m_selectedIconList and m_count together, so its key
	/// count always equals m_count.
	/// </summary>
	Dictionary<EnhancementListGridItem,GameObject> m_selectedIcon = new Dictionary<EnhancementListGridItem,GameObject>();
	List<GameObject> m_selectedIconList = new List<GameObject>();
	/// <summary>
	/// Holds the number of selected items and the sum of their sell_coin values, which the
	/// SelectNum and SellPrice labels show.
	/// </summary>
	int m_count;
	int m_value;

	enum eLabelKind
	{
		ScreenTitle = 0,
		SelectNum,
		SelectMax,
		SellPrice,
		HaveNum,
		HaveMax,
		ButtonClear,
		ButtonSell,
		NoItemMessage,
		HaveEnhancementCafe,
		HaveEnhancementFactory,
		HaveEnhancementFarm,
        HaveEnhancementGod,
	};

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GardenEnhancementSellListMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenWarehouseMenu);
		
		// Sets the footer's local y to the w component of the display area reported for
		// m_PrefabAnchor. The x and z values keep their prefab values.
		Vector4 footerArea = SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea (m_PrefabAnchor);
		Vector3 pos = m_MenuFooter.transform.localPosition;
		pos.y = footerArea.w;
		m_MenuFooter.transform.localPosition = pos;
	}

	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);

        // Coming back from the detail screen returns before the selection is cleared and the grid
        // rebuilt, so the items the player had marked stay marked.
        if ((int)SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GardenEnhancementDetailMenu)
        {
            return;
        }

		// Shows the selection cap that SelectSellEnhancement enforces.
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.SelectMax],  OokamiConst.CNT_SELECTED_ICONS.ToString(), UtilColor.White);
		SellParamClear();
		UpdateSelectLabels();
        // Resets the scroll position and enables the setup animation before the grid is rebuilt
        // from the current food list.
        m_creator.resetEnabled = true;
		m_creator.ResetPos();
        m_creator.SetSetupAnim(true, true);
        m_creator.SetPageProcEnabled(true);
		CreateEnhancementOnesList();
	}

	void Start()
	{
		BaseMenuStart();
		
		OokamiUtil.SetLabelL( m_Labels[(int)eLabelKind.NoItemMessage],  TextGetter.Get("GardenEnhancementSellListMenu_NoItemMessage"), UtilColor.White);
		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.ButtonClear],    TextGetter.Get("Button_Clear"),UtilColor.White);
		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.ButtonSell],     TextGetter.Get("Button_Sell"),UtilColor.White);
		
		m_NoItemMessage.SetText( m_Labels[(int)eLabelKind.NoItemMessage].text, true );
		
		m_BtnClear.SetEnable(m_Labels[(int)eLabelKind.ButtonClear], true, UtilColor.GreenOutLine);
		m_BtnSell.SetEnable(m_Labels[(int)eLabelKind.ButtonSell], true, UtilColor.GreenOutLine);
		
		// Once the scroll list finishes initializing, ScrollListInitCallback adds 90 to the last
		// container panel's height.
		m_creator.SetInitFinishCallback(ScrollListInitCallback);
	}
	void Update()
	{
		CheckSelfDelete();
	}
	
	void OnDisable()
	{
	}
	
    void ScrollListInitCallback()
	{
        AddLastContainerPanelHeight(90);
    }

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenEnhancementSellListMenu_Title");
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
        ScreenTransitions(SceneManager.eScreenState.GardenWarehouseMenu);
	}

	/// <summary>
	/// 売却ボタン：選んだ強化素材を売る
	/// </summary>
	public void OnClickSell()
	{
		// The OK sound plays even when nothing is selected. An empty selection then returns
		// without sending a request.
		OokamiSoundManager.PlaySeOk();
		if (m_count == 0)
		{
			return;
		}
		List<int> ids = new List<int>();
		// Collects the master food id of each selected item. The dictionary holds each grid item
		// at most once, so every selected cell contributes exactly one id.
		foreach (EnhancementListGridItem item in m_selectedIcon.Keys)
		{
			ids.Add(((UserFoodData)item.GetParameter()).MstFoodId);
		}
		new NetworkAPI_EnhancementSell().Run(ids.ToArray(), OnSuccessEnhancementSell);
	}

	public void OnClickClear()
	{
		OokamiSoundManager.PlaySeCancel();
		// Destroys the marker icons and zeroes the count and total, then UpdateValue redraws the
		// labels with 0 selected and 0 coins.
		SellParamClear();
		UpdateValue();
	}

	public void OnClickExtend()
	{
		OokamiSoundManager.PlaySeOk();
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		string consumeStr = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();

		// Opens a Yes/No popup whose message shows the cost string and the current enhancement
		// cap. On Yes, if IsConsumeOrbAndMoon returns false the moon shop popup opens instead.
		// Otherwise the extension request is sent and ExtendCallback redraws the labels so HaveMax
		// reflects the new cap. The handler returns true in both branches.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			TextGetter.Get("PopupTitle_ExpandEnhancement"), 
			string.Format(TextGetter.Get("PopupMessage_ExpandEnhancement"), consumeStr, myData.GetEnhancementMax()),
			() =>
			{
				if ( !SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon() )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
					return true;
				}
				SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserEnhancement(this.ExtendCallback);
				return true;
			}, BaseDialog.eTextAnchor.Center );
	}

	private void ExtendCallback()
	{
		UpdateSelectLabels();
	}
	
	public override void PreviousInit()
	{
		// Sizes the scroll list around the current footer height plus this screen's fixed offset
		// of 145. With a footer 100 high, AutoResize receives (-100, 245).
		int offsetFooterHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();

		const int offsetY= 145;
		m_creator.AutoResize( -offsetFooterHeight, offsetY+offsetFooterHeight);
	}

	/// <summary>
	/// Toggles one grid item in or out of the sale selection. Adding is refused once m_count
	/// reaches CNT_SELECTED_ICONS. The marker is parented to the cell at unit scale and zero
	/// offset. Example: selecting items worth 100 and 250 coins gives m_count 2 and m_value 350.
	/// Tapping the first again destroys its marker and leaves 1 and 250.
	/// </summary>
	public void SelectSellEnhancement(object param)
	{
		EnhancementListGridItem item = (EnhancementListGridItem)param;
		
		if ( !m_selectedIcon.ContainsKey(item) )
		{
			if(m_count>=OokamiConst.CNT_SELECTED_ICONS)return;
			GameObject selectedIcon = Instantiate(m_prefabSelectedIcon)as GameObject;
			selectedIcon.transform.parent = item.gameObject.transform;
			selectedIcon.transform.localScale = Vector3.one;
			selectedIcon.transform.localPosition = Vector3.zero;
			m_selectedIcon.Add(item,selectedIcon);
			m_selectedIconList.Add(selectedIcon);
			m_count++;
			m_value += ((UserFoodData)item.GetParameter()).MasterData.sell_coin;
		}
		else
		{
			if(m_count<=0) return;
			GameObject selectedIcon = m_selectedIcon[item];
			m_selectedIcon.Remove(item);
			m_selectedIconList.Remove(selectedIcon);
			Destroy(selectedIcon);
			m_count--;
			m_value -= ((UserFoodData)item.GetParameter()).MasterData.sell_coin;
		}

		UpdateValue();
	}
	
	public void GoToDetail(object param)
	{
		// Stores the tapped item under "EnhancementDetail" and this screen's number under
		// "ReturnBack" as transfer data, then switches to the detail screen.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("EnhancementDetail",param);
		
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack",(int)m_ScreenNo);
		
		ScreenTransitions(SceneManager.eScreenState.GardenEnhancementDetailMenu);
	}
	
	public void UpdateValue()
	{
		UpdateSelectLabels();
	}
	
	/// <summary>
	/// Recomputes every label from the player's current data rather than from cached values, so it
	/// gives correct results after a sale, an extension or a selection change.
	/// </summary>
	void UpdateSelectLabels()
	{
		MyUserData MyData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		// Holds per-category totals indexed by enhancement_cd, which must lie in 0–4, the array's
		// range. haveSum adds FoodCount across all entries, so stacks of 3 and 4 give 7.
		int[] haveCount = new int[5]{0,0,0,0,0};
		int haveSum = 0;

		List<UserFoodData> enhancementList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FoodList;
		foreach(UserFoodData userEnhancement in enhancementList)
		{
			haveCount[userEnhancement.MasterData.enhancement_cd] += userEnhancement.FoodCount;
			haveSum += userEnhancement.FoodCount;			
		}

		// Only the Cafe, Factory, Farm and FarmGod totals get their own label. A count under any
		// other code still goes into haveSum.
		SetHaveCount(m_Labels[(int)eLabelKind.HaveEnhancementCafe]   , haveCount[(int)UserFoodData.eFoodType.Cafe]);
		SetHaveCount(m_Labels[(int)eLabelKind.HaveEnhancementFactory], haveCount[(int)UserFoodData.eFoodType.Factory]);
		SetHaveCount(m_Labels[(int)eLabelKind.HaveEnhancementFarm]   , haveCount[(int)UserFoodData.eFoodType.Farm]);
		SetHaveCount(m_Labels[(int)eLabelKind.HaveEnhancementGod]    , haveCount[(int)UserFoodData.eFoodType.FarmGod]);

		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.HaveNum], haveSum.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.HaveMax],  MyData.GetEnhancementMax().ToString(), UtilColor.White);

		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.SelectNum],  m_count.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.SellPrice],  m_value.ToString(), UtilColor.White);
	}

	private void SetHaveCount(UILabel lbl,int count)
	{
		// Formats the count through the Format_NeedCount text.
		OokamiUtil.SetLabelS( lbl,  string.Format(TextGetter.Get("Format_NeedCount"),count), UtilColor.White);
	}

	//API成功時に呼ばれる
	void OnSuccessEnhancementSell(NetworkAPI_Base api){
		// Success handler for the sale request. It plays the sell sound and runs the post-sale
		// reset.
		OokamiSoundManager.PlaySe(eSeId.MyPage_Sell);
		this.CallbackEnhancemenetSellSuccessOk();
	}

	//API失敗時に呼ばれる
	void OnErrorEnhancementSell(NetworkAPI_Base api){
	}
	
	bool CallbackEnhancemenetSellSuccessOk(){
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Sell);
		// Clears the selection, then rebuilds the grid from the updated food list with the first
		// setup-animation flag false (OnEnable passes true), then redraws the labels.
		SellParamClear();
        m_creator.SetSetupAnim(false, true);
		CreateEnhancementOnesList();
		UpdateValue();
		return true;
	}
	
	void CreateEnhancementOnesList()
	{
		// GetFoodSingleList supplies the grid. Tapping a cell toggles its selection, and the
		// second callback opens the detail screen. ChkNoItems then runs on the rebuilt list.
		List<UserFoodData> enhancementOnesList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetFoodSingleList();

	    CreateList(enhancementOnesList, 5, SelectSellEnhancement, GoToDetail);

        ChkNoItems(m_creator);
	}

	void SellParamClear()
	{
        // Destroys each marker before clearing the collections. Clearing alone would leave the
        // icons attached under their grid items.
        foreach(EnhancementListGridItem item in m_selectedIcon.Keys)
		{
			Destroy(m_selectedIcon[item]);
		}
		m_selectedIcon.Clear();
		m_selectedIconList.Clear();
		m_count = 0;
		m_value = 0;
	}
}
