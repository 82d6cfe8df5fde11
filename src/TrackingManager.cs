/*
 * Starts the Partytrack library with the app id and key from shared constants when this singleton
 * starts. Each event method then sends one fixed event name to it.
 */
using UnityEngine;

/// <summary>
/// PartyTrack（解析）へのイベント送信。イベント名は各メソッド名の PartyTrackEvent の後ろ（例: UserRegister1）。
/// </summary>
public class TrackingManager : SingletonMonoBehaviour<TrackingManager>
{
	void Start()
	{
		Partytrack.start(OokamiConst.PARTYTRUCK_APP_ID, OokamiConst.PARTYTRACK_APP_KEY);
	}

	#region イベント
	/// <summary>
	/// Each method sends a literal event name with no parameters, so renaming a method does not
	/// change the event that is sent.
	/// </summary>
	public void PartyTrackEventUserRegister1()		{ Partytrack.sendEvent("UserRegister1"); }
	public void PartyTrackEventUserRegister2()		{ Partytrack.sendEvent("UserRegister2"); }
	public void PartyTrackEventUserRegisterRetry()	{ Partytrack.sendEvent("UserRegisterRetry"); }
	public void PartyTrackEventTutorialStart3()		{ Partytrack.sendEvent("TutorialStart3"); }
	public void PartyTrackEventTutorialFullSkip()	{ Partytrack.sendEvent("TutorialFullSkip"); }
	public void PartyTrackEventStoryStart1()		{ Partytrack.sendEvent("StoryStart1"); }
	public void PartyTrackEventQuest1End2()			{ Partytrack.sendEvent("Quest1End2"); }
	public void PartyTrackEventQuest2End2()			{ Partytrack.sendEvent("Quest2End2"); }
	public void PartyTrackEventPartyMakeEnd1()		{ Partytrack.sendEvent("PartyMakeEnd1"); }
	public void PartyTrackEventTopMemoryShortage()	{ Partytrack.sendEvent("TopMemoryShortage"); }
	#endregion
}
