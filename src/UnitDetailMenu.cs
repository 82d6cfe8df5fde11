/*
 * Shows a unit detail screen as a standalone menu: each time it is enabled it creates a fresh
 * detail object from a prefab and wires its return button to a screen chosen by the caller.
 * Callers store the unit, return screen and preload list as scene transfer data through Prepare,
 * and Awake and OnEnable read that data back. On the first enable the header and footer visibility
 * is saved, and the header is then hidden while the screen is up. On exit,
 * CompleteScreenOutHandler shows both bars if the detail object's two flags are set, and otherwise
 * restores the saved visibility.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitDetailMenu : OokamiBaseMenu
{
    private const float SCALE_STATUS = 0.8f;
    private const float SCALE_PROFILE = 1f;

    [SerializeField] private UnitDetailObj m_UnitDetailPrefab;
    private UnitDetailObj m_unitDetailObj;

    /// <summary>
    /// Screen number the return button transitions to, set from the "ReturnBack" transfer data.
    /// </summary>
    private int m_returnBack;

    protected UserUnitListData m_param;
    protected eScreen m_screen;

    /// <summary>
    /// Snapshot of footer and header visibility, used on exit when the detail object's flags are
    /// not both true.
    /// </summary>
    private bool m_isOpenPrevFooter;
    private bool m_isOpenPrevHeader;

    private bool m_defaultFavorite;
    private bool m_isPlayGachaResultSe;

    protected enum eScreen
    {
        Main,      //  概要.

        Profile,   //  プロフィール.
    }

    /// <summary>
    /// Only Awake sets this true, so the snapshot is taken once per component lifetime rather than
    /// on every enable.
    /// </summary>
    private bool  m_isGetOpenPrev = false;
    /// <summary>
    /// True when the "GachaRedo" transfer data says so; it suppresses showing the footer and the
    /// forcing of both exit flags.
    /// </summary>
    private bool  m_isBackScreenOnly = false;
    private int   m_MstUnitId = 0;
    //  広告表示
    private string  m_appdriverImgPath = null;
    /// <summary>
    /// Delay in seconds used by ShowHeader before showing the header.
    /// </summary>
    private float   m_waitTime = .02f;

    MasterUnit.MasterUnitData m_MasterData;
    //===========================================================================
    //
    //  開始.
    //

	protected void Awake ()
	{
        // Registers this screen first, so the transfer-data preload lists below are appended after
        // it.
        SetInfoMySelf();
        List<int>   tPreLoadList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad", true) as List<int>;
        if (tPreLoadList != null) {
            SetPreLoadList( tPreLoadList );
        }
        List<int>   tPreLoadList2 = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad2", true) as List<int>;
        if (tPreLoadList2 != null) {
            SetPreLoadList( tPreLoadList2 );
        }

        m_isGetOpenPrev = true;
	}

    /// <summary>
    /// Stores the data under the keys that Awake and OnEnable read back; call this before the
    /// screen is opened.
    /// </summary>
    public static void Prepare(int returnBack, UserUnitListData unit, List<int> preLoadList)
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitDetail", unit);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", returnBack);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", preLoadList);
    }

    void OnEnable()
    {   
        m_appdriverImgPath = null;

        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("GachaRedo"))
        {
            m_isBackScreenOnly = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GachaRedo", false);
        }
        else
        {
            m_isBackScreenOnly = false;
        }

        // 背景共通のフッターのON/OFFなどを一時保存しておく.
        if(m_isGetOpenPrev){
            var tShowHeaderSndFotter = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ShowHeaderSndFooter", false);
            // A stored value of 1 counts both bars as previously open without reading the views.
            if (tShowHeaderSndFotter != null && (int)tShowHeaderSndFotter == 1) {
                m_isOpenPrevFooter = true;
                m_isOpenPrevHeader = true;
            } else {
                FooterView footer               = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
                m_isOpenPrevFooter              = footer.isOpen;
                HeaderView header               = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
                m_isOpenPrevHeader              = header.isOpen;
            }
            m_isGetOpenPrev = false;
        }
        //  単独画面なのでヘッダだけは消す
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
        // The footer is shown for ordinary visits but left alone for a gacha redo visit.
        if (!m_isBackScreenOnly)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
        }
        //  古いのがあれば削除
        if (m_unitDetailObj != null) GameObject.Destroy(m_unitDetailObj.gameObject);
        //  インスタンス化
        m_unitDetailObj = GameObject.Instantiate(m_UnitDetailPrefab) as UnitDetailObj;
        m_unitDetailObj.transform.AttachParent(transform);
        // The header is hidden above, but its height still offsets the detail object so the layout
        // leaves room for it.
        m_unitDetailObj.transform.SetPosY(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().GetHeight());

        object obj = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnBack", false);

        if (obj != null)
        {
            // Must run after instantiation, because it writes to the new detail object.
            SetReturnBackScreen((int)obj);
        }


        // The footer consults this delegate before its own transitions, which lets the exit flags
        // reflect where the user is going.
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().SetTransitionsCheckDelegate(FooterTransitionDelegate);

        m_unitDetailObj.gameObject.SetActive( true );
        m_unitDetailObj.SetReturn(OnClickReturn);

        base.OnEnable();
        m_unitDetailObj.ScreenIn();
    }
    void OnDisable()
    {
		// Clears the delegate only while the scene manager still exists, so teardown does not
		// touch a missing manager.
		if( SingletonMonoBehaviour<SceneManager>.isInstance ){
	        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().SetTransitionsCheckDelegate(null);
		}
    }

    //===========================================================================
    //
    //  開始.
    //
    protected void Start()
    {
    }

    //===========================================================================
    //
    //  更新.
    //
    protected void Update ()
    {
        // Runs every frame so the base class can remove the menu when it is due.
        CheckSelfDelete();
    }

    protected virtual void SetInfoMySelf()
    {
        // Inside the Garden scene, this screen registers as GardenUnitDetailMenu so the two entry
        // points stay distinct.
        SceneManager.eScreenState tScreenNo = (SceneManager.eScreenState)(Application.loadedLevelName == SceneManager.eSceneState.Garden.ToString() ? (int)SceneManager.eScreenState.GardenUnitDetailMenu : (int)SceneManager.eScreenState.UnitDetailMenu);
        SetScreenNo( tScreenNo );
        // The own screen is added first. Lists from transfer data are appended in Awake.
        m_PreLoadList.Add(m_ScreenNo);
    }

    private void SetPreLoadList(List<int> list)
    {
        for (int i = 0; i < list.Count; ++i) {
            m_PreLoadList.Add(list[i]);
        }
    }

    private void SetReturnBackScreen(int screenNo)
    {
        // Example: with screenNo equal to MyPageMenu and no redo, the first block sets both flags
        // true and the second sets the footer flag back to false, so exit takes the snapshot
        // branch.
        m_unitDetailObj.SetReturnBack(screenNo);

        // GachaResultMenu and a GachaRedo visit leave the detail flags untouched.
        // Closing the screen then restores the saved snapshot.
        if (screenNo != (int)SceneManager.eScreenState.GachaResultMenu
            && !m_isBackScreenOnly)
        {
            m_unitDetailObj.IsOpenPrevFooter = true;
            m_unitDetailObj.IsOpenPrevHeader = true;
        }

        // This runs after the check above and overrides it. A return to Garden or MyPage
        // leaves the footer flag off, so on exit the saved snapshot is restored instead of forcing
        // both bars on.
        if (screenNo == (int)SceneManager.eScreenState.GardenMenu
            || screenNo == (int)SceneManager.eScreenState.MyPageMenu)
        {
            m_unitDetailObj.IsOpenPrevFooter = false;
            m_unitDetailObj.IsOpenPrevHeader = true;

        }
        // Kept for OnClickReturn, which casts it back to a screen state.
        m_returnBack = screenNo;
    }

    public virtual void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel(0);

        // Also hides the footer popup afterwards when an ad image path has been set.
        ScreenTransitions((SceneManager.eScreenState)m_returnBack, true);

        if (!string.IsNullOrEmpty(m_appdriverImgPath))
        {
            FooterView footerView = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
            footerView.HidePopup();
        }
    }

    /// <summary>
    /// Always answers true, so the footer transition is never blocked; the method only prepares the
    /// exit flags.
    /// </summary>
    private void FooterTransitionDelegate(System.Action<bool> callback)
    {
        ApplicationLayerObject appLayerObj = null;
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("PrincessCommentAppLayer"))
        {
          appLayerObj = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PrincessCommentAppLayer", true) as ApplicationLayerObject;
        }

        // With no app layer in transfer data, both flags are set and exit shows both bars.
        if (appLayerObj != null)
        {
            if (appLayerObj.ScreenState == SceneManager.eScreenState.GuildMenuChat
                || appLayerObj.ScreenState == SceneManager.eScreenState.None)
            {
                m_unitDetailObj.IsOpenPrevFooter = false;
                m_unitDetailObj.IsOpenPrevHeader = false;
                // This also clears the saved header flag. When returning to GuildMenuChat or
                // None, the header stays hidden in both exit branches.
                m_isOpenPrevHeader  = false; 
            } else {
                m_unitDetailObj.IsOpenPrevFooter = true;
                m_unitDetailObj.IsOpenPrevHeader = true;
            }
        }
        else
        {
            m_unitDetailObj.IsOpenPrevFooter = true;
            m_unitDetailObj.IsOpenPrevHeader = true;
        }

        callback(true);
    }

    public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
    {
        // A transition started by another menu always leads to both bars being shown on exit.
        m_unitDetailObj.IsOpenPrevFooter = true;
        m_unitDetailObj.IsOpenPrevHeader = true;
        base.OtherMenuCallScreenTransitions(oldScreen, newScreen, isHidden);
    }

    /// <summary>
    /// Coroutine that waits m_waitTime, 0.02 seconds by default, before showing the header.
    /// </summary>
    private IEnumerator ShowHeader()
    {
        yield return new WaitForSeconds(m_waitTime);
        SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
    }

    public override void ScreenOut(OnComplete _callback)
    {
        // The base class runs first, then the detail object starts its own exit.
        base.ScreenOut( _callback );

        m_unitDetailObj.ScreenOut();
    }

    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        // Adds nothing to the base behaviour.
        base.CompleteScreenInHandler(_callback);
    }

    protected override void CompleteScreenOutHandler(OnComplete _callback)
    {
        // Both flags true means both bars are forced on; they are then reset so a later exit does
        // not reuse them.
        if (m_unitDetailObj.IsOpenPrevFooter && m_unitDetailObj.IsOpenPrevHeader)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();

            m_unitDetailObj.IsOpenPrevHeader = false;
            m_unitDetailObj.IsOpenPrevFooter = false;

            m_isGetOpenPrev = false;
        }
        else
        {

            // Otherwise the footer and header each return to the visibility saved in OnEnable.
            if (m_isOpenPrevFooter)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Hide();
            }

            if (!m_isOpenPrevHeader)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
            }

        }

        // Called last so the base class's completion runs after the bars are settled.
        base.CompleteScreenOutHandler(_callback);
    }
}
