/*
 * Parses one shop goods entry from a server dictionary: price fields, an optional description and
 * detail image, and the item_list contents as ItemShopItem records. When the first content entry
 * is an item, its master record is looked up once here and kept in ItemMaster.
 */
using System.Collections.Generic;

/// <summary>
/// アイテムショップの商品一件分のデータ（ShopListData の item_list）
/// </summary>
public class ItemShopData
{
	/// <summary>
	/// 商品の中身一件
	/// </summary>
	public class ItemShopItem
	{
		public ItemShopItem(Dictionary<string, object> data)
		{
			PresentCd	= DataGetter.GetDictDataIntZ(data, "present_cd");
			PresentId	= DataGetter.GetDictData<long>(data, "present_id", true);
		}

		public int PresentCd { get; private set; }		//!< プレゼントcd
		public long PresentId { get; private set; }		//!< プレゼントマスタid
	}

	public ItemShopData(Dictionary<string, object> data)
	{
		MstShopId		= DataGetter.GetDictData<long>(data, "mst_shop_id", true);
		ShopCd			= DataGetter.GetDictDataIntZ(data, "shop_cd");
		GoodsName		= DataGetter.GetDictData<string>(data, "goods_name");
		// goods_desc and detail_img may be missing; they then become empty strings, not null.
		GoodsDesc		= data.ContainsKey("goods_desc") ? DataGetter.GetDictData<string>(data, "goods_desc") : string.Empty;
		CurrencyCd		= (OokamiConst.eCurrencyCd)DataGetter.GetDictDataIntZ(data, "currency_cd");
		CurrencyId		= DataGetter.GetDictDataIntZ(data, "currency_id");
		CurrencyCount	= DataGetter.GetDictDataIntZ(data, "currency_count");
		DetailImg		= data.ContainsKey("detail_img") ? DataGetter.GetDictData<string>(data, "detail_img") : string.Empty;

		ItemShopItemData = new List<ItemShopItem>();
		// item_list is read without a presence check, so the dictionary must contain it or the
		// indexer throws KeyNotFoundException.
		foreach (Dictionary<string, object> item in data["item_list"] as List<object>)
		{
			ItemShopItemData.Add(new ItemShopItem(item));
		}
		// 先頭の中身がアイテムならそのマスタ
		if (ItemShopItemData.Count > 0 && ItemShopItemData[0].PresentCd == (int)OokamiConst.ePresentCd.Item)
		{
			// ItemMaster stays null when the list is empty or the first entry is not an item, and
			// only the first entry is looked up.
			ItemMaster	= MasterItem.Get(ItemShopItemData[0].PresentId.ToString());
		}
	}

	public long MstShopId { get; private set; }							//!< mst_shop_id
	public int ShopCd { get; private set; }								//!< ショップコード
	public string GoodsName { get; private set; }						//!< 商品名
	public string GoodsDesc { get; private set; }						//!< 商品説明
	public OokamiConst.eCurrencyCd CurrencyCd { get; private set; }		//!< 通貨cd
	public int CurrencyId { get; private set; }							//!< 通貨ID
	public int CurrencyCount { get; private set; }						//!< 価格
	public string DetailImg { get; private set; }						//!< 詳細画像
	public List<ItemShopItem> ItemShopItemData { get; private set; }	//!< 中身
	public MasterItem.MasterItemData ItemMaster { get; private set; }	//!< 中身のアイテムのマスタ
}
