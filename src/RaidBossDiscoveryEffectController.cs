/*
 * Plays the raid boss discovery animation. Start launches PostStartProc, which hides the header's
 * max effect, waits for the base UI setup and initialises the boss data found on the Animator's
 * object. It then starts the sound timing, begins playback and spawns the frame effect under the
 * scene's effect root. Two timed coroutines then show the frame and later enable tapping and
 * skipping. OnFinish restores the header, reports completion and destroys the frame and this
 * effect.
 */
using UnityEngine;
using System.Collections;

public class RaidBossDiscoveryEffectController : BaseEffectController
{
	[SerializeField]
	private GameObject m_FramePrefab;       // 画枠エフェクトのプレハブ
	private bool m_isSkip;                  // エフェクトのスキップ可能状態
	private GameObject m_RaidFrame;         // レイド用画枠エフェクト
	private DiscoveryBossData m_DiscoveryBossData;

    private void Start()
    {
        StartCoroutine(PostStartProc());
    }

    private IEnumerator PostStartProc()
    {
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().IsVisibleMaxEffect(false);
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView ();

		yield return StartCoroutine(InitUIEfefct(true, 0f));

		m_DiscoveryBossData = m_Animator.GetComponent<DiscoveryBossData>();
		m_DiscoveryBossData.Init();

        StartCoroutine(PlaySeTime());
        // Waits one frame between starting the sound watcher and calling OnClickStart.
        yield return null;

        OnClickStart();

		m_RaidFrame = Instantiate(m_FramePrefab) as GameObject;
		m_RaidFrame.transform.parent = SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase().transform;
		m_RaidFrame.transform.localScale = new Vector3(1f,1f,1f);

		StartCoroutine(FrameFindTime());
		StartCoroutine(TapFindTime());
    }

    private IEnumerator PlaySeTime()
    {
		// Holds the first sound until the base-layer normalized time is no longer negative.
		while (m_Animator != null && m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0f)
            yield return null;

		if (m_DiscoveryBossData != null)
			m_DiscoveryBossData.PlaySe();
    }

	private IEnumerator FrameFindTime()
	{
		yield return new WaitForSeconds(1.5f);

		// normalizedTime times the clip length gives elapsed seconds, so this waits until 1.61
		// seconds into the state; for a 4-second clip the threshold is about 0.40.
		while (m_Animator != null && (1.61f / m_Animator.GetCurrentAnimatorStateInfo(0).length) > m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime)
			yield return null;

		if (m_RaidFrame != null)
			m_RaidFrame.SetActive(true);
		
		if(m_DiscoveryBossData != null)
			m_DiscoveryBossData.PlaySeSecond();
	}

	private IEnumerator TapFindTime()
	{
		yield return new WaitForSeconds(2.5f);

		// Same check at the 3-second mark, after at least 2.5 seconds of real time.
		while (m_Animator != null && (3f / m_Animator.GetCurrentAnimatorStateInfo(0).length) > m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime)
			yield return null;

		if (m_RaidFrame != null)
		{
			QuestRaidDiscoveryFrameEffect raid_frame = m_RaidFrame.GetComponent<QuestRaidDiscoveryFrameEffect>();
			raid_frame.SetTapActive(true);
		}

		// From here on, OnClickSkip is honoured.
		m_isSkip = true;
	}

	/// <summary>
	/// スキップボタン押下時
	/// </summary>
	public override void OnClickSkip()
	{
		// まだスキップ状態でなければ処理しない
		if( m_isSkip ==false )
		{
			return;
		}

		// SE 
		OokamiSoundManager.PlaySeOk( 0 );

		base.OnClickSkip();
	}

	public override void OnFinish()
	{
		m_DiscoveryBossData.StopSe();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().IsVisibleMaxEffect(true);
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		m_Callback(EffectManager.eEffectCode.DiscoveryRaidBoss, eCallbackKind.Finish);
		Destroy(m_RaidFrame);
		DestroyObj();
	}
}
