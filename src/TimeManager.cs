using UnityEngine;



/// <summary>
/// Time system管理クラス
/// </summary>
public static class TimeManager
{
    
    /// <summary>
    /// Captures framerate. 
    /// </summary>
    /// <value>The capture framerate.</value>
    public static int captureFramerate
    {
        // A nonzero value makes game time advance by a fixed step per frame whatever the real
        // elapsed time.
        set { Time.captureFramerate = value; }
        get { return Time.captureFramerate; }
    }
    /// <summary>
    /// The time in seconds it took to complete the last frame (読み取り専用)
    /// </summary>
    /// <value>The delta time.</value>
    public static float deltaTime
    {
        // Already scaled by timeScale, so it is 0 while timeScale is 0.
        get { return Time.deltaTime; }
    }
    /// <summary>
    /// The interval in seconds at which physics and other fixed frame rate updates (like MonoBehaviour.FixedUpdate) are performed.
    /// </summary>
    /// <value>The fixed delta time.</value>
    public static float fixedDeltaTime
    {
        set { Time.fixedDeltaTime = value; }
        get { return Time.fixedDeltaTime; }
    }
    public static float fixedTime
    {
        get { return Time.fixedTime; }
    }
    public static int frameCount
    {
        get { return Time.frameCount; }
    }
    public static float maximumDeltaTime
    {
        set { Time.maximumDeltaTime = value; }
        get { return Time.maximumDeltaTime; }
    }
    public static float realtimeSinceStartup
    {
        // Not affected by timeScale, so it keeps counting during a pause.
        get { return Time.realtimeSinceStartup; }
    }
    public static float smoothDeltaTime
    {
        get { return Time.smoothDeltaTime; }
    }
    public static float time
    {
        get { return Time.time; }
    }
    public static float timeScale
    {
        // Setting 0 stops time-based updates, and deltaTime reads 0 until this is set again.
        set { Time.timeScale = value; }
        get { return Time.timeScale; }
    }
    public static float timeSinceLevelLoad
    {
        get { return Time.timeSinceLevelLoad; }
    }

}
