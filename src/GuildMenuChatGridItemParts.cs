/*
 * Renders one chat bubble: user name, date, leader icon and either wrapped text or a stamp,
 * mirrored left or right by whether the message is the user's own. Init copies ChatData into the
 * widgets and calls Relocation, which sizes the background and collider. Relocation then either
 * hides the bubble to await an entrance or snaps it to its resting state. OnPlayAnim starts a
 * slide tween whose completion chains into an elastic stretch, ending in OnAnimStop. Update polls
 * a delegate that re-issues the tween if no update callback arrives after its delay.
 */
using UnityEngine;
using System;
using System.Collections;

public class GuildMenuChatGridItemParts : MonoBehaviour
{
    /// <summary>
    /// These are the default stamp side length, the horizontal message offset inside the bubble,
    /// and part of the background height margin.
    /// </summary>
    private const int CONST_STAMP_SIZE = 233;
    private const int CONST_MESSAGE_POS = 35;
    private const int CONST_BG_HEIGHT_MARGIN = 17;

    //----------------------------------------------
    // Public Inner Class
    //----------------------------------------------
    public class ChatData
    {
        //----------------------------------------------
        // Public
        //----------------------------------------------
        public ChatData(bool isMyTalk, GuildActivityUserList user_list, GuildActivityChatList chat_list, string spriteName, UIAtlas atlasStamp, int no = -1, UIAtlas atlasGuildBattle = null)
        {
            // no defaults to -1 and atlasGuildBattle to null. A non-null guild battle atlas makes
            // Init pass this data to the icon loader.
            m_isMyTalk = isMyTalk;
            m_nNo = no;

            m_UserList = user_list;
            m_ChatList = chat_list;

            m_spriteName = spriteName;
            m_atlasStamp = atlasStamp;

            m_atlasGuildBattle = atlasGuildBattle;
        }

        public bool m_isMyTalk { get; private set; }
        public int m_nNo { get; private set; }
        public string m_spriteName { get; private set; }
        public GuildActivityUserList m_UserList { get; private set; }
        public GuildActivityChatList m_ChatList { get; private set; }
        public UIAtlas m_atlasStamp { get; private set; }
        public UIAtlas m_atlasGuildBattle { get; private set; }

        public bool IsStamp()
        {
            // A stamp needs both an atlas and a non-empty sprite name; if either is missing, the
            // message renders as text.
            return (m_atlasStamp != null && !string.IsNullOrEmpty(m_spriteName));
        }
    }

    private class AnimData
    {
        //----------------------------------------------
        // Enum
        //----------------------------------------------
        public enum eID
        {
            Move,
            Scale,
        }

        //----------------------------------------------
        // Property
        //----------------------------------------------
        public eID             id       = 0;
        /// <summary>
        /// callTime and delay let OnAnimChek tell whether the tween should already have started.
        /// The hash is reused for each retry.
        /// </summary>
        public float           callTime = 0.0f;
        public float           delay    = 0.0f;
        public Hashtable       hash     = new Hashtable();
    }

    //----------------------------------------------
    // Private Property
    //----------------------------------------------
    [SerializeField]
    private UILabel m_lblUserName;

    [SerializeField]
    private UILabel m_lblRegistDate;

    [SerializeField]
    private UILabel m_lblMessage;

    [SerializeField]
    private UISprite m_sprBg;

    [SerializeField]
    private UISprite m_sprIconFrame;

    [SerializeField]
    private UISprite m_sprStamp;

    [SerializeField]
    private UIWidget m_widgetIcon;

    [SerializeField]
    private BoxCollider m_Collider;

    [SerializeField]
    private UIButton m_Button;

    [SerializeField]
    private LoadChatThumbnailIcon m_LoadIcon;

    [SerializeField]
    private TapController m_CtrTap;


    private bool m_isMyTalk;
    private bool m_isStamp;
    private bool m_isReInit;
    private int m_Index;
    delegate void PlayAnimCheck();
    /// <summary>
    /// Update calls this every frame. It is either the empty check or OnAnimChek, and OnAnimChek is
    /// armed only while a tween waits for its first update.
    /// </summary>
    private PlayAnimCheck m_DelegatePlayAnimCheck;
    private AnimData m_AnimData;
    private Action m_ClickMessageCallback;

    //----------------------------------------------
    // Property
    //----------------------------------------------
    private static int g_StmpSize = CONST_STAMP_SIZE;

    static public void SetStampSize(int size)
    {
        g_StmpSize = size;
    }

    static public void SetDefaultStampSize()
    {
        SetStampSize(CONST_STAMP_SIZE);
    }

    //----------------------------------------------
    // MonoBehaviour
    //----------------------------------------------
    void Awake()
    {
        ////  Animation
        m_DelegatePlayAnimCheck = OnAnimCheckDummy;
    }

    void Start()
    {
    }

    void Update()
    {
        // Awake assigns the empty check, so this delegate is set before Update first runs.
        m_DelegatePlayAnimCheck();
    }

    void OnEnable()
    {
    }

    //----------------------------------------------
    // Function
    //----------------------------------------------
    public void Init(int index, object param, bool reinit = false)
    {
        // param must be a ChatData; any other type throws InvalidCastException here.
        var data = (ChatData)param;

        m_lblUserName.text = data.m_UserList.m_strUserName;
        m_lblUserName.color = data.m_isMyTalk ? new Color32(255, 231, 33, 255) : new Color32(104, 252, 104, 255);
        OokamiUtil.SetLabelM(m_lblMessage, data.m_ChatList.m_strMessage, new Color32(69,34,00,255));
        m_lblRegistDate.text = data.m_ChatList.m_strRegistDate;
        m_isStamp = data.IsStamp();
        m_isMyTalk = data.m_isMyTalk;
        m_Index = index;
        m_isReInit = reinit;

        m_sprStamp.atlas = data.m_atlasStamp;
        m_sprStamp.spriteName = data.m_spriteName;
        m_sprStamp.width = g_StmpSize;
        m_sprStamp.height = g_StmpSize;
        m_Button.gameObject.SetActive(!m_isStamp);

        // ビックバナー対応
        m_Button.SetState(UIButtonColor.State.Normal, true);
        // The button stays disabled until OnAnimStop, which re-enables it only for other users'
        // text messages.
        m_Button.normalSprite = (data.m_isMyTalk) ? "guild_frame_fukidashi03" : "guild_frame_fukidashi04";
        m_Button.isEnabled = false;
        //// ビックバナー対応END

        if (data.m_atlasGuildBattle != null) {
            m_LoadIcon.SetUnitNo(data, m_lblUserName.trueTypeFont);
        }
        m_LoadIcon.SetIconSprite(1,
                                 data.m_UserList.m_LeaderUnitId,
                                 0);

        // Relocation measures the message label, so it has to run after the text is set.
        Relocation();
    }

    /// <summary>
    /// Mirrors the layout for the speaker. Icon, name and button positions are read as absolute
    /// values, so the result does not depend on which side an earlier Init chose. For example, an
    /// icon at x = -250 ends at -250 for own messages and at 250 for others.
    /// </summary>
    private void Relocation()
    {
        // アイコンX
        float posX = Mathf.Abs(m_LoadIcon.transform.GetPosX());
        // 名前X
        float lblPosX = Mathf.Abs(m_lblUserName.transform.GetPosX());
        // ビックバナー対応
        float btnPosX = Mathf.Abs(m_Button.transform.GetPosX());
        int width;
        // ResizeFreely keeps the text on one line, so the width measured next is the text's
        // unwrapped width.
        m_lblMessage.overflowMethod = UILabel.Overflow.ResizeFreely;
        width  = (int)(m_lblMessage.drawingDimensions.z - m_lblMessage.drawingDimensions.x);

        if (m_isMyTalk) {
            m_sprStamp.pivot            = m_lblMessage.pivot
                                        = m_sprBg.pivot
                                        = m_sprIconFrame.pivot
                                        = m_lblUserName.pivot
                                        = m_widgetIcon.pivot
                                        = UIWidget.Pivot.TopLeft;
            m_lblRegistDate.pivot       = UIWidget.Pivot.Center;
            m_LoadIcon.transform.SetPosX(-posX);
            m_lblUserName.transform.SetPosX(-lblPosX);
            m_sprBg.transform.SetPosX(0);
            m_Button.transform.SetPosX(-btnPosX);
            m_lblMessage.transform.SetPosX(CONST_MESSAGE_POS);
        } else {
            m_sprStamp.pivot            = m_lblMessage.pivot
                                        = m_sprBg.pivot
                                        = m_sprIconFrame.pivot
                                        = m_lblUserName.pivot
                                        = m_widgetIcon.pivot
                                        = UIWidget.Pivot.TopRight;
            m_lblRegistDate.pivot       = UIWidget.Pivot.Center;
            m_LoadIcon.transform.SetPosX(posX);
            m_lblUserName.transform.SetPosX(lblPosX);
            m_sprBg.transform.SetPosX(0);
            m_Button.transform.SetPosX(btnPosX);
            m_lblMessage.transform.SetPosX(-CONST_MESSAGE_POS);
        }

        m_sprIconFrame.transform.SetPosX(0);
        m_lblRegistDate.transform.SetPosX(0);

        if (m_isStamp) {
            // A stamp is centred 180 units (35 + 20 + 125) out on the speaker's side.
            m_sprStamp.transform.SetPosX((m_isMyTalk) ? (CONST_MESSAGE_POS + 20 + 125) : -(CONST_MESSAGE_POS + 20 + 125));
            m_sprStamp.pivot = UIWidget.Pivot.Center;
            m_lblMessage.text = string.Empty;
            // With the default size of 233, the background becomes 253 high and 303 wide.
            m_sprBg.height = g_StmpSize + 20;
            m_sprBg.width  = g_StmpSize + 70;
        } else {
            m_lblMessage.overflowMethod = UILabel.Overflow.ResizeHeight;
            // Text wraps at 365 units at most. A 500-unit line gives a 365-wide label, and with a
            // 24-point font a background width of 365 + 35 + 24 = 424.
            m_lblMessage.width = Math.Min(width, 365);
            m_sprBg.width  = (int)(m_lblMessage.width + CONST_MESSAGE_POS + m_lblMessage.defaultFontSize);
            // With a top pivot, drawingDimensions.y is the label's bottom edge below its origin,
            // so negating it gives the text height; 37 units of margin are added.
            m_sprBg.height = (int)(-m_lblMessage.drawingDimensions.y + (CONST_BG_HEIGHT_MARGIN + 20));
        }

        // コライダー用のサイズ
        {
            var size = m_Collider.size;
            size.x = m_sprBg.width;
            size.y = m_sprBg.height;
            m_Collider.size = size;

            var center = m_Collider.center;
            // Bubbles grow away from their top corner, so the collider centre sits half a width
            // toward the growth side and half a height down.
            center.x = ((m_isMyTalk) ? size.x : -size.x) / 2.0f;
            center.y = -(size.y / 2.0f);
            m_Collider.center = center;
        }

        // A first Init, or any Init of row 0, hides everything (the stamp included) until
        // OnPlayAnim. Re-initialised rows after row 0 jump straight to the resting state.
        if (!m_isReInit || m_Index == 0) {
            iTween.Stop(gameObject);
            SetVisible(false, true);
        } else {
            OnAnimStop();
        }
    }

    /// <summary>
    /// Tweens one float from 'from' to 'to'. iTween reports progress to OnAnimUpdate and completion
    /// to OnAnimComplete on this GameObject by method name, so those names must stay in step with
    /// the hash entries.
    /// </summary>
    private void PlayAnim(AnimData.eID id, float delay, float from, float to, float time, iTween.EaseType easeType)
    {
        if (m_AnimData == null) {
            m_AnimData = new AnimData();
        }

        m_AnimData.id = id;
        var hash = m_AnimData.hash;
        hash["from"]       = from;
        hash["to"]         = to;
        hash["time"]       = time;
        hash["delay"]      = delay;
        hash["onupdate"]   = "OnAnimUpdate";
        hash["oncomplete"] = "OnAnimComplete";
        hash["easetype"]   = easeType;

        // Arms the retry check; OnAnimUpdate disarms it on its first call.
        m_DelegatePlayAnimCheck = OnAnimChek;

        PlayAnim(delay);
    }

    private void PlayAnim(float delay)
    {
        m_AnimData.callTime = Time.realtimeSinceStartup;
        m_AnimData.delay    = delay;
        m_AnimData.hash["delay"] = delay;
        iTween.ValueTo(gameObject, m_AnimData.hash);

        if (m_AnimData.id == AnimData.eID.Scale &&
            m_isStamp) {
            // スタンプの拡大タイプ専用の演出
            {
                // In the Scale step of a stamp message, the stamp starts at 1.25 and shrinks to 1
                // using GuildMenuChat's easing settings. Each retry restarts it from 1.25.
                m_sprStamp.transform.SetScale(1.25f);
                iTween.ScaleTo(m_sprStamp.gameObject, iTween.Hash("x", 1.0f,
                                                                  "y", 1.0f,
                                                                  "time", GuildMenuChat.s_EaseTime,
                                                                  "delay", GuildMenuChat.s_EaseDelay,
                                                                  "easetype",  GuildMenuChat.s_EaseType));
            }
        }
    }

    private void OnAnimCheckDummy()
    {
    }

    private void OnAnimChek()
    {
        float dif = (Time.realtimeSinceStartup - m_AnimData.callTime);
        // If no update has arrived once the delay has passed in real time, the tween is issued
        // again with no delay. For example, a call at 10.0 with delay 0.3 retries on the first
        // frame after 10.3, then on every frame until an update arrives.
        if (dif > m_AnimData.delay) {
            PlayAnim(0);
        }
    }

    private void OnAnimUpdate(float value)
    {
        m_DelegatePlayAnimCheck = OnAnimCheckDummy;

        switch (m_AnimData.id) {
        case AnimData.eID.Move:
            transform.SetPosX(value);
            break;
        case AnimData.eID.Scale:
            SetVisible(true, false);
            // value nominally runs from 0.5 to 1, so the icon's X scale goes from 1.15 to 1.0.
            // Background and message stretch horizontally, while date and name stretch vertically.
            m_LoadIcon.transform.SetScaleX(1.0f + 0.3f * (1.0f - value));
            m_sprBg.transform.SetScale(value, 1.0f, 1.0f);
            m_lblMessage.transform.SetScale(value, 1.0f, 1.0f);
            m_lblRegistDate.transform.SetScale(1.0f, value, 1.0f);
            m_lblUserName.transform.SetScale(1.0f, value, 1.0f);
            break;
        default:
            break;
        }
    }

    private void OnAnimComplete()
    {
        // ゴーストが残ったりした時用の処置策
        iTween.Stop(gameObject);

        // The running tween is stopped before chaining, so the next ValueTo starts alone. Move
        // chains into Scale (0.1 s delay, 0.5 to 1.0 over 0.8 s, elastic easing), and Scale ends
        // in OnAnimStop.
        switch (m_AnimData.id) {
        case AnimData.eID.Move:
            {
                this.PlayAnim(AnimData.eID.Scale, 0.1f, 0.5f, 1.0f, 0.8f, iTween.EaseType.easeOutElastic);
                break;
            }
        case AnimData.eID.Scale:
            OnAnimStop();
            break;
        default:
            break;
        }
    }

    public void OnAnimStop()
    {
        // Works whether or not a tween ran: it drops the AnimData only if one exists, then resets
        // position, visibility and scales to the resting layout.
        if (m_AnimData != null) {
            iTween.Stop(gameObject);
            m_AnimData = null;
        }

        transform.SetPosX(0);
        SetVisible(true, false);
        m_LoadIcon.transform.SetScale(Vector3.one);
        m_sprBg.transform.SetScale(Vector3.one);
        m_lblMessage.transform.SetScale(Vector3.one);
        m_lblRegistDate.transform.SetScale(Vector3.one);
        m_lblUserName.transform.SetScale(Vector3.one);
        m_sprStamp.transform.SetScale(Vector3.one);
        m_Button.isEnabled = (!m_isMyTalk && !m_isStamp);
        m_DelegatePlayAnimCheck = OnAnimCheckDummy;
    }

    /// <summary>
    /// isForce also sets the stamp to isVisible; otherwise the stamp shows only for stamp messages.
    /// </summary>
    private void SetVisible(bool isVisible, bool isForce = false)
    {
        m_LoadIcon.gameObject.SetActive(isVisible);
        m_sprBg.gameObject.SetActive(isVisible);
        m_lblMessage.gameObject.SetActive(isVisible);
        m_lblRegistDate.gameObject.SetActive(isVisible);
        m_lblUserName.gameObject.SetActive(isVisible);

        if (isForce) {
            m_sprStamp.gameObject.SetActive(isVisible);
        } else {
            m_sprStamp.gameObject.SetActive(m_isStamp ? isVisible : false);
        }
    }

    /// <summary>
    /// Applies the Scale step's stretch without touching the icon or name.
    /// </summary>
    private void UpdateScale(float value)
    {
        SetVisible(true, false);
        m_sprBg.transform.SetScale(value, 1.0f, 1.0f);
        m_lblMessage.transform.SetScale(value, 1.0f, 1.0f);
        m_lblRegistDate.transform.SetScale(1.0f, value, 1.0f);
    }

    public void OnClickMessage()
    {
        if (m_ClickMessageCallback != null) {
            m_ClickMessageCallback();
        }
    }

    public void SetClickCallback(Action<object> callback)
    {
        // Registers the callback on the TapController as its second argument, with null as the
        // first.
        m_CtrTap.SetCallback(null, callback);
    }

    public bool OnPlayAnim(float delay)
    {
        // Animates only when Relocation hid the bubble, under the same condition; otherwise it
        // returns false. The bubble starts 100 units out on the icon's side (-100 if the icon's x
        // is negative) and slides to 0 over 0.5 s.
        if (!m_isReInit || m_Index == 0) {
            m_LoadIcon.gameObject.SetActive(true);
            float posX = (m_LoadIcon.transform.GetPosX() < 0) ? -100 : 100;

            transform.SetPosX(posX);
            PlayAnim(AnimData.eID.Move, delay, posX, 0.0f, 0.5f, iTween.EaseType.easeInOutQuad);

            return true;
        }

        return false;
    }

    public float GetWidth()
    {
        return 640.0f;
    }

    public float GetHeight()
    {
        const int CONST_MARGIN = 45;
        // The height is the button's distance below the origin plus the background height plus 45;
        // a button at y = -60 with a 120-high background gives 225.
        return -m_Button.transform.GetPosY() + m_sprBg.height + CONST_MARGIN;
    }
}
