/*
 * Requests guild battle information from the battle/info endpoint for one guild. It sends the
 * player's user id, the current battle room id from GuildDataManager and the caller's last update
 * time, and one callback receives both success and error.
 */
using System.Collections;

/// <summary>
/// ギルド戦 戦闘ギルド情報
/// </summary>
public class NetworkAPI_BattleInfo : NetworkAPI_Base
{

    // コンストラクタ。
    public NetworkAPI_BattleInfo()
    {
    }

    /*
     * API
     */
    protected override string GetURL()
    {
        return SystemManager.GetApiUrlBattle("battle/info");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
    }

    /// <summary>
    /// ギルド戦情報API
    /// </summary>
    /// <param name="last_update_time">最終更新時間</param>
    /// <param name="onCallback"></param>
    public void Run(long trn_guild_id, ulong last_update_time, System.Action<NetworkAPI_Base> onCallback)
    {
        // URLパラメータを作成する。
        Hashtable ht = new Hashtable();
        // Unlike the other request classes here, the values are put in unconverted as long or
        // ulong rather than as strings.
        ht["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        ht["trn_guild_id"] = trn_guild_id;
        ht["battle_room_id"] = GuildDataManager.GetGuildBattleRoomId();
        ht["last_update_time"] = last_update_time;

        this.Run(ht, true, onCallback, onCallback);
    }
}
