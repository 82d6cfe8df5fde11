/*
 * Base popup that fills a title, a message and up to three buttons from a dialog entity and stacks
 * them vertically. Init calls OnSetup for the text, button visibility and callback. It then walks
 * a running y downward through the title, message and button rows, shifts all three rows to centre
 * the stack, and sizes the window to fit. An optional Hashtable in exParam can hide the background
 * or turn the side buttons red. SetSize instead pins the top and bottom rows near the edges of a
 * given size.
 */
using UnityEngine;
using System.Collections;

public class SubDialog : BaseDialog
{
    public GameObject topLayout;
    public GameObject centerLayout;
    public GameObject bottomLayout;
    public UILabel lbTitle;
    public UILabel lbMessage;
    public UILabel lbRight;
    public UILabel lbLeft;
    public UILabel lbCenter;
    public UIButton btnRight;
    public UIButton btnLeft;
    public UIButton btnCenter;
    public UISprite sprRight;
    public UISprite sprLeft;
    public UISprite sprCenter;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="param"></param>
    public override void Init(BaseDialog.stDialogEntity param)
    {
        // 個別に呼ぶ処理なので、共通化せずに作る。
        OnSetup(param);

        // Example: with a title 40 tall and a message 100 tall, the top row goes at -50, the
        // center row at -120 and the bottom row at -280, and posY ends at -350.
        float posY = -50;
        
        // Colour codes are stripped first, so a title made only of codes counts as empty and takes
        // no space.
        string title = OokamiUtil.GetRemoveColorCode(lbTitle.text);
        if (!string.IsNullOrEmpty(title))
        {
            topLayout.transform.SetPosY(posY);
            posY -= lbTitle.height;
            posY -= 30;
        }

        centerLayout.transform.SetPosY(posY);
        posY -= lbMessage.height;
        posY -= 60;

        bottomLayout.transform.SetPosY(posY);
        posY -= 70;

        // ダイアログのすべてのポジションを算出した後、
        // ダイアログの真ん中に来るように、Offsetしてあげる。
        float offsetY = Mathf.Abs(posY / 2);
        // In the example the offset is 175, which moves the rows to 125, 55 and -105.
        topLayout.transform.SetPosY(topLayout.transform.GetPosY() + offsetY);
        centerLayout.transform.SetPosY(centerLayout.transform.GetPosY() + offsetY);
        bottomLayout.transform.SetPosY(bottomLayout.transform.GetPosY() + offsetY);

        // The window height equals the whole stack, 350 in the example.
        window.height = (int)Mathf.Abs(posY);

        // 拡張部分
        object exParam = param.exParam;
        // Keys read: "hideBg" as a boxed int, where 1 hides the background, plus "rightSprite" and
        // "leftSprite", where only "red" has an effect and any other string is ignored.
        if (exParam != null && exParam is System.Collections.Hashtable)
        {
            // 背景を隠す
            object hideBg = (exParam as System.Collections.Hashtable)["hideBg"];
            if (hideBg != null)
            {
                if ((int)hideBg == 1)
                {
                    bg.gameObject.SetActive(false);
                }
            }

            object rightSprite = (exParam as System.Collections.Hashtable)["rightSprite"];
            if (rightSprite != null)
            {
                string str = rightSprite as string;
                if (!string.IsNullOrEmpty(str))
                {
                    switch (str)
                    {
                        case "red":
                            {
                                sprRight.spriteName = "common_btn_ssizeon02";
                                OokamiUtil.SetLabelOutlineS(lbRight, param.rightBtn, UtilColor.White, UtilColor.RedOutLine);
                                // The right button's background is widened to the label width plus
                                // 32; the left button keeps its width.
                                sprRight.width = lbRight.width + 32;
                            }
                            break;
                        default:
                            break;
                    }
                }   
            }

            object leftSprite = (exParam as System.Collections.Hashtable)["leftSprite"];
            if (leftSprite != null)
            {
                string str = leftSprite as string;
                if (!string.IsNullOrEmpty(str))
                {
                    switch (str)
                    {
                        case "red":
                            {
                                sprLeft.spriteName = "common_btn_ssizeon02";
                                OokamiUtil.SetLabelOutlineS(lbLeft, param.leftBtn, UtilColor.White, UtilColor.RedOutLine);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Setup
    /// </summary>
    /// <param name="param"></param>
    protected void OnSetup(BaseDialog.stDialogEntity param)
    {
        // Fills the labels before Init measures lbTitle and lbMessage heights for the layout.
        SetBtnType(param.btnType);
        OokamiUtil.SetLabelL(lbTitle, param.title);
        OokamiUtil.SetLabelSForDialog(lbMessage, param.message);
        OokamiUtil.SetLabelOutlineS(lbRight, param.rightBtn , UtilColor.White , UtilColor.GreenOutLine);
        OokamiUtil.SetLabelOutlineS(lbLeft, param.leftBtn , UtilColor.White , UtilColor.GreenOutLine);
        OokamiUtil.SetLabelOutlineS(lbCenter, param.centerBtn , UtilColor.White , UtilColor.GreenOutLine);
        callback = param.btnFunc;
    }

    /// <summary>
    /// ボタンタイプ切り替え
    /// </summary>
    /// <param name="btnType"></param>
    protected void SetBtnType(BaseDialog.eBtnType btnType)
    {
        // OnlyOk hides the left and right buttons and leaves only the center. OkNg hides the
        // center and moves right to x 110 and left to x -110, but only when a center button
        // exists. Any other type leaves the buttons unchanged.
        switch (btnType)
        {
            case BaseDialog.eBtnType.OnlyOk:
                {
                    if (btnLeft != null)
                    {
                        btnLeft.gameObject.SetActive(false);
                    }
                    if (btnRight != null)
                    {
                        btnRight.gameObject.SetActive(false);
                    }
                }
                break;
            case BaseDialog.eBtnType.OkNg:
                {
                    if (btnCenter != null)
                    {
                        btnCenter.gameObject.SetActive(false);
                        btnRight.transform.SetPosX(110);
                        btnLeft.transform.SetPosX(-110);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// ボタン、拡張ボタンのレイアウト
    /// </summary>
    /// <param name="size"></param>
    public override void SetSize(Vector2 size)
    {
        // Example: a height of 400 puts the bottom row at local y -150 and the top row at 150.
        base.SetSize(size);

        if (bottomLayout != null)
        {
            bottomLayout.gameObject.transform.localPosition = new Vector3(0, -(size.y / 2) + 50, 0);
        }

        if (topLayout != null)
        {
            topLayout.gameObject.transform.localPosition = new Vector3(0, (size.y / 2) - 50, 0);
        }
        
        // タイトルがないときはスペースを詰める。
        if (lbTitle == null || string.IsNullOrEmpty(OokamiUtil.GetRemoveColorCode(lbTitle.text)))
        {
            // Here the title is checked for null before its text is read, so a dialog without a
            // title label still lays out.
            centerLayout.transform.SetPosY(25);
        }
    }
}
