/*
 * Holds one MVP record line, a record name and its count, read from one element of a user's
 * mvp_list.
 */
using System.Collections.Generic;

/// <summary>
/// 軍団戦結果のMVPユーザーの成績
/// </summary>
public class GuildMvpList
{
	public GuildMvpList(Dictionary<string, object> data)
	{
		record_name	= DataGetter.GetDictData<string>(data, "record_name");
		count		= DataGetter.GetDictData<long>(data, "count", true);
	}

	/// <summary>成績名</summary>
	public string record_name { get; private set; }
	/// <summary>回数</summary>
	public long count { get; private set; }
}
