// Stand-in for the Unity engine: Animator (state machine) and the legacy Animation with its AnimationStates.
// No motion is computed; a state only counts its play time (speed applied) over its clip length (1 s when no clip
// data is known), so the code that waits for an animation's end sees it end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int nameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
	}

	public class Animator : Behaviour
	{
		public const float DefaultLength = 1f;

		readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		int m_State;
		float m_StateTime;	// 状態に入ってからの時間 (speed 込み) を m_Since 時点で
		float m_Since;
		float m_Speed = 1f;

		// 文字列のハッシュ (同じ名前は同じ値)
		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		float Elapsed { get { return m_StateTime + (Time.time - m_Since) * m_Speed; } }

		public float speed
		{
			get { return m_Speed; }
			set
			{
				m_StateTime = Elapsed;
				m_Since = Time.time;
				m_Speed = value;
			}
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_State = stateNameHash;
			m_StateTime = normalizedTime * DefaultLength;
			m_Since = Time.time;
		}
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// Length is always one second here, for every state; Unity reports the length of the
			// state's clip.
			return new AnimatorStateInfo { nameHash = m_State, length = DefaultLength, normalizedTime = Elapsed / DefaultLength };
		}

		/// <summary>
		/// Always false in this stub; Unity returns true while the layer blends from one state to
		/// the next.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }

		/// <summary>
		/// Parameters are only stored here and drive no transition, unlike Unity's state machine.
		/// </summary>
		public void SetBool(int id, bool value) { m_Bools[id] = value; }
		public void SetInteger(int id, int value) { m_Ints[id] = value; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		internal float m_StartTime = -1f;
		float m_Speed = 1f;
		float m_Time;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float length { get { return clip != null ? clip.length : Animator.DefaultLength; } }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get { return m_StartTime >= 0f; } set { if (value != enabled) { if (value) Begin(m_Time); else m_StartTime = -1f; } } }

		internal void Begin(float at) { m_Time = at; m_StartTime = Time.time; }

		public float speed { get { return m_Speed; } set { m_Time = time; if (enabled) m_StartTime = Time.time; m_Speed = value; } }
		public float time
		{
			get { return enabled ? m_Time + (Time.time - m_StartTime) * m_Speed : m_Time; }
			set { m_Time = value; if (enabled) m_StartTime = Time.time; }
		}

		// 在るかどうか
		public static implicit operator bool(AnimationState exists) { return exists != null; }

		internal bool Playing { get { return enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length); } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		readonly List<string> m_Queue = new List<string>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		// 名前の状態 (クリップが無ければ null)
		public AnimationState this[string name] { get { return m_States.Find(x => x.name == name); } }

		public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }

		public int GetClipCount() { return m_States.FindAll(s => s.clip != null).Count; }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) m_States.Add(s = new AnimationState { name = newName, wrapMode = wrapMode });
			s.clip = clip;
		}

		/// <summary>
		/// Queued clips start only when isPlaying, IsPlaying or PlayQueued is read or called, and
		/// they start from time zero at that call; Unity starts them as the running clip ends.
		/// </summary>
		public bool isPlaying { get { Advance(); return m_States.Exists(s => s.Playing); } }
		public bool IsPlaying(string name) { Advance(); AnimationState s = m_States.Find(x => x.name == name); return s != null && s.Playing; }

		// 既定のクリップを
		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}
		public bool Play(string animation)
		{
			AnimationState state = animation != null ? this[animation] : null;
			if (state == null)
			{
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			m_Queue.Clear();
			foreach (AnimationState s in m_States) s.enabled = false;
			state.Begin(0f);
			return true;
		}

		// 今の再生が終わったら次を始める
		public AnimationState PlayQueued(string animation)
		{
			if (this[animation] == null) return null;
			Advance();
			if (!m_States.Exists(s => s.Playing)) Play(animation);
			else m_Queue.Add(animation);
			return this[animation];
		}

		void Advance()
		{
			while (m_Queue.Count > 0 && !m_States.Exists(s => s.Playing))
			{
				string next = m_Queue[0];
				m_Queue.RemoveAt(0);
				foreach (AnimationState s in m_States) s.enabled = false;
				this[next].Begin(0f);
			}
		}

		public void Stop()
		{
			m_Queue.Clear();
			foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0f; }
		}
	}
}
