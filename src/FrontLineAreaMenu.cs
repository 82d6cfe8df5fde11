/*
 * Builds a scrollable list of front-line areas from the player's data, sorted by descending
 * quest_sort_no. Tapping an item stores the area, its id and the event flag as transfer data and
 * opens the unit-setting dialog. OnEnable reads the "IsEvent" and "World" transfer data and calls
 * Init. Init either shows a tutorial banner with the scroll view hidden, or creates the list. Once
 * the list creator reports its init is finished, the callback registered in Start loads the
 * server-side banner and enlarges the last list item to make room for it. Switching areas sets
 * m_IsAreaChangeInitend to false, so the list is rebuilt only after CompleteScreenOutHandler has
 * removed the old items. m_isEvent and m_isScreenAnim pick the slide direction and whether screen
 * animations run at all.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 対戦エリア選択メニュー
/// </summary>
public class FrontLineAreaMenu : OokamiBaseMenu
{
    // 定数.
    private const int			BANNER_MARGIN_HEIGHT = 35;
    /// <summary>
    /// X position of the scroll view for normal areas; when m_isEvent is 1, Init uses the
    /// special-quest value below instead.
    /// </summary>
    private const float			CONST_NORMALQUEST_SCROLL_VIEW_POS_X = 0f;
    private const float			CONST_SPECHIALQUEST_SCROLL_VIEW_POS_X = -5f;
    /// <summary>
    /// Added to the footer height as the second argument of the second AutoResize call in
    /// PreviousInit.
    /// </summary>
    private const int			CONST_CLEATOR_SCROLL_BAR_MARGIN = 28;

    [SerializeField]
    private GameObject m_prefabAriaListItem;
    [SerializeField]
    private GameObject m_topLatout;
    [SerializeField]
    private UIScrollBar	m_uiScrollBar;
    [SerializeField]
    private UIScrollView m_uiScrollView;
    // 世界.
    private	QuestWorldData	m_world = null;
    /// <summary>
    /// Holds a copy of the player's area list, sorted in OnEnable; Init copies it again into its
    /// own working list.
    /// </summary>
    private List<FrontLineAreaData> eventList = null;
    /// <summary>
    /// True when no area-change rebuild is pending. OnClickChangeArea sets it to false,
    /// CompleteScreenOutHandler sets it back after removing the list items, and WaitRemoveListProc
    /// waits on it.
    /// </summary>
    private bool m_IsAreaChangeInitend = true;
    [SerializeField]
    private UITexture m_texBanner;
    /// <summary>
    /// 1 selects event mode and 0 normal mode. It is read from "IsEvent" in OnEnable, set to 1 in
    /// PreActions, and passed on inverted by OnClickChangeArea.
    /// </summary>
    private int m_isEvent = 0;

    // チュートリアル関連.

	// チュートリアル用の固定UIを表示する際に利用するオブジェクトたち
	[SerializeField]
	private GameObject m_Tutorial;			// チュートリアル表示用オブジェクト
	[SerializeField]					// チュートリアル中の画面上の赤枠なオブジェクトたち
	private GameObject[] m_TutorialObject;
	[SerializeField]					// チュートリアルで操作させたいオブジェクトたち
	private GameObject[] m_TutorialTarget;

	[SerializeField]					// チュートリアル中の赤枠にてらされるメッセージUIたち
	private UILabel[] m_TutorialMessage;
	[SerializeField]
	private UITexture m_texTutorial;

    /// <summary>
    /// クエスト進行具合.
    /// </summary>
    public enum eTutorialIndex
    {
        /// <summary>
        /// These values are used as indexes into m_TutorialObject, m_TutorialTarget and
        /// m_TutorialMessage through LoadTutorial.
        /// </summary>
        QuestAreaTutorial01,
        QuestAreaTutorial02,
        QuestAreautorialEnd,
    }
    /// <summary>
    /// Set to the first area only when that area is flagged as the first tutorial; GoToTutorial
    /// hands it to OnClickList.
    /// </summary>
    private FrontLineAreaData m_tutorialData = null;
    /// <summary>
    /// Filled by the OnSetupResource load callback and released in ReleaseBanner.
    /// </summary>
    private ResourceObj m_Texture	= null;		// バナー画像などを入れておくための変数.

    //! エリア選択でクイーストを開始するときにアニメーションを切る
    private bool m_isScreenAnim = true;

    //! 自分が選択したエリアか
    public bool m_isChangeAreaClick = false;

    //! 現在のチュートリアル番号
    public int m_TutorialIndex;

    //! チュートリアル待ちか
    public bool m_IsTutorialWait;

    /// <summary>
	/// エリアシンクに保存されている画像をセット
	/// </summary>
	/// <param name="path">Path.</param>
	void SetImage(string path) {
		// With no path the banner is hidden and nothing is loaded, so the last list item keeps its
		// size.
		if (string.IsNullOrEmpty(path)) {
			m_texBanner.gameObject.SetActive(false);
		} else {
			//取ってきた画像が存在するときは画像を入れる
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(LoadImage(path));
		}
	}

	/// <summary>
	/// WWWで画像データを取ってきて登録する
	/// </summary>
	/// <param name="path">Path.</param>
	private IEnumerator LoadImage(string path)
	{
		Texture2D	texture	= null;
		using (WWW	www = new WWW(path))
		{
			// Suspends until the download ends, whether it succeeded or failed.
			yield return www;
			if (www != null && www.error == null)
			{
				texture = www.textureNonReadable;
			}
			else
			{
				// On a load error the banner stays hidden and the list items are not resized.
				m_texBanner.gameObject.SetActive(false);
				//ロードできていないので、ここで終了
				yield break;
			}
		}

		BaseScene scene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
		// Places the banner from the current screen rectangle. For example, with m_ScreenPos.y 480
		// and w -480, the result is -(480 + 480) + 35 = -925.
		m_texBanner.transform.SetPosY (-(scene.m_ScreenPos.y + -scene.m_ScreenPos.w) + BANNER_MARGIN_HEIGHT);

		//取ってきた画像が存在するときは画像を入れる
		m_texBanner.gameObject.SetActive(true);
		m_texBanner.mainTexture = texture;
		// The widget takes the texture's pixel size.
		m_texBanner.width  = texture.width;
		m_texBanner.height = texture.height;

		// 最後のリストアイテムを画像の分だけ広げる.
        var item = m_creator.GetListItem (m_creator.GetListItems ().Count - 1);
		// Grows the last list item so the scroll range reaches the banner. For example, a panel
		// height of 200 with a 100-pixel texture becomes 200 + 100 + 35 = 335.
		item.SetPanelHeight (item.GetPanelHeight () + texture.height + BANNER_MARGIN_HEIGHT);
		var tmp = item.GetCollSize ();
		// The collider height is read after SetPanelHeight, so it adds the texture height and
		// margin to the already enlarged height. In the example above that gives 335 + 100 + 35 =
		// 470.
		tmp.y = item.GetPanelHeight () + texture.height + BANNER_MARGIN_HEIGHT;
		item.SetCollSize (tmp);

		yield return null;

        //スクロールビューの移動可能範囲を設定
        m_creator.SetScrollViewEnabled(0);
	}
    #region BaseMenu

    /// <summary>
    /// Registers this screen's number, then queues this screen, partner selection and the quest
    /// menu for preloading.
    /// </summary>
    void Awake(){
		SetScreenNo(SceneManager.eScreenState.QuestFrontLineAreaMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add ((int)SceneManager.eScreenState.SingleBattlePartnerSelectMenu);
        m_PreLoadList.Add ((int)SceneManager.eScreenState.QuestMenu);
    }

    void OnEnable(){
        base.OnEnable();

        // ヘッダー情報を取る.
        HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
        
        // null以外だった場合は、ランスターのスプライトを戻す.
        if(header != null)
		{
            // Resets the header's ranstar sprite whenever this menu is shown.
            header.GetItemBoostRibbon.RanstarDisplayClear();
		}

        m_creator.SetSetupAnim(false, true);
        m_creator.SetPageProcEnabled(true);

		// 対戦エリアのリストを取得する.
		object area_ob = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserFrontLineQuestList;
		List<FrontLineAreaData>	arealist = area_ob as List<FrontLineAreaData>;
		// Works on a separate list, so sorting below does not reorder the list held in the player
		// data.
		eventList = new List<FrontLineAreaData>();
		foreach(FrontLineAreaData area in arealist)
		{
			eventList.Add(area);
		}
        // データをソート.
        if (eventList.Count > 1) { 
            // Sorts in descending order: sort numbers 3, 1, 2 end up as 3, 2, 1.
            eventList.Sort ((FrontLineAreaData a, FrontLineAreaData b) => {
				return b.MasterData.quest_sort_no - a.MasterData.quest_sort_no;
			});
		}

		object is_event_object = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsEvent", true);
		if (is_event_object != null)
		{
			// When "IsEvent" is absent, the menu falls back to normal mode (0).
			m_isEvent = (int)is_event_object;
		}
		else
		{
			m_isEvent = 0;
		}

		// m_world may be null here; OnClickChangeArea then picks a world itself.
		m_world = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData ("World", true) as QuestWorldData;
        Init();
        SetupTitleBar(OnClickReturn, null);

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData ("World", m_world);
		m_creator.gameObject.SetActive(true);

		// Coming back from the preset or partner selection reopens the team-setup dialog, so the
		// player lands where they left off.
		if(SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.SingleBattlePresetSelectMenu
			|| SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.SingleBattlePartnerSelectMenu)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowSingleGuildBattleUnitSettingDialog ("test", OnCallbackScreenAnimFlag);
		}

    }

    // 画面遷移アニメーションを再生するかを受け取る.
    private void OnCallbackScreenAnimFlag(bool param)
    {
        // When false, ScreenIn and ScreenOut call their callback at once without animating.
        m_isScreenAnim = param;
    }

    void Start()
    {
        // The banner load waits for the list creator to finish, because LoadImage resizes the last
        // list item.
        m_creator.SetInitFinishCallback(() =>
        {
            ScrollListInitCallback();
        });
    }

    void Update()
    {
        //削除タイミングチェック
        CheckSelfDelete();
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        ReleaseBanner();
    }

    /// <summary>
    /// Releases the downloaded tutorial banner resource and detaches its texture from the widget.
    /// </summary>
    private void ReleaseBanner()
    {
        if (m_Texture != null) {
            m_Texture.Release();
            m_Texture = null;
        }

        m_texTutorial.mainTexture = null;
    }

    private void ScrollListInitCallback() {
		// サーバーに保存しているIDを元にバナーをセットする.
		string banner_src = SingletonMonoBehaviour<PlayerManager>.Instance.spAreaMenuBanner;
		SetImage(banner_src);
    }

    /// <summary>
    /// 事前初期化 override.
    /// </summary>
    override public void PreviousInit()
    {
        // Runs only after init. It resets the size, then shrinks it by the footer height and
        // extends it by the footer height plus the margin. For example, a footer of 100 gives
        // AutoResize(-100, 128).
        if(m_isInit)
        {
            m_creator.AutoResize(0, 0);
            var footer_height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
            m_creator.AutoResize(-footer_height, footer_height + CONST_CLEATOR_SCROLL_BAR_MARGIN);
        }
    }

    /// <summary>
    /// ボタンイベント. メニューに戻る.
    /// </summary>
    public void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel();
        ScreenTransitions(SceneManager.eScreenState.MyPageMenu);
    }

    // クエストからエリアチェンジ押下
    public void OnClickChangeArea()
    {
        // The rank threshold comes from the text table as a number. Only in normal mode (m_isEvent
        // 0) is a player below that level stopped with a popup.
        int arenalevel = int.Parse(TextGetter.Get("EventArea_Valid_Transition_UserRank"));
        if (m_isEvent == 0 && SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level < arenalevel)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                string.Empty,
                string.Format( TextGetter.Get("EventArea_Valid_Transition_Error"), arenalevel.ToString()),
                null
			);
            return;
        }

		// SetTransferData する.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsEvent", m_isEvent == 1 ? 0 : 1);

        if (m_world == null)
        {
            var m_questListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserQuestList;
            // Sorts the player's worlds by descending sort_no and takes the first. If that world
            // has a non-empty Message, the second one is used instead.
            m_questListData.Sort((QuestWorldData a, QuestWorldData b) => { return b.MasterData.sort_no - a.MasterData.sort_no; });
            m_world = m_questListData[0];
            // 購読前のストーリーが表示されないように調整する.
            if (!string.IsNullOrEmpty(m_world.Message))
            {
                m_world = m_questListData[1];
            }
        }

        // Both flags make ScreenOut slide vertically and make the next Init wait for the old items
        // to be removed before rebuilding.
        m_isChangeAreaClick = true;
        m_IsAreaChangeInitend = false;

        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("World", m_world);
        ScreenTransitions(SceneManager.eScreenState.QuestAreaMenu);
    }

    /// <summary>
    /// リストからボタンイベント. マッチングメニューに移動する.
    /// </summary>
	/// <param name="obj">エリアデータ</param>
    public void OnClickList(object obj)
    {
        OokamiSoundManager.PlaySeOk();
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData ("IsEvent", m_isEvent);
		// The cast with `as` is followed by a member access, so obj must be a FrontLineAreaData.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("stageId"  , (int)(obj as FrontLineAreaData).MasterData.mst_front_line_id);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Area", (FrontLineAreaData)obj);
        FrontLineAreaData frontLineAreaData = (FrontLineAreaData)obj;
        // Hides the list while the unit-setting dialog is open.
        m_creator.gameObject.SetActive(false);

        SingletonMonoBehaviour<MenuManager>.Instance.ShowSingleGuildBattleUnitSettingDialog("test", OnCallbackScreenAnimFlag);
    }

    /// <summary>
    /// デバッグ用ボタンイベント. クエストメニューに戻る.
    /// </summary>
    public void OnClickDebugQuest()
    {
        OokamiSoundManager.PlaySeOk();
        ScreenTransitions(SceneManager.eScreenState.QuestMenu);
    }

    #endregion BaseMenu

    #region Member Method

    public void Init()
    {
		// First tutorial.
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == false) {
			m_Tutorial.SetActive (false);
		} else {
			m_Tutorial.SetActive (true);
			// Tutorial states before MyPageEventArea start at step 01; later states start at step
			// 02.
			if(SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.MyPageEventArea){
				m_TutorialIndex = (int)eTutorialIndex.QuestAreaTutorial01;
			}else{
				m_TutorialIndex = (int)eTutorialIndex.QuestAreaTutorial02;
			}
			StepTutorial ();
		}

        m_creator.SetSetupAnim(false, true);

        // チュートリアル絡み.
        var workList = new List<FrontLineAreaData>(this.eventList);

        if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.SingleBattleMenu)
        {
            m_creator.SetSetupAnim(false, true);
        }

		// 最初だけあらかじめ決められた場所に飛ばす.
		if (workList.Count > 0 && (workList[0]).m_isFirstTutorial == true)
		{
			m_texTutorial.gameObject.SetActive (true);

			m_tutorialData = workList[0];
			this.StartCoroutine(OnSetupBanner(m_tutorialData.AreaListBannerPath));
			// 絶対に選択しないといけないのでスクロールビューを消す.
			m_uiScrollView.gameObject.SetActive(false);
			m_uiScrollBar.gameObject.SetActive(false);
		}
		else
		{
			m_texTutorial.gameObject.SetActive (false);
			m_uiScrollView.gameObject.SetActive(true);
			m_uiScrollBar.gameObject.SetActive(true);
		}

        // A list is created only when there is at least one area and it is not the first tutorial.
        if (workList.Count > 0 && (workList[0]).m_isFirstTutorial == false){
            // イベントエリアだと右にクエストを大きく表示するためにスクロールビューの位置を調整する.
            m_uiScrollView.transform.SetPosX(m_isEvent == 1 ? CONST_SPECHIALQUEST_SCROLL_VIEW_POS_X : CONST_NORMALQUEST_SCROLL_VIEW_POS_X);

            // エリア選択押下の場合.
            if(!m_IsAreaChangeInitend){
                // Defers list creation until CompleteScreenOutHandler has cleared the old items.
                SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(WaitRemoveListProc(workList));
            }
            // 通常時.
            else{
                this.CreateList(workList, 1, OnClickList);
            }
        }
        
       
    }

    // バナーを設定する.
	private IEnumerator OnSetupBanner(string url)
	{
		// ダウンロードするデータ.
		string banner_fullpath = string.Empty;
		List<object> download_list = new List<object>();
		// The download is awaited only when the URL is set and AddDownloadList returns true.
		// Otherwise the resource setup runs immediately.
		if (!string.IsNullOrEmpty (url) && SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList (
			    url, ref download_list, OokamiPathMaker.eResourceType.OneDownloadImgs)) {
			// ダウンロードが完了するのを待つ.
			yield return SingletonMonoBehaviour<MenuManager> .Instance.StartCoroutine (this.OnDownload (download_list));
		}

		// ダウンロードしたものをセットアップする.
		yield return SingletonMonoBehaviour<MenuManager> .Instance.StartCoroutine (this.OnSetupResource (url));
		// 画像をセットできた.
		if (m_Texture != null) {
			// Uses the first resource in the loaded object as the tutorial banner texture.
			m_texTutorial.mainTexture = m_Texture.GetRes(0) as Texture2D;
		}

        yield return null;
	}

	// ダウンロードする.
	private IEnumerator OnDownload(List<object> download_list)
	{
		// ダウンロードが完了したか.
		bool download_finish = false;

		// ダウンロードが存在する場合.
		if( 0 < download_list.Count )	{
			// ダウンロードを実行する.
			SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferOneDownloadList(
				(result) => {
				// ダウンロードが完了した.
				download_finish = true;
				}, (result) => {
				// 進捗状況をリアルタイムで受け取る関数.
				}, download_list, MasterDownloader.eDownLoadStatus.IndividualDownload);
		}else	{
			// ダウンロードが存在しないので完了.
			download_finish = true;
		}

		// ダウンロードが完了するまで待つ.
		while(!download_finish){
			// Polls every frame until the completion callback sets the flag; progress reports are
			// ignored.
			yield return null;
		}
	}

	// ダウンロードしたリソースを読み込む.
	private IEnumerator OnSetupResource( string url ){

		if (string.IsNullOrEmpty(url)) {
			yield break; 
		}

		// Takes the text after the last "img/" and strips the extension. For example,
		// ".../img/banner/a01.png" becomes "banner/a01".
		string file_name = url.Substring (url.LastIndexOf ("img/") + "img/".Length);
		string file_name_none_type = file_name.Substring (0, file_name.LastIndexOf ('.'));

		// Seconds since 1970-01-01: the tick difference divided by 10,000,000 ticks per second.
		uint _nowTimestamp = (uint)((System.DateTime.UtcNow.Ticks - System.DateTime.Parse("1970-01-01 00:00:00").Ticks) / 10000000);
		System.Console.WriteLine("TIMESTAMP = {0}", _nowTimestamp);

		// バナーのリクエストデータを作成
		ResourceRequestData rrd = ResourceOtherTexture.MakeQuestFrontLineAreaBannerRequestData(_nowTimestamp, file_name_none_type);

		// リクエストデータをリストに格納する.
		List<ResourceRequestData> rrd_list = new List<ResourceRequestData>();
		rrd_list.Add(rrd);

		// リソースの読み込み要求を出す
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(ResourceManager.LoadFormWWW (rrd_list, (List<ResourceObj> objlist) => {
			// エラーのときは削除する.
			if( objlist[0].IsError() == true ){
				// On error the resource is released and m_Texture keeps its previous value.
				objlist[0].Release ();
				return;
			}
			// リスとに格納されたものを保存しておく.
			m_Texture = objlist [0];

		}));

		// ロードが完了したと判定.
		while (ResourceManager.IsLoadCompleate (rrd.m_uKey) == false) {
			// Waits until the resource manager reports the request's key as loaded.
			yield return null;
		}
	}

	/// <summary>
	/// Waits the remove list proc.
	/// </summary>
	/// <returns>The remove list proc.</returns>
	/// <param name="list">List.</param>
	private IEnumerator WaitRemoveListProc(List<FrontLineAreaData> list) {
		// Polls each frame until the old list items have been removed.
		while (!m_IsAreaChangeInitend) {
			yield return null;
		}
		// Setting m_isInit lets PreviousInit resize the rebuilt list.
		m_isInit = true;
		this.CreateList(list, 1, OnClickList);
	}

    public void GoToTutorial()
    {
        OnClickList(m_tutorialData);
    }

    /// <summary>
    /// 画面上端の座標を取得.
    /// </summary>
		public Vector3 GetTopGravity()
    {
		// Only the Y component is used, taken from the clipping size.
		return new Vector3( 0,SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y, 0);
    }


    #endregion Member Method

    #region BaseMenu Override

    // タイトルバーのテキストを返す.
    public override string GetTitleBarText()
    {
        return TextGetter.Get("SingleBattle_AreaSelectMenu_Title");
    }
    #endregion BaseMenu Override
	#region Tutorial
	// 次のチュートリアルに進める
	public void StepTutorial()
	{
		LoadTutorial (m_TutorialIndex);
	}
	// 次のチュートリアルに進める
	public void StepNextTutorial()
	{
		// The index is not bounded. Once it passes the last index, LoadTutorial matches no entry
		// and just hides every tutorial object.
		m_TutorialIndex++;
		LoadTutorial (m_TutorialIndex);
	}

	// チュートリアルをインデックス指定して表示
	public void LoadTutorial(int index)
	{
		for (int i = 0; i < m_TutorialObject.Length; i++) {
			if (m_TutorialObject [i] == null)
				continue;

			// Only the entry matching the index is shown and repositioned; every other non-null
			// entry is hidden.
			if (i == index) {
				// 座標を下に移動
				var position = m_TutorialObject [i].transform.localPosition;
				// ディスプレイエリアの下を0に合わせている.
				// 相対値を求めて終わり値を求める.
				float subY = position.y - SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea (m_PrefabAnchor).w;

				// Moves the frame to the bottom of the display area, and shifts the target by the
				// same amount so their relative offset stays the same. For example, with frame y
				// 300 and display bottom -400, subY is 700 and a target at 100 moves to 800.
				position.y = SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea (m_PrefabAnchor).w;
				m_TutorialObject [i].transform.localPosition = position;
				// チュートリアルを表示できるようにする
				m_TutorialObject [i].SetActive (true);

				// チュートリアルの見せたい場所はサーバを参照するためオブジェクトの座標を直で行う. // ここから.
				if (m_TutorialTarget [i] != null) {
					position = m_TutorialTarget [i].transform.localPosition;
					position.y += subY;
					m_TutorialTarget [i].transform.localPosition = position;
				}
				// ここまで.

				if (i == 0) {
					// Step 0 plays the point sound and later steps play the window sound.
					OokamiSoundManager.PlaySeOneShot (eSeId.MyPage_Common_advice_point);
				} else {
					OokamiSoundManager.PlaySeOneShot (eSeId.MyPage_Common_advice_window);
				}

				// メッセージが存在する場合は表示.
				if (m_TutorialMessage [i] == null)
					continue;

				string dialog_format = string.Empty;
				string dialog_text = string.Empty;

				dialog_format = TextGetter.Get("Format_TutorialQuestArea_Message");
				// The message key is built from a format with the index padded to two digits;
				// index 1 gives "01".
				dialog_text = TextGetter.Get(string.Format(dialog_format,index.ToString("00")));
				OokamiUtil.SetLabelM (m_TutorialMessage [i], dialog_text);
			} else {
				// チュートリアルを非表示にする
				m_TutorialObject [i].SetActive (false);
			}
		}
	}

	// チュートリアルを非表示にする
	public void HideTutorial()
	{
		for (int i = 0; i < m_TutorialObject.Length; i++) {
			if (m_TutorialObject [i] == null)
				continue;

			// チュートリアルを非表示にする
			m_TutorialObject [i].SetActive (false);
		}
	}
	#endregion

    #region アニメーション

    protected override void PreActions()
    {
        // Every entry through PreActions switches the menu to event mode.
        m_isEvent = 1;
        // Coming from the single battle or the preset selection, the screen-in slide is skipped.
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.SingleBattleMenu ||
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.SingleBattlePresetSelectMenu)
        {
            m_isScreenAnim = false;
        }
        else
        {
            m_isScreenAnim = true;
        }
        // Reports that the pre-actions are done.
        m_PreActionCallback(true);
    }

    /// <summary>
    /// 画面インアニメーション.
    /// </summary>
    public override void ScreenIn(OnComplete _callback)
    {
        // 遷移アニメーションをキャンセルする判定がきた場合. ここに入る.
        if(!m_isScreenAnim)
        {
            _callback();
            return;
        }

        // アニメーション.
        ScreenInSlide(m_isEvent == 0, _callback);
    }

    /// <summary>
    /// 画面アウトアニメーション.
    /// </summary>
    public override void ScreenOut(OnComplete _callback)
    {
        if(!m_isScreenAnim)
        {
            _callback();
            // The area-change flag is cleared even when the animation is skipped.
            m_isChangeAreaClick = false;
            return;
        }

        // エリア移動.
        if(m_isChangeAreaClick)
        {
            m_vAnimStartPosForMenuObject = GetRootMenuObj().transform.GetPos();
            var screenPos = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos;
            // Moves the menu vertically so that it ends at the screen edge given by m_ScreenPos.w,
            // relative to this transform's Y.
            var screenHeight = -(transform.GetPosY() - (screenPos.w));

            m_vAnimMoveValueForMenuObject.x = 0f;
            m_vAnimMoveValueForMenuObject.y = screenHeight - m_vAnimStartPosForMenuObject.y;
            m_vAnimMoveValueForMenuObject.z = 0f;
            PlayScreenAnim(false, 0.2f, _callback);
        }
        // イベントかそうじゃないか.
        else
        {
            ScreenOutSlide(m_isEvent == 0, _callback);
        }

        m_isChangeAreaClick = false;
    }

    protected override void CompleteScreenOutHandler(OnComplete _callback) {
        base.CompleteScreenOutHandler(_callback);
        if (!m_IsAreaChangeInitend) {
            var count = m_creator.GetListItems().Count;
            // Removes the items from last to first, so the remaining indexes stay valid during
            // removal.
            for (int i = count; i > 0; --i) {
                m_creator.Remove(i - 1);
            }
            m_IsAreaChangeInitend = true;
        }
    }

    /// <summary>
    /// バナーが押された際の処理.
    /// </summary>
    public void OnClickBanner()
    {
        // ランスターを一旦非表示.
        HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
        if(header != null)
        {
            header.GetItemBoostRibbon.RanstarDisplayClear();
        }

        //リンク先があったら処理してくるようにする
        string applicationStr = m_isEvent == 1 ? SingletonMonoBehaviour<PlayerManager>.Instance.spAreaMenuBannerAppLayer : (m_world != null ? m_world.BannerImageAction : null);
        if (string.IsNullOrEmpty(applicationStr))
        {
            return;
        }
        var appLayer = new ApplicationLayerObject(applicationStr);
        // Links that resolve to no screen are ignored.
        if (appLayer.ScreenState == SceneManager.eScreenState.None)
        {
            return;
        }

        ApplicationLayerManager.Open(appLayer);
    }
    #endregion
}
