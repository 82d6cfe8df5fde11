/*
 * Loads the skill master table: onParse deserializes the JSON array and stores each
 * MasterPrincessSkillData under its ID string. The constructor parses most numeric columns from
 * strings with int.Parse and keeps the unit, breed, sex and shot code columns as raw strings. It
 * also converts the asset time from milliseconds to seconds. No property can be changed after
 * construction.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// 鳴鼓波マスタクラス
/// </summary>
public class MasterPrincessSkill : MasterBase<MasterPrincessSkill, MasterPrincessSkill.MasterPrincessSkillData>
{
	#region マスターデータクラス
	/// <summary>
	/// 鳴鼓波マスターデータ
	/// </summary>
	public class MasterPrincessSkillData
	{
		public MasterPrincessSkillData(Dictionary<string, object> dic)
		{
			// Each int.Parse needs the column to be an integer string such as "3". A missing or
			// non-numeric value throws and stops the parse loop for the whole table.
			mst_princess_skill_id	= int.Parse(DataGetter.GetDictData<string>(dic, "mst_princess_skill_id"));
			princess_skill_name		= DataGetter.GetDictData<string>(dic, "princess_skill_name");
			princess_skill_desc		= DataGetter.GetDictData<string>(dic, "princess_skill_desc");
			princess_skill_text		= DataGetter.GetDictData<string>(dic, "princess_skill_text");
			sort_no					= int.Parse(DataGetter.GetDictData<string>(dic, "sort_no"));
			aseet_name				= DataGetter.GetDictData<string>(dic, "aseet_name");
			need_time				= int.Parse(DataGetter.GetDictData<string>(dic, "need_time"));
			princess_skill_cds		= int.Parse(DataGetter.GetDictData<string>(dic, "princess_skill_cds"));
			// These code lists are kept unparsed, and splitting them is left to the code that
			// reads them.
			unit_cds				= DataGetter.GetDictData<string>(dic, "unit_cds");
			unit_breed_cds			= DataGetter.GetDictData<string>(dic, "unit_breed_cds");
			unit_sex_cds			= DataGetter.GetDictData<string>(dic, "unit_sex_cds");
			unit_shot_cds			= DataGetter.GetDictData<string>(dic, "unit_shot_cds");
			init_damage_effect		= int.Parse(DataGetter.GetDictData<string>(dic, "init_damage_effect"));
			init_hp_effect			= int.Parse(DataGetter.GetDictData<string>(dic, "init_hp_effect"));
			init_atk_effect			= int.Parse(DataGetter.GetDictData<string>(dic, "init_atk_effect"));
			init_def_effect			= int.Parse(DataGetter.GetDictData<string>(dic, "init_def_effect"));
			init_heal_effect		= int.Parse(DataGetter.GetDictData<string>(dic, "init_heal_effect"));
			init_act_time			= int.Parse(DataGetter.GetDictData<string>(dic, "init_act_time"));
			init_other_effect		= int.Parse(DataGetter.GetDictData<string>(dic, "init_other_effect"));

			/// @note	ミリ秒を秒に変換
			aseet_time				= DataGetter.GetDictDataIntZ(dic, "aseet_time") / 1000f;
		}
		public int mst_princess_skill_id { get; private set; }
		public int sort_no { get; private set; }
		public int need_time { get; private set; }
		public int princess_skill_cds { get; private set; }
		public int init_damage_effect { get; private set; }
		public int init_hp_effect { get; private set; }
		public int init_atk_effect { get; private set; }
		public int init_def_effect { get; private set; }
		public int init_heal_effect { get; private set; }
		public int init_act_time { get; private set; }
		public int init_other_effect { get; private set; }

		public float aseet_time { get; private set; }

		public string princess_skill_name   { get; private set; }
		public string princess_skill_desc   { get; private set; }
		public string princess_skill_text	{ get; private set; }
		public string aseet_name            { get; private set; }
		public string unit_cds				{ get; private set; }
		public string unit_breed_cds        { get; private set; }
		public string unit_sex_cds          { get; private set; }
		public string unit_shot_cds         { get; private set; }
	}
	#endregion

	#region 静的関数

	#endregion

	#region MasterBase実装
	protected override string makeFullPath( string fileName )
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		// If the top-level value is not a JSON array, dataList is null and the Count access
		// throws.
		var dataList = Json.Deserialize( json ) as List<object>;
		for( int j = 0; j < dataList.Count; ++j )
		{
			var dic = dataList[ j ] as Dictionary<string,object>;
			var data = new MasterPrincessSkillData( dic );
			// The key is the decimal text of the parsed ID, so ID 7 is stored as "7".
			m_Dic.Add( data.mst_princess_skill_id.ToString(), data );
		}
		return true;
	}
	#endregion
}
