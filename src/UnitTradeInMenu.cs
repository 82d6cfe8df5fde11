/*
 * Lists the player's units and, in sell mode, lets them pick up to OokamiConst.CNT_SELECTED_ICONS
 * units to trade in. Each pick puts a marker object on its grid item and updates a count, a coin
 * total and a princess coin total; UpdateValue shows these and then re-greys the icons.
 * OnClickTradeIn opens a confirmation dialog listing the picks. Confirming sends the user unit ids
 * to the sell API, and on success the units are removed from the player data and the list and
 * selection are rebuilt. m_isReset decides whether the selection survives leaving the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitTradeInMenu : UnitListMenu
{
	[SerializeField]
	private GameObject m_prefabSelectedIcon = null;
	[SerializeField]
	private UILabel m_lblCoin = null;
	[SerializeField]
	private UILabel m_lblPCoin = null;
	[SerializeField]
	private UILabel m_lblCount = null;
	[SerializeField]
	private UILabel m_lblSelectCount = null;
	
	[SerializeField]
	private GameObject m_ButtomLayout = null;
	[SerializeField]
	private GameObject m_ListLayout = null;
	[SerializeField]
	private GameObject m_SellLayout = null;
	
	/// <summary>
	/// Set to true only by the return button, after which ScreenIn and CompleteScreenOutHandler
	/// clear the selection. Going to the detail screen or trading in sets it to false, so the picks
	/// are kept.
	/// </summary>
	private bool m_isReset = false;

	/// <summary>
	/// The count and both totals are changed together with m_selectedIcon on every add and remove.
	/// m_value sums sell_coin times level, and m_pValue sums sell_princess_coin.
	/// </summary>
	private int m_count = 0;
	private int m_value = 0;
	private int m_pValue = 0;
	
	[SerializeField]
	UIButton m_BtnClear = null;
	[SerializeField]
	UIButton m_BtnSell = null;
	[SerializeField]
	UIButton m_BtnGoToSell = null;

	/// <summary>
	/// A flat list of every grid item, rebuilt by InitIcon whenever the list containers are
	/// created.
	/// </summary>
	private List<UnitListGridItem> m_gridItems = new List<UnitListGridItem>();
	/// <summary>
	/// User unit ids of the picks, used by OnSortSelectItems to pick the same units again after a
	/// sort moves them to other grid items.
	/// </summary>
	private List<int> m_idList = new List<int>();
	private Dictionary<UnitListGridItem,GameObject> m_selectedIcon = new Dictionary<UnitListGridItem, GameObject>();

	private enum eCoreListMode
	{
		LISTMODE,/* 一覧                  */
		SellMODE,/* 選択          */
	};

	private eCoreListMode mode;
	/// <summary>
	/// Setting this shows the matching layout and rebuilds the title bar, whose text depends on the
	/// mode. Writing the mode field directly skips both steps.
	/// </summary>
	private eCoreListMode m_mode
	{
		get{ return mode; }
		set { mode = value; 
			m_ListLayout.SetActive( mode == eCoreListMode.LISTMODE );
			m_SellLayout.SetActive( mode == eCoreListMode.SellMODE );
			SetupTitleBar( OnClickReturn, OnClickSort, 0f);
		}
	}

	/// <summary>
	/// These values index m_Labels, so their order must match the order of those labels.
	/// </summary>
	private enum eLabelKind{
		BtnClear,
		BtnSell,
		BtnGoToSell,
	}


	void Awake()
	{
		SetInfoMySelf();
		SetPreLoad();
		SetTapAction();
		
		// A stored "ReturnBack2" screen is used as the return target; without one, the return
		// target is the unit menu.
		object obj = (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "ReturnBack2" ));
		
		if( obj != null ){
			m_returnState = (SceneManager.eScreenState)(int)obj;
		} else {
			m_returnState = SceneManager.eScreenState.UnitMenu;
		}

		m_ButtomLayout.transform.localPosition = new Vector3(0.0f, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w));
	}

	void Start()
	{
		m_creator.SetInitFinishCallback( ScrollListInitCallback );
		
		OokamiUtil.SetLabelM( m_Labels[ (int)eLabelKind.BtnClear ], TextGetter.Get( "Cansel" ), UtilColor.White );
		OokamiUtil.SetLabelM( m_Labels[ (int)eLabelKind.BtnSell ], TextGetter.Get( "BtnName_TradeIn" ), UtilColor.White );
		OokamiUtil.SetLabelM( m_Labels[ (int)eLabelKind.BtnGoToSell ], TextGetter.Get( "PopupTitle_TradeInUnit" ), UtilColor.White );

		m_BtnClear.SetEnable(m_Labels[ (int)eLabelKind.BtnClear ], true, UtilColor.GreenOutLine);
		m_BtnSell.SetEnable(m_Labels[ (int)eLabelKind.BtnSell ], true, UtilColor.RedOutLine);
		m_BtnGoToSell.SetEnable(m_Labels[ (int)eLabelKind.BtnGoToSell ], true, UtilColor.RedOutLine);

		// Index 2 is the BtnGoToSell label.
		m_Labels[2].fontSize = 20;
		
		OokamiUtil.SetLabelS( m_lblSelectCount, m_count + "/" + OokamiConst.CNT_SELECTED_ICONS );
	}

	void OnDisable()
	{
	}

	protected void OnEnable()
	{
		base.OnEnable();
		// 詳細画面で変更された場合、即時反映させる
		if( IsPreviousScreenDetails( null ) && m_selectedDetailItem != null && 
			m_selectedDetailItem.m_param.Favorite == 1 && m_selectedIcon.ContainsKey( m_selectedDetailItem ) ){
			// Coming back from the detail screen with a picked unit now marked favorite deselects
			// it and takes away its values, because IsEnableIcon only allows units whose Favorite
			// is 0.
			GameObject selectObj = m_selectedIcon[ m_selectedDetailItem ];
			m_idList.Remove(m_selectedDetailItem.m_param.UserUnitId);
			m_selectedIcon.Remove( m_selectedDetailItem );
			Destroy( selectObj );
			m_count--;
			
			
			m_value -= m_selectedDetailItem.m_param.MasterData.sell_coin * m_selectedDetailItem.m_param.Level;
			m_pValue -= m_selectedDetailItem.m_param.MasterData.sell_princess_coin;
			UpdateValue();
		}
	}

	protected override void OnEnableProc()
	{
		MyUserData user = PlayerManager.Instance.GetMyData();
		OokamiUtil.SetLabelS(m_lblCount, user.UnitList.Count + "/" + user.GetUnitMax());
		IconEnableProc();
		// Assigning the mode to itself runs the setter, which reapplies the layouts and title bar
		// for the current mode.
		m_mode = m_mode;
	}

	private void IconEnableProc(){
		StartCoroutine(InitUnitIcons());
	}

	private IEnumerator InitUnitIcons()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);

		while (!m_creator.initFinish)
		{
			yield return null;
		}
		
		InitIcon();
		
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	
	private void InitIcon(){
		var items = m_creator.GetListItems();
		m_gridItems.Clear();
		foreach (BaseListItemContainer item in items)
		{
			BaseGridItem[] gridItems = ((GridListItemContainer)item).GetItems();
			foreach (BaseGridItem gridItem in gridItems)
			{ 
				m_gridItems.Add(gridItem as UnitListGridItem); 
			}
		}
		UpdateSelectIcons();
	}
	
	private bool IsEnableIcon(UserUnitListData unit)
	{
		// Once the limit is reached, every unit not yet picked reads as disabled.
		if(m_count >= OokamiConst.CNT_SELECTED_ICONS)
		{
			return false;
		}
		// Units that IsParty reports as belonging to a party can never be picked.
		if(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsParty(unit.UserUnitId, true, true))
		{
			return false;
		}

		return unit.Favorite == 0;
	}
	

		
	
	public override void PreviousInit ()
	{
		int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize( -footerHeight, footerHeight+125); 

		if( SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("FromOverUnitDialog") != null )
		{
			// This writes the mode field, so the layouts switch to sell mode only when the setter
			// runs, as it does in OnEnableProc.
			mode = eCoreListMode.SellMODE;
		}
	}
	protected override void ScrollListInitCallback()
	{
		AddLastContainerPanelHeight( 100, false );
		InitIcon();
		SortedGridIcons();
	}

	public override void GoToDetailProc()
	{
		m_isReset = false;
		ScreenTransitions( SceneManager.eScreenState.UnitDetailMenu, true );
	}

	
	protected override  void SetInfoMySelf()
	{
		SetScreenNo( SceneManager.eScreenState.UnitTradeInMenu );
		m_PreLoadList.Add( (int)m_ScreenNo );
	}
	
	protected override void SetPreLoad()
	{
		m_PreLoadList.Add( (int)SceneManager.eScreenState.MainMenuFooterMenu );
		
		
		// Extra screens to preload can be passed in as a "PreLoad2" list of ints.
		var _preload2 = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "PreLoad2" ) as List<int>;
		if( _preload2 != null ) m_PreLoadList.AddRange( _preload2 );

	}
	
	protected override void SetTapAction()
	{
		m_creator.SetTapAction( SelectTradeInItem, GoToDetail );
	}
	
	public override void OnClickReturn(){
		OokamiSoundManager.PlaySeCancel();
		m_isReset = true;
		// The stored return screen is kept only when both the "UnitDetail" and "ReturnBack"
		// transfer data are enabled; otherwise the return goes to the unit menu.
		if( !SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled( "UnitDetail" ) || !SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled( "ReturnBack" ) ){
			m_returnState = SceneManager.eScreenState.UnitMenu;
		}
		// ここから下は現在のユニット画面との共通
		base.OnClickReturn();
		// This sets the field after the base return runs, so the layouts are not switched here.
		mode = eCoreListMode.LISTMODE;
	}
	
	
	public void OnClickTradeIn()
	{
		OokamiSoundManager.PlaySeOk();
		m_isReset = false;
		// If nothing is picked, a message is shown and no dialog opens.
		if( m_count == 0 ){
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get("Message_SelectUnitNothing"));
			return;
		}
		
		ShowConfirmRareDialog();
	}
	
	
	private void ShowConfirmRareDialog()
	{
		List<UnitListGridItem> items = GetRareUnitList();
		StartCoroutine(ShowTradeInDialog(items.Count != 0));
	}
	
	private List<UnitListGridItem> GetRareUnitList()
	{
		var result = new List<UnitListGridItem> ();
		
		foreach (UnitListGridItem item in m_selectedIcon.Keys) 
		{
			// Rarity 3 or above counts as rare, and any rare pick switches the dialog message to
			// its rare variant.
			if( item.m_param.Rarity >= 3 )
			{
				result.Add(item);
			}
		}
		
		return result;
	}

	private IEnumerator ShowTradeInDialog(bool flg)
	{
		var entity = new BaseDialog.stDialogEntity();
		var list = new List<TradeInDialog.stTradeInItem>();
		
		foreach( UnitListGridItem item in m_selectedIcon.Keys )
		{
			var listItem = new TradeInDialog.stTradeInItem();
			listItem.item = item.m_param.MasterData;
			listItem.usrItem = item.m_param;
			
			// If any pick has the master id CONST_UNIT_MST_ID_IS_HEAD, an alert is shown and the
			// whole dialog is dropped.
			if(listItem.item.mst_id == OokamiConst.CONST_UNIT_MST_ID_IS_HEAD) {
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get("Message_AlertHeroDelete"));
				yield break;
			}
			
			listItem.cd = (int)OokamiConst.ePresentCd.Unit;
			// For example, sell_coin 120 at level 10 gives 1200 coins, the same amount added to
			// m_value when the unit was picked.
			listItem.coin = item.m_param.MasterData.sell_coin * item.m_param.Level;
			listItem.pcoin = item.m_param.MasterData.sell_princess_coin;
			
			list.Add( listItem );
		}
		
		entity.title = TextGetter.Get("PopupTitle_TradeInUnit");
		entity.message = string.Format(TextGetter.Get(flg ? "Format_TradeInUnitMessageWithinRare" : "Format_TradeInUnitMessage"), m_value);
		entity.exParam = list;
		entity.btnFunc = TapTradeInDialog;
		
		// こっちはダイアログ
		int code = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TradeIn, entity, 0f, 0f, BaseDialog.eTextAnchor.Center);
		
		// The coroutine stays alive until the popup is gone or no longer open.
		while (SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(code) != null && SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(code).IsOpen)
		{
			yield return null;
		}
	}
	
	private bool TapTradeInDialog( int ret ){
		// Only result 0 goes on to the sale; any other result just closes the dialog.
		if( ret == 0){
			int[] ids = new int[m_selectedIcon.Count];
			int i = 0;
			bool flg = false;
			
			foreach( UnitListGridItem item in m_selectedIcon.Keys ){
				ids[i] = item.m_param.UserUnitId;
				i++;
				if( !flg ){
					// This checks master rarity 5, which is separate from the Rarity >= 3 test
					// used for the first message. Once a match is found, flg stays true.
					flg = item.m_param.MasterData.rarity == 5;
				}
			}
			
			// With no rarity 5 unit the sale is sent at once. With one, a second confirmation runs
			// the sale only on its right button, using the ids array captured by the delegate.
			if( !flg ){
				RunAPI(ids);
				return true;
			}
			
			var entity = new BaseDialog.stDialogEntity();
			entity.message = TextGetter.Get("DialogMessage_SellURConfirm");
			entity.leftBtn = TextGetter.Get(TextGetter.eTag.Common_Cancel);
			entity.rightBtn = "URユニット売却";
			entity.btnFunc = delegate(int result)
			{
				if (result == (int)BaseDialog.BTN.LEFT)
				{
					OokamiSoundManager.PlaySeCancel();
					return true;
				}
				OokamiSoundManager.PlaySeOk();
				RunAPI(ids);
				return true;
			};
			entity.btnType = BaseDialog.eBtnType.OkNg;
			System.Collections.Hashtable data = new Hashtable();
			data["rightSprite"] = "red";
			entity.exParam = data;
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup( MenuManager.eDialogType.Plane, entity);
		}
		
		return true;
	}

	private void RunAPI(int[] ids)
	{
		new NetworkAPI_UnitSellUnit().Run(ids, OnSuccessTradeIn);
	}

	public void OnSuccessTradeIn( NetworkAPI_Base api ){
		
		OokamiSoundManager.PlaySe( eSeId.MyPage_Sell );

		// The message and the list of sold units are both built before ResetSelectedItems zeroes
		// the totals and clears m_selectedIcon.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Title_SucceessSellUnit"), GetMessageString());

		
		// 売却処理
		List<UserUnitListData> list = new List<UserUnitListData>();
		foreach( UnitListGridItem item in m_selectedIcon.Keys ){
			list.Add( item.m_param );
		}
		
		// The sold units are removed from the player data first, then the list is rebuilt and the
		// picks are cleared. OnEnableProc then refreshes the owned count label and the icon
		// states.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().RemoveUnitList(list);
		ScrollListInit(false);
		UpdateUnitNum();
		ResetSelectedItems();
		OnEnableProc();

		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		m_returnState = SceneManager.eScreenState.UnitMenu;
	}

	private string GetMessageString()
	{
		string msg;
		// When princess coins are involved, both figures use one width: the digit count of the
		// larger of the player's coin and princess coin. For example, 12345 coins and 300 princess
		// coins give a width of 5.
		if (m_pValue != 0) {
			var coin = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin();
			var pCoin = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetPrincessCoin();
			var charCnt = coin.ToString().Length;
			if (pCoin.ToString().Length > charCnt) charCnt = pCoin.ToString().Length;

			msg = string.Format(TextGetter.Get("Format_TradeInUnitSuccess2"),
			                             TradeInDialog.LeadingZeroToClearColor(m_value, charCnt),
			                             TradeInDialog.LeadingZeroToClearColor(m_pValue, charCnt));
		} else {
			msg = string.Format(TextGetter.Get("Format_TradeInUnitSuccess"),
			                                  TradeInDialog.LeadingZeroToClearColor(m_value, m_value.ToString().Length));
		}

		return msg;
	}
	
	private void SelectTradeInItem( object param ){
		UnitListGridItem item = (UnitListGridItem)param;
		// Mode value 0 is LISTMODE, where a tap opens the detail screen instead of picking the
		// unit.
		if( mode == 0 ){
			m_isReset = false;
			GoToDetail( param );
		} else if( !m_selectedIcon.ContainsKey( item ) ){
			// 選択
			if( !IsEnableIcon( item.m_param ) ) {
				return;
			}
			
			if( m_count >= OokamiConst.CNT_SELECTED_ICONS ){
				OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error,0.0f,0.0f);
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get("PopupMessage_ErrorSelectMax"));
				return;
			}
			// The marker is parented to the grid item with unit scale and zero offset so that it
			// sits on the icon.
			GameObject gameObj = Instantiate(m_prefabSelectedIcon) as GameObject;
			gameObj.transform.parent = item.gameObject.transform;
			gameObj.transform.localScale=Vector3.one;
			gameObj.transform.localPosition = Vector3.zero;
			m_idList.Add(item.m_param.UserUnitId);
			m_selectedIcon.Add( item, gameObj );
			m_count++;

			m_value += item.m_param.MasterData.sell_coin * item.m_param.Level;
			m_pValue += item.m_param.MasterData.sell_princess_coin;
		}
		else
		{
			// キャンセル処理
			if( m_count <= 0 ){
				return;
			}
			GameObject gameObj = m_selectedIcon[ item ];
			m_idList.Remove(item.m_param.UserUnitId);
			m_selectedIcon.Remove( item );
			Destroy( gameObj );
			m_count--;
			
			
			m_value -= item.m_param.MasterData.sell_coin * item.m_param.Level;
			m_pValue -= item.m_param.MasterData.sell_princess_coin;
		}
		UpdateValue();
	}

	
	public void OnClickClear(){
		OokamiSoundManager.PlaySeCancel();
		ResetSelectedItems();
		IconEnableProc();
		m_mode = eCoreListMode.LISTMODE;
		UpdateValue();
	}

	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		if( m_isReset ) ResetSelectedItems();
		
		base.ScreenIn(_callback);
	}
	
	public void ResetSelectedItems()
	{
		m_isReset = false;

		// The markers are destroyed before the dictionary is cleared, because the dictionary is
		// the only place that holds them.
		foreach( GameObject item in m_selectedIcon.Values ){
			Destroy( item );
		}
		m_idList.Clear();
		m_selectedIcon.Clear();
		m_count = 0;
		
		m_value = 0;
		m_pValue = 0;
		
		UpdateValue();
	}
	
	
	public void UpdateValue()
	{
		m_lblCoin.text = m_value.ToString();
		m_lblPCoin.text = m_pValue.ToString();
		OokamiUtil.SetLabelS( m_lblSelectCount, m_count + "/" + OokamiConst.CNT_SELECTED_ICONS );
		UpdateSelectIcons();
	}
	
	private void UpdateSelectIcons()
	{
		for(int i = 0; i < m_gridItems.Count; i++ ){
			UnitListGridItem item = m_gridItems[i];
			// Empty grid slots carry no unit and are skipped.
			if( item.m_param == null ) continue;
			item.SetEnableIcon(true);
			// In list mode every icon stays enabled. In sell mode, picked icons stay enabled and
			// the others follow IsEnableIcon.
			if(mode == eCoreListMode.LISTMODE) continue;
			if( !m_selectedIcon.ContainsKey( item ) ){
				item.SetEnableIcon( IsEnableIcon( item.m_param ), true );
			}
		}
	}
	protected override void SortCallback()
	{
		IconEnableProc();
		OnSortSelectItems();
	}
	
	private void OnSortSelectItems(){
		// The ids are copied first because ResetSelectedItems clears m_idList. Each id is then
		// picked again through SelectTradeInItem, which restores the markers and totals on
		// whichever grid items now hold those units.
		List<int> idList = new List<int>(m_idList);
		for(int i = 0; i < m_gridItems.Count; i++ ){
			m_gridItems[i].SetEnableIcon( true );
		}
		ResetSelectedItems();
		for(int j = 0; j < idList.Count; j++ ){
			for(int i = 0; i < m_gridItems.Count; i++ ){
				UnitListGridItem item = m_gridItems[i];
				if( idList[j] == item.m_param.UserUnitId ){
					SelectTradeInItem( item );
					break;
				}
				
			}
			
		}
	}
	protected override void CompleteScreenOutHandler( BaseMenu.OnComplete _callback )
	{
		base.CompleteScreenOutHandler( _callback );
		// The base handler runs first, and then the picks are cleared only if the return button
		// started this screen-out.
		if( m_isReset ) ResetSelectedItems();
	}
	public void OnClickSellMode(){
		OokamiSoundManager.PlaySeOk();
		m_mode = eCoreListMode.SellMODE;
		UpdateValue();
	}
	public override string GetTitleBarText(){
		if( mode == eCoreListMode.LISTMODE ){
			return TextGetter.Get( "Unit_TitleBarText_UnitList" );
		} else {
			return TextGetter.Get( "Unit_TitleBarText_TradeInMenu" );
		}
	}
	public override string GetTitleBarRightButtonText(){
		return TextGetter.Get( "Unit_TitleBarSide_ChangeDisp" );
	}
	
}
