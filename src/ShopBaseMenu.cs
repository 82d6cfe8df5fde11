/*
 * Base for shop screens: holds the money display objects and the selected shop data, fetches the
 * shop list through a network API, and returns to the shop top screen. Subclasses pass their own
 * success handler and read the result from m_ItemListApi.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ショップ画面（ムーン・アイテム・イベント）の基底クラス。
/// ショップ一覧の取得と所持通貨の表示物を持つ。
/// </summary>
public class ShopBaseMenu : OokamiBaseMenu
{
	#region SerializedMember
	[SerializeField]
	protected GameObject m_HaveMoneyObj;	//!< 所持通貨の表示ルート
	[SerializeField]
	protected LoadIcon m_HaveMoneyIcon;		//!< 所持通貨のアイコン
	[SerializeField]
	protected UILabel m_KindMoney;			//!< 所持通貨の種類
	[SerializeField]
	protected UILabel m_HaveMoney;			//!< 所持通貨の数
	#endregion //SerializedMember

	protected ShopListData m_ItemListData;						//!< このショップのデータ
	protected List<ShopItemListData> m_ShopItemListData;		//!< リストに並べる商品
	protected ShopItemListData m_ShopItemSelect;				//!< 選択中の商品
	protected float m_creatorPosYInit;							//!< リストの初期Y座標
	protected NetworkAPI_ShopItemList m_ItemListApi;			//!< ショップ一覧API

	/// <summary>
	/// ショップ一覧を取得する。結果は m_ItemListApi から読む
	/// </summary>
	protected void StartItemAPI(System.Action<NetworkAPI_Base> onSuccess)
	{
		// A new API object replaces the previous one on each call, so m_ItemListApi always belongs
		// to the latest request.
		m_ItemListApi = new NetworkAPI_ShopItemList();
		Hashtable param = new Hashtable();
		// The request is made for the player's own user id.
		param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		m_ItemListApi.Run(param, true, onSuccess, OnErrorItemList);
	}

	void OnErrorItemList(NetworkAPI_Base api)
	{
		// On error this handler only closes the indicator.
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	/// <summary>
	/// 戻る（ショップトップへ）
	/// </summary>
	public void OnClickReturn()
	{
		// The cancel sound plays before the transition to the shop top.
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.ShopMainMenu);
	}
}
