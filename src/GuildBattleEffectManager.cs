/*
 * Plays the visual and sound effects of a guild battle and its single-battle variant: one-off
 * cut-ins and banners, pooled map effects, and stacked damage numbers. Cut-in style effects are
 * indexed by eEffectCtrl. Each kind is instantiated from m_EffectPrefabs on first use, cached in
 * m_EffectControllers and replayed with new init data on later calls, until DestroyEffect releases
 * it. Short map effects are taken from the PoolGenerator array, indexed by eGeneratorType, and
 * started on a target object or at a world position. Hit and damage effects are instantiated per
 * message and kept in a per-cell list so they stack upward and play in sequence. Update does no
 * work until Init has run; after that it keeps the marker on the player's own unit and ticks the
 * chain attack and parameter-up effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/*==========================================================================================================*/
/*      Class GuildBattleEffectManager                                                                      */
/*==========================================================================================================*/
public class GuildBattleEffectManager : SingletonMonoBehaviour<GuildBattleEffectManager> {
	/// <summary>
	/// Render queue given to effects shown on the map: the own-unit marker, the castle collapse,
	/// the deviate effects, the trails, and the hit and damage effects.
	/// </summary>
	private static readonly int CONST_MAP_EFFECT_RENDER_QUEUE = 3015;
	/// <summary>
	/// Vertical gap between stacked damage effects on one cell. PosSetDamageEffect places each
	/// older entry this far above the entry before it.
	/// </summary>
	private static readonly float CONST_EFFECT_POS_DIFF = 40.0f;
	/// <summary>
	/// Seconds that DamageLatePlay waits between plays of the stacked damage effects of one cell.
	/// </summary>
	private static readonly float CONST_DELAY_TIME = 0.4f;
	
	/// <summary>
	/// The values double as indexes into m_EffectPrefabs and m_EffectControllers, so their order
	/// must match the serialized prefab array, and Num sizes the cache. None (-1) is what the play
	/// methods return when nothing was played.
	/// </summary>
	public enum eEffectCtrl {
		None = -1,
		YellCombo			= 0,		// ギルドエールのコンボ表記.
		Ougi				= 1,		// 奥義.
		EndTimeup			= 2,		// 終了した理由：制限時間切れ
		EndCollapseCastleWin= 3,		// 終了した理由：城を崩壊させた（勝ち）
		EndCollapseCastleLose=4,		// 終了した理由：城を崩壊させられた（負け）
		AttackCutIn			= 5,		// 攻撃時のカットイン演出.
		ChainCount			= 6,		// 連携成功カウント表記
		IntervalStart		= 7,		// マッチング時間の終了演出
		IntervalEnd1		= 8,		// 作戦ﾀｲﾑ→作戦ﾀｲﾑ2
		IntervalEnd2		= 9,		// 作戦ﾀｲﾑ2終了
		BattleStart			= 10,		// 戦闘開始演出
		YellNoCombo			= 11,		// ギルドエールの表記.
		ChainAttackDamage	= 12,		// 連携とどめカットイン
		ReviveCutIn			= 13,		// 味方復帰
		CollapseCastle		= 14,		// 城崩壊
		ChainPowerMyUnit	= 15,		// ギルドジワー！
		ChangeTurnMy		= 16,		// 自分のターンに変わった
		ChangeTurnEnemy		= 17,		// 相手のターンに変わった
		AttackCutInCatsle	= 18,		// 城への攻撃カットイン.
		IntervalWasDestroyed= 19,		// 味方部分拠点崩壊
		IntervalDestroy		= 20,		// 敵部分拠点崩壊
		MyUnitMark			= 21,		// 作戦ﾀｲﾑ、自分のユニットを示す
		SupportWithDrawal	= 22,		// サポートﾕﾆｯﾄ退場
		DeadText			= 23,		// 死亡報告が来た時の自分が死んだ時のText演出
		Megaphone			= 24,		// メガホンのイベント
		IntervalLoading		= 25,		// 次の画面を読み込む中のアニメーション
		ChangeTurnBlueGuild	= 26,		//青ギルドのターンに変わった
		ChangeTurnRedGuild	= 27,		//赤ギルドのターンに変わった
		SingleBattleWinCondition = 28,	// シングルバトル：勝利条件表示
		ChangeTurnSingleMy      = 29,	// シングルバトル：ターンが味方になった
		ChangeTurnSingleEnemy   = 30,	// シングルバトル：ターンが敵になった
		CutinUnits              = 31,	// シングルバトル：生存ユニット表示
		SingleBattleClear       = 32,	// シングルバトル：バトルクリア
		SingleBattleGameOver    = 33,	// シングルバトル：バトルゲームオーバー(時間切れ)
		SingleBattleAllDead     = 34,	// シングルバトル：バトルゲームオーバー(全滅)
		SingleBattleGpHeal      = 35,	// シングルバトル:ギルドマナ自動回復
		SingleBattleArcanaHeal  = 36,	// シングルバトル:アルカナ回復
		SingleBattleStart       = 37,	// シングルバトル:戦闘開始デモ
		StrongArcana            = 38,	// シングルバトル:強化敵アルカナカットイン
		TreasureEffect			= 39,	// シングルバトル:ゲームクリアした時の背面演出

		Num
	}
	
	/// <summary>
	/// Each value is an index into m_PoolGenerators through GetGenerator, so the order here must
	/// match the order of that serialized array.
	/// </summary>
	private enum eGeneratorType {
		ChainTile,
		ChainPower,
		Dead,
		SpawnMember,
		SpawnEnemy,
		ParameterUp,
		YellPower,
		AttackTrail,
		ChainTrail,
		GuilManaCure,
		ManaCure,
		ReinforcementDeviate,
		BlockDeviate,
		AppearHelp,
		AttackTrailVanish,
		ChainTrailVanish,
		AppearBlock,
		TrailVanishAndBlock,
		OugiUnit,
		GuildManaGetStart,
		ChainTileFoothold,
		BadStateConfusion,
		BadStateDamegeCut,
		BadStateDarkness,
		BadStateParalysis,
		BadStatePoison,
		MoveChangeConfusion,
		MoveBlockParalysis,
		GoodStateShield,
		BadStateRestriction,
		GoodStateDefenseUp,
		GoodStateScapegoatInvoker,
		GoodStateScapegoatRecipient,
		BadStateSleep,
		BadStateSeal,
		GoodStateAttackUp,
		AttackSelect,
		ReinforcementSelect,
		BlockSelect,
		TeamActive,
		EnemyActive,
		ContinueLight,
		CannonAttack,
		FortReinforcement,
		FortBlock,
		BallPop,
		ItemDrop,

		Num
	}
	
	/// <summary>
	/// Each value is an index into m_prefabsDamage; PlayDamageEffect picks one of these three per
	/// damage kind.
	/// </summary>
	private enum eDamagePrefab
	{
		ToEnemy,
		ToMyUnit,
		HitMiss,
		
		Num
	}
	// 部分破壊/完全破壊、味方/敵に関する演出を再生する時に使用する.
	public enum eIntervalDestructionKind {
		MyTeam_PartialDestruction,       // 味方チーム部分拠点破壊.
		MyTeam_CompleteDestruction,      // 味方チーム完全拠点破壊.
		EnemyTeam_PartialDestruction,    // 敵チーム部分拠点破壊.
		EnemyTeam_CompleteDestruction,   // 敵チーム完全拠点破壊.
		
		Num
	}
	
	/// <summary>
	/// The Y position of this transform feeds the offset of the full-screen cut-ins in
	/// CreateEffectController.
	/// </summary>
	[SerializeField] private Transform       m_TransMapArea;
	/// <summary>
	/// One pool per eGeneratorType entry, looked up by the enum's integer value.
	/// </summary>
	[SerializeField] private PoolGenerator[] m_PoolGenerators;
	/// <summary>
	/// One prefab per eEffectCtrl entry. The MyUnitMark entry must carry a GBChainTileMyUnitEffect,
	/// because Init casts it to that type.
	/// </summary>
	[SerializeField] private EffectController[] m_EffectPrefabs;
	/// <summary>
	/// Indexed directly by the integer value of the damage kind in PlayHitEffect, so it needs an
	/// entry for every kind that reaches that method.
	/// </summary>
	[SerializeField] private EffectController[] m_prefabsHitEffect;
	/// <summary>
	/// Indexed by eDamagePrefab.
	/// </summary>
	[SerializeField] private EffectController[] m_prefabsDamage;
	
	/// <summary>
	/// Set only by Init. Until it is true, Update returns at once, because the marker and the chain
	/// controller it uses do not exist yet.
	/// </summary>
	private bool m_isInitEnd = false;                                   // 初期化完了フラグ.
	/// <summary>
	/// Created once by Init and parented to this object. Update shows it over the player's unit,
	/// and MyUnitMarkPartStart pauses part of it while a cut-in plays.
	/// </summary>
	private GBChainTileMyUnitEffect m_effMyUnitMark;
	
	/// <summary>
	/// Lazily filled cache with one slot per effect kind. A null slot means the kind has not been
	/// created yet, or has been destroyed by DestroyEffect.
	/// </summary>
	private EffectController[] m_EffectControllers = new EffectController[(int)eEffectCtrl.Num];
	
	/// <summary>
	/// Built in Init around the ChainPower pool and ticked by Update; PlayChainAttackEffect and
	/// IsPlayingChainAttackEffect forward to it.
	/// </summary>
	private GuildBattleEffectChainAttackController m_EffectChainController;
	
	// Effect Parameter 
	private List<EffectParameterUpController> m_lParameterUp = new List<EffectParameterUpController>();
	
	// Effect Damage 
	Dictionary<int, List<EffectController>> m_dicDamageEffect = new Dictionary<int, List<EffectController>>();
	

	
	
	/*----------------------------------------------------------------------------------------------*/
	private void Update() {
		// Both the battle manager and this manager must have finished initializing. Before Init
		// runs, m_EffectChainController and m_effMyUnitMark are still null.
		if((!SingletonMonoBehaviour<GuildBattleManager>.Instance.IsInitializeEnd()) || (!m_isInitEnd)) {
			return;
		}
		
		// The chain attack effect moves forward on TimeManager's frame delta, not on its own
		// clock.
		m_EffectChainController.Update( TimeManager.deltaTime );
		
		// Every parameter-up controller is ticked, idle ones included; an idle one returns at once
		// from its Update.
		for( int i=0;i<m_lParameterUp.Count;++i )
		{
			m_lParameterUp[i].Update( TimeManager.deltaTime );
		}
		
		GuildBattleUnitInfo myUnit = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitInfo();
		// The marker shows only for the player's own unit when it is regular and the battle is not
		// a single battle. In every other case it is stopped.
		if((myUnit != null) && (myUnit.IsRegular())  && !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle()) {
			Vector3 wPos;
			// The world position of the chip icon is re-read each frame, so the marker follows the
			// unit while it moves.
			myUnit.m_Chip.GetIconWorldPos( out wPos );
			m_effMyUnitMark.transform.SetWorldPos( wPos );
			// Play is called only when the marker is not already playing, so it is not restarted
			// every frame.
			if(!m_effMyUnitMark.IsPlaying()) {
				m_effMyUnitMark.Play();
			}
		} else {
			if(m_effMyUnitMark.IsPlaying()) {
				m_effMyUnitMark.Stop();
			}
		}
	}

	/// <summary>
	/// Pauses part of the own-unit marker while a cut-in controller plays. It checks once per frame
	/// and restarts the paused part as soon as ctrl reports it has stopped.
	/// </summary>
	private IEnumerator MyUnitMarkPartStart(EffectController ctrl)
	{
		m_effMyUnitMark.PartStop();
		while(ctrl.IsPlaying())
		{
			yield return null;
		}
		m_effMyUnitMark.PartReStart();
	}

	/*----------------------------------------------------------------------------------------------*/
	public void Init() {
		// Must be called once before the play methods that use the marker or the chain controller.
		// Update checks this flag before doing any work.
		m_isInitEnd = true;
		
		// The as cast yields null if the MyUnitMark prefab does not carry a
		// GBChainTileMyUnitEffect, so that prefab's type is a precondition.
		m_effMyUnitMark = UnityEngine.Object.Instantiate( GetEffectPrefab( eEffectCtrl.MyUnitMark ) ) as GBChainTileMyUnitEffect;
		m_effMyUnitMark.transform.AttachParent( this.gameObject );
		// The marker shares the map render queue so it draws in the same order as the other
		// effects on the map.
		m_effMyUnitMark.SetRenderQueue( CONST_MAP_EFFECT_RENDER_QUEUE );
		m_EffectChainController = new GuildBattleEffectChainAttackController();
		// The chain attack controller takes its pooled objects from the ChainPower generator.
		m_EffectChainController.Init( GetGenerator( eGeneratorType.ChainPower ) );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public Transform GetTransformMapArea() {
		return m_TransMapArea;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	private PoolGenerator GetGenerator(eGeneratorType type) {
		// The index is not range-checked, so the serialized array must have an entry for every
		// eGeneratorType value used.
		return m_PoolGenerators[(int)type];
	}
	
	/*----------------------------------------------------------------------------------------------*/
	private EffectController GetEffectPrefab(eEffectCtrl kind) {
		// Not range-checked; the caller must pass a real kind, not None or Num.
		return m_EffectPrefabs[(int)kind];
	}
	
	/*----------------------------------------------------------------------------------------------*/
	private EffectController GetEffectCtrl(eEffectCtrl kind) {
		// A bounds-checked lookup that never creates anything. None (-1), Num, or any other
		// out-of-range value gives null, and a kind not yet created also gives null.
		return((int)kind > (int)eEffectCtrl.None && (int)kind < (int)eEffectCtrl.Num) ? m_EffectControllers[(int)kind] : null;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	private EffectController CreateEffectController(eEffectCtrl kind) {
		// On a cache hit the existing controller is returned as is. The offset and layer below are
		// applied only when the object is first instantiated, so any reparenting done by an
		// earlier caller is kept.
		EffectController ctrl = m_EffectControllers[(int)kind];
		if(ctrl != null) {
			return ctrl;
		}

		// Kinds without a case below, such as ReviveCutIn, CollapseCastle, ChainPowerMyUnit, the
		// heals and TreasureEffect, keep a zero offset under the UI effect base.
		Vector3 offset = Vector3.zero;
		GameObject baseGo = SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase();
		bool isSingleBattle = false;

		switch(kind)
		{
		case eEffectCtrl.Ougi:
		case eEffectCtrl.EndTimeup:
		case eEffectCtrl.EndCollapseCastleWin:
		case eEffectCtrl.EndCollapseCastleLose:
		case eEffectCtrl.AttackCutIn:
		case eEffectCtrl.IntervalStart:
		case eEffectCtrl.IntervalEnd1:
		case eEffectCtrl.IntervalEnd2:
		case eEffectCtrl.BattleStart:
		case eEffectCtrl.ChainAttackDamage:
		case eEffectCtrl.ChangeTurnMy:
		case eEffectCtrl.ChangeTurnEnemy:
		case eEffectCtrl.AttackCutInCatsle:
		case eEffectCtrl.IntervalWasDestroyed:
		case eEffectCtrl.IntervalDestroy:
		case eEffectCtrl.SupportWithDrawal:
		case eEffectCtrl.DeadText:
		case eEffectCtrl.IntervalLoading:
		case eEffectCtrl.ChangeTurnBlueGuild:
		case eEffectCtrl.ChangeTurnRedGuild:
			// Full-screen cut-ins are offset by the current scene's screen Y plus the map area's
			// Y. For example, a screen Y of 100 and a map Y of 20 give an offset Y of 120.
			offset.y = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos.y + m_TransMapArea.GetPosY();
			offset.z = 0f;
			break;
		case eEffectCtrl.YellCombo:
		case eEffectCtrl.YellNoCombo:
			// Yell displays sit 320 units to the left and 550 units below the scene's screen Y.
			offset.x= -320f;
			offset.y = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos.y - 550f;
			break;
		case eEffectCtrl.ChainCount:
			// The chain count display uses a fixed offset of (-320, 388) whatever the scene's
			// position.
			offset.x= -320f;
			offset.y = 388f;
			break;
		case eEffectCtrl.SingleBattleWinCondition:
		case eEffectCtrl.ChangeTurnSingleMy:
		case eEffectCtrl.ChangeTurnSingleEnemy:
		case eEffectCtrl.CutinUnits:
		case eEffectCtrl.SingleBattleClear:
		case eEffectCtrl.SingleBattleGameOver:
		case eEffectCtrl.SingleBattleAllDead:
		case eEffectCtrl.SingleBattleStart:
		case eEffectCtrl.StrongArcana:
			offset.y = 0f;
			offset.z = 0f;
			// Single-battle kinds sit at the origin of the base and are marked for the foreground
			// effect layer below.
			isSingleBattle = true;
			break;
		default:
			break;
		}

		ctrl = UnityEngine.Object.Instantiate( GetEffectPrefab( kind ) ) as EffectController;
		// Every cached cut-in starts as a child of the scene's UI effect base, placed at the
		// offset worked out above.
		ctrl.transform.AttachParent( baseGo.transform, offset );
		if( isSingleBattle )
		{
			// The layer is set recursively, so every child renderer of the effect also moves to
			// the foreground effect layer.
			SetLayer( ctrl.gameObject, LayerMask.NameToLayer( "FLForeGroundEffect" ) );
		}
		// Cached so that later plays of the same kind reuse this single instance.
		m_EffectControllers[(int)kind] = ctrl;
		return ctrl;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	private EffectController PlayEffect(eEffectCtrl kind, object param) {
		// Because the controller is cached, playing a kind again while it is still running
		// re-initializes and restarts the same instance instead of creating a second copy.
		EffectController ctrl = CreateEffectController( kind );
		ctrl.Init( param );
		ctrl.Play();
		return ctrl;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void DestroyEffect(eEffectCtrl kind) {
		// No range check is made on kind. An empty slot is a no-op. After the slot is cleared, the
		// next play of this kind instantiates a fresh object with its offset and layer applied
		// again.
		EffectController ctrl = m_EffectControllers[(int)kind];
		if(ctrl == null) {
			return;
		}
		UnityEngine.Object.Destroy( ctrl.gameObject );
		m_EffectControllers[(int)kind] = null;
	}


	/*----------------------------------------------------------------------------------------------*/
	public PoolObject GetChainTileObject() {
		PoolGenerator g = GetGenerator( eGeneratorType.ChainTile );
		// GetUseObject hands out an object from the pool; the caller is responsible for starting
		// it.
		return g.GetUseObject();
	}

	/*----------------------------------------------------------------------------------------------*/
	public PoolObject GetChainTileFootholdObject() {
		PoolGenerator g = GetGenerator( eGeneratorType.ChainTileFoothold );
		return g.GetUseObject();
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public PoolObject GetAbnormalStateObject( GuildBattleConst.eAbnormalStateCd state_cd )
	{
		// Maps each abnormal state code to its pool. Codes with no case here return null, so
		// callers must check the result.
		switch( state_cd )
		{
			case GuildBattleConst.eAbnormalStateCd.Confusion:				return GetGenerator( eGeneratorType.BadStateConfusion ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.DamageCut:				return GetGenerator( eGeneratorType.BadStateDamegeCut ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.Darkness:				return GetGenerator( eGeneratorType.BadStateDarkness ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.Paralysis:				return GetGenerator( eGeneratorType.BadStateParalysis ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.Poison:					return GetGenerator( eGeneratorType.BadStatePoison ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.Shield:					return GetGenerator( eGeneratorType.GoodStateShield ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.Restriction:				return GetGenerator( eGeneratorType.BadStateRestriction ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.DefenseUp:				return GetGenerator( eGeneratorType.GoodStateDefenseUp ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.ScapegoatInvoker:		return GetGenerator( eGeneratorType.GoodStateScapegoatInvoker ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.ScapegoatRecipient:		return GetGenerator( eGeneratorType.GoodStateScapegoatRecipient ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.Sleep:					return GetGenerator( eGeneratorType.BadStateSleep ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.Seal:					return GetGenerator( eGeneratorType.BadStateSeal ).GetUseObject();
			case GuildBattleConst.eAbnormalStateCd.AttackUp:				return GetGenerator( eGeneratorType.GoodStateAttackUp ).GetUseObject();
			default:
				break;
		}

		return null;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public bool IsPlaying(eEffectCtrl kind)
	{
		// Goes through the bounds-checked lookup, so None is accepted. It returns false when the
		// kind was never created or has been destroyed.
		EffectController ctrl = GetEffectCtrl( kind );
		if( ctrl != null )
		{
			return ctrl.IsPlaying();
		}
		
		return false;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public PoolObject PlayAttackTrailVanish( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.AttackTrailVanish ).GetUseObject();
		// Started with no data and a zero vector on target, and returned so the caller can stop it
		// later through StopPoolObject.
		obj.StartUse( null, Vector3.zero, target );
		return obj;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayOugiUnit( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.OugiUnit ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayGuildManaUse( GameObject start, GameObject end )
	{
		// Both world positions are copied when the call is made, so later movement of start or end
		// does not change this effect's path.
		GBGuildManaGetStart.InitData data = new GBGuildManaGetStart.InitData( start.transform.GetWorldPos(), end.transform.GetWorldPos() );
		PoolObject obj = GetGenerator( eGeneratorType.GuildManaGetStart ).GetUseObject();
		obj.StartUse( data, Vector3.zero, null );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayChainTrailVanish( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.ChainTrailVanish ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayAppearBlock( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.AppearBlock ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayMoveChangeConfusion( GuildBattleChip chip )
	{
		PoolObject obj = GetGenerator( eGeneratorType.MoveChangeConfusion ).GetUseObject();
		obj.StartUse( null, Vector3.zero, chip.gameObject );
		// The shake starts only after the chip has stopped moving; the UnitShake coroutine waits
		// for that.
		StartCoroutine( UnitShake( chip ) );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayMoveBlockParalysis( GuildBattleChip chip )
	{
		PoolObject obj = GetGenerator( eGeneratorType.MoveBlockParalysis ).GetUseObject();
		obj.StartUse( null, Vector3.zero, chip.gameObject );
		StartCoroutine( UnitShake( chip ) );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public IEnumerator UnitShake( GuildBattleChip chip )
	{
		// Polls once per frame. If the chip never stops moving, the shake never starts.
		while( chip.IsMove() )
		{
			yield return null;
		}
		chip.ShakeAnimStart();
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayDeadText()
	{
		PlayEffect( eEffectCtrl.DeadText, null );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayYellEffect(int now_combo, int prev_combo) {
		GBYellEffect.InitData data;

		data = new GBYellEffect.InitData();
		data.now_combo = now_combo;
		// The combo bonus is flagged on every multiple of 5: 5, 10 and 15 are true, 7 is false. A
		// combo of 0 is also true.
		data.isComboBonus = ((now_combo % 5) == 0) ? true : false;
		
		// An unchanged combo count selects the no-combo display. For example, now 4 and previous 4
		// gives YellNoCombo, while now 5 and previous 4 gives YellCombo.
		eEffectCtrl kind = (now_combo == prev_combo) ? eEffectCtrl.YellNoCombo : eEffectCtrl.YellCombo;
		PlayEffect( kind, data );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayYellPower(Transform start)
	{
		Transform end = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetTargetYellPowerTransform();

		// The start and end positions are copied now; the end is the yell target transform
		// supplied by the battle manager.
		GBYellEffectPower.InitData data = new GBYellEffectPower.InitData( start.GetWorldPos(), end.GetWorldPos() );
		PoolObject obj = GetGenerator( eGeneratorType.YellPower ).GetUseObject();
		// Started at the computed world positions under the UI effect base instead of on a map
		// object.
		obj.StartUseWorldPos( data, Vector3.zero, SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase() );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayArcanaCutInEffect(MasterArcana.Data arcana_data) {
		// The cut-in shows the player's own leader unit. The overload below takes the leader unit
		// id from the caller instead.
		EffectController effCtrl = PlayEffect( eEffectCtrl.Ougi, new GBOugiEffect.InitData( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId(), arcana_data ) );
		// Auto-stop is requested after Play so the cut-in stops itself when its animation ends.
		effCtrl.AutoPlayEndStopCall();
		// The marker's part is paused for the length of the cut-in and restarted when the cut-in
		// stops.
		StartCoroutine( MyUnitMarkPartStart( effCtrl ) );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayArcanaCutInEffect(MasterArcana.Data arcana_data, int leaderUnitid) {
		EffectController effCtrl =  PlayEffect( eEffectCtrl.Ougi, new GBOugiEffect.InitData( leaderUnitid, arcana_data ) );
		effCtrl.AutoPlayEndStopCall();
		StartCoroutine( MyUnitMarkPartStart( effCtrl ) );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayReviveEffect() {
		GBReviveEffect.InitData data;
		data = new GBReviveEffect.InitData();
		data.m_nMyUnitId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId();
		// Shows the player's own leader unit and stops itself when done.
		PlayEffect( eEffectCtrl.ReviveCutIn, data ).AutoPlayEndStopCall();
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public eEffectCtrl PlayGameEndEffect(bool isTimeup, GBResultEffect.eResultCd result) {
		// A time-up outranks the result: isTimeup true with WIN still gives EndTimeup. Otherwise
		// WIN gives the castle-win banner and any other result gives the castle-lose banner. The
		// kind is returned so callers can poll IsPlaying on it.
		eEffectCtrl eff = isTimeup ? eEffectCtrl.EndTimeup : ( (result == GBResultEffect.eResultCd.WIN) ? eEffectCtrl.EndCollapseCastleWin : eEffectCtrl.EndCollapseCastleLose );
		PlayEffect( eff, result );
		return eff;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public eEffectCtrl PlayAttackCutIn(long enemy_usr_user_id, uint activity_bit_status, int myLeaderUnitId = -1) {
		// If the enemy user id is unknown, nothing is played and None is returned.
		GuildBattleUnitInfo enemy = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(enemy_usr_user_id);
		if(enemy == null) {
			return eEffectCtrl.None;
		}
		// Any negative id, including the default -1, means the player's own leader unit is used.
		if(myLeaderUnitId < 0)	myLeaderUnitId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId();
		// A corps enemy supplies its leader unit id and uses the unit cut-in. Any other enemy
		// passes 0 and uses the castle cut-in.
		GBAttackEffect.InitData data = new GBAttackEffect.InitData(myLeaderUnitId, enemy.IsCorps() ? enemy.m_nLeaderUnitId : 0, activity_bit_status);
		eEffectCtrl kind = enemy.IsCorps() ? eEffectCtrl.AttackCutIn : eEffectCtrl.AttackCutInCatsle;
		EffectController effCtrl =  PlayEffect( kind, data );
		effCtrl.AutoPlayEndStopCall();
		StartCoroutine( MyUnitMarkPartStart( effCtrl ) );
		return kind;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayChainCountEffect(int chain_num) {
		GBChainEffect.InitData data;
		data = new GBChainEffect.InitData();
		data.chain_count = chain_num;
		// The cut-in gets the chain count together with the damage rate table from the guild data.
		data.damage_list = GuildDataManager.GetChainDamageRateArray();
		PlayEffect( eEffectCtrl.ChainCount, data );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlaySpawnEffect(GuildBattleUnitInfo info, GuildBattleMapChip[] mapChipArray, bool isForce = false, bool isPlaySe = true) {
		// When isForce is true the other checks are skipped, but info is still read for its guild
		// id and cell number, so it must not be null. m_nThipNo must be a valid index into
		// mapChipArray.
		if(isForce || (info != null && info.m_IsSpawnEffect && mapChipArray[info.m_nThipNo].gameObject.activeInHierarchy)) {
			// The own-guild spawn effect is used when the unit's guild matches the player's guild;
			// otherwise the enemy spawn effect is used.
			eGeneratorType type = (info.m_nTrnGuildId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId()) ? eGeneratorType.SpawnMember : eGeneratorType.SpawnEnemy;
			PoolObject obj = GetGenerator( type ).GetUseObject();
			// The isPlaySe flag is passed as the init data so the pooled effect can decide whether
			// to play its sound.
			obj.StartUse( isPlaySe, Vector3.zero, mapChipArray[info.m_nThipNo].gameObject );
		}
	}

	/*----------------------------------------------------------------------------------------------*/
	public void PlaySpawnEffect(GuildBattleUnitInfo info, GuildBattleMapChip mapChip, bool isForce = false) {
		// Same checks as the array overload, but on a single chip and with no sound flag passed as
		// data.
		if(isForce || (info != null && info.m_IsSpawnEffect && mapChip.gameObject.activeInHierarchy)) {
			eGeneratorType type = (info.m_nTrnGuildId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId()) ? eGeneratorType.SpawnMember : eGeneratorType.SpawnEnemy;
			PoolObject obj = GetGenerator( type ).GetUseObject();
			obj.StartUse( null, Vector3.zero, mapChip.gameObject );
		}
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayDeadEffect2(GuildBattleUnitInfo info, GuildBattleMapChip mapChip, bool forceDeadText = false) {
		GBDeadEffect.InitData data;
		data = new GBDeadEffect.InitData();
		// The dead effect shows the unit's own atlas and sprite on its cell.
		data.atlas = info.m_uiAtlas;
		data.spriteName = info.m_strSpriteName;
		PoolObject obj = GetGenerator( eGeneratorType.Dead ).GetUseObject();
		obj.StartUse( data, Vector3.zero, mapChip.gameObject );
		// The dead text is added for the player's own unit, or for any unit when forceDeadText is
		// true.
		if(forceDeadText || (info.m_nUsrUserId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId())) {
			PlayDeadText();
		}
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayCollapseCastleEffect(GameObject attach_obj) {
		EffectController effCtrl = PlayEffect( eEffectCtrl.CollapseCastle, null );
		// Moved from the UI base onto the given object after playing. Because of the cache, later
		// plays keep this parent until DestroyEffect is called.
		effCtrl.transform.AttachParent( attach_obj );
		effCtrl.SetRenderQueue( CONST_MAP_EFFECT_RENDER_QUEUE );
	}

	/*----------------------------------------------------------------------------------------------*/
	public void PlayChainAttackEffect(List<GuildBattleActivityList> activity, int[] chain_thip_nos)
	{
		m_EffectChainController.Play( activity, chain_thip_nos );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayChainAttackDamageEffect(int damage, GuildBattleMapChip chip )
	{
		GBChainCutInEffect.InitData data;
		data = new GBChainCutInEffect.InitData();
		data.m_damage = damage;

		EffectController effect = PlayEffect( eEffectCtrl.ChainAttackDamage, data );

		// Reparented onto the chip, half a cell above it. The shift halves the integer cell size;
		// for example, 64 would give 32.
		effect.transform.AttachParent( chip.transform, new Vector3( 0.0f, GuildBattleManager.CONST_MAP_CELL_SIZE >> 1, 0.0f ) );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public bool IsPlayingChainAttackEffect()
	{
		return m_EffectChainController.IsPlaying();
	}
	
	/*----------------------------------------------------------------------------------------------*/
	/// <summary>
	/// 部分破壊完了演出を再生
	/// </summary>
	/// <returns>The interval destruction effect.</returns>
	/// <param name="kind">Kind.</param>
	public eEffectCtrl PlayIntervalDestructionEffect(eIntervalDestructionKind kind)
	{
		// Kinds that match no case return None without playing anything. Matched kinds are played
		// with the integer 0 as their init data.
		eEffectCtrl eCtrl = eEffectCtrl.None;
		
		switch(kind)
		{
		case eIntervalDestructionKind.MyTeam_PartialDestruction:    // 味方チーム部分拠点破壊.
			eCtrl = eEffectCtrl.IntervalWasDestroyed;
			break;
		case eIntervalDestructionKind.MyTeam_CompleteDestruction:   // 味方チーム完全拠点破壊.
			eCtrl = eEffectCtrl.EndCollapseCastleLose;
			break;
		case eIntervalDestructionKind.EnemyTeam_PartialDestruction: // 敵チーム部分拠点破壊.
			eCtrl = eEffectCtrl.IntervalDestroy;
			break;
		case eIntervalDestructionKind.EnemyTeam_CompleteDestruction:// 敵チーム完全拠点破壊.
			eCtrl = eEffectCtrl.EndCollapseCastleWin;
			break;
		default: // どれにも当てはまらなかった.
			return eCtrl;
		}
		// 再生.
		this.PlayEffect( eCtrl, 0 );
		
		return eCtrl;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	/// <summary>
	/// 作戦タイム読み込み中の演出を再生
	/// </summary>
	/// <returns>The interval loading.</returns>
	public eEffectCtrl PlayIntervalLoading()
	{
		// Returns the kind so the caller can poll IsPlaying until the loading animation ends.
		this.PlayEffect( eEffectCtrl.IntervalLoading, 0 );
		return eEffectCtrl.IntervalLoading;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	/// <summary>
	/// 作戦タイム終了までの演出を再生
	/// </summary>
	/// <returns>The interval start.</returns>
	public eEffectCtrl PlayIntervalStart()
	{
		// The sound is played before the effect starts.
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_Interval_Start, 0f );
		
		this.PlayEffect( eEffectCtrl.IntervalStart, 0 );
		return eEffectCtrl.IntervalStart;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayIntervalEnd(int round) {
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_Battle_Start, 0f);
		// A round of 3 selects IntervalEnd2. Any other round, for example 1 or 2, selects
		// IntervalEnd1.
		eEffectCtrl kind = (round == 3) ? eEffectCtrl.IntervalEnd2 : eEffectCtrl.IntervalEnd1;
		PlayEffect( kind, 0 );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlaySupportWithDrawal(GBSupportWithdrawalEffect.eWithdrawalType type)
	{
		GBSupportWithdrawalEffect.InitData data = new GBSupportWithdrawalEffect.InitData();
		data.WithdrawalType = type;
		// The withdrawal type tells the effect which variant to show; the effect stops itself when
		// it ends.
		PlayEffect(eEffectCtrl.SupportWithDrawal, data).AutoPlayEndStopCall();
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_User_Out, 0f );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public PoolObject PlayAttackSelect( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.AttackSelect ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
		return obj;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public PoolObject PlayBlockSelect( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.BlockSelect ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
		return obj;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public PoolObject PlayReinforcementSelect( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.ReinforcementSelect ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
		return obj;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void StopPoolObject(PoolObject poolObj, bool isDestroy = false) {
		// Hands the object back through UnUsed, forwarding isDestroy unchanged.
		poolObj.UnUsed( isDestroy );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public PoolObject PlayMyTeamUnitMark( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.TeamActive ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
		return obj;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public PoolObject PlayEnemyTeamUnitMark( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.EnemyActive ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
		return obj;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public PoolObject PlayContinueLight( GameObject target )
	{
		PoolObject obj = GetGenerator( eGeneratorType.ContinueLight ).GetUseObject();
		// target is passed both as the init data and as the source of the parent it attaches to,
		// so target must have a parent transform.
		obj.StartUse( target, Vector3.zero, target.transform.parent.gameObject );
		return obj;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayBattleStart()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_Battle_Start, 0f );
		
		this.PlayEffect( eEffectCtrl.BattleStart, null );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlaySingleBattleStart()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_Battle_Start, 0f );
		
		this.PlayEffect( eEffectCtrl.SingleBattleStart, null );
	}

	/*----------------------------------------------------------------------------------------------*/
	public void PlayStrongArcanaStart(string dispText)
	{
		// The display text is passed to the strong arcana cut-in as its init data.
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_se_013_enemy_special_attack_cutin, 0f );

		PlayEffect( eEffectCtrl.StrongArcana, dispText );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayBallPopup( GameObject target, MasterGimmick.MasterGimmickData md, GuildBattleChip chip, float delay = 0 )
	{
		// The coroutine runs on the singleton instance of this manager, which is this object when
		// only one exists.
		SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.StartCoroutine( PlayBallPopupCoroutine( target, md, chip, delay ) );
	}
	
	private IEnumerator PlayBallPopupCoroutine( GameObject target, MasterGimmick.MasterGimmickData md, GuildBattleChip chip, float delay = 0 )
	{
		// With a delay of zero or less the coroutine never yields before starting, so the effect
		// starts during the StartCoroutine call.
		if( delay > 0.0f)
		{
			yield return new WaitForSeconds( delay );
		}
		
		PoolObject poolObj = GetGenerator( eGeneratorType.BallPop ).GetUseObject();
		Hashtable ht = new Hashtable();
		ht[ "data" ] = md;
		// The as cast stores null when chip is not a GuildBattleChipGimmick.
		ht[ "chip" ] = chip as GuildBattleChipGimmick;
		// The target is activated before the pooled effect starts on it.
		target.SetActive( true );
		poolObj.StartUse( ht, Vector3.zero, target );
		yield break;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayItemDrop( GameObject target, List<GuildBattleManager.TreasureData> rewardList, Action callback )
	{
		List< SGBItemDrop.InitData > dataList = new List <SGBItemDrop.InitData>();
		for( int ii = 0 ; ii < rewardList.Count ; ii++ )
		{
			// Only flagged rewards become drop entries. For example, three rewards with one
			// flagged give a list of one.
			if( rewardList[ii].dropFlag == false ) continue;
			SGBItemDrop.InitData data;
			data = new SGBItemDrop.InitData();
			data.rewardCd = rewardList[ ii ].presentCd;
			data.rewardId = rewardList[ ii ].presentId;
			data.slotCd = rewardList[ ii ].slotCd;
			dataList.Add( data );
		}
		
		// When no reward is flagged, no effect plays and the callback is never invoked.
		if( dataList.Count <= 0 ) return;
		
		Hashtable ht = new Hashtable();
		// The pooled effect receives the drop list and the callback under these two keys.
		ht[ "list" ] = dataList;
		ht[ "callback" ] = callback;
		
		PoolObject poolObj = GetGenerator( eGeneratorType.ItemDrop ).GetUseObject();
		poolObj.StartUse( ht, Vector3.zero, target );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayTreasureBoxEffect()
	{
		EffectController ctrl = PlayEffect( eEffectCtrl.TreasureEffect, null );
		// Attached to the single-battle treasure box, then given a fixed local position of (4, 2,
		// 0) and a scale of 0.8.
		ctrl.transform.AttachParent( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetSingleBattleTreasureBoxObject().transform );
		ctrl.transform.SetPos( new Vector3( 4.0f, 2.0f, 0.0f ) );
		ctrl.transform.SetScale( new Vector3( 0.8f, 0.8f, 0.8f ) );
	}

	/*----------------------------------------------------------------------------------------------*/
	public void PlayParameterUp(GameObject parent) {
		// The pooled effect is started here; a lifetime controller is then tied to it so it is
		// released after one second.
		PoolObject obj = GetGenerator( eGeneratorType.ParameterUp ).GetUseObject();
		obj.StartUse( null, Vector3.zero, parent );
		
		EffectParameterUpController paramCtrl = null; 
		// The first idle controller is reused. Only when all are busy is a new one added, so the
		// list grows to the most ever running at once and never shrinks.
		for( int i=0;i<m_lParameterUp.Count;++i )
		{
			if( ! m_lParameterUp[i].IsPlaying() )
			{
				paramCtrl = m_lParameterUp[i];
				break;
			}
		}
		
		if( paramCtrl == null )
		{
			paramCtrl = new EffectParameterUpController();
			m_lParameterUp.Add( paramCtrl );
		}
		
		paramCtrl.Play( obj );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayManaCure(GameObject parent) {
		PoolObject obj = GetGenerator( eGeneratorType.ManaCure ).GetUseObject();
		obj.StartUse( null, Vector3.zero, parent );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayGuilManaCure(GameObject parent) {
		PoolObject obj = GetGenerator( eGeneratorType.GuilManaCure ).GetUseObject();
		obj.StartUse( null, Vector3.zero, parent );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayReinforcementDeviate( GuildBattleUnitInfo unit )
	{
		// The effect plays on the unit's previous cell, not its current one.
		GameObject gameObj = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip( unit.m_nPrevThipNo ).gameObject;
		PoolObject poolObj = GetGenerator (eGeneratorType.ReinforcementDeviate ).GetUseObject();
		poolObj.StartUse( null, Vector3.zero, gameObj );
		// The map render queue is set after the object has been started.
		poolObj.SetRenderQueue( CONST_MAP_EFFECT_RENDER_QUEUE );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayBlockDeviate( GuildBattleUnitInfo unit )
	{
		GameObject gameObj = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip( unit.m_nPrevThipNo ).gameObject;
		PoolObject poolObj = GetGenerator ( eGeneratorType.BlockDeviate ).GetUseObject();
		poolObj.StartUse( null, Vector3.zero, gameObj );
		poolObj.SetRenderQueue( CONST_MAP_EFFECT_RENDER_QUEUE );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayChainPowerMyUnit()
	{
		EffectController effCtrl = PlayEffect( eEffectCtrl.ChainPowerMyUnit, null );
		// Attached to the player's own unit chip, so GetMyUnitInfo must return a unit when this is
		// called.
		effCtrl.transform.AttachParent( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitInfo().m_Chip.gameObject );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public PoolObject PlayTailPoolEffect( GuildBattleManager.stMessageDamage damage )
	{
		// For an interference, a composite pooled effect combines a trail vanish with a block
		// appearance on the damaged cell and is returned to the caller. The normal trail below is
		// skipped.
		if( damage.IsInterference() )
		{
			// A chain attack uses the chain trail vanish; every other kind uses the attack trail
			// vanish.
			PoolObject trail = GetGenerator( ( damage.damage_kind == GuildBattleConst.eDamageKind.ChainAttack ) ? eGeneratorType.ChainTrailVanish : eGeneratorType.AttackTrailVanish ).GetUseObject();
			PoolObject vanish = GetGenerator( eGeneratorType.AppearBlock ).GetUseObject();
			
			GuildBattleEffectTrailVanishPoolComponent.InitData comData = new GuildBattleEffectTrailVanishPoolComponent.InitData( trail, vanish );
			PoolObject comObj = GetGenerator( eGeneratorType.TrailVanishAndBlock ).GetUseObject();
			GameObject gameObj = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip( damage.thip_no ).gameObject;
			comObj.StartUse( comData, Vector3.zero, gameObj );
			return comObj;
		}
		
		eGeneratorType type;
		// Kinds with no case here get no trail, and the method returns null.
		switch( damage.damage_kind )
		{
			case GuildBattleConst.eDamageKind.ArcanaAttack:
			case GuildBattleConst.eDamageKind.FromOtherOwnAttack:
			case GuildBattleConst.eDamageKind.FromOwnOtherAttack:
			case GuildBattleConst.eDamageKind.FromOtherOtherAttack:
				type = eGeneratorType.AttackTrail;
				break;
			case GuildBattleConst.eDamageKind.ChainAttack:
				type = eGeneratorType.ChainTrail;
				break;
			case GuildBattleConst.eDamageKind.ArcanaCannon:
				type = eGeneratorType.CannonAttack;
				break;
			default:
				return null;
		}
		
		// SE再生判定
		eSeId seId = eSeId.None;
		switch( damage.damage_kind )
		{
			case GuildBattleConst.eDamageKind.ArcanaAttack:
			case GuildBattleConst.eDamageKind.FromOwnOtherAttack:
				
				// A negative target user id selects Attack2; any other id selects Attack1.
				seId = (damage.target_usr_user_id < 0) ? eSeId.GuildBattle_GB_Battle_Attack2 : eSeId.GuildBattle_GB_Battle_Attack1;
				break;
			case GuildBattleConst.eDamageKind.FromOtherOwnAttack:
			case GuildBattleConst.eDamageKind.FromOtherOtherAttack:
				
				seId = eSeId.GuildBattle_GB_Battle_Attack3;
				break;
			case GuildBattleConst.eDamageKind.ChainAttack:
				// Chain sound by count: 6 or more gives sound 03, 4 or 5 gives 02, and anything
				// below 4 gives 01. For example, a chain_num of 5 plays 02.
				if( damage.chain_num >= 6 )
				{
					seId = eSeId.GuildBattle_GB_Battle_New_Attaack03;
				}
				else if( damage.chain_num >= 4 )
				{
					seId = eSeId.GuildBattle_GB_Battle_New_Attaack02;
				}
				else
				{
					seId = eSeId.GuildBattle_GB_Battle_New_Attaack01;
				}
				break;
			// Cannon damage keeps None here; its crosshair data below does not take a sound id.
			default:
				break;
		}
		
		GuildBattleMapChip chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip( damage.thip_no );
		PoolObject obj = GetGenerator( type ).GetUseObject();
		// Here the render queue is set before the object is started.
		obj.SetRenderQueue( CONST_MAP_EFFECT_RENDER_QUEUE );
		if( type == eGeneratorType.CannonAttack )
		{
			SingleBattleCannonAnimation.InitData crosshairData = new SingleBattleCannonAnimation.InitData( damage );
			// Started at the damaged cell's world position, under the map view.
			obj.StartUseWorldPos( crosshairData, chip.transform.GetWorldPos(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapViewTrans().gameObject );
		}
		else
		{
			GBTrailEffect.InitData data = new GBTrailEffect.InitData( seId, damage );
			obj.StartUseWorldPos( data, chip.transform.GetWorldPos(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapViewTrans().gameObject );
		}
		
		return obj;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayHitEffect( GuildBattleManager.stMessageDamage damage_message )
	{
		// Messages with a None kind do nothing at all: no hit, no sound, no damage number.
		if( damage_message.damage_kind == GuildBattleConst.eDamageKind.None )
		{
			return;
		}
		
		// The damage kind's integer value indexes the hit prefab array directly.
		EffectController prefab = m_prefabsHitEffect[ (int)damage_message.damage_kind ];
		Vector3 effPos = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip( damage_message.target_thip_no ).transform.GetWorldPos();
		
		// Hit effects are new instances each time, not taken from a pool.
		EffectController effCtrl = UnityEngine.Object.Instantiate( prefab ) as EffectController;
		effCtrl.transform.AttachParent( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapViewTrans() );
		effCtrl.transform.SetWorldPos( effPos );
		effCtrl.SetRenderQueue( CONST_MAP_EFFECT_RENDER_QUEUE );
		
		effCtrl.Init( damage_message );
		
		// Arcana kinds are pushed onto the cell's damage stack and wait to be played. Every other
		// kind plays immediately.
		switch( damage_message.damage_kind )
		{
			case GuildBattleConst.eDamageKind.ArcanaAttack:
			case GuildBattleConst.eDamageKind.ArcanaCure:
			case GuildBattleConst.eDamageKind.ArcanaCannon:
				
				PosSetDamageEffect( damage_message, effCtrl );
				
				if( damage_message.last_damage )
				{
					// On the last damage, the cell's whole stack plays through DamageLatePlay.
					// That coroutine runs on the MenuManager instance, not on this object.
					SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( DamageLatePlay( GetDamageEffectList( damage_message.target_thip_no ) ) );
				}
				break;
				
			default:
				effCtrl.Play();
				break;
		}
		
		// The hit sound comes from the message and is skipped when it is None.
		eSeId seId = damage_message.GetHitSe();
		if( seId != eSeId.None )
		{
			OokamiSoundManager.PlaySeOneShot( seId, 0f );
		}
		
		switch( damage_message.damage_kind )
		{
			case GuildBattleConst.eDamageKind.ArcanaAttack:
			case GuildBattleConst.eDamageKind.FromOtherOwnAttack:
			case GuildBattleConst.eDamageKind.FromOwnOtherAttack:
			case GuildBattleConst.eDamageKind.FromOtherOtherAttack:
			case GuildBattleConst.eDamageKind.ChainAttack:
			case GuildBattleConst.eDamageKind.ArcanaCannon:
			{
				GuildBattleUnitInfo info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( damage_message.target_usr_user_id );
				// The target chip's animation plays only when the unit is known and bit 1 of the
				// target status is set.
				if( info != null && Util.IsBit( damage_message.target_bit_status, 1 ) )
				{
					info.m_Chip.PlayAnim();
				}
				break;
			}
			default:
				break;
		}
		
		// 応援攻撃時のターゲットの異常状態回復.
		if( Util.IsBit( damage_message.activity_bit_status, 1 ) && Util.IsBit( damage_message.target_bit_status, 8 ) )
		{
			// The helper effect appears only when bit 1 of the activity status and bit 8 of the
			// target status are both set.
			PlayAppearHelp( effPos );
		}

		// Runs for every non-None kind; PlayDamageEffect itself returns for kinds it does not map.
		PlayDamageEffect( damage_message, effPos );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayDamageEffect( GuildBattleManager.stMessageDamage damage_message, Vector3 worldPos )
	{
		EffectController prefab = null;
		// Only own-on-other attacks, other-on-own attacks and misses produce a damage number;
		// every other kind returns here.
		switch( damage_message.damage_kind )
		{
		case GuildBattleConst.eDamageKind.FromOwnOtherAttack:
			prefab = this.m_prefabsDamage[(int)eDamagePrefab.ToEnemy];
			break;
		case GuildBattleConst.eDamageKind.FromOtherOwnAttack:
			prefab = this.m_prefabsDamage[(int)eDamagePrefab.ToMyUnit];
			break;
		case GuildBattleConst.eDamageKind.AttackMiss:
			prefab = this.m_prefabsDamage[(int)eDamagePrefab.HitMiss];
			break;
		default:
			return;
		}

		// A new damage instance is placed at the hit's world position on the map view and given
		// the message.
		EffectController effCtrl = UnityEngine.Object.Instantiate(prefab) as EffectController;
		effCtrl.transform.AttachParent(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapViewTrans());
		effCtrl.transform.SetWorldPos(worldPos);
		effCtrl.SetRenderQueue( CONST_MAP_EFFECT_RENDER_QUEUE );
		effCtrl.Init( damage_message );

		// Pushed onto the cell's stack. Unlike the hit path, a non-last damage here is stacked but
		// not played yet.
		PosSetDamageEffect( damage_message, effCtrl );
		if ( damage_message.last_damage )
		{
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( DamageLatePlay( GetDamageEffectList( damage_message.target_thip_no ) ) );
		}
	}

	/*----------------------------------------------------------------------------------------------*/
	private void PosSetDamageEffect( GuildBattleManager.stMessageDamage damage_message, EffectController ctrl )
	{
		// The newest effect goes in at index 0 and keeps its own Y. Each older one is set 40 above
		// its neighbour, so base Y y0 gives y0, y0+40 and y0+80 for three effects. Every element
		// must be a GBAttackHitDamageEffect, since the direct casts would throw otherwise.
		List< EffectController > effList = GetDamageEffectList( damage_message.target_thip_no );
		effList.Insert( 0, ctrl );
		for(int i = 0; i < effList.Count; ++i)
		{
			if (i == 0) continue;
			((GBAttackHitDamageEffect)effList[i]).GetDamageObject().transform.SetPosY(((GBAttackHitDamageEffect)effList[i - 1]).GetDamageObject().transform.GetPosY() + CONST_EFFECT_POS_DIFF);
		}
	}

	/*----------------------------------------------------------------------------------------------*/
	private IEnumerator DamageLatePlay( List< EffectController > eff_list )
	{
		// Plays from the oldest and highest entry down to the newest, each with a damage sound,
		// 0.4 seconds apart. Three effects start at 0, 0.4 and 0.8 seconds.
		for(int i = eff_list.Count - 1; i >= 0; --i)
		{
			eff_list[ i ].Play();
			OokamiSoundManager.PlaySeOneShot( eSeId.GuildBattle_GB_Battle_Damage, 0f );
			yield return new WaitForSeconds( CONST_DELAY_TIME );
		}
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayChangeTurn(bool isMyGuild, int nowTurn, int allTurn, int nBattleCd = 0, bool isSingleBattle = false ) {
		// A single battle picks a player-turn or enemy-turn sound; other battles use one shared
		// turn-change sound.
		if( isSingleBattle == true )
		{
			if( isMyGuild == true)
			{
				OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_se_001_playerturn_start, 0f );
			}
			else
			{
				OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_se_002_enemyturn_start, 0f );
			}
		}
		else
		{
			OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_Battle_Turn_Change, 0f );
		}
		GBChangeTurnEffect.InitData data;
		
		data = new GBChangeTurnEffect.InitData();
		data.m_NowTurnCount = nowTurn;
		data.m_AllTurnCount = allTurn;

		eEffectCtrl effCtrl;
		// A single battle is checked first, then a battle code of 11, then the default own-turn or
		// enemy-turn pair.
		if( isSingleBattle == true)
		{
			effCtrl = isMyGuild ? eEffectCtrl.ChangeTurnSingleMy : eEffectCtrl.ChangeTurnSingleEnemy;
		}
		else if(nBattleCd == 11)
		{
			// A battle code of 11 uses the blue and red guild variants, with the player's guild
			// shown as blue.
			effCtrl = isMyGuild ? eEffectCtrl.ChangeTurnBlueGuild : eEffectCtrl.ChangeTurnRedGuild;
		}
		else
		{
			effCtrl = isMyGuild ? eEffectCtrl.ChangeTurnMy : eEffectCtrl.ChangeTurnEnemy;
		}
		// The turn banner receives the current and total turn counts and stops itself when done.
		PlayEffect( effCtrl, data ).AutoPlayEndStopCall();
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayAppearHelp( Vector3 worldPos )
	{
		PoolObject obj = GetGenerator( eGeneratorType.AppearHelp ).GetUseObject();
		// Placed at a world position with no parent.
		obj.StartUseWorldPos( null, worldPos, null );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	List<EffectController> GetDamageEffectList( int thip_no )
	{
		// Creates an empty list the first time a cell is used. Lists are never removed from the
		// dictionary; they are only emptied.
		if( ! m_dicDamageEffect.ContainsKey( thip_no ) )
		{
			m_dicDamageEffect[ thip_no ] = new List<EffectController>();
		}
		
		return m_dicDamageEffect[ thip_no ];
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void DelDamageEffectList( int thip_no, EffectController damage_eff )
	{
		List<EffectController> list = GetDamageEffectList( thip_no );
		// Removes the first matching entry. An effect that is not in the list leaves it unchanged.
		list.Remove( damage_eff );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayWinCondition( string winCondition )
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_se_009_win_conditions_indication, 0f);
		
		eEffectCtrl ctrl = eEffectCtrl.SingleBattleWinCondition;
		PlayEffect( ctrl, winCondition ).AutoPlayEndStopCall();
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayCutInUnits( Texture2D[] texUnits, Vector3[] posUnits )
	{
		eEffectCtrl ctrl = eEffectCtrl.CutinUnits;
		
		Hashtable table = new Hashtable();
		// The cut-in receives the unit textures and their offsets under these two keys.
		table[ "textures" ] = texUnits;
		table[ "offsets" ] = posUnits;
		
		PlayEffect( ctrl, table ).AutoPlayEndStopCall();
	}
    
	/*----------------------------------------------------------------------------------------------*/
	public eEffectCtrl PlayBattleClear()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_jing_001_gameclear, 0f);
		
		eEffectCtrl ctrl = eEffectCtrl.SingleBattleClear;
		// Returns the kind so the caller can poll IsPlaying until the clear banner ends.
		PlayEffect( ctrl, null ).AutoPlayEndStopCall();
		
		return ctrl;
	}

	/*----------------------------------------------------------------------------------------------*/
	public eEffectCtrl PlayGameOver()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Gameover, 0f);

		eEffectCtrl ctrl = eEffectCtrl.SingleBattleGameOver;
		PlayEffect( ctrl, null ).AutoPlayEndStopCall();

		return ctrl;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public eEffectCtrl PlayAllDead()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_jing_002_gameover, 0f);
		
		eEffectCtrl ctrl = eEffectCtrl.SingleBattleAllDead;
		PlayEffect( ctrl, null ).AutoPlayEndStopCall();

		return ctrl;
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayFortBlock(GameObject target)
	{
		PoolObject obj = GetGenerator( eGeneratorType.FortBlock ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayFortReinforcement(GameObject target)
	{
		PoolObject obj = GetGenerator( eGeneratorType.FortReinforcement ).GetUseObject();
		obj.StartUse( null, Vector3.zero, target );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayGpHeal( GameObject target, int healValue )
	{
		// The heal value is passed as init data. The effect is then moved onto the target, and
		// because of the cache it stays there for later plays.
		EffectController ctrl = PlayEffect( eEffectCtrl.SingleBattleGpHeal, healValue );
		ctrl.AutoPlayEndStopCall();
		
		ctrl.transform.AttachParent( target );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void PlayArcanaHeal( GameObject target )
	{
		EffectController ctrl = PlayEffect( eEffectCtrl.SingleBattleArcanaHeal, null );
		ctrl.AutoPlayEndStopCall();
		ctrl.transform.AttachParent( target );
	}
	
	/*----------------------------------------------------------------------------------------------*/
	public void SetLayer(GameObject gameObject, int layerNo)
	{
		// A null object ends this branch of the recursion without changing anything.
		if (gameObject == null)
		{
			return;
		}
		
		gameObject.layer = layerNo;

		// Walks the hierarchy depth-first, giving every descendant the same layer.
		foreach( Transform child in gameObject.transform )
		{
			SetLayer( child.gameObject, layerNo );
		}
	}
	
	/*----------------------------------------------------------------------------------------------*/
	private class EffectParameterUpController
	{
		/// <summary>
		/// Seconds left before the tracked object is released. Zero or less means the controller is
		/// idle and free for reuse.
		/// </summary>
		private float m_fLife;
		private PoolObject m_Obj;
		
		/*----------------------------------------------------------------------------------------------*/
		public EffectParameterUpController()
		{
		}
		
		/*----------------------------------------------------------------------------------------------*/
		public void Play( PoolObject obj )
		{
			// Every play runs for one second; replaying a controller replaces the object it
			// tracks.
			m_fLife = 1.0f;
			m_Obj = obj;
		}
		
		/*----------------------------------------------------------------------------------------------*/
		public void Update(float deltaTime)
		{
			if( ! IsPlaying() )
			{
				return;
			}
			
			// At 60 frames per second, about 0.0167 is taken off each frame, so the object is
			// released after about 60 frames.
			m_fLife -= deltaTime;
			if( m_fLife <= 0.0f )
			{
				m_fLife = 0.0f;
				// The object goes back to its pool and the reference is dropped, so the controller
				// counts as idle from now on.
				m_Obj.UnUsed();
				m_Obj = null;
			}
		}
		
		/*----------------------------------------------------------------------------------------------*/
		public bool IsPlaying()
		{
			// A new controller starts at zero life, so it counts as idle until Play is called.
			return ( m_fLife > 0.0f );
		}
	}
}
