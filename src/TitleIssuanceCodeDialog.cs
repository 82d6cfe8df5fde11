/*
 * Checks the typed password locally before any request, so only a 4 to 10 character alphanumeric
 * value reaches the issuance API. A failed check plays the error sound, shows a popup with the
 * reason and leaves the dialog open.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// タイトルのヘルプ「引き継ぎコード発行」：パスワードを入れて引き継ぎコードを発行する（user/issuanceCode）。
/// 発行できたらコードを TitleMainMenu.SetTransferData に預けて code 1 を返し、TitleMainMenu が発行完了を出す。
/// Code 2 closes without issuing.
/// </summary>
public class TitleIssuanceCodeDialog : SubDialog
{
	[SerializeField]
	private UIInput m_Input;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		callback = param.btnFunc;
		OokamiUtil.SetLabelL(lbTitle, TextGetter.Get("IssuanceCode_Title"), UtilColor.White);
		OokamiUtil.SetLabelS(lbMessage, TextGetter.Get("IssuanceCode_Desc"));
		OokamiUtil.SetLabelOutlineM(lbRight, TextGetter.Get("IssuanceCode_Btn_Label"), UtilColor.White, UtilColor.GreenOutLine);
		m_Input.characterLimit = OokamiConst.DATA_TAKE_OVER_PASSWORD_MAX_LENGTH;
		m_Input.keyboardType = UIInput.KeyboardType.URL;
		m_Input.value = string.Empty;
	}

	public override void SetSize(Vector2 size)
	{
	}

	public void OnClickSendPass()
	{
		OokamiSoundManager.PlaySeOk();
		// Return and color codes are removed first, so they do not count toward the length.
		string pass = OokamiUtil.GetRemoveString(OokamiUtil.eInputOption.RemoveReturnCodeAndColorCode, m_Input.value);
		// 4 to 10 letters or digits, as the issue screen of the other menu asks
		string error = null;
		// Length is tested before the characters: "ab" gives the count error and "abc-de1" gives
		// the character error.
		if (string.IsNullOrEmpty(pass) || pass.Length < 4 || pass.Length > 10) error = "IssuanceCode_ErrorCount";
		else if (!Regex.IsMatch(pass, "^[a-zA-Z0-9]+$")) error = "IssuanceCode_ErrorByte";
		if (error != null)
		{
			OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", TextGetter.Get(error));
			return;
		}
		new NetworkAPI_IssuanceCode().Run(pass, (api) =>
		{
			if (api.IsError())
			{
				// On an API error the dialog stays open and returns no code.
				return;
			}
			NetworkAPI_IssuanceCode issued = api as NetworkAPI_IssuanceCode;
			TitleMainMenu.SetTransferData(issued.GetTransferCode(), issued.GetTransferEndData(), issued.GetUserPassword());
			// The transfer data is stored before OnClick(1), so TitleMainMenu can read it when it
			// handles code 1.
			OnClick(1);
		});
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		OnClick(2);
	}
}
