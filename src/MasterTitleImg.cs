using System.Collections.Generic;

/// <summary>
/// Title background image master; entries have no id of their own and are keyed by their 1-based
/// position in the file.
/// </summary>
public class MasterTitleImg : MasterBase<MasterTitleImg, MasterTitleImg.MasterTitleImgData>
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

			m_Dic.Add( ( i + 1 ).ToString(), new MasterTitleImgData( dic ) );
		}

		return true;
	}

	public class MasterTitleImgData
	{
		// 背景画像のファイル名（例：title_tex_bg105.png）
		public string img_name;
		// ロゴの拡大率
		public float scale;

		public MasterTitleImgData( Dictionary<string, object> dic )
		{
			img_name = DataGetter.GetDictData<string>( dic, "img_name" );
			scale = DataGetter.GetDictData<float>( dic, "scale" );
		}
	}
}
