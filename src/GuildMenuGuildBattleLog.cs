/*
 * Shows a paged log of guild battle activity for one battle room and loads more entries as the
 * scroll bar nears its end. PreActions reads the matching data passed through SceneManager's
 * transfer store, then OnApiGuildActivity requests activities. OnCallbackApiActivity keeps only
 * summary entries, stores the paging timestamp and the user lookup, and starts CreateListCoroutine
 * to rebuild the whole list. m_isRequestEnable gates requests: it is cleared when a request starts
 * and set again only after a rebuild, and only if more pages may exist. The first reply, seen
 * while m_lActivityList is still null, reports the scene-entry result through m_PreActionCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMenuGuildBattleLog : OokamiBaseMenu
{
	private const string TRANSFER_DATA_TAG = "GuildMenuGuildBattleLog";

	[SerializeField]
	private UIScrollBar m_ScrollBar;

	public struct TransferData
	{
		public TransferData(MatchingData inMatchingData)
		{
			matching_data = inMatchingData;
		}
		public MatchingData matching_data { get; private set; }
	}

	public static void SetTransferData (TransferData data)
	{
		// PreActions reads this back under the same tag, so it must be set before moving to this
		// screen.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(TRANSFER_DATA_TAG, data);
	}

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GuildMenuGuildBattleLog);
		
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.MainMenuHeaderMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGuildBattleResult);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGuildBattleSchedule);
	}

	void Start()
	{}

	void Update()
	{
		CheckSelfDelete();
		// UIScrollBar values run from 0 to 1. A value of 0.92 triggers the next-page request and
		// 0.85 does not; the m_isRequestEnable check keeps one request in flight per frame burst.
		if (m_ScrollBar.value >= 0.9f) {
			if (m_isRequestEnable) {
				OnApiGuildActivity(true);
			}
		}
	}
	/// <summary>
	/// Cleared while a request or list rebuild is under way; CreateListCoroutine sets it again only
	/// when the last reply had entries and fewer than 1000 are kept.
	/// </summary>
	private bool m_isRequestEnable = true;
	private long m_lBattleRoomId;
	/// <summary>
	/// Timestamp of the last entry in the latest non-empty reply; it is sent as the paging cursor
	/// for the next request.
	/// </summary>
	private long m_lLastTimeStamp;
	/// <summary>
	/// Stays null until the first successful reply, so its null-ness marks the first load.
	/// </summary>
	private List<GuildBattleActivityList> m_lActivityList;

	/// <summary>
	/// アクティブステート変更コールバック.
	/// </summary>
	void OnDisable()
	{}

	/// <summary>
	/// アクティブステート変更コールバック.
	/// </summary>
	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn, null, 0.0f);
	}

	/// <summary>
	/// 事前に一度だけ行われる初期化処理（毎回行われるとメモリ消費大となってしまうため、画面遷移等の処理では不可能だと判断します ）
	/// </summary>
	public override void PreviousInit ()
	{
		int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize (-footerHeight, footerHeight + 30);
		m_creator.SetInitFinishCallback (ScrollListInitCallback);
	}
	
	/// <summary>
	/// シーンに入る時にこちらが実行されます。
	/// </summary>
	override protected void PreActions ()
	{
		GuildMenuGuildBattleLog.TransferData data = (GuildMenuGuildBattleLog.TransferData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData (TRANSFER_DATA_TAG);
		// Without matching data there is no battle room to query, so scene entry is reported as
		// failed.
		if (data.matching_data == null) {
			m_PreActionCallback(false);
			return;
		}
		m_lBattleRoomId = data.matching_data.battle_room_id;
		// The setup animation stays on for the first build; CreateListCoroutine turns it off once
		// the list is ready.
		m_creator.SetSetupAnim (true);
		OnApiGuildActivity (false);
	}

	void ScrollListInitCallback ()
	{
		List<BaseListItemContainer> containers = GetListData ();
		// With more than one container, the last panel is made 130 taller than its first measured
		// height. The height is cached on the first call so rebuilds do not keep growing it: a
		// first reading of 200 gives 330 on every rebuild.
		if(containers != null && containers.Count > 1) {
			int index = containers.Count - 1;
			if (m_nTmpLastGridItemHeight == -1) {
				m_nTmpLastGridItemHeight = containers [index].GetPanelHeight ();
			}
			containers [index].SetPanelHeight (m_nTmpLastGridItemHeight + 130);
		}
	}
	/// <summary>
	/// -1 means the last panel height has not been measured yet.
	/// </summary>
	private int m_nTmpLastGridItemHeight = -1;

	/// <summary>
	/// Builds one item per activity kept so far, not just the new page, and then recreates the
	/// list.
	/// </summary>
	IEnumerator CreateListCoroutine (bool isRequest)
	{
		List<GuildBattleMenuLogListItem.InitData> init_list = new List<GuildBattleMenuLogListItem.InitData> ();
		for(int idx = 0; idx < m_lActivityList.Count; ++idx) {
			GuildBattleActivityList activity = m_lActivityList[idx];
			GuildActivityUserList user = null;
			UIAtlas atlas = null;
			string spriteName = string.Empty;
			long leaderUnitId = 0L;
			// An activity whose user is not in m_dicUser gets an empty sprite name, a null atlas
			// and leader id 0.
			if(m_dicUser.TryGetValue(activity.m_lUsrUserId, out user)) {
				MasterUnit.MasterUnitData unit = MasterUnit.Get(user.m_LeaderUnitId.ToString());
				atlas = ResourceAtlas.GetAtlas(ResourceAtlas.GetUnitResourceKey((uint)unit.resource_id, unit.atlas_name));
				spriteName = unit.sprite_name;
				leaderUnitId = user.m_LeaderUnitId;
			}
			init_list.Add (new GuildBattleMenuLogListItem.InitData (-1, spriteName, atlas, activity, leaderUnitId));
		}
		CreateList (init_list);
		ChkNoItems (m_creator);
		// 終了待ちModalControl
		while (m_creator.initFinish == false) {
			yield return null;
		}
		m_creator.SetSetupAnim(false);
		// Paging is re-enabled only when the reply that started this rebuild allowed more pages.
		m_isRequestEnable = isRequest;
	}

	/// <summary>
	/// API相関.
	/// </summary>
	private void OnApiGuildActivity(bool prev_flag)
	{
		if(m_isRequestEnable == false) {
			return;
		}
		m_isRequestEnable = false;
		long last_timestamp;
		// The first request sends timestamp 0; later requests send the cursor from the last
		// non-empty reply.
		if (m_lActivityList == null) {
			last_timestamp = 0L;
		} else {
			last_timestamp = m_lLastTimeStamp;
		}
		NetworkAPI_BattleActivity api = new NetworkAPI_BattleActivity ();
		api.Run (GuildDataManager.GetGuildId(), m_lBattleRoomId, last_timestamp, 0L, prev_flag, true, OnCallbackApiActivity);
	}
	private Dictionary<long, GuildActivityUserList> m_dicUser = new Dictionary<long, GuildActivityUserList> ();
	private void OnCallbackApiActivity(NetworkAPI_Base api)
	{
		// Captured before the list is created below, so it still tells whether this is the first
		// reply.
		bool isInit = (m_lActivityList == null);
		// Only a failed first load reports failure; a failed paging request returns without
		// reporting.
		if (api.IsError()) {
			if(isInit) {
				m_PreActionCallback(false);
			}
			return;
		}

		if (m_lActivityList == null) {
			m_lActivityList = new List<GuildBattleActivityList>();
		}
		NetworkAPI_BattleActivity mynApi = api as NetworkAPI_BattleActivity;
		List<GuildBattleActivityList> activity_list = mynApi.GetActivityList();
		if (activity_list.Count > 0) {
			for (int nIdx = 0 ; nIdx < activity_list.Count ; nIdx++ ){
				// Only entries flagged as summaries are kept for display.
				if (activity_list[nIdx].m_bSummaryFlag) {
					m_lActivityList.Add(activity_list[nIdx]);
				}
			}
		}
		// The cursor comes from the last entry of the unfiltered reply, so it advances even when
		// every entry was filtered out.
		if (activity_list.Count > 0) {
			m_lLastTimeStamp = activity_list[activity_list.Count - 1].m_lTimeStamp;
		}

		List<GuildActivityUserList> user_list = mynApi.GetUserList();
		for (int idx = 0; idx < user_list.Count; ++idx) {
			// Later replies overwrite users with the same id.
			m_dicUser[user_list[idx].m_UsrUserId] = user_list[idx];
		}
		// Paging continues only if this reply had entries and fewer than 1000 entries are kept. An
		// empty reply, or reaching 1000 kept entries, stops scroll loading.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateListCoroutine(activity_list.Count > 0 && m_lActivityList.Count < 1000));
		if(isInit) {
			m_PreActionCallback(true);
		}
	}
	
	/// <summary>
	/// ボタンコールバック関連.
	/// </summary>
	public void OnClickReturn ()
	{
		// Returns to the Result or Schedule screen, whichever came before; any other previous
		// screen leaves this button with no effect.
		switch ((SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo) {
		case SceneManager.eScreenState.GuildMenuGuildBattleResult:
			ScreenTransitions (SceneManager.eScreenState.GuildMenuGuildBattleResult, true, false);
			break;
		case SceneManager.eScreenState.GuildMenuGuildBattleSchedule:
			ScreenTransitions (SceneManager.eScreenState.GuildMenuGuildBattleSchedule, true, false);
			break;
		}
	}
	
	// <summary>
	/// タイトルバーのテキストを取得するメソッド
	/// </summary>
	override public string GetTitleBarText ()
	{
		return TextGetter.Get("Guild_Menu_Guild_Battle_Log");
	}
}
