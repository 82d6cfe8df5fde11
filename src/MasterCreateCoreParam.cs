/*
 * Holds, per rarity, an ordered list of rank thresholds parsed from a JSON array and keyed by the
 * rarity as a string. GetRank turns a stat value into a rank for that rarity.
 */
using System.Collections.Generic;
using MiniJSON;

public class MasterCreateCoreParam : MasterBase<MasterCreateCoreParam, MasterCreateCoreParam.Data>
{
	public class Data
	{
		public class Param
		{
			public int rank;

			public int min_hp;

			public int min_atk;

			public int min_def;

			public int min_cure;

			public Param(Dictionary<string, object> dict)
			{
				rank = DataGetter.GetDictData<int>(dict, "rank");
				min_hp = DataGetter.GetDictData<int>(dict, "min_hp");
				min_atk = DataGetter.GetDictData<int>(dict, "min_atk");
				min_def = DataGetter.GetDictData<int>(dict, "min_def");
				min_cure = DataGetter.GetDictData<int>(dict, "min_cure");
			}

			/// <summary>
			/// Hp, Atk and Def each use their own minimum; every other status type is compared
			/// against min_cure.
			/// </summary>
			public bool EnableData(OokamiConst.eStatusType status, int val)
			{
				switch (status)
				{
				case OokamiConst.eStatusType.Hp:
					return min_hp <= val;
				case OokamiConst.eStatusType.Atk:
					return min_atk <= val;
				case OokamiConst.eStatusType.Def:
					return min_def <= val;
				default:
					return min_cure <= val;
				}
			}
		}

		public int rarity;

		public List<Param> param_list;

		public Data(Dictionary<string, object> dict)
		{
			rarity = DataGetter.GetDictData<int>(dict, "rarity");
			// Elements that are not JSON objects are skipped.
			List<object> dictData = DataGetter.GetDictData<List<object>>(dict, "param_list");
			param_list = new List<Param>();
			for (int i = 0; i < dictData.Count; i++)
			{
				Dictionary<string, object> dict2 = dictData[i] as Dictionary<string, object>;
				if (dict2 != null)
				{
					param_list.Add(new Param(dict2));
				}
			}
		}

		/// <summary>
		/// The value is lowered by one before comparing, so an input of 1 returns rank 0 at once.
		/// The list is scanned from the end. With entries ranked 1 (min_hp 0) and 2 (min_hp 100),
		/// Hp 151 becomes 150 and gives rank 2, while Hp 51 gives rank 1. No match gives 0.
		/// </summary>
		public int GetRank(OokamiConst.eStatusType status, int val)
		{
			val--;
			if (val == 0)
			{
				return 0;
			}
			for (int num = param_list.Count; num > 0; num--)
			{
				if (param_list[num - 1].EnableData(status, val))
				{
					return param_list[num - 1].rank;
				}
			}
			return 0;
		}
	}

	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse(string json)
	{
		List<object> list = Json.Deserialize(json) as List<object>;
		for (int i = 0; i < list.Count; i++)
		{
			Dictionary<string, object> dic = list[i] as Dictionary<string, object>;
			Data data = new Data(dic);
			m_Dic.Add(data.rarity.ToString(), data);
		}
		return true;
	}
}
