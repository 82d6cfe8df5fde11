/*
 * Lets the player pick several units for one side of a party: either the leader plus the wall
 * slots, or the bullet list, chosen by the IsWall transfer flag. OnEnableProc takes the party from
 * the PartyData transfer entry and keeps two copies: m_party, which taps edit, and m_cloneParty,
 * which Return hands back unchanged. Once the grid is built, SelectInitProc maps user unit ids to
 * grid items, and SetEnableIcons marks the units already in the party. A tap goes through
 * SelectItem2, which ignores disabled icons, to SelectItem and SetPartyData, which keep the
 * markers, the party, the count and the cost in step. IsEnableIcon then greys out units that no
 * longer fit.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitSelectMultiMenu : UnitListMenu
{
	/// <summary>
	/// Prefab cloned in bullet mode to mark a selected item; wall mode uses m_labelSprites instead.
	/// </summary>
	[SerializeField]
	private GameObject m_prefabSelectedIcon;

	[SerializeField]
	private UILabel m_lblCost;

	[SerializeField]
	private UILabel m_lblCount;

	[SerializeField]
	private GameObject m_ButtomLayout;

	/// <summary>
	/// Indexed by slot + 1, so the leader slot (-1) uses element 0 and wall slots 0 to 4 use
	/// elements 1 to 5; in wall mode these sprites are moved onto the selected grid item rather
	/// than cloned.
	/// </summary>
	[SerializeField]
	private UISprite[] m_labelSprites;

	/// <summary>
	/// Parent to which ResetSelectedIconFilter returns the label sprites before the grid is
	/// rebuilt.
	/// </summary>
	[SerializeField]
	private GameObject m_Folder;

	/// <summary>
	/// Maps each selected grid item to its marker; membership here is what SelectItem's toggle and
	/// IsEnableIcon treat as selected.
	/// </summary>
	private Dictionary<UnitListGridItem, GameObject> m_selectedIcon = new Dictionary<UnitListGridItem, GameObject>();

	private List<GameObject> m_selectedIconList = new List<GameObject>();

	/// <summary>
	/// Slot number to user unit id for units added through SetPartyData.
	/// </summary>
	private Dictionary<int, int> m_partyDic = new Dictionary<int, int>();

	private List<UserUnitListData> m_tmpList = new List<UserUnitListData>();

	/// <summary>
	/// User unit id to grid item, rebuilt by SelectInitProc; only items with a positive id are
	/// included.
	/// </summary>
	private Dictionary<int, UnitListGridItem> m_gridIconDic = new Dictionary<int, UnitListGridItem>();

	private UserParty m_party;

	/// <summary>
	/// Copy of the party as it was on entry, sent back by OnClickReturn so the edits are discarded.
	/// </summary>
	private UserParty m_cloneParty;

	private int m_count;

	private int m_cost;

	/// <summary>
	/// Set by Return so the next ScreenIn clears the selection; OK and the move to the detail
	/// screen set it false.
	/// </summary>
	private bool m_isReset;

	/// <summary>
	/// Static, so every instance shares the mode, which other code reads through IsWall.
	/// </summary>
	private static bool m_isWall;

	/// <summary>
	/// Slot the next tapped unit goes into; it starts at the leader slot and CheckUnit updates it
	/// after each change.
	/// </summary>
	private eNextSelect m_emptyUnit = eNextSelect.unit_other_leader01;

	public static bool IsWall => m_isWall;

	/// <summary>
	/// Writes the working party and the mode to transfer data, resets the selection, then lets
	/// OnEnableProc read both back and start again.
	/// </summary>
	private void ReplaceSelectedIcon()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PartyData", m_party);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsWall", m_isWall);
		ResetSelectedItems();
		OnEnableProc();
	}

	private void Awake()
	{
		SetInfoMySelf();
		SetPreLoad();
		SetTapAction();
		// Moves the bottom layout down by the clipping size's y minus w; the init callback runs
		// once the scroll list has built its grid.
		m_ButtomLayout.transform.localPosition = new Vector3(0f, 0f - (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w), 0f);
		m_creator.SetInitFinishCallback(ScrollListInitCallback);
	}

	protected override void ScrollListInitCallback()
	{
		// Passing false drops the old markers but keeps the party, so SetReinit can redraw them
		// from it; the fire type pass runs only in bullet mode.
		ResetSelectedItems(false);
		SortedGridIcons();
		SetReinit();
		if (!IsWall)
		{
			SlayerFireTypeGridIcons();
		}
	}

	protected void OnEnable()
	{
		// The mode is read before base.OnEnable, so the check below uses the setting given by the
		// caller.
		m_isWall = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsWall", false);
		base.OnEnable();
		if (m_selectedDetailItem != null && !IsWall)
		{
			SlayerFireTypeGridIcons();
		}
	}

	private void OnDisable()
	{
	}

	protected override void OnEnableProc()
	{
		// Both maps are cleared because they refer to the previous session's grid items and slots.
		m_gridIconDic.Clear();
		m_partyDic.Clear();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
		// Cloned, then cloned again, so edits here reach neither the transfer object nor the copy
		// kept for Return.
		m_party = (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PartyData", false) as UserParty).Clone();
		m_cloneParty = m_party.Clone();
		m_isWall = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsWall", false);
		if (!m_isWall)
		{
			m_party.ResetBulletIndex();
		}
		RefreshTitleBar();
	}

	public override void PreviousInit()
	{
		int height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize(-height + 110, height + 35);
	}

	public override void GoToDetailProc()
	{
		// Nothing happens without a UnitDetail entry; the entry is stored again for the detail
		// screen, m_isReset false keeps the selection for ScreenIn, and m_moveDetail makes
		// CompleteScreenOutHandler skip its teardown.
		object transferData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("UnitDetail", true);
		if (transferData != null)
		{
			m_isReset = false;
			m_moveDetail = true;
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitDetail", transferData);
			ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu);
		}
	}

	protected override void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.UnitSelectMultiMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	protected override void SetPreLoad()
	{
		m_PreLoadList.Add(2303);
		m_PreLoadList.Add(2322);
	}

	protected override void SetTapAction()
	{
		// Taps go through SelectItem2 so disabled icons are ignored; the second action opens the
		// unit's details.
		m_creator.SetTapAction(SelectItem2, GoToDetail);
	}

	protected override void SortCallback()
	{
	}

	private void SetReinit()
	{
		SelectInitProc();
	}

	public override void OnClickReturn()
	{
		m_isReset = true;
		OokamiSoundManager.PlaySeCancel();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
		// The untouched copy goes back, so the edit screen sees the party as it was before this
		// screen.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PartyData", m_cloneParty);
		ScreenTransitions(SceneManager.eScreenState.UnitPartyEditMenu);
	}

	public void OnClickOK()
	{
		m_isReset = false;
		OokamiSoundManager.PlaySeOk();
		// The working party is stored before the empty check, so it is already in PartyData when
		// the error popup shows.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PartyData", m_party.Clone());
		// In wall mode the leader is added to the list, so a party with only a leader passes the
		// check.
		List<UserUnitListData> selectedUnits = (!m_isWall) ? m_party.GetBulletUnitList() : m_party.GetWallUnitList();
		if (m_isWall && m_party.GetLeaderUnit() != null)
		{
			selectedUnits.Add(m_party.GetLeaderUnit());
		}
		if (selectedUnits.Count == 0)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_ErrorSelectNoUnit"));
			return;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
		ScreenTransitions(SceneManager.eScreenState.UnitPartyEditMenu);
	}

	/// <summary>
	/// Wall mode puts the unit in the given slot; bullet mode ignores next and passes fixed
	/// arguments.
	/// </summary>
	private void SetUnit(UserUnitListData unit, eNextSelect next)
	{
		if (m_isWall)
		{
			m_party.SetWallUnit(unit, (int)next);
		}
		else
		{
			m_party.SetBulletUnit(unit, -10, false);
		}
	}

	private void SelectItem2(object param)
	{
		// Selected icons always count as enabled, so tapping one deselects it.
		if (IsEnableIcon(param as UnitListGridItem))
		{
			SelectItem(param);
		}
	}

	private void SelectItem(object param)
	{
		SelectItem(param, -2, true);
	}

	/// <summary>
	/// Toggles the marker on one grid item. An index of -2 takes the slot from m_emptyUnit; any
	/// other value is used as the slot. With is_tap_action false only the marker changes and the
	/// full check is skipped, because SetEnableIcons calls it for units it has already counted
	/// through SetPartyData.
	/// </summary>
	private void SelectItem(object param, int index, bool is_tap_action = false)
	{
		UnitListGridItem unitListGridItem = param as UnitListGridItem;
		int slot;
		if (index == -2)
		{
			slot = (int)m_emptyUnit;
		}
		else
		{
			slot = index;
		}
		eNextSelect tmp_select = (eNextSelect)slot;
		if (!m_selectedIcon.ContainsKey(unitListGridItem))
		{
			// Wall mode allows the wall slots plus one, which the leader takes.
			bool isFull = m_count >= ((!m_isWall) ? SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserMaxShot : (OokamiConst.CNT_PARTY_WALL_LENGTH + 1));
			if (isFull && is_tap_action)
			{
				OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0f, 0f);
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_ErrorSelectMax"));
				return;
			}
			int cost = m_party.GetCost((!m_isWall) ? UserParty.ePartyType.Bullet : UserParty.ePartyType.Wall);
			cost += unitListGridItem.m_param.MasterData.unit_cost;
			GameObject selectedIcon;
			if (m_isWall)
			{
				// Example: with m_emptyUnit at unit_other_unit02 (1), sprite 2 is used; the leader
				// (-1) takes sprite 0.
				if (index == -2)
				{
					selectedIcon = m_labelSprites[(int)tmp_select + 1].gameObject;
				}
				else
				{
					selectedIcon = m_labelSprites[index + 1].gameObject;
				}
			}
			else
			{
				selectedIcon = (Object.Instantiate(m_prefabSelectedIcon) as GameObject);
			}
			// Reparented onto the grid item with scale and position reset, so the marker sits over
			// that item.
			selectedIcon.transform.parent = unitListGridItem.gameObject.transform;
			selectedIcon.transform.localScale = Vector3.one;
			selectedIcon.transform.localPosition = Vector3.zero;
			m_selectedIcon[unitListGridItem] = selectedIcon;
			m_selectedIconList.Add(selectedIcon);
			selectedIcon.SetActive(true);
			if (is_tap_action)
			{
				UserUnitListData unit = unitListGridItem.GetParameter() as UserUnitListData;
				SetPartyData(unit, tmp_select, true);
			}
		}
		else
		{
			if (m_count <= 0)
			{
				return;
			}
			GameObject selectedIcon = m_selectedIcon[unitListGridItem];
			m_selectedIcon.Remove(unitListGridItem);
			m_selectedIconList.Remove(selectedIcon);
			selectedIcon.SetActive(false);
			if (is_tap_action)
			{
				UserUnitListData unit = unitListGridItem.GetParameter() as UserUnitListData;
				SetPartyData(unit, tmp_select, false);
			}
			// Only bullet markers are clones; wall sprites are shared and are only hidden.
			if (!m_isWall)
			{
				Object.Destroy(selectedIcon);
			}
		}
		// Selecting or removing one unit can change whether others fit, so every icon is
		// recomputed.
		SetEnableIcon();
	}

	/// <summary>
	/// Adds or removes one unit in m_party, keeps m_count and m_cost in step, then refreshes the
	/// labels and picks the next empty slot. Example: adding a unit of cost 3 when m_cost is 10
	/// makes it 13 and raises m_count by one.
	/// </summary>
	private void SetPartyData(UserUnitListData unit, eNextSelect tmp_select, bool is_add)
	{
		if (is_add)
		{
			m_partyDic[(int)tmp_select] = unit.UserUnitId;
			if (m_isWall)
			{
				SetUnit(unit, tmp_select);
			}
			else
			{
				m_tmpList.Add(unit);
				SetUnit(unit, eNextSelect.None);
			}
			m_count++;
			m_cost += unit.Cost;
		}
		else
		{
			m_tmpList.Remove(unit);
			m_party.RemoveUnit(unit);
			m_partyDic.Remove((int)tmp_select);
			m_count--;
			m_cost -= unit.Cost;
		}
		UpdateValue();
		CheckUnit();
	}

	/// <summary>
	/// In wall mode the leader slot is filled first, then the first null wall slot; if every slot
	/// is full, m_emptyUnit keeps its last value. Bullet mode always uses None.
	/// </summary>
	private void CheckUnit()
	{
		if (m_isWall)
		{
			if (m_party.GetLeaderUnit() == null)
			{
				m_emptyUnit = eNextSelect.unit_other_leader01;
				return;
			}
			UserUnitListData[] wallUnitArray = m_party.GetWallUnitArray();
			for (int i = 0; i < wallUnitArray.Length; i++)
			{
				if (wallUnitArray[i] == null)
				{
					m_emptyUnit = (eNextSelect)i;
					break;
				}
			}
		}
		else
		{
			m_emptyUnit = eNextSelect.None;
		}
	}

	/// <summary>
	/// Clears the markers and the edited side of the party; SetEnableIcons then greys again any
	/// units held by the other side.
	/// </summary>
	public void OnClickClear()
	{
		OokamiSoundManager.PlaySeCancel();
		ResetSelectedItems();
		UpdateValue();
		SetEnableIcons();
	}

	public override void ScreenIn(OnComplete _callback)
	{
		// Clears only after Return set m_isReset.
		if (m_isReset)
		{
			ResetSelectedItems();
		}
		base.ScreenIn(_callback);
	}

	/// <summary>
	/// Returns each label sprite to m_Folder and hides it, and destroys bullet markers, before the
	/// grid items they sit on are rebuilt; m_selectedIcon itself is left for the caller to clear.
	/// </summary>
	private void ResetSelectedIconFilter()
	{
		UISprite[] labelSprites = m_labelSprites;
		foreach (UISprite uISprite in labelSprites)
		{
			uISprite.transform.SetParent(m_Folder.transform);
			uISprite.gameObject.SetActive(false);
		}
		foreach (KeyValuePair<UnitListGridItem, GameObject> item in m_selectedIcon)
		{
			if (!m_isWall)
			{
				Object.Destroy(item.Value);
			}
		}
	}

	/// <summary>
	/// With false, only the markers, the enabled states, the count and the cost are reset, and the
	/// party keeps its units; with true, the edited side is emptied too: leader and wall units, or
	/// bullet units.
	/// </summary>
	public void ResetSelectedItems(bool isSelectInfoClear = true)
	{
		foreach (KeyValuePair<UnitListGridItem, GameObject> item in m_selectedIcon)
		{
			if (m_isWall)
			{
				// m_emptyUnit goes back to the leader slot here only when at least one marker
				// existed.
				m_emptyUnit = eNextSelect.unit_other_leader01;
				item.Value.SetActive(false);
			}
			else
			{
				Object.Destroy(item.Value);
			}
		}
		m_selectedIcon.Clear();
		m_selectedIconList.Clear();
		foreach (KeyValuePair<int, UnitListGridItem> entry in m_gridIconDic)
		{
			entry.Value.SetEnableIcon(true);
		}
		if (isSelectInfoClear)
		{
			if (m_isWall)
			{
				m_party.SetLeader(null);
				m_party.ClearWallUnitList();
			}
			else
			{
				m_party.ClearBulletUnitList();
			}
		}
		m_count = 0;
		m_cost = 0;
	}

	/// <summary>
	/// Shows cost and count as current/max; the cost's current part goes through GetLimitOverText
	/// with maxCost + 1 and red. Each maximum comes from the player's data for the current mode.
	/// </summary>
	public void UpdateValue()
	{
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		int maxCost = (!m_isWall) ? myData.UserShotMaxCost : myData.UserWallMaxCost;
		int maxCount = (!m_isWall) ? myData.UserMaxShot : (OokamiConst.CNT_PARTY_WALL_LENGTH + 1);
		OokamiUtil.SetLabelS(m_lblCost, OokamiUtil.GetLimitOverText(maxCost + 1, m_cost, UtilColor.Red) + "/" + maxCost);
		OokamiUtil.SetLabelS(m_lblCount, m_count + "/" + maxCount);
	}

	private void SelectInitProc()
	{
		m_tmpList = new List<UserUnitListData>();
		List<BaseListItemContainer> listItems = m_creator.GetListItems();
		m_gridIconDic = new Dictionary<int, UnitListGridItem>();
		foreach (BaseListItemContainer item in listItems)
		{
			// Each list container is cast to GridListItemContainer; items with an id of zero or
			// less stay out of the map.
			GridListItemContainer gridListItemContainer = (GridListItemContainer)(object)item;
			BaseGridItem[] items = gridListItemContainer.GetItems();
			for (int i = 0; i < items.Length; i++)
			{
				UnitListGridItem gridItem = items[i] as UnitListGridItem;
				if (gridItem.m_user_unit_id > 0)
				{
					m_gridIconDic[gridItem.m_user_unit_id] = (items[i] as UnitListGridItem);
				}
			}
		}
		SetEnableIcons();
	}

	/// <summary>
	/// Rebuilds the selection from m_party: each unit on the edited side is counted through
	/// SetPartyData, then gets its marker from SelectItem with is_tap_action false. Units missing
	/// from the grid are counted but get no marker. Units held by the other side are greyed.
	/// </summary>
	private void SetEnableIcons()
	{
		if (m_isWall)
		{
			UserUnitListData leaderUnit = m_party.GetLeaderUnit();
			if (leaderUnit != null)
			{
				// The leader takes slot -1 before the wall units are placed.
				SetPartyData(leaderUnit, eNextSelect.unit_other_leader01, true);
				if (m_gridIconDic.ContainsKey(leaderUnit.UserUnitId))
				{
					SelectItem(m_gridIconDic[leaderUnit.UserUnitId], -1, false);
				}
			}
			UserUnitListData[] wallUnitArray = m_party.GetWallUnitArray();
			// slot follows the array index, not the count of units, so a null slot keeps later
			// units in their own slots.
			int slot = 0;
			foreach (UserUnitListData userUnitListData in wallUnitArray)
			{
				if (userUnitListData != null)
				{
					SetPartyData(userUnitListData, (eNextSelect)slot, true);
					if (m_gridIconDic.ContainsKey(userUnitListData.UserUnitId))
					{
						SelectItem(m_gridIconDic[userUnitListData.UserUnitId], slot, false);
					}
				}
				slot++;
			}
			List<UserUnitListData> bulletUnitList = m_party.GetBulletUnitList();
			foreach (UserUnitListData unit in bulletUnitList)
			{
				if (m_gridIconDic.ContainsKey(unit.UserUnitId))
				{
					m_gridIconDic[unit.UserUnitId].SetEnableIcon(false, true);
				}
			}
		}
		else
		{
			List<UserUnitListData> bulletUnitList = m_party.GetBulletUnitList();
			foreach (UserUnitListData unit in bulletUnitList)
			{
				// Bullet units have no slot, so m_emptyUnit is passed, and SelectItem gets -2 to
				// read the same value.
				SetPartyData(unit, m_emptyUnit, true);
				if (m_gridIconDic.ContainsKey(unit.UserUnitId))
				{
					SelectItem(m_gridIconDic[unit.UserUnitId], -2, false);
				}
			}
			if (m_party.GetLeaderUnit() != null && m_gridIconDic.ContainsKey(m_party.GetLeaderUnit().UserUnitId))
			{
				m_gridIconDic[m_party.GetLeaderUnit().UserUnitId].SetEnableIcon(false);
			}
			List<UserUnitListData> wallUnitList = m_party.GetWallUnitList();
			foreach (UserUnitListData unit in wallUnitList)
			{
				if (m_gridIconDic.ContainsKey(unit.UserUnitId))
				{
					m_gridIconDic[unit.UserUnitId].SetEnableIcon(false);
				}
			}
		}
		// The final pass recomputes every icon; units held by the party stay grey because
		// IsEnableIcon rejects them.
		SetEnableIcon();
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	private void SetEnableIcon()
	{
		foreach (KeyValuePair<int, UnitListGridItem> item in m_gridIconDic)
		{
			item.Value.SetEnableIcon(IsEnableIcon(item.Value), true);
		}
	}

	/// <summary>
	/// A marked item is always enabled so it can be untapped. Otherwise it is rejected if the party
	/// already holds the same user unit, master unit or unit class, if the count is at its limit,
	/// or if its cost would pass the limit. Example: max cost 50 and m_cost 45 accept a unit of
	/// cost 5 (total 50) but reject cost 6.
	/// </summary>
	private bool IsEnableIcon(UnitListGridItem item)
	{
		if (m_selectedIcon.ContainsKey(item))
		{
			return true;
		}
		if (m_party.ContainsUserUnitId(item.m_param.UserUnitId))
		{
			return false;
		}
		if (m_party.ContainsMstUnitId(item.m_param.UnitId))
		{
			return false;
		}
		if (m_party.ContainsUnitClassId(item.m_param.MasterData.unit_class_id))
		{
			return false;
		}
		int maxCount = (!m_isWall) ? SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserMaxShot : (OokamiConst.CNT_PARTY_WALL_LENGTH + 1);
		int maxCost = (!m_isWall) ? SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserShotMaxCost : SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserWallMaxCost;
		return m_count < maxCount && item.m_param != null && item.m_param.MasterData.unit_cost + m_cost <= maxCost;
	}

	/// <summary>
	/// Only filter 29 rebuilds the list; any other value only re-enables the icons and removes the
	/// markers. The chosen filter is written into the player's data to fetch the list. If that list
	/// is empty, the previous list and filter are restored, the selection is redrawn from the party
	/// and an error is shown. Always returns true.
	/// </summary>
	public override bool FilterDialogDelegate(int i, bool isSave = true, bool isResetPos = true, bool refShowFlg = true)
	{
		foreach (KeyValuePair<int, UnitListGridItem> item in m_gridIconDic)
		{
			item.Value.SetEnableIcon(true);
		}
		ResetSelectedIconFilter();
		if (i == 29)
		{
			bool[] selectedFilter = null;
			if (m_lastUnitListData == null)
			{
				m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
			}
			List<UserUnitListData> previousList = new List<UserUnitListData>(m_lastUnitListData);
			// Uses the dialog's choice if a dialog exists, otherwise the stored m_filterArraySub.
			selectedFilter = ((!(m_FilterDialog != null)) ? m_filterArraySub : m_FilterDialog.GetSelectedIndex());
			bool[] savedFilter = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray.Clone() as bool[];
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = selectedFilter;
			m_lastUnitListData = GetUnitList(isSave);
			if (m_lastUnitListData.Count != 0)
			{
				// Items in the last row are reactivated before the list is cleared and rebuilt.
				GridListItemContainer lastContainer = m_creator.GetListItem(m_creator.GetListItems().Count - 1) as GridListItemContainer;
				BaseGridItem[] items = lastContainer.GetItems();
				foreach (BaseGridItem baseGridItem in items)
				{
					baseGridItem.gameObject.SetActive(true);
				}
				m_filterArraySub = selectedFilter;
				m_creator.resetEnabled = isResetPos;
				m_creator.ResetPos();
				ClearAll();
				CreateList(m_lastUnitListData, OokamiConst.DEFAULT_UNIT_LIST_HORIZONTAL_NUM, null, GoToDetail);
			}
			else
			{
				m_lastUnitListData = previousList;
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = savedFilter;
				ResetSelectedItems(false);
				SetEnableIcons();
				OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0f, 0f);
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_Error"));
			}
		}
		return true;
	}

	private void ClearAll()
	{
		// Drops the dialog reference, closes the sort popup and empties both item maps, whose grid
		// items are about to be replaced.
		m_FilterDialog = null;
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(m_sortPopupCode);
		m_selectedIcon.Clear();
		m_gridIconDic.Clear();
	}

	/// <summary>
	/// After a move to the detail screen the flag is cleared and the selection kept. After any
	/// other exit the markers are destroyed or hidden and the selection reset, which also empties
	/// the edited side of m_party.
	/// </summary>
	protected override void CompleteScreenOutHandler(OnComplete _callback)
	{
		base.CompleteScreenOutHandler(_callback);
		if (m_moveDetail)
		{
			m_moveDetail = false;
			return;
		}
		if (!m_isWall)
		{
			foreach (GameObject icon in m_selectedIcon.Values)
			{
				Object.Destroy(icon);
			}
		}
		else
		{
			foreach (GameObject icon in m_selectedIcon.Values)
			{
				icon.SetActive(false);
			}
		}
		if (!m_moveDetail)
		{
			ResetSelectedItems();
		}
	}

	public override string GetTitleBarText()
	{
		// The title follows the mode: knights for wall, slayer for bullet.
		return TextGetter.Get(m_isWall ? "Unit_TitleBarSide_UnitSelect_Knights" : "Unit_TitleBarSide_UnitSelect_Slayer");
	}

	/// <summary>
	/// Slot numbers: -1 is the leader, 0 to 4 are the wall slots and the wall array indexes, and
	/// None marks bullet mode, which has no slots.
	/// </summary>
	private enum eNextSelect
	{
		unit_other_leader01 = -1,
		unit_other_unit01 = 0,
		unit_other_unit02 = 1,
		unit_other_unit03 = 2,
		unit_other_unit04 = 3,
		unit_other_unit05 = 4,
		None = 5
	}
}
