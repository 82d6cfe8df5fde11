/*
 * Plain dialog with an added close button, placed at Y -124 after the base setup, that closes the
 * popup.
 */
using UnityEngine;

public class PlaneCloseDialog : PlaneDialog
{
	[SerializeField]
	private UIButton btnClose;
	
	public override void Init( BaseDialog.stDialogEntity param )
	{
		base.Init(param);
		
		btnClose.transform.SetPosY(-124);
	}
	
	public void OnClose() {
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
	}

}
