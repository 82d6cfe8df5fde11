/*
 * Shows the player's enhancement foods in a grid that runs in two phases: a List phase, where a
 * tap opens the detail screen, and a Sell phase, where a tap opens a trade-in popup. A sale is a
 * chain of callbacks. The tap opens the popup, TapTradeInDialog stores the chosen count and price,
 * a confirmation popup follows, and TapTradeInConfDialog sends the sell request. OnSuccessTradeIn
 * then rebuilds the list and clears the selection. Grid items are collected into m_gridItems only
 * after the list creator reports initFinish, and every phase change reapplies tap actions to all
 * collected items and to the creator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DepotEnhancementListMenu : UnitFoodListMenu
{
	private enum eLabelKind
	{
		ButtonClear,
		ButtonSell,
		ButtonGoToSell
	}

	public enum ePhaseState
	{
		List,
		Sell
	}

	[SerializeField]
	private GameObject m_prefabSectedIcon;

	[SerializeField]
	private UILabel m_lblCoin;

	[SerializeField]
	private UILabel m_lblSelectedCount;

	[SerializeField]
	private UILabel m_lblType1;

	[SerializeField]
	private UILabel m_lblType2;

	[SerializeField]
	private UILabel m_lblType3;

	[SerializeField]
	private GameObject m_ButtomLayout;

	[SerializeField]
	private UIButton m_BtnClear;

	[SerializeField]
	private UIButton m_BtnGoToSell;

	[SerializeField]
	private GameObject m_ListPhaseBG;

	[SerializeField]
	private GameObject m_SelectNum;

	[SerializeField]
	private GameObject m_SelectSellPrice;

	[SerializeField]
	private UILabel m_lblMessage;

	private int m_count;

	private int m_value;

	private int m_saleCount;

	private int m_saleDialogCode;

	private bool m_isDialogOpen;

	private bool m_isReset;

	private FoodListGridItem m_SaleFood;

	public GameObject m_ButtonClear;

	public GameObject m_ButtonGoToSell;

	private Dictionary<FoodListGridItem, GameObject> m_selectedIcon = new Dictionary<FoodListGridItem, GameObject>();

	private List<GameObject> m_selectedIconList = new List<GameObject>();

	private List<FoodListGridItem> m_gridItems = new List<FoodListGridItem>();

	private bool m_PhaseInitFlg;

	private ePhaseState m_CurrentPhase;

	private void Awake()
	{
		SetInfoMySelf();
		SetPreLoad();
		SetTapAction();
		// Offsets the bottom layout vertically by minus the difference between the y and w
		// components of the current scene's clipping size.
		m_ButtomLayout.transform.localPosition = new Vector3(0f, 0f - (SceneManager.Instance.m_CurrentScene.GetClippingSize().y - SceneManager.Instance.m_CurrentScene.GetClippingSize().w), 0f);
		// Starts in the List phase and switches to Sell only when the "FromOverUnitDialog"
		// transfer entry is present.
		SettingPhase(ePhaseState.List);
		if (SceneManager.Instance.GetTransferData("FromOverUnitDialog") != null)
		{
			SettingPhase(ePhaseState.Sell);
		}
	}

	/// <summary>
	/// Waits one frame at a time until the creator has finished building, then flattens the grid
	/// items of every container into m_gridItems. Each container is cast to GridListItemContainer,
	/// and each item is converted with `as`, so any item that is not a FoodListGridItem is added as
	/// null.
	/// </summary>
	private IEnumerator InitIcons()
	{
		while (!m_creator.initFinish)
		{
			yield return null;
		}
		List<BaseListItemContainer> items = m_creator.GetListItems();
		m_gridItems.Clear();
		foreach (BaseListItemContainer item2 in items)
		{
			BaseGridItem[] array = ((GridListItemContainer)item2).GetItems();
			foreach (BaseGridItem item in array)
			{
				m_gridItems.Add(item as FoodListGridItem);
			}
		}
	}

	private void Start()
	{
		// Once the list is built, ScrollListInitCallback pads the last panel and refreshes the
		// icon states.
		m_creator.SetInitFinishCallback(ScrollListInitCallback);
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.ButtonClear], TextGetter.Get("Cansel"));
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.ButtonGoToSell], TextGetter.Get("Btn_Enhancement_GoToSell"));
		ClassExtension.SetEnable(m_BtnClear, m_Labels[(int)eLabelKind.ButtonClear], true, UtilColor.GreenOutLine);
		ClassExtension.SetEnable(m_BtnGoToSell, m_Labels[(int)eLabelKind.ButtonGoToSell], true, UtilColor.RedOutLine);
		m_Labels[(int)eLabelKind.ButtonGoToSell].fontSize = 20;
	}

	/// <summary>
	/// Clears the dialog guard in case the menu goes inactive while ShowTradeInDialog is still
	/// waiting, so that later taps can open a dialog again.
	/// </summary>
	private void OnDisable()
	{
		m_isDialogOpen = false;
	}

	public override void PreviousInit()
	{
		int height = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
		// Sizes the list from the footer height; for example, a footer of 100 gives
		// AutoResize(-100, 240).
		m_creator.AutoResize(0 - height, height + 140);
		SetNum();
	}

	private void SetNum()
	{
	}

	private void ScrollListInitCallback()
	{
		AddLastContainerPanelHeight(90, false);
		// UpdateSelectIcons collects the grid items again before it sets their enable states,
		// because the list may have just been rebuilt.
		StartCoroutine(UpdateSelectIcons());
	}

	public override void GoToDetailProc()
	{
		// Keeps the selection when leaving for the detail screen. Clearing m_PhaseInitFlg makes
		// the next OnEnableProc restore m_CurrentPhase instead of forcing the List phase.
		m_isReset = false;
		ScreenTransitions(SceneManager.eScreenState.DepotEnhancementDetailMenu);
		m_PhaseInitFlg = false;
	}

	protected override void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.DepotEnhancementListMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	protected override void SetPreLoad()
	{
		m_PreLoadList.Add(2900);
		m_PreLoadList.Add(2912);
	}

	/// <summary>
	/// Reads the state of the GoToSell button, which SettingPhase has just set. When the button is
	/// hidden (Sell phase), a tap opens the trade-in dialog; otherwise it opens the detail screen.
	/// The second action is GoToDetail in both cases. Nothing happens when the button reference is
	/// null.
	/// </summary>
	protected override void SetTapAction()
	{
		if (!(m_ButtonGoToSell == null))
		{
			if (!m_ButtonGoToSell.activeSelf)
			{
				m_creator.SetTapAction(ShowTradeInDialogCoroutine, GoToDetail);
			}
			else
			{
				m_creator.SetTapAction(GoToDetail, GoToDetail);
			}
		}
	}

	/// <summary>
	/// Any state other than List falls into the Sell branch. The background is shown in both
	/// phases, and the count and price panels are hidden in both.
	/// </summary>
	public void SettingPhase(ePhaseState state)
	{
		m_CurrentPhase = state;
		bool showClear;
		bool showGoToSell;
		bool listPhaseBG = true;
		bool showSelectNum;
		bool showSelectSellPrice;
		Action<object> onClickFunc;
		switch (state)
		{
			case ePhaseState.List:
				showClear = false;
				showGoToSell = true;
				showSelectNum = false;
				showSelectSellPrice = false;
				onClickFunc = GoToDetail;
				OokamiUtil.SetLabelS(m_lblMessage, TextGetter.Get("Food_List_Message_List"));
				break;
			default:
				showClear = true;
				showGoToSell = false;
				showSelectNum = false;
				showSelectSellPrice = false;
				onClickFunc = ShowTradeInDialogCoroutine;
				OokamiUtil.SetLabelS(m_lblMessage, TextGetter.Get("Food_List_Message_Sale"));
				break;
		}
		m_ButtonClear.SetActive(showClear);
		m_ButtonGoToSell.SetActive(showGoToSell);
		m_ListPhaseBG.SetActive(listPhaseBG);
		m_SelectNum.SetActive(showSelectNum);
		m_SelectSellPrice.SetActive(showSelectSellPrice);
		// Items that InitIcons has not collected yet keep their old tap actions until the next
		// phase change.
		for (int i = 0; i < m_gridItems.Count; i++)
		{
			m_gridItems[i].SetTapAction(onClickFunc, GoToDetail);
		}
		// Must run after the SetActive calls above, because it picks the creator's tap action from
		// m_ButtonGoToSell.activeSelf.
		SetTapAction();
	}

	protected override List<UserFoodData> Sort()
	{
		List<UserFoodData> list = new List<UserFoodData>();
		list.AddRange(PlayerManager.Instance.GetMyData().GetFoodLargerZeroList());
		// Ordering is delegated to UserFoodData.Sort, which receives the SortNo difference; for
		// example, SortNo values 3 and 5 pass -2.
		list.Sort((UserFoodData a, UserFoodData b) => a.Sort(a.SortNo - b.SortNo, b));
		return list;
	}

	public override void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		// Makes the next ScreenIn clear the selection.
		m_isReset = true;
		ScreenTransitions(SceneManager.eScreenState.DepotMenu);
	}

	public void OnClickClear()
	{
		OokamiSoundManager.PlaySeCancel();
		ResetSelectedItems();
		// ResetSelectedItems has just emptied m_selectedIcon, so this check passes for every item
		// and re-enables all icons.
		foreach (FoodListGridItem gridItem in m_gridItems)
		{
			if (!m_selectedIcon.ContainsKey(gridItem))
			{
				gridItem.SetEnableIcon(true);
			}
		}
		SettingPhase(ePhaseState.List);
	}

	public void OnClickGoToSell()
	{
		OokamiSoundManager.PlaySeOk();
		m_isReset = false;
		SettingPhase(ePhaseState.Sell);
	}

	/// <summary>
	/// Returns the selected items whose food has a Rarity of 3 or more.
	/// </summary>
	private List<FoodListGridItem> GetRareUnitList()
	{
		List<FoodListGridItem> list = new List<FoodListGridItem>();
		foreach (FoodListGridItem key in m_selectedIcon.Keys)
		{
			if (((UserFoodData)key.GetParameter()).Rarity >= 3)
			{
				list.Add(key);
			}
		}
		return list;
	}

	private void ShowTradeInDialogCoroutine(object param)
	{
		// The guard stops repeated taps from stacking popups. ShowTradeInDialog clears it once its
		// popup closes.
		if (!m_isDialogOpen)
		{
			m_isDialogOpen = true;
			StartCoroutine(ShowTradeInDialog(param));
		}
	}

	private IEnumerator ShowTradeInDialog(object param)
	{
		BaseDialog.stDialogEntity dialog_entity = new BaseDialog.stDialogEntity();
		// Expects param to be a FoodListGridItem. The item is stored in m_SaleFood, and the popup
		// code in m_saleDialogCode, so that the button callbacks can reach them.
		FoodListGridItem item = param as FoodListGridItem;
		UserFoodData food = item.GetParameter() as UserFoodData;
		dialog_entity.title = TextGetter.Get("Food_Sale_Title");
		dialog_entity.message = string.Empty;
		dialog_entity.exParam = food;
		dialog_entity.btnFunc = TapTradeInDialog;
		m_SaleFood = item;
		int dialog_code = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TradeInEnhancement, dialog_entity);
		m_saleDialogCode = dialog_code;
		// Polls every frame until the popup instance is gone or no longer open.
		while (SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(dialog_code) != null && SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(dialog_code).IsOpen)
		{
			yield return null;
		}
		m_isDialogOpen = false;
	}

	private IEnumerator ShowTradeInConfDialog()
	{
		BaseDialog.stDialogEntity dialog_entity = new BaseDialog.stDialogEntity();
		List<TradeInDialog.stTradeInItem> list = new List<TradeInDialog.stTradeInItem>();
		TradeInDialog.stTradeInItem item = default(TradeInDialog.stTradeInItem);
		UserFoodData und = m_SaleFood.GetParameter() as UserFoodData;
		item.item = und.MasterData;
		Hashtable hashtable = new Hashtable();
		hashtable["param"] = und;
		item.usrItem = hashtable;
		item.cd = (int)OokamiConst.ePresentCd.Food;
		// The entry's coin total is the unit price times the chosen count; for example, a
		// sell_coin of 50 and a count of 4 gives 200. The message reuses the m_saleCount and
		// m_value set by TapTradeInDialog.
		item.coin = und.MasterData.sell_coin * m_saleCount;
		hashtable["sellCount"] = m_saleCount;
		list.Add(item);
		dialog_entity.title = TextGetter.Get("PopupTitle_TradeInFood");
		dialog_entity.message = string.Format(TextGetter.Get("Format_TradeInFoodMessage"), m_saleCount, m_value);
		dialog_entity.exParam = list;
		dialog_entity.btnFunc = TapTradeInConfDialog;
		int dialog_code = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TradeIn, dialog_entity);
		while (SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(dialog_code) != null && SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(dialog_code).IsOpen)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Builds one entry per unit item, each valued at its single sell_coin, and the alert message
	/// shows the current m_value.
	/// </summary>
	private IEnumerator ShowTradeInAlertDialog(List<UnitListGridItem> gridlist)
	{
		BaseDialog.stDialogEntity dialog_entity = new BaseDialog.stDialogEntity();
		List<TradeInDialog.stTradeInItem> list = new List<TradeInDialog.stTradeInItem>();
		foreach (UnitListGridItem item2 in gridlist)
		{
			TradeInDialog.stTradeInItem item = default(TradeInDialog.stTradeInItem);
			UserUnitListData und = item2.GetParameter() as UserUnitListData;
			item.item = und.MasterData;
			Hashtable hashtable = new Hashtable();
			hashtable["param"] = und;
			item.usrItem = hashtable;
			item.cd = 2;
			item.coin = und.MasterData.sell_coin;
			list.Add(item);
		}
		dialog_entity.title = TextGetter.Get("PopupTitle_TradeInFood");
		dialog_entity.message = string.Format(TextGetter.Get("PopupMessage_TradeInFoodAlert"), m_value);
		dialog_entity.exParam = list;
		int dialog_code = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TradeIn, dialog_entity);
		while (SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(dialog_code).IsOpen)
		{
			yield return null;
		}
	}

	/// <summary>
	/// A positive ret is the count to sell. For example, a sell_coin of 30 and ret 3 set m_value to
	/// 90 and open the confirmation. A ret of 0 or less clears all pending sale state. A positive
	/// ret with no pending food changes nothing.
	/// </summary>
	private bool TapTradeInDialog(int ret)
	{
		if (m_SaleFood != null && ret > 0)
		{
			UserFoodData userFoodData = m_SaleFood.GetParameter() as UserFoodData;
			m_value = userFoodData.MasterData.sell_coin * ret;
			m_saleCount = ret;
			StartCoroutine(ShowTradeInConfDialog());
		}
		if (ret <= 0)
		{
			m_SaleFood = null;
			m_saleCount = 0;
			m_value = 0;
		}
		return true;
	}

	private bool TapTradeInConfDialog(int ret)
	{
		// A ret of exactly 0 confirms; any other value leaves the sale pending.
		if (m_SaleFood != null && ret == 0)
		{
			UserFoodData userFoodData = m_SaleFood.GetParameter() as UserFoodData;
			m_value = userFoodData.MasterData.sell_coin * m_saleCount;
			NetworkAPI_EnhancementSell networkAPI_EnhancementSell = new NetworkAPI_EnhancementSell();
			networkAPI_EnhancementSell.Run(userFoodData.MstFoodId.ToString(), m_saleCount, OnSuccessTradeIn);
			// Clearing m_SaleFood right after the request means a second confirm tap sends
			// nothing. The quantity popup is closed both through its instance and through
			// MenuManager.
			m_SaleFood = null;
			TradeInEnhancementDialog tradeInEnhancementDialog = SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(m_saleDialogCode) as TradeInEnhancementDialog;
			if (tradeInEnhancementDialog != null)
			{
				tradeInEnhancementDialog.Close();
			}
			SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(m_saleDialogCode);
		}
		return true;
	}

	public void OnSuccessTradeIn(NetworkAPI_Base api)
	{
		OokamiSoundManager.PlaySe(eSeId.MyPage_Sell);
		// m_value is formatted into the message before it is zeroed below.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Title_succeessSellFood"), string.Format(TextGetter.Get("Format_TradeInFoodSellCompleate"), m_value));
		List<UserFoodData> list = new List<UserFoodData>();
		// Removes the foods of the selected items from the player data, not the food held in
		// m_SaleFood.
		foreach (FoodListGridItem key in m_selectedIcon.Keys)
		{
			list.Add((UserFoodData)key.GetParameter());
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().RemoveFoodList(list);
		m_value = 0;
		m_count = 0;
		m_saleCount = 0;
		SetNum();
		m_creator.SetSetupAnim(false);
		ScrollListInit();
		ResetSelectedItems();
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		// With the flag cleared, OnEnableProc reapplies m_CurrentPhase, so the menu stays in the
		// Sell phase after a sale.
		m_PhaseInitFlg = false;
		OnEnableProc();
	}

	/// <summary>
	/// InitIcons is started here but finishes later, so the SettingPhase below still loops over the
	/// previous m_gridItems. A set m_PhaseInitFlg returns the menu to List and clears the
	/// selection; a cleared flag keeps the current phase. The flag is then set, so the next enable
	/// starts in List unless GoToDetailProc or OnSuccessTradeIn clears it first.
	/// </summary>
	protected override void OnEnableProc()
	{
		base.OnEnableProc();
		StartCoroutine(InitIcons());
		if (m_PhaseInitFlg)
		{
			SettingPhase(ePhaseState.List);
			ResetSelectedItems();
		}
		else
		{
			SettingPhase(m_CurrentPhase);
		}
		m_PhaseInitFlg = true;
	}

	protected override void BackDetail()
	{
		// Returning from the detail view makes the next enable start in List with a cleared
		// selection.
		m_PhaseInitFlg = true;
	}

	public override void ScreenIn(OnComplete _callback)
	{
		if (m_isReset)
		{
			ResetSelectedItems();
		}
		base.ScreenIn(_callback);
	}

	/// <summary>
	/// Destroys every selection icon object, replaces both collections with new empty ones, zeroes
	/// the count and the value, and refreshes the labels.
	/// </summary>
	public void ResetSelectedItems()
	{
		m_isReset = false;
		foreach (FoodListGridItem key in m_selectedIcon.Keys)
		{
			UnityEngine.Object.Destroy(m_selectedIcon[key]);
		}
		m_selectedIcon = new Dictionary<FoodListGridItem, GameObject>();
		m_selectedIconList = new List<GameObject>();
		m_count = 0;
		m_value = 0;
		SetNum();
		UpdateValue();
	}

	public void UpdateValue()
	{
		m_lblCoin.text = m_value.ToString();
		OokamiUtil.SetLabelS(m_lblCoin, m_value.ToString());
		// Shows the selection as count over limit, for example "3/" followed by
		// CNT_SELECTED_ICONS.
		OokamiUtil.SetLabelS(m_lblSelectedCount, m_count + "/" + OokamiConst.CNT_SELECTED_ICONS);
	}

	/// <summary>
	/// Counts the selected items by enhancement_cd. Only codes 1, 2 and 3 reach the three labels,
	/// and a missing code shows 0; for example, codes [1, 1, 3] show 2, 0 and 1.
	/// </summary>
	private void UpdateSelectItemCount()
	{
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		foreach (KeyValuePair<FoodListGridItem, GameObject> item in m_selectedIcon)
		{
			UserFoodData userFoodData = item.Key.GetParameter() as UserFoodData;
			if (!dictionary.ContainsKey(userFoodData.MasterData.enhancement_cd))
			{
				dictionary.Add(userFoodData.MasterData.enhancement_cd, 0);
			}
			int num = dictionary[userFoodData.MasterData.enhancement_cd] + 1;
			dictionary[userFoodData.MasterData.enhancement_cd] = num;
		}
		int value;
		if (!dictionary.TryGetValue(1, out value))
		{
			value = 0;
		}
		SetNeedCount(m_lblType1, value);
		if (!dictionary.TryGetValue(2, out value))
		{
			value = 0;
		}
		SetNeedCount(m_lblType2, value);
		if (!dictionary.TryGetValue(3, out value))
		{
			value = 0;
		}
		SetNeedCount(m_lblType3, value);
	}

	private void SetNeedCount(UILabel lbl, int count)
	{
		OokamiUtil.SetLabelS(lbl, string.Format(TextGetter.Get("Format_NeedCount"), count));
	}

	private IEnumerator UpdateSelectIcons()
	{
		yield return StartCoroutine(InitIcons());
		foreach (FoodListGridItem item in m_gridItems)
		{
			UserFoodData food = item.GetParameter() as UserFoodData;
			if (m_selectedIcon.ContainsKey(item))
			{
				item.SetEnableIcon(true);
			}
			else
			{
				// Unselected items stay enabled only while m_count is below CNT_SELECTED_ICONS;
				// selected items are always enabled.
				item.SetEnableIcon(m_count < OokamiConst.CNT_SELECTED_ICONS);
			}
		}
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_PowerUpFoodList");
	}

	public override void OnClickExpand()
	{
		OokamiSoundManager.PlaySeOk();
		MyUserData myUserData = PlayerManager.Instance.GetMyData();
		string messageExpansionEnhancement = PlayerManager.Instance.GetCostMessage();
		// On Yes, the shop prompt is shown if IsConsumeOrbAndMoon returns false; otherwise the
		// extension request is sent. The callback returns true in both cases.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupTitle_ExpandUnit"), string.Format(TextGetter.Get("PopupMessage_ExpandEnhancement"), messageExpansionEnhancement, myUserData.GetEnhancementMax()), delegate
		{
			if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon())
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
			}
			else
			{
				RunExpandAPI();
			}
			return true;
		});
	}

	private void RunExpandAPI()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserEnhancement(OnSuccessCallback);
	}

	/// <summary>
	/// After the extension succeeds, shows the new enhancement maximum and recolors the count of
	/// every grid item.
	/// </summary>
	private void OnSuccessCallback()
	{
		OokamiUtil.SetLabelS(m_unitNum, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetEnhancementMax().ToString());
		for (int i = 0; i < m_gridItems.Count; i++)
		{
			m_gridItems[i].UpdateCountColor();
		}
	}
}
