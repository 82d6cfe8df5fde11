/*
 * Trade-in variant of the food list, where taps mark items for selling instead of opening details;
 * the second tap handler still opens details. Selected grid items are tracked in a dictionary from
 * each item to the marker object placed on it. m_count and m_value hold the number selected and
 * the sum of their sell coins. Selling shows a trade-in dialog listing the selection, and the
 * first dialog button sends the food master ids to the server. After the sale the sold foods are
 * removed from player data and the grid is rebuilt. m_isReset decides whether the selection
 * survives the next ScreenIn: returning to the unit menu clears it, while visiting a detail screen
 * keeps it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitFoodTradeInMenu : UnitFoodListMenu
{
	//================================================================================
	// variables
	//================================================================================
	[SerializeField]
	GameObject		m_prefabSectedIcon;

	[SerializeField]
	UILabel			m_lblCoin;

	[SerializeField]
	UILabel			m_lblCount;

	[SerializeField]
	UILabel			m_lblSelectedCount;

	[SerializeField]
	UILabel			m_lblType1;

	[SerializeField]
	UILabel			m_lblType2;

	[SerializeField]
	UILabel			m_lblType3;

	[SerializeField]
	GameObject m_ButtomLayout;

	int				m_count;
	int 			m_value;
	bool			m_isReset;
	Dictionary<FoodListGridItem, GameObject>	m_selectedIcon	= new Dictionary<FoodListGridItem, GameObject>();
	List<GameObject>	m_selectedIconList	= new List<GameObject>();
	List<FoodListGridItem> m_gridItems = new List<FoodListGridItem>();

	//================================================================================
	// function
	//================================================================================

	void Awake()
	{
		SetInfoMySelf();
		SetPreLoad();
		SetTapAction();
		// This Awake repeats the base screen and preload setup. It also sets the trade-in tap
		// handlers and places the bottom bar with the same clipping formula as OnEnableProc.
		m_ButtomLayout.transform.localPosition = new Vector3(0, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w), 0);
	}

	IEnumerator InitIcons()
	{
		while(m_creator.initFinish == false) yield return null;
		var items = m_creator.GetListItems();
		m_gridItems.Clear();
		foreach(var item in items)
		{
			var icons = ((GridListItemContainer)item).GetItems();
			foreach(var icon in icons)
			{
				m_gridItems.Add(icon as FoodListGridItem);
			}
		}
	}

	void Start()
	{
			m_creator.SetInitFinishCallback(ScrollListInitCallback);
	}

	void OnDisable()
	{

	}

	public override void PreviousInit()
	{
		int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// After resizing, the owned/capacity label is refreshed, e.g. 12 foods with a capacity of
		// 50 shows 12/50.
		m_creator.AutoResize(-footerHeight, footerHeight + 140);
		SetNum();
	}

	void SetNum()
	{
		var user = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		OokamiUtil.SetLabelS(m_lblCount, user.GetFoodSingleList().Count + "/" + user.GetEnhancementMax());
	}

	void ScrollListInitCallback()
	{
		AddLastContainerPanelHeight(90);
		StartCoroutine(UpdateSelectIcons());
	}

	public override void GoToDetailProc()
	{
		// Clearing the reset flag keeps the current selection when coming back from the detail
		// screen.
		m_isReset = false;
		ScreenTransitions(SceneManager.eScreenState.UnitFoodDetailMenu);
	}
	#region override

	protected override void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.UnitFoodTradeInMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	protected override void SetPreLoad()
	{
		m_PreLoadList.Add((int)SceneManager.eScreenState.UnitMenu);
	}

	protected override void SetTapAction()
	{
		m_creator.SetTapAction(SelectTradeInItem, GoToDetail);
	}

	#endregion


	#region UIイベント

	/// <summary>
	/// ユニットメニューに戻る
	/// </summary>
	public override void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		m_isReset = true;
		base.OnClickReturn();
	}
	/// <summary>
	/// ユニット売却
	/// </summary>
	public void OnClickTradeIn()
	{
		OokamiSoundManager.PlaySeOk();
		m_isReset = false;
		if(m_count == 0)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("Message_SelectEnhancementNothing"));
			return;
		}
		ShowConfirmRareDialog();
	}
	void ShowConfirmRareDialog()
	{
		var list = GetRareUnitList();
		StartCoroutine(ShowTradeInDialog(list.Count != 0));

	}

	List<FoodListGridItem> GetRareUnitList()
	{
		var list = new List<FoodListGridItem>();
		foreach(var item in m_selectedIcon.Keys)
		{
			// Rarity 3 or above counts as rare; the dialog coroutine receives whether any selected
			// food is rare.
			if( (item.GetParameter() as UserFoodData).Rarity >= 3)
			{
				list.Add(item);
			}
		}
		return list;
	}

	IEnumerator ShowTradeInDialog(bool flg)
	{
		var entity = new BaseDialog.stDialogEntity();
		var list = new List<TradeInDialog.stTradeInItem>();
		foreach(var key in m_selectedIcon.Keys)
		{
			var item = new TradeInDialog.stTradeInItem();
			var und = key.GetParameter() as UserFoodData;
			item.item = und.MasterData;
			// Each dialog row carries the master data, the user food wrapped under the param key,
			// the food present code and the per-item sell coin.
			item.usrItem = new Hashtable { { "param", und } };
			item.cd = (int)OokamiConst.ePresentCd.Food;
			item.coin = und.MasterData.sell_coin;
			list.Add(item);
		}
		entity.title = TextGetter.Get("PopupTitle_TradeInFood");
		entity.message = string.Format(TextGetter.Get("Format_TradeInFoodMessage"), m_value);
		entity.exParam = list;
		entity.btnFunc = TapTradeInDialog;
		var code = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TradeIn,entity);
		while(SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(code) != null && SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(code).IsOpen)
		{
			yield return null;
		}
	}

	IEnumerator ShowTradeInAlertDialog(List<UnitListGridItem> gridlist)
	{
		var entity = new BaseDialog.stDialogEntity();
		var list = new List<TradeInDialog.stTradeInItem>();
		foreach(var key in gridlist)
		{
			var item = new TradeInDialog.stTradeInItem();
			var und = key.GetParameter() as UserUnitListData;
			item.item = und.MasterData;
			item.usrItem = und;
			item.cd = (int)OokamiConst.ePresentCd.Unit;
			item.coin = und.MasterData.sell_coin;
			list.Add(item);
		}
		entity.title = TextGetter.Get("PopupTitle_TradeInFood");
		entity.message = string.Format(TextGetter.Get("PopupMessage_TradeInFoodAlert"), m_value);
		entity.exParam = list;
		var code = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TradeIn,entity);
		while(SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(code).IsOpen)
		{
			yield return null;
		}
	}

	bool TapTradeInDialog(int ret)
	{
		// Only button index 0 sends the sale; every button returns true.
		if( ret == 0)
		{
			// Master ids are copied in dictionary key order into an array sized to the selection,
			// e.g. three selected foods give a three-element array.
			var data = new int[m_selectedIcon.Count];
			int count = 0;
			foreach(var key in m_selectedIcon.Keys)
			{
				data[count] = (key.GetParameter() as UserFoodData).MstFoodId;
				count++;
			}
			new NetworkAPI_EnhancementSell().Run(data, OnSuccessTradeIn);
		}
		return true;
	}

	public void OnSuccessTradeIn(NetworkAPI_Base api)
	{
		OokamiSoundManager.PlaySe(eSeId.MyPage_Sell);

		// The completion message is formatted before m_value is zeroed below, so it shows the
		// total just earned.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("PopupTitle_TradeInFood"), string.Format(TextGetter.Get("Format_TradeInFoodSellCompleate"), m_value), null, null, BaseDialog.eTextAnchor.Left);
		List<UserFoodData> list = new List<UserFoodData>();
		foreach(var item in m_selectedIcon.Keys)
		{
			list.Add(item.GetParameter() as UserFoodData);
		}

		// Sold foods are removed from the local player data before the grid is rebuilt, so they no
		// longer appear in it.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().RemoveFoodList(list);

		// リセットしてリストを再生成
		m_value = 0;
		m_count = 0;
		SetNum();
		m_creator.SetSetupAnim(false);
		ScrollListInit();
		// Markers are destroyed after the rebuild, and OnEnableProc then collects the new grid
		// icons again.
		ResetSelectedItems();
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		OnEnableProc();
	}

	protected override void OnEnableProc()
	{
		base.OnEnableProc();
		StartCoroutine(InitIcons());
	}

	void SelectTradeInItem(object param)
	{
		var icon = (FoodListGridItem)param;
		if(m_selectedIcon.ContainsKey(icon) == false)
		{
			// Selection stops at CNT_SELECTED_ICONS; further taps on unselected items are ignored.
			if(m_count >= OokamiConst.CNT_SELECTED_ICONS) return;

			// The marker is parented to the tapped icon at unit scale and zero offset, so it sits
			// on that icon.
			var obj = Instantiate(m_prefabSectedIcon) as GameObject;
			obj.transform.parent = icon.gameObject.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			m_selectedIcon.Add(icon,obj);
			m_selectedIconList.Add(obj);
			m_count += 1;
			// Selecting adds the item's sell coin to the total and deselecting subtracts it, e.g.
			// picking foods worth 100 and 250 gives 350, and deselecting the first leaves 250.
			m_value += (icon.GetParameter() as UserFoodData).MasterData.sell_coin;
		}
		else
		{
			if(m_count <= 0) return;

			var obj = m_selectedIcon[icon];
			m_selectedIcon.Remove(icon);
			m_selectedIconList.Remove(obj);
			Destroy(obj);
			m_count -= 1;
			m_value -= (icon.GetParameter() as UserFoodData).MasterData.sell_coin;
		}
		UpdateValue();
		StartCoroutine(UpdateSelectIcons());
	}

	/// <summary>
	/// ユニット売却解除ボタン
	/// </summary>
	public void OnClickClear()
	{
		OokamiSoundManager.PlaySeCancel();
		ResetSelectedItems();
	}

	#endregion

	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		if (m_isReset)
		{
			ResetSelectedItems();
		}
		base.ScreenIn(_callback);
	}

	public void ResetSelectedItems()
	{
		// TradeInしたユニットのリストを初期化
		m_isReset = false;
		foreach(var key in m_selectedIcon.Keys)
		{
			Destroy(m_selectedIcon[key]);
		}
		// Fresh collections are assigned after the loop, because removing entries while
		// enumerating the keys would throw.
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
		OokamiUtil.SetLabelS(m_lblSelectedCount, m_count + "/" + OokamiConst.CNT_SELECTED_ICONS);
	}

	private void UpdateSelectItemCount()
	{
		Dictionary<int, int> dic = new Dictionary<int, int>();
		// Counts the selected foods per enhancement code for the three type labels, the same way
		// the base class counts all owned foods.
		foreach(var item in m_selectedIcon)
		{
			var food = item.Key.GetParameter() as UserFoodData;
			if (dic.ContainsKey(food.MasterData.enhancement_cd) == false) dic.Add(food.MasterData.enhancement_cd, 0);
			dic[food.MasterData.enhancement_cd] += 1;
		}

		int val;
		// UnitEnhancementType.Growth
		if (dic.TryGetValue(1,out val) == false) val = 0;
		SetNeedCount(m_lblType1, val);
		// UnitEnhancementType.Soul
		if (dic.TryGetValue(2, out val) == false) val = 0;
		SetNeedCount(m_lblType2, val);
		// UnitEnhancementType.Tactics
		if (dic.TryGetValue(3, out val) == false) val = 0;
		SetNeedCount(m_lblType3, val);
	}

	void SetNeedCount(UILabel lbl, int count)
	{
		OokamiUtil.SetLabelS(lbl, string.Format(TextGetter.Get("Format_NeedCount"), count));
	}

	IEnumerator UpdateSelectIcons()
	{
		yield return StartCoroutine(InitIcons());
		foreach(var item in m_gridItems)
		{
			if (m_selectedIcon.ContainsKey(item))
			{
				item.SetEnableIcon(true);
			}
			else
			{
				// Unselected icons stay enabled only while fewer than the maximum are selected, so
				// at the limit only the selected icons remain enabled.
				item.SetEnableIcon(m_count < OokamiConst.CNT_SELECTED_ICONS);
			}
		}
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_PowerUpFoodTradeIn");
	}
}
