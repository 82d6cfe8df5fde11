/*
 * Runs the raid preparation screen. On enable it reads the chosen raid boss from scene transfer
 * data, fills the boss name, level and SP-cost labels and the attack-button sprites from the raid
 * atlas, and builds a cover-flow of party decks. Whichever deck is centred becomes the current
 * raid deck. Flicks move between decks or toggle the party layout, and either attack button runs
 * the raid-start API, then moves to the quest screen once the response is parsed. When the
 * previous screen is the raid main menu it reopens a boss result or status dialog, whose reward,
 * help and profile actions chain through further API callbacks and transfer-data keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen component for choosing a deck and attack type before starting a raid battle; most of its
/// state is rebuilt on every enable.
/// </summary>
public class QuestRaidPrepareMenu : OokamiBaseMenu {

	/// <summary>
	/// Indices into m_eLabels; Num is only used to size that array.
	/// </summary>
	private enum eLabelKind
	{
		BossName,		// ボス名
		BossLv,			// ボスレベル
		SpTextOne,		// 使用SP表示
		UseSpZero,		// 0
		UseSpNormal,	// 使用SP
		SpTextTwo,		// 使用SP表示
		UseSpStrong,	// 使用SP
		Num,
	};

	/// <summary>
	/// Each slot is read by its eLabelKind index, so the inspector order must follow the enum.
	/// </summary>
	[SerializeField]
	private UILabel[]	m_eLabels = new UILabel[(int)eLabelKind.Num];

	/// <summary>
	/// The flash sprites are the button size minus these amounts; a 300x120 button gets a 260x90
	/// flash.
	/// </summary>
	private const int	CONST_FLASH_WIDTH_SUB = 40;
	private const int	CONST_FLASH_HEIGHT_SUB = 30;
	/// <summary>
	/// Reference y position of the scroll view; Init shifts the attack buttons by the view's
	/// distance from it.
	/// </summary>
	private const int	CONST_DEFAULT_VIEW_POSY = -375;
	private const string	CONST_TEX_NAME_FRIEND = "common_other_usermark13";
	private const string	CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
	private const string	CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";

	[SerializeField]
	private CenterRoot m_root;

	[SerializeField]
	private ICenterItem m_partyObj;

	[SerializeField]
	private UIButton m_btnNormal = null;

	[SerializeField]
	private UIButton m_btnStrong = null;

	[SerializeField]
	private BoxCollider m_colNormalBtn = null;

	[SerializeField]
	private BoxCollider m_colStrongBtn = null;

	[SerializeField]
	private UISprite m_sprNormalBtn = null;

	[SerializeField]
	private UISprite m_sprStrongBtn = null;

	[SerializeField]
	private UISprite m_sprNormalBtnTitle = null;

	[SerializeField]
	private UISprite m_sprStrongBtnTitle = null;

	[SerializeField]
	private UISprite m_sprNormalBtnFlash = null;

	[SerializeField]
	private UISprite m_sprStrongBtnFlash = null;

	[SerializeField]
	private SpSetter m_SpSetter = null;

	[SerializeField]
	private GameObject m_objScrollViewButton = null;

	[SerializeField]
	private GameObject m_objScrollView = null;

	/// <summary>初期化完了したか.</summary>
	private bool m_isInitCenterRoot = false;

	/// <summary>
	/// False until the first Init has built the cover-flow; later Init calls only rebind the
	/// existing items.
	/// </summary>
	private bool m_IsInit = false;

	/// <summary>
	/// Keeps the button shift in Init to a single time, although Init runs on every enable.
	/// </summary>
	private bool m_isButtonShifted = false;

	/// <summary>
	/// Guards the attack buttons against repeated taps; it is cleared on success, on error, and
	/// when the unit box is full.
	/// </summary>
	private bool clicked = false;
	/// <summary>
	/// Tracks the current party layout; it decides which flick direction toggles the layout and
	/// which title-bar right button text is shown.
	/// </summary>
	private bool m_isWall = true;
	/// <summary>
	/// Set once a reward has been claimed for a defeated boss, and passed to the result dialog when
	/// it is reopened.
	/// </summary>
	private bool m_isGetRewardAfter = false;
	/// <summary>
	/// Deck number sent to the raid-start API; it starts from CurrentRaidDeckNo and is updated by
	/// OnCenter.
	/// </summary>
	private int m_selectNo = 1;
	private int m_selectIndex = -1;
	private string m_difficulty = null;
	/// <summary>
	/// Cover-flow index reapplied at the end of Init so the same deck stays centred after
	/// re-enabling.
	/// </summary>
	private int m_centerItemIndex = 0;
	/// <summary>
	/// Scroll position handed to the raid dialogs; restored from transfer data when coming from the
	/// raid main menu, otherwise 0.
	/// </summary>
	private float m_fBarPoint = 0;

	// 渡ってきたデータ
	private RaidBossList m_RaidList = null;
	/// <summary>
	/// Party view currently centred and the target of ChangeLayoutCallback; null until OnCenter
	/// first runs.
	/// </summary>
	private UnitPartyPrepareInit m_centerObj = null;
	private TitleBarPrefab m_title = null;
	private NetworkAPI_RaidStart m_api = null;

	/// <summary>
	/// Registers this screen's number and preload list once for the life of the object.
	/// </summary>
	void Awake() 
	{
		SetInfoMySelf();
		SetPreLoadList();
	}

	// Update is called once per frame
	void Update () 
	{
		// Flick input is polled every frame rather than event-driven.
		OnFlick();
	}

	void OnEnable()
	{
		base.OnEnable();
		m_api = new NetworkAPI_RaidStart();
		SetupTitleBar(OnClickReturn, OnClickChange);
		// m_RaidList must be set here, before Init reads it.
		m_RaidList = SceneManager.Instance.GetTransferData("PrepareRaidList", true) as RaidBossList;
		m_selectNo = PlayerManager.Instance.GetMyData().CurrentRaidDeckNo;
		// Init runs synchronously up to its first yield, so the button shift happens during this
		// call.
		StartCoroutine(Init());

		// Runs only when the previous screen number is the raid main menu.
		if (SceneManager.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.QuestRaidMainMenu) {
			m_fBarPoint = (float)SceneManager.Instance.GetTransferData("ReturnRaidMainScrollBarPoint", true);
			if (SceneManager.Instance.IsTransferDataEnabled("ReturnRaidMainRaidBossInfo")) {
				RaidBossInfo api = SceneManager.Instance.GetTransferData("ReturnRaidMainRaidBossInfo", true) as RaidBossInfo;
				// Reuses the boss info stored before leaving instead of fetching it again.
				RaidDefeatDialog(api, m_isGetRewardAfter);
			} else {
				// Without stored info the boss data is fetched; OnCallbackApiRaidBossInfo then
				// opens the same dialog.
				OnApiRaidBossInfo(PlayerManager.Instance.GetMyData().GetRaidMainData().m_nMstRaidGroup, m_RaidList.m_lRaidBossId);
			}
		}
        else
        {
            m_fBarPoint = 0;
        }
	}

	/// <summary>初期化.</summary>
	public IEnumerator Init()
	{
		// Moves the attack-button block once by however far the scroll view sits from -375, so the
		// buttons keep their offset whatever the view's position. Example: a view at -335 shifts
		// the buttons up by 40.
		if (!m_isButtonShifted) {
			m_isButtonShifted = true;
			float add_pos_y = m_objScrollView.transform.GetPosY() - CONST_DEFAULT_VIEW_POSY;
			m_objScrollViewButton.transform.SetPosY(m_objScrollViewButton.transform.GetPosY() + add_pos_y);
		}

		// atlas is filled by the load callback and is only read after the yield below has
		// completed.
		UIAtlas atlas = null;
		yield return MenuManager.Instance.StartCoroutine(
				QuestRaidDataManager.LoadRaidAtlas(OokamiConst.CONST_RAID_DEFAULT_ATLAS_NAME, (res) => { atlas = res; }));
	
		OokamiUtil.SetLabelM(m_eLabels[(int)eLabelKind.BossName], m_RaidList.m_strRaidName, UtilColor.CoconutsBrown);
		OokamiUtil.SetLabelS(m_eLabels[(int)eLabelKind.BossLv],   string.Format(TextGetter.Get("Quest_RaidPrepare_Lv"), m_RaidList.m_nRaidLv));

		OokamiUtil.SetLabelS(m_eLabels[(int)eLabelKind.SpTextOne], TextGetter.Get("Quest_RaidPrepare_SpText"));
		// A zero cost shows the UseSpZero label instead of UseSpNormal; a cost of 0 leaves
		// UseSpNormal hidden and writes "0" into UseSpZero.
		if (0 < m_RaidList.m_nAttackSpNormal)
		{
			m_eLabels[(int)eLabelKind.UseSpZero].gameObject.SetActive(false);
			m_eLabels[(int)eLabelKind.UseSpNormal].gameObject.SetActive(true);
			OokamiUtil.SetLabelS(m_eLabels[(int)eLabelKind.UseSpNormal], m_RaidList.m_nAttackSpNormal.ToString());
		}
		else
		{
			m_eLabels[(int)eLabelKind.UseSpZero].gameObject.SetActive(true);
			m_eLabels[(int)eLabelKind.UseSpNormal].gameObject.SetActive(false);
			OokamiUtil.SetLabelS(m_eLabels[(int)eLabelKind.UseSpZero], m_RaidList.m_nAttackSpNormal.ToString());
		}
		
		OokamiUtil.SetLabelS(m_eLabels[(int)eLabelKind.SpTextTwo], TextGetter.Get("Quest_RaidPrepare_SpText"));
		// The strong-attack cost label is always shown, whatever its value.
		OokamiUtil.SetLabelS(m_eLabels[(int)eLabelKind.UseSpStrong], m_RaidList.m_nAttackSpStrong.ToString());

		// SetBtnSprite keeps the prefab sprite when the name is empty, and otherwise resizes the
		// sprite, which the collider and flash sizes below then read.
		SetBtnSprite(m_sprNormalBtn, atlas, m_RaidList.m_strImageAttackNormalBtn);
		SetBtnSprite(m_sprNormalBtnTitle, atlas, m_RaidList.m_strImageAttackNormalTitle);
		SetBtnSprite(m_sprStrongBtn, atlas, m_RaidList.m_strImageAttackStrongBtn);
		SetBtnSprite(m_sprStrongBtnTitle, atlas, m_RaidList.m_strImageAttackStrongTitle);
		// Keeps the UIButton's normal-state sprite in step with the raid image, so state changes
		// do not swap back to the prefab sprite.
		m_btnNormal.normalSprite = m_RaidList.m_strImageAttackNormalBtn;
		m_btnStrong.normalSprite = m_RaidList.m_strImageAttackStrongBtn;

		// このままだと何故か当たり判定がボタンより大きくなるので調整
		m_colNormalBtn.size = new Vector3(m_sprNormalBtn.width, m_sprNormalBtn.height, 0f);
		m_colStrongBtn.size = new Vector3(m_sprStrongBtn.width, m_sprStrongBtn.height, 0f);
		
		// 点滅用スプライトも高さ設定
		m_sprNormalBtnFlash.height = m_sprNormalBtn.height - CONST_FLASH_HEIGHT_SUB;
		m_sprNormalBtnFlash.width = m_sprNormalBtn.width - CONST_FLASH_WIDTH_SUB;
		m_sprStrongBtnFlash.height = m_sprStrongBtn.height - CONST_FLASH_HEIGHT_SUB;
		m_sprStrongBtnFlash.width = m_sprStrongBtn.width - CONST_FLASH_WIDTH_SUB;

		// Refreshes the SP display on every enable.
		m_SpSetter.Init();
		if (!m_IsInit)
		{
			// First pass only: one cover-flow entry per party slot of the current raid deck.
			List<ICenterItem.stCenterItem> dataList = new List<ICenterItem.stCenterItem>();
			MyUserData myData = PlayerManager.Instance.GetMyData();
			List<UserParty> partyList = myData.GetPartyList(myData.CurrentRaidDeckNo);
			// partyList must hold at least CNT_PARTY_LENGTH entries, because each index up to that
			// count is read.
			for (int j = 0; j < OokamiConst.CNT_PARTY_LENGTH; ++j)
			{
				// The item reads these keys: the party data, the detail tap handler and the layout
				// toggle callback.
				Hashtable ht = new Hashtable();
				Action<object> detailTap = OnClickDetail;
				// オブジェクト生成支部
				ht["party"]			= partyList[j]; // 編成情報
				ht["detail"]		= detailTap; 
				Action<bool> callback	 = OnCenterItemChangeCallback;
				ht["callback"]		= callback; // スライダーチェンジCB
				dataList.Add(new ICenterItem.stCenterItem(m_partyObj, ht, j));
			}
			// The centring callback is set before Init so that centre changes reach OnCenter.
			m_root.callback = OnCenter;
			m_root.Init(dataList, true, false);
		}
		else
		{
			// On later enables the children already exist, so only the detail tap handler is
			// passed again.
			for (int j = 0; j < OokamiConst.CNT_PARTY_LENGTH; ++j)
			{
				UnitPartyInitializer item = m_root.GetChild<PartyCenterItem>(j).m_initialzer;
				item.Init(null, null, OnClickDetail, null);
			}
		}

		// 初期化まで待つ
		while (!m_root.m_isInitFinish) {
			yield return null;
		}

		// Set only after the cover-flow reports it has finished, so an interrupted first pass
		// builds the items again.
		m_IsInit = true;
		// Reapplies the saved centre so m_selectNo, CurrentRaidDeckNo and m_centerObj match the
		// visible deck.
		OnCenter(m_centerItemIndex);
	}

	void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.QuestRaidPrepareMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	void SetPreLoadList()
	{
		// QuestMenu is preloaded because a successful raid start transitions there.
		m_PreLoadList.Add((int)SceneManager.eScreenState.QuestMenu);
	}

	/// <summary>クエストのプロシージャ.</summary>
	void GoToQuestProc(bool normal)
	{
		// m_api is normally created in OnEnable; this creates it again if it is missing.
		if (null == m_api) {
			m_api = new NetworkAPI_RaidStart();
		}
		// The boss level, selected deck, attack type (true for the normal button), raid group and
		// boss id identify the attack; the SP recovery callback refreshes the SP display.
		m_api.Run(m_RaidList.m_nRaidLv, m_selectNo, normal
				, PlayerManager.Instance.GetMyData().GetRaidMainData().m_nMstRaidGroup
				, m_RaidList.m_lRaidBossId, OnSuccessConnect, OnErrorConnect
				, OnSpRecoveryCallback, true);
	}

	/// <summary>API通信成功時のコールバック.</summary>
	void OnSuccessConnect(NetworkAPI_Base api)
	{
		// Reopens the attack buttons for the next tap.
		clicked = false;

		SceneManager.Instance.GetTransferData("IsEvent", true);
		// The transition is deferred until the response has been parsed.
		StartCoroutine(SuccessProc(api as NetworkAPI_RaidStart));
	}

	/// <summary>体力回復CB.</summary>
	private void OnSpRecoveryCallback(NetworkAPI_Base api)
	{
		m_SpSetter.Init();
	}

	/// <summary>成功時のプロシージャ.</summary>
	IEnumerator SuccessProc(NetworkAPI_RaidStart api)
	{
		// Waiting here lets the quest screen see the parsed raid-start data.
		while(!api.isFinishParse){ yield return null; }

		// クエストメニューに遷移する
		ScreenTransitions(SceneManager.eScreenState.QuestMenu);
	}

	bool CheckAlreadyReadScenario(QuestListData data)
	{
		QuestClassData questClass = data.QuestClass;
		for(int j=0; j<questClass.m_QuestListData.Count; ++j)
		{
			if(questClass.m_QuestListData[j].QuestClearFlag == 1){
				return true;
			}
		}
		return data.IsClear();
	}

	/// <summary>API通信エラー時に来るところ.</summary>
	void OnErrorConnect(NetworkAPI_Base api)
	{
		// Releases the tap guard on any error; only the codes below change screen, and every other
		// code leaves the user here.
		clicked = false;
		// Code 750 leads to My Page; codes 751 and 752 lead back to the raid main menu.
		if (NetworkAPI_BaseErrorConst.ERROR_750 == api.GetResCode()) {
			ScreenTransitions(SceneManager.eScreenState.MyPageMenu);
		} else if (NetworkAPI_BaseErrorConst.ERROR_751 == api.GetResCode() || NetworkAPI_BaseErrorConst.ERROR_752 == api.GetResCode()) {
			ScreenTransitions(SceneManager.eScreenState.QuestRaidMainMenu);
		}
	}

	/// <summary>編成を変わった時のＣＢ.</summary>
	private void OnCenter(int index)
	{
		// index is a cover-flow position; the deck number comes from the party shown there.
		m_centerItemIndex = index;
		UnitPartyPrepareInit item = m_root.GetChild<PartyCenterItem>(m_centerItemIndex).m_initialzer as UnitPartyPrepareInit;
		m_selectNo = item.m_party.PartyNo;
		// Saving the deck number lets OnEnable open later visits on the same deck.
		PlayerManager.Instance.GetMyData().CurrentRaidDeckNo = m_selectNo;
		m_centerObj = item;
	}

	/// <summary>フリック処理.</summary>
	void OnFlick()
	{
		// Flicks are ignored while a popup is open; diagonal flicks count as their vertical
		// direction.
		if (InputManager.IsFlick(0) && !MenuManager.Instance.IsPopupOpen) {
			switch(InputManager.GetFlickDir(0)) {
			case TouchInput.eFlickDir.Up:
			case TouchInput.eFlickDir.RightUp:				
			case TouchInput.eFlickDir.LeftUp:
				// Up only acts while m_isWall is true and down only while it is false, so each
				// direction toggles the layout one way.
				if (m_isWall) {
					OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
					ChangeLayoutCallback(true);
				}
				break;
			case TouchInput.eFlickDir.RightDown:			
			case TouchInput.eFlickDir.Down:					
			case TouchInput.eFlickDir.LeftDown:	
				if (!m_isWall) {
					OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
					ChangeLayoutCallback(false);
				}
				break;
			// Right shows the previous deck and left shows the next one.
			case TouchInput.eFlickDir.Right:
				RootBack();
				break;
			case TouchInput.eFlickDir.Left:
				RootNext();
				break;
			default:
				break;
			}
		}
	}

	/// <summary>ボタンの画像を子サイズで合わせるメゾット.</summary>
	public void SetBtnSprite(UISprite ui_spr, UIAtlas atlas, string sprite_name)
	{
		if (string.IsNullOrEmpty(sprite_name)) {
			return;
		}
		ui_spr.atlas = atlas;
		ui_spr.spriteName = sprite_name;
		// MakePixelPerfect sizes the widget to the sprite, which is why Init reads width and
		// height afterwards.
		ui_spr.MakePixelPerfect();
	}
	
	#region カバーフローＣＢ
	/// <summary>中央レイアウトレイアウト.</summary>
	public void ChangeLayoutCallback(bool isWall)
	{
		// The flag is inverted before it is passed on: ChangeLayout receives false when isWall is
		// true.
		m_centerObj.ChangeLayout(!isWall, false);
	}

	/// <summary>中央カバーフロー.</summary>
	public void RootBack()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
		m_root.Back();
	}

	/// <summary>中央カバーフロー.</summary>
	public void RootNext()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
		m_root.Next();
	}

	/// <summary>カバーフローがスライドした.</summary>
	private void OnCenterItemChangeLayout()
	{
		List<GameObject> childObjs = m_root.GetChildrenGameObjecets();
		foreach(GameObject obj in childObjs)
		{
			obj.GetComponent<UnitPartyPrepareInit>().ChangeCenterLayout(73f);
		}
	}

	/// <summary>編成の戦士外側レイアウト切り替えが押された.</summary>
	private void OnCenterItemChangeCallback(bool toWall)
	{
		// Called from a party item's toggle; every child gets the same layout so that all decks
		// match when scrolled.
		m_isWall = toWall;
		List<GameObject> childObjs = m_root.GetChildrenGameObjecets();
		foreach(GameObject obj in childObjs)
		{
			obj.GetComponent<UnitPartyPrepareInit>().ChangeLayout(toWall, true);
		}
		// The title bar's right button text depends on m_isWall, so it is redrawn after the
		// change.
		RefreshTitleBar();
	}

	/// <summary>レイドボス情報取得API.</summary>
	private void OnApiRaidBossInfo(int mst_raid_group_id, long trn_raid_boss_id)
	{
		NetworkAPI_RaidBossInfo api = new NetworkAPI_RaidBossInfo();
		api.Run(mst_raid_group_id, trn_raid_boss_id, OnCallbackApiRaidBossInfo);
	}

	/// <summary>レイドボス情報取得APIのコールバック.</summary>
	private void OnCallbackApiRaidBossInfo(NetworkAPI_Base api)
	{
		// On error no dialog is shown.
		if (api.IsError()) {
			return;
		}
		NetworkAPI_RaidBossInfo info = api as NetworkAPI_RaidBossInfo;
		RaidBossInfo boss_info = info.GetRaidBossInfo();
		RaidDefeatDialog(boss_info, m_isGetRewardAfter);
	}

	/// <summary>レイドバトル終了ダイアログの報酬を受け取る処理.</summary>
	void RewardCallback(object param)
	{
		// The dialog passes itself, and its boss info supplies the raid group, boss id and ranking
		// for the reward request.
		RaidDefeatSuccessFailureDialog success_dialog = param as RaidDefeatSuccessFailureDialog;
		RaidBossInfo info = success_dialog.GetRaidBossInfo();
		OnApiGetRewardRequest(info.m_nMstRaidGroup, info.m_lRaidBossId, info.GetRanking(), success_dialog);
	}

	/// <summary>報酬を受け取るリクエストを投げるAPI.</summary>
	void OnApiGetRewardRequest(int mst_raid_group_id, long trn_raid_boss_id, int view_ranking, RaidDefeatSuccessFailureDialog item)
	{
		NetworkAPI_RaidGetReward request = new NetworkAPI_RaidGetReward(); 
		// The lambda carries the dialog through, so the callback can update or close it.
		request.Run(mst_raid_group_id, trn_raid_boss_id, view_ranking, (NetworkAPI_Base base_api) => OnCallbackApiGetReward(base_api, item));
	}

	/// <summary>討伐依頼を発するAPI.</summary>
	void OnApiHelpRequest(long trn_raid_boss_id)
	{
		NetworkAPI_RaidHelpRequest api = new NetworkAPI_RaidHelpRequest();
		api.Run(trn_raid_boss_id, OnCallbackApiHelpRequest);
	}

	/// <summary>報酬獲得演出再生.</summary>
	void PlayRewardProduction()
	{
		EffectManager.Instance.EffectStart(
				SceneManager.Instance.GetEffectBase(),
				EffectManager.eEffectCode.RaidReward, null, null, () => { });
	}

	/// <summary>報酬を受け取るリクエストを投げるAPIのコールバック.</summary>
	void OnCallbackApiGetReward(NetworkAPI_Base api, RaidDefeatSuccessFailureDialog item)
	{
		// On error the dialog stays as it is.
		if (api.IsError()) {
			return;
		}
		
		NetworkAPI_RaidGetReward info = api as NetworkAPI_RaidGetReward;
		RaidRewardList reward_list = info.GetRaidRewardList();
		// A ranking change takes priority: the dialog is refreshed through a popup and no reward
		// dialog is shown on this pass.
		if (reward_list.IsRankingUpdate()) {
			RankingUpdate(reward_list.m_strRewardMessage, info.GetRaidDamageList(), item);
			return;
		}
		// 倒した時は報酬ダイアログが出ずにボタンを非活性にするのみ
		if (QuestRaidDataManager.IsSuccessDefeat(item.GetRaidBossInfo().m_nRaidStatus)) {
			item.SetRewardBtnEnable(false);
			// Remembered so that a reopened result dialog is shown as already rewarded.
			m_isGetRewardAfter = true;
		}
		// 倒せなかったら自身のモーダルを閉じる
		else {
			MenuManager.Instance.ClosePopup(item.code);
		}
		// 報酬受け取り用ダイアログを出す
		FindRewardDialog(reward_list);
	}

	/// <summary>討伐依頼を発するAPIのコールバック.</summary>
	void OnCallbackApiHelpRequest(NetworkAPI_Base api)
	{
		if (api.IsError()) {
			return;
		}
		NetworkAPI_RaidHelpRequest info = api as NetworkAPI_RaidHelpRequest;
		if (info.IsHelpRequestSuccess()) {
			MenuManager.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Quest_RaidMain_HelpDialog_Title"),
					TextGetter.Get("Quest_RaidMain_HelpDialog_Message_Success"), null,
					null, BaseDialog.eTextAnchor.Center, false);
		} else {
			MenuManager.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Quest_RaidMain_HelpDialog_Title"),
					TextGetter.Get("Quest_RaidMain_HelpDialog_Message_Failure"), null,
					null, BaseDialog.eTextAnchor.Center, false); 
		}
	}

	/// <summary>報酬受け取りダイアログを生成する処理.</summary>
	void FindRewardDialog(RaidRewardList reward_list, int index = 0)
	{
		// A null list or a list with nothing to receive shows neither the effect nor the dialog.
		if (null == reward_list || !reward_list.IsGetReward()) {
			return;
		}
		// 演出再生
		PlayRewardProduction();

		// The animation effect is chosen from the present code of the reward.
		EffectManager.e2DEffectCode effect_code = MenuManager.Instance.GetGifAnimationEffectCd(reward_list.m_nPresentCd);
		MenuManager.Instance.ShowRaidRewardDialog(reward_list.m_strRewardText,
				() => { return true; }, null, null,
				BaseDialog.eTextAnchor.Center, effect_code, reward_list.m_nPresentCd, reward_list.m_nPresetnId, reward_list.m_SlotCd);
	}

	/// <summary>倒した時に出すダイアログ.</summary>
	void RaidDefeatDialog(RaidBossInfo raid_boss_info, bool get_reward_after = false)
	{
		// 勝った時
		if (QuestRaidDataManager.IsSuccessDefeat(raid_boss_info.m_nRaidStatus)) {
			MenuManager.Instance.ShowRaidDefeatSuccessFailuerDialog(raid_boss_info,
					RewardCallback, UserProfileCallback, m_fBarPoint, 0, get_reward_after);
		}
		// 負けた時
		else if (QuestRaidDataManager.IsFailureDefeat(raid_boss_info.m_nRaidStatus)) {
			MenuManager.Instance.ShowRaidDefeatSuccessFailuerDialog(raid_boss_info,
					RewardCallback, UserProfileCallback, m_fBarPoint, 0, false);
		}
		// どちらでもない時
		else {
			MenuManager.Instance.ShowRaidDefeatStatusDialog(raid_boss_info, null,
					HelpCallback, UserProfileCallback, m_fBarPoint, 0);
		}
	}

	/// <summary>ランキング更新ダイアログ.</summary>
	void RankingUpdate(string reward_message, List<RaidDamageList> damage_list, RaidDefeatSuccessFailureDialog item)
	{
		// A null damage list shows no popup, so the dialog keeps its old ranking.
		if (null == damage_list) {
			return;
		}
		// The dialog's message and damage list are only updated when the popup's button is
		// pressed.
		MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Quest_RaidMain_SuccessFailureDialog_RankingUpdate_Text"),
				() => {
				// 報酬テキストを設定
				item.SetRewardMessage(reward_message);

				// ダメージリストを設定
				item.OnCreateList(damage_list);
				return true; }, 
				null, BaseDialog.eTextAnchor.Center, false);
	}

	/// <summary>討伐依頼発行ダイアログのコールバック.</summary>
	void HelpCallback(object param)
	{
		// The status dialog supplies the boss id for the help request; the popup in
		// OnCallbackApiHelpRequest reports the result.
		RaidDefeatStatusDialog dialog = param as RaidDefeatStatusDialog;
		OnApiHelpRequest(dialog.GetTrnRaidBossId());
	}

	/// <summary>ユーザープロフィールダイアログのコールバック.</summary>
	void UserProfileCallback(object param)
	{
		// The selected grid row in the dialog carries the damage entry whose user id opens the
		// profile.
		RaidDefeatBaseDialog dialog = param as RaidDefeatBaseDialog;
		BaseGridItem item = dialog.GetBaseGridItem();
		RaidDamageList damage_list = item.GetParameter() as RaidDamageList;
		// レイド情報をセットしてから遷移
		SceneManager.Instance.SetTransferData("PrepareRaidList", m_RaidList);
		// Storing the boss info makes OnEnable reopen the dialog from it instead of fetching it
		// again.
		if (dialog.IsGetRewardAfter()) {
			SceneManager.Instance.SetTransferData("ReturnRaidMainRaidBossInfo", dialog.GetRaidBossInfo());
		}
		SceneManager.Instance.SetTransferData("ReturnRaidMainScrollBarPoint", dialog.GetBarPoint());
		OnTransitionsUserProfile(damage_list.m_lUsrUserId, CloseUserProfileDialog);
	} 

	/// <summary>ユーザープロフィールを閉じた時のコールバック.</summary>
	void CloseUserProfileDialog(int userid, int friendCd){}
	#endregion

	#region ボタンを叩いた時の動作

	/// <summary>戻るボタンが押された時.</summary>
	public void OnClickReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.QuestRaidMainMenu);
	}

	/// <summary>入れ替えボタンが押された時の処理.</summary>
	public void OnClickChange()
	{
		// Toggles using the current layout flag, the same way a flick does.
		ChangeLayoutCallback(m_isWall);
	}

	/// <summary>クエストスタートボタン（討伐）が押された時の処理.</summary>
	public void OnClickNormalQuest()
	{
		// The normal (討伐) button passes true and the strong (強襲) button passes false to the
		// raid-start API.
		OnClickGoToQuest(true, m_RaidList.m_nAttackSpNormal);
	}

	/// <summary>クエストスタートボタン（強襲）が押された時の処理.</summary>
	public void OnClickStrongQuest()
	{
		OnClickGoToQuest(false, m_RaidList.m_nAttackSpStrong);
	}

	/// <summary>スタートボタンを押した時のクエスト開始時の処理.</summary>
	void OnClickGoToQuest(bool normal, int use_sp)
	{
		// A tap while a start request is still pending is dropped.
		if (clicked) {
			return;
		}
		clicked = true;
		
		// A full unit box blocks the sortie; the guard is released so the user can retry after
		// making room.
		if (PlayerManager.Instance.CheckUnitNumMax()) {
			clicked = false;
			MenuManager.Instance.ShowPopupOverUnitDialog(true);
			return;
		}
		
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Quest_sortie, 0f, 0f);
		//情報保持
		GoToQuestProc(normal);
	}

	/// <summary>ユニットの詳細ボタンを押したとき.</summary>
	public void OnClickDetail(object obj)
	{
		OokamiSoundManager.PlaySeOk(0);
		// The tapped object must be a UnitListGridItem; if its unit data is null nothing happens.
		UserUnitListData item = ((UnitListGridItem)obj).m_param; /* 侍情報引っ張る */
		if(null == item){return;}
		// Raid data, the return screen and a copy of the preload list are passed so the unit
		// detail screen can come back here.
		SceneManager.Instance.SetTransferData("PrepareRaidList", m_RaidList);
		SceneManager.Instance.SetTransferData("ReturnBack", m_ScreenNo);
		SceneManager.Instance.SetTransferData("UnitDetail", item);
		List<int> preLoadList = new List<int>(m_PreLoadList);
		SceneManager.Instance.SetTransferData("PreLoad", preLoadList);
		ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu);
	}

	/// <summary>クエスト詳細ボタンを押したとき.</summary>
	public void OnClickQuestDetail()
	{
		// Uses the same fetch-and-dialog path as the return from the raid main menu.
		OnApiRaidBossInfo(PlayerManager.Instance.GetMyData().GetRaidMainData().m_nMstRaidGroup, m_RaidList.m_lRaidBossId);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Quest_PretareMenu_SortieConfimation");
	}

	public override string GetTitleBarRightButtonText()
	{
		// The label depends on m_isWall, so it changes whenever the layout toggles.
		return !m_isWall ? TextGetter.Get("Quest_PretareMenu_Knights") : TextGetter.Get("Quest_PretareMenu_Slayer");
	}
	#endregion //ボタンを叩いた時の動作
}
