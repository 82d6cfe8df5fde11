/*
 * Sends a front-line info request for the player's guild battle room, with the given guild id, the
 * room id kept by GuildDataManager and a last-update time. The response is not parsed here, and
 * success and error both reach the one callback, so the caller reads the result itself.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_SingleBattleInfo : NetworkAPI_Base
{
    public NetworkAPI_SingleBattleInfo()
    {

    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("singleBattle/frontLineInfo");
    }

    protected override void OnSuccess(ResponseData resData)
    {

    }

    protected override void OnError(ResponseData resData)
    {

    }

    public void Run(long trn_guild_id, System.UInt64 last_update_time, System.Action<NetworkAPI_Base> onCallback)
    {
        Hashtable param = new Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
        param["trn_guild_id"] = trn_guild_id;
        param["battle_room_id"] = GuildDataManager.GetGuildBattleRoomId();
        param["last_update_time"] = last_update_time;
        Run(param, true, onCallback, onCallback, false);
    }
}
