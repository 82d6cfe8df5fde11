/*
 * Runs the title screen: an intro sequence, the button layout, and the start, account-takeover and
 * help flows. Start begins the background alpha tween. Its completion, or a skip, reaches
 * ScrollEnd, which reveals the logos and fades in the sub-logo once. Skip, fade-in and voice
 * playback share flags, so each visible step happens once even when several paths reach it. Game
 * start either checks for a new user or logs in; login then picks the next screen from saved
 * state, and OnTransition fades out, reloads masters and switches screens. Takeover runs the
 * code/password dialog, then LoginPw, an optional gacha confirmation, a repeated transfer
 * download, push settings and a success popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// タイトルメインメニュー
/// </summary>
public class TitleMainMenu : OokamiBaseMenu
{
	private const int CODE = 0;
	private const int PASS = 1;

	private const int TITLE_BG_WIDTH		= 640;
	private const int TITLE_BG_HEIGHT		= 1136;
	private const int TITLE_BG_INIT_NUM		= 3;
	private const int TITLE_BG_COUNT		= 9;
	private const int TITLE_SCROLL_STOP		= 0;
	private const float SECOND_MOVE			= 200;
	private const float START_SCALE_RATE	= 1.5f;
	private const float END_SCALE_RATE		= 1.0f;
	private const float SCALE_TIME			= 5.0f;
	/// <summary>
	/// START_FADE_ALPHA and END_FADE_ALPHA are the from and to values of the background alpha tween
	/// in StartBackGroundAnimation; OnTransition also passes END_FADE_ALPHA as the target value of
	/// the screen fade.
	/// </summary>
	private const float START_FADE_ALPHA	= 0.1f;
	private const float END_FADE_ALPHA		= 1.0f;
	/// <summary>
	/// Name given to the background tween so iTween can identify it on m_TitleBg.
	/// </summary>
	private const string ANIM_TITLE_BG_SCROLL = "TitleBgScrollAnimation";
	/// <summary>
	/// CheckBGNumber strips this prefix and ".png" from an image name to read the image's number.
	/// </summary>
	private const string TITLE_BG_NAME = "title_tex_bg";
	// データ引き継ぎ引数タグ
	private const string TRANSFER_DATA_TAG = "IssuanceCodeCompleteMenu";

	/// <summary>
	/// These two values give the folder and name of the locally stored title call;
	/// PlayTitleCallVoice uses it for the princess voice and as the fallback when the leader's
	/// voice is not playing.
	/// </summary>
	private const string VOICE_TITLE_NAME = "titleVoice";
	private const string VOICE_TITLE_FOLDER = "title";

	/// <summary>
	/// This value has two uses: the background fade lasts this many seconds, and OnClickSkip passes
	/// it as the normalized start time, so the skipped animation resumes 60% of the way into the
	/// clip.
	/// </summary>
	const float m_adjustmentValue = 0.6f;

	/// <summary>
	/// OnEnable reads this static flag and clears it, so one setting triggers one pause/resume
	/// pulse on the banner handler.
	/// </summary>
	public static bool s_IsTitleNoahBanner = false;


	// ゲーム起動時LOGO
	// BG-Object
	[SerializeField] private GameObject m_BgObject;
	// BackGround-Object
	[SerializeField] private GameObject m_TitleBg;
	// Title-LOGO
	[SerializeField] private GameObject m_TitleLogo;
	// Title
	[SerializeField] private GameObject m_TitleObject;
	// スキップボタン
	[SerializeField] private GameObject m_BtnSkip;

	// Touch START
	[SerializeField] private GameObject m_TouchToStart;
	// ヘルプボタン
	[SerializeField] private UIButton m_BtnHelp;
	/// <summary>
	/// Start shows exactly one of help or inherit at x = -125 and puts policy at x = 125;
	/// UserLoginFailed can switch help back to inherit.
	/// </summary>
	[SerializeField] private UIButton m_BtnInherit;
	[SerializeField] private UIButton m_BtnPolicy;

	// 非プレイヤー操作のオブジェクトRoot
	[SerializeField] private GameObject m_rootInfo;

	// タイトル背景-Texture
	[SerializeField] private UITexture m_TitleBgTexture;
	// タイトルロゴ-Texture
	[SerializeField] private UITexture m_TitleLogoTexture;

	// サブロゴ-Texture
	[SerializeField] private UITexture m_subLogo;

	// タッチズスタート表示 setさせる
	[SerializeField] private UISprite m_sprTouchStart;

	[SerializeField] private GameObject m_objNonStandard;
	/// <summary>
	/// Start deactivates every entry when IsSpecNotEnough reports under 1500 MB of system memory.
	/// </summary>
	[SerializeField] private GameObject[] m_objNonStandardParts;

	// タイトルアニメ-Animator
	[SerializeField] private Animator m_titleAnimator;
	// オオカミ-Object
	[SerializeField] private GameObject m_titleMainAnimUnit;
	// タイトルロゴ-Object
	[SerializeField] private GameObject m_titleMainAnimLogo;

	/// <summary>
	/// Parent under which EndAnimation starts the logo brightness effect.
	/// </summary>
	[SerializeField] private GameObject m_logoEffBase;
	/// <summary>
	/// NoahBannerAdjust sets this object's Y to the banner height and raises m_TitleBottomRoot by
	/// the same amount, so the start button and bottom row sit above the banner.
	/// </summary>
	[SerializeField] private GameObject m_TitleGameStart;
	[SerializeField] private GameObject m_TitleBottomRoot;

	// private
	private bool m_SkipFlag = false;
	/// <summary>
	/// Records whether the title image master was created, so ResourceRelease releases only a
	/// master that exists; GetBgRandomFullPath also uses it to pick master lookup over the
	/// directory scan.
	/// </summary>
	private bool	m_isTitleMaster = false;
	/// <summary>
	/// When true, ResourceRelease also releases the title character master.
	/// </summary>
	private bool	m_isTitleCharMaster = false;
	/// <summary>
	/// Download list returned by the takeover login; every retry of the transfer download reuses
	/// this same list.
	/// </summary>
	private List<object> m_DownloadList = null;
	/// <summary>
	/// Background resource kept after a successful load so ResourceRelease can release it when the
	/// menu is destroyed.
	/// </summary>
	private ResourceObj m_resTitleBg;

	/// <summary>
	/// Code and password are held between the takeover dialog callback and the Yes answer that runs
	/// SendLoginPw.
	/// </summary>
	private string m_InheritCode = string.Empty;
	private string m_InheritPass = string.Empty;


	//イメージによってスケール値を変えて見た目を調整
	private float  m_fLogoScaleValue = 1f;
	/// <summary>
	/// End value of the sub-logo alpha tween in FeedInSubLogo; m_fLogoScaleValue only receives the
	/// scale of the chosen master row.
	/// </summary>
	private float  m_SLogoScaleValue = 1f;

	/// <summary>
	/// Stays true when the player's leader unit id is 0; LoadTitleVoice clears it, and
	/// PlayTitleCallVoice then tries the leader's voice first.
	/// </summary>
	private bool isPrincessVoice = true;
	/// <summary>
	/// Set after the first call so PlayTitleCallVoice plays once, though both EndAnimation and the
	/// delayed coroutine reach it.
	/// </summary>
	private bool isTitleVoice = false;
	/// <summary>
	/// Handle filled by VoiceManager.PlayVoice and passed to IsPlayingVoice to decide on the local
	/// fallback.
	/// </summary>
	private HANDLE m_TitleVoiceHandle;

	/// <summary>
	/// EndAnimation replaces this with the logo effect it starts; ResourceRelease destroys whatever
	/// is held here.
	/// </summary>
	private BaseUIEffectController m_EffectFlash = new BaseUIEffectController();

	/// <summary>
	/// Makes FeedInSubLogo start its tween once; OnClickSkip clears it so the short skip tween can
	/// replace a slow one that is still waiting.
	/// </summary>
	private bool m_IsOnceFeedIn = false;
	/// <summary>
	/// True once the sub-logo alpha is above zero; from then on OnClickSkip does nothing.
	/// </summary>
	private bool m_IsSublogFeedInStart = false;

	/// <summary>
	/// Filled in the issuance-code dialog callback and read again by the mail callback to build the
	/// message.
	/// </summary>
	private TransferData m_Data;

	/*==============================================================*/
	/*  public                                                      */
	/*==============================================================*/

	/// <summary>
	/// 引き継ぎ情報保存メソッド
	/// </summary>
	public static void SetTransferData(string transfer_code, string transfer_end_date, string user_password)
	{			
		// Stores the issued code, expiry and password under TRANSFER_DATA_TAG;
		// OnClickTitleIssuanceCode reads them back from SceneManager when its dialog button is
		// pressed.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(TRANSFER_DATA_TAG, new TransferData(transfer_code, transfer_end_date, user_password));
	}

	private void Awake()
	{
		// The screen number must be set before it is added to the preload list that BaseMenuStart
		// in Start works on.
		SetScreenNo(SceneManager.eScreenState.TitleMainMenu);
		m_PreLoadList.Add(m_ScreenNo);

		// The logo is positioned in Awake from the screen height, before the first frame is drawn.
		SettingPosLogo();
	}

	private void Start()
	{
		// Runs before the intro starts so isPrincessVoice is decided, and leader voice resources
		// are requested, before any call can play.
		LoadTitleVoice();
		BaseMenuStart();

		//ラベル
		OokamiUtil.SetLabelOutlineS(m_Labels[0], TextGetter.Get(TextGetter.eTag.TitleInherit_Title),  UtilColor.White, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelOutlineS(m_Labels[1], TextGetter.Get(TextGetter.eTag.TitleTrouble_BtnText), UtilColor.White, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelOutlineS(m_Labels[2], TextGetter.Get(TextGetter.eTag.TitleTermsOfService_BtnText), UtilColor.White, UtilColor.GreenOutLine);

		OokamiUtil.SetLabelShadowS(m_Labels[3], TextGetter.Get(TextGetter.eTag.TitelCopyright), UtilColor.White, UtilColor.Shadow);
		// m_Labels must hold at least six entries in this order; label 4 shows the invitation
		// code, and label 5 shows "Ver" followed by the app version, e.g. "Ver1.2.0".
		OokamiUtil.SetLabelShadow (m_Labels[4], SingletonMonoBehaviour<PlayerManager>.Instance.GetInvitationCode(), 18, UtilColor.White, UtilColor.BlackOutLine);
		string strAppVer = OokamiUtil.GetAppVersion();

		OokamiUtil.SetLabelShadow(m_Labels[5], string.Format("Ver{0}", strAppVer), 18, UtilColor.White, UtilColor.BlackOutLine);


		string LoginHash = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();
		// A null or empty login hash means no account on this device, so inherit is offered in
		// place of help; with a hash, help replaces inherit.
		if (LoginHash == null || LoginHash == string.Empty) {
			m_BtnHelp.gameObject.SetActive(false);
			m_BtnInherit.transform.SetPosX(-125);
			m_BtnPolicy.transform.SetPosX(125);
		} else {
			m_BtnHelp.transform.SetPosX(-125);
			m_BtnInherit.gameObject.SetActive(false);
			m_BtnPolicy.transform.SetPosX(125);
		}

		//NoahBannerのサイズ取得をするためにメソッドに書き出し

		StartCoroutine(NoahBannerAdjust());

		// Starts the looping alpha flash on the touch-to-start sprite; FeedInSubLogo restarts it
		// after a skip.
		StartLabelFlash();

		StartBackGroundAnimation();
		// On devices under 1500 MB the extra parts are hidden here, and OnClickGameStart refuses
		// to proceed.
		if (IsSpecNotEnough() == true) {
			for (int i = 0; i < m_objNonStandardParts.Length; i++) {
				m_objNonStandardParts[i].SetActive(false);
			}
		}
	}

	private IEnumerator NoahBannerAdjust()
	{
		// The banner size is queried one frame after Start.
		yield return null;
		//NoahBanner-Size
		Vector2 vec2 = NoahUnity.Noah.Instance.GetBannerSize(NoahUnity.Noah.BannerSize.BANNER_320x100);
		// The banner height is converted from display pixels to game units. If it converts to 80
		// units, the start button is set to Y 80 and the bottom root is raised by 80 from its
		// current position.
		float noahBannerSizeY = Configuration.DisplayToGame(vec2.y);
		m_TitleGameStart.transform.SetPosY(noahBannerSizeY);
		m_TitleBottomRoot.transform.localPosition = new Vector3(m_TitleBottomRoot.transform.localPosition.x, m_TitleBottomRoot.transform.localPosition.y + noahBannerSizeY, m_TitleBottomRoot.transform.localPosition.z);

	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		// Releases the background resource, any created masters and the logo effect.
		ResourceRelease();
	}

	void OnEnable()
	{
		// The flag is cleared before the coroutine starts, so later enables do nothing until it is
		// set again.
		if (s_IsTitleNoahBanner) {
			s_IsTitleNoahBanner = false;
			StartCoroutine(ConnectAndCommitCoroutine());
		}
	}

	private IEnumerator ConnectAndCommitCoroutine()
	{
		// Sends a paused state to the handler, waits one frame, then sends resumed.
		NoahUnity.OokamiNoahHandler.Instance.OnApplicationPause(true);
		yield return null;

		NoahUnity.OokamiNoahHandler.Instance.OnApplicationPause(false);
	}

	/// <summary>
	/// ゲームスタートボタンクリック
	/// </summary>
	public void OnClickGameStart()
	{
		// Low-memory devices get an error sound, a popup and a tracking event, and no network call
		// is made.
		if(IsSpecNotEnough() == true) {
			OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error,0.0f,0.0f);

			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			string.Empty,
			TextGetter.Get(TextGetter.eTag.Spec_Not_Enough_Text),
			null,
			null,
			BaseDialog.eTextAnchor.Left,
			false);
		SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventTopMemoryShortage();
		} else {
			OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Title_Start,0.0f,0.0f);

			string LoginHash = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();

			// Records that start was tapped before either API call is sent.
			SingletonMonoBehaviour<PlayerManager>.Instance.m_tapStartFlag = true;
			// An empty login hash goes to the user check, whose success enters the tutorial;
			// otherwise login runs and UserLoginSuccess chooses the next screen.
			if(LoginHash == null || LoginHash == string.Empty)
			{
				StartUserCheck();
			}
			else
			{
				StartUserLogin();
			}
		}
	}

	/// <summary>
	///	タイトルアニメスキップボタンクリック
	/// </summary>
	public void OnClickSkip()
	{
		// Skip is refused after a first skip, and once the sub-logo fade-in has visibly begun.
		if(m_SkipFlag || m_IsSublogFeedInStart)
		{
			return;
		}

		// Plays the title clip at four times speed from 60% of its length; EndAnimation sets the
		// speed back to 1.
		m_titleAnimator.speed = 4;
		m_titleAnimator.Play(Animator.StringToHash("title_test"), 0, m_adjustmentValue);
		// With m_SkipFlag set, the next TitleMoveHandler update calls ScrollEnd, and each later
		// update keeps the background at full alpha.
		m_SkipFlag = true;
		m_IsOnceFeedIn = false;
		// Runs the skip branch of FeedInSubLogo now; when ScrollEnd later calls it again, it
		// returns early because this call sets m_IsOnceFeedIn.
		FeedInSubLogo();
	}

	/// <summary>
	/// 攻略ヘルプのキャッシュクリアボタンクリック
	/// </summary>
	public void OnClickDebugCacheDelete()
	{
		OokamiSoundManager.PlaySeOk (0.0f);
		// The Yes callback deletes downloaded data, shows a done popup and returns true; No has no
		// callback.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
		string.Empty,
		"キャッシュをクリアしますか？",
		() => {
			SingletonMonoBehaviour<DownloadManager>.Instance.DownloadDataDelete();
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			string.Empty,
			"キャッシュをクリアしました。",
			null,
			null,
			BaseDialog.eTextAnchor.Center,
			false);
			return true;
		},
		null,
		BaseDialog.eTextAnchor.Center);

	}

	public void OnClickInherit()
	{
		OokamiSoundManager.PlaySeOk (0.0f);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowDataTakeoverPopup(new InputTextDataTakeoverDialog.Callback(OnCallbackDataTakeover));
	}

	/// <summary>
	/// データ引き継ぎ入力コールバック
	/// </summary>
	/// <param name="code">引き継ぎコード</param>
	/// <param name="password">パスワード</param>
	private bool OnCallbackDataTakeover(string code, string password)
	{
		// Each empty field shows a prompt naming that field and returns false; both must be filled
		// before a confirmation is shown.
		if(string.IsNullOrEmpty(code) == true) {
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				TextGetter.Get(TextGetter.eTag.TitleInherit_TitleCode) + "を記入してください。",
				null,
				null,
				BaseDialog.eTextAnchor.Center,
				false
			);
			return false;
		}
		if(string.IsNullOrEmpty(password) == true) {
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				TextGetter.Get(TextGetter.eTag.TitleInherit_TitlePass) + "を記入してください。",
				null,
				null,
				BaseDialog.eTextAnchor.Center,
				false
			);
			return false;
		}

		// Kept for SendLoginPw, which runs only when the player answers Yes in the confirmation
		// popup.
		m_InheritCode = code;
		m_InheritPass = password;
		string message = TextGetter.Get(TextGetter.eTag.TitleInherit_Confirm) + TextGetter.Get(TextGetter.eTag.TitleInherit_Desc);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			TextGetter.Get(TextGetter.eTag.TitleInherit_Title),
			message,
			SendLoginPw,
			BaseDialog.eTextAnchor.Left
		);
		return true;
	}

	private bool SendLoginPw()
	{
		// The indicator shown here is closed by FailedSendInput on failure, or by DownloadFinish
		// once the download succeeds.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
		NetworkAPI_LoginPw api = new NetworkAPI_LoginPw();
		api.Run(m_InheritCode, m_InheritPass
			, new Action<NetworkAPI_Base>(this.SuccessSendInput)
			, new Action<NetworkAPI_Base>(this.FailedSendInput));
		return true;
	}
					
	private void SuccessSendInput(NetworkAPI_Base api)
	{
		m_DownloadList = ((NetworkAPI_LoginPw)api).m_DownloadList;

		// A redo flag of 0 goes straight to the transfer download; any other value first confirms
		// the pending gacha by its redo id and downloads afterwards.
		if (((NetworkAPI_LoginPw)api).GetReDoFlag() == 0)
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferDownloadList( DownloadFinish, null, m_DownloadList, MasterDownloader.eDownLoadStatus.All );
		}
		else
		{
			SendConfirmedGacha( ((NetworkAPI_LoginPw)api).GetReDoId(), ConnectEndConfirmedGachaPW );
		}
	}

	private void OnSuccessPushGetSetting(NetworkAPI_Base api)
	{
		// Last step of the takeover: the success popup's button runs TransferCompleteCallback,
		// which closes the indicator.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			TextGetter.Get(TextGetter.eTag.TitleInherit_Title),
			TextGetter.Get(TextGetter.eTag.TitleInherit_Success),
			new Func<bool>(TransferCompleteCallback),
			null,
			BaseDialog.eTextAnchor.Center,
			false
			);
	}

	/// <summary>
	/// 確定ガチャ実行
	/// </summary>
	private void SendConfirmedGacha(int gacha_id, Action<NetworkAPI_Base> onConnectEnd)
	{
		NetworkAPI_GachaConfirmed api = new NetworkAPI_GachaConfirmed ();
		// The same callback handles success and failure; ConnectEndConfirmedGachaPW tells them
		// apart by IsError and the result code.
		api.Run (gacha_id, onConnectEnd, onConnectEnd
		);

	}

	private void ConnectEndConfirmedGachaPW( NetworkAPI_Base api )
	{
		// Only an error with result code -1 is retried; success or any other error code goes on to
		// the transfer download.
		if( api.IsError() && api.GetResCode() == -1 )
		{
			api.Retry();
		}
		else
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferDownloadList( DownloadFinish, null, m_DownloadList, MasterDownloader.eDownLoadStatus.All );
		}
	}

	private void FailedSendInput(NetworkAPI_Base api)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	/// <summary>
	/// A failed download requests the same list again with this method as its callback, so the
	/// download repeats until it succeeds.
	/// </summary>
	public void DownloadFinish( bool isSuccess )
	{
		if ( isSuccess )
		{
			SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
			// Clearing this flag means a later login no longer takes UserLoginSuccess's
			// DataDownloadMenu branch.
			SingletonMonoBehaviour<PlayerManager>.Instance.IsDownloadFlag = false;
			//Pushのデータをもらってない引き継ぎ対策
			NetworkAPI_PushGetSetting api = new NetworkAPI_PushGetSetting();
			api.Run(
				new Action<NetworkAPI_Base>(this.OnSuccessPushGetSetting)
			);
		}
		else
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferDownloadList( DownloadFinish, null, m_DownloadList, MasterDownloader.eDownLoadStatus.All );
		}
	}

	public bool TransferCompleteCallback()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
		return true;
	}

	public void OnClickPolicy()
	{
		OokamiSoundManager.PlaySeOk (0.0f);
		// The agreement page URL carries the OS type as its only parameter.
		string URL = WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.MentionAgreement, new string[] { Util.GetOSType().ToString() });

		ApplicationLayerManager.OpenUrlFullWithCloseBar(URL);
	}

	/// <summary>
	/// ヘルプボタン実行処理
	/// </summary>
	public void OnClickHelp()
	{
		OokamiSoundManager.PlaySeOk (0.0f);
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		// The help dialog's button index goes to OnClickTitleHelp.
		entity.btnFunc = new DialogCallback(OnClickTitleHelp);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TitleHelp, entity);
	}

	/// <summary>
	/// ユーザー存在確認APIを呼ぶ
	/// </summary>
	private void StartUserCheck()
	{
		// The tap guard blocks input until UserCheckSuccess or UserCheckFailed closes it.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard(null);
		NetworkAPI_UserCheck api = new NetworkAPI_UserCheck();
		api.Run(new Action<NetworkAPI_Base>(UserCheckSuccess), new Action<NetworkAPI_Base>(UserCheckFailed));
	}

	/// <summary>
	/// ログインAPIを呼ぶ
	/// </summary>
	private void StartUserLogin()
	{
		NetworkAPI_UserLogin api = new NetworkAPI_UserLogin();
		api.Run(new Action<NetworkAPI_Base>(UserLoginSuccess), new Action<NetworkAPI_Base>(UserLoginFailed));
	}

	/// <summary>
	/// 画面遷移する前にゲーム初期化を行う
	/// </summary>
	/// <param name="screen"></param>
	/// <returns></returns>
	private IEnumerator OnTransition(SceneManager.eScreenState screen)
	{
		// Cleared by the fade callback; the loop yields one frame at a time until the screen is
		// fully faded out.
		bool isFadeWait = true;
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);

		//ScreenFadeViewのカメラとテクスチャを全部のせて、カメラのFadeの値を0.0から1.0へ変更して真っ暗にする
		//ScreenFadeViewはFadeの値以外は何もしません
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(true, false, () => { isFadeWait = false; }, END_FADE_ALPHA, false);

		//フェード完了まで待つ
		while (isFadeWait)
		{
			yield return null;
		}

		// MyPageMenu releases all masters and starts a partial load on SceneManager, which
		// outlives this menu. Story, tutorial scenario, gacha result and quest release and reload
		// everything. Other screens keep the loaded masters.
		switch (screen)
		{
		case SceneManager.eScreenState.MyPageMenu : 
			//一度全部解放のあとMyPageMenuのみのLoadをする
			 
			MasterLoadManager.AllRelease();
			SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine( MasterLoadManager.PartLoadMypage(false));
			break;
		case SceneManager.eScreenState.StoryMenu :
		case SceneManager.eScreenState.TutorialScenarioMenu :
		case SceneManager.eScreenState.GachaResultMenu :
		case SceneManager.eScreenState.QuestMenu :	
			MasterLoadManager.AllRelease();
			MasterLoadManager.AllLoad(false);
			break;
		}

		//次のScreen生成
		ScreenTransitions(screen, true);
		yield return null;

		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	/// <summary>
	/// プッシュ通知登録API
	/// </summary>
	private void RegistPush()
	{
		// Sends the user id and the push setting as 1 or 0.
		MyUserData mud = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		
		NetworkAPI_PushRegistPushFlag api = new NetworkAPI_PushRegistPushFlag();
		
		Hashtable ht = new Hashtable();
		ht["usr_user_id"] = mud.UserId;
		ht["push_flag"] = (SingletonMonoBehaviour<PlayerManager>.Instance.GetPlayerConfigData().IsPush ? 1 : 0);
		
		api.Run(ht, false, null, null, false, string.Empty, null, null, true);
	}

	private void ResourceRelease()
	{
		if( m_resTitleBg != null )
		{
			// The texture reference is cleared before the resource that owns it is released.
			m_TitleBgTexture.mainTexture = null;
			m_resTitleBg.Release();
			m_resTitleBg = null;
		}

		if( m_isTitleMaster )
		{
			MasterBase<MasterTitleImg, MasterTitleImg.MasterTitleImgData>.Release();
		}

		if( m_isTitleCharMaster )
		{
			MasterBase<MasterTitleCharImg, MasterTitleCharImg.MasterTitleCharImgData>.Release();
		}

		if(m_EffectFlash != null)
		{
			EffectDestroy(m_EffectFlash);
		}
	
	}

	void EffectDestroy(BaseUIEffectController controller)
	{	
		if( controller != null )
		{
			// The object is deactivated first because Destroy only takes effect at the end of the
			// frame.
			controller.gameObject.SetActive( false );
			
			GameObject.Destroy(controller.gameObject);
		}
	}

	//UserLogin
	private void UserLoginSuccess(NetworkAPI_Base api)
	{
		// 利用規約ダイアログの表示
		if(api.TosData != null)
		{
			// A terms-of-service update shows its dialog and stops here, with no screen change.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTosDialog(api.TosData);
			return;
		}

		string filePath = Util.MakeDocumentPath(OokamiConst.QUEST_SAVE_FILE_NAME);

		// 低スペック端末で通信エラー等からガチャレスポンスが返ってこなく、やり直しした場合の処理
		if (((NetworkAPI_UserLogin)api).GetReDoFlag() == 1)
		{
			Dictionary<string, object> responseDict;

			// A saved file that parses as a full response loads all masters and goes straight to
			// gacha results.
			if( FileManager.IsFileExists(Util.MakeDocumentPath(OokamiConst.GACHA_EXEC_RESPONSE)) == true
			&& NetworkAPI_GachaExec.GetTmpObject(OokamiConst.GACHA_EXEC_RESPONSE, out responseDict) == true )
			{
				MasterLoadManager.AllLoad(false);

				if(ParseGachaResponseData( responseDict ))
				{
					SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnTransition(SceneManager.eScreenState.GachaResultMenu));
					return;
				}
			}

			// Otherwise saved data that passes CheckRequestData is sent again. If it fails that
			// check, no call is made and the method returns.
			if(NetworkAPI_GachaExec.GetTmpObject(OokamiConst.GACHA_EXEC_RESPONSE, out responseDict))
			{
				if( ParseGachaResponseData( responseDict, false ) )
				{
					NetworkAPI_GachaExec api_exec = new NetworkAPI_GachaExec();

					int currencyCd = DataGetter.GetDictDataIntZ(responseDict, "currency_cd");
					int currencyId = DataGetter.GetDictDataIntZ(responseDict, "currency_id");
					int mstGachaId = DataGetter.GetDictDataIntZ(responseDict, "mst_gacha_id");

					Dictionary<string, object> requestCombi = DataGetter.GetDictData<Dictionary<string, object>>(responseDict, "result");

					Hashtable ht = new Hashtable();
					// Four request fields are copied from the saved "result" entry; its "rth"
					// value is passed separately as the request ticket.
					ht["usr_user_id"]		= requestCombi["usr_user_id"];
					ht["continuity_flag"]	= requestCombi["continuity_flag"];
					ht["mst_gacha_id"]		= requestCombi["mst_gacha_id"];
					ht["redo_flag"]			= requestCombi["redo_flag"];

					string requestTicket = DataGetter.GetDictData<string>(requestCombi, "rth");

					MasterLoadManager.AllLoad(false);

					api_exec.Run(ht, false,
						execApiRes => {
							SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnTransition(SceneManager.eScreenState.GachaResultMenu));
						},
						execApiRes => {
							// Error 140 clears the redo flag and re-enters this method, which
							// takes the normal routing; other error codes take no action in this
							// callback.
							if(execApiRes.GetResCode() == NetworkAPI_BaseErrorConst.ERROR_140)
							{
								((NetworkAPI_UserLogin)api).SetReDoFlag(0);
								UserLoginSuccess(api);
							}
						},
						currencyCd,
						currencyId,
						mstGachaId,
						requestTicket
					);
				}
			}
			else
			{
				// ガチャ確定
				int gacha_id = ((NetworkAPI_UserLogin)api).GetReDoId();
				NetworkAPI_GachaConfirmed api_confirmed = new NetworkAPI_GachaConfirmed();
				// Success, or any error other than -1, clears the redo flag and re-enters this
				// method for normal routing; -1 retries the confirmation.
				api_confirmed.Run(gacha_id,
					confirmedRes => {
					((NetworkAPI_UserLogin)api).SetReDoFlag(0);
					UserLoginSuccess(api);
				},
					confirmedRes => {
					if(confirmedRes.GetResCode() == -1)
					{
						confirmedRes.Retry();
					}
					else
					{
						((NetworkAPI_UserLogin)api).SetReDoFlag(0);
						UserLoginSuccess(api);
					}
				}
				);
			}
			return;
		}

		SceneManager.eScreenState screen;
		// クエストを進行中で、ゲームを終了した場合はクエスト画面へ	
		// ガチャレスポンスが返ってきて、画面の遷移処理に行く前にアプリを閉じて、
		// スタートすると、進行中クエストが存在して、ガチャレスポンスから３次元配列
		// に入った処理がいれていないと、３次元配列エラーになる為ガチャerrorを退去
		// して、クエストからはじまるように
		if (FileManager.IsFileExists(filePath) || FileIO.IsFileExists(Util.MakeDocumentPath(OokamiConst.QUESTSTART_SAVE_FILE_NAME))) 
		{
			PlayerManager.IsQuestRestart = true;
			screen = SceneManager.eScreenState.QuestMenu;
		}
		else if (PlayerPrefs.HasKey(OokamiConst.SINGLE_BATTLE_ROOM_ID))
		{
			// Room id and a resume flag are handed to the single battle screen through
			// SceneManager transfer data.
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("SingleBattleRoomId",PlayerPrefs.GetInt(OokamiConst.SINGLE_BATTLE_ROOM_ID));
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("SingleBattleSaveStart",true);
			screen = SceneManager.eScreenState.SingleBattleMenu;
		}
		else if (SingletonMonoBehaviour<TutorialManager>.Instance.PlayTutorialState())
		{
			// The exact-match check comes before the range checks, so RecvGrinderSoulAndStaminaMax
			// always goes to MyPageMenu. Indexes at or above SelectStoryMainPart1 go to download;
			// indexes at or below RecvGrinder skip the tutorial on the server and return; anything
			// else goes to MyPageMenu.
			if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex == (int)TutorialManager.eTutorialState.RecvGrinderSoulAndStaminaMax)
			{
				screen = SceneManager.eScreenState.MyPageMenu;

			}
			else if(SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex >= (int)TutorialManager.eTutorialState.SelectStoryMainPart1)
			{
				screen = SceneManager.eScreenState.DataDownloadMenu;
			}
			else if(SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex <= (int)TutorialManager.eTutorialState.RecvGrinder)
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.TutorialSkip, TutorialSkipSuccess, TutorialSkipFailed);
				return;
			}
			else
			{
				screen = SceneManager.eScreenState.MyPageMenu;
			}
		}
		else
		{
			if ( SingletonMonoBehaviour<PlayerManager>.Instance.IsDownloadFlag == true )
			{
				screen = SceneManager.eScreenState.DataDownloadMenu;
			}
			else
			{
				screen = SceneManager.eScreenState.MyPageMenu;
			}
		}

		// Every path that reaches this point registers the push flag before the transition.
		RegistPush();

		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnTransition(screen));
	}

	private void TutorialSkipSuccess(NetworkAPI_Base api)
	{
		// The index is set to SelectStoryMainPart1 and saved, so the next login takes the download
		// branch instead of skipping again.
		SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex = (int)TutorialManager.eTutorialState.SelectStoryMainPart1;
		SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();

		RegistPush();

		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnTransition(SceneManager.eScreenState.DataDownloadMenu));
	}

	private void TutorialSkipFailed(NetworkAPI_Base api)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			string.Empty,
			TextGetter.Get("PopupMessage_ErrorConnectRetry"),
			() => {
				// The retry button resends the same tutorial-skip request; its result comes back
				// to TutorialSkipSuccess or here.
				api.Retry();
				return true;
			},
			TextGetter.Get("PopupBtn_ErrorRetry"),
			BaseDialog.eTextAnchor.Center,
			false
		);
	}

	private void UserLoginFailed(NetworkAPI_Base api)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();

		// Error 114 hides help and shows inherit in help's place at x = -125, so the player can
		// take over an account.
		if (api.GetResCode() == NetworkAPI_BaseErrorConst.ERROR_114) {
			m_BtnHelp.gameObject.SetActive(false);
			m_BtnInherit.gameObject.SetActive(true);
			m_BtnInherit.transform.SetPosX(-125);
		}
	}

	private void UserCheckSuccess(NetworkAPI_Base api)
	{
		// Marks a new user as in tutorial; TutorialManager then performs the transition from this
		// screen.
		SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial = true;
		SingletonMonoBehaviour<TutorialManager>.Instance.ScreenTransitions(m_ScreenNo);
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
	}

	private void UserCheckFailed(NetworkAPI_Base api)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
	}

	/// <summary>
	/// タイトルアニメの終了処理
	/// </summary>
	private void EndAnimation()
	{
		// Ends the intro: hides skip, shows the title object, sets animator speed back to 1 after
		// a skip, starts the logo brightness effect and plays the call.
		m_BtnSkip.SetActive(false);
		m_TitleObject.SetActive(true);
		SingletonMonoBehaviour<TutorialManager>.Instance.PlayTutorialState();
		m_titleAnimator.speed = 1;

		m_EffectFlash = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_logoEffBase, EffectManager.e2DEffectCode.TitleLogoBlight, default(Vector3));

		//コールの再生
		PlayTitleCallVoice();
	}

	/// <summary>
	/// タッチスタートのチラチラ生成
	/// </summary>
	private void StartLabelFlash()
	{
		// Alpha runs 0 to 1 over one second and back, looping. iTween calls "UpdateHandler" by
		// name on this object, so renaming that method stops the flash.
		Hashtable hash = new Hashtable ();
		hash.Add ("from", 0.0f);
		hash.Add ("to", 1.0f);
		hash.Add ("time", 1.0f);
		hash.Add ("delay", 0.01f);
		hash.Add ("looptype", iTween.LoopType.pingPong);
		hash.Add ("onupdate", "UpdateHandler");

		iTween.ValueTo (gameObject, hash);
	}

	private void UpdateHandler(float value)
	{
		m_sprTouchStart.alpha = value;
	}

	/// <summary>
	/// 背景アニメ開始
	/// </summary>
	private void StartBackGroundAnimation()
	{
		// Resets the skip flag and hides the logos before the background fade begins.
		ScrollStart();

		//ここから背景処理(ランダム＆マスタで差し替え)
		try
		{
			//タイトル画像マスターの生成

			m_isTitleMaster = FileManager.IsFileExists(OokamiPathMaker.GetMasterDataPath() + "titleImgList");

			// The master is built only when its file exists in the master data folder. Any
			// exception in this block is caught, so the fade below still runs with the current
			// texture.
			if (m_isTitleMaster)
			{
				MasterBase<MasterTitleImg, MasterTitleImg.MasterTitleImgData>.Create("titleImgList");
			}

			//ランダム化.
			StartCoroutine(LoadBackgroud(GetBgRandomFullPath()));

			//ここまで背景処理
		}
		catch
		{
			//ここまで背景処理
		}

		m_BgObject.transform.SetPosY(0f);
		// Sets the background alpha to 0 before the tween's 0.5 second delay; m_SkipFlag is false
		// here, so ScrollEnd is not run.
		TitleMoveHandler(0);

		// Alpha goes from 0.1 to 1.0 over 0.6 seconds, linear, after 0.5 seconds. The update and
		// completion handlers are called by name on this object, so their method names must stay
		// as written.
		Hashtable args = new Hashtable();	
		args.Add("name", ANIM_TITLE_BG_SCROLL);
		args.Add("from", START_FADE_ALPHA);
		args.Add("to", END_FADE_ALPHA);
		args.Add("time", m_adjustmentValue);
		args.Add("delay", 0.5f);
		args.Add("onupdate", "TitleMoveHandler");
		args.Add("onupdatetarget", gameObject);
		args.Add("oncomplete", "CompleteTitleScrollHandler");
		args.Add("oncompletetarget", gameObject);
		args.Add("easetype", iTween.EaseType.linear);

		iTween.Init(m_TitleBg);
		iTween.ValueTo( m_TitleBg.gameObject, args );

		// Both objects take their Y from the w component of the current scene's screen position.
		m_rootInfo.transform.SetPosY(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos.w);
		m_TouchToStart.transform.SetPosY(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos.w);

	}

	/// <summary>
	/// 移動コールバック
	/// </summary>
	/// <param name="value"></param>
	private void TitleMoveHandler(float value)
	{
		m_TitleBgTexture.alpha = value;

		//スキップ時はフェードを止める
		if (m_SkipFlag)
		{
			// Stops tweens of type fade on the background and runs ScrollEnd, which sets the alpha
			// back to 1 after this handler's assignment.
			iTween.Stop(m_TitleBg.gameObject, "fade");
			ScrollEnd();
		}
	}

	/// <summary>
	/// スクロール終了
	/// </summary>
	private void CompleteTitleScrollHandler()
	{
		
		// On normal completion the call voice is delayed two seconds while the logos appear at
		// once.
		StartCoroutine(PlayTitleCallVoiceCoroutine());
		ScrollEnd();
	}

	/// <summary>
	/// スクロール開始
	/// </summary>
	private void ScrollStart()
	{
		m_SkipFlag = false;
		m_BtnSkip.SetActive(true);
		m_TitleLogoTexture.gameObject.SetActive(false);
		m_TitleObject.SetActive(false);
		m_titleAnimator.enabled = false;
		m_titleMainAnimUnit.SetActive(false);
		m_titleMainAnimLogo.SetActive(false);
		m_subLogo.gameObject.SetActive(false);
	}

	/// <summary>
	/// スクロール終了
	/// </summary>
	private void ScrollEnd()
	{
		//表示設定
		m_TitleBgTexture.alpha = 1f;
		// Shows the logo texture, both animated objects and the sub-logo, enables the animator,
		// then starts the sub-logo fade.
		m_TitleLogoTexture.gameObject.SetActive(true);

		m_titleMainAnimUnit.SetActive(true);
		m_titleAnimator.enabled = true;
		m_titleMainAnimLogo.SetActive(true);
		m_subLogo.gameObject.SetActive(true);
		FeedInSubLogo();
	}

	private void FeedInSubLogo()
	{
		// Returns once the fade has been started; OnClickSkip clears this flag so the skip branch
		// can replace a pending normal fade.
		if(m_IsOnceFeedIn)
		{
			return;
		}

		if(m_SkipFlag) {
			UpdateSubLogo(0);
			// Stopping all tweens on this object also stops the waiting slow fade and the
			// touch-to-start flash, so the flash is restarted below.
			iTween.Stop(gameObject);
	
			Hashtable args = new Hashtable();
			args.Add ("from", 0.0f);
			args.Add ("to", m_SLogoScaleValue);
			args.Add ("time", 0.4f);
			args.Add ("delay", 0.01f);
			args.Add ("onupdate", "UpdateSubLogo");
			iTween.ValueTo ( gameObject, args);

			StartLabelFlash();

			m_IsOnceFeedIn = true;
		} else {
			UpdateSubLogo(0);

			// Without a skip, the alpha goes from 0 to m_SLogoScaleValue over one second after a
			// three-second delay; skip stays available during those three seconds.
			Hashtable args = new Hashtable();
			args.Add ("from", 0.0f);
			args.Add ("to", m_SLogoScaleValue);
			args.Add ("time", 1f);
			args.Add ("delay", 3f);
			args.Add ("onupdate", "UpdateSubLogo");
			iTween.ValueTo ( gameObject, args);

			m_IsOnceFeedIn = true;
		}
	}

	private void UpdateSubLogo(float value)
	{
		// Any nonzero alpha marks the fade as started; OnClickSkip then does nothing.
		m_IsSublogFeedInStart = (value == 0.0f) ? false : true;

		m_subLogo.GetComponent<AnimatedAlpha>().alpha = value;
	}

	/// <summary>
	/// タイトルコールの再生コルーチン挟む用
	/// </summary>
	/// <returns>The title call voice coroutine.</returns>
	private IEnumerator PlayTitleCallVoiceCoroutine()
	{
		// Called after the background fade completes normally, so the call starts two seconds
		// after the logos appear.
		yield return new WaitForSeconds(2.0f);
		PlayTitleCallVoice();
	}

	/// <summary>
	/// コールの再生
	/// </summary>
	private void PlayTitleCallVoice()
	{
		if(isTitleVoice == false)
		{
			if(isPrincessVoice)
			{
				VoiceManager.PlayVoiceLocal(VOICE_TITLE_FOLDER,VOICE_TITLE_NAME);
				isTitleVoice = true;
			}
			else
			{
				// The leader's voice is played, and its state is checked at once; if the handle
				// reports not playing, the local call plays instead. The flag starts true, so no
				// fallback happens unless IsPlayingVoice sets it to false.
				VoiceManager.PlayVoice(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LeaderUnitId, OokamiConst.eVoiceGroup.VoiceTitle,ref m_TitleVoiceHandle);

				//Falseの場合はローカルから再生	
				bool isPlayingVoice = true;
				VoiceManager.IsPlayingVoice(m_TitleVoiceHandle,ref isPlayingVoice);
				if(isPlayingVoice == false)
				{
					VoiceManager.PlayVoiceLocal(VOICE_TITLE_FOLDER,VOICE_TITLE_NAME);
				}
				isTitleVoice = true;
			}

		}

	}

	/// <summary>
	/// ヘルプボタンコールバック
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	private bool OnClickTitleHelp(int index)
	{

		// Help buttons 1 to 5 open, in order: cache clear, local data delete, the contact web view
		// with parameter "1", the information list in the external browser, and the issuance code
		// dialog. Other indexes do nothing, and the dialog always gets true.
		switch (index)
		{
		case 1:
			BaseDialog.stDialogEntity entityC = new BaseDialog.stDialogEntity();
			entityC.btnFunc = new DialogCallback(OnClickTitleCacheClear);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TitleCacheClear, entityC);
			break;
		case 2:
			BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
			entity.btnFunc = new DialogCallback(OnClickTitleLocalDataDelete);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TitleLocalDataDelete, entity);
			break;
		case 3:
			string URL = WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.MentionContact, new string[] { "1" });
			ApplicationLayerManager.OpenUrlFullWithCloseBar(URL);
			break;
		case 4:
			// The address depends on the system mode; any mode outside the three listed opens
			// nothing.
			switch (SystemManager.Mode)
			{
			case OokamiConst.eSystemMode.Develop	: Application.OpenURL("http://teaser-dev.example/infolist"); break;
			case OokamiConst.eSystemMode.Staging	: Application.OpenURL("http://teaser-dev.example/infolist"); break;
			case OokamiConst.eSystemMode.Product	: Application.OpenURL("https://www.game-info.example/infolist"); break;
			}
			break;
		case 5:
			BaseDialog.stDialogEntity entityD = new BaseDialog.stDialogEntity();
			entityD.btnFunc = new DialogCallback(OnClickTitleIssuanceCode);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TitleIssuanceCodeDialog, entityD);

			break;
		}
		return true;
	}

	/// <summary>
	/// キャッシュクリアボタンコールバック
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	private bool OnClickTitleCacheClear(int index)
	{
		switch (index)
		{
		// Only button 1 clears the cache.
		case 1:
			SingletonMonoBehaviour<PlayerManager>.Instance.CacheClear();
			break;
		}
		return true;
	}
	/// <summary>
	/// ローカルデータ削除ボタンコールバック
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	private bool OnClickTitleLocalDataDelete(int index)
	{
		switch (index)
		{
		case 1:
			// Downloaded data is deleted before switching to the download screen, so it is fetched
			// again there.
			SingletonMonoBehaviour<DownloadManager>.Instance.DownloadDataDelete();
			ScreenTransitions(SceneManager.eScreenState.DataDownloadMenu, true, false);
			break;
		}
		return true;
	}

	/// <summary>
	/// WebView情報ダイアログのニュースボタンコールバック
	/// </summary>
	/// <returns>The title web view infomation.</returns>
	/// <param name="index">Index.</param>
	private bool OnClickTitleWebViewInformation(int index)
	{
		return true;
	}	

	/// <summary>
	/// データ引継ぎコード発行ダイアログのボタンコールバック
	/// </summary>
	private bool OnClickTitleIssuanceCode(int index)
	{
		switch (index)
		{
		case 1:
			// Reads the data stored by SetTransferData. The message is filled only when the
			// template text is not empty: {0} is the code and {1} is the password.
			m_Data	= (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(TRANSFER_DATA_TAG, true) as TransferData);
			string message_tmp = string.Empty;
			if( TextGetter.Get("IssuanceCode_Success_param2") != string.Empty )
			{
				message_tmp = string.Format(
					TextGetter.Get("IssuanceCode_Success_param2"),
					m_Data.m_strTransferCode,
					m_Data.m_strUserPassword);
			}

			BaseDialog.stDialogEntity entityD = new BaseDialog.stDialogEntity();
			entityD.btnFunc = new DialogCallback(OnClickTitleIssuanceMailSend);
			entityD.message = message_tmp;
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TitleIssuanceCodeCompleteDialog, entityD);
			break;
		case 2:
			break;
		}
		return true;
	}

	private bool OnClickTitleIssuanceMailSend(int index)
	{
		switch (index)
		{
		case 1:
			// 通知用URI作成
		string subject = WWW.EscapeURL(TextGetter.Get("IssuanceCode_MailTitle"));

		string user_password_add_mask = string.Empty;
		// One asterisk per password character, so the mail never contains the password: an
		// 8-character password becomes "********".
		for(int i = 0; i < m_Data.m_strUserPassword.Length; i++)
		{
			user_password_add_mask += "*";
		}
		string mail_message_text = string.Empty;
		// The two-value template is preferred. The template with the expiry date as {2} is used
		// only when it is empty, and the message stays empty if both are empty.
		if( TextGetter.Get("IssuanceCode_Success_param2") != string.Empty )
		{
			mail_message_text = string.Format(
				TextGetter.Get("IssuanceCode_Success_param2"),
				m_Data.m_strTransferCode,
				user_password_add_mask);
		}
		else
		if( TextGetter.Get("IssuanceCode_Success") != string.Empty )
		{
			mail_message_text = string.Format(
				TextGetter.Get("IssuanceCode_Success"),
				m_Data.m_strTransferCode,
				user_password_add_mask,
				m_Data.m_strTransferEndDate
				);
		}
		mail_message_text = OokamiUtil.GetRemoveColorCode( mail_message_text );

		// The body is the message, a blank line and the fixed mail text, URL-escaped; the link has
		// no recipient, so the mail app asks for one.
		string body = OokamiUtil.GetRemoveColorCode(WWW.EscapeURL(mail_message_text + "\n\n" + TextGetter.Get("IssuanceCode_MailMessage")));
		Application.OpenURL("mailto:?subject=" + subject + "&body=" + body );
			break;
		}
		return true;
	}

	private bool IsSpecNotEnough() {
		// systemMemorySize is in megabytes, so a 1024 MB device returns true and a 2048 MB device
		// returns false.
		return SystemInfo.systemMemorySize < 1500;
	}

	/// <summary>
	/// 管理項目の妥当化
	/// </summary>
	/// <param name="dict">Dict.</param>
	private bool ParseGachaResponseData(Dictionary<string, object> dict, bool IsResponse = true)
	{
		try
		{
			// Any missing key or bad cast inside this try returns false. With IsResponse true the
			// result must parse as a full gacha result; with false the dict must pass
			// CheckRequestData. Only then are the three values stored as transfer data.
			int currencyCd  = DataGetter.GetDictData<int>(dict, "currency_cd");
			int currencyId  = DataGetter.GetDictData<int>(dict, "currency_id");
			int mstGachaId  = DataGetter.GetDictData<int>(dict, "mst_gacha_id");
			
			
			Dictionary<string, object> result = DataGetter.GetDictData<Dictionary<string, object>>(dict, "result");

			if( (IsResponse == true  && ParseGachaData(result) != false)
			||  (IsResponse == false && CheckRequestData( dict ) != false) )
			{
				SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CurrencyCd", currencyCd);
				SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CurrencyId", currencyId);
				SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("MstGachaId", mstGachaId);
				return true;
			}

			return false;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// ガチャデータの妥当化
	/// </summary>
	/// <param name="data">Data.</param>
	private bool ParseGachaData(Dictionary<string, object> data)
	{
		try
		{
			// Updates are applied in order. An exception partway returns false, but the updates
			// already made stay on the user data.
			MyUserData mud = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
			mud.UpdateUserData(data["user_data"] as Dictionary<string, object>);
			mud.UpdateItemList(data["user_item_list"] as List<object>);
			
			List<object> gachaResultUnitOriginalList = DataGetter.GetDictData<List<object>>(data, "unit_list");
			mud.SetUserUnitList(gachaResultUnitOriginalList);
			
			List<object> gachaResultUnitList = DataGetter.GetDictData<List<object>>(data, "gacha_unit_list");
			
			//新管理によるRock公開
			if( data.ContainsKey( "redo_flag" ) == true )
			{
				GachaManager.SetRedoFlg( DataGetter.GetDictDataIntZ( data, "redo_flag" ) );
			}
			//ボーナスコメント
			GachaManager.BonusMessage = DataGetter.GetDictData<string>(data, "bonus_message");
			GachaManager.SetGachaResulteData(gachaResultUnitList);
			
			return true;
		}
		catch
		{
			return false;
		}
	}

	private bool CheckRequestData(Dictionary<string, object> dict)
	{
		// Requires a "result" entry holding usr_user_id, continuity_flag, mst_gacha_id and rth,
		// plus currency_cd, currency_id and mst_gacha_id at the top level.
		if(dict.ContainsKey("result") == false)
		{
			return false;
		}
		Dictionary<string, object> result = DataGetter.GetDictData<Dictionary<string, object>>(dict, "result");

		if( result.ContainsKey("usr_user_id") == false || result.ContainsKey("continuity_flag") == false
		|| result.ContainsKey("mst_gacha_id")== false || result.ContainsKey("rth") == false  )			
		{
			return false;
		}

		if( dict.ContainsKey("currency_cd") == false || dict.ContainsKey("currency_id") == false
		|| dict.ContainsKey("mst_gacha_id")== false )			
		{
			return false;
		}  
		return true;
	}

	/// <summary>
	/// ランダムで返ってきた値のパスを生成
	/// </summary>
	/// <returns>The bg random full path.</returns>
	private string GetBgRandomFullPath()
	{
		if(m_isTitleMaster)
		{
		
			//控えめにチェック
			if(MasterBase<MasterTitleImg, MasterTitleImg.MasterTitleImgData>.GetCount() <= 0)
			{
				return null;
			}

			// Range with int bounds excludes the maximum, hence the +1: with 5 rows the id is 1 to
			// 5, and the row is looked up by that id as a string.
			int randomMaster = UnityEngine.Random.Range(1, MasterBase<MasterTitleImg, MasterTitleImg.MasterTitleImgData>.GetCount()+1);

			MasterTitleImg.MasterTitleImgData mtd = MasterBase<MasterTitleImg, MasterTitleImg.MasterTitleImgData>.Get(randomMaster.ToString());

			//90%　10%の使い回し対策
			if(CheckBGNumber(mtd.img_name) <= 99)
			{
				return null;
			}

			string path = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.TitleBackground) + mtd.img_name;
			m_fLogoScaleValue = mtd.scale;

			return path;
		}
		else
		{
			string dirPath = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.TitleBackground);
		
			if (!FileManager.IsDirctoryExists(dirPath))
			{
				return null;
			}
		
			// Without a master, any .png in the background folder can be picked, with equal
			// chance; Range(0, Length) never returns Length.
			var files = System.IO.Directory.GetFiles(dirPath, "*.png");
		
			if (files.Length <= 0)
			{
				return null;
			}
		
			int randomBg = UnityEngine.Random.Range(0, files.Length);
	
			return files[randomBg];
		}
	}

	/// <summary>
	/// 背景番号チェック
	/// </summary>
	/// <returns>The bg number.</returns>
	/// <param name="strTexName">String tex name.</param>
	private int CheckBGNumber(string strTexName)
	{
		// Null gives 0. "title_tex_bg105.png" becomes "105" and returns 105; "title_tex_bg.png"
		// becomes "", which does not parse, and returns 0.
		if(strTexName == null)
		{
			return 0;
		}
		string strFilePath = strTexName;
		string strNumber = strFilePath.Replace(TITLE_BG_NAME, string.Empty);
		strNumber = strNumber.Replace(".png", string.Empty);
		
		// 取得したテクスチャから数字を取得してみて、数値に変換できなかったらtitle_tex_bg.pngとして扱う
		double value;
		if(strNumber == null || double.TryParse(strNumber, out value) == false)
		{
			return 0;
		}
		return int.Parse(strNumber);
	}

	/// <summary>
	/// 画像のロード
	/// </summary>
	/// <returns>The backgroud.</returns>
	/// <param name="fullPath">Stem.</param>
	private IEnumerator LoadBackgroud(string fullPath)
	{
		// A null or missing path ends the coroutine without loading, and the current texture
		// stays.
		if(FileManager.IsFileExists(fullPath) == false)
		{
			yield break;
		}
		var titleBackground = Path.GetFileNameWithoutExtension(fullPath);

		// The request uses key 1000 and the file name without its extension; the wait loop below
		// polls the same key.
		ResourceRequestData rrd = ResourceDetail.MakeTitleBackgroundRequestData(1000u, titleBackground);
		List<ResourceRequestData> list = new List<ResourceRequestData>();
		list.Add(rrd);

		StartCoroutine (ResourceManager.LoadFormWWW (list, (List<ResourceObj> obj) => {

			// A failed load is released at once. A successful one is kept in m_resTitleBg so
			// ResourceRelease can free it.
			if (obj[0].IsError ()) {
			
				obj[0].Release ();
				return;
			}
			
			m_resTitleBg = obj[0];
			m_TitleBgTexture.mainTexture = m_resTitleBg.GetRes (0) as Texture2D;
		}));
		while (ResourceManager.IsLoadCompleate (rrd.m_uKey) == false) {
			yield return null;
		}
		
	}

	/// <summary>
	/// 800-1080の変化に合わせたタイトルロゴの場所
	/// </summary>
	private void SettingPosLogo()
	{
		// The logo Y is set to 37.1% of the screen height in game units: a height of 1136 gives
		// about 421.5.
		float allHight = Configuration.DisplayToGame( Screen.height );
		float objPosition = allHight * 0.371f;
		m_titleMainAnimLogo.transform.SetPosY(objPosition);

	}

	/// <summary>
	/// プリンセスの声か判定
	/// </summary>
	private void LoadTitleVoice()
	{
		// A leader unit id of 0 keeps the princess call. Otherwise the leader's voice resources
		// are loaded ahead of time and the leader's voice is tried first.
		if(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LeaderUnitId == 0)
		{
			return;
		}
		isPrincessVoice = false;
		VoiceManager.LoadResource(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LeaderUnitId,VoiceManager.eVoiceType.OTHER);
	}

	// ----------------------------------------------------------------
	// 引き継ぎ情報格納用内部クラス
	// ----------------------------------------------------------------
	private class TransferData
	{
		/// <summary>
		/// Values are set only in the constructor; the private setters keep the stored data
		/// unchanged afterward.
		/// </summary>
		public TransferData(string transfer_code, string transfer_end_date, string user_password)
		{
			m_strTransferCode		= transfer_code;
			m_strTransferEndDate	= transfer_end_date;
			m_strUserPassword		= user_password;
		}

		public string m_strTransferCode
		{
			get;
			private set;
		}
		public string m_strTransferEndDate
		{
			get;
			private set;
		}
		public string m_strUserPassword
		{
			get;
			private set;
		}
	}
}
