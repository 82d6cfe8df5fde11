/*
 * Runs the guild battle log screen, which shows two feeds: summary battle logs and guild chat,
 * each in a small list and a full-screen list. Each frame, Update compares the manager's latest
 * log timestamp or chat id with the values used for the last build, and starts a coroutine that
 * rebuilds both lists of the selected feed one after the other. The lists are built in sequence
 * because they share the base-class fields m_creator and prefabItems. Separate acknowledged values
 * drive the unread marks on the tabs. Chat is sent from the input popup, stamp and fixed-phrase
 * dialogs, and manager messages, all through OnApiSendChat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドバトルログ画面.
/// </summary>
public class GuildBattleLogMenu : OokamiBaseMenu {

	/// <summary>
	/// Indexes m_isCreateListInits; Num is the array length, not a list.
	/// </summary>
	private enum eListKind {
		Log,
		LogFull,
		Chat,
		ChatFull,
		Num,
	};

	/// <summary>
	/// Cap passed to OnCreateList2 for the small lists only; the full-screen lists pass no cap and
	/// get the default of -1.
	/// </summary>
	private const ushort CONST_CREATE_NORMAL_COUNT = 15;
	/// <summary>
	/// Upward shift applied in PreviousInit while the battle is in progress, e.g. a list at y 100
	/// moves to 310.
	/// </summary>
	private const int CONST_WINDOW_WATCHING = 210;

	[SerializeField] private GameObject m_rootInput;
	[SerializeField] private UILabel m_lblInputArea;
	[SerializeField] private UIButton m_btnStampOpen;
	[SerializeField] private GameObject m_rootBottom;
	[SerializeField] private UISprite m_sprBg;

	[SerializeField] private UISprite m_sprChatMark;
	[SerializeField] private UISprite m_sprActivityMark;
	[SerializeField] private UIButton m_btnChat;
	[SerializeField] private UIButton m_btnActivity;
	[SerializeField] private UIButton m_btnFullScreen;

	[SerializeField] private GuildBattleMenuActivityGridItemContainer m_prefabActivityContainer;
	[SerializeField] private GuildBattleMenuActivityGridItemContainer m_prefabActivityNormalContainer;
	[SerializeField] private GuildMenuChatGridItemContainer m_prefabChatContainer;


	[SerializeField] private ScrollListCreator	m_creatorLog;
	[SerializeField] private ScrollListCreator	m_creatorLogFullScreen;
	[SerializeField] private ScrollListCreator	m_creatorChat;
	[SerializeField] private ScrollListCreator	m_creatorChatFullScreen;

	[SerializeField] private GuildBattleChatMessagePoolGenerator m_ChatMessageGenerator;

	/// <summary>
	/// True until the first build of that list kind. OnCreateList2 skips waiting for the creator's
	/// previous init only while this is true.
	/// </summary>
	bool[] m_isCreateListInits = new bool[(int)eListKind.Num];

	//ログかチャットか
	bool m_isSelectTypeLog;//true:ログ

	//リスト生成完了まで操作不可にしたい
	private bool m_isListCreateDisable;
	/// <summary>
	/// Whether the full-screen lists are used instead of the small ones.
	/// </summary>
	private bool m_isFullScreen;

	/// <summary>
	/// Handle of the open input popup, used to read its shout state and to close it after a stamp
	/// or phrase is sent.
	/// </summary>
	private int m_InputDialogCode;

	/// <summary>
	/// Draft text restored when the input popup is reopened; cleared only after a send or an empty
	/// submit.
	/// </summary>
	private string m_strInputText = string.Empty;

	//リスト生成タイム
	private long m_lCreateLogLastTimeStamp;
	/// <summary>
	/// Markers of the data last used for a build. SetupStamp sets them to -1 so the first check
	/// always differs and builds.
	/// </summary>
	private long m_lCreateChatLastId;

	//確認済みタイムスタンプ
	private long m_lTmpActivityTimeStamp;
	/// <summary>
	/// Acknowledged values for the unread marks; a mark shows while the manager's value differs
	/// from these.
	/// </summary>
	private long m_lTmpTrnGuildChatId;



	/// <summary>
	/// Registers the manager message handler here, so it is in place before Start runs.
	/// </summary>
	private void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.GuildBattleLogMenu );
		m_PreLoadList.Add( m_ScreenNo );

		SingletonMonoBehaviour<GuildBattleManager>.Instance.AddSendCallbackMessage( OnReciveMessage );
	}

	// Use this for initialization
	void Start()
	{
		BaseMenuStart();

		for( int i = 0; i < (int)eListKind.Num; i++ )
		{
			// Every kind starts as first build, so the first OnCreateList2 call for it does not
			// wait on initFinish.
			m_isCreateListInits[ i ] = true;
		}

		// Places the input root at minus the screen height, using Configuration.DisplayToGame to
		// convert from display units to game units.
		float y = -Configuration.DisplayToGame( Screen.height );
		m_rootInput.transform.SetPosY( y );

		//スタンプ画像とアトラスの情報をローカルへロード
		StartCoroutine( SetupStamp() );

		// Must be active before OnChangeFullScreen, because UpdateScrollListDisp shows the small
		// lists only while m_rootBottom is active.
		m_rootBottom.SetActive( true );

		m_isSelectTypeLog = true;

		// Starts in small mode on the log tab; this also sets the tab sprites and hides the
		// background.
		OnChangeFullScreen(false);
	}

	/// <summary>
	/// チャット画面を表示してもらう時にリロードが入るので、大きさセットする
	/// </summary>
	private void OnEnable()
	{
		// The stamp size is set on every enable, not once in Start, because showing the chat
		// reloads the view.
		GuildMenuChatGridItemParts.SetStampSize( 160 );
	}

	// Update is called once per frame
	void Update() 
	{
		// Runs before the list check so that a deleted screen starts no further build.
		CheckSelfDelete();

		if ( CheckCreateList() )
		{
			StartCoroutine( OnCreateList() );
		}

		if( m_creatorLog.gameObject.activeSelf || m_creatorLogFullScreen.gameObject.activeSelf )
		{
			// Seeing either log list counts as reading it, so the activity mark clears.
			OnUpdateTmpActivityTimeStamp();
		}
		UpdateMarkIcon( IsActivityMarkDisp(), m_sprActivityMark );

		if( m_creatorChat.gameObject.activeSelf || m_creatorChatFullScreen.gameObject.activeSelf )
		{
			OnUpdateTmpChatId();
		}
		// While no chat id has been acknowledged yet, the current latest id is taken as read, so
		// the backlog at open does not light the chat mark.
		if( m_lTmpTrnGuildChatId == 0 )
		{
			OnUpdateTmpChatId();
		}
		UpdateMarkIcon( IsChatMarkDisp(), m_sprChatMark );
	}

	/// <summary>
	/// Sets the layout and the init callbacks of all four creators before any list is built.
	/// </summary>
	public override void PreviousInit()
	{
		// 作戦中の場合はリストの表示位置を一つ上にずらして表示する
		if ( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == GuildBattleManager.eBattleCd.Battle )
		{
			Vector3 chatPos = m_creatorChat.gameObject.transform.localPosition;
			chatPos.y += CONST_WINDOW_WATCHING;
			m_creatorChat.gameObject.transform.localPosition = chatPos;

			Vector3 logPos = m_creatorLog.gameObject.transform.localPosition;
			logPos.y += CONST_WINDOW_WATCHING;
			m_creatorLog.gameObject.transform.localPosition = logPos;

			Vector3 bottomRootPos = m_rootBottom.gameObject.transform.localPosition;
			bottomRootPos.y += CONST_WINDOW_WATCHING;
			m_rootBottom.gameObject.transform.localPosition = bottomRootPos;
		}

		// Small lists take 50 and full-screen lists 80 as the second AutoResize argument.
		m_creatorLog.AutoResize( 0, 50 );
		m_creatorLog.SetSetupAnim( false, true );
		m_creatorLog.SetInitFinishCallback( ScrollListInitCallbackLog );
		//
		m_creatorLogFullScreen.AutoResize( 0, 80 );
		m_creatorLogFullScreen.SetSetupAnim( false, true );
		m_creatorLogFullScreen.SetInitFinishCallback( ScrollListInitCallbackLogFullScreen );
		//
		m_creatorChat.AutoResize( 0, 50 );
		m_creatorChat.SetSetupAnim( false, true );
		m_creatorChat.SetInitFinishCallback( ScrollListInitCallbackChat );
		//
		m_creatorChatFullScreen.AutoResize( 0, 80 );
		m_creatorChatFullScreen.SetSetupAnim( false, true );
		m_creatorChatFullScreen.SetInitFinishCallback( ScrollListInitCallbackChatFullScreen );
	}

	/// <summary>
	/// The init callbacks run when a creator finishes. Each one pads the last item so the list end
	/// is not cut off; for example, a last item 120 high becomes 150 here.
	/// </summary>
	private void ScrollListInitCallbackLog()
	{
		List<BaseListItemContainer> itemList = m_creatorLog.GetListItems();
		// Lists with 0 or 1 items are left unchanged.
		if (itemList != null && itemList.Count > 1)
		{
			var lastItem = itemList.Count - 1;
			var height = itemList[lastItem].GetPanelHeight();
			// 末尾にマージンを付加する
			itemList[lastItem].SetPanelHeight(height + 30);
		}
	}

	private void ScrollListInitCallbackLogFullScreen()
	{
		List<BaseListItemContainer> itemList = m_creatorLogFullScreen.GetListItems();
		if (itemList != null && itemList.Count > 1)
		{
			var lastItem = itemList.Count - 1;
			var height = itemList[lastItem].GetPanelHeight();
			// 末尾にマージンを付加する
			itemList[lastItem].SetPanelHeight(height + 80);
		}
	}

	private void ScrollListInitCallbackChat()
	{
		List<BaseListItemContainer> itemList = m_creatorChat.GetListItems();
		if (itemList != null && itemList.Count > 1)
		{
			var lastItem = itemList.Count - 1;
			var height = itemList[lastItem].GetPanelHeight();
			// Sets the height to its own value, so the small chat list gets no extra margin.
			itemList[lastItem].SetPanelHeight(height);
		}
	}

	private void ScrollListInitCallbackChatFullScreen()
	{
		List<BaseListItemContainer> itemList = m_creatorChatFullScreen.GetListItems();
		// Pads the last item only when the item count equals the manager's current chat count;
		// with 0 chats, an empty item list also matches.
		if (itemList != null && itemList.Count == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetChatList().Count)
		{
			var lastItem = itemList.Count - 1;
			var height = itemList[lastItem].GetPanelHeight();
			// 末尾にマージンを付加する
			itemList[lastItem].SetPanelHeight(height + 50);
		}
	}

	/// <summary>
	/// スタンプ関連のセットアップ
	/// </summary>
	IEnumerator SetupStamp()
	{
		// These lines run at once, in Start, before the first yield, so Update never sees the
		// default 0 markers.
		m_lTmpActivityTimeStamp = 0;
		m_lTmpTrnGuildChatId = 0;

		m_lCreateLogLastTimeStamp = -1;
		m_lCreateChatLastId = -1;

		//リクエストデータ
		List<ResourceRequestData> request_list = MasterStamp.GetRquestData();
		ResourceAtlas.Request( request_list );

		for ( int i = 0; i < request_list.Count; ++i )
		{
			ResourceRequestData data  = request_list[ i ];
			// Yields one frame per check until each requested atlas reports loaded; an empty
			// request list ends at once.
			while( false == ResourceAtlas.IsLoadCompleate( data.m_uKey )  )
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// 入力ダイアログを開く.
	/// </summary>
	public void OnClickInput()
	{
		// Opens the popup with the saved draft and registers four callbacks: submit, stamp, fixed
		// phrase and close.
		m_InputDialogCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowInputGuildBattlePopup( 
			m_strInputText, 
			(text) => {
				// The draft is stored first, so text that is too long survives the false return
				// below.
				m_strInputText = text;

				if (string.IsNullOrEmpty(text))
				{
					// An empty submit resets the label to the tap-here text and sends nothing.
					m_lblInputArea.text = OokamiConst.GetInputTapHereText();
				}
			    else
				{
					if (text.Length > OokamiConst.GUILD_CHAT_MAX_LENGTH)
					{
						SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Chat_Over"), null, null, BaseDialog.eTextAnchor.Center);
						return false;
					}
					else
					{
						// The shout flag is read from the live popup through the stored handle, so
						// this has to run while the popup is open.
						bool isShout = ((InputGuildBattlePopup)SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(m_InputDialogCode)).IsShout();
						OnApiSendChat(text, isShout);
					}
				}
				m_strInputText = string.Empty;
				return true;

			},
			(category) => {
				// After a stamp or phrase is sent, the callback closes the input popup through
				// m_InputDialogCode.
				OpenStampDialog( category, ()=>{
					SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( m_InputDialogCode );
				} );
			},
			(category) => {
				OpenFixPhraseDialog( category, ()=>{
					SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( m_InputDialogCode );
				} );
			},
			(param) => {
				// Saves the popup's current text as the draft before returning false.
				OnClickClose(param);
				return false;
			}
			);
	}
	
	/// <summary>
	/// リストを作成するかどうか
	/// </summary>
	private bool CheckCreateList()
	{
		// Blocks a second build while one is running, and any build before the manager finishes
		// initializing.
		if( m_isListCreateDisable ||  false == SingletonMonoBehaviour<GuildBattleManager>.Instance.IsInitializeEnd() )
		{
			return false;
		}

		//ログかチャットのリスト。ログの場合、最終更新時間を
		if ( m_isSelectTypeLog )
		{
			// Builds only if the latest timestamp differs from the one captured at the last build.
			if( m_lCreateLogLastTimeStamp == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp() )
			{
				return false;
			}

			//表示するログが無い場合、リストを作っても意味ないので作らない。
			List<GuildBattleActivityList> list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetActivityList(); 
			// An empty or null feed never builds, so the previous list stays on screen.
			if( null == list || 0 >= list.Count )
			{
				return false;
			}
		}
		else
		{
			// The chat feed uses the latest chat id in the same way.
			if( m_lCreateChatLastId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId() )
			{
				return false;
			}

			List<GuildActivityChatList> list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetChatList(); 
			if( null == list || 0 >= list.Count || 0 >= list.Count )
			{
				return false;
			}
		}
		return true;
	}

	private IEnumerator OnCreateList()
	{
		//ランキング負荷調整中はrpc通信読み込みをしない
		if ( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
		{
			// Returns before m_isListCreateDisable is set, so Update tries again on each later
			// frame until the mission flag clears.
			yield break;
		}


		// Keeps CheckCreateList false until this coroutine finishes, so Update cannot start
		// overlapping builds.
		m_isListCreateDisable = true;

		if( m_isSelectTypeLog )
		{
			List<GuildBattleActivityList> list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetActivityList();

			//ここまでの通信でデータが追加されている可能性もあるので、作成時点のタイムスタンプを保持しておきたい
			m_lCreateLogLastTimeStamp = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp();
			List<GuildBattleActivityList> logList = new List<GuildBattleActivityList>();
			for( int i = 0; i < list.Count; i++ )
			{
				// Only entries with the summary flag set go into either log list.
				if( list[ i ].m_bSummaryFlag )
				{
					logList.Add( list[ i ] );
				}
			}


			//促しも表示するリスト作成
			yield return StartCoroutine( OnCreateList2( logList, eListKind.Log, m_creatorLog, m_prefabActivityNormalContainer, CONST_CREATE_NORMAL_COUNT ) );



			//全画面表示するリスト作成
			List<GuildBattleMenuLogListItem.InitData> initList = new List<GuildBattleMenuLogListItem.InitData>();
			for( int i = 0; i < list.Count; i++ )
			{
				GuildBattleActivityList activity = list[ i ];

				//促しが入っていたら無視
				if( !activity.m_bSummaryFlag )
				{
					continue;
				}
				GuildBattleUnitInfo info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( activity.m_lUsrUserId );

				if( null != info ){

					// Entries with known unit info carry its number, sprite and atlas. Unknown
					// users get the placeholders -1, an empty sprite name and a null atlas.
					initList.Add( new GuildBattleMenuLogListItem.InitData( info.m_nNo, info.m_strSpriteName, info.m_uiAtlas, activity, 0 ) );
				}
				else
				{
					initList.Add( new GuildBattleMenuLogListItem.InitData( -1, string.Empty, null, activity, 0 ) );
				}
			}

			yield return StartCoroutine( OnCreateList2( initList, eListKind.LogFull, m_creatorLogFullScreen, m_prefabActivityContainer ) );

		}
		else
		{
			List<GuildActivityChatList> m_ChatList = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetChatList();
			List<GuildActivityUserList> m_UserList = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetChatUserList();

			
			List<GuildMenuChatGridItemParts.ChatData> chatdataList = new List<GuildMenuChatGridItemParts.ChatData>();
			long myUsrUserId = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;

			//ギルドバトルのアトラス
			UIAtlas atlasGuildBattle = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildBattleAtlas();

			for( int i = 0; i < m_ChatList.Count; i++ )
			{
				GuildActivityChatList chat = m_ChatList[ i ];
				GuildActivityUserList user = null;
				// Linear search per message; user stays null when the poster is not in the chat
				// user list.
				for( int k = 0; k < m_UserList.Count; k++ )
				{
					if( m_UserList[k].m_UsrUserId == chat.m_UsrUserId )
					{
						user = m_UserList[ k ];
						break;
					}
				}


				UIAtlas uiAtlas = null;
				string spriteName = string.Empty;
				//スタンプ表示するか
				int stampId = GuildDataManager.OnParseChatStampId( chat.m_strMessage );
				// OnParseChatStampId returns -1 for a message with no stamp, and then the sprite
				// is empty and the atlas null.
				if( stampId != -1 )
				{
					spriteName = GuildDataManager.MakeChatStampSpriteName( stampId );
					uiAtlas = GuildDataManager.GetChatStampAtlas( stampId );
				}

				//ユニット番号をとりにいく
				GuildBattleUnitInfo info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( chat.m_UsrUserId );

				// Decides the side of the bubble by comparing the poster with the local player's
				// id.
				bool isMyTalk = myUsrUserId == chat.m_UsrUserId;
				chatdataList.Add( new GuildMenuChatGridItemParts.ChatData(
					isMyTalk, user, chat, spriteName, uiAtlas, info != null ? info.m_nNo : -1, atlasGuildBattle ) );
			}

			//ここまでで追加されている可能性もあるので、作成時最後idを保持しておく
			m_lCreateChatLastId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId();


			//促しも表示するリスト作成
			yield return StartCoroutine( OnCreateList2( chatdataList, eListKind.Chat, m_creatorChat, m_prefabChatContainer, CONST_CREATE_NORMAL_COUNT ) );


			//全画面表示するリスト作成
			yield return StartCoroutine( OnCreateList2( chatdataList, eListKind.ChatFull, m_creatorChatFullScreen, m_prefabChatContainer ) );
		}

		// Clears the shared base-class references and re-enables building after both lists of the
		// feed are done.
		m_creator = null;
		prefabItems = null;
		m_isListCreateDisable = false;
	}

	/// <summary>
	/// Builds one list through the base-class CreateListReverse, which works on the shared
	/// m_creator and prefabItems. Callers therefore yield on this coroutine before building the
	/// next list.
	/// </summary>
	private IEnumerator OnCreateList2<T>( List<T> dataList, eListKind kind, ScrollListCreator creator, GridListItemContainer container, int create_max_count = -1 )
	{
		m_isInit = m_isCreateListInits[ (int)kind ];
		m_creator = creator;


		if( false == m_isInit )
		{
			// On later builds, waits for the creator's previous init to finish before it is
			// reused.
			while( m_creator.initFinish == false )
			{
				yield return null;
			}
		}

		prefabItems = container;
		m_creator.SetPageProcEnabled( true );
		// Passes 1 as the second argument and the cap, where -1 means no cap.
		this.CreateListReverse( dataList , 1, create_max_count );

		m_isCreateListInits[ (int)kind ] = false;

		// Returns only after the creator reports its init finished, so the next list may safely
		// use the shared fields.
		while( m_creator.initFinish == false )
		{
			yield return null;
		}
	}

	/// <summary>
	/// 全画面表示か小画面表示かの切り替え
	/// </summary>
	private void OnChangeFullScreen( bool isEnable )
	{
		m_isFullScreen = isEnable;

		m_creatorLog.gameObject.SetActive( !isEnable );
		m_creatorLogFullScreen.gameObject.SetActive( isEnable == true );
		m_creatorChat.gameObject.SetActive( !isEnable );
		m_creatorChatFullScreen.gameObject.SetActive( isEnable == true );


		if( isEnable )
		{
			// The full-screen view shows the background at 0.85 alpha; the small view hides it.
			m_sprBg.alpha = 0.85f;
			m_sprBg.gameObject.SetActive( true );
		}
		else
		{
			m_sprBg.alpha = 0.0f;
			m_sprBg.gameObject.SetActive( false );
		}


		// This call decides the final visibility, so the list activations above are overridden by
		// the selected type.
		UpdateScrollListDisp();
	}

	/// <summary>
	/// リストの表示アクティブ表示更新
	/// </summary>
	private void UpdateScrollListDisp()
	{
		if( m_isFullScreen )
		{
			m_creatorLogFullScreen.gameObject.SetActive( m_isSelectTypeLog );
			m_creatorChatFullScreen.gameObject.SetActive( !m_isSelectTypeLog );
			m_creatorLog.gameObject.SetActive( false );
			m_creatorChat.gameObject.SetActive( false );
		}
		else
		{
			// Small lists stay hidden while m_rootBottom is inactive, even for the selected type.
			m_creatorLog.gameObject.SetActive( m_isSelectTypeLog && m_rootBottom.activeSelf );
			m_creatorChat.gameObject.SetActive( !m_isSelectTypeLog && m_rootBottom.activeSelf );
			m_creatorLogFullScreen.gameObject.SetActive( false );
			m_creatorChatFullScreen.gameObject.SetActive( false );
		}

		m_btnFullScreen.normalSprite = m_isFullScreen ? "guildbattle_btn_tabclose01" : "guildbattle_btn_tablist01";
		// A tab uses its "on" sprite only when its type is selected and a list for it is visible.
		m_btnActivity.normalSprite = ( m_isSelectTypeLog && ( m_rootBottom.activeSelf || m_isFullScreen ) )? "guildbattle_btn_tabwarsituationon01" : "guildbattle_btn_tabwarsituation01";
		m_btnChat.normalSprite =  ( !m_isSelectTypeLog && ( m_rootBottom.activeSelf || m_isFullScreen ) )? "guildbattle_btn_tabchaton01" : "guildbattle_btn_tabchat01";
	}

	/// <summary>
	/// ログ一覧かチャット一覧かの切り替え
	/// </summary>
	private void OnChangeType( bool isLogEnable )
	{
		m_isSelectTypeLog = isLogEnable;
		UpdateScrollListDisp();
	}
	/// <summary>
	/// Tab behaviour. In full screen, pressing the selected tab returns to small mode, and the
	/// other tab switches feed. In small mode, pressing the tab whose list is shown and selected
	/// enlarges it, and a tab whose list is hidden switches feed. A visible but unselected tab does
	/// nothing.
	/// </summary>
	void OnChangeType( bool changeLog, bool isActiveSelf )
	{
		if( m_isFullScreen )
		{
			if( m_isSelectTypeLog == changeLog )
			{
				OokamiSoundManager.PlaySeOk();
				OnChangeFullScreen( false );
			}
			else
			{
				OokamiSoundManager.PlaySeOk();
				OnChangeType( changeLog );
			}
		}
		else
		{
			if( isActiveSelf )
			{
				if( m_isSelectTypeLog == changeLog )
				{
					OokamiSoundManager.PlaySeOk();
					OnChangeFullScreen( true );
				}
			}
			else
			{
				OokamiSoundManager.PlaySeOk();
				OnChangeType( changeLog );
			}
		}

	}

	private void UpdateMarkIcon( bool isActive, UISprite icon )
	{
		// The notice sound plays only when the mark goes from hidden to shown, not on every frame
		// it stays visible.
		if ( !icon.gameObject.activeSelf && isActive )
		{
			//ユーザー関連で動きがあったとき
			OokamiSoundManager.PlaySeOneShot( eSeId.GuildBattle_GB_User_Notice, 0, 0 );
		}
		icon.gameObject.SetActive( isActive );
	}

	private bool IsChatMarkDisp()
	{
		return m_lTmpTrnGuildChatId != SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId();
	}
	private void OnUpdateTmpChatId()
	{
		m_lTmpTrnGuildChatId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId();
	}
	private bool IsActivityMarkDisp()
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp() != m_lTmpActivityTimeStamp;
	}
	private void OnUpdateTmpActivityTimeStamp()
	{
		m_lTmpActivityTimeStamp = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp();
	}

	/// <summary>
	/// ギルドチャット送信.
	/// </summary>
	private void OnApiSendChat( string message, bool isShout = false, bool isShowIndicator = true )
	{
		NetworkAPI_GuildSendChat req = new NetworkAPI_GuildSendChat();
		// Sends the manager's latest chat id along with the message and flags.
		req.Run( message, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId(), isShout, isShowIndicator );
	}

	private void OnReciveMessage( GuildBattleManager.eMessage message, object param )
	{
		switch( message )
		{
		case GuildBattleManager.eMessage.SendChatMessage:
			{
				//手動でチャットを送信した場合
				OnApiSendChat( (string)param, false, false );
			}
			break;

		case GuildBattleManager.eMessage.IndicationEndSendAttack:
		case GuildBattleManager.eMessage.IndicationEndSendInterference:
			{
				//演出会議終了して、攻撃送信してきた場合
				if ( GuildBattleManager.eMessage.IndicationEndSendAttack == message ||
					 GuildBattleManager.eMessage.IndicationEndSendInterference == message )
				{
					// Both indication-end messages send their text with the indicator shown.
					OnApiSendChat( (string)param, false, true );
				}
			}
			break;

		case GuildBattleManager.eMessage.ActivityChatList:
			{
				// Incoming feeds are passed to the pool generator with as-casts; a payload of
				// another type arrives there as null.
				m_ChatMessageGenerator.OnReciveChatList( param as List<GuildActivityChatList> );
			}
			break;

		case GuildBattleManager.eMessage.ActivityList:
			{
				m_ChatMessageGenerator.OnReciveActivityList( param as List<GuildBattleActivityList> );
			}
			break;
		}
	}

	private void OpenStampDialog( GuildChatStampDialog.eCategory category, System.Action callback=null )
	{
		GuildDataManager.OpenChatStampDialog( category, ( result_data )=>{
			// Selected stamps are sent as normal, non-shout messages with the indicator shown; the
			// extra callback runs after the send.
			OnApiSendChat( result_data.m_strMessage, false, true );
			if( null != callback ) callback();
		} );
	}
	/// <summary>
	/// 定型文画面を開き、選んだ定型文を送信する。
	/// </summary>
	private void OpenFixPhraseDialog( GuildChatStampDialog.eCategory category,System.Action callback=null )
	{
		GuildDataManager.OpenChatFixedPhraseDialog( category, ( ret_data )=>{
			OnApiSendChat( ret_data.m_strMessage, false,true );
			if( null != callback ) callback();
		} );
	}

	/// <summary>
	/// 全画面表示ボタンを押した
	/// </summary>
	public void OnClickFullScreen()
	{
		OokamiSoundManager.PlaySeOk();
		OnChangeFullScreen(!m_isFullScreen);
	}

	/// <summary>
	/// 作戦ログボタンを押した
	/// </summary>
	public void OnClickActivity()
	{
		OnChangeType( true, m_creatorLog.gameObject.activeSelf );
	}

	/// <summary>
	/// チャットボタンを押した
	/// </summary>
	public void OnClickChat()
	{
		OnChangeType( false, m_creatorChat.gameObject.activeSelf );
	}

	/// <summary>
	/// スタンプボタンを押した
	/// </summary>
	public void OnClickStamp()
	{
		OokamiSoundManager.PlaySeOk();
		// Opens on the category that GetOpenStampDialogCategoryPrev returns.
		OpenStampDialog( GuildDataManager.GetOpenStampDialogCategoryPrev(), null );
	}

	/// <summary>
	/// 定型文ボタンを押した
	/// </summary>
	public void OnClickFixedPhrase()
	{
		OokamiSoundManager.PlaySeOk();
		OpenFixPhraseDialog( GuildChatStampDialog.eCategory.FixedPhrase, null );
	}
	private void OnClickClose( object param )
	{
		InputTextDialog dialog = param as InputTextDialog;
		// Saving the text here is what lets OnClickInput reopen the popup with the unsent draft.
		m_strInputText = dialog.GetWriteMessage();
	}

	/// <summary>
	/// 画面インのリクエストが、OnScreenAnimComplete か OnScreenAnimFail のいずれかのメソッドを呼び出されていることを前提としている
	/// </summary>
	public override void ScreenIn( BaseMenu.OnComplete _callback )
	{
		// Moves the screen to x 0 before reporting screen-in complete to the callback.
		this.transform.SetPosX( 0.0f );

		CompleteScreenInHandler( _callback );
	}
}
