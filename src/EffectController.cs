/*
 * Base effect driver over a set of particle systems and AnimatorController components, with its
 * progress tracked in the m_Status bit flags. Play clears every flag except the auto-stop
 * reservation and sets PlayCall. The next Update then sets PlayUpdateCall and runs OnUpdate; from
 * that point IsPlaying reports live particle or animator activity instead of just the PlayCall
 * flag. Stop and Pause act on the particles and then call the OnStop and OnPause hooks that
 * subclasses override. With auto-destroy set, the GameObject is destroyed on the first Update
 * where IsPlaying is false.
 */
using UnityEngine;


public class EffectController : MonoBehaviour
{
	[SerializeField]
	private		bool						m_isAutoDestory;
	[SerializeField]
	private		ParticleSystem[]			m_ParticleSystems;
	[SerializeField]
	private		AnimatorController[]		m_AnimatorCtrls;
	

	/// <summary>
	/// Each value is a single bit so they can combine in m_Status; TakeOverPlayBitMask lists the
	/// bits that Play keeps.
	/// </summary>
	private enum eStatus : uint
	{
		None			 = 0x00,
		PlayCall		 = 0x01,
		PlayUpdateCall	 = 0x02,
		StopCall		 = 0x04,
		AutoPlayEndStopCall		=	0x08,
		TakeOverPlayBitMask	=	(AutoPlayEndStopCall),
	}
	private uint						m_Status;



	//==================================================
	//              Unityコールバック
	//==================================================
	void Awake()
	{
		// Objects with animators start inactive, and Play reactivates them.
		if (m_AnimatorCtrls.Length > 0)
		{
			gameObject.SetActive(false);
		}
	}

	void Start()
	{

	}

	void Update()
	{

		// Before any Play, IsPlaying is false, so an active auto-destroy object that has not been
		// played is destroyed on its first Update.
		if ((IsPlaying() == false) && (m_isAutoDestory == true))
		{
			GameObject.Destroy(this.gameObject);
			return;
		}

		if (Util.IsBit(m_Status, (uint)eStatus.PlayCall))
		{
			// Set before OnUpdate, so from this frame on IsPlaying checks the particle systems and
			// animators.
			Util.SetBit(ref m_Status, (uint)eStatus.PlayUpdateCall);

			OnUpdate();


			// Stop is called with isForceActive false, so an object with animators is also
			// deactivated.
			if (Util.IsBit(m_Status, (uint)eStatus.AutoPlayEndStopCall) == true)
			{
				if (IsPlaying() == false)
				{
					this.Stop(/* isForceActive = */false);

				}
			}
		}

	}

	//==================================================
	//              仮想関数
	//==================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="param"></param>
	public virtual void Init(object param)
	{
	}

	/// <summary>
	/// 更新イベント.
	/// </summary>
	protected virtual void OnUpdate()
	{
	}

	/// <summary>
	/// 再生イベント.
	/// </summary>
	protected virtual void OnPlay()
	{
	}

	/// <summary>
	/// 停止イベント.
	/// </summary>
	protected virtual void OnStop()
	{
	}

	/// <summary>
	/// 一時停止イベント.
	/// </summary>
	protected virtual void OnPause()
	{
	}



	//==================================================
	//              メンバー関数
	//==================================================
	/// <summary>
	/// エフェクトの再生.
	/// </summary>
	public void Play()
	{
		// Example: status 0x0F (PlayCall, PlayUpdateCall, StopCall, AutoPlayEndStopCall) becomes
		// 0x08 and then 0x09, so a replay drops the stop and update flags but keeps the auto-stop
		// reservation.
		m_Status &= (uint)eStatus.TakeOverPlayBitMask;
		m_Status   |= (uint)eStatus.PlayCall;



		if (m_AnimatorCtrls.Length > 0)
		{
			// Switching off and then on runs the disable and enable cycle again even when the
			// object was already active.
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}

		for (int i = 0; i < m_ParticleSystems.Length; i++)
		{
			m_ParticleSystems[i].Play();
		}
	
		

		this.OnPlay();
	}

	/// <summary>
	/// エフェクトの停止.
	/// </summary>
	public void Stop(bool isForceActive = false)
	{
		// isForceActive true keeps the object active while the particles are still stopped.
		if ((isForceActive == false) && 
			(m_AnimatorCtrls.Length > 0))
		{
			gameObject.SetActive(false);
		}

		for (int i = 0; i < m_ParticleSystems.Length; i++)
		{
			m_ParticleSystems[i].Stop();
		}
		

		Util.SetBit(ref m_Status, (uint)eStatus.StopCall);

		this.OnStop();
	}

	/// <summary>
	/// エフェクトの一時停止.
	/// </summary>
	public void Pause()
	{
		for (int i = 0; i < m_ParticleSystems.Length; i++)
		{
			m_ParticleSystems[i].Pause();
		}
		
		this.OnPause();
	}

	/// <summary>
	/// エフェクトが終了したら自動的に Stop() する。
	/// (再生処理が継続中でも、次フレームで、IsPlayer() を調査し、完了していたら自動的に StopCall する)
	/// 内部的に、Stop() を呼び出す対象は、Stop()の呼び出し元が、この自動Stopの処理ロジックだと知らない場合が
	/// あるので、再生開始する場合には、この Stop()の自動化予約はクリア（相当の処理）が走る。
	/// </summary>
	public void AutoPlayEndStopCall()
	{
		Util.SetBit(ref m_Status, (uint)eStatus.AutoPlayEndStopCall);
	}

	/// <summary>
	/// 再生中か.
	/// </summary>
	/// <returns></returns>
	public virtual bool IsPlaying()
	{
		bool isResult = true;



		if (Util.IsBit(m_Status, (uint)eStatus.PlayUpdateCall) == true)
		{
			// isResult is true, so this returns whether any particle system or animator is
			// playing.
			return ( (   IsPlayingToParticleSystem()
				      || IsPlayingToAnimatorController()
			)   == isResult);
		}


		// Until the first Update after Play, the PlayCall flag alone counts as playing, so
		// particles that have not started yet are not read as finished.
		return Util.IsBit(m_Status, (uint)eStatus.PlayCall);
	}

	/// <summary>
	/// 任意のパーティクルが生存しているか.
	/// </summary>
	public bool IsAlive(bool withChildren = true)
	{
		// Unlike IsPlayingToParticleSystem, this also counts particles still alive after emission
		// stops; an empty array gives false.
		for (int i = 0; i < m_ParticleSystems.Length; i++)
		{
			if(m_ParticleSystems[i].IsAlive(withChildren) == true)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 任意のパーティクルが再生中か.
	/// </summary>
	/// <returns></returns>
	protected bool IsPlayingToParticleSystem()
	{
		for (int i = 0; i < m_ParticleSystems.Length; i++)
		{
			if (m_ParticleSystems[i].isPlaying)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 任意のアニメーションコントローラが再生中か.
	/// </summary>
	/// <returns></returns>
	protected bool IsPlayingToAnimatorController()
	{
		for (int i = 0; i < m_AnimatorCtrls.Length; i++)
		{
			if (m_AnimatorCtrls[i].m_isPlaying == true)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// アニメーションコントロラをもっているかどうか判定する。
	/// 登録されてないと破棄しないとか、有効フラグが絞れないので取ってきた。
	/// </summary>
	/// <returns></returns>
	public bool IsAnimatorController()
	{
		bool isResult = false;
		if (m_AnimatorCtrls.Length > 0)
		{
			isResult = true;
		}
		return isResult;
	}

	/// <summary>
	/// 停止を呼ばれたか.
	/// </summary>
	/// <returns></returns>
	protected bool IsStopCall()
	{
		return Util.IsBit(m_Status, (uint)eStatus.StopCall);
	}

	/// <summary>
	/// 再生終了後にイベント発火.
	/// </summary>
	/// <param name="callback"></param>
	protected void SetAnimatorCallback(System.Action callback)
	{
		for(int i = 0; i < m_AnimatorCtrls.Length; i++)
		{
			m_AnimatorCtrls[i].SetCallback(callback);
		}
	}
	
	public void SetRenderQueue(int queue)
	{
		for(int i = 0; i < m_ParticleSystems.Length; i++)
		{
			if(m_ParticleSystems[i].renderer != null)
			{
				// Reading renderer.material gives this renderer its own material instance, so the
				// queue change does not alter the shared material asset.
				m_ParticleSystems[i].renderer.material.renderQueue = queue;
			}
		}
	}
}
