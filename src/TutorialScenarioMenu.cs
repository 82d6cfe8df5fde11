/*
 * Tutorial story menu that runs scenario 1001, then chains into 1002 on fade-out by reloading
 * scenario data and re-running Init. It also reacts to extra-action codes sent from the scenario:
 * hand choice, name entry, account confirmation, a white-out fade and a tutorial quest start
 * request. The m_isPopup flag blocks further extra actions while a dialog is open. Failed network
 * requests are resent until a shared counter reaches five, and then a popup sends the player back
 * to the title.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
public class TutorialScenarioMenu : QuestStoryMenu
{
    /// <summary>
    /// Values are compared against the integer that the scenario passes to TutorialExtraCallback.
    /// Codes not listed here just advance to the next message.
    /// </summary>
    private enum eTutorialExtraAction
    {
        ExtAct1001 = TUTORIAL_1001,
        ExtAct1101 = 1101,
        ExtAct1102 = 1102,        
        ExtAct1103 = 1103,
        ExtAct1201 = 1201,
        ExtAct1301 = 1301,
        ExtAct1401 = 1401,
    }
    #region Serialize

    [SerializeField]
    GameObject m_skipButton;

    [SerializeField]
    GameObject m_CutIn;

    [SerializeField]
    GameObject m_BgAlpha;

    [SerializeField]
    UISprite m_WhiteOut;

    [SerializeField]
    UIPanel m_CutInPanel;

    [SerializeField]
    BoxCollider m_BoxCol;

    #endregion

    /// <summary>
    /// Counts failed network attempts for both the quest-start and user-registration retries. It is
    /// reset only just before a registration request.
    /// </summary>
    private int m_RetryCount = 0;
    /// <summary>
    /// Set by ScreenOut and invoked once the fade-out finishes.
    /// </summary>
    private BaseMenu.OnComplete m_CompleteMethod;
    /// <summary>
    /// True while a tutorial dialog is open; TutorialExtraCallback ignores every action until it is
    /// cleared.
    /// </summary>
    private bool m_isPopup = false;

    public const int TUTORIAL_1001 = 1001;
    public const int TUTORIAL_1011 = 1011;
    public const int TUTORIAL_1021 = 1021;

    private string m_presetName;

    void LateUpdate()
    {
        // Runs every frame, so the skip button follows m_scenarioId even when it changes
        // mid-scene: it is shown only for scenarios 1001 and 1002 and hidden for every other
        // scenario.
        if (!m_skipButton.activeInHierarchy)
        {
            // ストーリーチュートリアルまでしかスキップボタンは表示しない
            if (m_scenarioId == TUTORIAL_1001 || m_scenarioId == 1002)
            {
                m_skipButton.SetActive(true);
            }
        }

        if (m_skipButton.activeInHierarchy)
        {
            if (m_scenarioId != TUTORIAL_1001 && m_scenarioId != 1002)
            {
                m_skipButton.SetActive(false);
            }
        }
    }

	/// <summary>
	/// For 1001 this marks the tutorial start and sends the tracking token. In every case it then
	/// loads the story_&lt;id&gt; data and stores NextScene, ScenarioID and StoryType as transfer
	/// data under those keys.
	/// </summary>
	public static void Prepare(int nextScene, int scenarioId, eStoryType type)
	{
		if (scenarioId == TUTORIAL_1001)
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.TutorialScenarioStart);
			
			// Adjust
			SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0030_Story00_Start);
		}
		// ストーリーデータの更新
		MasterStoryScenario.Create("story_" + scenarioId, false);
		
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("NextScene", nextScene);
		// 必要な値をここでセット
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ScenarioID", scenarioId);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("StoryType", type);
	}
    #region Implement BaseMenu       

    protected override void SetInfoMySelf()
    {
		SetScreenNo(SceneManager.eScreenState.TutorialScenarioMenu);
		m_PreLoadList.Add(m_ScreenNo);
         
        // The collider is enabled only between WhiteOutStart and CompleteWhiteIn.
        m_BoxCol.enabled = false;
    }

    protected override void SetPreLoadList()
    {
    }

    protected override void SetCallBackParam()
    {
        // Extra-action codes from the scenario are routed to TutorialExtraCallback.
        m_ExtCallback = TutorialExtraCallback;
        m_IsTutorial = true;
    }

    protected override void OnScenarioEnd()
    {
        // 1001 fades out and continues with 1002 in OnFadeOut1001Finish; 1011 goes to My Page;
        // every other scenario returns to m_state.
        switch (m_scenarioId)
        {
            case TUTORIAL_1001:
                SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(true, true, OnFadeOut1001Finish);
                break;

            case TUTORIAL_1011:
                ScreenTransitions(SceneManager.eScreenState.MyPageMenu, true, false);
                break;

            default:
                ScreenTransitions(m_state, true);
                break;
        }
    }


    #region ここから先は、virtual　をはずしたら要調整

    public override void ScreenOut(OnComplete _callback)
    {
        // Stored here because the fade callback takes no arguments.
        m_CompleteMethod = _callback;
        SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(true, true, CompleteFadeOutHandler);
    }

    private void CompleteFadeOutHandler()
    {
        m_CompleteMethod();
    }

    public override void ScreenIn(OnComplete _callback)
    {
        // The screen starts one screen width to the right of its default position and slides back
        // over 0.2 seconds.
        Vector3 temp = gameObject.transform.localPosition;

        temp.x = m_DefaultPos.x + Configuration.WIDTH;

        gameObject.transform.localPosition = temp;

        // 各オプションを入れて実行
        Hashtable ht = new Hashtable();
        ht.Add("x", m_DefaultPos.x);
        ht.Add("time", 0.2f);
        ht.Add("isLocal", true);
        // iTween calls this handler by name and passes the callback from oncompleteparams, so the
        // string must match CompleteScreenInHandler.
        ht.Add("oncomplete", "CompleteScreenInHandler");
        ht.Add("oncompleteparams", _callback);
        ht.Add("easetype", iTween.EaseType.linear);

        iTween.MoveTo(gameObject, ht);
    }

    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        _callback();
    }
    #endregion

    #endregion

    #region ここから先チュートリアル用

    private void OnFadeOut1001Finish()
    {
        // Swaps the scenario data to 1002 and updates ScenarioID before Init. It then resets the
        // editor flags and re-runs Init with the same extra-action handler.
        MasterStoryScenario.ReleaseAndCreate(1002);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ScenarioID", 1002);
        m_editor.m_isStarted = false;
        m_editor.m_isTutorial = true;
        Init(TutorialExtraCallback);
        StartCoroutine(OnFadeIn1002Start());
    }

    private IEnumerator OnFadeIn1002Start()
    {
        // Waits one frame after Init before fading back in.
        yield return null;

        SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(false, true);
    }

    private void OnFadeOut1002Finish()
    {
        // Same sequence as OnFadeOut1001Finish, but for scenario 1011.
        MasterStoryScenario.ReleaseAndCreate(TUTORIAL_1011);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ScenarioID", TUTORIAL_1011);
        m_editor.m_isStarted = false;
        m_editor.m_isTutorial = true;
        Init(TutorialExtraCallback);

        StartCoroutine(OnFadeIn1011Start());
    }

    private IEnumerator OnFadeIn1011Start()
    {
        yield return null;

        SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(false, true);
    }

    private void CallNext1012()
    {
        // Loads 1012 like the other chain steps, but it also clears m_isStartDelayed and starts no
        // fade-in.
        MasterStoryScenario.ReleaseAndCreate(1012);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ScenarioID", 1012);
        m_editor.m_isStarted = false;
        m_editor.m_isStartDelayed = false;
        m_editor.m_isTutorial = true;
        Init(TutorialExtraCallback);
    }

    void TutorialExtraCallback(int extParam)
    {
        // While a dialog is open, every extra action is dropped, including the default step.
        if (m_isPopup) return;

        switch (extParam)
        {
            case (int)eTutorialExtraAction.ExtAct1001:
                {
                    // Starts the tutorial quest on the server; success advances the message and
                    // failure goes to the retry handler. m_isPopup is not set here.
                    NetworkAPI_TutorialQuestStart api = new NetworkAPI_TutorialQuestStart();
                    api.Run(TutorialQuestStartSuccess, TutorialQuestStartFeiled);
                    // Adjust
                    SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0040_Story00_End);
                }
                break;

            // These three actions open dialogs and set m_isPopup, and each dialog's callback
            // clears it again.
            case (int)eTutorialExtraAction.ExtAct1101:
                m_isPopup = true;
                ShowDialogSetHands();
                break;

            case (int)eTutorialExtraAction.ExtAct1102:
                m_isPopup = true;
                GetPresetName();
                break;

            case (int)eTutorialExtraAction.ExtAct1103:
                m_isPopup = true;
                ShowDialogCreateAccountConfirm();
                break;

            case (int)eTutorialExtraAction.ExtAct1201:
                // Passes 101 to the step. 1301 does nothing, and 1401 starts the white-out.
                m_editor.StepNextMessage(101);
                break;

            case (int)eTutorialExtraAction.ExtAct1301:
                break;

            case (int)eTutorialExtraAction.ExtAct1401:
                WhiteOutStart();
                break;

            default:
                m_editor.StepNextMessage();
                break;
        }
    }

    // <summary>
    // 利き手の選択ダイアログを表示
    // </summary>
    void ShowDialogSetHands()
    {

        BaseDialog.stDialogEntity dEntity = new BaseDialog.stDialogEntity();
        dEntity.title = TextGetter.Get("DialogTitle_TutorialSetHands");
        dEntity.message = TextGetter.Get("DialogMessage_TutorialSetHandsBody");
        dEntity.leftBtn = TextGetter.Get("Label_LeftHand");
        dEntity.rightBtn = TextGetter.Get("Label_RightHand");
        dEntity.btnFunc = CallbackSetHands;
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TutorialSetHands, dEntity);

        //トラッキング　チュートリアル　ユーザー登録１　左手右手の選択
        SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventUserRegister1();
    }

    // <summary>
    // 選択した利きてを適用
    // </summary>
    public bool CallbackSetHands(int i)
    {
        m_isPopup = false;
        // Button 0 is the left-hand button; any other index sets right hand. m_isPopup is cleared
        // before the hand is saved and the message advances.
        if (i == 0)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.SetHandCd(OokamiConst.HAND_LEFT);
        }
        else
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.SetHandCd(OokamiConst.HAND_RIGHT);
        }

        m_editor.StepNextMessage();

        return true;
    }

    // <summary>
    // 名前決める系の
    // ここから
    // </summary>

    // <summary>
    // ダイアログの候補名取得API発火
    // </summary>
    void GetPresetName()
    {
        UserRegistPresetNameData.GetRandomPresetName(ShowDialogSetUserName);
    }


    // <summary>
    // 名前入力ダイアログ表示
    // </summary>
    void ShowDialogSetUserName(string presetName)
    {
        string defaultPresetName;
        // A null and an empty preset name both become an empty default in the dialog.
        if (!string.IsNullOrEmpty(presetName))
        {
            defaultPresetName = presetName;
        }
        else
        {
            defaultPresetName = string.Empty;
        }
        SingletonMonoBehaviour<MenuManager>.Instance.ShowUserNameRegist(defaultPresetName, (string text) =>
        {
            // Saves the entered name and advances the story; only then are extra actions accepted
            // again.
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdataUserName(text);
            m_editor.StepNextMessage();
            m_isPopup = false;
            return true;
        });
        SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventUserRegister2();
    }

    // <summary>
    // 確認ダイアログ
    // </summary>  
    void ShowDialogCreateAccountConfirm()
    {
        // name
        var username = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserName;

        // 利き手
        string handCd;
        // Any hand code other than HAND_LEFT, including the 0 set after a No answer, is shown as
        // right hand.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetHandCd() == OokamiConst.HAND_LEFT)
        {
            handCd = TextGetter.Get("Label_LeftHand");
        }
        else
        {
            handCd = TextGetter.Get("Label_RightHand");
        }

        //ダイアログ表示
        string message = string.Format(TextGetter.Get("DialogMessage_TutorialCreateAccountConfirmBody"), username, handCd);
        BaseDialog.stDialogEntity dEntity = new BaseDialog.stDialogEntity();
        dEntity.title = TextGetter.Get("DialogTitle_TutorialCreateAccountConfirm");
        dEntity.message = message;
        dEntity.leftBtn = TextGetter.Get(TextGetter.eTag.Common_No);
        dEntity.rightBtn = TextGetter.Get(TextGetter.eTag.Common_Yes);
        dEntity.btnFunc = CallbackCreateAccountConfirm;
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.TutorialSettingConfirm, dEntity);
    }

    // <summary>
    //確認ダイアログ
    // </summary>   
    public bool CallbackCreateAccountConfirm(int i)
    {
        m_isPopup = false;
        // No triggers the retry tracking event, clears the name, sets the hand code to 0 and steps
        // on. Yes resets the retry counter and registers the stored name.
        if (i == 0)
        {
            //No
            SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventUserRegisterRetry();
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdataUserName(string.Empty);
            SingletonMonoBehaviour<PlayerManager>.Instance.SetHandCd(0);
            m_editor.StepNextMessage();
        }
        else
        {
            //Yes
            //UserRegist API発火
            m_RetryCount = 0;
            NetworkAPI_UserRegist api = new NetworkAPI_UserRegist();
            api.Run(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserName, UserRegistSuccess, UserRegistFeiled);
        }
        return true;
    }

    void WhiteOutStart()
    {
        // Nothing happens while the white-out is already visible, so a repeated action cannot
        // start a second tween. Otherwise it enables the collider and animates alpha from 0 to 1
        // over 2 seconds through FadeValueUpdate, then calls CompleteWhiteOut.
        if (!m_WhiteOut.gameObject.activeSelf)
        {
            m_BoxCol.enabled = true;
            m_WhiteOut.gameObject.SetActive(true);

            // 各オプションを入れて実行
            Hashtable ht = new Hashtable();

            ht.Add("from", 0.0f);
            ht.Add("to", 1.0f);
            ht.Add("time", 2.0f);
            ht.Add("onupdate", "FadeValueUpdate");
            ht.Add("oncomplete", "CompleteWhiteOut");

            iTween.ValueTo(gameObject, ht);
        }
    }

    void CompleteWhiteOut()
    {
        // Advances the message with false while the screen is fully white, then fades back in.
        m_editor.StepNextMessage(false);
        WhiteInStart();
    }

    void WhiteInStart()
    {
        // The cut-in and background are hidden under the white screen; UserRegistSuccessAos is
        // what turns them on.
        m_CutIn.SetActive(false);
        m_BgAlpha.SetActive(false);

        Hashtable ht = new Hashtable();

        // Alpha goes from 1 to 0 over 0.5 seconds after a 1 second delay, so the whole white-out
        // takes 2 + 1 + 0.5 = 3.5 seconds.
        ht.Add("from", 1.0f);
        ht.Add("to", 0.0f);
        ht.Add("time", 0.5f);
        ht.Add("delay", 1.0f);
        ht.Add("onupdate", "FadeValueUpdate");
        ht.Add("oncomplete", "CompleteWhiteIn");

        iTween.ValueTo(gameObject, ht);
    }

    void CompleteWhiteIn()
    {
        // Hides the overlay, disables the collider and restarts the text run.
        m_WhiteOut.gameObject.SetActive(false);
        m_BoxCol.enabled = false;
        m_editor.StartTextRun();
    }

    void FadeValueUpdate(float value)
    {
        // Only alpha changes; the sprite keeps its RGB colour.
        Color color = m_WhiteOut.color;
        color.a = value;
        m_WhiteOut.color = color;
    }

    private void TutorialQuestStartSuccess(NetworkAPI_Base api)
    {
        m_editor.StepNextMessage();
        m_isPopup = false;
    }

    private void TutorialQuestStartFeiled(NetworkAPI_Base api)
    {
        // Five failed attempts in total show a one-button error that returns to the title and
        // clears m_isPopup. Before that, a fresh request is sent after each failure. The counter
        // is never reset on this path.
        m_RetryCount++;
        if (m_RetryCount >= 5)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                TextGetter.Get("DialogTitle_DownloadFailed"),
                TextGetter.Get("DialogMessage_DownloadFailed"),
                () =>
                {
                    ScreenTransitions(SceneManager.eScreenState.TitleMainMenu);
                    m_isPopup = false;
                    return true;
                },
                TextGetter.Get("Popup_Ok"));
        }
        else
        {
            NetworkAPI_TutorialQuestStart newAPi = new NetworkAPI_TutorialQuestStart();
            newAPi.Run(TutorialQuestStartSuccess, TutorialQuestStartFeiled);
        }
    }

    private void UserRegistSuccess(NetworkAPI_Base api)
    {
        SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();

        // Adjust
        SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0070_UserRegister);

        // When terms-of-service data comes back, the TOS dialog has to be closed before the
        // tutorial continues.
        if (api.TosData != null)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTosDialog
                (api.TosData, () =>
                {
                    UserRegistSuccessAos(api);
                });
        }
        else
        {
            UserRegistSuccessAos(api);
        }
    }

    private void UserRegistSuccessAos(NetworkAPI_Base api)
    {
        // Records the name-registration step, steps the message with 301 and shows the cut-in and
        // background again.
        SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.UserNameRegistEnd);
        m_editor.StepNextMessage(301);
        m_CutIn.SetActive(true);
        m_BgAlpha.SetActive(true);
    }

    private void UserRegistFeiled(NetworkAPI_Base api)
    {
        m_RetryCount++;
        // Uses the same five-failure limit, and each retry resends the currently stored user name.
        // Unlike the quest path, this popup callback leaves m_isPopup unchanged.
        if (m_RetryCount >= 5)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                TextGetter.Get("DialogTitle_DownloadFailed"),
                TextGetter.Get("DialogMessage_DownloadFailed"),
                () =>
                {
                    ScreenTransitions(SceneManager.eScreenState.TitleMainMenu);
                    return true;
                },
                TextGetter.Get("Popup_Ok"));
        }
        else
        {
            NetworkAPI_UserRegist newAPi = new NetworkAPI_UserRegist();
            newAPi.Run(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserName, UserRegistSuccess, UserRegistFeiled);
        }
    }
    #endregion

    #region OnClick
    // <summary>
    // "とばす"ボタンのコールバック
    // </summary>
    public void OnClickSkipTutorialScenario()
    {
        // Skipping starts the tutorial quest directly. On success it leaves for m_state instead of
        // advancing the scenario, and failures go through the shared retry handler.
        NetworkAPI_TutorialQuestStart api = new NetworkAPI_TutorialQuestStart();
        api.Run(TutorialQuestStartSuccessWithSkip, TutorialQuestStartFeiled);

        //トラッキング　ストーリー１とばす
        SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventStoryStart1();

        // Adjust
        SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0040_Story00_End);
    }

    private void TutorialQuestStartSuccessWithSkip(NetworkAPI_Base api)
    {
        // Called without the extra flags used in OnScenarioEnd.
        ScreenTransitions(m_state);
    }
    #endregion
}
