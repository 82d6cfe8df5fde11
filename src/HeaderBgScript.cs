/*
 * Shows a popup once a press is held for the long-tap time, then keeps the popup beside the finger
 * every frame. OnPress records the press state and which touch to follow; Update adds elapsed time
 * until the threshold, then fades the popup in and starts positioning it. Releasing stops tracking
 * and fades the popup out.
 */
using System;
using UnityEngine;

/// <summary>
/// 长按弹框控制，按下按钮时，需要弹出按钮说明的框
/// </summary>
public class HeaderBgScript : MonoBehaviour
{
    [SerializeField]
    private Transform m_popupView;
    [SerializeField]
    private Transform m_labels;
    private bool m_pressed;
    private bool isLeft;
    private bool m_canShow;
    int m_touchIndex;
    float m_frate;
    void Update()
    {
        if (m_pressed)
        {
            if (m_canShow)
            {
                SetPopupPos();
            }
            else
            {
                m_frate += TimeManager.deltaTime;
                if (m_frate >= OokamiConst.SEC_LONGTAP)
                {
                    m_frate = 0;
                    m_canShow = true;
                    SetPopupPos();
                    TweenAlpha.Begin(m_popupView.gameObject, 0.1f, 1f);
                }
            }
        }
    }

    void SetPopupPos()
    {
        if (InputManager.IsTouch(m_touchIndex) || InputManager.IsTouchDown(m_touchIndex))
        {
            int posX = Configuration.DisplayToGame(InputManager.GetTouchPos(m_touchIndex, InputManager.eScreenPivot.Top).x);
            // Flips the popup and labels only when the touch crosses the screen centre, so they
            // turn to face the other side.
            if (isLeft != (posX < 0))
            {
                isLeft = posX < 0;
                m_popupView.Rotate(new Vector3(0, 180, 0));
                m_labels.Rotate(new Vector3(0, 180, 0));
                m_labels.localPosition = new Vector3(isLeft ? -23 : 0, 0, 0);
            }
            // If WIDTH were 640, the offset is 80*3=240: a left touch at -100 gives 140, while one
            // at -10 gives 230, which is clamped to 160.
            int newPosX = posX + (isLeft ? (int)(Configuration.WIDTH / 8) : -(int)(Configuration.WIDTH / 8)) * 3;
            if (Math.Abs(newPosX) > (int)(Configuration.WIDTH / 4))
            {
                newPosX = isLeft ? (int)(Configuration.WIDTH / 4) : -(int)(Configuration.WIDTH / 4);
            }
            m_popupView.localPosition = new Vector3(newPosX, 0, 0);
        }
    }
    public void OnPress(bool pressed)
    {
        m_pressed = pressed;
        if (pressed)
        {
            // Follows the last touch in the list, taken as the finger that just pressed.
            m_touchIndex = Input.touchCount - 1;
        }
        else
        {
            m_canShow = false;
            TweenAlpha.Begin(m_popupView.gameObject, 0.1f, 0f);
        }

    }

}
