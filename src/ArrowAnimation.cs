/*
 * Swings an object back and forth along its local up or right axis around a stored centre, using
 * the sine of accumulated time.
 */
using UnityEngine;

/// <summary>
/// 案内の矢印・文字の揺れ：SetDefault した位置を中心に、向きに沿って往復する
/// </summary>
public class ArrowAnimation : MonoBehaviour
{
	public enum eArrowVector
	{
		Default,	// 上下
		Right,		// 左右
	}

	private const float CONST_AMPLITUDE	= 10.0f;	// 揺れ幅
	private const float CONST_SPEED		= 6.0f;		// 揺れの速さ

	public eArrowVector m_vector = eArrowVector.Default;

	private Vector3 m_vDefaultPos;
	private float	m_fTime;

	void Awake()
	{
		SetDefault();
	}

	/// <summary>
	/// 今の位置を揺れの中心にして、最初から揺らす
	/// </summary>
	public void SetDefault()
	{
		// Resetting time makes the swing restart from the centre. Call this after moving the
		// arrow, or it keeps swinging around the old spot.
		m_vDefaultPos = transform.localPosition;
		m_fTime = 0.0f;
	}

	void Update()
	{
		m_fTime += TimeManager.deltaTime;
		// The offset is sin(t*6)*10 along the rotated axis. The object therefore moves up to 10
		// units to each side, with a period of about 1.05 seconds (2π/6).
		Vector3 dir = (m_vector == eArrowVector.Right) ? Vector3.right : Vector3.up;
		// 回転させた矢印はその向きに揺れる
		transform.localPosition = m_vDefaultPos + transform.localRotation * dir * (Mathf.Sin(m_fTime * CONST_SPEED) * CONST_AMPLITUDE);
	}
}
