/*
 * Holds one record row (name, count, rank) read from a server dictionary.
 */
using System.Collections.Generic;

/// <summary>
/// 軍団戦の成績（成績名・回数・順位）
/// </summary>
public class RecordList
{
	public RecordList(Dictionary<string, object> data)
	{
		record_name	= DataGetter.GetDictData<string>(data, "record_name");
		count		= DataGetter.GetDictData<long>(data, "count", true);
		rank		= DataGetter.GetDictData<long>(data, "rank", true);
	}

	/// <summary>成績名</summary>
	public string record_name { get; private set; }
	/// <summary>回数</summary>
	public long count { get; private set; }
	/// <summary>順位</summary>
	public long rank { get; private set; }
}
