/*
 * Runs the guild information office screen, the menu a player reaches to look for, join or create
 * a guild. Enabling the screen can trigger PreActions, sets the title bar, then fetches
 * recommended guilds. The response is stored in m_lScoutList and a one-item grid is built whose
 * buttons come back through OnButtonTap. The detail, join, cancel and unit-icon handlers all read
 * the first entry of m_lScoutList, so they depend on a prior recommend or scout-list response.
 * Once the grid finishes building, TutorialSet may start one of two tutorial overlays after half a
 * second.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildMenuGuildInformationOffice : OokamiBaseMenu
{
	[SerializeField]
	private TutorialObj m_TutorialObj;
	[SerializeField]
	private TutorialObj m_TutorialSkipObj;
	/// <summary>
	/// Guild list from the latest recommend or scout-list response; handlers below read only index
	/// 0, so an empty response leaves them nothing to read.
	/// </summary>
	private List<GuildData> m_lScoutList;
	private int m_returnBack;
	private GuildMenuGuildInfoPrefab m_GuildInfo;
	/// <summary>
	/// True when the previous screen number lies outside 2000 to 2999; PreActions uses it to decide
	/// whether it reports readiness itself.
	/// </summary>
	private bool isHeaderTransition;

	// Use this for initialization
	void Awake()
	{
		// Besides this screen's own number, three more screen numbers are queued for preloading.
		SetScreenNo(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( 2833 );
		m_PreLoadList.Add( 2813 );
		m_PreLoadList.Add( 2836 );
	}
	
	// Update is called once per frame
	void Update()
	{
		CheckSelfDelete();
	}

	void Start()
	{
	}

	void OnEnable()
	{
		// Integer division groups screen numbers by thousands: coming from 2200 gives 2200 / 1000
		// = 2, so PreActions is skipped here; coming from 1500 gives 1, so it runs.
		if( SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo / 1000 != 2 )
		{
			isHeaderTransition = true;
			PreActions();
		}
		base.OnEnable();

		if(SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == 2200)
		{
			SetupTitleBar(new TitleBarPrefab.OnClickCallback(OnClickReturn), new TitleBarPrefab.OnClickCallback(OnClickGuildHelp));
		}
		else
		{
			SetupTitleBar(new TitleBarPrefab.OnClickCallback(OnClickReturn), new TitleBarPrefab.OnClickCallback(OnClickGuildHelp));
		}

		// Tutorial checks wait until the list has finished building, because StartTutorial reaches
		// into the grid's first item.
		m_creator.SetInitFinishCallback(TutorialSet);
		m_creator.SetSetupAnim(false,true);

		NetworkAPI_GuildRecommend api = new NetworkAPI_GuildRecommend();
		List<GuildData> data = new List<GuildData>();
		api.Run((NetworkAPI_Base base_api) => {

			// On failure only the pre-action callback is told; no list is built and m_lScoutList
			// keeps its old value.
			if (base_api.IsError())
			{
				m_PreActionCallback(false);
				return;
			}
			data = api.GetData();
			m_lScoutList = data;
			// A single InitData with a null argument yields one grid item that holds every office
			// button; the fetched guilds are not passed to it.
			List<GuildMenuGuildInfoOfficeGridItem.InitData> l_recommend = new List<GuildMenuGuildInfoOfficeGridItem.InitData>()
			{
				new GuildMenuGuildInfoOfficeGridItem.InitData(null)
			};
			CreateList(l_recommend, 1, OnButtonTap, OnUnitIconTap);
			
		});
	}

	void OnDisable()
	{
	}

	void TutorialSet()
	{
		// 遷移してきたチュートリアルの紐付け
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory(64))
		{
			// 遷移してきたチュートリアルのカテゴリタイプはここから紐付けされるので、
			// 遷移した段階で流れているチュートリアルの記録
			SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial(64);
			// Records step 6 with the server; the null callback means nothing waits for the reply.
			var api = new NetworkAPI_TutorialActionStep();
			api.Run( 6,false,null );

			// Invoke looks the method up by name, so renaming StartTutorial or StartTutorialSkip
			// silently stops the tutorial from starting.
			Invoke("StartTutorial", 0.5f);
		}
		if( SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("GuildRecommendTutorialBack") &&
		    (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildRecommendTutorialBack",true) )
		{
			Invoke("StartTutorialSkip", 0.5f);
		}
	}

	void StartTutorial()
	{
		m_TutorialObj.Init(OnClickTutorialRecommendGuild);
	}

	void StartTutorialSkip()
	{
		m_TutorialSkipObj.Init(null);
	}

	// ボタン判定（指定ScreenNoへの遷移）
	void OnButtonTap(object param)
	{
		GuildMenuGuildInfoOfficeGridItem GridItem = (param as GuildMenuGuildInfoOfficeGridItem);
		GuildMenuGuildInfoOfficeGridItem.eButtonKind clickKind = GridItem.GetClickKind();
		switch (clickKind)
		{
		case GuildMenuGuildInfoOfficeGridItem.eButtonKind.RecommendGuild:
			OokamiSoundManager.PlaySeOk();
			this.ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildRecommend);
			break;
		case GuildMenuGuildInfoOfficeGridItem.eButtonKind.ScoutWaitEntry:
			OokamiSoundManager.PlaySeOk();
			this.ScreenTransitions(SceneManager.eScreenState.GuildMenuScoutWaitEntry);
			break;
		case GuildMenuGuildInfoOfficeGridItem.eButtonKind.GuildSearch:
			OokamiSoundManager.PlaySeOk();
			this.ScreenTransitions(SceneManager.eScreenState.GuildMenuSearchGuild);
			break;
		case GuildMenuGuildInfoOfficeGridItem.eButtonKind.ScoutGuildList:
			OokamiSoundManager.PlaySeOk();
			// Scout list is fetched first; the screen only changes once the data has been handed
			// to GuildMenuScoutGuildList, and an error leaves the player on this screen.
			var api = new NetworkAPI_GuildScoutList();
			api.Run((NetworkAPI_Base base_api) => {

				if (api.IsError())
				{
					return;
				}
				var api2 = api as NetworkAPI_GuildScoutList;
				m_lScoutList = api2.GetData();
				GuildMenuScoutGuildList.SetTransferData(m_lScoutList);
				this.ScreenTransitions(SceneManager.eScreenState.GuildMenuScoutGuildList);
			});
			break;
		case GuildMenuGuildInfoOfficeGridItem.eButtonKind.GuildCreate:
			OokamiSoundManager.PlaySeOk();
			// Players below the required rank get a one-button popup with the rank message instead
			// of a screen change.
			if( GuildDataManager.IsValidGuildCreateRank() )
			{
				this.ScreenTransitions(SceneManager.eScreenState.GuildMenuCreateGuild);
			}
			else
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, GuildDataManager.GetGuildCreateValidRankErrorText(),
				                                                                  null, null, BaseDialog.eTextAnchor.Center);
			}
			break;
		case GuildMenuGuildInfoOfficeGridItem.eButtonKind.RequestingGuild:
			OokamiSoundManager.PlaySeOk();
			this.ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildJoinRequest);
			break;
		case GuildMenuGuildInfoOfficeGridItem.eButtonKind.GuildMenuCorpsOrganization:
			OokamiSoundManager.PlaySeOk();
			this.CorpsOrganizationTransitions();
			break;
		case GuildMenuGuildInfoOfficeGridItem.eButtonKind.ClickDetail:
			OnClickGuilDetail(m_GuildInfo);
			break;
		case GuildMenuGuildInfoOfficeGridItem.eButtonKind.ClickJoinMember:
			OnClickJoinMember(m_GuildInfo);
			break;
		default:
			return;
		}
	}
	
	void OnUnitIconTap(object param)
	{
		GuildData main_leader_data = param as GuildData;
		// Uses the master leader unit of the first listed guild; the tapped object is cast but not
		// used.
		OnTransitionsUnitDetail(m_lScoutList[0].m_nMasterLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
	}

	public void OnClickGuilDetail(GuildMenuGuildInfoPrefab info)
	{
		OnTransitionsGuildMenuGuildProfile(m_lScoutList[0].m_nId);
	}

	public void OnClickJoinMember(GuildMenuGuildInfoPrefab info)
	{
		// The completion callback is empty, so the screen stays as it is whatever the join result.
		StartCoroutine(GuildDataManager.CallApiGuildJoinMemberCoroutine(m_lScoutList[0].m_nId, m_lScoutList[0].m_strName,
		                                                                m_lScoutList[0].m_nJoinProcessCd, (NetworkAPI_Base api) => {
			// 何も起こさない
		}));
	}

	public void OnClickCancelJoin(GuildMenuGuildInfoPrefab info)
	{
		var cancelJoin = new NetworkAPI_GuildCancelJoinRequest();
		cancelJoin.Run((int)m_lScoutList[0].m_nId,(NetworkAPI_Base base_api)=>{
			if( !base_api.IsError() )
			{
				return;
			}
		});
	}

	public override void PreviousInit()
	{
		// The list is shrunk by the footer height and given the footer height plus 30 as a second
		// size, so its last rows are not hidden behind the footer.
		int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize(-footerHeight, footerHeight+30);
	}

	protected override void PreActions()
	{
		isHeaderTransition = false;
		if( SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo / 1000 != 2 )
		{
			isHeaderTransition = true;
		}
		m_creator.SetInitFinishCallback(ScrollListInitCallback);

		// Masters and sub-masters fetch the member list first and report success only if it
		// loaded; other players report ready at once unless they came from outside the 2000s
		// screens, in which case this method calls no callback.
		if( GuildDataManager.IsMaster() || GuildDataManager.IsSubMaster() )
		{
			var api = new NetworkAPI_GuildMemberList();
			api.Run((NetworkAPI_Base base_api)=>{
				m_PreActionCallback(!base_api.IsError());
			});
		}
		else if( !isHeaderTransition )
		{
			m_PreActionCallback(true);
		}
	}

	void onCallbackApiGuildScoutList(NetworkAPI_Base api)
	{
		if( api.IsError() )
		{
			return;
		}
		var guildRecommendApi = api as NetworkAPI_GuildScoutList;
		m_lScoutList = guildRecommendApi.GetData();
	}

	void ScrollListInitCallback()
	{
		// Adds 80 to the last container panel's height after the list builds.
		AddLastContainerPanelHeight(80);
	}

	void IconLongTap(System.Object obj)
	{
		GuildData gd = GuildDataManager.GetGuildData();
		OnTransitionsUnitDetail(gd.m_nMasterLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
	}

	public void OnClickGuildDissolution()
	{
	}

	public void OnClickGuildHelp()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildInfoOfficeDescDialog("title", "desc", () => 
		{
	});
	}

	public void OnClickReturn()
	{
		// No guild goes to My Page, the value Num leads nowhere, and every other state returns to
		// the guild manager.
		var guild_state = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildMemberCd();
		if (guild_state == GuildDataManager.eGuildState.None)
		{
			ScreenTransitions(SceneManager.eScreenState.MyPageMenu);
		}
		else if (guild_state != GuildDataManager.eGuildState.Num)
		{
			ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildManager);
		}
	}

	public void OnClickTutorialRecommendGuild()
	{
		// チュートリアルの援助ギルドのボタン押下後に行く場合、戻る時用のフラグを立てておく
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Tutorial_Flag", true);
		
		// Assumes the grid built in OnEnable exists: container 0, item 0 is the single office
		// item, and clicking it for the player runs the normal RecommendGuild path.
		GridListItemContainer itemContainer = m_creator.GetListItem(0) as GridListItemContainer;
		GuildMenuGuildInfoOfficeGridItem item = itemContainer.GetItems()[0] as GuildMenuGuildInfoOfficeGridItem;
		item.OnClickRecommendGuild();
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_Menu_GuildInformationOffice_Title");
	}

	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("Guild_Menu_GuildInformationOffice_Button_Label_Help");
	}
}
