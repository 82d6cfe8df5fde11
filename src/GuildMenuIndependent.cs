/*
 * Serves as the guild menu for a player without a guild, describing search, recommendation and
 * creation and linking to each screen. Each enable resets the view and requests the scout list,
 * unless the player is returning from a details screen. The response shows the soliciting button
 * when scouts exist. It shows the info panel for a pending join request, or a comment when there
 * is none. The panel is created once and wired to detail, cancel and icon callbacks, which read
 * m_JoinGuildData.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMenuIndependent : OokamiBaseMenu
{
	#region gui
	[SerializeField]
	UILabel        m_lblTitle;
	[SerializeField]
	UILabel[]      m_lblDescTitles = new UILabel[(int)EN_DESC_KIND.NUM];
	[SerializeField]
	UILabel[]      m_lblDescTexts = new UILabel[(int)EN_DESC_KIND.NUM];
	
	[SerializeField]
	UILabel        m_lblGuildCreate;
	
	[SerializeField]
	UILabel        m_JoinRequestUpdateTime;
	[SerializeField]
	GameObject     m_objComment;

	[SerializeField]
	GameObject         m_objGuildInfoMenu;
	[SerializeField]
	GuildMenuGuildInfoPrefab   m_prefabGuildInfoMenu;
	
	[SerializeField]
	UIButton	m_btnGuildCreate;
	[SerializeField]
	UIButton	m_btnSoliciting;

	GuildData              m_JoinGuildData;
	GuildMenuGuildInfoPrefab   m_GuildInfo;

	/// <summary>
	/// Filled by the scout-list response and handed to the solicitation screen.
	/// </summary>
	List<GuildData>   m_lScoutList;

	#endregion  // gui

	/// <summary>
	/// Member order sets the 0 to 2 key suffixes used in Start, and NUM is the entry count.
	/// </summary>
	enum EN_DESC_KIND
	{
		GuildSaerch,
		RecommendedGuild,
		CreateGuild,

		NUM,
	}


	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GuildMenuIndependent);
		m_PreLoadList.Add(m_ScreenNo);
		
		m_lblTitle.text = TextGetter.Get("Guild_Menu_Independent_Title");
	}

	void Start()
	{
		for(int i = 0; i < (int)EN_DESC_KIND.NUM; i ++)
		{
			m_lblDescTitles[i].text = TextGetter.Get("Guild_Menu_Independent_Desc_Title" + i);
			m_lblDescTexts[i].text  = TextGetter.Get("Guild_Menu_Independent_Desc_Text"  + i);
		}
		// The creation entry gets an extra caution line formatted with the minimum rank needed to
		// create a guild.
		m_lblDescTexts[(int)EN_DESC_KIND.CreateGuild].text += "\n" + string.Format(TextGetter.Get("Guild_Menu_Independent_Desc_text2_Caution"), GuildDataManager.GetCreateValidRank());
	}

	void OnEnable()
	{
		base.OnEnable();

		// Coming back from a details screen leaves the current display and skips the request.
		if (IsPreviousScreenDetails())
			return;

		m_JoinRequestUpdateTime.text = NetworkAPI.GetServerTime().ToString("yyyy/MM/dd");
		m_btnSoliciting.gameObject.SetActive(false);
		m_objGuildInfoMenu.SetActive(false);
		m_objComment.SetActive(false);

		// The info panel is created on the first enable and reused afterwards.
		if( m_GuildInfo == null )
		{
			m_GuildInfo = Instantiate(m_prefabGuildInfoMenu) as GuildMenuGuildInfoPrefab;
			m_GuildInfo.transform.AttachParent(m_objGuildInfoMenu.gameObject);
			m_GuildInfo.SetCallbackDetail( OnClickGuilDetail );
			m_GuildInfo.SetCallbackCancelJoin( OnClickCancelJoin );
			m_GuildInfo.SetCallbackTapIcon( OnTapIcon );
		}

		// The create button stays clickable in both cases; only its sprite and outline colour show
		// whether the rank is enough.
		m_btnGuildCreate.SetState(UIButtonColor.State.Normal, true);

		if (GuildDataManager.IsValidGuildCreateRank())
		{
			OokamiUtil.SetLabelOutlineM(m_lblGuildCreate, TextGetter.Get("Guild_GuildEstablishment"), UtilColor.White, UtilColor.GreenOutLine);
			m_btnGuildCreate.normalSprite = "common_btn_msquare01";
		}
		else
		{
			OokamiUtil.SetLabelOutlineM(m_lblGuildCreate, TextGetter.Get("Guild_GuildEstablishment"), UtilColor.White, UtilColor.GrayOutLine);
			m_btnGuildCreate.normalSprite = "common_btn_msquareoff01";

		}


		NetworkAPI_GuildScoutList netScout = new NetworkAPI_GuildScoutList();
		// If the request fails, the soliciting button, panel and comment all stay hidden.
		netScout.Run(onCallbackApiGuildScoutList);
	}

	void Update()
	{
		CheckSelfDelete();
	}

	void OnDisable()
	{
	}

	protected override void CompleteScreenInHandler(OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);
	}

	void OnSetupJoinRequestGuildData(GuildData join_data)
	{
		m_JoinGuildData = join_data;

		// A null value means there is no pending join request.
		if( join_data != null )
		{
			m_objGuildInfoMenu.SetActive(true);
			m_objComment.SetActive(false);
			m_GuildInfo.Refresh(join_data, true);
		}
		else
		{
			m_objGuildInfoMenu.SetActive(false);
			m_objComment.SetActive(true);
		}
	}

	//-------------------------
	// API
	//-------------------------
	void onCallbackApiGuildScoutList(NetworkAPI_Base api)
	{
		if (api.IsError())
			return;

		NetworkAPI_GuildScoutList result_api = api as NetworkAPI_GuildScoutList;
		m_lScoutList = result_api.GetData();
		m_btnSoliciting.gameObject.SetActive(m_lScoutList.Count > 0);
		OnSetupJoinRequestGuildData(result_api.GetJoinData());
	}

	void onCallbackApiGuildCreate(NetworkAPI_Base api)
	{
		if (api.IsError())
		{
			// Errors show the server's message; a successful response does nothing here.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
				TextGetter.Get("Guild_Create"),
				api.GetResCodeMsg(),
				() => { return true; },
				null);
			return;
		}
	}



	//-------------------------
	// Callback
	//-------------------------
	//--  アイコンタップ ---
	void OnTapIcon(object obj)
	{
		// Opens the unit detail for the leader of the guild with the pending join request.
		OnTransitionsUnitDetail(m_JoinGuildData.m_nMasterLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
	}

	//------------------------
	// CallbackOnClick
	//------------------------
	//--  ボタン処理  ----
	public void OnClickCreateGuild()
	{
		OokamiSoundManager.PlaySeOk();
		if (GuildDataManager.IsValidGuildCreateRank())
		{
			ScreenTransitions(SceneManager.eScreenState.GuildMenuCreateGuild);
		}
		else
		{
			// Below the required rank an error popup is shown instead of navigating, since the
			// button itself is never disabled.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, GuildDataManager.GetGuildCreateValidRankErrorText());
		}
	}

	public void OnClickGuildSearch()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.GuildMenuSearchGuild);
	}

	public void OnClickGuildSoliciting()
	{
		OokamiSoundManager.PlaySeOk();
		// The scout list is passed through the target screen's static transfer before the
		// transition.
		GuildMenuSolicitationGuild.SetTransferData(m_lScoutList);
		ScreenTransitions(SceneManager.eScreenState.GuildMenuSolicitationGuild);
	}

	public void OnClickGuildRecommend()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildRecommend);
	}

	public void OnClickGuilDetail( GuildMenuGuildInfoPrefab info )
	{
		OnTransitionsGuildMenuGuildProfile(m_JoinGuildData.m_nId);
		return;
	}

	public void OnClickCancelJoin( GuildMenuGuildInfoPrefab info )
	{
		NetworkAPI_GuildCancelJoinRequest netCancel = new NetworkAPI_GuildCancelJoinRequest();

		// On success the panel is cleared and the comment shown; on error the display is
		// unchanged.
		netCancel.Run((int)m_JoinGuildData.m_nId,
			(base_api) =>
			{
				if (!base_api.IsError())
				{
					OnSetupJoinRequestGuildData(null);
				}
			});
	}

}
