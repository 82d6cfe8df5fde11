/*
 * Builds one arcana entry from a parsed key-value dictionary, filling every field in OnParse at
 * construction; afterwards only the use-count limit changes, through SetLimitUseCount.
 */
using System.Collections.Generic;

public class GuildBattleArcanaList
{
	public GuildBattleArcanaList(Dictionary<string, object> dic)
	{
		this.OnParse(dic);
	}
	public void OnParse(Dictionary<string, object> dic)
	{
		this.random_flag = DataGetter.GetDictDataIntZ(dic, "random_flag");
		this.limit_use_count = DataGetter.GetDictDataIntZ(dic, "limit_use_count");
		this.mst_arcana_id = DataGetter.GetDictDataIntZ(dic, "mst_arcana_id");
		this.battlearcana_id = GuildBattleArcanaList.OnParseBattleArcanaId(dic);
        // When the key is absent the getter is not called and the value is 0.
        abnormal_btn_cd = dic.ContainsKey("abnormal_btn_cd") ? 
            DataGetter.GetDictDataIntZ(dic, "abnormal_btn_cd") : 0;
	}
	/// <summary>
	/// Being static, it lets callers read the id from a dictionary without building an entry.
	/// </summary>
	public static long OnParseBattleArcanaId(Dictionary<string, object> dic)
	{
		return DataGetter.GetDictData<long>(dic, "battle_arcana_id", false);
	}
	public int random_flag { get; private set; }
	public int limit_use_count { get; private set; }
	public int mst_arcana_id { get; private set; }
	public long battlearcana_id { get; private set; }

    public int abnormal_btn_cd { get; private set; }

	/// <summary>
	/// A later OnParse call replaces this value with the dictionary's.
	/// </summary>
	public void SetLimitUseCount(int count)
	{
		this.limit_use_count = count;
	}
}
