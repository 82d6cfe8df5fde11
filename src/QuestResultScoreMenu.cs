/*
 * Drives the quest result screen. It reads the result record handed over under the transfer key
 * "ResultData", rewinds the player's level, experience and potion experience to their pre-quest
 * values, and then animates rows of scores, rewards and experience into view one after another.
 * Update starts the sequence once no popup is open, optionally after the wanted popup and queued
 * my-page messages. NewClear then scales in the first panel, CallScreenInScoreLabel slides in each
 * row, and each row's tween end starts the next count-up in UpdateLabelStart. The experience row
 * branches into plain experience, with per-level gauge and level-up handling, or potion
 * experience, and both paths end in the Finish state, where a tap moves on. The real post-quest
 * values are kept in fields and written back to the player data in ScreenOut.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// クエストリザルトメニュー.
/// </summary>
public class QuestResultScoreMenu : OokamiBaseMenu
{


    #region EditorInfo

    //---------------------------------------------
    // 定数(Const)
    //---------------------------------------------
	private enum Const { POTION_MAX_EXP_ZERO = 0 }	// ポーションの最大経験値が無い
	/// <summary>
	/// Seconds a count-up runs when its target is 30 or more; smaller targets scale it down
	/// linearly in UpdateLabelStart. The experience count-ups always use the full value, and
	/// LevelUpAnim waits this long before the rank-up voice.
	/// </summary>
	private const float EXP_UPDATE_DURATION = 1.5f;			// EXPの足しこみエフェクト時間
	
    //---------------------------------------------
    // Enum
    //---------------------------------------------
    enum eMypageMessageResource
    {
        /// <summary>
        /// Each my-page message load uses two keys in m_resTextureImg: the member value plus twice
        /// m_nMypageMessageLoadCount. The first load therefore uses keys 2 and 3 and the second
        /// uses 4 and 5, so textures of earlier messages are not overwritten.
        /// </summary>
        BannerImg = 0,
        SubImg,
        Num,
    }
    
    /// <summary>
    /// Window管理用ステート.
    /// </summary>
    private enum eResultState
    {
        /// <summary>
        /// The values 1 to 9 double as indexes. Row i of m_layoutObject sets state i + 1, and
        /// m_animationLabel, m_maxValue and m_screenInEnd are indexed by state, while m_updator is
        /// indexed by state minus 1.
        /// </summary>
        None = 0,

        /// <summary>mScore.</summary>
        Score,

		ClearBonus,

		ComboBonus,

		NoDeathBonus,

		TotalScore,

		/// <summary>mCoin.</summary>
		Coin,

		Build,

        Gp,

        Exp,

        /// <summary>
        /// Finish is the only state in which OnTapScreen leaves the screen. It is set when the
        /// experience step ends, when a rank-up dialog closes, or when a tap turns on skipping.
        /// </summary>
        Finish,

        //クエスト説明ウィンドウ終了待機
        AfterWindow,
        Value,
        ValueBar,

        //レベルUP
        LevelUp,
        LevelUpEnd,

        //完全攻略
        StarComplete,

        /// <summary>When New Clear.</summary>
        NewClear,
    };

    //---------------------------------------------
    // SerilizeField
    //---------------------------------------------
    
    [SerializeField]
    private GameObject[] m_layoutObject;

	/// <summary>
	/// Hidden in Init and activated at the start of NewClear, so it stays hidden while the wanted
	/// popup is up.
	/// </summary>
	[SerializeField]
	private GameObject m_topLayout;
    
    //一段章目
    [SerializeField]
    private GameObject m_centerLayout;

    //二段章目
    [SerializeField]
    private GameObject m_centerLayout2;

    [SerializeField]
    private UISprite m_exBgWindow;

    [SerializeField]
    private UILabel m_questName;

    [SerializeField]
    private UISprite m_difficultyName;

    [SerializeField]
    private UILabel m_score;

    [SerializeField]
    private UILabel m_combo;

	[SerializeField]
    private UILabel m_comboBonus;

    [SerializeField]
    private UILabel m_clearBonus;

	[SerializeField]
	private UILabel m_skillBonus;

    [SerializeField]
    private UILabel m_noDeathBonus;

    [SerializeField]
    private UILabel m_totalScore;

    [SerializeField]
    private UILabel m_coin;

    [SerializeField]
    private UILabel m_build;

    [SerializeField]
    private UILabel m_gp;
    
    [SerializeField]
    private UILabel m_exp;

    [SerializeField]
    private UILabel m_next;

    [SerializeField]
    private UILabel m_level;

    [SerializeField]
    private GameObject m_nextUnit;

    [SerializeField]
    private GameObject m_Btn;

    /// <summary>
    /// One count-up driver per result row, read at state index minus 1. Entry 8 drives the
    /// experience row and is reused by the plain, potion and level-up counting. A null entry makes
    /// UpdateLabelStart stop without starting a count.
    /// </summary>
    [SerializeField]
    private UpdateLabel[] m_updator;

    /// <summary>
    /// Holds the effect started for the orb pickup or the rank-up; each effect's finish callback
    /// destroys its object and clears this field.
    /// </summary>
    BaseUIEffectController m_TmpEffect;
    /// <summary>
    /// Set while the best score effect plays. BestScore destroys it one second after the effect
    /// finishes, and a BestScore call that finds it still set ends at once.
    /// </summary>
    BaseUIEffectController m_TmpBestScoreEffect;
    //---------------------------------------------

    /// <summary>
    /// 汎用リソース.
    /// </summary>
    private Dictionary<uint, ResourceObj> m_resTextureImg = new Dictionary<uint, ResourceObj>();

    //---------------------------------------------
    // Private変数
    //---------------------------------------------
    QuestResultData m_data;
    QuestClassData m_quest;
    QuestListData m_difficulty;

    /// <summary>
    /// トランスレート用.
    /// </summary>
    private GameObject m_transrateObject;

    /// <summary>
    /// ラベルオブジェクトコンテナ.
    /// </summary>
    private UILabel[] m_animationLabel;

    /// <summary>
    /// Experience gauge. Each Initialize call passes the current value, the maximum and the
    /// remaining text, and (1, 1, max-rank text) is used to show a full gauge.
    /// </summary>
    [SerializeField]
    private GageSetter m_animationProgressBar;

    private int m_valueCnt;
    /// <summary>
    /// Target value of each row's count-up, indexed by state. UpdateLabelStart fills it, and
    /// EndUpdate and the skip path write it as the final text.
    /// </summary>
    private int[] m_maxValue;
    private MyUserData m_myData;
    private MasterUserLevel.UpdatableStatusValue m_currentData;
    private int m_starTotalCnt;
    private int m_starCnt;
    private bool m_isStarComp;
    private int m_currentLevel;
    /// <summary>
    /// m_resultExp and m_resultLevel hold the post-quest values the player data had on entry. Init
    /// overwrites the player data with the pre-quest values for the animation, and ScreenOut writes
    /// these back.
    /// </summary>
    private int m_resultExp;
    private int m_resultLevel;
    private int m_resultPotionExp;
    [SerializeField]
    private DecorationUI m_decorationUI;
    /// <summary>
    /// Copied from the player data in Init; a nonzero value selects the potion experience path in
    /// UpdateLabelStart, UpdateExpLabelStart and AllEndUpdateExpLabel.
    /// </summary>
    private int m_potionMaxEXP;
    /// <summary>
    /// Header cached in OnEnable; the orb effect calls it only when it is not null.
    /// </summary>
    HeaderView header;

    #region 結果インフォ追加に伴うもの

    [SerializeField]
    private UISprite m_GetScoreSprite;
    [SerializeField]
    private UILabel m_GetPointLabel;
    [SerializeField]
    private UISprite m_BattleScoreSprite;
    [SerializeField]
    private UILabel m_NormalEnemyLabel;
    [SerializeField]
    private UISprite m_ClearBonusSprite;
    [SerializeField]
    private UILabel m_RareEnemyLabel;
    [SerializeField]
    private UISprite m_ComboBonusSprite;
    [SerializeField]
    private UILabel m_UnknownEnemyLabel;
    [SerializeField]
    private UISprite m_NoDeathBonusSprite;
    [SerializeField]
    private UILabel m_AllKillEnemy;
    #endregion
    //---------------------------------------------

    /// <summary>
    /// 結果表示ステート.
    /// </summary>
    private eResultState m_state;

    /// <summary>
    /// ステップ配列用インデックス.
    /// </summary>
    private int m_index;

    /// <summary>
    /// マイページメッセージのチェック正规.
    /// </summary>
    private bool m_checkingMyPageMessageProc;

    /// <summary>
    /// 泛用ダウンロードバナー.
    /// </summary>
    private Texture2D m_TextureBanner;

    /// <summary>
    /// Incremented once per general-type message before its images load, giving each load its own
    /// pair of keys in m_resTextureImg. OnDestroyResorce resets it to 0 together with the
    /// dictionary.
    /// </summary>
    private uint m_nMypageMessageLoadCount;

    /// <summary>
    /// Number of setup coroutines still pending for the current message. It is set to 3 (banner,
    /// gif and sub image) and each of them decrements it; the sub image slot is decremented
    /// directly when the present is not an item.
    /// </summary>
    private int m_nLoadCount;
    /// <summary>
    /// Full gif path stored by OnSetupGif and passed to the message dialog.
    /// </summary>
    private string m_strGifPath;

    /// <summary>
    /// 手配書ポップアップ終了フラグ.
    /// </summary>
    private bool m_wantedPopupCloseFlg;

    /// <summary>
    /// 手配書ポップアップコード.
    /// </summary>
    private int m_wantedPopupCode;

    /// <summary>
    /// 結果出力開始判定.
    /// true:開始する.
    /// </summary>
    private bool isStart = false;

    /// <summary>
    /// 入場アニメーション終了フラグ.
    /// </summary>
    bool[] m_screenInEnd;

    /// <summary>
    /// カウントアップSE.
    /// </summary>
    private HANDLE m_countUpSe;
    /// <summary>
    /// Reference count of running count-ups. The sound starts when the count goes from 0 to 1 and
    /// stops when it returns to 0, so overlapping rows share one sound.
    /// </summary>
    private int m_countUpSeCount;

    /// <summary>
    /// 二段目入場フラグ.
    /// </summary>
    private bool m_isCenterLayout2Anim = false;

    /// <summary>
    /// ラベルアニメーションストップ.
    /// </summary>
    private bool m_isLabelAnimStop = false;

    /// <summary>
    /// クリアボーナスエフェクト出力終了フラグ.
    /// </summary>
    private bool m_isBestScoreEffectEnd = false;

    /// <summary>
    /// ポーションEXP_ゲージ増加処理終了フラグ.
    /// </summary>
    private bool m_isPotionEndUpdate = false;

    /// <summary>
    /// 開始EXP.
    /// </summary>
    private int m_startExp = 0;

    /// <summary>
    /// 現在のレベルEXP.
    /// </summary>
    private int m_currentLvExp = 0;

    /// <summary>
    /// 次のレベルEXP.
    /// </summary>
    private int m_nextLvExp = 0;

    /// <summary>
    /// 実行開始待機.
    /// </summary>
    private bool m_isUpdateGage = false;

    /// <summary>
    /// 自動次画面遷移許可.
    /// </summary>
    private bool m_canGoToNextState = false;

    /// <summary>
    /// Master level data for the pre-quest level, loaded in Init. LevelUpInUpdate replaces it with
    /// each new level as the gauge crosses a level, and AllEndUpdateExpLabel compares it with
    /// m_userLevel to decide whether the level-up sequence runs.
    /// </summary>
    private MasterUserLevel.MasterUserLevelData m_beforeLevel;
    /// <summary>
    /// Master data for the level the experience gauge is currently filling.
    /// </summary>
    private MasterUserLevel.MasterUserLevelData m_userLevel;

    #endregion
    /// <summary>
    /// ボタンを何回も叩かれた場合の対策
    /// </summary>
    bool m_isLevelUpAnimStart = false;

    /// <summary>
    /// スキップしているかどうか.
    /// </summary>
    private bool m_isSkip = false;

    #region UnityMethod
    /// <summary>
    /// Registers this screen's number and one more entry in the preload list, then hides the
    /// footer.
    /// </summary>
    private void Awake()
    {
        // 自身の情報をセット
        SetInfoMySelf();
        SetPreLoadList();

        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Hide();
    }

    /// <summary>
    /// Each enable re-runs Init, so the result data is read again and the player data is rewound to
    /// the pre-quest values. The quest sound group and quest voice resources are loaded here as
    /// well.
    /// </summary>
    private void OnEnable()
    {
        base.OnEnable();

        header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
        Init ();
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Hide();

        OokamiSoundManager.LoadResource(eSoundGroup.Quest);
        VoiceManager.LoadResource("questCommonVoice");
    }

    /// <summary>
    /// Clears the sound effects when the screen is disabled.
    /// </summary>
    private void OnDisable()
    {
        OokamiSoundManager.AllRemoveSe();
    }

    private void OnDestroy()
    {
        OnDestroyResorce();
    }

    private void Start()
    {
    }

    /// <summary>
    /// Starts the result display only once. isStart is set on the first frame with no popup open,
    /// so popups raised earlier delay the sequence and later ones do not restart it.
    /// </summary>
    private void Update()
    {
        CheckSelfDelete();

        if (isStart == false && !SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
        {
            isStart = true;
            // A wanted record shows the wanted popup first, whose callback later calls
            // RunNewClear; otherwise the score animation starts at once.
            if (m_data.m_UserWantedData != null)
            {
                RunHuntWantedResult();
            }
            else
            {
                RunNewClear();
            }
        }
    }

    #endregion
    #region 初期化
    /// <summary>
    /// 初期化.
    /// </summary>
    private void Init()
	{
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
		if(m_topLayout != null)
			m_topLayout.gameObject.SetActive (false);

        // Null result data means the screen was opened without a quest result, so it transitions
        // to the my page and leaves all the fields below unset.
        m_data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ResultData", false) as QuestResultData;
        if (m_data == null)
        {
            // NOTE：よからぬWindowで参照される時は、意図的に失敗させているのでエラーチェックしない
            ScreenTransitions(SceneManager.eScreenState.MyPageMenu, true, false);
            return;
        }

        // UserData
        m_myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

        // レベル
        m_resultExp = m_myData.Exp;
        m_resultLevel = m_myData.Level;

        // Rewinds the shared player data to the pre-quest level and experience so the header and
        // gauge start from there. The real values saved above are written back in ScreenOut, and
        // AllEndUpdateExpLabel adds the gained experience again.
        m_myData.Level = m_data.m_beforeLv;
        m_myData.Exp   = m_data.m_beforeExp;

        // Master data for the pre-quest level. It is used as the starting level of the gauge and
        // compared with the final level after counting.
        m_beforeLevel = MasterUserLevel.Get(m_myData.Level.ToString());

        // ポーション経験値
        m_resultPotionExp = m_myData.PotionExp;
        m_potionMaxEXP = m_myData.PotionMaxExp;

        // Potion experience is rewound the same way; ScreenOut restores it when the potion maximum
        // is nonzero.
        m_myData.PotionExp = m_data.m_beforePotionExp;

        OokamiUtil.SetLabelM(m_questName, m_data.m_questName, UtilColor.CoconutsBrown);
        // The sprite name is the prefix plus the difficulty number; for example, difficulty 3
        // gives "questlist_other_quegrade03". The sprite is then sized to its atlas entry.
        m_difficultyName.spriteName = "questlist_other_quegrade0" + m_data.m_difficultLevel;
        m_difficultyName.SetDimensions(m_difficultyName.GetAtlasSprite().width, m_difficultyName.GetAtlasSprite().height);

        // With no GP gained, the GP row is hidden later, so the decoration frame is set to a fixed
        // height of 205 and rebuilt.
        if (m_data.m_gp == 0)
        {
            m_decorationUI.height = 205;
            m_decorationUI.Rebuilding();
        }

        #region 追加新要素にともなう
        MasterQuest.MasterQuestData MasterData = MasterQuest.Get(m_data.m_mstQuestId.ToString());
        // In the point-quest world the no-death bonus image is replaced by a text label, but only
        // when that label is assigned.
        if( MasterData.mst_world_id == QuestMain.POINTQUEST_WORLDID )
        {
            if( m_AllKillEnemy != null )
            {
                m_NoDeathBonusSprite.gameObject.SetActive(false);
                m_AllKillEnemy.gameObject.SetActive(true);

                m_AllKillEnemy.text = TextGetter.Get("Quest_AllKillBonus");
            }
        }

        // In the wild-hunt world all five heading images are swapped for text labels taken from
        // the text table.
        if (MasterData.mst_world_id == QuestMain.WILDHUNT_WORLDID)
        {
            m_GetScoreSprite.gameObject.SetActive(false);
            m_GetPointLabel.gameObject.SetActive(true);
            m_GetPointLabel.text = TextGetter.Get("Quest_Result_GetPoint");

            m_BattleScoreSprite.gameObject.SetActive(false);
            m_NormalEnemyLabel.gameObject.SetActive(true);
            m_NormalEnemyLabel.text = TextGetter.Get("Quest_Result_NormalEnemy");

            m_ClearBonusSprite.gameObject.SetActive(false);
            m_RareEnemyLabel.gameObject.SetActive(true);
            m_RareEnemyLabel.text = TextGetter.Get("Quest_Result_RareEnemy");

            m_ComboBonusSprite.gameObject.SetActive(false);
            m_UnknownEnemyLabel.gameObject.SetActive(true);
            m_UnknownEnemyLabel.text = TextGetter.Get("Quest_Result_UnknownEnemy");

            m_NoDeathBonusSprite.gameObject.SetActive(false);
            m_AllKillEnemy.gameObject.SetActive(true);
            m_AllKillEnemy.text = TextGetter.Get("Quest_Result_ClearBonus");

        }
        #endregion
    }

    /// <summary>
    /// Shows the wanted popup with this quest's single wanted record. Its second callback decides,
    /// each time it is called, whether the score animation starts.
    /// </summary>
    private void RunHuntWantedResult()
    {
        List<UserWantedData> list = new List<UserWantedData>();
        list.Add(m_data.m_UserWantedData);
        WantedPopup.eLayout layout = WantedPopup.eLayout.InOrderResult;

        m_wantedPopupCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupWantedPopup(
            layout,
            list,
            () =>
            {
                return true;
            },
            () =>
            {
                // For a cleared wanted target, the first call starts the my-page message check on
                // the menu manager, sets m_wantedPopupCloseFlg and returns false; only a later
                // call starts the score animation. Without a clear, the animation starts on the
                // first call.
                if (m_data.m_UserWantedData.m_nClearFlg == 1)
                {
                    BaseItem item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(m_data.m_UserWantedData.m_nPresentCd, m_data.m_UserWantedData.m_nPresentId);
                    if (m_wantedPopupCloseFlg == false)
                    {
                        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(MyPageMessageCheck());
                        m_wantedPopupCloseFlg = true;
                        return false;
                    }
                    else
                    {
                        RunNewClear();
                    }
                }
                else
                {
                    RunNewClear();
                }
                return true;
            },
            null
            );
    }

    /// <summary>
    /// 自分のカテゴリ
    /// </summary>
    private void SetInfoMySelf()
    {
        // Registers this screen's state and adds its number to the preload list.
        SetScreenNo (SceneManager.eScreenState.QuestResultScoreMenu);

        m_PreLoadList.Add (m_ScreenNo);
    }

    private void SetPreLoadList ()
    {
        m_PreLoadList.Add (2710); // 「ランクアップ (mypage_levelup)」 
    }

    #endregion
    #region マイページメッセージ
    /// <summary>
    /// マイページメッセージチェック.
    /// </summary>
    private IEnumerator MyPageMessageCheck()
    {
        // Only one check runs at a time. The flag is cleared by each dialog callback or when no
        // message is left, and several callbacks start the check again to show the next queued
        // message.
        if (m_checkingMyPageMessageProc)
        {
            yield break;
        }
        // The wait below runs while a popup is open and CheckDialogPrefab reports false for the
        // wanted popup's code.
        m_checkingMyPageMessageProc = true;
        // Waitダイアログが表示されている間は何もしない
        while (SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen && SingletonMonoBehaviour<MenuManager>.Instance.CheckDialogPrefab(m_wantedPopupCode) == false)
        {
            yield return null;
        }
        MypageMessageData MessageData;
        // TryGetMyPageMessage supplies one message per check; when it fails, the guard is released
        // and nothing is shown.
        if (!m_data.TryGetMyPageMessage(out MessageData))
        {
            m_checkingMyPageMessageProc = false;
            yield break;
        }


        // 通常(OK)
        switch (MessageData.BtnType)
        {
            // Old-type messages use only the first application layer. A non-default screen state
            // chooses a dialog that can open that layer, otherwise a plain OK dialog is used, and
            // a banner name switches either case to the banner dialog.
            case MypageMessageData.eMypageBtnType.OldType:

                // 表示からアプリケーションレイヤーを開くものか
                if (MessageData.GetApplicationLayerObject(0).ScreenState != default(SceneManager.eScreenState))
                {
                    if (MessageData.BannerImg == string.Empty)
                    {
                        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(string.Empty, MessageData.GetApplicationLayerObject(0).Message,
                            () =>
                            {
                                ApplicationLayerManager.Open(MessageData.GetApplicationLayerObject(0));
                                m_checkingMyPageMessageProc = false;
                                return true;
                            }, TextGetter.Get("Submit"),
                            () =>
                            {
                                // Cancelling releases the guard and restarts the check, so the
                                // next queued message follows. The submit button opens the layer
                                // instead and does not restart it.
                                m_checkingMyPageMessageProc = false;
                                StartCoroutine(MyPageMessageCheck());
                                return true;
                            }, TextGetter.Get("Dialog_DefaultBtn_Center"), BaseDialog.eTextAnchor.Center);
                    }
                    else
                    {
                        // The banner is fetched with WWW using the banner name as the URL, and the
                        // dialog appears after the request finishes. m_TextureBanner keeps its
                        // previous value if the request fails.
                        yield return StartCoroutine(OnSetuppBanner(MessageData.BannerImg));
                        BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
                        entity.title = MessageData.BannerImg;
                        entity.message = MessageData.GetApplicationLayerObject(0).Message;
                        entity.btnType = BaseDialog.eBtnType.OnlyOk;
                        entity.btnFunc = (int i) =>
                        {
                            ApplicationLayerManager.Open(MessageData.GetApplicationLayerObject(0));
                            m_checkingMyPageMessageProc = false;
                            return true;
                        };
                        // CloseFunc is passed through the dialog's extra parameters. This banner
                        // dialog releases the guard on close or OK but does not start the next
                        // check.
                        Action func = () =>
                        {
                            m_checkingMyPageMessageProc = false;
                        };
                        Hashtable ht = new Hashtable();
                        ht["Banner"] = m_TextureBanner;
                        ht["CloseFunc"] = func;
                        entity.exParam = ht;

                        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.MypageBannerDialog, entity);
                    }
                }
                else
                {
                    // Without a destination, the plain dialog's OK releases the guard and checks
                    // for the next message.
                    if (MessageData.BannerImg == string.Empty)
                    {
                        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, MessageData.GetApplicationLayerObject(0).Message,
                            () =>
                            {
                                m_checkingMyPageMessageProc = false;
                                StartCoroutine(MyPageMessageCheck());
                                return true;
                            }, TextGetter.Get("OK"));
                    }
                    else
                    {
                        yield return StartCoroutine(OnSetuppBanner(MessageData.BannerImg));
                        BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
                        entity.title = MessageData.BannerImg;
                        entity.message = MessageData.GetApplicationLayerObject(0).Message;
                        entity.btnType = BaseDialog.eBtnType.OnlyOk;
                        entity.btnFunc = (int i) =>
                        {
                            m_checkingMyPageMessageProc = false;
                            return true;
                        };
                        Action func = () =>
                        {
                            m_checkingMyPageMessageProc = false;
                        };
                        Hashtable ht = new Hashtable();
                        ht["Banner"] = m_TextureBanner;
                        ht["CloseFunc"] = func;
                        entity.exParam = ht;

                        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.MypageBannerDialog, entity);
                    }
                }
                break;
            // 汎用ダイアログ
            default:

                // NOTE：①リソースダウンロード
                m_nMypageMessageLoadCount++;
                // Three setup steps must finish before the dialog appears: banner image, gif path
                // and sub image. Each one decrements this count, and the wait below polls it every
                // frame.
                m_nLoadCount = 3;
                SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
                List<object> download_list = new List<object>();
                // バナーのDL
                if (!string.IsNullOrEmpty(MessageData.BannerImg))
                {
                    SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(MessageData.BannerImg, ref download_list, OokamiPathMaker.eResourceType.OneDownloadImgs);
                }

                // 差分アニメーション用のGifを含んでいるか判定
                int gif_number = -1;
                string gif_fullpath = OokamiPathMaker.GetOneDownloadFullPath(MessageData.GifImg, OokamiPathMaker.eResourceType.OneDownloadImgs);
                // The gif number comes from the two characters just before the last dot of the
                // full path; for example, a path ending in "_07.gif" gives 7.
                int index = gif_fullpath.LastIndexOf('.') - 2;
                string str_num = string.Empty;
                // With no dot, or a dot within the first two characters, the index is negative and
                // str_num stays empty.
                if (index >= 0)
                {
                    str_num = gif_fullpath.Substring(index, 2);
                }
                bool is_download_gif = false;
                // If the number is missing, is not numeric, or IsGifAnimationDownload returns true
                // for it, the gif file is queued for download and marked as downloaded.
                if (str_num == string.Empty || !int.TryParse(str_num, out gif_number) || SingletonMonoBehaviour<DownloadManager>.Instance.IsGifAnimationDownload(gif_number))
                {
                    // Gifのダウンロード
                    if (!string.IsNullOrEmpty(MessageData.GifImg))
                    {
                        SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(MessageData.GifImg, ref download_list, OokamiPathMaker.eResourceType.OneDownloadImgs);
                    }
                    is_download_gif = true;
                }
                // The dialog gets -1 for a downloaded gif and the parsed number otherwise.
                int animation_num = is_download_gif ? -1 : gif_number;

                // NOTE：ナビアイコンのDL
                if (!string.IsNullOrEmpty(MessageData.SubImg) && MessageData.SubImg != string.Empty)
                {
                    SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(MessageData.SubImg, ref download_list, OokamiPathMaker.eResourceType.OneDownloadImgs);
                }

                // All queued files are downloaded before any image is loaded; with nothing queued,
                // OnDownload finishes at once.
                yield return StartCoroutine(OnDownload(download_list));

                // NOTE：②ETCリソースのプリロード
                StartCoroutine(OnSetupImg(MessageData.BannerImg, eMypageMessageResource.BannerImg));
                // The setup coroutines run side by side; OnSetupGif only stores the path.
                StartCoroutine(OnSetupGif(gif_fullpath));
                // The sub image is loaded only for item presents. Otherwise its share of the count
                // is taken off here so the wait can end.
                if (MessageData.PresentCd == (uint)OokamiConst.ePresentCd.Item)
                {
                    StartCoroutine(OnSetupImg(MessageData.SubImg, eMypageMessageResource.SubImg));
                }
                else
                {
                    m_nLoadCount--;
                }

                // ロード完了待ち
                while (m_nLoadCount > 0)
                {
                    yield return null;
                }


                Texture2D banner_img = null;
                Texture2D sub_img = null;
                // Reads the textures under the same keys OnSetupImg used for this load. A key is
                // absent when the URL was empty or the load failed, and the dialog then gets null.
                if (m_resTextureImg.ContainsKey((uint)eMypageMessageResource.BannerImg + 2u * m_nMypageMessageLoadCount))
                {
                    banner_img = m_resTextureImg[(uint)eMypageMessageResource.BannerImg + 2u * m_nMypageMessageLoadCount].GetRes(0) as Texture2D;
                }
                if (m_resTextureImg.ContainsKey((uint)eMypageMessageResource.SubImg + 2u * m_nMypageMessageLoadCount))
                {
                    sub_img = m_resTextureImg[(uint)eMypageMessageResource.SubImg + 2u * m_nMypageMessageLoadCount].GetRes(0) as Texture2D;
                }

                // NOTE：②ダイアログ表示
                SingletonMonoBehaviour<MenuManager>.Instance.ShowMypageMessageDialog(
                string.Empty,
                MessageData.GetApplicationLayerObject(0).Message,
                MessageData.BtnType,
                () =>
                {
                    // Both buttons release the guard. Each opens its own application layer (the
                    // first or the second), or, when that layer has the default screen state,
                    // continues with the next message.
                    m_checkingMyPageMessageProc = false;
                    if (MessageData.GetApplicationLayerObject(0).ScreenState != default(SceneManager.eScreenState))
                    {
                        ApplicationLayerManager.Open(MessageData.GetApplicationLayerObject(0));
                    }
                    else
                    {
                        StartCoroutine(MyPageMessageCheck());
                    }
                    return true;
                },
                MessageData.GetBtnLabel(0),
                () =>
                {
                    m_checkingMyPageMessageProc = false;
                    if (MessageData.GetApplicationLayerObject(1).ScreenState != default(SceneManager.eScreenState))
                    {
                        ApplicationLayerManager.Open(MessageData.GetApplicationLayerObject(1));
                    }
                    else
                    {
                        StartCoroutine(MyPageMessageCheck());
                    }
                    return true;
                },
                MessageData.GetBtnLabel(1),
                () =>
                {
                    // The third callback releases the guard and checks again for the next message.
                    m_checkingMyPageMessageProc = false;
                    StartCoroutine(MyPageMessageCheck());
                    return;
                },
                BaseDialog.eTextAnchor.Center,
                banner_img,
                animation_num,
                m_strGifPath,
                SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator,
                MessageData.PresentCd,
                MessageData.PresentId,
                MessageData.SlotCd,
                sub_img);
                break;
        }
    }

    /// <summary>
    /// 色々な展開を含んでいる構造なので、まずはプリロード完了まで待つ
    /// ImgSetter.Setではエラー時にダミー差込をしてくれるが、処理期待としてCallbackでエラーして貰った方がコードがスッキリするので、１枚ずつ管理
    /// </summary>
    private IEnumerator OnSetupImg(string url, eMypageMessageResource eResoruce)
    {
        // URLが設定されていない場合、早期リターン
        if (url == string.Empty)
        {
            // An empty URL counts as finished at once, so no resource key is stored for it.
            m_nLoadCount--;
            yield break;
        }

        // img/ 以下のパスを取得して拡張子を削除
        string file_name = url.Substring(url.LastIndexOf("img/") + "img/".Length);
        // The name is the text after the last "img/" with the extension removed; for example,
        // ".../img/banner/a01.png" gives "banner/a01". It is requested under the key for this
        // resource slot and load.
        string file_name_none_type = file_name.Substring(0, file_name.LastIndexOf('.'));
        bool is_load = false;
        
        ResourceRequestData rrd = ResourceDetail.MakeQuestResultRewardMessageRequestData((uint)eResoruce + 2u * m_nMypageMessageLoadCount, file_name_none_type);

        var resource_list = new List<ResourceRequestData>();
        resource_list.Add(rrd);
        StartCoroutine(ResourceManager.LoadFormWWW(resource_list, (List<ResourceObj> obj) =>
        {
            // On error the resource is released and no dictionary entry is made. is_load is set in
            // both cases, so the wait below ends once the loader calls back.
            if (obj[0].IsError())
            {
                obj[0].Release();
                is_load = true;
                return;
            }
            else
            {
                m_resTextureImg[(uint)eResoruce + 2u * m_nMypageMessageLoadCount] = obj[0];
                is_load = true;
            }

        }));

        while (is_load == false)
        {
            yield return null;
        }
        // The count is decremented only after the callback, so MyPageMessageCheck reads
        // m_resTextureImg only once this load is done.
        m_nLoadCount--;
    }

    /// <summary>
    /// Mypageバナーセットアップ.
    /// </summary>
    private IEnumerator OnSetuppBanner(string path)
    {
        // Shows the indicator around a direct WWW request for the banner and keeps the
        // non-readable texture. OnDestroyResorce destroys the texture kept last.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
        using (WWW www = new WWW(path))
        {
            yield return www;
            if (www != null)
            {
                if (www.error == null)
                {
                    m_TextureBanner = www.textureNonReadable;
                }
            }
        }
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
    }
    /// <summary>
    /// ダウンロード処理.
    /// </summary>
    /// <returns>The download.</returns>
    private IEnumerator OnDownload(List<object> list)
    {
        bool download_finish = false;
        // An empty list skips the download manager. Otherwise the wait ends when the completion
        // callback runs, whatever result it reports, and progress is ignored.
        if (list.Count > 0)
        {
            SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferOneDownloadList(
                (bool result) =>
                {
                    download_finish = true;
                },
                (float result) =>
                {
                },
                list,
                MasterDownloader.eDownLoadStatus.IndividualDownload);
        }
        else
        {
            download_finish = true;
        }


        while (download_finish == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Gifパスセットアップ.
    /// </summary>
    private IEnumerator OnSetupGif(string full_path)
    {
        // Stores the path and counts itself finished at once, then yields one frame.
        m_strGifPath = full_path;
        m_nLoadCount--;
        yield return null;
    }
    /// <summary>
    /// リソース解放.
    /// </summary>
    private void OnDestroyResorce()
    {
        // Destroys the kept banner texture, releases every stored resource and resets the key
        // counter, so a later load starts again from keys 2 and 3.
        if (m_TextureBanner != null)
        {
            Destroy(m_TextureBanner);
        }
        foreach (KeyValuePair<uint, ResourceObj> res in m_resTextureImg)
        {
            if (res.Value != null)
            {
                res.Value.Release();
            }
        }
        m_resTextureImg = new Dictionary<uint, ResourceObj>();
        m_nMypageMessageLoadCount = 0;
    }

    #endregion
    #region Window表示
    private void RunNewClear()
    {
        // 終わったら表示開始.
        StartCoroutine(NewClear());
    }

    private IEnumerator NewClear()
    {
		if(m_topLayout != null)
			m_topLayout.gameObject.SetActive (true);

        // The NewClear state makes OnTapScreen ignore taps while the orb effect plays; the state
        // becomes None once the arrays are ready.
        m_state = eResultState.NewClear;

        //ゴーレムの塔の一躍free玉取得エフェクト.
        if(m_data.m_clearOrbFlg == 1)
        {
            // When the quest reports an orb, its pickup effect plays to the end before any row
            // appears.
            yield return StartCoroutine(RunGetOrbTimeAnimationProc());
        }

        #region 一段目
        // These three arrays are sized from the row count and indexed by state, and
        // UpdateLabelStart reads them at indexes up to 9. The labels created here are replaced by
        // the real row labels as each count starts.
        m_animationLabel = new UILabel[m_layoutObject.Length];
        m_maxValue = new int[m_layoutObject.Length];
        m_screenInEnd = new bool[m_layoutObject.Length];

        for (int i = 0; i < m_layoutObject.Length; i++ )
        {
            m_animationLabel[i] = new UILabel();
            m_maxValue[i] = 0;

            m_screenInEnd[i] = false;

            m_screenInEnd[i] = false;
        }

        m_state = eResultState.None;

        // RunScalingAnimation only runs from zero scale, so the panel is collapsed first; the
        // tween's finish callback starts the rows.
        m_centerLayout.transform.SetScale(Vector3.zero);

        RunScalingAnimation(m_centerLayout, true, 1, () =>
            {
                ScreenInScoreFinish();
            });
        #endregion
    }

    private void ScreenInScoreFinish()
    {
        StartCoroutine(CallScreenInScoreLabel());
    }

    private IEnumerator CallScreenInScoreLabel()
    {
        // Rows enter at 0.1-second intervals, or 0.05 while skipping. After row 5 the flag halts
        // the loop until the second panel finishes scaling in or the best score effect ends;
        // skipping lets the loop continue at once.
        for( int i = 0; i < m_layoutObject.Length; i++ )
        {
            while(m_isLabelAnimStop && m_isSkip == false)
            {
                yield return null;
            }
            
            // A null row is passed over with no delay and starts no count.
            if (m_layoutObject[i] != null)
            {
                ScreenInScoreLabel(i);
                yield return new WaitForSeconds(m_isSkip ? 0.05f : 0.1f);
                if (i == 5)
                {
                    m_isLabelAnimStop = true;
                }
            }
        }
    }

    private void ScreenInScoreLabel(int index)
    {
        // The row index is shifted by one to give the state, so row 0 is Score and row 8 is Exp;
        // m_state stays at the last row that entered.
        GameObject obj = m_layoutObject[index];
        index = index + 1;

        m_state = (eResultState)index;

        // Gpが取得していない場合スキップする
        if (m_state == eResultState.Gp)
        {
            // With no GP, the GP row (index 7) is hidden and state 8 is marked done without
            // sliding. No tween callback runs for it, so UpdateLabelStart skips the GP count.
            if (m_data.m_gp == 0)
            {

                if (m_data.m_gp == 0)
                {
                    m_layoutObject[7].SetActive(false);
                }
                m_screenInEnd[8] = true;
                return;
            }
        }
        // 経験値取得
        else if (m_state == eResultState.Exp)
        {
            // Without potion experience, the gauge is set to the pre-quest progress inside the
            // current level. For example, experience 1250 with a level total of 1000 and a next
            // value of 500 shows 250 of 500 with 250 left; a next value of 0 leaves the gauge as
            // it is.
            if (m_potionMaxEXP == (int)Const.POTION_MAX_EXP_ZERO)
            {
                // ユーザーデータ取得
                MasterUserLevel.MasterUserLevelData levelData = MasterUserLevel.Get(m_myData.Level.ToString());

                // 今の経験値を求める
                int currentExp = m_myData.Exp - levelData.total_exp;
                if (levelData.next_exp != 0)
                {
                    m_animationProgressBar.Initialize(currentExp, levelData.next_exp, (levelData.next_exp - currentExp).ToString());
                }
            }
        }

        // Each row's slide end calls UpdateLabelStart once, so counts start in the order rows
        // finish entering.
        RunTransrateAnimation(obj,
            () =>
            {
                UpdateLabelStart();
            });
    }

    #endregion

    #region 分割キャンセル
    private void UpdateLabelStart()
    {
        // Picks the first state from Score to Exp whose m_screenInEnd is not yet set, binds its
        // label and target, and marks it started. Each call therefore starts at most one new
        // count, whichever row triggered it. Exp leaves for one of the experience paths instead of
        // the generic count.
        eResultState oldState = eResultState.None;
        // スコア.
        if (m_screenInEnd[(int)eResultState.Score] != true)
        {
            oldState = eResultState.Score;
            m_animationLabel[(int)oldState] = m_score;
            m_maxValue[(int)oldState] = m_data.m_score;
            m_screenInEnd[(int)oldState] = true;
        }
        else
        {
            // クリアボーナス.
            if (m_screenInEnd[(int)eResultState.ClearBonus] != true)
            {
                oldState = eResultState.ClearBonus;
                m_animationLabel[(int)oldState] = m_clearBonus;
                m_maxValue[(int)oldState] = m_data.m_clearBonus;
                m_screenInEnd[(int)oldState] = true;
            }
            else
            {
                // コンボボーナス.
                if (m_screenInEnd[(int)eResultState.ComboBonus] != true)
                {
                    oldState = eResultState.ComboBonus;
                    m_animationLabel[(int)oldState] = m_comboBonus;
                    m_maxValue[(int)oldState] = m_data.m_comboBonus;
                    m_screenInEnd[(int)oldState] = true;
                }
                else
                {

                    // 全滅ボーナス.
                    if (m_screenInEnd[(int)eResultState.NoDeathBonus] != true)
                    {
                        oldState = eResultState.NoDeathBonus;
                        m_animationLabel[(int)oldState] = m_noDeathBonus;
                        m_maxValue[(int)oldState] = m_data.m_noDeathBonus;
                        m_screenInEnd[(int)oldState] = true;
                    }
                    else
                    {
                        // トータルスコア.
                        if (m_screenInEnd[(int)eResultState.TotalScore] != true)
                        {
                            oldState = eResultState.TotalScore;
                            m_animationLabel[(int)oldState] = m_totalScore;
                            m_maxValue[(int)oldState] = m_data.m_totalScore;
                            m_screenInEnd[(int)oldState] = true;
                        }
                        else
                        {
                            // コイン.
                            if (m_screenInEnd[(int)eResultState.Coin] != true)
                            {
                                oldState = eResultState.Coin;
                                m_animationLabel[(int)oldState] = m_coin;
                                m_maxValue[(int)oldState] = m_data.m_coin;
                                m_screenInEnd[(int)oldState] = true;
                            }
                            else
                            {
                                // 建造物ポイント.
                                if (m_screenInEnd[(int)eResultState.Build] != true)
                                {
                                    oldState = eResultState.Build;
                                    m_animationLabel[(int)oldState] = m_build;
                                    m_maxValue[(int)oldState] = m_data.m_build;
                                    m_screenInEnd[(int)oldState] = true;
                                }
                                else
                                {
                                    // Gp.
                                    if (m_screenInEnd[(int)eResultState.Gp] != true)
                                    {
                                        oldState = eResultState.Gp;
                                        m_animationLabel[(int)oldState] = m_gp;
                                        m_maxValue[(int)oldState] = m_data.m_gp;
                                        m_screenInEnd[(int)oldState] = true;
                                    }
                                    else
                                    {
                                        // 経験値
                                        if (m_screenInEnd[(int)eResultState.Exp] != true)
                                        {
                                            oldState = eResultState.Exp;
                                            m_animationLabel[(int)oldState] = m_exp;
                                            m_maxValue[(int)oldState] = m_data.m_userExp;
                                            m_screenInEnd[(int)oldState] = true;

                                            // Potion gauge already full: the experience row is
                                            // finished at once without counting.
                                            if (m_potionMaxEXP != (int)Const.POTION_MAX_EXP_ZERO && m_potionMaxEXP - m_myData.PotionExp == 0)
                                            {
                                                //ポーション済みの場合の経験値計算.
                                                PortionAllEndUpdateExpLabel();
                                                return;
                                            }
                                            else
                                            {
                                                //ポーション
                                                if((m_potionMaxEXP != (int)Const.POTION_MAX_EXP_ZERO) && (m_potionMaxEXP - m_myData.PotionExp != 0) )
                                                {
                                                    // A level change with potion experience goes to
                                                    // UpdateExpLabelStart, which ends the row at once
                                                    // because the potion maximum is nonzero. With the
                                                    // same level, the potion experience is counted.
                                                    if (m_data.m_beforeLv != m_resultLevel)
                                                    {
                                                        //ポーション経験値で完了しない場合.
                                                        UpdateExpLabelStart(true);
                                                    }
                                                    else
                                                    {
                                                        PotionEXPUpdateStart();
                                                    }
                                                }
                                                else
                                                {
                                                    // 経験値完了待機.
                                                    UpdateExpLabelStart(true);
                                                }
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        } 

        // Count time scales with the target up to 30. For example, a target of 12 gives 1.5 × 12 /
        // 30 = 0.6 seconds, anything from 30 up gives 1.5, and a target of 0 uses 0.1 below.
        float updateTimeVal = EXP_UPDATE_DURATION * ((m_maxValue[(int)oldState] > 30 ? 30 : m_maxValue[(int)oldState]) / 30.0f);

        // None means every row has already started, so nothing more runs.
        if (oldState == eResultState.None)
        {
            return;
        }

        // ラベル入力終了後なので、UpdateのみStart.
        if( m_updator[(int)oldState - 1] == null)
        {
            return;
        }

        // The count runs from 0 to the target, reports each value with the state as index to
        // OnUpdateLabelIndex, and calls EndUpdate with that index at the end.
        m_updator[(int)oldState - 1].InitAndUpdate (0, m_maxValue[(int)oldState], (m_maxValue[(int)oldState]) != 0 ? updateTimeVal : 0.1f, OnUpdateLabelIndex, EndUpdate, (int)oldState);

        PlayCountUpSe();
    }

    /// <summary>
    /// カウントアップSe.
    /// SEなし対応のため、いち度だけ呼び出し.
    /// </summary>
    private void PlayCountUpSe()
    {
        // Only the first concurrent caller starts the sound, and only when the previous handle is
        // not still playing.
        m_countUpSeCount++;
        if (m_countUpSeCount == 1)
        {
            if (!OokamiSoundManager.IsPlayingSe(m_countUpSe))
            {
                m_countUpSe = OokamiSoundManager.PlaySe(eSeId.Quest_Score_Count);
            }
        }
    }

    /// <summary>
    /// カウントアップSe.
    /// </summary>
    private void StopCountUpSe()
    {
        // The sound stops when the last running count ends.
        m_countUpSeCount--;
        if (m_countUpSeCount == 0)
        {
            if (OokamiSoundManager.IsPlayingSe(m_countUpSe))
            {
                OokamiSoundManager.StopSe(m_countUpSe);
            }
        }
    }

    private void OnUpdateLabel(int val)
    {
		// Writes into the label of the current m_state rather than a passed index; with skipping
		// on, the target replaces the value.
		OokamiUtil.SetLabelM(m_animationLabel[(int)m_state], OokamiUtil.NumberToString1000Separator(val));

		//タップスキップ用.
		if (m_isSkip)
        {
			OokamiUtil.SetLabelM(m_animationLabel[(int)m_state], OokamiUtil.NumberToString1000Separator(m_maxValue[(int)m_state]));
        }
    }

    private void OnUpdateLabelIndex(int val, int index)
    {
        // Called for each tick of a row count, and by the experience paths with index 9.
        OokamiUtil.SetLabelM(m_animationLabel[index], OokamiUtil.NumberToString1000Separator(val));

        // 二段目アニメーション
        if(m_isSkip && index == 5 && !m_isCenterLayout2Anim)
        {
            // While skipping, the first tick of the TotalScore row (state 5) scales in the second
            // panel once. Its finish clears m_isLabelAnimStop so the remaining rows can enter.
            m_isCenterLayout2Anim = true;
            m_centerLayout2.transform.SetScale(Vector3.zero);
            RunScalingAnimation(m_centerLayout2, true, 1, () =>
            {
                m_isLabelAnimStop = false;
            });
        }

        //タップスキップ用.
        if (m_isSkip)
        {
            // Skipping shows the target and ends the count through ForceEndNoCallUpdate.
            OokamiUtil.SetLabelM(m_animationLabel[index], OokamiUtil.NumberToString1000Separator(m_maxValue[index]));
            m_updator[index - 1].ForceEndNoCallUpdate();
        }
    }

    private void EndUpdate(int index)
    {
        StopCountUpSe();
        // Pauses the row's driver and writes the exact target, so the final text does not depend
        // on the last tick.
        m_updator[index - 1].Pause();
        OokamiUtil.SetLabelM(m_animationLabel[index], OokamiUtil.NumberToString1000Separator(m_maxValue[index]));

        // index - 1 equals TotalScore only for index 6, so the best score step starts when the
        // Coin count ends.
        if ((index - 1) == (int)eResultState.TotalScore)
        {
            StartCoroutine(BestScore());
        }
    }

    private IEnumerator BestScore()
    {
        // 先出でDLG開いている可能性があるので、ここで無とする
        OokamiSoundManager.AllRemoveSe();

        // The tap guard blocks taps while the second panel appears and the best score effect
        // plays; both exits below close it.
        if (SingletonMonoBehaviour<MenuManager>.Instance.IsShowTapGuard() == false)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard(null);
        }

        // 二段目アニメーション
        if (m_isCenterLayout2Anim == false)
        {
            // Scales in the second panel unless the skip path in OnUpdateLabelIndex has already
            // done so.
            m_isCenterLayout2Anim = true;
            m_centerLayout2.transform.SetScale(Vector3.zero);
            RunScalingAnimation(m_centerLayout2, true, 1, () =>
            {
                m_isLabelAnimStop = false;
            });
        }

        if (m_data.m_isBestScore)
        {
            // A call made while the effect is still tracked only releases the guard and marks the
            // effect done.
            if (m_TmpBestScoreEffect != null)
            {
                SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
                m_isBestScoreEffectEnd = true;
                yield break;
            }
            bool isEft = false;
            // Waits for the effect's finish callback and then one more second before the level-up
            // sequence may continue.
            m_TmpBestScoreEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(),
                EffectManager.e2DEffectCode.BestScore, Vector3.zero,
                () =>
                {
                    isEft = true;
                });

            while (isEft == false)
            {
                yield return null;
            }

            yield return new WaitForSeconds(1);

            m_isBestScoreEffectEnd = true;

            Destroy(m_TmpBestScoreEffect.gameObject);
            m_TmpBestScoreEffect = null;

            // Lets the row loop continue past row 5 after the effect.
            m_isLabelAnimStop = false;
        }
        else
        {
            // Without a best score, the level-up sequence is not held back.
            m_isBestScoreEffectEnd = true;
        }

        SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
    }

    private void PotionEXPUpdateStart()
    {
        // Potion path: counts the gain from 0 on driver 8, starting from the current potion
        // experience with no level offset.
        int before_exp = m_myData.PotionExp;
        m_startExp = before_exp;
        m_currentLvExp = 0;
        m_updator[8].InitAndUpdate(0, m_data.m_userExp, EXP_UPDATE_DURATION, PotionOnUpdateExpLabel,PortionAllEndUpdateExpLabel);

        PlayCountUpSe();
    }

    private void PotionOnUpdateExpLabel(int val)
    {
        // At the target the label is final; if the potion gauge is not yet full, it shows start
        // plus gain and the method returns.
        if (val >= m_data.m_userExp)
        {
            OnUpdateLabelIndex(val, 9);
            if (m_myData.PotionMaxExp - m_myData.PotionExp != 0)
            {
                m_animationProgressBar.Initialize(m_startExp + val - m_currentLvExp, m_myData.PotionMaxExp, (m_myData.PotionMaxExp - (m_startExp + val - m_currentLvExp)).ToString());
                return;
            }
        }

        int diff_exp = m_startExp + val;
        // While the gain still fits, the gauge moves. For example, potion 700 of 1000 with a gain
        // of 500 shows 1000 at value 300; at value 301 the sum passes 1000, the count pauses and
        // the row ends.
        if(val + m_myData.PotionExp  <= m_myData.PotionMaxExp)
        {
            m_animationProgressBar.Initialize(diff_exp - m_currentLvExp, m_myData.PotionMaxExp, (m_myData.PotionMaxExp - (diff_exp - m_currentLvExp)).ToString());
            OnUpdateLabelIndex(val, 9);
        }
        else
        {
            m_updator[8].Pause();
            PortionAllEndUpdateExpLabel();
        }

        // Skipping ends the row once: with the potion end when the potion maximum is nonzero and
        // the level did not change, otherwise with the plain experience end.
        if (m_isSkip) 
        {
            if (m_isPotionEndUpdate == false)
            {
                if ((m_myData.PotionMaxExp != (int)Const.POTION_MAX_EXP_ZERO) && m_beforeLevel.user_lv == m_resultLevel)
                {
                    PortionAllEndUpdateExpLabel();
                }
                else
                {
                    AllEndUpdateExpLabel();
                }
                m_isPotionEndUpdate = true;
            }
        }
    }

    /// <summary>
    /// 経験値アニメーション..
    /// </summary>
    private void UpdateExpLabelStart(bool isStart = false)
    {
        int before_exp;
        // The gauge starts from the experience already inside the current level. With potion
        // experience, or at the maximum level, no count runs and the row ends at once.
        if (isStart == true)
        {
            m_userLevel = MasterUserLevel.Get(m_myData.Level.ToString());

            // 今の経験値を求める
            before_exp = m_myData.Exp - m_userLevel.total_exp;
            m_startExp = before_exp;
            m_currentLvExp = 0;

            if (m_potionMaxEXP != (int)Const.POTION_MAX_EXP_ZERO)
            {
                AllEndUpdateExpLabel();
                return;
            }
            else if(m_userLevel.user_lv == MasterUserLevel.MaxLevel)
            {
                AllEndUpdateExpLabel();
                return;
            }
        }
        else
        {
            before_exp = 0;
        }

        // Counts the gain on driver 8; OnUpdateExpLabel moves the gauge and EndUpdateExpLabel runs
        // at the end.
        m_updator[8].InitAndUpdate(0, m_data.m_userExp, EXP_UPDATE_DURATION, OnUpdateExpLabel, EndUpdateExpLabel);

        PlayCountUpSe();
    }

    /// <summary>
    /// 経験値エフェクト付き加算.
    /// </summary>
    private void OnUpdateExpLabel(int val)
    {
        // At the target, shows the final gain and the progress inside the current level, minus the
        // value counted before the last level-up.
        if (val >= m_data.m_userExp)
        {
            OnUpdateLabelIndex(val, 9);
            if (m_userLevel.next_exp != 0)
            {
                m_animationProgressBar.Initialize(m_startExp + val - m_currentLvExp, m_userLevel.next_exp, (m_userLevel.next_exp - (m_startExp + val - m_currentLvExp)).ToString());
            }
            return;
        }

        int diff_exp = m_startExp + val;
        // Reaching the level's next value starts a level-up inside the count. For example, 400 of
        // 500 with a gain of 300 levels up at value 100, after which the gauge shows the value
        // minus 100.
        if (diff_exp >= m_userLevel.next_exp)
        {
            diff_exp = m_userLevel.next_exp;
            LevelUpInUpdate(diff_exp, val);
        }
        else
        {
            // A next value of 0 leaves the gauge untouched.
            if (m_userLevel.next_exp != 0)
            {
                m_animationProgressBar.Initialize(diff_exp - m_currentLvExp, m_userLevel.next_exp, (m_userLevel.next_exp - (diff_exp - m_currentLvExp)).ToString());
            }

            OnUpdateLabelIndex(val, 9);
        }

        // Skipping ends the row once, choosing the end the same way as PotionOnUpdateExpLabel.
        if (m_isSkip)
        {
            if (m_isPotionEndUpdate == false)
            {
                if ((m_myData.PotionMaxExp != (int)Const.POTION_MAX_EXP_ZERO) && m_beforeLevel.user_lv == m_resultLevel)
                {
                    PortionAllEndUpdateExpLabel();
                }
                else
                {
                    AllEndUpdateExpLabel();
                }

                m_isPotionEndUpdate = true;
            }
        }
    }

    private void EndUpdateExpLabel()
    {
        AllEndUpdateExpLabel ();
    }

    private void PortionAllEndUpdateExpLabel()
    {
        // Ends the potion row: the label shows the full gain, the count stops, and the gain is
        // added to the potion experience.
        OokamiUtil.SetLabelM (m_exp, OokamiUtil.NumberToString1000Separator (m_data.m_userExp));

        //経験値更新停止.
        m_updator[8].Pause (); 
        StopCountUpSe();

        m_myData.PotionExp += m_data.m_userExp;

        //レベルアップ有の場合はゲージを最大化.
        if (m_data.m_beforeLv != m_resultLevel)
        {
            // A level change shows a full gauge with the max-rank text. Otherwise the gauge shows
            // the new potion total, or a full gauge when the total passed the maximum.
            m_animationProgressBar.Initialize (1, 1, TextGetter.Get ("Header_ExpGageMaxRank"));
            m_nextUnit.SetActive(false);
        }
        else if (m_myData.PotionMaxExp >= m_myData.PotionExp)
        {
            m_animationProgressBar.Initialize(m_myData.PotionExp, m_myData.PotionMaxExp, (m_myData.PotionMaxExp - m_myData.PotionExp).ToString());
        }
        else
        {
            m_animationProgressBar.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxRank"));
            m_nextUnit.SetActive(false);
        }

        // Showing the button and setting the Finish state lets the next tap leave the screen.
        m_Btn.SetActive(true);
        m_state = eResultState.Finish;

        
        // With a potion maximum, the real potion experience and level are set just long enough to
        // refresh the header. The next lines then put the pre-quest values back until ScreenOut.
        if (m_myData.PotionMaxExp != (int)Const.POTION_MAX_EXP_ZERO)
        {
            m_myData.PotionExp = m_resultPotionExp;
            m_myData.Level = m_resultLevel;

            SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
        }

        m_myData.PotionExp = m_data.m_beforePotionExp;
        m_myData.Level = m_beforeLevel.user_lv;
    }

    private void AllEndUpdateExpLabel()
    {
        // Runs only once; later calls from the tick, skip and level-up paths return here.
        if (m_isLevelUpAnimStart)
        {
            return;
        }

        m_isLevelUpAnimStart = true;
        
        StopCountUpSe();

        // Adds the gain to the rewound experience and looks up the level it falls in, so
        // m_userLevel becomes the final level.
        m_myData.Exp += m_data.m_userExp;

        // レベルを最新のものに.
        m_userLevel = MasterUserLevel.Get(MasterUserLevel.GetLevelFormExp(m_myData.Exp).ToString());

        // The gauge is full with potion experience or at the maximum level (next value 0).
        // Otherwise it shows the progress inside the final level; for example, 1650 total with a
        // level total of 1500 and a next value of 400 shows 150 of 400.
        if (m_potionMaxEXP != (int)Const.POTION_MAX_EXP_ZERO)
        {
            OokamiUtil.SetLabelM(m_exp, OokamiUtil.NumberToString1000Separator(m_data.m_userExp));
            m_animationProgressBar.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxRank"));
            m_nextUnit.SetActive(false);
        }
        else if (m_userLevel.next_exp != 0)
        {
            m_animationProgressBar.Initialize(m_myData.Exp - m_userLevel.total_exp, m_userLevel.next_exp, (m_userLevel.next_exp - (m_myData.Exp - m_userLevel.total_exp)).ToString());
        }

        // 最大LVになったので、ゲージを最大とする
        else
        {
            m_animationProgressBar.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxRank"));
            m_nextUnit.SetActive(false);
        }
        // The level-up sequence runs when the tracked starting level differs from the final level.
        StartCoroutine (AllEndUpdateExpLabelProc (m_beforeLevel.user_lv != m_userLevel.user_lv));
    }

    private IEnumerator AllEndUpdateExpLabelProc(bool LevelUp)
    {
        // The LevelUp state blocks skipping while the sequence waits for the best score effect,
        // plays the rank-up effect and shows the rank-up dialog, whose close sets Finish.
        if (LevelUp)
        {
            m_state = eResultState.LevelUp;

            // ベストスコアの演出で使う必要があるためフラグで待機
            yield return StartCoroutine(AllEndUpdateExpLabelProcWaitProc());

            // Clears sound effects before the rank-up effect and voice.
            OokamiSoundManager.AllRemoveSe();

            yield return StartCoroutine(LevelUpAnim());

            // レベルが上がったか判定
            if (m_beforeLevel.user_lv != m_userLevel.user_lv)
            {
                SingletonMonoBehaviour<MenuManager>.Instance.ShowRankUpDialog(m_beforeLevel.user_lv, m_userLevel.user_lv, m_data.m_rankupMsg,
                    () =>
                    {
                        m_state = eResultState.Finish;
                    });
            }
        }
        else
        {
            // Without a level-up, the row ends by showing the button and setting Finish.
            m_Btn.SetActive(true);
            m_state = eResultState.Finish;
        }
    }

    private IEnumerator AllEndUpdateExpLabelProcWaitProc()
    {
        // Polls each frame until BestScore has set its end flag.
        while (m_isBestScoreEffectEnd == false)
        {
            yield return null;
        }
    }
    #endregion
    #region Animation
    /// <summary>
    /// トランスレートアニメーション.
    /// </summary>
    private TweenPosition RunTransrateAnimation(GameObject obj, EventDelegate.Callback onFinish)
    {
        // A null row returns without a tween, so its finish callback never runs.
        if (obj == null)
        {
            return null;
        }

        obj.SetActive(true);

        // 移動
        TweenPosition anim = UITweener.Begin<TweenPosition>(obj, 0.3f);
        anim.enabled = false;
		// Slides from the current local position to x = 0, keeping y and z, over 0.3 seconds.
		anim.from = obj.transform.localPosition;
        anim.to = new Vector3(0, anim.from.y, anim.from.z);
        anim.enabled = true;
        anim.SetOnFinished(onFinish);

        return anim;
    }

    /// <summary>
    /// Scaleアニメーション.
    /// </summary>
    private TweenScale RunScalingAnimation(GameObject obj, bool flg = false, int toScale = 1, EventDelegate.Callback onFinish = null)
    {
        // 既に大きさがあれば処理しない
        if (obj.transform.localScale != Vector3.zero)
        {
            // Returns without a tween when the object is already scaled, so the callback does not
            // run; callers set the scale to zero first.
            return null;
        }

        // 移動
        Vector3 pos = obj.transform.GetPos();
        // Moves the object to x = 0 and grows it from zero to full scale over 0.2 seconds.
        obj.transform.SetPos(0, pos.y, pos.z);
        TweenScale anim = UITweener.Begin<TweenScale>(obj, 0.2f);
        anim.enabled = false;
        anim.from = Vector3.zero;
        anim.to = Vector3.one;
        anim.enabled = true;
        anim.SetOnFinished(onFinish);

        return anim;
    }
    /// <summary>
    /// オーブ取得エフェクト再生.
    /// </summary>
    void RunFirstTimeAnimation()
    {
        // Starts the orb pickup effect without waiting for it.
        StartCoroutine(RunGetOrbTimeAnimationProc());
    }

    /// <summary>
    /// オーブ取得エフェクト再生Proc.
    /// </summary>
    IEnumerator RunGetOrbTimeAnimationProc()
    {
        // The header is called with the post-quest potion experience before and after the effect;
        // the loop ends when the effect's callback destroys it.
        if(header != null)
        header.VisibleMaxEffect(m_resultPotionExp, false);
        bool isEffect = false;
        m_TmpEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.OrbGet, Vector3.zero,
            () =>
            {
                Destroy(m_TmpEffect.gameObject);
                if (header != null)
                    header.VisibleMaxEffect(m_resultPotionExp, false);

                m_TmpEffect = null;
                isEffect =true;
            });
        while(isEffect == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// レベルアップ処理.
    /// </summary>
    private void LevelUpInUpdate(int exp, int val)
    {
        // 開始レベル更新
        m_currentLvExp = val;
        // Records the count value at the level-up so the gauge can subtract it, raises the player
        // level by one and loads its master data.
        m_myData.Level++;

        // レベルを最新のものに.
        m_userLevel = MasterUserLevel.Get(m_myData.Level.ToString());

        // 現在のレベルを最新の前の初期化を待つ
        m_startExp = 0;
        // The new level becomes the tracked starting level, and the gauge restarts empty, or full
        // when the next value is 0 at the top level.
        m_beforeLevel = m_userLevel;
        m_animationProgressBar.Initialize(((m_userLevel.next_exp == 0) ? 1 : 0), 1, m_userLevel.next_exp.ToString());
        OnUpdateLabelIndex(m_currentLvExp, 9);
        // At the top level the count stops and the row ends; otherwise driver 8 is played on.
        if (m_userLevel.next_exp == 0)
        {
            m_updator[8].Pause();
            AllEndUpdateExpLabel();
        }
        if (m_userLevel.next_exp != 0)
        {
            m_updator[8].Play();
        }
    }

    /// <summary>
    /// レベルアップアニメーション.
    /// </summary>
    private IEnumerator LevelUpAnim()
    {
        bool isfinish = false;
        // Plays the rank-up effect, whose callback shows the button. The voice plays after 1.5
        // seconds, and the coroutine ends when the effect finishes.
        m_TmpEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.UserRankup, new Vector3(0, 0, 0),
            () =>
            {
                isfinish = true;
                Destroy(m_TmpEffect.gameObject);
                m_TmpEffect = null;
                m_Btn.SetActive(true);
            });
        yield return new WaitForSeconds(EXP_UPDATE_DURATION);
        VoiceManager.PlayVoiceOneShot(OokamiConst.CONST_MYPAGE_COMMON_VOICE_BUNDLENAME, OokamiConst.CONST_MYPAGE_COMMON_RANKUP_VOICE);

        while(isfinish == false)
        {
            yield return null;
        }
    }

    #endregion
    public void OnTapScreen()
    {
        // Leaves the screen only in the Finish state, and, when not skipping, only once the button
        // is visible.
        if ((m_isSkip && m_state == eResultState.Finish) || (m_isSkip == false && m_state == eResultState.Finish && m_Btn.activeSelf))
        {
            OokamiSoundManager.PlaySeOk();

			//レイドの出現時はイベントから伝搬するデータを上書きする.
			if(m_data.IsRaidDiscovery() == true)
			{
				// For a raid discovery, the result data is also stored under the raid result key
				// for the next screen.
				SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("RaidMainResultData",m_data);
			}

            // Goes to the next screen when the result flow is not finished or during the tutorial;
            // otherwise opens the result's application layer.
            if (QuestResultTransition.IsResultFinish(this.m_ScreenNo, m_data) == false || SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
            {
                ScreenTransitions(QuestResultTransition.GoToNext(this.m_ScreenNo, m_data), true, false);
            }
            else
            {
                // レイヤーアプリケーションを開く
                ApplicationLayerManager.Open(m_data.m_applicationLayerObject);
            }
        }
        else
        {
            // A first tap during counting turns on skipping, except before the first panel
            // appears, during the orb effect and during the level-up sequence.
            if (m_isSkip == false && m_state != eResultState.None && m_state != eResultState.NewClear && m_state != eResultState.LevelUp)
            {
                // From here on, every tick jumps to its target and the row loop runs faster.
                m_isSkip = true;

                // With a best score, the tap guard is shown here as well; BestScore closes it.
                if (m_data.m_isBestScore)
                {
                    SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard(null);
                }

                m_Btn.SetActive(true);
                // Finish is set at once, so the next tap already leaves the screen even while
                // values are still counting.
                m_state = eResultState.Finish;
            }
        }
    }

	public override void ScreenOut ( BaseMenu.OnComplete _callback )
	{
		base.ScreenOut (_callback);
		// Writes back the post-quest values saved in Init: only the potion experience when there
		// is a potion maximum, otherwise the experience and level.
		if(m_myData.PotionMaxExp != (int)Const.POTION_MAX_EXP_ZERO)
		{
			m_myData.PotionExp = m_resultPotionExp;
		}
		else
		{
			m_myData.Exp = m_resultExp;
			m_myData.Level = m_resultLevel;
        }
	}
}
