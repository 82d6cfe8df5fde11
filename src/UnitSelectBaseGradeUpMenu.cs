/*
 * Lists the player's units for picking the base unit of a grade-up and shows the food counts.
 * Units are grouped by unit class. A group is hidden only when its key unit is over both the cost
 * and rarity limits and has no other unit of its class. Units whose soul-up count is at its
 * maximum are always dropped. Tapping a unit hands it over as "BaseUnit" and opens the grade-up
 * menu, which also decides whether ScreenIn resets the selected icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitSelectBaseGradeUpMenu : UnitListMenu
{
    /// <summary>
    /// True after a unit is picked. Going to the details screen or returning sets it back to false.
    /// </summary>
    private bool m_isReset;
    
    [SerializeField]
    private UILabel[] m_foodLabels;
    private Dictionary<UnitListGridItem,GameObject> m_selectedIcon = new Dictionary<UnitListGridItem,GameObject>();
 
 
    private void Awake()
    {
        SetInfoMySelf();
        SetPreLoad();
        SetTapAction();
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(m_ScreenNo);
        lastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(m_ScreenNo);

        var tmp = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad2", false) as List<int>;
        if(tmp != null)
        {
            tmp.Remove(2317); // 重複して開放ができないので除外
            m_PreLoadList.AddRange(tmp);
        }
    }

    private void OnDisable()
    {
    }

    protected override void OnEnableProc()
    {
        // Label i−1 shows the count of food type i. With three labels these are types 1, 2 and 3.
        for(int i = 1; i <= m_foodLabels.Length; i++)
        {
            OokamiUtil.SetLabelS(m_foodLabels[i-1], SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetFoodTypeCount((UserFoodData.eFoodType)i).ToString());
        }
        m_bottomLayout.transform.localPosition = new Vector3(0, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w), 0);
        ChkNoItems(m_creator);
    }

    /// <summary>
    /// Checks the items in a fixed order and takes the first one held. It returns a rarity limit
    /// from 5 down to 1, or 0 when none is held.
    /// </summary>
    private int GetEnableRarity()
    {
        if (CkeckItem(113))
            return 5;
        if (CkeckItem(114))
            return 4;
        if (CkeckItem(115))
            return 3;
        if (CkeckItem(116))
            return 2;
        if (CkeckItem(117))
            return 1;

        return 0;
    }
    /// <summary>
    /// Same first-held pattern. It returns 19, 18, 17 or 15 as the cost limit, or 0.
    /// </summary>
    private int GetEnableCost()
    {
        if (CkeckItem(145))
            return 19;
        if (CkeckItem(144))
            return 18;
        if (CkeckItem(143))
            return 17;
        if (CkeckItem(142))
            return 15;

        return 0;
    }

    private bool CkeckItem(int id)
    {
        var data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

        // True only when the item record has a non-zero id and a count above zero.
        return (data.GetUserItem(id).m_ItemId == 0 || data.GetUserItem(id).m_ItemCount <= 0) ? false : true;
    }

    protected override List<UserUnitListData> GetUnitList(bool isSave)
    {
        var rarityMax = GetEnableRarity();
        var costMax = GetEnableCost();

        var unitList = new List<UserUnitListData>(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList);

        Dictionary<UserUnitListData,List<UserUnitListData>> displayUnitSorted = new Dictionary<UserUnitListData, List<UserUnitListData>>();

        var exsistDate = new Dictionary<int,UserUnitListData>();
        // The first unit met of each class becomes the group key. Later units of that class go
        // into its list in list order.
        foreach(var unit in unitList)
        {
            if (!exsistDate.ContainsKey(unit.MasterData.unit_class_id))
            {
                displayUnitSorted.Add(unit, new List<UserUnitListData>());
                exsistDate.Add(unit.MasterData.unit_class_id, unit);
            }
            else
            {
                displayUnitSorted[exsistDate[unit.MasterData.unit_class_id]].Add(unit);
            }
        }

        var displayUnitList = new List<UserUnitListData>();

        foreach(var d in displayUnitSorted)
        {
            // All three conditions must hold for the group to be hidden. Example: with no items
            // both limits are 0, so a unit alone in its class is hidden when its cost and rarity
            // are both above 0, and a unit with a duplicate of its class stays.
            if (costMax < d.Key.MasterData.unit_cost && rarityMax < d.Key.MasterData.rarity && d.Value.Count == 0) continue;

            AddDisplayUnitList(ref displayUnitList,d.Key);
            foreach (var j in d.Value)
            {
                AddDisplayUnitList(ref displayUnitList,j);
            }
        }

        return Sort(lastSortNum, isSave, displayUnitList);
    }

    private void AddDisplayUnitList(ref List<UserUnitListData> unitList,UserUnitListData unit)
    {
        // Units whose soul-up count equals the maximum are never added.
        if (unit.SoulUpCnt == unit.SoulUpCntMax) return;
        unitList.Add(unit);
    }

    protected override void ScrollListInitCallback()
    {
        SortedGridIcons();
    }

    public override void PreviousInit()
    {
        int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        m_creator.AutoResize(-footerHeight, footerHeight + 50);
    }

    public override void GoToDetailProc()
    {
        m_isReset = false;
        ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true);
    }

    protected override void SetInfoMySelf()
    {
        SetScreenNo(SceneManager.eScreenState.UnitSelectBaseGradeUpMenu);
        m_PreLoadList.Add(m_ScreenNo);
    }

    protected override void SetPreLoad()
    {
        m_PreLoadList.Add(2300);// コンポ素材
        m_PreLoadList.Add(2302);// レア素材
    }
    protected override void SetTapAction()
    {
        m_creator.SetTapAction(TapSelectItem, GoToDetail);
    }

    public override void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel(0f);
        m_isReset = false;
        ScreenTransitions(SceneManager.eScreenState.UnitGradeUpMenu, true);

    }

    public void TapSelectItem(object param)
    {
        m_isReset = true;
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("BaseUnit", ((UnitListGridItem)param).m_param);
        ScreenTransitions(SceneManager.eScreenState.UnitGradeUpMenu, true);
    }

    private List<UnitListGridItem> GetRareUnitList()
    {
        var rareItem = new List<UnitListGridItem>();
        foreach(var tmp in m_selectedIcon.Keys)
        {
            // Only selected units of rarity 3 or higher are returned.
            if (tmp.m_param.Rarity >= 3)
                rareItem.Add(tmp);
        }
        return rareItem;
    }

    private bool TapTradeInDialog(int i)
    {
        // Button 0 removes every selected unit from the player's unit list. Any button result
        // returns true.
        if(i == 0)
        {
            var removeList = new List<UserUnitListData>();
            foreach(var key in m_selectedIcon.Keys)
            {
                removeList.Add(key.m_param);
            }
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().RemoveUnitList(removeList);
        }
        return true;
    }

    public override void ScreenIn(OnComplete _callback)
    {
        // After a unit has been picked, the selection icons are destroyed before the screen comes
        // back in.
        if(m_isReset)
            ResetSelectedItems();
        base.ScreenIn(_callback);
    }

    public void ResetSelectedItems()
    {
        m_isReset = false;
        foreach (var key in m_selectedIcon.Keys)
        {
            Destroy(m_selectedIcon[key]);
        }
    }

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_BaseSelect");
	}

}
