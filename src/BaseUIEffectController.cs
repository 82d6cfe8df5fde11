/*
 * Plays every particle system under the object, and the first audio source if asked. It then polls
 * each frame until no system is playing, invokes the callback and destroys itself.
 */
using UnityEngine;

/// <summary>
/// UIエフェクト（パーティクル）の基底クラス
/// 再生が終わったら通知して自身を破棄する
/// </summary>
public class BaseUIEffectController : MonoBehaviour
{
	private System.Action m_callBack = null;
	private ParticleSystem[] m_particles = new ParticleSystem[0];
	private bool m_isPlaying = false;

	/// <summary>
	/// 再生開始（EffectManagerから呼ばれる）
	/// </summary>
	public void EffectStart(GameObject addBase, Vector3 pos, System.Action callBack, bool isPlaySound)
	{
		m_callBack = callBack;
		transform.localPosition = pos;
		m_particles = GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < m_particles.Length; ++i)
		{
			m_particles[i].Play();
		}
		if (isPlaySound)
		{
			AudioSource source = GetComponentInChildren<AudioSource>(true);
			if (source != null)
			{
				source.Play();
			}
		}
		m_isPlaying = true;
	}

	void Update()
	{
		if (!m_isPlaying)
		{
			return;
		}
		// A single system still playing keeps the effect alive, and destroyed systems are skipped.
		for (int i = 0; i < m_particles.Length; ++i)
		{
			if (m_particles[i] != null && m_particles[i].isPlaying)
			{
				return;
			}
		}
		// すべて再生し終わった
		m_isPlaying = false;
		if (m_callBack != null)
		{
			m_callBack();
		}
		EffectEnd();
	}

	/// <summary>再生を止めて破棄する</summary>
	public void EffectEnd()
	{
		// Clearing the flag stops Update from firing the callback again. Calling EffectEnd
		// directly ends the effect without the callback.
		m_isPlaying = false;
		for (int i = 0; i < m_particles.Length; ++i)
		{
			if (m_particles[i] != null)
			{
				m_particles[i].Stop();
			}
		}
		Destroy(gameObject);
	}
}
