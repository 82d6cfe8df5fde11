/*
 * Runs a quest scene as a per-frame state machine keyed on m_Task, which Update dispatches to a
 * handler each frame. StartLoadResource queues BGM, unit, weapon, stage and skill assets across
 * several frames. CheckEndResourceLoad polls until every kind is loaded, then builds units and the
 * stage and moves to CreateObjects or Error. CheckEndCreateObj stages the boss for big-boss and
 * raid quests, and CloseLoadingObj plays tips, fades, picks BGM and moves to StartEffectStart or
 * RestartSaveData. These steps share isBigBossQuest, isRaidBossBattle, the nubobo flag and
 * m_DataQuest.WorldCd, and each BGM path requests a clip before playing it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class QuestMain : SingletonMonoBehaviour<QuestMain>
{
    /// <summary>
    /// World ids; SPECIALQUEST_WORLDID and NUBOBOQUEST_WORLDID hold the same value, 30, so a check
    /// against either one matches the same world.
    /// </summary>
    public const int SPECIALQUEST_WORLDID = 30;
    /// <summary>
    /// static readonly rather than const, so callers read the value at run time instead of having
    /// it compiled into their own code.
    /// </summary>
    public static readonly int POINTQUEST_WORLDID = 32;
    public static readonly int WILDHUNT_WORLDID = 40;
    const int NUBOBOQUEST_WORLDID = 30;
    const int BIGBOSSQUEST_WORLDID = 31;

    /// <summary>
    /// Read-only access to the serialized header, which CheckEndCreateObj hides for big-boss and
    /// raid quests.
    /// </summary>
    public QuestHeader GetHeader { get { return m_QuestHeader; } }

    /// <summary>
    /// Key names for the speed mode, the speed mode held before a change, and the auto mode flag.
    /// </summary>
    public const string SPEED_MODE_KEY = "SPEED_MODE_KEY";
    public const string SPEED_MODE_BEFOFE_KEY = "SPEED_MODE_BEFOFE_KEY";
    public const string AUTO_MODE_KEY = "AUTO_MODE_KEY";

    /// <summary>
    /// Bundle and clip names for quest voices; each event (start, boss appear, clear, lose,
    /// treasure) has a princess clip and a matching head clip.
    /// </summary>
    public const string QUEST_COMMON_VOICE_BUNDLENAME = "questCommonVoice";
    public const string QUEST_START_VOICE_PRINCESS_FILENAME = "QuestStartVoicePrincess";
    public const string QUEST_BOSS_APPEAR_VOICE_FILENAME = "QuestBossAppearVoicePrincess";
    public const string QUEST_CLEAR_VOICE_FILENAME = "QuestClearVoicePrincess";
    public const string QUEST_LOSE_VOICE_FILENAME = "QuestLoseVoicePrincess";
    public const string QUEST_TREASURE_VOICE_FILENAME = "QuestTreasureVoicePrincess";
    public const string QUEST_START_VOICE_HEAD_FILENAME = "QuestStartVoiceHead";
    public const string QUEST_BOSS_APPEAR_VOICE_HEAD_FILENAME = "QuestBossAppearVoiceHead";
    public const string QUEST_CLEAR_VOICE_HEAD_FILENAME = "QuestClearVoiceHead";
    public const string QUEST_LOSE_VOICE_HEAD_FILENAME = "QuestLoseVoiceHead";
    public const string QUEST_TREASURE_VOICE_HEAD_FILENAME = "QuestTreasureVoiceHead";

    /// <summary>
    /// Three numbered princess battle voice clips plus one damage clip.
    /// </summary>
    public const string QUEST_PRINCESS_BATTLE_VOICE1_FILENAME = "QuestPrincessBattleVoice1";
    public const string QUEST_PRINCESS_BATTLE_VOICE2_FILENAME = "QuestPrincessBattleVoice2";
    public const string QUEST_PRINCESS_BATTLE_VOICE3_FILENAME = "QuestPrincessBattleVoice3";
    public const string QUEST_PRINCESS_DAMAGE_VOICE_FILENAME = "QuestPrincessDamageVoice";

    [SerializeField]
    QuestLoadingTips m_prefabLoadingTips;
    [SerializeField]
    GameObject m_PauseObj;
    [SerializeField]
    GameObject m_PauseMainObj;
    [SerializeField]
    GameObject m_OptionObj;
    [SerializeField]
    QuestContinue m_ContinueObj;
    [SerializeField]
    private QuestWin m_WinObj;
    [SerializeField]
    private QuestLose m_LoseObj;
    [SerializeField]
    QuestTimeup m_TimeUpObj;
    [SerializeField]
    QuestTimeup m_RaidTimeUpObj;
    [SerializeField]
    private QuestBossEffect m_BossEffectObj;
    [SerializeField]
    GameObject m_WinEffect;
    [SerializeField]
    GameObject m_FinishEffect;
    [SerializeField]
    SettingMenu m_SettingObj;
    [SerializeField]
    QuestHeader m_QuestHeader;
    [SerializeField]
    public GameObject m_QuestFooter;
    [SerializeField]
    GameObject m_PrincessTalk;
    [SerializeField]
    GameObject m_DustEffect;
    [SerializeField]
    GameObject m_StartEffect;
    [SerializeField]
    GameObject m_ContinueEffect;
    [SerializeField]
    GameObject m_PauseEffect;
    [SerializeField]
    GameObject m_MoonShop;
    [SerializeField]
    GameObject m_StartRaidEffect;
    [SerializeField]
    public QuestResultTotalDamage m_QuestResultTotalDamage;
    [SerializeField]
    public GameObject ApperEffectObj;
    [SerializeField]
    public GameObject ApperEffectSkipObj;
    /// <summary>
    /// Instance created from ApperEffectObj or ApperEffectSkipObj in CheckEndCreateObj; once it is
    /// non-null, later frames return early, so the appearance effect is spawned at most once.
    /// </summary>
    GameObject ApperEffectHandler;
    [SerializeField]
    QuestSave m_Save = new QuestSave();

    [SerializeField]
    UnitManager m_UnitManager;
    [SerializeField]
    QuestScene m_QuestScene;


    QuestGameData m_ApiData;
    DataQuest m_DataQuest;
    QuestScoreData m_DataQuestScore;
    Stage m_Stage;
    bool m_OnceBossEffect;
    bool m_OnceRareBossEffect;
    bool m_OnceRareBossPopUp;

    //バトル用
    QuestConstants.eKindSpeed m_SpeedMode = QuestConstants.eKindSpeed.Normal;
    QuestConstants.eKindSpeed m_SpeedModeBefore = QuestConstants.eKindSpeed.Normal;
    /// <summary>
    /// Four speed multipliers; the first is zero and the rest rise from 1.0 to 1.6.
    /// </summary>
    float[] m_SpeedTable = new float[]{ 0.0f, 1.0f, 1.3f, 1.6f };
    int m_HandMode;
    bool m_AutoModeFlag;
    [SerializeField]
    private UIButton m_AutoModeButton;
    [SerializeField]
    private List<UISprite> m_SpeedModeMarks;
    [SerializeField]
    private UISprite m_SpeedButton;

    [SerializeField]
    GameObject[] m_TutorialBossSkillMsg;
    [SerializeField]
    UILabel[] m_TutorialBossSkillMsgTxt;
    [SerializeField]
    GameObject m_TutorialBattle06Circle;
    [SerializeField]
    GameObject m_TutorialBattle06Arrow;
    [SerializeField]
    GameObject m_TutorialBattle06Name;
    bool[] m_FlagBossSkillPopup;
    int m_TutorialBossMsgIndex;
    /// <summary>
    /// Current phase; Update switches on it every frame, and the loading methods below advance it.
    /// </summary>
    [SerializeField]
    QuestConstants.eKindQuestTask m_Task;
    [SerializeField]
    QuestConstants.eKindQuestBattleTask m_BattleTask;
    [SerializeField]
    QuestConstants.eKindQuestResult m_QuestResult;
    float m_QuestCnt;
    float m_EnemyAppearCnt;
    float m_QuestCntPrincess;
    int m_DanganTotalFireCnt;
    int m_DanganFireCntLeader;
    int m_DanganFireCntCore1;
    int m_DanganFireCntCore2;
    float m_TotalScore;
    int m_LiveEnemys;
    int m_TotalCoin;
    int m_TotalEnemys;
    int m_TotalMaterials;
    int m_KeyEnemyCnt;
    float m_KeyEnemyTimeCnt;
    /// <summary>
    /// Advanced every frame by QuestUtil.CountFrame before the task switch, so it keeps counting
    /// even in Pause.
    /// </summary>
    float m_QuestTimeCnt = 0;
    int m_ComboCnt;
    int m_ComboCntMax;

    /// <summary>
    /// Wave interval, exposed read-only through APPEARENEMY_WAVETIME.
    /// </summary>
    int m_APPEARENEMY_WAVETIME = 5000;
    public int APPEARENEMY_WAVETIME { get { return m_APPEARENEMY_WAVETIME; } }
    List<TreasureBoxInfo> m_GetTreasures = new List<TreasureBoxInfo>();
    /// <summary>
    /// Starts true and is the only enemy-kill flag given an initial value here.
    /// </summary>
    bool m_FlagAllKillEnemy = true;
    bool m_FlagBoss;
    bool m_FlagRareBoss;

    bool m_FlagDialog;
    bool m_FlagRareBossDialog;
    bool m_FlagSave;
    bool m_FlagEndInit;
    bool m_IsRareBossConfirm;

    int m_MaxDisplayEnemyCount;
    int m_FlagClearQuest;
    int m_FlagNoContinueQuest;
    bool m_EndEffectWin;
    bool m_FlagDrawTutorialPop;

    string m_RareBossTitle = string.Empty;
    string m_RareBossMessage = string.Empty;
    bool m_EnableContinue = true;

    [SerializeField]
    Transform m_ParentStage;
    [SerializeField]
    Transform m_ParentPopup;
    [SerializeField]
    GameObject[] m_TutorialObject;
    [SerializeField]
    UILabel[] m_TutorialMessage;
    public int m_TutorialIndex;

    public bool m_IsTutorialWait;
    public bool m_IsTutorialStepOk = true;

    public GameObject[] m_MessageDialog;
    public GameObject[] m_TargetCircle;
    public GameObject[] m_TargetArrow;
    public GameObject[] m_TargetName;
    private bool isTap;

    [SerializeField]
    GameObject m_TutorialRootMessageDialog;
    [SerializeField]
    GameObject m_BossTutorialRootMessageDialog;
    [SerializeField]
    GameObject m_AutoIconEffect;
    QuestLoadingTips m_LoadingTips;
    NetworkAPI_QuestContinue m_continueProc;
    float m_fCreateCheckTime;
    int AbilityUpdateCnt;

    public float m_StageSpeed = 1.0f;

    bool oneTimeWinFlag = true;
    bool m_IsBossDead = false;
    bool m_IsRareBossDead = false;

    public bool isBigBossQuest;
    public bool isBossAppearEnd;
    public bool isRaidBossBattle;
    public bool isPointQuest;
    public bool isWILIDHUNTQuest;
    public bool isOnceStartRaidWinEffect;
    public bool isBossBattleStart;
    [SerializeField]
    public SkillDialogManager m_SkillDialogManager;
    [SerializeField]
    UISprite m_ScoreSprite;
    [SerializeField]
    public GameObject m_wantedEffect;
    /// <summary>
    /// CheckEndCreateObj handles only 0 and 1; for any other value it skips boss placement but
    /// still hides the header, 2D/3D parent and footer.
    /// </summary>
    public int raidAppearEffectCd;
    Transform hitArea;
    bool isContinueStart;
    HANDLE m_groundRumblSe;
    HANDLE m_shoutSe;
    bool m_IsFromBackGround;
    HANDLE m_seEnemyHandle;

    /// <summary>
    /// Pause state comes from whether m_PauseObj itself is active, not from m_Task.
    /// </summary>
    public bool GetIsPouse()
    {
        return m_PauseObj.activeSelf;
    }

    /// <summary>
    /// Countdown state is read from whether m_PauseEffect is active.
    /// </summary>
    public bool GetIsCountDown()
    {
        return m_PauseEffect.activeSelf;
    }

    /// <summary>
    /// The frame counter advances first, then one handler runs for the current task. Tasks not
    /// listed, such as CreateObjectsEndWait and Error, do nothing, like RestartSaveDataEnd and
    /// Pause.
    /// </summary>
    void Update()
    {
        m_QuestTimeCnt = QuestUtil.CountFrame(m_QuestTimeCnt);

        switch(m_Task)
        {
            case QuestConstants.eKindQuestTask.Battle: Battle(); break;
            case QuestConstants.eKindQuestTask.ResourceLoading: CheckEndResourceLoad(); break;
            case QuestConstants.eKindQuestTask.CreateObjects: CheckEndCreateObj(); break;
            case QuestConstants.eKindQuestTask.StartEffectStart: StartEffect(); break;
            case QuestConstants.eKindQuestTask.EndEffect: EndEffect(); break;
            case QuestConstants.eKindQuestTask.RestartSaveData: RestartSaveData(); break;
            case QuestConstants.eKindQuestTask.RestartSaveDataEnd: break;
            case QuestConstants.eKindQuestTask.Tutorial: TutorialBreak(); break;
            case QuestConstants.eKindQuestTask.Pause: break;
        }
    }

    /// <summary>
    /// Runs the boss BGM selection as a coroutine so the load wait does not block the frame; delay
    /// is passed through to PlayBGM.
    /// </summary>
    public void PlayBgmBoss(float delay = 0)
    {
        StartCoroutine(OnPlayBgmBoss(delay));
    }

    /// <summary>
    /// Branch order sets priority: a nubobo quest wins over a big-boss quest, and every other quest
    /// gets the standard boss BGM. Each branch requests the clip and yields each frame until
    /// IsLoadCompleateBgm reports it ready.
    /// </summary>
    private IEnumerator OnPlayBgmBoss(float delay)
    {
        if (SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo)
        {
            OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_bgm_015_q_battle_nubobo);
            while (!OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_bgm_015_q_battle_nubobo))
            {
                yield return null;
            }
            // The nubobo branch waits one more frame after loading completes before playing; the
            // other branches play on the same frame.
            yield return null;
            OokamiSoundManager.PlayBGM(eBgmId.Bgm_bgm_015_q_battle_nubobo, 0.3f, delay);
        }
        else if(isBigBossQuest)
        {
            // For a big-boss quest nothing happens while any BGM is playing, so the red dragon BGM
            // that CloseLoadingObj starts is not restarted.
            if (!OokamiSoundManager.IsPlayingBGM())
            {
                OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_bgm_016_q_battle_reddragon);
                while (!OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_bgm_016_q_battle_reddragon))
                {
                    yield return null;
                }
                OokamiSoundManager.PlayBGM(eBgmId.Bgm_bgm_016_q_battle_reddragon, 0.3f, delay);

            }
        }
        else
        { 
            OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_Quest_Boss_Battle_Bgm);
            while (!OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_Quest_Boss_Battle_Bgm))
            {
                yield return null;
            }
            OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Boss_Battle_Bgm, 0.3f, delay);
        }

        yield break;
    }

    /// <summary>
    /// Polled each frame in ResourceLoading. Once every resource kind reports loaded, it starts
    /// unit creation and stage setup and only then checks IsError, so both run even when a load
    /// failed.
    /// </summary>
    void CheckEndResourceLoad()
    {
        if (SingletonMonoBehaviour<QuestResourceManager>.Instance.CheckEndLoad(QuestResourceManager.eKindQuestResource.All))
        {
            StartCoroutine(SingletonMonoBehaviour<UnitManager>.Instance.CreateUnits());
            InitStage();
            if (!SingletonMonoBehaviour<QuestResourceManager>.Instance.IsError)
            {
                m_Task = QuestConstants.eKindQuestTask.CreateObjects;
            }
            else
            {
                m_Task = QuestConstants.eKindQuestTask.Error;
                // The error text is the localized failure message, a newline, then the localized
                // code format filled with 101, followed by "-", the load error code, "-" and the
                // resource type.
                InitErrorDialog(TextGetter.Get("Quest_FaildLoadData") + "\n" + string.Format(TextGetter.Get("Quest_Error_Code"), 101).ToString() + "-" + SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourseLoadErrorCode + "-" + SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourseType);
            }
        }
    }

    /// <summary>
    /// Lists resource file names from index onward, 50 per dialog, with entries containing "NG"
    /// wrapped in colour tags. With 120 names, the first dialog shows 0 to 49 and its button calls
    /// this again with 50, then 50 to 99, then 100 to 119 in a final dialog whose button goes to
    /// the title.
    /// </summary>
    void InitDebugErrorDialog(int index = 0)
    {
        int count = 0;
        string message = String.Empty;
        for (var i = index; i < SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourceFileNameList.Count; i++)
        {
            if (SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourceFileNameList[i].Contains("NG"))
                message += "[ff0000]" + SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourceFileNameList[i] + "[ffffff]" + "\n\n";
            else
            message += SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourceFileNameList[i] + "\n\n";
            count++;
            // When the list length is an exact multiple of 50, the last full page still opens as a
            // non-final dialog, and its button leads to a final dialog with an empty message.
            if (count >= 50)
            {
                count = 0;
                ShowDebugErrorDialog(message,false,i+1);
                return;
            }
        }
        ShowDebugErrorDialog(message);
    }

    /// <summary>
    /// The title is built like the one in CheckEndResourceLoad but begins with a fixed literal
    /// instead of a TextGetter string. isEnd chooses the button action: the final page goes to the
    /// title, and any other page reopens the list at index.
    /// </summary>
    void ShowDebugErrorDialog(string message,bool isEnd = true, int index = 0)
    {
        string errMsgTitle = "データ取得に失敗しました" + "\n" + string.Format(TextGetter.Get("Quest_Error_Code"), 101).ToString() + "-" + SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourseLoadErrorCode + "-" + SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourseType;
        if(isEnd)
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnScroll(errMsgTitle, message, ToTitle, null, BaseDialog.eTextAnchor.Center);
        else
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnScroll(errMsgTitle, message, () => { InitDebugErrorDialog(index); return true; }, null, BaseDialog.eTextAnchor.Center);
    }

    /// <summary>
    /// Runs every frame while the task is CreateObjects and never changes m_Task itself, so the
    /// same staging steps repeat each frame. Early returns in the raid branch also skip the header
    /// hiding and the screen check for that frame.
    /// </summary>
    void CheckEndCreateObj()
    {
        if (isBigBossQuest)
        {
            // A big-boss quest freezes speed, places the boss at its initial position in idle, and
            // hides the header, 2D/3D parent and footer.
            ChangeSpeed(QuestConstants.eKindSpeed.Stop);
            m_UnitManager.EnemyManagerClass.BossEnemy.transform.position = m_UnitManager.EnemyManagerClass.m_InitPosBossEnemy;
            m_UnitManager.EnemyManagerClass.BossEnemy.gameObject.SetActive(true);

            m_UnitManager.EnemyManagerClass.BossEnemy.ChangeAnimation(m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj, UnitData.eKindAnimation.Idle, 0);

            // The camera moves only once the boss has reached EndInit, so earlier frames leave it
            // where it was.
            if (m_UnitManager.EnemyManagerClass.BossEnemy.Task == UnitBase.e_KindTask.EndInit)
            {
                SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.transform.position = new Vector3(0, -5, -5);
                SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.transform.position = new Vector3(0, -5, -5);
            }

            m_QuestHeader.gameObject.SetActive(false);
            SingletonMonoBehaviour<QuestEnvironment>.Instance.Parent2D3D.gameObject.SetActive(false);
            m_QuestFooter.gameObject.SetActive(false);
        }

        if (isRaidBossBattle)
        {
            ChangeSpeed(QuestConstants.eKindSpeed.Stop);
            // Raid code 0 always shows the boss. Only when it has reached EndInit with zero HP
            // left are both cameras moved to (0, -12, -1.3) and tilted to -75 degrees on X.
            if (raidAppearEffectCd == 0)
            {
                m_UnitManager.EnemyManagerClass.BossEnemy.transform.position = m_UnitManager.EnemyManagerClass.m_InitPosBossEnemy;
                m_UnitManager.EnemyManagerClass.BossEnemy.gameObject.SetActive(true);

                m_UnitManager.EnemyManagerClass.BossEnemy.ChangeAnimation(m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj, UnitData.eKindAnimation.Idle, 0);

                if (m_UnitManager.EnemyManagerClass.BossEnemy.Task == UnitBase.e_KindTask.EndInit)
                {
                    if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.HpRest == 0)
                    {
                        SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.transform.position = new Vector3(0, -12, -1.3f);
                        SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.transform.rotation = Quaternion.Euler(-75, 0, 0);

                        SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.transform.position = new Vector3(0, -12, -1.3f);
                        SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.transform.rotation = Quaternion.Euler(-75, 0, 0);
                    }
                }
            }
            else if (raidAppearEffectCd == 1)
            {
                // Raid code 1 shows the boss only while it has HP left, and tilts its model parent
                // 15 degrees on X.
                if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.HpRest > 0)
                {

                    m_UnitManager.EnemyManagerClass.BossEnemy.transform.position = m_UnitManager.EnemyManagerClass.m_InitPosBossEnemy;
                    m_UnitManager.EnemyManagerClass.BossEnemy.gameObject.SetActive(true);

                    m_UnitManager.EnemyManagerClass.BossEnemy.ChangeAnimation(m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj, UnitData.eKindAnimation.Idle, 0);
                    m_UnitManager.EnemyManagerClass.BossEnemy.ChildObj.transform.parent.rotation = Quaternion.Euler(15, 0, 0);
                }

                if (ApperEffectObj == null)
                {
                    return;
                }
                if (ApperEffectHandler != null)
                {
                    return;
                }

                // The spawned effect depends on HP: a living boss gets ApperEffectSkipObj, a boss
                // at zero HP gets ApperEffectObj. A missing prefab returns early, so nothing
                // spawns on that frame.
                if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.HpRest > 0)
                {
                    if (ApperEffectSkipObj == null)
                    {
                        return;
                    }
                    ApperEffectHandler = (GameObject)Instantiate(ApperEffectSkipObj);
                }
                else
                {
                    ApperEffectHandler = (GameObject)Instantiate(ApperEffectObj);
                }
                ApperEffectHandler.SetActive(true);

                // Both world and local transforms are set, and the local ones come last, so the
                // effect sits at the origin of m_ParentStage with no rotation and unit scale.
                ApperEffectHandler.transform.parent = m_ParentStage;
                ApperEffectHandler.transform.localScale = Vector3.one;
                ApperEffectHandler.transform.position = Vector3.zero;
                ApperEffectHandler.transform.localPosition = Vector3.zero;

                ApperEffectHandler.transform.rotation = Quaternion.Euler(0, 0, 0);
                ApperEffectHandler.transform.localRotation = Quaternion.Euler(0, 0, 0);
                // At zero HP the child animators of the new effect are switched off through
                // ChildAnimatorAllChange.
                if (SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.HpRest == 0)
                {
                    ChildAnimatorAllChange(ApperEffectHandler, false);
                }
            }
               

            m_QuestHeader.gameObject.SetActive(false);
            SingletonMonoBehaviour<QuestEnvironment>.Instance.Parent2D3D.gameObject.SetActive(false);
            m_QuestFooter.gameObject.SetActive(false);
        }

        // Runs after the branches above, so on screen 10000 it replaces the Stop speed they set
        // with Normal.
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == 10000)
        {
            ChangeSpeed(QuestConstants.eKindSpeed.Normal);
        }
    }

    /// <summary>
    /// Sets CreateObjectsEndWait first, so Update stops calling CheckEndCreateObj while this
    /// coroutine runs. It then plays the loading tips, fades the screen and picks the BGM, and it
    /// sets the next task last.
    /// </summary>
    IEnumerator CloseLoadingObj()
    {
        m_Task = QuestConstants.eKindQuestTask.CreateObjectsEndWait;

        yield return StartCoroutine(PlayTips(QuestLoadingTips.eKind.Quest));

        // Raid battles skip the short 0.1 and 0.2 second pauses around the fade.
        if (!isRaidBossBattle)
        {
            yield return new WaitForSeconds(0.1f);
        }

        bool isWait = true;
        // The fade callback clears isWait, and the loop below yields frames until that happens.
        SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(false, true, () =>
        {
            isWait = false;
        }
        );

        while (isWait)
        {
            yield return null;
        }

        if (!isRaidBossBattle)
        {
            yield return new WaitForSeconds(0.2f);
        }

        // A big-boss quest stops the current BGM at once, waits for the red dragon clip to load
        // and plays it. Any other quest fades the current BGM out over 0.5 seconds.
        if (isBigBossQuest)
        {
            OokamiSoundManager.StopBGM(0);
            OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_bgm_016_q_battle_reddragon);
            while (!OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_bgm_016_q_battle_reddragon))
            {
                yield return null;
            }
            OokamiSoundManager.PlayBGM(eBgmId.Bgm_bgm_016_q_battle_reddragon, 0.3f);
        }
        else
            OokamiSoundManager.StopBGM(0.5f);

        // Without save data the quest goes to the start effect. With save data it goes to
        // RestartSaveData, and the BGM is chosen from the saved battle task.
        if (!m_FlagSave)
        {
            m_Task = QuestConstants.eKindQuestTask.StartEffectStart;
        }
        else
        {
            m_Task = QuestConstants.eKindQuestTask.RestartSaveData;
            // Resume and Normal battle tasks restore field music. Nubobo gets its weak-enemy clip,
            // big-boss and raid quests get nothing new, and other quests pick by WorldCd with
            // Normal as the default. These are the clips StartLoadResource requests, and they are
            // played here without polling for load completion.
            if (m_BattleTask == QuestConstants.eKindQuestBattleTask.Resume || m_BattleTask == QuestConstants.eKindQuestBattleTask.Normal)
            {
                if (SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo)
                {
                    OokamiSoundManager.PlayBGM(eBgmId.Bgm_bgm_018_q_battle_weakenemy_nubobo, 0.3f);
                }
                else
                {
                    if (isBigBossQuest || isRaidBossBattle)
                    {
                        // NOOP 
                    }
                    else
                    {
                        switch (m_DataQuest.WorldCd)
                        {
                            case (int)QuestConstants.eKindType.Normal:
                                OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_01_Bgm, 0.3f);
                                break;
                            case (int)QuestConstants.eKindType.Event:
                                OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_Event_01_Bgm, 0.3f);
                                break;
                            case (int)QuestConstants.eKindType.Guerrilla:
                                OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_Guerrilla_01_Bgm, 0.3f);
                                break;
                            default:
                                OokamiSoundManager.PlayBGM(eBgmId.Bgm_Quest_Battle_01_Bgm, 0.3f);
                                break;
                        }
                    }
                }
            }
            else
            {
                // Any other battle task restores the boss BGM through PlayBgmBoss, except on a
                // big-boss quest where the red dragon BGM is already playing.
                if (!isBigBossQuest)
                {
                    PlayBgmBoss();
                }
            }
        }
    }
    /// <summary>
    /// Starts the screen fade, hides the indicator, starts the Init coroutine, sends the tutorial
    /// tracking token and closes the banner, in that order.
    /// </summary>
    void Start()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(true, true, null, 1f);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
        StartCoroutine(Init());
        SendQuestStart2Event();
        NoahUnity.OokamiNoahHandler.Instance.CloseBanner();
    }

    /// <summary>
    /// Sends a tracking token only when the tutorial state index is exactly 8, 13 or 16, each with
    /// its own tracking point; every other index sends nothing.
    /// </summary>
    void SendQuestStart2Event()
    {
        if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex == 8)
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0090_Quest01Start, 0);
        }
        else if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex == 13)
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0140_Quest02Start, 0);
        }
        else if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex == 16)
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0190_Quest03Start, 0);
        }
    }

    /// <summary>
    /// Requests the BGM first, using the same choice as CloseLoadingObj: nubobo, then big boss,
    /// then WorldCd with Normal as the default. Asset requests follow in groups separated by
    /// single-frame yields, so the requests are spread over several frames.
    /// </summary>
    IEnumerator StartLoadResource()
    {
        if (SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo)
        {
            OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_bgm_018_q_battle_weakenemy_nubobo);
        }
        else
        {
            if (isBigBossQuest)
            {
                OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_bgm_016_q_battle_reddragon);
            }
            else
            {
                switch (m_DataQuest.WorldCd)
                {
                    case (int)QuestConstants.eKindType.Normal:
                        OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_Quest_Battle_01_Bgm);
                        break;
                    case (int)QuestConstants.eKindType.Event:
                        OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_Quest_Battle_Event_01_Bgm);
                        break;
                    case (int)QuestConstants.eKindType.Guerrilla:
                        OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_Quest_Battle_Guerrilla_01_Bgm);
                        break;
                    default:
                        OokamiSoundManager.LoadResourceBgm(eBgmId.Bgm_Quest_Battle_01_Bgm);
                        break;
                }
            }

        }

        yield return null;

        // Each file list comes from UnitManager and is passed to the matching QuestResourceManager
        // loader.
        List<string> modelFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetModelFileNames();
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadUnitModel(modelFileNames);

        List<string> motionFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetMotionFileNames();
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadUnitMotion(motionFileNames);

        List<string> texFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetModelTexFileNames();
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadUnitTexture(texFileNames);

        List<string> cargoBodyTexFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetCargoBodyTexFileNames();
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadCargoBodyTexture(cargoBodyTexFileNames);

        List<string> cargoIconTexFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetCargoIconTexFileNames();
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadCargoIconTexture(cargoIconTexFileNames);

        List<string> weaponRFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetWeaponRFileNames();
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadWeaponModelR(weaponRFileNames);

        List<string> weaponLFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetWeaponLFileNames();
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadWeaponModelL(weaponLFileNames);

        yield return null;

        List<string> weaponShotFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetWeaponShotFileNames();
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadWeaponEffectShot(weaponShotFileNames);

        // One name list feeds both the tail and shock effect loaders, and hit effects are
        // requested with the right-hand weapon names.
        List<string> weaponShockOrTailFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetWeaponShockOrTailFileNames();
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadWeaponEffectTail(weaponShockOrTailFileNames);
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadWeaponEffectShock(weaponShockOrTailFileNames);
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadWeaponEffectHit(weaponRFileNames);

        yield return null;

        // Stage model, stage object and background texture come from the quest data's asset names.
        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadStage(m_DataQuest.StageAssetName);

        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadStageObj(m_DataQuest.ObjAssetName);

        SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadStageBgTex(m_DataQuest.BgAssetName);

        // The three debug stage resource kinds are marked as not loaded instead of being
        // requested.
        SingletonMonoBehaviour<QuestResourceManager>.Instance.NotLoadResource(QuestResourceManager.eKindQuestResource.DebugStageModel);
        SingletonMonoBehaviour<QuestResourceManager>.Instance.NotLoadResource(QuestResourceManager.eKindQuestResource.DebugStageBgTex);
        SingletonMonoBehaviour<QuestResourceManager>.Instance.NotLoadResource(QuestResourceManager.eKindQuestResource.DebugStageObjModel);

        yield return null;

        List<string> skillEffectFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetSkillResourceName();

        // An empty skill list marks the SkillEffect kind as not loaded instead of calling
        // LoadSkillEffect with nothing.
        if (skillEffectFileNames.Count > 0)
        {
            SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadSkillEffect(skillEffectFileNames);
        }
        else
        {
            SingletonMonoBehaviour<QuestResourceManager>.Instance.NotLoadResource(QuestResourceManager.eKindQuestResource.SkillEffect);
        }

        SingletonMonoBehaviour<UnitManager>.Instance.LoadUnitVoice();

        yield return null;
    }
}
