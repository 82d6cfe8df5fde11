/*
 * Fetches the player's guild join requests from guild/requestList, filtered by
 * guild_join_request_cd. Run sends the request through the base class, and OnSuccess keeps nothing
 * itself. GetData reads the base's stored response in m_baseResData, so it has to be called after
 * the response has arrived. It turns that response into GuildJoinRequestData objects.
 */
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 「ギルド参可能画面」API.
/// </summary>
public class NetworkAPI_GuildRequestList : NetworkAPI_Base
{
	//--------------------------------------------------------------------------
	//	constructor.
	//--------------------------------------------------------------------------
	public NetworkAPI_GuildRequestList()
	{
	}

	//--------------------------------------------------------------------------
	//	NetworkAPI_Baseのオーバライド.
	//--------------------------------------------------------------------------
	// 送信先URLを取得
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "guild/requestList" );
	}
	

	//--------------------------------------------------------------------------
	//	APIコール.
	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	/// <summary>
	/// APIコール.
	/// </summary>
	/// <param name="guild_join_request_cd">ギルド参加可否フラグ 1:現在出しているもの 2:出した事があるもの.</param>
	/// <param name="onCallback">呼び出し時にコールバックする処理.</param>
	//--------------------------------------------------------------------------
	public void Run( int guild_join_request_cd, System.Action<NetworkAPI_Base> onCallback )
	{
		Hashtable hash = new Hashtable();
		hash[ "usr_user_id" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// The code is sent as given, e.g. 1 becomes "1"; no sentinel value is treated specially.
		hash[ "guild_join_request_cd" ]     = guild_join_request_cd.ToString();
		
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
		base.OnError(resData);
	}
	
	//==========================================================================
	// メソッド.
	//==========================================================================
	//--------------------------------------------------------------------------
	/// <summary>
	/// 通信にて持ってきたギルド情報を取得する.
	/// </summary>
	/// <returns>ギルド情報のリスト.</returns>
	//--------------------------------------------------------------------------
	public List<GuildJoinRequestData> GetData()
	{
		// A new list is built on each call; when IsError is true it stays empty, so a failed
		// request yields an empty list rather than null.
		List<GuildJoinRequestData> dataList = new List<GuildJoinRequestData>();
		if( !IsError() )
		{
			//	共通レスポンスデータ取得.
			Dictionary<string,object> res = m_baseResData.GetResult();

			// The result must contain join_request_list: a missing key throws from the Dictionary
			// indexer, and a value of another type gives null, which the foreach then cannot
			// iterate.
			List<object> guildDataList = res[ "join_request_list" ] as List<object>;
			// The foreach casts each element to Dictionary<string,object>, so any other element
			// type throws InvalidCastException; entries are parsed in the order the server sent
			// them.
			foreach( Dictionary<string,object> data in guildDataList )
			{
				dataList.Add( GuildJoinRequestData.Parse( data ) );
			}
		}

		return dataList;
	}
}
