/*
 * Activates the object and shrinks it from three times its size to normal over a fixed time in a
 * coroutine, then calls the callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 大きく表示してから元の大きさまで縮める演出（クリアスタンプ）
/// </summary>
public class ScallDownAnimation : MonoBehaviour
{
	private const float CONST_START_SCALE	= 3.0f;
	private const float CONST_TIME			= 0.3f;

	/// <summary>
	/// 再生して、縮み終わったら callback を呼ぶ
	/// </summary>
	public void PlayAnim(Action callback)
	{
		gameObject.SetActive(true);
		// The coroutine runs on this object, so deactivating it before the end stops the animation
		// and the callback is not called.
		StartCoroutine(ScaleDown(callback));
	}

	private IEnumerator ScaleDown(Action callback)
	{
		// Scale follows the elapsed share of the time; for example at 0.15 seconds the scale is
		// Lerp(3, 1, 0.5) = 2.
		float time = 0.0f;
		while (time < CONST_TIME)
		{
			transform.localScale = Vector3.one * Mathf.Lerp(CONST_START_SCALE, 1.0f, time / CONST_TIME);
			// Yielding before adding the frame time makes the first frame show the full starting
			// scale.
			yield return null;
			time += TimeManager.deltaTime;
		}
		// The last loop frame leaves the scale slightly above one, so it is set to exactly one
		// here.
		transform.localScale = Vector3.one;
		// The callback may be null.
		if (callback != null)
		{
			callback();
		}
	}
}
