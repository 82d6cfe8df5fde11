/*
 * Shows the guilds that have sent the user a scout invitation, using a list another screen stores
 * under a fixed transfer tag. OnEnable builds the list from that data, except when the user is
 * coming back from a details screen; in that case the existing rows and m_lScoutList are kept as
 * they are. Row taps index into m_lScoutList to open a guild profile, join, or show the leader
 * unit. Joins always use GuildDataManager.AUTO_JOIN_CD, and only a completed enlistment moves the
 * user to the guild menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMenuSolicitationGuild : OokamiBaseMenu
{
    private const string TRANSFER_DATA_TAG = "GuildUserData";
    private List<GuildData> m_lScoutList;

    /// <summary>
    /// Must be called before this screen is enabled, since OnEnable reads the list back under the
    /// same tag.
    /// </summary>
    public static void SetTransferData(List<GuildData> scout_list)
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(TRANSFER_DATA_TAG, scout_list);
    }

    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.GuildMenuSolicitationGuild);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add(2810);
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        base.OnEnable();

        SetupTitleBar(OnClickReturn);

        // 詳細遷移からの戻りの場合、画面情報はそのまま再表示
        if (IsPreviousScreenDetails())
        {
            return;
        }

        var transfer_data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(TRANSFER_DATA_TAG) as List<GuildData>;

        // This field is what the tap handlers index into, so it must stay aligned with the order
        // the rows were created from.
        m_lScoutList = transfer_data;

        CreateList(transfer_data, 1, tapCallback, longTapIcon);
        ChkNoItems(m_creator);
    }

    private void Update()
    {
        CheckSelfDelete();
    }
    private void OnDisable()
    {
    }

    public override void PreviousInit()
    {
        int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        // Shrinks the list area by the footer height so the footer does not cover the last rows.
        m_creator.AutoResize(-footerHeight, footerHeight + 15);
    }

    void OnCallbackApiJoinMember(NetworkAPI_Base api)
    {
        var apiData = api as NetworkAPI_GuildJoinMember;

        // When the join ends in any other result, the screen does not change.
        if (apiData.IsEnlistmentCompleted())
        {
            ScreenTransitions(SceneManager.eScreenState.GuildMenu);
        }
    }

    private void tapCallback(object param)
    {
        var menu = param as GuildMenuSearchGuildResultGridItem;
        int index = menu.GetParentContainerIndex();
        if (index < 0 || index >= m_lScoutList.Count)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_InfomationNotFound"));
            return;
        }

        GuildData data = m_lScoutList[index];

        switch (menu.GetStatus())
        {
            case GuildMenuSearchGuildResultGridItem.eStatus.ClickDetail:
                OnTransitionsGuildMenuGuildProfile(data.m_nId);
                break;

            case GuildMenuSearchGuildResultGridItem.eStatus.ClickJoinMember:
                // An invitation is treated as direct entry, so the join uses AUTO_JOIN_CD rather
                // than the guild's own join process code.
                StartCoroutine(GuildDataManager.CallApiGuildJoinMemberCoroutine(data.m_nId, data.m_strName, GuildDataManager.AUTO_JOIN_CD, OnCallbackApiJoinMember));
                break;

            default:
                break;
        }
    }


    private void longTapIcon(object param)
    {
        var menu = param as GuildMenuSearchGuildResultGridItem;

        int index = menu.GetParentContainerIndex();
        if (index < 0 || index >= m_lScoutList.Count)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_InfomationNotFound"));
            return;
        }

        var data = m_lScoutList[index];

        // ここから長押し遷移
        OnTransitionsUnitDetail(data.m_nMasterLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
    }

    public void OnClickReturn()
    {
        // Dropping the reference matters because returning does not go through the details path,
        // so the next enable reloads the list from transfer data.
        m_lScoutList = null;
        ScreenTransitions(SceneManager.eScreenState.GuildMenuIndependent);
    }

	public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_InvitationGuildList_Title");
    }
}
