/*
 * Debug overlay that lives across scene loads once it becomes the singleton instance. With the fps
 * display state enabled and a PlayerManager present, OnGUI draws the target frame rate, user id
 * and guild id in a label scaled to screen height. The other methods are marked Conditional on
 * CL_DEBUG. They switch the tap guard with the command-input state and map a preset index to a
 * combination of DebugManager display flags.
 */
using UnityEngine;

[RequireComponent(typeof(DebugManager))]
public class OokamiDebugManager : SingletonMonoBehaviour<OokamiDebugManager> {
	private int m_nDebugDispIdx = 0;
	public bool m_IsKeyboardSetting { get; set; }

	private void Awake() {
		// Remembers whether an instance existed before base.Awake, so DontDestroyOnLoad runs only
		// when this call is the one that created the singleton.
		bool a = SingletonMonoBehaviour<OokamiDebugManager>.isInstance;
		base.Awake();
		if( !a && SingletonMonoBehaviour<OokamiDebugManager>.isInstance == true ) {
			DontDestroyOnLoad( this );
		}
	}

	[System.Diagnostics.Conditional("CL_DEBUG")]
	private void Start() {}

	[System.Diagnostics.Conditional("CL_DEBUG")]
	private void Update() {
		if( InputManager.touchCount >= 4 && InputManager.IsTouch( 3 ) ) {
		}
		if( InputManager.IsDoubleTap( 2 ) ) {
		}
	}

	[System.Diagnostics.Conditional("CL_DEBUG")]
	private void OnGUI() {
		// Sizes scale with screen height against 960: at 1920 pixels r is 2, so the font is 48.
		float r = Screen.height / 960f;
		GUIStyle w_styleL = new GUIStyle( "label" );
		w_styleL.fontSize		= (int)( 24f * r );
		w_styleL.alignment		= TextAnchor.UpperLeft;
		w_styleL.normal.textColor = Color.white;
		if( SingletonMonoBehaviour<PlayerManager>.isInstance == true && DebugManager.IsEnableState( DebugManager.eState.EnableDebug_DispFps ) ) {
			MyUserData w_myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
			if( w_myData != null ) {
				long w_nGuildID = 0;
				// A player with no guild shows guild_id 0.
				if( GuildDataManager.GetGuildData() != null ) {
					w_nGuildID = GuildDataManager.GetGuildData().m_nId;
				}
				string w_str = "tfr:" + Application.targetFrameRate + " user_id:" + w_myData.UserId + " guild_id:" + w_nGuildID;
				// Screen.width << 1 divided by 8 is a quarter of the width, so on a 1080-wide
				// screen the label starts at x 270.
				GUI.Label( new Rect( ( Screen.width << 1 ) / 8, (int)( 24f * r ), Screen.width, w_styleL.fontSize + 12 ), w_str, w_styleL );
			}
		}
	}

	[System.Diagnostics.Conditional("CL_DEBUG")]
	private void ChangeDebugCommandEnable() {
		if( DebugManager.IsEnableState( DebugManager.eState.EnableDebug_CommandInput ) == true ) {
			SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
		} else {
			SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();
		}
	}

	[System.Diagnostics.Conditional("CL_DEBUG")]
	private void ChangeDebugDisp( int nPlus ) {
		int w_Idx = m_nDebugDispIdx + nPlus;
		// Wraps the index into 0 to 4: minus 1 becomes 4 and 5 becomes 0.
		if( w_Idx < 0 ) {
			w_Idx = 4;
		} else if( w_Idx >= 5 ) {
			w_Idx = 0;
		}
	}

	[System.Diagnostics.Conditional("CL_DEBUG")]
	private void SetDebugDisp( int idx ) {
		m_nDebugDispIdx = idx;
		DebugManager.eState w_state = DebugManager.eState.EnableDebug_None;
		// Presets 0 to 2 share command input, fps, API, download and debug-command displays; 0
		// adds remote, 2 adds the BGM test, 3 enables all, and any other index leaves none.
		switch( m_nDebugDispIdx ) {
			case 0:	/* リモート、API */
				w_state =	DebugManager.eState.EnableDebug_CommandInput |
							DebugManager.eState.EnableDebug_DispFps |
							DebugManager.eState.EnableDebug_DispApi |
							DebugManager.eState.EnableDebug_DispRemote |
							DebugManager.eState.EnableDebug_DispDownload |
							DebugManager.eState.EnableDebug_DispDebugCmd;
				break;
			case 1:	/* ダウンロード、API */
				w_state =	DebugManager.eState.EnableDebug_CommandInput |
							DebugManager.eState.EnableDebug_DispFps |
							DebugManager.eState.EnableDebug_DispApi |
							DebugManager.eState.EnableDebug_DispDownload |
							DebugManager.eState.EnableDebug_DispDebugCmd;
				break;
			case 2:	/* BGM、API */
				w_state =	DebugManager.eState.EnableDebug_CommandInput |
							DebugManager.eState.EnableDebug_DispFps |
							DebugManager.eState.EnableDebug_DispApi |
							DebugManager.eState.EnableDebug_DispDownload |
							DebugManager.eState.EnableDebug_DispDebugCmd |
							DebugManager.eState.EnableDebug_DispBgmTest;
				break;
			case 3:	/* 全表示 */
				w_state = DebugManager.eState.EnableDebug_DispAll;
				break;
			default:
				break;
		}
	}

	[System.Diagnostics.Conditional("CL_DEBUG")]
	public static void LogTalderix( string str, int i = -1 ) {
	}
}
