/*
 * Runs the quest sortie-preparation screen. On each enable it takes the chosen quest from scene
 * transfer data, shows its name and difficulty, and fills a CenterRoot carousel with one party
 * item per deck slot. Centering an item through OnCenter sets m_selectNo and the player's
 * CurrentDeckNo, and GoToQuestProc later sends that number to the quest-start API. Flicks read in
 * Update either scroll the carousel or switch the centered party's layout. After a successful
 * start, SuccessProc waits for parsing and then moves to the quest menu or a prologue story.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestPrepareMenu : OokamiBaseMenu
{
    [SerializeField]
    private CenterRoot m_root;

    [SerializeField]
    private ICenterItem m_partyObj;

    [SerializeField]
    private UILabel m_questName;

    [SerializeField]
    private UISprite m_questDifficulty;

    [SerializeField]
    private GameObject m_cautionSprite;

    private bool m_isInitCenterRoot = false;

    private QuestListData m_tmpData;

    /// <summary>
    /// Set once the first Init has finished; later enables reuse the existing carousel items and
    /// only re-attach the detail handler.
    /// </summary>
    private bool m_IsInit = false;

    /// <summary>
    /// Blocks repeated sortie taps. It is reset when a check rejects the sortie or the request
    /// fails, and it stays set after success.
    /// </summary>
    private bool clicked;

    private string m_difficulty;

    private bool m_isBackWildHunt;

    /// <summary>
    /// Kept across enables so that Init can re-center on the same party.
    /// </summary>
    private int m_centerItemIndex = 0;

    /// <summary>
    /// Initializer of the centered item and the target of ChangeLayoutCallback; it is null until
    /// OnCenter first runs.
    /// </summary>
    private UnitPartyPrepareInit m_centerObj;

    private bool m_isWallEnable = false;
    /// <summary>
    /// Current layout state, true at start. Only OnCenterItemChangeCallback changes it, and the
    /// title bar's right button text is derived from it.
    /// </summary>
    private bool m_isWall = true;

    private TitleBarPrefab m_title;

    /// <summary>
    /// Deck number sent with the quest start. It starts from CurrentDeckNo and is then replaced by
    /// the centered party's PartyNo.
    /// </summary>
    private int m_selectNo = 1;

    private NetworkAPI_QuestStart m_api;

    private void Awake()
    {
        // Sets the screen number first so that this screen's own number leads m_PreLoadList, ahead
        // of the entries SetPreLoadList adds.
        this.SetInfoMySelf();
        this.SetPreLoadList();
    }

    private void Start()
    {
    }

    private void Update()
    {
        this.OnFlick();
    }

    protected override void PreActions()
    {
        SceneManager singletonMonoBehaviour = SingletonMonoBehaviour<SceneManager>.Instance;
        singletonMonoBehaviour.GetTransferData("IsEvent", true);
        // Reports the pre-action as finished immediately with true.
        this.m_PreActionCallback(true);
    }

    private void OnEnable()
    {
        base.OnEnable();

        HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
        if (header != null)
        {
            header.GetItemBoostRibbon.SetRanstarBoostInfo();
        }

        // OnEnable runs on every show, so a fresh API object and a cleared click guard are set up
        // each time.
        this.m_api = new NetworkAPI_QuestStart();
        this.clicked = false;

        // When the previous screen was 2713, the return button goes back to the wild hunt map
        // instead of the quest list. Coming from the quest list clears it; returning from the
        // unit detail keeps it.
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == 2713)
        {
            this.m_isBackWildHunt = true;
        }
        else if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.QuestListMenu)
        {
            this.m_isBackWildHunt = false;
        }

        // The previous screen must have stored a QuestListData under this key, because the next
        // lines use it directly. OnClickDetail stores it again before leaving, so returning from
        // unit detail finds it.
        this.m_tmpData = (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("QuestData", true) as QuestListData);

        m_selectNo = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CurrentDeckNo;

        MasterQuest.MasterQuestData questMaster = MasterQuest.Get(m_tmpData.MstQuestId.ToString());
        // Point-quest and wild-hunt worlds get no layout switching. This call must run before
        // Init, because Init reads m_isWallEnable to decide which keys each item receives.
        SetWallEnable(questMaster.mst_world_id != QuestMain.POINTQUEST_WORLDID && questMaster.mst_world_id != QuestMain.WILDHUNT_WORLDID);

        StartCoroutine(Init());
    }

    private void OnDisable()
    {
    }

    public IEnumerator Init()
    {
        var mqc = MasterBase<MasterQuestClass, MasterQuestClass.MasterQuestClassData>.Get(m_tmpData.MasterData.mst_quest_class_id.ToString());
        OokamiUtil.SetLabelSL(this.m_questName, mqc.quest_name, UtilColor.CoconutsBrown);
        this.m_questDifficulty.spriteName = OokamiConst.GetQuestDifficultySprite(this.m_tmpData.MasterData.difficulty_cd);
        UISpriteData atlasSprite = this.m_questDifficulty.GetAtlasSprite();
        // Resizes the difficulty sprite to the pixel size of the atlas sprite it now shows.
        this.m_questDifficulty.SetDimensions(atlasSprite.width, atlasSprite.height);

        if (!this.m_IsInit)
        {
            List<ICenterItem.stCenterItem> list = new List<ICenterItem.stCenterItem>();
            MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
            // partyList is indexed from 0 to CNT_PARTY_LENGTH - 1 below, so the deck must hold at
            // least that many parties.
            List<UserParty> partyList = myData.GetPartyList(myData.CurrentDeckNo);

            for (int i = 0; i < OokamiConst.CNT_PARTY_LENGTH; i++)
            {
                Hashtable hashtable = new Hashtable();
                Action<object> detailTap = new Action<object>(this.OnClickDetail);
                hashtable["party"] = partyList[i];
                hashtable["detail"] = detailTap;
                // Items receive the layout-change callback only when switching is enabled;
                // otherwise they get an explicit wallEnable of false.
                if (m_isWallEnable)
                {
                    Action<bool> callback = new Action<bool>(this.OnCenterItemChangeCallback);
                    hashtable["callback"] = callback;
                }
                else
                {
                    hashtable["wallEnable"] = m_isWallEnable;
                }
                list.Add(new ICenterItem.stCenterItem(this.m_partyObj, hashtable, i, null));
            }
            // The center callback is assigned before Init so the root can report centering through
            // OnCenter.
            this.m_root.callback = OnCenter;
            this.m_root.Init(list, true, false, 5f, 0);
        }
        else
        {
            for (int i = 0; i < OokamiConst.CNT_PARTY_LENGTH; i++)
            {
                UnitPartyInitializer initializer = this.m_root.GetChild<PartyCenterItem>(i).m_initialzer;
                initializer.Init(null, null, new Action<object>(this.OnClickDetail), null);
            }
        }
        // Waits frame by frame until the root reports that its items are built.
        while (this.m_root.m_isInitFinish == false)
        {
            yield return null;
        }

        this.m_IsInit = true;

        // Re-applies the stored index, which syncs m_selectNo, CurrentDeckNo and m_centerObj with
        // the visible party.
        OnCenter(m_centerItemIndex);
        yield break;
    }

    private void SetInfoMySelf()
    {
        base.SetScreenNo(SceneManager.eScreenState.QuestPrepareMenu);
        this.m_PreLoadList.Add(this.m_ScreenNo);
    }

    private void SetPreLoadList()
    {
        this.m_PreLoadList.Add(2700);
        this.m_PreLoadList.Add(2702);
        this.m_PreLoadList.Add(2701);

        // 2713 is preloaded only when it was the previous screen, which matches the return target
        // chosen in OnEnable.
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == 2713)
        {
            this.m_PreLoadList.Add(2713);
        }
    }

    private void GoToQuestProc()
    {
        if (m_api == null) m_api = new NetworkAPI_QuestStart();

        // Sends the quest id together with the deck selected by the carousel.
        this.m_api.Run(this.m_tmpData.MasterData.mst_quest_id, this.m_selectNo, new Action<NetworkAPI_Base>(this.OnSuccessConnect), new Action<NetworkAPI_Base>(this.OnErrorConnect), null, true);
    }

    private void OnSuccessConnect(NetworkAPI_Base api)
    {
        SceneManager singletonMonoBehaviour = SingletonMonoBehaviour<SceneManager>.Instance;
        singletonMonoBehaviour.GetTransferData("IsEvent", true);
        StartCoroutine(this.SuccessProc(api as NetworkAPI_QuestStart));
    }

    private IEnumerator SuccessProc(NetworkAPI_QuestStart api)
    {
        // Waits until the response has been parsed before changing screens.
        while (!api.isFinishParse)
        {
            yield return null;
        }
        // A prologue_id of 0 means the quest has no prologue, so the quest menu opens directly;
        // any other value goes through GoToStory.
        if (this.m_tmpData.MasterData.prologue_id == 0)
        {
            this.ScreenTransitions(SceneManager.eScreenState.QuestMenu, true, false);
            yield break;
        }
        else if (CheckAlreadyReadScenario(this.m_tmpData) && MasterWorld.Get(this.m_tmpData.MasterData.mst_world_id.ToString()).world_cd == 1)
        {
            GoToStory(this.m_tmpData.MasterData.prologue_id);
        }
        else
        {
            GoToStory(this.m_tmpData.MasterData.prologue_id);
        }
        yield break;
    }

    /// <summary>
    /// Returns true as soon as any quest in the same class has QuestClearFlag 1, and otherwise
    /// falls back to this quest's IsClear. For example, in a class of three quests where only the
    /// second is cleared, the loop returns true on i = 1 without calling IsClear.
    /// </summary>
    private bool CheckAlreadyReadScenario(QuestListData data)
    {
        QuestClassData questClass = data.QuestClass;
        for (int i = 0; i < questClass.m_QuestListData.Count; i++)
        {
            if (questClass.m_QuestListData[i].QuestClearFlag == 1)
            {
                return true;
            }
        }
        return data.IsClear();
    }

    private void OnErrorConnect(NetworkAPI_Base api)
    {
        // Re-enables the sortie button after a failed request.
        this.clicked = false; ;
    }

    private void GoToStory(int id)
    {
        // When the story cannot be prepared, the quest menu opens instead.
        if (StoryScenarioMenu.Prepare(3000, id, QuestStoryMenu.eStoryType.Prologue))
        {
            this.ScreenTransitions(SceneManager.eScreenState.StoryMenu, true, false);
            return;
        }
        this.ScreenTransitions(SceneManager.eScreenState.QuestMenu, true, false);
    }

    private void OnCenter(int index)
    {
        m_centerItemIndex = index;
        // Looks up the centered child and reads its party. For example, index 2 holding a party
        // with PartyNo 3 gives m_selectNo 3.
        UnitPartyPrepareInit component = m_root.GetChild<PartyCenterItem>(m_centerItemIndex).m_initialzer as UnitPartyPrepareInit;
        m_selectNo = component.m_party.PartyNo;

        // Stores the choice in player data, so the next OnEnable reads it back as the initial
        // selection.
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CurrentDeckNo = m_selectNo;

        m_centerObj = component;
    }

    private void OnFlick()
    {
        // Only pointer 0 is checked, and flicks are ignored while a popup is open.
        if (InputManager.IsFlick(0) && !SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
        {
            TouchInput.eFlickDir flickDir = InputManager.GetFlickDir(0);
            switch (flickDir)
            {
                case TouchInput.eFlickDir.Up:
                case TouchInput.eFlickDir.RightUp:
                case TouchInput.eFlickDir.LeftUp:
                    if (!this.m_isWallEnable)
                    {
                        break;
                    }
                    if (m_isWall)
                    {
                        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
                        // An up flick acts only while m_isWall is true, and a down flick only
                        // while it is false. Each flick requests the opposite layout through
                        // ChangeLayoutCallback.
                        ChangeLayoutCallback(true);
                    }
                    break;
                case TouchInput.eFlickDir.RightDown:
                case TouchInput.eFlickDir.Down:
                case TouchInput.eFlickDir.LeftDown:
                    if (!this.m_isWallEnable)
                    {
                        break;
                    }
                    if (!m_isWall)
                    {
                        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
                        ChangeLayoutCallback(false);
                    }
                    break;
                // A right flick moves the carousel back and a left flick moves it forward.
                case TouchInput.eFlickDir.Right:
                    this.RootBack();
                    break;
                case TouchInput.eFlickDir.Left:
                    this.RootNext();
                    break;
                default:
                    break;
            }
        }
    }

    public void ChangeLayoutCallback(bool isWall)
    {
        // isWall is the current state, so the request is inverted: passing true asks the centered
        // item for the non-wall layout. This needs OnCenter to have set m_centerObj.
        this.m_centerObj.ChangeLayout(!isWall, false, false, 0.5f);
    }

    public void RootBack()
    {
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
        this.m_root.Back();
    }

    public void RootNext()
    {
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
        this.m_root.Next();
    }

    private void OnCenterItemChangeCallback(bool toWall)
    {
        // Applies the new state to every carousel child, not just the centered one. It then
        // refreshes the title bar so the right button text follows m_isWall.
        this.m_isWall = toWall;

        List<GameObject> childrenGameObjecets = this.m_root.GetChildrenGameObjecets();
        foreach (GameObject obj in childrenGameObjecets)
        {
            obj.GetComponent<UnitPartyPrepareInit>().ChangeLayout(toWall, true, false, 0.5f);
        }
        RefreshTitleBar();
    }

    public void OnClickReturn()
    {
        if (this.m_isBackWildHunt)
        {
            this.ScreenTransitions(SceneManager.eScreenState.QuestWildHuntMapMenu, true, false);
            return;
        }
        this.ScreenTransitions(SceneManager.eScreenState.QuestListMenu, true, false);
    }

    public void OnClickChange()
    {
        // Toggles relative to the stored state, the same way a flick does.
        ChangeLayoutCallback(m_isWall);
    }

    public void OnClickGoToQuest()
    {
        if (this.clicked)
        {
            return;
        }
        this.clicked = true;
        // Checks run in order: click guard, then unit capacity, then the sound, then action
        // points. Each rejection clears clicked before returning.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.CheckUnitNumMax())
        {
            this.clicked = false;
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOverUnitDialog(true, null);
            return;
        }
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Quest_sortie, 0f, 0f);
        // The action-point check is skipped when the quest class has UserQuestClassNewFlag 1.
        if (this.m_tmpData.QuestClass.UserQuestClassNewFlag != 1)
        {
            // Compares the maximum action points, not the current amount, with the quest cost.
            // With a maximum of 50 and a cost of 60, the popup is shown and no request is sent.
            if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().ActionPtMax < this.m_tmpData.GetAct())
            {
                this.clicked = false;
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_ErrorActionPointMax"), null, null, BaseDialog.eTextAnchor.Center, false);
                return;
            }
        }
        this.GoToQuestProc();
    }

    public void OnClickDetail(object obj)
    {
        OokamiSoundManager.PlaySeOk(0f);

        HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
        if (header != null)
        {
            header.GetItemBoostRibbon.RanstarDisplayClear();
        }

        // The tapped object must be a UnitListGridItem. When it has no unit data, the method stops
        // after the sound and the ribbon clear.
        UserUnitListData m_param = ((UnitListGridItem)obj).m_param;
        if (m_param == null)
        {
            return;
        }
        // Saves the quest, this screen's number and the unit, so the detail screen can return here
        // and OnEnable can find the quest again.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("QuestData", this.m_tmpData);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", this.m_ScreenNo);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitDetail", m_param);

        // Passes a copy so the receiving screen gets its own list rather than m_PreLoadList
        // itself.
        List<int> cparam = new List<int>(m_PreLoadList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", cparam);

        base.ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true, false);
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Quest_PretareMenu_SortieConfimation");
    }


    public override string GetTitleBarRightButtonText()
    {
        // The button label follows m_isWall and changes after OnCenterItemChangeCallback refreshes
        // the title bar.
        return m_isWall ? TextGetter.Get("Quest_PretareMenu_Slayer") : TextGetter.Get("Quest_PretareMenu_Knights");
    }

    void SetWallEnable(bool isEnable)
    {
        m_isWallEnable = isEnable;

        // The title bar's change button is wired only when layout switching is enabled.
        if (m_isWallEnable)
        {
            SetupTitleBar(
                this.OnClickReturn,
                this.OnClickChange,
                0f);
        }
        else
        {
            SetupTitleBar(
                this.OnClickReturn,
                null,
                0f);
        }

        // The caution sprite is shown only when switching is disabled.
        this.m_cautionSprite.transform.gameObject.SetActive(!m_isWallEnable);
    }
}
