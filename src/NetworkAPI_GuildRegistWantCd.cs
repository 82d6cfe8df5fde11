/*
 * Registers the player's recruitment interest code with guild/registWantCd. Run sends the player's
 * user id and want_cd as strings through the base Run. OnSuccess stores nothing and OnError defers
 * to the base class, so this class keeps nothing from the response itself.
 */
using System.Collections;


/// <summary>
/// 「ギルド勧誘関心事登録」API.
/// </summary>
public class NetworkAPI_GuildRegistWantCd : NetworkAPI_Base
{
	//--------------------------------------------------------------------------
	//	constructor.
	//--------------------------------------------------------------------------
	public NetworkAPI_GuildRegistWantCd()
	{
	}

	//--------------------------------------------------------------------------
	//	NetworkAPI_Baseのオーバライド.
	//--------------------------------------------------------------------------
	// 送信先URLを取得
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "guild/registWantCd" );
	}
	

	//--------------------------------------------------------------------------
	//	APIコール.
	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	/// <summary>
	/// APIコール.
	/// </summary>
	/// <param name="want_cd">1:スキル重視、2:レベル重視、3:募集メッセージ.</param>
	/// <param name="onCallback">呼び出し時にコールバックする処理.</param>
	//--------------------------------------------------------------------------
	public void Run( int want_cd, System.Action<NetworkAPI_Base> onCallback )
	{
		Hashtable hash = new Hashtable();
		// The request identifies the local player, whose id is read from PlayerManager's data at
		// the moment Run is called.
		hash[ "usr_user_id" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// No -1 check is made here, unlike the edit and search APIs; every value, including -1, is
		// sent as its digits, e.g. 2 becomes "2".
		hash[ "want_cd" ]     = want_cd.ToString();
		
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
	}


	//--------------------------------------------------------------------------
	//	サーバ通信エラー時処理.
	//--------------------------------------------------------------------------
	protected override void OnError(ResponseData resData)
	{
		// Errors go straight to the base handling; nothing extra is done here.
		base.OnError(resData);
	}
}
