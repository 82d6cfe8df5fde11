/*
 * Reads one reward row of a guild battle result from a server dictionary into properties that are
 * only set during construction.
 */
using System.Collections.Generic;

/// <summary>
/// 軍団戦結果の報酬
/// </summary>
public class PresentList
{
	public PresentList(Dictionary<string, object> data)
	{
		reward_name		= DataGetter.GetDictData<string>(data, "reward_name");
		present_cd		= DataGetter.GetDictDataIntZ(data, "present_cd");
		present_id		= DataGetter.GetDictData<long>(data, "present_id", true);
		// The count is kept as the string received, for display, and is not parsed as a number.
		present_count	= DataGetter.GetDictData<string>(data, "present_count");
		// slot_cd は無い場合 0
		if (data.ContainsKey("slot_cd"))
		{
			slot_cd		= DataGetter.GetDictDataIntZ(data, "slot_cd");
		}
	}

	/// <summary>報酬名</summary>
	public string reward_name { get; private set; }
	/// <summary>プレゼントcd</summary>
	public int present_cd { get; private set; }
	/// <summary>プレゼントマスタid</summary>
	public long present_id { get; private set; }
	/// <summary>個数（表示用）</summary>
	public string present_count { get; private set; }
	/// <summary>スロット段階番号</summary>
	public int slot_cd { get; private set; }
}
