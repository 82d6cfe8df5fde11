/*
 * Sends an edit of the player's guild profile to the guild/editProfile endpoint and, on success,
 * stores the guild data the server returns. Each Run overload builds a Hashtable of string fields
 * that starts with the player's own user id, then hands it to the base Run, which later calls
 * OnSuccess or OnError with the response. The first overload sends the name, the profile text and
 * three numeric settings. The second sends only the policy text.
 */
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 「ギルド詳細情報編集」API.
/// </summary>
public class NetworkAPI_GuildEditProfile : NetworkAPI_Base
{
	//--------------------------------------------------------------------------
	//	constructor.
	//--------------------------------------------------------------------------
	public NetworkAPI_GuildEditProfile()
	{
	}

	//--------------------------------------------------------------------------
	//	NetworkAPI_Baseのオーバライド.
	//--------------------------------------------------------------------------
	// 送信先URLを取得
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "guild/editProfile" );
	}
	

	//--------------------------------------------------------------------------
	//	APIコール.
	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	/// <summary>
	/// APIコール.
	/// </summary>
	/// <param name="guild_profile_text">ギルド設定テキスト.</param>
	/// <param name="guild_policy_cd">1:即時、2:承認、9:未指定.</param>
	/// <param name="guild_join_process_cd">1:即時、2:承認、9:未指定.</param>
	/// <param name="guild_lv_limit">0:制限なし、それ以外は制限あり.</param>
	/// <param name="onCallback">呼び出し時にコールバックする処理.</param>
	//--------------------------------------------------------------------------
	public void Run( string guild_name, string guild_profile_text, int guild_policy_cd, int guild_join_process_cd, int guild_lv_limit, System.Action<NetworkAPI_Base> onCallback )
	{
		// Every value is stored as a string, so numbers go through ToString and absent values
		// become empty strings rather than being left out.
		Hashtable hash = new Hashtable();
		hash[ "usr_user_id" ]          = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// A null name or profile text is sent as an empty string, so both keys are always present
		// in the request.
		hash[ "guild_name" ]           = ( guild_name != null )           ? guild_name : string.Empty;
		hash[ "guild_profile_text" ]   = ( guild_profile_text != null )   ? guild_profile_text : string.Empty;
		// -1 marks a numeric setting as not given and is sent as an empty string; any other value,
		// including 0 for the level limit, is sent as its digits, e.g. guild_policy_cd 2 becomes
		// "2".
		hash[ "guild_policy_cd" ]      = ( guild_policy_cd != -1 )        ? guild_policy_cd.ToString() : string.Empty;
		hash[ "guild_join_process_cd" ]= ( guild_join_process_cd != -1 )  ? guild_join_process_cd.ToString() : string.Empty;
		hash[ "guild_lv_limit" ]       = ( guild_lv_limit != -1 )         ? guild_lv_limit.ToString() : string.Empty;
		
		// onCallback is passed twice, and the remaining arguments are the same ones every guild
		// API class here passes to the base Run.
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
		//	共通レスポンスデータ取得.
		Dictionary<string,object> res = resData.GetResult();

		// The result must hold a guild_data key, because the Dictionary indexer throws when it is
		// missing; if the value is not a string-keyed dictionary, the as cast gives null and
		// SetGuildData receives that null.
		var guildDataRes = res[ "guild_data" ] as Dictionary<string,object>;
		GuildDataManager.SetGuildData( guildDataRes );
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
	/// APIコール( guild_policy_text のみ ).
	/// </summary>
	/// <param name="guild_policy_text">ギルド規約テキスト.</param>
	/// <param name="onCallback">呼び出し時にコールバックする処理.</param>
	//--------------------------------------------------------------------------
	public void Run( string guild_policy_text, System.Action<NetworkAPI_Base> onCallback )
	{
		Hashtable hash = new Hashtable();
		hash[ "usr_user_id" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// Unlike the other overload, the text is stored without a null check and no other profile
		// fields are sent.
		hash[ "guild_policy_text" ] = guild_policy_text;

		Run( hash, true, onCallback, onCallback, true, string.Empty, null, null, true, false, false );
	}
}
