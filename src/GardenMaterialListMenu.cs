/*
 * Lists the player's materials in a grid and shows the owned total against the cap. OnEnable
 * rebuilds the grid from UserMaterialList and redraws the labels. The exception is a return from
 * the material detail screen, where the existing grid is kept. Tapping a cell through either
 * callback opens that material's detail screen. The extend popup raises the cap and then refreshes
 * the labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class GardenMaterialListMenu : OokamiBaseMenu
{
	enum eLabelKind
	{
		ScreenTitle = 0,
		HaveNum,
		HaveMax,
		NoItemMessage,
	};

	[SerializeField] IconBadge m_NoItemMessage = null;
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GardenMaterialListMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenMaterialDetailMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenWarehouseMenu);
	}

	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);

		// Returning from the detail screen keeps the current grid and its labels instead of
		// rebuilding them.
		if(  SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GardenMaterialDetailMenu )
		{
			return ;
		}
		
		UpdateSelectLabels();

		List<UserMaterialData> userMaterialList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserMaterialList;
		
		m_creator.resetEnabled = true;
		m_creator.ResetPos();
		m_creator.SetSetupAnim(true, true);

		// Both tap callbacks open the detail screen, so this grid has no selection mode.
		CreateList(userMaterialList, 5, this.GoToDetail, this.GoToDetail);	
		
		ChkNoItems(m_creator);
	}


	void Start()
	{
		BaseMenuStart();

		OokamiUtil.SetLabelL( m_Labels[(int)eLabelKind.NoItemMessage], TextGetter.Get("GardenMaterialListMenu_NoItemMessage"), UtilColor.White);
		m_NoItemMessage.SetText( m_Labels[(int)eLabelKind.NoItemMessage].text, true );
	}
	void Update()
	{
		CheckSelfDelete();
	}
	
	void OnDisable()
	{		
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenMaterialListMenu_Title");
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.GardenWarehouseMenu);

	}

	public void OnClickDetail()
	{}
	
	public void OnClickExtend()
	{
		OokamiSoundManager.PlaySeOk();
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		string consumeStr = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			TextGetter.Get("PopupTitle_ExpandMaterial"), 
			string.Format(TextGetter.Get("PopupMessage_ExpandMaterial"), consumeStr, myData.GetMaterialMax()),
			() =>
			{
				// When IsConsumeOrbAndMoon is false, the moon shop popup opens. Otherwise the
				// material extension is sent and ExtendCallback redraws the counts. Both paths
				// return true.
				if ( !SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon() )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
					return true;
				}
				SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserMaterial(this.ExtendCallback);
				return true;
			}, BaseDialog.eTextAnchor.Center );
	}
	
	
	
	private void ExtendCallback()
	{
		UpdateSelectLabels();
	}
	
	public override void PreviousInit()
	{
		int offsetFooterHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();

		// Adds this screen's fixed offset of 55 to the footer height. With a footer 100 high,
		// AutoResize gets (-100, 155).
		const int offsetY= 55;
		m_creator.AutoResize( -offsetFooterHeight , offsetY+offsetFooterHeight);
	}

	public void GoToDetail(object param)
	{
		// The grid passes the tapped MaterialListGridItem. Its parameter is the UserMaterialData
		// handed to the detail transition.
		UserMaterialData userMaterialData = (UserMaterialData)((MaterialListGridItem)param).GetParameter();

		OnTransitionsMaterialDetail( userMaterialData );
	}
	
	private void UpdateSelectLabels()
	{
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		List<UserMaterialData> userMaterialList = myData.UserMaterialList;
		// The owned total counts units, not entries. Each material is added m_UserMaterialCount
		// times, so entries with counts 3 and 2 give 5, and a count of 0 adds nothing.
		List<UserMaterialData> userMaterialList2 = new List<UserMaterialData>();
		foreach(UserMaterialData materialData in userMaterialList)
		{
			for(int i=0;i<materialData.m_UserMaterialCount;i++)userMaterialList2.Add(materialData);
		}

		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.HaveNum], userMaterialList2.Count.ToString(), UtilColor.White);
		
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.HaveMax], myData.GetMaterialMax().ToString(), UtilColor.White);
		
	}
}
