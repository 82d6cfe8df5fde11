/*
 * Fetches the current player's hunt wanted list and turns the reply into UserWantedData objects.
 * Run sets m_useLoginHash, sends the user id and login hash without showing the indicator, and
 * routes success and failure to separate callbacks. OnSuccess stores nothing, so after the request
 * completes GetHuntWantedData reads "wanted_list" from the base class's response data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//=======================================================
//  [hunt/wantedList]通信モジュール.
//-------------------------------------------------------

public class NetworkAPI_HuntWantedList : NetworkAPI_Base
{
	//========================================================
	//------------------------------------------------------------
	public NetworkAPI_HuntWantedList()
	{}

	//------------------------------------------------------------
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "hunt/wantedList" );
	}

	//------------------------------------------------------------
	public void Run( Action<NetworkAPI_Base> successCallback, Action<NetworkAPI_Base> failedCallback )
	{
		// The flag is set on the instance before the request is issued, and the same login hash is
		// also sent as the "ulh" parameter.
		m_useLoginHash = true;

		//POST
		Hashtable param = new Hashtable();
		param[ "usr_user_id"	] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		param[ "ulh"			 ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();

		// Passes false to hide the indicator; unlike the guild calls, success and failure can go
		// to different callbacks here.
		Run( param, false, successCallback, failedCallback );
	}

	//------------------------------------------------------------
	protected override void OnSuccess( ResponseData resData )
	{}

	//------------------------------------------------------------
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	//========================================================
	public List<UserWantedData> GetHuntWantedData()
	{
		// Returns null only on error; a reply without "wanted_list" gives an empty list instead.
		if( IsError() ){ return null; }
		Dictionary<string, object> rootDict = m_baseResData.GetResult();
		List<UserWantedData> list = new List<UserWantedData>();
		if( rootDict.ContainsKey( "wanted_list" ) )
		{
			List<object> huntList = rootDict[ "wanted_list" ] as List<object>;
			// Each element must be a dictionary, and a "wanted_list" value that is not a
			// List<object> becomes null and makes the foreach throw.
			foreach( Dictionary<string, object> entry in huntList )
			{
				list.Add( new UserWantedData( entry ) );
			}
		}

		return list;
	}
}
