/*
 * Shows a damage value on a label with digit grouping; for example, 12345 shows as 12,345 under a
 * comma-grouping culture.
 */
using UnityEngine;

public class AttackDamage : MonoBehaviour
{
	[SerializeField]
	private UILabel m_DamageLabel;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void UpdataDamage(int damage)
	{
		m_DamageLabel.text = string.Format("{0:#,##0}", damage);
	}
}
