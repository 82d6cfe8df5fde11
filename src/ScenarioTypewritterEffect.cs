/*
 * Reveals a string on an NGUI label one character at a time, paced by real time, with extra pauses
 * after sentence punctuation and newlines. StartReadingText loads the text and layout, and typing
 * waits until isStart or StartTypewrite sets m_IsStart. Update then advances the offset and fires
 * the end callback once per loaded text.
 */
using System;
using UnityEngine;

public class ScenarioTypewritterEffect : MonoBehaviour
{
	public Action OnReadingEnd
	{
		set	{ m_OnReadingEnd = value; }
	}
	
	public int m_charsPerSecond	= 20;
	public float m_delayOnPeriod = 0;
	public float m_delayOnNewLine = 0;
	
	[SerializeField]
	UILabel m_Label;
	
	string m_Text = string.Empty;
	int m_Offset = 0;
	
	float m_NextChar = 0f;
	bool m_isReadingText = false;
	bool m_IsStart = false;
	
	public UIScrollView m_scrollView;
	
	System.Action m_OnReadingEnd;
	
	void Start()
	{

	}
	
	public void StartReadingText( string str, int fontSize, int lineSpacing, Vector3 pos, bool isStart = true )
	{
		this.enabled = false;
		m_Label.text = string.Empty;
		m_Label.fontSize = fontSize;
		m_Label.spacingY = lineSpacing;
		
		
		this.m_Label.transform.SetPos( pos );
		
		m_Offset = 0;
		m_Text = str;
		this.enabled = true;
		m_isReadingText = true;
		
		
		m_IsStart = isStart;
	}
	
	void Update()
	{
		if( m_IsStart == false )
			return;
		
		
		if( m_Offset < m_Text.Length && m_NextChar <= RealTime.time )
		{
			// Clamped to at least 1 so the division below is safe. At 20, each character waits
			// 0.05 s.
			m_charsPerSecond = Mathf.Max( 1, m_charsPerSecond );
			float delay = 1f / m_charsPerSecond;
			char ch = m_Text[m_Offset];
			
			// Bracketed markup is skipped whole, and ch stays '[' so no punctuation pause applies.
			if( ch == '[' )
			{
				while( m_Offset < m_Text.Length && m_Text[m_Offset] != ']' )
					m_Offset++;
				
				m_Offset++;
			}
			
			if ( ch == '.' || ch == 12290 )
			{
				// An ellipsis counts as one step. With a rate of 20 and m_delayOnPeriod of 0.5, it
				// waits 0.05 + 1.5 = 1.55 s.
				if ( ( m_Offset + 2 ) < m_Text.Length && m_Text[m_Offset + 1] == '.' && m_Text[m_Offset + 2] == '.' )
				{
					delay += m_delayOnPeriod * 3f;
					m_Offset += 2;
				}
				else
				{
					delay += m_delayOnPeriod;
				}
			}
			else if( ch == 65281 || ch == '?' || ch == 65311 )
			{
				delay += m_delayOnPeriod;
			}
			else if( ch == '\n' )
			{
				delay += m_delayOnNewLine;
			}
			
			NGUIText.ParseSymbol( m_Text, ref m_Offset );
			
			m_NextChar = RealTime.time + delay;
			// Pre-increment moves past the current character, and Min clamps the length when
			// bracket skipping ran past the end.
			m_Label.text = m_Text.Substring( 0, Mathf.Min( ++m_Offset, m_Text.Length ) );
			
			if( m_scrollView != null )
			{
				m_scrollView.UpdatePosition();
			}
		}else if( m_Offset >= m_Text.Length && m_isReadingText )
		{
			m_isReadingText = false;

			if( m_OnReadingEnd != null )
				m_OnReadingEnd( );
		}
	}
	
	public void StartTypewrite()
	{
		m_IsStart = true;
	}
}
