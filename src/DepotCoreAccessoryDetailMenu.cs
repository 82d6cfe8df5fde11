/*
 * Shows the detail screen for one user accessory and runs equip, unequip, sell and a tutorial
 * equip through confirmation popups and network requests. Awake registers the preload screens and
 * builds the AccessoryDetail view once. Each OnEnable reads the return screen and the accessory
 * from SceneManager transfer data, then gives the detail view this menu's return and equip
 * handlers. Every action follows one chain: a two-button confirm popup, whose OK runs a network
 * API, whose success handler shows a one-button result popup, whose OK moves to the accessory list
 * screen. m_UserEquipData must be set by OnEnable before any handler runs, since every message and
 * request reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DepotCoreAccessoryDetailMenu : OokamiBaseMenu
{
	/// <summary>
	/// Added to the preload list next to this screen's own number in Awake; OnDisable removes only
	/// the return screen, so both of these entries stay.
	/// </summary>
	private const int PRELOAD_SCREEN_NO = 2900;

	[SerializeField] private AccessoryDetail m_AccessoryDtailPrefab;
	/// <summary>
	/// Screen to return to, read from "ReturnBack" transfer data on each enable; a value of 0 makes
	/// OnClickReturn go to the accessory list instead.
	/// </summary>
	int m_OldSceenNo;
	/// <summary>
	/// Accessory being shown, read from "EquipDetail" transfer data on each enable; the popups and
	/// requests read its m_Mastar name and equip_possible_lv and its m_UsrUserEquipId.
	/// </summary>
	UserAccessoryData m_UserEquipData;
	/// <summary>
	/// Detail view created once from the prefab in Awake and reused on later enables.
	/// </summary>
	AccessoryDetail m_AccesoryDetail;

	/** チュートリアる */
	[SerializeField]TutorialObj m_TutorialObj;

	/** チュートリアスプライト */
	[SerializeField] GameObject spriteObj1;
	/// <summary>
	/// spriteObj1 and spriteObj2 are moved 30 and 60 units above the detail view's detail and
	/// footer objects in CompleteScreenInHandler.
	/// </summary>
	[SerializeField] GameObject spriteObj2;
	
	// ------------------------------------------------
	private void Awake()
	{
		SetScreenNo (SceneManager.eScreenState.DepotCoreAccessoryDetailMenu);
		this.m_PreLoadList.Add(m_ScreenNo);
		this.m_PreLoadList.Add(PRELOAD_SCREEN_NO);

		// The null check keeps a single detail view, parented under the title bar root that the
		// base menu returns.
		if(m_AccesoryDetail == null){
			m_AccesoryDetail = Instantiate(m_AccessoryDtailPrefab) as AccessoryDetail;
			m_AccesoryDetail.transform.AttachParent(GetRootTitleBar());
		}
	}

	// ------------------------------------------------
	private void OnEnable()
	{
		base.OnEnable();

		m_OldSceenNo = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnBack", true);
		// Added on each enable and removed again in OnDisable, so repeated visits do not pile up
		// return screens in the preload list.
		this.m_PreLoadList.Add(m_OldSceenNo);

		m_UserEquipData = (UserAccessoryData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("EquipDetail", true);
		if(m_AccesoryDetail != null){
			// Runs after m_UserEquipData is read, because the view and both handlers use it; the
			// third handler is passed as null.
			m_AccesoryDetail.GardenAccessoryDetaiilInitialize(m_UserEquipData, OnClickReturn, null, OnClickEquip);
		}
        
        //チュートリアルの開始判定
        this.Invoke("StartTutorial",0.5f);
	}

	// ------------------------------------------------
	void Start () {
		BaseMenuStart();
	}

	// ------------------------------------------------
	void Update(){
		CheckSelfDelete();
	}

	// ------------------------------------------------
	/**
	* Scene切り替え時に呼ばれる
	*/
	void OnDisable()
	{
		this.m_PreLoadList.Remove(m_OldSceenNo);
	}


	override protected void CompleteScreenInHandler(OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);
		
		// A non-null "IsNext" transfer value starts the tutorial; the sprites are moved before
		// TutorialObj.Init shows its first page.
		if (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData ("IsNext", true) != null) {
			TutorialSpriteReposition(m_AccesoryDetail.GetDetailObj,spriteObj1,30);
			TutorialSpriteReposition(m_AccesoryDetail.GetFooterObj,spriteObj2,60);
			m_TutorialObj.Init();
		}
	}

	private void TutorialSpriteReposition(GameObject targetObj,GameObject repositionObj,int adjustValue){
		// Copies the target's position and raises only y: a detail object at y = 100 puts
		// spriteObj1 at y = 130 with the same x and z.
		Vector3 pos = targetObj.transform.GetPos ();
		pos.y += adjustValue;
		repositionObj.transform.SetPos (pos);
	}

	// ------------------------------------------------
	/**
	* リターンボタンを押したらメニュー戻る
	*/
	public void OnClickReturn()
	{
		// 0 means no return screen was passed. For example, ReturnBack 0 goes to the accessory
		// list, while any other value is cast to a screen state and used directly.
		if(m_OldSceenNo == 0){
			ScreenTransitions(SceneManager.eScreenState.DepotCoreAccessoryListMenu, true);
		}
		else{
			ScreenTransitions((SceneManager.eScreenState)m_OldSceenNo, true);
		}
	}

	public void OnClickEquip(){
		
		// Checks run in order: level first, then nothing equipped, then same accessory. A player
		// below the required level therefore gets only the disabled message, even for the
		// accessory already worn.
		MyUserData MyData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		UserAccessoryData CurrentEquip = MyData.GetCurrentUserEquip();
		//ユーザーのレベルでアクセサリが活性するかチェック
		if(MyData.Level < m_UserEquipData.m_Mastar.equip_possible_lv){
			string message =  string.Format(TextGetter.Get("DialogMessage_AccessoryDisable"));
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, null, TextGetter.Get("Popup_Ok"));
		}
		else if(CurrentEquip == null){
			//まだ何も装備してなかったらそのまま装着
			string message = string.Format(TextGetter.Get("DialogMessage_AccessorySet"), m_UserEquipData.m_Mastar.name);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackEquipAccessoryOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
		}
		else if(CurrentEquip.m_UsrUserEquipId == m_UserEquipData.m_UsrUserEquipId){
			//自分の情報だったら解除処理
			string message = string.Format(TextGetter.Get("DialogMessage_AccessoryRemove"), m_UserEquipData.m_Mastar.name);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackRemoveAccessoryOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
		}
		else{
			//他のものを装備してある状態で、違うものを選択したら
			string message = string.Format(TextGetter.Get("DialogMessage_AccessoryChange"), m_UserEquipData.m_Mastar.name);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackEquipAccessoryOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
		}
	}

	/// <summary>
	/// Sell confirmation; OK sends the sell request, and after a successful sale the result popup
	/// returns to the accessory list.
	/// </summary>
	public void OnClickSell(){
		string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellConfirm"), m_UserEquipData.m_Mastar.name);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, CallbackSellAccessoryOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
	}

    private void StartTutorial()
    {
    }

    /// <summary>
    /// Tutorial variant of the change path: it hides the tutorial overlay first, always uses the
    /// change message whatever is worn, and has no level check.
    /// </summary>
    public void OnClickTutorialEquip() {
        m_TutorialObj.gameObject.SetActive(false);
        string message = string.Format(TextGetter.Get("DialogMessage_AccessoryChange"), m_UserEquipData.m_Mastar.name);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackTutorialEquipAccessoryOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"), BaseDialog.eTextAnchor.Center, true);
    }

	private void OnSuccessEquipAccessory(NetworkAPI_Base api)
	{
		string message = string.Format(TextGetter.Get("DialogMessage_AccessoryEquipOk"), m_UserEquipData.m_Mastar.name);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackSuccessEquipAccessoryOk, TextGetter.Get("Popup_Ok"));
	}

	private void OnErrorEquipAccessory(NetworkAPI_Base api)
	{
	}

	private void OnSuccessRemoveAccessory(NetworkAPI_Base api)
	{
		string message = string.Format(TextGetter.Get("DialogMessage_AccessoryRemoveOk"), m_UserEquipData.m_Mastar.name);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackSuccessRemoveAccessoryOk, TextGetter.Get("Popup_Ok"));
	}

	private void OnErrorRemoveAccessory(NetworkAPI_Base api)
	{
	}

	private void OnSuccessSellAccessory(NetworkAPI_Base api)
	{
		string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellSuccess"), m_UserEquipData.m_Mastar.name);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, CallbackAccessorySellSuccessOk, TextGetter.Get("Popup_Ok"));
	}

	private void OnErrorSellAccessory(NetworkAPI_Base api)
	{
	}
	/// <summary>
	/// Same as OnSuccessEquipAccessory, except that its OK leaves an "IsReturn" value for the next
	/// screen.
	/// </summary>
	private void OnSuccessTutorialEquipAccessory(NetworkAPI_Base api) {
        string message = string.Format(TextGetter.Get("DialogMessage_AccessoryEquipOk"), m_UserEquipData.m_Mastar.name);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackSuccessTutorialEquipAccessoryOk, TextGetter.Get("Popup_Ok"), BaseDialog.eTextAnchor.Center, true);
    }

	//ポップアップのコールバック

	private bool CallbackEquipAccessoryOk()
	{
		// Chain: this request, then the result popup from OnSuccessEquipAccessory, then
		// CallbackSuccessEquipAccessoryOk returns to the list.
		NetworkAPI_GardenEquipAccessory api = new NetworkAPI_GardenEquipAccessory();
		api.Run(m_UserEquipData.m_UsrUserEquipId, OnSuccessEquipAccessory, OnErrorEquipAccessory);
		return true;
	}

	private bool CallbackSuccessEquipAccessoryOk()
	{
		ScreenTransitions(SceneManager.eScreenState.DepotCoreAccessoryListMenu, true);
		return true;
	}

	private bool CallbackRemoveAccessoryOk()
	{
		NetworkAPI_GardenEquipAccessory api = new NetworkAPI_GardenEquipAccessory();
		// Unequip sends the equip request with id 0 instead of the accessory's id.
		api.Run(0, OnSuccessRemoveAccessory, OnErrorRemoveAccessory);
		return true;
	}

	private bool CallbackSuccessRemoveAccessoryOk()
	{
		ScreenTransitions(SceneManager.eScreenState.DepotCoreAccessoryListMenu, true);
		return true;
	}

	private bool CallbackSellAccessoryOk()
	{
		// The sell request takes the id as a string, unlike the equip request.
		string param = m_UserEquipData.m_UsrUserEquipId.ToString();
		NetworkAPI_GardenSellAccessory api = new NetworkAPI_GardenSellAccessory();
		api.Run(param, OnSuccessSellAccessory, OnErrorSellAccessory);
		return true;
	}

	private bool CallbackAccessorySellSuccessOk()
	{
		ScreenTransitions(SceneManager.eScreenState.DepotCoreAccessoryListMenu, true);
		return true;
	}
    private bool CallbackTutorialEquipAccessoryOk() {
        NetworkAPI_GardenEquipAccessory api = new NetworkAPI_GardenEquipAccessory();
        api.Run(m_UserEquipData.m_UsrUserEquipId, OnSuccessTutorialEquipAccessory, OnErrorEquipAccessory);
        return true;
    }
    private bool CallbackSuccessTutorialEquipAccessoryOk() {
        // Set before the transition, so the transfer value already exists when the list screen
        // opens.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsReturn", 1);
        ScreenTransitions(SceneManager.eScreenState.DepotCoreAccessoryListMenu, true);
        return true;
    }
}
