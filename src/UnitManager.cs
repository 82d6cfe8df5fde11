/*
 * Creates, drives and queries the units of a quest battle: it owns the guard and princess itself
 * and hands walls, dangans, enemies, the nubobo and out-of-battle units to their own managers.
 * Setup runs in a fixed order: Initialize builds the data objects (from the save when
 * QuestMain.FlagSave is set), CreateUnits instantiates models from that data, attaches skill
 * effects, starts the battle and recalculates abilities, and Continue later resets the same
 * objects in place. Skill use flows from the button handlers through SkillCutIn into SkillEffect,
 * and enemy skills that finish are queued so Update can reverse them once their time runs out.
 * Shared flags such as m_IsTap, m_IsLeaderOrPrincessSkill and m_IsWeakSkill link these coroutines.
 * The rest gathers deduplicated resource names for preloading, filters enemy and friend lists,
 * spawns gauges and effects, and loads the foot and touch effects used outside battle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A scene singleton: other classes reach it through
/// SingletonMonoBehaviour&lt;UnitManager&gt;.Instance, and many methods below also go through that
/// Instance rather than through this, so both must refer to the same object.
/// </summary>
public class UnitManager : SingletonMonoBehaviour<UnitManager> {
	#region Variable
	/// <summary>unitゲージのprefab</summary>
	[SerializeField]
	private UnitGaugeBase m_prefabUnitGaguge = null;
	/// <summary>boss unitゲージのprefab</summary>
	[SerializeField]
	private UnitGaugeBase m_prefabUnitGagugeBoss = null;
	/// <summary>guard unitゲージのprefab</summary>
	[SerializeField]
	private UnitGaugeBase m_prefabUnitGagugeGuard = null;
	/// <summary>princess unitゲージのprefab</summary>
	[SerializeField]
	private UnitGaugeBase m_prefabUnitGagugePrincess = null;
    /// <summary>クリティカルエフェクト</summary>
    [SerializeField]
    private GameObject m_CriticalEffect = null;
    /// <summary>weakエフェクト</summary>
    [SerializeField]
    private GameObject m_WeakEffect = null;
	/// <summary>スキルカットインアニメーション用</summary>
	[SerializeField]
	private QuestSkillCutIn[] m_SkillCutInParent;
	/// <summary>guardの親オブジェクト</summary>
	[SerializeField]
	private Transform m_ParentGuard = null;
	/// <summary>princessの親オブジェクト</summary>
	[SerializeField]
	private Transform m_ParentPrincess = null;
	/// <summary>wallを管理するクラス</summary>
	[SerializeField]
	private WallManager m_WallManager = null;
	/// <summary>danganを管理するクラス</summary>
	[SerializeField]
	private DanganManager m_DanganManager = null;
	/// <summary>enemyを管理するクラス</summary>
	[SerializeField]
	private EnemyManager m_EnemyManager = null;
	/// <summary>guardのスキルアイコンテクスチャ</summary>
	/// <remarks>現状ではwindowで使うため暫定的に置いている</remarks>
	private Texture m_GuardSkillTex = null;
	/// <summary>guard</summary>
	private UnitGuard m_Guard = null;
	/// <summary>guardのデータ保持クラス</summary>
	private DataGuard m_GuardData = null;
	/// <summary>princessのスキルアイコンテクスチャ</summary>
	/// <remarks>現状ではwindowで使うため暫定的に置いている</remarks>
	private Texture m_PrincessSkillTex = null;
	/// <summary>princess</summary>
	private UnitPrincess m_Princess = null;
	/// <summary>princessのデータ保持クラス</summary>
	private DataPrincess m_PrincessData = null;
    /// <summary>スキルカウンターのprefab</summary>
    [SerializeField]
    private SkillCounter m_SkillCounter = null;
	/// <summary>ヌボボデータ</summary>
	[SerializeField]
	private NuboboManager m_NuboboManager = null;
	/// <summary>unitダメージUI</summary>
	[SerializeField]
	public GameObject m_UnitDamagePrefab = null;
	/// <summary>その他unitのモデルロード用</summary>
	[SerializeField]
	private OtherUnitManager m_OtherUnitManager = null;
	/// <summary>unitの影用</summary>
	[SerializeField]
	private GameObject m_objShadow = null;
	/// <summary>unitの濃淡用</summary>
	[SerializeField]
	private GameObject m_objMask = null;

	/// <summary>初期化が終わったかどうか</summary>
	private bool m_EndInit = false;
	/// <summary>プリンセススキルの準備</summary>
	private bool m_FlagPrincessSkill = false;
	/// <summary>プリンセススキルまでの開始からの時間</summary>
	private float m_CntPrincessSkillTime = 0.0f;
	/// <summary>unit情報ウィンドウ</summary>
	private InfoWallWindow m_InfoWindow = null;
	/// <summary>能力を反映中かどうか</summary>
	private bool m_IsReflectionAbility = false;
	/// <summary>【APS】更新を実施中かどうか</summary>
	private bool m_IsApsUpdateWait = false;
	/// <summary>【CM】更新を実施中かどうか</summary>
	private bool m_IsChargeMaxUpdateWait = false;
	/// <summary>unitボイス再生ハンドル</summary>
	private HANDLE m_VoiceHandle = HANDLE.NULL;
	/// <summary>BGM一時保存領域</summary>
	private float m_TempBGMVolume = 0.0f;
	/// <summary>スキルフラグ</summary>
	private bool m_IsLeaderOrPrincessSkill = false;
	/// <summary>弱スキル判定フラグ</summary>
	public bool m_IsWeakSkill = false;
	/// <summary>タップ判定</summary>
	public bool m_IsTap = false;

	#region unit足元エフェクトデータ管理プロパティ
	/// <summary>unit足元エフェクトキャッシュ</summary>
	private string m_tempLoadFootEffect = string.Empty;
	/// <summary>unit足元エフェクトモデルデータ</summary>
	private List<ResourceObj> m_resFootEffectList;
	/// <summary>unit足元エフェクトprefab</summary>
	private GameObject m_objFootEffect;
	/// <summary>unit足元エフェクト読み込み中フラグ</summary>
	private bool isFootEffectLoad = false;
	#endregion
	#region uniteロード画面タップエフェクトデータ管理プロパティ
	/// <summary>unitロード画面タップエフェクトデータキャッシュ</summary>
	private string m_tempLoadTouchEffect = string.Empty;
	/// <summary>unitロード画面タップエフェクトデータデータ</summary>
	private List<ResourceObj> m_resTouchEffectList;
	/// <summary>unitロード画面タップエフェクトデータprefab</summary>
	private GameObject m_objTouchEffect;
	/// <summary>unitロード画面タップエフェクトデータ読み込み中フラグ</summary>
	private bool isTouchEffectLoad = false;
	#endregion

	/// <summary>ボス敵のスキルを配置するためにしばらくの間保管するリスト</summary>
	private List<RemoveEnemySkillData> m_RemoveBossSkill = new List<RemoveEnemySkillData>();
	/// <summary>レアボス敵のスキルを配置するためにしばらくの間保管するリスト</summary>
	private List<RemoveEnemySkillData> m_RemoveRareBossSkill = new List<RemoveEnemySkillData>();
	/// <summary>【APS】算出待ち実施中のアクションリスト</summary>
	private List<Action> m_ApsCallBackList = new List<Action>();
	/// <summary>【CM】算出待ち実施中のアクションリスト</summary>
	private List<Action> m_ChargeMaxCallBackList = new List<Action>();

	/// <summary>
	/// Kinds of team-wide status handled by ChangeStatusMyTeam; None has no case there and falls
	/// through to the default branch, which does nothing.
	/// </summary>
	public enum eKindStatusMyTeam {
		None = 0,
		SpeedDown,
		ChargeAdd,
	}

    /// <summary>ダメージカットターゲット一覧</summary>
    public List<UnitBase> m_damageCutTargets = new List<UnitBase>();
    #endregion

    #region Monobihavior
	/// <summary>
	/// Runs three timers each frame, each advanced by deltaTime multiplied by the speed factor
	/// QuestMain returns for its current speed mode, so skill durations follow the quest's playback
	/// speed rather than wall-clock time.
	/// </summary>
	private void Update() {
		if (m_FlagPrincessSkill) {
			m_CntPrincessSkillTime += TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
			// The master value is divided by 1000 before it is compared with the counter, which
			// accumulates seconds; for example 15000 gives a threshold of 15, reached after 15
			// seconds at a speed factor of 1 or 7.5 seconds at a factor of 2.
			if (m_CntPrincessSkillTime >= m_Princess.UnitData.PrincessSkill.init_act_time/1000) {
				// The flag is cleared before the removal so the princess skill is reversed once;
				// OnClickPrincessSkill sets it again and zeroes the counter on the next use.
				m_FlagPrincessSkill = false;
				RemovePrincessSkill();
			}
		}
		// Each queued boss skill counts up from 0 toward m_MaxBossSkillTime, which SkillEffect
		// fills from skill_base_time; when it is reached the entry is reversed and deleted.
		// Because RemoveEnemySkill deletes the entry at counter, the entry that shifts into that
		// slot is next examined on the following frame.
		for (int counter = 0; counter < m_RemoveBossSkill.Count; counter++) {
			if (m_RemoveBossSkill[counter].m_FlagBossSkill) {
				m_RemoveBossSkill[counter].m_CntBossSkillTime += TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
				if (m_RemoveBossSkill[counter].m_CntBossSkillTime >= m_RemoveBossSkill[counter].m_MaxBossSkillTime) {
					m_RemoveBossSkill[counter].m_FlagBossSkill = false;
					RemoveEnemySkill(counter);
				}
			}
		}
		// Same countdown for rare-boss skills; passing true makes RemoveEnemySkill reverse the
		// effect on the rare boss and delete from m_RemoveRareBossSkill instead.
		for (int counter = 0; counter < m_RemoveRareBossSkill.Count; counter++) {
			if (m_RemoveRareBossSkill[counter].m_FlagBossSkill) {
				m_RemoveRareBossSkill[counter].m_CntBossSkillTime += TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
				if (m_RemoveRareBossSkill[counter].m_CntBossSkillTime >=
					m_RemoveRareBossSkill[counter].m_MaxBossSkillTime) {
					m_RemoveRareBossSkill[counter].m_FlagBossSkill = false;
					RemoveEnemySkill(counter, true);
				}
			}
		}
	}

	/// <summary>
	/// Both effect bundles are released here so their resources are freed with this component; each
	/// release method tolerates having nothing loaded.
	/// </summary>
	private void OnDestroy() {
		// unit足元エフェクト解放
		ReleaseFootEffect();
		// unitロード画面タップエフェクト解放
		ReleaseTouchEffect();
	}
	#endregion

	#region public
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize() {
		// Builds the guard, princess and manager data through SetParams; this must happen before
		// CreateUnits, since InitPrincess and InitGuard read m_PrincessData and m_GuardData.
		StartCoroutine(SetParams());
	}

	/// <summary>
	/// Builds data for one kind only, for screens outside a battle; pair it with the CreateUnits
	/// overload that takes the same kind.
	/// </summary>
	public void Initialize(UnitData.eKindStanding kind) {
		StartCoroutine(SetParams(kind));
	}

	/// <summary>
	/// つづきはじめから
	/// </summary>
	public void Continue() {
		// Resets the units already created instead of rebuilding them, so the data objects and
		// instantiated models from the first start are reused.
		StartCoroutine(SetParamsContinue());
	}

	/// <summary>
	/// ユニット生成・初期化が終わっているかを判定する
	/// </summary>
	/// <returns>ユニット生成・初期化が終わっているか</returns>
	public bool CheckEndInit() {
		// Only the full InitUnits sets m_EndInit, so units created through the kind-specific path
		// leave this false.
		return m_EndInit;
	}

	/// <summary>
	/// InitParam runs synchronously on the coroutine's first step, so the data is ready before
	/// Initialize returns; the trailing yield only ends the coroutine a frame later.
	/// </summary>
	private IEnumerator SetParams() {
		InitParam();
		yield return null;
	}

	private IEnumerator SetParams(UnitData.eKindStanding kind) {
		InitParam(kind);
		yield return null;
	}

	/// <summary>
	/// ユニットを生成
	/// </summary>
	public IEnumerator CreateUnits() {
		// InitUnits creates every unit; the yield then gives the new objects one frame before
		// skill effects, textures and abilities are wired onto them.
		InitUnits();
		yield return null;
		// ガードリーダー
		if (m_Guard.FlagLeaderSkill) {
			UserUnitListData guardUnit = m_Guard.UnitData.Data;
			int counter = 0;
			while (counter < guardUnit.GetLeaderSkillsLength()) {
				MasterLeaderSkill.MasterLeaderSkillData leaderSkill = guardUnit.GetLeaderSkill(counter);
				GameObject guardSkill = new GameObject();
				guardSkill.transform.parent = m_ParentGuard;
				m_Guard.UnitData.SkillEffects.Add(guardSkill.AddComponent<QuestSkillEffect>());
				m_Guard.UnitData.SkillEffects[counter].SetEffect(UnitData.eKindStanding.Guard, leaderSkill.aseet_name, leaderSkill.aseet_time, false, false);
				m_Guard.UnitData.SkillSubEffects.Add(guardSkill.AddComponent<QuestSkillEffect>());
				m_Guard.UnitData.SkillSubEffects[counter].SetEffect(UnitData.eKindStanding.Guard, leaderSkill.aseet_name, leaderSkill.aseet_time, false, true);
				counter++;
			}
		}
		// プリンセススキル
		GameObject princessSkill = new GameObject();
		princessSkill.transform.parent = m_ParentPrincess;
		m_Princess.UnitData.SkillEffects.Add(princessSkill.AddComponent<QuestSkillEffect>());
		m_Princess.UnitData.SkillEffects[0].SetEffect(UnitData.eKindStanding.Princess, m_Princess.UnitData.PrincessSkill.aseet_name, m_Princess.UnitData.PrincessSkill.aseet_time, false, false);
		// スキルエフェクト類
		m_EnemyManager.CreateSkillEffect();
		// GUIテクスチャ類
		SingletonMonoBehaviour<MenuManager>.Instance.GetUnitDetailTexture(m_Guard.UnitData.Data.UnitId, (Texture2D tex) => { m_GuardSkillTex = tex; });
		SingletonMonoBehaviour<MenuManager>.Instance.GetUnitDetailTexture(OokamiConst.PRINCESS_ID, (Texture2D tex) => { m_PrincessSkillTex = tex; });
		// StartBattle moves units to EndInit only on a fresh start; restored units were already
		// set up from the save in InitPrincess and InitGuard.
		StartBattle();
		// GetGridNumber
		QuestHitAreaFactory.GetGridNumber(m_Guard.transform.position);
		QuestHitAreaFactory.GetGridNumber(m_Princess.transform.position);
		// 壁をセットしている
		m_WallManager.SetParams();
		ReflectionAbility();
	}

	/// <summary>
	/// インゲーム以外でだす場合のキャラ生成処理
	/// </summary>
	public void CreateUnits(UnitData.eKindStanding kind,
							UnitBase.e_KindTask task = UnitBase.e_KindTask.EndInit,
							bool is_init_position = false,
							bool is_shadow = false,
							bool is_mask = false,
							bool is_footEffect = false,
							bool is_touchEffect = false
							) {

		// Creates only the requested kind, then applies the follow-up that kind needs; the
		// optional flags are read only for OtherUnit, and Wall just gets SetParams.
		InitUnits(kind);
		switch (kind) {
			case UnitData.eKindStanding.Wall:
				// 壁をセットしている
				m_WallManager.SetParams();
				break;
			case UnitData.eKindStanding.OtherUnit:
				// キャラ初期化処理
				if (is_init_position) {
					// The stage start position is applied only on request, so callers that already
					// placed the units keep their positions.
					m_OtherUnitManager.StageInitPosition();
				}
				// Defaults to EndInit, the same task StartBattle gives battle units on a fresh
				// start.
				m_OtherUnitManager.ChangeTask(task);

				// 影
				if (is_shadow) {
					// Shadow and mask use prefabs assigned in the inspector, while the foot and
					// touch effects use objects loaded at run time.
					m_OtherUnitManager.SetShadow(m_objShadow);
				}

				// 濃淡
				if (is_mask) {
					m_OtherUnitManager.SetMask(m_objMask);
				}

				// unit足元エフェクト
				if (is_footEffect) {
					// m_objFootEffect is whatever CallBackLoadFootEffect stored, or null if the
					// load failed or has not finished; wait until IsFootEffectLoading returns
					// false before creating units with this flag.
					m_OtherUnitManager.SetFootEffect(m_objFootEffect);
				}

				// unitロード画面タップエフェクト
				if (is_touchEffect) {
					// Same rule for the touch effect: wait for IsTouchEffectLoading to return
					// false, or m_objTouchEffect may still be null.
					m_OtherUnitManager.SetTouchEffect(m_objTouchEffect);
				}
				break;
			default:
				break;
		}

	}

	/// <summary>
	/// パラメータを設定しなおす(データ保持クラスはそのまま)
	/// </summary>
	/// <returns></returns>
	private IEnumerator SetParamsContinue() {
		// Walls are reset first, then the princess and guard, then dangans and enemies; the data
		// objects from Initialize are kept, only the live state is rewound.
		m_WallManager.SetParamsContinue();
		// princess
		m_Princess.ChildObj.SetActive(true);
		// The princess is forced back to walking (the second argument) and placed at the local
		// origin of its parent.
		m_Princess.ChangeTask(UnitBase.e_KindTask.Walk, true);
		// HpRest is zeroed before UpdateHpStatus so the gauge is refreshed from the reset value
		// rather than the value left from the lost run.
		m_Princess.HpRest = 0;
		m_Princess.ChangeAnimation(m_Princess.ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None);
		m_Princess.ChangeFace(m_Princess.ChildObj, UnitData.eKindAnimation.Walk);
		QuestUtil.ResetLookDir(m_Princess.ChildObj.transform.parent, m_Princess.MyStanding);
		m_Princess.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_Princess.Continue();
		m_Princess.MoveGauge( m_Princess.transform, Vector3.zero );
		m_Princess.UpdateHpStatus();
		// Ailments are cleared and the gauge is refreshed with the now empty list before
		// ResetStatus, so no status icon survives the continue.
		m_Princess.MyStatusAilment.Clear();
		if (m_Princess.Gauge != null) {
			m_Princess.Gauge.UpdateStatus(m_Princess.MyStatusAilment);
			m_Princess.Gauge.ResetStatus();
		}
		// guard
		m_Guard.gameObject.SetActive(true);
		m_Guard.ChildObj.SetActive(true);
		m_Guard.ChangeTask(UnitBase.e_KindTask.Idle, true);
		m_Guard.HpRest = 0;
		m_Guard.ChangeAnimation(m_Guard.ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None);
		m_Guard.ChangeFace(m_Guard.ChildObj, UnitData.eKindAnimation.Walk);
		m_Guard.UpdateHpStatus();
		// All four target lists are emptied so the guard holds no reference to an enemy from
		// before the continue; EnemyOnDangerArea refills them as enemies come into range.
		m_Guard.AttackTargets.Clear();
		m_Guard.HitAreaTargets.Clear();
		m_Guard.TargetsEnemy.Clear();
		m_Guard.TargetsEnemyObj.Clear();
		// Unlike the princess, the guard returns to its stored InitPos rather than the origin.
		m_Guard.transform.localPosition = m_Guard.InitPos;
		m_Guard.MoveGauge( m_Guard.transform, Vector3.zero );
		m_Guard.MyStatusAilment.Clear();
		if (m_Guard.Gauge != null) {
			m_Guard.Gauge.UpdateStatus(m_Guard.MyStatusAilment);
			m_Guard.Gauge.ResetStatus();
		}
		QuestUtil.ResetLookDir(m_Guard.ChildObj.transform.parent, m_Guard.MyStanding);
		// Dangans and enemies are reset after the friendly units, matching the order in which
		// InitUnits created them.
		m_DanganManager.SetParamsContinue();
		m_EnemyManager.SetParamsContinue();
		yield return null;
	}

	/// <summary>
	/// ダメージUIを破棄
	/// </summary>
	public void DestroyDamageUI() {
		SingletonMonoBehaviour<QuestEnvironment>.Instance.DisableDamage();
	}

	/// <summary>
	/// ゲージを破棄
	/// </summary>
	public void DestroyGauge() {
		// Hides every gauge and damage UI; the guard is null-checked, but m_Princess and its Gauge
		// must exist when this is called.
		DestroyDamageUI();
		m_WallManager.DestroyGauge();
		m_EnemyManager.DestroyDamageUI();
		if (m_Guard != null && m_Guard.Gauge != null) {
			m_Guard.Gauge.gameObject.SetActive(false);
		}
		m_Princess.Gauge.gameObject.SetActive(false);
	}

	/// <summary>
	/// リーダースキルを反映する
	/// </summary>
	public void ReflectionLeaderSkill(int index) {
		// Applies leader skill number index to the guard and records the use in the quest score;
		// RemoveLeaderSkill runs the same routine with the reverse flag.
		QuestLeaderSkill.DoLeaderSkill(m_Guard, index);
		SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.UseLeaderSkill();
	}

	/// <summary>
	/// リーダースキルを取り除く
	/// </summary>
	public void RemoveLeaderSkill(int index) {
		// Passing true runs the leader skill routine in reverse to take the effect away again.
		QuestLeaderSkill.DoLeaderSkill(m_Guard, index, true);
	}

	/// <summary>
	/// プリンセススキルを反映する
	/// </summary>
	public void ReflectionPrincessSkill() {
		// Applies the princess skill and counts its use in the score; Update later calls
		// RemovePrincessSkill when the skill's time runs out.
		QuestPrincessSkill.DoPrincessSkill(m_Princess);
		SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.UsePrincessSkill();
	}

	/// <summary>
	/// プリンセススキルを取り除く
	/// </summary>
	public void RemovePrincessSkill() {
		// The reverse of ReflectionPrincessSkill, called from Update once m_CntPrincessSkillTime
		// reaches the skill's init_act_time.
		QuestPrincessSkill.DoPrincessSkill(m_Princess, true);
	}

	/// <summary>
	/// 敵スキルを取り除く
	/// </summary>
	public void RemoveEnemySkill(int num, bool flagRare = false) {
		// Reverses the stored skill parameters on the boss, or on the rare boss when flagRare is
		// true, then deletes that entry, so num must be a valid index into the chosen list.
		if(!flagRare) {
			QuestEnemySkill.DoEnemySkill(m_RemoveBossSkill[num].m_Skill, m_EnemyManager.BossEnemy, true);
			m_RemoveBossSkill.RemoveAt(num);
		}
		else {
			QuestEnemySkill.DoEnemySkill(m_RemoveRareBossSkill[num].m_Skill, m_EnemyManager.RareBossEnemy, true);
			m_RemoveRareBossSkill.RemoveAt(num);
		}
	}

	/// <summary>
	/// 能力を反映する
	/// </summary>
	public void ReflectionAbility() {
		// While a recalculation is running, further calls are dropped rather than queued, so a
		// second unit going down during the pass does not start another one.
		if (m_IsReflectionAbility) {
			return;
		}
		m_IsReflectionAbility = true;
		StartCoroutine(ReflectionAbilityCoroutine());
	}

	/// <summary>
	/// Spreads the recalculation over several frames, one unit group per step; the flag is cleared
	/// one frame after the enemy coroutine starts, without waiting for it or for the wall coroutine
	/// to finish.
	/// </summary>
	public IEnumerator ReflectionAbilityCoroutine() {
		StartCoroutine(m_WallManager.ReflectionAbilityCoroutine());
		yield return null;
		// guardHpアップ計算
		m_Guard.HpMax = m_Guard.UnitData.Data.GetStatus(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both);
		List<float> hpMulG = QuestAbility.CalcAbilityParam(m_Guard, UnitBase.e_KindUnitStatus.HpUp, 2);
		m_Guard.HpMax = UnitActionController.ToRoundUp(m_Guard.HpMax * hpMulG[0]);
		List<float> hpPlusG = QuestAbility.CalcAbilityParam(m_Guard, UnitBase.e_KindUnitStatus.HpUp, 1);
		m_Guard.HpMax = m_Guard.HpMax + (int) hpPlusG[0];
		// guard範囲アップ計算
		List<float> rangeG = QuestAbility.CalcAbilityParam(m_Guard, UnitBase.e_KindUnitStatus.RangeUp, 7);
		m_Guard.HitArea.size = new Vector3(m_Guard.HitAreaSize.x + rangeG[0], m_Guard.HitAreaSize.y + rangeG[1], m_Guard.HitAreaSize.z);
		yield return null;
		// princessHpアップ計算
		m_Princess.HpMax = m_Princess.UnitData.Data.GetStatus(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both);
		List<float> hpMulP = QuestAbility.CalcAbilityParam(m_Princess, UnitBase.e_KindUnitStatus.HpUp, 2);
		m_Princess.HpMax = UnitActionController.ToRoundUp(m_Princess.HpMax * hpMulP[0]);
		List<float> hpPlusP = QuestAbility.CalcAbilityParam(m_Princess, UnitBase.e_KindUnitStatus.HpUp, 1);
		m_Princess.HpMax = m_Princess.HpMax + (int) hpPlusP[0];
		// princess範囲アップ計算
		List<float> rangeP = QuestAbility.CalcAbilityParam(m_Princess, UnitBase.e_KindUnitStatus.RangeUp, 7);
		m_Princess.HitArea.size = new Vector3(m_Princess.HitAreaSize.x + rangeP[0], m_Princess.HitAreaSize.y + rangeP[1], m_Princess.HitAreaSize.z);
		yield return null;
		// Dangans apply their abilities synchronously, then enemies get their own coroutine.
		m_DanganManager.ReflectionAbility();
		yield return null;
		StartCoroutine(m_EnemyManager.ReflectionAbilitycoroutine());
		yield return null;
		m_IsReflectionAbility = false;
	}
	#endregion

	#region private
	/// <summary>
	/// 所持しないユニットの生成処理
	/// </summary>
	private void InitUnits() {
		// Creation order is walls, dangans, enemies, princess, guard, nubobo; InitPrincess and
		// InitGuard need the data built by SetPrincess and SetGuard in InitParam.
		m_WallManager.InitUnits();
		m_DanganManager.InitUnits();
		m_EnemyManager.InitUnits();
		InitPrincess();
		InitGuard();
		m_NuboboManager.InitUnit();
		// Point and wild-hunt quests still create walls and the guard but deactivate them, so
		// later code that iterates Walls or uses m_Guard still finds the objects.
		if (SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest || SingletonMonoBehaviour<QuestMain>.Instance.isWILIDHUNTQuest) {
			for (int i = 0; i < m_WallManager.Walls.Count; i++) {
				m_WallManager.Walls[i].gameObject.SetActive(false);
			}
			m_Guard.gameObject.SetActive(false);
		}
		// Set once every unit exists; CheckEndInit reports it.
		m_EndInit = true;
	}

	/// <summary>
	/// Enemy and BossEnemy share the enemy manager, so either kind creates both normal and boss
	/// enemies; kinds without a case create nothing.
	/// </summary>
	private void InitUnits(UnitData.eKindStanding kind) {
		switch (kind) {
			case UnitData.eKindStanding.Wall:
				m_WallManager.InitUnits();
				break;
			case UnitData.eKindStanding.Dangan:
				m_DanganManager.InitUnits();
					break;
			case UnitData.eKindStanding.Enemy:
			case UnitData.eKindStanding.BossEnemy:
				m_EnemyManager.InitUnits();
				break;
			case UnitData.eKindStanding.Princess:
				InitPrincess();
				break;
			case UnitData.eKindStanding.Guard:
				InitGuard();
				break;
			case UnitData.eKindStanding.Nubobo:
				m_NuboboManager.InitUnit();
				break;
			case UnitData.eKindStanding.OtherUnit:
				m_OtherUnitManager.InitUnits();
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// クエストバトルを開始する
	/// </summary>
	private void StartBattle() {
		// Runs only on a fresh start; restored units took their state from the save in
		// InitSavePrincess and InitSaveGuard.
		if (!SingletonMonoBehaviour<QuestMain>.Instance.FlagSave) {
			m_WallManager.ChangeTask(UnitBase.e_KindTask.EndInit);
			m_DanganManager.ChangeTask(UnitBase.e_KindTask.EndInit);
			m_EnemyManager.ChangeTask(UnitBase.e_KindTask.EndInit);
			m_Princess.ChangeTask(UnitBase.e_KindTask.EndInit);
			m_Guard.ChangeTask(UnitBase.e_KindTask.EndInit);
		}
	}

	/// <summary>
	/// Data is built in the same order as InitUnits creates units, and the princess and guard data
	/// objects are replaced on every call.
	/// </summary>
	private void InitParam() {
		m_WallManager.SetData();
		m_DanganManager.SetData();
		m_EnemyManager.SetData();
		SetPrincess();
		SetGuard();
		m_NuboboManager.SetData();
	}

	/// <summary>
	/// Enemy and BossEnemy both reset the whole enemy manager's data, as in InitUnits(kind).
	/// </summary>
	private void InitParam(UnitData.eKindStanding kind) {
		switch (kind) {
			case UnitData.eKindStanding.Wall:
				m_WallManager.SetData();
				break;
			case UnitData.eKindStanding.Dangan:
				m_DanganManager.SetData();
				break;
			case UnitData.eKindStanding.Enemy:
			case UnitData.eKindStanding.BossEnemy:
				m_EnemyManager.SetData();
				break;
			case UnitData.eKindStanding.Princess:
				SetPrincess();
				break;
			case UnitData.eKindStanding.Guard:
				SetGuard();
				break;
			case UnitData.eKindStanding.Nubobo:
				m_NuboboManager.SetData();
				break;
			case UnitData.eKindStanding.OtherUnit:
				m_OtherUnitManager.SetData();
				break;
			default:
				break;
		}
	}

	private void SetPrincess() {
		// A new data object is built each time; with a save present it is filled from the saved
		// princess parameters, otherwise from setParam.
		m_PrincessData = new DataPrincess();
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagSave) {
			m_PrincessData.SetSaveParam(SingletonMonoBehaviour<QuestMain>.Instance.Save.PrincessInit);
		}
		else {
			m_PrincessData.setParam();
		}
	}

	private void SetGuard() {
		// The guard (leader) data follows the same rule, reading LeaderInitParam from the save
		// when one exists.
		m_GuardData = new DataGuard();
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagSave) {
			m_GuardData.SetSaveData(SingletonMonoBehaviour<QuestMain>.Instance.Save.LeaderInitParam);
		}
		else {
			m_GuardData.setParam();
		}
	}

	private void InitPrincess() {
        // The princess is built with weapon code 0 and attached under m_ParentPrincess; the
        // created object must carry a UnitPrincess component for the lines below.
        GameObject princess = UnitFactory.CreateUnit(UnitData.eKindStanding.Princess,
		m_PrincessData.Data.ModelName,
		m_PrincessData.Data.TexName,
		0,
		m_PrincessData.AnimationNo,
		m_ParentPrincess);
		m_Princess = princess.GetComponent<UnitPrincess>();
		m_Princess.SetParam(m_PrincessData);
		// A saved game restores the princess's battle state from PrincessSave; otherwise it starts
		// fresh.
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagSave) {
			m_Princess.InitSavePrincess(SingletonMonoBehaviour<QuestMain>.Instance.Save.PrincessSave);
		}
		else {
			m_Princess.InitPrincess();
		}
	}

	private void InitGuard() {
        // Unlike the princess, the guard is built with the weapon code from its data, under
        // m_ParentGuard.
        GameObject guard = UnitFactory.CreateUnit(UnitData.eKindStanding.Guard,
		m_GuardData.Data.ModelName,
		m_GuardData.Data.TexName,
		m_GuardData.Data.WeaponCd,
		m_GuardData.AnimationNo,
		m_ParentGuard);
		m_Guard = guard.GetComponent<UnitGuard>();
		m_Guard.SetParam(m_GuardData);
		// A saved game restores the guard from LeaderSaveParam; otherwise InitGuard starts it with
		// 0.
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagSave) {
			m_Guard.InitSaveGuard(SingletonMonoBehaviour<QuestMain>.Instance.Save.LeaderSaveParam);
		}
		else {
			m_Guard.InitGuard(0);
		}
	}

	/// <summary>
	/// 自分が倒れたことをクリアの検知処理に伝える。
	/// </summary>
	/// <param name="unit">自分</param>
	public void ReportDownUnit(UnitBase unit) {
		// Enemies are counted as defeated in the score only when GetHp() is at or below HpRest; in
		// either case abilities are recalculated and every unit drops the fallen enemy from its
		// targets and hit-friend lists. Friendly deaths are scored and cleared from targets.
		// Dangans, the nubobo and other units are ignored.
		switch (unit.MyStanding) {
			case UnitData.eKindStanding.Enemy:
			case UnitData.eKindStanding.BossEnemy:
				if (unit.GetHp() <= unit.HpRest) {
					SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.DefeatEnemy(unit.UnitData.Data.UnitId);
				}
				ReflectionAbility();
				CheckMyTargetDown(unit);
				CheckMyHitFriendDown(unit.MyNumber);
				break;
			case UnitData.eKindStanding.Wall:
			case UnitData.eKindStanding.Guard:
			case UnitData.eKindStanding.Princess:
				SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.DeathUnit();
				CheckMyTargetDown(unit);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// The enemy list is chosen by the current battle phase; in boss phases the boss itself also
	/// drops the index, and None and unknown phases fall back to the normal enemy list.
	/// </summary>
	private void CheckMyHitFriendDown(int index) {
		List<UnitEnemy> enemies;
		switch (SingletonMonoBehaviour<QuestMain>.Instance.BattleTask) {
			case QuestConstants.eKindQuestBattleTask.None:
			case QuestConstants.eKindQuestBattleTask.Normal:
				enemies = EnemyManagerClass.Enemys;
				break;
			case QuestConstants.eKindQuestBattleTask.Boss:
				enemies = EnemyManagerClass.BossChildEnemys;
				EnemyManagerClass.BossEnemy.RemoveHitFriend(index);
				break;
			case QuestConstants.eKindQuestBattleTask.RareBoss:
				enemies = EnemyManagerClass.RareBossChildEnemys;
				EnemyManagerClass.RareBossEnemy.RemoveHitFriend(index);
				break;
			default:
				enemies = EnemyManagerClass.Enemys;
				break;
		}
		foreach (UnitEnemy enemy in enemies) {
			enemy.RemoveHitFriend(index);
		}
	}

	/// <summary>指定したユニットが敵かどうか</summary>
	public bool IsEnemy(UnitBase me, UnitBase target) {
		// Returns true when exactly one of the two units has a friendly standing (Wall, Guard or
		// Princess). For example guard against enemy gives true, enemy against boss gives false,
		// and a dangan against a wall gives true, since a dangan does not count as friendly.
		if (CheckStandingFriend(me)) {
			return (CheckStandingFriend(target)) ? false : true;
		}
		else {
			return (CheckStandingFriend(target)) ? true : false;
		}
	}

	/// <summary>
	/// 自分のターゲットが倒れたことを各ユニットに伝える。
	/// </summary>
	/// <param name="unit">自分</param>
	private void CheckMyTargetDown(UnitBase unit) {
		// Walls and the guard are always cleared; enemies are cleared only for the list that
		// matches the battle phase, and phases without a case touch no enemy.
		foreach (UnitBase item in m_WallManager.Walls) {
			item.RemoveTarget(unit);
		}
		m_Guard.RemoveTarget(unit);
		switch (SingletonMonoBehaviour<QuestMain>.Instance.BattleTask) {
			case QuestConstants.eKindQuestBattleTask.None:
			case QuestConstants.eKindQuestBattleTask.Normal:
				foreach (UnitBase item in m_EnemyManager.Enemys) {
					item.RemoveTarget(unit);
				}
				break;
			case QuestConstants.eKindQuestBattleTask.Boss:
				foreach (UnitBase item in m_EnemyManager.BossChildEnemys) {
					item.RemoveTarget(unit);
				}
				m_EnemyManager.BossEnemy.RemoveTarget(unit);
				break;
			case QuestConstants.eKindQuestBattleTask.RareBoss:
				foreach (UnitBase item in m_EnemyManager.RareBossChildEnemys) {
					item.RemoveTarget(unit);
				}
				m_EnemyManager.RareBossEnemy.RemoveTarget(unit);
				break;
		}
	}

	/// <summary>
	/// m_IsTap blocks repeat taps. It is cleared by SkillCutIn after its 1.5 second display, or by
	/// TapFlagFalse one second after the refused path below.
	/// </summary>
	private void OnClickLeaderSkill(int index) {
		if (m_IsTap) {
			return;
		}
		m_IsTap = true;
		// When GetHp() is below HpRest for either the princess or the guard, the skill is refused
		// and the pause window is shown with its second argument true instead.
		if (SingletonMonoBehaviour<UnitManager>.Instance.m_Princess.GetHp() < SingletonMonoBehaviour<UnitManager>.Instance.m_Princess.HpRest ||
			SingletonMonoBehaviour<UnitManager>.Instance.m_Guard.GetHp() < SingletonMonoBehaviour<UnitManager>.Instance.m_Guard.HpRest) {
			SingletonMonoBehaviour<QuestMain>.Instance.ActivePauseWindow(false, true);
            StartCoroutine(TapFlagFalse());
			return;
		}
		// The pause window is closed first, and the skill starts only if QuestMain reports an
		// active battle.
		SingletonMonoBehaviour<QuestMain>.Instance.ActivePauseWindow(false);
		if (SingletonMonoBehaviour<QuestMain>.Instance.IsActiveBattle()) {
			SingletonMonoBehaviour<QuestEnvironment>.Instance.FadeLight(false);
			OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Leader_Skill, 0.0f);
			// Name and text come from the leader skill at index and are passed to the cut-in; the
			// guard's use effect for the same index is turned on before it starts.
			MasterLeaderSkill.MasterLeaderSkillData skillData = m_Guard.UnitData.Data.GetLeaderSkill(index);
			string name = skillData.leader_skill_name;
			string desc = skillData.leader_skill_text;
			SingletonMonoBehaviour<UnitManager>.Instance.Guard.ActiveSkillUseEffect(true, index);
			StartCoroutine(SkillCutIn(name, desc, UnitData.eKindStanding.Guard, false, index));
			// チュートリアル関連
			if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial && SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < 7) {
				SingletonMonoBehaviour<QuestMain>.Instance.HideTutorial();
			}
		}
	}

	/// <summary>
	/// リーダー1スキルのボタンがクリックされた
	/// </summary>
	public void OnClickLeaderSkill1() {
		// The reset of DanganFireCntLeader runs after OnClickLeaderSkill returns, whether or not
		// that call started a skill; the second and third buttons reset DanganFireCntCore1 and
		// DanganFireCntCore2 in the same way.
		OnClickLeaderSkill(0);
		SingletonMonoBehaviour<QuestMain>.Instance.DanganFireCntLeader = 0;
	}

	/// <summary>
	/// リーダー2スキルのボタンがクリックされた
	/// </summary>
	public void OnClickLeaderSkill2() {
		OnClickLeaderSkill(1);
		SingletonMonoBehaviour<QuestMain>.Instance.DanganFireCntCore1 = 0;
	}

	/// <summary>
	/// リーダー3スキルのボタンがクリックされた
	/// </summary>
	public void OnClickLeaderSkill3() {
		OnClickLeaderSkill(2);
		SingletonMonoBehaviour<QuestMain>.Instance.DanganFireCntCore2 = 0;
	}

	/// <summary>
	/// プリンセススキルのボタンがクリックされた
	/// </summary>
	public void OnClickPrincessSkill() {
		// Same tap guard and refusal rule as the leader skill, but only the princess's HP is
		// checked.
		if (m_IsTap) {
			return;
		}
		m_IsTap = true;
		if (SingletonMonoBehaviour<UnitManager>.Instance.m_Princess.GetHp() < SingletonMonoBehaviour<UnitManager>.Instance.m_Princess.HpRest) {
			SingletonMonoBehaviour<QuestMain>.Instance.ActivePauseWindow(false, true);
            StartCoroutine(TapFlagFalse());
			return;
		}
		SingletonMonoBehaviour<QuestMain>.Instance.ActivePauseWindow(false);
		if (SingletonMonoBehaviour<QuestMain>.Instance.IsActiveBattle()) {
			SingletonMonoBehaviour<QuestEnvironment>.Instance.FadeLight(false);
			OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Princess_Skill, 0.0f);
			string name = m_Princess.UnitData.PrincessSkill.princess_skill_name;
			string desc = m_Princess.UnitData.PrincessSkill.princess_skill_text;
			// QuestCntPrincess and the local counter are reset, and the flag starts the Update
			// timer that later calls RemovePrincessSkill.
			SingletonMonoBehaviour<QuestMain>.Instance.QuestCntPrincess = 0.0f;
			m_CntPrincessSkillTime = 0.0f;
			m_FlagPrincessSkill = true;
			SingletonMonoBehaviour<UnitManager>.Instance.Princess.ActiveSkillUseEffect(true);
			StartCoroutine(SkillCutIn(name, desc, UnitData.eKindStanding.Princess));
			// In the tutorial the princess skill also sets m_IsTutorialWait before hiding the
			// tutorial, which the leader skill path does not do.
			if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial && SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < 7) {
				SingletonMonoBehaviour<QuestMain>.Instance.m_IsTutorialWait = true;
				SingletonMonoBehaviour<QuestMain>.Instance.HideTutorial();
			}
		}
	}

    /// <summary>
    /// Clears the tap lock after one second of scaled time, so a paused timescale delays the
    /// release.
    /// </summary>
    private IEnumerator TapFlagFalse() {
        yield return new WaitForSeconds(1.0f);
        m_IsTap = false;
    }

	/// <summary>
	/// Stops the countdown, shows the cut-in for the skill's owner, then starts SkillEffect. The
	/// guard uses the cut-in element at its UnitData.Type, the princess element 0 and enemies
	/// element 5, so the array must be long enough for each. Guard and princess cut-ins stay up for
	/// 1.5 seconds.
	/// </summary>
	public IEnumerator SkillCutIn(string name, string desc, UnitData.eKindStanding kind, bool rareBossFlag = false, int index = 0) {
		// カウントストップ
		SingletonMonoBehaviour<TimeUpManager>.Instance.StopCountDown();
		if (kind == UnitData.eKindStanding.Guard) {
			// This flag holds enemy-skill hits back in SkillEffect until SkillEffect clears it for
			// this leader or princess skill.
			m_IsLeaderOrPrincessSkill = true;
			m_SkillCutInParent[SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Type].UpdateInfo(name, desc, kind);
			m_SkillCutInParent[SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Type].gameObject.SetActive(true);
			VoiceManager.PlayVoiceOneShot(SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data.UnitId, OokamiConst.eVoiceGroup.VoiceSkill, 0.0f);
			yield return new WaitForSeconds(1.5f);
			m_IsTap = false;
			m_SkillCutInParent[SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Type].gameObject.SetActive(false);
		}
		else if (kind == UnitData.eKindStanding.Princess) {
			m_IsLeaderOrPrincessSkill = true;
			m_SkillCutInParent[0].UpdateInfo(name, desc, kind);
			m_SkillCutInParent[0].gameObject.SetActive(true);
			yield return new WaitForSeconds(1.5f);
			m_IsTap = false;
			m_SkillCutInParent[0].gameObject.SetActive(false);
		}
		else {
			// Any kind other than Guard or Princess is treated as an enemy skill; rareBossFlag
			// picks between the boss and the rare boss as the source.
			bool isWeakSkill = false;
			if (rareBossFlag) {
				isWeakSkill = m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_EnemySkill.isWeak_skill;
			}
			else {
				isWeakSkill = m_EnemyManager.BossEnemy.ActiveEnemySkill.m_EnemySkill.isWeak_skill;
			}
			MasterEnemySkill.MasterEnemySkillData enemySkillData;
			if (!rareBossFlag) {
				enemySkillData = m_EnemyManager.BossEnemy.ActiveEnemySkill.m_EnemySkill;
				// The enemy's use effect is skipped when raidAppearEffectCd equals 1.
				if (SingletonMonoBehaviour<QuestMain>.Instance.raidAppearEffectCd != 1) {
					m_EnemyManager.BossEnemy.ActiveSkillUseEffect(true, enemySkillData.mst_enemy_skill_id);
				}
			}
			else {
				enemySkillData = m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_EnemySkill;
				if (SingletonMonoBehaviour<QuestMain>.Instance.raidAppearEffectCd != 1) {
					m_EnemyManager.RareBossEnemy.ActiveSkillUseEffect(true, enemySkillData.mst_enemy_skill_id);
				}
			}
			// A skill not marked weak pauses the quest and stops the speed for a 1.8 second
			// cut-in; SkillEffect later restores speed from SpeedModeBefore. A weak skill instead
			// sets m_IsWeakSkill, shows a dialog and restarts the countdown right away.
			if (!isWeakSkill) {
				SingletonMonoBehaviour<QuestMain>.Instance.Task = QuestConstants.eKindQuestTask.Pause;
				SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Stop);
				m_SkillCutInParent[5].UpdateInfo(name, desc, kind);
				m_SkillCutInParent[5].gameObject.SetActive(true);
				yield return new WaitForSeconds(1.8f);
				m_SkillCutInParent[5].gameObject.SetActive(false);
			}
			else {
				m_IsWeakSkill = true;
				SingletonMonoBehaviour<QuestMain>.Instance.m_SkillDialogManager.AddSkillDialog(enemySkillData.enemy_skill_name, enemySkillData.enemy_skill_desc);
				SingletonMonoBehaviour<TimeUpManager>.Instance.StartCountDwon();
			}
			// The enemy skill is applied after the cut-in for strong skills and immediately for
			// weak ones, and always before SkillEffect starts.
			if (!rareBossFlag) {
				QuestEnemySkill.DoEnemySkill(m_EnemyManager.BossEnemy.ActiveEnemySkill, m_EnemyManager.BossEnemy);
			}
			else {
				QuestEnemySkill.DoEnemySkill(m_EnemyManager.RareBossEnemy.ActiveEnemySkill, m_EnemyManager.RareBossEnemy);
			}
			// The skill motion follows the current battle phase rather than rareBossFlag.
			switch (SingletonMonoBehaviour<QuestMain>.Instance.BattleTask) {
				case QuestConstants.eKindQuestBattleTask.Boss:
					StartCoroutine(EnemyManagerClass.BossEnemy.PlaySkillMotion());
					break;
				case QuestConstants.eKindQuestBattleTask.RareBoss:
					StartCoroutine(EnemyManagerClass.RareBossEnemy.PlaySkillMotion());
					break;
			}
		}
		// Started as its own coroutine, so SkillCutIn ends here while the hit and cleanup run on.
		StartCoroutine(SkillEffect(kind, rareBossFlag, index));
	}

	/// <summary>
	/// Guard and princess skills are applied at once, then the hit lands 0.5 seconds before the
	/// asset time ends; for example an aseet_time of 2.0 gives the hit at 1.5 seconds and the
	/// cleanup at 2.0. Enemy skills wait for the longer of the chosen animation and the asset time
	/// instead.
	/// </summary>
	private IEnumerator SkillEffect(UnitData.eKindStanding kind, bool rareBossFlag, int index = 0) {
		if (kind == UnitData.eKindStanding.Guard) {
			SingletonMonoBehaviour<UnitManager>.Instance.ReflectionLeaderSkill(index);
		}
		else if (kind == UnitData.eKindStanding.Princess) {
			SingletonMonoBehaviour<UnitManager>.Instance.ReflectionPrincessSkill();
		}
		if (kind == UnitData.eKindStanding.Guard || kind == UnitData.eKindStanding.Princess) {
			float asset_time;
			if (kind == UnitData.eKindStanding.Guard) {
				asset_time = m_Guard.UnitData.Data.GetLeaderSkill(index).aseet_time;
			}
			else {
				asset_time = m_Princess.UnitData.PrincessSkill.aseet_time;
			}
			yield return new WaitForSeconds(asset_time - 0.5f);
			if (kind == UnitData.eKindStanding.Guard) {
				// The guard hit uses QuestLeaderSkill.PlayingSkillIndex, not the index argument,
				// to pick which leader effect to trigger.
				m_Guard.UnitData.SkillEffects[QuestLeaderSkill.PlayingSkillIndex].ReflectionDamage();
			}
			else if (kind == UnitData.eKindStanding.Princess) {
				m_Princess.UnitData.SkillEffects[0].ReflectionDamage();
			}
			yield return new WaitForSeconds(0.5f);
		}
		else {
			// Enemy skills start from a default clip name ("0" when a nubobo is present); a clip
			// named after the Skill animation wins if the model has one, otherwise the weapon
			// code's clip is used when IsWeaponUse accepts that code.
			float animTime = 1.0f;
			float assetTime = 1.0f;
			float waitTime = assetTime;
			string animNum = "6";
			if (m_NuboboManager.m_IsNubobo) {
				animNum = "0";
			}
			if (rareBossFlag) {
				if (m_EnemyManager.RareBossEnemy.ChildObj.animation[UnitData.eKindAnimation.Skill.ToString()] != null) {
					animNum = UnitData.eKindAnimation.Skill.ToString();
				}
				else if ( SingletonMonoBehaviour<UnitManager>.Instance.IsWeaponUse(m_EnemyManager.RareBossEnemy.UnitData.Data.WeaponCd) ) {
					animNum = m_EnemyManager.RareBossEnemy.UnitData.Data.WeaponCd.ToString();
				}
				animTime = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ChildObj.animation[animNum].length;
				assetTime = m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_EnemySkill.asset_time;
				waitTime = assetTime;
			}
			else {
				if (m_EnemyManager.BossEnemy.ChildObj.animation[UnitData.eKindAnimation.Skill.ToString()] != null) {
					animNum = UnitData.eKindAnimation.Skill.ToString();
				}
				else if ( SingletonMonoBehaviour<UnitManager>.Instance.IsWeaponUse(m_EnemyManager.BossEnemy.UnitData.Data.WeaponCd) ) {
					animNum = m_EnemyManager.BossEnemy.UnitData.Data.WeaponCd.ToString();
				}
				animTime = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ChildObj.animation[animNum].length;
				assetTime = m_EnemyManager.BossEnemy.ActiveEnemySkill.m_EnemySkill.asset_time;
				waitTime = assetTime;
			}
			// The wait is the longer of the two lengths; for example an animation of 2.4 seconds
			// and an asset time of 1.8 give a wait of 1.9 seconds before the hit.
			if (animTime > assetTime) {
				waitTime = animTime;
			}
			yield return new WaitForSeconds(waitTime - 0.5f);
			// ポーズや時間停止スキルで止まるまで待つ
			while (SingletonMonoBehaviour<QuestMain>.Instance.GetIsPouse() || SingletonMonoBehaviour<QuestMain>.Instance.GetIsCountDown() || m_IsLeaderOrPrincessSkill)
			{
				yield return null;
			}
			// ヒットエフェクトスキル
			if(!rareBossFlag) {
				m_EnemyManager.BossEnemy.UnitData.SkillEffects[m_EnemyManager.BossEnemy.ActiveEnemySkill.m_MyNumber].ReflectionDamage();
			}
			else {
				m_EnemyManager.RareBossEnemy.UnitData.SkillEffects[m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_MyNumber].ReflectionDamage();
			}

			yield return new WaitForSeconds(0.5f);
		}
		// Light returns, and the princess is set to walk through the guard's ChangeAnimation call
		// on the princess's child object.
		SingletonMonoBehaviour<QuestEnvironment>.Instance.FadeLight(true);
		m_Guard.ChangeAnimation(m_Guard.ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None);
		m_Guard.ChangeAnimation(m_Princess.ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None);
		if (kind == UnitData.eKindStanding.Guard) {
			// After a leader skill the use effects of every leader skill are turned off, not just
			// the one used.
			m_IsLeaderOrPrincessSkill = false;
			for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data.GetLeaderSkillsLength(); i++) {
				SingletonMonoBehaviour<UnitManager>.Instance.Guard.ActiveSkillUseEffect(false, i);
			}
		}
		else if (kind == UnitData.eKindStanding.Princess) {
			m_IsLeaderOrPrincessSkill = false;
			SingletonMonoBehaviour<UnitManager>.Instance.Princess.ActiveSkillUseEffect(false);
		}
		else if (kind == UnitData.eKindStanding.BossEnemy) {
			// m_IsWeakSkill is cleared only on the BossEnemy path.
			m_IsWeakSkill = false;
			if (!rareBossFlag) {
				// The skill's parameters are copied into a new record before ActiveEnemySkill is
				// set to null, so Update can still reverse the skill later. With a skill_base_time
				// of 10 and a speed factor of 1 the reversal happens 10 seconds after this point.
				DataEnemy.EnemySkillParams param = new DataEnemy.EnemySkillParams( m_EnemyManager.BossEnemy.ActiveEnemySkill.m_MyNumber,
															  m_EnemyManager.BossEnemy.ActiveEnemySkill.m_SkillId,
															  m_EnemyManager.BossEnemy.ActiveEnemySkill.m_EnemySkillEffect,
															  m_EnemyManager.BossEnemy.ActiveEnemySkill.m_EnemySkillCharge,
															  m_EnemyManager.BossEnemy.ActiveEnemySkill.m_EnemySkillRate,
															  m_EnemyManager.BossEnemy.ActiveEnemySkill.m_EnemySkillSpentFlag,
															  m_EnemyManager.BossEnemy.ActiveEnemySkill.m_RandomNum);
				m_RemoveBossSkill.Add(new RemoveEnemySkillData(param, true, 0.0f, m_EnemyManager.BossEnemy.ActiveEnemySkill.m_EnemySkill.skill_base_time));
				m_EnemyManager.BossEnemy.ActiveSkillUseEffect(false, m_EnemyManager.BossEnemy.ActiveEnemySkill.m_SkillId);
				m_EnemyManager.BossEnemy.ActiveEnemySkill = null;
				m_EnemyManager.BossEnemy.FlagUseSkill = false;
				m_EnemyManager.BossEnemy.EndSkillMotion();
			}
			else {
				// The rare boss gets the same copy-and-queue step into m_RemoveRareBossSkill, then
				// its active skill is cleared and its skill motion ended.
				DataEnemy.EnemySkillParams param = new DataEnemy.EnemySkillParams( m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_MyNumber,
											  m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_SkillId,
											  m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_EnemySkillEffect,
											  m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_EnemySkillCharge,
											  m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_EnemySkillRate,
											  m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_EnemySkillSpentFlag,
											  m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_RandomNum);
				m_RemoveRareBossSkill.Add(new RemoveEnemySkillData(param, true, 0.0f, m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_EnemySkill.skill_base_time));
				m_EnemyManager.RareBossEnemy.ActiveSkillUseEffect(false, m_EnemyManager.RareBossEnemy.ActiveEnemySkill.m_SkillId);
				m_EnemyManager.RareBossEnemy.ActiveEnemySkill = null;
				m_EnemyManager.RareBossEnemy.FlagUseSkill = false;
				m_EnemyManager.RareBossEnemy.EndSkillMotion();
			}
        }
        // After every skill, of any owner, each unit flagged for guts counts down once before all
        // guts flags are cleared, and every damage-cut target counts down once.
        SingletonMonoBehaviour<UnitManager>.Instance.AllUnitSkillGutsCntCountDown();
        SingletonMonoBehaviour<UnitManager>.Instance.AllUnitSkillGutsFlagSet(false);
        for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.m_damageCutTargets.Count; i++) {
            SingletonMonoBehaviour<UnitManager>.Instance.m_damageCutTargets[i].DamageCutCountDown();
        }
        // ポーズや時間停止スキルで止まっていれば終了
        while (SingletonMonoBehaviour<QuestMain>.Instance.GetIsPouse() || SingletonMonoBehaviour<QuestMain>.Instance.GetIsCountDown() || m_IsLeaderOrPrincessSkill)
        {
            yield break;
        }
        // 再生速度を戻す
        if (SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode == QuestConstants.eKindSpeed.Stop &&
            !SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUp) {
            if (SingletonMonoBehaviour<QuestMain>.Instance.SpeedModeBefore != QuestConstants.eKindSpeed.Stop) {
                SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(SingletonMonoBehaviour<QuestMain>.Instance.SpeedModeBefore);
            }
            else {
                SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Normal);
            }
        }
        else if (!SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUp) {
            SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
        }
		SingletonMonoBehaviour<QuestMain>.Instance.Task = QuestConstants.eKindQuestTask.Battle;
		// Random.Range with integer bounds excludes the upper one, so one of the first five
		// message kinds is picked; the task was set to Battle just before, which
		// UpdatePrincessTalk needs.
		UnitPrincess.eKind_PrincessMsg rand = (UnitPrincess.eKind_PrincessMsg)UnityEngine.Random.Range(0, 5);
		SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(rand);
		// ボススキルは画面がなくなってから残り時間を再開する
		if (kind == UnitData.eKindStanding.BossEnemy) {
			SingletonMonoBehaviour<QuestMain>.Instance.TutorialBossMsgIndex++;
			SingletonMonoBehaviour<QuestMain>.Instance.ActivePopupBossSkill();
		}
		//死亡アニメーション中はタイマーを開始しない
		if (((SingletonMonoBehaviour<QuestMain>.Instance.BattleTask == QuestConstants.eKindQuestBattleTask.Boss) &&
			(!(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.CheckDownOrDownAnim(false)))) ||
			((SingletonMonoBehaviour<QuestMain>.Instance.BattleTask == QuestConstants.eKindQuestBattleTask.RareBoss) &&
			(!(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.CheckDownOrDownAnim(false)))))
		{
			if (SingletonMonoBehaviour<QuestMain>.Instance.Task != QuestConstants.eKindQuestTask.Pause) {
				SingletonMonoBehaviour<TimeUpManager>.Instance.StartCountDwon();
			}
		}
	}

	/// <summary>
	/// 弾丸の機能を開始
	/// </summary>
	public void StartDanganMove() {
		// Starts the first dangan.
		StartMoveTorpedoUnits(0);
	}

	/// <summary>
	/// 敵クラスを生成
	/// </summary>
	public UnitEnemy CreateEnemy(DataEnemy data, EnemyManager.eKindWeakEnemy kind) {
		return EnemyManagerClass.CreateEnemy(data, kind);
	}

	/// <summary>
	/// マシンガンの機能を開始
	/// </summary>
	public void StartMoveTorpedoUnits(int num) {
		// An index past the end falls back to the first dangan, so Dangans must hold at least one
		// entry.
		if (m_DanganManager.Dangans.Count > num) {
			m_DanganManager.Dangans[num].MoveStart();
		}
		else {
			StartMoveTorpedoUnits(0);
		}
	}

	/// <summary>
	/// 全弾丸の機能を終了
	/// </summary>
	public void EndAllAttack() {
		// Starts at index 1, so the first dangan keeps its task while every other one returns to
		// its TaskBefore.
		for (int i = 1; i < m_DanganManager.Dangans.Count; i++) {
			m_DanganManager.Dangans[i].ChangeTask(m_DanganManager.Dangans[i].TaskBefore, false);
		}
	}

	/// <summary>
	/// Cargoを止める
	/// </summary>
	public void StopCargo() {
		// Also skips the first dangan; the rest go idle.
		for (int i = 1; i < m_DanganManager.Dangans.Count; i++) {
			m_DanganManager.Dangans[i].ChangeTask(UnitBase.e_KindTask.Idle, false);
		}
	}

	/// <summary>
	/// 弾丸を止められた弾丸の位置を戻す
	/// </summary>
	public void RepositionDangans() {
		// Unlike EndAllAttack and StopCargo, this includes the first dangan.
		foreach (UnitDangan dangan in m_DanganManager.Dangans) {
			dangan.CompelResetPosition();
		}
	}

	/// <summary>
	/// スピードに対応するアニメーションスピードに変更
	/// </summary>
	public void ChangeSpeedAnimation(QuestConstants.eKindSpeed speed) {
		// Every AnimationState of each unit gets the speed factor for the given mode. Normal
		// enemies are skipped when they have no ChildObj; boss and rare-boss units are handled
		// only while QuestMain reports them, and walls and dangans leave it to their managers.
		foreach (UnitEnemy item in m_EnemyManager.Enemys) {
			// レイド戦用修正
			if (item.ChildObj != null) {
				// アニメがある分ループさせて全て倍速させる
				foreach (AnimationState animState in item.ChildObj.animation) {
					animState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);
				}
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagBoss) {
			foreach (UnitEnemy item in m_EnemyManager.BossChildEnemys) {
				foreach (AnimationState animState in item.ChildObj.animation) {
					animState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);
				}
			}
			foreach (AnimationState animState in m_EnemyManager.BossEnemy.ChildObj.animation) {
				animState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagRareBoss) {
			foreach (AnimationState animState in m_EnemyManager.RareBossEnemy.ChildObj.animation) {
				animState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);
			}
			foreach (UnitEnemy item in m_EnemyManager.RareBossChildEnemys) {
				foreach (AnimationState animState in item.ChildObj.animation) {
					animState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);
				}
			}
		}

		m_WallManager.ChangeAnimSpeed(speed);
		m_DanganManager.ChangeAnimSpeed(speed);
		foreach (AnimationState animState in m_Princess.ChildObj.animation) {
			animState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);
		}
		foreach (AnimationState animState in m_Guard.ChildObj.animation) {
			animState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);
		}
		// The nubobo is included only when present and created.
		if (m_NuboboManager.m_IsNubobo && m_NuboboManager.m_Nubobo != null) {
			foreach (AnimationState animState in m_NuboboManager.m_Nubobo.ChildObj.animation) {
				animState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);
			}
		}
	}

	/// <summary>
	/// 管理している味方ユニットのクラスリストを返す
	/// </summary>
	public List<UnitBase> GetFriends(bool live = false) {
		// The guard and princess are added only when they are not down, whatever live says; walls
		// are filtered only when live is true. For example with live false a downed guard is left
		// out but a downed wall is kept.
		List<UnitBase> friends = new List<UnitBase>();
		if (!m_Guard.CheckDownOrDownAnim(false)) {
			if ((live && !m_Guard.CheckDownOrDownAnim(false)) || !live) {
				friends.Add(m_Guard);
			}
		}
		if (!m_Princess.CheckDownOrDownAnim(false)) {
			if ((live && !m_Princess.CheckDownOrDownAnim(false)) || !live) {
				friends.Add(m_Princess);
			}
		}
		foreach (UnitBase wall in m_WallManager.Walls) {
			if ((live && !wall.CheckDownOrDownAnim(false)) || !live) {
				friends.Add(wall);
			}
		}
		return friends;
	}

	/// <summary>
	/// 管理している敵ユニットのゲームオブジェクトのリストを返す
	/// </summary>
	public List<GameObject> GetEnemyGameObjects(bool flagOnlyNotDown = false) {
		// With flagOnlyNotDown true every normal enemy's ChildObj is returned; with false, the
		// default, only those neither down nor in their down animation.
		List<GameObject> objs = new List<GameObject>();
		if (flagOnlyNotDown) {
			for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
				objs.Add(m_EnemyManager.Enemys[i].ChildObj.gameObject);
			}
		}
		else {
			for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
				if (!m_EnemyManager.Enemys[i].CheckDownOrDownAnim(false)) {
					objs.Add(m_EnemyManager.Enemys[i].ChildObj.gameObject);
				}
			}
		}
		return objs;
	}

	/// <summary>
	/// 管理しているボス敵ユニットの子ゲームオブジェクトのリストを返す
	/// </summary>
	public List<GameObject> GetBossChildEnemyGameObjects(bool flagOnlyNotDown = false) {
		// Same rule as GetEnemyGameObjects, applied to the boss's child enemies.
		List<GameObject> objs = new List<GameObject>();
		if (flagOnlyNotDown) {
			for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
				objs.Add(m_EnemyManager.BossChildEnemys[i].ChildObj.gameObject);
			}
		}
		else {
			for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
				if (!m_EnemyManager.BossChildEnemys[i].CheckDownOrDownAnim(false)) {
					objs.Add(m_EnemyManager.BossChildEnemys[i].ChildObj.gameObject);
				}
			}
		}
		return objs;
	}

	/// <summary>
	/// 管理しているレアボス敵ユニットの子ゲームオブジェクトのリストを返す
	/// </summary>
	public List<GameObject> GetRareBossChildEnemyGameObjects(bool flagOnlyNotDown = false) {
		// Same rule again for the rare boss's child enemies.
		List<GameObject> objs = new List<GameObject>();
		if (flagOnlyNotDown) {
			for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
				objs.Add(m_EnemyManager.RareBossChildEnemys[i].ChildObj.gameObject);
			}
		}
		else {
			for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
				if (m_EnemyManager.RareBossChildEnemys[i].CheckDownOrDownAnim(false) == false) {
					objs.Add(m_EnemyManager.RareBossChildEnemys[i].ChildObj.gameObject);
				}
			}
		}
		return objs;
	}

	/// <summary>
	/// 全てのユニットのゲームオブジェクトのリストを返す
	/// </summary>
	public List<GameObject> GetAllEnemyGameObjects(bool flagOnlyLive = false, bool flagOnlyActive = false) {
		// The result lists normal enemies, boss children, rare-boss children, then the boss and
		// rare boss. The two flags combine as: neither, every unit; active only, units whose
		// GameObject is active; both, live and active; live only, live units whose GameObject is
		// inactive. The bosses are null-checked only in the neither and both cases.
		List<GameObject> objs = new List<GameObject>();
		if (!flagOnlyLive) {
			if (!flagOnlyActive) {
				for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
					objs.Add(m_EnemyManager.Enemys[i].ChildObj.gameObject);
				}
				for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
					objs.Add(m_EnemyManager.BossChildEnemys[i].ChildObj.gameObject);
				}
				for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
					objs.Add(m_EnemyManager.RareBossChildEnemys[i].ChildObj.gameObject);
				}
				if (m_EnemyManager.BossEnemy != null) {
					objs.Add(m_EnemyManager.BossEnemy.ChildObj.gameObject);
				}
				if (m_EnemyManager.RareBossEnemy != null) {
					objs.Add(m_EnemyManager.RareBossEnemy.ChildObj.gameObject);
				}
			}
			else {
				for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
					if (m_EnemyManager.Enemys[i].gameObject.activeSelf) {
						objs.Add(m_EnemyManager.Enemys[i].ChildObj.gameObject);
					}
				}
				for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
					if (m_EnemyManager.BossChildEnemys[i].gameObject.activeSelf) {
						objs.Add(m_EnemyManager.BossChildEnemys[i].ChildObj.gameObject);
					}
				}
				for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
					if (m_EnemyManager.RareBossChildEnemys[i].gameObject.activeSelf) {
						objs.Add(m_EnemyManager.RareBossChildEnemys[i].ChildObj.gameObject);
					}
				}
				// In this branch the boss and rare boss must both exist, since they are read
				// without a null check.
				if (m_EnemyManager.BossEnemy.gameObject.activeSelf) {
					objs.Add(m_EnemyManager.BossEnemy.ChildObj.gameObject);
				}
				if (m_EnemyManager.RareBossEnemy.gameObject.activeSelf) {
					objs.Add(m_EnemyManager.RareBossEnemy.ChildObj.gameObject);
				}
			}
		}
		else {
			if (flagOnlyActive) {
				for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
					if (!m_EnemyManager.Enemys[i].CheckDownOrDownAnim(false) &&
						m_EnemyManager.Enemys[i].gameObject.activeSelf) {
						objs.Add(m_EnemyManager.Enemys[i].ChildObj.gameObject);
					}
				}
				for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
					if (!m_EnemyManager.BossChildEnemys[i].CheckDownOrDownAnim(false) &&
						m_EnemyManager.BossChildEnemys[i].gameObject.activeSelf) {
						objs.Add(m_EnemyManager.BossChildEnemys[i].ChildObj.gameObject);
					}
				}
				for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
					if (!m_EnemyManager.RareBossChildEnemys[i].CheckDownOrDownAnim(false) &&
						m_EnemyManager.RareBossChildEnemys[i].gameObject.activeSelf) {
						objs.Add(m_EnemyManager.RareBossChildEnemys[i].ChildObj.gameObject);
					}
				}
				if (m_EnemyManager.BossEnemy != null) {
					if (!m_EnemyManager.BossEnemy.CheckDownOrDownAnim(false) &&
						m_EnemyManager.BossEnemy.gameObject.activeSelf) {
						objs.Add(m_EnemyManager.BossEnemy.ChildObj.gameObject);
					}
				}
				if (m_EnemyManager.RareBossEnemy != null) {
					if (!m_EnemyManager.RareBossEnemy.CheckDownOrDownAnim(false) &&
						m_EnemyManager.RareBossEnemy.gameObject.activeSelf) {
						objs.Add(m_EnemyManager.RareBossEnemy.ChildObj.gameObject);
					}
				}
			}
			else {
				for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
					if (!m_EnemyManager.Enemys[i].CheckDownOrDownAnim(false) &&
						!m_EnemyManager.Enemys[i].gameObject.activeSelf) {
						objs.Add(m_EnemyManager.Enemys[i].ChildObj.gameObject);
					}
				}
				for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
					if (!m_EnemyManager.BossChildEnemys[i].CheckDownOrDownAnim(false) &&
						!m_EnemyManager.BossChildEnemys[i].gameObject.activeSelf) {
						objs.Add(m_EnemyManager.BossChildEnemys[i].ChildObj.gameObject);
					}
				}
				for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
					if (!m_EnemyManager.RareBossChildEnemys[i].CheckDownOrDownAnim(false) &&
						!m_EnemyManager.RareBossChildEnemys[i].gameObject.activeSelf) {
						objs.Add(m_EnemyManager.RareBossChildEnemys[i].ChildObj.gameObject);
					}
				}
				// This branch also reads both bosses without a null check.
				if (!m_EnemyManager.BossEnemy.CheckDownOrDownAnim(false) &&
					!m_EnemyManager.BossEnemy.gameObject.activeSelf) {
					objs.Add(m_EnemyManager.BossEnemy.ChildObj.gameObject);
				}
				if (!m_EnemyManager.RareBossEnemy.CheckDownOrDownAnim(false) &&
					!m_EnemyManager.RareBossEnemy.gameObject.activeSelf) {
					objs.Add(m_EnemyManager.RareBossEnemy.ChildObj.gameObject);
				}
			}
		}
		return objs;
	}

	/// <summary>
	/// 管理しているwallユニットのゲームオブジェクトのリストを返す
	/// </summary>
	public List<GameObject> GetWallGameObjects(bool livesFlag = false) {
		// Delegates to the wall manager with the same lives filter.
		return m_WallManager.GetGameObjects(livesFlag);
	}

	/// <summary>
	/// 管理しているwallユニットのクラスを返す
	/// </summary>
	public List<UnitWall> GetWallClass(bool livesFlag = false) {
		return m_WallManager.GetClass(livesFlag);
	}

	/// <summary>
	/// 全てのユニットのクラスのリストを返す
	/// </summary>
	public List<UnitBase> GetAllEnemyClass(bool flagOnlyLive = false, bool flagOnlyActive = false) {
		// Returns the units themselves in the same order and with the same four flag combinations
		// as GetAllEnemyGameObjects, including where the bosses are null-checked.
		List<UnitBase> enemies = new List<UnitBase>();
		if (!flagOnlyLive) {
			if (!flagOnlyActive) {
				for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
					enemies.Add(m_EnemyManager.Enemys[i] as UnitBase);
				}
				for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
					enemies.Add(m_EnemyManager.BossChildEnemys[i] as UnitBase);
				}
				for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
					enemies.Add(m_EnemyManager.RareBossChildEnemys[i] as UnitBase);
				}
				if (!(m_EnemyManager.BossEnemy == null)) {
					enemies.Add(m_EnemyManager.BossEnemy as UnitBase);
				}
				if (!(m_EnemyManager.RareBossEnemy == null)) {
					enemies.Add(m_EnemyManager.RareBossEnemy as UnitBase);
				}
			}
			else {
				for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
					if (m_EnemyManager.Enemys[i].gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.Enemys[i]);
					}
				}
				for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
					if (m_EnemyManager.BossChildEnemys[i].gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.BossChildEnemys[i]);
					}
				}
				for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
					if (m_EnemyManager.RareBossChildEnemys[i].gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.RareBossChildEnemys[i]);
					}
				}
				if (m_EnemyManager.BossEnemy.gameObject.activeSelf) {
					enemies.Add(m_EnemyManager.BossEnemy);
				}
				if (m_EnemyManager.RareBossEnemy.gameObject.activeSelf) {
					enemies.Add(m_EnemyManager.RareBossEnemy);
				}
			}
		}
		else {
			if (flagOnlyActive) {
				for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
					if (!m_EnemyManager.Enemys[i].CheckDownOrDownAnim(false) &&
						m_EnemyManager.Enemys[i].gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.Enemys[i]);
					}
				}
				for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
					if (!m_EnemyManager.BossChildEnemys[i].CheckDownOrDownAnim(false) &&
						m_EnemyManager.BossChildEnemys[i].gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.BossChildEnemys[i]);
					}
				}
				for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
					if (!m_EnemyManager.RareBossChildEnemys[i].CheckDownOrDownAnim(false) &&
						m_EnemyManager.RareBossChildEnemys[i].gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.RareBossChildEnemys[i]);
					}
				}
				if (m_EnemyManager.BossEnemy != null) {
					if (!m_EnemyManager.BossEnemy.CheckDownOrDownAnim(false) &&
						m_EnemyManager.BossEnemy.gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.BossEnemy);
					}
				}
				if (m_EnemyManager.RareBossEnemy != null) {
					if (!m_EnemyManager.RareBossEnemy.CheckDownOrDownAnim(false) &&
						m_EnemyManager.RareBossEnemy.gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.RareBossEnemy);
					}
				}
			}
			else {
				for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
					if (!m_EnemyManager.Enemys[i].CheckDownOrDownAnim(false) &&
						!m_EnemyManager.Enemys[i].gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.Enemys[i]);
					}
				}
				for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
					if (!m_EnemyManager.BossChildEnemys[i].CheckDownOrDownAnim(false) &&
						!m_EnemyManager.BossChildEnemys[i].gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.BossChildEnemys[i]);
					}
				}
				for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
					if (!m_EnemyManager.RareBossChildEnemys[i].CheckDownOrDownAnim(false) &&
						!m_EnemyManager.RareBossChildEnemys[i].gameObject.activeSelf) {
						enemies.Add(m_EnemyManager.RareBossChildEnemys[i]);
					}
				}
				if (!m_EnemyManager.BossEnemy.CheckDownOrDownAnim(false) &&
					!m_EnemyManager.BossEnemy.gameObject.activeSelf) {
					enemies.Add(m_EnemyManager.BossEnemy);
				}
				if (!m_EnemyManager.RareBossEnemy.CheckDownOrDownAnim(false) &&
					!m_EnemyManager.RareBossEnemy.gameObject.activeSelf) {
					enemies.Add(m_EnemyManager.RareBossEnemy);
				}
			}
		}
		return enemies;
	}

	/// <summary>
	/// 管理している敵ユニットのクラスのリストを返す
	/// </summary>
	public List<UnitEnemy> GetEnemyClass(bool livesFlag = false) {
		// Returns a new list holding the same unit objects, so callers can change the list without
		// touching the manager's. With livesFlag set, units that are down or in their down
		// animation are left out.
		List<UnitEnemy> enemies = new List<UnitEnemy>();
		if (!livesFlag) {
			for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
				enemies.Add(m_EnemyManager.Enemys[i]);
			}
			return enemies;
		}
		else {
			for (int i = 0; i < m_EnemyManager.Enemys.Count; i++) {
				if (!m_EnemyManager.Enemys[i].CheckDownOrDownAnim(false)) {
					enemies.Add(m_EnemyManager.Enemys[i]);
				}
			}
			return enemies;
		}
	}

	/// <summary>
	/// 管理している敵ユニットのデータのリストを返す
	/// </summary>
	public List<DataEnemy> GetEnemyDataClass(bool livesFlag = false) {
		// Filters on the data's FlagDown rather than on the unit's task, so it works from data
		// alone.
		List<DataEnemy> enemies = new List<DataEnemy>();
		if (livesFlag) {
			for (int i = 0; i < m_EnemyManager.EnemyDataList.Count; i++) {
				if (!m_EnemyManager.EnemyDataList[i].FlagDown) {
					enemies.Add(m_EnemyManager.EnemyDataList[i]);
				}
			}
			return enemies;
		}
		else {
			for (int i = 0; i < m_EnemyManager.EnemyDataList.Count; i++) {
				enemies.Add(m_EnemyManager.EnemyDataList[i]);
			}
			return enemies;
		}
	}

	/// <summary>
	/// 管理しているボス敵ユニットの子クラスのリストを返す
	/// </summary>
	public List<UnitEnemy> GetEnemyBossChildClass(bool livesFlag = false) {
		// Boss children follow the same rule as GetEnemyClass.
		List<UnitEnemy> enemies = new List<UnitEnemy>();
		if (livesFlag) {
			for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
				if (!m_EnemyManager.BossChildEnemys[i].CheckDownOrDownAnim(false)) {
					enemies.Add(m_EnemyManager.BossChildEnemys[i]);
				}
			}
			return enemies;
		}
		else {
			for (int i = 0; i < m_EnemyManager.BossChildEnemys.Count; i++) {
				enemies.Add(m_EnemyManager.BossChildEnemys[i]);
			}
			return enemies;
		}
	}

	/// <summary>
	/// 管理しているボス敵ユニットの子データのリストを返す
	/// </summary>
	public List<DataEnemy> GetEnemyBossChildDataClass(bool livesFlag = false) {
		// Boss child data are filtered by FlagDown, like GetEnemyDataClass.
		List<DataEnemy> enemies = new List<DataEnemy>();
		if (livesFlag) {
			for (int i = 0; i < m_EnemyManager.BossChildEnemyDataList.Count; i++) {
				if (!m_EnemyManager.BossChildEnemyDataList[i].FlagDown) {
					enemies.Add(m_EnemyManager.BossChildEnemyDataList[i]);
				}
			}
			return enemies;
		}
		else {
			for (int i = 0; i < m_EnemyManager.BossChildEnemyDataList.Count; i++) {
				enemies.Add(m_EnemyManager.BossChildEnemyDataList[i]);
			}
			return enemies;
		}
	}

	/// <summary>
	/// 管理しているレアボス敵ユニットの子クラスのリストを返す
	/// </summary>
	public List<UnitEnemy> GetEnemyRareBossChildClass(bool livesFlag = false) {
		List<UnitEnemy> enemies = new List<UnitEnemy>();
		if (livesFlag) {
			for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
				if (!m_EnemyManager.RareBossChildEnemys[i].CheckDownOrDownAnim(false)) {
					enemies.Add(m_EnemyManager.RareBossChildEnemys[i]);
				}
			}
			return enemies;
		}
		else {
			for (int i = 0; i < m_EnemyManager.RareBossChildEnemys.Count; i++) {
				enemies.Add(m_EnemyManager.RareBossChildEnemys[i]);
			}
			return enemies;
		}
	}

	/// <summary>
	/// 管理しているレアボス敵ユニットの子データのリストを返す
	/// </summary>
	public List<DataEnemy> GetEnemyRareBossChildDataClass(bool livesFlag = false) {
		List<DataEnemy> enemies = new List<DataEnemy>();
		if (livesFlag) {
			for (int i = 0; i < m_EnemyManager.RareBossChildEnemyDataList.Count; i++) {
				if (!m_EnemyManager.RareBossChildEnemyDataList[i].FlagDown) {
					enemies.Add(m_EnemyManager.RareBossChildEnemyDataList[i]);
				}
			}
			return enemies;
		}
		else {
			for (int i = 0; i < m_EnemyManager.RareBossChildEnemyDataList.Count; i++) {
				enemies.Add(m_EnemyManager.RareBossChildEnemyDataList[i]);
			}
			return enemies;
		}
	}

	/// <summary>
	/// 管理している弾丸のクラスを返す
	/// </summary>
	public List<UnitDangan> GetDanganClass(bool livesFlag = false) {
		return m_DanganManager.GetDanganClass(livesFlag);
	}

	public void DisableSpectrums() {
		foreach (UnitDangan item in m_DanganManager.Dangans) {
			item.DisableSpectrums();
		}
	}

	/// <summary>
	/// 全キャラのステータスをリセットする
	/// </summary>
	public void ResestStatus() {
		// Clears ailments on walls, guard and princess and refreshes any gauge with the empty
		// list; enemies keep theirs.
		foreach (UnitBase item in m_WallManager.Walls) {
			item.MyStatusAilment.Clear();
			if (item.Gauge != null) {
				item.Gauge.UpdateStatus(item.MyStatusAilment);
				item.Gauge.ResetStatus();
			}
		}
		m_Guard.MyStatusAilment.Clear();
		if (m_Guard.Gauge != null) {
			m_Guard.Gauge.UpdateStatus(m_Guard.MyStatusAilment);
			m_Guard.Gauge.ResetStatus();
		}
		m_Princess.MyStatusAilment.Clear();
		if (m_Princess.Gauge != null) {
			m_Princess.Gauge.UpdateStatus(m_Princess.MyStatusAilment);
			m_Princess.Gauge.ResetStatus();
		}
	}

	public void ChangePosEndEffect() {
		// One fixed x position per wall, so Walls may hold at most five entries; every wall, the
		// guard and the princess are placed at y -6 and set to their Appeal task, animation and
		// face.
		float[] pos = new float[] {0.6f, -1.5f, 1.35f, -2.2f, 2.1f};
		for (int i = 0; i < m_WallManager.Walls.Count; i++) {
			m_WallManager.Walls[i].gameObject.SetActive(true);
			QuestUtil.ResetLookDir(m_WallManager.Walls[i].ChildObj.transform.parent, m_WallManager.Walls[i].MyStanding);
			m_WallManager.Walls[i].transform.position = new Vector3(pos[i], -6.0f, 0.0f);
			m_WallManager.Walls[i].ChangeTask(UnitBase.e_KindTask.Appeal, true);
			m_WallManager.Walls[i].ChangeAnimation(m_WallManager.Walls[i].ChildObj, UnitData.eKindAnimation.Appeal, 0, UnitData.eKindAnimation.None);
			m_WallManager.Walls[i].ChangeFace(m_WallManager.Walls[i].ChildObj, UnitData.eKindAnimation.Appeal);
		}
		m_Guard.gameObject.SetActive(true);
		QuestUtil.ResetLookDir(m_Guard.ChildObj.transform.parent, m_Guard.MyStanding);
		m_Guard.transform.position = new Vector3(-0.8f, -6.0f, 0.0f);
		m_Guard.ChangeTask(UnitBase.e_KindTask.Appeal, true);
		m_Guard.ChangeAnimation(m_Guard.ChildObj, UnitData.eKindAnimation.Appeal, 0, UnitData.eKindAnimation.None);
		m_Guard.ChangeFace(m_Guard.ChildObj, UnitData.eKindAnimation.Appeal);
		m_Princess.gameObject.SetActive(true);
		QuestUtil.ResetLookDir(m_Princess.ChildObj.transform.parent, m_Princess.MyStanding);
		m_Princess.transform.position = new Vector3(-0.1f, -6.0f, 0.0f);
		// Only the princess's child model is also rotated, on top of the direction reset.
		m_Princess.ChildObj.transform.eulerAngles = new Vector3(-90, 0, 0);
		m_Princess.ChangeTask(UnitBase.e_KindTask.Appeal, true);
		m_Princess.ChangeAnimation(m_Princess.ChildObj, UnitData.eKindAnimation.Appeal, 0, UnitData.eKindAnimation.None);
		m_Princess.ChangeFace(m_Princess.ChildObj, UnitData.eKindAnimation.Appeal);
	}

	public void ChangeTaskLoseEffect() {
		// Dangans whose MyNumber is above 0 play the lose state and have their child model placed
		// and turned; the first one goes idle.
		foreach (UnitDangan dangan in m_DanganManager.Dangans) {
			if (dangan.MyNumber > 0) {
				dangan.Lose();
				dangan.ChildObj.transform.localEulerAngles = new Vector3(270, 0, 0);
				dangan.ChildObj.transform.localPosition = new Vector3(0.0f, 0.3f, -0.2f);
			}
			else {
				dangan.ChangeTask(UnitBase.e_KindTask.Idle, false);
			}
		}
		m_Princess.Lose();
		// At most two enemies that are not down stay visible, placed at the two fixed positions in
		// list order; every other enemy is hidden. For example with A down and B, C, D alive, B
		// and C are shown and A and D hidden.
		int enemyCount = 0;
		float[] posX = new float[] {-0.25f, 0.5f};
		float[] posY = new float[] {-11, -15};
		foreach (UnitEnemy enemy in m_EnemyManager.Enemys) {
			if (!enemy.CheckDownOrDownAnim(false)) {
				if (enemyCount < 2) {
					enemy.gameObject.SetActive(true);
					enemy.ChangeTask(UnitBase.e_KindTask.Lose);
					enemy.transform.localPosition = new Vector3(posX[enemyCount], posY[enemyCount], 0);
					enemyCount++;
				}
				else {
					enemy.gameObject.SetActive(false);
				}
			}
			else {
				enemy.gameObject.SetActive(false);
			}
		}
		// The guard and walls are hidden so only the princess, dangans and up to two enemies
		// remain.
		m_Guard.gameObject.SetActive(false);
		foreach (UnitWall wall in m_WallManager.Walls) {
			wall.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ボス敵の画面出現時の処理
	/// </summary>
	public void AppearBossEnemy(bool flagRare) {
		// In big-boss and raid-boss quests the boss appears at once at its final position and
		// EndBossAppear runs directly. Otherwise the boss starts at z -10 and slides over 0.5
		// seconds to its start position, using the nubobo variant when a nubobo is present. The
		// rare boss always slides to (0, 3, 0).
		if (!flagRare) {
			if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest ||
				SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle ) {
				m_EnemyManager.BossEnemy.transform.position = new Vector3(0.0f, 3.0f, 0.0f);
				m_EnemyManager.BossEnemy.gameObject.SetActive(true);
				// The collider on the child named "model" gets its center y set to -5, when both
				// exist.
				Transform transQuestObj = m_EnemyManager.BossEnemy.transform.Find("model");
				if (transQuestObj != null) {
					BoxCollider col = transQuestObj.GetComponent<BoxCollider>();
					if (col != null) {
						col.center = new Vector3(col.center.x, -5.0f, col.center.z);
					}
				}
				EndBossAppear(flagRare);
			}
			else {
				m_EnemyManager.BossEnemy.transform.position = new Vector3(0.0f, 3.0f, -10.0f);
				m_EnemyManager.BossEnemy.gameObject.SetActive(true);
				Vector3 endPos = m_EnemyManager.m_InitPosBossEnemy;
				if (m_NuboboManager.m_IsNubobo) {
					endPos = m_EnemyManager.m_InitPosBossEnemyNubobo;
					Transform transQuestObj = m_EnemyManager.BossEnemy.transform.Find("model");
					if (transQuestObj != null) {
						BoxCollider col = transQuestObj.GetComponent<BoxCollider>();
						if (col != null) {
							col.center = new Vector3(col.center.x, -5.0f, col.center.z);
						}
					}
					// ヌボボボスセッティング
					m_NuboboManager.AppearBossEnemy();
				}
				// iTween calls EndBossAppear by name on this GameObject when the move ends,
				// passing flagRare, so renaming that method stops the gauge from ever appearing.
				iTween.MoveTo(
					m_EnemyManager.BossEnemy.gameObject,
					iTween.Hash(
						"x", endPos.x,
						"y", endPos.y,
						"z", endPos.z,
						"delay", 0,
						"time", 0.5f,
						"oncompletetarget", this.gameObject,
						"oncomplete", "EndBossAppear",
						"oncompleteparams", flagRare));
			}
		}
		else {
			m_EnemyManager.RareBossEnemy.transform.position = new Vector3(0.0f, 3.0f, -10.0f);
			m_EnemyManager.RareBossEnemy.gameObject.SetActive(true);
			iTween.MoveTo(m_EnemyManager.RareBossEnemy.gameObject, iTween.Hash(
				"x", 0.0f,
				"y", 3.0f,
				"z", 0.0f,
				"delay", 0,
				"time", 0.5f,
				"oncompletetarget", this.gameObject,
				"oncomplete", "EndBossAppear",
				"oncompleteparams", flagRare));
		}
	}

	/// <summary>
	/// Shows the gauge of the boss that just arrived, then tells QuestMain the appearance has
	/// ended.
	/// </summary>
	private void EndBossAppear(bool flagRare) {
		if (!flagRare) {
			m_EnemyManager.BossEnemy.Gauge.gameObject.SetActive(true);
		}
		else {
			m_EnemyManager.RareBossEnemy.Gauge.gameObject.SetActive(true);
		}
		SingletonMonoBehaviour<QuestMain>.Instance.EndBossAppear(flagRare);
	}

	/// <summary>
	/// お姫様のしゃべるセリフ変更
	/// </summary>
	public void UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg msg) {
		// Talk changes only while the quest task is Battle, so messages requested during a pause
		// or cut-in are dropped.
		if (SingletonMonoBehaviour<QuestMain>.Instance.Task == QuestConstants.eKindQuestTask.Battle &&
			m_Princess != null) {
			StartCoroutine(m_Princess.ChangeText(msg));
		}
	}

	/// <summary>
	/// 敵が予告エリアに入った時に管理クラスが呼び出す
	/// </summary>
	public void EnemyOnDangerArea(UnitBase unit) {
		// Reacts only while the guard is neither down nor in its down animation and the unit is an
		// enemy. The unit always joins HitAreaTargets but joins AttackTargets only below
		// AtkCountMax; for example with AtkCountMax 2 and two targets held, a third enemy is only
		// tracked in HitAreaTargets.
		if (m_Guard.Task != UnitBase.e_KindTask.DownAnim &&
			m_Guard.Task != UnitBase.e_KindTask.Down &&
			CheckStandingEnemy(unit) &&
			IsEnemy(m_Guard, unit)
			) {
			UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.Danger);
			// UnitGuardもUnitWallもHitAreaTargetsは同じ
			m_Guard.HitAreaTargets.Add(unit);
			if (m_Guard.AttackTargets.Count < m_Guard.AtkCountMax) {
				m_Guard.AttackTargets.Add(unit);
				m_Guard.LotteryAttackTarget();
			}
		}
	}

	/// <summary>
	/// 敵が予告エリアから出た時に管理クラスが呼び出す
	/// </summary>
	public void EnemyOutDangerArea(UnitBase unit) {
		// Entries are matched by MyNumber and walked from the end, so RemoveAt does not skip the
		// next one; every match is removed, and each removal from AttackTargets triggers a new
		// target draw.
		if (!m_Guard.CheckDownOrDownAnim(false) &&
			m_Guard.gameObject.activeSelf) {
			for (int i = m_Guard.HitAreaTargets.Count - 1; i >= 0; i--) {
				if (m_Guard.HitAreaTargets[i].MyNumber == unit.MyNumber) {
					m_Guard.HitAreaTargets.RemoveAt(i);
				}
			}
			for (int i = m_Guard.AttackTargets.Count - 1; i >= 0; i--) {
				if (m_Guard.AttackTargets[i].MyNumber == unit.MyNumber) {
					m_Guard.AttackTargets.RemoveAt(i);
					m_Guard.LotteryAttackTarget();
				}
			}
		}

	}

	/// <summary>
	/// 状態をマイチームに設定する。
	/// </summary>
	/// <param name="kind">状態</param>
	/// <param name="leftTime">残り時間</param>
	/// <param name="effect">効果量</param>
	public void ChangeStatusMyTeam(eKindStatusMyTeam kind, float leftTime, float effect, bool endFlag = false) {
		// ChargeAdd passes endFlag to the dangan manager on either branch and ignores leftTime and
		// effect. SpeedDown stores effect and time only on its first application; while it is
		// active, later ones just add their time. For example 5 seconds left plus a new 3 gives 8,
		// with the first effect kept. Ending it zeroes all three values.
		switch (kind) {
		case eKindStatusMyTeam.ChargeAdd:
			if (!endFlag) {
				m_DanganManager.ReflectionChargeSkill(endFlag);
			}
			else {
				m_DanganManager.ReflectionChargeSkill(endFlag);
			}
			break;
		case eKindStatusMyTeam.SpeedDown:
			if (!endFlag) {
				if (!m_DanganManager.FlagSpeedDownHorse) {
					m_DanganManager.FlagSpeedDownHorse = true;
					m_DanganManager.SpeedDownParam = effect;
					m_DanganManager.SpeedDownTime = leftTime;
					m_DanganManager.ReflectionSpeedSkill(endFlag);
				}
				else {
					m_DanganManager.SpeedDownTime = m_DanganManager.SpeedDownTime + leftTime;
				}
			}
			else {
				m_DanganManager.FlagSpeedDownHorse = false;
				m_DanganManager.SpeedDownParam = 0.0f;
				m_DanganManager.SpeedDownTime = 0.0f;
				m_DanganManager.ReflectionSpeedSkill(endFlag);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// モデルファイルの名前リストを返す
	/// </summary>
	public List<string> GetModelFileNames() {
		// Collects each model name once, each followed by its head model if it has one. Walls,
		// dangans and the guard look the head up in MasterUnit, enemies in MasterEnemy, and the
		// boss and rare boss are included only while QuestMain reports them.
		List<string> list = new List<string>();
		// 壁
		foreach (DataWall data in m_WallManager.WallDataList) {
			if (!list.Contains(data.Data.ModelName)) {
				list.Add(data.Data.ModelName);
			}
			string headModelFileName = GetHeadUnitModelFileName(data.Data.UnitId);
			if (headModelFileName != null && !list.Contains(headModelFileName)) {
				list.Add(headModelFileName);
			}
		}
		// 弾丸
		foreach (DataDangan data in m_DanganManager.DanganDataList) {
			if (!list.Contains(data.Data.ModelName)) {
				list.Add(data.Data.ModelName);
			}
			string headModelFileName = GetHeadUnitModelFileName(data.Data.UnitId);
			if (headModelFileName != null && !list.Contains(headModelFileName)) {
				list.Add(headModelFileName);
			}
		}
		// 雑魚敵
		foreach (DataEnemy data in m_EnemyManager.EnemyDataList) {
			if (!list.Contains(data.Data.ModelName)) {
				list.Add(data.Data.ModelName);
			}
			string headModelFileName = GetHeadModelFileName(data.Data.UnitId);
			if (headModelFileName != null && !list.Contains(headModelFileName)) {
				list.Add(headModelFileName);
			}
		}
		// ボス敵
		foreach (DataEnemy data in m_EnemyManager.BossChildEnemyDataList) {
			if (!list.Contains(data.Data.ModelName)) {
				list.Add(data.Data.ModelName);
			}
			string headModelFileName = GetHeadModelFileName(data.Data.UnitId);
			if (headModelFileName != null && !list.Contains(headModelFileName)) {
				list.Add(headModelFileName);
			}
		}
		// レアボス敵
		foreach (DataEnemy data in m_EnemyManager.RareBossChildEnemyDataList) {
			if (!list.Contains(data.Data.ModelName)) {
				list.Add(data.Data.ModelName);
			}
			string headModelFileName = GetHeadModelFileName(data.Data.UnitId);
			if (headModelFileName != null && !list.Contains(headModelFileName)) {
				list.Add(headModelFileName);
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagBoss) {
			if (!list.Contains(m_EnemyManager.BossEnemyData.Data.ModelName)) {
				list.Add(m_EnemyManager.BossEnemyData.Data.ModelName);
			}
			string headModelFileName = GetHeadModelFileName(m_EnemyManager.BossEnemyData.Data.UnitId);
			if (headModelFileName != null && !list.Contains(headModelFileName)) {
				list.Add(headModelFileName);
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagRareBoss) {
			if (!list.Contains(m_EnemyManager.RareBossEnemyData.Data.ModelName)) {
				list.Add(m_EnemyManager.RareBossEnemyData.Data.ModelName);
			}
			string headModelFileName = GetHeadModelFileName(m_EnemyManager.RareBossEnemyData.Data.UnitId);
			if (headModelFileName != null && !list.Contains(headModelFileName)) {
				list.Add(headModelFileName);
			}
		}
		// ガードリーダー
		if (!list.Contains(m_GuardData.Data.ModelName)) {
			list.Add(m_GuardData.Data.ModelName);
			string headModelFileName = GetHeadUnitModelFileName(m_GuardData.Data.UnitId);
			if (headModelFileName != null && !list.Contains(headModelFileName)) {
				list.Add(headModelFileName);
			}
		}
		// プリンセス
		if (!list.Contains(m_PrincessData.Data.ModelName)) {
			list.Add(m_PrincessData.Data.ModelName);
		}
		// ヌボボ
		if (m_NuboboManager.m_IsNubobo && m_NuboboManager.m_NuboboData != null) {
			if (!list.Contains(m_NuboboManager.m_NuboboData.Data.ModelName)) {
				list.Add(m_NuboboManager.m_NuboboData.Data.ModelName);
			}
		}
		return list;
	}

	/// <summary>
	/// A head_id of 0 means there is no head, and a head id missing from the master also yields
	/// null; the unit id itself must exist in MasterUnit, since its lookup result is read without a
	/// check.
	/// </summary>
	private string GetHeadUnitModelFileName(int unitMasterId) {
		MasterUnit.MasterUnitData mud = MasterUnit.Get(unitMasterId.ToString());
		if (mud.head_id != 0) {
			MasterUnit.MasterUnitData mud2 = MasterUnit.Get(mud.head_id.ToString());
			if (mud2 != null) {
				return mud2.unit_model_id;
			}
		}
		return null;
	}
	/// <summary>
	/// Same rule against MasterEnemy; the enemy id must exist there.
	/// </summary>
	private string GetHeadModelFileName(int enemyMasterId) {
		MasterEnemy.MasterEnemyData med = MasterEnemy.Get(enemyMasterId.ToString());
		if (med.head_id != 0) {
			MasterEnemy.MasterEnemyData med2 = MasterEnemy.Get(med.head_id.ToString());
			if (med2 != null) {
				return med2.enemy_model_name;
			}
		}
		return null;
	}

	/// <summary>
	/// 状態ごとのモデルファイルの名前リストを返す
	/// </summary>
	/// <param name="kind">状態</param>
	public List<string> GetSetKindModelFileNames(UnitData.eKindStanding kind) {
		// The kind-specific subset of GetModelFileNames; only OtherUnit adds head models, and only
		// for the first occurrence of each model name.
		List<string> list = new List<string>();
		switch (kind) {
			case UnitData.eKindStanding.Wall:
				// 壁
				foreach (DataWall data in m_WallManager.WallDataList) {
					if (!list.Contains(data.Data.ModelName)) {
						list.Add(data.Data.ModelName);
					}
				}
				break;
			case UnitData.eKindStanding.Guard:
				// ガードリーダー
				if (!list.Contains(m_GuardData.Data.ModelName)) {
					list.Add(m_GuardData.Data.ModelName);
				}
				break;
			case UnitData.eKindStanding.Princess:
				// プリンセス
				if (!list.Contains(m_PrincessData.Data.ModelName)) {
					list.Add(m_PrincessData.Data.ModelName);
				}
				break;
			case UnitData.eKindStanding.OtherUnit:
				// unit
				foreach (UnitData data in m_OtherUnitManager.DataList) {
					if (!list.Contains(data.Data.ModelName)) {
						list.Add(data.Data.ModelName);
						string headModelFileName = GetHeadUnitModelFileName(data.Data.UnitId);
						if (headModelFileName != null && !list.Contains(headModelFileName)) {
							list.Add(headModelFileName);
						}
					}
				}
				break;
			default:
				break;
		}
		return list;
	}

	/// <summary>
	/// スキルエフェクトのファイルの名前リストを返す
	/// </summary>
	public List<string> GetSkillResourceName() {
		// Each effect name also brings a sound name built from "unit_" plus everything before its
		// last underscore, and names ending in "02" or "03" also need a "hit_" name with the same
		// stem; for example "sk_fire_02" adds "unit_sk_fire" and "hit_sk_fire". Every effect name
		// must contain an underscore, or Substring gets a negative length and throws.
		List<string> list = new List<string>();
		UserUnitListData guardData = m_GuardData.Data;
		for (int counter = 0; counter < guardData.GetLeaderSkillsLength(); counter++) {
			string effectName = guardData.GetLeaderSkill(counter).aseet_name;
			if (!list.Contains(effectName)) {
				list.Add(effectName);
			}
			// 音のリソース形式変更の為。
			string soundName = "unit_" + effectName.Substring(0, effectName.LastIndexOf("_"));
			if (!list.Contains(soundName)) {
				list.Add(soundName);
			}
			if (effectName.EndsWith("02") || effectName.EndsWith("03")) {
				string hitEffectName = "hit_" + effectName.Substring(0, effectName.LastIndexOf("_"));
				if (!list.Contains(hitEffectName)) {
					list.Add(hitEffectName);
				}
			}
		}
		if( m_PrincessData.PrincessSkill != null )
		{
			string effectName = m_PrincessData.PrincessSkill.aseet_name;
			if (!list.Contains(effectName)) {
				list.Add(effectName);
			}
			// 音のリソース形式変更の為。
			string soundName = "unit_" + effectName.Substring(0, effectName.LastIndexOf("_"));
			if (!list.Contains(soundName)) {
				list.Add(soundName);
			}
			if (effectName.EndsWith("02") || effectName.EndsWith("03")) {
				string hitEffectName = "hit_" + effectName.Substring(0, effectName.LastIndexOf("_"));
				if (!list.Contains(hitEffectName)) {
					list.Add(hitEffectName);
				}
			}
		}
		// Boss skills add their effect, the shared "boss_skill_eff" warning effect once, hit
		// effects by the same suffix rule, and cancel effects when enemy_cancel_cd is nonzero,
		// skipping empty names.
		if (m_EnemyManager.BossEnemyData != null) {
			for (int counter = 0; counter < m_EnemyManager.BossEnemyData.EnemySkillList.Count; counter++) {
				string effectName = m_EnemyManager.BossEnemyData.EnemySkillList[counter].m_EnemySkill.asset_name;
				if (!list.Contains(effectName)) {
					list.Add(effectName);
				}
				// 警告エフェクトの為に。２重チェック防止の為一度標準化をしています。
				string warningName = "boss_skill_eff";
				if (!list.Contains(warningName)) {
					list.Add(warningName);
				}
				if (effectName.EndsWith("02") || effectName.EndsWith("03")) {
					string hitEffectName = "hit_" + effectName.Substring(0, effectName.LastIndexOf("_"));
					if (!list.Contains(hitEffectName)) {
						list.Add(hitEffectName);
					}
				}
				if (m_EnemyManager.BossEnemyData.EnemySkillList[counter].m_EnemySkill.enemy_cancel_cd != 0) {
					string cancelSkillName = m_EnemyManager.BossEnemyData.EnemySkillList[counter].m_EnemySkill.enemy_cancel_skill_effect;
					if (cancelSkillName != null && cancelSkillName != string.Empty) {
						if (!list.Contains(cancelSkillName)) {
							list.Add(cancelSkillName);
						}
					}
					string cancelSucSkillName = m_EnemyManager.BossEnemyData.EnemySkillList[counter].m_EnemySkill.enemy_cance_success_effect;
					if (cancelSucSkillName != null && cancelSucSkillName != string.Empty) {
						if (!list.Contains(cancelSucSkillName)) {
							list.Add(cancelSucSkillName);
						}
					}
				}
				// A start effect is listed only if its bundle file exists under the quest effect
				// path, so a missing file is left out rather than requested.
				string skilStartName = m_EnemyManager.BossEnemyData.EnemySkillList[counter].m_EnemySkill.start_asset_name;
				if (skilStartName != null && skilStartName != string.Empty) {
					string path = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.QuestEffect);
					if(FileManager.IsDirctoryExists(path) && FileManager.IsFileExists(path + skilStartName + ".unity3d")){
						if (!list.Contains(skilStartName)) {
							list.Add(skilStartName);
						}
					}
				}
	
	
			}
		}
		// The rare boss uses the same rules; its cancel effect names are added without the
		// empty-name check used above.
		if (m_EnemyManager.RareBossEnemyData != null) {
			for (int counter = 0; counter < m_EnemyManager.RareBossEnemyData.EnemySkillList.Count; counter++) {
				string effectName = m_EnemyManager.RareBossEnemyData.EnemySkillList[counter].m_EnemySkill.asset_name;
				if (!list.Contains(effectName)) {
					list.Add(effectName);
				}
				// 警告エフェクトの為に。２重チェック防止の為一度標準化をしています。
				string warningName = "boss_skill_eff";
				if (!list.Contains(warningName)) {
					list.Add(warningName);
				}
				if (effectName.EndsWith("02") || effectName.EndsWith("03")) {
					string hitEffectName = "hit_" + effectName.Substring(0, effectName.LastIndexOf("_"));
					if (!list.Contains(hitEffectName)) {
						list.Add(hitEffectName);
					}
				}
				if( m_EnemyManager.RareBossEnemyData.EnemySkillList[counter].m_EnemySkill.enemy_cancel_cd != 0 )
				{
					string cancelSkillName = m_EnemyManager.RareBossEnemyData.EnemySkillList[counter].m_EnemySkill.enemy_cancel_skill_effect;
					if (!list.Contains(cancelSkillName)) {
						list.Add(cancelSkillName);
					}
					string cancelSucSkillName = m_EnemyManager.RareBossEnemyData.EnemySkillList[counter].m_EnemySkill.enemy_cance_success_effect;
					if (!list.Contains(cancelSucSkillName)) {
						list.Add(cancelSucSkillName);
					}
				}
				string skilStartName = m_EnemyManager.RareBossEnemyData.EnemySkillList[counter].m_EnemySkill.start_asset_name;
				if (skilStartName != null && skilStartName != string.Empty) {
					string path = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.QuestEffect);
					if (FileManager.IsDirctoryExists(path) && FileManager.IsFileExists(path + skilStartName + ".unity3d")) {
						if (!list.Contains(skilStartName)) {
							list.Add(skilStartName);
						}
					}
				}

			}
		}

		// Normal enemies contribute only their hide effect, skipping empty and null names.
		for (int counter = 0; counter < m_EnemyManager.EnemyDataList.Count; counter++) {
			string skillEffectName = m_EnemyManager.EnemyDataList[counter].Hide_obj_effect;
			if (skillEffectName == string.Empty || skillEffectName == null) {
				continue;
			}
			if (!list.Contains(skillEffectName)) {
				list.Add(skillEffectName);
			}
		}
		return list;
	}

	/// <summary>
	/// 弾丸の画像の名前リストを返す
	/// </summary>
	public List<string> GetCargoBodyTexFileNames() {
		// Body texture names are the dangan Type values as text.
		List<string> list = new List<string>();
		foreach (DataDangan data in m_DanganManager.DanganDataList) {
			if (!list.Contains(data.Type.ToString())) {
				list.Add(data.Type.ToString());
			}
		}
		return list;
	}

	/// <summary>
	/// 弾丸のアイコンの画像の名前リストを返す
	/// </summary>
	public List<string> GetCargoIconTexFileNames() {
		// Icon texture names are the BulletCd values as text.
		List<string> list = new List<string>();
		foreach (DataDangan data in m_DanganManager.DanganDataList) {
			if (!list.Contains(data.Data.BulletCd.ToString())) {
				list.Add(data.Data.BulletCd.ToString());
			}
		}
		return list;
	}

	/// <summary>
	/// キャラクターのモデルの画像の名前リストを返す
	/// </summary>
	public List<string> GetModelTexFileNames() {
		// Texture names are unit ids as text for every unit, except the nubobo, which uses its
		// TexName.
		List<string> list = new List<string>();
		// 壁
		foreach (DataWall data in m_WallManager.WallDataList) {
			if (!list.Contains(data.Data.UnitId.ToString())) {
				list.Add(data.Data.UnitId.ToString());
			}
		}
		// 弾丸
		foreach (DataDangan data in m_DanganManager.DanganDataList) {
			if (!list.Contains(data.Data.UnitId.ToString())) {
				list.Add(data.Data.UnitId.ToString());
			}
		}
		// 雑魚敵
		foreach (DataEnemy data in m_EnemyManager.EnemyDataList) {
			if (!list.Contains(data.Data.UnitId.ToString())) {
				list.Add(data.Data.UnitId.ToString());
			}
		}
		// ボス敵
		foreach (DataEnemy data in m_EnemyManager.BossChildEnemyDataList) {
			if (!list.Contains(data.Data.UnitId.ToString())) {
				list.Add(data.Data.UnitId.ToString());
			}
		}
		// レアボス敵
		foreach (DataEnemy data in m_EnemyManager.RareBossChildEnemyDataList) {
			if (!list.Contains(data.Data.UnitId.ToString())) {
				list.Add(data.Data.UnitId.ToString());
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagBoss) {
			if (!list.Contains(m_EnemyManager.BossEnemyData.Data.UnitId.ToString())) {
				list.Add(m_EnemyManager.BossEnemyData.Data.UnitId.ToString());
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagRareBoss) {
			if (!list.Contains(m_EnemyManager.RareBossEnemyData.Data.UnitId.ToString())) {
				list.Add(m_EnemyManager.RareBossEnemyData.Data.UnitId.ToString());
			}
		}
		// ガードリーダー
		if (!list.Contains(m_GuardData.Data.UnitId.ToString())) {
			list.Add(m_GuardData.Data.UnitId.ToString());
		}
		// プリンセス
		if (!list.Contains(m_PrincessData.Data.UnitId.ToString())) {
			list.Add(m_PrincessData.Data.UnitId.ToString());
		}
		// ヌボボ
		if (m_NuboboManager.m_IsNubobo && m_NuboboManager.m_NuboboData != null) {
			if (!list.Contains(m_NuboboManager.m_NuboboData.Data.TexName)) {
				list.Add(m_NuboboManager.m_NuboboData.Data.TexName);
			}
		}
		return list;
	}

	/// <summary>
	/// 状態ごとにキャラクターのモデルの画像の名前リストを返す
	/// </summary>
	/// <param name="kind">状態</param>
	public List<string> GetSetKindModelTexFileNames(UnitData.eKindStanding kind) {
		// The kind-specific subset of GetModelTexFileNames; kinds without a case return an empty
		// list.
		List<string> list = new List<string>();
		switch (kind) {
			case UnitData.eKindStanding.Wall:
				// 壁
				foreach (DataWall data in m_WallManager.WallDataList) {
					if (!list.Contains(data.Data.UnitId.ToString())) {
						list.Add(data.Data.UnitId.ToString());
					}
				}
				break;
			case UnitData.eKindStanding.Guard:
				// ガードリーダー
				if (!list.Contains(m_GuardData.Data.UnitId.ToString())) {
					list.Add(m_GuardData.Data.UnitId.ToString());
				}
				break;
			case UnitData.eKindStanding.Princess:
				// プリンセス
				if (!list.Contains(m_PrincessData.Data.UnitId.ToString())) {
					list.Add(m_PrincessData.Data.UnitId.ToString());
				}
				break;
			case UnitData.eKindStanding.OtherUnit:
				// unit
				foreach (UnitData data in m_OtherUnitManager.DataList) {
					if (!list.Contains(data.Data.UnitId.ToString())) {
						list.Add(data.Data.UnitId.ToString());
					}
				}
				break;
			default:
				break;
		}
		return list;
	}

	/// <summary>
	/// キャラクターが持っているモーションの名前リストを返す
	/// </summary>
	public List<string> GetMotionFileNames() {
		// The princess and horse motions come from constants and are always listed.
		List<string> list = new List<string>();
		// 壁
		foreach (DataWall data in m_WallManager.WallDataList) {
			if (!list.Contains(data.Data.MasterData.unit_motion_id.ToString())) {
				list.Add(data.Data.MasterData.unit_motion_id.ToString());
			}
		}
		// 弾丸
		foreach (DataDangan data in m_DanganManager.DanganDataList) {
			if (!list.Contains(data.Data.MasterData.unit_motion_id.ToString())) {
				list.Add(data.Data.MasterData.unit_motion_id.ToString());
			}
		}
		// 雑魚敵
		foreach (DataEnemy data in m_EnemyManager.EnemyDataList) {
			if (!list.Contains(data.Master.enemy_motion_name.ToString())) {
				list.Add(data.Master.enemy_motion_name.ToString());
			}
		}
		// ボス敵
		foreach (DataEnemy data in m_EnemyManager.BossChildEnemyDataList) {
			if (!list.Contains(data.Master.enemy_motion_name.ToString())) {
				list.Add(data.Master.enemy_motion_name.ToString());
			}
		}
		// レアボス敵
		foreach (DataEnemy data in m_EnemyManager.RareBossChildEnemyDataList) {
			if (!list.Contains(data.Master.enemy_motion_name.ToString())) {
				list.Add(data.Master.enemy_motion_name.ToString());
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagBoss) {
			if (!list.Contains(m_EnemyManager.BossEnemyData.Master.enemy_motion_name.ToString())) {
				list.Add(m_EnemyManager.BossEnemyData.Master.enemy_motion_name.ToString());
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagRareBoss) {
			if (!list.Contains(m_EnemyManager.RareBossEnemyData.Master.enemy_motion_name.ToString())) {
				list.Add(m_EnemyManager.RareBossEnemyData.Master.enemy_motion_name.ToString());
			}
		}
		// ガードリーダー
		if (!list.Contains(m_GuardData.Data.MasterData.unit_motion_id.ToString())) {
			list.Add(m_GuardData.Data.MasterData.unit_motion_id.ToString());
		}
		// プリンセス
		if (!list.Contains(OokamiConst.PRINCESS_MOTION_ID.ToString())) {
			list.Add(OokamiConst.PRINCESS_MOTION_ID.ToString());
		}
		// 乗る馬
		if (!list.Contains(OokamiConst.HORSE_MOTION_ID.ToString())) {
			list.Add(OokamiConst.HORSE_MOTION_ID.ToString());
		}
		// ヌボボ
		if (m_NuboboManager.m_IsNubobo && m_NuboboManager.m_NuboboData != null) {
			if (!list.Contains(m_NuboboManager.m_NuboboData.Master.enemy_motion_name.ToString())) {
				list.Add(m_NuboboManager.m_NuboboData.Master.enemy_motion_name.ToString());
			}
		}
		return list;
	}

	/// <summary>
	/// 状態ごとにキャラクターが持っているモーションの名前リストを返す
	/// </summary>
	/// <param name="kind">状態</param>
	public List<string> GetSetKindMotionFileNames(UnitData.eKindStanding kind) {
		// For OtherUnit each motion id is prefixed with "22", unlike the Wall and Guard cases.
		List<string> list = new List<string>();
		switch (kind) {
			case UnitData.eKindStanding.Wall:
				// 壁
				foreach (DataWall data in m_WallManager.WallDataList) {
					if (!list.Contains(data.Data.MasterData.unit_motion_id.ToString())) {
						list.Add(data.Data.MasterData.unit_motion_id.ToString());
					}
				}
				break;
			case UnitData.eKindStanding.Guard:
				// ガードリーダー
				if (!list.Contains(m_GuardData.Data.MasterData.unit_motion_id.ToString())) {
					list.Add(m_GuardData.Data.MasterData.unit_motion_id.ToString());
				}
				break;
			case UnitData.eKindStanding.Princess:
				// プリンセス
				if (!list.Contains(OokamiConst.PRINCESS_MOTION_ID.ToString())) {
					list.Add(OokamiConst.PRINCESS_MOTION_ID.ToString());
				}
				break;
			case UnitData.eKindStanding.OtherUnit:
				// unit
				foreach (UnitData data in m_OtherUnitManager.DataList) {
					if (!list.Contains("22" + data.Data.MasterData.unit_motion_id.ToString())) {
						list.Add("22" + data.Data.MasterData.unit_motion_id.ToString());
					}
				}
				break;
			default:
				break;
		}
		return list;
	}

	/// <summary>
	/// キャラクターが持っている右手の武器の名前リストを返す
	/// </summary>
	public List<string> GetWeaponRFileNames() {
		// Lists each weapon code that IsWeaponUse accepts; the same code shared by several units
		// appears once.
		List<string> list = new List<string>();
		foreach (DataWall data in m_WallManager.WallDataList) {
			if (IsWeaponUse(data.Data.MasterData.weapon_cd)) {
				if (!list.Contains(data.Data.MasterData.weapon_cd.ToString())) {
					list.Add(data.Data.MasterData.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.EnemyDataList) {
			if (IsWeaponUse(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.BossChildEnemyDataList) {
			if (IsWeaponUse(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.RareBossChildEnemyDataList) {
			if (IsWeaponUse(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagBoss) {
			if (IsWeaponUse(m_EnemyManager.BossEnemyData.Master.weapon_cd)) {
				if (!list.Contains(m_EnemyManager.BossEnemyData.Master.weapon_cd.ToString())) {
					list.Add(m_EnemyManager.BossEnemyData.Master.weapon_cd.ToString());
				}
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagRareBoss) {
			if (IsWeaponUse(m_EnemyManager.RareBossEnemyData.Master.weapon_cd)) {
				if (!list.Contains(m_EnemyManager.RareBossEnemyData.Master.weapon_cd.ToString())) {
					list.Add(m_EnemyManager.RareBossEnemyData.Master.weapon_cd.ToString());
				}
			}
		}
		// ガードリーダー
		if (IsWeaponUse(m_GuardData.Data.MasterData.weapon_cd)) {
			if (!list.Contains(m_GuardData.Data.MasterData.weapon_cd.ToString())) {
				list.Add(m_GuardData.Data.MasterData.weapon_cd.ToString());
			}
		}
		// ヌボボ
		if (m_NuboboManager.m_IsNubobo && m_NuboboManager.m_NuboboData != null) {
			if (IsWeaponUse(m_NuboboManager.m_NuboboData.Master.weapon_cd)) {
				if (!list.Contains(m_NuboboManager.m_NuboboData.Master.weapon_cd.ToString())) {
					list.Add(m_NuboboManager.m_NuboboData.Master.weapon_cd.ToString());
				}
			}
		}
		return list;
	}

	/// <summary>
	/// キャラクターが持っている左手の武器の名前リストを返す
	/// </summary>
	public List<string> GetWeaponLFileNames() {
		// The left-hand list uses only IsWeaponBothHands and does not check IsWeaponUse.
		List<string> list = new List<string>();
		foreach (DataWall data in m_WallManager.WallDataList) {
			if (IsWeaponBothHands(data.Data.MasterData.weapon_cd)) {
				if (!list.Contains(data.Data.MasterData.weapon_cd.ToString())) {
					list.Add(data.Data.MasterData.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.EnemyDataList) {
			if (IsWeaponBothHands(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.BossChildEnemyDataList) {
			if (IsWeaponBothHands(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.RareBossChildEnemyDataList) {
			if (IsWeaponBothHands(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagBoss) {
			if (IsWeaponBothHands(m_EnemyManager.BossEnemyData.Master.weapon_cd)) {
				if (!list.Contains(m_EnemyManager.BossEnemyData.Master.weapon_cd.ToString())) {
					list.Add(m_EnemyManager.BossEnemyData.Master.weapon_cd.ToString());
				}
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagRareBoss) {
			if (IsWeaponBothHands(m_EnemyManager.RareBossEnemyData.Master.weapon_cd)) {
				if (!list.Contains(m_EnemyManager.RareBossEnemyData.Master.weapon_cd.ToString())) {
					list.Add(m_EnemyManager.RareBossEnemyData.Master.weapon_cd.ToString());
				}
			}
		}
		// ガードリーダー
		if (IsWeaponBothHands(m_GuardData.Data.MasterData.weapon_cd)) {
			if (!list.Contains(m_GuardData.Data.MasterData.weapon_cd.ToString())) {
				list.Add(m_GuardData.Data.MasterData.weapon_cd.ToString());
			}
		}
		// ヌボボ
		if (m_NuboboManager.m_IsNubobo && m_NuboboManager.m_NuboboData != null) {
			if (IsWeaponBothHands(m_NuboboManager.m_NuboboData.Master.weapon_cd)) {
				if (!list.Contains(m_NuboboManager.m_NuboboData.Master.weapon_cd.ToString())) {
					list.Add(m_NuboboManager.m_NuboboData.Master.weapon_cd.ToString());
				}
			}
		}
		return list;
	}

	/// <summary>
	/// キャラクターが持っている発射エフェクトの武器の名前リストを返す
	/// </summary>
	public List<string> GetWeaponShotFileNames() {
		// A weapon is listed only if UnitActionController also says it needs a shot effect; the
		// nubobo is not included here.
		List<string> list = new List<string>();
		foreach (DataWall data in m_WallManager.WallDataList) {
			if (IsWeaponUse(data.Data.MasterData.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(data.Data.MasterData.weapon_cd)) {
				if (!list.Contains(data.Data.MasterData.weapon_cd.ToString())) {
					list.Add(data.Data.MasterData.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.EnemyDataList) {
			if (IsWeaponUse(data.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.BossChildEnemyDataList) {
			if (IsWeaponUse(data.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.RareBossChildEnemyDataList) {
			if (IsWeaponUse(data.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagBoss) {
			if (IsWeaponUse(m_EnemyManager.BossEnemyData.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(m_EnemyManager.BossEnemyData.Master.weapon_cd)) {
				if (!list.Contains(m_EnemyManager.BossEnemyData.Master.weapon_cd.ToString())) {
					list.Add(m_EnemyManager.BossEnemyData.Master.weapon_cd.ToString());
				}
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagRareBoss) {
			if (IsWeaponUse(m_EnemyManager.RareBossEnemyData.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(m_EnemyManager.RareBossEnemyData.Master.weapon_cd)) {
				if (!list.Contains(m_EnemyManager.RareBossEnemyData.Master.weapon_cd.ToString())) {
					list.Add(m_EnemyManager.RareBossEnemyData.Master.weapon_cd.ToString());
				}
			}
		}
		// ガードリーダー
		if (IsWeaponUse(m_GuardData.Data.MasterData.weapon_cd) &&
			SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(m_GuardData.Data.MasterData.weapon_cd)) {
			if (!list.Contains(m_GuardData.Data.MasterData.weapon_cd.ToString())) {
				list.Add(m_GuardData.Data.MasterData.weapon_cd.ToString());
			}
		}
		return list;
	}

	/// <summary>
	/// キャラクターが持っている衝撃エフェクトかシッポエフェクトの武器の名前リストを返す
	/// </summary>
	public List<string> GetWeaponShockOrTailFileNames() {
		// The same as the shot list, but filtered by CheckNeedEffect.
		List<string> list = new List<string>();
		foreach (DataWall data in m_WallManager.WallDataList) {
			if (IsWeaponUse(data.Data.MasterData.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(data.Data.MasterData.weapon_cd)) {
				if (!list.Contains(data.Data.MasterData.weapon_cd.ToString())) {
					list.Add(data.Data.MasterData.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.EnemyDataList) {
			if (IsWeaponUse(data.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.BossChildEnemyDataList) {
			if (IsWeaponUse(data.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		foreach (DataEnemy data in m_EnemyManager.RareBossChildEnemyDataList) {
			if (IsWeaponUse(data.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(data.Master.weapon_cd)) {
				if (!list.Contains(data.Master.weapon_cd.ToString())) {
					list.Add(data.Master.weapon_cd.ToString());
				}
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagBoss) {
			if (IsWeaponUse(m_EnemyManager.BossEnemyData.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(m_EnemyManager.BossEnemyData.Master.weapon_cd)) {
				if (!list.Contains(m_EnemyManager.BossEnemyData.Master.weapon_cd.ToString())) {
					list.Add(m_EnemyManager.BossEnemyData.Master.weapon_cd.ToString());
				}
			}
		}
		if (SingletonMonoBehaviour<QuestMain>.Instance.FlagRareBoss) {
			if (IsWeaponUse(m_EnemyManager.RareBossEnemyData.Master.weapon_cd) &&
				SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(m_EnemyManager.RareBossEnemyData.Master.weapon_cd)) {
				if (!list.Contains(m_EnemyManager.RareBossEnemyData.Master.weapon_cd.ToString())) {
					list.Add(m_EnemyManager.RareBossEnemyData.Master.weapon_cd.ToString());
				}
			}
		}
		// ガードリーダー
		if (IsWeaponUse(m_GuardData.Data.MasterData.weapon_cd) &&
			SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(m_GuardData.Data.MasterData.weapon_cd)) {
			if (!list.Contains(m_GuardData.Data.MasterData.weapon_cd.ToString())) {
				list.Add(m_GuardData.Data.MasterData.weapon_cd.ToString());
			}
		}
		return list;
	}

	/// <summary>
	/// 武器エフェクトを使っているか
	/// </summary>
	public bool IsWeaponUse(int cd) {
		// Codes 0 and 6 return false and any other code true; for example 3 returns true.
		return (cd == 0 || cd == 6) ? false : true;
	}

	/// <summary>
	/// 双剣の武器か
	/// </summary>
	public bool IsWeaponBothHands(int weaponCd) {
		// Only Shield, Fist and RareFist count as two-handed; any other code, including one
		// outside the enum, returns false.
		switch ((QuestConstants.eKindWeaponCd)weaponCd) {
			case QuestConstants.eKindWeaponCd.Shield:
			case QuestConstants.eKindWeaponCd.Fist:
			case QuestConstants.eKindWeaponCd.RareFist:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// クリティカルエフェクトを作成
	/// </summary>
	public void CreateCriticalEffect(UnitBase target) {
		// The effect is positioned over the target on screen with a fixed offset of 75 upward, its
		// scale reset to one, and it is destroyed after three seconds.
		GameObject critical = (GameObject)Instantiate(m_CriticalEffect);
		SingletonMonoBehaviour<QuestEnvironment>.Instance.ConvertToScreenPos(target.transform, critical.transform, true, new Vector3(0.0f, 75.0f, 0.0f));
		critical.transform.localScale = Vector3.one;
		critical.name = "criticalEffect";
		Destroy(critical, 3.0f);
	}

	/// <summary>
	/// 弱エフェクトを作成
	/// </summary>
	public void CreateWeakEffect(UnitBase target) {
		// The weak effect follows the same steps as the critical one with its own prefab and name.
		GameObject effect = (GameObject)Instantiate(m_WeakEffect);
		SingletonMonoBehaviour<QuestEnvironment>.Instance.ConvertToScreenPos(target.transform, effect.transform, true, new Vector3(0.0f, 75.0f, 0.0f));
		effect.transform.localScale = Vector3.one;
		effect.name = "weakEffect";
		Destroy(effect, 3.0f);
	}

	/// <summary>
	/// ターゲットにできるかどうか
	/// </summary>
	public bool CheckTarget(UnitBase unit) {
		// Dangans, the nubobo and other units cannot be targeted; walls, guard, princess, enemies
		// and bosses can.
		return (unit.MyStanding == UnitData.eKindStanding.Wall ||
				unit.MyStanding == UnitData.eKindStanding.Guard ||
				unit.MyStanding == UnitData.eKindStanding.Princess ||
				unit.MyStanding == UnitData.eKindStanding.Enemy ||
				unit.MyStanding == UnitData.eKindStanding.BossEnemy);
	}

	/// <summary>
	/// 弾丸がセンターに偏る条件かどうか
	/// </summary>
	public bool IsDanganCenterPos(int index) {
		// True only when another dangan exists after index and this one's world x is above -0.05;
		// for example with three dangans, index 2 returns false wherever it stands.
		if (m_DanganManager.Dangans.Count > index + 1) {
			if (m_DanganManager.Dangans[index].transform.position.x > -0.05f) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 全てを開放
	/// </summary>
	public void Release() {
		// Releases walls, dangans and enemies and destroys the guard and princess; the nubobo and
		// other units are not touched.
		m_WallManager.Release();
		m_DanganManager.Release();
		m_EnemyManager.Release();
		Destroy(m_Guard.gameObject);
		Destroy(m_Princess.gameObject);
	}

	/// <summary>
	/// 状態ごとに開放する
	/// </summary>
	public void KindRelease(UnitData.eKindStanding kind) {
		// BossEnemy and Nubobo fall to the default case and release nothing.
		switch (kind) {
			case UnitData.eKindStanding.Wall:
				m_WallManager.Release();
				break;
			case UnitData.eKindStanding.Dangan:
				m_DanganManager.Release();
				break;
			case UnitData.eKindStanding.Enemy:
				m_EnemyManager.Release();
				break;
			case UnitData.eKindStanding.Guard:
				Destroy(m_Guard.gameObject);
				break;
			case UnitData.eKindStanding.Princess:
				Destroy(m_Princess.gameObject);
				break;
			case UnitData.eKindStanding.OtherUnit:
				m_OtherUnitManager.Release();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 味方かどうか
	/// </summary>
	public bool CheckStandingFriend(UnitBase unit) {
		// Only Wall, Guard and Princess count as friends; IsEnemy is built on this test.
		return (unit.MyStanding == UnitData.eKindStanding.Wall ||
				unit.MyStanding == UnitData.eKindStanding.Guard ||
				unit.MyStanding == UnitData.eKindStanding.Princess);
	}

	/// <summary>
	/// 敵かどうか
	/// </summary>
	public bool CheckStandingEnemy(UnitBase unit) {
		// Only Enemy and BossEnemy count as enemies here.
		return (unit.MyStanding == UnitData.eKindStanding.Enemy ||
				unit.MyStanding == UnitData.eKindStanding.BossEnemy);
	}

	/// <summary>
	/// Cargoを作る
	/// </summary>
	public GameObject CreateCargo() {
		return m_DanganManager.CreateCargo();
	}

	/// <summary>
	/// 馬を作る
	/// </summary>
	public GameObject CreateHorse() {
		return m_DanganManager.CreateHorse();
	}

	/// <summary>
	/// HPゲージを作る
	/// </summary>
	public UnitGaugeBase CreateGauge(UnitBase unit, bool isSkill) {
		// The boss test comes first, so a boss always gets the boss gauge; guard and princess
		// follow, and every other unit gets the default gauge.
		UnitGaugeBase prefab = m_prefabUnitGaguge;
		if (unit.IsBoss()) {
			prefab = m_prefabUnitGagugeBoss;
		}
		else if (unit.MyStanding == UnitData.eKindStanding.Guard) {
			prefab = m_prefabUnitGagugeGuard;
		}
		else if (unit.MyStanding == UnitData.eKindStanding.Princess) {
			prefab = m_prefabUnitGagugePrincess;
		}
		UnitGaugeBase gauge = (UnitGaugeBase)Instantiate(prefab);
		gauge.Initialize(unit, isSkill);
		// Rare bosses get a "Rare" prefix so their gauge name differs from the normal boss's.
		if (!unit.IsRareBoss()) {
			gauge.name = unit.name + "gauge";
		}
		else {
			gauge.name = "Rare" + unit.name + "gauge";
		}
		return gauge;
	}

	/// <summary>
	/// スキルカウンターを作る
	/// </summary>
	public SkillCounter CreateSkillCounter() {
		// Returns null when no counter prefab is assigned, so callers must check.
		if (m_SkillCounter != null) {
			return (SkillCounter)Instantiate(m_SkillCounter);
		}
		return null;
	}

	/// <summary>
	/// unit情報表示ウィンドウを作る
	/// </summary>
	public void ShowUnitInfoWindow(int number, UnitBase unit) {
		// The window is created once, parented under Parent2D3D, and reused by every later call;
		// CloseUnitInfoWindow only deactivates it.
		if (m_InfoWindow == null) {
			GameObject infoWall = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.WallManagerClass.InfoWindowPrefab);
			m_InfoWindow = infoWall.GetComponent<InfoWallWindow>();
			m_InfoWindow.transform.parent = SingletonMonoBehaviour<QuestEnvironment>.Instance.Parent2D3D;
		}
		m_InfoWindow.gameObject.SetActive(true);
		m_InfoWindow.Setup(number, unit);
	}


	/// <summary>
	/// unit情報表示ウィンドウを閉じる
	/// </summary>
	public void CloseUnitInfoWindow() {
		if (m_InfoWindow != null) {
			m_InfoWindow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 【APS】算出待ち判定
	/// </summary>
	public void CheckAps(Action callback) {
		// Callbacks run one per frame, oldest first, in a single coroutine. Because StartCoroutine
		// runs the body up to its first yield, the first callback runs inside this call; with
		// three queued at once they run on this frame and the next two. Callbacks added while the
		// queue is running join the same loop.
		m_ApsCallBackList.Add(callback);
		ApsUpdate();
	}

	public void ApsUpdate() {
		if (m_IsApsUpdateWait) {
			return;
		}
		m_IsApsUpdateWait = true;
		StartCoroutine(ApsUpdateCoroutine());
	}

	private IEnumerator ApsUpdateCoroutine() {
		// A null entry is skipped but still takes its frame; the running flag is cleared only once
		// the queue is empty.
		while (m_ApsCallBackList.Count > 0) {
			Action callback = m_ApsCallBackList[0];
			if (callback != null) {
				callback();
				callback = null;
			}
			m_ApsCallBackList.RemoveAt(0);
			yield return null;
		}
		m_IsApsUpdateWait = false;
	}

	/// <summary>
	/// 【CM】算出待ち判定
	/// </summary>
	public void CheckChargeMax(Action callback) {
		// The charge-max queue works the same way as the APS queue, with its own list and flag.
		m_ChargeMaxCallBackList.Add(callback);
		ChargeUpdateMax();
	}

	public void ChargeUpdateMax() {
		if (m_IsChargeMaxUpdateWait) {
			return;
		}
		m_IsChargeMaxUpdateWait = true;
		StartCoroutine(ChargeMaxUpdateCoroutine());
	}

	private IEnumerator ChargeMaxUpdateCoroutine() {
		while (m_ChargeMaxCallBackList.Count > 0) {
			Action callback = m_ChargeMaxCallBackList[0];
			if (callback != null) {
				callback();
				callback = null;
			}
			m_ChargeMaxCallBackList.RemoveAt(0);
			yield return null;
		}
		m_IsChargeMaxUpdateWait = false;
	}

	/// <summary>
	/// unitボイス再生
	/// </summary>
	public void QuestPlayVoice(int mst_unit_id, OokamiConst.eVoiceGroup SoundGp) {
		// Nothing plays when the unit has no master entry or its master says it has no voice.
		MasterUnit.MasterUnitData mstData = MasterUnit.Get(mst_unit_id.ToString() );
		if ( mstData == null || !mstData.is_voice ) {
			return;
		}
		VoiceManager.PlayVoiceOneShot(mst_unit_id, SoundGp, 0);
	}

	/// <summary>
	/// 途中復帰のみコールされます。
	/// ステージ途中復帰で、まだ生成していないアクションリスト上のユニットの出現状態を復活させるためのメソッド。
	/// </summary>
	/// <param name="task">強制的に遷移させたいタスク</param>
	public void OtherUnitTaskChange(UnitBase.e_KindTask task) {
		// Forces the task on every unit the other-unit manager holds.
		m_OtherUnitManager.ChangeTask(task);
	}

	#endregion

	#region public property
	/// <summary>wall管理クラスを返す</summary>
	public WallManager WallManagerClass {
		get { return m_WallManager; }
	}
	/// <summary>dangan管理クラスを返す</summary>
	public DanganManager DanganManagerClass {
		get { return m_DanganManager; }
	}
	/// <summary>enemy管理クラスを返す</summary>
	public EnemyManager EnemyManagerClass {
		get { return m_EnemyManager; }
	}
	/// <summary>wallクラスを返す</summary>
	public List<UnitWall> Walls {
		get { return m_WallManager.Walls; }
		// Setting this replaces the wall manager's list itself.
		set { m_WallManager.Walls = value; }
	}
	/// <summary>danganクラスを返す</summary>
	public List<UnitDangan> Dangans {
		get { return m_DanganManager.Dangans; }
		set { m_DanganManager.Dangans = value; }
	}
	/// <summary>spectrumクラスを返す</summary>
	public List<UnitSpectrum> Spectrums {
		get { return m_DanganManager.Spectrums; }
		set { m_DanganManager.Spectrums = value; }
	}
	/// <summary>princessのクラスを得る</summary>
	public UnitPrincess Princess {
		get { return m_Princess; }
		set{ m_Princess = value; }
	}
	/// <summary>guardのクラスを得る</summary>
	public UnitGuard Guard {
		get { return m_Guard; }
		set{ m_Guard = value; }
	}
	/// <summary>guardのスキルアイコンテクスチャを得る</summary>
	public Texture GuardSkillTex {
		get { return m_GuardSkillTex; }
	}
	/// <summary>princessのスキルアイコンテクスチャを得る</summary>
	public Texture PrincessSkillTex {
		get { return m_PrincessSkillTex; }
	}
	/// <summary>
	/// Setting this to true without resetting CntPrincessSkillTime resumes the Update timer from
	/// its current value.
	/// </summary>
	public bool FlagPrincessSkill {
		get { return m_FlagPrincessSkill; }
		set { m_FlagPrincessSkill = value; }
	}
	public float CntPrincessSkillTime {
		get { return m_CntPrincessSkillTime; }
		set { m_CntPrincessSkillTime = value; }
	}

	/// <summary>ファイル名をフォーマットに当てはめて、配列に格納してコールバックする処理</summary>
	private void OnLoadFuncFormatString(string fileName, ResourceManager.eSubGroupId group_id, Action<List<ResourceObj>> callback) {
		// The request id is the group id's digits followed by the current millisecond's digits,
		// parsed as a number; for example group 12 at millisecond 345 gives 12345, and at
		// millisecond 5 gives 125.
		List<ResourceRequestData> lstReqRes = new List<ResourceRequestData>();
		ResourceModel.SetResourceRequest(ref lstReqRes, (int)group_id, uint.Parse(((int)group_id).ToString() + DateTime.Now.Millisecond.ToString()), fileName );
		ResourceModel.Load(lstReqRes, callback);
	}
	#endregion

	/// <summary>
	/// unit足元エフェクト読み込み
	/// </summary>
	public IEnumerator LoadFootEffect(string fileName) {
		// The loading flag is raised first. A new name releases the previous effect, waits a frame
		// and requests the bundle; the name is cached as soon as the request is made, before the
		// callback runs, and a repeat of the cached name just lowers the flag.
		isFootEffectLoad = true;	// 読み込んでいるフラグ
		if (m_tempLoadFootEffect != fileName) {
			ReleaseFootEffect();
			yield return null;
			// 読み込み関数
			Action<List<ResourceObj>> callback_success = CallBackLoadFootEffect;
			// ヘッドが見えてしまう問題の為ファイル名を差し込む
			OnLoadFuncFormatString(fileName, ResourceManager.eSubGroupId.MypageUnitFootEffect, callback_success);
			// 読み込んだファイル名をキャッシュに設定する。
			m_tempLoadFootEffect = fileName;
		} else {
			// 既に読み込み済みだったので
			isFootEffectLoad = false;
		}
		// 終了
		yield return null;
	}

	/// <summary>
	/// unit足元エフェクトコールバック
	/// </summary>
	private void CallBackLoadFootEffect(List<ResourceObj> result_list) {
		// 読み込んだリソースを取っておき、後ほど解放に使う
		m_resFootEffectList = result_list;

		// Only the first result's bundle is used; its main asset becomes the effect object, and if
		// there is no result or no bundle the object is set to null. The loading flag is lowered
		// on both paths.
		if (m_resFootEffectList.Count > 0) {
			AssetBundle ab = result_list[0].GetAssetBundle();
			if (ab != null) {
				// 取得
				GameObject footEffect_model = ab.mainAsset as GameObject;
				m_objFootEffect = footEffect_model;
				// 読み込み完了扱い
				isFootEffectLoad = false;
				return;
			}
		}
		// 読めているプロパティが無かったので
		m_objFootEffect = null;
		// 読み込み完了扱い
		isFootEffectLoad = false;
	}

	/// <summary>
	/// 読み込んだunit足元エフェクトモデルを解放
	/// </summary>
	public void ReleaseFootEffect() {
		// 読み込んだリソースを解放(Bundle解放もしてます）
		if (m_resFootEffectList != null) {
			// Each loaded resource is force-released, the list emptied and the effect object
			// destroyed and set to null; it is safe to call with nothing loaded.
			for (int i = 0; i < m_resFootEffectList.Count; ++i) {
				if (m_resFootEffectList[i] != null) {
					m_resFootEffectList[i].ReleaseForce();
				}
			}
			// リストクリア
			m_resFootEffectList.Clear();
		}
		if (m_objFootEffect != null) {
			Destroy(m_objFootEffect);
		}
		m_objFootEffect = null;
	}

	/// <summary>
	/// unit足元エフェクト読み込み中判定取る
	/// </summary>
	public bool IsFootEffectLoading() {
		return isFootEffectLoad;
	}

	/// <summary>
	/// unit足元エフェクト表示・非表示
	/// </summary>
	public void SetActiveFootEffect(bool isActive) {
		m_OtherUnitManager.SetActiveFootEffect (isActive);
	}

	/// <summary>
	/// unitロード画面タップエフェクト読み込み
	/// </summary>
	public IEnumerator LoadTouchEffect(string fileName) {
		// Same cache and load flow as LoadFootEffect, for the touch effect and its own flag.
		isTouchEffectLoad = true;	// 読み込んでいるフラグ
		if (m_tempLoadTouchEffect != fileName) {
			ReleaseTouchEffect();
			yield return null;
			// 読み込み関数
			Action<List<ResourceObj>> callback_success = CallBackLoadTouchEffect;
			// ヘッドが見えてしまう問題の為ファイル名を差し込む
			OnLoadFuncFormatString(fileName, ResourceManager.eSubGroupId.MypageUnitTouchEffect, callback_success);
			// 読み込んだファイル名をキャッシュに設定する。
			m_tempLoadTouchEffect = fileName;
		} else {
			// 既に読み込み済みだったので
			isTouchEffectLoad = false;
		}
		// 終了
		yield return null;
	}

	/// <summary>
	/// unitロード画面タップエフェクトコールバック
	/// </summary>
	private void CallBackLoadTouchEffect(List<ResourceObj> result_list) {
		// 読み込んだリソースを取っておき、後ほど解放に使う
		m_resTouchEffectList = result_list;

		// Same first-bundle rule as the foot effect callback.
		if (m_resTouchEffectList.Count > 0) {
			AssetBundle ab = result_list[0].GetAssetBundle();
			if (ab != null) {
				// 取得
				GameObject footEffect_model = ab.mainAsset as GameObject;
				m_objTouchEffect = footEffect_model;
				// 読み込み完了扱い
				isTouchEffectLoad = false;
				return;
			}
		}
		// 読めているプロパティが無かったので
		m_objTouchEffect = null;
		// 読み込み完了扱い
		isTouchEffectLoad = false;
	}

	/// <summary>
	/// 読み込んだunitロード画面タップエフェクトを解放
	/// </summary>
	public void ReleaseTouchEffect() {
		// 読み込んだリソースを解放(Bundle解放もしてます）
		if (m_resTouchEffectList != null) {
			// Mirrors ReleaseFootEffect for the touch effect.
			for (int i = 0; i < m_resTouchEffectList.Count; ++i) {
				if (m_resTouchEffectList[i] != null) {
					m_resTouchEffectList[i].ReleaseForce();
				}
			}
			// リストクリア
			m_resTouchEffectList.Clear();
		}
		if (m_objTouchEffect != null) {
			Destroy(m_objTouchEffect);
		}
		m_objTouchEffect = null;
	}

	/// <summary>
	/// unitロード画面タップエフェクト読み込み中判定取る
	/// </summary>
	public bool IsTouchEffectLoading() {
		return isTouchEffectLoad;
	}

	/// <summary>
	/// unitロード画面タップエフェクト表示・非表示
	/// </summary>
	public void SetActiveTouchEffect(bool isActive) {
		m_OtherUnitManager.SetActiveTouchEffect(isActive);
	}

	/// <summary>
	/// unitのボイスを読み込む
	/// </summary>
	public void LoadUnitVoice() {

		// 味方
		if( m_GuardData.Data.MasterData.is_voice ){
			// Voices are loaded only for the guard and walls whose master marks them as voiced.
			VoiceManager.LoadResource( m_GuardData.Data.UnitId, VoiceManager.eVoiceType.DEFAULT, true );
		}
		foreach (DataWall data in m_WallManager.WallDataList) {
			if( data.Data.MasterData.is_voice ){
				VoiceManager.LoadResource( data.Data.UnitId, VoiceManager.eVoiceType.DEFAULT, true );
			}
		}

	}

	/// <summary>
	/// unitのボイスをリリースする
	/// </summary>
	public void ReleaseUnitVoice() {

		// 味方
		VoiceManager.ReleaseResource( m_GuardData.Data.UnitId );
		// Release runs for the guard and every wall without checking is_voice.
		foreach (DataWall data in m_WallManager.WallDataList) {
			VoiceManager.ReleaseResource( data.Data.UnitId );
		}

	}

    /// <summary>
    /// 自分以外同じのスキルを使ったタイミングかどうか
    /// </summary>
    public void AllUnitSkillGutsFlagSet(bool isSkillGuts) {
        // Sets the same value on the guard, walls, princess, both bosses and their children;
        // normal enemies are left out, and the enemy entries are null-checked.
        SingletonMonoBehaviour<UnitManager>.Instance.Guard.m_isSkillGuts = isSkillGuts;
        for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.Walls.Count; i++) {
            SingletonMonoBehaviour<UnitManager>.Instance.Walls[i].m_isSkillGuts = isSkillGuts;
        }
        SingletonMonoBehaviour<UnitManager>.Instance.Princess.m_isSkillGuts = isSkillGuts;
        if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossEnemy != null) {
            SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossEnemy.m_isSkillGuts = isSkillGuts;
        }
        if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossChildEnemys != null) {
            for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossChildEnemys.Count; i++) {
                SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossChildEnemys[i].m_isSkillGuts = isSkillGuts;
            }
        }
        if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossEnemy != null) {
            SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossEnemy.m_isSkillGuts = isSkillGuts;
        }
        if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossChildEnemys != null) {
            for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossChildEnemys.Count; i++) {
                SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossChildEnemys[i].m_isSkillGuts = isSkillGuts;
            }
        }
    }

    /// <summary>
    /// 自分以外同じのスキルを使ったカウント減少
    /// </summary>
    public void AllUnitSkillGutsCntCountDown() {
        // Only units whose flag is set count down. SkillEffect calls this before clearing every
        // flag, so each unit flagged since the last skill counts down once per skill.
        if (SingletonMonoBehaviour<UnitManager>.Instance.Guard.m_isSkillGuts) {
            SingletonMonoBehaviour<UnitManager>.Instance.Guard.CountDownGutsCnt();
        }
        for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.Walls.Count; i++) {
            if (SingletonMonoBehaviour<UnitManager>.Instance.Walls[i].m_isSkillGuts) {
                SingletonMonoBehaviour<UnitManager>.Instance.Walls[i].CountDownGutsCnt();
            }
        }
        if (SingletonMonoBehaviour<UnitManager>.Instance.Princess.m_isSkillGuts) {
            SingletonMonoBehaviour<UnitManager>.Instance.Princess.CountDownGutsCnt();
        }
        if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossEnemy != null && SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossEnemy.m_isSkillGuts) {
            SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossEnemy.CountDownGutsCnt();
        }
        if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossChildEnemys != null) {
            for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossChildEnemys.Count; i++) {
                if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossChildEnemys[i].m_isSkillGuts) {
                    SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.BossChildEnemys[i].CountDownGutsCnt();
                }
            }
        }
        if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossEnemy != null && SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossEnemy.m_isSkillGuts) {
            SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossEnemy.CountDownGutsCnt();
        }
        if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossChildEnemys != null) {
            for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossChildEnemys.Count; i++) {
                if (SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossChildEnemys[i].m_isSkillGuts) {
                    SingletonMonoBehaviour<UnitManager>.Instance.m_EnemyManager.RareBossChildEnemys[i].CountDownGutsCnt();
                }
            }
        }

    }

    /// <summary>
    /// ボス敵スキル削除用クラス
    /// </summary>
    public class RemoveEnemySkillData {
		/// <summary>
		/// The skill parameters copied in SkillEffect so Update can reverse the skill after the
		/// active skill has been cleared.
		/// </summary>
		public DataEnemy.EnemySkillParams m_Skill;
		/// <summary>
		/// Update advances the entry only while this is true and sets it false just before removal.
		/// </summary>
		public bool m_FlagBossSkill;
		/// <summary>
		/// Seconds of quest time elapsed, scaled by the speed factor; starts at 0.
		/// </summary>
		public float m_CntBossSkillTime;
		/// <summary>
		/// Threshold taken from the skill's skill_base_time; the skill is reversed once the elapsed
		/// time reaches it.
		/// </summary>
		public float m_MaxBossSkillTime;

		public RemoveEnemySkillData(DataEnemy.EnemySkillParams param, bool flag, float cnt, float max) {
			m_Skill = param;
			m_FlagBossSkill = flag;
			m_CntBossSkillTime = cnt;
			m_MaxBossSkillTime = max;
		}
	}
}
