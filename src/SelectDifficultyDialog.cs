/*
 * Difficulty dialog with three level buttons and a close button. Init copies the button and
 * message texts and the callback from the dialog entity, and each click handler passes a fixed
 * code to OnClick.
 */
using UnityEngine;


/// <summary>難易度選択（3択、閉じる）</summary>
public class SelectDifficultyDialog : SubDialog {

	#region implementation

	/// <summary>ダイアログ初期化</summary>
	/// <param name="param">ダイアログのパラメータ</param>
	override public void Init(BaseDialog.stDialogEntity param)
    {
		OokamiUtil.SetLabelM(lbRight, param.rightBtn);
		OokamiUtil.SetLabelM(lbCenter, param.centerBtn);
        OokamiUtil.SetLabelM(lbLeft, param.leftBtn);
        OokamiUtil.SetLabelM(lbMessage, param.message);
        this.callback = param.btnFunc;
    }

    public void OnClickClose()
    {
        // Close sends -1, and the levels send 0, 1 and 2, so callbacks can tell a cancel from a
        // choice.
        OnClick(-1);
    }
    public void OnClickLv1()
    {
        OnClick(0);
    }

    public void OnClickLv2()
    {
        OnClick(1);
    }

    public void OnClickLv3()
    {
        OnClick(2);
    }
    #endregion
}
