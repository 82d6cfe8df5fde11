/*
 * Drives the quest defeat sequence. StartLoseEffect stops music, plays the retire sound, disables
 * the 2D cameras, repositions the stage and 3D cameras and switches units into their lose task.
 * StartFadeIn then sets flags that Update turns into a spawned effect under m_EffectParent, using
 * the raid variant only for a raid boss battle that has not timed out. Outside raids, EndEffect
 * calls QuestMain.EndLoseEffect two seconds after the spawn; in raids, that call comes from the
 * total damage result. CloseEffect destroys the instance picked by the same condition.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestLose : MonoBehaviour
{
	public void StartLoseEffect()
	{
		OokamiSoundManager.StopBGM(0.5f);
		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Retire, 0f, 0f);
		this.m_EffectParent.gameObject.SetActive(true);
		SingletonMonoBehaviour<UnitManager>.Instance.DisableSpectrums();
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Disable2DCamera();
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Disable2D3DCamera();
		SingletonMonoBehaviour<QuestMain>.Instance.ParentStage.localPosition = new Vector3(0.3f, 0f, 49f);
		// Resetting the spawn guards lets StartFadeIn spawn a fresh effect each time the sequence
		// starts.
		this.m_EffectARaidFlag = false;
		this.m_IsEffectARaid = false;
		this.m_EffectAFlag = false;
		this.m_IsEffectA = false;
		SingletonMonoBehaviour<UnitManager>.Instance.ChangeTaskLoseEffect();
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.transform.localPosition = new Vector3(0f, -15f, -3.5f);
		SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.transform.localPosition = new Vector3(0f, -15f, -3.5f);
		Stage component = SingletonMonoBehaviour<QuestMain>.Instance.ParentStage.GetComponent<Stage>();
		component.ChangeRotateFlag(false);
		SingletonMonoBehaviour<QuestMain>.Instance.m_SkillDialogManager.Stop(true);
		if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
		{
			// In a raid, the damage tally ends the sequence: EndLoseEffect is passed as its
			// completion callback, which is why EndEffect returns at once there.
			SingletonMonoBehaviour<QuestMain>.Instance.m_QuestResultTotalDamage.StartResultTotalDamage(SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.attack_damage, new Action(SingletonMonoBehaviour<QuestMain>.Instance.EndLoseEffect), 0.5f);
		}
	}

	public void StartFadeIn()
	{
		this.m_EffectARaidFlag = true;
		this.m_EffectAFlag = true;
	}

	private void Update()
	{
		if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle && !SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUp)
		{
			if (this.m_EffectARaidFlag)
			{
				// The guard limits the spawn to one instance while the flag stays set across
				// frames.
				if (!this.m_IsEffectARaid)
				{
					this.m_IsEffectARaid = true;
					this.m_EffectARaidInstance = (GameObject)UnityEngine.Object.Instantiate(this.m_EffectARaid);
					this.m_EffectARaidInstance.transform.parent = this.m_EffectParent;
					this.m_EffectARaidInstance.transform.position = new Vector3(0f, 0f, 0f);
					// The local position is set last, so it decides where the instance sits under
					// the parent.
					this.m_EffectARaidInstance.transform.localPosition = new Vector3(0f, 0f, 0f);
					this.m_EffectARaidInstance.transform.localScale = Vector3.one;
					base.StartCoroutine(this.EndEffect());
				}
				this.m_CntEffectARaid += TimeManager.deltaTime;
			}
		}
		else if (this.m_EffectAFlag)
		{
			// This branch also runs in a raid that has timed out; there, EndEffect exits early and
			// the damage-result callback still ends the sequence.
			if (!this.m_IsEffectA)
			{
				this.m_IsEffectA = true;
				this.m_EffectAInstance = (GameObject)UnityEngine.Object.Instantiate(this.m_EffectA);
				this.m_EffectAInstance.transform.parent = this.m_EffectParent;
				this.m_EffectAInstance.transform.position = new Vector3(0f, 0f, 0f);
				this.m_EffectAInstance.transform.localPosition = new Vector3(0f, 200f, 0f);
				this.m_EffectAInstance.transform.localScale = Vector3.one;
				base.StartCoroutine(this.EndEffect());
			}
			this.m_CntEffectA += TimeManager.deltaTime;
		}
	}

	private void StartZoom()
	{
	}

	private IEnumerator EndEffect()
	{
		if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
		{
			yield break;
		}
		// Gives the normal effect two seconds to play before QuestMain ends the lose sequence.
		yield return new WaitForSeconds(2f);
		SingletonMonoBehaviour<QuestMain>.Instance.EndLoseEffect();
		yield break;
	}

	public void CloseEffect()
	{
		// Destroys only the instance that Update spawned for this battle.
		if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle && !SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUp)
		{
			UnityEngine.Object.Destroy(this.m_EffectARaidInstance);
		}
		else
		{
			UnityEngine.Object.Destroy(this.m_EffectAInstance);
		}
	}

	[SerializeField]
	private GameObject m_Background;

	[SerializeField]
	private GameObject m_EffectA;

	[SerializeField]
	private GameObject m_EffectARaid;

	private GameObject m_EffectAInstance;

	private GameObject m_EffectARaidInstance;

	[SerializeField]
	private Transform m_EffectParent;

	private bool m_EffectAFlag;

	private bool m_IsEffectA;

	private bool m_EffectARaidFlag;

	private bool m_IsEffectARaid;

	private float m_CntEffectA;

	private float m_CntEffectARaid;
}
