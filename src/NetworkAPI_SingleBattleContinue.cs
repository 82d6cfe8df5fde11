/*
 * Sends the continue request for the current guild battle room. Both handlers are empty, so
 * nothing is stored and no base error handling runs. The single callback receives either outcome.
 */
using System;
using System.Collections;

/// <summary>
/// ガチバトルの続行API
/// ガチバトル用のロジックなので引数無し
/// </summary>
public class NetworkAPI_SingleBattleContinue : NetworkAPI_Base{

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "singleBattle/frontLineContinue" );
	}

	protected override void OnSuccess( ResponseData resData )
	{
	}

	protected override void OnError( ResponseData resData )
	{
	}

	public void Run(Action<NetworkAPI_Base> onCallback)
	{
		Hashtable query = new Hashtable();

		query[ "usr_user_id" ]			= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		query[ "battle_room_id" ]		= GuildDataManager.GetGuildBattleRoomId();

		Run( query, true, onCallback, onCallback );
	}
}
