/*
 * Shows one accessory's details and runs equip, unequip and sell requests for it. Awake creates
 * the AccessoryDetail view once under the title bar. Each OnEnable takes the accessory and the
 * screen to return to from the scene manager's transfer data and rebinds the view's return and
 * equip buttons. OnClickEquip picks a confirmation by player level and by what is equipped now;
 * confirming runs a network request, and each success popup's OK moves to the accessory list
 * screen. The return screen stays in the preload list only while the menu is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

//======================================================================
/*!@class GardenAccessoryDetailMenu
@brief  ガーデン アクセサリー詳細画面クラス
*/
//======================================================================
public class GardenAccessoryDetailMenu : OokamiBaseMenu
{
    [SerializeField]
    private AccessoryDetail m_AccessoryDtailPrefab;  
	//遷移情報
	private int m_OldSceenNo;
	//使用データ
	private UserAccessoryData m_UserEquipData;
	//アクセサリー詳細
	private AccessoryDetail m_AccesoryDetail;

	//======================================================================
	/*!@brief 開始直後1フレームだけの処理					   	各Startの先頭で実行	              	  */
	//======================================================================
	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GardenAccessoryDetailMenu);
		// Own screen and the warehouse stay in the preload list for the life of the menu, unlike
		// the return screen, which OnEnable adds and OnDisable removes.
		m_PreLoadList.Add(m_ScreenNo);	// 自分の画面を「P」に入れる.
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenWarehouseMenu);

        // The null check keeps a second view from being created, so one clone is made and reused
        // across every enable.
        if(m_AccesoryDetail == null)
        {
            m_AccesoryDetail = Instantiate(m_AccessoryDtailPrefab) as AccessoryDetail;
            ClassExtension.SetParent(m_AccesoryDetail.transform, GetRootTitleBar());
        }
    }

    private void OnEnable()
    {
        // Both transfer entries must be set before the menu is enabled, and GoToDetail in the list
        // menu sets both. "ReturnBack" is unboxed straight to int, so it must hold a boxed int.
        m_OldSceenNo = (int)SceneManager.Instance.GetTransferData("ReturnBack", true);
        // Added on every enable and removed in OnDisable, so repeated visits do not pile up
        // entries.
        m_PreLoadList.Add(m_OldSceenNo);
        base.OnEnable();

        m_UserEquipData = (UserAccessoryData)SceneManager.Instance.GetTransferData("EquipDetail", true);

        if(m_AccesoryDetail != null)
        {
            // Rebinding on every enable points the view at the accessory just passed in.
            m_AccesoryDetail.GardenAccessoryDetaiilInitialize(m_UserEquipData, new AccessoryDetail.ButtonCallback(OnClickReturn), null, new AccessoryDetail.ButtonCallback(OnClickEquip));
        }
    }

	//======================================================================
	/*!@brief 開始時の処理					   	update前に実行の処理				  		  */
	//======================================================================
	void Start()
	{
		BaseMenuStart();
	}


	//======================================================================
	/*!@brief 毎フレーム実行の処理				  		  */
	//======================================================================
	void Update()
	{
		CheckSelfDelete();
	}
	
	//======================================================================
	/*!@brief 無効化されたときに呼ばれる				  		      */
	//======================================================================
    private void OnDisable()
    {
        // Undoes only the add from OnEnable; the two entries added in Awake stay.
        m_PreLoadList.Remove(m_OldSceenNo);
    }

    //======================================================================
    /*!@brief 戻るボタン
    */
    //======================================================================
    public void OnClickReturn()
    {
        // 0 means no return screen was recorded, so the accessory list is the fallback; any other
        // value is cast to a screen state as is.
        SceneManager.eScreenState screenState = (m_OldSceenNo == 0) ? SceneManager.eScreenState.GardenAccessoryListMenu : (SceneManager.eScreenState)m_OldSceenNo;
        ScreenTransitions(screenState, true);
    }

	//======================================================================
	/*!@brief 装備処理
	*/
	//======================================================================
	public void OnClickEquip()
	{
		MyUserData playerData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// null stands for nothing equipped, the first case handled after the level check.
		UserAccessoryData equippedData = playerData.GetCurrentUserEquip();
		
		// The level check comes first, so an accessory above the player's level gets only the
		// notice popup, whatever is equipped.
		if(playerData.Level < m_UserEquipData.m_Mastar.equip_possible_lv)
		{
            string message = string.Format(TextGetter.Get("DialogMessage_AccessoryDisable"));
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, null, TextGetter.Get("Popup_Ok"));
            return;
		}
		
		// 現在何も装備していない状態の場合
		if(equippedData == null)
		{
            // With nothing equipped, confirming sends the equip request directly.
            string message = string.Format(TextGetter.Get("DialogMessage_AccessorySet"), m_UserEquipData.m_Mastar.name);
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackEquipAccessoryOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
            return;
		}
		
		// すでに装備しているものと同じものを装備しようとした場合
		if(equippedData.m_UsrUserEquipId == m_UserEquipData.m_UsrUserEquipId)
		{
			// Choosing the equipped accessory again offers to take it off; its OK sends id 0
			// through the equip request.
			string message = string.Format(TextGetter.Get("DialogMessage_AccessoryRemove"), m_UserEquipData.m_Mastar.name);
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackRemoveAccessoryOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
            return;
		}
		else
		{
            // A different accessory is equipped: the message speaks of a change, but the OK runs
            // the same equip request as the empty case.
            string message = string.Format(TextGetter.Get("DialogMessage_AccessoryChange"), m_UserEquipData.m_Mastar.name);
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackEquipAccessoryOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
            return;
		}
	}

	//======================================================================
	/*!@brief 売却
	*/
	//======================================================================
	public void OnClickSell()
	{
        // Only asks for confirmation; the sale request runs in CallbackSellAccessoryOk once OK is
        // pressed.
        string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellConfirm"), m_UserEquipData.m_Mastar.name);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, CallbackSellAccessoryOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
	}

	//======================================================================
	/*!@brief アクセサ装備成功
	*/
	//======================================================================
	private void OnSuccessEquipAccessory(NetworkAPI_Base api)
	{
        // Shown after the server accepts the equip; its OK leads to the accessory list through
        // CallbackSuccessEquipAccessoryOk.
        string message = string.Format(TextGetter.Get("DialogMessage_AccessoryEquipOk"), m_UserEquipData.m_Mastar.name);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackSuccessEquipAccessoryOk, TextGetter.Get("Popup_Ok"));
        return;
	}

	//======================================================================
	/*!@brief アクセサ装備失敗
	*/
	//======================================================================
	private void OnErrorEquipAccessory(NetworkAPI_Base api)
	{
		//エラーの時は反応しないので処理無し
	}

	//======================================================================
	/*!@brief アクセサ除外成功
	*/
	//======================================================================
	private void OnSuccessRemoveAccessory(NetworkAPI_Base api)
	{
        string message = string.Format(TextGetter.Get("DialogMessage_AccessoryRemoveOk"), m_UserEquipData.m_Mastar.name);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("DialogTitle_AccessorySet"), message, CallbackSuccessRemoveAccessoryOk, TextGetter.Get("Popup_Ok"));
        return;
	}

	//======================================================================
	/*!@brief アクセサ除外失敗
	*/
	//======================================================================
	private void OnErrorRemoveAccessory(NetworkAPI_Base api)
	{
		//エラーの時は反応しないので処理無し
	}

	//======================================================================
	/*!@brief アクセサ売却成功
	*/
	//======================================================================
	private void OnSuccessSellAccessory(NetworkAPI_Base api)
	{
        string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellSuccess"), m_UserEquipData.m_Mastar.name);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, CallbackAccessorySellSuccessOk, TextGetter.Get("Popup_Ok"));
        return;
	}

	//======================================================================
	/*!@brief アクセサ売却失敗
	*/
	//======================================================================
	private void OnErrorSellAccessory(NetworkAPI_Base api)
	{
		//エラーの時は反応しないので処理無し
	}

	//======================================================================
	/*!@brief 決定OK
	*/
	//======================================================================	
	private bool CallbackEquipAccessoryOk()
	{
        NetworkAPI_GardenEquipAccessory api = new NetworkAPI_GardenEquipAccessory();
		// Sends the user equip id of the shown accessory; the result arrives in
		// OnSuccessEquipAccessory or OnErrorEquipAccessory.
		api.Run(m_UserEquipData.m_UsrUserEquipId, OnSuccessEquipAccessory, OnErrorEquipAccessory);
        return true;
    }	

	//======================================================================
	/*!@brief 決定OK
	*/
	//======================================================================	
	private bool CallbackSuccessEquipAccessoryOk()
	{
        // Goes to the accessory list, not to the screen in m_OldSceenNo that OnClickReturn uses.
        ScreenTransitions(SceneManager.eScreenState.GardenAccessoryListMenu, true);
        return true;
    }	

	//======================================================================
	/*!@brief 決定OK
	*/
	//======================================================================	
	private bool CallbackRemoveAccessoryOk()
	{
        NetworkAPI_GardenEquipAccessory api = new NetworkAPI_GardenEquipAccessory();
		// Id 0 in the equip request is what this menu sends to unequip.
		api.Run(0, OnSuccessRemoveAccessory, OnErrorRemoveAccessory);
        return true;
    }	

	//======================================================================
	/*!@brief 決定OK
	*/
	//======================================================================	
	private bool CallbackSuccessRemoveAccessoryOk()
	{
        ScreenTransitions(SceneManager.eScreenState.GardenAccessoryListMenu, true);
        return true;
    }

	//======================================================================
	/*!@brief 決定OK
	*/
	//======================================================================	
	private bool CallbackSellAccessoryOk()
	{
		// The sell request takes the user equip id as a string, unlike the equip request, which
		// takes the number itself.
		string selectID = m_UserEquipData.m_UsrUserEquipId.ToString();
        NetworkAPI_GardenSellAccessory api = new NetworkAPI_GardenSellAccessory();
		api.Run(selectID, OnSuccessSellAccessory, OnErrorSellAccessory);
        return true;
    }	
	
	//======================================================================
	/*!@brief 決定OK
	*/
	//======================================================================	
	private bool CallbackAccessorySellSuccessOk()
	{
        ScreenTransitions(SceneManager.eScreenState.GardenAccessoryListMenu, true);
        return true;
    }	
}
