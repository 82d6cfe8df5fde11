/*
 * Flies from where the pool placed it to the target map chip over 0.3 seconds. On arrival it plays
 * the impact sound, sends the damage message to GuildBattleManager and stops, so the damage is
 * reported when the trail arrives.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 攻撃の軌跡：攻撃したマスから攻撃されたマスへ飛び、着いたらダメージを通知する
/// </summary>
public class GBTrailEffect : EffectController
{
	public struct InitData
	{
		public InitData(eSeId seId, GuildBattleManager.stMessageDamage damage)
		{
			this.seId = seId;
			this.damage = damage;
		}

		public eSeId								seId;		// 着弾の音
		public GuildBattleManager.stMessageDamage	damage;
	}

	private const float MOVE_TIME = 0.3f;

	private eSeId								m_eSeId;
	private GuildBattleManager.stMessageDamage	m_Damage;
	private Vector3								m_vStartWorldPos;
	private Vector3								m_vTargetWorldPos;

	public override void Init(object param)
	{
		InitData data = (InitData)param;
		m_eSeId = data.seId;
		m_Damage = data.damage;
		// 開始位置はプールが置いた位置
		m_vStartWorldPos = transform.GetWorldPos();
		GuildBattleMapChip chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(m_Damage.target_thip_no);
		// With no chip for that number, the target equals the start, so the trail stays put but
		// still delivers the damage.
		m_vTargetWorldPos = (chip != null) ? chip.transform.GetWorldPos() : m_vStartWorldPos;
	}

	protected override void OnPlay()
	{
		transform.SetWorldPos(m_vStartWorldPos);

		Hashtable hash = new Hashtable();
		hash["from"] = 0.0f;
		hash["to"] = 1.0f;
		hash["time"] = MOVE_TIME;
		hash["onupdate"] = "OnAnimUpdate";
		hash["oncomplete"] = "OnComplete";
		hash["easetype"] = iTween.EaseType.linear;
		iTween.ValueTo(gameObject, hash);
	}

	private void OnAnimUpdate(float rate)
	{
		transform.SetWorldPos(Vector3.Lerp(m_vStartWorldPos, m_vTargetWorldPos, rate));
	}

	private void OnComplete()
	{
		// eSeId.None skips only the sound; the damage message is still sent.
		if (m_eSeId != eSeId.None)
		{
			OokamiSoundManager.PlaySeOneShot(m_eSeId, 0f);
		}
		SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.Damage, m_Damage);
		Stop(false);
	}
}
