/*
 * Shows the string form of param on the label; param must be non-null.
 */
using System.Xml.Serialization;
using UnityEngine;

public class SGBStrongArcana : EffectController
{
	#region SerializeField

	[SerializeField] private UILabel	m_lblText	= null;

	#endregion

	private string m_text;

	// 初期化
	public override void Init(object param)
	{
		m_text = param.ToString();
		m_lblText.text = m_text;
	}

}
