/*
 * PreActions starts the shop list request. Its success handler builds one banner per shop, closes
 * the indicator and reports readiness through m_PreActionCallback. The tap handler sends the
 * tapped shop to a screen chosen by shop code, and every code other than the moon and item codes
 * goes to the event shop screen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ショップトップ画面。ショップ一覧を取得して各ショップのバナーを並べ、
/// タップしたショップ（ムーン・アイテム・イベント）へ受信済みのデータ（"ItemData"）を渡して遷移する。
/// </summary>
public class ShopMainMenu : ShopBaseMenu
{
	private const int MOON_SHOP_CD = 1;		// ムーンショップのショップコード
	private const int ITEM_SHOP_CD = 2;		// アイテムショップのショップコード

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.ShopMainMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	/// <summary>
	/// 遷移前にショップ一覧を取得する
	/// </summary>
	protected override void PreActions()
	{
		StartItemAPI(OnSuccessItemList);
	}

	// ショップ一覧受信：ショップごとにバナーを並べる
	void OnSuccessItemList(NetworkAPI_Base api)
	{
		CreateList(m_ItemListApi.GetShopListData(), 1, OnTapShop);
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
		m_PreActionCallback(true);
	}

	// ショップのバナーをタップ：ショップコードの画面へ
	void OnTapShop(object param)
	{
		// The tapped banner carries its ShopListData as its parameter, and it is stored before the
		// transition so the destination screen can read it.
		ShopListData data = (ShopListData)((SetShopMainItem)param).GetParameter();
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ItemData", data);

		switch (data.ShopCd)
		{
		case MOON_SHOP_CD:	ScreenTransitions(SceneManager.eScreenState.ShopMoonMenu);	break;
		case ITEM_SHOP_CD:	ScreenTransitions(SceneManager.eScreenState.ShopItemMenu);	break;
		default:			ScreenTransitions(SceneManager.eScreenState.ShopEventMenu);	break;
		}
	}
}
