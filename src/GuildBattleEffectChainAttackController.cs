/*
 * Plays a chain-attack effect sequence as a state machine. Init registers the states and starts in
 * Wait, Update forwards the frame time, and Play stores the activities and chain chip numbers,
 * then enters PowerSpawn. The sequence spawns one power effect per chain chip at intervals and
 * pauses. It then pulls the effects onto the first activity's chip and holds. Next it plays tail
 * effects, and when the first tail ends it shows the damage effect or returns to Wait. Entering
 * Wait or PowerSpawn resets the counters and releases the pooled effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBattleEffectChainAttackController  
{
    /// <summary>
    /// Seconds between successive power-effect spawns.
    /// </summary>
    private const float CONST_SPAWN_TIME = 0.15f;
    /// <summary>
    /// Seconds taken for the power effects to gather, one third of a second.
    /// </summary>
    private const float CONST_GATHER_TIME = (5.0f / 15.0f);

    /// <summary>
    /// The order of these values matters: IsPlaying treats every state after Wait as playing.
    /// </summary>
    enum eState
    {
        Wait = 0,
        PowerSpawn,
        PowerWait,
        PowerGather,
        PowerGatherEndWait,
        Tail,
        Damage,
        Num,
    };

    private GuildBattleEffectManager.eEffectCtrl m_eAttackCutIn;
	private int m_nStartIdx;
	/// <summary>
	/// Chip number of the previous spawn, used to detect the same chip twice in a row. Reset does
	/// not clear it, so it carries over between plays.
	/// </summary>
	private int m_prevChainThipNo = -9;	//!< スタートチップ変数初期化用  
	private int[]	m_nChainThipNos;
    private float m_fWorkTime;
    private float m_fLocalTime;
    private StateController m_StateCtrl;
    private PoolObject m_effTrailPoolObj;
    private PoolGenerator m_poolEffPower;
    private List<GuildBattleActivityList> m_lActivityList;

    /// <summary>
    /// The pool is stored before the state controller is set up, because Reset, which runs when
    /// Wait is entered, releases its objects.
    /// </summary>
    public void Init(PoolGenerator poolPower)
    {
        m_poolEffPower = poolPower;
        m_StateCtrl = new StateController();
        m_StateCtrl.Init( new StateObject[] 
        {
            new StateObject( (int)eState.Wait                        , StateWaitCtor                     , StateWaitMain                 , StateWaitDtor                 ),
            new StateObject( (int)eState.PowerSpawn                  , StatePowerSpawnCtor               , StatePowerSpawnMain           , StatePowerSpawnDtor           ),
            new StateObject( (int)eState.PowerWait                   , StatePowerWaitCtor                , StatePowerWaitMain            , StatePowerWaitDtor            ),
            new StateObject( (int)eState.PowerGather                 , StatePowerGatherCtor              , StatePowerGatherMain          , StatePowerGatherDtor          ),
            new StateObject( (int)eState.PowerGatherEndWait          , StatePowerGatherEndWaitCtor       , StatePowerGatherEndWaitMain   , StatePowerGatherEndWaitDtor   ),
            new StateObject( (int)eState.Tail                        , StateTailCtor                     , StateTailMain                 , StateTailDtor                 ),
            new StateObject( (int)eState.Damage                      , StateDamageCtor                   , StateDamageMain               , StateDamageDtor               ),
        }
        , (int)eState.Wait );
    }

    public void Update(float deltaTime)
    {
        m_StateCtrl.Main(deltaTime);
    }

	/// <summary>
	/// Both arguments are kept by reference. Later states index activity_list[0], so the list needs
	/// at least one entry.
	/// </summary>
	public void Play(List<GuildBattleActivityList> activity_list, int[] chain_chip_nos )
    {
        m_lActivityList = activity_list;
		m_nChainThipNos = chain_chip_nos;

        ChangeState(eState.PowerSpawn);
    }

    private void	ChangeState(eState state){m_StateCtrl.ChangeState((int)state);}

    private void Reset()
    {
        m_nStartIdx = 0;
        m_fWorkTime = 0.0f;
        m_fLocalTime = 0.0f;

        if (m_effTrailPoolObj != null)
        {
            m_effTrailPoolObj.UnLock();
            m_effTrailPoolObj = null;
        }
        m_poolEffPower.AllUnUse(false);
    }

	public bool IsPlaying()
	{
        return (m_StateCtrl.GetState() > (int)eState.Wait);
    }

    private void StateWaitCtor()
    {
        Reset();
    }
    private void StateWaitMain(float delatTime)
    {
    }
    private void StateWaitDtor()
    {
    }

    private void StatePowerSpawnCtor()
    {
        Reset();
        SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.PlayChainCountEffect(m_nChainThipNos.Length);
    }
    private void StatePowerSpawnMain(float deltaTime)
    {
        m_fWorkTime += deltaTime;

        // Frame time is consumed in fixed 10 ms steps, and m_fLocalTime counts down through them.
        // After Reset it is 0, so the first step spawns at once. Later spawns come every 15 steps,
        // and a 0.033 s frame runs 3 steps.
        while( m_fWorkTime >= 0.01f )
        {
			var se_list = new eSeId[] {
				eSeId.GuildBattle_GB_Battle_New_Chain01,
				eSeId.GuildBattle_GB_Battle_New_Chain02,
				eSeId.GuildBattle_GB_Battle_New_Chain03,
				eSeId.GuildBattle_GB_Battle_New_Chain04,
				eSeId.GuildBattle_GB_Battle_New_Chain05,
				eSeId.GuildBattle_GB_Battle_New_Chain06,
				eSeId.GuildBattle_GB_Battle_New_Chain07,
				eSeId.GuildBattle_GB_Battle_New_Chain08,
			};

            m_fLocalTime -= 0.01f;//!< 10msec
            if( m_fLocalTime <= 0.0f )
            {
                m_fLocalTime = GuildBattleEffectChainAttackController.CONST_SPAWN_TIME;
                if( m_nStartIdx < m_nChainThipNos.Length )
                {
                    GuildBattleMapChip chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(m_nChainThipNos[m_nStartIdx]);

                    PoolObject power_eff = m_poolEffPower.GetUseObject();
                    power_eff.StartUse(null,Vector3.zero,SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapViewTrans().gameObject);
                    power_eff.SetWorldPos(chip.transform.GetWorldPos());

					// When the same chip repeats consecutively, the new effect is raised by 50 in
					// local position so it does not sit exactly on the previous one.
					if(m_prevChainThipNo == m_nChainThipNos[m_nStartIdx])
					{
						Vector3 vChipOffset = power_eff.GetPos();

						vChipOffset.y  += 50.0f;

                    	power_eff.SetPos( vChipOffset );
					}

					// The index is clamped to the last sound. The ninth and later spawns reuse it,
					// so m_nStartIdx 10 picks index 7.
					int iIdx = (se_list.Length > m_nStartIdx) ? m_nStartIdx : (se_list.Length - 1);
					OokamiSoundManager.PlaySeOneShot( se_list[iIdx], 0.0f, 0.0f );

					m_prevChainThipNo = m_nChainThipNos[m_nStartIdx];

                    ++m_nStartIdx;
                }
            }
            m_fWorkTime -= 0.01f;
        }
        // When every chip has spawned, the sequence moves on. An empty array moves on after the
        // first frame.
        if( m_nChainThipNos.Length <= m_nStartIdx )
        {
            ChangeState(eState.PowerWait);
        }
    }
    private void StatePowerSpawnDtor()
    {
    }

    private void StatePowerWaitCtor()
    {
        // Pause of 0.5 seconds before gathering.
        m_fWorkTime = 0.5f;
    }
    private void StatePowerWaitMain(float deltaTime)
    {
        m_fWorkTime -= deltaTime;
        if( m_fWorkTime <= 0.0f )
        {
            ChangeState(eState.PowerGather);
        }
    }
    private void StatePowerWaitDtor()
    {
    }


    private void StatePowerGatherCtor()
    {
        m_fWorkTime = 0.0f;
    }
    private void StatePowerGatherMain(float deltaTime)
    {
        // All power effects converge on the chip of the first activity.
        GuildBattleMapChip chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(m_lActivityList[0].m_nThipNo);
        Vector3 ToPos = chip.transform.GetWorldPos();

        m_fWorkTime += deltaTime;
        if( m_fWorkTime > CONST_GATHER_TIME )
        {
            m_fWorkTime = CONST_GATHER_TIME;
        }
        // Each frame moves every used effect by the fraction per of its remaining gap, measured
        // from its current position. At per 0.5 the gap halves. When per reaches 1 the effects
        // land exactly on the target, z is forced to 0, and the state ends.
        float per = m_fWorkTime / CONST_GATHER_TIME;
        bool bFlag = (per >= 1.0f);
        for (int i = 0; i < m_poolEffPower.GetCount(); i++)
        {
            PoolObject pool_obj = m_poolEffPower.GetPoolObject(i);
            if (!pool_obj.IsUsed()) continue;

            Vector3 FromPos = pool_obj.GetWorldPos();
            Vector3 diff = ToPos - FromPos;  // 座標差
            FromPos.x = FromPos.x + (diff.x * per);
            FromPos.y = FromPos.y + (diff.y * per);
            FromPos.z = 0.0f;

            pool_obj.SetWorldPos(FromPos);
        }
        if( bFlag )
        {
            ChangeState(eState.PowerGatherEndWait);
        }
    }
    private void StatePowerGatherDtor()
    {
    }
    private void StatePowerGatherEndWaitCtor()
    {
        // Hold the gathered effects for 1 second.
        m_fWorkTime = 1.0f;
    }
    private void StatePowerGatherEndWaitMain(float deltaTime)
    {
        m_fWorkTime -= deltaTime;
        if (m_fWorkTime <= 0.0f)
        {
            ChangeState(eState.Tail);
        }
    }
    private void StatePowerGatherEndWaitDtor()
    {
    }

    private void StateTailCtor()
    {
        // Clears the power effects and the ChainPowerMyUnit effect, then starts one tail effect
        // per activity with damage 0. Only the first tail is kept and locked, and its lifetime
        // decides when this state ends.
        m_poolEffPower.AllUnUse(false);
        SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.DestroyEffect(GuildBattleEffectManager.eEffectCtrl.ChainPowerMyUnit);

        m_fWorkTime = 0.5f;

        int chainCount = this.m_nChainThipNos.Length;
        for (int i = 0; i < this.m_lActivityList.Count; i++)
        {
            GuildBattleActivityList act = this.m_lActivityList[i];
            PoolObject trail = SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.PlayTailPoolEffect(new GuildBattleManager.stMessageDamage(GuildBattleConst.eDamageKind.ChainAttack, 0, act, chainCount));
            if (this.m_effTrailPoolObj == null)
            {
                this.m_effTrailPoolObj = trail;
            }
        }
        this.m_effTrailPoolObj.Lock();
    }
    private void StateTailMain(float deltaTime)
    {
        // Wait until the first tail effect is no longer in use.
        if (m_effTrailPoolObj.IsUsed())
        {
            return;
        }

        if(this.m_lActivityList[0].IsInterference())
        {
            // 妨害されてるので、パワーは外部で消す
            ChangeState(eState.Wait);
        }
        else
        {
            ChangeState(eState.Damage);
        }
    }
    private void StateTailDtor()
    {
        // Releases the lock taken on entry.
        m_effTrailPoolObj.UnLock();
    }

    private void StateDamageCtor()
    {
        GuildBattleActivityList activity = this.m_lActivityList[0];
        // Shows the first battle point value on the first activity's first target chip.
        SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.PlayChainAttackDamageEffect(activity.m_nBattlePointCsv[0], SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(activity.m_nTargetThipNos[0]));
    }
    private void StateDamageMain(float deltaTime)
    {
        // Once the ChainAttackDamage effect finishes, returning to Wait resets everything.
        if (!SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.IsPlaying(GuildBattleEffectManager.eEffectCtrl.ChainAttackDamage))
        {
            ChangeState(eState.Wait);
        }
    }
    private void StateDamageDtor()
    {
    }
};
