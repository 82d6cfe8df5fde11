/*
 * Shows the quests of one area as a scrolling list, with an optional event description, a
 * countdown to the event's end, a downloaded banner and a tutorial overlay. Prepare and PreActions
 * put the area and event flag into scene transfer data. OnEnable reads them back, sorts the quests
 * and rebuilds the list only when the area id changes, and Update keeps refreshing the countdown.
 * Tapping a row opens quest preparation, and a long tap fetches rankings. GoToQuestProc starts the
 * first quest directly for the tutorial and is guarded against double starts until the request
 * fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class QuestListMenu :OokamiBaseMenu {
	/// <summary>
	/// Pixel gap kept around the banner: it offsets the banner's Y position and is added, with the
	/// texture height, to the last list item's panel height.
	/// </summary>
	private const int BANNER_MARGIN_HEIGHT = 35;

	/*
	 * private
	 */

	[SerializeField]
	private GameObject m_prefabAriaListItem;

	// TOPのレイアウト
	[SerializeField]
	private GameObject m_topLatout;

	// 上下のスクロールバー
	[SerializeField]
	private UIScrollBar m_uiScrollBar;

	/// <summary>
	/// Set in OnEnable from the "Area" transfer data; CalcTime, SetScrollViewSize, list building
	/// and banner clicks all dereference it.
	/// </summary>
	private QuestAreaData m_area;
	/// <summary>
	/// Sorted in OnEnable by descending quest_sort_no; GoToQuestProc always uses element 0.
	/// </summary>
	private List<QuestClassData> m_questList;

	//タスク二重押し対策
	private QuestListData m_tmpData = null;

	[SerializeField] private GameObject m_bookBg;
	/// <summary>
	/// 1 marks an event area: it moves the scroll bar, flips the backgrounds, adds the description
	/// row and changes the slide direction; it is also handed back under "IsEvent" when leaving.
	/// </summary>
	private int m_isEvent = 0;
	/// <summary>
	/// Starts at -1, so the first OnEnable always runs Init; later enables rebuild the list only if
	/// the area id differs.
	/// </summary>
	private int m_areaId = -1;

	[SerializeField] private BaseListItemContainer m_descPrefab;
	[SerializeField] private GameObject m_descGrounp;
	[SerializeField] private UILabel m_eventDesc;
	[SerializeField] private UILabel m_eventLimit;
	[SerializeField] private GameObject m_Tutorial;
	[SerializeField] private GameObject[] m_TutorialObject;
	[SerializeField] private GameObject[] m_TutorialTarget;
	[SerializeField] private UILabel[] m_TutorialMessage;
	[SerializeField] private UITexture m_texBanner;
	[SerializeField] private GameObject m_centerLayout;

	/// <summary>
	/// Values index the parallel m_TutorialObject, m_TutorialTarget and m_TutorialMessage arrays;
	/// QuestListTutorialEnd is past the two steps, so loading it hides every step.
	/// </summary>
	public enum eTutorialIndex
	{
		QuestListTutorial01 = 0,
		QuestListTutorial02,
		QuestListTutorialEnd
	}

	public int m_TutorialIndex = 0;
	public bool m_IsTutorialWait = false;
	/// <summary>
	/// Set by GoToQuestProc and cleared only in OnErrorConnect; on success the screen transitions
	/// away instead.
	/// </summary>
	private bool m_singleTask = false;	//二重起動対策


	/*
	 * public static function
	 */
	public static void Prepare(bool isDirect, int areaId) {
		// "Area" is written only when the user data knows this area id; otherwise OnEnable reads
		// whatever that key already holds.
		SceneManager.Instance.SetTransferData("Direct", isDirect);
		SceneManager.Instance.SetTransferData("AreaId", areaId);

		MyUserData userData = PlayerManager.Instance.GetMyData();
		QuestAreaData AreaData = userData.GetAreaData(areaId);
		if(AreaData != null) {
			SceneManager.Instance.SetTransferData("Area", AreaData);
		}

		return;
	}

	/*
	 * private function
	 */
	/**
	 * 初期化
	 */
	private void Awake() {
		SetScreenNo(SceneManager.eScreenState.QuestListMenu);
		// 先にロードしておく
		m_PreLoadList.Add(m_ScreenNo);	// 画面のリソース
		m_PreLoadList.Add(2700);
		m_PreLoadList.Add(2701);
		m_PreLoadList.Add(2709);
		m_PreLoadList.Add(2200);
		m_PreLoadList.Add(2705);

		return;
	}

	/**
	 * 初期化
	 */
	void Start() {
		// The banner loads only after the list creator finishes, because LoadImage resizes the
		// last list item.
		m_creator.SetInitFinishCallback(ScrollListInitCallback);
	}

	/**
	 * 更新
	 */
	void Update() {
		CheckSelfDelete();
		CalcTime();
	}

	void OnDisable(){
	}

	/// <summary>
	/// Shows only the largest nonzero unit: 1 day 5 hours shows the day text with 1, 0 days 3 hours
	/// shows the hour text with 3. Once the end time passes, it hides the description group,
	/// restores the -50 layout and clears both draw flags, so the check stops running.
	/// </summary>
	private void CalcTime() {
		if(m_area != null && m_area.AreaEventEndDateDrawFlag){
			TimeSpan span = m_area.AreaEventEndDate - DateTime.Now;
			if(span.TotalSeconds > 0) {
				if(span.Days > 0) {
					OokamiUtil.SetLabelS(m_eventLimit, string.Format(TextGetter.Get("EventArea_TimeLimitDay"), span.Days));
				} else if(span.Hours > 0) {
					OokamiUtil.SetLabelS(m_eventLimit, string.Format(TextGetter.Get("EventArea_TimeLimitHour"), span.Hours));
				} else if(span.Minutes > 0){
					OokamiUtil.SetLabelS(m_eventLimit, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), span.Minutes));
				} else if(span.Seconds > 0) {
					// Under one minute left, the minute text is still used, with 0.
					OokamiUtil.SetLabelS(m_eventLimit, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), 0));
				}
			} else {
				m_descGrounp.SetActive(false);
				m_centerLayout.transform.SetPosY(-50);
				SetScrollViewSize();
				OokamiUtil.SetLabelS(m_eventDesc, string.Empty);
				OokamiUtil.SetLabelS(m_eventLimit, string.Empty);

				m_area.AreaEventDrawFlag = false;
				m_area.AreaEventEndDateDrawFlag = false;
			}
		}
	}

	/*
	 * public function
	 */
	/**
	 * 有効化されたときに呼ばれる。
	 */
	protected override void OnEnable() {
		base.OnEnable();

		HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
		if (header != null) {
			header.GetItemBoostRibbon.SetRanstarBoostInfo();
		}

		// Restarts the BGM only when another track is playing, so returning from a screen with the
		// same music does not restart it.
		if (OokamiSoundManager.GetNowPlayBgmId() != eBgmId.Bgm_MyPage_Bgm)
		{
			OokamiSoundManager.PlayBGM(eBgmId.Bgm_MyPage_Bgm);
		}


		SceneManager.Instance.GetTransferData("Direct", true);
		// Event areas put the scroll bar at x 240 and turn the book background and description
		// group 180° about Y; other areas use x 305 and no turn.
		m_uiScrollBar.transform.SetPosX((m_isEvent == 1) ? 240 : 305);
		m_bookBg.transform.localRotation = Quaternion.Euler(0f, (m_isEvent == 1) ? 180 : 0, 0f);
		m_descGrounp.transform.localRotation = Quaternion.Euler(0f, (m_isEvent == 1) ? 180 : 0, 0f);
		m_area = SceneManager.Instance.GetTransferData("Area", true) as QuestAreaData;
		m_questList = m_area.QuestClassList;
		// b minus a sorts descending: sort numbers 5, 9, 2 become 9, 5, 2.
		m_questList.Sort((a,b) =>{return (b.MasterData.quest_sort_no - a.MasterData.quest_sort_no);});
		if(m_areaId != m_area.MasterData.mst_area_id) {
			m_areaId = m_area.MasterData.mst_area_id;
			Init();
		}

		// A non-empty event message shows the description group and lowers the list to -100. The
		// limit label is cleared here, and CalcTime fills it on the next Update if an end date is
		// drawn.
		if(m_area.AreaEventMessage.Length > 0){
			m_descGrounp.SetActive(true);
			m_centerLayout.transform.SetPosY(-100);
			OokamiUtil.SetLabelS(m_eventDesc, m_area.AreaEventMessage);
			OokamiUtil.SetLabelS(m_eventLimit, string.Empty);
		} else {
			m_descGrounp.SetActive(false);
			m_centerLayout.transform.SetPosY(-50);
			OokamiUtil.SetLabelS(m_eventDesc, string.Empty);
			OokamiUtil.SetLabelS(m_eventLimit, string.Empty);
		}
		SetScrollViewSize();
		// The area is stored again under "Area" after being read above.
		SceneManager.Instance.SetTransferData("Area", m_area);
		SetupTitleBar(OnClickReturn);
	}

	public void SetScrollViewSize()
	{
		int height = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
		// With a footer height of 120 and an event message: top = -120 + 100 + 10 = -10, bottom =
		// 120 - 70 = 50.
		int topOffset = -height + 100 + ((m_area.AreaEventMessage.Length > 0) ? 10 : 0);
		int bottomOffset = height - 70;
		m_creator.AutoResize(topOffset, bottomOffset);
	}

	private void SetImage(string path) {
		if(string.IsNullOrEmpty(path)) {
			m_texBanner.gameObject.SetActive(false);
		} else {
			// The coroutine runs on MenuManager, not on this menu.
			MenuManager.Instance.StartCoroutine(LoadImage(path));
		}
	}

	private IEnumerator LoadImage(string path) {
		Texture2D texture = null;
		using(WWW www = new WWW(path)) {
			yield return www;
			// A failed download hides the banner and leaves the list sizes unchanged.
			if(www != null && www.error == null) {
				texture = www.textureNonReadable;
			} else {
				m_texBanner.gameObject.SetActive(false);
				yield break;
			}
		}

		BaseScene scene = SceneManager.Instance.m_CurrentScene;
		// With m_ScreenPos.y 100 and w -500: -((100 + 500) - 35) = -565.
		m_texBanner.transform.SetPosY(-((scene.m_ScreenPos.y + -scene.m_ScreenPos.w) - BANNER_MARGIN_HEIGHT));
		m_texBanner.gameObject.SetActive(true);
		m_texBanner.mainTexture = texture;
		m_texBanner.width = texture.width;
		m_texBanner.height = texture.height;

		// Grows the last row so the list can scroll down to the banner: a 300 panel with a
		// 200-pixel texture becomes 535, and the collider height follows.
		BaseListItemContainer item = m_creator.GetListItem(m_creator.GetListItems().Count - 1);
		item.SetPanelHeight(item.GetPanelHeight() + texture.height + BANNER_MARGIN_HEIGHT);
		Vector2 colSize = item.GetCollSize();
		colSize.y = item.GetPanelHeight();
		item.SetCollSize(colSize);

		yield return null;
		// Called one frame after the sizes change.
		m_creator.SetScrollViewEnabled(0f);
	}

	public override void PreviousInit() {
		m_creator.AutoResize(0, 20);
	}
	
	void ScrollListInitCallback() {
		SetImage(m_area.BannerImagePath);
	}

	public void OnClickReturn()
	{
		// 戻るボタン
		OokamiSoundManager.PlaySeCancel();
		SceneManager.Instance.SetTransferData("IsEvent", m_isEvent);
		ScreenTransitions(SceneManager.eScreenState.QuestAreaMenu, true);
	}

	public void GoToQuestProc() {
		if(m_singleTask)
			return;


		m_singleTask = true;
		// Requires at least one class holding at least one quest.
		QuestClassData data = m_questList[0];
		m_tmpData = data.m_QuestListData[0];
		// クエスト開始時に回線のくるくるを表示する
		MenuManager.Instance.ShowIndicator(false);
		NetworkAPI_QuestStart api = new NetworkAPI_QuestStart();
		api.Run((int)m_tmpData.MasterData.mst_quest_id, 1, OnSuccessConnect, OnErrorConnect);
		// Tutorial state below 9 records the first quest start, 9 to 13 the second, 14 to 16 the
		// third; 17 and above records nothing. This runs right after sending the request, not on
		// its reply.
		if(TutorialManager.Instance.m_TutorialStateIndex < 9)
		{
			TutorialManager.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.FirstQuestStart);
		}
		else if(TutorialManager.Instance.m_TutorialStateIndex < 14)
		{
			TutorialManager.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.SecondQuestStart);
		}
		else if(TutorialManager.Instance.m_TutorialStateIndex < 17)
		{
			TutorialManager.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.ThirdQuestStart);
		}
	}

	public void OnClickTutorial()
	{
		CallbackNextTutorial();
	}

	private void OnErrorConnect(NetworkAPI_Base api) {
		m_singleTask = false;	//クエスト開始成功・失敗時にタスクをクリアする
	}
	private void OnSuccessConnect(NetworkAPI_Base api) {
		// m_singleTask stays set on success, because the screen is about to change.
		MenuManager.Instance.CloseIndicator();
		// シーン遷移
		OnSuccessStart();
	}
	
	public void OnSuccessStart() {
		// Goes to the prologue story when StoryScenarioMenu.Prepare returns true, else straight to
		// the quest menu; uses m_tmpData from GoToQuestProc.
		if(StoryScenarioMenu.Prepare(3000, m_tmpData.MasterData.prologue_id, QuestStoryMenu.eStoryType.Prologue)) {
			ScreenTransitions(SceneManager.eScreenState.StoryMenu, true);
		} else {	
			ScreenTransitions(SceneManager.eScreenState.QuestMenu, true);
		}
	}

	public void OnClickDebugQuest() {
		// デバッグ処理なし
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.QuestMenu, true);
	}

	/*
	 * private function
	 */
	void Init() {
		// In tutorial mode, a state below 9 shows step 01 and anything later shows step 02.
		if(!TutorialManager.Instance.IsTutorial)
		{
			m_Tutorial.SetActive(false);
		}
		else
		{
			m_Tutorial.SetActive(true);
            if (TutorialManager.Instance.m_TutorialStateIndex < 9)
            {
                m_TutorialIndex = (int)eTutorialIndex.QuestListTutorial01;
            }
			else
            {
                m_TutorialIndex = (int)eTutorialIndex.QuestListTutorial02;
            }

			StepTutorial();
		}

		// One column, tap goes to quest preparation, long tap shows the ranking.
		CreateListCustom(m_questList, 1, GoToQuest, ShowRanking);
	}

    private bool isScenario()
    {
        return true;
    }

    public Vector3 GetTopGravity() {
        return new Vector3(0f, SceneManager.Instance.m_CurrentScene.GetClippingSize().y, 0f);

    }
	
	void GoToQuest(object param) {
		SceneManager.Instance.SetTransferData("IsEvent", m_isEvent);
		// param is the tapped row's item, passed on as-is.
		SceneManager.Instance.SetTransferData("QuestData", param);
		ScreenTransitions(SceneManager.eScreenState.QuestPrepareMenu, true);
	}

	void ShowRanking(object param) {
		QuestClassData tmp = (QuestClassData)param;
		int classId = tmp.MstQuestClassId;
		NetworkAPI_QuestRanking api = new NetworkAPI_QuestRanking();
		api.Run(classId, OnSuccessGetRanking, OnErrorGetRanking);
		// The quest name is stored right after the request is sent, before its reply arrives.
		SceneManager.Instance.SetTransferData("RankingQuestName", tmp.MasterData.quest_name);
	}

	private void OnSuccessGetRanking(NetworkAPI_Base api) {
		// The outer list is always passed on: weekly, guild, total in that order, or empty when
		// the result is null.
		List<List<QuestRankingData>> rankingList = new List<List<QuestRankingData>>();

		Dictionary<string, object> result = api.responce.GetResult();
		if(result != null) {
			List<object> weeklyList = DataGetter.GetDictData<List<object>>(result, "weekly_list");
			rankingList.Add(ParseList(weeklyList));
			List<object> guildList = DataGetter.GetDictData<List<object>>(result, "guild_list");
			rankingList.Add(ParseList(guildList));
			List<object> totalList = DataGetter.GetDictData<List<object>>(result, "total_list");
			rankingList.Add(ParseList(totalList));
		}

		SceneManager.Instance.SetTransferData("RankingList", rankingList);
		ScreenTransitions(SceneManager.eScreenState.QuestRankingMenu, true);

		return;
	}

	private List<QuestRankingData> ParseList(List<object> list) {
		List<QuestRankingData> result = new List<QuestRankingData>();
		for (int i = 0; i < list.Count; i++) {
			// An element that is not a dictionary reaches GenerateData as null.
			Dictionary<string, object> dic = list[i] as Dictionary<string, object>;
			QuestRankingData ranKing = QuestRankingData.GenerateData(dic);
			result.Add(ranKing);
		}
		return result;
	}

	private void OnErrorGetRanking(NetworkAPI_Base api) {
		MenuManager.Instance.ShowPopupOneBtnPlane("Error", "No Ranking!!", null, null);
	}

	/**
	 * シナリオがクリア済みかどうか
	 */
	private bool CheckAlreadyReadScenario(int scenario_id) {
		return false;
	}

	/*
	 * リスト作成
	 */
	private void CreateListCustom<T>(List<T> dataList, int culumn, System.Action<object> actionTap = null, System.Action<object> actionLongTap = null) {
		// 自動ページング有効
		m_creator.SetPageProcEnabled(true);
		m_creator.SetSetupAnim(false, true);

		// An event area whose area_description is not "0" gets a leading row holding m_area.
		List<ScrollListCreator.stListItem> list = new List<ScrollListCreator.stListItem>();
		ScrollListCreator.stListItem item = null;

		if(m_isEvent == 1) {
			if(m_area.MasterData.area_description != "0") {
				item = new ScrollListCreator.stListItem(m_descPrefab, new System.Collections.ArrayList(), false);
				((System.Collections.ArrayList)item.param).Add(m_area);
				list.Add(item);
			}
		}
		for (int i = 0; i < dataList.Count; i++) {
			// Groups items into rows of culumn entries: five items with culumn 2 give rows [0,1],
			// [2,3], [4].
			if (i % culumn == 0) {
				item = new ScrollListCreator.stListItem(prefabItems, new System.Collections.ArrayList(), false);
				list.Add(item);
			}
			((System.Collections.ArrayList)item.param).Add(dataList[i]);
		}

		// The first build passes the tap actions and calls StartInit; later builds call ReInit and
		// keep the earlier actions.
		if (m_isInit) {
			if(actionTap != null || actionLongTap != null)
				m_creator.SetTapAction(actionTap, actionLongTap);
			m_creator.StartInit(list);
			m_isInit = false;
		} else {
			m_creator.ReInit(list);
		}
	}

	public override string GetTitleBarText() {
		return m_area.MasterData.area_name;
	}

	public void StepTutorial()
	{
		LoadTutorial(m_TutorialIndex);
	}

	public void StepNextTutorial()
	{
		m_TutorialIndex++;
		LoadTutorial(m_TutorialIndex);
	}

	public void LoadTutorial(int index)
	{
		// Shows only the step at index and hides the others. The shown object is moved to the
		// display area's top w, and its target is moved by the same distance so the two stay
		// aligned. The target and message arrays must be at least as long as the object array.
		for (int i = 0; i < m_TutorialObject.Length; ++i)
		{
			if (m_TutorialObject[i] == null)
			{
				continue;
			}

			if (i == index) {
				Vector3 tutorialPos = m_TutorialObject[i].transform.localPosition;
				var distance = tutorialPos.y - SceneManager.Instance.GetDispArea(this.m_PrefabAnchor).w;
				tutorialPos.y = SceneManager.Instance.GetDispArea(this.m_PrefabAnchor).w;
				
				m_TutorialObject[i].transform.localPosition = tutorialPos;
				m_TutorialObject[i].SetActive(true);
				if (m_TutorialTarget[i] != null) {
					tutorialPos = m_TutorialTarget[i].transform.localPosition;
					tutorialPos.y += distance;
					m_TutorialTarget[i].transform.localPosition = tutorialPos;
				}

				if ( i == 0 ){
					// Step 0 plays the point sound, later steps the window sound.
					OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_advice_point);
					
				} else {
					OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_advice_window);
				}

				if (m_TutorialMessage[i] == null)
				{
					continue;
				}
				
				string formatServerKey = string.Empty;
				string tutorialMassage = string.Empty;
				formatServerKey = TextGetter.Get("Format_TutorialQuestList_Message");
				// The step index is padded to two digits, for example 1 becomes "01", and fills
				// the format key fetched from the text table.
				tutorialMassage = TextGetter.Get(string.Format(formatServerKey, index.ToString("00")));
				
				OokamiUtil.SetLabelM(m_TutorialMessage[i], tutorialMassage);
				
			}
			else
			{
				m_TutorialObject[i].SetActive(false);
			}
		}
	}
	
	public void HideTutorial()
	{
		// Hides every tutorial step without changing m_TutorialIndex.
		for (int i = 0; i < m_TutorialObject.Length; ++i)
		{
			if (m_TutorialObject[i] == null)
			{
				continue;
			}
			
			m_TutorialObject[i].SetActive(false);
		}
	}

	public void CallbackNextTutorial()
	{
		// チュートリアル本文
		switch(m_TutorialIndex)
		{
			// クエストリストチュートリアル進行（ソルジャー　リーフ）タップした時
			case (int)eTutorialIndex.QuestListTutorial01:
			case (int)eTutorialIndex.QuestListTutorial02:
				// Both quest-list steps start the first quest and then advance the overlay.
				GoToQuestProc();
				m_TutorialIndex++;
				LoadTutorial(m_TutorialIndex);
				break;
				
			default:
				// Any other step just advances; past the last step, all step objects are hidden.
				m_TutorialIndex++;
				LoadTutorial(m_TutorialIndex);
				break;
				
		}
	}

	protected override void PreActions() {
		// Without an "IsEvent" entry, m_isEvent keeps its previous value.
		object obj = SceneManager.Instance.GetTransferData("IsEvent", true);
		if(obj != null) {
			m_isEvent = (int)obj;
		}

		m_PreActionCallback(true);
	}

	public override void ScreenIn(BaseMenu.OnComplete _callback) {
		// Slide direction depends on the event flag; the banner stays hidden until LoadImage shows
		// it.
		ScreenInSlide(m_isEvent == 0, _callback);
		m_texBanner.gameObject.SetActive(false);
	}

	public override void ScreenOut(BaseMenu.OnComplete _callback)
	{
		ScreenOutSlide(m_isEvent == 0, _callback);
	}

	public void OnClickBanner() {
		HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
		if (header != null) {
			header.GetItemBoostRibbon.RanstarDisplayClear();
		}

		// No banner action, or one that resolves to no screen, opens nothing, but the ribbon is
		// still cleared.
		if(string.IsNullOrEmpty(m_area.BannerImageAction)) return;
		ApplicationLayerObject obj = new ApplicationLayerObject(m_area.BannerImageAction);
		if(obj.ScreenState == SceneManager.eScreenState.None) return;
		ApplicationLayerManager.Open(obj);
	}
}
