/*
 * Drives a raid Animator through hashed parameters, so Init must run first to compute the hashes.
 * The two coroutines pulse the attack-type integer and the damage flag for 0.1 seconds and then
 * reset them, while the plain setters hold the angry and accumulate flags. A private pair of
 * methods records the current base-layer state and its playback position, and later replays that
 * state from the recorded point.
 */
using UnityEngine;
using System.Collections;

public class GBRaidAnimationManager : EffectController
{
	/// <summary>
	/// Value the attack-type parameter returns to after each pulse.
	/// </summary>
	private const int DEFAULTE_ATTACK_TYPE = -1;

	[SerializeField]
	private Animator animator;

	private float m_loopStartTime;
	private int m_lastStateNameHash;
	private int m_currentStateNameHash;

	int m_attackType;
	int m_DamageState;
	int m_AccumulateState;
	int m_FalseAccumulateHush;
	int m_AngryState;
	
	public override void Init(object param)
	{
		m_attackType = Animator.StringToHash("AttackType");
		m_DamageState = Animator.StringToHash("isDamage");
		m_AccumulateState = Animator.StringToHash("isAccumulate");
		m_FalseAccumulateHush = m_AccumulateState;
		m_AngryState = Animator.StringToHash("isAngry");
	}

	public IEnumerator SetAttackType(int attackType)
	{
		animator.SetInteger(m_attackType, attackType);

		yield return new WaitForSeconds(0.1f);

		animator.SetInteger(m_attackType, DEFAULTE_ATTACK_TYPE);

		// Init gives both fields the same hash, so after Init this clears the accumulate flag
		// whenever an attack pulse ends.
		if (m_AccumulateState == m_FalseAccumulateHush) {
			animator.SetBool (m_AccumulateState, false);
		}
	}

	public IEnumerator SetDamageMotion(bool flg)
	{
		animator.SetBool(m_DamageState, flg);

		yield return new WaitForSeconds(0.1f);

		animator.SetBool(m_DamageState, false);
	}

	public void SetAngryFlg(bool flg)
	{
		animator.SetBool(m_AngryState, flg);
	}

	public void SetAccumulateMotion(bool flg)
	{
		animator.SetBool(m_AccumulateState, flg);
	}

	private void LoopStartPoint()
	{
		// Shifts the previous state hash back one step before recording the new state and its
		// normalized time.
		m_lastStateNameHash = m_currentStateNameHash;
		AnimatorStateInfo animStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		m_currentStateNameHash = animStateInfo.nameHash;
		m_loopStartTime = animStateInfo.normalizedTime;
	}

	private void LoopEndPoint()
	{
		if (!animator.IsInTransition(0))
		{
			// A stored hash of 0 means only one recording has been taken, so the replay still
			// happens; a changed state skips it.
			if (m_lastStateNameHash == m_currentStateNameHash || m_lastStateNameHash == 0)
			{
				animator.Play(m_currentStateNameHash, 0, m_loopStartTime);
			}

		}
	}
}
