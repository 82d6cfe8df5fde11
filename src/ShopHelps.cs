/*
 * Handles two shop help buttons. One shows a one-button popup with the Android description text,
 * and the other opens the contract web page. Both play the OK sound first.
 */
using UnityEngine;

public class ShopHelps : MonoBehaviour
{
	[SerializeField]
	private UIButton m_btnDescForAndroid;

	[SerializeField]
	private UIButton m_btnSpecifiedCommercial;

	void Awake()
	{
		m_btnDescForAndroid.gameObject.SetActive( true );
	}

	public void OnClickAndroidUser()
	{
		OokamiSoundManager.PlaySeOk( 0f );
		MenuManager.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get( "ShopMenu_Moon_DescriptionForAndroid" ), null, TextGetter.Get( "Popup_Ok" ), BaseDialog.eTextAnchor.Center, false );
	}

	public void OnClickDesc()
	{
		OokamiSoundManager.PlaySeOk( 0f );
		ApplicationLayerManager.OpenUrlFullWithCloseBar( WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.ContractTokusyo ), null, null );
	}
}
