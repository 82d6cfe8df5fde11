/*
 * Builds a sell confirmation dialog from a List<stTradeInItem> passed as exParam. Init sums the
 * coin and princess-coin totals, finds the highest rarity warning, takes the title text and row
 * prefab from the first item's cd, and prints current against resulting balances. It then groups
 * the items' usrItem values into grid rows through CreateList, resizes the clip region and window
 * to the row count, and starts coroutines that enable or hide scrolling and reset the list
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeInDialog : SubDialog
{
	/// <summary>
	/// One sellable entry: cd selects the category, coin and pcoin are what selling it adds, and
	/// usrItem is the record shown in the list, read as a Hashtable for Food and as UserCoreData
	/// for Core.
	/// </summary>
	public struct stTradeInItem
	{
		public BaseItem item;

		public int cd;

		public int coin;

		public int pcoin;

		public object usrItem;
	}

	private enum eRarityType
	{
		None,
		Rare,
		UltraRare
	}

	/// <summary>
	/// List height cap before the no-warning layout adds CONST_NOT_R_DIFF, so 284 grows to 344 when
	/// no rarity warning is shown.
	/// </summary>
	private const int CONST_MAX_WINDOW_HEIGHT = 284;

	private const int CONST_NOT_R_DIFF = 60;

	[SerializeField]
	private GameObject m_spriteRoot;

	[SerializeField]
	private LoadIcon[] m_icons;

	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private UISprite m_leftSprite;

	[SerializeField]
	private UILabel m_leftLabel;

	/// <summary>
	/// Guards SetSize so only its first call resizes the window.
	/// </summary>
	private bool isSetSize;

	[SerializeField]
	private GameObject m_ScrollView;

	[SerializeField]
	private GameObject m_Grid;

	[SerializeField]
	private GameObject m_ScrollBar;

	[SerializeField]
	private GameObject m_iconPrefab;

	[SerializeField]
	protected ScrollListCreator m_creator;

	protected BaseListItemContainer m_PrefabItems;

	[SerializeField]
	protected BaseListItemContainer m_UnitPrefab;

	[SerializeField]
	protected BaseListItemContainer m_CorePrefab;

	[SerializeField]
	protected BaseListItemContainer m_MaterialPrefab;

	[SerializeField]
	private BaseListItemContainer m_AccessoryPrefab;

	[SerializeField]
	private BaseListItemContainer m_FoodPrefab;

	[SerializeField]
	private UIScrollView m_uiScrollView;

	[SerializeField]
	private UIPanel m_uiScrollViewPanel;

	[SerializeField]
	private UIScrollBar m_uiScrollBar;

	[SerializeField]
	private UISprite m_sprForeground;

	[SerializeField]
	private UISprite m_sprBackground;

	[SerializeField]
	private DecorationUI m_decWindow;

	private bool m_IsScroll;

	/// <summary>
	/// Row count from the last CreateList call, used to size the clip region.
	/// </summary>
	private int m_nGridNum;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		callback = param.btnFunc;
		List<stTradeInItem> list = param.exParam as List<stTradeInItem>;
		int totalCoin = 0;
		int totalPrincessCoin = 0;
		int sellCount = 0;
		int maxListHeight = CONST_MAX_WINDOW_HEIGHT;
		eRarityType warnRarity = eRarityType.None;
		// warnRarity only rises: rarity 5 or more sets UltraRare and stops further rarity checks,
		// 3 or 4 sets Rare, and lower values leave it alone. sellCount keeps the value from the
		// last Food item whose Hashtable has the key.
		foreach (stTradeInItem item in list)
		{
			totalCoin += item.coin;
			totalPrincessCoin += item.pcoin;
			if (item.cd == (int)OokamiConst.ePresentCd.Food)
			{
				Hashtable hashtable = item.usrItem as Hashtable;
				if (hashtable.ContainsKey("sellCount"))
				{
					sellCount = (int)hashtable["sellCount"];
				}
			}
			if (warnRarity == eRarityType.UltraRare)
			{
				continue;
			}
			// Items with no BaseItem count as rarity 0 unless they are cores, whose rarity comes
			// from the core master data.
			int rarity = 0;
			if (item.item == null)
			{
				if (item.cd == (int)OokamiConst.ePresentCd.Core)
				{
					UserCoreData userCoreData = item.usrItem as UserCoreData;
					rarity = userCoreData.MasterData.rarity;
				}
			}
			else
			{
				rarity = item.item.rarity;
			}
			if (rarity >= 5)
			{
				warnRarity = eRarityType.UltraRare;
			}
			else if (rarity > 2)
			{
				warnRarity = eRarityType.Rare;
			}
		}
		m_IsScroll = list.Count > 10;
		if (param.exParam != null)
		{
			string currencyName = string.Empty;
			// Title, currency text and cell prefab come from the first item only. An unlisted cd
			// leaves currencyName empty and m_PrefabItems unchanged.
			stTradeInItem firstItem = list[0];
			int cd = firstItem.cd;
			switch (cd)
			{
			case (int)OokamiConst.ePresentCd.Unit:
				currencyName = TextGetter.Get("Currency_Unit");
				m_PrefabItems = m_UnitPrefab;
				break;
			case (int)OokamiConst.ePresentCd.Material:
				currencyName = TextGetter.Get("Currency_Material");
				m_PrefabItems = m_MaterialPrefab;
				break;
			case (int)OokamiConst.ePresentCd.Food:
				currencyName = TextGetter.Get("Currency_ExMaterial");
				m_PrefabItems = m_FoodPrefab;
				break;
			case (int)OokamiConst.ePresentCd.Accessory:
				currencyName = TextGetter.Get("Currency_PrincessAccessories_Equipment");
				m_PrefabItems = m_AccessoryPrefab;
				break;
			case (int)OokamiConst.ePresentCd.Core:
				currencyName = TextGetter.Get("Currency_Core");
				m_PrefabItems = m_CorePrefab;
				break;
			}
			string format = TextGetter.Get((warnRarity == eRarityType.Rare) ? "Message_TradeInUnitMessageWithinR" : "Message_TradeInUnitMessageWithinSR");
			// The warning label is filled in red only for unit or core lists holding a Rare or
			// UltraRare item, with UltraRare using SetLabelM and Rare SetLabelSForDialog.
			// Otherwise the message moves 60 on y and CONST_NOT_R_DIFF of height passes from the
			// window to the list.
			if ((list[0].cd == (int)OokamiConst.ePresentCd.Unit || list[0].cd == (int)OokamiConst.ePresentCd.Core) && warnRarity == eRarityType.UltraRare)
			{
				OokamiUtil.SetLabelM(m_label, string.Format(format, currencyName), UtilColor.PointUpRed);
			}
			else if ((list[0].cd == (int)OokamiConst.ePresentCd.Unit || list[0].cd == (int)OokamiConst.ePresentCd.Core) && warnRarity == eRarityType.Rare)
			{
				OokamiUtil.SetLabelSForDialog(m_label, string.Format(format, currencyName), UtilColor.PointUpRed);
			}
			else
			{
				lbMessage.transform.AddPosY(60f);
				m_decWindow.height -= CONST_NOT_R_DIFF;
				maxListHeight += CONST_NOT_R_DIFF;
			}
			// Three balance layouts: Food also shows sellCount, non-unit lists or units without
			// princess coins show coins only, and units with princess coins show both currencies
			// and raise the sprite root by 25.
			if (list[0].cd == (int)OokamiConst.ePresentCd.Food)
			{
				int coin = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin();
				int coinAfter = OokamiConst.AdjustMaxCoins(coin, totalCoin);
				OokamiUtil.SetLabelSForDialog(lbMessage, string.Format(TextGetter.Get("DialogMessage_SellConfirm3"), currencyName, LeadingZeroToClearColor(0), LeadingZeroToClearColor(sellCount, coin.ToString().Length), LeadingZeroToClearColor(coin), LeadingZeroToClearColor(coinAfter, coin.ToString().Length)));
			}
			else if (list[0].cd != (int)OokamiConst.ePresentCd.Unit || totalPrincessCoin == 0)
			{
				int coin = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin();
				int coinAfter = OokamiConst.AdjustMaxCoins(coin, totalCoin);
				OokamiUtil.SetLabelSForDialog(lbMessage, string.Format(TextGetter.Get("DialogMessage_SellConfirm"), currencyName, LeadingZeroToClearColor(coin), LeadingZeroToClearColor(coinAfter, coin.ToString().Length)));
			}
			else
			{
				int coin = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin();
				int princessCoin = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetPrincessCoin();
				int coinAfter = OokamiConst.AdjustMaxCoins(coin, totalCoin);
				// Both after-sale values share one width so their digits line up: the length of
				// coinAfter, or the length of the princess balance after selling when the
				// princess-coin total has more digits. For example, coinAfter 1500 and a total of
				// 20000 use the width of princessCoin + 20000.
				int afterDigits = coinAfter.ToString().Length;
				if (totalPrincessCoin.ToString().Length > afterDigits)
				{
					int princessCoinAfter = princessCoin + totalPrincessCoin;
					afterDigits = princessCoinAfter.ToString().Length;
				}
				OokamiUtil.SetLabelSForDialog(lbMessage, string.Format(TextGetter.Get("DialogMessage_SellConfirm2"), currencyName, LeadingZeroToClearColor(coin), LeadingZeroToClearColor(coinAfter, afterDigits), LeadingZeroToClearColor(princessCoin), LeadingZeroToClearColor(princessCoin + totalPrincessCoin, afterDigits)));
				m_spriteRoot.transform.AddPosY(25f);
			}
			OokamiUtil.SetLabelL(lbTitle, string.Format(TextGetter.Get("PopupTitle_TradeIn"), currencyName));
		}
		m_creator.SetPageProcEnabled(true);
		m_creator.SetSetupAnim(false, true);
		List<object> userItems = new List<object>();
		// The grid receives only usrItem values; the BaseItem and coin fields are used only in
		// this method.
		for (int i = 0; i < list.Count; i++)
		{
			userItems.Add(list[i].usrItem);
		}
		CreateList(userItems, OokamiConst.CNT_GRID_LENGTH_NORMAL);
		if (param.exParam != null)
		{
			// Row height falls back to 100 when there is no first row. For example, 100 per row, 4
			// rows and a cap of 284 give listHeight 400 and a clip height of 284 plus the panel's
			// clip softness y.
			int rowHeight = 100;
			if (m_creator.GetListItem(0) != null)
			{
				rowHeight = (int)m_creator.GetListItem(0).GetCollSize().y;
			}
			int listHeight = Math.Abs(rowHeight * m_nGridNum);
			int clipSoftness = (int)m_uiScrollViewPanel.clipSoftness.y;
			int clipHeight = Math.Min(listHeight, maxListHeight) + clipSoftness;
			Vector4 baseClipRegion = m_uiScrollViewPanel.baseClipRegion;
			int oldClipHeight = (int)baseClipRegion.w;
			baseClipRegion.w = clipHeight;
			m_uiScrollViewPanel.baseClipRegion = baseClipRegion;
			Vector2 clipOffset = m_uiScrollViewPanel.clipOffset;
			clipOffset.y = -(clipHeight >> 1);
			m_uiScrollViewPanel.clipOffset = clipOffset;
			// Whatever the clip region gained or lost is added to the decorated window, and the
			// message and warning labels shift down by the same amount so they stay below the
			// list.
			int clipHeightChange = clipHeight - oldClipHeight;
			m_decWindow.height += clipHeightChange;
			m_decWindow.Rebuilding();
			lbMessage.transform.localPosition = new Vector3(topLayout.transform.localPosition.x, lbMessage.transform.localPosition.y - (float)clipHeightChange);
			m_label.transform.SetPos(new Vector3(0f, m_label.transform.localPosition.y - (float)clipHeightChange));
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnScrollViewSetup(listHeight, maxListHeight));
		}
	}

	private IEnumerator OnScrollViewSetup(int list_height, int max_height)
	{
		// A list taller than the cap fixes both sprites at the cap and turns on scrolling from the
		// top. A shorter list hides the scroll bar, which later makes SetDepth remove the clip
		// softness.
		if (list_height > max_height)
		{
			m_sprBackground.height = max_height;
			m_sprForeground.height = max_height;
			m_uiScrollView.enabled = true;
			m_uiScrollBar.alpha = 1f;
			m_uiScrollBar.value = 0f;
		}
		else
		{
			m_uiScrollBar.gameObject.SetActive(false);
			m_uiScrollView.enabled = false;
		}
		// Scroll bars are recalculated one frame after the sizes and enabled states above change.
		yield return null;
		m_uiScrollView.UpdateScrollbars();
	}

	public override int SetDepth(int index, BasePopup.ePopupKind kind = BasePopup.ePopupKind.Normal)
	{
		int depth = base.SetDepth(index, kind);
		// The scroll panel sits one depth above the dialog, so the list draws over it.
		m_uiScrollViewPanel.depth = depth + 1;
		m_uiScrollBar.value = 0f;
		if (!m_uiScrollBar.gameObject.activeSelf)
		{
			m_uiScrollViewPanel.clipSoftness = Vector2.zero;
		}
		return depth;
	}

	protected void CreateList<T>(List<T> dataList, int culumn, Action<object> actionTap = null, Action<object> actionLongTap = null)
	{
		List<ScrollListCreator.stListItem> list = new List<ScrollListCreator.stListItem>();
		ScrollListCreator.stListItem stListItem = null;
		for (int i = 0; i < dataList.Count; i++)
		{
			// Every culumn items starts a new row, so 12 items in 5 columns give rows of 5, 5 and
			// 2, and m_nGridNum becomes 3.
			if (i % culumn == 0)
			{
				stListItem = new ScrollListCreator.stListItem(m_PrefabItems, new ArrayList(), true);
				list.Add(stListItem);
			}
			((ArrayList)stListItem.param).Add(dataList[i]);
		}
		m_creator.StartInit(list);
		m_nGridNum = list.Count;
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(IntervalSetup());
	}

	private IEnumerator IntervalSetup()
	{
		yield return new WaitForSeconds(0.1f);
		m_creator.resetEnabled = true;
		m_creator.ResetPos();
	}

	public static string LeadingZeroToClearColor(int coin, int length = 9)
	{
		// Pads coin to length digits, then passes the leading zeros to ChangeColorToString with a
		// fully transparent colour so numbers keep a fixed width. For example, 1234 with length 9
		// gives 000001234: 00000 goes transparent and 1234 stays visible. Zero is all zeros, so
		// the whole string goes into the transparent part. A minus sign counts as the first digit,
		// which leaves nothing transparent.
		string format = "{0:D" + length + "}";
		string text = string.Format(format, coin);
		string[] parts = new string[2] { string.Empty, string.Empty };
		int firstDigitIndex = -1;
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] != '0' && firstDigitIndex == -1)
			{
				firstDigitIndex = i;
			}
			if (firstDigitIndex == -1)
			{
				parts[0] += text[i];
			}
			else
			{
				parts[1] += text[i];
			}
		}
		parts[0] = NGUIColorFormatUtil.ChangeColorToString(parts[0], new Color32(0, 0, 0, 0));
		return parts[0] + parts[1];
	}

	public override void SetSize(Vector2 size)
	{
		if (!isSetSize)
		{
			isSetSize = true;
			window.SetDimensions((int)size.x, (int)size.y);
		}
	}

	/// <summary>
	/// OK reports 0 with the OK sound, and NG reports 1 with the cancel sound.
	/// </summary>
	public void OnClickOk()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(0);
	}

	public void OnClickNg()
	{
		OokamiSoundManager.PlaySeCancel();
		OnClick(1);
	}
}
