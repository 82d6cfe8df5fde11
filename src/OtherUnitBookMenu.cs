/*
 * Shows the unit book: every master unit with show_flag set, in ascending sort_no order, flagged
 * by whether the unit book API lists it and whether the player has it in their unit list. On first
 * init PreActions requests the list, OnApiCallbackUnitBook fills m_InitList, and OnEnable builds
 * the grid from it. Coming back from unit detail skips both steps. A tap and a long tap both open
 * the unit's detail screen.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class OtherUnitBookMenu : OokamiBaseMenu
{
	[SerializeField] private UILabel	m_UnitcountLabel;
	private List<OtherUnitBookListItem.InitData> m_InitList = new List<OtherUnitBookListItem.InitData>();

	void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.OtherUnitBookMenu );
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherMenu );
	}

	void Start()
	{
	}

	void Update()
	{
	}

	void OnEnable() 
	{
		base.OnEnable();

		this.SetupTitleBar( this.OnClickReturn );
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();

		if (IsPreviousScreenDetails() == true) {
			return;
		}
		this.OnCreateList();
	}

	protected override void PreActions()
	{
		if (IsPreviousScreenDetails() == true)
		{
			m_PreActionCallback(true);
			return;
		}
		if ( m_isInit == true )
		{
			NetworkAPI_OtherUnitBook apiUnitBook = new NetworkAPI_OtherUnitBook();
			apiUnitBook.Run( OnApiCallbackUnitBook );
		}
		else
		{
			m_PreActionCallback(true);
		}
	}

	private void OnApiCallbackUnitBook( NetworkAPI_Base api )
	{
		if ( api.IsError() )
		{
			m_PreActionCallback( false );
			return;
		}

		// Set of unit ids from the player's unit list; each id is added once, and only the keys
		// are used, for the third InitData flag.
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

			if ( !unit.show_flag )
			{
				continue;
			}

			bool get_flag;
			get_flag = api_dic.ContainsKey( unit.mst_id );
			m_InitList.Add( new OtherUnitBookListItem.InitData( false, get_flag, dic_stock.ContainsKey( unit.mst_id ), unit ) );
		}
		
		// Ascending sort_no, the reverse of the thumbnail setting screen's order.
		m_InitList.Sort( ( a, b ) => a.mstUnitData.sort_no - b.mstUnitData.sort_no );

		// Worked example of the padding: with 12 master units, (12 - 1) % 5 = 1 and 4 - 1 = 3
		// empty entries are appended; the count uses units.Length, hidden units included.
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

	private void OnTapUnit( object obj )
	{
		OnLongTapUnit( obj );
	}

	private void OnLongTapUnit( object obj )
	{
		OtherUnitBookListItem item = (OtherUnitBookListItem)obj;
		MasterUnit.MasterUnitData unit = (MasterUnit.MasterUnitData)item.GetParameter();
		
		// FullScreen is stored before moving to unit detail; on return, IsPreviousScreenDetails
		// makes OnEnable and PreActions reuse the existing list.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("FullScreen", true);

		this.OnTransitionsUnitDetail( unit.mst_id, SceneManager.eScreenState.UnitDetailMenu );
	}

	public override void PreviousInit()
	{
		int footer = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize( -footer, footer + 35 );
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.OtherMenu);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("OtherUnitbook_Title");
	}
}
