// Stand-in for the Unity engine: the engine's exception types.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
