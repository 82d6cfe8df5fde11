/*
 * Plays the revival sound, then shows a given object after 0.2 seconds.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SGBLightPillarEffect : EffectController
{
	GameObject target;

	// 初期化
	public override void Init(object param)
	{
		// Anything that is not a GameObject yields null, and waitVisible then does nothing.
		target = param as GameObject;
	}

	// 再生
	protected override void OnPlay()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_jing_006_continue_revival, 0f, 0f);
		// Runs on the scene manager rather than on this component.
		SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(waitVisible(0.2f));
	}
	


	// 停止時
	protected override void OnStop()
	{
	}



	private IEnumerator waitVisible(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		// Also false if the target was destroyed during the wait.
		if(target != null)
		{
			target.SetActive(true);
		}
	}



}
