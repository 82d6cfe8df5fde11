// Stand-in for the AppDriver ad SDK: its offer wall, a native view over the game. The stand-in keeps how often it
// was opened.
using UnityEngine;

public static class AppDriver
{
	public static int offerWallOpenCount { get; private set; }

	public static void OpenOfferWall()
	{
		offerWallOpenCount++;
		Debug.Log( "AppDriver: offer wall shown" );
	}
}
