/*
 * Shows the data-download screen. It keeps the device awake, can show a tutorial-end panel first,
 * then starts a master-data download while cycling character tips, and moves to the next screen
 * when the download reports back. OnEnable chooses the path. The tutorial-end path waits three
 * seconds or for a tap, fades, starts the download and fades back. The download path waits for the
 * tips master, fills a five-slot queue of random tips whose images load asynchronously, then asks
 * DownloadManager for the file list, passing ProgressUpdate and DownloadFinish as callbacks. The
 * m_isTipsChange flag paces the queue fill against the image-load callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DataDownloadMenu : OokamiBaseMenu
{

	private const string STR_DOWNLOAD_WARNING = "データをダウンロードしています。\n電源を切ったり、アプリを終了しないでください。\n通信環境によっては時間が掛かる場合があるため、\nWiFi環境でのダウンロードをオススメします。";
	private const string STR_DOWNLOAD_NOWLOADING = "データダウンロード中・・・";

	/// <summary>
	/// Seconds the tutorial-end panel stays up before fading on its own; Update fades on the first
	/// frame where the accumulated m_WaitTime passes this value.
	/// </summary>
	private const float WAIT_TIME = 3f;

	private const string Download_Tips_UnitId_0		= "112";
	/// <summary>
	/// Fallback tip title and body, shown by OnSetup when the tips master ends in an error instead
	/// of a finished read.
	/// </summary>
	private const string Download_Tips_Title_0			= "ユーリカ・セフィ・ラ・マルクト";
	private const string Download_Tips_Message_0		= "マルクト王国の王女。活発な美女で時たまに\n王女らしからぬ振る舞いをする。 \nしばしば信じられないような事件が起きると\n主張するため、周囲の人間からは嘘つきの\n「オオカミ姫」と呼ばれるようになった。";

	/// <summary>
	/// Queue slot that LoadTips displays; after each display the slots shift down, so slot 1
	/// becomes the next one shown.
	/// </summary>
	private const int	CONST_FIND_TIPS	= 0;
	/// <summary>
	/// Length of the tips queue: OnSetup fills slots 0 to 4 in order, and later tip changes refill
	/// only the last slot.
	/// </summary>
	private const int	CONST_TIPS_LOAD_NUM	= 5;

	/// <summary>
	/// Positions in the m_Labels array inherited from the base menu.
	/// </summary>
	private enum eLabelKind
	{
		TipsTitle = 0,
		TipsBody = 1,

		NowLoading = 2,
		Progress = 3,
		Warning = 4,
	}

	[SerializeField] private UISlider m_Slider;
	[SerializeField] private UITexture m_TexTipsCharacter;
	[SerializeField] private UITexture m_TexTutorialEndCharacter;

	[SerializeField] private GameObject m_TutorialEnd;
	[SerializeField] private GameObject m_DataDownload;


	private float m_MaxProgress;
	/// <summary>
	/// Set by FadeAction and cleared only in Awake, so after the first fade further next-step taps
	/// are ignored.
	/// </summary>
	private bool m_IsProc = false;
	private bool m_IsTutorialWait = false;
	private float m_WaitTime;
	private System.Action m_FinishCallback;

	/// <summary>
	/// Counts failed tutorial-state updates and is not reset here, so from the fifth failure on
	/// every failure also offers the title screen.
	/// </summary>
	private int m_RetryCount;

	/// <summary>
	/// Handshake between the OnSetup fill loop and LoadTips; see the loop in OnSetup.
	/// </summary>
	private bool m_isTipsChange		= false;
	private int m_TipsMaxIndex		= 0;
	private int m_SelectedIndex		= 0;
	/// <summary>
	/// Indexes into m_TipsList, CONST_TIPS_LOAD_NUM long; LoadTips shows slot 0 and shifts the rest
	/// down.
	/// </summary>
	private int[] m_SelectedIndexs;
	// tipsを登録する
	private List<sTipsData> m_TipsList		= new List<sTipsData>();
	// Image用
	private Dictionary<ulong, ResourceObj> m_ImageDict	= new Dictionary<ulong, ResourceObj>();
	/// <summary>
	/// Tutorial-end picture, kept so OnDestroy can release it.
	/// </summary>
	private ResourceObj m_TutorialEndImage;
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.DataDownloadMenu );

		m_ImageDict.Clear();
		m_TipsMaxIndex	= 0;
		m_IsProc		= false;
		m_IsTutorialWait = false;

		m_SelectedIndexs = new int[CONST_TIPS_LOAD_NUM];

		// TIPSデータ
		MasterBase<MasterTips, MasterTips.MasterTipsData>.Create( "tips", true );
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	private void Start()
	{
		BaseMenuStart();

		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.NowLoading], TextGetter.Get( TextGetter.eTag.DataDownload_Nowloading ), UtilColor.White );
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.Warning], TextGetter.Get( TextGetter.eTag.DataDownload_Warning ), UtilColor.White );

		// 例外
		object data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("DownloadCompleteCallback", true);
		// A missing key or a value that is not an Action leaves this null, which sends
		// DownloadFinish to the my-page screen. Unity calls OnEnable before Start, so the download
		// may already be under way here; the callback is only read when the download finishes.
		m_FinishCallback = data as System.Action;
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void OnEnable()
	{
		// Keeps the screen awake during the download; OnDisable and OnDestroy restore the system
		// setting.
		ScreenInfo.sleepTimeout = ScreenInfo.SleepTimeout_NeverSleep;

		if( SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == true )
		{
			SingletonMonoBehaviour<AdjustManager>.Instance.SendToken( AdjustManager.eTrackingPoint.Z0230_TutorialEnd, 0 );
		}

		// チュートリアル End処理 以外(ログイン.以前の状態からのダウンロード再開)
		// チュートリアル中断から開始 or チュートリアルEnd処理
		if( TutorialManager.m_IsTutorialSkip == true)
		{
			// With the skip flag set, the download starts at once and the tutorial-end panel is
			// never shown.
			StartDataDownload();
			return;
		}
		if( SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == true &&
			(int)TutorialManager.eTutorialState.TutorialDataDownloadStart <= SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex)
		{
			// Only a tutorial at the download-start state or a later one shows the end panel
			// first; Update then fades to the download after WAIT_TIME.
			StartTutorialEnd();

			// 3秒後
			m_IsTutorialWait = true;
			return;
		}

		StartDataDownload();
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void OnDisable()
	{
		ScreenInfo.sleepTimeout = ScreenInfo.SleepTimeout_SystemSetting;
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void OnDestroy()
	{
		ScreenInfo.sleepTimeout = ScreenInfo.SleepTimeout_SystemSetting;
		// リソース開放
		foreach( KeyValuePair< ulong, ResourceObj> pair in m_ImageDict )
		{
			if( pair.Value != null )
			{
				pair.Value.Release();
			}
		}
		if( m_TutorialEndImage != null)
		{
			m_TutorialEndImage.Release();
		}

		// TIPSデータ
		MasterBase<MasterTips, MasterTips.MasterTipsData>.Release();
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	//--------------------------------------------------------------
	//--------------------------------------------------------------

	#region Update
	private void Update()
	{
		// Time accumulates only while waiting; at 60 fps roughly 180 frames pass before m_WaitTime
		// exceeds 3, and FadeAction then runs once.
		if( m_IsTutorialWait == true) {
			m_WaitTime += Time.deltaTime;
			if( WAIT_TIME < m_WaitTime ) {
				m_IsTutorialWait = false;
				FadeAction();
			}
		}
	}
	#endregion //!Update

	#region Callback
	public void OnClickTipsChange()
	{
		// Puts a new random tip in the last queue slot and shows the one at the front; see
		// LoadTips.
		TipsCharacterLoad();
	}

	public void OnClickNextStep()
	{
		// Ignored once a fade has begun, so the timer and a tap cannot both start the download.
		if( m_IsProc == true) {
			return;
		}
		// Stops the timer so Update does not fade a second time.
		m_IsTutorialWait = false;		
		FadeAction();
	}
	#endregion //!Callback

	#region FadeIn

	private void FadeAction()
	{	
		m_IsProc = true;
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(true, true, CallbackFadeInFinish);
	}
	#endregion //!FadeIn
	/// <summary>
	/// Starts the download while the fade is in effect, then test waits 0.2 seconds and starts the
	/// opposite fade.
	/// </summary>
	private void CallbackFadeInFinish()
	{
		// データダウンロード開始
		StartDataDownload();

		// 表示のために処理を停止
		StartCoroutine( test() );
	}

	#region Tips
	//--------------------------------------------------------------
	// キャラクターのイメージを読み込む(０〜４個ある)
	//--------------------------------------------------------------
	private void TipsCharacterLoad (int num = CONST_TIPS_LOAD_NUM - 1 ) {
		// 読み込むイメージを登録する
		List<ResourceRequestData> requests = new List<ResourceRequestData>();
		// tisp番号を決める
		SelectedIndex( num );
		// tipsの内容を変更する
		sTipsData tips = m_TipsList[ m_SelectedIndexs[num] ];
		
		// A unit whose key is already in m_ImageDict is not requested again, whether its image is
		// loaded or still pending with a null value.
		if ( m_ImageDict.ContainsKey(ResourceDetail.GetUnitResourceKey(tips.unitId) ) == false ) {
			// ディテールのイメージ素材を読み込む
			ResourceDetail.SetResourceRequest (ref requests, (int)OokamiConst.eItemCategory.UNIT, tips.unitId, string.Format( TextGetter.Get( "Format_UnitDetailTextureName" ), tips.unitId ), 0 );
			// The null placeholder marks the request, so OnLoadCompleateTipsCharacter keeps the
			// result instead of releasing it.
			m_ImageDict.Add(ResourceDetail.GetUnitResourceKey(tips.unitId), null);
			// The load callback ends in LoadTips, as ChangeTips does on the cached path, so both
			// branches advance the m_isTipsChange handshake.
			ResourceDetail.Load ( requests, OnLoadCompleateTipsCharacter );
		} else {
			// 読み込んだイメージをセットする
			ChangeTips();
		}
	}
	#endregion

	#region test
	private IEnumerator test()
	{
		yield return new WaitForSeconds( 0.2f );
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView( false, true, CallbackFadeOutFinish);
	}

	private void CallbackFadeOutFinish()
	{

	}

	#endregion

	#region SetUp

	private void StartTutorialEnd()
	{
		// チュートリアルエンド表示
		m_TutorialEnd.SetActive( true );
		m_DataDownload.SetActive( false );

		//キャラクター画像
		List<ResourceRequestData> requests = new List<ResourceRequestData>();
		// Requests the single tutorial-end picture; OnLoadCompleateTutorialEndCharacter reads only
		// the first result.
		requests.Add( ResourceDetail.MakePictureTipsRequestData((uint)TutorialManager.eTutorialTipsID.tutorial_other_endtext01, TutorialManager.eTutorialTips.tutorial_other_endtext01.ToString()) );
		ResourceDetail.Load( requests, OnLoadCompleateTutorialEndCharacter );
	}

	private void StartDataDownload()
	{
		// チュートリアルエンド非表示
		m_TutorialEnd.SetActive( false );
		m_DataDownload.SetActive( true );

		// Only at exactly the download-start state is the server told first: success saves the
		// config and runs OnSetup, and failure goes to failedStartDownLoad. Any other state goes
		// straight to OnSetup.
		if( SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == true &&
			SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex == (int)TutorialManager.eTutorialState.TutorialDataDownloadStart) {
			SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.TutorialDataDownloadStart, successStartDownLoad, failedStartDownLoad);
		} else {
			StartCoroutine( OnSetup() );
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	private void successStartDownLoad(NetworkAPI_Base api)
	{
		// セーブ
		SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();
		StartCoroutine ( OnSetup () );
	}

	private void failedStartDownLoad(NetworkAPI_Base api){
		// Resets the local tutorial state to download-start, the value StartDataDownload checks
		// for, before a retry is offered.
		SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex = (int)TutorialManager.eTutorialState.TutorialDataDownloadStart;

		m_RetryCount++;
		// Failures one to four show a single retry button; the fifth and later also offer a return
		// to the title screen.
		if( m_RetryCount >= 5 ) {
			// リトライ（共通で使用するためタグ等は便宜上の値です。）
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(
				string.Empty,
				TextGetter.Get( "DialogMessage_DownloadRetryOrTitle" ),
				( ) => {
					ScreenTransitions( SceneManager.eScreenState.TitleMainMenu, true, false );
					return true;
				},
				TextGetter.Get( "PopupBtn_ErrorTitle" ),
				( ) => {
					api.Retry();
					return true;
				},
				TextGetter.Get( "PopupBtn_ErrorRetry" ),
				BaseDialog.eTextAnchor.Center,
				false );
		} else {
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				TextGetter.Get( "PopupMessage_ErrorConnectRetry" ),
				( ) => {
					api.Retry();
					return true;
				},
				TextGetter.Get( "PopupBtn_ErrorRetry" ),
				BaseDialog.eTextAnchor.Center, false );
		}
	}


	//--------------------------------------------------------------
	//--------------------------------------------------------------
	private IEnumerator OnSetup ( ) {
		// Starts true so the first pass of the fill loop below does not wait.
		m_isTipsChange = true;
		// マスターの読み込み完了を待機
		while ( MasterBase<MasterTips, MasterTips.MasterTipsData>.IsReadCompleta() == false && MasterBase<MasterTips, MasterTips.MasterTipsData>.IsError() == false ) {
			// Waits until the tips master has either finished reading or failed; an error falls
			// through to the fallback tip.
			yield return null;
		}

		if ( MasterBase<MasterTips, MasterTips.MasterTipsData>.IsReadCompleta () ) {
			// 読み込むイメージを登録する
			List<ResourceRequestData> requests = new List<ResourceRequestData> ();

			// Tips
			// 新規。本読み判定
			MasterTips.MasterTipsData[] m_TutorialTipsList;
			// DownloadStatus 1 selects tip set 1 and, further down, the FirstOther download list;
			// any other value uses set 9 and the full list.
			if(SingletonMonoBehaviour<PlayerManager>.Instance.GetPlayerConfigData().DownloadStatus == 1){
				m_TutorialTipsList = MasterTips.SelectTipsList(1);
			}else{
				// 通常時
				m_TutorialTipsList = MasterTips.SelectTipsList(9);
			}

			foreach ( MasterTips.MasterTipsData data in m_TutorialTipsList ) {
				sTipsData tips = new sTipsData( (uint)data.mst_unit_id, data.tips_title, data.tips_message);
				m_TipsList.Add( tips );
				// This count becomes the exclusive upper bound for Random.Range in SelectedIndex.
				m_TipsMaxIndex++;
			}

			// Fills the five queue slots one at a time. Each pass waits until the previous load
			// reached LoadTips, which sets m_isTipsChange back to true. Passes 0 to 3 clear the
			// flag first, so LoadTips only records completion. Pass 4 leaves it true, so LoadTips
			// shows slot 0 and shifts the queue. The flag then stays true, so later tip changes
			// display at once.
			for ( int i = 0; i < CONST_TIPS_LOAD_NUM; ++i ) {
				
				while( m_isTipsChange == false)
				{
					yield return null;
				}
				if( i < (CONST_TIPS_LOAD_NUM - 1) )
				{
					m_isTipsChange = false;
				}
				TipsCharacterLoad (i);
			}

		} else {

			// tipsがなかったときの安全処理
			OokamiUtil.SetLabelL( m_Labels[(int)eLabelKind.TipsTitle], Download_Tips_Title_0, UtilColor.Yellow );
			OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.TipsBody], Download_Tips_Message_0, UtilColor.White );
		}

		// Started by name so that DownloadFinish can stop it with StopCoroutine and the same
		// string.
		StartCoroutine( "UpdateDownloadLabelCoroutine" );
		if(SingletonMonoBehaviour<PlayerManager>.Instance.GetPlayerConfigData().DownloadStatus == 1){
			// ダウンロードリストの取得
			SingletonMonoBehaviour<DownloadManager>.Instance.GetDownloadList( DownloadFinish, ProgressUpdate, (int)MasterDownloader.eDownLoadStatus.FirstOther );
		}else{
			SingletonMonoBehaviour<DownloadManager>.Instance.GetDownloadList( DownloadFinish, ProgressUpdate, (int)MasterDownloader.eDownLoadStatus.All );
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	private IEnumerator UpdateDownloadLabelCoroutine()
	{
		int count = 0;
		while( true ) {
			yield return new WaitForSeconds( 0.5f );

			// count cycles through 1, 2, 0 and the loop adds count plus one dots, so every half
			// second the label shows two dots, then three, then one.
			count = ++count % 3;

			string w_str = string.Empty;
			for( int i = 0; i <= count; i++ ) {
				w_str += ".";
			}

			m_Labels[(int)eLabelKind.NowLoading].text = TextGetter.Get( TextGetter.eTag.DataDownload_Nowloading ) + w_str;
		}
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	public void ProgressUpdate( float progress )
	{
		// progress is a 0 to 1 fraction, and the 0.00% format multiplies by 100, so 0.4567 shows
		// as 45.67%.
		m_Slider.value = progress;

		string w_str = progress.ToString( "0.00%" );
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.Progress], w_str, UtilColor.Orange );
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	
	//--------------------------------------------------------------
	// 初回ダウンロード時　EEAF計測
	//--------------------------------------------------------------
	private IEnumerator SendEEAFCPA()
	{
		// Started on OokamiManager rather than this menu, so the delayed send does not depend on
		// this menu, which DownloadFinish leaves through a screen transition.
		yield return new WaitForSeconds(0.5f);
		SingletonMonoBehaviour<EEAFManager>.Instance.SendCPA( EEAFManager.eTrackingPoint.TutorialEnd );
	}


	public void DownloadFinish( bool isSuccess ) {
		StopCoroutine( "UpdateDownloadLabelCoroutine" );

		// チュートリアルだったら 本読み完了へ
		if( SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex == (int)TutorialManager.eTutorialState.TutorialDataDownloadEnd){
			// Tutorial completion runs only when the tutorial state is exactly download-end,
			// whether or not the download succeeded.
			SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate( TutorialManager.eTutorialState.TutorialDataDownloadEnd );
			// チュートリアル終了処理
			SingletonMonoBehaviour<TutorialManager>.Instance.TutorialEnd();

			// EEAFチュートリアルエンド計測用
			SingletonMonoBehaviour<OokamiManager>.Instance.StartCoroutine( SendEEAFCPA() );

			// ADJUST チュートリアルエンド計測用
			SingletonMonoBehaviour<AdjustManager>.Instance.SendToken( AdjustManager.eTrackingPoint.Z0240_DownloadEnd, 0 );
			SingletonMonoBehaviour<AdjustManager>.Instance.SendToken( AdjustManager.eTrackingPoint.Tutorial, 0 );

		}

		SingletonMonoBehaviour<PlayerManager>.Instance.IsDownloadFlag = false;

		if( isSuccess == true ) {
			MasterLoadManager.AllRelease();
			MasterLoadManager.AllLoad();

			// A callback handed over through the transfer data takes priority; without one the
			// player goes to the my-page screen, and a failed download always returns to the title
			// screen.
			if( m_FinishCallback != null ) {
				m_FinishCallback();
			} else {
				ScreenTransitions( SceneManager.eScreenState.MyPageMenu, true, false );
			}
		} else {
			ScreenTransitions( SceneManager.eScreenState.TitleMainMenu, true, false );
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------

	#endregion

	#region resources Callback
	// ディテールのイメージを読み込んだ際の処理
	private void OnLoadCompleateTipsCharacter ( List<ResourceObj> objs ) {
		// An empty result list returns before LoadTips, leaving the handshake flag as it was.
		if( objs.Count == 0 ) return;
		foreach ( ResourceObj obj in objs ) {
			// エラーがあったら
			if ( obj.IsError () ) {
				// A failed load drops the placeholder, so LoadTips skips this unit's tip and
				// TipsCharacterLoad will request the image again.
				m_ImageDict.Remove(obj.m_uFlg);
				obj.Release ();
				continue;
			}

			// ディクショナリに登録されていない場合
			if ( m_ImageDict.ContainsKey ( (ulong)obj.m_uFlg ) == false ) {
				m_ImageDict.Remove(obj.m_uFlg);
				obj.Release ();
				continue;
			}

			// イメージを登録する
			m_ImageDict[obj.m_uFlg] = obj;
		}
		LoadTips();
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// チュートリアルエンドの表示
	//--------------------------------------------------------------
	private void OnLoadCompleateTutorialEndCharacter( List<ResourceObj> objs )
	{
		ResourceObj obj = objs[0];
		// On error the panel keeps its current texture and nothing is stored for OnDestroy to
		// release.
		if( obj.IsError() ) {
			obj.Release();
			return;
		}
		m_TutorialEndImage = obj;
		// コメント画像
		m_TexTutorialEndCharacter.mainTexture = (Texture2D)m_TutorialEndImage.GetRes( 0 );
	}

	#endregion

	//--------------------------------------------------------------
	#region  SetUp Method
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// 読み込むインデックスを決める
	//--------------------------------------------------------------
	private void SelectedIndex (int num = CONST_TIPS_LOAD_NUM - 1) {
		// The int overload of Random.Range excludes the maximum, so with 12 tips the slot gets 0
		// to 11; repeats across slots are possible.
		m_SelectedIndexs[num] = UnityEngine.Random.Range( 0, m_TipsMaxIndex );
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// 読み込んだイメージをセットする
	//--------------------------------------------------------------
	private void ChangeTips() {
		LoadTips();
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// Tipsの読み込み
	//--------------------------------------------------------------
	private void LoadTips () {
		// The first call after the flag is cleared only marks the pending load as done for the
		// OnSetup loop, and shows nothing.
		if( m_isTipsChange == false)
		{
			m_isTipsChange = true;
			return;
		}
		sTipsData tips = m_TipsList[ m_SelectedIndexs[CONST_FIND_TIPS] ];
		// The tip shown is the one in slot 0; if its image key is absent because its load failed,
		// nothing changes and the queue does not shift.
		if( m_ImageDict.ContainsKey((ulong)ResourceDetail.GetUnitResourceKey(tips.unitId)) == false )
		{
			return;
		}
		ulong id = ResourceDetail.GetUnitResourceKey(tips.unitId);

		// tipsのタイトルとコメント
		OokamiUtil.SetLabelL( m_Labels[(int)eLabelKind.TipsTitle], tips.title, UtilColor.Yellow );
		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.TipsBody], tips.message, UtilColor.White );
		// キャラクター画像
		if (id > 0 && m_ImageDict.ContainsKey(id) && m_ImageDict[id] != null)
		{
			m_TexTipsCharacter.mainTexture = (Texture2D)m_ImageDict[id].GetRes (0 );
		}

		//drope
		for(int i = 0; i < CONST_TIPS_LOAD_NUM - 1; i ++)
		{
			// Shifts slots 1 to 4 down by one, and slot 4 keeps its old value until the next
			// TipsCharacterLoad(4) overwrites it: [a,b,c,d,e] becomes [b,c,d,e,e] after a is
			// shown.
			m_SelectedIndexs[i] = m_SelectedIndexs[i + 1];
		}
	}

	#endregion

	/// <summary>
	/// One tip: the unit whose detail image is shown, plus its title and message text.
	/// </summary>
	private struct sTipsData
	{
		public uint		unitId;
		public string	title;
		public string	message;

		public sTipsData( uint id, string t, string msg )
		{
			unitId		= id;
			title		= t;
			message		= msg;
		}
	}
}
