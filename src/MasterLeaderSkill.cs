/*
 * Loads leader-skill master rows from a JSON array into the string-keyed m_Dic that MasterBase
 * holds. makeFullPath and onParse override MasterBase hooks. onParse deserializes the text with
 * MiniJSON, builds one MasterLeaderSkillData per array element and stores it under its id's string
 * form. Each data object copies its values out of the element's dictionary once, in its
 * constructor. Its setters are private, so a row cannot change after parsing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasterLeaderSkill : MasterBase<MasterLeaderSkill, MasterLeaderSkill.MasterLeaderSkillData>
{
	/// <summary>
	/// One leader-skill row. Every property is filled from the dictionary key with exactly the
	/// property's own name, including the odd spellings such as aseet_name and aseet_time.
	/// </summary>
	public class MasterLeaderSkillData
	{
		public int mst_leader_skill_id
		{
			get;
			private set;
		}

		public string leader_skill_name
		{
			get;
			private set;
		}

		public string leader_skill_desc
		{
			get;
			private set;
		}

		public string leader_skill_text
		{
			get;
			private set;
		}

		public int sort_no
		{
			get;
			private set;
		}

		public string aseet_name
		{
			get;
			private set;
		}

		public int need_shot_count
		{
			get;
			private set;
		}

		public int leader_skill_cds
		{
			get;
			private set;
		}

		public string unit_cds
		{
			get;
			private set;
		}

		public string unit_breed_cds
		{
			get;
			private set;
		}

		public string unit_sex_cds
		{
			get;
			private set;
		}

		public string unit_shot_type_cds
		{
			get;
			private set;
		}

		public string unit_shot_fire_cds
		{
			get;
			private set;
		}

		public int max_lv
		{
			get;
			private set;
		}

		public int init_hp_effect
		{
			get;
			private set;
		}

		public int init_atk_effect
		{
			get;
			private set;
		}

		public int init_def_effect
		{
			get;
			private set;
		}

		public int init_cure_effect
		{
			get;
			private set;
		}

		public int init_act_time
		{
			get;
			private set;
		}

		public int init_other_effect
		{
			get;
			private set;
		}

		public int init_damage_effect
		{
			get;
			private set;
		}

		public int subtract_shot_count
		{
			get;
			private set;
		}

		public float aseet_time
		{
			get;
			private set;
		}

		/// <summary>
		/// Reads every key through DataGetter.GetDictData in declaration order. subtract_shot_count
		/// is the only key read with the last argument true, and aseet_time is the only one read
		/// through GetDictDataIntZ.
		/// </summary>
		public MasterLeaderSkillData(Dictionary<string, object> dic)
		{
			this.mst_leader_skill_id = DataGetter.GetDictData<int>(dic, "mst_leader_skill_id", false);
			this.leader_skill_name = DataGetter.GetDictData<string>(dic, "leader_skill_name", false);
			this.leader_skill_desc = DataGetter.GetDictData<string>(dic, "leader_skill_desc", false);
			this.leader_skill_text = DataGetter.GetDictData<string>(dic, "leader_skill_text", false);
			this.sort_no = DataGetter.GetDictData<int>(dic, "sort_no", false);
			this.aseet_name = DataGetter.GetDictData<string>(dic, "aseet_name", false);
			this.need_shot_count = DataGetter.GetDictData<int>(dic, "need_shot_count", false);
			this.leader_skill_cds = DataGetter.GetDictData<int>(dic, "leader_skill_cds", false);
			this.unit_cds = DataGetter.GetDictData<string>(dic, "unit_cds", false);
			this.unit_breed_cds = DataGetter.GetDictData<string>(dic, "unit_breed_cds", false);
			this.unit_sex_cds = DataGetter.GetDictData<string>(dic, "unit_sex_cds", false);
			this.unit_shot_type_cds = DataGetter.GetDictData<string>(dic, "unit_shot_type_cds", false);
			// A row may omit unit_shot_fire_cds, and then the value falls back to "0" without
			// calling GetDictData.
			if (dic.ContainsKey("unit_shot_fire_cds"))
			{
				this.unit_shot_fire_cds = DataGetter.GetDictData<string>(dic, "unit_shot_fire_cds", false);
			}
			else
			{
				this.unit_shot_fire_cds = "0";
			}
			// A key that is present but null or empty also becomes "0", so after construction this
			// property is never null or empty.
			if (string.IsNullOrEmpty(this.unit_shot_fire_cds))
			{
				this.unit_shot_fire_cds = "0";
			}
			this.max_lv = DataGetter.GetDictData<int>(dic, "max_lv", false);
			this.init_hp_effect = DataGetter.GetDictData<int>(dic, "init_hp_effect", false);
			this.init_atk_effect = DataGetter.GetDictData<int>(dic, "init_atk_effect", false);
			this.init_def_effect = DataGetter.GetDictData<int>(dic, "init_def_effect", false);
			this.init_cure_effect = DataGetter.GetDictData<int>(dic, "init_cure_effect", false);
			this.init_act_time = DataGetter.GetDictData<int>(dic, "init_act_time", false);
			this.init_other_effect = DataGetter.GetDictData<int>(dic, "init_other_effect", false);
			this.init_damage_effect = DataGetter.GetDictData<int>(dic, "init_damage_effect", false);
			this.subtract_shot_count = DataGetter.GetDictData<int>(dic, "subtract_shot_count", true);
			// The stored integer is divided by 1000 into a float, so a raw value of 1500 yields
			// 1.5f.
			long dictDataIntZ = DataGetter.GetDictDataIntZ(dic, "aseet_time");
			this.aseet_time = (float)dictDataIntZ / 1000f;
		}
	}

	/// <summary>
	/// Builds the path by plain concatenation with no separator inserted, so "x.json" becomes the
	/// master-data path followed directly by "x.json".
	/// </summary>
	protected override string makeFullPath(string fileName)
	{
		string masterDataPath = OokamiPathMaker.GetMasterDataPath();
		return masterDataPath + fileName;
	}

	protected override bool onParse(string json)
	{
		// The text must deserialize to a top-level list whose elements are dictionaries, and each
		// element becomes one row.
		List<object> list = MiniJSON.Json.Deserialize(json) as List<object>;
		for (int i = 0; i < list.Count; i++)
		{
			Dictionary<string, object> dic = list[i] as Dictionary<string, object>;
			MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData = new MasterLeaderSkill.MasterLeaderSkillData(dic);
			// Rows are keyed by the decimal string of mst_leader_skill_id, so a row with id 3012
			// is stored under "3012".
			this.m_Dic.Add(masterLeaderSkillData.mst_leader_skill_id.ToString(), masterLeaderSkillData);
		}
		return true;
	}
}
