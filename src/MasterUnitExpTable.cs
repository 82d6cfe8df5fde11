/*
 * Loads the unit experience table from master JSON and answers level lookups. onParse turns each
 * JSON row into a MasterUnitExpTableData and stores it under the composite key from MakeKey, which
 * GetData rebuilds to find one row. GetLevel instead scans the array returned by ToArray, keeping
 * only the rows of one table.
 */
using System.Collections.Generic;

/// <summary>
/// Unit level table master. Each row is one level of one exp table, keyed by
/// "unit_exp_table_cd_unit_lv", e.g. "2_15".
/// </summary>
public class MasterUnitExpTable : MasterBase<MasterUnitExpTable, MasterUnitExpTable.MasterUnitExpTableData>
{
	protected override string makeFullPath( string fileName )
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		List<object> dicList = MiniJSON.Json.Deserialize( json ) as List<object>;

		for( int i = 0; i < dicList.Count; ++i )
		{
			Dictionary<string, object> dic = dicList[i] as Dictionary<string, object>;

			MasterUnitExpTableData data = new MasterUnitExpTableData( dic );

			// The key joins table code and level with an underscore. Table 1 level 12 gives "1_12"
			// and table 11 level 2 gives "11_2", so the two stay distinct.
			m_Dic.Add( MakeKey( data.unit_exp_table_cd, data.unit_lv ), data );
		}

		return true;
	}

	private static string MakeKey( int tableCd, int level )
	{
		return tableCd + "_" + level;
	}

	/// <summary>
	/// テーブルとレベルから行を取得（無ければnull）
	/// </summary>
	public static MasterUnitExpTableData GetData( int tableCd, int level )
	{
		return Get( MakeKey( tableCd, level ) );
	}

	/// <summary>
	/// 累計経験値からレベルを取得（unit_level_expがexp以下の一番大きいレベル）
	/// </summary>
	public static int GetLevel( int tableCd, int exp )
	{
		int level = 0;
		MasterUnitExpTableData[] list = ToArray();
		for( int i = 0; list != null && i < list.Length; ++i )
		{
			// Keeps the highest level whose cumulative exp is at or below exp, so row order does
			// not matter. If table 2 has levels 1, 2 and 3 needing 0, 100 and 250, exp 180 gives 2
			// and exp 250 gives 3. When no row of the table qualifies, the result stays 0.
			if( list[i].unit_exp_table_cd == tableCd && list[i].unit_level_exp <= exp && level < list[i].unit_lv )
			{
				level = list[i].unit_lv;
			}
		}
		return level;
	}

	public class MasterUnitExpTableData
	{
		public int unit_exp_table_cd;
		public int unit_lv;
		// このレベルになるまでの累計経験値
		public int unit_level_exp;
		// 次のレベルまでに必要な経験値
		public int unit_level_next_exp;

		public MasterUnitExpTableData( Dictionary<string, object> dic )
		{
			unit_exp_table_cd = DataGetter.GetDictData<int>( dic, "unit_exp_table_cd" );
			unit_lv = DataGetter.GetDictData<int>( dic, "unit_lv" );
			unit_level_exp = DataGetter.GetDictData<int>( dic, "unit_level_exp" );
			unit_level_next_exp = DataGetter.GetDictData<int>( dic, "unit_level_next_exp" );
		}
	}
}
