/*
 * Shows the guild scouting hub, whose three buttons lead to the member-soliciting, scouting-check
 * and membership-bid screens. Awake sets the button labels and registers this screen plus the
 * header and footer menus for preloading. Each time the screen is enabled, unless it is returning
 * from a details screen, a guild-info request refreshes the join-request badge. Before the screen
 * proceeds, PreActions fetches the member list only for a master or sub-master and reports the
 * outcome through m_PreActionCallback.
 */
using UnityEngine;

public class GuildMenuGuildScoutRequest : OokamiBaseMenu
{
    /// <summary>
    /// Scout, ScoutingCheck and JoinRequest are cast to int to pick slots 0, 1 and 2 of m_Labels in
    /// InitLabels.
    /// </summary>
    private enum eButtonKind : int
    {
        Scout,
        ScoutingCheck,
        JoinRequest,

        Num
    }

    [SerializeField]
    IconBadge m_badgeJoinRequest;

    void Awake()
    {

        InitLabels();

        SetScreenNo(SceneManager.eScreenState.GuildMenuGuildScoutRequest);

        m_PreLoadList.Add(m_ScreenNo);

        m_PreLoadList.Add((int)SceneManager.eScreenState.MainMenuHeaderMenu);
        m_PreLoadList.Add((int)SceneManager.eScreenState.MainMenuFooterMenu);

        // Stores this screen's number under the ReturnBack key of the scene manager's transfer
        // data.
        SceneManager.Instance.SetTransferData("ReturnBack", m_ScreenNo);

    }

    void Start()
    {
    }

    void OnEnable()
    {
        base.OnEnable();

        SetupTitleBar(OnClickReturn, null);

        // When coming back from a details screen, no request is made and the badge keeps its
        // earlier state.
        if (IsPreviousScreenDetails())
        {
            return;
        }
        int requestCount = 0;
        NetworkAPI_GuildInfo networkAPI_GuildInfo = new NetworkAPI_GuildInfo();
        networkAPI_GuildInfo.Run((api_base) =>
        {
            // The count is read from the guild data held by GuildDataManager once the guild-info
            // request finishes.
            requestCount = GuildDataManager.GetGuildData().m_RequestCount;

            // A count of 3 shows the badge with the text "3", while a count of 0 hides the badge.
            if (requestCount >= 1)
            {
                m_badgeJoinRequest.gameObject.SetActive(true);
                m_badgeJoinRequest.SetText(requestCount.ToString(), false);
            }
            else
            {
                m_badgeJoinRequest.gameObject.SetActive(false);
            }

        });
    }

    void Update()
    {
        CheckSelfDelete();
    }

    void OnDisable()
    {
    }

    void InitLabels()
    {
        OokamiUtil.SetLabelOutlineM(m_Labels[(int)eButtonKind.Scout], TextGetter.Get("Guild_GuildMenuScoutRequest_Button_Label_Scout"), UtilColor.White, UtilColor.GreenOutLine);
        OokamiUtil.SetLabelOutlineM(m_Labels[(int)eButtonKind.ScoutingCheck], TextGetter.Get("Guild_GuildMenuScoutRequest_Button_Label_ScoutingCheck"), UtilColor.White, UtilColor.GreenOutLine);
        OokamiUtil.SetLabelOutlineM(m_Labels[(int)eButtonKind.JoinRequest], TextGetter.Get("Guild_GuildMenuScoutRequest_Button_Label_JoinRequest"), UtilColor.White, UtilColor.GreenOutLine);

    }

    public void OnClickScout()
    {
        // Each button plays the OK sound and then switches screens.
        OokamiSoundManager.PlaySeOk();

        ScreenTransitions(SceneManager.eScreenState.GuildMenuMemberSoliciting, true);

    }

    public void OnClickScoutingCheck()
    {
        OokamiSoundManager.PlaySeOk();

        ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildScoutingCheck, true);
    }

    public void OnClickMembershipBid()
    {
        OokamiSoundManager.PlaySeOk();

        ScreenTransitions(SceneManager.eScreenState.GuildMenuMembershipBid, true);
    }

    public override void PreviousInit()
    {
        int footerObjectHeight = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
    }

    protected override void PreActions()
    {
        // Only a master or sub-master triggers the member-list request, and its callback passes
        // false if that request failed; any other member proceeds at once with true.
        if (GuildDataManager.IsMaster() || GuildDataManager.IsSubMaster())
        {
            NetworkAPI_GuildMemberList networkAPI_GuildMemberList = new NetworkAPI_GuildMemberList();
            networkAPI_GuildMemberList.Run((base_api) =>
            {
                m_PreActionCallback(!base_api.IsError());
            });
        }
        else
        {
            m_PreActionCallback(true);
        }
    }

    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        base.CompleteScreenInHandler(_callback);
    }

    void ScrollListInitCallback()
    {
        AddLastContainerPanelHeight(120, true);
    }

    public void OnClickReturn()
    {
        // Returning goes back to the guild manager screen.
        ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildManager, true);
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_GuildMenuScoutRequest_Title");
    }
}
