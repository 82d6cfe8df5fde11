/// <summary>
/// Sends a battle-activity request for a guild battle room and reads the activity and user lists
/// out of the reply. Each Run overload builds a Hashtable of parameters, mostly as strings, and
/// passes it to the base Run with the same callback for success and for error. After the callback,
/// GetActivityList and GetUserList read the stored response in m_baseResData, so call them only
/// once a response has arrived.
/// </summary>
public class NetworkAPI_BattleActivity : NetworkAPI_Base
{
    /*
     * API
     */
    protected override string GetURL()
    {
        return SystemManager.GetApiUrlBattle("battle/activity");
    }

    /// <summary>
    /// This is empty because results are not cached here; they are read on demand through the
    /// getters below.
    /// </summary>
    protected override void OnSuccess(ResponseData resData)
    {
    }

    /// <summary>
    /// This does not call base.OnError, so whatever the base implementation does on error does not
    /// run for this request.
    /// </summary>
    protected override void OnError(ResponseData resData)
    {
    }

    public void Run(long trn_guild_id, long battle_room_id, long act_timestamp, long last_guild_chat_id, bool prev_flag, bool isIndicatorDisp, System.Action<NetworkAPI_Base> onCallback)
    {
        System.Collections.Hashtable ht = new System.Collections.Hashtable();

        ht["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
        ht["trn_guild_id"] = trn_guild_id.ToString();
        ht["battle_room_id"] = battle_room_id.ToString();
        // A timestamp of zero or less is sent as an empty string rather than "0". For example, 0
        // becomes "" and 1700 becomes "1700". The next line treats the chat id the same way.
        ht["act_timestamp"] = act_timestamp > 0 ? act_timestamp.ToString() : string.Empty;
        ht["last_guild_chat_id"] = last_guild_chat_id > 0 ? last_guild_chat_id.ToString() : string.Empty;
        // This is stored as the int 0 or 1, not as a string like the other parameters.
        ht["prev_flag"] = prev_flag == false ? 0 : 1;

        // The one callback is passed as both the success and the error handler, so it must check
        // the result itself.
        this.Run(ht, true, onCallback, onCallback, isIndicatorDisp);
    }

    /// <summary>
    /// This overload matches the previous one but also sends a second guild id under
    /// trn_guild_id_2.
    /// </summary>
    public void Run(long trn_guild_id, long trn_guild_id2, long battle_room_id, long act_timestamp, long last_guild_chat_id, bool prev_flag, bool isIndicatorDisp, System.Action<NetworkAPI_Base> onCallback)
    {
        System.Collections.Hashtable ht = new System.Collections.Hashtable();

        ht["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
        ht["trn_guild_id"] = trn_guild_id.ToString();
        ht["trn_guild_id_2"] = trn_guild_id2.ToString();
        ht["battle_room_id"] = battle_room_id.ToString();
        ht["act_timestamp"] = act_timestamp > 0 ? act_timestamp.ToString() : string.Empty;
        ht["last_guild_chat_id"] = last_guild_chat_id > 0 ? last_guild_chat_id.ToString() : string.Empty;
        ht["prev_flag"] = prev_flag == false ? 0 : 1;

        this.Run(ht, true, onCallback, onCallback, isIndicatorDisp);
    }

    /*
     * レスポンスデータ取得
     *
     * ・GetActivityList()
     * ・GetUserList()
     */
    /// <summary>
    /// 戦闘ギルドアクティビティデータ読み込み
    /// </summary>
    /// <returns></returns>
    public System.Collections.Generic.List<GuildBattleActivityList> GetActivityList()
    {
        System.Collections.Generic.List<GuildBattleActivityList> list = new System.Collections.Generic.List<GuildBattleActivityList>();

        // On an error response the list is returned empty, never null.
        if (m_baseResData.IsError() == false)
        {
            System.Collections.Generic.Dictionary<string, object> result = m_baseResData.GetResult();
            System.Collections.Generic.List<object> li = result["activity_list"] as System.Collections.Generic.List<object>;
            // The reply must contain activity_list as a list. A missing key throws
            // KeyNotFoundException, and a value of another type becomes null through as, so
            // li.Count would then throw.
            for (int i = 0; i < li.Count; i++)
            {
                list.Add(GuildBattleActivityList.Parse(li[i] as System.Collections.Generic.Dictionary<string, object>));
            }
        }

        return list;
    }

    /// <summary>
    /// アクティビティのユーザー情報読み込み
    /// </summary>
    /// <returns></returns>
    public System.Collections.Generic.List<GuildActivityUserList> GetUserList()
    {
        System.Collections.Generic.List<GuildActivityUserList> list = new System.Collections.Generic.List<GuildActivityUserList>();

        if (false == m_baseResData.IsError())
        {
            System.Collections.Generic.Dictionary<string, object> result = m_baseResData.GetResult();

            System.Collections.Generic.List<object> userList = result["user_list"] as System.Collections.Generic.List<object>;
            // Each element is cast to Dictionary by the foreach, so any element of another type
            // throws InvalidCastException.
            foreach (System.Collections.Generic.Dictionary<string, object> user in userList)
            {
                list.Add(GuildActivityUserList.Parse(user));
            }
        }

        return list;
    }
}
