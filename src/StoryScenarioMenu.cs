/*
 * Sets up a story menu screen that registers itself under the StoryMenu screen state and may fade
 * the screen once it has come in. The static Prepare loads one scenario's master data and stores
 * the next scene, scenario id and story type as scene transfer data, returning false when the
 * scenario has no rows.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ストーリーシナリオ再生用のメニュー.
/// </summary>
public class StoryScenarioMenu : QuestStoryMenu
{
	protected override void SetInfoMySelf()
	{
		SetScreenNo( SceneManager.eScreenState.StoryMenu );
		// Only this screen is preloaded; SetPreLoadList adds nothing.
		m_PreLoadList.Add( m_ScreenNo );
	}

	protected override void SetPreLoadList()
	{
	}
	
	protected override void CompleteScreenInHandler( OnComplete _callback )
	{
		// The callback runs before the fade check, so completion never waits on the fade.
		_callback();

		object fade = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "ExtraFade", true );
		if ( fade != null ) {
			SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView( false, true, null, 1.0f, false );
		}
	}

	//--------------
	//ヘルパーメソッド
	//--------------
	public static bool Prepare( int nextScene, int scenarioId, eStoryType type )
	{
		MasterStoryScenario.ReleaseAndCreate( scenarioId );
		List<MasterStoryScenario.MasterStoryScenarioData> scenarioData = MasterStoryScenario.Get( scenarioId.ToString() );
		// Returning here leaves the transfer data unset for a missing scenario.
		if( scenarioData == null || scenarioData.Count == 0 ){
			return false;
		}

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "NextScene", nextScene );
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "ScenarioID", scenarioId );

		int bgmId;
		// The first row decides the music; text that fails to parse, such as "abc", gives -1.
		if ( !int.TryParse( scenarioData[ 0 ].story_bgm, out bgmId ) ){
			bgmId = -1;
		}
		StoryScene.PrepareBgm( bgmId );
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "StoryType", type );

		return true;
	}
}
