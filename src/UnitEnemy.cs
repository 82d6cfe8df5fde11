/*
 * Builds an enemy unit's runtime state and its attached effect objects from its DataEnemy, then
 * drives it every frame from Update. Update runs a task state machine, skill charging,
 * status-ailment timers and hit-count windows. SetParam must run first, then InitEnemy for a fresh
 * spawn or InitSaveEnemy for a restored one, because both cast m_UnitData to DataEnemy and almost
 * everything later reads m_EnemyData. Collision messages fill the target and hit-friend lists, and
 * those lists move the unit between Walk, Wait and Action. Subclasses supply walking, targeting,
 * hit areas, breakaway and effects through virtual and abstract hooks, and the down path ends in
 * the EndDownAnim coroutine and DownReport.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses must implement AddHitAreaTarget. The other hooks (SetGauge, RefrectionOffset, Walk,
/// LookAt, OtherAction, EnemyLotteryAttackTarget, Breakaway, PlayEffect, PlaySkillEffect,
/// EndSkillEffect, DownReport) are empty here, so an enemy that overrides none of them stands still
/// and never picks a target.
/// </summary>
public abstract class UnitEnemy : UnitBase
{
    public enum eKindArea
    {
        Left,
        LeftCenter,
        Center,
        RightCenter,
        Right,
        None
    }

    /// <summary>
    /// Dodge state used by Wait. From None (or any unknown value) Wait picks Right or Left. From
    /// Right it picks Left or Stay. Left and Stay make no further choice. Collision exits and
    /// RemoveHitFriend put it back to None once no hit friends remain.
    /// </summary>
    public enum eKindDodgeDir
    {
        None,
        Right,
        Left,
        Stay
    }

    /// <summary>
    /// Latched true once the down has been reported to UnitManager. EndDownAnim checks it so the
    /// report, blink and DownReport run once per life. InitEnemy clears it and InitSaveEnemy sets
    /// it from the saved task.
    /// </summary>
    private bool m_FlagDown;
    /// <summary>
    /// Starts true and is cleared the first time DownAnim calls PlayEffect, so the down effect
    /// plays at most once. Neither init method sets it back to true.
    /// </summary>
    protected bool m_FlagPlayDownEffect = true;
    /// <summary>
    /// Set by ActionDangan and ActionDanganStalker. When true, the DownAnim transition in CheckAnim
    /// skips the Dead animation, the countdown stop and EndBoss, and DownAnim skips PlayEffect.
    /// EndDownAnim also uses it to pick the dummy path.
    /// </summary>
    protected bool m_NotKill;
    /// <summary>
    /// True exactly when EnemySkillList had at least one entry at init. It gates CheckSkill in
    /// Update, the creation of m_SkillUseEffect and the result of IsHaveSkill.
    /// </summary>
    protected bool m_FlagEnemySkill;
    /// <summary>
    /// Shared skill effect parented under this enemy and kept inactive until ActiveSkillUseEffect
    /// turns it on. It is created only when m_FlagEnemySkill is set, so for skill-less enemies it
    /// stays null.
    /// </summary>
    protected GameObject m_SkillUseEffect;
    /// <summary>
    /// Spawn coordinates chosen by InitEnemy, or restored from the save by InitSaveEnemy. They are
    /// copied into m_InitPos, and CheckPointSE relies on move types 13 and 14 starting at x = ±4.
    /// </summary>
    protected float m_StartPosX;
    protected float m_StartPosY;
    /// <summary>
    /// Marker object instantiated from an EnemyManagerClass prefab, chosen by RareEnemyFlag or
    /// EnemySpecialCd. It stays null when neither selects one, so every use is null-checked.
    /// </summary>
    protected GameObject m_SpEffect;
    /// <summary>
    /// Second marker created only for EnemySpecialCd 4. It starts hidden, and Update swaps it in
    /// for m_SpEffect once the enemy is down with HP at or below HpRest.
    /// </summary>
    protected GameObject m_NiceEffect;
    protected DataEnemy m_EnemyData;
    [SerializeField]
    protected eKindDodgeDir m_DodgeDir;
    [SerializeField]
    protected float m_DodgeStartX;
    [SerializeField]
    protected float m_CntWait;
    [SerializeField]
    protected List<UnitEnemy> m_HitFriends = new List<UnitEnemy>();
    /// <summary>
    /// True from the frame the skill charge completes until ResetActiveEnemySkill clears it. While
    /// it is true, CheckSkill neither charges nor picks a new skill.
    /// </summary>
    protected bool m_FlagUseSkill;
    /// <summary>
    /// Transform that CheckTask nudges along z every frame. SetParam points it at this transform,
    /// and both init methods then point it at the model's parent.
    /// </summary>
    protected Transform m_Collider;
    /// <summary>
    /// Toggled every CheckTask call so the nudge alternates between +0.001 and -0.001 on z. The
    /// collider therefore returns to its position every two frames instead of drifting.
    /// </summary>
    protected bool m_FlagCollider;
    /// <summary>
    /// Skill currently charging or in use, taken from EnemySkillList. It is null while no skill has
    /// been chosen, and CheckSkill branches on that.
    /// </summary>
    protected DataEnemy.EnemySkillParams m_ActiveEnemySkill;
    protected List<ShieldMain> m_MyShields = new List<ShieldMain>();
    //コンボ
    protected int m_HitDangan5sCnt;    //コンボ数
    /// <summary>
    /// Each count field keeps the largest size its list reached since the last HitDanganReset, so
    /// it does not fall when entries expire.
    /// </summary>
    protected int m_HitDangan10sCnt;    //コンボ数
    protected int m_HitDangan15sCnt;    //コンボ数
    /// <summary>
    /// AddHitDangan appends 5, 10 and 15 to these lists. CheckHitCnt lowers every entry each frame
    /// through QuestUtil.MinusCountFrame and removes it at zero or below, so a list's size is the
    /// number of hits still inside that window.
    /// </summary>
    protected List<float> m_HitDangan5s = new List<float>();    //5秒間のダメージ数
    protected List<float> m_HitDangan10s = new List<float>();    //10秒間のダメージ数
    protected List<float> m_HitDangan15s = new List<float>();    //15秒間のダメージ数
    /// <summary>
    /// Effect objects tied to the current cancel-type skill. They are destroyed and the list
    /// cleared when a new skill is chosen and on every frame the enemy is down.
    /// </summary>
    protected List<GameObject> m_CancelSkillEffectList = new List<GameObject>();
    /// <summary>
    /// Knockout marker created lazily on the first knocked-out frame, reused after that, and
    /// destroyed in OnDestroy.
    /// </summary>
    protected GameObject m_KnockbackEffect;
    /// <summary>
    /// Id of the skill last executed, set from outside through SetPreExecSkill.
    /// ResetActiveEnemySkill and InitEnemy set it back to 0.
    /// </summary>
    protected int m_PreExecSkill;
    /// <summary>
    /// One-shot latch so CheckPointSE plays its notice sound at most once per enemy.
    /// </summary>
    private bool isPointNoticeSe;
    /// <summary>
    /// Per-skill start effects keyed by m_SkillId. Dictionary.Add throws on a repeated key, so
    /// skill ids within one EnemySkillList must be distinct. ActiveSkillUseEffect prefers an entry
    /// here over m_SkillUseEffect.
    /// </summary>
    private Dictionary<int, GameObject> m_StartSkillEffectList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Latch so PlayEnemyBasterVoice runs only once, on the first down frame with HP at or below
    /// HpRest.
    /// </summary>
    private bool isPrinseccSe;    // 守るくんを倒す時に流す音声を流しているかどうか

    /// <summary>
    /// Effect shown in place of the model for move types 15 and 16, which start with the model and
    /// its BoxCollider disabled.
    /// </summary>
    public GameObject m_HideObj;

    public int PreExecSkill
    {
        get
        {
            return m_PreExecSkill;
        }
    }

    public void SetPreExecSkill(int skillId)
    {
        m_PreExecSkill = skillId;
    }

    /// <summary>
    /// Direction of the CheckEffect colour pulse: true fades green and blue down, false brings them
    /// back up. One flag is shared by every material.
    /// </summary>
    protected bool m_ColorFlag = true;
    /// <summary>
    /// The knockback effect is created through EnemyManagerClass rather than by this class's init
    /// code, so it is destroyed explicitly here along with the enemy.
    /// </summary>
    private void OnDestroy()
    {
        if (m_KnockbackEffect != null)
        {
            Destroy(m_KnockbackEffect);
            m_KnockbackEffect = null;
        }
    }

    /// <summary>
    /// Must run before InitEnemy or InitSaveEnemy, which cast m_UnitData to DataEnemy; a value of
    /// another UnitData type makes that cast throw InvalidCastException.
    /// </summary>
    public void SetParam(DataEnemy data)
    {
        m_UnitData = data;
        m_Collider = transform;
    }

    /// <summary>
    /// Fresh spawn. Resets runtime fields from the data, builds every attached effect hidden under
    /// this transform, sizes the hit area, scales the model, places special markers and picks the
    /// start position by MoveType. bossChildFlag is only passed on to SetPosX.
    /// </summary>
    public void InitEnemy(int num, bool bossChildFlag = false)
    {
        m_EnemyData = (DataEnemy)m_UnitData;
        m_EnemyData.MyObj = this;
        m_FlagDown = false;
        m_NotKill = false;
        m_MyNumber = num;
        m_EnemyData.MyNumber = num;
        m_Task = e_KindTask.Init;
        m_WalkSpeed = m_UnitData.MoveSpeed;
        m_AtkCountMax = m_UnitData.Data.AtkCountMax;
        m_AttackFrameCnt = 0f;

        // These weapon codes set m_ActionNum to 1, and every other code sets 0.
        // OnCollisionEnterMessage uses it to choose targets: 0 collects friend-standing units and
        // 1 collects enemy-standing units, and UnitActionController.Action receives it too.
        switch (m_UnitData.Data.WeaponCd)
        {
            case 20901:
            case 20902:
            case 20903:
            case 10009:
                m_ActionNum = 1;
                break;
            default:
                m_ActionNum = 0;
                break;
        }

        m_FlagUseSkill = false;		//スキル使用フラグを設定
        m_PreExecSkill = 0;

        // In a raid, HpRest holds the damage already taken before this battle. For example, HpMax
        // 10000 and NowHp 7000 give 3000. Outside raids it is 0. Update compares GetHp() against
        // it, and AddScores subtracts GetHp() from it.
        m_HpMax = m_UnitData.Data.Hp;
        if ( SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle )
        {
            m_HpRest = m_HpMax - m_UnitData.Data.NowHp;
        }
        else
        {
            m_HpRest = 0;
        }

        m_NowHp = m_UnitData.Data.NowHp;

        // New lists each init, so targets from an earlier life of this object are dropped.
        m_AttackTargets = new List<UnitBase>();
        m_HitAreaTargets = new List<UnitBase>();

        m_Dir = e_KindDir.Bottom;

        m_CustomDirParam = 270f;

        m_Move = 0f;

        if (m_EnemyData.EnemySkillList.Count > 0)
        {
            m_FlagEnemySkill = true;
        }
        else
        {
            m_FlagEnemySkill = false;
        }

        // Starts on the Walk animation and face. The Walk case in CheckAnim only reacts to a task
        // change, so the initial pose is set here.
        ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
        ChangeFace(m_ChildObj, UnitData.eKindAnimation.Walk);

        SetGauge();

        // A skill-less enemy never gets m_SkillUseEffect, so GetIsSkillActive and
        // ActiveSkillUseEffect's fallback need m_FlagEnemySkill to be true.
        if (m_FlagEnemySkill)
        {
            SetSkillRest(0);

            m_SkillUseEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.SkillEffect, 0, "boss_skill_eff");
            m_SkillUseEffect.transform.parent = transform;
            m_SkillUseEffect.transform.localPosition = Vector3.zero;
            m_SkillUseEffect.transform.localScale = Vector3.one;
            m_SkillUseEffect.SetActive(false);
        }

        // One hidden start effect per skill that names an asset. Skills with a null or empty
        // start_asset_name get none and fall back to m_SkillUseEffect when activated.
        for (int i = 0; i < m_EnemyData.EnemySkillList.Count; i++)
        {
            DataEnemy.EnemySkillParams data = m_EnemyData.EnemySkillList[i];
            if (data.m_EnemySkill.start_asset_name == null)
                continue;
            if (data.m_EnemySkill.start_asset_name == string.Empty)
                continue;
            GameObject effect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.SkillEffect, 0, data.m_EnemySkill.start_asset_name);
            effect.transform.parent = transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            effect.SetActive(false);
            m_StartSkillEffectList.Add(data.m_SkillId, effect);
        }

        // Builds the hide object only when the data names one. Otherwise m_HideObj stays null, and
        // the move-type 15/16 code checks for that.
        if (m_EnemyData.Hide_obj_effect != null && m_EnemyData.Hide_obj_effect != string.Empty)
        {
            m_HideObj = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.SkillEffect, 0, m_EnemyData.Hide_obj_effect);
            m_HideObj.transform.parent = transform;
            m_HideObj.transform.localPosition = Vector3.zero;
            m_HideObj.transform.localScale = Vector3.one;
            m_HideObj.SetActive(false);
        }

        // QuestHitAreaFactory supplies the box for this enemy. It is copied into the BoxCollider
        // and also kept in m_HitAreaSize.
        QuestHitAreaFactory.HitAreaParam hitAreaParam = QuestHitAreaFactory.GetHitArea(this);
        m_HitArea.size = hitAreaParam.size;
        m_HitArea.center = hitAreaParam.center;
        m_HitAreaSize = hitAreaParam.size;

        // Iterating a Transform visits only direct children, so only the model's direct children
        // are scaled. For example, EnemyScale 1.2 turns a child at scale 1 into 1.2, and deeper
        // descendants follow through their parents.
        foreach (Transform child in m_ChildObj.transform) {
            child.localScale = new Vector3(child.localScale.x * m_EnemyData.EnemyScale, child.localScale.y * m_EnemyData.EnemyScale, child.localScale.z * m_EnemyData.EnemyScale);
        }


        // Set to 1.5 only for EnemySpecialCd 2. It lifts the markers: z = -(EnemyHeadPosY *
        // typeScale), so a head position of 2.0 gives -3.0 for that code and -2.0 otherwise.
        float typeScale = 1.0f;
        // RareEnemyFlag 1 takes precedence over EnemySpecialCd. Codes 3, 0 and any code not listed
        // leave m_SpEffect null.
        if (m_EnemyData.RareEnemyFlag == 1)
            m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareEnemy);
        else {
            switch (m_EnemyData.EnemySpecialCd) {
                case 1:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.CrazyEnemy);
                    break;

                case 2:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BigEnemy);
                    typeScale = 1.5f;
                    break;

                case 4:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.TargetEnemy);
                    m_NiceEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.HuntEnemy);
                    break;

                case 5:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BigPointEnemy);
                    break;

                case 6:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.NotPointEnemy);
                    break;

                default:
                    break;
            }
        }
        // Markers are parented first and then placed in world space at this enemy's x and y. Code
        // 4 keeps the enemy's own z, and the other codes use the head height.
        if (m_SpEffect != null) {

            m_SpEffect.transform.parent = transform;
            // ターゲから出現する雑魚敵は高さの補正を行わない
            if ( m_EnemyData.EnemySpecialCd == 4 ) {
                m_SpEffect.transform.position = new Vector3( gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
            }
            else {
                m_SpEffect.transform.position = new Vector3( gameObject.transform.position.x, gameObject.transform.position.y, -(m_EnemyData.EnemyHeadPosY * typeScale));
            }
            m_SpEffect.transform.localScale = Vector3.one;

            // Move types 15 and 16 start hidden, so their marker is hidden with the model.
            if(EnemyData.MoveType == 15 || EnemyData.MoveType == 16){
                m_SpEffect.SetActive(false);
            }
        }
        // Uses the same head-height z as the non-4 markers, even though it exists only for code 4.
        if (m_NiceEffect != null) {
            m_NiceEffect.transform.parent = transform;
            m_NiceEffect.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -(m_EnemyData.EnemyHeadPosY * typeScale));
            m_NiceEffect.transform.localScale = Vector3.one;
            m_NiceEffect.SetActive(false);
        }

        // Move types 8 and 9 start at x = -4 or 4, chosen at random because Random.Range with ints
        // excludes the upper bound and so returns 0 or 1.
        if (m_EnemyData.MoveType == 9 || m_EnemyData.MoveType == 8)
        {
            float[] x = { -4f, 4f };
            m_StartPosX = x[UnityEngine.Random.Range(0, x.Length)];
            // The int overload of Random.Range returns 0 to 10, so fCharm runs 0.0 to 1.0 and
            // fCharm - 0.5 shifts the lower bound by up to half a unit either way.
            int charm = UnityEngine.Random.Range(0, 11);
            float fCharm = charm / 10f;
            // For example, charm 3 gives fCharm 0.3, and the float Range then picks y between
            // about -3.0 and 5.0. With charm 10 the lower bound is about -2.3.
            m_StartPosY = UnityEngine.Random.Range(-2.8000002f + (fCharm - 0.5f), 5.0f);
            transform.position = new Vector3(m_StartPosX, m_StartPosY, transform.position.x);
        }
        else if (m_EnemyData.MoveType == 13)
        {
            // EnemyInterVal chooses m_StartPosX for types 13 and 14 from handedness and from where
            // other enemies stand. Y is then fixed at 0.
            EnemyInterVal(m_EnemyData.MoveType);
            m_StartPosY = 0f;
            transform.position = new Vector3(m_StartPosX, m_StartPosY, transform.position.x);
        }
        else if (m_EnemyData.MoveType == 14)
        {
            EnemyInterVal(m_EnemyData.MoveType);
            m_StartPosY = 0f;
            transform.position = new Vector3(m_StartPosX, m_StartPosY, transform.position.x);
        }
        else
        {
            // All other move types take x from EnemyManagerClass (a separate tutorial variant
            // exists) and y near 5.
            if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
            {
                m_StartPosX = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.TutorialSetPosX(m_UnitData.AppearTime);
            }
            else
            {
                m_StartPosX = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.SetPosX(m_UnitData.AppearTime, bossChildFlag);
            }
            int charmY = UnityEngine.Random.Range(0, 11);
            float fCharmY = charmY / 10f;
            // For example, charmY 7 gives 5.0 + 0.2 = 5.2, so the start height runs 4.5 to 5.5.
            m_StartPosY = 5.0f + (fCharmY - 0.5f);
            transform.position = new Vector3(m_StartPosX, m_StartPosY, transform.position.x);
        }
        // Records the chosen start with the transform's current z and shares it through
        // m_EnemyData.InitPos.
        m_InitPos = new Vector3(m_StartPosX, m_StartPosY, this.transform.position.z);
        m_EnemyData.InitPos = m_InitPos;

        // The model's parent must carry a BoxCollider. GetComponent returns null otherwise and
        // setting enabled throws.
        if (m_EnemyData.MoveType == 15 || m_EnemyData.MoveType == 16)
        {
            m_ChildObj.SetActive(false);
            ((BoxCollider)m_ChildObj.transform.parent.GetComponent("BoxCollider")).enabled = false;

            if (m_HideObj != null)
            {
                m_HideObj.SetActive(true);
            }
        }

        // Weapon effects are built only for weapons UnitManager marks as in use. Shock and tail
        // come as a pair, shot is separate, and hit is always built.
        if (SingletonMonoBehaviour<UnitManager>.Instance.IsWeaponUse(m_UnitData.Data.WeaponCd))
        {
            if (SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(m_UnitData.Data.WeaponCd))
            {
                // The weapon code is turned into a uint through its string form, so a negative
                // code makes uint.Parse throw.
                m_ShockEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShock, uint.Parse(m_UnitData.Data.WeaponCd.ToString()));
                m_ShockEffect.transform.parent = transform;
                m_ShockEffect.transform.localPosition = Vector3.zero;
                m_ShockEffect.SetActive(false);

                m_TailEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectTail, uint.Parse(m_UnitData.Data.WeaponCd.ToString()));
                m_TailEffect.transform.parent = transform;
                m_TailEffect.transform.localPosition = Vector3.zero;
                m_TailEffect.SetActive(false);
            }

            if (SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(m_UnitData.Data.WeaponCd))
            {
                m_ShotEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShot, uint.Parse(m_UnitData.Data.WeaponCd.ToString()));
                m_ShotEffect.transform.parent = transform;
                m_ShotEffect.transform.localPosition = Vector3.zero;
                m_ShotEffect.SetActive(false);
            }

            m_HitEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectHit, uint.Parse(m_UnitData.Data.WeaponCd.ToString()));
            m_HitEffect.transform.parent = transform;
            m_HitEffect.transform.localPosition = Vector3.zero;
            m_HitEffect.SetActive(false);
        }

        // From here on the collider nudge in CheckTask moves the model's parent instead of this
        // transform.
        m_Collider = this.ChildObj.transform.parent;

        // Subclass hook, called after the model has been scaled and before the optional
        // initial_position offset is added.
        RefrectionOffset();

        //初期位置調整の処理
        try
        {
            // initial_position is a comma list "x,y,z" in hundredths. For example, "50,0,-25"
            // moves the model by (0.5, 0, -0.25). A missing part or an unparsable number lands in
            // the empty catch, and no offset is applied.
            if (m_EnemyData.Master.initial_position != null && m_EnemyData.Master.initial_position != string.Empty)
            {
                string[] paths = m_EnemyData.Master.initial_position.Split(','); 
                Vector3 offsets = new Vector3(float.Parse(paths[0]) / 100f, float.Parse(paths[1]) / 100f, float.Parse(paths[2]) / 100f);
                m_ChildObj.transform.position += offsets;
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// Sets m_StartPosX for move types 13 and 14. It starts at +4 or -4 by handedness and then
    /// pushes outward so the new enemy clears enemies already on screen. Any other enemyCd leaves
    /// m_StartPosX unchanged.
    /// </summary>
    private void EnemyInterVal(int enemyCd)
    {
        if (enemyCd == 13)
        {
            // With right-hand play, type 13 starts at +4 and type 14 at -4; left-hand play mirrors
            // this.
            m_StartPosX = SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand() ? 4f : -4;
        }
        else if (enemyCd == 14)
        {
            m_StartPosX = SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand() ? -4f : 4;
        }
        // Every enemy in Enemys, and this one, must have a "model" child with a BoxCollider, or
        // Find or GetComponent returns null and the size read throws. With an empty Enemys list
        // the ±4 start is kept.
        for (int i = 0; i < SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys.Count; i++)
        {
            UnitEnemy enemyClass = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys[i] as UnitEnemy;
            float enemyWidth = enemyClass.transform.Find("model").GetComponent<BoxCollider>().size.x / 2;
            float selfWidth = transform.Find("model").GetComponent<BoxCollider>().size.x / 2;
            // Gap added between neighbours. For example, an APPEARENEMY_WAVETIME of 2000 gives
            // 0.2. With half-widths of 0.4 each, allWidth is 1.0.
            float marginWidth = SingletonMonoBehaviour<QuestMain>.Instance.APPEARENEMY_WAVETIME / 10000f;
            float allWidth = selfWidth + enemyWidth + marginWidth;
            float itmeCount = 0f;
            for (int j = 0; j < SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys.Count; j++)
            {
                UnitEnemy enemy = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.Enemys[j] as UnitEnemy;
                // On the +4 side, itmeCount starts at 0 and jumps to an enemy's x plus allWidth
                // whenever that enemy lies beyond the current value. On the -4 side it mirrors
                // this with minus. Example with allWidth 1.0 and enemies at 3.5 then 4.2: 3.5
                // gives 4.5, and 4.2 < 4.5 leaves it at 4.5.
                if ((enemyCd == 13 && SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand()) || (enemyCd == 14 && !SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand()))
                {
                    if (itmeCount < enemy.transform.position.x)
                    {
                        itmeCount = enemy.transform.position.x + allWidth;
                    }
                }
                else if ((enemyCd == 13 && !SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand()) || (enemyCd == 14 && SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand()))
                {
                    if (itmeCount > enemy.transform.position.x)
                    {
                        itmeCount = enemy.transform.position.x - allWidth;
                    }
                }
            }
            // The start only moves outward. On the +4 side, 4 < 4.5 moves it to 4.5, while an
            // itmeCount below 4 leaves it at 4.
            if ((enemyCd == 13 && SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand()) || (enemyCd == 14 && !SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand()))
            {
                if (m_StartPosX < itmeCount)
                {
                    m_StartPosX = itmeCount;
                }
            }
            else if ((enemyCd == 13 && !SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand()) || (enemyCd == 14 && SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand()))
            {
                if (m_StartPosX > itmeCount)
                {
                    m_StartPosX = itmeCount;
                }
            }
            // The break ends the outer loop after its first pass, so the widths come from the
            // first entry in Enemys only.
            break;
        }
    }

    /// <summary>
    /// Hook called during both inits, after the skill flag is set and before the skill effects are
    /// built.
    /// </summary>
    public virtual void SetGauge()
    {
    }

    /// <summary>
    /// Restores an enemy from a save. Task, HP rest, skill state, attack timer, direction and
    /// position come from info, while every effect object is rebuilt as InitEnemy does. It starts
    /// directly on the Run animation unless the type is 15 or 16.
    /// </summary>
    public void InitSaveEnemy(QuestSave.UnitSaveParam info)
    {
        m_EnemyData = (DataEnemy)m_UnitData;
        m_EnemyData.MyObj = this;
        m_MyNumber = info.myNumber;
        m_NotKill = info.notKill;
        m_Task = info.task;
        m_TaskBefore = e_KindTask.None;
        // A unit saved after its down was reported (task Down) keeps m_FlagDown set, so it is not
        // reported again. One saved in DownAnim has not reported yet, so EndDownAnim reports it.
        if (m_Task == e_KindTask.Down)
        {
            m_FlagDown = true;
        }
        else
        {
            m_FlagDown = false;
        }

        m_WalkSpeed = m_UnitData.MoveSpeed;
        m_AtkCountMax = m_UnitData.Data.AtkCountMax;
        m_HpMax = m_UnitData.Data.Hp;
        // Taken straight from the save rather than recomputed from NowHp, so the raid and non-raid
        // thresholds continue unchanged.
        m_HpRest = info.hpRest;
        m_FlagUseSkill = info.flagSkillUse;
        m_PreExecSkill = info.preExecSkill;

        // Types 8 and 9 reuse both saved start coordinates. The fallback branch keeps only the
        // saved x and fixes y at 5.0. All branches use z 0.
        if (m_EnemyData.MoveType == 9 || m_EnemyData.MoveType == 8)
        {
            m_InitPos = new Vector3(info.startPosX, info.startPosY, 0.0f);
        }
        else if (m_EnemyData.MoveType == 13 || m_EnemyData.MoveType == 14)
        {
            // Types 13 and 14 do not trust the saved spot. They recompute x against the current
            // enemies and write it into info, so the position applied next is the new start, not
            // where the enemy was when saved.
            EnemyInterVal(m_EnemyData.MoveType);
            info.startPosX = m_StartPosX;
            m_InitPos = new Vector3(info.startPosX, info.startPosY, 0.0f);
            info.pos = m_InitPos;
        }
        else
        {
            m_InitPos = new Vector3(info.startPosX, 5.0f, 0.0f);
        }
        m_EnemyData.InitPos = m_InitPos;

        // This is the saved position, or the recomputed start for types 13 and 14. Effects placed
        // below in world space use it.
        transform.position = info.pos;

        m_AttackTargets = new List<UnitBase>();
        m_HitAreaTargets = new List<UnitBase>();

        // Keeps the saved attack timer, so a unit saved mid-cooldown does not attack at once when
        // restored.
        m_AttackFrameCnt = info.atkFrameCnt;

        switch (m_UnitData.Data.WeaponCd)
        {
            case 20901:
            case 20902:
            case 20903:
            case 10009:
                m_ActionNum = 1;
                break;
            default:
                m_ActionNum = 0;
                break;
        }

        m_Dir = info.dir;

        m_Move = 0f;

        m_CustomDirParam = 270f;

        if (m_EnemyData.EnemySkillList.Count > 0)
        {
            m_FlagEnemySkill = true;
        }
        else
        {
            m_FlagEnemySkill = false;
        }

        ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
        ChangeFace(m_ChildObj, UnitData.eKindAnimation.Walk);

        SetGauge();

        if (m_FlagEnemySkill)
        {
            // Restores charge progress, but m_ActiveEnemySkill is set to null further down, so
            // CheckSkill picks a skill again and starts its charge from 0.
            SetSkillRest(info.skillRest);

            m_SkillUseEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.SkillEffect, 0, "boss_skill_eff");
            m_SkillUseEffect.transform.parent = transform;
            m_SkillUseEffect.transform.localPosition = Vector3.zero;
            m_SkillUseEffect.transform.localScale = Vector3.one;
            m_SkillUseEffect.SetActive(false);
        }

        for (int i = 0; i < m_EnemyData.EnemySkillList.Count; i++)
        {
            DataEnemy.EnemySkillParams data = m_EnemyData.EnemySkillList[i];
            if (data.m_EnemySkill.start_asset_name == null)
                continue;
            if (data.m_EnemySkill.start_asset_name == string.Empty)
                continue;
            GameObject effect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.SkillEffect, 0, data.m_EnemySkill.start_asset_name);
            effect.transform.parent = transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            effect.SetActive(false);
            m_StartSkillEffectList.Add(data.m_SkillId, effect);
        }

        if (m_EnemyData.Hide_obj_effect != null && m_EnemyData.Hide_obj_effect != string.Empty)
        {
            m_HideObj = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.SkillEffect, 0, m_EnemyData.Hide_obj_effect);
            m_HideObj.transform.parent = transform;
            m_HideObj.transform.localPosition = Vector3.zero;
            m_HideObj.transform.localScale = Vector3.one;
            m_HideObj.SetActive(false);
        }

        QuestHitAreaFactory.HitAreaParam hitAreaParam = QuestHitAreaFactory.GetHitArea(this);
        m_HitArea.size = hitAreaParam.size;
        m_HitArea.center = hitAreaParam.center;
        m_HitAreaSize = hitAreaParam.size;

        foreach (Transform child in m_ChildObj.transform) {
            child.localScale = new Vector3(child.localScale.x * m_EnemyData.EnemyScale, child.localScale.y * m_EnemyData.EnemyScale, child.localScale.z * m_EnemyData.EnemyScale);
        }

        float typeScale = 1.0f;
        if (m_EnemyData.RareEnemyFlag == 1)
        {
            m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareEnemy);
        }
        else
        {
            switch (m_EnemyData.EnemySpecialCd)
            {
                case 1:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.CrazyEnemy);
                    break;

                case 2:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BigEnemy);
                    typeScale = 1.5f;
                    break;

                case 4:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.TargetEnemy);
                    m_NiceEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.HuntEnemy);
                    break;

                case 5:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BigPointEnemy);
                    break;

                case 6:
                    m_SpEffect = (GameObject)Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.NotPointEnemy);
                    break;

                default:
                    break;
            }
        }
        if (m_SpEffect != null) {

            m_SpEffect.transform.parent = transform;
            // ターゲから出現する雑魚敵は高さの補正を行わない
            if ( m_EnemyData.EnemySpecialCd == 4 ) {
                m_SpEffect.transform.position = new Vector3( gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
            }
            else {
                m_SpEffect.transform.position = new Vector3( gameObject.transform.position.x, gameObject.transform.position.y, -(m_EnemyData.EnemyHeadPosY * typeScale));
            }
            m_SpEffect.transform.localScale = Vector3.one;
            if (EnemyData.MoveType == 15 || EnemyData.MoveType == 16) {
                m_SpEffect.SetActive(false);
            }
        }
        if (m_NiceEffect != null) {
            m_NiceEffect.transform.parent = transform;
            m_NiceEffect.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -(m_EnemyData.EnemyHeadPosY * typeScale));
            m_NiceEffect.transform.localScale = Vector3.one;
            m_NiceEffect.SetActive(false);
        }

        // Start coordinates are taken from info only now. For types 13 and 14 info.startPosX
        // already holds the recomputed value.
        m_StartPosX = info.startPosX;
        m_StartPosY = info.startPosY;

        if (m_EnemyData.MoveType == 15 || m_EnemyData.MoveType == 16)
        {
            m_ChildObj.SetActive(false);
            ((BoxCollider)m_ChildObj.transform.parent.GetComponent("BoxCollider")).enabled = false;

            if (m_HideObj != null)
            {
                m_HideObj.SetActive(true);
            }
        }

        if (SingletonMonoBehaviour<UnitManager>.Instance.IsWeaponUse(m_UnitData.Data.WeaponCd))
        {
            if (SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(m_UnitData.Data.WeaponCd))
            {
                m_ShockEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShock, uint.Parse(m_UnitData.Data.WeaponCd.ToString()));
                m_ShockEffect.transform.parent = transform;
                m_ShockEffect.transform.localPosition = Vector3.zero;
                m_ShockEffect.SetActive(false);

                m_TailEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectTail, uint.Parse(m_UnitData.Data.WeaponCd.ToString()));
                m_TailEffect.transform.parent = transform;
                m_TailEffect.transform.localPosition = Vector3.zero;
                m_TailEffect.SetActive(false);
            }

            if (SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(m_UnitData.Data.WeaponCd))
            {
                m_ShotEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShot, uint.Parse(m_UnitData.Data.WeaponCd.ToString()));
                m_ShotEffect.transform.parent = transform;
                m_ShotEffect.transform.localPosition = Vector3.zero;
                m_ShotEffect.SetActive(false);
            }

            m_HitEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectHit, uint.Parse(m_UnitData.Data.WeaponCd.ToString()));
            m_HitEffect.transform.parent = transform;
            m_HitEffect.transform.localPosition = Vector3.zero;
            m_HitEffect.SetActive(false);
        }

        // If the save had flagSkillUse set, m_FlagUseSkill stays true with no active skill.
        // CheckSkill then does nothing until ResetActiveEnemySkill runs.
        m_ActiveEnemySkill = null;

        m_Collider = this.ChildObj.transform.parent;

        RefrectionOffset();

        //初期位置調整の処理
        try
        {
            if (m_EnemyData.Master.initial_position != null && m_EnemyData.Master.initial_position != string.Empty)
            {
                string[] paths = m_EnemyData.Master.initial_position.Split(','); 
                Vector3 offsets = new Vector3(float.Parse(paths[0]) / 100f, float.Parse(paths[1]) / 100f, float.Parse(paths[2]) / 100f);
                m_ChildObj.transform.position += offsets;
            }
        }
        catch
        {

        }

        // Restored units start running at once, except hidden types 15 and 16, which keep the Walk
        // set earlier.
        if (EnemyData.MoveType != 15 && EnemyData.MoveType != 16)
        {
            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Run, 0, UnitData.eKindAnimation.None, false);
        }
    }

    /// <summary>
    /// Empty here; subclasses may adjust the model or effects after scaling and before the
    /// initial_position offset.
    /// </summary>
    protected virtual void RefrectionOffset()
    {

    }

    /// <summary>
    /// If the skill has its own start effect, only that effect is toggled. Otherwise the shared
    /// m_SkillUseEffect is, and it must exist. The default id 0 hits a start effect only if some
    /// skill has m_SkillId 0.
    /// </summary>
    public void ActiveSkillUseEffect(bool active, int skillId = 0)
    {
        bool startEffect = StartSkillEffectStart(active, skillId);
        if (!startEffect)
        {
            m_SkillUseEffect.SetActive(active);
        }
    }

    /// <summary>
    /// Reads the shared effect only, so a start effect toggled for a specific skill is not
    /// reflected here. Requires m_SkillUseEffect to exist.
    /// </summary>
    public bool GetIsSkillActive()
    {
        return m_SkillUseEffect.activeSelf;
    }

    /// <summary>
    /// Returns the Animator only when the shared effect has exactly one child. It returns null for
    /// no skill effect or for any other child count.
    /// </summary>
    public Animator GetSkillAnimator()
    {
        if (m_SkillUseEffect == null)
            return null;
        if (m_SkillUseEffect.transform.childCount == 1)
        {
            return m_SkillUseEffect.transform.GetChild(0).GetComponent<Animator>();
        }
        return null;
    }

    /// <summary>
    /// Per-frame order matters. Target entry runs first, then the task step, then special visuals
    /// and skill charging, then down-time cleanup and the status timers. Skill charging is skipped
    /// while down, frozen or knocked out.
    /// </summary>
    private void Update()
    {
        if (m_Task != e_KindTask.Lose)
        {
            // Not run during Action, since CheckTargets exists to enter Action, and only while the
            // quest is in its Battle task.
            if (m_Task != e_KindTask.Action && SingletonMonoBehaviour<QuestMain>.Instance.Task == QuestConstants.eKindQuestTask.Battle)
            {
                CheckTargets();
            }
        }

        CheckTask();

        // m_EnemyData is null before either init has run, so this guard lets Update run safely on
        // an uninitialised enemy.
        if (m_EnemyData != null)
        {
            if (m_EnemyData.EnemySpecialCd == 1)
            {
                CheckEffect();
            }
        }

        if (CheckDownOrDownAnim() == false && m_FlagEnemySkill)
        {
            if (CheckActiveStatus(e_KindUnitStatus.Freeze) == false && CheckActiveStatus(e_KindUnitStatus.KnockOut) == false)
            {
                CheckSkill();
            }
        }

        // Runs every down frame, so cancel-skill effects added while down are removed on the next
        // frame.
        if (CheckDownOrDownAnim() == true)
        {
            for (int i = 0; i < CancelSkillEffectList.Count; i++)
            {
                Destroy(CancelSkillEffectList[i]);
            }
            CancelSkillEffectList.Clear();
        }

        if (CheckDownOrDownAnim() == true)
        {
            // For the code-4 enemy the marker swap and the Nice sound happen once, because the
            // activeSelf check fails after the first swap.
            if (EnemyData.EnemySpecialCd == 4 && GetHp() <= HpRest)
            {
                if (m_NiceEffect != null)
                {
                    if (!m_NiceEffect.activeSelf)
                    {
                        m_NiceEffect.SetActive(true);
                        m_SpEffect.SetActive(false);
                        OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Nice, 0f);
                    }
                }
            }

            // Enemy standing only; isPrinseccSe keeps the voice from repeating.
            if (MyStanding == UnitData.eKindStanding.Enemy
                && GetHp() <= HpRest
                && !isPrinseccSe
            ) {
                SingletonMonoBehaviour<QuestMain>.Instance.PlayEnemyBasterVoice();
                isPrinseccSe = true;
            }
        }

        // Runs on every frame, including down frames, after the task and skill steps.
        CheckKnockOut();
        CheckRegen();
        CheckPoison();
        CheckHitCnt();
        CheckEndStatus();
        CheckPointSE();
    }

    /// <summary>
    /// While knocked out, shows a screen-space marker 75 units above the enemy and hides it during
    /// the down states. It advances the ailment's own timer by scaled delta time and calls
    /// ChangeStatus once the limit is reached.
    /// </summary>
    protected void CheckKnockOut()
    {
        if (CheckActiveStatus(e_KindUnitStatus.KnockOut))
        {
            if (m_KnockbackEffect == null)
            {
                m_KnockbackEffect = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.CreateKnockBackEffect(this);
            }

            SingletonMonoBehaviour<QuestEnvironment>.Instance.ConvertToScreenPos(transform, m_KnockbackEffect.transform, true, new Vector3(0f, 75f, 0f));

            if (!CheckDownOrDownAnim())
            {
                m_KnockbackEffect.SetActive(true);
            }
            else
            {
                m_KnockbackEffect.SetActive(false);
            }
            int countIndex = 0;
            // Scans from the end and keeps overwriting, so the lowest-index KnockOut entry wins.
            // If none matches, index 0 is used.
            for (int i = m_MyStatusAilment.Count - 1; i >= 0; --i)
            {
                if (m_MyStatusAilment[i].mainStatus == e_KindUnitStatus.KnockOut)
                {
                    countIndex = i;
                }
            }
            // Time advances faster in the faster speed modes because deltaTime is multiplied by
            // GetSpeedParam for the current SpeedMode.
            float newTime = m_MyStatusAilment[countIndex].timeCnt + TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
            m_MyStatusAilment[countIndex].timeCnt = newTime;
            if (m_MyStatusAilment[countIndex].timeCnt >= m_MyStatusAilment[countIndex].timeLimit)
            {
                ChangeStatus(e_KindUnitStatus.KnockOut, e_KindUnitStatusSub.None, true, 0f, m_MyStatusAilment[countIndex].userManagementNum);
            }
        }
        else
        {
            if (m_KnockbackEffect != null)
            {
                m_KnockbackEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ages the three hit windows. Iterating backwards lets RemoveAt run inside the loop without
    /// skipping the entry that shifts into the removed slot.
    /// </summary>
    protected void CheckHitCnt()
    {
        for (int i = m_HitDangan5s.Count - 1; i >= 0; --i)
        {
            m_HitDangan5s[i] = QuestUtil.MinusCountFrame(m_HitDangan5s[i]);
            if (m_HitDangan5s[i] <= 0)
            {
                m_HitDangan5s.RemoveAt(i);
            }
        }
        for (int i = m_HitDangan10s.Count - 1; i >= 0; --i)
        {
            m_HitDangan10s[i] = QuestUtil.MinusCountFrame(m_HitDangan10s[i]);
            if (m_HitDangan10s[i] <= 0)
            {
                m_HitDangan10s.RemoveAt(i);
            }
        }
        for (int i = m_HitDangan15s.Count - 1; i >= 0; --i)
        {
            m_HitDangan15s[i] = QuestUtil.MinusCountFrame(m_HitDangan15s[i]);
            if (m_HitDangan15s[i] <= 0)
            {
                m_HitDangan15s.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Ends the current skill. Clears the use flag, charge and active skill so CheckSkill can
    /// choose again on the next frame.
    /// </summary>
    public void ResetActiveEnemySkill()
    {
        m_FlagUseSkill = false;
        SetSkillRest(0);
        m_ActiveEnemySkill = null;

        // リバースを発動できるようにする
        m_PreExecSkill = 0;
    }

    /// <summary>
    /// Runs in two phases. With no active skill it chooses one, and with an active skill it charges
    /// it until m_SkillRest reaches m_SkillMax, then fires. While m_FlagUseSkill is true it does
    /// nothing at all.
    /// </summary>
    protected void CheckSkill()
    {
        if (m_FlagUseSkill == false)
        {
            if (m_ActiveEnemySkill != null)
            {
                if (SingletonMonoBehaviour<QuestMain>.Instance.IsActiveBattle())
                {
                    // Charge advances only while QuestMain reports an active battle; the frame's
                    // increment comes from QuestUtil.CountFrame.
                    SetSkillRest(QuestUtil.CountFrame(m_SkillRest));
                }

                // Calls the popup on every frame from 80% charge until the skill fires, but only
                // in tutorial state 16.
                if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex == 16 &&
                   m_SkillRest >= m_SkillMax * 0.8f)
                {
                    SingletonMonoBehaviour<QuestMain>.Instance.ActivePopupBossSkill();
                }

                // On completion the charge resets, the matching list entry is marked spent by
                // m_MyNumber, and the use flag blocks further charging before the subclass's
                // PlaySkillEffect runs.
                if (m_SkillRest >= m_SkillMax)
                {
                    SetSkillRest(0f);

                    for (int i = 0; i < m_EnemyData.EnemySkillList.Count; i++)
                    {
                        if (m_ActiveEnemySkill.m_MyNumber == m_EnemyData.EnemySkillList[i].m_MyNumber)
                        {
                            m_EnemyData.EnemySkillList[i].m_EnemySkillSpentFlag = true;
                        }
                    }

                    m_FlagUseSkill = true;

                    PlaySkillEffect();
                }
            }
            else
            {
                // Selection waits for an active battle and for isBossAppearEnd. Both returns come
                // before HitDanganReset, so hit windows survive those frames.
                if (!SingletonMonoBehaviour<QuestMain>.Instance.IsActiveBattle())
                {
                    return;
                }
                // ボスクエストの場合kai-man登場演出が終了するまではスキルを発動しない
                if (SingletonMonoBehaviour<QuestMain>.Instance.isBossAppearEnd == false)
                {
                    return;
                }
                // Picks the first skill in list order that is eligible and passes
                // QuestEnemySkill.CheckCondition. Once one is set, the next iteration breaks out.
                for (int i = 0; i < m_EnemyData.EnemySkillList.Count; i++)
                {
                    if (m_ActiveEnemySkill == null)
                    {
                        // A skill is skipped only when it is both one-time and already spent;
                        // repeatable skills stay eligible after use.
                        if (!m_EnemyData.EnemySkillList[i].m_EnemySkillOneTimeFlag || !m_EnemyData.EnemySkillList[i].m_EnemySkillSpentFlag)
                        {
                            bool result = QuestEnemySkill.CheckCondition(this, m_EnemyData.EnemySkillList[i]);
                            if (result == true)
                            {
                                m_ActiveEnemySkill = m_EnemyData.EnemySkillList[i];
                                m_SkillRest = 0f;
                                // Charge time comes in thousandths. For example,
                                // m_EnemySkillCharge 2500 gives m_SkillMax 2.5.
                                m_SkillMax = m_ActiveEnemySkill.m_EnemySkillCharge / 1000f;

                                for (int j = 0; j < CancelSkillEffectList.Count; j++)
                                {
                                    Destroy(CancelSkillEffectList[j]);
                                }

                                CancelSkillEffectList.Clear();

                                // Old cancel effects are destroyed before SetCancelLane sets up
                                // the new skill, so effects from the earlier skill are not left on
                                // screen.
                                QuestEnemyCancelSkill.SetCancelLane(this);
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                // Runs on every selection pass, even when nothing is chosen. The hit-count windows
                // are therefore cleared each frame while no skill is active and only build up
                // while one is charging or in use.
                HitDanganReset();
            }
        }
    }

    /// <summary>
    /// Empty default; nothing in this class calls it.
    /// </summary>
    protected virtual void EndSkillEffect()
    {
    }

    /// <summary>
    /// Called once when the skill charge completes, after m_FlagUseSkill has been set.
    /// </summary>
    protected virtual void PlaySkillEffect()
    {
    }

    /// <summary>
    /// For special code 1, pulses every material toward red by 0.05 on green and blue per call.
    /// From g 1.0 it takes about 20 calls to reach 0 and about 20 to return. The one flag flips as
    /// soon as any material crosses the limit.
    /// </summary>
    protected void CheckEffect()
    {
        foreach (Material material in m_Material) {
            if (m_ColorFlag)
            {
                material.color = new Color(material.color.r, material.color.g - 0.05f, material.color.b - 0.05f, material.color.a);
                if (material.color.g <= 0f)
                {
                    m_ColorFlag = false;
                }
            }
            else
            {
                material.color = new Color(material.color.r, material.color.g + 0.05f, material.color.b + 0.05f, material.color.a);
                if (material.color.g >= 1f)
                {
                    m_ColorFlag = true;
                }
            }
        }
    }

    /// <summary>
    /// Acts only on the frame the task changes. CheckTask copies m_Task into m_TaskBefore right
    /// after this call, so each transition plays its animation once.
    /// </summary>
    private void CheckAnim()
    {
        if (m_Task != m_TaskBefore)
        {
            switch (m_Task)
            {
                case e_KindTask.Walk:

                    // At SpeedMode value 0 the Walk transition changes no animation and keeps the
                    // current pose.
                    if ((int)SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode != 0)
                    {
                        if (MyStanding == UnitData.eKindStanding.Enemy)
                        {
                            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Run, 0, UnitData.eKindAnimation.None, false);

                            ChangeFace(m_ChildObj, UnitData.eKindAnimation.Run);
                        }
                        else
                        {
                            // Non-Enemy standings with targets try Idle and fall back to Walk when
                            // CheckAnimation reports no Idle. Without targets they walk.
                            if (m_AttackTargets.Count > 0)
                            {
                                ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);

                                ChangeFace(m_ChildObj, UnitData.eKindAnimation.Idle);

                                if (!CheckAnimation(m_ChildObj, UnitData.eKindAnimation.Idle))
                                {
                                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
                                }
                            }
                            else
                            {
                                ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);

                                ChangeFace(m_ChildObj, UnitData.eKindAnimation.Walk);
                            }
                        }
                    }
                    break;

                case e_KindTask.Breakaway:
                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Run, 0, UnitData.eKindAnimation.None, false);

                    ChangeFace(m_ChildObj, UnitData.eKindAnimation.Run);

                    break;

                // A real kill plays the Dead animation, stops the time-up countdown and calls
                // NuboboManager.EndBoss. A NotKill down skips all three.
                case e_KindTask.DownAnim:

                    if (m_NotKill == false)
                    {
                        ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Dead, 0, UnitData.eKindAnimation.None, false);

                        ChangeFace(m_ChildObj, UnitData.eKindAnimation.Dead);

                        SingletonMonoBehaviour<TimeUpManager>.Instance.StopCountDown();
                        SingletonMonoBehaviour<NuboboManager>.Instance.EndBoss();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the transition animation, records the task and refreshes the attack speed, then
    /// executes the current task's step. Every branch except the early return from Action ends with
    /// the collider nudge.
    /// </summary>
    private void CheckTask()
    {
        CheckAnim();
        m_TaskBefore = m_Task;
        CheckAps();

        switch (m_Task)
        {
            case e_KindTask.Init:
                break;

            case e_KindTask.Action:
                // Hidden types 15 and 16 still have their model inactive, so they cannot act and
                // return to Walk instead. The return also skips this frame's collider nudge.
                if (MyStanding == UnitData.eKindStanding.Enemy && !ChildObj.activeSelf) {
                    if (m_UnitData.MoveType == 15 || m_UnitData.MoveType == 16) {
                        ChangeTask(e_KindTask.Walk, false);
                        return;
                    }
                }
                if (CheckActiveStatus(e_KindUnitStatus.Freeze) == false && CheckActiveStatus(e_KindUnitStatus.KnockOut) == false)
                {
                    // Move types 8 and 9 act only when standing as BossEnemy; other standings with
                    // these types stay in Action without doing anything.
                    if (m_UnitData.MoveType == 8 || m_UnitData.MoveType == 9)
                    {
                        if (m_MyStanding == UnitData.eKindStanding.BossEnemy)
                        {
                            Action();
                        }
                    }
                    else
                    {
                        Action();
                    }
                }
                break;

            case e_KindTask.Walk:
                // A boss does nothing in Walk while a weak skill is active, the quest is paused or
                // the countdown runs, so its attack timer does not advance either.
                if ((SingletonMonoBehaviour<UnitManager>.Instance.m_IsWeakSkill || SingletonMonoBehaviour<QuestMain>.Instance.GetIsPouse() || SingletonMonoBehaviour<QuestMain>.Instance.GetIsCountDown()) && MyStanding == UnitData.eKindStanding.BossEnemy)
                {
                }
                else
                {
                    if (CheckActiveStatus(e_KindUnitStatus.Freeze) == false && CheckActiveStatus(e_KindUnitStatus.KnockOut) == false)
                    {
                        // The timer grows only while below m_MyAps. Action compares it against
                        // m_MyAps / 1000 instead.
                        if (m_AttackFrameCnt < m_MyAps)
                        {
                            m_AttackFrameCnt += TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
                        }

                        Walk();

                        // Reaching the princess alone switches straight to Action. It attacks at
                        // once only if the attack timer is 0 or less, and move type 7 may then run
                        // away.
                        if (m_HitAreaTargets.Count == 1 && m_HitAreaTargets[0].MyStanding == UnitData.eKindStanding.Princess)
                        {
                            if (m_Task != e_KindTask.Down && m_Task != e_KindTask.DownAnim && m_Task != e_KindTask.Action)
                            {
                                ChangeTask(e_KindTask.Action);

                                LotteryAttackTarget();

                                if (m_AttackFrameCnt <= 0)
                                {
                                    SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum, this, m_AttackTargets);

                                    if (m_UnitData.MoveType == 7)
                                    {
                                        LotteryRunAway();
                                    }
                                }

                                ChangeWalkAnim();
                            }
                        }
                    }
                }
                break;

            case e_KindTask.Wait:

                Wait();

                break;

            case e_KindTask.Down:
                break;

            case e_KindTask.DownAnim:

                DownAnim();

                break;

            case e_KindTask.Lose:

                Lose();

                break;

            case e_KindTask.Breakaway:
                if (CheckActiveStatus(e_KindUnitStatus.Freeze) == false && CheckActiveStatus(e_KindUnitStatus.KnockOut) == false)
                {
                    Breakaway();
                }
                MoveGauge(transform, new Vector3(0f, 50f, 0f));

                break;

            case e_KindTask.Action2:
                break;

            default:
                break;
        }

        // This alternates +0.001 and -0.001, so the net movement over any two frames is zero.
        if (m_FlagCollider)
        {
            m_FlagCollider = false;
            if (m_Collider != null)
            {
                m_Collider.position = new Vector3(m_Collider.position.x, m_Collider.position.y, m_Collider.position.z + 0.001f);
            }
        }
        else
        {
            m_FlagCollider = true;
            if (m_Collider != null)
            {
                m_Collider.position = new Vector3(m_Collider.position.x, m_Collider.position.y, m_Collider.position.z - 0.001f);
            }
        }
    }

    /// <summary>
    /// Commits a dodge choice, restarts the wait timer and records where the dodge begins. It then
    /// leaves Wait for Action if targets exist, or for Walk.
    /// </summary>
    protected void WaitResetInfo(eKindDodgeDir dir)
    {
        m_DodgeDir = dir;
        m_CntWait = 0f;
        m_DodgeStartX = transform.position.x;

        if (m_AttackTargets.Count > 0)
        {
            ChangeTask(e_KindTask.Action);
        }
        else
        {
            ChangeTask(e_KindTask.Walk);
        }
    }

    /// <summary>
    /// While blocked by a lower enemy, waits until m_CntWait reaches 2 and then picks a side. For
    /// example, at x 1.0 (1.5 ≤ 2) it picks Right, and at x 1.8 (2.3 &gt; 2) it picks Left. Left
    /// and Stay leave the unit in Wait until a collision exit or RemoveHitFriend changes the task.
    /// </summary>
    protected void Wait()
    {
        m_CntWait = QuestUtil.CountFrame(m_CntWait);

        if (m_CntWait >= 2)
        {
            switch (m_DodgeDir)
            {
                case eKindDodgeDir.Right:
                    // From Right, the next choice is Left unless the unit is within half a unit of
                    // -2, in which case it is Stay. For example, x -1.8 gives -2.3 < -2, so it
                    // picks Stay.
                    if (transform.position.x - 0.5f >= -2f)
                    {
                        WaitResetInfo(eKindDodgeDir.Left);
                    }
                    else
                    {
                        WaitResetInfo(eKindDodgeDir.Stay);
                    }
                    break;

                case eKindDodgeDir.Left:

                    break;

                case eKindDodgeDir.Stay:

                    break;

                case eKindDodgeDir.None:
                default:

                    if (transform.position.x + 0.5f <= 2f)
                    {
                        WaitResetInfo(eKindDodgeDir.Right);
                    }
                    else
                    {
                        WaitResetInfo(eKindDodgeDir.Left);
                    }
                    break;
            }
        }
    }

    protected virtual void Breakaway()
    {

    }
        
    /// <summary>
    /// Every Lose frame slides the unit down through UnitMoveController at speed 3.
    /// </summary>
    private void Lose()
    {
        UnitMoveController.Move(UnitMoveController.e_KindMove.SlipDown, transform, 3f, default(Vector3), 0f);
    }

    /// <summary>
    /// Runs only in the Battle quest task. Each frame adds scaled time and calls OtherAction. With
    /// targets it faces them and attacks whenever the timer reaches m_MyAps / 1000, then resets the
    /// timer.
    /// </summary>
    private void Action()
    {
        if (SingletonMonoBehaviour<QuestMain>.Instance.Task == QuestConstants.eKindQuestTask.Battle)
        {
            m_AttackFrameCnt += TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);

            OtherAction();

            if (m_AttackTargets.Count > 0)
            {
                LookAt();

                // For example, m_MyAps 1500 gives a threshold of 1.5, so at normal speed the unit
                // attacks about every 1.5 seconds of scaled time.
                if (m_AttackFrameCnt >= (m_MyAps / 1000f))
                {
                    m_AttackFrameCnt = 0f;

                    LotteryAttackTarget();

                    SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum, this, m_AttackTargets);
                }
            }
            else
            {
                // With no targets left the unit walks again, except in raid boss battles, where it
                // stays in Action.
                if (!SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
                {
                    ChangeTask(e_KindTask.Walk);
                    ResetAnimation();
                }
            }
        }
    }

    /// <summary>
    /// Routes UnitBase's target lottery to the enemy-specific hook, which is empty here.
    /// </summary>
    public override void LotteryAttackTarget()
    {
        EnemyLotteryAttackTarget();
    }

    protected virtual void EnemyLotteryAttackTarget()
    {
    }

    /// <summary>
    /// Falls back to Walk when CheckAnimation reports no Idle for the model.
    /// </summary>
    private void ResetAnimation()
    {
        ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);

        if (!CheckAnimation(m_ChildObj, UnitData.eKindAnimation.Idle))
        {
            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
        }
    }

    protected virtual void LookAt()
    {
    }

    protected virtual void OtherAction()
    {
    }

    protected virtual void Walk()
    {
    }

    /// <summary>
    /// Reports the down once, waits or blinks depending on the quest type, then updates the
    /// princess talk, calls DownReport and plays the dead sound. Reporting happens before the wait,
    /// so UnitManager learns of the down at the start.
    /// </summary>
    protected IEnumerator EndDownAnim()
    {
        // This guard covers repeated starts from DownAnim and also units restored from a save in
        // Down. In both cases the down is never reported twice.
        if (m_FlagDown == false)
        {
            m_FlagDown = true;
            float time = 0.050f;

            SingletonMonoBehaviour<UnitManager>.Instance.ReportDownUnit(this);

            // Step length per blink: 0.02 s in Fast, 0.035 s in Normal, and the 0.05 s default for
            // any other speed mode.
            switch (SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode)
            {
                case QuestConstants.eKindSpeed.Fast:
                    time = 0.02f;
                    break;

                case QuestConstants.eKindSpeed.Normal:
                    time = 0.035f;
                    break;
            }

            // Big boss quests and raid battles skip the blink and just wait ten steps. For
            // example, Normal gives 0.35 s.
            if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
            {
                yield return new WaitForSeconds(time * 10);
            }
            else
            {
                // A dummy that went down through NotKill hides its model and waits Apear_delay
                // hundredths of a second. For example, 150 gives 1.5 s.
                if (EnemyData.Dummy_flag && NotKill)
                {
                    m_ChildObj.SetActive(false);
                    yield return new WaitForSeconds(EnemyData.Apear_delay / 100f);
                }
                else {
                    // Ten steps alternate hidden and shown, starting hidden. i = 9 is odd, so the
                    // model ends visible, and the blink lasts ten steps.
                    for (int i = 0; i < 10; i++)
                    {
                        bool falg = (i % 2) == 0 ? false : true;
                        m_ChildObj.SetActive(falg);
                        yield return new WaitForSeconds(time);

                    }
                    yield return null;
                }
            }

            SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.EnemyDown);

            DownReport();
            OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Enemy_Dead, 0f);
        }
    }

    public virtual void DownReport()
    {
    }

    /// <summary>
    /// Hands out coins, materials, score, experience and treasure for a defeat, and queues boss
    /// voice lines. Nothing in this class calls it, so subclasses decide when. Score uses the
    /// killer's type and bullet-type multipliers from QuestEnemyAbility.
    /// </summary>
    protected void AddScores(DataEnemy data)
    {
        SingletonMonoBehaviour<QuestMain>.Instance.AddCoin(data.AddCoin);
        SingletonMonoBehaviour<QuestMain>.Instance.AddMaterial(data.AddMaterial);
        if (SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest)
        {
            int typeValue = QuestEnemyAbility.GetTypeValue(m_EnemyData.MasterAbility, KillUnitType, m_UnitData.Type, true, KillUnitMyStanding);
            //合計ポイント
            float ballestValue = QuestEnemyAbility.GetBalletTypeValue(m_EnemyData.MasterAbility, KillUnitBalletType, KillUnitMyStanding);
            // In point quests the score is AddScore times the combo bonus times both ability
            // multipliers, and no damage part is added.
            SingletonMonoBehaviour<QuestMain>.Instance.AddScore(data.AddScore * SingletonMonoBehaviour<QuestMain>.Instance.GetComboBonusScore(false) * typeValue * ballestValue);
        }
        else
        {
            // The damage part divides HpRest minus GetHp() by 100 and passes it through ToRoundUp
            // before adding it to AddScore.
            float damage = (float)(m_HpRest - GetHp()) / 100f;
            int damageScore = UnitActionController.ToRoundUp(damage);
            int typeValue = QuestEnemyAbility.GetTypeValue(m_EnemyData.MasterAbility, KillUnitType, m_UnitData.Type, true, KillUnitMyStanding);
            float ballestValue = QuestEnemyAbility.GetBalletTypeValue(m_EnemyData.MasterAbility, KillUnitBalletType, KillUnitMyStanding);
            //合計ポイント
            float maxScore = (data.AddScore + damageScore) * typeValue * ballestValue;
            // For example, AddScore 100, damageScore 3, typeValue 2 and ballestValue 1.5 give 309.
            // That total goes to both the battle enemy score, with the rarity, and the main score.
            SingletonMonoBehaviour<QuestMain>.Instance.AddBattleEnemyScore(maxScore, data.Master.enemy_rarerity);
            SingletonMonoBehaviour<QuestMain>.Instance.AddScore(maxScore);
        }
        SingletonMonoBehaviour<QuestMain>.Instance.AddExp(data.AddExp);
        SingletonMonoBehaviour<QuestMain>.Instance.AddUnitExp(data.AddUnitExp);

        // Any nonzero drop code adds a treasure. Code 3 also starts a treasure voice, 2.5 s later
        // for a boss and at once otherwise, and a boss with another code gets the clear voice.
        if (data.TreasureBoxDropCd != 0)
        {
            QuestMain.TreasureBoxInfo obj = new QuestMain.TreasureBoxInfo();
            obj.id = data.TreasureBoxDropId;
            obj.cd = data.TreasureBoxDropCd;
            SingletonMonoBehaviour<QuestMain>.Instance.AddTreasure(obj);

            if (obj.cd == 3)
            {
                if (MyStanding == UnitData.eKindStanding.BossEnemy)
                {
                    SingletonMonoBehaviour<QuestMain>.Instance.StartCoroutine(GetTreasureVoice(2.5f));
                }
                else
                {
                    SingletonMonoBehaviour<QuestMain>.Instance.StartCoroutine(GetTreasureVoice(0f));
                }
            }
            else
            {
                if (MyStanding == UnitData.eKindStanding.BossEnemy)
                {
                    SingletonMonoBehaviour<QuestMain>.Instance.StartCoroutine(ClearVoice());
                }
            }
        }
        else
        {
            if (MyStanding == UnitData.eKindStanding.BossEnemy)
            {
                SingletonMonoBehaviour<QuestMain>.Instance.StartCoroutine(ClearVoice());
            }
        }
    }

    /// <summary>
    /// Random.Range(0, 100) returns 0 to 99, so values 20 and above (80%) play the princess clip
    /// and 0 to 19 (20%) play the other clip.
    /// </summary>
    private IEnumerator GetTreasureVoice(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        int rand = UnityEngine.Random.Range(0, 100);
        if (rand >= 20)
        {
            VoiceManager.PlayVoiceOneShot("questCommonVoice", "QuestTreasureVoicePrincess", 0f);
        }
        else
        {
            VoiceManager.PlayVoiceOneShot("questCommonVoice", "QuestTreasureVoiceHead", 0f);
        }
    }

    /// <summary>
    /// Waits 1.5 s. Worlds 30 and above and raid battles use the princess clip; other worlds use
    /// the other clip.
    /// </summary>
    private IEnumerator ClearVoice()
    {
        yield return new WaitForSeconds(1.5f);
        if (SingletonMonoBehaviour<QuestMain>.Instance.DataQuest.WorldId >= 30 || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
        {
            VoiceManager.PlayVoiceOneShot("questCommonVoice", "QuestClearVoicePrincess", 0f);
        }
        else
        {
            VoiceManager.PlayVoiceOneShot("questCommonVoice", "QuestClearVoiceHead", 0f);
        }
    }

    protected virtual void PlayEffect()
    {
    }

    /// <summary>
    /// Runs every DownAnim frame. It hides the quest timer, marks the data as down and, while the
    /// Dead animation plays, fires PlayEffect once for a real kill. After the animation it starts
    /// EndDownAnim on every frame.
    /// </summary>
    private void DownAnim()
    {
        SingletonMonoBehaviour<TimeUpManager>.Instance.ParentQuestTime.SetActive(false);

        m_EnemyData.FlagDown = true;

        if (CheckPlayAnimation(m_ChildObj, UnitData.eKindAnimation.Dead, 0))
        {
            if (m_NotKill == false)
            {
                if (m_FlagPlayDownEffect)
                {
                    m_FlagPlayDownEffect = false;
                    PlayEffect();
                }
            }
        }
        else
        {
            StartCoroutine(EndDownAnim());
        }
    }

    /// <summary>
    /// Runs away with probability SpParam percent. For example, SpParam 30 succeeds on rolls 0 to
    /// 29 out of 0 to 99. Clearing every target list first keeps collisions from dragging the unit
    /// back into Action.
    /// </summary>
    private void LotteryRunAway()
    {
        int rand = UnityEngine.Random.Range(0, 100);
        if (rand < m_UnitData.SpParam)
        {
            m_HitAreaTargets.Clear();
            m_AttackTargets.Clear();
            m_HitFriends.Clear();

            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Run, 0, UnitData.eKindAnimation.None, false);
            ChangeFace(m_ChildObj, UnitData.eKindAnimation.Run);
            ChangeTask(e_KindTask.Breakaway);
        }
    }

    /// <summary>
    /// Switches to Action when targets exist, unless the unit is breaking away, down or already
    /// acting. It attacks at once when the attack timer is 0 or less, except in big boss quests and
    /// raid battles.
    /// </summary>
    public void CheckTargets()
    {
        if (m_Task != e_KindTask.Breakaway && m_AttackTargets.Count > 0 && CheckDownOrDownAnim() == false && m_Task != e_KindTask.Action)
        {
            ChangeTask(e_KindTask.Action);
            LotteryAttackTarget();

            if (m_AttackFrameCnt <= 0)
            {
                if (!SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest)
                {
                    if (!SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
                    {
                        SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum, this, m_AttackTargets);
                    }
                }

                if (m_UnitData.MoveType == 7)
                {
                    LotteryRunAway();
                }
            }

            // Enemy standing keeps walking while in Action. Other standings switch to Idle, with
            // Walk as the fallback, only while a non-cancel skill is active.
            if (m_Task != e_KindTask.Down && m_Task != e_KindTask.DownAnim)
            {
                if (MyStanding == UnitData.eKindStanding.Enemy)
                {
                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
                }
                else
                {
                    if (ActiveEnemySkill != null && ActiveEnemySkill.m_EnemySkill != null && !ActiveEnemySkill.m_EnemySkill.IsCancelSkill())
                    {
                        ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);

                        //キャンセル技以外は待機アニメーションの確認を行う
                        if (!CheckAnimation(m_ChildObj, UnitData.eKindAnimation.Idle))
                        {
                            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
                        }
                    }
                }
            }
        }
    }

    private void ChangeWalkAnim()
    {
        if (m_Task != e_KindTask.Down && m_Task != e_KindTask.DownAnim)
        {
            if (SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
            {
                ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);
            }
            else
            {
                ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);

                if (!CheckAnimation(m_ChildObj, UnitData.eKindAnimation.Idle))
                {
                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
                }
            }
        }
    }

    /// <summary>
    /// obj must be a two-element GameObject array. The first element's parent supplies the touching
    /// unit, and the names "model" and "hitArea" tell which parts met. Nothing happens in the Lose
    /// task.
    /// </summary>
    protected override void OnCollisionEnterMessage(object obj)
    {
        if (m_Task != e_KindTask.Lose)
        {
            GameObject[] array = (GameObject[])obj;

            // && binds tighter than ||, so this reads as (move type not 2 or 4 and Enemy standing)
            // or BossEnemy. Bosses of any move type take this branch.
            if (m_UnitData.MoveType != 2 && m_UnitData.MoveType != 4 && MyStanding == UnitData.eKindStanding.Enemy || MyStanding == UnitData.eKindStanding.BossEnemy)
            {
                // Hit-area and body contacts both add targets, filtered by m_ActionNum: 0 takes
                // friend-standing units and 1 takes enemy-standing units.
                if (array[0].name == "model" && array[1].name == "hitArea" || array[0].name == "model" && array[1].name == "model")
                {
                    if (array[0].transform.parent.gameObject.GetComponent(typeof(UnitBase)))
                    {
                        UnitBase unitBase = (UnitBase)array[0].transform.parent.gameObject.GetComponent(typeof(UnitBase));

                        if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingFriend(unitBase) && m_ActionNum == 0)
                        {
                            AddHitAreaTarget(array);
                        }
                        else if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(unitBase) && m_ActionNum == 1)
                        {
                            AddHitAreaTarget(array);
                        }
                    }
                }
                // Touching another live enemy-standing unit that is lower on screen adds it as a
                // hit friend and puts this unit into Wait.
                if (array[0].name == "model" && array[1].name == "model")
                {
                    if (array[0].transform.parent.gameObject.GetComponent(typeof(UnitEnemy)))
                    {
                        UnitEnemy unitBase = (UnitEnemy)array[0].transform.parent.gameObject.GetComponent(typeof(UnitEnemy));
                        if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(unitBase))
                        {
                            if (unitBase.transform.position.y < transform.position.y)
                            {
                                if (unitBase.CheckDownOrDownAnim() == false)
                                {
                                    m_HitFriends.Add(unitBase);
                                    ChangeTask(e_KindTask.Wait);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Enemy-standing move types 2 and 4, and non-enemy standings, collect targets only
                // from body-to-body contact and never enter Wait.
                if (array[0].name == "model" && array[1].name == "model")
                {
                    if (array[0].transform.parent.gameObject.GetComponent(typeof(UnitBase)))
                    {
                        UnitBase unitBase = (UnitBase)array[0].transform.parent.gameObject.GetComponent(typeof(UnitBase));

                        if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingFriend(unitBase) && m_ActionNum == 0)
                        {
                            AddHitAreaTarget(array);
                        }
                        else if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(unitBase) && m_ActionNum == 1)
                        {
                            AddHitAreaTarget(array);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Implemented by each subclass to add the touched unit from the collision array to its target
    /// lists.
    /// </summary>
    protected abstract void AddHitAreaTarget(GameObject[] array);

    /// <summary>
    /// After each action, move type 7 Enemy units roll for a breakaway.
    /// </summary>
    public override void EndAction()
    {
        if (m_MyStanding == UnitData.eKindStanding.Enemy && m_UnitData.MoveType == 7)
        {
            LotteryRunAway();
        }
    }

    /// <summary>
    /// Sends this unit down as a NotKill down while acting on enemy once through Action1. Bosses
    /// and units already down are ignored. NotKill skips the real-kill steps in CheckAnim and
    /// DownAnim.
    /// </summary>
    protected void ActionDangan(UnitBase enemy, GameObject me)
    {
        if (CheckDownOrDownAnim() == false && m_MyStanding != UnitData.eKindStanding.BossEnemy)
        {
            m_NotKill = true;
            m_AttackTargets.Add(enemy);
            SingletonMonoBehaviour<UnitActionController>.Instance.Action1(this, m_AttackTargets, 1f);
            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Dead, 0, UnitData.eKindAnimation.None, false);
            ChangeTask(e_KindTask.DownAnim);
            SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();

            // 撃破時SE
            SingletonMonoBehaviour<UnitActionController>.Instance.PlaySE(6);
        }
    }

    /// <summary>
    /// Same sequence and guards as ActionDangan, with the two conditions nested.
    /// </summary>
    protected void ActionDanganStalker(UnitBase enemy, GameObject me)
    {
        if (CheckDownOrDownAnim() == false)
        {
            if (m_MyStanding != UnitData.eKindStanding.BossEnemy)
            {
                m_NotKill = true;
                m_AttackTargets.Add(enemy);
                SingletonMonoBehaviour<UnitActionController>.Instance.Action1(this, m_AttackTargets, 1f);
                ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Dead, 0, UnitData.eKindAnimation.None, false);
                ChangeTask(e_KindTask.DownAnim);
                SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();

                // 撃破時SE
                SingletonMonoBehaviour<UnitActionController>.Instance.PlaySE(6);
            }
        }
    }

    /// <summary>
    /// When a princess, wall or guard (matched by parent object name) leaves the hit area, it is
    /// dropped as a target, except in big boss quests. A body separating from an enemy removes that
    /// hit friend and, once none remain, resumes Action or Walk.
    /// </summary>
    protected override void OnCollisionExitMessage(object obj)
    {
        GameObject[] array = (GameObject[])obj;

        if (array[0].gameObject.name == "model" && array[1].name == "hitArea")
        {
            if (array[0].gameObject.transform.parent.name == UnitData.eKindStanding.Princess.ToString() || array[0].gameObject.transform.parent.name == UnitData.eKindStanding.Wall.ToString() || array[0].gameObject.transform.parent.name == UnitData.eKindStanding.Guard.ToString())
            {
                UnitBase unitBase = (UnitBase)array[0].transform.parent.gameObject.GetComponent(typeof(UnitBase));

                if (!SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest)
                {
                    RemoveTarget(unitBase);
                }
            }
        }
        if (array[0].name == "model" && array[1].name == "model")
        {
            if (array[0].transform.parent.gameObject.GetComponent(typeof(UnitEnemy)))
            {
                UnitEnemy unitBase = (UnitEnemy)array[0].transform.parent.gameObject.GetComponent(typeof(UnitEnemy));
                if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(unitBase))
                {
                    // Removes every entry with that MyNumber, so duplicate adds from repeated
                    // contacts are all cleared.
                    for (int i = m_HitFriends.Count - 1; i >= 0; --i)
                    {
                        if (unitBase.MyNumber == m_HitFriends[i].MyNumber)
                        {
                            m_HitFriends.RemoveAt(i);
                        }
                    }

                    if (m_HitFriends.Count <= 0)
                    {
                        m_DodgeDir = eKindDodgeDir.None;
                        m_DodgeStartX = transform.position.x;

                        if (m_AttackTargets.Count > 0)
                        {
                            if (m_Task != e_KindTask.Down && m_Task != e_KindTask.DownAnim && m_Task != e_KindTask.Action)
                            {
                                ChangeTask(e_KindTask.Action);

                                LotteryAttackTarget();

                                if (m_AttackFrameCnt <= 0)
                                {
                                    SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum, this, m_AttackTargets);

                                    if (m_UnitData.MoveType == 7)
                                    {
                                        LotteryRunAway();
                                    }
                                }

                                ChangeWalkAnim();
                            }
                        }
                        else
                        {
                            ChangeTask(e_KindTask.Walk);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes a hit friend by MyNumber without needing a collision, then resumes Action or Walk
    /// once the list is empty, as the collision exit path does.
    /// </summary>
    public void RemoveHitFriend(int index)
    {
        for (int i = m_HitFriends.Count - 1; i >= 0; --i)
        {
            if (m_HitFriends[i].MyNumber == index)
            {
                m_HitFriends.RemoveAt(i);
            }
        }

        if (m_HitFriends.Count <= 0)
        {
            m_DodgeDir = eKindDodgeDir.None;
            m_DodgeStartX = transform.position.x;

            if (m_AttackTargets.Count > 0)
            {
                if (m_Task != e_KindTask.Down && m_Task != e_KindTask.DownAnim && m_Task != e_KindTask.Action)
                {
                    ChangeTask(e_KindTask.Action);

                    LotteryAttackTarget();

                    if (m_AttackFrameCnt <= 0)
                    {
                        SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum, this, m_AttackTargets);

                        if (m_UnitData.MoveType == 7)
                        {
                            LotteryRunAway();
                        }
                    }

                    ChangeWalkAnim();
                }
            }
            else
            {
                ChangeTask(e_KindTask.Walk);
            }
        }
    }

    /// <summary>
    /// The ability fires at most once per DataEnemy, because FlagUsedAbility is set before
    /// DoEnemyAbility runs.
    /// </summary>
    protected void ReflectionEnemyAbility(UnitBase target)
    {
        if (m_EnemyData.MasterAbility != null && !m_EnemyData.FlagUsedAbility)
        {
            m_EnemyData.FlagUsedAbility = true;
            QuestEnemyAbility.DoEnemyAbility(m_EnemyData.MasterAbility, this, target);
        }
    }

    public List<ShieldMain> MyShield
    {
        get
        {
            return m_MyShields;
        }
    }

    public float StartPosX
    {
        get
        {
            return m_StartPosX;
        }
    }

    public float StartPosY
    {
        get
        {
            return m_StartPosY;
        }
    }

    public bool NotKill
    {
        get
        {
            return m_NotKill;
        }
    }

    public GameObject SpEffect
    {
        get
        {
            return m_SpEffect;
        }
    }

    /// <summary>
    /// The setter replaces the list object, so lists obtained earlier through the getter no longer
    /// track this unit.
    /// </summary>
    public List<UnitEnemy> HitFriends
    {
        get
        {
            return m_HitFriends;
        }
        set
        {
            m_HitFriends = value;
        }
    }

    public eKindDodgeDir DodgeDir
    {
        get
        {
            return m_DodgeDir;
        }
        set
        {
            m_DodgeDir = value;
        }
    }

    public float DodgeStartX
    {
        get
        {
            return m_DodgeStartX;
        }
        set
        {
            m_DodgeStartX = value;
        }
    }

    public float CntWait
    {
        get
        {
            return m_CntWait;
        }
        set
        {
            m_CntWait = value;
        }
    }

    public bool FlagUseSkill
    {
        get
        {
            return m_FlagUseSkill;
        }
        set
        {
            m_FlagUseSkill = value;
        }
    }

    public bool FlagEnemySkill
    {
        get
        {
            return m_FlagEnemySkill;
        }
        set
        {
            m_FlagEnemySkill = value;
        }
    }

    public DataEnemy.EnemySkillParams ActiveEnemySkill
    {
        get
        {
            return m_ActiveEnemySkill;
        }
        set
        {
            m_ActiveEnemySkill = value;
        }
    }

    public List<float> HitDangan5s
    {
        get
        {
            return m_HitDangan5s;
        }
        set
        {
            m_HitDangan5s = value;
        }
    }

    public int HitDangan5sCnt
    {
        get
        {
            return m_HitDangan5sCnt;
        }
        set
        {
            m_HitDangan5sCnt = value;
        }
    }

    public List<float> HitDangan10s
    {
        get
        {
            return m_HitDangan10s;
        }
        set
        {
            m_HitDangan10s = value;
        }
    }

    public int HitDangan10sCnt
    {
        get
        {
            return m_HitDangan10sCnt;
        }
        set
        {
            m_HitDangan10sCnt = value;
        }
    }

    public List<float> HitDangan15s
    {
        get
        {
            return m_HitDangan15s;
        }
        set
        {
            m_HitDangan15s = value;
        }
    }

    public int HitDangan15sCnt
    {
        get
        {
            return m_HitDangan15sCnt;
        }
        set
        {
            m_HitDangan15sCnt = value;
        }
    }

    public List<GameObject> CancelSkillEffectList
    {
        get
        {
            return m_CancelSkillEffectList;
        }
        set
        {
            m_CancelSkillEffectList = value;
        }
    }

    public DataEnemy EnemyData
    {
        get
        {
            return m_EnemyData;
        }
        set
        {
            m_EnemyData = value;
        }
    }

    /// <summary>
    /// Clears the windows and their peak counts. CheckSkill calls this every frame while no skill
    /// is active.
    /// </summary>
    public void HitDanganReset()
    {
        m_HitDangan5s.Clear();
        m_HitDangan5sCnt = 0;
        m_HitDangan10s.Clear();
        m_HitDangan10sCnt = 0;
        m_HitDangan15s.Clear();
        m_HitDangan15sCnt = 0;
    }

    /// <summary>
    /// Records one hit in all three windows. For example, three hits within 5 s give 3 in the 5 s
    /// list and a peak of 3, and the peak stays 3 after the first of them expires.
    /// </summary>
    public void AddHitDangan()
    {
        m_HitDangan5s.Add(5);
        if (m_HitDangan5sCnt < m_HitDangan5s.Count)
        {
            m_HitDangan5sCnt = m_HitDangan5s.Count;
        }

        m_HitDangan10s.Add(10);
        if (m_HitDangan10sCnt < m_HitDangan10s.Count)
        {
            m_HitDangan10sCnt = m_HitDangan10s.Count;
        }

        m_HitDangan15s.Add(15);
        if (m_HitDangan15sCnt < m_HitDangan15s.Count)
        {
            m_HitDangan15sCnt = m_HitDangan15s.Count;
        }
    }

    /// <summary>
    /// Marks the active skill's list entry spent without clearing m_FlagUseSkill or the charge. It
    /// needs m_ActiveEnemySkill to be set.
    /// </summary>
    public void skillCancel()
    {
        for (int i = 0; i < m_EnemyData.EnemySkillList.Count; i++)
        {
            if (m_ActiveEnemySkill.m_MyNumber == m_EnemyData.EnemySkillList[i].m_MyNumber)
            {
                m_EnemyData.EnemySkillList[i].m_EnemySkillSpentFlag = true;
            }
        }
    }

    /// <summary>
    /// In point quests, code-5 Enemy units of move type 13 or 14 play a notice sound once, when
    /// they come within ±4 on x from the side they spawned on.
    /// </summary>
    public void CheckPointSE()
    {
        if (SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest)
        {
            if (MyStanding == UnitData.eKindStanding.Enemy)
            {
                if (m_EnemyData.EnemySpecialCd == 5)
                {
                    if (!isPointNoticeSe)
                    {
                        float plus = 4.0f;
                        float minus = -4.0f;
                        if (m_EnemyData.MoveType == 13)
                        {
                            if (SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand())
                            {
                                if (transform.position.x <= plus)
                                {
                                    OokamiSoundManager.PlaySeOneShot(eSeId.Quest_QuestAppearUnknown, 0f);
                                    isPointNoticeSe = true;

                                }
                            }
                            else
                            {
                                if (transform.position.x >= minus)
                                {
                                    OokamiSoundManager.PlaySeOneShot(eSeId.Quest_QuestAppearUnknown, 0f);
                                    isPointNoticeSe = true;
                                }
                            }
                        }
                        else if (m_EnemyData.MoveType == 14)
                        {
                            if (SingletonMonoBehaviour<PlayerManager>.Instance.IsRightHand())
                            {
                                if (transform.position.x >= minus)
                                {
                                    OokamiSoundManager.PlaySeOneShot(eSeId.Quest_QuestAppearUnknown, 0f);
                                    isPointNoticeSe = true;
                                }
                            }
                            else
                            {
                                if (transform.position.x <= plus)
                                {
                                    OokamiSoundManager.PlaySeOneShot(eSeId.Quest_QuestAppearUnknown, 0f);
                                    isPointNoticeSe = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when a start effect exists for the id, so the caller skips the shared effect.
    /// </summary>
    private bool StartSkillEffectStart(bool active,int skillId)
    {
        if (m_StartSkillEffectList.ContainsKey(skillId))
        {
            m_StartSkillEffectList[skillId].SetActive(active);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports whether this enemy had any skills at init; UnitBase callers use it to tell
    /// skill-bearing units apart.
    /// </summary>
    public override bool IsHaveSkill()
    {
        return m_FlagEnemySkill;
    }

}
