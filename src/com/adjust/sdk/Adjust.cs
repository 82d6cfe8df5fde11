/*
 * Declares Adjust log levels from Verbose (1) to Assert (6), sandbox or production environments,
 * and IAdjust, the calls an implementation provides to start, pause, resume and track events.
 */
using UnityEngine;

namespace com.adjust.sdk
{
	public enum AdjustLogLevel {
		Verbose = 1,
		Debug   = 2,
		Info    = 3,
		Warn    = 4,
		Error   = 5,
		Assert  = 6 
	};

	public enum AdjustEnvironment {
    	Sandbox,
		Production
    };

	public interface IAdjust
	{
		// public methods
		bool isEnabled ();
		void onPause ();
		void onResume ();
		void setEnabled (bool enabled);
		void setOfflineMode (bool enabled);
		void start (AdjustConfig adjustConfig);
		void trackEvent (AdjustEvent adjustEvent);
		void setDeviceToken (string deviceToken);
		void setReferrer (string referrer);
	}

}
