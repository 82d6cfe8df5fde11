/*
 * Shows one material passed in through scene transfer data and lets the player sell it. OnEnable
 * reads the screen to return to and the material, then replaces the material with the player's
 * current entry that has the same master id. It then initializes the detail view with return and
 * sell callbacks and decides whether to run a tutorial step. Selling goes through a confirm popup,
 * NetworkAPI_MaterialSell and a success popup, and then returns to the material list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DepotMaterialDetailMenu : OokamiBaseMenu
{
	[SerializeField]
	private MaterialDetail m_MaterialDtailPrefab;

	private int m_OldSceenNo;

	private UserMaterialData m_UserMaterialData;

	private MaterialDetail m_MaterialDetail;

	[SerializeField]
	private TutorialObj m_TutorialObj;

	[SerializeField]
	private TutorialObjTarget m_TutorialObjTarget;

	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.DepotMaterialDetailMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add(2902);
		m_PreLoadList.Add(2901);
		// Appends any screen numbers the previous menu passed under "PreLoad".
		List<int> list = SceneManager.Instance.GetTransferData("PreLoad") as List<int>;
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				m_PreLoadList.Add(list[i]);
			}
		}
		// Creates the detail view only once and attaches it under the title bar root.
		if (m_MaterialDetail == null)
		{
			m_MaterialDetail = UnityEngine.Object.Instantiate(m_MaterialDtailPrefab) as MaterialDetail;
			m_MaterialDetail.transform.AttachParent(GetRootTitleBar());
		}
	}

	private void OnEnable()
	{
		// "ReturnBack" must hold a boxed int before the menu is enabled. Unboxing a missing entry
		// throws. It is added to the preload list here and removed in OnDisable.
		m_OldSceenNo = (int)SceneManager.Instance.GetTransferData("ReturnBack");
		m_PreLoadList.Add(m_OldSceenNo);
		base.OnEnable();
		m_UserMaterialData = (UserMaterialData)SceneManager.Instance.GetTransferData("MaterialDetail");
		List<UserMaterialData> userMaterialList = PlayerManager.Instance.GetMyData().UserMaterialList;
		// If no current entry has a matching mst_id, the passed material object stays in use.
		for (int i = 0; i < userMaterialList.Count; i++)
		{
			if (userMaterialList[i].m_Mastar.mst_id == m_UserMaterialData.m_Mastar.mst_id)
			{
				m_UserMaterialData = userMaterialList[i];
				break;
			}
		}
		if (m_MaterialDetail != null)
		{
			m_MaterialDetail.GardenMaterialDetaiilInitialize(m_UserMaterialData, OnClickReturn, OnClickSell);
		}
		CheckTutorial();
	}

	private void CheckTutorial()
	{
		// The tutorial step runs only for this category flag combined with that previous screen.
		// It is started half a second later through Invoke by method name; otherwise its object is
		// hidden.
		if (TutorialManager.Instance.IsTutorialCategory(4096u) && SceneManager.Instance.m_OldScreenNo == 2902)
		{
			m_TutorialObjTarget.m_SetOnObj = m_MaterialDetail.m_GetAreaSpriteBg;
			Invoke("StartTutorial", 0.5f);
		}
		else
		{
			m_TutorialObj.gameObject.SetActive(false);
		}
	}

	private void StartTutorial()
	{
		m_TutorialObj.Init(TutorialCompleteCallback);
	}

	private void TutorialCompleteCallback()
	{
		ScreenTransitions(SceneManager.eScreenState.DepotAccessoryCreateConfirmMenu);
	}

	public void OnClickTutorialGoToReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.DepotAccessoryCreateConfirmMenu);
	}

	private void Start()
	{
		BaseMenuStart();
	}

	private void Update()
	{
		CheckSelfDelete();
	}

	private void OnDisable()
	{
		m_PreLoadList.Remove(m_OldSceenNo);
	}

	public void OnClickReturn()
	{
		// 0 means no return screen was recorded, so the fallback is the material list.
		if (m_OldSceenNo == 0)
		{
			ScreenTransitions(SceneManager.eScreenState.DepotMaterialListMenu);
		}
		else
		{
			ScreenTransitions((SceneManager.eScreenState)m_OldSceenNo);
		}
	}

	public void OnClickSell()
	{
		string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellConfirm"), m_UserMaterialData.m_Mastar.name);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, CallbackMaterialSellConfirmOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
	}

	private void MaterialSellSuccess(NetworkAPI_Base api)
	{
		string message = string.Format(TextGetter.Get("DialogMessage_AccessorySellSuccess"), m_UserMaterialData.m_Mastar.name);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("DialogTitle_AccessorySell"), message, CallbackMaterialSellSuccessOk, TextGetter.Get("Popup_Ok"), null, TextGetter.Get("Popup_Ng"));
	}

	private void MaterialSellFeiled(NetworkAPI_Base api)
	{
	}

	private bool CallbackMaterialSellConfirmOk()
	{
		NetworkAPI_MaterialSell networkAPI_MaterialSell = new NetworkAPI_MaterialSell();
		// The sale is identified by master id only, and the failure handler does nothing.
		networkAPI_MaterialSell.Run(m_UserMaterialData.m_Mastar.mst_id.ToString(), MaterialSellSuccess, MaterialSellFeiled);
		return true;
	}

	private bool CallbackMaterialSellSuccessOk()
	{
		ScreenTransitions(SceneManager.eScreenState.DepotMaterialListMenu);
		return true;
	}
}
