/*
 * Loads the item master table and builds each MasterItemData from a JSON row, filling the fields
 * it inherits from BaseItem plus its own use_flag. Besides copying text and flags, the constructor
 * derives a resource ID from the atlas name, and icon and detail sprite names from an item ID.
 * Each row is stored under the string of mst_id.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// アイテムマスタクラス
/// </summary>
public class MasterItem : MasterBase<MasterItem, MasterItem.MasterItemData>
{
	#region マスターデータクラス

	/// <summary>
	/// アイテムマスターデータクラス
	/// </summary>
	public class MasterItemData : BaseItem
	{
		/// <summary>
		/// データ作成
		/// </summary>
		public MasterItemData(Dictionary<string, object> dic)
		{
			mst_id = DataGetter.GetDictData<int>(dic, "mst_item_id");
			sort_no = DataGetter.GetDictData<int>(dic, "item_sort");
			name = DataGetter.GetDictData<string>(dic, "item_name");
			description = DataGetter.GetDictData<string>(dic, "item_desc");
			atlas_name = DataGetter.GetDictData<string>(dic, "atlas_name");
			use_flag = (DataGetter.GetDictData<int>(dic, "use_flag") == 0) ? false : true;
			show_flag = (DataGetter.GetDictData<int>(dic, "show_flag") == 0) ? false : true;

			//「thum_flag」、「type」が無くなったので、atlasname変数から自動で取得
			resource_id = OokamiUtil.GetResourceIDFormAtlasName( atlas_name );
			int ItemId = mst_id;
			// Chooses the ID used only in the sprite names. 121 becomes 901, 122 becomes 905, and
			// 123 and every other ID stay unchanged, while mst_id keeps the row's own value.
			switch( mst_id )
			{
				case 121:		//! @note ゴールド処理
					ItemId = 901;
					break;
				case 122:		//! @note EXP処理
					ItemId = 905;	//! @note 801-810あたりの連続IDを順次割り振る予定がないとダメな作り
					break;
				case 123:		//! @note 集結力
					ItemId = 123;	//! @note 123に集結力のフレームのアトラス設定をして対応
					break;
				default:			//! @note アイテムID
					break;
			}
			// Both names come from the text table's format strings with ItemId as the argument, so
			// item 121 formats its sprite names with 901.
			sprite_name = string.Format(TextGetter.Get("Format_ItemIconSpriteName"), ItemId);
			detail_sprite_name = string.Format(TextGetter.Get("Format_ItemDetailTextureName"), ItemId);
		}
		/// <summary>
		/// 使用可否
		/// </summary>
		public bool use_flag
		{
			get;
			private set;
		}
	}

	#endregion

	#region 静的関数

	#endregion

	#region MasterBase実装
	protected override string makeFullPath( string fileName )
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		var dataList = Json.Deserialize( json ) as List<object>;
		for( int j = 0; j < dataList.Count; ++j )
		{
			var dic = dataList[ j ] as Dictionary<string,object>;
			var data = new MasterItemData( dic );
			m_Dic.Add( data.mst_id.ToString(), data );
		}
		return true;
	}
	#endregion
}
