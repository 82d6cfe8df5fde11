/*
 * Shows a guild member's profile together with up to four action buttons chosen from the viewer's
 * guild role and the target's role. A caller first stores a GuildUserData record and the target
 * user id through SetTransferData. PreActions then uses that id to load m_UserData from the user
 * profile API, and OnEnable reads the record, creates the UserDetail view once, and fills in the
 * view and the buttons. Each action button opens a yes/no popup before calling the change-post or
 * expel API. After the result popup closes, the local member data and layout are updated and
 * redrawn, except after an expulsion, which leaves the screen. Every exit first runs
 * UserDetail.OnApiFollow and moves on only when it returns true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildMenuProfile : OokamiBaseMenu
{
    /// <summary>
    /// Button layout keyed by the viewer's role and the target's role; NoSetting is -1, the real
    /// layouts run from 0 to 4, and Num is their count.
    /// </summary>
    public enum eKind
    {
        NoSetting = -1,
        GMasterFromGMember,             //ギルドマスターからギルドメンバー
        GMasterFromGSubMaster,          //ギルドマスターからギルドサブマス
        GSubMasterFromGMember,          //ギルドサブマスからギルドメンバー
        GSubMasterFromGMaster,          //ギルドサブマスからギルドマスター
        GMemberFromGMasterOrGSubMaster, //ギルドメンバーからギルドマスターorギルドサブマス

        Num,
    }

    /// <summary>
    /// Record passed in through transfer data: the button layout, the screen to return to, and the
    /// displayed member. m_eKind has a public setter so the layout can be recomputed after a role
    /// change.
    /// </summary>
    private class GuildUserData
    {
        public GuildUserData(eKind ekind, SceneManager.eScreenState eScreenState, GuildMemberData memberData)
        {
            m_eKind = ekind;
            m_eScreenState = eScreenState;
            m_MemberData = memberData;
        }
        public eKind m_eKind { get; set; }
        public SceneManager.eScreenState m_eScreenState { get; private set; }
        public GuildMemberData m_MemberData { get; private set; }

        public void UpdateMemberData(GuildMemberData data)
        {
            m_MemberData = data;
        }
    }

    /// <summary>
    /// Key shared by SetTransferData and OnEnable; the target user id travels separately under
    /// "TargetUserID" for PreActions.
    /// </summary>
    private const string TRANSFER_DATA_TAG = "GuildUserData";
    /// <summary>
    /// Sizes the button, label and callback arrays; the layouts set up in onInitLayout use at most
    /// three of the four slots.
    /// </summary>
    private const int BUTTON_NUM = 4;
    //--------------- UI ---------------

    [SerializeField]
    UserDetail m_PrefabUserDetail = null;

    [SerializeField]
    UILabel[]   m_ButtonLabels = new UILabel[BUTTON_NUM];
    [SerializeField]
    UIButton[]  m_uiButtons = new UIButton[BUTTON_NUM];

    //--------------- data ---------------
    UserDetailData m_UserData;
    UserDetail m_UserDetail;
    GuildUserData m_Data = null;

    /// <summary>
    /// Parallel to m_uiButtons: slot i runs when OnClickButton receives the name "i".
    /// </summary>
    private Action[] m_TouchCallbacks = new Action[BUTTON_NUM];

    /// <summary>
    /// Must be called before this screen is opened, because OnEnable reads the record and
    /// PreActions reads the user id.
    /// </summary>
    public static void SetTransferData(eKind ekind, SceneManager.eScreenState eScreenState, GuildMemberData memberData)
    {
        SceneManager.Instance.SetTransferData(TRANSFER_DATA_TAG, new GuildUserData(ekind, eScreenState, memberData));
        SceneManager.Instance.SetTransferData("TargetUserID", memberData.m_nUsrUserId);
    }

    /// <summary>
    /// Maps viewer role and target role to a button layout. A master viewing a master, or any
    /// unlisted pair, gives NoSetting, which shows no buttons. A sub-master viewing the master
    /// maps to GSubMasterFromGMaster, also no buttons.
    /// </summary>
    public static eKind GetLayout(GuildDataManager.eGuildState eMainState, GuildDataManager.eGuildState eTargetState)
    {
        // Examples: a master viewing a member gives GMasterFromGMember, and a plain member viewer
        // gives GMemberFromGMasterOrGSubMaster whatever the target's role.
        eKind eTable = eKind.NoSetting;
        switch (eMainState)
        {
            case GuildDataManager.eGuildState.Master:   // : ギルドマスター
                switch (eTargetState)
                {
                    case GuildDataManager.eGuildState.SubMaster:                            //subMaster: 副マスター
                        eTable = eKind.GMasterFromGSubMaster;
                        break;
                    case GuildDataManager.eGuildState.Member:                               //member        : メンバー
                        eTable = eKind.GMasterFromGMember;
                        break;
                    default:
                        break;
                }
                break;
            case GuildDataManager.eGuildState.SubMaster:                        // : 副マスター
                switch (eTargetState)
                {
                    case GuildDataManager.eGuildState.Master:                    //master: ギルドマスター
                        eTable = eKind.GSubMasterFromGMaster;
                        break;
                    case GuildDataManager.eGuildState.Member:                       //member    : メンバー
                        eTable = eKind.GSubMasterFromGMember;
                        break;
                    default:
                        break;
                }
                break;
            case GuildDataManager.eGuildState.Member:                           // : メンバー
                eTable = eKind.GMemberFromGMasterOrGSubMaster;
                break;
            default:
                break;
        }
        return eTable;
    }

    // 初期化
    void Awake()
    {
        //Screen No設定
        SetScreenNo(SceneManager.eScreenState.GuildMenuProfile);

        //使用テーブルの指定
        m_PreLoadList.Add(m_ScreenNo);      //ScreenNo
        // The caller can pass extra tables to preload through the "PreLoad" transfer entry.
        AddPreLoadList(SceneManager.Instance.GetTransferData("PreLoad", true) as List<int>);
    }

    //初期化
    void Start()
    {
    }

    //メインループ
    void Update()
    {
        CheckSelfDelete();
    }

    //アクティブ化
    void OnEnable()
    {
        base.OnEnable();

        //タイトルバーの作成
        SetupTitleBar(OnClickReturn);

        // When IsPreviousScreenDetails accepts the previous screen, including screen number 2817,
        // the current profile and buttons are kept as they are.
        if (IsPreviousScreenDetails(new int[] { 2817 }))
        {
            return;
        }
        
        var transferData = SceneManager.Instance.GetTransferData(TRANSFER_DATA_TAG, true);
        // Without a transfer record, m_Data keeps its previous value; while it is null, no buttons
        // are laid out and OnClickReturn goes to MyPageMenu.
        if (transferData is GuildUserData)
        {
            m_Data = (GuildUserData)transferData;

            //前へ戻る用に画面遷移先準備
            m_PreLoadList.Add((int)m_Data.m_eScreenState);
        }

        // The UserDetail view is created once and reused on every later enable.
        if(m_UserDetail == null)
        {
            m_UserDetail = Instantiate(m_PrefabUserDetail) as UserDetail;
            m_UserDetail.transform.AttachParent(GetRootMenuObj());
            m_UserDetail.SetIconTapCallback(IconLongTapCallback);
        }

        // Draws m_UserData, which PreActions loaded, and then lays out the buttons.
        OnRefresh(null, false);

        onInitLayout();
    }



    /// <summary>
    /// With a target id, the screen's loading waits for the profile API; without one it reports
    /// success at once and m_UserData is not reloaded.
    /// </summary>
    protected override void PreActions()
    {
        var transferData = SceneManager.Instance.GetTransferData("TargetUserID", true);
        if (transferData != null)
        {
            SendUserProfile((long)transferData);
        }
        else
        {
            m_PreActionCallback(true);
        }
    }

    /// <summary>
    /// Depends on m_Data having been supplied through SetTransferData.
    /// </summary>
    private void IconLongTapCallback(object obj)
    {
        OnTransitionsUnitDetail(m_Data.m_MemberData.m_nLeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
    }

    /// <summary>
    /// Transitions requested by other menus go through the same follow check as this screen's own
    /// exits.
    /// </summary>
    public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
    {
        //遷移処理
        OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
    }

    //遷移
    private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
    {
        // When the follow API result is false, the screen stays where it is.
        m_UserDetail.OnApiFollow((result) =>
        {
            if (result == true)
            {
                ScreenTransitions(newScene, isHidden);     //指定した画面へ遷移
            }
        });
    }

    private void onInitLayout()
    {
        if (m_Data == null)
        {
            return;
        }
        // Every button is re-enabled first, because the master-to-member layout may disable the
        // sub-master button and that state would otherwise carry over into other layouts.
        for(int i = 0; i < m_uiButtons.Length; i++)
        {
            m_uiButtons[i].isEnabled = true;
        }
        switch (m_Data.m_eKind)
        {
            case eKind.GMasterFromGMember:                      //ギルドマスターからギルドメンバー
                ButtonSettings(new string[]{ "マスター委任", "サブマス任命", "除名" },
                                new Action[]{ OnCallbackMasterDelegation, OnCallbackSubMasterAppointment, OnCallbackExpulsion });
                m_uiButtons[1].isEnabled = GuildDataManager.IsAssignSubMasterEnabled();
                break;
            case eKind.GMasterFromGSubMaster:                   //ギルドマスターからギルドサブマス
                ButtonSettings(new string[]{ "マスター委任", "サブマス解任", "除名" },
                                new Action[]{ OnCallbackMasterDelegation, OnCallbackSubMasterRemoval, OnCallbackExpulsion });
                break;
            case eKind.GSubMasterFromGMember:                   //ギルドサブマスからギルドメンバー
                ButtonSettings(new string[] { "除名" },
                                new Action[]{ OnCallbackExpulsion });
                break;
            case eKind.GSubMasterFromGMaster:                   //ギルドサブマスからギルドマスター
            // A sub-master viewing the master, or a member viewing anyone, gets no buttons.
            case eKind.GMemberFromGMasterOrGSubMaster:          //ギルドメンバーからギルドマスターorギルドサブマ
            default:
                ButtonSettings(null, null);
                break;
        }
    }

    /// <summary>
    /// A non-null member is merged into m_UserData before the view is redrawn; the layout is
    /// rebuilt in either case.
    /// </summary>
    private void OnRefresh(GuildMemberData member, bool isTimeSlash)
    {
        if(member != null)
        {
            m_UserData.OnUpdate(member);
        }

        m_UserDetail.Initialize(m_UserData, isTimeSlash);

        onInitLayout();
    }

    /// <summary>
    /// Hides all buttons, then shows as many as the shortest of the names, the callbacks and the
    /// buttons allow. Expulsion buttons get the 02 sprite with a red outline and all others the 01
    /// sprite with a green outline. When an odd number of buttons is shown, the last one moves to x
    /// 0; for example, with three names buttons 0 to 2 are shown and button 2 is placed at x 0.
    /// </summary>
    private void ButtonSettings(string[] buttonNames, Action[] callbacks)
    {
        for(int i = 0; i < m_uiButtons.Length; i++)
        {
            m_uiButtons[i].gameObject.SetActive(false);
        }

        if (buttonNames == null || callbacks == null)
        {
            return;
        }

        int length = Math.Min(buttonNames.Length, m_uiButtons.Length);
        length = Math.Min(length, callbacks.Length);

        for(int i = 0; i < length; i++)
        {
            m_uiButtons[i].gameObject.SetActive(true);
            m_TouchCallbacks[i] = callbacks[i];

            // Delegate equality compares both method and target, so this matches the expulsion
            // handler of this same instance.
            if (callbacks[i] == OnCallbackExpulsion)
            {
                m_uiButtons[i].normalSprite = "common_btn_mlsizeon02";
                OokamiUtil.SetLabelOutline(m_ButtonLabels[i], buttonNames[i], 24, UtilColor.White, UtilColor.RedOutLine);
            }
            else
            {
                m_uiButtons[i].normalSprite = "common_btn_mlsizeon01";
                OokamiUtil.SetLabelOutline(m_ButtonLabels[i], buttonNames[i], 24, UtilColor.White, UtilColor.GreenOutLine);
            }
        }

        if(length >= 1)
        {
            if(length % 2 == 1)
            {
                m_uiButtons[length - 1].transform.SetPosX(0f);
            }
        }
    }

    public void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel();
        // Falls back to MyPageMenu when no transfer record was given.
        SceneManager.eScreenState returnScreen = (m_Data != null) ? m_Data.m_eScreenState : SceneManager.eScreenState.MyPageMenu;
        OnTransitions(returnScreen);
    }

    public void OnClickButton(string name)
    {
        // The button's name carries its slot index as text, so "2" runs the third callback; a name
        // that is not a number makes int.Parse throw.
        int index = int.Parse(name);

        //範囲外は処理しない
        if (index < 0 || index >= m_TouchCallbacks.Length)
        {
            return;
        }

        if (m_TouchCallbacks[index] != null)
        {
            OokamiSoundManager.PlaySeOk();
            m_TouchCallbacks[index]();
        }
    }

    /// <summary>
    /// Handles the result of handing the master post to the displayed member.
    /// </summary>
    private void OnCallbackApiChangePostToMasterAppointment(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }
        // Passing on the master post changes more than one member's role, so the member list is
        // fetched again before the data is rebuilt from GuildDataManager.
        NetworkAPI_GuildMemberList ga = new NetworkAPI_GuildMemberList();
        ga.Run((NetworkAPI_Base result) =>
        {
            if (result.IsError() == false)
            {
                MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, m_UserData.m_UserName + TextGetter.Get("Guild_MasterAppointment_Completion"), () =>
                {
                    m_Data.UpdateMemberData(GuildDataManager.GetMemberData(m_UserData.m_UsrUserId));
                    // The layout is recomputed from the viewer's current guild state and the
                    // member's new code, so the buttons follow the new roles.
                    m_Data.m_eKind = GetLayout(GuildDataManager.GetGuildState(), (GuildDataManager.eGuildState)m_Data.m_MemberData.m_nGuildMemberCd);
                    // Marks the guild member list in GuildDataManager as needing another API
                    // fetch.
                    GuildDataManager.SetUpdateGuildMemberListAPI(true);
                    OnRefresh(m_Data.m_MemberData, true);
                    return true;
                });
            }
        });

    }

    private void OnCallbackApiChangePostToSubMasterAppointment(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }
        MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, m_UserData.m_UserName + TextGetter.Get("Guild_SubMasterAppointment_Completion"), () =>
        {
            // Only the displayed member's role changes here, so the code is updated locally
            // instead of fetching the list again.
            m_Data.m_MemberData.UpdateMemberCd(2);
            m_Data.m_eKind = GetLayout(GuildDataManager.GetGuildState(), (GuildDataManager.eGuildState)m_Data.m_MemberData.m_nGuildMemberCd);
            GuildDataManager.SetUpdateGuildMemberListAPI(true);
            OnRefresh(m_Data.m_MemberData, true);
            return true;
        });
    }

    private void OnCallbackApiChangePostToSubMasterRemoval(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }
        MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, m_UserData.m_UserName + TextGetter.Get("Guild_SubMasterDismissal_Completion"), () =>
        {
            // Same as an appointment, but with member code 3 and the dismissal message.
            m_Data.m_MemberData.UpdateMemberCd(3);
            m_Data.m_eKind = GetLayout(GuildDataManager.GetGuildState(), (GuildDataManager.eGuildState)m_Data.m_MemberData.m_nGuildMemberCd);
            GuildDataManager.SetUpdateGuildMemberListAPI(true);
            OnRefresh(m_Data.m_MemberData, true);
            return true;
        });
    }

    /// <summary>
    /// After an expulsion the member no longer belongs to the guild, so closing the popup marks the
    /// member list for reloading and leaves through OnClickReturn.
    /// </summary>
    private void OnCallbackApiExpulsion(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }
        MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, m_UserData.m_UserName + TextGetter.Get("Guild_Expulsion_Completion"), () =>
        {
            GuildDataManager.SetUpdateGuildMemberListAPI(true);
            OnClickReturn();
            return true;
        });
    }



    /// <summary>
    /// The change-post request is sent only when the player chooses yes, and it asks for the Master
    /// post for the displayed user.
    /// </summary>
    private void OnCallbackMasterDelegation()
    {
        MenuManager.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_MasterAppointment"), m_UserData.m_UserName + TextGetter.Get("Guild_MasterAppointment_Confimation"), () =>
            {
                NetworkAPI_GuildChangePost ga = new NetworkAPI_GuildChangePost();
                ga.Run(m_UserData.m_UsrUserId, GuildDataManager.eGuildState.Master, OnCallbackApiChangePostToMasterAppointment);

                return true;
            });
    }

    private void OnCallbackSubMasterAppointment()
    {
        MenuManager.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_SubMasterAppointment"), m_UserData.m_UserName + TextGetter.Get("Guild_SubMasterAppointment_Confimation"), () =>
        {
            NetworkAPI_GuildChangePost ga = new NetworkAPI_GuildChangePost();
            ga.Run(m_UserData.m_UsrUserId, GuildDataManager.eGuildState.SubMaster, OnCallbackApiChangePostToSubMasterAppointment);

            return true;
        });
    }

    /// <summary>
    /// Removing a sub-master is sent as a change to the Member post.
    /// </summary>
    private void OnCallbackSubMasterRemoval()
    {
        MenuManager.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_SubMasterDismissal"), m_UserData.m_UserName + TextGetter.Get("Guild_SubMasterDismissal_Confimation"), () =>
        {
            NetworkAPI_GuildChangePost ga = new NetworkAPI_GuildChangePost();
            ga.Run(m_UserData.m_UsrUserId, GuildDataManager.eGuildState.Member, OnCallbackApiChangePostToSubMasterRemoval);

            return true;
        });
    }

    private void OnCallbackExpulsion()
    {
        MenuManager.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_Expulsion"), m_UserData.m_UserName + TextGetter.Get("Guild_Expulsion_Confimation"), () =>
        {
            NetworkAPI_GuildExpel ga = new NetworkAPI_GuildExpel();
            ga.Run(m_UserData.m_UsrUserId, OnCallbackApiExpulsion);

            return true;
        });
    }

    /// <summary>
    /// On success the profile is stored in m_UserData and loading reports true; on error it reports
    /// false and m_UserData is left unchanged.
    /// </summary>
    private void SendUserProfile(long targetUserId)
    {
        NetworkAPI_UserProfile ga = new NetworkAPI_UserProfile();
        ga.Run(targetUserId, OnSuccessUserProfile, OnErrorUserProfile);
    }

    private void OnSuccessUserProfile(NetworkAPI_Base api)
    {
        m_UserData = (api as NetworkAPI_UserProfile).GetUserData();

        m_PreActionCallback(true);
    }

    private void OnErrorUserProfile(NetworkAPI_Base api)
    {
        m_PreActionCallback(false);
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_Profile_Title");
    }
}
