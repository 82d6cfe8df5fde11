/*
 * Wraps Unity touch input for up to four simultaneous touches, plus the on-screen keyboard, behind
 * static calls on a singleton component. Start builds one TouchInput per touch index, and Update
 * advances each one with the frame's delta time. The static queries then read the per-frame state
 * those updates leave, so they need Start to have run first. OpenKeyboard is a coroutine that
 * shares the isOpenKeyboard flag with IsOpenKeyboard so that a second keyboard is refused while
 * one is open. The remaining static properties pass straight through to UnityEngine.Input.
 */
using System;
using System.Collections;
using UnityEngine;

public class InputManager : SingletonMonoBehaviour<InputManager>
{
    private const int TOUCH_INPUT_NUM = 4;
    /// <summary>
    /// Entry i follows the i-th entry of Input.GetTouch for the current frame, not a fixed finger.
    /// </summary>
    private TouchInput[] touchInputs;

    public InputManager()
    {
    }

    /// <summary>
    /// Set by OpenKeyboard while its coroutine runs and read through the static IsOpenKeyboard.
    /// </summary>
    public bool isOpenKeyboard
    {
        get;
        private set;
    }

    private void Awake()
    {
        // Comparing isInstance before and after base.Awake makes only the component that has just
        // become the instance persist across scene loads. If an instance already existed,
        // wasInstance is true and this object is not marked.
        bool wasInstance = SingletonMonoBehaviour<InputManager>.isInstance;
        base.Awake();
        if (!wasInstance && SingletonMonoBehaviour<InputManager>.isInstance)
        {
            UnityEngine.Object.DontDestroyOnLoad(this);
        }
    }

    private void Start()
    {
        // Every per-index static accessor reads this array, so none of them may be called before
        // this Start has run.
        this.touchInputs = new TouchInput[4];
        for (int i = 0; i < 4; i++)
        {
            this.touchInputs[i] = new TouchInput(i);
        }
    }

    private void Update()
    {
        for (int i = 0; i < 4; i++)
        {
            // Each TouchInput clears and recomputes its flags here, so Trigger, Release, Repeat
            // and DoubleTap are each true for just one frame. Whether another script sees them in
            // that frame depends on script execution order.
            this.touchInputs[i].Update(UnityEngine.Time.deltaTime);
        }
    }

    public static bool IsOpenKeyboard()
    {
        return SingletonMonoBehaviour<InputManager>.Instance.isOpenKeyboard;
    }

    /// <summary>
    /// Runs over several frames and must be started with StartCoroutine. The callback receives
    /// Start once, then Input once per frame before each yield, then one closing state. The same
    /// KeyBoardCallbackInfo object is reused for all of these calls, so a receiver that keeps a
    /// reference sees it change.
    /// </summary>
    public static IEnumerator OpenKeyboard(string text = "", InputManager.eKeyboardType type = InputManager.eKeyboardType.Default, Action<InputManager.KeyBoardCallbackInfo> callback = null)
    {
        InputManager.KeyBoardCallbackInfo info = new InputManager.KeyBoardCallbackInfo();
        info.text = string.Empty;
        // A call made while a keyboard is already open skips opening one and reports
        // CloseError_CalledDouble, with empty text, in the final callback.
        if (SingletonMonoBehaviour<InputManager>.Instance.isOpenKeyboard)
        {
            info.state = InputManager.KeyBoardCallbackInfo.eState.CloseError_CalledDouble;
        }
        else
        {
            SingletonMonoBehaviour<InputManager>.Instance.isOpenKeyboard = true;
            if (callback != null)
            {
                info.state = InputManager.KeyBoardCallbackInfo.eState.Start;
                callback.Invoke(info);
            }
            // The cast relies on eKeyboardType keeping the same member order as
            // TouchScreenKeyboardType. If Open returns null, no loop runs and the final callback
            // repeats the Start state with empty text.
            TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(text, (TouchScreenKeyboardType)type);
            if (keyboard != null)
            {
                bool interrupted = false;
                while (!keyboard.done)
                {
                    if (callback != null)
                    {
                        info.state = InputManager.KeyBoardCallbackInfo.eState.Input;
                        callback.Invoke(info);
                    }
                    yield return null;
                    // Checked after the yield: a keyboard that became inactive without being done
                    // was closed by something else. It ends as CloseInterruption, and the text
                    // stays empty.
                    if (!keyboard.done && !keyboard.active)
                    {
                        info.state = InputManager.KeyBoardCallbackInfo.eState.CloseInterruption;
                        interrupted = true;
                        break;
                    }
                }
                if (!interrupted)
                {
                    // Both a normal close and a cancel copy the keyboard's text; only the state
                    // tells them apart.
                    info.state = keyboard.wasCanceled ? InputManager.KeyBoardCallbackInfo.eState.CloseCancel : InputManager.KeyBoardCallbackInfo.eState.CloseOK;
                    info.text = keyboard.text;
                }
            }
        }
        if (callback != null)
        {
            callback.Invoke(info);
        }
        SingletonMonoBehaviour<InputManager>.Instance.isOpenKeyboard = false;
    }

    public static bool IsTouch(int nIdx = 0)
    {
        // Indices outside 0 to 3 return false instead of throwing. Every per-index accessor below
        // uses the same guard and returns false, zero or None.
        return nIdx >= 0 && nIdx < 4 && SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].IsTrigger();
    }

    public static bool IsTouchDown(int nIdx = 0)
    {
        return nIdx >= 0 && nIdx < 4 && SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].IsDown();
    }

    public static bool IsTouchUp(int nIdx = 0)
    {
        return nIdx >= 0 && nIdx < 4 && SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].IsRelease();
    }

    public static bool IsRepeat(int nIdx)
    {
        return nIdx >= 0 && nIdx < 4 && SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].IsRepeat();
    }

    /// <summary>
    /// The new interval takes effect the next time TouchInput.Update reloads its repeat countdown,
    /// not in the middle of one.
    /// </summary>
    public static void SetRepeatTime(int nIdx, float fTime)
    {
        if (nIdx < 0 || nIdx >= 4)
        {
            return;
        }
        SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].m_fRepeatTime = fTime;
    }

    public static bool IsDoubleTap(int nIdx)
    {
        return nIdx >= 0 && nIdx < 4 && SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].IsDoubleTap();
    }

    /// <summary>
    /// The new window applies from the next release, when TouchInput.Update copies it into its
    /// countdown.
    /// </summary>
    public static void SetDoubleTapTime(int nIdx, float fTime)
    {
        if (nIdx < 0 || nIdx >= 4)
        {
            return;
        }
        SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].m_fDoubleTapTime = fTime;
    }

    public static Vector2 GetTouchPos(int nIdx)
    {
        if (nIdx < 0 || nIdx >= 4)
        {
            return Vector2.zero;
        }
        return SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].GetTouchPos();
    }

    /// <summary>
    /// Shifts the bottom-left based touch position so that the chosen pivot becomes the origin. On
    /// a 1080x1920 screen with the Center pivot the offset is (-540, -960), so a touch at (540,
    /// 960) returns (0, 0). Halves use integer division, so an odd width of 1081 gives -540. An
    /// out-of-range index still gets the offset added to Vector2.zero.
    /// </summary>
    public static Vector2 GetTouchPos(int nIdx, InputManager.eScreenPivot pivot)
    {
        Vector2 vector;
        switch (pivot)
        {
            case InputManager.eScreenPivot.BottomLeft:
                vector = Vector2.zero;
                break;
            case InputManager.eScreenPivot.Bottom:
                vector = new Vector2((float)(-Screen.width / 2), 0f);
                break;
            case InputManager.eScreenPivot.BottomRight:
                vector = new Vector2((float)(-Screen.width), 0f);
                break;
            case InputManager.eScreenPivot.CenterLeft:
                vector = new Vector2(0f, (float)(-Screen.height / 2));
                break;
            case InputManager.eScreenPivot.Center:
                vector = new Vector2((float)(-Screen.width / 2), (float)(-Screen.height / 2));
                break;
            case InputManager.eScreenPivot.CenterRight:
                vector = new Vector2((float)(-Screen.width), (float)(-Screen.height / 2));
                break;
            case InputManager.eScreenPivot.TopLeft:
                vector = new Vector2(0f, (float)(-Screen.height));
                break;
            case InputManager.eScreenPivot.Top:
                vector = new Vector2((float)(-Screen.width / 2), (float)(-Screen.height));
                break;
            case InputManager.eScreenPivot.TopRight:
                vector = new Vector2((float)(-Screen.width), (float)(-Screen.height));
                break;
            default:
                vector = Vector2.zero;
                break;
        }
        return InputManager.GetTouchPos(nIdx) + vector;
    }

    public static bool IsFlick(int nIdx)
    {
        return nIdx >= 0 && nIdx < 4 && SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].IsFlick();
    }

    public static TouchInput.eFlickDir GetFlickDir(int nIdx)
    {
        if (nIdx < 0 || nIdx >= 4)
        {
            return TouchInput.eFlickDir.None;
        }
        return SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].GetFlickDir();
    }

    public static Vector2 GetFlickDirVec(int nIdx)
    {
        if (nIdx < 0 || nIdx >= 4)
        {
            return Vector2.zero;
        }
        return SingletonMonoBehaviour<InputManager>.Instance.touchInputs[nIdx].GetFlickDirVec();
    }

    /// <summary>
    /// These properties forward to UnityEngine.Input and keep no state of their own.
    /// compensateSensors and multiTouchEnabled also write through.
    /// </summary>
    public static Vector3 acceleration
    {
        get
        {
            return Input.acceleration;
        }
    }

    public static int accelerationEventCount
    {
        get
        {
            return Input.accelerationEventCount;
        }
    }

    public static AccelerationEvent[] accelerationEvents
    {
        get
        {
            return Input.accelerationEvents;
        }
    }

    public static bool anyKey
    {
        get
        {
            return Input.anyKey;
        }
    }

    public static bool anyKeyDown
    {
        get
        {
            return Input.anyKeyDown;
        }
    }

    public static bool compensateSensors
    {
        get
        {
            return Input.compensateSensors;
        }
        set
        {
            Input.compensateSensors = value;
        }
    }

    public static DeviceOrientation deviceOrientation
    {
        get
        {
            return Input.deviceOrientation;
        }
    }

    public static int touchCount
    {
        get
        {
            return Input.touchCount;
        }
    }

    public static bool multiTouchEnabled
    {
        get
        {
            return Input.multiTouchEnabled;
        }
        set
        {
            Input.multiTouchEnabled = value;
        }
    }

    public static string inputString
    {
        get
        {
            return Input.inputString;
        }
    }

    public enum eKeyboardType
    {
        Default,
        ASCIICapable,
        NumbersAndPunctuation,
        URL,
        NumberPad,
        PhonePad,
        NamePhonePad,
        EmailAddress
    }

    /// <summary>
    /// Carries the keyboard's progress to the OpenKeyboard callback. Its text stays empty until a
    /// normal or cancelled close.
    /// </summary>
    public class KeyBoardCallbackInfo
    {
        public enum eState
        {
            None,
            Start,
            Input,
            CloseInterruption,
            CloseCancel,
            CloseOK,
            CloseError_CalledDouble
        }

        public KeyBoardCallbackInfo()
        {
        }

        public InputManager.KeyBoardCallbackInfo.eState state
        {
            get;
            set;
        }

        public string text
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Each member picks the screen point that the pivot overload of GetTouchPos treats as the
    /// origin.
    /// </summary>
    public enum eScreenPivot
    {
        BottomLeft,
        Bottom,
        BottomRight,
        CenterLeft,
        Center,
        CenterRight,
        TopLeft,
        Top,
        TopRight
    }
}
