/*
 * Dialog whose up to three buttons report indices 0, 1 and 2 through the base OnClick, and which
 * aligns its message label to the text anchor.
 */
using UnityEngine;

public class PlaneDialog : SubDialog {
	public override void SetAnchor( eTextAnchor anchor ) {
		base.SetAnchor( anchor );

		if( lbMessage == null ) {
			return;
		}

		// Left, Center and Right map to the matching label alignment; any other anchor falls back
		// to Center.
		switch( anchor ) {
		case eTextAnchor.Left:
			lbMessage.alignment =  NGUIText.Alignment.Left;
			break;
		case eTextAnchor.Center:
			lbMessage.alignment =  NGUIText.Alignment.Center;
			break;
		case eTextAnchor.Right:
			lbMessage.alignment =  NGUIText.Alignment.Right;
			break;
		default:
			lbMessage.alignment =  NGUIText.Alignment.Center;
			break;
		}
	}
	// 左側のボタンを押下した時
	public void OnClickLeft() {
		// The left button plays the cancel sound; the other two play the confirm sound.
		OokamiSoundManager.PlaySeCancel();
		OnClick( 0 );
	}
	// 真ん中のボタンを押下した時
	public void OnClickCenter() {
		OokamiSoundManager.PlaySeOk();
		OnClick( 1 );
	}
	// 右側のボタンを押下した時
	public void OnClickRight() {
		OokamiSoundManager.PlaySeOk();
		OnClick( 2 );
	}
}
