/*
 * Settings screen where volume is handled by an embedded SettingMenu and push notifications are
 * toggled here. Before opening, the server's push setting is requested, and the screen opens
 * whatever the outcome. A push toggle flips the stored flag, saves the config, refreshes the label
 * and reports the new flag to the server. Leaving calls SettingMenu.OnClickClose before moving to
 * the other menu.
 */
using UnityEngine;

/// <summary>
/// 設定画面（その他 → 設定）。音量（BGM・SE・ボイス）は SettingMenu の部品で変え、プッシュ通知の可否をここで切り替える。
/// 音量とプッシュ通知は PlayerConfigData に保存し、プッシュ通知の可否は TitleMainMenu と同じくサーバーにも登録する。
/// </summary>
public class OtherSettingMenu : OokamiBaseMenu
{
	[SerializeField] private SettingMenu m_SettingMenu;	//!< 音量
	[SerializeField] private UILabel m_lblPush;			//!< プッシュ通知の ON / OFF

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.OtherSettingMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.OtherMenu);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);
		m_SettingMenu.FlagQuestScene = false;
		UpdatePushLabel();
	}

	/// <summary>
	/// 遷移前にサーバーのプッシュ設定を取得する（ローカルプッシュのフラグに反映される）
	/// </summary>
	protected override void PreActions()
	{
		// The callback always passes true, so a failed request does not block the screen.
		new NetworkAPI_PushGetSetting().Run(api => m_PreActionCallback(true));
	}

	/// <summary>
	/// プッシュ通知の可否を切り替えて保存し、サーバーに登録する
	/// </summary>
	public void OnClickPush()
	{
		OokamiSoundManager.PlaySeOk();
		PlayerManager player = SingletonMonoBehaviour<PlayerManager>.Instance;
		player.SetPushEnabled(!player.GetPlayerConfigData().IsPush);
		player.ConfigSave();
		UpdatePushLabel();

		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht["usr_user_id"] = player.GetMyData().UserId;
		// Read after SetPushEnabled, so the server receives the new value: 1 for on, 0 for off.
		ht["push_flag"] = (player.GetPlayerConfigData().IsPush ? 1 : 0);
		new NetworkAPI_PushRegistPushFlag().Run(ht, false, null, null, false, string.Empty, null, null, true);
	}

	private void UpdatePushLabel()
	{
		m_lblPush.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetPlayerConfigData().IsPush ? "ON" : "OFF";
	}

	/// <summary>
	/// 戻る：音量を保存してその他メニューへ
	/// </summary>
	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		m_SettingMenu.OnClickClose();
		ScreenTransitions(SceneManager.eScreenState.OtherMenu);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Label_Btn_Setting");
	}
}
