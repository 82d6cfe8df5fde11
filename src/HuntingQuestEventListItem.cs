/*
 * Builds an event entry from a key/value dictionary, copying end time and banner name only when
 * present and turning the comma-separated map id string into integers.
 */
using System;
using System.Collections.Generic;

public class HuntingQuestEventListItem
{
    public HuntingQuestEventListItem(Dictionary<string, object> dic)
    {
        if (dic.ContainsKey("end_time"))
            this.m_strEndTime = DataGetter.GetDictData<string>(dic, "end_time");

        if (dic.ContainsKey("banner_name"))
            this.m_bannerFileName = DataGetter.GetDictData<string>(dic, "banner_name");

        // Created before the key check, so the list is empty, not null, when no ids exist.
        this.m_mapIdList = new List<int>();

        if (dic.ContainsKey("appear_map_id"))
        {
            string val = DataGetter.GetDictData<string>(dic, "appear_map_id");
            if (!String.IsNullOrEmpty(val))
            {
                // For example "101,102" becomes [101, 102]; every piece must parse as an int.
                string[] stage_ids = val.Split(',');

                for (int i=0; i<stage_ids.Length; i++)
                    this.m_mapIdList.Add(int.Parse(stage_ids[i]));
            }
        }
    }
    public string m_strEndTime { get; private set; }
    public string m_bannerFileName { get; private set; }
    public List<int> m_mapIdList { get; private set; }
}
