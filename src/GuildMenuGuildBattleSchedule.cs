/*
 * Lists a guild's battle schedule and offers buttons for ranking, rate, season and tournament
 * pages. Data comes from one schedule request. Its callback stores the matching list, shows each
 * link button only for guild members whose guild data has the matching URL, and sets m_isApiCall.
 * CreateListCoroutine waits for that flag, builds the scroll list, then allows requests again and
 * shows the empty marker when the list is empty. Rows call back on tap, which routes by battle
 * timing to the position, battle-log or result screen. Rows also call back to ask for their
 * display state or to open the enemy guild's profile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GuildMenuGuildBattleSchedule : OokamiBaseMenu
{
    /// <summary>
    /// Indexes m_labels; Num sizes that array.
    /// </summary>
    private enum eLabel
    {
        RankingBtn,
        RateBtn,
        SeasonBtn,
        Num,
    }
    #region PrefabData

    [SerializeField]
    private UnityEngine.GameObject m_objRankingBtn;

    /// <summary>
    /// Shown or hidden by the season URL check.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject m_objrootRate;

    [SerializeField]
    private UnityEngine.GameObject m_objTournamentBtn;

    [SerializeField]
    private UnityEngine.GameObject m_objRateBtn;


    #endregion

    /// <summary>
    /// Null until the first successful reply. Once it is set, PreActions reports success at once
    /// instead of sending a request.
    /// </summary>
    private List<MatchingData> m_MatchingList = null;

    /// <summary>
    /// Set true before building. The first Before, Matching or Now row that asks for its state
    /// receives true and clears the flag. For example, with rows After, Before, Before, only the
    /// first Before row gets true.
    /// </summary>
    private bool m_NextGuildBattle = false;

    /// <summary>
    /// Set when data is ready and polled by CreateListCoroutine. Nothing in this class sets it back
    /// to false, so later enables reuse the stored list.
    /// </summary>
    private bool m_isApiCall = false;

    [SerializeField]
    private UILabel[] m_labels = new UILabel[(int)eLabel.Num];

    private bool m_isRequestEnable = true;    // ギルドバトルの活動にAPIのクールタイムがあるので、無いと短時間に連打するとエラーが起きる


    #region Unity
    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.GuildMenuGuildBattleSchedule);

        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add(2800);
        m_PreLoadList.Add(2827);
    }


    private void Update()
    {
        CheckSelfDelete();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // タイトルバー
        SetupTitleBar(OnClickReturn);

        StartCoroutine(CreateListCoroutine());
    }
    #endregion



    /// <summary>
    /// Moves three objects up by half the height difference, using integer division. A difference
    /// of 100 shifts each by 50, and 101 also gives 50. The current y values are also truncated to
    /// int.
    /// </summary>
    public override void PreviousInit()
    {
        float difference = SingletonMonoBehaviour<SceneManager>.Instance.DifferenceHeight();

        // 各要素を調整
        m_objRankingBtn.transform.SetPosY((int)m_objRankingBtn.transform.GetPosY() - ((int)difference / 2));
        m_objrootRate.transform.SetPosY((int)m_objrootRate.transform.GetPosY() - ((int)difference / 2));

        m_objTournamentBtn.transform.SetPosY((int)m_objTournamentBtn.transform.GetPosY() - ((int)difference / 2));
    }

    protected override void PreActions()
    {
        m_NextGuildBattle = true;

        // Data is already held: report success and mark it ready without a request. The button
        // labels are not rewritten on this path.
        if (m_MatchingList != null)
        {
            m_PreActionCallback(true);
            m_isApiCall = true;
            return;
        }

        m_labels[(int)eLabel.RankingBtn].text = TextGetter.Get("Guild_Battle_Schedule_Button_Label_Ranking");
        m_labels[(int)eLabel.RateBtn].text = TextGetter.Get("Guild_Battle_Schedule_Button_Label_Rate");
        m_labels[(int)eLabel.SeasonBtn].text = TextGetter.Get("Guild_Battle_Schedule_Button_Label_Season");
        m_creator.SetSetupAnim(true);
        OnApiBattleSchedule();
    }

    private void OnApiBattleSchedule()
    {
        // Any call while a request is pending or the list is being built is dropped; the flag is
        // set again after the list finishes or on an error reply.
        if (m_isRequestEnable == false)
        {
            return;
        }

        NetworkAPI_BattleSchedule nwApi = new NetworkAPI_BattleSchedule();

        // Cleared before Run, so any call made before the reply is dropped.
        m_isRequestEnable = false;
        nwApi.Run(OnCallbackApiActivity);
    }

    private IEnumerator CreateListCoroutine()
    {
        // If the data already arrived, the coroutine goes straight to building. If the request
        // call was dropped because one is pending, the wait below still ends when that pending
        // reply arrives.
        if (!m_isApiCall)
        {
            m_NextGuildBattle = true;
            m_creator.SetSetupAnim(true);
            OnApiBattleSchedule();

            while (!m_isApiCall)
            {
                yield return null;
            }
        }

        // スクロールリスト生成
        CreateList(m_MatchingList, 1, TapCallback, LongTapCallback);

        // Requests stay blocked until the creator finishes building. Only then is the flag reset.
        while (!m_creator.initFinish)
        {
            yield return null;
        }
        m_creator.SetSetupAnim(false);

        m_isRequestEnable = true;
        // Requires m_MatchingList to be non-null. A count of 0 shows the no-item object.
        m_noItemObject.gameObject.SetActive(m_MatchingList.Count <= 0);
    }

    private void OnCallbackApiActivity(NetworkAPI_Base api)
    {
        // エラー
        if (api.IsError() == true)
        {
            // Reports failure to a waiting pre-action and allows another request. m_isApiCall
            // stays false, so CreateListCoroutine keeps waiting until a later request succeeds.
            if (m_PreActionCallback != null)
            {
                m_PreActionCallback(false);
            }
            m_isRequestEnable = true;
            return;
        }

        // A player outside a guild gets all three buttons hidden, whatever the URL checks would
        // return.
        m_objRankingBtn.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsBelongGuild() ? GuildDataManager.IsRankingUrl() : false);
        m_objrootRate.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsBelongGuild() ? GuildDataManager.IsSeasonUrl() : false);
        m_objTournamentBtn.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsBelongGuild() ? GuildDataManager.IsTournamentUrl() : false);

        NetworkAPI_BattleSchedule apiData = api as NetworkAPI_BattleSchedule;
        m_MatchingList = apiData.GetMatchingData();

        if (m_PreActionCallback != null)
        {
            m_PreActionCallback(true);
        }
        m_isApiCall = true;
    }

    /// <summary>
    /// A row in the Before state does nothing; the other three timings each open their own screen.
    /// </summary>
    private void TapCallback(object param)
    {
        var item = param as GuildMenuGuildBattleScheduleActivityGridItem;
        MatchingData matchData = item.GetMatchData();

        switch (item.GetBattleTiming())
        {
            case GuildDataManager.eBattleTiming.Before:
                // なにもしない
                break;
            case GuildDataManager.eBattleTiming.Matching:
                OnClickPosition(matchData);
                break;
            case GuildDataManager.eBattleTiming.Now:
                OnClickBattleLog(matchData);
                break;
            case GuildDataManager.eBattleTiming.After:
                OnClickResult(matchData);
                break;
        }
    }


    /// <summary>
    /// Dispatches on the callback kind the row reports: either a state query or a tap on the enemy
    /// name.
    /// </summary>
    private void LongTapCallback(object param)
    {
        var item = param as GuildMenuGuildBattleScheduleActivityGridItem;
        switch (item.GetState())
        {
            case GuildMenuGuildBattleScheduleActivityGridItem.eCallbackKind.GetScheduleState:
                GetScheduleState(param);
                break;
            case GuildMenuGuildBattleScheduleActivityGridItem.eCallbackKind.OnClickEnemyName:
                OnClickEnemyName(param);
                break;
        }
    }

    /// <summary>
    /// Checks run in order, and the first match wins: a bye win, then a point win, then a
    /// castle-break win, then a plain win. The first argument is always false, and the last
    /// argument is true only for wins. For example, a win that is both by points and by castle
    /// break shows the point text.
    /// </summary>
    private MatchingData.ScheduleState WinLoseCheck(string label, MatchingData match, GuildDataManager.eBattleTiming timing)
    {
        // 勝ち
        if (match.IsWin())
        {
            // 得点ポイント
            if (match.IsUnearnedWin())
            {
                return new MatchingData.ScheduleState(false, "gb_result_text_win", "gb_result_text_win_bye", label, timing, true);
            }
            else if (match.IsGetPoint())
            {
                return new MatchingData.ScheduleState(false, "gb_result_text_win", "gb_result_text_win_point", label, timing, true);
            }
            // 拠点ポイント
            else if (match.IsFootholdBreak())
            {
                return new MatchingData.ScheduleState(false, "gb_result_text_win", "gb_result_text_win_collapse_castle", label, timing, true);
            }
            // 通常
            else
            {
                return new MatchingData.ScheduleState(false, "gb_result_text_win", string.Empty, label, timing, true);
            }
        }
        // 負け
        else if (match.IsLose())
        {
            return new MatchingData.ScheduleState(false, "gb_result_text_lose", string.Empty, label, timing, false);

        }
        // 引き分け
        else
        {
            return new MatchingData.ScheduleState(false, "gb_result_text_draw", string.Empty, label, timing, false);
        }
    }

    /// <summary>
    /// After rows take their state from WinLoseCheck and leave m_NextGuildBattle unchanged, so a
    /// finished battle never takes the next-battle mark.
    /// </summary>
    private void GetScheduleState(object param)
    {
        var item = param as GuildMenuGuildBattleScheduleActivityGridItem;
        MatchingData matchData = item.GetMatchData();

        string labelPosition = TextGetter.Get("Guild_Battle_Schedule_Btn_Position");
        switch (GuildDataManager.GetBattleTiming(matchData))
        {
            case GuildDataManager.eBattleTiming.Before:
                item.SetSchedulestate(new MatchingData.ScheduleState(m_NextGuildBattle, GuildDataManager.GetBattleKindSpriteName(matchData), string.Empty, labelPosition, GuildDataManager.eBattleTiming.Before, false));
                m_NextGuildBattle = false;
                break;
            case GuildDataManager.eBattleTiming.Matching:
                item.SetSchedulestate(new MatchingData.ScheduleState(m_NextGuildBattle, GuildDataManager.GetBattleKindSpriteName(matchData), string.Empty, labelPosition, GuildDataManager.eBattleTiming.Matching, false));
                m_NextGuildBattle = false;
                break;
            case GuildDataManager.eBattleTiming.Now:
                string labelBattleLog = TextGetter.Get("Guild_Battle_Schedule_Btn_Battle_Log");
                item.SetSchedulestate(new MatchingData.ScheduleState(m_NextGuildBattle, GuildDataManager.GetBattleKindSpriteName(matchData), string.Empty, labelBattleLog, GuildDataManager.eBattleTiming.Now, false));
                m_NextGuildBattle = false;
                break;
            case GuildDataManager.eBattleTiming.After:
                string labelResult = TextGetter.Get("Guild_Battle_Schedule_Btn_Result");
                item.SetSchedulestate(WinLoseCheck(labelResult, matchData, GuildDataManager.eBattleTiming.After));
                break;
        }
    }

    private void OnClickResult(MatchingData inMatchingData)
    {
        OokamiSoundManager.PlaySeOk();
        // Only the room id is passed; the scene manager takes the transition from there.
        SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitionsForGuildBattleResult(inMatchingData.battle_room_id);
    }

    private void OnClickPosition(MatchingData inMatchingData)
    {
        OokamiSoundManager.PlaySeOk();
        var data = new GuildMenuGuildBattlePosition.TransferData(inMatchingData);
        GuildMenuGuildBattlePosition.SetTransferData(data);
        ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildBattlePosition);
    }

    private void OnClickBattleLog(MatchingData inMatchingData)
    {
        OokamiSoundManager.PlaySeOk();
        var data = new GuildMenuGuildBattleLog.TransferData(inMatchingData);
        GuildMenuGuildBattleLog.SetTransferData(data);
        ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildBattleLog);
    }

    private void OnClickEnemyName(object param)
    {
        var item = param as GuildMenuGuildBattleScheduleActivityGridItem;

        // An enemy guild id of 0 is ignored, and no sound plays.
        if (item.GetMatchData().enemy_guild_id == 0)
        {
            return;
        }

        OokamiSoundManager.PlaySeOk();
        OnTransitionsGuildMenuGuildProfile(item.GetMatchData().enemy_guild_id, item.GetMatchData().battle_kind);
    }



    public void OnClickReturn()
    {
        OokamiSoundManager.PlaySeOk();
        ScreenTransitions(SceneManager.eScreenState.GuildMenu);
    }

    public void OnClickRanking()
    {
        OokamiSoundManager.PlaySeOk();
        // Each external page opens with this screen's number. The season and tournament buttons
        // work the same way.
        ApplicationLayerManager.Open(GuildDataManager.GetRankingApplicationLayerObject(m_ScreenNo));
    }

    public void OnClickRate()
    {
        OokamiSoundManager.PlaySeOk();
        ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildBattleRateSetting);
    }

    public void OnClickSeason()
    {
        OokamiSoundManager.PlaySeOk();
        ApplicationLayerManager.Open(GuildDataManager.GetSeasonApplicationLayerObject(m_ScreenNo));
    }

    public void OnClickTournament()
    {
        OokamiSoundManager.PlaySeOk();
        ApplicationLayerManager.Open(GuildDataManager.GetTournamentApplicationLayerObject(m_ScreenNo));
    }

    #region BaseMenu
    public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_Battle_Schedule");
    }
    #endregion
}
