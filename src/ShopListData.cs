/*
 * Builds one shop entry from a decoded response dictionary. Scalar fields are read with defaults
 * when their keys are absent, and the currency item master is looked up only when an ID is
 * present. The nested item_list and moon_shop_list arrays become ItemShopData and MoonShopData
 * objects. Both lists are always created, so a missing key gives callers an empty list, not null.
 */
using System.Collections.Generic;

/// <summary>
/// ショップ一件分のデータ（shop/shopList の shop_list）
/// アイテム系ショップは item_list、ムーンショップは moon_shop_list を持つ。
/// </summary>
public class ShopListData
{
	public ShopListData(Dictionary<string, object> data)
	{
		ShopCd			= DataGetter.GetDictDataIntZ(data, "shop_cd");
		// An absent money_item_id counts as 0, which leaves ItemMaster unset below.
		MoneyItemId		= data.ContainsKey("money_item_id") ? DataGetter.GetDictDataIntZ(data, "money_item_id") : 0;
		BannerName		= GetString(data, "banner_name");
		EndDate			= GetString(data, "end_date");
		ShopPlusBtnImg	= GetString(data, "shop_plus_btn_img");
		// A flag is set only when its key exists and its value is exactly 1; any other number
		// reads as false.
		m_AppDriverFlag	= data.ContainsKey("app_driver_flag") && DataGetter.GetDictDataIntZ(data, "app_driver_flag") == 1;
		m_NoahPassFlag	= data.ContainsKey("noah_pass_flag") && DataGetter.GetDictDataIntZ(data, "noah_pass_flag") == 1;

		// 手持ち表示する通貨アイテム（無い場合は null）
		if (MoneyItemId != 0)
		{
			ItemMaster	= MasterItem.Get(MoneyItemId.ToString());
		}

		ItemList = new List<ItemShopData>();
		if (data.ContainsKey("item_list"))
		{
			foreach (Dictionary<string, object> item in data["item_list"] as List<object>)
			{
				// Elements keep the response's order, with one ItemShopData per element.
				ItemList.Add(new ItemShopData(item));
			}
		}
		MoonList = new List<MoonShopData>();
		if (data.ContainsKey("moon_shop_list"))
		{
			foreach (Dictionary<string, object> moon in data["moon_shop_list"] as List<object>)
			{
				MoonList.Add(new MoonShopData(moon));
			}
		}
	}

	public int ShopCd { get; private set; }								//!< ショップコード
	public int MoneyItemId { get; private set; }						//!< 手持ち表示する通貨アイテムID（0は表示しない）
	public MasterItem.MasterItemData ItemMaster { get; private set; }	//!< 通貨アイテムのマスタ
	public string BannerName { get; private set; }						//!< バナー画像名
	public string EndDate { get; private set; }							//!< 終了日時（空は期限なし）
	public string ShopPlusBtnImg { get; private set; }					//!< オファーウォールのボタン画像
	public List<ItemShopData> ItemList { get; private set; }			//!< 商品
	public List<MoonShopData> MoonList { get; private set; }			//!< ムーン商品

	private bool m_AppDriverFlag;
	private bool m_NoahPassFlag;

	/// <summary>オファーウォール（AppDriver）の枠か</summary>
	public bool IsAppDriver()
	{
		return m_AppDriverFlag;
	}

	/// <summary>オファーウォール（NoahPass）の枠か</summary>
	public bool IsNoahPass()
	{
		return m_NoahPassFlag;
	}

	private static string GetString(Dictionary<string, object> data, string key)
	{
		// A missing key gives an empty string, which EndDate treats as no end time.
		return data.ContainsKey(key) ? DataGetter.GetDictData<string>(data, key) : string.Empty;
	}
}
