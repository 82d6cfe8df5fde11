using UnityEngine;

/// <summary>
/// Two-button confirmation popup with a second message line.
/// </summary>
public class ExpandDialog : SubDialog {

	/// <summary>
	/// (子クラスが独自に持つフィールド)
	/// UI系
	/// </summary>
	[SerializeField] UILabel lbMessage2;
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="param"></param>
	public override void Init( stDialogEntity param )
	{
		SetBtnType ( param.btnType );
		OokamiUtil.SetLabelM(lbTitle, param.title );//タイトル
		OokamiUtil.SetLabelSForDialog(lbMessage, param.message); //メッセージ
		// exParam must be non-null, because its ToString() text becomes the second message line.
		OokamiUtil.SetLabelSForDialog(lbMessage2, param.exParam.ToString()); //メッセージ
		OokamiUtil.SetLabelS(lbRight, param.rightBtn);//右ボタン名
		OokamiUtil.SetLabelS(lbLeft, param.leftBtn);//左ボタン名
		// The button handlers report Left or Right through this callback.
		callback = param.btnFunc;
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClickLeft()
	{
		OokamiSoundManager.PlaySeCancel(0);
		OnClick((int)BaseDialog.BTN.LEFT);
	}
	
	/// <summary>
	/// 確認
	/// </summary>
	public void OnClickRight()
	{
		OokamiSoundManager.PlaySeOk(0);
		OnClick((int)BaseDialog.BTN.RIGHT);
	}
}
