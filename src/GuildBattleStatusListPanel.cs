/*
 * Slides a status panel in and out for the guild battle unit selected on the map. The panel lists
 * the unit's active ability effects, and its buttons send reserve-action messages to the
 * GuildBattleManager singleton. OnSlideIn or Show stores the selection, builds the list in a
 * coroutine and tweens the root in from the side. OnClickStatusDetails switches between a normal
 * and an expanded layout by shifting and resizing widgets with offsets computed in Start. Close
 * and OnSlideOut collapse the expanded layout first and then slide the panel out. When the close
 * tween finishes, the selection is cleared, so the handlers that read m_SelectUnitInfo only work
 * while the panel is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildBattleStatusListPanel : OokamiBaseMenu
{
	#region Constant Field
	/// <summary>
	/// Local x of the root when the panel is closed; OnAnime tweens between this value and
	/// CONST_END_POS_X.
	/// </summary>
	private const float CONST_START_POS_X = -640.0f;
	private const float CONST_END_POS_X = 0.0f;

	//UI
	private const string CONST_BTN_SPRITE_NAME_STATUS_DETAILS = "guildbattle_btn_tablistdisplay01";
	private const string CONST_BTN_SPRITE_NAME_STATUS_RETURN = "guildbattle_btn_tabreturn01";
	/// <summary>
	/// Duration for the AnimationWindow tweens. At zero, each tween jumps to its target once its
	/// ADJUSTMENT_RATE delay has passed.
	/// </summary>
	private const float TIME_ANIMATION = 0.0f;
	/// <summary>
	/// The vertical offsets and heights below are added or subtracted as pairs in ResizeWindow, so
	/// the collapse branch puts each widget back exactly where the expand branch found it.
	/// </summary>
	private const float BASE_POS_Y_ADD = 371.0f;
	private const float BASE_POS_Y_ADD_TOPBG = 361.0f;
	private const float BASE_POS_Y_ADD_CLOSEBTN = 169.0f;
	private const float BASE_POS_Y_ADD_CREATOR = 170.0f;
	private const float BASE_POS_Y_SUBTRACT_BTN_FOOTHOLD = 27.0f;
	private const float BASE_POS_Y_SUBTRACT_CLOSEBTN_FOOTHOLD = 32.0f;
	/// <summary>
	/// Top background heights in pixels: normal layout, expanded layout, and expanded layout for a
	/// foothold unit.
	/// </summary>
	private const int BG_TOP_HEIGHT_UI_STATUS_NORMAL = 34;
	private const int BG_TOP_HEIGHT_UI_STATUS_DETAILS = 186;	
	private const int BG_TOP_HEIGHT_UI_STATUS_DETAILS_FOOTHOLD = 213;	
	private const int BG_BOTTOM_HEIGHT_UI_STATUS_NORMAL = 150;	
	private const int BG_BOTTOM_HEIGHT_UI_STATUS_DETAILS = 512;
	/// <summary>
	/// Fraction of the display height used as the base vertical shift (see m_fDeployWindowAddBase).
	/// AnimationWindow also uses it as the tween delay in seconds.
	/// </summary>
	private const float ADJUSTMENT_RATE = 0.1f;

	/// <summary>
	/// Indices into m_uiButtons, read by GetButton. Num is 8, so the array needs one slot for every
	/// value from Attack up to ReinforcementIndication.
	/// </summary>
	private enum eButton
	{
		Attack,
		Reinforcement,
		Interference,
		ReinforcementRequest,
		AttackIndication,
		InterferenceIndication,
		ReinforcementFoothold,
		ReinforcementIndication,
		Num
	}

	private enum eSelectType
	{
		Regular,
		Support,
		Num
	}
	#endregion

	#region Serialize Field

	/// <summary>
	/// Root of the sliding content. It is tweened along x and is deactivated once a close tween
	/// completes.
	/// </summary>
	[SerializeField] private GameObject	m_objRoot				= null;
	[SerializeField] private UIButton[]	m_uiButtons				= null;
	[SerializeField] private GameObject	m_objTapTarget			= null;
	[SerializeField] private GameObject	m_objCursor				= null;
	[SerializeField] private ArrowAnimation	m_animMissionTapTargetText	= null;
	/// <summary>
	/// Action select panel shown in the expanded layout. Start raises it once by
	/// m_fDeployWindowAddBase.
	/// </summary>
	[SerializeField] private GuildBattleActionSelectPanel	m_actionSelectPanel = null;
	/// <summary>
	/// Shown only while the expanded layout is on, following m_isStatusDetail.
	/// </summary>
	[SerializeField] private GameObject m_tapGuardBG		= null;
	[SerializeField] private UILabel m_iconLabel			= null;
	[SerializeField] private GuildBattleActionSelectPanel	m_baseActionSelectPanel		= null;
	[SerializeField] private UIButton m_btnClose			= null;
	[SerializeField] private UIButton m_btnStatusDetail		= null;
	[SerializeField] private UISprite m_sprTopBg			= null;
	[SerializeField] private UISprite m_sprBottomBg			= null;
	[SerializeField] private UIPanel m_scrollView			= null;
	[SerializeField] private UIScrollBar m_scrollBar		= null;
	[SerializeField] private IconBadge m_iconBadge			= null;
	[SerializeField] private GameObject m_rootActionPattern	= null;
	[SerializeField] private UILabel m_lblActionPattern		= null;
	#endregion // Serialize Fields

	#region Private
	/// <summary>
	/// Target state of the slide. OnAnime compares against it, so repeated open or close requests
	/// are ignored.
	/// </summary>
	private bool						m_isOpen			= false;
	private bool						m_isTutorialOpen	= false;
	private GuildBattleMapChip			m_SelectMapChip		= null;
	private GuildBattleUnitInfo			m_SelectUnitInfo	= null;
	private GuildBattleUnitList			m_SelectUnitList	= null;
	private System.Action				m_ClosePanelCallback = null;
	/// <summary>
	/// True while the expanded layout is shown. ResizeWindow and AnimationWindow return the new
	/// value, which the caller stores here.
	/// </summary>
	private bool						m_isStatusDetail	= false;
	/// <summary>
	/// Blocks a second layout toggle while one is in progress. CompleteScrollHandler clears it.
	/// </summary>
	private	bool						m_isAnimation		= false;
	/// <summary>
	/// Ten percent of the display height in game units, set in Start. Example: 1136 gives 113.6,
	/// which ResizeWindow truncates to 113 when it adds or subtracts it.
	/// </summary>
	private float						m_fDeployWindowAddBase;
	/// <summary>
	/// Extra vertical space for the action-pattern row: 50 when that row has text, otherwise 0. It
	/// is set during expansion and reused unchanged on collapse, so a collapse must follow the
	/// expansion it undoes.
	/// </summary>
	private float						m_actionPatternOffset;
	/// <summary>
	/// Equals m_fDeployWindowAddBase in a single battle and stays 0 otherwise. ResizeWindow fills
	/// it lazily and keeps retrying while it is still 0.
	/// </summary>
	private float						m_singleBattleOffset;
	#endregion
	#region Public Method

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		// Starts closed: the root is placed at the closed x position without a tween, so the first
		// OnAnime(true) slides it in from there.
		m_isOpen	= false;
		m_isTutorialOpen	= false;
		ClassExtension.SetPosX( m_objRoot.transform, CONST_START_POS_X );

		// Screen.height is converted to game units before the 10% shift is taken. The action panel
		// is moved up once here, and Start runs only once, so the shift is never applied twice.
		float fDeviceHeight	= Configuration.DisplayToGame( Screen.height );
		m_fDeployWindowAddBase = fDeviceHeight * ADJUSTMENT_RATE;
		Vector3 matActionSelectPanel = m_actionSelectPanel.gameObject.transform.localPosition;
		matActionSelectPanel.y += m_fDeployWindowAddBase;
		m_actionSelectPanel.gameObject.transform.localPosition = matActionSelectPanel;

		// Placeholder text on the icon label, set through the localized text table.
		m_iconLabel.text	= TextGetter.Get( "Guild_Battle_Status_None" );
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if( !m_isOpen || m_SelectUnitInfo == null ){ return; }
	}

	/// <summary>
	/// Collapses the expanded layout if it is on. ResizeWindow(true) returns false, which clears
	/// m_isStatusDetail. The button sprite, tap guard and manager flag are then put back to their
	/// normal-layout values.
	/// </summary>
	private void	InitWindow(){
		if (m_isStatusDetail) {
			m_isStatusDetail = ResizeWindow (m_isStatusDetail);
			m_btnStatusDetail.SetState( UIButtonColor.State.Normal, true);
			m_btnStatusDetail.normalSprite = CONST_BTN_SPRITE_NAME_STATUS_DETAILS;
			m_tapGuardBG.SetActive (false);
			SingletonMonoBehaviour<GuildBattleManager>.Instance.isStatusDetailVisible = false;
		}
	}

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="callback"></param>
	public void Show( GuildBattleMapChip selectMapChip, GuildBattleUnitInfo selectUnit, System.Action callback = null )
	{
		// Opening runs first. OnAnime(true) neither reads nor fires the callback, so storing it
		// afterwards still lets the later close invoke it.
		OnAnime( true );

		m_ClosePanelCallback = callback;

		m_SelectUnitInfo = selectUnit;
		m_SelectMapChip = selectMapChip;

		// Chooses the layout by unit kind: IsCorps gives the corps layout, and anything else is
		// treated as a foothold. Unlike OnSlideIn, this path does not set m_SelectUnitList or
		// rebuild the list.
		GuildBattleMyUnitData myUnitData = GetMyUnitData();
		if( selectUnit.IsCorps() )
		{
			// Layout Corps
			SetupLayoutCorps( myUnitData, selectUnit );
		}
		else
		{
			// Layout Foothold
			SetupLayoutFoothold( myUnitData, selectUnit );
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		// Collapse runs before the slide-out. ResizeWindow reads m_SelectUnitInfo, and
		// OnAnimComplete clears it once the close tween ends.
		InitWindow ();
		OnAnime( false );
		m_baseActionSelectPanel.Close ();
	}

	#endregion // Public Methods

	#region Private Method

	/// <summary>
	/// レポートのレイアウトセットアップ
	/// </summary>
	private void SetupLayoutCorps(GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
		SetupLayoutCommon( myUnitData, selectUnit );
	}

	/// <summary>
	/// 拠点のレイアウトセットアップ
	/// </summary>
	private void SetupLayoutFoothold( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
	}

	/// <summary>
	/// レイドボスのレイアウトセットアップ
	/// </summary>
	private void SetupLayoutRaidBoss( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
	}


	/// <summary>
	/// 要塞のレイアウトセットアップ
	/// </summary>
	private void SetupLayoutFort( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
	}

	/// <summary>
	/// 共通レイアウトセットアップ
	/// </summary>
	private void SetupLayoutCommon( GuildBattleMyUnitData myUnitData, GuildBattleUnitInfo selectUnit )
	{
	}

	/// <summary>
	/// アニメ開始
	/// </summary>
	/// <param name="isOpen">true: 開く, false: 閉じる</param>
	private void OnAnime( bool isOpen )
	{
		// Same state requested again: no tween restart and no second callback.
		if (m_isOpen == isOpen)
			return;

		m_isOpen = isOpen;
		float width = m_isOpen ? CONST_END_POS_X : CONST_START_POS_X;
		// The root is activated even when closing, so the slide-out stays visible until
		// OnAnimComplete hides it.
		m_objRoot.SetActive( true );

		// The close callback fires when the close tween starts, not when it finishes, so the
		// caller runs while the panel is still moving.
		if( !m_isOpen && m_ClosePanelCallback != null ){
			m_ClosePanelCallback();
		}
		
		// iTween calls onstart/oncomplete by method name on the given object, so OnAnimStart and
		// OnAnimComplete must keep these exact names. The tween moves the local x from its current
		// value to 0 (open) or -640 (closed) over 0.5 seconds.
		Hashtable args0 = new Hashtable();
		args0.Add ("x", width);
		args0.Add ("time", 0.5f);
		args0.Add ("isLocal", true);
		args0.Add ("onstart", "OnAnimStart");
		args0.Add ("onstarttarget", this.gameObject);
		args0.Add ("oncomplete", "OnAnimComplete");
		args0.Add ("oncompletetarget", this.gameObject);
		args0.Add ("easetype", iTween.EaseType.easeOutExpo);
		
		// iTweenを停止させる
		iTween.Stop( m_objRoot );
	
		// モーション追加
		iTween.MoveTo( m_objRoot, args0 );
	}

	/// <summary>
	/// アニメーション完了
	/// </summary>
	private void OnAnimComplete()
	{
		// Runs only after a close. The selection references are cleared and the root is hidden,
		// which is why the click handlers need a reopened panel.
		if( !m_isOpen )
		{
			m_SelectMapChip = null;
			m_SelectUnitInfo = null;
			m_objRoot.SetActive( false );
		}
	}

	/// <summary>
	/// アニメ開始時のコールバック
	/// </summary>
	private void OnAnimStart()
	{
		// タップターゲット
		SetTapTarget( m_isOpen );
	}

	/// <summary>
	/// 選択したユニットは敵か
	/// </summary>
	private bool IsSelectUnitEnemy()
	{
		// True when the selected unit's guild id differs from the player's own unit data. Both the
		// selection and GetMyUnitData must be non-null.
		return m_SelectUnitInfo.m_nTrnGuildId != GetMyUnitData().m_nTrnGuildId;
	}

	/// <summary>
	/// 自分のユニット情報取得
	/// </summary>
	private GuildBattleMyUnitData GetMyUnitData()
	{
		return SingletonMonoBehaviour< GuildBattleManager >.Instance.GetMyUnitData();
	}

	/// <summary>
	/// 総攻撃発行
	/// </summary>
	private void SendReserveAction( GuildBattleConst.eActCd act_cd )
	{
		// Packs the action code with the currently selected unit and sends it to the manager as a
		// RunReserveAction message. This assumes a selection is set, meaning the panel is open.
		GuildBattleManager.stMessageRunReserveAction param = new GuildBattleManager.stMessageRunReserveAction( act_cd, m_SelectUnitInfo );
		SingletonMonoBehaviour< GuildBattleManager >.Instance.OnSendMessage( GuildBattleManager.eMessage.RunReserveAction, param );
	}

	/// <summary>
	/// ボタン取得
	/// </summary>
	private UIButton GetButton( eButton type )
	{
		// Indexes by enum value, so m_uiButtons must be ordered like eButton. Example:
		// ReinforcementFoothold reads slot 6.
		return m_uiButtons[ (int)type ];
	}

	#endregion // Private Methods

	#region Callback

	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClickClose()
	{
		// Counts the tap toward the single-battle tutorial only when that manager exists. It then
		// plays the cancel sound and closes.
		if (SingleBattleTutorialManager.isInstance)
		{
			SingleBattleTutorialManager.Instance.TapCountAdd (1);
		}
		OokamiSoundManager.PlaySeCancel(0);
		Close();
	}

	/// <summary>
	/// 総攻撃
	/// </summary>
	public void OnClickAttack()
	{
		GuildBattleManager gbm = SingletonMonoBehaviour<GuildBattleManager>.Instance;
		// Ignores the tap when the mission state is one of four listed states and the selected
		// unit's m_nThipNo differs from the number paired with that state (25, 26, 26, 35).
		// Because && binds tighter than ||, m_isMission is tested only together with the first
		// pair. Example: in state BattleMission103 with m_nThipNo 26, no clause matches, so the
		// attack is sent.
		if( gbm.GetBattleMissionInfo().m_isMission && gbm.GetBattleMissionInfo().m_nState == (int)GuildBattleConst.eMissionState.BattleMission96 && m_SelectUnitInfo.m_nThipNo != 25
			|| gbm.GetBattleMissionInfo().m_nState == (int)GuildBattleConst.eMissionState.BattleMission103 && m_SelectUnitInfo.m_nThipNo != 26
			|| gbm.GetBattleMissionInfo().m_nState == (int)GuildBattleConst.eMissionState.BattleMission112 && m_SelectUnitInfo.m_nThipNo != 26
			|| gbm.GetBattleMissionInfo().m_nState == (int)GuildBattleConst.eMissionState.BattleMission143 && m_SelectUnitInfo.m_nThipNo != 35 ){
			return;
		}
		// Runs only after the gate, so rejected taps are not counted by the tutorial and play no
		// sound.
		if (SingleBattleTutorialManager.isInstance)
		{
			SingleBattleTutorialManager.Instance.TapCountAdd (1);
		}
		OokamiSoundManager.PlaySeOk(0);
		SendReserveAction( GuildBattleConst.eActCd.NormalAtk );
	}

	/// <summary>
	/// 応援
	/// </summary>
	public void OnClickReinforcement()
	{
		GuildBattleManager gbm = SingletonMonoBehaviour<GuildBattleManager>.Instance;
		// During a mission, support is accepted only in mission state 48 and only on a
		// corps.
		if(gbm.GetBattleMissionInfo().m_isMission){
			// Outside a mission no check applies, and the request is always sent.
			if( gbm.GetBattleMissionInfo().m_nState != (int)GuildBattleConst.eMissionState.BattleMission48 || !m_SelectUnitInfo.IsCorps()){
				return;
			}
		}
		if (SingleBattleTutorialManager.isInstance)
		{
			SingleBattleTutorialManager.Instance.TapCountAdd (1);
		}
		OokamiSoundManager.PlaySeOk(0);
		SendReserveAction( GuildBattleConst.eActCd.Reinforcement );
	}

	/// <summary>
	/// 妨害
	/// </summary>
	public void OnClickInterference()
	{
		GuildBattleManager gbm = SingletonMonoBehaviour<GuildBattleManager>.Instance;
		// During a mission, hindering is accepted only in mission state 61 and only on
		// a corps.
		if(gbm.GetBattleMissionInfo().m_isMission){
			if( gbm.GetBattleMissionInfo().m_nState != (int)GuildBattleConst.eMissionState.BattleMission61 || !m_SelectUnitInfo.IsCorps()){
				return;
			}
		}
		if (SingleBattleTutorialManager.isInstance)
		{
			SingleBattleTutorialManager.Instance.TapCountAdd (1);
		}
		OokamiSoundManager.PlaySeOk(0);
		SendReserveAction( GuildBattleConst.eActCd.Interference );
	}

	/// <summary>
	/// 応援要請
	/// </summary>
	public void OnClickReinforcementRequest()
	{
		// Help requests, like the two indication requests below, are refused for the whole of any
		// mission.
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission){
			return;
		}
		if (SingleBattleTutorialManager.isInstance)
		{
			SingleBattleTutorialManager.Instance.TapCountAdd (1);
		}
		OokamiSoundManager.PlaySeOk(0);
		SendReserveAction( GuildBattleConst.eActCd.Help );
	}

	/// <summary>
	/// 総攻撃要請
	/// </summary>
	public void OnClickAttackIndication()
	{
		// Refused during any mission, like the other request-type buttons; otherwise counts the
		// tutorial tap, plays the OK sound and sends AttackIndication.
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission){
			return;
		}
		if (SingleBattleTutorialManager.isInstance)
		{
			SingleBattleTutorialManager.Instance.TapCountAdd (1);
		}
		OokamiSoundManager.PlaySeOk(0);
		SendReserveAction( GuildBattleConst.eActCd.AttackIndication );
	}

	/// <summary>
	/// 妨害要請
	/// </summary>
	public void OnClickInterferenceIndication()
	{
		// Refused during any mission; otherwise counts the tutorial tap, plays the OK sound and
		// sends InterferenceIndication.
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission){
			return;
		}
		if (SingleBattleTutorialManager.isInstance)
		{
			SingleBattleTutorialManager.Instance.TapCountAdd (1);
		}
		OokamiSoundManager.PlaySeOk(0);
		SendReserveAction( GuildBattleConst.eActCd.InterferenceIndication );
	}

	/// <summary>
	/// タップターゲットのセット
	/// </summary>
	private void SetTapTarget( bool target_active )
	{
	}

	// <summary>
	/// タップターゲットのフラグ変更
	/// </summary>
	public void	SetTapTargetFlg( bool flg ){
		// Only stores the flag; Start resets it to false.
		m_isTutorialOpen = flg;
	}

	/// <summary>
	/// Builds one list row per ability entry on the selected unit, waits for the list creator to
	/// finish, then resets the scroll position. It reads m_SelectUnitList, so OnSlideIn sets that
	/// before starting this coroutine.
	/// </summary>
	private IEnumerator CreateListCoroutine()
	{
		m_creator.SetSetupAnim(false);
		List<PanelStatusGridItem.StatusArcanaData> data_list = new List<PanelStatusGridItem.StatusArcanaData>();
		var data = m_SelectUnitList.m_AbilityLists;
		string[] lPeriodCds = SingletonMonoBehaviour< GuildBattleManager >.Instance.m_lPeriodCdTexts;

		// With null data no list is built and the badge keeps its previous state. With an empty
		// list the badge is shown and an empty list is created.
		if( data != null ){
			SetNoneDataIconBadge( data.Count <= 0 ? true : false );
			for( int i = 0; i < data.Count; ++i ){

				// The effect period text comes from the arcana master record, and its [turn]
				// placeholder is replaced with the entry's remaining turn count.
				var arcana_data = MasterArcana.Get( data[i].mstArcanaId.ToString() );
				string strClass = SingletonMonoBehaviour< GuildBattleManager >.Instance.GetPeriodCdText( arcana_data.effect_period_cd );
				strClass = strClass.Replace("[turn]", data[i].turn.ToString() );
				// The parameter string joins label+value only for non-zero effects, in the order
				// hp, atk, def. Example: hp 0, atk 5, def -3 gives the Atk label followed by "5",
				// then the Def label followed by "-3".
				string strParameter = data[i].hpEffect  != 0 ? TextGetter.Get("Guild_Battle_Arcana_Status_hp") + data[i].hpEffect.ToString() : string.Empty;
				strParameter = data[i].atkEffect != 0 ? strParameter + TextGetter.Get( "Guild_Battle_Arcana_Status_Atk") + data[i].atkEffect.ToString() : strParameter;
				strParameter = data[i].defEffect != 0 ? strParameter + TextGetter.Get( "Guild_Battle_Arcana_Status_Def") + data[i].defEffect.ToString() : strParameter;
				
				// The description template gets all three values filled in, zeros included, unlike
				// the parameter string above.
				string tempEffectDesc = arcana_data.effect_desc;
				tempEffectDesc = tempEffectDesc.Replace("[hp_effect]", data[i].hpEffect.ToString() );
				tempEffectDesc = tempEffectDesc.Replace("[atk_effect]", data[i].atkEffect.ToString());
				tempEffectDesc = tempEffectDesc.Replace("[def_effect]", data[i].defEffect.ToString());
				
				data_list.Add (new PanelStatusGridItem.StatusArcanaData(data[i].mstArcanaId, arcana_data.arcana_name, tempEffectDesc, strParameter, 0, strClass));
			}
	
			// Creates one column with tap and long-tap handlers, then yields each frame until the
			// creator reports initFinish. Only then is the scroll bar reset, so the reset applies
			// to the built list.
			base.CreateList(data_list, 1, TapCallback, LongTapCallback);
			while (!m_creator.initFinish) yield return null;
			m_scrollBar.value = 0.0f;
		}
		m_creator.SetSetupAnim(false);
		List<BaseListItemContainer> containers = m_creator.GetListItems();
		int nTmp_index = 0;
		while( nTmp_index < containers.Count ){
			nTmp_index++;
		}
		// Enables scrolling using the vertical clip softness of the scroll panel.
		m_creator.SetScrollViewEnabled( m_scrollView.clipSoftness.y );
	}
	#endregion // Callbacks

	#region Common
	/// <summary>
	/// 通常タップイベント.
	/// </summary>
	/// <param name="param">Parameter.</param>
	private void TapCallback( object param )
	{
	}
	/// <summary>
	/// 長押しタップイベント.
	/// </summary>
	/// <param name="param">Parameter.</param>
	private void LongTapCallback( object param )
	{
	}

	#region Public Method

	/// <summary>
	/// スライド イン
	/// unit_info, map_chip は共通
	/// </summary>
	public void OnSlideIn( GuildBattleUnitInfo selectUnitInfo, GuildBattleMapChip mapChip )
	{
		// All three selection fields are set before the coroutine and the tween start, because
		// both read them. The coroutine runs on the MenuManager instance instead of this
		// component.
		m_SelectUnitList = selectUnitInfo.m_BattleUnit;
		m_SelectUnitInfo = selectUnitInfo;
		m_SelectMapChip = mapChip;

		// Create status
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateListCoroutine());

		// Open
		OnAnime( true );
	}

	/// <summary>
	/// スライド アウト
	/// </summary>
	public void OnSlideOut()
	{
		// Collapses the expanded layout before sliding out, as Close does, but without closing the
		// base action panel.
		InitWindow ();
		// Close
		OnAnime( false );
	}

	/// <summary>
	/// 切り替え
	/// </summary>
	private void OnChange( eSelectType type, bool isForceUpdate = false )
	{
	}

	/// <summary>
	/// ステータス一覧のボタンを操作
	/// </summary>
	public void OnClickStatusDetails()
	{
		// Toggles between the normal and expanded layouts. ResizeWindow returns the opposite of
		// the state it was given, and the button sprite, tap guard and manager flag follow the new
		// state. ResizeWindow ends with CompleteScrollHandler, which clears m_isAnimation again
		// before this method returns.
		if (!m_isAnimation) {
			m_isAnimation = true;
			m_isStatusDetail = ResizeWindow (m_isStatusDetail);
			m_btnStatusDetail.SetState( UIButtonColor.State.Normal, true);
			m_btnStatusDetail.normalSprite = m_isStatusDetail ? CONST_BTN_SPRITE_NAME_STATUS_RETURN : CONST_BTN_SPRITE_NAME_STATUS_DETAILS;
			m_tapGuardBG.SetActive( m_isStatusDetail );
			SingletonMonoBehaviour<GuildBattleManager>.Instance.isStatusDetailVisible = m_isStatusDetail;
		}
	}

	/// <summary>
	/// Passes isOn only to SetActiveObjRoot. The panel is repositioned and re-shown with the
	/// current selection in both cases.
	/// </summary>
	private void	SwitchUnitStatus( bool isOn ){
		m_actionSelectPanel.SetActiveObjRoot( isOn );
		m_actionSelectPanel.SetPosObjRoot ();
		m_actionSelectPanel.Show (m_SelectMapChip, m_SelectUnitInfo);
	}

	/// <summary>
	/// Moves and resizes the widgets at once for the expanded (isSwitch false) or normal (isSwitch
	/// true) layout and returns the new expanded state. Each widget's y is shifted relative to its
	/// current y, so expand and collapse must alternate. Two expansions in a row would push
	/// everything down twice.
	/// </summary>
	private	bool	ResizeWindow( bool isSwitch ){

		// The single-battle offset is captured on the first call in a single battle and then kept.
		// Outside single battles it stays 0 and only the base shift applies.
		if (m_singleBattleOffset == 0){
			if (SingletonMonoBehaviour< GuildBattleManager >.Instance.IsSingleBattle()){
				m_singleBattleOffset = m_fDeployWindowAddBase;
			}
		}

		if (!isSwitch) {
			// 行動パターンユニットの他行動パターンがあるかをチェック
			string strPattern = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetActionPatternCdText (
				                    m_SelectUnitInfo.m_BattleUnit.m_nActionPatternCd, 
				                    m_SelectUnitInfo.m_BattleUnit.m_nActionPatternId);
			// A non-empty action-pattern text shows its row and reserves 50 units. Both
			// m_actionPatternOffset and the top background height change with it.
			if (!string.IsNullOrEmpty (strPattern)) {
				m_rootActionPattern.SetActive (!string.IsNullOrEmpty (strPattern));
				m_lblActionPattern.text = strPattern;
				m_actionPatternOffset = string.IsNullOrEmpty (strPattern) ? 0.0f : 50.0f;
			} else {
				m_rootActionPattern.SetActive (false);
				m_actionPatternOffset = 0.0f;
			}
			m_actionSelectPanel.transform.AddPosY (-m_singleBattleOffset);
			// Example for a foothold with base 113.6, not a single battle, and a close button at y
			// -300: 113+371+169-300 = 353. A non-foothold is moved 32 less, to 321. The
			// status-detail button below uses 27 instead of 32.
			MoveHandlerBtnClose (m_SelectUnitInfo.IsFoothold () ? (int)m_fDeployWindowAddBase + BASE_POS_Y_ADD + BASE_POS_Y_ADD_CLOSEBTN + m_btnClose.gameObject.transform.localPosition.y - m_singleBattleOffset
								 : (int)m_fDeployWindowAddBase + BASE_POS_Y_ADD + BASE_POS_Y_ADD_CLOSEBTN - BASE_POS_Y_SUBTRACT_CLOSEBTN_FOOTHOLD + m_btnClose.gameObject.transform.localPosition.y - m_singleBattleOffset);
			MoveHandlerBtnStatusDetail (m_SelectUnitInfo.IsFoothold () ? (int)m_fDeployWindowAddBase + BASE_POS_Y_ADD + BASE_POS_Y_ADD_CLOSEBTN + m_btnStatusDetail.gameObject.transform.localPosition.y - m_singleBattleOffset
										: (int)m_fDeployWindowAddBase + BASE_POS_Y_ADD + BASE_POS_Y_ADD_CLOSEBTN - BASE_POS_Y_SUBTRACT_BTN_FOOTHOLD + m_btnStatusDetail.gameObject.transform.localPosition.y - m_singleBattleOffset);
			// The list and the top background move down 50 less when the action-pattern row is
			// shown, which leaves room for that row above them.
			MoveHandlerCreator ((int)m_fDeployWindowAddBase + BASE_POS_Y_ADD + m_creator.gameObject.transform.localPosition.y - m_actionPatternOffset - m_singleBattleOffset);
			MoveHandlerBGTop ((int)m_fDeployWindowAddBase + BASE_POS_Y_ADD_TOPBG + m_sprTopBg.gameObject.transform.localPosition.y - m_actionPatternOffset - m_singleBattleOffset);
			// A foothold gets the taller top background (213 against 186), plus 50 for the
			// action-pattern row. Example: a foothold with a pattern gets 263.
			int sizeBGTop = m_SelectUnitInfo.IsFoothold () ? BG_TOP_HEIGHT_UI_STATUS_DETAILS_FOOTHOLD : BG_TOP_HEIGHT_UI_STATUS_DETAILS;
			if (!string.IsNullOrEmpty (strPattern)) {
				sizeBGTop += (int)m_actionPatternOffset;
			}
			ResizeHandlerBGTop (sizeBGTop);
			// The bottom height is truncated to int by the handler. Example in a single battle
			// with base 113.6 and no pattern: 113+512-113.6 = 511.4, which becomes 511.
			ResizeHandlerBGBottom ((int)m_fDeployWindowAddBase + BG_BOTTOM_HEIGHT_UI_STATUS_DETAILS - m_singleBattleOffset - m_actionPatternOffset);
			SwitchUnitStatus (true);
		} else {
			// Collapse undoes each expansion shift with the opposite sign, reusing the same
			// m_actionPatternOffset and m_singleBattleOffset. Example: a close button at 353
			// returns to -113-371-169+353 = -300.
			m_actionSelectPanel.transform.AddPosY (m_singleBattleOffset);
			m_rootActionPattern.SetActive (false);
			SwitchUnitStatus (false);
			MoveHandlerBtnClose (m_SelectUnitInfo.IsFoothold () ? -(int)m_fDeployWindowAddBase - BASE_POS_Y_ADD - BASE_POS_Y_ADD_CLOSEBTN + m_btnClose.gameObject.transform.localPosition.y + m_singleBattleOffset 
								: -(int)m_fDeployWindowAddBase - BASE_POS_Y_ADD - BASE_POS_Y_ADD_CLOSEBTN + BASE_POS_Y_SUBTRACT_CLOSEBTN_FOOTHOLD + m_btnClose.gameObject.transform.localPosition.y + m_singleBattleOffset);
			MoveHandlerBtnStatusDetail (m_SelectUnitInfo.IsFoothold () ? -(int)m_fDeployWindowAddBase - BASE_POS_Y_ADD - BASE_POS_Y_ADD_CLOSEBTN + m_btnStatusDetail.gameObject.transform.localPosition.y + m_singleBattleOffset
										: -(int)m_fDeployWindowAddBase - BASE_POS_Y_ADD - BASE_POS_Y_ADD_CLOSEBTN + BASE_POS_Y_SUBTRACT_BTN_FOOTHOLD + m_btnStatusDetail.gameObject.transform.localPosition.y + m_singleBattleOffset);
			MoveHandlerCreator (-(int)m_fDeployWindowAddBase - BASE_POS_Y_ADD + m_creator.gameObject.transform.localPosition.y + m_actionPatternOffset + m_singleBattleOffset);
			MoveHandlerBGTop (-(int)m_fDeployWindowAddBase - BASE_POS_Y_ADD_TOPBG + m_sprTopBg.gameObject.transform.localPosition.y + m_actionPatternOffset + m_singleBattleOffset);
			// Heights are set to fixed normal values, not computed back, so the collapsed size
			// does not depend on the expanded one.
			ResizeHandlerBGTop (BG_TOP_HEIGHT_UI_STATUS_NORMAL);
			ResizeHandlerBGBottom (BG_BOTTOM_HEIGHT_UI_STATUS_NORMAL);
		}
		// Clears m_isAnimation and resets the scroll bar to the top after every resize.
		CompleteScrollHandler ();
		return !isSwitch;
	}

	/// <summary>
	/// A tweened version of the layout switch: seven iTween.ValueTo tweens drive the Move/Resize
	/// handlers by method name, with a 0.1 s delay and duration TIME_ANIMATION. Like ResizeWindow,
	/// it returns the new expanded state. The shift amounts here are fixed numbers and do not
	/// include the screen-based or action-pattern offsets.
	/// </summary>
	private	bool	AnimationWindow( bool isSwitch ){
		if (!isSwitch) {
			// 閉じるボタンを下に移動
			Hashtable args = new Hashtable ();
			args.Add ("name", "btnCloseMove");
			args.Add ("from", m_btnClose.gameObject.transform.localPosition.y);
			args.Add ("to", m_SelectUnitInfo.IsFoothold() ? 540 + m_btnClose.gameObject.transform.localPosition.y : 508 + m_btnClose.gameObject.transform.localPosition.y);
			args.Add ("time", TIME_ANIMATION);
			args.Add ("delay", ADJUSTMENT_RATE);
			args.Add ("onupdate", "MoveHandlerBtnClose");
			args.Add ("onupdatetarget", this.gameObject);
			args.Add ("oncomplete", "CompleteScrollHandler");
			args.Add ("oncompletetarget", this.gameObject);
			args.Add ("easetype", iTween.EaseType.linear);
		
			// Each tween has its own name, so the seven can run side by side on this object. The
			// onupdate string must match a handler that takes a float.
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args);

			// ステータス一覧のボタンを下に移動
			Hashtable args2 = new Hashtable ();
			args2.Add ("name", "btnStatusDetailMove");
			args2.Add ("from", m_btnStatusDetail.gameObject.transform.localPosition.y);
			args2.Add ("to", m_SelectUnitInfo.IsFoothold() ? 540 + m_btnStatusDetail.gameObject.transform.localPosition.y : 513 + m_btnStatusDetail.gameObject.transform.localPosition.y);
			args2.Add ("time", TIME_ANIMATION);
			args2.Add ("delay", ADJUSTMENT_RATE);
			args2.Add ("onupdate", "MoveHandlerBtnStatusDetail");
			args2.Add ("onupdatetarget", this.gameObject);
			args2.Add ("oncomplete", "CompleteScrollHandler");
			args2.Add ("oncompletetarget", this.gameObject);
			args2.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args2);

			// list表示を下に移動
			Hashtable args3 = new Hashtable ();
			args3.Add ("name", "CreatorMove");
			args3.Add ("from", m_creator.gameObject.transform.localPosition.y);
			args3.Add ("to", BASE_POS_Y_ADD + m_creator.gameObject.transform.localPosition.y);
			args3.Add ("time", TIME_ANIMATION);
			args3.Add ("delay", ADJUSTMENT_RATE);
			args3.Add ("onupdate", "MoveHandlerCreator");
			args3.Add ("onupdatetarget", this.gameObject);
			args3.Add ("oncomplete", "CompleteScrollHandler");
			args3.Add ("oncompletetarget", this.gameObject);
			args3.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args3);

			// bgTopを下に移動
			Hashtable args4 = new Hashtable ();
			args4.Add ("name", "bgTopMove");
			args4.Add ("from", m_sprTopBg.gameObject.transform.localPosition.y);
			args4.Add ("to", BASE_POS_Y_ADD_TOPBG + m_sprTopBg.gameObject.transform.localPosition.y);
			args4.Add ("time", TIME_ANIMATION);
			args4.Add ("delay", ADJUSTMENT_RATE);
			args4.Add ("onupdate", "MoveHandlerBGTop");
			args4.Add ("onupdatetarget", this.gameObject);
			args4.Add ("oncomplete", "CompleteScrollHandler");
			args4.Add ("oncompletetarget", this.gameObject);
			args4.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args4);

			// bgTopを上に広げる
			Hashtable args5 = new Hashtable ();
			args5.Add ("name", "bgTopSize");
			args5.Add ("from", m_sprTopBg.height);
			args5.Add ("to", m_SelectUnitInfo.IsFoothold() ? BG_TOP_HEIGHT_UI_STATUS_DETAILS_FOOTHOLD : BG_TOP_HEIGHT_UI_STATUS_DETAILS);
			args5.Add ("time", TIME_ANIMATION);
			args5.Add ("delay", ADJUSTMENT_RATE);
			args5.Add ("onupdate", "ResizeHandlerBGTop");
			args5.Add ("onupdatetarget", this.gameObject);
			// Only the top-background tween finishes in CompleteBGTopHandler, so the unit status
			// panel is shown once the top background has grown. The other tweens finish in
			// CompleteScrollHandler.
			args5.Add ("oncomplete", "CompleteBGTopHandler");
			args5.Add ("oncompletetarget", this.gameObject);
			args5.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args5);

			// bgBottomを上に広げる
			Hashtable args6 = new Hashtable ();
			args6.Add ("name", "bgBottomSize");
			args6.Add ("from", m_sprBottomBg.height);
			args6.Add ("to", BG_BOTTOM_HEIGHT_UI_STATUS_DETAILS);
			args6.Add ("time", TIME_ANIMATION);
			args6.Add ("delay", ADJUSTMENT_RATE);
			args6.Add ("onupdate", "ResizeHandlerBGBottom");
			args6.Add ("onupdatetarget", this.gameObject);
			args6.Add ("oncomplete", "CompleteScrollHandler");
			args6.Add ("oncompletetarget", this.gameObject);
			args6.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args6);

			// 所持者なしアイコンを下に移動
			Hashtable args7 = new Hashtable ();
			args7.Add ("name", "iconBadgeMove");
			args7.Add ("from", m_iconBadge.gameObject.transform.localPosition.y);
			args7.Add ("to", BASE_POS_Y_ADD + m_iconBadge.gameObject.transform.localPosition.y);
			args7.Add ("time", TIME_ANIMATION);
			args7.Add ("delay", ADJUSTMENT_RATE);
			args7.Add ("onupdate", "MoveHandlerIconBadge");
			args7.Add ("onupdatetarget", this.gameObject);
			args7.Add ("oncomplete", "CompleteScrollHandler");
			args7.Add ("oncompletetarget", this.gameObject);
			args7.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args7);
		} else {
			// On collapse, the unit status panel is switched off before any tween starts, instead
			// of waiting for one to finish.
			SwitchUnitStatus (false);
			// 閉じるボタンを上に移動
			Hashtable args = new Hashtable ();
			args.Add ("name", "btnCloseMove");
			args.Add ("from", m_btnClose.gameObject.transform.localPosition.y);
			// The collapse amounts mirror the expansion amounts with the opposite sign: 540 for a
			// foothold, else 508 for the close button and 513 for the status-detail button.
			args.Add ("to", m_SelectUnitInfo.IsFoothold() ? -540 + m_btnClose.gameObject.transform.localPosition.y : -508 + m_btnClose.gameObject.transform.localPosition.y);
			args.Add ("time", TIME_ANIMATION);
			args.Add ("delay", ADJUSTMENT_RATE);
			args.Add ("onupdate", "MoveHandlerBtnClose");
			args.Add ("onupdatetarget", this.gameObject);
			args.Add ("oncomplete", "CompleteScrollHandler");
			args.Add ("oncompletetarget", this.gameObject);
			args.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args);

			// ステータス一覧のボタンを上に移動
			Hashtable args2 = new Hashtable ();
			args2.Add ("name", "btnStatusDetailMove");
			args2.Add ("from", m_btnStatusDetail.gameObject.transform.localPosition.y);
			args2.Add ("to", m_SelectUnitInfo.IsFoothold() ? -540 + m_btnStatusDetail.gameObject.transform.localPosition.y : -513 + m_btnStatusDetail.gameObject.transform.localPosition.y);
			args2.Add ("time", TIME_ANIMATION);
			args2.Add ("delay", ADJUSTMENT_RATE);
			args2.Add ("onupdate", "MoveHandlerBtnStatusDetail");
			args2.Add ("onupdatetarget", this.gameObject);
			args2.Add ("oncomplete", "CompleteScrollHandler");
			args2.Add ("oncompletetarget", this.gameObject);
			args2.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args2);

			// list表示を上に移動
			Hashtable args3 = new Hashtable ();
			args3.Add ("name", "CreatorMove");
			args3.Add ("from", m_creator.gameObject.transform.localPosition.y);
			args3.Add ("to", -BASE_POS_Y_ADD + m_creator.gameObject.transform.localPosition.y);
			args3.Add ("time", TIME_ANIMATION);
			args3.Add ("delay", ADJUSTMENT_RATE);
			args3.Add ("onupdate", "MoveHandlerCreator");
			args3.Add ("onupdatetarget", this.gameObject);
			args3.Add ("oncomplete", "CompleteScrollHandler");
			args3.Add ("oncompletetarget", this.gameObject);
			args3.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args3);

			// bgTopを上に移動
			Hashtable args4 = new Hashtable ();
			args4.Add ("name", "bgTopMove");
			args4.Add ("from", m_sprTopBg.gameObject.transform.localPosition.y);
			args4.Add ("to", -BASE_POS_Y_ADD_TOPBG + m_sprTopBg.gameObject.transform.localPosition.y);
			args4.Add ("time", TIME_ANIMATION);
			args4.Add ("delay", ADJUSTMENT_RATE);
			args4.Add ("onupdate", "MoveHandlerBGTop");
			args4.Add ("onupdatetarget", this.gameObject);
			args4.Add ("oncomplete", "CompleteScrollHandler");
			args4.Add ("oncompletetarget", this.gameObject);
			args4.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args4);

			// bgTopを下に減らす
			Hashtable args5 = new Hashtable ();
			args5.Add ("name", "bgTopSize");
			args5.Add ("from", m_sprTopBg.height);
			args5.Add ("to", BG_TOP_HEIGHT_UI_STATUS_NORMAL);
			args5.Add ("time", TIME_ANIMATION);
			args5.Add ("delay", ADJUSTMENT_RATE);
			args5.Add ("onupdate", "ResizeHandlerBGTop");
			args5.Add ("onupdatetarget", this.gameObject);
			args5.Add ("oncomplete", "CompleteScrollHandler");
			args5.Add ("oncompletetarget", this.gameObject);
			args5.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args5);

			// bgBottomを下に減らす
			Hashtable args6 = new Hashtable ();
			args6.Add ("name", "bgBottomSize");
			args6.Add ("from", m_sprBottomBg.height);
			args6.Add ("to", BG_BOTTOM_HEIGHT_UI_STATUS_NORMAL);
			args6.Add ("time", TIME_ANIMATION);
			args6.Add ("delay", ADJUSTMENT_RATE);
			args6.Add ("onupdate", "ResizeHandlerBGBottom");
			args6.Add ("onupdatetarget", this.gameObject);
			args6.Add ("oncomplete", "CompleteScrollHandler");
			args6.Add ("oncompletetarget", this.gameObject);
			args6.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args6);

			// 所持者なしアイコンを上に移動
			Hashtable args7 = new Hashtable ();
			args7.Add ("name", "iconBadgeMove");
			args7.Add ("from", m_iconBadge.gameObject.transform.localPosition.y);
			args7.Add ("to", -BASE_POS_Y_ADD + m_iconBadge.gameObject.transform.localPosition.y);
			args7.Add ("time", TIME_ANIMATION);
			args7.Add ("delay", ADJUSTMENT_RATE);
			args7.Add ("onupdate", "MoveHandlerIconBadge");
			args7.Add ("onupdatetarget", this.gameObject);
			args7.Add ("oncomplete", "CompleteScrollHandler");
			args7.Add ("oncompletetarget", this.gameObject);
			args7.Add ("easetype", iTween.EaseType.linear);
		
			iTween.Init (this.gameObject);
			iTween.ValueTo (this.gameObject, args7);
		}
		return !isSwitch;
	}

	/// <summary>
	/// 閉じるボタンを移動
	/// </summary>
	private void MoveHandlerBtnClose( float value ){
		// Changes only the y of the local position and keeps x and z, so it can serve as an iTween
		// onupdate target.
		GameObject wkGameObject = m_btnClose.gameObject;
		Vector3 wkPosition = wkGameObject.transform.localPosition;
		wkPosition.y = value;
		m_btnClose.gameObject.transform.localPosition = wkPosition;
	}
	
	/// <summary>
	/// ステータス一覧ボタンを移動
	/// </summary>
	private void MoveHandlerBtnStatusDetail( float value ){
		GameObject wkGameObject = m_btnStatusDetail.gameObject;
		Vector3 wkPosition = wkGameObject.transform.localPosition;
		wkPosition.y = value;
		m_btnStatusDetail.gameObject.transform.localPosition = wkPosition;
	}
	
	/// <summary>
	/// list表示を移動
	/// </summary>
	private void MoveHandlerCreator( float value ){
		// Same y-only update for the list creator's object.
		GameObject wkGameObject = m_creator.gameObject;
		Vector3 wkPosition = wkGameObject.transform.localPosition;
		wkPosition.y = value;
		m_creator.gameObject.transform.localPosition = wkPosition;
	}

	/// <summary>
	/// BGを移動
	/// </summary>
	private void MoveHandlerBGTop( float value ){
		GameObject wkGameObject = m_sprTopBg.gameObject;
		Vector3 wkPosition = wkGameObject.transform.localPosition;
		wkPosition.y = value;
		m_sprTopBg.gameObject.transform.localPosition = wkPosition;
	}
	
	/// <summary>
	/// BGを拡張
	/// </summary>
	private void ResizeHandlerBGTop( float value ){
		GameObject wkGameObject = m_sprTopBg.gameObject;
		// The float from the tween or from ResizeWindow is truncated toward zero. Example: 575.9
		// becomes 575.
		m_sprTopBg.height = (int)value;
	}
	
	/// <summary>
	/// bgBottomを下に移動
	/// </summary>
	private void MoveHandlerBGBottom( float value ){
		GameObject wkGameObject = m_sprBottomBg.gameObject;
		// Unlike the other move handlers, this one writes the world-space y instead of the local
		// y.
		Vector3 wkPosition = m_sprBottomBg.transform.position;
		wkPosition.y = value;
		m_sprBottomBg.transform.position = wkPosition;
	}
	
	/// <summary>
	/// bgBottomを上に広げる
	/// </summary>
	private void ResizeHandlerBGBottom( float value ){
		GameObject wkGameObject = m_sprBottomBg.gameObject;
		m_sprBottomBg.height = (int)value;
	}
	
	/// <summary>
	/// 所持者なしアイコンを移動
	/// </summary>
	private void MoveHandlerIconBadge( float value ){
		GameObject wkGameObject = m_iconBadge.gameObject;
		// Y-only local move for the no-owner badge, driven by the iconBadgeMove tween.
		Vector3 wkPosition = m_iconBadge.transform.localPosition;
		wkPosition.y = value;
		m_iconBadge.transform.localPosition = wkPosition;
	}
	
	/// <summary>
	/// スクロールクリア
	/// </summary>
	private void CompleteScrollHandler(){
		// Completion handler shared by ResizeWindow and most tweens. It re-enables the
		// status-detail toggle and puts the scroll bar back to the start.
		m_isAnimation = false;
		RefreshScrollBar();
	}

	/// <summary>
	/// bgTopを下に広げるの完了イベント
	/// </summary>
	private void	CompleteBGTopHandler(){
		// Reached when the top-background expansion tween completes, so the action select panel
		// appears only after the background has grown.
		SwitchUnitStatus (true);
	}

	/// <summary>
	/// ステータス一覧ボタンの表示状態を設定
	/// </summary>
	public void	SetIsStatusDetail( bool isOn ){
		// Only sets the flag. The layout is not changed, so a caller must keep it in step with the
		// widgets, or a later toggle will shift them the wrong way.
		m_isStatusDetail = isOn;
	}
	
	/// <summary>
	/// ステータス一覧ボタンの表示状態を取得
	/// </summary>
	public bool	GetIsStatusDetail(){
		return m_isStatusDetail;
	}
	
	/// <summary>
	/// 所持者なしが残ったままの場合
	/// </summary>
	public void	SetNoneDataIconBadge( bool isOn ){
		// Shown when the ability list is empty, from CreateListCoroutine.
		m_iconBadge.gameObject.SetActive (isOn);
	}

	/// <summary>
	/// タイトルのテキスト変更
	/// </summary>
	public void	SetTopBg( string sprName ){
		m_sprTopBg.spriteName = sprName;
	}

	/// <summary>
	/// スクロールバーの更新
	/// </summary>
	public void RefreshScrollBar()
	{
		// Value 0 puts the scroll bar at its start.
		m_scrollBar.value = 0.0f;
	}
	#endregion
	#endregion // Common
}
