/*
 * Parses one reward list item through the static Parse method; present code, id and count are read
 * directly, while the first and new flags are optional.
 */
using System.Collections.Generic;

public class RewardListItemData
{
	public int m_PresentCd;
	public int m_PresentId;
	public int m_PresentCount;

	public int m_nPresentInit;

	public bool m_bNew;

	public static RewardListItemData Parse( Dictionary<string, object> dic )
	{
		RewardListItemData data = new RewardListItemData();

		data.m_PresentCd = DataGetter.GetDictData<int>( dic, "present_cd" );
		data.m_PresentId = DataGetter.GetDictData<int>( dic, "present_id" );
		data.m_PresentCount = DataGetter.GetDictData<int>( dic, "present_count" );

		if(dic.ContainsKey("first_flag"))
		{
			data.m_nPresentInit = DataGetter.GetDictData<int>( dic, "first_flag" );
		}

		if(dic.ContainsKey("new_flag"))
		{
			// New only when new_flag is exactly 1; a missing key or any other value leaves false.
			data.m_bNew = DataGetter.GetDictData<int>( dic, "new_flag" ) == 1 ? true:false;
		}

		return data;
	}

}
