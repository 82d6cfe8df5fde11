/*
 * Runs scene and screen changes for the whole app from one object that survives level loads.
 * Screen numbers carry their scene in the thousands digits, so 2709 belongs to scene 2 (MainMenu).
 * ScreenTransitions first waits for quest data and master data. It then either asks the current
 * BaseScene to change page, or refreshes server data and starts a level load that is held back
 * until the fade-out finishes. The new scene later registers itself through SetCurrentScene, which
 * hands it the pending screen number. A string-keyed store carries data across loads, and
 * OnLevelWasLoaded frees resources for each level.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reached through Instance from the base class. Most members dereference m_CurrentScene without a
/// null check, so they need a scene registered through SetCurrentScene first.
/// </summary>
public class SceneManager : SingletonMonoBehaviour<SceneManager>
{
    /************************************************************************/
    #region variable & enum & const
    /************************************************************************/
    private const int m_FrameRate = 60;           ///< フレームレート
    private const int m_QuestFrameRate = 30;       ///< クエストシーン用フレームレート
    /// <summary>
    /// Assigned in SetCurrentScene. Page changes, clipping and effect-base queries all delegate to
    /// this object.
    /// </summary>
    public BaseScene m_CurrentScene = null;         ///< 現在の画面
    /// <summary>
    /// Written by ChangeScene and read by SetCurrentScene once the loaded scene registers. It is
    /// reset to 0 after use, so a registration that follows no transition receives screen 0.
    /// </summary>
    private int m_NewScreenNo = 0;                  ///< 遷移中代入用の変数
    /// <summary>
    /// Non-null only while an async load made in ChangeScene waits for activation. Update clears it
    /// once activation is allowed, so that block runs once per load.
    /// </summary>
    private AsyncOperation m_LoadScene = null;      ///< 遷移中用
    /// <summary>
    /// True from the start of a fade-out in ChangeScenePreAction until ScreenFadeOutComplete. Both
    /// Update's scene activation and OnSoundResourceLoad wait on it.
    /// </summary>
    private bool m_isFadeProcessing = false;        ///< フェード処理中か
    /// <summary>
    /// Holds the handle of the started coroutine so the transition coroutine can yield on it and
    /// resume only when it ends.
    /// </summary>
    private Coroutine m_masterCheckCoroutine = null;///< マスタチェック用
    private Coroutine m_questCheckCoroutine = null; ///< quest情報チェック用

    /**
    *  @brief 遷移前のシーン情報がどこか
    *  @return 該当シーン番号
    */
    public int m_OldScreenNo
    {
        // Start sets this to 0. It is otherwise written only just before a page change or scene
        // load, so it holds the screen that was left.
        get;
        private set;
    }
    /// <summary>
    /// SetTransferData overwrites an existing key instead of adding a duplicate. GetTransferData
    /// removes the entry by default, so a value is normally read once. Entries outlive level loads
    /// because this object does, but OnLevelWasLoaded clears all of them except the download
    /// callback on the Title and Download levels.
    /// </summary>
    private Dictionary<string, object> m_Temporary = new Dictionary<string, object>();  // 遷移先へ引き継ぐ情報（遷移先で参照しない場合は引き継がれない）

    /// <summary>シーン状態</summary> ※シーン番号は3桁+画面ID2桁（↓で対応しているのでそこを使って判別している）
    public enum eSceneState
    {
        /// <summary>
        /// Each value is what (screen / 1000) % 100 yields for that scene's screens, e.g. 12001
        /// gives 12 (RaidBattle). Dialog screens in the 99000 range give 99, which ChangeScene has
        /// no case for.
        /// </summary>
        None = 0,		// 不定
        Title = 1,		// タイトル
        MainMenu = 2,	// メインメニュー
        Quest = 3,		// クエスト
        Garden = 4,		// ギルド
        GuildBattle = 5,	// ギルドバトル
        CreateAccount = 6,	// アカウント作成
        DataDownload = 7,	// データダウンロード
        Story = 8,	//ストーリーパート
        DebugStory = 9,	//debug用ストーリーパート
        TutorialQuest = 10,	//チュートリアル用クエスト
        DebugUnit = 11,	//debug用ユニットシーン
        RaidBattle = 12,	// レイドバトル
        SingleBattle = 13,  // シングルバトル
    }
    /// <summary>シーン画面</summary>
    public enum eScreenState
    {
        /// <summary>
        /// Screens below 1000 give scene 0. Inside MainMenu (2000s), the hundreds digit groups
        /// sections: every 27xx screen counts as a quest page in ScreenTransitionsCoroutine through
        /// (screen / 100) % 1000 == 27.
        /// </summary>
        None = 0,							// 不定
        DebugMenu = 1,        // DebugMenu
        AppDriver = 2,        // AppDriverバナー広告
        LobiApp = 3,             // Lobi動画広告
        TitleMainMenu = 1000,	// タイトルのメインメニュー
        MainMenuHeaderMenu = 2000,			// ヘッダー
        MainMenuFooterMenu = 2100,			// フッター
        MyPageMenu = 2200,			// マイページ
        MyPagePresentMenu = 2201,            // プレゼント
        MyPageBiginerMissionMenu = 2202,     // 初心者ミッション
        FollowUserListMenu = 2203,           // 旅団フレンドリスト
        UserProfileMenu = 2204,           // 旅団フレンドプロフィール
        WebViewMenu = 2205,           // WebView
        WebFullScreen = 2206,         // ブラウザ全画面
        MyPageWantedScreenMenu = 2207,        // WANTED情報画面
        WebViewmenuMini = 2208, //WebViewメニューのミニバージョン
        MyPageMissionMenu = 2209, // ミッション画面（マイページのメニュー）
        UnitMenu = 2300,			// ユニット
        UnitPowerUpMenu = 2301,              // レベルアップ
        UnitGradeUpMenu = 2302,              // きせかえ
        UnitPartyMenu = 2303,              // パーティ
        UnitListMenu = 2304,              // 一覧
        UnitDetailMenu = 2305,              // ユニット詳細
        UnitTradeInMenu = 2306,              // トレードイン
        UnitSelectBasePowerUpMenu = 2307,        // 強化ユニット選択
        UnitPreResultPowerUpMenu = 2308,        // 強化完了画面
        UnitSelectBaseGradeUpMenu = 2309,        // 着せ替え素体選択
        UnitPreResultGradeUpMenu = 2310,        // 着せ替え完了画面
        UnitEffectPowerUpMenu = 2311,        // 演出画面
        UnitEffectGradeUpMenu = 2312,        // 演出画面
        UnitPartyWallMenu = 2313,           // パーティ_城壁
        UnitPartyBulletMenu = 2314,           // パーティ_バレット
        UnitSelectMultiPowerUpMenu = 2315,            //強化ユニット複数選択
        UnitExpandUnitMenu = 2316,            // パーティ拡張の際のユニット選択
        UnitSelectMultiGradeUpMenu = 2317,            //きせかえ素体複数選択
        UnitFoodListMenu = 2318,            //撤退補給ユニット一覧
        UnitFoodTradeInMenu = 2319,            //撤退補給ユニットトレードイン
        UnitFoodDetailMenu = 2320,           //撤退補給ユニット詳細
        UnitSelectMultiMenu = 2321,           //強化・着せ替え一緒に選択ユニット選択
        UnitPartyEditMenu = 2322,           //パーティの配置を選択
        UnitSelectWallUnitMenu = 2323,           //城壁のターン制御用のユニット
        UnitCoreEquipSelectUnit = 2324,           //コア装備編集ユニット選択画面
        UnitCoreEquipSelectCore = 2325,           //コア装備編集コア選択画面
        DebugUnitMenu = 2326,           //ユニットデバッグ画面

        GachaMenu = 2400,			// ガチャ
        GachaResultMenu = 2401,              // ガチャ結果表示
        GachaResultDetailMenu = 2402,        // ガチャ結果ユニット詳細
        GachaMenu2 = 2403,          // ガチャ選択メニュー

        ShopMainMenu = 2500,			// ショップ
        ShopMoonMenu = 2501,        // ムーンショップ
        ShopItemMenu = 2502,        // アイテムショップ
        ShopCoinMenu = 2503,         // コインショップ
        ShopEventMenu = 2504,       // イベントショップ

        OtherMenu = 2600,           // その他
        OtherProfileMenu = 2601,             // プロフィール_編集画面
        OtherProfileEditGradeMenu = 2602,      // プロフィール_ランク変更ダイアログ
        OtherItemMenu = 2603,             // アイテム
        OtherUnitBookMenu = 2604,             // ユニット図鑑
        OtherInputCodeMenu = 2605,             // 引継ぎ用入力
        OtherSettingMenu = 2606,             // 設定
        OtherIssuanceCodeMenu = 2607,            // 引継ぎ用コード発行
        OtherIssuanceCodeCompleteMenu = 2608,     // 引継ぎ用コード発行後完了
        OtherUserSearchMenu = 2609,        // リア友ページ　ユーザー検索
        OtherUserSearchResultMenu = 2610,        // リア友ページ　ユーザー検索結果
        OtherThumbnailSetting = 2611,
        OtherEtcMenu = 2612,        // その他
        FriendListMenu = 2613, // プレイヤーリスト
        SingleBattlePartnerSelectMenu = 2614, // シングルバトル パートナー選択
        SingleBattlePresetSelectMenu = 2615, // シングルバトル プリセット選択

        // クエスト
        QuestWorldMenu = 2700,		//クエスト選択
        QuestAreaMenu = 2701,		//エリア選択
        QuestListMenu = 2702,		//クエスト一覧
        QuestRankingMenu = 2705,		//ランキング
        QuestResultScoreMenu = 2706,		//クエストクリア結果
        QuestResultRewardMenu = 2707,		//クエストクリア結果報酬
        QuestResultStarCompleteMenu = 2708,		//スター報酬達成結果
        QuestPrepareMenu = 2709,		//出撃準備
        QuestResultUnitExpMenu = 2710,		// クエスト獲得ユニット経験値表示
        QuestRaidMainMenu = 2711, //レイド検索
        QuestRaidPrepareMenu = 2712, // レイド出撃準備
        QuestWildHuntMapMenu = 2713,   // クエストワイルドハントマップ
        QuestFrontLineAreaMenu = 2714, // クエストフロントラインエリア

        // ギルド (2800から予約)
        GuildMenu = 2800,			//ギルド
        GuildMenuGuildMember = 2801,		//ギルド_ギルドメンバー
        GuildMenuCorpsOrganization = 2802,		//ギルド_部隊編成
        GuildMenuGardenSupport = 2803,		//ギルド_ガーデン支援
        GuildMenuGuildManager = 2804,		//ギルド_ギルド管理
        GuildMenuBattlePlacement = 2805,		//ギルド_合戦配置
        GuildMenuChat = 2806,		//ギルド_チャット
        GuildMenuGardenMaterialSelect = 2807,		//ギルド_ガーデン支援_素材選択
        GuildMenuGardenPresent = 2808, //ギルド_ガーデン支援_贈り物する
        GuildMenuProfile = 2809, // ギルド_ギルドプロフィール
        GuildMenuIndependent = 2810, // ギルド_ギルド脱退
        GuildMenuCreateGuild = 2811, // ギルド_ギルド作成
        GuildMenuSearchGuild = 2812, // ギルド_ギルド検索
        GuildMenuMembershipBid = 2813, // ギルド_ギルド加入申請
        GuildMenuSearchGuildResult = 2814, // ギルド_ギルド検索結果
        GuildMenuMemberSoliciting = 2815, // ギルド_メンバー募集
        GuildMenuSolicitationGuild = 2816, // ギルド_応募一覧
        GuildMenuGuildProfile = 2817, // ギルド_ギルドプロフィール
        GuildMenuCorpsMultiUnitSelect = 2818, // ギルド_部隊編成_複数選択可能なユニット選択
        GuildMenuGuildActivityList = 2819, // ギルド ギルド探索 （ギルド活動）
        GuildMenuGuildRecommend = 2820, // ギルド　ギルド検索　おすすめギルド一覧
        GuildMenuOtherGuildMember = 2821,// ギルド　他ギルドメンバー一覧
        GuildMenuGuildBattleResultAggregate = 2822,// ギルド合戦戦果集計
        GuildMenuGuildBattleResult = 2823,// ギルド合戦　結果表示
        GuildMenuGuildBattleSchedule = 2824,// ギルド合戦　スケジュール
        GuildMenuGuildBattleLog = 2825,// ギルド合戦　ログ
        GuildMenuGuildBattlePerformance = 2826,// ギルド合戦　戦績
        GuildMenuGuildBattlePosition = 2827,// ギルド合戦　陣営
        GuildMenuArcanaList = 2828, // ギルド 秘伝     秘伝一覧
        GuildMenuArcanaSetting = 2829, // ギルド 秘伝設定 秘伝の設定
        GuildMenuGardenAskPresent = 2830,// ギルド ガーデン　おしえて：ギルド_ガーデンお願い
        GuildMenuGuildInformationOffice = 2831,// ギルド 情報局
        GuildMenuScoutWaitEntry = 2832,// ギルド 看板ギルド スカウト待機エントリー
        GuildMenuScoutGuildList = 2833,// ギルド 看板ギルド スカウト候補エントリー
        GuildMenuGuildScoutRequest = 2834,// ギルド 看板ギルド 看板ギルドのスカウト依頼
        GuildMenuGuildScoutingCheck = 2835,// ギルド 看板ギルド スカウトしたギルドの確認
        GuildMenuGuildJoinRequest = 2836,// ギルド　看板ギルド スカウトされて加入依頼
        GuildMenuCorpsPreset = 2837,//ギルド　部隊編成プリセット  プリセットの編成
        GuildMenuGuildBattleRateSetting = 2838,	// ギルド合戦スコアレート調整
        GuildMenuTournamentTable = 2839,		//　ギルド合戦トーナメント表
        GuildMenuChatStampSetupMenu = 2840,     // ギルド チャットスタンプセッティング画面
        GuildMenuFixedPhraseSettingMenu = 2841,     // ギルド 定型文達成状況表示

        // 倉庫
        DepotMenu = 2900,	// 倉庫
        DepotAccessoryCreateMenu = 2901,             // アクセサリー製作
        DepotAccessoryCreateConfirmMenu = 2902,     // アクセサリー製作確認
        DepotCoreCreateSelectBaseMenu = 2903,     // コア製作ベース選択
        DepotCoreCreateMenu = 2904,     // コア製作
        DepotCoreResultMenu = 2905,     // コア結果
        DepotCoreAccessoryListMenu = 2906,             // コアアクセサリー一覧
        DepotCoreListMenu = 2907,         // コア一覧
        DepotCoreDetailMenu = 2908,         // コア詳細
        DepotMaterialListMenu = 2909,             // 素材一覧
        DepotMaterialDetailMenu = 2910,             // 素材詳細
        DepotEnhancementListMenu = 2911,          // 強化素材一覧
        DepotEnhancementDetailMenu = 2912,          // 強化素材詳細
        DepotCoreAccessoryDetailMenu = 2913,          // コアアクセサリー詳細
        DepotOtherCreateConfirmMenu = 2914,     // その他の製作確認

        // クエスト
        QuestMenu = 3000,	//クエスト

        // ガーデン　（4000から予約）
        GardenHeaderMenu = 4000,			// ヘッダー
        GardenFooterMenu = 4100,			// フッター
        GardenMenu = 4200,			// メニュー
        GardenPowerUpMenu = 4201,				// 強化
        GardenGuildBaseMenu = 4202,				// ギルド基地
        GardenWarehouseMenu = 4203,				// 消耗品倉庫
        GardenAccessoryCreateMenu = 4204,				// アクセサリー製作
        GardenAccessoryCreateConfirmMenu = 4205,				// アクセサリー製作確認
        GardenAccessoryListMenu = 4206,				// アクセサリー一覧
        GardenAccessoryDetailMenu = 4207,				// アクセサリー詳細
        GardenAccessorySellListMenu = 4208,				// アクセサリー売却一覧
        GardenMaterialListMenu = 4210,				// 素材一覧
        GardenMaterialDetailMenu = 4211,				// 素材詳細
        GardenMaterialSellListMenu = 4212,				// 素材売却一覧
        GardenAccessoryCreateResultMenu = 4213,              // アクセサリー結果表示
        GardenGuildMemberProfileMenu = 4214,              // ギルドのプロフィール
        GardenEnhancementListMenu = 4215,             // 強化素材一覧
        GardenEnhancementDetailMenu = 4216,             // 強化素材詳細
        GardenEnhancementSellListMenu = 4217,             // 強化素材売却一覧
        GardenUnitDetailMenu = 4218,      // ギルド_ユニット詳細画面
        GardenOtherCreateConfirmMenu = 4219,      // アクセサリー製作確認

        // ギルドバトル	（5000から予約）
        GuildBattleMenu = 5000,			// ギルドバトル
        GuildBattleLogMenu = 5001,			// ギルドバトルログ

        // アカウント作成 （6000から予約）
        CreateAccountMenu = 6000,			// アカウント作成
        PrologueMenu = 6001,			// プロローグ

        // データダウンロード（7000から予約）
        DataDownloadMenu = 7000,			// データダウンロード

        // ストーリーパート （8000から予約）
        StoryMenu = 8000,			//ストーリーパート
        TutorialScenarioMenu = 8001,            //チュートリアルシナリオ

        // デバッグ用ストーリーパート（9000から予約
        DebugStoryMenu = 9000,			//デバッグ用ストーリーパート

        // チュートリアル
        TutorialQuestMenu = 10000, // チュートリアルクエスト

        // デバッグユニットパート
        DebugUnitFooterMenu = 11100, // デバッグ用ユニットシーン


        // レイドバトル
        RaidBattleMenu = 12000,          // レイドバトル
        RaidBattleLogMenu = 12001,    // RiadBattleLog

        // シングルバトル
        SingleBattleMenu = 13000, // シングルバトルメニュー
        SingleBattleLogMenu = 13001,  // シングルバトルログ


        // ダイアログ・表示物とか
        FoodMaxAlert = 99001,    // 城壁撤退補給MAX
        GuildBattleLessonAlert = 99002,  // ギルド合戦　レッスン
        WebViewDialog = 99003,    // WebViewFooter 1Line.
        webViewShopDialog = 99004,    // WebViewShop Footer 2Line.
        FriendCoinGetDialog = 99005,  // リア友コイン受け取り演出
        FrontLineTutorial = 99006,  // フロントラインチュートリアル

        // 対戦中の画面（ヘッダーからは遷移しない）
        MatchingGroupScreen = GuildBattleMenu,
        BattleMenuGroupScreen = SingleBattleMenu,
        BattleResultGroup = GuildBattleLogMenu,
        BattleResultGroup2 = SingleBattleLogMenu,
    }
    #endregion

    /************************************************************************/
    #region monoBehaviour
    /************************************************************************/
    private enum VSYNCCOUNT
    {
        DONTSYNC,
        EVERYVBLANK,
        EVERYSECONDVLANK,
    }

    private void Awake()
    {
        // The flag is sampled before base.Awake. That way DontDestroyOnLoad is called only when
        // this Awake is the one that turned isInstance from false to true.
        bool prev = SingletonMonoBehaviour<SceneManager>.isInstance;

        base.Awake();

        if (!prev && SingletonMonoBehaviour<SceneManager>.isInstance)
        {
            DontDestroyOnLoad(this);
        }

        // Runs on every Awake, so the frame rate is forced back to 60 each time this component
        // wakes.
        Application.targetFrameRate = m_FrameRate;
    }

    // Use this for initialization
    void Start()
    {
        m_OldScreenNo = 0;

        // 起動後タイトル以外の場合（クラッシュしてタイトルに戻される場合だったりする）はBGM再生しない
        if (Application.loadedLevelName == "Title")
        {
            // 1 / 1000 is 0, which matches no case in PlayBgmCoroutine, so the default top BGM id
            // is loaded and played.
            StartCoroutine(PlayBgmCoroutine(1));
        }

        // 常駐すべきコモンリソースを読み込む
        OokamiSoundManager.LoadResource(eSoundGroup.Common2);
    }

    // Update is called once per frame
    void Update()
    {
        // Unity stops an async load's progress at 0.9 while allowSceneActivation is false. That
        // value therefore means loaded-but-held, and activation also waits until no fade-out is
        // running.
        if (m_LoadScene != null && m_LoadScene.progress == 0.9f && !m_isFadeProcessing)
        {
            m_LoadScene.allowSceneActivation = true;
            m_LoadScene = null;

            //遷移したら今のインジケーターを閉じて、遷移先のシーンのインジケータを開く
            MenuManager.Instance.CloseIndicator();
        }
    }
    #endregion

    /***************************************************ーーーー*********************/
    #region Method

    /**
    *  @brief  シーンの初期化
    *  @param  baseScene 最初のシーン設定
    */
    public void SetCurrentScene(BaseScene baseScene)
    {
        // Steps run in order. Cameras are switched to the new scene, the screen number saved by
        // ChangeScene is applied as the top screen, a fade call is made, and then initialization
        // starts with SceneInitializeFinish as its completion callback.
        m_CurrentScene = baseScene;

        EffectManager.Instance.ChangeCameras();

        m_CurrentScene.SetTopScreen(m_NewScreenNo);
        m_NewScreenNo = 0;

        // Skipped for the battle-type scenes listed in CheckScreenFadeCall. For other scenes the
        // same fade view is called again with its second argument true once initialization reports
        // completion.
        if (CheckScreenFadeCall())
        {
            MenuManager.Instance.ControlScreenFadeView(false, false, null);
        }
        m_CurrentScene.SceneInitialize(SceneInitializeFinish);
    }

    private bool CheckScreenFadeCall()
    {
        // Returns false for Quest, GuildBattle, TutorialQuest and RaidBattle scenes, so no fade
        // calls are made for them. In that case the load activates as soon as it is ready.
        return !((m_CurrentScene is QuestScene) ||
                (m_CurrentScene is GuildBattleScene) ||
                (m_CurrentScene is TutorialQuestScene) ||
                (m_CurrentScene is RaidBattleScene));
    }

    private void SceneInitializeFinish()
    {
        if (CheckScreenFadeCall())
        {
            MenuManager.Instance.ControlScreenFadeView(false, true, null);
        }
    }

    /// <summary>
    /// 画面遷移（isHidden は BaseMenu.ScreenTransitions と同じく true）
    /// </summary>
    public void ScreenTransitions(int oldScreen, int newScreen)
    {
        // Short form used when the target should be hidden, matching the true default of
        // BaseMenu.ScreenTransitions.
        ScreenTransitions(oldScreen, newScreen, true);
    }

    public void ScreenTransitions(int oldScreen, int newScreen,bool isHidden,bool isReload=false)
    {
        // Returns at once. The transition runs over later frames, so callers must not assume the
        // screen has changed on return.
        StartCoroutine(ScreenTransitionsCoroutine(oldScreen, newScreen, isHidden, isReload));
    }

    private System.Collections.IEnumerator ScreenTransitionsCoroutine(int oldScreen, int newScreen, bool isHidden, bool isReload = false)
    {
        // A request whose oldScreen is not the scene's current screen is handed to the current
        // menu instead, and none of the steps below run.
        if (oldScreen != m_CurrentScene.GetCurrentScreenNo())
        {
            m_CurrentScene.GetCurrentMenu().OtherMenuCallScreenTransitions(oldScreen, newScreen, isHidden);
            yield break;
        }

        // A transition from the title main menu to itself does nothing.
        if (oldScreen == (int)eScreenState.TitleMainMenu && oldScreen == newScreen)
        {
            yield break;
        }

        //↓遷移先がギルド(2800)かつギルド未所属の場合は情報局(2831)に遷移
        if (newScreen == 2800 && !PlayerManager.Instance.GetMyData().IsBelongGuild())
        {
            // Only the target changes. The scene number computed below uses the replacement, which
            // is 2 in both cases.
            newScreen = 2831;
        }

        //↓遷移先がタイトル(1000)なら、ノアバナー広告のフラグをONにする
        if (newScreen == 1000 && oldScreen != (int)eScreenState.DebugMenu)
        {
            // Set on every move to the title main menu except one coming from the debug menu.
            TitleMainMenu.s_IsTitleNoahBanner = true;
        }

        // Example: 2709 gives 2 and 12001 gives 12. The % 100 keeps two digits, so 99001 gives 99.
        int oldSceneNo = (oldScreen / 1000) % 100;
        int newSceneNo = (newScreen / 1000) % 100;

        //クエスト画面に向かうときだけクエストマイページ情報更新を通す
        if ((newScreen / 100 % 1000) == 27 || newSceneNo == (int)eSceneState.Quest)
        {
            // Example: 2702 / 100 % 1000 is 27, so any 27xx screen passes, and so does any scene-3
            // screen such as 3000. The transition pauses until the quest data coroutine finishes.
            m_questCheckCoroutine = StartCoroutine(PlayerManager.Instance.GetMyData().ComplementQuestData());
            yield return m_questCheckCoroutine;
        }

        //遷移先に必要なマスタを読みに行く
        m_masterCheckCoroutine = StartCoroutine(MasterLoadManager.CheckLoadCompleate(newScreen));
        // The required master data must finish loading before either path below runs, for
        // same-scene page changes too.
        yield return m_masterCheckCoroutine;

        //シーンに変更がなければ、すぐにページ遷移させる
        if (oldSceneNo != newSceneNo || isReload)
        {
            // A change of scene, or a forced reload, takes the full load path. Otherwise
            // m_OldScreenNo is updated at once and the current scene swaps the page with no load.
            ChangeScenePreAction(oldScreen, newSceneNo, newScreen);
        }
        else
        {
            m_OldScreenNo = oldScreen;
            m_CurrentScene.ChangePage(newScreen, isHidden);
        }
    }

    public void ScreenTransitionsForGuildBattle()
    {
        // Opens the guild battle through the application layer. It does not change m_CurrentScene
        // or go through the scene-change path.
        string pageName = ApplicationLayerManager.CreateApplicationLayerUrl("GuildBattle");
        ApplicationLayerObject layerObj = ApplicationLayerManager.CreateApplicationLayerObject(pageName);

        ApplicationLayerManager.Open(layerObj);
    }

    public void ScreenTransitionsForGuildBattleResult(long battle_room_id)
    {
        string pageName = ApplicationLayerManager.CreateApplicationLayerUrl("GuildMenuGuildBattleResultAggregate");
        ApplicationLayerObject layerObj = ApplicationLayerManager.CreateApplicationLayerObject(pageName);
        // The room id is passed as a string key on the layer object.
        layerObj.Key = battle_room_id.ToString();

        ApplicationLayerManager.Open(layerObj);
    }

    // 遷移前の処理
    private void ChangeScenePreAction(int oldScreen, int sceneNo, int screenNo)
    {
        // フェードするかどうか
        if (CheckScreenFadeCall())
        {
            // The flag stays true until ScreenFadeOutComplete runs. Until then, Update holds back
            // activation and OnSoundResourceLoad waits.
            MenuManager.Instance.ControlScreenFadeView(true, true, ScreenFadeOutComplete);
            m_isFadeProcessing = true;
        }
        else
        {
            m_isFadeProcessing = false;
        }

        // 情報の更新
        if (((oldScreen / 1000) % 100) == (int)eSceneState.Quest
            || (((oldScreen / 1000) % 100) == (int)eSceneState.Story && screenNo == (int)eScreenState.QuestResultScoreMenu)
            || (((oldScreen / 1000) % 100) == (int)eSceneState.GuildBattle && screenNo == (int)eScreenState.GuildMenuGuildBattleResultAggregate)
            || (((oldScreen / 1000) % 100) == (int)eSceneState.GuildBattle && screenNo == (int)eScreenState.GuildMenu)
            || (((oldScreen / 1000) % 100) == (int)eSceneState.GuildBattle && screenNo == (int)eScreenState.QuestWorldMenu)
            )
        {
            // クエストのポイント表示用
            PlayerManager.Instance.SendQuestMypageApi(success =>
            {
                // The leaving-scene conditions are tested before the target scene. A move from
                // Quest (3) to MainMenu (2) therefore refreshes through SendQuestMypageApi, not
                // SendMypageApi. On failure neither m_OldScreenNo nor the scene changes.
                if (success)
                {
                    m_OldScreenNo = oldScreen;
                    ChangeScene(sceneNo, screenNo);
                }
            });
        }
        else if (sceneNo == (int)eSceneState.MainMenu)
        {
            // Reached only for a MainMenu target that matched none of the leaving-scene conditions
            // above.
            PlayerManager.Instance.SendMypageApi(success =>
            {
                if (success)
                {
                    m_OldScreenNo = oldScreen;
                    ChangeScene(sceneNo, screenNo);
                }
            });
        }
        else if (sceneNo == (int)eSceneState.Garden)
        {
            PlayerManager.Instance.SendGardenStart(success =>
            {
                if (success)
                {
                    // Coming back to Garden from GuildBattle chains a second request. Both must
                    // succeed before the load starts.
                    if (((oldScreen / 1000) % 100) == (int)eSceneState.GuildBattle)
                    {
                        // 戦果ポイント更新
                        PlayerManager.Instance.SendQuestMypageApi(success2 =>
                        {
                            if (success2)
                            {
                                m_OldScreenNo = oldScreen;
                                ChangeScene(sceneNo, screenNo);
                            }
                        });
                    }
                    else
                    {
                        m_OldScreenNo = oldScreen;
                        ChangeScene(sceneNo, screenNo);
                    }
                }
            });
        }
        else
        {
            // Other targets load without a server refresh.
            m_OldScreenNo = oldScreen;
            ChangeScene(sceneNo, screenNo);
        }
    }

    /// <summary>
    /// シーンの変更
    /// </summary>
    public void ChangeScene(int sceneNo, int screenNo)
    {
        // Level names do not always match the enum names, e.g. CreateAccount loads "Tutorial" and
        // DataDownload loads "Download".
        string sceneName = string.Empty;
        switch (sceneNo)
        {
            case (int)eSceneState.Title:
                {
                    sceneName = "Title";
                    break;
                }
            case (int)eSceneState.MainMenu:
                {
                    sceneName = "MainMenu";
                    break;
                }
            case (int)eSceneState.Quest:
                {
                    sceneName = "Quest";
                    break;
                }
            case (int)eSceneState.Garden:
                {
                    sceneName = "Garden";
                    break;
                }
            case (int)eSceneState.GuildBattle:
                {
                    sceneName = "GuildBattle";
                    break;
                }
            case (int)eSceneState.CreateAccount:
                {
                    sceneName = "Tutorial";
                    break;
                }
            case (int)eSceneState.DataDownload:
                {
                    sceneName = "Download";
                    break;
                }
            case (int)eSceneState.Story:
                {
                    sceneName = "Story";
                    break;
                }
            case (int)eSceneState.DebugStory:
                {
                    sceneName = "DebugStory";
                    break;
                }
            case (int)eSceneState.TutorialQuest:
                {
                    sceneName = "TutorialQuest";
                    break;
                }
            case (int)eSceneState.DebugUnit:
                {
                    sceneName = "DebugUnit";
                    break;
                }
            case (int)eSceneState.RaidBattle:
                {
                    sceneName = "RaidBattle";
                    break;
                }
            case (int)eSceneState.SingleBattle:
                {
                    sceneName = "SingleBattle";
                    break;
                }
            default:
                {
                    // Unknown scene numbers such as 0 or 99 return here. No load starts,
                    // m_NewScreenNo keeps its value and no sound coroutine starts.
                    return;
                }
        }

        // With the license check passing, the load is async and Update activates it later.
        // Otherwise it loads synchronously and never sets m_LoadScene, so Update's activation
        // block does not apply.
        if (Application.HasProLicense())
        {
            m_LoadScene = Application.LoadLevelAsync(sceneName);
            m_LoadScene.allowSceneActivation = false; //ロード完了しても勝手に遷移しならようにする
            MenuManager.Instance.ShowIndicator(false); //ロード中のインジケータを表示
        }
        else
        {
            Application.LoadLevel(sceneName);
        }
        // SetCurrentScene reads this value when the loaded scene registers.
        m_NewScreenNo = screenNo;

        // Sound setup waits on the same fade flag as activation, so it runs only after the
        // fade-out ends.
        StartCoroutine(OnSoundResourceLoad(sceneNo, screenNo));
    }

    private void ScreenFadeOutComplete()
    {
        // Clearing this releases both the held scene activation in Update and the wait loop in
        // OnSoundResourceLoad.
        m_isFadeProcessing = false;
    }
    #endregion

    /************************************************************************/
    #region getter
    /************************************************************************/
    public Vector4 GetClippingSize(BaseMenu.eAnchorPoint anchor)
    {
        return m_CurrentScene.GetClippingSize();
    }

    public Vector4 GetClippingSize()
    {
        return m_CurrentScene.GetClippingSize();
    }

    /**
    * メニューからシーンの補正値を取得
    */
    public Vector2 AnchorAdditional(BaseMenu.eAnchorPoint anchor)
    {
        // Only delegates to the current scene, so it reflects whichever scene registered last.
        return m_CurrentScene.AnchorAdditional(anchor);
    }

    /**
    * 指定したメニューの表示枠を調整
    */
    public Vector4 GetDispArea(BaseMenu.eAnchorPoint anchorParam)
    {
        // Each anchor flag that shares any bit with anchorParam subtracts one clipping component.
        // The same offset is then added to both edges of an axis, so the area moves without
        // resizing. Example: with only the DOWN_CENTER test passing and y = -480, w = 480, y_ratio
        // becomes 480, giving y = 0 and w = 960.
        Vector4 clippingSiz = m_CurrentScene.GetClippingSize();
        float x_ratio = 0.0f;
        float y_ratio = 0.0f;
        int anchor = (int)anchorParam;

        if ((anchor & (int)BaseMenu.eAnchorPoint.DOWN_CENTER) > 0)
        {
            y_ratio -= clippingSiz.y;
        }
        if ((anchor & (int)BaseMenu.eAnchorPoint.UP_CENTER) > 0)
        {
            y_ratio -= clippingSiz.w;
        }
        if ((anchor & (int)BaseMenu.eAnchorPoint.UI_LEFT_MIDDLE) > 0)
        {
            x_ratio -= clippingSiz.x;
        }

        if ((anchor & (int)BaseMenu.eAnchorPoint.UI_RIGHT_MIDDLE) > 0)
        {
            x_ratio -= clippingSiz.z;
        }
        clippingSiz.x += x_ratio;
        clippingSiz.z += x_ratio;
        clippingSiz.y += y_ratio;
        clippingSiz.w += y_ratio;
        return clippingSiz;
    }

    /**
    * fpsにて、ネイティブスクリーン解像度と基準サイズで差がある場合の高さの変更差を返す。
    */
    public float DifferenceHeight()
    {
        // Each height is y minus w. Example: a standard height of 960 and a native height of 1136
        // give -176.
        float nativeD = m_CurrentScene.m_NativeScreenPos.y - m_CurrentScene.m_NativeScreenPos.w;
        float standard = m_CurrentScene.m_ScreenPos.y - m_CurrentScene.m_ScreenPos.w;
        return standard - nativeD;
    }

    /**
    * fpsにて、ネイティブスクリーン解像度と基準サイズで差がある場合の高さの変更比を返す。
    */
    public float DifferenceRate()
    {
        // Float division, so a native height of 0 yields infinity or NaN rather than an exception.
        // Example: 960 / 1136 is about 0.845.
        float nativeD = m_CurrentScene.m_NativeScreenPos.y - m_CurrentScene.m_NativeScreenPos.w;
        float standard = m_CurrentScene.m_ScreenPos.y - m_CurrentScene.m_ScreenPos.w;
        return standard / nativeD;
    }

    /**
    * @brief  遷移先へ引き継ぐ情報をセットする
    */
    public void SetTransferData(string key, object data)
    {
        // Adds the key or overwrites its value. A null key makes Dictionary throw
        // ArgumentNullException.
        if (!m_Temporary.ContainsKey(key))
        {
            m_Temporary.Add(key, data);
        }
        else
        {
            m_Temporary[key] = data;
        }
    }

    /**
    * @brief 一時記憶領域の情報返却
    * @param key データ格納キー
    * @param deleteFlg 返却したデータを削除するならtrue
    * @return 一時記憶情報
    */
    public object GetTransferData(string key, bool deleteFlg = true)
    {
        // Returns null both for a missing key and for a stored null, so IsTransferDataEnabled is
        // the way to tell them apart.
        object data = null;
        if (m_Temporary.ContainsKey(key))
        {
            data = m_Temporary[key];
            if (deleteFlg)
            {
                m_Temporary.Remove(key);
            }
        }
        return data;
    }

    /**
    * @brief  一時記憶領域の情報が返却可能かの判定。
    * @param  key データ格納キー
    * @return 判定結果
    */
    public bool IsTransferDataEnabled(string key)
    {
        return m_Temporary.ContainsKey(key);
    }

    /**
    * @brief  一時記憶領域の情報をすべて解放する
    */
    public void ReleaseAllTransferData()
    {
        m_Temporary.Clear();
    }

    /**
    * @brief  現在のシーンのレベルを取得
    * @brief  エフェクトの基準場所を取得
    */
    public GameObject GetEffectBase()
    {
        // Both effect getters return fields of the current scene, so they change after each
        // SetCurrentScene.
        return m_CurrentScene.m_EffectAdd;
    }

    /**
	* @brief  現在のシーンのレベルを取得
	* @brief  エフェクトの基準場所を取得
	*/
    public GameObject GetUIEffectBase()
    {
        return m_CurrentScene.m_UIEffectAdd;
    }

    #endregion

    /************************************************************************/
    #region SE
    /************************************************************************/
    /**
     *  シーンに基づいた画面ロード時に読み込む音声の差分設定
     */
    void OnSeResourceLoad(int sceneNo)
    {
        // MainMenu, Garden and TutorialQuest load the MyPage sound group and the common voice
        // bundle. Every other scene releases that sound group, so it stays loaded only while
        // moving among those three.
        switch (sceneNo)
        {
            case (int)eSceneState.MainMenu:
            case (int)eSceneState.Garden:
            case (int)eSceneState.TutorialQuest:
            {
                OokamiSoundManager.LoadResource(eSoundGroup.MyPage);

                VoiceManager.LoadResource(OokamiConst.CONST_MYPAGE_COMMON_VOICE_BUNDLENAME);
                break;
            }
            default:
            {
                OokamiSoundManager.ReleaseResource(eSoundGroup.MyPage);
                break;
            }
        }
    }

    /**
     *  引数の画面番号に対応するBGMを再生する
     */
    System.Collections.IEnumerator PlayBgmCoroutine(int screenNo)
    {
        // No % 100 here, so 2707 gives 2 and plays MyPage BGM. Scenes with no case, such as
        // RaidBattle (12) or TutorialQuest (10), keep the top BGM default.
        int sceneNo = screenNo / 1000;

        eBgmId id = eBgmId.Bgm2_Top_Bgm;

        switch (sceneNo)
        {
            //クエストとストーリーとギルドのBGMは、ゲームシーン内で実装
            case (int)eSceneState.MainMenu:
            case (int)eSceneState.Garden:
                {
                    //クエストシーンから戻ってきた場合などはリザルトBGM再生
                    if (screenNo == (int)eScreenState.QuestResultScoreMenu)
                    {
                        id = eBgmId.Bgm_result;
                    }
                    else
                    {
                        id = eBgmId.Bgm_MyPage_Bgm;
                    }
                    break;
                }

            case (int)eSceneState.Quest:
            case (int)eSceneState.Story:
                //ゲームシーン内で実装
                {
                    // Quest and Story scenes exit without loading or playing anything.
                    yield break;
                }

            case (int)eSceneState.GuildBattle:
                //ギルドシーン内で実装
                {
                    yield break;
                }

            case (int)eSceneState.Title:
                {
                    break;
                }
        }

        OokamiSoundManager.LoadAndPlayBgm(id);
    }

    /**
    * コルーチン呼び出し
    */
    System.Collections.IEnumerator OnSoundResourceLoad(int sceneNo, int screenNo)
    {
        // Polls once per frame until the fade-out callback clears the flag.
        while (m_isFadeProcessing == true)
        {
            yield return null;
        }

        OnSeResourceLoad(sceneNo);
        // Sound effects are loaded first, then BGM selection starts as a separate coroutine.
        StartCoroutine(PlayBgmCoroutine(screenNo));
    }
    #endregion

    /// <summary>
    /// ヘッダーのアイコンを更新空き旅団ポイント更新→ ( 編成→ギルド から帰ってきた際必要)
    /// </summary>
    public void OnUpdateFooterViewIconBatch()
    {
        // Goes through the singleton rather than this, and does nothing when the current scene has
        // no footer.
        FooterView footer = SceneManager.Instance.m_CurrentScene.GetFooter();

        if (footer != null)
        {
            footer.OnUpdateIconBatch();
        }
    }

    /**
	 * シーン遷移時に呼ばれるメソッド
	 */
    void OnLevelWasLoaded(int level)
    {
        // 自身が破棄対象だった場合は何もしない　※遷移後に処理が走ってしまうのを防ぐ
        if (this != s_Instance)
        {
            // Unity sends this message after each level load. A copy that is not the registered
            // instance returns before releasing anything.
            return;
        }

        bool forceGC = false;

        switch (Application.loadedLevelName)
        {
            case "Title":
                    {
                        // ダウンロード完了通知だけはインスタンスの破棄前に取っておき、破棄後の通知用に設定しておく
                        object downloadCompleteCB = null;
                        // Only the download callback survives the clear. GetTransferData removes
                        // it, the store is emptied, and it is put back. A stored null value is
                        // dropped.
                        if (IsTransferDataEnabled("DownloadCompleteCallback"))
                        {
                            downloadCompleteCB = GetTransferData("DownloadCompleteCallback");
                        }

                        ReleaseAllTransferData();

                        if (downloadCompleteCB != null)
                        {
                            SetTransferData("DownloadCompleteCallback", downloadCompleteCB);
                        }

                        // ↑以外のリソースを開放
                        OokamiManager.Instance.AllReleaseNonResidentData();

                        // Only Title and Download force a garbage collection after the unload
                        // below.
                        forceGC = true;
                    }
                    break;
            case "Download":
                    {
                        // ダウンロード完了通知だけはインスタンスの破棄前に取っておき、破棄後の通知用に設定しておく
                        object downloadCompleteCB = null;
                        if (IsTransferDataEnabled("DownloadCompleteCallback"))
                        {
                            downloadCompleteCB = GetTransferData("DownloadCompleteCallback");
                        }

                        ReleaseAllTransferData();

                        if (downloadCompleteCB != null)
                        {
                            SetTransferData("DownloadCompleteCallback", downloadCompleteCB);
                        }

                        // ↑以外のリソースを開放
                        OokamiManager.Instance.AllReleaseNonResidentData();

                        forceGC = true;
                    }
                    break;

            // These levels keep the atlas resources. Every level without its own case releases all
            // atlases.
            case "Garden":
            case "GuildBattle":
            case "Story":
            case "MainMenu":
            case "SingleBattle":
                    {
                        //ユーザーアイコンを破棄しない
                    }
                    break;
            default:
                {
                    //アトラスリソース全破棄
                    ResourceAtlas.AllRelease();
                    break;
                }
        }

        //その他リソース開放
        Resources.UnloadUnusedAssets();
        // Unused assets are unloaded after every level load, whatever branch ran above.
        if (forceGC)
        {
            System.GC.Collect();
        }
    }

    /**
     *  シーン遷移（部隊編成）
     */
    public void CorpsOrganizationTransitions(int oldScreen, int newScreen, bool isHidden, bool isReload = false)
    {
        // Only GuildMenuCorpsOrganization (2802) is handled. Any other target returns with no
        // transition.
        if (newScreen != (int)eScreenState.GuildMenuCorpsOrganization)
        {
            return;
        }
        StartCoroutine(CorpsOrganizationCoroutine(oldScreen, newScreen, isHidden, isReload));
    }

    private System.Collections.IEnumerator CorpsOrganizationCoroutine(int oldScreen, int newScreen, bool isHidden, bool isReload = false)
    {
        // ギルド情報取得API
        bool isWait = true;
        // The callback clears isWait. The coroutine polls it each frame, so the transition starts
        // only after the guild info request has answered.
        var info = new NetworkAPI_GuildInfo();
        info.Run((base_api) =>
        {
            // Runs before the wait flag is cleared, whether or not the request failed.
            GuildDataManager.SetCallApiForGuildInfo(false);
            isWait = false;
        });

        while (isWait) yield return null;

        // APIエラーの場合は実行しない
        if (info.IsError()) yield break;

        // 遷移する
        ScreenTransitions(oldScreen, newScreen, isHidden, isReload);
    }
}
