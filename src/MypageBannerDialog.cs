/*
 * Popup showing a banner texture and a message from exParam, then enlarging its window by however
 * much the banner and label grew past their prefab sizes. The dialog destroys the banner texture
 * when it is destroyed itself. Its close button runs the optional CloseFunc before closing.
 */
using UnityEngine;
using System.Collections;

public class MypageBannerDialog : SubDialog {
	
	[SerializeField] private UILabel m_lblMessage;

	[SerializeField] private UITexture m_BannerTex;
	[SerializeField] private DecorationUI m_decWindow;
	
	private Texture2D m_texBanner;
	private System.Action m_closeFunc;

	public override void Init (BaseDialog.stDialogEntity param)
	{
		// Sizes are read before the banner and text are applied, so SetWindowSize can measure how
		// much they grew.
		int default_bannerHeight = m_BannerTex.height;
		int default_labelHeight = m_lblMessage.height;

		Hashtable	hashParam = param.exParam as Hashtable;
		m_texBanner		= hashParam["Banner"]	as Texture2D;
		m_closeFunc		= hashParam["CloseFunc"] as System.Action;
		
		//バナーのセットアップ
		OnSetuppBanner();
		OokamiUtil.SetLabelM (m_lblMessage, param.message, UtilColor.White);
		OokamiUtil.SetLabelOutlineM (lbCenter, TextGetter.Get("Dialog_Btn"), UtilColor.White , UtilColor.GreenOutLine);

		callback = param.btnFunc;
		SetWindowSize(default_bannerHeight, default_labelHeight);
	}
	
	public void OnClickCenter()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick (1);
	}
	
	void OnSetuppBanner()
	{
		m_BannerTex.mainTexture = m_texBanner;
		m_BannerTex.MakePixelPerfect();
		m_BannerTex.transform.SetScale(1.0f);
	}

	void OnDestroy()
	{
		if( m_texBanner != null ) Destroy( m_texBanner );
	}

	public void SetWindowSize(int default_bannerHeight, int default_labelHeight){
		int bannerHeight = m_BannerTex.height;
		int labelHeight = m_lblMessage.height;
		// A banner that grows from 100 to 160 pushes the message down by 60, and the window grows
		// by 60 plus the label's own growth.
		int bannerShiftSize = bannerHeight - default_bannerHeight;//バナーのheightから伸び分の値
		int labelShiftSize = labelHeight - default_labelHeight;//ラベルのheightから伸び分の値

		m_lblMessage.transform.SetPosY(m_lblMessage.transform.GetPosY() - bannerShiftSize);
		m_decWindow.height += (bannerShiftSize + labelShiftSize);
		m_decWindow.Rebuilding();
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		if (m_closeFunc != null) m_closeFunc();
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}
}
