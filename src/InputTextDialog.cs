/*
 * Shows a general single-line or multi-line text entry dialog configured from a Hashtable in
 * exParam. Init first sizes the input box to fit the requested character count. It then lays out
 * the title, recipient label and description, and grows or shrinks the background to match.
 * OnSubmit normalizes the text for some input options, and OnClickEntry strips it according to the
 * option before passing it to the callback. OnClickClose notifies an optional close callback and
 * then closes. The static keyboard type is shared by every instance and is read on each Init.
 */
using UnityEngine;
using System.Collections;


public class InputTextDialog : SubDialog
{
    /// <summary>
    /// Because it is static, one assignment applies to every later dialog until it is changed.
    /// </summary>
    public static UIInput.KeyboardType g_KeyboardType = UIInput.KeyboardType.Default;       //!<  キーボードタイプ指定用 メニューに残るのでタイトル画面で初期化必須

	public delegate bool Callback(string text);	//!< ボタン選択時のイベントコールバック(return true でダイアログを閉じる)
	public delegate bool CloseCallback( object param );	//!< 右上X選択時のイベントコールバック

	protected OokamiUtil.eInputOption m_eOption;

	[SerializeField] protected BoxCollider m_InputCollider;
	[SerializeField] protected UILabel m_lblTo;
	[SerializeField] protected UIInput m_Input;
	[SerializeField] protected DecorationUI m_InputBg;
	[SerializeField] protected DecorationUI m_BG;

	protected InputTextDialog.Callback m_Callback;
	protected InputTextDialog.CloseCallback m_CloseCallback;

	public class InitData {
		public int m_nMaxCharacter {set; get;}		//!< 最大入力文字数
		public int m_nMaxLine {set; get;}			//!< 最大行数
		public string m_strTitle {set; get;}		//!< 文章等のタイトル
		public string m_strDefaultText {set; get;}	//!< 決定ボタンテキスト
		public string m_strDescription {set; get;}	//!< 説明(エディットボックスの上のテキスト)
	}

	public override void Init( BaseDialog.stDialogEntity param )
	{
		Hashtable exParam = param.exParam as Hashtable;

		lbTitle.text = (string)exParam["title"];
		lbCenter.text = (string)exParam["btnText"];
		m_lblTo.text = (string)exParam["to"];
		
		m_Callback = exParam["callback"] as InputTextDialog.Callback;

		// Expects the option boxed as an int; a missing key makes the unboxing throw.
		m_eOption = (OokamiUtil.eInputOption)(int)exParam["option"];

		// Like the bool reads below, this unboxing throws if the key is absent, so every caller
		// must supply each key.
		int charaLimit = (int)exParam["characterLimit"];

		
		m_BG.GetParts( "BtnClose" ).gameObject.SetActive( (bool)exParam[ "CloseBtnEnable" ] );
		m_CloseCallback = exParam["closeCallback"] as InputTextDialog.CloseCallback;

		// まずはサイズの初期化
		m_Input.characterLimit = -1;
		// One font size is used as the height of one line in the measurements below.
		int nFontSize = m_Input.label.defaultFontSize;
		m_InputBg.width = 545;

		// The label is inset from the fixed 545 background width by one font size.
		m_Input.label.width = m_InputBg.width - nFontSize;
		lbMessage.width = m_InputBg.width;

		// The label is filled with charaLimit full-width spaces with no line cap, so its wrapped
		// height shows how many lines that many characters need.
		m_Input.label.maxLineCount = 0;
		m_Input.label.text = string.Empty;
		for( int i = 0; i < charaLimit; ++i ) {
			m_Input.label.text += "　";
		}
		// For example, with a font size of 24 and a wrapped height of 96, this allows 96/24-1 = 3
		// lines. A limit of 0 still allows 1.
		m_Input.label.maxLineCount = System.Math.Max(1, (int)m_Input.label.height/nFontSize - 1);

		this.lbTitle.gameObject.SetActive(string.IsNullOrEmpty(this.lbTitle.text) == false);

		DecorationParts lblTo = m_BG.GetParts( "LabelToFromUser" );
		this.m_lblTo.gameObject.SetActive(string.IsNullOrEmpty(this.m_lblTo.text) == false);
		this.m_lblTo.color = UtilColor.Orange;

		// INPUT BG
		lblTo.SetOffsetX( -( m_InputBg.width>>1 ) );

		// This is the height beyond a single line; in the example above it is 96-24 = 72, and it
		// grows the input background.
		int addHeight = m_Input.label.height - nFontSize;
		m_InputBg.height += addHeight;

		m_InputBg.Rebuilding();

		// INPUT COLLIDER
		Vector3 input_size = m_InputCollider.size;
		input_size.x = m_InputBg.width;
		input_size.y = m_InputBg.height;
		m_InputCollider.size = input_size;

		Vector3 input_center = m_InputCollider.center;
		// Moves the collider center down by half its height, so the box extends downward from the
		// input's origin.
		input_center.y = -( m_InputCollider.size.y / 2f );
		m_InputCollider.center = input_center;

		// ここまでレイアウト
		lbMessage.text = string.Empty;
		// The description's drawn y extent is measured before and after its text is set. Only a
		// positive growth is added to the background height.
		int nBeforeY = System.Math.Abs((int)lbMessage.drawingDimensions.y);
        OokamiUtil.SetLabelShadowSD(lbMessage, (string)exParam["desc"], UtilColor.PointUpRed, UtilColor.Shadow);
		nBeforeY = System.Math.Abs((int)lbMessage.drawingDimensions.y) - nBeforeY;
		if (0<nBeforeY)
		{
			addHeight += nBeforeY;
		}

		DecorationParts title = m_BG.GetParts( "Title" );
		DecorationParts input = m_BG.GetParts( "Input" );

		// Hidden rows are collapsed. If both labels are hidden, the input takes the title slot
		// plus 15 and the height shrinks by that gap plus 15. If both are shown, nothing moves.
		if( this.lbTitle.gameObject.activeSelf == false && this.m_lblTo.gameObject.activeSelf == false )
		{
			addHeight -= (int)((System.Math.Abs(title.GetOffsetY() - input.GetOffsetY()) + 15.0f));
			input.SetOffsetY( title.GetOffsetY() + 15.0f );
		}
		else if( this.lbTitle.gameObject.activeSelf == false && this.m_lblTo.gameObject.activeSelf == true )
		{
			addHeight -= (int)((System.Math.Abs(title.GetOffsetY() - lblTo.GetOffsetY()) + 15.0f));
			// The input is moved before lblTo, so it takes lblTo's old offset, and lblTo then
			// takes the title's slot.
			input.SetOffsetY( lblTo.GetOffsetY() + 15.0f );
			lblTo.SetOffsetY( title.GetOffsetY() + 15.0f );
		}
		else if( this.lbTitle.gameObject.activeSelf == true && this.m_lblTo.gameObject.activeSelf == false )
		{
			// With only the title shown, the input moves up into the recipient label's slot.
			addHeight -= (int)System.Math.Abs(lblTo.GetOffsetY() - input.GetOffsetY());
			input.SetOffsetY( lblTo.GetOffsetY() );
		}

		// ABOUT US BG
		m_BG.height += addHeight;

		m_BG.Rebuilding();
		
		m_Input.keyboardType = g_KeyboardType;

		OokamiUtil.SetInputLabel(m_Input.label, string.Empty);
		// The placeholder becomes whatever SetInputLabel leaves in the label for empty text.
		m_Input.defaultText = m_Input.label.text;
		m_Input.value = (string)exParam["defaultText"];

		m_Input.isSelected = (bool)exParam[ "selectInput" ];
	}

	public override void SetSize(Vector2 size) {}

	public void OnChangeText()
	{

	}

	public void OnSubmit()
	{
		// Only these three options normalize on submit; any other option leaves the typed value
		// unchanged.
		switch (m_eOption)
		{
		case OokamiUtil.eInputOption.RemoveReturnCode:
		case OokamiUtil.eInputOption.RemoveReturnCodeAndColorCode:
		case OokamiUtil.eInputOption.RemoveAll:
			m_Input.value = OokamiUtil.CheckInputString(m_Input);
		break;
		}
		OokamiUtil.SetInputLabel(m_Input.label, m_Input.value);
	}

	public void OnClickEntry()
	{
		OokamiSoundManager.PlaySeOk();

		bool bRet = true;
		if (m_Callback != null)
		{
			// Stripping uses the same option as at submit, so the callback gets the text after
			// removal, not the raw value.
			string buf = OokamiUtil.GetRemoveString(m_eOption, m_Input.value);
			bRet = m_Callback(buf);
		}
		
		if (bRet) SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		
        // The callback receives the dialog itself, so it can still read GetWriteMessage before the
        // popup closes.
        if ( m_CloseCallback != null ) m_CloseCallback( this );

		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}

	//! 入力されたメッセージを取得
	public string GetWriteMessage()
	{
		return this.m_Input.value;
	}
}
