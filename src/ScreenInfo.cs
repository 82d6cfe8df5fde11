/*
 * Passes Screen.sleepTimeout through a read/write property and names its two special values, never
 * sleep and system setting.
 */
using UnityEngine;

//----------------------------------------------------------------------------
//----------------------------------------------------------------------------
public static class ScreenInfo
{
    public static readonly int SleepTimeout_NeverSleep		= -1;
    public static readonly int SleepTimeout_SystemSetting	= -2;

    public static int	sleepTimeout	{ get { return Screen.sleepTimeout; } set { Screen.sleepTimeout = value; } }
}
