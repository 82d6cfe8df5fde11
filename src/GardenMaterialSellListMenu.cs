/// <summary>
/// Shows the player's owned materials as a grid with one cell per owned unit, lets the player
/// toggle cells into a sell selection capped at OokamiConst.CNT_SELECTED_ICONS, and sells that
/// selection through a confirm dialog and a network call. The selection lives in m_selectedIcon
/// (grid cell to badge object), m_count and m_value. SelectSellMaterial changes these together, and
/// SellParamClear resets them together. UpdateSelectLabels then writes the owned, capacity,
/// selected and price figures into the labels. After a successful sale the selection is cleared and
/// the grid is rebuilt from the player's current data.
/// </summary>
public class GardenMaterialSellListMenu : OokamiBaseMenu
{
	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GardenMaterialSellListMenu);
		// Registers this screen and three further screen numbers for preloading.
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add(4211);
		m_PreLoadList.Add(4200);
		m_PreLoadList.Add(4203);
		// Moves the footer to the y given by the w component of the display area computed for
		// m_PrefabAnchor, so its height follows that area rather than the prefab layout.
		UnityEngine.Vector4 dispArea = SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea(m_PrefabAnchor);
		UnityEngine.Vector3 footerPos = m_MenuFooter.transform.localPosition;
		footerPos.y = dispArea.w;
		m_MenuFooter.transform.localPosition = footerPos;
	}
	private void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(new TitleBarPrefab.OnClickCallback(OnClickReturn), null, 0f);
		// When m_OldScreenNo is 4211, everything below is skipped, so the earlier selection,
		// badges, scroll position and grid stay as they were.
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == 4211)
		{
			return;
		}
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.SelectMax], OokamiConst.CNT_SELECTED_ICONS.ToString(), UtilColor.White);
		// Clears before UpdateSelectLabels so the selected count and price labels show 0.
		SellParamClear();
		UpdateSelectLabels();
		// Resets the scroll position and setup animation before CreateMaterialOnesList rebuilds
		// the grid.
		m_creator.resetEnabled = true;
		m_creator.ResetPos();
		m_creator.SetSetupAnim(true, true);
		CreateMaterialOnesList();
	}
	private void Start()
	{
		BaseMenuStart();
		OokamiUtil.SetLabelL(m_Labels[(int)eLabelKind.NoItemMessage], TextGetter.Get("GardenMaterialSellListMenu_NoItemMessage"), UtilColor.White);
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.ButtonClear], TextGetter.Get("Button_Clear"), UtilColor.White);
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.ButtonSell], TextGetter.Get("Button_Sell"), UtilColor.White);
		m_NoItemMessage.SetText(m_Labels[(int)eLabelKind.NoItemMessage].text, true);
		ClassExtension.SetEnable(m_BtnClear, m_Labels[(int)eLabelKind.ButtonClear], true, UtilColor.GreenOutLine, false);
		ClassExtension.SetEnable(m_BtnSell, m_Labels[(int)eLabelKind.ButtonSell], true, UtilColor.GreenOutLine, false);
		// Once the scroll list finishes initializing, ScrollListInitCallback extends the last
		// container panel.
		m_creator.SetInitFinishCallback(new System.Action(ScrollListInitCallback));
	}
	private void Update()
	{
		CheckSelfDelete();
	}
	private void OnDisable()
	{
	}
	/// <summary>
	/// Clear button; its label and enabled look are set in Start.
	/// </summary>
	[UnityEngine.SerializeField]
	//! uGUI
	/// <summary>
	/// 削除ボタン.
	/// </summary>
	private UIButton m_BtnClear = null;
	[UnityEngine.SerializeField]
	/// <summary>
	/// 売却ボタン.
	/// </summary>
	private UIButton m_BtnSell = null;
	[UnityEngine.SerializeField]
	/// <summary>
	/// フッター .
	/// </summary>
	private UnityEngine.GameObject m_MenuFooter = null;
	/// <summary>
	/// ラベル種別.
	/// </summary>
	private enum eLabelKind
	{
		/// <summary>
		/// 画面タイトル.
		/// </summary>
		ScreenTitle = 0,
		/// <summary>
		/// 選択中数.
		/// </summary>
		SelectNum,
		/// <summary>
		/// 選択最大数.
		/// </summary>
		SelectMax,
		/// <summary>
		/// 売却価格.
		/// </summary>
		SellPrice,
		/// <summary>
		/// 所持数.
		/// </summary>
		HaveNum,
		/// <summary>
		/// 所持最大数.
		/// </summary>
		HaveMax,
		/// <summary>
		/// 削除ボタン.
		/// </summary>
		ButtonClear,
		/// <summary>
		/// 売却ボタン.
		/// </summary>
		ButtonSell,
		/// <summary>
		/// 所持アイテム無しメッセージ.
		/// </summary>
		NoItemMessage,
	}
	/// <summary>
	/// Cloned once per selected cell and parented under that cell as its selection badge.
	/// </summary>
	[UnityEngine.SerializeField]
	/// <summary>
	/// 選択されたアイコンのプレハブ.
	/// </summary>
	private UnityEngine.GameObject m_prefabSelectedIcon = null;
	/// <summary>
	/// Receives the no-item text in Start; ChkNoItems handles it after each grid build.
	/// </summary>
	[UnityEngine.SerializeField]
	/// <summary>
	/// 所持アイテム無しメッセージ.
	/// </summary>
	private IconBadge m_NoItemMessage = null;
	/// <summary>
	/// 選択マテリアル数.
	/// </summary>
	private int m_count = 0;
	/// <summary>
	/// 選択マテリアル金額.
	/// </summary>
	private int m_value = 0;
	/// <summary>
	/// 選択IDリスト.
	/// </summary>
	private System.Collections.Generic.Dictionary<MaterialListGridItem, UnityEngine.GameObject> m_selectedIcon = new System.Collections.Generic.Dictionary<MaterialListGridItem, UnityEngine.GameObject>();
	/// <summary>
	/// 選択アイコン情報 Listでの散乱削除防止用.
	/// </summary>
	private System.Collections.Generic.List<UnityEngine.GameObject> m_selectedIconList = new System.Collections.Generic.List<UnityEngine.GameObject>();
	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenMaterialSellListMenu_Title");
	}
	/// <summary>
	/// 一つ前の画面へ戻るボタンを押した時の処理.
	/// </summary>
	public void OnClickReturn()
	{
		// Plays the cancel sound and returns to GardenWarehouseMenu, leaving the selection
		// untouched.
		OokamiSoundManager.PlaySeCancel(0f);
		ScreenTransitions(SceneManager.eScreenState.GardenWarehouseMenu, true, false);
	}
	/// <summary>
	/// 売却ボタンを押した時の処理.
	/// </summary>
	public void OnClickSell()
	{
		OokamiSoundManager.PlaySeOk(0f);
		// With nothing selected, a one-button popup is shown and no confirm dialog opens.
		if (m_count == 0)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("Title", "Nothing Selected Material!!", null, null, BaseDialog.eTextAnchor.Center, false);
			return;
		}
		ShowConfirmDialog();
	}
	/// <summary>
	/// クリアボタンを押した時の処理.
	/// </summary>
	public void OnClickClear()
	{
		OokamiSoundManager.PlaySeCancel(0f);
		// Destroys all badges and zeroes the count and price, then refreshes the labels.
		SellParamClear();
		UpdateValue();
	}
	/// <summary>
	/// エクステンドボタンを押した時の処理.
	/// </summary>
	public void OnClickExtend()
	{
		OokamiSoundManager.PlaySeOk(0f);
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		string costMessage = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
		// The message is built from the player's cost message and the current material capacity
		// from GetMaterialMax.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			TextGetter.Get("PopupTitle_ExpandMaterial"),
			string.Format(TextGetter.Get("PopupMessage_ExpandMaterial"), costMessage, myData.GetMaterialMax()),
			new System.Func<bool>(() =>
			{
				// If IsConsumeOrbAndMoon is false, the moon shop popup opens and no extend request
				// is sent. Both branches return true.
				if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon())
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
					return true;
				}
				SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserMaterial(new System.Action(ExtendCallback));
				return true;
			}),
			BaseDialog.eTextAnchor.Center);
	}
	private void ExtendCallback()
	{
		// Refreshes the labels so HaveMax shows the capacity after extension.
		UpdateSelectLabels();
	}
	public override void PreviousInit()
	{
		int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// Sizes the list from the footer height. For example, a footer 100 high gives arguments
		// -100 and 245.
		m_creator.AutoResize(-footerHeight, footerHeight + 145);
	}
	/// <summary>
	/// 売却マテリアルの選択.
	/// </summary>
	/// <param name="param">選択されたマテリアルのユーザーデータ.</param>
	public void SelectSellMaterial(object param)
	{
		// param must be a MaterialListGridItem; any other type throws on this cast.
		MaterialListGridItem item = (MaterialListGridItem)param;
		// A tap toggles the cell: an unselected cell is added and a selected one is removed.
		if (!m_selectedIcon.ContainsKey(item))
		{
			// At the cap, further taps on unselected cells do nothing.
			if (m_count >= OokamiConst.CNT_SELECTED_ICONS)
			{
				return;
			}
			UnityEngine.GameObject icon = UnityEngine.Object.Instantiate(m_prefabSelectedIcon) as UnityEngine.GameObject;
			// The badge becomes a child of the cell at unit scale and zero offset, so it moves
			// with the cell while scrolling.
			icon.transform.parent = item.gameObject.transform;
			icon.transform.localScale = UnityEngine.Vector3.one;
			icon.transform.localPosition = UnityEngine.Vector3.zero;
			IconBadge badge = icon.GetComponent<IconBadge>();
			if (badge != null)
			{
				badge.SetDepth(5);
			}
			m_selectedIcon.Add(item, icon);
			m_selectedIconList.Add(icon);
			m_count++;
			// Adds this material's sell_coin to the price. For example, selecting two cells worth
			// 30 each gives 60, and deselecting one brings it back to 30.
			m_value += ((UserMaterialData)item.GetParameter()).m_Mastar.sell_coin;
		}
		else
		{
			// Guards the count from going below zero.
			if (m_count <= 0)
			{
				return;
			}
			// The badge is looked up before its dictionary entry is removed, so it can still be
			// destroyed.
			UnityEngine.GameObject icon = m_selectedIcon[item];
			m_selectedIcon.Remove(item);
			m_selectedIconList.Remove(icon);
			UnityEngine.Object.Destroy(icon);
			m_count--;
			m_value -= ((UserMaterialData)item.GetParameter()).m_Mastar.sell_coin;
		}
		UpdateValue();
	}
	/// <summary>
	/// 詳細画面への遷移.
	/// </summary>
	/// <param name="param">選択されたマテリアルのユーザーデータ.</param>
	public void GoToDetail(object param)
	{
		// The as cast passes null when the cell's parameter is not a UserMaterialData.
		OnTransitionsMaterialDetail(((MaterialListGridItem)param).GetParameter() as UserMaterialData);
	}
	/// <summary>
	/// 情報更新.
	/// </summary>
	public void UpdateValue()
	{
		UpdateSelectLabels();
	}
	private void UpdateSelectLabels()
	{
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		System.Collections.Generic.List<UserMaterialData> materialList = myData.UserMaterialList;
		System.Collections.Generic.List<UserMaterialData> ownedList = new System.Collections.Generic.List<UserMaterialData>();
		// Each material is added once per owned unit, so HaveNum is the sum of
		// m_UserMaterialCount. Counts of 3 and 2 give 5.
		foreach (UserMaterialData material in materialList)
		{
			for (int i = 0; i < material.m_UserMaterialCount; i++)
			{
				ownedList.Add(material);
			}
		}
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.HaveNum], ownedList.Count.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.HaveMax], myData.GetMaterialMax().ToString(), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.SelectNum], m_count.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.SellPrice], m_value.ToString(), UtilColor.White);
	}
	/// <summary>
	/// API マテリアル売却成功時のコールバック.
	/// </summary>
	/// <param name="api">通信情報用インスタンス.</param>
	private void OnSuccessMaterialSell(NetworkAPI_Base api)
	{
		CallbackMaterialSellSuccessOk();
	}
	/// <summary>
	/// API マテリアル売却失敗時のコールバック.
	/// </summary>
	/// <param name="api">通信情報用インスタンス.</param>
	private void OnErrorMaterialSell(NetworkAPI_Base api)
	{
	}
	/// <summary>
	/// 確認ダイアログの表示.
	/// </summary>
	private void ShowConfirmDialog()
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		System.Collections.Generic.List<TradeInDialog.stTradeInItem> tradeInItems = new System.Collections.Generic.List<TradeInDialog.stTradeInItem>();
		// Builds one trade-in entry per selected cell, each priced at its sell_coin. A material
		// selected in two cells therefore appears twice.
		foreach (MaterialListGridItem item in m_selectedIcon.Keys)
		{
			TradeInDialog.stTradeInItem tradeInItem = new TradeInDialog.stTradeInItem();
			UserMaterialData material = item.GetParameter() as UserMaterialData;
			tradeInItem.item = material.m_Mastar;
			tradeInItem.usrItem = material;
			tradeInItem.cd = (int)OokamiConst.ePresentCd.Material;
			tradeInItem.coin = material.m_Mastar.sell_coin;
			tradeInItems.Add(tradeInItem);
		}
		entity.exParam = tradeInItems;
		// The dialog's buttons call CallbackMaterialSellConfirmOk with the pressed index.
		entity.btnFunc = new DialogCallback(CallbackMaterialSellConfirmOk);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TradeIn, entity, 0f, 0f, BaseDialog.eTextAnchor.Center, 0);
	}
	private bool CheckRare()
	{
		// Returns true as soon as any selected material has Rarity 3 or higher.
		foreach (MaterialListGridItem item in m_selectedIcon.Keys)
		{
			if (((UserMaterialData)item.GetParameter()).Rarity >= 3)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// マテリアル売却確認Dialogコールバック関数.
	/// ok押したら、売却通信開始.
	/// cancel押したら、secondDialog閉じる.
	/// </summary>
	/// <param name="i">0:ok 1:ng.</param>
	/// <returns>true : Dialog閉じる false : Dialog閉じない.</returns>
	private bool CallbackMaterialSellConfirmOk(int i)
	{
		if (i == 0)
		{
			System.Collections.Generic.List<string> idList = new System.Collections.Generic.List<string>();
			// Collects one mst_id per selected cell, in dictionary key order, so duplicates
			// repeat. For example, two units of id 12 and one of id 40 give "12,12,40".
			foreach (MaterialListGridItem item in m_selectedIcon.Keys)
			{
				idList.Add(((UserMaterialData)item.GetParameter()).m_Mastar.mst_id.ToString());
			}
			string ids = string.Join(",", idList.ToArray());
			NetworkAPI_MaterialSell api = new NetworkAPI_MaterialSell();
			// On success, OnSuccessMaterialSell runs the post-sale refresh.
			api.Run(ids, new System.Action<NetworkAPI_Base>(OnSuccessMaterialSell), new System.Action<NetworkAPI_Base>(OnErrorMaterialSell));
		}
		// Returns true for both buttons, so the dialog closes either way.
		return true;
	}
	/// <summary>
	/// マテリアル売却完了ダイアログのコールバック.
	/// </summary>
	/// <returns>true : Dialog閉じる false : Dialog閉じない.</returns>
	private bool CallbackMaterialSellSuccessOk()
	{
		OokamiSoundManager.PlaySe(eSeId.MyPage_Sell, 0f, 0f, false);
		// Badges are destroyed and the counters zeroed before the grid is rebuilt from the
		// player's updated material list. SetSetupAnim gets false as its first argument here,
		// where OnEnable passes true.
		SellParamClear();
		m_creator.SetSetupAnim(false, true);
		CreateMaterialOnesList();
		UpdateValue();
		return true;
	}
	/// <summary>
	/// マテリアル一覧生成.
	/// </summary>
	private void CreateMaterialOnesList()
	{
		System.Collections.Generic.List<UserMaterialData> materialList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserMaterialList;
		System.Collections.Generic.List<UserMaterialData> onesList = new System.Collections.Generic.List<UserMaterialData>();
		foreach (UserMaterialData material in materialList)
		{
			// Expands each material into one entry per owned unit, so every unit gets its own cell
			// with SelectSellMaterial and GoToDetail as its callbacks.
			for (int i = 0; i < material.m_UserMaterialCount; i++)
			{
				onesList.Add(material);
			}
		}
		this.CreateList<UserMaterialData>(onesList, 5, new System.Action<object>(SelectSellMaterial), new System.Action<object>(GoToDetail));
		// Checks whether the rebuilt grid is empty.
		ChkNoItems(m_creator, null);
	}
	/// <summary>
	/// 売却時のパラメータクリア.
	/// </summary>
	private void SellParamClear()
	{
		// Badges are destroyed while the keys are still present. Clearing first would leave them
		// orphaned under their cells.
		foreach (MaterialListGridItem item in m_selectedIcon.Keys)
		{
			UnityEngine.Object.Destroy(m_selectedIcon[item]);
		}
		m_selectedIcon.Clear();
		m_selectedIconList.Clear();
		m_count = 0;
		m_value = 0;
	}
	private void ScrollListInitCallback()
	{
		// Extends the last container panel by 90 after the list finishes initializing.
		AddLastContainerPanelHeight(90, false);
	}
}
