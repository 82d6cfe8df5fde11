/*
 * Sends one team action in the guild battle room. Run shows the loading indicator and
 * RunNoneIndicator does not; both build the same request in _run. The sent thip number and action
 * code are kept so callers can read them after the reply, and setters let callers change them or
 * store a target user id that is never sent. AutoRun posts an auto_mode request with only the
 * player and room, and leaves the stored action code and thip number unchanged.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_SingleBattleTeamReserveAction : NetworkAPI_Base
{
    public NetworkAPI_SingleBattleTeamReserveAction()
    {
    }

    public GuildBattleConst.eActCd m_eActCd { get; private set; }
    private int m_nThipNo;
    private long m_lTargetUsrUserId;

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("singleBattle/teamReserveAction");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }
    
    public void Run(
          long usr_user_id
        , long trn_guild_id
        , int push_thip_no
        , int thip_no
        , GuildBattleConst.eActCd act_cd
        , long battle_arcana_id
        , System.UInt64 last_update_time
        , System.Action<NetworkAPI_Base> onCallback)
    {
        _run(usr_user_id, trn_guild_id, push_thip_no, thip_no, act_cd, battle_arcana_id, last_update_time, true, onCallback);
    }

    public void RunNoneIndicator(
          long usr_user_id
        , long trn_guild_id
        , int push_thip_no
        , int thip_no
        , GuildBattleConst.eActCd act_cd
        , long battle_arcana_id
        , System.UInt64 last_update_time
        , System.Action<NetworkAPI_Base> onCallback)
    {
        _run(usr_user_id, trn_guild_id, push_thip_no, thip_no, act_cd, battle_arcana_id, last_update_time, false, onCallback);
    }

    private void _run(
          long usr_user_id
        , long trn_guild_id
        , int push_thip_no
        , int thip_no
        , GuildBattleConst.eActCd act_cd
        , long battle_arcana_id
        , System.UInt64 last_update_time
        , bool indicator
        , System.Action<NetworkAPI_Base> onCallback)
    {
        // Stored before sending, so GetThipNo returns it even if the request fails.
        m_nThipNo = thip_no;
        Hashtable param = new Hashtable();
        param["usr_user_id"] = usr_user_id.ToString();
        param["trn_guild_id"] = trn_guild_id.ToString();
        param["battle_room_id"] = GuildDataManager.GetGuildBattleRoomId();
        // -1 means no push slot and is sent as an empty string.
        param["push_thip_no"] = push_thip_no == -1 ? string.Empty : push_thip_no.ToString();
        param["thip_no"] = thip_no.ToString();
        param["act_cd"] = ((int)act_cd).ToString();

        // The arcana id is sent only when it is positive; otherwise the key is left out.
        if (battle_arcana_id > 0)
        {
            param["battle_arcana_id"] = battle_arcana_id;
        }

        param["last_update_time"] = last_update_time;

        m_eActCd = act_cd;

        // A TurnEnd action also sends team_turn_end = 1.
        if (act_cd == GuildBattleConst.eActCd.TurnEnd)
        {
            param["team_turn_end"] = 1;
        }

        Run(param, true, onCallback, onCallback, indicator, "battle_active");
    }

    public void AutoRun(System.Action<NetworkAPI_Base> onCallback)
    {
        Hashtable param = new Hashtable();
        param["auto_mode"] = 1;
        // Sends the user id as a number, where _run sends ids as strings.
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
        param["battle_room_id"] = GuildDataManager.GetGuildBattleRoomId();
        Run(param, true, onCallback, onCallback, false);
    }

    public int GetThipNo()
    {
        return m_nThipNo;
    }

    public void SetTargetUsrUserId(long usr_user_id)
    {
        m_lTargetUsrUserId = usr_user_id;
    }

    public long GetTargetUsrUserId()
    {
        return m_lTargetUsrUserId;
    }

    public void SetActCd(GuildBattleConst.eActCd actcd)
    {
        m_eActCd = actcd;
    }

    public void SetThipNo(int thip_no)
    {
        m_nThipNo = thip_no;
    }
}
