/*
 * Requests the player's guild details from guild/info and, on success, passes the whole result to
 * GuildDataManager.ParseResponceData. Run and RunErrorNonCheck differ only in a flag that _Run
 * saves in m_isErrorCheck before sending. OnError reads that flag later to decide whether the base
 * error handling runs.
 */
using System.Collections;


/// <summary>
/// 「ギルド詳細情報」API.
/// </summary>
public class NetworkAPI_GuildInfo : NetworkAPI_Base
{
	/// <summary>
	/// Set on every request and read only in OnError; a later call on the same instance overwrites
	/// it.
	/// </summary>
	private bool m_isErrorCheck;

	//--------------------------------------------------------------------------
	//	constructor.
	//--------------------------------------------------------------------------
	public NetworkAPI_GuildInfo()
	{
	}

	//--------------------------------------------------------------------------
	//	NetworkAPI_Baseのオーバライド.
	//--------------------------------------------------------------------------
	// 送信先URLを取得
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "guild/info" );
	}



	//--------------------------------------------------------------------------
	//	APIコール.
	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	/// <summary>
	/// APIコール.
	/// </summary>
	/// <param name="onCallback">呼び出し時にコールバックする処理.</param>
	//--------------------------------------------------------------------------
	public void Run( System.Action<NetworkAPI_Base> onCallback )
	{
		_Run( true, onCallback );
	}

	public void RunErrorNonCheck( System.Action<NetworkAPI_Base> onCallback )
	{
		// Sends the same request as Run, but an error response then skips base.OnError in the
		// override below.
		_Run( false, onCallback );
	}
	
	private void _Run( bool isErrorCheck, System.Action<NetworkAPI_Base> onCallback )
	{
		m_isErrorCheck = isErrorCheck;
		Hashtable hash = new Hashtable();
		hash[ "usr_user_id" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		
		Run( hash, true, onCallback, onCallback, true, string.Empty, null, null, true, false, false );
	}

	
	//--------------------------------------------------------------------------
	//	レスポンス.
	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	/// <summary>
	/// サーバ通信成功時処理.
	/// </summary>
	/// <param name="resData">通信のレスポンスデータ.</param>
	//--------------------------------------------------------------------------
	protected override void OnSuccess(ResponseData resData)
	{
		GuildDataManager.ParseResponceData( resData.GetResult() );
	}


	//--------------------------------------------------------------------------
	//	サーバ通信エラー時処理.
	//--------------------------------------------------------------------------
	protected override void OnError(ResponseData resData)
	{
		 // With the flag false the override does nothing, so any error handling the base class
		 // would do is skipped for this response.
		 if( m_isErrorCheck )
		 {
			 base.OnError(resData);
		 }
	}
}
