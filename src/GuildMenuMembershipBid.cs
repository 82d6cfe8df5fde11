/*
 * Lists pending guild join requests and keeps the guild's request count in GuildDataManager in
 * step with that list. PreActions fetches the requests before the screen is shown, unless the
 * player is coming back from a detail screen, in which case it reports success without a fetch.
 * OnEnable resets the scroll position and builds the list from m_RequestDataList. Tapping a row
 * opens the applicant's profile, and a long tap opens their leader unit. Accept and reject results
 * show a popup, then remove the selected entry and rebuild. OnStopScout removes an entry by its
 * row index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class GuildMenuMembershipBid : OokamiBaseMenu
{
    private const int CONST_ADD_LASTITEM_PANEL = 135;

    private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
    private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
    private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";

    /// <summary>
    /// Filled by PreActions; each row's container index is used directly as the index into this
    /// list.
    /// </summary>
    private List<GuildJoinRequestData> m_RequestDataList;
    /// <summary>
    /// Index that OnRefresh removes. It is reset to -1 on enable and after every rebuild, and
    /// OnRefresh does nothing unless it holds a valid index.
    /// </summary>
    private int m_nSelectIndex;

    private int m_selectIndex = -1;

    void Awake()
    {
        //Screen No設定
        SetScreenNo(SceneManager.eScreenState.GuildMenuMembershipBid);
        //使用テーブルの指定
        m_PreLoadList.Add(m_ScreenNo);        //ScreenNo
        m_PreLoadList.Add(2200);
        m_PreLoadList.Add(2804);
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

        SetupTitleBar(OnClickReturn);

        // Coming back from a detail screen keeps the existing rows and scroll position, so no
        // rebuild is started.
        if (IsPreviousScreenDetails() == true)
        {
            return;
        }

        m_nSelectIndex = -1;

        // The setup animation is enabled for this build and switched off in OnCreateList once the
        // creator finishes.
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
        int filterHeight = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
        m_creator.AutoResize(-filterHeight, filterHeight + 15);
    }

    /// <summary>
    /// m_PreActionCallback reports to the base menu whether loading succeeded: true when skipping
    /// for a return from a detail screen or after the list arrives, and false on an API error.
    /// </summary>
    protected override void PreActions()
    {
        if (IsPreviousScreenDetails() == true)
        {
            m_PreActionCallback(true);
            return;
        }
        m_creator.SetInitFinishCallback(ScrollListInitiFinishCallback);

        NetworkAPI_GuildRequestList ga = new NetworkAPI_GuildRequestList();
        ga.Run(1, (api) =>
        {
            if (api.IsError())
            {
                m_PreActionCallback(false);
                return;
            }

            // The data is read from the captured request object ga rather than from the callback
            // argument.
            m_RequestDataList = ga.GetData();

            m_PreActionCallback(true);
            return;
        });
    }

    private IEnumerator OnCreateList()
    {
        CreateList(m_RequestDataList, 1, tapCallback, GotoDetail);

        ChkNoItems(m_creator);

        // Only after the creator finishes does the coroutine switch off the animation, clear the
        // selection and publish the count.
        while (!m_creator.initFinish)
        {
            yield return null;
        }

        m_creator.SetSetupAnim(false);
        m_nSelectIndex = -1;

        // The request count is stored as a ushort; for example, removing one of 3 requests and
        // rebuilding publishes 2.
        GuildDataManager.UpdateRequestCount((ushort)m_RequestDataList.Count);
    }

    private void OnRefresh()
    {
        // Skips both the unset value -1 and stale indexes; with 2 requests left, index 2 returns
        // without change.
        if(m_nSelectIndex < 0 || m_RequestDataList.Count <= m_nSelectIndex)
        {
            return;
        }

        m_RequestDataList.RemoveAt(m_nSelectIndex);

        StartCoroutine(OnCreateList());
    }

    private void OnCallbackApiUpdateRequestOk(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }
        // The list is refreshed only when the player closes the confirmation popup, not as soon as
        // the API succeeds.
        MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_MembershipRequest_Ok"), () =>
        {
            OnRefresh();
            return true;
        });

    }

    private void OnCallbackApiUpdateRequestCancel(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }
        // Same flow as the acceptance callback, with the rejection message.
        MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_MembershipRequest_No"), () =>
        {
            OnRefresh();
            return true;
        });
    }

    private void ScrollListInitiFinishCallback()
    {
        AddLastContainerPanelHeight(CONST_ADD_LASTITEM_PANEL, false);
    }

    private void tapCallback(object param)
    {
        OokamiSoundManager.PlaySeOk();

        GuildMenuGuildScoutingCheckListGridItem item = param as GuildMenuGuildScoutingCheckListGridItem;

        OnTransitionsUserProfile(item.GetUserId(), CloseUserProfileDialog);
    }
    /// <summary>
    /// Same lookup as the scout list screen: the first row whose user id equals userid gets its
    /// mark from friendCd (1, 2 or 3 show a sprite, any other value hides it), and the search stops
    /// at the first container without the grid item component.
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

        GuildMenuGuildScoutingCheckListGridItem item = new GuildMenuGuildScoutingCheckListGridItem();

        //該当項目をさがして状態変更
        for (int i = 0; i < allItems.Count; i++)
        {
            if (allItems[i].GetItems()[0].GetComponent<GuildMenuGuildScoutingCheckListGridItem>() == null)
            {
                return;
            }

            item = allItems[i].GetItems()[0].GetComponent<GuildMenuGuildScoutingCheckListGridItem>();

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

                break;
            }
        }
    }

    private void GotoDetail(object obj)
    {
        GuildMenuGuildScoutingCheckListGridItem SelectItem = obj as GuildMenuGuildScoutingCheckListGridItem;

        if (SelectItem == null)
        {
            return;
        }

        int index = SelectItem.GetParentContainerIndex();

        // Guards against rows that no longer match the request list, for example an index at or
        // past Count after removals.
        if (index < 0 || m_RequestDataList.Count <= index)
        {
            return;
        }

        GuildJoinRequestData reqData = m_RequestDataList[index];

        OnTransitionsUnitDetail(reqData.m_nLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
    }


    public void OnClickReturn()
    {
        // This screen always returns to the scout request screen, whatever screen opened it.
        ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildScoutRequest);
    }

    /// <summary>
    /// Removes the request behind the given row object and rebuilds the list, which also
    /// republishes the request count.
    /// </summary>
    public void OnStopScout(GameObject obj)
    {
        GuildMenuGuildScoutingCheckListGridItem gline = obj.GetComponent<GuildMenuGuildScoutingCheckListGridItem>();

        if (gline == null)
        {
            return;
        }

        int index = gline.GetParentContainerIndex();

        m_RequestDataList.RemoveAt(index);

        StartCoroutine(OnCreateList());
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_MembershipRequest");
    }
}
