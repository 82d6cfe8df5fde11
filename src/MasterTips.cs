/*
 * Loads tips from a JSON array into the inherited m_Dic, keyed by mst_tips_id as a string.
 * SelectTipsList returns the tips that share one mst_tips_cd. Before reading the loaded entries,
 * it calls MasterTips.Create with the name "tips".
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;
//==========================================================================
// Tipsマスタ
//==========================================================================
public class MasterTips : MasterBase<MasterTips, MasterTips.MasterTipsData>
{
	public class MasterTipsData
	{
		public MasterTipsData(Dictionary<string, object> dic)
		{
			mst_tips_id = DataGetter.GetDictData<int>(dic, "mst_tips_id"); // TipsのマスターのIDです。
			// The property is mst_tips_cd, but the JSON key read is tips_cd.
			mst_tips_cd = DataGetter.GetDictData<int>(dic, "tips_cd");		// Tipsマスターの番号です。エンドゲーム６種を選別するのに利用してください
			mst_unit_id = DataGetter.GetDictData<int>(dic, "mst_unit_id");		// 主役キャラクターのマスターのIDです。
			tips_title = DataGetter.GetDictData<string>(dic, "tips_title");  // タイトルです。
			tips_message = DataGetter.GetDictData<string>(dic, "tips_message"); 	  // メッセージです。
		}

		// プロパティ
		public int mst_tips_id {get;private set;}
		public int mst_tips_cd {get;private set;}
		public int mst_unit_id {get;private set;}
		public string tips_title {get;private set;}
		public string tips_message {get;private set;}
	}

	public MasterTips() {}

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
			MasterTipsData tips = new MasterTipsData(data);
			m_Dic.Add(tips.mst_tips_id.ToString(), tips);
		}
		
		return true;
	}
	
	/// <summary>
	/// Scans ToArray linearly and copies out every tip whose mst_tips_cd equals tipsCd, keeping
	/// ToArray order. Returns an empty array, not null, when none match.
	/// </summary>
	public static MasterTips.MasterTipsData[] SelectTipsList(int tipsCd)
	{
		MasterTips.Create("tips", false);

		MasterTipsData[] tipsDataList = MasterTips.ToArray();
		List<MasterTips.MasterTipsData> tipsDataSelect = new List<MasterTips.MasterTipsData>();
		
		for (int ii = 0; ii < tipsDataList.Length; ++ii) 
		{
			if (tipsDataList [ii].mst_tips_cd == tipsCd) 
			{
				tipsDataSelect.Add(tipsDataList [ii]);
			}
		}

		return tipsDataSelect.ToArray();
	}
	
}
