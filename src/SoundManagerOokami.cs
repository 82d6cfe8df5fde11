/*
 * Lowers the BGM master volume by a fraction, and later restores it, as coroutines that take one
 * step per yielded frame. Two static flags link the pair: m_IsBgmChange marks that a reduction is
 * held, and m_IsBgmFade that a fade-down is still running.
 */
using UnityEngine;
using System.Collections;

//==========================================================================================
/// <summary>
/// ここにオオカミ用の機能を置いていきます
/// </summary>
//==========================================================================================
public partial class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	static bool m_IsBgmChange = false;
	static bool m_IsBgmFade = false;

	//--------------------------------------------------------------------------------
	/// <summary>
	/// BGMの音量を変更する
	/// </summary>
	//--------------------------------------------------------------------------------
	static public IEnumerator BgmVolumeChange( eSoundKind soundKind, float volume, float changeValue, int fadeFrame=0 )
	{
		// nowVolume is the amount taken off. For example, volume 1.0, changeValue 0.5 and
		// fadeFrame 5 set 0.9, 0.8, 0.7, 0.6 and 0.5 over five frames; the loop stops early if a
		// step would reach zero or below.
		float nowVolume = volume * changeValue;
		if( 0<fadeFrame && !m_IsBgmChange )
		{
			m_IsBgmChange = true;
			m_IsBgmFade = true;

			float tempValue = 0;
			for( int fadeCnt=0; fadeCnt<fadeFrame; ++fadeCnt )
			{
				tempValue = volume - nowVolume/fadeFrame*(fadeCnt+1);
				if( tempValue <= 0 )
				{	break;	}
				OokamiSoundManager.SetMasterVolume( eSoundKind.BGM, tempValue );
				yield return null;
			}

			m_IsBgmFade = false;
		}
		else if( 0 < fadeFrame && m_IsBgmChange )
		{
			// A faded reduction is already held, so nothing changes and the coroutine ends after
			// two yielded frames.
			yield return null;
		}
		else
		{
			// Without a fade, volume minus volume*changeValue is set at once. This branch also runs while a
			// change is held.
			OokamiSoundManager.SetMasterVolume( eSoundKind.BGM, (volume - nowVolume) );
			m_IsBgmFade = false;
			m_IsBgmChange = true;
		}
		yield return null;
	}
	//--------------------------------------------------------------------------------
	/// <summary>
	/// BGMのディフォルトの音量を戻す
	/// </summary>
	//--------------------------------------------------------------------------------
	static public IEnumerator ReturnBGMVolume( float defaultVolume, float fadeFrame=0 )
	{
		// Waits for a running fade-down so that the restore starts from its final level; nothing
		// is restored unless a change is held.
		while( true == m_IsBgmFade )
		{	yield return null;	}

		if( m_IsBgmChange )
		{
			m_IsBgmChange = false;
			if( 0 < fadeFrame )
			{
				float tempVolume = 0;
				tempVolume = OokamiSoundManager.GetMasterVolume(eSoundKind.BGM);
				for( int fadeCnt=0; fadeCnt+1<=fadeFrame; ++fadeCnt )
				{
					// Each frame adds defaultVolume/fadeFrame to the level read before the loop.
					// For example, start 0.5, default 1.0 and fadeFrame 4 request 0.75, 1.0, 1.25
					// and 1.5, and the check afterwards sets the level back to defaultVolume if it
					// ended above it.
					OokamiSoundManager.SetMasterVolume( eSoundKind.BGM, (tempVolume+(defaultVolume/fadeFrame)*(fadeCnt+1)) );
					yield return null;
				}

				tempVolume = OokamiSoundManager.GetMasterVolume(eSoundKind.BGM);
				if( defaultVolume < OokamiSoundManager.GetMasterVolume(eSoundKind.BGM) )
				{
					OokamiSoundManager.SetMasterVolume( eSoundKind.BGM, defaultVolume );
				}
			}
			else
			{
				OokamiSoundManager.SetMasterVolume( eSoundKind.BGM, defaultVolume );
			}
		}
	}
	//--------------------------------------------------------------------------------
	/// <summary>
	/// BGMの音量が変更中か取得
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool GetIsBgmChange()
	{
		return m_IsBgmChange;
	}
	//--------------------------------------------------------------------------------
	/// <summary>
	/// BGMがフェード中か取得
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool GetIsBgmFade()
	{
		return m_IsBgmFade;
	}
}
