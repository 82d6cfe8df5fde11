/*
 * Loads the wanted item master, one Data per JSON row, keyed by want_cd as a decimal string. Each
 * row names a present through present_cd and present_id and carries disp_flag. ToArrayDispEnabled
 * filters the loaded rows through IsDispEnabled into a new array.
 */
using System.Collections.Generic;

/// <summary>
/// Guild garden "wanted item" master keyed by want_cd as a decimal string.
/// </summary>
public class MasterWantCd : MasterBase<MasterWantCd, MasterWantCd.Data>
{
	protected override string makeFullPath( string fileName )
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		List<object> dicList = MiniJSON.Json.Deserialize( json ) as List<object>;

		for( int i = 0; i < dicList.Count; ++i )
		{
			Dictionary<string, object> dic = dicList[i] as Dictionary<string, object>;

			Data data = new Data( dic );

			m_Dic.Add( data.want_cd.ToString(), data );
		}

		return true;
	}

	/// <summary>
	/// 表示が有効な行だけをファイルの順で返す（未読込なら空）
	/// </summary>
	public static Data[] ToArrayDispEnabled()
	{
		List<Data> list = new List<Data>();
		Data[] all = ToArray();
		for( int i = 0; all != null && i < all.Length; ++i )
		{
			// The returned array is new on each call, but the Data objects in it are the loaded
			// ones, so changing them changes the master.
			if( all[i].IsDispEnabled() ) list.Add( all[i] );
		}
		return list.ToArray();
	}

	public class Data
	{
		public int want_cd;
		// 贈り物の種類（LoadIcon.IconType）とID
		public int present_cd;
		public long present_id;
		public int disp_flag;

		public Data( Dictionary<string, object> dic )
		{
			want_cd = DataGetter.GetDictData<int>( dic, "want_cd" );
			present_cd = DataGetter.GetDictData<int>( dic, "present_cd" );
			present_id = DataGetter.GetDictData<long>( dic, "present_id" );
			disp_flag = DataGetter.GetDictData<int>( dic, "disp_flag" );
		}

		public bool IsDispEnabled()
		{
			// Any non-zero flag counts as enabled, so 2 is shown as well as 1.
			return disp_flag != 0;
		}
	}
}
