/*
 * Loads star records from a JSON array into the inherited m_Dic, keyed by mst_star_id as a string.
 * Each record copies ids and strings from their JSON keys, with makeFullPath pointing at the
 * master data directory.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class MasterStar : MasterBase<MasterStar, MasterStar.MasterStarData>
{
	public class MasterStarData
	{
		public MasterStarData(Dictionary<string, object> dic)
		{
			mst_star_id		= DataGetter.GetDictData<int>(dic, "mst_star_id"); // スターマスターのIDです
			star_cd			= DataGetter.GetDictData<int>(dic, "star_cd");
			star_id			= DataGetter.GetDictData<int>(dic, "star_id");
			star_image		= DataGetter.GetDictData<string>(dic, "star_image");
			star_desc		= DataGetter.GetDictData<string>(dic, "star_desc");
			// Kept as the raw string from the data; no splitting into individual codes happens
			// here.
			target_difficulty_cds = DataGetter.GetDictData<string>(dic, "target_difficulty_cds");
		}

		// プロパティ
		public int mst_star_id {get;private set;}
		public int star_cd {get;private set;}
		public int star_id {get;private set;}
		public string star_image {get;private set;}
		public string star_desc {get;private set;}
		public string target_difficulty_cds {get;private set;}
	}

	public MasterStar() {}

	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse(string json)
	{
		List<object> jlist = Json.Deserialize(json) as List<object>;

		for(int ii = 0; ii < jlist.Count; ++ii)
		{			
			Dictionary<string, object> data = jlist[ii] as Dictionary<string, object>;
			MasterStarData star = new MasterStarData(data);
			// Key is mst_star_id in string form, e.g. 5 becomes "5".
			m_Dic.Add(star.mst_star_id.ToString(), star);
		}
		
		return true;
	}
}
