/*
 * Shows the list of guilds that have invited the player and lets the player open a guild's
 * profile, ask to join it, or view its leader unit. The caller stores the guild list with
 * SetTransferData before moving here, and OnEnable reads it back and builds the grid from it. The
 * same list is kept in m_lScoutList so that tap and long-tap handlers can map a grid item's
 * container index back to its GuildData. A join request returns to the guild menu only when the
 * response reports enlistment as completed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///招待ギルド一覧
/// </summary>
public class GuildMenuScoutGuildList : OokamiBaseMenu 
{
	// 静的メンバ

	//
	// こちらを利用して画面遷移データ(遷移元)を設定してください
	//
	private const string TRANSFER_DATA_TAG = "GuildUserData_GuildMenuScoutGuildList";

	//
	// 静的メンバ

	//
	// メンバ、プロパティ
	//

	List<GuildData> m_lScoutList;


	//
	// メンバ、プロパティ

	//
	// 共通メソッド
	//
	public static void SetTransferData(List<GuildData> scout_list)
	{
		// The list is stored under this screen's tag and read back in OnEnable, so callers must
		// call this before the transition.
		SceneManager.Instance.SetTransferData(TRANSFER_DATA_TAG, scout_list);
	}

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GuildMenuScoutGuildList);
		
		// The office screen is preloaded as well because the return button goes there.
		m_PreLoadList.Add(m_ScreenNo);
		// 次の画面をロードしておくと通信が発生しない
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GuildMenuGuildInformationOffice);
	}

	void Start()
	{
	}

	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);
		// When coming back from a details screen, the grid already built is kept and no transfer
		// data is read.
		if (IsPreviousScreenDetails())
			return;

		List<GuildData> guild_list = SceneManager.Instance.GetTransferData(TRANSFER_DATA_TAG,true) as List<GuildData>;
		// Kept so that grid item index i maps to m_lScoutList[i] in tapCallback and longTapIcon.
		m_lScoutList = guild_list;
		CreateList(guild_list, 1, tapCallback, longTapIcon);

		// リストが0件なら「ありません」表示
		ChkNoItems(m_creator);
	}

	void Update()
	{
		CheckSelfDelete();
	}

	void OnDisable()
	{
	}

	public override void PreviousInit()
	{
		int height = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
		 // For example, a footer height of 100 gives AutoResize(-100, 115).
		 m_creator.AutoResize( -height, height + 15);
	}

    // ギルド参戦申請のresponseからステータスが申請済になるか確認
    void OnCallbackApiJoinMember(NetworkAPI_Base api)
    {
        var api_join_member = api as NetworkAPI_GuildJoinMember;
        // When enlistment is not completed, the screen stays where it is.
        if(api_join_member.IsEnlistmentCompleted()){
            ScreenTransitions(SceneManager.eScreenState.GuildMenu,true);
        }
    }

	void tapCallback(System.Object param)
	{
		GuildMenuSearchGuildResultGridItem searchResultItem = param as GuildMenuSearchGuildResultGridItem;
		int index = searchResultItem.GetParentContainerIndex();
		// An index outside the list, such as -1 or Count, shows a not-found popup instead of
		// reading the list.
		if(index < 0 || index >= m_lScoutList.Count){
			// 情報がありません
			MenuManager.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("Guild_InfomationNotFound"));
			return;
		}
		GuildData guild_data =  m_lScoutList[index];
		
		// Statuses other than the two below do nothing.
		switch(searchResultItem.GetStatus()){
			case GuildMenuSearchGuildResultGridItem.eStatus.ClickDetail:
				OnTransitionsGuildMenuGuildProfile(guild_data.m_nId, GuildBattleConst.eBattleKind.None);
			break;
			case GuildMenuSearchGuildResultGridItem.eStatus.ClickJoinMember:
				// The join result is handled in OnCallbackApiJoinMember.
				StartCoroutine(GuildDataManager.CallApiGuildJoinMemberCoroutine(guild_data.m_nId, guild_data.m_strName, GuildDataManager.AUTO_JOIN_CD, OnCallbackApiJoinMember));
			break;
		}
	}

	void longTapIcon(System.Object param)
	{
		GuildMenuSearchGuildResultGridItem searchResultItem = param as GuildMenuSearchGuildResultGridItem;
		int index = searchResultItem.GetParentContainerIndex();
		if(index < 0 || index >= m_lScoutList.Count){
			// 情報がありません
			MenuManager.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("Guild_InfomationNotFound"));
			return;
		}
		GuildData guild_data =  m_lScoutList[index];
        // A long tap opens the unit detail for the guild's master leader unit.
        OnTransitionsUnitDetail(guild_data.m_nMasterLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
    }

	//-------------------------------------------------
	// 戻る
	//-------------------------------------------------
	public void OnClickReturn()
	{
		// The stored list is cleared before leaving this screen.
		m_lScoutList = null;
		ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice, true);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_InvitationGuildList_Title");
	}
}
