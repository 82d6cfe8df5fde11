// Stand-in for the EEAF ad-tracking SDK's plugin (eeafPlugin): ADINIT starts it, CPI reports the install and CPA a
// conversion to the EEAF servers. There are none here: each report is logged and kept in sentReports, where a test
// can read it.
using System.Collections.Generic;
using UnityEngine;

public static class eeafPlugin
{
	public static bool initialized { get; private set; }

	public static readonly List<string[]> sentReports = new List<string[]>();

	public static void ADINIT()
	{
		initialized = true;
	}

	public static void CPI( string csid, string appName, string type, string extra )
	{
		Send( new[] { "CPI", csid, appName, type, extra } );
	}

	public static void CPA( string csid, string cp, string uid, string sales )
	{
		Send( new[] { "CPA", csid, cp, uid, sales } );
	}

	static void Send( string[] report )
	{
		sentReports.Add( report );
		Debug.Log( "eeaf: " + string.Join( ",", report ) );
	}
}
