/*
 * Lists the player's materials in a grid, shows the owned total against capacity, opens the detail
 * screen on a tap and offers a capacity extension. OnEnable sets up the title bar every time, but
 * skips the label update and the list rebuild when the previous screen number is 2910. Tapping an
 * item hands the return screen, the material and this menu's preload list to the detail screen
 * through scene transfer data.
 */
using System.Collections.Generic;
using UnityEngine;

public class DepotMaterialListMenu : OokamiBaseMenu
{
	private enum eLabelKind
	{
		ScreenTitle,
		HaveNum,
		HaveMax,
		NoItemMessage
	}

	[SerializeField]
	private IconBadge m_NoItemMessage;

	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.DepotMaterialListMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.DepotMaterialDetailMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.DepotMenu);
	}

	private void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);
		if (SceneManager.Instance.m_OldScreenNo != 2910)
		{
			UpdateSelectLabels();
			List<UserMaterialData> materialList = PlayerManager.Instance.GetMyData().UserMaterialList;
			// Resets the list position and enables the setup animation before building. ChkNoItems
			// then handles the empty state.
			m_creator.resetEnabled = true;
			m_creator.ResetPos();
			m_creator.SetSetupAnim(true);
			CreateList(materialList, 5, GoToDetail, GoToDetail);
			ChkNoItems(m_creator, null);
		}
	}

	private void Start()
	{
		BaseMenuStart();
		OokamiUtil.SetLabelL(m_Labels[(int)eLabelKind.NoItemMessage], TextGetter.Get("GardenMaterialListMenu_NoItemMessage"));
		m_NoItemMessage.SetText(m_Labels[(int)eLabelKind.NoItemMessage].text, true);
	}

	private void Update()
	{
		CheckSelfDelete();
	}

	private void OnDisable()
	{
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenMaterialListMenu_Title");
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.DepotMenu);
	}

	public void OnClickExtend()
	{
		OokamiSoundManager.PlaySeOk();
		MyUserData myData = PlayerManager.Instance.GetMyData();
		string costMessage = PlayerManager.Instance.GetCostMessage();
		// On Yes, the shop prompt is shown if IsConsumeOrbAndMoon returns false; otherwise the
		// extension request runs, and ExtendCallback then refreshes the labels.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupTitle_ExpandMaterial"), string.Format(TextGetter.Get("PopupMessage_ExpandMaterial"), costMessage, myData.GetMaterialMax()), delegate
		{
			if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon())
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
			}
			else
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserMaterial(ExtendCallback);
			}
			return true;
		});
	}

	private void ExtendCallback()
	{
		UpdateSelectLabels();
	}

	public override void PreviousInit()
	{
		int height = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
		// Sizes the list from the footer height; for example, a footer of 100 gives
		// AutoResize(-100, 155).
		m_creator.AutoResize(0 - height, height + 55);
	}

	public void GoToDetail(object param)
	{
		// Expects param to be a MaterialListGridItem whose parameter is a UserMaterialData.
		UserMaterialData userMaterialData = (UserMaterialData)((MaterialListGridItem)param).GetParameter();
		SceneManager.Instance.SetTransferData("ReturnBack", m_ScreenNo);
		SceneManager.Instance.SetTransferData("MaterialDetail", userMaterialData);
		ScreenTransitions(SceneManager.eScreenState.DepotMaterialDetailMenu);
		SceneManager.Instance.SetTransferData("PreLoad", m_PreLoadList);
	}

	/// <summary>
	/// The owned total adds each material once for every unit of m_UserMaterialCount, so counts of
	/// 2 and 3 give 5, and a count of zero or less adds nothing.
	/// </summary>
	private void UpdateSelectLabels()
	{
		MyUserData myData = PlayerManager.Instance.GetMyData();
		List<UserMaterialData> userMaterialList = myData.UserMaterialList;
		List<UserMaterialData> list = new List<UserMaterialData>();
		foreach (UserMaterialData item in userMaterialList)
		{
			for (int i = 0; i < item.m_UserMaterialCount; i++)
			{
				list.Add(item);
			}
		}
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.HaveNum], list.Count.ToString());
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.HaveMax], myData.GetMaterialMax().ToString());
	}
}
