/*
 * Shows a floating text label for about one second. Play sets the text, position and colour,
 * starting fully transparent, and activates the label. Each Update then raises it and fades it in
 * until its lifetime runs out, and Reset hides it again. Update must be driven by the owner every
 * frame, because the class is a plain serializable object and not a component.
 */
using UnityEngine;
using MiniJSON;

/// <summary>
/// 進化エフェクトラベル.
/// </summary>
[System.Serializable]
public class EffectLabel
{
	[SerializeField]
	private UILabel m_Label;

	/// <summary>
	/// Seconds left before the label hides itself. Play sets it to 1.0 and Update counts it down.
	/// </summary>
	private float m_fLifeTime;
	
	public void Reset()
	{
		m_fLifeTime = 0.0f;
		m_Label.gameObject.SetActive(false);
	}
	
	public void Update( float deltaTime )
	{
		// An inactive label is idle, so Update costs nothing until the next Play.
		if( !m_Label.gameObject.activeSelf )
		{
			return;
		}

		m_fLifeTime -= deltaTime;
		if( m_fLifeTime <= 0.0f )
		{
			Reset();
			return;
		}
	
		float posY = m_Label.transform.GetPosY();
		posY += 20.0f * deltaTime;
		m_Label.transform.SetPosY( posY );

		Color color = m_Label.color;
		// Alpha rises 3.5 per second from 0, so it passes 1 after about 0.29 seconds of the
		// 1-second life.
		color.a += 3.50f * deltaTime;
		m_Label.color = color;
	}

	public void Play( string text, Vector3 pos, Color color )
	{
		m_Label.text = text;
		m_Label.transform.SetPos( pos );
		m_Label.color = new Color( color.r, color.g, color.b, 0.0f );
		m_fLifeTime = 1.0f;
		m_Label.gameObject.SetActive( true );
	}

	public void Play( string text, Transform parent, Vector3 pos, Color color )
	{
		// Reparents first so that the position set by the other overload applies under the new
		// parent.
		m_Label.transform.SetParent( parent );
		Play( text, pos, color );
	}

	/// <summary>
	/// 再生中かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsPlay()
	{
		return m_Label.gameObject.activeSelf;
	}
}
