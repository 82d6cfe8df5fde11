/*
 * Runs a battle-screen header: a pair of animated point counters with a split score gauge, HP and
 * count labels, a countdown drawn with digit sprites, and turn-indicator effects. Start creates
 * the turn-indicator and megaphone effect instances that ChangeTurn later plays or stops. Init and
 * Refresh fill the labels from the GuildBattleManager singleton, while UpdateTime and ChangeTurn
 * drive the timer and turn colors. Each frame, Update advances every GuildLabel's point animation
 * and resizes the two gauges only when the summed points change.
 */
using UnityEngine;


public class RaidBattleMenuHeader : MonoBehaviour 
{

	/// <summary>
	/// Each value indexes m_lblLabels, and Num sizes that array, so any new kind must go before Num
	/// and match the order of labels assigned in the inspector.
	/// </summary>
	private enum eLabelKind
	{
		Hp,
		Number,
		MapThipNumber,
		RegularNum,
		SupportNum,
		DeathNum,
		OnlineNum,
		NowTurn,
		MaxTurn,
		Num,
	}

	/// <summary>
	/// Indexes both the prefab and instance arrays; Start places the MyTeam effect at x -265 and
	/// the other at x 265.
	/// </summary>
	private enum eNowTurnObj
	{
		MyTeam,
		EnemyTeam,
		Num,
	}

    /// <summary>
    /// Holds one guild's name label, animated point counter and foothold sprites; it is
    /// serializable so the inspector can fill its references.
    /// </summary>
    [System.Serializable]
    class GuildLabel
    {
        [SerializeField]
        private UILabel m_lblTeamName;

        [SerializeField]
        private UILabel m_lblPoint;

		[SerializeField]
		private UISprite[] m_sprFootholdBatsus;

        /// <summary>
        /// Value the current animation started from; the per-frame step is derived from target
        /// minus this start.
        /// </summary>
        private int m_stPoint;

        /// <summary>
        /// Seconds elapsed in the current animation; once it reaches 1 the counter snaps to the
        /// target and it resets to 0.
        /// </summary>
        private float m_fTime;

        public int m_nPoint
        {
            get;
            private set;
        }

        public int m_nTargetPoint
        {
            get;
            private set;
        }

        /// <summary>
        /// Each frame adds deltaTime * (target - start) to the shown value, spreading the change
        /// over about one second. For example, from 0 to 1000 with deltaTime 0.016 it adds 16 per
        /// frame, and the int cast drops fractions at every step.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (m_nTargetPoint == m_nPoint) return;

            m_fTime += deltaTime;

            int value = m_fTime >= 1 ? m_nTargetPoint : (int)(m_nPoint + (deltaTime * (m_nTargetPoint - m_stPoint)) / 1.0f);
            
            if (m_fTime >= 1) m_fTime = 0;

            SetPoint(value);
        }

        /// <summary>
        /// Hides every foothold sprite and zeroes the points; Setup(0) then sees a difference of 0,
        /// which is under 100, so start, target and shown value are all set to 0 at once.
        /// </summary>
        public void Init(string name)
        {
            m_fTime = 0;
            m_lblTeamName.text = name;
			for(int i=0;i<m_sprFootholdBatsus.Length;i++)
			{
				m_sprFootholdBatsus[i].gameObject.SetActive(false);
			}
            m_nPoint = 0;
            Setup(0);
        }

        private void SetPoint(int point)
        {
            m_nPoint = point;
            // Groups thousands, so 12345 shows as "12,345" and 0 shows as "0".
            m_lblPoint.text = string.Format("{0:#,0}", point);
        }

        /// <summary>
        /// A difference under 100 is applied at once, and so is any decrease, since a negative
        /// difference is also under 100. Only an increase of 100 or more starts a one-second
        /// animation from the currently shown value. For example, going from 50 to 120 shows 120
        /// immediately, while going from 50 to 500 animates.
        /// </summary>
        public void Setup(int point)
        {
            int targetPoint = point;
            if((targetPoint - m_nPoint) < 100)
            {
                m_stPoint = targetPoint;
                m_nTargetPoint = targetPoint;
                SetPoint(targetPoint);
            }
            else
            {

                m_fTime = 0;
                m_stPoint = m_nPoint;
                m_nTargetPoint = targetPoint;
            }
        }

        public GameObject GetPointLabelObject()
        {
            return m_lblPoint.gameObject;
        }
    }

	//【変数】

	[SerializeField] private UILabel[] m_lblLabels = new UILabel[(int)eLabelKind.Num];

	/// <summary>
	/// One cheer percentage label per guild; Start resets each one to "0.0%".
	/// </summary>
	[SerializeField] private UILabel[] m_lblCheerParcents = new UILabel[GuildBattleManager.CONST_GUILD_MAX];

    [SerializeField]private GuildLabel[] m_GuildLabels = new GuildLabel[GuildBattleManager.CONST_GUILD_MAX];

    [SerializeField]private UILabel m_lalReturn;

	[SerializeField]private UISprite m_sprTypeText;

    [SerializeField]private GameObject[] m_rootMiniMegaphones = new GameObject[GuildBattleManager.CONST_FOOTHOLD_NUM];

    [SerializeField]private GBNowTurnObjEffect[] m_prefabNowTurnObjs = new GBNowTurnObjEffect[(int)eNowTurnObj.Num];
	/// <summary>
	/// Instances created in Start. ChangeTurn calls Play and Stop on them, so it needs Start to
	/// have run first.
	/// </summary>
	private GBNowTurnObjEffect[] m_effNowTurnObjs = new GBNowTurnObjEffect[(int)eNowTurnObj.Num];

	/// <summary>
	/// One megaphone effect per foothold, created and played in Start.
	/// </summary>
	private EffectController[] m_effMiniMegaphones = new EffectController[GuildBattleManager.CONST_FOOTHOLD_NUM];

	[SerializeField]private UISprite m_sprAttribute;

	[SerializeField]private UISprite m_sprMyScoreGauge;

	[SerializeField]private UISprite m_sprEnemyScoreGauge;

	[SerializeField]private UISprite m_sprMessageBg;
	[SerializeField]private UISprite m_sprGameTimeTensPlace;
	[SerializeField]private UISprite m_sprGameTimeOnesPlace;

	[SerializeField]private UISlider m_progressHp;

	[SerializeField]private TweenColor m_twColorTimeLabel;

    [SerializeField]private PoolGenerator m_ScoreUpGenerator;

	[SerializeField]private EffectController m_prefabMiniMegaphon;
    [SerializeField]private PoolGenerator m_poolInfoMessage;

    [SerializeField]private UIGrid m_gridGameTime;

	/// <summary>
	/// Last summed point total, so Update resizes the gauges only when the total changes.
	/// </summary>
	private int m_nTmpCalcScore;

    #region Monobehavior

    void Awake()
	{
	}
		
	// Use this for initialization
	void Start () 
	{
        for (int i = 0; i < GuildBattleManager.CONST_GUILD_MAX; ++i)
        {
            m_lblCheerParcents[i].text = "0.0%";
        }

        for (int i = 0; i < m_prefabNowTurnObjs.Length; ++i)
        {
            var obj = Instantiate(m_prefabNowTurnObjs[i]) as GBNowTurnObjEffect;
            m_effNowTurnObjs[i] = obj;

            obj.transform.AttachParent(transform,
                                       new Vector3((i == (int)eNowTurnObj.MyTeam) ? -265 : 265, -107, 0));

            obj.Init(null);
        }

        // The first megaphone keeps its rotation, and every later one is turned 180 degrees on Y
        // to face the other way.
        for (ushort i = 0; i < GuildBattleManager.CONST_FOOTHOLD_NUM; ++i)
        {
            var obj = Instantiate(m_prefabMiniMegaphon) as EffectController;
            obj.transform.AttachParent(m_rootMiniMegaphones[i]);

            obj.transform.SetRotY(i == 0 ? 0 : 180); 
            m_effMiniMegaphones[i] = obj;

            obj.Play();
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
        int calcscore = 0;

        for (int i = 0; i < GuildBattleManager.CONST_GUILD_MAX; ++i)
        {
            m_GuildLabels[i].Update(TimeManager.deltaTime);
            calcscore += m_GuildLabels[i].m_nPoint;
        }

        if (m_nTmpCalcScore == calcscore) return;
        
        // The two gauges share 302 pixels in proportion to my guild's share of the total. A zero
        // total gives each side 151. For example, 300 of 1000 points gives 0.3 * 302 = 90.6,
        // truncated to 90, which leaves 212 for the enemy; a side whose width is 0 is disabled.
        int my_gauge_width = calcscore == 0 ? 302 / 2 : (int)(((float)m_GuildLabels[(int)GuildBattleManager.eGuildKind.MyGuild].m_nPoint / (float)calcscore) * 302.0f);
        int enemy_gauge_width = 302 - my_gauge_width;

        m_sprMyScoreGauge.width = my_gauge_width;
        m_sprEnemyScoreGauge.width = enemy_gauge_width;
        m_sprMyScoreGauge.enabled = my_gauge_width > 0;
        m_sprEnemyScoreGauge.enabled = enemy_gauge_width > 0;

        m_nTmpCalcScore = calcscore;
	}

    #endregion

    #region Public

    /// <summary>
    /// Registers my guild's cheer label transform with the manager as the yell power target, names
    /// my guild's label, colors the number label from the guild id and user id, and sets the
    /// attribute sprite.
    /// </summary>
    public void Init(GuildBattleMyUnitData myData, string name)
    {
        GuildBattleManager guildBattleSystem = SingletonMonoBehaviour<GuildBattleManager>.Instance;

        guildBattleSystem.SetTargetYellPowerTransform(m_lblCheerParcents[(int)GuildBattleManager.eGuildKind.MyGuild].transform);

        m_GuildLabels[(int)GuildBattleManager.eGuildKind.MyGuild].Init(name);

        GetLabel(eLabelKind.Number).color = GuildDataManager.GetNumberColor(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData().m_nUsrUserId, 0);
 
        m_sprAttribute.spriteName = GuildDataManager.GetAttributeSpriteName(myData.m_eUnitType);
        m_sprGameTimeOnesPlace.color = Color.white;

        m_lalReturn.text = TextGetter.Get("Guild_Battle_Top_Btn_Return");
        
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);

    }

    public void Refresh(GuildBattleMyUnitData myData, string name)
    {
		bool bBattle = SingletonMonoBehaviour<GuildBattleManager>.Instance.IsBattleStatus();

        //スコアが変わった場合はスコアアップ演出
        for (int i = 0; i < ((int)GuildBattleManager.eGuildKind.MyGuild + 1); ++i)
        {
            GuildLabel guildlebel = m_GuildLabels[(int)GuildBattleManager.eGuildKind.MyGuild];
            bool is_score_up = false;

            if (!is_score_up) continue;

            var pool_obj = m_ScoreUpGenerator.GetUseObject();
            GuildBattleScoreUpPoolComponent.InitData init = new GuildBattleScoreUpPoolComponent.InitData();
            init.kind = GuildBattleScoreUpPoolComponent.eKind.Score;
        }

        GuildBattleUnitInfo uniinfo = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(myData.m_nUsrUserId);
        // While dead, the current HP is wrapped in color markup so it shows red.
        if(myData.IsDeath())
        {
            SetText(eLabelKind.Hp, "[ff0000]" + myData.m_nHp + "[-]/" + myData.m_nMaxHp);
        }
        else
        {
            SetText(eLabelKind.Hp, myData.m_nHp + "/" + myData.m_nMaxHp);
        }
        SetText(eLabelKind.Number, uniinfo.m_nNo.ToString());
        SetText(eLabelKind.MapThipNumber, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapThipAreaText(uniinfo.m_nThipNo));
        m_progressHp.value = (float)myData.m_nHp / (float)myData.m_nMaxHp;
        m_sprTypeText.spriteName = GuildDataManager.GetGuildBattleStatusSpriteName(myData.m_uBitStatus);
        // The status sprite is hidden while dead; MakePixelPerfect resizes it to the newly chosen
        // sprite.
        m_sprTypeText.enabled = !myData.IsDeath();
        m_sprTypeText.MakePixelPerfect();

        SetText(eLabelKind.OnlineNum, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLoginNumText());
        SetText(eLabelKind.RegularNum, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetRegularNum() + "/" + TextGetter.Get("Guild_Battle_Regular_Num"));
		SetText(eLabelKind.SupportNum, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetSupportNum().ToString());
		SetText(eLabelKind.DeathNum, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetDeathNum().ToString());
		SetText(eLabelKind.NowTurn, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowBattleTurn().ToString());
		SetText(eLabelKind.MaxTurn, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMaxBattleTurn().ToString());

		// During battle, the turn number shows the team color on the user's team turn and red
		// otherwise; outside battle it is white.
		if(bBattle)
		{
			GetLabel(eLabelKind.NowTurn).color = SingletonMonoBehaviour<GuildBattleManager>.Instance.IsUserTeamTurn() ? SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyTeamColor() : UtilColor.Red;
		}
		else
		{
			GetLabel(eLabelKind.NowTurn).color = Color.white;
		}
    }

	#endregion

	#region NonPublic

	private UILabel GetLabel(eLabelKind kind)
	{
		return m_lblLabels[(int)kind];
	}

	private void SetText( eLabelKind kind, string text )
	{	
		GetLabel(kind).text = text;
	}
	#endregion

    /// <summary>
    /// Maps each digit character to a sprite suffix: '0' becomes "10" and any other digit d becomes
    /// "0d". For example, "57" gives "05" and "07", and "30" gives "03" and "10". A one-digit
    /// string hides the tens sprite, and only the first two characters are shown. Reposition lays
    /// out the grid again after the tens sprite is toggled.
    /// </summary>
    void SetTimeSprite(string seconds)
    {
        m_gridGameTime.gameObject.SetActive(true);
        string[] numbers = new string[seconds.Length];
        for (int i = 0; i < seconds.Length; ++i)
        {
            if (seconds[i] == '0')
            {
                numbers[i] = "10";
            }
            else
            {
                numbers[i] = "0" + seconds[i];
            }
        }
        if (seconds.Length < 2)
        {
            m_sprGameTimeTensPlace.gameObject.SetActive(false);
            m_sprGameTimeOnesPlace.spriteName = ("guildbattle_other_timenumber" + numbers[0]);
        }
        else
        {
            m_sprGameTimeTensPlace.gameObject.SetActive(true);
            m_sprGameTimeTensPlace.spriteName = ("guildbattle_other_timenumber" + numbers[0]);
            m_sprGameTimeOnesPlace.spriteName = ("guildbattle_other_timenumber" + numbers[1]);
        }
        m_gridGameTime.Reposition();
    }

    
    public void UpdateTime(System.DateTime nowTime, System.DateTime intervalTime, System.DateTime turnTime)
    {
		GuildBattleManager guildBattleSystem = SingletonMonoBehaviour<GuildBattleManager>.Instance;
		bool bTenSecondMore = false;

		//バトル中の場合
		if (guildBattleSystem.IsBattleStatus())
		{
			//作戦プラン決定時間を求める
			System.TimeSpan sub = turnTime - nowTime;
			// The cast truncates, so 9.8 seconds remaining becomes 9.
			int seconds = (int)sub.TotalSeconds;

			//0未満であれば0に設定
			if (seconds < 0) seconds = 0;

            SetTimeSprite(seconds.ToString());

			//残り、10秒以下か？
			bTenSecondMore = seconds <= 9;
        }
		else
		{
            m_gridGameTime.gameObject.SetActive(false);
		}

		//時間ラベルの色入れ替える
		if(m_twColorTimeLabel.enabled != bTenSecondMore)
		{
			m_twColorTimeLabel.enabled = bTenSecondMore;
			m_sprGameTimeOnesPlace.color = Color.white;
		}

        
    }

    /// <summary>
    /// isForceStop takes priority over isMyTurn and stops both effects with a dark grey background.
    /// Otherwise only the active side's effect plays, with a blue background on my turn and red on
    /// the enemy's.
    /// </summary>
    public void ChangeTurn(bool isMyTurn, bool isForceStop = false)
    {
        if (isForceStop)
        {
            m_effNowTurnObjs[(int)eNowTurnObj.MyTeam].Stop();
            m_effNowTurnObjs[(int)eNowTurnObj.EnemyTeam].Stop();
            m_sprMessageBg.color = new Color32(32, 32, 32, 255);
        }
        else if (isMyTurn)
        {
            m_effNowTurnObjs[(int)eNowTurnObj.MyTeam].Play();
            m_effNowTurnObjs[(int)eNowTurnObj.EnemyTeam].Stop();
            m_sprMessageBg.color = new Color32(82, 184, 255, 255);
        }
        else
        {
            m_effNowTurnObjs[(int)eNowTurnObj.MyTeam].Stop();
            m_effNowTurnObjs[(int)eNowTurnObj.EnemyTeam].Play();
            m_sprMessageBg.color = new Color32(255, 94, 94, 255);
        }
    }

	/// <summary>
	/// Both member-list buttons only forward a message to the manager.
	/// </summary>
	public void OnClickMyMemberList()
	{
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.OpenMyMemberList);
	}

	public void OnClickEnemyMemberList()
	{
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.OpenEnemyMemberList);
	}

  };
