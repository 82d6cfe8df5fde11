/*
 * Runs the accessory selling screen. CreateAccessoryList fills a grid from the player's equip
 * list, and a tap on an item toggles it into a selection. The selection is held as a marker icon
 * per item, a count capped at OokamiConst.CNT_SELECTED_ICONS and a running coin total. OnClickSell
 * opens a trade-in confirmation, and its OK sends the selected user equip ids to the sell API. On
 * success the selection is cleared and the list is rebuilt. OnEnable resets everything except when
 * returning from the accessory detail screen, where the selection is kept.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 生産　アクセサリー売却
/// </summary>
public class GardenAccessorySellListMenu : OokamiBaseMenu
{
	private enum eLabelKind {
		ScreenTitle,
		SelectNum,
		SelectMax,
		SellPrice,
		HaveNum,
		HaveMax,
		ButtonClear,
		ButtonSell,
		NoItemMessage,
	}

	[SerializeField]
	private UIButton m_BtnClear;

	[SerializeField]
	private UIButton m_BtnSell;

	[SerializeField]
	private GameObject m_MenuFooter;

	[SerializeField]
	private GameObject m_prefabSelectedIcon;

	[SerializeField]
	private IconBadge m_NoItemMessage;		// 所持やクエストが無いとき

	/// <summary>
	/// Maps each selected grid item to its marker icon. Its keys are the single source for the
	/// confirmation dialog, the rarity check and the id list sent to the server.
	/// </summary>
	private Dictionary<EquipListGridItem,GameObject> m_selectedIcon = new Dictionary<EquipListGridItem, GameObject>();
	/// <summary>
	/// Holds the same icon objects as m_selectedIcon's values, in selection order. It is kept in
	/// step on every add, remove and clear.
	/// </summary>
	private List<GameObject> m_selectedIconList = new List<GameObject>();

	/// <summary>
	/// Number of selected accessories. It always equals m_selectedIcon.Count.
	/// </summary>
	private int m_count;	// 売却したいアクセサリ
	/// <summary>
	/// Sum of sell_coin over the selected items. For example, picking items worth 100 and 250 gives
	/// 350, and deselecting the first leaves 250.
	/// </summary>
	private int m_value;	// 売却額

	void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.GardenAccessorySellListMenu );
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GardenAccessoryDetailMenu );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GardenMenu );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GardenWarehouseMenu );

		Vector4 vDispArea = SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea( this.m_PrefabAnchor );
		Vector3 vPos = m_MenuFooter.transform.localPosition;
		// Pins the footer to the w component of the display area for this anchor.
		vPos.y = vDispArea.w;
		m_MenuFooter.transform.localPosition = vPos;
	}

	void OnEnable()
	{
		base.OnEnable();

		SetupTitleBar( new TitleBarPrefab.OnClickCallback( OnClickReturn ) );

		// 素材詳細、アクセサリー詳細から帰って来たときは、右上にアイテムがあったり、アクセサリーの詳細からもどって来たときは、うまく何かが再設定できない時があるが、原因が見つからなかったので、とりあえず何もしない　
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GardenAccessoryDetailMenu )
		{
			// GoToDetail registers this screen as the return target. Returning early here keeps
			// the current selection and list intact instead of rebuilding them.
			return;
		}

		// 選択数の固定文言
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.SelectMax], OokamiConst.CNT_SELECTED_ICONS.ToString(), UtilColor.White);

		// 選択数、価格、	所有数の更新
		UpdateSelectLabels();

		// リスト描画
		m_creator.resetEnabled = true;
		// Prepares the scroll list for a fresh build with setup animation before
		// CreateAccessoryList repopulates it.
		m_creator.ResetPos ();
		m_creator.SetSetupAnim (true, true);
		m_creator.SetPageProcEnabled(true);

		// 状態を初期化
		SellParamClear();

		UpdateSelectLabels();

		// アクセサリー一覧作成
		CreateAccessoryList();
	}

	void Start()
	{
		this.BaseMenuStart();

		// ラベルの設定
		OokamiUtil.SetLabelL( m_Labels[(int)eLabelKind.NoItemMessage],	TextGetter.Get( "GardenAccessorySellListMenu_NoItemMessage" ), UtilColor.White );
		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.ButtonClear],	TextGetter.Get( "Button_Clear" ), UtilColor.White );
		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.ButtonSell],	TextGetter.Get( "Button_Sell" ), UtilColor.White );

		// IconBadgeラベルの設定
		m_NoItemMessage.SetText( m_Labels[(int)eLabelKind.NoItemMessage].text, true );

		// ボタンの設定
		m_BtnClear.SetEnable( m_Labels[(int)eLabelKind.ButtonClear], true, UtilColor.GreenOutLine );
		m_BtnSell.SetEnable( m_Labels[(int)eLabelKind.ButtonSell], true, UtilColor.GreenOutLine );

		// The callback runs once the scroll list has finished initialising.
		m_creator.SetInitFinishCallback( this.ScrollListInitCallback );
	}

	void Update()
	{
		CheckSelfDelete();
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// スクロールリストの初期化コールバック
	/// </summary>
	private void ScrollListInitCallback()
	{
		// Adds 80 units to the last container panel height.
		AddLastContainerPanelHeight( 80 );
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenAccessorySellListMenu_Title");
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		this.ScreenTransitions(SceneManager.eScreenState.GardenWarehouseMenu, true);
	}

	public void OnClickSell()
	{
		OokamiSoundManager.PlaySeOk();

		// With nothing selected, a one-button popup is shown and no dialog or request is made.
		if( m_count == 0 )
		{
			MenuManager.Instance.ShowPopupOneBtnPlane( "Title","Nothing Selected Equip!!" );
			return;
		}

		ShowConfirmDialog();
	}

	public void OnClickClear()
	{
		OokamiSoundManager.PlaySeCancel();

		// 状態を初期化
		SellParamClear();

		UpdateValue();
	}
		
	public override void PreviousInit()
	{
		int nHeight = SceneManager.Instance.m_CurrentScene.GetFooter ().GetHeight ();
		// Shrinks the list by the footer height and extends it by that height plus 95.
		m_creator.AutoResize ( -nHeight, nHeight + 95 );
	}

	public void SelectSellEquip( object param )
	{
		EquipListGridItem item = (EquipListGridItem)param;
		// An unselected item is added, and an already selected one is removed, so a second tap
		// undoes the first.
		if( !m_selectedIcon.ContainsKey( item ) )
		{
			// Once the cap is reached, further new selections are silently ignored, while
			// deselection still works.
			if( m_count >= OokamiConst.CNT_SELECTED_ICONS )
			{
				return;
			}
				
			GameObject obj = Instantiate( m_prefabSelectedIcon ) as GameObject;
			// The marker is parented to the grid item at zero offset and unit scale, so it sits on
			// and moves with that item.
			obj.transform.parent = item.gameObject.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;

			m_selectedIcon.Add( item, obj );
			m_selectedIconList.Add( obj );
			m_count ++;
			// The item's parameter must be a UserAccessoryData, because the cast throws otherwise.
			m_value += ( (UserAccessoryData)item.GetParameter() ).m_Mastar.sell_coin;
		}
		else
		{
			if( m_count <= 0 )
			{
				return;
			}

			GameObject obj = (GameObject)m_selectedIcon[ item ];
			m_selectedIcon.Remove( item );
			m_selectedIconList.Remove( obj );
			// Destroying the marker here matches the Instantiate above, so no icon outlives its
			// selection.
			Destroy( obj );

			m_count --;
			m_value -= ( (UserAccessoryData)item.GetParameter() ).m_Mastar.sell_coin;
		}

		UpdateValue();
	}

	// 詳細ページに遷移
	public void GoToDetail( object param )
	{
		// Stores the accessory and this screen number as transfer data so the detail screen can
		// show it and come back here.
		UserAccessoryData data = (UserAccessoryData)((EquipListGridItem)param).GetParameter();

		// 遷移に必要なパラメーターを登録
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("EquipDetail", data);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", (int)m_ScreenNo);

		ScreenTransitions(SceneManager.eScreenState.GardenAccessoryDetailMenu, true );
	}

	public void UpdateValue()
	{
		UpdateSelectLabels();
	}

	#region ラベル処理

	private void UpdateSelectLabels()
	{
		//選択数
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.SelectNum],	m_count.ToString(), UtilColor.White );

		//売却価格
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.SellPrice],	m_value.ToString(), UtilColor.White );
	}
	#endregion ラベル処理

	private void OnSuccessAccessorySell( NetworkAPI_Base api )
	{
		// A successful sale goes straight to the completion handling without any extra popup.
		CallbackMaterialSellSuccessOk ();
	}
	private void OnErrorAccessorySell( NetworkAPI_Base api )
	{
	}

	#region 売却確定ポップアップ
	/// <summary>
	/// 売却確定ポップアップ
	/// </summary>
	private void ShowConfirmDialog()
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();

		List<TradeInDialog.stTradeInItem> itemList = new List<TradeInDialog.stTradeInItem>();

		// Builds one trade-in row per selected accessory, giving its master data, the accessory
		// present code and its sell price.
		foreach( EquipListGridItem item in m_selectedIcon.Keys )
		{
			TradeInDialog.stTradeInItem addItem = new TradeInDialog.stTradeInItem();
			UserAccessoryData accessoryData = item.GetParameter() as UserAccessoryData;

			addItem.item = accessoryData.m_Mastar;
			addItem.cd = (int)OokamiConst.ePresentCd.Accessory;
			addItem.coin = accessoryData.m_Mastar.sell_coin;

			itemList.Add( addItem );
		}

		// Dialog情報設定
		entity.title = TextGetter.Get("DialogTitle_AccessorySell");
		// If any selected accessory is rare, a different message format is used. Both formats
		// receive the total coin value.
		entity.message = string.Format(TextGetter.Get( CheckRare() ? "Format_TradeInEquipMessageWithinRare" : "Format_TradeInEquipMessage"), m_value);
		entity.exParam = itemList;
		entity.btnFunc = CallbackAccessorySellConfirmOk;

		MenuManager.Instance.ShowPopup( MenuManager.eDialogType.TradeIn, entity, 0, 0, BaseDialog.eTextAnchor.Center );
	}

	private bool CheckRare( )
	{
		foreach( EquipListGridItem item in m_selectedIcon.Keys )
		{
			UserAccessoryData accessoryData = item.GetParameter() as UserAccessoryData;
			// Rarity 3 or higher counts as rare, and the first match ends the scan.
			if( accessoryData.Rarity >= 3 )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// アクセサリー売却 消耗数確定ポップアップOKボタン通知
	/// </summary>
	private bool CallbackAccessorySellConfirmOk(int index)
	{
		// Only button index 0 sends the sale. Every button returns true.
		if (0 == index)
		{
			// UserアクセサリーID一覧取得
			List<string> ids = new List<string> ();
			foreach( EquipListGridItem param in m_selectedIcon.Keys )
			{
				ids.Add(((UserAccessoryData)param.GetParameter()).m_UsrUserEquipId.ToString());
			}

			// リクエストパラメーター変換
			string userAccessoryIdArray = string.Join (",", ids.ToArray ());
		
			// 売却設定
			NetworkAPI_GardenSellAccessory ev = new NetworkAPI_GardenSellAccessory ();
			ev.Run (	userAccessoryIdArray,
				OnSuccessAccessorySell,
				OnErrorAccessorySell
			);
		}
		return true;
	}
	#endregion 売却確定ポップアップ

	#region 売却完了ポップアップ
	/// <summary>
	/// 売却成功ポップアップOKボタン通知
	/// </summary>
	private bool CallbackMaterialSellSuccessOk()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Sell);

		// 状態を初期化
		SellParamClear();

		// Rebuilds without the first setup animation flag, unlike the animated build in OnEnable.
		m_creator.SetSetupAnim (false, true);

		// 再設定
		CreateAccessoryList();

		UpdateValue();

		return true;
	}
	#endregion 売却完了ポップアップ

	#region アクセサリー一覧作成

	/// <summary>
	/// アクセサリー一覧作成.
	/// </summary>
	private void CreateAccessoryList()
	{
		// 現在のアクセサリー一覧取得
		List<UserAccessoryData> acsList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserEquipList;

		// アクセサリー一覧設定 
		CreateList<UserAccessoryData>( acsList, 5, SelectSellEquip, GoToDetail );

		//非表示
		ChkNoItems( m_creator );
	}
	#endregion アクセサリー一覧作成

	/// <summary>
	/// 売却リスト状態クリア
	/// </summary>
	private void SellParamClear()
	{
		// Markers are destroyed before the dictionary is cleared, since afterwards nothing would
		// reference them.
		foreach( EquipListGridItem key in m_selectedIcon.Keys )
		{
			Destroy( m_selectedIcon[ key ] );
		}
		m_selectedIcon.Clear();
		m_selectedIconList.Clear();

		m_count = 0;
		m_value = 0;
	}
}
