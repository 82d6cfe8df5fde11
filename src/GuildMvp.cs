/*
 * Builds one guild's MVP result from a server dictionary: a title, the guild id and a list of
 * GuildUserMvp entries, one for each element of user_mvp_list.
 */
using System.Collections.Generic;

/// <summary>
/// 軍団戦結果のMVP（軍団ごとの部門）
/// </summary>
public class GuildMvp
{
	public GuildMvp(Dictionary<string, object> data)
	{
		title			= DataGetter.GetDictData<string>(data, "title");
		trn_guild_id	= DataGetter.GetDictData<long>(data, "trn_guild_id", true);
		// The list is created before the key check, so it is empty rather than null when
		// user_mvp_list is absent, and IsUserMvpListEnabled then returns false.
		user_mvp_list	= new List<GuildUserMvp>();
		if (data.ContainsKey("user_mvp_list"))
		{
			List<object> list = data["user_mvp_list"] as List<object>;
			foreach (Dictionary<string, object> user in list)
			{
				user_mvp_list.Add(new GuildUserMvp(user));
			}
		}
	}

	/// <summary>タイトル</summary>
	public string title { get; private set; }
	/// <summary>軍団ID</summary>
	public long trn_guild_id { get; private set; }
	/// <summary>MVPユーザーリスト</summary>
	public List<GuildUserMvp> user_mvp_list { get; private set; }

	/// <summary>
	/// 表示するMVPユーザーがいるか
	/// </summary>
	public bool IsUserMvpListEnabled()
	{
		return user_mvp_list.Count > 0;
	}
}
