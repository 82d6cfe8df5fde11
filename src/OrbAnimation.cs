using UnityEngine;

/// <summary>
/// Shine of an orb (reward) icon: StartAnim plays its tweens from the start, StopAnim stops them
/// and puts them back to their first frame.
/// </summary>
public class OrbAnimation : MonoBehaviour
{
	[SerializeField] private UITweener[] m_tweens = null;		// 光る演出

	public void StartAnim()
	{
		for (int i = 0; i < m_tweens.Length; i++)
		{
			m_tweens[i].ResetToBeginning();
			m_tweens[i].PlayForward();
		}
	}

	public void StopAnim()
	{
		for (int i = 0; i < m_tweens.Length; i++)
		{
			m_tweens[i].ResetToBeginning();
			m_tweens[i].enabled = false;
		}
	}
}
