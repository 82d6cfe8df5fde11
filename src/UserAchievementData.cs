/*
 * Achievement record built from a keyed dictionary. The constructor reads the id, the release
 * flags and the sort order, then looks up the master entry by id and copies its name and
 * description. The parameterless constructor leaves every value at 0 or null.
 */
using System.Collections.Generic;

/// <summary>
/// 実績
/// </summary>
public class UserAchievementData : Sortable<UserAchievementData>
{
	public UserAchievementData() { }
	public UserAchievementData( Dictionary<string, object> data )
	{
		SetAchievementData( data );
	}

	// 実績ID
	public int m_AchievementId { get; private set; }
	// 達成時の達成状況(0:未達成 1:達成)
	public int m_isReleased { get; private set; }
	// 新規かどうか(0:既読 1:新規)
	public int m_isNewReleased { get; private set; }
	// 表示順
	public int m_sortNum { get; private set; }
	// 実績マスター
	public MasterAchievement.AchievementData m_Mastar { get; private set; }
	// 実績名称
	public string m_AchievementTitle { get; private set; }
	// 実績詳細
	public string m_AchievementDetail { get; private set; }

	private void SetAchievementData( Dictionary<string, object> data )
	{
		// The dictionary values are read as long and narrowed to int.
		m_AchievementId = (int)DataGetter.GetDictData<long>(data, "mst_achievement_id");
		m_isReleased = (int)DataGetter.GetDictData<long>(data, "is_released");
		m_isNewReleased = (int)DataGetter.GetDictData<long>(data, "is_new_released");
		m_sortNum = (int)DataGetter.GetDictData<long>(data, "sort_no");
		// The master table is keyed by the id as a string, so id 105 looks up "105"; if Get
		// returns null, the next line throws NullReferenceException.
		m_Mastar = MasterAchievement.Get( m_AchievementId.ToString() );
		m_AchievementTitle = m_Mastar.name;
		m_AchievementDetail = m_Mastar.description;
	}

	public override int Sort( int result, UserAchievementData data )
	{
		return 0;
	}
}
