/*
 * Builds and animates the interval panel of a guild battle: two map areas, one for my team and one
 * for the enemy, plus point labels, foothold sprites and an entry button. Init starts
 * CreateCoroutine on MenuManager. That coroutine runs two creation coroutines side by side, which
 * fill the shared m_ContainerArray with four chip containers. It waits until all four exist, then
 * places foothold sprites, sets labels and chip depths, and finally sets m_isInitEnd. SlideIn and
 * SlideOut tween the two area roots, with m_isAnime blocking overlapping slides. The click
 * handlers pass player actions to GuildBattleManager as messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildBattleIntervalUI : MonoBehaviour
{

    /// <summary>
    /// Number of chip containers. Slots 0 and 1 belong to my team and slots 2 and 3 to the enemy;
    /// GetFootholdArea reads the outer slots 0 and 3, and GetPlacementArea reads the inner slots 1
    /// and 2.
    /// </summary>
    private const int CONST_ARRAY_SIZE = 4;

    /// <summary>
    /// Index names for m_lblIntervalLabel; CreateCoroutine writes indices 0 to 2 in this order, and
    /// Num sizes the default array.
    /// </summary>
    private enum eLabel
    {
        MyTeamList, EnemyTeamList, Description, Num
    }

    [SerializeField]
    private GameObject m_rootMyTeamArea;
    [SerializeField]
    private GameObject m_rootEnemyTeamArea;
    [SerializeField]
    private UILabel m_lblButtonText;
    [SerializeField]
    private UIButton m_btnEntry;
    [SerializeField]
    private UISprite[] m_sprFootholdIntervals = new UISprite[GuildBattleManager.CONST_GUILD_MAX];
    [SerializeField]
    private UILabel[] m_lblIntervalPoints = new UILabel[GuildBattleManager.CONST_GUILD_MAX];
    [SerializeField]
    private UILabel[] m_lblIntervalLabel = new UILabel[(int)eLabel.Num];
    [SerializeField]
    private BaseListItemContainer m_prefabItem;

    private bool m_isInitEnd = false;
    /// <summary>
    /// Set when a slide starts and cleared only by the CompleteSlideIn/CompleteSlideOut callbacks
    /// on my team's tween.
    /// </summary>
    private bool m_isAnime = false;
    /// <summary>
    /// Null until CreateCoroutine allocates it, so the area getters can only be used after Init has
    /// begun creation.
    /// </summary>
    private GridListItemContainer[] m_ContainerArray;    

	void Start ()
    {
        SetEntryBtnLabel();
	}

    void Update()
    {

    }

    public bool IsInitEnd()
    {
        return this.m_isInitEnd;
    }

    /// <summary>
    /// The coroutine runs on MenuManager's instance, so deactivating this object does not stop it.
    /// The guard only takes effect once creation has fully finished.
    /// </summary>
    public void Init()
    {
        if (IsInitEnd() == true)
            return;

        MenuManager.Instance.StartCoroutine(CreateCoroutine());
    }

    IEnumerator CreateCoroutine()
    {

        GuildBattleManager battleman = GuildBattleManager.Instance;

        var guild_list = battleman.GetGuildList();

        //陣地ポイント変数設定
        for (int i = 0; i < guild_list.Count; i++)
        {
            m_lblIntervalPoints[i].text = guild_list[i].m_nBattlePoint + "[ffff00]pt[-]";
        }

        // The same one-element list, holding 1, is passed to Init2 for every container.
        ArrayList init_data = new ArrayList();
        init_data.Add(1);

        // Per-slot argument for container.Init2: slots 0 to 3 receive 1, 2, X-1 and X, where X is
        // GetMapCellX().
        int[] idx_array = new int[]
        {
            1, 2, GuildBattleManager.GetMapCellX()-1, GuildBattleManager.GetMapCellX()
        };

        m_ContainerArray = new GridListItemContainer[CONST_ARRAY_SIZE];
        MenuManager.Instance.StartCoroutine(OnCreateMyTeamMapChip(idx_array, init_data));
        MenuManager.Instance.StartCoroutine(OnCreateEnemyTeamMapChip(idx_array, init_data));

        // Waits until every slot is filled, advancing at most one slot per frame. This means at
        // least four frames pass even if both creation coroutines finished early.
        int idx = 0;
        while (idx < m_ContainerArray.Length)
        {
            if (m_ContainerArray[idx] != null)
                idx++;
            yield return null;
        }

        //拠点
        int chip_size = GuildBattleManager.CONST_MAP_CELL_SIZE * 2;
        int chip_size_half = chip_size / 2;

        for (int i = 0; i < m_sprFootholdIntervals.Length; i++)
        {
            var guild_id = (i == 0) ? battleman.GetMyGuildId() : battleman.GetEnemyGuildId();
            var guild = battleman.GetGuildIdToGuild(guild_id);
            if (guild.IsSingleFoothold() == true)
            {
                m_sprFootholdIntervals[i].gameObject.SetActive(false);
                continue;
            }

            // Chooses the outer container for this guild's side; its chip array is indexed by the
            // row that comes from the guild's m_nThipNo.
            var chips = GetFootholdArea(battleman.GetMyGuildId() == guild_id);

            var row_idx = battleman.ConvertThipNoToRowIdx(guild.m_nThipNo);
            var x = (i == 0) ? -(chip_size_half / 2) : (chip_size_half / 2);

            var sprite = m_sprFootholdIntervals[i];
            sprite.transform.AttachParent(chips[row_idx].gameObject);
            sprite.transform.SetPos(x, -(chip_size_half / 2));
            sprite.width = chip_size_half;
            sprite.height = chip_size;
            sprite.atlas = guild.m_uiAtlas;
            sprite.spriteName = guild.m_strSpriteName;
            sprite.MakePixelPerfect();
        }

        //ラベル設定
        m_lblIntervalLabel[0].text = (GuildBattleManager.Instance.GetBattleCd() != 11) ? TextGetter.Get("Guild_Battle_Interval_MyTeam") : TextGetter.Get("Guild_Battle_Interval_BlueTeam");
        // With battle code 11 the two team labels switch to the blue/red team texts and the
        // description at index 2 is emptied; otherwise the my/enemy team texts and the description
        // text are used.
        m_lblIntervalLabel[1].text = (GuildBattleManager.Instance.GetBattleCd() != 11) ? TextGetter.Get("Guild_Battle_Interval_EnemyTeam") : TextGetter.Get("Guild_Battle_Interval_RedTeam");
        m_lblIntervalLabel[2].text = (GuildBattleManager.Instance.GetBattleCd() != 11) ? TextGetter.Get("Guild_Battle_Interval_Description") : string.Empty;

        // Sets depth 1 on every chip's UIWidget and sprite in all four containers.
        for (int i = 0; i < m_ContainerArray.Length; i++)
        {
            var chips = GetMapChipArray(i);
            for (int ii = 0; ii < chips.Length; ii++)
            {
                var widget = chips[ii].GetComponent<UIWidget>();
                if (widget != null)
                    widget.depth = 1;
                chips[ii].GetSprite().depth = 1;
            }
        }

        // Marks creation complete only after all of the steps above, so IsInitEnd can be polled
        // before using the area getters.
        m_isInitEnd = true;
    }

    /// <summary>
    /// Makes the panel active, then starts my area at x -1000 and the enemy area at x 1000 and
    /// eases them to local x -320 and 320 over 0.5 s. Only my team's tween carries the completion
    /// callback; both tweens use the same duration.
    /// </summary>
    public void SlideIn()
    {
        if (IsSlideAnim() == true)
            return;

        m_isAnime = true;
        this.gameObject.SetActive(true);
        float x, time;
        Hashtable hash = new Hashtable();

        time = 0.5f;

        x = -320;
        hash.Add("x", x);
        hash.Add("time", time);
        hash.Add("isLocal", true);
        hash.Add("oncomplete", "CompleteSlideIn");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("easetype", iTween.EaseType.easeInQuad);
        m_rootMyTeamArea.transform.SetPosX(-1000f);
        iTween.MoveTo(m_rootMyTeamArea, hash);

        hash = new Hashtable();

        x = 320;
        hash.Add("x", x);
        hash.Add("time", time);
        hash.Add("isLocal", true);
        hash.Add("easetype", iTween.EaseType.easeInQuad);
        m_rootEnemyTeamArea.transform.SetPosX(1000f);
        iTween.MoveTo(m_rootEnemyTeamArea, hash);
    }

    /// <summary>
    /// Eases both areas back off screen to local x -1000 and 1000. The GameObject stays active
    /// afterwards.
    /// </summary>
    public void SlideOut()
    {
        if (IsSlideAnim() == true)
            return;

        m_isAnime = true;
        float x, time;
        Hashtable hash = new Hashtable();

        time = 0.5f;

        x = -1000f;
        hash.Add("x", x);
        hash.Add("time", time);
        hash.Add("isLocal", true);
        hash.Add("oncomplete", "CompleteSlideOut");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("easetype", iTween.EaseType.easeOutQuad);
        iTween.MoveTo(m_rootMyTeamArea, hash);

        hash = new Hashtable();

        x = 1000f;
        hash.Add("x", x);
        hash.Add("time", time);
        hash.Add("isLocal", true);
        hash.Add("easetype", iTween.EaseType.easeOutQuad);
        iTween.MoveTo(m_rootEnemyTeamArea, hash);
    }

    public void SetEntryButtonEnabled(bool isEnabled)
    {
        m_btnEntry.isEnabled = isEnabled;
    }

    /// <summary>
    /// Called from Start and available for refreshing: the label shows the stormed text until an
    /// interval is set, the withdrawal text after that, and is blank for battle code 11.
    /// </summary>
    public void SetEntryBtnLabel()
    {
        m_lblButtonText.text = (GuildBattleManager.Instance.GetMyUnitData().IsIntervalSet() == false) ?
            TextGetter.Get("Guild_Battle_Side_Btn_Stormed") : TextGetter.Get("Guild_Battle_Side_Btn_Withdrawal");
        if (GuildBattleManager.Instance.GetBattleCd() == 11)
            m_lblButtonText.text = string.Empty;
    }

    /// <summary>
    /// Returns null for an index outside 0 to 3; otherwise it reads the first grid item of that
    /// container and returns its parameter as the chip array.
    /// </summary>
    private GuildBattleMapChip[] GetMapChipArray(int index)
    {
        if (index < 0 || m_ContainerArray.Length <= index)
            return null;

        var cells = m_ContainerArray[index].GetItems()[0] as GuildBattleMapChipGridItem;
        return cells.GetParameter() as GuildBattleMapChip[];
    }

    public GuildBattleMapChip[] GetPlacementArea(bool isMyTeam)
    {
        return GetMapChipArray(isMyTeam ? 1 : 2);
    }
    public GuildBattleMapChip[] GetFootholdArea(bool isMyTeam)
    {
        return GetMapChipArray(isMyTeam ? 0 : m_ContainerArray.Length - 1);
    }

    public bool IsSlideAnim()
    {
        return m_isAnime;
    }

    /// <summary>
    /// Creates slots 0 and 1 one after another under my area root, at local x = 1 and 2 cell sizes.
    /// </summary>
    IEnumerator OnCreateMyTeamMapChip(int[] idx_array, ArrayList init_data)
    {
        int half_size = CONST_ARRAY_SIZE / 2;

        Vector3 pos = Vector3.zero;
        pos.x = GuildBattleManager.CONST_MAP_CELL_SIZE;

        for (int i = 0; i < half_size; i++)
        {
            BaseListItemContainer container = Instantiate(m_prefabItem) as BaseListItemContainer;
            container.transform.AttachParent(this.transform);
            // Each container is parented to this object while its Init2 coroutine runs, then moved
            // to the area root once Init2 has finished.
            yield return MenuManager.Instance.StartCoroutine(container.Init2(idx_array[i], init_data, false, false));

            // Lifts the container by half its collision height, so its bottom edge rests at y 0.
            pos.y = container.GetCollSize().y / 2.0f;
            container.transform.AttachParent(m_rootMyTeamArea.transform, pos);
            pos.x += GuildBattleManager.CONST_MAP_CELL_SIZE;

            m_ContainerArray[i] = (GridListItemContainer)container;
        }
    }

    /// <summary>
    /// Creates slots 2 and 3 under the enemy root; x starts at -(4-2) cell sizes, giving -2 and -1
    /// cell sizes.
    /// </summary>
    IEnumerator OnCreateEnemyTeamMapChip(int[] idx_array, ArrayList init_data)
    {
        int half_size = CONST_ARRAY_SIZE / 2;

        Vector3 pos = Vector3.zero;
        pos.x = -((CONST_ARRAY_SIZE - half_size) * GuildBattleManager.CONST_MAP_CELL_SIZE);

        for (int i = half_size; i < CONST_ARRAY_SIZE; i++)
        {
            BaseListItemContainer container = Instantiate(m_prefabItem) as BaseListItemContainer;
            container.transform.AttachParent(this.transform);
            yield return MenuManager.Instance.StartCoroutine(container.Init2(idx_array[i], init_data, false, false));

            pos.y = container.GetCollSize().y / 2.0f;
            container.transform.AttachParent(m_rootEnemyTeamArea.transform, pos);
            pos.x += GuildBattleManager.CONST_MAP_CELL_SIZE;

            m_ContainerArray[i] = (GridListItemContainer)container;
        }
    }

    void CompleteSlideIn()
    {
        m_isAnime = false;
    }

    void CompleteSlideOut()
    {
        m_isAnime = false;
    }

    //自軍編成
    public void OnClickOpenMyMemberList()
    {
        // Ignored while a mission is active. For battle code 11 the watching member list of my
        // guild is requested; otherwise the normal my-member list is opened.
        if (GuildBattleManager.Instance.GetBattleMissionInfo().m_isMission == true)
            return;

        OokamiSoundManager.PlaySeOk(0);
        if (GuildBattleManager.Instance.GetBattleCd() != 11)
            GuildBattleManager.Instance.OnSendMessage(GuildBattleManager.eMessage.OpenMyMemberList, null);
        else
            GuildBattleManager.Instance.OnSendMessage(GuildBattleManager.eMessage.OpenWatchingMenberList, GuildBattleManager.Instance.GetMyGuildId());
    }

    //敵軍編成
    public void OnClickOpenEnemyMemberList()
    {
        if (GuildBattleManager.Instance.GetBattleMissionInfo().m_isMission == true)
            return;

        OokamiSoundManager.PlaySeOk(0);
        // Same rule as the my-team handler, but it uses the enemy guild id or the enemy member
        // list.
        if (GuildBattleManager.Instance.GetBattleCd() != 11)
            GuildBattleManager.Instance.OnSendMessage(GuildBattleManager.eMessage.OpenEnemyMemberList, null);
        else
            GuildBattleManager.Instance.OnSendMessage(GuildBattleManager.eMessage.OpenWatchingMenberList, GuildBattleManager.Instance.GetEnemyGuildId());
    }

    public void OnClickEntry()
    {
        // While a mission is running, entry is blocked except in the mission step that points at
        // the entry button (118).
        if (GuildBattleManager.Instance.GetBattleMissionInfo().m_isMission == true &&
            GuildBattleManager.Instance.GetBattleMissionInfo().m_nState != (int)GuildBattleConst.eMissionState.BattleMission118)
            return;

        OokamiSoundManager.PlaySeOk(0);

        // With no interval set, the confirm dialog reserves a vanguard entry; otherwise it
        // reserves a withdrawal. Each callback ignores its int argument and returns true after
        // sending the RunReserveAction message.
        if (GuildBattleManager.Instance.GetMyUnitData().IsIntervalSet() == false)
        { //配備予約
            MenuManager.Instance.ShowGuildBattleActConfirmationDialog(GuildBattleConst.eActCd.IntervalVanguardEntry,
                (int retuslt) =>
                {
                    GuildBattleManager.Instance.OnSendMessage(GuildBattleManager.eMessage.RunReserveAction,
                        new GuildBattleManager.stMessageRunReserveAction(
                            GuildBattleConst.eActCd.IntervalVanguardEntry, GuildBattleManager.Instance.GetMyUnitInfo()));
                    return true;
                });
        }
        else
        { //配備キャンセル
            MenuManager.Instance.ShowGuildBattleActConfirmationDialog(GuildBattleConst.eActCd.IntervalWithdrawal,
                (int retuslt) =>
                {
                    GuildBattleManager.Instance.OnSendMessage(GuildBattleManager.eMessage.RunReserveAction,
                        new GuildBattleManager.stMessageRunReserveAction(
                            GuildBattleConst.eActCd.IntervalWithdrawal,GuildBattleManager.Instance.GetMyUnitInfo()));
                    return true;
                });
        }
    }
}
