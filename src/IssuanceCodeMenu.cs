/*
 * Lets the user enter a password and request a transfer code for it. SetInput copies the input
 * label's text into m_InputText. OnClickSendPass checks that text locally with isOneByteStr and,
 * if it passes, runs NetworkAPI_IssuanceCode. On a good response, SuccessCodeInput passes the
 * returned code, end date and password to IssuanceCodeCompleteMenu.SetTransferData before
 * switching to that screen, because that screen reads the data in OnEnable.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class IssuanceCodeMenu : OokamiBaseMenu
{
	[SerializeField]
	private UILabel			m_lblPasswordSetting = null;
	[SerializeField]
	private UILabel			m_IssuanceCodeDesc	= null;
	
	/// <summary>
	/// OnClickSendPass validates this copy, not the UIInput value itself.
	/// </summary>
	private string			m_InputText		= string.Empty;

	[SerializeField]
	private UILabel	m_Inputlbl	= null;
	[SerializeField]
	private UIInput	m_InputObj	= null;

	private void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.OtherIssuanceCodeMenu );
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add(2600); // footer
	}

	private void Start()
	{
		OokamiUtil.SetLabelShadowS(m_IssuanceCodeDesc,
			TextGetter.Get("IssuanceCode_Desc"),
			UtilColor.PointUpRed,
			UtilColor.Shadow);
		OokamiUtil.SetLabelOutlineM(m_lblPasswordSetting,
			TextGetter.Get("IssuanceCode_Btn_Label"),
			UtilColor.White,
			UtilColor.GreenOutLine);
	}

	private void OnEnable()
	{
		base.OnEnable();
		//入力文字数を制限する.
		m_InputObj.characterLimit = OokamiConst.DATA_TAKE_OVER_PASSWORD_MAX_LENGTH;
		//改行禁止
		m_InputObj.label.maxLineCount = 1;
		OokamiUtil.SetInputLabel(m_InputObj.label, string.Empty);
		//文字ボード設定
		m_InputObj.keyboardType = UIInput.KeyboardType.URL;
		//共通ヘッダーを設定
		SetupTitleBar(OnClickReturn);
		//現在入っているものを全て削除する
		m_InputObj.value = string.Empty;
	}
	
	public void OnClickSendPass()
	{
		OokamiSoundManager.PlaySeOk();
		// Only text that passes both checks reaches the server; each failure has already shown its
		// own popup.
		if(isOneByteStr(m_InputText))
		{
			NetworkAPI_IssuanceCode api = new NetworkAPI_IssuanceCode();
			api.Run( m_InputText, SuccessCodeInput);
		}
	}

	private bool isOneByteStr(string str)
	{
		//文字数チェック
		if( string.IsNullOrEmpty( str ) || str.Length < 4 || str.Length > 10 ) {
			OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("IssuanceCode_ErrorCount"));
			return false;
		}
		//文字チェック
		if( !Regex.IsMatch(str, "^[a-zA-Z0-9]+$")){
			OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("IssuanceCode_ErrorByte"));
			return false;
		}
		return true;
	}

	private void SuccessCodeInput(NetworkAPI_Base api)
	{
		// On an error response the screen stays as it is and stores nothing.
		if( api.IsError() ){
			return;
		}
		NetworkAPI_IssuanceCode code = api as NetworkAPI_IssuanceCode;
		string transfer_code = code.GetTransferCode();
		string transfer_end_date = code.GetTransferEndData();
		string user_password = code.GetUserPassword();
		// Must come before the transition, since the complete screen reads this data when it is
		// enabled.
		IssuanceCodeCompleteMenu.SetTransferData(transfer_code, transfer_end_date, user_password);
		ScreenTransitions( SceneManager.eScreenState.OtherIssuanceCodeCompleteMenu );
	}

	//文章入力
	public void SetInput()
	{
		// Takes the text from the label, not from m_InputObj.value.
		SetInputText(m_Inputlbl.text);
	}

	private void SetInputText(string str)
	{
		//ここに入れた文字列を使って色々処理する
		m_InputText = str;
	}

	void OnClickReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.OtherMenu);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("IssuanceCode_Title");
	}
}
