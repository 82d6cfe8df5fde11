// Stand-in for the PartyTrack analytics SDK: start opens a session with the app's id and key, sendEvent reports an
// event to the PartyTrack servers. There are none here: events are logged and kept in sentEvents, where a test can
// read them.
using System.Collections.Generic;
using UnityEngine;

public static class Partytrack
{
	public static bool started { get; private set; }

	public static readonly List<string> sentEvents = new List<string>();

	public static void start( int appId, string appKey )
	{
		started = true;
	}

	public static void sendEvent( string eventName )
	{
		sentEvents.Add( eventName );
		Debug.Log( "Partytrack: sendEvent " + eventName );
	}
}
