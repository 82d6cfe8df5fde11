/*
 * Fills one party card: name label, leader and wall icons, and the support strip. The wall button
 * and icon long taps are routed back to the callbacks given to Init. Init stores the callbacks
 * first, so a later call with a null party re-wires them and redraws the kept party.
 */
using UnityEngine;

/// <summary>
/// 部隊一枚分の表示（部隊長・ウォール・支援ユニット）。PartyCenterItem と同じオブジェクトに付き、
/// ウォール側・支援側のボタンとユニットの詳細（長押し）を呼び出し元へ返す。
/// </summary>
public class UnitPartyInitializer : MonoBehaviour
{
	[SerializeField]
	protected UILabel m_partyName;			//!< 部隊名
	[SerializeField]
	protected UnitListGridItem[] m_icons;	//!< [0]が部隊長、以降がウォールユニット
	[SerializeField]
	protected UnitPartyBullet m_bullet;		//!< 支援ユニット
	[SerializeField]
	protected GameObject m_btnKnights;		//!< ウォール編成ボタン

	public int index;
	public UserParty m_party { get; protected set; }

	protected System.Action<UserParty> m_wallTap;
	protected System.Action<object> m_detailTap;

	/// <summary>
	/// 初期化。party が null の時は今の部隊のままコールバックだけ差し替える
	/// </summary>
	public virtual void Init(System.Action<UserParty> wallTap, System.Action<UserParty> bulletTap, System.Action<object> detailTap, UserParty party)
	{
		m_wallTap = wallTap;
		m_detailTap = detailTap;
		if (party != null)
		{
			m_party = party;
		}
		// If no party was ever given, the callbacks are stored but nothing is drawn.
		if (m_party == null)
		{
			return;
		}

		if (m_partyName != null)
		{
			OokamiUtil.SetLabelS(m_partyName, m_party.GetPartyName());
		}

		UserUnitListData[] walls = m_party.GetWallUnitArray();
		for (int i = 0; i < m_icons.Length; i++)
		{
			// 0番は部隊長、n番はウォールのn-1番
			UserUnitListData unit = (i == 0) ? m_party.GetLeaderUnit() : (i - 1 < walls.Length ? walls[i - 1] : null);
			m_icons[i].Init(i, unit, true);
			// Empty slots get no detail callback, so a long tap on them reports nothing.
			m_icons[i].SetTapAction(null, unit == null ? null : detailTap);
		}

		m_bullet.SetTapAction(null, detailTap);
		// bulletTap is passed straight to m_bullet and is not stored on this card.
		m_bullet.Init(m_party, bulletTap);
	}

	/// <summary>
	/// ウォール編成ボタン
	/// </summary>
	public void OnClickWall()
	{
		if (m_wallTap != null)
		{
			m_wallTap(m_party);
		}
	}

	/// <summary>
	/// ウォール編成ボタンのワールドY座標（チュートリアルの指示位置用）
	/// </summary>
	public float GetKnightsBtnWorldPosY()
	{
		return m_btnKnights.transform.position.y;
	}
}
