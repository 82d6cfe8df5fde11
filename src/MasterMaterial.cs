/*
 * Loads material master rows from a JSON array into m_Dic, in the same way MasterLeaderSkill does.
 * onParse builds one MasterMaterialData per element and stores it under its mst_id as a string.
 * Each row fills the fields it inherits from BaseItem plus its own extra fields. It then derives
 * its resource id and its sprite names from the values it has just loaded.
 */
using System.Collections.Generic;

public class MasterMaterial : MasterBase<MasterMaterial, MasterMaterial.MasterMaterialData>
{
	/// <summary>
	/// Maps material-specific keys such as mst_material_id, material_name and rarerity onto the
	/// shared BaseItem fields mst_id, name and rarity.
	/// </summary>
	public class MasterMaterialData : BaseItem
	{
		public int book_no;
		public int material_cd;
		public int backup_build;
		public int backup_princess_coin;
		public string drop_area_ids;

		public MasterMaterialData(Dictionary<string, object> dic)
		{
			this.mst_id = DataGetter.GetDictData<int>(dic, "mst_material_id", false);
			this.name = DataGetter.GetDictData<string>(dic, "material_name", false);
			this.description = DataGetter.GetDictData<string>(dic, "material_desc", false);
			this.rarity = DataGetter.GetDictData<int>(dic, "rarerity", false);
			this.sort_no = DataGetter.GetDictData<int>(dic, "sort_no", false);
			this.book_no = DataGetter.GetDictData<int>(dic, "book_no", false);
			this.drop_area_ids = DataGetter.GetDictData<string>(dic, "drop_area_ids", false);
			this.sell_coin = DataGetter.GetDictData<int>(dic, "sell_coin", false);
			this.sell_princess_coin = DataGetter.GetDictData<int>(dic, "sell_princess_coin", false);
			this.atlas_name = DataGetter.GetDictData<string>(dic, "atlas_name", false);
			// show_flag is read as a long and narrowed to int, and any nonzero result becomes
			// true.
			this.show_flag = ((int)DataGetter.GetDictData<long>(dic, "show_flag", false) != 0);
			// Must come after the atlas_name assignment, because the resource id is computed from
			// it.
			this.resource_id = OokamiUtil.GetResourceIDFormAtlasName(this.atlas_name);
			// Rows lacking backup_build or backup_princess_coin keep the field default of 0.
			if (dic.ContainsKey("backup_build"))
			{
				this.backup_build = DataGetter.GetDictData<int>(dic, "backup_build", false);
			}
			if (dic.ContainsKey("backup_princess_coin"))
			{
				this.backup_princess_coin = DataGetter.GetDictData<int>(dic, "backup_princess_coin", false);
			}
			// Both names come from format strings looked up through TextGetter and filled with
			// mst_id, so mst_id must already be set here.
			this.sprite_name = string.Format(TextGetter.Get("Format_MaterialIconSpriteName"), this.mst_id);
			this.detail_sprite_name = string.Format(TextGetter.Get("Format_MaterialDetailTextureName"), this.mst_id);
		}
	}

	protected override string makeFullPath(string fileName)
	{
		string masterDataPath = OokamiPathMaker.GetMasterDataPath();
		return masterDataPath + fileName;
	}

	protected override bool onParse(string json)
	{
		List<object> list = MiniJSON.Json.Deserialize(json) as List<object>;
		for (int i = 0; i < list.Count; i++)
		{
			Dictionary<string, object> dic = list[i] as Dictionary<string, object>;
			MasterMaterial.MasterMaterialData masterMaterialData = new MasterMaterial.MasterMaterialData(dic);
			// The key is the string form of mst_id, which holds the value read from
			// mst_material_id.
			this.m_Dic.Add(masterMaterialData.mst_id.ToString(), masterMaterialData);
		}
		return true;
	}
}
