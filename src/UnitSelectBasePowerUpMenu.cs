/*
 * Lists the player's units so one can be picked as the base for a power-up, and shows how many
 * power-up food items the player holds for enhancement codes 1 to 4. Tapping a unit stores it as
 * "BaseUnit" with an empty "FoodList" in scene transfer data and moves to UnitPowerUpMenu; a long
 * tap opens the unit detail screen. When a "Tutorial_Index" arrives through transfer data, a
 * tutorial overlay is shown. At tutorial index 2 the detail screen is blocked, and the next tap
 * writes the index back and hides the overlay. m_isReset, set by a tap, makes the next ScreenIn
 * destroy the selection icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitSelectBasePowerUpMenu : UnitListMenu
{
    /// <summary>
    /// Set true only by TapSelectItem; ScreenIn then calls ResetSelectedItems, which clears it
    /// again. Return and detail transitions clear it so the selection icons survive.
    /// </summary>
    private bool m_isReset;

    [SerializeField]
    private UILabel[] m_foodLabels;

    [SerializeField]
    private GameObject m_objTutorial;

    [SerializeField]
    private GameObject m_objTutorialField;

    [SerializeField]
    private BoxCollider m_colCenterCollider;

    [SerializeField]
    private GameObject m_objBottomCollider;

    [SerializeField]
    private UILabel m_lblMessage;

    /// <summary>
    /// Stays 0 unless OnEnableProc receives "Tutorial_Index"; the value 2 blocks GoToDetailProc and
    /// changes TapSelectItem.
    /// </summary>
    private int m_TutorialIndex;

    /// <summary>
    /// Maps each list item to the icon object drawn over it; ResetSelectedItems destroys these
    /// objects, and the keys feed GetRareUnitList and TapTradeInDialog.
    /// </summary>
    private Dictionary<UnitListGridItem, GameObject> m_selectedIcon = new Dictionary<UnitListGridItem, GameObject>();

    private void Awake()
    {
        SetInfoMySelf();
        SetPreLoad();
        SetTapAction();
        // Sort settings are loaded per screen number, so SetInfoMySelf must run first to set
        // m_ScreenNo.
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(m_ScreenNo);
        lastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(m_ScreenNo);
    }

    private void Start()
    {
        m_creator.SetInitFinishCallback(ScrollListInitCallback);
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Counts owned food per enhancement_cd and writes the counts for codes 1, 2, 3 and 4 into
    /// labels 0 to 3. For example, three foods with code 1 and one with code 4 show 3, 0, 0, 1.
    /// </summary>
    private void UpdateItemCount()
    {
        if (m_foodLabels == null || m_foodLabels.Length < 3)
        {
            return;
        }

        Dictionary<int, int> foodDic = new Dictionary<int, int>();
        List<UserFoodData> foodList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetFoodSingleList();
        foreach (UserFoodData food in foodList)
        {
            // The first food of a code inserts a zero entry so the increment below has a key to
            // add to.
            if (!foodDic.ContainsKey(food.MasterData.enhancement_cd))
            {
                foodDic.Add(food.MasterData.enhancement_cd, 0);
            }

            foodDic[food.MasterData.enhancement_cd] = foodDic[food.MasterData.enhancement_cd] + 1;
        }

        int value;
        // Codes the player holds none of are absent from the dictionary, so they show 0.
        if (!foodDic.TryGetValue(1, out value))
        {
            value = 0;
        }

        SetNeedCount(m_foodLabels[0], value);

        if (!foodDic.TryGetValue(2, out value))
        {
            value = 0;
        }

        SetNeedCount(m_foodLabels[1], value);

        if (!foodDic.TryGetValue(3, out value))
        {
            value = 0;
        }

        SetNeedCount(m_foodLabels[2], value);

        if (!foodDic.TryGetValue(4, out value))
        {
            value = 0;
        }

        SetNeedCount(m_foodLabels[3], value);
    }

    private void SetNeedCount(UILabel lbl, int count)
    {
        OokamiUtil.SetLabelS(lbl, count.ToString());
    }

    protected override void OnEnableProc()
    {
        // The tutorial is only set up when another screen has passed an index; otherwise the
        // overlay stays in its default state.
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("Tutorial_Index"))
        {
            m_TutorialIndex = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("Tutorial_Index", true);
            UnitPowerUpTutorialNext();
        }

        UpdateItemCount();

        // Moves the bottom layout down by the difference between the y and w components of the
        // current scene's clipping size.
        m_bottomLayout.transform.localPosition = new Vector3(0f, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w), 0f);
    }

    protected override void ScrollListInitCallback()
    {
        AddLastContainerPanelHeight(20, false);
        SortedGridIcons();
    }

    public override void PreviousInit()
    {
        int frameHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        // Uses the footer height, e.g. 100, to call AutoResize(-100, 140).
        m_creator.AutoResize(-frameHeight, frameHeight + 40);
    }

    public override void GoToDetailProc()
    {
        // During tutorial step 2 the long tap is ignored, so the player must tap a unit as a base.
        if (m_TutorialIndex == 2)
        {
            return;
        }

        m_isReset = false;
        ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu);
    }

    protected override void SetInfoMySelf()
    {
        SetScreenNo(SceneManager.eScreenState.UnitSelectBasePowerUpMenu);

        // The screen's own number is preloaded together with the entries from SetPreLoad.
        m_PreLoadList.Add(m_ScreenNo);
    }

    protected override void SetPreLoad()
    {
        m_PreLoadList.Add(2300);
        // Read with false, unlike the "Tutorial_Index" read in OnEnableProc, which passes true.
        List<int> list = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad2", false) as List<int>;
        if (list != null)
        {
            m_PreLoadList.AddRange(list);
        }
    }

    protected override void SetTapAction()
    {
        m_creator.SetTapAction(TapSelectItem, GoToDetail);
    }

    public override void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel();

        m_isReset = false;
        ScreenTransitions(SceneManager.eScreenState.UnitPowerUpMenu);
    }

    public void TapSelectItem(object param)
    {
        if (m_TutorialIndex == 2)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Tutorial_Index", m_TutorialIndex);
            m_objTutorial.SetActive(false);
        }

        // Marks the selection for reset, so returning to this screen later clears the icons
        // through ScreenIn.
        m_isReset = true;
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("BaseUnit", ((UnitListGridItem)param).m_param);
        // An empty food list is sent with the base so the power-up screen starts with no materials
        // chosen.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("FoodList", new List<UserFoodData>());
        ScreenTransitions(SceneManager.eScreenState.UnitPowerUpMenu);
    }

    /// <summary>
    /// Returns the selected items whose unit rarity is 3 or higher.
    /// </summary>
    private List<UnitListGridItem> GetRareUnitList()
    {
        List<UnitListGridItem> list = new List<UnitListGridItem>();

        foreach (UnitListGridItem key in m_selectedIcon.Keys)
        {
            if (key.m_param.Rarity >= 3)
            {
                list.Add(key);
            }
        }

        return list;
    }

    /// <summary>
    /// Button index 0 removes every unit in the current selection from the player's unit list;
    /// every index returns true.
    /// </summary>
    private bool TapTradeInDialog(int i)
    {
        if (i == 0)
        {
            List<UserUnitListData> unitList = new List<UserUnitListData>();
            foreach (UnitListGridItem key in m_selectedIcon.Keys)
            {
                unitList.Add(key.m_param);
            }

            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().RemoveUnitList(unitList);
        }

        return true;
    }

    public override void OnClickSort()
    {
        OokamiSoundManager.PlaySeOk();

        var dialogEntity = new BaseDialog.stDialogEntity();
        dialogEntity.title = TextGetter.Get("Title_UnitSort");
        dialogEntity.message = string.Empty;
        dialogEntity.btnFunc = new DialogCallback(SortInit);
        var hashtable = new Hashtable();
        hashtable["LvMaxDispActiveFlg"] = true;
        // Passes the current sort index so the sort dialog can open on it; SortInit handles the
        // choice.
        hashtable["lastSortNum"] = lastSortNum;
        dialogEntity.exParam = hashtable;
        m_sortPopupCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.SortUnit, dialogEntity);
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

        foreach (UnitListGridItem key in m_selectedIcon.Keys)
        {
            // Destroys each overlay icon object.
            Destroy(m_selectedIcon[key]);
        }
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Title_BaseSelect");
    }

    private void UnitPowerUpTutorialNext()
    {
        var size = m_colCenterCollider.size;
        // Shrinks the collider by the gap between Configuration.HEIGHT and the device height
        // converted to game units. The center is then set to half the new height, so the collider
        // spans local y from 0 up to size.y.
        size.y -= Configuration.HEIGHT - Configuration.DisplayToGame(Screen.height);
        m_colCenterCollider.size = size;

        var center = m_colCenterCollider.center;
        center.y = size.y / 2;
        m_colCenterCollider.center = center;

        // Places the bottom collider one collider height below the center collider's transform.
        m_objBottomCollider.transform.SetPosY(m_colCenterCollider.transform.GetPosY() - size.y);

        var txt = TextGetter.Get("Format_TutorialUnitPowerUp_Message");
        // The index is formatted as two digits (2 becomes "02") into the format string, and the
        // result is looked up again as a text key.
        m_lblMessage.text = TextGetter.Get(string.Format(txt, m_TutorialIndex.ToString("00")));

        m_objTutorial.SetActive(true);
    }

    public void OnClickTutorial()
    {
        m_objTutorialField.SetActive(false);
        m_colCenterCollider.gameObject.SetActive(false);

        // Writes the index back into transfer data so the next screen can continue the tutorial.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Tutorial_Index", m_TutorialIndex);
    }
}
