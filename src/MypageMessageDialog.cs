/*
 * Shows a message popup whose body can hold a banner texture, a numbered UI effect or a GIF, plus
 * an optional sub image or item thumbnail, each chosen by keys of the Hashtable in the dialog
 * entity's exParam. Init reads those keys and turns on the matching widgets. When no banner, GIF
 * or effect is shown, Init sizes the window at once from the message label; otherwise it starts
 * FinishCoroutine on the menu manager. That coroutine waits for a GIF to leave its loading state
 * and runs the pre-finish callback. It then shifts the effect or GIF, the label and the image, and
 * grows the decoration frame by the summed height change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MypageMessageDialog : PlaneDialog
{
    // DecorationUI
    [SerializeField]
    private DecorationUI m_decWindow;
    // バナー
    [SerializeField]
    private UITexture m_uiBanner;

    // イメージ
    [SerializeField]
    private UITexture m_uiSubImage;

    // GIFアニメ
    [SerializeField]
    private UIGif m_uiGifImage;

    // サムネイル画像
    [SerializeField]
    private LoadIcon m_Thumbnail;

    // 閉じるボタン
    [SerializeField]
    private UIButton m_btnClose;

    // アニメ演出
    [SerializeField]
    private GameObject m_rootAnimation;

    private int m_nPresentCd;
    /// <summary>
    /// Heights in pixels of the effects chosen by AnimationNumber, indexed by that number; only
    /// numbers 0 to 2 fit, and any other index throws.
    /// </summary>
    private int[] m_AnimationHeightList = new int[]
    {
        180,
        128,
        128,
    };
    /// <summary>
    /// Height of the running effect, set in Init from m_AnimationHeightList and used by
    /// FinishCoroutine to place the label and image below it.
    /// </summary>
    private int m_AnimationHeight;

    // テクスチャ
    private Texture2D m_texBanner;
    private Texture2D m_texImgTexture;
    /// <summary>
    /// Run by FinishCoroutine before the layout is adjusted; the text-only path in Init never runs
    /// it.
    /// </summary>
    private Action m_Callback;
    /// <summary>
    /// Run by OnClickClose just before the popup is closed.
    /// </summary>
    private Action m_CloseCallback;
    private GameObject m_objAnimation;

    private const int CONST_INIT_ANIMATION_EFFECT_NUM = 24;

    public override void Init(stDialogEntity param)
    {
        // CloseBtn and PresentCd must be present, since unboxing a missing key throws; the two
        // callbacks may be absent and stay null through the as casts.
        Hashtable exParam = param.exParam as Hashtable;
        m_Callback = exParam["PreFinishCallback"] as Action;
        m_CloseCallback = exParam["CloseCallback"] as Action;

        m_btnClose.gameObject.SetActive((bool)exParam["CloseBtn"]);

        // バナー
        if (exParam.ContainsKey("BannerImg"))
        {
            // The banner is shown at its texture's native pixel size with unit scale; its widget
            // height drives the offsets in FinishCoroutine.
            m_texBanner = exParam["BannerImg"] as Texture2D;
            m_uiBanner.mainTexture = m_texBanner;    
            m_uiBanner.MakePixelPerfect();
            m_uiBanner.transform.SetScale(1f); 
            m_uiBanner.gameObject.SetActive(true);
        }

        bool isWaitGif = false;
        // GIF widget height before any GIF is assigned, so FinishCoroutine can measure how much
        // the loaded GIF changed the layout.
        int backUpGifTextureHeight = m_uiGifImage.TextureHeight;

        // アニメーション
        if (exParam.ContainsKey("AnimationNumber"))
        {
            // An effect wins over a GIF: when both keys are present, only the effect is started.
            int nAnimNum = (int)exParam["AnimationNumber"];
            m_rootAnimation.gameObject.SetActive(true);
            // The effect code is the base 24 plus the animation number, so number 1 gives code 25.
            m_objAnimation = EffectManager.Instance.UIEffectStart(m_rootAnimation, (EffectManager.e2DEffectCode)CONST_INIT_ANIMATION_EFFECT_NUM + nAnimNum, new Vector3(0, 0, 0), () => { }, true).gameObject;
            // エフェクトの高さ情報
            m_AnimationHeight = m_AnimationHeightList[nAnimNum];
            // The effect moves down by half its height with integer division, so 180 gives Y -90
            // and 128 gives -64.
            m_objAnimation.transform.SetPosY(-( m_AnimationHeight / 2 ));
        }
        else if(exParam.ContainsKey("GifImgPath"))
        {
            // GIFアニメ準備をする
            isWaitGif = true;
            string gifPath = (string)exParam["GifImgPath"];
            m_uiGifImage.gameObject.SetActive(true);
            // The GIF loads in a coroutine on the menu manager; isWaitGif makes FinishCoroutine
            // poll it until it leaves LOADING.
            MenuManager.Instance.StartCoroutine(m_uiGifImage.SetGif(gifPath, true, true));
        }

        // ビジュアル度
        m_nPresentCd = (int)exParam["PresentCd"];

        // PresentCd 0 shows the ImgTexture sub image, -1 shows nothing, and any other value shows
        // an icon built from that code with PresentId and SlotCd; PresentId must be boxed as a
        // long, since unboxing an int as long throws.
        if(m_nPresentCd == 0)
        {
            m_texImgTexture = exParam["ImgTexture"] as Texture2D;
            m_uiSubImage.mainTexture = m_texImgTexture;
            m_uiSubImage.MakePixelPerfect();
            m_uiSubImage.transform.SetScale(1f);
            m_uiSubImage.gameObject.SetActive(true);
        }
        else if(m_nPresentCd != -1)
        {
            long presentId = (long)exParam["PresentId"];
            int slotCd = (int)exParam["SlotCd"];
            m_Thumbnail.SetIconSprite(m_nPresentCd, presentId, slotCd);
            m_Thumbnail.gameObject.SetActive(true);
        }

        // Text-only layout: with no banner, GIF or effect active, the window is sized at once and
        // no callback runs.
        if (!m_uiBanner.gameObject.activeSelf && !m_uiGifImage.gameObject.activeSelf && m_objAnimation == null)
        {
            // The label height is read before OnSetup, so the growth over OnSetup can be added to
            // the frame; 40 before and 100 after adds 60.
            int height = lbMessage.height;

            OnSetup(param);
            if(param.title == string.Empty && param.title == string.Empty)
            {
                window.height = 250;
                lbMessage.transform.SetPosY(-60);
            }
            else
            {
                window.height = 320;
                lbMessage.transform.SetPosY(-120);
            }

            height = lbMessage.height - height;

            m_decWindow.height += height;
            m_decWindow.Rebuilding();
        }
        else
        {
            // Same before-and-after measure, but handed to the coroutine so the label growth is
            // added with the media offsets.
            int height = lbMessage.height;
            OnSetup(param);
            MenuManager.Instance.StartCoroutine(FinishCoroutine(isWaitGif, backUpGifTextureHeight, height));
        }
    }

    public void OnClickClose()
    {
        OokamiSoundManager.PlaySeCancel();

        // コールバック
        if (m_CloseCallback != null)
        {
            m_CloseCallback.Invoke();
        }

        // ポップアップキャンセル
        MenuManager.Instance.ClosePopup(code);
    }

    IEnumerator FinishCoroutine(bool wait,int gif_height, int message_height)
    {
        // Loops only when a GIF was requested, and exits once its state is anything other than
        // LOADING.
        while (wait)
        {
            if (m_uiGifImage.state != UIGif.STATE.LOADING)
            {
                break;
            }
            yield return null;
        }

        // コールバック
        if(m_Callback != null)
        {
            m_Callback.Invoke();
        }

        // Net change to the frame height, built from each shift below plus the label growth.
        int add_height = 0;

        // エフェクト
        if (m_objAnimation != null)
        {
            // 上詰め
            if(!m_uiBanner.gameObject.activeSelf)
            {
                m_rootAnimation.transform.SetPosY(m_rootAnimation.transform.GetPosY() + (m_uiBanner.height - 50));
                lbMessage.transform.SetPosY(lbMessage.transform.GetPosY() + (m_uiBanner.height - 50));
                add_height -= m_uiBanner.height - 50;
            }

            // The label goes one effect height below the effect root, and the frame grows by the
            // effect height minus the GIF widget's original height; 180 and 100 add 80.
            float imgY = m_rootAnimation.transform.GetPosY();
            imgY -= m_AnimationHeight;
            lbMessage.transform.SetPosY(imgY);
            add_height += m_AnimationHeight - gif_height;

            // ビジュアル度
            if (m_nPresentCd == 0)
            {
                // Uses the same half-height offset as the effect in Init.
                m_uiSubImage.transform.SetPosY(-(m_AnimationHeight / 2));
            }
            else if (m_nPresentCd != -1)
            {
                m_Thumbnail.transform.SetPosY(-(m_AnimationHeight/2));
            }
        }
        else
        {
            if (!m_uiBanner.gameObject.activeSelf)
            {
                m_uiGifImage.transform.SetPosY(m_uiGifImage.transform.GetPosY() + (m_uiBanner.height - 50));
                lbMessage.transform.SetPosY(lbMessage.transform.GetPosY() + (m_uiBanner.height - 50));
                add_height -= m_uiBanner.height - 50;
            }


            // 上詰め
            // メッセージのみ
            if (!m_uiGifImage.gameObject.activeSelf)
            {
                lbMessage.transform.SetPosY(lbMessage.transform.GetPosY() + gif_height);
                add_height -= gif_height;
            }
            else
            {
                float imgY = m_uiGifImage.transform.GetPosY();
                imgY -= m_uiGifImage.TextureHeight;
                lbMessage.transform.SetPosY(imgY);
            }
            // Adds the difference between the GIF height now and before loading; 240 now and 100
            // before add 140.
            add_height += m_uiGifImage.TextureHeight - gif_height;

            // ビジュアル度
            if (m_nPresentCd == 0)
            {
                m_uiSubImage.transform.SetPosY(-(m_uiGifImage.TextureHeight / 2));                
            }
            else if(m_nPresentCd != -1)
            {
                m_Thumbnail.transform.SetPosY(-(m_uiGifImage.TextureHeight / 2)); 
            }
        }

        // Label growth is applied last, before the frame is clamped to at least the banner widget
        // height.
        add_height += lbMessage.height - message_height;
        m_decWindow.height += add_height;

        // Decorationの高さ
        if (m_uiBanner.height > m_decWindow.height)
        {
            m_decWindow.height = m_uiBanner.height;
        }

        m_decWindow.Rebuilding();

        yield return null;
    }
}
