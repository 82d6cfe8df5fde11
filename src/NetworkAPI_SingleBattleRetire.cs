/*
 * Tells the server the player retires from the given single-battle room, sending only the user id
 * and the room id as a string. The response is not read, and success and error both reach the same
 * callback.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_SingleBattleRetire : NetworkAPI_Base
{
    public NetworkAPI_SingleBattleRetire()
    {

    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("singleBattle/frontLineRetire");
    }



    protected override void OnSuccess(ResponseData resData)
    {

    }

    protected override void OnError(ResponseData resData)
    {
    }

    public void Run(int battleRoomId, System.Action<NetworkAPI_Base> onCallback)
    {
        Hashtable param = new Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
        param["battle_room_id"] = battleRoomId.ToString();
        Run(param, true, onCallback, onCallback);
    }

}
