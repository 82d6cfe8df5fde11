/*
 * Owns the raid reward sound, and PlaySe keeps the returned handle for StopSe. StopSe fades the
 * sound out over 0.5 seconds and clears the handle, so a repeat call skips the stop. It then
 * restarts the my-page BGM unless that BGM is already playing.
 */
using UnityEngine;

public class RaidRewardEffectData : MonoBehaviour
{
    private HANDLE seHandle;

    public void Init()
    {
        OokamiSoundManager.StopBGM(0);
    }

    public void PlaySe()
    {
        seHandle = OokamiSoundManager.PlaySe(eSeId.MyPage_raidReward, 0f, 0f, false);
    }

    public void StopSe()
    {

        if ((uint)seHandle != HANDLE.NULL)
        {
            OokamiSoundManager.StopSe(seHandle, 0.5f, true);
            seHandle = (HANDLE)HANDLE.NULL;
        }

        // StopSEがStopBGMになってしまう回避
        if (OokamiSoundManager.GetNowPlayBgmId() != eBgmId.Bgm_MyPage_Bgm)
        {
            // 掛流し復帰
            OokamiSoundManager.PlayBGM(eBgmId.Bgm_MyPage_Bgm, 0f, 0f);
        }
    }
}
