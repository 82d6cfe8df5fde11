/*
 * Writes the heal amount, passed as a boxed int, into every text mesh, so 25 shows "25" on each.
 */
using System.Xml.Serialization;
using UnityEngine;

public class SGBGpHealEffect : EffectController
{
	#region SerializeField
	
	[SerializeField] private TextMesh[] m_textMeshes = new TextMesh[0];

	#endregion

	// 初期化
	public override void Init(object param)
	{
		int value = (int)param;

		for(int i= 0;i<m_textMeshes.Length;i++)
		{
			m_textMeshes[i].text = value.ToString();
		}
	}
}
