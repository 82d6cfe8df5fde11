/*
 * A UISprite that finds the DecorationParts among its direct children on first use and caches
 * them. It then repositions them or looks them up on request.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 飾りパーツ（DecorationParts）付きのスプライト（ウィンドウ枠など）
/// 大きさを変えたらRebuildingでパーツを置き直す
/// </summary>
public class DecorationUI : UISprite
{
	private List<DecorationParts> m_parts = null;

	private List<DecorationParts> GetPartsList()
	{
		// The cache is built once, so parts added as children after the first call are not in it.
		if (m_parts == null)
		{
			m_parts = new List<DecorationParts>();
			foreach (Transform child in transform)
			{
				DecorationParts parts = child.GetComponent<DecorationParts>();
				if (parts != null)
				{
					m_parts.Add(parts);
				}
			}
		}
		return m_parts;
	}

	public DecorationParts GetParts(int index)
	{
		// An index outside the cached list throws, as List indexing does.
		return GetPartsList()[index];
	}

	/// <summary>名前でパーツを探す（無ければnull）</summary>
	public DecorationParts GetParts(string name)
	{
		foreach (DecorationParts parts in GetPartsList())
		{
			// Returns the first part whose GameObject name matches.
			if (parts.name == name)
			{
				return parts;
			}
		}
		return null;
	}

	/// <summary>今の大きさに合わせてパーツを置き直す</summary>
	public void Rebuilding()
	{
		foreach (DecorationParts parts in GetPartsList())
		{
			parts.Rebuilding();
		}
	}
}
