/*
 * Base for effects spawned by an effect manager. Setup finds the Animator and can freeze it at
 * speed 0 until a tap starts it. The subclass calls the state check every frame to count playing
 * time. Finishing, whether by time, by skip or by a direct call, notifies the manager with Finish
 * and destroys the object. EffectStart must be called first, or no notification reaches the
 * manager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 演出（EffectManagerが生成するエフェクト）の基底クラス
/// アニメーションを再生し、時間が来たら（またはスキップで）終了を通知する
/// </summary>
public class BaseEffectController : MonoBehaviour
{
	/// <summary>通知の種類</summary>
	public enum eCallbackKind
	{
		Start,		// 再生開始
		Finish,		// 終了
	}

	/// <summary>アニメーションするオブジェクト</summary>
	[SerializeField]
	protected GameObject m_AnimatorObj;
	/// <summary>
	/// Searched on the animator object and its children, inactive ones included. It may stay null,
	/// and each use checks for that.
	/// </summary>
	protected Animator m_Animator;

	/// <summary>開始（OnClickStart）待ちか</summary>
	protected bool m_isAnimationWait = false;

	/// <summary>EffectManagerへの通知</summary>
	protected System.Action<EffectManager.eEffectCode, eCallbackKind> m_Callback;
	protected EffectManager.eEffectCode m_EffectCode;

	private float m_animationTime = 0.0f;
	private float m_elapsedTime = 0.0f;
	private bool m_isFinish = false;

	/// <summary>
	/// 生成直後にEffectManagerから呼ばれる
	/// </summary>
	public void EffectStart(System.Action<EffectManager.eEffectCode, eCallbackKind> callback, EffectManager.eEffectCode code)
	{
		m_Callback = callback;
		m_EffectCode = code;
	}

	/// <summary>
	/// 演出の準備
	/// </summary>
	/// <param name="isWait">OnClickStartまで再生を止めておくか</param>
	/// <param name="animationTime">演出の長さ（秒）</param>
	protected IEnumerator InitUIEfefct(bool isWait, float animationTime)
	{
		// When no animator object is assigned, the effect's own object is searched instead.
		if (m_AnimatorObj == null)
		{
			m_AnimatorObj = gameObject;
		}
		m_Animator = m_AnimatorObj.GetComponentInChildren<Animator>(true);
		m_animationTime = animationTime;
		m_elapsedTime = 0.0f;
		m_isFinish = false;
		m_isAnimationWait = isWait;
		if (m_Animator != null)
		{
			// Waiting effects are frozen at speed 0, so the first pose holds until OnClickStart.
			m_Animator.speed = isWait ? 0.0f : 1.0f;
		}
		yield return null;
	}

	/// <summary>
	/// 3D演出の準備。準備ができたらonReadyを呼ぶ
	/// </summary>
	protected IEnumerator Init3DEffect(bool isWait, float animationTime, System.Action onReady)
	{
		yield return StartCoroutine(InitUIEfefct(isWait, animationTime));
		if (onReady != null)
		{
			onReady();
		}
	}

	/// <summary>再生開始（タップ）</summary>
	protected void OnClickStart()
	{
		m_isAnimationWait = false;
		if (m_Animator != null)
		{
			m_Animator.speed = 1.0f;
		}
		if (m_Callback != null)
		{
			m_Callback(m_EffectCode, eCallbackKind.Start);
		}
	}

	/// <summary>
	/// 毎フレーム呼ぶ。演出の長さが過ぎたら終了する
	/// </summary>
	protected void CheckAnimationState()
	{
		// With animationTime at 0 or below, time never ends the effect; only a skip or a direct
		// OnFinish does. Example: with animationTime 2, the effect finishes on the first frame
		// where the summed frame times reach 2.
		if (m_isAnimationWait || m_isFinish || m_animationTime <= 0.0f)
		{
			return;
		}
		m_elapsedTime += Time.deltaTime;
		if (m_elapsedTime >= m_animationTime)
		{
			m_isFinish = true;
			OnFinish();
		}
	}

	/// <summary>スキップ</summary>
	public virtual void OnClickSkip()
	{
		// The flag stops a second skip, or a skip after the timed finish, from sending Finish
		// again.
		if (m_isFinish)
		{
			return;
		}
		m_isFinish = true;
		OnFinish();
	}

	/// <summary>終了</summary>
	public virtual void OnFinish()
	{
		m_isFinish = true;
		if (m_Callback != null)
		{
			m_Callback(m_EffectCode, eCallbackKind.Finish);
		}
		// Destroy is deferred to the end of the frame, so code that runs after the callback in the
		// same frame still works on this object.
		DestroyObj();
	}

	protected void DestroyObj()
	{
		Destroy(gameObject);
	}
}
