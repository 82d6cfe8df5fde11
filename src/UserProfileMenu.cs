/*
 * A screen showing another user's profile, driven by SceneManager transfer data that the caller
 * sets. PreActions fetches the profile for "TargetUserID" and reports the outcome to
 * m_PreActionCallback, and OnEnable then builds or reuses a UserDetail view and lays out up to two
 * bottom buttons. The buttons map by index to m_TouchCallbacks and offer guild info and scout or
 * cancel-scout, depending on the guild member code and m_IsScout; scout responses refresh that
 * layout. Leaving goes through OnTransitions, which first lets UserDetail send its follow update
 * and moves on only when that succeeds, sending screen 0 to MyPageMenu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ユーザープロフィール（他ユーザーを確認できるやつ）
public class UserProfileMenu : OokamiBaseMenu
{
    /// <summary>
    /// Size of the button, label and callback arrays; ButtonSettings indexes m_Buttons up to max,
    /// so max must not exceed this.
    /// </summary>
    private const int BUTTON_NUM = 2;

    [SerializeField] private UserDetail m_PrefabUserDetail;
    [SerializeField] private UIButton[] m_Buttons;
    [SerializeField] private UILabel[] m_ButtonLabels;

    /// <summary>
    /// Screen to go back to, taken from "ReturnBack"; 0 means none, which OnTransitions replaces
    /// with MyPageMenu.
    /// </summary>
    int m_ReturnScreenNo;

    private UserDetailData m_UserData;

    private UserDetail m_UserDetail;

    /// <summary>
    /// Filled by ButtonSettings and indexed by OnClickButton through the button's name.
    /// </summary>
    private System.Action[] m_TouchCallbacks = new System.Action[BUTTON_NUM];

    //スカウトフラグ
    private bool m_IsScout;

    enum eLabelKind
    {
        ScreenTitle,
    }

    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.UserProfileMenu);
        m_PreLoadList.Add(m_ScreenNo);
        // The caller passes its own preload list as "PreLoad" transfer data so that those screens
        // are added to this menu's list.
        var preLoadList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad") as List<int>;
        AddPreLoadList(preLoadList);
    }

    // Use this for initialization
    private void Start()
    {
        BaseMenuStart();
    }

    // Update is called once per frame
    private void Update()
    {
        CheckSelfDelete();
    }

    private void OnEnable()
    {
        base.OnEnable();

        SetupTitleBar(OnClickReturn);

        // Coming back from a details screen keeps the current data and layout and skips the
        // rebuild below.
        if (IsPreviousScreenDetails())
        {
            return;
        }

        var backNo = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnBack");
        // A zero or missing "ReturnBack" keeps the earlier value, so the return target survives a
        // re-entry that does not set it.
        if(backNo != null && (int)backNo != 0)
        {
            m_ReturnScreenNo = (int)backNo;
        }

        if (0 != m_ReturnScreenNo)
        {
            m_PreLoadList.Add(m_ReturnScreenNo);
        }

        // The detail view is created once and reused; each enable only reinitialises it with
        // m_UserData.
        if (m_UserDetail == null)
        {
            m_UserDetail = UnityEngine.Object.Instantiate(m_PrefabUserDetail) as UserDetail;
            m_UserDetail.transform.AttachParent(GetRootMenuObj());
            m_UserDetail.SetIconTapCallback(IconLongTap);
        }

        m_UserDetail.Initialize(m_UserData);

        ButtomButtonLayout();
    }

    //前処理
    protected override void PreActions()
    {
        // Each path reports to m_PreActionCallback: directly when there is nothing to fetch, or
        // through the profile request's success and error handlers, which pass true and false.
        if (IsPreviousScreenDetails())
        {
            m_PreActionCallback(true);
        }
        else
        {
            var data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("TargetUserID");
            if (data != null)
            {
                SendUserProfile(Convert.ToInt64(data));
            }
            else
            {
                m_PreActionCallback(true);
            }
        }
    }

    //========================================================================================================================

    //他メニューから帰ってきた時の専用処理
    public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
    {
        OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
    }

    private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
    {
        m_UserDetail.OnApiFollow(result =>
        {
            if (result)
            {
                // Screen 0 is treated as no destination and replaced by MyPageMenu.
                if (0 == (int)newScene)
                {
                    ScreenTransitions(SceneManager.eScreenState.MyPageMenu, isHidden, false);
                }
                else
                {
                    if (newScene == SceneManager.eScreenState.OtherUserSearchResultMenu)
                    {
                        // Going back to the search results sets "PreActionSkip" for that screen.
                        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreActionSkip", 1);
                    }
                    ScreenTransitions(newScene, isHidden, false);
                }
            }
        });
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("UserProfileMenu_Title");
    }

    //========================================================================================================================

    private void ButtomButtonLayout()
    {
        //自分のステータスなら表示しない
        if (m_UserData.m_UsrUserId == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
        {
            ButtonSettings(0);
            return;
        }

        //内容
        var num = 0;
        // num counts the filled slots, so guild info, when shown, takes slot 0 and the scout
        // button follows it; with both, num reaches 2.
        var buttonNames = new string[BUTTON_NUM];
        var buttonOutlines = new Color32[BUTTON_NUM];
        var buttonSprites = new string[BUTTON_NUM];
        var callbacks = new System.Action[BUTTON_NUM];

        //ギルド情報
        if (0 != m_UserData.m_GuildMemberCd)
        {
            // Only users with a non-zero guild member code get a guild info button.
            buttonNames[num] = TextGetter.Get("UserProfileMenu_BtnGuildInfo");
            buttonOutlines[num] = UtilColor.GreenOutLine;
            buttonSprites[num] = "common_btn_mlsizeon01";
            callbacks[num] = CallbackGuildInfo;
            ++num;
        }

        //スカウトが有効でギルドマっていない、ギルドにもう入っている人以外
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsScoutEnable() && SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildId() != m_UserData.m_GuildId && 1 != m_UserData.m_GuildMemberCd)
        {
            // m_IsScout starts from the profile and is then updated by the scout handlers,
            // switching this slot between scouting and cancelling.
            if (!m_IsScout)
            {
                buttonNames[num] = TextGetter.Get("UserProfileMenu_BtnScout");
                buttonOutlines[num] = UtilColor.GreenOutLine;
                buttonSprites[num] = "common_btn_mlsizeon01";
                callbacks[num] = CallbackScout;
            }
            else
            {
                buttonNames[num] = TextGetter.Get("Guild_CancelScout_Btn");
                buttonOutlines[num] = UtilColor.RedOutLine;
                buttonSprites[num] = "common_btn_mlsizeon02";
                callbacks[num] = CallbackScoutCancel;
            }
            ++num;
        }

        ButtonSettings(num, buttonNames, buttonOutlines, buttonSprites, callbacks);
    }

    private void IconLongTap(object obj)
    {
        OnTransitionsUnitDetail(m_UserData.m_LeaderUnitId, SceneManager.eScreenState.UnitDetailMenu);
    }

    //ボタンの表示をセット
    //max <= 2
    private void ButtonSettings(int max, string[] buttonNames = null, Color32[] buttonOutlines = null, string[] buttonSprites = null, System.Action[] callbacks = null)
    {
        // Every button is hidden first, so a call with max 0 or with null arrays leaves none
        // visible.
        for (var i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i].gameObject.SetActive(false);
        }

        if(null == buttonNames || null == buttonOutlines || null == buttonSprites || null == callbacks)
        {
            return;
        }

        for (var i = 0; i < max; i++)
        {
            m_Buttons[i].gameObject.SetActive(true);
            OokamiUtil.SetLabelOutlineM(m_ButtonLabels[i], buttonNames[i], UtilColor.White, buttonOutlines[i]);
            m_Buttons[i].normalSprite = buttonSprites[i];
            // Callback slots at or beyond max keep whatever an earlier layout stored, while their
            // buttons stay hidden.
            m_TouchCallbacks[i] = callbacks[i];
        }

        // ２つあるときは、はみ出るので位置を調整
        if (max == 2)
        {
            // Two buttons are stacked at y 0 and -100, while a single button keeps its existing
            // position.
            m_Buttons[0].transform.SetPosY(0f);
            m_Buttons[1].transform.SetPosY(-100f);
        }
    }

    //戻る
    public void OnClickReturn()
    {
        // When returning to the follow list after this user is no longer followed,
        // FollowUserListMenu is told so through SetTransferData(true).
        if ((int)SceneManager.eScreenState.FollowUserListMenu == m_ReturnScreenNo)
        {
            if (!m_UserDetail.IsFollow())
            {
                FollowUserListMenu.SetTransferData(true);
            }
        }
        OnTransitions((SceneManager.eScreenState)m_ReturnScreenNo, true);
    }

    //ボタン処理
    public void OnClickButton(string name)
    {
        // The button's GameObject name is its slot index, so "1" runs m_TouchCallbacks[1];
        // int.Parse throws on a name that is not a number, while out-of-range or empty slots are
        // ignored.
        var id = int.Parse(name);
        if (id < 0 || id >= m_TouchCallbacks.Length)
        {
            return;
        }

        if (null != m_TouchCallbacks[id])
        {
            OokamiSoundManager.PlaySeOk();
            m_TouchCallbacks[id]();
        }
    }

    //ギルド情報を見る
    private void CallbackGuildInfo()
    {
        SendGuildOtherGuildInfo();
    }

    //スカウトする
    private void CallbackScout()
    {
        // The scout request is sent only from the yes handler of the confirmation popup, which
        // returns true.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("DialogTitle_GuildScout"),
            string.Format(TextGetter.Get("DialogMessage_GuildScout"), m_UserData.m_UserName),
            () =>
            {
                var api = new NetworkAPI_GuildScout();
                api.Run(m_UserData.m_UsrUserId, OnSuccessGuildScout);

                return true;
            });
    }

    //スカウトをキャンセルする
    private void CallbackScoutCancel()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_MemberCancelScout_PopupTitle"),
            string.Format(TextGetter.Get("Guild_MemberCancelScout_PopupMessageConfirmation"), m_UserData.m_UserName),
            () =>
            {
                var api = new NetworkAPI_GuildCancelScoutRequest();
                api.Run(m_UserData.m_UsrUserId, OnSuccessGuildCancelScout);

                return true;
            });
    }

    //ステータス取得処理
    private void SendUserProfile(long targetUserId)
    {
        var api = new NetworkAPI_UserProfile();
        api.Run(targetUserId, OnSuccessUserProfile, OnErrorUserProfile);
    }

    //ギルド情報を見る
    private void SendGuildOtherGuildInfo()
    {
        OnTransitionsGuildMenuGuildProfile(m_UserData.m_GuildId, GuildBattleConst.eBattleKind.None);
    }

    private void OnSuccessUserProfile(NetworkAPI_Base api)
    {
        var res = (NetworkAPI_UserProfile)api;
        m_UserData = res.GetUserData();
        // Scout state comes from the server here and is afterwards tracked locally by the scout
        // success handlers.
        m_IsScout = m_UserData.m_IsScout;

        m_PreActionCallback(true);
    }

    private void OnErrorUserProfile(NetworkAPI_Base api)
    {
        // Reports failure to the pending PreActions.
        m_PreActionCallback(false);
    }

    //スカウト成功
    private void OnSuccessGuildScout(NetworkAPI_Base api)
    {
        // On an error response the scout state and the buttons stay unchanged.
        if (api.IsError())
        {
            return;
        }

        // The flag is updated before the layout is rebuilt so that the slot switches to
        // cancel-scout.
        m_IsScout = true;
        ButtomButtonLayout();

        // メンバーをスカウト
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_MemberScout_PopupTitle"), string.Format(TextGetter.Get("Guild_MemberScout_PopupMessage"), m_UserData.m_UserName), null, null, BaseDialog.eTextAnchor.Left, false);
    }

    //スカウトキャンセル成功
    private void OnSuccessGuildCancelScout(NetworkAPI_Base api)
    {
        if (api.IsError())
        {
            return;
        }

        m_IsScout = false;
        ButtomButtonLayout();

        // スカウトをキャンセル
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_MemberCancelScout_PopupTitle"), string.Format(TextGetter.Get("Guild_MemberCancelScout_PopupMessage"), m_UserData.m_UserName), null, null, BaseDialog.eTextAnchor.Left, false);
    }
}
