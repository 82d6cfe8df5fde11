/*
 * Shows the details of a selected battle-map unit and the actions the player can take on it, and
 * slides the panel in from the left and back out with iTween. Show stores the selected map chip
 * and unit, then fills one of several layouts and finishes with the shared stats and button rules
 * in SetupLayoutCommon. Update, the click handlers and IsSelectUnitEnemy all read the stored unit,
 * which OnAnimComplete clears only once a closing slide ends. Each action button checks the
 * mission state, adds a tutorial tap, plays a sound and sends a RunReserveAction message to
 * GuildBattleManager. The tutorial arrow appears at the start of a slide only after
 * SetTapTargetFlg(true) and only during a mission.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ギルドバトル：行動選択パネル.
/// </summary>
public class GuildBattleActionSelectPanel : MonoBehaviour
{
	/// <summary>
	/// The root sits at x -640 while hidden and at 0 while shown. Awake snaps it to the hidden
	/// position, and OnAnime tweens between the two values.
	/// </summary>
	private const float CONST_START_POS_X	= -640.0f;	// ルートの開始位置X
	private const float CONST_END_POS_X		=    0.0f;	// ルートの終了位置X

	//================================================================================
	// enum
	//================================================================================

	/// <summary>
	/// ボタン.
	/// </summary>
	private enum eButton
	{
		/// <summary>
		/// The order here must match the order of m_uiButtons, because GetButton indexes that array
		/// by the enum's integer value.
		/// </summary>
		Attack,			// 攻撃
		Reinforcement,	// 援護
		Interference,	// 妨害
		ReinforcementRequest,	// 援護要請
		AttackIndication,		// 攻撃指示
		InterferenceIndication,	// 妨害指示
		ReinforcementFoothold,	// 補強
		ReinforcementIndication,	// 補強指示

		/// <summary>
		/// This is a count used as the loop bound when hiding every button, not a button of its
		/// own.
		/// </summary>
		Num,
	}

	//================================================================================
	// serialize variables
	//================================================================================

	[SerializeField] private GameObject m_objRoot;	// ルート

	/// <summary>
	/// Each layout method turns these roots and the unit icon on or off for its kind of target.
	/// </summary>
	[SerializeField] private GameObject m_rootFoothold;			// 陣地ルート
	[SerializeField] private GameObject m_rootFootholdSingle;	// 陣地ルート(シングル)
	[SerializeField] private GameObject m_rootGimmick;			// ギミックルート
	[SerializeField] private UILabel m_lblHp;			// HP
	[SerializeField] private UILabel m_lblAtk;			// 攻撃
	[SerializeField] private UILabel m_lblDef;			// 防御
	[SerializeField] private UILabel m_lblAtkPlus;		// 攻撃補正
	[SerializeField] private UILabel m_lblDefPlus;		// 防御補正
	[SerializeField] private UILabel m_lblFootholdName;	// 陣地の名前
	[SerializeField] private UILabel m_lblUnitName;		// ユニットの名前
	[SerializeField] private UILabel m_lblUnitNo;		// ユニットの番号
	[SerializeField] private UILabel m_lblChainChance;	// チャンス
	[SerializeField] private UILabel m_lblReinforcementRequest;	// 援護要請ボタンの文字
	[SerializeField] private UISprite m_sprUnitNo;		// ユニットの番号(バック)
	[SerializeField] private UISprite m_sprUnitWaku;	// ユニットの枠
	[SerializeField] private UISprite m_sprUnitAttribute;	// 属性
	[SerializeField] private UISprite m_sprUnitGaugeForeground; // ゲージの前面
	[SerializeField] private UISprite m_sprFootholdIcon;// 陣地のアイコン
	[SerializeField] private UISprite m_sprBg;			// 背景
	[SerializeField] private UISlider m_uiUnitHpGauge;	// HPゲージ
	[SerializeField] private DecorationUI m_sprUnitIcon;// ユニットのアイコン
	/// <summary>
	/// These arrays are indexed by the same slot number, 0 or 1, in SetupLayoutFoothold, so each
	/// needs at least two entries.
	/// </summary>
	[SerializeField] private UISlider[] m_uiFootholdHpGauges;				// HPゲージ(陣地)
	[SerializeField] private UISprite[] m_sprFootholdHpGaugeForegrounds;	// HPゲージの前面(陣地)
	[SerializeField] private UISprite[] m_sprFootholdHpGaugeBackgrounds;	// HPゲージの背面(陣地)
	[SerializeField] private UISprite[] m_sprFootholdBatsus;				// バツ(陣地)
	[SerializeField] private UISprite[] m_sprFootholdBGBlacks;				// BlackBg(陣地)
	[SerializeField] private UISprite[] m_sprFootholdAttribute;				// 属性(陣地)
	[SerializeField] private UILabel m_lblFootholdSingleName;		// ユニットの名前
	[SerializeField] private UISprite m_sprFootholdSingleIcon;		// ユニットのアイコン
	[SerializeField] private UISlider m_uiFootholdSingleHpGauge;	// HPゲージ
	[SerializeField] private UISprite m_sprFootholdSingleHpGaugeForeground;	// HPゲージの前面(陣地)
	[SerializeField] private UISprite m_sprFootholdSingleHpGaugeBackground;	// HPゲージの背面(陣地)
	[SerializeField] private UISprite m_sprFootholdSingleBatsu;				// バツ(陣地)
	[SerializeField] private UISprite m_sprFootholdSingleBGBlack;			// BlackBg(陣地)
	[SerializeField] private UISprite m_sprFootholdSingleAttribute;			// 属性(陣地)
	[SerializeField] private UILabel m_lblGimmickName;		// ギミックの名前
	[SerializeField] private UISprite m_sprGimmickIcon;		// ギミックのアイコン
	[SerializeField] private UISprite m_sprGimmickSubIcon;	// ギミックのサブアイコン
	[SerializeField] private UISlider m_uiGimmickHpGauge;	// HPゲージ
	[SerializeField] private UISprite m_sprGimmickHpGaugeForeground;	// HPゲージの前面(ギミック)
	[SerializeField] private UISprite m_sprGimmickHpGaugeBackground;	// HPゲージの背面(ギミック)
	[SerializeField] private UISprite m_sprGimmickAttribute;		// 属性
	[SerializeField] private UISprite m_sprUnitNameSideAttribute;	// 属性サイド用(バトクラのみ使用)
	[SerializeField] private UISprite m_sprGimmickNameSideAttribute;// ギミックサイド用(バトクラのみ使用)
	/// <summary>
	/// This array is indexed by (int)eButton, so it needs one entry per value before Num.
	/// </summary>
	[SerializeField] private UIButton[] m_uiButtons;	// ボタン

	/// <summary>
	/// チュートリアル用
	/// </summary>
	[SerializeField] private GameObject m_objTapTarget;
	/// <summary>
	/// The cursor's TweenAlphaDefaultZero is enabled together with the arrow text when the tutorial
	/// target is shown.
	/// </summary>
	[SerializeField] private GameObject m_objCursor;
	/// <summary>
	/// SetTapTarget resets this animation each time the tap target is shown.
	/// </summary>
	[SerializeField] private ArrowAnimation m_animMissionTapTargetText;

	[SerializeField] private GuildBattleStatusListPanel	m_StatusListPanel;	// ステータスリスト

	//================================================================================
	// private variables
	//================================================================================

	private bool				m_isOpen				= false;			// 開閉
	/// <summary>
	/// Only SetTapTargetFlg sets this flag, and SetTapTarget reads it to decide whether the arrow
	/// may appear at all.
	/// </summary>
	private bool				m_isTutorialOpen		= false;			// チュートリアルカーソル開閉
	/// <summary>
	/// Show sets this field, OnClickStatus reads it, and it is cleared only after a closing slide
	/// finishes.
	/// </summary>
	private GuildBattleMapChip	m_SelectMapChip			= null;				// 選択マップチップ
	/// <summary>
	/// While this is null, Update does nothing. The click handlers dereference it without a check,
	/// so they rely on Show having run.
	/// </summary>
	private GuildBattleUnitInfo	m_SelectUnitInfo		= null;				// 選択しているユニット

	/// <summary>
	/// This callback is invoked when the closing slide starts, not when it completes.
	/// </summary>
	private System.Action		m_ClosePanelCallback	= null;				// 閉じたときのコールバック

	/// <summary>
	/// These positions are captured in Start from the authored layout and used as bases for the
	/// +30/-30 shifts, so repeated Show calls set absolute positions instead of piling up offsets.
	/// </summary>
	private float m_GimmickPrgresBarDefaultPosition	= 0;		// ゲージの初期位置
	private float m_UnitLblNameDefaultPos			= 0;		// 職バトユニットの初期位置
	private float m_GimmickLblNameDefaultPos		= 0;		// ギミック名の初期位置

	//================================================================================
	// function
	//================================================================================
	private void Awake()
	{
		// Starting off-screen means the first Show slides the panel in from the left.
		ClassExtension.SetPosX( m_objRoot.transform, CONST_START_POS_X );
	}

	/// <summary>
	/// 開始処理.
	/// </summary>
	private void Start()
	{
		m_isOpen = false;
		m_isTutorialOpen = false;

		// The positions are read here, before any layout code has moved these transforms.
		m_GimmickPrgresBarDefaultPosition	= ClassExtension.GetPosX(m_uiGimmickHpGauge.transform);
		m_UnitLblNameDefaultPos	= ClassExtension.GetPosX(m_lblUnitName.transform);
		m_GimmickLblNameDefaultPos	= ClassExtension.GetPosX(m_lblGimmickName.transform);
	}

	void Update()
	{
		// Single battles skip the per-frame button rules entirely and keep whatever
		// SetupLayoutCommon set.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle() )
		{
			return;
		}

		// The checks below only run while the panel is open with a unit stored.
		if( m_isOpen == false || m_SelectUnitInfo == null )
		{
			return;
		}
		// シングルのレイドボスが上書きされる危険があるので条件追加する↓。その上で書き換え可能かを判断させる。
		// シングル職業以外でも書き換えが起こると問題がありそうなので、普通のパネルは書き換えできないものとして判定にかける↓
		// ↑だとマルチのレイドボスも判定が失われるから、違う判定させる。
		if( m_SelectUnitInfo != null && GetButton(eButton.Attack).gameObject.activeSelf &&
			 GetButton(eButton.Attack).isEnabled )
		{
			// Attack stays enabled only if the selected chip is in my unit's reachable chip list.
			// For example, with a list of {12, 13, 25}, chip 25 keeps it enabled and chip 30
			// disables it.
			int[] nMoveIdx = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMoveAreaChipIdx(GetMyUnitData(), true);
			bool isRange = false;

			for( int i = 0; i < nMoveIdx.Length; i++ )
			{
				if( nMoveIdx[i] == m_SelectUnitInfo.m_nThipNo )
				{
					isRange = true;
					break;
				}
			}
			// This block only runs while Attack is already enabled, so once it is disabled here it
			// stays disabled until the next Show sets it from IsAttackArea again.
			GetButton(eButton.Attack).isEnabled = isRange;
		}

		if( GetButton(eButton.Attack).gameObject.activeSelf && GetButton(eButton.Attack).isEnabled )
		{
			// The chain-chance label is only updated while Attack is usable. Otherwise it keeps
			// its last state.
			m_lblChainChance.gameObject.SetActive(SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyUnitChaineState() );
		}

		// 選択ユニットが職業以外 / 敵の陣地 / 味方の陣地は全ての選択肢がダメ
		if( m_SelectUnitInfo != null && m_SelectUnitInfo.IsRegular() == false && m_SelectUnitInfo.IsFoothold() == false )
		{
			// A target that is neither regular nor a foothold has these seven buttons disabled
			// every frame, overriding SetupLayoutCommon. ReinforcementFoothold keeps the value
			// SetupLayoutCommon gave it.
			GetButton(eButton.Attack).isEnabled = false;
			GetButton(eButton.Reinforcement).isEnabled = false;
			GetButton(eButton.Interference).isEnabled = false;
			GetButton(eButton.AttackIndication).isEnabled = false;
			GetButton(eButton.InterferenceIndication).isEnabled = false;
			GetButton(eButton.ReinforcementRequest).isEnabled = false;
			GetButton(eButton.ReinforcementIndication).isEnabled = false;
		}
	}

	/// <summary>
	/// 表示.
	/// </summary>
	public void Show( GuildBattleMapChip selectMapChip, GuildBattleUnitInfo selectUnit, System.Action callback = null )
	{
		// If the panel is already open, OnAnime returns at once, and the content below is
		// refreshed in place without a new slide.
		OnAnime( true );

		// Each Show replaces the callback, and passing null removes a previous one.
		m_ClosePanelCallback = callback;

		// 選択しているユニットを保存
		m_SelectUnitInfo = selectUnit;
		m_SelectMapChip = selectMapChip;

		// 共通処理
		GuildBattleMyUnitData myUnitData = GetMyUnitData();

		// レイアウト
		if( selectUnit.IsGimmick() )
		{
			// The layout is chosen in priority order: gimmick, then corps, then object code 1 with
			// a positive object id as a single foothold, and everything else as a multi-slot
			// foothold.
			SetupLayoutGimmick( myUnitData, selectUnit );
		}
		else if( selectUnit.IsCorps() )
		{
			SetupLayoutCorps( myUnitData, selectUnit );
		}
		else if( selectUnit.m_nObjectCd == 1 && selectUnit.m_lObjectId > 0 )
		{
			SetupLayoutFootholdSingle( myUnitData, selectUnit );
		}
		else
		{
			SetupLayoutFoothold( myUnitData, selectUnit );
		}

		// This runs after the layout method for every kind of target, so the unit attribute sprite
		// is always set from the selected unit's type.
		m_sprUnitAttribute.spriteName = GuildDataManager.GetAttributeSpriteName( selectUnit.m_eUnitType );
		if( m_sprUnitNameSideAttribute != null )
		{
			m_sprUnitNameSideAttribute.spriteName = GuildDataManager.GetAttributeSpriteName( selectUnit.m_eUnitType );
		}


		// The gauge is only hidden here. Nothing in Show turns it back on.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle() )
		{
			m_uiUnitHpGauge.gameObject.SetActive( false );
		}

		m_uiUnitHpGauge.value = selectUnit.GetHpRate();

		// The frame colour is derived from the unit's guild and user relative to my guild id.
		m_sprUnitWaku.color = GuildDataManager.GetUnitLineColor(
			selectUnit.m_nTrnGuildId,
			selectUnit.m_nUsrUserId,
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );
		m_sprUnitIcon.atlas = selectUnit.m_uiAtlas;
		m_sprUnitIcon.spriteName = selectUnit.m_strSpriteName;
		m_lblUnitNo.text = selectUnit.m_nNo.ToString();
		m_lblUnitNo.color = GuildDataManager.GetNumberColor(
			selectUnit.m_nTrnGuildId,
			selectUnit.m_nUsrUserId,
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );

		// If the selected unit is my own, the label reads as a call-for-reinforcement request.
		// Otherwise it uses the instruction wording.
		string strReinforcementRequest = myUnitData.m_nUsrUserId == selectUnit.m_nUsrUserId ? TextGetter.Get("Guild_Battle_Call_Reinforcement_Button") : TextGetter.Get("Guild_Battle_Call_Reinforcement_Instructions_Button");
		m_lblReinforcementRequest.text = strReinforcementRequest;

		m_sprUnitNo.spriteName = GuildDataManager.GetNumberSpriteName( selectUnit.m_nUsrUserId );
		m_sprUnitGaugeForeground.color = GuildDataManager.GetGaugeColor(
			selectUnit,
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );

		// アイコンデザインを反転
		bool isMyTeam = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() == selectUnit.m_nTrnGuildId;

		// The offset is taken as an absolute value so its sign can be chosen fresh each time. A
		// stored offset of 12 or -12 becomes -12 with a left pivot for my team, and +12 with a
		// right pivot for an enemy.
		DecorationParts parts = m_sprUnitIcon.GetParts(0);
		float offsetX = Mathf.Abs( parts.GetOffsetX() );
		if( isMyTeam == true )
		{
			parts.SetOffsetX( -offsetX );
			parts.SetPivotLeftRight( DecorationParts.ePivotLeftRight.Left );
			m_sprUnitNo.transform.SetRotY( 0 );
			m_lblUnitNo.transform.SetRotY( 0 );
		}
		else
		{
			parts.SetOffsetX( offsetX );
			parts.SetPivotLeftRight( DecorationParts.ePivotLeftRight.Right );
			// An enemy's number badge and number are rotated 180 degrees around Y so they face the
			// opposite way from my team's.
			m_sprUnitNo.transform.SetRotY( 180 );
			m_lblUnitNo.transform.SetRotY( 180 );
		}

		// The part offset and pivot changes above are applied here.
		m_sprUnitIcon.Rebuilding();
	}

	/// <summary>
	/// 非表示.
	/// </summary>
	public void Close()
	{
		// The status list is slid out before the panel itself starts to close.
		m_StatusListPanel.OnSlideOut();

		OnAnime( false );
	}

	/// <summary>
	/// レイアウト(部隊)
	/// </summary>
	private void SetupLayoutCorps( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
		// The corps layout shows only the unit icon, on top of the shared stats.
		m_rootFoothold.gameObject.SetActive( false );
		m_sprUnitIcon.gameObject.SetActive( true );
		m_rootFootholdSingle.gameObject.SetActive( false );
		m_rootGimmick	.gameObject.SetActive( false );

		SetupLayoutCommon( myUnitData, selectUnit );
		m_lblUnitName.text = selectUnit.m_strUserName;
		// Names whose GetLengthZenkau result is over 10 drop to font size 14. Shorter names use
		// 22.
		if (selectUnit.m_strUserName.GetLengthZenkau () > 10)
		{
			m_lblUnitName.fontSize = 14;
		}
		else
		{
			m_lblUnitName.fontSize = 22;
		}

		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle() )
		{
			if( selectUnit.m_eUnitType != OokamiConst.eUnitType.NotShow &&
				selectUnit.m_eMoveUnitType != OokamiConst.eUnitType.NotShow)
			{
				// In single battles, a unit whose type and move type are both shown gets its name
				// moved 30 to the right of the saved default position. Otherwise the name returns
				// to the default.
				m_lblUnitName.transform.SetPosX( m_UnitLblNameDefaultPos + 30);
			}
			else
			{
				m_lblUnitName.transform.SetPosX( m_UnitLblNameDefaultPos );
			}
		}
	}

	/// <summary>
	/// レイアウト(陣地)
	/// </summary>
	private void SetupLayoutFoothold( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
		m_sprUnitIcon.gameObject.SetActive( false );
		m_rootFootholdSingle.gameObject.SetActive( false );
		m_rootFoothold.gameObject.SetActive( true );
		m_rootGimmick	.gameObject.SetActive( false );

		SetupLayoutCommon( myUnitData, selectUnit );

		m_lblFootholdName.text = selectUnit.m_strUserName;
		if (selectUnit.m_strUserName.GetLengthZenkau () > 10)
		{
			m_lblFootholdName.fontSize = 14;
		}
		else
		{
			m_lblFootholdName.fontSize = 22;
		}

		// The foothold icon and slot list come from the guild that owns the selected unit.
		Guild guild = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildIdToGuild( selectUnit.m_nTrnGuildId );

		m_sprFootholdIcon.atlas = guild.m_uiAtlas;
		m_sprFootholdIcon.spriteName = guild.m_strSpriteName;
		// The icon is mirrored for enemies, the same way the unit badge is in Show.
		m_sprFootholdIcon.transform.SetRotY( IsSelectUnitEnemy() ? 180 : 0 );

		var footholds = guild.GetFootholdParamList();
		// i walks every foothold entry, but index counts only the slots actually filled.
		int index = 0;
		for( int i = 0; i < footholds.Count; i++ )
		{
			if( footholds[i].m_lObjectId != 0 ) continue;			// 防御柵は除外する

			// At most two slots, 0 and 1, are filled. For entries with object ids [0, 5, 0, 0],
			// entry 0 fills slot 0, entry 1 is skipped, entry 2 fills slot 1, and entry 3 stops
			// the loop.
			if( index > 1 ) break;	// 3番目以降は非表示

			// ユニット
			GuildBattleUnitInfo unit = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( footholds[i].m_lUsrUserId );

			m_sprFootholdHpGaugeForegrounds[index].color = GuildDataManager.GetGaugeColor( unit, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );
			// A cross marks a dead unit, and every slot whose user differs from the selected unit
			// gets the black background.
			m_sprFootholdBatsus[index].enabled = unit.IsDeath();
			m_sprFootholdBGBlacks[index].enabled = ! ( unit.m_nUsrUserId == selectUnit.m_nUsrUserId );
			
			// The gauge value is the slot unit's HP rate.
			m_uiFootholdHpGauges[index].value = unit.GetHpRate();

			// 属性
			if( unit.m_eUnitType == OokamiConst.eUnitType.NotShow || (int)unit.m_eUnitType < 90 ||
				unit.m_eMoveUnitType == OokamiConst.eUnitType.NotShow )
			{
				// The attribute icon is hidden when either type is NotShow or the type's integer
				// value is below 90. The gauge then sits at x -30 with widths 60/53. With the icon
				// shown, the gauge sits at -19 with widths 50/43, which is 11 further right and 10
				// narrower.
				m_sprFootholdAttribute[index].gameObject.SetActive( false );
				// ゲージ
				m_uiFootholdHpGauges[index].transform.SetPosX( -30.0f );
				m_sprFootholdHpGaugeBackgrounds[index].width = 60;
				m_sprFootholdHpGaugeForegrounds[index].width = 53;
			}
			else
			{
				m_sprFootholdAttribute[index].gameObject.SetActive(true);
				m_sprFootholdAttribute[index].spriteName = GuildDataManager.GetAttributeSpriteName(unit.m_eUnitType);
				// ゲージ
				m_uiFootholdHpGauges[index].transform.SetPosX(-19.0f);
				m_sprFootholdHpGaugeBackgrounds[index].width = 50;
				m_sprFootholdHpGaugeForegrounds[index].width = 43;
			}

			// ゲージ座標
			if( index == 0 )
			{
				// ゲージ
				if( guild.m_isSprFootholdHpPos )
				{
					// Only slot 0 has its Y position chosen, by the guild's flag. Slot 1 keeps its
					// authored Y position.
					m_uiFootholdHpGauges[index].transform.SetPosY( 66.0f );
				}
				else
				{
					m_uiFootholdHpGauges[index].transform.SetPosY( 14.0f );
				}
			}

			index++;
		}
	}

	/// <summary>
	/// レイアウト(陣地(シングル))
	/// </summary>
	private void SetupLayoutFootholdSingle( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
		// The single-foothold layout shows one icon and one gauge instead of the slot list.
		m_sprUnitIcon.gameObject.SetActive( false );
		m_rootFootholdSingle.gameObject.SetActive( true );
		m_rootFoothold.gameObject.SetActive( false );
		m_rootGimmick.gameObject.SetActive( false );

		SetupLayoutCommon( myUnitData, selectUnit );

		m_lblFootholdSingleName.text = selectUnit.m_strUserName;
		if (selectUnit.m_strUserName.GetLengthZenkau () > 10)
		{
			m_lblFootholdSingleName.fontSize = 14;
		}
		else
		{
			m_lblFootholdSingleName.fontSize = 22;
		}

		Guild guild = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildIdToGuild( selectUnit.m_nTrnGuildId );

		// The atlas comes from the owning guild, while the sprite name below is built from the
		// object id.
		m_sprFootholdSingleIcon.atlas		= guild.m_uiAtlas;

		// ミッションファイル
		int nLineNum								= (int)selectUnit.m_lObjectId;
		// The sprite name is the manager's prefix followed by the object id in decimal. For
		// example, object id 3 gives the prefix followed by "3".
		m_sprFootholdSingleIcon.spriteName			= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCastleSingleImgName() + nLineNum.ToString();

		m_sprFootholdSingleIcon.transform.SetRotY( IsSelectUnitEnemy() ? 180 : 0 );

		// HPゲージ(陣地)
		m_sprFootholdSingleHpGaugeForeground.color = GuildDataManager.GetGaugeColor(
			selectUnit,
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );
		m_sprFootholdSingleBatsu.enabled = selectUnit.IsDeath();
		m_sprFootholdSingleBGBlack.enabled = !( selectUnit.m_nUsrUserId == selectUnit.m_nUsrUserId );
		m_uiFootholdSingleHpGauge.value = selectUnit.GetHpRate();

		// 属性
		GuildBattleUnitInfo unitInfo = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( selectUnit.m_nUsrUserId );
		// These lines reassign the gauge colour, cross, dim background and gauge value from the
		// record GetUnitInfo returns for the selected user id, so those values are the ones that
		// end up on screen.
		m_sprFootholdSingleHpGaugeForeground.color = GuildDataManager.GetGaugeColor( unitInfo, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );
		m_sprFootholdSingleBatsu.enabled = unitInfo.IsDeath();
		m_sprFootholdSingleBGBlack.enabled = ! ( unitInfo.m_nUsrUserId == selectUnit.m_nUsrUserId );

		m_uiFootholdSingleHpGauge.value = unitInfo.GetHpRate();

		// The same visibility rule as the multi-slot attribute icon applies here, but the gauge is
		// not resized.
		if( unitInfo.m_eUnitType == OokamiConst.eUnitType.NotShow || (int)unitInfo.m_eUnitType < 90 ||
			unitInfo.m_eMoveUnitType == OokamiConst.eUnitType.NotShow)
		{
			m_sprFootholdSingleAttribute.gameObject.SetActive( false );
		}
		else
		{
			m_sprFootholdSingleAttribute.gameObject.SetActive( true );
			m_sprFootholdSingleAttribute.spriteName = GuildDataManager.GetAttributeSpriteName( unitInfo.m_eUnitType );
		}
	}

	/// <summary>
	/// レイアウト(レイドボス)
	/// </summary>
	private void SetupLayoutRaidBoss( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
		// Only the shared stats and name are shown. Every layout root and the unit icon are
		// hidden.
		m_sprUnitIcon.gameObject.SetActive( false );
		m_rootFoothold.gameObject.SetActive( false );
		m_rootFootholdSingle.gameObject.SetActive( false );
		m_rootGimmick.gameObject.SetActive( false );

		SetupLayoutCommon( myUnitData, selectUnit );
		m_lblUnitName.text = selectUnit.m_strUserName;
		if (selectUnit.m_strUserName.GetLengthZenkau () > 10)
		{
			m_lblUnitName.fontSize = 14;
		}
		else
		{
			m_lblUnitName.fontSize = 22;
		}
	}

	/// <summary>
	/// レイアウト(砦)
	/// </summary>
	private void SetupLayoutFort( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
		// Like the raid boss layout, this hides every layout root and shows only the shared stats
		// and name.
		m_sprUnitIcon.gameObject.SetActive( false );
		m_rootFoothold.gameObject.SetActive( false );
		m_rootFootholdSingle.gameObject.SetActive( false );
		m_rootGimmick.gameObject.SetActive( false );

		SetupLayoutCommon( myUnitData, selectUnit );

		m_lblUnitName.text = selectUnit.m_strUserName;
		if (selectUnit.m_strUserName.GetLengthZenkau () > 10)
		{
			m_lblUnitName.fontSize = 14;
		}
		else
		{
			m_lblUnitName.fontSize = 22;
		}
	}

	/// <summary>
	/// レイアウト(ギミック)
	/// </summary>
	private void SetupLayoutGimmick( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
		// The gimmick icon comes from master data when it resolves to a loaded atlas, and from the
		// unit's own atlas otherwise.
		m_rootFoothold.gameObject.SetActive( false );
		m_sprUnitIcon.gameObject.SetActive( false );
		m_rootFootholdSingle.gameObject.SetActive( false );
		m_rootGimmick.gameObject.SetActive( true );

		// 画像（元サイズを取得しておく）
		m_sprGimmickIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		// The current width is saved before the icon is resized to its atlas sprite, so it can be
		// restored at the end.
		int currentSpriteWidth = m_sprGimmickIcon.width;

		// マスター
		bool isComple = false;
		// The lookup chain runs from the front-line object by object id, to the gimmick id, to the
		// atlas key built from the resource id and atlas name.
		MasterFrontLineObject.ObjectData objData = MasterFrontLineObject.Get( selectUnit.m_lObjectId.ToString() );
		if( objData != null )
		{
			// ギミック
			MasterGimmick.MasterGimmickData gimmickData = MasterGimmick.Get( objData.mst_fl_gimmick_id.ToString() );
			if( gimmickData != null && string.IsNullOrEmpty( gimmickData.common_atlas ) == false )
			{
				// アイコンの画像情報
				m_sprGimmickIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				// Atlasを取得
				UIAtlas atlas = ResourceAtlas.GetAtlas( ResourceAtlas.GetGimmickResourceKey( (uint)gimmickData.common_resource_id, gimmickData.common_atlas ) );

				// isComple only becomes true when an atlas is actually returned. A master entry
				// without a loaded atlas falls back to the unit's atlas.
				if( atlas != null )
				{
					// 属性
					m_sprGimmickAttribute.spriteName = GuildDataManager.GetAttributeSpriteName( selectUnit.m_eUnitType );
					if( m_sprGimmickNameSideAttribute != null )
					{
						m_sprGimmickNameSideAttribute.spriteName = GuildDataManager.GetAttributeSpriteName( selectUnit.m_eUnitType );
					}

					// HPゲージ
					m_uiGimmickHpGauge.value = selectUnit.GetHpRate();

					// アイコン
					m_sprGimmickIcon.atlas = atlas;
					m_sprGimmickIcon.spriteName = gimmickData.common_image;
					// With the aspect ratio set to Free, both dimensions take the atlas sprite's
					// native size.
					m_sprGimmickIcon.height = m_sprGimmickIcon.GetAtlasSprite().height;
					m_sprGimmickIcon.width	= m_sprGimmickIcon.GetAtlasSprite().width;

					isComple = true; 
				}
			}
		}
		
		// マスターで指定がなければ、ユニットから
		if( isComple == false && selectUnit.m_uiAtlas != null )
		{
			// 属性
			m_sprGimmickAttribute.spriteName = GuildDataManager.GetAttributeSpriteName( selectUnit.m_eUnitType );
			if( m_sprGimmickNameSideAttribute != null )
			{
				m_sprGimmickNameSideAttribute.spriteName = GuildDataManager.GetAttributeSpriteName( selectUnit.m_eUnitType );
			}

			// HPゲージ
			m_uiGimmickHpGauge.value = selectUnit.GetHpRate();

			// アイコン
			m_sprGimmickIcon.atlas = selectUnit.m_uiAtlas;
			m_sprGimmickIcon.spriteName = selectUnit.m_strSpriteName;
			m_sprGimmickIcon.height = m_sprGimmickIcon.GetAtlasSprite().height;
			m_sprGimmickIcon.width	= m_sprGimmickIcon.GetAtlasSprite().width;
		}
		
		// どちらもnullなら非表示
		if( isComple == false && selectUnit.m_uiAtlas == null )
		{
			// The icon is hidden only when neither master data nor the unit provided an atlas.
			m_sprGimmickIcon.enabled = false;
		}
		else
		{
			m_sprGimmickIcon.enabled = true;
		}

		// サブアイコン
		if( isComple == false && selectUnit.m_uiSubAtlas != null )
		{
			// The sub icon appears only on the unit-atlas path, and only when the unit has a sub
			// atlas.
			m_sprGimmickSubIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			m_sprGimmickSubIcon.gameObject.SetActive( true );
			m_sprGimmickSubIcon.atlas = selectUnit.m_uiSubAtlas;
			m_sprGimmickSubIcon.spriteName = selectUnit.m_strSubSpriteName;
			m_sprGimmickSubIcon.height = m_sprGimmickSubIcon.GetAtlasSprite().height;
			m_sprGimmickSubIcon.width	= m_sprGimmickSubIcon.GetAtlasSprite().width;
		}
		else
		{
			m_sprGimmickSubIcon.gameObject.SetActive( false );
		}

		// サイズ調整を戻す
		m_sprGimmickIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		m_sprGimmickSubIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		m_sprGimmickIcon.width = currentSpriteWidth;
		// The sub icon also receives the main icon's saved width.
		m_sprGimmickSubIcon.width = currentSpriteWidth;

		// HPの非表示
		m_sprGimmickHpGaugeBackground.gameObject.SetActive( ! selectUnit.m_BattleUnit.IsBitStatus( GuildBattleConst.eBitStatus.Gimmick ) );
		m_sprGimmickHpGaugeForeground.gameObject.SetActive( ! selectUnit.m_BattleUnit.IsBitStatus( GuildBattleConst.eBitStatus.Gimmick ) );

		// バトクラの場合の調整
		if( selectUnit.m_eUnitType != OokamiConst.eUnitType.NotShow &&
			selectUnit.m_eMoveUnitType != OokamiConst.eUnitType.NotShow)
		{
			// 場所を変更する
			m_uiGimmickHpGauge.transform.SetPosX( m_GimmickPrgresBarDefaultPosition );
			// Both positions are set from the defaults saved in Start. Shown types move the name
			// 30 right and keep the gauge in place. Hidden types keep the name in place and move
			// the gauge 30 left.
			m_lblGimmickName.transform.SetPosX( m_GimmickLblNameDefaultPos + 30);

			m_sprGimmickAttribute.gameObject.SetActive( true );
			if( m_sprGimmickNameSideAttribute != null )
			{
				m_sprGimmickNameSideAttribute.gameObject.SetActive( true );
			}
		}
		else
		{
			m_sprGimmickAttribute.gameObject.SetActive( false );
			if( m_sprGimmickNameSideAttribute != null )
			{
				m_sprGimmickNameSideAttribute.gameObject.SetActive( false );
			}
			m_lblGimmickName.transform.SetPosX( m_GimmickLblNameDefaultPos );
			m_uiGimmickHpGauge.transform.SetPosX( m_GimmickPrgresBarDefaultPosition - 30 );
		}


		// シングルは非表示
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle() )
		{
			// In single battles the gimmick gauge is hidden, and nothing in this method shows it
			// again.
			m_uiGimmickHpGauge.gameObject.SetActive( false );
		}

		// 共通処理
		SetupLayoutCommon( myUnitData, selectUnit );
		m_lblGimmickName.text = selectUnit.m_strUserName;
		if (selectUnit.m_strUserName.GetLengthZenkau () > 10)
		{
			m_lblGimmickName.fontSize = 14;
		}
		else
		{
			m_lblGimmickName.fontSize = 22;
		}
	}

	/// <summary>
	/// レイアウト(共通)
	/// </summary>
	private void SetupLayoutCommon( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
		// HP
		m_lblHp.text		= selectUnit.m_nHp + "/" + selectUnit.m_nMaxHp;

		// 攻撃
		m_lblAtk.text		= selectUnit.m_nAtk.ToString();

		// 防御
		m_lblDef.text		= selectUnit.m_nDef.ToString();

		// 攻撃補正
		m_lblAtkPlus.text	= string.Empty;
		// 防御補正
		m_lblDefPlus.text	= string.Empty;

		// Both labels are blanked first, and then SetPlusLabel writes each modifier into its
		// label.
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetPlusLabel( m_lblAtkPlus, selectUnit.m_nAtkPlus );
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetPlusLabel( m_lblDefPlus, selectUnit.m_nDefPlus );


		// 背景
		bool isEnemy = IsSelectUnitEnemy();
		// A team type code of 3 uses the system frame for both this panel and the status list.
		// Other team types use the enemy or own frame, depending on guild.
		if( selectUnit.m_BattleUnit.m_nTeamTypeCd == 3 )
		{
			m_sprBg.spriteName = "guildbattle_frame_systemlog01";
			m_StatusListPanel.SetTopBg("guildbattle_frame_systemlog01");
		}
		else
		{
			m_sprBg.spriteName = isEnemy ? "guildbattle_frame_enemylog02" : "guildbattle_frame_ownlog02";
			m_StatusListPanel.SetTopBg( isEnemy ? "guildbattle_frame_enemylog02" : "guildbattle_frame_ownlog02");
		}

		// 非表示
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == 11 ||
			SingletonMonoBehaviour<GuildBattleManager>.Instance.IsIntervalStatus() ||
			SingletonMonoBehaviour<GuildBattleManager>.Instance.IsStartPriorStatus() )
		{
			// Battle code 11, the interval status or the before-start status hides all eight
			// buttons and returns early, which skips the ally, enemy and single-battle rules
			// below.
			for( int i = (int)eButton.Attack; i < (int)eButton.Num; i++ )
			{
				GetButton((eButton)i).gameObject.SetActive( false );
			}
			return;
		}


		// 味方
		if( isEnemy == false )
		{
			// For an ally, Reinforcement is shown when my unit can support and the selected corps
			// is neither reinforced nor interfered. ReinforcementRequest is shown only for my own
			// unit while it is Regular.
			GetButton(eButton.Attack)				.gameObject.SetActive( false );
			GetButton(eButton.Reinforcement)		.gameObject.SetActive( myUnitData.IsSupport() && ( selectUnit.IsReinforcement() == false ) && ( selectUnit.IsInterference() == false ) && selectUnit.IsCorps() );
			GetButton(eButton.Interference)			.gameObject.SetActive( false );
			GetButton(eButton.ReinforcementRequest)	.gameObject.SetActive( (myUnitData.m_nUsrUserId == selectUnit.m_nUsrUserId && myUnitData.IsBitStatus(GuildBattleConst.eBitStatus.Regular)) );
			GetButton(eButton.AttackIndication)		.gameObject.SetActive( false );
			GetButton(eButton.InterferenceIndication).gameObject.SetActive( false );
			GetButton(eButton.ReinforcementFoothold).gameObject.SetActive( myUnitData.IsSupport() && ( selectUnit.IsReinforcement() == false ) && ( selectUnit.IsInterference() == false ) && selectUnit.IsFoothold() );
			GetButton(eButton.ReinforcementIndication).gameObject.SetActive( (myUnitData.m_nUsrUserId != selectUnit.m_nUsrUserId && selectUnit.IsReinforcement() == false && selectUnit.IsInterference() == false ));

			// isEnabled is set even for buttons hidden above. It only matters once they are
			// visible.
			GetButton( eButton.Reinforcement )			.isEnabled = myUnitData.IsSupport();
			GetButton(eButton.ReinforcementFoothold) .isEnabled = myUnitData.IsSupport();
			GetButton( eButton.ReinforcementRequest )	.isEnabled = myUnitData.IsBitStatus(GuildBattleConst.eBitStatus.Regular);
			// The indication button stays visible for other players' units but is enabled only for
			// regular or foothold targets.
			GetButton( eButton.ReinforcementIndication ).isEnabled = ( selectUnit.IsRegular() || selectUnit.IsFoothold() );	// 職業以外はもう指示できない
		}
		// 敵
		else
		{
			// 行動選択肢
			if( myUnitData.IsRegular() )
			{
				// Attack appears only when my unit is regular. Its initial enabled state comes
				// from the map chip, and Update narrows it further by move range.
				UIButton btn = GetButton(eButton.Attack);
				btn.gameObject.SetActive( selectUnit.IsReinforcement() == false && selectUnit.IsInterference() == false );
				btn.isEnabled = m_SelectMapChip.IsAttackArea(); 
			}
			else
			{
				GetButton(eButton.Attack)				.gameObject.SetActive( false );
			}
			GetButton(eButton.Reinforcement)		.gameObject.SetActive( false );
			GetButton(eButton.ReinforcementFoothold).gameObject.SetActive( false );
			// Interference and the two indication buttons are hidden once the target is already
			// reinforced or interfered.
			GetButton(eButton.Interference)			.gameObject.SetActive( myUnitData.IsSupport() && ( selectUnit.IsReinforcement() == false ) && ( selectUnit.IsInterference() == false ) );
			GetButton(eButton.ReinforcementRequest)	.gameObject.SetActive( false );
			GetButton(eButton.AttackIndication)		.gameObject.SetActive( selectUnit.IsReinforcement() == false && selectUnit.IsInterference() == false );
			GetButton(eButton.InterferenceIndication).gameObject.SetActive( selectUnit.IsReinforcement() == false && selectUnit.IsInterference() == false );
			GetButton(eButton.ReinforcementIndication).gameObject.SetActive( false );

			// 指示選択肢
			GetButton(eButton.AttackIndication)			.isEnabled = ( selectUnit.IsRegular() || selectUnit.IsFoothold() );
			// Direct Interference needs a regular corps, while InterferenceIndication accepts any
			// corps.
			GetButton(eButton.Interference)				.isEnabled = ( selectUnit.IsCorps() && selectUnit.IsRegular() == true );
			GetButton(eButton.InterferenceIndication)	.isEnabled = ( selectUnit.IsCorps() );
		}

		// シングル特有なボタンに関しては、非表示
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle() )
		{
			// In single battles these four buttons are hidden after the ally or enemy rules have
			// run, overriding them.
			GetButton(eButton.ReinforcementRequest)		.gameObject.SetActive( false );
			GetButton(eButton.AttackIndication)			.gameObject.SetActive( false );
			GetButton(eButton.InterferenceIndication)	.gameObject.SetActive( false );
			GetButton(eButton.ReinforcementIndication).gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// 開閉アニメ
	/// </summary>
	private void OnAnime( bool isOpen )
	{
		// Repeating the current state does nothing, so Close on a closed panel neither tweens nor
		// fires the callback.
		if( m_isOpen == isOpen )
		{
			return;
		}
		m_isOpen = isOpen;

		float to = isOpen ? CONST_END_POS_X : CONST_START_POS_X;

		// The root is activated even when closing so the tween can run. OnAnimComplete deactivates
		// it afterwards.
		m_objRoot.SetActive( true );
		
		// The close callback runs as soon as closing begins, before the slide plays.
		if( m_isOpen == false && m_ClosePanelCallback != null )
		{
			m_ClosePanelCallback();
		}

		// These settings tween the local x over 0.5 seconds with easeOutExpo, and send OnAnimStart
		// and OnAnimComplete to this object.
		Hashtable ht = new Hashtable();
		ht.Add( "x", to );
		ht.Add( "time", 0.5f );
		ht.Add( "isLocal", true );
		ht.Add( "onstart", "OnAnimStart" );
		ht.Add( "onstarttarget", gameObject );
		ht.Add( "oncomplete", "OnAnimComplete" );
		ht.Add( "oncompletetarget", gameObject );
		ht.Add( "easetype", iTween.EaseType.easeOutExpo );
		
		// Stopping first lets a reversal in mid-slide start from the current position rather than
		// queueing behind the running tween.
		iTween.Stop( m_objRoot );
		iTween.MoveTo( m_objRoot, ht );
	}

	/// <summary>
	/// 開閉アニメ完了
	/// </summary>
	private void OnAnimComplete()
	{
		// If the panel was reopened before the closing slide ended, m_isOpen is true here and the
		// selection is kept.
		if( m_isOpen == false )
		{
			m_SelectMapChip = null;
			m_SelectUnitInfo = null;
			m_objRoot.SetActive( false );
		}
	}

	/// <summary>
	/// 開閉アニメ開始時
	/// </summary>
	private void OnAnimStart()
	{
		// チュートリアル終了指示されていたら......
		SetTapTarget( m_isOpen );
	}

	/// <summary>
	/// 選択ユニットが敵か.
	/// </summary>
	/// <returns><c>true</c>, if unit was enemyed, <c>false</c> otherwise.</returns>
	private bool IsSelectUnitEnemy()
	{
		// A unit counts as an enemy when its guild id differs from my unit's. This requires the
		// selected unit to be stored, which Show does before any layout code runs.
		return m_SelectUnitInfo.m_nTrnGuildId != GetMyUnitData().m_nTrnGuildId;
	}

	/// <summary>
	/// 自分のユニットデータを取得.
	/// </summary>
	private GuildBattleMyUnitData GetMyUnitData()
	{
		return SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData();
	}

	/// <summary>
	/// 予約行動を呼ぶ.
	/// </summary>
	private void SendReserveAction( GuildBattleConst.eActCd act_cd )
	{
		// The message carries the action code together with the currently selected unit.
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(
			GuildBattleManager.eMessage.RunReserveAction,
			new GuildBattleManager.stMessageRunReserveAction( act_cd, m_SelectUnitInfo ) );
	}

	/// <summary>
	/// ボタン取得.
	/// </summary>
	/// <returns>The button.</returns>
	/// <param name="type">Type.</param>
	private UIButton GetButton( eButton type )
	{
		// There is no bounds check, so the array must hold one button per eButton value.
		return m_uiButtons[(int)type];
	}

	/// <summary>
	/// 閉じるボタン.
	/// </summary>
	public void OnClickClose()
	{
		// The tutorial tap count is added only when the tutorial manager exists.
		if (SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance) 
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd (1);
		}

		OokamiSoundManager.PlaySeCancel( 0.0f );

		Close();
	}

	/// <summary>
	/// 攻撃ボタン.
	/// </summary>
	public void OnClickAttack()
	{
		// Attack is ignored when the mission state names a specific chip and the selection is a
		// different one. For example, with state 103 and chip 20 the method returns, while chip 26
		// proceeds. Only the first check also requires m_isMission.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission &&
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 96 &&
			m_SelectUnitInfo.m_nThipNo != 25 )
		{
			return;
		}

		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 103 &&
			m_SelectUnitInfo.m_nThipNo != 26 )
		{
			return;
		}

		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 112 &&
			m_SelectUnitInfo.m_nThipNo != 26 )
		{
			return;
		}

		if (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 143 &&
			m_SelectUnitInfo.m_nThipNo != 35) {
			return;
		}

		if( SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance )
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}

		OokamiSoundManager.PlaySeOk( 0.0f );

		// The normal attack is sent as a reserved action on the selected unit.
		SendReserveAction( GuildBattleConst.eActCd.NormalAtk );
	}

	/// <summary>
	/// 援護ボタン.
	/// </summary>
	public void OnClickReinforcement()
	{
		// During a mission, Reinforcement works only at state 48 and only on a corps.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
		{
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 48 ||
				m_SelectUnitInfo.IsCorps() == false )
			{
				return;
			}
		}

		if( SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance )
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}

		OokamiSoundManager.PlaySeOk( 0.0f );

		SendReserveAction( GuildBattleConst.eActCd.Reinforcement );
	}

	/// <summary>
	/// 妨害ボタン.
	/// </summary>
	public void OnClickInterference()
	{
		// During a mission, Interference works only at state 61 and only on a corps.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
		{
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 61 ||
				m_SelectUnitInfo.IsCorps() == false )
			{
				return;
			}
		}

		if( SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance )
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}

		OokamiSoundManager.PlaySeOk( 0.0f );

		SendReserveAction( GuildBattleConst.eActCd.Interference );
	}

	/// <summary>
	/// 援護要請ボタン.
	/// </summary>
	public void OnClickReinforcementRequest()
	{
		// Requests, both indications and the status list are all blocked for the whole of a
		// mission.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
		{
			return;
		}

		if( SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance )
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}

		OokamiSoundManager.PlaySeOk( 0.0f );

		SendReserveAction( GuildBattleConst.eActCd.Help );
	}

	/// <summary>
	/// 攻撃指示ボタン.
	/// </summary>
	public void OnClickAttackIndication()
	{
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
		{
			return;
		}
		if( SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance )
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}

		OokamiSoundManager.PlaySeOk( 0.0f );

		SendReserveAction( GuildBattleConst.eActCd.AttackIndication );
	}

	/// <summary>
	/// 妨害指示ボタン.
	/// </summary>
	public void OnClickInterferenceIndication()
	{
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
		{
			return;
		}
		if (SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance) 
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd (1);
		}

		OokamiSoundManager.PlaySeOk( 0.0f );

		SendReserveAction( GuildBattleConst.eActCd.InterferenceIndication );
	}

	/// <summary>
	/// ステータスリストボタン.
	/// </summary>
	public void OnClickStatus()
	{
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
		{
			return;
		}
		if( SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance )
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}
		
		OokamiSoundManager.PlaySeOk( 0.0f );

		// The status list opens for the same unit and chip this panel is showing.
		m_StatusListPanel.OnSlideIn( m_SelectUnitInfo, m_SelectMapChip );
	}

	/// <summary>
	/// This is called at the start of every slide with the new open state, so it shows the arrow on
	/// opening and hides it on closing.
	/// </summary>
	private void SetTapTarget( bool target_active)
	{
		// 解放後、6回目以上はチュートリアルではないので、カーソル矢印は出さない(チュートリアル終了でも無視)
		if( m_isTutorialOpen == false || SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission == false)
		{
			// Without the tutorial flag, or outside a mission, the target is forced off whatever
			// state was requested.
			m_objTapTarget.SetActive(false);
			return;
		}
			
		m_objTapTarget.SetActive(target_active);

		if( target_active == false )
		{
			return;
		}
		// The arrow animation is reset and both alpha tweens are re-enabled so they replay each
		// time the panel opens.
		m_animMissionTapTargetText.SetDefault();
		m_animMissionTapTargetText.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		m_objCursor.GetComponent<TweenAlphaDefaultZero>().enabled = true;
	}

	// 次回は、チュートリアル用の矢印を表示するか否か　矢印を消すためには ON False必須
	public void SetTapTargetFlg( bool flg )
	{
		// The flag takes effect at the next slide start, so clearing it removes the arrow only
		// from then on.
		m_isTutorialOpen = flg;
	}

	/// <summary>
	/// ルートの座標設定
	/// </summary>
	public void SetPosObjRoot()
	{
		// This snaps the root to the open position without a tween and without changing m_isOpen.
		m_objRoot.transform.SetPosX( CONST_END_POS_X );
	}

	/// <summary>
	/// ルートの表示設定
	/// </summary>
	public void SetActiveObjRoot( bool isOn )
	{
		// This toggles the root directly, bypassing the open state and the close callback.
		m_objRoot.SetActive( isOn );
	}
	/// <summary>
	/// ステータスリストを閉じる.
	/// </summary>
	public void StatusListPanelClose()
	{
		 // This closes the status list without changing this panel's own state.
		 m_StatusListPanel.Close();
	}
}
