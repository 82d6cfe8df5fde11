/*
 * Flies a single reward icon from where this object stands into the treasure box. Init sets the
 * icon and records both world positions and their distance. OnPlay starts a 0.3-second iTween
 * value after a 1-second delay. OnAnimUpdate places the object at each step, and OnComplete stops
 * the effect.
 */
using System;
using System.Collections;
using UnityEngine;

public class SGBItemDropSolo : EffectController
{
	#region const
	
	private const float MOVE_TIME = 0.3f;
	
	#endregion
	
	#region SerializeField
	
	[SerializeField] private LoadIcon m_loadIcon = null;
	
	#endregion
	
	#region Struct
	
	public struct InitData
	{
		public int rewardCd;
		public int rewardId;
		public int slotCd;
	}
	
	#endregion
	
	#region field
	
	private float m_fR;
	private float m_fDistance;
	private Vector3 m_vStartWorldPos;
	private Vector3 m_vTargetWorldPos;
	
	#endregion
	
	// 初期化
	public override void Init(object param)
	{
		InitData initData = (InitData) param;
		m_loadIcon.SetIconSprite(initData.rewardCd, initData.rewardId, initData.slotCd);

		m_vStartWorldPos = transform.GetWorldPos();
		m_vTargetWorldPos = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetSingleBattleTreasureBoxObject().transform.GetWorldPos();
		
		m_fDistance = Vector3.Distance(m_vStartWorldPos, m_vTargetWorldPos);
	}
	
	// 再生
	protected override void OnPlay()
	{
		Hashtable _hastable = new Hashtable();
		_hastable["from"] = 0.0f;
		_hastable["to"] = 1.0f;
		_hastable["time"] = MOVE_TIME;
		_hastable["onupdate"] = "OnAnimUpdate";
		_hastable["oncomplete"] = "OnComplete";
		_hastable.Add ("delay", 1.0f);
		_hastable["easetype"] = iTween.EaseType.linear;
		iTween.ValueTo(gameObject, _hastable);
		
		m_fR = UnityEngine.Random.Range(20, 50) / 100f; // 半径
		// This overrides the random value, so the arc height is 0.2.
		m_fR = 0.2f;
		// 0.3 + 1.0 = 1.3 seconds, the tween's delay plus its run time.
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SingleBattleWaitGame(MOVE_TIME + 1.0f);
	}
	
	private void OnAnimUpdate(float rate)
	{
		float distance = m_fDistance * rate;
		Vector3 vector = (m_vTargetWorldPos-m_vStartWorldPos).normalized;
		vector.x = vector.x * distance + m_vStartWorldPos.x;
		// Here the bow is on y: at rate 0.5 the icon sits 0.2 above the straight line, and at rate
		// 1 it lands exactly on the target.
		vector.y = vector.y * distance + Mathf.Sin(rate * UtilMath.PI) * m_fR + m_vStartWorldPos.y;
		vector.z = -1f;
		
		transform.SetWorldPos(vector);
	}
	
	// 完了
	private void OnComplete()
	{
		Stop(false);
	}
}
