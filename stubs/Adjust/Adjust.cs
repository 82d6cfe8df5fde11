// Stand-in for the Adjust SDK's Adjust, AdjustEvent and AdjustConfig (src/com/adjust/sdk holds the project's own
// enums and IAdjust). trackEvent would send the event to the Adjust servers; there are none here, so the event is
// logged and kept in trackedEvents, where a test can read it.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public class AdjustConfig
	{
	}

	public class AdjustEvent
	{
		public string eventToken;
		public double? revenue;
		public string currency;
		public List<string> callbackList = new List<string>();

		public AdjustEvent( string eventToken )
		{
			this.eventToken = eventToken;
		}

		public void setRevenue( double amount, string currency )
		{
			this.revenue = amount;
			this.currency = currency;
		}

		/// <summary>Adds a key and its value, kept in callbackList as key, value, key, value…</summary>
		public void addCallbackParameter( string key, string value )
		{
			callbackList.Add( key );
			callbackList.Add( value );
		}
	}

	public static class Adjust
	{
		public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

		public static void trackEvent( AdjustEvent adjustEvent )
		{
			if( adjustEvent == null ) {
				Debug.Log( "Adjust: Missing event to track" );
				return;
			}
			trackedEvents.Add( adjustEvent );
			Debug.Log( "Adjust: trackEvent " + adjustEvent.eventToken );
		}
	}
}
