/*
 * Detail screen for one owned food item, opened from the food list, with an option to sell it. On
 * enable it reads the return screen number and the tapped grid item from scene transfer data. It
 * hands the item's food data to an EnhancementDetail panel and wires that panel's return and sell
 * buttons to this menu. Selling goes through a confirm popup, a server request and a success popup
 * whose OK leads to the garden enhancement list.
 */
using System.Collections;
using UnityEngine;

public class UnitFoodDetailMenu : OokamiBaseMenu
{
	//================================================================================
	// variables
	//================================================================================
	[SerializeField]
	EnhancementDetail m_EnhancementDtailPrefab;

	// 変数
	private int m_OldSceenNo;
	private UserFoodData m_UserEnhancementData;
	EnhancementDetail m_EnhancementDetail;

	//================================================================================
	// functions
	//================================================================================

	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.UnitFoodDetailMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add(2318);
		if (m_EnhancementDetail == null)
		{
			// The panel is created only once per menu instance and parented under the title bar
			// root, so later enables just re-initialize it with new data.
			m_EnhancementDetail = Instantiate(m_EnhancementDtailPrefab) as EnhancementDetail;
			m_EnhancementDetail.transform.AttachParent(GetRootTitleBar());
		}
	}

	private void OnEnable()
	{
		// The return screen is read before base.OnEnable runs and added to the preload list, so
		// the list already holds that screen when the base code runs.
		m_OldSceenNo = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnBack");
		m_PreLoadList.Add(m_OldSceenNo);

		base.OnEnable();

		// 装飾品データを取得
		m_UserEnhancementData = (UserFoodData)((FoodListGridItem)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("EnhancementDetail")).GetParameter();

		if (m_EnhancementDetail != null) {m_EnhancementDetail.GardenEnhancementDetaiilInitialize(m_UserEnhancementData, OnClickReturn, OnClickSell);}
	}

	private void Start()
	{
		BaseMenuStart();
	}

	private void Update()
	{
		// 自分自身の破棄処理
		CheckSelfDelete();

	}

	private void OnDisable(){
		// Removing the return screen again keeps the preload list from gaining one more entry on
		// every visit, whichever screen the visit came from.
		m_PreLoadList.Remove(m_OldSceenNo);
	}

	public void OnClickReturn()
	{
		ScreenTransitions((SceneManager.eScreenState)m_OldSceenNo);
	}

	public void OnClickSell()
	{

		string msg = string.Format(TextGetter.Get("DialogMessage_AccessorySellConfirm"), m_UserEnhancementData.MasterData.name);
	    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"),msg, CallbackEnhancementSellConfirmOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
	}

    private void EnhancementSellSuccess(NetworkAPI_Base api)
    {
        string msg = string.Format(TextGetter.Get("DialogMessage_AccessorySellSuccess"), m_UserEnhancementData.MasterData.name);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), msg
			, CallbackEnhancementSellSuccessOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
	}


	private void EnhancementSellFeiled(NetworkAPI_Base api)
    {
	}


    /// <summary>
    /// 「売却」コールバック
    /// </summary>
    private bool CallbackEnhancementSellConfirmOk()
    {
		Hashtable param = new Hashtable();
		param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		// The sell request carries this single food's master id as a string, together with the
		// current user id.
		param["sell_mst_enhance_ids"] = m_UserEnhancementData.MstFoodId.ToString();
		NetworkAPI_EnhancementSell api = new NetworkAPI_EnhancementSell();
		api.Run(param,false,EnhancementSellSuccess, EnhancementSellFeiled, true, string.Empty, null, null, true, false);
		return true;

	}

	/// <summary>
	/// 「売却成功」コールバック
	/// </summary>
	private bool CallbackEnhancementSellSuccessOk()
	{
		// After a sale the screen always goes to the garden enhancement list, not to the stored
		// return screen.
		ScreenTransitions(SceneManager.eScreenState.GardenEnhancementListMenu);
		return true;
	}
}
