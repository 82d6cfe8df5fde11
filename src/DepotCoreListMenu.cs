/*
 * Lists the user's cores and switches between two modes: a browsing mode, where a tap opens the
 * core's detail, and a sell mode, where taps build a capped selection that is priced and sold
 * through a network call. The selection is kept in two lists. m_SelectItemList holds the grid
 * items that carry a "Selected" child icon, while m_selectedId holds core ids and can outlive a
 * list refresh, so UpdateIconSelect can put the icons back on rebuilt items. A sale runs through
 * OnClickSell, a trade-in dialog, an extra confirmation when any rarity 5 core is chosen, and
 * RunCoreSellAPI. On success the selection is cleared and the list is reinitialised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DepotCoreListMenu : UnitCoreEquipSelectCore
{

    enum eCoreListMode
    {
        LISTMODE,
        SellMODE,
    }

    enum eLabelKind
    {
        BtnClear,
        BtnSell,
        BtnGoToSell,
    }

    private eCoreListMode mode;
    /// <summary>
    /// Setting this property, unlike writing the mode field directly, also shows the layout that
    /// matches the mode and rebuilds the title bar, whose text GetTitleBarText picks from the mode.
    /// </summary>
    private eCoreListMode m_mode
    {
        get
        {
            return mode;
        }
        set
        {
            mode = value;
            m_ListMenuLayout.SetActive(mode == eCoreListMode.LISTMODE);
            m_SellLayout.SetActive(mode == eCoreListMode.SellMODE);
            SetupTitleBar(this.OnClickReturn, OnClickSort);
        }
    }

    [SerializeField]
    public UILabel m_SelectCount;
    [SerializeField]
    public UILabel m_CoinCount;
    [SerializeField]
    public UILabel m_PCoinCount;

    [SerializeField]
    public GameObject m_ListMenuLayout;
    [SerializeField]
    public GameObject m_SellLayout;
    [SerializeField]
    public GameObject m_prefabSelectedIcon;

    [SerializeField]
    private UIButton m_BtnClear;

    [SerializeField]
    private UIButton m_BtnSell;

    [SerializeField]
    private UIButton m_BtnGoToSell;

    /// <summary>
    /// Grid items currently marked as selected, in tap order. Its count is what the cap check and
    /// the "n/cap" label use.
    /// </summary>
    List<CoreListGridItem> m_SelectItemList = new List<CoreListGridItem>();
    /// <summary>
    /// Core ids of the selection. AllCoreRelease can clear the items while keeping these ids, so
    /// the selection can be restored after the list items are recreated.
    /// </summary>
    protected List<int> m_selectedId = new List<int>();
    /// <summary>
    /// Static, so it is shared by every instance and lasts between showings. While it is true, the
    /// next enable forces list mode and drops any selection, then clears itself.
    /// </summary>
    public static bool isReset = true;

    /// <summary>
    /// Coin total from the last SellInfoUpdate, read later by the sale success message.
    /// </summary>
    private int m_value;

    protected void OnEnable()
    {
        base.OnEnable();
        SetupTitleBar(this.OnClickReturn, OnClickSort);
        OnEnableProc();
        if (isReset)
        {
            m_mode = eCoreListMode.LISTMODE;
            AllCoreRelease();
            isReset = false;
        }
        // Assigning the property to itself runs the setter again, so the layouts and title bar
        // match the current mode even when the reset branch was skipped.
        m_mode = m_mode;
    }

    void Start()
    {
        SetNoItemObject();

        OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.BtnClear], TextGetter.Get("Cansel"), UtilColor.White);
        OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.BtnSell], TextGetter.Get("BtnName_TradeIn"), UtilColor.White);
        OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.BtnGoToSell], TextGetter.Get("Btn_Core_GoToSell"), UtilColor.White);

        m_BtnClear.SetEnable(m_Labels[(int)eLabelKind.BtnClear], true, UtilColor.GreenOutLine);
        m_BtnSell.SetEnable(m_Labels[(int)eLabelKind.BtnSell], true, UtilColor.RedOutLine);
        m_BtnGoToSell.SetEnable(m_Labels[(int)eLabelKind.BtnGoToSell], true, UtilColor.RedOutLine);

        m_Labels[(int)eLabelKind.BtnGoToSell].fontSize = 18;
    }

    public override string GetTitleBarText()
    {
        if (mode == eCoreListMode.LISTMODE)
        {
            return TextGetter.Get("UnitMenu_Labal10");
        }
        return TextGetter.Get("UnitMenu_Labal11"); //　売却
    }

    protected override void SetInfoMySelf()
    {
        SetScreenNo(SceneManager.eScreenState.DepotCoreListMenu);
        m_PreLoadList.Add(m_ScreenNo);
    }

    protected override void SetPreLoad()
    {
        m_PreLoadList.Add(2900);
        m_PreLoadList.Add(2908);
    }

    public override void PreviousInit()
    {
        int height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        m_creator.AutoResize(-height - 60, height + 90);
        // Arriving with a "FromOverCoreDialog" entry starts in sell mode. Only the field is
        // written here, so the layouts follow the next time the m_mode setter runs.
        if (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("FromOverCoreDialog", true) != null)
        {
            mode = eCoreListMode.SellMODE;
        }

    }
    protected override void SetTapAction()
    {
        m_creator.SetTapAction(this.TapSelectItem, this.GoToDetail);
    }


    public override void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel(0.0f);
        m_isReset = false;
        ScreenTransitions(SceneManager.eScreenState.DepotMenu, true);

        // Only the field is reset here, without the setter. AllCoreRelease(false) drops the
        // selection without refreshing the sell labels.
        mode = eCoreListMode.LISTMODE;
        AllCoreRelease(false);
    }

    public override void TapSelectItem(object param)
    {
        // In list mode a tap opens the core's detail; selection applies only in sell mode.
        if (m_mode == eCoreListMode.LISTMODE)
        {
            GoToDetail(param);
        }

        if (m_mode == eCoreListMode.SellMODE)
        {
            CoreListGridItem item = (CoreListGridItem)param;

            UserCoreData core = item.m_param;

            // Equipped and favorite cores cannot be picked for sale. The tap is ignored and the
            // labels are left as they are.
            if (core.Equip == true)
            {
                return;
            }

            if (core.Favorite == true)
            {
                return;
            }

            if (item.IsSelected)
            {
                item.IsSelected = false;
                m_selectedId.Remove(item.m_param.UserCoreId);
                m_SelectItemList.Remove(item);

                // The marker icon is found by the name "Selected", which it was given when it was
                // created below.
                Destroy(item.gameObject.transform.Find("Selected").gameObject);
            }
            else
            {

                // At the cap, taps on unselected items are ignored, but tapping an already
                // selected item still deselects it. For example, with a cap of 10 and 10 chosen,
                // an eleventh tap does nothing.
                if (m_SelectItemList.Count >= OokamiConst.CNT_SELECTED_ICONS)
                {
                    return;
                }

                GameObject icon = Instantiate(m_prefabSelectedIcon) as GameObject;
                icon.transform.parent = item.gameObject.transform;
                icon.transform.localScale = Vector3.one;
                icon.transform.localPosition = Vector3.zero;
                icon.name = "Selected";

                item.IsSelected = true;

                m_selectedId.Add(item.m_param.UserCoreId);
                m_SelectItemList.Add(item);
            }

            // Both toggles refresh the count and coin totals and then re-check which icons can
            // still be tapped, since reaching or leaving the cap changes that.
            SellInfoUpdate();
            StartCoroutine(StartCoroutineUpdateIconEnable());

        }
    }

    void SellInfoUpdate()
    {
        // Only items still flagged as selected are counted and summed. For example, two chosen
        // cores selling for 100 and 250 coins give "2/" plus the cap, a coin label of 350, and
        // m_value 350.
        OokamiUtil.SetLabelS(m_SelectCount, (m_SelectItemList.Count) + "/" + OokamiConst.CNT_SELECTED_ICONS, UtilColor.White);

        int coin = 0;
        int pcoin = 0;
        for (int ii = 0; ii < m_SelectItemList.Count; ii++)
        {
            if (m_SelectItemList[ii].IsSelected == true)
            {
                UserCoreData param = m_SelectItemList[ii].m_param;
                coin += param.MasterData.sell_coin;
                pcoin += param.MasterData.sell_princess_coin;
            }
        }
        m_value = coin;

        OokamiUtil.SetLabelS(m_CoinCount, coin.ToString(), UtilColor.White);
        OokamiUtil.SetLabelS(m_PCoinCount, pcoin.ToString(), UtilColor.White);
    }

    // 売却モードに移行する。
    public void OnClickSellMode()
    {
        OokamiSoundManager.PlaySeOk(0.0f);

        // Entering sell mode through the setter swaps in the sell layout. The labels and icon
        // states are then refreshed for the current selection.
        m_mode = eCoreListMode.SellMODE;

        SellInfoUpdate();
        StartCoroutine(StartCoroutineUpdateIconEnable());
    }

    // コアの売却処理を開始する。
    public void OnClickSell()
    {
        OokamiSoundManager.PlaySeOk(0.0f);

        if (m_SelectItemList.Count <= 0)
        {
            // 売却対象が存在しない
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_ErrorSelectNoCore"));

            return;
        }

        //確認ダイアログ表示
        int coin = 0;
        int pcoin = 0;
        for (int ii = 0; ii < m_SelectItemList.Count; ii++)
        {
            if (m_SelectItemList[ii].IsSelected == true)
            {
                UserCoreData param = m_SelectItemList[ii].m_param;
                coin += param.MasterData.sell_coin;
                pcoin += param.MasterData.sell_princess_coin;
            }
        }
        StartCoroutine(ShowTradeInDialog(true, coin, pcoin));
    }

    // 売却ダイアログを表示する。
    private IEnumerator ShowTradeInDialog(bool flg, int coin, int pcoin)
    {
        BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
        List<TradeInDialog.stTradeInItem> list = new List<TradeInDialog.stTradeInItem>();

        // Each trade-in row carries the core, the core present code and that core's own sell coin,
        // for the dialog to list.
        foreach (var key in m_SelectItemList)
        {
            TradeInDialog.stTradeInItem item = new TradeInDialog.stTradeInItem();
            UserCoreData core = key.GetParameter() as UserCoreData;
            item.usrItem = core;
            item.cd = (int)OokamiConst.ePresentCd.Core;
            item.coin = core.MasterData.sell_coin;
            list.Add(item);
        }
        entity.title = TextGetter.Get("PopupTitle_TradeInCore");
        entity.message = string.Format(TextGetter.Get("Format_TradeInCoreMessage"), coin);
        entity.exParam = list;
        entity.btnFunc = TapTradeInDialog;
        int code = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TradeIn, entity, 0f, 0f);

        // Polls once per frame until the popup with this code is gone or no longer open, so the
        // coroutine ends when the dialog closes.
        while (SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(code) != null &&
                SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(code).IsOpen)
        {
            yield return null;
        }
    }

    private bool TapTradeInDialog(int ret)
    {
        //売却確認ダイアログの各ボタンを押したときの処理
        if (ret == 0)	// 0: OK（売却する）
        {
            //クリスタルコアだけは売却確認ダイアログを表示する
            bool flag = false;
            // A single rarity 5 core anywhere in the selection is enough to require the second
            // confirmation. Otherwise selling starts at once.
            for (int ii = 0; ii < m_SelectItemList.Count; ii++)
            {
                UserCoreData core = m_SelectItemList[ii].GetParameter() as UserCoreData;
                if (core.MasterData.rarity == 5)	// 5: UR
                {
                    flag = true;
                    break;
                }
            }

            if (flag == true)
            {
                BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
                entity.message = TextGetter.Get("DialogMessage_SellCOREURConfirm");
                entity.leftBtn = TextGetter.Get(TextGetter.eTag.Common_Cancel);
                entity.rightBtn = "クリスタル売却";
                // In the second dialog, result 0 plays the cancel sound and does nothing else; any
                // other result plays the OK sound and sells.
                entity.btnFunc = delegate (int result)
                {
                    if (result == 0)
                    {
                        OokamiSoundManager.PlaySeCancel(0.0f);
                        return true;
                    }
                    else
                    {
                        OokamiSoundManager.PlaySeOk(0.0f);

                        RunCoreSellAPI();
                        return true;
                    }
                };
                entity.btnType = BaseDialog.eBtnType.OkNg;
                System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
                hashtable["rightSprite"] = "red";
                entity.exParam = hashtable;
                //売却用のプレーンダイアログを開く
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.Plane, entity, -1f, -1f);
            }
            else
            {
                RunCoreSellAPI();
            }
        }
        // Returns true for every button, including results other than 0 that skip the sale.
        return true;
    }

    private void RunCoreSellAPI()
    {
        // The request is built from the item list, not from m_selectedId, so it sells exactly the
        // items currently marked.
        List<int> selectList = new List<int>();
        for (int ii = 0; ii < m_SelectItemList.Count; ii++)
        {
            UserCoreData param = m_SelectItemList[ii].m_param;
            selectList.Add(param.UserCoreId);
        }

        NetworkAPI_SellCore api = new NetworkAPI_SellCore();
        api.Run(
            selectList,
            CoreSellAPISuccess, CoreSellAPIError
        );
    }

    private string GetSellSucceessString()
    {
        // Reads m_value, which must still hold the total from before the sale. For example, a
        // total of 350 is passed with a digit count of 3.
        return string.Format(TextGetter.Get("Format_TradeInCoreSellCompleate"), TradeInDialog.LeadingZeroToClearColor(m_value, m_value.ToString().Length));
    }

    private void CoreSellAPISuccess(NetworkAPI_Base api)
    {
        OokamiSoundManager.PlaySe(eSeId.MyPage_Sell);
        // The message is built before AllCoreRelease runs, because its SellInfoUpdate resets
        // m_value to 0 once the selection is empty.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Title_SucceessSellCore"),
                                                                         GetSellSucceessString());

        SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
        AllCoreRelease();
        // Started by name, so the list is reinitialised one frame later rather than inside the API
        // callback.
        StartCoroutine("coroutineListInit");
    }

    IEnumerator coroutineListInit()
    {
        yield return null;
        ScrollListInit(true);
    }

    private void CoreSellAPIError(NetworkAPI_Base api)
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("PopupTitle_ErrorConnect"), TextGetter.Get("PopupMessage_ErrorConnectPlane"));
    }

    // 売却モードをキャンセルする。
    public void OnClickCancel()
    {
        OokamiSoundManager.PlaySeCancel(0.0f);

        m_mode = eCoreListMode.LISTMODE;
        AllCoreRelease();
        StartCoroutine(StartCoroutineUpdateIconEnable());
    }

    /// <summary>
    /// update decides whether the labels are recomputed. delete decides whether the id list is
    /// cleared; passing false keeps the ids for UpdateIconSelect to restore the selection. Items
    /// not flagged as selected are skipped here but still dropped when the list is cleared.
    /// </summary>
    void AllCoreRelease(bool update = true, bool delete = true)
    {
        for (int ii = 0; ii < m_SelectItemList.Count; ii++)
        {
            CoreListGridItem tempData = m_SelectItemList[ii];
            if ( ! tempData.IsSelected )
            {
                continue;
            }
            
            tempData.IsSelected = false;
            Transform selected = tempData.transform.Find("Selected");

            if (selected != null)
            {
                Destroy( selected.gameObject );
            }
        }

        if ( delete )
        {
            m_selectedId.Clear();
        }
        m_SelectItemList.Clear();

        if ( update )
        {
            SellInfoUpdate();
        }
    }

    protected override bool GetIconEnable(UserCoreData core)
    {
        // Every icon can be tapped in list mode; the rules below apply only in sell mode.
        if (m_mode == eCoreListMode.LISTMODE)
        {
            return true;
        }

        if (core == null)
        {
            return false;
        }

        // A favorite core can never be selected. If it is in the selection, it is unmarked and
        // removed, and the labels refresh one frame later.
        if (core.Favorite == true)
        {
            for (int ii = 0; ii < m_SelectItemList.Count; ii++)
            {
                CoreListGridItem tempData = m_SelectItemList[ii];
                if (core.UserCoreId == tempData.m_param.UserCoreId)
                {
                    if (tempData.IsSelected)
                    {
                        tempData.IsSelected = false;
                        Transform selected = tempData.transform.Find("Selected");

                        if (selected != null)
                        {
                            Destroy(selected.gameObject);
                        }
                        m_selectedId.Remove(tempData.m_param.UserCoreId);
                        m_SelectItemList.Remove(tempData);
                        break;
                    }
                }
            }
            StartCoroutine(UpdateCoroutine());
            return false;
        }

        // At the cap every icon returns false, selected ones included.
        if (m_SelectItemList.Count >= OokamiConst.CNT_SELECTED_ICONS)
        {
            return false;
        }

        // Cores that are already selected also return false and schedule a label refresh. The
        // remaining cores can be selected unless they are equipped.
        for (int ii = 0; ii < m_SelectItemList.Count; ii++)
        {
            CoreListGridItem tempData = m_SelectItemList[ii];
            if (core.UserCoreId == tempData.m_param.UserCoreId)
            {
                if (tempData.IsSelected)
                {
                    StartCoroutine(UpdateCoroutine());
                    return false;
                }
            }
        }

        return !core.Equip;
    }

    /// <summary>
    /// Defers SellInfoUpdate by one frame after GetIconEnable has changed or checked the selection.
    /// </summary>
    private IEnumerator UpdateCoroutine()
    {
        yield return null;
        SellInfoUpdate();
    }

    public override IEnumerator UpdateIconSelect()
    {
        // Clears the markers and the item list but keeps m_selectedId, then waits a frame before
        // reading the grid items.
        AllCoreRelease(true, false);
        yield return null;
        var list = m_creator.GetListItems();
        foreach (var row in list)
        {
            var grids = ((GridListItemContainer)row).GetItems();
            foreach (CoreListGridItem item in grids)
            {
                if (item.m_param == null)
                {
                    continue;
                }
                
                // An item that matches any stored id gets a new marker and rejoins
                // m_SelectItemList. The break adds each item at most once, even if its id appears
                // twice.
                for (int i = 0; i < m_selectedId.Count; i++)
                {
                    if (item.m_param.UserCoreId == m_selectedId[i])
                    {
                        GameObject icon = Instantiate(m_prefabSelectedIcon) as GameObject;
                        icon.transform.parent = item.gameObject.transform;
                        icon.transform.localScale = Vector3.one;
                        icon.transform.localPosition = Vector3.zero;
                        icon.name = "Selected";

                        item.IsSelected = true;
                        m_SelectItemList.Add(item);
                        break;
                    }
                }
            }
        }
        SellInfoUpdate();
        StartCoroutine(StartCoroutineUpdateIconEnable());
    }

}
