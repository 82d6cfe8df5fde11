/*
 * Shows another player's profile in a dialog with up to five action buttons, chosen from the
 * layout passed to Init, the viewer's guild post relative to the target, and the current follow,
 * follower and scout states. Init reads its parameters and scene transfer data, builds the
 * UserDetail view, and derives the follow flags from the friend type. ButtonLayout then fills the
 * button slots and stores their actions in m_TouchCallbacks, and RegulationUI sizes the window to
 * the button count. Follow toggles are only recorded; OnApiFollow sends at most one follow or
 * unfollow request when the dialog closes or navigates away, and ClosePopup reports the resulting
 * friend type to the caller. Guild actions (master handover, sub-master appointment and removal,
 * expulsion, scout and cancel) each confirm in a popup, call a network API and, on success, update
 * state and rebuild the buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class UserProfileDialog : SubDialog
{
    /// <summary>
    /// One button's settings before they are applied to a slot: label text, outline colour, sprite
    /// name, and the action stored in m_TouchCallbacks at that slot's index.
    /// </summary>
    private class ButtonInfo
    {
        public string m_Label;
        public Color32 m_Outline;
        public string m_SpriteName;
        public System.Action m_callback;
    }

    /// <summary>
    /// Comes from the "buttonPaturn" entry of Init's parameters and picks which ButtonSettings
    /// method builds the list. NoSetting matches no case in ButtonLayout, so the buttons stay as
    /// they were.
    /// </summary>
    public enum eButtonLayout
    {
        NoSetting = -1,
        GuildMember = 0,
        GardenGuildMember = 1,
        OtherUser = 2,
    }

    /// <summary>
    /// The numeric order matters: the ButtonSettings methods cast 0 to 3 straight to these names.
    /// Reordering the first four values would put the wrong follow buttons on screen.
    /// </summary>
    public enum eButtonName
    {
        ToFollow = 0,
        UnFollow,
        UnFollower,
        UnFollowerOff,
        MasterDelegation,
        SubMasterAppointment,
        SubMasterRemoval,
        Expulsion,
        GoGuildInfo,
        Scout,
        ScoutCancel,
    }

    /// <summary>
    /// Relationship between the viewer's guild post and the target's, computed by GetLayout and
    /// held in GuildUserData. ButtonSettingsGuildMember turns it into the guild buttons.
    /// </summary>
    public enum eKind
    {
        NoSetting = -1, // 未設定
        GMasterFromGMember = 0, // ギルドマス→ギルメン
        GMasterFromGSubMaster,  // ギルドマス→サブマス
        GSubMasterFromGMember,  // サブマス→ギルメン
        GSubMasterFromGMaster,  // サブマス→ギルマス
        GMemberFromGMasterOrGSubMaster, // ギルメン→ギルマスorサブマス

        Num,
    }

    /// <summary>
    /// Size of the callback and label arrays. No shown layout builds more than five buttons.
    /// </summary>
    private const int BUTTON_MAXNUM = 5;
    /// <summary>
    /// Transfer-data key shared by the static SetTransferData, which stores the guild data, and
    /// Init, which reads it back.
    /// </summary>
    private const string TRANSFER_DATA_TAG = "GuildUserData";

    /// <summary>
    /// Set once in Init and reused by every rebuild. It also decides which unit detail screen
    /// IconLongTap opens.
    /// </summary>
    private eButtonLayout m_buttonLayout;
    [SerializeField] private UIButton[] m_ButtonsOtherUser;
    [SerializeField] private UILabel[] m_ButtonLabelsOtherUser;
    /// <summary>
    /// Indexed by button slot. OnClickButton runs the entry whose index matches the pressed
    /// button's name.
    /// </summary>
    private System.Action[] m_TouchCallbacks = new System.Action[BUTTON_MAXNUM];
    private UserDetail m_UserDetail;
    [SerializeField] private UserDetail m_PrefabUserDetail;
    [SerializeField] private GameObject m_rootMenuObj;
    private UserDetailData m_UserData;
    private bool m_IsScout;
    private bool m_IsFollowOld;     // 初期値
    private bool m_IsFollowNow;     // 変更予定
    private bool m_IsFollower;      // 相手からのフォロー

    private DialogCallback returnCallback;    // Close時のイベント
    private DialogCallbackEx tmpCallback;     // 一時イベント格納用
    /// <summary>
    /// Receives the target's user id and the final friend code from ClosePopup.
    /// </summary>
    private System.Action<int,int> m_closeCallback;
    /// <summary>
    /// Handed on as "PreLoad" when leaving for the unit detail or guild profile screens.
    /// </summary>
    private List<int> m_preloadList;
    /// <summary>
    /// Code of another popup, which can be closed together with this dialog when leaving the
    /// screen.
    /// </summary>
    private int m_popupcode;

    [SerializeField] UILabel[] m_ButtonLabels = new UILabel[BUTTON_MAXNUM];

    [SerializeField] private GameObject m_buttonClose;
    [SerializeField] private GameObject m_centerLine;
    /// <summary>
    /// Button count left by the last ButtonSettings call. RegulationUI uses it to size the window.
    /// </summary>
    private int m_activeButtonNum;
    /// <summary>
    /// Stays null unless a guild screen stored GuildUserData first. Without it, guild-member
    /// layouts show only the follow buttons.
    /// </summary>
    private GuildUserData m_Data;
    public UserProfileDialog()
        : base()
    {
       
    }

    /// <summary>
    /// ini
    /// </summary>
    /// <param name="param"></param>
    public override void Init(BaseDialog.stDialogEntity param)
    {
        // Init expects a Hashtable in exParam holding "buttonPaturn" as a boxed int,
        // "userDetailData", and optionally "closeCallback". A missing layout entry makes the
        // unboxing cast throw.
        var extra = param.exParam as Hashtable;
        var layout = (int)extra["buttonPaturn"];
        UserDetailData data = (UserDetailData)extra["userDetailData"];

        // パターン設定
        m_buttonLayout = (eButtonLayout)layout;

        m_closeCallback = extra["closeCallback"] as System.Action<int, int>;

        m_preloadList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad") as List<int>;

        object objPopupcode = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("RaidDefeatStatusDialogCode");
        // Convert.ToInt32 turns a missing entry (null) into 0.
        m_popupcode = Convert.ToInt32(objPopupcode);

        // ユーザー詳細情報
        object targetUserId = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("TargetUserID");
        m_UserData = data;
        // The scout flag can change later through the scout and cancel handlers, so it is copied
        // out of the data here.
        m_IsScout = m_UserData.m_IsScout;

        GuildUserData guildUserData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(TRANSFER_DATA_TAG) as GuildUserData;
        if (guildUserData != null)
        {
            m_Data = guildUserData;
        }

        // With a null member, OnRefresh changes nothing. It only copies data into m_UserData when
        // later handed refreshed guild member data.
        this.OnRefresh(null, false);


        //ユーザー詳細用情報
        var obj = new UnityEngine.Object();
        // The view is instantiated only once and parented under m_rootMenuObj, with the icon tap
        // wired to IconLongTap. Later calls, as in OnSuccessUserProfile, reuse it and only
        // re-initialise it with new data.
        if (m_UserDetail == null)
        {
            obj = UnityEngine.Object.Instantiate(m_PrefabUserDetail);
            m_UserDetail = obj as UserDetail;
            m_UserDetail.transform.AttachParent(m_rootMenuObj);
            m_UserDetail.SetIconTapCallback(this.IconLongTap);
        }
        var temp = obj as GameObject;
        // Puts the view and every descendant on layer 12 through the recursive SetLayer.
        SetLayer(m_UserDetail.gameObject, 12);
        m_UserDetail.BackgroundTextureNoActive();
        m_UserDetail.Initialize(m_UserData);

        // データセット
        if (m_UserData.m_FriendType == 0 || m_UserData.m_FriendType == 3)
        {
            m_IsFollowOld = m_IsFollowNow = false;
        }
        else
        {
            m_IsFollowOld = m_IsFollowNow = true;
        }

        // Codes 1 and 3 are the two where the target follows the viewer.
        if (m_UserData.m_FriendType == 1 || m_UserData.m_FriendType == 3)
        {
            m_IsFollower = true;
        }
        else
        {
            m_IsFollower = false;
        }

        // The window size is computed here, after a profile reload and after a leadership handover. The shown rebuilds
        // from follow, follower, scout or sub-master toggles swap one button for another, so the
        // count stays the same.
        ButtonLayout(m_buttonLayout);
        RegulationUI(m_activeButtonNum);
        returnCallback = param.btnFunc;
        tmpCallback = param.exFunc;
    }

    /// <summary>
    /// Assigns the layer to the object and then recursively to every child transform, so the whole
    /// hierarchy ends on one layer. A null object just ends that branch.
    /// </summary>
    public void SetLayer(GameObject gameObject, int layerNo)
    {
        if (gameObject == null)
        {
            return;
        }

        gameObject.layer = layerNo;
        foreach (Transform t in gameObject.transform)
        {
            SetLayer(t.gameObject, layerNo);
        }
    }

    /// <summary>
    /// Called from a tap on the UserDetail icon. The garden layout opens the garden variant of the
    /// unit detail screen for the target's leader unit.
    /// </summary>
    private void IconLongTap(object obj)
    {
        if( m_buttonLayout == eButtonLayout.GardenGuildMember )
        {
            OnTransitionsUnitDetail( m_UserData.m_LeaderUnitId, SceneManager.eScreenState.GardenUnitDetailMenu );
        }
        else
        {
            OnTransitionsUnitDetail( m_UserData.m_LeaderUnitId, SceneManager.eScreenState.UnitDetailMenu );
        }
    }


    /// <summary>
    /// ユニット詳細に遷移
    /// </summary>
    /// <param name="mst_unit_id"></param>
    /// <returns></returns>
    protected bool OnTransitionsUnitDetail(int mst_unit_id, SceneManager.eScreenState screen = SceneManager.eScreenState.UnitDetailMenu)
    {
        // When the unit id has no master entry, the method returns false without changing screens
        // or closing the dialog.
        MasterUnit.MasterUnitData data = MasterUnit.Get( mst_unit_id.ToString() );
        if( data == null )
        {
            return false;
        }

        // The current screen number is stored as "ReturnBack" along with the unit data, a book
        // flag and the preload list, then the screen transition starts.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "ReturnBack", SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() );
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "UnitDetail", data );
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "UnitBook", true );
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "PreLoad", m_preloadList );
        SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo(), (int)screen );

        // Leaving commits any pending follow change and closes this dialog. Passing true also
        // closes the popup registered under m_popupcode.
        OnApiFollow(true);
        return true;
    }

    /// <summary>
    /// Success replaces m_UserData and rebuilds the view. Errors go to the empty
    /// OnErrorUserProfile, so the dialog stays as it was.
    /// </summary>
    void SendUserProfile(long targetUserId)
    {
        NetworkAPI_UserProfile api = new NetworkAPI_UserProfile();
        api.Run(targetUserId, OnSuccessUserProfile, OnErrorUserProfile);
    }

    void OnSuccessUserProfile(NetworkAPI_Base api)
    {
        // The follow and follower flags keep the values Init gave them; only the scout flag is
        // refreshed from the new data.
        m_UserData = ((NetworkAPI_UserProfile)api).GetUserData();
        m_IsScout = m_UserData.m_IsScout;

        var obj = new UnityEngine.Object();
        if (m_UserDetail == null)
        {
            obj = UnityEngine.Object.Instantiate(m_PrefabUserDetail);
            m_UserDetail = obj as UserDetail;
            m_UserDetail.transform.AttachParent(m_rootMenuObj);
            m_UserDetail.SetIconTapCallback(this.IconLongTap);

        }
        var temp = obj as GameObject;
        SetLayer(m_UserDetail.gameObject, 12);
        m_UserDetail.BackgroundTextureNoActive();
        m_UserDetail.Initialize(m_UserData);
        ButtonLayout(m_buttonLayout);
        RegulationUI(m_activeButtonNum);
    }

    /// <summary>
    /// Window height depends on the button count: 0 gives 450, 1–2 give 600, 3–4 give 700, 5–6 give
    /// 800. Any other count leaves the layout untouched. For example, a guild master viewing a
    /// member has five buttons, so the height is 800, the close button sits at y 395 and the detail
    /// view at y 460.
    /// </summary>
    private void RegulationUI(int buttonNum)
    {
        if (buttonNum == 0)
        {
            // With no buttons, the center line and the bottom layout are pushed off screen to y
            // -9999 instead of being deactivated.
            this.window.height = 450;
            m_buttonClose.transform.SetPosY(215f);
            m_UserDetail.transform.SetPosY(285f);
            m_centerLine.transform.SetPosY(-9999f);
            bottomLayout.gameObject.transform.SetPosY(-9999f);
        }else if (buttonNum == 1 || buttonNum == 2)
        {
            this.window.height = 600;
            m_buttonClose.transform.SetPosY(300f);
            m_UserDetail.transform.SetPosY(370f);
            m_centerLine.transform.SetPosY(-118f);
            bottomLayout.gameObject.transform.SetPosY(-240f);
        }
        else if (buttonNum == 3 || buttonNum == 4)
        {
            this.window.height = 700;
            m_buttonClose.transform.SetPosY(345f);
            m_UserDetail.transform.SetPosY(410f);
            m_centerLine.transform.SetPosY(-69f);
            bottomLayout.gameObject.transform.SetPosY(-190f);
        }
        else if ( buttonNum == 5 || buttonNum == 6)
        {
            this.window.height = 800;
            m_buttonClose.transform.SetPosY(395f);
            m_UserDetail.transform.SetPosY(460f);
            m_centerLine.transform.SetPosY(-40f);
            bottomLayout.gameObject.transform.SetPosY(-170f);
        }

    }

    void OnErrorUserProfile(NetworkAPI_Base api)
    {
    }

    // Unityライフサイクルイベント
    void Start()
    {
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void OnClickClose()
    {
        OokamiSoundManager.PlaySeCancel(0);
        // Passing false closes only this dialog, after any pending follow change is sent, and
        // leaves the popup under m_popupcode open.
        OnApiFollow(false);
    }

    /// <summary>
    /// ボタンレイアウト
    /// </summary>
    /// <param name="layout"></param>
    private void ButtonLayout(eButtonLayout layout)
    {
        //仮対応
        //自身とのボタン設定はボタンなしにしておく
        if (m_UserData.m_UsrUserId == PlayerManager.Instance.GetMyData().UserId)
        {
            ButtonSettings(null);
            return;
        }


        // NoSetting matches no case here, so neither the buttons nor m_activeButtonNum change.
        switch (layout)
        {
            case eButtonLayout.GuildMember:
                ButtonSettingsGuildMember();
                break;
            case eButtonLayout.GardenGuildMember:
                ButtonSettingsGardenGuildMember();
                break;
            case eButtonLayout.OtherUser:
                ButtonSettingsOther();
                break;
        }
    }

    /// <summary>
    /// Both follow buttons share OnClickFollow, which only flips the pending flag. UnFollowerOff
    /// gets an empty action, so the gray button does nothing when pressed. Any value outside the
    /// enum returns null.
    /// </summary>
    private ButtonInfo GetButtonInfo(eButtonName buttonName)
    {
        switch (buttonName)
        {
            case eButtonName.ToFollow:
                return ButtonInfoCreate(TextGetter.Get( "ProfileDialog_Btn_ToFollow" ),
                                        UtilColor.GreenOutLine,
                                        "common_btn_subon01",
                                        OnClickFollow);

            case eButtonName.UnFollow:
                return ButtonInfoCreate(TextGetter.Get( "ProfileDialog_Btn_UnFollow" ),
                                        UtilColor.BrownOutLine,
                                        "common_btn_subon03",
                                        OnClickFollow);
            case eButtonName.UnFollower:
                return ButtonInfoCreate(TextGetter.Get( "ProfileDialog_Btn_UnFollower" ),
                                        UtilColor.GreenOutLine,
                                        "common_btn_subon01",
                                        OnApiFollower);
            case eButtonName.UnFollowerOff:
                return ButtonInfoCreate(TextGetter.Get( "ProfileDialog_Btn_UnFollower" ),
                                        UtilColor.GrayOutLine,
                                        "common_btn_suboff01",
                                        () => { });
            case eButtonName.MasterDelegation:
                return ButtonInfoCreate(TextGetter.Get( "ProfileDialog_Btn_MasterDelegation" ),
                                        UtilColor.GreenOutLine,
                                        "common_btn_subon01",
                                        OnCallbackMasterDelegation);
            case eButtonName.SubMasterAppointment:
                return ButtonInfoCreate(TextGetter.Get( "ProfileDialog_Btn_SubMasterAppointment" ),
                                        UtilColor.GreenOutLine,
                                        "common_btn_subon01",
                                        OnCallbackSubMasterAppointment);
            case eButtonName.SubMasterRemoval:
                return ButtonInfoCreate(TextGetter.Get( "ProfileDialog_Btn_SubMasterRemoval" ),
                                        UtilColor.GreenOutLine,
                                        "common_btn_subon01",
                                        OnCallbackSubMasterRemoval);
            case eButtonName.Expulsion:
                return ButtonInfoCreate(TextGetter.Get( "ProfileDialog_Btn_Expulsion" ),
                                        UtilColor.RedOutLine,
                                        "common_btn_subon02",
                                        OnCallbackExpulsion);
            case eButtonName.GoGuildInfo:
                return ButtonInfoCreate(TextGetter.Get("ProfileDialog_Btn_GoGuildInfo"),
                                        UtilColor.GreenOutLine,
                                        "common_btn_subon01",
                                        CallbackGuildInfo);
            case eButtonName.Scout:
                return ButtonInfoCreate(TextGetter.Get("ProfileDialog_Btn_Scout"),
                                        UtilColor.GreenOutLine,
                                        "common_btn_subon01",
                                        CallbackScout);
            case eButtonName.ScoutCancel:
                return ButtonInfoCreate(TextGetter.Get("ProfileDialog_Btn_ScoutCancel"),
                                        UtilColor.RedOutLine,
                                        "common_btn_subon02",
                                        CallbackScoutCancel);
        }

        return null;
    }

    private ButtonInfo ButtonInfoCreate(string label, Color32 outLine, string spriteName, System.Action tapAction)
    {
        return new ButtonInfo() { m_Label = label, m_Outline = outLine, m_SpriteName = spriteName, m_callback = tapAction };
    }

    /// <summary>
    /// Pressing the button twice makes Now equal Old again, and OnApiFollow then sends nothing.
    /// Each press swaps ToFollow and UnFollow in the same slot.
    /// </summary>
    private void OnClickFollow()
    {
        m_IsFollowNow = !m_IsFollowNow;
        ButtonLayout(m_buttonLayout);
    }

    /// <summary>
    /// After the yes choice, asks the server to drop the target as a follower. On success
    /// m_IsFollower flips, and the rebuild replaces the green UnFollower button with the gray
    /// UnFollowerOff one. On failure nothing changes.
    /// </summary>
    public void OnApiFollower()
    {   //フォロワー外す
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("ProfileMenu_FollowerRelease_Title"),
            string.Format(TextGetter.Get("ProfileMenu_FollowerRelease_Text"), m_UserData.m_UserName), () =>
            {
                NetworkAPI_UserUnfollower api = new NetworkAPI_UserUnfollower();
                api.Run(m_UserData.m_UsrUserId,
                    (NetworkAPI_Base base_api) =>
                    {
                        m_IsFollower = !m_IsFollower;
                        ButtonLayout(m_buttonLayout);
                    },
                    (NetworkAPI_Base base_api) =>
                    {
                        return;
                    }
                );

                return true;
            }
            , TextGetter.Get("ProfileMenu_FollowerRelease_Yes"), 
            () =>
            {
                return true;
            }
            , TextGetter.Get("ProfileMenu_FollowerRelease_No")
        );

    }

    /// <summary>
    /// Starts with the two follow buttons and adds guild actions by m_Data.m_eKind. A master
    /// viewing a member adds handover, sub-master appointment and expulsion (five buttons). A
    /// master viewing a sub-master adds handover, removal and expulsion (five). A sub-master
    /// viewing a member adds expulsion (three).
    /// </summary>
    private void ButtonSettingsGuildMember ()
    {
        List<ButtonInfo> buttonInfo = new List<ButtonInfo>();
        // The casts depend on the eButtonName order: 1 is UnFollow when already following and 0 is
        // ToFollow; 2 is UnFollower when followed and 3 is the inactive UnFollowerOff.
        buttonInfo.Add(GetButtonInfo((eButtonName)(m_IsFollowNow ? 1 : 0)));
        buttonInfo.Add(GetButtonInfo((eButtonName)(m_IsFollower ? 2 : 3)));            // フォロワー

        if (m_Data == null)
        {
            ButtonSettings(buttonInfo);
            return;
        }

        switch (m_Data.m_eKind)
        {
            case eKind.GMasterFromGMember:      // ギルドマス→ギルメン
                buttonInfo.Add(GetButtonInfo(eButtonName.MasterDelegation));
                buttonInfo.Add(GetButtonInfo(eButtonName.SubMasterAppointment));
                buttonInfo.Add(GetButtonInfo(eButtonName.Expulsion));
                break;
            case eKind.GMasterFromGSubMaster:   // ギルドマス→サブマス
                buttonInfo.Add(GetButtonInfo(eButtonName.MasterDelegation));
                buttonInfo.Add(GetButtonInfo(eButtonName.SubMasterRemoval));
                buttonInfo.Add(GetButtonInfo(eButtonName.Expulsion));
                break;
            case eKind.GSubMasterFromGMember:   // サブマス→ギルメン
                buttonInfo.Add(GetButtonInfo(eButtonName.Expulsion));
                break;
            case eKind.GSubMasterFromGMaster:   // サブマス→ギルマス
            case eKind.GMemberFromGMasterOrGSubMaster:  // ギルメン→ギルマスorサブマス
            default:
                ButtonSettings(null);
                break;
        }
        ButtonSettings(buttonInfo);
    }

    /// <summary>
    /// The garden layout only offers the two follow buttons.
    /// </summary>
    private void ButtonSettingsGardenGuildMember()
    {
        List<ButtonInfo> buttonInfo = new List<ButtonInfo>();
        buttonInfo.Add(GetButtonInfo((eButtonName)(m_IsFollowNow ? 1 : 0)));
        buttonInfo.Add(GetButtonInfo((eButtonName)(m_IsFollower ? 2 : 3)));            // フォロワー
        ButtonSettings(buttonInfo);
    }

    /// <summary>
    /// Adds up to two extras after the follow buttons, for a total of two to four.
    /// </summary>
    private void ButtonSettingsOther()
    {
        List<ButtonInfo> buttonInfo = new List<ButtonInfo>();
        buttonInfo.Add(GetButtonInfo((eButtonName)(m_IsFollowNow ? 1 : 0)));
        buttonInfo.Add(GetButtonInfo((eButtonName)(m_IsFollower ? 2 : 3)));            // フォロワー

        //ギルド未加入でなければ表示する
        if (m_UserData.m_GuildMemberCd != 0)
        {
            buttonInfo.Add(GetButtonInfo(eButtonName.GoGuildInfo));
        }

        // Scout buttons need three things: the viewer may scout, the target is outside the
        // viewer's guild, and the target is not a guild master. m_IsScout then picks send or
        // cancel.
        if (PlayerManager.Instance.GetMyData().IsScoutEnable() &&
            PlayerManager.Instance.GetMyData().GetGuildId() != m_UserData.m_GuildId &&
            (m_UserData.m_GuildMemberCd != (int)GuildDataManager.eGuildState.Master))   //ギルドマスター
        {
            if (!m_IsScout) // まだ勧誘していない。
            {
                buttonInfo.Add(GetButtonInfo(eButtonName.Scout));
            }
            else
            {   // 勧誘中
                buttonInfo.Add(GetButtonInfo(eButtonName.ScoutCancel));
            }
        }

        ButtonSettings(buttonInfo);
    }

    /// <summary>
    /// Hides every slot first, then fills slots 0 to Count-1 in list order, keeping each action at
    /// the same index in m_TouchCallbacks. The list must be no longer than the button, label and
    /// callback arrays. A null list means no buttons and a count of 0.
    /// </summary>
    private void ButtonSettings(List<ButtonInfo> buttonInfo)
    {
        foreach (var ob in m_ButtonsOtherUser)
            ob.gameObject.SetActive(false);

        if (buttonInfo == null)
        {
            m_activeButtonNum = 0;
            return;
        }

        for (int i = 0; i < buttonInfo.Count; i++)
        {
            m_ButtonsOtherUser[i].gameObject.SetActive(true);
            OokamiUtil.SetLabelOutlineM(m_ButtonLabelsOtherUser[i],buttonInfo[i].m_Label, UtilColor.White, buttonInfo[i].m_Outline);
            m_ButtonLabelsOtherUser[i].fontSize = 22;
            m_ButtonsOtherUser[i].normalSprite = buttonInfo[i].m_SpriteName;
            m_TouchCallbacks[i] = buttonInfo[i].m_callback;
        }

        //偶数じゃなければ一番下のボタンを中央に表示
        if (buttonInfo.Count % 2 == 1)
        {
            m_ButtonsOtherUser[buttonInfo.Count - 1].transform.SetPosX(0f);
        }
        m_activeButtonNum = buttonInfo.Count;
    }

    /// <summary>
    /// ギルド情報へ遷移
    /// </summary>
    void CallbackGuildInfo()
    {
        this.SendGuildOtherGuildInfo();
    }

    /// <summary>
    /// ギルド情報へ遷移API
    /// </summary>
    private void SendGuildOtherGuildInfo()
    {
        // Uses the target's guild id from the profile data.
        this.OnTransitionsGuildMenuGuildProfile( m_UserData.m_GuildId );
    }

    /// <summary>
    /// ギルド情報メニューに遷移
    /// </summary>
    /// <param name="trn_guild_id"></param>
    /// <returns></returns>
    public bool OnTransitionsGuildMenuGuildProfile( long trn_guild_id, GuildBattleConst.eBattleKind battle_kind = GuildBattleConst.eBattleKind.None )
    {
        GuildMenuGuildProfile.SetTransferData( new GuildMenuGuildProfile.TransferData( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo(), trn_guild_id, battle_kind ) );

        List<int> new_list = new List<int>( m_preloadList );
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "PreLoad", new_list );
        SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.GuildMenuProfile );
        OnApiFollow(true);
        return true;
    }

    /// <summary>
    /// ギルド勧誘
    /// </summary>
    void CallbackScout()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
            TextGetter.Get("DialogTitle_GuildScout"),
            string.Format(TextGetter.Get("DialogMessage_GuildScout"), m_UserData.m_UserName),
            () =>
            {
                // 勧誘選択
                NetworkAPI_GuildScout api = new NetworkAPI_GuildScout();
                api.Run(m_UserData.m_UsrUserId, this.OnSuccessGuildScout);

                return true;
            }
            );
    }

    void OnSuccessGuildScout(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }

        // Marking the scout as sent makes the rebuild swap Scout for ScoutCancel in the same slot
        // before the completion popup appears.
        m_IsScout = true;

        ButtonLayout(m_buttonLayout);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
            TextGetter.Get("Guild_MemberScout_PopupTitle"),
            string.Format( TextGetter.Get("Guild_MemberScout_PopupMessage"), this.m_UserData.m_UserName ) );
    }

    /// <summary>
    /// ギルド勧誘リクエスト中止
    /// </summary>
    void CallbackScoutCancel()
    {
        // 勧誘リクエスト取り消しの確認メッセージ
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_MemberCancelScout_PopupTitle"),
            string.Format(TextGetter.Get("Guild_MemberCancelScout_PopupMessageConfirmation"), m_UserData.m_UserName),
            () =>
            {
                NetworkAPI_GuildCancelScoutRequest api = new NetworkAPI_GuildCancelScoutRequest();
                api.Run(m_UserData.m_UsrUserId, this.OnSuccessGuildCancelScout);

                return true;
            }
            );
    }

    void OnSuccessGuildCancelScout(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }
        
        // Clearing the flag makes the rebuild show Scout again in place of ScoutCancel.
        m_IsScout = false;
        ButtonLayout(m_buttonLayout);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_MemberCancelScout_PopupTitle"),
                                                               string.Format(TextGetter.Get("Guild_MemberCancelScout_PopupMessage"), this.m_UserData.m_UserName));
    }


    /// <summary>
    /// Analytics Click Event 用関数
    /// </summary>
    /// <param name="name"></param>
    public void OnClickButton(string name)
    {
        int callbackIndex = int.Parse(name);
        if (callbackIndex < 0 || callbackIndex >= m_TouchCallbacks.Length) { return; }

        if (m_TouchCallbacks[callbackIndex] != null)
        {
            OokamiSoundManager.PlaySeOk();
            m_TouchCallbacks[callbackIndex]();
        }
    }

    // 画面遷移に必要な情報を渡す
    public static void SetTransferData( eKind ekind, SceneManager.eScreenState eScreenState, GuildMemberData memberData )
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( TRANSFER_DATA_TAG, new GuildUserData( ekind, eScreenState, memberData ) );
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "TargetUserID", memberData.m_nUsrUserId);
    }

    // このダイアログを出す画面とユーザーとの関係によって決まる
    // レイアウト取得
    public static eKind GetLayout( GuildDataManager.eGuildState eMainState, GuildDataManager.eGuildState eTargetState )
    {
        eKind kind = eKind.NoSetting;

        switch ( eMainState )
        {
            case GuildDataManager.eGuildState.Master:
                {
                    switch ( eTargetState )
                    {
                        case GuildDataManager.eGuildState.SubMaster:
                            {
                                kind = eKind.GMasterFromGSubMaster;
                            }
                            break;
                        case GuildDataManager.eGuildState.Member:
                            {
                                kind = eKind.GMasterFromGMember;
                            }
                            break;
                        default:
                            break;
                    }
                }
                break;
            case GuildDataManager.eGuildState.SubMaster:
                {
                    switch ( eTargetState )
                    {
                        case GuildDataManager.eGuildState.Master:
                            {
                                kind = eKind.GSubMasterFromGMaster;
                            }
                            break;
                        case GuildDataManager.eGuildState.Member:
                            {
                                kind = eKind.GSubMasterFromGMember;
                            }
                            break;
                        default:
                            break;
                    }
                }
                break;
            case GuildDataManager.eGuildState.Member:
                {
                    kind = eKind.GMemberFromGMasterOrGSubMaster;
                }
                break;
            default:
                break;
        }
        return kind;
    }

    // データ格納用クラス
    private class GuildUserData
    {
        public GuildUserData( eKind ekind, SceneManager.eScreenState eScreenState, GuildMemberData memberData )
        {
            this.m_eKind = ekind;
            this.m_eScreenState = eScreenState;
            this.m_MemberData = memberData;
        }

        // プロパティ
        public eKind m_eKind { get; set; }
        public SceneManager.eScreenState m_eScreenState { get; private set; }
        public GuildMemberData m_MemberData { get; private set; }
        public void UpdateMemberData(GuildMemberData data)
        {
            this.m_MemberData = data;
        }
    }

    // ユーザーアイコンからの個別情報
    private void IconLongTapCallback( object obj )
    {
        // Reads the leader unit from the guild member data, so m_Data must be set before this is
        // called.
        this.OnTransitionsUnitDetail( m_Data.m_MemberData.m_nLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu );
    }

    // ソーシャルメニューからの更新
    private void OnRefresh(GuildMemberData member, bool isTimeSlash)
    {
         // Only non-null member data is merged into m_UserData through its OnUpdate.
         if (member != null)
        {
            m_UserData.OnUpdate(member);
        }
    }

    //変更系
    private void OnCallbackApiChangePostToMasterAppointment(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }
        //なぜかここでもう一度取得して更新をかけないとギルド一覧で表示が崩れる
        NetworkAPI_GuildMemberList api_memberlist = new NetworkAPI_GuildMemberList();
        api_memberlist.Run(
            (result) =>
            {
                if (!result.IsError())
                {
                    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                        string.Empty,
                        m_UserData.m_UserName + TextGetter.Get("Guild_MasterAppointment_Completion"),
                        () =>
                        {
                            this.m_Data.UpdateMemberData(GuildDataManager.GetMemberData(m_UserData.m_UsrUserId));
                            this.m_Data.m_eKind = GetLayout(GuildDataManager.GetGuildState(), (GuildDataManager.eGuildState)m_Data.m_MemberData.m_nGuildMemberCd);
                            GuildDataManager.SetUpdateGuildMemberListAPI(true);
                            this.OnRefresh(m_Data.m_MemberData, true);
                            ButtonLayout(m_buttonLayout);
                            RegulationUI(m_activeButtonNum);
                            return true;
                        }
                    );
                }
            }
        );
        
        
    }

    private void OnCallbackApiChangePostToSubMasterAppointment(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }

        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
            string.Empty,
            m_UserData.m_UserName + TextGetter.Get("Guild_SubMasterAppointment_Completion"),
            () =>
            {
                // The target's post is updated locally rather than refetched. For a master viewer,
                // GetLayout then yields GMasterFromGSubMaster, so the appointment button becomes
                // removal.
                this.m_Data.m_MemberData.UpdateMemberCd((int)GuildDataManager.eGuildState.SubMaster);
                this.m_Data.m_eKind = GetLayout(GuildDataManager.GetGuildState(), (GuildDataManager.eGuildState)m_Data.m_MemberData.m_nGuildMemberCd);
                GuildDataManager.SetUpdateGuildMemberListAPI(true);
                this.OnRefresh(m_Data.m_MemberData, true);
                ButtonLayout(m_buttonLayout);

                return true;
            }
        );
    }

    private void OnCallbackApiChangePostToSubMasterRemoval(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }

        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(

            string.Empty,
            m_UserData.m_UserName + TextGetter.Get("Guild_SubMasterDismissal_Completion"),
            () =>
            {
                // Setting the post back to Member turns a master's view into GMasterFromGMember
                // again, restoring the appointment button.
                this.m_Data.m_MemberData.UpdateMemberCd((int)GuildDataManager.eGuildState.Member);
                this.m_Data.m_eKind = GetLayout(GuildDataManager.GetGuildState(), (GuildDataManager.eGuildState)m_Data.m_MemberData.m_nGuildMemberCd);
                GuildDataManager.SetUpdateGuildMemberListAPI(true);
                this.OnRefresh(m_Data.m_MemberData, true);
                ButtonLayout(m_buttonLayout);

                return true;
            }
        );
    }

    private void OnCallbackApiExpulsion(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
            string.Empty,
            m_UserData.m_UserName + TextGetter.Get("Guild_Expulsion_Completion"),
            () =>
            {
                // Once the popup is confirmed, the guild list is flagged for refresh and the
                // dialog closes through OnApiFollow. Any pending follow change is sent first, and
                // the popup under m_popupcode stays open.
                GuildDataManager.SetUpdateGuildMemberListAPI(true);
                this.OnApiFollow(false);
                return true;
            }
        );
    }

    private void OnCallbackMasterDelegation()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
            TextGetter.Get("Guild_MasterAppointment"),
            m_UserData.m_UserName + TextGetter.Get("Guild_MasterAppointment_Confimation"),
            () =>
            {
                // マスター任命
                NetworkAPI_GuildChangePost api = new NetworkAPI_GuildChangePost();
                // Requests a post change to Master for the target. The handler checks for errors,
                // since only one callback is given.
                api.Run(m_UserData.m_UsrUserId, GuildDataManager.eGuildState.Master, this.OnCallbackApiChangePostToMasterAppointment);
                return true;
            }
        );
    }

    private void OnCallbackSubMasterAppointment()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
            TextGetter.Get("Guild_SubMasterAppointment"),
            m_UserData.m_UserName + TextGetter.Get("Guild_SubMasterAppointment_Confimation"),
            () =>
            {
                // サブマスター任命
                NetworkAPI_GuildChangePost api = new NetworkAPI_GuildChangePost();
                // Same post-change API, this time targeting SubMaster.
                api.Run(m_UserData.m_UsrUserId, GuildDataManager.eGuildState.SubMaster, this.OnCallbackApiChangePostToSubMasterAppointment);
                return true;
            }
        );
    }

    private void OnCallbackSubMasterRemoval()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
            TextGetter.Get("Guild_SubMasterDismissal"),
            m_UserData.m_UserName + TextGetter.Get("Guild_SubMasterDismissal_Confimation"),
            () =>
            {
                // サブマスター解任
                NetworkAPI_GuildChangePost api = new NetworkAPI_GuildChangePost();
                // Removal is sent as a post change back to Member.
                api.Run(m_UserData.m_UsrUserId, GuildDataManager.eGuildState.Member, this.OnCallbackApiChangePostToSubMasterRemoval);
                return true;
            }
        );
    }

    private void OnCallbackExpulsion()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
            TextGetter.Get("Guild_Expulsion"),
            m_UserData.m_UserName + TextGetter.Get("Guild_Expulsion_Confimation"),
            () =>
            {
                // 追放
                NetworkAPI_GuildExpel api = new NetworkAPI_GuildExpel();
                // Expels the target. OnCallbackApiExpulsion ignores error results.
                api.Run(m_UserData.m_UsrUserId, this.OnCallbackApiExpulsion);
                return true;
            }
        );
    }
    /// <summary>
    /// Commits the pending follow change when the dialog leaves. If Old and Now match, it closes at
    /// once with the current friend code. Otherwise the server friend code gives the direction: 0
    /// or 3 means not following, so Now must be true and the follow API is sent; any other code
    /// sends unfollow. The dialog closes only on success; on failure it stays open with the change
    /// still pending.
    /// </summary>
    public void OnApiFollow(bool oldPopupClose)
    {
        //同じだったら何もしない
        if(m_IsFollowOld == m_IsFollowNow)
        {
            ClosePopup(JudgeFriendType(m_IsFollowOld), oldPopupClose);
            return;
        }

        if (m_UserData.m_FriendType == 0 || m_UserData.m_FriendType == 3)
        {
            //フォローAPI
            NetworkAPI_UserFollow api = new NetworkAPI_UserFollow();
            api.Run(m_UserData.m_UsrUserId,
                (NetworkAPI_Base base_api) =>
                {
                    ClosePopup(JudgeFriendType(true), oldPopupClose);
                },
                (NetworkAPI_Base base_api) =>
                {
                    return;
                }
            );
        }
        else
        {
            //フォロー解除API
            NetworkAPI_UserUnfollow api = new NetworkAPI_UserUnfollow();
            api.Run(m_UserData.m_UsrUserId,
                (NetworkAPI_Base base_api) =>
                {
                    ClosePopup(JudgeFriendType(false), oldPopupClose);
                },
                (NetworkAPI_Base base_api) =>
                {
                    return;
                }
            );
        }
    }

    private void ClosePopup(int friendType, bool oldPopupClose)
    {
        // The caller hears the user id, cast to int, and the friend code first, even when no
        // dialog is registered under code and the method returns early.
        if (m_closeCallback != null)
        {
            m_closeCallback((int)m_UserData.m_UsrUserId, friendType);
        }

        if (!SingletonMonoBehaviour<MenuManager>.Instance.CheckDialogPrefab(code))
        {
            return;
        }

        // The popup under m_popupcode is closed only when asked for and present, and always before
        // this dialog.
        if (SingletonMonoBehaviour<MenuManager>.Instance.CheckDialogPrefab(m_popupcode) && oldPopupClose)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(m_popupcode);
        }

        SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
    }

    /// <summary>
    /// Encodes the final follow state with the codes Init reads. For example, after the viewer
    /// removes a follower and then follows the target, m_IsFollower is false and isFollow is true,
    /// giving 2.
    /// </summary>
    int JudgeFriendType(bool isFollow)
    {
        //両者フォローなら
        if (isFollow && m_IsFollower)
        {
            return 1;
        }
        //フォローだけしてる場合
        else if (isFollow)
        {
            return 2;
        }
        //フォローされてるだけ
        else if (m_IsFollower)
        {
            return 3;
        }

        //フォローなし
        return 0; 
    }

}
