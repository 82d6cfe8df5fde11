/*
 * Offers two buttons that leave the current screen for the fixed-phrase or the chat-stamp settings
 * screen and then close the popup, plus a plain close button. Init only fills the two button
 * labels.
 */
using UnityEngine;

// 定型文/スタンプ設定ダイアログ
public class PhraseSetDialog : SubDialog
{
	// ウインドウ
	[SerializeField]
	private DecorationUI	m_decWindow		= null;

	// 定型文ボタン文言
	[SerializeField]
	private UILabel			m_lblFixedPhrase	= null;
	// スタンプボタン文言
	[SerializeField]
	private UILabel			m_lblStamp			= null;
	
	public override void Init( BaseDialog.stDialogEntity param )
	{
		m_lblFixedPhrase.text	= TextGetter.Get( "ProfileMenu_FixedPhraseBtn" );
		m_lblStamp.text			= TextGetter.Get( "ProfileMenu_StampBtn" );
	}
	
	// 定型文ボタン
	public void OnClickFixedPhrase()
	{
		BaseScene scene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
		// Records the screen being left under "oldScreenNo" before the transition starts, then
		// moves from that screen to the fixed-phrase settings screen; the popup is closed last.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "oldScreenNo", scene.GetCurrentScreenNo() );
		SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(
											scene.GetCurrentScreenNo(),
											(int)SceneManager.eScreenState.GuildMenuFixedPhraseSettingMenu,
											true, false );
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
	}
	
	// スタンプボタン
	public void OnClickStamp()
	{
		BaseScene scene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
		// Same sequence as OnClickFixedPhrase, but targets the stamp setup screen; unlike close,
		// no sound is played here.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "oldScreenNo", scene.GetCurrentScreenNo() );
		SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(
											scene.GetCurrentScreenNo(),
											(int)SceneManager.eScreenState.GuildMenuChatStampSetupMenu,
											true, false );
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
	}
	
	// 閉じる
	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
	}
}
