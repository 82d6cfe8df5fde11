/*
 * Moves the effect in a straight line from a start to a target world position over 0.5 seconds,
 * then stops itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ギルドマナ使用：始点から終点へ飛ぶ
/// </summary>
public class GBGuildManaGetStart : EffectController
{
	public struct InitData
	{
		public InitData(Vector3 startWorldPos, Vector3 targetWorldPos)
		{
			this.startWorldPos = startWorldPos;
			this.targetWorldPos = targetWorldPos;
		}

		public Vector3 startWorldPos;
		public Vector3 targetWorldPos;
	}

	private const float MOVE_TIME = 0.5f;

	private Vector3 m_vStartWorldPos;
	private Vector3 m_vTargetWorldPos;

	public override void Init(object param)
	{
		InitData data = (InitData)param;
		m_vStartWorldPos = data.startWorldPos;
		m_vTargetWorldPos = data.targetWorldPos;
	}

	protected override void OnPlay()
	{
		// Placed at the start before the tween begins, so the motion starts there.
		transform.SetWorldPos(m_vStartWorldPos);

		Hashtable hash = new Hashtable();
		hash["from"] = 0.0f;
		hash["to"] = 1.0f;
		hash["time"] = MOVE_TIME;
		// iTween calls these handlers by name, so renaming OnAnimUpdate or OnComplete breaks the
		// move; the value runs linearly from 0 to 1 and is used as the lerp rate.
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
		Stop(false);
	}
}
