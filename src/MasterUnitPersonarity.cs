/*
 * Loads the unit personality master. onParse reads a JSON array and builds one
 * MasterUnitPersonarityData per element, holding only unit_personarity_cd. Each row is stored
 * under that code as a decimal string, so code 7 is found under "7".
 */
using System.Collections.Generic;

/// <summary>
/// Unit personality master keyed by unit_personarity_cd as a decimal string. MasterLoadManager
/// loads it with the other tables.
/// </summary>
public class MasterUnitPersonarity : MasterBase<MasterUnitPersonarity, MasterUnitPersonarity.MasterUnitPersonarityData>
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

			MasterUnitPersonarityData data = new MasterUnitPersonarityData( dic );

			m_Dic.Add( data.unit_personarity_cd.ToString(), data );
		}

		return true;
	}

	public class MasterUnitPersonarityData
	{
		public int unit_personarity_cd;

		public MasterUnitPersonarityData( Dictionary<string, object> dic )
		{
			unit_personarity_cd = DataGetter.GetDictData<int>( dic, "unit_personarity_cd" );
		}
	}
}
