/*
 * Keeps weekly on/off match settings for match kinds 2 and 3, each parsed from a comma-separated
 * string into per-day ints indexed 0 for Sunday through 6. Each kind is parsed twice, into a
 * current array and a Pre array read from the same key. The toggle methods edit only the current
 * arrays, so IsChangeMatch can report edits by comparing the two. The ReStr methods turn a current
 * array back into a comma-separated string.
 */
using UnityEngine;
using System.Collections.Generic;

// ランク選択設定クラス
public class BattleRateSettingData {
	// 変更前のマッチング設定
	public int[] m_strPreMatchSetting2{
		get;
		private set;
	}

	// 曜日ごとのマッチング設定 日曜始まりの 0-6
	public int[] m_strMatchSetting2{
		get;
		private set;
	}

	// マッチング名
	public string m_strMatchName2{
		get;
		private set;
	}

	// マッチング時間
	public string m_strMatchTime2{
		get;
		private set;
	}

	// 変更前のマッチング設定
	public int[] m_strPreMatchSetting3{
		get;
		private set;
	}

	// 曜日ごとのマッチング設定 日曜始まりの 0-6
	public int[] m_strMatchSetting3{
		get;
		private set;
	}

	// マッチング名
	public string m_strMatchName3{
		get;
		private set;
	}

	// マッチング時間
	public string m_strMatchTime3{
		get;
		private set;
	}

	// 曜日
	public int m_nDayWeek{
		get;
		private set;
	}

	// ランク昇格チャンスがある日の設定
	public int m_nRankUPChancedDayWeek{
		get;
		private set;
	}
	
	// パース
	public void OnParse( Dictionary<string, object> dic ) {
		m_strMatchSetting2	  =Util.SplitToIntArray( ',', DataGetter.GetDictData<string>( dic, "rate_match_setting_2" )  );
		// The Pre array is read from the same key as the current one and serves as the baseline
		// that IsChangeMatch compares against.
		m_strPreMatchSetting2 =Util.SplitToIntArray( ',', DataGetter.GetDictData<string>( dic, "rate_match_setting_2" )  );
		m_strMatchName2 = DataGetter.GetDictData<string>( dic, "match_name_2" );
		m_strMatchTime2 = DataGetter.GetDictData<string>( dic, "match_time_2" );
		m_strMatchSetting3	  =Util.SplitToIntArray( ',', DataGetter.GetDictData<string>( dic, "rate_match_setting_3" )  );
		m_strPreMatchSetting3 =Util.SplitToIntArray( ',', DataGetter.GetDictData<string>( dic, "rate_match_setting_3" )  );
		m_strMatchName3 = DataGetter.GetDictData<string>( dic, "match_name_3" );
		m_strMatchTime3 = DataGetter.GetDictData<string>( dic, "match_time_3" );
		m_nDayWeek = DataGetter.GetDictDataIntZ( dic, "day_week" );
		m_nRankUPChancedDayWeek = DataGetter.GetDictDataIntZ( dic, "rank_up_chance_day_week" );
	}

	// 日でチェック (日からはじまる0)
	public bool IsMatchSetTwo( int dayWeek ) {
		// True only when the day's entry is exactly 1; dayWeek must be a valid index into the
		// array.
		return ( m_strMatchSetting2[dayWeek] == 1 ) ? true : false ;
	}
	
	// 日でチェック (日からはじまる0)
	public bool IsMatchSetThree( int dayWeek ) {
		return ( m_strMatchSetting3[dayWeek] == 1 ) ? true : false ;
	}
	
	// 日でチェック (日からはじまる0)
	// 変わった日
	public bool IsRankUpChance( int dayWeek ) {
		return ( m_nRankUPChancedDayWeek == dayWeek ) ? true : false ;
	}
	
	// 日でチェック (日からはじまる0)
	// 変わった後
	public bool IsMovePosition( int dayWeek ) {
		// True on the chance day and on every later index, e.g. chance day 3 gives true for 3
		// through 6 and false for 0 through 2.
		return ( m_nRankUPChancedDayWeek <= dayWeek ) ? true : false ;
	}
	
	// データチェンジ
	public string ReStrChangeMatchSetting2() {
		string strWeek = string.Empty;
		for( int i =0 ; i< m_strMatchSetting2.Length ; i++ ) {
			strWeek += m_strMatchSetting2[i].ToString() + ",";
		}
		
		// Drops the trailing comma, so {1,0,1} becomes "1,0,1".
		strWeek = strWeek.Remove( strWeek.Length -1 ,1 );
		return strWeek;
	}
	
	// データチェンジ
	public string ReStrChangeMatchSetting3() {
		string strWeek = string.Empty;
		for( int i =0 ; i< m_strMatchSetting3.Length ; i++ ) {
			strWeek += m_strMatchSetting3[i].ToString() + ",";
		}
		
		strWeek = strWeek.Remove( strWeek.Length -1 ,1 );
		return strWeek;
	}
	
	// ONOFFの切り替え
	public bool ChangeMatchSetting2( int dayWeek ) {
		// (v + 1) % 2 turns 0 into 1 and 1 into 0; the method returns true whatever the input.
		m_strMatchSetting2[dayWeek] = ( m_strMatchSetting2[dayWeek] + 1 ) % 2;
		return true;
	}
	
	// ONOFFの切り替え
	public bool ChangeMatchSetting3( int dayWeek ) {
		m_strMatchSetting3[dayWeek] = ( m_strMatchSetting3[dayWeek] + 1 ) % 2;
		return true;
	}

	// 変更箇所があるか
	public bool IsChangeMatch() {
		// Compares a fixed seven indices, so all four arrays need at least seven entries.
		int weekCnt = 7;	// 曜日は7つ
		for( int i=0 ; i < weekCnt ; i++ ) {
			if( m_strMatchSetting2[i] != m_strPreMatchSetting2[i] ||
				m_strMatchSetting3[i] != m_strPreMatchSetting3[i] ){
				return true;
			}
		}
		return false;
	}
}
