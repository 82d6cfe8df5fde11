/*
 * Keeps the device awake while the screen is touched: each frame a touch resets an idle timer and
 * forces NeverSleep, and after 60 seconds without touch the system sleep setting returns, except
 * on download screens.
 */
using UnityEngine;
//-----------------------------------------
// スリープ制御
// 
// タッチ中はスリープさせず、タッチが無い状態が SLEEP_TIMEOUT_SEC 続いたら
// スリープ設定をシステム設定に戻す
// ダウンロード中はシステム設定に戻さない
//-----------------------------------------
public class SleepTimeOutManager : SingletonMonoBehaviour<SleepTimeOutManager>
{
	#region Constant Variables

	/////////////////////////////////////////////////////////////////////////////////
	//										変数宣言
	/////////////////////////////////////////////////////////////////////////////////

	//-----------------------------------------
	//スリープ移行までの時間
	private const float SLEEP_TIMEOUT_SEC = 60 * 1.0f;//１分

	#endregion

    #region Variables

	//-----------------------------------------
	//共通処理
	private float m_pastTime;
	/// <summary>
	/// Set by a touch and cleared at timeout; while false, Update only counts time, so sleep
	/// settings stay untouched before the first touch and after a timeout.
	/// </summary>
	private bool m_enable;
    #endregion

    #region Constructor

    public SleepTimeOutManager()
    {
    }

	#endregion
	
    //-------------------------------------------------
	private void Update()
	{
		//-----------------------------------------
		// タッチ感知状態ならタイマーを戻し、スリープしない設定にする
		if( InputManager.touchCount > 0 )
		{
			m_pastTime = 0.0f;
			m_enable = true;
			ScreenInfo.sleepTimeout = SleepTimeout.NeverSleep;
		}
		//タッチ感知以外の状態なら経過時間を取得
		else
		{
			m_pastTime += TimeManager.deltaTime;
		}
		
		//m_enableがtrueの場合のみ次の処理を実行する
		if( !m_enable )
			return;

		//スリープ移行までの経過判定
		if(SLEEP_TIMEOUT_SEC <= m_pastTime)
		{
			// Cleared first so the timeout acts once; on a download screen NeverSleep remains
			// until a later touch restarts the countdown.
			m_enable = false;
			
			//-----------------------------------------
			//ダウンロード中の場合はシステム設定に戻さない
			if( !IsDownloadDataScene() ){
				ScreenInfo.sleepTimeout = SleepTimeout.SystemSetting;
			}
		}
		else
		{
			//-----------------------------------------
			// タイムアウト前はスリープさせない
			ScreenInfo.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}

	//-----------------------------------------
    // ダウンロード中のシーン識別判定
    private bool IsDownloadDataScene()
	{
		//シーンマネージャーが使用状態かどうかの確認処理を実行しない場合オブジェクト参照エラーを引き起こすため
		if(SceneManager.isInstance == false)
			return false;
		
		// Screen numbers are divided by 1000 with integer division, so 7000 to 7999 all give 7 and
		// count as download screens.
		if(SceneManager.Instance.m_CurrentScene == null)
			return false;
		
		//画面IDからシーンIDを求めて区別する
		if((SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo() / 1000) != 7)
			return false;
		
		//ダウンロード中の場合は強制的にスリープ移行を阻止
		return true;
	}
}
