/*
 * Parses a JSON array of enemy ability rows into MasterEnemyAbilityData objects and stores each
 * one in the shared m_Dic under its mst_enemy_ability_id as text. makeFullPath puts the master
 * data path in front of the file name. The numeric columns are read as strings and converted with
 * int.Parse.
 */
using System.Collections.Generic;
using MiniJSON;
public class MasterEnemyAbility : MasterBase<MasterEnemyAbility, MasterEnemyAbility.MasterEnemyAbilityData>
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
            var data = new MasterEnemyAbilityData(dic);
            m_Dic.Add(data.mst_enemy_ability_id.ToString(), data);
        }
        return true;
    }
	
	public class MasterEnemyAbilityData
	{
        public int mst_enemy_ability_id;
        public int sort_no;
        public int enemy_ability_cd;
        public float ability_base_time;
        public int effect;
        public string unit_shot_cds;
        public string unit_shot_fire_cds;
		public MasterEnemyAbilityData(Dictionary<string, object> dic)
		{
            mst_enemy_ability_id = int.Parse(DataGetter.GetDictData<string>(dic, "mst_enemy_ability_id"));
            sort_no = int.Parse(DataGetter.GetDictData<string>(dic, "sort_no"));
            enemy_ability_cd = int.Parse(DataGetter.GetDictData<string>(dic, "enemy_ability_cd"));
            // The column is read as an integer and divided by 1000, so "1500" becomes 1.5f.
            ability_base_time = int.Parse(DataGetter.GetDictData<string>(dic, "ability_base_time"))/1000f;
            effect = int.Parse(DataGetter.GetDictData<string>(dic, "effect"));
            unit_shot_cds = DataGetter.GetDictData<string>(dic, "unit_shot_cds");
            // This column is optional. When it is absent or empty the field falls back to "0", so
            // it is never null or empty after construction.
            if(dic.ContainsKey("unit_shot_fire_cds")){
                unit_shot_fire_cds = DataGetter.GetDictData<string>(dic, "unit_shot_fire_cds");
            }
            if(string.IsNullOrEmpty(unit_shot_fire_cds)){
                unit_shot_fire_cds= "0";  
            }
		}
	}
}
