/*
 * Runs each unit attack in a quest, from the attack animation to the applied result. Action starts
 * the ChangeAnim coroutine, which plays the attack motion and waits for its hit moment. The
 * outcome then comes either through PlayEffect's travelling effects, whose tween completion calls
 * ReleaseEffect, or through PlayHitEffect; for some units ChangeAnim calls CalcAndUpdate directly.
 * CalcAndUpdate picks Action1 for damage or Action2 for healing. Both get a DrawInfo from
 * CalcDamage, change HpRest through ReflectionDamage, show a floating number through DrawDamage
 * and update gauges and down state, as OtherDamage and OtherDamage2 do for amounts computed
 * elsewhere. Floating numbers come from a pooled list that InitDamageCreate fills with 50 entries
 * and Update trims back toward 50.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Scene-wide singleton reached as SingletonMonoBehaviour&lt;UnitActionController&gt;.Instance. The
/// coroutines it starts for attack timing, hit effects and boss score updates run on this object,
/// so they stop if its GameObject is deactivated or destroyed.
/// </summary>
public class UnitActionController : SingletonMonoBehaviour<UnitActionController>
{
    /// <summary>
    /// Multipliers for the small random swing applied to every computed attack and heal: 21 steps
    /// from 0.90 to 1.10 in 0.01 increments, with 1.00 at index 10. Callers pick an index with
    /// Random.Range(0, randTable.Length), whose integer upper bound is exclusive, so indices 0 to
    /// 20 are equally likely and no lookup runs past the end.
    /// </summary>
    private readonly float[] randTable = new[] { 0.90f, 0.91f, 0.92f, 0.93f, 0.94f, 0.95f, 0.96f, 0.97f, 0.98f, 0.99f, 1.00f, 1.01f, 1.02f, 1.03f, 1.04f, 1.05f, 1.06f, 1.07f, 1.08f, 1.09f, 1.10f };

    /// <summary>
    /// Clamp range for the attack-to-defence ratio in CalcAttackRate. Base damage is attack times
    /// this ratio, so with positive defence it lies between half and double the attacker's boosted
    /// attack.
    /// </summary>
    private const float ATTACK_RATE_MAX = 2.0f;
    private const float ATTACK_RATE_MIN = 0.5f;

    /// <summary>
    /// Real-time stamp of the last pool trim in Update. It starts at 0, so the first trim check
    /// passes once three seconds have elapsed since startup.
    /// </summary>
    private float m_fUnitDamageDestroyCheckTime;
    /// <summary>
    /// Pool of floating number popups shared by every damage and heal display. An entry counts as
    /// free while its GameObject is inactive; the list grows only in InitDamageCreate and
    /// DrawDamage and shrinks only in Update.
    /// </summary>
    private List<UnitDamage> m_UnitDamageList = new List<UnitDamage>();
    /// <summary>
    /// Handle of the last princess damage voice, kept so PlayPrincessDamageVoice can tell whether
    /// it is still playing before starting another.
    /// </summary>
    private HANDLE m_SePrincessHandle;

    void Update()
    {
        // ダメージキャッシュ削除
        if (Time.realtimeSinceStartup - m_fUnitDamageDestroyCheckTime >= 3.0f)
        {
            // The stamp is reset even when nothing is trimmed, so the check runs at most once
            // every three seconds of real time, unaffected by Time.timeScale.
            m_fUnitDamageDestroyCheckTime = Time.realtimeSinceStartup;

            // Only the surplus above 50 is trimmed, matching the 50 entries InitDamageCreate
            // creates. For example, with 57 entries nNum is 7, so up to seven inactive popups are
            // destroyed; active ones are never touched, so the list can stay above 50 until they
            // finish.
            int nNum = m_UnitDamageList.Count - 50;
            if (1 <= nNum)
            {
                // Walking backwards keeps the indices of entries not yet visited valid while
                // entries are removed.
                for (int i = m_UnitDamageList.Count - 1; 0 <= i; i--)
                {
                    if (!m_UnitDamageList[i].gameObject.activeSelf)
                    {
                        // Destroy only queues the GameObject for removal at the end of the frame,
                        // so the entry is also taken out of the list at once and DrawDamage cannot
                        // reuse it.
                        Destroy(m_UnitDamageList[i].gameObject);
                        m_UnitDamageList.Remove(m_UnitDamageList[i]);

                        // The scan stops as soon as the surplus is gone, so a trim never takes the
                        // pool below 50 entries.
                        if (--nNum <= 0)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Entry point for one attack by me against targets. It returns at once and the work happens
    /// over several frames in ChangeAnim, so the caller cannot assume damage has been applied when
    /// it returns.
    /// </summary>
    public void Action(int kindAtk, UnitBase me, List<UnitBase> targets, bool danganFlg = false)
    {
        StartCoroutine(ChangeAnim(kindAtk, me, targets));
    }

    /// <summary>
    /// Applies the attack outcome in the current frame. Kind 0 deals damage through the list form
    /// of Action1, and kind 1 heals through the list form of Action2. Any other kind does nothing,
    /// and EndAction is not called on me.
    /// </summary>
    public void CalcAndUpdate(int kindAtk, UnitBase me, List<UnitBase> targets)
    {
        switch(kindAtk) 
        {
            case 0:
                Action1(me, targets);
                break;
            
            case 1:
                Action2(me, targets);
                break;
            
            default:
                break;
        }
    }

    /// <summary>
    /// Coroutine that drives one attack through time. It may exit early, or it starts the Attack
    /// motion and then waits for the hit moment by one of several rules. It triggers the effect or
    /// the outcome, waits for the motion to end and returns the unit to Idle or Walk. The early
    /// exits come before anything is applied, so those attacks produce no damage, no heal and no
    /// EndAction.
    /// </summary>
    private IEnumerator ChangeAnim(int kindAtk, UnitBase me, List<UnitBase> targets)
    {
        // 遠距離 & 簡易ガード時は攻撃モーションを実施しない
        if(me.MyStanding == UnitData.eKindStanding.Enemy) {
            // Only the Enemy standing is checked here; bosses have their own check below.
            bool flg = me.UnitData.MoveType == 15 || me.UnitData.MoveType == 16;
            if(flg) {
                yield break;
            }
        }

        UnitData.eKindStanding eKindS = me.MyStanding;
        // A boss already in its Skill animation is left as it is, so the attack motion does not
        // replace the skill motion and no outcome is applied.
        if(eKindS == UnitData.eKindStanding.BossEnemy) {
            if(me.CheckAnimation(me.ChildObj, UnitData.eKindAnimation.Skill)) {
                yield break;
            }
        }

        // Face changes are skipped for units that CheckStandingEnemy reports as enemy side; the
        // same test guards the Idle face at the end.
        if(!SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(me))
        {
            me.ChangeFace(me.ChildObj, UnitData.eKindAnimation.Attack);
        }


        // The weapon code goes along with the Attack kind. The same code, as a string, is later
        // used to index the animation component for the clip time, so the polling below needs a
        // clip with that name.
        me.ChangeAnimation(
            me.ChildObj,
            UnitData.eKindAnimation.Attack,
            me.UnitData.Data.WeaponCd,
            UnitData.eKindAnimation.None,
            false);

        // The voice and polling steps below start on the frame after the motion was started.
        yield return null;

        // Attack voices are only for Wall and Guard standings. For heals (kind 1) the voice plays
        // when any target meets the HpRest test below; for other kinds it is random.
        if(me.MyStanding == UnitData.eKindStanding.Wall ||
            me.MyStanding == UnitData.eKindStanding.Guard) {
            //味方の場合は体力半分以下の場合にランダムで再生

            if(kindAtk == 1) {
                int count = targets.Count;
                for(int i = 0; i < count; i++) {
                    UnitBase unit = targets[i];
                    // Worked case: a GetHp() of 300 gives hpHalf 150, so a target whose HpRest is
                    // 150 or more triggers the voice. The loop stops at the first match, so at
                    // most one voice plays.
                    float hpHalf = unit.GetHp() / 2.0f;
                    if(hpHalf <= unit.HpRest) {
                        SingletonMonoBehaviour<UnitManager>.Instance.QuestPlayVoice(me.UnitData.Data.UnitId, OokamiConst.eVoiceGroup.VoiceAttack);
                        break;
                    }
                }
            }
            else {
                //ランダムで再生
                int randValue = Random.Range(0, 100);
                // Random.Range(0, 100) yields 0 to 99, so values 0 to 40 inclusive give a 41 in
                // 100 chance of a voice.
                if(randValue <= 40) {
                    SingletonMonoBehaviour<UnitManager>.Instance.QuestPlayVoice(me.UnitData.Data.UnitId, OokamiConst.eVoiceGroup.VoiceAttack);
                }
            }
        }

        // 各攻撃の処理
        if(SingletonMonoBehaviour<UnitManager>.Instance.IsWeaponUse(me.UnitData.Data.WeaponCd))
        {
            // Seconds into the weapon clip at which the hit lands; see GetMotionHitTime.
            float atkTime = GetMotionHitTime(me.UnitData.Data.WeaponCd);

            // Polls once per frame until the clip time passes atkTime. A missing unit or ChildObj
            // also ends the wait.
            bool flagWhile = true;
            while (flagWhile == true)
            {
                if (me != null)
                {
                    if (me.ChildObj != null)
                    {
                        if (me.ChildObj.animation[me.UnitData.Data.WeaponCd.ToString()].time > atkTime)
                        {
                            flagWhile = false;
                        }
                    }
                    else
                    {
                        flagWhile = false;
                    }
                }
                else
                {
                    flagWhile = false;
                }
                yield return null;
            }
            // Weapons listed in CheckNeedEffect go through tweened effects before the outcome; the
            // rest get an immediate hit effect. In both cases the outcome is applied through
            // PlayHitEffect and CalcAndUpdate.
            PlayEffect(kindAtk, me, targets);
            
        }
        else
        {
            //敵
            if (me.MyStanding == UnitData.eKindStanding.Enemy || me.MyStanding == UnitData.eKindStanding.BossEnemy)
            {
                // Enemy and BossEnemy units are read as DataEnemy here, whose EnemyMotionHitTime
                // sets when the hit lands.
                DataEnemy data = (DataEnemy)me.UnitData;

                bool flagWhile = true;
                while (flagWhile == true)
                {
                    if (me != null)
                    {
                        if (me.ChildObj != null)
                        {
                            // Regular enemies are timed against the clip named "6" rather than a
                            // weapon clip.
                            string atkAnimNum = "6";

                            if(me.MyStanding == UnitData.eKindStanding.BossEnemy && 
                                SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest)
                            {
                                // In big boss and raid boss battles the hit is timed by waiting
                                // EnemyMotionHitTime seconds of scaled time instead of reading a
                                // clip. The effect then plays once and the loop ends.
                                yield return new WaitForSeconds(data.EnemyMotionHitTime);
                                PlayEffect(kindAtk, me, targets);
                                flagWhile = false;
                            }
                            else if (me.MyStanding == UnitData.eKindStanding.BossEnemy &&
                                SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
                            {
                                yield return new WaitForSeconds(data.EnemyMotionHitTime);
                                PlayEffect(kindAtk, me, targets);
                                flagWhile = false;
                            }
                            else if (SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo)
                            {
                            	// While NuboboManager reports m_IsNubobo, the effect plays on the
                            	// first pass with no wait.
                            	PlayEffect(kindAtk, me, targets);
                                flagWhile = false;
                            }
                            else
                            {
                                // Otherwise the loop keeps polling until the clip passes
                                // EnemyMotionHitTime.
                                if (me.ChildObj.animation[atkAnimNum].time > data.EnemyMotionHitTime)
                                {
                                    PlayEffect(kindAtk, me, targets);

                                    flagWhile = false;
                                }
                            }
                        }
                        else
                        {
                            flagWhile = false;
                        }
                    }
                    else
                    {
                        flagWhile = false;
                    }
                    yield return null;
                }
            }
            else
            {
                // Units that neither use a weapon nor are enemies get the outcome only after the
                // whole Attack motion has finished.
                while (AnimationData.CheckPlaying(me.ChildObj, UnitData.eKindAnimation.Attack, me.UnitData.Data.WeaponCd, UnitData.eKindAnimation.None))
                {
                    yield return null;
                }
                // This path calls CalcAndUpdate directly, so PlayHitEffect's hit sound and hit
                // effect do not play for these units.
                CalcAndUpdate(kindAtk, me, targets);
            }
        }

        // 攻撃モーション再生待ち
        while(AnimationData.CheckPlaying(me.ChildObj, UnitData.eKindAnimation.Attack, me.UnitData.Data.WeaponCd, UnitData.eKindAnimation.None))
        {
            yield return null;
        }

        // Whichever path was taken, the pose is restored only if the unit is still in its Attack
        // animation. A Dead or other animation started in the meantime is not overwritten.
        if(me.KindPlayAnim == UnitData.eKindAnimation.Attack)
        {
            if(!SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(me)) {
                me.ChangeFace(me.ChildObj, UnitData.eKindAnimation.Idle);
            }

            // Only bosses check for a pending cancel skill and the paused state; all other units
            // go straight to Walk.
            if(me.MyStanding == UnitData.eKindStanding.BossEnemy) {
                // チャージ攻撃キャンセルスキルアニメーション切り替え
                if(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill != null &&
                    SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_EnemySkill != null &&
                    SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_EnemySkill.IsCancelSkill())
                {
                    // When the boss's active enemy skill is a cancel skill, QuestEnemyCancelSkill
                    // chooses the follow-up motion instead of Idle.
                    QuestEnemyCancelSkill.ChangeChancelMotion(SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy);
                }
                else if(!SingletonMonoBehaviour<QuestMain>.Instance.GetIsPouse()) {
                    // While the quest is paused the boss keeps its current pose. Idle is requested
                    // first, and Walk is used when CheckAnimation does not report Idle after that
                    // request.
                    me.ChangeAnimation(me.ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);
				
                    if(!me.CheckAnimation(me.ChildObj, UnitData.eKindAnimation.Idle)) {
                        me.ChangeAnimation(me.ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
                    }
                }
            }
            else
            {
                // Non-boss units go back to Walk after attacking.
                me.ChangeAnimation(me.ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
            }
        }
    }

    /// <summary>
    /// Seconds into the attack clip at which the hit is applied, keyed by weapon code. Codes not
    /// listed fall to the default of 0.5 seconds, so a weapon needs a case here to hit at another
    /// moment. Example: code 10002 returns 0.67, so ChangeAnim waits until that clip's time exceeds
    /// 0.67 s.
    /// </summary>
    private float GetMotionHitTime(int weaponCd)
    {
        switch (weaponCd)
        {
            //ロック
            case 10001: return 0.53f;//0.76秒　通常攻撃　ショートスラッシュ

            case 10013: 
            case 20101: case 20102: case 20103:
            case 20201: case 20202: case 20203:
            case 20801: case 20802: case 20803:
            case 21201: case 21202: case 21203:
            case 60101:
                return 0.53f;//0.76秒　エルドブレード
            case 10002: return 0.67f;//0.97秒　ミガルドランス
            case 50003: return 0.47f;//0.88秒　敵　牙
            case 10008: return 0.47f;//0.88秒 アイゼン爪（攻）

            case 10005: return 0.5f;//0.67秒 クロスボウ　バーストショット
            
            //方向性もって例外的に早く
            case 10004: case 20401: case 20402: case 20403: case 20501: case 20502: case 20503:
                return 0.6f;//0.8秒 ハーフクロスボウ　ミドルスラッシュ
            case 10012: return 0.4f;//0.5秒　銀剣（攻）　通常攻撃
            case 50012: return 0.4f;//0.51秒 敵　鉄剣

            case 10010: return 1.0f;//1.33秒 敵　。巨大ハンマー　ハンマー下振り攻撃
            case 21001: case 21002: case 21003:
            case 50010: return 1.0f;//.33秒 ,FWカンパネラ　サターンリング
            
            case 10009: case 20901: case 20902: case 20903: 
                return 0.5f;//0.61～0.63秒 紋章レノン　慈愛
            
            case 10006: case 50014: case 20601: case 20602: case 20603: 
                return 0.5f;//0.64秒

            case 10007: case 20701: case 20702: case 20703: 
                return 0.76f;//0.98秒

            //標準
            case 0:
            case 6:
            default: return 0.5f;//敵・　リキャウレア/　ディノセラ ブラスト　ブレス  0.6秒
        }
    }

    //オリジナル武器エフェクト
    public void PlayEffect(int kindAtk, UnitBase me, List<UnitBase> targets)
    {
        // Weapons in CheckNeedEffect show travelling effects and apply the outcome only when the
        // tail effect arrives. Every code in CheckNeedShotEffect is also in CheckNeedEffect, so
        // the shot effect only ever appears inside this branch.
        if (CheckNeedEffect(me.UnitData.Data.WeaponCd))
        {
            // Collects every effect object used, so ReleaseEffect can hide them all together.
            List<GameObject> list = new List<GameObject>();

            if (CheckNeedShotEffect(me.UnitData.Data.WeaponCd))
            {
                list.Add(me.ShotEffect);

                me.ShotEffect.transform.position = me.transform.position;
                // Turning the object off and on re-runs its enable logic, so an effect still
                // active from the previous shot starts again.
                me.ShotEffect.SetActive(false);
                me.ShotEffect.SetActive(true);

                if (targets.Count != 0)
                {
                    // The shot moves to the first target over 0.5 seconds; other targets get no
                    // travelling effect of their own.
                    iTween.MoveTo(me.ShotEffect, iTween.Hash(
                    "x", targets[0].transform.position.x,
                    "y", targets[0].transform.position.y,
                    "z", targets[0].transform.position.z,
                    "time", 0.5f));
                }
            }

            list.Add(me.ShockEffect);

            // The shock effect appears one unit above the attacker and does not move.
            me.ShockEffect.transform.position = new Vector3(me.transform.position.x,
                me.transform.position.y + 1, me.transform.position.z);
            me.ShockEffect.SetActive(false);
            me.ShockEffect.SetActive(true);

            list.Add(me.TailEffect);
            // Everything ReleaseEffect needs is bundled here, because iTween passes a single
            // oncompleteparams object to the completion callback.
            HitEffectObj obj = new HitEffectObj();
            obj.list = list;
            obj.targets = targets;
            obj.me = me;
            obj.kindAtk = kindAtk;

            me.TailEffect.transform.position = me.transform.position;
            me.TailEffect.SetActive(false);
            me.TailEffect.SetActive(true);

            if (targets.Count != 0)
            {
                // The outcome of this attack depends on this callback. iTween sends ReleaseEffect
                // to this controller's GameObject by method name when the 0.5 second move ends, so
                // that method must keep its name. With an empty target list no tween starts and
                // ReleaseEffect is not reached.
                iTween.MoveTo(me.TailEffect, iTween.Hash(
                "x", targets[0].transform.position.x,
                "y", targets[0].transform.position.y,
                "z", targets[0].transform.position.z,
                "time", 0.5f,
                "oncomplete", "ReleaseEffect",
                "oncompletetarget", base.gameObject,
                "oncompleteparams", obj));
            }
        }
        else
        {
            //ダメージ発生と共にエフェクト再生
            StartCoroutine(PlayHitEffect(kindAtk, me, targets));
        }
    }

    //攻撃ヒット時に発生するSE
    public void PlaySE(int weaponCd){

        // Picks the hit sound for a weapon code. Every branch of the switch assigns a sound, with
        // unknown codes using the knock sound, and the result plays once through
        // OokamiSoundManager.
        eSeId id = eSeId.None;

        // The first three cases have no statements of their own, so they share the slash sound
        // with the cases below them.
        switch(weaponCd) {
            case 10001:
            case 10002:
            case 10008:
                //ショートスラッシュ
                //ミガルド
                //アイゼン爪
                // drRelaxlyMidslash_01
                
            case 20101:
            case 20102:
            case 20103:
            case 20201:
            case 20202:
            case 20203:
            case 20801:
            case 20802:
            case 20803:
            case 21201:
            case 21202:
            case 21203:
            case 50003:
            case 60101:
                id = eSeId.Quest_Attack_Slash;
                break;

            //銃型
            case 10004:
            case 10005:
            case 10012:
            case 50012:
            case 20401:
            case 20402:
            case 20403:
            case 20501:
            case 20502:
            case 20503:
                // hmPretty_01
                id = eSeId.Quest_Attack_Shooting;
                break;
            
            //鈍器
            case 10010:
            case 10013:
            case 50010:
            case 21001:
            case 21002:
            case 21003:
                // hmDefaultKnock_85_01
                id = eSeId.Quest_Attack_Knock;
                break;

            //ブック
            case 10009:
            case 20901:
            case 20902:
            case 20903:
                //慈愛の増槍
                // drLong_np4
                id = eSeId.Quest_Heal;
                break;
        
            //その他
            case 10006:
            case 50014:
            case 20601:
            case 20602:
            case 20603:
                // drHiShutBreath_01
                id = eSeId.Quest_Attack_Magic;
                break;
            
            case 10007:
            case 20701:
            case 20702:
            case 20703:
                // drDumNormalCut1s
                id = eSeId.Quest_Attack_Spear;
                break;
            
            case 0:
            case 6:
                //敵ボス
                id = eSeId.Quest_Boss_Attack1;
                break;

            default:
                //敵武器
                // 殴打音
                // drDefaultCut
                //敵の大剣リキャウレア
                id = eSeId.Quest_Attack_Knock;
                break;
        }

        if(id != eSeId.None) {
            OokamiSoundManager.PlaySeOneShot(id);
        }
    }

    //ダメージ発生と共にエフェクト再生
    private IEnumerator PlayHitEffect(int kindAtk, UnitBase me, List<UnitBase> targets)
    {
        // With no targets nothing happens: no sound, no effect and no CalcAndUpdate, so EndAction
        // is not called for this attack either.
        if (targets.Count > 0)
        {
            // Each hit landed by an Enemy or BossEnemy adds one to the quest score's damage count.
            if (me.MyStanding == UnitData.eKindStanding.Enemy ||
                me.MyStanding == UnitData.eKindStanding.BossEnemy)
            {
                SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.AddDamageCnt(1);
            }

            //武器に対応するSEを再生
            PlaySE(me.UnitData.Data.WeaponCd);

            // The hit effect appears on the first target only, even for multi-target attacks.
            if (me.HitEffect != null)
            {
                me.HitEffect.transform.position = targets[0].transform.position;
                
                me.HitEffect.SetActive(false);
                me.HitEffect.SetActive(true);
            }

            // The outcome is applied in the same frame as the sound and effect start.
            CalcAndUpdate(kindAtk, me, targets);

            // The effect stays visible for 3 seconds of scaled time. The unit or its effect may be
            // gone by then, hence the null check before hiding it.
            yield return new WaitForSeconds(3.0f);

            if(me != null && me.HitEffect != null)
            me.HitEffect.SetActive(false);

        }


    }

    /// <summary>
    /// Weapon codes whose attacks go through the travelling effects in PlayEffect; any other code
    /// gets the immediate PlayHitEffect path.
    /// </summary>
    public bool CheckNeedEffect(int id)
    {
        if(id == 10004 || id == 10005 || id == 10006 || id == 10009 ||
            id == 50012 || id == 10012 || 
           //象子リンク
            id == 20601 || id == 20602 || id == 20603 ||
            id == 50014 ||
            id == 20901 || id == 20902 || id == 20903 ||

            //ハーフクロスボウ
            id == 20401 || id == 20402 || id == 20403 || id == 20501 || id == 20502 || id == 20503
            ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Weapon codes that also fire a shot effect toward the first target in PlayEffect.
    /// </summary>
    public bool CheckNeedShotEffect(int id)
    {
        if (id == 10004 || id == 10005 || id == 50012 || id == 10012 ||
            //ハーフクロスボウ
            id == 20401 || id == 20402 || id == 20403 || id == 20501 || id == 20502 || id == 20503)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Completion callback named in the iTween hash in PlayEffect. The boxed HitEffectObj is
    /// unboxed here; the effects are hidden first and then the hit is applied through
    /// PlayHitEffect.
    /// </summary>
    private void ReleaseEffect(object obj){
        HitEffectObj effectObj = (HitEffectObj)obj;

        StartCoroutine(EffectFalse(effectObj.list));

        StartCoroutine(PlayHitEffect(effectObj.kindAtk, effectObj.me, effectObj.targets));
    }

    /// <summary>
    /// Hides every effect object at once when started; the single yield only ends the coroutine on
    /// the next frame.
    /// </summary>
    private IEnumerator EffectFalse(List<GameObject> hitObj){
        
        foreach(GameObject go in hitObj)
        {
            go.SetActive(false);
        }

        yield return null;
    }

    /// <summary>
    /// Damage against a list of targets, used for kind 0. paramReverse scales the final damage
    /// inside CalcDamage, and nothing happens once the battle has ended.
    /// </summary>
    public void Action1(UnitBase me, List<UnitBase> targets, float paramReverse = 1f)
    {

        if(SingletonMonoBehaviour<QuestMain>.Instance.IsEndBattle()) {
                return;
            }

        // Targets are visited from last to first, and each one is handled completely before the
        // next.
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            // CheckTarget filters each target before anything is applied; a rejected target gets
            // no damage, popup, gauge update or EndAction.
            if(SingletonMonoBehaviour<UnitManager>.Instance.CheckTarget(targets[i])) {
                DrawInfo di = CalcDamage(me, targets[i], false, paramReverse);

                // HpRest is changed before the popup and gauge, so UpdateHpStatus and CheckDown
                // below see the new value.
                ReflectionDamage(targets[i], di.damage);

                // The popup shows the damage with the colour and size chosen in CalcDamage.
                DrawDamage(di.damage, targets[i], di.size, false, di.color);
                // 姫のときはHPテキスト更新
                if(targets[i].MyStanding == UnitData.eKindStanding.Princess) {
                    SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.Damage);
                    PlayPrincessDamageVoice();
                }

                //ゲージ上に防衛目標と敵ならば表示
                if(!SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(targets[i])) {
                    // Gauge placement depends on the side. Units that CheckStandingEnemy does not
                    // mark as enemy use no offset, regular enemies are raised by 50 and other
                    // enemy-side units are offset by -200, 60.
                    targets[i].MoveGauge(targets[i].transform, Vector3.zero);
                }
                else if(targets[i].MyStanding == UnitData.eKindStanding.Enemy) {
                    targets[i].MoveGauge(targets[i].transform, new Vector3(0f, 50f, 0f));
                }
                else {
                    targets[i].MoveGauge(targets[i].transform, new Vector3(-200f, 60f, 0f));
                }

                if (targets[i].Gauge != null) {
                    targets[i].Gauge.gameObject.SetActive(true);
                }

                // UpdateHpStatus runs after the damage is reflected, so the HP display matches the
                // new HpRest.
                targets[i].UpdateHpStatus();

                // CheckDown decides whether the target is downed. CheckDownOrDownAnim(false) then
                // keeps a unit already down or in its down motion from being handled a second
                // time.
                if (UnitController.CheckDown(targets[i]))
                {

                    if(!targets[i].CheckDownOrDownAnim(false))
                    {
                        // 姫のときはダウンアニメーションなし
                        if(targets[i].MyStanding != UnitData.eKindStanding.Princess) {
                            // Every clip on the downed unit is set to the quest's current speed
                            // before Dead plays.
                            foreach(AnimationState motion in targets[i].ChildObj.animation) {
                                motion.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
                            }
                            targets[i].ChangeAnimation(
                                targets[i].ChildObj,
                                UnitData.eKindAnimation.Dead,
                                0,
                                UnitData.eKindAnimation.None,
                                false);

                            targets[i].ChangeFace(targets[i].ChildObj, UnitData.eKindAnimation.Dead);
                        }
                        // Records the finishing blow on the target: the attacker's type, bullet
                        // code and standing.
                        targets[i].SetKillUnitType(me.UnitData.Type);
                        targets[i].SetKillBalletType(me.UnitData.Data.BulletCd);
                        targets[i].SetKillMyStanding((int)me.MyStanding);

                        UnitController.ChangeTask(targets[i], UnitBase.e_KindTask.DownAnim);

                        // 敵味方どちらの時に呼ぶかどうかは仕様が決まり次第調整
                        if(targets[i].MyStanding != UnitData.eKindStanding.Wall
                            || targets[i].MyStanding != UnitData.eKindStanding.Guard) 
                        {
                                SingletonMonoBehaviour<UnitManager>.Instance.QuestPlayVoice(targets[i].UnitData.Data.UnitId, OokamiConst.eVoiceGroup.VoiceDeath);
                        }


                    }
                }

                // ReflectionAbility and EndAction run inside the loop, once for every target that
                // passes CheckTarget; if none passes, EndAction is not called on me.
                SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();

                me.EndAction();
            }
        }
    }
    //敵弾用.1体分処理
    public void Action1(UnitBase me, UnitBase target, UnitSpectrum spec = null, float paramReverse = 1f)
    {
        if(SingletonMonoBehaviour<QuestMain>.Instance.IsEndBattle()) {
                return;
        }

        // Single-target form for bullets, where spec identifies the shot for weak point effects
        // and cancel checks.
        DrawInfo di = CalcDamage(me, target, false, paramReverse, spec);
        if(di.damage <= 0) {
            di.damage = 1;//ダメージが0以下になったら1にする
        }

        // CheckHitCancelRane gets the final damage. When it returns true, or when no spec is
        // given, the generic hit sound is skipped.
        bool isCancelRane = QuestEnemyCancelSkill.CheckHitCancelRane(me, spec, target, di.damage);//チャージ攻撃のキャンセル攻撃
        //成功時
        if(!isCancelRane && spec != null) {
            OokamiSoundManager.PlaySeOneShot(eSeId.Quest_hit);//hitをここで追加。danganにはシュート音を入れている(200401)
        }

        // The steps from here match the list form of Action1, with point quest sounds and a weak
        // hit count added when the target goes down.
        ReflectionDamage(target, di.damage);
        DrawDamage(di.damage, target, di.size, false, di.color);

        // 姫のときはHPテキスト更新
        if(target.MyStanding == UnitData.eKindStanding.Princess) {
            SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.Damage);
            PlayPrincessDamageVoice();
        }

        //ゲージ上に防衛目標と敵ならば表示
        if(!SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(target)) {
            target.MoveGauge(target.transform, Vector3.zero);
        }
        else if(target.MyStanding == UnitData.eKindStanding.Enemy) {
            target.MoveGauge(target.transform, new Vector3(0f, 50f, 0f));
        }
        else {
            target.MoveGauge(target.transform, new Vector3(-200f, 60f, 0f));
        }

        if (target.Gauge != null) {
            target.Gauge.gameObject.SetActive(true);
        }

        target.UpdateHpStatus();

        if (UnitController.CheckDown(target))
        {
            if(!target.CheckDownOrDownAnim(false))
            {
                // 姫のときはダウンアニメーションなし
                if(target.MyStanding != UnitData.eKindStanding.Princess) {
                    foreach(AnimationState motion in target.ChildObj.animation) {
                        motion.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
                    }
                    target.ChangeAnimation(
                        target.ChildObj,
                        UnitData.eKindAnimation.Dead,
                        0,
                        UnitData.eKindAnimation.None,
                        false);

                    target.ChangeFace(target.ChildObj, UnitData.eKindAnimation.Dead);
                }
                target.SetKillUnitType(me.UnitData.Type);
                target.SetKillBalletType(me.UnitData.Data.BulletCd);
                target.SetKillMyStanding((int)me.MyStanding);

                UnitController.ChangeTask(target, UnitBase.e_KindTask.DownAnim);

                // 敵味方どちらの時に呼ぶかどうかは仕様が決まり次第調整
                if(target.MyStanding != UnitData.eKindStanding.Wall
                    || target.MyStanding != UnitData.eKindStanding.Guard) 
                {
                        SingletonMonoBehaviour<UnitManager>.Instance.QuestPlayVoice(target.UnitData.Data.UnitId, OokamiConst.eVoiceGroup.VoiceDeath);
                }
                // In point quests a downed regular enemy plays a success or failure sound chosen
                // by its EnemySpecialCd; other values play nothing.
                if(SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest && target.MyStanding == UnitData.eKindStanding.Enemy) {
                    if (((DataEnemy)target.UnitData).EnemySpecialCd == 5)
                    {
                        OokamiSoundManager.PlaySeOneShot(eSeId.Quest_PointSuccess);
                    }
                    if (((DataEnemy)target.UnitData).EnemySpecialCd == 6)
                    {
                        OokamiSoundManager.PlaySeOneShot(eSeId.Quest_PointFailed);
                    }
                }
                //見張SE分け cd5が拠点.cd6が初期
                // 弱点おびき寄せ成功のカウント
                if(target.MyStanding == UnitData.eKindStanding.Enemy && GetTypeBounus(me, target) == 2f) {
                    // The target here is a regular Enemy, so calling GetTypeBounus again only
                    // recomputes the multiplier; its boss weak hit counting applies only to
                    // BossEnemy targets.
                    SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.AddWeakEnemyWeakHitCnt(1);
                }
            }
        }

        SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();

        // EndAction is called once here, whether or not the target was downed.
        me.EndAction();
    }

    /// <summary>
    /// Heal for a list of targets, used for kind 1. CalcDamage with flagCare returns a negative
    /// amount, so the popup gets the negated, positive number and ReflectionDamage lowers HpRest by
    /// the heal, flooring it at 0.
    /// </summary>
    public void Action2(UnitBase me, List<UnitBase> targets)
    {

        if(SingletonMonoBehaviour<QuestMain>.Instance.IsEndBattle()) {
                return;
            }

        // Unlike Action1, every target is processed with no CheckTarget filter and no down
        // handling, and EndAction runs once after the loop.
        foreach (UnitBase target in targets)
        {
            DrawInfo di = CalcDamage(me, target, true);
            DrawDamage(di.damage * (-1), target, di.size, true, di.color);

            ReflectionDamage(target, di.damage);

            target.UpdateHpStatus();
        }

        SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();

        me.EndAction();
    }

    /// <summary>
    /// Single-target heal; here EndAction is called before UpdateHpStatus, the reverse of the list
    /// form.
    /// </summary>
    public void Action2(UnitBase me, UnitBase target)
    {

        if(SingletonMonoBehaviour<QuestMain>.Instance.IsEndBattle()) {
                return;
            }

        DrawInfo di = CalcDamage(me, target, true);
        DrawDamage(di.damage * (-1), target, di.size, true, di.color);

        ReflectionDamage(target, di.damage);

        SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();

        me.EndAction();

        target.UpdateHpStatus();
    }

    /// <summary>
    /// Result of CalcDamage: the signed amount (positive for damage, negative for heals), the popup
    /// colour, and the popup size that DrawDamage receives as its offset argument.
    /// </summary>
    private struct DrawInfo
    {
        public int damage;
        public Color color;
        public float size;
    }

    /// <summary>
    /// Arguments carried through iTween's oncompleteparams to ReleaseEffect. It is a struct, so
    /// boxing copies it, while the lists and unit inside are still shared references.
    /// </summary>
    private struct HitEffectObj
    {
        public List<GameObject> list;
        public List<UnitBase> targets;
        public UnitBase me;
        public int kindAtk;
    }

    /// <summary>
    /// Computes one attack or heal. The heal path averages both units' boosted cure stats. The
    /// attack path compares boosted attack with boosted defence, applies the multipliers and damage
    /// modifiers, and then an enemy ability factor. Damage is at least 1 before that last factor,
    /// and heals are at least 1 before being made negative. A null target yields damage 1 with no
    /// calculation.
    /// </summary>
    private DrawInfo CalcDamage(UnitBase me, UnitBase target, bool flagCare = false, float paramReverse = 1f, UnitSpectrum spec = null)
    {
        if (target != null)
        {
            // Size 36 is the normal popup; criticals raise it to 54.
            DrawInfo di = new DrawInfo();
            di.size = 36f;//攻撃数値表示サイズ

            int totalDamage;

            if (flagCare)
            {
                int totalCure = 0;
                // Both the healer's and the receiver's cure stat count, each boosted by its own
                // abilities and skills in CalcSkillParam before they are averaged.
                int totalCure1 = me.UnitData.Data.GetStatus(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both);
                int totalCure2 = target.UnitData.Data.GetStatus(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both);
                float abilitySelfUp1 = QuestAbility.CalcAbilityParam(me, UnitBase.e_KindUnitStatus.CareUp, 1)[0];//武器 効果
                float abilitySelfUp2 = QuestAbility.CalcAbilityParam(me, UnitBase.e_KindUnitStatus.CareUp, 2)[0];//特殊武器 効果
                // For each skill source, the kind 1 part is the sum of its Up and Down values and
                // the kind 2 part is their product. CalcSkillParam receives the kind 1 parts added
                // together and the kind 2 parts multiplied together.
                float leaderSelfUp1 = QuestLeaderSkill.CalcLeaderSkillParam(me, UnitBase.e_KindUnitStatus.CareUp, 1) + QuestLeaderSkill.CalcLeaderSkillParam(me, UnitBase.e_KindUnitStatus.CareDown, 1);//リーダースキル 効果
                float leaderSelfUp2 = QuestLeaderSkill.CalcLeaderSkillParam(me, UnitBase.e_KindUnitStatus.CareUp, 2) * QuestLeaderSkill.CalcLeaderSkillParam(me, UnitBase.e_KindUnitStatus.CareDown, 2);//リーダースキル 特殊
                float princessSelfUp1 = QuestPrincessSkill.CalcPrincessSkillParam(me, UnitBase.e_KindUnitStatus.CareUp, 1) + QuestPrincessSkill.CalcPrincessSkillParam(me, UnitBase.e_KindUnitStatus.CareDown, 1);//姫スキルの効果
                float princessSelfUp2 = QuestPrincessSkill.CalcPrincessSkillParam(me, UnitBase.e_KindUnitStatus.CareUp, 2) * QuestPrincessSkill.CalcPrincessSkillParam(me, UnitBase.e_KindUnitStatus.CareDown, 2);//姫スキルの特殊
                float enemySelfUp1 = QuestEnemySkill.CalcEnemySkillParam(me, UnitBase.e_KindUnitStatus.CareUp, 1) + QuestEnemySkill.CalcEnemySkillParam(me, UnitBase.e_KindUnitStatus.CareDown, 1);//敵スキルの効果
                float enemySelfUp2 = QuestEnemySkill.CalcEnemySkillParam(me, UnitBase.e_KindUnitStatus.CareUp, 2) * QuestEnemySkill.CalcEnemySkillParam(me, UnitBase.e_KindUnitStatus.CareDown, 2);//敵スキルの特殊
                float abilityTargetUp1 = QuestAbility.CalcAbilityParam(target, UnitBase.e_KindUnitStatus.CareUp, 1)[0];//武器 効果
                float abilityTargetUp2 = QuestAbility.CalcAbilityParam(target, UnitBase.e_KindUnitStatus.CareUp, 2)[0];//特殊武器 効果
                float leaderTargetUp1 = QuestLeaderSkill.CalcLeaderSkillParam(target, UnitBase.e_KindUnitStatus.CareUp, 1) + QuestLeaderSkill.CalcLeaderSkillParam(target, UnitBase.e_KindUnitStatus.CareDown, 1);//リーダースキル 効果
                float leaderTargetUp2 = QuestLeaderSkill.CalcLeaderSkillParam(target, UnitBase.e_KindUnitStatus.CareUp, 2) * QuestLeaderSkill.CalcLeaderSkillParam(target, UnitBase.e_KindUnitStatus.CareDown, 2);//リーダースキル 特殊
                float princessTargetUp1 = QuestPrincessSkill.CalcPrincessSkillParam(target, UnitBase.e_KindUnitStatus.CareUp, 1) + QuestPrincessSkill.CalcPrincessSkillParam(target, UnitBase.e_KindUnitStatus.CareDown, 1);//姫スキルの効果
                float princessTargetUp2 = QuestPrincessSkill.CalcPrincessSkillParam(target, UnitBase.e_KindUnitStatus.CareUp, 2) * QuestPrincessSkill.CalcPrincessSkillParam(target, UnitBase.e_KindUnitStatus.CareDown, 2);//姫スキルの特殊
                float enemyTargetUp1 = QuestEnemySkill.CalcEnemySkillParam(target, UnitBase.e_KindUnitStatus.CareUp, 1) + QuestEnemySkill.CalcEnemySkillParam(target, UnitBase.e_KindUnitStatus.CareDown, 1);//敵スキルの効果
                float enemyTargetUp2 = QuestEnemySkill.CalcEnemySkillParam(target, UnitBase.e_KindUnitStatus.CareUp, 2) * QuestEnemySkill.CalcEnemySkillParam(target, UnitBase.e_KindUnitStatus.CareDown, 2);//敵スキルの特殊

                //@20200612 攻撃力(相手防御考慮前)＝回復力(相手防御考慮前)に共通化
                //回復力　(*スキル倍率＋武器特性＋武器)＊　チャージ倍率
                float chargeRate = 1f;
                // For Dangan or Spectrum attackers the heal scales with charge: ChargeNowPoint
                // over GetChargeMax(), replaced by 1.1 once the charge reaches the maximum. The
                // attacker is read as UnitDangan for these standings.
                if(me.MyStanding == UnitData.eKindStanding.Dangan || me.MyStanding == UnitData.eKindStanding.Spectrum) {
                    UnitDangan dan = me as UnitDangan;
                    chargeRate = dan.ChargeNowPoint / dan.GetChargeMax();
                    if(dan.ChargeNowPoint >= dan.GetChargeMax()) {
                        chargeRate = 1.1f;
                    }
                }

                // The element bonus also applies to heals, so a 2x matchup doubles the heal.
                // rateEpilogue is a fixed factor of 1.
                float rateBounus = GetTypeBounus(me, target);
                float rateEpilogue = 1f;

                int randIndex = UnityEngine.Random.Range(0, randTable.Length);
                float randValue = randTable[randIndex];//小幅に上下するランダム値

                // Worked example: boosted cures of 100 and 60 sum to 160 and halve to 80. With
                // bonus 1, charge 1 and random 1.05 the heal is rounded up to 84 and returned as
                // -84.
                totalCure = ToRoundUp((QuestAbility.CalcSkillParam(totalCure1, abilitySelfUp1, abilitySelfUp2, leaderSelfUp1 + princessSelfUp1 + enemySelfUp1, leaderSelfUp2 * princessSelfUp2 * enemySelfUp2) + QuestAbility.CalcSkillParam(totalCure2, abilityTargetUp1, abilityTargetUp2, leaderTargetUp1 + princessTargetUp1 + enemyTargetUp1, leaderTargetUp2 * princessTargetUp2 * enemyTargetUp2)) / 2);
                totalDamage = ToRoundUp(totalCure * chargeRate * rateBounus * rateEpilogue * randValue);

                // Heals never come out as zero; the minimum is 1 before the sign is flipped.
                if(totalDamage <= 0) {
                    totalDamage = 1;
                }
                totalDamage *= -1;
                di.color = UtilColor.Green;
            }
            //基礎攻撃値算出部分
            else
            {
                //主人公の攻撃値
                //アビリティ　（主人公の持つスキル値、回復値含む）

                int totalAtk = 0;
                int totalDef = 0;
                int totalAtk1 = 0;

                //Status追加するなら要修正20200622
                {
                    int totalDef2 = target.UnitData.Data.GetStatus(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both);

                    //@20200612 バフ技適用のためここから

                    float abilitySelfUp1 = QuestAbility.CalcAbilityParam(me, UnitBase.e_KindUnitStatus.AtkUp, 1)[0];//武器 効果
                    float abilitySelfUp2 = QuestAbility.CalcAbilityParam(me, UnitBase.e_KindUnitStatus.AtkUp, 2)[0];//特殊武器 効果
                    // Attack-side boosts come from me and defence-side boosts from target, with
                    // each skill source combined the same way as in the heal path.
                    float leaderSelfUp1 = QuestLeaderSkill.CalcLeaderSkillParam(me, UnitBase.e_KindUnitStatus.AtkUp, 1) + QuestLeaderSkill.CalcLeaderSkillParam(me, UnitBase.e_KindUnitStatus.AtkDown, 1);//リーダースキル 効果
                    float leaderSelfUp2 = QuestLeaderSkill.CalcLeaderSkillParam(me, UnitBase.e_KindUnitStatus.AtkUp, 2) * QuestLeaderSkill.CalcLeaderSkillParam(me, UnitBase.e_KindUnitStatus.AtkDown, 2);//リーダースキル 特殊
                    float princessSelfUp1 = QuestPrincessSkill.CalcPrincessSkillParam(me, UnitBase.e_KindUnitStatus.AtkUp, 1) + QuestPrincessSkill.CalcPrincessSkillParam(me, UnitBase.e_KindUnitStatus.AtkDown, 1);//姫スキルの効果
                    float princessSelfUp2 = QuestPrincessSkill.CalcPrincessSkillParam(me, UnitBase.e_KindUnitStatus.AtkUp, 2) * QuestPrincessSkill.CalcPrincessSkillParam(me, UnitBase.e_KindUnitStatus.AtkDown, 2);//姫スキルの特殊
                    float enemySelfUp1 = QuestEnemySkill.CalcEnemySkillParam(me, UnitBase.e_KindUnitStatus.AtkUp, 1) + QuestEnemySkill.CalcEnemySkillParam(me, UnitBase.e_KindUnitStatus.AtkDown, 1);//敵スキルの効果
                    float enemySelfUp2 = QuestEnemySkill.CalcEnemySkillParam(me, UnitBase.e_KindUnitStatus.AtkUp, 2) * QuestEnemySkill.CalcEnemySkillParam(me, UnitBase.e_KindUnitStatus.AtkDown, 2);//敵スキルの特殊
                    float abilityTargetUp1 = QuestAbility.CalcAbilityParam(target, UnitBase.e_KindUnitStatus.DefUp, 1)[0];//武器 効果
                    float abilityTargetUp2 = QuestAbility.CalcAbilityParam(target, UnitBase.e_KindUnitStatus.DefUp, 2)[0];//特殊武器 効果
                    float leaderTargetUp1 = QuestLeaderSkill.CalcLeaderSkillParam(target, UnitBase.e_KindUnitStatus.DefUp, 1) + QuestLeaderSkill.CalcLeaderSkillParam(target, UnitBase.e_KindUnitStatus.DefDown, 1);//リーダースキル 効果
                    float leaderTargetUp2 = QuestLeaderSkill.CalcLeaderSkillParam(target, UnitBase.e_KindUnitStatus.DefUp, 2) * QuestLeaderSkill.CalcLeaderSkillParam(target, UnitBase.e_KindUnitStatus.DefDown, 2);//リーダースキル 特殊
                    float princessTargetUp1 = QuestPrincessSkill.CalcPrincessSkillParam(target, UnitBase.e_KindUnitStatus.DefUp, 1) + QuestPrincessSkill.CalcPrincessSkillParam(target, UnitBase.e_KindUnitStatus.DefDown, 1);//姫スキルの効果
                    float princessTargetUp2 = QuestPrincessSkill.CalcPrincessSkillParam(target, UnitBase.e_KindUnitStatus.DefUp, 2) * QuestPrincessSkill.CalcPrincessSkillParam(target, UnitBase.e_KindUnitStatus.DefDown, 2);//姫スキルの特殊
                    float enemyTargetUp1 = QuestEnemySkill.CalcEnemySkillParam(target, UnitBase.e_KindUnitStatus.DefUp, 1) + QuestEnemySkill.CalcEnemySkillParam(target, UnitBase.e_KindUnitStatus.DefDown, 1);//敵スキルの効果
                    float enemyTargetUp2 = QuestEnemySkill.CalcEnemySkillParam(target, UnitBase.e_KindUnitStatus.DefUp, 2) * QuestEnemySkill.CalcEnemySkillParam(target, UnitBase.e_KindUnitStatus.DefDown, 2);//敵スキルの特殊

                    // The element multiplier also sets the popup colour: DeepSkyBlue below 1, Red
                    // above 1 and White otherwise. A critical hit then overrides it with Orange.
                    float rateBounus = GetTypeBounus(me, target);
                    // The weak and strong shot multipliers are 1 unless a Dangan bullet hits a
                    // boss whose data lists that bullet code.
                    float rateShotWeak = GetWeakShotTypeBounus(me, target);
                    float rateShotStrong = GetStrongShotTypeBounus(me, target);

                    //属性倍率による表示色の変更
                    if(rateBounus < 1f) di.color = UtilColor.DeepSkyBlue;
                    else if(rateBounus > 1f) di.color = UtilColor.Red;
                    else di.color = UtilColor.White;

                    //弱点攻撃
                    if(rateShotWeak > 1f && spec != null) {
                        // The weak point effect needs spec, so list-based attacks never show it
                        // even when the multiplier applies.
                        SingletonMonoBehaviour<UnitManager>.Instance.CreateWeakEffect(spec);
                    }

                    //各種倍率
                    float chargeRate = 1f; //弾のチャージ倍率
                    float rateCritical = 1f;
                    // Random.Range(0, 100) returns 0 to 99, so values 0 to 4 give a 5 in 100
                    // critical chance that doubles damage and enlarges the popup.
                    int rateParam = UnityEngine.Random.Range(0, 100);
                    if(rateParam < 5) {
                        rateCritical = 2f;
                        di.color = UtilColor.Orange;
                        di.size = 54f;//クリティカル数値表示サイズ
                        SingletonMonoBehaviour<UnitManager>.Instance.CreateCriticalEffect(target);
                    }
                
                    // A second, independent random draw picks the 0.90 to 1.10 swing.
                    int randIndex = UnityEngine.Random.Range(0, randTable.Length);
                    float randValue = randTable[randIndex];//小幅に上下するランダム値

                    totalAtk1 = me.UnitData.Data.GetStatus(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both);

                    //　攻撃側の攻撃力＝基礎ステータス値＊スキル倍率＋アビリティ＋(リーダースキル＋姫スキル＋敵キャラ固有スキル)/　守備側のステータス値＊スキル倍率＋アビリティ＋(リーダースキル＋姫スキル＋敵キャラ固有スキル)
                    totalAtk = ToRoundUp(QuestAbility.CalcSkillParam(totalAtk1, abilitySelfUp1, abilitySelfUp2, leaderSelfUp1 + princessSelfUp1 + enemySelfUp1, leaderSelfUp2 * princessSelfUp2 * enemySelfUp2));
                    // Attack and defence are each rounded up before their ratio is taken.
                    totalDef = ToRoundUp(QuestAbility.CalcSkillParam(totalDef2, abilityTargetUp1, abilityTargetUp2, leaderTargetUp1 + princessTargetUp1 + enemyTargetUp1, leaderTargetUp2 * princessTargetUp2 * enemyTargetUp2));

                    // Bullets scale with charge in the same way as the heal path; the base damage
                    // formula is the same in both branches.
                    if(me.MyStanding == UnitData.eKindStanding.Dangan || me.MyStanding == UnitData.eKindStanding.Spectrum) {
                        UnitDangan dan = me as UnitDangan;
                        chargeRate = dan.ChargeNowPoint / dan.GetChargeMax();
                        if(dan.ChargeNowPoint >= dan.GetChargeMax()) {
                            chargeRate = 1.1f;
                        }
                        totalDamage = ToRoundUp(totalAtk * CalcAttackRate(totalAtk, totalDef));
                    }
                    else {
                        totalDamage = ToRoundUp(totalAtk * CalcAttackRate(totalAtk, totalDef));
                    }

                    // Worked example: attack 200 against defence 100 gives ratio 2.0 and base 400,
                    // while against defence 400 the ratio 0.5 gives 100. With base 400, element
                    // bonus 2, no critical and random 1.05, the result is 840 before the target's
                    // cuts and guts.
                    totalDamage = ToRoundUp(totalDamage * chargeRate * rateBounus * rateCritical * randValue * paramReverse * rateShotWeak * rateShotStrong);

                    // The target's damage cut, count-limited cut, the attacker's damage up and the
                    // target's guts are applied in that order; the last two results are cast back
                    // to int.
                    totalDamage = target.GetDamageCutValue(totalDamage);
                    totalDamage = target.GetDamageCutCntValue(totalDamage);
                    totalDamage = (int)me.GetDamageUp(totalDamage);
                    totalDamage = (int)target.GetGutsValue(totalDamage);
                }

                // The floor of 1 comes before the enemy ability multiplier, so that multiplier
                // works on at least 1.
                if(totalDamage <= 0) {
                    totalDamage = 1;
                }

                if(target.MyStanding == UnitData.eKindStanding.Enemy) {
                    if(((UnitEnemy)target).EnemyData != null && ((UnitEnemy)target).EnemyData.MasterAbility != null) {
                        // Regular enemies with a MasterAbility scale the final damage by
                        // GetTypeValue, which receives both units' types and the attacker's
                        // standing.
                        totalDamage *= QuestEnemyAbility.GetTypeValue(((UnitEnemy)target).EnemyData.MasterAbility, me.UnitData.Type, target.UnitData.Type, false, (int)me.MyStanding);
                    }
                }
            }

            di.damage = totalDamage;

            // 敵ボスならばダメージの加算処理を行う
            if(target.MyStanding == UnitData.eKindStanding.BossEnemy) {
                // Boss hits are also added to the quest score one frame later through
                // AddDamageCoroutine. This happens for heals too, with flagCare passed along and
                // the negative amount unchanged.
                StartCoroutine(AddDamageCoroutine(totalDamage, flagCare));
            }

            return di;
        }
        else
        {
            // A null target gets a placeholder of damage 1 and size 36, with the colour left at
            // its default value; DrawDamage returns early for a null target.
            DrawInfo di = new DrawInfo();
            di.size = 36f;

            di.damage = 1;

            return di;
        }
    }

    //敵ボスへのダメージ加算用のコルーチン
    private IEnumerator AddDamageCoroutine(int damage, bool flagCare)
    {
        // The score update waits one frame. It goes to the boss or the rare boss total depending
        // on the current BattleTask, and in any other task nothing is recorded.
        yield return null;

        // クエストボスHPコールバック
        if(SingletonMonoBehaviour<QuestMain>.Instance.BattleTask == QuestConstants.eKindQuestBattleTask.Boss) {
            SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.AddBossDamage(damage, flagCare);
        }

        // クエストレアボスHPコールバック
        if(SingletonMonoBehaviour<QuestMain>.Instance.BattleTask == QuestConstants.eKindQuestBattleTask.RareBoss) {
            SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.AddRareBossDamage(damage, flagCare);
        }
    }

    //攻撃力と防御力の比率を返す
    private float CalcAttackRate(float atk, float def)
    {
        // Zero or negative defence yields 0, not a huge ratio, so the base damage becomes 0 and
        // CalcDamage later floors it at 1.
        if (def <= 0f) return 0f;

        // Example: attack 300 against defence 100 gives 3.0, clamped to 2.0; attack 40 against
        // defence 100 gives 0.4, raised to 0.5.
        float rate = atk / def;

        if (rate > ATTACK_RATE_MAX) return ATTACK_RATE_MAX;
        if (rate < ATTACK_RATE_MIN) return ATTACK_RATE_MIN;

        return rate;
    }

    /// <summary>
    /// Rounds toward positive infinity, so 12.1 becomes 13 and -2.5 becomes -2; negative heal
    /// amounts therefore move toward zero when rounded.
    /// </summary>
    public static int ToRoundUp(float value)
    {
        var check = System.Math.Ceiling((double)value); //小数部分を切り上げる

        return (int)check;
    }

    /// <summary>
    /// Truncates to digit decimals by scaling with 10 to the power of digit: ToRoundDown(3.147f, 2)
    /// computes floor(314.7) / 100 = 3.14.
    /// </summary>
    public static float ToRoundDown(float value, int digit)
    {
        float calcDigit = (float)System.Math.Pow(10d, (double)digit);

        return (float)(System.Math.Floor(value * calcDigit) / calcDigit);
    }

    //属性相性のボーナスを返す
    private float GetTypeBounus(UnitBase me, UnitBase target)
    {
        // Types 1, 2 and 3 form a cycle in which 1 deals double to 3, 3 deals double to 2 and 2
        // deals double to 1, and each reverse matchup deals half. Equal types and any other value
        // give 1.
        float typeBounus = 1f;

        if(me.UnitData.Type == target.UnitData.Type) {
            typeBounus = 1f;
        }
        else if(me.UnitData.Type == 1 && target.UnitData.Type == 2) {
            typeBounus = 0.5f;
        }
        else if(me.UnitData.Type == 1 && target.UnitData.Type == 3) {
            typeBounus = 2f;
        }
        else if(me.UnitData.Type == 2 && target.UnitData.Type == 1) {
            typeBounus = 2f;
        }
        else if(me.UnitData.Type == 2 && target.UnitData.Type == 3) {
            typeBounus = 0.5f;
        }
        else if(me.UnitData.Type == 3 && target.UnitData.Type == 1) {
            typeBounus = 0.5f;
        }
        else if(me.UnitData.Type == 3 && target.UnitData.Type == 2) {
            typeBounus = 2f;
        }
        else {
            typeBounus = 1f;
        }
        
        // 弾でボスの弱点を突いた回数
        if(me.MyStanding == UnitData.eKindStanding.Dangan && target.MyStanding == UnitData.eKindStanding.BossEnemy &&
            typeBounus == 2f) {
            // Besides returning the multiplier, this counts a boss weak hit when a Dangan attacker
            // hits a BossEnemy at 2x and its GetHitFlagAll is true. Because CalcDamage calls this
            // method, the count happens during damage calculation.
            var atkDangan = me as UnitDangan;
            if(atkDangan != null && atkDangan.GetHitFlagAll()) {
                SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.AddBossWeakHitCnt(1);
            }
        }

        return typeBounus;
    }

    //弱点連射の特殊計算
    //敵のフィールドにある"Weak_effect"のデータから倍率を求める
    private float GetWeakShotTypeBounus(UnitBase me, UnitBase target)
    {
        // Returns the boss's weak shot multiplier when the bullet code appears in its comma
        // separated Weak_shot_fire_cds, else 1. Weak_effect is divided by 10000, so a stored 20000
        // gives 2.0 and 15000 gives 1.5.
        var rate = 1f;

        //弾からボスへの攻撃以外は対象外
        if(me.MyStanding != UnitData.eKindStanding.Dangan || target.MyStanding != UnitData.eKindStanding.BossEnemy) {
            return rate;
        }

        var enemyData = (DataEnemy)(target.UnitData);
        if(enemyData.Weak_shot_fire_cds == null || enemyData.Weak_shot_fire_cds == string.Empty || 
           enemyData.Weak_effect == null || enemyData.Weak_effect == string.Empty) {
            return rate;
        }

        //弱点射撃のcdは複数あるのでカンマ区切りで可変長に対応

        var weakShotCds = enemyData.Weak_shot_fire_cds.Split(',');
        // Each entry goes through int.Parse, so every item must parse as an integer; an empty item
        // between commas throws a FormatException. The first match wins.
        for(int i = 0; i < weakShotCds.Length; i++) {
            int bulletId = me.UnitData.Data.BulletCd;
            if(bulletId == int.Parse(weakShotCds[i])) {
                rate = (float.Parse(enemyData.Weak_effect) / 100f / 100f );
                break;
            }
        }

        return rate;
    }

    //得意連射の特殊計算
    //敵のフィールドにある"Strong_effect"のデータから倍率を求める
    private float GetStrongShotTypeBounus(UnitBase me, UnitBase target)
    {
        // Works like GetWeakShotTypeBounus but on Strong_shot_fire_cds and Strong_effect, with the
        // same division by 10000 and the same parsing rules.
        var rate = 1f;

        //弾からボスへの攻撃以外は対象外
        if(me.MyStanding != UnitData.eKindStanding.Dangan || target.MyStanding != UnitData.eKindStanding.BossEnemy) {
            return rate;
        }

        var enemyData = (DataEnemy)(target.UnitData);
        if(enemyData.Strong_shot_fire_cds == null || enemyData.Strong_shot_fire_cds == string.Empty || 
           enemyData.Strong_effect == null || enemyData.Strong_effect == string.Empty) {
            return rate;
        }

        //得意射撃のcdは複数あるのでカンマ区切りで可変長に対応

        var strongShotCds = enemyData.Strong_shot_fire_cds.Split(',');
        for(int i = 0; i < strongShotCds.Length; i++) {
            int bulletId = me.UnitData.Data.BulletCd;
            if(bulletId == int.Parse(strongShotCds[i])) {
                rate = (float.Parse(enemyData.Strong_effect) / 100f / 100f );
                break;
            }
        }

        return rate;
    }

    /// <summary>
    /// Pre-creates 50 popups for the pool; Update later trims the pool back toward this size. The
    /// list is only appended to, so a second call adds another 50.
    /// </summary>
    public void InitDamageCreate()
    {
        for (int i = 0; i < 50; i++)
        {
            GameObject obj = Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.m_UnitDamagePrefab) as GameObject;
            obj.layer = 8;
            UnitDamage tmp = null;
            tmp = obj.GetComponent<UnitDamage>();

            // Each popup is attached under QuestEnvironment's ParentDamage, the same parent
            // DrawDamage uses for popups it creates.
            obj.transform.AttachParent(SingletonMonoBehaviour<QuestEnvironment>.Instance.ParentDamage, Vector3.zero);
            m_UnitDamageList.Add(tmp);
        }
    }

    /// <summary>
    /// Shows a floating number for target using a pooled popup; callers pass DrawInfo.size or 36 as
    /// offset. Nothing is shown when the target or its Gauge is null.
    /// </summary>
    private void DrawDamage(int num, UnitBase target, float offset, bool flagCare, Color color)
    {
        if (target == null || target.Gauge == null)
        {
            return;
        }

        UnitDamage tmpDamage = null;
        // The scan does not stop at the first free entry, so the last inactive popup in the list
        // is the one reused.
        for (int i = 0; i < m_UnitDamageList.Count; i++)
        {
            if (!m_UnitDamageList[i].gameObject.activeSelf)
            {
                tmpDamage = m_UnitDamageList[i];
            }
        }
        // With no free entry a new popup is created and kept in the pool; Update removes the
        // surplus once entries are inactive again.
        if (tmpDamage == null)
        {
            GameObject obj = Instantiate(SingletonMonoBehaviour<UnitManager>.Instance.m_UnitDamagePrefab) as GameObject;
            obj.layer = 8;
            tmpDamage = obj.GetComponent<UnitDamage>();
            obj.transform.AttachParent(SingletonMonoBehaviour<QuestEnvironment>.Instance.ParentDamage, Vector3.zero);

            m_UnitDamageList.Add(tmpDamage);
        }
        tmpDamage.Play(num, target, offset, flagCare, color);
    }

    /// <summary>
    /// Applies damage or healing already computed elsewhere, one DamageInfo per target. Damage
    /// first goes through the target's cut, count cut and guts modifiers, and hits on enemies are
    /// then scaled by the Guard unit's GetDamageUp.
    /// </summary>
    public void OtherDamage2(List<QuestSkillEffect.DamageInfo> targets, bool flagSkill, bool flagCare = false)
    {
        // di.damage can be assigned inside foreach only because DamageInfo is a reference type, so
        // the adjusted amounts are written back into the caller's objects.
        foreach(QuestSkillEffect.DamageInfo di in targets) {
            // Entries whose target is null or already down are skipped; the is test also fails for
            // null.
            if(di.target is UnitBase && !di.target.CheckDownOrDownAnim(false)) {
                // Once the battle has ended the whole remaining list is abandoned, not just this
                // entry.
                if(SingletonMonoBehaviour<QuestMain>.Instance.IsEndBattle()) {
                    return;
                }

                if(!flagCare) {
                    // 特殊条件でダメージカットされるならば、その分ダメージから引いておく
                    di.damage = di.target.GetDamageCutValue(di.damage);
                    
                    // 回数制のダメージカット
                    di.damage = di.target.GetSkillDamageCutCntValue(di.damage);

                    // 根性
                    di.damage = di.target.GetSkillDamageGutsValue(di.damage);

                    //防衛設備増幅
                    if(di.target.MyStanding == UnitData.eKindStanding.BossEnemy ||
                        di.target.MyStanding == UnitData.eKindStanding.Enemy)
                    {

                        di.damage = SingletonMonoBehaviour<UnitManager>.Instance.Guard.GetDamageUp(di.damage);
                    }

                }

                // Heals reach ReflectionDamage negated, so HpRest goes down, while the boss score
                // and popup receive the positive amount with flagCare set.
                if (!flagCare) {
                    ReflectionDamage(di.target, ToRoundUp(di.damage));
                }
                else {
                    ReflectionDamage(di.target, ToRoundUp(-di.damage));
                }

                // 敵ボスならばダメージの加算処理を行う
                if(di.target.MyStanding == UnitData.eKindStanding.BossEnemy) {
                    // The boss score gets the rounded positive amount in both cases, with flagCare
                    // telling it whether this was a heal.
                    StartCoroutine(AddDamageCoroutine(ToRoundUp(di.damage), flagCare));
                }

                // 姫のときはHPテキスト更新
                if(di.target.MyStanding == UnitData.eKindStanding.Princess && !flagCare) {
                    SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.Damage);
                    PlayPrincessDamageVoice();
                }

                //ゲージ上に防衛目標と敵ならば表示
                if(di.target.Gauge != null) {
                    if(!SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(di.target)) {
                        di.target.MoveGauge(di.target.transform, Vector3.zero);
                    }
                    else if(di.target.MyStanding == UnitData.eKindStanding.Enemy) {
                        di.target.MoveGauge(di.target.transform, new Vector3(0f, 50f, 0f));
                    }
                    else {
                        di.target.MoveGauge(di.target.transform, new Vector3(-200f, 60f, 0f));
                    }
                    di.target.Gauge.gameObject.SetActive(true);
                }

                di.target.UpdateHpStatus();

                // Down handling matches Action1 except that clip speeds and finishing blow details
                // are not set here, and the death voice plays only for Wall and Guard.
                if (UnitController.CheckDown(di.target))
                {
                    if(!di.target.CheckDownOrDownAnim(false))
                    {
                        if(di.target.MyStanding != UnitData.eKindStanding.Princess) {
                            di.target.ChangeAnimation(
                                di.target.ChildObj,
                                UnitData.eKindAnimation.Dead,
                                0,
                                UnitData.eKindAnimation.None,
                                false);

                            di.target.ChangeFace(di.target.ChildObj, UnitData.eKindAnimation.Dead);
                        }

                        UnitController.ChangeTask(di.target, UnitBase.e_KindTask.DownAnim);

                        // 敵味方どちらの時に呼ぶかどうかは仕様が決まり次第調整
                        if(di.target.MyStanding == UnitData.eKindStanding.Wall || di.target.MyStanding == UnitData.eKindStanding.Guard) {
                            SingletonMonoBehaviour<UnitManager>.Instance.QuestPlayVoice(di.target.UnitData.Data.UnitId, OokamiConst.eVoiceGroup.VoiceDeath);
                        }
                    }
                }

                SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();

                // The popup always uses size 36 and white, with flagCare passed along, and is
                // drawn after HpRest and the down state have been updated.
                DrawDamage(ToRoundUp(di.damage), di.target, 36f, flagCare, UtilColor.White);//各種ダメージ表示デフォルト値
            }
        }
    }
    
    //各種ダメージ処理
    public void OtherDamage(int damage, UnitBase unit, bool flagSkill, bool flagCare = false)
    {
        // Applies a single precomputed amount to one unit. Heals are negated and coloured green,
        // and damage only passes through guts when that status is active, with no damage cut steps
        // as in OtherDamage2.
        var color = UtilColor.White;

        if(SingletonMonoBehaviour<QuestMain>.Instance.IsEndBattle()) {
                return;
            }

        // Units already down or in their down motion are left untouched, so no popup appears for
        // them.
        if(unit.CheckDownOrDownAnim(false))
        {
            return;
        }
        
        if (flagCare)
        {
            damage = damage * (-1);
            color = UtilColor.Green;
        }
        else
        {
            // 根性
            if(unit.CheckActiveStatus(UnitBase.e_KindUnitStatus.Guts))
            {
                damage = (int)(unit.GetGutsValue(damage));
            }
            
        }

        ReflectionDamage(unit, damage);

        // 敵ボスならばダメージの加算処理を行う
        if(unit.MyStanding == UnitData.eKindStanding.BossEnemy) {
            StartCoroutine(AddDamageCoroutine(damage, flagCare));
        }
            // Damage taken by Wall, Guard or Princess units adds to the quest score's damage
            // count; heals do not.
            if(unit.MyStanding == UnitData.eKindStanding.Wall|| unit.MyStanding == UnitData.eKindStanding.Guard|| unit.MyStanding == UnitData.eKindStanding.Princess)
            {
                if(!flagCare)
                {
                    SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.AddDamageCnt(1);
                }
            }
        // 姫のときはHPテキスト更新
        if(unit.MyStanding == UnitData.eKindStanding.Princess && !flagCare) {
            SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.Damage);
            PlayPrincessDamageVoice();
        }

        //ゲージ上に防衛目標と敵ならば表示
        if(unit.Gauge != null) {
            if(!SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(unit)) {
                unit.MoveGauge(unit.transform, Vector3.zero);
            }
            else if(unit.MyStanding == UnitData.eKindStanding.Enemy) {
                unit.MoveGauge(unit.transform, new Vector3(0f, 50f, 0f));
            }
            else {
                unit.MoveGauge(unit.transform, new Vector3(-200f, 60f, 0f));
            }
            unit.Gauge.gameObject.SetActive(true);
        }

        unit.UpdateHpStatus();

        if (UnitController.CheckDown(unit))
        {
            if(!unit.CheckDownOrDownAnim(false))
            {
                // 姫のときはダウンアニメーションなし
                if(unit.MyStanding != UnitData.eKindStanding.Princess) {
                    unit.ChangeAnimation(
                        unit.ChildObj,
                        UnitData.eKindAnimation.Dead,
                        0,
                        UnitData.eKindAnimation.None,
                        false);

                    unit.ChangeFace(unit.ChildObj, UnitData.eKindAnimation.Dead);
                }

                UnitController.ChangeTask(unit, UnitBase.e_KindTask.DownAnim);

                // 敵味方どちらの時に呼ぶかどうかは仕様が決まり次第調整
                if(unit.MyStanding == UnitData.eKindStanding.Wall || unit.MyStanding == UnitData.eKindStanding.Guard) {
                    SingletonMonoBehaviour<UnitManager>.Instance.QuestPlayVoice(unit.UnitData.Data.UnitId, OokamiConst.eVoiceGroup.VoiceDeath);
                }
            }
        }

        SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();

        // For heals the negated amount is passed to DrawDamage together with flagCare.
        DrawDamage(damage, unit, 36f, flagCare, color);//各種ダメージ表示デフォルト値
    }

    /// <summary>
    /// Adds the signed amount to HpRest: attacks pass positive values and heals negative ones, and
    /// a sum of 0 or below is stored as 0. Example: HpRest 30 with -50 becomes 0, and HpRest 30
    /// with +20 becomes 50. Nothing changes during the EndEffect quest task, for a null target or
    /// for a unit already down.
    /// </summary>
    private void ReflectionDamage(UnitBase target, int damage)
    {
        if (SingletonMonoBehaviour<QuestMain>.Instance.Task != QuestConstants.eKindQuestTask.EndEffect &&
            target != null)
        {
            if(!target.CheckDownOrDownAnim(false))
            {
                if(target.HpRest + damage > 0)
                {
                    target.HpRest += damage;
                }
                else
                {
                    target.HpRest = 0;
                }
            }
        }
    }

    /// <summary>
    /// Attack value of one unit with the same boosts CalcDamage uses, but without rounding and
    /// without any target, defence or random factors.
    /// </summary>
    public float GetBaseAtkParam(UnitBase unit) {
        float abilitySelfUp1 = QuestAbility.CalcAbilityParam(unit, UnitBase.e_KindUnitStatus.AtkUp, 1)[0];//武器 効果
        float abilitySelfUp2 = QuestAbility.CalcAbilityParam(unit, UnitBase.e_KindUnitStatus.AtkUp, 2)[0];//特殊武器 効果
        float leaderSelfUp1 = QuestLeaderSkill.CalcLeaderSkillParam(unit, UnitBase.e_KindUnitStatus.AtkUp, 1) + QuestLeaderSkill.CalcLeaderSkillParam(unit, UnitBase.e_KindUnitStatus.AtkDown, 1);//リーダースキル 効果
        float leaderSelfUp2 = QuestLeaderSkill.CalcLeaderSkillParam(unit, UnitBase.e_KindUnitStatus.AtkUp, 2) * QuestLeaderSkill.CalcLeaderSkillParam(unit, UnitBase.e_KindUnitStatus.AtkDown, 2);//リーダースキル 特殊
        float princessSelfUp1 = QuestPrincessSkill.CalcPrincessSkillParam(unit, UnitBase.e_KindUnitStatus.AtkUp, 1) + QuestPrincessSkill.CalcPrincessSkillParam(unit, UnitBase.e_KindUnitStatus.AtkDown, 1);//姫スキルの効果
        float princessSelfUp2 = QuestPrincessSkill.CalcPrincessSkillParam(unit, UnitBase.e_KindUnitStatus.AtkUp, 2) * QuestPrincessSkill.CalcPrincessSkillParam(unit, UnitBase.e_KindUnitStatus.AtkDown, 2);//姫スキルの特殊
        float enemySelfUp1 = QuestEnemySkill.CalcEnemySkillParam(unit, UnitBase.e_KindUnitStatus.AtkUp, 1) + QuestEnemySkill.CalcEnemySkillParam(unit, UnitBase.e_KindUnitStatus.AtkDown, 1);//敵スキルの効果
        float enemySelfUp2 = QuestEnemySkill.CalcEnemySkillParam(unit, UnitBase.e_KindUnitStatus.AtkUp, 2) * QuestEnemySkill.CalcEnemySkillParam(unit, UnitBase.e_KindUnitStatus.AtkDown, 2);//敵スキルの特殊

        int totalAtk1 = unit.UnitData.Data.GetStatus(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both);
        float totalAtk = QuestAbility.CalcSkillParam(totalAtk1, abilitySelfUp1, abilitySelfUp2, leaderSelfUp1 + princessSelfUp1 + enemySelfUp1, leaderSelfUp2 * princessSelfUp2 * enemySelfUp2);
        return totalAtk;
    }

    /// <summary>
    /// Starts the princess damage voice only when the previous one has finished, so rapid hits do
    /// not stack voices. The old handle is released before PlayVoice stores a new one in
    /// m_SePrincessHandle by ref.
    /// </summary>
    private void PlayPrincessDamageVoice(){
        bool flg = false;
        VoiceManager.IsPlayingVoice(m_SePrincessHandle, ref flg);
        if(!flg) {
            VoiceManager.RemoveVoice(m_SePrincessHandle);
            VoiceManager.PlayVoice("questCommonVoice", "QuestPrincessDamageVoice", ref m_SePrincessHandle);
        }
    }

}
