using System.Collections.Generic;

/// <summary>
/// The player's bounty entry from the hunt replies: the bounty itself (m_WantedListItem, read from
/// the same dictionary) with the hunt count before this result and the clear flag.
/// </summary>
public class UserWantedData
{
    public UserWantedData( Dictionary<string, object> dic )
    {
        m_WantedListItem = new WantedListItem(dic);
        // Absent before-count means no change to show, so it reads 0 as the popup expects.
        m_nBeforeAchievementCount = dic.ContainsKey("before_achievement_count") ? DataGetter.GetDictDataIntZ(dic, "before_achievement_count") : 0;
        m_nClearFlg = dic.ContainsKey("clear_flag") ? DataGetter.GetDictDataIntZ(dic, "clear_flag") : 0;
    }
    public WantedListItem m_WantedListItem { get; private set; }
    public int m_nBeforeAchievementCount { get; private set; }
    public int m_nClearFlg { get; private set; }		// 1:達成済み

    public int m_nRarity { get { return m_WantedListItem.m_nRarity; } }
    public string m_strWantedMessage { get { return m_WantedListItem.m_strWantedMessage; } }
    public int m_nAchievementCount { get { return m_WantedListItem.m_nAchievementCount; } }
    public int m_nClearAchievementCount { get { return m_WantedListItem.m_nClearAchievementCount; } }
    public string m_strEndTime { get { return m_WantedListItem.m_strEndTime; } }
    public int m_nPresentCd { get { return m_WantedListItem.m_nPresentCd; } }
    public int m_nPresentId { get { return m_WantedListItem.m_nPresentId; } }
    public int m_nPresentCount { get { return m_WantedListItem.m_nPresentCount; } }
    public ulong m_nUserWantedId { get { return m_WantedListItem.m_nUserWantedId; } }
}
