/*
 * Turns a JSON-decoded list of numeric strings into an int array. The constructor is private, so
 * Parse is the only way to get an instance.
 */
using System.Collections.Generic;

public class GuildArcanaIdList
{
	public int[] m_nIds { get; private set; }

	GuildArcanaIdList()
	{

	}

	/// <summary>
	/// 空かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsEmpty()
	{
		return GetCount() == 0;
	}

	/// <summary>
	/// 件数
	/// </summary>
	/// <returns></returns>
	public int GetCount()
	{
		// m_nIds stays null when parsing found nothing, so the count falls back to 0.
		return m_nIds != null ? m_nIds.Length : 0;
	}

	/// <summary>
	/// パース
	/// </summary>
	/// <param name="dic"></param>
	/// <returns></returns>
	public static GuildArcanaIdList Parse(List<object> dic)
	{
		GuildArcanaIdList data = new GuildArcanaIdList();

		// A null or empty list returns an instance whose ids are null rather than an empty array.
		if (dic == null || dic.Count <= 0)
		{
			return data;
		}

		List<int> ids = new List<int>();
		// Every element must be a string holding an integer, for example ["3","15"] gives {3,15}.
		// Any other element type, or text that is not a number, throws.
		foreach (string id in dic)
		{
			ids.Add(int.Parse(id));
		}

		if (ids.Count > 0)
		{
			data.m_nIds = ids.ToArray();
		}

		return data;
	}
}
