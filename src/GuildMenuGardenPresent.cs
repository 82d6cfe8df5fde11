/*
 * Builds a guild garden screen for giving presents to guild members. A carousel of selectable
 * wanted items is built from master data in Start, and a support-member list is fetched in
 * PreActions, dropping members already marked as sent. Tapping a member, or the all-give header
 * button, queues user id and wanted-item code pairs locally and rebuilds the list without those
 * members. Nothing reaches the server until the screen is left: OnTransitions sends the whole
 * queue in one request and only moves to the next screen once that request succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ギルドメニュー：ガーデン：プレゼント画面
/// </summary>
public class GuildMenuGardenPresent : OokamiBaseMenu
{
	[SerializeField]
	private GuildMenuGardenPresentCenterItem m_prefabCenterItem;

	[SerializeField]
	private CenterRoot m_CenterRoot;

	[SerializeField]
	private BaseListItemContainer m_prefabAllPresent;
	private List<GuildSupportMemberList> m_MemberList;

	/// <summary>
	/// Read by CreateMemberList: true lists every member, false keeps only members whose wanted
	/// item is the one centred in the carousel.
	/// </summary>
	private bool m_IsFilterAll = true;

	/// <summary>
	/// Presents queued on this screen and not yet sent. It is cleared on every enable and flushed
	/// by OnTransitions.
	/// </summary>
	private List<PresentData> m_SendDataList = new List<PresentData>();

	//-------------------------------------------------------
	private void Awake()
	{
		/* 画面番号設定 */
		SetScreenNo(SceneManager.eScreenState.GuildMenuGardenPresent);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGardenSupport);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGardenMaterialSelect);
	}
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		// Each carousel entry carries its wanted-item code and its index in the display-enabled
		// master array.
		var center_item_list = new List<ICenterItem.stCenterItem>();
		var want_datas = global::MasterWantCd.ToArrayDispEnabled();
		for (var i = 0; i < want_datas.Length; i++)
		{
			var center_item = new ICenterItem.stCenterItem(m_prefabCenterItem, want_datas[i].want_cd, i);
			center_item_list.Add(center_item);
		}
		m_CenterRoot.Init(center_item_list, true, false, 5, 0);
		// Moving the carousel only swaps the icons on existing rows. It does not re-filter the
		// member list.
		m_CenterRoot.callback = OnCenterItemChangeCallback;
	}
	//-------------------------------------------------------
	private void Update()
	{
		CheckSelfDelete();
	}
	/// <summary>
	/// アクティブになった時に通る
	/// </summary>
	void OnEnable()
	{
		base.OnEnable();
		// タイトルバーの初期化
		SetupTitleBar(
				OnClickReturn,
				OnClickFilter
				);

		// Reapplies the stored filter so the title-bar right button label matches it when the
		// screen is re-entered.
		SetFilterAll(m_IsFilterAll);

		m_SendDataList.Clear();

		// The coroutine waits for the carousel before it reads m_MemberList, which
		// OnCallbackApiSupportList fills.
		StartCoroutine(CreateMemberList());
	}
	/// <summary>
	/// PreActions前に実行
	/// </summary>
	public override void PreviousInit()
	{
		int footerHeight = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();

		// For example, a footer height of 100 gives AutoResize(-100, 115).
		m_creator.AutoResize(-footerHeight, footerHeight + 15);
	}
	//-------------------------------------------------------

	/// <summary>
	/// 次ロジックへ
	/// 画面遷移演出前に処理する
	/// </summary>
	protected override void PreActions()
	{
		m_creator.SetInitFinishCallback(ScrollListInitCallback);

		NetworkAPI_GuildSupportList api = new NetworkAPI_GuildSupportList();
		api.Run(OnCallbackApiSupportList);
	}
	/// <summary>
	/// 他のメニューから遷移が始まる時に通る
	/// </summary>
	/// <param name="oldScreen">Old screen.</param>
	/// <param name="newScreen">New screen.</param>
	/// <param name="isHidden">If set to <c>true</c> is hidden.</param>
	public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
	{
		// Every outgoing transition goes through OnTransitions, so queued presents are sent before
		// any screen change.
		OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
	}

	//-------------------------------------------------------
	protected override void CompleteScreenInHandler(OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);
		m_creator.gameObject.SetActive(true);
	}
	protected override void CompleteScreenOutHandler(OnComplete _callback)
	{
		base.CompleteScreenOutHandler(_callback);
		m_creator.gameObject.SetActive(false);
	}
	//-------------------------------------------------------
	// 一覧の一部を非表示にする
	private void ScrollListInitCallback()
	{
		var listDataList = GetListData();
		// The header row holding the all-give button shows only when the list holds more than two
		// entries.
		listDataList[0].gameObject.SetActive(listDataList.Count > 2);

		var gridListItemContainer = listDataList[0] as GridListItemContainer;
		if (gridListItemContainer != null)
		{
			var item = gridListItemContainer.GetItems()[0] as GuildMenuGardenReachPresentAllPresentListGridItem;
			if (item != null)
			{
				item.SetButtonText(TextGetter.Get("Guild_PresentAllGive"));
			}
		}
	}
	/// <summary>
	/// 絵フィルター設定
	/// </summary>
	/// <param name="isAll">If set to <c>true</c> is all.</param>
	private void SetFilterAll(bool isAll)
	{
		m_IsFilterAll = isAll;
		RefreshTitleBar();
	}
	/// <summary>
	/// 選択しているWantuidを返す
	/// </summary>
	private int GetSelectWantCd()
	{
		// Returns the wanted-item code of the carousel child at the current centre index.
		return m_CenterRoot.GetChild<GuildMenuGardenPresentCenterItem>(m_CenterRoot.GetCenterIndex()).GetWantCd();
	}
	//-------------------------------------------------------
	// API、動的のアイテム更新がガッツリ絡んでおり、APIの完了を待ってからでないと切り分けられない。
	//-------------------------------------------------------
	private void OnCallbackApiSupportList(NetworkAPI_Base api_base)
	{
		if (api_base.IsError())
		{
			// A failed fetch reports failure to the transition flow, and m_MemberList stays unset.
			m_PreActionCallback(false);
			return;
		}

		m_creator.SetSetupAnim(true, true);

		m_MemberList = (api_base as NetworkAPI_GuildSupportList).GetData();

		// サーバー側のデータから送信済みのモノの削除。
		for (int i = m_MemberList.Count - 1; 0 <= i; --i)
		{
			if (m_MemberList[i].m_IsSend)
			{
				m_MemberList.Remove(m_MemberList[i]);
			}
		}

		m_PreActionCallback(true);
	}

	private IEnumerator CreateMemberList(bool isResetPos = true)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();

		// GetSelectWantCd needs the carousel children, so filtering waits until the carousel has
		// initialised.
		while(m_CenterRoot.m_isInitFinish == false)
		{
			yield return null;
		}

		// -1 means no filter. With a selected code of 4, only members whose m_nWantCd is 4 are
		// kept.
		var nMatchWantCd = m_IsFilterAll ? -1 : GetSelectWantCd();

		// 生成用データの選定
		var dataList = new List<GuildMenuGardenReachPresentListGridItem.InitData>();
		for(var i = 0 ; i < m_MemberList.Count ; ++i)
		{
			var member = m_MemberList[i];

			if (nMatchWantCd != -1 && nMatchWantCd != member.m_nWantCd)
			{
				continue;
			}

			var data = new GuildMenuGardenReachPresentListGridItem.InitData();
			data.m_MemberList = member;
			// Leaving m_MessageList null tells the shared row prefab that this row is a member to
			// give to, not a received message.
			data.m_MessageList = null;
			dataList.Add(data);
		}

		if (isResetPos)
		{
			// A full rebuild scrolls back to the top with the setup animation. A rebuild after
			// giving keeps the scroll position.
			m_creator.resetEnabled = true;
			m_creator.ResetPos();
			m_creator.SetSetupAnim(true, true);
		}
		else
		{
			// ソート時は表示順序が勝手に変わると見づらいので、非表示に矯正する
			m_creator.SetSetupAnim(false, true);
		}
		// ６４解除の可能性が極めて低く、上記の並びで処理を書くとAddObjが呼ばれずに処理が終わるので、強制的にここで表示設定する
		m_creator.gameObject.SetActive(true);
		
		// The all-give container is added as the top row, and both tap callbacks route to SetItem.
		CreateListAddObjTop<GuildMenuGardenReachPresentListGridItem.InitData>(dataList, m_prefabAllPresent, 1, SetItem, SetItem);

		while (m_creator.initFinish == false)
		{
			yield return null;
		}

		// Icons are applied only after the creator finishes, because GridItemIconChange walks its
		// list items.
		StartCoroutine(GridItemIconChange());

		// 使用していないラベルに「一覧が無いですよー」というのを足す。
		m_noItemObject.gameObject.SetActive(dataList.Count <= 0);

		// すべてのタップを受け付けない状態を解除
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
	}
	//-------------------------------------------------------
	private void AddSendData(long[] usr_user_ids, int want_cd)
	{
		// 送るべきユーザーの選定
		for (var i = 0; i < usr_user_ids.Length; ++i)
		{
			var id = usr_user_ids[i];
			// One entry is queued per user, all with the same wanted-item code.
			m_SendDataList.Add(new PresentData(id, want_cd));
		}

		// リストから送るべきユーザーを削除
		for (var i = 0; i < usr_user_ids.Length; ++i)
		{
			var id = usr_user_ids[i];

			// Removes every entry with the matching user id, so each user given to disappears from
			// the list.
			for (var j = m_MemberList.Count - 1; 0 <= j; --j)
			{
				if (m_MemberList[j].m_nUsrUserId == id)
				{
					m_MemberList.Remove(m_MemberList[j]);
				}
			}
		}

		// The list is rebuilt without resetting the scroll position or playing the setup
		// animation.
		StartCoroutine(CreateMemberList(false));
	}

	/// <summary>
	/// 遷移先
	/// スクリプト移動用
	/// 遷移時に処理を行う
	/// </summary>
	/// <param name="newScene">遷移先シーン</param>
	private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
	{
		var data_count = m_SendDataList.Count;
		if (0 >= data_count)
		{
			ScreenTransitions(newScene, isHidden);
			return;
		}

		// Queued entries become two parallel arrays. For example, (A, 3) and (B, 5) become ids [A,
		// B] and codes [3, 5].
		var usr_user_ids = new long[data_count];
		var want_cds = new int[data_count];
		for (var i = 0; i < data_count; ++i)
		{
			usr_user_ids[i] = m_SendDataList[i].usr_user_id;
			want_cds[i] = m_SendDataList[i].want_cd;
		}

		NetworkAPI_GuildSendPresent api = new NetworkAPI_GuildSendPresent();
		api.Run(usr_user_ids, want_cds, (NetworkAPI_Base result) => {
			// On an error the callback returns without transitioning, so the screen stays open and
			// the queue stays filled.
			if (result.IsError()) return;

			// 遷移時にスクリプトを返却
			ScreenTransitions(newScene, isHidden);
		});
	}

	// スキルをプレゼントする
	private void SetItem(object param)
	{
		if (param is GuildMenuGardenReachPresentAllPresentListGridItem)
		{
			OnClickAllFriendPresent();
		}
		else
		{
			var item = param as GuildMenuGardenReachPresentListGridItem;
			// A single tap gives to one user, using the wanted item currently centred in the
			// carousel.
			AddSendData(new long[1] { item.GetUsrUserId() }, GetSelectWantCd());
		}
	}

	private void OnCenterItemChangeCallback(int idx)
	{
		StartCoroutine(GridItemIconChange());
	}

	private IEnumerator GridItemIconChange()
	{
		var items = m_creator.GetListItems();
		// Starts at 1 to skip the header row that holds the all-give button.
		for (var i = 1; i < items.Count; i++)
		{
			var grid_items = ((GridListItemContainer)items[i]).GetItems();
			foreach (GuildMenuGardenReachPresentListGridItem grid_item in grid_items)
			{
				// Every member row gets the icon of the centred wanted item, whatever that member
				// wants.
				var want_data = MasterWantCd.Get(this.GetSelectWantCd().ToString());
				var base_item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(want_data.present_cd, want_data.present_id);
				grid_item.SetChangeIcon(want_data.present_cd, base_item);
			}
		}
		yield return null;
	}
	//-------------------------------------------------------

	/// <summary>
	/// タイトルバーの戻るボタンタップ時のコールバック
	/// </summary>
	public void OnClickReturn()
	{
		OnTransitions(SceneManager.eScreenState.GuildMenuGardenSupport);
	}
	//-------------------------------------------------------
	public void OnClickAllFriendPresent()
	{
		OokamiSoundManager.PlaySeOk();

		var list_data = GetListData();
		// 1始まりなのは、一行目がヘッダーのため
		var usr_user_ids = new long[list_data.Count - 1];
		for (var i = 1; i < list_data.Count; i++)
		{
			var grid_items = ((GridListItemContainer)list_data[i]).GetItems();
			// Only the first grid item of each row is read for its user id.
			usr_user_ids[i - 1] = ((GuildMenuGardenReachPresentListGridItem)grid_items[0]).GetUsrUserId();
		}

		AddSendData(usr_user_ids, GetSelectWantCd());
	}

	public void OnClickNext()
	{
		OokamiSoundManager.PlaySeTap();
		m_CenterRoot.Next();
	}
	public void OnClickPrev()
	{
		OokamiSoundManager.PlaySeTap();
		m_CenterRoot.Back();
	}
	//-------------------------------------------------------
	/// <summary>
	/// タイトルバーのフィルター選択時のコールバック
	/// </summary>
	public void OnClickFilter()
	{
		// Goes through OnTransitions, so queued presents are sent before the screen changes.
		OnTransitions(SceneManager.eScreenState.GuildMenuGardenAskPresent, true);
	}
	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_GivePresent_Title");
	}

	public override string GetTitleBarRightButtonText()
	{
		// The label depends on the current filter state.
		return m_IsFilterAll ? TextGetter.Get("Guild_WantMember_TitleBarSide") : TextGetter.Get("Guild_AllMember_TitleBarSide");
	}
	//-------------------------------------------------------
	private struct PresentData
	{
		public long usr_user_id;
		public int want_cd;

		public PresentData(long _usr_user_id, int _want_cd)
		{
			usr_user_id = _usr_user_id;
			want_cd = _want_cd;
		}
	}
}
