/*
 * A menu that hosts an embedded web view window. Callers first call the static Prepare, which
 * stores the button text, URLs, return screen, preload list and window styling as SceneManager
 * transfer data. ParseData reads these back in Awake, and again in OnEnable when Prepare asked for
 * a reparse. The page at m_url loads once the screen-in effect ends. Update closes the view while
 * a popup is open and then reloads the last URL, or the top URL, after the popup is gone, and
 * leaving closes the view and moves to the stored return screen.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//　Webの表示メニューです
public class WebViewMenu : OokamiBaseMenu
{
    [SerializeField]
    private WebViewWindow m_webview;

    /// <summary>
    /// Offsets passed to ShowWeb: 0 in the first and third components, header height plus 90 in the
    /// second and footer height plus 23 in the fourth; for example, a header height of 100 gives
    /// 190.
    /// </summary>
    private Vector4 m_margin;

    private WebViewWindow m_webviewInstance;

    // タイトル文字
    private string          m_titleBtnString;

    // タイトル右ボタンの文字
    private string          m_rightBtnString;

    // 読み込むURL
    private string          m_url;

    // トップ画面のURL
    private string          m_topUrl;

    // ウィンドウのスプライト名
    private string          m_spriteName;

    // 戻るメニュー
    private int             m_returnBack;

    // プリロードのバックアップ
    private List<int>       m_preload;

    // ウィンドウの表示非表示
    private bool            m_isWindow;

    // WebViewが開いている
    private bool            m_isOpenWeb;

    // 強制クローズ
    private bool            m_forceClose;

    // 準備したオブジェクト
    private List<object>    m_prepareObj = null;

    // 強制読み込みフラグ
    private bool            m_IsLoadForce = false;


    /// <summary>
    /// Transfer-data keys; each key's ToString names the slot that Prepare writes and ParseData
    /// reads.
    /// </summary>
    public enum ePrepareKeys
    {
        RIGHT_TEXT,
        URL,
        URL_TOP,
        RETURN_BACK,
        PRELOAD,
        IS_WINDOW,
        IS_WINDOW_SPRITE,
    }

    /// <summary>
    /// Static so that Prepare can set it without an instance; the next OnEnable reads it and clears
    /// it.
    /// </summary>
    private static bool m_IsIsReParse = false;

    public static void Prepare(string right, string url, string topUrl, int returnBack, List<int> preload, bool isWindow = false, string spriteName = "common_frame_dialogwindow01", bool IsReParse = false)
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(ePrepareKeys.RIGHT_TEXT.ToString(), right);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(ePrepareKeys.URL.ToString(), url);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(ePrepareKeys.URL_TOP.ToString(), topUrl);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(ePrepareKeys.RETURN_BACK.ToString(), returnBack);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(ePrepareKeys.PRELOAD.ToString(), preload);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(ePrepareKeys.IS_WINDOW.ToString(), isWindow);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(ePrepareKeys.IS_WINDOW_SPRITE.ToString(), spriteName);
        m_IsIsReParse = IsReParse;
    }

    private void ParseData()
    {
        m_rightBtnString = (string)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(ePrepareKeys.RIGHT_TEXT.ToString());
        m_url = (string)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(ePrepareKeys.URL.ToString());
        m_topUrl = (string)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(ePrepareKeys.URL_TOP.ToString());
        // These casts assume Prepare ran first, because unboxing a missing RETURN_BACK or
        // IS_WINDOW entry throws.
        m_returnBack = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(ePrepareKeys.RETURN_BACK.ToString());
        m_preload = (List<int>)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(ePrepareKeys.PRELOAD.ToString());
        m_isWindow = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(ePrepareKeys.IS_WINDOW.ToString());
        m_spriteName = (string)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(ePrepareKeys.IS_WINDOW_SPRITE.ToString());

        // Snapshot of the parsed values in ePrepareKeys order, ending with the sprite name
        // actually applied rather than the prepared one.
        m_prepareObj = new List<object>();
        m_prepareObj.Add(m_rightBtnString);
        m_prepareObj.Add(m_url);
        m_prepareObj.Add(m_topUrl);
        m_prepareObj.Add(m_returnBack);
        m_prepareObj.Add(m_preload);
        m_prepareObj.Add(m_isWindow);

        // プリロードの追加
        for (int i = 0; i < m_preload.Count; i++)
        {
            // Only positive screen numbers are added as preloads.
            if (0 < m_preload[i])
            {
                m_PreLoadList.Add(m_preload[i]);
            }
        }

        // ウィンドウぽさを整える
        m_webviewInstance.windowSprite.enabled = m_isWindow;
        // In window mode a null sprite name becomes empty; outside window mode the sprite name is
        // cleared.
        if (m_isWindow)
        {
            if (null == m_spriteName)
            {
                m_spriteName = string.Empty;
            }
            m_webviewInstance.windowSprite.spriteName = m_spriteName;
        }
        else
        {
            m_webviewInstance.windowSprite.spriteName = string.Empty;
        }

        m_prepareObj.Add(m_webviewInstance.windowSprite.spriteName);
    }


    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.WebViewMenu);
        m_PreLoadList.Add(m_ScreenNo);

        // When no web view exists yet, it is created here, and m_IsLoadForce makes OnEnable start
        // the screen-in itself.
        if(null == m_webviewInstance)
        {
            Init();
            // 強制描画フラグ
            m_IsLoadForce = true;
        }

        // マージンを設定
        var headerH = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().GetHeight() + 90;
        var footerH = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight() + 23;
        m_margin = new Vector4(0f, headerH, 0f, footerH);

        // ParseData styles m_webviewInstance, so it runs after the instance check above.
        ParseData();
    }

    void Update()
    {
        // While the view is open, a popup shown without an indicator or a tap guard closes the
        // view and sets m_forceClose; once the popup is gone, either branch reloads.
        if (m_isOpenWeb)
        {
            // 強制クローズフラグが立っていて、Popupが閉じていたら再読み込み
            if (m_forceClose && !SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
            {
                ReloadWeb();
            }

            // インジケーターもなく、Popupが開いているなら強制クローズする
            if (!SingletonMonoBehaviour<MenuManager>.Instance.IsShowIndicator() && !SingletonMonoBehaviour<MenuManager>.Instance.IsShowTapGuard() && SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
            {
                m_forceClose = true;
                m_webviewInstance.Close();
                // メッセージは表示されるが、クローズはさせない
                m_isOpenWeb = false;
            }
        }
        else
        {
            // WebViewを閉じているなら
            if (m_forceClose && !SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
            {
                ReloadWeb();
            }
        }
    }

    private void ReloadWeb()
    {
        // タップが効かなくなるのを防止
        m_forceClose = false;
        // Resumes at the last loaded page, falling back to the top URL when none is recorded.
        string url = m_webviewInstance.GetLastLoadUrl();
        if (string.IsNullOrEmpty(url))
        {
            url = m_topUrl;
        }
        LoadUrl(url);
        // WebViewを開く
        m_isOpenWeb = true;
    }

    // Webからのコールバック
    public void Callback(WebMediatorMessage msg)
    {
        string str = msg.path;
    }

    // Webからの文字変更の指定
    public void SetTitleChangeCallBack(string title)
    {
        // A title set by the page; RefreshTitleBar reads it back through GetTitleBarText.
        m_titleBtnString = title;
        RefreshTitleBar();
    }

    private void OnEnable()
    {
        base.OnEnable();

        // Set when Prepare is called with IsReParse true, so that this enable reads the transfer
        // data again.
        if (m_IsIsReParse)
        {
            m_IsIsReParse = false;
            ParseData();
        }

        // WebViewを開く
        m_isOpenWeb = true;

        // The to-top button appears only when a right-button text was prepared.
        if (string.IsNullOrEmpty(GetTitleBarRightButtonText()))
        {
            SetupTitleBar(OnClickReturn, null);
        }
        else
        {
            SetupTitleBar(OnClickReturn, OnClickToTop);
        }

        // Set only when Awake had to create the web view.
        if (m_IsLoadForce)
        {
            m_IsLoadForce = false;
            ScreenIn(() => { });
        }
    }

    // 戻る
    public void OnClickReturn()
    {
        m_isOpenWeb = false;
        OokamiSoundManager.PlaySeCancel();
        m_webviewInstance.Close();

        // m_returnBack comes from the returnBack argument given to Prepare.
        ScreenTransitions((SceneManager.eScreenState)m_returnBack, true, false);
    }

    // トップへ戻る
    public void OnClickToTop()
    {
        OokamiSoundManager.PlaySeTap();
        LoadUrl(m_topUrl);
    }

    // 開く
    private void Init()
    {
        m_webviewInstance = UnityEngine.Object.Instantiate(m_webview) as WebViewWindow;
        // Placed under this menu at its origin with unit scale; page messages and title changes go
        // to Callback and SetTitleChangeCallBack.
        m_webviewInstance.transform.parent = transform;
        m_webviewInstance.transform.SetPos(0f, 0f, 0f);
        m_webviewInstance.transform.SetScale(1f, 1f, 1f);
        m_webviewInstance.gameObject.SetActive(true);
        m_webviewInstance.SetOnWebViewCallback(Callback);
        // Webからの文字変更の指定
        m_webviewInstance.SetOnTitleChangeCallback(SetTitleChangeCallBack);
    }

    private void LoadUrl(string url)
    {
        m_webviewInstance.ShowWeb(url, m_margin);
    }

    // 前処理
    protected override void PreActions()
    {
        // 開く
        Init();
        base.PreActions();
    }

    // 画面演出終了ハンドラ
    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        // 開く
        LoadUrl(m_url);
        base.CompleteScreenInHandler(_callback);
        // The indicator shown here is closed 1.5 seconds later by CloseIndicatorProc, or at once
        // when the screen-out completes.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
        StartCoroutine(CloseIndicatorProc());
    }

    // 画面演出終了ハンドラ
    protected override void CompleteScreenOutHandler(OnComplete _callback)
    {
        base.CompleteScreenOutHandler(_callback);
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicatorImmediate();
    }

    private IEnumerator CloseIndicatorProc()
    {
        yield return new WaitForSeconds(1.5f);
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
    }

    //隠す演出
    public override void ScreenOut(OnComplete _callback)
    {
        // 閉じる
        m_isOpenWeb = false;
        // m_isOpenWeb is cleared first so that Update's popup check does not close the view a
        // second time.
        m_webviewInstance.Close();
        base.ScreenOut(_callback);
    }

    //========================================================================================================================

    public override string GetTitleBarText()
    {
        return m_titleBtnString;
    }

    public override string GetTitleBarRightButtonText()
    {
        return m_rightBtnString;
    }

    /// <summary>
    /// Stores the current state again through Prepare, optionally with a new URL, so that a later
    /// entry can rebuild it; the reparse flag stays false, and m_PreLoadList, which includes this
    /// screen's own number, is passed as the preload list.
    /// </summary>
    public void SetPrepareData(string url = null)
    {
        if (!string.IsNullOrEmpty(url))
        {
            m_url = url;
        }
        Prepare(m_rightBtnString, m_url, m_topUrl, m_returnBack, m_PreLoadList, m_isWindow, m_spriteName);
    }
}
