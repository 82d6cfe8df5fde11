/*
 * Loads quest class records from a JSON array into the inherited m_Dic, keyed by
 * mst_quest_class_id as a string. makeFullPath points at the master data directory, and onParse
 * builds one MasterQuestClassData per array element. Each record mixes integer ids with asset and
 * name strings, and next_mst_quest_class_id lets one class refer onward to another.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class MasterQuestClass : MasterBase<MasterQuestClass, MasterQuestClass.MasterQuestClassData>
{
	public class MasterQuestClassData
	{
		public int mst_quest_class_id;	//インターバルクエストクラスマスタID
			public int mst_area_id;			//エリアマスタID
			public string quest_name;		//クエスト名称
			public string stage_asset;		//ステージアセット名
			public string object_asset;		//トラップオブジェクトアセット名
			public string background_asset;	//背景アセット名
			public int quest_sort_no;		//クエストのソート番号
			public int mst_star_id1;		//お題マスタ1(開始時お題)
			public int mst_star_id2;		//お題マスタ2(途中お題(表示フラグ参照))
			public int mst_star_id3;		//お題マスタ3(途中お題(表示フラグ参照))
			public int next_mst_quest_class_id;//次インターバルクエストクラスマスタID(0の場合は次なし)

		/// <summary>
		/// Reads ints and strings by key with no validation, so a next_mst_quest_class_id that
		/// names no loaded class is stored as is.
		/// </summary>
		public MasterQuestClassData(Dictionary<string, object> dic)
		{
			mst_quest_class_id = DataGetter.GetDictData<int>(dic, "mst_quest_class_id");
			mst_area_id = DataGetter.GetDictData<int>(dic, "mst_area_id");
			quest_name = DataGetter.GetDictData<string>(dic, "quest_name");
			stage_asset = DataGetter.GetDictData<string>(dic, "stage_asset");
			object_asset = DataGetter.GetDictData<string>(dic, "object_asset");
			background_asset = DataGetter.GetDictData<string>(dic, "background_asset");
			quest_sort_no = DataGetter.GetDictData<int>(dic, "quest_sort_no");
			mst_star_id1 = DataGetter.GetDictData<int>(dic, "mst_star_id1");
			mst_star_id2 = DataGetter.GetDictData<int>(dic, "mst_star_id2");
			mst_star_id3 = DataGetter.GetDictData<int>(dic, "mst_star_id3");
			next_mst_quest_class_id = DataGetter.GetDictData<int>(dic, "next_mst_quest_class_id");
		}
	}

	public MasterQuestClass() {}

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
			MasterQuestClassData mqd = new MasterQuestClassData(data);

			// Stored under mst_quest_class_id as a string, e.g. 40 becomes "40".
			m_Dic.Add(mqd.mst_quest_class_id.ToString(), mqd);
		}
		
		return true;
	}

}
