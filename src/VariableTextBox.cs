/*
 * A comment frame whose sprite width follows the printed width of its label's text.
 */
using UnityEngine;

/// <summary>
/// 文字数に合わせて枠の幅が変わるコメント枠（マイページの各メニューの一言コメント）
/// </summary>
public class VariableTextBox : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label;
	[SerializeField]
	private UISprite m_frame;
	[SerializeField]
	private int m_margin = 16;		// 文字の左右の余白

	public void SetDispEnable(bool enable)
	{
		gameObject.SetActive(enable);
	}

	public void SetText(string text)
	{
		OokamiUtil.SetLabelS(m_label, text);
		// Width is the printed text width rounded up, plus the margin on each side. For text 101.2
		// wide with a margin of 16: 102 + 32 = 134.
		m_frame.width = Mathf.CeilToInt(m_label.printedSize.x) + m_margin * 2;
	}
}
