/*
 * Loads the world master. onParse builds a MasterWorldData from each JSON row, holding id,
 * world_cd, name and sort_no, and stores it under mst_world_id as a decimal string, so world 3 is
 * found under "3".
 */
using System.Collections.Generic;

/// <summary>
/// World master keyed by mst_world_id as a decimal string.
/// </summary>
public class MasterWorld : MasterBase<MasterWorld, MasterWorld.MasterWorldData>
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

			MasterWorldData data = new MasterWorldData( dic );

			// Only mst_world_id forms the key; sort_no is stored for callers and does not order
			// anything here.
			m_Dic.Add( data.mst_world_id.ToString(), data );
		}

		return true;
	}

	public class MasterWorldData
	{
		public int mst_world_id;
		// 1がメインワールド、それ以外はイベント
		public int world_cd;
		public string world_name;
		// 表示順
		public int sort_no;

		public MasterWorldData( Dictionary<string, object> dic )
		{
			mst_world_id = DataGetter.GetDictData<int>( dic, "mst_world_id" );
			world_cd = DataGetter.GetDictData<int>( dic, "world_cd" );
			world_name = DataGetter.GetDictData<string>( dic, "world_name" );
			sort_no = DataGetter.GetDictData<int>( dic, "sort_no" );
		}
	}
}
