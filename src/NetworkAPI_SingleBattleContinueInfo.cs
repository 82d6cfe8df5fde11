/*
 * Fetches continue info for a battle room. It updates the player's moon and orb from user_moon and
 * user_moon_stone when they are present and keeps continue_count for GetContinueCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ガチバトルの続行情報
/// </summary>
public class NetworkAPI_SingleBattleContinueInfo : NetworkAPI_Base{

	/// <summary>
	/// Stays 0 until a success arrives. A response without continue_count also sets it to 0.
	/// </summary>
	private int m_continueCount;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "singleBattle/frontLineContinueInfo" );
	}

	protected override void OnSuccess( ResponseData resData )
	{
		Dictionary<string, object> resultDic = resData.GetResult();
		if( resultDic.ContainsKey( "user_moon" ) ){
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetMoon( DataGetter.GetDictDataIntZ( resultDic, "user_moon" ) );
		}
		if( resultDic.ContainsKey( "user_moon_stone" ) ){
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetOrb( DataGetter.GetDictDataIntZ( resultDic, "user_moon_stone" ) );
		}
		m_continueCount	= resultDic.ContainsKey( "continue_count" ) ?
							DataGetter.GetDictDataIntZ( resultDic, "continue_count" ) : 0;
	}

	protected override void OnError( ResponseData resData )
	{
	}

	/// <summary>
	/// The room id is sent as a string. One callback receives both success and error, and OnError
	/// does nothing.
	/// </summary>
	public void Run( int battleRoomId, Action<NetworkAPI_Base> onCallback )
	{
		Hashtable query = new Hashtable();
		
		query[ "usr_user_id" ]			= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		query[ "battle_room_id" ]		= battleRoomId.ToString();
		
		Run( query, true, onCallback, onCallback );
	}

	public int GetContinueCount()
	{
		return m_continueCount;
	}
}
