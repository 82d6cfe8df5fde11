/*
 * Plays and tracks game audio on one object that persists across scenes. It keeps two looping BGM
 * slots that are used in turn for cross-fades, and separate handle pools of SoundBase components
 * for sound effects and voices. Playing an SE or voice adds a new SoundBase component to the
 * manager's GameObject and returns a handle, which the static methods use to find that component
 * and play, stop, pause or query it. Stopping queues the handle, and Update destroys queued
 * components once they have stopped playing, checked about once a second. One-shot plays reuse a
 * waiting component when there is one, and Update trims idle one-shot handles past the first five.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	/// <summary>
	/// Number of BGM slots; m_SoundBgms has this length, and the toggle in PlayCrossFadeBGM assumes
	/// slots 0 and 1.
	/// </summary>
	static readonly int BGM_BUFFER_NUM = 2;
	
	/// <summary>
	/// Changed only through SetPause; while true, Update skips both the one-shot trimming and the
	/// removal sweeps.
	/// </summary>
	bool m_bPause = false;
	/// <summary>
	/// Slot in m_SoundBgms that PlayBGM, StopBGM and PitchChange act on; it is only ever 0 or 1 and
	/// is flipped by PlayCrossFadeBGM.
	/// </summary>
	int m_UseBgmIndex = 0;
	/// <summary>
	/// Master volumes are held in 0..1 by the clamping in SetMasterVolume and read back through
	/// GetMasterVolume.
	/// </summary>
	float m_fMasterVolumeSe = 1.0f;
	float m_fMasterVolumeVoice = 1.0f;
	float m_fMasterVolumeBgm = 1.0f;
	/// <summary>
	/// Seconds built up toward the next one-second sweep of stopped sounds; the SE block and the
	/// voice block in Update both add to and reset this same value.
	/// </summary>
	float m_fRemoveCheckTime = 0.0f;
	/// <summary>
	/// Handles created by the one-shot paths, searched for an idle component to reuse; both SE and
	/// voice one-shots append to this one list.
	/// </summary>
	List<HANDLE> m_lPlayOneShotHandle = null;
	SoundBase[] m_SoundBgms = null;
	/// <summary>
	/// Pool mapping handles to SE components; handles returned by PlaySe index into it, and entries
	/// leave it only through onRemoveSe.
	/// </summary>
	Handle<SoundBase> m_SoundSeHandles = null;
	/// <summary>
	/// Handles stopped with removal requested, waiting until Update sees them no longer playing;
	/// the stored SoundBase is whatever the lookup returned at stop time and may be null.
	/// </summary>
	Dictionary<HANDLE, SoundBase> m_RemoveSeHandle = null;
	/// <summary>
	/// Voice pool, kept apart from the SE pool so that voice volume, stopping and removal run on
	/// their own.
	/// </summary>
	Handle<SoundBase> m_SoundVoiceHandles = null;
	Dictionary<HANDLE, SoundBase> m_RemoveVoiceHandle = null;

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	//--------------------------------------------------------------------------------
	void Awake()
	{
		// The flag is read before base.Awake so that setup runs only on the call that turns
		// isInstance from false to true; any later Awake leaves the existing pools and slots
		// untouched.
		bool isInstanceBefore = isInstance;
		base.Awake();
		if(isInstanceBefore == false && isInstance == true)
		{
			// The SE and voice components live on this object, so keeping it across scene loads
			// keeps the sounds behind outstanding handles alive too.
			DontDestroyOnLoad(this);
			m_bPause = false;
			m_UseBgmIndex = 0;
			m_fMasterVolumeSe = 1.0f;
			m_fMasterVolumeVoice = 1.0f;
			m_fMasterVolumeBgm = 1.0f;
			m_fRemoveCheckTime = 0.0f;
			m_SoundBgms = new SoundBase[BGM_BUFFER_NUM];
			// Both BGM slots are components on this object; they are created once here and never
			// destroyed by this class, unlike SE and voice components.
			m_SoundBgms[0] = gameObject.AddComponent<SoundBase>();
			m_SoundBgms[1] = gameObject.AddComponent<SoundBase>();
			m_SoundSeHandles = new Handle<SoundBase>();
			m_SoundSeHandles.Init(64u);
			m_SoundVoiceHandles = new Handle<SoundBase>();
			m_SoundVoiceHandles.Init(64u);
			m_lPlayOneShotHandle = new List<HANDLE>();
			m_RemoveSeHandle = new Dictionary<HANDLE, SoundBase>();
			m_RemoveVoiceHandle = new Dictionary<HANDLE, SoundBase>();
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	//--------------------------------------------------------------------------------
	void Update()
	{
		// While paused, no cleanup runs, so stopped sounds and idle one-shots stay allocated until
		// SetPause(false).
		if(IsPause() == true) return;
		
		// ワンショット用のハンドルが増えすぎたら待機中のものを削除する
		if(m_lPlayOneShotHandle.Count > 5)
		{
			// Walks backwards from the end down to index 5, so the first five one-shot entries are
			// always kept; with 8 entries, indexes 7, 6 and 5 are checked. An entry is skipped
			// while its SE or voice component exists and is not waiting. Otherwise both pools are
			// asked to remove it, and a pool with no instance under that handle does nothing.
			for(int i = m_lPlayOneShotHandle.Count - 1; i >= 5; --i)
			{
				SoundBase sound = m_SoundSeHandles.GetInstance(m_lPlayOneShotHandle[i]);
				if(sound != null && sound.IsWait() == false)
				{
					continue;
				}
				SoundBase voice = m_SoundVoiceHandles.GetInstance(m_lPlayOneShotHandle[i]);
				if(voice != null && voice.IsWait() == false)
				{
					continue;
				}
				RemoveSe(m_lPlayOneShotHandle[i]);
				RemoveVoice(m_lPlayOneShotHandle[i]);
				m_lPlayOneShotHandle.Remove(m_lPlayOneShotHandle[i]);
			}
		}

		// 停止したSEを一定時間ごとに削除する
		if(m_RemoveSeHandle.Count > 0)
		{
			m_fRemoveCheckTime += TimeManager.deltaTime;
			if(m_fRemoveCheckTime >= 1.0f)
			{
				m_fRemoveCheckTime = 0.0f;
				// Handles are copied to an array first because onRemoveSe deletes from
				// m_RemoveSeHandle, and changing a Dictionary while enumerating its Keys throws.
				// Entries still playing become HANDLE.NULL and stay queued for the next sweep, so
				// a fade-out started by StopSe can finish before the component is destroyed.
				HANDLE[] removeHandles = new HANDLE[m_RemoveSeHandle.Count];
				int count = 0;
				foreach(HANDLE hSe in m_RemoveSeHandle.Keys)
				{
					if(IsPlayingSe(hSe) == true)
					{
						removeHandles[count] = HANDLE.NULL;
					}
					else
					{
						removeHandles[count] = hSe;
					}
					++count;
				}
				for(int i = 0; i < removeHandles.Length; ++i)
				{
					if((uint)removeHandles[i] != HANDLE.NULL)
					{
						onRemoveSe(removeHandles[i]);
					}
				}
			}
		}

		// 停止したボイスを一定時間ごとに削除する
		if(m_RemoveVoiceHandle.Count > 0)
		{
			m_fRemoveCheckTime += TimeManager.deltaTime;
			if(m_fRemoveCheckTime >= 1.0f)
			{
				m_fRemoveCheckTime = 0.0f;
				// Same two-pass sweep as for SE, run against the voice pool and
				// m_RemoveVoiceHandle.
				HANDLE[] removeHandles = new HANDLE[m_RemoveVoiceHandle.Count];
				int count = 0;
				foreach(HANDLE hVoice in m_RemoveVoiceHandle.Keys)
				{
					if(IsPlayingVoice(hVoice) == true)
					{
						removeHandles[count] = HANDLE.NULL;
					}
					else
					{
						removeHandles[count] = hVoice;
					}
					++count;
				}
				for(int i = 0; i < removeHandles.Length; ++i)
				{
					if((uint)removeHandles[i] != HANDLE.NULL)
					{
						onRemoveVoice(removeHandles[i]);
					}
				}
			}
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// SE再生
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void PlaySeOneShot(AudioClip clip, float fade = 0, float delay = 0)
	{
		// No handle is returned, so the caller cannot stop this sound later; a null clip or a
		// missing instance plays nothing.
		if(isInstance == false || clip == null)
		{
			return;
		}
		OnPlayOneShot(eSoundKind.ENABLE_INDEX_START, clip, fade, delay);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// SE再生
	/// </summary>
	//--------------------------------------------------------------------------------
	static public HANDLE PlaySe(AudioClip clip, float fade = 0, float delay = 0, bool isLoop = false)
	{
		if(isInstance == false || clip == null)
		{
			return HANDLE.NULL;
		}
		// Each call adds a new SoundBase component and handle; the component stays on the manager
		// until the caller passes the handle to StopSe or RemoveSe, or an all-remove runs.
		return OnPlay(eSoundKind.ENABLE_INDEX_START, clip, fade, delay, isLoop);
	}
	
	//--------------------------------------------------------------------------------
	/// <summary>
	/// SEハンドルを再生
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void PlaySeHandle(HANDLE hSe, float fade = 0, float delay = 0, bool isLoop = false)
	{
		if(isInstance == false)
		{
			return;
		}
		// Replays an existing SE component, such as one stopped with isRemoveSe false; an unknown
		// or removed handle is ignored.
		SoundBase sound = Instance.m_SoundSeHandles.GetInstance(hSe);
		if(sound != null)
		{
			sound.Play(eSoundKind.ENABLE_INDEX_START, fade, delay, isLoop);
		}
	}
	
	//--------------------------------------------------------------------------------
	/// <summary>
	/// ボイスハンドルを再生
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void PlayVoiceHandle(HANDLE hSe, float fade = 0, float delay = 0, bool isLoop = false)
	{
		if(isInstance == false)
		{
			return;
		}
		// Voice counterpart of PlaySeHandle; the component is played as eSoundKind.VOICE.
		SoundBase sound = Instance.m_SoundVoiceHandles.GetInstance(hSe);
		if(sound != null)
		{
			sound.Play(eSoundKind.VOICE, fade, delay, isLoop);
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// SE再生確認
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool IsPlayingSe(HANDLE hSe)
	{
		if(isInstance == false)
		{
			return false;
		}
		// Unknown, removed or null handles report false, the same as a stopped sound.
		SoundBase sound = Instance.m_SoundSeHandles.GetInstance(hSe);
		if(sound != null)
		{
			return sound.IsPlaying();
		}
		return false;
	}
	
	//--------------------------------------------------------------------------------
	/// <summary>
	/// ボイス再生確認
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool IsPlayingVoice(HANDLE hSe)
	{
		if(isInstance == false)
		{
			return false;
		}
		SoundBase voice = Instance.m_SoundVoiceHandles.GetInstance(hSe);
		if(voice != null)
		{
			return voice.IsPlaying();
		}
		return false;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// SE停止
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void StopSe(HANDLE hSe, float fade = 0, bool isRemoveSe = true)
	{
		if(isInstance == false)
		{
			return;
		}
		// The stop reaches the component whether or not removal is requested.
		SoundBase sound = Instance.m_SoundSeHandles.GetInstance(hSe);
		if(sound != null)
		{
			sound.Stop(fade);
		}
		// 条件を満たした時にメモリ削除する
		if(isRemoveSe == true && Instance.m_RemoveSeHandle.ContainsKey(hSe) == false)
		{
			// The handle is queued rather than destroyed here so that Update can wait until any
			// fade given to Stop has ended; the ContainsKey check keeps a repeated stop from
			// throwing on a duplicate key.
			Instance.m_RemoveSeHandle.Add(hSe, sound);
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// ボイス停止
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void StopVoice(HANDLE hSe, float fade = 0, bool isRemoveSe = true)
	{
		if(isInstance == false)
		{
			return;
		}
		SoundBase voice = Instance.m_SoundVoiceHandles.GetInstance(hSe);
		if(voice != null)
		{
			voice.Stop(fade);
		}
		// 条件を満たした時にメモリ削除する
		if(isRemoveSe == true && Instance.m_RemoveVoiceHandle.ContainsKey(hSe) == false)
		{
			Instance.m_RemoveVoiceHandle.Add(hSe, voice);
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// SEのPlay遅延確認
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool IsDelaySe(HANDLE hSe)
	{
		if(isInstance == false)
		{
			return false;
		}
		// Reports whether the component is still inside the delay given to Play; false for unknown
		// handles.
		SoundBase sound = Instance.m_SoundSeHandles.GetInstance(hSe);
		if(sound != null)
		{
			return sound.IsDelay();
		}
		return false;
	}
	
	//--------------------------------------------------------------------------------
	/// <summary>
	/// ボイスのPlay遅延確認
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool IsDelayVoice(HANDLE hSe)
	{
		if(isInstance == false)
		{
			return false;
		}
		SoundBase sound = Instance.m_SoundVoiceHandles.GetInstance(hSe);
		if(sound != null)
		{
			return sound.IsDelay();
		}
		return false;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// SEのメモリ削除
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void RemoveSe(HANDLE hSe)
	{
		if(isInstance == false)
		{
			return;
		}
		// Removes at once, even while the sound is still playing, unlike StopSe, which waits for
		// the sweep in Update.
		Instance.onRemoveSe(hSe);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// ボイスのメモリ削除
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void RemoveVoice(HANDLE hSe)
	{
		if(isInstance == false)
		{
			return;
		}
		Instance.onRemoveVoice(hSe);
	}
	
	//--------------------------------------------------------------------------------
	/// <summary>
	/// SEの削除
	/// </summary>
	//--------------------------------------------------------------------------------
	void onRemoveSe(HANDLE hSe)
	{
		// The steps run in order: the component is released, its handle freed, any pending-removal
		// entry dropped, and only then the component destroyed. A handle with no instance leaves
		// every collection as it was.
		SoundBase sound = m_SoundSeHandles.GetInstance(hSe);
		if(sound != null)
		{
			sound.Release();
			m_SoundSeHandles.DeleteHandle(hSe);
			if(Instance.m_RemoveSeHandle.ContainsKey(hSe) == true)
			{
				Instance.m_RemoveSeHandle.Remove(hSe);
			}
			Destroy(sound);
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// ボイスの削除
	/// </summary>
	//--------------------------------------------------------------------------------	
	void onRemoveVoice(HANDLE hSe)
	{
		// Voice counterpart of onRemoveSe, with the same order of release, handle deletion, queue
		// removal and destruction.
		SoundBase voice = m_SoundVoiceHandles.GetInstance(hSe);
		if(voice != null)
		{
			voice.Release();
			m_SoundVoiceHandles.DeleteHandle(hSe);
			if(Instance.m_RemoveVoiceHandle.ContainsKey(hSe) == true)
			{
				Instance.m_RemoveVoiceHandle.Remove(hSe);
			}
			Destroy(voice);
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// ボイス再生
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void PlayVoiceOneShot(AudioClip clip, float fade = 0, float delay = 0)
	{
		if(isInstance == false || clip == null)
		{
			return;
		}
		// Voice one-shots share m_lPlayOneShotHandle with SE one-shots but are created in the
		// voice pool.
		OnPlayVoiceOneShot(eSoundKind.VOICE, clip, fade, delay);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// ボイス再生
	/// </summary>
	//--------------------------------------------------------------------------------
	static public HANDLE PlayVoice(AudioClip clip, float fade = 0, float delay = 0, bool isLoop = false)
	{
		if(isInstance == false || clip == null)
		{
			return HANDLE.NULL;
		}
		return OnPlayVoice(eSoundKind.VOICE, clip, fade, delay, isLoop);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 再生処理
	/// </summary>
	//--------------------------------------------------------------------------------
	static void OnPlayOneShot(eSoundKind eKind, AudioClip clip, float fade = 0, float delay = 0)
	{
		// Linear search for the first tracked one-shot whose SE component is waiting; that
		// component is reused with the new clip and never loops. Only when none is idle is a new
		// component made and its handle tracked, so the list grows with the number of overlapping
		// one-shots.
		for(int i = 0; i < Instance.m_lPlayOneShotHandle.Count; ++i)
		{
			SoundBase sound = Instance.m_SoundSeHandles.GetInstance(Instance.m_lPlayOneShotHandle[i]);
			if(sound != null && sound.IsWait() == true)
			{
				sound.Play(eKind, clip, fade, delay, false, true);
				return;
			}
		}
		Instance.m_lPlayOneShotHandle.Add(OnPlay(eKind, clip, fade, delay, false, true));
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 再生処理
	/// </summary>
	//--------------------------------------------------------------------------------
	static HANDLE OnPlay(eSoundKind eKind, AudioClip clip, float fade = 0, float delay = 0, bool isLoop = false, bool isStopEndAudioClipNull = false)
	{
		// Adds the component to the manager's own GameObject and starts it, then registers it, so
		// the returned handle refers to a component that has already been told to play.
		SoundBase sound = Instance.gameObject.AddComponent<SoundBase>();
		sound.Play(eKind, clip, fade, delay, isLoop, isStopEndAudioClipNull);
		return Instance.m_SoundSeHandles.CreateHandle(sound);
	}
	
	//--------------------------------------------------------------------------------
	/// <summary>
	/// 再生処理
	/// </summary>
	//--------------------------------------------------------------------------------
	static void OnPlayVoiceOneShot(eSoundKind eKind, AudioClip clip, float fade = 0, float delay = 0)
	{
		// Same reuse search as OnPlayOneShot, but run against the voice pool.
		for(int i = 0; i < Instance.m_lPlayOneShotHandle.Count; ++i)
		{
			SoundBase voice = Instance.m_SoundVoiceHandles.GetInstance(Instance.m_lPlayOneShotHandle[i]);
			if(voice != null && voice.IsWait() == true)
			{
				voice.Play(eKind, clip, fade, delay, false, true);
				return;
			}
		}
		Instance.m_lPlayOneShotHandle.Add(OnPlayVoice(eKind, clip, fade, delay, false, true));
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 再生処理
	/// </summary>
	//--------------------------------------------------------------------------------
	static HANDLE OnPlayVoice(eSoundKind eKind, AudioClip clip, float fade = 0, float delay = 0, bool isLoop = false, bool isStopEndAudioClipNull = false)
	{
		// Voice counterpart of OnPlay, registering the new component in the voice pool.
		SoundBase voice = Instance.gameObject.AddComponent<SoundBase>();
		voice.Play(eKind, clip, fade, delay, isLoop, isStopEndAudioClipNull);
		return Instance.m_SoundVoiceHandles.CreateHandle(voice);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// BGM再生
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void PlayBGM(AudioClip clip, float fade = 0, float delay = 0)
	{
		if(isInstance == false || clip == null)
		{
			return;
		}
		// Always loops, and acts on the current slot only; the other slot is left as it is.
		Instance.m_SoundBgms[Instance.m_UseBgmIndex].Play(eSoundKind.BGM, clip, fade, delay, true);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// BGM停止
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void StopBGM(float fade = 0)
	{
		if(isInstance == false)
		{
			return;
		}
		// Only the current slot is stopped; a slot still fading out from an earlier cross-fade is
		// not touched.
		Instance.m_SoundBgms[Instance.m_UseBgmIndex].Stop(fade, true);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 指定のBGMユーザー取得
	/// 今どの枠を使っているか取得できます
	/// </summary>
	//--------------------------------------------------------------------------------
	static public int GetUseBgmIndex()
	{
		if(isInstance == false)
		{
			// -1 means there is no instance; otherwise the value is 0 or 1.
			return -1;
		}
		return Instance.m_UseBgmIndex;
	}
	
	//--------------------------------------------------------------------------------
	/// <summary>
	/// クロスフェードBGM再生
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void PlayCrossFadeBGM(AudioClip clip, float fade = 0, float delay = 0)
	{
		if(isInstance == false)
		{
			return;
		}
		// Fades out the current slot, flips the index (0 becomes 1, 1 becomes 0) and starts the
		// clip on the other slot with the same fade, so the two overlap while fading. With a null
		// clip, the old slot still stops and the index still flips, but nothing new plays.
		StopBGM(fade);
		Instance.m_UseBgmIndex = Instance.m_UseBgmIndex == 1 ? 0 : 1;
		PlayBGM(clip, fade, delay);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// BGM再生確認
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool IsPlayingBGM(int idx = -1)
	{
		if(isInstance == false)
		{
			return false;
		}
		// A negative index asks whether either slot is playing; 0 or 1 checks that slot; 2 or more
		// returns false.
		if(idx < 0)
		{
			for(int i = 0; i < BGM_BUFFER_NUM; ++i)
			{
				if(Instance.m_SoundBgms[i].IsPlaying() == true)
				{
					return true;
				}
			}
		}
		else if(0 <= idx && BGM_BUFFER_NUM > idx)
		{
			return Instance.m_SoundBgms[idx].IsPlaying();
		}
		return false;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 使用してるBGM以外をﾁｪｯｸ
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool IsPlayingBGMToOtherThan()
	{
		if(isInstance == false)
		{
			return false;
		}
		
		// Checks only the slot not in use, for example an old BGM still fading out after a
		// cross-fade.
		int use = GetUseBgmIndex();
		for(int i=0; i < BGM_BUFFER_NUM; ++i)
		{
			if(use != i)
			{
				if(Instance.m_SoundBgms[i].IsPlaying() == true)
				{
					return true;
				}
			}
		}
		return false;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// ｻｳﾝﾄﾞﾏﾈｰｼﾞｬ処理一時停止
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void SetPause(bool isPause)
	{
		// Requesting the current state again does nothing, so pause and resume are never applied
		// twice to the components.
		if(isInstance == false || Instance.m_bPause == isPause)
		{
			return;
		}
		
		Instance.m_bPause = isPause;

		for(int i = 0; i < BGM_BUFFER_NUM; ++i)
		{
			Instance.m_SoundBgms[i].Pause(isPause);
		}
		
		Handle<SoundBase> seHandles = Instance.m_SoundSeHandles;
		// Walks every pool index up to uTotalNum and skips empty ones, so each live SE is paused
		// or resumed, including queued ones not yet removed.
		for(int i = 0; i < (int)seHandles.uTotalNum; ++i)
		{
			SoundBase sound = seHandles.GetInstance(seHandles.GetIdxToHandle(i));
			if(sound != null)
			{
				sound.Pause(isPause);
			}
		}
		
		Handle<SoundBase> voiceHandles = Instance.m_SoundVoiceHandles;
		for(int i = 0; i < (int)voiceHandles.uTotalNum; ++i)
		{
			SoundBase voice = voiceHandles.GetInstance(voiceHandles.GetIdxToHandle(i));
			if(voice != null)
			{
				voice.Pause(isPause);
			}
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// ｻｳﾝﾄﾞﾏﾈｰｼﾞｬ処理一時停止ﾁｪｰｯｸ
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool IsPause()
	{
		if(isInstance == false)
		{
			return false;
		}
		return Instance.m_bPause;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// ﾏｽﾀｰﾎﾞﾘｭｰﾑ取得
	/// </summary>
	//--------------------------------------------------------------------------------
	static public float GetMasterVolume(eSoundKind eKind)
	{
		if(isInstance == false)
		{
			return 0.0f;
		}
		
		// BGM and VOICE have their own volumes; any other kind falls through to the SE volume.
		switch(eKind)
		{
		case eSoundKind.BGM:
			return Instance.m_fMasterVolumeBgm;
		case eSoundKind.VOICE:
			return Instance.m_fMasterVolumeVoice;
		}
		return Instance.m_fMasterVolumeSe;
	}
	
	//--------------------------------------------------------------------------------
	/// <summary>
	/// ﾏｽﾀｰﾎﾞﾘｭｰﾑ設定
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void SetMasterVolume(eSoundKind eKind, float fVolume)
	{
		if(isInstance == false)
		{
			return;
		}
		
		// ﾎﾞﾘｭｰﾑの制限をする
		if(fVolume < 0.0f)
		{
			fVolume = 0.0f;
		}
		else if(fVolume > 1.0f)
		{
			fVolume = 1.0f;
		}
		
		// The volume is clamped first, so 1.5 becomes 1.0 and -0.2 becomes 0.0. An unchanged value
		// returns without touching any sound; a change is pushed to each live component of that
		// kind through UpdateVolume. Kinds other than these three are ignored.
		switch(eKind)
		{
		case eSoundKind.ENABLE_INDEX_START:
			if(fVolume == Instance.m_fMasterVolumeSe)
			{
				return;
			}
			Instance.m_fMasterVolumeSe = fVolume;
			UpdateSeVolume();
			break;
		case eSoundKind.VOICE:
			if(fVolume == Instance.m_fMasterVolumeVoice)
			{
				return;
			}
			Instance.m_fMasterVolumeVoice = fVolume;
			UpdateVoiceVolume();

			break;
		case eSoundKind.BGM:
			if(fVolume == Instance.m_fMasterVolumeBgm)
			{
				return;
			}
			Instance.m_fMasterVolumeBgm = fVolume;
			for(int i = 0; i < BGM_BUFFER_NUM; ++i)
			{
				Instance.m_SoundBgms[i].UpdateVolume();
			}
			break;
		}
	}
	//--------------------------------------------------------------------------------
	// 今ﾌﾟﾚｲしてるSEのﾎﾞﾘｭｰﾑを更新する
	//--------------------------------------------------------------------------------
	static void UpdateSeVolume()
	{
		Handle<SoundBase> seHandles = Instance.m_SoundSeHandles;
		// Goes over all pool indexes and skips empty ones, so components waiting for removal are
		// updated too.
		for(int h = 0; h < (int)seHandles.uTotalNum; ++h)
		{
			SoundBase se = seHandles.GetInstance(seHandles.GetIdxToHandle(h));
			if(se != null)
			{
				se.UpdateVolume();
			}
		}
	}
	//--------------------------------------------------------------------------------
	// 今ﾌﾟﾚｲしてるVoiceのﾎﾞﾘｭｰﾑを更新する
	//--------------------------------------------------------------------------------
	static void UpdateVoiceVolume()
	{
		Handle<SoundBase> voiceHandles = Instance.m_SoundVoiceHandles;
		for(int h = 0; h < (int)voiceHandles.uTotalNum; ++h)
		{
			SoundBase voice = voiceHandles.GetInstance(voiceHandles.GetIdxToHandle(h));
			if(voice != null)
			{
				voice.UpdateVolume();
			}
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 全ての音のﾏｽﾀｰﾎﾞﾘｭｰﾑを設定
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void SetAllMasterVolume(float fVolume)
	{
		// Applies the volume to the kinds whose enum values are 0, 1 and 2 in turn; each call
		// clamps the value and skips an unchanged one by itself.
		for(int i = 0; i <= 2; ++i)
		{
			SetMasterVolume((eSoundKind)i, fVolume);
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 全てのSEを停止
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void AllStopSe(float fade = 0)
	{
		if(isInstance == false)
		{
			return;
		}
		Handle<SoundBase> seHandles = Instance.m_SoundSeHandles;
		// Relies on StopSe's default of isRemoveSe true, so every stopped SE is also queued and
		// later destroyed by Update.
		for(int h = 0; h < (int)seHandles.uTotalNum; ++h)
		{
			StopSe(seHandles.GetIdxToHandle(h), fade);
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 全てのボイスを停止
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void AllStopVoice(float fade = 0)
	{
		if(isInstance == false)
		{
			return;
		}
		
		Handle<SoundBase> voiceHandles = Instance.m_SoundVoiceHandles;
		for(int h = 0; h < (int)voiceHandles.uTotalNum; ++h)
		{
			StopVoice(voiceHandles.GetIdxToHandle(h), fade);
		}
	}
	//--------------------------------------------------------------------------------
	/// <summary>
	/// 使用中のBGMのピッチを変更
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void PitchChange( float num )
	{
		// Changes pitch only on the BGM slot currently in use.
		Instance.m_SoundBgms[Instance.m_UseBgmIndex].PitchChange(num);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 全てのSEが止まってるか取得
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool IsAllStopSe()
	{
		if(isInstance == false)
		{
			return true;
		}
		Handle<SoundBase> seHandles = Instance.m_SoundSeHandles;
		// Returns false at the first pooled SE still playing; with no instance or an empty pool,
		// the answer is true.
		for(int h = 0; h < (int)seHandles.uTotalNum; ++h)
		{
			if(IsPlayingSe(seHandles.GetIdxToHandle(h)) == true)
			{
				return false;
			}
		}
		return true;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 全てのVoiceが止まってるか取得
	/// </summary>
	//--------------------------------------------------------------------------------
	static public bool IsAllStopVoice()
	{
		if(isInstance == false)
		{
			return true;
		}
		
		Handle<SoundBase> voiceHandles = Instance.m_SoundVoiceHandles;

		for(int h = 0; h < (int)voiceHandles.uTotalNum; ++h)
		{
			if(IsPlayingVoice(voiceHandles.GetIdxToHandle(h)) == true)
			{
				return false;
			}
		}
		return true;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 全てのSEを削除を試みる
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void AllRemoveSe()
	{
		if(isInstance == false)
		{
			return;
		}
		Handle<SoundBase> seHandles = Instance.m_SoundSeHandles;
		// Removes every pooled SE at once, playing or not, then clears the pending queue and the
		// one-shot list; that list also holds voice one-shot handles, which are dropped from it as
		// well.
		for(int h = 0; h < (int)seHandles.uTotalNum; ++h)
		{
			RemoveSe(seHandles.GetIdxToHandle(h));
		}
		Instance.m_RemoveSeHandle.Clear();
		Instance.m_lPlayOneShotHandle.Clear();
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 全てのボイスを削除を試みる
	/// </summary>
	//--------------------------------------------------------------------------------
	static public void AllRemoveVoice()
	{
		if(isInstance == false)
		{
			return;
		}
		Handle<SoundBase> voiceHandles = Instance.m_SoundVoiceHandles;
		for(int h = 0; h < (int)voiceHandles.uTotalNum; ++h)
		{
			// Voice counterpart of AllRemoveSe; clearing the shared one-shot list here also
			// forgets SE one-shot handles.
			RemoveVoice(voiceHandles.GetIdxToHandle(h));
		}
		Instance.m_RemoveVoiceHandle.Clear();
		Instance.m_lPlayOneShotHandle.Clear();
	}
}
