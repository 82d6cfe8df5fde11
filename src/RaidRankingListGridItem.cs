/*
 * One row of the damage ranking list. Init reads a RaidDamageList into the labels and the leader
 * icon, and shows a follow-status mark only for other users' rows. A tap hands the row to tapFunc,
 * and GetParameter returns the same data.
 */
using UnityEngine;

/// <summary>
/// レイドのダメージランキング1行（順位・ユーザー・ダメージ）
/// </summary>
public class RaidRankingListGridItem : BaseGridItem
{
	[SerializeField] private UILabel	m_lblRanking;
	[SerializeField] private UILabel	m_lblUserName;
	[SerializeField] private UILabel	m_lblUserLv;
	[SerializeField] private UILabel	m_lblDamage;
	[SerializeField] private LoadIcon	m_unit;

	public RaidDamageList m_data;

	[SerializeField]
	public UISprite m_sprFriendStatus;

	public override void Init(int index, object param, bool reinit = false)
	{
		// The parameter must be a RaidDamageList; any other type makes this cast throw.
		m_data = (RaidDamageList)param;
		m_lblRanking.text = m_data.m_nRanking.ToString();
		m_lblUserName.text = m_data.m_strUserName;
		m_lblUserLv.text = m_data.m_nUserLv.ToString();
		m_lblDamage.text = m_data.m_nDamagePoint.ToString();
		m_unit.SetIconSprite((int)OokamiConst.ePresentCd.Unit, m_data.m_nLeaderUnitId, 0);

		// 1:相互 2:フォロー 3:フォロワー、自分の行には出さない
		string spriteName = string.Empty;
		// Any value other than 1, 2 or 3 leaves the sprite name empty.
		switch (m_data.m_friendType)
		{
		case 1: spriteName = "common_other_usermark13"; break;
		case 2: spriteName = "common_other_usermark11"; break;
		case 3: spriteName = "common_other_usermark12"; break;
		}
		m_sprFriendStatus.spriteName = spriteName;
		// Hidden when no sprite was chosen or the row is the player's own; for example type 2 on
		// another user's row shows the mark, type 0 hides it.
		m_sprFriendStatus.gameObject.SetActive(!string.IsNullOrEmpty(spriteName) && m_data.m_lUsrUserId != SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId);
	}

	public override void OnTapItem()
	{
		// With no tapFunc set, a tap does nothing; the handler receives this row and can read its
		// data through GetParameter.
		if (tapFunc != null)
		{
			tapFunc(this);
		}
	}

	public override object GetParameter()
	{
		return m_data;
	}
}
