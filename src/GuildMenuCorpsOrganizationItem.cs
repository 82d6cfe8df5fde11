/*
 * Shows one corps' unit slots in a scrolling grid built by ScrollListCreator, five slots to a row
 * container. Init stores its arguments and callbacks in fields because the slots only exist after
 * the creator finishes. On the first build it calls CreateList, and ScrollListInitFinishCallback
 * then flattens the rows into m_iconLists and initializes every slot. On later calls it runs that
 * callback at once. Methods that index m_iconLists need that array to exist, so the icon-attaching
 * coroutines wait for it. UnitListScroll moves the horizontal scroll bar by one column step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GuildMenuCorpsOrganizationItem : MonoBehaviour
{

    private const int UNIT_MAX = 20;

    /// <summary>
    /// Slots per row container, used both when building the list and to flatten row i, column j
    /// into index i*5+j.
    /// </summary>
    private const int UNIT_LIST_ITEM_NUM = 5;

    // Guild.D[90][その他][雑] ユニットセット初期数
    private const int CONST_UNITSET_INIT_NUM = 2;


    [SerializeField]
    private GameObject m_rootUnLock = null;

    [SerializeField]
    private UILabel m_lblUnlCockValue = null;

    [SerializeField]
    private ScrollListCreator m_creator = null;

    [SerializeField]
    private BaseListItemContainer m_prefabItem = null;


    private IconListGridItem[] m_iconLists;

    private int m_nIndex = 0;

    private int m_nUnlock_rank = 0;

    private int m_nPlacementMax = 0;

    /// <summary>
    /// Chooses between building and reusing the list in Init; passed by ref to
    /// MenuManager.CreateList so it can update it.
    /// </summary>
    private bool m_isInit = true;

    /// <summary>
    /// Held so the slots can be initialized later in the finish callback with the values given to
    /// Init.
    /// </summary>
    private System.Action<IconListGridItem, UnitListGridItem, UnitListGridItem> m_OnDrop;
    private System.Action m_OnDragDropStart;
    private System.Action<GameObject> m_OnDragDropRelease;
    private System.Action<System.Object> m_OnTap;
    private System.Action<System.Object> m_OnLongTap;

    public void Init(int index, int unlock_rank, int placementMax, List<UserUnitListData> unit_list, System.Action<IconListGridItem, UnitListGridItem, UnitListGridItem> onDrop, System.Action onDragDropStart, System.Action<GameObject> onDragDropRelease, System.Action<System.Object> onTap, System.Action<System.Object> onLongTap)
    {
        m_nIndex = index;

        m_nUnlock_rank = unlock_rank;
        m_nPlacementMax = placementMax;

        m_OnDrop = onDrop;
        m_OnDragDropStart = onDragDropStart;
        m_OnDragDropRelease = onDragDropRelease;
        m_OnTap = onTap;
        m_OnLongTap = onLongTap;

        m_rootUnLock.SetActive(false);

        // Registered before CreateList so the callback is in place when the creator reports
        // completion.
        m_creator.SetInitFinishCallback(ScrollListInitFinishCallback);
        if (m_isInit)
        {
            CreateList(unit_list);
        }
        else
        {
            // When reusing the existing list, the slots are re-initialized at once with the new
            // values.
            ScrollListInitFinishCallback();
        }
    }

    private void ScrollListInitFinishCallback()
    {
        Vector3 offset = new Vector3(-35, 35, 0);

        List<BaseListItemContainer> items = m_creator.GetListItems();
        // Sized rows × 5; example: 4 rows give 20 entries, and row 2, column 3 maps to index 13.
        // Entries for missing columns stay null.
        m_iconLists = new IconListGridItem[items.Count * UNIT_LIST_ITEM_NUM];

        for (int i = 0; i < items.Count; ++i)
        {
            BaseGridItem[] gridItems = ((GridListItemContainer)items[i]).GetItems();
            for (int j = 0; j < gridItems.Length; ++j)
            {
                int index = i * UNIT_LIST_ITEM_NUM + j;
                // A grid item that is not an IconListGridItem is stored as null, and the Init on
                // the next line then throws NullReferenceException.
                m_iconLists[i * UNIT_LIST_ITEM_NUM + j] = gridItems[j] as IconListGridItem;
                m_iconLists[i * UNIT_LIST_ITEM_NUM + j].Init(i * UNIT_LIST_ITEM_NUM + j, m_nPlacementMax, m_OnDrop, m_OnDragDropStart, m_OnDragDropRelease, m_OnTap, m_OnLongTap, m_nUnlock_rank, (GuildDataManager.eCorpsType)m_nIndex);

                // The unlock marker lands on the slot whose flat index equals placementMax.
                if (m_nUnlock_rank != 0 && i * UNIT_LIST_ITEM_NUM + j == m_nPlacementMax)
                {
                    m_rootUnLock.SetActive(true);
                    m_rootUnLock.transform.AttachParent(m_iconLists[i * UNIT_LIST_ITEM_NUM + j].gameObject);
                    m_lblUnlCockValue.text = m_nUnlock_rank.ToString();
                }
            }
        }
        // Keeps dragging possible even when all columns fit inside the view.
        m_creator.GetScrollView().disableDragIfFits = false;
    }

    private void CreateList(List<UserUnitListData> unitList)
    {
        // The OnTap and OnLongTap given here do nothing; slot taps use the callbacks passed to
        // Init.
        MenuManager.CreateList(m_creator, m_prefabItem, ref m_isInit, unitList, UNIT_LIST_ITEM_NUM, OnTap, OnLongTap);
    }

    public void OnSetup(int index, UserUnitListData data)
    {
        if (index < 0 || m_iconLists.Length <= index)
        {
            return;
        }

        m_iconLists[index].OnSetup(data);
    }

    public void OnSetUnit(int index, UnitListGridItem item)
    {
        if (index < 0 || m_iconLists.Length <= index)
        {
            return;
        }
        m_iconLists[index].SetUnit(item);
        OnSetupText(index);
    }

    public void OnSetUnit(int index, int user_unit_id)
    {
        if (index < 0 || m_iconLists.Length <= index)
        {
            return;
        }
        m_iconLists[index].SetUnit(user_unit_id);
        OnSetupText(index);
    }

    public void OnSetupText(int index)
    {
        // Requires m_iconLists to be built and index to be in range.
        UserUnitListData userdata = GuildDataManager.GetUserUnitData(m_iconLists[index].m_user_unit_id);
        if (userdata == null)
        {
            return;
        }

        string command = string.Empty;
        switch ((GuildDataManager.eCorpsType)m_nIndex)
        {
            case GuildDataManager.eCorpsType.Hp:
                command += userdata.DisplayStatusString(OokamiConst.eStatusType.Hp);
                break;
            case GuildDataManager.eCorpsType.Atk:
                command += userdata.DisplayStatusString(OokamiConst.eStatusType.Atk);
                break;
            case GuildDataManager.eCorpsType.Def:
                command += userdata.DisplayStatusString(OokamiConst.eStatusType.Def);
                break;
        }

        ArrayList arrText = new ArrayList();
        arrText.Add(command);
        m_iconLists[index].SetUpdateLabelText(arrText);
    }

    public IEnumerator AttachArcanaIcon(ArcanaIcon prefab)
    {
        // Polls once per frame until the creator is done and the finish callback has filled
        // m_iconLists, so this can start right after Init.
        while (!m_creator.initFinish || m_iconLists == null)
        {
            yield return null;
        }

        Vector3 offset = new Vector3(-26.5f, 26.5f, 0);
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            ArcanaIcon icon = MenuManager.WrapToInstantiate(prefab) as ArcanaIcon;
            m_iconLists[i].AttachArcanaIcon(icon, offset, 0.23f);
        }
    }

    #region ARCEアイコン生成
    public IEnumerator AttachArceIcon(GameObject prefab)
    {
        while (!m_creator.initFinish || m_iconLists == null) { yield return null; }

        for (int i = 0; i < m_iconLists.Length; i++)
        {
            // アイコンがない場合に限りつける
            if (!m_iconLists[i].IsAttachArceIcon())
            {
                m_iconLists[i].AttachArceIcon(prefab, 1.0f, 0.0f, 0.0f, string.Empty, -1);
            }
        }
    }
    #endregion

    #region ListScroll
    public void UnitListScroll(bool isRightScroll, int item_min_num)
    {
        // アンロック欄考慮
        int nUnlock = (m_nUnlock_rank == 0) ? 0 : 1;

        int cnt = nUnlock;
        // cnt is the number of columns past the placeable ones: the unlock column if any, raised
        // so the total reaches item_min_num.
        if (m_nPlacementMax + cnt < item_min_num)
        {
            cnt = item_min_num - m_nPlacementMax;
        }

        // 移動可能量
        float move_max = 1.0f / ((float)(m_nPlacementMax + cnt) - (float)((float)UNIT_LIST_ITEM_NUM - 1));

        // (厳密じゃないけど) 移動余剰領域　+ 末尾水増し
        move_max += move_max / (m_nPlacementMax + cnt);

        // 現在のゆがみ補正
        int half_increment = (int)System.Math.Ceiling(m_creator.GetScrollView().horizontalScrollBar.value * 1000.0f);

        // 現在の階層
        int level = half_increment / ((int)System.Math.Round(move_max * 1000.0f) - 1);

        // ボタンを押した時に現在位置から少しでもズレた場合は押した方向指定なので、そうでなければ反対方向に次へ行くよう修正
        int offset = 0;
        // Example: placementMax 10, unlock on, item_min_num 5 gives total 11, move_max 1/7 plus
        // (1/7)/11 ≈ 0.1558. With the bar at 0.3, ceil(300) / (156 − 1) gives level 1. That is not
        // within 0.0005 of 0.1558, so offset stays 0. Right then goes to 0.3117, left to 0.1558.
        // With the bar sitting exactly on a step, left uses level − 1 so the view actually moves.
        if (level != 0 && (move_max * level) < m_creator.GetScrollView().horizontalScrollBar.value + 0.0005f && (move_max * level) > m_creator.GetScrollView().horizontalScrollBar.value - 0.0005f)
        {
            offset = -1;
        }

        // 現在の階層の1つ次を求める
        float step = (isRightScroll == true) ? (move_max * (level + 1)) : (move_max * (level + offset));

        // 補正
        if (step > 1.0f)
        {
            // Clamped to the 0 to 1 range of the scroll bar.
            step = 1.0f;
        }
        else if (step < 0.0f)
        {
            step = 0.0f;
        }

        // バーの値を更新して更に反映させる
        m_creator.GetScrollView().ResetPosition();
        // The position is reset before the new value is set, and OnScrollBar then applies the bar
        // value to the view.
        m_creator.GetScrollView().horizontalScrollBar.value = step;
        m_creator.GetScrollView().OnScrollBar();
    }
    #endregion

    /// <summary>
    /// 各アイコンのドラッグ有効設定
    /// </summary>
    /// <param name="enable"></param>
    public void AllSetDragEnabled(bool enable)
    {
        List<BaseListItemContainer> items = m_creator.GetListItems();
        for (int i = 0; i < items.Count; ++i)
        {
            BaseGridItem[] gridItems = ((GridListItemContainer)items[i]).GetItems();
            for (int j = 0; j < gridItems.Length; ++j)
            {
                IconListGridItem listGridItem = gridItems[j] as IconListGridItem;
                // Disabling reaches every slot; enabling only reaches slots holding a unit id
                // above 0.
                if (!enable || listGridItem.m_user_unit_id > 0)
                {
                    listGridItem.SetDragEnabled(enable);
                }
            }
        }
    }

    public void AllUpdateArceIcon()
    {
        List<BaseListItemContainer> items = m_creator.GetListItems();
        List<UnitListGridItem> scrollDatas = new List<UnitListGridItem>();

        for (int i = 0; i < items.Count; ++i)
        {
            BaseGridItem[] gridItems = ((GridListItemContainer)items[i]).GetItems();
            for (int j = 0; j < gridItems.Length; ++j)
            {
                UnitListGridItem listGridItem = gridItems[j] as UnitListGridItem;
                // Works straight from the creator's items rather than m_iconLists, casting each
                // grid item to UnitListGridItem.
                listGridItem.UpdateArceIcon();
            }
        }
    }

    /// <summary>
    /// Clear unit.
    /// </summary>
    public void AllClearUnit()
    {
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            // Clears each slot's unit by setting it up with null data.
            m_iconLists[i].OnSetup(null);
        }
    }

    /// <summary>
    /// Clear.
    /// </summary>
    public void AllClear()
    {
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            m_iconLists[i].SetUpdateLabelText(null);
        }
    }

    public IconListGridItem GetIcon(int index)
    {
        return m_iconLists[index];
    }

    /// <summary>
    /// Empty handlers, supplied only to satisfy MenuManager.CreateList.
    /// </summary>
    private void OnTap(System.Object param)
    {
    }
    private void OnLongTap(System.Object param)
    {
    }
}
