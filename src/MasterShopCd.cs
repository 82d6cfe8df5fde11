/*
 * Loads shop entries from a JSON array and stores them by shop_cd as a string. The start and end
 * dates are kept as raw strings and are never parsed here.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class MasterShopCd : MasterBase<MasterShopCd, MasterShopCd.MasterShopCdData>
{
	public class MasterShopCdData
	{
		public MasterShopCdData(Dictionary<string, object> dic)
		{
			// shop_cd arrives as a JSON string and is converted with int.Parse, which throws if
			// the value is null or not a whole number.
			shop_cd = int.Parse(DataGetter.GetDictData<string>(dic, "shop_cd"));
			shop_name = DataGetter.GetDictData<string>(dic, "shop_name");
			start_date = DataGetter.GetDictData<string>(dic, "start_date");
			end_date = DataGetter.GetDictData<string>(dic, "end_date");
		}

		public int shop_cd { get; private set; }			//ショップコード
		public string shop_name { get; private set; }		//ショップ名
		public string start_date { get; private set; }			//ショップスタート日
		public string end_date { get; private set; }			//ショップ終了日
	}

	public MasterShopCd() {}

	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}
	
	protected override bool onParse(string json)
	{
		List<object> jlist = Json.Deserialize(json) as List<object>;

		for(int i = 0; i < jlist.Count; ++i)
		{			
			Dictionary<string, object> data = jlist[i] as Dictionary<string, object>;
			MasterShopCdData mscd = new MasterShopCdData(data);
			m_Dic.Add(mscd.shop_cd.ToString(), mscd);
		}
		
		return true;
	}
}
