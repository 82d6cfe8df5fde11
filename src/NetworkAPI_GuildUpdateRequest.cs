//==============================================================
//  Card ギルド
//--------------------------------------------------------------
// ギルド加入申請許可 or 拒否 API
//--------------------------------------------------------------
using System;
using System.Collections;
using UnityEngine;

//##############################################################
public class NetworkAPI_GuildUpdateRequest : NetworkAPI_Base
{
	//========================================================
	//--------------------------------------------------------
	public NetworkAPI_GuildUpdateRequest()
	{}

	//--------------------------------------------------------
	protected override string GetURL()
	{
		// Requests go to the "guild/updateRequest" endpoint.
		return SystemManager.GetApiUrl( "guild/updateRequest" );
	}

	//--------------------------------------------------------
	protected override void OnSuccess( ResponseData resData )
	{}

	//--------------------------------------------------------
	protected override void OnError( ResponseData resData )
	{
		// OnSuccess does nothing, so the caller learns the outcome only through IsError in its
		// callback.
		base.OnError( resData );
	}

	//========================================================
	//--------------------------------------------------------
	public void Run( long trn_guild_join_request_id, bool accept_flag, Action<NetworkAPI_Base> onCallback )
	{
		//----------------------------------------------------
		//POST
		//----------------------------------------------------
		Hashtable param = new Hashtable();
		param[ "usr_user_id"				   ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// Identifies the single join request being decided, sent as a string.
		param[ "trn_guild_join_request_id" ] = trn_guild_join_request_id.ToString();
		// The same call both accepts and rejects: "1" accepts and "0" rejects.
		param[ "accept_flag"				] = accept_flag ? "1" : "0";
		// Shows the indicator and passes the same callback for success and failure.
		Run( param, true, onCallback, onCallback );
	}
}

//##############################################################
// End of File
//##############################################################
