/*
 * Runs the guild top menu: it fetches guild info and the member list, fills the banner, policy
 * text, badges, activity label and activity list, and routes button presses to other screens or
 * dialogs. Awake sets fixed label text and icon positions. Start resizes the layout to the screen
 * height. Each OnEnable runs OnSetup, which reuses data already fetched by PreActions through the
 * m_isApiCall flag. Mission results and tutorial requests arrive as scene transfer data and are
 * read once during setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ギルドメニュー
/// </summary>
public class GuildMenu : OokamiBaseMenu
{
	// ========================================================================
	// field
	// ========================================================================

	/// <summary>アイコン ラベルに使う定数</summary>
	private enum eIcon
	{
		CorpsSetting,
	}

	/// <summary>ラベル定数</summary>
	private enum eLabel
	{
		/// <summary>
		/// Each value is an index into m_Labels, so order matters: SetIconLabelPosX pairs menu
		/// sprite i with label i + 2, which makes sprite 0 go with CorpsSetting and the last three
		/// sprites go with Chat, Present and Ranking.
		/// </summary>
		GuildMember,
		GuildManagement,
		CorpsSetting,
		Chat,
		Present,
		Ranking
	}

	
	
	/// <summary>夢防衛陣バトル方針を探すのに使う最大文字数</summary>
	private const int CONST_FIND_MAX_BATTLE_POLICY = 65;
	/// <summary>夢防衛陣バトル方針を探す文字数(1行)</summary>
	private const int CONST_FIND_ONELINE_BATTLE_POLICY = 28;
	/// <summary>夢防衛陣バトル方針を探す文字数(最終行)</summary>
	private const int CONST_FIND_LASTLINE_BATTLE_POLICY = 9;
	/// <summary>ギルドバトル方針の更新時間</summary>
	private const int CONST_UPDATE_FIND_TIME = 48;
	/// <summary>夢防衛陣バトル方針を探す行数</summary>
	private const int CONST_POLICY_LINE_MAX_NUM = 3;
	/// <summary>アイコン・ラベルの空間バッファー</summary>
	private const int ICON_LABEL_BUFFER = 5;



	/// <summary>ガーデンサポート未送信アダムバッジクラス</summary>
	[SerializeField] IconBadge m_GardenIconBadge;
	/// <summary>ギルドマネージャー未処理アダムバッジクラス</summary>
	[SerializeField] IconBadge m_GuildManagerIconBadge;
	/// <summary>ギルドチャット未読バッジクラス</summary>
	[SerializeField] IconBadge m_GuildChatIconBadge;
	/// <summary>ギルド編集ボタン</summary>
	[SerializeField] UIButton m_btnEditGuildPolicyText;
	/// <summary>ランキングボタン</summary>
	[SerializeField] UIButton m_btnRanking;
	/// <summary>アクティビティラベル</summary>
	[SerializeField] UILabel m_lblActivityInfo;
	/// <summary>更新日時ラベル</summary>
	[SerializeField] UILabel m_lblActivityTime;
	/// <summary>夢防衛陣の方針ラベル</summary>
	[SerializeField] UILabel m_lblBattlePolicy;
	/// <summary>ギルド方針更新日付</summary>
	[SerializeField] UILabel m_lblBattlePolicyTimeStamp;
	/// <summary>タイトルバー右ボタンのラベル</summary>
	[SerializeField] UILabel m_lblTitleBarRightButton;
	/// <summary>ギルド更新ラベル</summary>
	[SerializeField] UILabel m_lblUpdate;
	/// <summary>バナー</summary>
	[SerializeField] UITexture m_uiBanner;
	/// <summary>バナーアニメーションコンポーネント</summary>
	[SerializeField] Animator m_animBanner;
	/// <summary>UIレイアウトレシオ配列</summary>
	[SerializeField] GameObject[] m_objLayouts;
	/// <summary>下部メニューオブジェクト（タイトルバーにアニメーションが付けられないので）</summary>
	[SerializeField] GameObject m_objRootButton;
	/// <summary>ミッションボタンオブジェクト</summary>
	[SerializeField] GameObject m_objMissionBtn;
	/// <summary>ミッションボタンオーブのアニメーション</summary>
	[SerializeField] OrbAnimation m_animMissionBtn;
	/// <summary>アクティビティデコ</summary>
	[SerializeField] DecorationUI m_decoActivityWindow;
	/// <summary>スクロールビューパネルコンポーネントオブジェクト</summary>
	[SerializeField] UIPanel m_ScrollViewPanel;
	/// <summary>前景コンポーネントオブジェクト</summary>
	[SerializeField] UISprite m_foreground;
	/// <summary>背景コンポーネントオブジェクト</summary>
	[SerializeField] UISprite m_background;
	/// <summary>下部メニュー用のスプライト</summary>
	[SerializeField] UISprite[] m_menuSprites;



	/// <summary>ルートターゲットオブジェクト</summary>
	[SerializeField] GameObject m_objRootTarget;
	/// <summary>方針指示矢印</summary>
	[SerializeField] UISprite m_sprTutorialTargetInfo;
	/// <summary>下部ギルド情報オブジェクト</summary>
	[SerializeField] GameObject m_sprGuildInfoMessage;
	/// <summary>チュートリアルクラス</summary>
	[SerializeField] TutorialObj m_TutorialObj;
	/// <summary>チュートリアルクラス</summary>
	[SerializeField] TutorialObj m_TutorialCorpsObj;


	/// <summary>Api通信を行ったか</summary>
	private bool m_isApiCall = false;
	/// <summary>バナーテクスチャ</summary>
	private Texture2D m_texBanner;

	private bool m_isNextTutorial;
	private int m_TutorialIndex;
	private int m_CorpsTutorialIndex;

	
	// ========================================================================
	// MonoBehaviour
	// ========================================================================

	/// <summary>
	/// 起動時処理
	/// </summary>
	void Awake()
	{
		// 画面番号セット
		SetScreenNo(SceneManager.eScreenState.GuildMenu);

		// 事前読み込み
		this.m_PreLoadList.Add(this.m_ScreenNo);
		this.m_PreLoadList.Add(2200);
		this.m_PreLoadList.Add(2802);

		// ラベル
		// ギルドメンバー
		OokamiUtil.SetLabelOutlineM(m_Labels[(int)eLabel.GuildMember],   TextGetter.Get("Guild_Menu_Button_Label_Member"),  Color.white, UtilColor.GreenOutLine);
		// ギルド管理
		OokamiUtil.SetLabelOutlineM(m_Labels[(int)eLabel.GuildManagement], TextGetter.Get("Guild_Menu_Button_Label_Management"),  Color.white, UtilColor.GreenOutLine);
		// 部隊設定
		OokamiUtil.SetLabelOutlineL(m_Labels[(int)eLabel.CorpsSetting], TextGetter.Get("Guild_Menu_Button_Label_Corps"),  Color.white, UtilColor.GreenOutLine);
		// ギルドチャット
		OokamiUtil.SetLabelOutlineM(m_Labels[(int)eLabel.Chat], TextGetter.Get("Guild_Menu_Button_Label_Chat"),  Color.white, UtilColor.GreenOutLine);
		// ガーデンサポート
		OokamiUtil.SetLabelOutlineM(m_Labels[(int)eLabel.Present], TextGetter.Get("Guild_Menu_Button_Label_Present"),  Color.white, UtilColor.GreenOutLine);
		// ランキング
		OokamiUtil.SetLabelOutlineM(m_Labels[(int)eLabel.Ranking], TextGetter.Get("Guild_Menu_Button_Label_Ranking"),  Color.white, UtilColor.GreenOutLine);
		// Runs after the label texts are set, because the positions depend on the label widths;
		// m_Labels needs at least m_menuSprites.Length + 2 entries or the offset index goes out of
		// range.
		for(int i = 0; i < this.m_menuSprites.Length; ++i) {
			this.SetIconLabelPosX(i);
		}

		// API通信を行ったかどうかのフラグ
		this.m_isApiCall = false;
	}

	/// <summary>
	/// アイコンとラベルの位置をずらす
	/// </summary>
	/// <param name="index">システム番号</param>
	void SetIconLabelPosX(int index)
	{
		// NGUI's MakePixelPerfect resizes the sprite to its texture size first, so the width read
		// below is the sprite's native width.
		this.m_menuSprites[index].MakePixelPerfect();
		
		int l_idx = index + 2;	// ラベルのインデックス番号
		int i_idx = index;
		float l_width = this.m_Labels[l_idx].localSize.x;	// ラベルの横幅
		float i_width = this.m_menuSprites[i_idx].localSize.x;		// アイコンの横幅
		// Example: label width 100, icon width 40, buffer 5 puts the icon centre at -50 - 20 - 5 =
		// -75, and the next line puts the label centre at (40 + 5 + 100) / 2 - 50 = 22.5.
		ClassExtension.SetPosX(this.m_menuSprites[i_idx].transform, - l_width/2f - i_width/2f - ICON_LABEL_BUFFER);
		float l_posX = (i_width + ICON_LABEL_BUFFER + l_width)/2 - l_width/2;
		ClassExtension.SetPosX(this.m_Labels[l_idx].transform, l_posX);
	}

	/// <summary>
	/// 始動時処理
	/// </summary>
	void Start()
	{
		// The four text labels start empty and are filled later by OnSetup and
		// UpdateActivityLabel.
		m_lblActivityInfo.text = string.Empty;
		m_lblActivityTime.text = string.Empty;
		m_lblBattlePolicy.text = string.Empty;
		m_lblBattlePolicyTimeStamp.text = string.Empty;

		// バナー
		ActivityWindowResize();
	}

	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	void Update ()
	{
		// 自動削除
		CheckSelfDelete();
	}

	/// <summary>
	/// 非アクティブ時処理
	/// </summary>
	void OnDisable()
	{
		// 開放
		ReleaseBanner();
	}

	/// <summary>
	/// アクティブ時処理
	/// </summary>
	void OnEnable()
	{
		// The base enable step runs before the title label and setup coroutine, so OnSetup starts
		// after it.
		base.OnEnable();

		// タイトルバー右ボタンのラベルスタイル変更
		OokamiUtil.SetLabelOutlineS(m_lblTitleBarRightButton, TextGetter.Get("Guild_Battle_Schedule"), UtilColor.White, UtilColor.GreenOutLine);

		// セットアップコルーチン開始
		StartCoroutine(OnSetup());
	}

	// ========================================================================
	// 主要処理
	// ========================================================================

	/// <summary>
	/// 準備アクション
	/// </summary>
	override protected void PreActions()
	{
		// The coroutine is hosted on MenuManager instead of this object, so it keeps running while
		// this menu's GameObject is inactive; its result goes to m_PreActionCallback, and on
		// success it sets m_isApiCall so OnSetup skips a second fetch.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnCallApi(m_PreActionCallback));

		// リストアイテム生成
		m_creator.SetSetupAnim(true, true);
	}

	/// <summary>
	/// バナー開放
	/// </summary>
	private void ReleaseBanner()
	{
		// Textures created from a download are not freed by garbage collection, so the old banner
		// is destroyed explicitly; this runs on disable and again at the start of every setup.
		if (m_texBanner != null)
		{
			Destroy(m_texBanner);
			m_texBanner = null;
		}
		m_uiBanner.mainTexture = null;
		// The banner animator stays off until OnSetuppBanner decides whether a battle is running.
		m_animBanner.enabled = false;
	}

	/// <summary>
	/// ダミー処理
	/// </summary>
	/// <param name="isSuccess"></param>
	private void OnDummyPreAction(bool isSuccess) {}

	/// <summary>
	/// バナーセットアップ
	/// </summary>
	/// <returns></returns>
	private IEnumerator OnSetuppBanner()
	{
		// The using block disposes the request after the texture is taken; the URL comes from the
		// current guild data.
		using(WWW www = new WWW(GuildDataManager.GetGuildData().m_strBannerImagePath))
		{
			yield return www;
			// On a download error m_texBanner stays null, because ReleaseBanner cleared it
			// earlier, so the banner is shown with no texture.
			if (www != null && www.error == null) {
				m_texBanner = www.textureNonReadable;
			}
		}

		m_uiBanner.mainTexture = m_texBanner;
		m_uiBanner.transform.SetScale(1f);
		// The animation is enabled only when IsBattle reports a battle for the current server
		// time.
		m_animBanner.enabled = SingletonMonoBehaviour<PlayerManager>.Instance.IsBattle(NetworkAPI.GetServerTime(), Time.realtimeSinceStartup);
	}

	/// <summary>
	/// セットアップコルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator OnSetup()
	{
		// Frees any banner left from an earlier enable before a new one is downloaded.
		ReleaseBanner();

		// The result passed to OnDummyPreAction is ignored, so after a failed fetch setup still
		// goes on with whatever guild data is cached.
		if(!m_isApiCall) {
			yield return StartCoroutine(OnCallApi(OnDummyPreAction));
		}

		// UIリストアイテム生成
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateListCoroutine());

		// バナー
		StartCoroutine(OnSetuppBanner());

		// ミッションボタン
		SetBattleMissionBtn();

		// 方針
		m_lblBattlePolicy.text = GuildDataManager.GuildTextOmit(GuildDataManager.GetGuildData().GetGuildPolicyText(), 
			CONST_FIND_MAX_BATTLE_POLICY, CONST_FIND_ONELINE_BATTLE_POLICY, CONST_POLICY_LINE_MAX_NUM, CONST_FIND_LASTLINE_BATTLE_POLICY);

		// The timestamp and the update marker below come from the same policy update date.
		m_lblBattlePolicyTimeStamp.text = GuildDataManager.GetGuildData().GetGuildPolicyUpdateDate();

		// 更新表示
		m_lblUpdate.enabled = IsPolicyUpdate();
		
		// ガーデンバッジ
		if(GuildDataManager.GetSendableCnt() > 0)
		{
			// While anything is sendable, the badge gets -1 instead of the present count; the
			// count is shown only when the sendable count is zero.
			m_GardenIconBadge.SetValueCheck0(-1, false);
		}
		else
		{
			m_GardenIconBadge.SetValueCheck0(GuildDataManager.GetGuildData().m_PresentCount, false);
		}
		
		// ギルドバッジ
		GuildData l_guildData = GuildDataManager.GetGuildData();
		// The join request count is shown only when IsJoinProcessAuthoritative is true; otherwise
		// the badge is set to 0.
		if( GuildDataManager.IsJoinProcessAuthoritative())
		{
			m_GuildManagerIconBadge.SetValueCheck0(l_guildData.m_RequestCount, false);
		}
		else
		{
			m_GuildManagerIconBadge.SetValueCheck0(0, false);
		}

		// ギルドチャット未読バッジ
		m_GuildChatIconBadge.SetValueCheck0(l_guildData.m_uChatCount, false);
		
		// 活動ラベル
		UpdateActivityLabel();

		// ミッション達成
		if(SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("GuildBattleMissionClearNumber"))
		{
			// Both transfer values are read only when the clear number key exists; a stored
			// callback that is not a System.Action becomes null through the as cast.
			object l_func_call_back = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildBattleMissionCallback", true);
			object l_clear_num = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildBattleMissionClearNumber", true);
			

			System.Action l_mission_finish_callback = l_func_call_back as System.Action;
			// Unboxing throws InvalidCastException unless the clear number was stored as an int.
			int l_mission_clearnum = (int)l_clear_num;

			SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleMissionDialog(GuildDataManager.GetMissionProgress(), GuildBattleMissionStart, (GuildBattleConst.eMissionList)l_mission_clearnum, l_mission_finish_callback);
		}

		// A nonzero Tutorial_Index starts the corps tutorial; only when it is absent or zero is
		// category 1024 checked. Invoke looks methods up by name, so renaming StartTutorial or
		// StartTutorialCorps breaks these calls without a compile error.
		if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("Tutorial_Index") && ((int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("Tutorial_Index", true)) != 0) {
			Invoke("StartTutorialCorps", 0.5f);
		} else if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory(1024)) {
			NetworkAPI_TutorialActionStep tutorialAPI = new NetworkAPI_TutorialActionStep();
			tutorialAPI.Run(10, false, null);
			SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial(1024);
			Invoke("StartTutorial", 0.5f);
		}
	}

	/// <summary>
	/// Choosing yes in this tutorial calls OnClickTutorialCorpsYes, which moves to the corps
	/// organization screen.
	/// </summary>
	private void StartTutorial() {
		m_TutorialObj.Init(OnClickTutorialCorpsYes, null);
	}

	private void StartTutorialCorps() {
		m_TutorialCorpsObj.Init(null, null);
	}

	/// <summary>
	/// APIを複数回呼び出し
	/// </summary>
	private IEnumerator OnCallApi(BaseMenu.PreActionFinish preaction)
	{
		// Guild info is fetched only when GuildDataManager flags it. The flag is cleared inside
		// the callback before the error check, so a failed request is not repeated on the next
		// setup.
		if(GuildDataManager.IsCallApiForGuildInfo())
		{
			bool is_wait = true;
			NetworkAPI_GuildInfo api = new NetworkAPI_GuildInfo();
			api.Run((NetworkAPI_Base base_api) => {
				GuildDataManager.SetCallApiForGuildInfo(false);
				is_wait = false;
			});
			// Waits one frame at a time until the callback runs; an error then reports false and
			// stops, leaving m_isApiCall unchanged.
			while(is_wait)
			{
				yield return null;
			}
			if(api.IsError())
			{
				preaction(false);
				yield break;
			}
		}

		// The member list is fetched only for guild members; non-members skip straight to success.
		if(!GuildDataManager.IsNonMember())
		{
			bool is_wait = true;
			NetworkAPI_GuildMemberList api = new NetworkAPI_GuildMemberList();
			api.Run((NetworkAPI_Base base_api) => {
				is_wait = false;
			});
			while(is_wait)
			{
				yield return null;
			}
			if(api.IsError())
			{
				preaction(false);
				yield break;
			}
		}


		// Reached only when every request that ran succeeded.
		preaction(true);
		m_isApiCall = true;
	}

	/// <summary>
	/// バトルミッションボタン処理
	/// </summary>
	private void SetBattleMissionBtn()
	{
		int l_mission_point = GuildDataManager.GetMissionProgress();
		
		// Zero mission progress hides the button; any other value, negative included, shows it and
		// starts the orb animation.
		if(l_mission_point == 0)
		{
			m_objMissionBtn.SetActive(false);
		}
		else
		{
			m_objMissionBtn.SetActive(true);
			m_animMissionBtn.StartAnim();
		}
	}

	/// <summary>
	/// アイテム生成のコルーチン
	/// </summary>
	/// <returns>待機用コルーチン</returns>
	private IEnumerator CreateListCoroutine()
	{
		// ギルド活動リスト生成
		List<GuildActivityData> activity = GuildDataManager.GetGuildActivityDataList();
		CreateList(activity, 1, null, null);

		// 生成が終わるまで待機
		while(!m_creator.initFinish)
			yield return null;

		// Runs only after the list creator reports initFinish, reversing the setup animation flag
		// that PreActions turned on.
		m_creator.SetSetupAnim(false, true);
	}

	/// <summary>
	/// アクティビティ情報ラベルを更新
	/// </summary>
	private void UpdateActivityLabel()
	{
		List<GuildActivityData> l_guildActivity = GuildDataManager.GetGuildActivityDataList();

		// A null or empty list shows placeholder text and "--:--"; otherwise only the first entry
		// is shown.
		if(l_guildActivity == null || l_guildActivity.Count <= 0)
		{
			m_lblActivityInfo.text = "アクティビティはありません。";
			m_lblActivityTime.text = "--:--";
		}
		else
		{
			m_lblActivityInfo.text = l_guildActivity[0].m_strActivityContent;
			m_lblActivityTime.text = l_guildActivity[0].m_strRegistDate;
		}
	}

	/// <summary>
	/// バナー表示エリアのリサイズ
	/// </summary>
	private void ActivityWindowResize()
	{
		// The height is saved before BGResize so diff below is exactly how much the window grew.
		int l_previous_win_h = m_decoActivityWindow.height;

		SingletonMonoBehaviour<MenuManager>.Instance.BGResize(m_decoActivityWindow);

		// チュートリアル矢印のリサイズ
		m_sprTutorialTargetInfo.height += (int)SingletonMonoBehaviour<SceneManager>.Instance.DifferenceHeight();

		// 下部メッセージ移動
		m_sprGuildInfoMessage.transform.SetPosY(m_sprGuildInfoMessage.transform.GetPosY() - (int)SingletonMonoBehaviour<SceneManager>.Instance.DifferenceHeight());

		// ウィンドウの変化差分値
		int diff = m_decoActivityWindow.height - l_previous_win_h;

		// Example: window height 400 becoming 520 gives diff 120; this label grows by 120, the
		// button and target roots move down 120, and the list clip region grows by 120.
		m_lblActivityInfo.height += diff;

		// ボタンエリア移動
		m_objRootButton.transform.localPosition =
			new Vector3(0.0f, m_objRootButton.transform.localPosition.y - diff, 0.0f);

		// ボタンターゲットエリア移動
		m_objRootTarget.transform.localPosition =
			new Vector3(0.0f, m_objRootTarget.transform.localPosition.y - diff, 0.0f);



		// リスト表示エリアのリサイズ
		Vector4 l_regoin = m_ScrollViewPanel.baseClipRegion;
		l_regoin.w += diff;
		m_ScrollViewPanel.baseClipRegion = l_regoin;
		Vector3 l_pos = m_ScrollViewPanel.transform.localPosition;
		// Moving the centre down by half the growth keeps the clip region's top edge fixed; diff
		// is an int, so an odd diff of 121 moves it by only 60.
		l_pos.y -= diff/2;
		m_ScrollViewPanel.transform.localPosition = l_pos;

		// Foregroundの背景拡大
		int l_ForegroundHeight = m_foreground.height;
		// Both sprites take the foreground's old height plus diff, so the background follows the
		// foreground's height, not its own.
		m_foreground.height = m_background.height = l_ForegroundHeight + diff;
	}
	
	/// <summary>
	/// 画面遷移処理
	/// </summary>
	private void OnTransitions(SceneManager.eScreenState next_screen)
	{
		ScreenTransitions(next_screen, true, false);
	}

	/// <summary>
	/// 方針作成画面表示
	/// </summary>
	private void ShowArcanaDetailDialog()
	{
		// ギルドの方針ダイアログ
		SingletonMonoBehaviour<MenuManager>.Instance.ShowBattlePolicyDialog((string text) => {
			// The new text is compared with the text now shown in the label, and the edit request
			// is sent only when they differ.
			if(m_lblBattlePolicy.text != text)
			{
				NetworkAPI_GuildEditProfile api = new NetworkAPI_GuildEditProfile();
				api.Run(text, (NetworkAPI_Base result) => {
					if(!result.IsError())
					{
						// On success the label, timestamp and update marker are rebuilt from the
						// guild data, and the dialog is then opened again.
						m_lblBattlePolicy.text = GuildDataManager.GuildTextOmit(GuildDataManager.GetGuildData().GetGuildPolicyText(), 
							CONST_FIND_MAX_BATTLE_POLICY, CONST_FIND_ONELINE_BATTLE_POLICY, CONST_POLICY_LINE_MAX_NUM, CONST_FIND_LASTLINE_BATTLE_POLICY);
						m_lblBattlePolicyTimeStamp.text = GuildDataManager.GetGuildData().GetGuildPolicyUpdateDate();

						// 更新ラベル
						m_lblUpdate.enabled = IsPolicyUpdate();

						this.ShowArcanaDetailDialog();
					}
				});
			}
			return true;
		});
	}

	/// <summary>
	/// 文字列の数を取得する
	/// </summary>
	private int CountStr(string str, string target) 
	{
		// Returns the number of characters removed, not the number of matches: "abab" with target
		// "ab" gives 4 - 0 = 4. An empty target makes String.Replace throw.
		return str.Length - str.Replace(target, string.Empty).Length;
	}

	/// <summary>
	/// 更新しているのかどうか
	/// </summary>
	private bool IsPolicyUpdate()
	{
		// 更新期間は48時間
		if(GuildDataManager.GetGuildData().GetGuildPolicyUpdateDateTime() == new System.DateTime(0))
		{
			// データがなければ常に関係ない
			return false;
		}
		
		// DateTime(0) marks a missing date, which never counts as recent. Otherwise the policy
		// counts as recent for fewer than 48 hours: 47.5 hours returns true, exactly 48 returns
		// false.
		return ((NetworkAPI.GetServerTime() - GuildDataManager.GetGuildData().GetGuildPolicyUpdateDateTime()).TotalHours < CONST_UPDATE_FIND_TIME);
	}

	/// <summary>
	/// The mission number is stored as transfer data and the battle status is updated before the
	/// move to the guild battle menu.
	/// </summary>
	private void GuildBattleMissionStart(int mission_num)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GuildBattleMissionNumber", mission_num);
		GuildDataManager.UpdateBattleStatus(GuildBattleMissionDataCreator.GetDataBattleStatus());
		this.ScreenTransitions(SceneManager.eScreenState.GuildBattleMenu, true, false);
	}

	
	// ========================================================================
	// クリック処理
	// ========================================================================

	/// <summary>
	/// リストボタン
	/// </summary>
	public void OnClickList()
	{
		OokamiSoundManager.PlaySeOk();
		OnTransitions(SceneManager.eScreenState.GuildMenuGuildActivityList);
	}

	/// <summary>
	/// ギルドバトルボタン
	/// </summary>
	public void OnClickGuildBattle()
	{
		OokamiSoundManager.PlaySeOk();
		// Opens a layer built from the guild data instead of changing screens.
		ApplicationLayerManager.Open(GuildDataManager.GetGuildData().GetApplicationLayerObject());
	}

	/// <summary>
	/// ギルドメンバー
	/// </summary>
	public void OnClickGuildMember()
	{
		OokamiSoundManager.PlaySeOk();
		OnTransitions(SceneManager.eScreenState.GuildMenuGuildMember);
	}

	/// <summary>
	/// 部隊構成
	/// </summary>
	public void OnClickCorpsOrganization()
	{
		OokamiSoundManager.PlaySeOk();
		OnTransitions(SceneManager.eScreenState.GuildMenuCorpsOrganization);
	}
	
	/// <summary>
	/// ガーデンサポート
	/// </summary>
	public void OnClickGardenSupport()
	{
		OokamiSoundManager.PlaySeOk();
		OnTransitions(SceneManager.eScreenState.GuildMenuGardenSupport);
	}

	/// <summary>
	/// ギルド管理
	/// </summary>
	public void OnClickGuildManager()
	{
		OokamiSoundManager.PlaySeOk();
		OnTransitions(SceneManager.eScreenState.GuildMenuGuildManager);
	}
	
	
	/// <summary>
	/// ランキングボタン
	/// </summary>
	public void OnClickRanking()
	{
		OokamiSoundManager.PlaySeOk();
		// The ranking layer is built with this screen's number.
		ApplicationLayerManager.Open(GuildDataManager.GetRankingApplicationLayerObject(m_ScreenNo));
	}

	/// <summary>
	/// ギルドチャットボタン
	/// </summary>
	public void OnClickChat()
	{
		OokamiSoundManager.PlaySeOk();
		OnTransitions(SceneManager.eScreenState.GuildMenuChat);
	}

	/// <summary>
	/// スケジュールボタンボタン
	/// </summary>
	public void OnClickSchedule()
	{
		OokamiSoundManager.PlaySeOk();
		OnTransitions(SceneManager.eScreenState.GuildMenuGuildBattleSchedule);
	}

	/// <summary>
	/// Unlike the mission dialog in OnSetup, this one always starts from ElementaryFirst and passes
	/// no finish callback.
	/// </summary>
	public void OnClickMission()
	{
		OokamiSoundManager.PlaySeOk();

		int mission_point = GuildDataManager.GetMissionProgress();

		SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleMissionDialog(mission_point, GuildBattleMissionStart, GuildBattleConst.eMissionList.ElementaryFirst, null);
	}
	
	public void OnClickBattlePolicy()
	{
		OokamiSoundManager.PlaySeOk();
		ShowArcanaDetailDialog();
	}

	/// <summary>
	/// Used as the yes callback of the tutorial started by StartTutorial.
	/// </summary>
	public void OnClickTutorialCorpsYes()
	{
		OnTransitions(SceneManager.eScreenState.GuildMenuCorpsOrganization);
	}
}
