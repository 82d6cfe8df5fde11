/*
 * Lists the player's food items, with counts per category and in total against the capacity. From
 * here the player can open an item's detail or buy more capacity. Awake pins the footer to the
 * display area. OnEnable sets up the title bar and then returns early when coming back from the
 * detail screen; otherwise it refreshes the labels and rebuilds the list. A tap or long tap stores
 * this screen as the return target, plus the tapped item, and opens the detail screen, which reads
 * both back. Extending capacity asks for confirmation and sends the player to the moon shop when
 * IsConsumeOrbAndMoon is false; otherwise it sends the request and refreshes the labels.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 農場：食材のリスト
/// </summary>
public class GardenEnhancementListMenu : OokamiBaseMenu
{
	/// <summary>
	/// Values index m_Labels; the four HaveEnhancement labels show counts for enhancement_cd 1 to
	/// 4.
	/// </summary>
	private enum eLabelKind
	{
		ScreenTitle = 0,
		HaveNum,
		HaveMax,
		NoItemMessage,
		HaveEnhancementCafe,	//カフェ配分持ち//
		HaveEnhancementFactory,
		HaveEnhancementFarm,
		HaveEnhancementGod,
	}

	#region Serialize Fields
	[SerializeField] GameObject m_MenuFooter;
	[SerializeField] private IconBadge m_NoItemMessage;
	#endregion

	#region Menu Lifecycle
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GardenEnhancementListMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenEnhancementDetailMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenEnhancementSellListMenu);

		Vector4 dispArea = SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea(m_PrefabAnchor);
		Vector3 footerPos = m_MenuFooter.transform.localPosition;
		// The footer's local y is set to the w component of the display area for this anchor.
		footerPos.y = dispArea.w;
		m_MenuFooter.transform.localPosition = footerPos;
	}
	
	// アクティブになる度に通る
	void OnEnable()
	{
		base.OnEnable();

		//-- タイトルバーセットアップ
		SetupTitleBar(OnClickReturn);

		//-- ソート変更してきたら途中で返す//
		if(SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GardenEnhancementDetailMenu)
		{return;}

		// Reached only when the previous screen was not the detail screen, so returning from
		// detail keeps the list and its scroll position.
		UpdateSelectLabels();

		m_creator.resetEnabled = true;
		m_creator.ResetPos();
		m_creator.SetSetupAnim(true);
		m_creator.SetPageProcEnabled(true);
		// The list rows come from GetFoodSingleList, while the counts in UpdateSelectLabels come
		// from FoodList.
		List<UserFoodData> singleUserFoodList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetFoodSingleList();
		// Tap and long tap both call GoToDetail.
		this.CreateList<UserFoodData>(singleUserFoodList, 5, GoToDetail,GoToDetail);

		ChkNoItems(m_creator);
	}
	

	void Start()
	{
		BaseMenuStart();
		
		// テキスト設定
		OokamiUtil.SetLabelL( m_Labels[(int)eLabelKind.NoItemMessage], TextGetter.Get("GardenEnhancementListMenu_NoItemMessage"), UtilColor.White);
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

	/// <summary>
	/// タイトルバーテキストを返す
	/// </summary>
	/// <returns></returns>
	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenEnhancementListMenu_Title");
	}
	#endregion

	#region Event handlers
	/// <summary>
	/// 戻るボタンが押されたが
	/// </summary>
	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.GardenWarehouseMenu);
	}

	/// <summary>
	/// 詳細表示ボタンが押された
	/// </summary>
	public void OnClickDetail()
	{
		ScreenTransitions(SceneManager.eScreenState.GardenEnhancementDetailMenu);
	}

	public void OnClickExtend()
	{
		OokamiSoundManager.PlaySeOk();
		MyUserData	mydata = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		string strCoin = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			TextGetter.Get("PopupTitle_ExpandEnhancement"),
			string.Format(TextGetter.Get("PopupMessage_ExpandEnhancement"),strCoin,mydata.GetEnhancementMax()),
			() =>
			{
				// Returning true in both branches closes the dialog whether or not the request is
				// sent.
				if(SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon() == false)
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
					return true;
				}
				SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserEnhancement(ExtendCallback);
				return true;
			},
			BaseDialog.eTextAnchor.Center
			);
	}

	private void ExtendCallback()
	{
		// Labels are refreshed after the extension, so HaveMax reads GetEnhancementMax again.
		UpdateSelectLabels();
	}
	#endregion

	public override void PreviousInit(){
		int offset_buttom = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// A footer height of 100 gives AutoResize(-100, 155).
		m_creator.AutoResize( -offset_buttom, offset_buttom + 55 );	//OnEnableで入れられないので暫定処置// 下の余白なし対応 //
	}

	/// <summary>
	/// 食材の詳細を表示
	/// </summary>
	public void GoToDetail(object param)
	{
		//-- 戻り先のシーンを保管
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack",(int)m_ScreenNo);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("EnhancementDetail",param);
		ScreenTransitions(SceneManager.eScreenState.GardenEnhancementDetailMenu);
	}


	void UpdateSelectLabels()
	{
		MyUserData	mydata = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// Indexed by enhancement_cd, so every code must lie in 0 to 4; code 0 counts toward the
		// total but has no label of its own.
		int[] enhancementNum = new int[5];

		int sum = 0;
		List<UserFoodData> userFoodList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FoodList;
		foreach(UserFoodData food in userFoodList)
		{
			// For example, code-1 foods with counts 3 and 2 and a code-4 food with count 1 give
			// Cafe 5, God 1 and a total of 6.
			enhancementNum[food.MasterData.enhancement_cd] += food.FoodCount;
			sum+=food.FoodCount;
		}

		SetHaveCount(m_Labels[(int)eLabelKind.HaveEnhancementCafe] , enhancementNum[1]);
		SetHaveCount(m_Labels[(int)eLabelKind.HaveEnhancementFactory] , enhancementNum[2]);
		SetHaveCount(m_Labels[(int)eLabelKind.HaveEnhancementFarm] , enhancementNum[3]);
		SetHaveCount(m_Labels[(int)eLabelKind.HaveEnhancementGod] , enhancementNum[4]);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.HaveNum] , sum.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.HaveMax] , mydata.GetEnhancementMax().ToString(), UtilColor.White);
	}

	void SetHaveCount(UILabel lbl , int count)
	{
		// The count is shown through the "Format_NeedCount" template.
		OokamiUtil.SetLabelS(lbl , string.Format(TextGetter.Get("Format_NeedCount"),count), UtilColor.White);
	}
}
