/*
 * Drives the raid main menu screen. On enable it picks a path from the previous screen number, may
 * open a result or boss-info dialog, and starts coroutines that wait on m_isApiCall before reading
 * raid data to fill labels, load the top background and build the boss list. That flag is set
 * either directly in OnEnable or by the raid-main and reward API callbacks, and GetRaidData
 * returns null until it is set. Taps on list rows and dialog buttons call further APIs whose
 * callbacks open dialogs, claim rewards, send help requests or move to other screens, passing
 * indexes, scroll points and boss data as string-keyed transfer data. Loaded background textures
 * are cached per raid group id and released when the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class QuestRaidMainMenu : OokamiBaseMenu
{
	// 定数定義
	private const string CONST_PUSH_BOTTON_NAME_ENABLE  = "raidbattle_btn_pushon01";  // プッシュボタン有効
	private const string CONST_PUSH_BOTTON_NAME_DISABLE = "raidbattle_btn_push01";    // プッシュボタン無効
    // プロフィール画面の情報
	private const string CONST_TEX_NAME_FRIEND          = "common_other_usermark13";  // 相互フレンド
	private const string CONST_TEX_NAME_FOLLOW          = "common_other_usermark11";  // フォロー
	private const string CONST_TEX_NAME_FOLLOWER        = "common_other_usermark12";  // フォロワー

	/// <summary>
	/// Indexes into m_lblLabels; Num is the element count used to size that array, so new labels
	/// must be added before Num.
	/// </summary>
	private enum eLabel
	{
		Rank = 0,
		RankNum,
		RankSub,
		Point,
		PointNum,
		PointSub,

		Num
	}

    // 非公開メンバ変数
    [SerializeField] private UILabel[] m_lblLabels = new UILabel[(int)(eLabel.Num)];
    [SerializeField] private UIButton m_btnPush = null;
	[SerializeField] private UITexture m_texTopRaidBossRoot = null;   // Tween再生中のルートUI
    [SerializeField] private UITexture m_texTopRaidBoss = null;
    [SerializeField] private SpSetter m_SpSetter = null;
    /// <summary>
    /// Cleared by OnApiRaidMain and set again only at the end of CreateListCoroutine, so a second
    /// raid-main request is dropped until a full list build has finished.
    /// </summary>
    private bool m_isRequestEnable = true;                            // リストの生成が可能か
    /// <summary>
    /// While true, CreateListCoroutine keeps the loading icon up; PreActions sets it and
    /// PlayDiscoveryProduction clears it at once or when the effect ends.
    /// </summary>
    private bool m_isDiscoveryProduction = false;
    /// <summary>
    /// Set before the reward effect starts and cleared by that effect's completion callback.
    /// </summary>
    private bool m_isRaidRewardProduction = false;
    /// <summary>
    /// Gate for everything that reads raid data: the waiting coroutines spin on it and GetRaidData
    /// returns null while it is false. It is set in OnEnable's non-raid-battle branch, in the
    /// raid-main callback and in the reward callback.
    /// </summary>
    private bool m_isApiCall = false;
    private bool m_isInitFinish = false;
    /// <summary>
    /// Guards against repeat push taps while a push-change request is pending; SetPushCallback
    /// clears it.
    /// </summary>
    private bool m_isPushApi = false;
    private int m_selectIndex = -1;
    /// <summary>
    /// List container index handed to the defeat dialogs; it comes from transfer data, from the
    /// tapped row, or is 0 when saved boss info is reopened.
    /// </summary>
    private int m_nDialogFindIndex = 0;
    /// <summary>
    /// Code returned by the last defeat dialog; ClosePopup and the profile transfer data use it.
    /// </summary>
    private int m_popupcode = -1;
    /// <summary>
    /// Scroll bar point passed to the dialogs and saved for the prepare screen; it stays -1 until
    /// OnEnable sets it.
    /// </summary>
    private float m_fBarPoint = -1;
    /// <summary>
    /// Background resources keyed by the raid group id passed as src_id; entries are added only for
    /// successful loads.
    /// </summary>
    private Dictionary<int, ResourceObj> m_Texture;
    /// <summary>
    /// Dialog that opened the user profile, kept so CloseUserProfileDialog can update that dialog's
    /// ranking list.
    /// </summary>
    private RaidDefeatBaseDialog m_raidDefeatBaseDialog = null;

    // カスタムメソッド
    #region Unity Function

    private void Awake()
    {
        // SetScreenNo has to run first, because the next line adds m_ScreenNo to the preload list.
        SetScreenNo(SceneManager.eScreenState.QuestRaidMainMenu);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add(2200);
    }

    private void Update()
    {
        CheckSelfDelete();
    }

    private void OnDestroy()
    {
		ReleaseTex();
    }

	/// <summary>
	/// Releases each cached resource, empties the cache and drops both texture references; both
	/// UITexture fields are dereferenced without a null check, so they must be assigned.
	/// </summary>
	private void ReleaseTex()
	{
		if (m_Texture != null)
		{
			foreach (KeyValuePair<int, ResourceObj> obj in m_Texture)
			{
				if (obj.Value != null) obj.Value.Release();
			}
			// Emptying the cache after release makes a later LoadBackground load the texture again
			// instead of using a released object.
			m_Texture.Clear();
		}

		m_texTopRaidBossRoot.mainTexture = null;
		m_texTopRaidBoss.mainTexture = null;
	}

    #endregion

    #region Screen Function

    /// <summary>
    /// Order matters here: the raid-battle test uses integer division, so a previous screen number
    /// of 3105 yields 3, which is compared with RaidBattle. The init callback is registered before
    /// the coroutines start, and the raid-battle-menu branch then restores the scroll point before
    /// any dialog that reads it is opened.
    /// </summary>
    private void OnEnable()
    {
        // レイドバトルからの遷移ではない
		if ((int)SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo / 1000 != (int)SceneManager.eSceneState.RaidBattle)
		{
			// ダメージ計算ダイアログ表示
			RaidReusltData data = (RaidReusltData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("RaidResultData", true);
			// A pending raid result reopens the defeat dialog for its boss at the list index saved
			// under ReturnRaidMainIndex.
			if (data != null)
			{
				m_nDialogFindIndex = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnRaidMainIndex", true);
				RaidDefeatDialog(data.m_RaidBossInfo);
			}

            // 初回出撃時に戦闘に入念が出る
			if (data != null && data.m_isFirst && !data.m_RaidBossInfo.IsRaidDeath())
			{
				// The first-help prompt appears only for a first attempt whose boss is still
				// alive.
				FirstHelp(data);
			}

            // ロード画面描写
            m_creator.SetSetupAnim(true, true);  // ぐるぐるアイコン表示

            // Setting the flag here releases the waiting coroutines at once, so they read the raid
            // data already held in the player data without waiting for a raid-main response.
            m_isApiCall = true;  // ScreenOut時のロード直接に入れる
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(LoadBackground(m_texTopRaidBoss, GetRaidData().m_strRaidTopImg, GetRaidData().m_nMstRaidGroup));
		}

		base.OnEnable();

        // リストの初期位置確定
        m_creator.SetInitFinishCallback(ScrollListInitCallback);

        // OnSetupCoroutine runs on this component, while the list coroutine runs on MenuManager,
        // so disabling this object does not stop the list build.
        StartCoroutine(OnSetupCoroutine());
        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateListCoroutine());  // リスト作成

        // レイドバトルシーンから
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.RaidBattleMenu)
        {
            // Returning from the raid battle menu restores the scroll point saved before leaving,
            // as UserProfileCallback and OnClickRaidDefeat do.
            m_fBarPoint = (float)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnRaidMainScrollBarPoint", true);

            // Saved boss info exists only when the profile was opened from a dialog shown after a
            // reward claim, so that dialog is reopened directly with get_reward_after true.
            // Otherwise the boss info is fetched again for the saved list index.
            if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("ReturnRaidMainRaidBossInfo"))
            {
                m_nDialogFindIndex = 0;
                RaidBossInfo raid_boss_info = (RaidBossInfo)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnRaidMainRaidBossInfo", true);
                RaidDefeatDialog(raid_boss_info, true);
            }
            else
            {
                m_nDialogFindIndex = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnRaidMainIndex", true);
                OnApiRaidBossInfo(m_nDialogFindIndex);
            }
        }
        else
        {
            // On any other entry, the dialogs start from scroll point 0.
            m_fBarPoint = 0.0f;
        }
    }

    public override void ScreenOut(OnComplete _callback)
    {
        base.ScreenOut(_callback);
        // Only the texture reference is cleared; the resource stays in m_Texture, so the next
        // screen-in reuses it without reloading.
        m_texTopRaidBoss.mainTexture = null;
    }

    /// <summary>
    /// Once the screen-in finishes, the top background is reapplied from the cache and the root
    /// tween texture is hidden again.
    /// </summary>
    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        base.CompleteScreenInHandler(_callback);

        // トップ画像を修正
        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(LoadBackground(m_texTopRaidBoss, GetRaidData().m_strRaidTopImg, GetRaidData().m_nMstRaidGroup));

        // トップTweenUV位置を非表示に変更
        m_texTopRaidBossRoot.gameObject.SetActive(false);
    }

    #endregion

    #region Initialize

    public override void PreviousInit()
    {
        int footerSize = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        // Resizes the list by the footer height taken from the current scene.
        m_creator.AutoResize(-footerSize, footerSize + 170);
    }

    #endregion

    #region Initialize Call To The Server

    /// <summary>
    /// The discovery flag is raised before the effect starts, so CreateListCoroutine cannot hide
    /// the loading icon while the effect plays; the raid-main request is sent after that.
    /// </summary>
    protected override void PreActions()
	{
        // The result is read before the discovery check so that PlayDiscoveryProduction can pass
        // it to the effect.
        QuestResultData resultData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("RaidMainResultData", true) as QuestResultData;

        // 発見演出処理の確認
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("RaidDiscoveryProduction"))
        {
            bool production = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("RaidDiscoveryProduction", true);
            if (production == true)
            {
                m_isDiscoveryProduction = true;
                PlayDiscoveryProduction(resultData);
            }
		}

        // ロード待ち画面描写
        m_creator.SetSetupAnim(true, true);  // ぐるぐるアイコン表示

        OnApiRaidMain();
	}

    private void OnApiRaidMain()
    {
        // Drops the call while a request or list build is still running.
        if (m_isRequestEnable == false) return;

        NetworkAPI_RaidMain network = new NetworkAPI_RaidMain();
        m_isRequestEnable = false;
        network.Run(OnCallbackApiActivity);
    }

    private void OnApiRaidBossInfo(int index)
    {
        // Uses the first item of the container at that index to get the boss id, then requests
        // info within the current raid group.
        GridListItemContainer container = (GridListItemContainer)m_creator.GetListItem(index);
        var items = container.GetItems();
        RaidBossList data = (RaidBossList)items[0].GetParameter();

        OnApiRaidBossInfo(GetRaidData().m_nMstRaidGroup, data.m_lRaidBossId);
    }

    private void OnApiRaidBossInfo(int mst_raid_group_id, long trn_raid_boss_id)
    {
        NetworkAPI_RaidBossInfo network = new NetworkAPI_RaidBossInfo();
        network.Run(mst_raid_group_id, trn_raid_boss_id,OnCallbackApiRaidBossInfo);
    }

    private void OnApiHelpRequest(long trn_raid_boss_id)
    {
        NetworkAPI_RaidHelpRequest network = new NetworkAPI_RaidHelpRequest();
        network.Run(trn_raid_boss_id, OnCallbackApiHelpRequest);
    }

    private void OnApiGetRewardRequest(int mst_raid_group_id, long trn_raid_boss_id, int view_ranking, RaidDefeatSuccessFailureDialog item)
    {
        NetworkAPI_RaidGetReward network = new NetworkAPI_RaidGetReward();
        // The lambda captures the dialog so the callback can update or close the dialog that asked
        // for the reward.
        network.Run(mst_raid_group_id, trn_raid_boss_id, view_ranking, (NetworkAPI_Base base_api) => { OnCallbackApiGetReward(base_api, item); });
    }

    #region Button Callback

	/// <summary>
	/// On error it reports false to the pre-action callback and leaves m_isApiCall unset, so the
	/// waiting coroutines keep waiting. On success it sets the flag, starts the background load if
	/// needed and reports true.
	/// </summary>
	private void OnCallbackApiActivity(NetworkAPI_Base api)
    {
		if (api.IsError())
		{
			if (m_PreActionCallback != null)
			{
				m_PreActionCallback(false);
			}
			return;
		}

		m_isApiCall = true;

		// An inactive root means ScrollListInitCallback has not yet positioned and shown it.
		if (m_texTopRaidBossRoot.gameObject.activeSelf == false)
		{
            // ロード中にここまで来た
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(LoadBackground(m_texTopRaidBossRoot, GetRaidData().m_strRaidTopImg, GetRaidData().m_nMstRaidGroup));
		    // The texture loads into the root, but the root stays hidden until
		    // ScrollListInitCallback aligns and shows it.
		    m_texTopRaidBossRoot.gameObject.SetActive(false);
        }

        // 描画準備終了
        if (m_PreActionCallback != null)
		{
			m_PreActionCallback(true);
		}
	}

    /// <summary>
    /// Errors are dropped; on success the dialog type follows the boss's status in
    /// RaidDefeatDialog.
    /// </summary>
    private void OnCallbackApiRaidBossInfo(NetworkAPI_Base api)
    {
        if (api.IsError()) return;

        NetworkAPI_RaidBossInfo network = (NetworkAPI_RaidBossInfo)api;
        RaidBossInfo raid_boss_info = network.GetRaidBossInfo();
        RaidDefeatDialog(raid_boss_info);
    }

    private void OnCallbackApiHelpRequest(NetworkAPI_Base api)
    {
        if (api.IsError()) return;

        NetworkAPI_RaidHelpRequest network = (NetworkAPI_RaidHelpRequest)api;

        // Both outcomes use the same title and one button; only the message differs.
        if (network.IsHelpRequestSuccess() == true)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Quest_RaidMain_HelpDialog_Title"), TextGetter.Get("Quest_RaidMain_HelpDialog_Message_Success"),
                                                      null, null, BaseDialog.eTextAnchor.Center, false);
        }
        else
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Quest_RaidMain_HelpDialog_Title"), TextGetter.Get("Quest_RaidMain_HelpDialog_Message_Failure"),
                                                      null, null, BaseDialog.eTextAnchor.Center, false);
        }
    }

    /// <summary>
    /// On success it reruns setup so labels and points reflect the claim. If the ranking changed,
    /// the open dialog's ranking is refreshed after the user confirms. Otherwise a successful
    /// defeat keeps the dialog with its reward button disabled, a failure closes the dialog by its
    /// code, and the reward is shown or the list refreshed.
    /// </summary>
    private void OnCallbackApiGetReward(NetworkAPI_Base api, RaidDefeatSuccessFailureDialog item)
    {
        if (api.IsError())
        {
            return;
        }

        m_isApiCall = true;
        StartCoroutine(OnSetupCoroutine());

        NetworkAPI_RaidGetReward network = (NetworkAPI_RaidGetReward)api;
        RaidRewardList reward_list = network.GetRaidRewardList();

        // ランキング更新の確認
        if (reward_list.IsRankingUpdate())
        {
            RankingUpdate(reward_list.m_strRewardMessage, network.GetRaidDamageList(), item);
        }
        else
        {
            if (QuestRaidDataManager.IsSuccessDefeat(item.GetRaidBossInfo().m_nRaidStatus))
            {
                item.SetRewardBtnEnable(false);
            }
            else
            {
                SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(item.code);
            }
            FindRewardDialog(reward_list);
        }
    }
    
    #endregion

    /// <summary>
    /// Adds 280 to the last container's height, then aligns the root tween texture's world Y with
    /// the top texture before showing it.
    /// </summary>
    private void ScrollListInitCallback()
    {
        // 最下部拡張
        AddLastContainerPanelHeight(280, false);

        // 先行
        m_texTopRaidBossRoot.transform.SetWorldPosY(m_texTopRaidBoss.transform.GetWorldPosY());
        m_texTopRaidBossRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// Waits for raid data, then builds one entry per boss. When the player has no own list, a
    /// first entry with no boss and no click callback is added; for example, 3 bosses and no own
    /// list give 4 entries, with the bosses at 1 to 3. It then waits for the creator to finish and
    /// for any discovery effect before hiding the icon.
    /// </summary>
    private IEnumerator CreateListCoroutine()
    {
        while (m_isApiCall == false)
        {
            yield return null;
        }

        List<RaidBossList> dataList = GetRaidBossList();
        var init_list = new List<QuestRaidReliefListGridItem.InitData>();
        if (!GetRaidData().IsHaveOwnList())
        {
            init_list.Add(new QuestRaidReliefListGridItem.InitData(GetRaidData().m_strRaidTextImg, GetRaidData().m_strRaidInductionImgText, GetRaidData().m_strRaidInductionImgBack, null, null));
        }
        for (int i = 0; i < dataList.Count; i++)
        {
            init_list.Add(new QuestRaidReliefListGridItem.InitData(GetRaidData().m_strRaidTextImg, GetRaidData().m_strRaidInductionImgText, GetRaidData().m_strRaidInductionImgBack, GetRaidData().GetRaidBossList(i), OnClickCallback));
        }

        CreateList(init_list, 1, OnTapGridItem);

        // 初期化待ち
        while (m_creator.initFinish == false)
        {
            yield return null;
        }

        while (m_isDiscoveryProduction == true)
        {
            yield return null;
        }

        // ロードアイコン非表示
        m_creator.SetSetupAnim(false, true);  // ぐるぐるアイコン非表示

        // Requests are enabled again only here, after a full build, which OnApiRaidMain relies on.
        m_isRequestEnable = true;
    }

    /// <summary>
    /// Runs on enable and again after each reward claim, once raid data is available.
    /// </summary>
    private IEnumerator OnSetupCoroutine()
    {
        // 待ち
        while (m_isApiCall == false)
        {
            yield return null;
        }

        // ラベル設定
        SetLables();

        // ボタン状態設定
        StartCoroutine(InitSetPush());

        // ショップ(回復薬（小）のみ)
        m_SpSetter.Init(ItemUseCallback);
    }

    // ラベル設定
    private void SetLables()
    {
        // 貢献度
		OokamiUtil.SetLabelS(m_lblLabels[(int)eLabel.Rank], TextGetter.Get("Quest_RaidMain_Rank"));
        OokamiUtil.SetLabelS(m_lblLabels[(int)eLabel.RankSub], TextGetter.Get("Quest_RaidMain_Rank_Sub"));
        OokamiUtil.SetLabelM(m_lblLabels[(int)eLabel.RankNum], GetRaidData().m_strRaidRanking);

        // 所持ポイント
		OokamiUtil.SetLabelS(m_lblLabels[(int)eLabel.Point], TextGetter.Get("Quest_RaidMain_Point"));
		OokamiUtil.SetLabelS(m_lblLabels[(int)eLabel.PointSub], TextGetter.Get("Quest_RaidMain_Point_Sub"));
		OokamiUtil.SetLabelS(m_lblLabels[(int)eLabel.PointNum], GetRaidData().m_nRaidPoint.ToString());
    }

    /// <summary>
    /// Loads the resource for src_id only when it is not cached, then assigns its first texture to
    /// the given UITexture.
    /// </summary>
    private IEnumerator LoadBackground(UITexture texture, string fullPath, int src_id)
    {
        if (m_Texture == null) m_Texture = new Dictionary<int, ResourceObj>();

        if (m_Texture.ContainsKey(src_id) == false)
        { 
            yield return SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnSetupResource(fullPath,src_id));
        }

        texture.mainTexture = (m_Texture[src_id].GetRes(0) as Texture2D);
    }

    /// <summary>
    /// Starts the load on MenuManager and polls completion by the request key, because the result
    /// arrives through the callback rather than through this coroutine.
    /// </summary>
    private IEnumerator OnSetupResource(string file_name, int src_id)
    {
		ResourceRequestData data = ResourceOtherTexture.MakeRaidBackgroundRequestData((uint)src_id, file_name);

        var list = new List<ResourceRequestData>();
        list.Add(data);
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(
			ResourceManager.LoadFormWWW(
				list,
				(List<ResourceObj> obj) =>
				{
					// A failed load is released and not cached.
					if (obj[0].IsError())
					{
						obj[0].Release();
						return;
					}

					// Only successful loads are cached, keyed by the raid group id passed in.
					m_Texture.Add(src_id, obj[0]);
				}));

        while (ResourceManager.IsLoadCompleate(data.m_uKey) == false)
        {
            yield return null;
        }
    }
    #endregion

    /// <summary>
    /// With no discovery in the result the flag is cleared at once so the list is not held back;
    /// otherwise the effect's completion callback clears it.
    /// </summary>
    void PlayDiscoveryProduction(QuestResultData data)
    {
        // ボス発見演出が無い場合
        if(!data.IsRaidDiscovery())
        {
            m_isDiscoveryProduction = false;
            return;
        }

        SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(), EffectManager.eEffectCode.DiscoveryRaidBoss, data, null,
                                          () => { m_isDiscoveryProduction = false; });
    }

    void PlayRewardProduction()
    {
        SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(), EffectManager.eEffectCode.RaidReward, null, null,
                                          () => { m_isRaidRewardProduction = false; });
    }


    #region Dialog

    /// <summary>
    /// The boss status picks the dialog: success shows the success/failure dialog with
    /// get_reward_after passed through, failure shows the same dialog always with false, and any
    /// other status shows the status dialog with defeat and help callbacks. The returned code is
    /// stored in m_popupcode.
    /// </summary>
    void RaidDefeatDialog(RaidBossInfo raid_boss_info, bool get_reward_after = false)
    {
        if (QuestRaidDataManager.IsSuccessDefeat(raid_boss_info.m_nRaidStatus))
        {
            m_popupcode = SingletonMonoBehaviour<MenuManager>.Instance.ShowRaidDefeatSuccessFailuerDialog(raid_boss_info, RewardCallback, UserProfileCallback,m_fBarPoint,m_nDialogFindIndex,get_reward_after);
        }
        else if (QuestRaidDataManager.IsFailureDefeat(raid_boss_info.m_nRaidStatus))
        {
            m_popupcode = SingletonMonoBehaviour<MenuManager>.Instance.ShowRaidDefeatSuccessFailuerDialog(raid_boss_info, RewardCallback, UserProfileCallback, m_fBarPoint,m_nDialogFindIndex,false);
        }
        else
        {
            m_popupcode = SingletonMonoBehaviour<MenuManager>.Instance.ShowRaidDefeatStatusDialog(raid_boss_info, DefeatCallback, HelpCallback, UserProfileCallback, m_fBarPoint,m_nDialogFindIndex);
        }
    }

    /// <summary>
    /// A null list or no reward only refreshes the list; otherwise the reward effect plays and both
    /// dismissal callbacks of the reward dialog refresh the list.
    /// </summary>
    void FindRewardDialog(RaidRewardList reward_list,int index=0)
    {
        if (reward_list == null || reward_list.IsGetReward() == false)
        {
            StartCoroutine(ListUpdate());
            return;
        }

        m_isRaidRewardProduction = true;
        PlayRewardProduction();

        EffectManager.e2DEffectCode code = SingletonMonoBehaviour<MenuManager>.Instance.GetGifAnimationEffectCd(reward_list.m_nPresentCd);

        SingletonMonoBehaviour<MenuManager>.Instance.ShowRaidRewardDialog(reward_list.m_strRewardText, 
                                                  () => { StartCoroutine(ListUpdate()); return true; },
                                                  null, () => { StartCoroutine(ListUpdate());}, BaseDialog.eTextAnchor.Center,
                                                  code, reward_list.m_nPresentCd, reward_list.m_nPresetnId, reward_list.m_SlotCd);
    }

    /// <summary>
    /// A null damage list returns without showing anything; otherwise the dialog's message and
    /// ranking list are updated once the user confirms the popup.
    /// </summary>
    void RankingUpdate(string reward_message,List<RaidDamageList> damage_list, RaidDefeatSuccessFailureDialog item)
    {
        if (damage_list == null) return;
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("Quest_RaidMain_SuccessFailureDialog_RankingUpdate_Text"), () => 
        {
            item.SetRewardMessage(reward_message);
            item.OnCreateList(damage_list);
            return true;
        }, null, BaseDialog.eTextAnchor.Center, false);
    }

    /// <summary>
    /// Waits for raid data, resets the list position, then rebuilds the list on MenuManager.
    /// </summary>
    IEnumerator ListUpdate()
    {
        while (m_isApiCall == false) yield return null;
        m_creator.resetEnabled = true;
        m_creator.ResetPos();

        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateListCoroutine());  // リスト作成
    }

    /// <summary>
    /// Yes sends a help request for this result's boss; No passes no callback.
    /// </summary>
    void FirstHelp(RaidReusltData data)
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("Quest_RaidMain_HelpDialog_Title"), TextGetter.Get("Quest_RaidMain_HelpDialog_First_Message"),
                                                  () => { OnApiHelpRequest(data.m_RaidBossInfo.m_lRaidBossId); return true; }, TextGetter.Get(TextGetter.eTag.Common_Yes),
                                                  null, TextGetter.Get(TextGetter.eTag.Common_No), BaseDialog.eTextAnchor.Center, false);

    }
    #endregion

    #region GetParameter

    /// <summary>
    /// Returns null until m_isApiCall is set, and each caller dereferences the result, so callers
    /// must run after the flag is raised.
    /// </summary>
    private RaidMainData GetRaidData()
    {
        if (m_isApiCall == false) return null;

        return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetRaidMainData();
    }

    // レイドボスリスト取得
    private List<RaidBossList> GetRaidBossList()
    {
        return GetRaidData().m_RaidBossList;
    }

    // プッシュ設定状態初期化
    private IEnumerator InitSetPush()
    {
        yield return null;
        SetPush();
    }

    // プッシュボタン状態変更
    private void SetPush()
    {
        // The button sprite follows the stored push flag.
        m_btnPush.normalSprite = GetRaidData().m_isPushFlag ? CONST_PUSH_BOTTON_NAME_ENABLE : CONST_PUSH_BOTTON_NAME_DISABLE;
    }
    
    /// <summary>
    /// Stores the flag returned by the server, refreshes the sprite and releases the tap guard.
    /// </summary>
    private void SetPushCallback(NetworkAPI_Base api)
    {
        NetworkAPI_RaidPushChange network = (NetworkAPI_RaidPushChange)api;
        GetRaidData().m_isPushFlag = network.GetPushFlag();
        SetPush();
        m_isPushApi = false;
    }


    #endregion

    #region Application Layer

    public void OnClickPush()
    {
        if (m_isPushApi) return;

        m_isPushApi = true;
        OokamiSoundManager.PlaySeOk();
        // リクエスト
        NetworkAPI_RaidPushChange network = new NetworkAPI_RaidPushChange();
        // Sends the current flag; the new state comes from the server's reply in SetPushCallback.
        network.Run(GetRaidData().m_isPushFlag, SetPushCallback);
    }

    public void OnClickRanking()
    {
        OokamiSoundManager.PlaySeOk();
        // Reads the URL straight from player data instead of GetRaidData, so it does not depend on
        // m_isApiCall.
        ApplicationLayerManager.Open(ApplicationLayerManager.CreateApplicationLayerObject(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetRaidMainData().m_strRaidRankingURL, 2711));
    }

    public void OnClickEventInfo()
    {
        OokamiSoundManager.PlaySeOk();
        ApplicationLayerManager.Open(ApplicationLayerManager.CreateApplicationLayerObject(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetRaidMainData().m_strRaidInfoURL, 2711));
    }

    public void OnClickRewardList()
    {
        OokamiSoundManager.PlaySeOk();
        ApplicationLayerManager.Open(ApplicationLayerManager.CreateApplicationLayerObject(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetRaidMainData().m_strRaidRewardURL, 2711));
    }

    #endregion

    #region Button Callback

    /// <summary>
    /// Stores the row's container index before the info request, so the dialog opened by the
    /// callback receives that index.
    /// </summary>
    private void OnClickCallback(object param)
    {
        QuestRaidReliefListGridItem item = (QuestRaidReliefListGridItem)param;
        m_nDialogFindIndex = item.GetParentContainerIndex();
        OnApiRaidBossInfo(GetRaidData().m_nMstRaidGroup, item.GetRaidBossList().m_lRaidBossId);
    }

    /// <summary>
    /// A None row moves to the world menu. Any other row opens the prepare screen when its boss is
    /// neither defeated nor failed and GetEndTime is false; otherwise it fetches boss info and
    /// shows the matching dialog.
    /// </summary>
    private void OnTapGridItem(object param)
    {
        QuestRaidReliefListGridItem item = (QuestRaidReliefListGridItem)param;

        QuestRaidReliefListGridItem.eListType list_type = item.GetListType();
        switch (list_type)
        {
            case QuestRaidReliefListGridItem.eListType.None:  // 討伐対象がいない（フィールドと戦闘）
                OnClickNoneList();
                break;


            default:
                if (!QuestRaidDataManager.IsSuccessDefeat(item.GetRaidBossList().m_nRaidStatus) && 
                    !QuestRaidDataManager.IsFailureDefeat(item.GetRaidBossList().m_nRaidStatus) &&
                    !item.GetEndTime())
                {
                    OnClickRaidDefeat(item.GetRaidBossList(), item.GetParentContainerIndex());
                }
                else
                {
                    m_nDialogFindIndex = item.GetParentContainerIndex();
                    OnApiRaidBossInfo(GetRaidData().m_nMstRaidGroup, item.GetRaidBossList().m_lRaidBossId);
                }
                break;
        }
     }
    
    #region Raid Defeat Dialog Callback

    /// <summary>
    /// Looks up the boss list entry by the dialog's boss id in the player's raid data and opens the
    /// prepare screen with the dialog's index.
    /// </summary>
    private void DefeatCallback(object param)
    {
        RaidDefeatStatusDialog item = (RaidDefeatStatusDialog)param;
        OnClickRaidDefeat(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetRaidMainData().GetRaidBossList(item.GetTrnRaidBossId()), 
            item.GetIndex());
    }

    private void HelpCallback(object param)
    {
        RaidDefeatStatusDialog item = (RaidDefeatStatusDialog)param;
        OnApiHelpRequest(item.GetTrnRaidBossId());
    }

    #endregion

    #region Raid Success Failure Dialog Callback

    /// <summary>
    /// The boss's ranking is sent as the view ranking, and the dialog is passed along for the
    /// callback.
    /// </summary>
    private void RewardCallback(object param)
    {
        RaidDefeatSuccessFailureDialog item = (RaidDefeatSuccessFailureDialog)param;
        RaidBossInfo raid_boss_info = item.GetRaidBossInfo();
        OnApiGetRewardRequest(raid_boss_info.m_nMstRaidGroup, raid_boss_info.m_lRaidBossId,raid_boss_info.GetRanking(),item);
    }

    #endregion

    private void ItemUseCallback(NetworkAPI_Base api)
    {
    }

    /// <summary>
    /// Saves the state needed to reopen this dialog after the profile closes; the boss info is
    /// saved only for a dialog shown after a reward claim, which OnEnable checks for.
    /// </summary>
    private void UserProfileCallback(object param)
    {
        RaidDefeatBaseDialog item = (RaidDefeatBaseDialog)param;
        m_raidDefeatBaseDialog = item;
        BaseGridItem base_grid = item.GetBaseGridItem();
        RaidDamageList data = (RaidDamageList)base_grid.GetParameter();
        if (item.IsGetRewardAfter())
        {
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnRaidMainRaidBossInfo", item.GetRaidBossInfo());
        }
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnRaidMainIndex", item.GetIndex());
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnRaidMainScrollBarPoint", item.GetBarPoint());
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("RaidDefeatStatusDialogCode", m_popupcode);
        OnTransitionsUserProfile(data.m_lUsrUserId, CloseUserProfileDialog);
    }

    /// <summary>
    /// Gathers the dialog's list containers, then finds the row whose user id matches and sets its
    /// mark: 1 mutual friend, 2 follow, 3 follower, and any other code hides it. For example,
    /// friendCd 2 shows the follow sprite.
    /// </summary>
    private void CloseUserProfileDialog(int userid,int friendCd)
    {
        var list = new List<GridListItemContainer>();
        ScrollListCreator creator = m_raidDefeatBaseDialog.GetCreator();
        for (int i =0;i< creator.GetListItems().Count;i++)
        {
            list.Add((GridListItemContainer)creator.GetListItem(i));
        }
        RaidRankingListGridItem item = new RaidRankingListGridItem();
        for (int i = 0; i < list.Count; i++)
        {
            // The first container without a ranking item ends the whole search.
            if (list[i].GetItems()[0].GetComponent<RaidRankingListGridItem>() == null) return;
            item = list[i].GetItems()[0].GetComponent<RaidRankingListGridItem>();
            if(item.m_data.m_lUsrUserId == userid)
            {
				switch (friendCd)
				{
				case 1:
					item.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FRIEND;
					item.m_sprFriendStatus.gameObject.SetActive(true);
					break;
				case 2:
					item.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOW;
					item.m_sprFriendStatus.gameObject.SetActive(true);
					break;
				case 3:
					item.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOWER;
					item.m_sprFriendStatus.gameObject.SetActive(true);
					break;
				default:
					item.m_sprFriendStatus.spriteName = string.Empty;
					item.m_sprFriendStatus.gameObject.SetActive(false);
					break;
				}
                
                // Only the first matching row is updated.
                return;
            }
        }
    }
    
    private void OnClickNoneList()
    {
        OokamiSoundManager.PlaySeOk();
        TransferScreen((int)SceneManager.eScreenState.QuestWorldMenu);
    }

    /// <summary>
    /// Saves the boss, row index and scroll point for the prepare screen; the index and scroll
    /// point are read back in OnEnable when the screen is entered again.
    /// </summary>
    private void OnClickRaidDefeat(RaidBossList raid_list, int index)
    {
        OokamiSoundManager.PlaySeOk();
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PrepareRaidList", raid_list);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnRaidMainIndex", index);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnRaidMainScrollBarPoint", m_fBarPoint);
        TransferScreen((int)SceneManager.eScreenState.QuestRaidPrepareMenu);
    }

    #endregion

    #region Utility

    private void TransferScreen(int state)
    {
        ScreenTransitions((SceneManager.eScreenState)state, true, false);
    }

    #endregion
}
