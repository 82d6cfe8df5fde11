using UnityEngine;

/// <summary>
/// Arcana icon: the type symbol of an arcana master entry, with its type text and regular/leader
/// text sprites and its mana cost as the layout bits ask.
/// </summary>
public class ArcanaIcon : MonoBehaviour
{
	[System.Flags]
	public enum eLayout
	{
		Bit_None				= 0,			// 種別アイコンのみ
		Bit_UseTextSprite		= 1 << 0,		// 種別テキスト・通常/リーダー表記
		Bit_UseManaCostSprite	= 1 << 1,		// 消費マナ
		All						= Bit_UseTextSprite | Bit_UseManaCostSprite,
	}

	[SerializeField] private UISprite m_sprIcon = null;			// 種別アイコン
	[SerializeField] private UISprite m_sprText = null;			// 種別テキスト
	[SerializeField] private UISprite m_sprSubText = null;		// 通常/リーダー
	[SerializeField] private UISprite m_sprManaCost = null;		// 消費マナ背景
	[SerializeField] private UILabel m_lblManaCost = null;		// 消費マナ

	public void OnSetup(MasterArcana.Data data, eLayout layout)
	{
		m_sprIcon.spriteName = data.GetArcanaTypeSpriteName();

		bool isText = (layout & eLayout.Bit_UseTextSprite) != 0;
		m_sprText.gameObject.SetActive(isText);
		m_sprSubText.gameObject.SetActive(isText);
		if (isText)
		{
			m_sprText.spriteName = data.GetIconTextSpriteName();
			m_sprSubText.spriteName = data.GetSubTextSpriteName();
		}

		bool isMana = (layout & eLayout.Bit_UseManaCostSprite) != 0;
		m_sprManaCost.gameObject.SetActive(isMana);
		if (isMana)
		{
			m_lblManaCost.text = data.use_mana.ToString();
		}
	}

	public void SetDepth(int depth)
	{
		m_sprIcon.depth = depth;
		m_sprText.depth = depth + 1;
		m_sprSubText.depth = depth + 1;
		m_sprManaCost.depth = depth + 1;
		m_lblManaCost.depth = depth + 2;
	}
}
