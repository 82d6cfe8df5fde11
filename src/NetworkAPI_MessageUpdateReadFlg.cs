//--------------------------------------------------------------
//  メッセージ情報既読処理 
//--------------------------------------------------------------
using System;
using System.Collections;
using UnityEngine;

//======================================
public class NetworkAPI_MessageUpdateReadFlg : NetworkAPI_Base
{
	//============================================================
	//------------------------------------------------------------
	public NetworkAPI_MessageUpdateReadFlg()
	{}

	//------------------------------------------------------------
	protected override string GetURL()
	{
		// Requests go to the "message/updateReadFlag" endpoint.
		return SystemManager.GetApiUrl( "message/updateReadFlag" );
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
	public void Run(int usr_user_message_id, bool isAllGet, Action<NetworkAPI_Base> onCallback)
	{
		//POST
		Hashtable param = new Hashtable();
		// Unlike the other requests, the user id is stored as a value here, not converted to a
		// string.
		param[ "usr_user_id"		] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		// When isAllGet is true the message id key is left out, so the usr_user_message_id
		// argument is ignored.
		if(!isAllGet)		// 一括受け取りの場合IDを入れずにリクエスト
			param[ "usr_user_message_id" ] = usr_user_message_id;

		// Sent as 1 or 0 to match whether the message id was omitted above.
		param[ "all_receive_flag" ] = isAllGet ? 1 : 0;			// 0:フラグ指定なし 1:フラグ指定あり
		// Shows the indicator and uses the same callback for both outcomes; the trailing false is
		// passed through to the base Run.
		Run( param, true, onCallback, onCallback, false);
	}
}
