/*
 * Turns the food master JSON array into MasterFoodData items stored in m_Dic under mst_id as text.
 * Each item fills its inherited BaseItem fields from columns whose names differ from the fields.
 * It then derives a resource id and two sprite names from values it has just read.
 */
using System.Collections.Generic;
using MiniJSON;
public class MasterFood : MasterBase<MasterFood, MasterFood.MasterFoodData>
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
            var data = new MasterFoodData(dic);
            m_Dic.Add(data.mst_id.ToString(), data);
        }
        return true;
    }

    public class MasterFoodData : BaseItem
    {
        public int book_no;
        public int enhancement_cd;
        public int shot_type_cd;
        public int enhancement_exp;

        public MasterFoodData(Dictionary<string, object> dic)
        {
            // Column names differ from field names here: mst_id comes from mst_enhancement_id,
            // name from enhancement_name, rarity from rarerity and description from
            // enhancement_desc.
            mst_id = DataGetter.GetDictData<int>(dic, "mst_enhancement_id");
            name = DataGetter.GetDictData<string>(dic, "enhancement_name");
            rarity = DataGetter.GetDictData<int>(dic, "rarerity");
            sort_no = DataGetter.GetDictData<int>(dic, "sort_no");
            book_no = DataGetter.GetDictData<int>(dic, "book_no");
            enhancement_cd = DataGetter.GetDictData<int>(dic, "enhancement_cd");
            shot_type_cd = DataGetter.GetDictData<int>(dic, "shot_type_cd");
            enhancement_exp = DataGetter.GetDictData<int>(dic, "enhancement_exp");
            sell_coin = DataGetter.GetDictData<int>(dic, "sell_coin");
            sell_princess_coin = DataGetter.GetDictData<int>(dic, "sell_princess_coin");
            atlas_name = DataGetter.GetDictData<string>(dic, "atlas_name");
            description = DataGetter.GetDictData<string>(dic, "enhancement_desc");

            // Any nonzero show_flag, such as 2, becomes true, and only 0 gives false.
            show_flag = DataGetter.GetDictData<int>(dic, "show_flag") == 0? false : true;

            // These derived values depend on atlas_name and mst_id, so they must stay after those
            // assignments. The two sprite names put mst_id into format strings fetched from
            // TextGetter.
            resource_id = OokamiUtil.GetResourceIDFormAtlasName(atlas_name);
            sprite_name = string.Format(TextGetter.Get("Format_FoodIconSpriteName"), mst_id);
            detail_sprite_name = string.Format(TextGetter.Get("Format_FoodDetailTextureName"), mst_id);
        }
    }
}
