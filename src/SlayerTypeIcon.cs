/*
 * Sets a unit icon's attack-type sprite from a numeric code, and its draw depth.
 */
using UnityEngine;

/// <summary>
/// ユニットアイコンに重ねるスレイヤー（攻撃属性）アイコン
/// </summary>
public class SlayerTypeIcon : MonoBehaviour
{
	[SerializeField]
	private UISprite m_sprite;

	/// <summary>
	/// 攻撃属性コードのスプライトにする（例: 5 → "unit_icon_attacktype05"）
	/// </summary>
	public void OnSetup(int shotFireCd)
	{
		// The "00" format pads single digits, so 7 gives "unit_icon_attacktype07"; 123 stays three
		// digits.
		m_sprite.spriteName = "unit_icon_attacktype" + shotFireCd.ToString("00");
	}

	public void SetDepth(int depth)
	{
		m_sprite.depth = depth;
	}
}
