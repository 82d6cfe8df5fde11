/*
 * Tracks one entry of Input.GetTouch, chosen by its position in the touch list, and turns its
 * phase changes into per-frame flags for trigger, hold, release, repeat and double tap. It also
 * works out a flick direction at release. Update must run once per frame: it clears the flags and
 * sets them again from the current phase, while the timers and the flick reference position carry
 * over between frames.
 */
using UnityEngine;

public class TouchInput
{
    public enum eFlickDir
    {
        None,
        Up,
        RightUp,
        Right,
        RightDown,
        Down,
        LeftDown,
        Left,
        LeftUp
    }

    private enum eState
    {
        None,
        Trigger = 2,
        Down = 4,
        Release = 8,
        DoubleTap = 16,
        Repeat = 32
    }

    private TouchInput.eFlickDir m_FlickDirKind;

    private float m_fWorkRepeatTime;

    private float m_fWorkDoubleTapTime;

    private float m_fFlickUpdateTime;

    /// <summary>
    /// Rebuilt from zero on each Update. The values passed to Util.SetBit and Util.IsBit are the
    /// eState numbers.
    /// </summary>
    private uint m_uFlag;

    private Vector2 m_vFlickDir;

    /// <summary>
    /// This is the reference point for flicks. It is taken on touch-down and refreshed after every
    /// 0.3 seconds of holding, so a flick compares the release position with a point at most about
    /// 0.3 seconds old.
    /// </summary>
    private Vector2 m_vFlickWorkPos;


    public TouchInput(int nIdx)
    {
        this.m_fRepeatTime = 1f;
        this.m_fDoubleTapTime = 0.3f;
        this.m_Idx = nIdx;
        this.Init();
    }

    public int m_Idx
    {
        get;
        private set;
    }

    public float m_fRepeatTime
    {
        get;
        set;
    }

    public float m_fDoubleTapTime
    {
        get;
        set;
    }

    public void Init()
    {
        this.m_uFlag = 0u;
        this.m_fWorkRepeatTime = 0f;
        this.m_fWorkDoubleTapTime = 0f;
        this.m_vFlickDir = Vector2.zero;
        this.m_FlickDirKind = TouchInput.eFlickDir.None;
    }
    public void Update(float fdeltaTime)
    {
        // The double-tap window counts down before the new phase is read. With the 0.3 default, a
        // touch that begins 0.2 seconds after a release still finds 0.1 left and sets the
        // double-tap flag.
        if (this.m_fWorkDoubleTapTime > 0f)
        {
            this.m_fWorkDoubleTapTime -= fdeltaTime;
            if (this.m_fWorkDoubleTapTime < 0f)
            {
                this.m_fWorkDoubleTapTime = 0f;
            }
        }
        this.m_uFlag = 0u;
        if (this.IsTouchDown())
        {
            Util.SetBit(ref this.m_uFlag, 2u);
            if ((double)this.m_fWorkDoubleTapTime > 0.0)
            {
                Util.SetBit(ref this.m_uFlag, 16u);
            }
            // Zeroing the countdown here makes the first held frame fire Repeat at once. After
            // that, Repeat fires every m_fRepeatTime seconds, which is 1 by default.
            this.m_fWorkRepeatTime = 0f;
            this.m_vFlickWorkPos = this.GetTouchPos();
            this.m_fFlickUpdateTime = 0f;
        }
        else if (this.IsTouch())
        {
            Util.SetBit(ref this.m_uFlag, 4u);
            this.m_fWorkRepeatTime -= fdeltaTime;
            if (this.m_fWorkRepeatTime <= 0f)
            {
                this.m_fWorkRepeatTime = this.m_fRepeatTime;
                Util.SetBit(ref this.m_uFlag, 32u);
            }
            this.m_fFlickUpdateTime += fdeltaTime;
            if (this.m_fFlickUpdateTime >= 0.3f)
            {
                this.m_vFlickWorkPos = this.GetTouchPos();
                this.m_fFlickUpdateTime -= 0.3f;
            }
        }
        else if (this.IsTouchUp())
        {
            Util.SetBit(ref this.m_uFlag, 8u);
            this.m_fWorkDoubleTapTime = this.m_fDoubleTapTime;
            // A flick needs at least 80 units of travel from the reference point. A shorter move
            // clears the direction kind but leaves m_vFlickDir holding the last flick's vector.
            if ((double)UtilMath.GetDistance2D(this.m_vFlickWorkPos, this.GetTouchPos()) >= 80.0)
            {
                this.m_vFlickDir = (this.GetTouchPos() - this.m_vFlickWorkPos).normalized;
                this.m_FlickDirKind = this.GetDir(UtilMath.GetAngleToDeg(this.m_vFlickWorkPos, this.GetTouchPos()));
            }
            else
            {
                this.m_FlickDirKind = TouchInput.eFlickDir.None;
            }
        }
        else
        {
            // Any other phase, including a cancelled touch or no touch at this index, sets no
            // flags and clears the flick direction.
            this.m_FlickDirKind = TouchInput.eFlickDir.None;
        }
    }

    /// <summary>
    /// Splits the angle into 45 degree sectors centred on right at 0, with positive angles turning
    /// upward. For example, 30 gives RightUp and -90 gives Down, and anything at or beyond 157.5
    /// either way falls through to Left.
    /// </summary>
    private TouchInput.eFlickDir GetDir(float fDeg)
    {
        if (Mathf.Abs(fDeg) <= 22.5f)
        {
            return TouchInput.eFlickDir.Right;
        }
        if ((double)fDeg < -22.5 && (double)fDeg > -67.5)
        {
            return TouchInput.eFlickDir.RightDown;
        }
        if ((double)fDeg <= -67.5 && (double)fDeg > -112.5)
        {
            return TouchInput.eFlickDir.Down;
        }
        if ((double)fDeg <= -112.5 && (double)fDeg > -157.5)
        {
            return TouchInput.eFlickDir.LeftDown;
        }
        if ((double)fDeg > 22.5 && (double)fDeg < 67.5)
        {
            return TouchInput.eFlickDir.RightUp;
        }
        if ((double)fDeg >= 67.5 && (double)fDeg < 112.5)
        {
            return TouchInput.eFlickDir.Up;
        }
        if ((double)fDeg >= 112.5 && (double)fDeg < 157.5)
        {
            return TouchInput.eFlickDir.LeftUp;
        }
        return TouchInput.eFlickDir.Left;
    }

    public bool IsFlick()
    {
        return this.m_FlickDirKind != TouchInput.eFlickDir.None;
    }

    public TouchInput.eFlickDir GetFlickDir()
    {
        return this.m_FlickDirKind;
    }

    public Vector2 GetFlickDirVec()
    {
        return this.m_vFlickDir;
    }

    public bool IsTrigger()
    {
        return Util.IsBit(this.m_uFlag, 2u);
    }

    public bool IsDown()
    {
        return Util.IsBit(this.m_uFlag, 4u);
    }

    public bool IsRelease()
    {
        return Util.IsBit(this.m_uFlag, 8u);
    }

    public bool IsRepeat()
    {
        return Util.IsBit(this.m_uFlag, 32u);
    }

    public bool IsDoubleTap()
    {
        return Util.IsBit(this.m_uFlag, 16u);
    }

    private bool IsTouch()
    {
        // An index at or past the current touch count reads as not touching, and GetTouchPos
        // returns zero for it.
        if (Input.touchCount <= this.m_Idx)
        {
            return false;
        }
        TouchPhase phase = Input.GetTouch(this.m_Idx).phase;
        return phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
    }

    private bool IsTouchDown()
    {
        return Input.touchCount > this.m_Idx && Input.GetTouch(this.m_Idx).phase == TouchPhase.Began;
    }

    private bool IsTouchUp()
    {
        return Input.touchCount > this.m_Idx && Input.GetTouch(this.m_Idx).phase == TouchPhase.Ended;
    }

    public Vector2 GetTouchPos()
    {
        if (Input.touchCount <= this.m_Idx)
        {
            return Vector2.zero;
        }
        return Input.GetTouch(this.m_Idx).position;
    }
}
