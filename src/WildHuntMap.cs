/*
 * Drives the wild hunt map menu. A network request fills the wanted, event and open-quest lists,
 * and DataUpdate, run from OnEnable, turns them into map labels, open-area markers, guild counts,
 * a swipeable carousel of event and wanted entries with a page-dot row, and UI effects. Map ids 1
 * to 6 are used throughout as slot id - 1 for per-area objects and effects. The area buttons
 * convert the matching quest into QuestListData and pass it to the prepare screen through the
 * scene manager. EffectStart creates the effects and EffectEnd destroys them, and OnDisable and
 * most button handlers call EffectEnd. A static clock adds the elapsed Update time to the server
 * time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ワイルドハント(証)
/// </summary>
public class WildHuntMap : OokamiBaseMenu
{
	#region Fields

	/// <summary>
	/// Caps the page dots: CreatePageView stops after index 19 and SetPageView clamps to it.
	/// </summary>
	private const int PAGEVIEW_MAX_COUNT	= 20;	// ページビュー最大数
	/// <summary>
	/// Horizontal spacing of the page dots: dot i sits at x = 28 * i, and the connecting lines sit
	/// halfway between, at 28 * (i - 1) + 14.
	/// </summary>
	private const int CELL_SPAN_BASE		= 28;	// ページビュー間隔
	/// <summary>
	/// Offset added after the page root is aligned to the left edge of the frame sprite.
	/// </summary>
	private const int MARGIN_BANNER_FRAME	= 23;	// フレーム余白

	/// <summary>
	/// Indexed by map id - 1; an arrow is shown for each map id listed by the event on the current
	/// page.
	/// </summary>
	[SerializeField] private List<GameObject>	m_arrowList	= new List<GameObject>();	// 矢印リスト
	private List<GameObject>	m_goPageList		= new List<GameObject>();	// ページビューリスト
	private List<GameObject>	m_goPageLineList	= new List<GameObject>();	// ページビューリスト

	[SerializeField] private UISprite	m_SpriteScreenLap;																	// 画面前後バナー
	[SerializeField] private GameObject ObjTop;
	[SerializeField] private GameObject ObjBottom;
	[SerializeField] private List<UpdateIconLabel>	m_lHuntMapLbl;													// ワイルドハントマップ下部ラベル
	[SerializeField] private List<UISprite>			m_EventNameBgList;												// ワイルドハントマップ名ラベル背景
	[SerializeField] private List<UILabel>			m_EventNameLabelList;											// ワイルドハントマップ名ラベル
	[SerializeField] private GameObject[]			m_objGuildMenberInfo;											// ギルド情報オブジェクト
	[SerializeField] private UILabel[]				m_lblGuildMengerInfo;											// ギルドメンバー情報表示ラベル
	[SerializeField] private GameObject[]			m_objHuntMapPosAppearEffect;									// ワイルドハントマップ狩場地点エフェクト座標オブジェクト
	[SerializeField] private GameObject[]			m_objHuntMapPos;												// ワイルドハントマップ狩場地点座標オブジェクト
	[SerializeField] private GameObject[]			m_objHuntMapObject;												// ワイルドハントマップ狩場地点オブジェクト
	[SerializeField] private ICenterItem			m_prefWanted;													// 賞金首プレファブ
	[SerializeField] private CenterRoot				m_centerRoot;													// 幅管理コンポーネント
	[SerializeField] private GameObject				m_objFixedObject;												// 固定オブジェクト
	[SerializeField] private GameObject				m_goPagePrefab;						// ページビュープレハブ
	[SerializeField] private GameObject				m_goPageRedPrefab;					// 赤ページビュープレハブ
	[SerializeField] private GameObject				m_goPageLinePrefab;					// 緑ページビュープレハブ
	[SerializeField] private GameObject				m_goPageSelected;					// 選択ページビュー
	[SerializeField] private GameObject				m_goPageRoot;						// ページビューの親
	[SerializeField] private UIWidget				m_goPageFrameSprite;				// 狩場マップフレーム画像
	/// <summary>
	/// Page count passed to CreatePageView; SetPageView wraps the selected index by this value.
	/// </summary>
	private int				m_defaultCnt;														// 賞金首の数

	private List<WantedListItem>			m_lWantedList;																// 賞金首リスト
	private List<HuntingQuestEventListItem>	m_lEventInfoList;															// イベント情報リスト
	/// <summary>
	/// Open quests; each entry's m_nMapId (1 to 6) selects the area slot for names, guild badges
	/// and effects.
	/// </summary>
	private List<HuntingQuestListItem>		m_lHuntingQuestList;														// 開放クエストリスト
	private string				m_strEventInfoUrl;																// イベント情報URL
	private string				m_strRankingUrl;																// ランキングURL
	private bool				m_isApiCall;																	// Apiコールされたらtrue
	private ResourceObj			m_resObj;																		// リソース情報
	private ResourceObj			m_resBgObj;																		// 背景リソース情報
	private List<QuestClassData> m_lQuestClassData = new List<QuestClassData>();								// XMLのクラスリスト
	private List<QuestListData> m_lQuestListData = new List<QuestListData>();									// XMLのデータリスト
	private bool				m_isRequestEnable = true;														// リクエスト可能か
	/// <summary>
	/// Wanted-appear effects, one slot per area (map id - 1), filled by HuntMapEffectStart.
	/// </summary>
	private BaseUIEffectController[]	m_Effect = new BaseUIEffectController[7];								// UIエフェクト
	private BaseUIEffectController[]	m_EffectCloud = new BaseUIEffectController[3];							// 雲UIエフェクト
	private BaseUIEffectController[]	m_EffectBrightMisticIsland = new BaseUIEffectController[1];				// 神秘の島輝きUIエフェクト
	/// <summary>
	/// Boost effects per area (map id - 1), created only for quests whose m_bFoodFlag is 1.
	/// </summary>
	private BaseUIEffectController[]	m_EffectBoost = new BaseUIEffectController[7];							// 狩りびより開催期間エフェクト
	private enum eLabel{    MISSION = 0,																		// ミッション
							WANTED_NUM,																			// 賞金首発生数
							REMAIN,																				// 残数
							REWARD,																				// 賞金
							REWARD_ITEM,																		// 賞金アイテム
							BAIT,																				// 特産物
							EVENT_INFO,																			// イベント情報
							TIME,																				// 表示時間
							NUM																					// 数
						} // end enum

	public enum eWantedImageType
	{
		LARGE,
		SMALL,
		LARGE_BG,
		SMALL_BG,
		EVENT,
		NUM
	}

	/// <summary>
	/// The values equal the server map ids, so (eHuntMapCd)(i + 1) maps array slot i to its area.
	/// </summary>
	private enum eHuntMapCd
	{
		FOREST = 1,
		GRASSLAND,
		WATER_SIDE,
		DESERT,
		ROCKY_AREA,
		MISTIC_ISLAND,
		NUM
	}

	/// <summary>
	/// Slot positions in m_EffectCloud; NUM sizes the loop in EffectEnd.
	/// </summary>
	private enum eEffectCloudIndex
	{
		CLOUD = 0,
		CLOUD_CENTER,
		CLOUD_NINJA,
		NUM
	}
	#endregion Fields
	
	//Unity Methods ---------------------------------------------------

	/// <summary>
	/// 起動
	/// </summary>
	void Awake()
	{
		// Registers this screen and the quest prepare screen, which the area buttons move to, in
		// the preload list.
		SetScreenNo(SceneManager.eScreenState.QuestWildHuntMapMenu);

		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.QuestPrepareMenu);
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		SceneManager.Instance.GetDispArea(m_PrefabAnchor);

		// 画面前後バナー非表示
		m_SpriteScreenLap.enabled = false;

		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();

		// Clears the ranking star display on the header boost ribbon, both at start and on each
		// enable.
		HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
		if (header != null) header.GetItemBoostRibbon.RanstarDisplayClear();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		CheckSelfDelete();

		// Counts the seconds since the last CountDeltaTimeReset; Unity calls Update only while the
		// component is enabled, so time spent disabled is not counted.
		s_CountDeltaTime += Time.deltaTime;
	}

	/// <summary>
	/// 有効
	/// </summary>
	void OnEnable()
	{
		base.OnEnable();

		// アスペクト比取得
		float height = Configuration.DisplayToGame(Screen.height);
		// The layout scales with one hundredth of the game height; for a height of 1136 the factor
		// is 11.36, which puts the top block at y 312.4, the bottom block at -418.048 and the page
		// root at -95.424.
		float aspect = height/100f;

		ObjTop.transform.SetPosY(aspect * 27.5f);
		ObjBottom.transform.SetPosY(-(aspect * 36.8f));
		m_goPageRoot.transform.SetPosY(aspect * -8.4f);

		// The map is rebuilt on every enable, so it always reflects the lists stored by
		// OnCallbackApiActivity, which must already be set because DataUpdate dereferences them.
		if(SingletonMonoBehaviour<UpdateIconLabelManager>.isInstance) { SingletonMonoBehaviour<UpdateIconLabelManager>.Instance.Reset(true); }

		// データを更新
		DataUpdate();

		HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
		if (header != null) header.GetItemBoostRibbon.RanstarDisplayClear();
	}

	/// <summary>
	/// 無効
	/// </summary>
	void OnDisable()
	{
		// Mirrors OnEnable: the label manager is reset with false, then resources and all tracked
		// effects are released.
		if(SingletonMonoBehaviour<UpdateIconLabelManager>.isInstance) { SingletonMonoBehaviour<UpdateIconLabelManager>.Instance.Reset(false); }
		// リソース削除
		ResourceRelease();

		EffectEnd();
	}

	// Instance Methods ---------------------------------------------------
	// シーン遷移のアニメーションが終わった後に呼ばれるメソッド
	protected override void	CompleteScreenOutHandler( OnComplete _callback ) {
		base.CompleteScreenOutHandler(_callback);
	}

	/// <summary>シーン遷移</summary>
	public override void ScreenIn(OnComplete _callback)
	{
		CompleteScreenInHandler(_callback);
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public void OnClickReturn()
	{
		// 戻るSE再生
		OokamiSoundManager.PlaySeCancel();

		ScreenTransitions(SceneManager.eScreenState.MyPageMenu);
	}

	/// <summary>
	/// イベント情報
	/// </summary>
	public void OnClickEventInfo()
	{
		// 決定音
		OokamiSoundManager.PlaySeOk();

		EffectEnd();

		// Nothing opens when the server sent no URL; the sound and the effect teardown still
		// happen.
		if(m_strEventInfoUrl != null && m_strEventInfoUrl != string.Empty) {
			ApplicationLayerManager.Open(ApplicationLayerManager.CreateApplicationLayerObject(m_strEventInfoUrl, m_ScreenNo));
		}
	}

	/// <summary>
	/// ランキング
	/// </summary>
	public void OnClickRanking()
	{
		// 決定音
		OokamiSoundManager.PlaySeOk();

		EffectEnd();

		if(m_strRankingUrl != null && m_strRankingUrl != string.Empty) {
			ApplicationLayerManager.Open(ApplicationLayerManager.CreateApplicationLayerObject(m_strRankingUrl, m_ScreenNo));
		}
	}

	/// <summary>
	/// アイテム一覧
	/// </summary>
	public void OnClickBaitList()
	{
		// 決定音
		OokamiSoundManager.PlaySeOk();

		EffectEnd();

		ScreenTransitions(SceneManager.eScreenState.OtherItemMenu);
	}

	#region エリア選択

	/// <summary>
	/// 岩壁エリアへボタン
	/// </summary>
	public void OnClickGoToRockyArea()
	{
		// 決定音
		OokamiSoundManager.PlaySeOk();

		// Scans for the first quest whose map id is 5 and hands its converted QuestListData to the
		// prepare screen under the key QuestData; if none matches, only the sound plays. The other
		// area buttons repeat this with their own map id.
		for(int i=0; i<m_lQuestListData.Count; i++) {

			if(m_lHuntingQuestList[i] != null && m_lHuntingQuestList[i].m_nMapId == 5) {	// 5:岩壁

				EffectEnd();

				// クエスト情報セット
				SceneManager.Instance.SetTransferData("QuestData", m_lQuestListData[i]);
				// 遷移
				ScreenTransitions(SceneManager.eScreenState.QuestPrepareMenu);
				break;
			}
		}
	}

	/// <summary>
	/// 森エリアへボタン
	/// </summary>
	public void OnClickGoToForest()
	{
		// 決定音
		OokamiSoundManager.PlaySeOk();

		for(int i=0; i<m_lQuestListData.Count; i++) {

			if(m_lHuntingQuestList[i] != null && m_lHuntingQuestList[i].m_nMapId == 1) {	// 1:森
				EffectEnd();

				// クエスト情報セット
				SceneManager.Instance.SetTransferData("QuestData", m_lQuestListData[i]);
				// 遷移
				ScreenTransitions(SceneManager.eScreenState.QuestPrepareMenu);
				break;
			}
		}
	}

	/// <summary>
	/// 草原エリアへボタン
	/// </summary>
	public void OnClickGoToGrassland()
	{
		// 決定音
		OokamiSoundManager.PlaySeOk();

		for(int i=0; i<m_lQuestListData.Count; i++) {

			if(m_lHuntingQuestList[i] != null && m_lHuntingQuestList[i].m_nMapId == 2) {// 2:草原
				EffectEnd();

				// クエスト情報セット
				SceneManager.Instance.SetTransferData("QuestData", m_lQuestListData[i]);
				// 遷移
				ScreenTransitions(SceneManager.eScreenState.QuestPrepareMenu);
				break;
			}
		}
	}

	/// <summary>
	/// 河辺エリアへボタン
	/// </summary>
	public void OnClickGoToWaterside()
	{
		// 決定音
		OokamiSoundManager.PlaySeOk();

		for(int i=0; i<m_lQuestListData.Count; i++) {

			if(m_lHuntingQuestList[i] != null && m_lHuntingQuestList[i].m_nMapId == 3) {	// 3:河辺
				EffectEnd();

				// クエスト情報セット
				SceneManager.Instance.SetTransferData("QuestData", m_lQuestListData[i]);
				// 遷移
				ScreenTransitions(SceneManager.eScreenState.QuestPrepareMenu);
				break;
			}
		}
	}

	/// <summary>
	/// 砂漠エリアへボタン
	/// </summary>
	public void OnClickGoToDesert()
	{
		// 決定音
		OokamiSoundManager.PlaySeOk();

		for(int i=0; i<m_lQuestListData.Count; i++) {

			if(m_lHuntingQuestList[i] != null && m_lHuntingQuestList[i].m_nMapId == 4) {	// 4:砂漠
				EffectEnd();

				// クエスト情報セット
				SceneManager.Instance.SetTransferData("QuestData", m_lQuestListData[i]);
				// 遷移
				ScreenTransitions(SceneManager.eScreenState.QuestPrepareMenu);
				break;
			}
		}
	}

	/// <summary>
	/// 神秘の島エリアへボタン
	/// </summary>
	public void OnClickGoToMisticIsland()
	{
		// 決定音
		OokamiSoundManager.PlaySeOk();

		for (int i = 0; i < m_lQuestListData.Count; i++) {

			if (m_lHuntingQuestList[i] != null && m_lHuntingQuestList[i].m_nMapId == 6) {	// 6:神秘の島
					EffectEnd();

				// クエスト情報セット
				SceneManager.Instance.SetTransferData("QuestData", m_lQuestListData[i]);
				// 遷移
				ScreenTransitions(SceneManager.eScreenState.QuestPrepareMenu);
				break;
			}
		}
	}

	#endregion 

	#region 通信

	#region 前処理
	/// <summary>
	/// 前処理
	/// </summary>
	protected override void PreActions()
	{
		// Only starts the request; completion reaches the caller through m_PreActionCallback in
		// the API callback.
		OnApiWildHuntMapMenu();
	}

	/// <summary>
	/// ワイルドハントマップ統括メニュー情報取得API
	/// </summary>
	private void OnApiWildHuntMapMenu()
	{
		NetworkAPI_WildHuntMapMenu api = new NetworkAPI_WildHuntMapMenu();
		api.Run(OnCallbackApiActivity);
	}

	/// <summary>
	/// クエスト情報取得API用コールバック
	/// </summary>
	/// <param name="api">API情報</param>
	private void OnCallbackApiActivity(NetworkAPI_Base api)
	{
		// On error the stored lists keep their previous values and the caller receives false.
		if (api.IsError()) {
			// エラー
			if(m_PreActionCallback != null) {
				m_PreActionCallback( false );
			}
			return;
		}
		NetworkAPI_WildHuntMapMenu req = api as NetworkAPI_WildHuntMapMenu;
		m_lWantedList		= req.GetWildHuntMapWantedData();		// 賞金首情報取得
		m_lEventInfoList	= req.GetWildHuntMapEventListData();	// イベント情報取得
		m_lHuntingQuestList	= req.GetWildHuntMapQuestData();		// 開放クエスト情報取得
		m_strEventInfoUrl	= req.GetWildHuntEventUrl();			// イベント情報URL取得
		m_strRankingUrl		= req.GetWildHuntRankingUrl();			// ランキングURL取得

		// Restarts the elapsed counter so that GetRealTime measures from this response.
		CountDeltaTimeReset();

		if(m_PreActionCallback != null) {
			m_PreActionCallback( true );
		}

		m_isApiCall = true;
	}
	#endregion

	#endregion 通信

	#region データセット

	/// <summary>
	/// データ更新
	/// </summary>
	private void DataUpdate()
	{
		EffectEnd();

		// Ending the effects first means repeated enables replace the effects instead of stacking
		// duplicates.
		EffectStart();

		// m_lHuntingQuestListとqm_lQuestListのインデックスが一致していないため、このようなコードになっている⇩
		// クエストデータ生成・マップ情報ままセット
		m_lQuestListData.Clear();
		// Null quests are skipped, so m_lQuestListData holds only the converted non-null entries.
		for(int i=0; i<m_lHuntingQuestList.Count; i++) {
			if(m_lHuntingQuestList[i] == null) continue;

			// クエストのリストを作る
			m_lQuestListData.Add(ConversionQuestData(m_lHuntingQuestList[i]));
		}

		// マップを引いて今開いているワイルドハントのマップを決定
		for(int i=0; i<m_lHuntingQuestList.Count; i++) {
			ArrayList	labelList	= new ArrayList();
			// Label slot i follows list order, not map id; an id outside 1 to 6 gets only the AP
			// line.
			switch(m_lHuntingQuestList[i].m_nMapId) {
			case 1:		// 1:森
				labelList.Add(TextGetter.Get("Quest_WildHunt_Forest"));
				break;
			case 2:		// 2:草原
				labelList.Add(TextGetter.Get("Quest_WildHunt_Grassland"));
				break;
			case 3:		// 3:河辺
				labelList.Add(TextGetter.Get("Quest_WildHunt_Waterside"));
				break;
			case 4:		// 4:砂漠
				labelList.Add(TextGetter.Get("Quest_WildHunt_Desert"));
				break;
			case 5:		// 5:岩壁
				labelList.Add(TextGetter.Get("Quest_WildHunt_RockyArea"));
				break;
			case 6:		// 6:神秘の島
					labelList.Add(TextGetter.Get("Quest_WildHunt_MisticIsland"));
				break;
			}
			// The second line is the AP caption followed by the quest's m_nQuestUseAct text.
			labelList.Add(TextGetter.Get("Quest_WildHunt_Ap") + m_lHuntingQuestList[i].m_nQuestUseAct);
			m_lHuntMapLbl[i].SetText(labelList);
		}

		// イベント名を決める
		for (int i = 0; i < m_lHuntingQuestList.Count; i++) {
			// Name slots are indexed by map id - 1, so map id 3 uses slot 2; ids beyond either
			// list's size are skipped.
			int index = m_lHuntingQuestList[i].m_nMapId - 1;
			if( (m_EventNameBgList.Count > index)
			 && (m_EventNameLabelList.Count > index) ) {

				// An empty name hides only the background; the label text stays as it was.
				if(string.IsNullOrEmpty(m_lHuntingQuestList[i].m_EventName)) {
					m_EventNameBgList[index].gameObject.SetActive(false);
				}else {
					m_EventNameBgList[index].gameObject.SetActive(true);
					m_EventNameLabelList[index].text = m_lHuntingQuestList[i].m_EventName;
				}
			}
		}

		// 開いているワイルドハントのマップを表示
		for(int i=0; i < m_objHuntMapObject.Length; i++) {
			// Area object i is shown when any quest has map id i + 1.
			if(IsActiveHuntingQuest((eHuntMapCd)(i+1))) {
				m_objHuntMapObject[i].SetActive(true);
			}
			else {
				m_objHuntMapObject[i].SetActive(false);
			}
		}

		// ギルド情報セット
		SetGuildMenberInfo();

		// 賞金首を動的生成
		List<ICenterItem.stCenterItem> lCenterItem = new List<ICenterItem.stCenterItem>();
		// Total carousel entries, with events first and wanted items after; the fixed object is
		// shown only when there are two or more.
		int WantedLength = m_lWantedList.Count + m_lEventInfoList.Count;
		// 固定オブジェクト切り替え
		SetFixedObject(WantedLength > 1);
		// With neither events nor wanted items, the carousel still gets one placeholder whose tags
		// are null.
		if(WantedLength <= 0) {
			Hashtable tags = new Hashtable();
			tags["WantedListItem"]	= null;
			tags["WantedList"]	= null;	// どうやら渡さないと取れないっぽい
			lCenterItem.Add(new ICenterItem.stCenterItem(m_prefWanted, tags, lCenterItem.Count));
		} else {
			for(int i = 0; i < m_lEventInfoList.Count; i++) {
				Hashtable tags = new Hashtable();
				tags["m_lEventInfoListItem"]	= m_lEventInfoList[i];
				tags["m_lEventInfoList"]	= m_lEventInfoList;	// どうやら渡さないと取れないっぽい
				lCenterItem.Add(new ICenterItem.stCenterItem(m_prefWanted, tags, i));
			}
			// After the event entries, an empty wanted list adds one null-tag placeholder, so 2
			// events and no wanted items give 3 entries.
			if(m_lWantedList.Count <= 0) {
				Hashtable tags = new Hashtable();
				tags["WantedListItem"]	= null;
				tags["WantedList"]	= null;	// どうやら渡さないと取れないっぽい
				lCenterItem.Add(new ICenterItem.stCenterItem(m_prefWanted, tags, lCenterItem.Count));
			} else {
				for(int i = 0; i < m_lWantedList.Count; i++) {
					Hashtable tags = new Hashtable();
					tags["WantedListItem"]	= m_lWantedList[i];
					tags["WantedList"]	= m_lWantedList;	// どうやら渡さないと取れないっぽい
					lCenterItem.Add(new ICenterItem.stCenterItem(m_prefWanted, tags, i + (m_lEventInfoList.Count - 1)));
				}
			}
		}

		// The carousel is cleared before Init, so each rebuild replaces the old entries.
		m_centerRoot.RemoveAll();
		m_centerRoot.Init(lCenterItem, true, false);
		m_centerRoot.callback = WantedChangeCallback;
		m_centerRoot.callbackSetPageView = WantedChangeSetPageView;		// コールバックにセットしても一枚の時はここにこない

		// No entries: CreatePageView(0) builds no dots and the page row is hidden.
		if(WantedLength <= 0) {
			CreatePageView(0);
			m_goPageRoot.gameObject.SetActive(false);
		}
		else {
			m_goPageRoot.gameObject.SetActive(true);
			// The placeholder counts as a page, so with no wanted items the dot count is one more
			// than the entry total; for example, 2 events give 3 dots, and the first 2 are red.
			if(m_lWantedList.Count <= 0) {
				CreatePageView(WantedLength + 1);
			}
			else {
				CreatePageView(WantedLength);
			}
			SetPageView(0);
		}
	}

	/// <summary>
	/// 賞金首の変更通知
	/// </summary>
	/// <param name="idx"></param>
	private void WantedChangeCallback(int idx)
	{
		// m_isInitFinish keeps the swipe sound silent while the carousel sets its initial page.
		if(m_centerRoot.m_isInitFinish) {
			OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
		}
	}

	/// <summary>
	/// 賞金首の変更通知
	/// </summary>
	/// <param name="idx"></param>
	private void WantedChangeSetPageView(int idx)
	{
		SetPageView(idx);

		// Page idx maps to wanted item idx - event count; with 2 events, page 3 shows wanted item
		// 1 and restarts the appear effects at its maps, while event pages only clear them.
		if(m_lWantedList.Count > 0) {
			HuntMapEffectEnd();
			if(m_lWantedList.Count > idx - m_lEventInfoList.Count && m_lEventInfoList.Count <= idx) {
				HuntMapEffectStart(m_lWantedList[idx - m_lEventInfoList.Count].m_aAppearMapIds);
			}
		}

		// Arrows are reset on every page change and shown only for event pages, at slot map id -
		// 1.
		for(int i=0; i<m_arrowList.Count; i++) {
			m_arrowList[i].SetActive(false);
		}

		if(m_lEventInfoList.Count > 0 && m_lEventInfoList.Count > idx) {
			for(int i=0; i<m_lEventInfoList[idx].m_mapIdList.Count; i++) {
				m_arrowList[m_lEventInfoList[idx].m_mapIdList[i] - 1].SetActive(true);
			}
		}
	}

	/// <summary>
	/// 賞金首進むボタン
	/// </summary>
	public void OnClickNext()
	{
		m_centerRoot.Next();
	}

	/// <summary>
	/// 賞金首戻るボタン
	/// </summary>
	public void OnClickBack()
	{
		m_centerRoot.Back();
	}

	/// <summary>
	/// クエストデータ変換
	/// </summary>
	/// <param name="QuestItem"></param>
	/// <returns></returns>
	private QuestListData ConversionQuestData(HuntingQuestListItem QuestItem)
	{
		// Builds dictionaries in the key layout that the QuestClassData constructor reads: one
		// class with all star and new flags at zero and a one-element quest_list. It then returns
		// that single parsed quest.
		Dictionary<string, object>		QuestClassData	= new Dictionary<string, object>();		// クエストクラスデータ
		Dictionary<string, object>		QuestListData	= new Dictionary<string, object>();		// クエスト一覧データ

		// クエストクラスデータ
		QuestClassData.Add("mst_quest_class_id",								QuestItem.m_nQuestClassId);		// クエストクラスID
		QuestClassData.Add("quest_class_new_flag",			0);												// クエストクラス新着フラグ
		QuestClassData.Add("star_clear_flag1",				0);												// スターミッション達成フラグ1
		QuestClassData.Add("star_clear_flag2",				0);												// スターミッション達成フラグ2
		QuestClassData.Add("star_clear_flag3",				0);												// スターミッション達成フラグ3
		QuestClassData.Add("star_comp_flag",				0);												// スターミッション完了フラグ
		QuestClassData.Add("star_comp_present_cd",			0);												// スターミッション完了報酬種別
		QuestClassData.Add("star_comp_present_id",			0);												// スターミッション完了報酬種別ID
		QuestClassData.Add("star_comp_present_count",		0);												// スターミッション完了報酬個数

		// クエスト一覧データ
		QuestListData.Add("mst_quest_id",									QuestItem.m_nQuestId);			// クエストID
		QuestListData.Add("quest_clear_flag",				0);												// クエストクリアフラグ
		QuestListData.Add("quest_new_flag",					0);												// クエスト新着フラグ
		QuestListData.Add("quest_max_score",				0);												// クエストのMAXスコア
		// int.Parse throws if the text extracted from m_nQuestUseAct is not an integer.
		QuestListData.Add("quest_use_act",					int.Parse(Util.GetRegexText(QuestItem.m_nQuestUseAct))); // クエスト消費気力

		// クエスト一覧
		List<object>		QuestList			= new List<object>();		// クエスト一覧
		QuestList.Add (QuestListData);

		QuestClassData.Add("quest_list",					QuestList);

		QuestClassData		QuestData			= new QuestClassData(	
			QuestClassData
		);

		return QuestData.QuestListData[0];
	}

	/// <summary>
	/// リソース解放
	/// </summary>
	private void ResourceRelease()
	{
		// Each reference is set to null after release, so a second call does nothing.
		if(m_resObj != null) {
			m_resObj.Release();
			m_resObj = null;
		}

		if(m_resBgObj != null) {
			m_resBgObj.Release();
			m_resBgObj = null;
		}
	}

	/// <summary>
	/// ギルド情報セット
	/// </summary>
	private void SetGuildMenberInfo()
	{
		// Map id n writes slot n - 1. The badge shows only when m_ReceiveCount is above zero, but
		// the label text is set either way, and other ids are ignored.
		for (int i = 0; i < m_lHuntingQuestList.Count; i++) {
			switch (m_lHuntingQuestList [i].m_nMapId) {
			case 1: // 1:森
				m_objGuildMenberInfo [0].SetActive (m_lHuntingQuestList [i].m_ReceiveCount > 0);
				m_lblGuildMengerInfo [0].text = m_lHuntingQuestList [i].m_ReceiveCount.ToString () + TextGetter.Get ("Quest_WildHunt_GuildMenberInfo");
				break;
			case 2: // 2:草原
				m_objGuildMenberInfo [1].SetActive (m_lHuntingQuestList [i].m_ReceiveCount > 0);
				m_lblGuildMengerInfo [1].text = m_lHuntingQuestList [i].m_ReceiveCount.ToString () + TextGetter.Get ("Quest_WildHunt_GuildMenberInfo");
				break;
			case 3: // 3:河辺
				m_objGuildMenberInfo [2].SetActive (m_lHuntingQuestList [i].m_ReceiveCount > 0);
				m_lblGuildMengerInfo [2].text = m_lHuntingQuestList [i].m_ReceiveCount.ToString () + TextGetter.Get ("Quest_WildHunt_GuildMenberInfo");
				break;
			case 4: // 4:砂漠
				m_objGuildMenberInfo [3].SetActive (m_lHuntingQuestList [i].m_ReceiveCount > 0);
				m_lblGuildMengerInfo [3].text = m_lHuntingQuestList [i].m_ReceiveCount.ToString () + TextGetter.Get ("Quest_WildHunt_GuildMenberInfo");
				break;
			case 5: // 5:岩壁
				m_objGuildMenberInfo [4].SetActive (m_lHuntingQuestList [i].m_ReceiveCount > 0);
				m_lblGuildMengerInfo [4].text = m_lHuntingQuestList [i].m_ReceiveCount.ToString () + TextGetter.Get ("Quest_WildHunt_GuildMenberInfo");
				break;
			case 6: // 6:神秘の島
					m_objGuildMenberInfo [5].SetActive (m_lHuntingQuestList [i].m_ReceiveCount > 0);
					m_lblGuildMengerInfo [5].text = m_lHuntingQuestList [i].m_ReceiveCount.ToString () + TextGetter.Get ("Quest_WildHunt_GuildMenberInfo");
					break;
			}
		}
	}

	/// <summary>
	/// UIエフェクト
	/// </summary>
	public void EffectStart()
	{
		int		index = 0;

		//矢印オブジェクト非表示
		for(int i=0; i<m_arrowList.Count; i++) {
			m_arrowList[i].SetActive(false);
		}

		// 賞金首リストがあれば賞金首の出現座標にエフェクト生成
		if( (m_lWantedList.Count > 0)
		 && (m_lEventInfoList.Count == 0) ) {
			HuntMapEffectStart(m_lWantedList[0].m_aAppearMapIds);
		}
		// イベント情報リストがあればイベント情報の出現座標にエフェクト生成
		else if(m_lEventInfoList.Count > 0) {
			HuntMapEffectEnd();

			for(int i=0; i<m_lEventInfoList[0].m_mapIdList.Count; i++) {
				m_arrowList[m_lEventInfoList[0].m_mapIdList[i] - 1].SetActive(true);
			}
		}
		else {
			HuntMapEffectEnd();
		}

		// 狩りびより開催エフェクト
		index = 0;
		// A boost effect is created for each quest with m_bFoodFlag 1, anchored at that area's map
		// position object in slot map id - 1.
		for(int i=0; i<m_lHuntingQuestList.Count; i++) {
			if(m_lHuntingQuestList[i] != null && m_lHuntingQuestList[i].m_bFoodFlag == 1) {
				switch(m_lHuntingQuestList[i].m_nMapId) {
				case 1:		// 1:森
					index = 0;
					m_EffectBoost[index] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_objHuntMapPos[index], EffectManager.e2DEffectCode.WildhuntEmissionWoods, new Vector3(0f, 0f), null, true);
					break;
				case 2:		// 2:草原
					index = 1;
					m_EffectBoost[index] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_objHuntMapPos[index], EffectManager.e2DEffectCode.WildhuntEmissionGrassland, new Vector3(0f, 0f), null, true);
					break;
				case 3:		// 3:河辺
					index = 2;
					m_EffectBoost[index] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_objHuntMapPos[index], EffectManager.e2DEffectCode.WildhuntEmissionWaterside, new Vector3(0f, 0f), null, true);
					break;
				case 4:		// 4:砂漠
					index = 3;
					m_EffectBoost[index] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_objHuntMapPos[index], EffectManager.e2DEffectCode.WildhuntEmissionDesert, new Vector3(0f, 0f), null, true);
					break;
				case 5:		// 5:岩壁
					index = 4;
					m_EffectBoost[index] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_objHuntMapPos[index], EffectManager.e2DEffectCode.WildhuntEmissionRockyarea, new Vector3(0f, 0f), null, true);
					break;
				case 6:		// 6:神秘の島
					index = 5;
					m_EffectBoost[index] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_objHuntMapPos[index], EffectManager.e2DEffectCode.WildhuntEmissionMisticIsland, new Vector3(0f, 0f), null, true);
					break;
				}
			}
		}

		// 雲
		m_EffectCloud[(int)eEffectCloudIndex.CLOUD] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(this.gameObject, EffectManager.e2DEffectCode.WildhuntCloud, new Vector3(), null, true);
		// 神秘の島が開催されていない
		if (!IsActiveHuntingQuest(eHuntMapCd.MISTIC_ISLAND)) {
			// Exactly one of the center cloud or the mystic island glow is created, depending on
			// whether map id 6 is open.
			m_EffectCloud[(int)eEffectCloudIndex.CLOUD_CENTER] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(this.gameObject, EffectManager.e2DEffectCode.WildhuntCloudCenter, new Vector3(), null, true);
		}
		else {
			// 神秘の島
			m_EffectBrightMisticIsland[0] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_objHuntMapPos[5],EffectManager.e2DEffectCode.BrightMisticIsland, new Vector3(), null, true);
		}
		// 忍者
		m_EffectCloud[(int)eEffectCloudIndex.CLOUD_NINJA] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(this.gameObject, EffectManager.e2DEffectCode.WildhuntCloudNinja, new Vector3(), null, true);
	}

	/// <summary>
	/// UIエフェクト削除（10/14新規）
	/// 画面を破棄するときに呼び出す
	/// ここの呼び出しにHuntMapEffectEndが無いのは上記の
	/// エフェクトが増えたから一箇所でしかエフェクトを破棄しない意図
	/// </summary>
	private void EffectEnd()
	{
		//生成した全エフェクトを削除
		for(int i=0; i < 7; ++i) {
			// All 7 slots of m_Effect and m_EffectBoost and all 3 cloud slots pass through
			// EffectDestroy; the array entries are left as they are, and EffectStart overwrites
			// the slots it uses.
			EffectDestroy(m_Effect[i]);
		}

		// 雲
		for (int i = 0; i < (int)eEffectCloudIndex.NUM; i++) {
			EffectDestroy(m_EffectCloud[i]);
		}

		// 狩りびより開催期間
		for (int i = 0; i < 7; i++) {
			EffectDestroy(m_EffectBoost[i]);
		}

		//神秘の島の輝きのみ専用処理が必要
		EffectDestroy(m_EffectBrightMisticIsland[0]);
	}

	/// <summary>
	/// フィールド場所出現UIエフェクト生成
	/// </summary>
	/// <param name="hunt_map_cds"></param>
	private void HuntMapEffectStart(string[] hunt_map_cds)
	{
		int		index = 0;

		// A null id list starts nothing. Each entry is parsed as a map id: "4" uses slot 3, with
		// the local position of m_objHuntMapPosAppearEffect[3] as the offset.
		if(hunt_map_cds == null) return;

		// フィールド場所出現UIエフェクト生成
		for(int i=0; i<hunt_map_cds.Length; i++) {
			index = int.Parse(hunt_map_cds[i]) - 1;

			Vector3	vOffset = m_objHuntMapPosAppearEffect[index].transform.localPosition;
			m_Effect[index] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(this.gameObject, EffectManager.e2DEffectCode.WantedAppear, vOffset, null, true);
		}
	}

	/// <summary>
	/// フィールド場所出現UIエフェクト削除
	/// </summary>
	private void HuntMapEffectEnd()
	{
		for(int i=0; i<m_Effect.Length; i++) {
			if(m_Effect[i] != null) {
				// Unlike EffectDestroy, this asks the controller to end itself and clears the
				// slot.
				m_Effect[i].EffectEnd();
				m_Effect[i] = null;
			}
		}
	}

	/// <summary>
	/// エフェクト削除
	/// </summary>
	/// <param name="controller"></param>
	private void EffectDestroy(BaseUIEffectController controller)
	{
		//生成したエフェクトを削除
		if (controller != null)
		{
			// The object is deactivated before Destroy, which Unity defers to the end of the
			// frame, so the effect disappears at once.
			controller.gameObject.SetActive(false);
			Destroy(controller.gameObject);
		}
	}

	/// <summary>
	/// クエストのマップが開催中か判別
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	private bool IsActiveHuntingQuest(eHuntMapCd item)
	{
		// Linear search that returns true if any quest in the list has the given map id.
		for (int i = 0; i < m_lHuntingQuestList.Count; i++) {
			if (m_lHuntingQuestList [i].m_nMapId == (int)item) {
				return true;
			}
		}

		return false;
	}
	#endregion

	private void CreatePageView(int length)
	{
		// Stored before the cap is applied, so with 25 entries m_defaultCnt is 25 while only 20
		// dots exist.
		m_defaultCnt = length;
		RemovePageView();

		for(int i = 0; i < length; ++i){
			if(i > PAGEVIEW_MAX_COUNT - 1){ break; }
			if(i != 0) {
				var pageLine = Instantiate(m_goPageLinePrefab) as GameObject;
				m_goPageLineList.Add(pageLine);
				pageLine.transform.AttachParent(m_goPageRoot.transform);
				pageLine.transform.SetPosX(CELL_SPAN_BASE * (i - 1) + 14);
				pageLine.SetActive(true);
			}
			var page = Instantiate(m_goPagePrefab) as GameObject;
			m_goPageLineList.Add(page);
			page.transform.AttachParent(m_goPageRoot.transform);
			page.transform.SetPosX(CELL_SPAN_BASE * i);
			page.SetActive(true);

			//ページビューを赤くする処理.
			if (i < m_lEventInfoList.Count) {
				GameObject pageRed = Instantiate (m_goPageRedPrefab) as GameObject;
				m_goPageLineList.Add (pageRed);
				pageRed.transform.AttachParent (m_goPageRoot.transform);
				pageRed.transform.SetPosX (CELL_SPAN_BASE * i);
				pageRed.SetActive (true);
			}
		}
		// Aligns dot 0 with the frame's left edge plus the margin; a frame at x 0 with width 400
		// puts the root at -177.
		m_goPageRoot.transform.SetPosX(
			m_goPageFrameSprite.transform.GetPosX() - m_goPageFrameSprite.width / 2 + MARGIN_BANNER_FRAME);
	}

	private void SetPageView(int index)
	{
		// Indexes past the cap share the last dot; with m_defaultCnt 5, index 7 gives pos 2 and x
		// 56.
		if(index > PAGEVIEW_MAX_COUNT - 1) {
			index = PAGEVIEW_MAX_COUNT - 1;
		}
		int pos = (index > 0) ? index % m_defaultCnt : 0;

		m_goPageSelected.transform.SetPosX(CELL_SPAN_BASE * pos);
		m_goPageSelected.SetActive(true);
	}

	private void RemovePageView()
	{
		// Destroys every dot, line and red overlay that CreatePageView created, then empties both
		// lists.
		foreach(var item in m_goPageList) {
			Destroy(item);
		}
		foreach(var item in m_goPageLineList) {
			Destroy(item);
		}
		m_goPageList.Clear();
		m_goPageLineList.Clear();
	}

	private void SetFixedObject(bool bSwitch)
	{
		m_objFixedObject.gameObject.SetActive(bSwitch);
	}

	// リアルタイムクロック !!!!!!!!!!!!
	static float s_CountDeltaTime = 0;
	/// <summary>
	/// Static, so every instance of this screen shares one clock.
	/// </summary>
	public static void CountDeltaTimeReset()
	{
		s_CountDeltaTime = 0;
	}
	public static DateTime GetRealTime()
	{
		// Server time plus the seconds counted since the last reset; with 90.5 seconds counted,
		// the result is the server time plus 1 minute 30.5 seconds.
		DateTime time = NetworkAPI.GetServerTime();		// サーバーから送られてきた時間
		DateTime rTime = time.AddSeconds(s_CountDeltaTime);
		
		return rTime;
	}
}
