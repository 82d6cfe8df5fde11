/*
 * Loads the gimmick master table. onParse deserializes a JSON array from the master data
 * directory, turns each row object into a MasterGimmickData, and stores it under the string form
 * of its long gimmick ID. The row constructor copies image atlases, asset names, display depth,
 * rotation and rule flags straight from the row. It then derives three kinds of value from them:
 * the action time in seconds and a resource ID for each of the three atlases. Those derived values
 * read properties set earlier in the constructor, so the order of assignments matters. Instances
 * cannot be changed after construction.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// ギミックマスタクラス
/// </summary>
public class MasterGimmick : MasterBase<MasterGimmick,MasterGimmick.MasterGimmickData>
{
	#region マスターデータクラス

	/// <summary>
	/// ギミックマスターデータクラス
	/// </summary>
	public class MasterGimmickData
	{
		/// <summary>
		/// データ作成
		/// </summary>
		public MasterGimmickData(Dictionary<string, object> dic)
		{
			// This ID is read as a long while the other numeric columns are ints, and its string
			// form becomes the dictionary key in onParse.
			mst_fl_gimmick_id	= DataGetter.GetDictData<long>(dic, "mst_fl_gimmick_id");
			gimmick_cd		= DataGetter.GetDictData<int>(dic, "gimmick_cd", true);
            main_atlas      = DataGetter.GetDictData<string>(dic, "main_atlas", true);
            main_image      = DataGetter.GetDictData<string>(dic, "main_image", true);
            sub_atlas       = DataGetter.GetDictData<string>(dic, "sub_atlas", true);
            sub_image       = DataGetter.GetDictData<string>(dic, "sub_image", true);
            common_atlas    = DataGetter.GetDictData<string>(dic, "common_atlas", true);
            common_image    = DataGetter.GetDictData<string>(dic, "common_image", true);
            set_position    = DataGetter.GetDictData<string>(dic, "set_position", true);
			support_cd      = DataGetter.GetDictData<int>(dic, "support_cd", true);
			support_target_type = DataGetter.GetDictData<int>(dic, "support_target_type", true);
			depth				= DataGetter.GetDictData<int>(dic, "depth", true);
			rotation_angle		= DataGetter.GetDictData<int>(dic, "rotation_angle", true);
			front_asset_name	= DataGetter.GetDictData<string>(dic, "front_asset_name", true);
			back_asset_name		= DataGetter.GetDictData<string>(dic, "back_asset_name", true);
			action_asset_name	= DataGetter.GetDictData<string>(dic, "action_asset_name", true);
			action_asset_time	= DataGetter.GetDictData<int>(dic, "action_asset_time", true);
			// Converts the milliseconds just read into seconds, so 2500 becomes 2.5f. The division
			// is done in float so sub-second remainders are kept, and it must come after
			// action_asset_time is assigned.
			actionTime = action_asset_time / 1000f;
			next_gimmick_id		= DataGetter.GetDictData<string>(dic, "next_gimmick_id", true);
			// The row stores these flags as integers: zero maps to false, and any other value,
			// including a negative one, maps to true.
			ride_flag			= (DataGetter.GetDictData<int>(dic, "ride_flag", true) == 0) ? false : true;
			jump_over_flag		= (DataGetter.GetDictData<int>(dic, "jump_over_flag", true) == 0) ? false : true;
			ride_erase_flag		= (DataGetter.GetDictData<int>(dic, "ride_erase_flag", true) == 0) ? false : true;
			chain_count         = DataGetter.GetDictData<int>(dic, "chain_count", true);
			// A null atlas is replaced by an empty string before the lookup, so a row without an
			// atlas passes an empty name to the helper instead of null.
			main_resource_id    = OokamiUtil.GetResourceIDFormAtlasName( main_atlas == null ? string.Empty : main_atlas );
			sub_resource_id     = OokamiUtil.GetResourceIDFormAtlasName( sub_atlas == null ? string.Empty : sub_atlas );
			common_resource_id  = OokamiUtil.GetResourceIDFormAtlasName( common_atlas == null ? string.Empty : common_atlas );
		}
		/// <summary>
		/// マスタID
		/// </summary>
		public long mst_fl_gimmick_id
		{
			get;
			private set;
		}
		/// <summary>
		/// 種別
		/// </summary>
		public int gimmick_cd
		{
			get;
			private set;
		}
		/// <summary>
		/// アクションアトラス
		/// </summary>
		public string main_atlas
		{
			get;
			private set;
		}
		/// <summary>
		/// アクション画像名称
		/// </summary>
		public string main_image
		{
			get;
			private set;
		}
        /// <summary>
        /// サブアクションアトラス
        /// </summary>
        public string sub_atlas
        {
            get;
            private set;
        }
        /// <summary>
        /// サブアクション画像名称
        /// </summary>
        public string sub_image
        {
            get;
            private set;
        }
        /// <summary>
        /// 共通アクションアトラス
        /// </summary>
        public string common_atlas
        {
            get;
            private set;
        }
        /// <summary>
        /// 共通アクション画像名称
        /// </summary>
        public string common_image
        {
            get;
            private set;
        }
        /// <summary>
        /// セット座標
        /// </summary>
        public string set_position
        {
            get;
            private set;
        }
		/// <summary>
		/// アシストアップ容量
		/// </summary>
		public int support_cd
		{
			get;
			private set;
		}
		/// <summary>
		/// アシスト対象種類
		/// </summary>
		public int support_target_type
		{
			get;
			private set;
		}
		/// <summary>
		/// 表示順
		/// </summary>
		public int depth
		{
			get;
			private set;
		}
		/// <summary>
		/// 回転角
		/// </summary>
		public int rotation_angle
		{
			get;
			private set;
		}
		/// <summary>
		/// 表面アセット名
		/// </summary>
		public string front_asset_name
		{
			get;
			private set;
		}
		/// <summary>
		/// 裏面アセット名
		/// </summary>
		public string back_asset_name
		{
			get;
			private set;
		}
		/// <summary>
		/// アクションアセット名
		/// </summary>
		public string action_asset_name
		{
			get;
			private set;
		}
		/// <summary>
		/// アクションアセット時間
		/// </summary>
		public int action_asset_time
		{
			get;
			private set;
		}

		/// <summary>
		/// The seconds version of action_asset_time, computed in the constructor rather than read
		/// from the row.
		/// </summary>
		public float actionTime
		{
			get;
			private set;
		}

		/// <summary>
		/// 連続ギミックID
		/// </summary>
		public string next_gimmick_id
		{
			get;
			private set;
		}
		/// <summary>
		/// 騎乗可能
		/// </summary>
		public bool ride_flag
		{
			get;
			private set;
		}
		/// <summary>
		/// 乗越可能
		/// </summary>
		public bool jump_over_flag
		{
			get;
			private set;
		}
		/// <summary>
		/// 騎乗破壊
		/// </summary>
		public bool ride_erase_flag
		{
			get;
			private set;
		}
		/// <summary>
		/// 連鎖ギミック
		/// </summary>
		public int chain_count
		{
			get;
			private set;
		}
		/// <summary>
		/// メインリソースID
		/// </summary>
		public int main_resource_id
		{
			get;
			private set;
		}
		/// <summary>
		/// サブリソースID
		/// </summary>
		public int sub_resource_id
		{
			get;
			private set;
		}
		/// <summary>
		/// 共通リソースID
		/// </summary>
		public int common_resource_id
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
		// The full path is the master data directory prefix joined directly to the file name, with
		// no separator added here.
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		// If the top-level value is not a JSON array, dataList is null and the Count access
		// throws. A row that is not an object reaches the constructor as null.
		var dataList = Json.Deserialize( json ) as List<object>;
		for( int j = 0; j < dataList.Count; ++j )
		{
			var dic = dataList[ j ] as Dictionary<string,object>;
			var data = new MasterGimmickData( dic );
			// Keyed by the ID's decimal string, so 10021 becomes "10021". Callers that hold a long
			// must call ToString the same way to find the row.
			m_Dic.Add( data.mst_fl_gimmick_id.ToString(), data );
		}
		return true;
	}
	#endregion
}
