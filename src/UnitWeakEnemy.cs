/*
 * Defines a weak enemy unit whose per-frame movement is chosen by its unit data's MoveType. Walk
 * dispatches to one of several movement routines, moves the HP gauge after each step, and some of
 * these routines hand over to chasing the Princess once the unit passes a height limit. Move types
 * 15 and 16 descend to a set height, wait out a pausable appear delay, then switch to the
 * Breakaway task and flee off-screen. Several routines share the fields m_Dir, m_Move, m_DodgeDir
 * and m_CustomDirParam, and LotteryDir rerolls the direction when m_Move fills up. DownReport
 * reports the unit's defeat or escape to the quest and unit managers, and deactivates the object
 * last.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UnitWeakEnemy : UnitEnemy
{
    /// <summary>
    /// Latch so that WalkTypeNormal starts the ApearDelay coroutine only once, even though Walk
    /// runs every frame while the unit is at or below Max_posY.
    /// </summary>
    private bool isApear = false;

    protected override void PlayEffect()
    {
        // The drop-down effect runs as a coroutine on this component, so Unity stops it if this
        // GameObject is later deactivated, as happens at the end of DownReport.
        StartCoroutine( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.CreateDropDownEffect( this, false ) );
    }

    protected override void PlaySkillEffect()
    {
    }

    protected override void EndSkillEffect()
    {
    }

    /// <summary>
    /// ゲージの作成
    /// </summary>
    public override void SetGauge()
    {
        // The gauge is created for this unit and placed 50 units above it. It is filled with the
        // current HP and then hidden, so it starts invisible. DownReport also hides it when the
        // unit goes down.
        m_Gauge = SingletonMonoBehaviour<UnitManager>.Instance.CreateGauge( this, false );
        // This uses the same 50-unit offset that Walk passes to MoveGauge every frame, so the
        // gauge does not jump on the first move.
        MoveGauge( base.transform, new Vector3( 0.0f, 50.0f, 0.0f ) );
        UpdateHpStatus();
        m_Gauge.gameObject.SetActive( false );
    }

	// 高さを補正する.
	protected override void RefrectionOffset()
	{
		// Only the child's local y changes: it becomes EnemyOffset times EnemyScale minus 0.5. For
		// example, an offset of 2 and a scale of 1.5 give 2 × 1.5 − 0.5 = 2.5. The local x and z
		// are left unchanged.
		m_ChildObj.transform.localPosition = new Vector3( m_ChildObj.transform.localPosition.x, (m_EnemyData.EnemyOffset * m_EnemyData.EnemyScale) - 0.5f, m_ChildObj.transform.localPosition.z );
	}

    public override void DownReport()
    {
        // The guard is told first that this enemy is down, before any counting or scoring happens.
        SingletonMonoBehaviour<UnitManager>.Instance.Guard.CheckDownTargetEnemy( this );
        Gauge.gameObject.SetActive( false );

        // Counts every entry in the manager's EnemyDataList whose FlagDown is still false, and
        // sends that number to QuestMain as the live-enemy count.
        int ActiveCount = 0;
        foreach ( var code in SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.EnemyDataList )
        {
            if ( code.FlagDown == false )
            {
                ActiveCount++;
            }
        }
        SingletonMonoBehaviour<QuestMain>.Instance.UpdateLiveEnemy( ActiveCount );

        // Kill関連の処理
        if ( m_NotKill == false )
        {
            // Reached only when m_NotKill is false, which means the enemy was defeated and did not
            // escape. Breakaway and WalkTypeShooting set m_NotKill to true when the unit leaves
            // the field, as does ApearDelay for dummy enemies.
            AddScores( m_EnemyData );

            if ( SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest == true )
            {
                // In a point quest, defeating an enemy with EnemySpecialCd 6 clears the all-kill
                // flag, and the cleared value is then copied into the quest score flag
                // EnemyAllDefeat.
                if ( m_EnemyData.EnemySpecialCd == 6 )
                {
                    SingletonMonoBehaviour<QuestMain>.Instance.SetFlagAllKillEnemy( false );
                    SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.SetFlag( QuestScoreData.eFlagType.EnemyAllDefeat, SingletonMonoBehaviour<QuestMain>.Instance.FlagAllKillEnemy );
                }
            }
        }
        else
        {
            // An escape is reported as a runaway unless this is a point quest and the enemy has
            // EnemySpecialCd 6. That same pair is the one that clears the all-kill flag when the
            // enemy is defeated.
            if ( SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest == false ||
                m_EnemyData.EnemySpecialCd != 6 )
            {
                // 逃げられた通知
                SingletonMonoBehaviour<QuestMain>.Instance.RunawayEnemy();
            }

        }

        // The child object is switched back on before the task changes to Down.
        m_ChildObj.SetActive( true );


        ChangeTask( UnitBase.e_KindTask.Down );

        // キーとなる敵か通知
        if ( m_EnemyData.KeyenemyFlag == 1 )
        {
            // An enemy with KeyenemyFlag equal to 1 also sends the key-enemy notification, whether
            // it was defeated or escaped.
            SingletonMonoBehaviour<QuestMain>.Instance.DownKeyEnemy();
        }

        // The manager receives this enemy's slot number and its KindWeakEnemy value.
        SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.DownReport( m_EnemyData.MyNumber, m_EnemyData.KindWeakEnemy );

        // Deactivation comes last, after all reports have been sent. Deactivating the GameObject
        // also stops any coroutines still running on this component, such as ApearDelay or a
        // WalkTypeSinobi run.
        transform.gameObject.SetActive( false );
    }

    /// <summary>
    /// 歩く
    /// </summary>
    protected override void Walk()
    {
        // Move types 0, 1, 2, 7, 15, 16 and any value not listed all use WalkTypeNormal. The other
        // cases map the listed type numbers to a specific routine.
        switch ( m_UnitData.MoveType )
        {
            case 0:
            case 1:
            case 2:
            case 7:
            case 15:
            case 16:
            default:
                WalkTypeNormal();
                break;

            case 3:
            case 4:
                WalkTypeTarget();
                break;

            case 5:
                WalkTypeZigzag();
                break;

            case 6:
                WalkTypeAngle();
                break;

            case 8:
            case 9:
            case 13:
            case 14:
                WalkTypeShooting();
                break;

            case 10:
            case 12:
                WalkTypeRandTarget();
                break;

            case 11:
                // Each call to Walk starts a new run of this coroutine. A run that takes the
                // Bottom or dodge paths finishes without yielding, inside this call. A run that
                // takes the Left or Right paths yields through the blink and dash, and keeps going
                // on later frames.
                StartCoroutine( WalkTypeSinobi() );
                break;

        }

        // Runs after whichever movement routine was picked, so the gauge follows the position that
        // routine just set.
        MoveGauge( base.transform, new Vector3( 0.0f, 50.0f, 0.0f ) );
    }
    // 歩くタイプ０：下に移動
    private void WalkTypeNormal()
    {
        // Types 15 and 16 stop descending at EnemyData.Max_posY and never chase the Princess.
        // Every other type here descends to y −5.8 and then chases her.
        if ( m_UnitData.MoveType == 15 ||
            m_UnitData.MoveType == 16
            )
        {
            // While above the stop height, the unit moves down. A Right dodge uses
            // MoveToDodgeRight, which has an end condition. A Left dodge moves at angle 185 with
            // no end check in this branch.
            if ( base.transform.position.y > EnemyData.Max_posY )
            {
                switch ( m_DodgeDir )
                {
                    case eKindDodgeDir.None:
                        UnitMoveController.Move(UnitMoveController.e_KindMove.Down, transform, m_WalkSpeed, new Vector3(), 0.0f);
                        break;
                    case eKindDodgeDir.Right:
                        // 回避
                        MoveToDodgeRight();
                        break;
                    case eKindDodgeDir.Left:
                        // 回避
                        UnitMoveController.Move( UnitMoveController.e_KindMove.Dir, transform, m_WalkSpeed, transform.position, 185.0f );
                        break;
                    default:
                        UnitMoveController.Move( UnitMoveController.e_KindMove.Down, transform, m_WalkSpeed, new Vector3(), 0.0f );
                        break;
                }
            }
            else
            {
                if (m_UnitData.MoveType == 15 ||
                    m_UnitData.MoveType == 16
                    )
                {
                    // The first frame at or below Max_posY starts the appear delay. Apear_delay is
                    // in hundredths of a second, so a value of 150 waits 1.5 seconds.
                    if ( isApear == false )
                    {
                        isApear = true;
                        StartCoroutine( ApearDelay( EnemyData.Apear_delay / 100f ) );
                    }
                }
            }
        }
        else
        {
            // Same dodge handling as the branch above, but against the fixed height limit of −5.8.
            if ( base.transform.position.y > -5.8f/* 制限高さ */ )
            {
                switch ( m_DodgeDir )
                {
                    case eKindDodgeDir.None:
                        UnitMoveController.Move(UnitMoveController.e_KindMove.Down, transform, m_WalkSpeed, new Vector3(), 0.0f);
                        break;
                    case eKindDodgeDir.Right:
                        // 回避
                        MoveToDodgeRight();
                        break;
                    case eKindDodgeDir.Left:
                        // 回避
                        UnitMoveController.Move( UnitMoveController.e_KindMove.Dir, transform, m_WalkSpeed, transform.position, 185.0f );
                        break;
                    default:
                        UnitMoveController.Move( UnitMoveController.e_KindMove.Down, transform, m_WalkSpeed, new Vector3(), 0.0f );
                        break;
                }
            }
            else
            {
                // Below the height limit the unit stops walking straight down and heads for the
                // Princess.
                WalkTypeTarget();
            }
        }
    }

    IEnumerator ApearDelay( float delayTime = 0.0f )
    {
        // The timer counts only frames where the quest is neither paused nor in its countdown.
        // This means a pause extends the real waiting time instead of being skipped over.
        float startDelayTime = 0.0f;

        while ( startDelayTime < delayTime )
        {
            if ( SingletonMonoBehaviour<QuestMain>.Instance.GetIsPouse() == false &&
                SingletonMonoBehaviour<QuestMain>.Instance.GetIsCountDown() == false )
            {
                startDelayTime += Time.deltaTime;
            }
            yield return null;
        }

        // The hide object's first child is expected to carry an Animator with an "isEnd" bool. If
        // that lookup or call throws, the hide object is simply deactivated instead.
        if ( null != m_HideObj )
        {
            try
            {
                int animId = Animator.StringToHash( "isEnd" );
                m_HideObj.transform.GetChild( 0 ).gameObject.GetComponent<Animator>().SetBool( animId, true );

            }
            catch
            {
                m_HideObj.SetActive( false );
            }
        }
        // A dummy enemy never appears. It is marked as not killed, so DownReport treats it as an
        // escape, and after one second it goes straight to DownAnim.
        if ( EnemyData.Dummy_flag == true )
        {
            m_NotKill = true;
            yield return new WaitForSeconds( 1.0f );

            ChangeTask( UnitBase.e_KindTask.DownAnim );
            yield break;
        }
        // Revealing the unit turns on its model and the BoxCollider on the model's parent. Before
        // this point, hits on that collider cannot register.
        ChildObj.SetActive( true );
        ChildObj.transform.parent.GetComponent<BoxCollider>().enabled = true;
        
        if (m_SpEffect != null)
        {
            m_SpEffect.SetActive(true);
        }
        // An Unknown enemy gets a copy of QuestMain's wanted effect, parented to this unit at
        // local origin and unit scale, plus the appear sound. EnemySpecialCd 4 plays the same
        // sound without the effect.
        if ( EnemyData.Unknown_flag == true )
        {
            GameObject wantedEffect = Instantiate( SingletonMonoBehaviour<QuestMain>.Instance.m_wantedEffect ) as GameObject;
            wantedEffect.transform.parent = this.transform;
            wantedEffect.transform.localPosition = Vector3.zero;
            wantedEffect.transform.localScale = Vector3.one;
            wantedEffect.SetActive( true );
            OokamiSoundManager.PlaySeOneShot( eSeId.Quest_QuestAppearUnknown, 0f, 0f );
        }

        if ( EnemyData.EnemySpecialCd == 4 )
        {
            OokamiSoundManager.PlaySeOneShot( eSeId.Quest_QuestAppearUnknown, 0f, 0f );

        }

        // Once revealed, move types 15 and 16 switch to the Run animation and face, and move to
        // the Breakaway task. From then on Breakaway, not Walk, moves them.
        if ( m_UnitData.MoveType == 15 || m_UnitData.MoveType == 16 )
        {
            ChangeAnimation( ChildObj, UnitData.eKindAnimation.Run );
            ChangeFace( ChildObj, UnitData.eKindAnimation.Run );
            ChangeTask( UnitBase.e_KindTask.Breakaway );
        }

        if ( m_UnitData.MoveType == 16 ) // 着弾点まで走る
        {
            // Picks the flee direction for type 16: 0 is Left, 1 is Bottom, and anything else is
            // Right. Random.Range with int bounds excludes its upper bound, so the full roll is 0
            // to 2. At x ≤ −2 the roll is 1 to 2, so Left is never chosen. At x ≥ 2 the roll is 0
            // to 1, so Right is never chosen.
            int rad = UnityEngine.Random.Range( 0, 3 );
            if ( ClassExtension.GetPosX( transform ) <= -2 )
            {
                rad = UnityEngine.Random.Range( 1, 3 );
            }
            else if ( ClassExtension.GetPosX( transform ) >= 2 )
            {
                rad = UnityEngine.Random.Range( 0, 2 );
            }

            switch ( rad )
            {
                case 0:
                    {
                        m_Dir = e_KindDir.Left;
                        break;
                    }
                case 1:
                    {
                        m_Dir = e_KindDir.Bottom;
                        break;
                    }
                default:
                    {
                        m_Dir = e_KindDir.Right;
                        break;
                    }
            }
        }
    }

    // 歩くタイプ１：プレイヤーに向かって移動
    private void WalkTypeTarget()
    {
        // The chase target is the Princess's position raised by 0.5 in y.
        Vector3 target = new Vector3(
            SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.x,
            SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.y + 0.5f,
            SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.z );
        UnitMoveController.Move(UnitMoveController.e_KindMove.ToTarget, transform, m_WalkSpeed, target, 0.0f);
    }

    // 歩くタイプ：プレイヤーに向かってランダムＸで移動
    private void WalkTypeRandTarget()
    {
        // While the unit is more than 5 above the Princess, it heads for its own RandTargetX at
        // 4.5 above her. That point sits below the 5.0 threshold, so the unit always crosses the
        // threshold before arriving and switches to a direct chase.
        if ( base.transform.position.y > SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.y + 5.0f/* 制限高さ */ )
        {
            Vector3 target = new Vector3(m_EnemyData.RandTargetX,
                SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.y + 4.5f,
                SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.z );
            UnitMoveController.Move(UnitMoveController.e_KindMove.ToTarget, transform, m_WalkSpeed, target, 0.0f);
        }
        else
        {
            WalkTypeTarget();
        }
    }

    // 鋭角タイプ
    private void WalkTypeAngle()
    {
        // Above y −6.5 the unit moves along the angle stored in m_CustomDirParam, unless it is
        // dodging.
        if ( base.transform.position.y > -6.5f/* 制限高さ */ )
        {
            switch ( m_DodgeDir )
            {
                case eKindDodgeDir.Right:
                    // 回避
                    MoveToDodgeRight();
                    break;
                case eKindDodgeDir.Left:
                    // 回避
                    UnitMoveController.Move( UnitMoveController.e_KindMove.Dir, transform, m_WalkSpeed, transform.position, 185.0f );
                    break;
                default:
                    // The band from x −2 to 2 is the allowed lane. Leaving it snaps the unit back
                    // to ±1.9, clears the step counter and rerolls a custom angle.
                    if ( base.transform.position.x <= 2.0f && base.transform.position.x >= -2.0f )
                    {
                        UnitMoveController.Move( UnitMoveController.e_KindMove.Dir, transform, m_WalkSpeed, transform.position, m_CustomDirParam );
                    }
                    else
                    {
                        if ( base.transform.position.x > 2.0f )
                        {
                            base.transform.position = new Vector3( 1.9f, base.transform.position.y, base.transform.position.z );
                        }
                        else
                        {
                            base.transform.position = new Vector3( -1.9f, base.transform.position.y, base.transform.position.z );
                        }

                        m_Move = 0f;
                        LotteryDir( true );
                    }

                    // Checked after this frame's move. At or below −6.5, the angle is fixed to 270
                    // and the model is turned to face down.
                    if ( base.transform.position.y <= -6.5f )
                    {
                        m_CustomDirParam = 270;
                        m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, 180.0f, 0.0f );
                    }
                    else
                    {
                        // m_Move builds up walking speed × frame time × the quest speed factor,
                        // and a reroll happens when it passes 1. For example, speed 2, delta 0.02
                        // and factor 1 add 0.04 per frame, so a reroll comes after about 26
                        // frames.
                        m_Move += m_WalkSpeed * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam( SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode );
                        if ( m_Move > 1.0f )
                        {
                            m_Move = 0f;
                            LotteryDir( true );
                        }
                    }
                    break;
            }
        }
        else
        {
            // Below the limit, the direction resets to Bottom and the unit chases the Princess.
            m_Dir = e_KindDir.Bottom;
            m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, 180.0f, 0.0f );

            WalkTypeTarget();
        }
    }

    // 忍者敵タイプ
    private IEnumerator WalkTypeSinobi()
    {
        // The blink interval is 0.05 s by default and 0.035 s in Normal speed mode. The dash
        // length rand is an int from 1 to 4.
        float time = 0.05f;
        int rand = UnityEngine.Random.Range( 1, 5 );
        float x = 0;
        Vector3 pos = base.transform.position;

        if ( pos.y > -5.8f/* 制限高さ */ )
        {
            switch ( m_DodgeDir )
            {
                case eKindDodgeDir.Right:
                    // 回避
                    MoveToDodgeRight();
                    break;
                case eKindDodgeDir.Left:
                    // 回避
                    UnitMoveController.Move( UnitMoveController.e_KindMove.Dir, transform, m_WalkSpeed, transform.position, 185.0f );
                    break;
                default:
                    // The Left and Right cases perform a single sideways dash and then set m_Dir
                    // back to Bottom. As a result, the next Walk call descends until LotteryDir
                    // picks a new side.
                    switch ( m_Dir )
                    {
                        case e_KindDir.Bottom:
                            UnitMoveController.Move(UnitMoveController.e_KindMove.Down, transform, m_WalkSpeed, new Vector3(), 0.0f);
                            break;
                        case e_KindDir.Left:
                            m_Move = 0f;
                            m_Dir = e_KindDir.Bottom;
                            m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, -180.0f, 0.0f );
                            switch ( SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode )
                            {
                                case QuestConstants.eKindSpeed.Normal:
                                    time = 0.035f;
                                    break;
                                default:
                                    break;
                            }
                            // The leftward dash is shortened so it ends at x −2. For example, from
                            // x −1 with rand 3: tmp is −4, x becomes 3 + (−4 + 2) = 1, and the
                            // unit moves 1 left to −2.
                            if ( base.transform.position.x - rand <= -2 )
                            {
                                float tmp = base.transform.position.x - rand;
                                x = rand + ( tmp - (-2) );
                            }
                            else
                            {
                                x = rand;
                            }

                            // A zero-length dash, which happens when the unit already sits on the
                            // edge, skips the blink and the move. Only the animation is restarted.
                            if ( x > 0 || x < 0 ) // 移動可能
                            {
				                // The first iteration hides the model and the second shows it,
				                // each held for one blink interval. The dash itself lasts 0.075 s
				                // between two such blinks, followed by a 0.25 s pause.
				                for ( int i = 0; i < 2; i++ )
				                {
                                    bool isActive = i % 2 == 0 ? false : true;
                                    m_ChildObj.SetActive( isActive );
                                    yield return new WaitForSeconds( time );
				                }
                                iTween.MoveAdd( this.gameObject, iTween.Hash( new object[] {
					                "x", -x, 
					                "time", 0.075f, 
					                "easeType", "easeInOutQuint" } ) );

				                for ( int i = 0; i < 2; i++ )
				                {
                                    bool isActive = i % 2 == 0 ? false : true;
                                    m_ChildObj.SetActive( isActive );
                                    yield return new WaitForSeconds( time );
				                }
				                yield return new WaitForSeconds( 0.25f );
                            }
                            ChangeAnimation( m_ChildObj, UnitData.eKindAnimation.Run, m_UnitData.Data.WeaponCd );
                            break;
                        case e_KindDir.Right:
                            m_Move = 0f;
                            m_Dir = e_KindDir.Bottom;
                            m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, -180.0f, 0.0f );
                            switch ( SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode )
                            {
                                case QuestConstants.eKindSpeed.Normal:
                                    time = 0.035f;
                                    break;
                                default:
                                    break;
                            }

                            // Mirrors the left case against x 2. For example, from x 1 with rand
                            // 3: tmp is 4, x becomes 3 − (4 − 2) = 1, and the dash ends at 2.
                            if ( base.transform.position.x + rand >= 2 )
                            {
                                float tmp = base.transform.position.x + rand;
                                x = rand - ( tmp - 2 );
                            }
                            else
                            {
                                x = rand;
                            }

                            if ( x > 0 || x < 0 ) // 移動可能
                            {
				                for ( int i = 0; i < 2; i++ )
				                {
                                    bool isActive = i % 2 == 0 ? false : true;
                                    m_ChildObj.SetActive( isActive );
                                    yield return new WaitForSeconds( time );
				                }
                                iTween.MoveAdd( this.gameObject, iTween.Hash( new object[] {
					                "x", x, 
					                "time", 0.075f, 
					                "easeType", "easeInOutQuint" } ) );

				                for ( int i = 0; i < 2; i++ )
				                {
                                    bool isActive = i % 2 == 0 ? false : true;
                                    m_ChildObj.SetActive( isActive );
                                    yield return new WaitForSeconds( time );
				                }
				                yield return new WaitForSeconds( 0.25f );
                            }
                            ChangeAnimation( m_ChildObj, UnitData.eKindAnimation.Run, m_UnitData.Data.WeaponCd );
                            break;
                    }

                    // Uses the same reroll rule as WalkTypeAngle, but with plain Left, Right or
                    // Bottom directions. After a reroll the model is turned to face down, even
                    // when a side was chosen.
                    if ( base.transform.position.y <= -6.5f )
                    {
                        m_Dir = e_KindDir.Bottom;
                        m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, 180.0f, 0.0f );
                    }
                    else
                    {
                        m_Move += m_WalkSpeed * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam( SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode );
                        if ( m_Move > 1.0f )
                        {
                            m_Move = 0f;
                            LotteryDir( false );
                            m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, -180.0f, 0.0f );
                        }
                    }
                    break;
            }
        }
        else
        {
            m_Dir = e_KindDir.Bottom;
            m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, 180.0f, 0.0f );

            WalkTypeTarget();
        }
    }

    // ジグザグタイプ
    private void WalkTypeZigzag()
    {
        // Above y −5.8 the unit steps along m_Dir inside the x band from −2 to 2. A Right dodge is
        // handled inline, with the same 0.5 travel check as MoveToDodgeRight.
        if ( base.transform.position.y > -5.8f/* 制限高さ */ )
        {
            switch ( m_DodgeDir )
            {
                case eKindDodgeDir.Right:
                    // 回避
                    UnitMoveController.Move( UnitMoveController.e_KindMove.Dir, transform, m_WalkSpeed, transform.position, 355.0f );
                    if ( m_DodgeStartX + 0.5f <= base.transform.position.x )
                    {
                        m_DodgeDir = eKindDodgeDir.None;
                        m_DodgeStartX = base.transform.position.x;
                        m_CntWait = 0.0f; // 待ち状態解除
                    }
                    break;
                case eKindDodgeDir.Left:
                    // 回避
                    UnitMoveController.Move( UnitMoveController.e_KindMove.Dir, transform, m_WalkSpeed, transform.position, 185.0f );
                    break;
                default:
                    switch ( m_Dir )
                    {
                        case e_KindDir.Bottom:
                            UnitMoveController.Move(UnitMoveController.e_KindMove.Down, transform, m_WalkSpeed, new Vector3(), 0.0f);
                            break;
                        case e_KindDir.Left:
                            // Sideways movement continues only while x stays within ±2. Once
                            // outside, the unit is clamped to ±1.9 and turned back to Bottom, so
                            // the zigzag never leaves the lane.
                            if ( base.transform.position.x <= 2.0f && base.transform.position.x >= -2.0f )
                            {
                                UnitMoveController.Move(UnitMoveController.e_KindMove.Left, transform, m_WalkSpeed, new Vector3(), 0.0f);
                            }
                            else
                            {
                                if ( base.transform.position.x > 2.0f )
                                {
                                    base.transform.position = new Vector3( 1.9f, base.transform.position.y, base.transform.position.z );
                                }
                                else
                                {
                                    base.transform.position = new Vector3( -1.9f, base.transform.position.y, base.transform.position.z );
                                }
                                m_Dir = e_KindDir.Bottom;
                                m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, -180.0f, 0.0f );
                            }
                            break;
                        case e_KindDir.Right:
                            if ( base.transform.position.x <= 2.0f && base.transform.position.x >= -2.0f )
                            {
                                UnitMoveController.Move(UnitMoveController.e_KindMove.Right, transform, m_WalkSpeed, new Vector3(), 0.0f);
                            }
                            else
                            {
                                if ( base.transform.position.x > 2.0f )
                                {
                                    base.transform.position = new Vector3( 1.9f, base.transform.position.y, base.transform.position.z );
                                }
                                else
                                {
                                    base.transform.position = new Vector3( -1.9f, base.transform.position.y, base.transform.position.z );
                                }
                                m_Dir = e_KindDir.Bottom;
                                m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, -180.0f, 0.0f );
                            }
                            break;
                    }

                    // The lower limit here is −6.5, while the branch above is entered only above
                    // −5.8. This check therefore applies only after this frame's move.
                    if ( base.transform.position.y <= -6.5f/* 制限高さ-1.0f */ )
                    {
                        m_Dir = e_KindDir.Bottom;
                        m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, 180.0f, 0.0f );
                    }
                    else
                    {
                        m_Move += m_WalkSpeed * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam( SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode );
                        if ( m_Move > 1.0f )
                        {
                            m_Move = 0f;
                            LotteryDir(false);
                        }
                    }
                    break;
            }
        }
        else
        {
            // This has the same effect as WalkTypeTarget: move toward the Princess with a 0.5
            // raise in y.
            m_Dir = e_KindDir.Bottom;
            m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, 180.0f, 0.0f );

            Vector3 target = new Vector3(
                SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.x,
                SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.y + 0.5f,
                SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.z );
            UnitMoveController.Move(UnitMoveController.e_KindMove.ToTarget, transform, m_WalkSpeed, target, 0.0f);
        }
    }

    /// <summary>
    /// The function breakaway.
    /// </summary>
    protected override void Breakaway()
    {
        // The model is first turned to face up. Types 16 Left and Right then replace that rotation
        // with a sideways one.
        m_ChildObj.transform.eulerAngles = new Vector3( -90.0f, 0, 0f );

        if ( m_UnitData.MoveType == 15 )
        {
            // Flee speed for types 15 and 16 comes from SpParam in hundredths. A value of 300
            // gives speed 3 upward, and type 16's sideways runs use half of that, 1.5. Every other
            // type flees upward at three times its walking speed.
            UnitMoveController.Move( UnitMoveController.e_KindMove.Up, transform, m_EnemyData.SpParam / 100f, new Vector3(), 0f );
        }
        else if ( m_UnitData.MoveType == 16 )
        {
            switch ( m_Dir )
            {
                case e_KindDir.Left:
                    m_ChildObj.transform.eulerAngles = new Vector3( 0f, -90f, 90f );

                    UnitMoveController.Move( UnitMoveController.e_KindMove.Left, transform, m_EnemyData.SpParam / 100f / 2f, new Vector3(), 0f );
                    break;
                case e_KindDir.Right:
                    m_ChildObj.transform.eulerAngles = new Vector3( 0f, 90f, -90f );
                    UnitMoveController.Move( UnitMoveController.e_KindMove.Right, transform, m_EnemyData.SpParam / 100f / 2f, new Vector3(), 0f );
                    break;
                default:
                    m_ChildObj.transform.eulerAngles = new Vector3( -90.0f, 0f, 0f );
                    UnitMoveController.Move( UnitMoveController.e_KindMove.Up, transform, m_EnemyData.SpParam / 100f, new Vector3(), 0f );
                    break;
            }
        }
        else
        {
            UnitMoveController.Move( UnitMoveController.e_KindMove.Up, transform, m_WalkSpeed * 3, new Vector3(), 0f );
        }
        // Leaving through the top (y ≥ 5) or either side (|x| ≥ 5) counts as an escape. The
        // DownAnim check stops the escape sound and the task change from repeating once the unit
        // is already going down.
        if ( base.transform.position.y >= 5.0f && m_Task != e_KindTask.DownAnim ||
            ( base.transform.position.x <= -5.0f && m_Task != e_KindTask.DownAnim  ) ||
            ( base.transform.position.x >= 5.0f && m_Task != e_KindTask.DownAnim ) )
        {
			m_NotKill = true;	
			ChangeTask( e_KindTask.DownAnim );
            OokamiSoundManager.PlaySeOneShot( eSeId.Quest_Enemy_Run_Away, 0f, 0f );
        }

    }

    // 進行方向決定くじ
    private void LotteryDir(bool flgCustom = false)
    {
        // 方向転換するかどうか
        int rand = UnityEngine.Random.Range(0, 100);
        // SpParam is the chance, out of 100, that the direction changes at all. With a value of
        // 30, a roll of 0 to 99 passes 30% of the time.
        if (m_UnitData.SpParam > rand)
        {
			if ( flgCustom == false )
			{
            	if ( m_Dir == e_KindDir.Bottom )
            	{
                	// From Bottom, a unit within 0.5 of either lane edge is sent toward the
                	// centre. Otherwise it gets enum value 2 or 3 (the upper bound is excluded),
                	// and the model is turned for whichever of Left or Right that value is.
                	if ( base.transform.position.x + 0.5f >= 2.0f )
                	{
                    	m_Move = 0f;
                    	m_Dir = e_KindDir.Left;
                	}
                	else if ( base.transform.position.x - 0.5f <= -2.0f )
                	{
                    	m_Move = 0f;
						m_Dir = e_KindDir.Right;
                	}
                	else
                	{
                    	m_Move = 0f;
						m_Dir = (e_KindDir)UnityEngine.Random.Range( 2, 4 );
                	}
                
                	if ( m_Dir == e_KindDir.Right )
                	{
                    	m_ChildObj.transform.eulerAngles = new Vector3( 0.0f, 90.0f, -90.0f );
                	}
                	else if ( m_Dir == e_KindDir.Left )
                	{
                    	m_ChildObj.transform.eulerAngles = new Vector3( 0.0f, -90.0f, 90.0f );
                	}
            	}
            	else
            	{
                	// A unit already moving sideways always returns to Bottom when the roll
                	// passes.
                	m_Dir = e_KindDir.Bottom;
                	m_ChildObj.transform.eulerAngles = new Vector3( 90.0f, -180.0f, 0.0f );
            	}
			}
			else
			{
				// Custom mode, used by WalkTypeAngle, draws an angle from 195 to 270 when the unit
				// is right of centre, and from 271 to 345 otherwise.
				m_Dir = e_KindDir.Custom;
				if ( base.transform.position.x > 0 )
				{
					m_CustomDirParam = UnityEngine.Random.Range( 195f, 270f );
				}
				else
				{
					m_CustomDirParam = UnityEngine.Random.Range( 271f, 345f );
				}
			}
        }
    }

    // 遠距離攻撃行動タイプ
    private void WalkTypeShooting()
    {
        // The start side sets the direction. A unit that started left of centre runs right and
        // escapes at x ≥ 5, while any other unit runs left and escapes at x ≤ −5. Both cases mark
        // it as not killed.
        if ( m_StartPosX < 0 )
        {
            m_ChildObj.transform.eulerAngles = new Vector3( 0.0f, 90.0f, -90.0f );
            UnitMoveController.Move( UnitMoveController.e_KindMove.Right, transform, m_WalkSpeed, new Vector3(), 0f );
            if ( base.transform.position.x >= 5.0f )
            {
                m_NotKill = true;
                ChangeTask( e_KindTask.DownAnim );
            }
        }
        else
        {
            m_ChildObj.transform.eulerAngles = new Vector3( 0.0f, -90.0f, 90.0f );
            UnitMoveController.Move( UnitMoveController.e_KindMove.Left, transform, m_WalkSpeed, new Vector3(), 0f );
            if ( base.transform.position.x <= -5.0f )
            {
                m_NotKill = true;
                ChangeTask( e_KindTask.DownAnim );
            }
        }
    }

    /// <summary>
    /// UFOアニメ開始
    /// </summary>
    public void StartAnimationUFO()
    {
        // Moves the object 1 unit up and back in a ping-pong loop of 0.1 s. EndAnimationUFO is
        // named as the completion callback on this object.
        iTween.MoveBy( this.gameObject, iTween.Hash( new object[] {
                "y", 1,
                "loopType", "pingPong",
                "time", 0.1F, 
                "delay", 0,
                "oncomplete", "EndAnimationUFO",
                "oncompletetarget", this.gameObject} ) );
    }

    /// <summary>
    /// UFOアニメ終了
    /// </summary>
    private void EndAnimationUFO()
    {
        // Reissues the same bobbing tween with itself as the callback, so the motion restarts each
        // time iTween reports completion.
        iTween.MoveBy( this.gameObject, iTween.Hash( new object[] {
                "y", 1,
                "loopType", "pingPong",
                "time", 0.1F, 
                "delay", 0,
                "oncomplete", "EndAnimationUFO",
                "oncompletetarget", this.gameObject} ) );
    }

    // 右回避
    private void MoveToDodgeRight()
    {
        // The unit moves at angle 355 until it is 0.5 right of m_DodgeStartX. It then clears the
        // dodge, records its current x as the new start, and zeroes m_CntWait to end the waiting
        // state.
        UnitMoveController.Move( UnitMoveController.e_KindMove.Dir, transform, m_WalkSpeed, transform.position, 355.0f );
        if ( m_DodgeStartX + 0.5f <= base.transform.position.x )
        {
            m_DodgeDir = eKindDodgeDir.None;
            m_DodgeStartX = base.transform.position.x;
            m_CntWait = 0.0f; // 待ち状態解除
        }
    }

    /// <summary>
	/// 他機能処理
	/// </summary>
    protected override void OtherAction()
    {
    }

	/// <summary>
	/// 注視する対象を決める・回転させる
	/// </summary>
	protected override void LookAt()
	{
        // Requires at least one attack target. When the first target is this unit itself (same
        // standing and number), the model's parent turns toward the Princess instead of toward the
        // target.
        if ( ( m_AttackTargets[0].MyStanding == m_MyStanding && m_AttackTargets[0].MyNumber == m_MyNumber ) )
        {
            QuestUtil.LookAtTarget( m_ChildObj.transform.parent, m_MyStanding, SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position, Vector2.up );
        }
        else
        {
            QuestUtil.LookAtTarget( m_ChildObj.transform.parent, m_MyStanding, m_AttackTargets[0].transform.position, Vector2.up );
        }
	}
    #region override

    /// <summary>
    /// 敵が攻撃目標をくじする
    /// </summary>
    protected override void EnemyLotteryAttackTarget()
    {
        // 遠距離攻撃行動中
        if (MyStanding == UnitData.eKindStanding.Enemy &&
			ChildObj.activeSelf == false )
        {
			// A move type 15 or 16 enemy whose model is still hidden, because it has not yet
			// appeared or is fleeing, clears its targets and picks none.
			if ( m_UnitData.MoveType == 15 ||
				m_UnitData.MoveType == 16 )
			{
                // ここから攻撃対象の決定
                m_AttackTargets.Clear();
				return;
			}
        }

        // 敵は同じ行にいる防御相手に優先する、防御側は、誰も攻撃してないとき遠い方から攻撃していく。、同じ行に防御相手がいなければ、遠い方から攻撃する
        // 敵味方の区別無いリストに分ける（最小サイズ１）
        List<UnitBase> listSameLine = new List<UnitBase>();

        List<UnitBase> listWallNont = new List<UnitBase>();

        foreach (UnitBase code in m_HitAreaTargets)
        {
            // Grid numbers are compared by their first element. A target lands in listSameLine if
            // it shares that row or is not a Wall, so listWallNont only ever holds Wall units in
            // other rows.
            int[] number = QuestHitAreaFactory.GetGridNumber(this.m_ChildObj.transform.position);
            int[] target = QuestHitAreaFactory.GetGridNumber(code.ChildObj.transform.position);
            if (number[0] == target[0] || code.MyStanding != UnitData.eKindStanding.Wall)
            {
                listSameLine.Add(code);
            }
            else
            {
                listWallNont.Add(code);
            }
        }

        // The lists are passed through GetRandomTargets only when non-empty, and each is replaced
        // by the returned list.
        if ( listSameLine.Count > 0 )
        {
            listSameLine = QuestUtil.GetRandomTargets( listSameLine );
        }

        if ( listWallNont.Count > 0 )
        {
            listWallNont = QuestUtil.GetRandomTargets( listWallNont );
        }

        // ここから攻撃対象の決定
        m_AttackTargets.Clear();
        // Same-row and non-wall targets are drawn first, in random order, until AtkCountMax is
        // reached. Any free slots are then filled with randomly drawn Wall units from other rows.
        // Each loop runs once per starting element, so it can empty its list.
        if (listSameLine.Count > 0)
        {
            // 同じ行の対象をリストを一旦攻撃キャラリストに代入
            for (int i = listSameLine.Count - 1; i >= 0; i--)
            {
                if ( m_AttackTargets.Count < AtkCountMax )
                {
	                int rand = UnityEngine.Random.Range(0, listSameLine.Count);
	                m_AttackTargets.Add(listSameLine[rand]);
                	listSameLine.RemoveAt(rand);
				}
            }

            for (int i = listWallNont.Count - 1; i >= 0; i--)
            {
                if ( m_AttackTargets.Count < AtkCountMax )
				{
	                int rand = UnityEngine.Random.Range(0, listWallNont.Count);
	                m_AttackTargets.Add(listWallNont[rand]);
	                listWallNont.RemoveAt(rand);
				}
            }
        }
        else // 攻撃相手はリストにある
        {
            // 整列リストしかいなければ攻撃対象に代入
            if ( listWallNont.Count == 1 )
            {
                if (listWallNont[0].MyStanding == UnitData.eKindStanding.Princess)
                {
                    m_AttackTargets.Add(listWallNont[0]);
                }
            }
        }
    }
        /// <summary>
        /// 当たり判定リストに対象を登録する
        /// </summary>
        protected override void AddHitAreaTarget(GameObject[] array)
        {
            // array[0] is a hit object whose parent carries the UnitBase, and array[1] is handed
            // on to the bullet actions.
            UnitBase target = array[0].gameObject.transform.parent.GetComponent<UnitBase>();
            
            switch ( m_UnitData.MoveType )
            {
                // Move types 2 and 12 fire ActionDangan, and type 4 fires ActionDanganStalker,
                // right away. These types skip the hit-list and attack-slot bookkeeping below.
                case 2:
                case 12:
                    ActionDangan( target, array[1] );
                    ReflectionEnemyAbility( target );
                    break;
                case 4:
                    ActionDanganStalker( target, array[1] );
                    ReflectionEnemyAbility( target );
                    break;
                default:
                    bool isInsert = true;

                    // A target counts as a duplicate when standing and number both match an
                    // existing entry, and is then not added again.
                    for (int i = m_HitAreaTargets.Count - 1; i >= 0; i--)
                    {
                        if (m_HitAreaTargets[i].MyStanding == target.MyStanding &&
                            m_HitAreaTargets[i].MyNumber == target.MyNumber)
                        {
                            isInsert = false;
                        }
                    }
                    
                    if (true == isInsert)
                    {
                        // Only units the UnitManager treats as hostile to this one are recorded.
                        if(SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, target))
                        {
                            m_HitAreaTargets.Add(target);

                            // While m_AtkCountMax has a free slot, a new target in the same grid
                            // row becomes an attack target at once and gets the enemy ability
                            // applied. A target in another row stays in the hit list for
                            // EnemyLotteryAttackTarget to consider.
                            if (m_AttackTargets.Count < m_AtkCountMax)
                            {
                                int[] parent = QuestHitAreaFactory.GetGridNumber(transform.position);
                                int[] child = QuestHitAreaFactory.GetGridNumber(array[0].transform.position);

                                // 同じ行なら攻撃
                                if (parent[0] == child[0])
                                {
                                    m_AttackTargets.Add(target);
                                    ReflectionEnemyAbility( target );
                                }
                            }
                        }
                    }
                    break;
            }
        }
    #endregion
}
