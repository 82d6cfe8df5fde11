/*
 * Lists the members of the player's guild. PreActions decides whether to reuse the list shown
 * before or fetch it again. Returning from user profile, unit detail or soliciting reuses it.
 * Returning from the guild profile refetches only when GuildDataManager flags an update, and any
 * other entry fetches with the setup animation. Masters and sub-masters get a right title button
 * to member soliciting. Tapping a member opens a profile dialog; closing it refetches and updates
 * that member's friend mark.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMenuGuildMember : OokamiBaseMenu
{
	[SerializeField]
	private GameObject m_objUserSearch = null;
	[SerializeField]
	private UISprite m_bgUserSearch = null;
	
	// default処理
	public GuildMenuGuildMember() : base() {}
	
	// 追加した縦への描画設定
	private const int CONST_ADD_LASTITEM_PANEL = 135;
		
	/// <summary>
	/// Member list last used to build the grid, read from GuildDataManager after a successful
	/// fetch.
	/// </summary>
	List<GuildMemberData> m_MemberList;

	
	private void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.GuildMenuGuildMember );
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GuildMenu );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GuildMenuProfile );
	}
	private void Start()
	{
		
	}
	private void OnEnable()
	{
		base.OnEnable();
		// Sub-masters get the same title bar and layout as masters.
		bool isMaster = GuildDataManager.IsMaster() || GuildDataManager.IsSubMaster();
		// タイトルサイズ取る
		int objHeight = 0;
		if( isMaster )
		{
			// タイトル＆メニュー
			SetupTitleBar( OnClickReturn , OnClickMemberSoliciting, 0.0f );
			// ユーザー検索の配置を設定
			Vector4	ScreenPos = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos;
			// objHeight is still 0 here, so only half the search background's height offsets the
			// position; the object is hidden a few lines later for every role.
			m_objUserSearch.transform.SetPosY( -( ScreenPos.y + base.transform.GetPosY() - ( m_bgUserSearch.height / 2 + objHeight ) ) );
			objHeight += ( m_bgUserSearch.height + objHeight );
		}
		else
		{
			// タイトル
			SetupTitleBar( OnClickReturn, null, 0.0f );
		}
		// メンバー加入検索非表示
		m_objUserSearch.SetActive(false);
	}
	
	
	private void Update()
	{
		CheckSelfDelete();		
	}
		

    private void ScrollListInitiFinishCallback()
    {
        AddLastContainerPanelHeight(CONST_ADD_LASTITEM_PANEL, false);
    }

    #region PreActionAdapter overridse
    public override void PreviousInit()
    {
		int y = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        m_creator.AutoResize( -y, y + 30 );
    }

    protected override void PreActions()
    {
        m_creator.SetInitFinishCallback(ScrollListInitiFinishCallback);

		// m_OldScreenNo is the screen this one was entered from.
		switch((SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo)
		{
		case SceneManager.eScreenState.UserProfileMenu:
		case SceneManager.eScreenState.UnitDetailMenu:
		case SceneManager.eScreenState.GuildMenuMemberSoliciting:
			// 過去の表示を再利用する。
			m_PreActionCallback( true );
			break;

		case SceneManager.eScreenState.GuildMenuProfile:
			if (!GuildDataManager.IsUpdateGuildMemberListAPI()) {
				m_PreActionCallback(true);
				return;
			}

			// Clears the flag before fetching, so a later return from the guild profile reuses the
			// list until the flag is set again.
			GuildDataManager.SetUpdateGuildMemberListAPI(false);

			m_creator.SetSetupAnim( false, true );

			OnApiGuildInfo();
			break;

		default:
			m_creator.SetSetupAnim( true, true );
			OnApiGuildInfo();
			break;
		}
	}

    private void OnCallbackApiGuildInfo(NetworkAPI_Base api)
    {
		// On error the list is not built and the pre-action callback gets false.
		if(api.IsError() == true)
		{
			m_PreActionCallback(false);
			return;
		}
		
		m_MemberList = GuildDataManager.GetGuildMemberDataList();
		// Member taps go to tapCallback, unit icon long taps to longTapCallback.
		this.CreateList(m_MemberList,1,tapCallback, longTapCallback);
		m_PreActionCallback( true );
    }

    private void OnApiGuildInfo()
    {
		NetworkAPI_GuildMemberList api = new NetworkAPI_GuildMemberList();
        api.Run(OnCallbackApiGuildInfo);
    }

	private void tapCallback(object param)
	{
		GuildMemberData data = param as GuildMemberData;
		if (data == null) {
			return;
		}

		OnTransitionsGuildMenuProfile(data, CloseUserProfileDialog);
	}

	/// <summary>
	/// Runs when a member's profile dialog closes, with that member's id and friend code. It starts
	/// a new member list fetch, then walks the containers on screen now and updates the friend mark
	/// of the matching member.
	/// </summary>
	private void CloseUserProfileDialog(int userid, int friendCd)
	{
		OnApiGuildInfo();

		List<GridListItemContainer> searchUserList = new List<GridListItemContainer>();
		for (int i = 0; i < m_creator.GetListItems().Count; i++)
		{
			searchUserList.Add(m_creator.GetListItem(i) as GridListItemContainer);
		}

		UserSearchGridItem item = new UserSearchGridItem();
		for(int i = 0; i < searchUserList.Count; i++)
		{
			// Stops the whole scan at the first container whose first item is not a
			// UserSearchGridItem.
			if (searchUserList[i].GetItems()[0].GetComponent<UserSearchGridItem>() == null) {
				return;
			}
			item = searchUserList[i].GetItems()[0].GetComponent<UserSearchGridItem>();
			if (item.m_Param.m_UsrUserId == userid) {
				// Friend codes 1, 2 and 3 each show their own mark sprite; any other code clears
				// and hides the mark.
				switch(friendCd) {
					case 1:
					item.m_sprFriendStatus.spriteName = "common_other_usermark13"; // ベストフレンド
					item.m_sprFriendStatus.gameObject.SetActive(true);
					break;

					case 2:
					item.m_sprFriendStatus.spriteName = "common_other_usermark11"; // サポートフレンド,ありがとう！
					item.m_sprFriendStatus.gameObject.SetActive(true);
					break;

					case 3:
					item.m_sprFriendStatus.spriteName = "common_other_usermark12"; // フレンド
					item.m_sprFriendStatus.gameObject.SetActive(true);
					break;

					default:
					item.m_sprFriendStatus.spriteName = string.Empty;
					item.m_sprFriendStatus.gameObject.SetActive(false);
					break;
				}
				break;
			}
		}
	}

	private void longTapCallback(object param)
	{
		int UnitId = (int)param;
		// A zero or negative unit id is ignored.
		if (UnitId <= 0) {
			return;
		}

		OnTransitionsUnitDetail(UnitId, SceneManager.eScreenState.UnitDetailMenu);
	}
	#endregion

	public void OnClickReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.GuildMenu);
	}

	public void OnClickUserSearch()
	{
		// Same action as the title bar's right button.
		OnClickMemberSoliciting();
	}
	
	public void OnClickMemberSoliciting()
    {
		OokamiSoundManager.PlaySeOk(0);
		ScreenTransitions(SceneManager.eScreenState.GuildMenuMemberSoliciting);
	}

	public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_Member_Title");
	}

	public override string GetTitleBarRightButtonText()
	{
		// ギルドに入っていないなら非表示 & マスターでないなら無効にする
		if (GuildDataManager.IsMaster() || GuildDataManager.IsSubMaster()) {
			return TextGetter.Get("UserProfileMenu_BtnScout");
		}
		
		return string.Empty;
	}

}
