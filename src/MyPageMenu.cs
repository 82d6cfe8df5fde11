/*
 * Runs the main hub screen: each time it is enabled it applies lighting, stage and music, reloads
 * the party's 3D units when the party has changed, and starts OnMyPageInitCoroutine, which caches
 * the player data in myData and then builds the scroll menu, banner carousel, badges, comments and
 * popups. Popups form a chain: ShowNextPopup shows one item at a time, and each dialog's callback
 * calls back into ShowNextPopup, LoginBonusCheck or MyPageMessageCheck until nothing is left.
 * SlideIn and SlideOut move the UI blocks with iTween, and Zoom3DObject moves the two 3D cameras
 * to match. During the tutorial, m_TutorialIndex and isTap control which step is shown and when a
 * tap may advance it. Unit and stage loading run as coroutines on the SceneManager singleton and
 * meet at CheckEndResourceLoad through m_isStageObjectCreate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using NoahUnity;

/// <summary>
/// Members that are used here but not declared, such as m_creator, m_PreLoadList,
/// m_PreActionCallback, m_ScreenNo, CreateList and ScreenTransitions, are inherited through
/// OokamiBaseMenu.
/// </summary>
public class MyPageMenu : OokamiBaseMenu {
	/// <summary>
	/// SetGoToButtonImage uses these values as indexes into m_sprGoToButton (Garden = 2, Frontline
	/// = 3), so that array must keep this order and have at least four entries.
	/// </summary>
	public enum eMypageMainMenuCd : int
	{
		Quest = 0,		// クエスト
		Guild,			// ギルド
		Garden,			// 箱庭
		Frontline,		// 前線指令
	}

    /// <summary>
    /// Num (2) is the stride for keys in m_resTextureImg: key = resource + Num *
    /// m_nMypageMessageLoadCount. For example, on the second image message the banner is stored at
    /// key 0 + 2*2 = 4 and the sub image at 5. Num + 1 also gives the three pending setups counted
    /// in MyPageMessageCheck.
    /// </summary>
    private enum eMypageMessageResource : int
	{
		BannerImg = 0,	// バナー画像
		SubImg,			// サブ画像
		Num,
	}

	/// <summary>
	/// SetStage uses PlayerManager's MypageStageCd as an index into m_StageObjects, so that code
	/// must be 0 or 1 for the two prefab entries.
	/// </summary>
	private enum eMypageStageCds : int
	{
		Default = 0,	// デフォルト
		Balcony,		// バルコニー
		Num,
	}

	/// <summary>
	/// SetGoToButtonImage picks the ON or OFF sprite for each button from the same unlock checks
	/// that OnClickGarden and OnClickFrontLine use to refuse a transition.
	/// </summary>
	private const string CONST_GOTOBTN_SPRITE_NAME_GARDEN_ON		= "mypage_btn_garden21";
	private const string CONST_GOTOBTN_SPRITE_NAME_GARDEN_OFF		= "mypage_btn_gardenoff21";
	private const string CONST_GOTOBTN_SPRITE_NAME_FRONTLINE_ON		= "mypage_btn_frontline21";
	private const string CONST_GOTOBTN_SPRITE_NAME_FRONTLINE_OFF	= "mypage_btn_frontlineoff21";

	// Prefab
	[SerializeField]
	GameObject m_objTop = null;
	[SerializeField]
	GameObject m_bottomBtn = null;
	[SerializeField]
	GameObject m_BtnQuest = null;
	[SerializeField]
	GameObject m_leftBtnRoot = null;
	[SerializeField]
	GameObject m_scrollMenuRoot = null;
	[SerializeField]
	GameObject m_eventInfo = null;
	[SerializeField]
	GameObject[] m_StageObjects = new GameObject[2];
	[SerializeField]
	UnityEngine.Transform m_userUnitImgRoot = null;
	[SerializeField]
	GameObject m_unitPosRoot = null;

	// UI管理系
	[SerializeField]
	GameObject m_btnSwitchView = null;
	[SerializeField]
	CenterRoot m_BannerRoot = null;
	[SerializeField]
	BannerCenterItem m_BannerPrefab = null;
	[SerializeField]
	GameObject m_BannerFrame = null;
	[SerializeField]
	IconBadge m_InfoObj = null;									//お知らせバッジ
	[SerializeField]
	IconBadge m_MessageObj = null;								//メッセージバッジ
	[SerializeField]
	IconBadge m_MissionObj = null;								//ミッションバッジ
	[SerializeField]
	IconBadge m_QuestObj = null;								//クエストバッジ
	[SerializeField]
	IconBadge m_GuildObj = null;								//ギルドバッジ
	[SerializeField]
	IconBadge m_GardenObj = null;								//箱庭バッジ
	[SerializeField]
	IconBadge m_FrontlineObj = null;							//前線バッジ
	[SerializeField]
	VariableTextBox m_QuestComment = null;						//クエストコメント
	[SerializeField]
	VariableTextBox m_GuildComment = null;						//ギルドコメント
	[SerializeField]
	VariableTextBox m_GardenComment = null;						//箱庭コメント
	[SerializeField]
	VariableTextBox m_FrontlineComment = null;					//前線コメント
	[SerializeField]
	UnityEngine.Transform m_trsMark = null;
	[SerializeField]
	GameObject m_rootMark = null;

	[SerializeField]
	GameObject m_Tutorial = null;
	/// <summary>
	/// m_TutorialObject, m_TutorialMessage, m_TutorialTarget, m_MessageDialog and
	/// m_TutorialParentMessage are all indexed by the same eTutorialIndex value in LoadTutorial, so
	/// each must be at least as long as m_TutorialObject.
	/// </summary>
	[SerializeField]
	GameObject[] m_TutorialObject = null;
	[SerializeField]
	UILabel[] m_TutorialMessage = null;
	[SerializeField]
	GameObject[] m_TutorialTarget = null;
	[SerializeField]
	GameObject m_Overlay = null;
	[SerializeField]
	GameObject m_TutorialRewardRoot = null;
	[SerializeField]
	UITexture m_TutorialReward = null;

	/// <summary>
	/// The four event panels are filled in SetUserMypageData, each with its own data source and
	/// type argument; GetMaxEventInfoSize reads the texture heights of the first three.
	/// </summary>
	[SerializeField]
	EventInfoController m_EventInfoController = null;
	[SerializeField]
	EventInfoController m_EventInfoGuildController = null;
	[SerializeField]
	EventInfoController m_EventInfoGardenController = null;
	[SerializeField]
	EventInfoController m_EventInfoFrontlineController = null;

	/// <summary>
	/// Indexed by eMypageMainMenuCd in SetGoToButtonImage.
	/// </summary>
	[SerializeField]
	private UISprite[] m_sprGoToButton = null;

	public GameObject[] m_MessageDialog;
	[SerializeField]
	GameObject[] m_TutorialParentMessage;

	/// <summary>
	/// Gates tutorial advancement. LoadTutorial clears it when a step appears. ZoomInComplete or
	/// HeightZoomInComplete sets it again, or LoadTutorial sets it directly when the step has no
	/// active message object, so taps during the pop-in animation are ignored.
	/// </summary>
	bool isTap = false;

	//! ユニットを表示するかどうか
	private bool m_isFirstUnitDetailLoad = true;
	//! UserEvent情報を表示するか
	private bool m_isEventInfoTextureActive = true;
	//! キャラクタ詳細で選択した表示キャラ
	private int m_nSelectUnitDetailMstUnitId = -1;

	/// <summary>
	/// Re-entry guard for MyPageMessageCheck. It is set on entry and cleared when no message is
	/// left, or inside a dialog callback just before the next check is chained.
	/// </summary>
	private bool m_checkingMyPageMessageProc = false;
	/// <summary>
	/// Set by OnPressBanner and consumed by BannerChangeCallback, so the swipe sound plays only for
	/// a page change that follows a press.
	/// </summary>
	private bool m_OnBannerPress = false;
	/// <summary>
	/// CheckEndResourceLoad waits until this is true before creating units. StageObjectSetting
	/// clears it, and it becomes true when the custom stage load succeeds or one frame after
	/// SetStage instantiates the default stage.
	/// </summary>
	private bool m_isStageObjectCreate = false;
	private int m_partyIndex;
	/// <summary>
	/// Starts at -1 so that, unless PlayerManager also reports -1, the first OnEnable sees a
	/// difference and runs StageObjectSetting.
	/// </summary>
	private int m_nStageCd = -1;
	private int m_TutorialIndex;
	
	/// <summary>
	/// Name of the custom stage that is currently loaded, or null when the built-in stage is used;
	/// OnEnable compares it, together with m_nStageCd, against PlayerManager.
	/// </summary>
	private string m_nStageName = null;
	
	//! 読み込んだバナー画像一時格納用
	Dictionary<uint, ResourceObj> m_resTextureImg = new Dictionary<uint, ResourceObj>();
	/// <summary>
	/// Incremented once per image-type message in MyPageMessageCheck, so each message writes to its
	/// own dictionary keys; OnDestroyResorce resets it to 0.
	/// </summary>
	private uint m_nMypageMessageLoadCount = 0;
	/// <summary>
	/// Countdown of the pending image and GIF setup coroutines. MyPageMessageCheck sets it to 3 and
	/// waits until every setup (or the skipped sub image) has brought it down to 0.
	/// </summary>
	private int m_nLoadCount = 0;
	/// <summary>
	/// Filled by OnSetuppBanner for the plain banner dialog and destroyed in OnDestroyResorce.
	/// </summary>
	private Texture2D m_TextureBanner = null;
	/// <summary>
	/// Full path of the message GIF. OnSetupGif records it and MyPageMessageCheck passes it to the
	/// dialog.
	/// </summary>
	private string m_strGifPath = null;

	private GameObject m_objStage = null;
	// 最後に表示したユーザステージ・ユニット情報
	UserUnitListData m_LeaderUnitObjectList = null;
	/// <summary>
	/// Together with m_LeaderUnitObjectList, holds the party that was last loaded into 3D. OnEnable
	/// compares both against the current party to decide whether units must be reloaded.
	/// </summary>
	UserUnitListData[] m_WallUnitObjectList = null;

	/// <summary>
	/// Cached at the start of OnMyPageInitCoroutine. CreateBanner, SetUserMypageData, the badge
	/// updaters and the popup chain all read it, so they must not run before that assignment.
	/// </summary>
	private MyUserData myData;

	[SerializeField]
	private GameObject m_goPagePrefab;
	[SerializeField]
	private GameObject m_goPageLinePrefab;
	[SerializeField]
	private GameObject m_goPageSelected;
	[SerializeField]
	private GameObject m_goPageRoot;
	[SerializeField]
	private UIWidget m_goPageFrameSprite;
	/// <summary>
	/// RemovePageView destroys and empties both lists; CreatePageView currently adds both the dots
	/// and the connecting lines to m_goPageLineList.
	/// </summary>
	List<GameObject> m_goPageList = new List<GameObject>();
	List<GameObject> m_goPageLineList = new List<GameObject>();
	/// <summary>
	/// Banner count from CreatePageView, used as the modulus in SetPageView; it stays 0 until a
	/// pager has been built.
	/// </summary>
	private int m_defaultCnt = 0;

	private bool m_isScrollMenuCreate = false;

	private bool m_isDispUI = true;

	/// <summary>
	/// Dot i sits at x = 28*i, and the line before it sits at 28*(i-1)+14, halfway between two
	/// dots: with 3 banners the dots are at 0, 28 and 56 and the lines at 14 and 42.
	/// </summary>
	private const int CELL_SPAN_BASE = 28;			// ページャ間隙

	private const int MARGIN_BANNER_FRAME = 23;		// バナーのフレーム間隙

	/// <summary>
	/// At most 13 dots are built, so the last possible dot is at x = 28*12 = 336.
	/// </summary>
	private const int PAGEVIEW_MAX_COUNT = 13;		// ページャ表示限界数

	private bool m_isDispTapGuard = false;

	/// <summary>
	/// Used in PreviousInit to place the scroll menu above the vertical middle of the screen.
	/// </summary>
	private const int SCROLL_MENU_MARGIN = 100;

	/// <summary>
	/// These margins combine with the clipping size and ScreenMargin in SlideIn and SlideOut to
	/// give the resting and hidden y positions of the UI blocks.
	/// </summary>
	private const int FOOTER_MARGIN = -21;
	private const int BTN_MARGIN = 200;
	private const int VIEW_BTN_MARGIN_ENA = 45;
	private const int VIEW_BTN_MARGIN_DIS = 64;
	private const int VIEW_BTN_DEFAULT_POSX = 202;

	/// <summary>
	/// Each value is an index into the tutorial object arrays. Steps 01, 11, 21, 31 and 41 open a
	/// group, and CallbackNextTutorial decides from the index whether a tap advances to the next
	/// step.
	/// </summary>
	public enum eTutorialIndex : int
	{
		MyPageTutorial01    = 0,
		MyPageTutorial03    = 1,
		MyPageTutorial11    = 2,
		MyPageTutorial12    = 3,
		MyPageTutorial21    = 4,
		MyPageTutorial22    = 5,
		MyPageTutorial23    = 6,
		MyPageTutorial24    = 7,
		MyPageTutorial31    = 8,
		MyPageTutorial32    = 9,
		MyPageTutorial41    = 10,
		MyPageTutorial42    = 11,
		MyPageTutorialEnd   = 12,
	}

	/// <summary>
	/// Factor applied to the cameras' base z in Zoom3DObject when the UI is shown: a base z of -10
	/// becomes -11.
	/// </summary>
	private const float CAMERA_ZOOM_VALUE = 1.1f;

	/// <summary>
	/// Registers this screen in the preload list and snaps both cameras to the UI-shown (×1.1)
	/// depth without animation.
	/// </summary>
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.MyPageMenu);
		m_PreLoadList.Add(m_ScreenNo);

        MainMenuScene main_menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene as MainMenuScene;
        Zoom3DObject(false, 0, 0, false);
	}
	
	// Use this for initialization
	void Start ()
    {
		// Shows header and footer, starts the 0.15 s delayed slide-in, and releases the leader
		// unit's voice resource.
		BaseScene scene =  SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
		scene.GetFooter().Show();
		scene.GetHeader().Show();

		SlideIn(0.15f);

		VoiceManager.ReleaseResource(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LeaderUnitId);
	}
	
	/// <summary>
	/// Undoes state that this menu may leave open: the tap-start flag, a header hidden by
	/// OnClickDispBtn, and a tap guard whose closing tween never finished. Each singleton is
	/// checked with isInstance first, because during shutdown it may already be gone.
	/// </summary>
	private void OnDisable()
    {
		if (SingletonMonoBehaviour<PlayerManager>.isInstance)
        {
			SingletonMonoBehaviour<PlayerManager>.Instance.m_tapStartFlag = false;
		}
		if (!m_isHeaderVisible &&
		    SingletonMonoBehaviour<SceneManager>.isInstance)
        {
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
		}
		if (m_isDispTapGuard &&
		    SingletonMonoBehaviour<MenuManager>.isInstance)
        {
			SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
		}

		// Event_Info読み込み画像のRelease
		m_EventInfoController.AllReleaseImg();
		m_EventInfoGuildController.AllReleaseImg();
		m_EventInfoGardenController.AllReleaseImg();
	}

	/// <summary>
	/// Releases the message textures and dictionary entries loaded by MyPageMessageCheck.
	/// </summary>
	private void OnDestroy()
	{
		OnDestroyResorce();
	}

	/// <summary>
	/// The order matters: lighting and stage effect first, then stage and unit reloads (both
	/// coroutines on SceneManager), then MyPageInit, and finally the transfer-data dialog and the
	/// foot-effect toggle.
	/// </summary>
	void OnEnable()
	{
		base.OnEnable();

		//! マイページのライト反映
		ChangeMypageLight();

		// Mypage Stage Effect
		MainMenuScene main_menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene as MainMenuScene;
		// With a stage effect name set, the effect is loaded; otherwise any previous effect is
		// released. Nothing happens if the current scene is not a MainMenuScene.
		if (main_menu != null)
        {
			if (!string.IsNullOrEmpty(SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageEffectName))
            {
				SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(main_menu.LoadMypageStageEffect(SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageEffectName));
			}
			else
            {
				main_menu.ReleaseMyPageEffect();
			}
		}

		// Resets the flag that OnDisable uses to restore a header hidden by the UI toggle.
		m_isHeaderVisible = true;
		HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
		if (header != null)
		{
			header.GetItemBoostRibbon.RanstarDisplayClear();
		}

		//オフラインプッシュ通知
        for (int i = 0; i < 3; i++)
        {
            // Registers the comeback local push for each of the indexes 0, 1 and 2.
            SingletonMonoBehaviour<LocalPushManager>.Instance.SetLocalPushComeBack7Days(i);
        }
		
		//! BGM変更
		if (OokamiSoundManager.GetNowPlayBgmId() != eBgmId.Bgm_MyPage_Bgm) 
        {
			// Restarts the music only when another track is playing, so coming back to this screen
			// does not restart it.
			OokamiSoundManager.PlayBGM(eBgmId.Bgm_MyPage_Bgm);
		}

		// Rebuilds the stage only when PlayerManager's stage code or custom stage name differs
		// from the values recorded at the last load.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageCd != m_nStageCd ||
			SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageName != m_nStageName) {
			SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(StageObjectSetting());
		}

		// Both snapshots are null only before the first load; that case takes the else branch,
		// which loads units unconditionally.
		if (m_WallUnitObjectList != null
			&& m_LeaderUnitObjectList != null)
		{
			// パーティ比較して差分あれば、読み直し
			bool reload_compleate = false;
			// The loop below indexes m_WallUnitObjectList with the same i, so it depends on both
			// arrays having the same length.
			UserUnitListData[] new_wall_unit_array = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetWallUnitArray();
			//decker変更があった着替え対象が再ロードする
			for (int i = 0; i < new_wall_unit_array.Length; i++)
			{
				// A slot that is empty in both arrays is skipped; a slot with a unit on either
				// side goes on to the change test.
				if (new_wall_unit_array[i] != null
					|| m_WallUnitObjectList[i] != null)
				{
					// 再ロードが必要か確認
					if (new_wall_unit_array[i] == null
						&& m_WallUnitObjectList[i] != null
						|| new_wall_unit_array[i] != null
						&& m_WallUnitObjectList[i] == null
						|| new_wall_unit_array[i].UserUnitId != m_WallUnitObjectList[i].UserUnitId) {
						// A slot changed (unit added, removed or a different UserUnitId): release
						// OtherUnit units, animation data and quest resources, restart the unit
						// load, update the snapshots, and break so that only one reload starts.
						SingletonMonoBehaviour<UnitManager>.Instance.KindRelease(UnitData.eKindStanding.OtherUnit);
						SingletonMonoBehaviour<AnimationDataManager>.Instance.Release();
						SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourceRelese();
						
						// Coroutines hosted on the SceneManager singleton keep running when this
						// menu's GameObject is disabled.
						SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(UnitObjectSetting());
						
						// 最後に表示したバッファ情報を上書き
						m_LeaderUnitObjectList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetLeaderUnit();
						m_WallUnitObjectList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetWallUnitArray();
						reload_compleate = true;
						break;
					}
				}
				//リストの最後まで来たがけどロードしていなかったからここでモデルに変更によるロードが必要になる
				if (i == (new_wall_unit_array.Length - 1 ))
				{
					// Reached only at the last wall index when no wall slot changed; the leader is
					// compared there. With an empty wall array the loop body never runs, so the
					// leader is not compared.
					if (m_LeaderUnitObjectList.UserUnitId != SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetLeaderUnit().UserUnitId)
					{
						SingletonMonoBehaviour<UnitManager>.Instance.KindRelease(UnitData.eKindStanding.OtherUnit);
						SingletonMonoBehaviour<AnimationDataManager>.Instance.Release();
						SingletonMonoBehaviour<QuestResourceManager>.Instance.ResourceRelese();
						
						SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(UnitObjectSetting());
						
						// 最後に表示したバッファ情報を上書き
						m_LeaderUnitObjectList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetLeaderUnit();
						m_WallUnitObjectList   = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetWallUnitArray();
						reload_compleate = true;
						break;
					}
				}
			}
			
			// No reload started, so the current units stay. Each party member whose master data
			// has is_other_voice gets its OTHER voice loaded if IsLoadCompleate reports it as not
			// loaded yet.
			if (reload_compleate == false)
			{
				//ボイスの読み込みが終わっていないかもしれないので、読んでおく
				List<UserUnitListData> voiceCheckList = new List<UserUnitListData>(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetWallUnitArray());
				voiceCheckList.Add(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetLeaderUnit());
				for (int i = 0; i < voiceCheckList.Count; i++)
				{
					if (voiceCheckList[i] == null)
					{
						continue;
					}
					if (!voiceCheckList[i].MasterData.is_other_voice)
					{//他の人がしゃべらない場合には読み込まない
						continue;
					}
					
					bool load = false;
					// IsLoadCompleate writes its answer into load through the ref argument.
					VoiceManager.IsLoadCompleate(voiceCheckList[i].MasterData.mst_id, ref load);
					if (!load)
					{
						VoiceManager.LoadResource(voiceCheckList[i].MasterData.mst_id, VoiceManager.eVoiceType.OTHER);
					}
				}
			}
		}
		else
		{
			// First enable: load units and take the initial snapshots used by later comparisons.
			SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(UnitObjectSetting());
			// 最後に表示したバッファ情報を上書き
			m_LeaderUnitObjectList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetLeaderUnit();
			m_WallUnitObjectList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetWallUnitArray();
		}

		// Runs after the unit load has been started; the init coroutine itself runs on
		// MenuManager.
		MyPageInit();

		// フッダー表示
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();

		//ガチャガイドページに遷移した時に必要ない情報が残っていたため
		//ガチャ用の絞り込み情報をクリアする
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = null;
		bool[] filter = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray;
		// When a guild battle result has been handed over, its mission number and level-up
		// callback are read from transfer data, and the mission dialog opens with
		// GuildBattleMissionStart as the action for starting the next mission.
		if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("GuildBattleMissionClearNumber"))
		{
			System.Action LvUpCallback = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildBattleMissionCallback" , true) as System.Action;
			int missionNum = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildBattleMissionClearNumber" , true);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleMissionDialog(GuildDataManager.GetMissionProgress() , GuildBattleMissionStart , (GuildBattleConst.eMissionList)missionNum , LvUpCallback);	
		}
		

		// 足元エフェクト切り替え
		SingletonMonoBehaviour<UnitManager>.Instance.SetActiveFootEffect(!string.IsNullOrEmpty(SingletonMonoBehaviour<PlayerManager>.Instance.MypageUnitFootEffectName));
		// Closes the NoahUnity banner and refreshes the Garden and Frontline button sprites every
		// time the screen is shown.
		NoahUnity.OokamiNoahHandler.Instance.CloseBanner();
		SetGoToButtonImage();
	}

	//ボタンを押し〜ギルドバトル待機メニューへの遷移処理
	private void GuildBattleMissionStart(int mission_num)
	{
		// Stores the chosen mission number as transfer data for GuildBattleMenu, updates the
		// battle status from the creator's data, then changes screen.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GuildBattleMissionNumber" , mission_num);
		GuildDataManager.UpdateBattleStatus(GuildBattleMissionDataCreator.GetDataBattleStatus());
		this.ScreenTransitions(SceneManager.eScreenState.GuildBattleMenu,true);
	}

	// Update is called once per frame
	void Update ()
    {
	}

	#region PreAction
	/// <summary>
	/// Coming back from a details screen reports success at once without calling the API. Otherwise
	/// the mypage API result is passed to m_PreActionCallback, and the cameras are snapped to the
	/// UI-shown depth. Each path invokes the callback once.
	/// </summary>
	protected override void PreActions()
    {
		if (IsPreviousScreenDetails(null))
        {
			m_PreActionCallback(true);
		}
		else
        {
			SingletonMonoBehaviour<PlayerManager>.Instance.SendMypageApi((bool isSuccess) =>
			{
				m_PreActionCallback(isSuccess);
			});

			Zoom3DObject(false, 0, 0, false);
		}
	}
	#endregion


	#region パートの読み込みと初期化
	/// <summary>
	/// メニューの初期化
	/// </summary>
	public override void PreviousInit()
    {
        // 1ページあたりの高さ
        int footerHight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();

        // BannerRootのY位置をフッタとの座標を元に算出
        m_creator.AutoResize( Configuration.DisplayToGame(Screen.height) / 2 + (SCROLL_MENU_MARGIN - ScreenMargin(8)), 0 );
	}
	#endregion

	#region 画面遷移

	/// <summary>
	/// Tutorial overlays are hidden before a move to the quest world while the tutorial state is
	/// still below TUTORIAL_END; every target screen is then handled by ScreenTransitions.
	/// </summary>
	public override void OtherMenuCallScreenTransitions(int oldScreen,int newScreen, bool isHidden)
    {
		switch ((SceneManager.eScreenState)newScreen)
		{
		case SceneManager.eScreenState.QuestWorldMenu:			// クエストへ移行する場合
			{
				if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.TUTORIAL_END)
				{
					HideTutorial();
				}
			}
			break;
		}

		ScreenTransitions((SceneManager.eScreenState)newScreen, isHidden);
	}


	/// <summary>
	/// Opens the information web page with parameter "3", passing the same URL twice.
	/// </summary>
	public void OnClickNews()
    {
		OokamiSoundManager.PlaySeOk();
		ApplicationLayerManager.OpenUrlMenu(WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.InfoIndex, "3") ,
		                                    WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.InfoIndex, "3") , TextGetter.Get("BthWebView_Information" ));
	}

	//プレゼント受取
	public void OnClickPresentGet()
    {
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.MyPagePresentMenu);
	}

	//ミッション
	public void OnClickMission()
    {
		// Taps are ignored while a screen transition animation is running.
		if(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.IsTransitionAnimation())return;
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.MyPageMissionMenu);
	}

	//チュートリアル
	public void OnClickTutorial()
    {
		// Taps before the current step has finished appearing do nothing.
		if (isTap == false) return;
		CallbackNextTutorial();
	}
	#endregion

	#region 各モードへの直接遷移
	//討伐戦
	public void OnClickRaidBattle()
    {
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.QuestRaidMainMenu);
	}
	#endregion

	/// <summary>
	/// 各メニューへの遷移
	/// </summary>
	public void OnClickQuest()
    {
		// The OK sound plays before the check, so a refused tap still sounds;
		// CheckUnitAndFoodMax(true) returning true blocks the move to the quest world.
		OokamiSoundManager.PlaySeOk();
		// スロットの数が、最大値に達している場合は、遷移しない
		if (SingletonMonoBehaviour<PlayerManager>.Instance.CheckUnitAndFoodMax(true))
        {
			return;
		}
		ScreenTransitions(SceneManager.eScreenState.QuestWorldMenu);
	}
	#region ギルド
	public void OnClickGuild()
    {
		OokamiSoundManager.PlaySeOk();

		// クランメニュー遷移可能な所属ランク以外ならば遷移しない
		if (!GuildDataManager.IsValidGuildMenuTransition())
        {
			// The error text is formatted with the rank that is required for guild menu access.
			string message = string.Format(TextGetter.Get("Guild_Menu_Valid_Transition_Error"), GuildDataManager.GetGuildMenuTransitionValidRank());
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, message, null);
			return;
		}

		// メニュー遷移
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsBelongGuild())
        {
			// Application対応
			SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(ApplicationLayerManager.TransitionGuildMenuGroupScreen(SceneManager.eScreenState.GuildMenu));
		}
		else
        {
			// A player without a guild is sent to the information office with the guild-info API
			// flag set.
			GuildDataManager.SetCallApiForGuildInfo(true);
			ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
		}
	}
	#endregion
	#region 箱庭

	public void OnClickGarden()
    {
		OokamiSoundManager.PlaySeOk();

		// 箱庭への遷移可能条件の確認
		if (!PlayerManager.IsValidGardenMenuTransition())
        {
			string message = string.Format(TextGetter.Get("GardenMenu_Valid_Transition_Error"), PlayerManager.GetGardenMenuValidTransitionUserRank());
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, message, null);
			return;
		}

		// Pending mypage messages are cleared before moving to the garden.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().ClearMyPageMessage();
		ScreenTransitions(SceneManager.eScreenState.GardenMenu);
	}

	#endregion
	#region 前線指令

	public void OnClickFrontLine()
    {
		OokamiSoundManager.PlaySeOk();

		//前線指令・月間ランキング画面への遷移可能条件の確認
		if (!PlayerManager.IsValidFrontLineMenuTransition())
        {
			// The popup shows the user rank that is required for the front line screen.
			string message = string.Format(TextGetter.Get("FrontLine_Valid_Transition_Error"), PlayerManager.GetFrontLineMenuValidTransitionUserRank());
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, message, null);
			return;
		}

		ScreenTransitions(SceneManager.eScreenState.QuestFrontLineAreaMenu);
	}

	#endregion

	#region UI開閉

    // UIのOn/Off
    private bool m_isHeaderVisible = true;

	/// <summary>
	/// Toggles the UI. It opens a tap guard that DispBtnAnimComplete closes when the switch
	/// button's tween ends, and records in m_isHeaderVisible whether the header will be visible
	/// afterwards.
	/// </summary>
	public void OnClickDispBtn() {
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.IsTransitionAnimation()) return;
		OokamiSoundManager.PlaySeOk();
		m_isDispTapGuard = true;
		SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard(null);
		m_isHeaderVisible = !m_isDispUI;
		// Hiding the UI calls Zoom3DObject(true), which moves the cameras to their base z (for
		// example -10). Showing it calls Zoom3DObject(false), which moves them to base × 1.1
		// (-11).
		if (m_isDispUI)
        {
			Zoom3DObject(m_isDispUI, 0f, 0.15f, true);
			// A null callback makes SlideOut lower the switch button, hide the header, and
			// register DispBtnAnimComplete.
			StartCoroutine(SlideOut(null));
		}
		else
        {
			Zoom3DObject(m_isDispUI, 0f, 0.3f, true);
			// isViewBtn true makes SlideIn tween the switch button with DispBtnAnimComplete as its
			// completion handler.
			SlideIn(0.15f, true);
		}
	}

	#endregion

	#region マイページ初期化

	public void MyPageInit()
    {
		// Hosted on MenuManager, so the init coroutine is not tied to this GameObject's active
		// state.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnMyPageInitCoroutine());
	}
	
	private IEnumerator OnMyPageInitCoroutine()
    {
		// Must come first: the banner, badge and popup code below reads myData.
		myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		
		CreateScrollMenu(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetRoleMenuDataList());
		
		// The banner coroutine runs alongside the rest of init; nothing here waits for it.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateBanner());

		LoadUnitTex();
		// Outside the tutorial the event info and top panels are shown. In the tutorial the reward
		// texture is sized to the loaded texture by the callback.
		if(!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial){
			m_TutorialRewardRoot.SetActive(false);
			m_eventInfo.SetActive(true);
			m_objTop.SetActive(true);
		}else{
			SingletonMonoBehaviour<TutorialManager>.Instance.LoadCallback = delegate(Texture2D tex) {
				m_TutorialReward.mainTexture = tex;
				m_TutorialReward.width = tex.width;
				m_TutorialReward.height = tex.height;
			};

			// For tutorial states from MYPAGE_UPGRADE_MSG1 through MYPAGE_MISSION_MSG2 inclusive,
			// the event and top panels are swapped for the reward panel.
			if(SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex >= (int)TutorialManager.eTutorialState.MYPAGE_UPGRADE_MSG1 &&
			   SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex <= (int)TutorialManager.eTutorialState.MYPAGE_MISSION_MSG2
			   ){
				m_eventInfo.SetActive(false);
				m_objTop.SetActive(false);
				m_TutorialRewardRoot.SetActive(true);
			}
		}

		// When the tap-start flag is set and the previous screen number modulo 1000 is 1 or 7,
		// init waits 0.2 s before showing any popups.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.m_tapStartFlag) {
			// スキップがあると、ダイアログが被る可能性があるので、待つ
			if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo % 1000 == 1
				|| SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo % 1000 == 7) {
				yield return new WaitForSeconds(0.2f);
			}
		}

		// マイページ情報の表示
		SetUserMypageData();

		// リソース管理開放
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(MasterLoadManager.PartLoadExceptMypage(0.0f, true));
	}

	/// <summary>
	/// Sets m_creator.clearEnabled and builds the scroll list from the role menu data, with
	/// ScrollMenuTapCallBack handling each item tap.
	/// </summary>
	private void CreateScrollMenu(List<MyUserData.RoleMenuData> dataList)
    {
		m_creator.clearEnabled = true;
		CreateList(dataList, 1, new System.Action<object>(ScrollMenuTapCallBack));
	}

	void ScrollMenuTapCallBack(object param)
    {
		// The tapped item's url is turned into an application layer, which is then opened.
		ScrollMenuListItem item = (ScrollMenuListItem)param;
		ApplicationLayerObject layer = ApplicationLayerManager.CreateApplicationLayerObject(item.m_param.url);

		OokamiSoundManager.PlaySeOk();
		ApplicationLayerManager.Open(layer);
	}

	private IEnumerator CreateBanner()
    {
		List<UserBannerData> bannerList = myData.UserBannerList;
		List<ICenterItem.stCenterItem> bannerChildren = new List<ICenterItem.stCenterItem>();
		// With no banners, the frame stays hidden and no pager is built, so m_defaultCnt stays at
		// its previous value.
		if (bannerList.Count <= 0)
        {
			m_BannerFrame.gameObject.SetActive(false);
			yield break;
		}
		//! 有効な画像バナー、アクション
		for (int i = 0; i < bannerList.Count; i++)
        {
			UserBannerData data = bannerList[i];
			data.OnPressBanner = OnPressBanner;
			// Only banners with an image path become carousel items, but every banner gets the
			// press callback and CreatePageView is given bannerList.Count: 5 banners, one without
			// an image, give 4 items and 5 dots.
			if (!string.IsNullOrEmpty(data.m_ImgPath))
            {
				ICenterItem.stCenterItem item = new ICenterItem.stCenterItem(m_BannerPrefab, bannerList[i], i, OnClickBanner);
				bannerChildren.Add(item);
			}
		}
		//! バナーセットアップ
		m_BannerRoot.Init(bannerChildren, true, true, 5f);
		// Page changes call BannerChangeCallback for the swipe sound and BannerChangeSetPageView
		// to move the pager highlight.
		m_BannerRoot.callback = BannerChangeCallback;
		m_BannerRoot.callbackSetPageView = BannerChangeSetPageView;

		// アセットバンドル対策
		while (!m_BannerRoot.m_isInitFinish)
        {
			// Waits until the carousel has finished its own initialisation, then waits for each
			// item to finish reading its image before the frame is shown.
			yield return null;
		}
		// 実読み込み待ち
		ICenterItem[] items = m_BannerRoot.GetChildItem();
		for (int i = 0; i < items.Length; i++)
        {
			BannerCenterItem item = items[i] as BannerCenterItem;
			while (!item.IsReadCompleate())
            {
				yield return null;
			}
		}

		// The pager is built only after all images are read, and starts on page 0.
		CreatePageView(bannerList.Count);
		SetPageView(0);

		m_BannerFrame.gameObject.SetActive(true);
	}

	/// <summary>
	/// Rebuilds the pager dots and the lines between them, up to 13 dots.
	/// </summary>
	private void CreatePageView( int length)
	{
		m_defaultCnt = length;
		RemovePageView();

		for( int i = 0; i < length; i++ )
		{
			if( i > PAGEVIEW_MAX_COUNT - 1 )
			{
				break;
			}

			if( i != 0 )
			{
				GameObject line = Instantiate( m_goPageLinePrefab ) as GameObject;
				m_goPageLineList.Add( line );
				line.transform.AttachParent(m_goPageRoot.transform);

				line.transform.SetPosX( CELL_SPAN_BASE * (i - 1) + 14 );
				line.SetActive( true );
			}

			GameObject obj = Instantiate( m_goPagePrefab ) as GameObject;
			m_goPageLineList.Add( obj );

			obj.transform.AttachParent(m_goPageRoot.transform);

			obj.transform.SetPosX( CELL_SPAN_BASE * i );
			obj.SetActive( true );
		}

		// Aligns the pager root to the frame's left edge plus 23: a frame at x 0 with width 400
		// puts the root at -200 + 23 = -177.
		m_goPageRoot.transform.SetPosX( m_goPageFrameSprite.transform.GetPosX() - ( m_goPageFrameSprite.width / 2 ) + MARGIN_BANNER_FRAME );
	}

	/// <summary>
	/// Clamps the index to 12, then takes it modulo m_defaultCnt. With 3 banners, index 4 selects
	/// dot 1 (x 28); with 20 banners, index 20 clamps to 12 and selects dot 12. This needs a pager
	/// built with a non-zero count, since a modulus of 0 throws.
	/// </summary>
	private void SetPageView( int index )
	{
		if( index > PAGEVIEW_MAX_COUNT - 1 )
		{
			index = PAGEVIEW_MAX_COUNT - 1;
		}
		int setNo = index % m_defaultCnt;
		
		m_goPageSelected.transform.SetPosX( CELL_SPAN_BASE * setNo );
		m_goPageSelected.SetActive( true );
	}

	/// <summary>
	/// Destroys every object created by CreatePageView and empties both lists.
	/// </summary>
	private void RemovePageView()
	{
        foreach (var node in m_goPageList)
        {
            Destroy(node);
        }
		foreach(var node in m_goPageLineList)
		{
			Destroy(node);
		}

        m_goPageList.Clear();
        m_goPageLineList.Clear();
	}

	private void SetUserMypageData()
    {

		// このスクリプトしかHeaderViewはアップデートしない
		// 理由は、最初は|Footer|Header　の順番でreload関数が呼ばれるべきだが
		// MenuManagerの方が先に呼ばれるため
		// ドロップボックスの内容がアップデートされない
		// 最後アップデートこのスクリプト上にあります
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();

		// チュートリアル外
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == false)
        {
			//! チュートリアル用オブジェクト非表示
			m_Tutorial.SetActive(false);

			//! ポップアップ処理
			ShowNextPopup();

			// A count of 0 hides the info badge, -1 shows the "N" text, and any other value is
			// shown as a number.
			int infoCnt = myData.GetInfoCount();
			if (infoCnt == 0)
            {
				m_InfoObj.SetDispEnable(false);
				m_InfoObj.SetText(string.Empty);
			}
			else if (infoCnt == -1)
            {
				m_InfoObj.SetDispEnable(true);
				m_InfoObj.SetText(TextGetter.Get("Footer_BatchFlgText"));		// 表示は「N」
			}
			else
            {
				m_InfoObj.SetDispEnable(true);
				m_InfoObj.SetValue(infoCnt, true);
			}

			//! ミッション更新
			AddMessageCount();
			//! ミッション更新
			UpdMissionCount();
			//! メインバッジ
			UpdMainMenuBadgeCount();
			//! メインコメント
			UpdMainMenuComment();

		}
		else
        {
			//! Tutorialから
			object transData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "ShowHeaderSndFooter" ,true );

			// Header and footer are shown only when the tutorial handed over the value 1.
			if ( transData != null )
            {
				if ( (int)transData == 1 )	// 1: 表示
                {
					SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter(). Show();
					SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader(). Show();
				}
			}
			//! バッジはタグで非表示設定
			m_InfoObj.SetDispEnable(false);
			m_InfoObj.SetText(string.Empty);

			m_Tutorial.SetActive(true);

            // The tutorial state is checked against thresholds in ascending order, and the first
            // match selects the step group and overlay. States at or beyond TUTORIAL_MSGRAID_MSG3
            // end the tutorial in the final branch.
            if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.MYPAGE_MISSION_MSG2)
            {
                m_Overlay.SetActive(true);
                m_TutorialIndex = (int)MyPageMenu.eTutorialIndex.MyPageTutorial01;
            }

            else if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.MYPAGE_MISSION_MSG3)
            {
                m_Overlay.SetActive(true);
                m_TutorialIndex = (int)MyPageMenu.eTutorialIndex.MyPageTutorial11;
            }

            else if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.MYPAGE_MISSION_MSG4)
            {
                m_Overlay.SetActive(false);
                m_TutorialIndex = (int)MyPageMenu.eTutorialIndex.MyPageTutorial21;
            }

            else if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.TUTORIAL_MSGRAID_MSG1)
            {
                m_Overlay.SetActive(true);
                m_TutorialIndex = (int)MyPageMenu.eTutorialIndex.MyPageTutorial31;
            }

            else if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.TUTORIAL_MSGRAID_MSG3)
            {
                m_Overlay.SetActive(true);
                m_TutorialIndex = (int)MyPageMenu.eTutorialIndex.MyPageTutorial41;
            }

			else
			{
				// Final branch: the tutorial is marked finished and the normal popup chain and
				// badge refresh run. Here the info badge appears only when GetNewInfoFlg is set,
				// not from a count.
				m_Overlay.SetActive(false);
				m_TutorialIndex = (int)MyPageMenu.eTutorialIndex.MyPageTutorialEnd;
				SingletonMonoBehaviour<TutorialManager>.Instance.TutorialEnd();
				//! チュートリアル用オブジェクト非表示
				m_Tutorial.SetActive(false);

				//! ポップアップ処理
				ShowNextPopup();

				if (myData.GetNewInfoFlg())
				{
					m_InfoObj.SetDispEnable(true);
					m_InfoObj.SetText(TextGetter.Get("Footer_BatchFlgText"));	// 表示は「N」
				}

				//! ミッション更新
				AddMessageCount();
				//! ミッション更新
				UpdMissionCount();
				//! メインバッジ
				UpdMainMenuBadgeCount();
				//! メインコメント
				UpdMainMenuComment();
			}

			// StepTutorial is called by name after 0.5 s in every tutorial branch, including the
			// end branch, where it loads index 12.
			base.Invoke("StepTutorial" , 0.5f);
		}

		// The second argument differs per panel: 1 for the general panel, 0 for guild and garden,
		// 2 for front line.
		m_EventInfoController.Init(SingletonMonoBehaviour<PlayerManager>.Instance.GetEventInfoData(), 1, 0);
		m_EventInfoGuildController.Init(SingletonMonoBehaviour<PlayerManager>.Instance.GetEventInfoGuildData() , 0, (int)EventInfoController.eEventInfoType.Guild);
		m_EventInfoGardenController.Init(SingletonMonoBehaviour<PlayerManager>.Instance.GetEventInfoGardenData(), 0, (int)EventInfoController.eEventInfoType.Garden);
		m_EventInfoFrontlineController.Init(SingletonMonoBehaviour<PlayerManager>.Instance.GetEventInfoFrontlineData() , 2, (int)EventInfoController.eEventInfoType.FrontLine);
	}

	//! ミッションのメール数を加算しバッチ表示する
	private void AddMessageCount(int i = 0)
    {
		// Adds i to the stored message count and writes it back; the default 0 only refreshes the
		// badge from the stored value.
		int count = myData.GetMessageCount() + i;
		myData.SetMessageCount(count);
		m_MessageObj.SetDispEnable(count > 0);
		m_MessageObj.SetValue(count, false);
	}
	//! ミッションの表示を確認し、バッジの表示する
	private void UpdMissionCount()
    {

		// ConvDispTextByCount returning an empty string hides the mission badge; otherwise its
		// text is shown.
		int m_DispMissionCnt = myData.GetMissionCount();

		string str = OokamiUtil.ConvDispTextByCount(m_DispMissionCnt);

		m_MissionObj.SetDispEnable(string.IsNullOrEmpty(str) == false);		// マイページ上部OK
		m_MissionObj.SetText(str);
	}

	//! バッジの表示チェック
	private void UpdMainMenuBadgeCount()
    {
		// メインバッジ更新
		List<MyUserData.MainMenuData> mainMenu = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMainMenuDataList();

		// Entries whose id matches no case are ignored. The quest badge is always hidden, whatever
		// its count.
		for (int i = 0; i < mainMenu.Count; i++)
        {
			int count = mainMenu[i].m_BadgeCount;
			string str = OokamiUtil.ConvDispTextByCount(count);
			switch (mainMenu[i].id)
            {
			case (int)MyUserData.eMainMenu.Quest:
				m_QuestObj.SetDispEnable(false);									// マイページクエスト無効OK
				break;
			case (int)MyUserData.eMainMenu.Guild:
				m_GuildObj.SetDispEnable(string.IsNullOrEmpty(str) == false);		// マイページギルド無効OK
				m_GuildObj.SetText(str);
				break;
			case (int)MyUserData.eMainMenu.Garden:
				m_GardenObj.SetDispEnable(string.IsNullOrEmpty(str) == false);		// マイページ箱庭無効OK
				m_GardenObj.SetText(str);
				break;
			case (int)MyUserData.eMainMenu.Frontline:
				m_FrontlineObj.SetDispEnable(string.IsNullOrEmpty(str) == false);	// マイページ前線無効OK
				m_FrontlineObj.SetText(str);
				break;
			}
		}
	}

	//! コメントの表示チェック
	private void UpdMainMenuComment()
    {
		// メインコメント更新
		List<MyUserData.MainMenuData> mainMenu = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMainMenuDataList();
		// Each of the four comment boxes is shown only when its one-line message is non-empty.
		for (int i = 0; i < mainMenu.Count; i++)
        {
			string str = mainMenu[i].m_OneLineMsg;
            switch (mainMenu[i].id)
            {
                case (int)MyUserData.eMainMenu.Quest:
                    m_QuestComment.SetDispEnable(string.IsNullOrEmpty(str) == false); // マイページクエストコメント無効OK
                    m_QuestComment.SetText(str);
                    break;
                case (int)MyUserData.eMainMenu.Guild:
                    m_GuildComment.SetDispEnable(string.IsNullOrEmpty(str) == false); // マイページギルドコメント無効OK
                    m_GuildComment.SetText(str);
                    break;
                case (int)MyUserData.eMainMenu.Garden:
                    m_GardenComment.SetDispEnable(string.IsNullOrEmpty(str) == false); // マイページ箱庭コメント無効OK
                    m_GardenComment.SetText(str);
                    break;
                case (int)MyUserData.eMainMenu.Frontline:
                    m_FrontlineComment.SetDispEnable(string.IsNullOrEmpty(str) == false); // マイページ前線コメント無効OK
                    m_FrontlineComment.SetText(str);
                    break;
			}
		}
	}
    
    /// <summary>
    /// Shows the highest-priority pending popup: download notice, login bonuses, forced web view,
    /// then the start notice or achievement prompt. The first three return early, and their dialogs
    /// call back into this chain when closed. Only the last branches start MyPageMessageCheck. The
    /// result is always true.
    /// </summary>
    private bool ShowNextPopup()
    {
		// DL機能： ポップアップの表示 
		if (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("DataDownloadFlg", true) != null)
        {
			// ShowNextPopup is passed as the OK callback, so closing the notice re-runs the
			// priority check.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("OtherDownload_Success"), ShowNextPopup);
			return true;
		}
		else if (myData.GetLoginBonusFlag())
        {
			//*ログボポップアップ確認
			LoginBonusCheck();
			return true;
		}
		else if (SingletonMonoBehaviour<PlayerManager>.Instance.IsForceOpenWeb())
        {
			// The coroutine waits for the forced web view check and then calls ShowNextPopup
			// again.
			StartCoroutine(OpenForceOpenWebView());
			return true;
		}
		else if (SingletonMonoBehaviour<PlayerManager>.Instance.m_tapStartFlag)
        {
			// The start notice opens only when coming from the title or from the data download;
			// otherwise the achievement prompt is checked.
			if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.TitleMainMenu
				|| SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.DataDownloadMenu)
            {
				string url = WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.InfoIndex, "2");
				ApplicationLayerManager.OpenUrlFullWithCloseBar(url);
				// The flag is cleared after the start notice opens so it shows only once; the
				// achievement branch leaves the flag set.
				SingletonMonoBehaviour<PlayerManager>.Instance.m_tapStartFlag = false;
			}
			else
            {
				ShowNewAhievementMessage();
			}
		}
		else
        {
			ShowNewAhievementMessage();
		}

		/*マイページメッセージチェック*/
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(MyPageMessageCheck());

		return true;
	}

	/// <summary>
	/// 強制的にWebViewを開く処理の確認
	/// </summary>
	/// <returns>The force open web view.</returns>
	public IEnumerator OpenForceOpenWebView()
	{
		// Runs the PlayerManager check as a nested coroutine on this object and resumes the popup
		// chain only after it finishes.
		yield return StartCoroutine(SingletonMonoBehaviour<PlayerManager>.Instance.FoeceOpenWebViewCheck());
		//通信後マイページのポップアップ表示
		ShowNextPopup();
	}

	private IEnumerator MyPageMessageCheck()
    {
		// Only one check runs at a time; a second call exits at once while the guard is set.
		if (m_checkingMyPageMessageProc)
		{
			yield break;
		}
		m_checkingMyPageMessageProc = true;

		// Waits until no popup is open so the message dialog does not overlap another one.
		while (SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
		{
			yield return null;
		}

		MypageMessageData MessageData;
		if (!myData.TryGetMyPageMessage(out MessageData))
        {
			m_checkingMyPageMessageProc = false;
			yield break;
		}

		MypageMessageData.eMypageBtnType type = MessageData.BtnType;
		// Messages with a non-default button type get the rich dialog with banner, GIF and sub
		// image; default-type messages take the plain path further down.
		if (type != default(MypageMessageData.eMypageBtnType))
        {
			m_nMypageMessageLoadCount ++;
			// Three setups must finish (banner, GIF, sub image), and each decrements the counter
			// once.
			m_nLoadCount = (int)eMypageMessageResource.Num + 1;	// バナー・サブ画像・GIF
			SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
			List<object> download_list = new List<object>();

			if (!string.IsNullOrEmpty(MessageData.BannerImg))
			{
				SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(MessageData.BannerImg, ref download_list, OokamiPathMaker.eResourceType.OneDownloadImgs);
			}
			int gif_number = -1;
			// The GIF number is taken from the two characters before the last '.' in the full
			// path: a path ending "anim05.png" gives "05" and thus 5. With no such characters, a
			// parse failure, or IsGifAnimationDownload true, the GIF file is downloaded and
			// animation_num becomes -1; otherwise the parsed number is passed and nothing is
			// downloaded for it.
			string gif_fullpath = OokamiPathMaker.GetOneDownloadFullPath(MessageData.GifImg, OokamiPathMaker.eResourceType.OneDownloadImgs);

			int index = gif_fullpath.LastIndexOf('.') - 2;
			string str_num = string.Empty;
			if (index >= 0) {
				str_num = gif_fullpath.Substring(index, 2);
			}
			
			bool is_download_gif = false;
			if (str_num == string.Empty
			    || !int.TryParse(str_num, out gif_number)
			    || SingletonMonoBehaviour<DownloadManager>.Instance.IsGifAnimationDownload(gif_number))
				{
				if (!string.IsNullOrEmpty(MessageData.GifImg))
				{
					SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(MessageData.GifImg, ref download_list, OokamiPathMaker.eResourceType.OneDownloadImgs);
				}
				is_download_gif = true;
		}
			int animation_num = is_download_gif ? -1 : gif_number;  //< アニメーション番号の設定

			if (!string.IsNullOrEmpty(MessageData.SubImg) && MessageData.SubImg != string.Empty)
			{
				SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(MessageData.SubImg, ref download_list, OokamiPathMaker.eResourceType.OneDownloadImgs);
			}

			// All downloads must finish before setup, because OnSetupImg loads the files that were
			// just fetched.
			yield return StartCoroutine(OnDownload(download_list));
			StartCoroutine(OnSetupImg(MessageData.BannerImg, eMypageMessageResource.BannerImg));
			StartCoroutine(OnSetupGif(gif_fullpath));
			// Messages with a present code skip the sub image, so the counter is decremented here
			// in place of OnSetupImg.
			if (MessageData.PresentCd == 0)
            {
				StartCoroutine(OnSetupImg(MessageData.SubImg, eMypageMessageResource.SubImg));
			}
			else
            {
				m_nLoadCount --;
			}
			
			while (m_nLoadCount > 0)
            {
				yield return null;
			}
			Texture2D banner_img = null;
			Texture2D sub_img = null;
			// Reads the keys written by OnSetupImg: on the first message the count is 1, so banner
			// = 0 + 2*1 = 2 and sub = 1 + 2*1 = 3. A failed load leaves the key absent and the
			// texture null.
			if (m_resTextureImg.ContainsKey(0 + ((uint)eMypageMessageResource.Num * m_nMypageMessageLoadCount)))
			{
				banner_img = m_resTextureImg[0 + ((uint)eMypageMessageResource.Num * m_nMypageMessageLoadCount)].GetRes(0) as Texture2D;
			}
			
			if (m_resTextureImg.ContainsKey(1 + ((uint)eMypageMessageResource.Num * m_nMypageMessageLoadCount)))
			{
				sub_img = m_resTextureImg[1 + ((uint)eMypageMessageResource.Num * m_nMypageMessageLoadCount)].GetRes(0) as Texture2D;
			}
			// Each button clears the guard, then opens its application layer if it has a screen
			// state, or otherwise starts the next check. The close callback always starts the next
			// check, so queued messages appear one after another.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowMypageMessageDialog(string.Empty, MessageData.GetApplicationLayerObject(0).Message, MessageData.BtnType, delegate() {
				m_checkingMyPageMessageProc = false;
				if (MessageData.GetApplicationLayerObject(0).ScreenState != 0) {
					ApplicationLayerManager.Open(MessageData.GetApplicationLayerObject(0));
				} else {
					StartCoroutine(MyPageMessageCheck());
				}
				return true;
			}, MessageData.GetBtnLabel(0), delegate()
			{
				m_checkingMyPageMessageProc = false;
				if (MessageData.GetApplicationLayerObject(1).ScreenState != 0) {
					ApplicationLayerManager.Open(MessageData.GetApplicationLayerObject(1));
				} else {
					StartCoroutine(MyPageMessageCheck());
				}
				return true;
			},  MessageData.GetBtnLabel(1), delegate()
			{
				m_checkingMyPageMessageProc = false;
				StartCoroutine(MyPageMessageCheck());
			}, 
			BaseDialog.eTextAnchor.Center, banner_img,animation_num ,m_strGifPath, SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator,MessageData.PresentCd,MessageData.PresentId,MessageData.SlotCd,sub_img
			);
		}else{
			// Plain path: with no banner, a two-button popup is used when the message has a layer
			// to open, and a one-button popup otherwise.
			bool is_open_layer = MessageData.GetApplicationLayerObject(0).ScreenState != 0;
			if (MessageData.BannerImg == string.Empty) {
				if (is_open_layer) {
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(string.Empty, MessageData.GetApplicationLayerObject(0).Message,
					                                                                  delegate() {
						ApplicationLayerManager.Open(MessageData.GetApplicationLayerObject(0));
						m_checkingMyPageMessageProc = false;
						return true;
					}, TextGetter.Get("Submit"), 
					                                                                  delegate() {
						m_checkingMyPageMessageProc = false;
						StartCoroutine(MyPageMessageCheck());
						return true;
					}, TextGetter.Get("Dialog_DefaultBtn_Center"),BaseDialog.eTextAnchor.Center);	
				}else{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, MessageData.GetApplicationLayerObject(0).Message,
					                                                                  delegate() {
						m_checkingMyPageMessageProc = false;
						StartCoroutine(MyPageMessageCheck());
						return true;
					}, TextGetter.Get("OK"),
					                                                                  BaseDialog.eTextAnchor.Center);
				}
			}else{
				// Banner path: the image is fetched into m_TextureBanner, then the banner dialog
				// gets it through a hashtable with a close function. Unlike the other branches,
				// neither callback here starts another MyPageMessageCheck.
				yield return StartCoroutine(OnSetuppBanner(MessageData.BannerImg));

				BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
				entity.title = MessageData.BannerImg;
				entity.message = MessageData.GetApplicationLayerObject(0).Message;
				entity.btnType = BaseDialog.eBtnType.OnlyOk;
				entity.btnFunc = (i) =>
				{
					if (is_open_layer)
					{
						ApplicationLayerManager.Open(MessageData.GetApplicationLayerObject(0));
					}
					m_checkingMyPageMessageProc = false;
					return true;
				};

				System.Action func = () =>
				{
					m_checkingMyPageMessageProc = false;
				};
				System.Collections.Hashtable ht = new System.Collections.Hashtable();
				
				ht["Banner"] = m_TextureBanner;
				ht["CloseFunc"] = func;
				entity.exParam = ht;
				
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.MypageBannerDialog, entity);
			}
		}
	}

	/// <summary>
	/// Destroys the plain banner texture, releases every loaded message resource, and resets the
	/// key counter so that keys start over at the next load.
	/// </summary>
	void OnDestroyResorce()
	{
		if (m_TextureBanner != null)
		{
			Destroy(m_TextureBanner);
		}
		foreach(KeyValuePair<uint, ResourceObj> pair in m_resTextureImg)
		{
			if (pair.Value != null)
			{
				pair.Value.Release();
			}
		}
		m_resTextureImg = new Dictionary<uint, ResourceObj>();
		m_nMypageMessageLoadCount = 0;
	}

	IEnumerator OnSetuppBanner(string path)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
		// Shows the indicator and downloads the image with WWW; on error m_TextureBanner keeps its
		// previous value.
		using (WWW www = new WWW(path))
		{
			
			yield return www;

			if( www != null && www.error == null )
			{
				m_TextureBanner = www.textureNonReadable;
			}
		}
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}
	//url path
	IEnumerator OnSetupImg(string url, eMypageMessageResource eResoruce)
	{
		// An empty url still decrements m_nLoadCount, so the waiting loop in MyPageMessageCheck
		// does not hang.
		if (string.IsNullOrEmpty(url))
		{
			m_nLoadCount --;
			yield break;
		}
		// Takes the name after the last "img/" and drops the extension: ".../img/banner_a.png"
		// gives "banner_a". The name must contain a '.', otherwise Substring gets a negative
		// length.
		string file_name = url.Substring(url.LastIndexOf("img/") + "img/".Length);
		string file_name_none_type = file_name.Substring(0, file_name.LastIndexOf('.'));
		bool is_load = false;

		// The request key matches the key that MyPageMessageCheck reads back afterwards;
		// m_checkingMyPageMessageProc keeps the load count from changing in between.
		ResourceRequestData rrd = ResourceDetail.MakeMypageMessageRequestData((uint)eResoruce + ((uint)eMypageMessageResource.Num * m_nMypageMessageLoadCount), file_name_none_type);
		List<ResourceRequestData> list = new List<ResourceRequestData>();
		list.Add(rrd);
		StartCoroutine(ResourceManager.LoadFormWWW(list, (List<ResourceObj> obj) => {
			// On error the resource is released and no entry is stored, but is_load is still set
			// so the wait below ends.
			if (obj[0].IsError()) {
				obj[0].Release();
				is_load = true;
				return;
			}
			m_resTextureImg[(uint)eResoruce + ((uint)eMypageMessageResource.Num * m_nMypageMessageLoadCount)] = obj[0];
			is_load = true;
		}));

		while (is_load == false)
		{
			yield return null;
		}

		m_nLoadCount --;
	}

	/// <summary>
	/// Only records the path and counts itself done; the GIF itself is handled by the dialog.
	/// </summary>
	IEnumerator OnSetupGif(string full_path)
	{
		m_strGifPath = full_path;

		m_nLoadCount --;
		yield return null;
	}

	IEnumerator OnDownload(List<object> list)
	{
		bool download_finish = false;
		// An empty list finishes at once. Otherwise this waits for the result callback, whose
		// success value is ignored, so setup runs even after a failed download.
		if (list.Count > 0)
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferOneDownloadList(
				(bool result) =>{
					download_finish = true;
				},
				(float result) =>{
					// ドロップDLは非同期のためここでのProgress表示に意味がないため
				},
				list,
				MasterDownloader.eDownLoadStatus.IndividualDownload);
		}
		else
		{
			download_finish = true;
		}

		while (download_finish == false)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The normal bonus is shown before event bonuses, and event bonuses are taken
	/// first-in-first-out. Each dialog's OK button calls back here for the next one, and badges are
	/// refreshed after each. When none are left, the flag is cleared and ShowNextPopup moves to the
	/// next popup type.
	/// </summary>
	private void LoginBonusCheck()
    {
		if (myData.NormalLoginBonus != null)
        {
			NormalLoginBonusPopup(myData.NormalLoginBonus);
			myData.NormalLoginBonus = null;
			AddMessageCount();
			UpdMissionCount();
			UpdMainMenuBadgeCount();
			UpdMainMenuComment();
			return;
		}
		
		if (myData.EventLoginBonusList.Count > 0)
        {
			EventLoginBonusPopup(myData.EventLoginBonusList[0]);
			myData.EventLoginBonusList.RemoveAt(0);
			AddMessageCount();
			UpdMissionCount();
			UpdMainMenuBadgeCount();
			UpdMainMenuComment();
			return;
		}
		
		myData.SetLoginBonusFlag(0);
		ShowNextPopup();
	}

	private void NormalLoginBonusPopup(LoginBonusData bonus)
    {
		// The bonus data reaches the dialog through exParam, and OK continues the bonus chain.
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		
		entity.btnType = BaseDialog.eBtnType.OnlyOk;
		entity.centerBtn = TextGetter.Get("Popup_Ok");	//!ボタン文字列設定
		entity.exParam = bonus;							//!ページ固有データの設定
		entity.btnFunc = (int index) => {				//!ダイアログ用コールバック
			LoginBonusCheck();
			return true;
		};
		
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.LoginBonusNormal, entity);
	}

	private void EventLoginBonusPopup(LoginBonusData bonus)
    {
		// Same as NormalLoginBonusPopup but with the event bonus dialog type.
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		
		entity.btnType = BaseDialog.eBtnType.OnlyOk;
		entity.centerBtn = TextGetter.Get("Popup_Ok");	//!ボタン文字列設定
		entity.exParam = bonus;							//!ページ固有データの設定
		entity.btnFunc = (int index) => {				//!ダイアログ用コールバック
			LoginBonusCheck();
			return true;
		};
		
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.LoginBonusEvent, entity);
	}

	private void ShowNewAhievementMessage() 
	{
		// Only the Open achievement status shows the prompt; Yes goes to the grade edit screen and
		// No has no callback.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetAchievementStatus() == MyUserData.eNewAchievement.Open) 
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(
				TextGetter.Get("PopupTitle_Achievement"),
				string.Format(TextGetter.Get("PopupMessage_NewAchievement")),
				delegate()
				{
					ScreenTransitions(SceneManager.eScreenState.OtherProfileEditGradeMenu);
					return true;
				},
				TextGetter.Get(TextGetter.eTag.Common_Yes),
				null,
				TextGetter.Get(TextGetter.eTag.Common_No));
		}
	}

	private bool SetAchievementPopUp() 
	{
		return true;
	}

	//! バナーのURLから次の画面への遷移
	private void OnClickBanner(object param)
	{
		OokamiSoundManager.PlaySeOk();
		// The parameter is the UserBannerData given to stCenterItem in CreateBanner; its URL is
		// opened with the information page URL as the second argument.
		UserBannerData banner_data = (UserBannerData)param;
		ApplicationLayerManager.OpenUrlMenu(banner_data.m_BannerURL, WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.InfoIndex, "3"),
		                                    TextGetter.Get("BthWebView_Information" ));
	}

	public void OnClickPrevBtn()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
		// Manual paging plays the swipe sound here; swipes get theirs from BannerChangeCallback.
		m_BannerRoot.Back();
	}
	
	public void OnClickNextBtn()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
		m_BannerRoot.Next();
	}
	
	private void BannerChangeCallback(int idx)
	{
        // The sound plays only after the carousel is initialised and a press preceded the change;
        // the flag is reset on every change.
        if( m_BannerRoot.m_isInitFinish && m_OnBannerPress )
        {
            OokamiSoundManager.PlaySeOneShot( eSeId.MyPage_Common_Swipe );
        }
        m_OnBannerPress = false;
	}
	
	private void BannerChangeSetPageView(int idx)
	{
		SetPageView(idx);
	}
	
	private void OnPressBanner()
	{
		m_OnBannerPress = true;
	}

	//! 所属パーティのユニットのテクスチャを読み込み
	private void LoadUnitTex()
	{
		// CurrentDeckNo is 1-based; the index stored here is 0-based and is turned back into a
		// party number on the next line.
		m_partyIndex = (int)SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CurrentDeckNo - 1;
		UserParty party = myData.GetPartyFormNo(m_partyIndex + 1);
		List<UserUnitListData> wall = new List<UserUnitListData>(party.GetWallUnitList());
		wall.Add(party.GetLeaderUnit());
		// Random.Range with ints excludes the upper bound: with 4 wall units plus the leader, it
		// picks 0 to 4, and 4 is the leader.
		int rnd = Random.Range(0, wall.Count);
		ReadUnitTex(wall[rnd]);
	}

	//! 選ばれたユニット以外の画像ファイルをはRelease
	private void ReleaseExclusionUnitDetailTexture()
	{
		// Releases every unit detail texture that MenuManager reports as loaded, except the one
		// whose id equals m_nSelectUnitDetailMstUnitId.
		if (!SingletonMonoBehaviour<MenuManager>.isInstance)
		{
			return;
		}
		//! 選ばれたユニットのID
		int selectId = m_nSelectUnitDetailMstUnitId;
		//! 読み込んだユニット一覧
		int[] usedTableIds = SingletonMonoBehaviour<MenuManager>.Instance.GetReadMstUnitIdUnitDetailTexture();
		if (usedTableIds == null)
		{
			return;
		}
		// 選ばれたユニット以外はRelease
		for (int i = 0; i < usedTableIds.Length; i++)
		{
			if (usedTableIds[i] != selectId)
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ReleaseUnitDetailTexture(usedTableIds[i]);
			}
		}
	}

	IEnumerator StageObjectSetting() {
		// Clears the ready flag and destroys the previous stage before choosing between the custom
		// stage and the built-in one.
		m_isStageObjectCreate = false;
		if (m_objStage != null) {
			Destroy(m_objStage);
			m_objStage = null;
		}
		MainMenuScene main_menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene as MainMenuScene;
		// Mypage Stageがセットされていた場合はそのステージを読み込み
		// バンドルにない場合はデフォルトのステージを生成する
		if (!string.IsNullOrEmpty(SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageName)) {
			m_nStageCd = (int)eMypageStageCds.Default;	// とりあえずリリースする為

			SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(
				main_menu.LoadMypageStage(
					SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageName,
					delegate(GameObject m_obj){
						// A custom stage that loads marks the stage ready and records its name; a
						// failed load releases it and falls back to the built-in stage from
						// SetStage.
						if (m_obj != null) {
							m_objStage = m_obj;
							m_isStageObjectCreate = true;
							m_nStageName = SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageName;
						}else{
							main_menu.ReleaseMyPageStage();
							SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SetStage());
						}
	            	}
				)
			);
		}else{
			// With no custom stage name, the recorded name is cleared and the built-in stage for
			// MypageStageCd is created.
			m_nStageName = null;
			main_menu.ReleaseMyPageStage();
			SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SetStage());
		}
		yield return null;
	}

	IEnumerator SetStage() {
		m_nStageCd = (int)SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageCd;
		// The stage code indexes m_StageObjects. The stage is parented under the scene's stage
		// root when a MainMenuScene is current, then reset to unit scale and the origin.
		m_objStage = Instantiate(m_StageObjects[m_nStageCd]) as GameObject;
		
		MainMenuScene main_menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene as MainMenuScene;
		if (main_menu != null) {
			m_objStage.transform.SetParent(main_menu.GetStageObjectRoot());
		}
		
		// スケールの設定
		m_objStage.transform.SetScale(Vector3.one);
		
		// 座標の設定
		m_objStage.transform.SetPos(Vector3.zero);
		
		yield return null;
		// The ready flag is set one frame after the stage is instantiated.
		m_isStageObjectCreate = true;
	}

	IEnumerator UnitObjectSetting(){
		// ユニット情報の初期化
		SingletonMonoBehaviour<UnitManager>.Instance.Initialize(UnitData.eKindStanding.OtherUnit);

		yield return null;

		SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(StartLoadResource());
	}

	IEnumerator StartLoadResource() {
		// モデル
		List<string> modelFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetSetKindModelFileNames(UnitData.eKindStanding.OtherUnit);
		SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadUnitModel(modelFileNames);
		
		yield return null;
		
		// モーション
		List<string> motionFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetSetKindMotionFileNames(UnitData.eKindStanding.OtherUnit);
		SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadUnitMotion(motionFileNames);
		
		yield return null;
		
		// テクスチャ
		List<string> texFileNames = SingletonMonoBehaviour<UnitManager>.Instance.GetSetKindModelTexFileNames(UnitData.eKindStanding.OtherUnit);
		SingletonMonoBehaviour<QuestResourceManager>.Instance.LoadUnitTexture(texFileNames);
		
		yield return null;
		
		// ロードの監視
		SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(CheckEndResourceLoad());
	}
	
	// リソースロードの監視
	IEnumerator CheckEndResourceLoad() {
		// ロード完了待ち
		while(m_isStageObjectCreate == false) {
			// Units are created only after the stage object exists.
			yield return null;
		}
		// Waits until all three resource kinds report loading finished.
		while(SingletonMonoBehaviour<QuestResourceManager>.Instance.CheckEndLoad(QuestResourceManager.eKindQuestResource.UnitModel) == false
		      || SingletonMonoBehaviour<QuestResourceManager>.Instance.CheckEndLoad(QuestResourceManager.eKindQuestResource.UnitMotion) == false
		      || SingletonMonoBehaviour<QuestResourceManager>.Instance.CheckEndLoad(QuestResourceManager.eKindQuestResource.UnitTex) == false) {
			yield return null;
		}

		// 足元エフェクト
		if (!string.IsNullOrEmpty(SingletonMonoBehaviour<PlayerManager>.Instance.MypageUnitFootEffectName)) {
			// Foot and touch effects are loaded and awaited when a name is set, and released
			// otherwise, before CreateUnits runs.
			SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SingletonMonoBehaviour<UnitManager>.Instance.LoadFootEffect(SingletonMonoBehaviour<PlayerManager>.Instance.MypageUnitFootEffectName));
			while (SingletonMonoBehaviour<UnitManager>.Instance.IsFootEffectLoading()) {
				yield return null;
			}
		}else{
			SingletonMonoBehaviour<UnitManager>.Instance.ReleaseFootEffect();
		}

		// タッチエフェクト
		if (!string.IsNullOrEmpty(SingletonMonoBehaviour<PlayerManager>.Instance.MypageUnitTouchEffectName)) {
			SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SingletonMonoBehaviour<UnitManager>.Instance.LoadTouchEffect(SingletonMonoBehaviour<PlayerManager>.Instance.MypageUnitTouchEffectName));
			while (SingletonMonoBehaviour<UnitManager>.Instance.IsTouchEffectLoading()) {
				yield return null;
			}
		}else{
			SingletonMonoBehaviour<UnitManager>.Instance.ReleaseTouchEffect();
		}

		// このタイミングで処理しないとワンテンポ落ちてしまう
		SingletonMonoBehaviour<UnitManager>.Instance.CreateUnits(UnitData.eKindStanding.OtherUnit, UnitBase.e_KindTask.Walk, true, true, true, true, true);
		
		// エラーだったら処理を抜ける
		if(SingletonMonoBehaviour<QuestResourceManager>.Instance.IsError) {
			yield break;
		}
	}


	private void ReadUnitTex(UserUnitListData data)
	{
		// During the tutorial a fixed master unit id replaces the random pick; CallbackLoadEnd
		// runs when the texture has loaded.
		m_nSelectUnitDetailMstUnitId = data.UnitId;
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
        {
			m_nSelectUnitDetailMstUnitId = 109701;
		}
		SingletonMonoBehaviour<MenuManager>.Instance.GetUnitDetailTexture(m_nSelectUnitDetailMstUnitId, CallbackLoadEnd);
	}

	private Vector3 GetUnitTexturePos(int mstId)
	{
		MasterUnit.MasterUnitData mst = MasterUnit.Get(mstId.ToString());
		return GetUnitRootDefaultPos();
	}

    private Vector3 GetUnitRootDefaultPos()
    {
        // Hand setting 2 puts the unit root at x 155; any other value puts it at -155. y is -36 in
        // both cases.
        return new Vector3((SingletonMonoBehaviour<PlayerManager>.Instance.GetHandCd() == 2) ? 155f: -155f, -36f, 0f);
    }

	// ユニットテクスチャロード完了時呼び出し
	private void CallbackLoadEnd(Texture2D tex)
	{
		if (m_isFirstUnitDetailLoad)
		{
			SetUnitTexProc(m_nSelectUnitDetailMstUnitId);
		}
	}

	private void SetUnitTexProc(int mstId)
	{
	}

	IEnumerator SetRaidBattleBtn(int default_height)
	{
		yield return null;
	}

	private int ScreenMargin(int value = 1)
	{
		// The difference between the design height and the displayed height is negated, cast to
		// int and then divided with integer division: a difference of 136 gives -136, so
		// ScreenMargin(8) = -17 and ScreenMargin(12) = -11.
		return (int)((Configuration.HEIGHT - Configuration.DisplayToGame(Screen.height)) * -1) / value;
	}

	#endregion

	#region Header,Footerのスライド処理

	/***
	 * マイページを表示する
	 * UIを表示
	 * */
	private void SlideIn(float delay = 0, bool isViewBtn = false)
	{
		//! UI開閉状態
		m_isDispUI = true;

		// Resting y for the event info is the bottom of the clip area plus margins: with clipping
		// y 640, w 0 and a zero screen margin, -640 - 21 + 200 = -461.
		float y;
		y = -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w) + FOOTER_MARGIN + BTN_MARGIN + ScreenMargin(12);

		//! バナー移動
		Hashtable view_hash_in = new Hashtable();
		view_hash_in.Add("y", y);
		view_hash_in.Add("time", 0.3f);
		view_hash_in.Add("isLocal",true);
		view_hash_in.Add("delay",delay);
		view_hash_in.Add("easetype", iTween.EaseType.easeOutExpo);
		iTween.MoveTo(m_eventInfo, view_hash_in);

		// Bottom buttons use the same base without BTN_MARGIN: -640 - 21 = -661 in the same
		// example.
		y = -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w) + FOOTER_MARGIN + ScreenMargin(12);

		view_hash_in = new Hashtable();
		view_hash_in.Add("y", y);
		view_hash_in.Add("time", 0.3f);
		view_hash_in.Add("isLocal",true);
		view_hash_in.Add("delay",delay);
		view_hash_in.Add("easetype", iTween.EaseType.easeOutExpo);
		iTween.MoveTo(m_bottomBtn, view_hash_in);

		//画面のチュートリアル表示位置を変更
		m_objTop.transform.SetPosX(-400);
		// The top panel and the reward panel both jump to x -400 and then tween to 0, so they
		// slide in from the left every time.
		m_TutorialRewardRoot.transform.SetPosX(-400);

		float x;
		x = 0;

		view_hash_in = new Hashtable();
		view_hash_in.Add("x", x);
		view_hash_in.Add("time", 0.3f);
		view_hash_in.Add("isLocal", true);
		view_hash_in.Add("delay", delay);
		view_hash_in.Add("easetype", iTween.EaseType.easeOutExpo);
		iTween.MoveTo(m_objTop, view_hash_in);
		iTween.MoveTo(m_TutorialRewardRoot, view_hash_in);

		// The scroll menu starts 300 to the right and the left buttons 300 to the left; both tween
		// back to x 0.
		m_scrollMenuRoot.transform.SetPosX(300);

		x = 0;

		view_hash_in.Clear();

		view_hash_in.Add("x", x);
		view_hash_in.Add("time", 0.3f);
		view_hash_in.Add("isLocal", true);
		view_hash_in.Add("delay", delay);
		view_hash_in.Add("easetype", iTween.EaseType.easeOutExpo);
		iTween.MoveTo(m_scrollMenuRoot, view_hash_in);

		m_leftBtnRoot.transform.SetPosX(-300);

		x = 0;

		view_hash_in.Clear();

		view_hash_in.Add("x", x);
		view_hash_in.Add("time", 0.3f);
		view_hash_in.Add("isLocal", true);
		view_hash_in.Add("delay", delay);
		view_hash_in.Add("easetype", iTween.EaseType.easeOutExpo);
		iTween.MoveTo(m_leftBtnRoot, view_hash_in);

		// Resting y of the switch button: -640 - 21 + 45 = -616 in the earlier example, plus
		// ScreenMargin(9).
		y = -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w) + FOOTER_MARGIN + VIEW_BTN_MARGIN_ENA + ScreenMargin(9);

		// Only the UI toggle passes isViewBtn, and that tween closes the tap guard when it ends.
		// Otherwise the button snaps to y and tweens to x 202 without a completion handler.
		if (isViewBtn)
		{
			view_hash_in = new Hashtable();
			view_hash_in.Add("y", y);
			view_hash_in.Add("time", 0.3f);
			view_hash_in.Add("isLocal",true);
			view_hash_in.Add("delay",delay);
			view_hash_in.Add("oncomplete","DispBtnAnimComplete");
			view_hash_in.Add("oncompletetarget",this.gameObject);
			view_hash_in.Add("easetype", iTween.EaseType.easeOutExpo);
			iTween.MoveTo(m_btnSwitchView, view_hash_in);
		}
		else
		{
			m_btnSwitchView.transform.SetPosY(y);

			x = VIEW_BTN_DEFAULT_POSX;

			view_hash_in = new Hashtable();
			view_hash_in.Add("x", x);
			view_hash_in.Add("y", y);
			view_hash_in.Add("time", 0.3f);
			view_hash_in.Add("isLocal",true);
			view_hash_in.Add("delay",delay);
			view_hash_in.Add("easetype", iTween.EaseType.easeOutExpo);
			iTween.MoveTo(m_btnSwitchView, view_hash_in);
		}

		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
	}
	
	/// <summary>
	/// A screen-out hides the UI through SlideOut and runs the callback after the slide has
	/// finished.
	/// </summary>
	public override void ScreenOut(BaseMenu.OnComplete _callback)
	{
		StartCoroutine(SlideOut(_callback));
	}
	
	/***
	 * マイページを非表示にする
	 * UIを非表示
	 * */
	IEnumerator SlideOut(BaseMenu.OnComplete _callback)
	{
		//! UI開閉状態
		m_isDispUI = false;

		// The event info moves down by the screen height plus the tallest event texture, so it
		// ends fully off screen.
		float end_y;
		end_y = m_eventInfo.transform.GetPosY() - Configuration.GameToDisplay(Screen.height) - GetMaxEventInfoSize();
			
		//! バナー移動
		Hashtable view_hash_in = new Hashtable();
		view_hash_in.Add("y", end_y);
		view_hash_in.Add("time", 0.15f);
		view_hash_in.Add("isLocal",true);
		view_hash_in.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(m_eventInfo, view_hash_in);

		end_y = m_bottomBtn.transform.GetPosY() - 420;

		view_hash_in = new Hashtable();
		view_hash_in.Add("y", end_y);
		view_hash_in.Add("time", 0.15f);
		view_hash_in.Add("isLocal",true);
		view_hash_in.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(m_bottomBtn, view_hash_in);

		float end_x;
		// Each block moves 300 off screen in the direction it slid in from, over 0.15 s with
		// linear easing.
		end_x = m_TutorialRewardRoot.transform.GetPosX() - 300;

		view_hash_in = new Hashtable();
		view_hash_in.Add("x", end_x);
		view_hash_in.Add("time", 0.15f);
		view_hash_in.Add("isLocal",true);
		view_hash_in.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(m_TutorialRewardRoot, view_hash_in);

		end_x = m_TutorialRewardRoot.transform.GetPosX() - 300;

		view_hash_in = new Hashtable();
		view_hash_in.Add("x", end_x);
		view_hash_in.Add("time", 0.15f);
		view_hash_in.Add("isLocal",true);
		view_hash_in.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(m_objTop, view_hash_in);

		end_x = m_scrollMenuRoot.transform.GetPosX() + 300;

		view_hash_in = new Hashtable();
		view_hash_in.Add("x", end_x);
		view_hash_in.Add("time", 0.15f);
		view_hash_in.Add("isLocal",true);
		view_hash_in.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(m_scrollMenuRoot, view_hash_in);

		end_x = m_leftBtnRoot.transform.GetPosX() - 300;

		view_hash_in = new Hashtable();
		view_hash_in.Add("x", end_x);
		view_hash_in.Add("time", 0.15f);
		view_hash_in.Add("isLocal",true);
		view_hash_in.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(m_leftBtnRoot, view_hash_in);

		// A screen-out (non-null callback) pushes the switch button 300 to the right. The UI
		// toggle (null) keeps it visible at -640 - 21 + 64 = -597 in the earlier example, hides
		// the header, and closes the tap guard when the tween ends.
		if (_callback != null)
		{
			end_x = m_btnSwitchView.transform.GetPosX() + 300;

			view_hash_in = new Hashtable();
			view_hash_in.Add("x", end_x);
			view_hash_in.Add("time", 0.15f);
			view_hash_in.Add("isLocal",true);
			view_hash_in.Add("easetype", iTween.EaseType.linear);
			iTween.MoveTo(m_btnSwitchView, view_hash_in);
		}

		else
		{
			end_y = -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w) + FOOTER_MARGIN + VIEW_BTN_MARGIN_DIS;

			view_hash_in = new Hashtable();
			view_hash_in.Add("y", end_y);
			view_hash_in.Add("time", 0.15f);
			view_hash_in.Add("isLocal",true);
			view_hash_in.Add("oncomplete","DispBtnAnimComplete");
			view_hash_in.Add("oncompletetarget",this.gameObject);
			view_hash_in.Add("easetype", iTween.EaseType.linear);
			iTween.MoveTo(m_btnSwitchView, view_hash_in);
			
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
		}

		// Waits 0.16 s, just longer than the 0.15 s tweens, before signalling completion.
		yield return new WaitForSeconds(0.16f);
		
		if (_callback != null)
		{
			_callback();
		}
	}
	
	/// <summary>
	/// Called by iTween's oncomplete on this GameObject; clears the guard flag that OnDisable
	/// checks.
	/// </summary>
	void DispBtnAnimComplete()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
		m_isDispTapGuard = false;
	}
	
	/// <summary>
	/// Setting the selected id to 0 before the release means every loaded unit detail texture is
	/// released unless its id is 0. The base handler runs before pending mypage messages are
	/// cleared.
	/// </summary>
	protected override void CompleteScreenOutHandler(BaseMenu.OnComplete _callback)
	{
		m_OnBannerPress = false;
		m_unitPosRoot.gameObject.SetActive(false);
		//　画像開放フラグリセット
		m_nSelectUnitDetailMstUnitId = 0;
		// 選ばれたユニット以外のテクスチャをRelease
		ReleaseExclusionUnitDetailTexture();
		base.CompleteScreenOutHandler(_callback);
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().ClearMyPageMessage();
	}


	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		// Skips any slide animation and goes straight to the completion handler, which starts
		// SlideIn after 0.05 s.
		CompleteScreenInHandler(_callback);
	}

	int GetMaxEventInfoSize()
	{
		int[] sizes = new int[] 
		{
			m_EventInfoController.GetTextureHeight(),
			m_EventInfoGuildController.GetTextureHeight(),
			m_EventInfoGardenController.GetTextureHeight(),
		};

		// Returns the largest of the three panel texture heights; SlideOut uses it to move the
		// event info far enough down.
		int maxSize = sizes[0];
		for(int i = 0; i < sizes.Length;i++)
		{
			if(maxSize < sizes[i])
			{
				maxSize = sizes[i];
			}
		}
		return maxSize;
	}

	protected override void CompleteScreenInHandler (BaseMenu.OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);

		SlideIn(0.05f);
	}
	#endregion
	/*************************Tutorial*************************/
	public void StepTutorial(){
		// Called by name through Invoke from SetUserMypageData, and loads the step chosen there.
		LoadTutorial(m_TutorialIndex);
	}

	public void StepNextTutorial(){
		// Advances one step only when the current step has finished appearing.
		if (isTap == false) return;
		
		m_TutorialIndex++;
		LoadTutorial(m_TutorialIndex);
	}
	
	public void LoadTutorial(int index){
		// Only the object at index is shown and every other non-null one is hidden. An index
		// beyond the array hides them all.
		for(int i=0; i<m_TutorialObject.Length; i++){
			if(m_TutorialObject[i] == null){
				continue;
			}
			
			if(i == index){
				Vector3 objPos = m_TutorialObject[i].transform.localPosition;
				objPos.y =  SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea(m_PrefabAnchor).w;
				m_TutorialObject[i].transform.localPosition = objPos;
				
				if(m_TutorialTarget[i] != null){
					Vector3 targetPos = m_TutorialTarget[i].transform.localPosition;
					// Moves the target by the gap between the new object y and the quest button's
					// combined y: object at 300, bottom buttons at -400 and quest at 50 give 300 -
					// (-350) = 650, so the target y moves by -650.
					targetPos.y = targetPos.y + ((objPos.y - (m_bottomBtn.transform.localPosition.y + m_BtnQuest.transform.localPosition.y)) * -1);
					m_TutorialTarget[i].transform.localPosition = targetPos;
				}
				
				
				m_TutorialObject[i].SetActive(true);
                
                isTap = false;
                // Steps 0, 2, 4, 8 and 10 open a group and pop in their parent message; the other
                // steps zoom their message dialog. Either animation's completion sets isTap again.
                if (i == 0 || i == 2 || i == 4 || i == 8 || i == 10)
                {
                    Util.ZoomIn(m_TutorialParentMessage[i],this.gameObject);
                }
                else
                {
                    Util.HeightZoomIn(m_MessageDialog[i],this.gameObject);
                }

                // When the object to animate is missing or inactive, isTap is set here at once so
                // the step can still be tapped.
                if (m_TutorialParentMessage[i] == null || !m_TutorialParentMessage[i].activeSelf )
                {
                    isTap = true;
                }

                if (m_MessageDialog[i] == null || !m_MessageDialog[i].activeSelf
                    || m_MessageDialog[i].GetComponent<UISprite>() == null)
                {//m_MessageDialog[i].GetComponent<UITexture>()に変更すると正しく動かない
                    isTap = true;
                }
                
				// Steps 1 and 3 play the point sound; all other steps play the window sound.
				if(i==1 || i==3){
					OokamiSoundManager.PlaySeOneShot( eSeId.MyPage_Common_advice_point );
				}else{
					OokamiSoundManager.PlaySeOneShot( eSeId.MyPage_Common_advice_window );
				}
				
				// チュートリアルの会話内容 
				if(m_TutorialMessage[i] != null){
					string format = string.Empty;
					string message = string.Empty;
					format = TextGetter.Get("Format_TutorialMyPage_Message");
					// The step index, padded to two digits, goes into the format to build the text
					// key: index 3 inserts "03".
					message = TextGetter.Get(string.Format(format,index.ToString("00")));
					
					OokamiUtil.SetLabelTutorial(m_TutorialMessage[i], message, UtilColor.BrownFont);
				}
			}else{
				m_TutorialObject[i].SetActive(false);
			}
		}
	}
	
	public void HideTutorial(){
		for(int i=0; i<m_TutorialObject.Length; i++){
			// Null entries are skipped, as in LoadTutorial.
			if(m_TutorialObject[i] == null) continue;
			
			m_TutorialObject[i].SetActive(false);
		}
	}
	
	public void CallbackNextTutorial(){
		
		// CallbackNextTutorial advances the tutorial on a tap, depending on the current step.
		if (isTap == false) return;

		switch(m_TutorialIndex){
		// Steps 01, 23 and 41, and likewise 11 and 31, advance and hide the overlay. Steps 03, 12,
		// 24, 32 and 42 ignore taps, so they are left through a tutorial button or a screen
		// change. All other steps advance without touching the overlay.
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial01:
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial23:
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial41:
			m_TutorialIndex++;
			m_Overlay.SetActive(false);
			
			LoadTutorial(m_TutorialIndex);
			break;
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial11:
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial31:
			m_TutorialIndex++;
			m_Overlay.SetActive(false);
			
			LoadTutorial(m_TutorialIndex);
			break;
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial03:
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial12:
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial24:
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial32:
		case (int)MyPageMenu.eTutorialIndex.MyPageTutorial42:
			
			break;
		default:
			m_TutorialIndex++;
			LoadTutorial(m_TutorialIndex);
			break;
		}
	}
	//! マイページを表示しているときにカメラ座標をずらす
	private void Zoom3DObject(bool zoomDiv, float delay = 0, float time = 0, bool isAnim = true) {
		// The current scene must be a MainMenuScene, since main_menu is dereferenced without a
		// check.
		MainMenuScene main_menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene as MainMenuScene;
		Vector3 new_object_pos = main_menu.m_3DObjectCamera.transform.position;
		Vector3 new_stage_pos = main_menu.m_3DStageCamera.transform.position;

		// Only z changes: true gives the base z, false gives base × 1.1. x and y stay where the
		// cameras are.
		if (zoomDiv) {
			new_object_pos.z = main_menu.m_objectCameraPosZ;
			new_stage_pos.z = main_menu.m_stageCameraPosZ;
		}else{
			new_object_pos.z = main_menu.m_objectCameraPosZ * CAMERA_ZOOM_VALUE;
			new_stage_pos.z = main_menu.m_stageCameraPosZ * CAMERA_ZOOM_VALUE;
		}

		// With animation, both cameras tween with the given delay and duration; without it, they
		// are placed at once.
		if (isAnim) {
			iTween.MoveTo(
				main_menu.m_3DObjectCamera.gameObject,iTween.Hash(
					"position", new_object_pos,
					"delay",delay,
					"time",  time,
					"easeType",  "easeInOutQuad"
					));
			
			iTween.MoveTo(
				main_menu.m_3DStageCamera.gameObject,iTween.Hash(
					"position", new_stage_pos,
					"delay",delay,
					"time",  time,
					"easeType",  "easeInOutQuad"
					));
		}else{
			main_menu.m_3DObjectCamera.transform.position = new_object_pos;
			main_menu.m_3DStageCamera.transform.position = new_stage_pos;
		}
	}
	/***
	 * ガチャ　チュートリアル　ボタン
	 */
	public void OnClickTutorialGacha(){
		// Each tutorial button hides all tutorial objects before changing screen.
		HideTutorial();
		ScreenTransitions(SceneManager.eScreenState.GachaMenu);
	}
	
	/***
	 * ユニットメニュー　チュートリアル　ボタン
	 */
	public void OnClickTutorialUnit(){
		HideTutorial();
		ScreenTransitions(SceneManager.eScreenState.UnitMenu);
	}
	
	/***
	 * クエストメニュー　チュートリアル　ボタン
	 */
	public void OnClickTutorialQuest(){
		HideTutorial();
		ScreenTransitions(SceneManager.eScreenState.QuestWorldMenu);
	}
	
	void ZoomInComplete(){
		// Completion handlers for the tutorial message animations; they re-enable taps.
		isTap = true;
	}
	
	void HeightZoomInComplete() {
        isTap = true;
	}

	public void OnClick() 
	{
		// GetComponentsInChildren includes this object's own Transform, so this GameObject is
		// deactivated along with every child.
		Transform[] childrens = GetComponentsInChildren<Transform>();
		for (int i = 0; i < childrens.Length; i++)
		{
			childrens[i].gameObject.SetActive(false);
		}
		
		// Switches the displayed units to the walk task.
		SingletonMonoBehaviour<UnitManager>.Instance.OtherUnitTaskChange(UnitBase.e_KindTask.Walk);
	}

	private void ChangeMypageLight()
	{
		Color newAmbientLight;
		MainMenuScene scene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene as MainMenuScene;
		// Each light uses the player's custom value when isValue is set, and the stored default
		// otherwise. Ambient light is applied even without a MainMenuScene; the main and stage
		// lights need one.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.ambientLight.isValue)
		{
			newAmbientLight = (Color)SingletonMonoBehaviour<PlayerManager>.Instance.ambientLight.color32();
			RenderSettings.ambientLight = newAmbientLight;
		}
		else
		{
			newAmbientLight = (Color)SingletonMonoBehaviour<PlayerManager>.Instance.m_defaultAmbientLight.color32();
			RenderSettings.ambientLight = newAmbientLight;
		}
		if (scene == null)
		{
			return;
		}
		if (SingletonMonoBehaviour<PlayerManager>.Instance.mainLight.isValue)
		{
			newAmbientLight = (Color)SingletonMonoBehaviour<PlayerManager>.Instance.mainLight.color32();
			scene.GetMainLight().color = newAmbientLight;
			scene.GetMainLight().intensity = SingletonMonoBehaviour<PlayerManager>.Instance.mainLight.i;
		}
		else
		{
			newAmbientLight = (Color)SingletonMonoBehaviour<PlayerManager>.Instance.m_defaultMainLight.color32();
			scene.GetMainLight().color = newAmbientLight;
			scene.GetMainLight().intensity = SingletonMonoBehaviour<PlayerManager>.Instance.m_defaultMainLight.i;
		}
		
		if (SingletonMonoBehaviour<PlayerManager>.Instance.stageLight.isValue)
		{
			newAmbientLight = (Color)SingletonMonoBehaviour<PlayerManager>.Instance.stageLight.color32();
			scene.GetStageLight().color = newAmbientLight;
			scene.GetStageLight().intensity = SingletonMonoBehaviour<PlayerManager>.Instance.stageLight.i;
		}
		else
		{
			newAmbientLight = (Color)SingletonMonoBehaviour<PlayerManager>.Instance.m_defaultStageLight.color32();
			scene.GetStageLight().color = newAmbientLight;
			scene.GetStageLight().intensity = SingletonMonoBehaviour<PlayerManager>.Instance.m_defaultStageLight.i;
		}
	}

	private void SetGoToButtonImage()
	{
		// Each button shows its ON sprite when its screen can be entered and its OFF sprite
		// otherwise.
		m_sprGoToButton[(int)eMypageMainMenuCd.Garden].spriteName		= PlayerManager.IsValidGardenMenuTransition()		? CONST_GOTOBTN_SPRITE_NAME_GARDEN_ON		: CONST_GOTOBTN_SPRITE_NAME_GARDEN_OFF;
		m_sprGoToButton[(int)eMypageMainMenuCd.Frontline].spriteName	= PlayerManager.IsValidFrontLineMenuTransition()	? CONST_GOTOBTN_SPRITE_NAME_FRONTLINE_ON	: CONST_GOTOBTN_SPRITE_NAME_FRONTLINE_OFF;
	}
}
