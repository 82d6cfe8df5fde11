/*
 * Holds a guild job code and a count read from one decoded JSON dictionary. Parse, through the
 * private constructor, is the only way to build one.
 */
using System.Collections.Generic;

public class GuildJobData
{
	public int m_nGuildJobCd { get; private set; }
	public int m_nCount { get; private set; }

	GuildJobData()
	{

	}

	/// <summary>
	/// パース
	/// </summary>
	/// <param name="dic"></param>
	/// <returns></returns>
	public static GuildJobData Parse(Dictionary<string, object> dic)
	{
		GuildJobData data = new GuildJobData();

		data.m_nGuildJobCd = DataGetter.GetDictDataIntZ(dic, "guild_job_cd");
		data.m_nCount = DataGetter.GetDictDataIntZ(dic, "count");

		return data;
	}
}
