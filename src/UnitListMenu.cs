/*
 * Shows the player's units as a sortable, filterable grid and sends a tapped unit to the detail
 * screen. OnEnable reads the saved sort index for the current screen number and rebuilds the grid
 * through CreateList and ScrollListInit. That path sorts the unit list with Sort and then passes
 * lastSortNum to every grid item so each icon shows the matching parameter. A choice in the sort
 * popup comes back through SortInit, and a filter choice comes back through FilterDialogDelegate.
 * GoToDetail remembers the tapped item, so that returning from the detail screen refreshes only
 * that item instead of rebuilding the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitListMenu : OokamiBaseMenu
{
	private const float DURATION = 0.2f;

	[SerializeField]
	protected UILabel m_unitNum;

	[SerializeField]
	protected GameObject m_bottomLayout;

	protected bool m_moveDetail;

	/// <summary>
	/// Sort index currently applied: set from saved player data in OnEnable, from the popup in
	/// SortInit and by every Sort call, then handed to each grid item.
	/// </summary>
	protected int lastSortNum;

	/// <summary>
	/// Grid item tapped last; when the screen is entered again from the detail screen, only this
	/// item is re-initialised.
	/// </summary>
	protected UnitListGridItem m_selectedDetailItem;

	/// <summary>
	/// Result of the last Sort; FilterDialogDelegate copies it so the list can be restored when a
	/// filter leaves no units.
	/// </summary>
	protected List<UserUnitListData> m_lastUnitListData;

	/// <summary>
	/// Filter dialog opened by SortInit; every FilterDialogDelegate call clears it, and while it is
	/// null FilterDialogDelegate uses m_filterArraySub instead.
	/// </summary>
	protected FilterSortDialog m_FilterDialog;

	/// <summary>
	/// Last filter selection that produced a non-empty list, used when no filter dialog is open.
	/// </summary>
	protected bool[] m_filterArraySub;

	/// <summary>
	/// Handle returned by ShowPopup for the sort popup; FilterDialogDelegate closes the popup with
	/// it.
	/// </summary>
	protected int m_sortPopupCode;

	private Vector3 m_toPos;

	private Vector3 m_fromPos;

	/// <summary>
	/// When true, the next CreateList resets the scroll position and plays the setup animation;
	/// CreateList clears it, and any IsFirstUnitList transfer data sets it again.
	/// </summary>
	private bool isFirstCreateList = true;

	/// <summary>
	/// Screen that OnClickReturn goes to; subclasses may assign another one.
	/// </summary>
	protected SceneManager.eScreenState m_returnState = SceneManager.eScreenState.UnitMenu;

	public UnitListMenu()
	{
	}

	/// <summary>
	/// SetInfoMySelf must run first because it sets m_ScreenNo, which OnEnable and Sort read; both
	/// hooks append to m_PreLoadList, which SetNextPreLoadList later copies.
	/// </summary>
	protected void Awake()
	{
		this.SetInfoMySelf();
		this.SetPreLoad();
	}

	protected void OnEnable()
	{
		base.OnEnable();
		// Page processing in the creator is switched on only for these screen numbers; on any
		// other screen the creator's setting is left as it was.
		if (this.m_ScreenNo == 2304 || this.m_ScreenNo == 2323 || this.m_ScreenNo == 2309 || this.m_ScreenNo == 2307 || this.m_ScreenNo == 2317)
		{
			this.m_creator.SetPageProcEnabled(true);
		}
		base.SetupTitleBar(new TitleBarPrefab.OnClickCallback(this.OnClickReturn), new TitleBarPrefab.OnClickCallback(this.OnClickSort), 0f);
		SingletonMonoBehaviour<UpdateIconLabelManager>.Instance.Reset(true);
		object transferData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ExecInit", true);
		// Coming back from the detail screen, only the remembered item is re-initialised with its
		// own index and data and given the current sort icon. Unless ExecInit is true, the method
		// returns here, so the grid, the sort index and the OnEnableProc layout stay as they were.
		if (this.IsPreviousScreenDetails(null))
		{
			if (this.m_selectedDetailItem != null)
			{
				this.m_selectedDetailItem.Init(this.m_selectedDetailItem.m_index, this.m_selectedDetailItem.m_param, true);
				this.m_selectedDetailItem.SetIconParamArray(this.lastSortNum);
			}
			if (transferData == null || !(bool)transferData)
			{
				return;
			}
		}
		// Screen 2321 keeps its sort settings under a derived key: the screen number times ten,
		// plus one when UnitSelectMultiMenu.IsWall is set, so it uses 23210 or 23211.
		if (this.m_ScreenNo != 2321)
		{
			this.lastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(this.m_ScreenNo);
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(this.m_ScreenNo);
		}
		else
		{
			this.lastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(this.m_ScreenNo * 10 + ((!UnitSelectMultiMenu.IsWall) ? 0 : 1));
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(this.m_ScreenNo * 10 + ((!UnitSelectMultiMenu.IsWall) ? 0 : 1));
		}
		if (this.m_ScreenNo == 2307)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortLvMaxDisp(this.m_ScreenNo);
		}
		object transferData2 = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsFirstUnitList", true);
		// Any non-null IsFirstUnitList value, such as the one UnitMenu.OnClickTradeIn sets, makes
		// this rebuild reset the scroll position as on a first build.
		if (transferData2 != null)
		{
			this.isFirstCreateList = true;
		}
		this.CreateList();
		this.OnEnableProc();
	}

	/// <summary>
	/// Writes the owned unit count over the unit limit, for example 45/100; it runs after each
	/// CreateList and after a successful expansion.
	/// </summary>
	protected void UpdateUnitNum()
	{
		OokamiUtil.SetLabelS(this.m_unitNum, string.Concat(new object[]
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList.Count,
			"/",
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnitMax()
		}));
	}

	/// <summary>
	/// Moves the bottom layout down by the clipping size's y minus its w; subclasses may override
	/// this to run other steps after the list is built.
	/// </summary>
	protected virtual void OnEnableProc()
	{
		this.m_bottomLayout.transform.localPosition = new Vector3(0f, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w), 0f);
	}

	private void Start()
	{
		// ScrollListInitCallback runs when the creator reports that its initialisation has
		// finished.
		this.m_creator.SetInitFinishCallback(new Action(this.ScrollListInitCallback));
	}

	private void Update()
	{
		this.CheckSelfDelete();
	}

	private void OnDisable()
	{
	}

	protected virtual void ScrollListInitCallback()
	{
		// Adds 40 to the last container panel's height, then reapplies the sort icon to every unit
		// item the initialisation created.
		this.AddLastContainerPanelHeight(40, false);
		this.SortedGridIcons();
	}

	public override void PreviousInit()
	{
		// For a footer 120 high, AutoResize receives -120 and 180.
		int height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		this.m_creator.AutoResize(-height, height + 60);
	}

	public void CreateList()
	{
		// Tap handlers are installed before the build, so every item created by it uses them.
		this.SetTapAction();
		if (this.isFirstCreateList)
		{
			this.m_creator.resetEnabled = true;
			this.m_creator.ResetPos();
			this.m_creator.SetSetupAnim(true, true);
			this.isFirstCreateList = false;
		}
		else
		{
			this.m_creator.SetSetupAnim(false, true);
			this.m_creator.resetEnabled = false;
		}
		// Builds with isSave false, which GetUnitList passes on to GetSortedUnitList; a choice
		// from the sort popup passes true instead.
		this.ScrollListInit(false);
		this.UpdateUnitNum();
	}

	protected override void CompleteScreenOutHandler(BaseMenu.OnComplete _callback)
	{
		base.CompleteScreenOutHandler(_callback);
		// The icon label manager is reset with false when leaving and with true in OnEnable.
		SingletonMonoBehaviour<UpdateIconLabelManager>.Instance.Reset(false);
	}

	public virtual void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel(0f);
		this.m_creator.resetEnabled = true;
		base.ScreenTransitions(this.m_returnState, true, false);
	}

	public virtual void OnClickSort()
	{
		OokamiSoundManager.PlaySeOk(0f);
		BaseDialog.stDialogEntity stDialogEntity = new BaseDialog.stDialogEntity();
		stDialogEntity.title = TextGetter.Get("Title_UnitSort");
		stDialogEntity.message = string.Empty;
		stDialogEntity.btnFunc = new DialogCallback(this.SortInit);
		Hashtable hashtable = new Hashtable();
		// The popup receives the current sort index and has its level-max display option turned
		// off.
		hashtable["LvMaxDispActiveFlg"] = false;
		hashtable["lastSortNum"] = this.lastSortNum;
		stDialogEntity.exParam = hashtable;
		this.m_sortPopupCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.SortUnit, stDialogEntity, 0f, 0f, BaseDialog.eTextAnchor.Center, 0);
	}

	public virtual void OnClickExpand()
	{
		OokamiSoundManager.PlaySeOk(0f);
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		string costMessage = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
		string message;
		// OrbAndMoon currency uses the plural text; both formats take the cost text and the
		// current unit limit.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetCurrentCd() == OokamiConst.eCurrencyCd.OrbAndMoon)
		{
			message = string.Format(TextGetter.Get("PopupMessage_ExpandUnit_Plural"), costMessage, myData.GetUnitMax());
		}
		else
		{
			message = string.Format(TextGetter.Get("PopupMessage_ExpandUnit"), costMessage, myData.GetUnitMax());
		}
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupTitle_ExpandUnit"), message, delegate
		{
			// A player who cannot pay is shown the moon shop prompt and no request is sent; both
			// branches return true.
			if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon())
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
				return true;
			}
			this.RunExpandAPI();
			return true;
		}, BaseDialog.eTextAnchor.Center);
	}

	private void RunExpandAPI()
	{
		// On success only the count label is refreshed; the grid is not rebuilt.
		SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserUnit(new Action(this.OnSuccessCallback));
	}

	private void OnSuccessCallback()
	{
		this.UpdateUnitNum();
	}

	/// <summary>
	/// Values below 14 are sort indices: they rebuild the grid from the reset position with the
	/// choice saved. The value 14 opens the filter dialog, and any other value does nothing here;
	/// the method always returns true.
	/// </summary>
	public virtual bool SortInit(int i)
	{
		if (i < 14)
		{
			this.lastSortNum = i;
			this.m_creator.resetEnabled = true;
			this.m_creator.ResetPos();
			this.m_creator.SetSetupAnim(true, true);
			this.ScrollListInit(true);
			this.SortCallback();
		}
		else if (i == 14)
		{
			OokamiSoundManager.PlaySeOk(0f);
			// The dialog gets a clone, so the saved flags change only when FilterDialogDelegate
			// applies a selection.
			bool[] array = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray.Clone() as bool[];
			this.m_FilterDialog = SingletonMonoBehaviour<MenuManager>.Instance.ShowFilterSortUnitDialog(new DialogCallback((idx) => this.FilterDialogDelegate(idx)), array);
		}
		return true;
	}

	protected virtual void SortCallback()
	{
	}

	protected virtual List<UserUnitListData> GetUnitList(bool isSave)
	{
		// Default source for every list build: the full unit list sorted by lastSortNum;
		// subclasses may supply another list.
		return this.Sort(this.lastSortNum, isSave, null, true);
	}

	/// <summary>
	/// Records index as lastSortNum and sorts list, or the _getUnitList result when list is null,
	/// through GetSortedUnitList, passing this screen's number as the screen state. The result is
	/// stored in m_lastUnitListData and then returned.
	/// </summary>
	protected List<UserUnitListData> Sort(int index, bool isSave, List<UserUnitListData> list = null, bool refShowFlg = true)
	{
		this.lastSortNum = index;
		if (list == null)
		{
			list = this._getUnitList();
		}
		list = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortedUnitList(index, (SceneManager.eScreenState)this.m_ScreenNo, list, isSave, true, refShowFlg);
		this.m_lastUnitListData = list;
		return this.m_lastUnitListData;
	}

	protected virtual List<UserUnitListData> _getUnitList()
	{
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
	}

	protected void ScrollListInit(bool isSave)
	{
		// Uses the normal grid length and no tap actions, then gives every item the current sort
		// icon.
		base.CreateList<UserUnitListData>(this.GetUnitList(isSave), OokamiConst.CNT_GRID_LENGTH_NORMAL, null, null);
		this.SortedGridIcons();
	}

	/// <summary>
	/// Every container must be a GridListItemContainer, since the cast result is used without a
	/// null check; items that are not UnitListGridItem are skipped.
	/// </summary>
	protected void SortedGridIcons()
	{
		List<BaseListItemContainer> listItems = this.m_creator.GetListItems();
		for (int i = 0; i < listItems.Count; i++)
		{
			GridListItemContainer gridListItemContainer = listItems[i] as GridListItemContainer;
			BaseGridItem[] items = gridListItemContainer.GetItems();
			foreach (BaseGridItem baseGridItem in items)
			{
				UnitListGridItem unitListGridItem = baseGridItem as UnitListGridItem;
				if (!(unitListGridItem == null))
				{
					unitListGridItem.SetIconParamArray(this.lastSortNum);
				}
			}
		}
	}

	/// <summary>
	/// Walks the same grid as SortedGridIcons but calls SlayerFireTypeIconUpdate on each unit item
	/// instead of setting its sort parameter.
	/// </summary>
	protected void SlayerFireTypeGridIcons()
	{
		List<BaseListItemContainer> listItems = this.m_creator.GetListItems();
		for (int i = 0; i < listItems.Count; i++)
		{
			GridListItemContainer gridListItemContainer = listItems[i] as GridListItemContainer;
			BaseGridItem[] items = gridListItemContainer.GetItems();
			foreach (BaseGridItem baseGridItem in items)
			{
				UnitListGridItem unitListGridItem = baseGridItem as UnitListGridItem;
				if (!(unitListGridItem == null))
				{
					unitListGridItem.SlayerFireTypeIconUpdate();
				}
			}
		}
	}

	/// <summary>
	/// param must be a UnitListGridItem, because the first cast fails otherwise. Its data travels
	/// to the detail screen as UnitDetail, and return and preload data are stored before the
	/// transition.
	/// </summary>
	public void GoToDetail(object param)
	{
		this.m_selectedDetailItem = (UnitListGridItem)param;
		UnitListGridItem unitListGridItem = param as UnitListGridItem;
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitDetail", unitListGridItem.m_param);
		this.SetNextPreLoadList();
		this.GoToDetailProc();
	}

	public virtual void GoToDetailProc()
	{
		base.ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true, false);
	}

	protected virtual void SetInfoMySelf()
	{
		base.SetScreenNo(SceneManager.eScreenState.UnitListMenu);
		this.m_PreLoadList.Add(this.m_ScreenNo);
	}

	private void SetNextPreLoadList()
	{
		// ReturnBack holds this screen number, and PreLoad gets a new list holding the current
		// m_PreLoadList entries in order.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", this.m_ScreenNo);
		List<int> list = new List<int>();
		for (int i = 0; i < this.m_PreLoadList.Count; i++)
		{
			list.Add(this.m_PreLoadList[i]);
		}
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", list);
	}

	protected virtual void SetPreLoad()
	{
		// Adds screen 2300 after the list's own screen number; subclasses may replace this.
		this.m_PreLoadList.Add(2300);
	}

	protected virtual void SetTapAction()
	{
		// Both tap actions lead to GoToDetail.
		this.m_creator.SetTapAction(new Action<object>(this.GoToDetail), new Action<object>(this.GoToDetail));
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_UnitList");
	}

	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("Unit_TitleBarSide_ChangeDisp");
	}

	/// <summary>
	/// Only the value 29 applies a filter; every value clears m_FilterDialog, closes the sort popup
	/// and returns true. The new flags are written to player data and the list is re-sorted. If
	/// units remain, the grid is rebuilt and the flags are kept in m_filterArraySub; if none
	/// remain, the previous list and flags are restored and an error popup is shown.
	/// </summary>
	public virtual bool FilterDialogDelegate(int i, bool isSave = true, bool isResetPos = true, bool refShowFlg = true)
	{
		if (i == 29)
		{
			bool[] array = null;
			if (this.m_lastUnitListData == null)
			{
				this.m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
			}
			// Snapshot used to restore the list when the filter leaves no units.
			List<UserUnitListData> list = new List<UserUnitListData>(this.m_lastUnitListData);
			if (this.m_FilterDialog != null)
			{
				array = this.m_FilterDialog.GetSelectedIndex();
			}
			else
			{
				array = this.m_filterArraySub;
			}
			// The previous flags are cloned before being overwritten, so they can be put back.
			bool[] array2 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray.Clone() as bool[];
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = array;
			this.m_lastUnitListData = this.GetUnitList(isSave);
			if (this.m_lastUnitListData.Count != 0)
			{
				GridListItemContainer gridListItemContainer = this.m_creator.GetListItem(this.m_creator.GetListItems().Count - 1) as GridListItemContainer;
				foreach (BaseGridItem baseGridItem in gridListItemContainer.GetItems())
				{
					baseGridItem.gameObject.SetActive(true);
				}
				this.m_filterArraySub = array;
				this.m_creator.resetEnabled = isResetPos;
				this.m_creator.ResetPos();
				// Unlike ScrollListInit, this build uses the default horizontal count and
				// GoToDetail as the second tap action.
				base.CreateList<UserUnitListData>(this.m_lastUnitListData, OokamiConst.DEFAULT_UNIT_LIST_HORIZONTAL_NUM, null, new Action<object>(this.GoToDetail));
			}
			else
			{
				this.m_lastUnitListData = list;
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = array2;
				OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0f, 0f);
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_Error"), null, null, BaseDialog.eTextAnchor.Center, false);
			}
		}
		this.m_FilterDialog = null;
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.m_sortPopupCode);
		return true;
	}
}
