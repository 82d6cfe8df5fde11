using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog that lists one button per text. A tap on a button passes its index and text to the
/// SelectCallback; a true answer closes the dialog. exParam is a Hashtable: "texts" (string[]),
/// "callback" (SelectCallback), "select" (index of the current choice, marked by the cursor),
/// "space" (index after which a gap is left, -1 for none) and "isReturn" (adds a return button
/// that only closes).
/// </summary>
public class ButtonListDialog : SubDialog
{
	public delegate bool SelectCallback(int idx, string result);

	protected const float BUTTON_SPACE_Y = 90f;		// ボタンの間隔
	private const float SPACE_Y = 30f;				// 空白領域

	[SerializeField] private UIButton m_prefabButton = null;	// 一覧のボタン
	[SerializeField] private GameObject m_rootButtons = null;	// ボタンを並べる親
	[SerializeField] private UISprite m_sprCursor = null;		// 現在の選択
	[SerializeField] private UIButton m_btnClose = null;

	private SelectCallback m_callback = null;
	private string[] m_texts = null;
	private List<UIButton> m_btnItems = new List<UIButton>();

	public override void Init(stDialogEntity param)
	{
		Hashtable exParam = param.exParam as Hashtable;
		m_texts = exParam["texts"] as string[];
		m_callback = exParam["callback"] as SelectCallback;
		int select = (int)exParam["select"];
		int space = (int)exParam["space"];
		bool isReturn = (bool)exParam["isReturn"];

		lbTitle.text = param.title;
		lbMessage.text = param.message;

		float posY = 0f;
		for (int i = 0; i < m_texts.Length; i++)
		{
			int idx = i;
			UIButton button = AddButton(m_texts[i], posY, delegate { OnSelect(idx); });
			if (i == select)
			{
				m_sprCursor.transform.AttachParent(button.gameObject);
			}
			posY -= BUTTON_SPACE_Y;
			if (i == space)
			{
				posY -= SPACE_Y;
			}
		}
		m_sprCursor.gameObject.SetActive(0 <= select && select < m_texts.Length);

		if (isReturn)
		{
			AddButton(TextGetter.Get("Guild_Battle_Top_Btn_Return"), posY, OnClickClose);
		}
	}

	protected UIButton AddButton(string text, float posY, EventDelegate.Callback onClick)
	{
		UIButton button = Instantiate(m_prefabButton) as UIButton;
		button.transform.AttachParent(m_rootButtons);
		button.transform.SetPosY(posY);
		button.GetComponentInChildren<UILabel>().text = text;
		EventDelegate.Add(button.onClick, onClick);
		m_btnItems.Add(button);
		return button;
	}

	private void OnSelect(int idx)
	{
		OokamiSoundManager.PlaySeOk();
		if (m_callback == null || m_callback(idx, m_texts[idx]))
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
		}
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
	}

	public List<UIButton> GetBtnItems()
	{
		return m_btnItems;
	}

	public UIButton GetBtnClose()
	{
		return m_btnClose;
	}
}
