/*
 * Lets the player pick enhancement materials for a base unit from either owned food items or owned
 * units, switching between the two lists with the title bar's right button. Food picks live in
 * m_selectedFood, where the same entry repeats once per copy chosen. Unit picks live in
 * m_selectedIcon and m_selectedIconList, each marked by an overlay icon created under its grid
 * item. m_count, m_value and m_unitTotalExp hold the running count, coin cost and exp.
 * OnEnableProc rebuilds both lists, reads transfer data, works out the per-item cost and starts
 * coroutines that wait for the scroll lists before collecting grid items and restoring an earlier
 * selection. OK and Return both move to UnitPowerUpMenu: OK sends the current selection, Return
 * sends the snapshot saved at the last confirm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * @file UnitSelectMultiPowerUpMenu.cs
 * @brief 合成素材選択画面用UIのクラス定義
 */
public class UnitSelectMultiPowerUpMenu : UnitFoodListMenu
{
	
	/// <summary>
	/// Bottom layout shown only in unit mode; ChangeLayoutProc and OnEnableProc set it active when
	/// m_isFood is false.
	/// </summary>
	[SerializeField] private GameObject m_ButtomLayout;
	/// <summary>
	/// Bottom layout shown only in food mode, the mirror of m_ButtomLayout.
	/// </summary>
	[SerializeField] private GameObject m_ButtomLayoutFood;
	/**
	 * @brief 選択済み食材用アイコンプレハブ
	 */
	[SerializeField]private GameObject m_prefabSectedIcon;
	/**
	 * @brief コインの合計
	 */
	[SerializeField]private UILabel m_lblCoin;

	/**
	 * @brief 食材数
	 */
	[SerializeField]private UILabel m_lblCount;
	
	/**
	 * @brief 経験値の合計
	 */
	[SerializeField]private UILabel m_lblExp;

	/**
	 * @brief 上限数表示用ラベル
	 */
	[SerializeField]private IconBadge m_iconBadge;

	/**
	 * @brief 上限数表示用アイコン
	 */
	[SerializeField]private UISprite m_greateIcon;

	/**
	 * @brief 上限数表示用アイコン
	 */
	[SerializeField]private UISprite m_goodIcon;

	/**
	 * @brief 食材リスト描画用クラス
	 */
	[SerializeField]private ScrollListCreator m_foodCreator;

	/**
	 * @brief ユニットリスト描画用クラス
	 */
	[SerializeField]private ScrollListCreator m_unitCreator;

	/// <summary>
	/// Passed to ChkNoItems with m_unitCreator, in the same way m_noItemObject is passed with the
	/// food list.
	/// </summary>
	[SerializeField]private GameObject m_noItemUnit;

	/**
	 * @brief ユニットリスト内のアイテムプレハブ
	 */
	[SerializeField]private BaseListItemContainer m_unitPrefabItems;
	/**
	 * @brief ユニットの育成基準コスト
	 */
	private int m_unitBaseCost;
	/**
	 * @brief ユニットの選択済み経験値の合計
	 */
	private float m_unitTotalExp = 0;
	/// <summary>
	/// m_unitTotalExp as it stood at the last OK or auto restore; OnClickReturn sends this instead
	/// of the live total.
	/// </summary>
	private float m_prevUnitTotalExp = 0;
	/**
	 * @brief 選択済みアイコンの数
	 */
	private int m_count = 0;
	
	/**
	 * @brief 選択済みアイコンのコイン合計値(所持コイン満タンチェックに使用)
	 */
	private int m_value = 0;

	/// <summary>
	/// m_value as it stood at the last OK or auto restore; OnClickReturn sends this as CoinValue.
	/// </summary>
	private int m_prevValue = 0;

	/**
	 * @brief ユニットの育成基準レベル
	 */
	private int m_unitBaseLevel = 1;
	/// <summary>
	/// Set true by OnClickReturn so that the next ScreenIn clears the selection; OK and the detail
	/// transitions set it false to keep it.
	/// </summary>
	private bool m_isReset = false;
	/// <summary>
	/// Capacity, coin and exp labels of the food bottom layout; UpdateValue fills the coin and exp
	/// labels in both layouts from the same totals.
	/// </summary>
	[SerializeField] private UILabel m_foodNum;
	[SerializeField] private UILabel m_foodCoin;
	[SerializeField] private UILabel m_foodExp;
	/// <summary>
	/// Set by InitIcons once the visible list's grid items are collected; SetInitItemList waits on
	/// this before matching items.
	/// </summary>
	private bool m_isInitIcons = false;
	/// <summary>
	/// True while the food list is shown; read from the "IsFood" transfer data and flipped by
	/// ChangeLayoutProc. Every selection branch depends on it.
	/// </summary>
	private bool m_isFood = true;

	/// <summary>
	/// Maps each selected unit grid item to its overlay object. Deselecting removes the entry and
	/// hides the overlay.
	/// </summary>
	private Dictionary<BaseGridItem, GameObject> m_selectedIcon = new Dictionary<BaseGridItem, GameObject>();
	/// <summary>
	/// Food grid items of the current food list, rebuilt by InitIconsFood after the list finishes
	/// building.
	/// </summary>
	private List<BaseGridItem> m_gridList = new List<BaseGridItem>();
	/// <summary>
	/// Unit grid items of the current unit list, rebuilt by InitIconsUnit.
	/// </summary>
	private List<BaseGridItem> m_gridListUnit = new List<BaseGridItem>();
	/// <summary>
	/// Overlay objects in selection order; reselecting a hidden one moves it to the end.
	/// </summary>
	private List<GameObject> m_selectedIconList = new List<GameObject>();

	/// <summary>
	/// Snapshot of the unit selection copied at OK or auto restore; OnClickReturn sends it back and
	/// OnEnableProc reselects it when not in auto mode.
	/// </summary>
	private Dictionary<BaseGridItem, GameObject> m_tmpSelectedIcon = new Dictionary<BaseGridItem, GameObject>();
	private List<GameObject> m_tmpSelectedIconList = new List<GameObject>();
	/// <summary>
	/// Comes from "IsAutoSetting"; when true, SetInitItemList reselects the items passed in
	/// "SelectedList".
	/// </summary>
	private bool m_isAuto = false;
	 
	/// <summary>
	/// Food grid items keyed by CreateKey(food id, column index), filled by SelectItems.
	/// </summary>
	private Dictionary<String, BaseGridItem> m_dic = new Dictionary<string, BaseGridItem>();
	
	/// <summary>
	/// Slot items showing the chosen foods. UpdateSelectedFoodIcon indexes up to
	/// CNT_SELECTED_ICONS2, so the serialized array needs at least that many entries.
	/// </summary>
	[SerializeField] private BaseGridItem[] m_selectedFoodItems = new BaseGridItem[OokamiConst.CNT_SELECTED_ICONS2];
	
	/// <summary>
	/// One entry per copy of a food chosen, so the same UserFoodData can appear several times, up
	/// to its FoodCount.
	/// </summary>
	private List<UserFoodData> m_selectedFood = new List<UserFoodData>();

	/// <summary>
	/// Snapshot of m_selectedFood taken at OK; OnClickReturn prefers it over the unit snapshot when
	/// it is not empty.
	/// </summary>
	private List<UserFoodData> m_tmpSelectedFood = new List<UserFoodData>();
	/// <summary>
	/// Unit whose detail screen was opened from this list; BackDetail checks it on return.
	/// </summary>
	protected UnitListGridItem m_selectedDetailItem = null;
	 
 
	
	/// <summary>
	/// The first CreateUnitList call uses StartInit and every later call uses ReInit.
	/// </summary>
	private bool m_isUnitInit = true;
	/// <summary>
	/// Per-rarity base rates from "EnhancementCostList". When it is null, the rate comes from
	/// MasterEnhancementCost instead.
	/// </summary>
	private List<NetworkAPI_CompositeGetEnhancementCost.ResultData> m_enhancementCostList;
	/**
	 * @brief 初期化処理
	 */
	private void Awake()
	{
		 
		// タイトル文字セット
		m_iconBadge.SetText(TextGetter.Get("UnitPowerUpSelect_Desc1"));
		// Places both icons relative to half the badge label width; with a 200-wide label,
		// m_greateIcon sits at x = -135 and m_goodIcon at x = -90.
		m_greateIcon.transform.SetPosX(-m_iconBadge.GetLabel().width/2-35);
		m_goodIcon.transform.SetPosX(-m_iconBadge.GetLabel().width/2+10);
		
		SetInfoMySelf();
		SetPreLoad();
		// Both bottom layouts are pushed down by the clipping size's y minus its w.
		m_ButtomLayout.transform.localPosition = new Vector3(0,-(SceneManager.Instance.m_CurrentScene.GetClippingSize().y - SceneManager.Instance.m_CurrentScene.GetClippingSize().w), 0);
		m_ButtomLayoutFood.transform.localPosition = new Vector3(0,-(SceneManager.Instance.m_CurrentScene.GetClippingSize().y - SceneManager.Instance.m_CurrentScene.GetClippingSize().w), 0);
	}

	/**
	 * @brief 食材リストのページ送り可否設定
	 */
	protected override void SetPageProcEnabled()
	{
		// Both list creators run with page processing turned off.
		m_creator.SetPageProcEnabled(false);
		m_unitCreator.SetPageProcEnabled(false);
	}
	 
	
	void Start()
	{
		// Once the unit list finishes building, UnitScrollListInitCallback enlarges its last row.
		m_unitCreator.SetInitFinishCallback(UnitScrollListInitCallback);
	}

	/**
	 * @brief Disable時処理
	 */
	private void OnDisable()
	{
		
	}
	 
	
	// 窓枠のセットアップ
	protected override void OnSetupTitleBar ()
	{
		// Mode and base unit come from the transfer data of the previous screen; sorting, costs
		// and exp all use m_baseUnit.
		m_isFood = (bool) SceneManager.Instance.GetTransferData("IsFood",false);
		m_baseUnit = SceneManager.Instance.GetTransferData("BaseUnit",false) as UserUnitListData;
		SetupTitleBar(OnClickReturn, OnClickChangeLayout);
	}

	/// <summary>
	/// Returns the units that can be used as material: the base unit itself, party members and
	/// favorites are removed, and the rest is ordered by UnitSort.
	/// </summary>
	private List<UserUnitListData> GetUnitList()
	{
		var userData = PlayerManager.Instance.GetMyData();
		var dataList = userData.GetSortedUnitList(-1, SceneManager.eScreenState.UnitSelectMultiPowerUpMenu);
		var removeList = new List<UserUnitListData>();
		for (int i = 0; i < dataList.Count; i++)
		{
			// Matches are collected first and removed in a second loop, so the list is not changed
			// while it is being indexed.
			if (dataList[i].UserUnitId == m_baseUnit.UserUnitId || userData.IsParty(dataList[i].UserUnitId) || dataList[i].Favorite == 1)
				removeList.Add(dataList[i]);
		}
		
		for (int i = 0; i < removeList.Count; i++)
			dataList.Remove(removeList[i]);
		
		removeList.Clear();
		
		dataList.Sort((UserUnitListData a, UserUnitListData b) =>
		{
			return UnitSort(a, b);
		});
		
		return dataList;
	}
	
	/**
	 * @brief 食材リストのソート
	 * @return List<UserFoodData>
	 */
	protected override List<UserFoodData> Sort()
	{
		// Sorts a new list built from the foods with a count above zero.
		List<UserFoodData> dataList = new List<UserFoodData>(PlayerManager.Instance.GetMyData().GetFoodLargerZeroList());

		MasterBreed.MasterBreedData breed = MasterBreed.Get(m_baseUnit.MasterData.unit_breed_cd.ToString());
		if (dataList.Count > 1)
		{
			dataList.Sort((UserFoodData a, UserFoodData b) =>
			{
				return FoodSort(a, b, breed);
			});
		}

		return dataList;
	}
	
	/// <summary>
	/// Foods with the same MstFoodId compare equal. Otherwise foods are ordered ascending by the
	/// base unit's like value for the breed code of the food's enhancement type and shot type, then
	/// by sort_no.
	/// </summary>
	private int FoodSort(UserFoodData aFood, UserFoodData bFood, MasterBreed.MasterBreedData breed)
	{
		if (aFood.MstFoodId == bFood.MstFoodId)
		{
			return 0;
		}
		
		int retval = (int)m_baseUnit.GetLikeFood(breed.GetCode((UserFoodData.eFoodType)aFood.MasterData.enhancement_cd), aFood.MasterData.shot_type_cd) - (int)m_baseUnit.GetLikeFood(breed.GetCode((UserFoodData.eFoodType)bFood.MasterData.enhancement_cd), bFood.MasterData.shot_type_cd);
		if (retval != 0) return retval;

		retval = DiffTwoValue(aFood.MasterData.sort_no, bFood.MasterData.sort_no);
		return retval;
	}

	/// <summary>
	/// Ascending by like value, then rarity, sort_no and level, with acquisition time as the final
	/// tie-break.
	/// </summary>
	private int UnitSort(UserUnitListData aUnit, UserUnitListData bUnit)
	{
		int retval = DiffTwoValue((int)m_baseUnit.GetLikeUnit(aUnit), (int)m_baseUnit.GetLikeUnit(bUnit));
		if (retval != 0) return retval;

		retval = DiffTwoValue(aUnit.MasterData.rarity, bUnit.MasterData.rarity);
		if (retval != 0) return retval;

		retval = DiffTwoValue(aUnit.MasterData.sort_no, bUnit.MasterData.sort_no);
		if (retval != 0) return retval;

		retval = DiffTwoValue(aUnit.Level, bUnit.Level);
		if (retval != 0) return retval;
		
		return aUnit.GotTime.CompareTo(bUnit.GotTime); 
	}

	/// <summary>
	/// Comparison by subtraction; with a = 3 and b = 5 it returns -2, or 2 when asc is false. Every
	/// call here uses the default ascending order.
	/// </summary>
	private int DiffTwoValue(int a, int b, bool asc = true)
	{
		if (asc)
		{
			return a - b;
		}
		else
		{
			return b - a;
		}
	}
	
	/// <summary>
	/// Packs units into rows of culumn cells. With 10 units and culumn 5, indexes 0 and 5 start new
	/// rows, giving 2 rows. Each cell gets a Hashtable holding the unit as "param" and the base
	/// unit as "unit".
	/// </summary>
	private void CreateUnitList(List<UserUnitListData> dataList, int culumn)
	{
		var param = new List<ScrollListCreator.stListItem>();

		ScrollListCreator.stListItem item = null;
		for (var i = 0; i < dataList.Count; i++)
		{
			if (i % culumn == 0)
			{
				item = new ScrollListCreator.stListItem(m_unitPrefabItems, new ArrayList(), false);
				param.Add(item);
			}

			var p = new System.Collections.Hashtable();

			p["param"] = dataList[i];
			p["unit"] = m_baseUnit;

			((System.Collections.ArrayList)item.param).Add(p);
		}

		if (m_isUnitInit)
		{
			m_unitCreator.SetTapAction(SelectTradeInItem, GoToDetail2);
			m_unitCreator.StartInit(param);
			m_isUnitInit = false;
		}
		else
		{
			m_unitCreator.ReInit(param);
		}
	}

	/// <summary>
	/// Restores a selection passed in through "SelectedList", and does so only in auto mode. It
	/// waits for m_isInitIcons so the grid lists exist, then saves the result as the snapshot.
	/// </summary>
	IEnumerator SetInitItemList(){
		if(!m_isAuto)yield break;
		m_tmpSelectedIcon.Clear();
		m_tmpSelectedIconList.Clear();
		m_tmpSelectedFood.Clear();
		
		while(!m_isInitIcons) yield return null;
		
		var selectedData = SceneManager.Instance.GetTransferData("SelectedList",true) as List<System.Object>;
		if (m_isFood)
		{
			// Each passed food selects the first grid item with the same MstFoodId, so a food
			// passed twice is counted twice.
			for (int i = 0; i < selectedData.Count; i++)
			{
				var item = selectedData[i] as UserFoodData;
				for (int j = 0; j < m_gridList.Count; j++)
				{
					var food = m_gridList[j].GetParameter() as UserFoodData;
					if (item.MstFoodId == food.MstFoodId)
					{
						SelectTradeInItem(m_gridList[j]);
						break;
					}
				}
			}
		}
		else
		{
			// A matched unit is removed from selectedData to shorten later searches, and the loop
			// stops once all are matched. Grid items must be UnitListGridItemInPowerUp.
			foreach (UnitListGridItemInPowerUp grid in m_gridListUnit)
			{
				for (int i = 0; i < selectedData.Count; i++)
				{
					var item = selectedData[i] as UserUnitListData;
					if (grid.m_param.UserUnitId == item.UserUnitId)
					{
						SelectTradeInItem(grid);
						selectedData.RemoveAt(i);
						break;
					}
				}
				if (selectedData.Count <= 0)
				{
					break;
				}
			}
		}

		if (m_isFood)
		{
			for (int i = 0; i < m_selectedFood.Count; i++)
			{
				m_tmpSelectedFood.Add(m_selectedFood[i]);
			}
		}
		else
		{
			foreach(var kv in m_selectedIcon)
			{
				m_tmpSelectedIcon.Add(kv.Key, kv.Value);
				m_tmpSelectedIconList.Add(kv.Value);
	
				var obj = kv.Key.GetParameter();
				// A unit with master id 109701 shows the Message_AlertHeroDelete popup and ends
				// the coroutine, leaving m_prevValue and m_prevUnitTotalExp unchanged.
				if (obj is UserUnitListData &&
					(obj as UserUnitListData).MasterData.mst_id == 109701)
				{
					MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Message_AlertHeroDelete"), null, null, BaseDialog.eTextAnchor.Center, false);
					yield break;
				}
	
			}
			
		}

		m_prevValue = m_value;
		m_prevUnitTotalExp = m_unitTotalExp;
	}

	

	/// <summary>
	/// When the unit list has more than one row, the last row gets the first row's height plus 120;
	/// a 200 first row makes it 320.
	/// </summary>
	void UnitScrollListInitCallback()
	{
		
		var items = m_unitCreator.GetListItems ();
		if (items != null && items.Count > 1)
		{
			var last = items.Count - 1;
			var i0CellHeight = items[0].GetPanelHeight();
			items[last].SetPanelHeight(i0CellHeight + 120);
		}
	}

	/// <summary>
	/// If anything is selected, asks for confirmation first; the text key gets a "2" suffix in unit
	/// mode. On yes it switches layout and then clears every selection, since the two modes keep
	/// separate totals.
	/// </summary>
	private void OnClickChangeLayout()
	{
		
		if(m_count != 0){
			var txt = string.Format(TextGetter.Get("PopupMessage_SelectPowerUpChangeAlert" + (m_isFood?string.Empty:"2")),
				m_isFood?TextGetter.Get("Currency_Unit"):TextGetter.Get("Currency_ExMaterial")
			);
			
			Func<bool> yesFunc = () =>
                        		{
                                    ChangeLayoutProc();
                                    ResetAll();
				                    return true;
                        		};
			MenuManager.Instance.ShowPopupYesNoPlane(string.Empty, txt, yesFunc);
			return;
		}
		
		ChangeLayoutProc();
	}
	
	private void ResetAll()
	{
		ResetSelectedItemsAll();
		UpdateValue();
		UpdateSelectedFoodIcon();
	}
	
	/// <summary>
	/// Flips the mode and refreshes the title bar, whose right button text depends on m_isFood. It
	/// then swaps the visible list and bottom layout and refreshes the capacity label. It does not
	/// touch the selection.
	/// </summary>
	private void ChangeLayoutProc()
	{
		m_isFood = !m_isFood;
		RefreshTitleBar();
		m_foodCreator.gameObject.SetActive(m_isFood);
		m_unitCreator.gameObject.SetActive(!m_isFood);
		m_ButtomLayout.gameObject.SetActive(!m_isFood);
		m_ButtomLayoutFood.gameObject.SetActive(m_isFood);
		if (m_isFood)
		{
			OokamiUtil.SetLabelS(m_foodNum, PlayerManager.Instance.GetMyData().GetEnhancementMax().ToString());
		}
		else
		{
			OokamiUtil.SetLabelS(m_unitNum, PlayerManager.Instance.GetMyData().UnitList.Count + " / "
			+ PlayerManager.Instance.GetMyData().GetUnitMax());	

		}
	}

	/**
	 * @brief マスタの取得(食材)
	 */
	protected override void PreActions()
	{
		// Runs the master load on MenuManager's coroutine host rather than on this component.
		MenuManager.Instance.StartCoroutine(OnCheckPreActions());
	}
	
	/// <summary>
	/// Waits only for the visible list's items before setting m_isInitIcons; the other list is
	/// collected in the background.
	/// </summary>
	private IEnumerator InitIcons()
	{
		if (m_isFood)
		{
			yield return StartCoroutine(InitIconsFood());
			StartCoroutine(InitIconsUnit());
		}
		else
		{
			yield return StartCoroutine(InitIconsUnit());
			StartCoroutine(InitIconsFood());
		}
		m_isInitIcons = true;
		
	}
		
	/// <summary>
	/// Polls every frame until the food list reports initFinish, then flattens every row's items
	/// into m_gridList.
	/// </summary>
	private IEnumerator InitIconsFood()
	{
		while(!m_creator.initFinish) yield return null;

		
		var items = m_creator.GetListItems ();
		m_gridList.Clear();
		foreach (var item in items)
		{
			var icons = ((GridListItemContainer)item).GetItems();
			foreach (var icon in icons)
			{
				m_gridList.Add(icon as FoodListGridItem);
			}
		}
	}

	/// <summary>
	/// Same as InitIconsFood, for the unit list and m_gridListUnit.
	/// </summary>
	private IEnumerator InitIconsUnit()
	{
		while(!m_unitCreator.initFinish) yield return null;

		
		var unititems = m_unitCreator.GetListItems ();
		m_gridListUnit.Clear();
		foreach (var item in unititems)
		{
			var icons = ((GridListItemContainer)item).GetItems();
			foreach (var icon in icons)
			{
				m_gridListUnit.Add(icon as UnitListGridItem);
			}
		}
	}
	
	/**
	 * @brief マスタ取得を確認する
	 */
	IEnumerator OnCheckPreActions()
	{
		// Loads the enhancement cost master, polls until reading completes, then reports success
		// to the base screen.
		MasterEnhancementCost.Create("enhancementCost", true);
		while(!MasterEnhancementCost.IsReadCompleta())
			yield return null;

		m_PreActionCallback(true);
	}

	/**
	 * @brief 経験値獲得詳細から戻る
	 */
	protected override void BackDetail () 
	{
        // Acts only in unit mode. If the unit viewed in detail became a favorite, it is
        // deselected: its overlay is destroyed and the count, coin and exp are reduced. The list
        // is rebuilt because GetUnitList excludes favorites.
        if (m_isFood)
        {
            return;
        }
		if (IsPreviousScreenDetails(null) && m_selectedDetailItem != null && m_selectedDetailItem.m_param.Favorite == 1)
		{
			// お気に入りの場合は選択解除して戻る
			if (m_selectedIcon.ContainsKey(m_selectedDetailItem) == true)
			{
				GameObject obj = m_selectedIcon[m_selectedDetailItem];
				m_selectedIcon.Remove(m_selectedDetailItem);
				GameObject.Destroy(obj);
				
				// 入力しているコイン値を更新する
				m_count--;
				m_value -= m_unitBaseCost * m_unitBaseLevel;
				m_unitTotalExp -= this.AddUnitValue(m_selectedDetailItem.GetParameter() as UserUnitListData);

				CreateUnitList(GetUnitList(), OokamiConst.CNT_GRID_LENGTH_NORMAL);
			}
			
			CreateUnitList(GetUnitList(), OokamiConst.CNT_GRID_LENGTH_NORMAL);
			// Totals and icons are refreshed after a short delay rather than right away.
			StartCoroutine(ValueUpdate());
		}
	}

	/// <summary>
	/// Waits 0.1 seconds, then refreshes labels, enabled states and food slots.
	/// </summary>
	private IEnumerator ValueUpdate()
	{
		yield return new WaitForSeconds(0.1f);
		this.UpdateValue();
		this.UpdateSelectIcons();
		this.UpdateSelectedFoodIcon();
	}
	
	/**
	 * @brief Enable時処理
	 */
	protected override void OnEnableProc()
	{
		// Clears every selection, reads auto mode and shows the list and layout that match
		// m_isFood.
		ResetSelectedItemsAll();
		UpdateValue();
		UpdateSelectedFoodIcon();
		
		System.Object isAuto = SceneManager.Instance.GetTransferData("IsAutoSetting",true);
		if(isAuto != null){
			m_isAuto = (bool)isAuto;
		}else{
			m_isAuto = false;
		}

		m_foodCreator.gameObject.SetActive(true);
		m_unitCreator.gameObject.SetActive(true);
		m_ButtomLayoutFood.gameObject.SetActive(true);
		m_ButtomLayout.gameObject.SetActive(true);
		m_foodCreator.gameObject.SetActive(m_isFood);
		m_unitCreator.gameObject.SetActive(!m_isFood);
		m_ButtomLayoutFood.gameObject.SetActive(m_isFood);
		m_ButtomLayout.gameObject.SetActive(!m_isFood);
		// Sort order and index are taken from the player data for this screen number.
		PlayerManager.Instance.GetMyData().SetSortAscendDescend(m_ScreenNo);
        lastSortNum = PlayerManager.Instance.GetMyData().GetSortIndex (m_ScreenNo);
		
		CreateUnitList(GetUnitList(),OokamiConst.CNT_GRID_LENGTH_NORMAL);
		
		if (m_isFood)
		{
			OokamiUtil.SetLabelS(m_foodNum, PlayerManager.Instance.GetMyData().GetEnhancementMax().ToString());
		}
		else
		{
			OokamiUtil.SetLabelS(m_unitNum, PlayerManager.Instance.GetMyData().UnitList.Count + " / "
			+ PlayerManager.Instance.GetMyData().GetUnitMax());	

		}

		ChkNoItems(m_foodCreator, m_noItemObject);
		ChkNoItems(m_unitCreator, m_noItemUnit);
		
        //更新
        m_selectedIcon.Clear ();
		m_selectedIconList.Clear();
		m_selectedFood.Clear();

		// Outside auto mode, food mode drops its snapshot and stored totals, so a later Return
		// sends an empty selection. Unit mode reselects each item kept in the unit snapshot.
		if(!m_isAuto){
			if (m_isFood)
			{
				m_tmpSelectedFood.Clear();
				m_prevValue = 0;
				m_prevUnitTotalExp = 0;
			}
			else
			{
				foreach(var kv in m_tmpSelectedIcon)
				{
					SelectTradeInItem(kv.Key);
				}
			}
		}

		// Reset before InitIcons so SetInitItemList waits for the newly built lists.
		m_isInitIcons = false;
		StartCoroutine(InitIcons());
		
		// Each selected item adds base rate times base level to m_value. Example: rate 100 at
		// level 20 adds 2000 per item, so 3 items give 6000. If the server list has no entry for
		// this rarity, the rate stays 0.
		m_unitBaseLevel = m_baseUnit.Level;
		MasterEnhancementCost.MasterEnhancementCostData enhancementCostData = MasterEnhancementCost.Get(m_baseUnit.MasterData.rarity.ToString());
		m_enhancementCostList = SceneManager.Instance.GetTransferData("EnhancementCostList", true) as List<NetworkAPI_CompositeGetEnhancementCost.ResultData>;
		int baseRateUnit = 0;
		if (m_enhancementCostList != null)
		{
			for (int i = 0; i < m_enhancementCostList.Count; i++)
			{
				if (m_enhancementCostList[i].m_rarity == m_baseUnit.MasterData.rarity)
				{
					baseRateUnit = m_enhancementCostList[i].m_base_rate;
					break;
				}
			}
		}
		else
		{
			baseRateUnit = enhancementCostData.base_rate;
		}
		m_unitBaseCost = baseRateUnit;

        #region 初期選択
        // The restore and key indexing run as coroutines; the icon refresh below works on whatever
        // grid lists exist at this moment.
        StartCoroutine(SetInitItemList());

        StartCoroutine(SelectItems());
        UpdateSelectIcons();
        UpdateSelectedFoodIcon();
        #endregion

        // Tapping a filled slot removes that food through OnClickSelectedFood.
        for(int i=0; i < m_selectedFoodItems.Length; ++i){
        	m_selectedFoodItems[i].SetTapAction(OnClickSelectedFood, null);
        }

        
	}

	protected override void CompleteScreenInHandler (OnComplete _callback)
	{
		base.CompleteScreenInHandler (_callback);

	}
	
	protected override void CompleteScreenOutHandler (OnComplete _callback)
	{
		base.CompleteScreenOutHandler (_callback);
		// Leaving for any screen other than a detail screen clears the selection.
		if (!m_moveDetail) {
			ResetSelectedItemsAll ();
		}
	}

	/// <summary>
	/// Waits for the food list, indexes each food grid item by food id and column, then refreshes
	/// icons and slots.
	/// </summary>
	private IEnumerator SelectItems()
	{
		while(!m_creator.initFinish) yield return null;

		var items = m_creator.GetListItems ();
		for (int i = 0; i < items.Count; i++)
		{
			var icons = ((GridListItemContainer)items[i]).GetItems();
			for (int k = 0; k < icons.Length; k++)
			{
				var item = icons[k] as FoodListGridItem;
				if (item != null)
				{
					string id = CreateKey(item.GetFoodId(), k);
					m_dic[id] = item;
				}
			}
		}
        
		// 選択状態を更新する
		this.UpdateSelectIcons();
		
        this.UpdateSelectedFoodIcon();
	}
	
	/// <summary>
	/// Food id 12 in column 3 gives the key "12:3".
	/// </summary>
	private string CreateKey(int id, int i)
	{
		return id + ":" + i;
	}

	/**
	 * @brief 強化素材詳細画面へ遷移する
	 */
	public override void GoToDetailProc()
	{
        m_isReset = false;
		ScreenTransitions(SceneManager.eScreenState.UnitFoodDetailMenu);
	}

	/**
	 * @brief 自身の画面情報
	 */
	protected override void SetInfoMySelf(){
		
		// Adds the "PreLoad2" ids to the preload list, adding 2315 to that list first if it is
		// missing.
		SetScreenNo(SceneManager.eScreenState.UnitSelectMultiPowerUpMenu);
		
		List<int> prelist = SceneManager.Instance.GetTransferData("PreLoad2",false) as List<int>;
		if(prelist != null){
			if(!prelist.Contains(2315)){
				prelist.Add(2315);
			}
			m_PreLoadList.AddRange(prelist);
		}

	}


	protected override void SetPreLoad()
	{
		m_PreLoadList.Add(2301);
	}

	protected override void SetTapAction()
	{
		m_creator.SetTapAction(SelectTradeInItem, GoToDetail);
	}

	public override void PreviousInit(){
		// Both lists are resized from the footer height; a footer of 100 gives AutoResize(-100,
		// 240).
		int intH = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight() ;
		m_creator.AutoResize(-intH, intH + 140);
		m_unitCreator.AutoResize(-intH, intH + 140);
	}

	/**
	 * @brief ユニット詳細画面へ遷移する。
	 * @param param UnitListGridItem型からparameterを取得する。
	 */
	private void GoToDetail2(System.Object param)
	{
		// The current mode is saved so that OnSetupTitleBar restores it on return. m_moveDetail
		// keeps the selection through the screen-out.
		m_selectedDetailItem = (UnitListGridItem)param;
		
		SceneManager.Instance.SetTransferData("IsFood", m_isFood);
		
		m_isReset = false;
		m_moveDetail = true;
		UnitDetailMenu.Prepare(m_ScreenNo, ((UnitListGridItem)param).GetParameter() as UserUnitListData, m_PreLoadList);
		ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu);
	}
	
	/**
	 * @brief 決定ボタンを押下時の処理
	 */
	public void OnClickOK()
	{
        // Takes a snapshot of the current selection, builds the list to send, and stops with an
        // alert if it contains a unit with master id 109701.
        OokamiSoundManager.PlaySeOk();
        m_isReset = false;

		m_tmpSelectedIcon.Clear();
		m_tmpSelectedIconList.Clear();
		m_tmpSelectedFood.Clear();
		
		var selectedList = new List<System.Object>();
		if (m_isFood)
		{
			for (int i = 0; i < m_selectedFood.Count; i++)
			{
				m_tmpSelectedFood.Add(m_selectedFood[i]);
				selectedList.Add(m_selectedFood[i]);
			}
		}
		else
		{
			foreach(var kv in m_selectedIcon)
			{
				m_tmpSelectedIcon.Add(kv.Key, kv.Value);
				m_tmpSelectedIconList.Add(kv.Value);
				
				var obj = kv.Key.GetParameter();
				if (obj is UserUnitListData &&
					(obj as UserUnitListData).MasterData.mst_id == 109701)
				{
					MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Message_AlertHeroDelete"), null, null, BaseDialog.eTextAnchor.Center, false);
					return;
				}
				selectedList.Add(obj);
				
			}
			
		}
		
		m_prevValue = m_value;
		m_prevUnitTotalExp = m_unitTotalExp;

		SceneManager.Instance.SetTransferData("CoinValue", m_value);
		// Exp is rounded up, so 12.3 is sent as 13.
		SceneManager.Instance.SetTransferData("ExpValue", Mathf.CeilToInt(m_unitTotalExp));
		SceneManager.Instance.SetTransferData("SelectedList", selectedList);
		SceneManager.Instance.SetTransferData("IsFood", m_isFood);
		
		this.ScreenTransitions(SceneManager.eScreenState.UnitPowerUpMenu);
	}

	/**
	 * @brief クリアボタンを押下時の処理
	 */
	public void OnClickClear()
	{
        // Clears every selection and refreshes labels and slots.
        OokamiSoundManager.PlaySeCancel();
        this.ResetSelectedItemsAll();
        this.UpdateValue();
        this.UpdateSelectedFoodIcon();
	}

	/**
	 * @brief 戻るボタンを押下時の処理
	 */
	public override void OnClickReturn()
	{
        // Drops the live selection and returns the snapshot from the last confirm along with its
        // stored coin and exp. m_isReset makes the next ScreenIn clear again.
        OokamiSoundManager.PlaySeCancel();
        UpdateValue();
        UpdateSelectedFoodIcon();

		m_isReset = true;
        ResetSelectedItemsAll();
		var selectedList = new List<System.Object>();
		
		if (m_tmpSelectedFood.Count > 0)
		{
			for (int i = 0; i < m_tmpSelectedFood.Count; i++)
			{
				selectedList.Add(m_tmpSelectedFood[i]);
			}
		}
		else
		{
			foreach(var kv in m_tmpSelectedIcon)
			{
				selectedList.Add(kv.Key.GetParameter());
			}
			
		}
		
               
		SceneManager.Instance.SetTransferData("CoinValue", m_prevValue);
		SceneManager.Instance.SetTransferData("ExpValue", Mathf.CeilToInt(m_prevUnitTotalExp));
		SceneManager.Instance.SetTransferData("SelectedList", selectedList);
			
		ScreenTransitions(SceneManager.eScreenState.UnitPowerUpMenu);
	}
	
	/**
	 * @brief 所持拡張を押下時の処理
	 */
	public override void OnClickExpand()
	{
        // Food mode expands enhancement capacity and unit mode expands unit capacity. When the
        // orb-and-moon check fails, the moon shop popup is shown instead of running the API.
        OokamiSoundManager.PlaySeOk();
        MyUserData myData = PlayerManager.Instance.GetMyData();
        
        if (m_isFood)
        {
		string cost = PlayerManager.Instance.GetCostMessage();
		MenuManager.Instance.ShowPopupYesNoPlane(
			TextGetter.Get("PopupTitle_ExpandUnit"),
			String.Format(TextGetter.Get("PopupMessage_ExpandEnhancement"), cost, myData.GetEnhancementMax()), 
				() =>
				{
					if(!PlayerManager.Instance.IsConsumeOrbAndMoon()){
						MenuManager.Instance.ShowPopupMoveMoonShop();
						return true;
					}
					RunExpandAPI();
					return true;							
				});
        } else {
		string cost = PlayerManager.Instance.GetCostMessage();
		string message;
		// The plural message key is used when the current currency is OrbAndMoon.
		if(PlayerManager.Instance.GetCurrentCd() == OokamiConst.eCurrencyCd.OrbAndMoon)
		{
			message = String.Format(TextGetter.Get("PopupMessage_ExpandUnit_Plural"), cost, myData.GetUnitMax());
		} else {
			message = String.Format(TextGetter.Get("PopupMessage_ExpandUnit"), cost, myData.GetUnitMax());
		}                

		MenuManager.Instance.ShowPopupYesNoPlane(
			TextGetter.Get("PopupTitle_ExpandUnit"),
			message,
			() =>
			{
				if(!PlayerManager.Instance.IsConsumeOrbAndMoon()){
					MenuManager.Instance.ShowPopupMoveMoonShop();
					return true;
				}
				RunExpandUserUnitAPI();
				return true;	
			});
        }
	}
	
	/// <summary>
	/// Removes one copy of the tapped slot's food and lowers the totals by that copy's cost and
	/// exp. It then decrements the select count of the first matching food grid item. Empty slots
	/// return early.
	/// </summary>
	private void OnClickSelectedFood(System.Object param){
		FoodListGridItem f = param as FoodListGridItem;
		UserFoodData userFoodData = f.GetParameter() as UserFoodData;
		
		if(userFoodData==null){
			return;
		}
        OokamiSoundManager.PlaySeCancel();

	   	int indexOfUserFoodData = m_selectedFood.IndexOf(userFoodData);
		if(indexOfUserFoodData>=0){
			m_selectedFood.RemoveAt(indexOfUserFoodData);
		}
		
		m_count--;
		m_value -= m_unitBaseCost * m_unitBaseLevel;
        m_unitTotalExp -= userFoodData.GetExpValue(m_baseUnit);

		for(int i=0; i < m_gridList.Count; ++i){
			UserFoodData foodData = m_gridList[i].GetParameter() as UserFoodData;
			if(foodData.MstFoodId == userFoodData.MstFoodId ) {
				FoodListGridItem foodGridItem = m_gridList[i] as FoodListGridItem;
				foodGridItem.SetSelectCount(foodGridItem.GetSelectCount()-1);
				break;
			}
		}
		
		this.UpdateValue();
		this.UpdateSelectedFoodIcon();
	}

	/**
	 * @brief 所持数拡張のAPI実行
	 */
	private void RunExpandUserUnitAPI()
	{
		// Unit capacity expansion; the callback refreshes the "count/max" label.
		PlayerManager.Instance.SendExtendUserUnit(OnSuccessUserUnitCallback);
	}

	/**
	 * @brief 所持数拡張のAPIの成功時の処理
	 */
	private void OnSuccessUserUnitCallback()
	{
		OokamiUtil.SetLabelS(m_unitNum,PlayerManager.Instance.GetMyData().UnitList.Count + "/"
			+ PlayerManager.Instance.GetMyData().GetUnitMax());
	}

	/**
	 * @brief 強化所持数拡張のAPI実行
	 */
	private void RunExpandAPI()
	{
		// Enhancement capacity expansion; on success the capacity label and every food grid item's
		// count color are refreshed.
		PlayerManager.Instance.SendExtendUserEnhancement(OnSuccessCallback);
	}

	/**
	 * @brief 強化所持数拡張のAPIの成功時の処理
	 */
	private void OnSuccessCallback()
	{
		OokamiUtil.SetLabelS(m_foodNum, PlayerManager.Instance.GetMyData().GetEnhancementMax().ToString());
		if (m_isFood)
		{
			for (int i = 0; i < m_gridList.Count; i++)
			{
				(m_gridList[i] as FoodListGridItem).UpdateCountColor();
			}
		}
	}
	
	/**
	 * @brief 強化素材の削除するかどうかの選択結果に応じたボタン時の処理
	 * @param i 押されたボタン:0
	 * @return bool 常にtrueを返します。
	 */
	private bool TapTradeInDialog(int i)
	{
		// Button 0 removes the foods held by the m_selectedIcon keys from the player's data. It
		// returns true whatever the button.
		if (i == 0)
		{
			List<UserFoodData> removeList = new List<UserFoodData>();
			foreach(BaseGridItem itme in m_selectedIcon.Keys)
			{
				removeList.Add(itme.GetParameter() as UserFoodData);
			}
			PlayerManager.Instance.GetMyData().RemoveFoodList(removeList);
		}
		return true;
	}

	/**
	 * @brief 所持食材の選択した時の処理
	 */
	private void SelectTradeInItem(System.Object param)
	{
		// Food mode adds one copy and refuses it when the cap is reached or every owned copy is
		// chosen. Example: FoodCount 2 with 2 already chosen gives 1 + 2 > 2, so the pick is
		// rejected. Unit mode toggles the tapped item.
		BaseGridItem item = (BaseGridItem)param;

		if (m_isFood)
		{
			if (m_selectedFood.Count >= OokamiConst.CNT_SELECTED_ICONS2)
			{
				return;
			}

			UserFoodData foodData = item.GetParameter() as UserFoodData;
            if (1 + FoodCountValueInList(m_selectedFood, foodData) > foodData.FoodCount)
            {
                return;
            }
			m_selectedFood.Add(foodData);

			m_value += m_unitBaseCost * m_unitBaseLevel;
	        m_unitTotalExp += (item.GetParameter() as UserFoodData).GetExpValue(m_baseUnit);
	        m_count++;

			FoodListGridItem foodGridItem = item as FoodListGridItem;
			foodGridItem.SetSelectCount(foodGridItem.GetSelectCount()+1);
		}
		else
		{
			// An item counts as selected only while its overlay is active in the hierarchy.
			bool isContain = (m_selectedIcon.ContainsKey(item) && m_selectedIcon[item].activeInHierarchy);
	 		
			if(!isContain){
				if (m_count >= OokamiConst.CNT_SELECTED_ICONS2)
				{
					return;
				}
				
				//すでに選択済みの場合は順番を末尾へ回す
				if(m_selectedIcon.ContainsKey(item)){
					GameObject obj = m_selectedIcon[item];
					m_selectedIconList.Remove(obj);
					m_selectedIconList.Add(obj);
	                obj.SetActive(true);
				}else{
	                GameObject obj = GameObject.Instantiate(m_prefabSectedIcon) as GameObject;
	                obj.transform.parent = item.gameObject.transform;
	                obj.transform.localScale = Vector3.one;
	                obj.transform.localPosition = Vector3.zero;
	                m_selectedIcon.Add(item, obj);
					m_selectedIconList.Add(obj);
				}
				
            	m_count++;
              	m_value += m_unitBaseCost * m_unitBaseLevel;
                if (m_isFood)
                {
                    m_unitTotalExp += (item.GetParameter() as UserFoodData).GetExpValue(m_baseUnit);
                }
                else
                {
                    m_unitTotalExp += AddUnitValue(item.GetParameter() as UserUnitListData);
                }
			}else{
				// Deselecting hides the overlay and removes the entry, then lowers the totals by
				// the same amounts selecting added.
				if (m_count <= 0)
				{
					return;
				}
				GameObject obj = m_selectedIcon[item];
				m_selectedIcon.Remove(item);
				obj.SetActive(false);
              	m_count--;
              	m_value -= m_unitBaseCost * m_unitBaseLevel;
                if (m_isFood)
                {
                    m_unitTotalExp -= (item.GetParameter() as UserFoodData).GetExpValue(m_baseUnit);
                }
                else
                {
                    m_unitTotalExp -= AddUnitValue(item.GetParameter() as UserUnitListData);
                }
			}
			
		}
		
		this.UpdateValue();
		
		// 選択状態を更新する
		this.UpdateSelectIcons();
		
        this.UpdateSelectedFoodIcon();
        
	}
	
	public override void ScreenIn(OnComplete _callback)
    {
        base.ScreenIn(_callback);
        if (m_isReset)
        {
            ResetSelectedItemsAll();
        }
    }
    /// <summary>
    /// Overlays are hidden before the map is cleared because they stay parented under their grid
    /// items. The count, coin and exp totals are zeroed and every food grid count is set to 0.
    /// </summary>
    public void ResetSelectedItemsAll()
    {
        m_isReset = false;
        foreach (var key1 in m_selectedIcon.Keys)
        {
            m_selectedIcon[key1].SetActive(false);
        }
        for (int i = 0; i < m_gridList.Count; ++i)
        {
            (m_gridList[i] as FoodListGridItem).SetSelectCount(0);
        }
        m_count = 0;
        m_value = 0;
        m_unitTotalExp = 0;
		m_selectedIcon.Clear();
		m_selectedIconList.Clear();
		m_selectedFood.Clear();
    }

    /// <summary>
    /// Exp a unit gives is base_exp × level × like rate, rounded up. Example: base_exp 33 at level
    /// 7 with rate 1.2 gives 277.2, returned as 278.
    /// </summary>
    private float AddUnitValue(UserUnitListData unit)
    {
        int likeNum = (int)m_baseUnit.GetLikeUnit(unit);
        float likeRate = m_baseUnit.GetLikeRate(likeNum);
        return Mathf.CeilToInt(unit.MasterData.base_exp * unit.Level * likeRate);
	}
	
	public void UpdateValue(){
        float atackUp = 0;
		foreach (var selected in m_selectedIcon)
		{
			if (selected.Value.activeInHierarchy == false) { continue; }
			BaseGridItem item = selected.Key;
            if (m_isFood)
            {
                atackUp += (item.GetParameter() as UserFoodData).GetExpValue(m_baseUnit);
            }
            else
            {
                atackUp += AddUnitValue(item.GetParameter() as UserUnitListData);
            }
		}
		// The same totals go to both layouts' labels; the count shows as "n/CNT_SELECTED_ICONS2".
		OokamiUtil.SetLabelS(m_foodCoin, m_value.ToString());
		OokamiUtil.SetLabelS(m_foodExp, Mathf.CeilToInt(m_unitTotalExp).ToString());
		OokamiUtil.SetLabelS(m_lblCount,m_count.ToString() + "/" + OokamiConst.CNT_SELECTED_ICONS2);
		OokamiUtil.SetLabelS(m_lblCoin,m_value.ToString());
		OokamiUtil.SetLabelS(m_lblExp,Mathf.CeilToInt(m_unitTotalExp).ToString());

		UpdateSelectIcons();
	}
	
	/// <summary>
	/// A food grid item is disabled when the cap is reached or all its copies are chosen. An
	/// unselected unit grid item is disabled when the cap is reached. Selected units keep their
	/// state so they can still be deselected.
	/// </summary>
	private void UpdateSelectIcons()
	{
		foreach(BaseGridItem item in m_gridList)
		{
			FoodListGridItem gridItem = item as FoodListGridItem;
			UserFoodData data = gridItem.GetParameter() as UserFoodData;
			bool enableIcon = true;
            enableIcon = m_count < OokamiConst.CNT_SELECTED_ICONS2;
			if (data != null)
			{
				if (gridItem.GetSelectCount() == data.FoodCount)
				{
					enableIcon = false;
				}
			}
			item.SetEnableIcon(enableIcon);
		}
		
		foreach (BaseGridItem item in m_gridListUnit)
		{
			if (!m_selectedIcon.ContainsKey(item))
			{
				item.SetEnableIcon(m_count < OokamiConst.CNT_SELECTED_ICONS2);
				
			}
		}
	}
	
	/// <summary>
	/// Formats count into the Format_NeedCount text.
	/// </summary>
	private void SetNeedCount(UILabel lbl, int count)
	{
		OokamiUtil.SetLabelS(lbl, String.Format(TextGetter.Get("Format_NeedCount"), count));
	}

	
	private void UpdateSelectedIcon()
	{
	}
	
	/**
	 * @brief タイトルバーに表示するテキスト
	 */
	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_MaterialSelect");
	}
	
	/// <summary>
	/// Names the list that pressing the button switches to; RefreshTitleBar after a mode change
	/// picks up the new text.
	/// </summary>
	public override string GetTitleBarRightButtonText()
	{
		return m_isFood ? TextGetter.Get("Unit_TitleBarSide_Unit"): TextGetter.Get("Unit_TitleBarSide_PowerUpMaterial");
	}

    /// <summary>
    /// Counts how often value occurs using repeated IndexOf from the index after each match.
    /// Example: [A, B, A] with A finds index 0, then 2, and stops at the end, returning 2.
    /// </summary>
    public int FoodCountValueInList(List<UserFoodData> list, UserFoodData value)
    {
        int x = 0;
        int i = list.IndexOf(value);
        while (0 <= i)
        {
            x++;
            if ((i + 1) < list.Count)
            {
                i = list.IndexOf(value, i + 1);
            }
            else
            {
                break;
            }
        }
        return x;
    }
    
    /// <summary>
    /// Fills slots in order from the non-null chosen foods, reusing one Hashtable, then clears the
    /// remaining slots with a null param. With 3 foods chosen, slots 0 to 2 are filled and the rest
    /// are emptied.
    /// </summary>
    private void UpdateSelectedFoodIcon()
    {
        var loadedListCount = 0;
        Hashtable hash = new Hashtable();
        hash.Add("param", null);
        for (int i=0; i < m_selectedFood.Count; ++i) {
		if(m_selectedFood[i]!=null){
	        hash["param"] = m_selectedFood[i];
			
			m_selectedFoodItems[loadedListCount].Init(0, hash);
			loadedListCount++;
		}
        }
        for(int i = loadedListCount; i < OokamiConst.CNT_SELECTED_ICONS2; ++i){
		hash["param"] = null;
		m_selectedFoodItems[i].Init(0, hash);
        }
    }
}
