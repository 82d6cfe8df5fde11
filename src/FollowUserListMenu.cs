/*
 * Shows a scrollable list of users fetched from the follow-list API, with links to each user's
 * profile and unit details. A caller first stores a TRANSFER_DATA under TRANSFER_DATA_TAG through
 * SetTransferData. PreActions then reads it to choose the screen to return to and whether to call
 * the API. On success the fetched list is kept and m_isCreateList is raised, which lets OnEnable
 * start the OnCreateList coroutine. Returning from a details screen skips both the fetch and the
 * rebuild. When a profile dialog closes, the matching row's friend-status icon is refreshed from
 * the code the dialog returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu screen that owns the fetched user list, the screen to go back to and the flag that gates
/// list creation.
/// </summary>
public class FollowUserListMenu : OokamiBaseMenu {
	// ================================================================================================
	// 定数定義
	// ------------------------------------------------------------------------------------------------
	/// <summary>リストの最後に表示する高さ</summary>
	const int	CONST_ADD_LASTITEM_PANEL	= 135;

	/// <summary>画面遷移時に受け渡すデータのkey(受け渡しに使用する)</summary>
	const string	TRANSFER_DATA_TAG						= "FollowUserListMenu";			// ここから画面遷移した場合にデータを通す処理が有るため

	// フレンド状態表示用
	/// <summary>フレンド</summary>
	const string	CONST_TEX_NAME_FRIEND	= "common_other_usermark13";
	/// <summary>フォロー</summary>
	const string	CONST_TEX_NAME_FOLLOW	= "common_other_usermark11";
	/// <summary>フォロワー</summary>
	const string	CONST_TEX_NAME_FOLLOWER	= "common_other_usermark12";

	// ================================================================================================
	// 変数宣言
	// ------------------------------------------------------------------------------------------------
	/// <summary>空アイテム(表示物)</summary>
	[SerializeField]
	IconBadge	m_badgeGridItemNone;

	/// <summary>リスト生成(生成するものがあるか)</summary>
	private bool	m_isCreateList	= false;

	/// <summary>前の戻り先 画面ID</summary>
	private int		m_ReturnSceenNo	= (int)SceneManager.eScreenState.None;

	// API通信用
	/// <summary>API通信データ</summary>
	private List<UserSearchData>	m_UserList		= null;

	/// <summary>選択インデックス</summary>
	private int							m_selectIndex	= -1;

	// ================================================================================================
	// Public メソッド
	// ------------------------------------------------------------------------------------------------
    public FollowUserListMenu(){
    }

	/// <summary>
	/// 画面遷移時のデータ設定
	/// </summary>
	public static void SetTransferData(bool isApiCall, int returnNo = 0) {
		// 次の画面に引き渡す
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(
			TRANSFER_DATA_TAG,	// データ取得時のタグ
			new TRANSFER_DATA(isApiCall, returnNo)
		);
	}

	// ================================================================================================
	// MonoBehaviour メソッド
	// ------------------------------------------------------------------------------------------------

	/// <summary>
	///スクリプトの初期化 GameObject が生成されるとき呼ばれる
	/// Instantiate された瞬間に呼ばれる
	/// </summary>
	protected void Awake() {
		// 画面Noを設定（自動実行）
		SetScreenNo(SceneManager.eScreenState.FollowUserListMenu);

		// ロードリスト設定
		m_PreLoadList.Add(m_ScreenNo);						//本体
		m_PreLoadList.Add((int)SceneManager.eScreenState.MainMenuFooterMenu);	// フッター(戻る時に使用するのでロード)
	}

	/// <summary>
	/// 初回フレーム更新
	/// （初回のフレーム更新前に一度だけ呼ばれる）
	/// </summary>
	protected void Start() {
		// 基底C#(MonoBh)のStart呼び出し
		BaseMenuStart();

		// 空アイテム(定型文設定)
		m_badgeGridItemNone.SetText(TextGetter.Get("Follow_User_Menu_GridItem_None_Message"), true);
	}

	/// <summary>
	/// フレーム更新
	///（毎フレーム呼ばれる）
	/// </summary>
	protected void Update() {
		CheckSelfDelete();
	}

	/// <summary>
	/// GameObject が非アクティブになるとき呼ばれる
	/// </summary>
	protected void OnDisable() {
	}

	/// <summary>
	/// GameObject がアクティブになるとき呼ばれる
	///（Instantiate された後、Start 関数よりも前に実行される）
	/// </summary>
	protected void OnEnable() {
		base.OnEnable();

		// タイトルバーの設定
		SetupTitleBar(OnClickReturn);

		// 詳細から復帰する場合には処理しない
		if ( IsPreviousScreenDetails() ) {
			// API通信後
			return;
		}

		// ここの画面で生成するためここで追加
		if ( m_ReturnSceenNo != (int)SceneManager.eScreenState.None ) {
			// The return screen is queued for preloading so that going back to it from this screen
			// finds it already loaded.
			m_PreLoadList.Add(m_ReturnSceenNo);
		}

		// リスト生成
		if (m_isCreateList) {
			// 各画面個別リストの作成
			StartCoroutine( OnCreateList() );
		}
	}

	/// <summary>
	/// ScrollListInitiFinish後
	/// </summary>
	private void ScrollListInitiFinishCallback() {
		// リストの更新
		AddLastContainerPanelHeight(CONST_ADD_LASTITEM_PANEL);
	}

	/// <summary>
	/// Runs before the screen is shown, and every path through it calls m_PreActionCallback. With
	/// no API call the callback runs here directly; with an API call it runs from the success or
	/// error callback once the response arrives.
	/// </summary>
	protected override void PreActions() {
		// まずリスト生成終了時のコールバックを設定
		m_creator.SetInitFinishCallback(ScrollListInitiFinishCallback);

		// 詳細から復帰する場合には処理しない
		TRANSFER_DATA transferData = (TRANSFER_DATA)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(TRANSFER_DATA_TAG, true);
		// 詳細からの場合、およびデータがない場合も通信を行わない
		if ( IsPreviousScreenDetails() || ( null == transferData) ) {
			// Passing true lets the preload finish without fetching, so m_UserList and
			// m_isCreateList keep their current values.
			m_PreActionCallback(true);
			return;
		}
		// 戻る際の画面ID取得
		if (0 < transferData.returnNo) {
			// A returnNo of zero or less keeps the current return screen, which stays None on a
			// fresh instance and so leads back to MyPageMenu.
			m_ReturnSceenNo = transferData.returnNo;
		}

		// When isApiCall is false nothing is fetched, so on a fresh instance m_isCreateList stays
		// false and OnEnable builds no list.
		if (transferData.isApiCall) {
			// ユーザーフォロー|フォロワーリストの取得
			SendUserFollowList();
		} else {
			m_PreActionCallback(true);
		}
	}

	// --------------------------------------------------------------------------------------
	// タップ系処理
	// --------------------------------------------------------------------------------------
	/// <summary>
	/// 戻るボタンタップ
	/// </summary>
	public void OnClickReturn() {
		// キャンセル音再生
		OokamiSoundManager.PlaySeCancel();

		// 画面遷移
		if ( (int)SceneManager.eScreenState.None == m_ReturnSceenNo) {
			// None means no return screen was passed, so MyPageMenu is the fallback.
			ScreenTransitions(SceneManager.eScreenState.MyPageMenu);
		} else {
			// The stored int is cast back to the enum, so it must hold a valid
			// SceneManager.eScreenState value.
			ScreenTransitions((SceneManager.eScreenState)m_ReturnSceenNo);
		}
	}

	// --------------------------------------------------------------------------------------
	// API 通信系処理
	// --------------------------------------------------------------------------------------
	/// <summary>
	/// ユーザーフォロー|フォロワーリストのAPI送信
	/// </summary>
	private void SendUserFollowList() {
		NetworkAPI_UserFollowList api = new NetworkAPI_UserFollowList();
		// The preload stays pending until one of these two callbacks reports true or false through
		// m_PreActionCallback.
		api.Run(OnSuccessUserFollowList, OnErrorUserFollowList);
	}

	/// <summary>
	/// ユーザーフォロー|フォロワーリストのAPI成功時のコールバック
	/// </summary>
	/// <param name="api">API</param>
	private void OnSuccessUserFollowList(NetworkAPI_Base api) {
		// The cast only holds because this callback is registered solely by SendUserFollowList
		// with a NetworkAPI_UserFollowList.
		NetworkAPI_UserFollowList	userFollowListApi	= (NetworkAPI_UserFollowList)api;
		// データセット
		m_UserList	= userFollowListApi.GetUserSearchData();

		// リスト生成要求
		m_isCreateList	= true;

		// プリロード通過
		m_PreActionCallback(true);
	}

	/// <summary>
	/// リスト生成
	/// </summary>
	/// <returns>コルーチン</returns>
	IEnumerator OnCreateList() {
		// リスト生成から返ってくるまでここから抜けない
		m_creator.SetPageProcEnabled(true);

		// リスト生成
		this.CreateList(m_UserList, 1,
			// 項目選択時の挙動
			(object param) => {
				// GoToDetail unboxes param as Int64, so any other boxed type here throws
				// InvalidCastException.
				GoToDetail(param);		// ユーザープロフィール
			},

			// ユニット詳細があった際のリンク挙動
			(object param) => {
				// GoToUnitDetail unboxes param as Int32, so the link must pass a boxed int.
				GoToUnitDetail(param);	// ユニット詳細
			}
		);

		// データがない箇所
		ChkNoItems(m_creator);

		// The creator is polled once per frame, and the setup animation is switched only after
		// initFinish turns true.
		while (false == m_creator.initFinish) {
			// 終わるまで待つ
			yield return null;
		}

		// リスト直後有効化
		m_creator.SetSetupAnim(false, true);
	}

	/// <summary>
	/// ユーザーフォロー|フォロワーリストのAPI失敗時のコールバック
	/// </summary>
	/// <param name="api">API</param>
	private void OnErrorUserFollowList(NetworkAPI_Base api) {
		// プリロード失敗
		m_PreActionCallback(false);
	}

	// --------------------------------------------------------------------------------------
	// 共通処理
	// --------------------------------------------------------------------------------------
	public override void PreviousInit() {
		// フッター
		int	footerHight	= SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();

		// 初回の初期化
		m_creator.AutoResize(-footerHight, (footerHight + 30));
	}

	/// <summary>
	/// 詳細画面に遷移 
	/// </summary>
	private void GoToDetail(object param) {
		// CloseUserProfileDialog is handed over so that the list can show the friend status as it
		// stands when the dialog closes.
		OnTransitionsUserProfile( (Int64)param, CloseUserProfileDialog);
	}

	/// <summary>
	/// Finds the first visible row whose user id equals userid and sets its status icon from
	/// friendCd. If no row matches, nothing changes.
	/// </summary>
	private void CloseUserProfileDialog(int userid, int friendCd) {
		// Each visible row is collected as a container first, and only the first item of each
		// container is examined below.
		List<GridListItemContainer>	listItemContainers	= new List<GridListItemContainer>();
		// 表示を行なっているアイテムを取得
		for( int i = 0 ; i < m_creator.GetListItems().Count ; i++ ) {
			listItemContainers.Add(m_creator.GetListItem(i) as GridListItemContainer);
		}

		UserSearchGridItem userSearchGridItem = new UserSearchGridItem();
		// gridItemアイテム取得
		for( int i = 0 ; i < listItemContainers.Count ; i++ ) {
			// 該当アイテムがない場合終了
			if (listItemContainers[i].GetItems()[0].GetComponent<UserSearchGridItem>() == null) {
				// The search ends at the first container whose first item has no
				// UserSearchGridItem, so rows after it are never checked.
				return;
			}

			userSearchGridItem	= listItemContainers[i].GetItems()[0].GetComponent<UserSearchGridItem>();
			// Only the first row with a matching id is updated, because every branch then reaches
			// the return below.
			if (userSearchGridItem.m_Param.m_UsrUserId == userid) {
				// friendCd is cast straight to FriendType. For example, a code equal to
				// FriendType.Follow selects CONST_TEX_NAME_FOLLOW and shows the sprite.
				switch ((MyUserData.FriendType) friendCd) {
				// フレンドの場合
				case MyUserData.FriendType.Friend :
					userSearchGridItem.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FRIEND;
					userSearchGridItem.m_sprFriendStatus.gameObject.SetActive(true);
					break;
				// フォローの場合
				case MyUserData.FriendType.Follow :	// 自分がフォローしているユーザー
					userSearchGridItem.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOW;
					userSearchGridItem.m_sprFriendStatus.gameObject.SetActive(true);
					break;
				// フォロワーの場合
				case MyUserData.FriendType.Follower :	// 自分のことをフォローしているユーザー
					userSearchGridItem.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOWER;
					userSearchGridItem.m_sprFriendStatus.gameObject.SetActive(true);
					break;
				default :
					// Any code other than Friend, Follow or Follower clears the sprite name and
					// hides the icon.
					userSearchGridItem.m_sprFriendStatus.spriteName = string.Empty;
					userSearchGridItem.m_sprFriendStatus.gameObject.SetActive(false);
					break;
				}
				return;
			}
		}
	}

	/// <summary>
	/// ユニット詳細へ遷移
	/// </summary>
	private void GoToUnitDetail(object param) {
		// The unit detail screen is opened with the Int32 taken from the link.
		OnTransitionsUnitDetail(
			(Int32)param,
			SceneManager.eScreenState.UnitDetailMenu
		);
	}

	/// <summary>
	/// ページタイトルテキスト取得
	/// </summary>
	public override string GetTitleBarText() {
		// The title is looked up by text key, not hard-coded.
		return TextGetter.Get("FollowUserListMenu_Title");
	}

	/// <summary>
	/// Data passed from the caller into PreActions. Both properties have private setters, so the
	/// values are fixed once constructed.
	/// </summary>
	private class TRANSFER_DATA {
		/// <summary>API通信の発生を行うか</summary>
		public bool isApiCall { get; private set; }

		/// <summary>遷移先へわたすデータ</summary>
		public int	returnNo { get; private set; }

		// ================================================================================================
		// public メソッド
		// ------------------------------------------------------------------------------------------------
		public TRANSFER_DATA(bool _isApiCall, int _returnNo) {
			// A returnNo of zero or less is ignored by PreActions, so 0, the default of
			// SetTransferData, keeps the previous return screen.
			isApiCall	= _isApiCall;
			returnNo	= _returnNo;
		}
	};
}
