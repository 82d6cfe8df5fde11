/*
 * Shows whether an experience boost item is in effect and lets the player choose and use one of
 * two boost items. SetRanstarBoostInfo switches between the active and inactive displays based on
 * the player's showUsingItemData. ShowItemBoostDialog checks how many of each item the player
 * holds and opens a selection dialog; each slot's delegate either confirms use or offers a trip to
 * the item shop. Confirmed use sends NetworkAPI_UseItem, and a successful response updates
 * showUsingItemData, refreshes the display and shows the server's message. Declining the shop
 * prompt reopens the selection dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アイテム（ランスター経験値）ブースト
/// アイテム（ランスター経験値XO）
/// </summary>
public class RanstarItemBoost : MonoBehaviour {

	// ■　定数
	private const int ITEM_RANSTAR_MSTID = 136;						// EXPブーストのマスタID
	/// <summary>
	/// The first dialog slot uses this id and the second slot uses ITEM_RANSTAR_MSTID.
	/// </summary>
	private const int ITEM_RANSTAR_XEOLD_MSTID = 135;				// EXPブーストのマスタID(XEオールド)
	/// <summary>
	/// Sent as use_scene_cd with every use request this class makes.
	/// </summary>
	private const int ITEM_BOOST_RANSTAR_SCENECODE = 1;				// EXPブーストのアイテム利用先シーンコード
	private const int SCREEN_NO_ITEM_SHOP = 2502;					// アイテムショップの画面番号

	/// <summary>
	/// Both flags are recomputed each time ShowItemBoostDialog runs and are read by the dialog's
	/// tap delegates to choose between using the item and the shop prompt.
	/// </summary>
	private bool m_isItem1Use;							// ダイアログで表示するかどうかに利用
	private bool m_isItem2Use;							// ダイアログで表示するかどうかに利用

	private MasterItem.MasterItemData m_Item1MstData;
	private MasterItem.MasterItemData m_Item2MstData;

	[SerializeField]
	private GameObject m_ActiveRanstarInfoRight;		// アイテム利用中の表示
	[SerializeField]
	private GameObject m_InactiveRanstarInfoRight;		// アイテム未使用の表示

	private string m_PopupMessage = string.Empty;

	public void SetRanstarBoostInfo(){

		// Any non-null showUsingItemData counts as active, whichever item it came from.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData ().showUsingItemData != null) {
			// ブーストアイテム利用中の場合
			m_InactiveRanstarInfoRight.SetActive(false);
			m_ActiveRanstarInfoRight.SetActive(true);
		} else {
			// ブーストアイテム未利用の場合
			m_ActiveRanstarInfoRight.SetActive(false);
			m_InactiveRanstarInfoRight.SetActive(true);
		}
	}

	/// <summary>
	/// Hides both displays; MoveItemShop calls this on the header ribbon before leaving for the
	/// shop.
	/// </summary>
	public void RanstarDisplayClear(){
		m_ActiveRanstarInfoRight.SetActive(false);
		m_InactiveRanstarInfoRight.SetActive(false);
	}

	/// <summary>
	/// アイテムブースト（EXP）アイテム選択ダイアログ表示
	/// </summary>
	public void OnClickShowItemBoostDialog()
	{
		OokamiSoundManager.PlaySeOk ();
		ShowItemBoostDialog ();
	}

	/// <summary>
	/// アイテムブースト（EXP）アイテム選択ダイアログ表示
	/// </summary>
	public void ShowItemBoostDialog()
	{
		// ■　所持数
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(ITEM_RANSTAR_XEOLD_MSTID) > 0){
			m_isItem1Use = true;
		}
		else{
			m_isItem1Use = false;
		}

		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(ITEM_RANSTAR_MSTID) > 0){
			m_isItem2Use = true;
		}
		else{
			m_isItem2Use = false;
		}

		// Master data is fetched by id string; the two names fill the dialog slots even when the
		// player holds none of an item.
		m_Item1MstData = MasterItem.Get (ITEM_RANSTAR_XEOLD_MSTID.ToString ());
		m_Item2MstData = MasterItem.Get (ITEM_RANSTAR_MSTID.ToString ());

		// The first delegate handles taps on the first slot and the second on the second. For
		// example, holding 0 of ITEM_RANSTAR_XEOLD_MSTID and 2 of ITEM_RANSTAR_MSTID makes the
		// first slot open the shop prompt and the second open the use confirmation.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowItemBoostDialog(TextGetter.Get("Boost_Title_EXP")
			, m_Item1MstData.name
			, m_Item2MstData.name
			, ""
			, m_isItem1Use
			, m_isItem2Use
			, false
			, false
			, delegate() {

				// ■　タップしたアイテムが使用可能な場合
				if(m_isItem1Use){
					ItemUseSet(m_Item1MstData);
				}
				// ■　タップしたアイテムが使用不可能な場合
				else{
					NotItemUse(m_Item1MstData);
				}
			}
			, delegate() {

				// ■　タップしたアイテムが使用可能な場合
				if(m_isItem2Use){
					ItemUseSet(m_Item2MstData);
				}
				// ■　タップしたアイテムが使用不可能な場合
				else{
					NotItemUse(m_Item2MstData);
				}
			}
			, null );
	}

	/// <summary>
	/// 未使用時のポップアップ
	/// </summary>
	/// <param name="item">マスタデータ</param>
	private void NotItemUse(MasterItem.MasterItemData item){

		// ■　エラーメッセージポップアップ
		string message = string.Format(TextGetter.Get("Gacha_ErrorShop"), item.name);
		// The right button goes to the shop; the left runs Error, which reopens the selection
		// dialog.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("Boost_Title_EXP"), message, MoveItemShop, TextGetter.Get("Dialog_DefaultBtn_Right"), Error, TextGetter.Get("Dialog_DefaultBtn_Left"));
	}

	/// <summary>
	/// アイテムショップに飛ぶメソッド
	/// </summary>
	/// <returns>常に<c>true</c></returns>
	private bool MoveItemShop(){
		// ■　SE
		OokamiSoundManager.PlaySeOk ();

		// ■　リボンを抑える
		HeaderView v = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader ();
		if (v != null) {
			v.GetItemBoostRibbon.RanstarDisplayClear ();
		}

		// ■　画面遷移
		int ss = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo ();
		SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions (ss, SCREEN_NO_ITEM_SHOP, true);

		return true;
	}

	private bool Error(){
		ShowItemBoostDialog();
		return true;
	}

	/// <summary>
	/// サーバー設定
	/// </summary>
	/// <param name="item"></param>
	private void ItemUseSet(MasterItem.MasterItemData item){
		// A null item does nothing and shows no popup.
		if (item == null) {
			return;
		}
		UserItemData userData = SingletonMonoBehaviour<PlayerManager> .Instance.GetMyData().GetUserItem(item.mst_id);

		string itemUseText = string.Format(TextGetter.Get("OtherItem_ItemUseText"), item.name);
		m_PopupMessage = itemUseText;

		// The user's item record is handed over as "ItemData" transfer data before the item popup
		// opens.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ItemData", userData);

		BaseDialog.stDialogEntity work = new BaseDialog.stDialogEntity();
		work.btnType = BaseDialog.eBtnType.OkNg;
		work.btnFunc = delegate(int i)
		{
			// Button index 0 returns to the selection dialog and 1 sends the use request; 2 and 3
			// do nothing.
			switch(i)
			{
			case 0:
				ShowItemBoostDialog();
				break;
			case 1:
				SendItemUseAPI(item.mst_id, ITEM_BOOST_RANSTAR_SCENECODE);
				break;
			case 2:
				break;
			case 3:
				break;
			}

			return true;
		};
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.ItemPopUp, work);
	}

	/// <summary>
	/// アイテムを使用するAPI
	/// </summary>
	/// <param name="mst_item_id"></param>
	private void SendItemUseAPI(int mst_item_id, int sceneCode = 0){

		NetworkAPI_UseItem api = new NetworkAPI_UseItem();

		// mst_item_id is sent as a string, while use_scene_cd stays an int.
		Hashtable hash = new Hashtable();
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager> .Instance.GetMyData().UserId;
		hash["mst_item_id"] = mst_item_id.ToString();
		hash["use_scene_cd"] = sceneCode;



		api.Run(hash, false, SuccessItemUse, FailedItemUse, true);
	}

	/// <summary>
	/// アイテム使用成功時
	/// </summary>
	/// <param name="api"></param>
	void SuccessItemUse(NetworkAPI_Base api){
		ResponseData res = api.responce;
		Dictionary<string, object> results = res.GetResult();
		// Without "use_item" the method returns with no popup and leaves the boost display
		// unchanged.
		if(results.ContainsKey("use_item")){
			Dictionary<string, object> useItem = results["use_item"] as Dictionary<string, object>;
			int itemCd = DataGetter.GetDictDataIntZ(useItem, "item_cd");
			// The server's item_message replaces the confirmation text that ItemUseSet stored.
			m_PopupMessage = DataGetter.GetDictData<string>(useItem, "item_message", false);

			// show_using_item is read only when use_item is present; it updates the player data
			// first, then the active/inactive display.
			if(results.ContainsKey("show_using_item")){
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetShowUsingItemData(results["show_using_item"] as Dictionary<string, object>);
				SetRanstarBoostInfo ();
			}
		}
		else{
			return;
		}

		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", m_PopupMessage);
	}

	void FailedItemUse(NetworkAPI_Base api){
	}

	public void OnSuccess(NetworkAPI_Base api){
	}

	public void OnError(NetworkAPI_Base api){
	}

}
