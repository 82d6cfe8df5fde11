/*
 * Requests the battle member lineup for a guild. The class keeps no response data of its own and
 * leaves OnSuccess and OnError empty, so callers read results from the object passed to their
 * callback.
 */
using System.Collections;

//=============================================================================
// バトル編成API
//=============================================================================
public class NetworkAPI_BattleMemberList : NetworkAPI_Base
{
    public NetworkAPI_BattleMemberList()
    {
    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrlBattle("battle/memberList");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
    }

    /// <summary>
    /// Unlike the room-based requests, usr_user_id is sent as the numeric id rather than a string,
    /// and the base Run receives the tag battle_active.
    /// </summary>
    public void Run(long trn_guild_id, System.Action<NetworkAPI_Base> onCallback)
    {
        Hashtable request = new Hashtable();
        request["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        request["trn_guild_id"] = trn_guild_id;

        Run(request, true, onCallback, onCallback, false, "battle_active",null,null, false, false, false);
    }
}
