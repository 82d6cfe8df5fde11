/*
 * Lets the player choose which listed unit becomes their leader unit, marked with a selection
 * object. A caller stores a TransferData through SetTransferData before switching here, and
 * OnEnable reads it into m_UserDetailData. On first init PreActions fetches the unit book,
 * OnApiCallbackUnitBook fills m_InitList and OnCreateList turns it into the grid.
 * ScrollListCallback parks m_objSelected on the item matching the current leader, and OnTapUnit
 * confirms a change with the server before updating local data.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtherThumbnailSetting : OokamiBaseMenu
{
	/// <summary>
	/// Key shared by SetTransferData and the lookup in OnEnable.
	/// </summary>
	private const string TRANSFER_DATA_TAG = "OtherThumbnailSetting";
	public class TransferData
	{
		public TransferData( UserDetailData data )
		{
			m_UserDetailData = data;
		}
		public UserDetailData m_UserDetailData { get; private set; }
	}
	public static void SetTransferData( TransferData data )
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( TRANSFER_DATA_TAG, data );
	}

	/// <summary>
	/// Selection marker reparented under the chosen item; while it is active, ScrollListCallback
	/// does not search again.
	/// </summary>
	[SerializeField] private GameObject m_objSelected;
	private List<OtherUnitBookListItem.InitData> m_InitList = new List<OtherUnitBookListItem.InitData>();
	private int m_nSelectLeaderUnitId;
	private UserDetailData m_UserDetailData = null;

	void Start()
	{
		SetScreenNo( SceneManager.eScreenState.OtherThumbnailSetting );
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherMenu );
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherProfileMenu );

		m_creator.SetInitFinishCallback(this.ScrollListCallback);
	}

	void Update()
	{
	}

	void OnEnable() 
	{
		base.OnEnable();

		this.SetupTitleBar( this.OnClickReturn);
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();

		if (IsPreviousScreenDetails() == true) {
			return;
		}
		// SetTransferData must have run before this screen opens; if nothing is stored under the
		// tag, td is null and the next line throws.
		TransferData td = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( TRANSFER_DATA_TAG ) as TransferData;
		m_UserDetailData = td.m_UserDetailData;
		this.OnCreateList();
	}

	protected override void PreActions()
	{
		// Back from unit detail the grid still exists, so only the marker is placed again and
		// success is reported without a request.
		if (IsPreviousScreenDetails() == true) {
			this.ScrollListCallback();
			m_PreActionCallback(true);
			return;
		}

		if (m_isInit == true)
		{
			NetworkAPI_OtherUnitBook apiUnitBook = new NetworkAPI_OtherUnitBook();
			apiUnitBook.Run( this.OnApiCallbackUnitBook );
		}
		else
		{
			m_PreActionCallback(true);
		}
	}

	public override void PreviousInit()
	{
		int footer = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize( -footer, footer + 35 );
	}

	/// <summary>
	/// Moves the marker back under this menu and hides it, so it does not stay under a list item
	/// after the screen leaves, and the next ScrollListCallback searches again instead of returning
	/// early.
	/// </summary>
	protected override void CompleteScreenOutHandler( BaseMenu.OnComplete _callback )
	{
		base.CompleteScreenOutHandler(_callback);

		// 画面アウト時には、削除
		m_objSelected.transform.AttachParent(gameObject);
		m_objSelected.gameObject.SetActive( false );
	}

	

	private void ScrollListCallback()
	{
		if (m_objSelected.gameObject.activeSelf == true)
		{
			return;
		}

		// Walks rows, then items, and stops at the first unit whose mst_id equals the leader id;
		// padding items have no unit data and are skipped, and if nothing matches, the marker
		// stays hidden.
		var list = GetListData();

		for ( int i = 0; i < list.Count; ++i )
		{
			GridListItemContainer ctr = list[i] as GridListItemContainer;
			OtherUnitBookListItem item_select = null;
			BaseGridItem[] items = ctr.GetItems();
			for ( int j = 0; j < items.Length; ++j )
			{
				OtherUnitBookListItem item = items[j] as OtherUnitBookListItem;
				MasterUnit.MasterUnitData data = item.GetParameter() as MasterUnit.MasterUnitData;
				if ( data == null )
				{
					continue;
				}
				if ( data.mst_id == m_UserDetailData.m_LeaderUnitId)
				{
					item_select = item;
					break;
				}
			}
			if ( item_select != null )
			{
				AttachSelectIcon( item_select );
				break;
			}
		}


	}

	private void OnApiCallbackUnitBook( NetworkAPI_Base api )
	{
		if ( api.IsError() )
		{
			this.m_PreActionCallback( false );
			return;
		}
		
		Dictionary<int, int> dic_stock = new Dictionary<int, int>();
		
		List<UserUnitListData> list= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
		for( int i = 0; i < list.Count; ++i )
		{
			UserUnitListData data = list[i];
			if ( !dic_stock.ContainsKey( data.UnitId ) )
			{
				dic_stock.Add( data.UnitId, data.UnitId );
			}
		}
		
		Dictionary<int, int> api_dic = ( api as NetworkAPI_OtherUnitBook ).GetMstUnitIds();
		MasterUnit.MasterUnitData[] units = MasterUnit.ToArray();
		
		for ( int i = 0; i < units.Length; ++i )
		{
			MasterUnit.MasterUnitData unit = units[i];
			
			// Only units with show_flag set that also appear among the API's returned ids are
			// offered here, so the third InitData flag is simply true.
			if ( !unit.show_flag )
			{
				continue;
			}
			
			bool get_flag;
			get_flag = api_dic.ContainsKey( unit.mst_id );

			if ( !get_flag )
			{
				continue;
			}
			m_InitList.Add( new OtherUnitBookListItem.InitData( false, get_flag, true, unit ) );
		}
		
		// Descending sort_no: units with sort_no 7 and 3 come out 7 first.
		m_InitList.Sort( ( a, b ) => b.mstUnitData.sort_no - a.mstUnitData.sort_no );
		
		int remainder_length = ( units.Length - 1 ) % 5;
		int remain = 4 - remainder_length;
		
		for (int i = 0; i < remain; ++i)
		{
			m_InitList.Add( new OtherUnitBookListItem.InitData( true, false, false, null ) );
		}
		
		m_PreActionCallback( true );
	}

	private void OnCreateList()
	{
		m_creator.SetPageProcEnabled(true);
		m_creator.SetSetupAnim(true, true );
		m_creator.resetEnabled = true;
		m_creator.ResetPos();

		this.CreateList( m_InitList, OokamiConst.CNT_GRID_LENGTH_NORMAL, this.OnTapUnit, this.OnLongTapUnit );
	}

	private void AttachSelectIcon( OtherUnitBookListItem item )
	{
		// 見つけたら、表示
		m_objSelected.transform.AttachParent(item.transform);
		m_objSelected.gameObject.SetActive( true );
	}

	private void OnTapUnit( object obj )
	{
		OtherUnitBookListItem item = obj as OtherUnitBookListItem;
		MasterUnit.MasterUnitData unit = item.GetParameter() as MasterUnit.MasterUnitData;

		// Tapping the current leader does nothing. Otherwise, after the yes button, the server is
		// asked to switch, and only on success are LeaderUnitId and the saved config updated, the
		// marker moved and a popup shown whose button returns to the profile screen; on an error
		// nothing local changes.
		if ( unit.mst_id == m_UserDetailData.m_LeaderUnitId ) {
			return;
		}

		 SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(string.Empty,
		unit.name + "を設定しますか？", () =>{
			NetworkAPI_UserChangeThum api = new NetworkAPI_UserChangeThum();
			api.Run( unit.mst_id, ( NetworkAPI_Base base_api ) => {
				if( base_api.IsError() == false ) {
					SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LeaderUnitId = unit.mst_id;
					SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();
					this.AttachSelectIcon( item );

					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty,"アイコンを設定しました。",() => {
						OnClickReturn();
						return true;
					}, null, BaseDialog.eTextAnchor.Center ,false);
				}
			});
			// Returned to the dialog whatever the request's outcome.
			return true;
		}, BaseDialog.eTextAnchor.Center);
	}

	private void OnLongTapUnit( object obj )
	{
		OtherUnitBookListItem item = (OtherUnitBookListItem)obj;
		MasterUnit.MasterUnitData unit = (MasterUnit.MasterUnitData)item.GetParameter();
		
		// FullScreen is stored before moving to unit detail; on return, IsPreviousScreenDetails
		// lets OnEnable and PreActions keep the existing list.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("FullScreen", true);
		
		this.OnTransitionsUnitDetail( unit.mst_id, SceneManager.eScreenState.UnitDetailMenu );
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.OtherProfileMenu);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get( "OtherThumbnailSetting_Title" );
	}
}
