/*
 * Lists the guilds the player has asked to join and lets them open a guild's profile, withdraw a
 * request, view a guild master's leader unit, or refresh. Data is fetched only when arriving from
 * the information office; it is copied into the inherited m_GuildDataList, and each tap maps a
 * grid item's container index back into that list. An empty result shows a badge instead of a
 * list. One API object held in a field serves both the first load and later refreshes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMenuGuildJoinRequest : GuildMenuSearchGuildResult
{
	[SerializeField]
	private IconBadge m_badgeNoItemObject;

	/// <summary>
	/// Reused by PreActions and OnClickUpdate; GetData is read from this same instance inside each
	/// callback.
	/// </summary>
	NetworkAPI_GuildEntryRequestGuildList m_NetworkGuildEntryRequest = new NetworkAPI_GuildEntryRequestGuildList();
	
	// Use this for initialization
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GuildMenuGuildJoinRequest);
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( 2831 );
	}

	void OnEnable()
	{
		SetupTitleBar(new TitleBarPrefab.OnClickCallback(OnClickReturn));
	}
	
	// Update is called once per frame
	void Update()
	{
		CheckSelfDelete();
	}

	protected override void PreActions()
	{
		var oldScene = (SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();
		// Any other origin reports ready without fetching, leaving the list and badge as they
		// were.
		if(oldScene != SceneManager.eScreenState.GuildMenuGuildInformationOffice)
		{
			m_PreActionCallback( true );
			return;
		}

		m_NetworkGuildEntryRequest.Run((NetworkAPI_Base base_api) => {
			
			if (base_api.IsError())
			{
				m_PreActionCallback(false);
				return;
			}

			List<GuildData> listData = m_NetworkGuildEntryRequest.GetData();
			if(listData.Count <= 0)
			{
				m_badgeNoItemObject.SetText(TextGetter.Get("Guild_JoinRequest_NotFound"));
				this.m_badgeNoItemObject.gameObject.SetActive(true);
				m_PreActionCallback(true);
			}
			else
			{
				// The coroutine runs on MenuManager rather than this component, so it is not tied
				// to this object's active state; readiness is reported before the list has
				// finished building.
				SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnCreateList(listData));
				this.m_badgeNoItemObject.gameObject.SetActive(false);
				m_PreActionCallback( true );
			}
		});
	}

	private IEnumerator OnCreateList( List<GuildData> data )
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator( false );
		
		// Stored before CreateList so tap callbacks index into the same data the rows were built
		// from.
		m_GuildDataList = data;
		CreateList(data, 1, tapCallback2, iconLongTap2);
		
		// Polls once per frame until the creator signals completion, then removes the loading
		// indicator.
		while( !m_creator.initFinish )
		{
			yield return null;
		}
		
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	protected override void OnReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
	}

	protected void tapCallback2(System.Object param)
	{
		GuildMenuGuildJoinRequestGridItem renderedItem = param as GuildMenuGuildJoinRequestGridItem;
		if(renderedItem == null)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_InfomationNotFound"), null);
			return;
		}
		int index = renderedItem.GetParentContainerIndex();

		// Stale or mismatched rows show the not-found popup instead of indexing out of range.
		if(index < 0 || index >= m_GuildDataList.Count)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_InfomationNotFound"), null);
			return;
		}

		GuildData data = m_GuildDataList[index];
		switch(renderedItem.GetStatus())
		{
		case GuildMenuGuildJoinRequestGridItem.eStatus.ClickDetail:
			OnTransitionsGuildMenuGuildProfile(data.m_nId);
			break;
		
		case GuildMenuGuildJoinRequestGridItem.eStatus.ClickJoinMember:
			// This button withdraws the join request; the list is rebuilt from the cancel
			// response, and an error leaves the old list in place.
			var cancelJoin = new NetworkAPI_GuildCancelJoinRequest();
			cancelJoin.Run((int)data.m_nId,(NetworkAPI_Base base_api)=>{
				if( base_api.IsError() )
				{
					return;
				}
				List<GuildData> listData = cancelJoin.GetData();
				SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnCreateList(listData));
			});
			
			break;
		}
	}

	protected void iconLongTap2(System.Object param)
	{
		GuildMenuGuildJoinRequestGridItem renderedItem = param as GuildMenuGuildJoinRequestGridItem;
		if(renderedItem == null)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_InfomationNotFound"), null);
			return;
		}
		int index = renderedItem.GetParentContainerIndex();
		
		GuildData data = m_GuildDataList[index];
		OnTransitionsUnitDetail(data.m_nMasterLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
	}

	public void OnClickUpdate()
	{
		m_NetworkGuildEntryRequest.Run((NetworkAPI_Base base_api) =>
		{
			if (!base_api.IsError())
			{
				// Scroll position is reset before rebuilding so the refreshed list starts from the
				// top.
				m_creator.resetEnabled = true;
				m_creator.ResetPos();
				List<GuildData> listData = m_NetworkGuildEntryRequest.GetData();
				SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnCreateList(listData));		
			}
		});
	}
	
	public override string GetTitleBarRightButtonOverlaySpriteName()
	{
		return "guild_other_kousin01";
	}
	
	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_JoinRequest_Title");
	}
}
