/*
 * Shows the player's accessories in a scrolling grid and lets them sell several at once. The
 * screen has two phases. In the List phase a tap opens the detail screen. In the Sell phase a tap
 * toggles an item's selection, up to OokamiConst.CNT_SELECTED_ICONS items. m_selectedIcon, m_count
 * and m_value hold the current selection, its size and its coin total, and SellParamClear resets
 * all three. A sale goes from the confirm dialog to NetworkAPI_GardenSellAccessory, then to a
 * success popup and a rebuilt list. Tutorial steps are started from OnEnable and driven by the
 * grid items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DepotCoreAccessoryListMenu : OokamiBaseMenu
{

	#region Constants
	#endregion

	#region Template Methods

	private enum eLabelKind
	{
		ScreenTitle,
		SelectNum,
		SelectMax,
		SellPrice,
		HaveNum,
		HaveMax,
		ButtonClear,
		ButtonSell,
		NoItemMessage,

		PrincessHp,
		PrincessAtk,
		PrincessDef,
		PrincessCure,
		AccessorySkillName,
		ActiveTime,
		SkillDescription,

		AccessoryListTitle,
		ButtonGoToSell
	}

	[SerializeField]
	private TutorialObj m_TutorialObj1;

	[SerializeField]
	private TutorialObj m_TutorialObj2;

	[SerializeField]
	private Transform m_TutorialSpriteRoot;

	[SerializeField]
	UIButton m_BtnClear;
	[SerializeField]
	UIButton m_BtnSell;

	[SerializeField]
	UIButton m_BtnGoToSell;

	[SerializeField]
	UISprite m_ListPhaseBG;

	[SerializeField]
	private GameObject m_SelectNum;

	[SerializeField]
	private GameObject m_SelectSellPrice;

	[SerializeField]
	private GameObject m_MenuFooter;

	[SerializeField]
	GameObject m_prefabSelectedIcon;

	[SerializeField]
	IconBadge m_NoItemMessage;

	/// <summary>
	/// Number of accessories currently selected for sale; it stays equal to m_selectedIcon.Count.
	/// </summary>
	private int m_count;
	/// <summary>
	/// Sum of sell_coin over the selected accessories, shown as the sell price and sent into the
	/// confirm and success messages.
	/// </summary>
	private int m_value;
	ePhaseState m_CurrentPhase;

	List<EquipListGridItem> m_TutorialSelectableList = new List<EquipListGridItem>();
	/// <summary>
	/// Maps each selected grid item to the overlay icon created on it, so deselecting or clearing
	/// can destroy the right object.
	/// </summary>
	Dictionary<EquipListGridItem, GameObject> m_selectedIcon = new Dictionary<EquipListGridItem, GameObject>();
	List<GameObject> m_selectedIconList = new List<GameObject>();
	public enum ePhaseState
	{
		List,
		Sell
	}

	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.DepotCoreAccessoryListMenu);
		
		m_PreLoadList.Add(this.m_ScreenNo);

		// Moves the footer to the w component of the display area returned for the prefab anchor.
		Vector4 area = SceneManager.Instance.GetDispArea(this.m_PrefabAnchor);
		Vector3 pos = m_MenuFooter.transform.localPosition;
		pos.y = area.w;
		m_MenuFooter.transform.localPosition = pos;

		SettingPhase(ePhaseState.List);

		SetTapAction();
	}

	/// <summary>
	/// GoToDetail sets this to false so the next OnEnable restores m_CurrentPhase instead of
	/// resetting to List. OnEnable sets it back to true afterwards.
	/// </summary>
	bool m_PhaseInitFlg = true;
	/// <summary>
	/// Lets Update apply the List phase once, after the scroll list first reports initFinish.
	/// </summary>
	bool m_PhaseInitFirstFlg = true;
	private void OnEnable()
	{
		base.OnEnable();

		this.SetupTitleBar(OnClickReturn);
		
		this.m_creator.resetEnabled = true;
		this.m_creator.SetSetupAnim(true);

		// When returning from the details screen, creator reset and setup animation are turned off
		// so the list is not rebuilt with an intro animation.
		if (this.IsPreviousScreenDetails())
		{
			this.m_creator.resetEnabled = false;
			this.m_creator.SetSetupAnim(false);
		}

		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.SelectMax], OokamiConst.CNT_SELECTED_ICONS.ToString());
		m_creator.ResetPos();
		m_creator.SetPageProcEnabled(true);
		CreateAccessoryList();

		// m_gridItems is refilled only once the creator finishes initialising, so the SettingPhase
		// call below loops over whatever m_gridItems held before.
		StartCoroutine(InitIcons());

		if (m_PhaseInitFlg)
		{
			SettingPhase(ePhaseState.List);
			SellParamClear();
		}
		else
		{
			SettingPhase(m_CurrentPhase);
		}
		UpdateSelectLabels();

		m_PhaseInitFlg = true;

		//姫のアクセサリーステータスセット
		SetPrincessParamater();


		GrayOutSetEnable();

		//チュートリアル処理
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.DateType.DEPOT_EQUIP))
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial((uint)TutorialManager.DateType.DEPOT_EQUIP);
			NetworkAPI_TutorialActionStep tutorialAction = new NetworkAPI_TutorialActionStep();
			tutorialAction.Run((int)TutorialManager.TutorialActInfo.ACTION_CD_COMPLETE_TUTORIAL_ALL_MU, false, null);
			Invoke("TutorialStart1",0.5f);
		}

		// Any non-null "IsReturn" transfer value hides the first tutorial object and schedules the
		// second step.
		if(SceneManager.Instance.GetTransferData("IsReturn") != null)
		{
			m_TutorialObj1.gameObject.SetActive(false);
			Invoke("TutorialStart2",0.5f);
		}
	}

	void TutorialStart1(){
		
		m_TutorialObj1.Init();
	}

	
	void TutorialStart2()
	{
		// TutorialCompleteCallback hides this object once the step completes.
		m_TutorialObj2.Init(TutorialCompleteCallback);
	}
	
	void TutorialCompleteCallback()
	{
		m_TutorialObj2.gameObject.SetActive(false);
	}

	private void Start()
	{
		this.BaseMenuStart();

		OokamiUtil.SetLabelL(m_Labels[(int)eLabelKind.NoItemMessage], TextGetter.Get("GardenAccessorySellListMenu_NoItemMessage"));
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.ButtonClear], TextGetter.Get("Cansel"));
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.ButtonSell], TextGetter.Get("BtnName_TradeIn"));
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.ButtonGoToSell], TextGetter.Get("Btn_Accessory_GoToSell"));
		m_NoItemMessage.SetText(m_Labels[(int)eLabelKind.NoItemMessage].text);
		m_BtnClear.SetEnable(m_Labels[(int)eLabelKind.ButtonClear],true, UtilColor.GreenOutLine,false);
		m_BtnSell.SetEnable(m_Labels[(int)eLabelKind.ButtonSell],true, UtilColor.RedOutLine,false);
		m_BtnGoToSell.SetEnable(m_Labels[(int)eLabelKind.ButtonGoToSell],true,UtilColor.RedOutLine,false);

		this.m_creator.SetInitFinishCallback(ScrollListInitCallback);
		SettingPhase(ePhaseState.List);
	}

	private void Update()
	{
		// SettingPhase only rewires tap actions on items already in m_gridItems. Re-running it
		// once initFinish is true applies the List phase after the list has been built.
		if (m_PhaseInitFirstFlg)
		{
			if (m_creator.initFinish)
			{
				SettingPhase(ePhaseState.List);
				m_PhaseInitFirstFlg = false;
			}
		}

		this.CheckSelfDelete();
	}

	private void OnDisable()
	{
	}

	#endregion

	#region Public Methods

	const float adjustSafeArea = 80f;

	private void ScrollListInitCallback()
	{
		// Adds adjustSafeArea (80) to the height of the last container panel once the scroll list
		// has initialised.
		this.AddLastContainerPanelHeight((int)adjustSafeArea);
	}

	List<EquipListGridItem> m_gridItems = new List<EquipListGridItem>();
	
	/// <summary>
	/// Waits one frame at a time until the creator is ready. It then flattens every
	/// GridListItemContainer's items into m_gridItems, which SettingPhase, GrayOutSetEnable and the
	/// tutorial read.
	/// </summary>
	IEnumerator InitIcons()
	{
		while(!m_creator.initFinish)
		{
			yield return null;
		}
		
		var items = m_creator.GetListItems();
		m_gridItems.Clear();
		foreach(var item in items)
		{
			var icons = ((GridListItemContainer)item).GetItems();
			foreach(var icon in icons)
			{
				m_gridItems.Add(icon as EquipListGridItem);
			}
		}
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenWarehouseMenu_AccessoryList");
	}

	//姫のステータスセット
	void SetPrincessParamater()
	{
		MyUserData.PrincessData princessdata = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().princessData;
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.PrincessHp],princessdata.m_PrincessHp.ToString());
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.PrincessAtk],princessdata.m_PrincessAtk.ToString());
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.PrincessDef],princessdata.m_PrincessDef.ToString());
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.PrincessCure],princessdata.m_PrincessCure.ToString());
		
		MasterAccessory.MasterAccessoryData accessoryMaster;
		MasterPrincessSkill.MasterPrincessSkillData princessSkillMaster;
		
		// Looks up the equipped accessory's master entry, then its princess skill, to fill the
		// skill name, active time and description.
		accessoryMaster = MasterAccessory.Get(princessdata.m_AccessoryId.ToString());
		princessSkillMaster = MasterPrincessSkill.Get(accessoryMaster.mst_princess_skill_id.ToString());
		
		// need_time is read as milliseconds, and only the minutes and seconds parts are printed.
		// For example, 90000 gives "01:30".
		TimeSpan time = new TimeSpan(0,0,0,0,princessSkillMaster.need_time);
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.AccessorySkillName], princessSkillMaster.princess_skill_name);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ActiveTime],String.Format("{0}:{1}",time.Minutes.ToString("00"),time.Seconds.ToString("00")));
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.SkillDescription], princessSkillMaster.princess_skill_desc);
	}

	#endregion

	#region Protected Methods

	/// <summary>
	/// The first handler is for a tap and the second is always GoToDetail. The go-to-sell button is
	/// hidden only in the Sell phase, so a hidden button means taps select items for sale.
	/// </summary>
	protected void SetTapAction()
	{
		if(m_BtnGoToSell != null)
		{
			//タップされたらフェーズ切り替え
			if(!m_BtnGoToSell.gameObject.activeSelf)
			{
				m_creator.SetTapAction(SelectSellEquip, GoToDetail);
			}
			else
			{
				m_creator.SetTapAction(GoToDetail, GoToDetail);
			}
		}
	}

	#endregion

	#region Event Handlers

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.DepotMenu);
	}

	public void OnClickSell()
	{
		OokamiSoundManager.PlaySeOk();
		//確認ダイアログを表示する
		if(m_count == 0)
		{
			//未所持の時
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_ErrorSelectNoAccessory"),null);
			return;
		}

		ShowConfirmDialog();
	}

	public void OnClickGoToSell()
	{
		OokamiSoundManager.PlaySeOk();
		// Refreshes the enabled state of each item before selection starts, so equipped or
		// favourite accessories already appear disabled.
		GrayOutSetEnable();
		//売却フェーズへ遷移する
		SettingPhase(ePhaseState.Sell);
	}

	public void OnClickClear()
	{
		//アクセサリ売却処理のパラメータクリアする	
		OokamiSoundManager.PlaySeCancel();
		SellParamClear();
		UpdateValue();
		GrayOutSetEnable();

		//リストフェーズへ遷移する
		SettingPhase(ePhaseState.List);
	}

	/// <summary>
	/// One switch sets the visibility of every phase control and picks the tap handler for the grid
	/// items. List shows only the go-to-sell button and the list background. Every other state
	/// shows Clear, Sell, the count and the price. The items in m_gridItems and the creator are
	/// both rewired.
	/// </summary>
	public void SettingPhase(ePhaseState state)
	{
		m_CurrentPhase = state;

		//売却ボタンの表示と移譲ボタンを消す。
		bool clr,sell,goto_sell,listBG,select,sellprice;
		Action<object> grid;
		switch (state)
		{
		case ePhaseState.List:
			clr = false;
			sell = false;
			goto_sell = true;
			listBG = true;
			select = false;
			sellprice = false;
			grid = GoToDetail;
			break;
		default:
			clr = true;
			sell = true;
			goto_sell = false;
			listBG = false;
			select = true;
			sellprice = true;
			grid = SelectSellEquip;
			break;
		}
		
		m_BtnClear.gameObject.SetActive(clr);
		m_BtnSell.gameObject.SetActive(sell);
		m_BtnGoToSell.gameObject.SetActive(goto_sell);
		m_ListPhaseBG.gameObject.SetActive(listBG);
		m_SelectNum.SetActive(select);
		m_SelectSellPrice.SetActive(sellprice);

		//タップされたらフェーズ切り替え
		for(int i = 0;i<m_gridItems.Count;i++)
		{
			m_gridItems[i].SetTapAction(grid, GoToDetail);
		}

		SetTapAction();
	}
	
	public override void PreviousInit()
	{
		var h = (int)SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
		// For example, a footer height of 100 gives AutoResize(-100, 195).
		m_creator.AutoResize(-h, h + 95);
	}

	/// <summary>
	/// Toggles the tapped item's selection and keeps m_count, m_value and the overlay icons in
	/// step. For example, selecting items worth 100 and 250 gives a count of 2 and a value of 350.
	/// Tapping the first again gives 1 and 250. A new selection is ignored once the cap is reached.
	/// </summary>
	public void SelectSellEquip(object param)
	{
		EquipListGridItem handle = (EquipListGridItem)param;

		//リストに含まれていなかったときの処理
		if (!m_selectedIcon.ContainsKey(handle))
		{
			//一杯なら処理しない
			if (m_count >= OokamiConst.CNT_SELECTED_ICONS)
			{
				return;
			}

			//セレクトアイコン生成
			var icon = (GameObject.Instantiate(m_prefabSelectedIcon) as GameObject);
			// The overlay is parented to the grid item with unit scale and zero offset, so it sits
			// exactly over that icon.
			icon.transform.parent = handle.gameObject.transform;
			icon.transform.localScale = Vector3.one;
			icon.transform.localPosition = Vector3.zero;
			m_selectedIcon.Add(handle, icon);
			m_selectedIconList.Add(icon);
			m_count++;
			m_value += ((UserAccessoryData)handle.GetParameter()).m_Mastar.sell_coin;
        }
		//リストに含まれていたときの処理
        else
        {
			//0のときは処理しない
			if (m_count <= 0)
			{
				return;
			}

			//削除処理
			var icon = m_selectedIcon[handle];
			m_selectedIcon.Remove(handle);
			m_selectedIconList.Remove(icon);
			Destroy(icon);
			m_count--;
			m_value -= ((UserAccessoryData)handle.GetParameter()).m_Mastar.sell_coin;
		}
		GrayOutSetEnable();
		UpdateValue();
	}

	/// <summary>
	/// At the cap, every unselected item with data is disabled. Below the cap, each one is enabled
	/// according to IsEnableIcon. Selected items and empty slots (null m_param) are never changed
	/// here.
	/// </summary>
	void GrayOutSetEnable()
	{
		//count最大か否かでアイコン全体をアクティブにするか決める
		if (m_count >= OokamiConst.CNT_SELECTED_ICONS)
		{
			//非アクティブにしてはいけないものを考慮しながら全て非アクティブに
			for(int i = 0;i<m_gridItems.Count;i++)
			{
				if(m_gridItems[i].m_param == null)
				{
					continue;
				}
				if (!m_selectedIcon.ContainsKey(m_gridItems[i]))
				{
					m_gridItems[i].SetEnableIcon(false);
				}
			}
		}
		else
		{
			//非アクティブにしてはいけないものを考慮しながら全てアクティブに
			for(int i = 0;i<m_gridItems.Count;i++)
			{
				if(m_gridItems[i].m_param == null)
				{
					continue;
				}
				if (!m_selectedIcon.ContainsKey(m_gridItems[i]))
				{
					m_gridItems[i].SetEnableIcon(IsEnableIcon(m_gridItems[i].m_param));
				}
			}
		}
	}

	/// <summary>
	/// An accessory can be selected only below the cap, when it is not equipped and when its
	/// Favorite value is 0.
	/// </summary>
	bool IsEnableIcon(UserAccessoryData acce)
	{
		if (m_count >= OokamiConst.CNT_SELECTED_ICONS)
		{
			return false;
		}

		if (acce.m_IsEquip)
		{
			return false;
		}

		return (acce.Favorite == 0) ? true : false;
	}

	public void GoToDetail(object param)
	{
		// Hands the accessory and this screen's number to the detail screen through transfer data,
		// so the detail screen can return here.
		var acce = (UserAccessoryData)((EquipListGridItem)param).GetParameter();
		SceneManager.Instance.SetTransferData("EquipDetail", acce);
		SceneManager.Instance.SetTransferData("ReturnBack",m_ScreenNo);
		ScreenTransitions(SceneManager.eScreenState.DepotCoreAccessoryDetailMenu);

		m_PhaseInitFlg = false;
	}

	public void UpdateValue()
	{
		UpdateSelectLabels();
	}
	
	private void UpdateSelectLabels()
	{
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.SelectNum], m_count.ToString());
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.SellPrice], m_value.ToString());
	}
	
	private void OnSuccessAccessorySell(NetworkAPI_Base api)
	{
		//売却成功時処理
		CallbackMaterialSellSuccessOk();

		//所持金更新
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
	}

	private void OnErrorAccessorySell(NetworkAPI_Base api)
	{
	}

	private void ShowConfirmDialog()
	{
		//インベントリ内のアクセサリ売却
		BaseDialog.stDialogEntity param = new BaseDialog.stDialogEntity();

		List<TradeInDialog.stTradeInItem> items = new List<TradeInDialog.stTradeInItem>();
		// Builds one trade-in entry per selected accessory, carrying its master data, its user
		// data and its sell_coin.
		foreach(var handles in m_selectedIcon.Keys)
		{
			TradeInDialog.stTradeInItem entity;
			entity = new TradeInDialog.stTradeInItem();
			var acce	= handles.GetParameter() as UserAccessoryData;
			entity.item 	= acce.m_Mastar;
			entity.usrItem	= acce;
			entity.cd 		= (int)OokamiConst.ePresentCd.Accessory;
			entity.coin 	= acce.m_Mastar.sell_coin;
			items.Add(entity);
		}
		
		param.title = TextGetter.Get ("DialogTitle_AccessorySell");
		// If any selected accessory has rarity 3 or more, the rarity-warning message format is
		// used instead. Both formats receive m_value.
		param.message = string.Format (TextGetter.Get(CheckRare()?"Format_TradeInEquipMessageWithinRare":"Format_TradeInEquipMessage"), m_value);

		param.exParam 	= items;
		param.btnFunc 	= CallbackAccessorySellConfirmOk;
		
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup (MenuManager.eDialogType.TradeIn, param);
	}

	private bool CheckRare()
	{
		foreach(var handles in m_selectedIcon.Keys)
		{
			var acce = handles.GetParameter() as UserAccessoryData;
			//レア度が3以上であればレアリティ心配ダイアログを生成
			if(acce.Rarity >= 3)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only button index 0 sends the sale. The method returns true for every index.
	/// </summary>
	private bool CallbackAccessorySellConfirmOk(int i)
	{
		//確認ダイアログ
		if(i == 0)
		{
			//API送信APIを発行する。
			var datalist = new List<string>();
			foreach(var handles in m_selectedIcon.Keys)
			{
				var acce = handles.GetParameter() as UserAccessoryData;
				datalist.Add(acce.m_UsrUserEquipId.ToString());
			}

			//売却データ作成
			string sellDataList = string.Join(",", datalist.ToArray());

			//アクセサリ売却
			var garden = new NetworkAPI_GardenSellAccessory();
			garden.Run(sellDataList, OnSuccessAccessorySell, OnErrorAccessorySell);
		}
		
		return true;
	}
	
	private string GetSellSucceessString()
	{
		// Passes m_value and its digit count to LeadingZeroToClearColor. For example, 350 passes a
		// length of 3.
		return string.Format (TextGetter.Get("Format_TradeInAccessorySellCompleate"),TradeInDialog.LeadingZeroToClearColor(m_value,m_value.ToString().Length));
	}
	
	/// <summary>
	/// After a successful sale, it shows the success popup with m_value before SellParamClear
	/// zeroes it. It then rebuilds the list without the setup animation and reapplies the current
	/// phase to the new grid items.
	/// </summary>
	private bool CallbackMaterialSellSuccessOk()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Sell);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane (TextGetter.Get ("Title_SucceessSellAccessory"), GetSellSucceessString(), null);
		
		//売却フェーズ用のパラメータをクリア
		SellParamClear();

		//表示を更新する
		m_creator.SetSetupAnim(false);
		this.CreateAccessoryList();
		this.UpdateValue();

		//現在のフェーズを再設定
		SettingPhase(m_CurrentPhase);

		return true;
	}

	private void CreateAccessoryList()
	{
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		List<UserAccessoryData> acceList = myData.UserEquipList;
		// Builds the grid from the player's UserEquipList, passing 5 and both tap handlers, then
		// lets ChkNoItems handle an empty list.
		CreateList<UserAccessoryData>(acceList, 5, SelectSellEquip, GoToDetail);
		ChkNoItems(m_creator);
	}

	private void SellParamClear()
	{
		// Destroy only destroys the GameObjects and does not change the dictionary, so iterating
		// Keys here does not conflict with the Clear that follows.
		foreach(var handles in m_selectedIcon.Keys)
		{
			GameObject.Destroy(m_selectedIcon[handles]);
		}
		m_selectedIcon.Clear();
		m_selectedIconList.Clear();
		
		m_count = 0;
		m_value = 0;

		// Re-reads the grid items from the creator right away, unlike InitIcons, so a list rebuilt
		// by CreateAccessoryList is picked up at once.
		var items = m_creator.GetListItems();
		m_gridItems.Clear();
		foreach(var item in items)
		{
			var icons = ((GridListItemContainer)item).GetItems();
			foreach(var icon in icons)
			{
				m_gridItems.Add(icon as EquipListGridItem);
			}
		}
	}

	public void TutorialAccessoryEquipmentPossible()
	{
		// Does nothing until the first tutorial object reports isTap.
		if(!m_TutorialObj1.isTap)
		{
			return;
		}

		m_TutorialObj1.OnClickTutorial();
		
		MyUserData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		UserAccessoryData currentAccessory = data.GetCurrentUserEquip();
		
		List<EquipListGridItem> items = m_gridItems;
		List<int> NotSelectableList = new List<int>();
		for(int i=0;i<items.Count;i++)
		{
			UserAccessoryData param = items[i].m_param;
			if(param != null)
			{
				m_TutorialSelectableList.Add(items[i]);
				MasterAccessory.MasterAccessoryData accessory = param.m_Mastar;
				// An accessory cannot be picked in the tutorial when the player's level is below
				// its equip_possible_lv or when it is the accessory currently equipped.
				if(data.Level < accessory.equip_possible_lv ||
				   currentAccessory.m_UsrUserEquipId == param.m_UsrUserEquipId)
				{
					NotSelectableList.Add(i);
				}
			}
		}

		// Walks backward so that each RemoveAt does not shift indices still to be checked.
		for(int i = m_TutorialSelectableList.Count - 1;i >= 0;i--)
		{
			for(int j = 0;j < NotSelectableList.Count;j++)
			{
				if(i == NotSelectableList[j])
				{
					m_TutorialSelectableList.RemoveAt(i);
					break;
				}
			}
		}

		if(m_TutorialSelectableList.Count != 0)
		{
			//チュートリアルオブジェクトの入れ替え
			m_TutorialSelectableList[0].GetTutorialObj.transform.parent = m_TutorialSpriteRoot;
			//チュートリアルオブジェクトの表示（先頭にあるもの）
			m_TutorialSelectableList[0].GetTutorialObj.SetActive(true);
			//タップイベント設定
			BoxCollider collider = m_TutorialSelectableList[0].GetTutorialObj.transform.GetComponentInChildren<BoxCollider>();

			UIEventListener.Get(collider.gameObject).onClick += TutorialOnTapItem;
		}
	}

	public void TutorialOnTapItem(GameObject go)
	{
		// Sets the "IsNext" transfer value before tapping the first selectable item.
		SceneManager.Instance.SetTransferData("IsNext",1);

		if(m_TutorialSelectableList.Count != 0)
		{
			m_TutorialSelectableList[0].OnTapItem();
		}
	}

	#endregion

}
