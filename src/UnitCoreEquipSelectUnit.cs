/*
 * Lists the player's units so one can be chosen for core equipment. Awake registers the screen and
 * loads its sort settings. Tapping a unit opens the equip-unit dialog, whose confirm callback
 * stores the unit under "CoreSelect" and moves to the core-selection screen. After the grid
 * finishes building, a pending "FromEquipCoreDialog" id is matched against the grid items, and the
 * matching unit's dialog is reopened.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitCoreEquipSelectUnit : UnitListMenu
{
	private bool m_isReset = false;

	/// <summary>
	/// Maps unit icons to overlay objects; read by the rarity filter, the trade-in handler and
	/// ResetSelectedItems.
	/// </summary>
	private Dictionary<UnitListGridItem, GameObject> m_selectedIcon = new Dictionary<UnitListGridItem, GameObject>();

	enum eLabelKind
	{
		PleaseSelectCoreEquipUnit
	}

	// Use this for initialization
	void Awake()
	{
		SetInfoMySelf();
		SetPreLoad();
		SetTapAction();
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(this.m_ScreenNo);
		// Sort settings are loaded once at Awake, before the grid is first built.
		lastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(this.m_ScreenNo);
	}

	void Start()
	{
		m_creator.SetInitFinishCallback( ScrollListInitCallback );

		//===Localize===//
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.PleaseSelectCoreEquipUnit], TextGetter.Get("Depot_Label_PleaseSelectCoreEquipUnit"));
	}

	void OnDisable()
	{
	}

	protected override void ScrollListInitCallback()
	{
		AddLastContainerPanelHeight(20, false);

		SortedGridIcons();

		object transferObj = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("FromEquipCoreDialog", true);
		if (transferObj != null)
		{
			// Convert.ToInt32 accepts the stored value whether it is boxed as an int, a long or a
			// numeric string.
			int unitId = System.Convert.ToInt32(transferObj);

			List<BaseListItemContainer> containers = m_creator.GetListItems();
			List<GridListItemContainer> gridConts = new List<GridListItemContainer>();
			List<UnitListGridItem> items = new List<UnitListGridItem>();
			for (int i = 0; i < containers.Count; ++i)
			{
				// The "as" casts give null for containers or items of another type.
				gridConts.Add(containers[i] as GridListItemContainer);
			}
			for (int i = 0; i < gridConts.Count; ++i)
			{
				BaseGridItem[] gridItems = gridConts[i].GetItems();
				for (int j = 0; j < gridItems.Length; j++)
				{
					items.Add( gridItems[ j ] as UnitListGridItem );
				}
			}

			// Only the first unit whose id matches is tapped; if none matches, nothing opens.
			for (int i = 0; i < items.Count; ++i)
			{
				if (items[i].m_user_unit_id == unitId)
				{
					TapSelectItem(items[i]);
					break;
				}
			}
		}
	}

	public override void PreviousInit()
	{
		int value = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// With a footer height of 100, AutoResize gets -100 and 140.
		m_creator.AutoResize(-value, value + 40);
	}

	public override void GoToDetailProc()
	{
		m_isReset = false;
		ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true, false);
	}

	protected override void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.UnitCoreEquipSelectUnit);
		m_PreLoadList.Add(m_ScreenNo);
	}

	protected override void SetPreLoad()
	{
		m_PreLoadList.Add(2300);
	}

	protected override void SetTapAction()
	{
		m_creator.SetTapAction( this.TapSelectItem, this.GoToDetail );
	}

	public override void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		m_isReset = false;
		ScreenTransitions(SceneManager.eScreenState.UnitMenu, true, false);
	}

	public void TapSelectItem(object param)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowEquipUnitDialog((UnitListGridItem)param, equipCoreSelectCallback, ResetListCallback);
	}

	bool equipCoreSelectCallback(object param)
	{
		// The dialog's result object is forwarded unchanged; the core screen reads it back as
		// UserUnitListData.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CoreSelect", param);
		m_isReset = false;
		ScreenTransitions(SceneManager.eScreenState.UnitCoreEquipSelectCore, true, false);

		return true;
	}

	bool ResetListCallback(int num)
	{
		// Rebuilds the grid after the dialog closes without a confirmation.
		CreateList();
		return true;
	}

	private List<UnitListGridItem> GetRareUnitList()
	{
		List<UnitListGridItem> rareList = new List<UnitListGridItem>();
		foreach (UnitListGridItem unitIcon in m_selectedIcon.Keys)
		{
			// Keeps only icons whose unit rarity is 3 or higher.
			if (unitIcon.m_param.Rarity >= 3)
			{
				rareList.Add(unitIcon);
			}
		}
		return rareList;
	}

	private bool TapTradeInDialog(int i)
	{
		// Only a choice of 0 removes the units of every icon in m_selectedIcon from the user data;
		// any other choice does nothing.
		if (i == 0)	// 0: YES
		{
			List<UserUnitListData> rList = new List<UserUnitListData>();
			foreach (UnitListGridItem unitIcon in m_selectedIcon.Keys)
			{
				rList.Add(unitIcon.m_param);
			}
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().RemoveUnitList(rList);
		}
		return true;
	}

	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		if(m_isReset == true)
		{
			// Clears the overlays before the base screen-in runs.
			ResetSelectedItems();
		}

		base.ScreenIn(_callback);
	}

	public void ResetSelectedItems()
	{
		m_isReset = false;
		foreach (UnitListGridItem item in m_selectedIcon.Keys)
		{
			// Destroys each overlay object; the dictionary entries themselves are left in place.
			Object.Destroy(m_selectedIcon[item]);
		}
	}

	/// <summary>
	/// タイトルバーのラベル文字列
	/// </summary>
	/// <returns></returns>
	public override string GetTitleBarText()
	{
		return TextGetter.Get("Title_CoreEquip");
	}
}
