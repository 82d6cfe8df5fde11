/*
 * Loads the accessory master table. MasterBase reads a JSON file from the master data folder, and
 * onParse turns each array element into a MasterAccessoryData. Each entry is stored under its id
 * as a string, so id 12 is looked up with the static Get("12"). Reads go through the static
 * members inherited from MasterBase once Create has finished.
 */
using System.Collections.Generic;

public class MasterAccessory : MasterBase<MasterAccessory, MasterAccessory.MasterAccessoryData>
{
	public MasterAccessory() {}

	protected override string makeFullPath( string fileName )
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		// MiniJSON returns a List<object> only for a top-level JSON array; any other input gives
		// null here, the Count access throws, and onRead in MasterBase records that as
		// ERROR_INVALID_DATA.
		List<object> dicList = MiniJSON.Json.Deserialize( json ) as List<object>;

		for( int i = 0; i < dicList.Count; ++i )
		{
			Dictionary<string, object> dic = dicList[i] as Dictionary<string, object>;

			MasterAccessoryData data = new MasterAccessoryData( dic );

			// Ids must be unique: a repeated id makes Add throw, and the whole load is then
			// flagged invalid and the table cleared.
			m_Dic.Add( data.mst_id.ToString(), data );
		}

		return true;
	}

	/// <summary>
	/// mst_id, name, description, sort_no, the sell prices, atlas_name, show_flag, resource_id and
	/// the sprite names are assigned here but declared in BaseItem.
	/// </summary>
	public class MasterAccessoryData : BaseItem
	{
		public MasterAccessoryData( Dictionary<string, object> dic )
		{
			mst_id = DataGetter.GetDictData<int>( dic, "mst_accessory_id" );
			name = DataGetter.GetDictData<string>( dic, "accessory_name" );
			description = DataGetter.GetDictData<string>( dic, "accessory_description" );
			sort_no = DataGetter.GetDictData<int>( dic, "sort_no" );
			book_no = DataGetter.GetDictData<int>( dic, "book_no" );
			accessory_cd = DataGetter.GetDictData<int>( dic, "accessory_cd" );
			rarity = DataGetter.GetDictData<int>( dic, "rarity" );
			equip_possible_lv = DataGetter.GetDictData<int>( dic, "equip_possible_lv" );
			mst_princess_skill_id = DataGetter.GetDictData<int>( dic, "mst_princess_skill_id" );
			accessory_hp = DataGetter.GetDictData<int>( dic, "accessory_hp" );
			accessory_atk = DataGetter.GetDictData<int>( dic, "accessory_atk" );
			accessory_def = DataGetter.GetDictData<int>( dic, "accessory_def" );
			accessory_cure = DataGetter.GetDictData<int>( dic, "accessory_cure" );
			accessory_model_id = DataGetter.GetDictData<int>( dic, "accessory_model_id" );
			
			sell_coin = DataGetter.GetDictData<int>( dic, "sell_coin" );
			sell_princess_coin = DataGetter.GetDictData<int>( dic, "sell_princess_coin" );

			atlas_name = DataGetter.GetDictData<string>( dic, "atlas_name" );
			// Any non-zero value counts as shown; only 0 gives false.
			show_flag = DataGetter.GetDictData<int>( dic, "show_flag" ) == 0 ? false : true;

			// These derived values come last because they read atlas_name and mst_id, which must
			// already be assigned above.
			resource_id = OokamiUtil.GetResourceIDFormAtlasName( atlas_name );
			sprite_name = string.Format( TextGetter.Get( "Format_AccessoryIconSpriteName" ), mst_id );
			detail_sprite_name = string.Format( TextGetter.Get( "Format_AccessoryDetailTextureName" ), mst_id );
		}

		public int book_no { get; private set; }

		public int accessory_cd { get; private set; }

		public int equip_possible_lv { get; private set; }

		public int mst_princess_skill_id { get; private set; }

		public int accessory_hp { get; private set; }

		public int accessory_atk { get; private set; }

		public int accessory_def { get; private set; }

		public int accessory_cure { get; private set; }

		public int accessory_model_id { get; private set; }
	}
}
