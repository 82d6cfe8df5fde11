//==============================================================
//  Card ギルド
//--------------------------------------------------------------
// ギルドプレゼント送信. 
//--------------------------------------------------------------
using System;
using System.Collections;
using UnityEngine;

//##############################################################
public class NetworkAPI_GuildSendPresent : NetworkAPI_Base
{
	//============================================================
	//------------------------------------------------------------
	public NetworkAPI_GuildSendPresent()
	{}
	
	//------------------------------------------------------------
	protected override string GetURL()
	{
		// Requests go to the "guild/sendPresent" endpoint.
		return SystemManager.GetApiUrl( "guild/sendPresent" );
	}
	
	//------------------------------------------------------------
	protected override void OnSuccess( ResponseData resData )
	{}
	
	//------------------------------------------------------------
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	//============================================================
	public void Run(long[] send_user_ids,int[] want_cds,Action<NetworkAPI_Base> onCallback)
	{
		// Builds one "userId-wantCd" pair per recipient, comma separated; for example, ids {10,20}
		// with codes {3,4} give "10-3,20-4". Index 0 is read before the loop, so an empty array
		// throws, and want_cds must be at least as long as send_user_ids.
		string send_csv = send_user_ids[0] + "-" + want_cds[0];
		for(int j = 1;j < send_user_ids.Length;j++)
		{
			send_csv += "," + send_user_ids[j] + "-" + want_cds[j];
		}
		//POST
		Hashtable param = new Hashtable();
		param[ "usr_user_id"		] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		param[ "send_csv"				] = send_csv;
		// Shows the indicator and passes the same callback for success and failure.
		Run( param, true, onCallback, onCallback );
	}
}

//##############################################################
// End of File
//##############################################################
