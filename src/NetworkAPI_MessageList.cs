/*
 * Fetches one page of the player's message box, filtered by a list code, and splits the reply into
 * message entries and gift entries. Run sends the filter as an integer and the page number as a
 * string. GetMessageMessageData and GetMessageGiftData each parse their own key from the stored
 * response and never return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//=======================================================
//  メッセージリスト取得通信モジュール.
//-------------------------------------------------------

public class NetworkAPI_MessageList : NetworkAPI_Base
{
	/// <summary>
	/// Sent as its integer value: All is 0, Message is 1 and Gift is 2. Max is 3 and only counts
	/// the real codes.
	/// </summary>
	public enum eMessageListCd
	{
		All,		// 全て.
		Message,	// メッセージ.
		Gift,		// プレゼント.

		Max        // 最大数.
	}

	//========================================================
	//------------------------------------------------------------
	public NetworkAPI_MessageList()
	{}

	//------------------------------------------------------------
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "message/messageList" );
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
	public void Run( eMessageListCd messageListCd, int page, Action<NetworkAPI_Base> onCallback )
	{
		//POST
		Hashtable param = new Hashtable();
		param[ "usr_user_id"		  ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		// The enum is cast to int, so adding a member before Max changes the codes sent after it.
		param[ "message_list_cd"  ] = (int)messageListCd;
		// The page number is passed through as given; no range check is made here.
		param[ "page"				  ] = page.ToString();

		Run( param, true, onCallback, onCallback );
	}

	//========================================================
	public List<UserMessageData> GetMessageMessageData()
	{
		// On error, or when "msg_message_list" is missing, the result is an empty list, so callers
		// need no null check.
		List<UserMessageData> list = new List<UserMessageData>();
		if( IsError() == false )
		{
			Dictionary<string, object> rootDict = m_baseResData.GetResult();

			if( rootDict.ContainsKey( "msg_message_list" ) )
			{
				List<object> infoList = rootDict[ "msg_message_list" ] as List<object>;
				// Each element is cast to a dictionary; a list value of the wrong type becomes
				// null and makes the foreach throw.
				foreach( Dictionary<string, object> entry in infoList )
				{
					list.Add( new UserMessageData( entry ) );
				}
			}
		}
		return list;
	}

	//========================================================
	public List<UserMessageData> GetMessageGiftData()
	{
		// Gifts use the same entry type as messages but come from the separate key
		// "msg_gift_list".
		List<UserMessageData> list = new List<UserMessageData>();
		if( IsError() == false )
		{
			Dictionary<string, object> rootDict = m_baseResData.GetResult();

			if( rootDict.ContainsKey( "msg_gift_list" ) )
			{
				List<object> infoList = rootDict[ "msg_gift_list" ] as List<object>;
				foreach( Dictionary<string, object> entry in infoList )
				{
					list.Add( new UserMessageData( entry ) );
				}
			}
		}
		return list;
	}
}
