/*
 * Renders one row of a message and present list from the UserMessageData passed to Init. The row
 * shows the date, a title cut to 12 characters plus an ellipsis, and the body text. Its read or
 * received look is chosen from the read flag and from whether a present code is set, and
 * SetTexture picks the icon by message kind. The row button only plays a sound and hands the row
 * to tapFunc, so claiming is left to the owner, which can then call OnAccept and read IsAccept,
 * GetIndex and GetParameter. Tapping a user message stores the other party's ID, the current
 * screen and its preload list in SceneManager transfer data, then requests that profile and shows
 * it in a dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageListItem : BaseGridItem
{
    /// <summary>
    /// Title limit in characters, measured after NGUI colour codes are stripped so that markup does
    /// not count toward it.
    /// </summary>
    private const int TITLE_MAX_LENGTH = 12;
    private const int MESSAGE_MAX_LENGTH = 31;

    private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
    private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
    private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";

    [SerializeField] private GameObject m_PresentGetObj;
    [SerializeField] private UILabel m_BtnLabel;
    [SerializeField] private UILabel m_Title;
    [SerializeField] private UILabel m_Detail;
    [SerializeField] private UILabel m_PresentDay;
    [SerializeField] private UILabel m_PresentLbl; // プレゼントが届いた
    [SerializeField] private UILabel m_BtnDefaultLbl; // プレゼントゲットボタン
    [SerializeField] private UISprite m_IconSprite;
    [SerializeField] private UISprite m_ReadFlgSprite; // 未読フラグアイコン
    [SerializeField] private UISprite m_AlreadyRead; // 受取済み
    [SerializeField] private LoadIcon m_LoadIcon;
    [SerializeField] private UILabel m_label;
    [SerializeField] private UISprite m_IconMessageSprite; // メッセージアイコン

    /// <summary>
    /// Set true by OnAccept and false by Init for unread rows; the owner reads it back through
    /// IsAccept.
    /// </summary>
    private bool m_isAccept;
    private int m_index;
    private int m_selectIndex = -1;

    /// <summary>
    /// Row data cast from Init's param; the other methods read it, so Init must run before
    /// OnClickMessge or GetParameter.
    /// </summary>
    private UserMessageData m_param;

    /// <summary>
    /// The button label text is set once here, while Init, which runs for each row of data, only
    /// toggles whether that label is visible.
    /// </summary>
    private void Start()
    {
        // プレゼントゲットボタンラベル
        OokamiUtil.SetLabelOutline(m_BtnDefaultLbl, TextGetter.Get("Present_BtnNamal"), 24, UtilColor.White, UtilColor.BuleOutLineItem);
    }

    //初期化処理
    public override void Init(int index, object param, bool reinit = false)
    {
        //起動時設定
        m_index = index;

        //パラメータから必要な物を取り出す
        m_param = param as UserMessageData;

        // 日時
        OokamiUtil.SetLabelS(m_PresentDay, m_param.m_RegistData, UtilColor.White);

        // タイトル
        var title = NGUIColorFormatUtil.RemoveColorCode(m_param.m_UserMessageTitle);
        // Example: a 15-character title becomes its first 12 characters followed by "...", 15
        // characters in all, while a title of exactly 12 characters is left unchanged.
        if (title.Length > TITLE_MAX_LENGTH)
        {
            title = title.Substring(0, TITLE_MAX_LENGTH) + "...";
        }
        OokamiUtil.SetLabelShadowM(m_Title, title, UtilColor.CoconutsBrown, UtilColor.Shadow);

        // 内容
        var detail = m_param.m_UserMessage;
        OokamiUtil.SetLabelShadowS(m_Detail, detail, UtilColor.White, UtilColor.Shadow);

        // プレゼントが届いた
        OokamiUtil.SetLabelOutline(m_PresentLbl, TextGetter.Get("Message_PresentLbl"), 18, UtilColor.White, UtilColor.BuleOutLineItem);

        //受諾しているかどうか
        if (!m_param.m_UserMessageReadFlg)
        {
            // For an unread row, a present code above zero shows the get-present object and hides
            // the default label and the unread mark; without a present, the default label and the
            // unread mark show instead.
            var presentFlag = m_param.m_PresentCd > 0;
            m_PresentGetObj.SetActive(presentFlag);
            m_BtnDefaultLbl.gameObject.SetActive(!presentFlag);
            m_ReadFlgSprite.gameObject.SetActive(!presentFlag);
            m_isAccept = false;
        }
        else
        {
            // Read rows reuse the accepted look, and rows that also carried a present additionally
            // show the received mark and tint the icon to 128,128,128.
            OnAccept();
            if (m_param.m_PresentCd > 0)
            {
                m_AlreadyRead.gameObject.SetActive(true);
                m_LoadIcon.SetColor(new Color32(128, 128, 128, 255));
            }
        }

        //メッセージタイプ
        if ((int)UserMessageData.eMessageCd.UserMessage == m_param.m_UserMessageCd)
        {
            // The direction sprite is shown only for user-to-user messages, and SetTexture then
            // sets its sprite name.
            m_IconMessageSprite.gameObject.SetActive(true);
        }
        else
        {
            m_IconMessageSprite.gameObject.SetActive(false);
        }

        //アイコン画像の読み込み
        SetTexture();
    }

    public override void InitDefault()
    {
    }

    public override void OnLongTapItem()
    {
    }

    public override void OnTapItem()
    {
    }

    //受諾ボタン押下効果
    public void OnAccept()
    {
        // Init also calls this for rows that are already read, so it changes only the flag and the
        // visibility of these objects.
        m_isAccept = true;
        m_PresentGetObj.SetActive(false);
        m_BtnDefaultLbl.gameObject.SetActive(true);
        m_ReadFlgSprite.gameObject.SetActive(false);
    }

    //アイコン表示
    private void SetTexture()
    {
        // The stored int code is cast to the enum; a code that matches no case leaves the icon as
        // it was.
        switch ((UserMessageData.eMessageCd)m_param.m_UserMessageCd)
        {
            case UserMessageData.eMessageCd.OperaterMessage:
                m_LoadIcon.SetIconSprite(990, 0, 0); //ここは運営固定
                break;
            case UserMessageData.eMessageCd.UserMessage:
                // User messages show the sender's leader unit, and the direction sprite is "04"
                // when the local player is the sender and "03" otherwise.
                m_LoadIcon.SetIconSprite(1, m_param.m_LeaderUnitId);

                if (m_param.m_FromUserId == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
                {
                    m_IconMessageSprite.spriteName = "mypage_other_message04";
                }
                else
                {
                    m_IconMessageSprite.spriteName = "mypage_other_message03";
                }
                break;
            case UserMessageData.eMessageCd.Present:
                // Presents pass their present code, ID and slot code so that the icon reflects the
                // item sent.
                m_LoadIcon.SetIconSprite(m_param.m_PresentCd, m_param.m_PresentId, m_param.m_SlotCd);
                break;
        }
    }

    //管理しているパラメータを参照で返す
    public override object GetParameter()
    {
        return m_param;
    }

    //このメッセージは受理済みであるか
    public bool IsAccept()
    {
        return m_isAccept;
    }

    //自分の配列番号を返す
    public int GetIndex()
    {
        return m_index;
    }

    //ボタン押下処理
    public void OnClickButton()
    {
        // Only the sound and the callback happen here; the owning list decides what a tap does.
        OokamiSoundManager.PlaySeOk();
        if (null != tapFunc)
        {
            tapFunc(this);
        }
    }

    //メッセージのリンク処理
    public void OnClickMessge()
    {
        // ユーザーメッセージでのみ適用
        if ((int)UserMessageData.eMessageCd.UserMessage == m_param.m_UserMessageCd)
        {
            OokamiSoundManager.PlaySeOk();
            long targetUserId;
            // メッセージを送られたまたは送ったユーザーのIDを取得する
            if (m_param.m_FromUserId == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
            {
                // Targets whichever side of the conversation is not the local player: the
                // recipient if the local player sent the message, the sender otherwise, stored
                // under "TargetUserID" for the profile code.
                SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("TargetUserID", (long)m_param.m_ToUserId);
                targetUserId = m_param.m_ToUserId;
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("TargetUserID", (long)m_param.m_FromUserId);
                targetUserId = m_param.m_FromUserId;
            }

            //プロフィールへ戻る時に、現在の画面へ再度遷移するように設定
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo());
            // Copied into a new list so that later changes to the menu's own preload list do not
            // alter the transferred one.
            var list = new List<int>(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu().GetPreLoadScreenList());
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", list);

            SendUserProfile(Convert.ToInt64(targetUserId));
        }
    }

    //ステータス取得処理
    private void SendUserProfile(long targetUserId)
    {
        var api = new NetworkAPI_UserProfile();
        api.Run(targetUserId, OnSuccessUserProfile, OnErrorUserProfile);
    }

    private void OnSuccessUserProfile(NetworkAPI_Base api)
    {
        var res = (NetworkAPI_UserProfile)api;
        var userData = res.GetUserData();
        // Shows the fetched profile as a dialog over this list instead of changing screen; the
        // error handler shows nothing.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowUserProfileDialog(2, userData, equipCoreSelectCallback, CloseUserProfileDialog);

    }

    private void CloseUserProfileDialog(int userid, int friendCd)
    {
    }

    private void OnErrorUserProfile(NetworkAPI_Base api)
    {
    }

    private bool equipCoreSelectCallback(object param)
    {
        return true;
    }

    private bool ResetListCallback(int num)
    {
        return true;
    }
}
