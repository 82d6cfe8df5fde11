/*
 * Shows a guild-battle damage number from a damage message and unregisters itself from the effect
 * manager when destroyed.
 */
using UnityEngine;

public class GBAttackHitDamageEffect : EffectController
{
	[SerializeField]
	private UnityEngine.TextMesh m_textDamage;

	[SerializeField]
	private UnityEngine.TextMesh m_textDamageShadow;

	[SerializeField]
	private UnityEngine.GameObject m_objDamage;

	private GuildBattleManager.stMessageDamage m_damageMessage;

	public override void Init(object param)
	{
		m_damageMessage = (GuildBattleManager.stMessageDamage)param;
		int damage = m_damageMessage.damage;
		// For negative damage, both texts are hidden and left unchanged. Otherwise the shadow
		// copies the main text.
		if (damage < 0)
		{
			m_textDamage.gameObject.SetActive(false);
			m_textDamageShadow.gameObject.SetActive(false);
		}
		else
		{
			m_textDamage.text = damage.ToString();
			m_textDamageShadow.text = m_textDamage.text;
		}
	}

	public GuildBattleManager.stMessageDamage GetDamageMessage()
	{
		return m_damageMessage;
	}

	public UnityEngine.GameObject GetDamageObject()
	{
		return m_objDamage;
	}

	private void OnDestroy()
	{
		// Removes this effect from the manager's list for its target_thip_no.
		SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.DelDamageEffectList(m_damageMessage.target_thip_no, this);
	}
}
