/*
 * Lets the player choose one material for grading up a base unit: either another unit of the same
 * class, or an item from a medal list chosen by the base unit's rarity and cost. The two choices
 * sit in two scroll lists, m_creator for units and m_foodCreator for items, and ChangeLayout shows
 * one at a time while the title bar button switches between them. Picking an entry stores it as
 * "GradeUpUnit" or "GradeUpItem" and returns to UnitGradeUpMenu. On enable, a previous choice read
 * from "GradeUpUnit" or "GradeUpFood" decides which list opens. A coroutine then waits for both
 * lists to finish building before enabling or disabling each unit icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitSelectMultiGradeUpMenu : UnitListMenu
{
    [SerializeField]
    private ScrollListCreator m_foodCreator;

    [SerializeField]
    private GridListItemContainer m_foodPrefab;

    [SerializeField]
    private GameObject noItemObject;

    [SerializeField]
    private GameObject noUnitObject;

    /// <summary>
    /// Read from "BaseUnit" in both Awake and OnEnableProc; every filter in the screen compares
    /// against it, so it must not be null.
    /// </summary>
    public UserUnitListData m_baseUnit;

    private bool m_isReset;

    /// <summary>
    /// True while the item list is shown, false while the unit list is shown; OnEnableProc and the
    /// toggle buttons keep the layout and title bar in step with it.
    /// </summary>
    private bool m_isFood;

    /// <summary>
    /// At most one of this and m_oldSelectItem is set; SetOldUnit clears the other. OnClickReturn
    /// sends back whichever one is set.
    /// </summary>
    private UserUnitListData m_oldSelectUnit;

    private object m_oldSelectItem;

    private bool m_isFoodInit = true;

    private void Awake()
    {
        SetInfoMySelf();
        SetPreLoad();
        SetTapAction();

        m_baseUnit = (UserUnitListData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("BaseUnit", false);
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(m_ScreenNo);
        lastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(m_ScreenNo);
        // Items are laid out five per row in the item list, with SelectFoodItem as the tap action.
        CreateListItem(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMedalListData(m_baseUnit.Rarity, m_baseUnit.Cost), 5, SelectFoodItem);
    }

    private void Start()
    {
        m_foodCreator.SetInitFinishCallback(FoodScrollListInitCallback);
        m_creator.SetInitFinishCallback(ScrollListInitCallback);
    }

    private void OnDisable()
    {
    }

    protected override void OnEnableProc()
    {
        SetValue();

        ChangeLayout(m_isFood);

        if (m_isFood)
        {
            SetupTitleBar(OnClickReturn, OnClickToUnit);
        }
        else
        {
            SetupTitleBar(OnClickReturn, OnClickToFood);
        }

        m_baseUnit = (UserUnitListData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("BaseUnit", false);
        // Icon states depend on m_baseUnit, so the base unit is read again before the coroutine
        // starts.
        StartCoroutine(InitUnitIcons());
    }

    /// <summary>
    /// Keeps units of the base unit's class and excludes the base unit itself by its user id.
    /// </summary>
    protected override List<UserUnitListData> _getUnitList()
    {
        var list = new List<UserUnitListData>(
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList);
        var ret = new List<UserUnitListData>();
        var cid = m_baseUnit.MasterData.unit_class_id;
        var uid = m_baseUnit.UserUnitId;
        foreach (UserUnitListData unit in list)
        {
            if (uid == unit.UserUnitId)
            {
                continue;
            }
            else if (cid == unit.MasterData.unit_class_id)
            {
                ret.Add(unit);
            }
            else
            {
                continue;
            }
        }
        return ret;
    }

    private IEnumerator InitUnitIcons()
    {
        // Both lists must be fully built before their items can be read, so the coroutine waits
        // one frame at a time.
        while (!m_creator.initFinish || !m_foodCreator.initFinish)
        {
            yield return null;
        }

        var items = m_creator.GetListItems();
        foreach (var item in items)
        {
            var icons = ((GridListItemContainer)item).GetItems();
            foreach (var icon in icons)
            {
                ((UnitListGridItem)icon).SetEnableIcon(
                        EnableIcon(icon.GetParameter() as UserUnitListData));
            }
        }
    }

    private void SetValue()
    {
        // "GradeUpUnit" is checked first, so when both keys exist the unit list opens. When
        // neither exists, m_isFood keeps its last value.
        object gradeUpUnit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GradeUpUnit", true);

        if (gradeUpUnit != null)
        {
            m_isFood = false;
            SetOldUnit(gradeUpUnit, true);
        }
        else
        {
            object gradeUpItem = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GradeUpFood", true);
            if (gradeUpItem != null)
            {
                m_isFood = true;
                SetOldUnit(gradeUpItem, false);
            }
        }
    }

    private void SetOldUnit(object obj, bool setUnit)
    {
        if (setUnit)
        {
            UserUnitListData unit = obj as UserUnitListData;
            m_oldSelectUnit = unit;
            m_oldSelectItem = null;
        }
        else
        {
            m_oldSelectItem = obj;
            m_oldSelectUnit = null;
        }
    }

    /// <summary>
    /// With at least two item rows, the last row is made 120 taller than the first; for example, a
    /// first row of 200 gives a last row of 320. With zero or one row nothing changes.
    /// </summary>
    private void FoodScrollListInitCallback()
    {
        List<BaseListItemContainer> items = m_foodCreator.GetListItems();
        if (items != null && items.Count > 1)
        {
            int lastIdx = items.Count - 1;
            int panelHeight = items[0].GetPanelHeight();
            items[lastIdx].SetPanelHeight(panelHeight + 120);
        }
    }

    protected override void ScrollListInitCallback()
    {
        AddLastContainerPanelHeight(50, false);
    }

    public override void PreviousInit()
    {
        int frameHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();

        m_foodCreator.AutoResize(-frameHeight, frameHeight + 20);
        // With a footer of 100, the item list gets AutoResize(-100, 120) and the unit list
        // AutoResize(-100, 180).
        m_creator.AutoResize(-frameHeight, frameHeight + 80);

        float noBottomBarMaterialSelectHeight = 40;
        // Sets the bottom layout's y to the negated sum of the scene's screen y and this screen's
        // y, plus 40.
        m_bottomLayout.transform.SetPosY(-(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos.y + base.transform.GetPosY() - noBottomBarMaterialSelectHeight));
    }

    /// <summary>
    /// Returns false for null, for the base unit itself, for a unit of another class, for a unit
    /// IsParty reports, and for a favorite (Favorite == 1). For example, a same-class unit that is
    /// in no party and not a favorite is enabled.
    /// </summary>
    private bool EnableIcon(UserUnitListData unit)
    {
        if (unit == null) return false;

        bool result = unit.UserUnitId == m_baseUnit.UserUnitId;
        if (result) return false;

        result = unit.MasterData.unit_class_id == m_baseUnit.MasterData.unit_class_id;
        if (!result) return false;

        result = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsParty(unit.UserUnitId, true, true);
        if (result) return false;

        result = unit.Favorite != 1;

        return result;
    }

    public override void GoToDetailProc()
    {
        m_isReset = false;
        ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu);
        // The transfer data is written after ScreenTransitions is called, so that order must stay
        // as it is.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ExecInit", true);
    }

    protected override void SetInfoMySelf()
    {
        SetScreenNo(SceneManager.eScreenState.UnitSelectMultiGradeUpMenu);

        m_PreLoadList.Add(m_ScreenNo);
        // Preload entries from "PreLoad2" are added here and not in SetPreLoad; SetPreLoad only
        // adds 2302.
        List<int> list = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad2", false) as List<int>;
        if (list != null)
        {
            m_PreLoadList.AddRange(list);
        }
    }

    protected override void SetPreLoad()
    {
        m_PreLoadList.Add(2302);
    }

    protected override void SetTapAction()
    {
        m_creator.SetTapAction(SelectTradeInItem, GoToDetail);
    }

    public override void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel();

        // Marks the selection for reset before leaving.
        m_isReset = true;

        if (m_oldSelectUnit != null)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GradeUpUnit", m_oldSelectUnit);
        }
        else
        {
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GradeUpItem", m_oldSelectItem);
        }

        ScreenTransitions(SceneManager.eScreenState.UnitGradeUpMenu);
    }

    public void OnClickToFood()
    {
        OokamiSoundManager.PlaySeOk();

        m_isFood = true;
        ChangeLayout(m_isFood);

        SetupTitleBar(OnClickReturn, OnClickToUnit);
    }

    public void OnClickToUnit()
    {
        OokamiSoundManager.PlaySeOk();

        m_isFood = false;
        ChangeLayout(m_isFood);

        SetupTitleBar(OnClickReturn, OnClickToFood);
    }

    public void ChangeLayout(bool toFood)
    {
        m_foodCreator.gameObject.SetActive(toFood);
        m_creator.gameObject.SetActive(!toFood);
        m_bottomLayout.SetActive(!toFood);

        MyUserData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        // Shows the owned unit count over the limit, e.g. "45/100".
        OokamiUtil.SetLabelS(m_unitNum, data.UnitList.Count + "/" + data.GetUnitMax());
    }

    private void SelectTradeInItem(object param)
    {
        UserUnitListData paramData = ((UnitListGridItem)param).GetParameter() as UserUnitListData;

        // Remembers the choice so OnClickReturn can send it back if the player returns from this
        // screen again.
        SetOldUnit(paramData, true);

        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GradeUpUnit", paramData);
        ScreenTransitions(SceneManager.eScreenState.UnitGradeUpMenu);
    }

    private void SelectFoodItem(object param)
    {
        object itemData = ((BaseGridItem)param).GetParameter();

        SetOldUnit(itemData, false);

        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GradeUpItem", itemData);
        ScreenTransitions(SceneManager.eScreenState.UnitGradeUpMenu);
    }

    public override void ScreenIn(OnComplete _callback)
    {
        if (m_isReset)
        {
            ResetSelectedItems();
        }

        base.ScreenIn(_callback);
    }

    public void ResetSelectedItems()
    {
        m_isReset = false;
    }

    protected void CreateListItem(List<UserItemData> dataList, int culumn, Action<object> actionTap, Action<object> actionLongTap = null)
    {
        List<ScrollListCreator.stListItem> list = new List<ScrollListCreator.stListItem>();
        ScrollListCreator.stListItem stListItem = null;
        for (int i = 0; i < dataList.Count; i++)
        {
            // A new row starts every culumn entries; 12 items with 5 columns give rows of 5, 5 and
            // 2. An empty list makes no rows.
            if (i % culumn == 0)
            {
                stListItem = new ScrollListCreator.stListItem(m_foodPrefab, new ArrayList(), false);
                list.Add(stListItem);
            }

            ((ArrayList)stListItem.param).Add(dataList[i]);
        }

        if (m_isFoodInit)
        {
            // Only actionTap is passed to the item list; actionLongTap only decides whether a tap
            // action is set at all.
            if (actionTap != null || actionLongTap != null)
            {
                m_foodCreator.SetTapAction(actionTap, null);
            }

            m_foodCreator.StartInit(list);
        }
        else
        {
            m_foodCreator.ReInit(list);
        }

        // Both checks run as coroutines because each list finishes building in its own time.
        StartCoroutine(ChkNoItemCheck(true));
        StartCoroutine(ChkNoItemCheck(false));
    }

    private IEnumerator ChkNoItemCheck(bool isFood)
    {
        // When isFood is true, the coroutine waits on the unit list and toggles noUnitObject; when
        // it is false, it waits on the item list and toggles noItemObject.
        if (isFood)
        {
            while (!m_creator.initFinish)
            {
                yield return null;
            }

            ChkNoItems(m_creator, noUnitObject);
        }
        else
        {
            while (!m_foodCreator.initFinish)
            {
                yield return null;
            }

            ChkNoItems(m_foodCreator, noItemObject);
        }
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Unit_TitleBarText_MaterialSelect");
    }

    public override string GetTitleBarRightButtonText()
    {
        // While the unit list is active, the button is labeled for the material list it switches
        // to, and the other way round.
        return m_creator.gameObject.activeSelf ? TextGetter.Get("Unit_TitleBarSide_Material") : TextGetter.Get("Unit_TitleBarSide_Unit");
    }
}
