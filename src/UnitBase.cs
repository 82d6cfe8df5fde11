/*
 * Base MonoBehaviour for battle units that holds a unit's task state, HP and skill values, target
 * lists and a list of timed or counted status effects, and drives its model's animation and face
 * from them. Effects are added and ended through ChangeStatus, expire through CheckEndStatus and
 * tick through CheckPoison and CheckRegen. They are read back by the stat getters (GetHp, GetAps,
 * GetChargeMaxUpdate) and by the damage filters for damage cut, damage up and guts.
 * ChangeAnimation and the WaitAndChangeAnimation coroutine both refuse to act while the unit is
 * down or playing Dead, and ChangeAnimation halts non-boss models while frozen or knocked out.
 * InitParam must run before any animation or face call because it locates the model object and
 * caches its materials. Aps and charge values are cached in fields where a negative value forces
 * recomputation, and later refreshes are requested through UnitManager callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UnitBase : MonoBehaviour
{
    //引き継ぎ用状態異常クラス
    public class StatusAilment
    {
        /// <summary>
        /// One active effect instance. Several entries with the same mainStatus may coexist, and
        /// every effect query scans the whole list.
        /// </summary>
        public e_KindUnitStatus mainStatus;             //メイン状態
        public e_KindUnitStatusSub subStatus;           //サブ状態
        /// <summary>
        /// timeCnt is advanced by CheckEndStatus until it reaches timeLimit, and then the entry is
        /// removed. DamageCutCnt and Guts entries never time out this way.
        /// </summary>
        public float timeLimit;                         //状態時間
        public float timeCnt;                           //時間経過ｶｳﾝﾄ
        /// <summary>
        /// Accumulates scaled delta time for Poison and Regen. It is reset to zero each time it
        /// passes 3, which produces one tick.
        /// </summary>
        public float timeResetCnt;                      //毒と再生用のﾘｾｯﾄｶｳﾝﾄ
        /// <summary>
        /// Meaning depends on mainStatus. It is a flat amount for additive sub-statuses and a
        /// factor for multiplicative ones (divided by 100 for HP and charge). It is the per-tick
        /// amount for Poison and Regen, a multiplier for DamageCut, DamageCutCnt and DamageUp, and
        /// a ratio threshold for Guts.
        /// </summary>
        public float otherEffect;                       //効果
        /// <summary>
        /// Source unit as built by GetUserManagementNumber. Ending an effect through ChangeStatus
        /// removes only entries whose source matches.
        /// </summary>
        public int userManagementNum;                   //ユーザー管理番号
        /// <summary>
        /// Remaining uses for DamageCutCnt, also reused as the remaining count for Guts. Entries
        /// are removed once it drops to zero or below.
        /// </summary>
        public int damageCutCnt;                        //ダメージカット回数

        /// <summary>
        /// ChangeStatus passes zero for cnt and resetCnt, so new entries start with no elapsed
        /// time.
        /// </summary>
        public StatusAilment(e_KindUnitStatus main, e_KindUnitStatusSub sub, float limit, float cnt, float resetCnt, float effect, int userNum, int CutCnt)
        {
            mainStatus = main;
            subStatus = sub;
            timeLimit = limit;
            timeCnt = cnt;
            timeResetCnt = resetCnt;
            otherEffect = effect;
            userManagementNum = userNum;
            damageCutCnt = CutCnt;
        }
    };

    //タスクの種類
    public enum e_KindTask
    {
        /// <summary>
        /// ChangeTask treats DownAnim, Down, Lose and Breakaway as sticky states. Only DownAnim,
        /// Down or Lose can replace them unless the change is forced.
        /// </summary>
        None,
        Init,               //初期化操作
        EndInit,            //初期化完了
        Idle,               //立ち止まる
        Walk,               //歩く
        Action,             //攻撃,等の行動
        Wait,               //動作完了後の待機
        DownAnim,           //ダウンアニメーション
        Down,               //ダウン
        Appeal,             //勝利アピール
        KnockBack,          //ﾉｯｸﾊﾞｯｸ
        Lose,               //負ける
        Win,                //勝利
        MovePos,            //座標移動
        Damage,             //ダメージを受けた
        Breakaway,          //ボスイベント離脱
        ReverseRun,         //ボスイベント後ろへ下がりながら何かしたい(別タスク)
        Upper,              //打ち上げ
        Fall,               //落下
        Pause,              //一時停止
        End,
        Action2,            //攻撃,等の行動（2段目）
    }

    //向く方向の種類
    public enum e_KindDir
    {
        None,
        Top,
        Right,
        Left,
        Bottom,
        Custom,
    }

    //体力ステータス
    public enum e_KindHpStatus
    {
        /// <summary>
        /// Produced by the gauge's GetKindHpStatus. A change into Danger triggers princess talk for
        /// the princess and for bosses in UpdateHpStatus.
        /// </summary>
        None,
        Good,
        Soso,
        Danger,
    }

    //チャージ状態の種類
    public enum e_KindChargeState
    {
        None,
        Low,
        Half,
        Max,
    }

    //状態異常の種類
    public enum e_KindUnitStatus
    {
        None = 0,           //無効          0
        HorseSpeedUp,       //移動速度UP    1
        ChargeUp,           //CT速度UP      2
        ChargeDown,         //CT速度DOWN    3
        Freeze,             //動けなくなる  4
        Regen,              //再生    5
        Poison,             //毒      6
        CareUp,             //周囲攻撃範囲UP  7
        CareDown,           //周囲攻撃範囲DOWN8
        AtkUp,              //攻撃力UP      9
        AtkDown,            //攻撃力DOWN    10
        HpUp,               //HP上昇        11
        HpDown,             //HP下降        12
        DefUp,              //毒ダメージ減少(防御力UP) 13
        DefDown,            //毒ダメージ上昇(防御力DOWN)14
        ApsUp,              //攻撃速度UP     15
        ApsDown,            //攻撃速度DOWN   16
        AtkMaxCntUp,        //最大攻撃対象数 17
        InvalidPoison,      //毒化無効       18
        KnockOut,           //ノックバック(打ち上げ)    19
        RangeUp,              //射程延長  20
        RangeDown,            //射程減少  21

        SkillChargeUp,      //スキルチャージ速度UP      22

        AtkDownProb,        //攻撃力DOWN(確率付き　王女スキルのみ) 23
        DefDownProb,        //防御力DOWN(確率付き　王女スキルのみ) 24
        PoisonDownProb,     //毒攻撃無効(確率付き　王女スキルのみ) 25
        FreezeDownProb,     //凍結攻撃無効(確率付き　王女スキルのみ)26

        DamageCut,          //ダメージ軽減(パッシブスキル)            27
        DamageCutCnt,       //n回ダメージ軽減(パッシブスキル)         28
        ReflectShieldThrough,  //リフレクト貫通(パッシブスキル)        29
        LapseShieldThrough,    //バリアブレイク(パッシブスキル)        30

        /// <summary>
        /// Guts is count-based like DamageCutCnt. Its remaining uses live in damageCutCnt, and it
        /// never expires by time.
        /// </summary>
        Guts,               //根性           31

        DamageUp,           //ダメージ上昇(パッシブスキル)            32

        Max,                //最大数         33
    };

    //変動値の種類
    public enum e_KindUnitStatusSub
    {
        /// <summary>
        /// IsAddOrMinus splits these into additive values (every Add and Sub) and multiplicative
        /// values (None, every Mul and Div). The stat getters apply all multiplicative entries
        /// before any additive ones.
        /// </summary>
        None = 0,
        AddAbility,
        SubAbility,
        MulAbility,
        DivAbility,
        AddLSkill,
        SubLSkill,
        MulLSkill,
        DivLSkill,
        AddPSkill,
        SubPSkill,
        MulPSkill,
        DivPSkill,
        AddESkill,
        SubESkill,
        MulESkill,
        DivESkill,
    };

    //状態異常の保存データ
    protected List<StatusAilment> m_MyStatusAilment = new List<StatusAilment>();      //自身にかかっている状態異常リスト

    //繰り返しアニメーションの再無駄再生防止
    protected UnitData.eKindAnimation m_BeforeAnim = UnitData.eKindAnimation.None;

    /// <summary>
    /// Combined with m_MyStanding both to build the management number and to match units in the
    /// target lists.
    /// </summary>
    protected int m_MyNumber;

    [SerializeField]
    protected UnitBase.e_KindDir m_Dir = e_KindDir.None;            //現在進行中の向き
    protected float m_CustomDirParam;                               //カスタム向きで使う移動量
    protected float m_Move;                                         //現在進行中の移動量

    /// <summary>
    /// Its Data supplies WeaponCd, Aps, DanganCharge, BulletCd and Def. HitKnockBack casts it to
    /// DataEnemy for enemies and bosses.
    /// </summary>
    protected UnitData m_UnitData;                                  //ユニットデータ

    [SerializeField]
    protected UnitData.eKindStanding m_MyStanding;                  //自身の属性

    //共通で使うパーツリソース
    protected UnitGaugeBase m_Gauge = null;                         //ｹﾞｰｼﾞ
    protected BoxCollider m_HitArea;                                //当たり判定の大きさ
    public GameObject m_HeadModelObj = null;
    protected Vector3 m_HitAreaSize;
    protected AnimationData m_Animation;                            //再生するアニメーション情報

    [SerializeField]
    protected GameObject m_ChildObj = null;                         //子に設定したモデルのゲームオブジェクト

    /// <summary>
    /// Current task. ChangeTask enforces the sticky down states and clears all effects on Down,
    /// while the Task setter assigns directly without those rules.
    /// </summary>
    [SerializeField]
    protected e_KindTask m_Task;                       //タスクの種類
    /// <summary>
    /// Task held before the last accepted ChangeTask. Rejected changes leave it untouched.
    /// </summary>
    protected e_KindTask m_TaskBefore;
    protected e_KindTask m_TaskCheckBeforeFrame;
    /// <summary>
    /// Last value from the gauge's GetKindHpStatus. UpdateHpStatus compares against it to detect a
    /// change and stores the old value in m_HpStatusBefore.
    /// </summary>
    protected e_KindHpStatus m_HpStatus;
    protected e_KindHpStatus m_HpStatusBefore;
    /// <summary>
    /// Kind last handed to AnimationData.PlayAnimation by this class's animation methods, exposed
    /// read-only through KindPlayAnim.
    /// </summary>
    protected UnitData.eKindAnimation m_KindPlayAnim = UnitData.eKindAnimation.None;   //現在再生中のアニメーションの種類
    protected float m_WalkSpeed;

    /// <summary>
    /// Base maximum HP. GetHp applies HpUp and HpDown entries on top of it.
    /// </summary>
    [SerializeField]
    protected int m_HpMax;
    /// <summary>
    /// CheckEndStatus keeps the gap GetHp() − HpRest constant when an HpUp or HpDown entry expires,
    /// and the guts checks are built on the same gap.
    /// </summary>
    [SerializeField]
    protected int m_HpRest;                              //残りHP
    protected int m_NowHp;                               //実際の残りHP
    protected float m_SkillMax;
    protected float m_SkillRest;
    protected int m_ActionNum;
    protected float m_AttackFrameCnt;                    //攻撃行動からﾀｲﾐﾝｸﾞのﾌﾚｰﾑｶｳﾝﾄ
    /// <summary>
    /// Cap on the number of entries ReplenishmentTarget lets into m_AttackTargets.
    /// </summary>
    protected int m_AtkCountMax;                         //最大攻撃対象数
    protected Vector3 m_InitPos;                         //初期位置

    /// <summary>
    /// Targets currently chosen for attack, drawn from m_HitAreaTargets by ReplenishmentTarget.
    /// Entries are matched by standing and number rather than by reference.
    /// </summary>
    [SerializeField]
    protected List<UnitBase> m_AttackTargets = new List<UnitBase>();  //攻撃の対象
    /// <summary>
    /// Candidates that ReplenishmentTarget may promote into the attack list. RemoveTarget drops
    /// units from here as well.
    /// </summary>
    [SerializeField]
    protected List<UnitBase> m_HitAreaTargets = new List<UnitBase>();  //攻撃の対象候補

    protected GameObject m_ShotEffect;
    protected GameObject m_TailEffect;
    protected GameObject m_ShockEffect;
    protected GameObject m_HitEffect;

    /// <summary>
    /// Cached result of GetAps. A negative value makes CheckAps recompute immediately instead of
    /// queuing a request.
    /// </summary>
    public float m_MyAps;                       //自分の攻撃速度
    /// <summary>
    /// True while a request made by CheckAps is waiting on UnitManager. UpdateApsCallback clears
    /// it.
    /// </summary>
    public bool m_IsApsCheckWait;               //検査待ち
    /// <summary>
    /// Cached result of GetChargeMaxUpdate. A negative value marks it stale for GetChargeMax and
    /// CheckChargeMax.
    /// </summary>
    public float m_MyChargeMax;                 //チャージ完了までに必要なフレーム時間の数値
    public bool m_IsChargeMaxWait;              //検査待ち

    /// <summary>
    /// Checked by GetSkillDamageGutsValue in place of the HP-ratio test that GetGutsValue uses.
    /// </summary>
    public bool m_isSkillGuts;

    /// <summary>
    /// In this class these are written only by the SetKill methods and read only through the
    /// matching getters.
    /// </summary>
    private int m_KillUnitType;                     //ユニットを倒した時用の相手のユニットのタイプ
    private int m_KillUnitBalletType;               //ユニットを倒した時用の攻撃タイプ
    private int m_KillUnitMyStanding;               //倒した敵のStanding

    /// <summary>
    /// InitParam appends to this list without clearing it, so each call adds every found material
    /// again.
    /// </summary>
    [SerializeField]
    protected List<Material> m_Material = new List<Material>();    //ﾌﾞﾚﾝﾄﾞ描画するため色設定用マテリアルのキャッシュ


    /// <summary>
    /// Expects the hierarchy model/model under this object; a missing level throws when .gameObject
    /// is read. Only direct children of the inner model whose names start with "ch" are examined.
    /// Each skinned renderer found has shadows turned off, and its materials are cached in
    /// m_Material and reset to white. Renderer.materials gives per-renderer instances, so tinting
    /// them affects only this unit. ChangeAnimation and ChangeFace rely on m_ChildObj's grandparent
    /// being this unit.
    /// </summary>
    public void InitParam()
    {
        //子として生成されているオブジェクトを探しておく
        m_ChildObj = transform.FindChild("model").FindChild("model").gameObject;
        foreach (Transform t in m_ChildObj.transform)
        {
            if (t.name.StartsWith("ch"))
            {
                SkinnedMeshRenderer smr = t.gameObject.GetComponent<SkinnedMeshRenderer>();

                //スキンメッシュレンダラを見つけたらそこからマテリアルを色変更用にキャッシュする
                if (smr != null)
                {
                    smr.castShadows = false;
                    smr.receiveShadows = false;

                    foreach (Material m in smr.materials)
                    {
                        m_Material.Add(m);
                        m.color = UtilColor.White;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Direct assignment that skips ChangeTask's rules and its clearing of effects on Down.
    /// </summary>
    public e_KindTask Task
    {
        get { return m_Task; }
        set { m_Task = value; }
    }

    public e_KindTask TaskBefore
    {
        get { return m_TaskBefore; }
        set { m_TaskBefore = value; }
    }

    public e_KindTask TaskCheckBeforeFrame
    {
        get { return m_TaskCheckBeforeFrame; }
        set { m_TaskCheckBeforeFrame = value; }
    }

    public UnitData UnitData
    {
        get { return m_UnitData; }
        set { m_UnitData = value; }
    }

    public int MyNumber
    {
        get { return m_MyNumber; }
        set { m_MyNumber = value; }
    }

    public UnitData.eKindStanding MyStanding
    {
        get { return m_MyStanding; }
        set { m_MyStanding = value; }
    }

    public e_KindHpStatus HpStatus
    {
        get { return m_HpStatus; }
        set { m_HpStatus = value; }
    }

    public GameObject ChildObj
    {
        get { return m_ChildObj; }
        set { m_ChildObj = value; }
    }

    public UnitGaugeBase Gauge
    {
        get { return m_Gauge; }
        set { m_Gauge = value; }
    }

    public BoxCollider HitArea
    {
        get { return m_HitArea; }
        set { m_HitArea = value; }
    }

    public UnitBase.e_KindDir Dir
    {
        get { return m_Dir; }
        set { m_Dir = value; }
    }

    public int HpRest
    {
        get { return m_HpRest; }
        set { m_HpRest = value; }
    }

    public int NowHp
    {
        get { return m_NowHp; }
        set { m_NowHp = value; }
    }

    public int HpMax
    {
        get { return m_HpMax; }
        set { m_HpMax = value; }
    }

    public float SkillRest
    {
        get { return m_SkillRest; }
        set { m_SkillRest = value; }
    }

    public float SkillMax
    {
        get { return m_SkillMax; }
        set { m_SkillMax = value; }
    }

    public Vector3 HitAreaSize
    {
        get { return m_HitAreaSize; }
        set { m_HitAreaSize = value; }
    }

    public int AtkCountMax
    {
        get { return m_AtkCountMax; }
        set { m_AtkCountMax = value; }
    }

    public float AttackFrameCnt
    {
        get { return m_AttackFrameCnt; }
    }

    /// <summary>
    /// The setter replaces the list object itself, so references held elsewhere keep pointing at
    /// the old list.
    /// </summary>
    public List<UnitBase> AttackTargets
    {
        get { return m_AttackTargets; }
        set { m_AttackTargets = value; }
    }

    public List<UnitBase> HitAreaTargets
    {
        get { return m_HitAreaTargets; }
        set { m_HitAreaTargets = value; }
    }

    public Vector3 InitPos
    {
        get { return m_InitPos; }
    }

    public GameObject ShotEffect
    {
        get { return m_ShotEffect; }
    }

    public GameObject TailEffect
    {
        get { return m_TailEffect; }
    }

    public GameObject ShockEffect
    {
        get { return m_ShockEffect; }
    }

    public GameObject HitEffect
    {
        get { return m_HitEffect; }
    }

    public int ActionNum
    {
        get { return m_ActionNum; }
    }

    /// <summary>
    /// Returns the live list, so edits made through it skip the gauge refresh that ChangeStatus
    /// performs.
    /// </summary>
    public List<StatusAilment> MyStatusAilment
    {
        get { return m_MyStatusAilment; }
    }

    public UnitData.eKindAnimation KindPlayAnim
    {
        get { return m_KindPlayAnim; }
    }

    public int KillUnitType
    {
        get { return m_KillUnitType; }
    }

    public int KillUnitBalletType
    {
        get { return m_KillUnitBalletType; }
    }

    public int KillUnitMyStanding
    {
        get { return m_KillUnitMyStanding; }
    }

    /// <summary>
    /// 特定の状態異常か調べる関数
    /// </summary>
    /// <param name="status"></param>
    public bool CheckActiveStatus(e_KindUnitStatus status)
    {
        // Scans the whole list without stopping early. The result is true if any entry has the
        // given main status, regardless of sub status or source.
        bool ownStatus = false;
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == status)
            {
                ownStatus = true;
            }
        }
        return ownStatus;
    }

    public int CheckActiveStatusCnt(e_KindUnitStatus status)
    {
        // Counts entries of that main status. CheckEndStatus uses a count of 1 to tell that an
        // expiring Freeze or KnockOut entry is the last one.
        int cnt = 0;
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == status)
            {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// 毒による継続ダメージ用の計算
    /// </summary>
    protected void CheckPoison()
    {
        // The backward scan overwrites on every match, so with several DamageCutCnt entries the
        // lowest-index one would win. ChangeStatus keeps at most one by removing older ones before
        // adding.
        StatusAilment damageCutStatus = null;

        for (int idx = (m_MyStatusAilment.Count - 1); idx >= 0; idx--)
        {
            if (m_MyStatusAilment[idx].mainStatus == e_KindUnitStatus.DamageCutCnt)
            {
                damageCutStatus = m_MyStatusAilment[idx];
            }
        }

        //毒状態かどうか
        if (CheckActiveStatus(e_KindUnitStatus.Poison))
        {
            // Each Poison entry ticks independently, so two stacked poisons deal two separate
            // ticks.
            for (int idx = (m_MyStatusAilment.Count - 1); idx >= 0; idx--)
            {
                if (m_MyStatusAilment[idx].mainStatus == e_KindUnitStatus.Poison)
                {
                    //ｽｷﾙ発生時間を計測する			
                    float cnt = m_MyStatusAilment[idx].timeResetCnt + TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
                    // Time advances by delta time times the quest speed multiplier, so faster play
                    // speeds tick poison sooner in real time.
                    m_MyStatusAilment[idx].timeResetCnt = cnt;

                    //カウントが終わったら
                    if (m_MyStatusAilment[idx].timeResetCnt > 3f)
                    {
                        // Example: otherEffect 30 with a DamageCutCnt factor of 0.5 gives (int)(30
                        // × 0.5) = 15, and the cut count drops by one per tick. The cut's count is
                        // not checked here, and exhausted entries are removed only by
                        // CheckEndDamageCutCnt after the loop.
                        int pDamage = (int)m_MyStatusAilment[idx].otherEffect;
                        if (damageCutStatus != null)
                        {
                            pDamage = (int)(pDamage * damageCutStatus.otherEffect);
                            damageCutStatus.damageCutCnt--;
                        }

                        //ﾘｾｯﾄ
                        m_MyStatusAilment[idx].timeResetCnt = .0f;
                        //継続ダメージ処理を行う
                        SingletonMonoBehaviour<UnitActionController>.Instance.OtherDamage(pDamage, this, false, false);
                    }
                }
            }
            // Runs only when poison was present. It removes any DamageCutCnt entry whose count the
            // ticks brought to zero or below.
            CheckEndDamageCutCnt();
        }
    }

    /// <summary>
    /// 再生用継続ダメージ計算
    /// </summary>
    protected void CheckRegen()
    {
        // Same timing as CheckPoison, including discarding any time beyond 3 on reset. The amount
        // goes to OtherDamage with the last flag true instead of false, and no damage cut is
        // applied.
        if (CheckActiveStatus(e_KindUnitStatus.Regen))
        {
            for (int idx = (m_MyStatusAilment.Count - 1); idx >= 0; idx--)
            {
                if (m_MyStatusAilment[idx].mainStatus == e_KindUnitStatus.Regen)
                {
                    //ｽｷﾙ発生時間を計測する
                    float cnt = m_MyStatusAilment[idx].timeResetCnt + TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
                    m_MyStatusAilment[idx].timeResetCnt = cnt;

                    //カウントが終わったら
                    if (m_MyStatusAilment[idx].timeResetCnt > 3f)
                    {
                        //ﾘｾｯﾄ
                        m_MyStatusAilment[idx].timeResetCnt = .0f;
                        //継続ダメージ処理を行う
                        SingletonMonoBehaviour<UnitActionController>.Instance.OtherDamage((int)m_MyStatusAilment[idx].otherEffect, this, false, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 状態異常の終了を調べる
    /// </summary>
    protected void CheckEndStatus()
    {
        // Walks backward so that RemoveAt(idx) does not shift entries still to be visited.
        for (int idx = (m_MyStatusAilment.Count - 1); idx >= 0; idx--)
        {
            // Count-based entries are skipped here. They leave only through their own count
            // checks, an explicit end in ChangeStatus, or the clear on Down.
            if (m_MyStatusAilment[idx].mainStatus == e_KindUnitStatus.DamageCutCnt ||
                m_MyStatusAilment[idx].mainStatus == e_KindUnitStatus.Guts)
            {
                continue;
            }

            //ｽｷﾙ発生時間を計測する
            m_MyStatusAilment[idx].timeCnt = QuestUtil.CountFrame(m_MyStatusAilment[idx].timeCnt);

            //カウントが終わったら
            if (m_MyStatusAilment[idx].timeCnt >= m_MyStatusAilment[idx].timeLimit)
            {

                //ノックアウト(気絶)終了
                if (m_MyStatusAilment[idx].mainStatus == e_KindUnitStatus.KnockOut)
                {
                    // The expiring entry is still in the list, so a count of 1 means no other
                    // KnockOut remains. Only then are speeds restored and ChangeAnimation forced;
                    // otherwise ChangeAnimation takes its frozen branch and keeps a non-boss model
                    // halted.
                    bool bEffectEnd = false;

                    if (CheckActiveStatusCnt(e_KindUnitStatus.KnockOut) == 1)
                    {
                        foreach (AnimationState a in m_ChildObj.animation)
                        {
                            a.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(
                                SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
                        }
                        bEffectEnd = true;
                    }

                    //待機へ
                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, m_UnitData.Data.WeaponCd, UnitData.eKindAnimation.None, bEffectEnd);

                    //待機が無い場合は歩く
                    if (!CheckAnimation(m_ChildObj, UnitData.eKindAnimation.Idle))
                    {
                        ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, m_UnitData.Data.WeaponCd, UnitData.eKindAnimation.None, bEffectEnd);
                    }
                }

                //凍結終了
                if (m_MyStatusAilment[idx].mainStatus == e_KindUnitStatus.Freeze)
                {
                    // Same last-entry test as KnockOut, but the unit resumes with Walk directly
                    // without trying Idle first.
                    bool bEffectEnd = false;

                    if (CheckActiveStatusCnt(e_KindUnitStatus.Freeze) == 1)
                    {
                        foreach (AnimationState a in m_ChildObj.animation)
                        {
                            a.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(
                                SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
                        }
                        bEffectEnd = true;
                    }

                    //歩く
                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, m_UnitData.Data.WeaponCd, UnitData.eKindAnimation.None, bEffectEnd);

                }

                // For HpUp and HpDown, max HP is read before removal so the gap between max HP and
                // HpRest can be preserved afterwards.
                bool checkFlag = false;

                float preTmpHp = 0f;
                if (m_MyStatusAilment[idx].mainStatus == e_KindUnitStatus.HpUp ||
                   m_MyStatusAilment[idx].mainStatus == e_KindUnitStatus.HpDown)
                {
                    checkFlag = true;
                    preTmpHp = GetHp();

                }

                //ﾘｽﾄから削除する
                m_MyStatusAilment.RemoveAt(idx);

                if (checkFlag)
                {
                    // Example: GetHp 1200 before and 1000 after removal, with HpRest 900, gives
                    // 1000 − (1200 − 900) = 700. A result below 0 is clamped to 0.
                    HpRest = (int)(GetHp() - (preTmpHp - HpRest));
                    if (HpRest < 0)
                    {
                        HpRest = 0;
                    }
                }
                //ｹﾞｰｼﾞの状態も更新しておく
                if (m_Gauge != null)
                {
                    // Gauge icons and HP status refresh after every expiry, not only HP ones, but
                    // only when a gauge is attached.
                    m_Gauge.UpdateStatus(m_MyStatusAilment);
                    //体力状態の確認
                    UpdateHpStatus();
                }


            }
        }
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void LotteryAttackTarget()
    {
    }


    /// <summary>
    /// タスクを変更する関数
    /// </summary>
    /// <param name="newTask"></param>
    /// <param name="continueFlag">かぶっても実行したかった時用</param>
    public void ChangeTask(e_KindTask newTask, bool continueFlag = false)
    {
        // Without continueFlag, a unit in DownAnim, Down, Lose or Breakaway accepts only DownAnim,
        // Down or Lose. Any other request is dropped and m_TaskBefore is left as it is;
        // continueFlag bypasses the check.
        if (!continueFlag)
        {
            if (m_Task == e_KindTask.DownAnim ||
                m_Task == e_KindTask.Down ||
                m_Task == e_KindTask.Lose ||
                m_Task == e_KindTask.Breakaway)
            {
                if (newTask == e_KindTask.DownAnim ||
                    newTask == e_KindTask.Down ||
                    newTask == e_KindTask.Lose)
                {
                    m_TaskBefore = m_Task;
                    m_Task = newTask;
                }
            }
            else
            {
                m_TaskBefore = m_Task;
                m_Task = newTask;
            }
        }
        else
        {
            m_TaskBefore = m_Task;
            m_Task = newTask;
        }

        //ダウン移行した場合，状態異常を全クリアする
        if (newTask == e_KindTask.Down)
        {
            // Down is accepted from every state, so this clear always goes with a real switch to
            // Down. All effects are discarded, including Guts and damage cuts.
            m_MyStatusAilment.Clear();
            //ゲージの表示も更新しておく
            if (m_Gauge != null)
            {
                m_Gauge.UpdateStatus(m_MyStatusAilment);
            }
        }
    }


    /// <summary>
    /// アニメーションを変更する関数
    /// </summary>
    /// <param name="go">アニメーションする親ゲームオブジェクト</param>
    /// <param name="kind">アニメーションの種類</param>
    /// <param name="weaponId">武器id</param>
    /// <param name="next">次に再生するアニメーション</param>
    public void ChangeAnimation(GameObject go, UnitData.eKindAnimation kind,
                                int weaponId = 0, UnitData.eKindAnimation next = UnitData.eKindAnimation.None
                                , bool isForce = false)
    {
        // Both guards come first, so a dead or down unit keeps its current clip even when isForce
        // is set.
        if (CheckPlayAnimation(go, UnitData.eKindAnimation.Dead, weaponId)) return;  //死亡していたらアニメーションﾁｪﾝｼﾞしない

        if (CheckDownOrDownAnim()) return;      //ダウンしていたらアニメーションﾁｪﾝｼﾞしない


        //凍結状態，気絶状態ではない，又は凍結中でも攻撃を続けさせたい時
        if (!CheckActiveStatus(e_KindUnitStatus.Freeze) && !CheckActiveStatus(e_KindUnitStatus.KnockOut) ||
            isForce)
        {
            // isForce restores speeds first, because an earlier frozen-branch call may have set
            // them to the stop speed. It also lets the clip play while Freeze or KnockOut entries
            // remain.
            if (isForce)
            {
                foreach (AnimationState a in go.animation)
                {
                    a.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(
                        SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
                }
            }

            m_KindPlayAnim = kind;
            AnimationData.PlayAnimation(go, kind, weaponId, UnitData.eKindAnimation.None);
        }

        //死亡中，または凍結中だが死亡からの移行の場合
        else if (kind == UnitData.eKindAnimation.Dead)
        {
            // Dead always gets through a freeze or knock-out, with speeds restored so the clip
            // actually plays.
            foreach (AnimationState a in go.animation)
            {
                a.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(
                    SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
            }

            m_KindPlayAnim = kind;
            AnimationData.PlayAnimation(go, kind, weaponId, UnitData.eKindAnimation.None);
        }

        //気絶中
        else if (CheckActiveStatus(e_KindUnitStatus.Freeze) || 
                 CheckActiveStatus(e_KindUnitStatus.KnockOut))            
        {
            //ボスではなかったらエフェクト以外を止める
            if (go.transform.parent.parent.GetComponent<UnitBase>() != null &&
                go.transform.parent.parent.GetComponent<UnitBase>().MyStanding != UnitData.eKindStanding.BossEnemy)
            {
                // Reached only while frozen or knocked out. The unit two levels above go (per
                // InitParam's model/model layout) must be a non-boss for the stop speed to apply,
                // so boss models keep animating; no new clip is started on this path.
                foreach (AnimationState a in go.animation)
                {
                    a.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(
                        QuestConstants.eKindSpeed.Stop);
                }
            }
        }
    }

    /// <summary>
    /// アニメーションが再生されているか調べて返す
    /// </summary>
    /// <param name="model">調べるアニメーションのマニメに登録されているオブジェクト</param>
    /// <param name="kind">アニメーションの種類</param>
    /// <returns></returns>
    public bool CheckAnimation(GameObject model, UnitData.eKindAnimation kind)
    {
        // Always checks with weapon id 0, unlike CheckPlayAnimation, which takes the weapon id.
        return AnimationData.CheckPlaying(model, kind, 0, UnitData.eKindAnimation.None);
    }

    /// <summary>
    /// アニメーション再生後に次のアニメーションへ遷移する用
    /// </summary>
    /// <param name="go">モデルのオブジェクト．guns等の下に位置するためﾏﾆﾒｼｬｯﾌﾙでﾒｯｼｭは？haveで登録，{kind}で再生するときに呼ぶgoとして渡って来る({this}と渡すと{go->Model}が渡される)</param>
    /// <param name="kind">再生するアニメーション</param>
    /// <param name="weaponId">武器id</param>
    /// <param name="next">次に再生するアニメーション</param>
    /// <param name="faceFlag">同時に変える顔のアニメーションを変更するかのフラグ</param>
    public void ChangeAnimationNext(GameObject go, UnitData.eKindAnimation kind,
                                    int weaponId = 0, UnitData.eKindAnimation next = UnitData.eKindAnimation.None,
                                    bool faceFlag = false)
    {
        // Returns at once, and the switch to next happens frames later. The coroutine stops if
        // this object is deactivated or destroyed.
        StartCoroutine(WaitAndChangeAnimation(go, kind, weaponId, next, faceFlag));
    }

    /// <summary>
    /// AnimationChangeNext関数の実装部分
    /// </summary>
    /// <param name="go"></param>
    /// <param name="kind"></param>
    /// <param name="weaponId"></param>
    /// <param name="next"></param>
    /// <param name="faceFlag"></param>
    /// <returns></returns>
    public IEnumerator WaitAndChangeAnimation(GameObject go, UnitData.eKindAnimation kind,
                                              int weaponId = 0, UnitData.eKindAnimation next = UnitData.eKindAnimation.None,
                                              bool faceFlag = false)
    {

        // Same entry guards as ChangeAnimation, plus refusing outright while frozen or knocked
        // out, since this path has no force option.
        if (CheckPlayAnimation(go, UnitData.eKindAnimation.Dead, weaponId)) yield break;
        if (CheckDownOrDownAnim()) yield break;
        if (CheckActiveStatus(e_KindUnitStatus.Freeze)) yield break;
        if (CheckActiveStatus(e_KindUnitStatus.KnockOut)) yield break;

        bool flagDead = false;

        m_KindPlayAnim = kind;
        AnimationData.PlayAnimation(go, kind, weaponId, UnitData.eKindAnimation.None);

        //死亡orダウンまたは最大再生時間が終了するか引数で指定した再生時間になったら次のｱﾆﾒｰｼｮﾝへ
        while (CheckPlayAnimation(go, kind, weaponId))
        {

            // Waits one frame at a time until the clip stops playing. If the clip loops, next is
            // never reached.
            yield return null;
        }

        // With its default argument, CheckDownOrDownAnim also counts Lose, so a unit that lost
        // during the clip takes the Dead path below.
        if (CheckDownOrDownAnim())
        {
            flagDead = true;
        }

        //ダウンしていない場合は次のアニメーションへ
        if (!flagDead)
        {

            //何かしらのフラグによって凍結は起きる可能性がある
            if (!CheckActiveStatus(e_KindUnitStatus.Freeze))
            {
                // Freeze may have been applied during the wait, in which case next is skipped.
                // KnockOut is not rechecked, and speeds are restored after next starts.
                m_KindPlayAnim = next;
                AnimationData.PlayAnimation(go, next, weaponId, UnitData.eKindAnimation.None);

                foreach (AnimationState a in go.animation)
                {
                    a.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(
                        SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
                }


                //表情変更
                if (faceFlag)
                {
                    ChangeFace(go, next);
                }
            }


        }

        //死亡 or ダウンしていたらﾀﾞｳﾝｱﾆﾒｰｼｮﾝへ移行
        else
        {
            // Princess units stop here without playing Dead.
            if (go.transform.parent.parent.GetComponent<UnitBase>().MyStanding == UnitData.eKindStanding.Princess)
            {
                yield break;
            }

            //死亡/ダウンアニメーション開始を指定した時用に一旦じゅ倍率を元に戻して再生する
            foreach (AnimationState a in go.animation)
            {
                // Speed is restored to the quest speed before Dead starts, then set to the Normal
                // speed for the rest of the clip.
                a.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(
                       SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
            }

            m_KindPlayAnim = UnitData.eKindAnimation.Dead;
            AnimationData.PlayAnimation(go, UnitData.eKindAnimation.Dead, weaponId, UnitData.eKindAnimation.None);

            foreach (AnimationState a in go.animation)
            {
                a.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(
                    QuestConstants.eKindSpeed.Normal);
            }
            //表情変更
            if (faceFlag)
            {
                ChangeFace(go, UnitData.eKindAnimation.Dead);
            }

        }
    }

    /// <summary>
    /// 指定したｱﾆﾒｰｼｮﾝを再生中か調べて返す
    /// </summary>
    /// <param name="go">調べたいモデルオブジェクト</param>
    /// <param name="kind">調べたいｱﾆﾒｰｼｮﾝの種類</param>
    /// <returns></returns>
    public bool CheckPlayAnimation(GameObject go, UnitData.eKindAnimation kind, int weaponId = 0)
    {
        // Every animation guard uses this to detect a Dead clip with the unit's weapon id.
        return AnimationData.CheckPlaying(go, kind, weaponId, UnitData.eKindAnimation.None);
    }

    /// <summary>
    /// 表情（ﾌﾞﾚﾝﾄﾞｼｪｲﾌﾟ）の切り替え
    /// </summary>
    /// <param name="go">モデルのオブジェクト．guns等の下に位置するため検索してから下の子の表情メッシュを変更する</param>
    /// <param name="kind">表情の種類</param>
    public void ChangeFace(GameObject go, UnitData.eKindAnimation kind)
    {
        // Appeal maps to Smile, Damage and Dead map to Ouch, and every other kind maps to Normal.
        // The body face is changed first, through TextureFactory with the string "face
        // (Instance)".
        switch (kind)
        {
            //表情がニコニコ
            case UnitData.eKindAnimation.Appeal:
                TextureFactory.ChangeFaceUV(UnitData.eKindFace.Smile, go, "face (Instance)");
                break;

            //表情が半泣き
            case UnitData.eKindAnimation.Damage:
            case UnitData.eKindAnimation.Dead:
                TextureFactory.ChangeFaceUV(UnitData.eKindFace.Ouch, go, "face (Instance)");
                break;


            //表情が真顔
            default:
                TextureFactory.ChangeFaceUV(UnitData.eKindFace.Normal, go, "face (Instance)");
                break;
        }

        // go is dereferenced below, so the head update is skipped for a null go.
        if (go == null) return;

        //頭部分も表情替え
        UnitBase unit = go.transform.parent.parent.GetComponent<UnitBase>();
        // The head model is taken from the UnitBase two levels above go, so that unit's
        // m_HeadModelObj gets the same face as the body.
        if (unit != null)
        {
            switch (kind)
            {
                //表情がニコニコ
                case UnitData.eKindAnimation.Appeal:
                    TextureFactory.ChangeFaceUVHeadModel(UnitData.eKindFace.Smile, unit.m_HeadModelObj, "face (Instance)");
                    break;

                //表情が半泣き
                case UnitData.eKindAnimation.Damage:
                case UnitData.eKindAnimation.Dead:
                    TextureFactory.ChangeFaceUVHeadModel(UnitData.eKindFace.Ouch, unit.m_HeadModelObj, "face (Instance)");
                    break;


                //表情が真顔
                default:
                    TextureFactory.ChangeFaceUVHeadModel(UnitData.eKindFace.Normal, unit.m_HeadModelObj, "face (Instance)");
                    break;
            }
        }


    }


    /// <summary>
    /// ユニットの頭上のゲージを移動する
    /// </summary>
    /// <param name="ownerTransform">移動する目的</param>
    /// <param name="offset">ずらす数値</param>
    public virtual void MoveGauge(Transform ownerTransform, Vector3 offset = new Vector3())
    {
        // Does nothing without a gauge or an owner. QuestEnvironment places the gauge at the
        // owner's converted screen position, shifted by offset.
        if (m_Gauge != null && ownerTransform != null)
        {
            SingletonMonoBehaviour<QuestEnvironment>.Instance.ConvertToScreenPos(
                ownerTransform, m_Gauge.transform, false, offset);
        }
    }


    //打ち消したりする状態異常の種類なのか
    private bool IsAddOrMinus(e_KindUnitStatusSub subStatus)
    {
        // True for every Add and Sub variant. None and the Mul and Div variants count as
        // multiplicative in the stat getters.
        if (subStatus == e_KindUnitStatusSub.AddAbility ||
            subStatus == e_KindUnitStatusSub.AddESkill ||
            subStatus == e_KindUnitStatusSub.AddLSkill ||
            subStatus == e_KindUnitStatusSub.AddPSkill ||
            subStatus == e_KindUnitStatusSub.SubAbility ||
            subStatus == e_KindUnitStatusSub.SubESkill ||
            subStatus == e_KindUnitStatusSub.SubLSkill ||
            subStatus == e_KindUnitStatusSub.SubPSkill

            )
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// ユーザー管理番号のゲット
    /// </summary>
    ///     ユーザー一位の管理するためにここで返します
    //      4000  0400 - > 40000400
    //      3000  0256 - > 30000256
    /// <returns></returns>
    public int GetUserManagementNumber()
    {
        // Concatenates the standing's integer value with MyNumber padded to at least four digits.
        // Example: standing 3 and number 25 give "3" + "0025" = 30025. Numbers above 9999 keep all
        // their digits.
        string tmpString = ((int)(m_MyStanding)).ToString() + (m_MyNumber.ToString("0000"));

        int ret = int.Parse(tmpString);

        return ret;
    }

    /// <summary>
    /// 攻撃速度ゲット
    /// </summary>
    /// <returns></returns>
    public float GetAps()
    {
        // Order of application: base Aps, then during Battle the ability multiplier and the
        // ToRoundUp of a second ability value, then every multiplicative ApsUp/ApsDown entry, then
        // every additive one.
        float retAps = m_UnitData.Data.Aps;

        // 引数のunitへのパッシブヤリースキル（こちらからの指定）
        if (SingletonMonoBehaviour<QuestMain>.isInstance == true)
        {
            if (SingletonMonoBehaviour<QuestMain>.Instance.Task == QuestConstants.eKindQuestTask.Battle)
            {
                // Selectors 6 and 5 are passed as given, and only the first element of each
                // returned list is used.
                List<float> floatList = QuestAbility.CalcAbilityParam(this, UnitBase.e_KindUnitStatus.ApsUp, 6);
                retAps *= floatList[0];

                List<float> floatListDown = QuestAbility.CalcAbilityParam(this, UnitBase.e_KindUnitStatus.ApsUp, 5);
                retAps += UnitActionController.ToRoundUp(floatListDown[0]);
            }
        }


        // Multiplicative entries use otherEffect as a raw factor, unlike GetHp and
        // GetChargeMaxUpdate, which divide by 100. Example: base 1.0 with one Mul entry of 0.8 and
        // one Add entry of 0.1 gives 1.0 × 0.8 + 0.1 = 0.9 when no ability terms apply.
        foreach(StatusAilment ailment  in m_MyStatusAilment)
        {
            if (ailment.mainStatus == e_KindUnitStatus.ApsUp ||
                ailment.mainStatus == e_KindUnitStatus.ApsDown)
            {
                if (!IsAddOrMinus(ailment.subStatus))
                {
                    retAps *= ailment.otherEffect;
                }

            }
        }

        foreach (StatusAilment ailment in m_MyStatusAilment)
        {
            if (ailment.mainStatus == e_KindUnitStatus.ApsUp ||
                ailment.mainStatus == e_KindUnitStatus.ApsDown)
            {
                if (IsAddOrMinus(ailment.subStatus))
                {
                    retAps += ailment.otherEffect;
                }

            }
        }

        return retAps;
    }

    /// <summary>
    /// HP取得
    /// </summary>
    public float GetHp()
    {
        // Starts from m_HpMax, multiplies by otherEffect/100 for each multiplicative HpUp/HpDown
        // entry, then adds each additive one. Example: max 1000 with Mul 120 and Add 50 gives 1000
        // × 1.2 + 50 = 1250. The float result is not clamped.
        float retHp = m_HpMax;

        foreach (StatusAilment ailment in m_MyStatusAilment)
        {
            if (ailment.mainStatus == e_KindUnitStatus.HpUp ||
                ailment.mainStatus == e_KindUnitStatus.HpDown)
            {
                if (!IsAddOrMinus(ailment.subStatus))
                {
                    retHp *= ailment.otherEffect / 100;
                }

            }
        }

        foreach (StatusAilment ailment in m_MyStatusAilment)
        {
            if (ailment.mainStatus == e_KindUnitStatus.HpUp ||
                ailment.mainStatus == e_KindUnitStatus.HpDown)
            {
                if (IsAddOrMinus(ailment.subStatus))
                {
                    retHp += ailment.otherEffect;
                }

            }
        }

        return retHp;
    }

    //Chargeのゲット
    public float GetChargeMax()
    {
        // A negative value marks the cache stale. Any non-negative value, including zero, is
        // returned as it is.
        if (m_MyChargeMax < 0)
        {
            m_MyChargeMax = GetChargeMaxUpdate();
        }

        return m_MyChargeMax;
    }

    //Chargeのゲット
    public float GetChargeMaxUpdate()
    {

        // Only Dangan units whose quest task value is at least 8 get a computed charge; every
        // other unit returns 10.
        if (m_MyStanding == UnitData.eKindStanding.Dangan && ((int)SingletonMonoBehaviour<QuestMain>.Instance.Task >= 8))
        {

            float ret = m_UnitData.Data.DanganCharge;

            // 引数のunitへのパッシブヤリースキル（相手からの指定）
            if (SingletonMonoBehaviour<QuestMain>.Instance.Task == QuestConstants.eKindQuestTask.Battle)
            {
                // During Battle, the first ability value multiplies the base and the second is
                // subtracted, before any status entries are applied.
                List<float> floatList = QuestAbility.CalcAbilityParam(this, UnitBase.e_KindUnitStatus.ChargeUp, 4);
                ret = ret * floatList[0];

                List<float> floatListDown = QuestAbility.CalcAbilityParam(this, UnitBase.e_KindUnitStatus.ChargeUp, 3);
                ret = ret - floatListDown[0];
            }

            foreach (StatusAilment ailment in m_MyStatusAilment)
            {
                if (ailment.mainStatus == e_KindUnitStatus.ChargeUp ||
                    ailment.mainStatus == e_KindUnitStatus.ChargeDown)
                {
                    if (!IsAddOrMinus(ailment.subStatus))
                    {
                        // Multiplicative entries scale by otherEffect/100, then every additive
                        // entry, Add or Sub alike, subtracts otherEffect/1000. Example:
                        // DanganCharge 5 with Mul 80 and Add 500 gives 5 × 0.8 − 0.5 = 3.5.
                        ret *= ailment.otherEffect / 100;
                    }

                }
            }

            foreach (StatusAilment ailment in m_MyStatusAilment)
            {
                if (ailment.mainStatus == e_KindUnitStatus.ChargeUp ||
                    ailment.mainStatus == e_KindUnitStatus.ChargeDown)
                {
                    if (IsAddOrMinus(ailment.subStatus))
                    {
                        ret -= ailment.otherEffect / 1000;
                    }

                }
            }

            // Results at or below zero become 0.01, so the charge value stays positive.
            if (ret <= 0f)
            {
                ret = 0.01f;
            }

            return ret;
        }

        //ChageのないUnitはなんでもよい小さめの値
        else
        {
            return 10.0f;
        }
    }

    /// <summary>
    /// 状態異常を変更する関数
    /// </summary>
    /// <param name="status">自身に与える状態異常</param>
    /// <param name="subStatus">効果の数値増減用</param>
    /// <param name="endFlag">状態異常の終了</param>
    /// <param name="timeLeft">状態異常の残り秒数</param>
    /// <param name="userNum">誰からの状態異常か(ユーザー管理番号)</param>    
    /// <param name="effect">かかってくる数値</param>
    /// <param name="cutCnt">かかってくる状態異常でﾀﾞﾒｰｼﾞ何回かを変えたい時用</param>
    public void ChangeStatus(e_KindUnitStatus status, e_KindUnitStatusSub subStatus, bool endFlag,
                                 float timeLeft, int userNum, float effect = 0f, int cutCnt = 0)
    {
        if (!endFlag)
        {
            // Friendly units trigger princess talk first: FriendPoison or FriendStatusDown for
            // non-princess units, and PrincessStatusDown for the princess, who gets no message for
            // poison.
            if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingFriend(this))
            {
                if (MyStanding != UnitData.eKindStanding.Princess)
                {
                    if (status == e_KindUnitStatus.Poison)
                    {
                        SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.FriendPoison);
                    }
                    else if (status == e_KindUnitStatus.ApsDown ||
                         status == e_KindUnitStatus.AtkDown ||
                         status == e_KindUnitStatus.CareDown ||
                         status == e_KindUnitStatus.ChargeDown ||
                         status == e_KindUnitStatus.DefDown ||
                         status == e_KindUnitStatus.HpDown ||
                         status == e_KindUnitStatus.RangeDown
                         )
                    {
                        SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.FriendStatusDown);
                    }
                }
                else
                {
                    if (status == e_KindUnitStatus.ApsDown ||
                        status == e_KindUnitStatus.AtkDown ||
                        status == e_KindUnitStatus.CareDown ||
                        status == e_KindUnitStatus.ChargeDown ||
                        status == e_KindUnitStatus.DefDown ||
                        status == e_KindUnitStatus.HpDown ||
                        status == e_KindUnitStatus.RangeDown
                        )
                    {
                        SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.PrincessStatusDown);
                    }
                }
            }

            // DamageCut, DamageCutCnt and Guts never stack. Existing entries of the same main
            // status are removed whatever their source, while every other status stacks and
            // repeated calls add duplicate entries.
            if (status == e_KindUnitStatus.DamageCut ||
                status == e_KindUnitStatus.DamageCutCnt ||
                status == e_KindUnitStatus.Guts)
            {
                for (int i = (m_MyStatusAilment.Count - 1); i >= 0; i--)
                {
                    if (m_MyStatusAilment[i].mainStatus == status)
                    {
                        m_MyStatusAilment.RemoveAt(i);
                    }
                }
            }

            // New entries start with zero elapsed time and a zero tick counter.
            StatusAilment ailment = new StatusAilment(status, subStatus, timeLeft, 0f, 0f, effect, userNum, cutCnt);

            m_MyStatusAilment.Add(ailment);

            if (status == e_KindUnitStatus.HpUp ||
                status == e_KindUnitStatus.HpDown)
            {
                // Only the gauge and HP status are refreshed. HpRest is not adjusted when an HP
                // effect is added, unlike on expiry in CheckEndStatus.
                UpdateHpStatus();
            }

            //タスクが変わらないも状態異常の時はアニメーションを変更する

            if (!CheckDownOrDownAnim() &&
                status == e_KindUnitStatus.KnockOut)
            {
                // The KnockOut entry is already in the list, so ChangeAnimation takes its frozen
                // branch and halts a non-boss model rather than starting Damage. HitKnockBack
                // starts the Damage clip before calling here.
                m_BeforeAnim = m_KindPlayAnim;
                ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Damage, m_UnitData.Data.WeaponCd, UnitData.eKindAnimation.None);
            }


            // Freeze stops every animation state at once, bosses included, unlike
            // ChangeAnimation's frozen branch.
            if (status == e_KindUnitStatus.Freeze)
            {
                foreach (AnimationState a in m_ChildObj.animation)
                {
                    a.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(QuestConstants.eKindSpeed.Stop);
                }
            }
        }
        //状態異常の終わりはﾘｽﾄを調べて一致した物を全て消す
        else
        {
            // Ending removes every entry whose main status, sub status and source all match.
            // Entries from other sources stay.
            for (int idx = (m_MyStatusAilment.Count - 1); idx >= 0; idx--)
            {
                if (m_MyStatusAilment[idx].mainStatus == status &&
                    m_MyStatusAilment[idx].subStatus == subStatus &&
                    m_MyStatusAilment[idx].userManagementNum == userNum)
                {
                    m_MyStatusAilment.RemoveAt(idx);
                }
            }


            // If another Freeze or KnockOut entry still remains, ChangeAnimation halts instead of
            // playing Idle. This path does not reset animation speeds itself.
            if (status == e_KindUnitStatus.Freeze ||
                status == e_KindUnitStatus.KnockOut)
            {

                ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, m_UnitData.Data.WeaponCd, UnitData.eKindAnimation.None);

                //待機が無い場合は歩く
                if (!CheckAnimation(m_ChildObj, UnitData.eKindAnimation.Idle))
                {
                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, m_UnitData.Data.WeaponCd, UnitData.eKindAnimation.None);
                }
            }
        }

        //ｹﾞｰｼﾞの状態も更新しておく
        if (m_Gauge != null)
        {
            // Gauge icons are refreshed after both adding and ending an effect.
            m_Gauge.UpdateStatus(m_MyStatusAilment);
        }
    }

    /// <summary>
    /// ダウン中か確認する関数
    /// </summary>
    /// <param name="loseCheck">Lose状態でもNOなら行動する場合がある為追加　そのまましたいなら無引数で呼び出して！！</param>
    /// <returns></returns>
    public bool CheckDownOrDownAnim(bool loseCheck = false)
    {

        //ダウン中はアニメ変更ﾊﾞﾂ
        if (m_Task == e_KindTask.Down ||
            m_Task == e_KindTask.DownAnim)
        {
            // Down and DownAnim always report true. Lose reports true only when loseCheck is
            // false, which is the default.
            return true;
        }
        else if (m_Task == e_KindTask.Lose && !loseCheck)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// ダメージカットしているのか
    /// </summary>
    public bool CheckDamageCut()
    {
        // True if any DamageCut entry exists, whatever its otherEffect.
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.DamageCut)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// ダメージカットで減らした数値を返す（ここで渡ってくる数値は[回避]の計算を挟んで渡ってきている）
    /// </summary>
    /// <param name="damage"></param>
    public int GetDamageCutValue(int damage)
    {
        // Multiplies by every DamageCut otherEffect, then truncates toward zero. Example: 105 with
        // a factor of 0.7 gives 73.5 and returns 73.
        float cutDamage = damage;

        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.DamageCut)
            {
                cutDamage = cutDamage * s_ail.otherEffect;
            }
        }

        return (int)cutDamage;
    }


    public float GetDamageCutValue(float damage)
    {
        // Float variant of the same product, with no truncation.
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.DamageCut)
            {
                damage = damage * s_ail.otherEffect;
            }
        }

        return damage;
    }


    /// <summary>
    /// ｎ回ダメージ軽減を得る（ここで渡ってくる数値は[回避]の計算を挟んで渡ってきている）
    /// </summary>
    public int GetDamageCutCntValue(int damage)
    {
        // Only DamageCutCnt entries with a positive count apply, and each use costs one count.
        // Exhausted entries are removed before returning; for example, damage 100 with factor 0.5
        // and count 1 returns 50 and removes the entry.
        float cutDamage = damage;

        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.DamageCutCnt)
            {
                if (s_ail.damageCutCnt > 0)
                {
                    cutDamage = cutDamage * s_ail.otherEffect;
                    s_ail.damageCutCnt--;
                }

            }
        }
        CheckEndDamageCutCnt();
        return (int)cutDamage;
    }

    public float GetSkillDamageCutCntValue(float damage)
    {

        // Applies every DamageCutCnt factor without checking or spending counts.
        // DamageCutCountDown spends them separately.
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.DamageCutCnt)
            {
                damage = damage * s_ail.otherEffect;
            }
        }

        return damage;
    }

    /// <summary>
    /// ｎ回ダメージ軽減のカウントを減らす
    /// </summary>
    public void DamageCutCountDown()
    {
        // Decrements every DamageCutCnt count, even ones already at zero, then removes those at or
        // below zero.
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.DamageCutCnt)
            {
                s_ail.damageCutCnt--;
            }
        }
        CheckEndDamageCutCnt();
    }

    /// <summary>
    /// カウントが0になったら削除
    /// </summary>
    public void CheckEndDamageCutCnt()
    {
        // The backward loop keeps RemoveAt from skipping entries.
        for (int i = m_MyStatusAilment.Count - 1; i >= 0; i--)
        {
            StatusAilment s = m_MyStatusAilment[i];
            if (s.mainStatus == e_KindUnitStatus.DamageCutCnt)
            {
                if (s.damageCutCnt <= 0)
                {
                    m_MyStatusAilment.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// ﾀﾞﾒｰｼﾞ上昇を含めたダメージ計算
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    public float GetDamageUp(float damage)
    {
        // Product of every DamageUp factor. With no such entries, the damage passes through
        // unchanged.
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.DamageUp)
            {
                damage *= s_ail.otherEffect;
            }
        }

        return damage;
    }

    /// <summary>
    /// 根性を含めたダメージ計算
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    public float GetGutsValue(float damage)
    {
        // For each Guts entry where HpRest + damage is at least GetHp() and GetHp() − HpRest is at
        // least GetHp() × otherEffect, damage becomes GetHp() − HpRest − GetHp()/100 and the count
        // drops by one. Example: GetHp 1000, HpRest 400, damage 700 and otherEffect 0.5 give 1000
        // ≤ 1100 and 600 ≥ 500, so damage becomes 1000 − 400 − 10 = 590.
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.Guts)
            {
                if (GetHp() <= HpRest + damage &&
                    GetHp() - HpRest >= GetHp() * s_ail.otherEffect)
                {
                    float percentage = GetHp() / 100;
                    damage = GetHp() - HpRest - percentage;
                    s_ail.damageCutCnt--;
                }
            }
        }

        // Guts entries whose count reached zero are removed after every call.
        CheckGutsCnt();

        return damage;
    }

    /// <summary>
    /// スキルから援護で死ぬことがあり得るのかの調査。死ぬならtrueを返す。スキルのパッシブのGuts用。
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    public bool GetSkillGutsFlag(float damage)
    {
        // Same two conditions as GetGutsValue, but it only reports whether they hold and spends no
        // count.
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.Guts)
            {
                if ((GetHp() <= HpRest + damage) &&
                    (GetHp() - HpRest >= GetHp() * s_ail.otherEffect))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// スキルのパッシブを含めたダメージ計算
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    public float GetSkillDamageGutsValue(float damage)
    {
        // Uses m_isSkillGuts instead of the HP-ratio condition and leaves counts untouched.
        // CountDownGutsCnt spends them.
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.Guts)
            {
                if (GetHp() <= HpRest + damage && m_isSkillGuts == true)
                {
                    float percentage = GetHp() / 100;
                    damage = GetHp() - HpRest - percentage;
                }
            }
        }

        //今のところ根性のカウント後に変化するのでここでは根性のカウントはしない。

        return damage;
    }

    /// <summary>
    /// 根性のカウントを減らす
    /// </summary>
    public void CountDownGutsCnt()
    {
        // Decrements every Guts count, then removes entries at or below zero.
        foreach (StatusAilment s_ail in m_MyStatusAilment)
        {
            if (s_ail.mainStatus == e_KindUnitStatus.Guts)
            {
                s_ail.damageCutCnt--;
            }
        }
        CheckGutsCnt();
    }

    /// <summary>
    /// カウントが0になったら削除
    /// </summary>
    private void CheckGutsCnt()
    {
        for (int i = m_MyStatusAilment.Count - 1; i >= 0; i--)
        {
            StatusAilment s = m_MyStatusAilment[i];
            if (s.mainStatus == e_KindUnitStatus.Guts)
            {
                if (s.damageCutCnt <= 0)
                {
                    m_MyStatusAilment.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// 攻撃の対象から外す
    /// </summary>
    /// <param name="unit"></param>
    public void RemoveTarget(UnitBase unit)
    {
        // Matches by standing and number, so every entry equal to unit in those two fields is
        // removed from both lists. The attack list is then refilled from the remaining candidates.
        for (int i = m_HitAreaTargets.Count - 1; i >= 0; i--)
        {
            if (m_HitAreaTargets[i].MyStanding == unit.MyStanding
                && m_HitAreaTargets[i].MyNumber == unit.MyNumber)
            {
                m_HitAreaTargets.RemoveAt(i);
            }
        }

        for (int i = m_AttackTargets.Count - 1; i >= 0; i--)
        {
            if (m_AttackTargets[i].MyStanding == unit.MyStanding
                && m_AttackTargets[i].MyNumber == unit.MyNumber)
            {
                m_AttackTargets.RemoveAt(i);
            }
        }

        ReplenishmentTarget();
    }

    /// <summary>
    /// 攻撃対象の補充
    /// </summary>
    protected void ReplenishmentTarget()
    {
        // Scans candidates from the end and stops once the attack list holds AtkCountMax units. A
        // candidate is added only if no attack target shares its standing and number and
        // UnitManager reports it as an enemy. Example: cap 2, targets [A], candidates [A, B, C]: C
        // is added, the cap is reached and B is never considered.
        for (int i = m_HitAreaTargets.Count - 1; i >= 0; i--)
        {
            //攻撃対象数が満たされていれば抜ける
            if (m_AttackTargets.Count >= AtkCountMax) break;

            //basesフラグを立てる
            bool bases = true;

            //判定中の対象が自身の攻撃対象に含まれていないか
            for (int j = m_AttackTargets.Count - 1; j >= 0; j--)
            {
                if (m_HitAreaTargets[i].MyStanding == m_AttackTargets[j].MyStanding
                    && m_HitAreaTargets[i].MyNumber == m_AttackTargets[j].MyNumber)
                {
                    bases = false;
                    break;
                }
            }

            //basesフラグがたっている場合は補填をする
            if (bases && SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, m_HitAreaTargets[i]))
            {
                m_AttackTargets.Add(m_HitAreaTargets[i]);
            }
        }

    }

    /// <summary>
    /// HP状態を更新して変更されていたら振る舞いを変更する
    /// </summary>
    public void UpdateHpStatus()
    {
        // Does nothing without a gauge. The HP status is read from the gauge after it redraws, so
        // the gauge must reflect current HP first.
        if (m_Gauge != null)
        {
            m_Gauge.UpdateHpGauge();

            e_KindHpStatus newStatus = m_Gauge.GetKindHpStatus();

            //切り替える必要があるか調べて切り替える
            if (m_HpStatus != newStatus)
            {

                m_HpStatusBefore = m_HpStatus;
                m_HpStatus = newStatus;

                // The subclass hook runs before any talk. Talk is sent only for a change into
                // Danger by the princess or a boss.
                ChangeHpStatus();

                if (m_MyStanding == UnitData.eKindStanding.Princess)
                {
                    if (newStatus == e_KindHpStatus.Danger)
                    {
                        SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.PrincessHp30Per);
                    }
                }
                else if (m_MyStanding == UnitData.eKindStanding.BossEnemy)
                {
                    if (newStatus == e_KindHpStatus.Danger)
                    {
                        SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.BossHp30Per);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rolls a chance for owner's hit to knock this unit out. Ordinary enemies with MoveType 13 or
    /// 14 are skipped, and nothing happens until the tutorial state index is at least 7.
    /// </summary>
    public void HitKnockBack(UnitBase owner)
    {
        //雑魚は感電しない
        if (m_MyStanding == UnitData.eKindStanding.Enemy)
        {
            if (((DataEnemy)((object)this.UnitData)).MoveType == 13)
            {
                return;
            }
            if (((DataEnemy)((object)this.UnitData)).MoveType == 14)
            {
                return;
            }
        }
        if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex >= 7)
        {
            // Each unit's effective defence is built from base Def through
            // QuestAbility.CalcSkillParam. The inputs are ability values with selectors 1 and 2,
            // plus leader, princess and enemy skill values, where the selector 1 results for DefUp
            // and DefDown are summed and the selector 2 results multiplied.
            int ownerDefStatusEnd = owner.UnitData.Data.GetStatus(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both);
            int damageDefStatusEnd = m_UnitData.Data.GetStatus(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both);

            float ownerDefUp = QuestAbility.CalcAbilityParam(owner, e_KindUnitStatus.DefUp, 1)[0];
            float ownerPerDefUp = QuestAbility.CalcAbilityParam(owner, e_KindUnitStatus.DefUp, 2)[0];

            float lsDefEnd = QuestLeaderSkill.CalcLeaderSkillParam(owner, e_KindUnitStatus.DefUp, 1) +
                             QuestLeaderSkill.CalcLeaderSkillParam(owner, e_KindUnitStatus.DefDown, 1);
            float perLsDefEnd = QuestLeaderSkill.CalcLeaderSkillParam(owner, e_KindUnitStatus.DefUp, 2) *
                                QuestLeaderSkill.CalcLeaderSkillParam(owner, e_KindUnitStatus.DefDown, 2);

            float psDefEnd = QuestPrincessSkill.CalcPrincessSkillParam(owner, e_KindUnitStatus.DefUp, 1) +
                             QuestPrincessSkill.CalcPrincessSkillParam(owner, e_KindUnitStatus.DefDown, 1);
            float perPsDefEnd = QuestPrincessSkill.CalcPrincessSkillParam(owner, e_KindUnitStatus.DefUp, 2) *
                                QuestPrincessSkill.CalcPrincessSkillParam(owner, e_KindUnitStatus.DefDown, 2);

            float esDefEnd = QuestEnemySkill.CalcEnemySkillParam(owner, e_KindUnitStatus.DefUp, 1) +
                             QuestEnemySkill.CalcEnemySkillParam(owner, e_KindUnitStatus.DefDown, 1);
            float perEsDefEnd = QuestEnemySkill.CalcEnemySkillParam(owner, e_KindUnitStatus.DefUp, 2) *
                                QuestEnemySkill.CalcEnemySkillParam(owner, e_KindUnitStatus.DefDown, 2);


            float selfDefUp = QuestAbility.CalcAbilityParam(this, e_KindUnitStatus.DefUp, 1)[0];
            float selfPerDefUp = QuestAbility.CalcAbilityParam(this, e_KindUnitStatus.DefUp, 2)[0];

            float lsDefBefore = QuestLeaderSkill.CalcLeaderSkillParam(this, e_KindUnitStatus.DefUp, 1) +
                             QuestLeaderSkill.CalcLeaderSkillParam(this, e_KindUnitStatus.DefDown, 1);
            float perLsDefBefore = QuestLeaderSkill.CalcLeaderSkillParam(this, e_KindUnitStatus.DefUp, 2) *
                                QuestLeaderSkill.CalcLeaderSkillParam(this, e_KindUnitStatus.DefDown, 2);

            float psDefBefore = QuestPrincessSkill.CalcPrincessSkillParam(this, e_KindUnitStatus.DefUp, 1) +
                             QuestPrincessSkill.CalcPrincessSkillParam(this, e_KindUnitStatus.DefDown, 1);
            float perPsDefBefore = QuestPrincessSkill.CalcPrincessSkillParam(this, e_KindUnitStatus.DefUp, 2) *
                                QuestPrincessSkill.CalcPrincessSkillParam(this, e_KindUnitStatus.DefDown, 2);

            float esDefBefore = QuestEnemySkill.CalcEnemySkillParam(this, e_KindUnitStatus.DefUp, 1) +
                             QuestEnemySkill.CalcEnemySkillParam(this, e_KindUnitStatus.DefDown, 1);
            float perEsDefBefore = QuestEnemySkill.CalcEnemySkillParam(this, e_KindUnitStatus.DefUp, 2) *
                                QuestEnemySkill.CalcEnemySkillParam(this, e_KindUnitStatus.DefDown, 2);

            int ownerDef = (int)QuestAbility.CalcSkillParam(ownerDefStatusEnd, ownerDefUp, ownerPerDefUp, lsDefEnd + psDefEnd + esDefEnd, perLsDefEnd * perPsDefEnd * perEsDefEnd);
            int damageDef = (int)QuestAbility.CalcSkillParam(damageDefStatusEnd, selfDefUp, selfPerDefUp, lsDefBefore + psDefBefore + esDefBefore, perLsDefBefore * perPsDefBefore * perEsDefBefore);

            // Chance in percent is (0.1 + 0.1 × ownerDef / (2 × damageDef)) × 100. Equal defences
            // give 15, and an owner with twice the defence gives 20.
            float percentage = (0.1f + 0.1f * (ownerDef / (damageDef * 2f))) * 100f;

            //レガシー筋肉
            if (m_MyStanding == UnitData.eKindStanding.BossEnemy)
            {
                // A boss whose Shock_resist_effect parses to a non-negative number has the chance
                // scaled by that value / 100. Empty or null values leave it unchanged.
                DataEnemy enemy = (DataEnemy)((object)m_UnitData);
                if (enemy != null && enemy.Shock_resist_effect != null && enemy.Shock_resist_effect != string.Empty &&
                float.Parse(enemy.Shock_resist_effect) >= 0)
                {
                    percentage = percentage * (float.Parse(enemy.Shock_resist_effect) / 100f);
                }
            }

            //弾タイプとStanding依存
            if (owner.UnitData.Data.BulletCd == 6)		//ワイヤー
            {
                // Owner bullet codes 6, 5 and 2 divide the chance by 5, 3 and 3. Example: 15 with
                // code 5 becomes 5.
                percentage = percentage / 5;
            }
            if (owner.UnitData.Data.BulletCd == 5)    //機関銃
            {
                percentage = percentage / 3;
            }
            if (owner.UnitData.Data.BulletCd == 2)
            {
                percentage = percentage / 3;
            }

            // Random.Range(0, 100) on ints yields 0 to 99. After rounding, a chance of 0 never
            // triggers and 100 or more always does.
            int intPercentage = UnitActionController.ToRoundUp(percentage);
            
            int decimalGetValue = UnityEngine.Random.Range(0, 100);
            if (decimalGetValue < intPercentage)
            {
                ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Damage, m_UnitData.Data.WeaponCd, UnitData.eKindAnimation.None);
                // KnockOut is given a limit of 2 and tagged with owner's management number, so it
                // can be ended per source.
                ChangeStatus(e_KindUnitStatus.KnockOut, e_KindUnitStatusSub.None, false,
                       2f, owner.GetUserManagementNumber());

                // Enemies and bosses record the knock-out in both shock counters on their
                // DataEnemy data.
                if (m_MyStanding == UnitData.eKindStanding.Enemy ||
                    m_MyStanding == UnitData.eKindStanding.BossEnemy)
                {
                    //攻撃で気絶したので，一定時間攻撃できない
                    DataEnemy selfEnemy = ((DataEnemy)((object)m_UnitData));
                
                    //気絶した回数を加算
                    selfEnemy.EnemyShockCnt++;
                    selfEnemy.EnemyShockCnt2++;
                }
            }
        }
    }

    /// <summary>
    /// Plays the guard sound when any DefUp entry is active. No damage is handled here.
    /// </summary>
    public void ReceivedDamage()
    {
        //パリィの音を鳴らす
        if (CheckActiveStatus(UnitBase.e_KindUnitStatus.DefUp))
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Guard);
        }
    }

    /// <summary>
    /// Stores the value without clamping and redraws the skill gauge if one is attached.
    /// </summary>
    public void SetSkillRest(float num)
    {
        m_SkillRest = num;
        if (m_Gauge != null)
        {
            m_Gauge.UpdateSkillGauge();
        }
    }

    /// <summary>
    /// Defaults to false; subclasses override these queries.
    /// </summary>
    public virtual bool IsBoss()
    {
        return false;
    }

    public virtual bool IsRareBoss()
    {
        return false;
    }

    public virtual bool IsHaveSkill()
    {
        return false;
    }

    /// <summary>
    /// Borrows the gauge transform to convert this unit's position plus a random offset to screen
    /// space, reads the result, then restores the gauge's former parent and position; a gauge is
    /// required. The offset x is 0 to 27 in steps of 3, negated when a second 0–9 roll is even, and
    /// y is 0 to 27 in steps of 3.
    /// </summary>
    public virtual Vector3 GetDamagePos()
    {
        Transform oldParent = m_Gauge.transform.parent;
        Vector3 oldLocalPos = m_Gauge.transform.GetPos();

        Vector3 damageGoPos = new Vector3();

        damageGoPos.x = UnityEngine.Random.Range(0, 10) * 3;
        if (UnityEngine.Random.Range(0, 10) % 2 == 0)
        {
            damageGoPos.x *= -1;
        }

        damageGoPos.y = UnityEngine.Random.Range(0, 10) * 3;
        damageGoPos.z = 0f;

        SingletonMonoBehaviour<QuestEnvironment>.Instance.ConvertToScreenPos(transform, Gauge.transform, false, damageGoPos);

        damageGoPos = Gauge.transform.GetPos();

        Gauge.transform.AttachParent(oldParent, oldLocalPos);
        return damageGoPos;
    }

    /// <summary>
    /// Called by UpdateHpStatus after m_HpStatus changes. It is empty here.
    /// </summary>
    virtual protected void ChangeHpStatus()
    {
    }

    /// <summary>
    /// Empty collision hooks for subclasses.
    /// </summary>
    virtual protected void OnCollisionEnterMessage(object obj)
    {
    }
    virtual protected void OnCollisionExitMessage(object obj)
    {
    }

    public virtual void EndAction()
    {
    }






    /// <summary>
    /// 攻速が更新されているかの検査
    /// </summary>
    protected void CheckAps()
    {
        //範囲外になっていたら処理を行う
        if (m_MyAps < 0f)
        {
            // A negative cache is recomputed at once. Otherwise at most one UnitManager request is
            // outstanding per unit, and UpdateApsCallback both refreshes m_MyAps and clears the
            // wait flag.
            UpdateApsCallback();
        }
        //待ちがかかっているなら処理しない
        else
        {
            if (m_IsApsCheckWait) return;

            m_IsApsCheckWait = true;
            SingletonMonoBehaviour<UnitManager>.Instance.CheckAps(UpdateApsCallback);
        }
    }

    /// <summary>
    /// myApsを更新する．
    /// </summary>
    public void UpdateApsCallback()
    {
        m_MyAps = GetAps();
        m_IsApsCheckWait = false;
    }



    /// <summary>
    /// チャージ最大値が更新されているかの検査
    /// </summary>
    protected void CheckChargeMax()
    {
        //範囲外になっていたら処理を行う
        if (m_MyChargeMax < 0f)
        {
            // Same scheme as CheckAps, applied to the charge cache.
            UpdateChargeMaxCallback();
        }
        else
        {
            //待ちがかかっているなら処理しない
            if (m_IsChargeMaxWait) return;

            m_IsChargeMaxWait = true;
            SingletonMonoBehaviour<UnitManager>.Instance.CheckChargeMax(UpdateChargeMaxCallback);
        }
    }

    /// <summary>
    /// myChargeMaxを更新する．
    /// </summary>
    public void UpdateChargeMaxCallback()
    {
        // Recomputes with GetChargeMaxUpdate, bypassing GetChargeMax's cache test.
        m_MyChargeMax = GetChargeMaxUpdate();
        m_IsChargeMaxWait = false;
    }

    /// <summary>
    /// 自分を倒した相手が敵だった場合の，相手の種類をセットする
    /// </summary>
    /// <param name="KillUnitType"></param>
    public void SetKillUnitType(int KillUnitType)
    {
        m_KillUnitType = KillUnitType;
    }

    /// <summary>
    ///  自分を倒した弾の属性をセットする
    /// </summary>
    /// <param name="KillUnitBalletType"></param>
    public void SetKillBalletType(int KillUnitBalletType)
    {
        m_KillUnitBalletType = KillUnitBalletType;
    }

    /// <summary>
    /// Dangan属性の時の撃ってきたユニットのStandingをセット
    /// </summary>
    /// <param name="KillUnitMyStanding"></param>
    public void SetKillMyStanding(int KillUnitMyStanding)
    {
        m_KillUnitMyStanding = KillUnitMyStanding;
    }
}
