/*
 * Moves this object from a start world position to a target world position. Init stores both
 * endpoints and their distance, and OnPlay snaps the object to the start and starts an iTween
 * value from 0 to 1. iTween then calls OnAnimUpdate by name with each value, and OnComplete at the
 * end, which stops the effect.
 */
using System;
using UnityEngine;
using System.Collections;

public class GBYellEffectPower : EffectController
{
	#region field
	
	#region public
	public struct InitData
	{
		public InitData(Vector3 startWorldPos, Vector3 targetWorldPos)
		{
			this.startWorldPos = startWorldPos;
			this.targetWorldPos = targetWorldPos;
		}

		public Vector3 startWorldPos { get; private set; }
		public Vector3 targetWorldPos { get; private set; }
	}
	#endregion

	#region private
	private float m_fR;
	private float m_fDistance;
	private Vector3 m_vStartWorldPos;
	private Vector3 m_vTargetWorldPos;
	#endregion
	#endregion

	// 初期化
	public override void Init(object param)
	{
		InitData initData = (InitData) param;

		m_vStartWorldPos = initData.startWorldPos;
		m_vTargetWorldPos = initData.targetWorldPos;

		m_fDistance = Vector3.Distance(m_vStartWorldPos, m_vTargetWorldPos);
	}

	// 再生
	protected override void OnPlay()
	{
		transform.SetWorldPos(m_vStartWorldPos);

		Hashtable _hastable = new Hashtable();
		_hastable["from"] = 0.0f;
		_hastable["to"] = 1.0f;
		// Integer Random.Range excludes the maximum, so this is 10 to 19 divided by 15, roughly
		// 0.67 to 1.27 seconds.
		_hastable["time"] = UnityEngine.Random.Range(10, 20) / 15f;
		_hastable["onupdate"] = "OnAnimUpdate";
		_hastable["oncomplete"] = "OnComplete";
		_hastable["easetype"] = iTween.EaseType.linear;
		iTween.ValueTo(gameObject, _hastable);

		// Gives 0.20 to 0.49, the size of the sideways bulge read by OnAnimUpdate.
		m_fR = UnityEngine.Random.Range(20, 50) / 100f; // 半径
	}

	private void OnAnimUpdate(float rate)
	{
		float distance = m_fDistance * rate;
		Vector3 vector = (m_vTargetWorldPos-m_vStartWorldPos).normalized;
		// The sine term is zero at both ends and peaks at rate 0.5, so the path bows along x by
		// m_fR mid-flight while still landing on the target's x.
		vector.x = vector.x * distance + Mathf.Sin(rate*UtilMath.PI)*m_fR + m_vStartWorldPos.x;
		vector.y = vector.y * distance + m_vStartWorldPos.y;
		// z is pinned to -1 instead of following the endpoints.
		vector.z = -1f;
		
		transform.SetWorldPos(vector);
	}

	// 完了
	private void OnComplete()
	{
		Stop(false);
	}
}
