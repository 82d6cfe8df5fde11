/*
 * Shows guild battle members as a scrolling grid in a popup, and tapping a member asks for
 * confirmation before sending that member a yell over the network and rebuilding the grid from the
 * reply. Init reads "MemberList" and an optional "MemberStatusInfo" from the Hashtable in exParam.
 * When status info is present, OnRefresh takes the player's own entry out of the list and shows it
 * in a separate container above a block of count labels. Init stacks the title, own row, info
 * block and scroll list from the top down, then sizes the clip region to a capped number of rows.
 * A switch button flips every entry between two display modes, and the switch is applied again
 * after each refresh.
 */
using UnityEngine;

public class GuildInspirationDialog : SubDialog
{
	private enum eLabel
	{
		LoginCount,
		Vanguard,
		Support,
		Interference,
		ReInforcement,
		Inspiration,
		InspirationCount,
		Num
	}

	public enum eResult
	{
		None = -1,
		Close,
		GPCure,
		Num
	}

	/// <summary>
	/// Only the inspiration count can change after construction, and UpdateInspiration reloads it
	/// from GuildDataManager.GetYellCount; the other values keep what the constructor was given.
	/// </summary>
	public class MemberStatusInfo
	{
		public int m_VanguardNum { get; private set; }

		public int m_VanguardNumMax { get; private set; }

		public int m_SupportNum { get; private set; }

		public int m_InterferenceNum { get; private set; }

		public int m_ReInforcementNum { get; private set; }

		public int m_InspirationNum { get; private set; }

		public int m_InspirationNumMax { get; private set; }

		public string m_strLogin { get; private set; }

		public MemberStatusInfo(int vanguard_num, int vanguard_num_max, int support_num, int interference_num, int reinforcement_num, int inspiration_num, int inspiration_num_max, string login_text)
		{
			m_VanguardNum = vanguard_num;
			m_VanguardNumMax = vanguard_num_max;
			m_SupportNum = support_num;
			m_InterferenceNum = interference_num;
			m_ReInforcementNum = reinforcement_num;
			m_InspirationNum = inspiration_num;
			m_InspirationNumMax = inspiration_num_max;
			m_strLogin = login_text;
		}

		public void UpdateInspiration()
		{
			m_InspirationNum = GuildDataManager.GetYellCount();
		}
	}

	[SerializeField]
	private UnityEngine.GameObject m_rootObj;

	[SerializeField]
	private UnityEngine.GameObject m_rootInfo;

	[SerializeField]
	private GuildBattleInspirationGridListItemContainer m_prefab;

	[SerializeField]
	private ScrollListCreator m_creator;

	[SerializeField]
	private UIScrollView m_ScrollView;

	[SerializeField]
	private UIPanel m_ScrollViewPanel;

	[SerializeField]
	private UIScrollBar m_ScrollBar;

	[SerializeField]
	private DecorationUI m_decoWindow;

	[SerializeField]
	private UISprite m_foreground;

	[SerializeField]
	private UISprite m_background;

	/// <summary>
	/// Indexed by eLabel, so the seven slots line up with the entries before Num.
	/// </summary>
	[SerializeField]
	private UILabel[] m_Labels = new UILabel[7];

	[SerializeField]
	private UILabel m_lblInspirationMessage;

	/// <summary>
	/// Taken from the clip region before Init resizes it, so it holds the height of a single row
	/// and serves as the unit for the row-based sizing.
	/// </summary>
	private int m_nTmpScrollViewHeight;

	/// <summary>
	/// Made once from the same prefab as the grid items and used only while the info block is
	/// active.
	/// </summary>
	private GuildBattleInspirationGridListItemContainer m_MyUnitItemContainer;

	private System.Collections.Generic.List<GuildBattleInspirationGridItem.InitData> m_InitList;

	private GuildBattleInspirationGridItem.InitData m_MyInitData;

	private GuildInspirationDialog.MemberStatusInfo m_Info;

	private bool m_isInit = true;

	/// <summary>
	/// m_isDefaultMode keeps the mode read at Init from the first entry, and m_isHpGpMode tracks
	/// the current state of the switch.
	/// </summary>
	private bool m_isDefaultMode = true;

	private bool m_isHpGpMode = true;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		// Must run before the clip region is resized further down this method.
		m_nTmpScrollViewHeight = (int)m_ScrollViewPanel.baseClipRegion.w;
		System.Collections.Hashtable hashtable = param.exParam as System.Collections.Hashtable;
		m_InitList = (hashtable["MemberList"] as System.Collections.Generic.List<GuildBattleInspirationGridItem.InitData>);
		// The first entry sets the starting mode, so an empty MemberList throws here.
		m_isDefaultMode = (m_isHpGpMode = m_InitList[0].isDisplayHpGp);
		if (hashtable.ContainsKey("MemberStatusInfo"))
		{
			// The null check creates the own-row container at most once, even if Init runs again.
			if (m_MyUnitItemContainer == null)
			{
				m_MyUnitItemContainer = (UnityEngine.Object.Instantiate(m_prefab) as GuildBattleInspirationGridListItemContainer);
				m_MyUnitItemContainer.transform.AttachParent(m_rootObj);
				m_MyUnitItemContainer.SetActive(true);
			}
			m_Info = (hashtable["MemberStatusInfo"] as GuildInspirationDialog.MemberStatusInfo);
			m_rootInfo.SetActive(true);
			SetText(eLabel.LoginCount, m_Info.m_strLogin);
			SetText(eLabel.Vanguard, m_Info.m_VanguardNum + "/" + m_Info.m_VanguardNumMax);
			SetText(eLabel.Support, m_Info.m_SupportNum.ToString());
			SetText(eLabel.Interference, m_Info.m_InterferenceNum.ToString());
			SetText(eLabel.ReInforcement, m_Info.m_ReInforcementNum.ToString());
			SetText(eLabel.Inspiration, m_Info.m_InspirationNum + "/" + m_Info.m_InspirationNumMax);
			SetText(eLabel.InspirationCount, TextGetter.Get("Guild_Battle_Member_Popup_InspirationCount"));
			lbTitle.text = TextGetter.Get("Guild_Battle_Member_Popup_Title");
			lbMessage.gameObject.SetActive(false);
			m_lblInspirationMessage.text = TextGetter.Get("Guild_Battle_Member_Popup_Energize_Message");
		}
		else
		{
			// When the battle code is 11, the title shows whether the listed members' guild
			// matches the player's guild (blue title) or not (red title); otherwise the enemy
			// title is used.
			if (SingletonMonoBehaviour<GuildBattleManager>.Instance != null && SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == 11)
			{
				lbTitle.text = ((SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() != m_InitList[0].memberData.m_nGuildId) ? TextGetter.Get("Guild_Battle_Member_Red_Popup_Title") : TextGetter.Get("Guild_Battle_Member_Blue_Popup_Title"));
			}
			else
			{
				lbTitle.text = TextGetter.Get("Guild_Battle_Member_Popup_Enemy_Title");
			}
			m_lblInspirationMessage.gameObject.SetActive(false);
			lbMessage.gameObject.SetActive(false);
			m_rootInfo.SetActive(false);
		}
		m_creator.SetSetupAnim(false);
		// Layout starts at -50 and moves down: each visible element is placed at posY, which is
		// then lowered by that element's height plus a gap.
		float posY = -50f;
		lbTitle.transform.SetPosY(posY);
		posY -= (lbTitle.height + 20);
		if (lbMessage.gameObject.activeSelf)
		{
			lbMessage.transform.SetPosY(posY);
			posY -= (lbMessage.height + 20);
		}
		int rowCount = m_InitList.Count;
		if (m_rootInfo.activeSelf && m_MyUnitItemContainer != null)
		{
			m_MyUnitItemContainer.transform.SetPosY(posY);
			posY -= (m_MyUnitItemContainer.GetCollSize().y + 15f);
			// The player's own entry is shown above the scroll list, so it does not count toward
			// the rows inside it.
			rowCount--;
			m_rootInfo.transform.SetPosY(posY);
			// Moves posY past the info block by a fixed 78 units.
			posY -= 78f;
		}
		m_creator.transform.SetPosY(posY);
		// At most 3 rows are shown with the info block and 4 without. For example, 6 members with
		// info gives rowCount = 5 and 3 visible rows; at 100 per row the clip becomes 300.
		int maxVisibleRows = (!m_rootInfo.activeSelf) ? 4 : 3;
		int visibleRows = (rowCount < maxVisibleRows) ? rowCount : maxVisibleRows;
		int extraRowsHeight = (visibleRows - 1) * m_nTmpScrollViewHeight;
		UnityEngine.Vector4 baseClipRegion = m_ScrollViewPanel.baseClipRegion;
		// With one row or none, the clip region keeps its original size. With three rows of 100, w
		// becomes 300, the clip offset becomes -150 so the top row starts at the top, and both
		// sprites shrink by twice the vertical softness.
		if (visibleRows >= 2)
		{
			baseClipRegion.w = (float)(extraRowsHeight + m_nTmpScrollViewHeight);
			m_ScrollViewPanel.baseClipRegion = baseClipRegion;
			UnityEngine.Vector2 clipOffset = m_ScrollViewPanel.clipOffset;
			clipOffset.y = (0f - baseClipRegion.w) / 2f;
			m_ScrollViewPanel.clipOffset = clipOffset;
			m_foreground.height = m_background.height = (int)baseClipRegion.w - (int)(m_ScrollViewPanel.clipSoftness.y * 2f);
		}
		// posY is negative here, so this is the total window height. For example, posY = -200 and w
		// = 300 give 530; the root then moves up by half of that (265).
		int height = (int)System.Math.Abs(posY - baseClipRegion.w - 30f);
		m_rootObj.transform.SetPosY(height >> 1);
		// The decoration window is only rebuilt when the height actually changes.
		Rebuilding(height);
		// OnRefresh both removes the player's own entry and builds the grid, so Init depends on it
		// for the first fill.
		OnRefresh(m_InitList);
	}

	public override void SetSize(UnityEngine.Vector2 size)
	{
	}

	public override int SetDepth(int index, ePopupKind kind = ePopupKind.Normal)
	{
		int result = base.SetDepth(index, kind);
		// The coroutine runs on MenuManager rather than on this dialog, and it is given the depth
		// just above the one the base class returns.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnSetupDepth(result + 1));
		return result;
	}

	private void Rebuilding(int height)
	{
		if (height != m_decoWindow.height)
		{
			m_decoWindow.height = height;
			m_decoWindow.Rebuilding();
		}
	}

	/// <summary>
	/// Waits one frame at a time until the list creator reports it is finished, because
	/// repositioning before then would act on items that do not exist yet. The soft vertical edge
	/// is set only when the scroll view is enabled.
	/// </summary>
	private System.Collections.IEnumerator OnSetupDepth(int depth)
	{
		while (!m_creator.initFinish)
		{
			yield return null;
		}
		m_creator.Reposition();
		m_creator.GetScrollView().UpdatePosition();
		if (m_ScrollView.enabled)
		{
			m_ScrollViewPanel.clipSoftness = new UnityEngine.Vector2(0f, 10f);
		}
	}

	/// <summary>
	/// On a yes answer, a yell is sent to the tapped user's id. On success, the grid is rebuilt
	/// from the list GuildBattleManager makes from the response; on an error, the grid is left as
	/// it was.
	/// </summary>
	private void OnTapGridItem(object param)
	{
		GuildBattleInspirationGridItem item = param as GuildBattleInspirationGridItem;
		OokamiSoundManager.PlaySeTap();
		string userName = item.GetUserName();
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_Battle_Member_Popup_Energize_Title"), string.Format(TextGetter.Get("Guild_Battle_Member_Popup_Energize_Act_Message"), userName), delegate
		{
			new NetworkAPI_BattleSendYell().Run(item.m_lUsrUserId, delegate(NetworkAPI_Base yell_result)
			{
				if (!yell_result.IsError())
				{
					OnRefresh(SingletonMonoBehaviour<GuildBattleManager>.Instance.CreateInspirationInitList(yell_result.responce.GetResult()));
				}
			});
			return true;
		});
	}

	private void SetText(eLabel ekind, string text)
	{
		m_Labels[(int)ekind].text = text;
	}

	public void OnCreateList(GuildBattleInspirationGridItem.InitData myInitData, System.Collections.Generic.List<GuildBattleInspirationGridItem.InitData> initList)
	{
		if (m_rootInfo.activeSelf)
		{
			m_MyUnitItemContainer.OnUpdate(myInitData);
		}
		// m_isInit is passed by reference, so MenuManager.CreateList can change it between calls.
		MenuManager.CreateList(m_creator, m_prefab, ref m_isInit, initList, 1, OnTapGridItem);
	}

	/// <summary>
	/// Only the first entry that matches the player's user id is removed, and that removal changes
	/// the caller's list. If no entry matches, m_MyInitData keeps its previous value. The
	/// inspiration label is reloaded from GuildDataManager on every refresh.
	/// </summary>
	public void OnRefresh(System.Collections.Generic.List<GuildBattleInspirationGridItem.InitData> initList)
	{
		if (m_rootInfo.activeSelf)
		{
			long usrUserId = GuildDataManager.GetUsrUserId();
			for (int i = 0; i < initList.Count; i++)
			{
				if (initList[i].memberData.m_nUsrUserId == usrUserId)
				{
					m_MyInitData = initList[i];
					initList.RemoveAt(i);
					break;
				}
			}
			m_Info.UpdateInspiration();
			SetText(eLabel.Inspiration, m_Info.m_InspirationNum + "/" + m_Info.m_InspirationNumMax);
		}
		m_InitList = initList;
		OnCreateList(m_MyInitData, initList);
		// The entries are shown as given, so when the switch differs from the mode read at Init,
		// DisplayChange converts them again.
		if (m_isHpGpMode != m_isDefaultMode)
		{
			DisplayChange();
		}
	}

	/// <summary>
	/// DisplayChange returns new data, which replaces each stored entry. Grid item i is updated
	/// from m_InitList[i], so the list order must match the order of the grid items.
	/// </summary>
	private void DisplayChange()
	{
		if (m_rootInfo.activeSelf)
		{
			m_MyInitData = m_MyInitData.DisplayChange(m_isHpGpMode);
			m_MyUnitItemContainer.OnUpdate(m_MyInitData);
		}
		for (int i = 0; i < m_InitList.Count; i++)
		{
			m_InitList[i] = m_InitList[i].DisplayChange(m_isHpGpMode);
			BaseListItemContainer listItem = m_creator.GetListItem(i);
			(listItem as GuildBattleInspirationGridListItemContainer).OnUpdate(m_InitList[i]);
		}
	}

	public void OnClickDisplaySwitch()
	{
		OokamiSoundManager.PlaySeOk();
		m_isHpGpMode = !m_isHpGpMode;
		DisplayChange();
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		// code comes from the base dialog and tells MenuManager which popup to close.
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
	}
}
