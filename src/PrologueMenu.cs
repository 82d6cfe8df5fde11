/*
 * Shows the prologue page by page while the initial data download runs, then offers a tutorial
 * skip once both have finished. Each page sets a background and a label and sizes the clip panel
 * above the label. Update then scrolls, waits, fades out and loads the next page, and OnClickNext
 * can jump these steps. CheckAllEnd is called from both the last page and DownloadFinish, and it
 * acts only when both end flags are set. The skip path chains the name, hand and confirmation
 * dialogs before registering the user.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PrologueMenu : OokamiBaseMenu 
{
	/// <summary>ダウンロード文言</summary>
	private const string STR_DOWNLOAD_NOWLOADING = "データダウンロード中";
	private const string STR_DOWNLOAD_FINISH = "完了";
	private const string STR_DOWNLOAD_ATTENTION = "初期データダウンロードをしています。\nダウンロード完了するまで、お待ちください。";

	/// <summary>自動的にページ送りする待機時間、秒</summary>
	private const float AUTO_PROCESS_TIME = 1.5f;

	/// <summary> プロローグテキストListView移動速度</summary>
	private const float SCROLL_SPEED = 150f;
	/// <summary> Mask前後の境界線(白くなる部分)</summary>
	private const int CLIPPING_MARGIN = 50;

	[SerializeField]
	UIPanel m_ClipPanel;
	[SerializeField]
	private CrossChangeTextures m_CrossTextures;
	[SerializeField]
	GameObject m_ArrowObject;
	
	private float m_MaxProgress;
	/// <summary>
	/// Set after the last page; it also stops Update from advancing pages any further.
	/// </summary>
	private bool m_IsPrologueEnd ;
	/// <summary>
	/// Set either from saved config in OnEnable or by a successful DownloadFinish.
	/// </summary>
	private bool m_IsDownloadEnd ;

	/// <summary> (プロローグ)テキスト番号 </summary>
	private int m_PrologueIndex ;
	/// <summary>スクロール終了位置(Text移動完了位置)</summary>
	private float m_ClipMoveEnd ;
	/// <summary> 次の動作を行うタイミング</summary>
	private int m_NextStateIndex ;
	/// <summary>自動的にページ送りする準備を行うか、または開始からの経過時間(秒)</summary>
	private float m_AutoPorcTime ;
	/// <summary>
	/// Counts SkipFailed calls; from the fifth failure on, the popup also offers a return to the
	/// title screen.
	/// </summary>
	private int m_RetryCount = 0;

    /// <summary>
    /// Each value is an index into m_Labels, so this order must match the serialized label array.
    /// </summary>
    private enum eLabelKind
    {
		TipsTitle,
		TipsBody,
		NowLoading,
		Progress,
		Prologue,
		Attention,
    }

	/// <summary>
	/// Page texts are read by the same index as PROLOAGUE_BGS; both hold 16 entries.
	/// SetupPrologueData checks only this array's length, so PROLOAGUE_BGS needs at least as many
	/// entries.
	/// </summary>
	private string[] PROLOAGUE_DATAS = new string[] {
		//プロローグ-----------------------------
		"[b]天空に浮かぶ大陸エデン。\nその中央を貫いてそびえる\n神樹セフィロト。[/b]",
		"[b]エデンには\n六つの特色ある\n国々が存在し、合わせて\n「六王国」と\n呼ばれていた。[/b]",
		"[b]魔族によって組織され\n魔法に通じた\n「ダアト王国」[/b]",
		"[b]エルフなどの精霊が住まう\n森の国家\n「コクマー王国」[/b]",
		"[b]有翼の天使族が住まい\n神々の存在を知るとされる\n「宗教国ビナー」[/b]",
		"[b]半人半獣の亜人族が住む\n一風変わった\n「自然国家ネツァク」[/b]",
		"[b]古代文明の遺産を\n継承していると言われる\n謎の国家\n「イェソド」[/b]",
		"[b]そして、\nエデンの中央部に位置する\n「マルクト王国」[/b]",
		"[b]人々の世界は\n神樹セフィロトより広がり\n長い繁栄の時をむかえていた。[/b]",
		"[b]何百年、\n何千年もの間、\nずっと、ずっと……。[/b]",
		"[b]ヒトが世界を統べ、\nヒトの統治こそが\nあらゆる世界の中心と\n考えられるようになり[/b]",
		"[b]かつて神々が世界を\n作ったという神話も[/b]",
		"[b]人の心の片隅から\n図書館の書架の奥の奥へと\n次第に追いやられていった。[/b]",
		"[b]だが、そんな永遠に\n続くものと思われた\n平和な日々は、\nある日、唐突に\n終わりを告げることとなる。[/b]",
		"[b]そう、それはウソばかりをつく\n『オオカミ姫』と呼ばれる\n伝説を作り続ける者。[/b]",
		"[b]マルクト王国の姫\nユーリカ・セフィ・ラ・マルクトが、\n年頃となった時だった……。[/b]"
	};

	private string[] PROLOAGUE_BGS = new string[] {
		"prologue_other_image01",
		"prologue_other_image01",
		"prologue_other_image02",
		"prologue_other_image03",
		"prologue_other_image04",
		"prologue_other_image05",
		"prologue_other_image06",
		"prologue_other_image07",
		"prologue_other_image01",
		"prologue_other_image01",
		"prologue_other_image08",
		"prologue_other_image08",
		"prologue_other_image08",
		"prologue_other_image08",
		"prologue_other_image01",
		"prologue_other_image09",
	};

	/// <summary>
	/// Screen sleep is turned off here and in OnEnable, and restored to the system setting in
	/// OnDisable and OnDestroy.
	/// </summary>
	private void Awake()
	{
		SetScreenNo ( SceneManager.eScreenState.PrologueMenu );
		//スリープ無し
		ScreenInfo.sleepTimeout = ScreenInfo.SleepTimeout_NeverSleep;
	}
	
	// Use this for initialization
	void Start()
	{
		BaseMenuStart ();
		
		Vector4 dispArea = SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea( m_PrefabAnchor );

		// The NowLoading and Progress labels get their y set to dispArea.w plus 10, and their
		// other coordinates are left as they are.
		Vector3 pos = m_Labels[(int)eLabelKind.NowLoading].transform.localPosition;
		pos.y = dispArea.w + 10f;
		m_Labels[(int)eLabelKind.NowLoading].transform.localPosition = pos;
		pos = m_Labels[(int)eLabelKind.Progress].transform.localPosition;
		pos.y = dispArea.w + 10f;
		m_Labels[(int)eLabelKind.Progress].transform.localPosition = pos;
		
		OokamiUtil.SetLabelS ( m_Labels[(int)eLabelKind.NowLoading], STR_DOWNLOAD_NOWLOADING,  UtilColor.Black );
		OokamiUtil.SetLabelOutLine ( m_Labels[(int)eLabelKind.Prologue] , UILabel.Effect.Outline, UtilColor.PrologueOutLine, 1, 1 );

		m_IsPrologueEnd = false ;
		m_PrologueIndex = 0;
		// The first background is set directly; SetupPrologueData then shows page 0 and advances
		// m_PrologueIndex to 1.
		m_CrossTextures.SetTexture(PROLOAGUE_BGS[m_PrologueIndex]);
		m_ArrowObject.SetActive( true );
		SetupPrologueData(); // プロローグの表示内容更新

		// Start and download-start tracking are sent only while the tutorial state index is 1.
		if( SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex == 1 )
		{
			//開始トラッキング
			SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate( TutorialManager.eTutorialState.PrologueStart, null, null );

			// Adjust トラックイベント送信
			// 「チュートリアルダウンロード画面を開いた」時点
			SingletonMonoBehaviour<AdjustManager>.Instance.SendToken( AdjustManager.eTrackingPoint.Z0010_DownloadStart, 0 );
		}

		// The attention text is prepared hidden at alpha 0, and AppearAttension fades it in after
		// the last page.
		OokamiUtil.SetLabelL(m_Labels[(int)eLabelKind.Attention], STR_DOWNLOAD_ATTENTION, UtilColor.PrologueEndFont);
		m_Labels[(int)eLabelKind.Attention].gameObject.SetActive(false);
		m_Labels[(int)eLabelKind.Attention].alpha = 0;
		m_AutoPorcTime = 0;
	}

	void OnEnable()
	{
		// The coroutine is started by name so that DownloadFinish can stop it by the same name.
		StartCoroutine( "UpdateDownloadLabelCoroutine" );
		// A DownloadStatus of 1 or more counts as already downloaded. DownloadFinish is not called
		// on this path, so CheckAllEnd then runs only from the end of the prologue.
		if( SingletonMonoBehaviour<PlayerManager>.Instance.GetPlayerConfigData().DownloadStatus >= 1 )
		{
			// ダウンロード済み
			m_IsDownloadEnd = true;
			OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.Progress], STR_DOWNLOAD_FINISH, UtilColor.Black );
			OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.NowLoading], STR_DOWNLOAD_NOWLOADING + "...", UtilColor.Black );
		}
		else
		{
			m_IsDownloadEnd = false;
			SingletonMonoBehaviour<DownloadManager>.Instance.GetDownloadList( DownloadFinish, ProgressUpdate, 1 );
		}
		//スリープ無し
		ScreenInfo.sleepTimeout = ScreenInfo.SleepTimeout_NeverSleep;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The page state machine has three steps. First the clip region scrolls down at
		// SCROLL_SPEED per second, about 2.5 units a frame at 60 fps, until it reaches
		// m_ClipMoveEnd. Then state 0 turns into 1, and state 1 waits AUTO_PROCESS_TIME. State 2
		// fades the label at 2 alpha per second, taking 0.5 s from 1. Once alpha is at or below 0,
		// the next page loads.
		if( m_IsPrologueEnd == false )
		{
			Vector4 clipRegion = m_ClipPanel.baseClipRegion;
			float ypos = clipRegion.y - SCROLL_SPEED * Time.deltaTime;
			// A step that would reach or pass m_ClipMoveEnd is not applied, so the clip stops just
			// short of the end unless OnClickNext snaps it there.
			if ( ypos > m_ClipMoveEnd )
			{
				clipRegion.y = ypos;
				m_ClipPanel.baseClipRegion = clipRegion;
			}
			else if( m_Labels[(int)eLabelKind.Prologue].alpha > 0 )
			{
				if ( m_NextStateIndex == 0 )
				{
					m_NextStateIndex = 1 ;
				}
				else if ( m_NextStateIndex == 1 )
				{
					m_AutoPorcTime += Time.deltaTime;
					if ( m_AutoPorcTime >= AUTO_PROCESS_TIME )
					{
						m_NextStateIndex = 2 ;
					}
				}
				else if ( m_NextStateIndex == 2 )
				{
					m_Labels[(int)eLabelKind.Prologue].alpha -= Time.deltaTime * 2f;
				}
			}
			else if(m_CrossTextures.m_IsCrossFade == false)
			{
				// プロローグ
				SetupPrologueData(); // プロローグの表示内容更新
			}
		}
	}

	void OnDisable()
	{
		// スリープ解除
		ScreenInfo.sleepTimeout =  ScreenInfo.SleepTimeout_SystemSetting;
	}

	void OnDestroy()
	{
		// スリープ解除
		ScreenInfo.sleepTimeout =  ScreenInfo.SleepTimeout_SystemSetting;
	}
	
	// 次へボタン
	public void OnClickNext()
	{
		// A tap in state 0 snaps the clip to its end and starts the wait. A tap in state 1 skips
		// the rest of the wait and starts the fade. A tap in state 2 does nothing.
		if ( m_NextStateIndex == 0 )
		{
			m_NextStateIndex = 1 ;
			Vector4 clipRegion = m_ClipPanel.baseClipRegion;
			clipRegion.y = m_ClipMoveEnd;
			m_ClipPanel.baseClipRegion = clipRegion;
		}
		else if ( m_NextStateIndex == 1 )
		{
			m_NextStateIndex = 2;
		}
	}

	private IEnumerator UpdateDownloadLabelCoroutine()
	{
		int count = 0;
		while(true)
		{
			yield return new WaitForSeconds(0.5f);

			// The prefix increment sets count, and the modulo result is then assigned back, so
			// count cycles 1, 2, 0. With i <= count this shows 2, 3, then 1 dots, changing every
			// 0.5 s.
			count = ++count % 3;
			string dText = string.Empty;
			for ( int i = 0; i <= count; ++i ) dText += ".";
			OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.NowLoading], STR_DOWNLOAD_NOWLOADING + dText, UtilColor.Black );
		}
	}

	public void ProgressUpdate(float progress)
	{
		if(progress >= 1.0f)
		{
			OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.Progress], STR_DOWNLOAD_FINISH, UtilColor.Black );
		}
		else
		{
			// The percent format multiplies by 100, so 0.4567 shows as 45.67%.
			string text = progress.ToString("0.00%");
			OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.Progress], text, UtilColor.Black );
		}
	}
	
	public void DownloadFinish(bool isSuccess)
	{	
		// On failure, the retry button calls GetDownloadList again with the same callbacks; the
		// dots coroutine keeps running meanwhile.
		if( isSuccess == false )
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get ( "PopupMessage_ErrorConnectRetry" ),
			delegate() {
				SingletonMonoBehaviour<DownloadManager>.Instance.GetDownloadList( DownloadFinish, ProgressUpdate, 1 );
				return true;
			},
			TextGetter.Get ( "PopupBtn_ErrorRetry" ) );
			return;
		}
		StopCoroutine("UpdateDownloadLabelCoroutine");
		// ゲーム本体のダウンロードチェック
		SingletonMonoBehaviour<PlayerManager>.Instance.IsDownloadFlag = false;
		
		m_IsDownloadEnd = true;
		
		// If master data is not fully loaded, it is released and loaded again before the end
		// check.
		if( MasterLoadManager.IsLoadCompleate() == false )
		{
			MasterLoadManager.AllRelease();
			MasterLoadManager.AllLoad( false );
		}

		CheckAllEnd();
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.Progress], STR_DOWNLOAD_FINISH, UtilColor.Black );
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.NowLoading], STR_DOWNLOAD_NOWLOADING + "...", UtilColor.Black );
	}
	
	//進捗 と ダウンロードフラグ チェック
	private void CheckAllEnd()
	{
		// Whichever of the prologue and the download finishes second triggers this, and the skip
		// dialog follows.
		if( m_IsPrologueEnd && m_IsDownloadEnd )
		{
			MasterLoadManager.AllLoad( false );
			StartCoroutine(LoadCheckEnd());
		}
	}
	
	//遷移後ロードチェック
	private IEnumerator LoadCheckEnd()
	{
		// The download-end tracking event is sent, then after a 0.5 s wait the skip dialog
		// appears.
		SingletonMonoBehaviour<AdjustManager>.Instance.SendToken( AdjustManager.eTrackingPoint.Z0020_DownloadEnd, 0 );
		yield return new WaitForSeconds(0.5f);
		
		BaseDialog.stDialogEntity param = new BaseDialog.stDialogEntity();
		param.title		= string.Empty;
		param.message	= TextGetter.Get("Tutorial_Skip");
		param.leftBtn	= TextGetter.Get(TextGetter.eTag.CommonSkip);
		param.rightBtn	= TextGetter.Get(TextGetter.eTag.Common_Yes);
		param.btnFunc 	= delegate(int result){
			// Result 0 is the left Skip button, given a red sprite through exParam; it plays the
			// cancel sound and asks for confirmation. The right Yes button goes to OnSkipNo, which
			// starts the tutorial scenario.
			if (result == 0) {
				OokamiSoundManager.PlaySeCancel();
				return OnSkipYes();
			} else {
				OokamiSoundManager.PlaySeOk();
				return OnSkipNo();
			}
		};
		param.btnType 	= BaseDialog.eBtnType.OkNg;
		Hashtable ht =  new Hashtable();
		ht["leftSprite"] = "red";
		param.exParam = ht;
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup( MenuManager.eDialogType.Plane, param, -1f, -1f );
	}

	// スキップする
	private bool OnSkipYes()
	{
		// Yes on this confirmation continues the skip setup; No falls back to OnSkipNo and the
		// tutorial.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(string.Empty, TextGetter.Get("Tutorial_Skip_Desc"), ConfirmYes, OnSkipNo);		

		return true;
	}
	
	private bool ConfirmYes()
	{
		//最後のスキッブ押したトラッキング
		SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventTutorialFullSkip();
		GetPresetName();
		return true;
	}

	private void GetPresetName()
	{
		// The preset name arrives through the ShowDialogSetUserName callback; a null or empty
		// preset opens the dialog with an empty name.
		UserRegistPresetNameData.GetRandomPresetName(ShowDialogSetUserName);
	}

	private void ShowDialogSetUserName(string presetName)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowUserNameRegist(string.IsNullOrEmpty(presetName) ? string.Empty : presetName,
			text =>
			{
			   	// The name is stored only in local player data here; it is sent to the server in
			   	// CallbackCreateAccountConfirm.
			   	SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdataUserName( text );
				ShowDialogSetHands();
				return true;
			}
		);
		SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventUserRegister2();
	}

	private void ShowDialogSetHands()
	{
		BaseDialog.stDialogEntity param = new BaseDialog.stDialogEntity();
		param.title		= TextGetter.Get("DialogTitle_TutorialSetHands");
		param.message	= TextGetter.Get("Tutorial_Skip_SetHandsBody");
		param.leftBtn	= TextGetter.Get("Label_LeftHand");
		param.rightBtn	= TextGetter.Get("Label_RightHand");
		param.btnFunc 	= CallbackSetHands;
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup( MenuManager.eDialogType.TutorialSetHands, param, 0f, 0f );
		SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventUserRegister1();
	}

	public bool CallbackSetHands(int i)
	{
		// Index 0 is the left-hand button; any other index is taken as right-handed.
		if( i == 0 )
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetHandCd( OokamiConst.HAND_LEFT );
		}
		else
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetHandCd( OokamiConst.HAND_RIGHT );
		}
		ShowDialogCreateAccountConfirm();
		return true;
	}

	private void ShowDialogCreateAccountConfirm()
	{
		// The message format gets the stored user name and a left or right label, chosen by
		// comparing the stored hand code with HAND_LEFT.
		string str = string.Format(TextGetter.Get("DialogMessage_TutorialCreateAccountConfirmBody"),
								   SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserName,
								   SingletonMonoBehaviour<PlayerManager>.Instance.GetHandCd() == OokamiConst.HAND_LEFT ? TextGetter.Get("Label_LeftHand") : TextGetter.Get("Label_RightHand"));
		
		BaseDialog.stDialogEntity param = new BaseDialog.stDialogEntity();
		param.title		= TextGetter.Get("DialogTitle_TutorialCreateAccountConfirm");
		param.message	= str;
		param.leftBtn	= TextGetter.Get(TextGetter.eTag.Common_No);
		param.rightBtn	= TextGetter.Get(TextGetter.eTag.Common_Yes);
		param.btnFunc 	= CallbackCreateAccountConfirm;
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup( MenuManager.eDialogType.TutorialSettingConfirm, param, 0f, 0f );
	}

	public bool CallbackCreateAccountConfirm(int i)
	{
		// No clears the name and sets the hand code to 0, then restarts the sequence from the
		// preset name dialog.
		if( i == 0 )
		{
			//NoのみUserRegister2ではない
			SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventUserRegisterRetry();
			
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdataUserName( string.Empty );
			SingletonMonoBehaviour<PlayerManager>.Instance.SetHandCd( 0 );
			GetPresetName();
		}
		else
		{
			NetworkAPI_UserRegist api = new NetworkAPI_UserRegist ();
	
			// Registration uses the stored name. On failure UserRegistFeiled reopens this
			// confirmation dialog.
			api.Run( SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserName , UserRegistSuccess, UserRegistFeiled, true);
		}
		return true;
	}

	// 会員登録成功
	private void UserRegistSuccess (NetworkAPI_Base api)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
		SingletonMonoBehaviour<AdjustManager>.Instance.SendToken( AdjustManager.eTrackingPoint.Z0070_UserRegister, 0 );
		
		// When the server returned terms data, the tutorial skip update is sent only after the
		// terms dialog's callback runs.
		if(api.TosData != null)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTosDialog(api.TosData, () =>
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate( TutorialManager.eTutorialState.TutorialSkip, SkipSuccess, SkipFailed);
			});
		}
		else
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate( TutorialManager.eTutorialState.TutorialSkip, SkipSuccess, SkipFailed);
		}
	}
	
	// スキップ成功
	public void SkipSuccess(NetworkAPI_Base api)
	{
		// Adjust トラックイベント送信
		SingletonMonoBehaviour<AdjustManager>.Instance.SendToken( AdjustManager.eTrackingPoint.Z0250_TutorialFullSkip, 0 );
		
		// Success sets the tutorial state index to 17 and saves the config. It then sets the
		// static skip flag and moves to the download screen one second later.
		SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex = 17;
		SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();
		
		TutorialManager.m_IsTutorialSkip = true;
		StartCoroutine(GotoDataDownLoad());
	}
	
	// スキップ失敗
	public void SkipFailed(NetworkAPI_Base api)
	{
		// Failure puts the tutorial state index back to 2 before the retry popup calls api.Retry.
		SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex = 2;
		m_RetryCount++;
		
		if(m_RetryCount >= 5)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane( string.Empty, TextGetter.Get ( "DialogMessage_DownloadRetryOrTitle" ), 
			delegate() {
				// タイトルへ戻る
				ScreenTransitions ( SceneManager.eScreenState.TitleMainMenu, true, false );
				return true;
			},
			TextGetter.Get ( "PopupBtn_ErrorTitle" ),
			delegate() {
				// 再送信
				api.Retry();
				return true;
			},
			TextGetter.Get ( "PopupBtn_ErrorRetry" ) );			
		}
		else
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get ( "PopupMessage_ErrorConnectRetry" ),
			delegate() {
				api.Retry();
				return true;
			},
			TextGetter.Get ( "PopupBtn_ErrorRetry" ) );
		}
	}
	
	// 会員登録失敗
	private void UserRegistFeiled (NetworkAPI_Base api)
	{
		ShowDialogCreateAccountConfirm();
    }
	
	// 1秒後にダウンロード画面へ
	IEnumerator GotoDataDownLoad ()
	{
		yield return new WaitForSeconds(1f);
		ScreenTransitions ( SceneManager.eScreenState.DataDownloadMenu, true, false );
	}

	private bool OnSkipNo()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate( TutorialManager.eTutorialState.PrologueEnd, null, null );
		SingletonMonoBehaviour<TutorialManager>.Instance.GotoTutorialScenario1001( m_ScreenNo, true );
		return true;
	}
	
	private void SetupPrologueData()
	{
		// Past the last page, the code marks the prologue as ended, fades in the attention text
		// and checks whether the download has also finished.
		if ( m_PrologueIndex >= PROLOAGUE_DATAS.Length )
		{
			m_IsPrologueEnd = true;
			AppearAttension();
			CheckAllEnd();
			return;
		}

		m_CrossTextures.ChangeTexture(PROLOAGUE_BGS[m_PrologueIndex]);

		OokamiUtil.SetLabelPrologue ( m_Labels[(int)eLabelKind.Prologue], PROLOAGUE_DATAS[m_PrologueIndex] , UtilColor.CoconutsBrown );
		m_Labels[(int)eLabelKind.Prologue].alpha = 1;
		Vector4 clipRegion = m_ClipPanel.baseClipRegion;
		float labelHeight = m_Labels[(int)eLabelKind.Prologue].localSize.y;
		// Worked example: with a label height of 100 and a clip softness y of 10, ypos is 100 +
		// 100 + 10 = 210. The clip then gets height 210 and y 50 + 105 = 155, and Update moves y
		// down toward 0 at 150 per second.
		float ypos = labelHeight + CLIPPING_MARGIN * 2 + m_ClipPanel.clipSoftness.y;
		clipRegion.w = ypos;
		clipRegion.y = labelHeight / 2 + ypos / 2;
		m_ClipPanel.baseClipRegion = clipRegion;
		// The per-page scroll target, state and timer are reset before the index advances.
		m_NextStateIndex = 0;
		m_ClipMoveEnd = 0.0f;
		m_AutoPorcTime = 0.0f;
		
		m_PrologueIndex ++;
	}
	
	private void AppearAttension()
	{
		m_Labels[(int)eLabelKind.Attention].gameObject.SetActive(true);
		Hashtable ht = new Hashtable();
		ht.Add ("from", 0f);
		ht.Add ("to", 1f);
		ht.Add ("time", 0.3f);
		ht.Add ("onupdate", "UpdateFadeIn" );
		// iTween drives a value from 0 to 1 over 0.3 s and calls UpdateFadeIn on this object with
		// each value.
		iTween.ValueTo(gameObject,ht);
	}
	
	private void UpdateFadeIn(float value)
	{
		m_Labels[(int)eLabelKind.Attention].alpha = value;
	}
}
