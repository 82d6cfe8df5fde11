// Stand-in for the Unity engine: Coroutine and the yield instructions (WaitForSeconds in scaled time, WaitForEndOfFrame,
// WaitForFixedUpdate). EngineHost steps the routines in the frame loop.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wake { NextFrame, Seconds, EndOfFrame, Fixed, Until }

		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		internal Wake m_Wake;
		internal int m_YieldFrame;
		internal double m_WakeTime;
		internal object m_WaitOn;	// Coroutine / WWW / AsyncOperation

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
