/*
 * Loads the item shop master table: onParse turns each JSON row into a MasterItemShopData and
 * stores it under its shop ID string. The constructor reads the numeric columns as strings and
 * converts them with int.Parse, while the goods name and description stay as text.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
///  アイテムショップマスタクラス
/// </summary>
public class MasterItemShop : MasterBase<MasterItemShop, MasterItemShop.MasterItemShopData>
{
	#region マスターデータクラス

	/// <summary>
	/// アイテムショップマスターデータクラス
	/// </summary>
	public class MasterItemShopData
	{
		/// <summary>
		/// データ作成
		/// </summary>
		public MasterItemShopData(Dictionary<string, object> dic)
		{
			// The numeric columns arrive as strings, so each must hold a plain integer such as
			// "12". int.Parse throws on anything else, and one bad row stops the whole parse loop.
			MstShopId     = int.Parse(DataGetter.GetDictData<string>(dic, "mst_shop_id"));
			ShopSort      = int.Parse(DataGetter.GetDictData<string>(dic, "shop_sort"));
			ShopCd        = int.Parse(DataGetter.GetDictData<string>(dic, "shop_cd"));
			GoodsName     = DataGetter.GetDictData<string>(dic, "goods_name");
			GoodsDesc     = DataGetter.GetDictData<string>(dic, "goods_desc");
			CurrencyCd    = int.Parse(DataGetter.GetDictData<string>(dic, "currency_cd"));
			CurrencyId    = int.Parse(DataGetter.GetDictData<string>(dic, "currency_id"));
			CurrencyCount = int.Parse(DataGetter.GetDictData<string>(dic, "currency_count"));
		}
		/// <summary>
		/// マスタID
		/// </summary>
		public int MstShopId
		{
			get;
			private set;
		}
		/// <summary>
		/// ショップ表示順
		/// </summary>
		public int ShopSort
		{
			get;
			private set;
		}
		/// <summary>
		/// ショップ種別Index
		/// </summary>
		public int ShopCd
		{
			get;
			private set;
		}
		/// <summary>
		/// 通貨種別コード
		/// </summary>
		public int CurrencyCd
		{
			get;
			private set;
		}
		/// <summary>
		/// 通貨ID
		/// </summary>
		public int CurrencyId
		{
			get;
			private set;
		}
		/// <summary>
		/// 通貨枚数
		/// </summary>
		public int CurrencyCount
		{
			get;
			private set;
		}
		/// <summary>
		/// 商品名
		/// </summary>
		public string GoodsName
		{
			get;
			private set;
		}

		/// <summary>
		/// 商品説明文
		/// </summary>
		public string GoodsDesc
		{
			get;
			private set;
		}
	}
	#endregion

	#region 静的関数

	#endregion

	#region MasterBase実装
	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse(string json)
	{
		var dataList = Json.Deserialize(json) as List<object>;
		for (int j = 0; j < dataList.Count; ++j)
		{
			var dic = dataList[j] as Dictionary<string, object>;
			var data = new MasterItemShopData(dic);
			// The key is the decimal text of the parsed ID, so a value of "05" in the data is
			// stored as "5". Rows whose IDs parse to the same number map to the same key.
			m_Dic.Add(data.MstShopId.ToString(), data);
		}
		return true;
	}
	#endregion
}
