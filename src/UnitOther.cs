/*
 * Drives a unit that wanders a fixed grid of points, answers a tap with a short appeal, and pauses
 * when it bumps into another such unit. After its down animation it blinks out and disappears.
 * Each frame, Update reads touch input first, which may switch the task to Appeal, then CheckTask
 * runs the handler for the current task and refreshes the mask. Handlers advance through m_nStep,
 * which UnitOtherChangeTask resets to 0; that call also saves the previous task in m_backTask so
 * Appeal can return to it. SetParam must come before Init, and SetMask must run before the first
 * Update, because CheckMaskActive uses the mask directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UnitOther : UnitBase {
    /// <summary>
    /// Besides being the tolerance for reaching a walk target on each axis, this is the 0.1-second
    /// window after a press during which CheckTouch can start an appeal.
    /// </summary>
    const float CONST_ALLOWABLE = 0.1f;									//	配置でのオフセット
    const float CONST_WALK_SPEED = 0.5f;                                //  移動速度
    const float CONST_APPEAL_TIME = 2.0f;                               //  アピールアニメーションの時間
    const float CONST_TURN_TIME = 0.6f;                                 //  回転アニメーションの時間
    const float CONST_LANDING_TIME = 0.5f;                              //  着地アニメーションの時間
    const float CONST_MULTI_TAP_TIME = 0.2f;                            //  連続タップの時間

    /// <summary>
    /// Number of grid cells, 19 columns times 16 rows = 304, set in Init; valid move indices run
    /// from 0 to 303.
    /// </summary>
    private int m_MaxMoveAreaNum = 0;

	private float m_AppealCnt = 0.0f;			//	アピールカウンター
    private float m_AppealMax = 1.0f;           //  アピール最大時間

    private float m_TouchTimeCnt;               //  移動無効の３Ｄキャラクターのタッチ経過時間
    private float m_ReleaseTimeCnt;             //  移動中リリース経過時間
	private int m_TouchCnt = 0;					//	タッチカウンター

    private float m_WaitCnt = 0.0f;             //  待つカウンター
    private float m_WaitTime = 0.0f;            //  待ち時間
    private bool m_TouchFlag = false;           //  タッチフラグ
    private bool m_LongTapFlag = false;         //  ロングタップ中フラグ
    private bool m_DrawInfoFlag = false;        //  情報描画フラグ
    private eAppealType m_eAppealTypeForce = eAppealType.None;  //  強制的にアピールを行うか

	private int m_nStep = 0;
	private Vector3 m_WalkPos = new Vector3();
	private Vector3 m_Velocity = new Vector3();

	private Vector3 m_TapPos = new Vector3();
    private eAppealType m_eAppealType = eAppealType.None;

    /// <summary>
    /// Column positions on local x: 19 entries from -4.5 to 4.5 in 0.5 steps; a move index's
    /// remainder by this length picks the column.
    /// </summary>
    private float[] m_MoveAreaTable_X = new float[]
    {
	      -4.5f,
	      -4.0f,
	      -3.5f,
	      -3.0f,
	      -2.5f,
	      -2.0f,
	      -1.5f,
	      -1.0f,
	      -0.5f,
	       0.0f,
	       0.5f,
	       1.0f,
	       1.5f,
	       2.0f,
	       2.5f,
	       3.0f,
	       3.5f,
	       4.0f,
	       4.5f
    };

    /// <summary>
    /// Row positions on local z: 16 entries descending from 2 to -13, so index 0 holds the largest
    /// value and the last index the smallest, which the bounds check in Walk relies on.
    /// </summary>
    private float[] m_MoveAreaTable_Z = new float[]
    {
         2.0f,
	     1.0f,
	     0.0f,
        -1.0f,
        -2.0f,
        -3.0f,
        -4.0f,
        -5.0f,
        -6.0f,
        -7.0f,
        -8.0f,
        -9.0f,
        -10.0f,
        -11.0f,
        -12.0f,
        -13.0f,
    };

    /// <summary>
    /// Grid index of the current target; -1 means none has been picked since Init.
    /// </summary>
    private int m_nMoveIndex = -1;      //  移動エリアのインデックス


    private GameObject m_mask;          //  影
    private GameObject m_footEffect;    //  歩行時の足から出るエフェクト
    private GameObject m_TouchEffect;   //  タッチエフェクト

    /// <summary>
    /// Handle of the last voice started by a tap, kept so a new tap waits until it has finished
    /// playing.
    /// </summary>
    private HANDLE m_VoiceHandle = HANDLE.NULL;

    /// <summary>
    /// Task that was running before the last UnitOtherChangeTask call; Appeal returns to it when it
    /// ends.
    /// </summary>
    private UnitBase.e_KindTask m_backTask = UnitBase.e_KindTask.Init;

    private bool m_EndDownStarted = false;  //  ダウン終了処理の開始済みフラグ

	/// <summary>
	/// Must run before Init, which reads the unit number, stats and unit id from this data.
	/// </summary>
	public void SetParam( UnitData data ) {
		m_UnitData = data;
	}
	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Init() {
        //  スキン品質設定を２ボーンにしておく
        SkinnedMeshRenderer skin_face = m_ChildObj.GetComponentInChildren<SkinnedMeshRenderer>();
        // Requires m_ChildObj to contain a SkinnedMeshRenderer; if none is found this line throws.
        skin_face.quality = SkinQuality.Bone2;

        m_MaxMoveAreaNum = m_MoveAreaTable_X.Length * m_MoveAreaTable_Z.Length;
		m_MyNumber  = (int)m_UnitData.MyNumber;

		m_Task = e_KindTask.Init;

		m_AtkCountMax = m_UnitData.Data.AtkCountMax;
		m_HpMax = m_UnitData.Data.Hp;
		m_HpRest = 0;

		m_AttackTargets = new List<UnitBase>();
		m_HitAreaTargets = new List<UnitBase>();

        // Starts at the parent's origin; StageInitPosition can later place the unit on a grid
        // cell.
        transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );

        m_nMoveIndex = -1;

		m_WalkPos = Vector3.zero;

		m_AppealCnt = 0.0f;
        m_AppealMax = Random.Range( 0.5f, 3.0f );

        // The EndInit handler is empty, so the unit stays still until its task is changed
        // elsewhere; this call also saves Init in m_backTask.
        UnitOtherChangeTask( e_KindTask.EndInit );

        VoiceManager.LoadResource( m_UnitData.Data.UnitId, VoiceManager.eVoiceType.OTHER, true );
	}

    //  ====================================================================================================
    //  セルフ関数

    void Update()
    {
        // Touch is read before the task runs, so a tap that switches to Appeal has its first step
        // handled in the same frame.
        CheckTouch();
        CheckTask();
    }

    void OnEnable()
    {
        // Clearing the flag lets a re-enabled unit run the end-of-down sequence again.
        m_EndDownStarted = false;
        // Re-applies the animation last recorded in m_KindPlayAnim, with its face, each time the
        // object becomes active.
        ChangeAnimationOther( m_ChildObj, m_KindPlayAnim );
        ChangeFace( m_ChildObj, m_KindPlayAnim );
    }

    private void CheckTouch()
    {
        // During the tutorial all touch handling is skipped, including the touch-up reset below.
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial) { return; }

        //  マイページ用のカメラからレイを飛ばして当たったオブジェクトを見る
        if( InputManager.IsTouch() )
        {
            RaycastHit hit;
            Vector3 tap_pos = Input.mousePosition;
            // Only the main menu scene supplies the 3D object camera the ray is cast from; in any
            // other scene a touch never sets m_TouchFlag.
            if( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene is MainMenuScene)
            {
                //マイページだったら
                MainMenuScene main_menu = (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene as MainMenuScene);
                if( main_menu != null )
                {
                    //レイヤーマスク生成
                    Ray ray = main_menu.m_3DObjectCamera.ScreenPointToRay(tap_pos);

                    //	World3DCamera 以外に設定し追加したカメラ（CameraBG,StageCamera等）のオブジェクトにタッチ後の処理を実行しないようにする
                    int layerMask = 1 << LayerMask.NameToLayer( "World3DCamera" );
                    layerMask = layerMask | ( 1 << LayerMask.NameToLayer( "StageCamera" ) );
                    // Inverting gives a mask of every layer except World3DCamera and StageCamera,
                    // so the raycast ignores objects on those two layers.
                    layerMask = ~layerMask;

                    if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask))
                    {
                        GameObject hitObj = hit.collider.gameObject;
                        // A hit counts only when its collider sits on the parent of m_ChildObj;
                        // hits on anything else leave the flag unchanged.
                        if (hitObj == m_ChildObj.transform.parent.gameObject)
                        {
                            m_TouchFlag = true;
                        }
                    }
                }
            }
        }

        if( InputManager.IsTouchDown() )
        {
            if( m_TouchFlag == true )
            {
                //  移動時はアピールしない
                if( m_TouchTimeCnt < CONST_ALLOWABLE )
                {
                    // Appeal is entered only from Idle or Walk; once the task is Appeal this check
                    // fails, so a held press does not restart it.
                    if( ( m_Task == e_KindTask.Idle )
                        || ( m_Task == e_KindTask.Walk ) )
                    {
                        UnitOtherChangeTask( e_KindTask.Appeal );

                        // A new voice is requested only when the previous handle has stopped
                        // playing, and that old handle is released first.
                        bool is_play_voice = false;
                        VoiceManager.IsPlayingVoice( m_VoiceHandle, ref is_play_voice );
                        if( !is_play_voice )
                        {
                            VoiceManager.RemoveVoice( m_VoiceHandle );

                            // Master data decides per unit whether a tap voice exists; units
                            // without one still appeal, silently.
                            MasterUnit.MasterUnitData unitData = MasterUnit.Get(m_UnitData.Data.UnitId.ToString());
                            if( unitData.is_other_voice ) {
                                VoiceManager.PlayVoice( m_UnitData.Data.UnitId, OokamiConst.eVoiceGroup.VoiceMyPage, ref m_VoiceHandle );
                            }
                        }
                    }
                }

                // The counter grows only while the press is on this unit, so an appeal can start
                // only in the first 0.1 s of a hold; after that it stays over the limit until
                // touch-up resets it.
                m_TouchTimeCnt += TimeManager.deltaTime;
            }
        }
        if( InputManager.IsTouchUp() )
        {
            // Releasing anywhere clears both values, so the next press must hit this unit again.
            m_TouchTimeCnt = 0.0f;
            m_TouchFlag = false;
        }
    }

    private void CheckTask()
    {
        //	あり得ない状態を補正する
        CheckAps();

        // Records the task current when this frame's handler starts, since the handler may change
        // m_Task during the switch.
        m_TaskBefore = m_Task;

        //	タスク毎の挙動処理
        switch( m_Task ) {
        case e_KindTask.EndInit:     EndInit(); break;
        case e_KindTask.Idle:        Idle(); break;
        case e_KindTask.Appeal:      Appeal(); break;
        case e_KindTask.Walk:        Walk(); break;
        case e_KindTask.DownAnim:    DownAnim(); break;
        default: break;
        }

        //  マスク判定
        CheckMaskActive();
    }
    //  ====================================================================================================
    //  タスク関数

	/// <summary>
	/// 初期化完了.
	/// </summary>
    private void EndInit() {
		//	バトル中以外は初期化が終わったら大人しくしていてもらう
	}

	/// <summary>
	/// 待機（アイドル）.
	/// </summary>
    private void Idle()
    {
        // Step 0 sets the idle animation once. Later steps count up to m_WaitTime, which stays 0
        // unless a collision added to it, so a unit with no added wait moves on to Walk on the
        // next frame.
        switch (m_nStep)
        {
            case 0:
                ChangeAnimationOther(m_ChildObj, UnitData.eKindAnimation.Idle);
                ChangeFace(m_ChildObj, UnitData.eKindAnimation.Idle);
                m_nStep++;
                break;
            default:
                m_WaitCnt += TimeManager.deltaTime;

                if( m_WaitCnt >= m_WaitTime )
                {
                    // Clearing the target makes Walk pick a new random cell; both wait values are
                    // reset, so wait added by a collision applies to this one pause only.
                    m_WalkPos = Vector3.zero;

                    m_WaitCnt = 0.0f;
                    m_WaitTime = 0.0f;

                    UnitOtherChangeTask( e_KindTask.Walk );
                }
                break;
        }
    }

	/// <summary>
	/// アピール（ツンツン）
	/// </summary>
	private void Appeal() {
        switch( m_nStep )
        {
            case 0:
                // Integer Random.Range excludes its upper bound, so with Num equal to 3 this
                // yields WaveHand (1) or Jump (2) only.
                m_eAppealType = (eAppealType)Random.Range( 1, (int)eAppealType.Num );

                switch( m_eAppealType )
                {
                    case eAppealType.WaveHand:  // 手を振る
                        ChangeAnimationOther(m_ChildObj, UnitData.eKindAnimation.Appeal );
                        ChangeFace(m_ChildObj, UnitData.eKindAnimation.Appeal );

                        //  タッチエフェクトを出す
                        SetTouchEffectActive( true );

                        //  アピール中は前を向く
                        transform.localEulerAngles = new Vector3( transform.localEulerAngles.x, -180.0f, 0.0f );
                        break;
                    case eAppealType.Jump:      // ジャンプ
                        ChangeAnimationOther(m_ChildObj, UnitData.eKindAnimation.Skill );
                        ChangeFace(m_ChildObj, UnitData.eKindAnimation.Skill );
                        break;
                }

                m_nStep++;
                break;
            default:
                switch( m_eAppealType )
                {
                case eAppealType.WaveHand:  // 手を振る
                case eAppealType.Jump:      // ジャンプ
                    m_AppealCnt += TimeManager.deltaTime;
                    if( m_AppealCnt >= CONST_APPEAL_TIME )
                    {
                        // Returns to the task saved when Appeal began, at step 0, so Walk reruns
                        // its start step and, if it still has a target, ChangeWalk turns it back
                        // toward that target.
                        UnitOtherChangeTask( m_backTask, 0 );

                        if( m_eAppealType == eAppealType.WaveHand )
                        {
                            // Undoes the front-facing turn by taking 180 degrees off the yaw; when
                            // the return is to Walk with a target, ChangeWalk re-aims the unit
                            // right after.
                            transform.localEulerAngles = new Vector3( transform.localEulerAngles.x, transform.localEulerAngles.y - 180.0f, 0.0f );

                            //  タッチエフェクトを消す
                            SetTouchEffectActive( false );
                        }

                        m_eAppealType = eAppealType.None;
                        m_AppealCnt = 0.0f;

                        // Runs the restored task's handler at once, so the unit does not spend a
                        // frame idle after the appeal ends.
                        CheckTask();
                    }
                    break;
                }

                break;
        }
	}

	/// <summary>
	/// 歩行.
	/// </summary>
	private void Walk() {
        switch( m_nStep )
        {
            case 0:
                ChangeAnimationOther( m_ChildObj, UnitData.eKindAnimation.Walk );
		        ChangeFace(m_ChildObj, UnitData.eKindAnimation.Walk );

                //  歩き開始時に導出チェック
                if( m_WalkPos != Vector3.zero )
                {
                    ChangeWalk();
                }

                m_nStep++;
                break;
            default:
                // Leaving the grid's rectangle drops the target, so a fresh in-range cell is
                // picked just below in the same frame.
                if  (  ( transform.localPosition.x < m_MoveAreaTable_X[0] )
                    || ( transform.localPosition.x > m_MoveAreaTable_X[m_MoveAreaTable_X.Length - 1] ) ||
                        ( transform.localPosition.z > m_MoveAreaTable_Z[0] )
                    || ( transform.localPosition.z < m_MoveAreaTable_Z[m_MoveAreaTable_Z.Length - 1] ) )
                {
                    m_WalkPos = Vector3.zero;
                }

		        // Vector3.zero doubles as "no target", so a cell that maps exactly to the origin
		        // is replaced by a new pick on the following frame.
		        if( m_WalkPos == Vector3.zero )
                {
                    // Picks any of the 304 cells; the upper bound is exclusive, so indices run
                    // from 0 to 303.
                    m_nMoveIndex = Random.Range(0, m_MaxMoveAreaNum);
                    m_WalkPos = GetMovePointVector(m_nMoveIndex);
                    ChangeWalk();
                }

		        // At 0.5 units per second and a 1/30 s frame, a step is about 0.017, far narrower
		        // than the ±0.1 window, so the unit stops on its target instead of passing it.
		        if( (transform.localPosition.x + CONST_ALLOWABLE > m_WalkPos.x)
			        && (transform.localPosition.x - CONST_ALLOWABLE < m_WalkPos.x)
			        && (transform.localPosition.y + CONST_ALLOWABLE > m_WalkPos.y)
			        && (transform.localPosition.y - CONST_ALLOWABLE < m_WalkPos.y)
			        && (transform.localPosition.z + CONST_ALLOWABLE > m_WalkPos.z)
			        && (transform.localPosition.z - CONST_ALLOWABLE < m_WalkPos.z) ) {
			        //	歩行終了
                    m_WalkPos = Vector3.zero;
		        }
		        else {
			        // Velocity is fixed when the unit is aimed and changes only when ChangeWalk
			        // runs again.
			        transform.localPosition += m_Velocity * TimeManager.deltaTime;
		        }

                break;
        }
	}

    private void DownAnim()
    {
        //ダウンが終わるまで再生待つ
        if( ( CheckPlayAnimation( m_ChildObj, UnitData.eKindAnimation.Dead ) == false ) && !m_EndDownStarted )
        {
            // DownAnim keeps running every frame while the task stays DownAnim, so the coroutine
            // is started only once per enable.
            m_EndDownStarted = true;
            StartCoroutine( EndDownAnim() );
        }
    }

    private IEnumerator EndDownAnim()
    {
        // If the object is inactive when the coroutine starts, nothing happens: no report is made
        // and the task stays DownAnim.
        if( gameObject.activeSelf )
        {
            float time = 0.05f;
            // Ten toggles of 0.05 s each, starting hidden, make the child blink five times over
            // about half a second; the last pass leaves it visible.
            for( int i = 0;i < 10;i++ )
            {
                bool active = (i%2)==0 ? false : true;

                m_ChildObj.SetActive( active );
                yield return new WaitForSeconds( time );
            }
            yield return null;

            // The manager hears of the downed unit only after the blinking ends, followed by a
            // princess message for a friend going down.
            SingletonMonoBehaviour<UnitManager>.Instance.ReportDownUnit( this );
            SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk( UnitPrincess.eKind_PrincessMsg.FriendDown );

            m_ChildObj.SetActive( true );

            //他の味方キャラだったら消す
            UnitOtherChangeTask( e_KindTask.Down );
            // The unit stays hidden until it is re-enabled; OnEnable then clears m_EndDownStarted
            // and replays the recorded animation.
            transform.gameObject.SetActive( false );
        }
    }
	/// <summary>
	/// 攻撃終了後の処理.
	/// </summary>
	public override void EndAction() {
	}
    //  ====================================================================================================
    //  イベント関数

    protected override void OnCollisionEnterMessage(object obj)
    {
        //モデルだけコールしてくる
        GameObject[] objArray = (GameObject[])obj;

        //２つともモデルだったら
        if( ( objArray[0].name == "model" )
            && ( objArray[1].name == "model" ) )
        {
            //相手がUnitOtherだったら
            UnitOther other = ( ( objArray[0].transform.parent.gameObject.GetComponent<UnitBase>() ) as UnitOther );
            if( other != null )
            {
                //そのユニットが歩いてたら
                if( m_Task == e_KindTask.Walk )
                {
                    // Adds the other unit's current wait plus 0 to 3 s to any wait already
                    // pending; for example, a wait of 1.5 s on the other unit and a roll of 2 add
                    // 3.5 s.
                    m_WaitTime += (other.GetWaitTime() + Random.Range( 0.0f, 3.0f ) );
                    // Switching to Idle resets the step, so Idle replays its animation and then
                    // counts toward the longer wait.
                    UnitOtherChangeTask( e_KindTask.Idle );
                }
            }
        }
    }

    protected override void OnCollisionExitMessage(object obj)
    {

    }

    //  ====================================================================================================
    //  ユーティリティ関数
	/// <summary>
	/// アニメーション再生.
	/// </summary>
	public void ChangeAnimationOther( GameObject go, UnitData.eKindAnimation kind, int weaponId = 0 ) {

		// Recording the kind lets OnEnable replay this animation after the object is re-enabled.
		m_KindPlayAnim = kind;

        AnimationData.PlayAnimation( go, kind, weaponId, UnitData.eKindAnimation.None );
	}

    public void ChangeAnimationNextOther( GameObject go, UnitData.eKindAnimation kind, int weaponId = 0, UnitData.eKindAnimation next = UnitData.eKindAnimation.None, bool faceFlag = false )
    {
        // The coroutine runs on this component, so the sequence stops if this object is
        // deactivated before it ends.
        StartCoroutine( WaitAndChangeAnimationOther( go, kind, weaponId, next, faceFlag ) );
    }

    public IEnumerator WaitAndChangeAnimationOther( GameObject go, UnitData.eKindAnimation kind, int weaponId = 0, UnitData.eKindAnimation next = UnitData.eKindAnimation.None, bool faceFlag = false ) 
    {
        m_KindPlayAnim = kind;
        AnimationData.PlayAnimation( go, kind, weaponId, UnitData.eKindAnimation.None );

        // Polls once per frame until the first animation stops, then switches to next.
        while( CheckPlayAnimation( go, kind, weaponId ) ) {
            yield return null;
        }

        m_KindPlayAnim = next;
        AnimationData.PlayAnimation( go, next, weaponId, UnitData.eKindAnimation.None );

        foreach( AnimationState state in go.animation )
        {
            // Each state on the object's legacy Animation gets the playback speed for QuestMain's
            // current speed mode, so the QuestMain singleton must exist by then.
            state.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam( SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode );
        }

        if( faceFlag )
        {
            ChangeFace( go, next );
        }
    }

    /// <summary>
    /// 移動ポイントを取得する
    /// </summary>
    /// <param name="move_point"></param>
    private Vector3 GetMovePointVector( int move_point )
    {
        // Index is row-major: the remainder by 19 gives the column and the quotient gives the row,
        // so index 20 gives (-4.0, 0, 1.0); indices outside 0 to 303 overrun a table and throw.
        int x_num = move_point % m_MoveAreaTable_X.Length;
        int z_num = move_point / m_MoveAreaTable_X.Length;

        float fX = m_MoveAreaTable_X[x_num];
        float fZ = m_MoveAreaTable_Z[z_num];

        return ( new Vector3( fX, 0.0f, fZ ) );
    }

    //描画座標更新
    public void StageInitPosition()
    {
        // One grid index per unit number, so m_MyNumber must lie from 0 to 5; each entry is
        // decoded by GetMovePointVector like any walk target.
        int[] move_point = new int[]
    {
	    161,
	    120,
	    126,
	    83,
        87,
        47
    };
        transform.localPosition = GetMovePointVector(move_point[m_MyNumber]);
        // Keeps the stored index in step with the position just applied.
        m_nMoveIndex = move_point[m_MyNumber];
    }

    private void ChangeWalk()
    {
        //　プレイヤーの指定した場所に向かって歩く処理
        Vector3 boardPos = transform.localPosition;
        // The transform moves to the target only long enough to read the world position LookAt
        // needs, then goes back to where it was.
        transform.SetPos( m_WalkPos );
        Vector3 goalPos = transform.position;
        transform.SetPos( boardPos );

        // LookAt aims at the goal in world space; the next line zeroes pitch and roll, so a height
        // difference cannot tilt the unit.
        transform.LookAt( goalPos );

        //　モデルの向きをz+方向に向ける
        transform.localEulerAngles = new Vector3( 0.0f, transform.localEulerAngles.y + 180.0f, 0.0f );

        // Direction is taken in local space at 0.5 units per second; if the unit already stands on
        // the target, normalized yields zero and it stays put.
        m_Velocity = ( m_WalkPos - transform.localPosition ).normalized * CONST_WALK_SPEED;
    }

    public void SetShadow(GameObject obj_shadow)
    {
        // The shadow copy is not stored, so nothing here can later toggle or remove it.
        GameObject shadow = GameObject.Instantiate(obj_shadow) as GameObject;
        shadow.transform.SetParent(transform);
        shadow.transform.SetPos(0, 0, 0);
        shadow.transform.SetScale(Vector3.one);
    }

    public void SetMask(GameObject obj_mask)
    {
        // Stored for CheckMaskActive, which reads it every frame; it starts hidden.
        m_mask = GameObject.Instantiate(obj_mask) as GameObject;
        m_mask.SetActive(false);
        m_mask.transform.SetParent(transform);
        m_mask.transform.SetScale(Vector3.one);
        // Places the mask below the unit's origin by half of its Y scale, read after the scale was
        // reset.
        m_mask.transform.SetPos( 0.0f, -m_mask.transform.GetScaleY()/2.0f, 0.0f );
    }

    public void SetFootEffect(GameObject obj_footEffect)
    {
        m_footEffect = GameObject.Instantiate(obj_footEffect) as GameObject;
        m_footEffect.transform.SetParent(transform);
        m_footEffect.transform.SetPos( 0, 0, 0 );
        m_footEffect.transform.SetScale( Vector3.one );
    }

    public void SetTouchEffect( GameObject obj_touchEffect )
    {
        m_TouchEffect = GameObject.Instantiate( obj_touchEffect ) as GameObject;
        m_TouchEffect.transform.SetParent( transform );
        m_TouchEffect.transform.SetPos( 0, 0, 0 );
        m_TouchEffect.transform.SetScale( Vector3.one );
        // Starts hidden; Appeal shows it only for the wave-hand appeal and hides it when that
        // appeal ends.
        m_TouchEffect.SetActive( false );
    }

    public void UnitOtherChangeTask( e_KindTask newTask , int step = 0)
    {
        // Every change overwrites m_backTask, including the return from Appeal, which then stores
        // Appeal.
        m_backTask = m_Task;
        // Handlers treat step 0 as their one-time setup, so the default starts the new task from
        // its beginning.
        m_nStep = step;
        ChangeTask( newTask );
    }

    /// <summary>
    /// Read by a colliding unit to lengthen its own pause.
    /// </summary>
    public float GetWaitTime() {
        return m_WaitTime;
    }

    public void SetMaskActive(bool isActive)
    {
        if (m_mask == null)
        {
            return;
        }
        m_mask.SetActive( isActive );
    }

    public void SetFootEffectActive( bool isActive )
    {
        if( m_footEffect == null )
        {
            return;
        }
        m_footEffect.SetActive( isActive );
    }

    public void SetTouchEffectActive( bool isActive )
    {
        if( m_TouchEffect == null )
        {
            return;
        }
        m_TouchEffect.SetActive( isActive );
    }

    /// <summary>
    /// Shows the mask during a wave-hand appeal animation or a skill or landing animation, and
    /// hides it at all other times.
    /// </summary>
    public void CheckMaskActive()
    {
        bool flag = false;

        //  アピールで手を振ってるか
        if( CheckPlayAnimation( m_ChildObj, UnitData.eKindAnimation.Appeal ) && ( m_eAppealType == eAppealType.WaveHand ) )
        {
            flag = true;
        }

        //  スキルでジャンプしているか
        if( ( CheckPlayAnimation( m_ChildObj, UnitData.eKindAnimation.Skill ) )
            || ( CheckPlayAnimation( m_ChildObj, UnitData.eKindAnimation.landing ) ) )
        {
            flag = true;
        }


        // SetActive is called only when the state changes; m_mask is used here without the null
        // check SetMaskActive makes.
        if( m_mask.activeInHierarchy != flag )
        {
            m_mask.SetActive( flag );
        }
    }

    //  ====================================================================================================
    //  データ構造

    private enum eAppealType : int
    {
        None              = 0,
        WaveHand         ,  //  手を振る

        Jump             ,  //  ジャンプ
        /// <summary>
        /// Num marks the end of the randomly picked values and serves as the exclusive upper bound
        /// in Appeal.
        /// </summary>
        Num              ,

        /// <summary>
        /// Values from 97 up lie above Num, so Appeal's random pick never yields them.
        /// </summary>
        Turn              =   97,         //  回転
        Struggle          =   98,         //	もがく

        Landing           =   99,    //  着地
    }
}
