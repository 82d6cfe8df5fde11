/*
 * Switches on the first stars, as many as the rarity, and switches off the rest.
 */
using UnityEngine;

/// <summary>
/// レアリティの星表示。レアリティの数だけ先頭から星を表示する
/// </summary>
public class RarityIcons : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_stars;

	public void InitRarity(int rarity)
	{
		for (int i = 0; i < m_stars.Length; i++)
		{
			// With five stars and rarity 3, stars 0 to 2 show; rarity 0 or less hides all, and a
			// rarity above the array length shows all.
			m_stars[i].SetActive(i < rarity);
		}
	}
}
