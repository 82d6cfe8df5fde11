/*
 * Lists the guild's outstanding join requests in a scroll list and lets the player open a
 * requester's profile or leader unit, or drop an entry. PreActions fills m_RequestDataList from
 * the request-list API before the screen proceeds. OnCreateList builds the rows from that list,
 * waits for the list creator to finish, and then writes the remaining count back to
 * GuildDataManager. OnStopScout and OnRefresh remove an entry by its row index and run
 * OnCreateList again, so row i always shows entry i of the list. When a profile dialog closes,
 * CloseUserProfileDialog updates the friend-status sprite on the matching row.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMenuGuildScoutingCheck : OokamiBaseMenu
{
	// スクロールリストの最下部の余白分を足す
	const int CONST_ADD_LASTITEM_PANEL = 135;

	/// <summary>
	/// CloseUserProfileDialog picks one of these sprite names by friend type, and a None or unknown
	/// type clears the sprite instead.
	/// </summary>
	const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
	const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
	const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";
	
    /// <summary>
    /// GotoDetail, OnRefresh and OnStopScout use a row's parent container index as the index into
    /// this list.
    /// </summary>
    List<GuildJoinRequestData> m_RequestDataList;

    /// <summary>
    /// Set to -1 on enable and after every rebuild, and OnRefresh removes an entry only while it
    /// holds a valid index.
    /// </summary>
    int m_nSelectIndex;			//選択インデックス

    int m_selectIndex = -1;

    void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.GuildMenuGuildScoutingCheck);

        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add((int)SceneManager.eScreenState.MainMenuHeaderMenu);
    }

    void Start()
    {
    }

    void Update()
    {
        CheckSelfDelete();

    }
    void OnEnable()
    {
        base.OnEnable();

        SetupTitleBar(OnClickReturn, null);

        // Returning from a details screen keeps the existing rows and scroll position, so nothing
        // is rebuilt.
        if (IsPreviousScreenDetails())
        {
            return;
        }

        m_nSelectIndex = -1;

        // Setup animation, reset and position reset are applied before the rows are built, and
        // OnCreateList switches the animation off once the creator reports it has finished.
        m_creator.SetSetupAnim(true);
        m_creator.resetEnabled = true;
        m_creator.ResetPos();
        StartCoroutine(OnCreateList());
    }

    void OnDisable()
    {
    }

    public override void PreviousInit()
    {
        int footerObjectHeight = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
        // Resizes the list by the footer height; for example, a 100-high footer gives
        // AutoResize(-100, 115).
        m_creator.AutoResize(-footerObjectHeight, footerObjectHeight + 15);
    }

    protected override void PreActions()
    {
        // When returning from details, no request is sent and the list from before is reused.
        if (IsPreviousScreenDetails())
        {
            m_PreActionCallback(true);
            return;
        }
        // The finish callback is registered before the request, so it is already in place when the
        // rows are built.
        m_creator.SetInitFinishCallback(ScrollListInitiFinishCallback);

        NetworkAPI_GuildRequestList api = new NetworkAPI_GuildRequestList();

        // Only requests currently sent (guild_join_request_cd 1) are listed.
        api.Run(1, (base_api) =>
        {
            // On error the callback receives false and m_RequestDataList keeps its previous
            // contents.
            if (base_api.IsError())
            {
                m_PreActionCallback(false);
                return;
            }

            m_RequestDataList = api.GetData();

            m_PreActionCallback(true);
        });
    }

    System.Collections.IEnumerator OnCreateList()
    {
        // tapCallback opens the profile, and GotoDetail opens the leader unit.
        CreateList<GuildJoinRequestData>(m_RequestDataList, 1, tapCallback, GotoDetail);

        ChkNoItems(m_creator);

        // Waits one frame per pass until the creator sets initFinish.
        while (!m_creator.initFinish)
        {
            yield return null;
        }

        m_creator.SetSetupAnim(false);

        m_nSelectIndex = -1;

        // The count is cast to ushort; for example, after one of 4 entries is removed, 3 is
        // stored.
        GuildDataManager.UpdateRequestCount((ushort)m_RequestDataList.Count);
    }

    void OnRefresh()
    {
        // With 3 entries, an index of -1 or 3 leaves the list unchanged and skips the rebuild.
        if (m_nSelectIndex < 0 || m_RequestDataList.Count <= m_nSelectIndex)
        {
            return;
        }

        m_RequestDataList.RemoveAt(m_nSelectIndex);

        StartCoroutine(OnCreateList());
    }

    void OnCallbackApiUpdateRequestOk(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }

        // No popup appears if the request failed; otherwise pressing the popup's button runs
        // OnRefresh, and the lambda returns true.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_MembershipRequest_Ok"),
            () =>
            {
                OnRefresh();
                return true;
            });
    }

    void OnCallbackApiUpdateRequestCancel(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }

        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_MembershipRequest_No"),
            () =>
            {
                OnRefresh();
                return true;
            });
    }

    void ScrollListInitiFinishCallback()
    {
        // 縦サイズを上に足して許諾ボタン用の余白を作る
        AddLastContainerPanelHeight(CONST_ADD_LASTITEM_PANEL, false);
        
    }

	void tapCallback( object param )
	{
		OokamiSoundManager.PlaySeOk();

        GuildMenuGuildScoutingCheckListGridItem guilditem = param as GuildMenuGuildScoutingCheckListGridItem;

		// CloseUserProfileDialog receives the user id and the friend code when the profile dialog
		// closes.
		OnTransitionsUserProfile(guilditem.GetUserId(), CloseUserProfileDialog);
	}

    void GotoDetail(object obj)
    {
        GuildMenuGuildScoutingCheckListGridItem guilditem = obj as GuildMenuGuildScoutingCheckListGridItem;
        if (guilditem == null)
        {
            return;
        }

        int index = guilditem.GetParentContainerIndex();

        // An index outside the list does nothing.
        if (index < 0 || index >= m_RequestDataList.Count)
        {
            return;
        }

        GuildJoinRequestData selectData = m_RequestDataList[index];

        OnTransitionsUnitDetail(selectData.m_nLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
    }

	void CloseUserProfileDialog( int userid, int friendCd )
	{
		List< GridListItemContainer > listitems = new List<GridListItemContainer>();
		for( int i  = 0; i < m_creator.GetListItems().Count; i++ )
		{
			listitems.Add( m_creator.GetListItem(i) as GridListItemContainer );
		}

        GuildMenuGuildScoutingCheckListGridItem guilditem = new GuildMenuGuildScoutingCheckListGridItem();
		for(int i = 0; i < listitems.Count; i++ )
		{
			// The scan stops at the first container whose first item lacks the grid-item
			// component, so later rows are not updated.
			if( listitems[i].GetItems()[0].GetComponent<GuildMenuGuildScoutingCheckListGridItem>() == null )
			{
				return;
			}
            guilditem = listitems[i].GetItems()[0].GetComponent<GuildMenuGuildScoutingCheckListGridItem>();

			// Only the first row with a matching user id is updated, and then the loop ends.
			if( guilditem.m_Data.m_nUsrUserId == userid )
			{
				switch( friendCd )
				{
				case (int)MyUserData.FriendType.None:
					guilditem.m_sprFriendStatus.spriteName = string.Empty;
					guilditem.m_sprFriendStatus.gameObject.SetActive( false );
					break;
				case (int)MyUserData.FriendType.Friend:
					guilditem.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FRIEND;
					guilditem.m_sprFriendStatus.gameObject.SetActive( true );
					break;
				case (int)MyUserData.FriendType.Follow:
					guilditem.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOW;
					guilditem.m_sprFriendStatus.gameObject.SetActive( true );
					break;
				case (int)MyUserData.FriendType.Follower:
					guilditem.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOWER;
					guilditem.m_sprFriendStatus.gameObject.SetActive( true );
					break;
				default:
					guilditem.m_sprFriendStatus.spriteName = string.Empty;
					guilditem.m_sprFriendStatus.gameObject.SetActive( false );
					break;
				}
				break;
			}
		}
	}

    public void OnClickReturn()
    {
        ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildScoutRequest, true);
    }

    public void OnStopScout(GameObject obj)
    {
        // Objects without the grid-item component are ignored.
        GuildMenuGuildScoutingCheckListGridItem guilditem = obj.GetComponent<GuildMenuGuildScoutingCheckListGridItem>();
        if (guilditem == null)
        {
            return;
        }

        int parentIndex = guilditem.GetParentContainerIndex();
        // The rebuild also writes the new request count back to GuildDataManager.
        m_RequestDataList.RemoveAt(parentIndex);

        StartCoroutine(OnCreateList());
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_MemberCancelScout");
    }
}
