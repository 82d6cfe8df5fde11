/*
 * Writes the turn label as current over total, so 3 and 10 give "3/10".
 */
using UnityEngine;

/// <summary>
/// 手番交代演出（今のターン/全ターン）
/// </summary>
public class GBChangeTurnEffect : EffectController
{
	public struct InitData
	{
		public int m_NowTurnCount;
		public int m_AllTurnCount;
	}

	[SerializeField] private UILabel m_lblTurn;

	public override void Init(object param)
	{
		InitData data = (InitData)param;
		m_lblTurn.text = data.m_NowTurnCount + "/" + data.m_AllTurnCount;
	}
}
