/*
 * Sends the player's guild-battle tutorial step and updates GuildDataManager from the reply. A
 * separate error callback is kept, and reward data is read from the stored response through
 * GetRewardList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_TutorialGuildBattle : NetworkAPI_Base
{
    private int m_nProgress;

    public NetworkAPI_TutorialGuildBattle()
    {
    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("tutorial/guildBattle");
    }

    protected override void OnSuccess(ResponseData resData)
    {
        Dictionary<string, object> dic = resData.GetResult();
        if (dic != null && dic.ContainsKey("guild_battle_step"))
        {
            GuildDataManager.ParseGuildBattleStep(dic);
        }
        else
        {
            // When the reply has no guild_battle_step, the step sent in Run is applied locally
            // instead.
            GuildDataManager.ParseGuildBattleStep(m_nProgress);
        }
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(GuildBattleConst.eMissoinProgress progress, System.Action<NetworkAPI_Base> onCallback, System.Action<NetworkAPI_Base> errorCallback)
    {
        // Kept so OnSuccess can fall back to it.
        m_nProgress = (int)progress;
        Hashtable param = new Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId.ToString();
        param["guild_battle_step"] = (int)progress;
        Run(param, true, onCallback, errorCallback, true, string.Empty, null, null, false);
    }

    public MissionRewardList GetRewardList()
    {
        if (IsError())
        {
            return null;
        }
        Dictionary<string, object> resData = m_baseResData.GetResult();

        // 空データが来る時があるので例外処理
        if (resData != null &&  resData.ContainsKey("present_cd"))
        {
            MissionRewardList rewardList = new MissionRewardList(resData);

            return rewardList;
        }
        return null;
    }
}
