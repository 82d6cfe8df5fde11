/*
 * Builds and runs the quest world selection screen: world buttons in a zigzag scroll list, a
 * special event button, an optional downloaded banner and a short tutorial. Awake fits the list's
 * clip region to the screen. Each OnEnable calls Init, then a coroutine waits until m_isInit is
 * cleared before loading the banner, because the banner resizes the last world button that Init
 * creates. Every item placement and the banner load recompute whether m_normalList scrolls, and
 * SetWorldListDragScrollView copies that state onto the drag collider. Button and tutorial
 * callbacks store transfer data on the SceneManager before switching screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ワールドメニュー
/// </summary>
public class QuestWorldMenu : OokamiBaseMenu
{
    /// <summary>
    /// State of the special event button, chosen in Init and read by OnClickEvent to either switch
    /// screens or pick the error text.
    /// </summary>
    private enum eEnableSpBtn
    {
        Enable,  // クエスト選択が可能
        UnderLevel,  // レベルが足らず進めない
        NoArea,  // イベントエリアがなく進めない
    }

    // ワールドボタンのプレハブ
    [SerializeField]
    private WorldItem m_prefabWorldBtn;

    /// <summary>
    /// Added with an extra 35 to the banner's Y position in LoadImage.
    /// </summary>
    private const int BANNER_MARGIN_HEIGHT = 20;
    /// <summary>
    /// Subtracted, in display units, from the list's clip height in Awake.
    /// </summary>
    private const int BANNER_BETWEEN_BOOKS_MARGIN_HEIGHT = 12;

    /// <summary>
    /// Filled by AddChild in list order; LoadImage stretches the last entry to make room for the
    /// banner.
    /// </summary>
    private List<WorldItem> m_worldItemList = new List<WorldItem>();

    private bool m_isEventArea = false;

    [SerializeField] private GameObject m_centerLayout;
    [SerializeField] private GameObject m_normalLayout;
    [SerializeField] private GameObject m_eventBtn;
    /// <summary>ノーマルワールド一覧</summary>
    [SerializeField] private UIScrollView m_normalList;

    public bool m_IsTutorialWait = false;

    [SerializeField] private GameObject m_newObject;    // New印

    [SerializeField] private UISprite[] m_SpSprites;    // 特空ボタン画像＋テキスト
    [SerializeField] private GameObject m_SpEffect;     // 特空演出

    // チュートリアル用
    [SerializeField]
    private GameObject m_Tutorial;
    [SerializeField]
    private GameObject[] m_TutorialObject;
    [SerializeField]
    private GameObject[] m_TutorialTarget;
    [SerializeField]
    private UILabel[] m_TutorialMessage;
    public int m_TutorialIndex = 0;
    public enum eTutorialIndex
    {
        QuestWorldTutorial01 = 0,
        QuestWorldTutorial02,
        QuestWorldTutorialEnd,
    }

    // バナー
    [SerializeField] private UITexture m_texBanner;
    private bool IsOverScroll = false;

    // dragScrollView
    [SerializeField] private GameObject m_worldListDragScrollView;

    /// <summary>
    /// Starts at Enable (the enum default) until Init sets it.
    /// </summary>
    private QuestWorldMenu.eEnableSpBtn m_spBtnState;

    // バナー設置前のパネル長さ
    private float m_InitItemPanelHeight;
    private bool m_InitItemPanelHeightFlg = false;

    [SerializeField] private GameObject m_objClear;     // クリアセット
    [SerializeField] private GameObject m_objComplete;  // コンプリートセット

    public int test;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        SetInfoMySelf();
        SetPreLoadList();

        // Places the event button 35 units below the negated Y position of this menu.
        m_eventBtn.transform.SetPosY(-(base.transform.GetPosY() + 35.0f));

        UIPanel panel = m_normalList.gameObject.GetComponent<UIPanel>();

        Vector4 baseClipRegion = panel.baseClipRegion;
        var panelHeight = baseClipRegion.w;
        // New clip height is the screen height in game units, minus the header height, minus the
        // converted margin.
        baseClipRegion.w = Configuration.DisplayToGame(Screen.height) -
                SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().GetHeight() -
                Configuration.DisplayToGame(BANNER_BETWEEN_BOOKS_MARGIN_HEIGHT);

        Vector2 clipOffset = panel.clipOffset;
        // Shifts the clip centre by half the height change so the top edge stays put, e.g. height
        // 1000 cut to 800 moves the offset up by 100 and the top stays at centre plus 500.
        clipOffset.y += (panelHeight - baseClipRegion.w) / 2;

        panel.baseClipRegion = baseClipRegion;
        panel.clipOffset = clipOffset;
        // Run after the clip change so the drag collider matches the new view size.
        SetWorldListDragScrollView();
    }

    private void OnEnable()
    {
        base.OnEnable();

        var header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();

        if (header != null)
        {
            header.GetItemBoostRibbon.SetRanstarBoostInfo();
        }

        // ループBGMでなければ再生しなおす
        if( OokamiSoundManager.GetNowPlayBgmId() != eBgmId.Bgm_MyPage_Bgm )
        {
            OokamiSoundManager.PlayBGM( eBgmId.Bgm_MyPage_Bgm );
        }

        // Init builds the list only while m_isInit is true; it clears the flag at its end, which
        // releases the coroutine below.
        Init();

        StartCoroutine( WaitForFinishCreateList() );

        var result = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsEvent", true);
    }

    private IEnumerator WaitForFinishCreateList()
    {
        // Polls once per frame until Init has finished, so that m_worldItemList is filled before
        // LoadImage reads its last element.
        while (m_isInit)
        {
            yield return null;
        }

        SetImage(SingletonMonoBehaviour<PlayerManager>.Instance.worldMenuBanner);
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        CheckSelfDelete();
    }

    /// <summary>
    /// A null or empty path just hides the banner; otherwise the download runs as a coroutine on
    /// the MenuManager, so it is not tied to this menu's active state.
    /// </summary>
    private void SetImage(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            m_texBanner.gameObject.SetActive(false);
        }
        else
        {
            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(LoadImage(path));
        }
    }
    
    private IEnumerator LoadImage(string path)
    {
        Texture2D texture = null;
        // The WWW request is disposed when the block ends, after the texture has been taken from
        // it.
        using (WWW www = new WWW( path ))
        {
            yield return www;
            // On any download error the banner stays hidden and nothing about the list is changed.
            if (www == null || www.error != null)
            {
                m_texBanner.gameObject.SetActive(false);
                yield break;
            }

            texture = www.textureNonReadable;
        }

        var scene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
        // Places the banner from the scene's screen rectangle, then moves it down by the margin
        // plus 35.
        m_texBanner.transform.SetPosY(-(scene.m_ScreenPos.y - scene.m_ScreenPos.w) + BANNER_MARGIN_HEIGHT + 35);
        m_texBanner.gameObject.SetActive(true);

        m_texBanner.mainTexture = texture;
        m_texBanner.width = texture.width;
        m_texBanner.height = texture.height;
        {
            var item = m_worldItemList[m_worldItemList.Count - 1];

            if (!m_InitItemPanelHeightFlg)
            {
                m_InitItemPanelHeightFlg = true;
                m_InitItemPanelHeight = item.GetPanelHeight();
            }
            // The last button's panel is grown by the banner height so the banner sits inside the
            // scrollable area.
            item.SetPanelHeight((int)m_InitItemPanelHeight + texture.height);

            // Y of the banner's bottom, e.g. 5 buttons and a 100 high texture give -360 - 100 =
            // -460.
            int posY = ((m_worldItemList.Count - 1) * -90) - texture.height;
            var height = m_normalList.gameObject.GetComponent<UIPanel>().baseClipRegion.w
                        - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
            // Same test as GetPosition: with posY -460 the list scrolls only when the visible
            // height above the footer is below 710.
            m_normalList.enabled = height < -posY + 160 + 90;
        }
        SetWorldListDragScrollView();
    }

    /// <summary>
    /// すべての情報を設定する
    /// </summary>
    void SetInfoMySelf()
    {
        // Registers this screen's number and adds it to the preload list.
        SetScreenNo(SceneManager.eScreenState.QuestWorldMenu);
        m_PreLoadList.Add(m_ScreenNo);
    }

    void SetPreLoadList()
    {
        m_PreLoadList.Add(2200);
    }

    /// <summary>
    /// 戻るボタンが押された際の処理
    /// </summary>
    public void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel(0.0f);
        ScreenTransitions(SceneManager.eScreenState.MyPageMenu, true, false);
    }

    /// <summary>
    /// 通常
    /// </summary>
    public void OnClickArea()
    {
        OokamiSoundManager.PlaySeOk(0.0f);
        ScreenTransitions(SceneManager.eScreenState.QuestAreaMenu, true, false);
    }

    /// <summary>
    /// イベント
    /// </summary>
    public void OnClickEvent()
    {
        // Only Enable switches screens, setting IsEvent to 1 so the area menu opens in event mode.
        if (m_spBtnState == QuestWorldMenu.eEnableSpBtn.Enable)
        {
            OokamiSoundManager.PlaySeOk(0.0f);
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsEvent", 1);
            ScreenTransitions(SceneManager.eScreenState.QuestAreaMenu, true, false);
            return;
        }

        // エラーメッセージポップアップ
        string txt = string.Empty;

        // UnderLevel fills the error format with the user rank text; NoArea uses the second error
        // text without formatting.
        if (m_spBtnState == eEnableSpBtn.UnderLevel)
        {
            txt = string.Format(TextGetter.Get("EventArea_Valid_Transition_Error"), TextGetter.Get("EventArea_Valid_Transition_UserRank"));
        }
        else
        {
            txt = TextGetter.Get("EventArea_Valid_Transition_Error2");
        }
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, txt, null, null, BaseDialog.eTextAnchor.Center, false);
    }

    /// <summary>
    /// デバッグクエストボタンが押された際の処理
    /// </summary>
    public void OnClickDebugQuest()
    {
        OokamiSoundManager.PlaySeOk(0.0f);
        ScreenTransitions(SceneManager.eScreenState.QuestMenu, true, false);
    }

    /// <summary>
    /// チュートリアルが押された際の処理
    /// </summary>
    public void OnClickTutorial()
    {
        CallbackNextTutorial();
    }

    /// <summary>
    /// SetList
    /// </summary>
    void Init()
    {
        // Outside the tutorial the tutorial overlay is hidden and a quest message request is sent;
        // inside it, a tutorial state index below 9 starts at step 01 and any other index starts
        // at step 02.
        if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
        {
            m_Tutorial.SetActive(false);
            new NetworkAPI_QuestMessage().Run();
        }
        else
        {
            m_Tutorial.SetActive(true);
            if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < 9)
            {
                m_TutorialIndex = (int)eTutorialIndex.QuestWorldTutorial01;
            }
            else
            {
                m_TutorialIndex = (int)eTutorialIndex.QuestWorldTutorial02;
            }
            StepTutorial();
        }
 
        // The tutorial setup above runs on every enable, but the list is built only once per true
        // m_isInit.
        if (!m_isInit) return;

        List<QuestWorldData> worldData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserQuestList;


        // Sorts by sort_no in descending order, e.g. 1, 3, 2 become 3, 2, 1, so the highest
        // sort_no gets index 0 at the top.
        worldData.Sort((a, b) =>
                b.MasterData.sort_no - a.MasterData.sort_no);

        // Only the tracking list is cleared; the buttons themselves are created by AddChild below.
        m_worldItemList.Clear();
 
        for (int i = 0; i < worldData.Count; i++)
        {
            AddChild(m_normalList.gameObject, m_prefabWorldBtn, worldData[i], i);
        }

        // イベントエリアが存在するかチェック
        List<QuestAreaData> tmpList = new List<QuestAreaData>(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserEventQuestList);
        // Takes every event area with no filter, so its count equals the event list's count.
        List<QuestAreaData> showAreaList = new List<QuestAreaData>();
        foreach (var item in tmpList)
        {
            showAreaList.Add(item);
        }

        // イベントエリアが開放されているかチェック
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level < 10)
        {
            m_spBtnState = eEnableSpBtn.UnderLevel; // エリアあるけど、ユーザーレベルが足りない
        }
        else if (showAreaList.Count == 0)
        {
            m_spBtnState = eEnableSpBtn.NoArea; // エリアがないので、遷移しない
        }
        else
        {
            m_spBtnState = eEnableSpBtn.Enable; // エリアあるので遷移していい
        }

        // セットクリア進捗状況 0:進行中、1:新規追加、2:クリア(受取前)、3:クリア(受取後)
        if (SingletonMonoBehaviour<PlayerManager>.Instance.m_specialClearStatusCd == 1)
        {
            m_newObject.SetActive(true);
            m_objClear.SetActive(false);
            m_objComplete.SetActive(false);
        }
        else if (SingletonMonoBehaviour<PlayerManager>.Instance.m_specialClearStatusCd == 2)
        {
            m_newObject.SetActive(false);
            m_objClear.SetActive(true);
            m_objComplete.SetActive(false);
        }
        else if (SingletonMonoBehaviour<PlayerManager>.Instance.m_specialClearStatusCd == 3)
        {
            m_newObject.SetActive(false);
            m_objClear.SetActive(false);
            m_objComplete.SetActive(true);
        }
        else
        {
            m_newObject.SetActive(false);
            m_objClear.SetActive(false);
            m_objComplete.SetActive(false);
        }

        // A disabled event button gets the 02 sprites, loses its effect and also hides the New
        // mark, even when the status code set it above.
        if (m_spBtnState != eEnableSpBtn.Enable)
        {
            m_SpSprites[0].spriteName = "questlist_btn_specialbook02";
            m_SpSprites[1].spriteName = "questlist_other_specialquest02";
            m_SpEffect.SetActive(false);
            m_newObject.SetActive(false);
        }
        else
        {
            m_SpSprites[0].spriteName = "questlist_btn_specialbook01";
            m_SpSprites[1].spriteName = "questlist_other_specialquest01";
            m_SpEffect.SetActive(true);
        }
        // Clearing this lets WaitForFinishCreateList continue and stops later calls from
        // rebuilding the list.
        m_isInit = false;

        return;
    }

    /// <summary>
    /// Returns true at the first area that reports something new, and false for an empty list.
    /// </summary>
    private bool IsNewEventQuest(List<QuestAreaData> eventList)
    {
        foreach (var area in eventList)
        {
            if (area.HasNew())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ワールドボタンを追加する
    /// </summary>
    /// <param name="parent">親オブジェクト</param>
    /// <param name="prefab">プレハブ</param>
    public void AddChild(GameObject parent, WorldItem prefab, QuestWorldData data, int index)
    {
        // The clone is parented under the list, kept at scale one, placed by index and moved to
        // the parent's layer so it is drawn with the list.
        WorldItem item = Instantiate(prefab) as WorldItem;

        item.transform.parent = parent.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = GetPosition(index);
        item.gameObject.layer = parent.layer;

        // A click on the button passes its world data to GoToAreaMenu.
        item.OnClickListener = GoToAreaMenu;
        item.Init(data);
        m_worldItemList.Add(item);
    }

    /// <summary>
    /// Widgetを配置する位置を計算する
    /// </summary>
    /// <param name="index">配置したいインデックス</param>
    /// <returns>配置位置</returns>
    public Vector3 GetPosition(int index)
    {
        // Even indexes go to x 70 and odd ones to x -110, each 90 lower: index 0 gives (70, 0),
        // index 1 gives (-110, -90), index 2 gives (70, -180).
        int posX = index % 2 == 0 ? 70 : -110;
        int posY = index * -90;

        // Scrolling is enabled only when the visible height above the footer is less than this
        // item's depth plus 250, e.g. with 900 visible, index 7 (posY -630) needs 880, so it stays
        // off; since this runs for each item, the last item decides.
        var height = m_normalList.gameObject.GetComponent<UIPanel>().baseClipRegion.w
                    - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        m_normalList.enabled = height < -posY + 160 + 90;

        return new Vector3(posX, posY, 0.0f);
    }

    /// <summary>
    /// Widgetを一番上に配置する位置を計算する
    /// </summary>
    /// <returns>配置位置</returns>
    public Vector3 GetTopGravity()
    {
        // Returns a point on the Y axis at the clipping size's Y value.
        Vector3 clippingSize = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize();
        return new Vector3(0.0f, clippingSize.y, 0.0f);
    }
    
    public void GoToTutorialAreaMenu()
    {
        List<QuestWorldData> worldData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserQuestList;
        // Uses the first entry of the player's quest list as the tutorial's world.
        QuestWorldData world = worldData[0];
        GoToAreaMenu(world);
    }

    /// <summary>
    /// エリアメニューへ遷移する
    /// </summary>
    /// <param name="world">ワールド</param>
    public void GoToAreaMenu(QuestWorldData world)
    {
        // The area menu receives the chosen world through the World transfer key.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("World", world);
        OnClickArea();
    }

    /// <summary>
    /// エリアメニューへ遷移する
    /// </summary>
    /// <param name="world">ワールド</param>
    public void GoToEventMenu(QuestWorldData world)
    {
        // Same World transfer and screen switch as GoToAreaMenu.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("World", world);
        OnClickArea();
    }

    public void StepTutorial()
    {
        LoadTutorial(m_TutorialIndex);
    }

    public void StepNextTutorial()
    {
        // Moves to the following step; an index past the last object hides every tutorial object
        // in LoadTutorial.
        m_TutorialIndex++;
        LoadTutorial(m_TutorialIndex);
    }

    public void LoadTutorial( int index )
    {
        // Shows only the object at index and hides the others; null slots are skipped.
        for (int i = 0; i < m_TutorialObject.Length; i++)
        {
            if (m_TutorialObject[i] == null)
            {
                continue;
            }
            if (i == index)
            {
                // ポインタ位置の設定
                Vector3 pos = m_TutorialObject[i].transform.localPosition;
                // Moves the pointer to the display area's top and shifts its target by the old
                // difference, e.g. pointer y 300 and area top 250 give a difference of 50, so the
                // pointer goes to 250 and a target at 100 goes to 150.
                float posYDef = pos.y - SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea(m_PrefabAnchor).w;

                pos.y = SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea(m_PrefabAnchor).w;

                m_TutorialObject[i].transform.localPosition = pos;
                m_TutorialObject[i].SetActive(true);
                if(m_TutorialTarget[i] != null)
                {
                    // 座標補正
                    pos = m_TutorialTarget[i].transform.localPosition;
                    pos.y = pos.y + posYDef;
                    m_TutorialTarget[i].transform.localPosition  = pos;
                }

                // Step 01 plays the point sound; every other shown step plays the window sound.
                if( (eTutorialIndex)i == eTutorialIndex.QuestWorldTutorial01 )
                {
                    OokamiSoundManager.PlaySeOneShot( eSeId.MyPage_Common_advice_point, 0.0f, 0.0f );
                }
                else
                {
                    OokamiSoundManager.PlaySeOneShot( eSeId.MyPage_Common_advice_window, 0.0f, 0.0f );
                }

                // 吹き出しに表示する文字列を設定する
                if (m_TutorialMessage[i] == null) continue;

                string ForMatTxt = string.Empty;
                string txt = string.Empty;

                ForMatTxt = TextGetter.Get("Format_TutorialQuestWorld_Message");
                // The message key is built from a format text and the step index padded to two
                // digits, e.g. index 1 gives "01".
                txt = TextGetter.Get(string.Format(ForMatTxt, index.ToString("00")));
                OokamiUtil.SetLabelM(m_TutorialMessage[i], txt);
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
    /// Steps 01 and 02 open the area menu for the first world before moving to the next step; any
    /// later index only moves on.
    /// </summary>
    public void CallbackNextTutorial()
    {
        switch (m_TutorialIndex)
        {
            case (int)eTutorialIndex.QuestWorldTutorial01:
            case (int)eTutorialIndex.QuestWorldTutorial02:
                GoToTutorialAreaMenu();
                m_TutorialIndex++;
                LoadTutorial(m_TutorialIndex);
                break;
            default:
                m_TutorialIndex++;
                LoadTutorial(m_TutorialIndex);
                break;
        }
    }

    public void OnClickBanner()
    {
        // Does nothing when no link is set, or when the parsed screen state is the enum's default
        // value.
        if (string.IsNullOrEmpty(SingletonMonoBehaviour<PlayerManager>.Instance.worldMenuBannerAppLayer))
        {
            return;
        }

        var obj = new ApplicationLayerObject(SingletonMonoBehaviour<PlayerManager>.Instance.worldMenuBannerAppLayer);
        if (obj.ScreenState == default(SceneManager.eScreenState))
        {
            return;
        }
        ApplicationLayerManager.Open(obj);
        var header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();

        if (header != null)
        {
            // After opening the linked screen, the header's boost ribbon display is cleared.
            header.GetItemBoostRibbon.RanstarDisplayClear();
        }
    }

    private void SetWorldListDragScrollView()
    {
        // When the list does not scroll, the drag area is hidden so it takes no input.
        if (!m_normalList.enabled)
        {
            m_worldListDragScrollView.SetActive(false);
            return;
        }
        m_worldListDragScrollView.SetActive(true);
        var pos = m_normalList.gameObject.transform.GetPos();
        var panel = m_normalList.gameObject.GetComponent<UIPanel>();
        var viewSize = new Vector3(panel.GetViewSize().x, panel.GetViewSize().y, 0.0f);
        // The collider is sized to the panel's view and moved to the list position plus the clip
        // offset, so it covers the visible part of the list.
        pos += new Vector3(panel.clipOffset.x, panel.clipOffset.y, 0.0f);
        m_worldListDragScrollView.gameObject.GetComponent<BoxCollider>().size = viewSize;
        m_worldListDragScrollView.transform.SetPos(pos);
    }
}
