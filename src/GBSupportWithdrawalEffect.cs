/*
 * Shows one of two objects, manual or auto, to match the withdrawal type given to Init; with only
 * two enum values, exactly one is active.
 */
using UnityEngine;

/// <summary>
/// サポートユニット退場演出
/// </summary>
public class GBSupportWithdrawalEffect : EffectController
{
	public enum eWithdrawalType
	{
		manual,		// 自分で退場
		auto,		// 自動で退場
	}

	public struct InitData
	{
		public eWithdrawalType WithdrawalType;
	}

	[SerializeField] private GameObject m_objManual;
	[SerializeField] private GameObject m_objAuto;

	public override void Init(object param)
	{
		InitData data = (InitData)param;
		m_objManual.SetActive(data.WithdrawalType == eWithdrawalType.manual);
		m_objAuto.SetActive(data.WithdrawalType == eWithdrawalType.auto);
	}
}
