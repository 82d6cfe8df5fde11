/*
 * Lists the player's creation plans and sends a tapped plan to the matching confirm screen. Each
 * OnEnable may show a result message passed under "CreateItem", resets the scroll list and builds
 * it from the player's plans. While the accessory tutorial is active, the list is narrowed to
 * plans that are create-enabled, of accessory type and affordable, and the first of these is kept
 * as the tutorial target. CompleteScreenInHandler starts the tutorial object once the screen has
 * finished entering. Skipping the tutorial saves it and rebuilds the full list, and finishing it
 * saves it and returns to the depot menu. Both confirm paths store the chosen plan under
 * "EquipCreateConfirm" before moving on.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 農場：武器作成画面
/// </summary>
public class GardenAccessoryCreateMenu : OokamiBaseMenu
{
	/// <summary>
	/// Values index m_Labels; in this class only NoItemMessage is read, in Start.
	/// </summary>
	private enum eLabelKind
	{
		ScreenTitle = 0,
		NoItemMessage = 1,
	}

	[SerializeField] private IconBadge m_NoItemMessage;
	[SerializeField] private TutorialObj m_TutorialObj;

	/// <summary>
	/// Set to true by CheckTutorial when the accessory tutorial is active and never cleared here,
	/// so CompleteScreenInHandler starts the tutorial at most once per instance; it is also passed
	/// to the result popup.
	/// </summary>
	private bool m_OnTutorialFlg;
	/// <summary>
	/// First plan that passes the tutorial filter in OnEnable; it stays null when none pass, and
	/// OnClickTutorialGoToConfirm then does nothing.
	/// </summary>
	private UserCreatePlanData m_TutorialCreateAccessoryData;

	#region Menu Lifecycle
	/// <summary>
	/// True only until the first OnEnable finishes, so the creator's reset flag and setup animation
	/// are enabled on the first activation only.
	/// </summary>
	bool isResetPosAnim = true                                  ;

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.DepotAccessoryCreateMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.DepotOtherCreateConfirmMenu);
	}
	
	// アクティブになる度に通る
	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);

		//遷移時に渡されていれば確認 //
		string message = (string)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("CreateItem", true);
		if ( message != null ) {
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			    TextGetter.Get("DialogTitle_AccessoryCreate"),
			    message,
			    ()=>{
					// On closing the popup during the accessory tutorial, OnClickTutorialInvoke is
					// called by name half a second later to show the guide.
					if(SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory(TutorialManager.CATEGORYNO.ACCESSORY_TUTORIAL)){
						Invoke("OnClickTutorialInvoke",0.5f);
					}
					return true;
				},
			    TextGetter.Get("Popup_Ok"),
			    BaseDialog.eTextAnchor.Center,
				m_OnTutorialFlg
			);
		}
		m_creator.resetEnabled = isResetPosAnim;
		m_creator.ResetPos();
		m_creator.SetSetupAnim(isResetPosAnim);
		m_creator.SetPageProcEnabled(true);
		isResetPosAnim = false;

		List<UserCreatePlanData> userCreatePlanList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserCreatePlanList;

		if(SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory(TutorialManager.CATEGORYNO.ACCESSORY_TUTORIAL)){
			// Keeps the tutorial object hidden until CheckTutorial or OnClickTutorialInvoke brings
			// it up.
			m_TutorialObj.gameObject.SetActive(false);

			// The tutorial shows only plans that are create-enabled, of accessory type and
			// affordable with the current coin. The first plan that passes, if any, becomes the
			// tutorial target.
			List<UserCreatePlanData> tutoList = new List<UserCreatePlanData> ();

			for(int i = 0 ; i < userCreatePlanList.Count ; i ++){
				// The coin check uses >=, so with 500 coins a plan needing 500 passes and one
				// needing 501 is left out.
				if(userCreatePlanList[i].m_IsCreateEnable
				   && userCreatePlanList[i].m_Mastar.create_type == (int)OokamiConst.ePresentCd.Accessory
				   && (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin() >= userCreatePlanList[i].m_Mastar.need_coin)
				   ){
					tutoList.Add(userCreatePlanList[i]);
				}
			}
			if (tutoList.Count > 0) {
				m_TutorialCreateAccessoryData = tutoList[0];
			}
			// If no plan qualifies, the list is built empty; ChkNoItems runs on the creator in
			// either branch.
			this.CreateList<UserCreatePlanData>(tutoList, 1, GoToConfirm);
		} else {
			this.CreateList<UserCreatePlanData>(userCreatePlanList, 1, GoToConfirm);
		}

		ChkNoItems(m_creator);
	}

	protected override void CompleteScreenInHandler(OnComplete _callback)
	{
		// The tutorial check runs after the base entry handling, so the tutorial starts only once
		// the screen is in.
		base.CompleteScreenInHandler (_callback);
		if(m_OnTutorialFlg == false){
			//チュートリアル有効チェック
			CheckTutorial();
		}
	}


	private void CheckTutorial()
	{
		if ( SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory(TutorialManager.CATEGORYNO.ACCESSORY_TUTORIAL) ) {
			m_OnTutorialFlg = true;
			m_TutorialObj.Init(TutorialCompleteCallback,OnClockTutorialButtonSkip);
		} else {
			m_TutorialObj.gameObject.SetActive(false);
		}
	}

	public void TutorialCompleteCallback()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial(TutorialManager.CATEGORYNO.ACCESSORY_TUTORIAL);
		ScreenTransitions(SceneManager.eScreenState.DepotMenu);
	}

	/// <summary>
	/// Reports step 12 with true, saves the tutorial, and rebuilds the list from all plans,
	/// replacing the filtered tutorial list built in OnEnable.
	/// </summary>
	public void OnClockTutorialButtonSkip(){
		NetworkAPI_TutorialActionStep api = new NetworkAPI_TutorialActionStep();
		api.Run(12, true);
		SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial(TutorialManager.CATEGORYNO.ACCESSORY_TUTORIAL);
		
		//通常開始 //
		List<UserCreatePlanData> userCreatePlanList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserCreatePlanList;
		this.CreateList<UserCreatePlanData>(userCreatePlanList, 1, GoToConfirm);
		ChkNoItems(m_creator);
	}

	public void OnClickTutorialGoToConfirm()
	{
		if (m_TutorialCreateAccessoryData == null) return;
		NetworkAPI_TutorialActionStep api = new NetworkAPI_TutorialActionStep();
		api.Run(12, false);

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("EquipCreateConfirm", m_TutorialCreateAccessoryData);
		// Only the Accessory type moves on here; Item and Material break without a transition,
		// unlike GoToConfirm.
		switch ( m_TutorialCreateAccessoryData.m_Mastar.create_type )
		{
		case (int)OokamiConst.ePresentCd.Accessory:	//武器
			ScreenTransitions(SceneManager.eScreenState.DepotAccessoryCreateConfirmMenu);
			break;
		case (int)OokamiConst.ePresentCd.Item:		//アイテム製作
		case (int)OokamiConst.ePresentCd.Material:	//素材製作
			break;
		}
	}

	public void OnClickTutorialInvoke()
	{
		//ガイド終了時処理実行 //
		m_TutorialObj.gameObject.SetActive(true);
		m_TutorialObj.OnClickTutorial();
	}

	void Start()
	{
		BaseMenuStart();

		// テキスト設定
		OokamiUtil.SetLabelL( m_Labels[(int)eLabelKind.NoItemMessage], TextGetter.Get("GardenAccessoryCreateMenu_NoItemMessage"), UtilColor.White);
		// The badge copies the text just set on the no-item label, so the label must be set first.
		m_NoItemMessage.SetText(m_Labels[(int)eLabelKind.NoItemMessage].text, true);
	}

	void Update()
	{
		CheckSelfDelete();
	}

	void OnDisable()
	{
	}
	#endregion

	#region Implementation of OokamiBaseMenu

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenAccessoryCreateMenu_Title");
	}
	#endregion

	#region Event handlers
	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.DepotMenu);
	}
	#endregion

	public override void PreviousInit(){
		int offset_buttom = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// The list is sized against the current footer height; a footer of 100 gives
		// AutoResize(-100, 125).
		m_creator.AutoResize( -offset_buttom, offset_buttom + 25);	//OnEnableで入れられないので暫定処置// 25:下の余白なし対応 //
	}

	public void GoToConfirm(object param)
	{
		// param must be an EquipCreateListGridItem whose parameter is a UserCreatePlanData;
		// otherwise the casts throw.
		UserCreatePlanData data = (UserCreatePlanData)( (EquipCreateListGridItem)param ).GetParameter();

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("EquipCreateConfirm", data);
		
		// Accessory plans go to the accessory confirm screen, Item and Material go to the
		// other-create confirm screen, and any other type stores the data without a transition.
		switch ( data.m_Mastar.create_type )
		{
		case (int)OokamiConst.ePresentCd.Accessory:	//武器
			ScreenTransitions(SceneManager.eScreenState.DepotAccessoryCreateConfirmMenu);
			break;
		case (int)OokamiConst.ePresentCd.Item:		//アイテム製作
		case (int)OokamiConst.ePresentCd.Material:	//素材製作
			ScreenTransitions(SceneManager.eScreenState.DepotOtherCreateConfirmMenu);
			break;
		}
	}
}
