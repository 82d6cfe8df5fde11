/*
 * PartStop and PartReStart only toggle the active state of that one part; the rest of the mark is
 * untouched.
 */
using UnityEngine;

/// <summary>
/// 作戦タイム、自分のユニットを示すマーク
/// </summary>
public class GBChainTileMyUnitEffect : EffectController
{
	/// <summary>
	/// カットイン中に止める部分
	/// </summary>
	[SerializeField] private GameObject m_objPart;

	public void PartStop()
	{
		m_objPart.SetActive(false);
	}

	public void PartReStart()
	{
		m_objPart.SetActive(true);
	}
}
