//==================================================
/// <summary>
/// レートランクマスター
/// </summary>
//==================================================
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class MasterRateRank : MasterBase<MasterRateRank, MasterRateRank.MasterRateRankData>
{
	public class MasterRateRankData
	{
		/// <summary>
		/// Stores the grade code and name unchanged but divides both bounds by 10, so stored values
		/// 150 and 199 become a rate range of 15.0 to 19.9.
		/// </summary>
		public MasterRateRankData(int guild_rate_grade_cd, string guild_rate_grade, float guild_rate_start, float guild_rate_end)
		{
			rank_cd = guild_rate_grade_cd;
			rank_name = guild_rate_grade;
			rate_min = guild_rate_start / 10.0f;
			rate_max = guild_rate_end / 10.0f;
		}

		public int rank_cd { get; private set; }
		public string rank_name { get; private set; }
		public float rate_min { get; private set; }
		public float rate_max { get; private set; }

		/// <summary>
		/// Builds an entry from a JSON object. The bounds are read from the rate_min and rate_max
		/// keys, and the constructor then scales them down by 10.
		/// </summary>
		public static MasterRateRankData GenerateMasterRateRankData(Dictionary<string, object> dic)
		{
			return new MasterRateRankData(
				DataGetter.GetDictData<int>(dic, "rank_cd"),
				DataGetter.GetDictData<string>(dic, "rank_name"),
				DataGetter.GetDictData<float>(dic, "rate_min"),
				DataGetter.GetDictData<float>(dic, "rate_max")
				);
		}
	}

	public MasterRateRank() {}

	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}
	
	protected override bool onParse(string json)
	{
		List<object> jlist = Json.Deserialize(json) as List<object>;
		for(int i = 0; i < jlist.Count; ++i)
		{
			MasterRateRankData mrrd = MasterRateRankData.GenerateMasterRateRankData(jlist[i] as Dictionary<string, object>);
			m_Dic.Add(mrrd.rank_cd.ToString(), mrrd);
		}
		
		return true;
	}

	/// <summary>
	/// Scans every loaded rank in ToArray order and returns the rank_name of the first one whose
	/// inclusive range holds guild_rate. Returns an empty string if nothing is loaded or no range
	/// matches. Because both ends are inclusive, a rate equal to one rank's rate_max and the next
	/// rank's rate_min goes to whichever comes first in the array.
	/// </summary>
	public static string GetRateToGradeCd(float guild_rate)
	{
		MasterRateRankData[] mdrr_datas = MasterBase<MasterRateRank, MasterRateRankData>.ToArray();

		if(mdrr_datas == null)
		{
			return string.Empty;
		}
		
		for(int i = 0; i < mdrr_datas.Length; ++i)
		{
			MasterRateRankData mrrd = mdrr_datas[i];

			if(guild_rate >= mrrd.rate_min && guild_rate <= mrrd.rate_max)
			{
				return mrrd.rank_name;
			}
		}
		
		return string.Empty;
	}
}
