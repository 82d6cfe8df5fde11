/*
 * Reads one wanted entry from a key/value dictionary into read-only properties, most of them
 * copied directly through DataGetter. Three fields need extra handling: the user's wanted id falls
 * back to 0 when its key is missing, the map ids are split into a string array, and the join state
 * is derived from a flag.
 */
using System.Collections.Generic;

public class WantedListItem
{
    public WantedListItem( Dictionary<string, object> dic )
    {
        m_nWantedId = DataGetter.GetDictDataIntZ(dic, "mst_wanted_id");
        m_nRarity = DataGetter.GetDictDataIntZ(dic, "rarity");
        m_strWantedMessage = DataGetter.GetDictData<string>(dic, "wanted_message");
        m_nTargetEnemyId = DataGetter.GetDictDataIntZ(dic, "target_enemy_id");
        m_strBgIconImg = DataGetter.GetDictData<string>(dic, "background_icon_img");
        m_nAchievementCount = DataGetter.GetDictDataIntZ(dic, "achievement_count");
        m_nClearAchievementCount = DataGetter.GetDictDataIntZ(dic, "clear_achievement_count");
        m_strEndTime = DataGetter.GetDictData<string>(dic, "end_time");
        m_nPresentCd = DataGetter.GetDictDataIntZ(dic, "present_cd");
        m_nPresentId = DataGetter.GetDictDataIntZ(dic, "present_id");
        m_nPresentCount = DataGetter.GetDictDataIntZ(dic, "present_count");
        m_nUserWantedId = dic.ContainsKey("trn_wanted_id") ? DataGetter.GetDictData<ulong>(dic, "trn_wanted_id", true) : 0;
        string appearMapIds = dic.ContainsKey("appear_map_id") ? DataGetter.GetDictData<string>(dic, "appear_map_id") : string.Empty;
        // A missing key or empty string leaves m_aAppearMapIds null rather than an empty array;
        // "3,7" gives ["3", "7"], with the pieces kept as strings.
        if (appearMapIds != string.Empty)
        {
            m_aAppearMapIds = appearMapIds.Split(',');
        }
        // Defaults to false so a missing key means not joined; only a flag of exactly 1 sets true,
        // so 0 or 2 both give false.
        m_isJoin = false;
        if (dic.ContainsKey("challenge_flag"))
        {
            m_isJoin = (DataGetter.GetDictData<int>(dic, "challenge_flag") == 1);
        }
    }
    public int m_nWantedId { get; private set; }
    public int m_nRarity { get; private set; }
    public string m_strWantedMessage { get; private set; }
    public int m_nTargetEnemyId { get; private set; }
    public string m_strBgIconImg { get; private set; }
    public int m_nAchievementCount { get; private set; }
    public int m_nClearAchievementCount { get; private set; }
    public string m_strEndTime { get; private set; }
    public int m_nPresentCd { get; private set; }
    public int m_nPresentId { get; private set; }
    public int m_nPresentCount { get; private set; }
    public ulong m_nUserWantedId { get; private set; }
    public string[] m_aAppearMapIds { get; private set; }
    public bool m_isJoin { get; private set; }
}
