/*
 * Loads the area master table from a JSON array in the master data folder and keys each
 * MasterAreaData by mst_area_id as a string, relying on MasterBase for loading, state and lookups.
 */
using System.Collections.Generic;

public class MasterArea : MasterBase<MasterArea, MasterArea.MasterAreaData>
{
	public MasterArea() {}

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

			MasterAreaData data = new MasterAreaData( dic );

			// A repeated mst_area_id makes Add throw, so MasterBase marks the whole load as
			// invalid data and clears the table.
			m_Dic.Add( data.mst_area_id.ToString(), data );
		}

		return true;
	}

	public class MasterAreaData
	{
		public int mst_area_id;
		public int mst_world_id;
		public int area_sort;
		public int next_area_id;
		public int clear_orb_flag;
		/// <summary>
		/// Filled from the JSON key "week_cds", not "week_cd".
		/// </summary>
		public string week_cd;
		/// <summary>
		/// start_date and end_date keep the raw strings from the file; nothing here parses them
		/// into dates.
		/// </summary>
		public string start_date;
		public string end_date;
		public string area_name;
		public string area_description;

		public MasterAreaData( Dictionary<string, object> dic )
		{
			mst_area_id = DataGetter.GetDictData<int>( dic, "mst_area_id" );
			mst_world_id = DataGetter.GetDictData<int>( dic, "mst_world_id" );
			area_sort = DataGetter.GetDictData<int>( dic, "area_sort" );
			week_cd = DataGetter.GetDictData<string>( dic, "week_cds" );
			start_date = DataGetter.GetDictData<string>( dic, "start_date" );
			end_date = DataGetter.GetDictData<string>( dic, "end_date" );
			clear_orb_flag = DataGetter.GetDictData<int>( dic, "clear_orb_flag" );
			area_name = DataGetter.GetDictData<string>( dic, "area_name" );
			area_description = DataGetter.GetDictData<string>( dic, "area_description" );
			next_area_id = DataGetter.GetDictData<int>( dic, "next_area_id" );
		}
	}
}
