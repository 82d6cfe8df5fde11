/*
 * Shows a guild search result list that grows page by page as the user scrolls. The search screen
 * stores a TransferData under a fixed tag, and OnEnable copies its criteria and first page of
 * guilds into fields before starting CreateListCoroutine. Once the list creator finishes building,
 * paging is turned on; Update then sends a search for the next page near the scroll end, and
 * OnCallbackApiSearch appends the results and rebuilds. Row taps map the item's container index
 * back into m_GuildDataList to open a profile or join, and OnTransfer closes out the tutorial
 * before any transition while m_isTutorial is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildMenuSearchGuildResult : OokamiBaseMenu
{
    private static readonly string TRANSFER_DATA_TAG = "GuildSearchList";
    /// <summary>
    /// Carries the search criteria together with the guilds already fetched for them. The
    /// properties can only be set here, so the receiving screen reads a fixed snapshot of the
    /// criteria.
    /// </summary>
    public class TransferData
    {
        public TransferData(int lvLimit, int policyCd, int joinProcessCd, string guildName, List<GuildData> data)
        {
            m_nLvLimitCd 	= lvLimit;
            m_nPolicyCd 	= policyCd;
            m_nJoinProcessCd = joinProcessCd;
            m_strGuildName 	= guildName;
            m_lGuildData 	= data;
        }

        public int m_nLvLimitCd { get; private set; }
        public int m_nPolicyCd { get; private set; }
        public int m_nJoinProcessCd { get; private set; }
        public string m_strGuildName { get; private set; }
        public List<GuildData> m_lGuildData { get; private set; }
    }

	/// <summary>
	/// Stores the data under TRANSFER_DATA_TAG, which is the same tag OnEnable reads back, so it
	/// must be called before this screen is enabled.
	/// </summary>
	public static void SetTransferData(TransferData data)
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(TRANSFER_DATA_TAG, data);
    }

    [SerializeField]
    private UIScrollBar m_ScrollBar;

    protected bool m_isTutorial = false;

    /// <summary>
    /// Gates next-page requests: false while a request or a list rebuild is in progress, true only
    /// after CreateListCoroutine completes.
    /// </summary>
    private bool m_isRequestEnable;
    /// <summary>
    /// Page number sent with the next search request; it is reset to 1 on enable and advanced only
    /// after a successful, non-null response.
    /// </summary>
    private int m_nPage;

    private int m_nLvLimitCd;
    private int m_nPolicyCd;
    private int m_nJoinProcessCd;
    private string m_strGuildName;

    protected List<GuildData> m_GuildDataList = null;

    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.GuildMenuSearchGuildResult);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add(2812);
    }
    private void Start()
    {
    }
    private void OnEnable()
    {
        base.OnEnable();

        SetupTitleBar(OnClickReturn);

        var transferData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(TRANSFER_DATA_TAG) as TransferData;
        if (transferData != null)
        {
            m_isRequestEnable = false;
            m_nPage = 1;
            m_nLvLimitCd = transferData.m_nLvLimitCd;
            m_nPolicyCd = transferData.m_nPolicyCd;
            m_nJoinProcessCd = transferData.m_nJoinProcessCd;
            m_strGuildName = transferData.m_strGuildName;
            // This keeps a reference to the list inside the transfer data rather than a copy, so
            // pages appended later go into that same list object.
            m_GuildDataList = transferData.m_lGuildData;
            StartCoroutine(CreateListCoroutine());
        }
    }
    private void Update()
    {
        CheckSelfDelete();

        // A scroll value of 0.9 or more means the view is near the end of the list. Clearing the
        // flag first ensures only one request is sent per pass.
        if (m_isRequestEnable && m_ScrollBar.value >= 0.9f)
        {
            m_isRequestEnable = false;

            // 次ページリクエスト
            NetworkAPI_GuildSearch api = new NetworkAPI_GuildSearch();
            api.Run(m_strGuildName, m_nLvLimitCd, m_nPolicyCd, m_nJoinProcessCd, m_nPage, OnCallbackApiSearch);
        }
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

    IEnumerator CreateListCoroutine()
    {
        // The whole accumulated list is rebuilt each time, not only the rows for the newly added
        // page.
        CreateList(m_GuildDataList, 1, tapCallback, iconLongTap);

        while (!m_creator.initFinish)
        {
            yield return null;
        }

        m_creator.SetSetupAnim(false, true);

        // Paging is enabled only after the rebuild, so a scroll position left near the end cannot
        // trigger a request while rows are still being built.
        m_isRequestEnable = true;
    }

    /// <summary>
    /// ギルド一覧情報取得完了
    /// </summary>
    /// <param name="api">ApiData.</param>
    private void OnCallbackApiSearch(NetworkAPI_Base api)
    {
        // On an error or null data the page counter and flag are left as they are, so further
        // scrolling sends no more requests until the screen is enabled again.
        if (api.IsError())
        {
            return;
        }

        var apiGuildSearch = api as NetworkAPI_GuildSearch;
        List<GuildData> addData = apiGuildSearch.GetData();
        if (addData == null)
        {
            return;
        }

        for (int i = 0; i < addData.Count; i++)
        {
            m_GuildDataList.Add(addData[i]);
        }

        m_nPage++;
        StartCoroutine(CreateListCoroutine());
    }

    void OnCallbackApiJoinMember(NetworkAPI_Base api)
    {
        var apiData = api as NetworkAPI_GuildJoinMember;

        // The tutorial case takes priority and passes tutorial_comp as true, so no skip step is
        // sent. If neither the enlistment nor the application result applies, the screen stays
        // where it is.
        if (m_isTutorial)
        {
            OnTransfer(SceneManager.eScreenState.MyPageMenu, true);
        }
        else if(apiData.IsEnlistmentCompleted())
        {
            OnTransfer(SceneManager.eScreenState.GuildMenu);
        }
        else if(apiData.IsApplicationCompletion())
        {
            OnTransfer(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
        }
    }
    /// <summary>
    /// ギルド情報
    /// </summary>
    /// <param name="param">Parameter.</param>
    protected void tapCallback(object param)
    {
        var menu = param as GuildMenuSearchGuildResultGridItem;
		if (menu == null)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_InfomationNotFound"));
            return;
        }

        int index = menu.GetParentContainerIndex();
        // The container index must fall inside m_GuildDataList; anything outside it shows the
        // not-found popup instead of throwing.
        if (index < 0 || index >= m_GuildDataList.Count)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_InfomationNotFound"));
            return;
        }

        GuildData data = m_GuildDataList[index];

        switch (menu.GetStatus())
        {
            case GuildMenuSearchGuildResultGridItem.eStatus.ClickDetail:
                OnTransitionsGuildMenuGuildProfile(data.m_nId);
                break;

            case GuildMenuSearchGuildResultGridItem.eStatus.ClickJoinMember:
                // Passes the guild's own join process code, which the join request uses together
                // with the guild id and name.
                StartCoroutine(GuildDataManager.CallApiGuildJoinMemberCoroutine(data.m_nId, data.m_strName, data.m_nJoinProcessCd, OnCallbackApiJoinMember));
                break;

            default:
                break;
        }
    }
    /// <summary>
    /// ギルドリーダーアイコンの長押し時
    /// </summary>
    /// <param name="param">Parameter.</param>
    protected void iconLongTap(object param)
    {
        var menu = param as GuildMenuSearchGuildResultGridItem;
        if (menu == null)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_InfomationNotFound"));
            return;
        }
        int index = menu.GetParentContainerIndex();

        var data = m_GuildDataList[index];
        // ここから長押し遷移
        OnTransitionsUnitDetail(data.m_nMasterLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
    }

    protected virtual void OnReturn()
    {
        // Only the criteria are passed back, not the fetched guilds, so the search screen can
        // restore its inputs.
        GuildMenuSearchGuild.TransferData data = new GuildMenuSearchGuild.TransferData(m_nLvLimitCd, m_nPolicyCd, m_nJoinProcessCd, m_strGuildName);

        GuildMenuSearchGuild.SetTransferData(data);
        OnTransfer(SceneManager.eScreenState.GuildMenuSearchGuild);
    }

    protected void OnTransfer(SceneManager.eScreenState screen, bool tutorial_comp = false)
    {
        // When the tutorial is running, every transition that does not itself complete it first
        // reports the skip step.
        if(m_isTutorial && !tutorial_comp)
        {
            TutorialSkip();
        }
        ScreenTransitions(screen);
    }

    public void OnClickReturn()
    {
        OnReturn();
    }

	public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_GuildList_Title");
    }

    protected void TutorialSkip()
    {
        NetworkAPI_TutorialActionStep api = new NetworkAPI_TutorialActionStep();
        api.Run(6, true);
        // Clearing the flag makes the skip report run at most once for each time the tutorial flag
        // is set.
        m_isTutorial = false;
    }
}
