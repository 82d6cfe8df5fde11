/*
 * Shows the guild's battle policy text in a dialog whose scroll area is sized to fit that text.
 * Init first measures the height of nineteen blank lines as the largest visible block, then
 * measures the real text. It resizes the panel clip region, drag collider and window by the
 * difference, and hands scrollbar setup to a coroutine run on MenuManager. The edit button is
 * shown only to a guild master or sub-master. It passes the stored callback on to the policy edit
 * screen and closes this dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// バトル方針表示ダイアログ.
/// </summary>
public class BattlePolicyDialog : SubDialog
{

    /// <summary>
    /// Read from the "callback" entry of the Init Hashtable and never invoked here; OnClickRight
    /// only forwards it to the policy edit screen.
    /// </summary>
    private InputTextDialog.Callback	m_callback;

    [SerializeField]
    UIScrollView	m_ScrollView;

    [SerializeField]
    UIPanel			m_ScrollViewPanel;

    [SerializeField]
    UIScrollBar		m_ScrollBar;

    [SerializeField]
    UISprite		m_foreground;

    [SerializeField]
    UISprite		m_background;

    [SerializeField]
    BoxCollider		m_ScrollCollider;

    [SerializeField]
    DecorationUI	m_Window;


    /// <summary>
    /// Init the specified param.
    /// </summary>
    public override void Init(stDialogEntity param)
    {
		GuildDataManager.eGuildState guildstate;

        // 改行を19行入れて、最大表示領域の高さを測る
        lbMessage.text = string.Empty;
        for ( int i=0; i<19; i++ ) {
            lbMessage.text += "\n";
        }
        // Abs keeps the measured height positive whatever the sign of the drawn y extent.
        int messageSpaceBoxSize = (int)System.Math.Abs( lbMessage.drawingDimensions.y );

        Hashtable ht = param.exParam as Hashtable;
        // The as cast leaves m_callback null when the entry is missing or of another delegate
        // type, and OnClickRight forwards it unchanged.
        m_callback = ht[ "callback" ] as InputTextDialog.Callback;

        //========================================
        //ラベル設定
        //========================================
        //ダイアログタイトル
        OokamiUtil.SetLabelShadowL (lbTitle, "バトル方針", UtilColor.White, UtilColor.Shadow);
		
		guildstate = GuildDataManager.GetGuildState();
		// Only these two guild states show the right (edit) button.
		if ((guildstate == GuildDataManager.eGuildState.Master) || (guildstate == GuildDataManager.eGuildState.SubMaster)) {
			btnRight.gameObject.SetActive(true);
		} else {
			btnRight.gameObject.SetActive(false);
		}
		
        //閉じるボタン
        OokamiUtil.SetLabelOutlineM (lbCenter, TextGetter.Get ("Dialog_Btn"), UtilColor.White, UtilColor.GreenOutLine);


        //========================================
        //方針テキストサイズ同期処理
        //========================================
        lbMessage.text = GuildDataManager.GetGuildData().GetGuildPolicyText();

        int messageRealSize = (int)System.Math.Abs( lbMessage.drawingDimensions.y );

        // クリップ領域を、テキストの高さと最大表示領域の小さい方に合わせて整形
        int messageClipDifferent = (int)m_ScrollViewPanel.clipSoftness.y;
        // The clip height is the smaller of the text height and the maximum, plus the panel's
        // vertical softness; e.g. text 300, max 500, softness 10 gives 310.
        int messageClipSize      = System.Math.Min(messageRealSize, messageSpaceBoxSize) + messageClipDifferent;

	    Vector4 tmpClipRegion    = m_ScrollViewPanel.baseClipRegion;
	    // The previous clip height is kept so the window can later be resized by exactly the
	    // change.
	    int messagePastClipSize  = (int)tmpClipRegion.w;
	    tmpClipRegion.w          = messageClipSize;
	    m_ScrollViewPanel.baseClipRegion = tmpClipRegion;

	    Vector2 tmpOffset        = m_ScrollViewPanel.clipOffset;
	    // Centering the region half its height below the origin makes it span from 0 down to
	    // -height; 310>>1 gives an offset of -155.
	    tmpOffset.y              = -(messageClipSize>>1);
	    m_ScrollViewPanel.clipOffset = tmpOffset;

	    Vector3 messageColSize   = m_ScrollCollider.size;
     	// The collider takes the label's drawn width and the full text height rather than the
     	// clipped height, so the whole text stays draggable when it scrolls.
     	messageColSize.x         = System.Math.Abs( lbMessage.drawingDimensions.z );
        messageColSize.y         = messageRealSize;
		m_ScrollCollider.size    = messageColSize;
	    Vector3 messageColCenter = m_ScrollCollider.center;
     	messageColCenter.x       = messageColSize.x/2;
     	// Moving the center right by half the width and down by half the height makes the box
     	// start at the label's top-left corner.
     	messageColCenter.y      -= (messageRealSize>>1);
		m_ScrollCollider.center  = messageColCenter;

        //最後にクリップ領域の増減分をウィンドウの高さに反映
        m_Window.height += (messageClipSize-messagePastClipSize);
        // E.g. an old clip height of 400 and a new one of 310 shrinks the window by 90 before it
        // is rebuilt.
        m_Window.Rebuilding();

        // 枠にサイズを反映
        MenuManager.Instance.StartCoroutine( OnScrollViewSetup( messageRealSize, messageSpaceBoxSize ) );
    }


    // スクロールビューセットアップ
    IEnumerator OnScrollViewSetup( int message_height , int max_height )
    {        
        // Scrolling is enabled only when the text is taller than the maximum block, and the frame
        // sprites are capped at that maximum.
        if ( message_height > max_height )
        {        
            m_background.height = max_height;
            m_foreground.height = max_height;
			
            m_ScrollView.enabled    = true;
            m_ScrollBar.alpha       = 1;
            m_ScrollBar.value       = 0;
			
		} else {
			// When the text fits, the scrollbar object is deactivated; SetDepth checks this active
			// state to decide on clip softness.
			m_ScrollBar.gameObject.SetActive( false );
			m_ScrollView.enabled   = false;
		}
		
        // スクロールバーの初期化処理が終わって次フレームにしないとスクロールインジケーターが上に行ってしまう
        yield return null;
        m_ScrollView.UpdateScrollbars();
	}


    /// <summary>
    /// 深度設定.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="kind">Kind.</param>
    public override int SetDepth(int index, BasePopup.ePopupKind kind = ePopupKind.Normal)
    {
        int baseDepth = base.SetDepth(index,kind);
        // The scroll panel sits one depth above the dialog so the text draws over it.
        m_ScrollViewPanel.depth = baseDepth + 1;

		m_ScrollBar.value = 0;
		if ( ! m_ScrollBar.gameObject.activeSelf ) {
			// With no active scrollbar, the soft clip edge is removed.
			m_ScrollViewPanel.clipSoftness = Vector2.zero;
		}

        return baseDepth;
    }

    /// <summary>
    ///中ボタンタップで閉じる.
    /// </summary>
    public void OnClickCenter()
    {
        OokamiSoundManager.PlaySeOk ();
        MenuManager.Instance.ClosePopup(code);

    }
    /// <summary>
    /// 編集ボタンタップ.
    /// </summary>
    public void OnClickRight()
    {
        OokamiSoundManager.PlaySeOk ();
        // The edit screen gets the current policy text and the forwarded callback before this
        // dialog closes.
        MenuManager.Instance.ShowGuildBattlePolicy(GuildDataManager.GetGuildData().GetGuildPolicyText(),m_callback);
        MenuManager.Instance.ClosePopup(code);
    }

}
