/*
 * Shows the single-battle activity log and chat as scroll lists, each with a compact and a
 * full-screen variant, and lights a notice mark when new entries arrive. Each frame, Update has
 * CheckCreateList compare the stored last log timestamp or last chat id with the battle manager's
 * current value. When they differ, OnCreateList rebuilds both lists of the selected type through
 * OnCreateList2, and m_isListCreateDisable stops another rebuild from starting while one runs. The
 * Activity and Chat buttons switch type or toggle full screen through OnChangeType, and
 * UpdateScrollListDisp leaves at most one of the four creators active.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SingleBattleLogMenu : OokamiBaseMenu
{
    /// <summary>
    /// Values index m_isCreateListInits, one slot per scroll list; Num is the slot count.
    /// </summary>
    private enum eListKind
    {
        Log,
        LogFull,
        Chat,
        ChatFull,
        Num
    };

    // スクロールリスト生成する際の通常ログ数
    private const ushort CONST_CREATE_NORMAL_COUNT = 15;
    /// <summary>
    /// Amount added to the local y of the chat list, log list and bottom root in PreviousInit when
    /// the battle code is POST_PROC_BATCH.
    /// </summary>
    private const int CONST_WINDOW_WATCHING = 210;
    /// <summary>
    /// Sprite names for the full-screen button: the close sprite while full screen is on, the list
    /// sprite otherwise.
    /// </summary>
    private const string CONST_SPRITE_BTN_CLOSE = "singlebattle_btn_close01";
    private const string CONST_SPRITE_BTN_OPEN = "singlebattle_btn_list01";

    //! カスタム入力UI
    [SerializeField] private GameObject m_rootInput = null;
    [SerializeField] private UILabel m_lblInputArea = null;
    [SerializeField] private UIButton m_btnStampOpen = null;

    //! ログ一覧
    [SerializeField] private GameObject m_rootBottom = null;
    [SerializeField] private UISprite m_sprBg = null;
    [SerializeField] private UISprite m_sprChatMark = null;
    [SerializeField] private UISprite m_sprActivityMark = null;
    [SerializeField] private UIButton m_btnChat = null;
    [SerializeField] private UIButton m_btnActivity = null;
    [SerializeField] private UIButton m_btnFullScreen = null;
    [SerializeField] private GuildBattleMenuActivityGridItemContainer m_prefabActivityContainer = null;
    [SerializeField] private GuildBattleMenuActivityGridItemContainer m_prefabActivityNormalContainer = null;
    [SerializeField] private GuildMenuChatGridItemContainer m_prefabChatContainer = null;
    [SerializeField] private ScrollListCreator m_creatorLog = null;
    [SerializeField] private ScrollListCreator m_creatorLogFullScreen = null;
    [SerializeField] private ScrollListCreator m_creatorChat = null;
    [SerializeField] private ScrollListCreator m_creatorChatFullScreen = null;
    [SerializeField] private GuildBattleChatMessagePoolGenerator m_ChatMessageGenerator = null;

    /// <summary>
    /// True selects the activity log and false the chat; this decides which lists CheckCreateList
    /// and OnCreateList build and which creator is shown.
    /// </summary>
    private bool m_isSelectTypeLog = false;
    /// <summary>
    /// Held true for the length of OnCreateList, so Update cannot start a second, overlapping build
    /// coroutine.
    /// </summary>
    private bool m_isListCreateDisable = false;       // リスト生成の禁止
    private bool m_isFullScreen = false;

    // リスト初期化済み管理
    private bool[] m_isCreateListInits = new bool[(int)eListKind.Num];

    private int m_InputDialogCode;
    private string m_strInputText = string.Empty;

    /// <summary>
    /// Last log timestamp and last chat id the lists were built from; a rebuild happens only when
    /// the manager reports a different value.
    /// </summary>
    private long m_lCreateLogLastTimeStamp = 0;
    private long m_lCreateChatLastId = 0;
    /// <summary>
    /// Last values seen while the matching list was visible; each mark icon lights while the
    /// manager's current value differs from these.
    /// </summary>
    private long m_lTmpActivityTimeStamp = 0;
    private long m_lTmpTrnGuildChatId = 0;

    public SingleBattleLogMenu() { }

    /// <summary>
    /// Registers this screen and the chat stamp setup screen for preloading, and subscribes
    /// OnReciveMessage to the battle manager's messages.
    /// </summary>
    void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.SingleBattleLogMenu);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuChatStampSetupMenu);      // チャットのコールバック用

        SingletonMonoBehaviour<GuildBattleManager>.Instance.AddSendCallbackMessage(OnReciveMessage);
    }

    void Start()
    {
        BaseMenuStart();

        for (int i = 0; i < (int)eListKind.Num; ++i)
        {
            // All four list kinds start flagged as unbuilt, so each one's first build fills its
            // creator without waiting.
            m_isCreateListInits[i] = true;
        }

        // 入力エリアの初期位置を調整
        {
            // Starts the input root pushed down by one screen height, converted to game units
            // through Configuration.DisplayToGame.
            float posy = -Configuration.DisplayToGame(Screen.height);
            m_rootInput.transform.SetPosY(posy);
        }

        // スタンプ初期化
        StartCoroutine(SetupStamp());

        // Must be active before OnChangeFullScreen runs, because UpdateScrollListDisp shows a
        // compact list only while m_rootBottom is active.
        m_rootBottom.SetActive(true);				//!< @fix #10999 フルスクリーンで起動したときの対策
        // The log type is selected before leaving full screen, so the compact log list is the one
        // shown at start.
        m_isSelectTypeLog = true;
        OnChangeFullScreen(false);
    }

    private void OnEnable()
    {
        // Reapplies the chat stamp size each time the menu is enabled.
        GuildMenuChatGridItemParts.SetStampSize(160);
    }

    void Update()
    {
        // Order each frame: self-delete check, rebuild if new data, mark the visible list's latest
        // entry as seen, then refresh both mark icons.
        CheckSelfDelete();

        if (CheckCreateList())
        {
            StartCoroutine(OnCreateList());
        }

        // While either log list is visible, the latest timestamp is marked as seen, so the
        // activity mark stays off; once hidden, a new timestamp lights it.
        if ((m_creatorLog.gameObject.activeSelf || m_creatorLogFullScreen.gameObject.activeSelf))
        {
            OnUpdateTmpActivityTimeStamp();
        }
        UpdateMarkIcon(IsActivityMarkDisp(), m_sprActivityMark);

        // Also copies the id while it is still 0, so chat that exists at start does not light the
        // mark: on the first frame 0 becomes the current id, say 42, and the mark stays off until
        // the id moves past 42.
        if (m_creatorChat.gameObject.activeSelf || m_creatorChatFullScreen.gameObject.activeSelf || m_lTmpTrnGuildChatId == 0)
        {
            OnUpdateTmpChatId();
        }
        UpdateMarkIcon(IsChatMarkDisp(), m_sprChatMark);
    }

    // 初期場所を指定する場合
    public override void PreviousInit()
    {
        // ANC攻撃は特別処理
        if (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == GuildBattleManager.BattleCd.POST_PROC_BATCH)
        {
            // ANC演出の位置調整
            {
                // For POST_PROC_BATCH, the chat list, log list and bottom root are each raised by
                // CONST_WINDOW_WATCHING (210) in local y.
                Vector3 vPosition = m_creatorChat.gameObject.transform.localPosition;
                vPosition.y += CONST_WINDOW_WATCHING;
                m_creatorChat.gameObject.transform.localPosition = vPosition;
            }
            {
                Vector3 vPosition = m_creatorLog.gameObject.transform.localPosition;
                vPosition.y += CONST_WINDOW_WATCHING;
                m_creatorLog.gameObject.transform.localPosition = vPosition;
            }
            {
                Vector3 vWork = m_rootBottom.gameObject.transform.localPosition;
                vWork.y += CONST_WINDOW_WATCHING;
                m_rootBottom.gameObject.transform.localPosition = vWork;
            }
        }

        // スクロールリストの初期化
        m_creatorLog.AutoResize();
        // ページ送りの位置によるセットアップ演出を禁止
        m_creatorLog.SetSetupAnim(false, true);
        // Each creator gets its own finish callback, which pads the height of the last item's
        // panel after a build.
        m_creatorLog.SetInitFinishCallback(ScrollListInitCallbackLog);

        // スクロールリストの初期化
        m_creatorLogFullScreen.AutoResize(0, 30);
        // ページ送りの位置によるセットアップ演出を禁止
        m_creatorLogFullScreen.SetSetupAnim(false, true);
        m_creatorLogFullScreen.SetInitFinishCallback(ScrollListInitCallbackLogFullScreen);

        // スクロールリストの初期化
        m_creatorChat.AutoResize();
        // ページ送りの位置によるセットアップ演出を禁止
        m_creatorChat.SetSetupAnim(false, true);
        m_creatorChat.SetInitFinishCallback(ScrollListInitCallbackChat);

        // スクロールリストの初期化
        m_creatorChatFullScreen.AutoResize(0, 30);
        // ページ送りの位置によるセットアップ演出を禁止
        m_creatorChatFullScreen.SetSetupAnim(false, true);
        m_creatorChatFullScreen.SetInitFinishCallback(ScrollListInitCallbackChatFullScreen);
    }

    /// <summary>
    /// Runs after a compact log build and adds 30 to the last item's panel height, so 100 becomes
    /// 130; lists with one item or none are left unchanged.
    /// </summary>
    private void ScrollListInitCallbackLog()
    {
        // リストの位置を調整
        List<BaseListItemContainer> listItemList = m_creatorLog.GetListItems();
        if (listItemList != null && listItemList.Count > 1)
        {
            int end_no = listItemList.Count - 1;
            int panel_height = listItemList[end_no].GetPanelHeight();
            listItemList[end_no].SetPanelHeight(panel_height + 30);
        }
    }

    /// <summary>
    /// Same as the compact log callback but pads by 80, so 100 becomes 180.
    /// </summary>
    private void ScrollListInitCallbackLogFullScreen()
    {
        // リストの位置を調整
        List<BaseListItemContainer> listItemList = m_creatorLogFullScreen.GetListItems();
        if (listItemList != null && listItemList.Count > 1)
        {
            int end_no = listItemList.Count - 1;
            int panel_height = listItemList[end_no].GetPanelHeight();
            listItemList[end_no].SetPanelHeight(panel_height + 80);
        }
    }

    private void ScrollListInitCallbackChat()
    {
        // リストの位置を調整
        List<BaseListItemContainer> listItemList = m_creatorChat.GetListItems();
        if (listItemList != null && listItemList.Count > 1)
        {
            int end_no = listItemList.Count - 1;
            int panel_height = listItemList[end_no].GetPanelHeight();
            listItemList[end_no].SetPanelHeight(panel_height);
        }
    }

    /// <summary>
    /// Pads by 50 only when the built item count equals the manager's chat list count, that is,
    /// once the full chat list holds every entry.
    /// </summary>
    private void ScrollListInitCallbackChatFullScreen()
    {
        // リストの位置を調整
        List<BaseListItemContainer> listItemList = m_creatorChatFullScreen.GetListItems();           // 確実にホームのリストと一致する
        if (listItemList != null && listItemList.Count == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetChatList().Count)
        {
            int end_no = listItemList.Count - 1;
            int panel_height = listItemList[end_no].GetPanelHeight();
            listItemList[end_no].SetPanelHeight(panel_height + 50);
        }
    }

    // スタンプ画像の設定
    IEnumerator SetupStamp()
    {
        yield break;
    }

    // 仮の入力エリアをクリックした
    public void OnClickInput()
    {
    }

    /**
     * ログリストかチャットリストか切り分け
     */
    private bool CheckCreateList()
    {
        // No build while one is already running or before the battle manager finishes
        // initializing.
        if (m_isListCreateDisable || !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsInitializeEnd())
        {
            return false;
        }

        // Log type: build only when the latest log timestamp changed and the activity list has
        // entries.
        if (m_isSelectTypeLog)
        {
            // 同じか
            if (m_lCreateLogLastTimeStamp == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp())
            {
                return false;
            }
            // nullか
            List<GuildBattleActivityList> list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetActivityList();
            if (list == null || list.Count <= 0)
            {
                return false;
            }
        }
        else
        {
            // 同じか
            if (m_lCreateChatLastId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId())
            {
                return false;
            }
            // nullか
            List<GuildActivityChatList> m_ChatList = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetChatList();

            if (m_ChatList == null || m_ChatList.Count <= 0)
            {
                return false;
            }
        }

        // Reached only when the selected type has a new value and data to show.
        return true;
    }

    // リスト生成
    private IEnumerator OnCreateList()
    {
        // Botデータを見ているときはリストを更新しない
        // ページングが発生するときの挙動が怪しい為
        if (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
        {
            // Returns before the disable flag and the stored timestamp or id are set, so
            // CheckCreateList keeps returning true and this coroutine is started again each frame
            // while the mission flag holds.
            yield break;
        }

        // Cleared at the end, after both lists of the selected type are built.
        m_isListCreateDisable = true;

        if (m_isSelectTypeLog == true)
        {
            List<GuildBattleActivityList> list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetActivityList();

            // Stored before building, so the same timestamp will not trigger another rebuild.
            m_lCreateLogLastTimeStamp = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp();

            {
                // The compact log keeps only summary entries and is capped at
                // CONST_CREATE_NORMAL_COUNT (15) through create_max_count.
                List<GuildBattleActivityList> log_list = new List<GuildBattleActivityList>();
                for (int i = 0; i < list.Count; i++)
                {
                    GuildBattleActivityList log = list[i];
                    if (log.m_bSummaryFlag == false)
                    {
                        continue;
                    }

                    log_list.Add(log);
                }
                // Awaited, so the full-screen list is built only after the compact one finishes.
                yield return StartCoroutine(OnCreateList2(log_list, eListKind.Log, m_creatorLog, m_prefabActivityNormalContainer, CONST_CREATE_NORMAL_COUNT));
            }

            {
                // The full-screen log also keeps only summary entries, each wrapped with its
                // unit's number, sprite name and atlas.
                List<GuildBattleMenuLogListItem.InitData> init_list = new List<GuildBattleMenuLogListItem.InitData>();
                for (int i = 0; i < list.Count; i++)
                {
                    GuildBattleActivityList activity = list[i];
                    if (activity.m_bSummaryFlag == false)
                    {
                        continue;
                    }

                    GuildBattleUnitInfo info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(activity.m_lUsrUserId);
                    if (info != null)
                    {
                        init_list.Add(new GuildBattleMenuLogListItem.InitData(info.m_nNo, info.m_strSpriteName, info.m_uiAtlas, activity, 0));
                    }
                    else
                    {
                        // With no unit info, the entry gets number -1, an empty sprite name and a
                        // null atlas.
                        init_list.Add(new GuildBattleMenuLogListItem.InitData(-1, string.Empty, null, activity, 0));
                    }
                }
                yield return StartCoroutine(OnCreateList2(init_list, eListKind.LogFull, m_creatorLogFullScreen, m_prefabActivityContainer));
            }
        }
        else
        {
            // チャットのログを生成
            List<GuildActivityChatList> m_ChatList = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetChatList();
            List<GuildActivityUserList> m_UserList = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetChatUserList();

            // Chat data is built once and shared by the compact and full-screen chat lists.
            List<GuildMenuChatGridItemParts.ChatData> chatdata_list = new List<GuildMenuChatGridItemParts.ChatData>();
            long my_usr_user_id = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
            UIAtlas atlas_guild_battle = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildBattleAtlas();
            for (int i = 0; i < m_ChatList.Count; i++)
            {
                GuildActivityChatList chat = m_ChatList[i];
                GuildActivityUserList user = null;
                // Linear search for the speaker in the user list; user stays null when no id
                // matches, and each chat scans the whole user list.
                for (int j = 0; j < m_UserList.Count; j++)
                {
                    if (m_UserList[j].m_UsrUserId == chat.m_UsrUserId)
                    {
                        user = m_UserList[j];
                        break;
                    }
                }

                UIAtlas chat_stamp_atlas = null;
                string sprite_name = string.Empty;
                int stamp_id = GuildDataManager.OnParseChatStampId(chat.m_strMessage);
                // A stamp id of -1 marks a plain text message, which keeps the empty sprite name
                // and the null atlas.
                if (stamp_id != -1)
                {
                    sprite_name = GuildDataManager.MakeChatStampSpriteName(stamp_id);       // スタンプ番号に応じてスプライト名を作成
                    chat_stamp_atlas = GuildDataManager.GetChatStampAtlas(stamp_id);
                }

                GuildBattleUnitInfo info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(chat.m_UsrUserId);

                // A message counts as the player's own when its user id equals the logged-in
                // player's id.
                bool isMyTalk = (my_usr_user_id == chat.m_UsrUserId);
                // The unit number is -1 when the speaker has no unit info.
                chatdata_list.Add(new GuildMenuChatGridItemParts.ChatData(isMyTalk, user, chat, sprite_name, chat_stamp_atlas,
                                                                              (info != null) ? info.m_nNo : -1, atlas_guild_battle));
            }

            // Stored before the lists are built, so new chat arriving during the build triggers
            // the next rebuild.
            m_lCreateChatLastId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId();

            // The compact chat list is capped at 15 entries; the full-screen one uses the default
            // -1 with no cap passed.
            yield return StartCoroutine(OnCreateList2(chatdata_list, eListKind.Chat, m_creatorChat, m_prefabChatContainer, CONST_CREATE_NORMAL_COUNT));
            yield return StartCoroutine(OnCreateList2(chatdata_list, eListKind.ChatFull, m_creatorChatFullScreen, m_prefabChatContainer));
        }

        // Clears the shared creator and prefab fields and lets Update start the next build.
        m_creator = null;
        prefabItems = null;
        m_isListCreateDisable = false;

        yield break;
    }

    // リスト生成
    private IEnumerator OnCreateList2<T>(List<T> dataList,
                                            eListKind kind,
                                            ScrollListCreator creator,
                                            GridListItemContainer container,
                                            int create_max_count = -1)
    {
        // True means this list kind has never been built. A later build waits first for the
        // creator's previous build to finish, since initFinish is set only at the end of a build.
        m_isInit = m_isCreateListInits[(int)kind];

        // The shared creator field is set before waiting, because both the wait loop and
        // CreateListReverse use it.
        m_creator = creator;
        if (m_isInit == false)
        {
            while (m_creator.initFinish == false)
            {
                yield return null;
            }
        }

        // Item prefab used by CreateListReverse for this build.
        prefabItems = container;
        m_creator.SetPageProcEnabled(true);
        CreateListReverse<T>(dataList, 1, create_max_count);		// 逆で並べる
        // After this, later builds of the same kind first wait for the creator's previous build to
        // finish.
        m_isCreateListInits[(int)kind] = false;

        // Waits for the creator to report its build finished, so OnCreateList's yield return
        // covers the whole build.
        while (m_creator.initFinish == false)
        {
            yield return null;
        }

        yield break;
    }

    /**
     * フルスクリーンの有効、無効切替
     */
    private void OnChangeFullScreen(bool isEnable)
    {
        // Sets both variants first; UpdateScrollListDisp then narrows them down to the one list of
        // the selected type.
        m_isFullScreen = isEnable;

        m_creatorLog.gameObject.SetActive(!isEnable);
        m_creatorLogFullScreen.gameObject.SetActive(isEnable == true);
        m_creatorChat.gameObject.SetActive(!isEnable);
        m_creatorChatFullScreen.gameObject.SetActive(isEnable == true);
        if (isEnable == true)
        {
            // Full screen shows the background at 0.85 alpha; leaving it sets alpha 0 and hides
            // the background.
            m_sprBg.alpha = 0.85f;
            m_sprBg.gameObject.SetActive(true);
        }
        else
        {
            m_sprBg.alpha = 0;
            m_sprBg.gameObject.SetActive(false);
        }

        UpdateScrollListDisp();
    }

    /**
     * 表示リスト更新
     */
    private void UpdateScrollListDisp()
    {
        // Full screen shows only the full list of the selected type and hides both compact lists.
        if (m_isFullScreen)
        {
            m_creatorLogFullScreen.gameObject.SetActive(m_isSelectTypeLog);
            m_creatorChatFullScreen.gameObject.SetActive(!m_isSelectTypeLog);
            m_creatorLog.gameObject.SetActive(false);
            m_creatorChat.gameObject.SetActive(false);
        }
        else
        {
            // Compact lists also need m_rootBottom active; if it is not, no list is shown.
            m_creatorLog.gameObject.SetActive(m_isSelectTypeLog && m_rootBottom.activeSelf);
            m_creatorChat.gameObject.SetActive(!m_isSelectTypeLog && m_rootBottom.activeSelf);
            m_creatorLogFullScreen.gameObject.SetActive(false);
            m_creatorChatFullScreen.gameObject.SetActive(false);
        }

        // ボタン状態
        m_btnFullScreen.normalSprite = m_isFullScreen ? CONST_SPRITE_BTN_CLOSE : CONST_SPRITE_BTN_OPEN;
    }

    /**
     * ログ、チャットの切替
     */
    private void OnChangeType(bool isLogEnable)
    {
        // Only the type changes; the full-screen state is kept.
        m_isSelectTypeLog = isLogEnable;

        UpdateScrollListDisp();
    }

    /**
     * ログ、チャットの切替
     */
    private void OnChangeType(bool changeLog, bool isActiveSelf)
    {
        // Full screen: the other type's button switches type and the same type's button leaves
        // full screen. Compact: tapping the button of the visible list enters full screen, and
        // tapping the button of a hidden list switches to its type. In compact log view, Activity
        // enters full screen and Chat switches to chat.
        if (m_isFullScreen)
        {
            // 現在表示中の物と異なる物だったら
            // 切替
            if (m_isSelectTypeLog != changeLog)
            {
                OokamiSoundManager.PlaySeOk();
                OnChangeType(changeLog);
            }
            else
            {
                // 閉じる
                OokamiSoundManager.PlaySeOk();
                OnChangeFullScreen(false);
            }
        }
        else
        {
            if (isActiveSelf)
            {   // 現在表示中の物と同じ物だったら
                // フルスクリーン化
                if (m_isSelectTypeLog == changeLog)
                {
                    OokamiSoundManager.PlaySeOk();
                    OnChangeFullScreen(true);
                }
            }
            else
            {
                OokamiSoundManager.PlaySeOk();
                OnChangeType(changeLog);
            }
        }
    }

    /**
    * マークアイコン
    */
    private void UpdateMarkIcon(bool isActive, UISprite icon)
    {
        // The notice sound plays only when the icon goes from hidden to shown, not on every frame
        // it stays shown.
        if (!icon.gameObject.activeSelf && isActive)
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_User_Notice);
        }
        icon.gameObject.SetActive(isActive);
    }

    private bool IsChatMarkDisp()
    {
        // Lit while the manager's last chat id differs from the one last seen.
        return (m_lTmpTrnGuildChatId != SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId());
    }

    private void OnUpdateTmpChatId()
    {
        m_lTmpTrnGuildChatId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId();
    }

    private bool IsActivityMarkDisp()
    {
        // Lit while the manager's last log timestamp differs from the one last seen.
        return (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp() != m_lTmpActivityTimeStamp);
    }

    /**
    * 進行ログリストの一時保存時間更新
    */
    private void OnUpdateTmpActivityTimeStamp()
    {
        m_lTmpActivityTimeStamp = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp();
    }

    //　チャット送信（ネットワーク）
    private void OnApiSendChat(string message, bool isShout = false, bool isShowIndicator = true)
    {
        NetworkAPI_GuildSendChat api = new NetworkAPI_GuildSendChat();
        // Sends the message with the manager's last chat id, along with the shout and indicator
        // flags.
        api.Run(message, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId(), isShout, isShowIndicator);
    }

    /**
     * 外からくるメッセージ群
     */
    private void OnReciveMessage(GuildBattleManager.eMessage message, object param)
    {
        // Plain chat sends go out without the indicator, and sends after an attack or interference
        // show it; pushed chat and activity lists go to the message generator.
        switch (message)
        {
            case GuildBattleManager.eMessage.SendChatMessage:
                OnApiSendChat((string)param, isShowIndicator: false);
                break;

            case GuildBattleManager.eMessage.IndicationEndSendAttack:
            case GuildBattleManager.eMessage.IndicationEndSendInterference:
                if (message == GuildBattleManager.eMessage.IndicationEndSendAttack ||
                    message == GuildBattleManager.eMessage.IndicationEndSendInterference)
                {
                    OnApiSendChat((string)param, isShowIndicator: true);
                }
                break;

            // ゼロ秒割込み用受信
            case GuildBattleManager.eMessage.ActivityChatList:
                // The param is cast with as, so a payload of the wrong type reaches the generator
                // as null.
                m_ChatMessageGenerator.OnReciveChatList(param as List<GuildActivityChatList>);
                break;

            // ゼロ秒割込み用受信
            case GuildBattleManager.eMessage.ActivityList:
                m_ChatMessageGenerator.OnReciveActivityList(param as List<GuildBattleActivityList>);
                break;

            default:
                break;
        }
    }

    // スタンプを開く
    private void OpenStampDialog(GuildChatStampDialog.eCategory category, Action callback = null)
    {
        // The stamp or phrase picked in the dialog is sent as a chat message with the indicator,
        // then the optional callback runs.
        GuildDataManager.OpenChatStampDialog(category, (result_data) => {

            // スタンプ情報から生成する
            string message = result_data.m_strMessage;
            OnApiSendChat((string)message, isShowIndicator: true);

            if (callback != null)
            {
                callback();
            }
        });	// スタンプ画面内によるコールバック
    }

    // フルスクリーンボタン
    public void OnClickFullScreen()
    {
        // Taps are ignored while a battle effect is playing.
        if (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetIsPlayingEffect())
        {
            return;
        }

        // Counts the tap only when a tutorial manager instance exists.
        if (SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance)
        {
            SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd();
        }
        OokamiSoundManager.PlaySeOk();
        {
            // The external callback gets the new state before the local switch is made.
            Action<bool> callback = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetSingleBattleFullScreenBtnCallback();
            if (callback != null)
            {
                callback(!m_isFullScreen);
            }
        }
        OnChangeFullScreen(!m_isFullScreen);
    }

    /**
    * アクティビティボタン
    */
    public void OnClickActivity()
    {
        // Passes whether the compact log list is visible, which decides between switching type and
        // entering full screen.
        OnChangeType(true, m_creatorLog.gameObject.activeSelf);
    }

    /**
    * チャットボタン
    */
    public void OnClickChat()
    {
        // Passes whether the compact chat list is visible, with the same meaning as for the
        // Activity button.
        OnChangeType(false, m_creatorChat.gameObject.activeSelf);
    }

    // スタンプボタン
    public void OnClickStamp()
    {
        OokamiSoundManager.PlaySeOk();
        // Reopens the stamp dialog on the category returned by
        // GuildDataManager.GetOpenStampDialogCategoryPrev.
        OpenStampDialog(GuildDataManager.GetOpenStampDialogCategoryPrev(), null);
    }

    // 定型文ボタン
    public void OnClickFixedPhrase()
    {
        OokamiSoundManager.PlaySeOk();
        OpenStampDialog(GuildChatStampDialog.eCategory.FixedPhrase, null);
    }

    // カスタムダイアログの閉じるボタンは閉じる処理を要求するのみ
    private void OnClickClose(System.Object param)
    {
        //! 入力した文字列を継承する
        InputTextDialog dialog = param as InputTextDialog;
        // Keeps the typed text in m_strInputText.
        m_strInputText = dialog.GetWriteMessage();
    }

    // ギルドチャットの下に隠す
    public override void ScreenIn(BaseMenu.OnComplete _callback)
    {
        // Puts the menu at x 0 and reports screen-in as complete at once, with no animation.
        gameObject.transform.SetPosX(0.0f);
        CompleteScreenInHandler(_callback);
    }
}
