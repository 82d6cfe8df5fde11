/*
 * Shows one enhancement item picked from a list and lets the user sell it. On enable it reads the
 * return screen and the selected list item from scene transfer data. It then takes the
 * UserFoodData out of that item and initialises the single detail view created in Awake. A sale
 * goes through a confirm dialog, the sell API and a success dialog, then moves to the enhancement
 * list screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DepotEnhancementDetailMenu : OokamiBaseMenu
{
    [SerializeField]
    private EnhancementDetail m_EnhancementDtailPrefab;

    private int m_OldSceenNo;

    private UserFoodData m_UserEnhancementData;

    private EnhancementDetail m_EnhancementDetail;

    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.DepotEnhancementDetailMenu);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add(2911);

        // The detail view is created once per menu object, attached under the title bar root, and
        // reused on every enable.
        if (m_EnhancementDetail == null)
        {
            m_EnhancementDetail = Instantiate(m_EnhancementDtailPrefab) as EnhancementDetail;
            m_EnhancementDetail.transform.AttachParent(GetRootTitleBar());
        }
    }

    private void OnEnable()
    {
        // The return screen is added to the preload list before base.OnEnable runs and removed
        // again in OnDisable, so repeated showings don't pile up entries.
        object returnBack = SceneManager.Instance.GetTransferData("ReturnBack", true);
        m_OldSceenNo = (int)returnBack;
        m_PreLoadList.Add(m_OldSceenNo);

        base.OnEnable();

        object detailItem = SceneManager.Instance.GetTransferData("EnhancementDetail",true);
        // The transfer entry must be a FoodListGridItem whose parameter is a UserFoodData;
        // otherwise the casts throw.
        m_UserEnhancementData = (UserFoodData)((FoodListGridItem)detailItem).GetParameter();

        if( m_EnhancementDetail != null )
        {
            m_EnhancementDetail.GardenEnhancementDetaiilInitialize(m_UserEnhancementData,OnClickReturn, OnClickSell);
        }
    }

	void Start()
	{
        BaseMenuStart();
	}

    void Update()
    {
        CheckSelfDelete();
    }

    void OnDisable()
    {
        m_PreLoadList.Remove(m_OldSceenNo);
    }

    // 「戻る」ボタン処理
    public void OnClickReturn()
    {
        ScreenTransitions((SceneManager.eScreenState)m_OldSceenNo, true);
    }

    // 　「売却」ボタン
    public void OnClickSell()
    {
        string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellConfirm"), m_UserEnhancementData.MasterData.name);
        // Selling starts only from the OK callback of this confirmation dialog.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, CallbackEnhancementSellConfirmOk,
                                                                       TextGetter.Get("Popup_Ok"),null,TextGetter.Get("Popup_Ng") );

    }

    // 売却API成功
    private void EnhancementSellSuccess(NetworkAPI_Base api)
    {
        string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellSuccess"), m_UserEnhancementData.MasterData.name);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, CallbackEnhancementSellSuccessOk,
                                                                       TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));

    }

    // 売却APIエラー
    private void EnhancementSellFeiled(NetworkAPI_Base api)
    {

    }

    // 売却確認コールバック
    private bool CallbackEnhancementSellConfirmOk()
    {
        NetworkAPI_EnhancementSell apiEnhanceSell = new NetworkAPI_EnhancementSell();
        System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
        // The sell request sends the user id and the item's master food id as a string.
        hashTable["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        hashTable["sell_mst_enhance_ids"] = m_UserEnhancementData.MstFoodId.ToString();
        apiEnhanceSell.Run(
                           hashTable,
                           false,
                           EnhancementSellSuccess,
                           EnhancementSellFeiled,
                           true,
                           string.Empty,
                           null,
                           null,
                           true
                          );
        return true;
    }

    // 売却成功後の画面遷移
    private bool CallbackEnhancementSellSuccessOk()
    {
        // After a sale the screen goes to the enhancement list, not back to the stored return
        // screen.
        ScreenTransitions(SceneManager.eScreenState.GardenEnhancementListMenu, true);
        return true;
    }
}
