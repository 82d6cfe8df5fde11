/*
 * Sends an enemy reserve action for a guild in the current battle room. Both handlers are empty,
 * so the caller's single callback sees either outcome.
 */
using System;
using System.Collections;

public class NetworkAPI_SingleBattleEnemyReserveAction : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "singleBattle/enemyReserveAction" );
	}

	protected override void OnSuccess( ResponseData resData )
	{
	}

	protected override void OnError( ResponseData resData )
	{
	}

	public void Run(long trn_guild_id, Action<NetworkAPI_Base> onCallback, int action_cd = -1)
	{
		Hashtable query = new Hashtable();

		query[ "trn_guild_id" ]			= trn_guild_id;
		query[ "battle_room_id" ]		= GuildDataManager.GetGuildBattleRoomId();
		// auto_action_id is sent only for a positive action_cd, so the default -1 and 0 both leave
		// it out.
		if (action_cd > 0) {
			query[ "auto_action_id" ]		= action_cd;
		}

		Run( query, true, onCallback, onCallback, false );
	}
}
