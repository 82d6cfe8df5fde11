/*
 * Shows a guild activity list that loads page by page as the player scrolls down. PreActions
 * requests page 0, and the first response settles the screen transition. After that, Update asks
 * for the next page whenever the scroll bar nears the bottom, and m_isRequestEnable allows only
 * one request at a time. Each non-empty page is appended to the collected data and the whole list
 * is rebuilt. The screen hides the header and footer while shown and restores them before any
 * transition.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ギルドメニュー：ギルドアクティビティ一覧画面
/// </summary>
public class GuildMenuGuildActivityList : OokamiBaseMenu
{

    /// <summary>
    /// Added to the resize offset, and so reduces the header-plus-footer shrink by 35.
    /// </summary>
    private const int OFFSET_SPACE = 35;

    [UnityEngine.SerializeField]
    private UIScrollBar m_ScrollBar;


    [UnityEngine.SerializeField]
    private DecorationUI m_BG;

    /// <summary>
    /// The next page to request. It advances only when a response brings at least one entry.
    /// </summary>
    private int m_nPage = 0;
    /// <summary>
    /// Cleared when a request starts and set again once the rebuilt list finishes. An empty page
    /// leaves it cleared, so no further pages are requested.
    /// </summary>
    private bool m_isRequestEnable = true;

    private List<GuildActivityData> m_GuildActivityDataList = new List<GuildActivityData>();
    private void Awake()
    {
        /* 画面番号設定 */
        SetScreenNo(SceneManager.eScreenState.GuildMenuGuildActivityList);

        // ギルド加入情報を取得してからここに来て、すでにロード済みと言う仕様
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenu);
    }
    void Start()
    {

    }
    void OnEnable()
    {
        base.OnEnable();
        // タイトルバーの初期化
        HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
        SetupTitleBar(OnClickReturn, null, header.GetHeight());
    }

    public override void PreviousInit()
    {
        int headerFootHeight = SceneManager.Instance.m_CurrentScene.GetHeader().GetHeight()
                             + SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
        m_creator.AutoResize(-headerFootHeight + OFFSET_SPACE, 0);
    }
    /// <summary>
    /// 次ロジックへ進む時に呼ばれる
    /// </summary>
    protected override void PreActions()
    {
        m_creator.SetSetupAnim(true, true);
        OnApiGuildActivity();
    }

    public override void ScreenIn(OnComplete _callback)
    {
        base.ScreenIn(_callback);
        HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
        header.Hide();
        SceneManager.Instance.m_CurrentScene.GetFooter().Hide();
        // Shifts the screen up by the header height to take the space the hidden header leaves,
        // then sizes the background to match.
        transform.SetPosY(transform.GetPosY() + header.GetHeight());
        m_BG.height = (int)(transform.GetPosY() - m_BG.transform.GetPosY() - SceneManager.Instance.m_CurrentScene.m_ScreenPos.w) - 90;
        m_BG.Rebuilding();
    }

    private void Update()
    {
        CheckSelfDelete();

        // A scroll bar value of 0.9 or more counts as near the bottom and asks for the next page.
        if (m_ScrollBar.value >= 0.9f)
        {
            OnApiGuildActivity();
        }
    }

    /// <summary>
    /// 他のメニューから遷移が始まる時に通る
    /// </summary>
    /// <param name="oldScreen"></param>
    /// <param name="newScreen"></param>
    /// <param name="isHidden"></param>
    public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
    {
        OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
    }

    /// <summary>
    /// 遷移先
    /// スクリプト移動用
    /// 遷移時に処理を行う
    /// </summary>
    /// <param name="newScene">遷移先シーン</param>
    private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
    {
        var header = SceneManager.Instance.m_CurrentScene.GetHeader();
        header.Show();
        // Restores the header and footer that ScreenIn hid before moving to another screen.
        SceneManager.Instance.m_CurrentScene.GetFooter().Show();
        ScreenTransitions(newScene, isHidden);
    }

    private void OnApiGuildActivity()
    {
        if (!m_isRequestEnable) return;

        m_isRequestEnable = false;

        NetworkAPI_GuildActivity api = new NetworkAPI_GuildActivity();
        api.Run(m_nPage, OnCallbackApiActivity);
    }

    private IEnumerator CreateListCoroutine()
    {
        // Rebuilds the list from every page collected so far, not only the newest page.
        CreateList<GuildActivityData>(m_GuildActivityDataList, 1);

        while (m_creator.initFinish == false)
        {
            yield return null;
        }

        // Pages after the first appear without the setup animation.
        m_creator.SetSetupAnim(false, true);
        m_isRequestEnable = true;
    }
    private void OnCallbackApiActivity(NetworkAPI_Base api)
    {
        // Captured before m_nPage advances, so only page 0's response reports to PreActions.
        bool isFirst = m_nPage == 0;

        if (api.IsError())
        {
            if (isFirst) m_PreActionCallback(false);
            return;
        }

        var activityApi = api as NetworkAPI_GuildActivity;
        var list = activityApi.GetActivityData();

        if (list != null && list.Count > 0)
        {
            // 際初期化の処理
            for (int i = 0; i < list.Count;++i)
            {
                m_GuildActivityDataList.Add(list[i]);
            }

            if (m_nPage == 0)
            {
                // Only the first page's data is pushed to GuildDataManager.
                GuildDataManager.UpdateActivity(m_GuildActivityDataList);
            }
            m_nPage++;

            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateListCoroutine());
        }

        if (isFirst)
        {
            // ここに来た時には、もう取得ができているので、trueでおｋ
            m_PreActionCallback(true);
        }
    }

    /// <summary>
    /// タイトルバーの戻るボタンタップ時のコールバック
    /// </summary>
    public void OnClickReturn()
    {
        OnTransitions(SceneManager.eScreenState.GuildMenu, true);
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("GuildActivityList_Title");
    }

}
