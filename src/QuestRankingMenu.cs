/*
 * Shows a quest's rankings in three tabs (weekly, guild, total), each backed by its own
 * ScrollListCreator. OnEnable reads the quest name and a nested ranking list from SceneManager
 * transfer data and formats every entry's score text. It then selects tab 0, which goes through
 * OnClickTabItem and OnCreateList. Each tab's list is built at most once per enable. When a list
 * finishes building, the callback hooked up in Init styles its rows. Tapping a row opens that
 * user's profile, and closing the profile updates the friend-status mark on the matching row.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class QuestRankingMenu : OokamiBaseMenu {

	#region Constants
	/// <summary>
	/// Each value indexes m_creatorArray, m_rankingList, m_lblTabNames and the per-kind flag
	/// arrays; Num gives the size of those arrays.
	/// </summary>
	private enum eRankingKind
	{
		Weekly = 0,
		Guild,
		Total,
		Num
	}
	/// <summary>
	/// Sprite names that CloseUserProfileDialog shows for friendCd 1, 2 and 3.
	/// </summary>
	private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
	private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
	private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";
	#endregion

	#region SerializeField
	[SerializeField]
	private ScrollListCreator[]			m_creatorArray;

	[SerializeField]
	private GameObject					m_topLayout;

	[SerializeField]
	private UISprite					m_bgSprite;

	[SerializeField]
	private UILabel						m_lblName;

	[SerializeField]
	private IconBadge[]					m_lblNoItems;

	[SerializeField]
	private UILabel[]					m_lblTabNames;

	/// <summary>
	/// The outer index is an eRankingKind, and the list is replaced from transfer data on each
	/// OnEnable.
	/// </summary>
	[SerializeField]
	private List<List<QuestRankingData>>	m_rankingList;

	[SerializeField]
	private TabGroup					m_tabGrounp;

	[SerializeField]
	private GameObject[]				m_noItemTexts;
	#endregion

	#region Private variable
	/// <summary>
	/// Set by Init, and never cleared in this class, so the creator setup runs only once.
	/// </summary>
	private bool						m_IsInitLists = false;
	#endregion

	#region Private variable
	/// <summary>
	/// Set true per kind in OnEnable and cleared by OnCreateList, so clicking a tab again does not
	/// rebuild its list.
	/// </summary>
	private bool[]						m_isCreateEnabled = new bool[(int)eRankingKind.Num];
	/// <summary>
	/// True until a kind's first build; OnCreateList hands it to the base-class m_isInit just
	/// before that build.
	/// </summary>
	private bool[]						m_isInitArray = new bool[(int)eRankingKind.Num];
	private int							m_selectIndex = -1;
	/// <summary>
	/// Kept false while OnEnable selects tab 0, so the automatic selection plays no tap sound.
	/// </summary>
	private bool						isInit = false;

	#endregion

	#region MonoBehaviour

	// Use this for initialization
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.QuestRankingMenu);
		m_PreLoadList.Add(m_ScreenNo);

		for ( int i = 0; i < m_isInitArray.Length; i++ )
		{
			m_isInitArray[i] = true;
		}
		// The text keys are 1-based: count 1 reads "Ranking_Category1" for tab index 0.
		// m_lblTabNames needs at least as many entries as m_lblNoItems.
		for(var count = 1;count <= m_lblNoItems.Length;count ++){
			var text = TextGetter.Get("Ranking_Category" +count);
			if(String.IsNullOrEmpty(text)){
				text = m_lblTabNames[count-1].text;
			}
			OokamiUtil.SetLabelM(m_lblTabNames[count-1],text);
			m_lblNoItems[count-1].SetText(string.Format(TextGetter.Get("Ranking_NoList"),string.Empty),false);
		}
	}

	void OnEnable()
	{
		base.OnEnable();

		//タイトルリセット
		SetupTitleBar(OnClickReturn, null, 0.0f);

		//侵入マップから復帰した場合は何もしない
		if( SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (uint)SceneManager.eScreenState.QuestWildHuntMapMenu )
		{
			// Returns before the ranking data is read again, so the lists and the tab shown before
			// the map stay as they were.
			return;
		}

		string questName = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("RankingQuestName") as string;
		OokamiUtil.SetLabelL( m_lblName, questName, UtilColor.CoconutsBrown );

		if( !m_IsInitLists )
		{
			Init();
		}

		m_rankingList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("RankingList") as List<List<QuestRankingData>>;
				// Only the kinds present in the transfer data are marked buildable; the list count
				// must not exceed eRankingKind.Num.
				for(int i = 0;i < m_rankingList.Count;i ++) {
			m_isCreateEnabled[i] = true;
		}

		SetScoreString();
		isInit = false;
		m_tabGrounp.SetOnClick(OnClickTabItem);
		m_tabGrounp.SelectTab(0);
		isInit = true;
	}

	/// <summary>
	/// Weekly and guild scores get thousands separators. Total scores are clear counts: a score of
	/// 100 or more uses the fixed "over" text, and a score of 7 fills the ClearTimes format with
	/// "7".
	/// </summary>
	public void SetScoreString()
	{
		for(int i=0;i < m_rankingList.Count;i ++)
		{
			List<QuestRankingData> list = m_rankingList[i];
			for(int j=0;j < list.Count;j ++)
			{
				if(i==(int)eRankingKind.Weekly || i==(int)eRankingKind.Guild)
				{
					list[j].scoreString = OokamiUtil.NumberToString1000Separator(list[j].score);
				}
				else if(list[j].score >= 100)
				{
					list[j].scoreString = TextGetter.Get("Quest_RankingMenu_ClearTimesOver");
				}
				else
				{
					list[j].scoreString = string.Format( TextGetter.Get("Quest_RankingMenu_ClearTimes"), OokamiUtil.NumberToString1000Separator(list[j].score));
				}
			}
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		CheckSelfDelete();
	}

	#endregion

	#region Base override methods
	/// <summary>
	/// Resizes every tab's list, including tabs that are hidden.
	/// </summary>
	public override void PreviousInit()
	{
		for( int i = 0; i < m_creatorArray.Length; i++ )
		{
			m_creatorArray[i].AutoResize(0, 0);
		}
	}

	void ScrollListInitCallback1()
	{
		CheckLineActive(0);
	}

	void ScrollListInitCallback2()
	{
		CheckLineActive(1);
	}

	void ScrollListInitCallback3()
	{
		CheckLineActive(2);
	}

	/// <summary>
	/// Sets each row's clear sprite by kind. Once every data entry has a row, it hides the
	/// separator line on the last row. With 5 entries, rows 0–3 keep the line and row 4 loses it.
	/// Each row's first grid item must be a QuestRankingListGridItem.
	/// </summary>
	void CheckLineActive(int index)
	{
		var items = m_creatorArray[index].GetListItems();
		for(var i = 0;i < items.Count;i ++){
			var gridListItemContainer = items[i] as GridListItemContainer;
			var item = gridListItemContainer.GetItems()[0] as QuestRankingListGridItem;

			if(index == (int)eRankingKind.Weekly || index == (int)eRankingKind.Guild){
				item.clearSpr.spriteName = "questlist_other_smallrentext02";
			}else{
				item.clearSpr.spriteName = "questlist_other_smallrentext03";
			}
			item.clearSpr.MakePixelPerfect();
		}
		
		
		if(items.Count > 0 && items.Count == m_rankingList[index].Count){
			for(var i = 0;i < items.Count;i ++){
				var gridListItemContainer = items[i] as GridListItemContainer;
				var item = gridListItemContainer.GetItems()[0] as QuestRankingListGridItem;
				item.SetLineActive(!( i == items.Count - 1));
			}
		}
	}
	#endregion

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions( SceneManager.eScreenState.QuestListMenu );
	}

	/// <summary>
	/// Activates each creator briefly and then restores its earlier active state. This lets an
	/// inactive creator go through Unity activation once without staying shown.
	/// </summary>
	void Init()
	{
		var len = m_creatorArray.Length;
		for( int i = 0; i < len; i++ )
		{
			var creator = m_creatorArray[i];	//まだinit呼んでないのでインスタンスは生成されてない
			creator.SetPageProcEnabled( true );

			var isActive = creator.gameObject.activeSelf;
			creator.gameObject.SetActive( true );
			creator.gameObject.SetActive( isActive );
		}
		// Each callback is tied to a fixed tab index, so the creator order must match
		// eRankingKind.
		m_creatorArray[0].SetInitFinishCallback(ScrollListInitCallback1);
		m_creatorArray[1].SetInitFinishCallback(ScrollListInitCallback2);
		m_creatorArray[2].SetInitFinishCallback(ScrollListInitCallback3);

		m_IsInitLists = true;
	}

	void OnIconTap(System.Object obj)
	{
		var item = obj as BaseGridItem;
		var data = item.GetParameter() as QuestRankingData;

		OnTransitionsUserProfile( data.userId, CloseUserProfileDialog);
	}

	/// <summary>
	/// Collects the rows of all three tabs and updates the first row whose user id matches. Friend
	/// codes 1, 2 and 3 show a mark; any other code hides it. The method stops early if a row lacks
	/// a QuestRankingListGridItem.
	/// </summary>
	void CloseUserProfileDialog(int userid, int friendCd)
	{
		var items = new List<GridListItemContainer>();
		for(int i=0; i<m_creatorArray.Length; i++)
		{
			for(int j=0;j < m_creatorArray[i].GetListItems().Count;j ++){
				items.Add(m_creatorArray[i].GetListItem(j) as GridListItemContainer);
			}
		}

		QuestRankingListGridItem gridItem = new QuestRankingListGridItem();
		for(int i = 0; i < items.Count; i++)
		{
			if(null == items[i].GetItems()[0].GetComponent<QuestRankingListGridItem>())
			{
				return;
			}
			gridItem = items[i].GetItems()[0].GetComponent<QuestRankingListGridItem>();
			if(gridItem.m_data.userId == userid)
			{
				switch(friendCd)
				{
					case 1:
						gridItem.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FRIEND;
						gridItem.m_sprFriendStatus.gameObject.SetActive(true);
						break;
					case 2:
						gridItem.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOW;
						gridItem.m_sprFriendStatus.gameObject.SetActive(true);
						break;
					case 3:
						gridItem.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOWER;
						gridItem.m_sprFriendStatus.gameObject.SetActive(true);
						break;
					default:
						gridItem.m_sprFriendStatus.spriteName = string.Empty;
						gridItem.m_sprFriendStatus.gameObject.SetActive(false);
						break;
				}
				return;
			}
		}
	}

	/// <summary>
	/// Builds a tab's list once per enable. It points the base-class m_creator and m_isInit at this
	/// kind before calling CreateList, then shows or hides that kind's empty-list text.
	/// </summary>
	void OnCreateList(int idx)
	{
		if(!m_isCreateEnabled[idx]) 
		{
			return;
		}
		m_isCreateEnabled[idx] = false;

		var creator = m_creatorArray[idx];
		creator.resetEnabled = true;
		creator.ResetPos();
		creator.SetSetupAnim(true, true);
		m_creator = creator;

		m_isInit = m_isInitArray[idx];
		CreateList<QuestRankingData>(m_rankingList[idx], 1, OnIconTap, null);
		m_isInitArray[idx] = false;

		ChkNoItems(creator, m_noItemTexts[idx]);
	}

	/// <summary>
	/// Shows only the selected tab's creator, then builds its list if it is not built yet.
	/// </summary>
	void OnClickTabItem( int index)
	{
		if( isInit )
		{
			OokamiSoundManager.PlaySeTap();
		}
		for(var i = 0; i < m_creatorArray.Length; i++) {
			m_creatorArray[i].gameObject.SetActive(i == index);
		}
		OnCreateList(index);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get( "Quest_RankingMenu_Title" );
	}

}
