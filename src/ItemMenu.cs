/*
 * Lists the player's items, or bait items when opened from the wild hunt map, and lets the user
 * use one. OnEnable sets the title bar, swaps in the bait no-item text for that case, and calls
 * CreateItemList, which filters and sorts the items and builds the grid with SetItem as the tap
 * handler. SetItem asks for confirmation in a popup, and SendItemUseAPI sends the use request.
 * SuccessItemUse shows the result or moves to gacha, then rebuilds the list. The previous screen
 * number, m_OldScreenNo, picks the source list, the title and the return screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemMenu : OokamiBaseMenu
{
	/// <summary>
	/// Set to the confirmation text in SetItem, then replaced by the server's item_message when a
	/// use succeeds.
	/// </summary>
	string	m_PopupMessage = "";

	/// <summary>
	/// Only SetItem writes this field; the loop in CreateItemList declares its own local of the
	/// same name.
	/// </summary>
	UserItemData	data;

	private void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.OtherItemMenu );
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add(2600); // footer
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		base.OnEnable();

		// ヘッダーの設定
		SetupTitleBar(OnClickReturn);

		IconBadge idge = m_noItemObject.GetComponent<IconBadge>();
		// The bait text is set only when the badge exists and the menu was opened from the wild
		// hunt map.
		if(idge!=null && SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.QuestWildHuntMapMenu)
		{
			idge.SetText(TextGetter.Get("Quest_WildHunt_NoItemBait"),false);
		}
		CreateItemList(true);
	}

	public override void PreviousInit()
	{
		// Resize
		int footerH = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize( -footerH,footerH+15) ;
	}

	void CreateItemList(bool isSetupAnim)
	{
		List<UserItemData> user_item_list;
		if( SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo != (int)SceneManager.eScreenState.QuestWildHuntMapMenu)
		{
			user_item_list = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserItemList;
		} else {
			user_item_list = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetBiteListData();
		}
		List<UserItemData> list = new List<UserItemData>();
		for(int i = 0; i < user_item_list.Count; i++)
		{
			UserItemData data = user_item_list[i];
			// Items with show_flag off are skipped, as are items with a count of zero or less.
			if(data.m_Mastar.show_flag==false)
			{
				continue;
			}
			if(data.m_ItemCount<=0)
			{
				continue;
			}
			list.Add(data);
		}

		list.Sort((a,b)=>
		{
			// Compares b's sort_no to a's, so a larger sort_no comes first. a.Sort receives that
			// result together with b, and its return value sets the order.
			return a.Sort(b.m_Mastar.sort_no.CompareTo(a.m_Mastar.sort_no),b);
		});

		m_creator.resetEnabled = true;
		m_creator.SetSetupAnim(isSetupAnim, true);
		
		CreateList<UserItemData>(list,1,SetItem);
		ChkNoItems(m_creator);
	}

	void SetItem(object param)
	{
		object obj = (param as SetItemItem).GetParameter();
		data = (UserItemData)obj;
		
		MasterItem.MasterItemData mst = data.m_Mastar;
		if(mst==null) return;

		string txt = string.Format(TextGetter.Get("OtherItem_ItemUseText"), mst.name);
		m_PopupMessage = txt;
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "ItemData", data );
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.btnType = BaseDialog.eBtnType.OkNg;
		entity.btnFunc = (i) =>
		{
			// Buttons 1 and 2 both send the use request and 3 does nothing; every case returns
			// true.
			switch(i)
			{
			case 1:
			case 2:
				SendItemUseAPI(mst.mst_id);
				break;
			case 3:
				break;
			}
			return true;
		};
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.ItemPopUp,entity);
	}

	//使用API
	void SendItemUseAPI(int mst_item_id)
	{
		NetworkAPI_UseItem api = new NetworkAPI_UseItem();
		Hashtable ht = new Hashtable();
		ht["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		ht["mst_item_id"] = mst_item_id.ToString();
		api.Run(ht, false, SuccessItemUse, FailedItemUse);
	}

	void SuccessItemUse(NetworkAPI_Base api)
	{
		ResponseData response = api.responce;
		Dictionary<string,object> resultDic = response.GetResult();

		// If the response has no use_item entry, no popup is shown, but the list is still rebuilt
		// below.
		if(resultDic.ContainsKey("use_item")){
			Dictionary<string,object> dictUseItem = resultDic["use_item"] as Dictionary<string,object>;
			int itemCd = DataGetter.GetDictDataIntZ(dictUseItem, "item_cd");
			m_PopupMessage = DataGetter.GetDictData<string>(dictUseItem, "item_message",false);

			switch((UserItemData.ItemCode)itemCd)
			{
			case UserItemData.ItemCode.PORTION:
				MyUserData.stPlayerData back, now;
				((NetworkAPI_UseItem)api).GetUserData(out back, out now);
				// Appends the AP line, formatted with the AP before use, the new maximum and the
				// new current AP.
				m_PopupMessage += "\n\n" + string.Format(TextGetter.Get("Format_APRecoverMsg"), back.actPt, now.maxActPt, now.actPt);
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", m_PopupMessage);
				break;
			case UserItemData.ItemCode.GACHA:
				// ガチャ遷移
				ScreenTransitions(SceneManager.eScreenState.GachaMenu2);
				break;
			case UserItemData.ItemCode.ITEM:
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", m_PopupMessage);
				break;
			default:
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", m_PopupMessage);
				break;
			}
		}

		// Rebuilds the list after every successful response so counts and emptied items update;
		// false skips the setup animation.
		CreateItemList(false);
	}

	void FailedItemUse(NetworkAPI_Base api)
	{
		// エラー処理、特になし><.
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		// Returns to the map when it was the previous screen, otherwise to the other menu.
		if(SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.QuestWildHuntMapMenu)
		{
			ScreenTransitions(SceneManager.eScreenState.QuestWildHuntMapMenu);
		}else{
			ScreenTransitions(SceneManager.eScreenState.OtherMenu);
		}
	}

	public override string GetTitleBarText()
	{
		return SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.QuestWildHuntMapMenu ? TextGetter.Get("Quest_WildHunt_BaitList") : TextGetter.Get("OtherItem_Item");
	}
}
