/*
 * Plays a two-stage pooled effect: a trail runs until it is no longer in use, then a vanish runs
 * until it is no longer in use, and both go back to their pools before this component ends its own
 * use. The pair arrives through InitData at OnStartUse. A state controller, built on first use and
 * kept for later uses, is advanced on each _Update and drives the sequence. IsPlaying stays true
 * until the EndUsed state is reached.
 */
using UnityEngine;

/// <summary>
/// 通常移動（弾道）からバニッシュというパターンのエフェクト
/// </summary>
public class GuildBattleEffectTrailVanishPoolComponent : EffectPoolComponent
{
	public struct InitData
	{
		public InitData( PoolObject trail, PoolObject vanish )
		{
			this.trail = trail;
			this.vanish = vanish;
		}

		public PoolObject	trail{ get; private set; }
		public PoolObject	vanish{ get; private set; }
	}

	enum eState
	{
		EndUsed,
		Trail,
		Vanish,
		Num,
	}

//===================================
// メンバ
//===================================

	PoolObject			m_objTrail;
	PoolObject			m_objVanish;
	// 状態
	StateController		m_StateCtrl;

//===================================
// MonoBehaviour
//===================================

	void Start()
	{
	}

	protected override void _Update ()
	{
		m_StateCtrl.Main (Time.deltaTime);
	}

	/// <summary>
	/// 使用開始
	/// </summary>
	protected override void OnStartUse ( object initData )
	{
		// initData must be a boxed InitData; any other value makes this cast throw.
		InitData	data = (InitData)initData;
		m_objTrail = data.trail;
		m_objVanish = data.vanish;

		gameObject.SetActive( true );

		// ステートを作る
		if( m_StateCtrl == null )
		{
			// The controller is registered with EndUsed as its initial state.
			m_StateCtrl = new StateController();
			m_StateCtrl.Init
			(
				new StateObject[]
				{
					new StateObject
					(
						(int)eState.EndUsed,
						() => StateEndUsedCtor(),
						(float deltaTime) => StateEndUsedMain(deltaTime),
						() => StateEndUsedDtor()
					),
					new StateObject
					(
						(int)eState.Trail,
						() => StateTrailCtor(),
						(float deltaTime) => StateTrailMain(deltaTime),
						() => StateTrailDtor()
					),
					new StateObject
					(
						(int)eState.Vanish,
						() => StateVanishCtor(),
						(float deltaTime) => StateVanishMain(deltaTime),
						() => StateVanishDtor()
					)
				},
				(int)eState.EndUsed
			);
		}

		// ベース表示
		ChangeState( eState.Trail );
	}

	public override bool IsPlaying()
	{
		return m_StateCtrl.GetState() != (int)eState.EndUsed;
	}

//===================================
// プライベート
//===================================

	void		ChangeState( eState state ){ m_StateCtrl.ChangeState( (int)state ); }
	
	/// <summary>
	/// Both effects are returned and their references cleared, so reaching this state again does
	/// not release them twice. The null checks allow entry when nothing is held.
	/// </summary>
	void StateEndUsedCtor()
	{
		if( m_objTrail != null )
		{
			m_objTrail.UnUsed();
			m_objTrail = null;
		}

		if( m_objVanish != null )
		{
			m_objVanish.UnUsed();
			m_objVanish = null;
		}
	}
	
	void StateEndUsedMain( float deltaTime )
	{
		// Runs on each update while in this state, ending this component's use after the child
		// effects have been released.
		EndUse ();
	}
	
	void StateEndUsedDtor(){}

	void StateTrailCtor()
	{
		m_objTrail.StartUse( null, Vector3.zero, gameObject );
	}
	
	void StateTrailMain( float deltaTime )
	{
		// 弾道が終わったら着弾に移る
		if( m_objTrail.IsUsed() == false )
		{
			ChangeState( eState.Vanish );
		}
	}
	
	void StateTrailDtor(){}

	void StateVanishCtor()
	{
		m_objVanish.StartUse( null, Vector3.zero, gameObject );
	}
	
	void StateVanishMain( float deltaTime )
	{
		// 着弾が終わったら終了
		if( m_objVanish.IsUsed() == false )
		{
			ChangeState( eState.EndUsed );
		}
	}
	
	void StateVanishDtor(){}
}
