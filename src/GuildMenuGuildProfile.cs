/*
 * Shows the details of a guild chosen elsewhere. The caller stores a TransferData (previous
 * screen, guild id, battle kind) through SetTransferData. PreActions then runs a coroutine that
 * fetches that guild's info and members, waits for the response, and builds a list of one guild
 * info item followed by one item per member. OnCreateList decides whether joining is offered, and
 * OnClickReturn goes back to the screen named in the transfer data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMenuGuildProfile : OokamiBaseMenu
{
    /// <summary>
    /// Key shared by SetTransferData and the read in OnPreActionsCoroutine.
    /// </summary>
    private const string TRANSFER_DATA_TAG = "GuildMenuGuildProfile";

	[SerializeField]
	private UILabel m_lblButtonText = null;
	[SerializeField]
	private UISprite m_sprBtnBackground = null;
	[SerializeField]
	private UIButton m_Button = null;
	[SerializeField]
	private GuildDetailPrefab m_GuildDetailPrefab;
    [SerializeField]
    private BaseGridItem m_prefabGuildInfo = null;

    [SerializeField]
    private BaseGridItem m_prefabMemberList = null;

    /// <summary>
    /// Arguments for opening this screen; read-only after construction, with battle kind defaulting
    /// to None.
    /// </summary>
    public class TransferData
    {
        public TransferData(int PreLoadScreenState, long trn_guild_id, GuildBattleConst.eBattleKind battle_kind = GuildBattleConst.eBattleKind.None) { 
			m_nPreLoadScreenState = PreLoadScreenState;
			m_lTrnGuildId = trn_guild_id;
			m_battle_kind = battle_kind;
        }

		public int m_nPreLoadScreenState { get; private set; }
		public long m_lTrnGuildId { get; private set; }
		public GuildBattleConst.eBattleKind m_battle_kind { get; private set; }
    }

    // Previous ScreenState
    private int m_nPreLoadScreenState;
    private GuildData m_GuildData = null;

	private GuildBattleConst.eBattleKind m_local_battle_kind = GuildBattleConst.eBattleKind.None;

    private void OnTransitions( SceneManager.eScreenState next_screen )
    {
        ScreenTransitions( next_screen );
    }
    public static void SetTransferData( GuildMenuGuildProfile.TransferData data )
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( TRANSFER_DATA_TAG, data );
    }

    // default処理
	public GuildMenuGuildProfile() : base() {}

	private void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.GuildMenuGuildProfile );
		m_PreLoadList.Add ( m_ScreenNo );
		// Adds the screens stored under "PreLoad" in transfer data to the preload list.
		AddPreLoadList(SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad", true) as List<int>);
	}
	private void Start()
	{
		
	}
	
	
	private void Update()
	{
		CheckSelfDelete();		
	}
	
	private void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar( OnClickReturn , null, 0.0f );
	}
	
	private void OnCreateList( GuildData guild_data, List<GuildMemberData> member_list )
    {
        m_creator.SetSetupAnim(false, true);

        List<GuildMenuGridItemCreaterContainer.InitData> data_list = new List<GuildMenuGridItemCreaterContainer.InitData>();
        
		// Joining is offered only when all hold: the screen was not entered from the scout request
		// screen, the guild is not the player's own, the player is neither master nor sub-master,
		// and the battle kind is not Battlefield. A master viewing another guild gets false.
		bool enable_join = m_nPreLoadScreenState != (int)SceneManager.eScreenState.GuildMenuGuildScoutRequest
             && GuildDataManager.GetGuildId() != m_GuildData.m_nId
             && SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildMemberCd() != GuildDataManager.eGuildState.Master
             && SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildMemberCd() != GuildDataManager.eGuildState.SubMaster
             &&!(m_local_battle_kind == GuildBattleConst.eBattleKind.Battlefield)
			;

        GuildMenuGuildProfileDetailGridItem.InitData init_data = new GuildMenuGuildProfileDetailGridItem.InitData(guild_data, enable_join);
		data_list.Add(new GuildMenuGridItemCreaterContainer.InitData(m_prefabGuildInfo, init_data));
        // Members follow the info item, so container 0 is guild info and each later one is a
        // member.
        for (int i = 0; i < member_list.Count; i++)
        {
            data_list.Add(new GuildMenuGridItemCreaterContainer.InitData(m_prefabMemberList, member_list[i]));
        }        
		m_creator.SetInitFinishCallback(ScrollListInitCallback);
        this.CreateList(data_list, 1, OnCallbackMemberGridItemTap, OnCallbackUnitIconTap);
    }

    #region PreActionAdapter overrides
    public override void PreviousInit()
    {
		int y = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize( -y, y + 30 );
    }

    protected override void PreActions()
    {
        // Returning from a detail screen or the member profile keeps the list already shown.
        if (IsPreviousScreenDetails() || SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GuildMenuProfile)
        {
            // 過去の表示を再利用する。
            m_PreActionCallback(true);
            return;
        }
        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnPreActionsCoroutine());
    }    

    private void ScrollListInitCallback()
    {        
		// Needs the info item plus at least one member. It sets the last container's height to the
		// first member's height plus 120, so 100 becomes 220.
		List<BaseListItemContainer> container_list = GetListData();
		if (container_list == null || container_list.Count < 2) {
			return;
		}

		int item_num = container_list.Count - 1;
		int item_height = container_list[1].GetPanelHeight();
		container_list[item_num].SetPanelHeight(item_height + 120);
    }    

    private IEnumerator OnPreActionsCoroutine()
    {
        GuildMenuGuildProfile.TransferData info =
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( TRANSFER_DATA_TAG, false ) as GuildMenuGuildProfile.TransferData;
       // Expects a TransferData stored through SetTransferData before this screen opens.
       m_nPreLoadScreenState = info.m_nPreLoadScreenState;
	   m_local_battle_kind = info.m_battle_kind;
		bool isWait = true;

        // ギルド情報取得
		NetworkAPI_GuildOtherGuildInfo guild_info = new NetworkAPI_GuildOtherGuildInfo();
        guild_info.Run(info.m_lTrnGuildId, (NetworkAPI_Base result) => {
            isWait = false;
        });
        // Yields one frame per pass until the request callback clears isWait.
        while (isWait) { yield return null; }

		if (guild_info.IsError()) {
			m_PreActionCallback(false);
			yield break;
		}

        // データ取得
        m_GuildData = guild_info.GetGuildData();
        // Copies the entry-request flag from the response into the guild data before the list is
        // built from it.
        m_GuildData.m_isEntryRequest = guild_info.GetIsEntryRequest();

        this.OnCreateList(m_GuildData, guild_info.GetMemberList());

        m_PreActionCallback( true );
    }
	
	private void OnCallbackUnitIconTap(object param)
	{
		OnTransitionsUnitDetail((int)param, SceneManager.eScreenState.UnitDetailMenu);
	}

	private void OnCallbackMemberGridItemTap(object param)
	{
		OnTransitionsGuildMenuProfile(param as GuildMemberData, CloseUserProfileDialog);
	}
    #endregion


	public void OnClickReturn()
	{
		// The stored int is cast back to the screen the caller came from.
		ScreenTransitions((SceneManager.eScreenState)m_nPreLoadScreenState);
	}

	public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_Detail");
	}

	/// <summary>
	/// Walks the current containers and returns at the first one that is empty or whose first item
	/// is not a GuildMenuMemberListGridItem.
	/// </summary>
	private void CloseUserProfileDialog(int userid, int friendCd)
	{
		List<GridListItemContainer> searchUserList = new List<GridListItemContainer>();
		for (int i = 0; i < m_creator.GetListItems().Count; i++)
		{
			searchUserList.Add(m_creator.GetListItem(i) as GridListItemContainer);
		}

		GuildMenuMemberListGridItem item = new GuildMenuMemberListGridItem();
		for(int i = 0; i < searchUserList.Count; i++)
		{
			if (searchUserList[i].GetItems().Length == 0) {
				return;
			}
			if (searchUserList[i].GetItems()[0].GetComponent<GuildMenuMemberListGridItem>() == null) {
				return;
			}
			item = searchUserList[i].GetItems()[0].GetComponent<GuildMenuMemberListGridItem>();
		}
	}
}
