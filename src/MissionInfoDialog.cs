/*
 * Message popup whose info button closes it and then opens an application layer named by the
 * "appLayer" string in exParam; the close button only closes. SetAnchor also maps the text anchor
 * onto the message label's alignment.
 */
using UnityEngine;
using System.Collections;

public class MissionInfoDialog : SubDialog {

	private string m_strApplicationLayer;

	private void OnEnable()
	{
	}

	public override void Init (BaseDialog.stDialogEntity param) 
	{
		base.Init(param);
		Hashtable hashExParam = param.exParam as Hashtable;
		m_strApplicationLayer = (string)hashExParam["appLayer"];
		callback = param.btnFunc;
	}

	public override void SetAnchor(BaseDialog.eTextAnchor anchor) {
		base.SetAnchor(anchor);
		// Without a message label only the base anchor handling runs; anchors not listed fall back
		// to centre alignment.
		if (lbMessage == null)
			return;
		switch(anchor)
		{
		case eTextAnchor.Left:
			lbMessage.alignment = NGUIText.Alignment.Left;
			break;
		case eTextAnchor.Center:
			lbMessage.alignment = NGUIText.Alignment.Center;
			break;
		case eTextAnchor.Right:
			lbMessage.alignment = NGUIText.Alignment.Right;
			break;
		default:
			lbMessage.alignment = NGUIText.Alignment.Center;
			break;
		}
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		OnClick (0);
	}

	public void OnClickInfo()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick (0);
		ApplicationLayerObject appLayerObj = new ApplicationLayerObject(m_strApplicationLayer);
		// A layer whose ScreenState is None is not opened; the dialog has already been closed
		// either way.
		if(appLayerObj.ScreenState == SceneManager.eScreenState.None)
		{
			return;
		}
		ApplicationLayerManager.Open(appLayerObj);
	}
}
