/*
 * Runs the event shop screen: it picks one shop's data, lays out its goods as a list, checks
 * whether the player can pay for a tapped entry, and sends a single-unit purchase request. The
 * shop data comes from one of two places. When the current screen is the shop main menu, it is the
 * "ItemData" transfer object. Otherwise it comes from a network fetch, where OnSuccessItemList
 * selects the shop whose code equals m_MyShopCd. Both paths end in CreateDataList, which fills the
 * held-currency bar and the list, and every row tap runs SetItem. A confirmed purchase goes
 * SendItemBuyAPI then OnSuccessBuyItem, which refreshes the currency bar and fetches the shop
 * again so the list is rebuilt the same way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopMenuEvent : ShopBaseMenu
{


    // My店舗のCD(必ず変わるようにする) 
    const float m_Offset = -50.0f;

    /// <summary>
    /// Shop code used to pick this screen's shop out of a fetched shop list. It starts at -1 and is
    /// set only in the ShopMainMenu branch of PreActions; OnSuccessItemList compares against
    /// whatever value it holds at that moment.
    /// </summary>
    int m_MyShopCd = -1;
    

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // The screen number must be set before m_ScreenNo is added to the preload list on the next
        // line.
        SetScreenNo(SceneManager.eScreenState.ShopEventMenu);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add(2504);
    }

    void OnEnable()
    {
        base.OnEnable();
        // The title bar is wired again on every enable, with its return action going to
        // OnClickReturn.
        SetupTitleBar(OnClickReturn);
    }

    /// <summary>
    ///PreActions.
    /// </summary>
    protected override void PreActions()
    {
        // The current screen number decides where the shop data comes from: data handed over by
        // the shop main menu, or a fresh fetch.
        SceneManager.eScreenState nextScreenNo = (SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();
        
        if (nextScreenNo != SceneManager.eScreenState.ShopMainMenu)
        {
            // On this path the list is built later in OnSuccessItemList, which also signals
            // completion through m_PreActionCallback.
            StartItemAPI(OnSuccessItemList);
        }
        else
        {
            object shopItemList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ItemData");
            m_ItemListData = (ShopListData)shopItemList;
            // Keeping the handed-over shop code lets the refetch after a purchase find the same
            // shop again in OnSuccessItemList.
            m_MyShopCd = m_ItemListData.ShopCd;
            m_PreActionCallback(true);
            // The creator's start Y must be captured before CreateDataList, which positions the
            // creator relative to it.
            m_creatorPosYInit = m_creator.transform.GetPosY();
            CreateDataList();

        }
    }

    /// <summary>
    /// APIが成功した時
    /// </summary>
    /// <param name="api">Api.</param>
    void OnSuccessItemList(NetworkAPI_Base api)
    {
        List<ShopListData> itemShopList = m_ItemListApi.GetShopListData();

        // If several shops share the code, the last one wins; if none matches, m_ItemListData
        // keeps its previous value and the list is rebuilt from that.
        foreach (ShopListData itemShop in itemShopList)
        {
            if (itemShop.ShopCd == m_MyShopCd)
            {
                m_ItemListData = itemShop;
            }
        }
        CreateDataList();
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
        // Completion is signalled only after the list is built and the loading indicator is
        // closed.
        m_PreActionCallback(true);
    }

    /// <summary>
    /// リスト
    /// </summary>
    void CreateDataList()
    {
        // A nonzero MoneyItemId means the shop is priced in a specific held item, so a bar with
        // its icon, name and the player's count is shown and the list is moved down to make room.
        if (m_ItemListData.MoneyItemId != 0)
        {
            // Using the stored start Y rather than the current Y keeps repeated rebuilds (one per
            // purchase) from pushing the list further each time.
            m_creator.transform.SetPosY(m_creatorPosYInit + m_Offset);
            m_HaveMoneyObj.SetActive(true);
            m_HaveMoneyIcon.SetIconSprite(4, (uint)m_ItemListData.ItemMaster.resource_id, m_ItemListData.ItemMaster.atlas_name, m_ItemListData.ItemMaster.sprite_name, 0, 0);
            m_KindMoney.text = string.Format(TextGetter.Get("ShopMenu_HaveMoneyCount"),m_ItemListData.ItemMaster.name);

            // A nonzero currency code means the item is one of the tracked currencies and its
            // count comes from GetCurrencyNum; code 0 falls back to the count on the user's item
            // record.
            OokamiConst.eCurrencyCd cd = OokamiConst.GetCdByItemId(m_ItemListData.ItemMaster.mst_id);
            if(cd != 0)
            {
                m_HaveMoney.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrencyNum(cd, m_ItemListData.ItemMaster.mst_id).ToString();
            }
            else
            {
                m_HaveMoney.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUserItem(m_ItemListData.ItemMaster.mst_id).m_ItemCount.ToString();
            }
        }

        // The list model is rebuilt from scratch each time, one row per ItemList entry, in the
        // same order.
        m_ShopItemListData = new List<ShopItemListData>();
        for (int i = 0; i < m_ItemListData.ItemList.Count; i++)
        {
            ItemShopData itemList = m_ItemListData.ItemList[i];
            // Each goods entry needs at least one ItemShopItemData; only the first one's PresentId
            // is used, turned into a string.
            m_ShopItemListData.Add(new ShopItemListData(itemList.MstShopId, itemList.ShopCd, itemList.ItemShopItemData[0].PresentId.ToString(),
                                                        itemList.GoodsName, itemList.GoodsDesc, string.Empty,
                                                        (int)itemList.CurrencyCd, itemList.CurrencyId, itemList.CurrencyCount, itemList.ItemMaster, itemList.DetailImg, string.Empty
                                                       ));
        }

        int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        // The list area is sized from the footer height, e.g. a footer of 100 gives
        // AutoResize(-100, 115).
        m_creator.AutoResize(-footerHeight, footerHeight+15);
        // SetItem is passed for both row callbacks, so either one opens the purchase flow.
        CreateList(m_ShopItemListData, 1, SetItem, SetItem);
        ChkNoItems(m_creator);
    }

    /// <summary>
    /// 購入処理
    /// </summary>
    /// <param name="param">Parameter.</param>
    void SetItem(object param){
        
        // The row hands back its ShopItemListData, which becomes the current selection and is also
        // stored as "ShopData" transfer data.
        object data = ((SetShopItem)param).GetParameter();
        m_ShopItemSelect = (ShopItemListData)data;
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ShopData", m_ShopItemSelect);

        // myCurrency ends up as the balance of the currency that will pay and cd as that currency.
        // IsChkGural marks the case where Moon stands in for the listed currency at 100 per unit
        // of price.
        int myCurrency = 0;
        bool IsBoolSetPop = false;
        bool IsChkGural = false;
        OokamiConst.eCurrencyCd cd = OokamiConst.eCurrencyCd.Moon;

        // A code outside 1 to 7 leaves myCurrency at 0 and cd at Moon, so such an item with a
        // positive price leads to the Moon shortage popup.
        switch ((m_ShopItemSelect.CurrencyCd))
        {
            case 1:
                myCurrency = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon();
                cd = OokamiConst.eCurrencyCd.Moon;
                break;
            // Code 2 tries the listed item first, then Orb, then Moon; the first two are chosen
            // only when they already cover the price, so they always pass the check below.
            case 2:
                if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(m_ShopItemSelect.CurrencyId) >= m_ShopItemSelect.Price)
                {
                    myCurrency = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(m_ShopItemSelect.CurrencyId);
                    cd = OokamiConst.eCurrencyCd.PreTicket;
                }
                else if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb() >= m_ShopItemSelect.Price)
                {
                    myCurrency = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb();
                    cd = OokamiConst.eCurrencyCd.Orb;
                }
                else
                {
                    myCurrency = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon();
                    cd = OokamiConst.eCurrencyCd.Moon;
                    IsChkGural = true;
                }
                break;
            case 3:
                myCurrency = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(m_ShopItemSelect.CurrencyId);
                cd = OokamiConst.eCurrencyCd.Item;
                break;
            // A free item is compared against a balance of 0, so it passes only when Price is 0 or
            // less.
            case 4:
                myCurrency = 0;
                cd = OokamiConst.eCurrencyCd.Free;
                break;
            // Code 5 pays with Orb when Orb covers the price, otherwise falls back to Moon at the
            // x100 rate.
            case 5:
                if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb() >= m_ShopItemSelect.Price)
                {
                    myCurrency = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb();
                    cd = OokamiConst.eCurrencyCd.Orb;
                }
                else
                {
                    myCurrency = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon();
                    cd = OokamiConst.eCurrencyCd.Moon;
                    IsChkGural = true;
                }
                break;
            case 6:
                myCurrency = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin();
                cd = OokamiConst.eCurrencyCd.Coin;
                break;
            case 7:
                myCurrency = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetPrincessCoin();
                cd = OokamiConst.eCurrencyCd.PrincessCoin;
                break;
        }

        if (!IsChkGural)
        {
            if (myCurrency >= m_ShopItemSelect.Price)
            {
                IsBoolSetPop = true;
            }
        }
        else
        {
            // Example: a price of 3 paid in Moon needs at least 300; with 250 Moon the check
            // fails, and since cd is Moon the Moon shortage popup appears.
            if (myCurrency >= m_ShopItemSelect.Price * 100)
            {
                IsBoolSetPop = true;
            }
        }

        if (IsBoolSetPop)
        {
            BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
            entity.rightBtn = TextGetter.Get("ShopMenu_BuyItemButtonA");
            entity.leftBtn = TextGetter.Get(TextGetter.eTag.Common_No);
            entity.btnType = BaseDialog.eBtnType.OkNg;
            // Button index 1 (right) sends the purchase, index 0 (left) does nothing, and true is
            // returned for every index.
            entity.btnFunc = (i) =>
                {
                    switch (((int)i))
                    {
                        case 1:	// 右：購入する
                            SendItemBuyAPI();
                            break;
                        case 0:	// 左：いいえ
                            break;
                    }
                    return true;
                }
            ;
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.ShopPopUp, entity, 0.0f, 0.0f, BaseDialog.eTextAnchor.Center);

        }
        else if (cd == OokamiConst.eCurrencyCd.Moon)
        {
            // A Moon shortfall offers a way to the Moon shop; its buttons are handled by
            // OnClickGoMoonShop.
            BaseDialog.stDialogEntity tempEntity = new BaseDialog.stDialogEntity();
            tempEntity.btnType = BaseDialog.eBtnType.OkNg;
            tempEntity.title = TextGetter.Get("PopupTitle_ErrorMoon_Title");
            tempEntity.message = TextGetter.Get("PopupTitle_ErrorMoon_Message");
            tempEntity.leftBtn = TextGetter.Get("Dialog_DefaultBtn_Left");
            tempEntity.rightBtn = TextGetter.Get("Dialog_DefaultBtn_Right");
            tempEntity.btnFunc = OnClickGoMoonShop;
            
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.Plane, tempEntity, 0.0f, 0.0f, BaseDialog.eTextAnchor.Center);
        }
        else
        {
            // Any other shortfall shows a single message naming the selected entry's currency.
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty
            , string.Format(TextGetter.Get("ShopMenu_BuyErrorMessage"), m_ShopItemSelect.CurrencyName)
            , null, null
            , BaseDialog.eTextAnchor.Center);
        }
    }

    /// <summary>
    /// Only the right button moves to the Moon shop screen; true is returned for any index.
    /// </summary>
    public bool OnClickGoMoonShop(int index)
    {
        if (index == (int)BaseDialog.BTN.RIGHT)
        {
            ScreenTransitions(SceneManager.eScreenState.ShopMoonMenu);
        }
        return true;
    }

    /// <summary>
    /// API
    /// </summary>
    void SendItemBuyAPI()
    {
        // Buys exactly one unit of the selected shop entry, identified by its Id; the result is
        // delivered to OnSuccessBuyItem or OnErrorBuyItem.
        NetworkAPI_ShopBuyItem shopItemBuyApi = new NetworkAPI_ShopBuyItem();
        Hashtable param = new Hashtable();
        param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        param["mst_shop_id"] = m_ShopItemSelect.Id;
        param["count"] = 1;       // 個数固定
        shopItemBuyApi.Run(param, true, OnSuccessBuyItem, OnErrorBuyItem);
    }

    /// <summary>
    /// Sets the currency bar text from the player's data as held at that moment, then fetches the
    /// shop again. That refetch makes OnSuccessItemList rebuild the list and call
    /// m_PreActionCallback(true) once more.
    /// </summary>
    void OnSuccessBuyItem(NetworkAPI_Base api)
    {
        //SE
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Shop_Buy_Item, 0f, 0f);

        //ポップアップで買えたよ！
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty,
         string.Format(TextGetter.Get("ShopMenu_BuyItemText"), m_ShopItemSelect.ItemName), null);

        //通貨数を更新
        if (m_ItemListData.MoneyItemId != 0)
        {
            m_KindMoney.text = string.Format(TextGetter.Get("ShopMenu_HaveMoneyCount"), m_ItemListData.ItemMaster.name);
            // Same currency-count lookup as in CreateDataList; the icon and list offset are left
            // as they are.
            OokamiConst.eCurrencyCd cd = OokamiConst.GetCdByItemId(m_ItemListData.ItemMaster.mst_id);
            if (cd != 0)
            {
                m_HaveMoney.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrencyNum(cd, m_ItemListData.ItemMaster.mst_id).ToString();
            }
            else
            {
                m_HaveMoney.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUserItem(m_ItemListData.ItemMaster.mst_id).m_ItemCount.ToString();
            }
        }

        //再度ショップ情報を再取得する
        StartItemAPI(OnSuccessItemList);
    }

    /// <summary>
    /// APIが失敗した時
    /// </summary>
    /// <param name="api">Api.</param>
    void OnErrorBuyItem(NetworkAPI_Base api)
    {

    }



    #region BaseMenuVirtual
    public override void PreviousInit(){}
    #endregion
}
