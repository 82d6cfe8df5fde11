using UnityEngine;

/// <summary>
/// タイトルで発行した引き継ぎコードの表示。message は TitleMainMenu が組んだコードとパスワード。
/// Code 1 sends them by mail (TitleMainMenu) and code 0 closes.
/// </summary>
public class TitleIssuanceCodeCompleteDialog : SubDialog
{
	public override void Init(BaseDialog.stDialogEntity param)
	{
		callback = param.btnFunc;
		OokamiUtil.SetLabelL(lbTitle, TextGetter.Get("IssuanceCode_SuccessTitle"), UtilColor.White);
		OokamiUtil.SetLabelSForDialog(lbMessage, param.message);
		OokamiUtil.SetLabelOutlineM(lbRight, TextGetter.Get("IssuanceCode_MailSend"), UtilColor.White, UtilColor.GreenOutLine);
	}

	public override void SetSize(Vector2 size)
	{
	}

	public void OnClickSendMail()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(1);
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		OnClick(0);
	}
}
