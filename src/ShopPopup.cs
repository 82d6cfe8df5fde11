/*
 * Builds the purchase confirmation popup for one shop item taken from the scene's "ShopData"
 * transfer data. Init asks PlayerManager whether the purchase is possible, passing price and
 * currency by ref. It then reads the player's holdings of that currency and fills in the title,
 * the confirmation text and a current-versus-after summary for both the currency and the item's
 * count. An item whose Cd is 1 skips all of that text and gets only the button labels, callback
 * and icon. The left and right buttons play cancel and OK sounds and report indices 0 and 1.
 */
using UnityEngine;

public class ShopPopup : SubDialog
{
	[SerializeField]
	private LoadIcon m_ItemIcon;

	[SerializeField]
	private UILabel m_lbItemCount;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		// The cast throws InvalidCastException if the stored value is not a ShopItemListData.
		var value = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ShopData", true);
		var shopItemListData = (ShopItemListData)value;
		var price = shopItemListData.Price;
		var eCurrencyCd = (OokamiConst.eCurrencyCd)shopItemListData.CurrencyCd;
		var dummyValue = -1; // アイテム消費で指定なしの場合にいれておく値
		// dummyValue takes CurrencyId only when CurrencyCd equals 3. The PreTicket and Item cases
		// below count that same id in the player's inventory, so in any other case they look up
		// -1.
		if (shopItemListData.CurrencyCd == 3)
		{
			dummyValue = shopItemListData.CurrencyId;
		}
		// Because price and eCurrencyCd are passed by ref, the switch and labels below use
		// whatever values IsEnableBuy leaves in them. They are not re-read from shopItemListData.
		var flag = PlayerManager.IsEnableBuy(ref price, ref eCurrencyCd, dummyValue);

		if (shopItemListData.Cd != 1)
		{
			var itemNum1 = 0;
			var itemNum2 = 0;

			// Free leaves itemNum1 at 0. itemNum2 is filled only for OrbAndMoon, the one case that
			// reads two balances.
			switch (eCurrencyCd)
			{
				case OokamiConst.eCurrencyCd.Moon:
					{
						itemNum1 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon();
						break;
					}
				case OokamiConst.eCurrencyCd.PreTicket:
					{
						itemNum1 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(dummyValue);
						break;
					}
				case OokamiConst.eCurrencyCd.Item:
					{
						itemNum1 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(dummyValue);
						break;
					}
				case OokamiConst.eCurrencyCd.Free:
					{
						break;
					}
				case OokamiConst.eCurrencyCd.Orb:
					{
						itemNum1 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb();
						break;
					}
				case OokamiConst.eCurrencyCd.Coin:
					{
						itemNum1 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin();
						break;
					}
				case OokamiConst.eCurrencyCd.PrincessCoin:
					{
						itemNum1 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetPrincessCoin();
						break;
					}
				case OokamiConst.eCurrencyCd.OrbAndMoon:
					{
						itemNum1 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb();
						itemNum2 = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon();
						break;
					}
			}

			//アイテム名
			OokamiUtil.SetLabelL(this.lbTitle, shopItemListData.ItemName, UtilColor.White);
			//購入時の確認文
			if (eCurrencyCd == OokamiConst.eCurrencyCd.OrbAndMoon)
			{
				// GetConsumCnt(price) is read as an orb amount at index 0 and a moon amount at
				// index 1. The remaining-balance lines below use the same split.
				OokamiUtil.SetLabelM(this.lbMessage, 
				                     string.Format(TextGetter.Get("ShopMenu_CheckBuyDetailA_OrbAndMoon"), shopItemListData.ItemName, PlayerManager.GetConsumCnt(price)[0].ToString(), PlayerManager.GetConsumCnt(price)[1].ToString(), shopItemListData.CurrencyName, price),
				                     UtilColor.White);
			}
			else
			{
				OokamiUtil.SetLabelM(this.lbMessage, 
				                     string.Format(TextGetter.Get("ShopMenu_CheckBuyDetailA"), shopItemListData.ItemName, shopItemListData.CurrencyName, price),
				                     UtilColor.White);

			}

			//現在の通貨
			var itempNum = 0;
			// Counts how many of the item being bought the player holds. Ids that map to a
			// currency code are counted as currency, and any other id as an inventory item.
			var ou =OokamiConst.GetCdByItemId(shopItemListData.ItemMaster.mst_id);
			if( ou != OokamiConst.eCurrencyCd.None ){
				 itempNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrencyNum(ou ,shopItemListData.ItemMaster.mst_id);
			}else{
				 itempNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUserItem(shopItemListData.ItemMaster.mst_id).m_ItemCount;
			}

			this.m_lbItemCount.gameObject.SetActive(true);

			if (eCurrencyCd == OokamiConst.eCurrencyCd.OrbAndMoon)
			{
				var lbOrb = 
					string.Format(TextGetter.Get("ShopMenu_CheckBuyDetailC"), 
					              TextGetter.Get("Currency_Orb"), 
					              itemNum1, 
					              itemNum1 - PlayerManager.GetConsumCnt(price)[0]);
				var lbMoon = 
					string.Format(TextGetter.Get("ShopMenu_CheckBuyDetailC"), 
					              TextGetter.Get("Currency_Moon"), 
					              itemNum2, 
					              itemNum2 - PlayerManager.GetConsumCnt(price)[1]);
				OokamiUtil.SetLabelM(this.m_lbItemCount,  lbOrb  + "\n" + lbMoon, UtilColor.White);
			}
			else
			{
				// Example: holding 500 with a price of 120 passes 500 and 380 as the current and
				// remaining currency. Owning 2 of the item passes 2 and 3, one more after buying.
				string lbCurrency =
					string.Format(TextGetter.Get("ShopMenu_CheckBuyDetailC"), 
					              shopItemListData.CurrencyName, 
					              itemNum1, 
					              itemNum1 - price );
				var lbBuyStatus = 
					string.Format(TextGetter.Get("ShopMenu_CheckBuyDetailB"), 
					              shopItemListData.ItemName, 
					              itempNum, 
					              itempNum + 1);
				OokamiUtil.SetLabelM(this.m_lbItemCount,  lbCurrency  + "\n" + lbBuyStatus, UtilColor.White);
			}
		}
		
		OokamiUtil.SetLabelS(this.lbRight, param.rightBtn);
		OokamiUtil.SetLabelS(this.lbLeft, param.leftBtn);
		this.callback = param.btnFunc;
		// mst_id is cast to uint before widening to long, so it is read as an unsigned 32-bit
		// value.
		m_ItemIcon.SetIconSprite(4, (long)(uint)shopItemListData.ItemMaster.mst_id, 0);
	}

	public void OnClickLeft()
	{
		OokamiSoundManager.PlaySeCancel();
		this.OnClick(0);
	}

	public void OnClickRight()
	{
		OokamiSoundManager.PlaySeOk();
		this.OnClick(1);
	}

	public override void SetSize(Vector2 size)
	{
	}
}
