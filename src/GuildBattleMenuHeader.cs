/*
 * Drives a guild-battle header HUD. It shows two guild score labels that count up toward new
 * totals, a two-part score gauge, cheer percentages, the player's HP and status, member counts,
 * turn numbers, a turn indicator and a countdown built from digit sprites. Init binds the guild
 * labels and creates the turn-indicator effects. Refresh pushes manager state into the labels and
 * spawns score-up popups; it also plays the megaphone effects created in Start. Each frame, Update
 * advances the point animations and resizes the gauge only when the sum of the displayed points
 * has changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildBattleMenuHeader : MonoBehaviour {
	/// <summary>
	/// Layer given to the update button while the menu indicator is shown; the button's own layer
	/// is restored otherwise.
	/// </summary>
	private const int CONST_INDICATOR_LAYER = 12;
	/// <summary>
	/// Total pixel width shared by the my-guild and enemy gauge sprites.
	/// </summary>
	private const int CONST_SCORE_GAUGE_MAX = 302;
	/// <summary>
	/// Battle code compared against GetBattleCd to select watching mode, which changes the turn
	/// prefabs and the member-list actions.
	/// </summary>
	private const int CONST_WATCHING_BATTLE_CD = 11;

	/// <summary>
	/// Each value is an index into m_lblLabels, and Num sizes that array.
	/// </summary>
	private enum eLabelKind {
		Hp = 0,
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

	private enum eNowTurnObj {
		MyTeam = 0,
		EnemyTeam,

		Num,
	}

	[System.Serializable]
	private class GuildLabel {
		[SerializeField] private UILabel m_lblGuildName;
		[SerializeField] private UILabel m_lblPoint;
		[SerializeField] private UISprite[] m_sprFootholdBatsus;

		public int m_nPoint{ get; private set; }
		private int m_stPoint;
		public int m_nTargetPoint{ get;	private set; }
		private float m_fTime;

		/// <summary>
		/// Moves the displayed point linearly from m_stPoint to m_nTargetPoint over about one
		/// second, then snaps to the target.
		/// </summary>
		public void Update(float deltaTime) {
			if( m_nTargetPoint == m_nPoint) return;
			
			m_fTime += deltaTime;
			// Each frame adds the frame's share of the whole gap, and the (int) cast truncates it.
			// For example, going from 1000 to 1500 with deltaTime 0.1 adds 50 per frame; once
			// m_fTime reaches 1 the target is used directly.
			int nPoint = (m_fTime >= 1.0f) ? m_nTargetPoint : (int)( m_nPoint + deltaTime * (m_nTargetPoint - m_stPoint) / 1.0f );
			if( m_fTime >= 1.0f ) {
				m_fTime = 0.0f;
			}
			SetPoint(nPoint);
		}

		public void Init(Guild guild) {
			m_fTime = 0.0f;
			m_lblGuildName.text = guild.m_strGuildName;
			for( int i = 0; i < m_sprFootholdBatsus.Length; ++i) {
				m_sprFootholdBatsus[i].gameObject.SetActive(false);
			}
			// Seeding the displayed point with the current battle point makes the gap zero, so
			// Setup shows it immediately instead of animating.
			m_nPoint = guild.m_nBattlePoint;

			Setup(guild);
		}

		private void SetPoint(int point) {
			m_nPoint = point;
			m_lblPoint.text = string.Format("{0:#,0}", point);
		}

		public void Setup(Guild guild) {
			int point = guild.m_nBattlePoint;
			// Rises under 100 and any decrease jump straight to the new value. Bigger rises
			// animate from what is shown now. With 1000 displayed, a new value of 1050 jumps,
			// while 1300 animates over one second.
			if (point - m_nPoint < 100) {
				m_stPoint = point;
				m_nTargetPoint = point;
				SetPoint(point);
			}
			else {
				m_fTime = 0.0f;
				m_stPoint = m_nPoint;
				m_nTargetPoint = point;
			}

			// A marker at index i is shown when the remaining points are i or fewer. With 3
			// markers and 2 points remaining, only index 2 is shown.
			for(int i = 0; i < m_sprFootholdBatsus.Length; ++i) {
				m_sprFootholdBatsus[i].gameObject.SetActive(guild.m_nRemainPoint <= i);
			}
		}

		public GameObject GetPointLabelObject() {
			return m_lblPoint.gameObject;
		}
	}

	[SerializeField] private UILabel[] m_lblLabels = new UILabel[(int)eLabelKind.Num];
	[SerializeField] private UILabel m_lalReturn;

	[SerializeField] private UILabel[] m_lblCheerParcents = new UILabel[GuildBattleManager.CONST_GUILD_MAX];
	/// <summary>
	/// Index 0 is treated as the player's guild by the gauge, the yell-power target and the
	/// member-list button colours.
	/// </summary>
	[SerializeField] private GuildLabel[] m_GuildLabels = new GuildLabel[GuildBattleManager.CONST_GUILD_MAX];
	[SerializeField] private UISprite m_sprTypeText;
	[SerializeField] private UISprite m_sprAttribute;
	[SerializeField] private UISprite m_sprMyScoreGauge;
	[SerializeField] private UISprite m_sprEnemyScoreGauge;

	[SerializeField] private GameObject[] m_rootMiniMegaphones  = new GameObject[GuildBattleManager.CONST_FOOTHOLD_NUM];
	[SerializeField] private GBNowTurnObjEffect[] m_prefabNowTurnObjs = new GBNowTurnObjEffect[(int)eNowTurnObj.Num];
	[SerializeField] private GBNowTurnObjEffect[] m_prefabNowTurnObjsWatching = new GBNowTurnObjEffect[(int)eNowTurnObj.Num];

	[SerializeField] private UISprite m_sprMessageBg;

	[SerializeField] private UISprite m_sprGameTimeTensPlace;
	[SerializeField] private UISprite m_sprGameTimeOnesPlace;
	[SerializeField] private UISlider m_progressHp;

	[SerializeField] private GameObject m_btnUpdate;

	[SerializeField] private TweenColor m_twColorTimeLabel;

	private GBNowTurnObjEffect[] m_effNowTurnObjs = new GBNowTurnObjEffect[(int)eNowTurnObj.Num];
	/// <summary>
	/// Filled in Start, one effect for each foothold root.
	/// </summary>
	private EffectController[] m_effMiniMegaphones = new EffectController[GuildBattleManager.CONST_FOOTHOLD_NUM];

	[SerializeField] private EffectController m_prefabMiniMegaphon;

	[SerializeField] private PoolGenerator m_ScoreUpGenerator;
	[SerializeField] private PoolGenerator m_poolInfoMessage;

	[SerializeField] private UIGrid m_gridGameTime;

	private int m_nDefaultLayer;
	/// <summary>
	/// Point total last used to size the gauge, so Update skips the resize while the total is
	/// unchanged.
	/// </summary>
	private int m_nTmpCalcScore;

	private void Awake () {
		
	}

	// Use this for initialization
	private void Start () {
		for( int i = 0; i < GuildBattleManager.CONST_GUILD_MAX; ++i) {
			m_lblCheerParcents[i].text = "0.0%";
		}

		// The effect at index 0 keeps its rotation and every later one is turned 180 degrees about
		// Y.
		for( ushort i = 0; i < GuildBattleManager.CONST_FOOTHOLD_NUM; ++i ) {
			EffectController effect = Instantiate( m_prefabMiniMegaphon ) as EffectController;
			effect.transform.AttachParent( m_rootMiniMegaphones[i] );
			effect.transform.SetRotY( i == 0 ? 0 : 180 );

			m_effMiniMegaphones[i] = effect;

			effect.Play();
		}

		// Records the button's layer so SetLayerBtnUpdate can switch back from the indicator
		// layer.
		m_nDefaultLayer = m_btnUpdate.layer;
	}
	
	// Update is called once per frame
	private void Update () {
		SetLayerBtnUpdate();

		int nScoreTotal = 0;
		for( int i = 0; i < GuildBattleManager.CONST_GUILD_MAX; ++i ) {
			m_GuildLabels[i].Update(TimeManager.deltaTime);
			nScoreTotal += m_GuildLabels[i].m_nPoint;
		}

		if( m_nTmpCalcScore == nScoreTotal) {
			return;
		}

		// My share of the displayed points scaled to 302 pixels, with an even 151/151 split when
		// the total is zero. For example, 300 against 100 gives 300/400*302 = 226 for me and 76
		// for the enemy.
		int nMyGaugeWidth = (nScoreTotal == 0) ? CONST_SCORE_GAUGE_MAX / 2 : (int)( (float)m_GuildLabels[0].m_nPoint / nScoreTotal * CONST_SCORE_GAUGE_MAX);
		m_sprMyScoreGauge.width = nMyGaugeWidth;
		m_sprEnemyScoreGauge.width = CONST_SCORE_GAUGE_MAX - nMyGaugeWidth;

		// A gauge with zero width is disabled rather than drawn empty.
		m_sprMyScoreGauge.enabled		= nMyGaugeWidth > 0;
		m_sprEnemyScoreGauge.enabled	= (CONST_SCORE_GAUGE_MAX - nMyGaugeWidth) > 0;

		m_nTmpCalcScore = nScoreTotal;
	}

	public void Init(GuildBattleMyUnitData myData, List<Guild> guilds) {
		// The first guild's cheer label is handed to the manager as the transform for yell-power
		// effects.
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetTargetYellPowerTransform(m_lblCheerParcents[0].transform);

		for(int i = 0; i < guilds.Count; ++i) {
			m_GuildLabels[i].Init(guilds[i]);
		}
		// Colours the number label by passing the player's guild id twice together with the
		// player's user id.
		GetLabel(eLabelKind.Number).color = GuildDataManager.GetNumberColor(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData().m_nUsrUserId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
		m_sprAttribute.spriteName = GuildDataManager.GetAttributeSpriteName(myData.m_eUnitType);
		m_sprGameTimeOnesPlace.color = Color.white;

		// Must run once per Init: it instantiates the indicator effects that ChangeTurn later
		// plays and stops.
		MakeTurnObject(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd());

		m_lalReturn.text = TextGetter.Get("Guild_Battle_Top_Btn_Return");
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Close() {
		gameObject.SetActive(false);
	}

	public void Refresh(GuildBattleMyUnitData myData, List<Guild>guilds) {
		bool isBattleStatus = SingletonMonoBehaviour<GuildBattleManager>.Instance.IsBattleStatus();

		for(int i = 0; i < guilds.Count; ++i) {
			Guild guild = guilds[i];
			GuildLabel target = m_GuildLabels[i];
			// A cheer-rate rise plays the parameter-up effect on that guild's cheer label and
			// replays the mini megaphone at the same index.
			if( guild.isCheerRateUp) {
				SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.PlayParameterUp(m_lblCheerParcents[i].gameObject);
				m_effMiniMegaphones[i].Play();
			}

			// The flag is captured before ResetStatus is called, so the rest of the loop works
			// from the value as it came in.
			bool bUpdated = guild.isUpdate;
			guild.ResetStatus();

			if(bUpdated) {
				// The gap is taken against the previous target before Setup overwrites it. A
				// target of 1000 followed by a new 1200 pops up +200, 15 units above that guild's
				// point label.
				int nDiff = guild.m_nBattlePoint - target.m_nTargetPoint;
				target.Setup(guild);
				if( nDiff != 0){
					PoolObject obj = m_ScoreUpGenerator.GetUseObject();
					GuildBattleScoreUpPoolComponent.InitData initData;
					initData.kind = GuildBattleScoreUpPoolComponent.eKind.Score;
					initData.value = nDiff;
					obj.StartUse( initData, new Vector3(0.0f, 15.0f, 0.0f), target.GetPointLabelObject());
				}

				m_lblCheerParcents[i].text = guild.m_fCheerRate.ToString("0.0") + "%";
				// At 100% or more the rate is prefixed with a red colour tag and drawn at size 18;
				// below that it uses size 14.
				if( guild.m_fCheerRate >= 100.0f) {
					m_lblCheerParcents[i].text = "[ff0000]" + m_lblCheerParcents[i].text;
					m_lblCheerParcents[i].fontSize = 18;
				}
				else {
					m_lblCheerParcents[i].fontSize = 14;
				}
			}
		}


		GuildBattleUnitInfo unitInfo = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(myData.m_nUsrUserId);

		// A dead unit's current HP is wrapped in red colour tags while the max stays plain.
		if( myData.IsDeath()) {
			SetText(eLabelKind.Hp, "[ff0000]" + myData.m_nHp + "[-]/" + myData.m_nMaxHp);
		}
		else {
			SetText(eLabelKind.Hp, myData.m_nHp + "/" + myData.m_nMaxHp);
		}
		SetText(eLabelKind.Number, unitInfo.m_nNo.ToString());
		SetText(eLabelKind.MapThipNumber, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapThipAreaText(unitInfo.m_nThipNo));

		m_progressHp.value = (float)myData.m_nHp / (float)myData.m_nMaxHp;
		
		m_sprTypeText.spriteName = GuildDataManager.GetGuildBattleStatusSpriteName(myData.m_uBitStatus);
		// The status sprite is hidden while the unit is dead.
		m_sprTypeText.enabled = !myData.IsDeath();
		m_sprTypeText.MakePixelPerfect();

		SetText(eLabelKind.OnlineNum, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLoginNumText());
		SetText(eLabelKind.RegularNum, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetRegularNum() + "/" + TextGetter.Get("Guild_Battle_Regular_Num") );
		SetText(eLabelKind.SupportNum, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetSupportNum().ToString());
		SetText(eLabelKind.DeathNum, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetDeathNum().ToString());

		SetText(eLabelKind.NowTurn, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowBattleTurn().ToString() );
		SetText(eLabelKind.MaxTurn, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMaxBattleTurn().ToString() );

		// During battle the current-turn number takes the colour of whichever team is acting;
		// outside battle it is white.
		if( isBattleStatus ) {
			GetLabel(eLabelKind.NowTurn).color = SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyTeamTurn() ? 
				SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyTeamColor() : SingletonMonoBehaviour<GuildBattleManager>.Instance.GetEnemyTeamColor();
		}
		else {
			GetLabel(eLabelKind.NowTurn).color = Color.white;
		}
	}

	private UILabel GetLabel(eLabelKind kind) {
		return m_lblLabels[(int)kind];
	}

	private void SetText(eLabelKind kind, string text) {
		this.GetLabel(kind).text = text;
	}

	/// <summary>
	/// Sprite names are picked per digit character: '0' maps to suffix "10" and any other digit d
	/// to "0d". So "37" uses suffixes 03 and 07, and "0" uses 10.
	/// </summary>
	private void SetTimeSprite(string seconds) {
		m_gridGameTime.gameObject.SetActive(true);
		
		string[] strSeconds = new string[seconds.Length];
		for(int i = 0; i < seconds.Length; ++i) {
			if( seconds[i] == '0') {
				strSeconds[i] = "10";
			}
			else {
				strSeconds[i] = "0" + seconds[i];
			}
		}

		// A single digit hides the tens sprite and goes in the ones place. Otherwise only the
		// first two characters are drawn.
		if( seconds.Length < 2) {
			m_sprGameTimeTensPlace.gameObject.SetActive(false);
			m_sprGameTimeOnesPlace.spriteName = "guildbattle_other_timenumber" + strSeconds[0];
		}
		else {
			m_sprGameTimeTensPlace.gameObject.SetActive(true);
			m_sprGameTimeTensPlace.spriteName = "guildbattle_other_timenumber" + strSeconds[0];
			m_sprGameTimeOnesPlace.spriteName = "guildbattle_other_timenumber" + strSeconds[1];
		}
		m_gridGameTime.Reposition();
	}

	public void SetLayerBtnUpdate() {
		m_btnUpdate.layer = (SingletonMonoBehaviour<MenuManager>.Instance.IsShowIndicator() ? CONST_INDICATOR_LAYER : m_nDefaultLayer );
	}

	public void SetBtnUpdateActive(bool flg) {
		m_btnUpdate.SetActive(flg);
	}

	public void UpdateTime(DateTime nowTime, DateTime intervalTime, DateTime turnTime) {

		GuildBattleManager Instance = SingletonMonoBehaviour<GuildBattleManager>.Instance;

		bool isAlert = false;
		// During a mission the countdown shows a fixed 50 with no alert.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission) {
			SetTimeSprite( 50.ToString());
		}
		else if( Instance.IsBattleStatus()) {
			// Seconds left until turnTime, truncated and clamped at 0. The alert starts at 9
			// seconds or less.
			TimeSpan diff = turnTime - nowTime;
			int nTime = (int)diff.TotalSeconds;
			if( nTime < 0 ) nTime = 0;

			SetTimeSprite( nTime.ToString() );
			isAlert = nTime <= 9;
		}
		else {
			m_gridGameTime.gameObject.SetActive(false);
		}

		// The colour tween is switched only when the alert state changes, and the ones digit is
		// reset to white so a stopped tween does not leave a tinted colour.
		if( m_twColorTimeLabel.enabled != isAlert ) {
			m_twColorTimeLabel.enabled = isAlert;
			m_sprGameTimeOnesPlace.color = Color.white;
		}
	}
	
	private void MakeTurnObject(int nGuildbattleCd) {
		// Watching mode uses its own prefab set. Both sets put the my-team effect at x -265 and
		// the enemy one at x 265, with y -107.
		if( nGuildbattleCd == CONST_WATCHING_BATTLE_CD) {
			for( int i = 0; i < m_prefabNowTurnObjsWatching.Length; ++i) {
				GBNowTurnObjEffect effect = Instantiate( m_prefabNowTurnObjsWatching[i] ) as GBNowTurnObjEffect;
				m_effNowTurnObjs[i] = effect;
				effect.transform.AttachParent( transform , new Vector3( (i == (int)eNowTurnObj.MyTeam) ? -265 : 265 , -107, 0.0f) );
				effect.Init(null);
			}
		}
		else {
			for( int i = 0; i < m_prefabNowTurnObjs.Length; ++i) {
				GBNowTurnObjEffect effect = Instantiate( m_prefabNowTurnObjs[i] ) as GBNowTurnObjEffect;
				m_effNowTurnObjs[i] = effect;
				effect.transform.AttachParent( transform , new Vector3( (i == (int)eNowTurnObj.MyTeam) ? -265 : 265 , -107, 0.0f) );
				effect.Init(null);
			}
		}
	}
	
	public void ChangeTurn(bool isMyTurn, bool isForceStop = false) {
		// Force stop halts both indicators and sets a dark grey message background. Otherwise the
		// acting side's indicator plays, with a blue background for my turn and red for the
		// enemy's.
		if( isForceStop ) {
			m_effNowTurnObjs[(int)eNowTurnObj.MyTeam].Stop();
			m_effNowTurnObjs[(int)eNowTurnObj.EnemyTeam].Stop();

			m_sprMessageBg.color = new Color32( 0x20, 0x20, 0x20, 0xFF );
		}
		else {
			if( isMyTurn ) {
				m_effNowTurnObjs[(int)eNowTurnObj.MyTeam].Play();
				m_effNowTurnObjs[(int)eNowTurnObj.EnemyTeam].Stop();

				m_sprMessageBg.color = new Color32( 0x44, 0x5D, 0xCA, 0xFF );
			}
			else {
				m_effNowTurnObjs[(int)eNowTurnObj.MyTeam].Stop();
				m_effNowTurnObjs[(int)eNowTurnObj.EnemyTeam].Play();

				m_sprMessageBg.color = new Color32( 0xCA, 0x44, 0x44, 0xFF );
			}
		}
	}

	public void OnClickMyMemberList() {
		// In watching mode the list is opened by guild id through the watching message; otherwise
		// the manager opens the player's own member list.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == CONST_WATCHING_BATTLE_CD) {
			OnClickWatchingMemberList(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
		}
		else {
			SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage( GuildBattleManager.eMessage.OpenMyMemberList );
		}
	}
	
	public void OnClickEnemyMemberList() {
		// Same branching as OnClickMyMemberList, but it uses the enemy guild id or the enemy
		// member-list message.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == CONST_WATCHING_BATTLE_CD ) {
			OnClickWatchingMemberList(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetEnemyGuildId());
		}
		else {
			SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage( GuildBattleManager.eMessage.OpenEnemyMemberList );
		}
	}
	
	public void OnClickWatchingMemberList(long guildId) {
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage( GuildBattleManager.eMessage.OpenWatchingMenberList, guildId );
	}

}
