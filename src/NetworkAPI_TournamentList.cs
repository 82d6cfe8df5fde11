/*
 * Requests the tournament list for the player and wraps the stored response in TournamentData on
 * demand. The same callback handles success and error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_TournamentList : NetworkAPI_Base
{
    public NetworkAPI_TournamentList()
    {
    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("battle/tournamentList");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(System.Action<NetworkAPI_Base> onCallback)
    {
        Hashtable param = new Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId.ToString();
        Run(param, true, onCallback, onCallback);
    }

    public TournamentData GetUserTournamentData()
    {
        // After an error, data built from an empty dictionary is returned, so callers never get
        // null.
        TournamentData data = new TournamentData(new Dictionary<string, object>());

        if (!IsError())
        {
            Dictionary<string, object> dic = m_baseResData.GetResult();

            data = new TournamentData(dic);
        }
        return data;
    }
}
