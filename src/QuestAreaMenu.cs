/*
 * Runs the quest area selection screen, which shows either the chosen world's areas or the event
 * area list, depending on an "IsEvent" transfer value read in PreActions. OnEnable copies and
 * sorts the lists, reads the "World" transfer data and calls Init to build the scroll list. When
 * list setup finishes, a banner texture is downloaded and the last list item is enlarged to hold
 * it. Switching between the two lists reloads this same screen. Init then waits in a coroutine
 * until CompleteScreenOutHandler has removed the old items and set m_IsAreaChangeInitend back to
 * true. Tutorial overlays are chosen by m_TutorialIndex and advanced through CallbackNextTutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestAreaMenu : OokamiBaseMenu
{
	#region Declaration/Definition

	/// <summary>
	/// Gap in pixels, added both to the banner's Y offset and to the last list item's panel height.
	/// </summary>
	private const int BANNER_MARGIN_HEIGHT = 35;

	private const float CONST_NORMALQUEST_SCROLL_VIEW_POS_X = 0f;

	private const float CONST_SPECHIALQUEST_SCROLL_VIEW_POS_X = -5f;

	[SerializeField] private GameObject m_prefabAriaListItem;

	[SerializeField] private GameObject			m_topLatout;
	[SerializeField] private UIScrollBar		m_uiScrollBar;
	[SerializeField] private UIScrollView		m_uiScrollView;

	private QuestWorldData					m_world;
	private List<QuestAreaData>				m_areaList;
	private List<QuestAreaData>				m_eventList;

	[SerializeField] private GameObject		m_bookBg;

	[SerializeField] private UITexture		m_texBanner;

	/// <summary>
	/// 1 selects the event list; any other value shows the world's areas. It is set in PreActions
	/// and defaults to 0 when no transfer value exists.
	/// </summary>
	private int								m_isEvent;

    public bool m_isChangeAreaClick;     // QAコマンド用

	// TUTORIAL
	[SerializeField] GameObject				m_Tutorial;
	[SerializeField] GameObject[]			m_TutorialObject;
	[SerializeField] GameObject[]			m_TutorialTarget;
	[SerializeField] UILabel[]				m_TutorialMessage;
	public int								m_TutorialIndex = 0;
	public enum eTutorialIndex
	{
		QuestAreaTutorial01 = 0,		// 誰も倒せないモンスターへの挑戦部分※左の画面遷移へ
		QuestAreaTutorial02 = 1,		// 誰も倒せないモンスターへの挑戦部分※右の画面遷移へ

		QuestAreautorialEnd,     
	}

	public bool m_IsTutorialWait = false;

	#endregion // Declaration/Definition

	/// <summary>
	/// False from an area-change click until CompleteScreenOutHandler has removed the old list
	/// items; while false, Init defers list creation.
	/// </summary>
	private bool m_IsAreaChangeInitend = true;

	#region Public/Protected Methods

	/// <summary>
	/// A null or empty path hides the banner. Otherwise the download runs as a coroutine on the
	/// MenuManager instance rather than on this component.
	/// </summary>
	private void SetImage( string path )
	{
		if( string.IsNullOrEmpty( path )) {
			m_texBanner.gameObject.SetActive( false );
		} else {
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( LoadImage( path ));
		}
	}

	private IEnumerator LoadImage( string path ) {
		Texture2D texture = null;

		using( WWW www = new WWW( path )) {
			yield return www;

			// On a request error the banner is hidden and the coroutine ends before any list
			// resizing.
			if(( www != null ) && ( www.error == null ))
			{
				texture = www.textureNonReadable;
			}
			else {
				m_texBanner.gameObject.SetActive( false );
				yield break;
			}
		}

		// バナーの位置調整
		BaseScene scene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
		// Y = -(m_ScreenPos.y - m_ScreenPos.w) + 35; for example, y = 480 and w = -480 gives -(480
		// + 480) + 35 = -925.
		m_texBanner.transform.SetPosY( -(scene.m_ScreenPos.y + -scene.m_ScreenPos.w) + BANNER_MARGIN_HEIGHT );		

		// 画像領域を作る
		m_texBanner.gameObject.SetActive( true );
		m_texBanner.mainTexture = texture;
		m_texBanner.width = texture.width;
		m_texBanner.height = texture.height;
		
		// スクロールビューの大きさを書き換えないと、画像が綺麗に表示されない
		var item			= m_creator.GetListItem( m_creator.GetListItems().Count-1 );
		item.SetPanelHeight( item.GetPanelHeight() + texture.height + BANNER_MARGIN_HEIGHT );

		var size = item.GetCollSize();
		size.y = item.GetPanelHeight();
		item.SetCollSize( size );		
		
		// Waits one frame so the resized item is in place before the scroll view is refreshed.
		yield return null;
		
		// 更新
		m_creator.SetScrollViewEnabled( 0.0f );
	}

    /// <summary>
    /// Registers this screen and the prepare and quest list screens for preloading.
    /// </summary>
    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.QuestAreaMenu);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add((int)SceneManager.eScreenState.QuestPrepareMenu);
        m_PreLoadList.Add((int)SceneManager.eScreenState.QuestListMenu);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
        if( header != null ) {
            header.GetItemBoostRibbon.SetRanstarBoostInfo();
        }

		m_creator.SetSetupAnim(false, true);
		m_creator.SetPageProcEnabled(true);
		
		// The event areas are copied into a new list, so the sort below reorders only this copy
		// and not the player's list.
		object s_tmp = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserEventQuestList;
		List<QuestAreaData> tmp__list = s_tmp as List<QuestAreaData>;
		m_eventList = new List<QuestAreaData>();
		foreach (var item in tmp__list)
		{
			m_eventList.Add(item);
		}
		if (m_eventList.Count > 1)
		{
			// Descending area_sort, since the comparison is b minus a; for example, 5, 2, 9
			// becomes 9, 5, 2.
			m_eventList.Sort((a,b) => { return b.MasterData.area_sort - a.MasterData.area_sort; });
		}

		// ワールドのデータを取得して参照
		m_world		= SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "World", true ) as QuestWorldData;

		// エリアリスト取得
		if( m_isEvent != 1 ) {
			// m_areaList refers to the world's own list, so this sort also reorders
			// m_world.m_areaList.
			m_areaList	= m_world.m_areaList;		

			// 受信順ではなく、sortNoの降順にソート
			m_areaList.Sort( (a,b) => { return b.MasterData.area_sort - a.MasterData.area_sort; } );
		}

		// 初期化
		Init();			
		
		// The title bar's change-area button appears only when at least one event area exists.
		if (m_eventList.Count != 0)
		{
			SetupTitleBar(OnClickReturn, OnClickChangeArea, 0f);
		}
		else
		{
			SetupTitleBar(OnClickReturn, null, 0f);
		}

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "World", m_world );		
    }

	public override string GetTitleBarRightButtonOverlaySpriteName()
	{
		// Picks the overlay sprite by mode, so the button reflects the other list.
		return m_isEvent == 1 ? "questlist_other_normalbtn01" : "questlist_other_specialbtn01";
	}
	
	void Start()
	{
		// リストの初期化が終わったあとの
		m_creator.SetInitFinishCallback( ScrollListInitCallback );
	}

    void Update() {
		CheckSelfDelete();
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// In event mode the banner path comes from PlayerManager; otherwise it comes from the world
	/// data, which must be set.
	/// </summary>
	private void ScrollListInitCallback() {
		var path = m_isEvent == 1 ? SingletonMonoBehaviour<PlayerManager>.Instance.spAreaMenuBanner : m_world.BannerImagePath;
		SetImage( path );
	}

	public override void PreviousInit()
	{
		if( m_isInit ) {
			// 無いとドラムが一個ズレる
			m_creator.AutoResize( 0, 0 );
		}
	}
	
	#region SetCallback

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();

		// Hands the sorted event list back to the world menu.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "EventList", m_eventList );
		ScreenTransitions( SceneManager.eScreenState.QuestWorldMenu, true, false );
	}
	
	public void OnClickChangeArea()
	{
		// The level threshold is parsed from the text table, and int.Parse throws if that text is
		// not numeric. Only a move from the normal list to the event list is checked against the
		// player's level; a failed check shows a popup and stops.
		int validateSystemSettingLevel = int.Parse(TextGetter.Get("EventArea_Valid_Transition_UserRank"));
		if (m_isEvent == 0 && (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level < validateSystemSettingLevel))
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane (string.Empty, string.Format(TextGetter.Get("EventArea_Valid_Transition_Error"), validateSystemSettingLevel.ToString()));
			return;
		}

		// Inverts the mode for the reloaded screen: 0 becomes 1, and 1 becomes 0.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "IsEvent", m_isEvent == 1 ? 0 : 1 );	// アイコンを変換

		// With no world set, takes the world with the highest sort_no. If that world carries a
		// message, the next one is taken instead.
		if( m_world == null ) {
			var search = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserQuestList;
			search.Sort( (a,b) => { return b.MasterData.sort_no - a.MasterData.sort_no; } );
			m_world = search[0];

			// 最大解放年表を取得（開催中のイベントのメッセージは無視する）
			if( !string.IsNullOrEmpty( m_world.Message )) {
				m_world = search[1];
			}
		}
		
	    m_isChangeAreaClick = true;		// QAコマンド用
		// The next Init sees this as false and waits until the old items are removed.
		m_IsAreaChangeInitend = false;

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "World", m_world );
		// Reloads this same screen; ScreenOut sees m_isChangeAreaClick and animates upward.
		ScreenTransitions( SceneManager.eScreenState.QuestAreaMenu, true, false );
	}
	
	public void OnClickList(object obj)
	{
		OokamiSoundManager.PlaySeOk();

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "IsEvent", m_isEvent );
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "Area", ( QuestAreaData )obj );

		var area = ( QuestAreaData )obj;
		// Front-line areas force "IsEvent" to 1, overwriting the value set above.
		if (area.m_isFrontLine == 1) {
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "IsEvent", 1 );
			ScreenTransitions (SceneManager.eScreenState.QuestFrontLineAreaMenu, true, false);
			return;
		}
		// Wild hunt world areas open the map screen, and all other areas open the quest list.
		if (area.MasterData.mst_world_id == QuestMain.WILDHUNT_WORLDID)
		{
			ScreenTransitions( SceneManager.eScreenState.QuestWildHuntMapMenu, true, false );	
			return;
		}
		ScreenTransitions( SceneManager.eScreenState.QuestListMenu, true, false );		
	}

	public void OnClickDebugQuest()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions( SceneManager.eScreenState.QuestMenu, true, false );					// デバッグ画面
	}

	// TUTORIAL
	public void OnClickTutorial()
	{
		CallbackNextTutorial();
	}

	public void Init()
	{	
		// TUTORIAL
		if( !SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial )
		{
			m_Tutorial.SetActive(false);
		}
		else
		{
			m_Tutorial.SetActive(true);
			// Tutorial states before Pre08_02 show the first step; later states show the second.
			if(SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.Pre08_02 )
			{
				m_TutorialIndex = (int)eTutorialIndex.QuestAreaTutorial01;
			}
			else
			{
				m_TutorialIndex = (int)eTutorialIndex.QuestAreaTutorial02;
			}			
			StepTutorial();
		}

		List<QuestAreaData> sort;
		if (m_isEvent != 1)
		{
			// A copy is passed to the list builder, so it does not share the source list.
			sort = new List<QuestAreaData>(m_areaList);
		}
		else
		{
			sort = new List<QuestAreaData>(m_eventList);
		}

		// イベント用本
		m_bookBg.transform.localRotation = new Quaternion(0,180 * m_isEvent,0,0);

		// スクロールビュー再計算
		m_uiScrollView.transform.SetPosX( m_isEvent == 1 ? CONST_SPECHIALQUEST_SCROLL_VIEW_POS_X : CONST_NORMALQUEST_SCROLL_VIEW_POS_X ); 
		// The scroll bar's X is 240 in event mode and 290 otherwise.
		m_uiScrollBar.transform.SetPosX(  m_isEvent == 1 ? 240 : 290 );
		
		// TUTORIAL
		if (!m_IsAreaChangeInitend) 
		{
			// The coroutine is started on MenuManager, so it does not depend on this component's
			// coroutine host.
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(WaitRemoveListProc(sort));
        } 
		else 
		{
			CreateList<QuestAreaData>( sort, 1, OnClickList, null );
		}
	}

	// TUTORIAL
	IEnumerator WaitRemoveListProc(List<QuestAreaData> list)
	{
		// Polls once per frame until CompleteScreenOutHandler sets the flag.
		while(!m_IsAreaChangeInitend)
			yield return null;
		
		// Marks init done, so that PreviousInit performs its resize.
		m_isInit = true;
		CreateList<QuestAreaData>( list, 1, OnClickList, null );
	}

	public void GoToTutorial()
	{
		// Simulates a tap on the first item of the first grid container, so the list must already
		// be built.
		GridListItemContainer gridListItemContainer = m_creator.GetListItem(0) as GridListItemContainer;
		QuestAreaData area = gridListItemContainer.GetItems()[0].GetParameter() as QuestAreaData;
		OnClickList(area);
	}

	public Vector3 GetTopGravity()
	{
		return new Vector3( 0, SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y, 0 );
	}


	public override string GetTitleBarText()
	{
		// Event mode takes its title from the text table; normal mode takes the world's name.
		return m_isEvent == 1 ? TextGetter.Get( "Quest_SpecialMenuTitle" ) : m_world.MasterData.world_name;
	}

	// TUTORIAL
	public void StepTutorial()
	{
		LoadTutorial(m_TutorialIndex);
	}

	public void StepNextTutorial()
	{
		++m_TutorialIndex;
		LoadTutorial(m_TutorialIndex);
	}

	public void LoadTutorial( int index )
	{	
		for( int i = 0; i < m_TutorialObject.Length; i++ )
		{
			if( m_TutorialObject[i] != null )
			{
				if( i == index )
				{
					Vector3 tmp 	= m_TutorialObject[i].transform.localPosition;
					// diffHeight is the object's old Y minus the display area's top edge w. For
					// example, an object at 300 with w = 400 gives -100, so the object moves to
					// 400 and a target at 50 moves to -50.
					float diffHeight= tmp.y - SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea(m_PrefabAnchor).w;
					tmp.y			= SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea(m_PrefabAnchor).w;
					m_TutorialObject[i].transform.localPosition = tmp;	
					m_TutorialObject[i].SetActive(true);
					
					if( m_TutorialTarget[i] != null )
					{
						tmp 		= m_TutorialTarget[i].transform.localPosition;
						tmp.y		+= diffHeight;
						m_TutorialTarget[i].transform.localPosition = tmp;
					}

					// SE
					if (i == 0)
					{
						// 紙飛行機の飛翔
						OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_advice_point);
					}
					else
					{
						OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_advice_window);
					}

					if( m_TutorialMessage[i] != null)
					{
						string format = string.Empty;						
						string localKeyword = string.Empty;						
						format = TextGetter.Get("Format_TutorialQuestArea_Message");
						// The message key is built by formatting the index as two digits; for
						// example, index 1 inserts "01" into the format text.
						localKeyword = TextGetter.Get(string.Format(format, ((int)index).ToString("00")));
						OokamiUtil.SetLabelM(m_TutorialMessage[i], localKeyword);
					}
				}
				else
				{
					// Every object except the chosen index is hidden, so an index past the array
					// hides them all.
					m_TutorialObject[i].SetActive(false);
				}
			}
		}
	}
	public void HideTutorial()
	{	
			for( int i = 0; i < m_TutorialObject.Length; i++ )
		{
			if( m_TutorialObject[i] != null )
			{
					m_TutorialObject[i].SetActive(false);
			}
		}
	}

	public void CallbackNextTutorial()
	{				
		// TUTORIAL
		switch(m_TutorialIndex)
		{
		case (int)eTutorialIndex.QuestAreaTutorial01:
		case (int)eTutorialIndex.QuestAreaTutorial02:
			GoToTutorial();
			m_TutorialIndex++;
			LoadTutorial(m_TutorialIndex);
			break;
		default:
			++m_TutorialIndex;
			LoadTutorial(m_TutorialIndex);		
			break;
		}
	}

	#endregion // SetCallback

	protected override void PreActions()
	{
		// A missing transfer value falls back to normal mode.
		var tmp = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "IsEvent", true );
		if( tmp != null ) {
			m_isEvent = ( int )tmp;
		} else {
			m_isEvent = 0;
		}
		
		// Reports that preparation succeeded.
		m_PreActionCallback.Invoke( true );
	}


	/// <summary>
	/// Screens the in. 
	/// クエスト一覧から戻るときは、下からアニメーションしてくる
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		// クエスト一覧から戻るときは、下からアニメーションしてくる
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.QuestListMenu)
		{
			// When returning from the quest list, the root object starts offset to the display
			// area's top edge w and moves by the negated offset over 0.25 seconds, ending at zero.
			Vector4 dispArea		= SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos;
			m_vAnimStartPosForMenuObject.x = 0f;
			m_vAnimStartPosForMenuObject.y = -(base.transform.GetPosY()) + dispArea.w;
			m_vAnimStartPosForMenuObject.z = 0f;
			this.GetRootMenuObj().transform.SetPos(m_vAnimStartPosForMenuObject);
			
			m_vAnimMoveValueForMenuObject.x = 0f;
			m_vAnimMoveValueForMenuObject.y = -m_vAnimStartPosForMenuObject.y;
			m_vAnimMoveValueForMenuObject.z = 0f;
			
			PlayScreenAnim(true, 0.25f, _callback);
			return;
		}
		
        // Other origins use a slide whose direction depends on the mode.
        this.ScreenInSlide( m_isEvent == 0, _callback );
	}

	/// <summary>
	/// Screens the out.
	/// エリア選択をクリックしたときは、上のほうにアニメーションして消えていく
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public override void ScreenOut(BaseMenu.OnComplete _callback) 
	{

	    if( m_isChangeAreaClick == true ) {    // QA用コマンド

			// Moves from the current position to the display area's top edge over 0.2 seconds.
			m_vAnimStartPosForMenuObject = base.GetRootMenuObj().transform.GetPos();
			Vector4 dispArea = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos;
			float moveTopPosY = -(base.transform.GetPosY()) + dispArea.w;

			m_vAnimMoveValueForMenuObject.x = 0f;
			m_vAnimMoveValueForMenuObject.y = moveTopPosY - m_vAnimStartPosForMenuObject.y;
			m_vAnimMoveValueForMenuObject.z = 0f;

			PlayScreenAnim(false, 0.20f, _callback);
		}
	    else {
			// コールバックHandler
            this.ScreenOutSlide( m_isEvent == 0, _callback );
        }

        // The flag is cleared after every screen out, whichever animation ran.
        m_isChangeAreaClick = false;        // QA戻す
	}

    protected override void CompleteScreenOutHandler(BaseMenu.OnComplete _callback)
    {
        base.CompleteScreenOutHandler(_callback);
		if (!m_IsAreaChangeInitend)
		{
			int removeCount = m_creator.GetListItems().Count;
			// Removes items from the last index down to 0, so each remaining index stays valid
			// during removal.
			for (int i = removeCount; i > 0; i--)
			{
				m_creator.Remove(i - 1);
			}
			m_IsAreaChangeInitend = true;
		}
    }

	public void OnClickBanner() {		
		// 短形とボタンを消す。
		HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
		if( header != null ) {
			header.GetItemBoostRibbon.RanstarDisplayClear();
		}

		// The banner action comes from PlayerManager in event mode and from the world otherwise.
		// An empty action, or one that resolves to screen state None, opens nothing.
		string appliLayer = m_isEvent == 1 ? SingletonMonoBehaviour<PlayerManager>.Instance.spAreaMenuBannerAppLayer : m_world.BannerImageAction;
		if( string.IsNullOrEmpty( appliLayer )) {
			return;
		}

		var appSlotParam	= new ApplicationLayerObject( appliLayer );
		if( appSlotParam.ScreenState == SceneManager.eScreenState.None ) {
			return;
		}

		ApplicationLayerManager.Open( appSlotParam );
    }

	#endregion // Public/Protected Methods
}
