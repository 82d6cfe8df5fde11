/*
 * Drives the achievement (title) selection menu. It fetches the player's achievement states once,
 * joins them with the achievement master data, and shows them in scroll lists split by four
 * category tabs and by an unlocked/locked toggle. Each category-and-mode pair has its own
 * ScrollListCreator and its own Param list. Each pair is filled and built lazily the first time it
 * is shown, and later visits only switch which creator is active. PreActions must finish, and the
 * user-achievement API must succeed on the first open, before OnEnable builds anything. Tapping an
 * item opens a settings modal whose confirm callback sends a profile update and then marks the
 * equipped title in the visible list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 称号設定メニュー
/// </summary>
public class AchievementMenu : OokamiBaseMenu
{
	/// <summary>
	/// カテゴリータブボタンのモード
	/// </summary>
	public enum eCategoryTabBtnMode
	{
		/// <summary>
		/// Enum values double as array indexes: Base is 0, and the server's display group minus one
		/// is cast to this enum, so display group 1 maps to Base.
		/// </summary>
		Base, 
		Quest, 
		Guild, 
		Event, 
		/// <summary>
		/// Num is not a real tab; it sizes the per-category flag arrays and bounds the loops that
		/// set them.
		/// </summary>
		Num
	}
	
	/// <summary>
	/// リリーストリガーボタンモード
	/// </summary>
	public enum eTriggerBtnMode
	{
		/// <summary>
		/// NotRelease is the initial mode, so the locked list is what shows first unless transfer
		/// data picks an unlocked achievement.
		/// </summary>
		NotRelease, 
		Release		//解放済み
	}

	/// <summary>
	/// 選択した称号のマスターID
	/// </summary>
	private int m_SelectMstAchievementId;
	/// <summary>
	/// ユーザー称号データ
	/// </summary>
	private List<NetworkAPI_UserUserAchievement.ResultData> resultData;
	/// <summary>
	/// MstAchievementの配列
	/// </summary>
	private MasterAchievement.AchievementData[] achievements;

	/// <summary>
	/// カテゴリータブ
	/// </summary>
	[SerializeField]
	TabGroup m_tabGroup;
	/// <summary>
	/// ベースカテゴリーボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_lblBaseCategoryBtn;
	/// <summary>
	/// クエストカテゴリーボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_lblQuestCategoryBtn;
	/// <summary>
	/// ギルドカテゴリーボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_lblGuildCategoryBtn;
	/// <summary>
	/// イベントカテゴリーボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_lblEventCategoryBtn;
	/// <summary>
	/// 解放リストボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_lblReleaseTriggerBtn;

	/// <summary>
	/// スクロールリストクリエイター配列
	/// </summary>
	[SerializeField]
	private ScrollListCreator[] m_CreatorArray;
	/// <summary>
	/// 未解放リスト用スクロールリストクリエイター配列
	/// </summary>
	[SerializeField]
	private ScrollListCreator[] m_NotReleaseCreatorArray;
	/// <summary>
	/// 空リストだったときに表示するラベルの配列
	/// </summary>
	[SerializeField]
	private GameObject[] m_ReleaseEmptyListLabels;
	/// <summary>
	/// 空リストだったときに表示するラベルの配列
	/// </summary>
	[SerializeField]
	private GameObject[] m_NotReleaseEmptyListLabels;
	/// <summary>
	/// 閲覧数表示用バッジ
	/// </summary>
	[SerializeField]
	private IconBadge m_NotReadReleasedBadge;
	/// <summary>
	/// 一覧生成用リスト
	/// </summary>
	List<SetAchievementItem.Param> m_InitList = new List<SetAchievementItem.Param>();
	/// <summary>
	/// ベース用称号リスト
	/// </summary>
	List<SetAchievementItem.Param> m_BaseCategoryList = new List<SetAchievementItem.Param>();
	/// <summary>
	/// クエスト用称号リスト
	/// </summary>
	List<SetAchievementItem.Param> m_QusetCategoryList = new List<SetAchievementItem.Param>();
	/// <summary>
	/// ギルド用称号リスト
	/// </summary>
	List<SetAchievementItem.Param> m_GuildCategoryList = new List<SetAchievementItem.Param>();
	/// <summary>
	/// イベント用称号リスト
	/// </summary>
	List<SetAchievementItem.Param> m_EventCategoryList = new List<SetAchievementItem.Param>();

	/// <summary>
	/// ベース用未解放称号リスト
	/// </summary>
	List<SetAchievementItem.Param> m_BaseCategoryNotReleaseList = new List<SetAchievementItem.Param>();
	/// <summary>
	/// クエスト用未解放称号リスト
	/// </summary>
	List<SetAchievementItem.Param> m_QusetCategoryNotReleaseList = new List<SetAchievementItem.Param>();
	/// <summary>
	/// ギルド用未解放称号リスト
	/// </summary>
	List<SetAchievementItem.Param> m_GuildCategoryNotReleaseList = new List<SetAchievementItem.Param>();
	/// <summary>
	/// イベント用未解放称号リスト
	/// </summary>
	List<SetAchievementItem.Param> m_EventCategoryNotReleaseList = new List<SetAchievementItem.Param>();

	/// <summary>
	/// 称号リスト
	/// </summary>
	List<SetAchievementItem.Param> m_achievementList = new List<SetAchievementItem.Param>();

	/// <summary>
	/// 操作してよいかどうか
	/// </summary>
	bool m_IsTap = false;
	/// <summary>
	/// (解放済み？未解放？)のリストを作ったか
	/// </summary>
	bool m_IsInitLists = false;

	/// <summary>
	/// 現在のカテゴリーモード
	/// </summary>
	eCategoryTabBtnMode m_eCategoryMode;
	/// <summary>
	/// リリーストリガーボタンのモード
	/// </summary>
	eTriggerBtnMode m_eTriggerBtnMode = eTriggerBtnMode.NotRelease;

	/// <summary>
	/// 閲覧数表示用バッジの表示フラグ（もとの表示フラグ）
	/// </summary>
	bool m_TmpIsAchievementIconBadgeDisp;

	/// <summary>
	/// 解放済み一覧の生成可能判定リスト
	/// </summary>
	private bool[] m_isCreateEnabled = new bool[(int)eCategoryTabBtnMode.Num];
	/// <summary>
	/// 解放済み一覧の登録初期化判定リスト
	/// </summary>
	private bool[] m_isInitArray = new bool[(int)eCategoryTabBtnMode.Num];

	/// <summary>
	/// 未解放一覧の生成可能判定リスト
	/// </summary>
	private bool[] m_isNotReleaseListCreateEnabled = new bool[(int)eCategoryTabBtnMode.Num];
	/// <summary>
	/// 未解放一覧の登録初期化判定リスト
	/// </summary>
	private bool[] m_isNotReleaseListInitArray = new bool[(int)eCategoryTabBtnMode.Num];

	/// <summary>
	/// awake
	/// </summary>
    private void Awake()
    {
        // Fixes this menu's screen number before it is added to the preload list on the next line.
        SetScreenNo(SceneManager.eScreenState.OtherProfileEditGradeMenu);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add(2600);

		//ListData初期化
		for (int i = 0; i < m_isInitArray.Length; i++)
		{
			// A true entry means the unlocked creator for that category has never been built;
			// OnCreateList copies it into m_isInit and then clears it.
			m_isInitArray[i] = true;
		}

		//ListData初期化2
		for (int i = 0; i < m_isNotReleaseListInitArray.Length; i++)
		{
			// This is the same first-build marker for the locked-list creators. It is kept
			// separately because each category has two independent creators.
			m_isNotReleaseListInitArray[i] = true;
		}
    }

	/// <summary>
	/// start
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// カテゴリータブのラベルの色をリセットする
	/// </summary>
	private void TabLabelDefault()
	{
		// Every tab gets the same default outline here. TabLabelOutlineSet only repaints the
		// selected tab, so it must run after this call, or a previously selected tab would keep
		// its highlight.
		OokamiUtil.SetLabelOutlineM(m_lblBaseCategoryBtn, TextGetter.Get("PopupCategory_Base"), UtilColor.White, new Color32(53, 71, 9, byte.MaxValue));
		OokamiUtil.SetLabelOutlineM(m_lblQuestCategoryBtn, TextGetter.Get("PopupCategory_Quest"), UtilColor.White, new Color32(53, 71, 9, byte.MaxValue));
		OokamiUtil.SetLabelOutlineM(m_lblGuildCategoryBtn, TextGetter.Get("PopupCategory_Guild"), UtilColor.White, new Color32(53, 71, 9, byte.MaxValue));
		OokamiUtil.SetLabelOutlineM(m_lblEventCategoryBtn, TextGetter.Get("PopupCategory_Event"), UtilColor.White, new Color32(53, 71, 9, byte.MaxValue));
	}
	/// <summary>
	/// 選択されているタブを目立たせる
	/// </summary>
	private void TabLabelOutlineSet()
	{
		// Only the label matching m_eCategoryMode is recoloured, so the result depends on
		// TabLabelDefault having reset the other three first.
		switch (m_eCategoryMode)
		{
		case eCategoryTabBtnMode.Base:
			OokamiUtil.SetLabelOutlineM(m_lblBaseCategoryBtn, TextGetter.Get("PopupCategory_Base"), UtilColor.White, new Color32(218, 180, 112, byte.MaxValue));
			break;

		case eCategoryTabBtnMode.Quest:
			OokamiUtil.SetLabelOutlineM(m_lblQuestCategoryBtn, TextGetter.Get("PopupCategory_Quest"), UtilColor.White, new Color32(218, 180, 112, byte.MaxValue));
			break;

		case eCategoryTabBtnMode.Guild:
			OokamiUtil.SetLabelOutlineM(m_lblGuildCategoryBtn, TextGetter.Get("PopupCategory_Guild"), UtilColor.White, new Color32(218, 180, 112, byte.MaxValue));
			break;
		case eCategoryTabBtnMode.Event:
			OokamiUtil.SetLabelOutlineM(m_lblEventCategoryBtn, TextGetter.Get("PopupCategory_Event"), UtilColor.White, new Color32(218, 180, 112, byte.MaxValue));
			break;
		}
	}

	/// <summary>
	/// 表示された際の処理
	/// </summary>
    private void OnEnable()
    {
		// Runs the base menu's enable handling before this menu touches its own tabs and lists.
		base.OnEnable();
		
		// タブラベルの色をリセット
        TabLabelDefault();
        // Registers OnClickReturn as the title bar's back action.
        SetupTitleBar(OnClickReturn, null);
		
		// Apiを使用する前に操作をできないようにする
        m_IsTap = false;

        // Another screen can ask this menu to open on a specific achievement. Its id is matched
        // against the cached user data to choose both the category tab and the unlocked/locked
        // mode.
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("AchievementMenuMstAchievementId"))
        {
            // The true argument is passed through to GetTransferData as given; only the returned
            // id is used here.
            int transferAchievementId = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("AchievementMenuMstAchievementId", true);
            NetworkAPI_UserUserAchievement.ResultData itemData = null;
            // Uses a linear search over the cached user data. The search stops at the first entry
            // with the requested master id, and itemData stays null when none matches.
            for(int i = 0; i < resultData.Count; i ++)
			{
                if (resultData[i].m_nMstAchievementId == transferAchievementId)
                {
                    // Keeps the matching entry; the first match wins if the same master id appears
                    // more than once.
                    itemData = resultData[i];
                    break;
                }
            }

            if (itemData != null)
            {
				//渡ってきた称号のディスプレイグループのタブを選択する
                m_eCategoryMode = (eCategoryTabBtnMode)(itemData.m_DisplayGroup - 1);
				//解放済みか未解放かのタブ制御に使う
                m_eTriggerBtnMode = (itemData.m_ReleaseFlg == true) ? eTriggerBtnMode.Release : eTriggerBtnMode.NotRelease;
            }
        }

		//閲覧数表示用バッジの表示フラグ(もとの表示フラグ)が真で、未解放表示タブが選択されていたら表示
		m_NotReadReleasedBadge.SetDispEnable(m_TmpIsAchievementIconBadgeDisp && m_eTriggerBtnMode == eTriggerBtnMode.NotRelease);

		//解放？未解放？のリストが初期化されていない場合
        if (!m_IsInitLists)
		{
			//スクロールリストクリエイターの初期化
            Init();

			//カテゴリー分の一覧生成可能フラグを立てる
			for(int i = 0; i < (int)eCategoryTabBtnMode.Num; i ++)
			{
				// This only runs on the first enable, while m_IsInitLists is still false. It marks
				// every category's unlocked and locked lists as not yet created, so each is built
				// on its first visit.
				m_isCreateEnabled[i] = true;
				m_isNotReleaseListCreateEnabled[i] = true;
			}
        }

        // m_isInit comes from the base menu. OnCreateList also overwrites it with a per-list
        // first-build flag, so this branch depends on whatever value the last build left behind.
        if (m_isInit)
        {
			//タブ押下時の処理を設定
			m_tabGroup.SetOnClick(OnClickTabItem);
			//現在のカテゴリーのタブを選択
            m_tabGroup.SelectTab((int)m_eCategoryMode);

            // The button shows the text of the mode it will switch to: in Release mode it offers
            // the locked list, and otherwise the unlocked list.
            m_lblReleaseTriggerBtn.text = (m_eTriggerBtnMode == eTriggerBtnMode.Release) ? TextGetter.Get("PopupTitle_NoRelease") : TextGetter.Get("PopupTitle_Release");

			//スクロールリストクリエイターの表示状態を変更する
			CreatorListActiveSetting();

			//選択中のタブを目立たせる
            TabLabelOutlineSet();

			//リリーストリガーボタンフラグが解放になっていたら
            if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
            {
				//一覧生成済みなら
                if (m_isCreateEnabled[(int)m_eCategoryMode] == false)
                {
					// The list for this category and mode was built earlier, so re-enabling taps
					// is all that is left; AddList is skipped so the Param lists are not filled
					// twice.
					m_IsTap = true;
					return;
                }
            }
			//解放になっていないなら
            else
			{
				//一覧生成済みなら
                if (m_isNotReleaseListCreateEnabled[(int)m_eCategoryMode] == false)
				{
					// This is the same early exit for an already built locked list.
					m_IsTap = true;
					return;
				}
			}

			//ユーザー称号データ（称号の解放？未解放？）を追加する制御関数
			AddList();
			//ユーザー称号データ（称号の解放？未解放？）リストを生成する制御関数
			OnCreateList();
        }
        else
        {
            // This branch goes through the tab-click path, which only acts when m_IsTap is true.
            // m_IsTap was cleared above, so that call does nothing, and the outline set here is
            // the visible change.
            TabLabelOutlineSet();
            // The tab-click handler returns immediately here because taps are still blocked at
            // this point.
            OnClickTabItem((int)m_eCategoryMode);
        }

        // Taps are re-enabled only after the lists are built, so input during the build is
        // ignored.
        m_IsTap = true;
    }

	/// <summary>
	/// スクロールリストクリエイターを初期化する
	/// </summary>
    private void Init()
    {
		//スクロールリストクリエイターを初期化するよ
        for (int i = 0; i < m_CreatorArray.Length; i++)
        {
            // The same preparation is applied to each unlocked-list creator.
            ScrollListCreator c = m_CreatorArray[i];
            // Enables page processing on the creator before it is used.
            c.SetPageProcEnabled(true);
            bool isActive = c.gameObject.activeSelf;
            c.gameObject.SetActive(true);
            // Activating the object and then restoring its previous active state lets Unity run
            // the creator's activation callbacks once, while leaving the visible state unchanged.
            c.gameObject.SetActive(isActive);
        }

		//未解放スクロールリスト
        for (int i = 0; i < m_NotReleaseCreatorArray.Length; i++)
        {
            // The locked-list creators get the same treatment as the unlocked ones.
            ScrollListCreator c = m_NotReleaseCreatorArray[i];
            c.SetPageProcEnabled(true);
            bool isActive = c.gameObject.activeSelf;
            c.gameObject.SetActive(true);
            c.gameObject.SetActive(isActive);
        }

        // Set once, so later enables skip both Init and the reset of the create flags.
        m_IsInitLists = true;
    }

	/// <summary>
	/// 非表示になった際の処理
	/// </summary>
    private void OnDisable()
    {
    }

    /// <summary>
    /// 前処理
    /// </summary>
    protected override void PreActions()
    {
		//閲覧数表示用バッジの表示フラグを
		//今のデータの閲覧数表示用バッジの表示フラグにする
        m_TmpIsAchievementIconBadgeDisp = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsAchievementIconBadgeDisp();
		//最初に開いた時
		if (m_isInit)
        {
			//ユーザー称号取得API
            OnApiUserUserAchievement();
        }
		else
		{
			//戻ってきた時
			m_PreActionCallback(true);
		}
    }

    /// <summary>
    /// ユーザー称号取得API
    /// </summary>
    private void OnApiUserUserAchievement()
    {
        // The request runs asynchronously; PreActions relies on the callback to report completion
        // through m_PreActionCallback.
        NetworkAPI_UserUserAchievement api = new NetworkAPI_UserUserAchievement();
        api.Run(OnApiCallbackUserUserAchievement);
    }

    /// <summary>
    /// ユーザー称号取得API受信コールバック
    /// </summary>
    /// <param name="api">処理完了したAPI</param>
    private void OnApiCallbackUserUserAchievement(NetworkAPI_Base api)
    {
        // On failure the menu reports false and caches nothing, so resultData and achievements
        // keep whatever they held before.
        if (api.IsError())
        {
            // Reports failure to the base menu's pre-action callback.
            m_PreActionCallback(false);
            return;
        }

		//コールバックされたAPI情報
        resultData = ((NetworkAPI_UserUserAchievement)api).GetData();

        //称号マスタデータを開く
        achievements = (MasterBase<MasterAchievement, MasterAchievement.AchievementData>.ToArray());

        // This is reported only after both caches are set, so OnEnable can rely on them on the
        // first open.
        m_PreActionCallback(true);
    }

    /// <summary>
    /// 現在のモードとカテゴリーに合う称号を一覧用リストに追加する
    /// </summary>
    private void AddList()
    {
        // Only master rows that are not deleted, that have a user entry, that match the current
        // unlocked/locked mode and that match the current category tab end up in a list. Each call
        // therefore fills only the one list that is about to be shown.
        for (int i = 0; i < achievements.Length; i++)
        {
            MasterAchievement.AchievementData achievement = achievements[i];
			
			//消えているなら
            if (achievement.del_flag == true)
            {
				//なにもしない
				continue;
            }

			//ResultDataの容量分回す
			NetworkAPI_UserUserAchievement.ResultData itemData = null;
            // Nested linear search, so cost grows with master count times user entry count. A
            // master row with no user entry is skipped.
            for (int j = 0; j < resultData.Count; j++)
            {
				//取得したResultDataと、回している称号マスターIDが等しかったら
                if (resultData[j].m_nMstAchievementId == achievement.mst_id)
				{
					//ResultDataを保持して回すのをやめる
                    itemData = resultData[j];
                    // The first user entry with a matching master id is used.
                    break;
                }
            }
			
			//該当データがなかったら
            if (itemData == null)
            {
				//何もせず抜ける
                continue;
            }
			
			//称号×状態が合致しない場合は一覧に表示しないようにする
			//リリーストリガーボタンモードと解放状態が異なっていたら一覧に表示しない
			//解放から選択した時
			if(m_eTriggerBtnMode == eTriggerBtnMode.Release)
			{
				//未解放の称号は処理しない
				if (itemData.m_ReleaseFlg != true) continue;
			}
			//未解放から選択した時
			else
			{
				//解放済みの称号は処理しない
				if (itemData.m_ReleaseFlg == true) continue;
			}
			
			//称号×カテゴリーが合致しない場合は一覧に表示しないようにする
			if (m_eCategoryMode != (eCategoryTabBtnMode)(itemData.m_DisplayGroup - 1))
			{
				//なにもせず抜ける
				continue; 
			}
			
			//カテゴリー別に称号リストへ追加する
			//解放リストを選択したとき
            if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
            {
				//選択中のカテゴリータブ
                switch (m_eCategoryMode)
                {
					//ベースタブ
                    case eCategoryTabBtnMode.Base:
                        // Each Param pairs the master row with the user state, so display and tap
                        // handling can read both.
                        m_BaseCategoryList.Add(new SetAchievementItem.Param(achievement, itemData));
                        break;
					//クエストタブ
                    case eCategoryTabBtnMode.Quest:
                        m_QusetCategoryList.Add(new SetAchievementItem.Param(achievement, itemData));
                        break;
					//ギルドタブ
                    case eCategoryTabBtnMode.Guild:
                        m_GuildCategoryList.Add(new SetAchievementItem.Param(achievement, itemData));
                        break;
					//イベントタブ
                    case eCategoryTabBtnMode.Event:
                        m_EventCategoryList.Add(new SetAchievementItem.Param(achievement, itemData));
                        break;
                }

            }
			//未開放リストを選択したとき
            else
            {
				//選択中のカテゴリータブ
                switch (m_eCategoryMode)
                {
					//ベースタブ
                    case eCategoryTabBtnMode.Base:
                        m_BaseCategoryNotReleaseList.Add(new SetAchievementItem.Param(achievement, itemData));
                        break;
					//クエストタブ
                    case eCategoryTabBtnMode.Quest:
                        m_QusetCategoryNotReleaseList.Add(new SetAchievementItem.Param(achievement, itemData));
                        break;
					//ギルドタブ
                    case eCategoryTabBtnMode.Guild:
                        m_GuildCategoryNotReleaseList.Add(new SetAchievementItem.Param(achievement, itemData));
                        break;
					//イベントタブ
                    case eCategoryTabBtnMode.Event:
                        m_EventCategoryNotReleaseList.Add(new SetAchievementItem.Param(achievement, itemData));
                        break;
                }
            }
        }
		//並べ替え
        Sort();
    }

	/// <summary>
	/// 表示ソート
	/// </summary>
    private void Sort()
    {
		
		//ベース、クエスト、ギルド、イベントの全部をソート番号で比較してソートするよ
        m_BaseCategoryList.Sort(CompareByID);
        // All eight lists are re-sorted on every call, even though AddList only filled one of
        // them.
        m_QusetCategoryList.Sort(CompareByID);
        m_GuildCategoryList.Sort(CompareByID);
        m_EventCategoryList.Sort(CompareByID);

        // Re-sorting a list that is already sorted leaves its order unchanged.
        m_BaseCategoryNotReleaseList.Sort(CompareByID);
        m_QusetCategoryNotReleaseList.Sort(CompareByID);
        m_GuildCategoryNotReleaseList.Sort(CompareByID);
        m_EventCategoryNotReleaseList.Sort(CompareByID);
    }
	
	/// <summary>
	/// ソート番号での比較
	/// </summary>
    /// <param name="a">比較対象A</param>
    /// <param name="b">比較対象B</param>
    private int CompareByID(SetAchievementItem.Param a, SetAchievementItem.Param b)
    {
        // Orders by ascending sort_no using the difference of the two values. Example: sort
        // numbers 10 and 3 give 7, a positive result, so the entry numbered 3 comes first.
        return a.m_Achievement.sort_no - b.m_Achievement.sort_no;
    }

    /// <summary>
    /// リスト生成処理
    /// </summary>
    private void OnCreateList()
    {
		//もし称号マスタデータがないなら
        if (achievements == null)
        {
			//なにもしない
            return;
        }

		//リリーストリガーボタンモードが解放だった場合
        if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
        {
			//解放リストを生成
            m_isCreateEnabled[(int)m_eCategoryMode] = false;
            // The creator is picked by category index, so m_CreatorArray must be ordered Base,
            // Quest, Guild, Event to match the enum.
            ScrollListCreator creator = m_CreatorArray[(int)m_eCategoryMode];
            // The creator is reset and its setup animation enabled before CreateList fills it.
            creator.resetEnabled = true;
            creator.ResetPos();
            creator.SetSetupAnim(true, true);
            // m_creator is the base menu's current creator; it must be set here because CreateList
            // and the empty check below work through it.
            m_creator = creator;
			//初回生成かどうか
            m_isInit = m_isInitArray[(int)m_eCategoryMode];
			//カテゴリー別の称号リストで一覧を作る
            switch (m_eCategoryMode)
            {
				//ベースの場合
                case eCategoryTabBtnMode.Base:
                    // All four cases pass the same column count and the same TapItem handlers;
                    // only the source list differs.
                    CreateList(m_BaseCategoryList, 1, TapItem, TapItem);
                    break;
				//クエストの場合
                case eCategoryTabBtnMode.Quest:
                    CreateList(m_QusetCategoryList, 1, TapItem, TapItem);
                    break;
				//ギルドの場合
                case eCategoryTabBtnMode.Guild:
                    CreateList(m_GuildCategoryList, 1, TapItem, TapItem);
                    break;
				//イベントの場合
                case eCategoryTabBtnMode.Event:
                    CreateList(m_EventCategoryList, 1, TapItem, TapItem);
                    break;
            }
            // Cleared after the build, so later builds of this same creator get m_isInit false.
            m_isInitArray[(int)m_eCategoryMode] = false;
			
			//リストが空なら空リスト用ラベルを表示する
            if (m_creator.GetListItems().Count <= 0)
            {
                // The empty-list label is switched on when the built list has no items. Nothing in
                // this class switches it back off.
                m_ReleaseEmptyListLabels[(int)m_eCategoryMode].SetActive(true);
            }
        }
		//リリーストリガーボタンモードが未解放だった場合
        else
		{
			//未解放リストを生成
			m_isNotReleaseListCreateEnabled[(int)m_eCategoryMode] = false;
            // Mirrors the unlocked branch, but uses the locked creators, locked flags and locked
            // empty labels indexed by category.
            ScrollListCreator creator = m_NotReleaseCreatorArray[(int)m_eCategoryMode];
            creator.resetEnabled = true;
            creator.ResetPos();
            creator.SetSetupAnim(true, true);
            m_creator = creator;
			//初回生成かどうか
            m_isInit = m_isNotReleaseListInitArray[(int)m_eCategoryMode];
			//カテゴリー別の称号リストで一覧を作る
            switch (m_eCategoryMode)
            {
				//ベースなら
                case eCategoryTabBtnMode.Base:
                    // Builds the locked list for Base.
                    CreateList(m_BaseCategoryNotReleaseList, 1, TapItem, TapItem);
                    break;
				//クエストなら
                case eCategoryTabBtnMode.Quest:
                    CreateList(m_QusetCategoryNotReleaseList, 1, TapItem, TapItem);
                    break;
				//ギルドなら
                case eCategoryTabBtnMode.Guild:
                    CreateList(m_GuildCategoryNotReleaseList, 1, TapItem, TapItem);
                    break;
				//イベントなら
                case eCategoryTabBtnMode.Event:
                    CreateList(m_EventCategoryNotReleaseList, 1, TapItem, TapItem);
                    break;
            }
            // From now on this creator's later builds are treated as not the first.
            m_isNotReleaseListInitArray[(int)m_eCategoryMode] = false;
			
			//リストが空なら空リスト用ラベルを表示する
            if (m_creator.GetListItems().Count <= 0)
            {
                // Shows the empty label for this locked category.
                m_NotReleaseEmptyListLabels[(int)m_eCategoryMode].SetActive(true);
            }
        }
    }

    /// <summary>
    /// カテゴリータブボタン押下処理
    /// </summary>
    /// <param name="index">選択したタブのインデックス</param>
    private void OnClickTabItem(int index)
    {
        // The tap flag blocks tab switches while another list build is in progress.
        if (m_IsTap)
        {
            OokamiSoundManager.PlaySeTap(); //タブクリックしたときのSE
            // The tab index is cast straight to the category, so tab order must match the enum.
            m_eCategoryMode = (eCategoryTabBtnMode)index;
            TabLabelDefault();
            // The default reset runs first so only the new tab stays highlighted.
            TabLabelOutlineSet();
			//表示中の一覧のアイテム表示を更新
			SetAchievementItemUpdate();

			//解放リスト設定の場合は未解放を非表示にする
            if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
            {
                for (int i = 0; i < m_NotReleaseCreatorArray.Length; i++)
                {
                    // In Release mode every locked creator is hidden.
                    m_NotReleaseCreatorArray[i].gameObject.SetActive(false);
                }

                for (int i = 0; i < m_CreatorArray.Length; i++)
                {
                    // Only the unlocked creator at the clicked index stays visible.
                    m_CreatorArray[i].gameObject.SetActive(i == index);
                }
            }
			//未解放リストなら未解放を表示して解放を非表示にする
            else
            {
                for (int i = 0; i < m_CreatorArray.Length; i++)
                {
                    // In locked mode every unlocked creator is hidden.
                    m_CreatorArray[i].gameObject.SetActive(false);
                }

				//未解放のスクロールリスト
                for (int i = 0; i < m_NotReleaseCreatorArray.Length; i++)
                {
                    ScrollListCreator creator = m_NotReleaseCreatorArray[i];
                    // Only the locked creator at the clicked index stays visible.
                    creator.gameObject.SetActive(i == index);
                }

            }

			//そして操作できないに
            m_IsTap = false;

			//リリーストリガーボタンフラグが解放になっていたら
            if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
            {
				//一覧生成済みなら
                if (m_isCreateEnabled[(int)m_eCategoryMode] == false)
                {
                    // Switching to a category that is already built only changes visibility.
                    m_IsTap = true;
                    return;
                }
            }
			//解放になっていないなら
            else
            {
				//一覧生成済みなら
                if (m_isNotReleaseListCreateEnabled[(int)m_eCategoryMode] == false)
                {
                    m_IsTap = true;
                    return;
                }
            }

			//ユーザー称号データ（称号の解放？未解放？）を追加する制御関数
            AddList();
			//ユーザー称号データ（称号の解放？未解放？）リストを生成する制御関数
			OnCreateList();
            // Taps come back on only after AddList and OnCreateList have finished.
            m_IsTap = true;
        }
    }

	/// <summary>
	/// スクロールリストクリエイターの表示状態を変更する制御関数
	/// </summary>
    private void CreatorListActiveSetting()
    {
		//リリーストリガーボタンモードが解放だった場合
        if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
        {
			//未解放リストを非表示
            for (int i = 0; i < m_CreatorArray.Length; i++)
            {
                // In Release mode all locked creators are hidden first.
                m_NotReleaseCreatorArray[i].gameObject.SetActive(false);
            }

			//解放リストを表示
            for (int i = 0; i < m_NotReleaseCreatorArray.Length; i++)
            {
                // Only the unlocked creator for the current category is active; the other
                // categories stay hidden.
                m_CreatorArray[i].gameObject.SetActive(i == (int)m_eCategoryMode);
            }
        }
        else
        {
			//解放リストを非表示
            for (int i = 0; i < m_NotReleaseCreatorArray.Length; i++)
            {
                // In locked mode all unlocked creators are hidden first.
                m_CreatorArray[i].gameObject.SetActive(false);
            }

			//未解放リストを表示
            for (int i = 0; i < m_CreatorArray.Length; i++)
            {
                // The same selection rule, applied to the locked creators.
                m_NotReleaseCreatorArray[i].gameObject.SetActive(i == (int)m_eCategoryMode);
            }
        }
    }

	/// <summary>
	/// 解放？未解放？状態切り替えボタン押下処理
	/// </summary>
	public void OnClickTriggerBtn()
    {
        // Ignored while a list build is running, so the mode can't flip halfway through a build.
        if (m_IsTap)
        {
            // Plays the tap sound before switching modes.
            OokamiSoundManager.PlaySeTap(); //プルダウンタブしたときのSE

			//リリーストリガーボタンモードが解放だった場合
            if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
            {
				//未解放に変更
                m_eTriggerBtnMode = eTriggerBtnMode.NotRelease;
				//未開放に変更したのでもとの閲覧フラグでバッジを表示する
                m_NotReadReleasedBadge.SetDispEnable(m_TmpIsAchievementIconBadgeDisp);
				//表示中の一覧のアイテム表示を更新
                SetAchievementItemUpdate();
				//タブラベル変更
                m_lblReleaseTriggerBtn.text = TextGetter.Get("PopupTitle_Release");
            }
			//未解放モードだった場合
            else
            {
				//解放に変更
                m_eTriggerBtnMode = eTriggerBtnMode.Release;
				//解放にしたため、未開放表示フラグを消す
                m_NotReadReleasedBadge.SetDispEnable(false);
				//表示中の一覧のアイテム表示を更新
                SetAchievementItemUpdate();
				//タブラベル変更も
                m_lblReleaseTriggerBtn.text = TextGetter.Get("PopupTitle_NoRelease");
            }

			//スクロールリストクリエイターの表示状態を変更する制御関数
			CreatorListActiveSetting();

			//操作できなくする
            m_IsTap = false;
			
			//リリーストリガーボタンフラグが解放になっていたら
            if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
            {
				//一覧生成済みなら
                if (m_isCreateEnabled[(int)m_eCategoryMode] == false)
                {
                    // The unlocked list for this category already exists, so nothing more is
                    // built.
                    m_IsTap = true;
                    return;
                }
            }
			//解放になっていないなら
            else
			{
				//一覧生成済みなら
                if (m_isNotReleaseListCreateEnabled[(int)m_eCategoryMode] == false)
				{
					// The locked list for this category already exists.
					m_IsTap = true;
					return;
				}
			}

			//ユーザー称号データ（称号の解放？未解放？）を追加する制御関数
			AddList();
			//ユーザー称号データ（称号の解放？未解放？）リストを生成する制御関数
			OnCreateList();
            // Taps are enabled again after the new list is built.
            m_IsTap = true;
        }
    }

    /// <summary>
    /// アイテム押下時モーダルset処理
    /// </summary>
    /// <param name="param">プロフィール編集アイテム</param>
    private void TapItem(object param)
    {
		//受け取ったスクロールリストアイテムを変換
        SetAchievementItem item = param as SetAchievementItem;
		//スクロールリストアイテムを変換したものが保持するデータを変換
        SetAchievementItem.Param data = item.GetParameter() as SetAchievementItem.Param;
		//マスター
        MasterAchievement.AchievementData achievement = data.m_Achievement;

		//装備中かどうか
        bool bCanSelect = false;
        // bCanSelect is true only when the tapped item is the title the player already has set.
        // The item's selected mark is updated from this same comparison.
        if (item.GetMstId() == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().MstAchievementId)
        {
			//選択状態にする
            item.SetSelected(true);
            bCanSelect = true;
        }
        else
        {
			//選択状況ない
            item.SetSelected(false);
        }

        // The unlock state comes from the user data held in the Param, not from the item object.
        bool isUnlock = data.m_ReleaseFlg;

		//称号設定モーダル画面を開く
        SingletonMonoBehaviour<MenuManager>.Instance.ShowAchievementSetting(isUnlock, data.m_ConditionCount, data.m_ProgressCount, data.m_PresentId,
            data.m_PresentCd, data.m_PresentSlotCd, data.m_PresentCount, achievement.mst_id, bCanSelect, () =>
            {
                {
					//ユーザー称号データを送る
                    SendUserAchievement(data);
                }
            }
        );
    }

	/// <summary>
	/// 戻るボタン押下処理
	/// </summary>
    private void OnClickReturn()
    {
        // Plays the cancel sound before returning to the profile menu.
        OokamiSoundManager.PlaySeCancel();
        // Returns to the profile menu screen.
        ScreenTransitions(SceneManager.eScreenState.OtherProfileMenu);
    }

	/// <summary>
	/// 選択した称号のマスターIDを保持して、プロフィール更新APIを作って実行する
	/// </summary>
	/// <param name="param">送るデータ</param>
	private void SendUserAchievement(SetAchievementItem.Param param)
    {
		//選択した称号のマスターIDを保持
        m_SelectMstAchievementId = param.m_Achievement.mst_id;

		//プロフィール更新API
		NetworkAPI_ProfileUpdate api = new NetworkAPI_ProfileUpdate();
        // The request carries the user achievement id; the callback reads the matching master id
        // from m_SelectMstAchievementId.
        api.Run(param.m_nUsrUserAchievementId, OnApiCallbackProfileUpdate);
    }

	/// <summary>
	/// プロフィール更新API受信コールバック
	/// </summary>
	/// <param name="api">処理完了したAPI</param>
	private void OnApiCallbackProfileUpdate(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            // On error the stored id is reset and nothing else changes; the list marks and player
            // data keep their previous state.
            m_SelectMstAchievementId = 0;
			//ダメでした
            return;
        }

        // Only the creator currently shown, for this mode and category, has its selection marks
        // updated.
        List<BaseListItemContainer> list;

		//リリーストリガーボタンモードが解放だった場合
        if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
        {
			//解放しているリスト
            list = m_CreatorArray[(int)m_eCategoryMode].GetListItems();
        }
        else
        {
			//未解放しているリスト
            list = m_NotReleaseCreatorArray[(int)m_eCategoryMode].GetListItems();
        }
		
		//取得したデータ分回す
        for (int i = 0; i < list.Count; i++)
        {
			//グリッドリストアイテムに変換
            GridListItemContainer li = list[i] as GridListItemContainer;

			//グリッド内のアイテム
            BaseGridItem[] items = li.GetItems();
            // After this loop, exactly the items whose master id equals the chosen one are marked
            // selected, and every other item is cleared.
            for (int j = 0; j < items.Length; j++)
            {
				//変換したアイテム名
                SetAchievementItem item = items[j] as SetAchievementItem;

				//選択した称号なら選択状態にする
                item.SetSelected(item.GetMstId() == m_SelectMstAchievementId);
            }
        }
		
		//称号マスターIDから称号情報を取得
        MasterAchievement.AchievementData achievementMaster = MasterBase<MasterAchievement,MasterAchievement.AchievementData>.Get(m_SelectMstAchievementId.ToString());
		//称号を変更する制御関数
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdateAchievement(m_SelectMstAchievementId);
		//称号変更完了のポップアップを表示
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("ProfileMenu_AchievementEditBtn"), "[3ce84c]" + achievementMaster.name + TextGetter.Get("ProfileMenu_AchievementChange"), null, null, BaseDialog.eTextAnchor.Center, false);
    }

    /// <summary>
    /// プロフィール編集アイテム事前実行処理
    /// </summary>
    public override void PreviousInit()
    {
        // Uses the current scene's footer height so the scroll lists end above it. Example: a
        // height of 120 gives AutoResize(-120, 15).
        int height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        for (int i = 0; i < m_CreatorArray.Length; i++)
        {
            // Every unlocked creator is resized, whether or not it is active.
            m_CreatorArray[i].AutoResize(-height, height - 105);
        }

        for (int i = 0; i < m_NotReleaseCreatorArray.Length; i++)
        {
            // Every locked creator gets the same resize.
            m_NotReleaseCreatorArray[i].AutoResize(-height, height - 105);
        }
    }

    /// <summary>
    /// タイトルバーテキスト取得処理
    /// </summary>
    public override string GetTitleBarText()
    {
        // The title bar uses the same text key as the success popup title.
        return TextGetter.Get("ProfileMenu_AchievementEditBtn");
    }

	/// <summary>
	/// 表示中の一覧にあるスクロールリストアイテムの表示を更新する
	/// </summary>
	private void SetAchievementItemUpdate()
    {
        // Picks the creator for the current mode and category, so callers must change the mode or
        // category before calling this.
        List<BaseListItemContainer> list;

		//リリーストリガーボタンモードが解放だった場合
        if (m_eTriggerBtnMode == eTriggerBtnMode.Release)
        {
			//解放リスト
            list = m_CreatorArray[(int)m_eCategoryMode].GetListItems();
        }
        else
        {
			//未解放リスト
            list = m_NotReleaseCreatorArray[(int)m_eCategoryMode].GetListItems();
        }

        // The loop goes over every grid row of the chosen creator. A creator that has not been
        // built yet gives whatever GetListItems returns for it.
        for (int i = 0; i < list.Count; i++)
        {
			//アイテムをグリッドスクロールリストアイテムに変換
            GridListItemContainer gridList = list[i] as GridListItemContainer;

            // Each grid row yields its items, which are cast to achievement items below.
            BaseGridItem[] items = gridList.GetItems();
            for (int j = 0; j < items.Length; j++)
            {
				//グリッドスクロールリストの中にあるアイテムをSetAchievement称号アイテムに変換
                SetAchievementItem item = items[j] as SetAchievementItem;
				//表示を更新するSetupUpdateメソッド
                item.SetupUpdate();
            }
        }
    }
}
