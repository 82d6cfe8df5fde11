/*
 * Volume settings panel with one slider each for BGM, SE and voice. Each slider change sends its
 * value to PlayerManager and to the sound manager's master volume for that kind. The sliders
 * reload the stored config whenever the panel is enabled, and closing saves the config.
 * FlagQuestScene, set by the opener, makes closing hand control back to QuestMain.
 */
using UnityEngine;

/// <summary>
/// 設定メニュー（音量）。設定画面（OtherSettingMenu）に置かれ、クエスト中はポーズ画面のオプションとして開き、閉じるとポーズ画面に戻る。
/// スライダーを動かすと、その音量を PlayerConfigData とサウンドのマスターボリュームに設定する
/// </summary>
public class SettingMenu : MonoBehaviour
{
	[SerializeField]
	private UISlider m_BgmSlider;
	[SerializeField]
	private UISlider m_SeSlider;
	[SerializeField]
	private UISlider m_VoiceSlider;

	/// <summary>クエスト中に開いている</summary>
	public bool FlagQuestScene { get; set; }

	void Awake()
	{
		EventDelegate.Set(m_BgmSlider.onChange, OnChangeBgm);
		EventDelegate.Set(m_SeSlider.onChange, OnChangeSe);
		EventDelegate.Set(m_VoiceSlider.onChange, OnChangeVoice);
	}

	void OnEnable()
	{
		// Reloaded on every enable so the sliders show the stored volumes rather than leftover
		// slider positions.
		PlayerConfigData config = SingletonMonoBehaviour<PlayerManager>.Instance.GetPlayerConfigData();
		m_BgmSlider.value = config.VolBGM;
		m_SeSlider.value = config.VolSE;
		m_VoiceSlider.value = config.VolVoice;
	}

	public void OnChangeBgm()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.SetVolumeBGMEnabled(m_BgmSlider.value);
		// The in-game volume changes at once, while the slider is still moving.
		OokamiSoundManager.SetMasterVolume(eSoundKind.BGM, m_BgmSlider.value);
	}

	public void OnChangeSe()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.SetVolumeSEEnabled(m_SeSlider.value);
		OokamiSoundManager.SetMasterVolume(eSoundKind.ENABLE_INDEX_START, m_SeSlider.value);
	}

	public void OnChangeVoice()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.SetVolumeVoiceEnabled(m_VoiceSlider.value);
		OokamiSoundManager.SetMasterVolume(eSoundKind.VOICE, m_VoiceSlider.value);
	}

	/// <summary>閉じる：設定を保存し、クエスト中ならポーズ画面に戻す</summary>
	public void OnClickClose()
	{
		// Within this class, ConfigSave is called only here, on close.
		SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();
		if (FlagQuestScene)
		{
			// Cleared so that a later close outside a quest does not call CloseOption.
			FlagQuestScene = false;
			SingletonMonoBehaviour<QuestMain>.Instance.CloseOption();
		}
	}
}
