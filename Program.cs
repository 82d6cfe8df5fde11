using System;

/// <summary>
/// The start: plays the part of the Unity player (see README).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
