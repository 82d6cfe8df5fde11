/*
 * Searches for joinable guilds through guild/search, using a name filter, three optional numeric
 * filters and a page number. Run builds the request, while OnSuccess and OnError add nothing of
 * their own. GetData reads the base class's stored response afterwards and builds GuildData
 * objects from it. GetData returns null for an error, a missing guild_list or an empty list, so
 * callers must check for null rather than for an empty list.
 */
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 「ギルド参加できるギルド一覧」API.
/// </summary>
public class NetworkAPI_GuildSearch : NetworkAPI_Base
{
	//--------------------------------------------------------------------------
	//	constructor.
	//--------------------------------------------------------------------------
	public NetworkAPI_GuildSearch()
	{
	}

	//--------------------------------------------------------------------------
	//	NetworkAPI_Baseのオーバライド.
	//--------------------------------------------------------------------------
	// 送信先URLを取得
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "guild/search" );
	}
	

	//--------------------------------------------------------------------------
	//	APIコール.
	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	/// <summary>
	/// APIコール.
	/// </summary>
	/// <param name="guild_name">ギルド名 部分一致.</param>
	/// <param name="guild_lv_limit">0:制限なし、1:制限あり.</param>
	/// <param name="guild_policy_cd">1:即時、2:承認、9:指定なし.</param>
	/// <param name="guild_join_process_cd">1:即時、2:承認、9:指定なし.</param>
	/// <param name="page">ページ切り替え</param>
	/// <param name="onCallback">呼び出し時にコールバックする処理.</param>
	//--------------------------------------------------------------------------
	public void Run( string guild_name, int guild_lv_limit, int guild_policy_cd, int guild_join_process_cd, int page, System.Action<NetworkAPI_Base> onCallback )
	{
		Hashtable hash = new Hashtable();
		hash[ "usr_user_id" ]          = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// The name is stored as given, so a null name is not replaced with an empty string here,
		// unlike in the edit API.
		hash[ "guild_name" ]           = guild_name;
		// -1 means the filter is not applied and is sent as an empty string; e.g. guild_policy_cd
		// 9 is sent as "9", and -1 as "".
		hash[ "guild_lv_limit" ]       = ( guild_lv_limit == -1 ) ? string.Empty : guild_lv_limit.ToString();
		hash[ "guild_policy_cd" ]      = ( guild_policy_cd == -1 ) ? string.Empty : guild_policy_cd.ToString();
		hash[ "guild_join_process_cd" ]= ( guild_join_process_cd == -1 ) ? string.Empty : guild_join_process_cd.ToString();
		// The page is always sent as its digits, with no -1 check.
		hash[ "page" ]                 = page.ToString();
		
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
	/// 検索結果のデータのリストを取得する.
	/// </summary>
	/// <returns>ギルド情報のリスト.</returns>
	//--------------------------------------------------------------------------
	public List<GuildData> GetData()
	{
		if( IsError() )
		{
			return null;
		}
		
		//	共通レスポンスデータ取得.
		Dictionary<string,object> res = m_baseResData.GetResult();

		// A result without guild_list gives null, just as an error does.
		if( !res.ContainsKey( "guild_list" ) )
		{
			return null;
		}
		
		List<object> guildDataList = res[ "guild_list" ] as List<object>;
		List<GuildData> dataList = new List<GuildData>();

		// The foreach casts each element to Dictionary<string,object>, so an element of another
		// type throws InvalidCastException.
		foreach( Dictionary<string,object> data in guildDataList )
		{
			dataList.Add( GuildData.Parse( data ) );
		}

		// Zero parsed entries also give null, so a search with no hits looks the same to the
		// caller as a failed one; Count is never negative, so this check only catches the empty
		// case.
		if( dataList.Count <= 0 )
		   {
		   	return null;
		   }

		return dataList;
	}
}
