/*
 * A text-input popup for guild battle chat. Init reads the button text, callbacks, input option,
 * character limit, description, default text and selection flag from the Hashtable in exParam. The
 * stamp and fixed-phrase buttons first run the close callback with this dialog, then pass a
 * category to the matching open callback if one is set. IsShout reports the state of the shout
 * toggle.
 */
using UnityEngine;

public class InputGuildBattlePopup : InputTextDialog
{
	public delegate void CallbackOpenStamp(GuildChatStampDialog.eCategory category);

	public delegate void CallbackOpenFixedPhrase(GuildChatStampDialog.eCategory category);

	[SerializeField]
	private UIToggle m_tglShout;

	private CallbackOpenStamp m_CallbackOpenStamp;

	private CallbackOpenFixedPhrase m_CallbackOpenFixedPhrase;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		System.Collections.Hashtable hashtable = param.exParam as System.Collections.Hashtable;
		lbCenter.text = (string)hashtable["btnText"];
		m_Callback = (hashtable["callback"] as InputTextDialog.Callback);
		m_CallbackOpenStamp = (hashtable["callback_openstamp"] as CallbackOpenStamp);
		m_CallbackOpenFixedPhrase = (hashtable["callback_openPhrase"] as CallbackOpenFixedPhrase);
		m_CloseCallback = (hashtable["closeCallback"] as InputTextDialog.CloseCallback);
		// The option is stored as a boxed int, so it is unboxed to int before the enum cast.
		m_eOption = (OokamiUtil.eInputOption)(int)hashtable["option"];
		int num = (int)hashtable["characterLimit"];
		int defaultFontSize = m_Input.label.defaultFontSize;
		m_Input.characterLimit = -1;
		m_Input.label.maxLineCount = 0;
		m_Input.label.text = string.Empty;
		// The label is filled with one full-width space per allowed character and no line cap. The
		// label's height divided by the font size, less one, then becomes the line cap, with a
		// minimum of 1; for example, a height of 120 with font size 30 gives 3 lines.
		for (int i = 0; i < num; i++)
		{
			m_Input.label.text += "　";
		}
		m_Input.label.maxLineCount = System.Math.Max(1, m_Input.label.height / defaultFontSize - 1);
		OokamiUtil.SetLabelShadowSD(lbMessage, (string)hashtable["desc"], UtilColor.PointUpRed, UtilColor.Shadow);
		m_Input.keyboardType = g_KeyboardType;
		OokamiUtil.SetInputLabel(m_Input.label, string.Empty);
		m_Input.defaultText = m_Input.label.text;
		m_Input.value = (string)hashtable["defaultText"];
		m_Input.isSelected = (bool)hashtable["selectInput"];
	}

	private void SendOpenStampDialog(GuildChatStampDialog.eCategory category)
	{
		if (m_CallbackOpenStamp != null)
		{
			m_CallbackOpenStamp(category);
		}
	}

	public void OnClickOpenStamp()
	{
		OokamiSoundManager.PlaySeOk();
		if (m_CloseCallback != null)
		{
			m_CloseCallback(this);
		}
		// The stamp dialog reopens at the category GuildDataManager reports as the previous one,
		// while the fixed-phrase button always uses FixedPhrase.
		SendOpenStampDialog(GuildDataManager.GetOpenStampDialogCategoryPrev());
	}

	private void SendOpenFixedPhraseDialog(GuildChatStampDialog.eCategory category)
	{
		if (m_CallbackOpenFixedPhrase != null)
		{
			m_CallbackOpenFixedPhrase(category);
		}
	}

	public void OnClickOpenFixedPhrase()
	{
		OokamiSoundManager.PlaySeOk();
		if (m_CloseCallback != null)
		{
			m_CloseCallback(this);
		}
		SendOpenFixedPhraseDialog(GuildChatStampDialog.eCategory.FixedPhrase);
	}

	public bool IsShout()
	{
		return m_tglShout.value;
	}
}
