/*
 * Shows one party's bullet lineup: its bullet cost against the player's maximum shot cost, and a
 * row of unit icons filled from the party's bullet units. Call SetTapAction before Init or
 * SetDefault, because both of them hand the stored tap and long-tap callbacks to the icons at the
 * moment they run.
 */
using UnityEngine; 

public class UnitPartyBullet : MonoBehaviour {
	[SerializeField]
	private UILabel m_Cost = null;

	[SerializeField]
	private UILabel m_CostMax = null;

	[SerializeField]
	private UnitListGridItem[] m_icons = null;

	private int m_index { get; set; }
	private UserParty m_party = null;
	
	private System.Action<UserParty> tapFunc;

	private System.Action<object> m_longTapFunc;
	private System.Action<object> m_tapFunc;

	public void Init(UserParty party, System.Action<UserParty> func )
	{
		tapFunc = func;
		m_party = party;
		// m_index keeps the last non-null party's index, because a null party leaves it unchanged.
		if (party != null) m_index = party.index;
		if (m_party == null) {
			SetDefault();
			return;
		}
		var playerData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		OokamiUtil.SetLabelS( m_Cost, m_party.GetCost(UserParty.ePartyType.Bullet).ToString() );
		OokamiUtil.SetLabelS( m_CostMax, playerData.UserShotMaxCost.ToString() );
		var units = m_party.GetBulletUnitList();
		// Every icon is first reset with UserMaxShot, and then only the first UserMaxShot slots
		// are filled. For example, with three units and a maximum of five, slots 3 and 4 get a
		// null unit and no long-tap action.
		for(int i = 0; i < m_icons.Length; i++){ 
			((IconListGridItem)m_icons[i]).Init( playerData.UserMaxShot, null, null, null, null, null, -1 ); 
			if(i < playerData.UserMaxShot){
				m_icons[i].Init(m_icons[i].m_index, units.Count <= i ? null : units[i], true);
				m_icons[i].SetTapAction(m_tapFunc,
				                        units.Count <= i ? null : m_longTapFunc);
			}
		}
	}

	public void UpdateCostMaxLabel()
	{
		OokamiUtil.SetLabelS( m_CostMax, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserShotMaxCost.ToString() );
	}
	
	public void SetDefault()
	{
		for(int i = 0; i < m_icons.Length; i++){ 
			// With no party, every icon is cleared and keeps only the plain tap action.
			m_icons[i].Init(m_icons[i].m_index, null, true);
			m_icons[i].SetTapAction(m_tapFunc, null);
		} 
	}
	public void OnClickBullet()
	{
		tapFunc(m_party);
	}
	public void SetTapAction(System.Action<object> tapFunc, System.Action<object> longTapFunc){
		m_longTapFunc = longTapFunc;
		m_tapFunc = tapFunc;
	}
}
