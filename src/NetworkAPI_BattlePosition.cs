/*
 * Fetches the initial placement for a battle room: the player's units, an arcana list and a leader
 * unit id. Run sends the player and room ids, and the three getters then parse the stored response
 * on demand. OnError defers to the base handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//=============================================================================
// 初期配置取得API
//=============================================================================
public class NetworkAPI_BattlePosition : NetworkAPI_Base
{
    public NetworkAPI_BattlePosition()
    {
    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrlBattle("battle/position");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(long battle_room_id, Action<NetworkAPI_Base> onCallback)
    {
        Hashtable request = new Hashtable();
        request["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
        request["battle_room_id"] = battle_room_id;

        Run(request, true, onCallback, onCallback, false, string.Empty, null, null, true, false, false);
    }

    /// <summary>
    /// Returns null on error. Otherwise a new GuildBattleUnitList is built and filled by OnParse
    /// from my_unit_data, so every call parses the response again.
    /// </summary>
    public GuildBattleUnitList GetMyUnitList()
    {
        if (IsError()) return null;
        Dictionary<string, object> result = m_baseResData.GetResult();
        GuildBattleUnitList list = new GuildBattleUnitList();
        list.OnParse(result["my_unit_data"] as Dictionary<string, object>);
        return list;
    }
    /// <summary>
    /// Returns null on error, but an empty list when arcana_list is absent, so callers must tell
    /// the two cases apart.
    /// </summary>
    public List<GuildBattleArcanaList> GetArcanaData()
    {
        if (IsError()) return null;
        Dictionary<string, object> result = m_baseResData.GetResult();
        List<GuildBattleArcanaList> list = new List<GuildBattleArcanaList>();
        if (result.ContainsKey("arcana_list"))
        {
            List<object> arcana_list = result["arcana_list"] as List<object>;
            foreach (Dictionary<string, object> arcana_data in arcana_list)
            {
                list.Add(new GuildBattleArcanaList(arcana_data));
            }
        }
        return list;
    }
    /// <summary>
    /// A return of -1 marks the error case, so callers should compare against it before using the
    /// id.
    /// </summary>
    public long GetLeaderUnitId()
    {
        if (IsError()) return -1;
        Dictionary<string, object> result = m_baseResData.GetResult();
        return DataGetter.GetDictData<long>(result, "leader_unit_id");
    }
}
