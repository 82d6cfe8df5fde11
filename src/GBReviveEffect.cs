/*
 * Init hands the revived unit's id to the icon loader, with the same fixed arguments that
 * GBOugiEffect uses.
 */
using UnityEngine;

/// <summary>
/// 味方復帰カットイン
/// </summary>
public class GBReviveEffect : EffectController
{
	public struct InitData
	{
		public int m_nMyUnitId;
	}

	[SerializeField] private LoadIcon m_LoadIcon;

	public override void Init(object param)
	{
		InitData data = (InitData)param;
		m_LoadIcon.SetIconSprite(1, data.m_nMyUnitId, 0);
	}
}
