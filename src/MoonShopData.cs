/*
 * Reads one moon shop product from a server dictionary into read-only properties. The numbers and
 * the product code are read directly. The three text fields fall back to an empty string when
 * their key is absent. The item master is looked up by its id only when that key exists; otherwise
 * ItemMaster stays null.
 */
using System.Collections.Generic;

/// <summary>
/// ムーンショップの商品一件分のデータ（purchase/moonShopList の moon_shop_list）
/// </summary>
public class MoonShopData
{
	public MoonShopData(Dictionary<string, object> data)
	{
		MstProductId	= DataGetter.GetDictDataIntZ(data, "mst_product_id");
		ProductCode		= DataGetter.GetDictData<string>(data, "product_code");
		ProductPrice	= DataGetter.GetDictDataIntZ(data, "product_price");
		ProductAddMoon	= DataGetter.GetDictDataIntZ(data, "product_add_moon");
		BonusMoon		= DataGetter.GetDictDataIntZ(data, "bonus_moon");
		// An absent text key becomes string.Empty, so GoodsName can be checked for empty before
		// falling back to showing the moon count.
		ProductText		= data.ContainsKey("product_text") ? DataGetter.GetDictData<string>(data, "product_text") : string.Empty;
		GoodsName		= data.ContainsKey("goods_name") ? DataGetter.GetDictData<string>(data, "goods_name") : string.Empty;
		DetailImg		= data.ContainsKey("detail_img") ? DataGetter.GetDictData<string>(data, "detail_img") : string.Empty;
		// 中身のアイテム（無い場合は null）
		if (data.ContainsKey("mst_item_id"))
		{
			ItemMaster	= MasterItem.Get(DataGetter.GetDictData<string>(data, "mst_item_id"));
		}
	}

	public int MstProductId { get; private set; }						//!< mst_product_id
	public string ProductCode { get; private set; }						//!< ストアのプロダクトコード
	public int ProductPrice { get; private set; }						//!< 価格
	public int ProductAddMoon { get; private set; }						//!< 付与ムーン
	public int BonusMoon { get; private set; }							//!< おまけムーン
	public string ProductText { get; private set; }						//!< 説明
	public string GoodsName { get; private set; }						//!< 商品名（空ならムーン数を表示）
	public string DetailImg { get; private set; }						//!< 詳細画像
	public MasterItem.MasterItemData ItemMaster { get; private set; }	//!< 中身のアイテム
}
