/*
 * Offers close or clear-cache choices: Init keeps only the callback, SetSize ignores sizes, and
 * buttons forward codes to OnClick.
 */
using UnityEngine;

public class TitleCacheClearDialog : SubDialog
{
	private void OnEnable()
	{
	}

	public override void Init(BaseDialog.stDialogEntity param)
	{
		callback = param.btnFunc;
	}

	public override void SetSize(Vector2 size)
	{
	}

	public void OnCLickClose()
	{
		OokamiSoundManager.PlaySeCancel(0f);
		OnClick(0);
	}

	public void OnClickCacheClear()
	{
		OokamiSoundManager.PlaySeOk(0f);
		OnClick(1);
	}
}
