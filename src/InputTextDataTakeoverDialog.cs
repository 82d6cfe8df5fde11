/*
 * Collects a code and a password in two text fields and hands them to a caller-supplied callback.
 * Init reads the callback from the Hashtable in exParam, sets the titles and placeholders, caps
 * the password length and focuses the first field. The submit handlers clean each field and write
 * the cleaned text back to its label. OnClickEntry strips return and color codes from both values
 * before passing them on, while OnClickClose closes the popup without calling the callback.
 */
using UnityEngine;
using System.Collections;

public class InputTextDataTakeoverDialog : SubDialog
{
	public delegate bool Callback(string code, string password);	//!< ボタン選択時のイベントコールバック(return true でダイアログを閉じる)

	[SerializeField] private UILabel m_lblTitle1;
	[SerializeField] private UILabel m_lblTitle2;
	[SerializeField] private UIInput m_Input1;
	[SerializeField] private UIInput m_Input2;

	private InputTextDataTakeoverDialog.Callback m_Callback;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		Hashtable exParam = param.exParam as Hashtable;

		// The callback comes from the "callback" key; if the key is missing or holds another type,
		// `as` yields null and OnClickEntry closes the popup without passing the input anywhere.
		m_Callback = exParam["callback"] as InputTextDataTakeoverDialog.Callback;

		m_lblTitle1.text = TextGetter.Get( TextGetter.eTag.TitleInherit_TitleCode );
		m_lblTitle2.text = TextGetter.Get( TextGetter.eTag.TitleInherit_TitlePass );

		OokamiUtil.SetInputLabel(m_Input1.label, string.Empty);
		m_Input1.defaultText = OokamiConst.GetInputTapHereText();

		OokamiUtil.SetInputLabel(m_Input2.label, string.Empty);
		m_Input2.defaultText = OokamiConst.GetInputTapHereText();
		// Only the second field gets a limit here; the first keeps whatever limit its component
		// already has.
		m_Input2.characterLimit = OokamiConst.DATA_TAKE_OVER_PASSWORD_MAX_LENGTH;


		m_Input1.keyboardType = UIInput.KeyboardType.URL;
		m_Input2.keyboardType = UIInput.KeyboardType.URL;

		m_Input1.isSelected = true;
	}

	public override void SetSize(Vector2 size) {}

	public void OnChangeText1()
	{

	}

	public void OnSubmit1()
	{
		// The value is cleaned and then echoed into the label, so what is shown matches what will
		// be sent.
		m_Input1.value = OokamiUtil.CheckInputString(m_Input1);
		OokamiUtil.SetInputLabel(m_Input1.label, m_Input1.value);
	}

	public void OnSubmit2()
	{
		m_Input2.value = OokamiUtil.CheckInputString(m_Input2);
		OokamiUtil.SetInputLabel(m_Input2.label, m_Input2.value);
	}

	public void OnClickEntry()
	{
		OokamiSoundManager.PlaySeOk();

		bool bRet = true;
		if (m_Callback != null)
		{
			bRet = m_Callback(OokamiUtil.GetRemoveString(OokamiUtil.eInputOption.RemoveReturnCodeAndColorCode, m_Input1.value), OokamiUtil.GetRemoveString(OokamiUtil.eInputOption.RemoveReturnCodeAndColorCode, m_Input2.value));
		}
		
		// bRet stays true when no callback is set, so the popup closes either way; only a callback
		// returning false keeps it open, for example to let the user retry.
		if (bRet) SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}
}
