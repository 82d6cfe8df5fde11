//--------------------------------------------------------------
//  Card modules.network
//--------------------------------------------------------------
//  ギルドサポートメンバー一覧取得.
//-------------------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAPI_GuildSupportList : NetworkAPI_Base
{
	//============================================================
	//------------------------------------------------------------
	public NetworkAPI_GuildSupportList()
	{}

	//------------------------------------------------------------
	protected override string GetURL()
	{
		// Requests go to the "guild/supportList" endpoint.
		return SystemManager.GetApiUrl( "guild/supportList" );
	}

	//------------------------------------------------------------
	protected override void OnSuccess( ResponseData resData )
	{}

	//------------------------------------------------------------
	protected override void OnError( ResponseData resData )
	{
		// Error handling is left entirely to the base class; OnSuccess stores nothing, so results
		// are read through GetData.
		base.OnError( resData );
	}

	//============================================================
	public void Run( Action<NetworkAPI_Base> onCallback )
	{
		Hashtable param	= new Hashtable();
		param[ "usr_user_id"		] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// Only the user id is sent; the indicator is shown and the same callback handles both
		// outcomes.
		Run( param, true, onCallback, onCallback );
	}

	//============================================================
	public List<GuildSupportMemberList> GetData()
	{
		// Returns null on error; otherwise it always builds a new list, which is empty when
		// "member_list" has no entries.
		if( IsError() )return null;
		List<GuildSupportMemberList> result = new List<GuildSupportMemberList>();

		//レスポンスparse.
		Dictionary<string, object> rootDict = m_baseResData.GetResult();
		// There is no ContainsKey check here, so a reply without "member_list" throws from the
		// indexer, and a value that is not a List<object> becomes null and makes the foreach
		// throw.
		List<object> member_list = rootDict[ "member_list" ] as List<object> ;
		foreach( Dictionary<string, object> entry in member_list )
		{
			result.Add(GuildSupportMemberList.Parse( entry ) );
		}
		return result;
	}
}
