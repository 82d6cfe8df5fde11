/*
 * Wraps the guild server endpoints, with one NetworkAPI_Base subclass per call: listing,
 * recommending and inspecting guilds, joining, leaving, expelling, scouting, chat, presets and
 * support-message presents. Each Run reads the logged-in user's ID from PlayerManager, adds the
 * call's own parameters to a Hashtable and passes it to the base Run with the caller's delegate.
 * Results reach callers in one of two ways. Getters parse this.m_baseResData on demand after
 * checking IsError, and some OnSuccess overrides push data into GuildDataManager or the player's
 * data. The getters are only meaningful once the request has completed.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------------------------------
// 軍団一覧
public class NetworkAPI_GuildEntryRequestGuildList : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/entryRequestGuildList"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// Sends only the logged-in user's ID. The same delegate fills both callback positions of the
	/// base Run, so the caller should check IsError inside it before calling GetData.
	/// </summary>
	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		
		Run(newParam, true, onCallback, onCallback);
	}

	/// <summary>
	/// Never returns null: an error or a missing guild_list key yields an empty list.
	/// GuildScoutList.GetData and GuildScoutUserList.GetData return null on error instead.
	/// </summary>
	public List<GuildData> GetData()
	{
		List<GuildData> guild_list = new List<GuildData>();

		if (IsError())
			return guild_list;
		
		Dictionary<string,object> data = this.m_baseResData.GetResult();
		if(!data.ContainsKey("guild_list"))
			return guild_list;

		var get_list = data["guild_list"] as List<object>;
		
		// The foreach casts each element to a dictionary, so a non-dictionary entry throws
		// InvalidCastException. A guild_list value that is not a List<object> leaves get_list
		// null, and the loop then throws.
		foreach (Dictionary<string,object> guild in get_list) {
			guild_list.Add(GuildData.Parse(guild));
		}
		
		return guild_list;
	}
}

//-----------------------------------------------------------------------------------
// 追放
public class NetworkAPI_GuildExpel : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/expel"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// The target's ID is sent as a decimal string alongside the caller's own ID. No getter reads
	/// this response, so callers only check IsError.
	/// </summary>
	public void Run(long expel_usr_user_id, System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();
		
		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		
		// 追放対象ユーザーID
		newParam["expel_usr_user_id"]	= expel_usr_user_id.ToString();
		
		Run(newParam, true, onCallback, onCallback);
	}
}

//-----------------------------------------------------------------------------------
// 軍団チャット取得
public class NetworkAPI_GuildGetChat : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/getChat"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// Pass the value GetLastGuildChatId returned from the previous call as last_guild_chat_id.
	/// Both guild IDs default to 0, which means no override.
	/// </summary>
	public void Run(long last_guild_chat_id, System.Action<NetworkAPI_Base> onCallback, long trn_guild_id = 0, long trn_guild_id2 = 0)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		// 最終軍団チャットID
		newParam["last_guild_chat_id"] = last_guild_chat_id.ToString();

		// 軍団戦用
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.GuildBattleMenu
			|| SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.GuildBattleLogMenu)
		{
			// On the guild battle menu or battle log screen, the own and enemy guild IDs come from
			// GuildBattleManager. They are stored as returned, not converted to strings like the
			// other parameters.
			newParam["trn_guild_id"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId();
			newParam["trn_guild_id_2"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetEnemyGuildId();
		}

		// A nonzero trn_guild_id wins over the battle-screen values and replaces both keys. For
		// example, trn_guild_id 5 with trn_guild_id2 left at 0 sends 5 and 0, even on a battle
		// screen.
		if (trn_guild_id != 0)
		{
			newParam["trn_guild_id"] = trn_guild_id;
			newParam["trn_guild_id_2"] = trn_guild_id2;
		}

		// Unlike the other Run calls in this document, this one passes a fifth argument, false, to
		// the base Run.
		Run(newParam, true, onCallback, onCallback, false);
	}

	/// <summary>
	/// アクティビティユーザーリストを取得
	/// </summary>
	/// <returns></returns>
	public List<GuildActivityUserList> GetActivityUserList()
	{
		// Returns null, not an empty list, both on error and when user_list is absent, so callers
		// must check for null.
		if (IsError())
			return null;
		
		Dictionary<string, object> data = this.m_baseResData.GetResult();
		
		if (!data.ContainsKey("user_list")) return null;
		
		List<GuildActivityUserList> rc = new List<GuildActivityUserList>();
		
		List<object> get_list = data["user_list"] as List<object>;
		
		foreach (Dictionary<string, object> get_data in get_list)
		{
			rc.Add(GuildActivityUserList.Parse(get_data));
		}
		
		return rc;
	}

	/// <summary>
	/// アクティビティチャットリストを取得
	/// </summary>
	/// <returns></returns>
	public List<GuildActivityChatList> GetActivityChatList()
	{
		if (IsError())
			return null;
		
		Dictionary<string, object> data = this.m_baseResData.GetResult();
		
		// The key is read exactly as chat_lsit, both here and in the lookup below, and must match
		// what the response contains.
		if (!data.ContainsKey("chat_lsit")) return null;
		
		List<GuildActivityChatList> rc = new List<GuildActivityChatList>();
		
		List<object> get_list = data["chat_lsit"] as List<object>;
		
		foreach (Dictionary<string, object> get_data in get_list)
		{
			rc.Add(GuildActivityChatList.Parse(get_data));
		}
		
		return rc;
	}

	/// <summary>
	/// 最新の軍団チャットIDを取得する
	/// </summary>
	/// <returns></returns>
	public long GetLastGuildChatId()
	{
		// Returns 0 on error. On success the value can be passed to the next GetChat Run as
		// last_guild_chat_id.
		if (IsError())
			return 0;
		
		Dictionary<string, object> data = this.m_baseResData.GetResult();
		
		return DataGetter.GetDictData<long>(data, "last_guild_chat_id");
	}
}

//-----------------------------------------------------------------------------------
// 軍団チャットを無効化する
public class NetworkAPI_GuildInvalidChat : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/invalidChat"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// Uses the same guild ID rules as NetworkAPI_GuildGetChat.Run: battle-screen IDs are set
	/// first, then a nonzero trn_guild_id overrides both keys. Here the base Run gets the usual
	/// four arguments.
	/// </summary>
	public void Run(long trn_guild_chat_id, System.Action<NetworkAPI_Base> onCallback, long trn_guild_id = 0, long trn_guild_id2 = 0)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		// 軍団チャットID
		newParam["trn_guild_chat_id"] = trn_guild_chat_id.ToString();

		// 軍団戦用
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.GuildBattleMenu
			|| SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.GuildBattleLogMenu)
		{
			newParam["trn_guild_id"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId();
			newParam["trn_guild_id_2"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetEnemyGuildId();
		}

		if(trn_guild_id != 0)
		{
			newParam["trn_guild_id"] = trn_guild_id;
			newParam["trn_guild_id_2"] = trn_guild_id2;
		}
	
		Run(newParam, true, onCallback, onCallback);
	}

	/// <summary>
	/// メッセージを取得
	/// </summary>
	/// <returns></returns>
	public string GetMessage()
	{
		// Returns an empty string on error, so the error path never yields null.
		return IsError() ? string.Empty : DataGetter.GetDictData<string>(this.m_baseResData.GetResult(), "message");
	}
}

//-----------------------------------------------------------------------------------
// 軍団入隊申請
public class NetworkAPI_GuildJoinMember : NetworkAPI_Base
{
    /// <summary>
    /// Codes carried in join_status_cd. ApplicationCompletion takes the next implicit value, 2.
    /// </summary>
    public enum eJoinStatus
    {
        None=0,
        EnlistmentCompleted = 1,
        ApplicationCompletion
    }

	/// <summary>
	/// Stays 0 (None) until OnSuccess stores the server's join_status_cd. Before a successful
	/// reply, or after an error, both Is methods therefore return false.
	/// </summary>
	private int m_nJoinStatusCd;

	protected override string GetURL() { return SystemManager.GetApiUrl("guild/joinMember"); }

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> data = resData.GetResult();
		// For example, a reply with join_status_cd 2 makes IsApplicationCompletion true and
		// IsEnlistmentCompleted false.
		m_nJoinStatusCd = DataGetter.GetDictDataIntZ(data, "join_status_cd");
	}

	protected override void OnError(ResponseData resData)
	{
		// 共通ｴﾗｰﾒｯｾｰｼﾞを表示する場合はコメントアウト
		base.OnError(resData);
	}

	public void Run(long nGuildId, System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();
		
		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		
		// 軍団ID
		newParam["trn_guild_id"]	= nGuildId.ToString();
		
		Run(newParam, true, onCallback, onCallback);
	}

	/// <summary>
	/// 入隊申請状態のIDを取得
	/// </summary>
	/// <returns></returns>
    private int GetJoinStatusCd()
    {
		return m_nJoinStatusCd;
    }

	/// <summary>
	/// 入隊完了状態
	/// </summary>
	/// <returns></returns>
	public bool IsEnlistmentCompleted()
	{
		return GetJoinStatusCd() == (int) eJoinStatus.EnlistmentCompleted;
	}

	/// <summary>
	/// 入隊申請状態
	/// </summary>
	/// <returns></returns>
	public bool IsApplicationCompletion()
	{
		return GetJoinStatusCd() == (int) eJoinStatus.ApplicationCompletion;
	}
}

//-----------------------------------------------------------------------------------
// 軍団脱退
public class NetworkAPI_GuildLeave : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/leave"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		Run(newParam, true, onCallback, onCallback);
	}
}

//-----------------------------------------------------------------------------------
// 軍団メンバー一覧
public class NetworkAPI_GuildMemberList : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/memberList"); }

	/// <summary>
	/// Nothing is kept on the instance: the member list is parsed into GuildDataManager, so screens
	/// read members from there after the callback.
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		// パース
		GuildDataManager.ParseMemberList(resData.GetResult());
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		Run(newParam, true, onCallback, onCallback);
	}
}

//-----------------------------------------------------------------------------------
// 他軍団情報
public class NetworkAPI_GuildOtherGuildInfo : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/otherGuildInfo"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(long trn_guild_id, System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		// 軍団ID
		newParam["trn_guild_id"] = trn_guild_id.ToString();

		Run(newParam, true, onCallback, onCallback);
	}

	/// <summary>
	/// 軍団データを返す
	/// </summary>
	/// <returns></returns>
	public GuildData GetGuildData()
	{
		if(IsError())
			return null;
		
		Dictionary<string, object> data = this.m_baseResData.GetResult();
		
		// Indexes guild_data directly, so a successful response without that key throws
		// KeyNotFoundException.
		return GuildData.Parse(data["guild_data"] as Dictionary<string, object>);
	}

	/// <summary>
	/// 軍団メンバ−リストを返す
	/// </summary>
	/// <returns></returns>
	public List<GuildMemberData> GetMemberList()
	{
		// Returns an empty list on error. On success member_list must be present, and each entry
		// is wrapped by the GuildMemberData constructor rather than a Parse method.
		List<GuildMemberData> rc = new List<GuildMemberData>();
		
		if(!IsError())
		{
			Dictionary<string, object> dict = this.m_baseResData.GetResult();

			List<object> member_list = dict["member_list"] as List<object>;
			for(int i = 0; i < member_list.Count; i++)
			{
				rc.Add(new GuildMemberData(member_list[i] as Dictionary<string, object>));
			}
		}
		
		return rc;
	}

	/// <summary>
	/// 参加申請できるかどうかを返す
	/// </summary>
	/// <returns></returns>
	public bool GetIsEntryRequest()
	{
		if(IsError()) return false;
		
		Dictionary<string, object> dict = this.m_baseResData.GetResult();

		// Returns false on error; otherwise the answer comes from
		// GuildData.GetIsEntryRequestOnParse applied to the top-level result.
		return GuildData.GetIsEntryRequestOnParse(dict);
	}
}

//-----------------------------------------------------------------------------------
// 支援軍団へ送るメッセージ一覧
public class NetworkAPI_GuildPresentList : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/presentList"); }

	/// <summary>
	/// want_cd and the message list go into shared GuildDataManager state, not this instance, so
	/// that state holds the latest values after each successful call.
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		// パース
		Dictionary<string, object> get_data = resData.GetResult();
		GuildDataManager.SetWantCd(DataGetter.GetDictDataIntZ(get_data, "want_cd"));
		GuildDataManager.ParseGuildMessageList(get_data);
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		Run(newParam, true, onCallback, onCallback);
	}

	/// <summary>
	/// 残り送信可能メッセージ数を返す
	/// </summary>
	/// <returns></returns>
	public int GetSendableCount()
	{
		// Returns 0 on error, which looks the same as having no sends left unless the caller also
		// checks IsError.
		if(IsError()) return 0;

		Dictionary<string, object> get_data = this.m_baseResData.GetResult();

		return DataGetter.GetDictDataIntZ(get_data, "sendable_user_count");
	}
}

//-----------------------------------------------------------------------------------
// ﾌﾟﾚｾﾞﾝﾄ受け取り
public class NetworkAPI_GuildReceivePresent : NetworkAPI_Base
{
	/// <summary>
	/// Public, and set only when the reply has rank_up_message. It is never reset, so a reused
	/// instance keeps an earlier message.
	/// </summary>
	public string m_rankupMsg = null;
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/receivePresent"); }

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();

		// ユーザーデータの更新
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().OnUpDateData(result);
		// Player data is updated from the whole result before the rank-up text is read.
		if(result.ContainsKey("rank_up_message")){
			m_rankupMsg = DataGetter.GetDictData<string>(result, "rank_up_message");
		}
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// When all_receive_flag is false, the array must hold at least one ID, since element 0 is read
	/// unconditionally. When it is true, the array is not touched, ids stays empty and the flag is
	/// sent as 1.
	/// </summary>
	public void Run(long[] usr_user_support_message_ids, bool all_receive_flag, System.Action<NetworkAPI_Base> onCallback)
	{
		string ids = string.Empty;

		if(!all_receive_flag)
		{
			ids = usr_user_support_message_ids[0].ToString();
			// Builds a comma-joined string: {10, 20, 30} becomes "10,20,30".
			for(int i = 1; i < usr_user_support_message_ids.Length; i++)
			{
				ids += "," + usr_user_support_message_ids[i];
			}
		}

		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		// ﾒｯｾｰｼﾞの対象IDｶﾝﾏ区切り
		newParam["usr_user_support_message_ids"] = ids;

		// 全て対象か
		newParam["all_receive_flag"] = all_receive_flag ? 1 : 0;


		Run(newParam, true, onCallback, onCallback);
	}

	/// <summary>
	/// ユーザーデータを返す
	/// </summary>
	/// <returns></returns>
	public MyUserData GetMyUserData()
	{
		// Reads PlayerManager rather than the response. It reflects the OnSuccess update only
		// after a successful call.
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
	}

	/// <summary>
	/// メッセージを返す
	/// </summary>
	/// <returns></returns>
	public string GetMessage()
	{
		if (IsError())	return string.Empty;

		Dictionary<string, object> get_data = this.m_baseResData.GetResult();
		
		return DataGetter.GetDictData<string>(get_data, "message");
	}

	/// <summary>
	/// メッセージリストを返す
	/// </summary>
	/// <returns></returns>
	public List<GuildMessageList> GetMessageList()
	{
		// Returns null on error but an empty list when message_list is missing. Entries that are
		// not dictionaries reach Parse as null through the as cast.
		if(IsError())	return null;

		Dictionary<string, object> get_data = this.m_baseResData.GetResult();

		List<GuildMessageList> message_list = new List<GuildMessageList>();
		if(get_data.ContainsKey("message_list"))
		{
			List<object> list = get_data["message_list"] as List<object>;
			foreach(object data in list)
			{
				message_list.Add(GuildMessageList.Parse(data as Dictionary<string, object>));
			}
		}

		return message_list;
	}

}

//-----------------------------------------------------------------------------------
// おすすめ軍団リスト
public class NetworkAPI_GuildRecommend : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/recommend"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		Run(newParam, true, onCallback, onCallback);
	}

	/// <summary>
	/// Same behavior as the entry request list: an error or a missing guild_list gives an empty
	/// list, never null.
	/// </summary>
	public List<GuildData> GetData()
	{
		List<GuildData> guild_list = new List<GuildData>();

		if (IsError())
			return guild_list;
		
		Dictionary<string,object> data = this.m_baseResData.GetResult();
		if(!data.ContainsKey("guild_list"))
			return guild_list;
		
		var get_list = data["guild_list"] as List<object>;
		
		foreach (Dictionary<string,object> guild in get_list) {
			guild_list.Add(GuildData.Parse(guild));
		}
		
		return guild_list;
	}
}

//-----------------------------------------------------------------------------------
// 軍団編成設定
public class NetworkAPI_GuildRegistPreset : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/registPreset"); }

	protected override void OnSuccess(ResponseData resData)
	{
		// パース
		Dictionary<string, object> data = resData.GetResult();
		// The preset list is parsed first. The player's preset IDs are then cleared and rebuilt,
		// so a reply without corps_preset_set_unit_ids leaves them empty.
		GuildDataManager.ParseCorpsPresetList(data);

		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().ClearCorpsPresetIds();

		object tmp;
		if (data.TryGetValue("corps_preset_set_unit_ids", out tmp))
		{
			string _wantPresetIds = tmp as string;

			// Each int returned by Util.SplitToIntArray is added in order, and a null result adds
			// nothing.
			var presets = Util.SplitToIntArray(',',_wantPresetIds);

			if (presets != null)
			{
				foreach (var preset in presets)
				{
					SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().AddCorpsPresetIdList(preset);
				}
			}
		}
	}
	protected override void OnError(ResponseData resData)
	{
		// 共通ｴﾗｰﾒｯｾｰｼﾞを表示する場合はコメントアウト
		base.OnError(resData);
	}

	/// <summary>
	/// 変更するプリセットNo:1~5指定
	/// </summary>
	/// <param name="preset_no"></param>
	/// <param name="onCallback"></param>
	public void Run(int preset_no,  System.Action<NetworkAPI_Base> onCallback)
	{
		// preset_no is sent as a string, and no range check happens here.
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		// 軍団編成No
		newParam["preset_no"]	= preset_no.ToString();

		Run(newParam, true, onCallback, onCallback);
	}
}

//-----------------------------------------------------------------------------------
// スカウト申請api
public class NetworkAPI_GuildScout : NetworkAPI_Base
{
	/// <summary>
	/// Stays null until a successful reply, so GetMessage returns null on error, unlike the getters
	/// here that return string.Empty.
	/// </summary>
	private string m_strMessage = null;

	protected override string GetURL() { return SystemManager.GetApiUrl("guild/scout"); }

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> data = resData.GetResult();
		m_strMessage = DataGetter.GetDictData<string>(data, "message");
	}

	protected override void OnError(ResponseData resData)
	{
		// 共通ｴﾗｰﾒｯｾｰｼﾞを表示する場合はコメントアウト
		base.OnError(resData);
	}

	/// <summary>
	/// スカウトしたい相手のuserIdを指定
	/// </summary>
	/// <param name="target_usr_user_id"></param>
	/// <param name="onCallback"></param>
	public void Run(long target_usr_user_id, System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		// スカウト対象プレイヤーID
		newParam["target_usr_user_id"]	= target_usr_user_id.ToString();

		Run(newParam, true, onCallback, onCallback);
	}

	public string GetMessage()
	{
		return m_strMessage;
	}
}

//-----------------------------------------------------------------------------------
// スカウト中のリスト一覧を取得する
public class NetworkAPI_GuildScoutList : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/scoutList"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		Run(newParam, true, onCallback, onCallback);
	}

	/// <summary>
	/// スカウト中の軍団一覧
	/// </summary>
	/// <returns></returns>
	public List<GuildData> GetData()
	{
		// Returns null on error, but an empty list when the result is null or has no scout_list.
		if(IsError()) return null;

		List<GuildData> list = new List<GuildData>();
		Dictionary<string, object> dict = this.m_baseResData.GetResult();
		if((dict != null) && dict.ContainsKey("scout_list"))
		{
			List<object> lists = dict["scout_list"] as List<object>;
			foreach(Dictionary<string, object> data in lists)
			{
				list.Add(GuildData.Parse(data));
			}
		}

		return list;
	}

	/// <summary>
	/// 現在参加中の軍団情報
	/// スカウト不可の場合もnullが返される
	/// </summary>
	/// <returns></returns>
	public GuildData GetJoinData()
	{
		// Returns a guild only when join_data is a dictionary containing trn_guild_id; every other
		// path gives null.
		if (!IsError())
		{
			Dictionary<string, object> dict = this.m_baseResData.GetResult();

			if (dict != null && dict.ContainsKey("join_data"))
			{
				var join_data = dict["join_data"] as Dictionary<string, object>;

				if (join_data != null && join_data.ContainsKey("trn_guild_id"))
				{
					return GuildData.Parse(join_data);
				}
			}
		}

		return null;
	}
}

//-----------------------------------------------------------------------------------
// スカウトオファーを受けた軍団一覧
public class NetworkAPI_GuildScoutUserList : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/scoutUserList"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable newParam = new System.Collections.Hashtable();

		// ログインユーザーID
		newParam["usr_user_id"]	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		Run(newParam, true, onCallback, onCallback);
	}

	public List<GuildScoutUserList> GetData()
	{
		// Returns null on error. On success, scout_user_list must exist because it is indexed
		// without a ContainsKey check.
		if(m_baseResData.IsError())	return null;

		Dictionary<string,object> data = m_baseResData.GetResult();
		
		List<object> get_list = data["scout_user_list"] as List<object>;

		List<GuildScoutUserList> user_list = new List<GuildScoutUserList>();
		foreach (Dictionary<string,object> get_data in get_list)
		{
			user_list.Add(GuildScoutUserList.Parse(get_data));
		}

		return user_list;
	}
}
