/*
 * Sends a yell from the local player to another user in a guild battle, passing both user ids and
 * a guild id with the tag battle_active.
 */
using System.Collections;

//=============================================================================
// エール送信API
//=============================================================================
public class NetworkAPI_BattleSendYell : NetworkAPI_Base
{
    public NetworkAPI_BattleSendYell()
    {
    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrlBattle("battle/sendYell");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
    }

    public void Run(long to_user_id, System.Action<NetworkAPI_Base> onCallback, long trn_guild_id = 0)
    {
        Hashtable request = new Hashtable();
        request["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        request["to_user_id"] = to_user_id;
        // A trn_guild_id of 0, the default, means the player's own guild. For example, Run(42, cb)
        // sends the value of GetMyGuildId() from GuildBattleManager, while any non-zero value is
        // sent as given.
        request["trn_guild_id"] = trn_guild_id == 0 ? SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() : trn_guild_id ;

        Run(request, true, onCallback, onCallback, false, "battle_active", null, null, true, false, false);
    }
}
