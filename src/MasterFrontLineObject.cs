/*
 * Loads front line object rows from a master JSON array into ObjectData instances stored in the
 * shared m_Dic under mst_fl_object_id as text. Each ObjectData copies one column per property in
 * its constructor. The properties have private setters, so the values stay as read. makeFullPath
 * resolves the file name against the master data path before parsing.
 */
using System.Collections.Generic;
using MiniJSON;
public class MasterFrontLineObject : MasterBase<MasterFrontLineObject, MasterFrontLineObject.ObjectData>
{   
    protected override string makeFullPath(string fileName)
    {
        return OokamiPathMaker.GetMasterDataPath() + fileName;
    }
    /// <summary>
    /// onParse treats the JSON as an array of row objects, builds each one in order and returns
    /// true once all are stored.
    /// </summary>
    protected override bool onParse(string json)
    {
        var list = Json.Deserialize(json) as List<object>;

        for(int i = 0; i < list.Count; ++i)
        {
            var dic = list[i] as Dictionary<string, object>;
            var data = new ObjectData(dic);
            // Keys are the decimal text of the long id, so lookups must pass the id converted the
            // same way.
            m_Dic.Add(data.mst_fl_object_id.ToString(), data);
        }
        return true;
    }

    /// <summary>
    /// One object row. Identifying codes and class references are read as long, while stats and
    /// counters are read as int.
    /// </summary>
    public class ObjectData
    {
        public long mst_fl_object_id { get; private set; }
        public long fl_object_cd { get; private set; }
        public long mst_fl_gimmick_id { get; private set; }
        public long mst_unit_id { get; private set; }
        public string object_name { get; private set; }
        public int unit_shot_type_cd { get; private set; }
        public int move_shot_type_cd { get; private set; }
        /// <summary>
        /// The corps_ properties are read as int from columns of the same names.
        /// </summary>
        public int corps_hp { get; private set; }
        public int corps_atk { get; private set; }
        public int corps_def { get; private set; }
        public int corps_cure { get; private set; }
        public long fl_action_pattern_class { get; private set; }
        public long fl_ability_class { get; private set; }
        public long fl_set_arcana_class { get; private set; }
        public long fl_character_cd { get; private set; }
        /// <summary>
        /// The four gp_ values and the two mana_ values are read as int from columns of the same
        /// names.
        /// </summary>
        public int gp_init { get; private set; }
        public int gp_turn_recovery_start { get; private set; }
        public int gp_turn_recovery_up { get; private set; }
        public int gp_turn_recovery_max { get; private set; }
        public int mana_init { get; private set; }
        public int mana_max { get; private set; }
        public int support_effect { get; private set; }
        /// <summary>
        /// Unlike the other properties, nextObjectId is filled from the next_fl_object_class
        /// column, not from a column named after it.
        /// </summary>
        public long nextObjectId { get; private set; }
        public ObjectData(Dictionary<string, object> dic)
        {
            // Each property is set from the column of the same name, except nextObjectId. The
            // order of assignments does not matter because none of them depends on another.
            mst_fl_object_id = DataGetter.GetDictData<long>(dic, "mst_fl_object_id");
            fl_object_cd = DataGetter.GetDictData<long>(dic, "fl_object_cd");
            mst_fl_gimmick_id = DataGetter.GetDictData<long>(dic, "mst_fl_gimmick_id");
            mst_unit_id = DataGetter.GetDictData<long>(dic, "mst_unit_id");
            object_name = DataGetter.GetDictData<string>(dic, "object_name");
            unit_shot_type_cd = DataGetter.GetDictData<int>(dic, "unit_shot_type_cd");
            move_shot_type_cd = DataGetter.GetDictData<int>(dic, "move_shot_type_cd");
            corps_hp = DataGetter.GetDictData<int>(dic, "corps_hp");
            corps_atk = DataGetter.GetDictData<int>(dic, "corps_atk");
            corps_def = DataGetter.GetDictData<int>(dic, "corps_def");
            corps_cure = DataGetter.GetDictData<int>(dic, "corps_cure");
            fl_action_pattern_class = DataGetter.GetDictData<long>(dic, "fl_action_pattern_class");
            fl_ability_class = DataGetter.GetDictData<long>(dic, "fl_ability_class");
            fl_set_arcana_class = DataGetter.GetDictData<long>(dic, "fl_set_arcana_class");
            fl_character_cd = DataGetter.GetDictData<long>(dic, "fl_character_cd");
            gp_init = DataGetter.GetDictData<int>(dic, "gp_init");
            gp_turn_recovery_start = DataGetter.GetDictData<int>(dic, "gp_turn_recovery_start");
            gp_turn_recovery_up = DataGetter.GetDictData<int>(dic, "gp_turn_recovery_up");
            gp_turn_recovery_max = DataGetter.GetDictData<int>(dic, "gp_turn_recovery_max");
            mana_init = DataGetter.GetDictData<int>(dic, "mana_init");
            mana_max = DataGetter.GetDictData<int>(dic, "mana_max");
            support_effect = DataGetter.GetDictData<int>(dic, "support_effect");
            nextObjectId = DataGetter.GetDictData<long>(dic, "next_fl_object_class");
        }
    }
}
