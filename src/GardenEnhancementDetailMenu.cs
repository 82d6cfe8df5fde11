/*
 * Shows the detail of one food item picked from a list and lets the player sell it. Awake creates
 * the EnhancementDetail view from its prefab once, under the title bar root. Each OnEnable reads
 * the return screen number and the tapped list item from transfer data, adds the return screen to
 * the preload list and initialises the view with return and sell handlers. OnDisable removes that
 * screen from the preload list again. Selling runs a confirm popup, the sell API and a success
 * popup, whose OK returns to the food list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 倉庫の食材の装備品詳細
/// </summary>
public class GardenEnhancementDetailMenu : OokamiBaseMenu
{
	[SerializeField] private EnhancementDetail m_EnhancementDtailPrefab;

	/// <summary>
	/// Return screen number read from "ReturnBack"; SceneManager.eScreenState.None sends
	/// OnClickReturn to the food list.
	/// </summary>
	private int m_OldSceenNo;

	private UserFoodData m_UserEnhancementData = null;	//選択した食材のデータ//
	private EnhancementDetail m_EnhancementDetail;

	#region Menu Lifecycle
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GardenEnhancementDetailMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenEnhancementListMenu);

		// EnhancementDtail作成
		if ( m_EnhancementDetail == null )
		{
			m_EnhancementDetail = Instantiate(m_EnhancementDtailPrefab) as EnhancementDetail;
			m_EnhancementDetail.transform.AttachParent(GetRootTitleBar());
		}

	}

	// アクティブになる度に通る
	void OnEnable()
	{
		//戻り先のシーン指定がnullなら農場へ//
		m_OldSceenNo = (int) SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnBack", true);
		// Added on every enable and removed once on every disable, so the return screen does not
		// pile up in the preload list.
		m_PreLoadList.Add(m_OldSceenNo);

		base.OnEnable();

		//-- 選択状態にあるウエポンのデータをストック//
		m_UserEnhancementData = (UserFoodData)( (EnhancementListGridItem)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("EnhancementDetail", true) ).GetParameter();
		if ( m_EnhancementDetail != null ){
			m_EnhancementDetail.GardenEnhancementDetaiilInitialize(
				m_UserEnhancementData, 
				OnClickReturn, 
				OnClickSell
				);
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
	#endregion
	
	#region Event handlers
	public void OnClickReturn()
	{
		//戻り先のシーンが指定されていなければ農場へ戻る//
		if(m_OldSceenNo == (int) SceneManager.eScreenState.None){
			ScreenTransitions(SceneManager.eScreenState.GardenEnhancementListMenu);
		} else {
			ScreenTransitions((SceneManager.eScreenState)m_OldSceenNo);
		}
	}

	public void OnClickSell()
	{
		// The food's master name is put into both the confirm and the success messages.
		string sellMessage = string.Format(TextGetter.Get("DialogMessage_AccessorySellConfirm"), 
			m_UserEnhancementData.MasterData.name);

		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(
			TextGetter.Get("DialogTitle_AccessorySell"),
			sellMessage,
			CallbackEnhancementSellConfirmOk,
			TextGetter.Get("Popup_Ok"),
			null,
			TextGetter.Get("Popup_Ng"),
			BaseDialog.eTextAnchor.Center,
			false
			);
	}

	void EnhancementSellSuccess(NetworkAPI_Base api)
	{
		string sellMessage = string.Format(TextGetter.Get("DialogMessage_AccessorySellSuccess"), 
			m_UserEnhancementData.MasterData.name);

		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(
			TextGetter.Get("DialogTitle_AccessorySell"),
			sellMessage,
			CallbackEnhancementSellSuccessOk,
			TextGetter.Get("Popup_Ok"),
			null,
			TextGetter.Get("Popup_Ng"),
			BaseDialog.eTextAnchor.Center,
			false
		);
	}

	void  EnhancementSellFeiled(NetworkAPI_Base api)
	{
	}

	private bool CallbackEnhancementSellConfirmOk()
	{
		NetworkAPI_EnhancementSell api = new NetworkAPI_EnhancementSell();
		Hashtable argHash = new Hashtable();
		// The request carries the current user id and this food's master id as a string; success
		// leads to EnhancementSellSuccess.
		argHash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		argHash["sell_mst_enhance_ids"] = m_UserEnhancementData.MstFoodId.ToString();

		api.Run(
			argHash,
			false,
			EnhancementSellSuccess,
			EnhancementSellFeiled
		);
		return true;
	}

	private bool CallbackEnhancementSellSuccessOk()
	{
		// After a sale, the screen always goes to the food list rather than to m_OldSceenNo.
		ScreenTransitions(SceneManager.eScreenState.GardenEnhancementListMenu);
		return true;
	}
	#endregion
}
