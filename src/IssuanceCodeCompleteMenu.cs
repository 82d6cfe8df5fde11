/*
 * Shows the result of issuing a transfer code (the code, the password and, with one text template,
 * an end date) and lets the user hand these to a mail app. The previous screen calls the static
 * SetTransferData, which stores a TransferData in SceneManager under a fixed tag. OnEnable reads
 * it back into m_Data, and Start then calls Init, which fills the labels from it. Unity runs
 * OnEnable before Start, so m_Data is set by the time Init runs. OnClickSendMail builds a mailto
 * link from the same data, with the password masked.
 */
using UnityEngine;

public class IssuanceCodeCompleteMenu : OokamiBaseMenu
{
	/// <summary>
	/// Key shared by SetTransferData and OnEnable; both must use the same string for the stored
	/// data to be found.
	/// </summary>
	const string TRANSFER_DATA_TAG = "IssuanceCodeCompleteMenu";

	/// <summary>
	/// Holder carried between screens through SceneManager; the private setters mean only the
	/// constructor fills it.
	/// </summary>
	class TransferData
	{
		public TransferData( string transfer_code, string transfer_end_date, string user_password )
		{
			m_strTransferCode = transfer_code;
			m_strTransferEndDate = transfer_end_date;
			m_strUserPassword = user_password;
		}
		public string	m_strTransferCode	{ get; private set; }
		public string	m_strTransferEndDate	{ get; private set; }
		public string	m_strUserPassword	{ get; private set; }
	}

	[SerializeField]
	private UILabel			m_Desc = null;
	[SerializeField]
	private UILabel			m_IssuanceCode = null;
	[SerializeField]
	private UILabel		m_Btnlbl = null;
	[SerializeField]
	private UILabel		m_Messagebl = null;

	TransferData	m_Data;

	public static void SetTransferData( string transfer_code, string transfer_end_date, string user_password )
	{
		// Static, so the previous screen can store the data before this menu instance is enabled.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( TRANSFER_DATA_TAG, new TransferData( transfer_code, transfer_end_date, user_password ) );
	}
	
	private void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.OtherIssuanceCodeCompleteMenu );
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add(2600); // footer
		m_PreLoadList.Add(2607); // Rounded 128x64
	}

	private void Start()
	{
		Init();
	}

	private void OnEnable()
	{
		base.OnEnable();

		//共通ヘッダーを設定
		SetupTitleBar(OnClickReturn);

		// If the stored object is missing or is not a TransferData, the as-cast leaves m_Data null
		// and Init would throw when it reads the fields.
		m_Data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( TRANSFER_DATA_TAG, true ) as TransferData;
	}

	public void Init()
	{
		OokamiUtil.SetLabelShadowL(m_Desc,
			TextGetter.Get("IssuanceCode_SuccessTitle"),
			UtilColor.White,
			UtilColor.Shadow);
		string code = string.Empty;
		// The two-argument template takes code {0} and password {1}; the fallback template also
		// receives the end date as {2}; if both templates are empty, the label gets an empty
		// string.
		if( TextGetter.Get("IssuanceCode_Success_param2") != string.Empty ) {
			code = string.Format( TextGetter.Get("IssuanceCode_Success_param2"), m_Data.m_strTransferCode, m_Data.m_strUserPassword );
		} else if( TextGetter.Get("IssuanceCode_Success") != string.Empty ) {
			code = string.Format( TextGetter.Get("IssuanceCode_Success"), m_Data.m_strTransferCode, m_Data.m_strUserPassword, m_Data.m_strTransferEndDate );
			// The message label moves down 17 units only with the three-argument template; each
			// call to Init moves it again.
			m_Messagebl.transform.AddPosY( -17 );
		}
		OokamiUtil.SetLabelShadowM(m_IssuanceCode,
			code,
			UtilColor.White,
			UtilColor.Shadow);
		OokamiUtil.SetLabelShadowS(m_Messagebl,
			TextGetter.Get("IssuanceCode_MailMessage"),
			UtilColor.PointUpRed,
			UtilColor.Shadow);
		OokamiUtil.SetLabelOutlineM(m_Btnlbl,
			TextGetter.Get("IssuanceCode_MailSend"),
			UtilColor.White,
			UtilColor.GreenOutLine);
	}

	/// <summary>
	/// メール送信を行う
	/// </summary>
	public void OnClickSendMail()
	{
		string subject = WWW.EscapeURL(TextGetter.Get("IssuanceCode_MailTitle"));
		string passStr = string.Empty;
		// Builds one asterisk per password character, e.g. "abcd" gives "****", so the real
		// password is not written into the mail text.
		for( int index = 0; index < m_Data.m_strUserPassword.Length ; index++ ) {
			passStr += "*";
		}
		string mailString = string.Empty;
		if( TextGetter.Get("IssuanceCode_Success_param2") != string.Empty ) {
			mailString = string.Format( TextGetter.Get("IssuanceCode_Success_param2"), m_Data.m_strTransferCode, passStr );
		} else if( TextGetter.Get("IssuanceCode_Success") != string.Empty ) {
			mailString = string.Format( TextGetter.Get("IssuanceCode_Success"), m_Data.m_strTransferCode, passStr, m_Data.m_strTransferEndDate );
		}
		mailString = OokamiUtil.GetRemoveColorCode( mailString );
		// The subject and body are URL-escaped because they are joined into a mailto URL, where
		// raw spaces, ampersands or line breaks would split or cut the fields.
		string body = OokamiUtil.GetRemoveColorCode( WWW.EscapeURL(mailString + "\n\n" + TextGetter.Get("IssuanceCode_MailMessage")) );

		// No recipient is given, so the user picks one in the mail app.
		Application.OpenURL("mailto:?subject=" + subject + "&body=" + body);
	}

	/// <summary>「戻る」
	/// その他メニュー画面に戻る.
	/// </summary>
	public void OnClickReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.OtherMenu);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("IssuanceCode_Title");
	}
}
