/*
 * Plays one AudioClip on an AudioSource that this component adds to its own GameObject, with
 * optional delay, fade-in, fade-out and pause. Play starts the OnPlay coroutine, which waits out
 * any delay and then sets up a linear volume ramp. Update advances the ramp's elapsed time each
 * frame, and UpdateVolume applies it, scaled by SoundManager's master volume for the sound's kind,
 * then finishes a pending stop once the ramp ends. Stop, Pause and the application-pause callback
 * steer all of this by setting or clearing bits in m_uState.
 */
using UnityEngine;
using System.Collections;

public class SoundBase : MonoBehaviour
{
	private AudioSource		m_Source;
	/// <summary>
	/// Elapsed and total ramp time in seconds; their ratio runs from 0 to 1 and interpolates from
	/// m_SrcVolume to m_TargetVolume.
	/// </summary>
	private float			m_SrcFrame;
	private float			m_TargetFrame;
	private float			m_SrcVolume;
	private float			m_TargetVolume;
	/// <summary>
	/// Combination of eState flags, changed only through the Util bit helpers.
	/// </summary>
	private uint			m_uState;
	/// <summary>
	/// Kind passed to SoundManager.GetMasterVolume to scale the final volume.
	/// </summary>
	private eSoundKind		m_eKind;
	
	private enum eState : int
	{
		NONE				= 0,
		CALL_PLAY			= 1 << 0,	// 출력 중
		CALL_DELAY			= 1 << 1,	// 출력 딜레이
		CALL_STOP			= 1 << 2,	// 출력 중지
		CALL_PAUSE			= 1 << 3,	// 잠깐 멈춤
		/// <summary>
		/// When set, a completed stop also clears the source's clip.
		/// </summary>
		STOP_END_AUDIO_CLIP_NULL = 1 << 4,
		APPLICATION_PAUSE	= 1 << 5,	// 어플리케이션 Pause
	};
	
	void Awake()
	{
		m_SrcFrame		= 0.0f;
		m_TargetFrame	= 0.0f;
		m_SrcVolume		= 0.0f;
		m_TargetVolume	= 0.0f;
		m_uState		= 0;
		m_eKind			= eSoundKind.NONE;
		// The source is owned here; Release destroys it.
		m_Source		= gameObject.AddComponent<AudioSource>();
	}
	
	void Start()
	{
	}
	
	
	void OnApplicationPause( bool pauseStatus )
	{
		if ( pauseStatus )
		{
			Util.SetBit( ref m_uState, (uint)eState.APPLICATION_PAUSE );
		}
		else
		{
			Util.ResetBit( ref m_uState, (uint)eState.APPLICATION_PAUSE );
		}
	}
	
	void Update()
	{
		if ( m_uState == (uint)eState.NONE )
		{
			return;
		}
		
		// Delays, explicit pauses and application pause freeze the ramp, so a fade resumes where
		// it left off.
		if ( Util.IsBit( m_uState, (uint)( eState.APPLICATION_PAUSE | eState.CALL_DELAY | eState.CALL_PAUSE ) ) )
		{
			return;
		}
		
		// A non-looping clip that ended by itself while still flagged as playing is stopped at
		// once, with no fade.
		if ( Util.IsBit( m_uState, (uint)eState.CALL_PLAY ) && m_Source.isPlaying == false )
		{
			Stop( 0.0f, Util.IsBit( m_uState, (uint)eState.STOP_END_AUDIO_CLIP_NULL ) );
			return;
		}
		
		m_SrcFrame += Time.deltaTime;
		// Clamped so the ratio never exceeds 1; e.g. a 2 second fade after 0.5 seconds gives ratio
		// 0.25, so volume 0.25 before master scaling.
		if ( m_SrcFrame > m_TargetFrame )
		{
			m_SrcFrame = m_TargetFrame;
		}
		
		UpdateVolume();
	}
	
	public void UpdateVolume()
	{
		if ( m_Source != null )
		{
			float fNormFrame	= m_SrcFrame / m_TargetFrame;
			
			m_Source.volume		= ( m_SrcVolume + ( m_TargetVolume - m_SrcVolume ) * fNormFrame ) * SoundManager.GetMasterVolume(m_eKind);
			
			// The source only stops at ratio 1 with a stop requested, so a fade-out plays down to
			// silence first.
			if ( fNormFrame >= 1.0f )
			{
				if ( Util.IsBit( m_uState, (uint)eState.CALL_STOP ) == true )
				{
					m_Source.Stop();
					
					if ( Util.IsBit( m_uState, (uint)eState.STOP_END_AUDIO_CLIP_NULL ) == true )
					{
						m_Source.clip = null;
					}
					
					Util.ResetBit( ref m_uState, (uint)( eState.STOP_END_AUDIO_CLIP_NULL | eState.CALL_STOP ) );
				}
			}
		}
	}
	
	public void Play( eSoundKind eKind, float fade = 0.0f, float delay = 0.0f, bool isLoop = false, bool isStopEndAudioClipNull = false )
	{
		if ( m_Source != null )
		{
			// Replays the clip the source already holds; with no clip the other overload returns
			// without playing.
			Play( eKind, m_Source.clip, fade, delay, isLoop, isStopEndAudioClipNull );
		}
	}
	
	public void Play( eSoundKind eKind, AudioClip clip, float fade = 0.0f, float delay = 0.0f, bool isLoop = false, bool isStopEndAudioClipNull = false )
	{
		if ( m_Source == null || clip == null )
		{
			return;
		}
		
		StartCoroutine( OnPlay( eKind, clip, fade, delay, isLoop, isStopEndAudioClipNull ) );
	}
	
	IEnumerator OnPlay( eSoundKind eKind, AudioClip clip, float fade, float delay, bool isLoop, bool isStopEndAudioClipNull )
	{
		if ( delay > 0.0f )
		{
			// While this flag is set IsDelay is true and Update leaves the volume alone.
			Util.SetBit( ref m_uState, (uint)eState.CALL_DELAY );
			yield return new WaitForSeconds(delay);
		}
		
		Util.SetBit( ref m_uState, (uint)eState.CALL_PLAY );
		// Clearing CALL_STOP cancels a fade-out still running from an earlier Stop.
		Util.ResetBit( ref m_uState, (uint)( eState.CALL_DELAY | eState.CALL_STOP ) );
		
		if ( isStopEndAudioClipNull == true )
		{
			Util.SetBit( ref m_uState, (uint)eState.STOP_END_AUDIO_CLIP_NULL );
		}
		
		if ( fade <= 0.0f )
		{
			// Zero fade gives ratio 1/1, so volume jumps straight to full.
			m_SrcFrame		= 1.0f;
			m_TargetFrame	= 1.0f;
		}
		else
		{
			m_SrcFrame		= 0.0f;
			m_TargetFrame	= fade;
		}
		
		m_SrcVolume		= 0.0f;
		m_TargetVolume	= 1.0f;
		UpdateVolume();
		
		m_eKind			= eKind;
		m_Source.clip	= clip;
		m_Source.loop	= isLoop;
		
		// If paused during the delay, the clip is set but waits for Pause(false), which starts it
		// because CALL_PLAY is now set.
		if ( !Util.IsBit(m_uState, (uint)eState.CALL_PAUSE) )
		{
			m_Source.Play();
		}
	}
	
	public void PitchChange(float num)
	{
		m_Source.pitch = num;
	}
	
	public void Pause( bool isPause )
	{
		if ( isPause )
		{
			Util.SetBit( ref m_uState, (uint)eState.CALL_PAUSE );
			
			if ( Util.IsBit( m_uState, (uint)( eState.CALL_PLAY | eState.CALL_STOP ) ) )
			{
				m_Source.Pause();
			}
		}
		else
		{
			Util.ResetBit( ref m_uState, (uint)eState.CALL_PAUSE );
			
			if ( Util.IsBit( m_uState, (uint)( eState.CALL_PLAY | eState.CALL_STOP ) ) )
			{
				UpdateVolume();
				m_Source.Play();
			}
		}
	}
	
	public void Stop( float fade = 0.0f, bool isStopEndAudioClipNull = false )
	{
		// Stop is ignored unless flagged playing, so repeated calls or a Stop during a delay do
		// nothing.
		if ( ! Util.IsBit( m_uState, (uint)eState.CALL_PLAY ) )
		{
			return;
		}
		
		Util.SetBit( ref m_uState, (uint)eState.CALL_STOP );
		Util.ResetBit( ref m_uState, (uint)eState.CALL_PLAY );
		
		if ( isStopEndAudioClipNull == true )
		{
			Util.SetBit( ref m_uState, (uint)eState.STOP_END_AUDIO_CLIP_NULL );
		}
		
		// Fade-out starts from the current volume: stopped 1 second into a 2 second fade-in, this
		// is 0.5, then it ramps from 0.5 to 0.
		float fNowVolume = m_SrcVolume + ( m_TargetVolume - m_SrcVolume ) * ( m_SrcFrame / m_TargetFrame );
		
		// While paused the ramp would stay frozen, so the stop is made immediate instead.
		if ( fade <= 0.0f || Util.IsBit( m_uState, (uint)eState.CALL_PAUSE ) )
		{
			m_SrcFrame		= 1.0f;
			m_TargetFrame	= 1.0f;
		}
		else
		{
			m_SrcFrame		= 0.0f;
			m_TargetFrame	= fade;
		}
		
		m_SrcVolume		= fNowVolume;
		m_TargetVolume	= 0.0f;
		UpdateVolume();
	}
	
	public bool IsPlaying()
	{
		if ( m_Source == null )
		{
			return false;
		}
		
		return m_Source.isPlaying;
	}
	
	public bool IsWait()
	{
		// True only when no flag at all is set, as after a completed stop.
		return ( m_uState == (uint)eState.NONE );
	}
	
	public bool IsDelay()
	{
		return Util.IsBit( m_uState, (uint)eState.CALL_DELAY );
	}
	
	public void Release()
	{
		if ( m_Source != null )
		{
			// Cancels a pending OnPlay; its delay flag is cleared by hand because the coroutine
			// will not reach that step.
			StopAllCoroutines();
			Util.ResetBit( ref m_uState, (uint)eState.CALL_DELAY );
			Stop();
			m_Source.clip = null;
			Destroy( m_Source );
			m_Source = null;
		}
	}
}
