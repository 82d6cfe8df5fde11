/*
 * Puts the victory condition text, taken from param's ToString, on the UILabel; param must be
 * non-null.
 */
using System.Xml.Serialization;
using UnityEngine;

public class SGBVictoryConditionEffect : EffectController
{
	#region SerializeField
	
	[SerializeField] private UILabel	m_lblVictoryConditions	= null;
	string m_condition;

	[SerializeField] private TextMesh[] m_textVictoryConditions = new TextMesh[0];

	#endregion

	// 初期化
	public override void Init(object param)
	{
		m_condition = param.ToString();
		m_lblVictoryConditions.text = m_condition;
	}
}
