/*
 * Scrolls one footer message right to left across a fixed-width strip and performs its tap action.
 * RunTextLine is a coroutine that stores the message, moves the label every frame and clears the
 * message once the label has fully left. OnClick reacts only while a message is stored. A tap
 * first runs the message's optional transitionsCheck, which must call back with true before
 * RunAction goes on. RunAction then opens a screen, an application layer or a popup, chosen by the
 * type and by the runtime type of param.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// フッターの一言メッセージ（右から左へ流れる文字）
/// タップするとメッセージの種類に応じて画面遷移やダイアログを出す
/// </summary>
public class OneLineMessage : MonoBehaviour
{
	/// <summary>タップしたときの動作</summary>
	public enum eOneLineActionType
	{
		None = 0,
		Pages,				// 画面遷移（paramは画面番号）
		Dialog,				// ダイアログ（paramはBaseDialog.stDialogEntity）
		ApplicationLayer,	// アプリ内の遷移先（paramはApplicationLayerObjectかダイアログ）
	}

	/// <summary>流すメッセージ</summary>
	public class stOneLineMessage
	{
		public string text;
		public eOneLineActionType type;
		public object param;
		/// <summary>動作の前に遷移してよいかを確かめる</summary>
		public System.Action<System.Action<bool>> transitionsCheck;

		public stOneLineMessage(string text, eOneLineActionType type, object param, System.Action<System.Action<bool>> transitionsCheck)
		{
			this.text = text;
			this.type = type;
			this.param = param;
			this.transitionsCheck = transitionsCheck;
		}
	}

	[SerializeField]
	private UILabel m_label = null;
	/// <summary>流れる速さ（1秒あたり）と表示枠の幅</summary>
	[SerializeField]
	private float m_speed = 120.0f;
	[SerializeField]
	private float m_width = 640.0f;

	private stOneLineMessage m_message = null;

	/// <summary>
	/// メッセージを端から端まで流す。流れ終わったらcallbackを呼ぶ
	/// </summary>
	public IEnumerator RunTextLine(stOneLineMessage message, System.Action<int> callback)
	{
		m_message = message;
		gameObject.SetActive(true);
		m_label.text = message.text;

		// Starts at the right edge and stops once the label's whole width is past the left edge.
		// With width 640 and a 200-wide label, x runs from 320 to -520, which takes 840 / 120 = 7
		// seconds.
		float x = m_width / 2.0f;
		float end = -m_width / 2.0f - m_label.width;
		m_label.transform.SetPosX(x);
		while (x > end)
		{
			x -= m_speed * Time.deltaTime;
			m_label.transform.SetPosX(x);
			yield return null;
		}

		gameObject.SetActive(false);
		m_message = null;
		if (callback != null)
		{
			callback((int)message.type);
		}
	}

	/// <summary>流れているメッセージをタップした</summary>
	public void OnClick()
	{
		// Copied to a local so that a deferred check callback still acts on the tapped message
		// after the scroll ends and m_message is cleared.
		stOneLineMessage message = m_message;
		if (message == null || message.type == eOneLineActionType.None)
		{
			return;
		}
		if (message.transitionsCheck == null)
		{
			RunAction(message);
			return;
		}
		message.transitionsCheck((isOk) =>
		{
			if (isOk)
			{
				RunAction(message);
			}
		});
	}

	private void RunAction(stOneLineMessage message)
	{
		switch (message.type)
		{
			case eOneLineActionType.Pages:
				SceneManager.Instance.ScreenTransitions(SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo(), (int)message.param, true);
				break;
			case eOneLineActionType.Dialog:
			case eOneLineActionType.ApplicationLayer:
				if (message.param is ApplicationLayerObject)
				{
					ApplicationLayerManager.Open((ApplicationLayerObject)message.param);
				}
				else if (message.param is BaseDialog.stDialogEntity)
				{
					MenuManager.Instance.ShowPopup(MenuManager.eDialogType.Plane, (BaseDialog.stDialogEntity)message.param);
				}
				break;
		}
	}
}
