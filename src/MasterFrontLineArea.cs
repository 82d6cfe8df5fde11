/*
 * Reads front line stage rows from a master JSON array and stores each as MasterFrontLineAreaData
 * in the shared m_Dic, keyed by mst_front_line_id converted to text. makeFullPath places the file
 * under the master data path. onParse builds one data object per array element, in array order.
 */
using System.Collections.Generic;
using MiniJSON;
public class MasterFrontLineArea : MasterBase<MasterFrontLineArea, MasterFrontLineArea.MasterFrontLineAreaData>
{   
    protected override string makeFullPath(string fileName)
    {
        return OokamiPathMaker.GetMasterDataPath() + fileName;
    }
    protected override bool onParse(string json)
    {
        var list = Json.Deserialize(json) as List<object>;

        for(int i = 0; i < list.Count; ++i)
        {
            var dic = list[i] as Dictionary<string, object>;
            var data = new MasterFrontLineAreaData(dic);
            // ToString on the long id gives its decimal digits, and callers must use the same text
            // as the lookup key.
            m_Dic.Add(data.mst_front_line_id.ToString(), data);
        }
        return true;
    }
	
	/// <summary>
	/// Holds one stage row. The fields are public and writable, and the constructor fills each one
	/// from the row dictionary.
	/// </summary>
	public class MasterFrontLineAreaData
	{
        /// <summary>
        /// Read as long, unlike most other ids here. next_mst_front_line_id uses the same type, so
        /// it can hold a value of this id.
        /// </summary>
        public long mst_front_line_id;
        public int mst_world_id;
        public int mst_area_id;
        public int quest_sort_no;
        public string quest_name;
        public string quest_desc;
        public string background_asset;
        public int quest_use_act;
        public int clear_reward_class_id;
        public int clear_reward_rate;
        public int base_get_exp;
        public int base_get_coin;
        public string win_condition_text;
        public int lose_condition_cd;
        public int first_reward_class_id;
        public int turn_limit;
        public int turn_time;
        public int field_size_x;
        public int field_size_y;
        public int arcana_use_limit;
        public int skip_count;
        public float fl_set_position_class;
        public int max_treasure_drop_count;
        public int daily_count;
        public int continue_count;
        public long fl_tutorial_class;
        public int return_area_id;        
        public long next_mst_front_line_id;  
		
		public MasterFrontLineAreaData(Dictionary<string, object> dic)
		{
            // Each GetDictData call names its column explicitly, so renaming a field does not
            // change which column it reads.
            mst_front_line_id = DataGetter.GetDictData<long>(dic, "mst_front_line_id");
            mst_world_id = DataGetter.GetDictData<int>(dic, "mst_world_id");
            mst_area_id = DataGetter.GetDictData<int>(dic, "mst_area_id");
            // Several fields take columns with other names: quest_sort_no reads sort_no,
            // quest_name reads stage_name, quest_desc reads stage_desc, quest_use_act reads use_sp
            // and clear_reward_class_id reads clear_treasure_box_class_id.
            quest_sort_no = DataGetter.GetDictData<int>(dic, "sort_no");
            quest_name = DataGetter.GetDictData<string>(dic, "stage_name");
            quest_desc = DataGetter.GetDictData<string>(dic, "stage_desc");
            background_asset = DataGetter.GetDictData<string>(dic, "background_asset");
            quest_use_act = DataGetter.GetDictData<int>(dic, "use_sp");
            clear_reward_class_id = DataGetter.GetDictData<int>(dic, "clear_treasure_box_class_id");
            clear_reward_rate = DataGetter.GetDictData<int>(dic, "clear_reward_rate");
            base_get_exp = DataGetter.GetDictData<int>(dic, "base_get_exp");
            base_get_coin = DataGetter.GetDictData<int>(dic, "base_get_coin");
            win_condition_text = DataGetter.GetDictData<string>(dic, "win_condition_text");
            lose_condition_cd = DataGetter.GetDictData<int>(dic, "lose_condition_cd");
            first_reward_class_id = DataGetter.GetDictData<int>(dic, "first_reward_class_id");
            turn_limit = DataGetter.GetDictData<int>(dic, "turn_limit");
            turn_time = DataGetter.GetDictData<int>(dic, "turn_time");
            field_size_x = DataGetter.GetDictData<int>(dic, "field_size_x");
            field_size_y = DataGetter.GetDictData<int>(dic, "field_size_y");
            arcana_use_limit = DataGetter.GetDictData<int>(dic, "arcana_use_limit");
            skip_count = DataGetter.GetDictData<int>(dic, "skip_count");
            // This column is read with the float type, unlike the integer columns around it.
            fl_set_position_class = DataGetter.GetDictData<float>(dic, "fl_set_position_class");
            max_treasure_drop_count = DataGetter.GetDictData<int>(dic, "max_treasure_drop_count");
            daily_count = DataGetter.GetDictData<int>(dic, "daily_count");
            continue_count = DataGetter.GetDictData<int>(dic, "continue_count");
            // Read as int and widened to the long field. That is the same type as the tutorial
            // rows' fl_tutorial_class, which GetTutorialClassDataList filters on.
            fl_tutorial_class = DataGetter.GetDictData<int>(dic, "fl_tutorial_class");
            return_area_id = DataGetter.GetDictData<int>(dic, "return_area_id");                    
            next_mst_front_line_id = DataGetter.GetDictData<long>(dic, "next_mst_front_line_id");
		}
	}
}
