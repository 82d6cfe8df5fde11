/*
 * Turns a JSON array of quest records into MasterQuestData objects and stores each one in the
 * inherited m_Dic under its mst_quest_id as a string. MasterBase drives the loading: makeFullPath
 * gives the file location under the master data directory, and onParse fills the store from the
 * file's text. Each record is a flat set of integers, copied one for one from JSON keys.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class MasterQuest : MasterBase<MasterQuest, MasterQuest.MasterQuestData>
{
	/// <summary>
	/// One quest row. The constructor copies each public int from a JSON key written as a string
	/// literal identical to the field name. That literal, not the field name, is what has to match
	/// the data.
	/// </summary>
	public class MasterQuestData
	{
		public int mst_quest_id;
		public int mst_world_id;
		public int mst_quest_class_id;
		public int difficulty_cd;
		public int difficulty_lv;
		public int prologue_id;
		public int epilogue_id;
		public int quest_use_act;
		public int quest_box_class_id;
		
		public int drop_box_rate;
		public int get_gp;
		public int get_gp_rate;
		public int base_score;
		public int skill_bonus_score;
		public int no_death_bonus_score;
		public int combo_bonus_score;
		
		public int ave_enemy_line;
		public int fever_star_max;
		public int fever_star_rate;
		
		public int enemy_team_class_id;
		public int enemy_apear_count;
		
		public int boss_enemy_team_class_id;
		public int rare_boss_enemy_class_id;
		public int boss_zako_enemy_class_id;
		public int boss_zako_enemy_apear_count;
		
		public int keyenemy_team_class_id;
		public int keyenemy_apear_count;

		public MasterQuestData(Dictionary<string, object> dic)
		{
			mst_quest_id = DataGetter.GetDictData<int>(dic, "mst_quest_id");
			mst_world_id = DataGetter.GetDictData<int>(dic, "mst_world_id");
			mst_quest_class_id = DataGetter.GetDictData<int>(dic, "mst_quest_class_id");
			difficulty_cd = DataGetter.GetDictData<int>(dic, "difficulty_cd");
			difficulty_lv = DataGetter.GetDictData<int>(dic, "difficulty_lv");
			// Only prologue_id and epilogue_id pass the extra true argument to
			// DataGetter.GetDictData; every other field uses the two-argument form.
			prologue_id = DataGetter.GetDictData<int>(dic, "prologue_id", true);
			epilogue_id = DataGetter.GetDictData<int>(dic, "epilogue_id", true);
			quest_use_act = DataGetter.GetDictData<int>(dic, "quest_use_act");
			quest_box_class_id = DataGetter.GetDictData<int>(dic, "quest_box_class_id");
			drop_box_rate = DataGetter.GetDictData<int>(dic, "drop_box_rate");
			get_gp = DataGetter.GetDictData<int>(dic, "get_gp");
			get_gp_rate = DataGetter.GetDictData<int>(dic, "get_gp_rate");
			base_score = DataGetter.GetDictData<int>(dic, "base_score");
			skill_bonus_score = DataGetter.GetDictData<int>(dic, "skill_bonus_score");
			no_death_bonus_score = DataGetter.GetDictData<int>(dic, "no_death_bonus_score");
			combo_bonus_score = DataGetter.GetDictData<int>(dic, "combo_bonus_score");
			ave_enemy_line = DataGetter.GetDictData<int>(dic, "ave_enemy_line");
			fever_star_max = DataGetter.GetDictData<int>(dic, "fever_star_max");
			fever_star_rate = DataGetter.GetDictData<int>(dic, "fever_star_rate");
			enemy_team_class_id = DataGetter.GetDictData<int>(dic, "enemy_team_class_id");
			enemy_apear_count = DataGetter.GetDictData<int>(dic, "enemy_apear_count");
			boss_enemy_team_class_id = DataGetter.GetDictData<int>(dic, "boss_enemy_team_class_id");
			rare_boss_enemy_class_id = DataGetter.GetDictData<int>(dic, "rare_boss_enemy_class_id");
			boss_zako_enemy_class_id = DataGetter.GetDictData<int>(dic, "boss_zako_enemy_class_id");
			boss_zako_enemy_apear_count = DataGetter.GetDictData<int>(dic, "boss_zako_enemy_apear_count");
			keyenemy_team_class_id = DataGetter.GetDictData<int>(dic, "keyenemy_team_class_id");
			keyenemy_apear_count = DataGetter.GetDictData<int>(dic, "keyenemy_apear_count");
		}
	}

	public MasterQuest() {}

	protected override string makeFullPath(string fileName)
	{
		// Plain concatenation: the master data path and fileName are joined with no separator
		// added between them.
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}
	
	protected override bool onParse(string json)
	{
		// The JSON text must be a top-level array whose elements are objects; each element becomes
		// one MasterQuestData.
		List<object> jlist = Json.Deserialize(json) as List<object>;

		for(int i = 0; i < jlist.Count; ++i)
		{			
			Dictionary<string, object> data = jlist[i] as Dictionary<string, object>;
			MasterQuestData mqd = new MasterQuestData(data);

			// Keyed by mst_quest_id as a decimal string, e.g. id 1203 is stored under "1203", so
			// lookups have to use the string form.
			m_Dic.Add(mqd.mst_quest_id.ToString(), mqd);
		}
		
		// Returns true unconditionally once every element has been added.
		return true;
	}

}
