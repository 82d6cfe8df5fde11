/*
 * Splits the damage into one digit per display slot and starts every slot's count-up at once. The
 * top slot stops after 0.5 seconds, and each later slot stops 0.1 seconds after CountStop runs for
 * the slot before it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 連携とどめカットイン：ダメージの桁を回してから、上の桁から順に止める
/// </summary>
public class GBChainCutInEffect : EffectController
{
	public struct InitData
	{
		public int m_damage;
	}

	private const float CONST_COUNT_TIME	= 0.5f;		// 回し始めてから最初の桁を止めるまで
	private const float CONST_STOP_INTERVAL	= 0.1f;		// 次の桁を止めるまで

	/// <summary>
	/// 上の桁から順に並ぶ数字
	/// </summary>
	[SerializeField] private GBChainAttackNumDamage[] m_damageNums = new GBChainAttackNumDamage[0];

	private int[] m_nDigits = new int[0];

	public override void Init(object param)
	{
		InitData data = (InitData)param;
		// 表示桁に収まらない上の桁は捨てる
		m_nDigits = new int[m_damageNums.Length];
		int damage = Mathf.Max(0, data.m_damage);
		// Fills from the lowest slot upward: with three slots, 12345 gives 3, 4, 5 and 7 gives 0,
		// 0, 7; negative damage shows as zeros.
		for (int i = m_nDigits.Length - 1; i >= 0; --i)
		{
			m_nDigits[i] = damage % 10;
			damage /= 10;
		}
	}

	protected override void OnPlay()
	{
		for (int i = 0; i < m_damageNums.Length; ++i)
		{
			m_damageNums[i].isCountStart = true;
			m_damageNums[i].StartCoroutine(m_damageNums[i].InitCountUp(m_nDigits[i], i));
		}
		if (m_damageNums.Length > 0)
		{
			StartCoroutine(StopFirst());
		}
	}

	private IEnumerator StopFirst()
	{
		yield return new WaitForSeconds(CONST_COUNT_TIME);
		m_damageNums[0].isCountStop = true;
	}

	/// <summary>
	/// 桁が止まったら次の桁を止める
	/// </summary>
	public IEnumerator CountStop(int index)
	{
		yield return new WaitForSeconds(CONST_STOP_INTERVAL);
		// The last slot has no follower, so the chain of stops ends there.
		if (index + 1 < m_damageNums.Length)
		{
			m_damageNums[index + 1].isCountStop = true;
		}
	}
}
