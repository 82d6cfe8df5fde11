/*
 * Asks for one line of text, limited to the guild-name length constant, and passes it to the
 * caller's extra callback when the center button is tapped. Each change is filtered through
 * OokamiUtil.CheckInputString and written back to both the input value and its label.
 */
using UnityEngine;

/// <summary>
/// 名前入力ダイアログ
/// </summary>
public class CreateAccountDialog : SubDialog
{
	/// <summary>
	/// Values index m_Labels, so their order must match the serialized array.
	/// </summary>
	enum eLabelKind
	{
		DialogTitle,
		DialogBody,
		DialogAttension,
		ButtonRegist,
	}

	public override void Init(stDialogEntity param)
	{
		//ボタンのコールバック
		callback = param.btnFunc;
		//入力後のコールバック
		m_ExCallback = param.exFunc;
		//タイトル
		OokamiUtil.SetLabelL (lbTitle, param.title, UtilColor.White);
		//アテンション
		OokamiUtil.SetLabelS (m_Labels[(int)eLabelKind.DialogAttension], 
		                      TextGetter.Get ("DialogMessage_TutorialHandsSetAttension"),
		                      UtilColor.PointUpRed);
		//中ボタン
		OokamiUtil.SetLabelM (lbCenter, param.centerBtn, UtilColor.White);
		OokamiUtil.SetInputLabel(m_Input.label,string.Empty);
		m_Input.label.maxLineCount = 1;
		m_Input.characterLimit = OokamiConst.GUILD_NAME_MAX_LENGTH;
	}

	/// <summary>
	/// Left empty, so SetSize calls do not change this dialog.
	/// </summary>
	public override void SetSize (Vector2 size)
	{
	}

	public void OnClickCenter()
	{
		OokamiSoundManager.PlaySeOk();
		// The label text is passed, then OnClick(0) runs the button callback.
		m_ExCallback(m_Input.label.text);
		OnClick(0);

	}

	public void OnChangeText()
	{
		string check_text = OokamiUtil.CheckInputString(m_Input);
		m_Input.value = check_text;
		m_Input.label.text = check_text;
	}
	public void OnSubmit()
	{
		OokamiUtil.SetInputLabel(m_Input.label, m_Input.value);

	}


	[SerializeField]
	UILabel[]	m_Labels;
	[SerializeField]
	UIInput		m_Input;
	DialogCallbackEx	m_ExCallback;
}
