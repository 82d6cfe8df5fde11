/*
 * Requests the battle record for a room and turns the battle_list array from the response into
 * BattleList objects. Run must complete before GetBattleList is called, because the getter reads
 * the stored response rather than anything kept by this class.
 */
using System.Collections.Generic;
using System.Collections;

//=============================================================================
// バトル結果取得API
//=============================================================================
public class NetworkAPI_BattleRecord : NetworkAPI_Base
{
	public NetworkAPI_BattleRecord()
	{
	}
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrlBattle("battle/record");
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
	}
	
	protected override void OnError(ResponseData resData)
	{
	}

    public void Run(long battle_room_id, System.Action<NetworkAPI_Base> onCallback)
    {
        Hashtable request = new Hashtable();
        request["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
        request["battle_room_id"] = battle_room_id;

        Run(request, true, onCallback, onCallback, false, string.Empty, null, null, true, false, false);
    }


    /// <summary>
    /// On error the result is an empty list rather than null. Otherwise each element goes through
    /// an as-cast to a dictionary before a BattleList is built from it, keeping the server's order.
    /// </summary>
    public List<BattleList> GetBattleList()
    {
        List<BattleList> list = new List<BattleList>();
        if (!IsError())
        {
            Dictionary<string, object> result = m_baseResData.GetResult();
            List<object> battle_list = result["battle_list"] as List<object>;
            foreach (object data in battle_list)
            {
                list.Add(new BattleList(data as Dictionary<string, object>));
            }
        }
        return list;
    }
}
