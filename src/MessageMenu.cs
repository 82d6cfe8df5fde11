/*
 * Drives a two-tab inbox screen, one tab for messages and one for gifts, kept as two parallel
 * lists and two scroll lists indexed 0 for messages and 1 for gifts, where the index is the list
 * code minus one. PreActions loads the first page of both tabs in one call, OnEnable builds both
 * scroll lists, and Update asks for the next page of the visible tab once its scroll bar nears the
 * end. Tapping a row opens a popup that marks one item read or received. The top row of each list
 * confirms and applies the action to every item. The API callbacks then update the local data, the
 * row views and the unreceived-count badges, and rebuild the list. When the screen reopens
 * straight from the friend list, the loaded data and lists are kept as they are.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The screen state is shared fields rather than parameters: m_showMessageListCd picks the visible
/// tab, and m_nSelectIndex carries the tapped item's data index from the tap handler to the API
/// callbacks.
/// </summary>
public class MessageMenu : OokamiBaseMenu
{
	/// リスト生成用ScrollListCreator
	[SerializeField]
	ScrollListCreator[] m_creatorArray;
	/// スクロールバー
	[SerializeField]
	UIScrollBar[] m_ScrollBarArray;
	/// リクエスト判定用フラグ配列
	bool[] m_isRequestEnable = new bool[2];

	/// リストに表示する情報
	List<List<UserMessageData>> m_MessageListList;
	/// ページ数
	List<int> m_nPage;

	/// 全て受け取るボタン
	[SerializeField]
	BaseListItemContainer[] m_AllGetContainer;
	/// バッジオブジェクト
	[SerializeField]
	IconBadge m_iconBadgeMessage;
	/// <summary>
	/// Gift-tab badge; its label and visibility follow m_GetNonGiftCount in the same way as the
	/// message badge follows m_GetNonMessageCount.
	/// </summary>
	[SerializeField]
	IconBadge m_iconBadgeGift;
	/// 全て受け取りを表示しているか
	bool[] m_isAllGetDisp = new bool[2];
	/// 初期化状態かどうか
	bool[] m_isInitArray = new bool[3];
	/// 選択したアイテムのID
	int m_nSelectIndex = -1;
	/// 未受け取りの件数
	int m_GetNonMessageCount;
	/// <summary>
	/// Gift counterpart of m_GetNonMessageCount: it is seeded from the server count on a full load,
	/// decremented on each single receive and zeroed on a bulk receive. A value of 1 or more shows
	/// the top receive-all row.
	/// </summary>
	int m_GetNonGiftCount;
	int m_nSelectIndex2 = -1;

	List<UserMessageData> m_MessageMessageList = new List<UserMessageData>();
	List<UserMessageData> m_MessageGiftList = new List<UserMessageData>();

	/// 表示中のメッセージリスト
	[SerializeField]
	UIButton m_btnMessageMessageListChange;  ///< メッセージボタン
	[SerializeField]
	UIButton m_btnMessageGiftListChange;     ///< プレゼントボタン

	/// 表示中のリスト
	private NetworkAPI_MessageList.eMessageListCd m_showMessageListCd = NetworkAPI_MessageList.eMessageListCd.Gift;

	/// APIのPreActionsフラグ
	private bool m_IsApiPreActionsFlg = true;

	private void Awake()
	{
		// The preload list holds this screen and the friend list, the only screen this menu treats
		// specially when returning.
		SetScreenNo(SceneManager.eScreenState.MyPagePresentMenu);

		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.FriendListMenu);

		// Every per-list init flag starts true, so the first CreateListCoroutine for each tab runs
		// as an initial build; afterwards it clears the flag for that index.
		for(int i = 0; i < m_isInitArray.Length; i++ )
		{
			m_isInitArray[i] = true;
		}

		// m_showMessageListCd defaults to Gift, so the gift button starts in the pressed style.
		SetButtonState();
		for(int i = 0; i < m_isAllGetDisp.Length; i++ )
		{
			m_isAllGetDisp[i] = true;
		}
	
		// These start enabled, but PreActions turns them off until the first list build re-enables
		// them.
		m_isRequestEnable[0] = true;
		m_isRequestEnable[1] = true;
	}		

	/// NoItemLabelの初期化
	private void SetNoItemLabel()
	{
		// Sets the empty-list label text and then shows it only when the visible tab's list is
		// empty. It does nothing more before the first successful list API call, while
		// m_MessageListList is still null.
		IconBadge badge = m_noItemObject.GetComponent<IconBadge>();
		if (badge != null)
		{
			badge.SetText(TextGetter.Get("Message_NoItem"));
		}
			
		if(m_MessageListList == null)
			return;

		// Uses the visible tab, so OnClickGift and OnClickMessage must set m_showMessageListCd
		// before calling this.
		if( m_MessageListList[(int)m_showMessageListCd-1].Count <= 0 )
		{
			m_noItemObject.SetActive( true );
		}
		else
		{	
			m_noItemObject.SetActive( false );
		}
	}

	private void OnEnable()
	{
		base.OnEnable();

		// The title bar's back button returns to the my-page menu, and its right button opens the
		// follow list.
		SetupTitleBar( OnClickReturn, OnClickFollowUserList);

		// Returning from the player list (where messages are sent) leaves the built lists as they
		// are, matching PreActions.
		if(SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo!=(int)SceneManager.eScreenState.FriendListMenu)
			MenuManager.Instance.StartCoroutine(CreatelistFirst());
	}

	/// <summary>
	/// Only the visible tab's creator is left active. The gift list is fully built first, then the
	/// message list build is started without waiting. Both pass true, so each tab's page counter
	/// moves past page 0, which PreActions already fetched, and scroll loading is re-enabled.
	/// </summary>
	System.Collections.IEnumerator CreatelistFirst()
	{
		for(int i=0;i<m_creatorArray.Length;i++)
		{
			if(i==(int)m_showMessageListCd-1)
				m_creatorArray[i].gameObject.SetActive(true);
			else
				m_creatorArray[i].gameObject.SetActive(false);
		}
		/// プレゼント取得リストのリスト作成
		yield return MenuManager.Instance.StartCoroutine(CreateListCoroutineRequestCheck(true, NetworkAPI_MessageList.eMessageListCd.Gift));
		/// メッセージ取得リストのリスト作成
		MenuManager.Instance.StartCoroutine(CreateListCoroutineRequestCheck(true, NetworkAPI_MessageList.eMessageListCd.Message));
	}

	/// リストスクロール時の追加ロード用判定
	private void Update()
	{
		// Paging for the visible tab fires when its scroll bar reaches 0.90 or more. The flag is
		// cleared at once so that one scroll triggers one request. It is turned back on only if
		// the rebuild finds that the list grew. For example, with 20 items before and 35 after,
		// the page counter advances; with 20 both times, or on an error, loading for that tab
		// stays off.
		if(m_isRequestEnable[(int)m_showMessageListCd-1] && m_ScrollBarArray[(int)m_showMessageListCd-1].value >= 0.90f)
		{
			m_isRequestEnable[(int)m_showMessageListCd-1] = false;
			int prevCount = m_MessageListList[(int)m_showMessageListCd-1].Count;

			MessageListAPI(m_showMessageListCd, result => {

				/// エラーじゃなかったら追加してリスト再生成
				if (!result.IsError())
					MenuManager.Instance.StartCoroutine(CreateListCoroutineRequestCheck( (m_MessageListList[(int)m_showMessageListCd-1].Count > prevCount), m_showMessageListCd));
			});
		}
	}

	public override void PreviousInit()
	{
		/// ボトムメニューの高さを取得
		int nFooterHeight = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();

		/// オートリサイズ！！
		for(int i=0;i<m_creatorArray.Length;i++)
			m_creatorArray[i].AutoResize(-nFooterHeight + 500, nFooterHeight + 25);
	}

	/// アクション前の諸々
	protected override void PreActions()
	{	
		// Coming back from the player list keeps the loaded lists and makes no API call.
		if(SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.FriendListMenu)
		{
			m_PreActionCallback(true);
			return;
		}

		// The init-finish callbacks are registered here. Paging stays blocked until
		// CreateListCoroutineRequestCheck re-enables it, and the page counters are reset to zero.
		m_creatorArray[1].SetInitFinishCallback(delegate(){ScrollListInitCallbackGift(); });
		m_creatorArray[0].SetInitFinishCallback(delegate(){ScrollListInitCallbackMessage(); });

		/// メッセージとプレゼントのリスト取得判定を止める
		m_isRequestEnable[0] = false;
		m_isRequestEnable[1] = false;

		/// ページ数を取る(0は全部取得用なので２つ作っとく)
		m_nPage = new List<int>();
		for(int i = 0; i < 3; i++)
			m_nPage.Add(0);

		// The combined fetch runs only on the first PreActions; later entries report success
		// without a request. The screen reports a failure only when that one call returns an
		// error.
		if(m_IsApiPreActionsFlg)
		{
			MessageListAPI(NetworkAPI_MessageList.eMessageListCd.All,
			result => { 
					m_PreActionCallback(!result.IsError());
			});
		}
		else
		{
			m_PreActionCallback(true);
		}
		m_IsApiPreActionsFlg = false;
	}
	
	/// <summary>
	/// Swaps m_creator to the message creator, reads that list's first row as a grid container, and
	/// restores the previous creator. The cast and the index assume the list holds at least one
	/// grid row.
	/// </summary>
	void ScrollListInitCallbackMessage()
	{
		int listIndex = 0;
		ScrollListCreator backup = m_creator;
		m_creator = m_creatorArray[listIndex];
		
		List<BaseListItemContainer> tempListItemList = m_creatorArray[0].GetListItems();
		GridListItemContainer articleListItem = (GridListItemContainer)tempListItemList[0];
		
		m_creator = backup;
	}

	/// <summary>
	/// Gift-list version of the same swap-and-restore on m_creator.
	/// </summary>
	void ScrollListInitCallbackGift()
	{
		int listIndex = 1;
		ScrollListCreator backup = m_creator;
		m_creator = m_creatorArray[listIndex];
		
		List<BaseListItemContainer> tempListItemList = m_creatorArray[1].GetListItems();
		GridListItemContainer articleListItem = (GridListItemContainer)tempListItemList[0];
		
		m_creator = backup;
	}

	/// 未読状態のメッセージ数を計算
	private int GetNonReadMessageCount(int idx)
	{
		// Counts the items in one list that are still outstanding. For index 1 it counts items
		// whose read flag is false; for any other index it counts items whose accept flag is
		// false. An empty list gives 0.
		int count = 0;
		List<UserMessageData> dataList = m_MessageListList[idx];
		/// 受け取ってない項目もある
		if(idx == 1)
		{
			for(int i = 0; i < dataList.Count; i++)
			{
				if(dataList[i].m_UserMessageReadFlg == false)
					count++;
			}
		}
		else
		{
			for(int i = 0; i < dataList.Count; i++)
			{
				if(dataList[i].m_PresentAcceptFlg == false)
					count++;
			}
		}

		return count;
	}

	/// 未読状態のメッセージ数を計算(コルーチン版)
	private System.Collections.IEnumerator GetNonReadMessageCountCoroutine(int idx, GridListItemContainer grid)
	{
		// データがセットされるまで処理を止める
	    while(m_MessageListList[idx] == null)
	        yield return null;

		// Runs only after the list at idx is non-null, waiting one frame at a time, and then
		// counts its items whose read flag is false.
		int count = 0;
		List<UserMessageData> dataList = m_MessageListList[idx];

		for(int i = 0; i < dataList.Count; i++)
		{
			if(dataList[i].m_UserMessageReadFlg == false)
				count++;
		}
	}

	/// リスト作成
	System.Collections.IEnumerator CreateListCoroutine( int idx )
	{
		// Rebuilds one tab's scroll list from its data list, with the receive-all container as the
		// top object. It points the shared m_creator and m_isInit at this index and waits until
		// the creator reports initFinish. It then takes the built top row as the new
		// m_AllGetContainer entry and labels its button for the list code idx+1. The row is shown
		// only while that tab's unreceived count is 1 or more.
		List<UserMessageData> dataList = m_MessageListList[idx];
		
		m_creator = m_creatorArray[idx];
		m_isInit = m_isInitArray[idx];

		CreateListAddObjTop<UserMessageData>( dataList, m_AllGetContainer[idx], 1, OnTapGridItem);
			
		m_isInitArray[idx] = false;

		while( !m_creator.initFinish )
			yield return null;
		
		m_AllGetContainer[idx] = m_creator.GetListItem(0);
		GridListItemContainer grid = m_AllGetContainer[idx] as GridListItemContainer;
		MessageListItemAllGet allGetObj = grid.GetItems()[0] as MessageListItemAllGet;

		/// ボタンの表示切り替え
		if(allGetObj != null)
			allGetObj.SetButtonLabel((NetworkAPI_MessageList.eMessageListCd)idx+1);

		/// 未受け取りがあれば全て受け取りを表示
		if(idx == 0)
		{
			ScrollListInitCallbackMessage();
			m_creator.GetListItem(0).gameObject.SetActive(m_GetNonMessageCount >= 1);
		}
		else
		{
			ScrollListInitCallbackGift();
			m_creator.GetListItem(0).gameObject.SetActive(m_GetNonGiftCount >= 1);
		}

		m_creator.SetSetupAnim( false,true );
	}

	/// リストリクエスト判定付き
	System.Collections.IEnumerator CreateListCoroutineRequestCheck(bool isNextDataRequest, NetworkAPI_MessageList.eMessageListCd messageListCd)
	{
		// Waits for the rebuild first, so the page counter and paging flag change only after the
		// list is on screen. For All, both tab counters advance.
		yield return MenuManager.Instance.StartCoroutine(CreateListCoroutine((int)messageListCd-1));

		/// 次を取得可能な状況なら
		if (isNextDataRequest)
		{
			/// 項目数は増えているかどうか、ページを増やす
			if(messageListCd == NetworkAPI_MessageList.eMessageListCd.All)
			{
				m_nPage[0]++;
				m_nPage[1]++;
			}
			else
			{
				m_nPage[(int)messageListCd-1]++;
			}

			/// リクエスト判定を再度有効にする
			m_isRequestEnable[(int)messageListCd-1] = true;
		}
	}

	/// メッセージ一覧API
	void MessageListAPI(NetworkAPI_MessageList.eMessageListCd messageListCd, System.Action<NetworkAPI_Base> callback=null)
	{
		// Page 0 is used for a full load; otherwise the visible tab's counter decides which page
		// is fetched. A successful reply carries both a message list and a gift list. The first
		// reply creates the two-entry m_MessageListList; later replies append to both lists,
		// whichever tab asked. The callback runs on error too, so callers must check the result
		// themselves.
		int page = 0;
		/// 全取得呼び出しならページは0
		if(messageListCd == NetworkAPI_MessageList.eMessageListCd.All)
			page = 0;
		else
			page = m_nPage[(int)messageListCd-1];

		NetworkAPI_MessageList api = new NetworkAPI_MessageList();
		api.Run(messageListCd, page,
		result => {
			if (!result.IsError())
			{
				/// 取得したリストをメンバに格納
				NetworkAPI_MessageList res = result as NetworkAPI_MessageList;
				List<UserMessageData> dataList = res.GetMessageMessageData();
				List<UserMessageData> giftList = res.GetMessageGiftData();

				/// 全取得なら未受け取り件数をバッジに反映
				if(messageListCd == NetworkAPI_MessageList.eMessageListCd.All )
				{
					// The server counts set both badges and the receive-all rows. A missing key
					// leaves that count at 0, which hides the badge and the row.
					Dictionary<string, object> dict = result.responce.GetResult();
					int msgCount = 0;
					int giftCount = 0;
					if(dict.ContainsKey ("msg_message_count"))
					{
						m_iconBadgeMessage.GetLabel().text = DataGetter.GetDictData<string>(dict, "msg_message_count");
						m_iconBadgeMessage.OnRefresh();
						msgCount = DataGetter.GetDictData<int>(dict, "msg_message_count",false);
						m_GetNonMessageCount = msgCount;
					}
					if(dict.ContainsKey ("msg_gift_count"))
					{
						m_iconBadgeGift.GetLabel().text = DataGetter.GetDictData<string>(dict, "msg_gift_count");
						m_iconBadgeGift.OnRefresh();
						giftCount = DataGetter.GetDictData<int>(dict, "msg_gift_count",false);
						m_GetNonGiftCount = giftCount;
					}

					if(msgCount == 0)
					{
						m_iconBadgeMessage.gameObject.SetActive(false);
						m_AllGetContainer[0].gameObject.SetActive(false);
					}
					else
					{
						m_iconBadgeMessage.gameObject.SetActive(true);
						m_AllGetContainer[0].gameObject.SetActive(true);
					}

					if(giftCount == 0)
					{
						m_iconBadgeGift.gameObject.SetActive(false);
						m_AllGetContainer[1].gameObject.SetActive(false);
					}
					else
					{
						m_iconBadgeGift.gameObject.SetActive(true);
						m_AllGetContainer[1].gameObject.SetActive(true);
					}
				}

				if(m_MessageListList == null)
				{
					m_MessageListList = new List<List<UserMessageData>>();
					m_MessageListList.Add(dataList);
					m_MessageListList.Add(giftList);
				}
				else
				{
					for(int i = 0; i < dataList.Count; i++)
					{
						m_MessageListList[0].Add(dataList[i]);
					}
					for(int i = 0; i < giftList.Count; i++)
					{
						m_MessageListList[1].Add(giftList[i]);
					}
				}
				SetNoItemLabel();
			}
			/// おわり
			if (callback != null)
				callback(result);
		});
	}
	
	/// API通信(プレゼント受取)
	void RecievePresentAPI(bool allReceiveFlg, int messageId=0)
	{
		// A bulk receive sets m_nSelectIndex to -1, which sends the callback down its all-items
		// branch.
		if(allReceiveFlg)
			m_nSelectIndex = -1;

		NetworkAPI_MessageReceivePresent api = new NetworkAPI_MessageReceivePresent();
		api.Run (messageId, allReceiveFlg, OnApiCallbackRecievePresentAPI);
	}

	/// プレゼント受取
	void OnApiCallbackRecievePresentAPI(NetworkAPI_Base api)
	{
		// On error the selection is only cleared. Otherwise the server's text is shown in a popup
		// and the gift list rows are updated.
		if (api.IsError()) 
		{
			m_nSelectIndex = -1;
			return;
		}
		NetworkAPI_MessageReceivePresent res = api as NetworkAPI_MessageReceivePresent;
		string message = res.GetMessage();
		MenuManager.Instance.ShowPopupOneBtnScroll(TextGetter.Get("Message_ReceiveGift"), message,null,null, BaseDialog.eTextAnchor.Left);

		List<UserMessageData> dataList = m_MessageListList[(int)m_showMessageListCd-1];
		/// プレゼント側の受取成功した場合はモデルを状態を変える
		List<BaseListItemContainer> containerList = m_creatorArray[1].GetListItems();
		if(m_nSelectIndex != -1)
		{
			// With the receive-all row on top, the rows sit one below the data. Data index 2 is
			// therefore container 3.
			int tempIndex = m_isAllGetDisp[(int)m_showMessageListCd-1] ? m_nSelectIndex + 1 : m_nSelectIndex;
			GridListItemContainer grid = containerList[tempIndex] as GridListItemContainer;
			MessageListItem item = grid.GetItems()[0] as MessageListItem;

			item.OnAccept();
			dataList[m_nSelectIndex].OnAccept();
			IconBadgeUpdate(m_showMessageListCd, false);
		}
		/// 全て受け取りの場合は受け取った下
		else
		{
			// Container 0 is the receive-all row, so container i pairs with data item i-1.
			for(int i = 1;i < containerList.Count;i++)
			{
				GridListItemContainer grid = containerList[i] as GridListItemContainer;
				MessageListItem item = grid.GetItems()[0] as MessageListItem;

				item.OnAccept();
				dataList[i-1].OnAccept();
			}			
			IconBadgeUpdate(m_showMessageListCd, true);
		}
		m_nSelectIndex = -1;
		// Rebuilds the gift list so that the top row's visibility follows the new count.
		StartCoroutine(CreateListCoroutine(1));
	}

	/// <summary>
	/// Callback for the mark-all-read request from OnClickAllItemGet. It mirrors the gift receive
	/// callback, but works on the message creator and badge and rebuilds list 0.
	/// </summary>
	void OnApiCallbackReadMessageAPI(NetworkAPI_Base api)
	{
		if (api.IsError()) 
		{
			m_nSelectIndex = -1;
			return;
		}
		
		NetworkAPI_MessageUpdateReadFlg res = api as NetworkAPI_MessageUpdateReadFlg;
		string message = TextGetter.Get("Message_GetMessage");
		MenuManager.Instance.ShowPopupOneBtnScroll(TextGetter.Get("Message_Title"), message,null,null, BaseDialog.eTextAnchor.Left);
		
		List<UserMessageData> dataList = m_MessageListList[(int)m_showMessageListCd-1];
		/// メッセージ側の既読成功した場合はモデルを状態を変える
		List<BaseListItemContainer> containerList = m_creatorArray[0].GetListItems();
		if(m_nSelectIndex != -1)
		{
			int tempIndex = m_isAllGetDisp[(int)m_showMessageListCd-1] ? m_nSelectIndex + 1 : m_nSelectIndex;
			GridListItemContainer grid = containerList[tempIndex] as GridListItemContainer;
			MessageListItem item = grid.GetItems()[0] as MessageListItem;

			item.OnAccept();
			dataList[m_nSelectIndex].OnAccept();
			IconBadgeUpdate(NetworkAPI_MessageList.eMessageListCd.Message, false);
		}
		/// 全て受け取りの場合は受け取った下
		else
		{
			for(int i = 1;i < containerList.Count;i++)
			{
				GridListItemContainer grid = containerList[i] as GridListItemContainer;
				MessageListItem item = grid.GetItems()[0] as MessageListItem;

				item.OnAccept();
				dataList[i-1].OnAccept();
			}			
			IconBadgeUpdate(NetworkAPI_MessageList.eMessageListCd.Message, true);
		}
		m_nSelectIndex = -1;
		StartCoroutine(CreateListCoroutine(0));
	}
	
	/// バッジアップデート
	void IconBadgeUpdate(NetworkAPI_MessageList.eMessageListCd cd, bool allGetFlg)
	{
		// A bulk action zeroes the tab's counter. A single action decrements it, so 3 becomes 2
		// and the label reads "2". When the count reaches 0, the badge and the receive-all row are
		// hidden. All is handled by the gift branch, with a count of 0.
		List<UserMessageData> dataList;
		List<BaseListItemContainer> containerList;

		int count = 0;
		if(allGetFlg)
		{
			if(cd == NetworkAPI_MessageList.eMessageListCd.Message)
				m_GetNonMessageCount = 0;
			else if (cd == NetworkAPI_MessageList.eMessageListCd.Gift)
				m_GetNonGiftCount = 0;
			count = 0;
		}
		else
		{
			if(cd == NetworkAPI_MessageList.eMessageListCd.Message)
			{
				m_GetNonMessageCount--; 
				count = m_GetNonMessageCount;
			}
			else if (cd == NetworkAPI_MessageList.eMessageListCd.Gift)
			{
				m_GetNonGiftCount--;
				count = m_GetNonGiftCount;
			}
		}
		
		if(cd == NetworkAPI_MessageList.eMessageListCd.All || cd == NetworkAPI_MessageList.eMessageListCd.Gift )
		{
			containerList = m_creatorArray[1].GetListItems();
			dataList = m_MessageListList[1];
			if(count == 0) 
			{
				m_iconBadgeGift.gameObject.SetActive(false);
				m_AllGetContainer[1].gameObject.SetActive(false);
			}
			m_iconBadgeGift.GetLabel().text = count.ToString();
			m_iconBadgeGift.OnRefresh();
		}
		else if(cd == NetworkAPI_MessageList.eMessageListCd.All || cd == NetworkAPI_MessageList.eMessageListCd.Message)
		{
			containerList = m_creatorArray[0].GetListItems();
			dataList = m_MessageListList[0];
			if(count == 0) 
			{
				m_iconBadgeMessage.gameObject.SetActive(false);
				m_AllGetContainer[0].gameObject.SetActive(false);
			}
			m_iconBadgeMessage.GetLabel().text = count.ToString();
			m_iconBadgeMessage.OnRefresh();
		}
	}

	/// メッセージ表示処理まとめ
	void ShowMessagePopup(MessageListItem item, UserMessageData data)
	{
		// Uses m_nSelectIndex, which OnTapGridItem sets, to mark the data item. An unread message
		// is marked read at once: the request is sent with no callback, and the row, the data and
		// the badge are updated locally.
		List<UserMessageData> dataList = m_MessageListList[(int)m_showMessageListCd-1];
		/// 受け取り処理
		if(item.IsAccept() == false)
		{
			NetworkAPI_MessageUpdateReadFlg api = new NetworkAPI_MessageUpdateReadFlg();
			api.Run(data.m_UserMessageId, false, null);

			item.OnAccept();
			dataList[m_nSelectIndex].OnAccept();
			IconBadgeUpdate(m_showMessageListCd, false);
		}

		/// オペレーターか、誰か送って来たかで挙動が違う！
		if(data.m_FromUserId == 0)
		{
			/// オペレーターの送ってきた文章ならDefaultBtnの表示変更
			string btnName = TextGetter.Get("Dialog_DefaultBtn_Center");
			// A sender id of 0 takes the operator path. A URL changes the button label and makes
			// the button open that URL.
			if(data.m_Url != null)
				btnName = TextGetter.Get("Submit");

			MenuManager.Instance.ShowMessagePopUp(
				data,
				btnName,
				()=>{ 
					/// URLが入っていればURLを開く
					if(data.m_Url != null)
					{
						ApplicationLayerObject appObj = ApplicationLayerManager.CreateApplicationLayerObject(data.m_Url);
						ApplicationLayerManager.Open(appObj);
					}
				} );
		}
		/// ユーザーからなら返答するか、自分の送信メッセージなら見るだけ
		else
		{
			string btnName = string.Empty;
			// The user's own sent messages get a plain OK button. Messages from others get a reply
			// button that opens the send editor, and its send request has no callback.
			if(data.m_FromUserId == PlayerManager.Instance.GetMyData().UserId)
				btnName = TextGetter.Get("OK");
			else
				btnName = TextGetter.Get("PopupPresent_TitleRe");

			MenuManager.Instance.ShowMessagePopUp(
				data,
				btnName,
				()=>{ 
					/// 自身以外からの場合のみ返信可能
					if(data.m_FromUserId != PlayerManager.Instance.GetMyData().UserId)
					{
						MenuManager.Instance.ShowSendMessageEdit(data.m_UserName, 
						(string message) => {
							NetworkAPI_MessageSend api = new NetworkAPI_MessageSend();
							api.Run(data.m_FromUserId, message, null);
							return true; 
						} ); 
					}
				} );
		}
		// Clears the selection and rebuilds the message list.
		m_nSelectIndex = -1;
		StartCoroutine(CreateListCoroutine(0));
	}

	/// リストクリック判定
	void OnTapGridItem(object param)
	{
		// A tap on the top receive-all row goes to the bulk handler. Any other tap turns the row's
		// container index into a data index.
		MessageListItemAllGet allGetObj = param as MessageListItemAllGet;
		/// リスト一番上は受け取り判定
		if(allGetObj != null)
		{
			OnClickAllItemGet();
			return;
		}
		
		MessageListItem item = param as MessageListItem; 
		UserMessageData data = (item.GetParameter()) as UserMessageData;
		
		/// 親要素のIDx番号
		m_nSelectIndex = item.GetParentContainerIndex();
		/// All押したときの対応
		GridListItemContainer grid = (GridListItemContainer)m_creatorArray[(int)m_showMessageListCd-1].GetListItems()[0];
		// Subtracts one when the visible list's first row is the receive-all item. For example,
		// container 3 becomes data index 2.
		if(grid.GetItems()[0] is MessageListItemAllGet)
			m_nSelectIndex--;
		/// 2つあるものはどっちか判定、基本的にバナーはプレゼントのみ
		switch((UserMessageData.eMessageCd)data.m_UserMessageCd)
		{
		case UserMessageData.eMessageCd.OperaterMessage:
		case UserMessageData.eMessageCd.UserMessage:
			{
				/// メッセージ表示
				ShowMessagePopup(item, data);
				break;
			}
		default:
			{
				// Items already flagged read only show a popup and clear the selection. Otherwise
				// the popup's get button receives this one item, and m_nSelectIndex stays set for
				// the callback.
				if(data.m_UserMessageReadFlg)
				{
					/// ダイアログに文章が入るボタンは受取りと書くはず
					MenuManager.Instance.ShowMessagePopUp(data, TextGetter.Get("Dialog_Btn"), null);
					m_nSelectIndex = -1;
				}
				else
				{
					MenuManager.Instance.ShowMessagePopUp(data, TextGetter.Get("PopupPresent_Get"), 
					()=>{ RecievePresentAPI(false, data.m_UserMessageId); });
				}
				break;
			}
		}
	}

	/// ボタン全て受取表示ボタン
	void OnClickAllItemGet()
	{
		// Asks for confirmation only when the visible tab has 1 or more unreceived items.
		// Otherwise it shows a notice that there is nothing to receive.
		if( (m_showMessageListCd == NetworkAPI_MessageList.eMessageListCd.Gift && m_GetNonGiftCount >= 1) || 
			(m_showMessageListCd == NetworkAPI_MessageList.eMessageListCd.Message && m_GetNonMessageCount >= 1)  )
		{
			MenuManager.Instance.ShowPopupYesNoPlane(string.Empty, m_showMessageListCd==NetworkAPI_MessageList.eMessageListCd.Gift ? TextGetter.Get("Message_ReceiveGiftConfirmation") : TextGetter.Get("Message_GetMessageConfirmation"), 
			() => {
				if(m_showMessageListCd == NetworkAPI_MessageList.eMessageListCd.Message)
				{
					// A message id of 0 with the all flag set marks every message read, and the
					// callback takes the bulk branch.
					NetworkAPI_MessageUpdateReadFlg api = new NetworkAPI_MessageUpdateReadFlg();
					m_nSelectIndex = -1;
					api.Run(0, true, OnApiCallbackReadMessageAPI);
				}
				else
					RecievePresentAPI(true);
				return true;
			});
		}
		else
		{
			MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, m_showMessageListCd==NetworkAPI_MessageList.eMessageListCd.Gift ? TextGetter.Get("Message_NoReceiveGift") : TextGetter.Get("Message_NoGetMessage"), null, TextGetter.Get("Popup_Ok"));
		}
	}

	/// ギフト表示リストボタン
	public void OnClickGift()
	{
		/// SE再生
		OokamiSoundManager.PlaySeTap();

		// Changes the visible tab, then restyles the buttons and the empty label, which both read
		// the new value. It shows only the gift creator and rebuilds list 1.
		m_showMessageListCd = NetworkAPI_MessageList.eMessageListCd.Gift;
		SetButtonState();
		SetNoItemLabel();
		for(int i=0;i<m_creatorArray.Length;i++)
		{
			if(i==(int)m_showMessageListCd-1)
				m_creatorArray[i].gameObject.SetActive(true);
			else
				m_creatorArray[i].gameObject.SetActive(false);
		}

		m_creator = m_creatorArray[(int)m_showMessageListCd-1];
		StartCoroutine(CreateListCoroutine(1));
	}

	/// メッセージ表示リストボタン
	public void OnClickMessage()
	{
		/// SE再生
		OokamiSoundManager.PlaySeTap();
		
		// Message-tab counterpart of OnClickGift, rebuilding list 0.
		m_showMessageListCd = NetworkAPI_MessageList.eMessageListCd.Message;
		SetButtonState();
		SetNoItemLabel();
		for(int i=0;i<m_creatorArray.Length;i++)
		{
			if(i==(int)m_showMessageListCd-1)
				m_creatorArray[i].gameObject.SetActive(true);
			else
				m_creatorArray[i].gameObject.SetActive(false);
		}

		m_creator = m_creatorArray[(int)m_showMessageListCd-1];
		StartCoroutine(CreateListCoroutine(0));
	}

	/// <summary>
	/// The visible tab's button is pressed with the second sprite set; the other button returns to
	/// normal with the first set.
	/// </summary>
	private void SetButtonState()
	{
		/// メッセージ
		if(m_showMessageListCd == NetworkAPI_MessageList.eMessageListCd.Message)
		{
			m_btnMessageGiftListChange.SetState(UIButtonColor.State.Normal, true);
			m_btnMessageGiftListChange.normalSprite = "common_btn_setting01";
			m_btnMessageGiftListChange.hoverSprite = "common_btn_setting01";
			m_btnMessageGiftListChange.pressedSprite = "common_btn_setting01";
			m_btnMessageGiftListChange.disabledSprite = "common_btn_setting01";
			m_btnMessageMessageListChange.SetState(UIButtonColor.State.Pressed, true);
			m_btnMessageMessageListChange.normalSprite = "common_btn_setting02";
			m_btnMessageMessageListChange.hoverSprite = "common_btn_setting02";
			m_btnMessageMessageListChange.pressedSprite = "common_btn_setting02";
			m_btnMessageMessageListChange.disabledSprite = "common_btn_setting02";
		}
		/// プレゼント
		else if(m_showMessageListCd == NetworkAPI_MessageList.eMessageListCd.Gift)
		{
			m_btnMessageMessageListChange.SetState(UIButtonColor.State.Normal, true);
			m_btnMessageMessageListChange.normalSprite = "common_btn_setting01";
			m_btnMessageMessageListChange.hoverSprite = "common_btn_setting01";
			m_btnMessageMessageListChange.pressedSprite = "common_btn_setting01";
			m_btnMessageMessageListChange.disabledSprite = "common_btn_setting01";
			m_btnMessageGiftListChange.SetState(UIButtonColor.State.Pressed, true);
			m_btnMessageGiftListChange.normalSprite = "common_btn_setting02";
			m_btnMessageGiftListChange.hoverSprite = "common_btn_setting02";
			m_btnMessageGiftListChange.pressedSprite = "common_btn_setting02";
			m_btnMessageGiftListChange.disabledSprite = "common_btn_setting02";
		}
	}

	public void OnClickReturn() {
		ScreenTransitions(SceneManager.eScreenState.MyPageMenu, true);
	}

	/// フォロー&フォロワー一覧
	public void OnClickFollowUserList() {
		// Passes this screen's number to FollowUserListMenu before switching. When this menu comes
		// back from the friend list, OnEnable and PreActions keep the existing lists.
		FollowUserListMenu.SetTransferData(true,m_ScreenNo);
		ScreenTransitions(SceneManager.eScreenState.FriendListMenu, true);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Message_Title");
	}
	public override string GetTitleBarRightButtonText(){
		return TextGetter.Get("Message_Title_Side_Follow");
	}
}
