/*
 * Loads enhancement cost rows from a master JSON array and stores each in m_Dic under its rarity
 * as text, so lookups go by rarity rather than by an id.
 */
using System.Collections.Generic;
using MiniJSON;
public class MasterEnhancementCost : MasterBase<MasterEnhancementCost, MasterEnhancementCost.MasterEnhancementCostData>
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
            var data = new MasterEnhancementCostData(dic);
            m_Dic.Add(data.rarity.ToString(), data);
        }
        return true;
    }

    public class MasterEnhancementCostData : BaseItem
    {
        /// <summary>
        /// Only this class can set it, so callers cannot change the value the constructor read from
        /// JSON.
        /// </summary>
        public int base_rate { get; private set; }
        
        public MasterEnhancementCostData(Dictionary<string, object> dic)
        {
            rarity = DataGetter.GetDictData<int>(dic, "rarity");
            base_rate = DataGetter.GetDictData<int>(dic, "base_rate");
        }
    }
}
