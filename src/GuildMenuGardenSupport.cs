/*
 * Builds the guild garden screen for receiving presents from guild members. Before the screen
 * appears, PreActions loads the wanted-item master and the server's present list together, then
 * stores the sendable count, which drives the badge on the title bar's give button. The list shows
 * the unaccepted messages from GuildDataManager, and a tap receives one message or, after a
 * confirmation, all of them through one receive request. On success, the guild present count is
 * lowered, a level-up effect and rank-up dialog play if the player's level changed, and the list
 * is rebuilt from the updated messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドメニュー：ガーデン：サポート画面
/// </summary>
public class GuildMenuGardenSupport : OokamiBaseMenu
{
	//-------------------------------------------------------
	//レイアウト
	//-------------------------------------------------------
	[SerializeField]
	private UILabel m_lblItemName;
	[SerializeField]
	private LoadIcon m_sprMyWantIcon;
	[SerializeField]
	private Transform m_transGetAll;
	[SerializeField]
	private UISprite m_sprGetAllBG;
	[SerializeField]
	private IconBadge m_badgePresentDisc;
	[SerializeField]
	private BaseListItemContainer m_prefabAllPresent;
	//-------------------------------------------------------
	private int m_nSendableCount;

	/// <summary>
	/// Holds the messages shown in the list. Tapping a row matches it here by support message id,
	/// and receiving edits this list.
	/// </summary>
	private List<GuildMessageList> m_MessageList;
	private List<int> m_MessageIdList = new List<int>();
	/// <summary>
	/// The player's level before a receive request. It is compared with m_userLevel afterwards to
	/// detect a rank-up.
	/// </summary>
	private int m_beforeLevel;
	private int m_userLevel;
	private BaseUIEffectController m_TmpEffect;
	/// <summary>
	/// Rank-up text from the receive API, passed to the rank-up dialog.
	/// </summary>
	private string m_rankupMsg;

	//-------------------------------------------------------
	private void Awake()
	{
		/* 画面番号設定 */
		SetScreenNo(SceneManager.eScreenState.GuildMenuGardenSupport);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGardenMaterialSelect);
	}
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
	}
	/// <summary>
	/// アクティブになった時に通る
	/// </summary>
	void OnEnable()
	{
		base.OnEnable();
		// タイトルバーの初期化
		SetupTitleBar(
			OnClickReturn
			, OnClickSendPresent
		);

		m_MessageIdList.Clear();
		// A want code of 0 shows the no-setting text instead of an icon.
		SetMyWantIcon(GuildDataManager.GetWantCd());

		// The same callback also runs directly after the list build, once a short delay has
		// passed.
		m_creator.SetInitFinishCallback(ScrollListInitCallback);

		m_MessageList = GuildDataManager.GetGuildMessageList();

		CreatePresentMemberList();
	}
	//-------------------------------------------------------
	private void Update()
	{
		CheckSelfDelete();
	}
	void OnDisable()
	{
	}
	//-------------------------------------------------------
	void OnDestroy()
	{
		// Releases the wanted-item master that PreviousInitCoroutine creates.
		MasterWantCd.Release();
	}
	//-------------------------------------------------------
	// 会話中に呼ばれるので、PreActionsのタイミングに入れる
	/// <summary>
	/// 次ロジックへ
	/// 画面遷移演出前に処理する
	/// </summary>
	protected override void PreActions()
	{
		// The coroutine runs on MenuManager, so it is tied to that object's lifetime, not this
		// screen's.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(PreviousInitCoroutine());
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
	/// <summary>
	/// 他のメニューから遷移が始まる時に通る
	/// </summary>
	/// <param name="oldScreen">Old screen.</param>
	/// <param name="newScreen">New screen.</param>
	/// <param name="isHidden">If set to <c>true</c> is hidden.</param>
	public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
	{
		OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
	}
	//-------------------------------------------------------
	//********事前情報取得
	private IEnumerator PreviousInitCoroutine()
	{
		// Starts loading the wanted-item master, which SetMyWantIcon and the list icons read
		// through Get.
		MasterWantCd.Create("wantCd", true);

		bool isWait = true;
		bool isError = false;
		var api = new NetworkAPI_GuildPresentList();
		api.Run((NetworkAPI_Base base_api) =>
				{
					isWait = false;
					isError = base_api.IsError();
				});

		// Continues only when the API has answered and the master read has completed, whichever
		// finishes last.
		while (isWait || MasterWantCd.IsReadCompleta() == false)
		{
			yield return null;
		}

		m_nSendableCount = api.GetSendableCount();
		// ヘッダー部分他でも使うので保存する
		GuildDataManager.SetSendableCnt(api.GetSendableCount());

		// An API error reports failure to the transition flow, but the sendable count is still
		// stored.
		m_PreActionCallback(!isError);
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
		// The header row with the receive-all button shows only when the list holds more than two
		// entries.
		listDataList[0].gameObject.SetActive(listDataList.Count > 2);

		var gridListItemContainer = listDataList[0] as GridListItemContainer;
		if (gridListItemContainer != null)
		{
			var item = gridListItemContainer.GetItems()[0] as GuildMenuGardenReachPresentAllPresentListGridItem;
			if (item != null)
			{
				item.SetButtonText(TextGetter.Get("Guild_PresentAllGet"));
			}
		}
	}
	//-------------------------------------------------------
	private void CreatePresentMemberList()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreatePresentMemberListCoroutine());
	}
	private IEnumerator CreatePresentMemberListCoroutine(bool isSetupAnim = true)
	{
		var dataList = new List<GuildMenuGardenReachPresentListGridItem.InitData>();
		for (var i = 0; i < m_MessageList.Count; ++i)
		{
			var message = m_MessageList[i];

			//受け取り済みをスルー
			if (message.m_bAcceptFlag)
			{
				continue;
			}

			var data = new GuildMenuGardenReachPresentListGridItem.InitData();
			// A null m_MemberList with a message set makes the shared row prefab act as a
			// received-present row.
			data.m_MemberList = null;
			data.m_MessageList = message;
			dataList.Add(data);
		}

		// ６４解除の可能性が極めて低く、上記の並びで処理を書くとAddObjが呼ばれずに処理が終わるので、強制的にここで表示設定する
		m_creator.gameObject.SetActive(true);
		// ソート時は表示順序が勝手に変わると見づらいので、非表示に矯正する
		m_creator.SetSetupAnim(isSetupAnim, true);
		// The receive-all container goes on top. Both kinds of row tap route to
		// OnTapRecivePresent.
		CreateListAddObjTop<GuildMenuGardenReachPresentListGridItem.InitData>(dataList, m_prefabAllPresent, 1, OnTapRecivePresent, null);


		while (m_creator.initFinish == false)
		{
			yield return null;
		}
		// Waits briefly after init before adjusting the header row, then applies the same header
		// logic again.
		yield return new WaitForSeconds(0.1f);
		ScrollListInitCallback();

		// 使用していないラベルに「一覧が無いですよー」というのを足す。
		m_noItemObject.gameObject.SetActive(dataList.Count <= 0);
	}
	//-------------------------------------------------------
	/// <summary>
	/// 自分の欲しい物を表示する
	/// </summary>
	private void SetMyWantIcon(int want_cd)
	{
		//欲しい物設定無しなら、アイコンは表示しない
		if (want_cd == 0)
		{
			m_lblItemName.text = TextGetter.Get("Guild_Want_NoSetting");
			m_badgePresentDisc.SetText(string.Empty);
		}
		else
		{
			//欲しい物情報
			var data = global::MasterWantCd.Get(want_cd.ToString());
			// Turns the master entry's present code and id into a displayable item for the name,
			// description and icon.
			BaseItem item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(data.present_cd, data.present_id);
			m_lblItemName.text = item.name;
			m_badgePresentDisc.SetText(item.description);

			//アイコン設定
			m_sprMyWantIcon.SetIconSprite(data.present_cd, (uint)item.resource_id, item.atlas_name, item.sprite_name, 0, 0);
		}
	}

	//-------------------------------------------------------
	//********メッセージIDのリスト保持
	private void AddMessageId(GuildMessageList message = null)
	{
		// A null message means receive all. In that case no id array is sent and the all flag is
		// set.
		bool isSendAll = message == null;
		//プレゼント前LvUPチェック用
		m_beforeLevel = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level;

		NetworkAPI_GuildReceivePresent api = new NetworkAPI_GuildReceivePresent();
		api.Run(isSendAll ? null : new long[1] {message.m_nUsrUserSupportMessageId}, isSendAll, (NetworkAPI_Base result) =>
		{
			if (result.IsError()) return;

			var now_grid_list = api.GetMessageList();
			// Counts how many were received. For example, 10 listed messages with 3 left after
			// receive-all gives 7; a single receive counts 1.
			int my_material_cnt = isSendAll ? (m_MessageList.Count - now_grid_list.Count) : 1;

			// Lowers the stored guild present count by that amount, so a count of 12 after
			// receiving 7 becomes 5.
			my_material_cnt = GuildDataManager.GetGuildData().m_PresentCount - my_material_cnt;
			GuildDataManager.UpdatePresentCount((ushort) my_material_cnt);

			//レベル情報取得用にセット
			m_rankupMsg = api.m_rankupMsg;
			if (isSendAll)
			{
				// For receive-all, the level check waits until the result popup's OK button is
				// pressed, so the rank-up effect plays after the popup closes.
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
					TextGetter.Get("Guild_Present") + TextGetter.Get("Guild_Get"),
					api.GetMessage(),
					() => { 
								m_userLevel = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level; 
                                if (m_beforeLevel != m_userLevel)
                                {
                                    // The tap guard stays up during the level-up effect and is
                                    // closed in AllEndUpdateExpLabelProc.
                                    SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();
                                    StartCoroutine(AllEndUpdateExpLabelProc(true));
                                }

								return true;
							},
					null,
					anchor: BaseDialog.eTextAnchor.Center
					);
			}
			else
			{
				//プレゼント前後のLvチェック
				m_userLevel = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level; 
                // For a single receive, the level is compared at once because no popup is shown.
                if (m_beforeLevel != m_userLevel)
                {
                    SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();
                    StartCoroutine(AllEndUpdateExpLabelProc(true));
                }
			}

			if (isSendAll)
			{
				// セットで作られているので、片方だけ生成するのは、おかしいので
				m_MessageList.Clear();
				foreach(var grid_data in now_grid_list)
				{
					m_MessageList.Add(grid_data);
				}
			}
			else
			{
				m_MessageList.Remove(message);
			}
			// Rebuilds the list without the setup animation.
			StartCoroutine(CreatePresentMemberListCoroutine(false));
		});
	}

	/// <summary>
	/// 全て受け取り（サーバー送り）を選択したか
	/// </summary>
	private bool CallbackAllGet()
	{
		AddMessageId(null);
		return true;
	}
	
	//-------------------------------------------------------
    
     private IEnumerator AllEndUpdateExpLabelProc(bool LevelUp)
    {
        if (LevelUp)
        {
            // Waits for the full level-up effect before releasing taps and opening the rank-up
            // dialog.
            yield return StartCoroutine(LevelUpAnim());

            // すべてのタップを受け付けない状態を解除
			SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();	// 重複するけどこっちが先でIconBadgeでの反応がおかしいことが発覚した。。

            if (m_beforeLevel != m_userLevel)
            {
				// Shows the levels before and after, with the rank-up text saved from the receive
				// API.
				SingletonMonoBehaviour<MenuManager>.Instance.ShowRankUpDialog(m_beforeLevel, m_userLevel, m_rankupMsg, () => { });
            }
        }
	}

	//-------------------------------------------------------
	//レベルUP演出
	private IEnumerator LevelUpAnim()
	{
		bool finish = false;

		// The completion callback destroys the effect object and ends the wait below.
		m_TmpEffect = EffectManager.Instance.UIEffectStart(SceneManager.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.UserRankup, new Vector3(0f, 0f, 0f), () =>
		{
			finish = true;
			Destroy(m_TmpEffect.gameObject);
			m_TmpEffect = null;
		});

		// The rank-up voice starts 1.5 seconds into the effect.
		yield return new WaitForSeconds(1.5f);

		VoiceManager.PlayVoiceOneShot(
			OokamiConst.CONST_MYPAGE_COMMON_VOICE_BUNDLENAME,
			OokamiConst.CONST_MYPAGE_COMMON_RANKUP_VOICE);

		// 終了待ち
		while (!finish)
		{
			yield return null;
		}
	}


	//-------------------------------------------------------
    //InfoBarの表示更新
	private void UpdateHeader(GuildMessageList[] message_list)
	{
		// Adds the coin presents in the given messages to the player's coin total and refreshes
		// the header view.
		if (message_list == null) return;

        int add_coin_cnt = 0;

        //全部受け取りの場合は、InfoBarが増えているのでごまかす
        for (int i = 0; i < message_list.Length; ++i)
        {
            var message = message_list[i];
			// Only messages whose present id is the coin material id add to the coin total.
			if (message.m_nPresentId == (int)BaseItem.eMaetrialItemID.CoinPayment)
            {
                add_coin_cnt += message.m_nPresentCount;
            }
        }

        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdateCoin(add_coin_cnt);
        SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
	}

	/// <summary>
	/// 単体のプレゼント受け取り
	/// </summary>
	private void OnTapRecivePresent(object param)
	{
		// このページで利用されているボタンが元になっているPrefabとことなるので、切り分ける。
		if (param is GuildMenuGardenReachPresentAllPresentListGridItem)
		{
			OnClickGetAll();
		}
		else
		{
			var item = param as GuildMenuGardenReachPresentListGridItem;
			for (var i = 0; i < m_MessageList.Count; i++)
			{
				// Receives the first message whose support message id matches the tapped row. A
				// row with no match does nothing.
				if (m_MessageList[i].m_nUsrUserSupportMessageId == item.GetUsrUserSupportMessageId())
				{
					AddMessageId(m_MessageList[i]);
					break;
				}
			}
		}
	}
	//-------------------------------------------------------
	/// <summary>
	/// 遷移先
	/// スクリプト移動用
	/// 遷移時に処理を行う
	/// </summary>
	/// <param name="newScene">遷移先シーン</param>
	private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
	{
		ScreenTransitions(newScene, isHidden);
	}
	//-------------------------------------------------------
	/// <summary>
	/// タイトルバーの戻るボタンタップ時のコールバック
	/// </summary>
	public void OnClickReturn()
	{
		OnTransitions(SceneManager.eScreenState.GuildMenu, true);
	}
	public void OnClickScrounge()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.GuildMenuGardenMaterialSelect, true);
	}
	/// <summary>
	/// タイトルバーの送る項目をタップした時のコールバック
	/// </summary>
	public void OnClickSendPresent()
	{
		ScreenTransitions(SceneManager.eScreenState.GuildMenuGardenAskPresent, true);
	}
	/// <summary>
	/// すべて受け取る
	/// </summary>
	public void OnClickGetAll()
	{
		OokamiSoundManager.PlaySeOk();

		// Receive-all runs only when the confirmation is accepted, through CallbackAllGet.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			TextGetter.Get("Guild_PresentAllGetCheckTitle"),
			TextGetter.Get("Guild_PresentAllGetCheckText"),
			CallbackAllGet,
			anchor: BaseDialog.eTextAnchor.Center
		);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_Present");
	}

	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("Guild_Give");
	}

	public override string GetTitleBarRightButtonBadgeLabel()
	{
		return TextGetter.Get("Footer_BatchFlgText");
	}

	public override bool IsTitleBarRightButtonBadge()
	{
		// The give button shows its badge only when the server reported at least one present still
		// sendable.
		return (m_nSendableCount > 0)? true : false;
	}
}
