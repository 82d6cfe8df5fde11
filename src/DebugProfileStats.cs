/*
 * Averages FPS over half-second windows in Update. OnGUI then stacks one label for each enabled
 * DebugManager flag: FPS, managed heap size and generation-0 collection count.
 */
using UnityEngine;

/// <summary>
/// プロファイル情報（FPS、メモリ、GC回数）の計測と表示。DebugManagerの表示フラグが有効な項目だけを表示する
/// </summary>
public class DebugProfileStats : MonoBehaviour
{
	/// <summary>FPSの計測間隔、秒</summary>
	private const float UPDATE_INTERVAL = 0.5f;

	private float m_fAccumTime = 0.0f;
	private int m_nFrames = 0;
	private float m_fFps = 0.0f;

	void Update()
	{
		// 計測間隔ごとの平均FPS
		m_fAccumTime += Time.unscaledDeltaTime;
		++m_nFrames;
		if( m_fAccumTime >= UPDATE_INTERVAL )
		{
			// Unscaled time keeps the reading independent of time scale; for example, 30 frames in
			// 0.5 s gives 60 fps.
			m_fFps = m_nFrames / m_fAccumTime;
			m_fAccumTime = 0.0f;
			m_nFrames = 0;
		}
	}

	void OnGUI()
	{
		// 640x960基準で拡縮
		float r = Screen.height / 960.0f;
		float y = 0.0f;
		// Row height is 24 on a 960-pixel-tall screen and 48 on a 1920 one. y only advances for
		// rows that are shown, so enabled rows stay packed at the top.
		float h = 24.0f * r;

		if( DebugManager.IsEnableState( DebugManager.eState.EnableDebug_DispFps ) )
		{
			GUI.Label( new Rect( 0, y, Screen.width, h ), "FPS:" + m_fFps.ToString( "0.0" ) );
			y += h;
		}
		if( DebugManager.IsEnableState( DebugManager.eState.EnableDebug_DispMemory ) )
		{
			GUI.Label( new Rect( 0, y, Screen.width, h ), "Mem:" + ( System.GC.GetTotalMemory( false ) / 1024 ) + "KB" );
			y += h;
		}
		if( DebugManager.IsEnableState( DebugManager.eState.EnableDebug_DispGC ) )
		{
			GUI.Label( new Rect( 0, y, Screen.width, h ), "GC:" + System.GC.CollectionCount( 0 ) );
		}
	}
}
