/*
 * Restores the animator to m_mainAnimDefaultSpeed when FindEnemyAnimEnd runs.
 */
using UnityEngine;

public class GBAttackSupportAnimEffect : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.Animator mainAnim;

	public float m_mainAnimDefaultSpeed;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void FindEnemyAnimEnd()
	{
		mainAnim.speed = m_mainAnimDefaultSpeed;
	}
}
