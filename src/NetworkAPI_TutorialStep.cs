/*
 * Sends a tutorial step code to the tutorial/step API along with the device's unique code and OS
 * type. Run attaches the real user id and turns on m_useLoginHash only when a logged-in user is
 * present; otherwise it sends 0. The OnSuccess and OnError overrides are empty, so callers see the
 * result only through their callbacks.
 */
using UnityEngine;
using System.Collections;


public class NetworkAPI_TutorialStep : NetworkAPI_Base
{
	public NetworkAPI_TutorialStep()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("tutorial/step");
	}

	public void Run
	(
		int step,
		System.Action<NetworkAPI_Base> successCallback = null,
		System.Action<NetworkAPI_Base> failedCallback = null
	)
	{
		// Reset first so that a reused instance does not keep true from an earlier call.
		m_useLoginHash = false;
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		{
			MyUserData myData = PlayerManager.Instance.GetMyData();
			string loginHash = PlayerManager.Instance.GetLoginHash();
			// All four checks must pass to send the real id. A missing user, an id of 0, or a null
			// or empty login hash falls back to id 0 without the hash.
			if(myData                         != null &&
			   myData.UserId                  != 0    &&
			   loginHash                      != null &&
			   loginHash                      != string.Empty)
			{
				hash["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
				m_useLoginHash = true;
			}
			else
			{
				hash["usr_user_id"] = 0;
				m_useLoginHash = false;
			}
		}
		hash["device_unique_code"] = OokamiUtil.GetOokamiUUID();
		// The step is sent as text; for example, step 12 becomes "12".
		hash["step_cd"]            = step.ToString();
		hash["device_cd"]          = Util.GetOSType();

		this.Run(
			parameter : hash,
			retry : false,
			onSuccess : successCallback,
			onError  : failedCallback,
			showIndicator: false
		);
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
	}
}
