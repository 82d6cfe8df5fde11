/*
 * Runs the management screen for the player's own guild. It builds a one-entry grid from the
 * cached guild data and routes each button on that entry to an input dialog, a choice list, a
 * confirm popup or a screen change. Every edit goes through OnEditProfileApi, whose callback
 * refreshes the entry and reports the new value in a popup. m_eEditKind is set just before each
 * edit request and read by that callback to pick the caption and text. Leaving or dissolving the
 * guild clears guild data and moves to the information office screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildMenuGuildManager : OokamiBaseMenu
{
	private enum eEditKind
	{
		GuildName,
		GuildComment,
		GuildPolicy,
		GuildApproval,
		GuildLvLimit,
	}

	/// <summary>
	/// Field the pending edit request changes, written in OnEditProfileApi just before Run and read
	/// in OnApiCallbackToEditProfile; a second edit sent before the first returns overwrites it.
	/// </summary>
	private eEditKind m_eEditKind;
	private GuildDetailPrefab m_Detail;

	// default処理
	public GuildMenuGuildManager() : base() {}
	private void Awake()
	{
		
		SetScreenNo( SceneManager.eScreenState.GuildMenuGuildManager );
		// Preload list: this screen, the guild menu that OnClickReturn goes back to, and two more
		// screens given only by number.
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GuildMenu );
		m_PreLoadList.Add( 2813 );
		m_PreLoadList.Add( 2834 );
	}
	private void Start()
	{
		
	}
	private void OnEnable()
	{
		base.OnEnable ();
		// Reads the member list cached by GuildDataManager; with no list, or with a player who is
		// not master, no right button handler is set.
		if (IsGuildDissolutionEnabled()) {
			SetupTitleBar(new TitleBarPrefab.OnClickCallback(OnClickReturn), new TitleBarPrefab.OnClickCallback(OnClickGuildDissolution), 0.0f);
		} else {	
			SetupTitleBar(new TitleBarPrefab.OnClickCallback(OnClickReturn), null, 0.0f);
		}

		// Coming back from a detail screen keeps the existing list instead of building it again.
		if (IsPreviousScreenDetails ()) {
			return;
		}

		m_creator.SetSetupAnim( false, true );
		List<GuildMenuGuildManagerGridItem.InitData> initDataList = new List<GuildMenuGuildManagerGridItem.InitData>();
		// The list holds a single entry carrying the pending request count, the player's guild
		// state and the guild data.
		initDataList.Add(
			new GuildMenuGuildManagerGridItem.InitData(
				GuildDataManager.GetGuildData().m_RequestCount,
				GuildDataManager.GetGuildState(),
				GuildDataManager.GetGuildData()));

		// Button taps on the entry go to OnButtonTap, unit icon taps to OnUnitIconTap.
		this.CreateList(initDataList, 1, OnButtonTap, OnUnitIconTap);
	}

	private void Update()
	{
		CheckSelfDelete();

	}

	private void OnDisable()
	{
	}
	
    /// <summary>
    /// The tapped item reports which of its buttons was pressed through GetClickKind. Name and
    /// comment open text dialogs, while policy, level limit and approval open choice lists whose
    /// callbacks turn a selected index back into a code. The rest change screen or confirm leaving.
    /// Kinds not listed here do nothing.
    /// </summary>
    private void OnButtonTap(object param)
    {		
		GuildMenuGuildManagerGridItem clicked_item = param as GuildMenuGuildManagerGridItem;
        GuildMenuGuildManagerGridItem.eButtonKind btn_kind = clicked_item.GetClickKind();
		switch(btn_kind)
		{
			case GuildMenuGuildManagerGridItem.eButtonKind.GuildName:
				{
					GuildData data = GuildDataManager.GetGuildData();
					// `data` is captured at tap time; an unchanged name sends no request, and the
					// callback returns true either way.
					SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildNameEdit(data.m_strName, (str) => {
						if (data.m_strName != str)
						{
							OnEditProfileApi(eEditKind.GuildName, str, null, -1, -1, -1);
						}
						return true;
					}, true, "\n" + TextGetter.Get("Guild_Profile_Guild_Name_Edit_Desc"));
				}
				break;

			case GuildMenuGuildManagerGridItem.eButtonKind.GuildComment:
				{
					GuildData data = GuildDataManager.GetGuildData();
					SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildProfileEdit(data.m_strProfile, (text) => {
						if (data.m_strProfile != text)
						{
							OnEditProfileApi(eEditKind.GuildComment, null, text, -1, -1, -1);
						}
						return true;
					});
				}
				break;

			case GuildMenuGuildManagerGridItem.eButtonKind.GuildPolicy:
				{
					// Preselected index is the mapped policy code minus one; OnCallbackPolicy
					// reverses this by adding one and mapping again.
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(
						clicked_item.GetButtonName(btn_kind), string.Empty, GuildDataManager.GetGuildPolicyTexts(),
						OnCallbackPolicy,
						GuildDataManager.ChangePolicyCd(GuildDataManager.GetPolicyCd()) - 1);
				}
				break;

			case GuildMenuGuildManagerGridItem.eButtonKind.GuildLvLimit:
				{
					// Index 0 stands for stored limit 9, and any other stored limit n sits at
					// index n + 1: stored 3 preselects index 4, stored 9 preselects index 0.
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(
						clicked_item.GetButtonName(btn_kind), string.Empty, GuildDataManager.GetGuildLvLimit(),
						OnCallbackLvLimitSetting,
						GuildDataManager.GetGuildData().m_nGuildLvLimit == 9 ? 0 : GuildDataManager.GetGuildData().m_nGuildLvLimit + 1);
				}
				break;

			case GuildMenuGuildManagerGridItem.eButtonKind.GuildApproval:
				{
					// Index and join process code are converted in both directions: code to index
					// here, index to code in OnCallbackApproval.
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(
						clicked_item.GetButtonName(btn_kind), string.Empty, GuildDataManager.GetGuildJoinProcessTexts(),
						OnCallbackApproval,
						GuildDataManager.ConvertToJoinProcessCdToIdx(GuildDataManager.GetJoinProcessCd()));
				}
				break;
			case GuildMenuGuildManagerGridItem.eButtonKind.GuildMembershipBid:
				ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildScoutRequest);
				break;

			case GuildMenuGuildManagerGridItem.eButtonKind.GuildWithdrawal:
				// Only the Yes answer starts the leave request; its result goes to
				// OnApiCallbackToLeave.
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_Seced"), TextGetter.Get("Guild_Seced_Confimation"), () => {
					NetworkAPI_GuildLeave api = new NetworkAPI_GuildLeave();
					api.Run(OnApiCallbackToLeave);
					return true;
				});
				break;

			case GuildMenuGuildManagerGridItem.eButtonKind.GuildMenuInfoOffice:
				// Passes this screen's number as transfer data under "ReturnBack" before the
				// transition.
				SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", (object)m_ScreenNo );
				ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
				break;
		}
    }
	
	private void OnUnitIconTap(object param)
	{
		// param is unboxed as an int unit id; any other boxed type throws here.
		OnTransitionsUnitDetail((int)param, SceneManager.eScreenState.UnitDetailMenu);
	}


    #region PreActionAdapter overridse
    public override void PreviousInit()
    {
		int y = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        m_creator.AutoResize( -y, y + 30 );
    }

    protected override void PreActions()
    {
        m_creator.SetInitFinishCallback(ScrollListInitCallback);

		// Only masters and sub-masters fetch the member list before the screen opens; a failed
		// fetch reports false to the pre-action callback. Everyone else continues at once.
		if (GuildDataManager.IsMaster() || GuildDataManager.IsSubMaster())
		{
			NetworkAPI_GuildMemberList api = new NetworkAPI_GuildMemberList();
			api.Run((base_api) =>
			{
				m_PreActionCallback(!base_api.IsError());
			});
		}
		else
		{
			m_PreActionCallback( true );
		}
    }

    private void ScrollListInitCallback()
    {
        // Adds 120 to the last container's panel height once list setup finishes.
        AddLastContainerPanelHeight(120, true);
    }

	private void IconLongTap(object obj)
	{
		GuildData data = GuildDataManager.GetGuildData();
		OnTransitionsUnitDetail(data.m_nMasterLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
	}
    #endregion

	/// <summary>
	/// Does nothing on error. Otherwise it reads the guild data again and redraws the single
	/// management entry with it. It then builds a result popup from m_eEditKind, and a name change
	/// is also written into the player's own data.
	/// </summary>
	void OnApiCallbackToEditProfile(NetworkAPI_Base api)
	{
		if (api.IsError()) {
			return;
		}

		GuildData data = GuildDataManager.GetGuildData();

		// Assumes the first container's first item is the management entry, the only one created
		// in OnEnable.
		GridListItemContainer grid_list_container = m_creator.GetListItems()[0] as GridListItemContainer;
		GuildMenuGuildManagerGridItem guild_profile_Item = grid_list_container.GetItems()[0] as GuildMenuGuildManagerGridItem;
		guild_profile_Item.OnRefresh(data);

		string caption_text = string.Empty;
		string reception_text = string.Empty;
		// Center by default; only the guild comment result switches to left alignment.
		BaseDialog.eTextAnchor anchor = BaseDialog.eTextAnchor.Center;
		switch (m_eEditKind) {
			case eEditKind.GuildName:
			{
				caption_text = TextGetter.Get("Guild_Name");
				reception_text = data.m_strName;

				MyUserData my_data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
				my_data.SetGuildName(data.m_strName, true);
			}
			break;

			case eEditKind.GuildComment:
			{
				caption_text = TextGetter.Get("Guild_Description");
				reception_text = data.m_strProfile;
				anchor = BaseDialog.eTextAnchor.Left;
			}
			break;

			case eEditKind.GuildPolicy: 
			{
				caption_text = TextGetter.Get("Guild_Policy");
				reception_text = GuildDataManager.GetGuildPolicyText(data.m_nPolicyCd);
			}
			break;

			case eEditKind.GuildApproval:
			{
				caption_text = TextGetter.Get("Guild_Approval");
				reception_text = GuildDataManager.GetGuildJoinProcessText(data.m_nJoinProcessCd);
			}
			break;

			case eEditKind.GuildLvLimit:
			{
				caption_text = TextGetter.Get("Guild_LvLimit");
				reception_text = GuildDataManager.GetGuildLvLimitText(data.m_nGuildLvLimit);
			}
			break;
		}

		// The chosen field's new value is formatted into the shared change-notice text.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnScroll(
																		    caption_text,
																		    string.Format(TextGetter.Get("Guild_Profile_Guild_Name_Change"), reception_text),
																		    null, null, anchor);
	}

	void OnApiCallbackToLeave(NetworkAPI_Base api)
	{
		if (api.IsError()) {
			return;
		}

		// Guild data is cleared and the screen changes only when this popup's button is pressed,
		// not as soon as the request succeeds.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Seceded"), () => {
			GuildDataManager.AllClear();
			ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
			return true;
		});
	}

	/// <summary>
	/// Changes one field per call; the other fields are passed as null or -1. A request is sent
	/// only when the chosen field differs from the current guild data, so an unchanged value is
	/// dropped here even if a caller skipped its own check. An unknown kind returns without
	/// sending.
	/// </summary>
	void OnEditProfileApi(eEditKind eKind, string guild_name, string guild_profile, int policy_cd, int join_process_cd, int lv_limit)
	{
		GuildData data = GuildDataManager.GetGuildData();
		
		bool is_api_enable = false;
		switch(eKind) {
			case eEditKind.GuildName: is_api_enable = data.m_strName != guild_name; break;
			case eEditKind.GuildComment: is_api_enable = data.m_strProfile != guild_profile; break;
			case eEditKind.GuildPolicy: is_api_enable = !(data.m_nPolicyCd == policy_cd); break;
			case eEditKind.GuildApproval: is_api_enable = !(data.m_nJoinProcessCd == join_process_cd); break;
			case eEditKind.GuildLvLimit: is_api_enable = !(data.m_nGuildLvLimit == lv_limit); break;
			default: return;
		}

		if (is_api_enable) {
			// Set before Run so the response callback knows which field it is reporting.
			m_eEditKind = eKind;
			NetworkAPI_GuildEditProfile api = new NetworkAPI_GuildEditProfile();
			api.Run(guild_name, guild_profile, policy_cd, join_process_cd, lv_limit, OnApiCallbackToEditProfile);
		}
	}

	/// <summary>
	/// Maps list index to stored limit: 0 becomes 9, marked by the comment below as no limit, and n
	/// becomes n - 1. For example, index 4 sends 3, the inverse of the preselection in OnButtonTap.
	/// </summary>
	public bool OnCallbackLvLimitSetting(int select_index, string text)
	{
		int cd;
		if (select_index == 0) {
			cd = 9; // 上限なし
		}else{
			cd = select_index - 1;
		}
		select_index = cd;

		if (GuildDataManager.GetGuildData().m_nGuildLvLimit != select_index) {
			OnEditProfileApi(eEditKind.GuildLvLimit, null, null, -1, -1, select_index);
		}
		return true;
	}

	public bool OnCallbackPolicy(int select_index, string text)
	{	
		// Shifts the zero-based index to one-based before ChangePolicyCd maps it; index 0
		// therefore enters the mapping as 1.
		select_index = select_index + 1;
		select_index = GuildDataManager.ChangePolicyCd(select_index);
		
		if (select_index != GuildDataManager.GetPolicyCd())
		{
			OnEditProfileApi(eEditKind.GuildPolicy, null, null, select_index, -1, -1);
		}
		return true;
	}


	private bool OnCallbackApproval(int select_index, string text)
	{
		// Compares in index space and converts to a code only for the request.
		if (GuildDataManager.ConvertToJoinProcessCdToIdx(GuildDataManager.GetJoinProcessCd()) != select_index) {
			OnEditProfileApi(eEditKind.GuildApproval, null,
							    null, -1, GuildDataManager.ConvertToJoinProcessIdxToCd(select_index), -1);
		}
		return true;
	}

	public void OnClickReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.GuildMenu);
	}

	public void OnClickGuildDissolution()
	{
		// Only Yes starts the dissolution request; on an error response nothing further happens
		// here.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_Dissolve"), TextGetter.Get("Guild_Dissolve_Confimation"), () => {
			NetworkAPI_GuildDissolution api = new NetworkAPI_GuildDissolution();
			api.Run((base_api) => {
				if(!base_api.IsError()) {
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Dissolved"), () => {
						GuildDataManager.AllClear();
						ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
						return true;
					});
				}
			});
			return true;
		});
	}

	/// <summary>
	/// True only for the master, when a member list is cached and has fewer than two entries. A
	/// null list counts as not allowed.
	/// </summary>
	private bool IsGuildDissolutionEnabled()
	{
		// ギルド解散
		// 「ギルドを解散する」（親→子）
		// [解散できない条件]
		//	1人以上ギルドに加入している場合
		if (!GuildDataManager.IsMaster()) { // マスターではない
			return false;
		}

		List<GuildMemberData> list = GuildDataManager.GetGuildMemberDataList();
		if (list == null) {
			return false;
		}

		return list.Count < 2; // この場合解散可能
	}

	public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_InformationOffice");
	}

	public override string GetTitleBarRightButtonText()
	{
		// Empty text when dissolution is not allowed, matching the null right-button handler set
		// in OnEnable.
		if (IsGuildDissolutionEnabled()) {
			return TextGetter.Get("Guild_Dissolve");
		}

		return string.Empty;
	}
}
