/*
 * Runs the moon shop screen, from loading the product list through billing and tracking. Awake and
 * PreActions decide whether the list comes from transfer data or a fresh StartItemAPI request;
 * OnSuccessItemList then keeps the list whose ShopCd is m_MyShopCd. The first list build waits for
 * the age-confirmation dialog, and CreateDataList turns each MoonShopData into a SetShopItem row.
 * Tapping a row runs a purchase-check API, then hands the product to BillingManager; on success
 * the balance is refreshed, sales are tracked and the list is fetched again. InitFromOtherScene
 * embeds the menu in another screen; cancel, success and close then go through the stored
 * callbacks and destroy the menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopMenuMoon : ShopBaseMenu
{

    /// <summary>
    /// Selects the moon list among those returned by the API, and is also stored as the shop code
    /// of every row.
    /// </summary>
    private const int m_MyShopCd = 1;	// ムーンが入ってるショップコード
    /// <summary>
    /// Added to the recorded start height when no held-money area is shown.
    /// </summary>
    private const float m_Offset = 65.0f;	//HD用オフセット値
    /// <summary>
    /// In embedded mode this is added to the creator's current height, not the recorded start.
    /// </summary>
    private const float m_Offset_Quest = 60.0f;	//クエストリザルトから開いた時の差分

    // UIのScrollViewを取得
    [SerializeField]
    private UIScrollView m_scrollView;

    [SerializeField]
    private BaseListItemContainer m_btnHelpsObj;

    [SerializeField]
    private UIButton m_BtnCansel;

    // 他シーンから来たフラグです
    private bool m_OtherScreenFlag = false;
    private System.Action m_CallBackCansel = null;
    private System.Action m_CallBackSuccess = null;
    private bool isHeaderTransition;
    private bool IsInMoonHeaderTransition;

    /// <summary>
    /// Set to the chosen product's Id just before billing. It is static, so it outlives this menu
    /// instance.
    /// </summary>
    public static int SelectMstProductId = -1;
    private void Awake()
    {
        SceneManager.eScreenState eNowState = (SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();

        // Skips all setup on the quest menu or any screen whose number divided by 1000 is 13; a
        // screen number of 13xx gives 13.
        if (eNowState != SceneManager.eScreenState.QuestMenu && (int)eNowState / 1000 != 13)
        {
            //今のシーンを保存
            SetScreenNo(SceneManager.eScreenState.ShopMoonMenu);
            m_PreLoadList.Add(m_ScreenNo);
            m_PreLoadList.Add(2501);
            // Screens whose number divided by 1000 is 2 leave list loading to PreActions. Others
            // read the list that Prepare stored and ask for age confirmation here.
            if ((int)eNowState / 1000 != 2)
            {
                // Recorded so CreateDataList can place the list relative to the starting height.
                m_creatorPosYInit = m_creator.transform.GetPosY();

                m_ItemListData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("MoonShopList", true) as ShopListData;
                SetupTitleBar(OnClickReturn);
                CheckAge();
            }
        }
    }

    // 他画面から飛んできた時の初期化
    public void InitFromOtherScene(System.Action cansel, System.Action success)
    {
        // This flag changes what OnSuccessItemList, CloseCheckAge, CreateDataList, SuccessApi and
        // ErrorApi do.
        m_OtherScreenFlag = true;
        m_CallBackCansel = cansel;
        m_CallBackSuccess = success;
        StartItemAPI(OnSuccessItemList);
    }

    protected override void PreActions()
    {
        // Without this marker, only the start height is recorded before loading. With it, Awake
        // has already loaded the list, so only the title bar and age check remain.
        if (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsInMoonHeaderTransition", true) == null)
        {
            m_creatorPosYInit = m_creator.transform.GetPosY();
        }
        else
        {
            SetupTitleBar(OnClickReturn);
            CheckAge();
            return;
        }

        if (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsHeaderTransition", true) != null)
        {
            StartItemAPI(OnSuccessItemList);
            return;
        }

        //ショップ画面から遷移していない場合は何かもう一度送受信させる
        SceneManager.eScreenState eNowState = (SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();

        // Only a visit from the main shop reuses its prefetched "ItemData"; any other screen
        // fetches the list again.
        if (eNowState != SceneManager.eScreenState.ShopMainMenu)
        {
            StartItemAPI(OnSuccessItemList);
        }
        else
        {
            // 受信済みのデータをセットしてやる
            object param = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ItemData", true);
            m_ItemListData = (ShopListData)param;
            SetupTitleBar(OnClickReturn);
            m_PreActionCallback(true);
            CheckAge();
        }
    }
    //別の画面に行ってきえるからグローバルに入れないといけない
    public static void Prepare(ShopListData moonShopList)
    {
        // Stored under "MoonShopList" so that Awake of the next screen can read it after the scene
        // change.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("MoonShopList", moonShopList);
    }

    // ショップ一覧情報受信
    private void OnSuccessItemList(NetworkAPI_Base api)
    {
        List<ShopListData> list = m_ItemListApi.GetShopListData();
        // If several lists carry the moon shop code, the last one wins; if none does,
        // m_ItemListData keeps its previous value.
        foreach (ShopListData data in list)
        {
            // ムーンだったらセーブ（ムーンだけが入っていることを想定している）
            if (data.ShopCd == m_MyShopCd)
            {
                m_ItemListData = data;
            }
        }

        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();

        // Embedded mode skips the title bar and the pre-action callback but still asks for age
        // confirmation.
        if (!m_OtherScreenFlag)
        {
            SetupTitleBar(OnClickReturn);
            m_PreActionCallback(true);
        }
        CheckAge();
    }
    //年齢確認ダイアログ
    private void CheckAge()
    {
        BaseDialog.stDialogEntity ent = new BaseDialog.stDialogEntity();
        ent.btnType = BaseDialog.eBtnType.OkNg;
        ent.title = TextGetter.Get("ShopMenu_CheckAgeTitle");//"年齢確認"
        ent.message = TextGetter.Get("ShopMenu_CheckAgeDesc");//"18歳未満の方はお買い物を続けていただくことができません。"
        ent.leftBtn = TextGetter.Get(TextGetter.eTag.Common_Cancel);
        ent.rightBtn = TextGetter.Get("ShopMenu_CheckAgeButton");//"18歳以上です"
        ent.btnFunc = CloseCheckAge;

        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.Plane, ent, 0f, 0f, BaseDialog.eTextAnchor.Center, 0, null);

    }
    /// <summary>
    /// 年齢確認ダイアログ
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool CloseCheckAge(int index)
    {
        // Button index 2 confirms and builds the list. Index 0 cancels, through the callback when
        // embedded or back to the previous screen otherwise. Any other index does nothing.
        if (index == 2)
        {
            CreateDataList();
        }
        else if (index == 0)
        {
            if (m_OtherScreenFlag)
            {
                if (m_CallBackCansel != null)
                {
                    m_CallBackCansel();
                }
            }
            else
            {
                OnClickReturn();
            }
        }
        return true;
    }
    // ムーンの追加の生成
    private void CreateDataList()
    {
        // 手持ちのムーン、お金関連の設定
        if (m_ItemListData.MoneyItemId == 0)
        {
            if (!m_OtherScreenFlag)
            {
                m_creator.transform.SetPosY(m_creatorPosYInit + m_Offset);
            }
            else
            {
                m_creator.transform.AddPosY(m_Offset_Quest);
            }
        }
        else
        {
            m_HaveMoneyObj.SetActive(true);
            m_HaveMoneyIcon.SetIconSprite((int)OokamiConst.ePresentCd.Item, (uint)m_ItemListData.ItemMaster.resource_id, m_ItemListData.ItemMaster.atlas_name,
                m_ItemListData.ItemMaster.sprite_name, 0, 0);
            m_KindMoney.text = string.Format(TextGetter.Get("ShopMenu_HaveMoneyCount"), m_ItemListData.ItemMaster.name);

            OokamiConst.eCurrencyCd cd = OokamiConst.GetCdByItemId(m_ItemListData.ItemMaster.mst_id);
            // A nonzero currency code reads the balance as currency; code 0 reads it as the count
            // of a user item.
            if (cd != 0)
            {
                m_HaveMoney.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrencyNum(cd, m_ItemListData.ItemMaster.mst_id).ToString();
            }
            else
            {
                m_HaveMoney.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUserItem(m_ItemListData.ItemMaster.mst_id).m_ItemCount.ToString();
            }
        }

        // ムーン部分の生成
        m_ShopItemListData = new List<ShopItemListData>();

        for (int i = 0; i < m_ItemListData.MoonList.Count; ++i)
        {
            MoonShopData data = m_ItemListData.MoonList[i];

            // 容量計算
            int cap = data.ProductAddMoon + data.BonusMoon;

            // 追加される容量表示
            string moonCount = string.Format(TextGetter.Get("ShopMenu_MoonCount"), cap.ToString());
            if (!string.IsNullOrEmpty(data.GoodsName))
            {
                moonCount = data.GoodsName;
            }

            // popupするオブジェクトの選択肢の情報を決めておく
            m_ShopItemListData.Add(new ShopItemListData(data.MstProductId, m_MyShopCd, data.MstProductId.ToString(), moonCount, data.ProductText,
                string.Empty, 0, 0, data.ProductPrice, data.ItemMaster, data.DetailImg,data.ProductCode));
        }

        // 生成
        CreateListAddObj(m_ShopItemListData, m_btnHelpsObj, 1, SetItem, SetItem);

        ChkNoItems(m_creator);

        if (m_OtherScreenFlag)
        {
            m_BtnCansel.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// ショップの課金してあげるメソッドです
    /// </summary>
    /// <param name="param"></param>
    private void SetItem(object param)
    {
        // The parameter is the tapped SetShopItem cell. Billing starts only after the purchase
        // check succeeds; its error handler does nothing, so a failed check ends the purchase.
        object getParam = ((SetShopItem)param).GetParameter();
        m_ShopItemSelect = (ShopItemListData)getParam;
        NetworkAPI_CheckPurchase api = new NetworkAPI_CheckPurchase();
        var conn_param = new System.Collections.Hashtable();
        conn_param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        api.Run(conn_param, false, OnSuccessCheckPurchase, OnErrorCheckPurchase, true);
    }
    private void OnSuccessCheckPurchase(NetworkAPI_Base api)
    {
        StartBilling();
    }
    private void OnErrorCheckPurchase(NetworkAPI_Base api)
    {
        return;
    }
    private void StartBilling()
    {
        SendItemBuyAPI(m_ShopItemSelect);
    }
    // 購入ボタンの送信API
    private void SendItemBuyAPI(ShopItemListData data)
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator();

        // Maps every product code in the list to its price for the billing call; a repeated
        // product code would make Dictionary.Add throw.
        Dictionary<string, int> indicator = new Dictionary<string, int>();

        //プロダクトコードとお金の対応検索
        for (int i = 0; i < m_ItemListData.MoonList.Count; i++)
        {
            indicator.Add(m_ItemListData.MoonList[i].ProductCode, m_ItemListData.MoonList[i].ProductPrice);
        }
        SelectMstProductId = (int)data.Id;

        // 購入は課金マネージャに投げる
        SingletonMonoBehaviour<BillingManager>.Instance.BuyItem(indicator, data.ProductCd, (int)data.Price, SuccessAddMoon, SuccessApi, ErrorApi);
    }
    public void SuccessAddMoon(uint a, uint b)
    {
    }
    /// <summary>
    /// OK
    /// </summary>
    public void SuccessApi()
    {
        if (m_OtherScreenFlag && m_CallBackSuccess != null)
        {
            m_CallBackSuccess();
            // Unity destroys the object at the end of the frame, so the rest of this method still
            // runs after this call.
            Destroy(gameObject);
        }
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Shop_Buy_Item);//購入の音
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();

        // ムーン情報の更新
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

        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();

        // adjust計測
        int revenue = 0;
        // Revenue is the selected price, or 0 when nothing is selected, and is sent to Adjust as a
        // sale.
        if (m_ShopItemSelect != null)
        {
            revenue = m_ShopItemSelect.Price;
        }
        SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Sales, revenue);
        SendEEAFCPAMoon();
        if (!m_OtherScreenFlag)
        {
            StartItemAPI(OnSuccessReCreateItemList);
        }
    }
    /// <summary>
    /// EEAFムーン購入パラメータ送信メソッド
    /// </summary>
    private void SendEEAFCPAMoon()
    {
        if (m_ShopItemSelect == null)
        {
            return;
        }

        // Maps the purchased item's master id to a tracking point; any other id is reported as
        // MoonPurchaseOther. The price is always sent as a string.
        switch (m_ShopItemSelect.ItemMaster.mst_id)
        {
            case ((int)OokamiConst.eUseItemCd.Moon100):
                EEAFManager.eTrackingPoint id3 = EEAFManager.eTrackingPoint.MoonPurchase120;
                int price3 = m_ShopItemSelect.Price;
                StartCoroutine(SendEEAFCPAMoonCoroutine(id3, price3.ToString()));
                break;
            case ((int)OokamiConst.eUseItemCd.Moon520):
                EEAFManager.eTrackingPoint id4 = EEAFManager.eTrackingPoint.MoonPurchase620;
                int price4 = m_ShopItemSelect.Price;
                StartCoroutine(SendEEAFCPAMoonCoroutine(id4, price4.ToString()));
                break;
            case ((int)OokamiConst.eUseItemCd.Moon1100):
                EEAFManager.eTrackingPoint id5 = EEAFManager.eTrackingPoint.MoonPurchase1320;
                int price5 = m_ShopItemSelect.Price;
                StartCoroutine(SendEEAFCPAMoonCoroutine(id5, price5.ToString()));
                break;
            case ((int)OokamiConst.eUseItemCd.Moon2250):
                EEAFManager.eTrackingPoint id6 = EEAFManager.eTrackingPoint.MoonPurchase2700;
                int price6 = m_ShopItemSelect.Price;
                StartCoroutine(SendEEAFCPAMoonCoroutine(id6, price6.ToString()));
                break;
            case ((int)OokamiConst.eUseItemCd.Moon5100):
                EEAFManager.eTrackingPoint id7 = EEAFManager.eTrackingPoint.MoonPurchase6100;
                int price7 = m_ShopItemSelect.Price;
                StartCoroutine(SendEEAFCPAMoonCoroutine(id7, price7.ToString()));
                break;
            case ((int)OokamiConst.eUseItemCd.Moon10500):
                EEAFManager.eTrackingPoint id8 = EEAFManager.eTrackingPoint.MoonPurchase10500;
                int price8 = m_ShopItemSelect.Price;
                StartCoroutine(SendEEAFCPAMoonCoroutine(id8, price8.ToString()));
                break;
            default:
                StartCoroutine(SendEEAFCPAMoonCoroutine(EEAFManager.eTrackingPoint.MoonPurchaseOther, m_ShopItemSelect.Price.ToString()));
                break;
        }

    }
    /// <summary>
    /// EEAFムーンボタンコルーチン
    /// </summary>
    /// <param name="code"></param>
    /// <param name="sales"></param>
    /// <returns></returns>
    private System.Collections.IEnumerator SendEEAFCPAMoonCoroutine(EEAFManager.eTrackingPoint code, string sales = "")
    {
        // The tracking call is sent 0.5 seconds after the coroutine starts.
        yield return new WaitForSeconds(0.5f);
        SingletonMonoBehaviour<EEAFManager>.Instance.SendCPA(code, string.Empty, sales);
    }
    // ショップ一覧情報受信
    private void OnSuccessReCreateItemList(NetworkAPI_Base api)
    {
        List<ShopListData> list = m_ItemListApi.GetShopListData();
        foreach (ShopListData data in list)
        {
            // ムーンだったらセーブ（ムーンだけが入っていることを想定している）
            if (data.ShopCd == m_MyShopCd)
            {
                m_ItemListData = data;
            }
        }

        // Rebuilds the rows from the new list without asking for age confirmation again.
        CreateDataList();
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
    }
    public void ErrorApi()
    {
        // Embedded mode reports the failure through the cancel callback and removes this menu.
        if (m_OtherScreenFlag && m_CallBackCansel != null)
        {
            m_CallBackCansel();
            Destroy(gameObject);
        }
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
    }
    // フッターの高さに合わせてリストをリサイズ
    public override void PreviousInit()
    {
        int footer_height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        // The footer height goes in as a negative margin and a positive bar margin, so the list
        // ends above the footer.
        m_creator.AutoResize(-footer_height, footer_height);
    }

    // 閉じるボタン
    public void OnClickClose()
    {
        // The cancel callback is optional, but the menu is destroyed in either case.
        if (m_CallBackCansel != null)
        {
            m_CallBackCansel();
        }
        Destroy(gameObject);
    }

    public UIPanel GetRootMenuPanel()
    {
        // This getter and those below expose the panel, scroll view, list creator, resize call and
        // cancel button to outside code.
        UIPanel retPanel = GetRootMenuObj().GetComponent<UIPanel>();
        return retPanel;
    }

    public UIScrollView GetScrollView()
    {
        return m_scrollView;
    }

    public ScrollListCreator GetScrollListCreator()
    {
        return m_creator;
    }

    public void ListAutoResize(int margin, int margin_bar)
    {
        m_creator.AutoResize(margin, margin_bar);
    }

    public GameObject GetCancelBtnObj()
    {
        return m_BtnCansel.gameObject;
    }

}
