/*
 * Drives a badge made of a background sprite and a label: callers set text or a number, and
 * OnRefresh widens the sprite to fit the label. The label's local position at Awake, or at the
 * time SetLabel swaps the label, is kept as the default offset that GetDefaultLabelOffset returns.
 */
using UnityEngine;

/// <summary>
/// アイコンに付ける数字・文字のバッジ（背景スプライト＋ラベル）
/// </summary>
public class IconBadge : MonoBehaviour
{
	/// <summary>背景の横幅の、文字に対する余白</summary>
	private const int SPRITE_MARGIN = 16;

	[SerializeField]
	private UISprite m_sprite = null;
	[SerializeField]
	private UILabel m_label = null;

	private Vector2 m_defaultLabelOffset = Vector2.zero;

	void Awake()
	{
		if (m_label != null)
		{
			m_defaultLabelOffset = m_label.transform.localPosition;
		}
	}

	/// <summary>文字を設定する</summary>
	/// <param name="isResize">背景の大きさを文字に合わせるか</param>
	public void SetText(string text, bool isResize = true)
	{
		m_label.text = text;
		if (isResize)
		{
			OnRefresh();
		}
	}

	public void SetValue(int value, bool isResize = true)
	{
		SetText(value.ToString(), isResize);
	}

	/// <summary>0以下なら隠し、1以上なら数字を出す</summary>
	public void SetValueCheck0(int value, bool isResize = true)
	{
		// Zero or a negative value hides the whole badge object and leaves the old text in place;
		// only a positive value rewrites the label.
		SetDispEnable(value > 0);
		if (value > 0)
		{
			SetValue(value, isResize);
		}
	}

	public void SetDispEnable(bool isEnable)
	{
		gameObject.SetActive(isEnable);
	}

	/// <summary>背景の横幅を文字に合わせる（高さより細くはしない）</summary>
	public void OnRefresh()
	{
		if (m_sprite == null || m_label == null)
		{
			return;
		}
		// With a sprite height of 30, a label 10 wide gives max(30, 26) = 30, a square badge,
		// while a label 40 wide gives max(30, 56) = 56.
		m_sprite.width = Mathf.Max(m_sprite.height, m_label.width + SPRITE_MARGIN);
	}

	public UISprite GetSprite()
	{
		return m_sprite;
	}

	public void SetSprite(UISprite sprite)
	{
		m_sprite = sprite;
		OnRefresh();
	}

	public UILabel GetLabel()
	{
		return m_label;
	}

	public void SetLabel(UILabel label)
	{
		m_label = label;
		// Unlike SetSprite this does not call OnRefresh, so the background keeps its width until
		// the next SetText or OnRefresh.
		m_defaultLabelOffset = label.transform.localPosition;
	}

	/// <summary>背景の深さ（文字はその上）</summary>
	public void SetDepth(int depth)
	{
		m_sprite.depth = depth;
		m_label.depth = depth + 1;
	}

	public void SetLabelOffset(Vector2 offset)
	{
		m_label.transform.localPosition = new Vector3(offset.x, offset.y, m_label.transform.localPosition.z);
	}

	public Vector2 GetLabelOffset()
	{
		return m_label.transform.localPosition;
	}

	public Vector2 GetDefaultLabelOffset()
	{
		return m_defaultLabelOffset;
	}

	/// <summary>親を付け替える</summary>
	/// <param name="isResetPos">親の原点に置くか（falseなら今のローカル位置のまま）</param>
	public void AttachParent(Transform parent, bool isResetPos)
	{
		transform.parent = parent;
		if (isResetPos)
		{
			transform.localPosition = Vector3.zero;
		}
	}
}
