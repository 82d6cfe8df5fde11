/*
 * Shows one unit's detail screen: a swipeable carousel of status, skill and arcana pages (plus two
 * core pages for owned-unit data), the unit picture, profile text, a favorite toggle and voice
 * playback. OnEnable reads the unit from SceneManager transfer data and calls one of the Init
 * overloads. Each overload builds the carousel items and an index-aligned list of page names, then
 * hands them to InitCommon; later carousel changes come back through OnCenterChange to update the
 * neighbour labels and page dots. ScreenIn picks the starting layout, and SwitchLayout later
 * toggles between the Main and Profile layouts with iTween moves. Voice loading waits on
 * m_IsVoiceFade, so the previous voice, tracked in static fields, is stopped and released first.
 * On disable the picture is released and a changed favorite flag is sent to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class UnitDetailObj : MonoBehaviour
{
    /// <summary>
    /// Title bar labels for the power-up, grade-up and trade-in buttons; OnEnable fills indices 0
    /// to 2, so the array needs at least three entries.
    /// </summary>
    [SerializeField]
    private UILabel[] m_labels;

    /// <summary>
    /// Local scale of the unit picture in the Main layout; GoToProfile scales it back to 1.
    /// </summary>
    private const float SCALE_STATUS = 0.75f;
    private const float SCALE_PROFILE = 1.0f;
    /// <summary>
    /// Spacing in local units between page dots; each separator sits half a span (14) after the dot
    /// before it.
    /// </summary>
    private const int CELL_SPAN_BASE = 28;

    /// <summary>
    /// Screen number this view returns to, set through SetReturnBack; OnClickReturn and
    /// updateFavarite branch on it, and the Prepare calls pass it on.
    /// </summary>
    private int m_returnBack;
    /// <summary>
    /// Owned-unit data; it stays null when the view was built from master data, which makes
    /// TapToggle change nothing.
    /// </summary>
    private UserUnitListData m_param;

    /// <summary>
    /// Current layout; Update only accepts flicks in Main, and SwitchLayout flips between the two
    /// values.
    /// </summary>
    private eScreen m_screen;


    [SerializeField]
    private UnitDetailSubMenuTop m_topParam;
    [SerializeField]
    private UILabel m_profileDesc;
    [SerializeField]
    private GameObject m_mainLayout;
    [SerializeField]
    private GameObject m_topLayout;
    [SerializeField]
    private GameObject m_bottomLayout;
    [SerializeField]
    private GameObject m_rootMenuObj;
    [SerializeField]
    private GameObject m_bottomMain;
    [SerializeField]
    private GameObject m_bottomProfile;
    [SerializeField]
    private UIButton m_btnLupeBtn;
    [SerializeField]
    private UISprite m_sprLupeBtn;
    [SerializeField]
    private UITexture m_texUnit;
    [SerializeField]
    private GameObject m_goTexRoot;
    [SerializeField]
    private GameObject m_goTglFavorite;
    [SerializeField]
    private UIToggle m_tglFavorite;


    [SerializeField]
    private CenterRoot m_centerRoot;

    [SerializeField]
    private UILabel m_lblNextLabel;
    [SerializeField]
    private UILabel m_lblBackLabel;

    [SerializeField]
    private GameObject m_goNextBtn;
    [SerializeField]
    private GameObject m_goBackBtn;
    [SerializeField]
    private UnitDetailSubMenuStatus m_statusPrefab;
    [SerializeField]
    private UnitDetailSubMenuUnitSkill m_skillPrefab;
    [SerializeField]
    private UnitDetailSubMenuArcana m_arcanaPrefab;
    [SerializeField]
    private UnitDetailSubMenuCore m_corePrefab;

    [SerializeField]
    private GameObject m_voiceBtn;


    [SerializeField]
    private GameObject m_cvObject;
    [SerializeField]
    private UILabel m_lblCvText;
    [SerializeField]
    private UILabel m_lblCvName;

    [SerializeField]
    private GameObject m_btnPowerUp;
    [SerializeField]
    private GameObject m_btnSoulUp;
    [SerializeField]
    private GameObject m_btnSell;
    [SerializeField]
    private GameObject m_btnZoomIn;

    /// <summary>
    /// One display name per carousel item, added in the same order as the items, so its count
    /// matches m_defaultCnt.
    /// </summary>
    private List<string> m_collumnsNameList = new List<string>();
    private bool m_isOpenPrevFooter = false;
    private bool m_isOpenPrevHeader = false;
    /// <summary>
    /// Set to true by the power-up, grade-up and sell handlers before they open another menu layer;
    /// the public setters let other code read or reset them.
    /// </summary>
    public bool IsOpenPrevFooter { get { return m_isOpenPrevFooter; } set { m_isOpenPrevFooter = value; } }
    public bool IsOpenPrevHeader { get { return m_isOpenPrevHeader; } set { m_isOpenPrevHeader = value; } }
    /// <summary>
    /// Used as the delay before ShowHeader and ShowFooter show their bars.
    /// </summary>
    private float m_waitTime = 0.02f; //切り替えに掛かる時間
    /// <summary>
    /// Favorite state when the view was enabled; updateFavarite calls the server only if the toggle
    /// now differs from it.
    /// </summary>
    private bool m_defaultFavorite;
    /// <summary>
    /// Comes from the GachaRedo transfer data; while true the footer stays hidden, both on enable
    /// and in GoToMain.
    /// </summary>
    private bool m_isBackScreenOnly;
    /// <summary>
    /// Stays 0 unless Init receives owned-unit data; it is the key for the favorite update and the
    /// power-up and grade-up layers.
    /// </summary>
    private int m_usrUnitId = 0;
    /// <summary>
    /// Master id of the shown unit; it keys the picture release and the voice resource.
    /// </summary>
    private int m_mstUnitId = 0;

    private string m_appdriverImgPath = null;
    Action m_callback;

    private string m_noahPassImgPath = null;

    /// <summary>
    /// Number of real carousel pages before InitCommon pads the list; indices taken modulo this map
    /// padded items back to a page.
    /// </summary>
    private int m_defaultCnt;

    /// <summary>
    /// Static, so the voice handle and the loaded unit id are shared by every instance;
    /// RemoveVoiceCoroutine releases m_voiceUnitId and sets it to -1, and InitVoice stores the
    /// newly loaded id.
    /// </summary>
    private static HANDLE m_voiceSe;
    private static int m_voiceUnitId;
    /// <summary>
    /// Set by SetIsFullOnly from the FullScreen transfer data; while true no favorite update is
    /// sent and the voice button may show for master-data views.
    /// </summary>
    private bool isFromBook = false;

    private List<GameObject> m_goPageList = new List<GameObject>();
    /// <summary>
    /// Holds every dot and separator CreatePageView instantiates, so RemovePageView can destroy
    /// them before a rebuild.
    /// </summary>
    private List<GameObject> m_goPageLineList = new List<GameObject>();

    /// <summary>
    /// A value of 0 means no volume is saved; OnClickVoice fills it on the first tap and
    /// ReturnBGMVolume clears it after restoring.
    /// </summary>
    private float m_TempBGMVolume = 0f;    // BGMボリューム退避用
    /// <summary>
    /// False while an earlier voice is being stopped and released; InitVoice waits until it turns
    /// true.
    /// </summary>
    private bool m_IsVoiceFade = false;
    /// <summary>
    /// Full-screen-only mode chosen in SetIsFullOnly; it keeps the footer hidden and puts the loupe
    /// button lower in Main, at y 175.
    /// </summary>
    private bool m_isFullOnly = false;

    /// <summary>
    /// Places the top and bottom bars for screens taller than the design height. margin is the
    /// displayed height in game units minus Configuration.HEIGHT; with 100 extra units the top bar
    /// moves to y 50 and the bottom bar to -787.
    /// </summary>
    private void Awake()
    {
        //正規の高さを取得
        float margin = Configuration.DisplayToGame(Screen.height) - Configuration.HEIGHT;
        //レイアウトを移動
        m_topLayout.transform.SetPosY(margin / 2);
        m_bottomLayout.transform.SetPosY(-687 - margin);
    }

    void OnEnable()
    {
        // Cleared here and set again when the removal that AllRemoveVoice starts has finished.
        // InitVoice waits on this flag, so any voice left from an earlier showing is released
        // before the new voice loads.
        m_IsVoiceFade = false;
        AllRemoveVoice(0.2f);

        // During the tutorial the tap guard is shown and the power-up, grade-up, sell and zoom
        // buttons are hidden.
        m_tapGuard.SetActive(SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial);
        m_btnPowerUp.SetActive(!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial);
        m_btnSoulUp.SetActive(!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial);
        m_btnSell.SetActive(!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial);
        m_btnZoomIn.SetActive(!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial);


        OokamiUtil.SetLabelS(m_labels[0], TextGetter.Get("Unit_TitleBarText_UnitPowerUp2"));
        OokamiUtil.SetLabelS(m_labels[1], TextGetter.Get("Unit_TitleBarText_UnitGradeUp"));
        OokamiUtil.SetLabelS(m_labels[2], TextGetter.Get("Unit_TitleBarText_TradeInMenu"));

        // Without GachaRedo transfer data the back-only mode is reset to false.
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("GachaRedo"))
        {
            m_isBackScreenOnly = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GachaRedo", false);
        }
        else
        {
            m_isBackScreenOnly = false;
        }
        // The unit arrives either as master data (three pages) or as owned-unit data (five pages);
        // for owned data the row is looked up again in PlayerManager by UserUnitId and that row is
        // shown.
        var unit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("UnitDetail", true);
        if (unit != null)
        {
            if (unit is MasterUnit.MasterUnitData)
            {
                var unitMaster = unit as MasterUnit.MasterUnitData;
                Init(unitMaster);
            }
            else
            {
                var usrUnit = unit as UserUnitListData;
                var row = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(usrUnit.UserUnitId);
                Init(row);
            }
        }

        var bookobj = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("UnitBook", true);
        // The main layout is hidden when the UnitBook transfer data is true; a missing value
        // counts as false.
        bool isFromBook = (bookobj == null) ? false : (bool)bookobj;
        m_mainLayout.SetActive(!isFromBook);

        //お気に入り
        m_defaultFavorite = (m_param != null && m_param.Favorite == 1);

        //ヘッダーフッター表示再設定
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();

        // The footer stays hidden in full-screen-only and back-only modes.
        if (!m_isFullOnly && !m_isBackScreenOnly)
        {
            // フッター出現
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
        }
        else
        {
            // フッター隠す
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Hide();
        }

        // A non-empty AppDriver image path adds the matching footer button and is kept; otherwise
        // the stored path is cleared. NoahPass below follows the same rule.
        var appDriverObj = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("AppDriverImg", true);
        if (appDriverObj != null && !string.IsNullOrEmpty((string)appDriverObj))
        {
            m_appdriverImgPath = (string)appDriverObj;
            var currFooter = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
            currFooter.ShowAppDriverBtn(m_appdriverImgPath);
        }
        else
        {
            m_appdriverImgPath = null;
        }

        var noahPassObj = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("NoahPassImg", true);
        if (noahPassObj != null && !string.IsNullOrEmpty((string)noahPassObj))
        {
            m_noahPassImgPath = (string)noahPassObj;
            var currFooter = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
            currFooter.NoahPassBtn(m_noahPassImgPath);
        }
        else
        {
            m_noahPassImgPath = null;
        }


        #region ガチャボイス再生

        // The gacha voice plays only when the previous screen number is 2401; a unit object of any
        // other type ends OnEnable here.
        if (unit != null)
        {
            MasterUnit.MasterUnitData unitMaster = null;
            if (unit is MasterUnit.MasterUnitData)
            {
                unitMaster = unit as MasterUnit.MasterUnitData;
            }
            else if (unit is UserUnitListData)
            {
                unitMaster = (unit as UserUnitListData).MasterData;
            }
            else
            {
                return;
            }

            if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == 2401)
            {
                StartCoroutine(PlayGachaVoice(unitMaster));
            }
        }

        #endregion
    }

    /// <summary>
    /// Polls VoiceManager once per frame until the unit's voice resource reports loaded, then plays
    /// one line from the VoiceGacha group only if the unit has is_other_voice set.
    /// </summary>
    private IEnumerator PlayGachaVoice(MasterUnit.MasterUnitData unitMaster)
    {
        bool isLoadComp = false;

        while (!isLoadComp)
        {
            VoiceManager.IsLoadCompleate(
                unitMaster.mst_id,
                ref isLoadComp);

            yield return null;
        }

        if (unitMaster.is_other_voice)
        {
            VoiceManager.PlayVoiceOneShot(
                unitMaster.mst_id,
                OokamiConst.eVoiceGroup.VoiceGacha);
        }
    }

    /// <summary>
    /// 全画面表示か判定
    /// </summary>
    private void SetIsFullOnly()
    {
        // FullScreen true jumps straight to the Profile layout (time 0) and marks the view as
        // opened from the book; false or missing jumps straight to Main.
        var shobj = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("FullScreen", true);
        if (shobj != null)
        {
            m_isFullOnly = (bool)shobj;
            if (m_isFullOnly)
            {
                isFromBook = true;
                GoToProfile(0.0f);
            }
            else
            {
                isFromBook = false;
                GoToMain(0.0f);
            }
        }
        else
        {
            m_isFullOnly = false;
            GoToMain(0.0f);
        }
    }


    /// <summary>
    /// A left flick moves to the next carousel page and a right flick to the previous one, only in
    /// Main, with no popup open and after the carousel has finished its init.
    /// </summary>
    void Update()
    {
        if (InputManager.IsFlick(0) && !SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen && m_centerRoot.m_isInitFinish &&
            m_screen == eScreen.Main)
        {
            TouchInput.eFlickDir flickDir = InputManager.GetFlickDir(0);

            switch (flickDir)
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


    /// <summary>
    /// Releases the picture keyed by m_mstUnitId, lets the footer handle its AppDriver state, then
    /// sends any favorite change.
    /// </summary>
    protected void OnDisable()
    {
        ReleaseUnitDetailTexture();

        //AppDriver
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().InterceptShowAppDriver();

        updateFavarite();
    }

    /// <summary>
    /// ダイアログを閉じたときの処理
    /// </summary>
    private void updateFavarite()
    {
        // No server update is sent in the tutorial or when the view counts as opened from the
        // book.
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial || isFromBook)
        {
            return;
        }

        if (m_defaultFavorite != m_tglFavorite.value)
        {
            new NetworkAPI_UnitUpdateFavorite().Run(m_usrUnitId, flg =>
            {
                // Only when returning to screen 2401 is the gacha record updated as well. The
                // toggle differs from the start value and the flag is 0 or 1, so the new flag is
                // the opposite of m_defaultFavorite: false at start gives favoriteFlg 1.
                if (m_returnBack == 2401)
                {
                    var userUnitId = m_param.UserUnitId;
                    var favoriteFlg = 0;
                    if (!m_defaultFavorite)
                    {
                        favoriteFlg = 1;
                    }
                    GachaManager.SetFavoriteFlg(userUnitId, favoriteFlg);
                }
            });
        }
    }

    /// <summary>
    /// Stores the action OnClickReturn calls first; it has to be set before the return button is
    /// used.
    /// </summary>
    public void SetReturn(Action callback)
    {
        m_callback = callback;
    }

    /// <summary>
    /// After the callback, hands extra transfer data to the screen being returned to, chosen by
    /// m_returnBack, then restores any BGM volume that a voice tap lowered.
    /// </summary>
    public void OnClickReturn()
    {
        m_callback();

        // ボタンを押した時だけ
        if (m_returnBack == 2306)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ExecInit", true);
        }

        // ボタンを押した時だけ
        if (m_returnBack == 2322)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("FromUnitPartyEditMenuUnitId", m_usrUnitId);
        }

        // ボタンを押した時だけ
        if (m_returnBack == 2302)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("FromUnitGradeUpMenuBaseUnit", m_param);
        }

        if (m_returnBack == 2403)
        {
            var currFooter = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
            currFooter.HidePopup();
        }
        ReturnBGMVolume();
    }

    /// <summary>
    /// 3カラム分のテキストを取得して、指定のラベルにセットする
    /// </summary>
    private void SetCollumnsText(int index)
    {
        
        
        // Sets the next and back labels to the neighbours of the current page, wrapping at both
        // ends. index is reduced modulo m_defaultCnt first because padded carousel items repeat;
        // with five pages, index 4 shows page 0 as next and page 3 as back, and index 0 shows page
        // 4 as back.
        var j = m_collumnsNameList.Count;

        index = index % m_defaultCnt;

        var nextIndex = index + 1;
        if (nextIndex == j)
        {
            nextIndex = 0;

            OokamiUtil.SetLabelOutlineS(m_lblNextLabel, m_collumnsNameList[0], UtilColor.White, UtilColor.BlackOutLine);
        }
        else
        {
            OokamiUtil.SetLabelOutlineS(m_lblNextLabel, m_collumnsNameList[nextIndex], UtilColor.White, UtilColor.BlackOutLine);
        }

        int backIndex = index - 1;
        if (backIndex == -1)
        {
            OokamiUtil.SetLabelOutlineS(m_lblBackLabel, m_collumnsNameList[m_collumnsNameList.Count - 1], UtilColor.White, UtilColor.BlackOutLine);
        }
        else
        {
            OokamiUtil.SetLabelOutlineS(m_lblBackLabel, m_collumnsNameList[backIndex], UtilColor.White, UtilColor.BlackOutLine);
        }




    }

    private void SetNextBtnBtn(int index)
    {

    }

    /// <summary>
    /// Plays the swipe sound and moves the carousel forward; InitCommon registers OnCenterChange as
    /// the carousel's callback.
    /// </summary>
    public void Next()
    {
        OokamiSoundManager.PlaySe(eSeId.MyPage_Common_Swipe);
        m_centerRoot.Next();
    }

    public void Back()
    {
        OokamiSoundManager.PlaySe(eSeId.MyPage_Common_Swipe);
        m_centerRoot.Back();
    }

    /// <summary>
    /// Builds the three master-data pages: status, skills and arcana, the last one looked up by
    /// mst_arcana_ids. Each AddListItem is paired with one page name so both lists stay
    /// index-aligned. InitVoice is started with show false, so the voice button appears only for
    /// book views.
    /// </summary>
    private void Init(MasterUnit.MasterUnitData master, int index = 0)
    {
        m_topParam.Init(master);


        m_mstUnitId = master.mst_id;
        //上辺スキル情報
        m_topParam.Init(master);

        var list = new List<ICenterItem.stCenterItem>();
        m_collumnsNameList.Clear();
        int cnt = 0;


        //ステータス
        AddListItem(m_statusPrefab, master, 0, ref list, ref cnt);
        m_collumnsNameList.Add(TextGetter.Get("UnitDetailCategory01_Status"));

        //スキル
        AddListItem(m_skillPrefab, master, 0, ref list, ref cnt);
        m_collumnsNameList.Add(TextGetter.Get("UnitDetailCategory02_Skills"));

        //アルカナ情報
        var arcanaDt = MasterArcana.Get(master.mst_arcana_ids.ToString());
        AddListItem(m_arcanaPrefab, arcanaDt, 0, ref list, ref cnt);
        m_collumnsNameList.Add(TextGetter.Get("UnitDetailCategory03_Arcana"));


        InitCommon(cnt, list, master);

        StartCoroutine(InitVoice(master, false));
    }

    public void SetFavorite(bool enable)
    {
        m_goTglFavorite.SetActive(enable);
    }

    /// <summary>
    /// Builds the five owned-unit pages: status, skills, arcana and one page per core slot. Each
    /// core page gets a Hashtable holding the core, the unit, the slot number 1 or 2, and
    /// TransitionSelectCore as the action. It also stores m_param and the ids that the favorite
    /// update and the menu buttons use, and sets the toggle from the unit's Favorite value.
    /// </summary>
    private void Init(UserUnitListData unit)
    {
        m_topParam.Init(unit);

        m_mstUnitId = unit.MasterData.mst_id;
        m_usrUnitId = unit.UserUnitId;
        m_param = unit;

        var list = new List<ICenterItem.stCenterItem>();
        m_collumnsNameList.Clear();
        int cnt = 0;

        //ステータス
        AddListItem(m_statusPrefab, unit, 0, ref list, ref cnt);
        m_collumnsNameList.Add(TextGetter.Get("UnitDetailCategory01_Status"));

        //スキル
        AddListItem(m_skillPrefab, unit, 0, ref list, ref cnt);
        m_collumnsNameList.Add(TextGetter.Get("UnitDetailCategory02_Skills"));

        //アルカナ情報
        var arcanaDt = MasterArcana.Get(unit.MstArcanaId.ToString());
        AddListItem(m_arcanaPrefab, arcanaDt, 0, ref list, ref cnt);
        m_collumnsNameList.Add(TextGetter.Get("UnitDetailCategory03_Arcana"));

        //コア1情報
        var hash1 = new Hashtable();
        hash1["core"] = unit.Core1;
        hash1["unit"] = unit;
        hash1["action"] = new Action<int>(TransitionSelectCore);
        hash1["slot"] = 1;
        AddListItem(m_corePrefab, hash1, 0, ref list, ref cnt);
        m_collumnsNameList.Add(TextGetter.Get("UnitDetailCategory04_Core1"));

        //コア2情報
        var hash2 = new Hashtable();
        hash2["core"] = unit.Core2;
        hash2["unit"] = unit;
        hash2["action"] = new Action<int>(TransitionSelectCore);
        hash2["slot"] = 2;
        AddListItem(m_corePrefab, hash2, 0, ref list, ref cnt);
        m_collumnsNameList.Add(TextGetter.Get("UnitDetailCategory05_Core2"));

        InitCommon(cnt, list, unit.MasterData);

        StartCoroutine(InitVoice(unit.MasterData, true));

        SetFavoriteValue(unit.Favorite);

    }

    /// <summary>
    /// Leaves for screen 2325 to pick a core for slot no. First it sets the return flag and
    /// prepares the core screen with m_param and the slot. It then prepares this detail menu again
    /// with the same return target and preload list, so going back lands here, and stores the
    /// preload list.
    /// </summary>
    private void TransitionSelectCore(int no)
    {
        // 戻ってきたときの処理をさせるためのフラグ
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("FromUnitDetail", true);

        // コア登録画面に必要な引数
        UnitCoreEquipSelectCore.PrepareFromDetail(m_param, no);

        // 戻るボタンで来た画面に戻れるように
        UnitDetailMenu.Prepare(m_returnBack, m_param, SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu().GetPreLoadScreenList());

        SetPreloadList();
        SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo(), 2325, true);
    }

    /// <summary>
    /// Shared tail of both Init overloads: it builds the page dots, sets up the carousel, requests
    /// the picture and profile text, and fills the neighbour labels for page 0.
    /// </summary>
    private void InitCommon(int cnt, List<ICenterItem.stCenterItem> list, MasterUnit.MasterUnitData master)
    {
        // m_defaultCnt keeps the real page count before the carousel list is doubled up to at
        // least three items; two pages would become four, and index 3 would map back to page 1
        // through the modulo.
        m_defaultCnt = cnt;
        
        while (list.Count < 3) { list.AddRange(list); };

        CreatePageView(cnt);

        SetPageView(0);

        //中央メニューの初期化
        m_centerRoot.Init(list, true, false, 5f);
        // Every carousel change updates the neighbour labels and moves the selected page dot.
        m_centerRoot.callback = OnCenterChange;

        //テクスチャの取得
        SetUnitTexture(master.mst_id);

        //プロフィール生成
        SetUnitProfile(master.description);

        //UI
        SetCollumnsText(0);
        SetNextBtnBtn(0);
    }

    private void OnCenterChange(int index)
    {
        SetCollumnsText(index);
        SetNextBtnBtn(index);
        SetPageView(index);
    }

    /// <summary>
    /// Requests the picture asynchronously; the callback assigns it when ready, and OnDisable
    /// releases it by m_mstUnitId.
    /// </summary>
    private void SetUnitTexture(int id)
    {
        SingletonMonoBehaviour<MenuManager>.Instance.GetUnitDetailTexture(id, (tex) =>
        {
            m_texUnit.mainTexture = tex;

            //リリースの処理はOnDisableにおこなっていき
        });
    }
    /// <summary>
    /// Favorite is stored as 1 for on; any other value shows the toggle off.
    /// </summary>
    private void SetFavoriteValue(int val)
    {
        m_tglFavorite.value = (1 == val);
    }

    /// <summary>
    /// Wraps the prefab and its parameter in a carousel item, appends it and counts it, so cnt ends
    /// as the real page count passed to InitCommon.
    /// </summary>
    private void AddListItem(ICenterItem prefab, object param, int index, ref List<ICenterItem.stCenterItem> list, ref int cnt)
    {
        ICenterItem.stCenterItem cntItem = new ICenterItem.stCenterItem(prefab, param, index);
        list.Add(cntItem);
        cnt++;
    }

    private void SetUnitProfile(string desc)
    {
        OokamiUtil.SetLabelSForDialog(m_profileDesc, desc);
    }

    /// <summary>
    /// Skips the release when SingletonMonoBehaviour reports no MenuManager instance.
    /// </summary>
    private void ReleaseUnitDetailTexture()
    {
        if (SingletonMonoBehaviour<MenuManager>.isInstance)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ReleaseUnitDetailTexture(m_mstUnitId);
        }
    }

    /// <summary>
    /// True during the 0.25 s ScreenIn slide; picture taps and layout switches are ignored until
    /// ScreenInEnd clears it.
    /// </summary>
    private bool isTransition = false;
    /// <summary>
    /// When the previous screen number is 2402, a tap on the picture acts as the return button;
    /// otherwise it switches the layout.
    /// </summary>
    public void OnClickTexture()
    {
        if (isTransition) { return; }
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == 2402)
        {
            OnClickReturn();
        }
        else
        {
            OokamiSoundManager.PlaySeOk();
            SwitchLayout();
        }
    }

    public void OnClickSwitchLayout()
    {
        if (isTransition) { return; }
        OokamiSoundManager.PlaySeOk();
        SwitchLayout();
    }


    /// <summary>
    /// Animates between Main and Profile over 0.2 s.
    /// </summary>
    public void SwitchLayout()
    {
        // 表示切り替え時
        switch (m_screen)
        {
            case eScreen.Main:
                GoToProfile(0.2f);
                break;
            case eScreen.Profile:
                GoToMain(0.2f);
                break;
        }
    }

    [SerializeField]
    private GameObject m_goPagePrefab;
    [SerializeField]
    private GameObject m_goPageLinePrefab;
    [SerializeField]
    private GameObject m_goPageSelected;
    [SerializeField]
    private GameObject m_goPageRoot;


    /// <summary>
    /// Destroys the old row, then builds one dot per page at CELL_SPAN_BASE * i, with a separator
    /// at the midpoint of each pair. The root is shifted left by half the row width to centre it:
    /// five pages put the dots at 0 to 112 and the root at -56.
    /// </summary>
    private void CreatePageView(int length)
    {
        RemovePageView();

        for (int i = 0; i < length; i++)
        {
            if (i != 0)
            {
                GameObject lineObj = Instantiate(m_goPageLinePrefab) as GameObject;
                m_goPageLineList.Add(lineObj);

                lineObj.transform.AttachParent(m_goPageRoot.transform);
                lineObj.transform.SetPosX((CELL_SPAN_BASE * (i - 1)) + 14);
                lineObj.SetActive(true);
            }

            GameObject prefabObj = Instantiate(m_goPagePrefab) as GameObject;
            m_goPageLineList.Add(prefabObj);

            prefabObj.transform.AttachParent(m_goPageRoot.transform);
            prefabObj.transform.SetPosX(CELL_SPAN_BASE * i);
            prefabObj.SetActive(true);
        }

        //セル幅をもとに親を調整
        m_goPageRoot.transform.SetPosX(-(14 * (length - 1)));
    }


    /// <summary>
    /// Moves the selected marker onto the dot for index modulo m_defaultCnt, so padded carousel
    /// items still light the right dot.
    /// </summary>
    private void SetPageView(int index)
    {
        var currIndex = index % m_defaultCnt;
        m_goPageSelected.transform.SetPosX(CELL_SPAN_BASE * (currIndex));
        m_goPageSelected.SetActive(true);
    }


    private void RemovePageView()
    {
        foreach (GameObject obj in m_goPageList)
        {
            UnityEngine.Object.Destroy(obj);
        }
        foreach (GameObject obj in m_goPageLineList)
        {
            UnityEngine.Object.Destroy(obj);
        }
        m_goPageList.Clear();
        m_goPageLineList.Clear();
    }


    /// <summary>
    /// メイン画面遷移
    /// </summary>
    /// <param name="time"></param>
    private void GoToMain(float time = 0.2f)
    {
        //ボトムメニュー、プロフィール隠す
        var offHash = new Hashtable();
        // Every move uses local positions and linear easing over time seconds, and time 0 jumps
        // straight to the end state. Here the profile panel drops to y -400 while the main panel
        // rises to 0.
        offHash.Add("y", -400);
        offHash.Add("time", (float)time);
        offHash.Add("isLocal", true);
        offHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_bottomProfile, offHash);

        //ボトムメニュー、メイン出す
        var onHash = new Hashtable();
        onHash.Add("y", 0);
        onHash.Add("time", (float)time);
        onHash.Add("isLocal", true);
        onHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_bottomMain, onHash);

        //ルーペボタン上げる
        var cacthHash = new Hashtable();
        // In full-screen-only mode the loupe button sits lower, at 175 instead of 269.
        cacthHash.Add("y", (m_isFullOnly) ? 175 : 269);
        cacthHash.Add("time", (float)time);
        cacthHash.Add("isLocal", true);
        cacthHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_btnLupeBtn.gameObject, cacthHash);

        //縮小
        var scaleHash = new Hashtable();
        scaleHash.Add("x", SCALE_STATUS);
        scaleHash.Add("y", SCALE_STATUS);
        scaleHash.Add("time", (float)time);
        scaleHash.Add("isLocal", true);
        scaleHash.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleTo(m_texUnit.gameObject, scaleHash);

        //全体表示時のマージン
        float margin = -((Configuration.DisplayToGame(Screen.height) - Configuration.HEIGHT) / 2);  //これで本来のサイズとの差が求まる
        // The picture root is pulled down by half the extra screen height, worked out as in Awake;
        // 100 extra units give y -50.
        var txRootHash = new Hashtable();
        txRootHash.Add("y", margin);
        txRootHash.Add("time", (float)time);
        txRootHash.Add("isLocal", true);
        txRootHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_goTexRoot, txRootHash);

        //縮小して領域が無くなる分をおこなう
        var favHash = new Hashtable();
        favHash.Add("y", -39);
        favHash.Add("time", (float)time);
        favHash.Add("isLocal", true);
        favHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_goTglFavorite, favHash);

        // Sends the voice button down to y -400, the same offset as the hidden profile panel.
        var voiceHash = new Hashtable();
        voiceHash.Add("y", -400);
        voiceHash.Add("time", (float)time);
        voiceHash.Add("isLocal", true);
        voiceHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_voiceBtn, voiceHash);

        m_screen = eScreen.Main;
        // The loupe icon shows lupe01 in Main and lupe02 in Profile.
        SetLupeBtnSpriteName("unit_icon_lupe01");

        // Unless in back-only mode, the footer returns after m_waitTime; then any BGM volume that
        // a voice tap lowered is restored.
        if (!m_isBackScreenOnly)
        {
            StartCoroutine(ShowFooter());
        }

        ReturnBGMVolume();
    }

    /// <summary>
    /// プロフィール画面遷移
    /// </summary>
    /// <param name="time"></param>
    private void GoToProfile(float time = 0.2f)
    {
        //ボトムメニュー、メイン隠す
        var offHash = new Hashtable();
        // Mirror of GoToMain: the main panel drops to -520, the profile panel rises to -120, the
        // loupe button goes to -42 and the picture scales to 1.
        offHash.Add("y", -520);
        offHash.Add("time", (float)time);
        offHash.Add("isLocal", true);
        offHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_bottomMain, offHash);

        //ボトムメニュー、プロフィール出す
        var onHash = new Hashtable();
        onHash.Add("y", -120);
        onHash.Add("time", (float)time);
        onHash.Add("isLocal", true);
        onHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_bottomProfile, onHash);

        //ルーペボタン下げる
        var cacthHash = new Hashtable();
        cacthHash.Add("y", -42);
        cacthHash.Add("time", (float)time);
        cacthHash.Add("isLocal", true);
        cacthHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_btnLupeBtn.gameObject, cacthHash);

        //拡大
        var scaleHash = new Hashtable();
        scaleHash.Add("x", 1);
        scaleHash.Add("y", 1);
        scaleHash.Add("time", (float)time);
        scaleHash.Add("isLocal", true);
        scaleHash.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleTo(m_texUnit.gameObject, scaleHash);

        //全体表示時のマージン
        float margin = -(114 + ((Configuration.DisplayToGame(Screen.height) - Configuration.HEIGHT) / 2));  //これで本来のサイズとの差が求まる
        // The picture root goes 114 units lower than in Main, plus the same half-extra-height
        // margin; with 100 extra units y is -164.
        var txRootHash = new Hashtable();
        txRootHash.Add("y", margin);
        txRootHash.Add("time", (float)time);
        txRootHash.Add("isLocal", true);
        txRootHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_goTexRoot, txRootHash);

        var favHash = new Hashtable();
        favHash.Add("y", 55);
        favHash.Add("time", (float)time);
        favHash.Add("isLocal", true);
        favHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_goTglFavorite, favHash);

        // Brings the voice button up to y -10 from the -400 it has in Main.
        var mainHash = new Hashtable();
        mainHash.Add("y", -10);
        mainHash.Add("time", (float)time);
        mainHash.Add("isLocal", true);
        mainHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_voiceBtn, mainHash);
        m_screen = eScreen.Profile;
        SetLupeBtnSpriteName("unit_icon_lupe02");

        //フッター隠す
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Hide();
    }

    /// <summary>
    /// Gives every button state the same sprite, so the icon does not change on press or hover, and
    /// also sets the separate sprite.
    /// </summary>
    private void SetLupeBtnSpriteName(string spriteName)
    {
        m_btnLupeBtn.normalSprite = spriteName;
        m_btnLupeBtn.hoverSprite = spriteName;
        m_btnLupeBtn.pressedSprite = spriteName;
        m_btnLupeBtn.disabledSprite = spriteName;

        m_sprLupeBtn.spriteName = spriteName;
    }

    private IEnumerator ShowHeader()
    {
        yield return new WaitForSeconds(m_waitTime);
        //ヘッダーフッター表示再設定
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
    }
    /// <summary>
    /// Waits m_waitTime before showing the footer.
    /// </summary>
    private IEnumerator ShowFooter()
    {
        yield return new WaitForSeconds(m_waitTime);
        // フッター出現
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
    }

    /// <summary>
    /// Chooses the starting layout, then slides the top panel in from x -1280 to 0 over 0.25 s
    /// while isTransition blocks taps.
    /// </summary>
    public void ScreenIn()
    {

        SetIsFullOnly();

        m_topParam.transform.SetPosX(-1280);
        m_topParam.transform.SetPosY(m_isFullOnly ? 0 : 0);

        var disHash = new Hashtable();
        disHash.Add("x", 0);

        disHash.Add("time", 0.25f);
        disHash.Add("isLocal", true);
        disHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_topParam.gameObject, disHash);

        isTransition = true;
        StartCoroutine(ScreenInEnd(0.25f));
    }

    public IEnumerator ScreenInEnd(float sec)
    {
        yield return new WaitForSeconds(sec);
        isTransition = false;
    }

    /// <summary>
    /// Slides the whole menu from x 0 to 1280 over 0.2 s.
    /// </summary>
    public void ScreenOut()
    {
        m_rootMenuObj.transform.SetPosX(0);

        var disHash = new Hashtable();
        disHash.Add("x", 1280);
        disHash.Add("time", 0.2f);
        disHash.Add("isLocal", true);
        disHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_rootMenuObj, disHash);

    }

    /// <summary>
    /// Writes the toggle state into the owned-unit data as 1 or 0; the server update is sent only
    /// on disable, by updateFavarite.
    /// </summary>
    public void TapToggle(object state)
    {
        OokamiSoundManager.PlaySeTap();

        if (m_param == null)
        {
            return;
        }

        m_param.Favorite = ((bool)state) ? 1 : 0;
    }

    /// <summary>
    /// Opens the power-up layer for this owned unit. It first stores return data, the base unit,
    /// the preload list and the return menu in transfer data, then marks the header and footer to
    /// reopen and closes any footer popup.
    /// </summary>
    public void OnClickGoToPowerUp()
    {
        OokamiSoundManager.PlaySeOk();

        SetPrepareParams();
        SetBaseUnit();
        SetPreloadList();
        SetReturnMenu();

        var app = new ApplicationLayerObject(ApplicationLayerManager.CONST_APPLICATION_LAYER_TAG + "UnitPowerUpMenu?key=" + m_usrUnitId);
        ApplicationLayerManager.Open(app);

        m_isOpenPrevHeader = true;
        m_isOpenPrevFooter = true;

        var currFooter = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
        currFooter.HidePopup();
    }

    /// <summary>
    /// Same steps as OnClickGoToPowerUp, but it opens the grade-up layer.
    /// </summary>
    public void OnClickGoToSoulUp()
    {
        OokamiSoundManager.PlaySeOk();

        SetPrepareParams();
        SetBaseUnit();
        SetPreloadList();
        SetReturnMenu();

        var app = new ApplicationLayerObject(ApplicationLayerManager.CONST_APPLICATION_LAYER_TAG + "UnitGradeUpMenu?key=" + m_usrUnitId);
        ApplicationLayerManager.Open(app);

        m_isOpenPrevHeader = true;
        m_isOpenPrevFooter = true;

        var currFooter = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
        currFooter.HidePopup();
    }

    /// <summary>
    /// Opens the trade-in layer; unlike the other two it stores no base unit and sets ExecInit.
    /// </summary>
    public void OnClickUnitSell()
    {
        OokamiSoundManager.PlaySeOk();

        SetPrepareParams();
        SetPreloadList();
        SetReturnMenu();

        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ExecInit", true);

        var app = new ApplicationLayerObject(ApplicationLayerManager.CONST_APPLICATION_LAYER_TAG + "UnitTradeInMenu");
        ApplicationLayerManager.Open(app);

        m_isOpenPrevHeader = true;
        m_isOpenPrevFooter = true;

        var currFooter = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
        currFooter.HidePopup();
    }

    /// <summary>
    /// Linear search of the current menu's preload screen numbers for the given screen.
    /// </summary>
    private bool IsExistScreen(SceneManager.eScreenState screen)
    {
        var list = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu().GetPreLoadScreenList();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == (int)screen)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Lets the next menu return here with the same return screen, unit and preload list.
    /// </summary>
    public void SetPrepareParams()
    {
        UnitDetailMenu.Prepare(m_returnBack, m_param, SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu().GetPreLoadScreenList());
    }

    private void SetBaseUnit()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("BaseUnit", m_param);
    }

    /// <summary>
    /// Passes the current menu's preload screen list on as PreLoad2.
    /// </summary>
    private void SetPreloadList()
    {
        var preloadScreenNoList = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu().GetPreLoadScreenList();
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad2", preloadScreenNoList);
    }

    private void SetReturnMenu()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack2", SceneManager.eScreenState.UnitDetailMenu);
    }

    public void SetReturnBack(int returnBack)
    {
        m_returnBack = returnBack;
    }

    /// <summary>
    /// Waits one frame, then until m_IsVoiceFade is true so the previous voice is released. It then
    /// loads this unit's voice resource if it is not loaded yet and records the id for the next
    /// release. Last, it sets the CV labels and shows the voice button only for book views or owned
    /// units, following master.is_voice.
    /// </summary>
    IEnumerator InitVoice(MasterUnit.MasterUnitData master, bool show)
    {
        yield return null;

        while (!m_IsVoiceFade)
        {
            yield return null;
        }

        bool isVoice = false;
        VoiceManager.IsLoadCompleate(m_mstUnitId, ref isVoice);

        if (!isVoice)
        {
            VoiceManager.LoadResource(m_mstUnitId, VoiceManager.eVoiceType.DEFAULT, true);
        }

        m_voiceUnitId = m_mstUnitId;

        // CV
        if (string.IsNullOrEmpty(master.cv_name))
        {
            // With no CV name, the CV block is hidden and its labels are cleared.
            m_cvObject.SetActive(false);
            m_lblCvText.text = string.Empty;
            m_lblCvName.text = string.Empty;
        }
        else
        {
            m_cvObject.SetActive(true);
            m_lblCvText.text = TextGetter.Get("UnitDetailCv");
            m_lblCvName.text = master.cv_name;
        }

        // ライブラリからの時はこのまま
        if (!isFromBook && !show)
        {
            // Master-data views not opened from the book keep the voice button hidden.
            m_voiceBtn.SetActive(false);
            yield break;
        }

        if (master == null)
        {
            m_voiceBtn.SetActive(false);
            yield break;
        }

        m_voiceBtn.SetActive(master.is_voice);
    }

    /// <summary>
    /// Ignores taps while a voice plays, while the BGM is fading, or before the voice resource has
    /// loaded. Otherwise it stops all sound effects and, on the first tap since the last restore,
    /// saves the BGM master volume. When the saved BGM volume and the voice volume are both above 0
    /// it lowers the BGM before playing; otherwise it plays the voice directly.
    /// </summary>
    public void OnClickVoice()
    {
        bool IsPlay = false;
        VoiceManager.IsPlayingVoice(m_voiceSe, ref IsPlay);

        if (IsPlay || SoundManager.GetIsBgmFade())
        {
            return;
        }
        bool isVoice = false;
        VoiceManager.IsLoadCompleate(m_mstUnitId, ref isVoice);

        if (!isVoice)
        {
            return;
        }

        SoundManager.AllStopSe();

        if (m_TempBGMVolume == 0.0f) m_TempBGMVolume = OokamiSoundManager.GetMasterVolume(eSoundKind.BGM);
        if (m_TempBGMVolume > 0.0f && OokamiSoundManager.GetMasterVolume(eSoundKind.VOICE) > 0.0f)
        {
            // Started on MenuManager, so the coroutine is tied to that object and not stopped when
            // this one is disabled.
            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(PlayVoiceBGMVolumeChange(0.8f, 30));
        }
        else
        {
            VoiceManager.PlayVoice(m_mstUnitId, ref m_voiceSe);
        }
    }

    /// <summary>
    /// Waits for BgmVolumeChange with the saved volume, the target 0.8 and a 30-frame fade, then
    /// plays the voice. After one frame it polls each frame until the voice stops, then restores
    /// the saved volume over 20 frames.
    /// </summary>
    private IEnumerator PlayVoiceBGMVolumeChange(float volume, int fadeFrame = 0)
    {
        yield return SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(SoundManager.BgmVolumeChange(eSoundKind.BGM, m_TempBGMVolume, volume, fadeFrame));
        VoiceManager.PlayVoice(m_mstUnitId, ref m_voiceSe);

        yield return null;

        bool isPlay = false;
        VoiceManager.IsPlayingVoice(m_voiceSe, ref isPlay);
        while (isPlay)
        {
            VoiceManager.IsPlayingVoice(m_voiceSe, ref isPlay);
            yield return null;
        }

        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(SoundManager.ReturnBGMVolume(m_TempBGMVolume, 20));
    }

    /// <summary>
    /// Restores the saved BGM volume over 20 frames and clears the saved value, so the next voice
    /// tap reads the master volume again.
    /// </summary>
    private void ReturnBGMVolume()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(SoundManager.ReturnBGMVolume(m_TempBGMVolume, 20));
        m_TempBGMVolume = 0.0f;
    }

    /// <summary>
    /// Stops the current voice with the given fade and starts the coroutine that releases it;
    /// m_IsVoiceFade stays false until that coroutine finishes.
    /// </summary>
    private void AllRemoveVoice(float wait = 0.0f)
    {
        m_IsVoiceFade = false;
        VoiceManager.StopVoice(m_voiceSe, wait, true);
        StartCoroutine(RemoveVoiceCoroutine());
    }

    /// <summary>
    /// Waits until the handle stops playing and removes it. It then releases the last loaded unit's
    /// resource once, setting the id to -1, and signals InitVoice through m_IsVoiceFade.
    /// </summary>
    private IEnumerator RemoveVoiceCoroutine()
    {
        bool isPlay = false;
        VoiceManager.IsPlayingVoice(m_voiceSe, ref isPlay);

        while (isPlay)
        {
            yield return null;
            VoiceManager.IsPlayingVoice(m_voiceSe, ref isPlay);
        }

        VoiceManager.RemoveVoice(m_voiceSe);

        if (m_voiceUnitId > -1)
        {
            VoiceManager.ReleaseResource(m_voiceUnitId);
            m_voiceUnitId = -1;
        }
        m_IsVoiceFade = true;
    }


    /// <summary>
    /// Shown only during the tutorial; OnEnable sets it.
    /// </summary>
    [SerializeField]
    private GameObject m_tapGuard;


    /// <summary>
    /// Main shows the carousel with the picture at scale 0.75; Profile shows the description with
    /// the picture at scale 1 and the voice button raised.
    /// </summary>
    protected enum eScreen
    {
        Main,
        Profile,
    }
}
