/*
 * Shows the player's guild battle position: a main grid item above a list of arcana, split into
 * front and support sets that a change button switches between. On entry from the schedule screen,
 * PreActions reads the matching data and calls NetworkAPI_BattlePosition. The reply fills the unit
 * list, both arcana lists and the leader id, and then reports success. CreateListCoroutine,
 * started from OnEnable and after each switch, builds items for the set chosen by m_Front. The
 * main grid item calls back into this menu for its initial settings, for drawing the movement area
 * and for the switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドバトル.
/// </summary>
public class GuildMenuGuildBattlePosition : OokamiBaseMenu
{
	/// <summary>
	/// Offset and spacing in local units for the movement-area tiles placed by MoveArea.
	/// </summary>
	private const float CONST_AREA_INIT = 5.5f;
	private const float CONST_AREA_SIZE = 25.0f;
	private enum eFrontSupport {
		None = 0,
		Front,		// 前(前衛として参加)
		Support,		// 補(補として参加)
	}
	private const string TRANSFER_DATA_TAG = "GuildMenuGuildBattlePosition";
	public struct TransferData
	{
		public TransferData( MatchingData inMatchingData ) 
		{
			matching_data = inMatchingData;
		}
		public MatchingData matching_data	{ get; private set; }
	}
	private enum ePrefabKind : int{
		Main,
		Arcana,
		Num
	}
	private long m_LeaderUnitId;
	private List<GuildBattleArcanaList> m_FrontArcanaList;
	private List<GuildBattleArcanaList> m_SupportArcanaList;
	private GuildBattleUnitList m_MyUnitList;
	[SerializeField]
	private BaseListItemContainer m_MainContainer;
	[SerializeField]
	private GameObject m_Area;
	[SerializeField]
	private DecorationUI m_Bg;
	/// <summary>
	/// True shows the front arcana and false the support arcana; it is set to true on each entry
	/// from the schedule screen.
	/// </summary>
	private bool	m_Front = false;
	/// <summary>
	/// Kept whole so MainInitSetting can pass the matching data to the main grid item.
	/// </summary>
	private TransferData m_Data;

	public static void SetTransferData (TransferData data)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(TRANSFER_DATA_TAG, data);
	}
	/// <summary>
	/// Cleared when the position request starts and set again once a list build finishes.
	/// </summary>
	private bool m_isRequestEnable = true;

	new private void Awake ()
	{
		SetScreenNo (SceneManager.eScreenState.GuildMenuGuildBattlePosition);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGuildBattleSchedule);
	}

	/// <summary>
	/// 毎フレーム更新.
	/// </summary>
	void Update()
	{
		CheckSelfDelete();
	}

	/// <summary>
	/// アクティブステート変更コールバック.
	/// </summary>
	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn, null, 0.0f);
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine (CreateListCoroutine ());
	}
	
	/// <summary>
	/// 事前に一度だけ行われる初期化処理（毎回行われるとメモリ消費大となってしまうため、画面遷移等の処理では不可能だと判断します ）
	/// </summary>
	public override void PreviousInit ()
	{
		int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		SingletonMonoBehaviour<MenuManager>.Instance.BGResize (m_Bg);
		// Sizes the scroll list from the footer height with fixed offsets.
		m_creator.AutoResize (footerHeight - 75, footerHeight - 105);
	}
	
	/// <summary>
	/// シーンに入る時にこちらが実行されます。
	/// </summary>
	override protected void PreActions ()
	{
		// Only entry from the schedule screen loads data; from any other screen entry succeeds at
		// once with the previously held data.
		switch ((SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo) {
		case SceneManager.eScreenState.GuildMenuGuildBattleSchedule:
		{
			m_Data = (TransferData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData (TRANSFER_DATA_TAG);
			m_Front = true;
			m_creator.SetSetupAnim (false);
			OnApiBattlePosition();
			break;
		}
		default:
			m_PreActionCallback( true );
			break;
		}
	}
	/// <summary>
	/// API相関
	/// </summary>
	private void OnApiBattlePosition()
	{
		NetworkAPI_BattlePosition api = new NetworkAPI_BattlePosition();
		m_isRequestEnable=false;
		// The reply is handled by OnCallbackApiActivity, which fills the fields that
		// CreateListCoroutine and MainInitSetting read.
		api.Run(m_Data.matching_data.battle_room_id, OnCallbackApiActivity);
	}
	private void OnCallbackApiActivity(NetworkAPI_Base api)
	{
		if (api.IsError()) {
			m_PreActionCallback( false );
			return;
		}
		NetworkAPI_BattlePosition mynApi = api as NetworkAPI_BattlePosition;
		m_MyUnitList = mynApi.GetMyUnitList();
		SetArcanaList(mynApi.GetArcanaData());
		m_LeaderUnitId = mynApi.GetLeaderUnitId();
		m_PreActionCallback( true );
	}

	/// <summary>
	/// ListCreate.
	/// </summary>
	/// <returns>The list coroutine.</returns>
	private IEnumerator CreateListCoroutine ()
	{
		List<GuildBattleArcanaList> myArcanaList;
		// Picks the arcana set for the side currently shown.
		if (m_Front) {
			myArcanaList = m_FrontArcanaList;
		} else {
			myArcanaList = m_SupportArcanaList;
		}
		List<GuildMenuGuildBattlePositionArcanaItem.InitData> init_list = new List<GuildMenuGuildBattlePositionArcanaItem.InitData> ();
		for(int idx = 0; idx < myArcanaList.Count; ++idx) {
			init_list.Add (new GuildMenuGuildBattlePositionArcanaItem.InitData (m_MyUnitList.m_eUnitType, myArcanaList[idx]));
		}
		// Adds m_MainContainer at the top of the list; arcana items report taps to TapCallback,
		// and the main item reports to MainItemTapCallback.
		CreateListAddObjTop (init_list, m_MainContainer, 1,
												TapCallback, MainItemTapCallback);

		// 終了待ちModalControl
		while (m_creator.initFinish == false) {
			yield return null;
		}
		m_isRequestEnable = true;
		yield break;
	}

	private void SetArcanaList (List<GuildBattleArcanaList> arcanaData)
	{
		// New lists on every reply, so repeated loads do not pile up entries.
		m_FrontArcanaList = new List<GuildBattleArcanaList> ();
		m_SupportArcanaList = new List<GuildBattleArcanaList> ();
		
		List<MasterArcana.Data> arcanaList = new List<MasterArcana.Data>();
		// arcanaList is built in the same order as arcanaData, so one index addresses both in the
		// loop below.
		foreach (GuildBattleArcanaList data in arcanaData) {
			arcanaList.Add (MasterArcana.Get(data.mst_arcana_id.ToString()));
		}
		for (int idx = 0; idx < arcanaList.Count; ++idx) {
			// An arcana that is regular goes to the front set even if it is also support; one that
			// is neither is left out of both.
			if (arcanaList [idx].IsRegularArcana ()) {
				m_FrontArcanaList.Add (arcanaData [idx]);
			} else if (arcanaList [idx].IsSupportArcana ()) {
				m_SupportArcanaList.Add (arcanaData [idx]);
			}
		}
	}

	private void MainInitSetting(GuildMenuGuildBattlePositionMainGridItem item)
	{
	    item.SetFront (m_Front);
		item.SetMatchiData (m_Data.matching_data);
		item.SetMyUnitList (m_MyUnitList);
		item.SetLeaderUnitId (m_LeaderUnitId);
	}

	private void MoveArea (GameObject rootArea)
	{
		bool[] areaArray = GuildDataManager.GetMoveArea (m_MyUnitList.m_eUnitType);
		// The flags form a square grid whose side is the truncated square root of the count. For
		// 25 flags the side is 5, and index 7 is column 2, row 1, placed at x = 25*2+5.5 = 55.5
		// and y = -(25*1+5.5) = -30.5.
		int wide_length = (int)Mathf.Sqrt (areaArray.Length);

		for (int idx = 0; idx < areaArray.Length; ++idx) {
			if (areaArray [idx]) {
				GameObject area = Instantiate (m_Area) as GameObject;
				area.transform.AttachParent (rootArea);
				area.transform.localPosition = new Vector3 (CONST_AREA_SIZE * (idx % wide_length) + CONST_AREA_INIT, -(CONST_AREA_SIZE * (idx / wide_length) + CONST_AREA_INIT));
			}
		}
	}

	private void ShowArcanaDetailDialog(int mst_arcana_id, int limit_use_count)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowArcanaDetailDialog (mst_arcana_id, ArcanaDetailDialog.eLayout.Detail, null, limit_use_count, m_MyUnitList.m_eUnitType);
	}
	/// <summary>
	/// コールバック.
	/// </summary>
	/// <param name="param">Parameter.</param>
	private void TapCallback(System.Object param)
	{
		// Only arcana items are handled, and only a long tap does anything.
		GuildMenuGuildBattlePositionArcanaItem cont = param as GuildMenuGuildBattlePositionArcanaItem;
		if (cont == null) {
			return;
		}
		switch (cont.GetTapState()) {
		    case GuildMenuGuildBattlePositionArcanaItem.eTapState.Icon:
		    {
			    break;
		    }
			case GuildMenuGuildBattlePositionArcanaItem.eTapState.ArcanaTap:
			{
				break;
			}
		    case GuildMenuGuildBattlePositionArcanaItem.eTapState.ArcanaLongTap:
		    {
				OnLongTapMystery(cont);
				
			    break;
		    }
		}
	}
	private void MainItemTapCallback(System.Object param)
	{
		GuildMenuGuildBattlePositionMainGridItem cont = param as GuildMenuGuildBattlePositionMainGridItem;
		if (cont == null) {
			return;
		}
         // The main grid item tells which action it needs through GetState.
         switch( cont.GetState() )
         {
            case GuildMenuGuildBattlePositionMainGridItem.eCallbackKind.MainItemInitSetting:
            {
                MainInitSetting(cont);
                break;
            }
            case GuildMenuGuildBattlePositionMainGridItem.eCallbackKind.MoveArea:
            {
                MoveArea(cont.GetRootArea());
                break;
            }
            case GuildMenuGuildBattlePositionMainGridItem.eCallbackKind.OnClickChange:
            {
                OnClickChange(cont);
                break;
            }
         }
    }


	/// <summary>
	/// ボタンコールバック関連.
	/// </summary>
	void OnClickReturn ()
	{
		ScreenTransitions (SceneManager.eScreenState.GuildMenuGuildBattleSchedule, true);
	}

	//アクションアリストボタン
	private void OnClickChange(GuildMenuGuildBattlePositionMainGridItem item)
	{
		OokamiSoundManager.PlaySeOk ();
		// Flips the side, clears the old area tiles, re-initialises the main item and rebuilds the
		// list for the other set.
		m_Front = !m_Front;

		SingletonMonoBehaviour<PlayerManager>.Instance.DelChildren (item.GetRootArea ());
		item.SetFront (m_Front);
		item.ItemInit ();
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine (CreateListCoroutine ());
	}

	void OnLongTapMystery(GuildMenuGuildBattlePositionArcanaItem item)
	{
		// Items without arcana data have no detail to show.
		if (item.GetArcanaData () == null)
			return;

		ShowArcanaDetailDialog (item.GetArcanaData ().mst_arcana_id, item.m_nLimitUseCount);
	}
	
	
	// <summary>
	/// タイトルバーのテキストを取得するメソッド
	/// </summary>
	public override string GetTitleBarText() { return TextGetter.Get ("Guild_Battle_Position"); }
}
