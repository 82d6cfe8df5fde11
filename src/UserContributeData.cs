/*
 * Holds one user's contribution entry, read from a response dictionary by SetContributeData at
 * construction or later.
 */
using System.Collections.Generic;

public class UserContributeData : Sortable<UserContributeData>
{
	public int m_UsrUserId { get; private set; }
	public string m_UserName { get; private set; }
	public int m_TotalContritution { get; private set; }

	public bool m_IsSelf { get; private set; }

	public UserContributeData()
	{
	}

	public UserContributeData(Dictionary<string, object> data)
	{
		SetContributeData(data);
	}

	public void SetContributeData(Dictionary<string, object> resData)
	{
		// usr_user_id and contribution arrive as long and are narrowed to int.
		m_UsrUserId = (int)DataGetter.GetDictData<long>(resData, "usr_user_id");
		m_UserName = DataGetter.GetDictData<string>(resData, "user_name");
		m_TotalContritution = (int)DataGetter.GetDictData<long>(resData, "contribution");

	}
	/// <summary>
	/// Ignores both arguments and returns 0 for every pair.
	/// </summary>
	public override int Sort(int result, UserContributeData data)
	{
		return 0;
	}
}
