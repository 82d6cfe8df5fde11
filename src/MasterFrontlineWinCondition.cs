/*
 * Loads the victory-condition master table from a JSON array in the master data directory and
 * stores each row under its condition ID as a string. Each row holds only an integer ID and a
 * display name.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// 勝利条件マスタクラス
/// </summary>
public class MasterFrontlineWinCondition : MasterBase<MasterFrontlineWinCondition,MasterFrontlineWinCondition.MasterFrontlineWinConditionData>
{
	#region マスターデータクラス

	/// <summary>
	/// 勝利条件マスターデータクラス
	/// </summary>
	public class MasterFrontlineWinConditionData
	{
		/// <summary>
		/// データ作成
		/// </summary>
		public MasterFrontlineWinConditionData(Dictionary<string, object> dic)
		{
			mst_condition_id = DataGetter.GetDictData<int>(dic, "mst_condition_id");
			condition_name   = DataGetter.GetDictData<string>(dic, "condition_name");
		}
		/// <summary>
		/// マスタID
		/// </summary>
		public int mst_condition_id
		{
			get;
			private set;
		}
		/// <summary>
		/// 条件名
		/// </summary>
		public string condition_name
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
			var data = new MasterFrontlineWinConditionData( dic );
			// The key is the decimal text of the ID, so a row with ID 3 is stored under "3", and
			// lookups must use that same form.
			m_Dic.Add( data.mst_condition_id.ToString(), data );
		}
		return true;
	}
	#endregion
}
