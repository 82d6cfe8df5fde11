/*
 * A tutorial dialog for choosing a hand. Init copies the button callback, title, message and
 * button texts from the dialog entity and adds a red attention note from the text resources. Each
 * button plays a sound and reports its side through the base OnClick.
 */
using UnityEngine;

public class HandsSetDialog : SubDialog
{
	private enum eLabelKind
	{
		DialogTitle,
		DialogBody,
		DialogAttension,
		ButtonLeftHand,
		ButtonRightHand
	}

	[SerializeField]
	private UILabel[] m_Labels;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		callback = param.btnFunc;
		OokamiUtil.SetLabelL(lbTitle, param.title);
		OokamiUtil.SetLabelM(lbMessage, param.message);
		// eLabelKind.DialogAttension has no field of its own on the base dialog.
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.DialogAttension], TextGetter.Get("DialogMessage_TutorialHandsSetAttension"), UtilColor.PointUpRed);
		OokamiUtil.SetLabelM(lbLeft, param.leftBtn);
		OokamiUtil.SetLabelM(lbRight, param.rightBtn);
	}

	public override void SetSize(UnityEngine.Vector2 size)
	{
	}

	public void OnClickLeft()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick((int)BaseDialog.BTN.LEFT);
	}

	public void OnClickRight()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick((int)BaseDialog.BTN.RIGHT);
	}
}
