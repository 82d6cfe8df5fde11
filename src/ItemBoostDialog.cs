/*
 * Shows a popup offering up to three items, each with a name label and a use button, configured
 * entirely from a Hashtable in the dialog entity's exParam. Init reads the title, item names,
 * enable flags, visibility flag and three callbacks. It then greys out disabled buttons and, when
 * the third item is hidden, removes its row and shrinks the background. Each use button plays a
 * sound, closes the popup and then runs its stored callback; the close button only closes.
 */
using UnityEngine;
using System.Collections;

public class ItemBoostDialog : SubDialog {

	[SerializeField] private UILabel m_lblItem1;
	[SerializeField] private UILabel m_lblItem2;
	[SerializeField] private UILabel m_lblItem3;

	[SerializeField] private UIButton m_btn1;
	[SerializeField] private UIButton m_btn2;
	[SerializeField] private UIButton m_btn3;
	[SerializeField] private UILabel[] m_lblBtns;

	[SerializeField] private DecorationUI m_background;

	private bool m_isBtn1Enable;
	private bool m_isBtn2Enable;
	private bool m_isBtn3Enable;
	private bool m_isItem3Visible;
	
	private System.Action m_Callback1;
	private System.Action m_Callback2;
	private System.Action m_Callback3;

	public override void Init (BaseDialog.stDialogEntity param) 
	{
		// Missing string or Action entries cast to null, but a missing flag key makes the (bool)
		// unboxing below throw a NullReferenceException.
		Hashtable hashExParam = param.exParam as Hashtable;
		OokamiUtil.SetLabelM (lbTitle, (string)hashExParam["title"], UtilColor.White);
		OokamiUtil.SetLabelM (m_lblItem1, (string)hashExParam["itemName1"], UtilColor.White);
		OokamiUtil.SetLabelM (m_lblItem2, (string)hashExParam["itemName2"], UtilColor.White);
		OokamiUtil.SetLabelM (m_lblItem3, (string)hashExParam["itemName3"], UtilColor.White);

		m_isBtn1Enable = (bool)hashExParam["isBtn1Enable"];
		m_isBtn2Enable = (bool)hashExParam["isBtn2Enable"];
		m_isBtn3Enable = (bool)hashExParam["isBtn3Enable"];
		m_isItem3Visible = (bool)hashExParam["isItem3Visible"];

		m_Callback1 = (System.Action)hashExParam["callback1"];
		m_Callback2 = (System.Action)hashExParam["callback2"];
		m_Callback3 = (System.Action)hashExParam["callback3"];
		
		// Every entry in m_lblBtns gets the same use-item text.
		for(int loop=0; loop < m_lblBtns.Length; loop++)
		{
			OokamiUtil.SetLabelM (m_lblBtns[loop], TextGetter.Get ("OtherItem_ItemUse"), UtilColor.White);	
		}
		//ボタン状態の変更
		if(!m_isBtn1Enable) isButtonActive(m_btn1, false);
		if(!m_isBtn2Enable) isButtonActive(m_btn2, false);
		if(!m_isBtn3Enable) isButtonActive(m_btn3, false);

		// Hiding the third row deactivates its button and label, sets the background to a fixed
		// height of 320 and rebuilds it.
		if(!m_isItem3Visible) {
			m_btn3.gameObject.SetActive(false);
			m_lblItem3.gameObject.SetActive(false);
			m_background.height = 320;
			m_background.Rebuilding();
		}
	}

	/// <summary>
	/// Greying tints the default, hover and pressed colors to 0.5 gray; the click handlers below do
	/// not read the enable flags.
	/// </summary>
	private void isButtonActive(UIButton button, bool isActive)
	{
		if(isActive)
			button.defaultColor = new Color(1.0f,1.0f,1.0f);
		else
		{
			button.defaultColor = new Color(0.5f,0.5f,0.5f);
			button.hover = new Color(0.5f,0.5f,0.5f);
			button.pressed = new Color(0.5f,0.5f,0.5f);
		}
	}

	//--------------------------
	// ボタン＆処理   
	//--------------------------
	
	public void OnClickBtn1()
	{
		OokamiSoundManager.PlaySeOk();
		// With no callback the click only plays the sound and the popup stays open.
		if (m_Callback1 != null)
		{		
			SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
			m_Callback1();
		}
	}

	public void OnClickBtn2()
	{
		OokamiSoundManager.PlaySeOk();
		if (m_Callback2 != null)
		{		
			SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
			m_Callback2();
		}
	}

	public void OnClickBtn3()
	{
		OokamiSoundManager.PlaySeOk();
		if (m_Callback3 != null)
		{		
			SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
			m_Callback3();
		}
	}

	public void OnClickClose()
	{		
		OokamiSoundManager.PlaySeCancel();
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}

}
