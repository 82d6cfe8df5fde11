/*
 * Screen where the user types a name and registers it. An empty name is rejected with a popup; any
 * other name goes to the registration API. On success it moves to the data download screen, and a
 * later call to DownloadFinish moves it on to the my-page screen. OnChangeText and OnSubmit keep
 * the input's value and label text matching.
 */
using UnityEngine;

public class CreateAccountMenu : OokamiBaseMenu
{
	[SerializeField]
	UITexture m_texBG;

	/// <summary>ユーザー名をinputしている、UIInputコンポーネント</summary>
    [SerializeField]
	private UIInput		m_Input		= null;

    /// <summary>
    /// Awake sets the screen number before adding it to the preload list, because the list entry is
    /// read from m_ScreenNo.
    /// </summary>
    private void Awake()
    {
		SetScreenNo ( SceneManager.eScreenState.CreateAccountMenu );
		m_PreLoadList.Add ( m_ScreenNo );
    }

    private void Start () 
	{
		BaseMenuStart ();
		OokamiUtil.SetLabelL ( m_Labels[0], TextGetter.Get ( "CreateAccount_UserNameSetting" ) );
		OokamiUtil.SetInputLabel ( m_Input.label, string.Empty );
	}

	private void Update()
	{
		CheckSelfDelete ();
		SingletonMonoBehaviour <PlayerManager>.Instance.CheckCollectTime ();
	}

	private void OnEnable () 
	{
		// These are reapplied on every enable, so the single line and the character limit hold
		// each time the screen is shown again.
		m_Input.label.maxLineCount = 1;
		m_Input.characterLimit = OokamiConst.GUILD_NAME_MAX_LENGTH;
		//Bgの縦をずらす
		m_texBG.transform.SetPosY( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos.w);
	}

	public void OnClickUserRegist()
	{
		OokamiSoundManager.PlaySeOk ();
		string inputText = OokamiUtil.GetInputLabel ( m_Input.label );
		// The check reads the label text through GetInputLabel rather than m_Input.value.
		if ( string.IsNullOrEmpty ( inputText ) == true )
		{
			SingletonMonoBehaviour <MenuManager>.Instance.ShowPopupOneBtnPlane ( string.Empty, OokamiConst.GetUserNameEditNoneError () );
			return;
		}
		
		NetworkAPI_UserRegist api = new NetworkAPI_UserRegist ();
		api.Run( inputText, UserRegistSuccess, UserRegistFeiled, false);
	}
	
	// 通信 会員登録成功
	private void UserRegistSuccess (NetworkAPI_Base api)
	{
		// ダウンロード画面へ
		ScreenTransitions ( SceneManager.eScreenState.DataDownloadMenu, true, false );
		// The tap guard is closed only after the transition has been requested.
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
	}

	// 通信 会員登録失敗
	private void UserRegistFeiled (NetworkAPI_Base api)
	{
	}

	// ダウンロード完了通知イベント(PrologueMenuから呼ばれる)
	public void DownloadFinish()
	{
		// マイページ画面へ
		ScreenTransitions ( SceneManager.eScreenState.MyPageMenu, true, false );
	}

	public void OnChangeText()
	{
		// The string returned by CheckInputString is written to both the value and the label so
		// the two stay the same.
		string text = OokamiUtil.CheckInputString( m_Input );
		m_Input.value = text;
		m_Input.label.text = text;
	}

	public void OnSubmit()
	{
		OokamiUtil.SetInputLabel( m_Input.label, m_Input.value );
	}

}
