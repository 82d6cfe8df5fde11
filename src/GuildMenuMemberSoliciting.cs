/*
 * Shows the guild scout user list in a scroll list and lets the player open each listed user's
 * profile or their leader unit. When the screen is entered from anywhere other than the user
 * profile or unit detail screens, OnEnable remembers that screen for the return button and forces
 * a fresh API fetch. Each successful fetch replaces m_UserList and starts a coroutine that
 * rebuilds the list through m_creator. Row callbacks use the row's container index to find its
 * entry in m_UserList. After a profile closes, the matching row's friend-status mark is redrawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMenuMemberSoliciting : OokamiBaseMenu
{
    /// <summary>
    /// Extra height added to the last container panel once the scroll list finishes initializing,
    /// through the callback registered in PreviousInit.
    /// </summary>
    private const int CONST_ADD_LASTITEM_PANEL = 135;

    /// <summary>
    /// Friend codes passed to CloseUserProfileDialog pick these sprites: 1 uses
    /// CONST_TEX_NAME_FRIEND, 2 uses CONST_TEX_NAME_FOLLOW, 3 uses CONST_TEX_NAME_FOLLOWER, and any
    /// other code hides the mark.
    /// </summary>
    private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
    private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
    private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";

    //グリッドリストデータ
    private List<GuildScoutUserList> m_UserList = null;

    /// <summary>
    /// Set only when the screen is entered from outside the detail screens, so coming back from a
    /// profile or unit detail keeps the earlier origin for OnClickReturn.
    /// </summary>
    private SceneManager.eScreenState m_screenStatePrev;

    private int m_selectIndex = -1;

    // 初期化
    void Awake()
    {
        //Screen No設定
        SetScreenNo(SceneManager.eScreenState.GuildMenuMemberSoliciting);
        //使用テーブルの指定
        m_PreLoadList.Add(m_ScreenNo);        //ScreenNo
        m_PreLoadList.Add(2801);
        m_PreLoadList.Add(2834);
    }

    //初期化
    void Start()
    {
        //ここでは使わない。OnEnable使う。
    }

    //アクティブ化
    void OnEnable()
    {
        base.OnEnable();
        SetupTitleBar(OnClickReturn, OnClickUpdate);
        // Returning from UserProfileMenu or UnitDetailMenu keeps the current list and scroll
        // state; any other previous screen triggers a forced refetch.
        switch ((SceneManager.eScreenState)SceneManager.Instance.m_OldScreenNo)
        {
            case SceneManager.eScreenState.UserProfileMenu:
            case SceneManager.eScreenState.UnitDetailMenu:
                break;
            default:
                m_screenStatePrev = (SceneManager.eScreenState)SceneManager.Instance.m_OldScreenNo;
                OnApiScoutUserList(true);
                break;
        }
    }

    //メインループ
    void Update()
    {
        CheckSelfDelete();
    }

    //非アクティブ化
    void OnDisable()
    {
    }



    //直前の画面から戻った時に初期化
    public override void PreviousInit()
    {
        // The finish callback is registered before AutoResize so the last-panel padding is applied
        // once the resized list has been rebuilt.
        m_creator.SetInitFinishCallback(ScrollListInitiFinishCallback);
        //スクロールリスト再構築
        int filterHeight = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
        // The footer height is passed negated as the first argument and plus 15 as the second, so
        // a footer of 100 gives AutoResize(-100, 115).
        m_creator.AutoResize(-filterHeight, filterHeight + 15);
    }

    private void ScrollListInitiFinishCallback()
    {
        AddLastContainerPanelHeight(CONST_ADD_LASTITEM_PANEL, false);
    }

    //API処理 グリッドリスト情報取得
    private void OnApiScoutUserList(bool isForce)
    {
        // With isForce false, an already loaded list is reused without a request; every call in
        // this class passes true, so each of them fetches.
        if (isForce == false && m_UserList != null)
        {
            return;
        }

        NetworkAPI_GuildScoutUserList ga = new NetworkAPI_GuildScoutUserList();
        ga.Run(OnCallbackApiScoutUserList);
    }
    //API処理 グリッドリスト情報取得 call back
    private void OnCallbackApiScoutUserList(NetworkAPI_Base api)
    {
        //error
        if (api.IsError())
        {
            // On error the previous list and rows are left as they were and no rebuild is started.
            return;
        }

        //取得データ格納
        NetworkAPI_GuildScoutUserList nga = api as NetworkAPI_GuildScoutUserList;
        m_UserList = nga.GetData();

        //スクロールリスト再構築
        StartCoroutine(OnCreateList());
    }

    //スクロールリスト再構築 call back
    private IEnumerator OnCreateList()
    {
        m_creator.resetEnabled = true;
        m_creator.ResetPos();

        CreateList(m_UserList, 1, OnTapUserProfile, OnLongTapIcon);

        ChkNoItems(m_creator);

        // The coroutine ends only once the creator reports initFinish; OnClickUpdate checks the
        // same flag to ignore refresh taps while a rebuild is running.
        while (!m_creator.initFinish)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Relies on the rows being built in the same order as m_UserList, because the container index
    /// is used directly as the list index.
    /// </summary>
    private void OnLongTapIcon(object param)
    {
        OokamiSoundManager.PlaySeTap();

        GuildMenuMemberSolicitiongListtGridItem item = param as GuildMenuMemberSolicitiongListtGridItem;

        //タップされたリストのデータを取得
        var tapListItem = m_UserList[item.GetParentContainerIndex()];

        OnTransitionsUnitDetail(tapListItem.m_nLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
    }

    public void OnTapUserProfile(object param)
    {
        OokamiSoundManager.PlaySeOk();

        GuildMenuMemberSolicitiongListtGridItem item = param as GuildMenuMemberSolicitiongListtGridItem;

        //タップされたリストのデータを取得
        var tapListItem = m_UserList[item.GetParentContainerIndex()];

        OnTransitionsUserProfile(tapListItem.m_nUsrUserId, CloseUserProfileDialog);
    }
    /// <summary>
    /// Gathers every list container, finds the first row whose user id equals userid, and sets its
    /// mark from friendCd; for example, friendCd 2 shows the follow sprite and 0 hides the mark.
    /// </summary>
    private void CloseUserProfileDialog(int userid, int friendCd)
    {
        //チェックリストスクロールリストデータ格納用リスト
        List<GridListItemContainer> allItems = new List<GridListItemContainer>();

        //コンテナ詰め替え
        for (int i = 0; i < m_creator.GetListItems().Count; i++)
        {
            allItems.Add(m_creator.GetListItem(i) as GridListItemContainer);
        }

        GuildMenuMemberSolicitiongListtGridItem item = new GuildMenuMemberSolicitiongListtGridItem();

        //該当項目をさがして状態変更
        for (int i = 0; i < allItems.Count; i++)
        {
            // The first container whose first item lacks the grid item component ends the whole
            // search, so rows after it are not checked.
            if (allItems[i].GetItems()[0].GetComponent<GuildMenuMemberSolicitiongListtGridItem>() == null)
            {
                return;
            }

            item = allItems[i].GetItems()[0].GetComponent<GuildMenuMemberSolicitiongListtGridItem>();

            if (item.m_Data.m_nUsrUserId == userid)
            {
                switch (friendCd)
                {
                    case 1:
                        item.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FRIEND;
                        item.m_sprFriendStatus.gameObject.SetActive(true);
                        break;
                    case 2:
                        item.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOW;
                        item.m_sprFriendStatus.gameObject.SetActive(true);
                        break;
                    case 3:
                        item.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOWER;
                        item.m_sprFriendStatus.gameObject.SetActive(true);
                        break;
                    default:
                        item.m_sprFriendStatus.spriteName = string.Empty;
                        item.m_sprFriendStatus.gameObject.SetActive(false);
                        break;
                }

                // Only the first matching row is updated.
                break;
            }
        }
    }

    public void OnClickReturn()
    {
        // The enum's default value means no origin was recorded, so the screen falls back to
        // GuildMenuGuildScoutRequest.
        if (m_screenStatePrev == default(SceneManager.eScreenState))
        {
            ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildScoutRequest);
        }
        else 
        {
            ScreenTransitions(m_screenStatePrev);
        }
    }

    public void OnClickUpdate()
    {
        // Refresh taps are ignored until the current list build has finished.
        if(m_creator.initFinish)
        {
            OnApiScoutUserList(true);
        }
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_MenberInvitation");
    }

    /// <summary>
    /// Overlay sprite for the right title-bar button, which SetupTitleBar wires to OnClickUpdate.
    /// </summary>
    public override string GetTitleBarRightButtonOverlaySpriteName()
    {
        return "guild_other_kousin01";
    }
}
