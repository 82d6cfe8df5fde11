/*
 * Shows the tutorial dialog for choosing a hand. It fills the title, body, button labels and a red
 * attention line, and it reports the player's pick to OnClick as 0 for left or 1 for right.
 */
using UnityEngine;

/// <summary>
/// チュートリアル・利き手設定ダイアログ
/// </summary>
public class TutorialSetHandsDialog : SubDialog
{
	/// <summary>
	/// Indexed by eLabelKind, so the array must have at least three entries for the DialogAttension
	/// slot.
	/// </summary>
	[SerializeField] private UILabel [] m_Labels;

	private enum eLabelKind
	{
		DialogTitle,
		DialogBody,
		DialogAttension,
		ButtonLeftHand,
		ButtonRightHand
	};


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="param">結果を返すコールバック・表示する タイトル メッセージ ボタンの文字列</param>
	public override void Init(stDialogEntity param)
	{
		callback = param.btnFunc;
		OokamiUtil.SetLabelL(lbTitle, param.title, UtilColor.White);
		OokamiUtil.SetLabelM(lbMessage, param.message, UtilColor.White);
		// Only the attention label comes from this array; the other texts use the base class
		// labels and take their values from param.
		OokamiUtil.SetLabelS(m_Labels[(int)(eLabelKind.DialogAttension)], TextGetter.Get("DialogMessage_TutorialSetHandsAttension"), UtilColor.PointUpRed);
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
	/// 左・左手を選択した時呼ばれる
	/// </summary>
	public void OnClickLeft()
	{ 
		OokamiSoundManager.PlaySeOk();
		OnClick(0);
	}
	
	/// <summary>
	/// 右・右手を選択した時呼ばれる
	/// </summary>
	public void OnClickRight()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(1);
	}
}
