/*
 * Tracks whether an animated object is playing and turns packed integers into sound calls.
 * Enabling sets m_isPlaying and may play firstSoundId. Disabling or EndAnimation clears the flag,
 * and EndAnimation then invokes the callback given to SetCallback. PlyEffectSound and
 * PlyEffectSoundLoop decode the integer in the same way. m_isPlaySound gates only PlayEffectSE.
 */
using System;
using UnityEngine;

public class AnimatorController : MonoBehaviour
{
  private Action m_Callback = (Action) null;
  [SerializeField]
  private int firstSoundId = -1;
  private bool m_isPlaySound = true;

  public bool m_isPlaying { get; private set; }

  private void OnDisable() => this.m_isPlaying = false;

  private void OnEnable()
  {
    if (this.firstSoundId >= 0)
    {
      SceneManager.eScreenState currentScreenNo = (SceneManager.eScreenState) SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo();
      // On the quest menu the first sound plays only once QuestMain's Task, read as an int, is at
      // least 4; on any other screen it plays whenever the object is enabled.
      if (currentScreenNo != SceneManager.eScreenState.QuestMenu)
        this.PlyEffectSound(this.firstSoundId);
      else if ((int) SingletonMonoBehaviour<QuestMain>.Instance.Task >= 4)
        this.PlyEffectSound(this.firstSoundId);
    }
    this.m_isPlaying = true;
  }

  public void SetCallback(Action _callback) => this.m_Callback = _callback;

  public void EndAnimation()
  {
    this.m_isPlaying = false;
    if (this.m_Callback == null)
      return;
    this.m_Callback();
  }

  public void PlyEffectSound(int typeAndSoundId)
  {
    string kind = string.Empty;
    string soundId = string.Empty;
    string digits = typeAndSoundId.ToString();
    // Splits the decimal digits so the first becomes the kind and the rest the id. For example,
    // 1023 gives kind "1" and id "023", which Enum.Parse reads as eSeId value 23.
    for (int index = 0; index < digits.Length; ++index)
    {
      if (index == 0)
        kind = digits[index].ToString();
      else
        soundId += digits[index].ToString();
    }
    if (int.Parse(kind) == 2)
    {
      eBgmId bgmId = (eBgmId) Enum.Parse(typeof (eBgmId), soundId);
      OokamiSoundManager.PlayBGM(bgmId, 0.0f, 0.0f);
    }
    else
    {
      // Any kind other than 2 or 1 returns without playing a sound.
      if (int.Parse(kind) != 1)
        return;
      eSeId seId = (eSeId) Enum.Parse(typeof (eSeId), soundId);
      OokamiSoundManager.PlaySeOneShot(seId, 0.0f, 0.0f);
    }
  }

  public void PlyEffectSoundLoop(int typeAndSoundId)
  {
    string kind = string.Empty;
    string soundId = string.Empty;
    string digits = typeAndSoundId.ToString();
    for (int index = 0; index < digits.Length; ++index)
    {
      if (index == 0)
        kind = digits[index].ToString();
      else
        soundId += digits[index].ToString();
    }
    if (int.Parse(kind) == 2)
    {
      eBgmId bgmId = (eBgmId) Enum.Parse(typeof (eBgmId), soundId);
      OokamiSoundManager.PlayBGM(bgmId, 0.0f, 0.0f);
    }
    else
    {
      if (int.Parse(kind) != 1)
        return;
      eSeId seId = (eSeId) Enum.Parse(typeof (eSeId), soundId);
      OokamiSoundManager.PlaySeOneShot(seId, 0.0f, 0.0f);
    }
  }

  private void PlayEffectSE(string strSeId)
  {
    if (!this.m_isPlaySound)
      return;
    eSeId seId = (eSeId) Enum.Parse(typeof (eSeId), strSeId);
    OokamiSoundManager.PlaySeOneShot(seId, 0.0f, 0.0f);
  }

  public void SetIsPlaySound(bool isPlay) => this.m_isPlaySound = isPlay;

  public bool GetIsPlaySound() => this.m_isPlaySound;
}
