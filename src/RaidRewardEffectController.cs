/*
 * Runs the raid reward animation. PostStartProc stops the BGM, hides the header's max effect and
 * waits for the base UI setup. It then initialises the reward data from the Animator's object,
 * starts the sound watcher and begins playback. Update polls the base animation state each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaidRewardEffectController : BaseEffectController
{
    private RaidRewardEffectData m_RewardData;

    private void Start()
    {
        StartCoroutine(PostStartProc());
    }

    private IEnumerator PostStartProc()
    {
        OokamiSoundManager.StopBGM(0);
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().IsVisibleMaxEffect(false);
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();

        yield return StartCoroutine(InitUIEfefct(true,2.04f));

		m_RewardData = m_Animator.GetComponent<RaidRewardEffectData>();
		m_RewardData.Init();

        StartCoroutine(PlaySeTime());
        yield return null;

        OnClickStart();
	}

    private void Update()
    {
        CheckAnimationState();
    }

    private IEnumerator PlaySeTime()
    {
		// Holds the sound until the normalized time is no longer negative.
		while (m_Animator != null && m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0f)
            yield return null;

		if (m_RewardData != null)
			m_RewardData.PlaySe();
    }
    
	/// <summary>
	/// 終了
	/// </summary>
	public override void OnFinish()
	{
		// Relies on PostStartProc having fetched m_RewardData.
		m_RewardData.StopSe();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().IsVisibleMaxEffect(true);
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		m_Callback( EffectManager.eEffectCode.RaidReward, eCallbackKind.Finish );
        DestroyObj();
	}
}
