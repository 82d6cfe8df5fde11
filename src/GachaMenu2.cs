/*
 * Drives the gacha selection screen: it requests the gacha list (through a separate tutorial
 * request while the tutorial runs), sorts it, and builds a carousel of centre items. When the
 * display is shorter than MIN_LARGE_HEIGHT in game units, the carousel gets a page indicator;
 * otherwise it gets a thumbnail strip that moves with it. Arrow buttons and flicks move the
 * carousel, and OnCenterItemChangeCallback keeps m_SelectIndex, the description label and the page
 * index in step. The selection comes from transfer data or is kept across a draw, and OnCenter
 * applies it once the roots finish initialising. A draw leads to the result screens; during the
 * tutorial, a scripted run of panels leads to a single tutorial draw and its effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaMenu2 : OokamiBaseMenu
{
    /** ガチャのページビュー表示にするかどうか */
    private bool m_isPageView = true;

    /** ガチャの大きいサイズレイアウトの開始サイズ */
    private const int MIN_LARGE_HEIGHT = 1010;

    [SerializeField]
    private CenterRoot m_Root;
    [SerializeField]
    private CenterRoot m_TumbnailRoot;
    [SerializeField]
    private GachaCenterItem2 m_Prefab;
    [SerializeField]
    private GachaThumbnailCenterItem m_TumbnailPrefab;
    [SerializeField]
    private UILabel m_CenterDescLabel;
    [SerializeField]
    private GameObject m_StaticButtons;
    [SerializeField]
    private GameObject m_InfoUI;
    [SerializeField]
    private GameObject m_ArrowObject;
    [SerializeField]
    private GameObject m_PageObjectSmall;
    [SerializeField]
    private GameObject m_PageObjectLarge;
    [SerializeField]
    private PageView m_PageView;

    #region チュートリアル用
    [SerializeField]
    private GameObject m_Tutorial;
    [SerializeField]
    private GameObject[] m_TutorialObject;
    [SerializeField]
    private GameObject[] m_TutorialTarget;
    [SerializeField]
    private UILabel[] m_TutorialMessage;
    [SerializeField]
    private BoxCollider m_TutorialGachaExe;

    /// <summary>
    /// Current tutorial step, compared with eTutorialIndex values. LoadTutorial uses it as one
    /// index into m_TutorialObject, m_TutorialTarget and m_TutorialMessage, so those arrays must
    /// line up element for element.
    /// </summary>
    public int m_TutorialIndex = 0;
    public bool m_IsTutorialWait = false;

    public enum eTutorialIndex
    {
        GachaTutorial01,
        GachaTutorial02,
        GachaTutorial03,
        GachaTutorialEnd,
    };

    /// <summary>
    /// Set by CreateList when an entry with the tutorial gacha id appears.
    /// OnSuccessTutorialGachaExec and StartEffect read its currency and count fields, so the
    /// tutorial draw depends on that entry having been in the list.
    /// </summary>
    private UserGachaData m_tutorialGachaData = null;
    #endregion
    

    /// <summary>
    /// Index into gachaList of the centred entry. ScreenIn and ScreenOut reset it to 0 unless a
    /// draw just happened (m_ExecGacha) or the list response picked it from transfer data
    /// (m_isIndexSetting).
    /// </summary>
    private int m_SelectIndex = 0;
    /// <summary>
    /// Set by OnCallback when a draw starts, so coming back from the result screens keeps the
    /// previous selection. ScreenIn clears it after reading it.
    /// </summary>
    private bool m_ExecGacha = false;
    /// <summary>
    /// Gates the swipe sound and the page-index update in OnCenterItemChangeCallback. It turns true
    /// when screen-in completes or on the first Next/Back, and OnEnable clears it.
    /// </summary>
    private bool m_isCompleteScreenIn;
    /// <summary>
    /// True when the last list response chose m_SelectIndex from the GachaId or GachaGroup transfer
    /// data. Only the non-tutorial branch sets it.
    /// </summary>
    private bool m_isIndexSetting;
    /// <summary>
    /// Sorted gacha entries, possibly padded with repeats in the large layout. Null means not
    /// loaded: OnDisable nulls it, so the next OnEnable requests it again.
    /// </summary>
    private List<UserGachaData> gachaList;
    
    #region MonoBehaviour関数
    private void Awake()
    {
        // The screen number depends on the tutorial flag. OnCallback and StartEffect pass the
        // matching value as the return screen for the result detail.
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
        {
            SetScreenNo(SceneManager.eScreenState.GachaMenu);
        }
        else
        {
            SetScreenNo(SceneManager.eScreenState.GachaMenu2);
        }
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add((int)SceneManager.eScreenState.GachaResultDetailMenu);
        // Integer division groups screen numbers by thousands, e.g. 2005 / 1000 = 2. Centring
        // starts here only when the previous screen falls outside that group.
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo / 1000 != 2)
        {
            StartCoroutine(OnCenter());
        }
    }

    private void Start()
    {
        // Carousel centre changes report back through OnCenterItemChangeCallback.
        m_Root.callback = OnCenterItemChangeCallback;
    }

    private void Update()
    {
        // A left flick calls Next and a right flick calls Back. Flicks are ignored during the
        // tutorial and while a popup or web view is open.
        if (InputManager.IsFlick(0) 
            && !SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial 
            && !SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen
            && !SingletonMonoBehaviour<MenuManager>.Instance.IsWebViewOpen)
        {
            var dir = InputManager.GetFlickDir(0);
            switch(dir)
            {
                case TouchInput.eFlickDir.Left:
                    Next();
                    break;
                case TouchInput.eFlickDir.Right:
                    Back();
                    break;
            }
        }
    }

    private void OnEnable()
    {
        m_isCompleteScreenIn = false;
        base.OnEnable();
        // OnDisable nulls gachaList, so a non-null list here was loaded after the last disable,
        // and only centring runs. Otherwise the layout is picked from the screen height and the
        // list is requested without the pre-action callback.
        if (gachaList != null)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnCenter());
        }
        else
        {
            m_isPageView = Configuration.DisplayToGame(Screen.height) < MIN_LARGE_HEIGHT;

            SetPageViewObject();
            SendGachaListApi(false);
        }

        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicatorImmediate();

        #region チュートリアル用
        // Outside the tutorial the overlay is hidden and nothing else runs. Inside it, the step
        // restarts at the first panel only while the tutorial state is before FirstGacha; later
        // states keep the current step.
        if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
        {
            m_Tutorial.SetActive(false);
            return;
        }
        else
        {
            m_Tutorial.SetActive(true);
            if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.FirstGacha)
            {
                m_TutorialIndex = (int)eTutorialIndex.GachaTutorial01;
            }
            StepTutorial();
        }
        #endregion

    }

    /// <summary>
    /// Releases each centre item and each entry's badge, then drops the list and empties both
    /// roots. The next OnEnable therefore rebuilds everything from a new request.
    /// </summary>
    private void OnDisable()
    {
        var items = m_Root.GetChildItem();
        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                ((GachaCenterItem2)items[i]).Release();
            }
        }

        if (gachaList != null)
        {
            foreach (var j in gachaList)
            {
                if (j.m_badgeStatus != null)
                {
                    j.m_badgeStatus.Release();
                }
            }
        }

        if (gachaList != null)
        {
            gachaList.Clear();
            gachaList = null;
        }

        m_Root.RemoveAll();
        m_TumbnailRoot.RemoveAll();
    }

    /// <summary>
    /// Exactly one of the small and large page objects is active. In the large layout the info UI
    /// is reset to y = -35 and then moved down in proportion to the extra height. For example, a
    /// game height of 1190 gives addY = -(5/9) * 180 = -100, so the UI ends at -135.
    /// </summary>
    private void SetPageViewObject()
    {
        m_PageObjectSmall.SetActive(m_isPageView);
        m_PageObjectLarge.SetActive(!m_isPageView);
        if (!m_isPageView)
        {
            m_InfoUI.transform.SetPosY(-35f);

            int height = Configuration.DisplayToGame(Screen.height);
            float addY = -(5f / 9f) * (height - MIN_LARGE_HEIGHT);
            m_InfoUI.transform.AddPosY(addY);
        }
    }

    #endregion

    #region オーバーライド関数
    /// <summary>
    /// Makes the same layout decision as OnEnable, but the list request reports its success to the
    /// menu base through m_PreActionCallback.
    /// </summary>
    protected override void PreActions()
    {
        m_isPageView = Configuration.DisplayToGame(Screen.height) < MIN_LARGE_HEIGHT;

        SetPageViewObject();
        SendGachaListApi(true);
    }
    #endregion

    #region API送受信

    private void SendGachaListApi(bool isPreActionCall)
    {
        // Cleared before each request, so ScreenIn keeps only a selection that this response set.
        m_isIndexSetting = false;

        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
        {
            // チュートリアル用
            var api = new NetworkAPI_TutorialGachaList();
            api.Run((NetworkAPI_Base base_api) =>
            {
                var apiError = base_api.IsError();

                if (!apiError)
                {
                    gachaList = api.GetList();
                    // Comparing b to a orders entries by m_SortNum from highest to lowest.
                    // List.Sort is unstable, so entries with equal sort numbers have no fixed
                    // order.
                    gachaList.Sort(
                        (a, b) => b.m_SortNum.CompareTo(a.m_SortNum)
                    );
                    SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateList());
                }

                // The pre-action callback runs even when the request failed; it then receives
                // false.
                if (isPreActionCall)
                {
                    m_PreActionCallback(!apiError);
                }
                var indexData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GachaId", true);
                if (indexData != null && gachaList != null)
                {
                    int gachaID = (int)indexData;
                    // This loop still runs when the request failed and a list exists. In that case
                    // gachaList may be left over from an earlier load.
                    for (int i = 0; i < gachaList.Count; i++)
                    {
                        var item = gachaList[i];
                        if (item.m_MstGachaId == gachaID)
                        {
                            m_SelectIndex = i;
                            break;
                        }
                    }
                }
            });
        }
        else
        {
            var api = new NetworkAPI_GachaList();
            api.Run((NetworkAPI_Base base_api) =>
            {
                var apiError = base_api.IsError();

                if (!apiError)
                {
                    gachaList = api.GetList();
                    gachaList.Sort(
                        (a, b) => b.m_SortNum.CompareTo(a.m_SortNum)
                    );

                    // A snapshot of the sorted list, used as the block that gets repeated.
                    var orgGacha = new List<UserGachaData>(gachaList);

                    // In the large layout, a list shorter than 7 is padded by appending the whole
                    // sorted list until it holds at least 7: 3 entries become 6, then 9. The Count
                    // > 0 check keeps an empty list out of the loop, since appending nothing would
                    // never reach 7.
                    if (!m_isPageView && gachaList.Count > 0 && gachaList.Count < 7)
                    {
                        while (true)
                        {
                            gachaList.AddRange(orgGacha);
                            if (gachaList.Count >= 7)
                            {
                                break;
                            }
                        }
                    }

                    SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateList());
                }

                if (isPreActionCall)
                {
                    m_PreActionCallback(!apiError);
                }

                // A matching GachaId takes precedence. The first match in sorted order wins, which
                // with padding is the first copy.
                var indexData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GachaId", true);
                if (indexData != null && gachaList != null)
                {
                    int gachaID = (int)indexData;
                    for (int i = 0; i < gachaList.Count; i++)
                    {
                        var item = gachaList[i];
                        if (item.m_MstGachaId == gachaID)
                        {
                            m_SelectIndex = i;
                            m_isIndexSetting = true;
                            break;
                        }
                    }
                }

                // Runs only when no GachaId matched, and again takes the first entry whose m_Group
                // equals the transferred value.
                var groupData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GachaGroup", true);
                if (!m_isIndexSetting && groupData != null && gachaList != null)
                {
                    int group = (int)groupData;
                    for (int i = 0; i < gachaList.Count; i++)
                    {
                        var item = gachaList[i];
                        if (item.m_Group == group)
                        {
                            m_SelectIndex = i;
                            m_isIndexSetting = true;
                            break;
                        }
                    }
                }
            });
        }

    }
    #endregion

    #region ガチャリストの生成

    /// <summary>
    /// Started from the list callback, it runs synchronously up to its single trailing yield, so
    /// the roots are filled before the callback looks up transfer data. Each entry becomes a centre
    /// item carrying its list index. In the large layout a thumbnail with the same index is built
    /// too, so both roots share indices.
    /// </summary>
    IEnumerator CreateList()
    {
        List<ICenterItem.stCenterItem> children =
            new List<ICenterItem.stCenterItem>();

        List<ICenterItem.stCenterItem> thumbChildren = null;

        if (!m_isPageView)
            thumbChildren = new List<ICenterItem.stCenterItem>();

        for (int i = 0; i < gachaList.Count; i++)
        {
            // ガチャ引いたら
            gachaList[i].m_callback = OnCallback;
            ICenterItem.stCenterItem item =
                new ICenterItem.stCenterItem(m_Prefab, gachaList[i], i);
            children.Add(item);

            // チュートリアルの場合、チュートリアルガチャ情報を保持
            if (gachaList[i].m_MstGachaId == 99)
            {
                m_tutorialGachaData = gachaList[i];
            }

            if (!m_isPageView)
            {
                ICenterItem.stCenterItem tumbitem =
                    new ICenterItem.stCenterItem(m_TumbnailPrefab, gachaList[i], i);

                thumbChildren.Add(tumbitem);
            }
        }

        // 説明文を設定
        OokamiUtil.SetLabelSForDialog(m_CenterDescLabel, gachaList[0].m_Desc);

        // In the page view layout, no thumbnails are built; the PageView instead gets the entry
        // count and the current m_SelectIndex. The description label starts from the first entry
        // and is replaced as the centre moves.
        m_Root.Init(children, true, false, 5);

        if (m_isPageView)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(m_PageView.InitPageView(children.Count, m_SelectIndex));
        }
        else
        {
            m_TumbnailRoot.Init(thumbChildren, true, false, 5);
        }
        yield return null;
    }

    #endregion

    /// <summary>
    /// Waits for m_Root to finish initialising, then jumps to m_SelectIndex. In the large layout it
    /// also waits for the thumbnail root, links every thumbnail to both roots and jumps that root
    /// to the same index so the two stay aligned. Finally it refreshes the selected centre item's
    /// buttons.
    /// </summary>
    IEnumerator OnCenter()
    {
        // 親の初期化が終わるまで待機
        while (!m_Root.m_isInitFinish)
        {
            yield return null;
        }

        m_Root.GoToIndex(m_SelectIndex, 10000f);

        if (!m_isPageView)
        {
            while (!m_TumbnailRoot.m_isInitFinish)
            {
                yield return null;
            }

            foreach(GachaThumbnailCenterItem thumbnail in m_TumbnailRoot.GetChildItem())
            {
                thumbnail.SetCenterRoot(m_Root, m_TumbnailRoot);
            }
            m_TumbnailRoot.GoToIndex(m_SelectIndex, 10000f);
        }

        var item = m_Root.GetChildItem()[m_SelectIndex] as GachaCenterItem2;
        item.SetActiveBtnsRedo();
    }


    /// <summary>
    /// Called by m_Root with the new centre index. The sound and page-index update are skipped
    /// until screen-in completes or the user moves the carousel, so the initial jump stays silent.
    /// It also closes the tap guard that Next and Back open, then updates the selection and the
    /// description.
    /// </summary>
    private void OnCenterItemChangeCallback(int idx)
    {
        if(m_isCompleteScreenIn)
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);

            if(m_isPageView)
                m_PageView.SetIndex(idx);
        }

        // ボタン連打防止用のタップガード閉じる
        if (SingletonMonoBehaviour<MenuManager>.Instance.IsShowTapGuard())
            SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();

        m_SelectIndex = idx;

        // 説明文を設定
        OokamiUtil.SetLabelSForDialog(m_CenterDescLabel, gachaList[idx].m_Desc);
    }

    #region UIアクション
    /// <summary>
    /// OnClickPrevBtn takes the same step as a left flick in Update, and OnClickNextBtn the same as
    /// a right flick.
    /// </summary>
    public void OnClickPrevBtn()
    {
        Next();
    }

    public void OnClickNextBtn()
    {
        Back();
    }

    /// <summary>
    /// Next and Back first show a tap guard, which stays up until OnCenterItemChangeCallback
    /// reports the new centre. In the large layout, the thumbnail root steps together with the main
    /// root so their indices stay equal.
    /// </summary>
    public void Next()
    {
        if(!m_isCompleteScreenIn)
            m_isCompleteScreenIn = true;

        SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();

        m_Root.Next();

        if(! m_isPageView)
            m_TumbnailRoot.Next();
    }

    public void Back()
    {
        if(!m_isCompleteScreenIn)
            m_isCompleteScreenIn = true;

        SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();
        m_Root.Back();

        if(!m_isPageView)
            m_TumbnailRoot.Back();
    }

    public void OnClickShop()
    {
        OokamiSoundManager.PlaySeOk();
        MoveShop();
    }

    public void MoveShop()
    {
        ScreenTransitions(SceneManager.eScreenState.ShopMoonMenu);
    }

    public void OnClickPossibillity()
    {
        OokamiSoundManager.PlaySeOk();
    }

    #region 確率おしらせ
    public void OnClickRecommend()
    {
        OokamiSoundManager.PlaySeOk();
        // The URL carries the master id from the centred item's UserGachaData, read back from the
        // carousel.
        var item = m_Root.GetChild<GachaCenterItem2>(m_SelectIndex);
        var gacha = item.GetParameter() as UserGachaData;
        string url = WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.GachaRecommend, gacha.m_MstGachaId.ToString());
        ApplicationLayerManager.OpenUrlFullWithCloseBar(url, CallbackWebView);
    }

    // 確率表記
    public void OnClickPossillity()
    {
        OokamiSoundManager.PlaySeOk();
        var item = m_Root.GetChild<GachaCenterItem2>(m_SelectIndex);
        var gacha = item.GetParameter() as UserGachaData;
        string url = WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.GachaRate, gacha.m_MstGachaId.ToString());
        ApplicationLayerManager.OpenUrlFullWithCloseBar(url, CallbackWebView);
    }

    /// <summary>
    /// Only a message with path /gacha_close closes the web view; other messages are ignored here.
    /// </summary>
    private void CallbackWebView(WebMediatorMessage message)
    {
        if(message.path == "/gacha_close")
        {
            OokamiSoundManager.PlaySeOk();
			SingletonMonoBehaviour<MenuManager>.Instance.CloseWeb();
        }
    }
    #endregion

    #endregion

    /// <summary>
    /// A draw with more than one result goes to the list result screen. A single result goes
    /// straight to the detail screen with GachaManager's first unit and a return screen that
    /// matches the one Awake chose. Setting m_ExecGacha makes the next ScreenIn keep the current
    /// selection.
    /// </summary>
    private void OnCallback(int count)
    {
        m_ExecGacha = true;
        if(count > 1)
        {
            ScreenTransitions(SceneManager.eScreenState.GachaResultMenu);
        }
        else
        {
            if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
            {
                GachaResultDetailMenu.SetScreenItem(GachaManager.GetUnitList[0], m_PreLoadList, 
                    SceneManager.eScreenState.GachaMenu);
            }
            else
            {
                GachaResultDetailMenu.SetScreenItem(GachaManager.GetUnitList[0], m_PreLoadList, 
                    SceneManager.eScreenState.GachaMenu2);
            }
            ScreenTransitions(SceneManager.eScreenState.GachaResultDetailMenu);
        }
    }

    #region シーンイン・アウト関数
    /// <summary>
    /// The selection resets to 0 unless a draw just happened or the list response set it.
    /// m_ExecGacha is then cleared, so only the one return keeps it. In the page view layout, the
    /// index is pushed to the PageView once it finishes initialising.
    /// </summary>
    override public void ScreenIn(OnComplete _callback)
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();

        if(!m_ExecGacha && !m_isIndexSetting)
            m_SelectIndex = 0;
        m_ExecGacha = false;

        base.ScreenIn(_callback);

        if(m_isPageView)
            SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SetInitIndex(m_SelectIndex));
    }

    /// <summary>
    /// Polls InitFinish each frame before setting the index.
    /// </summary>
    IEnumerator SetInitIndex(int idx)
    {
        while(! m_PageView.InitFinish)
        {
            yield return null;
        }
        // 必須！
        yield return null;
        m_PageView.SetIndex(idx);
    }

    /// <summary>
    /// With a bonus message in GachaManager, the message is shown in a one-button popup and then
    /// cleared, so it appears once; header and footer buttons are re-enabled only when the popup
    /// closes. Without a message they are re-enabled at once. Afterwards swipe feedback is enabled
    /// and badge textures are applied.
    /// </summary>
    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        base.CompleteScreenInHandler(_callback);

        if (string.IsNullOrEmpty(GachaManager.BonusMessage))
        {
            if (SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
                SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().EnableButtons(true);
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().EnableButtons(true);
        }
        else
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, GachaManager.BonusMessage, () =>
            {
                if (SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
                    SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
                SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().EnableButtons(true);
                SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().EnableButtons(true);
                return true;
            });
            GachaManager.BonusMessage = null;
        }
        m_isCompleteScreenIn = true;

        CallSetTexPageView();
    }

    /// <summary>
    /// Returns the started coroutine, so a caller can yield on it.
    /// </summary>
    public YieldInstruction CallSetTexPageView()
    {
        return StartCoroutine(SetTextPageView());
    }

    /// <summary>
    /// Runs only in the page view layout. Entries are handled in list order, waiting on each badge
    /// that is still loading, so a slow badge holds back later ones. A loaded badge whose first
    /// resource is not a Texture2D is released and dropped. Page i gets entry i, which holds
    /// because page view lists are never padded.
    /// </summary>
    private IEnumerator SetTextPageView()
    {
        if (!m_isPageView)
            yield break;

        var list = m_PageView.GetPageViewList();
        for (int i = 0; i < gachaList.Count; i++)
        {
            var item = gachaList[i];
            while(item.m_badgeLoadStatus == UserGachaData.eLoadState.Loading)
            {
                yield return null;
            }
            if (item.m_badgeLoadStatus == UserGachaData.eLoadState.Sccess)
            {
                Texture2D tex = item.m_badgeStatus.GetRes(0) as Texture2D;
                if (tex == null)
                {
                    item.m_badgeStatus.Release();
                    item.m_badgeStatus = null;
                    continue;
                }
                list[i].SetTex(tex);
            }
        }
    }

    public override void ScreenOut(OnComplete _callback)
    {
        // Leaving without a draw forgets the selection.
        if(!m_ExecGacha)
            m_SelectIndex = 0;
        base.ScreenOut(_callback);
    }
    #endregion

    #region TutorialCode

    public void StepTutorial()
    {
        LoadTutorial(m_TutorialIndex);
    }

    /// <summary>
    /// Advances without the GachaTutorial03 check that CallbackNextTutorial applies.
    /// </summary>
    public void StepNextTutorial()
    {
        m_TutorialIndex++;
        LoadTutorial(m_TutorialIndex);
    }

    /// <summary>
    /// Shows only the panel at index and hides every other non-null panel. yPos is the panel's
    /// original y minus the display area's w, taken before any move; a panel at y 300 with w 200
    /// gives yPos 100. Panels after the first two move to y = w, and the matching target, if any,
    /// shifts by yPos.
    /// </summary>
    public void LoadTutorial(int index)
    {
        for (int i = 0; i < m_TutorialObject.Length; i++)
        {
            if (m_TutorialObject[i] == null)
            {
                continue;
            }
            if (i == index)
            {
                Vector3 localPosition = m_TutorialObject[i].transform.localPosition;
                float yPos = localPosition.y - SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea(m_PrefabAnchor).w;
                if (i != 0 && i != 1)
                {
                    localPosition.y = SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea(m_PrefabAnchor).w;
                    m_TutorialObject[i].transform.localPosition = localPosition;
                }
                m_TutorialObject[i].SetActive(true);
                if (m_TutorialTarget[i] != null)
                {
                    localPosition = m_TutorialTarget[i].transform.localPosition;
                    localPosition.y += yPos;
                    m_TutorialTarget[i].transform.localPosition = localPosition;
                }

                // サウンド処理
                if (i == (int)eTutorialIndex.GachaTutorial03)
                    OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_advice_point);
                else
                    OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_advice_window);

                // Without a label, the sound still plays but the text is skipped. The text key
                // comes from a format string filled with the index in two digits, so index 2 gives
                // 02.
                if (m_TutorialMessage[i] == null)
                {
                    continue;
                }
                string text = string.Empty;
                string formatMessage = string.Empty;
                formatMessage = TextGetter.Get("Format_TutorialGacha_Message");
                text = TextGetter.Get(string.Format(formatMessage, index.ToString("00")));
                OokamiUtil.SetLabelM(m_TutorialMessage[i], text);
            }
            else
            {
                m_TutorialObject[i].SetActive(false);
            }
        }
    }

    public void HideTutorial()
    {
        for (int i = 0; i < m_TutorialObject.Length; i++)
        {
            if (m_TutorialObject[i] == null)
            {
                continue;
            }
            m_TutorialObject[i].SetActive(false);
        }
    }

    /// <summary>
    /// At GachaTutorial03 a tap does not advance; every other step moves to the next panel.
    /// </summary>
    public void CallbackNextTutorial()
    {
        switch (m_TutorialIndex)
        {
            case (int)eTutorialIndex.GachaTutorial03:
                break;
            default:
                m_TutorialIndex++;
                LoadTutorial(m_TutorialIndex);
                break;
        }
    }

    public void OnClickTutorial()
    {
        CallbackNextTutorial();
    }

    /// <summary>
    /// The collider is disabled so the button cannot send a second request;
    /// OnErrorTutorialGachaExec re-enables it. The looping draw sound's handle is stored under
    /// GachaSeHandle. The tutorial state update and the tracking token are sent right after the
    /// request starts, without waiting for its result.
    /// </summary>
    public void OnClickTutorialGacha()
    {
        m_TutorialGachaExe.enabled = false;
        // Gacha演出音再生
        var handle = OokamiSoundManager.PlaySe(eSeId.MyPage_Gacha_Play, 0.2f, 0.2f, true);
        // Gacha演出音 停止用HANDLE保存
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GachaSeHandle", handle);
        NetworkAPI_TutorialGachaExec api = new NetworkAPI_TutorialGachaExec();
        Hashtable paramTable = new Hashtable();
        paramTable["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        api.Run(paramTable, true, OnSuccessTutorialGachaExec, OnErrorTutorialGachaExec, true, string.Empty, null, null, true);
        SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.FirstGachaExec);
        SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0120_LotDone);
    }

    /// <summary>
    /// Maps the tutorial gacha's currency code to its currency id for GachaManager, then starts the
    /// effect. This relies on CreateList having set m_tutorialGachaData.
    /// </summary>
    private void OnSuccessTutorialGachaExec(NetworkAPI_Base api)
    {
        // BGMを止める
        OokamiSoundManager.StopBGM(0.2f);
        // ガチャで使用したアイテム情報
        Dictionary<int, int> GachaEffSwordData = new Dictionary<int, int>();
        GachaEffSwordData.Add(m_tutorialGachaData.m_CurrencyCd, m_tutorialGachaData.m_CurrencyId);
        GachaManager.GachaEffSwordData = GachaEffSwordData;
        StartCoroutine(StartEffect());

    }

    /// <summary>
    /// Waits for the indicator to close before starting an effect. When m_GachaCountN is 0, the
    /// UnitGacha effect plays and one frame later the detail screen opens with the first unit.
    /// Otherwise the UnitGachaN effect plays and no transition starts here.
    /// </summary>
    IEnumerator StartEffect()
    {
        while (SingletonMonoBehaviour<MenuManager>.Instance.IsShowIndicator())
        {
            yield return null;
        }
        if (m_tutorialGachaData.m_GachaCountN == 0)
        {
            SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(
                SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
                    EffectManager.eEffectCode.UnitGacha,
                    null,
                    null,
                    null);
            yield return null;
            // ガチャ結果詳細画面へ
            if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
            {
                GachaResultDetailMenu.SetScreenItem(GachaManager.GetUnitList[0], m_PreLoadList, 
                    SceneManager.eScreenState.GachaMenu);
            }
            else
            {
                GachaResultDetailMenu.SetScreenItem(GachaManager.GetUnitList[0], m_PreLoadList, 
                    SceneManager.eScreenState.GachaMenu2);
            }
            ScreenTransitions(SceneManager.eScreenState.GachaResultDetailMenu);
        }
        else
        {
            SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(
                SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
                    EffectManager.eEffectCode.UnitGachaN,
                    null,
                    null,
                    null);
        }
        yield return null;
    }

    private void OnErrorTutorialGachaExec(NetworkAPI_Base api)
    {
        m_TutorialGachaExe.enabled = true;
    }
    #endregion
}
