/*
 * Parses the crafting plan table from a JSON array into records keyed by mst_id as a string. Each
 * record resolves what it produces from present_cd and present_id. It also collects up to five
 * needed materials from MasterMaterial into parallel count and material lists, so those tables are
 * read while this one is parsed.
 */
using System.Collections.Generic;
using MiniJSON;

public class MasterCreatePlan : MasterBase<MasterCreatePlan, MasterCreatePlan.MasterCreatePlanData>
{
	/// <summary>
	/// One plan row; the inherited mst_id, name, description, sort_no and rarity come from the
	/// build_map keys and from rarerity.
	/// </summary>
	public class MasterCreatePlanData : BaseItem
	{
		public bool delete_flg;

		public int book_no;

		public int create_type;

		public int create_id;

		public int need_coin;

		public int need_material_id1;

		public int need_material_count1;

		public int need_material_id2;

		public int need_material_count2;

		public int need_material_id3;

		public int need_material_count3;

		public int need_material_id4;

		public int need_material_count4;

		public int need_material_id5;

		public int need_material_count5;

		public MasterAccessory.MasterAccessoryData mst_accessory_data;

		public MasterItem.MasterItemData mst_item_data;

		public MasterMaterial.MasterMaterialData mst_material_data;

		public List<int> needMaterialCount;

		public List<MasterMaterial.MasterMaterialData> needMaterial;

		public MasterCreatePlanData(Dictionary<string, object> dic)
		{
			needMaterialCount = new List<int>();
			needMaterial = new List<MasterMaterial.MasterMaterialData>();
			// MiniJSON returns whole numbers as long, so numeric fields are read as long and
			// narrowed to int.
			mst_id = (int)DataGetter.GetDictData<long>(dic, "mst_build_map_id");
			name = DataGetter.GetDictData<string>(dic, "build_map_name");
			description = DataGetter.GetDictData<string>(dic, "build_map_desc");
			sort_no = (int)DataGetter.GetDictData<long>(dic, "build_map_sort");
			book_no = (int)DataGetter.GetDictData<long>(dic, "book_no");
			rarity = (int)DataGetter.GetDictData<long>(dic, "rarerity");
			create_type = (int)DataGetter.GetDictData<long>(dic, "present_cd");
			create_id = (int)DataGetter.GetDictData<long>(dic, "present_id");
			// Only the field matching the code is set: 12 fills mst_accessory_data, 4 fills
			// mst_item_data and 3 fills mst_material_data. Any other code leaves all three null.
			switch (create_type)
			{
			case 12:
				mst_accessory_data = MasterAccessory.Get(create_id.ToString());
				break;
			case 4:
				mst_item_data = MasterItem.Get(create_id.ToString());
				break;
			case 3:
				mst_material_data = MasterMaterial.Get(create_id.ToString());
				break;
			}
			need_coin = (int)DataGetter.GetDictData<long>(dic, "need_coin");
			// Material ids are read with GetDictDataIntZ, and the matching count is read only when
			// the id is positive, so an empty slot adds nothing. Ids 10, 0, 12, 0, 0 give two list
			// entries, and the second comes from slot 3.
			need_material_id1 = DataGetter.GetDictDataIntZ(dic, "need_material_id1");
			if (need_material_id1 > 0)
			{
				needMaterialCount.Add((int)DataGetter.GetDictData<long>(dic, "need_material_count1"));
				needMaterial.Add(MasterMaterial.Get(need_material_id1.ToString()));
			}
			need_material_id2 = DataGetter.GetDictDataIntZ(dic, "need_material_id2");
			if (need_material_id2 > 0)
			{
				needMaterialCount.Add((int)DataGetter.GetDictData<long>(dic, "need_material_count2"));
				needMaterial.Add(MasterMaterial.Get(need_material_id2.ToString()));
			}
			need_material_id3 = DataGetter.GetDictDataIntZ(dic, "need_material_id3");
			if (need_material_id3 > 0)
			{
				needMaterialCount.Add((int)DataGetter.GetDictData<long>(dic, "need_material_count3"));
				needMaterial.Add(MasterMaterial.Get(need_material_id3.ToString()));
			}
			need_material_id4 = DataGetter.GetDictDataIntZ(dic, "need_material_id4");
			if (need_material_id4 > 0)
			{
				needMaterialCount.Add((int)DataGetter.GetDictData<long>(dic, "need_material_count4"));
				needMaterial.Add(MasterMaterial.Get(need_material_id4.ToString()));
			}
			need_material_id5 = DataGetter.GetDictDataIntZ(dic, "need_material_id5");
			if (need_material_id5 > 0)
			{
				needMaterialCount.Add((int)DataGetter.GetDictData<long>(dic, "need_material_count5"));
				needMaterial.Add(MasterMaterial.Get(need_material_id5.ToString()));
			}
		}
	}

	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	/// <summary>
	/// Parses like the other master tables here: a top-level array is required, and a repeated
	/// mst_id makes Dictionary.Add throw.
	/// </summary>
	protected override bool onParse(string json)
	{
		List<object> list = Json.Deserialize(json) as List<object>;
		for (int i = 0; i < list.Count; i++)
		{
			Dictionary<string, object> dic = list[i] as Dictionary<string, object>;
			MasterCreatePlanData masterCreatePlanData = new MasterCreatePlanData(dic);
			m_Dic.Add(masterCreatePlanData.mst_id.ToString(), masterCreatePlanData);
		}
		return true;
	}
}
