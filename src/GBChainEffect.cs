/*
 * Shows the chain count and, when the list has a rate for that count, the damage multiplier.
 */
using UnityEngine;

/// <summary>
/// 連携成功カウント表記
/// </summary>
public class GBChainEffect : EffectController
{
	public struct InitData
	{
		public int		chain_count;
		public float[]	damage_list;	// 連携数毎のダメージ倍率
	}

	[SerializeField] private UILabel m_lblChainCount;
	[SerializeField] private UILabel m_lblDamageRate;

	public override void Init(object param)
	{
		InitData data = (InitData)param;
		m_lblChainCount.text = data.chain_count.ToString();
		// 2連携目から倍率がかかる
		int idx = data.chain_count - 2;
		// Chain 2 reads damage_list[0] and chain 3 reads [1]; chain 1, a null list or a count past
		// the list hides the rate label.
		bool is_rate = data.damage_list != null && 0 <= idx && idx < data.damage_list.Length;
		m_lblDamageRate.gameObject.SetActive(is_rate);
		if (is_rate)
		{
			m_lblDamageRate.text = "x" + data.damage_list[idx];
		}
	}
}
