/*
 * Builds one MVP user from a server dictionary, then turns each element of its optional mvp_list
 * into a GuildMvpList record.
 */
using System.Collections.Generic;

/// <summary>
/// 軍団戦結果のMVPユーザー
/// </summary>
public class GuildUserMvp
{
	public GuildUserMvp(Dictionary<string, object> data)
	{
		usr_user_id		= DataGetter.GetDictData<long>(data, "usr_user_id", true);
		user_name		= DataGetter.GetDictData<string>(data, "user_name");
		leader_unit_id	= DataGetter.GetDictData<long>(data, "leader_unit_id", true);
		grade_cd		= DataGetter.GetDictDataIntZ(data, "grade_cd");
		// Created before the key check, so a missing mvp_list key leaves an empty list, not null.
		mvp_list		= new List<GuildMvpList>();
		if (data.ContainsKey("mvp_list"))
		{
			List<object> list = data["mvp_list"] as List<object>;
			// The foreach casts each element to a dictionary, so the list must hold only
			// dictionaries.
			foreach (Dictionary<string, object> mvp in list)
			{
				mvp_list.Add(new GuildMvpList(mvp));
			}
		}
	}

	/// <summary>ユーザーID</summary>
	public long usr_user_id { get; private set; }
	/// <summary>ユーザー名</summary>
	public string user_name { get; private set; }
	/// <summary>リーダーユニットID</summary>
	public long leader_unit_id { get; private set; }
	/// <summary>階級cd</summary>
	public int grade_cd { get; private set; }
	/// <summary>成績リスト</summary>
	public List<GuildMvpList> mvp_list { get; private set; }
}
