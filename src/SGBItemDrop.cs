/*
 * Flies up to one reward icon per slot into the treasure box. Init fills the icon slots from the
 * data list and prepares each animation root. OnPlay then starts each root after one second, with
 * staggered delays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SGBItemDrop : EffectController
{
	#region const

	private const float MOVE_TIME = 0.5f;

	#endregion

	#region SerializeField

	[SerializeField] private List<LoadIcon> m_loadIcons = null;
	[SerializeField] private List<SGBItemDropAnimation> m_rootObjects = null;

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
	private List<float> m_fDistance;
	private List<Vector3> m_vStartWorldPosList;
	private Vector3 m_vTargetWorldPos;
	private Action m_callback;
	private float[] m_delayArray = new float[]{0.3f, 0.4f, 0.55f, 0.7f, 0.8f};
	#endregion

	// 初期化
	public override void Init(object param)
	{
		m_vTargetWorldPos = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetSingleBattleTreasureBoxObject().transform.GetWorldPos();

		Hashtable data = param as Hashtable;
		// param must be a Hashtable with an Action under "callback" and a List<InitData> under
		// "list".
		m_callback = data["callback"] as Action;

		List<InitData> datalist = data["list"] as List<InitData>;

		for(int i = 0; i < m_loadIcons.Count; i++)
		{
			if((datalist.Count > i))
			{
				m_loadIcons[i].SetIconSprite(datalist[i].rewardCd ,datalist[i].rewardId, datalist[i].slotCd);

				// Only the first root gets effectPlayCallback, so the box effect and the caller's
				// callback run once per drop, not once per icon.
				if(i == 0)
				{
					m_rootObjects[i].Init(m_vTargetWorldPos, effectPlayCallback);
				}
				else
				{
					m_rootObjects[i].Init(m_vTargetWorldPos, null);
				}
			}
			else
			{
				// Slots beyond the end of the list are hidden.
				m_rootObjects[i].gameObject.SetActive(false);
			}
		}
	}

	// 再生
	protected override void OnPlay()
	{

		for(int i = 0; i < m_rootObjects.Count ; i++)
		{
			// These coroutines run on the scene manager rather than on this component.
			SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(WaitPlay(1.0f,i));
		}

		// Each root finishes at most 1.0 + 0.8 + 0.5 = 2.3 seconds in, within the 3.5 passed here.
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SingleBattleWaitGame(3.5f);
	}

	private IEnumerator WaitPlay(float time ,int index)
	{
		m_rootObjects[index].transform.SetPos(Vector3.zero);

		yield return new WaitForSeconds(time);
		// Delays grow from 0.3 to 0.8 seconds so the icons leave one after another, and index must
		// stay below five.
		m_rootObjects[index].PlayAnimation(m_delayArray[index]);
	}

	private void effectPlayCallback()
	{
		SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.PlayTreasureBoxEffect();

		if(m_callback != null)
		{
			m_callback();
		}
	}
}
