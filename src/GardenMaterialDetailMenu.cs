/*
 * Shows one owned material and sells it after confirmation. Awake instantiates the MaterialDetail
 * view once under the title bar. Each OnEnable reads the "ReturnBack" screen and the
 * "MaterialDetail" record from transfer data and hands the record, plus the back and sell
 * handlers, to that view. Selling runs a confirm popup, then NetworkAPI_MaterialSell with the
 * material's master id as a string, then a success popup, and finally returns to the material
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GardenMaterialDetailMenu : OokamiBaseMenu
{
	[SerializeField] MaterialDetail m_MaterialDtailPrefab = null;

	int m_OldSceenNo = 0;
	UserMaterialData m_UserMaterialData = null;

	MaterialDetail m_MaterialDetail = null;


	// Use this for initialization
	void Awake(){
		SetScreenNo(SceneManager.eScreenState.GardenMaterialDetailMenu);
		m_PreLoadList.Add (m_ScreenNo);
		
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenMenu);

		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenMaterialListMenu);

		// `as` yields null when "PreLoad" is absent or is not a List<int>.
		AddPreLoadList (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad",true) as List<int>);

		if ( m_MaterialDetail == null )
		{
			m_MaterialDetail = Instantiate(m_MaterialDtailPrefab) as MaterialDetail;
			m_MaterialDetail.transform.AttachParent( GetRootTitleBar() );
		}

			
    }


	void OnEnable()
	{
		// "ReturnBack" must hold a boxed int, because unboxing a null or a value of another type
		// throws. The screen is added to the preload list here and removed in OnDisable, so
		// repeated visits don't pile up entries.
		m_OldSceenNo = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnBack", true);
		m_PreLoadList.Add(m_OldSceenNo);
		
		base.OnEnable();

		m_UserMaterialData = ( UserMaterialData ) SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("MaterialDetail", true);

		if( m_MaterialDetail != null )
		{
			m_MaterialDetail.GardenMaterialDetaiilInitialize( m_UserMaterialData , OnClickReturn , OnClickSell );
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
		// List.Remove drops a single occurrence, matching the single Add in OnEnable.
		m_PreLoadList.Remove(m_OldSceenNo);
	}
	
	
	public void OnClickReturn()
	{
		// No return screen (None) falls back to the material list.
		if(m_OldSceenNo == (int)SceneManager.eScreenState.None)
		{
			ScreenTransitions(SceneManager.eScreenState.GardenMaterialListMenu);
			
		}
		else
		{
			ScreenTransitions((SceneManager.eScreenState)m_OldSceenNo);
			
		}
	}
	
	public void OnClickSell()
	{
		string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellConfirm"), m_UserMaterialData.m_Mastar.name);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, this.CallbackMaterialSellConfirmOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"), BaseDialog.eTextAnchor.Center);

	}
	
	void MaterialSellSuccess(NetworkAPI_Base api){
		string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellSuccess"), m_UserMaterialData.m_Mastar.name);
		
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, this.CallbackMaterialSellSuccessOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"), BaseDialog.eTextAnchor.Center);

	}
	
	void MaterialSellFeiled(NetworkAPI_Base api){
	}


	/// <summary>
	/// Confirm handler. It sends the sale request and returns true at once. The result arrives
	/// later in MaterialSellSuccess.
	/// </summary>
	bool CallbackMaterialSellConfirmOk(){
		
		NetworkAPI_MaterialSell materialSell = new NetworkAPI_MaterialSell();
		
		materialSell.Run(m_UserMaterialData.m_Mastar.mst_id.ToString(), this.MaterialSellSuccess, this.MaterialSellFeiled);
		
		return true;
	}

	bool CallbackMaterialSellSuccessOk(){
		// After the success popup the player goes to the material list, not to the ReturnBack
		// screen.
		ScreenTransitions(SceneManager.eScreenState.GardenMaterialListMenu);
		return true;
	}
}
