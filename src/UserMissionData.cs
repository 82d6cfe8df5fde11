/*
 * Holds one user mission row read from a server dictionary and gives it a display order. Sort
 * ranks missions by status first, then by mission_sort in descending order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserMissionData : Sortable<UserMissionData>
{
  /// <summary>
  /// Stored as a raw int in m_MissionStatus rather than as this enum.
  /// </summary>
  public enum eMissionStatus : int
  {
    NonClear = 0,
    ClearAndNonReceive,
    ClearAndReceive,
  }
  
  public UserMissionData( Dictionary<string,object> data )
  {
    // Each read is guarded by ContainsKey, so an absent key leaves the int at 0 or the string at
    // null.
    if( data.ContainsKey( "usr_user_reg_mission_id" ) ) m_UserMissionId = DataGetter.GetDictDataIntZ( data, "usr_user_reg_mission_id" );
    if( data.ContainsKey( "mission_sort" ) ) m_MissionSort = DataGetter.GetDictDataIntZ( data, "mission_sort" );
    if( data.ContainsKey( "mission_cd" ) ) m_MissionCd = DataGetter.GetDictDataIntZ( data, "mission_cd" );
    if( data.ContainsKey( "mission_desc" ) ) m_MissionDesc = DataGetter.GetDictData<string>( data, "mission_desc" );
    if( data.ContainsKey( "condition_count" ) ) m_ConditionCount = DataGetter.GetDictDataIntZ( data, "condition_count" );
    if( data.ContainsKey( "progress_count" ) ) m_ProgressCount = DataGetter.GetDictDataIntZ( data, "progress_count" );
    if( data.ContainsKey( "end_date" ) ) m_EndDate = DataGetter.GetDictData<string>( data, "end_date" );
    if( data.ContainsKey( "present_cd" ) ) m_PresentCd = DataGetter.GetDictDataIntZ( data, "present_cd" );
    if( data.ContainsKey( "present_id" ) ) m_PresentId = DataGetter.GetDictDataIntZ( data, "present_id" );
    if( data.ContainsKey( "present_count" ) ) m_PresentCount = DataGetter.GetDictDataIntZ( data, "present_count" );
    if( data.ContainsKey( "mission_status" ) ) m_MissionStatus = DataGetter.GetDictDataIntZ( data, "mission_status" );
  }

  public int m_UserMissionId { get; private set; }

  public int m_MissionSort { get; private set; }

  public int m_MissionCd { get; private set; }

  public string m_MissionDesc { get; private set; }

  public int m_ConditionCount { get; private set; }

  public int m_ProgressCount { get; private set; }

  public string m_EndDate { get; private set; }

  public int m_PresentCd { get; private set; }

  public int m_PresentId { get; private set; }

  public int m_PresentCount { get; private set; }

  public int m_MissionStatus { get; private set; }

  /// <summary>
  /// Each status maps to a rank: ClearAndNonReceive is 1, NonClear is 2 and ClearAndReceive is 3.
  /// The difference of ranks is returned when nonzero. For example, this ClearAndNonReceive against
  /// bData NonClear gives 1 - 2 = -1. A status outside the enum keeps rank 0, below all three.
  /// </summary>
  public override int Sort( int result, UserMissionData bData )
  {
    int aValue = 0;
    int bValue = 0;
    
    // 未クリア > クリアしている かつ 未受領 > 受領
    if( m_MissionStatus == (int)UserMissionData.eMissionStatus.NonClear ) aValue = 2;
    if( m_MissionStatus == (int)UserMissionData.eMissionStatus.ClearAndNonReceive ) aValue = 1;
    if( m_MissionStatus == (int)UserMissionData.eMissionStatus.ClearAndReceive ) aValue = 3;
    
    if( bData.m_MissionStatus == (int)UserMissionData.eMissionStatus.NonClear ) bValue = 2;
    if( bData.m_MissionStatus == (int)UserMissionData.eMissionStatus.ClearAndNonReceive ) bValue = 1;
    if( bData.m_MissionStatus == (int)UserMissionData.eMissionStatus.ClearAndReceive ) bValue = 3;
    
    result = aValue - bValue;
    if( result != 0 ) return result;
    
    // 表示順序 ( 降順 )
    result = m_MissionSort - bData.m_MissionSort;
    if( result != 0 ) return -result;

    // Missions with equal status rank and equal mission_sort compare as 0.
    return 0;
  }
}
