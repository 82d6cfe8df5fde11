/// <summary>
/// ギルド戦 陣駆動予約作成
/// </summary>
public class NetworkAPI_BattleReserveAction : NetworkAPI_Base
{
    /// <summary>
    /// This holds thip_no from the latest _run, or the value given to SetThipNo, so it can be read
    /// back through GetThipNo after the response arrives.
    /// </summary>
    private int m_nThipNo = 0;
    /// <summary>
    /// ターゲットユーザーID
    /// </summary>
    private long m_lTargetUsrUserId = 0;
    /// <summary>
    /// This is overwritten by every _run and by SetActCd, so it reflects the most recent of the
    /// two.
    /// </summary>
    public GuildBattleConst.eActCd m_eActCd { get; private set; }

    // コンストラクタ。
    public NetworkAPI_BattleReserveAction()
    {
    }

    /*
     * API
     */
    protected override string GetURL()
    {
        return SystemManager.GetApiUrlBattle("battle/reserveAction");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        // Unlike OnSuccess, this passes the error on to the base implementation.
        base.OnError(resData);
    }

    /// <summary>
    /// ギルド戦陣駆動予約作成API
    /// </summary>
    public void Run(long trn_guild_id, int push_thip_no, int thip_no, GuildBattleConst.eActCd act_cd, long battle_arcana_id, ulong last_update_time, System.Action<NetworkAPI_Base> onCallback)
    {
        // This shows the indicator (true). RunNoneIndicator is the same except it passes false.
        this._run(trn_guild_id, push_thip_no, thip_no, act_cd, battle_arcana_id, last_update_time, true, onCallback);
    }

    /// <summary>
    /// インジケーター非表示版
    /// </summary>
    public void RunNoneIndicator(long trn_guild_id, int push_thip_no, int thip_no, GuildBattleConst.eActCd act_cd, long battle_arcana_id, ulong last_update_time, System.Action<NetworkAPI_Base> onCallback)
    {
        this._run(trn_guild_id, push_thip_no, thip_no, act_cd, battle_arcana_id, last_update_time, false, onCallback);
    }

    /// <summary>
    /// 内部関数。
    /// </summary>
    /// <param name="trn_guild_id"></param>
    /// <param name="act_cd"></param>
    /// <param name="thip_no"></param>
    private void _run(long trn_guild_id, int push_thip_no, int thip_no, GuildBattleConst.eActCd act_cd, long battle_arcana_id, ulong last_update_time, bool indicator, System.Action<NetworkAPI_Base> onCallback)
    {
        // The number is recorded before the request is sent, so GetThipNo already matches this
        // request while it is pending.
        m_nThipNo = thip_no;

        // URLパラメータを作成する。
        System.Collections.Hashtable ht = new System.Collections.Hashtable();
        ht["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
        ht["trn_guild_id"] = trn_guild_id.ToString();
        ht["battle_room_id"] = GuildDataManager.GetGuildBattleRoomId();
        // -1 means no push slot and is sent as an empty string. For example, -1 becomes "" and 3
        // becomes "3".
        ht["push_thip_no"] = push_thip_no == -1 ? string.Empty : push_thip_no.ToString();
        ht["thip_no"] = thip_no.ToString();
        ht["act_cd"] = ((int)act_cd).ToString();
        // The arcana id is added only when it is positive, and it is sent as a long, not a string.
        // Otherwise the key is left out of the request entirely.
        if (battle_arcana_id > 0)
        {
            ht["battle_arcana_id"] = battle_arcana_id;
        }
        ht["last_update_time"] = last_update_time;

        m_eActCd = act_cd;

        // The same callback serves success and error. The trailing "battle_active" argument is
        // handed to the base Run unchanged.
        this.Run(ht, true, onCallback, onCallback, indicator, "battle_active");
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

    /// <summary>
    /// This overwrites the action code recorded by _run; the next _run overwrites it again.
    /// </summary>
    public void SetActCd(GuildBattleConst.eActCd actcd)
    {
        m_eActCd = actcd;
    }

    /// <summary>
    /// This overwrites the number recorded by _run; the next _run replaces it again.
    /// </summary>
    public void SetThipNo(int thip_no)
    {
        m_nThipNo = thip_no;
    }
}
