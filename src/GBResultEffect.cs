/*
 * Activates only the result object whose index equals the result code, so Draw (2) turns element 2
 * on and elements 0 and 1 off.
 */
using UnityEngine;

/// <summary>
/// 合戦終了演出（勝ち/負け/引き分け）
/// </summary>
public class GBResultEffect : EffectController
{
	public enum eResultCd
	{
		WIN		= 0,
		Lose	= 1,
		Draw	= 2,
	}

	/// <summary>
	/// eResultCd 順の表示オブジェクト
	/// </summary>
	[SerializeField] private GameObject[] m_objResults = new GameObject[0];

	private eResultCd m_eResultCd;

	public override void Init(object param)
	{
		// 部分破壊からは int で届くので、どちらも数値として読む
		m_eResultCd = (eResultCd)(int)param;
		for (int i = 0; i < m_objResults.Length; ++i)
		{
			m_objResults[i].SetActive(i == (int)m_eResultCd);
		}
	}
}
