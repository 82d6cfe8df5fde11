/*
 * Shows the result popup after a single battle: a reward grid, an experience count-up with a gauge
 * and a possible rank-up effect, and then, if partner data was handed over, a second panel of
 * follow candidates. Init reads its settings from the Hashtable in exParam and starts the opening
 * scale animation. OnUpdate drives that animation each frame and, once it stops, starts the
 * count-up a single time. The count-up feeds each value to OnUpdateLabel or
 * OnUpdateLabelExpPotion, which redraw the gauge; its end callback sets m_isExpAnimEnd, after
 * which OnUpdate hides the tap guard and sets FINISH so OK works. OK either switches to the follow
 * panel or closes the dialog and hands area data to the unit setting dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ==========================================================================
/// <summary>
/// 単体バトルの勝利後結果ダイアログクラス 
/// </summary>
// ==========================================================================
public class SingleBattleBattleResult : SubDialog
{

	/// <summary>
	/// Indexes into m_obj for the two panels. NUM is the count SetObject loops over, so m_obj needs
	/// at least NUM entries.
	/// </summary>
	public enum eDialogStatus
	{
		RESULT,
		FOLLOW,
		NUM,
	}

	/// <summary>
	/// Chooses which count-up callbacks run. NORMAL fills the level gauge, POTION_EXP fills the
	/// potion gauge against m_nPotionMaxExp, and FINISH is set by OnUpdate once the count-up has
	/// ended; OnClickOk proceeds only in FINISH.
	/// </summary>
	public enum eStatusExp
	{
		NORMAL,
		POTION_EXP,
		FINISH,
	}

	#region private変数
	/// <summary>
	/// Seconds each experience count-up runs; LevelUpAnim also waits this long before playing the
	/// voice.
	/// </summary>
	private const float CONST_DURATION_LABEL_ANIM = 1.5f;

	[SerializeField] GameObject m_rootObj;
	[SerializeField] GridListItemContainer m_prefab;
	[SerializeField] ScrollListCreator m_creator;
	[SerializeField] UIScrollView m_ScrollView;
	[SerializeField] UIPanel m_ScrollViewPanel;
	[SerializeField] UIScrollBar m_ScrollBar;
	[SerializeField] UISprite m_foreground;
	[SerializeField] UISprite m_background;
	/// <summary>
	/// Panel roots indexed by eDialogStatus: RESULT at 0 and FOLLOW at 1. ChangeDialogAnimation
	/// scales these between zero and one.
	/// </summary>
	[SerializeField] GameObject[] m_obj;
	[SerializeField] GageSetter m_gageExp;
	/// <summary>
	/// Active from Init until the count-up has ended, so taps are blocked through the opening
	/// sequence.
	/// </summary>
	[SerializeField] BoxCollider m_tapGuard;
	/// <summary>
	/// Follow candidate slots. Only the first three can receive data; any further slot is
	/// initialized with null.
	/// </summary>
	[SerializeField] UnitStatusResultFollowItem[] m_unitStatusFollowItem;
	[SerializeField] GameObject m_objRootUnitItems;

	/// <summary>
	/// Passed by ref to MenuManager.CreateList, which can change it between calls.
	/// </summary>
	private bool m_isInit = true;
	private List<SingleBattleGetItemGridItem.InitData> m_InitList;
	/// <summary>
	/// Replaced in Init by the "ResultPartnerData" transfer data when present. A non-empty list
	/// makes OK open the follow panel instead of closing.
	/// </summary>
	private List<UserSearchData> m_lDataFollow = new List<UserSearchData>();
	/// <summary>
	/// User ids toggled by long press; OnClickOkFollow sends one follow request per id.
	/// </summary>
	private List<long> m_lAddFollowUserIds = new List<long>();

	private eDialogStatus m_status;
	private FrontLineAreaData m_tmpAreaData;

	readonly Vector3 OPEN_SCALE_VALUE = Vector3.one;
	readonly Vector3 CLOSE_SCALE_VALUE = Vector3.zero;
	/// <summary>
	/// Set true by PlayAnimationDialog when a scale animation completes; ChangeDialogAnimation
	/// polls it to know when to go on.
	/// </summary>
	private bool m_itemsAnimationFinish = true;
	/// <summary>
	/// Seconds a panel takes to scale between zero and one, counted after the base class delay.
	/// </summary>
	private float m_animationDuration = 0.2f;
	private Transform m_animationTransform;
	private bool m_isAnimationOpen;

	/// <summary>
	/// While true, OnUpdate advances the scale animation instead of the experience logic, and
	/// buttons and taps are ignored.
	/// </summary>
	private bool m_itemsAnimationRunning;

	/// <summary>
	/// Current follow count and its cap, from Init; IsCheckFollow compares their sum with the
	/// selected ids.
	/// </summary>
	private int m_tmpFollowNum;
	private int m_tmpFollowNumMax;
	private eStatusExp m_statusAnim;

	private MyUserData m_userData;
	/// <summary>
	/// Experience gained in this battle and the end value of every count-up; 0 when "exp" is
	/// missing.
	/// </summary>
	private int m_nGetExp;
	private int m_nUserExp;
	private int m_nPotionMaxExp;
	private int m_nTmpExpAnim;
	/// <summary>
	/// Latches so ScreenInScoreLabel runs only on the first frame after the opening animation.
	/// </summary>
	private bool m_isExpAnimPlay;
	private bool m_isExpAnimEnd;
	/// <summary>
	/// Set by CheckLevelUp; makes OnEndCallback start the rank-up sequence.
	/// </summary>
	private bool m_isLvUp;

	[SerializeField] UpdateLabel m_updateLabelExp;
	[SerializeField] UILabel m_lblExp;
	private int m_TempObjectNo;
	private string m_TempGetMessage;
	/// <summary>
	/// Level read in Init. CheckLevelUp compares it with m_userLevel to detect a level crossing,
	/// and the rank-up dialog receives both.
	/// </summary>
	private int m_beforeLevel;
	private int m_userLevel;
	private BaseUIEffectController m_TmpEffect;
	private string m_rankupMsg;
	/// <summary>
	/// Latch that lets CheckLevelUp restart the count-up once only.
	/// </summary>
	private bool m_isTestLvUp;
	#endregion

	// ===========================================================================
	#region BaseDialogアクセッサ
	/// <summary>
	/// ダイアログ初期化関数
	/// </summary>
	/// <param name="param"></param>
	// ===========================================================================
	public override void Init(stDialogEntity param)
	{
		// The guard goes up first so taps are blocked through the opening animation and the
		// count-up; OnUpdate hides it.
		m_tapGuard.gameObject.SetActive(true);

		// The list stays invisible until OnSetupDepth has repositioned it.
		m_ScrollViewPanel.alpha = 0f;

		// 引数から読み込み
		OokamiUtil.SetLabelL(this.lbTitle, param.title);
		OokamiUtil.SetLabelSForDialog(this.lbMessage, param.message);

		//渡されたテーブル
		Hashtable tmpHashtable = (param.exParam as Hashtable);

		// These keys are read without checks; the int casts for "followNum" and "followNumMax"
		// throw if those keys are missing or hold anything but a boxed int.
		m_InitList = tmpHashtable["RewardList"] as List<SingleBattleGetItemGridItem.InitData>;		//報酬データ
		this.callback = tmpHashtable["callback"] as DialogCallback;	//コールバック


		m_tmpAreaData = tmpHashtable["areaData"] as FrontLineAreaData;
		m_tmpFollowNum = (int)tmpHashtable["followNum"];
		m_tmpFollowNumMax = (int)tmpHashtable["followNumMax"];
		m_rankupMsg = (string)tmpHashtable["rankUpMessage"];

		m_creator.SetSetupAnim(false, true);
		OnCreateList(m_InitList);
		m_ScrollBar.value = 0f;

		// フレンド取得
		if (SceneManager.Instance.IsTransferDataEnabled("ResultPartnerData"))
		{
			m_lDataFollow = SceneManager.Instance.GetTransferData("ResultPartnerData", true) as List<UserSearchData>;
		}

		// Slot i gets entry i only when i is below 3 and the entry is not null, and its position
		// value is i + 1, so slot 0 maps to position 1.
		if (m_lDataFollow.Count > 0)
		{
			for (int i = 0; i < m_unitStatusFollowItem.Length; ++i)
			{
				UserSearchData data = (i < 3 && i < m_lDataFollow.Count && m_lDataFollow[i] != null) ? m_lDataFollow[i] : null;
				m_unitStatusFollowItem[i].InitData(data, (SingleGuildBattleUnitSettingDialog.eSingleBattleMenberPosition)(i + 1));
				m_unitStatusFollowItem[i].SetCallback(OnTapCallback, OnTapLongCallback);
			}
		}


		// 経験値
		m_userData = PlayerManager.Instance.GetMyData();
		// Kept before the count-up; later compared with the level derived from Exp plus the shown
		// gain.
		m_beforeLevel = m_userData.Level;

		MasterUserLevel.MasterUserLevelData data2 = MasterUserLevel.Get(m_userData.Level.ToString());
		// Players at or above MasterUserLevel.MaxLevel get the potion gauge; everyone else keeps
		// NORMAL, the enum's default of 0.
		if (m_userData.Level >= MasterUserLevel.MaxLevel)
		{
			m_statusAnim = (m_userData.Level >= MasterUserLevel.MaxLevel) ? eStatusExp.POTION_EXP : eStatusExp.NORMAL;
		}

		// Gauge cleared; ScreenInScoreLabel or the count-up callbacks draw it after the opening
		// animation.
		m_gageExp.Initialize(0L, 0L, "0");
		// Missing keys default to 0; with m_nGetExp at 0 the count-up runs from 0 to 0.
		m_nGetExp = tmpHashtable.ContainsKey("exp") ? (int)tmpHashtable["exp"] : 0;
		m_nUserExp = tmpHashtable.ContainsKey("expNow") ? (int)tmpHashtable["expNow"] : 0;
		m_nTmpExpAnim = 0;
		m_nPotionMaxExp = m_userData.PotionMaxExp;

		// Passing RESULT for both statuses skips the closing phase and only scales the result
		// panel open.
		MenuManager.Instance.StartCoroutine(ChangeDialogAnimation(eDialogStatus.RESULT, eDialogStatus.RESULT));
	}

	#region 毎フレーム呼び出し関数
	// ===========================================================================
	/// <summary>
	/// 更新処理
	/// </summary>
	// ===========================================================================
	override protected void OnUpdate()
	{
		// AnimationRunning comes from the base class; nothing here advances while it is true.
		if (AnimationRunning)
		{
			return;
		}

		//アニメーション中はスキップ
		if (m_itemsAnimationRunning)
		{
			// The scale animation is stepped from this update loop; ChangeDialogAnimation only
			// waits on its finish flag.
			float deltaTime = Time.deltaTime;
			PlayAnimationDialog(deltaTime);
		}
		else
		{
			// The count-up begins on the first frame after the opening animation stops and is
			// never restarted from here.
			if (m_isExpAnimPlay == false)
			{
				m_isExpAnimPlay = true;
				ScreenInScoreLabel();
			}
			// Repeated every frame after the end, keeping the guard hidden and the status at
			// FINISH, which unlocks OnClickOk.
			if (m_isExpAnimEnd == true)
			{
				m_tapGuard.gameObject.SetActive(false);
				m_statusAnim = eStatusExp.FINISH;
			}
		}
	}
	#endregion
	// ===========================================================================
	/// <summary>
	/// サイズの設定
	/// </summary>
	/// <param name="size"></param>
	// ===========================================================================
	public override void SetSize(Vector2 size)
	{
	}
	#endregion

	// ===========================================================================
	/// <summary>
	/// 深度設定
	/// </summary>
	/// <param name="index"></param>
	// ===========================================================================
	public override int SetDepth(int index, BasePopup.ePopupKind kind = BasePopup.ePopupKind.Normal)
	{
		// The base depth is returned unchanged; finishing the list layout is left to a coroutine
		// run on MenuManager.
		int bgDepth = base.SetDepth(index, kind);

		MenuManager.Instance.StartCoroutine(OnSetupDepth(bgDepth + 1));

		return bgDepth;
	}

	// ===========================================================================
	/// <summary>
	/// 深度設定後のコールバック
	/// </summary>
	/// <param name="depth"></param>
	/// <returns></returns>
	// ===========================================================================
	private IEnumerator OnSetupDepth(int depth)
	{
		// Waits frame by frame until the creator has built its items, so Reposition sees the
		// complete list.
		while (!m_creator.initFinish)
		{
			yield return null;
		}

		m_creator.Reposition();
		m_creator.GetScrollView().UpdatePosition();
		// Shown only after repositioning, so the list is never seen mid-layout.
		m_ScrollViewPanel.alpha = 1f;

		if (m_ScrollView.enabled)
		{
			// A horizontal soft edge of 10 is applied only when scrolling is enabled.
			m_ScrollViewPanel.clipSoftness = new Vector2(10f, 0f);
		}
	}

	// ===========================================================================
	/// <summary>
	/// リスト生成
	/// </summary>
	/// <param name="initList"></param>
	// ===========================================================================
	public void OnCreateList(List<SingleBattleGetItemGridItem.InitData> initList)
	{
		MenuManager.CreateList(m_creator, m_prefab, ref m_isInit, initList);
	}

	//イベント
	//ボタン
	public void OnClickOk()
	{
		//アニメーション、フェード中は動作させない
		if (AnimationRunning || m_itemsAnimationRunning || m_statusAnim != eStatusExp.FINISH)
		{
			return;
		}
		OokamiSoundManager.PlaySeOk();

		// With candidates, the result panel closes and the follow panel opens; the dialog itself
		// stays open.
		if (m_lDataFollow != null && m_lDataFollow.Count > 0)
		{
			MenuManager.Instance.StartCoroutine(ChangeDialogAnimation(eDialogStatus.FOLLOW, eDialogStatus.RESULT));
		}
		else
		{
			// Button index 0 goes to OnClick before the popup is closed; the three closing steps
			// match those in OnClickOkFollow.
			OnClick(0);

			// ダイアログクローズ
			MenuManager.Instance.ClosePopup(this.code);

			// マイページ情報更新リクエスト送信
			PlayerManager.Instance.SendQuestMypageApi(result => { });

			// Only with area data are "Area" and "stageId" stored and the unit setting dialog
			// opened.
			if (m_tmpAreaData != null)
			{
				// 結果データ塗り替え数分を一時領域へ格納
				SceneManager.Instance.SetTransferData("Area", m_tmpAreaData);
				SceneManager.Instance.SetTransferData("stageId", m_tmpAreaData.MstQuestId);

				// 出撃予定のパーティ設定画面を表示する
				MenuManager.Instance.ShowSingleGuildBattleUnitSettingDialog("test");
			}
		}
	}

	// フォロー追加
	public void OnClickOkFollow()
	{
		//アニメーション、フェード中は動作させない
		if (AnimationRunning || m_itemsAnimationRunning)
		{
			// Unlike OnClickOk this does not check m_statusAnim; it is the follow panel's button.
			return;
		}
		OokamiSoundManager.PlaySeOk();

		// With nothing selected the dialog closes exactly as OnClickOk does.
		if (m_lAddFollowUserIds.Count <= 0)
		{
			OnClick(0);

			// ダイアログクローズ
			MenuManager.Instance.ClosePopup(this.code);

			// マイページ情報更新リクエスト送信
			PlayerManager.Instance.SendQuestMypageApi(result => { });

			if (m_tmpAreaData != null)
			{
				// 結果データ塗り替え数分を一時領域へ格納
				SceneManager.Instance.SetTransferData("Area", m_tmpAreaData);
				SceneManager.Instance.SetTransferData("stageId", m_tmpAreaData.MstQuestId);

				// 出撃予定のパーティ設定画面を表示する
				MenuManager.Instance.ShowSingleGuildBattleUnitSettingDialog("test");
			}
		}
		else if (m_lAddFollowUserIds.Count > 0 && IsCheckFollow())
		{
			// Each selected user gets its own request. The close steps run once, after every
			// request has succeeded, and the failure callback is empty, so a failed request leaves
			// the dialog open.
			NetworkAPI_UserFollow user = new NetworkAPI_UserFollow();
			// One request object serves every id.
			int remaining = m_lAddFollowUserIds.Count;
			for (int i = 0; i < m_lAddFollowUserIds.Count; ++i)
			{
				user.Run(m_lAddFollowUserIds[i], base_api =>
				{
					// With three ids, successes bring remaining to 2, 1 and 0; only the reply that
					// reaches 0 goes on, whichever request it belongs to.
					if (--remaining > 0)
					{
						return;
					}
					OnClick(0);

					// ダイアログクローズ
					MenuManager.Instance.ClosePopup(this.code);

					// マイページ情報更新リクエスト送信
					PlayerManager.Instance.SendQuestMypageApi(result => { });

					if (m_tmpAreaData != null)
					{
						// 結果データ塗り替え数分を一時領域へ格納
						SceneManager.Instance.SetTransferData("Area", m_tmpAreaData);
						SceneManager.Instance.SetTransferData("stageId", m_tmpAreaData.MstQuestId);

						// 出撃予定のパーティ設定画面を表示する
						MenuManager.Instance.ShowSingleGuildBattleUnitSettingDialog("test");
					}
				}, base_api => { });
			}
		}
		else
		{
			// Reached when the selection would exceed the cap; nothing is sent and the selection
			// is kept.
			MenuManager.Instance.ShowPopupOneBtnPlane(TextGetter.Get("SingleBattle_BattleSkipResult_FollowAreatTitle"), TextGetter.Get("SingleBattle_BattleSkipResult_FollowAreat"),
			                                          null, null, eTextAnchor.Center, false);
		}


	}

	/// <summary>
	/// タップしたら詳細
	/// </summary>
	/// <param name="param"></param>
	private void OnTapCallback(object param)
	{
		// Only the panel animation blocks this; AnimationRunning is not checked here.
		if(m_itemsAnimationRunning)
			return;
		
		// A param that is not a UnitStatusResultFollowItem makes item null, and the next line then
		// throws.
		var item = param as UnitStatusResultFollowItem;
		var data = item.GetParameter();

        // The tapped user's data is stored for the preset dialog opened below.
        SceneManager.Instance.SetTransferData("partnerSelectMenuUserData", data);

        var presetStatusInfo = new PartnerCorpsPresetDialog.PresetStatusInfo(data.m_unitAttribute, data.m_GradeCd, data.m_CorpsHp, data.m_CorpsAtk, data.m_CorpsDef, data.m_UserLv, data.m_UserPrisetComment, data.m_UserName, data.m_friendType);
        var presetList = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();



        // ユーザーのアルカナIDリストから全てをセット。
        for (int i = 0; i < data.m_lArcanaUnitIds.Count; i++)
        {
            var m_mstUnitID = data.m_lArcanaUnitIds[i];
            var mstArcanaID = data.m_lArcanaIds[i];

            var tempDic = new Dictionary<string, object>();
            // Fixed unit fields come first, then the two ids; Dictionary.Add throws on a duplicate
            // key, so SetDummyData must not add either id key.
            tempDic = SetDummyData(tempDic);
            tempDic.Add("mst_unit_id", m_mstUnitID);
            tempDic.Add("mst_arcana_id", mstArcanaID);

            UserUnitListData userUnitData = new UserUnitListData(tempDic);

            GuildMenuGuildBattlePositionActivityGridItem.InitData initData = new GuildMenuGuildBattlePositionActivityGridItem.InitData(
            GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone
            , false, userUnitData, i
            , GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Regular, data.m_unitAttribute);

            presetList.Add(initData);
        }

        // Taken from the transfer data (second argument true) and parsed from its string form; pos
        // stays 0 when missing or unparsable.
        var tempPartnerData = SceneManager.Instance.GetTransferData("ReturnScrollBarPoint", true);
        float pos = 0;
        if (tempPartnerData != null)
        {
            float.TryParse(tempPartnerData.ToString(), out pos);
        }

        // DialogCallback does nothing, so closing the preset dialog changes nothing here.
        MenuManager.Instance.ShowPartnerCorpsPresetDialog(presetStatusInfo, presetList, this.DialogCallback, pos);
	}

    /// <summary>
    /// Adds fixed unit fields to dic in place and returns the same dictionary; it throws if any of
    /// these keys is already present, so it needs a fresh dictionary.
    /// </summary>
    private Dictionary<string, object> SetDummyData(System.Collections.Generic.Dictionary<string, object> dic)
    {
        dic.Add("usr_user_unit_id", 0);
        dic.Add("user_unit_lv", 99);
        dic.Add("user_unit_exp", 999);
        dic.Add("user_unit_hp", 1);
        dic.Add("user_unit_atk", 1);
        dic.Add("user_unit_def", 1);
        dic.Add("user_unit_cure", 1);
        dic.Add("user_unit_personality_cd", 1);
        dic.Add("user_unit_limit_lv", 99);
        dic.Add("user_unit_favorite_flag", 0);
        dic.Add("ability_lv", 1);
        dic.Add("leader_skill_lv", 1);
        dic.Add("user_unit_soulup_cnt", 0);
        dic.Add("get_date", string.Empty);
        dic.Add("usr_user_core_id1", 0);
        dic.Add("usr_user_core_id2", 0);

        return dic;
    }

	/// <summary>
	/// フォロー追加・解除
	/// </summary>
	/// <param name="param"></param>
	void OnTapLongCallback(object param)
	{
		//アニメーション、フェード中は動作させない
		if (AnimationRunning || m_itemsAnimationRunning)
		{
			return;
		}
		
		var item = param as UnitStatusResultFollowItem;
		long userId = item.GetParameter().m_UsrUserId;

		// A toggle: the first long press adds the id with the OK sound and the next removes it
		// with the cancel sound, so the list never holds a duplicate.
		if (!m_lAddFollowUserIds.Contains(userId))
		{
			OokamiSoundManager.PlaySeOk();
			m_lAddFollowUserIds.Add(userId);
		}
		else
		{
			OokamiSoundManager.PlaySeCancel();
			m_lAddFollowUserIds.Remove(userId);
		}
	}

    /// <summary>
    /// PartnerCorpsPresetDialogのコールバック
    /// </summary>
    /// <param name="param"></param>
    private void DialogCallback(object param)
    {
        return;
    }


	bool IsCheckFollow()
	{
		// True when current follows plus selections fit the cap, e.g. 48 + 2 against 50 is true
		// and 48 + 3 is false.
		if (m_tmpFollowNum + m_lAddFollowUserIds.Count <= m_tmpFollowNumMax)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// ダイアログオープン、クローズの呼び出し
	/// </summary>
	/// <param name="status"></param>
	void SetObject(eDialogStatus status)
	{
		// Only m_obj[status] is activated; every other index below NUM is deactivated.
		bool flag = false;
		for (int i = 0; i < (int)eDialogStatus.NUM; ++i)
		{
			flag = i == (int)status ? true : false;
			m_obj[i].gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// ダイアログオープン・クローズアニメーション
	/// </summary>
	/// <param name="deltaTime"></param>
	void PlayAnimationDialog(float deltaTime)
	{
		// time and delay belong to the base class; scaling waits until time passes delay.
		time += deltaTime;

		if (time < delay)
		{
			// オープンアニメーションをディレイ
			return;
		}

		Vector3 scale = Vector3.one;
		// Once the duration has passed after the delay, the scale snaps to its final value and
		// time resets, and the cleared running flag lets ChangeDialogAnimation go on.
		if (m_animationDuration <= time - delay)
		{
			time = 0f;
			m_itemsAnimationRunning = false;
			m_itemsAnimationFinish = true;
			m_animationTransform.localScale = m_isAnimationOpen ? OPEN_SCALE_VALUE : CLOSE_SCALE_VALUE;
			return;
		}

		// Linear steps on all axes: a 0.016 s frame with the 0.2 s duration changes the scale by
		// 0.08.
		m_animationTransform.localScale += scale * (m_isAnimationOpen ? deltaTime : -deltaTime) / m_animationDuration;
	}

	/// <summary>
	/// Result→フォローリスト遷移
	/// </summary>
	/// <returns></returns>
	IEnumerator ChangeDialogAnimation(eDialogStatus openStatus, eDialogStatus closeStatus)
	{
		// The closing phase runs only when two different panels are given.
		if (closeStatus != openStatus)
		{
			//閉じる
			m_animationTransform = m_obj[(int)closeStatus].gameObject.transform;
			m_isAnimationOpen = false;

			m_itemsAnimationRunning = true;
			m_itemsAnimationFinish = false;

			// Yields one frame before polling the finish flag.
			yield return null;
			while (!m_itemsAnimationFinish)
			{
				yield return null;
			}

			//閉じ切ったら非アクティブ化
			m_animationTransform.gameObject.SetActive(false);
		}
		// A 0.2 s pause between closing one panel and opening the other, and before the first
		// opening as well.
		yield return new WaitForSeconds(0.2f);

		//開く
		m_animationTransform = m_obj[(int)openStatus].gameObject.transform;
		// Starts at zero so the open animation grows it to one.
		m_animationTransform.SetScale(Vector3.zero);
		m_animationTransform.gameObject.SetActive(true);

		//FOLLOWリストの場合スクロールを見えなくしておく
		if (openStatus == eDialogStatus.FOLLOW)
		{
			// The reward list is hidden while the follow panel grows.
			m_ScrollViewPanel.alpha = 0f;
		}

		m_isAnimationOpen = true;
		m_itemsAnimationRunning = true;
		m_itemsAnimationFinish = false;

		yield return null;
		while (!m_itemsAnimationFinish)
		{
			yield return null;
		}

		//FOLLOWリストの場合スクロールを見えるようにしておく
		if (openStatus == eDialogStatus.FOLLOW)
		{
			// Turned off and on again before alpha is restored, and the scroll bar is reset to the
			// start.
			m_ScrollViewPanel.gameObject.SetActive(false);
			m_ScrollViewPanel.gameObject.SetActive(true);
			m_ScrollViewPanel.alpha = 1f;
			m_ScrollBar.value = 0f;
		}
	}

	/// <summary>
	/// 表示演出
	/// </summary>
	private void ScreenInScoreLabel()
	{
		UpdateLabelStart();

		switch (m_statusAnim)
		{
			case eStatusExp.NORMAL:
				{
					MasterUserLevel.MasterUserLevelData masterData = MasterUserLevel.Get(m_userData.Level.ToString());

					//ユーザーNowEXP
					int userNowExp = m_userData.Exp - masterData.total_exp;
					// With next_exp at 0 the gauge keeps the zero values from Init.
					if (masterData.next_exp != 0)
					{
						m_gageExp.Initialize(userNowExp, masterData.next_exp, (masterData.next_exp - userNowExp).ToString());
					}
				}
				break;
			// The potion gauge is first drawn by OnUpdateLabelExpPotion.
			case eStatusExp.POTION_EXP:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 獲得EXPアニメ
	/// </summary>
	private void UpdateLabelStart()
	{
		// FINISH starts no count-up.
		switch (m_statusAnim)
		{
			case eStatusExp.NORMAL:
				m_updateLabelExp.InitAndUpdate(0, m_nGetExp, CONST_DURATION_LABEL_ANIM, OnUpdateLabel, OnEndCallback);
				break;
			case eStatusExp.POTION_EXP:
				m_updateLabelExp.InitAndUpdate(0, m_nGetExp, CONST_DURATION_LABEL_ANIM, OnUpdateLabelExpPotion, OnEndCallbackExpPotion);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 獲得EXPアニメ中の処理
	/// </summary>
	/// <param name="val"></param>
	private void OnUpdateLabel(int val)
	{
		m_lblExp.text = OokamiUtil.NumberToString1000Separator(val);

		// プレイヤーレベルアップ(仮データ)
		m_userLevel = MasterUserLevel.GetLevelFormExp(m_userData.Exp + val);

		MasterUserLevel.MasterUserLevelData masterData = MasterUserLevel.Get(m_userLevel.ToString());

		//ユーザーNowEXP
		int userNowExp = m_userData.Exp - masterData.total_exp + val;
		m_gageExp.Initialize(userNowExp, masterData.next_exp, (masterData.next_exp - userNowExp).ToString());

		CheckLevelUp(val, masterData);
	}

	/// <summary>
	/// EXPアニメ終了時
	/// </summary>
	private void OnEndCallback()
	{
		// The rank-up coroutine runs on MenuManager, and m_isExpAnimEnd is set at once, so
		// OnUpdate can reach FINISH before the effect ends.
		if (m_isLvUp)
		{
			MenuManager.Instance.StartCoroutine(AllEndUpdateExpLabelProc(m_isLvUp));
		}

		m_isExpAnimEnd = true;
	}

	/// <summary>
	/// レベルアップ確認
	/// </summary>
	/// <param name="val"></param>
	/// <param name="userTable"></param>
	private void CheckLevelUp(int val, MasterUserLevel.MasterUserLevelData userTable)
	{
		// Only the first level crossing gets here, because m_isTestLvUp latches. It restarts the
		// count-up from val on to m_nGetExp and sets m_isLvUp, so the end
		// callback plays the rank-up effect. Later OnUpdateLabel calls overwrite m_userLevel
		// again.
		if (m_userLevel != m_beforeLevel && !m_isTestLvUp)
		{
			m_isTestLvUp = true;
			m_updateLabelExp.Init(val, CONST_DURATION_LABEL_ANIM);
			m_updateLabelExp.InitAndUpdate(val, m_nGetExp, CONST_DURATION_LABEL_ANIM, OnUpdateLabel, OnEndCallback);
			// The two levels are set one apart so AllEndUpdateExpLabelProc can open the rank-up
			// dialog.
			m_beforeLevel = m_userData.Level;
			m_userLevel = m_beforeLevel + 1;
			m_isLvUp = true;
			MasterUserLevel.MasterUserLevelData masterData = MasterUserLevel.Get(m_userData.Level.ToString());
			int userNowExp = m_userData.Exp - userTable.total_exp;
			m_gageExp.Initialize(0L, userNowExp, "0");
		}
	}

	/// <summary>
	/// 獲得EXPアニメ中の処理
	/// </summary>
	/// <param name="val"></param>
	private void OnUpdateLabelExpPotion(int val)
	{
		m_lblExp.text = OokamiUtil.NumberToString1000Separator(val);

		MasterUserLevel.MasterUserLevelData masterData = MasterUserLevel.Get(m_userData.Level.ToString());


		// The gauge shows PotionExp + val of m_nPotionMaxExp, while the label counts from the
		// stored PotionExp: PotionExp 100, max 1,000 and val 50 give 150 of 1,000 and "900".
		m_gageExp.Initialize(m_userData.PotionExp + val, m_nPotionMaxExp, (m_nPotionMaxExp - m_userData.PotionExp).ToString());
	}

	/// <summary>
	/// EXPアニメ終了時
	/// </summary>
	private void OnEndCallbackExpPotion()
	{
		m_isExpAnimEnd = true;
	}

	/// <summary>
	/// レベルアップ等演出後処理
	/// </summary>
	/// <returns></returns>
	IEnumerator AllEndUpdateExpLabelProc(bool LevelUp)
	{
		if (LevelUp)
		{
			// Sound effects are cleared before the rank-up effect.
			OokamiSoundManager.AllRemoveSe();
			//レベルアップの演出
			yield return StartCoroutine(LevelUpAnim());

			// The tap guard is closed only after the effect has finished.
			MenuManager.Instance.CloseTapGuard();

			//ランクアップイベント
			if (m_beforeLevel != m_userLevel)
			{
				// The completion action is empty.
				MenuManager.Instance.ShowRankUpDialog(m_beforeLevel, m_userLevel, m_rankupMsg, () =>
				{
				});
			}
		}
	}

	/// <summary>
	/// ランクアップアニメーションを再生する
	/// </summary>
	/// <returns></returns>
	IEnumerator LevelUpAnim()
	{
		bool finish = false;
		// finish is set by the effect's end callback, which also destroys the effect object.
		m_TmpEffect = EffectManager.Instance.UIEffectStart(this.gameObject, EffectManager.e2DEffectCode.UserRankup, new Vector3(0, 0, 0), () =>
		{
			finish = true;
			Destroy(m_TmpEffect.gameObject);
			m_TmpEffect = null;
		});
		// The effect and all its children take this dialog's layer.
		SetLayer(m_TmpEffect.gameObject, this.gameObject.layer);
		//少し待つ
		yield return new WaitForSeconds(CONST_DURATION_LABEL_ANIM);
		VoiceManager.PlayVoiceOneShot("mypageCommonVoice", "RankUpVoice");
		//終わるまで待つ
		while (!finish)
		{
			yield return null;
		}
	}

	/// <summary>
	/// レイヤーを再帰的に変更する
	/// </summary>
	/// <param name="gameObject"></param>
	/// <param name="layerNo"></param>
	public void SetLayer(GameObject gameObject, int layerNo)
	{
		// Null returns; otherwise the layer is set on the object and then, depth first, on every
		// descendant.
		if (gameObject == null)
		{
			return;
		}
		gameObject.layer = layerNo;
		foreach (Transform child in gameObject.transform)
		{
			SetLayer(child.gameObject, layerNo);
		}
	}


	/// <summary>
	/// タップ時処理
	/// </summary>
	public void OnTapScreen()
	{
		if (AnimationRunning || m_itemsAnimationRunning)
		{
			return;
		}

		// The running count-up is ended and restarted from m_nGetExp to m_nGetExp over 0.1 s, so
		// label and gauge jump to the final value through the same callbacks.
		m_updateLabelExp.ForceEnd();
		// FINISH restarts nothing.
		switch (m_statusAnim)
		{
			case eStatusExp.NORMAL:
				{
					m_updateLabelExp.InitAndUpdate(m_nGetExp, m_nGetExp, 0.1f, OnUpdateLabel, OnEndCallback);
				}
				break;
			case eStatusExp.POTION_EXP:
				{
					m_updateLabelExp.InitAndUpdate(m_nGetExp, m_nGetExp, 0.1f, OnUpdateLabelExpPotion, OnEndCallbackExpPotion);
				}
				break;
			default:
				break;
		}
	}
}
