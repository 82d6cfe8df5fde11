/*
 * Displays a user message in a scrollable popup that grows to fit the text up to a fixed cap. Init
 * first measures ten blank lines to get the maximum visible height. It then unpacks the message,
 * button text and callback from a Hashtable and fills the labels. Next it resizes the clip region,
 * scroll collider and window to the capped height. Finally it starts a coroutine on MenuManager
 * that turns scrolling on only for messages taller than the cap, waits a frame and refreshes the
 * scrollbars. Both buttons close the popup by its code; the center button runs the callback first.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// メッセージダイアログクラス.
/// </summary>
public class MessageDialog : SubDialog {

    [SerializeField]
    private UILabel m_RegistLbl;
    [SerializeField]
    private UILabel m_UserLbl;
    [SerializeField]
    private UIButton m_CloseBtn;
    [SerializeField]
    private UIScrollView m_ScrollView;
    [SerializeField]
    private UIPanel m_ScrollViewPanel;
    [SerializeField]
    private UIScrollBar m_ScrollBar;
    [SerializeField]
    private UISprite m_foreground;
    [SerializeField]
    private UISprite m_background;
    [SerializeField]
    private BoxCollider m_ScrollCollider;
    [SerializeField]
    private DecorationUI m_Window;
    private Action _mCallback;

    override public void Init(stDialogEntity param)
    {
        // 長いテキストを作成して、描画サイズを確保しておく
        lbMessage.text = string.Empty;
        // The height of ten empty lines serves as the cap for the visible message area.
        for (int i = 0; i < 10; ++i)
        {
            lbMessage.text += "\n";
        }
        // The absolute value of the bottom edge is used as the height, so the sign of the label's
        // coordinates does not matter.
        int max_height = Math.Abs((int)lbMessage.drawingDimensions.y);

        // パラメータ展開
        System.Collections.Hashtable table = param.exParam as System.Collections.Hashtable;
        // The table must hold "MessageData" and "btnText". A missing "callback" key gives null,
        // which OnClickCenter allows.
        UserMessageData message_data = table["MessageData"] as UserMessageData;
        lbCenter.text = (string)table["btnText"];
        _mCallback = table["callback"] as Action;

        OokamiUtil.SetLabelShadowL(lbTitle, message_data.m_UserMessageTitle, UtilColor.White, UtilColor.Shadow);
        OokamiUtil.SetLabelS(m_RegistLbl, message_data.m_RegistData, UtilColor.GrayFont2);
        OokamiUtil.SetLabelSForDialog(lbMessage, message_data.m_UserMessage, UtilColor.White);
        // When the sender is the current player, the label names the recipient; otherwise it names
        // the sender.
        if (message_data.m_FromUserId == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
            OokamiUtil.SetLabelM(m_UserLbl, string.Format(TextGetter.Get("PopuoMessage_ToUser"), message_data.m_UserName), UtilColor.YellowFont);
        else
            OokamiUtil.SetLabelM(m_UserLbl, string.Format(TextGetter.Get("PopuoMessage_FromUser"), message_data.m_UserName), UtilColor.YellowFont);
        //未読フラグがTrueでFromUserIdが0
        if (message_data.m_UserMessageReadFlg && message_data.m_FromUserId == 0
            && message_data.m_Url == null)
        {
            // The close button is hidden only when all three conditions hold: the read flag is
            // true, the sender id is 0 and there is no URL.
            m_CloseBtn.gameObject.SetActive(false);
        }

        //メッセージの高さ
        int message_height = Math.Abs((int)lbMessage.drawingDimensions.y);
        //余裕領域
        int softRegionY = (int)m_ScrollViewPanel.clipSoftness.y;

        //スクリーンの高さ
        int current_height = Math.Min(message_height, max_height) + softRegionY;
        //パネルの座標
        Vector4 bar_position = m_ScrollViewPanel.baseClipRegion;
        // The original clip height is kept so the window can be grown or shrunk by the same
        // difference.
        int panel_height = (int)bar_position.w;
        // The visible height is the smaller of the message and cap heights plus the clip softness.
        // For example, a message of 300, a cap of 200 and a softness of 10 give 210.
        bar_position.w = current_height;
        m_ScrollViewPanel.baseClipRegion = bar_position;
        //マスク情報
        Vector2 clip_offset = m_ScrollViewPanel.clipOffset;
        // The clip region is offset by half its height; 210 gives -105.
        clip_offset.y = -(current_height >> 1);
        m_ScrollViewPanel.clipOffset = clip_offset;
        //スクロールのコライダー
        Vector3 scroolHeight = m_ScrollCollider.size;
        scroolHeight.x = Math.Abs(lbMessage.drawingDimensions.z);
        scroolHeight.y = message_height;
        m_ScrollCollider.size = scroolHeight;
        Vector3 scroll_center = m_ScrollCollider.center;
        scroll_center.x = scroolHeight.x / 2;
        // The collider covers the full, uncapped message height, so the whole text stays draggable
        // while it scrolls.
        scroll_center.y = scroll_center.y - (message_height >> 1);
        m_ScrollCollider.center = scroll_center;
        //ウィンドウのサイズ修正
        m_Window.height += current_height - panel_height;
        // The window is rebuilt after its height changes. For example, going from a clip of 150 to
        // 210 adds 60.
        m_Window.Rebuilding();

        //ダイアログの表示後スクローラの情報を更新するために１フレーム待つ
        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnScrollViewSetup(message_height, max_height));
    }

    public override void SetSize(Vector2 size) { }

    public override int SetDepth(int index ,ePopupKind kind = ePopupKind.Normal)
    {
        var depth = base.SetDepth(index, kind);
        // The scroll panel is placed one depth above the dialog so the message draws over the
        // dialog's own widgets.
        m_ScrollViewPanel.depth = depth + 1;
        m_ScrollBar.value = 0;
        if(!m_ScrollBar.gameObject.activeSelf) {
            // Softness is cleared only when the scroll bar is already inactive, which
            // OnScrollViewSetup sets for messages that fit.
            m_ScrollViewPanel.clipSoftness = Vector2.zero;
        }
        return depth;
    }

    /// <summary>
    /// 余裕領域でメッセージをスクロールするかどうかの計算
    /// </summary>
    /// <param name="message_height">メッセージの長さ</param>
    /// <param name="max_height">余裕領域含めた全体の長さ</param>
    /// <returns></returns>
    private IEnumerator OnScrollViewSetup(int message_height, int max_height)
    {
        // メッセージ表示範囲よりも実際のメッセージの高さが高ければ、スクロールをONにする。
        if (message_height > max_height)
        {
            // While scrolling, the scroll bar's background and foreground are both fixed to the
            // capped height.
            m_background.height
            = m_foreground.height =max_height;
            m_ScrollView.enabled = true;
            m_ScrollBar.alpha = 1.0f;
            m_ScrollBar.value = 0;
        }
        // OFF
        else
        {
            m_ScrollBar.gameObject.SetActive(false);
            m_ScrollView.enabled = false;
        }

        // UpdateScrollbars runs one frame later, after the popup has been shown with its new
        // sizes.
        yield return null;
        m_ScrollView.UpdateScrollbars();
    }

    public void OnClickCenter() {
        OokamiSoundManager.PlaySeOk();
        if(_mCallback != null) { _mCallback(); }
        // The popup closes after the callback runs, so the callback still sees the dialog open.
        SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
    }

    public void OnClickClose()
    {
        OokamiSoundManager.PlaySeCancel();
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
    }
}
