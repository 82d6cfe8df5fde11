/*
 * Fills a help popup with prompt texts and button captions, then turns each button press into a
 * sound effect plus an index for OnClick. Init must run first: it stores param.btnFunc as the
 * callback and labels the inherited left, center and right buttons alongside the serialized ones.
 */
using UnityEngine;

public class TitleHelpDialog : SubDialog
{
	[SerializeField]
	private UILabel m_LblCacheClear;

	[SerializeField]
	private UILabel m_LblDataDownload;

	[SerializeField]
	private UILabel m_LblOther;

	[SerializeField]
	private UIButton m_btnInfo;

	[SerializeField]
	private UILabel m_lblBtnInfo;

	[SerializeField]
	private UILabel m_lblInfoText;

	[SerializeField]
	private UIButton m_btnDataMigration;

	[SerializeField]
	private UILabel m_lblBtnDataMigration;

	[SerializeField]
	private UILabel m_lblDataMigrationText;

	[SerializeField]
	private Object m_ObjIssuanceCode;

	[SerializeField]
	private Object m_ObjIssuanceCodeComplete;

	private void OnEnable()
	{
	}

	public override void Init(BaseDialog.stDialogEntity param)
	{
		callback = param.btnFunc;
		// Gold tone shared by every prompt label; the button captions use white with a green
		// outline instead.
		Color32 color = new Color32(232, 185, 60, byte.MaxValue);
		OokamiUtil.SetLabelM(m_lblInfoText, "公式サイトで最新情報を確認する", color);
		OokamiUtil.SetLabelM(m_lblBtnInfo, "お知らせ一覧", UtilColor.White);
		m_btnInfo.SetEnable(m_lblBtnInfo, true, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelM(m_LblCacheClear, "ゲームを正常に起動できない", color);
		OokamiUtil.SetLabelM(lbLeft, "キャッシュクリア", UtilColor.White);
		btnLeft.SetEnable(lbLeft, true, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelM(m_LblDataDownload, "画像が表示されない", color);
		OokamiUtil.SetLabelM(lbCenter, "データダウンロード", UtilColor.White);
		btnCenter.SetEnable(lbCenter, true, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelM(m_LblOther, "上記でも解決しない場合は下記より\nお問い合わせください。", color);
		OokamiUtil.SetLabelM(lbRight, "お問い合わせ", UtilColor.White);
		btnRight.SetEnable(lbRight, true, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelM(m_lblDataMigrationText, "プレイデータを他端末へ引き継ぎたい", color);
		OokamiUtil.SetLabelM(m_lblBtnDataMigration, "引き継ぎコード発行", UtilColor.White);
		btnLeft.SetEnable(m_lblBtnDataMigration, true, UtilColor.GreenOutLine);
	}

	/// <summary>
	/// Left empty, so sizing requests from the base dialog leave this layout as it was placed.
	/// </summary>
	public override void SetSize(Vector2 size)
	{
	}

	/// <summary>
	/// Indices sent to OnClick: close 0, cache clear 1, data download 2, contact 3, notices 4,
	/// transfer code 5. Close plays the cancel sound and the rest play the OK sound.
	/// </summary>
	public void OnCLickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		OnClick(0);
	}

	public void OnClickCacheClear()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(1);
	}

	public void OnClickDataDownload()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(2);
	}

	public void OnClickOther()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(3);
	}

	public void OnClickInfo()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(4);
	}

	public void OnClickDataMigration()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick(5);
	}
}
