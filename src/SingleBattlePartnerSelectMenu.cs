/*
 * Lets the player choose up to three battle partners from a server-supplied list, one per slot,
 * and hands the chosen slots back to the front-line area screen. PreActions fetches the candidate
 * list into m_lDefaultData, and OnEnable restores earlier picks from the "ListData" transfer data
 * into two dictionaries: m_dicSelectKeys maps a slot to a user id and m_dicSelectData maps that id
 * to its data. Taps on list rows add or remove picks, subject to a combined coin check, and taps
 * on the slot icons remove picks. After each change SetAllSelectItem redraws the three slot icons
 * from those dictionaries. Sorting rebuilds the list from m_lDefaultData while keeping the picks,
 * then re-highlights them once the grid creator has finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

/// <summary>
/// 相方選択画面.
/// </summary>
public class SingleBattlePartnerSelectMenu : OokamiBaseMenu
{
	/// <summary>
	/// Height of the scroll view; it is declared here but not read by the code in this class.
	/// </summary>
	private const int CONST_HEIGHT_SCROLLVIEW = 500;
	/// <summary>
	/// Number of partner slots, equal to ePosition.Num, so slot indexes 0 to 2 double as ePosition
	/// values when highlighting rows.
	/// </summary>
	private const int CONST_MAX_SELECT = 3;

	/// <summary>
	/// Candidate partners returned by NetworkAPI_FrontLineDetail; sorted in place and used to build
	/// the grid.
	/// </summary>
	private List<UserSearchData> m_lDefaultData = new List<UserSearchData>();
	/// <summary>
	/// Slot list received through the "ListData" transfer data on enable, with null for an empty
	/// slot; the return button hands this same list back unchanged.
	/// </summary>
	private List<UserSearchData> m_lGetPartnerData = new List<UserSearchData>();
	/// <summary>
	/// Only ever replaced with a new empty dictionary by ResetList; no entries are added in this
	/// class.
	/// </summary>
	private Dictionary<int, PartnerUserGridItem> m_dicListItems = new Dictionary<int, PartnerUserGridItem>();
	/// <summary>
	/// User id to partner data for each current pick; its Count is the number of filled slots and
	/// is checked against CONST_MAX_SELECT.
	/// </summary>
	private Dictionary<long, UserSearchData> m_dicSelectData = new Dictionary<long, UserSearchData>();
	/// <summary>
	/// Slot index (0 to CONST_MAX_SELECT-1) to user id; a missing key means the slot is empty, and
	/// every value must also be a key of m_dicSelectData.
	/// </summary>
	private Dictionary<int, long> m_dicSelectKeys = new Dictionary<int, long>();
	/// <summary>
	/// When false, ScreenIn and ScreenOut skip their slide animations; PreActions sets it from the
	/// screen that is current at entry.
	/// </summary>
	private bool m_isScreenAnim = true;
	[SerializeField]
	private BaseListItemContainer m_RemoveContainer;
	
	[SerializeField]
	private GameObject m_bottomLayout;
	
	[SerializeField]
	private SelectPartnerUserSelectItem[] m_selectPartnerUserSelectItem;

	[SerializeField]
	private UIScrollBar m_scrollBar;
	private int m_nCurrentPage;
	private int m_nMaxPage;
	private int m_nOpenPresetDetailNum;

	int m_tmpSortCd;
	int m_tmpSortAsc;

	/// <summary>
	/// Stage id read from the "stageId" transfer data and sent to the front-line detail request.
	/// </summary>
	int m_tmpFrontLineId;
	GuildCorpsData m_tmpCorpsData;
	GuildCorpsPresetList m_tmpCorpsPresetList;
	private int m_tmpCorpsPresetCurrentNo;

	/// <summary>
	/// When true, ScreenOut moves the menu vertically instead of sliding it; ScreenOut clears it
	/// again on every call.
	/// </summary>
	public bool m_isChangeAreaClick = false;

	/// <summary>
	/// 相方選択:ソート.
	/// </summary>
	public enum ePartnerSortCd
	{
		/// <summary>
		/// Values match the cases in UnitSort; a code with no case falls straight through to its
		/// friend-order and login tiebreaks.
		/// </summary>
		Friend		= 0,
		Login		= 1,
		Coin		= 2,
		Rank		= 3,
		Power		= 4,
		Attribute	= 5,
		Hp			= 6,
		Atk			= 7,
		Def			= 8,
	}

	/// <summary>
	/// ポジション.
	/// </summary>
	public enum ePosition
	{
		/// <summary>
		/// Slot positions passed to SelectPartner; the slot index is cast directly to this enum.
		/// </summary>
		Vanguard1 = 0,
		Vanguard2,
		Support,
		Num,
	}

	/// <summary>
	/// アウェイク時.
	/// </summary>
	private void Awake()
	{
		// The screen number is set before it is added to the preload list, because m_ScreenNo is
		// read right after.
		SetScreenNo( SceneManager.eScreenState.SingleBattlePartnerSelectMenu );
		
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.QuestFrontLineAreaMenu );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.UnitDetailMenu );
		
		// フッター分の位置移動
		m_bottomLayout.transform.localPosition = new Vector3( 0.0f, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w) );
	}
	
	/// <summary>
	/// 初回のみの初期化処理.
	/// </summary>
	private void OnEnable()
	{
		base.OnEnable();
		
		// 画面の設定を行う.
		SetupTitleBar( OnCallbackReturn, OnCallbackSort );
		HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
		if( null != header )
		{
			header.GetItemBoostRibbon.RanstarDisplayClear();
		}

		// Both sort fields are loaded here before the list is first sorted; the ascending flag is
		// loaded again at the end of this method, after the first sort has run.
		m_tmpSortAsc = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LoadSelectSortPartnerUserTypeCd();
		m_tmpSortCd = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LoadSelectSortPartnerUserTypeCd();

		// まずはリストをクリア.
		ResetList();

		//並び替えの初期設定
		OnCallbackListSort( m_tmpSortCd );

		// 相方情報を取得する.
		m_lGetPartnerData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "ListData" ) as List<UserSearchData>;
		// With no earlier selection, starts from CONST_MAX_SELECT empty slots, so the return
		// button always has a full-length list to hand back.
		if (m_lGetPartnerData == null)
		{
			m_lGetPartnerData = new List<UserSearchData>();
			for (int i = 0; i < CONST_MAX_SELECT; i++)
			{
				m_lGetPartnerData.Add(null);
			}
		}
		// Entry i is restored into slot i; each user id must occur at most once, since
		// Dictionary.Add throws on a duplicate key.
		for (int i = 0; i < m_lGetPartnerData.Count; i++)
		{
			if (m_lGetPartnerData[i] != null)
			{
				m_dicSelectKeys.Add( i, m_lGetPartnerData[i].m_UsrUserId );
				m_dicSelectData.Add( m_lGetPartnerData[i].m_UsrUserId, m_lGetPartnerData[i] );
			}
		}

		SetAllSelectItem();
		for( int i=0; i<m_selectPartnerUserSelectItem.Length; i++ )
		{
			m_selectPartnerUserSelectItem[i].SetCallback( OnCallbackSelectItem );
		}


		// Run on the SceneManager instance; the coroutine waits for the grid creator before
		// highlighting rows.
		SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SetInitSelectItem());


		m_tmpSortAsc = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LoadSelectSortPartnerUserIsAsc();
	}

	private void OnDestroy()
	{
		// Persists the sort direction and sort code chosen on this screen for the next visit.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SaveSelectSortPartnerUserIsAsc( m_tmpSortAsc );
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SaveSelectSortPartnerUserTypeCd( m_tmpSortCd );
	}


	protected override void PreActions()
	{
		ResetList();

		// Returning from the area screen shows this menu without the slide animation (see ScreenIn
		// and ScreenOut).
		if(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.QuestFrontLineAreaMenu )
		{
			m_isScreenAnim = false;
		}
		else
		{
			m_isScreenAnim = true;
		}

		LoadNetworkData();

		// Coming back from a detail screen reports ready at once and skips the request, so the
		// candidate list and corps data from the earlier fetch are kept.
		if( IsPreviousScreenDetails() == true )
		{
			m_PreActionCallback( true );
			return;
		}

		//通常の読み込み中
		MenuManager.Instance.ShowIndicator( false );

		int userId = PlayerManager.Instance.GetMyData().UserId;
		// The transfer value is unboxed straight to int, so it must be a boxed int; null or
		// another numeric type throws.
		m_tmpFrontLineId = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("stageId",false);



		var api = new NetworkAPI_FrontLineDetail();
		api.Run(userId, m_tmpFrontLineId, (NetworkAPI_Base base_api) =>
		{
			//送られてきたデータをデフォルトリストにする
			m_lDefaultData = api.GetList();
			// Readiness is reported before the corps and preset fields below are filled, so
			// anything run from this callback sees their previous values.
			m_PreActionCallback(true);

			m_tmpCorpsData = api.GetCorpsList();
			m_tmpCorpsPresetList = api.GetCorpsPresetList();

			m_tmpCorpsPresetCurrentNo = api.GetCurrentPresetNo();
			MenuManager.Instance.CloseIndicator();
		});
	}

	public override void PreviousInit()
	{
		int height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// Shrinks the grid by the footer height at the top and extends it by the footer height
		// plus 25 at the bottom.
		m_creator.AutoResize( -height, height + 25 );
	}

	/// <summary>
	/// 画面のタイトルテキストを取得.
	/// </summary>
	/// <returns></returns>
	public override string GetTitleBarText()
	{
		return TextGetter.Get("SingleBattle_PartnerSelectMenu_HeaderTitle");
	}
	
	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("SingleBattle_PartnerSelectMenu_HeaderRightButton");
	}
	
	/// <summary>
	/// タイトルバーの戻るボタン返答
	/// </summary>
	private void OnCallbackReturn()
	{
		// Always true after OnEnable, which guarantees CONST_MAX_SELECT entries; the data sent
		// back is the selection received on entry, not picks made since.
		if( m_lGetPartnerData.Count > 0 )
		{
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "ListData", m_lGetPartnerData );
		}

		BaseScene scene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
		SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(scene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.QuestFrontLineAreaMenu, true, false);
	}
	
	/// <summary>
	/// 並び替えコールバック.
	/// </summary>
	private void OnCallbackSort()
	{
		OokamiSoundManager.PlaySeTap();

		BaseDialog.stDialogEntity data = new BaseDialog.stDialogEntity();
		data.title = TextGetter.Get( "Title_UnitSort" );
		data.message = string.Empty;
		// The dialog applies a new sort by calling OnCallbackListSort with the chosen code.
		data.btnFunc = OnCallbackListSort;

		Hashtable exParam = new Hashtable();
		exParam["lastSortNum"] = m_tmpSortCd;
		// When the dialog closes, CallbackClosedSort stores the code it reports, which OnDestroy
		// then saves.
		exParam["callbackClosed"] = (Action<int>)CallbackClosedSort;
		data.exParam = exParam;
		MenuManager.Instance.ShowPopup(MenuManager.eDialogType.PartnerCorpsSortDialog, data, 0.0f, 0.0f, BaseDialog.eTextAnchor.Center);
	}

	private void CallbackClosedSort(int sort_cd)
	{
		m_tmpSortCd = sort_cd;
	}

	/// <summary>
	/// 下の「クリア」ボタンタップハンドラ
	/// </summary>
	public void OnClear()
	{
		OokamiSoundManager.PlaySeCancel();
		// Uses the default isInit=true, which discards every pick and empties all three slot
		// icons.
		ResetList();
	}


	/// <summary>
	/// 下の「相方を決める」ボタンタップハンドラ
	/// </summary>
	public void OnOk()
	{
		OokamiSoundManager.PlaySeOk();

		List<UserSearchData> list = new List<UserSearchData>();
		// Collects picks in slot order, with null for empty slots, so slot positions survive the
		// transition.
		for( int i=0; i<CONST_MAX_SELECT; i++ )
		{
			if( m_dicSelectKeys.ContainsKey( i ) == true )
			{
				list.Add( m_dicSelectData[m_dicSelectKeys[i]] );
			}
			else
			{
				list.Add( null );
			}
		}

		// Pads the list to CONST_MAX_SELECT entries. Each partner keeps its slot, and an empty slot
		// is null. For example, only slot 2 filled gives [null, null, p].
		int nullCounter = CONST_MAX_SELECT - list.Count;
		if( list.Count < CONST_MAX_SELECT )
		{
			for( int i=0; i<nullCounter; i++ )
			{
				list.Add( null );
			}
		}

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "ListData", list );
		// The full candidate list travels with the picks under "tempPartnerData".
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("tempPartnerData", m_lDefaultData);
		ScreenTransitions( SceneManager.eScreenState.QuestFrontLineAreaMenu );
	}


	/// <summary>
	/// リセット処理.
	/// </summary>
	/// <param name="isInit">If set to <c>true</c> is init.</param>
	private void ResetList( bool isInit=true )
	{
		// Runs once for each filled slot; each pass clears the highlight on every grid row, not
		// just the row of that slot.
		for( int counter=0; counter<CONST_MAX_SELECT; counter++ )
		{
			if( m_dicSelectKeys.ContainsKey( counter ) == true && m_dicSelectData.ContainsKey( m_dicSelectKeys[counter] ) == true && m_dicSelectData[m_dicSelectKeys[counter]] != null )
			{
				var basedata = GetListData();
				var baseListItems = basedata.ConvertAll<GridListItemContainer>( x=> x as GridListItemContainer );
				// Each grid container holds one item, and its first item is taken as the row.
				var items = baseListItems.ConvertAll<PartnerUserGridItem>( x=> new List<BaseGridItem>(x.GetItems())[0] as PartnerUserGridItem );
				for( int i=0; i<items.Count; i++ )
				{
					items[i].SelectPartner( false, ePosition.Vanguard1 );
				}
			}
		}

		// With isInit false the picks survive, which lets a re-sort rebuild the grid without
		// losing the selection.
		if( isInit == true )
		{
			m_dicListItems = new Dictionary<int, PartnerUserGridItem>();
			m_dicSelectData = new Dictionary<long, UserSearchData>();
			m_dicSelectKeys = new Dictionary<int, long>();
		}

		SetAllSelectItem();
	}
	
	/// <summary>
	/// ネットワークから新たにデータを受け取って初期化する.
	/// </summary>
	private void LoadNetworkData()
	{
	}
	
	/// <summary>
	/// リストを作成する.
	/// </summary>
	private void MakeList(List<UserSearchData> data)
	{
		// An empty candidate list leaves the grid as it was, with no rebuild.
		if( data.Count > 0 )
		{
			// Builds one-column rows; OnListItemTap handles a row tap and OnListIconTap handles a
			// tap on the row's icon.
			CreateList<UserSearchData>( data, 1, OnListItemTap, OnListIconTap );
		}
	}
	
	/// <summary>
	/// リストのアイテムがタップされた時に呼ばれます.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void OnListItemTap( object param )
	{
		PartnerUserGridItem item = param as PartnerUserGridItem;
		if( item == null ){return;}
		
		// A long press opens the user's profile; a normal tap toggles the pick.
		if( item.m_IsLongTap == true )
		{
			OnListItemTapLong( item );
		}
		else
		{
			OnListItemTapNormal( item );
		}
	}

	/// <summary>
	/// リストのアイテムがタップされた時に呼ばれます.
	/// 【通常タップ.】
	/// </summary>
	/// <param name='data'>
	/// データ.
	/// </param>
	private void OnListItemTapNormal( PartnerUserGridItem data )
	{
		if( data.GetParameter() != null )
		{
			UserSearchData resultData = data.GetParameter() as UserSearchData;

			bool isSelected = false;
			// A user counts as picked if any slot holds that user id.
			if( m_dicSelectKeys.ContainsValue( resultData.m_UsrUserId ) == true )
			{
				// すでに選択済み.
				isSelected = true;
			}

			// With all slots full, only a tap on a row that is already picked gets past this
			// check, and that tap removes the pick.
			if( m_dicSelectData.Count >= CONST_MAX_SELECT && isSelected == false )
			{
				// すでに選択しきっている.
				MenuManager.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get( "SingleBattle_PartnerSelectMenu_AlertText" ) );
				return;
			}

			// A new pick takes the lowest empty slot; for example, with slots 0 and 2 filled it
			// lands in slot 1. A repeated tap finds the slot holding that user and clears it.
			for( int i=0; i<CONST_MAX_SELECT; i++ )
			{
				if( isSelected == false )
				{
					// まだ追加されていない.
					if( m_dicSelectKeys.ContainsKey( i ) == false )
					{
						// The coin total covers the partners already chosen plus the one being
						// added, which is removed again if the total exceeds the player's coin.
						m_dicSelectData.Add( resultData.m_UsrUserId, resultData );
						m_dicSelectKeys.Add( i, resultData.m_UsrUserId );
						// Example: 100 coin with picks costing 40 and 50, and a new one costing
						// 20, gives a total of 110, so the new pick is undone.
						if( CheckTotalUseCoin() == true )
						{
							data.SelectPartner( true, (ePosition)i );
						}
						else
						{
							m_dicSelectData.Remove( resultData.m_UsrUserId );
							m_dicSelectKeys.Remove( i );
							// コスト足りない.
							MenuManager.Instance.ShowPopupOneBtnPlane( TextGetter.Get( "SingleBattle_PartnerSelectMenu_AlertTitle" ), TextGetter.Get( "SingleBattle_PartnerSelectMenu_AlertMessage" ) );
						}
						break;
					}
				}
				else
				{
					// 追加されている.
					if( m_dicSelectKeys.ContainsKey(i) == true )
					{
						if( m_dicSelectData[m_dicSelectKeys[i]].m_UsrUserId == resultData.m_UsrUserId )
						{
							data.SelectPartner( false, (ePosition)i );
							m_dicSelectData.Remove( resultData.m_UsrUserId );
							m_dicSelectKeys.Remove( i );
							break;
						}
					}
				}
			}

			// Redraws the slot icons after every tap, including a rejected one.
			SetAllSelectItem();
		}
	}
	
	/// <summary>
	/// リストのアイテムがタップされた時に呼ばれます.
	/// 【長押しタップ.】
	/// </summary>
	/// <param name='data'>
	/// データ.
	/// </param>
	private void OnListItemTapLong( PartnerUserGridItem data )
	{
		// Assumes the row's parameter is a UserSearchData; any other value gives null here and
		// throws on the next line.
		var user_data = data.GetParameter() as UserSearchData;
		OnTransitionsUserProfile(user_data.m_UsrUserId);
	}

	/// <summary>
	/// Handles the buttons of the partner corps preset dialog, where Detail opens a unit's detail
	/// screen and Arcana opens the arcana detail dialog.
	/// </summary>
	void DialogCallback( object param )
	{
		PartnerCorpsPresetDialog item = param as PartnerCorpsPresetDialog;
		switch( item.GetBtnType() )
		{
		case PartnerCorpsPresetDialog.ePreCallbackType.Detail:
			MasterUnit.MasterUnitData masterUnitData = item.GetMasterUnitData();
			// Saves the dialog's scroll position so tapCorpsDetail can reopen the dialog at the
			// same point after the detail screen.
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "ReturnScrollBarPoint", item.GetScrollBarPoint() );
			OnTransitionsUnitDetail( masterUnitData.mst_id, SceneManager.eScreenState.UnitDetailMenu );
			break;
		case PartnerCorpsPresetDialog.ePreCallbackType.Arcana:
			MenuManager.Instance.ShowArcanaDetailDialog(
                    item.GetArcanaData().mst_arcana_id
                    ,ArcanaDetailDialog.eLayout.Detail
                    ,(int result)=>
					{
						// Only a result of 2 sends the reserve action for this arcana; the
						// callback returns true for every result.
						if( result == 2 )
						{
							GuildBattleManager.Instance.OnSendMessage(
			                    GuildBattleManager.eMessage.RunReserveActionForArcana,
			                    item.GetArcanaData().mst_arcana_id);
                        }
                        return true;
                    }
                    ,item.GetArcanaData().use_count
            );
			break;
		}
	}
	/// <summary>
	/// 編成のメンバがタップされた時に呼ばれます.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void tapCorpsDetail( PartnerUserGridItem item )
	{
		// The cast throws if the row's parameter is not a UserSearchData.
		UserSearchData data = (UserSearchData)item.GetParameter();
		tapCorpsDetail( data );
	}

	
	void tapCorpsDetail( UserSearchData data )
	{
		// 画面の遷移データのセットアップ.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("partnerSelectMenuUserData", data);

		// Takes the header stats for the preset dialog directly from the chosen user's data.
		PartnerCorpsPresetDialog.PresetStatusInfo info = new PartnerCorpsPresetDialog.PresetStatusInfo(
			data.m_unitAttribute,
			data.m_GradeCd,
			data.m_CorpsHp,
			data.m_CorpsAtk,
			data.m_CorpsDef,
			data.m_UserLv,
			data.m_UserPrisetComment,
			data.m_UserName,
			data.m_friendType
		);


		List<GuildMenuGuildBattlePositionActivityGridItem.InitData > corpsData = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();

		{
			// Front, support and common members come from parallel lists: the unit id list and
			// arcana id list at the same index describe one icon, and the arcana list must be at
			// least as long.
			for( int d=0; d<data.m_lFrontArcanaUnitIds.Count; ++d )
			{
				long unit_id   = data.m_lFrontArcanaUnitIds[d];
				int arcana_id = data.m_lFrontArcanaIds[d];
				
				Dictionary<string,object> Dic = new Dictionary<string, object>();
				Dic = SetDummyData(Dic);
				Dic.Add("mst_unit_id",unit_id);
				Dic.Add("mst_arcana_id",arcana_id);
				// A unit id of 0 gives a null unit, so that icon is shown with no unit data.
				UserUnitListData  ud = (unit_id!=0)?new UserUnitListData(Dic):null;
				GuildMenuGuildBattlePositionActivityGridItem.InitData ib = new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone,false,ud,d,GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Regular,data.m_unitAttribute);
				corpsData.Add( ib );
			}
		}

		{
			// Same build as the front loop, but marked as support arcana entries.
			for( int d=0; d<data.m_lSupportArcanaUnitIds.Count; ++d )
			{
				long unit_id   = data.m_lSupportArcanaUnitIds[d];
				int arcana_id = data.m_lSupportArcanaIds[d];
				
				Dictionary<string,object> Dic = new Dictionary<string, object>();
				Dic = SetDummyData(Dic);
				Dic.Add("mst_unit_id",unit_id);
				Dic.Add("mst_arcana_id",arcana_id);
				UserUnitListData  ud = (unit_id!=0)?new UserUnitListData(Dic):null;
				GuildMenuGuildBattlePositionActivityGridItem.InitData ib = new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone,false,ud,d,GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Support,data.m_unitAttribute);
				corpsData.Add( ib );
			}
		}

		// Same build again for the common arcana entries; d restarts at 0 in each group, so
		// indexes are per group.
		for( int d=0; d<data.m_lArcanaUnitIds.Count; ++d )
		{
			long unit_id   = data.m_lArcanaUnitIds[d];
			int arcana_id = data.m_lArcanaIds[d];
			
			Dictionary<string,object> Dic = new Dictionary<string, object>();
			Dic = SetDummyData(Dic);
			Dic.Add("mst_unit_id",unit_id);
			Dic.Add("mst_arcana_id",arcana_id);
			UserUnitListData  ud = (unit_id!=0)?new UserUnitListData(Dic):null;
			GuildMenuGuildBattlePositionActivityGridItem.InitData ib = new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone,false,ud,d,GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Common,data.m_unitAttribute);
			corpsData.Add( ib );
		}

		// A position saved by DialogCallback reopens the dialog at the same scroll point.
		object scrollPos = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnScrollBarPoint",true);
		float scrollPosY = 0.0f;
		if( scrollPos != null )
		{
			// A value that does not parse leaves the position at 0, the top.
			float.TryParse( scrollPos.ToString(), out scrollPosY );
		}

		MenuManager.Instance.ShowPartnerCorpsPresetDialog(
			info,
			corpsData,
			DialogCallback,
			scrollPosY
		);
	}


	/// <summary>
	/// Adds a fixed set of unit fields (level 99, stats of 1, zero ids) to the given dictionary and
	/// returns that same dictionary, so each icon differs only in mst_unit_id and mst_arcana_id.
	/// The keys must be absent beforehand, since Add throws on an existing key.
	/// </summary>
	Dictionary<string,object> SetDummyData( Dictionary<string,object> dic )
	{
		dic.Add("usr_user_unit_id",0);
		dic.Add("user_unit_lv",99);
		dic.Add("user_unit_exp",999);
		dic.Add("user_unit_hp",1);
		dic.Add("user_unit_atk",1);
		dic.Add("user_unit_def",1);
		dic.Add("user_unit_cure",1);
		dic.Add("user_unit_personality_cd",1);
		dic.Add("user_unit_limit_lv",99);
		dic.Add("user_unit_favorite_flag",0);
		dic.Add("ability_lv",1);
		dic.Add("leader_skill_lv",1);
		dic.Add("user_unit_soulup_cnt",0);
		dic.Add("get_date",string.Empty);
		dic.Add("usr_user_core_id1",0);
		dic.Add("usr_user_core_id2",0);


		return dic;
	}
	
	/// <summary>
	/// リスト内のアイコン部分がタップされた時に呼ばれます.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void OnListIconTap( object param )
	{
		PartnerUserGridItem item = param as PartnerUserGridItem;
		if( item == null ){return;}
	
		// An icon tap opens the corps preset dialog instead of toggling the pick.
		tapCorpsDetail( item );
	}

	/// <summary>
	/// 相方選択側のアイテムがタップされた時に呼ばれます.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void OnCallbackSelectItem( object param )
	{
		// Tapping a filled slot icon removes that pick and clears the highlight on its grid row.
		SelectPartnerUserSelectItem item = param as SelectPartnerUserSelectItem;
		if( item == null ){return;}

		UserSearchData userData = item.GetParameter();
		// An empty slot has no parameter, so tapping it does nothing.
		if( userData == null ){return;}

		bool isFind = false;
		int findPos = -1;
		long findPosKey = -1;
		// Finds the slot whose stored data is this same object and clears its icon; findPosKey
		// stays -1 when nothing matches.
		for( int i=0; i<m_selectPartnerUserSelectItem.Length; i++ )
		{
			if( m_dicSelectKeys.ContainsKey( i ) == true )
			{
				if( m_dicSelectData[m_dicSelectKeys[i]] == userData )
				{
					m_selectPartnerUserSelectItem[i].ClearParameter();
					isFind = false;
					findPos = i;
					findPosKey = userData.m_UsrUserId;
					break;
				}
			}
		}

		// いったん相方選択を解除.
		if( isFind == false )
		{
			// With no match, findPosKey is -1, which only passes this check if a user id of -1 is
			// picked.
			if( m_dicSelectData.ContainsKey(findPosKey) == true )
			{
				if( m_dicSelectData[findPosKey] == userData )
				{
					var basedata = GetListData();
					var baseListItems = basedata.ConvertAll<GridListItemContainer>( x=> x as GridListItemContainer );
					var items = baseListItems.ConvertAll<PartnerUserGridItem>( x=> new List<BaseGridItem>(x.GetItems())[0] as PartnerUserGridItem );

					// Find returns null if the selected user is not in the current list; then
					// only the selection is removed.
					var partnerUserItem = items.Find( x=>
						{
							UserSearchData data=x.GetParameter() as UserSearchData;
							return data.m_UsrUserId == findPosKey;
						});
					if( partnerUserItem != null )
					{
						partnerUserItem.SelectPartner( false, (ePosition)findPos );
					}
					// The slot is removed from both dictionaries, but the other slot icons are not
					// redrawn here.
					m_dicSelectData.Remove( findPosKey);
					m_dicSelectKeys.Remove( findPos );
				}
			}
		}
	}


	/// <summary>
	/// セレクトアイテム(アイコン)を一括更新.
	/// </summary>
	private void SetAllSelectItem()
	{
		// Each icon at index i shows the pick in slot i, or is cleared if that slot is empty.
		for( int i = 0; i < m_selectPartnerUserSelectItem.Length; i++)
		{
			if( m_dicSelectKeys.ContainsKey( i ) == true)
			{
				m_selectPartnerUserSelectItem[i].SetParameter(m_dicSelectData[m_dicSelectKeys[i]]);
			}
			else
			{
				m_selectPartnerUserSelectItem[ i ].ClearParameter();
			}
		}
	}

	/// <summary>
	/// Returns false when the coin cost of all picks, including one just added, is more than the
	/// player's coin; equal counts as enough.
	/// </summary>
	private bool CheckTotalUseCoin()
	{
		int useCoinTotal = 0;
		for( int i=0; i<CONST_MAX_SELECT; i++ )
		{
			if( m_dicSelectKeys.ContainsKey( i ) == true )
			{
				useCoinTotal = useCoinTotal + m_dicSelectData[m_dicSelectKeys[i]].m_nUseCoin; 
			}
		}

		if( SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin() < useCoinTotal )
		{
			return false;
		}

		return true;
	}


	/// <summary>
	/// 最初に選択されているユーザをハイライトしておく.
	/// </summary>
	/// <returns>The init select item.</returns>
	private IEnumerator SetInitSelectItem()
	{
		// Waits each frame until the grid creator has built its rows, since the lookups below need
		// them.
		while(!m_creator.initFinish){
			yield return null;
		}

		// The highlight position counts only picks found in the list; for example, with slots 0
		// and 2 picked and both listed, the rows are marked as Vanguard1 and Vanguard2.
		int nIdx = 0;

		for( int i = 0; i < CONST_MAX_SELECT; i++)
		{
			long checkUserId;
			if( m_dicSelectKeys.ContainsKey( i ) == false ){continue;}
			checkUserId = m_dicSelectKeys[i];

			// A pick whose user is not in m_lDefaultData is skipped and does not advance nIdx.
			for( int j=0; j<m_lDefaultData.Count; j++ )
			{
				long userId = m_lDefaultData[j].m_UsrUserId;
				if( userId == checkUserId )
				{
					UserSearchData data = m_dicSelectData[checkUserId];
					if( m_dicSelectData.ContainsKey( userId ) == true )
					{
						if( m_dicSelectData[userId] == data )
						{
							var basedata = GetListData();
							var baseListItems = basedata.ConvertAll<GridListItemContainer>( x=> x as GridListItemContainer );
							var items = baseListItems.ConvertAll<PartnerUserGridItem>( x=> new List<BaseGridItem>(x.GetItems())[0] as PartnerUserGridItem );

							var partnerUserItem = items.Find( x=>
								{
									UserSearchData data1=x.GetParameter() as UserSearchData;
									return data1.m_UsrUserId == userId;
								});
							partnerUserItem.SelectPartner( true, (ePosition)nIdx );
							nIdx++;
							break;
						}
					}
				}
			}
		}

	}
	
	//ユニットのソート処理
	private bool OnCallbackListSort (int i) {

		// The direction comes from the player data field, not from the sort dialog.
		int IsAsc = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortPartnerUserIsAsc;

		m_tmpSortCd = i;
		m_tmpSortAsc = IsAsc;




		// Sorts the candidates in place, so the order is kept for later rebuilds.
		m_lDefaultData.Sort( (UserSearchData a,UserSearchData b)=>
		{
			return UnitSort( a, b );
		});
		// Clears row highlights but keeps picks before the grid is rebuilt.
		ResetList( false );
		MakeList( m_lDefaultData );

		// Allows the creator to reset its scroll position to the start after the rebuild.
		m_creator.resetEnabled = true;
		m_creator.ResetPos();

		SetAllSelectItem();
		for( int j=0; j<m_selectPartnerUserSelectItem.Length; j++ )
		{
			m_selectPartnerUserSelectItem[j].SetCallback( OnCallbackSelectItem );
		}
		// Re-highlights the kept picks on the new rows once the creator has finished.
		SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SetInitSelectItem());

		// Returns true in every case, as the sort dialog's button function.
		return true;
	}


	private int UnitSort( UserSearchData aUnit, UserSearchData bUnit ) {
		// A stored value of 0 means ascending; any other value means descending.
		bool ascending = (m_tmpSortAsc == 0) ? true : false;

		switch (m_tmpSortCd) {
		//相方属性
		case (int)ePartnerSortCd.Friend:
		{
			// For the sort codes that use DiffTwoValue, a tie falls through to the friend-order
			// tiebreak and then to the last login time.
			int n = DiffTwoValue( aUnit.m_nFriendSortCd, bUnit.m_nFriendSortCd, ascending );
			if( n != 0 )
			{
				return n;
			}
			break;
		}
		//ログイン時間
		case (int)ePartnerSortCd.Login:
			// Login and coin sorts return at once, so equal values get no further tiebreak.
			return aUnit.m_lastLoginDate.CompareTo( bUnit.m_lastLoginDate ) * ( ascending ? 1 : -1 );
			
		//コスト
		case (int)ePartnerSortCd.Coin:
			return aUnit.m_nUseCoin.CompareTo( bUnit.m_nUseCoin ) * (ascending ? 1: -1);

		//ランク/強さ
		case (int)ePartnerSortCd.Rank:
		{
			int n = DiffTwoValue( aUnit.m_UserLv, bUnit.m_UserLv, ascending );
			if( n != 0  )
			{
				return n;
			}
			break;
		}
		//編成合計値
		case (int)ePartnerSortCd.Power:
		{
			int n = DiffTwoValue( aUnit.m_CorpsTotalParam, bUnit.m_CorpsTotalParam, ascending );
			if( n != 0  )
			{
				return n;
			}
			break;
		}
		//属性
		case (int)ePartnerSortCd.Attribute:
		{
			// The direction flag is inverted for attribute sorting.
			int n = DiffTwoValueAttribute( aUnit.m_unitAttribute, bUnit.m_unitAttribute, !ascending );
			if( n != 0  )
			{
				return n;
			}
			break;
		}
		//HP
		case (int)ePartnerSortCd.Hp:
		{
			int n = DiffTwoValue( aUnit.m_CorpsHp, bUnit.m_CorpsHp, ascending );
			if( n != 0  )
			{
				return n;
			}
			break;
		}
		//攻撃力
		case (int)ePartnerSortCd.Atk:
		{
			int n = DiffTwoValue( aUnit.m_CorpsAtk, bUnit.m_CorpsAtk, ascending );
			if( n != 0  )
			{
				return n;
			}
			break;
		}
		//防御力
		case (int)ePartnerSortCd.Def:
		{
			int n = DiffTwoValue( aUnit.m_CorpsDef, bUnit.m_CorpsDef, ascending );
			if( n != 0  )
			{
				return n;
			}
			break;
		}
		}


		//順番カウンター.
		{
			// Tiebreak for all cases that break out of the switch; for the Friend sort it repeats
			// the same comparison.
			int n = DiffTwoValue( aUnit.m_nFriendSortCd, bUnit.m_nFriendSortCd, ascending );
			if( n != 0  )
			{
				return n;
			}
		}
		
		//ログイン時間.
		return aUnit.m_lastLoginDate.CompareTo( bUnit.m_lastLoginDate ) * ( ascending ? 1 : -1 );
	}

	private int DiffTwoValue( int a, int b, bool asc )
	{
		// The sign gives the order: a=5, b=3 ascending returns 2, so a is placed after b;
		// descending returns -2.
		return (asc) ? a - b : b - a;
	}

	private int DiffTwoValueAttribute( int a, int b, bool asc )
	{
		// An attribute of 0 always places that user after the other, whatever the direction; a=0
		// and b=3 returns 1.
		if(a == 0)
		{
			return 1;
		}

		if(b == 0)
		{
			return -1;
		}

		return (asc) ? a - b : b - a;
	}

	/// <summary>
	/// Closes the loading indicator only if one is showing.
	/// </summary>
	private void CreatorInitFinishCallback()
	{
		if( MenuManager.Instance.IsShowIndicator() )
		{
			MenuManager.Instance.CloseIndicator();
		}
	}

	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		// Without animation the completion callback runs at once.
		if(!m_isScreenAnim)
		{
			_callback();
			return;
		}
		ScreenInSlide(false,_callback);
	}

	public override void ScreenOut(BaseMenu.OnComplete _callback)
	{
		if(!m_isScreenAnim)
		{
			_callback();
			// 左のエリアをタップして出た場合はこっち.
			m_isChangeAreaClick = false;
			return;
		}

		if( m_isChangeAreaClick == true )
		{
			// 出発位置保存.
			m_vAnimStartPosForMenuObject = GetRootMenuObj().transform.GetPos();

			// 目標座標.
			Vector4 goalPos = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos;

			// 移動中座標.
			float adjustY = -base.transform.GetPosY() + goalPos.w;

			// 移動距離設定.
			m_vAnimMoveValueForMenuObject.x = 0.0f;
			// Moves only vertically, from the saved start Y to the target Y, over 0.2 seconds.
			m_vAnimMoveValueForMenuObject.y = adjustY - m_vAnimStartPosForMenuObject.y;
			m_vAnimMoveValueForMenuObject.z = 0.0f;

			PlayScreenAnim( false, 0.2f, _callback );
		}
		else
		{
			ScreenOutSlide(false,_callback);
		}
		
		m_isChangeAreaClick = false;
	}
}
