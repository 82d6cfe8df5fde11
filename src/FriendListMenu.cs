/*
 * Shows the player's friend, follow and follower lists as three tabs, each with its own scroll
 * list creator and scroll bar. PreActions resets all state, loads the saved sort settings for each
 * tab and asks the server for all three lists. On success the response fills m_lDefaultData, sets
 * the tab badges and counts, and then sorts and shows one tab: the friend tab, or the tab named by
 * transferred sort keys. ListSort sorts a tab's full list in place, clears every tab's pages and
 * display lists, and rebuilds pages of 20 for that tab only, so a tab handler rebuilds any tab
 * whose display list is empty. Update appends the next page when the scroll bar nears the bottom,
 * and OnDestroy writes the sort settings back.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Derives from OokamiBaseMenu and uses its inherited members m_PreLoadList, m_ScreenNo,
/// m_PreActionCallback, m_creator, m_isInit, m_noItemObject and prefabItems. m_showCategory holds
/// the active tab index. SearchUserList and SetActiveCategory set it, and Update, the sort dialog
/// and SetLblFriendNum read it.
/// </summary>
public class FriendListMenu : OokamiBaseMenu
{
	#region VALIABLE

	  /// <summary>
	  /// Passed to the search API as its int value. All stores the three lists together without
	  /// paging them, while each of the other codes fetches one list and pages it straight away.
	  /// </summary>
	  public enum eFriendSearchCd
	  {
		    All,
		    Friend,
		    Follow,
		    Follower
	  }

	  /// <summary>
	  /// Indexes every per-tab array in this class: creators, scroll bars, badges, page counters,
	  /// m_lDefaultData and sort settings. Num (3) bounds the loops and sizes the sort arrays, so
	  /// the serialized arrays need at least three entries.
	  /// </summary>
	  public enum eFriendTabCategory
	  {
		    Friend,  // 0
		    Follow,
		    Follower,
		    Num
	  }

	  /// <summary>
	  /// Sort codes stored in m_tmpSortCds and matched against m_tmpStCd in UnitSort. Num and any
	  /// unknown value fall to UnitSort's default branch, which orders by grade only.
	  /// </summary>
	  public enum eFriendSortCd
	  {
		    Login,
		    RegistDate,
		    Friend,
		    UserRank,
		    Power,
		    Attribute,
		    Hp,
		    Atk,
		    Def,
		    Num	
	  }

	  private const string CONST_TEX_NAME_FRIEND_ICON = "common_other_usermark13";
	  private const string CONST_TEX_NAME_FOLLOW_ICON = "common_other_bigrentext11";
	  private const string CONST_TEX_NAME_FOLLOWER_ICON = "common_other_bigrentext12";
	  /// <summary>
	  /// Page size for SetPageListData. For example, a tab of 45 users splits into pages of 20, 20
	  /// and 5.
	  /// </summary>
	  private const int CONST_MAX_PAGE_ITEM = 20;
	  /// <summary>
	  /// Sprites that CloseUserProfileDialog puts on a row's friend-type mark for friend types 1, 2
	  /// and 3.
	  /// </summary>
	  private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
	  private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
	  private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";

	  // ページ生成list - リスト共通スクローラー.
	  [SerializeField]
	  private ScrollListCreator[] m_creatorArray = null;

	  // スクロールバー.
	  [SerializeField]
	  private UIScrollBar[] m_ScrollBarArray = null;

	  private	bool[] m_isAllGetDisp = new bool[2];

	  /// <summary>
	  /// Full list for each tab as received from the server, indexed by eFriendTabCategory.
	  /// ListSort sorts it in place, and every page is cut from it. ResetList(true) swaps in a new
	  /// array whose slots stay null until the search response fills them.
	  /// </summary>
	  private List<UserSearchData>[] m_lDefaultData = new List<UserSearchData>[3];

	  /// <summary>
	  /// Message lists read by SetNoItemLabel and the message-count helpers. While it is null,
	  /// SetNoItemLabel only sets the label text.
	  /// </summary>
	  private List<List<UserMessageData>> m_MessageListList;

	  // ページ生成list - ユーザーリストを作る際の値の格納場所.
	  private List<List<UserSearchData>> m_aUserFriendList = new List<List<UserSearchData>>();
	  /// <summary>
	  /// Each of the three page lists holds one inner list per page of up to CONST_MAX_PAGE_ITEM
	  /// users. SetPageListData appends the pages, and CreateAddList reads them by page number.
	  /// </summary>
	  private List<List<UserSearchData>> m_aUserFollowList = new List<List<UserSearchData>>();
	  private List<List<UserSearchData>> m_aUserFollowerList = new List<List<UserSearchData>>();
	 
	  // ページ生成list - リストにアイテムを生成して当てはめる.
	  private List<UserSearchData> m_lDispFriendList = new List<UserSearchData>();
	  /// <summary>
	  /// The three display lists hold every user already handed to a tab's scroll list.
	  /// CreateAddList appends one page and passes the whole list on. An empty list tells a tab
	  /// handler that its tab must be rebuilt.
	  /// </summary>
	  private List<UserSearchData> m_lDispFollowList = new List<UserSearchData>();
	  private List<UserSearchData> m_lDispFollowerList = new List<UserSearchData>();

	  private bool[] m_isRequestEnable = new bool[2];

	  private int	m_nSelectIndex = -1;	   //!< 選択されたアイテムの添字
	  private int	m_nSelectIndex2 = -1;   //!< 選択されたアイテムの添字のサブ

	  [SerializeField]
	  private IconBadge[] m_iconBadgeArray;

	  [SerializeField]
	  private UILabel m_lblFriendNum;

	  // タブボタン.
	  [SerializeField]
	  private UIButton[] m_btnTabButtons;
	  [SerializeField]
	  private UILabel[] m_lblTabButtons;

	  [SerializeField]
	  private IconBadge[] m_iconBadgeArrayNoList;
	  [SerializeField]
	  private UILabel[] m_lblIconBadgeNoList;
	  [SerializeField]
	  private UILabel m_lblFriendNumIcon;

	  [SerializeField]
	  private GameObject m_bottomLayout;

	  // 現在表示中のユーザーカテゴリー.
	  private int m_showCategory = 0;

	  // 現在の最終ページ(0始まり).
	  [SerializeField]
	  private int[] m_nPageMax = null;

	  // 現在描画しているページ(0始まり).
	  [SerializeField]
	  private int[] m_nPageCurrent = null;

	  /// <summary>
	  /// SetNoItemLabel subtracts one from this code to choose its entry in m_MessageListList.
	  /// </summary>
	  private NetworkAPI_MessageList.eMessageListCd m_showMessageListCd = NetworkAPI_MessageList.eMessageListCd.Gift;

	  private int m_GetNonMessageCount;
	  private int m_GetNonGiftCount;

	  private bool m_IsApiPreActionsFlg = true;

	  /// <summary>
	  /// Records which single list the last search asked for. The All search leaves it unchanged.
	  /// </summary>
	  private eFriendSearchCd m_showFriendCd = eFriendSearchCd.Friend;

	  /// <summary>
	  /// Sort code and ascending flag for each tab, loaded from the player's saved data in
	  /// PreActions and written back in OnDestroy. An ascending value of 0 means ascending, as
	  /// UnitSort reads it.
	  /// </summary>
	  private int[] m_tmpSortCds = new int[(int)eFriendTabCategory.Num];
	  private int[] m_tmpSortAscs = new int[(int)eFriendTabCategory.Num];
	  /// <summary>
	  /// Sort settings of the tab being sorted. ListSort copies them here just before sorting,
	  /// because UnitSort reads these two fields rather than the per-tab arrays.
	  /// </summary>
	  private int m_tmpStCd;
	  private int m_tmpStAsc;
	  /// <summary>
	  /// Counts shown by SetLblFriendNum. Both maxima come from the same GetFollowCountMax value in
	  /// the search response.
	  /// </summary>
	  private int m_tmpFriendNumCurrent;
	  private int m_tmpFriendNumMax;
	  private int m_tmpFollowNumCurrent;
	  private int m_tmpFollowNumMax;

	  private int m_selectIndex = -1;

	  private List<UserMessageData> m_MessageMessageList = new List<UserMessageData>();
	  private List<UserMessageData> m_MessageGiftList = new List<UserMessageData>();

	  #endregion 

	  # region MAINCODE

	  // Awake内の初期処理
	  void Awake ()
	  {
		    // Registers the screens to preload. 2203 is also one of the m_OldScreenNo values
		    // checked in OnEnable.
		    SetScreenNo (SceneManager.eScreenState.FriendListMenu);
		    m_PreLoadList.Add (m_ScreenNo);
		    m_PreLoadList.Add (2200);
		    m_PreLoadList.Add (2203);

		    for (int i = 0; i < m_isAllGetDisp.Length; i++) 
		    {
				    m_isAllGetDisp[i] = true;
		    }	

		    m_isRequestEnable[0] = true;
		    m_isRequestEnable[1] =	true;

		    // Places the bottom bar at y = -(clip.y - clip.w) of the current scene's clipping
		    // size. For example, y 480 and w 960 put it at 480.
		    m_bottomLayout.transform.localPosition = new UnityEngine.Vector3(0, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w));
	  }

	  /// <summary>
	  /// Sets the shared no-item badge text, then shows the no-item object only when the message
	  /// list for m_showMessageListCd is empty. With no message lists loaded, the object's
	  /// visibility stays as it was.
	  /// </summary>
	  private void SetNoItemLabel()
	  {
		    IconBadge label = m_noItemObject.GetComponent<IconBadge>();
		    if( label != null )
		    {
				    label.SetText( TextGetter.Get("Message_NoItem"),false );
		    }
		    if( m_MessageListList == null )
		    {
				    return;
		    }
		    if( m_MessageListList[(int)m_showMessageListCd - 1].Count <= 0 )
		    {
				    m_noItemObject.SetActive(true);
		    }
		    else
		    {
				    m_noItemObject.SetActive(false);
		    }
	  }

	  /// <summary>
	  /// On every enable, reruns the base enable logic and wires the title bar callbacks to
	  /// OnClickReturn and OnClickSortUser.
	  /// </summary>
	  void OnEnable()
	  {
		    base.OnEnable ();
        
		    //デフォルトでは、題名とスクロールバーを表示
		    this.SetupTitleBar( OnClickReturn, OnClickSortUser, 0.0f);

		    if( SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo != 2203 &&
			      SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo != 2204 ) // 遷移元がユーザープロフィールでは無い場合のみ呼んでいる。これは、ユーザープロフィールへの遷移を複数回行わせたく無いから。
		    {
		    }
	  }

	  /// <summary>
	  /// Saves each tab's sort code and ascending flag so the next PreActions restores them. Values
	  /// taken from transferred sort keys are saved too.
	  /// </summary>
	  void OnDestroy()
	  {
		    for (int i = 0; i < (int)eFriendTabCategory.Num; i++)
		    {
				    SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SaveSelectSortFriendUserIsSort(m_tmpSortCds[i], (eFriendTabCategory)i);
				    SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SaveSelectSortFriendUserIsAsc(m_tmpSortAscs[i], (eFriendTabCategory)i);
		    }
	  }

	  // Update内の処理
	  void Update()
	  {
		    // Infinite scroll. Once the active tab's scroll bar passes 0.9, pages remain and the
		    // creator reports initFinish, the next page is built. CreatorInitFinishCallback closes
		    // the indicator shown here. For example, 45 users give a page max of 2, so pages 1 and
		    // 2 load on two later scrolls.
		    if (m_ScrollBarArray[m_showCategory].value >= 0.9f && m_nPageCurrent[m_showCategory] < m_nPageMax[m_showCategory] && m_creatorArray[m_showCategory].initFinish)
		    {
				    SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
				    m_nPageCurrent[m_showCategory]++;
				    MakeList((eFriendTabCategory)m_showCategory);
		    }
	  }

	  //=============================================
	  // override
	  //=============================================
	  public override void PreviousInit () 
	  {
		    // Sizes every scroll list from the footer height and fills the three tab labels.
		    int nFooterHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();

		    for (int i = 0; i < m_creatorArray.Length; i++)
		    {
				    m_creatorArray[i].AutoResize(-nFooterHeight + 500, nFooterHeight + 25);
		    }

		    m_lblTabButtons[0].text = TextGetter.Get("Other_FriendListTabFriend");
		    m_lblTabButtons[1].text = TextGetter.Get("Other_FriendListTabForrow");
		    m_lblTabButtons[2].text = TextGetter.Get("Other_FriendListTabForrower");
	  }

	  /*!
     ※ 仮想関数
	  画面が表示しているときの通常処理
     */
	  protected override void PreActions()
	  {
		    // Clears every tab and nulls m_lDefaultData so nothing from an earlier visit survives.
		    // It then loads the saved sort settings before the search, because the search callback
		    // sorts with them.
		    ResetList(true);

		    for (int i = 0; i < (int)eFriendTabCategory.Num; i++)
		    {
				    m_tmpSortCds[i] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LoadSelectSortFriendUserIsSort((eFriendTabCategory)i);
				    m_tmpSortAscs[i] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LoadSelectSortFriendUserIsAsc((eFriendTabCategory)i);
		    }

		    // SearchUserList sets m_showCategory to 0 before the request goes out, so
		    // SetButtonState highlights the friend tab before the response arrives.
		    SearchUserList(0, eFriendSearchCd.All);
		    SetButtonState(m_showCategory);
	  }

	  /// <summary>
	  /// Shows only the given tab's creator and scroll bar and records that tab as m_showCategory.
	  /// With isFirstView, the scroll bar is also moved back to the top.
	  /// </summary>
	  private void SetActiveCategory(eFriendTabCategory category, bool isFirstView = true)
	  {
		    m_showCategory = (int)category;

		    // 表示するリストに切り替え.
		    for (int i = 0; i < (int)eFriendTabCategory.Num; i++)
		    {
				    bool isActive = ((int)category == i);

				    m_creatorArray[i].gameObject.SetActive(isActive);

				    m_ScrollBarArray[i].gameObject.SetActive(isActive);
		    }

		    // 最初のページを表示する際にスクロールバーを上に戻す.
		    if (isFirstView)
		    {
				    m_ScrollBarArray[(int)category].value = 0f;
		    }
	  }

	  /// <summary>
	  /// Runs the friend search. On success it stores the returned lists, sets badges and counts,
	  /// and shows a tab. m_PreActionCallback is called in both cases, with false on error and true
	  /// otherwise.
	  /// </summary>
	  private void SearchUserList(int nCategory, eFriendSearchCd searchCd)
	  {
		    m_showCategory = nCategory;
		    eFriendTabCategory category = (eFriendTabCategory)nCategory;

		    NetworkAPI_FriendSearch api = new NetworkAPI_FriendSearch();
		    api.Run((int)searchCd, (NetworkAPI_Base base_api) =>
		    {
				    bool isError = base_api.IsError();
				    if( isError == false )
				    {
						    switch (searchCd)
						    {
						    case eFriendSearchCd.All:
								    // The All search only stores the three lists. ListSort or a
								    // tab handler pages them later.
								    m_lDefaultData[(int)eFriendTabCategory.Friend] = api.GetFriendList();
								    m_lDefaultData[(int)eFriendTabCategory.Follow] = api.GetFollowList();
								    m_lDefaultData[(int)eFriendTabCategory.Follower] = api.GetFollowerList();
								    break;
						    case eFriendSearchCd.Friend:
								    m_showFriendCd = eFriendSearchCd.Friend;
								    m_lDefaultData[(int)eFriendTabCategory.Friend] = api.GetFriendList();
								    SetPageListData(category, m_lDefaultData[(int)eFriendTabCategory.Friend]);
								    break;
						    case eFriendSearchCd.Follow:
								    m_showFriendCd = eFriendSearchCd.Follow;
								    m_lDefaultData[(int)eFriendTabCategory.Follow] = api.GetFollowList();
								    SetPageListData(category, m_lDefaultData[(int)eFriendTabCategory.Follow]);
								    break;
						    case eFriendSearchCd.Follower:
								    m_showFriendCd = eFriendSearchCd.Follower;
								    m_lDefaultData[(int)eFriendTabCategory.Follower] = api.GetFollowerList();
								    SetPageListData(category, m_lDefaultData[(int)eFriendTabCategory.Follower]);
								    break;
						    }

						    SetBatch(api.GetFriendNew(), api.GetFollowNew(),api.GetFollowerNew());
						    // The scroll bar is reset here, before any sort, so the rebuilt list
						    // starts at the top.
						    SetActiveCategory(category);

						    m_tmpFriendNumCurrent = api.GetFriendCount();
						    m_tmpFollowNumCurrent = api.GetFollowCount();
						    m_tmpFriendNumMax = api.GetFollowCountMax();
						    m_tmpFollowNumMax = m_tmpFriendNumMax;



						    // Transferred sort keys take priority over the friend tab's saved
						    // settings. Otherwise the friend tab is sorted with its saved code,
						    // and -1 makes ListSort read the ascending flag from the player's
						    // data.
						    if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("FriendListMenuFriendSortKeys"))
						    {
								    CombartApplicationLayer();
						    }
						    else
						    {
								    ListSort((int)eFriendTabCategory.Friend, m_tmpSortCds[(int)eFriendTabCategory.Friend], -1);
								    SetLblFriendNum(eFriendTabCategory.Friend);
								    SetBatchNoList(eFriendTabCategory.Friend, (m_lDefaultData[(int)eFriendTabCategory.Friend].Count <= 0));
						    }
				    }

				    m_PreActionCallback( !isError );
		    });
	  } 

	  /// <summary>
	  /// Cuts the tab's full list into pages, then adds the page at m_nPageCurrent to the display
	  /// list. SetPageListData appends to the page lists on each call, so the pages cut first stay
	  /// at the front and the page index still finds the right users.
	  /// </summary>
	  private void MakeList(eFriendTabCategory category)
	  {
		    SetPageListData(category, m_lDefaultData[(int)category]);

		    // アイテム生成.
		    CreateAddList(category, m_nPageCurrent[(int)category]);
	  }

	  /// <summary>
	  /// Clears every creator, page list and display list and sets every current page to 0. With
	  /// isInit false the full lists are kept so they can be paged again after a sort. Page maxima
	  /// are left unchanged.
	  /// </summary>
	  private void ResetList(bool isInit = true)
	  {
		    for (int i = 0; i < (int)eFriendTabCategory.Num; i++)
		    {
				    m_creatorArray[i].ClearChildListAll();
				    m_nPageCurrent[i] = 0;
		    }

		    if (isInit)
		    {
				    m_lDefaultData = new List<UserSearchData>[3];
		    }

		    m_aUserFriendList.Clear();
		    m_aUserFollowList.Clear();
		    m_aUserFollowerList.Clear();

		    m_lDispFriendList.Clear();
		    m_lDispFollowList.Clear();
		    m_lDispFollowerList.Clear();
	  }

	  // 最大ページと、表示するページ数をセットする.
	  private void SetPageListData(eFriendTabCategory category, List<UserSearchData> data)
	  {
		    // An empty list leaves the page list empty and m_nPageMax unchanged, so CreateAddList
		    // then finds no page and builds nothing.
		    if (data.Count <= 0)
				    return;

		    int index = 0;

		    // The last page index comes from integer division. 45 users give 2, so the loop builds
		    // three pages of 20, 20 and 5. Exactly 40 users also give 2, and the third page stays
		    // empty.
		    m_nPageMax[(int)category] = (data.Count / CONST_MAX_PAGE_ITEM);

		    switch (category)
		    {
		    case eFriendTabCategory.Friend:
				    for (int i = 0; i < m_nPageMax[(int)category] + 1; i++)
				    {
						    List<UserSearchData> list = new List<UserSearchData>();

						    int nCount = 0;
						    // index carries over from the previous page, so within one call each
						    // user lands in exactly one page.
						    for (int j = index; j < data.Count; j++)
						    {
								    if (nCount >= CONST_MAX_PAGE_ITEM)
								    {
										    break;
								    }

								    list.Add(data[j]);
								    nCount++;
								    index++;
						    }

						    m_aUserFriendList.Add(list);
				    }
				    break;
		    case eFriendTabCategory.Follow:
				    for (int i = 0; i < m_nPageMax[(int)category] + 1; i++)
				    {
						    List<UserSearchData> list = new List<UserSearchData>();

						    int nCount = 0;
						    for (int j = index; j < data.Count; j++)
						    {
								    if (nCount >= CONST_MAX_PAGE_ITEM)
								    {
										    break;
								    }

								    list.Add(data[j]);
								    nCount++;
								    index++;
						    }

						    m_aUserFollowList.Add(list);
				    }
				    break;
		    case eFriendTabCategory.Follower:
				    for (int i = 0; i < m_nPageMax[(int)category] + 1; i++)
				    {
						    List<UserSearchData> list = new List<UserSearchData>();

						    int nCount = 0;
						    for (int j = index; j < data.Count; j++)
						    {
								    if (nCount >= CONST_MAX_PAGE_ITEM)
								    {
										    break;
								    }

								    list.Add(data[j]);
								    nCount++;
								    index++;
						    }

						    m_aUserFollowerList.Add(list);
				    }
				    break;
		    }
	  }

	  // ページ数を指定して、リストに項目を可変的に生成して、アイテムデータをセットしてあげる.
	  private void CreateAddList(eFriendTabCategory category, int nPage)
	  {
		    // Ignores pages past the last index and tabs that have no pages.
		    if (nPage > m_nPageMax[(int)category])
				    return;

		    switch (category)
		    {
		    case eFriendTabCategory.Friend:
				    if (m_aUserFriendList == null || m_aUserFriendList.Count <= 0)
						    return;

				    // The display list grows page by page, and the creator receives the whole list
				    // each time, not just the new page.
				    AddListData(m_lDispFriendList, m_aUserFriendList[nPage]);

				    m_creatorArray[(int)category].SetTapAction(OnTapIcon, OnLongTapIcon);
				    m_creatorArray[(int)category].SetInitFinishCallback(CreatorInitFinishCallback);
				    m_creatorArray[(int)category].SetSetupAnim(false);

				    // One column, so each user gets its own row item.
				    CreateUserList(m_creatorArray[(int)category], m_lDispFriendList, 1, eFriendTabCategory.Friend, new Action<object>(OnTapIcon), new Action<object>(OnLongTapIcon));
				    break;
		    case eFriendTabCategory.Follow:
				    if (m_aUserFollowList == null || m_aUserFollowList.Count <= 0)
						    return;

				    AddListData(m_lDispFollowList, m_aUserFollowList[nPage]);

				    m_creatorArray[(int)category].SetTapAction(OnTapIcon, OnLongTapIcon);
				    m_creatorArray[(int)category].SetInitFinishCallback(CreatorInitFinishCallback);
				    m_creatorArray[(int)category].SetSetupAnim(false);

				    CreateUserList(m_creatorArray[(int)category], m_lDispFollowList, 1, eFriendTabCategory.Follow, new Action<object>(OnTapIcon), new Action<object>(OnLongTapIcon));
				    break;
		    case eFriendTabCategory.Follower:
				    if (m_aUserFollowerList == null || m_aUserFollowerList.Count <= 0)
						    return;

				    AddListData(m_lDispFollowerList, m_aUserFollowerList[nPage]);

				    m_creatorArray[(int)category].SetTapAction(OnTapIcon, OnLongTapIcon);
				    m_creatorArray[(int)category].SetInitFinishCallback(CreatorInitFinishCallback);
				    m_creatorArray[(int)category].SetSetupAnim(false);

				    CreateUserList(m_creatorArray[(int)category], m_lDispFollowerList, 1, eFriendTabCategory.Follower, new Action<object>(OnTapIcon), new Action<object>(OnLongTapIcon));
				    break;
		    }
	  }

	  /// <summary>
	  /// Marks the tab at the given index as pressed, with the selected sprite and a brown outline.
	  /// Every other tab is set to normal, with the plain sprite and a green outline. The sprite is
	  /// set for all four button states so the tab looks the same in any state.
	  /// </summary>
	  private void SetButtonState(int category)
	  {
		    string tmpTex = string.Empty;
		    for (int i = 0; i < m_btnTabButtons.Length; i++)
		    {
				    m_btnTabButtons[i].SetState(category == i ? UIButtonColor.State.Pressed : UIButtonColor.State.Normal, true);

				    tmpTex = category == i ? "common_btn_setting02" : "common_btn_setting01";
				    m_btnTabButtons[i].normalSprite = tmpTex;
				    m_btnTabButtons[i].hoverSprite = tmpTex;
				    m_btnTabButtons[i].pressedSprite = tmpTex;
				    m_btnTabButtons[i].disabledSprite = tmpTex;

				    m_lblTabButtons[i].effectColor = (i == category) ? UtilColor.BrownOutLine : UtilColor.GreenOutLine;
		    }
	  }

	  /// <summary>
	  /// Fills the bottom count label as current, separator text, max. The switch reads
	  /// m_showCategory, not the argument, so the active tab must be set first. For the follower
	  /// tab the bottom layout is hidden, and the label shows 0 on both sides of the separator.
	  /// </summary>
	  private void SetLblFriendNum(eFriendTabCategory category)
	  {
		    int num = 0; int max = 0;
		    m_lblFriendNumIcon.text = string.Empty;
		    switch ((eFriendTabCategory)m_showCategory)
		    {
		    case eFriendTabCategory.Friend:
				    m_lblFriendNumIcon.text = TextGetter.Get("Other_FriendBottomText");
				    num = m_tmpFriendNumCurrent;
				    max = m_tmpFriendNumMax;
				    m_bottomLayout.gameObject.SetActive(true);
				    break;
		    case eFriendTabCategory.Follow:
				    m_lblFriendNumIcon.text = TextGetter.Get("Other_FollowBottomText");
				    num = m_tmpFollowNumCurrent;
				    max = m_tmpFollowNumMax;
				    m_bottomLayout.gameObject.SetActive(true);
				    break;
		    case eFriendTabCategory.Follower:
				    m_bottomLayout.gameObject.SetActive(false);
				    break;
		    }



		    m_lblFriendNum.text = num.ToString() + TextGetter.Get("Other_FriendListFriendNumSlide") + max.ToString();
	  }
	  #endregion

	  #region ユーザー生成
	  /// <summary>
	  /// Groups the data into rows of culumn items for the creator, so 5 items with culumn 2 give
	  /// rows of 2, 2 and 1. While m_isInit is set, the creator is started with the tap actions;
	  /// later calls reinitialise it with the new rows. m_isInit is a single flag, so once any tab
	  /// has started its creator, the other tabs' creators get ReInit.
	  /// </summary>
	  private void CreateUserList<T>(ScrollListCreator setCleator, List<T> dataList, int culumn, eFriendTabCategory category, Action<object> actionTap = null, Action<object> actionLongTap = null)
	  {
		    List<ScrollListCreator.stListItem> list = new List<ScrollListCreator.stListItem>();
		    ScrollListCreator.stListItem item = null;
		    for( int i=0; i < dataList.Count; i++ )
		    {
				    if( i % culumn == 0 )
				    {
						    item = new ScrollListCreator.stListItem( prefabItems, new ArrayList(),false );
						    list.Add(item);
				    }
				    ((ArrayList)item.param).Add(dataList[i]);
		    }

		    if( m_isInit )
		    {
				    if( actionTap != null || actionLongTap != null )
				    {
						    setCleator.SetTapAction(actionTap, actionLongTap);
				    }
				    setCleator.StartInit(list);
				    m_isInit = false;
		    }
		    else
		    {
				    setCleator.ReInit(list);
		    }
	  }

	  // アイコンタップ時のコールバック、引数にはスクロールリストで用意した任意の class をキャストしたものが入っています
	  private void OnTapIcon(object obj)
	  {
		    // Only UserSearchData rows open a profile. CloseUserProfileDialog is passed as the
		    // callback that receives a user id and a friend type.
		    UserSearchData data = obj as UserSearchData;

		    if (data == null) return;

		    OnTransitionsUserProfile(data.m_UsrUserId, CloseUserProfileDialog);
	  }

	  /// <summary>
	  /// Updates the friend-type mark on the first row whose user id matches, searching all three
	  /// creators in tab order. Type 1, 2 or 3 selects the friend, follow or follower sprite, and
	  /// any other type hides the mark. The type is also written into the row's m_Param, but
	  /// m_lDefaultData is not re-sorted. The scan stops at the first match, and stops outright at
	  /// the first row whose first item has no FriendUserSearch component.
	  /// </summary>
	  private void CloseUserProfileDialog(int userid, int friendType)
	  {
		    List<GridListItemContainer> list = new List<GridListItemContainer>();
		    for (int i = 0; i < m_creatorArray.Length; i++)
		    {
				    for (int j = 0; j < m_creatorArray[i].GetListItems().Count; j++)
				    {
						    list.Add(m_creatorArray[i].GetListItem(j) as GridListItemContainer);
				    }
		    }

		    FriendUserSearch friendUserSearch = new FriendUserSearch();
		    for (int i = 0; i < list.Count; i++)
		    {
				    if (list[i].GetItems()[0].GetComponent<FriendUserSearch>() == null)
				    {
						    return;
				    }

				    friendUserSearch = list[i].GetItems()[0].GetComponent<FriendUserSearch>();

				    if (friendUserSearch.m_Param.m_UsrUserId == userid)
				    {
						    switch (friendType)
						    {
						    case 1:
								    friendUserSearch.m_sprFriendType.spriteName = CONST_TEX_NAME_FRIEND;
								    friendUserSearch.m_sprFriendType.gameObject.SetActive(true);
								    break;
						    case 2:
								    friendUserSearch.m_sprFriendType.spriteName = CONST_TEX_NAME_FOLLOW;
								    friendUserSearch.m_sprFriendType.gameObject.SetActive(true);
								    break;
						    case 3:
								    friendUserSearch.m_sprFriendType.spriteName = CONST_TEX_NAME_FOLLOWER;
								    friendUserSearch.m_sprFriendType.gameObject.SetActive(true);
								    break;
						    default:
								    friendUserSearch.m_sprFriendType.spriteName = string.Empty;
								    friendUserSearch.m_sprFriendType.gameObject.SetActive(false);
								    break;
						    }

						    friendUserSearch.m_Param.m_friendType = friendType;

						    return;
				    }
		    }

	  }

	  // アイコンを長押しした際のコールバック、引数にはスクロールリストで用意した任意の class をキャストしたものが入っています
	  void OnLongTapIcon(object obj)
	  {

	  }

	  /// <summary>
	  /// Points m_creator at the first creator for the duration of a cast, then restores it. The
	  /// cast requires the item at index 0 to be a GridListItemContainer.
	  /// </summary>
	  private void ScrollListInitCallbackMessage()
	  {
		    var nIdx = 0;
		    List<BaseListItemContainer> items = m_creatorArray[nIdx].GetListItems();
		
		    ScrollListCreator creatorSave = m_creator;
		    m_creator = m_creatorArray[nIdx];
		    GridListItemContainer containerFirstItem 		= (GridListItemContainer)items[(int)eFriendTabCategory.Friend];
		    m_creator = creatorSave;
	  }

	  /// <summary>
	  /// Does the same for the creator at index 1.
	  /// </summary>
	  private void ScrollListInitCallbackGift()
	  {
		    int nIdx = 1;
		    List<BaseListItemContainer> items = m_creatorArray[nIdx].GetListItems();
		
		    ScrollListCreator creatorSave = m_creator;
		    m_creator = m_creatorArray[nIdx];
		    GridListItemContainer containerFirstItem = (GridListItemContainer)items[(int)eFriendTabCategory.Friend];

		    m_creator = creatorSave;
	  }

	  /// <summary>
	  /// Counts pending entries in message list idx. Index 1 counts entries with
	  /// m_UserMessageReadFlg false; any other index counts entries with m_PresentAcceptFlg false.
	  /// For example, index 0 with two unaccepted presents among three entries returns 2.
	  /// </summary>
	  private int GetNonReadMessageCount(int idx)
	  {
		    int nCount = 0;
		    List<UserMessageData> dataList =m_MessageListList[idx];
		
		    if( idx== 1)
		    {
				    for (int j = 0; j < dataList.Count; j++) 
				    {
						    if( dataList[j].m_UserMessageReadFlg == false)
						    {
								    ++nCount;
						    }
				    }
		    }
		    else
		    {
				    for (int j = 0; j < dataList.Count; j++) 
				    {
						    if( dataList[j].m_PresentAcceptFlg == false)
						    {
								    ++nCount;
						    }
				    }
		    }
		    return nCount;
	  }


	  /// <summary>
	  /// Waits frame by frame until message list idx exists, then counts its entries whose read
	  /// flag is false.
	  /// </summary>
	  IEnumerator GetNonReadMessageCountCoroutine(int idx, GridListItemContainer grid)
	  {
		    int nCount = 0;
		    while( m_MessageListList[idx] == null )
		    {
				    yield return null;
		    }
		    List<UserMessageData> dataList =m_MessageListList[idx];
		
		    for (int j = 0; j < dataList.Count; j++) 
		    {
				    if( dataList[j].m_UserMessageReadFlg == false)
				    {
						    ++nCount;
				    }
		    }
	  }

	  /// <summary>
	  /// Points m_creator at creator idx and waits for it to finish initialising. It then shows
	  /// that creator's first item only if the matching count is at least 1: the message count for
	  /// index 0, the gift count otherwise. m_creator is left pointing at that creator.
	  /// </summary>
	  IEnumerator CreateListCoroutine( int idx)
	  {
		    List<UserMessageData> dataList =m_MessageListList[idx];
		
		    m_creator = m_creatorArray[idx];
		    while( m_creator.initFinish == false ) // 初期化が終わっていなかったら処理を実行しない
		    {
				    yield return null;
		    }

		    if( idx == 0)
		    {
				    ScrollListInitCallbackMessage();
				    m_creator.GetListItem(0).gameObject.SetActive(m_GetNonMessageCount >= 1);
		    }
		    else
		    {
				    ScrollListInitCallbackGift();
				    m_creator.GetListItem(0).gameObject.SetActive(m_GetNonGiftCount >= 1);
		    }

		    m_creator.SetSetupAnim(false);
	  }

	  /// <summary>
	  /// Appends addList to baseList in order. A null target or an empty page adds nothing.
	  /// </summary>
	  private void AddListData(List<UserSearchData> baseList, List<UserSearchData> addList)
	  {
		    if (baseList == null || addList.Count <= 0)
				    return;

		    for (int i = 0; i < addList.Count; i++)
		    {
				    baseList.Add(addList[i]);
		    }
	  }

	  #endregion ユーザー生成

	  #region CALLBACK

	  // 戻るボタン.
	  public void OnClickReturn()
	  {
		    // Plays the cancel sound and moves to OtherMenu.
		    OokamiSoundManager.PlaySeCancel();
		    ScreenTransitions(SceneManager.eScreenState.OtherMenu, true, false);
	  }

	  // ソート設定ボタン.
	  public void OnClickSortUser()
	  {
		    // Opens the sort dialog for the active tab, passing its current sort code and
		    // ascending flag in exParam under friendCategory, lastSortNum and sortAsc. The chosen
		    // code comes back through OnCallbackSort.
		    OokamiSoundManager.PlaySeTap();
		    BaseDialog.stDialogEntity dialog = new BaseDialog.stDialogEntity();
		    dialog.title = TextGetter.Get("Other_FriendSortTitle");
		    dialog.message = string.Empty;
		    dialog.btnFunc = OnCallbackSort;
		    Hashtable ex = new Hashtable();
		    ex["friendCategory"] = m_showCategory;
		    ex["lastSortNum"] = m_tmpSortCds[m_showCategory];
		    ex["sortAsc"] = m_tmpSortAscs[m_showCategory];
		    dialog.exParam = ex;
		    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.OtherFriendSearchSortDialog, dialog);
	  }

	  // ソートのコールバック.
	  private bool OnCallbackSort(int i)
	  {
		    // Sorts the active tab with the chosen code. No ascending flag is passed, so ListSort
		    // takes it from the player's saved data rather than from m_tmpSortAscs.
		    ListSort(m_showCategory, i);
		    return true;
	  }

	  // リストのソート（ソート番号　と　アセンド　を指定すると並び替えてくれます）.
	  private void ListSort(int category, int sortCd, int ascCd = -1)
	  {
		    // -1 means the ascending flag comes from the player's saved
		    // m_SelectSortFriendUserIsAscs for this tab.
		    int asc = ascCd;
		    if (asc == -1) 
		    {
				    asc = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortFriendUserIsAscs[category];
		    }




		    // The per-tab arrays keep the choice for OnDestroy and the sort dialog. m_tmpStCd and
		    // m_tmpStAsc must be set before Sort, because UnitSort reads them.
		    m_tmpSortCds[category] = sortCd;
		    m_tmpStCd = m_tmpSortCds[category];
		    m_tmpSortAscs[category] = asc; 
		    m_tmpStAsc = m_tmpSortAscs[category];




		    // List.Sort is not stable, so users that compare equal may change order between sorts.
		    m_lDefaultData[category].Sort((UserSearchData a, UserSearchData b) => 
		    {
				    return UnitSort(a, b);
		    });

			List<UserSearchData> tmpUserSearchList = m_lDefaultData[category];

		    // ResetList(false) empties every tab's display list, not only this one, so the other
		    // tabs are rebuilt by their handlers the next time they are opened. MakeList then
		    // shows page 0 of this tab.
		    ResetList(false);

		    MakeList((eFriendTabCategory)category);
	  }

	  /// <summary>
	  /// Reads the transferred sort keys as category, sort code and ascending flag separated by
	  /// commas. For example, 1,3,0 sets the follow tab to UserRank ascending and opens that tab.
	  /// The friend tab is sorted and labelled here directly. Follow and follower go through their
	  /// tab handlers: m_showCategory is still 0, and their display lists are still empty after
	  /// PreActions, so each handler sorts. Any other category does nothing.
	  /// </summary>
	  private void CombartApplicationLayer()
	  {
		    string tmpApplicationLayerValue = string.Empty;

		    int category = 0;
		    
		    if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("FriendListMenuFriendSortKeys"))
		    {
				    tmpApplicationLayerValue = (string)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("FriendListMenuFriendSortKeys", true);

				    var keys = tmpApplicationLayerValue.Split (',');

				    // Split always returns at least one field, so the first field is always parsed
				    // as the category. A missing second or third field keeps the loaded setting.
				    category = keys.Length >= 1 ? int.Parse(keys[0]) : 0;
				    if( keys.Length >= 2 )
				    {
						    m_tmpSortCds[category] = int.Parse (keys [1]);
				    }
				    if( keys.Length >= 3 )
				    {
						    m_tmpSortAscs[category] = int.Parse (keys [2]);
				    }
		    }

		    switch (category)
		    {
		    case (int)eFriendTabCategory.Friend:
				    VanishBatch(eFriendTabCategory.Friend);
				    ListSort((int)eFriendTabCategory.Friend, m_tmpSortCds[(int)eFriendTabCategory.Friend], m_tmpSortAscs[(int)eFriendTabCategory.Friend]);
				    SetBatchNoList(eFriendTabCategory.Friend, (m_lDefaultData[(int)eFriendTabCategory.Friend].Count <= 0));
				    SetLblFriendNum(eFriendTabCategory.Friend);
				    break;
		    case (int)eFriendTabCategory.Follow:
				    this.OnClickTabFollow();
				    break;
		    case (int)eFriendTabCategory.Follower:
				    this.OnClickTabFollower();
				    break;
		    default:
				    break;
		    }
	  }

	  #endregion CALLBACK

	  #region プレハブ描画後の割り込み処理

	  public override string GetTitleBarText()
	  {
		    return TextGetter.Get("Other_FriendListTitle");
	  }

	  public override string GetTitleBarRightButtonText()
	  {
		    return TextGetter.Get("Other_FriendListBtnRight");
	  }

	  #endregion

	  /// <summary>
	  /// Switches to the friend tab. It hides the tab's new badge and rebuilds the tab from its
	  /// stored settings only if its display list is empty. It then highlights the button, shows
	  /// the list scrolled to the top, and updates the no-list badge and the bottom count.
	  /// SetActiveCategory must run before SetLblFriendNum, which reads m_showCategory.
	  /// </summary>
	  public void OnClickTabFriend()
	  {
		    OokamiSoundManager.PlaySeTap();

		    if (m_showCategory == (int)eFriendTabCategory.Friend)
		    {
				    return;
		    }

		    VanishBatch(eFriendTabCategory.Friend);

		    if (m_lDispFriendList.Count <= 0)
				    ListSort((int)eFriendTabCategory.Friend, m_tmpSortCds[(int)eFriendTabCategory.Friend], m_tmpSortAscs[(int)eFriendTabCategory.Friend]);

		    SetButtonState(0);
		    SetActiveCategory(eFriendTabCategory.Friend);
		    SetBatchNoList(eFriendTabCategory.Friend, (m_lDefaultData[(int)eFriendTabCategory.Friend].Count <= 0));

		    SetLblFriendNum(eFriendTabCategory.Friend);
	  }

	  /// <summary>
	  /// Follows the same steps as OnClickTabFriend for the follow tab. Tapping the tab already
	  /// shown only plays the sound.
	  /// </summary>
	  public void OnClickTabFollow()
	  {
		    OokamiSoundManager.PlaySeTap();

		    if (m_showCategory == (int)eFriendTabCategory.Follow)
		    {
				    return;
		    }

		    VanishBatch(eFriendTabCategory.Follow);

		    if (m_lDispFollowList.Count <= 0)
				    ListSort((int)eFriendTabCategory.Follow, m_tmpSortCds[(int)eFriendTabCategory.Follow], m_tmpSortAscs[(int)eFriendTabCategory.Follow]);

		    SetButtonState(1);
		    SetActiveCategory(eFriendTabCategory.Follow);
		    SetBatchNoList(eFriendTabCategory.Follow, (m_lDefaultData[(int)eFriendTabCategory.Follow].Count <= 0));

		    SetLblFriendNum(eFriendTabCategory.Follow);
	  }

	  /// <summary>
	  /// Follows the same steps for the follower tab, whose bottom count bar SetLblFriendNum hides.
	  /// </summary>
	  public void OnClickTabFollower()
	  {
		    OokamiSoundManager.PlaySeTap();

		    if (m_showCategory == (int)eFriendTabCategory.Follower)
		    {
				    return;
		    }

		    VanishBatch(eFriendTabCategory.Follower);

		    if (m_lDispFollowerList.Count <= 0)
				    ListSort((int)eFriendTabCategory.Follower, m_tmpSortCds[(int)eFriendTabCategory.Follower], m_tmpSortAscs[(int)eFriendTabCategory.Follower]);

		    SetButtonState(2);
		    SetActiveCategory(eFriendTabCategory.Follower);
		    SetBatchNoList(eFriendTabCategory.Follower, (m_lDefaultData[(int)eFriendTabCategory.Follower].Count <= 0));

		    SetLblFriendNum(eFriendTabCategory.Follower);
	  }

	  /// <summary>
	  /// Sets the three tab badges from the search response. A value of -1 shows the new-badge
	  /// text, any other value shows its number, and every value except 0 displays the badge. For
	  /// example, (3, 0, -1) shows 3 on friend, hides follow and shows the new text on follower.
	  /// </summary>
	  private void SetBatch(int friend = 0, int follow = 0,int follower = 0)
	  {
		    string friendBatch   = (friend == -1) ?   TextGetter.Get("Other_FriendListNewBatch") : friend.ToString();
		    string followBatch   = (follow == -1) ?   TextGetter.Get("Other_FriendListNewBatch") : follow.ToString();
		    string followerBatch = (follower == -1) ? TextGetter.Get("Other_FriendListNewBatch") : follower.ToString();

		    m_iconBadgeArray[(int)eFriendTabCategory.Friend].SetText(friendBatch, false);
		    m_iconBadgeArray[(int)eFriendTabCategory.Follow].SetText(followBatch, false);
		    m_iconBadgeArray[(int)eFriendTabCategory.Follower].SetText(followerBatch, false);

		    m_iconBadgeArray[(int)eFriendTabCategory.Friend].SetDispEnable(friend != 0 ? true : false);
		    m_iconBadgeArray[(int)eFriendTabCategory.Follow].SetDispEnable(follow != 0 ? true : false);
		    m_iconBadgeArray[(int)eFriendTabCategory.Follower].SetDispEnable(follower != 0 ? true : false);
	  }

	  /// <summary>
	  /// Refreshes all three empty-list texts, then shows or hides the given tab's badge according
	  /// to isOn and hides the other two, so at most one is visible.
	  /// </summary>
	  private void SetBatchNoList(eFriendTabCategory category, bool isOn)
	  {
		    m_iconBadgeArrayNoList[(int)eFriendTabCategory.Friend].SetText(TextGetter.Get("Other_FriendList_NoneFriend"), false);
		    m_iconBadgeArrayNoList[(int)eFriendTabCategory.Follow].SetText(TextGetter.Get("Other_FriendList_NoneFollow"), false);
		    m_iconBadgeArrayNoList[(int)eFriendTabCategory.Follower].SetText(TextGetter.Get("Other_FriendList_NoneFollower"), false);

		    switch (category)
		    {
		    case eFriendTabCategory.Friend:
				    m_iconBadgeArrayNoList[(int)eFriendTabCategory.Friend].gameObject.SetActive(isOn);
				    break;
		    case eFriendTabCategory.Follow:
				    m_iconBadgeArrayNoList[(int)eFriendTabCategory.Follow].gameObject.SetActive(isOn);
				    break;
		    case eFriendTabCategory.Follower:
				    m_iconBadgeArrayNoList[(int)eFriendTabCategory.Follower].gameObject.SetActive(isOn);
				    break;
		    }

		    for (int i = 0; i < (int)eFriendTabCategory.Num; i++)
		    {
				    if (i != (int)category)
				    {
						    m_iconBadgeArrayNoList[i].gameObject.SetActive(false);
				    }
		    }
	  }

	  /// <summary>
	  /// Hides a tab's new badge when that tab is opened.
	  /// </summary>
	  private void VanishBatch(eFriendTabCategory category)
	  {
		    if (m_iconBadgeArray[(int)category].gameObject.activeSelf)
		    {
				    m_iconBadgeArray[(int)category].gameObject.SetActive(false);
		    }
	  }

    /// <summary>
    /// Comparison used by ListSort, driven by m_tmpStCd and m_tmpStAsc, where 0 means ascending.
    /// Login and registration date compare directly, with the sign flipped for descending and no
    /// tie-break. Every other code compares its int field; on a tie it falls through to grade in
    /// the same direction, then to last login ascending whatever the direction. For example, user
    /// rank ascending with levels 10 and 7 gives 3, so the level-7 user comes first; descending
    /// gives -3.
    /// </summary>
    private int UnitSort(UserSearchData aUnit, UserSearchData bUnit)
    {
	    int result;
	    bool asc = m_tmpStAsc == 0 ? true : false;
	    switch (m_tmpStCd)
	    {
	    case (int)eFriendSortCd.Login:
			    return aUnit.m_lastLoginDate.CompareTo(bUnit.m_lastLoginDate) * (asc ? 1 : -1);
	    case (int)eFriendSortCd.RegistDate:
			    return aUnit.m_registDate.CompareTo(bUnit.m_registDate) * (asc ? 1 : -1);
	    case (int)eFriendSortCd.Friend:
			    result = DiffTwoValue(aUnit.m_friendType, bUnit.m_friendType, asc);
			    if (result != 0)
					    return result;
			    break;
	    case (int)eFriendSortCd.UserRank:
			    result = DiffTwoValue(aUnit.m_UserLv, bUnit.m_UserLv, asc);
			    if (result != 0)
					    return result;
			    break;
	    case (int)eFriendSortCd.Power:
			    result = DiffTwoValue(aUnit.m_CorpsTotalParam, bUnit.m_CorpsTotalParam, asc);
			    if (result != 0)
					    return result;
			    break;
	    case (int)eFriendSortCd.Attribute:
			    result = DiffTwoValue(aUnit.m_unitAttribute, bUnit.m_unitAttribute, asc);
			    if (result != 0)
					    return result;
			    break;
	    case (int)eFriendSortCd.Hp:
			    result = DiffTwoValue(aUnit.m_CorpsHp, bUnit.m_CorpsHp, asc);
			    if (result != 0)
					    return result;
			    break;
	    case (int)eFriendSortCd.Atk:
			    result = DiffTwoValue(aUnit.m_CorpsAtk, bUnit.m_CorpsAtk, asc);
			    if (result != 0)
					    return result;
			    break;
	    case (int)eFriendSortCd.Def:
			    result = DiffTwoValue(aUnit.m_CorpsDef, bUnit.m_CorpsDef, asc);
			    if (result != 0)
					    return result;
			    break;
	    default:

			    break;
	    }

	    result = DiffTwoValue(aUnit.m_GradeCd, bUnit.m_GradeCd, asc);
	    if (result != 0)
		    return result;

	    return aUnit.m_lastLoginDate.CompareTo(bUnit.m_lastLoginDate);
    }

    /// <summary>
    /// Returns a positive value when a should come after b: a - b when ascending, b - a when
    /// descending.
    /// </summary>
    private int DiffTwoValue(int a, int b, bool asc)
    {
	    return asc ? (a - b) : (b - a);
    }

    /// <summary>
    /// Registered on each creator in CreateAddList. Once the creator finishes setting up, it closes
    /// the indicator that Update opens when loading a page.
    /// </summary>
    private void CreatorInitFinishCallback()
    {
	    if (SingletonMonoBehaviour<MenuManager>.Instance.IsShowIndicator())
	    {
		    SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	    }
    }
	}
