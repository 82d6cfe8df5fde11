/*
 * Keeps a persistent singleton of debug tools with all of its state in static fields. A bitmask
 * decides which log levels reach Unity's console and which overlay features are on. Registered
 * DebugCommandBase objects get a per-frame update and their own GUI pass. The 2D draw calls queue
 * primitives that OnRenderObject draws once in pixel space and then discards. The static lists are
 * created only in the first instance's Awake, so the command, render and queueing methods depend
 * on that Awake having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug機能の管理.
/// </summary>
public class DebugManager : SingletonMonoBehaviour<DebugManager>
{
	//! 数値の定義
	public enum eState
	{
		/// <summary>
		/// Values are single bits so several features can be combined in one uint; bit 0 is not
		/// assigned to any flag.
		/// </summary>
		EnableDebug_None				= 0,					//!< None.
		EnableDebug_Log					= 1 << 1,				//!< Debug.Logでの出力を有効にする.
		EnableDebug_LogWarning			= 1 << 2,				//!< Debug.LogWarningでの出力を有効にする.
		EnableDebug_LogError			= 1 << 3,				//!< Debug.LogErrorでの出力を有効にする.
		EnableDebug_LogException		= 1 << 4,				//!< Debug.LogExceptionの出力を有効にする.

		EnableDebug_DrawLog				= 1 << 5,				//!< ログ表示を有効にする.
		EnableDebug_CommandInput		= 1 << 6,				//!< コマンド入力を有効にする.

		EnableDebug_DispFps				= 1 << 7,				//!< Fpsの表示を有効にする.
		EnableDebug_DispMemory			= 1 << 8,				//!< Memoryの表示を有効にする
		EnableDebug_DispSubMemory		= 1 << 9,				//!< サブ情報の表示を有効にする.
		EnableDebug_DispGC				= 1 << 10,				//!< GC時間を有効にする.
		EnableDebug_DispBuildTime		= 1 << 11,				//!< ビルド時間を表示を有効にする.

		/// <summary>
		/// Combined masks: DispAll sets bits 5 to 11 and LogAllOn sets bits 1 to 4, which is
		/// 2+4+8+16 = 30.
		/// </summary>
		EnableDebug_DispAll				= EnableDebug_DispFps | EnableDebug_DispMemory | EnableDebug_DispSubMemory | EnableDebug_DispGC | EnableDebug_DispBuildTime,	//!< 全ての表示を有効にする.
		EnableDebug_LogAllOn			= EnableDebug_Log | EnableDebug_LogWarning | EnableDebug_LogError | EnableDebug_LogException,	//!< 全てのログを有効にする
	};

	/// <summary>
	/// ログ用のデータ.
	/// </summary>
	class LogData
	{
		/// <summary>
		/// The cap addLog checks before it appends each entry.
		/// </summary>
		public enum LOG_DATA_MAX
		{
			VALUE	= 100,		//!< ログの数の最大値.
		};

		//! コンストラクタ.
		public LogData( Color color, string strMessage )
		{
			this.color	= color;
			str			= strMessage;
		}

		//! プロパティ.
		public Color	color	{ get; set; }						//!< 色.
		public string	str		{ get; set; }						//!< 文字.
	};

	#region member.

	/// <summary>
	/// Symbol named by every Conditional attribute below; calls to those methods are left out of
	/// any build where CL_DEVELOP is not defined at the call site.
	/// </summary>
	private const string CONDITIONAL_CL_DEVELOP = "CL_DEVELOP";		//!< CL_DEVELOPの

	/// <summary>
	/// Starts with all four log levels on and every display, log-drawing and command-input flag
	/// off.
	/// </summary>
	static uint s_uState = ( uint ) DebugManager.eState.EnableDebug_LogAllOn;	//!< ステート.

	/// <summary>
	/// Created in the first instance's Awake; until then it is null, and methods that use it
	/// without a null check would throw.
	/// </summary>
	static List< DebugCommandBase > s_DebugCommandList	= null;	//!< コマンドリスト.
	static List< LogData >			s_logDataList		= null;	//!< ログリスト.

	//! 描画用
	static Vector2		s_ScrollViewVector		= Vector2.zero;	//!< 画面スクロール処理用.
	/// <summary>
	/// Holds the contents of the command text field from one OnGUI call to the next;
	/// CheckDebugCommand expects it to begin with the "//d" prefix.
	/// </summary>
	static string		s_stDebugCommandText	= "//d ";		//!< デバッグのコマンドの文字列.
	/// <summary>
	/// Single shared material built once in Awake and passed to every queued primitive's Draw.
	/// </summary>
	static Material		s_DebugPrimitiveMaterial= null;		//!< マテリアル.

	/// <summary>
	/// Filled by the Draw*2D methods during the frame and emptied by OnRenderObject after drawing.
	/// </summary>
	static List< DbgPrimitive>	s_Primitive2DList	= null;	//!< 2D用のプリミティブ.
	#endregion

	//--------------------------------------------------
	void Awake()
	{
		// Records whether an instance already existed before the base singleton logic runs, so the
		// setup below runs only when this object becomes the instance for the first time.
		bool bResult = isInstance;

		base.Awake();

		// 初めてインスタンスになった場合.
		if( !bResult && isInstance )
		{
			// Keeps the manager, and with it the static lists and material, alive across scene
			// loads.
			DontDestroyOnLoad ( this );

			// Built in white; each primitive receives this same material when it is drawn.
			s_DebugPrimitiveMaterial	= createDebugPrimitiveMaterial(Color.white);
			
			s_logDataList	= new List< LogData>();
			s_DebugCommandList = new List< DebugCommandBase>();
			s_Primitive2DList = new List<DbgPrimitive>();

			// Adds the profiling component to this same GameObject, so it shares the manager's
			// lifetime.
			gameObject.AddComponent< DebugProfileStats>();
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	void Start()
	{
		
	}

	//--------------------------------------------------
	/// <summary>
	/// 更新.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	void Update()
	{
		// Commands advance in registration order, using TimeManager's delta time rather than
		// Unity's Time.
		for( int i = 0; i < s_DebugCommandList.Count; ++i )
		{
			s_DebugCommandList[ i ].UpDate( TimeManager.deltaTime );
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// OnRender.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	void OnRenderObject()
	{

		Material mat = s_DebugPrimitiveMaterial;

		// With nothing queued, no pass is set and no GL matrices are pushed.
		if (s_Primitive2DList.Count >= 1)
		{
			mat.SetPass(0);

			GL.PushMatrix();

			// for 2D
			GL.LoadOrtho();
			// Sets up pixel coordinates with (0,0) at the bottom-left of the viewport, which is
			// why the Draw*2D helpers flip y before queuing.
			GL.LoadPixelMatrix();
			GL.Viewport(new Rect(0, 0, Screen.width, Screen.height));
			
			for (int i = 0; i < s_Primitive2DList.Count; ++i)
			{
				s_Primitive2DList[i].Draw(mat);
			}

			// After this clear, a later OnRenderObject with no new Draw*2D calls draws nothing, so
			// each call is shown for a single render.
			s_Primitive2DList.Clear();

			GL.PopMatrix();
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 描画.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	void OnGUI()
	{
		// window
		GUI.BeginGroup(new Rect(0, 0, Screen.width, Screen.height));

		// Buttonの表示座標.
		float fCommandButtonY	= 60.0f * ( Screen.height / 960.0f );
		// Scales against a 640x960 layout; on a 1280x1920 screen the Enter button becomes 300 by
		// 120 pixels in the bottom-right corner.
		float fCommandButtonX	= 150.0f * ( Screen.width / 640.0f );

		// Enterキーを押されていなければButtonを表示する.
		if( IsEnableState( eState.EnableDebug_CommandInput ) )
		{
			// Submitting counts only when Return is pressed while the text field named by
			// SetNextControlName below has focus.
			bool bCommand = ( ( Event.current.type == EventType.KeyDown )
							&&( Event.current.keyCode == KeyCode.Return )
							&&( GUI.GetNameOfFocusedControl() == "DebugCommand" ) );

			if( bCommand == false )
			{
				// The button is drawn only when Return did not already submit, and clicking it
				// also counts as submitting.
				if( GUI.Button( new Rect( Screen.width - fCommandButtonX, Screen.height - fCommandButtonY, fCommandButtonX, fCommandButtonY ), "Enter" ) )	// if there is a button.
				{
					bCommand = true;
				}
			}

			if( bCommand )
			{
			}
		}

		if( IsEnableState( eState.EnableDebug_CommandInput ) )
		{
			// Names the next control so the focus check above can match it; the text field keeps
			// at most 100 characters.
			GUI.SetNextControlName( "DebugCommand" );

			// input text.
			s_stDebugCommandText = GUI.TextField( new Rect( 0, Screen.height - fCommandButtonY,
															Screen.width - fCommandButtonX, fCommandButtonY ),
															s_stDebugCommandText, 100 );
		}

		// window end
		GUI.EndGroup();

		// Commands draw their GUI after the group is closed, so their coordinates are relative to
		// the full screen rather than the group.
		for ( int i = 0; i < s_DebugCommandList.Count; ++i)
		{
			s_DebugCommandList[i].OnGui();
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// コマンドリストへの登録.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public void EntryDebugCommand(DebugCommandBase inst )
	{
		// Order of registration matters: CheckDebugCommand takes the first name match and falls
		// back to index 0.
		s_DebugCommandList.Add( inst );
	}

	//--------------------------------------------------
	/// <summary>
	/// コマンドチェック.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	private void CheckDebugCommand()
	{
		// ↓のように1個スペースを空けたら次の文字列に入るようになっている.

		// コマンド文字列を分割.
		string[] stSplits = s_stDebugCommandText.Split( new char[]{ ' ' } );

		// 分割してるコマンドデータが「//d」と「ディレクトリ名」の2個以上でなければ.
		if( stSplits.Length < 2 )
		{
			// A command needs at least the prefix and one more word separated by single spaces;
			// repeated spaces yield empty words.
			return;
		}
		// 分割してるコマンドデータが「//d」
		if( stSplits[ 0 ] != "//d" )
		{
			return;
		}

		//--------------------------------------------------
		// ディレクトリ名以降を見て最初に当てはまる親のディレクトリ名を検索する.
		int iCommandNumber = -1;
		// The first command whose GetName equals the second word is chosen.
		for( int nLoopX = 0 ; nLoopX < s_DebugCommandList.Count ; ++nLoopX )
		{
			if( stSplits[ 1 ] == s_DebugCommandList[ nLoopX ].GetName() )
			{
				iCommandNumber = nLoopX;
				break;
			}
		}

		// コマンドが見つからない時は-1が返っているので、先頭のコマンドを使う.
		if( iCommandNumber == -1 )
		{
			// When no name matches, the first registered command gets the input, and only the
			// "//d" word is stripped, so for "//d 3 4" it receives ["3","4"].
			iCommandNumber = 0;
		}
		
		//--------------------------------------------------
		// //元々のテキスト 文字列数.
		int iCommandCount = ( iCommandNumber == 0 )? 1 : 2;

		// 実際のコマンド入力時の 文字列数. 
		int iDebugCommandSplitCount = stSplits.Length - iCommandCount;
		// Arguments are the words after the prefix, plus the name when a command other than index
		// 0 matched; "//d move 3 4" matching index 2 yields ["3","4"], while a name match at index
		// 0 leaves the name as the first argument.
		if( iDebugCommandSplitCount <= 0 )
		{
			return;
		}

		// 引数のスペースで分割されたテキスト.
		string[] stSplitCommands = new string[ iDebugCommandSplitCount ];

		int iIndex = 0;
		for( int i = iCommandCount ; i < stSplits.Length ; ++i )
		{
			stSplitCommands[ iIndex ] = stSplits[ i ];
			iIndex ++;
		}

		// A true return from OnMessage is reported through Log, which itself obeys the
		// EnableDebug_Log flag.
		if( s_DebugCommandList[ iCommandNumber ].OnMessage( stSplitCommands ) )
		{
			DebugManager.Log("OnMessage TRUE");
			return;
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// ログを表示.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	private void DrawLog()
	{
		if( IsEnableState( eState.EnableDebug_DrawLog ) == false )
		{
			return;
		}

		// 文字列を連結される.
		string strLogData = string.Empty;
		// Walks backwards so the newest entry is at the top of the text area.
		for ( int i = s_logDataList.Count - 1; i >= 0; --i )
		{
			strLogData = strLogData + s_logDataList[ i ].str + "\n";
		}

		// Sizes scale by screen height only against 960; at 960 pixels the log area is 300 high
		// and sits just above the 60-pixel command row, at y = 600.
		float fBias				= (float)( Screen.height / 960.0f );
		float fInputFieldSize	= 300.0f * fBias;
		float fCommandButtonY	= 60.0f * fBias;

		// The content rect is taller than the visible rect, giving up to 1500 scaled pixels of
		// scrollable log.
		Rect rectVeiw	= new Rect( 0.0f, 0.0f, Screen.width, 1500.0f * fBias );
		Rect rectDraw	= new Rect( 0.0f, Screen.height - fInputFieldSize - fCommandButtonY, Screen.width, fInputFieldSize );

		s_ScrollViewVector	= GUI.BeginScrollView( rectDraw, s_ScrollViewVector, rectVeiw );
		strLogData			= GUI.TextArea( rectVeiw, strLogData );
		GUI.EndScrollView();
	}

	//--------------------------------------------------
	/// <summary>
	/// 有効になっているかの判定.
	/// </summary>
	public static bool IsEnableState( eState state )
	{
		// The bit test itself is done by Util.IsBit on the current state.
		return Util.IsBit( s_uState, ( uint )state );
	}

	//--------------------------------------------------
	/// <summary>
	/// 有効にするように指定する.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void SetEnableState( eState state )
	{
		// Turns on the given flag bits in the shared state through Util.SetBit; like
		// ResetEnableState, calls to it are removed where CL_DEVELOP is undefined.
		Util.SetBit( ref s_uState, ( uint )state );
	}

	//--------------------------------------------------
	/// <summary>
	/// 無効にするように指定する.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void ResetEnableState( eState state )
	{
		Util.ResetBit( ref s_uState, ( uint )state );
	}

	//--------------------------------------------------
	// 標準.
	//--------------------------------------------------
	//! @name 標準.
	//@{

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void Break()
	{
		Debug.Break();
	}

	/// <summary>
	/// Each Log method checks its own flag first; a null message throws on ToString before anything
	/// reaches Unity.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void Log( object strMessage )
	{
		if( IsEnableState( eState.EnableDebug_Log ) )
		{
			Debug.Log( strMessage.ToString() );
		}
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void LogWarning( object strMessage )
	{
		if( IsEnableState( eState.EnableDebug_LogWarning ) )
		{
			Debug.LogWarning( strMessage.ToString() );
		}
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void LogError( object strMessage )
	{
		if( IsEnableState( eState.EnableDebug_LogError ) )
		{
			Debug.LogError( strMessage.ToString() );
		}
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void LogException( System.Exception exception )
	{
		if( IsEnableState( eState.EnableDebug_LogException ) )
		{
			Debug.LogException( exception );
		}
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void LogException( System.Exception exception, UnityEngine.Object context )
	{
		if( IsEnableState( eState.EnableDebug_LogException ) )
		{
			Debug.LogException( exception, context );
		}
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void Assert( bool isError )
	{
		if( isError )
		{
		}
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void AssertMsg( bool isError, string strMessage )
	{
		if( isError )
		{
		}
	}

	// Debug用のメッセージの追加.
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	private static void addLog( Color color , string strMessage )
	{
		// The oldest entry is dropped only once more than 100 entries are held, so after many
		// calls the list settles at 101 entries.
		if( s_logDataList.Count > ( int )LogData.LOG_DATA_MAX.VALUE )
		{
			s_logDataList.RemoveAt( 0 );
		}

		// 先頭にログの種類のタイプを着ける.
		string strMsg = "[log] ";
		// The prefix is chosen by exact color equality with Unity's named colors; green marks
		// exceptions and any other color gets "[log] ".
		if( color == Color.red )
		{
			strMsg = "[err] ";
		}
		else if( color == Color.yellow )
		{
			strMsg = "[war] ";
		}
		else if( color == Color.green )
		{
			strMsg = "[Exception] ";
		}

		strMessage = strMsg + strMessage;

		s_logDataList.Add( new LogData( color, strMessage ) );
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void clearLog()
	{
		// Guards against a call made before Awake has created the list.
		if( s_logDataList == null )
		{
			return;
		}

		s_logDataList.Clear();
	}

	//! 【既存】
	public static bool isDebugBuild { get{ return Debug.isDebugBuild; } }

	/// <summary>
	/// These wrap Debug.DrawLine and Debug.DrawRay, which draw in world space, unlike the
	/// pixel-space Draw*2D queue.
	/// </summary>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0.0f, bool depthTest = true)
	{
		Debug.DrawLine( start, end, color, duration, depthTest );
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0.0f, bool depthTest = true)
	{
		Debug.DrawRay( start, dir, color, duration, depthTest );
	}

	// 必要に応じて、エディター以外をとる.
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void DisplayDialog( string title, string msg, string btn0, string btn1, ref bool bResult )
	{

	}

	// 必要に応じて、エディター以外をとる.
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void DisplayDialogComplex( string title, string message, string ok, string cancel, string alt , ref int nResult )
	{
	}
	//@}

	/// <summary>
	/// Debug用のマテリアル.
	/// </summary>
	/// <returns>マテリアル.</returns>
	private Material createDebugPrimitiveMaterial(Color color)
	{
		// Builds a fixed-function shader from source, with alpha blending, depth writes and a
		// depth offset, and bakes the given color's channels into _Color's default.
		return new Material("Shader \"Lines/Background\" { Properties { _Color (\"Main Color\", Color) = (" + color.r + "," + color.g + "," + color.b + "," + color.a + ") } SubShader { Pass { ZWrite on Blend SrcAlpha OneMinusSrcAlpha Colormask RGBA Lighting Off Offset 1, 1 Color[_Color] }}}");
	}

	/// <summary>
	/// 2Dでの描画.
	/// </summary>
	/// <param name="pos1">座標1.</param>
	/// <param name="pos2">座標2.</param>
	/// <param name="color">色.</param>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void DrawLine2D(Vector2 pos1, Vector2 pos2, Color color)
	{
		// Unlike the other 2D helpers, the line takes raw pixel coordinates with the origin at the
		// bottom-left, without centering or a y flip.
		DbgLine2D line2D = new DbgLine2D();
		line2D.m_Color = color;
		line2D.m_Pos1 = new Vector3(pos1.x, pos1.y, 0.0f);
		line2D.m_Pos2 = new Vector3(pos2.x, pos2.y, 0.0f);
		s_Primitive2DList.Add(line2D);
	}

	/// <summary>
	/// 2Dでの描画.
	/// </summary>
	/// <param name="pos">中心座標.</param>
	/// <param name="fWidth">幅.</param>
	/// <param name="fHeight">高さ.</param>
	/// <param name="color">色.</param>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void DrawLineRect2D(Vector2 pos, float fWidth, float fHeight, Color color)
	{
		// Converts from a screen-centered position where positive y points down into bottom-left
		// pixel space; on a 640x960 screen, (100, 200) becomes (420, 280).
		pos.x += (Screen.width>>1);
		pos.y = -pos.y + (Screen.height >> 1);
		
		// The given position is the center, so the corners lie half the width and half the height
		// away on each side.
		float fWidthBias = fWidth * 0.5f;
		float fHeightBias = fHeight * 0.5f;

		DbgLineRect2D rect = new DbgLineRect2D();
		rect.m_Color	= color;
		rect.m_Pos1		= new Vector3( pos.x - fWidthBias, pos.y - fHeightBias, 0 );
		rect.m_Pos2		= new Vector3( pos.x - fWidthBias, pos.y + fHeightBias, 0 );
		rect.m_Pos3		= new Vector3( pos.x + fWidthBias, pos.y + fHeightBias, 0 );
		rect.m_Pos4		= new Vector3( pos.x + fWidthBias, pos.y - fHeightBias, 0 );
		
		s_Primitive2DList.Add(rect);
	}

	/// <summary>
	/// 2Dでの描画.
	/// </summary>
	/// <param name="pos">中心座標.</param>
	/// <param name="fWidth">幅.</param>
	/// <param name="fHeight">高さ.</param>
	/// <param name="color">色.</param>
	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void DrawRect2D(Vector2 pos, float fWidth, float fHeight, Color color)
	{
		// Same center-to-pixel conversion as DrawLineRect2D; the halving shift rounds odd screen
		// sizes down, so a width of 641 gives 320.
		pos.x += (Screen.width >> 1);
		pos.y = -pos.y + (Screen.height >> 1);

		float fWidthBias = fWidth * 0.5f;
		float fHeightBias = fHeight * 0.5f;

		DbgRect2D rect = new DbgRect2D();
		rect.m_Color	= color;
		rect.m_Pos1		= new Vector3( pos.x - fWidthBias, pos.y - fHeightBias, 0);
		rect.m_Pos2		= new Vector3( pos.x - fWidthBias, pos.y + fHeightBias, 0);
		rect.m_Pos3		= new Vector3( pos.x + fWidthBias, pos.y + fHeightBias, 0);
		rect.m_Pos4		= new Vector3( pos.x + fWidthBias, pos.y - fHeightBias, 0);
		
		s_Primitive2DList.Add(rect);
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void DrawLineCircle2D(Vector2 pos, float fR, Color color)
	{
		// The center is converted as in the rect helpers, while the radius fR is passed through
		// unchanged in pixels.
		pos.x += (Screen.width >> 1);
		pos.y = -pos.y + (Screen.height >> 1);

		DbgLineCircle2D circle = new DbgLineCircle2D();
		circle.m_Color	= color;
		circle.m_Pos	= new Vector3(pos.x, pos.y, 0);
		circle.m_fR		=fR;
		
		s_Primitive2DList.Add(circle);
	}

	[System.Diagnostics.Conditional(CONDITIONAL_CL_DEVELOP)]
	public static void DrawCircle2D(Vector2 pos, float fR, Color color)
	{
		// Same conversion as DrawLineCircle2D, queuing the DbgCircle2D type instead.
		pos.x += (Screen.width >> 1);
		pos.y = -pos.y + (Screen.height >> 1);

		DbgCircle2D circle = new DbgCircle2D();
		circle.m_Color	= color;
		circle.m_Pos	= new Vector3(pos.x, pos.y, 0);
		circle.m_fR		=fR;
		
		s_Primitive2DList.Add(circle);
	}
}
