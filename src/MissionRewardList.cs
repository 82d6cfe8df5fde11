/*
 * Holds one reward of a mission. The constructor reads it once from a server dictionary, and
 * nothing outside the class can change its values afterward.
 */
using System.Collections.Generic;

/// <summary>
/// 軍団戦ミッション（チュートリアル）の報酬
/// </summary>
public class MissionRewardList
{
	public MissionRewardList(Dictionary<string, object> data)
	{
		present_cd		= DataGetter.GetDictDataIntZ(data, "present_cd");
		present_id		= DataGetter.GetDictData<long>(data, "present_id", true);
		present_count	= DataGetter.GetDictDataIntZ(data, "present_count");
	}

	/// <summary>プレゼントcd</summary>
	public int present_cd { get; private set; }
	/// <summary>プレゼントマスタid</summary>
	public long present_id { get; private set; }
	/// <summary>個数</summary>
	public int present_count { get; private set; }
}
