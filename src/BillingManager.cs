/*
 * Buys a product through the store, then sends the product code, price and receipt to the server.
 * The callbacks report the resulting moon totals, or any failure at either step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課金マネージャ。ストアで商品を購入し、支払われたらレシートをサーバーに送ってムーンを受け取る。
/// </summary>
public class BillingManager : SingletonMonoBehaviour<BillingManager>
{
	/// <summary>
	/// productCd の商品を買う。priceList は商品コードと値段の対応（一覧にない商品は買えない）。
	/// 成功すると onAddMoon(所持ムーン, 増えたムーン) と onSuccess、支払われなかった・送信に失敗した時は onError を呼ぶ。
	/// </summary>
	public void BuyItem(Dictionary<string, int> priceList, string productCd, int price, Action<uint, uint> onAddMoon, Action onSuccess, Action onError)
	{
		// Products missing from priceList fail before the store is contacted. The price sent to
		// the server is the price argument, not the value in the list.
		if (priceList == null || !priceList.ContainsKey(productCd))
		{
			if (onError != null) onError();
			return;
		}
		AppStore.Purchase(productCd,
			(receipt) =>
			{
				NetworkAPI_ShopBuyMoon api = new NetworkAPI_ShopBuyMoon();
				Hashtable param = new Hashtable();
				param["product_cd"] = productCd;
				param["price"] = price;
				param["receipt"] = receipt;
				api.Run(param, false,
					(res) =>
					{
						// Both values are read from the API object after its success response and
						// cast to uint.
						if (onAddMoon != null) onAddMoon((uint)api.UserMoon, (uint)api.AddMoon);
						if (onSuccess != null) onSuccess();
					},
					(res) =>
					{
						if (onError != null) onError();
					});
			},
			(error) =>
			{
				if (onError != null) onError();
			});
	}
}
