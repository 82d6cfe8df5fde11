/*
 * Cycles damage-number sprites every stopCount seconds until isCountStop is set. It then shows the
 * sprite at index damageNum, enables the exit animator and starts the parent's CountStop for
 * index.
 */
using System.Collections;
using UnityEngine;

public class GBChainAttackNumDamage : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.SpriteRenderer m_damageSpr;

	[SerializeField]
	private UnityEngine.Sprite[] m_damageSprList = new UnityEngine.Sprite[0];

	[SerializeField]
	private GBChainCutInEffect m_parentObj;

	[HideInInspector]
	public bool isCountStart;

	[HideInInspector]
	public bool isCountStop;

	[SerializeField]
	private UnityEngine.Animator m_exitAnim;

	private float stopCount = 0.01f;

	/// <summary>
	/// Clears the flags on every enable, and the exit animator stays off until counting stops.
	/// </summary>
	private void OnEnable()
	{
		isCountStart = false;
		isCountStop = false;
		m_exitAnim.enabled = false;
	}

	private void Update()
	{
	}

	public IEnumerator InitCountUp(int damageNum, int index)
	{
		int no = 0;
		while (true)
		{
			m_damageSpr.sprite = m_damageSprList[no];
			no++;
			if (no >= m_damageSprList.Length)
			{
				no = 0;
			}
			yield return new UnityEngine.WaitForSeconds(stopCount);
			if (isCountStop)
			{
				// If the object is inactive, the loop ends without the final sprite or notifying
				// the parent.
				if (base.gameObject.activeSelf)
				{
					m_damageSpr.sprite = m_damageSprList[damageNum];
					m_exitAnim.enabled = true;
					StartCoroutine(m_parentObj.CountStop(index));
				}
				break;
			}
		}
	}
}
