/*
 * Shows a message in a dialog whose text area shrinks to fit short messages and scrolls for long
 * ones. Init first fills the label with blank lines to measure the largest visible height. It then
 * trims the message and lets OnSetup apply it. From the two heights it resizes the clip panel, the
 * drag collider and the window frame. A coroutine started on MenuManager turns the scroll view and
 * bar on or off and resets the view's position one frame later. SetDepth stacks the two panels
 * above the base widgets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrollTextDialog : SubDialog
{
	[SerializeField]
	private UIScrollView m_ScrollView;
	[SerializeField]
	private UIPanel m_ScrollViewPanel;
	[SerializeField]
	private UIPanel m_panelScrollListCreator;
	[SerializeField]
	private BoxCollider m_ScrollCollider;
	[SerializeField]
	private UISprite m_foreground;
	[SerializeField]
	private UISprite m_background;
	[SerializeField]
	private UIScrollBar m_ScrollBar;
	[SerializeField]
	private DecorationUI m_Window;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		// 念のためすべて空行に
		lbMessage.text = string.Empty;
		// 目いっぱいに文字を入力する
		for (var i = 0; i < 15; ++i)lbMessage.text += "\n";
		// ウインドウ枠が確定した段階での最大サイズ
		var scrollWindowMaxHeight = System.Math.Abs(((int)lbMessage.drawingDimensions.y));
		param.message = TrimMessage(param.message);

		OnSetup(param);

		// 表示するメッセージが出来た段階でのサイズ
		var messageHeigth = System.Math.Abs(((int)lbMessage.drawingDimensions.y));
		// clipSoftness分補正する．
		var padding = (int)m_ScrollViewPanel.clipSoftness.y;
		// ウインドウの高さ
		var scrollWindowNewHeight = System.Math.Min(messageHeigth, scrollWindowMaxHeight) + padding;

		// ScrollViewPanelの高さを変更
		var region = m_ScrollViewPanel.baseClipRegion;
		var prevWindowHeight = (int)region.w;
		// Worked example: max height 300, message 120 and softness 10 give a clip height of 130. A
		// message of 450 is capped at 300 + 10 = 310, which is also when OnScrollViewSetup enables
		// scrolling.
		region.w = scrollWindowNewHeight;
		m_ScrollViewPanel.baseClipRegion = region;
		// パネルのオフセットレジョンを調整する
		var offset = m_ScrollViewPanel.clipOffset;
		// Moving the clip centre down by half the height keeps the region's top edge at the panel
		// origin, so text starts at the top. A height of 130 gives -65, and 131 also gives -65.
		offset.y = -(scrollWindowNewHeight >> 1); // region.w/2
		m_ScrollViewPanel.clipOffset = offset;
		// ScrollColliderのポジションとサイズを調整
		var size = m_ScrollCollider.size;
		// The collider covers the whole message, not just the visible part, so a drag anywhere on
		// scrolled text reaches the scroll view.
		size.x = System.Math.Abs(lbMessage.drawingDimensions.z);
		size.y = messageHeigth;
		m_ScrollCollider.size = size;
		var centPoint = m_ScrollCollider.center;
		centPoint.x = size.x / 2.0f;
		centPoint.y -= (messageHeigth >> 1); //messageHeigth/2
		m_ScrollCollider.center = centPoint;

		// ウインドウの高さを表示領域の変化分だけ調整する
		m_Window.height += scrollWindowNewHeight - prevWindowHeight;
		m_Window.Rebuilding();

		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnScrollViewSetup(messageHeigth, scrollWindowMaxHeight));
	}

	/// <summary>
	/// Removes at most one empty last segment: "a\nb\n" becomes "a\nb", "a\n\n" becomes "a\n", and
	/// text without a newline comes back unchanged. The message must not be null.
	/// </summary>
	private string TrimMessage(string trimMessage) {
		var taskTrimmed = trimMessage.Split(new[] { '\n' });
		if (taskTrimmed.Length >= 2)
		{
			if (taskTrimmed[taskTrimmed.Length - 1] == string.Empty || taskTrimmed[taskTrimmed.Length - 1] == null)
			{
				var serverMame = new List<string>(taskTrimmed);
				serverMame.RemoveAt(taskTrimmed.Length - 1);
				taskTrimmed = serverMame.ToArray();
			}
		}
		return string.Join("\n", taskTrimmed);
	}

	public override void SetAnchor(BaseDialog.eTextAnchor anchor)
	{
		base.SetAnchor(anchor);
		switch (anchor)
		{
			// 左揃え
			case BaseDialog.eTextAnchor.Left:
				lbMessage.alignment = NGUIText.Alignment.Left;
				break;
			// 右揃え
			case BaseDialog.eTextAnchor.Right:
				lbMessage.alignment = NGUIText.Alignment.Right;
				break;
			// 中央揃え
			case BaseDialog.eTextAnchor.Center:
				lbMessage.alignment = NGUIText.Alignment.Center;
				break;
		}
	}

	/// <summary>
	/// A message exactly as tall as max_height counts as fitting and is not scrolled. Only a taller
	/// one clamps both sprites to max_height and shows the bar at its start.
	/// </summary>
	private IEnumerator OnScrollViewSetup(int message_height, int max_height)
	{
		if (message_height > max_height)
		{
			m_foreground.height = m_background.height = max_height;

			// スクロール可能なら演出
			m_ScrollView.enabled = true;
			m_ScrollBar.alpha = 1f;
			m_ScrollBar.value = 0f;
		}
		else
		{
			// スクロール不要なら見えなくする
			m_ScrollBar.gameObject.SetActive(false);
			m_ScrollView.enabled = false;
		}
		yield return null;
		// 1フレーム待ってからスクロールビューの位置を戻す
		m_ScrollView.transform.SetPosY(0f);
	}

	/// <summary>
	/// Example: if the base returns 5, the list-creator panel gets 6 and the scroll view panel gets
	/// 7. The method returns 7 for the next caller to build on.
	/// </summary>
	public override int SetDepth(int index, BasePopup.ePopupKind kind = BasePopup.ePopupKind.Normal)
	{
		// 普通にwidgetを更新してりゃ良いんだよ
		var cnt = base.SetDepth(index, kind);
		// ここはやらなくていいとは思うけど…一応．
		m_panelScrollListCreator.depth = ++cnt;
		// スクロールバーはスクロールビューの子なので，スクロールビューの深さを変えれば，yしろるばーの深さは変更されるはず．
		m_ScrollViewPanel.depth = ++cnt;
		// スクロールパーを更新しておかないと行き成り隠れたりもする．
		m_ScrollBar.value = 0f;
		// バーの要素が必要なければ，小口スクロールも不要になる
		if (!m_ScrollBar.gameObject.activeSelf) m_ScrollViewPanel.clipSoftness = Vector2.zero;
		return cnt;
	}



	/// <summary>
	/// The three buttons report indices 0, 1 and 2, and only the centre one plays the cancel sound
	/// first.
	/// </summary>
	public void OnClickLeft()
	{
		OnClick(0);
	}

	public void OnClickCenter()
	{
		OokamiSoundManager.PlaySeCancel();
		OnClick(1);
	}

	public void OnClickRight()
	{
		OnClick(2);
	}
}
