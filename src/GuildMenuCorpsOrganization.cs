/*
 * Runs the guild corps editing screen. The player drags units from a scrollable list into three
 * corps (Hp, Atk, Def), marks units in those corps for arcana, auto-arranges the corps and spends
 * cost-boost items. Edits go straight into GuildDataManager. OnEnable takes snapshots of each
 * corps slot and of the arcana arrays, and OnTransitionProc compares against them to decide
 * whether one NetworkAPI_GuildSettingCorps request must be sent before any screen change. In Arce
 * mode, taps change the live arcana data while cloned temp arrays keep the earlier state, so
 * cancelling writes the clones back and confirming re-clones from the data. Display refreshes go
 * through OnActiveUnitIcon and UpdateLabel, which wait for the list creator and then recompute
 * markers, labels and grade, and a step-driven tutorial overlay can run on top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルド編成画面.
/// </summary>
public class GuildMenuCorpsOrganization : OokamiBaseMenu
{
    #region -enum
    /// <summary>
    /// モード設定.
    /// </summary>
    private enum eMode
    {
        /// <summary>
        /// Normal lets units be dragged into and between corps. Arce disables dragging, shows the
        /// numbered badges and makes a tap on a corps unit toggle its arcana assignment.
        /// </summary>
        Normal,
        Arce,
    }
    
    /// <summary>
    /// Indexes m_lblParam. UpdateLabel adds the arcana bonus to the Hp, Atk and Def labels but
    /// shows Cure as the plain total. OnChangeCenterItem compares these indexes with the centred
    /// corps index to pick the highlight colour.
    /// </summary>
    private enum eLabelParam{
        Hp = 0,
        Atk,
        Def,
        Cure,
        Num
    }
    
    /// <summary>
    /// Indexes m_lblCost. The order Hp, Atk, Def matches the integer casts to
    /// GuildDataManager.eCorpsType used throughout the class (0 Hp, 1 Atk, 2 Def).
    /// </summary>
    private enum eCorpsType{
        Hp = 0,
        Atk,
        Def,
        Num,
    }
    
    /// <summary>
    /// Indexes m_lblArceLabels: the assigned/max arcana count and the three bonus labels written by
    /// UpdateLabel.
    /// </summary>
    private enum eLabelArce{
        ArceNum = 0,
        Hp,
        Atk,
        Def,
        Num
    }
    
    /// <summary>
    /// Indexes m_lblbtnLabels, whose texts are reloaded from text keys on every OnEnable.
    /// </summary>
    private enum eLabelBtn{
        AutoEdit = 0,
        PluralSelect,
        Narrowing,
        Preset,
        ArceOk,
        ArceClear,
        Num
    }
    
    /// <summary>
    /// Indexes m_lblOtherLabels. The three cost captions share one text key, and the rest describe
    /// the unit and arcana selection panels.
    /// </summary>
    private enum eLabelOther{
        CostTextHp = 0,
        CostTextAtk,
        CostTextDef,
        UnitSet,
        ArceSelect,
        ArceNum,
        ArceHpText,
        ArceAtkText,
        ArceDefText,
        Num
    }
    
    #region tutorial
    
    /// <summary>
    /// Indexes both m_objTutorialTurgets (the highlight markers) and m_objTutorialObjects (the UI
    /// pieces whose positions the markers copy), so both inspector arrays must follow this order.
    /// </summary>
    private enum eTutorialTarget {
        CorpsPointHp = 0,
        CorpsPointAtk,
        CorpsPointDef,
        Grade,
        Type,
        Drag,
        Recommend,
        RecommendPopupHp,
        RecommendPopupAtk,
        RecommendPopupDef,
        ArcanaSet,
        Drag2,
        Drag3,
        Num
    }
    
    /// <summary>
    /// Starts at -1 because CallbackNextTutorial increments before it switches, so the first call
    /// lands on step 00. The step number is also formatted into each step's message text key.
    /// </summary>
    private enum eTutorialIndex
    {
        GuildCorpsTutorialStart = -1,
        GuildCorpsTutorial00,
        GuildCorpsTutorial01,
        GuildCorpsTutorial02,
        GuildCorpsTutorial03,
        GuildCorpsTutorial04,
        GuildCorpsTutorial05,
        GuildCorpsTutorial06,
        GuildCorpsTutorial07,
        GuildCorpsTutorial08,
        GuildCorpsTutorial09,
        GuildCorpsTutorial10,
        GuildCorpsTutorial11,
        GuildCorpsTutorial12,
        GuildCorpsTutorial13,
        GuildCorpsTutorial14,
        GuildCorpsTutorialFinish,
    }
    #endregion

    #endregion

    // ユニットが3体以上になった時、位置をずらして表示する必要があるというUI担当者からの指定だったので
    // ずらさなくていいように上限数3で運用する
    private const int PLACEMENT_PANLE_MAX = 3;

    /// <summary>
    /// ボタンテクスチャ.
    /// </summary>
    private const string CONST_BTN_SPRITE_NAME_NORMAL = "common_btn_extrassizeon01";

    /// <summary>
    /// Sprite for the arcana toggle button while Arce mode is on. ArceBtnChange picks between this
    /// and the Normal sprite.
    /// </summary>
    private const string CONST_BTN_SPRITE_NAME_ARCE = "common_btn_extrassizeon02";

    /// <summary>
    /// Grade codes at or above this value turn on m_objRankIconEffect in UpdateCombatPower.
    /// </summary>
    private const int CONST_EX_RANK_CD = 9;

    /// <summary>
    /// Every corps strip is padded with null entries up to this count in OnEnable. The same value
    /// is passed to UnitListScroll by the scroll buttons.
    /// </summary>
    private const int CONST_LISTITEM_MIN_NUM = 5;

    /// <summary>リ・ファイトブーストクリスタル.</summary>
    private const int ITEM_RIFE_CRYSTAL_MSTID = 125;

    /// <summary>アタックブーストクリスタル.</summary>
    private const int ITEM_ATTACK_CRYSTAL_MSTID = 126;

    /// <summary>シールドブーストクリスタル.</summary>
    private const int ITEM_SHIELD_CRYSTAL_MSTID = 127;

    /// <summary>アイテム使用場面：ギルド編成による隊編成.</summary>
    private const int ITEM_BOOST_GUILDCORPS = 3;

    /// <summary>パラメータ変動ダイアログ.</summary>
    private string m_boostDialogTitle = string.Empty;

    /// <summary>部隊.</summary>
    private string m_corpsStateName = string.Empty;

    /// <summary>更新直前のユーザーユニットID.</summary>
    private int[] m_TmpHpCorpsIds = new int[GuildDataManager.GetCorpsReleaseMax()];

    /// <summary>更新直前のユーザーユニットID.</summary>
    private int[] m_TmpAtkCorpsIds = new int[GuildDataManager.GetCorpsReleaseMax()];

    /// <summary>更新直前のユーザーユニットID.</summary>
    private int[] m_TmpDefCorpsIds = new int[GuildDataManager.GetCorpsReleaseMax()];

    /// <summary>再構成判定用.</summary>
    private List<UserUnitListData> m_lastUnitListData;

    /// <summary>ゴミ箱アウトライン.</summary>
    [SerializeField]
    private GuildMenuCorpsOrganizationTrash m_Trash;

    /// <summary>隊表示部. 隊構成のPanelPlacement.</summary>
    [SerializeField]
    private UILabel[] m_lblParam = new UILabel[(int)eLabelParam.Num];

    /// <summary>隊表示部. 隊コストのPanelPlacement.</summary>
    [SerializeField]
    private UILabel[] m_lblCost = new UILabel[(int)eCorpsType.Num];

    /// <summary>総合評価エフェクト.</summary>
    [SerializeField]
    private UISprite m_sprRankIcon;

    /// <summary>属性.</summary>
    [SerializeField]
    private UISprite m_sprAttributeIcon;

    /// <summary>隊属性数.</summary>
    [SerializeField]
    private UILabel[] m_lblAttributeNums = new UILabel[5];

    /// <summary>選択した隊位置.</summary>
    [SerializeField]
    private GameObject m_rootSelectedPlacement;

    /// <summary>選択した隊位置のプレハブ.</summary>
    [SerializeField]
    private GameObject m_prefabSelected;

    /// <summary>ボタンのラベル.</summary>
    [SerializeField]
    private UILabel[] m_lblbtnLabels = new UILabel[(int)eLabelBtn.Num];

    /// <summary>隊表示.</summary>
    [SerializeField]
    private GuildMenuCorpsOrganizationItem[] m_UnitPlacements = new GuildMenuCorpsOrganizationItem[3];

    /// <summary>アルカナアイコンのプレハブ.</summary>
    [SerializeField]
    private ArcanaIcon m_prefabArcanaIcon;

    /// <summary>アルカナ付与アイコンのプレハブ.</summary>
    [SerializeField]
    private GameObject m_prefabArceIcon;

    /// <summary>プリセットボタン.</summary>
    [SerializeField]
    private UIButton m_btnPreset;

    /// <summary>アルカナ付与ボタン.</summary>
    [SerializeField]
    private UIButton m_btnArce;

    /// <summary>アルカナ付与ボタンのラベル.テキストのBOLD対応.</summary>
    [SerializeField]
    private UILabel m_lblArceBtnLabel;

    /// <summary>その他のラベル.</summary>
    [SerializeField]
    private UILabel[] m_lblOtherLabels = new UILabel[(int)eLabelOther.Num];

    /// <summary>アルカナ設定状況のラベル.</summary>
    [SerializeField]
    private UILabel[] m_lblArceLabels = new UILabel[(int)eLabelArce.Num];

    /// <summary>ユニット選択表示.</summary>
    [SerializeField]
    private GameObject m_objSelectUnit;

    /// <summary>アルカナ選択表示.</summary>
    [SerializeField]
    private GameObject m_objSelectArce;

    /// <summary>ランクアイコンエフェクト.</summary>
    [SerializeField]
    private GameObject m_objRankIconEffect;

    /// <summary>アルカナ付与バッジの待機位置.</summary>
    [SerializeField]
    private GameObject m_rootIconBadge;

    /// <summary>アルカナ設定できるユニットが未設定の時のバルーン.</summary>
    [SerializeField]
    private IconBadge m_badgeBalloon;

    /// <summary>アルカナ付与ユニットのバッジ.</summary>
    [SerializeField]
    private IconBadge[] m_iconBadges = new IconBadge[GuildDataManager.GetCorpsReleaseMax()];

    /// <summary>優勝編成ボタン.</summary>
    [SerializeField]
    private GameObject m_objFeaturedOrganization;

    /// <summary>優勝編成ボタンの点滅エフェクト.</summary>
    [SerializeField]
    private GameObject m_objFeaturedOrganizationEffect;

    #region tutorial
    
    /// <summary>
    /// Root of the tutorial overlay. OnEnable turns it on when the tutorial category is active, and
    /// it is turned off at the last step or when the player skips.
    /// </summary>
    [SerializeField]
    private GameObject m_objTutorial;

    /// <summary>
    /// Message panel used from step 01 onward. CallbackNextTutorial moves it vertically to suit
    /// each step.
    /// </summary>
    [SerializeField]
    private GameObject m_objTutorialField;

    /// <summary>
    /// Yes/Skip prompt shown only at step 00.
    /// </summary>
    [SerializeField]
    private GameObject m_objTutorialSelectField;

    /// <summary>
    /// Sprite zoomed in at most steps. While it is active and has a UISprite, tutorial taps wait
    /// for the zoom-complete handlers to set m_isTap.
    /// </summary>
    [SerializeField]
    private GameObject m_objTutorialFieldSprite;

    [SerializeField]
    private GameObject m_objTutorialSelectFieldSprite;

    [SerializeField]
    private GameObject[] m_objTutorialTurgets = new GameObject[(int)eTutorialTarget.Num];

    [SerializeField]
    private GameObject[] m_objTutorialObjects = new GameObject[(int)eTutorialTarget.Num];

    /// <summary>
    /// Collider placed over the auto-arrange popup's close button during the popup step. Step 09
    /// turns it off again.
    /// </summary>
    [SerializeField]
    private GameObject m_objTutorialPopupCollider;

    [SerializeField]
    private GameObject m_objTutorialUnitDragCollider;

    [SerializeField]
    private GameObject m_objTutorialCollider;

    [SerializeField]
    private GameObject m_objCorpsCollider;

    [SerializeField]
    private BoxCollider m_colOne;

    [SerializeField]
    private BoxCollider m_colTwo;

    [SerializeField]
    private BoxCollider m_colThree;

    [SerializeField]
    private UILabel m_lblTutorialMessage;

    [SerializeField]
    private UILabel m_lblSelectTutorialMessage;

    [SerializeField]
    private UILabel m_lblTutorialBtnYes;

    [SerializeField]
    private UILabel m_lblTutorialBtnNo;

    /// <summary>
    /// Current tutorial step as an int. OnDrop, OnTapGoToDetail, OnFeaturedOrganization and
    /// CalcFeaturedOrganization compare it with eTutorialIndex values to gate or advance the
    /// tutorial.
    /// </summary>
    private int m_TutorialIndex = (int)eTutorialIndex.GuildCorpsTutorialStart;

    #endregion

    /// <summary>ユニット再生成フラグ.隊に入る又は隊から外れるとtrue.</summary>
    private bool m_isReCreateList;

    /// <summary>
    /// Index of the corps currently centred, set by OnChangeCenterItem. It is passed to the
    /// multi-select screen and used to place the drag marker at tutorial step 06.
    /// </summary>
    private int m_nSelectCorpsType = 0;

    /// <summary>直前に指定したソート方法.</summary>
    private int m_nLastSortNum;

    /// <summary>最後に有効となったフィルター配列バックアップ変数.</summary>
    private int[] m_tmpFilterIntArray;

    /// <summary>
    /// アルカナモード.
    /// </summary>
    private eMode m_eMode;

    /// <summary>
    /// Last rotation tween started. OnClickArce ignores taps while it is still enabled, so a flip
    /// cannot restart midway.
    /// </summary>
    private TweenRotation m_twRotation;

    /// <summary>
    /// アルカナ付与ユニットIDの一時保持(Hp).
    /// </summary>
    private int[] m_lTmpSetHpArceUsrUnitId;

    /// <summary>
    /// アルカナ付与ユニットIDの一時保持(Atk).
    /// </summary>
    private int[] m_lTmpSetAtkArceUsrUnitId;

    /// <summary>
    /// アルカナ付与ユニットIDの一時保持(Def).
    /// </summary>
    private int[] m_lTmpSetDefArceUsrUnitId;

    /// <summary>
    /// m_lTmpSetHpArceUsrUnitIdの初回起動時の値.
    /// </summary>
    private int[] m_lInitHpArceUsrUnitId;

    /// <summary>
    /// m_lTmpSetAtkArceUsrUnitIdの初回起動時の値.
    /// </summary>
    private int[] m_lInitAtkArceUsrUnitId;

    /// <summary>
    /// m_lTmpSetDefArceUsrUnitIdの初回起動時の値.
    /// </summary>
    private int[] m_lInitDefArceUsrUnitId;

    /// <summary>アルカナ付与ユニットの再生成用.</summary>
    private List<int> m_lTmpSetArcanaUsrUnitId = new List<int>();

    /// <summary>
    /// Set by OnTransitionProc. CompleteScreenOutHandler shows the header when it is true and hides
    /// it otherwise.
    /// </summary>
    private bool m_isOpenPrevHeader;

    /// <summary>初期遷移.</summary>
    private SceneManager.eScreenState m_initOldScreen;

    /// <summary>
    /// Filter dialog opened by OnClickFilterDialog. FilterDialogDelegate reads its selection and
    /// then clears this reference.
    /// </summary>
    private FilterSortDialog m_FilterDialog;

    /// <summary>最後に決定したフィルター配列.</summary>
    private bool[] m_filterIndexArray;

    /// <summary>バックアップ用SortOrFilter名.</summary>
    private bool[] m_filterArraySub;

    /// <summary>ポップアップダイアログコード.</summary>
    private int m_sortPopupCode;

    /// <summary>
    /// Gate for CallbackNextTutorial. Steps that wait for one specific action clear it, and the
    /// handler for that action sets it again before advancing.
    /// </summary>
    private bool m_isNextTutorial;
    /// <summary>
    /// Popup code of the auto-arrange choice dialog. TutorialPopupTargetSet uses it to find the
    /// dialog instance.
    /// </summary>
    private int m_PopupCode;

    private Transform m_TutorialItemParent;
    private Transform m_TutorialIconParent;

    /// <summary>
    /// Tutorial buttons do nothing while this is false. Each step clears it when it starts a zoom
    /// animation, and the completion handlers set it again.
    /// </summary>
    private bool m_isTap;

    private bool m_IsFlickCheck;

    /// <summary>
    /// 起動時処理.
    /// </summary>
    private void Awake()
    {
        // Registers this screen and the three screens reachable from it (multi-select, arcana
        // list, presets) for preloading. It then restores the saved sort direction and index, and
        // wires the trash drop and list-ready callbacks before anything is shown.
        SetScreenNo(SceneManager.eScreenState.GuildMenuCorpsOrganization);
        m_PreLoadList.Add(m_ScreenNo);              // 本体
        m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuCorpsMultiUnitSelect); // AddUnitCorps本体
        m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuArcanaList); // アルカナ編成
        m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuCorpsPreset); // プリセット
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(m_ScreenNo);
        m_nLastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(m_ScreenNo);
        m_Trash.SetCallbackOnDrop(RemoveUnit);
        m_creator.SetInitFinishCallback(ScrollListInitFinishCallback);
    }


    /// <summary>
    /// スタート呼び出し.
    /// </summary>
    private void Start()
    {
        // The temp arcana arrays are cloned first so they exist before UpdateLabel and the icon
        // coroutines read the arcana state.
        TmpArceCloneSet();
        UpdateLabel();

        // Each corps panel gets its arcana icon and arcana-grant icon prefabs attached by
        // coroutines that run alongside each other.
        foreach (var unitPanel in m_UnitPlacements)
        {
            StartCoroutine(unitPanel.AttachArcanaIcon(m_prefabArcanaIcon));
            StartCoroutine(unitPanel.AttachArceIcon(m_prefabArceIcon));
        }

        // On screens taller than the reference height, raises the unit selection panel and the
        // trash.
        SelectUnitPosChange();
    }

    private void Update()
    {
        // Runs the base menu's CheckSelfDelete every frame.
        CheckSelfDelete();
    }

    /// <summary>
    /// end処理.
    /// </summary>
    private void OnDisable()
    {
        // The isInstance check keeps this from reaching SceneManager when no instance exists. The
        // transition-check delegates installed in OnEnable are removed here.
        if (SingletonMonoBehaviour<SceneManager>.isInstance)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().SetTransitionsCheckDelegate(null);
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().SetTransitionsCheckDelegate(null);
        }

        // Every corps panel is cleared so the next OnEnable can rebuild it from current data.
        foreach (var unitPanel in m_UnitPlacements)
        {
            unitPanel.AllClear();
        }

        if (SingletonMonoBehaviour<UpdateIconLabelManager>.isInstance)
        {
            SingletonMonoBehaviour<UpdateIconLabelManager>.Instance.Reset(false);
        }
    }

    /// <summary>
    /// 有効時呼び出し.
    /// </summary>
    private void OnEnable()
    {
        base.OnEnable();
        HeaderHide();
        // Header and footer navigation is routed through FooterTransitionDelegate, so corps edits
        // are checked and saved before the screen changes.
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().SetTransitionsCheckDelegate(FooterTransitionDelegate);
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().SetTransitionsCheckDelegate(FooterTransitionDelegate);

        // On re-entry after the first initialisation, the list creator is reset to defaults and
        // its setup animation is configured again.
        if (m_isInit)
        {
            m_creator.SetDefalut();
            m_creator.SetSetupAnim(false, true);
        }

        // タイトルバーのセットアップ.
        SetupTitleBar(OnClickReturn, OnClickTitleRightButton, SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().GetHeight());

        // Returning from guild chat keeps the current mode and the arcana baselines. Any other
        // entry resets to Normal mode and takes new baselines below.
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo != (int)SceneManager.eScreenState.GuildMenuChat)
        {
            m_eMode = eMode.Normal;

            // tmp値の取得.
            if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GuildMenuCorpsPreset && SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("IsCorpsChangePreset"))  // プリセットからの遷移時
            {
                // When the preset screen reports a change, the temp arrays are re-cloned from the
                // data it wrote. The panels' arcana icons and the labels are then refreshed to
                // match.
                var isChangePreset = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsCorpsChangePreset", true);
                if (isChangePreset)
                {
                    TmpArceCloneSet();
                    for (int i = 0; i < m_UnitPlacements.Length; i++)
                    {
                        m_UnitPlacements[i].AllUpdateArceIcon();
                    }
                    UpdateLabel();
                }
            }
            else if (m_lTmpSetHpArceUsrUnitId != null && m_lTmpSetAtkArceUsrUnitId != null && m_lTmpSetDefArceUsrUnitId != null && !m_isInit)
            {
                // On a normal re-entry with existing temp arrays, the temp copies are written back
                // into the data and labels refreshed. Arcana edits made in Arce mode and never
                // confirmed are therefore replaced by the state held in the temp arrays.
                TmpArceSet(false, true);
            }

            // 初回起動時の値
            m_lInitHpArceUsrUnitId = GuildDataManager.GetGuildCorpsData().m_lSetHpArceUnitIds.Clone() as int[];
            m_lInitAtkArceUsrUnitId = GuildDataManager.GetGuildCorpsData().m_lSetAtkArceUnitIds.Clone() as int[];
            m_lInitDefArceUsrUnitId = GuildDataManager.GetGuildCorpsData().m_lSetDefArceUnitIds.Clone() as int[];
        }

        // An arcana entry whose unit is no longer in that corps is removed from the data and
        // zeroed in the temp array. The unit ID is collected for the next step.
        List<int> DeleteList = new List<int>();
        if (m_lTmpSetHpArceUsrUnitId != null)
        {
            for (int i = 0; i < m_lTmpSetHpArceUsrUnitId.Length; i++)
            {
                if (!GuildDataManager.IsArceUnitInCorps(GuildDataManager.eCorpsType.Hp, m_lTmpSetHpArceUsrUnitId[i]) && m_lTmpSetHpArceUsrUnitId[i] != 0)
                {
                    DeleteList.Add(m_lTmpSetHpArceUsrUnitId[i]);
                    GuildDataManager.RemoveSettingArceUnitIds(GuildDataManager.eCorpsType.Hp, m_lTmpSetHpArceUsrUnitId[i]);
                    m_lTmpSetHpArceUsrUnitId[i] = 0;
                }
            }
        }
        if (m_lTmpSetAtkArceUsrUnitId != null)
        {
            for (int i = 0; i < m_lTmpSetAtkArceUsrUnitId.Length; i++)
            {
                if (!GuildDataManager.IsArceUnitInCorps(GuildDataManager.eCorpsType.Atk, m_lTmpSetAtkArceUsrUnitId[i]) && m_lTmpSetAtkArceUsrUnitId[i] != 0)
                {
                    DeleteList.Add(m_lTmpSetAtkArceUsrUnitId[i]);
                    GuildDataManager.RemoveSettingArceUnitIds(GuildDataManager.eCorpsType.Atk, m_lTmpSetAtkArceUsrUnitId[i]);
                    m_lTmpSetAtkArceUsrUnitId[i] = 0;
                }
            }
        }
        if (m_lTmpSetDefArceUsrUnitId != null)
        {
            for (int i = 0; i < m_lTmpSetDefArceUsrUnitId.Length; i++)
            {
                if (!GuildDataManager.IsArceUnitInCorps(GuildDataManager.eCorpsType.Def, m_lTmpSetDefArceUsrUnitId[i]) && m_lTmpSetDefArceUsrUnitId[i] != 0)
                {
                    DeleteList.Add(m_lTmpSetDefArceUsrUnitId[i]);
                    GuildDataManager.RemoveSettingArceUnitIds(GuildDataManager.eCorpsType.Def, m_lTmpSetDefArceUsrUnitId[i]);
                    m_lTmpSetDefArceUsrUnitId[i] = 0;
                }
            }
        }

        // A collected unit that now sits in another corps takes the first zero slot of that corps'
        // temp array, so its arcana follows it. If there is no zero slot it loses the assignment.
        // Example: unit 42 moved from Hp to Atk, with Atk temp {7,0,0}, gives {7,42,0}.
        foreach (var userUnitId in DeleteList)
        {
            var unitPos = 0;
            var userUnitIndex = 0;
            if (GuildDataManager.SearchUserUnitCorps(ref userUnitIndex, ref unitPos, userUnitId))
            {
                switch ((GuildDataManager.eCorpsType)userUnitIndex)
                {
                    case GuildDataManager.eCorpsType.Hp:
                        if (m_lTmpSetHpArceUsrUnitId != null)
                        {
                            var tmpIndex = System.Array.IndexOf(m_lTmpSetHpArceUsrUnitId, 0);
                            if (0 <= tmpIndex)
                            {
                                m_lTmpSetHpArceUsrUnitId[tmpIndex] = userUnitId;
                            }
                        }
                        break;
                    case GuildDataManager.eCorpsType.Atk:
                        if (m_lTmpSetAtkArceUsrUnitId != null)
                        {
                            var tmpIndex = System.Array.IndexOf(m_lTmpSetAtkArceUsrUnitId, 0);
                            if (0 <= tmpIndex)
                            {
                                m_lTmpSetAtkArceUsrUnitId[tmpIndex] = userUnitId;
                            }
                        }
                        break;
                    case GuildDataManager.eCorpsType.Def:
                        if (m_lTmpSetDefArceUsrUnitId != null)
                        {
                            var tmpIndex = System.Array.IndexOf(m_lTmpSetDefArceUsrUnitId, 0);
                            if (0 <= tmpIndex)
                            {
                                m_lTmpSetDefArceUsrUnitId[tmpIndex] = userUnitId;
                            }
                        }
                        break;
                }
            }
        }

        // 表示中ユニットを戻す
        if (!m_isInit)
        {
            // On re-entry, the panels' arcana icons are redrawn from the reconciled arrays.
            for (int i = 0; i < m_UnitPlacements.Length; i++)
            {
                m_UnitPlacements[i].AllUpdateArceIcon();
            }
        }

        // Button and caption texts are loaded through TextGetter on every enable.
        m_lblbtnLabels[(int)eLabelBtn.AutoEdit].text = TextGetter.Get("Guild_CorpsOrganization_Btn_Label_AutoEdit");
        m_lblbtnLabels[(int)eLabelBtn.PluralSelect].text = TextGetter.Get("Guild_CorpsOrganization_Btn_Label_PluralSelect");
        m_lblbtnLabels[(int)eLabelBtn.Narrowing].text = TextGetter.Get("Guild_CorpsOrganization_Btn_Label_Narrowing");
        m_lblbtnLabels[(int)eLabelBtn.Preset].text = TextGetter.Get("Guild_CorpsOrganization_Btn_Label_Preset");
        m_lblbtnLabels[(int)eLabelBtn.ArceOk].text = TextGetter.Get("Guild_CorpsOrganization_SelectArceBtn_Ok");
        m_lblbtnLabels[(int)eLabelBtn.ArceClear].text = TextGetter.Get("Guild_CorpsOrganization_SelectArceBtn_Clear");

        ArceBtnChange();

        m_lblOtherLabels[(int)eLabelOther.CostTextHp].text = TextGetter.Get("Guild_CorpsOrganization_CostText");
        m_lblOtherLabels[(int)eLabelOther.CostTextAtk].text = TextGetter.Get("Guild_CorpsOrganization_CostText");
        m_lblOtherLabels[(int)eLabelOther.CostTextDef].text = TextGetter.Get("Guild_CorpsOrganization_CostText");
        // Dragging is allowed only in Normal mode. ArceModeChange(true) also resets any rotation
        // left by an earlier flip tween, and badges are shown only in Arce mode.
        AllSetDragEnabled(m_eMode != eMode.Arce ? true : false);
        ArceModeChange(true);
        AllBadgeIconActive(m_eMode == eMode.Normal ? false : true);
        m_lblOtherLabels[(int)eLabelOther.UnitSet].text = TextGetter.Get("Guild_CorpsOrganization_UnitSet_Label");
        m_lblOtherLabels[(int)eLabelOther.ArceSelect].text = TextGetter.Get("Guild_CorpsOrganization_SelectArceDetail");
        m_lblOtherLabels[(int)eLabelOther.ArceNum].text = TextGetter.Get("Guild_CorpsOrganization_SelectArceNum");
        m_lblOtherLabels[(int)eLabelOther.ArceHpText].text = TextGetter.Get("Guild_CorpsOrganization_SelectArceHpText");
        m_lblOtherLabels[(int)eLabelOther.ArceAtkText].text = TextGetter.Get("Guild_CorpsOrganization_SelectArceAtkText");
        m_lblOtherLabels[(int)eLabelOther.ArceDefText].text = TextGetter.Get("Guild_CorpsOrganization_SelectArceDefText");

        // The preset button is hidden when GuildDataManager holds no preset list.
        if (GuildDataManager.GetGuildCorpsPresetList() == null)
        {
            m_btnPreset.gameObject.SetActive(false);
        }

        // Records each corps slot's unit ID at enable time. OnTransitionProc compares live IDs
        // with these to decide whether a save request is needed.
        for (int i = 0; i < GuildDataManager.GetCorpsReleaseMax(); ++i)
        {
            m_TmpHpCorpsIds[i] = GuildDataManager.GetUserUnitIdToCorpsHp(i);
            m_TmpAtkCorpsIds[i] = GuildDataManager.GetUserUnitIdToCorpsAtk(i);
            m_TmpDefCorpsIds[i] = GuildDataManager.GetUserUnitIdToCorpsDef(i);
        }

        var unlockRank = GuildDataManager.GetCorpsUnlockRank();

        // Each panel gets GetCorpsMax units, then one null entry when unlockRank is not zero, then
        // nulls up to CONST_LISTITEM_MIN_NUM. Example: corps max 3 with a non-zero unlock rank
        // gives 3 units + 1 + 1 padding = 5 entries; corps max 6 gives 7 entries with no padding.
        for (int i = 0; i < m_UnitPlacements.Length; ++i)
        {
            var unitList = new List<UserUnitListData>();
            var myUnitList = GuildDataManager.GetUserUnitDataCorps((GuildDataManager.eCorpsType)i);
            for (int j = 0; j < GetCorpsMax(); ++j)
            {
                unitList.Add(myUnitList[j]);
            }
            if (unlockRank != 0)
            {
                unitList.Add(null);
            }
            while (unitList.Count < CONST_LISTITEM_MIN_NUM)
            {
                unitList.Add(null);
            }

            // Each panel receives the drop, drag start/release, arcana tap and detail tap handlers
            // defined in the event region.
            m_UnitPlacements[i].Init(i, unlockRank, GetCorpsMax(), unitList, OnDrop, OnDragDropStart, OnDragDropRelease, OnTapSelect, OnTapGoToDetail);
        }

        SingletonMonoBehaviour<UpdateIconLabelManager>.Instance.Reset(true);

        // ユーザーレベル20未満は優勝編成ボタンを点滅させる
        bool isActiveEffect = 20 > SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level;
        m_objFeaturedOrganizationEffect.SetActive(isActiveEffect);

        // 拡大率の初期化
        m_objFeaturedOrganization.transform.SetScale(1f);
        var anim = m_objFeaturedOrganization.GetComponent<Animator>();
        if (anim != null)
        {
            anim.enabled = false;
        }

        // The arcana-unset balloon stays hidden until OnActiveUnitIcon decides whether to show it.
        m_badgeBalloon.gameObject.SetActive(false);

        // With the guild tutorial category active, the step index is reset to Start and the first
        // step runs half a second later. Invoke finds CallbackNextTutorial by its name string, so
        // renaming the method breaks the start.
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.eTutorialCategory.GUILD_NOPART_ON_FOUNDED))
        {
            m_TutorialIndex = (int)eTutorialIndex.GuildCorpsTutorialStart;
            m_isNextTutorial = true;
            m_objTutorial.SetActive(true);
            Invoke("CallbackNextTutorial", 0.5f);
        }

        // Turns off the slayer icon on every list item.
        SlayerIconUpdate(false);
    }

    /// <summary>
    /// Forwards to CallbackNextTutorial, which only advances while m_isNextTutorial is set.
    /// </summary>
    private void StartTutorial()
    {
        CallbackNextTutorial();       // チュートリアル
    }

    private void HeaderHide()
    {
        // ヘッダーを非表示
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
    }

    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        base.CompleteScreenInHandler(_callback);

        // After the base screen-in handling, OnInit runs as a coroutine to rebuild the list and
        // fill the corps panels.
        StartCoroutine(OnInit());
    }

    protected override void CompleteScreenOutHandler(OnComplete _callback)
    {
        // m_isOpenPrevHeader was set by the last OnTransitionProc, depending on whether the
        // transition passed and asked for the header.
        if (!m_isOpenPrevHeader)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
        }
        else
        {
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
        }

        base.CompleteScreenOutHandler(_callback);
    }

    private void ScrollListInitFinishCallback()
    {
        // Each list item without an arcana icon gets one instantiated from the prefab, with the
        // (-35, 35, 0) offset and 0.3 passed to AttachArcanaIcon. Once every item is handled, the
        // loading indicator opened for the rebuild is closed.
        var depth = new Vector3(-35f, 35f, 0f);
        var listItems = m_creator.GetListItems();
        for (int i = 0; i < listItems.Count; i++)
        {
            var items = ((GridListItemContainer)listItems[i]).GetItems();
            for (int j = 0; j < items.Length; j++)
            {
                var unitListItem = items[j] as UnitListGridItem;
                if (unitListItem == null) continue;

                if (!unitListItem.IsAttachArcanaIcon())
                {
                    var arcanaIcon = Instantiate(m_prefabArcanaIcon) as ArcanaIcon;
                    unitListItem.AttachArcanaIcon(arcanaIcon, depth, 0.3f);
                }
            }
        }

        // リストの初期化が終わったらローディング画面を消す.
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
    }

    // 状態遷移関数.
    public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
    {
        // Transitions requested by other menus go through OnTransitions, so corps saving still
        // runs first.
        OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
    }

    /// <summary>初期処理.フレーム待機を必要とするため.</summary>
    private IEnumerator OnInit()
    {
        // 一フレーム待機（アセットロードを待機するため）
        yield return null;

        // On return from multi select, unit detail or the arcana list, the
        // list is rebuilt with the saved sort index. isSave is false, so the preference is not
        // written. Otherwise the list is rebuilt only when IsReCreateList says so.
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GuildMenuCorpsMultiUnitSelect ||
            SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.UnitDetailMenu ||
            SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GuildMenuArcanaList)
        {
            // Records which of the three screens the return came from.
            m_initOldScreen = (SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo;
            SortInit(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(m_ScreenNo), false);
            yield return null;
        }
        else if (IsReCreateList())
        {
            // The list is rebuilt from the last sorted and filtered data when corps membership
            // changed or an arcana unit lost its assignment.
            OnCreateList(m_lastUnitListData);
            yield return null;
        }

        // Panels are filled only after any rebuild above, because OnSetupUnitPanel links panel
        // slots to list items.
        yield return StartCoroutine(OnSetupUnitPanel());

        AllSetDragEnabled(m_eMode != eMode.Arce ? true : false);
    }

    /// <summary>ユーザー隊情報表示.</summary>
    private IEnumerator OnSetupUnitPanel()
    {
        // Waits for the creator so GetListItems returns the complete set of items.
        while (!m_creator.initFinish)
        {
            yield return null;
        }

        // 隊に配置して居るユニットを表示
        for (int panelIndex = 0; panelIndex < 3; panelIndex++)
        {
            var unit_list = GuildDataManager.GetUserUnitDataCorps((GuildDataManager.eCorpsType)panelIndex);

            for (int i = 0; i < unit_list.Length; ++i)
            {
                // nullの時ガイド表示となる為判定を取る
                if (unit_list[i] != null)
                {
                    GetUnitPanel(panelIndex).OnSetUnit(i, unit_list[i].UserUnitId);
                }
            }
        }

        // リストも隊に配置されているユニットを表示
        var items = m_creator.GetListItems();
        // Each list item whose unit sits in a corps is handed to the matching panel slot, linking
        // the panel icon to that list item.
        for (int i = 0; i < items.Count; ++i)
        {
            var list_items = ((GridListItemContainer)items[i]).GetItems();
            for (int j = 0; j < list_items.Length; ++j)
            {
                var itemdate = list_items[j] as IconListGridItem;
                int type = 0;
                int index = 0;
                // SearchUserUnitCorps fills type with the corps index and index with the slot, and
                // returns whether the unit was found.
                if (GuildDataManager.SearchUserUnitCorps(ref type, ref index, itemdate.m_user_unit_id))
                {
                    GetUnitPanel(type).OnSetUnit(index, (UnitListGridItem)itemdate);
                }
            }
        }

        OnActiveUnitIcon();
    }
    /// <summary>一覧アイコン状態更新の実行中コルーチン.</summary>
    private IEnumerator m_ActiveUnitIconCoroutine;

    /// <summary>一覧アイコンの状態更新.</summary>
    private void OnActiveUnitIcon(bool isAllDetachMaker = true)
    {
        // A running refresh is stopped before a new one starts, so only the latest pass writes
        // icon states. The handle stays set until a pass reaches its end.
        if (m_ActiveUnitIconCoroutine != null) StopCoroutine(m_ActiveUnitIconCoroutine);
        m_ActiveUnitIconCoroutine = OnActiveUnitIconCoroutine(isAllDetachMaker);
        StartCoroutine(m_ActiveUnitIconCoroutine);
        // The balloon asking the player to set arcana is shown whenever
        // GuildDataManager.IsDispArcanaUnsetBalloon returns true.
        m_badgeBalloon.gameObject.SetActive(GuildDataManager.IsDispArcanaUnsetBalloon());
        m_badgeBalloon.SetText(TextGetter.Get("Guild_Arcana_No_Setting_Message"));
    }

    /// <summary>一覧アイコンの状態更新処理.</summary>
    private IEnumerator OnActiveUnitIconCoroutine(bool isAllDetachMaker = true)
    {
        while (!m_creator.initFinish)
        {
            yield return null;
        }
        // Labels and layout are refreshed, then one frame passes so repositioned items exist
        // before markers are applied.
        UpdateLabel();
        m_creator.Reposition();

        yield return null;

        // 配置済みマーカーを無くす
        if (isAllDetachMaker) AllDetachSelectIcon();

        // Callers that already adjusted markers themselves pass false to keep them.
        var items = m_creator.GetListItems();
        for (int i = 0; i < items.Count; ++i)
        {
            var list_items = ((GridListItemContainer)items[i]).GetItems();
            for (int j = 0; j < list_items.Length; ++j)
            {
                var itemdate = list_items[j] as IconListGridItem;

                // Each item is first re-enabled. Units in a corps then lose dragging and get a
                // placement marker, and units rejected by CanBeUsedCorps are dimmed.
                itemdate.SetEnableIcon(true);

                int type = 0;
                int index = 0;
                if (GuildDataManager.SearchUserUnitCorps(ref type, ref index, itemdate.m_user_unit_id))    // 隊に配置して居るユニットドラッグ不可
                {
                    itemdate.SetDragEnabled(false);
                    AttachSelectIcon(itemdate.m_user_unit_id, false);
                }
                else if (!GuildDataManager.CanBeUsedCorps(itemdate.m_user_unit_id))
                {
                    itemdate.SetEnableIcon(false);
                }

                // リストアイコンのパラメータ部分にもパラメータを表示
                UserUnitListData data = GuildDataManager.GetUserUnitData(itemdate.m_user_unit_id);
                // For every known unit, the item's update label is emptied and its parameter
                // display follows this screen's saved sort index.
                if (data != null)
                {
                    string text_a = string.Empty;
                    ArrayList arTxt_a = new ArrayList();
                    arTxt_a.Add(text_a);
                    itemdate.SetUpdateLabelText(arTxt_a);
                    itemdate.SetIconParamArray(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex((int)SceneManager.eScreenState.GuildMenuCorpsOrganization));
                }
            }
        }
        // Clearing the handle tells OnActiveUnitIcon that no pass is running.
        m_ActiveUnitIconCoroutine = null;
    }

    private void UpdateCorpsAttribute()
    {
        // GetCorpsSettingInfo fills attribute_num by reference with five counts and returns the
        // main attribute. Each count is shown as "×n" next to its icon.
        int[] attribute_num = null;
        var main_attr = GuildDataManager.GetCorpsSettingInfo(ref attribute_num);
        for (int i = 0; i < 5; ++i)
        {
            m_lblAttributeNums[i].text = "×" + attribute_num[i];
        }
        m_sprAttributeIcon.spriteName = GuildDataManager.GetAttributeBigSpriteName(main_attr);

        // 編成分戦力計算.
        var param = MasterGrade.CalcTotalParam(GuildDataManager.GetUserUnitIdToCorps(GuildDataManager.eCorpsType.Hp), GuildDataManager.GetUserUnitIdToCorps(GuildDataManager.eCorpsType.Atk), GuildDataManager.GetUserUnitIdToCorps(GuildDataManager.eCorpsType.Def),
            GuildDataManager.GetGuildCorpsData().m_lSetHpArceUnitIds, GuildDataManager.GetGuildCorpsData().m_lSetAtkArceUnitIds, GuildDataManager.GetGuildCorpsData().m_lSetDefArceUnitIds);
        // The combined parameters of all three corps, including the arcana arrays, are turned into
        // a grade code for the rank icon.
        var mgv = MasterGrade.GetTotalParamToGradeCd(param);

        // 戦力ランク更新
        UpdateCombatPower(mgv);
    }

    /// <summary>再構成判定.</summary>
    private bool IsReCreateList()
    {
        // A pending flag set by OnTransitionProc forces a rebuild without checking arcana.
        if (m_isReCreateList)
        {
            return true;
        }

        var settingList = GuildDataManager.GetGuildCorpsData().GetSettingArcanaUnitList();
        // IDs still in the current arcana setting list are removed from the snapshot taken in
        // OnTransitionProc. The walk runs backwards so RemoveAt skips nothing. Any ID left
        // belonged to a unit that lost arcana, which forces a rebuild. Example: snapshot {10, 20},
        // list holds 20, so 10 remains and the result is true. The check consumes the snapshot.
        for (int i = m_lTmpSetArcanaUsrUnitId.Count - 1; 0 <= i; --i)
        {
            for (int j = 0; j < settingList.Count; ++j)
            {
                if (settingList[j].UserUnitId == m_lTmpSetArcanaUsrUnitId[i])
                {
                    m_lTmpSetArcanaUsrUnitId.RemoveAt(i);
                    break;
                }
            }
        }
        return 0 < m_lTmpSetArcanaUsrUnitId.Count;
    }

    /// <summary>配置済みマーカーを無くす.</summary>
    /// <param name="user_unit_id">ユーザーユニットID.</param>
    /// <param name="type">マーカーの種類.</param>
    private void DetachSelectIcon(int user_unit_id, int type = 3)  // 0=Hp,1=Atk,2=Def
    {
        // アイコンリストのアイコンという性質上捜査が必要になる
        var items = m_creator.GetListItems();
        // Only the first list item with a matching ID is updated; the search then stops.
        for (int i = 0; i < items.Count; ++i)
        {
            var list_items = ((GridListItemContainer)items[i]).GetItems();
            for (int j = 0; j < list_items.Length; ++j)
            {
                var itemdate = list_items[j] as UnitListGridItem;

                if (itemdate.m_user_unit_id == user_unit_id)
                {
                    SetUnitListSelected(type, itemdate, false);
                    return;
                }
            }
        }
    }

    /// <summary>選択した隊位置ポインタを消す.</summary>
    private void AllDetachSelectIcon()
    {
        // アイコンリストのアイコンという性質上捜査が必要になる
        var items = m_creator.GetListItems();
        for (int i = 0; i < items.Count; ++i)
        {
            var list_items = ((GridListItemContainer)items[i]).GetItems();
            for (int j = 0; j < list_items.Length; ++j)
            {
                var itemdate = list_items[j] as UnitListGridItem;
                // Clears the marker on every list item, always passing corps type 0.
                SetUnitListSelected(0, itemdate, false);
            }
        }
    }

    /// <summary>
    /// 配置済みマーカーを表示.
    /// </summary>
    /// <param name="usr_unit_id">ユーザーユニットID.</param>
    private void AttachSelectIcon(int usr_unit_id, bool isDetachCehck = false)
    {
        // アイコンリストのアイコンという性質上捜査が必要になる
        var items = m_creator.GetListItems();
        for (int i = 0; i < items.Count; ++i)
        {
            var list_items = ((GridListItemContainer)items[i]).GetItems();
            for (int j = 0; j < list_items.Length; ++j)
            {
                var itemdate = list_items[j] as IconListGridItem;

                if (itemdate.m_user_unit_id == usr_unit_id)
                {
                    var type = 0;
                    var index = 0;
                    // Once the item is found, its marker is set for whatever corps type
                    // SearchUserUnitCorps wrote into type.
                    var result = GuildDataManager.SearchUserUnitCorps(ref type, ref index, itemdate.m_user_unit_id);

                    SetUnitListSelected(type, itemdate);
                    return;
                }
            }
        }
    }

    /// <summary>ユニットアイコンに配置位置ポインタ表示.</summary>
    /// <param name="nType">隊種別.</param>
    private void SetUnitListSelected(int nType, UnitListGridItem item, bool bSwitch = true)
    {
        // Null items are ignored. bSwitch chooses whether the marker label for that corps type is
        // shown or hidden.
        if (item != null)
        {
            if (bSwitch)
            {
                item.SetLblSelected((GuildDataManager.eCorpsType)nType, true);
            }
            else
            {
                item.SetLblSelected((GuildDataManager.eCorpsType)nType, false);
            }
        }
    }

    /// <summary>
    /// 隊表示数.獲得するだけ.
    /// </summary>
    private int GetCorpsMax()
    {
        // Number of usable slots per corps. OnDrop rejects slot indexes at or beyond it, and
        // OnEnable copies this many units into each strip.
        return GuildDataManager.GetCorpsMax();
    }

    /// <summary>隊表示取得.</summary>
    /// <param name="nIdx">隊インデックス</param>
    private GuildMenuCorpsOrganizationItem GetUnitPanel(int nIdx)
    {
        // Indexes outside the placement array return null instead of throwing.
        if (nIdx < 0 || m_UnitPlacements.Length <= nIdx)
        {
            return null;
        }

        return m_UnitPlacements[nIdx];
    }

    /// <summary>
    /// ユニットが編成したパネルを返す.
    /// </summary>
    /// <returns>The select panel index.</returns>
    private int GetSelectPanelIndex(int user_unit_id)
    {
        // Relies on SearchUserUnitCorps writing the corps index into userUnitIndex. Its found flag
        // is not checked.
        var userUnitIndex = 0;
        var unitPos = 0;
        GuildDataManager.SearchUserUnitCorps(ref userUnitIndex, ref unitPos, user_unit_id);
        return userUnitIndex;
    }

    /// <summary>
    /// ユニットが編成したパネルを返す.
    /// </summary>
    /// <returns>The select panel index.</returns>
    private GuildMenuCorpsOrganizationItem GetSelectUnitPanel(int user_unit_id)
    {
        return GetUnitPanel(GetSelectPanelIndex(user_unit_id));
    }

    /// <summary>
    /// Remaining cost of a corps. OnTransitionProc treats a negative value as over the limit and
    /// blocks the transition.
    /// </summary>
    private int GetCorpsUseCost(GuildDataManager.eCorpsType type)
    {
        return GuildDataManager.GetCorpsUseCost(type);
    }

    /// <summary>優勝編成で使える部隊コスト.
    /// 空き部隊数分のコストを残して判断する.</summary>
    private int GetCorpsUseCostForFeatured(GuildDataManager.eCorpsType type)
    {
        // Reserves 3 cost for every empty slot except the one being filled. Example: 20 cost left
        // with 4 empty slots allows a unit costing up to 20 - (4 - 1) * 3 = 11; with one empty
        // slot the whole 20 is usable.
        return GetCorpsUseCost(type) - ((GuildDataManager.GetCorpsEmptySlotNum(type) - 1) * 3);
    }

    /// <summary>
    /// Refreshes the cost labels, the corps stats (base total plus arcana bonus, with Cure shown
    /// without bonus), the arcana count as current/max and the three bonus labels. It finishes with
    /// the attribute and grade display, so every label refresh also recomputes the grade.
    /// </summary>
    private void UpdateLabel()
    {
        // コスト
        m_lblCost[(int)eCorpsType.Hp].text = GuildDataManager.GetCorpsCostText(GuildDataManager.eCorpsType.Hp);
        m_lblCost[(int)eCorpsType.Atk].text = GuildDataManager.GetCorpsCostText(GuildDataManager.eCorpsType.Atk);
        m_lblCost[(int)eCorpsType.Def].text = GuildDataManager.GetCorpsCostText(GuildDataManager.eCorpsType.Def);

        // 隊ステータス
        m_lblParam[(int)eLabelParam.Hp].text = ((GuildDataManager.GetTotalCorpsHp() + GuildDataManager.GetArcePlusTotalParam(GuildDataManager.eCorpsType.Hp))).ToString();
        m_lblParam[(int)eLabelParam.Atk].text = ((GuildDataManager.GetTotalCorpsAtk() + GuildDataManager.GetArcePlusTotalParam(GuildDataManager.eCorpsType.Atk))).ToString();
        m_lblParam[(int)eLabelParam.Def].text = ((GuildDataManager.GetTotalCorpsDef() + GuildDataManager.GetArcePlusTotalParam(GuildDataManager.eCorpsType.Def))).ToString();
        m_lblParam[(int)eLabelParam.Cure].text = GuildDataManager.GetTotalCorpsCure().ToString();

        // アルカナ情報
        m_lblArceLabels[(int)eLabelArce.ArceNum].text = GuildDataManager.GetSetArceNum() + "/" + GuildDataManager.GetSetArceMax();

        // アルカナ上昇量
        var hpArce = GuildDataManager.GetArcePlusTotalParam(GuildDataManager.eCorpsType.Hp);
        // A zero bonus shows as a plain "0" in white. A positive bonus shows with a plus sign in
        // orange, e.g. 120 becomes "+120".
        OokamiUtil.SetLabelS(m_lblArceLabels[(int)eLabelArce.Hp], hpArce == 0 ? hpArce.ToString() : "+" + hpArce, hpArce == 0 ? UtilColor.White : UtilColor.OrangeFont);
        var atkArce = GuildDataManager.GetArcePlusTotalParam(GuildDataManager.eCorpsType.Atk);
        OokamiUtil.SetLabelS(m_lblArceLabels[(int)eLabelArce.Atk], atkArce == 0 ? atkArce.ToString() : "+" + atkArce, atkArce == 0 ? UtilColor.White : UtilColor.OrangeFont);
        var defArce = GuildDataManager.GetArcePlusTotalParam(GuildDataManager.eCorpsType.Def);
        OokamiUtil.SetLabelS(m_lblArceLabels[(int)eLabelArce.Def], defArce == 0 ? defArce.ToString() : "+" + defArce, defArce == 0 ? UtilColor.White : UtilColor.OrangeFont);

        // 属性アイコン更新
        UpdateCorpsAttribute();
    }

    /// <summary>
    /// ギルド編成用スレイヤーアイコン更新 ※塔スレイヤー未実装.
    /// </summary>
    public void SlayerIconUpdate(bool isWall)
    {
        // Every list item's slayer icon is turned off.
        var items = m_creator.GetListItems();
        for (int x = 0; x < items.Count; ++x)
        {
            var list_items = ((GridListItemContainer)items[x]).GetItems();
            for (int y = 0; y < list_items.Length; ++y)
            {
                var itemdata = list_items[y] as UnitListGridItem;
                itemdata.SetActiveItemSlayerIcon(false);
            }
        }
    }

    /// <summary>
    /// ギルド戦力更新.
    /// </summary>
    /// <param name="grade_cd"></param>
    private void UpdateCombatPower(int grade_cd)
    {
        // 未設定時は何もしない
        if (m_sprRankIcon == null)
        {
            return;
        }

        // スプライト更新
        m_sprRankIcon.spriteName = GuildDataManager.GetGradeRankIconSpriteName(grade_cd);

        // 一定ランク以上でエフェクト表示.
        if (CONST_EX_RANK_CD <= grade_cd)
        {
            // Example: grade code 9 or higher shows the effect, and 8 hides it.
            m_objRankIconEffect.SetActive(true);
        }
        else
        {
            m_objRankIconEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Restyles the arcana toggle for the current mode. The button is forced back to its normal
    /// colour state. Normal mode gets its sprite and a green-outlined label; Arce mode gets the
    /// other sprite and the cancel text with a red outline.
    /// </summary>
    private void ArceBtnChange()
    {
        // ボタンテクスチャの変更
        m_btnArce.SetState(UIButtonColor.State.Normal, true);
        m_btnArce.normalSprite = (m_eMode == eMode.Normal) ? (CONST_BTN_SPRITE_NAME_NORMAL) : (CONST_BTN_SPRITE_NAME_ARCE);
        m_btnArce.enabled = true;

        // ボタンテキストの変更
        var text = (m_eMode == eMode.Normal) ? (TextGetter.Get("Guild_CorpsOrganization_NormalArceBtn_Label")) : (TextGetter.Get("Guild_CorpsOrganization_CancelArceBtn_Label"));
        OokamiUtil.SetLabelOutlineSL(m_lblArceBtnLabel, text, UtilColor.White, (m_eMode == eMode.Normal) ? UtilColor.GreenOutLine : UtilColor.RedOutLine2);
    }

    /// <summary>モード指定に合わせてUI表示切替.</summary>
    private void ArceModeChange(bool rot_init = false)
    {
        // Exactly one of the two selection panels is active, matching m_eMode.
        m_objSelectUnit.gameObject.SetActive(eMode.Normal == m_eMode);
        m_objSelectArce.gameObject.SetActive(eMode.Arce == m_eMode);

        // 回転状態の初期化
        if (rot_init)
        {
            m_objSelectUnit.transform.SetRot(0f, 0f, 0f);
            m_objSelectArce.transform.SetRot(0f, 0f, 0f);
        }
    }

    /// <summary>
    /// Passes the drag setting to every corps panel.
    /// </summary>
    private void AllSetDragEnabled(bool enable)
    {
        foreach (var unitPanel in m_UnitPlacements)
        {
            unitPanel.AllSetDragEnabled(enable);
        }
    }

    /// <summary>
    /// First half of a flip. m_eMode has already switched, so the panel of the mode being left
    /// rotates from 0 to 90 degrees on X over 0.25 s. The tween then calls ChangeLayoutRotFinish on
    /// this object by its name string. Badges are shown only when entering Arce mode.
    /// </summary>
    private void TweenRotationSet()
    {
        var _object = m_eMode == eMode.Arce ? m_objSelectUnit : m_objSelectArce;
        _object.transform.SetRotX(0f);
        var tw = UITweener.Begin<TweenRotation>(_object, 0.25f);
        tw.from = Vector3.zero;
        tw.to = new Vector3(90f, 0, 0);
        tw.enabled = true;
        tw.eventReceiver = base.gameObject;
        tw.callWhenFinished = "ChangeLayoutRotFinish";
        m_twRotation = tw;
        AllBadgeIconActive(m_eMode == eMode.Arce ? true : false);
    }

    /// <summary>
    /// Second half of the flip. The new mode's panel rotates from -90 back to 0, and ArceModeChange
    /// swaps the active panel at the midpoint. The tween finds this method by name, so renaming it
    /// breaks the flip.
    /// </summary>
    public void ChangeLayoutRotFinish()
    {
        var _object = m_eMode == eMode.Arce ? m_objSelectArce : m_objSelectUnit;
        _object.transform.SetRotX(-90f);
        var fw = UITweener.Begin<TweenRotation>(_object, 0.25f);
        fw.from = new Vector3(-90f, 0, 0);
        fw.to = Vector3.zero;
        fw.enabled = true;
        m_twRotation = fw;
        ArceModeChange();
    }

    #region -event
    /// <summary>
    /// ドラッグで隊にドロップした時.
    /// </summary>
    private void OnDrop(IconListGridItem gridItem, UnitListGridItem original, UnitListGridItem clone)
    {
        // A slot index at or beyond the corps maximum rejects the drop. The source icon is
        // re-enabled and the rank-limit popup shown.
        if (GetCorpsMax() <= gridItem.m_index)
        {
            original.SetEnableIcon(true);
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_CorpsOrganization_RankLimit"), TextGetter.Get("Gulld_CorpsOrganization_NotSettingFrame"));
            return;
        }

        // At tutorial step 05, a drop onto a valid slot advances the tutorial.
        if (m_TutorialIndex == (int)eTutorialIndex.GuildCorpsTutorial05)
        {
            m_isNextTutorial = true;
            CallbackNextTutorial();
        }

        int user_unit_id = original.m_user_unit_id;

        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Unit_Composition, 0.0f, 0.0f);

        // 部隊にいるユニット逹を確認、部隊に所属しているユニットかの判定を行う
        int type = 0;
        int index = 0;
        // bCheck records whether the dragged unit already sits in a corps, and if so its corps
        // type and slot.
        bool bCheck = GuildDataManager.SearchUserUnitCorps(ref type, ref index, user_unit_id);

        // First case: CanBeUsedCorps accepts the dragged unit, or CheckTheSameUnitId matches it
        // with the slot's current unit. The slot's previous unit loses any arcana assignment and
        // its marker, and the dragged unit is written into the slot.
        if (GuildDataManager.CanBeUsedCorps(user_unit_id) || GuildDataManager.CheckTheSameUnitId(gridItem.m_user_unit_id, user_unit_id))
        {
            // 配置先のユニットがアルカナ付与ユニットなら付与を解除する
            if (0 < gridItem.m_user_unit_id && GuildDataManager.RemoveSettingArceUnitIds(gridItem.m_user_unit_id))
            {
                // After a removal, the arcana data goes through ArrayPack and is re-cloned into
                // the temp arrays. A later cancel in Arce mode then restores this state, not the
                // removed assignment.
                GuildDataManager.GetGuildCorpsData().ArrayPack();
                TmpArceCloneSet();
            }

            // 隊に配置されたユニットの配置マーカーを消す
            DetachSelectIcon(gridItem.m_user_unit_id);

            gridItem.SetUnit(original);

            // 入れ替え後のユニットを部隊にセットする為の処理
            GuildDataManager.SetUserUnitId(gridItem.GetCorpsType(), gridItem.m_index, user_unit_id);
        }
        else if (bCheck)
        {
            // Second case: the dragged unit comes from another slot. The two units swap, and both
            // slots are written back with their new IDs.
            gridItem.TradeUnit(original as IconListGridItem);

            GuildDataManager.SetUserUnitId(gridItem.GetCorpsType(), gridItem.m_index, gridItem.m_user_unit_id);
            GuildDataManager.SetUserUnitId((GuildDataManager.eCorpsType)type, original.m_index, original.m_user_unit_id);

            // どっちかがアルカナ付与ユニットなら
            if (GuildDataManager.GetGuildCorpsData().ChangeSettingArceUnitIds((GuildDataManager.eCorpsType)type, gridItem.GetCorpsType(),
                                                                                gridItem.m_user_unit_id, original.m_user_unit_id))
            {
                // When ChangeSettingArceUnitIds reports that an arcana assignment moved with the
                // swap, the same ArrayPack and re-clone follow.
                GuildDataManager.GetGuildCorpsData().ArrayPack();
                TmpArceCloneSet();
            }
        }
        else
        {
            // Any other unit is rejected with an error popup, and nothing is changed.
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_CorpsOrganization_SettingError"));
            return;
        }

        // テキスト更新
        GetUnitPanel((int)gridItem.GetCorpsType()).OnSetupText(gridItem.m_index);
        // Texts are refreshed on the target slot and, for a swap, on the source slot too.
        if (bCheck)
        {
            GetUnitPanel(type).OnSetupText(original.m_index);
        }

        // 配置マーカーを表示.
        AttachSelectIcon(original.m_user_unit_id);

        // The refresh keeps existing markers (false) because this handler already adjusted them.
        OnActiveUnitIcon(false);
    }

    /// <summary>ドラッグ開始.</summary>
    private void OnDragDropStart()
    {
        // The trash target is visible only while a drag is in progress.
        m_Trash.SetActive(true);
    }

    /// <summary>ドラッグ終了.</summary>
    /// <param name="surface">ドラッグ終了位置.</param>
    private void OnDragDropRelease(GameObject surface)
    {
        m_Trash.SetActive(false);
    }

    /// <summary>
    /// ユニットを隊から削除.
    /// </summary>
    /// <param name="user_unit_id">ユーザーユニットID.</param>
    private void RemoveUnit(int user_unit_id)
    {
        // The trash callback only gets the unit ID, so the slot index comes from the icon being
        // dragged. Nothing happens when no dragged icon exists.
        var originalUnit = UnitListDragDropItem.GetOriginalIcon() as IconListGridItem;
        if (originalUnit == null)
        {
            return;
        }

        var type = (GuildDataManager.eCorpsType)GetSelectPanelIndex(user_unit_id);
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Unit_Composition, 0.0f, 0.0f);
        // The slot is set to 0, which marks it empty, and the panel icon is cleared.
        GuildDataManager.SetUserUnitId(type, originalUnit.m_index, 0);
        originalUnit.OnSetup(null);

        // The unit's arcana assignment is removed both from the data and from its corps' temp
        // array, so neither a cancel nor a save brings it back.
        GuildDataManager.RemoveSettingArceUnitIds(type, user_unit_id);
        int[] arrayReference = null;
        switch (type)
        {
            case GuildDataManager.eCorpsType.Hp:
                arrayReference = m_lTmpSetHpArceUsrUnitId;
                break;
            case GuildDataManager.eCorpsType.Atk:
                arrayReference = m_lTmpSetAtkArceUsrUnitId;
                break;
            case GuildDataManager.eCorpsType.Def:
                arrayReference = m_lTmpSetDefArceUsrUnitId;
                break;
            default:
                break;
        }
        if (arrayReference != null)
        {
            var tmpIndex = System.Array.IndexOf(arrayReference, user_unit_id);
            if (0 <= tmpIndex)
            {
                arrayReference[tmpIndex] = 0;
            }
        }
        DetachSelectIcon(user_unit_id);

        OnActiveUnitIcon(false);
    }


    /// <summary>
    /// 優勝編成を適応.
    /// </summary>
    /// <returns></returns>
    private IEnumerator CalcFeaturedOrganization(GuildDataManager.eCorpsType eCorpsType)
    {
        // Taps are blocked while the corps are rebuilt.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();

        // Builds the fill order with the chosen corps first. Each ORDER_TBL entry that differs
        // from the slot being filled is written there, and the loop stops after two writes.
        // Traced: Hp gives {0,1,2}, Atk gives {1,0,2}, Def gives {2,1,0}.
        int[] order_idxs = new[] { (int)eCorpsType, (int)eCorpsType, (int)eCorpsType };
        int[] ORDER_TBL = new[] { 1, 0, 2 };

        int idx = 1;
        for (int i = 0; i < ORDER_TBL.Length; i++)
        {
            if (ORDER_TBL[i] != order_idxs[idx])
            {
                order_idxs[idx] = ORDER_TBL[i];
                if (++idx >= 3)
                {
                    break;
                }
            }
        }

        // Totals before the rebuild, kept for the before/after lines in the result popup.
        var tmpHp = GuildDataManager.GetTotalCorpsHp();
        var tmpAtk = GuildDataManager.GetTotalCorpsAtk();
        var tmpDef = GuildDataManager.GetTotalCorpsDef();

        // All corps are emptied first, so every unit is a candidate again.
        GuildDataManager.AllClearUnitId();

        var strengthParams = new List<StrengthParam>();
        // Candidates come from the player's unit list sorted by the last chosen sort index.
        var myUnitList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortedUnitList(m_nLastSortNum, (SceneManager.eScreenState)m_ScreenNo, null, true, false, true);
        for (int i = 0; i < myUnitList.Count; ++i)
        {
            strengthParams.Add(new StrengthParam(myUnitList[i]));
        }

        // Greedy fill per corps. Each pass sorts the remaining candidates by that corps' stat,
        // highest first. It places the first unit whose cost fits GetCorpsUseCostForFeatured and
        // that CanBeUsedCorps accepts into the first empty slot. The corps is done when it has no
        // empty slot or no candidate fits.
        for (int i = 0; i < order_idxs.Length; ++i)
        {
            var orderType = (GuildDataManager.eCorpsType)order_idxs[i];
            while (true)
            {
                var useCost = GetCorpsUseCostForFeatured(orderType);
                var sortData = strengthParams.ToArray();

                switch (orderType)
                {
                    case GuildDataManager.eCorpsType.Hp:
                        // Subtracting a from b makes the sort descending, so the strongest unit
                        // for the stat comes first.
                        System.Array.Sort(sortData, (a, b) => { return b.m_UserUnitListData.GetStatus(OokamiConst.eStatusType.Hp) - a.m_UserUnitListData.GetStatus(OokamiConst.eStatusType.Hp); });
                        break;
                    case GuildDataManager.eCorpsType.Atk:
                        System.Array.Sort(sortData, (a, b) => { return b.m_UserUnitListData.GetStatus(OokamiConst.eStatusType.Atk) - a.m_UserUnitListData.GetStatus(OokamiConst.eStatusType.Atk); });
                        break;
                    case GuildDataManager.eCorpsType.Def:
                        System.Array.Sort(sortData, (a, b) => { return b.m_UserUnitListData.GetStatus(OokamiConst.eStatusType.Def) - a.m_UserUnitListData.GetStatus(OokamiConst.eStatusType.Def); });
                        break;
                }
                bool isHit = false;
                for (int j = 0; j < sortData.Length; j++)
                {
                    var strength = sortData[j];
                    if (strength.m_UserUnitListData.Cost <= useCost && GuildDataManager.CanBeUsedCorps(strength.m_UserUnitListData.UserUnitId))
                    {
                        isHit = true;
                        var nSetIndex = GuildDataManager.GetUserUnitEmptyIndex(orderType);
                        GuildDataManager.SetUserUnitId(orderType, nSetIndex, strength.m_UserUnitListData.UserUnitId);
                        // The placed unit leaves the candidate list, so no later corps can pick
                        // it. Removing the wrapper instance taken from the sorted copy removes
                        // exactly that entry.
                        strengthParams.Remove(strength);
                        break;
                    }
                }
                if (GuildDataManager.GetCorpsEmptySlotNum(orderType) <= 0 || !isHit)
                {
                    break;
                }
            }
        }

        // Every arcana array is cleared for the new arrangement and the temp arrays re-cloned.
        // Badges are returned to their root, then shown again only in Arce mode.
        GuildDataManager.RemoveArceArray(GuildDataManager.eCorpsType.Hp);
        GuildDataManager.RemoveArceArray(GuildDataManager.eCorpsType.Atk);
        GuildDataManager.RemoveArceArray(GuildDataManager.eCorpsType.Def);

        GuildDataManager.GetGuildCorpsData().ArrayPack();
        TmpArceCloneSet();
        AllBadgeIconActive(false);
        AllBadgeIconActive(m_eMode == eMode.Normal ? false : true);

        strengthParams.Clear();
        strengthParams = null;

        // Panels are emptied and refilled from the new data by OnSetupUnitPanel, which also
        // refreshes list markers.
        for (int i = 0; i < m_UnitPlacements.Length; ++i)
        {
            GetUnitPanel(i).AllClearUnit();
        }

        StartCoroutine(OnSetupUnitPanel());

        SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
        AllSetDragEnabled(m_eMode != eMode.Arce ? true : false);

        string message = string.Empty;

        switch (eCorpsType)
        {
            case GuildDataManager.eCorpsType.Hp:
                message = TextGetter.Get("Guild_CorpsOrganization_ImportanceHp");
                break;
            case GuildDataManager.eCorpsType.Atk:
                message = TextGetter.Get("Guild_CorpsOrganization_ImportanceAtk");
                break;
            case GuildDataManager.eCorpsType.Def:
                message = TextGetter.Get("Guild_CorpsOrganization_ImportanceDef");
                break;
        }

        // Each popup line shows the old total through its tag's format text, then the new total
        // coloured red when lower, orange when higher and white when equal. Example: Hp from 1000
        // to 1200 shows 1200 in orange.
        int[] now_values = new int[] { GuildDataManager.GetTotalCorpsHp(), GuildDataManager.GetTotalCorpsAtk(), GuildDataManager.GetTotalCorpsDef(), GuildDataManager.GetTotalCorpsCure() };
        int[] tmp_values = new int[] { tmpHp, tmpAtk, tmpDef };
        string[] tags = new string[] { "Guild_Corps_UnitSetting_Hp", "Guild_Corps_UnitSetting_Atk", "Guild_Corps_UnitSetting_Def", "Guild_Corps_UnitSetting_Cure" };

        message += TextGetter.Get("Guild_Corps_UnitSetting_Completion");

        for (int i = 0; i < 3; ++i)
        {
            var sa = now_values[i] - tmp_values[i];
            var color = UtilColor.White;
            if (sa < 0)
            {
                color = UtilColor.Red;
            }
            else if (0 < sa)
            {
                color = UtilColor.OrangeFont;
            }

            message += string.Format(TextGetter.Get(tags[i]), tmp_values[i]);
            message += NGUIColorFormatUtil.ChangeColorToString(now_values[i].ToString(), color);

            message += i < 2 ? "\n" : string.Empty;
        }

        // At tutorial step 08 the tutorial moves to 09 and the popup appears. Outside the tutorial
        // the popup appears too, except while the step is 00, the Yes/Skip prompt from which
        // OnClickTutorialSkip starts this coroutine.
        if (m_TutorialIndex == (int)eTutorialIndex.GuildCorpsTutorial08)
        {
            m_isNextTutorial = true;
            CallbackNextTutorial();
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("PopupTitle_AutoEdit"), message, null, TextGetter.Get("OK"));
        }
        else
        {
            if (m_TutorialIndex != (int)eTutorialIndex.GuildCorpsTutorial00)
            {
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("PopupTitle_AutoEdit"), message, null, TextGetter.Get("OK"));
            }
        }

        yield return null;
    }

    /// <summary>ユニット一覧を元にリストを再生成.　フィルターソート変更時参照.</summary>
    /// <param name="unitList"></param>
    private void OnCreateList(List<UserUnitListData> unitList)
    {
        // Clearing the flag first means IsReCreateList does not ask for another rebuild until
        // OnTransitionProc records a new edit. The refresh started at the end waits for the
        // creator, then clears all markers and reapplies them.
        m_isReCreateList = false;
        AllDetachSelectIcon();
        CreateList(unitList, OokamiConst.DEFAULT_UNIT_LIST_HORIZONTAL_NUM, null, OnTapGoToDetail);
        SlayerIconUpdate(false);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
        OnActiveUnitIcon(true);
    }

    /// <summary>ソート選択時.</summary>
    /// <param name="result"></param>
    private bool SortSelectCallback(int result)
    {
        SortInit(result, true);
        return true;
    }

    /// <summary>ソートの初期化.</summary>
    private void SortInit(int result, bool isSave)
    {
        // Results below 14 are sort orders. They are stored as the corps sort, the scroll is
        // reset, the list is sorted (saving the preference only when isSave) and rebuilt. Exactly
        // 14 opens the filter dialog, and larger values do nothing.
        if (result < 14)
        {
            GuildDataManager.SetCorpsSortNo(result);
            m_creator.resetEnabled = true;
            m_creator.ResetPos();

            m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortedUnitList(result, SceneManager.eScreenState.GuildMenuCorpsOrganization, m_lastUnitListData, isSave, true, true);
            OnCreateList(m_lastUnitListData);
        }
        else if (result == 14)
        {
            OnClickFilterDialog();
        }
    }

    /// <summary>フィルターダイアログ表示.</summary>
    public void OnClickFilterDialog()
    {
        OokamiSoundManager.PlaySeOk();
        // The dialog gets a copy of the saved filter, so toggles inside it do not change the
        // player data before the decide button.
        bool[] indexArray = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray.Clone() as bool[];
        m_FilterDialog = SingletonMonoBehaviour<MenuManager>.Instance.ShowFilterSortUnitDialog(i => FilterDialogDelegate(i), indexArray);
    }

    /// <summary>フィルターダイアログのコールバック.</summary>
    public bool FilterDialogDelegate(int i, bool isSave = true, bool isResetPos = true)
    {
        // 決定ボタンを押された時
        if (i == 29)
        {
            // Only 29 applies a filter. Every value, including 29, ends by clearing the dialog
            // reference and closing the sort popup.
            bool[] filterIndexArry = null;

            // The player's whole unit list is used when no sorted list exists yet.
            if (m_lastUnitListData == null)
            {
                m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
            }

            // The current list and filter are backed up so an empty filter result can be rolled
            // back.
            List<UserUnitListData> tmpList = new List<UserUnitListData>(m_lastUnitListData);

            if (m_FilterDialog != null)
            {
                // フィルター　サブ　選択したインデックスの保存
                filterIndexArry = m_FilterDialog.GetSelectedIndex();
            }
            else // 最初のソートソートボタン押下でダイアログの存在しない状態
            {
                // Without an open dialog, the last applied sub filter is reused.
                filterIndexArry = m_filterArraySub;
            }

            bool[] tmpIndexArray = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray.Clone() as bool[];
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = filterIndexArry;
            // The filtered list is sorted again by the last sort index before it is shown.
            m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetFilterSortUnitList(filterIndexArry);
            m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortedUnitList(m_nLastSortNum, SceneManager.eScreenState.GuildMenuCorpsOrganization, m_lastUnitListData, isSave, true, true);

            // フィルターでユニットが一体でも選ばれた時
            if (m_lastUnitListData.Count != 0)
            {
                // フィルター後の表示再生成
                var lastItemObject = m_creator.GetListItem(m_creator.GetListItems().Count - 1) as GridListItemContainer;
                // Every item of the last row container is reactivated before the rebuild.
                foreach (BaseGridItem itemObject in lastItemObject.GetItems())
                {
                    itemObject.gameObject.SetActive(true);
                }

                // The accepted filter is stored in the fields and in the player data. The scroll
                // position is reset only when isResetPos is true.
                m_filterIndexArray = filterIndexArry;
                SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = m_filterIndexArray;
                m_filterArraySub = filterIndexArry;
                m_creator.resetEnabled = isResetPos;
                m_creator.ResetPos();

                OnCreateList(m_lastUnitListData);
            }
            else
            {
                // An empty result restores the previous list and filter, plays the error sound and
                // shows an error popup.
                m_lastUnitListData = tmpList;
                SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = tmpIndexArray;
                OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error);
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_Error"));
            }
        }

        m_FilterDialog = null;
        SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(m_sortPopupCode);

        return true;
    }

    /// <summary>
    /// センターが移動したときに呼ばれる
    /// </summary>
    /// <param name="index">Index.</param>
    private void OnChangeCenterItem(int index)
    {
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0.0f, 0.0f);
        for (int i = 0; i < m_lblParam.Length; ++i)
        {
            // The label whose index matches the centred corps turns cyan (60, 232, 226); the rest
            // turn white.
            m_lblParam[i].color = (index == i) ? new Color32(60, 232, 226, 255) : new Color32(255, 255, 255, 255);
        }
        // The centred corps is stored for multi-select and the tutorial drag marker, and markers
        // are refreshed without being cleared.
        m_nSelectCorpsType = index;
        OnActiveUnitIcon(false);
    }

    /// <summary>
    /// 隊ユニットのタップ時のコールバック.アルカナ付与モード時.
    /// </summary>
    private void OnTapSelect(object param)
    {
        var manageUnitItem = param as UnitListGridItem;
        // Acts only in Arce mode and only on a unit that sits in a corps.
        if (manageUnitItem == null || m_eMode != eMode.Arce)
        {
            return;
        }

        var type = 0;
        var index = 0;
        var result = GuildDataManager.SearchUserUnitCorps(ref type, ref index, manageUnitItem.m_user_unit_id);
        if (!result)
        {
            return;
        }

        // A unit that already shows an arcana icon is toggled off. Its badge is hidden and moved
        // back under m_rootIconBadge, and the assignment is removed from the data.
        if (manageUnitItem.IsActiveArceIcon())
        {
            // あっても非表示で外す
            var iconBadgeBalloon = manageUnitItem.GetComponentInChildren<IconBadge>();
            iconBadgeBalloon.SetDispEnable(false);
            // 吹き出しをもとの位置に戻す.
            iconBadgeBalloon.AttachParent(m_rootIconBadge.transform, false);
            GuildDataManager.RemoveSettingArceUnitIds((GuildDataManager.eCorpsType)type, manageUnitItem.m_user_unit_id);
        }
        else
        {
            // Otherwise AddSettingArceUnitIds tries to assign the unit. A false result means no
            // badge is added.
            var emptyActive = GuildDataManager.AddSettingArceUnitIds((GuildDataManager.eCorpsType)type, manageUnitItem.m_user_unit_id);

            if (emptyActive)
            {
                // GetSettingArceUnitNum is shown plus one, so 0 appears as badge 1. A free badge
                // is taken from the waiting root; if none is free, no badge appears.
                var addNum = GuildDataManager.GetGuildCorpsData().GetSettingArceUnitNum((GuildDataManager.eCorpsType)type, manageUnitItem.m_user_unit_id);

                var iconBadgeBalloon = ChangeBadge();
                if (iconBadgeBalloon != null)
                {
                    iconBadgeBalloon.SetDispEnable(false);     // アクティブ化しなくても、再生成すると色が消える.
                    iconBadgeBalloon.SetDispEnable(true);
                    iconBadgeBalloon.SetValue((int)(addNum + 1));
                    iconBadgeBalloon.AttachParent(manageUnitItem.transform, false);
                }
            }
        }
        // The arcana icon is attached the first time it is needed, then updated. Labels are
        // recomputed so the bonus and the count change at once.
        if (!manageUnitItem.IsAttachArceIcon())
        {
            manageUnitItem.AttachArceIcon(m_prefabArceIcon);
        }
        manageUnitItem.UpdateArceIcon();
        UpdateLabel();
    }

    /// <summary>タップでユニット詳細.</summary>
    public void OnTapGoToDetail(object param)
    {
        // Detail taps are ignored at tutorial step 05, where the player must drag instead.
        if (m_TutorialIndex == (int)eTutorialIndex.GuildCorpsTutorial05)
        {
            return;
        }

        UserUnitListData data = ((UnitListGridItem)param).m_param;
        if (data == null)
        {
            return;
        }

        OokamiSoundManager.PlaySeTap();

        // Opening details first saves edits with isHeader false, so the header is not reopened on
        // leaving. The detail screen opens only when the save or check succeeds.
        OnTransitionProc((result) =>
        {
            if (!result)
            {
                return;
            }

            if (data != null)
            {
                OnTransitionsUnitDetail(data);
            }
        }, false);
    }

    /// <summary>ユニットセット非アクティブ化.</summary>
    private void OnUnitSetNonActive()
    {
        for (int i = 0; i < m_UnitPlacements.Length; i++)
        {
            if (i != m_nSelectCorpsType)
            {
            }
        }
    }

    /// <summary>
    /// Saves pending edits through OnTransitionProc and changes screen only when it reports
    /// success.
    /// </summary>
    private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
    {
        OnTransitionProc((result) =>
        {
            if (!result)
            {
                return;
            }

            ScreenTransitions(newScene, isHidden);
        });
    }

    /// <summary>
    /// 通信を伴う遷移を一本化
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="isHeader"></param>
    private void OnTransitionProc(System.Action<bool> callback, bool isHeader = true)
    {
        // Two checks block the transition: the Hp corps must hold at least one unit, and no corps
        // may have negative remaining cost. A failed check shows a popup and reports false.
        var isCallback = true;
        if (GuildDataManager.GetSetCorpsCount(GuildDataManager.eCorpsType.Hp) <= 0)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_CorpName_Hp") + TextGetter.Get("Guild_CorpsOrganization_NotSettingUnit"), () => { return true; });
            isCallback = false;
        }
        else
        {
            var isCostOver = false;
            for (int i = 0; i < 3; ++i)
            {
                if (GetCorpsUseCost((GuildDataManager.eCorpsType)i) < 0)
                {
                    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_CorpsCost_Max"), TextGetter.Get("Guild_CorpsCost_Over"));
                    isCallback = false;
                    isCostOver = true;
                    break;
                }
            }

            if (!isCostOver)
            {
                var isEdit = false;
                // A changed unit in any slot of any corps since OnEnable counts as an edit.
                for (int i = 0; i < GuildDataManager.GetCorpsReleaseMax(); ++i)
                {
                    if (m_TmpHpCorpsIds[i] != GuildDataManager.GetUserUnitIdToCorpsHp(i) || m_TmpAtkCorpsIds[i] != GuildDataManager.GetUserUnitIdToCorpsAtk(i) || m_TmpDefCorpsIds[i] != GuildDataManager.GetUserUnitIdToCorpsDef(i))
                    {
                        isEdit = true;
                    }
                }

                // アルカナ編成確認
                if (!isEdit)
                {
                    // If no slot changed, the temp arcana arrays are compared with the OnEnable
                    // baseline over GetSetArceMax entries.
                    for (int i = 0; i < GuildDataManager.GetSetArceMax(); ++i)
                    {
                        if (m_lInitHpArceUsrUnitId[i] != m_lTmpSetHpArceUsrUnitId[i])
                        {
                            isEdit = true;
                            break;
                        }
                        if (m_lInitAtkArceUsrUnitId[i] != m_lTmpSetAtkArceUsrUnitId[i])
                        {
                            isEdit = true;
                            break;
                        }
                        if (m_lInitDefArceUsrUnitId[i] != m_lTmpSetDefArceUsrUnitId[i])
                        {
                            isEdit = true;
                            break;
                        }
                    }
                }

                // The edit result tells IsReCreateList to rebuild the list when the screen is
                // entered again.
                m_isReCreateList = isEdit;

                // 再構成判定用初期化.
                var settingList = GuildDataManager.GetGuildCorpsData().GetSettingArcanaUnitList();
                // Snapshot of the units holding arcana right now. IsReCreateList later compares it
                // with the setting list.
                m_lTmpSetArcanaUsrUnitId.Clear();
                for (int i = 0; i < settingList.Count; ++i)
                {
                    m_lTmpSetArcanaUsrUnitId.Add(settingList[i].UserUnitId);
                }

                if (isEdit)
                {
                    // 変更伴う隊設定 更新
                    NetworkAPI_GuildSettingCorps api = new NetworkAPI_GuildSettingCorps();
                    // With edits, the corps unit IDs and arcana arrays are sent. The callback
                    // receives whether the request succeeded, and the method returns here, so the
                    // direct callback below never runs for this case.
                    api.Run(GuildDataManager.GetUserUnitIdToCorps(GuildDataManager.eCorpsType.Hp),
                        GuildDataManager.GetUserUnitIdToCorps(GuildDataManager.eCorpsType.Atk),
                        GuildDataManager.GetUserUnitIdToCorps(GuildDataManager.eCorpsType.Def),
                        GuildDataManager.GetGuildCorpsData().m_lSetHpArceUnitIds,
                        GuildDataManager.GetGuildCorpsData().m_lSetAtkArceUnitIds,
                        GuildDataManager.GetGuildCorpsData().m_lSetDefArceUnitIds,
                        (api_result) =>
                        {
                            if (!api_result.IsError())
                            {
                                OnUnitSetNonActive();
                            }
                            callback(!api_result.IsError());
                            // The header reopens after leaving only when the request succeeded and
                            // isHeader is true.
                            if (!api_result.IsError() && isHeader)
                                m_isOpenPrevHeader = true;
                            else
                                m_isOpenPrevHeader = false;

                        });
                    return;
                }
            }
        }

        if (isCallback)
        {
            OnUnitSetNonActive();
        }

        // Without edits, the callback runs at once with the result of the checks.
        callback(isCallback);
        if (isCallback && isHeader)
            m_isOpenPrevHeader = true;
        else
            m_isOpenPrevHeader = false;

    }

    #endregion

    #region -UI_Function

    private void SelectUnitPosChange()
    {
        // The offset is the game-space screen height divided by 960, minus one, clamped at zero,
        // then multiplied by 143. Example: a height of 1200 gives 0.25 * 143 = 35.75 units upward.
        // Heights up to 960 leave positions unchanged.
        var offset = Configuration.DisplayToGame(Screen.height) / 960f - 1f;
        if (offset < 0f)
        {
            offset = 0f;
        }
        var set_up = offset * 143f;
        m_objSelectUnit.transform.SetPosY(m_objSelectUnit.transform.GetPosY() + set_up);
        m_Trash.transform.SetPosY(m_Trash.transform.GetPosY() + set_up);

    }

    /// <summary>
    /// アルカナ装備ユニットをとりあえずセット.
    /// </summary>
    public void TmpArceSet(bool is_arce_icon_update, bool is_label_update)
    {
        // Writes the three temp arrays into the data, then re-clones them so they become fresh
        // copies of what the data now holds. The two flags choose whether panel icons and labels
        // are refreshed.
        GuildDataManager.UpdateSettingArceUnitIds(GuildDataManager.eCorpsType.Hp, m_lTmpSetHpArceUsrUnitId);
        GuildDataManager.UpdateSettingArceUnitIds(GuildDataManager.eCorpsType.Atk, m_lTmpSetAtkArceUsrUnitId);
        GuildDataManager.UpdateSettingArceUnitIds(GuildDataManager.eCorpsType.Def, m_lTmpSetDefArceUsrUnitId);
        TmpArceCloneSet();

        if (is_arce_icon_update)
        {
            for (int i = 0; i < m_UnitPlacements.Length; i++)
            {
                m_UnitPlacements[i].AllUpdateArceIcon();
            }
        }

        if (is_label_update)
        {
            UpdateLabel();
        }
    }

    /// <summary>
    /// アルカナ装備ユニットをクローンセット.
    /// </summary>
    private void TmpArceCloneSet()
    {
        // Clone makes new arrays, so tap edits to the data in Arce mode do not reach these copies
        // until the next clone.
        m_lTmpSetHpArceUsrUnitId = GuildDataManager.GetGuildCorpsData().m_lSetHpArceUnitIds.Clone() as int[];
        m_lTmpSetAtkArceUsrUnitId = GuildDataManager.GetGuildCorpsData().m_lSetAtkArceUnitIds.Clone() as int[];
        m_lTmpSetDefArceUsrUnitId = GuildDataManager.GetGuildCorpsData().m_lSetDefArceUnitIds.Clone() as int[];
    }

    /// <summary>
    /// 待機位置にあるバッジを取得.
    /// </summary>
    /// <returns></returns>
    private IconBadge ChangeBadge()
    {
        // 吹き出し
        for (int i = 0; i < m_iconBadges.Length; ++i)
        {
            // A badge counts as free while its parent is m_rootIconBadge. Null is returned when
            // every badge is attached to a unit.
            if (m_iconBadges[i].transform.parent.gameObject == m_rootIconBadge)
            {
                return m_iconBadges[i];
            }
        }
        return null;
    }

    /// <summary>アルカナ付与バッジの表示切替.</summary>
    /// <param name="active"></param>
    public void AllBadgeIconActive(bool active)
    {
        if (active)
        {
            // Badge i pairs with entry i of the arcana setting list and is attached to that unit's
            // icon, numbered plus one. SearchUserUnitCorps writes the corps into searchUnitIndex
            // and the slot into searchUnitType. An entry not found keeps -1 and gets no badge.
            var settingList = GuildDataManager.GetGuildCorpsData().GetSettingArceUnitList();
            for (int i = 0; i < settingList.Count; ++i)
            {
                if (settingList[i] != null)
                {
                    var searchUnitIndex = -1;
                    var searchUnitType = -1;

                    GuildDataManager.SearchUserUnitCorps(ref searchUnitIndex, ref searchUnitType, settingList[i].UserUnitId);
                    if (searchUnitIndex != -1 && searchUnitType != -1)
                    {
                        var changNum = GuildDataManager.GetGuildCorpsData().GetSettingArceUnitNum((GuildDataManager.eCorpsType)searchUnitIndex, settingList[i].UserUnitId);

                        m_iconBadges[i].AttachParent(m_UnitPlacements[searchUnitIndex].GetIcon(searchUnitType).transform, false);
                        m_iconBadges[i].SetDispEnable(true);
                        m_iconBadges[i].SetValue((int)(changNum + 1));
                    }
                }
            }
        }
        else
        {
            // Hiding returns every badge to the waiting root, so all are free again for
            // ChangeBadge.
            for (int i = 0; i < m_iconBadges.Length; ++i)
            {
                m_iconBadges[i].SetDispEnable(active);
                m_iconBadges[i].AttachParent(m_rootIconBadge.transform, false);
            }
        }
    }

    private void FooterTransitionDelegate(System.Action<bool> callback)
    {
        // When transfer data holds an application layer aimed at guild chat or at state 0, the
        // save runs with isHeader false. Otherwise it runs with the header reopened on success.
        ApplicationLayerObject appLayer = null;
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("PrincessCommentAppLayer"))
            appLayer = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PrincessCommentAppLayer", true) as ApplicationLayerObject;
        if (appLayer != null)
        {
            if (appLayer.ScreenState == SceneManager.eScreenState.GuildMenuChat || appLayer.ScreenState == 0)
                OnTransitionProc(callback, false);
            else
                OnTransitionProc(callback);
        }
        else
            OnTransitionProc(callback);
    }

    #endregion

    #region -ボタンイベント
    public void OnClickReturn()
    {
        SceneManager.eScreenState scene;
        // Players without a guild (ID 0 or less) return to the information office; others return
        // to the guild menu.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildId() <= 0)
        {
            scene = SceneManager.eScreenState.GuildMenuGuildInformationOffice;
        }
        else
        {
            scene = SceneManager.eScreenState.GuildMenu;
        }

        OnTransitions(scene, true);
    }

    public void OnFeaturedOrganization()
    {
        OokamiSoundManager.PlaySeOk();
        // The chosen button index is cast directly to eCorpsType, so the buttons must stay in the
        // order Hp, Atk, Def.
        m_PopupCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(TextGetter.Get("PopupTitle_AutoEdit"), TextGetter.Get("Guild_CorpsOrganization_PolicySelect"), new[]{
            TextGetter.Get("GuildCorps_AutoEditHp"),
            TextGetter.Get("GuildCorps_AutoEditAtk"),
            TextGetter.Get("GuildCorps_AutoEditDef")
            },
            (int idx, string result) =>
            {
                StartCoroutine(CalcFeaturedOrganization((GuildDataManager.eCorpsType)idx));
                return true;
            }
        );

        // At tutorial step 08, the tutorial markers move onto the popup buttons once the popup
        // finishes animating.
        if (m_TutorialIndex == (int)eTutorialIndex.GuildCorpsTutorial08)
        {
            StartCoroutine(TutorialPopupTargetSet());
        }
    }

    public void OnClickSort()
    {
        OokamiSoundManager.PlaySeOk();

        // The sort dialog preselects the stored corps sort and sends its result to
        // SortSelectCallback. Its popup code is kept so FilterDialogDelegate can close it later.
        BaseDialog.stDialogEntity stEntityData = new BaseDialog.stDialogEntity();
        stEntityData.title = TextGetter.Get("Guild_Corps_SortBtn");
        stEntityData.message = string.Empty;
        stEntityData.btnFunc = SortSelectCallback;
        stEntityData.exParam = GuildDataManager.GetCorpsSortNo();
        m_sortPopupCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.SortUnit, stEntityData);
    }

    public void OnClickMultSelect()
    {
        OokamiSoundManager.PlaySeOk();

        // Edits are saved first. Multi-select then opens for the centred corps with the
        // plural-select title.
        OnTransitionProc((result) => {
            if (result)
            {
                string title = TextGetter.Get("Unit_Party_Btn_Label_PluralSelect");
                GuildMenuCorpsMultiUnitSelect.SetTransferData(new GuildMenuCorpsMultiUnitSelect.TransferData(m_nSelectCorpsType, title));
                ScreenTransitions(SceneManager.eScreenState.GuildMenuCorpsMultiUnitSelect);
            }
        });
    }

    public void OnClickNext()
    {
        OokamiSoundManager.PlaySeTap();
    }

    public void OnClickPrev()
    {
        OokamiSoundManager.PlaySeTap();
    }

    public void OnClickArcanaSet()
    {
        OokamiSoundManager.PlaySeOk();

        // Opens the arcana list through OnTransitions, so edits are saved first.
        OnTransitions(SceneManager.eScreenState.GuildMenuArcanaList);
    }

    public void OnClickArce()
    {
        // Taps are ignored while a flip tween is still running.
        if (m_twRotation != null && m_twRotation.enabled) return;

        OokamiSoundManager.PlaySeTap();

        // Leaving Arce mode here is the cancel path. TmpArceSet writes back the temp arrays, which
        // hold the state from before the tap edits, and refreshes the panel icons.
        if (m_eMode == eMode.Normal)
        {
            m_eMode = eMode.Arce;
        }
        else
        {
            m_eMode = eMode.Normal;
            TmpArceSet(true, false);
        }

        ArceBtnChange();
        UpdateLabel();

        AllSetDragEnabled(m_eMode != eMode.Arce ? true : false);

        TweenRotationSet();
    }

    public void OnClickArceOk()
    {
        OokamiSoundManager.PlaySeOk();

        // Confirm path: the data edited by taps is kept, passed through ArrayPack and re-cloned,
        // so the temp arrays now hold the confirmed state.
        GuildDataManager.GetGuildCorpsData().ArrayPack();

        TmpArceCloneSet();

        m_eMode = eMode.Normal;
        ArceBtnChange();
        UpdateLabel();

        AllSetDragEnabled(m_eMode != eMode.Arce ? true : false);

        TweenRotationSet();
    }

    public void OnClickArceClear()
    {
        OokamiSoundManager.PlaySeCancel();

        // One zero array sized GetSetArceMax is cloned separately for each corps, so the three do
        // not share an array. The temp arrays are untouched, so cancelling still restores the
        // earlier assignments.
        int[] tmpUserUnitIdArray = new int[GuildDataManager.GetSetArceMax()];
        for (int i = 0; i < tmpUserUnitIdArray.Length; ++i)
        {
            tmpUserUnitIdArray[i] = 0;
        }

        GuildDataManager.UpdateSettingArceUnitIds(GuildDataManager.eCorpsType.Hp, tmpUserUnitIdArray.Clone() as int[]);
        GuildDataManager.UpdateSettingArceUnitIds(GuildDataManager.eCorpsType.Atk, tmpUserUnitIdArray.Clone() as int[]);
        GuildDataManager.UpdateSettingArceUnitIds(GuildDataManager.eCorpsType.Def, tmpUserUnitIdArray.Clone() as int[]);

        for (int i = 0; i < m_UnitPlacements.Length; i++)
        {
            m_UnitPlacements[i].AllUpdateArceIcon();
        }

        AllBadgeIconActive(false);
        UpdateLabel();
    }

    public void OnClickTitleRightButton()
    {
        OokamiSoundManager.PlaySeOk();

        // Opens the preset screen through OnTransitions, so edits are saved first.
        OnTransitions(SceneManager.eScreenState.GuildMenuCorpsPreset);
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_CorpsOrganization_Title");
    }

    public override string GetTitleBarRightButtonText()
    {
        return TextGetter.Get("Guild_Menu_Corps_Organization_Title_Right");
    }


    #region -tutorial

    /// <summary>チュートリアルステップ</summary>
    /// <param name="skip"></param>
    private void TutorialStepApi(bool skip = false)
    {
        // Marks the guild tutorial category as saved locally and reports the step to the server.
        // skip tells whether the player skipped.
        SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial((uint)TutorialManager.eTutorialCategory.GUILD_NOPART_ON_FOUNDED);
        NetworkAPI_TutorialActionStep api = new NetworkAPI_TutorialActionStep();
        api.Run((int)TutorialManager.eTutorialStatus.GUILD_NOPART_ON_FOUNDED, skip);
    }

    public void OnClickTutorialCorpsDrag()
    {
        // Tutorial buttons do nothing until m_isTap is set again by a step or a zoom completion.
        if (!m_isTap)
            return;

        m_isNextTutorial = true;
        CallbackNextTutorial();
    }

    public void OnClickTutorialFeatured()
    {
        if (!m_isTap)
            return;

        OnFeaturedOrganization();
    }

    public void OnClickTutorial()
    {
        if (!m_isTap)
            return;

        CallbackNextTutorial();
    }

    public void OnClickTutorialStart()
    {
        // Yes at step 00 reports the step and advances to step 01.
        TutorialStepApi();
        m_isNextTutorial = true;
        CallbackNextTutorial();
    }

    public void OnClickTutorialSkip()
    {
        // Skip runs auto-arrange for Atk, whose result popup is suppressed at step 00. It then
        // reports the skip and hides the overlay.
        StartCoroutine(CalcFeaturedOrganization(GuildDataManager.eCorpsType.Atk));
        TutorialStepApi(true);
        m_objTutorialSelectField.SetActive(false);
        m_objTutorial.SetActive(false);
    }

    private IEnumerator TutorialPopupTargetSet()
    {
        // Waits for the dialog's opening animation so the button positions are final before the
        // markers copy them. The close button gets a blocking collider.
        var popup = SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(m_PopupCode) as ButtonListDialog;

        while (!popup.AnimationFinish)
        {
            yield return null;
        }

        var list_items = popup.GetBtnItems();

        m_objTutorialField.SetActive(false);

        m_objTutorialPopupCollider.SetActive(true);

        m_objTutorialPopupCollider.transform.SetWorldPos(popup.GetBtnClose().transform.GetWorldPos());

        m_objTutorialTurgets[(int)eTutorialTarget.Recommend].SetActive(false);

        m_objTutorialTurgets[(int)eTutorialTarget.RecommendPopupHp].transform.SetWorldPos(list_items[0].transform.GetWorldPos());
        m_objTutorialTurgets[(int)eTutorialTarget.RecommendPopupHp].SetActive(true);

        m_objTutorialTurgets[(int)eTutorialTarget.RecommendPopupAtk].transform.SetWorldPos(list_items[1].transform.GetWorldPos());
        m_objTutorialTurgets[(int)eTutorialTarget.RecommendPopupAtk].SetActive(true);

        m_objTutorialTurgets[(int)eTutorialTarget.RecommendPopupDef].transform.SetWorldPos(list_items[2].transform.GetWorldPos());
        m_objTutorialTurgets[(int)eTutorialTarget.RecommendPopupDef].SetActive(true);
    }

    /// <summary>チュートリアル（ギルド隊編成タブ）</summary>
    private void CallbackNextTutorial()
    {
        // Each call increments the step before the switch. The message key is built by formatting
        // the step as two digits, e.g. step 3 gives "03".
        if (!m_isNextTutorial)
            return;

        string tutorialMessageFormat = TextGetter.Get("Format_TutorialGuildCorps_Message");
        m_TutorialIndex++;
        switch (m_TutorialIndex)
        {
            case (int)eTutorialIndex.GuildCorpsTutorial00:
                // Step 00 shows the Yes/Skip prompt and clears m_isNextTutorial, so only those two
                // buttons continue.
                m_objTutorialSelectField.transform.SetPosY(-320f);
                OokamiUtil.SetLabelTutorial(m_lblSelectTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_objTutorialSelectField.SetActive(true);

                m_lblTutorialBtnYes.text = TextGetter.Get("Yes");
                m_lblTutorialBtnNo.text = TextGetter.Get("Skip");
                m_isNextTutorial = false;
                m_isTap = false;
                Util.ZoomIn(m_objTutorialSelectFieldSprite, gameObject);
                break;
            // Step 01 shows the message panel and aligns the three corps-point markers to their
            // objects by world Y.
            case (int)eTutorialIndex.GuildCorpsTutorial01:
                m_objTutorialSelectField.SetActive(false);
                m_objTutorialField.transform.SetPosY(-550f);
                OokamiUtil.SetLabelTutorial(m_lblTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_objTutorialField.SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.CorpsPointHp].SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.CorpsPointAtk].SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.CorpsPointDef].SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.CorpsPointHp].transform.SetWorldPosY(m_objTutorialObjects[(int)eTutorialTarget.CorpsPointHp] .transform.GetWorldPosY());
                m_objTutorialTurgets[(int)eTutorialTarget.CorpsPointAtk].transform.SetWorldPosY(m_objTutorialObjects[(int)eTutorialTarget.CorpsPointAtk] .transform.GetWorldPosY());
                m_objTutorialTurgets[(int)eTutorialTarget.CorpsPointDef].transform.SetWorldPosY(m_objTutorialObjects[(int)eTutorialTarget.CorpsPointDef] .transform.GetWorldPosY());
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, gameObject);
                break;
            case (int)eTutorialIndex.GuildCorpsTutorial02:
                OokamiUtil.SetLabelTutorial(m_lblTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_objTutorialTurgets[(int)eTutorialTarget.CorpsPointHp].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.CorpsPointAtk].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.CorpsPointDef].SetActive(false);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, gameObject);
                break;
            case (int)eTutorialIndex.GuildCorpsTutorial03:
                m_objTutorialField.transform.SetPosY(-320f);
                OokamiUtil.SetLabelTutorial(m_lblTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_objTutorialTurgets[(int)eTutorialTarget.Grade].transform.SetWorldPos(m_objTutorialObjects[(int)eTutorialTarget.Grade].transform.GetWorldPos());
                m_objTutorialTurgets[(int)eTutorialTarget.Grade].SetActive(true);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, gameObject);
                break;
            case (int)eTutorialIndex.GuildCorpsTutorial04:
                m_objTutorialField.transform.SetPosY(-320f);
                OokamiUtil.SetLabelTutorial(m_lblTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_objTutorialTurgets[(int)eTutorialTarget.Type].transform.SetWorldPos(m_objTutorialObjects[(int)eTutorialTarget.Type].transform.GetWorldPos());
                m_objTutorialTurgets[(int)eTutorialTarget.Grade].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.Type].SetActive(true);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, gameObject);
                break;
            // Step 05 keeps m_isNextTutorial set and waits for a drop. OnDrop advances it, and
            // detail taps are blocked meanwhile.
            case (int)eTutorialIndex.GuildCorpsTutorial05:
                m_objTutorialField.transform.SetPosY(0f);
                OokamiUtil.SetLabelTutorial(m_lblTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_objTutorialTurgets[(int)eTutorialTarget.Type].SetActive(false);
                Util.HeightZoomIn(m_objTutorialFieldSprite, gameObject);
                break;
            case (int)eTutorialIndex.GuildCorpsTutorial06:
                m_objTutorialField.SetActive(false);
                // Step 06 places the drag marker at the first icon of the centred corps and allows
                // taps immediately.
                m_objTutorialTurgets[(int)eTutorialTarget.Drag].transform.SetWorldPosY(m_UnitPlacements[m_nSelectCorpsType].GetIcon(0).transform.GetWorldPosY());
                m_objTutorialTurgets[(int)eTutorialTarget.Drag2].transform.SetWorldPosY(m_objTutorialObjects[(int)eTutorialTarget.Drag].transform.GetWorldPosY());
                m_isTap = true;
                m_objTutorialTurgets[(int)eTutorialTarget.Drag].SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.Drag2].SetActive(true);
                break;
            // Step 07 swaps the blocking colliders and calls itself again, going straight on to
            // step 08.
            case (int)eTutorialIndex.GuildCorpsTutorial07:
                m_objTutorialField.SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.Drag].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.Drag2].SetActive(false);
                m_objTutorialCollider.SetActive(true);
                m_objTutorialUnitDragCollider.SetActive(false);
                CallbackNextTutorial();
                break;
            // Step 08 points at the auto-arrange button and clears m_isNextTutorial.
            // CalcFeaturedOrganization advances the tutorial after the player picks a policy.
            case (int)eTutorialIndex.GuildCorpsTutorial08:
                m_objTutorialField.transform.SetPosY(-320f);
                OokamiUtil.SetLabelTutorial(m_lblTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_objTutorialTurgets[(int)eTutorialTarget.Recommend].transform.SetWorldPos(m_objTutorialObjects[(int)eTutorialTarget.Recommend].transform.GetWorldPos());
                m_objTutorialTurgets[(int)eTutorialTarget.Recommend].SetActive(true);
                m_objCorpsCollider.SetActive(false);
                m_isNextTutorial = false;
                m_objTutorialTurgets[(int)eTutorialTarget.Drag3].SetActive(false);
                m_isTap = false;
                Util.ZoomIn(m_objTutorialFieldSprite, gameObject);
                break;

            case (int)eTutorialIndex.GuildCorpsTutorial09:
                m_objTutorialPopupCollider.SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.RecommendPopupHp].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.RecommendPopupAtk].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.RecommendPopupDef].SetActive(false);
                OokamiUtil.SetLabelTutorial(m_lblTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_objTutorialField.SetActive(true);
                // The marker first takes the title bar's world Y. Its local Y is then shifted by
                // the difference between the menu root's and the title bar's local Y.
                m_objTutorialTurgets[(int)eTutorialTarget.ArcanaSet].transform.SetWorldPosY(GetRootTitleBar().transform.GetWorldPosY());
                m_objTutorialTurgets[(int)eTutorialTarget.ArcanaSet].transform.SetPosY(m_objTutorialTurgets[(int)eTutorialTarget.ArcanaSet].transform.GetPosY()
                + GetRootMenuObj().transform.GetPosY() - GetRootTitleBar().transform.GetPosY());
                m_objTutorialTurgets[(int)eTutorialTarget.ArcanaSet].SetActive(true);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, gameObject);
                break;
            case (int)eTutorialIndex.GuildCorpsTutorial10:
                OokamiUtil.SetLabelTutorial(m_lblTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_objTutorialTurgets[(int)eTutorialTarget.ArcanaSet].SetActive(false);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, gameObject);
                break;
            case (int)eTutorialIndex.GuildCorpsTutorial11:
            case (int)eTutorialIndex.GuildCorpsTutorial12:
                OokamiUtil.SetLabelTutorial(m_lblTutorialMessage, TextGetter.Get(string.Format(tutorialMessageFormat, m_TutorialIndex.ToString("00"))), UtilColor.BrownFont);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, gameObject);
                break;
            case (int)eTutorialIndex.GuildCorpsTutorial13:
                m_objTutorialField.SetActive(false);
                m_objTutorial.SetActive(false);
                // Step 13 closes the overlay and passes the step to the next screen as
                // "Tutorial_Index". It then leaves the same way the return button does.
                SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Tutorial_Index", m_TutorialIndex);
                if (GuildDataManager.GetGuildId() <= 0)
                {
                    OnTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice, true);
                }
                else
                {
                    OnTransitions(SceneManager.eScreenState.GuildMenu, true);
                }
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, gameObject);
                break;
            // Any index past the handled steps simply hides the overlay.
            default:
                m_objTutorial.SetActive(false);
                break;
        }

        // When no zoom animation will run (sprite missing, inactive or without a UISprite), taps
        // are allowed at once, since no completion handler would set m_isTap.
        if (m_objTutorialFieldSprite == null || !m_objTutorialFieldSprite.activeSelf || m_objTutorialFieldSprite.GetComponent<UISprite>() == null)
        {
            m_isTap = true;
        }
    }

    /// <summary>
    /// Called when the zoom animations finish; it re-enables tutorial taps.
    /// </summary>
    private void ZoomInComplete()
    {
        m_isTap = true;
    }

    private void HeightZoomInComplete()
    {
        m_isTap = true;
    }

    #endregion

    #region -コストUP

    /// <summary>コストUP(Hp)</summary>
    public void OnClickCostUpHp()
    {
        OnClickCostUp(GuildDataManager.eCorpsType.Hp);
    }
    /// <summary>コストUP(Atk)</summary>
    public void OnClickCostUpAtk()
    {
        OnClickCostUp(GuildDataManager.eCorpsType.Atk);
    }

    /// <summary>コストUP(Def)</summary>
    public void OnClickCostUpDef()
    {
        OnClickCostUp(GuildDataManager.eCorpsType.Def);
    }

    /// <summary>
    /// Picks the cost-boost crystal for the corps, builds the confirm and not-owned messages from
    /// the item's master name, and keeps the title and corps name in fields for the success popup.
    /// </summary>
    private void OnClickCostUp(GuildDataManager.eCorpsType eCorpsType)
    {
        OokamiSoundManager.PlaySeOk();

        m_boostDialogTitle = TextGetter.Get("Boost_Title_CostUP");
        m_corpsStateName = GuildDataManager.GetCorpNameText(eCorpsType);

        MasterItem.MasterItemData ItemMstData = null;

        int itemId = 0;

        switch (eCorpsType)
        {
            case GuildDataManager.eCorpsType.Hp:
                ItemMstData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(ITEM_RIFE_CRYSTAL_MSTID.ToString());
                itemId = ITEM_RIFE_CRYSTAL_MSTID;
                break;
            case GuildDataManager.eCorpsType.Atk:
                ItemMstData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(ITEM_ATTACK_CRYSTAL_MSTID.ToString());
                itemId = ITEM_ATTACK_CRYSTAL_MSTID;
                break;
            case GuildDataManager.eCorpsType.Def:
                ItemMstData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(ITEM_SHIELD_CRYSTAL_MSTID.ToString());
                itemId = ITEM_SHIELD_CRYSTAL_MSTID;
                break;
        }

        string message1 = string.Format(TextGetter.Get("Boost_CostUP_PopupMessage1"), ItemMstData.name, m_corpsStateName);
        string message2 = string.Format(TextGetter.Get("Boost_CostUP_PopupMessage2"), ItemMstData.name);

        // With at least one crystal owned, confirming sends the item-use request with scene code
        // ITEM_BOOST_GUILDCORPS. Otherwise a popup names the missing item.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(itemId) > 0)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(m_boostDialogTitle, message1, () =>
            {
                SendItemUseAPI(ItemMstData.mst_id, ITEM_BOOST_GUILDCORPS);
                return true;
            });
        }
        else
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(m_boostDialogTitle, message2);
        }
    }

    #endregion

    #region -部隊ユニットスクロール

    /// <summary>部隊ユニットスクロール移動(Hp)</summary>
    public void OnClickRightHp()
    {
        OnClickUnitListScroll(GuildDataManager.eCorpsType.Hp, true);
    }
    /// <summary>部隊ユニットスクロール移動(Atk)</summary>
    public void OnClickRightAtk()
    {
        OnClickUnitListScroll(GuildDataManager.eCorpsType.Atk, true);
    }

    /// <summary>部隊ユニットスクロール移動(Def)</summary>
    public void OnClickRightDef()
    {
        OnClickUnitListScroll(GuildDataManager.eCorpsType.Def, true);
    }
    /// <summary>部隊ユニットスクロール移動(Hp)</summary>
    public void OnClickLeftHp()
    {
        OnClickUnitListScroll(GuildDataManager.eCorpsType.Hp, false);
    }
    /// <summary>部隊ユニットスクロール移動(Atk)</summary>
    public void OnClickLeftAtk()
    {
        OnClickUnitListScroll(GuildDataManager.eCorpsType.Atk, false);
    }

    /// <summary>部隊ユニットスクロール移動(Def)</summary>
    public void OnClickLeftDef()
    {
        OnClickUnitListScroll(GuildDataManager.eCorpsType.Def, false);
    }

    private void OnClickUnitListScroll(GuildDataManager.eCorpsType type, bool isRightScroll)
    {
        OokamiSoundManager.PlaySeTap();

        // Scrolls that corps' strip in the chosen direction, passing CONST_LISTITEM_MIN_NUM.
        m_UnitPlacements[(int)type].UnitListScroll(isRightScroll, CONST_LISTITEM_MIN_NUM);
    }
    #endregion

    #endregion

    /// <summary>優勝編成用のユニット情報</summary>
    private class StrengthParam
    {
        /// <summary>
        /// Wraps one unit, so the greedy fill can sort array copies and still remove the chosen
        /// entry from the candidate list by reference.
        /// </summary>
        public StrengthParam(UserUnitListData unit_data)
        {
            m_UserUnitListData = unit_data;
        }
        public UserUnitListData m_UserUnitListData { get; set; }
    }

    /// <summary>アイテム使用通信を行います</summary>
    /// <param name="mst_item_id">mst_item_id</param>
    /// <param name="sceneCode">使用した記録をつける為の場面</param>
    private void SendItemUseAPI(int mst_item_id, int sceneCode = 0)
    {
        // The request carries the user ID, the item master ID as a string and the use-scene code.
        NetworkAPI_UseItem api = new NetworkAPI_UseItem();
        Hashtable setParam = new Hashtable();

        setParam["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        setParam["mst_item_id"] = mst_item_id.ToString();
        setParam["use_scene_cd"] = sceneCode;

        // SuccessItemUse handles the response; FailedItemUse is passed for failures.
        api.Run(setParam, false, SuccessItemUse, FailedItemUse);
    }

    private void SuccessItemUse(NetworkAPI_Base api)
    {
        var resData = api.responce;
        Dictionary<string, System.Object> result = resData.GetResult();
        // Without "use_item" the response is ignored and no popup appears. With "user_data", the
        // three corps max costs are copied into the player data and labels refreshed, so the
        // raised cost shows at once.
        if (result.ContainsKey("use_item"))
        {
            int item_code;
            var use_data = result["use_item"] as Dictionary<string, System.Object>;
            item_code = DataGetter.GetDictDataIntZ(use_data, "item_cd");

            if (result.ContainsKey("user_data"))
            {
                var user_data = result["user_data"] as Dictionary<string, System.Object>;

                int chorpsHpMaxCost = DataGetter.GetDictDataIntZ(user_data, "corps_hp_max_cost");
                int chorpsAtkMaxCost = DataGetter.GetDictDataIntZ(user_data, "corps_atk_max_cost");
                int chorpsDefMaxCost = DataGetter.GetDictDataIntZ(user_data, "corps_def_max_cost");

                SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CorpsMaxCostHp = chorpsHpMaxCost;
                SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CorpsMaxCostAtk = chorpsAtkMaxCost;
                SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CorpsMaxCostDef = chorpsDefMaxCost;

                UpdateLabel();
            }
        }
        else
        {
            return;
        }

        // The success popup names the corps stored by OnClickCostUp.
        string message3 = string.Format(TextGetter.Get("Boost_CostUP_PopupMessage3"), m_corpsStateName);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(m_boostDialogTitle, message3);

    }

    private void FailedItemUse(NetworkAPI_Base api)
    {
    }
}
