using UnityEngine;

/// <summary>
/// タイトルのヘルプ「データダウンロード」の確認：ダウンロード済みのデータを消して取り直すか。
/// Code 0 closes and code 1 deletes the data (TitleMainMenu then opens the download screen).
/// </summary>
public class TitleLocalDataDeleteDialog : SubDialog
{
	public override void Init(BaseDialog.stDialogEntity param)
	{
		callback = param.btnFunc;
	}

	/// <summary>
	/// Left empty so that the size a caller passes never resizes this dialog.
	/// </summary>
	public override void SetSize(Vector2 size)
	{
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		OnClick(0);
	}

	public void OnClickDataDelete()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(1);
	}
}
