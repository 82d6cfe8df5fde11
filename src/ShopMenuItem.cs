/*
 * Runs the item shop screen: it shows the goods of the shop with code 2, checks affordability
 * through PlayerManager.IsEnableBuy, and sends single-unit purchase requests. Shop data may be
 * fetched in Awake, depending on the current screen number. It may also arrive in PreActions,
 * either as "ItemData" handed over by the shop main menu or from another fetch. Fetched data goes
 * through OnSuccessItemList, which selects shop code 2 and calls CreateDataList to fill the
 * currency bar and list. Prepare stores shop data under "ItemShopList" for Awake to read, and a
 * successful purchase refreshes the bar and fetches the shop again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopMenuItem : ShopBaseMenu
{


    // My店舗のCD(必ず変わるようにする) 
    const int m_MyShopCd = 2;
    /// <summary>
    /// Vertical shift added to the creator's recorded start Y when the held-currency bar is shown,
    /// e.g. a start Y of 200 becomes 150.
    /// </summary>
    const float m_Offset = -50.0f;

    /// <summary>
    /// Set in OnEnable when "IsGardenItemBoostTransition" transfer data is present and never
    /// cleared in this class; while true, OnSuccessItemList does not signal completion.
    /// </summary>
    bool isItemBoostTransition;

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // Nothing is set up here when the current screen is the quest menu, not even the screen
        // number.
        SceneManager.eScreenState nextScreenNo = (SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();
        if (nextScreenNo != SceneManager.eScreenState.QuestMenu)
        {
            SetScreenNo(SceneManager.eScreenState.ShopItemMenu);
            m_PreLoadList.Add(m_ScreenNo);
            m_PreLoadList.Add(2502);

            // Screen numbers below 2000 or from 3000 up start a fetch right away; e.g. 1500
            // fetches here, 2100 does not.
            if ((int)nextScreenNo < 2000 || (int)nextScreenNo >= 3000)
            {
                m_creatorPosYInit = m_creator.transform.GetPosY();
                // The as-cast gives null when "ItemShopList" is missing or is not a ShopListData;
                // a matching fetched shop replaces it in OnSuccessItemList.
                m_ItemListData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ItemShopList") as ShopListData;
                SetupTitleBar(OnClickReturn);
                StartItemAPI(OnSuccessItemList);
            }
        }
    }

    void OnEnable()
    {
        base.OnEnable();
        SetupTitleBar(OnClickReturn);

        // Any non-null value under this key sets the flag, whatever its type or content.
        if(SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsGardenItemBoostTransition")!= null)
        {
            isItemBoostTransition = true;

        }

    }

    /// <summary>
    ///PreActions.
    /// </summary>
    protected override void PreActions()
    {
        SceneManager.eScreenState nextScreenNo = (SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();

        // Handed-over data is used only when coming from the shop main menu; every other screen
        // triggers a fetch.
        if (nextScreenNo != SceneManager.eScreenState.ShopMainMenu)
        {
            StartItemAPI(OnSuccessItemList);
        }
        else
        {
            object shopItemList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ItemData");
            m_ItemListData = (ShopListData)shopItemList;
            // Here completion is signalled before the list is built, and the start Y is captured
            // before CreateDataList reads it.
            m_PreActionCallback(true);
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

        foreach (ShopListData itemShop in itemShopList)
        {
            // The last shop with code 2 wins; with none, m_ItemListData keeps its previous value.
            if (itemShop.ShopCd == m_MyShopCd)
            {
                m_ItemListData = itemShop;
            }
        }
        CreateDataList();
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
        // In the boost-transition case this fetch never reports PreActions completion.
        if(!isItemBoostTransition)
        {
            m_PreActionCallback(true);
        }
    }

    /// <summary>
    /// リスト
    /// </summary>
    void CreateDataList()
    {
        if (m_ItemListData.MoneyItemId != 0)
        {
            // Offsetting from the stored start Y keeps the rebuild after each purchase from moving
            // the list further.
            m_creator.transform.SetPosY(m_creatorPosYInit + m_Offset);
            m_HaveMoneyObj.SetActive(true);
            m_HaveMoneyIcon.SetIconSprite(4, (uint)m_ItemListData.ItemMaster.resource_id, m_ItemListData.ItemMaster.atlas_name, m_ItemListData.ItemMaster.sprite_name, 0, 0);
            m_KindMoney.text = string.Format(TextGetter.Get("ShopMenu_HaveMoneyCount"), m_ItemListData.ItemMaster.name);

            // A nonzero code means a tracked currency read through GetCurrencyNum; zero means the
            // count on the user's item record.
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

        m_ShopItemListData = new List<ShopItemListData>();
        for (int i = 0; i < m_ItemListData.ItemList.Count; i++)
        {
            ItemShopData itemList = m_ItemListData.ItemList[i];
            // Needs at least one ItemShopItemData per entry; only the first PresentId is used.
            m_ShopItemListData.Add(new ShopItemListData(itemList.MstShopId, itemList.ShopCd, itemList.ItemShopItemData[0].PresentId.ToString(),
                                                        itemList.GoodsName, itemList.GoodsDesc, string.Empty,
                                                        (int)itemList.CurrencyCd, itemList.CurrencyId, itemList.CurrencyCount, itemList.ItemMaster, itemList.DetailImg, string.Empty
                                                       ));
        }


        int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        // Sized from the footer, e.g. a footer of 100 gives AutoResize(-100, 115).
        m_creator.AutoResize(-footerHeight, footerHeight+15);
        // SetItem handles both row callbacks.
        CreateList(m_ShopItemListData, 1, SetItem, SetItem);

        ChkNoItems(m_creator);
    }

    /// <summary>
    /// 購入処理
    /// </summary>
    /// <param name="param">Parameter.</param>
    void SetItem(object param)
    {
        object data = ((SetShopItem)param).GetParameter();
        m_ShopItemSelect = (ShopItemListData)data;

        // The selection is also stored as "ShopData" transfer data.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ShopData", m_ShopItemSelect);

        // myCurrency starts as the price and cd as the listed currency. Both go by ref into
        // IsEnableBuy, and the cd it leaves decides which failure popup is shown.
        int myCurrency = m_ShopItemSelect.Price;
        OokamiConst.eCurrencyCd cd = (OokamiConst.eCurrencyCd)m_ShopItemSelect.CurrencyCd;
        // Only code 3 passes the currency item id; every other code passes -1.
        int ivCompareID = -1;
        if (m_ShopItemSelect.CurrencyCd == 3) ivCompareID = m_ShopItemSelect.CurrencyId;

        bool IsBoolSetPop = PlayerManager.IsEnableBuy(ref myCurrency, ref cd, ivCompareID);

        if (IsBoolSetPop)
        {
            BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();

            entity.rightBtn = TextGetter.Get("ShopMenu_BuyItemButtonA");
            entity.leftBtn = TextGetter.Get(TextGetter.eTag.Common_No);
            entity.btnType = BaseDialog.eBtnType.OkNg;
            // Right (1) sends the purchase, left (0) does nothing, and true is returned for every
            // index.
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
            // A Moon shortfall offers a jump to the Moon shop via OnClickGoMoonShop.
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
            // Other shortfalls show one message naming the currency.
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty
            , string.Format(TextGetter.Get("ShopMenu_BuyErrorMessage"), m_ShopItemSelect.CurrencyName)
            , null, null
            , BaseDialog.eTextAnchor.Center);
        }
    }

    /// <summary>
    /// Only the right button moves to the Moon shop; true is returned for any index.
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
        // Buys exactly one unit of the selected entry by its Id; the result goes to
        // OnSuccessBuyItem or OnErrorBuyItem.
        NetworkAPI_ShopBuyItem shopItemBuyApi = new NetworkAPI_ShopBuyItem();
        Hashtable param = new Hashtable();
        param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        param["mst_shop_id"] = m_ShopItemSelect.Id;
        param["count"] = 1;       // 個数固定
        shopItemBuyApi.Run(param, true, OnSuccessBuyItem, OnErrorBuyItem);
    }

    /// <summary>
    /// The refetch at the end goes through OnSuccessItemList, which rebuilds the list and, unless
    /// the boost flag is set, calls m_PreActionCallback(true) again.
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
    /// Stores shop data under "ItemShopList", the key Awake reads when it starts a fetch.
    /// </summary>
    public static void Prepare(ShopListData itemShopList)
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ItemShopList", itemShopList);
    }

    /// <summary>
    /// APIが失敗した時
    /// </summary>
    /// <param name="api">Api.</param>
    void OnErrorBuyItem(NetworkAPI_Base api)
    {

    }

}
