/*
 * Popup describing an item currently in use, with a time limit. Init pauses the timer and measures
 * the message label. It then reads the item, the remaining seconds and the callback from a
 * Hashtable and fills the title, button and description. Next it starts the countdown and loads
 * the icon. Last, it changes the window height by how much the message height changed. The center
 * button plays a confirm sound and asks MenuManager to close the popup.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class ShowUsingItemDialog : SubDialog
{
	[SerializeField]
	private LoadIcon m_ItemIcon;
	[SerializeField]
	private UILabel m_lbTimeLimit;
	[SerializeField]
	private DecorationUI m_Window;
	[SerializeField]
	private TimerView m_timerView;

	override public void Init(BaseDialog.stDialogEntity param)
	{
		// Paused before setup. MinTimer calls StartTimer again only when the limit is not
		// negative.
		m_timerView.Pause();

		//ウィンドウのサイズ計算のために一回高さを初期化
		var firstMessageHeight = Math.Abs((int)lbMessage.drawingDimensions.y);
		lbMessage.text = string.Empty;
		// Ten newlines give the height of a ten-line label, which later caps how far the window
		// can grow.
		for (var i =0; i<10; i++)
		{
			lbMessage.text += "\n";
		}
		var clearMessageHeight = Math.Abs((int)lbMessage.drawingDimensions.y);

		var data = param.exParam as Hashtable;

		// secTime must be a boxed float. A boxed int throws InvalidCastException, and a missing
		// key throws NullReferenceException.
		float restTime = (float)data["secTime"];
		var itemInfo = data["itemInfo"] as MyUserData.ShowUsingItemData;
		var btnMessage = data["btnMessage"] as string;

		this.callback = data["callback"] as DialogCallback;

		OokamiUtil.SetLabelL(lbTitle, string.Format(TextGetter.Get("Popup_Title_ShowUsingItem"), itemInfo.m_ItemName), UtilColor.White);
		OokamiUtil.SetLabelL(lbCenter, TextGetter.Get("Dialog_Btn"), UtilColor.White);
		OokamiUtil.SetLabelM(lbMessage, itemInfo.m_ItemDesc, UtilColor.White);

		// 制限時間表示
		this.MinTimer(restTime);

		this.callback = param.btnFunc;

		// アイコン画像
		m_ItemIcon.SetIconSprite((int)OokamiConst.ePresentCd.Item, itemInfo.m_MstId);

		//メッセージのサイズに合わせてウィンドウサイズを再計算
		var messageHeight = Math.Abs((int)lbMessage.drawingDimensions.y);
		// For example, with a first height of 60, a cap of 300 and a message of 420, the clamp is
		// 300 and the window grows by 240. A 40-high message shrinks it by 20.
		var clampMessageHeight = Math.Min(messageHeight, clearMessageHeight);

		m_Window.height += (clampMessageHeight - firstMessageHeight);
		m_Window.Rebuilding();
	}

	private void MinTimer(float sec_time)
	{
		System.DateTime server_time = NetworkAPI.GetServerTime();

		// A negative limit hides the label. Zero or more starts the countdown, and its finish
		// callback hides the label again.
		if (sec_time < 0) {
			m_lbTimeLimit.gameObject.SetActive(false);
		} else {
			m_timerView.StartTimer(sec_time, 1, ts =>
			{
				// Minutes are truncated, so 1.98 minutes left shows as 1.
				var restMinute = (int)ts.TotalMinutes;
				OokamiUtil.SetLabelM(m_lbTimeLimit, string.Format(TextGetter.Get("ShowUsingItem_TimeLimitMinutes"), restMinute), UtilColor.EnhancedRedFont);
			},
			() =>
			{
				m_lbTimeLimit.gameObject.SetActive(false);

			}, true);

			// Fills the label right away from the starting seconds, so 150 becomes 2, before any
			// tick callback runs.
			var minute = (int)(sec_time / 60);
			OokamiUtil.SetLabelM(m_lbTimeLimit, string.Format(TextGetter.Get("ShowUsingItem_TimeLimitMinutes"), minute), UtilColor.EnhancedRedFont);
		}
	}

	public void OnClickCenter()
	{
		OokamiSoundManager.PlaySeOk();
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}

	private void SetLabel()
	{
	}

	public override void SetSize(Vector2 size)
	{

	}
}
