/*
 * Drives a sliding panel that lists arcana in two paged carousels, one for regular use and one for
 * support use. OnInit clears the page marks, parks the root off-screen and starts CreateList,
 * which splits each arcana list into pages of four and hands them to a CenterRoot. OnSlideIn and
 * OnSlideOut tween the root in and out. Opening selects the carousel that matches the player's
 * unit kind through OnChange, which swaps scroll views and rebuilds the page marks. While open,
 * Update redraws mana and GP only when the polled values differ from the cached ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildBattleArcanaPanel : MonoBehaviour
{
	/// <summary>
	/// Regular and Support double as indexes 0 and 1 into m_ScrollViews and m_CenterRoots, so their
	/// order must match those arrays.
	/// </summary>
	private enum eSelectType
	{
		Regular,
		Support,
		Num
	}

	/// <summary>
	/// Position the root is reset to on init; sliding out tweens to -640 instead.
	/// </summary>
	private const float CONST_START_POS_X = -700f;

	[SerializeField]
	private GameObject m_objRoot;

	[SerializeField]
	private GameObject m_rootMark;

	[SerializeField]
	private GameObject m_objSelectMark;

	[SerializeField]
	private GameObject m_btnScrollView;

	[SerializeField]
	private GameObject m_objIconBadge;

	[SerializeField]
	private ICenterItem m_prefabItem;

	[SerializeField]
	private UILabel m_lblGP;

	[SerializeField]
	private UISlider m_uiGpBar;

	[SerializeField]
	private UISprite m_sprArcanaType;

	[SerializeField]
	private UISprite m_prefabMark;

	[SerializeField]
	private UISprite m_sprSlotBg;

	[SerializeField]
	private GameObject[] m_objManaIcons;

	[SerializeField]
	private UIScrollView[] m_ScrollViews = new UIScrollView[2];

	/// <summary>
	/// One carousel per eSelectType; OnChange's 1 - index swap assumes exactly two entries here and
	/// in m_ScrollViews.
	/// </summary>
	[SerializeField]
	private CenterRoot[] m_CenterRoots = new CenterRoot[2];

	private eSelectType m_eSelectType;

	private bool m_isOpen;

	/// <summary>
	/// Mana and GP values last drawn; Update compares them against the manager to skip redundant
	/// redraws.
	/// </summary>
	private int m_nTmpManaCount;

	private int m_nTmpGp;

	/// <summary>
	/// When set, GP, mana and the arcana lists come from this unit (by its user id); when null,
	/// they come from the player's own data in GuildBattleManager.
	/// </summary>
	private GuildBattleUnitInfo m_info;

	/// <summary>
	/// One mark sprite per page of the shown carousel, created in OnSetupMark and destroyed only in
	/// OnInit.
	/// </summary>
	private List<UISprite> m_sprMarkSlotList = new List<UISprite>();

	private void Start()
	{
	}

	private void Update()
	{
		// Nothing runs while the panel is closed or when neither mana nor GP has changed,
		// including the tutorial scroll toggling further down.
		if (!m_isOpen || (m_nTmpManaCount == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowManaPoint() && m_nTmpGp == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowGp()))
		{
			return;
		}
		RefreshManaIcon();
		if (m_info != null)
		{
			m_nTmpGp = m_info.m_BattleUnit.m_nGpPoint;
			m_lblGP.text = m_nTmpGp + "/" + SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMaxGp();
			m_uiGpBar.value = (float)m_nTmpGp / (float)SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMaxGp();
		}
		else
		{
			m_nTmpGp = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowGp();
			m_lblGP.text = m_nTmpGp + "/" + SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMaxGp();
			// Without a unit info, the bar uses the unit data's own rate instead of dividing by
			// max GP.
			m_uiGpBar.value = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData().GetGpRate();
		}
		if (!SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance)
		{
			return;
		}
		// During an active tutorial both scroll views are disabled so the player cannot swipe, and
		// they are re-enabled once the tutorial ends.
		for (int i = 0; i < m_ScrollViews.Length; i++)
		{
			if (m_ScrollViews[i].enabled && SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.isTutorial)
			{
				m_ScrollViews[i].enabled = false;
			}
			else if (!m_ScrollViews[i].enabled && !SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.isTutorial)
			{
				m_ScrollViews[i].enabled = true;
			}
		}
	}

	/// <summary>
	/// Passing null keeps any previously assigned unit info rather than clearing it.
	/// </summary>
	public void OnInit(GuildBattleUnitInfo info = null)
	{
		if (info != null)
		{
			m_info = info;
		}
		m_isOpen = false;
		for (int i = 0; i < m_sprMarkSlotList.Count; i++)
		{
			if (m_sprMarkSlotList[i] != null)
			{
				Object.Destroy(m_sprMarkSlotList[i].gameObject);
			}
		}
		m_sprMarkSlotList.Clear();
		// The running slide tween is stopped first so it cannot move the root after the reset.
		iTween.Stop(m_objRoot);
		m_objRoot.transform.SetPosX(CONST_START_POS_X);
		m_objRoot.gameObject.SetActive(false);
		// The coroutine runs on MenuManager, so it does not depend on this panel's objects being
		// active.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateList());
	}

	private IEnumerator CreateList()
	{
		for (int bi = 0; bi < m_CenterRoots.Length; bi++)
		{
			// Carousel 0 gets the regular-use arcana and carousel 1 the support-use arcana.
			GuildBattleConst.eBitStatus bit = ((bi == 0) ? GuildBattleConst.eBitStatus.ArcanaUseRegularMask : GuildBattleConst.eBitStatus.ArcanaUseSupportMask);
			List<GuildBattleArcanaList> use_arcana_list = (m_info != null) ? SingletonMonoBehaviour<GuildBattleManager>.Instance.GetArcanaDicList(m_info.m_nUsrUserId, bit) : SingletonMonoBehaviour<GuildBattleManager>.Instance.GetArcanaList(bit);
			List<ICenterItem.stCenterItem> initItem = new List<ICenterItem.stCenterItem>();
			// Ceiling of count / 4, e.g. 9 arcana gives 8 / 4 + 1 = 3 pages of 4, 4 and 1; an
			// empty list gives 1, but that page comes out empty and the break below leaves zero
			// items.
			int page_num = (use_arcana_list.Count - 1) / 4 + 1;
			int key = 0;
			for (int j = 0; j < page_num; j++)
			{
				List<GuildBattleArcanaList> item_list = new List<GuildBattleArcanaList>();
				for (int k = 0; k < 4; k++)
				{
					if (key >= use_arcana_list.Count)
					{
						break;
					}
					item_list.Add(use_arcana_list[key]);
					key++;
				}
				if (item_list.Count <= 0)
				{
					break;
				}
				// The unit info is passed to items only in single battle; otherwise they receive
				// null.
				GuildBattleArcanaPanelCenterItem.InitData data = new GuildBattleArcanaPanelCenterItem.InitData(item_list, OnCallbackCenterItem, SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle() ? m_info : null);
				ICenterItem.stCenterItem item = new ICenterItem.stCenterItem(m_prefabItem, data, j, null);
				initItem.Add(item);
			}
			CenterRoot center = m_CenterRoots[bi];
			center.Init(initItem, initItem.Count > 2, false, 5f, 0);
			center.callback = OnChangeSelect;
		}
		// Waits until every carousel reports its initialisation finished before the coroutine
		// ends.
		for (int i = 0; i < m_CenterRoots.Length; i++)
		{
			CenterRoot center = m_CenterRoots[i];
			while (!center.m_isInitFinish)
			{
				yield return null;
			}
		}
	}

	public void OnSlideIn()
	{
		// -1 makes the caches differ from the real counts, so the next open frame redraws.
		m_nTmpGp = -1;
		m_nTmpManaCount = -1;
		OnAnime(true);
	}

	public void OnSlideOut()
	{
		OnAnime(false);
	}

	private void RefreshManaIcon()
	{
		if (m_info != null)
		{
			m_nTmpManaCount = m_info.m_BattleUnit.m_nManaPoint;
		}
		else
		{
			m_nTmpManaCount = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowManaPoint();
		}
		for (int i = 0; i < m_objManaIcons.Length; i++)
		{
			// For example, 3 mana with 5 icons shows icons 0 to 2 and hides 3 and 4.
			m_objManaIcons[i].SetActive(i < m_nTmpManaCount);
		}
	}

	private void OnCallbackCenterItem(GuildBattleArcanaPanelButton.CallbackInfo info)
	{
		switch (info.kind)
		{
		case GuildBattleArcanaPanelButton.eCallbackKind.Tap:
			// Only taps are handled: the tapped arcana's id is sent to the manager as a reserved
			// action; other kinds are ignored.
			SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.RunReserveActionForArcana, info.arcana_list.battlearcana_id);
			break;
		}
	}

	private void OnChangeSelect(int index)
	{
		// The selection mark moves only for an index with a mark sprite, but the item effects are
		// updated for any index.
		if (m_sprMarkSlotList.Count > index && 0 <= index)
		{
			m_objSelectMark.transform.SetPos(m_sprMarkSlotList[index].transform.GetPos());
		}
		ArcanaBtnEffectSetting(index);
	}

	private void OnSetupMark(int page_num, int now_page_num = 0)
	{
		// With no pages, the whole mark row is hidden.
		if (page_num <= 0)
		{
			m_rootMark.gameObject.SetActive(false);
			return;
		}
		m_rootMark.gameObject.SetActive(true);
		// Mark sprites are added and reused here and destroyed only on init; extras are hidden below.
		for (int i = m_sprMarkSlotList.Count; i < page_num; i++)
		{
			UISprite uISprite = Object.Instantiate(m_prefabMark) as UISprite;
			uISprite.depth = 1;
			uISprite.transform.AttachParent(m_rootMark.transform, Vector3.zero);
			m_sprMarkSlotList.Add(uISprite);
		}
		if (page_num == 1)
		{
			// A single page shows one centred mark with no slot background.
			m_sprMarkSlotList[0].gameObject.SetActive(true);
			m_sprMarkSlotList[0].MakePixelPerfect();
			m_sprSlotBg.gameObject.SetActive(false);
			m_rootMark.transform.SetPosX(0f);
		}
		else if (page_num > 1)
		{
			// Marks are spaced 30 apart; with 3 pages they sit at 0, 30 and 60, markX ends at 60,
			// the background is 60 wide and the row shifts to -30 to centre it.
			float markX = 0f;
			for (int i = 0; i < page_num; i++)
			{
				UISprite mark = m_sprMarkSlotList[i];
				mark.gameObject.SetActive(true);
				mark.transform.SetPosX(markX);
				markX += 30f;
			}
			markX -= 30f;
			m_sprSlotBg.gameObject.SetActive(true);
			m_sprSlotBg.width = (int)markX;
			m_rootMark.transform.SetPosX(0f - markX / 2f);
		}
		for (int i = page_num; i < m_sprMarkSlotList.Count; i++)
		{
			m_sprMarkSlotList[i].gameObject.SetActive(false);
		}
		if (now_page_num > page_num)
		{
			now_page_num = page_num;
		}
		else if (now_page_num < 0)
		{
			now_page_num = 0;
		}
		// The selection mark is placed on the current page's mark.
		m_objSelectMark.transform.SetPos(m_sprMarkSlotList[now_page_num].transform.GetPos());
	}

	private void OnChange(eSelectType type, bool isForceUpdate = false)
	{
		// Reapplies the layout only when the type changes, unless forced as on opening.
		if (m_eSelectType != type || isForceUpdate)
		{
			m_eSelectType = type;
			m_sprArcanaType.spriteName = ((m_eSelectType == eSelectType.Regular) ? "guildbattle_other_menutext01" : "guildbattle_other_menutext02");
			m_sprArcanaType.MakePixelPerfect();
			int shownIndex = (int)type;
			int hiddenIndex = 1 - shownIndex;
			m_ScrollViews[hiddenIndex].gameObject.SetActive(false);
			m_ScrollViews[shownIndex].gameObject.SetActive(true);
			CenterRoot centerRoot = m_CenterRoots[shownIndex];
			int childrenLength = centerRoot.GetChildrenLength();
			// The scroll button appears only with more than one page, and the badge appears only
			// when the carousel has no pages.
			m_btnScrollView.SetActive(childrenLength > 1);
			m_objIconBadge.SetActive(childrenLength <= 0);
			OnSetupMark(childrenLength, m_CenterRoots[shownIndex].GetCenterIndex());
			centerRoot.callback = OnChangeSelect;
			// Swiping is disabled when there is only one page.
			m_ScrollViews[shownIndex].enabled = childrenLength > 1;
		}
	}

	private void OnAnime(bool isOpen)
	{
		if (m_isOpen != isOpen)
		{
			m_isOpen = isOpen;
			float x = m_isOpen ? 0f : (-640f);
			// The root is activated before every tween so that the slide-out is visible;
			// OnAnimComplete hides it afterwards.
			m_objRoot.SetActive(true);
			Hashtable hashtable = new Hashtable();
			hashtable.Add("x", x);
			hashtable.Add("time", 0.5f);
			hashtable.Add("isLocal", true);
			// iTween calls OnAnimComplete by name on this panel's GameObject when the move ends.
			hashtable.Add("oncomplete", "OnAnimComplete");
			hashtable.Add("oncompletetarget", base.gameObject);
			hashtable.Add("easetype", iTween.EaseType.easeOutExpo);
			iTween.Stop(m_objRoot);
			iTween.MoveTo(m_objRoot, hashtable);
			if (m_isOpen)
			{
				// Opening always selects the carousel matching the player's unit kind: Support for
				// a non-regular unit, Regular otherwise.
				eSelectType type = ((!SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData().IsRegular()) ? eSelectType.Support : eSelectType.Regular);
				OnChange(type, true);
			}
		}
	}

	private void OnAnimComplete()
	{
		// Checks m_isOpen at completion time, so the root is hidden only if the panel is still
		// meant to be closed.
		if (!m_isOpen)
		{
			m_objRoot.SetActive(false);
		}
	}

	/// <summary>
	/// Turns on the effect for items whose index equals the selected page in both carousels and
	/// turns it off for every other item; each child must be a GuildBattleArcanaPanelCenterItem.
	/// </summary>
	private void ArcanaBtnEffectSetting(int index)
	{
		for (int i = 0; i < m_CenterRoots.Length; i++)
		{
			CenterRoot centerRoot = m_CenterRoots[i];
			ICenterItem[] childItem = centerRoot.GetChildItem();
			for (int j = 0; j < childItem.Length; j++)
			{
				GuildBattleArcanaPanelCenterItem guildBattleArcanaPanelCenterItem = childItem[j] as GuildBattleArcanaPanelCenterItem;
				if (index != guildBattleArcanaPanelCenterItem.GetIndex())
				{
					guildBattleArcanaPanelCenterItem.SetEffectEnabled(false);
				}
				else
				{
					guildBattleArcanaPanelCenterItem.SetEffectEnabled(true);
				}
			}
		}
	}

	public void OnClickClose()
	{
		// Each button tap is counted by the tutorial manager when one exists.
		if (SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance)
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}
		OokamiSoundManager.PlaySeCancel(0f);
		OnSlideOut();
	}

	public void OnClickChange()
	{
		if (SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance)
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}
		OokamiSoundManager.PlaySeOk(0f);
		// Toggles between the two carousels.
		eSelectType type = ((m_eSelectType != eSelectType.Regular) ? eSelectType.Regular : eSelectType.Support);
		OnChange(type);
	}

	public void OnClickNext()
	{
		if (SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance)
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}
		OokamiSoundManager.PlaySeOk(0f);
		// The current type indexes the carousel to advance.
		m_CenterRoots[(int)m_eSelectType].Next();
	}

	public void OnClickPrev()
	{
		if (SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance)
		{
			SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
		}
		OokamiSoundManager.PlaySeOk(0f);
		m_CenterRoots[(int)m_eSelectType].Back();
	}
}
