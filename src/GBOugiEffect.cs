/*
 * Init passes the leader unit id to the icon loader and shows the arcana's name; the data is read
 * only in Init.
 */
using UnityEngine;

/// <summary>
/// 奥義カットイン（使ったユニットと秘術名）
/// </summary>
public class GBOugiEffect : EffectController
{
	public struct InitData
	{
		public InitData(int leader_unit_id, MasterArcana.Data arcana_data)
		{
			m_nLeaderUnitId = leader_unit_id;
			m_ArcanaData = arcana_data;
		}

		public int					m_nLeaderUnitId;
		public MasterArcana.Data	m_ArcanaData;
	}

	[SerializeField] private LoadIcon	m_LoadIcon;
	[SerializeField] private UILabel	m_lblArcanaName;

	public override void Init(object param)
	{
		InitData data = (InitData)param;
		m_LoadIcon.SetIconSprite(1, data.m_nLeaderUnitId, 0);
		m_lblArcanaName.text = data.m_ArcanaData.arcana_name;
	}
}
