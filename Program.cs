using System;

/// <summary>
/// The start: plays the part of the Unity player (see README).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		UnityEngine.EngineHost.RunFrames(3);
		return 0;
	}
}
