/*
 * Shows the tutorial confirmation dialog for creating an account. Its labels come from param, plus
 * a fixed white attention text. The left button reports 0 and the right button reports 1 through
 * OnClick, and both play the OK sound.
 */
using UnityEngine;

/// <summary>
/// チュートリアル・アカウント作成確認ダイアログ
/// </summary>
public class TutorialSettingConfirmDialog : SubDialog
{
	/// <summary>
	/// Indexed by eLabelKind; only the DialogAttension entry, index 2, is read.
	/// </summary>
	[SerializeField] private UILabel [] m_Labels;//ラベルリスト

	private enum eLabelKind
	{
		DialogTitle,
		DialogBody,
		DialogAttension,
		ButtonLeftHand,
		ButtonRightHand
	};

	private DialogCallbackEx m_ExCallback;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="param">結果を返すコールバック・表示する タイトル メッセージ ボタンの文字列</param>
	public override void Init(stDialogEntity param)
	{
		callback = param.btnFunc;
		OokamiUtil.SetLabelL(lbTitle, param.title, UtilColor.White);
		OokamiUtil.SetLabelM(lbMessage, param.message, UtilColor.White);
		// Unlike the hand-choice dialog, this one uses the dialog-specific small-label setter and
		// shows the attention text in white.
		OokamiUtil.SetLabelSForDialog(m_Labels[(int)(eLabelKind.DialogAttension)], TextGetter.Get("DialogMessage_TutorialCreateAccountConfirmAttension"), UtilColor.White);
		OokamiUtil.SetLabelM(lbLeft, param.leftBtn, UtilColor.White);
		OokamiUtil.SetLabelM(lbRight, param.rightBtn, UtilColor.White);
	}
	
	/// <summary>
	/// サイズの変更
	/// </summary>
	/// <param name="size">Size.</param>
	public override void SetSize(Vector2 size)
	{
	}
	
	/// <summary>
	/// OKと言われたら…（左）
	/// </summary>
	public void OnClickLeft()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(0);
	}
	
	/// <summary>
	/// ダメと言われたら…（右）
	/// </summary>
	public void OnClickRight()
	{
		// The "no" choice also plays the OK sound and not the cancel sound.
		OokamiSoundManager.PlaySeOk();
		OnClick(1);
	}
}
