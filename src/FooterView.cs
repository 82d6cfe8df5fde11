/*
 * Drives the bottom menu bar: the tab buttons that switch screens, their notification badges, a
 * rotating one-line message strip, a guild battle countdown button and a sliding offer banner. Tab
 * taps go through ScreenTransitionsWrapper, which hides popups, calls the screen transition and
 * blocks input for half a second, while OnScreenChanged disables the tab of the screen now shown.
 * Tab art arrives as a stParameter parsed from a dictionary; FooterSpriteInitialize starts
 * LoadProc, which fetches the default and common atlases before each SetSprite coroutine applies
 * the art or falls back to built-in sprite names. Update runs the footer and banner slide
 * animations and, every frame, advances the guild battle clock, which is a server time plus the
 * real time elapsed since it was read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Class FooterView.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class FooterView : OokamiBaseMenu
{
    /// <summary>
    /// 前景
    /// </summary>
    private const bool CONST_FOREGROUND = true;
    #region メンバ変数

    /// <summary>
    /// Badges for each tab, indexed by eFooterMenu value, so the Mypage through Depot entries must
    /// sit at positions 0 to 5; UpdateIconBadge reads them and LoadProc moves their sprites onto
    /// the common atlas.
    /// </summary>
    [SerializeField]
    private List<IconBadge> m_MenuList = new List<IconBadge>();

    /// <summary>
    /// 背景
    /// </summary>
    [SerializeField]
    private UIWidget m_background;

    /// <summary>
    /// Atlas for the fallback tab art, filled by LoadProc; every fallback path in SetSprite loops
    /// until it is non-null, so SetDefault never runs before it arrives.
    /// </summary>
    private UIAtlas m_defaultAtlas;

    /// <summary>
    /// Atlas from MenuManager.GetCommonAtlas, set in LoadProc and given to the badge sprites and
    /// the guild battle button background.
    /// </summary>
    private UIAtlas m_commonAtlas;

    /// <summary>
    /// 無料回数ありバッジ
    /// </summary>
    [SerializeField]
    private IconBadge m_freeBadge;

    /// <summary>
    /// 姫とテロップ
    /// </summary>
    [SerializeField]
    private UISprite m_telop;

    /// <summary>
    /// 未読一言メッセージをプールしているリスト
    /// </summary>
    private List<OneLineMessage.stOneLineMessage> messageList = new List<OneLineMessage.stOneLineMessage>();
    /// <summary>
    /// Tab background sprites, indexed by eFooterMenu value 0 to 5; GetSprite returns these when no
    /// foreground is asked for.
    /// </summary>
    [SerializeField]
    private UISprite[] m_btnBgs;

    /// <summary>
    /// Overlay sprites drawn over each tab, indexed like m_btnBgs; SetSprite shows one only when
    /// the data names a foreground, and SetDefault empties them.
    /// </summary>
    [SerializeField]
    private UISprite[] m_btnFores;

    [SerializeField]
    private UISprite m_princess;

    /// <summary>
    /// Sized and indexed by eGuildBattleLabel, so index 0 is the StartTime label that carries the
    /// countdown text.
    /// </summary>
    [SerializeField]
    private UILabel[] m_GuildBattleLbl = new UILabel[(int)eGuildBattleLabel.Num];

    [SerializeField]
    private UISprite m_btnGuildBattleBg;

    [SerializeField]
    private UISprite[] m_sprGuildBattleSwords;

    [SerializeField]
    private UISprite m_sprBg;

    /// <summary>
    /// Scene this footer belongs to; FooterParamInitialize picks the screen number and preload list
    /// from it, handling MainMenu, Garden and DebugUnit.
    /// </summary>
    public SceneManager.eSceneState m_FooterSceneNo;

    /// <summary>
    /// Length in seconds of both the footer slide and the offer banner slide.
    /// </summary>
    [SerializeField]
    private float m_duration;

    /// <summary>
    /// True while Update moves the footer toward GetToPos(m_hide); Show and Hide set it.
    /// </summary>
    [SerializeField]
    private bool m_runAnimation = false;

    /// <summary>
    /// Target of the footer slide, true meaning the hidden position below the resting place.
    /// ShowOrHide toggles on this field.
    /// </summary>
    [SerializeField]
    private bool m_hide = false;

    [SerializeField]
    private BoxCollider[] m_colliders = null;

    [SerializeField]
    private UIButton[] m_buttons = null;

    /// <summary>
    /// While active it blocks taps on the footer; EnableButtons switches it.
    /// </summary>
    [SerializeField]
    private GameObject m_tapGuard = null;

    [SerializeField]
    private UIButton m_GuildBattleButton = default(UIButton);

    /// <summary>
    /// Pool of one-line message views; RunMessage takes the first inactive one for each message.
    /// </summary>
    [SerializeField]
    private OneLineMessage[] m_OneLineMessageArray = default(OneLineMessage[]);

    /// <summary>
    /// Sword animator that GuildBattleAnim either freezes on its first frame or lets run.
    /// </summary>
    [SerializeField]
    private Animator m_GuildBattleSwordAnimator;

    /// <summary>
    /// Holder of the offer banner, shared by the AppDriverManager and OokamiNoahHandler banners; it
    /// slides between the two GetToPopupPos positions.
    /// </summary>
    [SerializeField]
    private GameObject m_appdriverBtnObj;

	[SerializeField]
    private UITexture m_appdriverBtnTex;

    /// <summary>
    /// Objects whose renderers SetEffectLayer moves to sorting order 3.
    /// </summary>
    [SerializeField]
    private GameObject[] m_eff;

    /// <summary>
    /// Requested visibility, changed at once by Show and Hide before the slide ends, so it reads as
    /// the target state, not the current position.
    /// </summary>
    private bool m_isOpen = true;

    /// <summary>
    /// Set when the guild battle button starts its transition; further taps on it are ignored until
    /// SetFooterScreen(false) clears it.
    /// </summary>
    private bool m_isFotterScreen = false;

    /// <summary>
    /// Target of the banner slide; it starts true, matching a banner that begins hidden with
    /// m_isOpenPopup false.
    /// </summary>
    private bool m_hidePopup = true;

    /// <summary>
    /// 城に滞在して入れる時間かどうか
    /// </summary>
    private bool m_battle = false;

    /// <summary>
    /// 準備時間かどうか
    /// </summary>
    private bool m_preparation = false;

    /// <summary>
    /// 一言メッセージの一巡が完了したかのフラグ
    /// </summary>
    private bool m_DeleteCorflag;

    /// <summary>
    /// フッターのアニメーションの経過時間
    /// </summary>
    private float m_time;

    /// <summary>
    /// 基準時刻を取得した時点の起動からの経過時間（秒）
    /// </summary>
    private float m_fPrevRTSStartup;

    /// <summary>
    /// ギルドバトル開始などの残り時間
    /// </summary>
    private System.TimeSpan m_TimeSpan;

    /// <summary>
    /// 画面遷移チェック用デリゲート
    /// </summary>
    private TransitonsCheckDelegate m_TransitionsCheckDelegate;

    /// <summary>
    /// 現在の時間
    /// </summary>
    private System.DateTime m_NowTime;

    /// <summary>
    /// ポップアップのアニメーションの経過時間
    /// </summary>
    private float m_timePopup;

    /// <summary>
    /// Handle of the running RunMessage coroutine, kept so PrincessCommentSetting can stop it
    /// before the message list is rebuilt.
    /// </summary>
    private Coroutine m_corPrincessMessage;

    /// <summary>
    /// Whether the banner is shown or sliding in; ShowPopup and HidePopup return early when it
    /// already matches their goal.
    /// </summary>
    private bool m_isOpenPopup;

    /// <summary>
    /// Set by InterceptShowAppDriver; a banner texture that finishes loading while it is true is
    /// stored but not shown.
    /// </summary>
    private bool m_showPopupIntercept;

    /// <summary>
    /// True while Update slides the banner toward GetToPopupPos(m_hidePopup).
    /// </summary>
    private bool m_runAnimationOverlay;

    /// <summary>
    /// Copy of the free gacha flag; while true, UpdateIconBadge hides the gacha badge so only
    /// m_freeBadge shows.
    /// </summary>
    private bool m_freeEnable = false;

    #endregion

    #region props

    /// <summary>
    /// Gets a value indicating whether this instance is open.
    /// </summary>
    /// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
    public bool isOpen
    {
        get { return m_isOpen; }
    }

    /// <summary>
    /// Gets a value indicating whether is open popup.
    /// </summary>
    /// <value><c>true</c> if this instance is open popup; otherwise, <c>false</c>.</value>
    public bool isOpenPopup
    {
        get { return m_isOpenPopup; }
    }
 
    #endregion

    #region MonoBehaviour methods

    /// <summary>
    /// MonoBehaviour awake method
    /// </summary>
    private void Awake()
    {
        // Sets up everything that needs no loaded atlas: free badge, effect order, guild battle
        // state, the message rotation and the screen registration.
        FooterParamInitialize();
        // Keeps the default atlas empty until LoadProc fills it, which is the signal that waiting
        // SetSprite fallbacks proceed on.
        m_defaultAtlas = null;
    }

    /// <summary>
    /// MonoBehaviour start method
    /// </summary>
    private void Start()
    {
    }

    private void OnEnable()
    {
        // Rereads the badge counts from PlayerManager each time the footer is enabled.
        OnUpdateIconBatch();
    }

    /// <summary>
    /// Update処理
    /// </summary>
    private new void Update()
    {
        // Linear slide: each frame adds the whole distance times deltaTime over m_duration, and
        // once m_time reaches m_duration the position snaps to the target. With m_duration 0.5 and
        // a 170-unit distance, a 0.02 s frame moves 6.8 units.
        if (m_runAnimation)
        {
            m_time += TimeManager.deltaTime;
            if (m_time >= m_duration)
            {
                m_runAnimation = false;
                m_time = 0.0f;
                this.gameObject.transform.localPosition = GetToPos(m_hide);
                // Returning here also skips the banner step and UpdateGameTime for this one frame.
                return;
            }
            else
            {
                // The step comes from the two end positions, not the current one, so the distance
                // covered depends only on the time passed.
                this.gameObject.transform.localPosition += (GetToPos(m_hide) - GetToPos(!m_hide)) * TimeManager.deltaTime / m_duration;
            }
        }
        if (m_runAnimationOverlay)
        {
            m_timePopup += TimeManager.deltaTime;
            if (m_timePopup >= m_duration)
            {
                m_runAnimationOverlay = false;
                m_timePopup = 0.0f;
                m_appdriverBtnObj.transform.localPosition = GetToPopupPos(m_hidePopup);
                // When the banner's slide ends hidden, its object is deactivated and the
                // AppDriverManager resource released; the return below skips UpdateGameTime for
                // that frame.
                if(m_hidePopup)
                {
                    m_appdriverBtnObj.SetActive(false);
                    //AppDriver : 画面を隠すときリソースを解放する
                    AppDriverManager.ReleaseObj(AppDriverManager.eAppDriverBtnState.Gacha);
                }
                return;
            }
            else
            {
                m_appdriverBtnObj.transform.localPosition += (GetToPopupPos(m_hidePopup) - GetToPopupPos(!m_hidePopup)) * TimeManager.deltaTime / m_duration;
            }
        }

        // Runs every frame except the frame in which one of the slides above finished.
        UpdateGameTime();
    }

    #endregion

    /// <summary>
    /// Clears the ribbon on the header's item boost display before a tab transition; does nothing
    /// when the scene has no header.
    /// </summary>
    private void RanstarRibbonInVisible()
    {
        // スクリーン遷移に入ったので、ランかブーストリボンを消す
        HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
        if (header != null) header.GetItemBoostRibbon.RanstarDisplayClear();
    }

    /// <summary>
    /// フッターの高さ取得.
    /// </summary>
    /// <returns>The height.</returns>
    public int GetHeight()
    {
        // Footer height in UI units from the background widget; both the footer and banner
        // positions are derived from it.
        return m_background.height;
    }

    /// <summary>
    /// マイページメニュー画面へ遷移します
    /// </summary>
    public void OnClickMyPage()
    {
        // Each tab handler plays the OK sound, clears the ribbon and hands off to
        // ScreenTransitionsWrapper, which ignores a tap on the screen already shown.
        OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();

        ScreenTransitionsWrapper(SceneManager.eScreenState.MyPageMenu);
    }

    /// <summary>
    /// ユニットリスト画面へ遷移します
    /// </summary>
    public void OnClickUnitList()
    {
        OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();

        ScreenTransitionsWrapper(SceneManager.eScreenState.UnitMenu);
    }

    /// <summary>
    /// ガチャメニューへ遷移します
    /// </summary>
    public void OnClickGacha()
    {
        OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();

        // During the tutorial GachaMenu is used, else GachaMenu2; FooterParamInitialize preloads
        // by the same test, so the two choices must stay in step.
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
        {
            ScreenTransitionsWrapper(SceneManager.eScreenState.GachaMenu);
        }
        else
        {
            ScreenTransitionsWrapper(SceneManager.eScreenState.GachaMenu2);
        }
    }

    /// <summary>
    /// ショップメニューへ遷移します
    /// </summary>
    public void OnClickShop()
    {
        OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();

        ScreenTransitionsWrapper(SceneManager.eScreenState.ShopMainMenu);
    }

    /// <summary>
    /// メニューへ遷移します
    /// </summary>
    public void OnClickMenuList()
    {
        OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();

        ScreenTransitionsWrapper(SceneManager.eScreenState.OtherMenu);
    }

    /// <summary>
    /// アイテムメニューへ遷移します
    /// </summary>
    public void OnClickDepot()
    {
        OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();

        ScreenTransitionsWrapper(SceneManager.eScreenState.DepotMenu);
    }

    /// <summary>
    /// ギルドメニューへ遷移します
    /// </summary>
    public void OnClickGuildBattle()
    {
        OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();

        // TransitionsCheck lets the owner veto the move; with no delegate registered it proceeds
        // at once.
        TransitionsCheck(
            (result) =>
            {
                // A vetoed check, or a transition this button already started, ends here, so
                // repeated taps cannot stack transitions.
                if (!result || m_isFotterScreen)
                {
                    return;
                }

                HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
                if (header != null) header.HidePopup();
                HidePopup();

                m_isFotterScreen = true;
                GuildDataManager.SetCallApiForGuildInfo(true);
                SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitionsForGuildBattle();
                // Blocks input for the half second of ShowTapGuard; the callback passed is empty.
                SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(ShowTapGuard(() => { 
                }));
            });
    }

    /// <summary>
    /// AppDriverのオファーウォールを開く
    /// </summary>
    public void OnClickAppDriver()
    {
		AppDriverManager.OpenOfferWall();
    }

	/// <summary>
    /// Noahウォールをを開く
    /// </summary>
    public void OnClickNoahPass()
    {
		NoahUnity.OokamiNoahHandler.Instance.OfferGlobalOrientation();
    }

    /// <summary>
    /// 画面遷移をラップ.
    /// </summary>
    /// <param name="screen">遷移画面.</param>
    private void ScreenTransitionsWrapper(SceneManager.eScreenState screen)
    {
        // Screen numbers are compared as ints; a tap on the current screen's tab does nothing, not
        // even hiding popups.
        int currentScreen = SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo();
        if ((int)screen == currentScreen) { return; }

        // The header popup and this footer's banner are hidden first, so neither stays over the
        // new screen.
        HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
        if (header != null) header.HidePopup();

        HidePopup();

        ScreenTransitions(screen);

        // The coroutine runs on MenuManager, so deactivating this footer does not stop it before
        // CloseTapGuard is reached.
        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(ShowTapGuard());
    }

    /// <summary>
    /// 画面変更時通知.
    /// </summary>
    /// <param name="screen">画面ナンバー.</param>
    public void OnScreenChanged(int screen)
    {
        // Maps the screen shown to the tab index SetEnableBtn disables; both gacha screens map to
        // tab 2, and any other screen passes -1, enabling every tab.
        switch (screen)
        {
            case (int)SceneManager.eScreenState.MyPageMenu:
                SetEnableBtn(0);
                break;

            case (int)SceneManager.eScreenState.UnitMenu:
                SetEnableBtn(1);
                break;

            case (int)SceneManager.eScreenState.GachaMenu:
            case (int)SceneManager.eScreenState.GachaMenu2:
                SetEnableBtn(2);
                break;

            case (int)SceneManager.eScreenState.ShopMainMenu:
                SetEnableBtn(3);
                break;

            case (int)SceneManager.eScreenState.OtherMenu:
                SetEnableBtn(4);
                break;

            case (int)SceneManager.eScreenState.DepotMenu:
                SetEnableBtn(5);
                break;

            default:
                SetEnableBtn(-1);
                break;
        }
    }

    /// <summary>
    /// ボタンの有効無効設定
    /// </summary>
    /// <param name="index">無効にするボタンのindex -1なら全て有効になる</param>
    public void SetEnableBtn(int index)
    {
        // For index 2, button 2 becomes Disabled and every other one Normal; a button held down
        // keeps its Pressed look, but its isEnabled is still updated.
        for (int i = 0; i < m_buttons.Length; i++)
        {
            if (m_buttons[i].state != UIButtonColor.State.Pressed)
            {
                m_buttons[i].SetState(i == index ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, true);
            }

            m_buttons[i].isEnabled = (i != index) ? true : false;
        }
    }

    /// <summary>
    /// フッター初期化
    /// </summary>
    private void FooterParamInitialize()
    {
        // SetFreeBadge also calls OnUpdateIconBatch, so the badges are drawn from PlayerManager
        // data already during Awake.
        SetFreeBadge(SingletonMonoBehaviour<PlayerManager>.Instance.freeGachaFlag);

        SetEffectLayer();
        SetGuildBattle();

        ShowPrincessComment();

        // Registers this view's screen number and, for the main menu only, queues tab screens in
        // the inherited preload list; shop and depot are not queued.
        switch (m_FooterSceneNo)
        {
            case SceneManager.eSceneState.MainMenu:
                SetScreenNo(SceneManager.eScreenState.MainMenuFooterMenu);
                m_PreLoadList.Add((int)SceneManager.eScreenState.MyPageMenu);
                m_PreLoadList.Add((int)SceneManager.eScreenState.UnitMenu);
                if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial) {
                    m_PreLoadList.Add((int)SceneManager.eScreenState.GachaMenu);
                } else {
                    m_PreLoadList.Add((int)SceneManager.eScreenState.GachaMenu2);
                }
                m_PreLoadList.Add((int)SceneManager.eScreenState.OtherMenu);
                break;

            case SceneManager.eSceneState.Garden:
                SetScreenNo(SceneManager.eScreenState.GardenFooterMenu);
                break;

            case SceneManager.eSceneState.DebugUnit:
                SetScreenNo(SceneManager.eScreenState.DebugUnitFooterMenu);
                break;
        }
    }

    /// <summary>
    /// タップガードを表示.
    /// </summary>
    /// <param name="callback">コールバック.</param>
    private IEnumerator ShowTapGuard(Action callback = null)
    {
        // Shows the guard, waits half a second of scaled time, runs the callback, then closes the
        // guard, so the callback runs while taps are still blocked.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard(null);

        yield return new WaitForSeconds(0.5f);
                
        if (callback != null)
        {
            callback();
        }

        SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
    }

    /// <summary>
    /// 一言メッセージ実行
    /// </summary>
    /// <returns></returns>
    private IEnumerator RunMessage()
    {
        // Loops until stopped from outside, one pass over messageList at a time; StopCoroutine in
        // PrincessCommentSetting or disabling the object ends it.
        while (true)
        {
            // The flag is false during a pass and true only for the frame between passes, which is
            // the point PrincessCommentSetting waits for.
            m_DeleteCorflag = false;
            foreach (OneLineMessage.stOneLineMessage message in this.messageList)
            {
                OneLineMessage currentMessage = null;
                // Takes the first pooled view whose GameObject is inactive; when every view is
                // active the message is skipped for this pass.
                for (int i = 0; i < m_OneLineMessageArray.Length; i++)
                {
                    if (!m_OneLineMessageArray[i].gameObject.activeSelf)
                    {
                        currentMessage = m_OneLineMessageArray[i];
                        break;
                    }
                }

                if (currentMessage != null)
                {
                    // A page-type message adds its target screen number to the preload list each
                    // time it is shown.
                    if (message.type == OneLineMessage.eOneLineActionType.Pages)
                    {
                        m_PreLoadList.Add((int)message.param);
                    }

                    // Waits until the view finishes this line before moving to the next message;
                    // the index callback is empty.
                    yield return StartCoroutine(currentMessage.RunTextLine(message, (index) =>
                    {
                    }));
                }
            }
                
            m_DeleteCorflag = true;
            // With an empty list this still yields once per frame, so the loop never blocks the
            // main thread.
            yield return null;
        }
    }

    /// <summary>
    /// 表示する座標取得.
    /// </summary>
    /// <returns> The position.</returns>
    /// <param name="hide">隠すかどうか.</param>
    private Vector3 GetToPos(bool hide)
    {
        if (hide)
        {
            // The hidden position lies the footer height plus 50 below the resting place; a
            // 120-high footer hides at y = -170.
            return new Vector3(0f, -(GetHeight() + 50), 0f);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// 表示する座標取得.
    /// </summary>
    /// <returns> The position.</returns>
    /// <param name="hide">隠すかどうか.</param>
    private Vector3 GetToPopupPos(bool hide)
    {
        if (hide)
        {
            // The banner sits at its origin when hidden and rises to height minus 4 when shown, so
            // a 120-high footer gives y = 116.
            return Vector3.zero;
        }

        return new Vector3(0f, GetHeight() - 4, 0f);
    }

    /// <summary>
    /// フッターを表示する.
    /// </summary>
    public void Show()
    {
        // Does nothing if already open; otherwise the footer jumps to the hidden position and
        // Update slides it to y = 0 over m_duration.
        if (m_isOpen) { return; }

        m_isOpen = true;
        m_hide = false;
        m_runAnimation = true;   
        this.gameObject.transform.localPosition = GetToPos(!m_hide);
    }

    /// <summary>
    /// フッターを隠す.
    /// </summary>
    public void Hide()
    {
        // Mirror of Show: jumps to the shown position and slides down to the hidden one.
        if (!m_isOpen) { return; }

        m_isOpen = false;
        m_hide = true;
        m_runAnimation = true;
        this.gameObject.transform.localPosition = GetToPos(!m_hide);
    }

    /// <summary>
    /// フッターを表示/フッターを隠す.
    /// </summary>
    public void ShowOrHide()
    {
        // Toggles on the slide target m_hide, which Show and Hide keep equal to the opposite of
        // m_isOpen.
        if (m_hide)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// サブ画面呼び出し時のアプリドライバー表示防止
    /// </summary>
    public void InterceptShowAppDriver()
    {
        // Affects only loads already in flight, since each new load resets the flag.
        m_showPopupIntercept = true;
    }

    /// <summary>
    /// アプリドライバーによるオファーバナー表示
    /// </summary>
    /// <param name="path"></param>
    public void ShowAppDriverBtn(string path = null)
    {
        HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();

        // A null or empty path hides any banner instead of loading one.
        if (string.IsNullOrEmpty(path))
        {
            HidePopup();
            return;
        }

        LoadAppDriverTex(path);
    }

	/// <summary>
	/// アプリドライバーによるオファーバナー表示
	/// </summary>
	/// <param name="path"></param>
	private void LoadAppDriverTex(string path)
	{
        // 同じフレームに呼び出された場合は実行しない。
        m_showPopupIntercept = false;

        // The old texture is cleared as the asynchronous load starts, so a previous image is not
        // kept.
        m_appdriverBtnTex.mainTexture = null;

		AppDriverManager.LoadTexture(AppDriverManager.eAppDriverBtnState.Gacha, path,
			(tex2D) =>
			{
				// The texture is stored even when the intercept check below then keeps the banner
				// hidden.
				m_appdriverBtnTex.mainTexture = tex2D;

				// サブ画面呼び出し時に表示が行われた場合は実行しない。
				if (m_showPopupIntercept)
				{
					return;
				}

				// ピクセルパーフェクト化
				m_appdriverBtnTex.MakePixelPerfect();
        
				// Without a UIEventTrigger the banner keeps its texture but is not shown.
				UIEventTrigger trigger = m_appdriverBtnTex.GetComponent<UIEventTrigger>();
        
				if (trigger == null)
				{
                    return;
                }
                
				// Removing both offer handlers and setting this one leaves the shared trigger
				// calling only the handler for this banner's source.
				EventDelegate.Remove(trigger.onClick, OnClickAppDriver);
				EventDelegate.Remove(trigger.onClick, OnClickNoahPass);
				EventDelegate.Set(trigger.onClick, OnClickAppDriver);

                ShowPopup();
            },
			() =>
			{
				// A failed load deactivates the banner object without touching m_isOpenPopup.
				m_appdriverBtnObj.SetActive(false);
            });
	}
    
	/// <summary>
	/// Noahパスポートによるオファーバナー表示
	/// </summary>
	/// <param name="path"></param>
	public void NoahPassBtn(string path = null)
	{
		// When GetOfferFlag reports false the banner is hidden and nothing is loaded.
		if(!NoahUnity.Noah.Instance.GetOfferFlag()) {
			HidePopup();
			return;
		}

		HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();

        if (string.IsNullOrEmpty(path))
        {
            HidePopup();
            return;
        }

		LoadNoahPassTex(path);
	}

	/// <summary>
	/// Noahパスポートによるオファーバナー表示
	/// </summary>
	/// <param name="path"></param>
	private void LoadNoahPassTex(string path)
	{
        // 同じフレームに呼び出された場合は実行しない。
        m_showPopupIntercept = false;

        m_appdriverBtnTex.mainTexture = null;

		// Same flow as LoadAppDriverTex, but the texture comes from OokamiNoahHandler and clicks
		// go to OnClickNoahPass.
		NoahUnity.OokamiNoahHandler.LoadTexture(NoahUnity.OokamiNoahHandler.eNoahPassBtnState.Gacha, path,
			(tex2D) =>
			{
				m_appdriverBtnTex.mainTexture = tex2D;

				// サブ画面呼び出し時に表示が行われた場合は実行しない。
				if (m_showPopupIntercept)
				{
					return;
				}

				// ピクセルパーフェクト化
				m_appdriverBtnTex.MakePixelPerfect();
        
				UIEventTrigger trigger = m_appdriverBtnTex.GetComponent<UIEventTrigger>();
        
				if (trigger == null)
				{
                    return;
                }
                
				EventDelegate.Remove(trigger.onClick, OnClickAppDriver);
				EventDelegate.Remove(trigger.onClick, OnClickNoahPass);
				EventDelegate.Set(trigger.onClick, OnClickNoahPass);

                ShowPopup();
            },
			() =>
			{
				m_appdriverBtnObj.SetActive(false);
            });
	}
    
    /// <summary>
    /// アプリドライバーのオファーバナーを表示する.
    /// </summary>
    private void ShowPopup()
    {
        // Starts the slide from the hidden position with the object active; the princess, telop
        // and guild battle button are hidden while the banner is up.
        if (m_isOpenPopup) { return; }

        m_isOpenPopup = true;
        m_hidePopup = false;
        m_runAnimationOverlay = true;
        m_appdriverBtnObj.transform.localPosition = GetToPopupPos(!m_hidePopup);
        m_appdriverBtnObj.SetActive(true);

        ActiveHimeTimer(false);
    }

    /// <summary>
    /// アプリドライバーのオファーバナーを隠す.
    /// </summary>
    public void HidePopup()
    {
        // Starts the slide back down; the object stays active until Update ends the slide, but the
        // princess, telop and guild battle button return at once.
        if (!m_isOpenPopup) { return; }

        m_isOpenPopup = false;
        m_hidePopup = true;
        m_runAnimationOverlay = true;
        m_appdriverBtnObj.transform.localPosition = GetToPopupPos(!m_hidePopup);

        ActiveHimeTimer(true);
    }

    public IEnumerator PrincessCommentSetting()
    {
        // Waits until RunMessage is between passes, so no line is stopped while it is being shown,
        // then restarts the rotation with a rebuilt list.
        while (!m_DeleteCorflag)
        {
            yield return null;
        }

        // Requires a started rotation; ShowPrincessComment, first called from Awake, sets
        // m_corPrincessMessage.
        StopCoroutine(m_corPrincessMessage);
        ShowPrincessComment();
    }

    /// <summary>
    /// 姫コメント表示
    /// </summary>
    private void ShowPrincessComment()
    {
        // Builds the list by priority: an application-layer comment with a non-empty URL, else a
        // non-empty PrincessComment as a dialog, else one dialog per master comment, which may be
        // none.
        messageList.Clear();
        //アプリケーション層が一番優先度が高い
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PrincessCommentAppLayer != null
            && SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PrincessCommentAppLayer.Url != string.Empty)
        {
            // アプリケーション層があるときの処理
            BaseDialog.stDialogEntity AppLayerParam = new BaseDialog.stDialogEntity();
            AppLayerParam.title = TextGetter.Get("Popup_PrincessCommentTitle");
            AppLayerParam.message = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PrincessComment;
            AppLayerParam.btnFunc = (val) =>
            {
                return true;
            };
            AppLayerParam.btnType = BaseDialog.eBtnType.OnlyOk;
            AppLayerParam.centerBtn = TextGetter.Get("Dialog_DefaultBtn_Center");
            // The strip text has its newlines removed while the dialog keeps the full message;
            // each entry also receives TransitionsCheck, the same veto hook the guild battle
            // button uses.
            messageList.Add(new OneLineMessage.stOneLineMessage(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PrincessComment.Replace(Environment.NewLine, string.Empty), OneLineMessage.eOneLineActionType.ApplicationLayer, AppLayerParam, TransitionsCheck));
        }
        else if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PrincessComment != string.Empty)
        {
            //バナー注意書きメッセージ
            BaseDialog.stDialogEntity BannerParam = new BaseDialog.stDialogEntity();
            BannerParam.title = TextGetter.Get("Popup_PrincessCommentTitle");
            BannerParam.message = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PrincessComment;
            BannerParam.btnFunc = (val) =>
            {
                return true;
            };
            BannerParam.btnType = BaseDialog.eBtnType.OnlyOk;
            BannerParam.centerBtn = TextGetter.Get("Dialog_DefaultBtn_Center");
            messageList.Add(new OneLineMessage.stOneLineMessage(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PrincessComment.Replace(Environment.NewLine, string.Empty), OneLineMessage.eOneLineActionType.Dialog, BannerParam, TransitionsCheck));
        }
        else
        {
            //最も優先度が低い姫コメント
            List<MasterPrincessComment.Data> dataList = MasterPrincessComment.GetCommentList();
            for (int i = 0; i < dataList.Count; i++)
            {
                MasterPrincessComment.Data data = dataList[i];
                BaseDialog.stDialogEntity param = new BaseDialog.stDialogEntity();
                param.title = TextGetter.Get("Popup_PrincessCommentTitle");
                param.message = data.m_PrincessComment;
                param.btnFunc = (val) =>
                {
                    return true;
                };
                param.btnType = BaseDialog.eBtnType.OnlyOk;
                param.centerBtn = TextGetter.Get("Dialog_DefaultBtn_Center");
                messageList.Add(new OneLineMessage.stOneLineMessage(dataList[i].m_PrincessComment.Replace(Environment.NewLine, string.Empty), OneLineMessage.eOneLineActionType.Dialog, param, TransitionsCheck));
            }
        }

        // The handle is kept in m_corPrincessMessage so PrincessCommentSetting can stop this
        // rotation later.
        m_corPrincessMessage = StartCoroutine("RunMessage");
    }

    /// <summary>
    /// 渡されたIconBadgeを書き換える
    /// 0で非表示
    /// -1でバッチフラグ
    /// その他数値で直接番号
    /// </summary>
    /// <param name="footerMenu"></param>
    /// <param name="badgeDiv"></param>
    /// <param name="isEnable"></param>
    private void UpdateIconBadge(eFooterMenu footerMenu, int badgeDiv, bool isEnable)
    {
        // badgeDiv 0 hides the badge, a negative value shows the flag text and a positive one the
        // count; 5 shows "5" on common_icon_badge11, while -2 shows the flag text in black on
        // common_icon_badge14.
        IconBadge Badge = m_MenuList[(int)footerMenu];
        string text = ConvDispTextByCount(badgeDiv);

        //表示する背景画像を取得
        string badgeBackGround = GetBadgeBackGround(badgeDiv);

        //マイガチャ無料回数があるときはガチャのお知らせを非表示
        if (footerMenu == eFooterMenu.Gacha && m_freeEnable)
        {
            // This check comes before isEnable, so the free badge wins even when the gacha count
            // is non-zero.
            Badge.SetDispEnable(false);
            return;
        }

        //各リストから取得する値がすべて0の場合お知らせ表示を非表示に
        if (!isEnable)
        {
            Badge.SetDispEnable(false);
        }
        else
        {
            Badge.SetDispEnable(true);
            
            // 数値の際に背景の長さによってラベルの色を変える処理
            text = GetLabelColor(Badge, badgeDiv) + text;
            // GetLabelColor also moves the label, so it runs for every shown badge and resets the
            // offset left by an earlier -2 value.
            Badge.SetText(text);

            if (!string.IsNullOrEmpty(badgeBackGround))
            {
                UISprite sprite = Badge.GetSprite();

                sprite.spriteName = badgeBackGround;
                Badge.SetSprite(sprite);
            }
        }
    }
    /// <summary>
    /// 画面遷移先を受け取り、そこに遷移していいかの確認のあと遷移
    /// </summary>
    /// <param name="i"></param>
    public void ScreenTransitions(int i)
    {
        // Casts a raw screen number to eScreenState and calls the typed overload.
        ScreenTransitions((SceneManager.eScreenState)i);
    }

    /// <summary>
    /// footer上のボタン類をタップできないようにする
    /// </summary>
    /// <param name="val"></param>
    public void EnableButtons(bool val)
    {
        // true hides the guard and makes the footer tappable; false shows it.
        m_tapGuard.SetActive(!val);
    }

    public void OnUpdateIconBatch()
    {
        // Each tab's badge is on when its badgeDiv is non-zero; the gacha badge is still held
        // hidden while m_freeEnable is set.
        FooterView.stParameter parameter = SingletonMonoBehaviour<PlayerManager>.Instance.GetFooterParameter();

        //各項目のお知らせアイコン更新
        UpdateIconBadge(eFooterMenu.Mypage, parameter.mypageAtlas.badgeDiv, !parameter.mypageAtlas.badgeDiv.Equals(0));
        UpdateIconBadge(eFooterMenu.Unit, parameter.unitAtlas.badgeDiv, !parameter.unitAtlas.badgeDiv.Equals(0));
        UpdateIconBadge(eFooterMenu.Depot, parameter.depotAtlas.badgeDiv, !parameter.depotAtlas.badgeDiv.Equals(0));
        UpdateIconBadge(eFooterMenu.Gacha, parameter.gachaAtlas.badgeDiv, !parameter.gachaAtlas.badgeDiv.Equals(0));
        UpdateIconBadge(eFooterMenu.Shop, parameter.shopAtlas.badgeDiv, !parameter.shopAtlas.badgeDiv.Equals(0));
        UpdateIconBadge(eFooterMenu.Other, parameter.otherAtlas.badgeDiv, !parameter.otherAtlas.badgeDiv.Equals(0));
    }

    /// <summary>
    /// 表示するテキストをカウント数に合わせて表示
    /// </summary>
    private string ConvDispTextByCount(int count)
    {
        // -1 and -2 both give the Footer_BatchFlgText string; 0 gives empty text.
        if (count < 0)
        {
            return TextGetter.Get("Footer_BatchFlgText");
        }
        else if (count > 0)
        {
            return count.ToString();
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// カウント数をもとに表示する背景画像を決める
    /// </summary>
    private string GetBadgeBackGround(int count)
    {
        if (count < 0)
        {
            // -2 picks common_icon_badge14; every other non-zero value uses common_icon_badge11.
            if(count.Equals(-2))
            {
                return "common_icon_badge14";
            }
            return "common_icon_badge11";
        }
        else if (count > 0)
        {
            return "common_icon_badge11";
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// バッジの背景の長さに合わせて数値のラベル色とオフセット値を変更
    /// </summary>
    /// <param name="badge"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    private string GetLabelColor(IconBadge badge, int count)
    {
        //テキストの場合
        if (count < 0)
        {
            //背景画像の長さによって色とポジションを変更
            if (count.Equals(-2))
            {
                // The [000000] prefix is an NGUI color tag that makes the text black, and the
                // label moves to y = -3 for this background; other values restore the default y,
                // keeping x.
                badge.SetLabelOffset(new Vector2(badge.GetLabelOffset().x, -3f));
                return "[000000]";
            }
        }
        badge.SetLabelOffset(new Vector2(badge.GetLabelOffset().x, badge.GetDefaultLabelOffset().y));
        return string.Empty;
    }

    private IEnumerator LoadProc(FooterView.stParameter param)
    {
        // Waits until the scene reports a footer, then loads the default atlas; setting
        // m_defaultAtlas releases any SetSprite fallbacks that are waiting.
        while (SceneManager.Instance.m_CurrentScene.GetFooter() == null)
        {
            yield return null;
        }
        UIAtlas atlas = null;
        yield return StartCoroutine(SceneManager.Instance.m_CurrentScene.GetDefaultSubMenuAtlas((res) => { atlas = res; }));
        m_defaultAtlas = atlas;

        //新お知らせアイコンのセット
        m_commonAtlas = SingletonMonoBehaviour<MenuManager>.Instance.GetCommonAtlas();
        // The free badge always uses common_icon_badge13 from the common atlas.
        UISprite freeBadgeSprite = m_freeBadge.GetSprite();
        freeBadgeSprite.atlas = m_commonAtlas;
        freeBadgeSprite.spriteName = "common_icon_badge13";

        //お知らせアイコンにCommonAtlasを使用するように
        foreach (var Badge in m_MenuList)
        {
            UISprite sprIconBadge = Badge.GetSprite();
            sprIconBadge.atlas = m_commonAtlas;
        }

        //入る時の選ばれていない時のボタン背景
        foreach (UISprite sprite in m_sprGuildBattleSwords)
        {
            // Every sword sprite uses gb_sword from the default atlas.
            sprite.atlas = m_defaultAtlas;
            sprite.spriteName = "gb_sword";
        }

        m_btnGuildBattleBg.atlas = m_commonAtlas;
        m_sprBg.atlas = m_defaultAtlas;
        m_sprBg.spriteName = "footer_frame_base11";
        // The eight SetSprite coroutines run side by side and may finish on different frames,
        // depending on each atlas load.
        StartCoroutine(SetSprite(param.mypageAtlas, FooterView.eFooterMenu.Mypage));
        StartCoroutine(SetSprite(param.unitAtlas, FooterView.eFooterMenu.Unit));
        StartCoroutine(SetSprite(param.gachaAtlas, FooterView.eFooterMenu.Gacha));
        StartCoroutine(SetSprite(param.shopAtlas, FooterView.eFooterMenu.Shop));
        StartCoroutine(SetSprite(param.otherAtlas, FooterView.eFooterMenu.Other));
        StartCoroutine(SetSprite(param.depotAtlas, FooterView.eFooterMenu.Depot));
        StartCoroutine(SetSprite(param.himeAtlas, FooterView.eFooterMenu.Princess));
        StartCoroutine(SetSprite(param.telopAtlas, FooterView.eFooterMenu.Telop));
    }

    public void FooterSpriteInitialize(FooterView.stParameter param)
    {
        // Sets the free badge from PlayerManager first, then starts the asynchronous atlas work.
        SetFreeBadge(SingletonMonoBehaviour<PlayerManager>.Instance.freeGachaFlag);
        StartCoroutine(LoadProc(param));
    }

    #region Loading用

    public IEnumerator SetSprite(stSpriteData data, eFooterMenu type)
    {
        // Every invalid case waits for the default atlas and then calls SetDefault: empty names,
        // the Common atlas, a name without an underscore, a last segment that is not an unsigned
        // integer, or an atlas that fails to load or lacks the sprite. So "footer_12" loads, while
        // "footer" and "footer_x" fall back.
        if (string.IsNullOrEmpty(data.atlasName) || string.IsNullOrEmpty(data.spriteName) || data.atlasName.Equals("Common"))
        {
            while (m_defaultAtlas == null)
            {
                yield return null;
            }
            SetDefault(type);
            yield break;
        }

        string[] split = data.atlasName.Split('_');
        if (split.Length <= 1)
        {
            while (m_defaultAtlas == null)
            {
                yield return null;
            }
            SetDefault(type);
            yield break;
        }

        uint resId;
        if (!uint.TryParse(split[split.Length - 1], out resId))
        {
            while (m_defaultAtlas == null)
            {
                yield return null;
            }
            SetDefault(type);
            yield break;
        }

        UIAtlas atlas = null;
        yield return StartCoroutine(SceneManager.Instance.m_CurrentScene.LoadSubMenuAtlas(data.atlasName, (res) => { atlas = res; }));
        if (atlas == null || !atlas.GetListOfSprites().Contains(data.spriteName))
        {
            while (m_defaultAtlas == null)
            {
                yield return null;
            }
            SetDefault(type);
            yield break;
        }

        UISprite sprite = GetSprite(type);
        // The background sprite is applied only the first time a type gets a loaded atlas; later
        // calls still update the button sprite names and the foreground.
        if (!isLoadedList.ContainsKey(type))
        {
            sprite.atlas = atlas;
            sprite.spriteName = data.spriteName;
            isLoadedList.Add(type, true);
        }

        // Only types whose value indexes m_buttons get button and foreground updates; the tab
        // types use 0 through 5.
        if ((int)type < m_buttons.Length)
        {
            m_buttons[(int)type].normalSprite = data.spriteName;
            m_buttons[(int)type].hoverSprite = data.spriteName;
            m_buttons[(int)type].pressedSprite = data.pressName;
            m_buttons[(int)type].disabledSprite = data.disableName;

            UISprite foreSprite = GetSprite(type, CONST_FOREGROUND);
            // With no foreground named, the overlay is hidden and emptied, so no earlier art
            // remains on it.
            if (!string.IsNullOrEmpty(data.foreName))
            {
                foreSprite.gameObject.SetActive(true);
                foreSprite.atlas = atlas;
                foreSprite.spriteName = data.foreName;
            }
            else
            {
                foreSprite.gameObject.SetActive(false);
                foreSprite.atlas = null;
                foreSprite.spriteName = null;
            }
        }
    }

    /// <summary>
    /// ドリタイ用フラグ.
    /// </summary>
    private Dictionary<eFooterMenu, bool> isLoadedList = new Dictionary<eFooterMenu, bool>();

    /// <summary>
    /// タイプからスプライト取得
    /// </summary>
    /// <param name="type">対象タイプ.</param>
    /// <param name="foreGround">前景背景.</param>
    /// <returns>スプライト.</returns>
    private UISprite GetSprite(eFooterMenu type, bool foreGround = false)
    {
        // Tab types return the background or foreground sprite at the same index; any other type
        // gives null.
        switch (type)
        {
            case FooterView.eFooterMenu.Princess:
                return m_princess;

            case FooterView.eFooterMenu.Telop:
                return m_telop;

            case FooterView.eFooterMenu.Mypage:
            case FooterView.eFooterMenu.Unit:
            case FooterView.eFooterMenu.Gacha:
            case FooterView.eFooterMenu.Shop:
            case FooterView.eFooterMenu.Other:
            case FooterView.eFooterMenu.Depot:
                if (foreGround)
                {
                    return m_btnFores[(int)type];
                }
                else 
                {
                    return m_btnBgs[(int)type];
                }

            default:
                return null;
        }
    }

    /// <summary>
    /// デフォルトスプライト.
    /// </summary>
    /// <param name="type">対象タイプ.</param>
    private void SetDefault(eFooterMenu type)
    {
        // Princess and telop only change sprite name; tabs get baseName plus off11, on11 and
        // press11, with on11 as the disabled look that SetEnableBtn gives the current tab. Gacha,
        // for example, has footer_tab_gachaoff11 as its normal sprite.
        UISprite sprite = GetSprite(type);
        UIButton button = null;
        UISprite foreSprite = null;
        string baseName = null;

        switch (type)
        {
            case FooterView.eFooterMenu.Princess:
                m_princess.spriteName = "footer_other_onelineface01";
                break;
            case FooterView.eFooterMenu.Telop:
                m_telop.spriteName = "common_frame_comment11";
                break;
            case FooterView.eFooterMenu.Mypage:
                button = m_buttons[(int)type];
                baseName = "footer_tab_mypage";
                break;
            case FooterView.eFooterMenu.Unit:
                button = m_buttons[(int)type];
                baseName = "footer_tab_unitlist";
                break;
            case FooterView.eFooterMenu.Gacha:
                button = m_buttons[(int)type];
                baseName = "footer_tab_gacha";
                break;
            case FooterView.eFooterMenu.Shop:
                button = m_buttons[(int)type];
                baseName = "footer_tab_shop";
                break;
            case FooterView.eFooterMenu.Other:
                button = m_buttons[(int)type];
                baseName = "footer_tab_menu";
                break;
            case FooterView.eFooterMenu.Depot:
                button = m_buttons[(int)type];
                baseName = "footer_tab_down";
                break;
            default:
                break;
        }

        if (button != null)
        {
            sprite.spriteName = baseName + "off11";
            button.normalSprite = baseName + "off11";
            button.hoverSprite = baseName + "off11";
            button.disabledSprite = baseName + "on11";
            button.pressedSprite = baseName + "press11";

            foreSprite = GetSprite(type, CONST_FOREGROUND);
            // Empties the foreground overlay, so a fallback tab shows only its background.
            foreSprite.atlas = null;
            foreSprite.spriteName = null;
        }

        // Every handled type moves onto the default atlas, princess and telop included.
        sprite.atlas = m_defaultAtlas;
    }

    #endregion

    /// <summary>
    /// 無料の時に出してほしいフラグ
    /// アイコンバッジ更新も行う
    /// </summary>
    /// <param name="visible"></param>
    public void SetFreeBadge(bool visible)
    {
        // m_freeEnable is set before OnUpdateIconBatch, so the gacha badge check sees the new
        // value.
        m_freeBadge.gameObject.SetActive(visible);
        //Updateボタンのみ
        m_freeEnable = visible;
        OnUpdateIconBatch();
    }

    public void SetGuildBattle()
    {
        m_NowTime = NetworkAPI.GetServerTime();
        // && binds tighter than ||, so this returns when the player has neither a guild nor a
        // random battle, or when the matching list is null; the swords stay frozen.
        if (!SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsBelongGuild() &&
            !SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsRandomBattle() ||
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMatchingList() == null)
        {
            GuildBattleAnim(false);
            return;
        }

        // With m_NowTime this forms the guild battle clock: the current time is m_NowTime plus
        // realtimeSinceStartup minus this value, used by GetBattleTime, IsNextBattle and the
        // PlayerManager checks.
        m_fPrevRTSStartup = TimeManager.realtimeSinceStartup;
        m_TimeSpan = GetBattleTime();
        // Preparation outranks battle for animation and labels: the swords move only when battle
        // is true and preparation false.
        m_preparation = SingletonMonoBehaviour<PlayerManager>.Instance.IsPreparation(m_NowTime, m_fPrevRTSStartup);
        m_battle = SingletonMonoBehaviour<PlayerManager>.Instance.IsBattle(m_NowTime, m_fPrevRTSStartup);

        // ギルドバトル中ではなく準備時間なのか
        GuildBattleAnim(m_preparation ? false : m_battle);
        BattleLbl(m_battle, m_preparation);

        // Button art is onelineon12 during battle, 13 during preparation and 11 otherwise;
        // UpdateGameTime and UpdateTime later switch between 11 and 12.
        if (m_battle)
        {
            m_btnGuildBattleBg.spriteName = "common_btn_onelineon12";
            m_GuildBattleButton.normalSprite = "common_btn_onelineon12";
        }
        else if (m_preparation)
        {
            m_btnGuildBattleBg.spriteName = "common_btn_onelineon13";
            m_GuildBattleButton.normalSprite = "common_btn_onelineon13";
        }
        else
        {
            m_btnGuildBattleBg.spriteName = "common_btn_onelineon11";
            m_GuildBattleButton.normalSprite = "common_btn_onelineon11";
        }
    }

    private void SetEffectLayer()
    {
        foreach (var item in m_eff)
        {
            // Each object in m_eff needs a Renderer; order 3 sets its draw order within its
            // sorting layer.
            item.GetComponent<Renderer>().sortingOrder = 3;
        }
    }

    public void SetTransitionsCheckDelegate(TransitonsCheckDelegate callback)
    {
        m_TransitionsCheckDelegate = callback;
    }

    /// <summary>
    /// Passes the callback to the registered delegate when one exists; otherwise answers true at
    /// once.
    /// </summary>
    private void TransitionsCheck(Action<bool> callback_result)
    {
        if (m_TransitionsCheckDelegate != null)
        {
            m_TransitionsCheckDelegate(callback_result);
        }
        else
        {
            callback_result(true);
        }
    }

    /// <summary>
    /// 城の中に入る時間と滞在できる時間のラベルを切り替える
    /// </summary>
    /// <param name="battleNow"></param>
    private void BattleLbl(bool battleNow, bool isPreparation = false)
    {
        // Preparation shows only the Preparation label; otherwise battle shows Now, and before
        // battle StartTime and Before are shown.
        m_GuildBattleLbl[(int)eGuildBattleLabel.StartTime].enabled = isPreparation ? false : !battleNow;
        m_GuildBattleLbl[(int)eGuildBattleLabel.Before].enabled = isPreparation ? false : !battleNow;
        m_GuildBattleLbl[(int)eGuildBattleLabel.Now].enabled = isPreparation ? false : battleNow;
        m_GuildBattleLbl[(int)eGuildBattleLabel.Preparation].enabled = isPreparation;
    }

    private void GuildBattleAnim(bool anim)
    {
        if (anim)
        {
            m_GuildBattleSwordAnimator.speed = 1f;
        }
        else
        {
            // Rewinds the sword clip to its first frame on layer 0 and freezes it with speed 0;
            // true only sets the speed back to 1 and does not restart the clip.
            m_GuildBattleSwordAnimator.Play("gb_footer_sword", 0, 0f);
            m_GuildBattleSwordAnimator.speed = 0f;
        }
    }

    /// <summary>
    /// ギルドバトルの開始時間、または終了時間
    /// </summary>
    /// <returns></returns>
    private System.TimeSpan GetBattleTime()
    {
        System.TimeSpan ts;
        ts = new System.TimeSpan();

        System.DateTime localTime = m_NowTime;
        // Current time is server time plus the real time elapsed since the baseline, converted
        // from seconds to milliseconds.
        localTime = localTime.AddMilliseconds((TimeManager.realtimeSinceStartup - m_fPrevRTSStartup) * 1000.0f);

        //現在時刻以降に始まるマッチングを取得
        List<MatchingData> nextMachingList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMatchingList();

        // Takes the first entry in list order that starts after the current time; with none, the
        // span stays zero.
        foreach (MatchingData data in nextMachingList)
        {
            if (localTime.CompareTo(data.start_date) < 0)
            {
                ts = data.start_date - localTime;
                break;
            }
        }

        // Rounds up to the next minute when seconds remain, since only hours and minutes are
        // shown: 1:30:20 becomes 1:31:20 and shows 1 hour 31 minutes, while 1:30:00 stays as is.
        if (ts.Seconds > 0)
        {
            ts = ts.Add(System.TimeSpan.FromMinutes(1));
        }

        return ts;
    }

    /// <summary>
    /// 次のバトル時間が存在するのか
    /// </summary>
    /// <returns></returns>
    private bool IsNextBattle()
    {
        List<MatchingData> nextMachingList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMatchingList();

        // A null list means there is no next battle.
        if (nextMachingList == null)
        {
            return false;
        }

        System.DateTime localTime = m_NowTime;
        localTime = localTime.AddMilliseconds((TimeManager.realtimeSinceStartup - m_fPrevRTSStartup) * 1000.0f);

        foreach (MatchingData data in nextMachingList)
        {
            // True when any matching has not yet ended, including one in progress.
            if (localTime.CompareTo(data.end_date) <= 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reads the flag set by OnClickGuildBattle; SetFooterScreen(false) lets that button start a
    /// transition again.
    /// </summary>
    public bool GetFooterScreen()
    {
        return m_isFotterScreen;
    }

    public void SetFooterScreen(bool footer)
    {
        m_isFotterScreen = footer;
    }

    #region 姫とタイマーと城画像

    private void ActiveHimeTimer(bool active)
    {
        // Hidden while the offer banner is up and shown again by HidePopup.
        m_princess.gameObject.SetActive(active);
        m_telop.gameObject.SetActive(active);
        m_GuildBattleButton.gameObject.SetActive(active);
    }

    #endregion

    #region タイマー計算
    /// <summary>
    /// ギルドバトル城開始、終了時間の計算
    /// </summary>
    private void UpdateGameTime()
    {
        // During battle this only polls IsBattle each frame; when the battle ends, the state
        // switches to the countdown.
        if (m_battle)
        {
            if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsBattle(m_NowTime, m_fPrevRTSStartup))
            {
                m_battle = false;
                // GetBattleTime already includes the elapsed real time and UpdateTime subtracts it
                // again, so it is added back here: 100 s after the baseline with the next start
                // 600 s away, m_TimeSpan becomes 700 s and the label counts from 700 - 100 = 600
                // s.
                m_TimeSpan = GetBattleTime() + System.TimeSpan.FromMilliseconds((TimeManager.realtimeSinceStartup - m_fPrevRTSStartup) * 1000.0f);
                GuildBattleAnim(m_battle);
                BattleLbl(m_battle);
                m_btnGuildBattleBg.spriteName = "common_btn_onelineon11";
                m_GuildBattleButton.normalSprite = "common_btn_onelineon11";
            }

            return;
        }

        // With no matching left to end, the countdown label shows --:-- instead of a time.
        if (!IsNextBattle())
        {
            m_GuildBattleLbl[0].text = "--:--";
            return;
        }
        // Real time elapsed since the baseline; UpdateTime subtracts it from m_TimeSpan, so a span
        // of 1:31:20 read 90 s later shows 1 hour 29 minutes.
        System.TimeSpan ts = System.TimeSpan.FromMilliseconds((TimeManager.realtimeSinceStartup - m_fPrevRTSStartup) * 1000.0f);
        UpdateTime(ts);
    }

    public void UpdateTime(System.TimeSpan ts)
    {
        // Remaining time is m_TimeSpan minus the given elapsed span; only its Hours and Minutes
        // parts are formatted into the StartTime label.
        System.TimeSpan updateTime = m_TimeSpan - ts;

        //表示中に切り替わることがあるので 切り替わったら更新されるように
        if (SingletonMonoBehaviour<PlayerManager>.Instance.IsBattle(m_NowTime, m_fPrevRTSStartup))
        {
            // A battle that began during the countdown switches the state to battle and leaves the
            // label text as it was.
            m_battle = true;
            GuildBattleAnim(m_battle);
            BattleLbl(m_battle);
            m_btnGuildBattleBg.spriteName = "common_btn_onelineon12";
            m_GuildBattleButton.normalSprite = "common_btn_onelineon12";
            return;
        }

        m_GuildBattleLbl[0].text = string.Format(OokamiConst.TIMESPAN_FORMAT_HH_MM, updateTime.Hours, updateTime.Minutes);
    }
    #endregion

    public UIButton[] GetButtons()
    {
        return m_buttons;
    }

    /// <summary>
    /// Parsed art for one footer slot: normal, pressed, disabled and optional foreground sprite
    /// names, atlas name and badge value. Being a struct it is copied on assignment, so SetIsLoad
    /// on a copy leaves the original unchanged.
    /// </summary>
    public struct stSpriteData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FooterView.stSpriteData"/> struct.
        /// 押下&無効はノーマルスプライトで対応
        /// </summary>
        /// <param name="spriteName">Sprite name.</param>
        /// <param name="atlasName">Atlas name.</param>
        /// <param name="badgeDiv">バッジ区分</param>
        private stSpriteData(string spriteName, string atlasName, int badgeDiv = 0)
            : this()
        {
            // Single-name form: the pressed and disabled sprites reuse the normal one.
            this.spriteName = spriteName;
            this.pressName = spriteName;
            this.disableName = spriteName;
            this.foreName = null;
            this.badgeDiv = badgeDiv;
            this.atlasName = atlasName;
            this.isLoaded = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FooterView.stSpriteData"/> struct.
        /// </summary>
        /// <param name="normalName">Sprite name.</param>
        /// <param name="pressName">Press name.</param>
        /// <param name="disableName">Disable name.</param>
        /// <param name="atlasName">Atlas name.</param>
        /// <param name="badgeDiv">バッジ区分</param>
        private stSpriteData(string normalName, string pressName, string disableName, string atlasName, int badgeDiv = 0)
            : this()
        {
            this.spriteName = normalName;
            this.pressName = pressName;
            this.disableName = disableName;
            this.foreName = null;
            this.badgeDiv = badgeDiv;
            this.atlasName = atlasName;
            this.isLoaded = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FooterView.stSpriteData"/> struct.
        /// </summary>
        /// <param name="normalName">Sprite name.</param>
        /// <param name="pressName">Press name.</param>
        /// <param name="disableName">Disable name.</param>
        /// <param name="atlasName">Atlas name.</param>
        /// <param name="foreName">Frame name.</param>
        /// <param name="badgeDiv">バッジ区分</param>
        private stSpriteData(string normalName, string pressName, string disableName, string atlasName, string foreName, int badgeDiv = 0)
            : this()
        {
            this.spriteName = normalName;
            this.pressName = pressName;
            this.disableName = disableName;
            this.foreName = foreName;
            this.badgeDiv = badgeDiv;
            this.atlasName = atlasName;
            this.isLoaded = false;
        }

        public string spriteName { get; private set; }

        public string pressName { get; private set; }

        public string disableName { get; private set; }

        public string foreName { get; private set; }

        public int badgeDiv { get; private set; }

        public string atlasName { get; private set; }

        public bool isLoaded { get; private set; }

        public void SetIsLoad(bool val)
        {
            isLoaded = val;
        }

        public static stSpriteData Create(Dictionary<string, object> obj)
        {
            if (obj == null)
            {
                // A missing entry gives a default struct with null names, which SetSprite treats
                // as a fallback to built-in art.
                return new stSpriteData();
            }

            int badgeDiv = 0;
            if (obj.ContainsKey("batch_count"))
            {
                // batch_count is read as a string and parsed with int.Parse, which throws when it
                // is not an integer.
                badgeDiv = int.Parse(DataGetter.GetDictData<string>(obj, "batch_count", false));
            }

            string atlasName = DataGetter.GetDictData<string>(obj, "atlas", false);
            // Keys map off to normal, press to pressed, on to disabled and plus_img to foreground;
            // without press, the single-name constructor reuses off for all three.
            string normalName = DataGetter.GetDictData<string>(obj, "off", false);

            if (obj.ContainsKey("press"))
            {
                string pressName = DataGetter.GetDictData<string>(obj, "press", false);
                string disableName = DataGetter.GetDictData<string>(obj, "on", false);

                if (obj.ContainsKey("plus_img"))
                {
                    string foreName = DataGetter.GetDictData<string>(obj, "plus_img", false);

                    return new stSpriteData(normalName, pressName, disableName, atlasName, foreName, badgeDiv);
                }
                else
                {
                    return new stSpriteData(normalName, pressName, disableName, atlasName, badgeDiv);
                }
            }
            else
            {
                return new stSpriteData(normalName, atlasName, badgeDiv);
            }
        }
    }

    /// <summary>
    /// Art and badge data for every footer slot, consumed by LoadProc and OnUpdateIconBatch.
    /// </summary>
    public struct stParameter
    {
        /// <summary>
        /// mypageアトラス
        /// </summary>
        public FooterView.stSpriteData mypageAtlas;
        /// <summary>
        /// unitアトラス
        /// </summary>
        public FooterView.stSpriteData unitAtlas;
        /// <summary>
        /// gachaアトラス
        /// </summary>
        public FooterView.stSpriteData gachaAtlas;
        /// <summary>
        /// shopアトラス
        /// </summary>
        public FooterView.stSpriteData shopAtlas;
        /// <summary>
        /// otherアトラス
        /// </summary>
        public FooterView.stSpriteData otherAtlas;
        /// <summary>
        /// depotアトラス
        /// </summary>
        public FooterView.stSpriteData depotAtlas;
        /// <summary>
        /// 姫アトラス
        /// </summary>
        public FooterView.stSpriteData himeAtlas;
        /// <summary>
        /// テロップアトラス
        /// </summary>
        public FooterView.stSpriteData telopAtlas;

        private stParameter(
            FooterView.stSpriteData mypage,
            FooterView.stSpriteData unit,
            FooterView.stSpriteData gacha,
            FooterView.stSpriteData shop,
            FooterView.stSpriteData other,
            FooterView.stSpriteData depot,
            FooterView.stSpriteData princess,
            FooterView.stSpriteData telop)
        {
            this.mypageAtlas = mypage;
            this.unitAtlas = unit;
            this.gachaAtlas = gacha;
            this.shopAtlas = shop;
            this.otherAtlas = other;
            this.depotAtlas = depot;
            this.himeAtlas = princess;
            this.telopAtlas = telop;
        }

        public static FooterView.stParameter Create(Dictionary<string, object> obj)
        {
            // Two keys differ from the field names: unitlist fills unitAtlas and menu fills
            // otherAtlas.
            return new FooterView.stParameter()
            {
                mypageAtlas = PaseData(obj, "mypage"),
                unitAtlas = PaseData(obj, "unitlist"),
                gachaAtlas = PaseData(obj, "gacha"),
                shopAtlas = PaseData(obj, "shop"),
                otherAtlas = PaseData(obj, "menu"),
                depotAtlas = PaseData(obj, "depot"),
                himeAtlas = PaseData(obj, "princess"),
                telopAtlas = PaseData(obj, "telop"),
            };
        }

        private static FooterView.stSpriteData PaseData(Dictionary<string, object> obj, string key)
        {
            // A missing key yields the default struct, so the slot falls back to built-in art and
            // shows no badge.
            if (!obj.ContainsKey(key))
            {
                return FooterView.stSpriteData.Create(null);
            }

            return FooterView.stSpriteData.Create(DataGetter.GetDictData<Dictionary<string, object>>(obj, key, false));
        }
    }

    /// <summary>
    /// ギルドバトル用ラベル配列指定
    /// </summary>
    private enum eGuildBattleLabel
    {
        /// <summary>
        /// The order fixes the indexes into m_GuildBattleLbl; Num is the count, 4, that sizes the
        /// array.
        /// </summary>
        StartTime,
        Before,
        Now,
        Preparation,
        Num,
    }

    /// <summary>
    /// フッターから遷移する前の画面遷移チェック用.
    /// </summary>
    /// <param name="result_callback">Result callback.</param>
    public delegate void TransitonsCheckDelegate(Action<bool> result_callback);

    /// <summary>
    /// Mypage through Depot, values 0 to 5, index m_buttons, m_btnBgs, m_btnFores and m_MenuList
    /// and match the tab indexes in OnScreenChanged; Princess and Telop map to their own fields in
    /// GetSprite.
    /// </summary>
    public enum eFooterMenu
    {
        Mypage,
        Unit,
        Gacha,
        Shop,
        Other,
        Depot,
        MypageFore,
        UnitFore,
        GachaFore,
        ShopFore,
        OtherFore,
        DepotFore,
        Princess,
        Telop,
        Guildbattle
    }
}
