/// <summary>
/// ショップの商品一件分のデータ（ShopMenu系のリストとShopPopupで使う）
/// </summary>
public class ShopItemListData
{
	public long Id { get; private set; }					//!< mst_shop_id（ムーンはmst_product_id）
	public int Cd { get; private set; }						//!< ショップコード
	public string ItemId { get; private set; }				//!< 中身のプレゼントID
	public string ItemName { get; private set; }
	public string ItemDesc { get; private set; }
	public string ItemSpDesc { get; private set; }
	public int CurrencyCd { get; private set; }				//!< OokamiConst.eCurrencyCd（0は課金）
	public int CurrencyId { get; private set; }
	public int Price { get; private set; }
	public MasterItem.MasterItemData ItemMaster { get; private set; }
	public string DetailImg { get; private set; }
	public string ProductCd { get; private set; }			//!< ストアのプロダクトコード
	public string CurrencyName { get; private set; }		//!< 通貨の表示名

	/// <summary>
	/// All arguments are stored as given and only CurrencyName is derived, so with private setters
	/// the object does not change after construction.
	/// </summary>
	public ShopItemListData(long id, int cd, string itemId, string itemName, string itemDesc, string itemSpDesc,
	                        int currencyCd, int currencyId, int price, MasterItem.MasterItemData itemMaster, string detailImg, string productCd)
	{
		Id = id;
		Cd = cd;
		ItemId = itemId;
		ItemName = itemName;
		ItemDesc = itemDesc;
		ItemSpDesc = itemSpDesc;
		CurrencyCd = currencyCd;
		CurrencyId = currencyId;
		Price = price;
		ItemMaster = itemMaster;
		DetailImg = detailImg;
		ProductCd = productCd;

		// 通貨名（GachaExecBtnと同じ対応）
		switch ((OokamiConst.eCurrencyCd)currencyCd)
		{
		// Each currency code maps to a localized text key, except PreTicket and Item, which use
		// the item master's name looked up by currencyId as a string; codes not listed get an
		// empty name.
		case OokamiConst.eCurrencyCd.Moon:
			CurrencyName = TextGetter.Get("Currency_Moon");
			break;
		case OokamiConst.eCurrencyCd.PreTicket:
		case OokamiConst.eCurrencyCd.Item:
			// If no master entry exists, the name becomes empty instead of failing on null.
			MasterItem.MasterItemData master = MasterItem.Get(currencyId.ToString());
			CurrencyName = (master != null) ? master.name : string.Empty;
			break;
		case OokamiConst.eCurrencyCd.Orb:
		// OrbAndMoon shows the same orb label as Orb.
		case OokamiConst.eCurrencyCd.OrbAndMoon:
			CurrencyName = TextGetter.Get("Currency_Orb");
			break;
		case OokamiConst.eCurrencyCd.Coin:
			CurrencyName = TextGetter.Get("Currency_Coin");
			break;
		case OokamiConst.eCurrencyCd.PrincessCoin:
			CurrencyName = TextGetter.Get("Currency_PrincessCoin");
			break;
		default:
			CurrencyName = string.Empty;
			break;
		}
	}
}
